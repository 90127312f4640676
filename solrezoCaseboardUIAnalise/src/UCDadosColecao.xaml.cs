/*
 * A WPF user control that runs a step-by-step wizard for building a collection of evidences and
 * writing it to disk. Five Visualizar methods each show one step panel and hide the others.
 * Matching validators report each step's result to a MenuItemEtapa. Collection and evidence fields
 * are generated at load time from entity models that ExploradorDeArquivosHelper supplies.
 * Evidences build up in lbEvidencias, where they are checked for repeated names and overlapping
 * paths. CriarColecao then gathers the collection fields, checkbox parameters and evidences, then
 * serializes, encrypts and saves them as a .cbco file; IndexarColecao copies evidence subfolders
 * into the collection path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using File = System.IO.File;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCDadosColecao.xaml
    /// </summary>
    public partial class UCDadosColecao : UserControl
    {
        #region Propriedades

        /// <summary>
        /// These four properties are expression-bodied, so every read calls the helper again
        /// instead of keeping a value from an earlier read.
        /// </summary>
        private EntidadePadrao _entidadePadraoColecao => ExploradorDeArquivosHelper.GetEntidadePadraoColecoes();
        private EntidadeModelo _entidadeModeloColecao => ExploradorDeArquivosHelper.GetEntidadeModeloColecoes();

        private EntidadePadrao _entidadePadraoEvidencia => ExploradorDeArquivosHelper.GetEntidadePadraoEvidencias();
        private EntidadeModelo _entidadeModeloEvidencia => ExploradorDeArquivosHelper.GetEntidadeModeloEvidencias();

        /// <summary>
        /// Assigned only through getExploradorDeArquivosParaManipularProgressBar.
        /// VisualizarDefinicoesDaColecao reads its Colecoes, so it must be set before that step is
        /// shown.
        /// </summary>
        private ExploradorDeArquivos ExploradorDeArquivos { get; set; }
        #endregion

        #region Construtor

        public UCDadosColecao()
        {
            // Must run before any named element such as stkColecao or lbEvidencias is touched,
            // because it creates them.
            InitializeComponent();
        }

        #endregion

        #region Métodos

        #region Preenchimento da Interface com atributos

        /// <summary>
        /// Preenche a tela com os campos da entidadeModelo da evidência
        /// </summary>
        /// <param name="entidadeModelo"></param>
        /// <param name="stack"></param>
        private void PreencherTelaComCamposDaEvidencia(EntidadeModelo entidadeModelo, StackPanel stack)
        {
            // Clearing first lets the method be called again and replace the fields rather than
            // append a second copy of them.
            stack.Children.Clear();

            // Model-specific attributes come first, then the standard entity attributes. The
            // validators later find fields by the AtributoModelo in a TextBox's Tag, either
            // directly or as the first child of a Grid.
            foreach (var atributoModelo in entidadeModelo.Atributos)
            {
                stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
            }

            foreach (var atributoModeloPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModeloPadrao, TipoObjeto.Entidade) as UIElement);
            }

            // The foreach casts every child to FrameworkElement, so each generated field must be
            // one or the loop throws InvalidCastException.
            foreach (FrameworkElement item in stack.Children)
            {
                item.Margin = new Thickness(20, 0, 40, 10);
            }

            // UpdateLayout measures and arranges the new children at once so Focus can take
            // effect. First() throws InvalidOperationException if the model and the standard list
            // together produced no fields.
            stack.UpdateLayout();
            stack.Children.OfType<UIElement>().First().Focus();
        }

        /// <summary>
        /// Preenche a tela com os campos da entidadeModelo da coleção
        /// </summary>
        /// <param name="entidadeModelo"></param>
        /// <param name="stack"></param>
        public void PreencherTelaComCamposDaColecao(EntidadeModelo entidadeModelo, StackPanel stack)
        {
            // Same steps as the evidence version, but public. UserControl_Loaded uses it to fill
            // stkColecao, whose fields CriarColecao later reads back into the collection entity.
            stack.Children.Clear();

            foreach (var atributoModelo in entidadeModelo.Atributos)
            {
                stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
            }

            foreach (var atributoModeloPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                stack.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModeloPadrao, TipoObjeto.Entidade) as UIElement);
            }

            foreach (FrameworkElement item in stack.Children)
            {
                item.Margin = new Thickness(20, 0, 40, 10);
            }

            stack.UpdateLayout();
            stack.Children.OfType<UIElement>().First().Focus();
        }

        /// <summary>
        /// Limpa os campos de evidências
        /// </summary>
        private void LimparCamposEvidencias()
        {
            // Only FrameworkElement children are visited. A Grid is assumed to hold its TextBox at
            // index 0, which matches the layout ValidarEntidadePeloCaminho searches for.
            foreach (FrameworkElement campos in stkCamposEvidencias.Children.OfType<FrameworkElement>())
            {
                if (campos is TextBox txt)
                {
                    txt.Text = string.Empty;
                }
                else if (campos is Grid grid)
                {
                    (grid.Children[0] as TextBox).Text = string.Empty;
                }
                else if (campos is ComboBox comboBox)
                {
                    comboBox.Text = string.Empty;
                }
                else if (campos is TextBlock textBlock)
                {
                    textBlock.Text = string.Empty;
                }
                else if (campos is Button btn)
                {
                    btn.Content = string.Empty;
                }
                // Brings back the Add button, which is hidden while an evidence is being edited.
                // Because it sits inside the loop, it runs only when the panel has at least one
                // child.
                btnAdicionarEvidencia.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Tratamentos para dar continuidade no processo

        #region Metodos do objeto de evidencias

        /// <summary>
        /// Adicionar uma evidencia a coleção para processamento
        /// </summary>
        private void AdicionarEvidencia()
        {
            // Validando se todos os campos obrigatorios foram preenchidos
            if (!ValidarEntidadePeloCampoNome(_entidadeModeloEvidencia, _entidadePadraoEvidencia, stkCamposEvidencias))
                return;

            // Runs after the name check and also rejects a path that is already in the list or
            // overlaps one, so a failing path stops the add before any entity is built.
            if (!ValidarEntidadePeloCaminho())
                return;

            // Criando Entidade
            Entidade entidadeEvidencia = new Entidade(_entidadeModeloEvidencia, App.UsuarioLogado?.UsuarioID, _entidadeModeloEvidencia.Icones[0]);

            // Preenchendo a Entidade com os atributos
            if (!AtributoUIHelper.InserirAtributosNoObjeto(entidadeEvidencia, stkCamposEvidencias, true))
                return;

            // Wraps the filled entity. The name and path compared below are read through this
            // Evidencia.
            Evidencia conteudoEvidencia = new Evidencia(entidadeEvidencia);
            // The splash is swapped for the list before the name check, so the list is also shown
            // when the add is rejected.
            ucSplashEvidencia.Visibility = Visibility.Collapsed;
            lbEvidencias.Visibility = Visibility.Visible;
            // The names are compared with string equality, which is exact and case-sensitive:
            // "Disco1" and "disco1" can both be added. On rejection the fields stay filled so the
            // user can change them.
            if (lbEvidencias.Items.Cast<Evidencia>().Any(evid => evid.Nome == conteudoEvidencia.Nome))
            {
                CbMessageBox.Show(_solrezo.Languages.Lang.Message("Ja_existe_uma_evidencia_com_este_nome"), _solrezo.Languages.Lang.Label("Evidencia"));
                return;
            }

            // Adicionando a evidencia a lista de evidencias da coleção
            lbEvidencias.Items.Add(conteudoEvidencia);
            // Clears the fields only after a successful add, ready for the next evidence.
            LimparCamposEvidencias();
        }

        /// <summary>
        /// Ação de click no item da ListBox
        /// Carrega os dados da evidencia e realiza a edição da mesma
        /// Altera suas informações no objeto salvo da classe coleção
        /// </summary>
        private void btnEditarEvidencia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selection is set when the user clicks an item in
                // lbEvidencias_MouseLeftButtonUp, which also loads that evidence into the fields.
                var evidenciaSelecionada = lbEvidencias.SelectedItem as Evidencia;

                // On edit only the name field is validated. The path duplicate and overlap checks
                // in ValidarEntidadePeloCaminho are not run here.
                if (!ValidarEntidadePeloCampoNome(_entidadeModeloEvidencia, _entidadePadraoEvidencia, stkCamposEvidencias))
                    return;

                // A new entity is built from the current field values and replaces the evidence's
                // old entity as a whole, instead of being merged into it.
                Entidade entidadeEvidenciaEditada = new Entidade(_entidadeModeloEvidencia, App.UsuarioLogado?.UsuarioID, _entidadeModeloEvidencia.Icones[0]);
                if (!AtributoUIHelper.InserirAtributosNoObjeto(entidadeEvidenciaEditada, stkCamposEvidencias, true))
                    return;

                evidenciaSelecionada.EntidadeEvidencia = entidadeEvidenciaEditada;

                if (evidenciaSelecionada != null)
                {
                    // Refresh rebuilds the item views so the list shows data from the replaced
                    // entity.
                    lbEvidencias.Items.Refresh();
                    btnAdicionarEvidencia.Visibility = Visibility.Visible;
                    stkEdicao.Visibility = Visibility.Collapsed;
                    LimparCamposEvidencias();
                }
            }
            catch (Exception ex)
            {
                // Any exception from building or filling the entity is shown as an error box, and
                // the list stays as it was.
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Cancelar a edição do conteudo da evidencia
        /// </summary>
        private void btnCancelarEvidencia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Leaving edit mode only hides the edit bar and clears the fields. Nothing reaches
                // the evidence, because changes apply only through the Edit button.
                stkEdicao.Visibility = Visibility.Collapsed;
                LimparCamposEvidencias();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Remove a evidencia adicionado a coleção
        /// Limpa os campos preenchidos de atributos da evidencia
        /// </summary>
        private void RemoverEvidencia(object sender)
        {
            // Nothing is removed unless the user confirms with Yes.
            var dialogResult = CbMessageBox.Show(_solrezo.Languages.Lang.Message("Gostaria_de_remover_a_Evidencia_da_Colecao"),_solrezo.Languages.Lang.Label("Remocao_de_Evidencia"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

            if (dialogResult == MessageBoxResult.Yes)
            {
                // The clicked button lives inside the list item's template, so its DataContext is
                // the Evidencia that row shows.
                var evidencia = (sender as Button).DataContext as Evidencia;

                lbEvidencias.Items.Remove(evidencia);

                // Clearing the selection stops a later Edit click from targeting the evidence that
                // was just removed.
                lbEvidencias.SelectedItem = null;

                btnAdicionarEvidencia.Visibility = Visibility.Visible;
                stkEdicao.Visibility = Visibility.Collapsed;
                LimparCamposEvidencias();

                // The splash comes back once the last evidence is removed, the reverse of what
                // AdicionarEvidencia does.
                if (!lbEvidencias.HasItems)
                {
                    ucSplashEvidencia.Visibility = Visibility.Visible;
                }
            }
        }

        #endregion

        #region Seleciona diretório de saida da coleção
        /// <summary>
        /// Abre a janela para seleção de caminho do diretório de saída
        /// </summary>
        private void SelecaoDeDiretorioDeSaida()
        {
            // A Windows Forms folder dialog is used from WPF, and only its OK result is acted on.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();

            // On cancel the current output path and its font are left unchanged.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtDiretorioDeSaida.Text = dialog.SelectedPath;

                // Long paths are shown smaller so they fit: a 60-character path gets size 10, and
                // a path of exactly 50 characters keeps size 14.
                if (txtDiretorioDeSaida.Text.ToString().Length > 50)
                {
                    txtDiretorioDeSaida.FontSize = 10;
                }
                else
                {
                    txtDiretorioDeSaida.FontSize = 14;
                }
                txtDiretorioDeSaida.Opacity = 0.8;
            }



        }
        #endregion

        #region Tela incial
        /// <summary>
        /// Realiza a visualização das definições do ambiente e exibe na descrição o texto de boas vindas
        /// </summary>
        public void VisualizarDefinicoesDoAmbiente()
        {
            // Each of the five Visualizar methods sets the same six visibilities, so one step
            // panel is shown at a time. btnAdicionarEvidencia is shown only on the evidence step.
            stkAmbiente.Visibility = Visibility.Visible;
            stkColecao.Visibility = Visibility.Collapsed;
            stkEvidencias.Visibility = Visibility.Collapsed;
            btnAdicionarEvidencia.Visibility = Visibility.Collapsed;
            stkParametros.Visibility = Visibility.Collapsed;
            stkDiretorioSaida.Visibility = Visibility.Collapsed;

            tbDescricao.Text = _solrezo.Languages.Lang.Message("Bem_vindo_ao_Assistente_para_Criacao_de_Nova_Colecao_do_Caseboard");
        }

        #endregion

        #region Realiza visualização e seleção de dados da coleção
        /// <summary>
        /// Realiza a visualização das definições da coleção
        /// Exibe no texto descritivo quando a coleção possui itens
        /// </summary>
        public void VisualizarDefinicoesDaColecao()
        {
            stkAmbiente.Visibility = Visibility.Collapsed;
            stkColecao.Visibility = Visibility.Visible;
            stkEvidencias.Visibility = Visibility.Collapsed;
            btnAdicionarEvidencia.Visibility = Visibility.Collapsed;
            stkParametros.Visibility = Visibility.Collapsed;
            stkDiretorioSaida.Visibility = Visibility.Collapsed;

            
            // With no existing collections the welcome text is shown again; otherwise the user is
            // asked to define the collection data. This reads ExploradorDeArquivos, so it fails if
            // that was never set.
            tbDescricao.Text = (this.ExploradorDeArquivos.Colecoes.Count < 1)
                ? Lang.Message("Bem_vindo_ao_Assistente_para_Criacao_de_Nova_Colecao_do_Caseboard")
                : Lang.Message("Defina_os_dados_da_colecao");
        }
        #endregion

        #region Realiza visualização e seleção de dados para evidências
        /// <summary>
        /// Realiza visualização das definações de evidência
        /// </summary>
        public void VisualizarDefinicoesDeEvidencias()
        {
            stkAmbiente.Visibility = Visibility.Collapsed;
            stkColecao.Visibility = Visibility.Collapsed;
            stkEvidencias.Visibility = Visibility.Visible;
            btnAdicionarEvidencia.Visibility = Visibility.Visible;
            stkParametros.Visibility = Visibility.Collapsed;
            stkDiretorioSaida.Visibility = Visibility.Collapsed;

            tbDescricao.Text = _solrezo.Languages.Lang.Message("Selecione_as_Evidencias");
        }
        #endregion

        #region Metodo para realizar visualização da seleção de parametros e opções

        /// <summary>
        /// Realiza a visualização da seleção dos parametros para processamento e indexação
        /// </summary>
        public void VisualizarSelecaoDeParametros()
        {
            stkAmbiente.Visibility = Visibility.Collapsed;
            stkColecao.Visibility = Visibility.Collapsed;
            stkEvidencias.Visibility = Visibility.Collapsed;
            btnAdicionarEvidencia.Visibility = Visibility.Collapsed;
            stkParametros.Visibility = Visibility.Visible;
            stkDiretorioSaida.Visibility = Visibility.Collapsed;
            tbDescricao.Text = _solrezo.Languages.Lang.Message("Selecione_os_Parametros_de_processamento");
        }

        #endregion

        
        #region Visualização para selecionar diretório de saída e inicializar extração
        /// <summary>
        /// Realiza visualização dos campos para seleção de diretório de saída da coleção
        /// Realiza visualização dos campos para configuração de parametro de opção de geração automática de log de erro
        /// [LOG de Erros] e [LOG de Sucesso].txt
        /// </summary>
        public void VisualizarSeleçãoDeDiretorioDeSaida()
        {
            stkAmbiente.Visibility = Visibility.Collapsed;
            stkColecao.Visibility = Visibility.Collapsed;
            stkEvidencias.Visibility = Visibility.Collapsed;
            btnAdicionarEvidencia.Visibility = Visibility.Collapsed;
            btnAdicionarEvidencia.Visibility = Visibility.Collapsed;
            stkParametros.Visibility = Visibility.Collapsed;
            stkDiretorioSaida.Visibility = Visibility.Visible;

            tbDescricao.Text = _solrezo.Languages.Lang.Message("Selecione_um_diretorio_de_Saida");
        }
        #endregion 

        #region Validações dos campos
        /// <summary>
        /// Realiza a validação se foi preenchido o nome do Ambiente
        /// Apresenta um aviso com o EtapaAvisoControl caso contrario
        /// </summary>
        /// <param name="menuAnterior"></param>
        /// <returns></returns>
        public bool ValidarNomeDoAmbiente(MenuItemEtapa menuAnterior)
        {
            // A name made only of whitespace counts as empty and marks the step as invalid.
            if (StringExtensions.IsNullOrWhiteSpace(txtNomeDoAmbiente.Text))
            {
                menuAnterior.InvalidarItem(_solrezo.Languages.Lang.Label(""));
                return false;
            }

            // Marks the step as valid so the wizard can move past it.
            menuAnterior.ValidarItem();
            return true;
        }

        /// <summary>
        /// Realiza a validação da entidade pelo campo Nome
        /// </summary>
        /// <param name="menuAnterior"></param>
        /// <returns></returns>
        public bool ValidarEntidadePeloCampoNome(EntidadeModelo entidadeModelo, EntidadePadrao entidadePadrao, StackPanel stackPanel, MenuItemEtapa menuAnterior = null)
        {
            // The standard entity must define an attribute whose interface name is "Nome", or
            // reading NomeNoCaseboard on the next line throws NullReferenceException.
            AtributoPadrao atributoNome = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            // Maps the standard attribute to the model's own attribute through its Caseboard name,
            // since the model is what names the generated fields.
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoNome.NomeNoCaseboard);

            // If the model has no such attribute, the check fails without showing anything.
            if (atributoModelo == null) return false;

            // Only direct TextBox children are searched, and each one must carry an AtributoModelo
            // in its Tag or the lambda throws.
            TextBox campoNome = stackPanel.Children.OfType<TextBox>().FirstOrDefault(x => (x.Tag as AtributoModelo).Nome == atributoModelo.Nome);

            if (campoNome == null) return false;

            // The same message is sent either to the step item, when a menu item is given, or to a
            // message box, when one is not. Both paths return false.
            if (string.IsNullOrWhiteSpace(campoNome.Text))
            {
                if (menuAnterior != null)
                {
                    menuAnterior.InvalidarItem(_solrezo.Languages.Lang.Message("O_campo_P0_precisa_ser_preenchido_obrigatoriamente_para_dar_continuidade", atributoModelo.NomeExibicao));
                    return false;
                }
                else
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("O_campo_P0_precisa_ser_preenchido_obrigatoriamente_para_dar_continuidade", atributoModelo.NomeExibicao));
                    return false;
                }
            }
            else
            {
                if (menuAnterior != null)
                    menuAnterior.ValidarItem();
            }

            return true;
        }

        /// <summary>
        /// Realiza a validação da evidência pelo campo Caminho,
        /// verificando se está preenchido e se não está duplicado na coleção.
        /// </summary>
        /// <param name="menuAnterior"></param>
        /// <returns></returns>
        public bool ValidarEntidadePeloCaminho(MenuItemEtapa menuAnterior = null)
        {
            // Works like the name check, but for the standard attribute named "Caminho", and
            // always against the evidence model and panel.
            AtributoPadrao atributoCaminho = _entidadePadraoEvidencia.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Caminho");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(_entidadeModeloEvidencia, atributoCaminho.NomeNoCaseboard);

            if (atributoModelo == null) return false;

            // The path field is a Grid whose first child is the TextBox. Every Grid in the panel
            // must follow that layout with an AtributoModelo Tag, or the search throws.
            Grid gridPai = stkCamposEvidencias.Children.OfType<Grid>().FirstOrDefault(x => ((x.Children[0] as TextBox).Tag as AtributoModelo).Nome == atributoModelo.Nome);

            if (gridPai == null) return false;

            // A snapshot of the evidences listed now, plus their paths, is taken for the duplicate
            // and overlap checks.
            var evidenciasCKB = lbEvidencias.Items.OfType<Evidencia>().ToList();
            List<string> evidencias = evidenciasCKB.Select(x => x.CaminhoEvidencia).ToList();
            var txtEvidencia = gridPai.Children[0] as TextBox;

            // The overlap check runs only when a path is entered. When it rejects the path, it
            // shows its own message and returns false without updating menuAnterior.
            if (!string.IsNullOrWhiteSpace(txtEvidencia.Text) && ValidarSeEvidenciaEstaDuplicada(evidencias, txtEvidencia.Text, evidenciasCKB))
                return false;

            // An empty path fails with a message about starting the case, sent either to the step
            // item or to a message box.
            if (string.IsNullOrWhiteSpace(txtEvidencia.Text))
            {
                if (menuAnterior != null)
                {
                    menuAnterior.InvalidarItem(_solrezo.Languages.Lang.Message("O_campo_P0_precisa_ser_preenchido_obrigatoriamente_para_iniciar_o_caso", atributoModelo.NomeExibicao));
                    return false;
                }
                else
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("O_campo_P0_precisa_ser_preenchido_obrigatoriamente_para_iniciar_o_caso", atributoModelo.NomeExibicao));
                    return false;
                }
            }
            else
            {
                if (menuAnterior != null)
                {
                    menuAnterior.ValidarItem();
                }
            }

            return true;
        }

        /// <summary>
        /// Realiza a validação se possui alguma evidencia na coleção
        /// </summary>
        /// <param name="menuAnterior"></param>
        /// <returns></returns>
        public bool ValidarSeEvidenciaExiste(MenuItemEtapa menuAnterior)
        {
            // The evidence step is valid only when lbEvidencias has at least one item.
            if (!lbEvidencias.HasItems)
            {
                menuAnterior.InvalidarItem(_solrezo.Languages.Lang.Label(""));
                return false;
            }

            menuAnterior.ValidarItem();
            return true;
        }

        /// <summary>
        /// Realiza a validação se algum checkbox dos processamentos foi selecionado
        /// </summary>
        /// <param name="menuAnterior"></param>
        /// <returns></returns>
        public bool ValidarCheckBoxesProcessamento(MenuItemEtapa menuAnterior)
        {
            // The step passes if any listed box is not exactly false. A box left indeterminate
            // (null) therefore passes too. ckSelecionarTodos is not part of this test.
            if (ckOCR.IsChecked == false
                && ckReconhecimentoFacial.IsChecked == false
                && ckIdentificacaoDeObjetos.IsChecked == false
                && ckHashesDeArquivos.IsChecked == false
                && ckDetectarNudez.IsChecked == false
                && ckDetectarPedofilia.IsChecked == false
                && ckIndexarTexto.IsChecked == false
                && ckHashesDeArquivos.IsChecked == false
                && ckMetaDados.IsChecked == false
                )
            {
                menuAnterior.InvalidarItem(_solrezo.Languages.Lang.Label(""));
                return false;
            }

            menuAnterior.ValidarItem();
            return true;
        }

        /// <summary>
        /// Realiza a validação se o Diretório de saída está sendo preenchido 
        /// antes de realizar a indexação
        /// </summary>
        /// <param name="menuAnterior"></param>
        /// <returns></returns>
        public bool ValidarDiretorioSaida(MenuItemEtapa menuAnterior)
        {
            // A path made only of whitespace counts as missing.
            if (StringExtensions.IsNullOrWhiteSpace(txtDiretorioDeSaida.Text))
            {
                menuAnterior.InvalidarItem(_solrezo.Languages.Lang.Label(""));
                return false;
            }

            menuAnterior.ValidarItem();
            return true;
        }
        #endregion

        #region Indexação de uma coleçao

        /// <summary>
        /// Realiza a separação das evidencias na pasta onde coleção será indexada.
        /// </summary>
        /// <param name="colecao"></param>
        /// <param name="evidencia"></param>
        public void IndexarColecao(Colecao colecao, List<Evidencia> evidencia)
        {
            // For each evidence, only its immediate subfolders and the files directly inside them
            // are copied. With evidence C:\E holding a.txt, Fotos\b.jpg and Fotos\Sub\c.jpg, only
            // b.jpg is copied, to <colecao.Caminho>\Fotos\b.jpg.
            foreach (Evidencia evi in evidencia)
            {
                string[] diretorios = Directory.GetDirectories(evi.CaminhoEvidencia);

                foreach (string diretorioEvidencia in diretorios)
                {
                    string nomePasta = Path.GetFileName(diretorioEvidencia); // Obtém o nome da pasta
                    string destinoDiretorio = Path.Combine(colecao.Caminho, nomePasta); // Caminho completo do destino // Cria a pasta de destino se ela não existir
                    // CreateDirectory does nothing if the folder already exists. Subfolders with
                    // the same name from different evidences therefore land in one shared
                    // destination folder.
                    Directory.CreateDirectory(destinoDiretorio);
                    string[] arquivos = Directory.GetFiles(diretorioEvidencia);

                    foreach (string arquivo in arquivos)
                    {
                        string nomeArquivo = Path.GetFileName(arquivo);
                        string destinoArquivo = Path.Combine(destinoDiretorio, nomeArquivo);

                        // File.Copy without the overwrite flag throws IOException if the
                        // destination file already exists. That ends the whole indexing, leaving
                        // earlier copies in place.
                        File.Copy(arquivo, destinoArquivo);
                    }
                }
            }
        }
        #endregion

        #region Metodos principais da coleção

        /// <summary>
        /// Realiza a prépação da entidade coleção para ser exportada via Json
        /// E a salva no diretório selecionado
        /// </summary>
        /// <returns></returns>
        public Colecao CriarColecao(AmbienteExploradorDeArquivos ambiente, string diretorioDeSaida)
        {
            // The entity is created from the collection model before its fields are read, so it
            // starts with the model's first icon and the logged-in user's ID.
            Entidade entidadeColecao = new Entidade(_entidadeModeloColecao, App.UsuarioLogado?.UsuarioID, _entidadeModeloColecao.Icones[0]);
            Colecao colecao = new Colecao();

            // Returns null when the collection fields cannot be placed into the entity, so callers
            // must handle a null result before using the collection.
            if (!AtributoUIHelper.InserirAtributosNoObjeto(entidadeColecao, stkColecao, true))
                return null;

            colecao.EntidadeColecao = entidadeColecao;

            // Coletando os parametros de processamento
            colecao.Parametros = GetCheckedParametrosColecao();

            // Capturando a lista de evidências e salvando na coleção
            List<Evidencia> listaEvidencias = new List<Evidencia>();

            // Each listed Evidencia is changed in place. Only the five image-analysis flags are
            // copied from the collection; hashes, metadata and text indexing on the evidence are
            // left as they were.
            foreach (Evidencia evidencia in lbEvidencias.Items)
            {
                evidencia.Parametros.OCR = colecao.Parametros.OCR;
                evidencia.Parametros.ReconhecimentoFacial = colecao.Parametros.ReconhecimentoFacial;
                evidencia.Parametros.DeteccaoDeObjetos = colecao.Parametros.DeteccaoDeObjetos;
                evidencia.Parametros.DetectarNudez = colecao.Parametros.DetectarNudez;
                evidencia.Parametros.Pedofilia = colecao.Parametros.Pedofilia;
                listaEvidencias.Add(evidencia);
            }
            colecao.Evidencias = listaEvidencias;

            // Coletando informações dos parametros e do caminho de saída da coleção
            colecao.Parametros = GetCheckedParametrosColecao();
            // Caminho is taken from the output-path text box. The file path below is built from
            // the diretorioDeSaida argument, so the two are separate inputs.
            colecao.Caminho = txtDiretorioDeSaida.Text;

            if (colecao.Caminho != null)
            {
                // The serialized collection is encrypted with Crypto4sec before it is written, so
                // the .cbco file holds the cipher text and not the plain serialized form.
                var colecaojson = Serializador.SerializarEntidadeColecao(colecao);
                var nomeDaColecao = colecao.Nome;
                var lblCopia = _solrezo.Languages.Lang.Label("Copia");
                var txtCodificado = Crypto4sec.Cifrar(colecaojson.ToString(), "<ENCRYPTION_KEY>");
                // Built by joining strings: diretorioDeSaida "D:\Saida" and name "Caso" give
                // "D:\Saida\Caso.cbco".
                string caminho = diretorioDeSaida + "\\" + nomeDaColecao + ".cbco";
                // If the file already exists, Yes keeps this path and WriteAllText replaces the
                // file. No switches to the name with the localized "Copia" label added, and that
                // second path is not checked again.
                if (File.Exists(caminho))
                {
                    var dialogResult = CbMessageBox.Show(_solrezo.Languages.Lang.Message("Ja_existe_um_arquivo_de_colecao_existente"), _solrezo.Languages.Lang.Label("Nova_Colecao"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

                    if (dialogResult == MessageBoxResult.No)
                        caminho = $"{diretorioDeSaida}\\{nomeDaColecao}{lblCopia}.cbco";
                }

                // The returned Colecao still holds the Evidencia objects whose parameters were
                // changed above.
                File.WriteAllText(caminho, txtCodificado);
            }

            return colecao;
        }

        public Colecao AbrirColecao()
        {
            Colecao colecao = null;
            return colecao;
        }
        #endregion

        #region Pesquisa dos parametros selecionados na colecao
        /// <summary>
        /// Realiza a verificação dos itens selecionados nos CheckBox e os retorna
        /// como parâmetros de processamento
        /// </summary>
        /// <returns></returns>
        public ParametrosProcessamento GetCheckedParametrosColecao()
        {
            // Reads each checkbox into its own flag. `?? false` turns an indeterminate (null) box
            // into false, so all eight flags are plain booleans.
            ParametrosProcessamento parametrosProcessamento = new ParametrosProcessamento();

            parametrosProcessamento.OCR = ckOCR.IsChecked ?? false;
            parametrosProcessamento.ReconhecimentoFacial = ckReconhecimentoFacial.IsChecked ?? false;
            parametrosProcessamento.DeteccaoDeObjetos = ckIdentificacaoDeObjetos.IsChecked ?? false;
            parametrosProcessamento.HashesArquivos = ckHashesDeArquivos.IsChecked ?? false;
            parametrosProcessamento.MetaDados = ckMetaDados.IsChecked ?? false;
            parametrosProcessamento.IndexarTextos = ckIndexarTexto.IsChecked ?? false;
            parametrosProcessamento.DetectarNudez = ckDetectarNudez.IsChecked ?? false;
            parametrosProcessamento.Pedofilia = ckDetectarPedofilia.IsChecked ?? false;

            return parametrosProcessamento;
        }
        #endregion
        #endregion
        #endregion

        #region Eventos
        /// <summary>
        /// Carrega a tela com os campos de atributos
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Builds both field panels when the control is loaded, asking the helper for the
                // models directly. A failure is shown in an error box instead of escaping the
                // Loaded event.
                PreencherTelaComCamposDaColecao(ExploradorDeArquivosHelper.GetEntidadeModeloColecoes(), stkColecao);
                PreencherTelaComCamposDaEvidencia(ExploradorDeArquivosHelper.GetEntidadeModeloEvidencias(), stkCamposEvidencias);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #region Tratamento da seleção dos parametros

        private void ckOCR_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void ckReconhecimentoFacial_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void ckIdentificacaoDeObjetos_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void ckHashesDeArquivos_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void ckDetectarNudez_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void ckDetectarPedofilia_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void ckMetaDados_Checked(object sender, RoutedEventArgs e)
        {
        }
        private void ckIndexarTexto_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        ///  Caso a seleção de todos os parametros da "primeira geração" seja selecionada, um por um se tornarão selecionados.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckSelecionarTodos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the five image-analysis boxes are ticked. Hashes, metadata and text
                // indexing keep their state. Each assignment raises that box's Checked event.
                ckOCR.IsChecked = true;
                ckReconhecimentoFacial.IsChecked = true;
                ckIdentificacaoDeObjetos.IsChecked = true;
                ckDetectarNudez.IsChecked = true;
                ckDetectarPedofilia.IsChecked = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        ///  Caso a seleção de todos os parametros da "primeira geração" seja desativada, um por um se tornarão desativados.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ckSelecionarTodos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the same five boxes that the Checked handler sets, and leaves the other
                // three as they are.
                ckOCR.IsChecked = false;
                ckReconhecimentoFacial.IsChecked = false;
                ckIdentificacaoDeObjetos.IsChecked = false;
                ckDetectarNudez.IsChecked = false;
                ckDetectarPedofilia.IsChecked = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Tratamento das evidências adicionadas

        /// <summary>
        /// Carrega os dados da evidência no [1,2] local [StackPanel]
        /// Para realizar a edição
        /// </summary>
        private void lbEvidencias_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A click that leaves nothing selected, for example on empty space, does nothing.
                if (lbEvidencias.SelectedItem == null) return;

                // Switches to edit mode: the Add button is hidden and the Edit/Cancel bar is
                // shown, until an edit, cancel or removal clears the fields again.
                btnAdicionarEvidencia.Visibility = Visibility.Collapsed;
                stkEdicao.Visibility = Visibility.Visible;

                EntidadeModelo entidadeModeloColecao = ExploradorDeArquivosHelper.GetEntidadeModeloColecoes();

                // Rebuilds the evidence fields with the same steps as
                // PreencherTelaComCamposDaEvidencia, so the selected evidence is loaded into
                // fresh, empty controls.
                stkCamposEvidencias.Children.Clear();

                foreach (AtributoModelo atributoModelo in _entidadeModeloEvidencia.Atributos)
                {
                    stkCamposEvidencias.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
                }

                foreach (AtributoModelo atributoModeloPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
                {
                    stkCamposEvidencias.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModeloPadrao, TipoObjeto.Entidade) as UIElement);
                }

                foreach (FrameworkElement item in stkCamposEvidencias.Children)
                {
                    item.Margin = new Thickness(20, 0, 40, 10);
                }

                stkCamposEvidencias.UpdateLayout();
                stkCamposEvidencias.Children.OfType<UIElement>().First().Focus();

                // Preenchendo os campos de acordo com o conteudo da evidência
                Evidencia evidencia = lbEvidencias.SelectedItem as Evidencia;
                // Writes the selected evidence's attribute values into the new controls so they
                // can be edited.
                AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(evidencia.EntidadeEvidencia, stkCamposEvidencias, null);
                // Reads the just-filled fields back into the same entity. Its boolean result is
                // ignored here.
                AtributoUIHelper.InserirAtributosNoObjeto(evidencia.EntidadeEvidencia, stkCamposEvidencias, true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Evento de acessão do botão de abrir janela de seleção de diretorio de saída
        /// </summary>
        private void btnSelecionarDiretorioSaida_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SelecaoDeDiretorioDeSaida();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Realiza a adição de uma evidência
        /// </summary>
        private void btnAdicionarEvidencia_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarEvidencia();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Ação de acesso do botão que realiza a remoção de uma evidencia da coleção
        /// </summary>
        ///
        private void RemoverEvidencia_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // The clicked button is passed on so RemoverEvidencia can find the row's Evidencia
                // through its DataContext.
                RemoverEvidencia(sender);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Rejects a new path that equals an existing one or that either contains or is contained
        /// by one by folder prefix, so overlapping folders are never indexed twice. The prefix
        /// test compares whole folder names and is case-sensitive: with "C:\Dados" already added,
        /// "C:\Dados2" is accepted, while "c:\dados\sub" passes the prefix checks. Each
        /// rejection shows its own message and returns true.
        /// </summary>
        private bool ValidarSeEvidenciaEstaDuplicada(List<string> evidencias, string evidenciaAdicionada, List<Evidencia> listaDeEvidencias)
        {
            // List.Contains compares exactly. An existing "C:\Dados" and a new "C:\Dados\" differ
            // here, but the first prefix test below still rejects the new one as inside the old.
            if (evidencias.Contains(evidenciaAdicionada))
            {
                CbMessageBox.Show(_solrezo.Languages.Lang.Message("Ja_existe_uma_evidencia_adicionada_com_o_mesmo_caminho"));
                return true;
            }

            foreach (Evidencia evidencia in listaDeEvidencias)
            {
                // New path inside an existing one: with "C:\Dados" listed, the new "C:\Dados\Sub"
                // starts with "C:\Dados\" and is rejected.
                if (evidenciaAdicionada.StartsWith(evidencia.CaminhoEvidencia.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("Essa_Caminho_ja_esta_inclusa_dentro_da_P0", evidencia._NomeEvidencia));
                    return true;
                }
                // Existing path inside the new one: with "C:\Dados\Sub" listed, the new "C:\Dados"
                // becomes "C:\Dados\" as a prefix of it and is rejected.
                if (evidencia.CaminhoEvidencia.StartsWith(evidenciaAdicionada.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("Essa_Caminho_ja_esta_inclusa_dentro_da_P0", evidencia._NomeEvidencia));
                    return true;
                }
            }

            return false;
        }

        public void getExploradorDeArquivosParaManipularProgressBar(ExploradorDeArquivos exploradorDeArquivos)
        {
            // Stores the explorer that VisualizarDefinicoesDaColecao later reads for its count of
            // collections.
            ExploradorDeArquivos = exploradorDeArquivos;
        }
        #endregion

        #region Eventos de marcação do log de "erros" para causar na janela de "sucesso"
        private void ckLogDeErros_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var checkBox = (System.Windows.Controls.CheckBox)sender;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #endregion
    }
}
