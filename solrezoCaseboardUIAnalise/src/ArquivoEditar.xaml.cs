using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
	/// <summary>
	/// Caixa de diálogo para diálogo dos detalhes de um arquivo que está sendo inserido no banco
	/// </summary>
	public partial class ArquivoEditar
	{
		#region Atributos

		/// <summary>
		/// Entidade arquivo carregada da tela
		/// </summary>
		private ArquivoTarefa _arquivoEditar { get; set; }

		/// <summary>
		/// Atributo para controlar o inserir em lote
		/// </summary>
		private bool _atributosEmLote { get; set; }

		/// <summary>
		/// Atributo para controlar o caso que esta sendo utilizado
		/// </summary>
		private int _idCaso { get; set; }

		/// <summary>
		/// Atributo para controlar o administrador
		/// </summary>
		private bool _administrador { get; set; }

		/// <summary>
		/// Tarefas do caso
		/// </summary>
		private IEnumerable<TarefaCaso> _listaTarefasCaso { get; set; }

		/// <summary>
		/// Entidade modelo do arquivo
		/// </summary>
		private EntidadeModelo _entidadeModelo { get { return ArquivoCasoHelper.EntidadeModelo; } }

		/// <summary>
		/// Lista de arquivos que estão sendo inseridos
		/// </summary>
		private List<FileInfo> _listaArquivos { get; set; } = new List<FileInfo>();

		/// <summary>
		/// Armazena a lista de objetos de arquivo que serão utilizados para a inserir no banco
		/// </summary>
		public List<ArquivoTarefa> ArquivosInserir { get; set; } = new List<ArquivoTarefa>();

		/// <summary>
		/// Atributo que controla o caminho para inserir o arquivo
		/// </summary>
		private string _caminhoDestino { get; set; }
        /// <summary>
        /// Lista de campos que devem ser ignorados no campo dinamico
        /// </summary>
        private List<string> _camposIgnorar { get; set; } = new List<string>() { "Nome",
            "Caminho", "Extensão", "Tamanho" };
        #endregion
        #region Construtores

        /// <summary>
        /// Abre a janela para preencher os atributos da entidade arquivo relacionada ao caso
        /// </summary>
        /// <param name="listaArquivos">Lista de arquivos a ser inseridos</param>
        /// <param name="listaTarefasDoCaso">Lista de tarefas do caso</param>
        /// <param name="idCaso">Identificador do caso</param>
        /// <param name="administrador">Identificador se é administrador</param>
        /// <param name="inserirAtributosEmLote">Identificador se deve preencher o campo dinamico em lote</param>
        public ArquivoEditar(String[] listaArquivos, String caminho, IEnumerable<TarefaCaso> listaTarefasDoCaso, int idCaso,
			bool administrador = false, bool inserirAtributosEmLote = false)
		{
			// Every constructor calls InitializeComponent first, because the named controls are
			// null until it runs.
			InitializeComponent();

            // An empty list throws here. Without this check, the single-file paths that index
            // _listaArquivos[0] would fail later on.
            if (listaArquivos.Length.Equals(0))
            {
                throw new Exception(Lang.Message("Nenhum_arquivo_selecionado"));
            }

			foreach (String arquivo in listaArquivos)
			{
				_listaArquivos.Add(new FileInfo(arquivo));
			}

			_idCaso = idCaso;
			_administrador = administrador;
            _atributosEmLote = inserirAtributosEmLote;
            // The file list is shown only for several files edited one at a time. In batch mode a
            // single set of fields applies to all files, so the list stays collapsed.
            if (!_atributosEmLote && !_listaArquivos.Count.Equals(1))
            {
                grbArquivos.Visibility = Visibility.Visible;
            }
			_listaTarefasCaso = listaTarefasDoCaso;
			_caminhoDestino = caminho;
			
			// The combo box has to be filled before the file information loads. Selecting the
			// first file in the list raises SelectionChanged, and PreencherCamposDaTela then looks
			// up the task among the combo items.
			CarregarComboBoxVinculoDoArquivoNoCaso();
			CarregarCampos();
			CarregarInformacoesDosArquivos();
		}

		/// <summary>
		/// Abre a janela de detalhes do arquivo para edição
		/// </summary>
		/// <param name="arquivoTarefa">Arquivo a ser editado</param>
		/// <param name="listaTarefasDoCaso">Lista de tarefas do caso</param>
		/// <param name="idCaso">Identificador do caso</param>
		/// <param name="administrador">Identificador se é administrador</param>
		public ArquivoEditar(ArquivoTarefa arquivoTarefa, IEnumerable<TarefaCaso> listaTarefasDoCaso, int idCaso, bool administrador = false)
		{
			InitializeComponent();
			
			_listaArquivos.Add(new FileInfo(arquivoTarefa.NomeArquivo));
			_idCaso = idCaso;
			_arquivoEditar = arquivoTarefa;
			_administrador = administrador;
			_listaTarefasCaso = listaTarefasDoCaso;

			// Here the fields are created before the combo box is filled, and
			// PreencherCamposDaTela runs only after both are in place.
			CarregarCampos();
			CarregarComboBoxVinculoDoArquivoNoCaso();
			PreencherCamposDaTela(_arquivoEditar);
		}

		/// <summary>
		/// Cria a tela para inserção de arquivos no Banco
		/// </summary>
		/// <param name="listaArquivos">Lista de arquivos a serem inseridos</param>
		/// <param name="idCaso">Identificador do caso</param>
		/// <param name="caminho">Caminho para inserção do arquivo</param>
		/// <param name="administrador">Identificador se é administrador</param>
		/// <param name="inserirAtributosEmLote">Identificação para controle do inserir em lote</param>
		public ArquivoEditar(String[] listaArquivos, int idCaso, string caminho, bool administrador = false,
			bool inserirAtributosEmLote = false)
		{
			InitializeComponent();

			foreach (String arquivo in listaArquivos)
			{
				_listaArquivos.Add(new FileInfo(arquivo));
			}
			
			//Identifica se é administrador
			_administrador = administrador;
			_idCaso = idCaso;
			_atributosEmLote = inserirAtributosEmLote;
			_caminhoDestino = caminho;

			// This item has Tag -1 and is the only choice, and it is locked, so every file
			// inserted through this constructor is linked with IdTarefa -1.
			cbVinculacaoDeTarefa.Items.Add(new ComboBoxItem()
			{
				Content = Lang.Label("Arquivo_de_Conclusao"),
				Tag = -1
			});

			cbVinculacaoDeTarefa.SelectedIndex = 0;
			cbVinculacaoDeTarefa.IsEnabled = false;

			CarregarCampos();
			CarregarInformacoesDosArquivos();
		}

		/// <summary>
		/// Cria a tela para inserção de arquivos no Banco
		/// </summary>
		/// <param name="arquivosPublicos">Lista de arquivos publicos</param>
		/// <param name="idCaso">Identificador do caso</param>
		public ArquivoEditar(List<ArquivoTarefa> arquivosPublicos, int idCaso)
		{
			InitializeComponent();

			// Public files are shown read-only: the buttons are hidden and the fields disabled, so
			// the dialog never produces ArquivosInserir.
			lbArquivos.ItemsSource = arquivosPublicos;
			_idCaso = idCaso;

			CarregarCampos();
			PreencherCamposDaTela(arquivosPublicos[0]);
			DesabilitarCampos();

			txtTitulo.Text = Lang.Label("Arquivos_Publicos");

			ComboBoxItem comboboxItem = new ComboBoxItem()
			{
				Content = Lang.Label("Arquivo_Publico"),
				Tag = 0
			};

			// The public-file item has Tag 0. In the administrator combo built elsewhere, the
			// public item has no Tag.
			cbVinculacaoDeTarefa.Items.Insert(0, comboboxItem);
			cbVinculacaoDeTarefa.SelectedIndex = 0;
			stkBotoes.Visibility = Visibility.Collapsed;
			// lbArquivos already held its first item when ItemsSource was set, so this selection
			// alone may not raise SelectionChanged. The screen was already filled above with
			// arquivosPublicos[0].
			lbArquivos.SelectedIndex = 0;

			if (!arquivosPublicos.Count.Equals(1))
			{
				grbArquivos.Visibility = Visibility.Visible;
			}
		}
		#endregion

		/// <summary>
		/// Desabilitar campos da tela
		/// </summary>
		private void DesabilitarCampos()
		{
			foreach (FrameworkElement campo in stkCampos.Children.OfType<FrameworkElement>())
			{
				campo.IsEnabled = false;
			}

			cbVinculacaoDeTarefa.IsEnabled = false;
		}

		#region Métodos privados

		/// <summary>
		/// Carregar dinamicamente os campos dos arquivos
		/// </summary>
		private void CarregarCampos()
		{
			foreach (AtributoModelo atributoModelo in ArquivoCasoHelper.GetEntidadeModeloArquivo().Atributos)
			{
                //verifica se o campo deve ser mostrado para inserção de atributos
                var entidadePadrao = ArquivoCasoHelper.EntidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNoCaseboard == atributoModelo.Nome);
                // Name, path, extension and size are not typed by the user. InserirCamposPadrao
                // fills them from the FileInfo, so they get no input field.
                if (entidadePadrao != null && _camposIgnorar.Contains(entidadePadrao.NomeNaInterface)) continue;
                stkCampos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as System.Windows.UIElement);
			}

			// Default entity attributes are added after the model's attributes, so they always
			// appear at the end of stkCampos.
			foreach (AtributoModelo atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
			{
                stkCampos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoPadrao, TipoObjeto.Entidade) as System.Windows.UIElement);
			}
		}

		/// <summary>
		/// Carregar a combobox com as tarefas do caso
		/// </summary>
		private void CarregarComboBoxVinculoDoArquivoNoCaso()
		{
			if (_administrador)
			{
				// Tasks are listed by start date. The public-file choice is then inserted at index
				// 0, so it is the default selection.
				foreach (TarefaCaso tarefa in _listaTarefasCaso.OrderBy(t => t.DataInicio))
				{
					cbVinculacaoDeTarefa.Items.Add(new ComboBoxItem()
					{
						Content = tarefa.Nome,
						Tag = tarefa.IdTarefa
					});
				}

				ComboBoxItem comboboxItem = new ComboBoxItem()
				{
					Content = Lang.Label("Arquivo_Publico"),
				};

				cbVinculacaoDeTarefa.Items.Insert(0, comboboxItem);
				cbVinculacaoDeTarefa.SelectedIndex = 0;
			}
			else
			{
				//Caso não seja administrador deve inserir na tarefa correspondente
				cbVinculacaoDeTarefa.Items.Add(new ComboBoxItem()
				{
					Content = _listaTarefasCaso.First().Nome,
					Tag = _listaTarefasCaso.First().IdTarefa
				});

				cbVinculacaoDeTarefa.SelectedIndex = 0;
				cbVinculacaoDeTarefa.IsEnabled = false;
			}
		}

		/// <summary>
		/// Carrega as informações dos arquivos na tela
		/// </summary>
		private void CarregarInformacoesDosArquivos()
		{
			// A single file fills the screen directly. Several files go through ArquivoTarefa
			// items in the list box, starting with IdTarefa 0; selecting index 0 raises
			// SelectionChanged, which fills the fields.
			if (_listaArquivos.Count.Equals(1))
			{
				FileInfo arquivo = _listaArquivos[0];
				
				PreencherInformacoesDoArquivoNaTela(arquivo);
				imgIcone.Source = ImagemHelper.FindExtraLargeIconForFilename(arquivo.FullName);
			}
			else
			{
				//Carregar a lista dos arquivos na List box
				ObservableCollection<ArquivoTarefa> collection = new ObservableCollection<ArquivoTarefa>();
				foreach (FileInfo arquivo in _listaArquivos)
				{
					ArquivoTarefa arq = new ArquivoTarefa
					{
						NomeArquivo = arquivo.FullName,
						IdCaso = _idCaso,
						IdTarefa = 0
					};

					collection.Add(arq);
				}

				// Setting IsChecked raises ckInserirEmLote_Checked, which sets the list's
				// visibility from the batch flag.
				ckInserirEmLote.IsChecked = _atributosEmLote;
				ckInserirEmLote.IsEnabled = true;

				lbArquivos.ItemsSource = collection;
				lbArquivos.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Preenche as informações do arquivo selecionado na tela
		/// </summary>
		/// <param name="arquivo">Arquivo selecionado</param>
		private void PreencherInformacoesDoArquivoNaTela(FileInfo arquivo)
		{
			RichTextBoxHelper.LimparTexto(rtbDetalhesArquivo);
			RichTextBoxHelper.InserirParagrafo(rtbDetalhesArquivo, Lang.Label("Nome"), arquivo.Name, 7);
			RichTextBoxHelper.InserirParagrafo(rtbDetalhesArquivo, Lang.Label("Caminho"), arquivo.FullName, 7);
			RichTextBoxHelper.InserirParagrafo(rtbDetalhesArquivo, Lang.Label("Extensao"), arquivo.Extension, 7);
			RichTextBoxHelper.InserirParagrafo(rtbDetalhesArquivo, Lang.Label("Tamanho"), StringHelper.FormatarTamanhoDoArquivo(arquivo.Length), 7);
		}

		/// <summary>
		/// Prepara os arquivos para a saida do diálogo
		/// </summary>
		/// <returns>Booleano informando se prepararão ou não para a saída do diálogo</returns>
		private bool PrepararListaDeArquivosParaSaida()
		{
			ArquivosInserir.Clear();
			//Cria uma collection de arquivosTarefa a partir da lista de arquivos
			foreach (ArquivoTarefa arquivoTarefa in lbArquivos.Items)
			{
				// Files are matched back to their FileInfo by full path. Here NomeArquivo still
				// holds the source path, because the destination path is written only after
				// every file has been prepared.
				FileInfo arquivo = _listaArquivos.FirstOrDefault(arq => arq.FullName == arquivoTarefa.NomeArquivo);

                // When not in batch mode, the other files already took their attributes and task in
                // PreencherCamposDoArquivo as the user moved between files in the list; the file
                // shown now takes them from the screen here.
                if (_atributosEmLote || ReferenceEquals(arquivoTarefa, lbArquivos.SelectedItem))
                {
                    if (arquivoTarefa.EntidadeArquivo == null)
                    {
                        arquivoTarefa.InicializarEntidade(_entidadeModelo, App.UsuarioLogado);
                    }
                    ArquivoCasoHelper.InserirCamposPadrao(arquivoTarefa, arquivo, _camposIgnorar, _caminhoDestino);
                    if (!AtributoUIHelper.InserirAtributosNoObjeto(arquivoTarefa.EntidadeArquivo, stkCampos, true)) return false;
                    // The task link comes from the single shared combo box, so in batch mode every
                    // file gets the same task and the same attribute values taken from stkCampos.
                    arquivoTarefa.IdTarefa = Convert.ToInt32((cbVinculacaoDeTarefa.SelectedItem as ComboBoxItem).Tag);
                }
                else if (arquivoTarefa.EntidadeArquivo == null)
                {
                    lbArquivos.SelectedItem = arquivoTarefa;
                    return false;
                }
				//Adiciona na lista para ser salvo
				ArquivosInserir.Add(arquivoTarefa);
			}

			//Atualiza o nome do arquivo para o diretorio esperado
			foreach (ArquivoTarefa arquivoTarefa in ArquivosInserir)
			{
				arquivoTarefa.NomeArquivo = Path.Combine(_caminhoDestino, Path.GetFileName(arquivoTarefa.NomeArquivo));
			}

			return true;
		}



		/// <summary>
		/// Prepara o arquivo para a saida do diálogo
		/// </summary>
		/// <returns>True - Preparado com sucesso; False - Erro ao preencher os campos do arquivo</returns>
		private bool PrepararArquivoParaSaida()
		{
			// This path builds a new record each time, so there is no existing entity to reuse and
			// InicializarEntidade always runs.
			FileInfo arquivo = _listaArquivos[0];
			int idTarefa = Convert.ToInt32((cbVinculacaoDeTarefa.SelectedItem as ComboBoxItem).Tag);

            ArquivoTarefa arquivoTarefa = new ArquivoTarefa
            {
                IdCaso = _idCaso,
                IdTarefa = idTarefa,
                IdDocumento = 0,
                //caminho destino
                NomeArquivo = Path.Combine(_caminhoDestino, arquivo.Name),
            };
            if (arquivoTarefa.EntidadeArquivo == null)
            {
                arquivoTarefa.InicializarEntidade(_entidadeModelo, App.UsuarioLogado);
            }
            ArquivoCasoHelper.InserirCamposPadrao(arquivoTarefa, arquivo, _camposIgnorar, _caminhoDestino);
			if (!AtributoUIHelper.InserirAtributosNoObjeto(arquivoTarefa.EntidadeArquivo, stkCampos, true)) return false;
			ArquivosInserir.Add(arquivoTarefa);

			return true;
		}

		/// <summary>
		/// Preenche os campos da tela com os dados do arquivo tarefa
		/// </summary>
		/// <param name="arquivoTarefa">Arquivo que contêm os dados para serem preenchidos na tela</param>
		private void PreencherCamposDaTela(ArquivoTarefa arquivoTarefa)
		{
			if (arquivoTarefa == null)
			{
				return;
			}

			// A file being edited, or a public file, may not come from _listaArquivos, so a
			// FileInfo is built straight from the stored name to show its details and icon.
			FileInfo arquivo = _listaArquivos.FirstOrDefault(arq => arq.FullName == arquivoTarefa.NomeArquivo);

			if (arquivo == null)
			{
				arquivo = new FileInfo(arquivoTarefa.NomeArquivo);
			}

			PreencherInformacoesDoArquivoNaTela(arquivo);
			imgIcone.Source = ImagemHelper.FindExtraLargeIconForFilename(arquivo.FullName);
			
			//Preenche os campos de entidade caso exista
			if (arquivoTarefa.EntidadeArquivo == null)
			{
				arquivoTarefa.InicializarEntidade(_entidadeModelo, App.UsuarioLogado);
			}

			AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(arquivoTarefa.EntidadeArquivo, stkCampos, null);
			// Finds the combo item whose Tag equals the file's IdTarefa. If there is none,
			// IndexOf(null) gives -1 and the check below falls back to the first item.
			cbVinculacaoDeTarefa.SelectedIndex = cbVinculacaoDeTarefa.Items.IndexOf(cbVinculacaoDeTarefa.Items.OfType<ComboBoxItem>().FirstOrDefault(c => Convert.ToInt32(c.Tag) == arquivoTarefa.IdTarefa));

			//Se alguma vincução não existir preenche a primeira opção
			if (cbVinculacaoDeTarefa.SelectedIndex.Equals(-1))
			{
				cbVinculacaoDeTarefa.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Preenche os campos do arquivo anterior
		/// </summary>
		/// <param name="arquivoAnterior">Arquivo anterior</param>
		private void PreencherCamposDoArquivo(ArquivoTarefa arquivoAnterior)
		{
			FileInfo arquivoInfo = _listaArquivos.FirstOrDefault(arq => arq.FullName == arquivoAnterior.NomeArquivo);
            if (arquivoAnterior.EntidadeArquivo == null)
            {
                arquivoAnterior.InicializarEntidade(_entidadeModelo, App.UsuarioLogado);
            }
            ArquivoCasoHelper.InserirCamposPadrao(arquivoAnterior, arquivoInfo, _camposIgnorar, _caminhoDestino);
            // This passes false, unlike the confirm paths, which pass true. If the copy fails, the
            // task link is left as it was and the selection still moves on.
            if (!AtributoUIHelper.InserirAtributosNoObjeto(arquivoAnterior.EntidadeArquivo, stkCampos, false)) return;
			arquivoAnterior.IdTarefa = Convert.ToInt32((cbVinculacaoDeTarefa.SelectedItem as ComboBoxItem).Tag);
		}

		/// <summary>
		/// Preenche os campos do arquivo de edição
		/// </summary>
		/// <returns>Booleano informando se os campos prepararão ou não para a saída do diálogo</returns>
		private bool PrepararEdicaoDeArquivo()
		{
			if (!AtributoUIHelper.InserirAtributosNoObjeto(_arquivoEditar.EntidadeArquivo, stkCampos, true)) return false;
			_arquivoEditar.IdTarefa = Convert.ToInt32((cbVinculacaoDeTarefa.SelectedItem as ComboBoxItem).Tag);
			ArquivosInserir.Add(_arquivoEditar);

			return true;
		}

		#endregion

		#region Eventos

		/// <summary>
		/// Ação ao clicar no botão cancelar
		/// </summary>
		/// <param name="sender">Dados do objeto que originou esse evento</param>
		/// <param name="e">Dados do evento</param>
		private void btnCancelar_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		/// <summary>
		/// Ação ao clicar no botão confirmar
		/// </summary>
		/// <param name="sender">Dados do objeto que originou esse evento</param>
		/// <param name="e">Dados do evento</param>
		private void btnConfirmar_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				//Verifica se existe uma tarefa selecionada
				if (cbVinculacaoDeTarefa.SelectedItem == null)
				{
					CbMessageBox.Show(Lang.Message("Selecione_um_tipo_de_vinculo_no_caso_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
					return;
				}

				// The route is picked by file count. One file means an insert or an edit,
				// depending on whether the edit constructor supplied _arquivoEditar; more than one
				// file takes the list path.
				if (_listaArquivos.Count.Equals(1))
				{
					if (_arquivoEditar == null)
					{
						if (!PrepararArquivoParaSaida()) return;
					}
					else
					{
						if (!PrepararEdicaoDeArquivo()) return;
					}
				}
				else
				{
					if (!PrepararListaDeArquivosParaSaida()) return;
				}

				// Setting DialogResult tells the caller to read ArquivosInserir. If any prepare
				// step returns false, the dialog stays open and DialogResult is not set.
				DialogResult = true;
				Close();
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		/// <summary>
		/// Ação ao mudar o item de seleção na lista de arquivos
		/// </summary>
		/// <param name="sender">Dados do objeto que originou esse evento</param>
		/// <param name="e">Dados do evento</param>
		private void lbArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// Returns when nothing is selected, for example while ItemsSource is being
				// replaced, so there is no file to load onto the screen.
				if (lbArquivos.SelectedItem == null) return;

				if (!e.RemovedItems.Count.Equals(0))
				{
					ArquivoTarefa arquivoAnterior = e.RemovedItems[0] as ArquivoTarefa;
					// The values on screen still belong to the file just deselected, so they are
					// written back into it before the fields are refilled for the new selection.
					// Swapping these two calls would store one file's values in the other.
					PreencherCamposDoArquivo(arquivoAnterior);
				}

				ArquivoTarefa arquivoSeleccionado = lbArquivos.SelectedItem as ArquivoTarefa;
				PreencherCamposDaTela(arquivoSeleccionado);
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		/// <summary>
		/// Ação que esconde os campos de arquivos caso diferente de inserir em lote
		/// </summary>
		/// <param name="sender">Dados do objeto que originou esse evento</param>
		/// <param name="e">Dados do evento</param>
		private void ckInserirEmLote_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				_atributosEmLote = ckInserirEmLote.IsChecked.Value;

				if (_atributosEmLote)
				{
					// In batch mode the list is Hidden rather than Collapsed, so the left column
					// keeps its width.
					grbArquivos.Visibility = Visibility.Hidden;
				}
				else
				{
					grbArquivos.Visibility = Visibility.Visible;
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		#endregion

	}
}
