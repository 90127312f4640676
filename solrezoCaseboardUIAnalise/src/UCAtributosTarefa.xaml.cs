/*
 * Shows the attribute fields of one entity model for a workflow task in a WPF user control, and
 * either loads an existing entity into them or lets the user fill in and insert a new one.
 * InicializarControle must run first: it records the task window, case id and status, then builds
 * either a placeholder screen or the fields through PreencherTela. The fields switch between a
 * read-only view mode and an edit mode. Attributes with a configured default pattern get a
 * generated sequential value and stay locked. Inserting checks the task status, builds the entity
 * from the fields, advances the pattern sequences, stores the entity and links its id to the task.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using Microsoft.Win32;
using System.IO;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCAtributosTarefa : UserControl
    {
        #region Propriedade

        private Entidade _entidade { get; set; }
        /// <summary>
        /// Recomputed on every access by searching App.Modelo for the model whose name matches the
        /// configuration, so it is usable only after a non-null configuration has been set; it
        /// yields null when no model has that name.
        /// </summary>
        private EntidadeModelo _entidadeModelo => App.Modelo.Entidades.FirstOrDefault(ent => ent.Nome == _configuracao.Nome);
        private ConfiguracaoAtributos _configuracao { get; set; }
        private JanelaTarefa _janelaTarefa { get; set; }
        private StatusTarefa _status { get; set; }
        private int _idCaso { get; set; }
        private string _icone { get; set; }
        private Arquivo _imagemExibicao { get; set; }

        /// <summary>
        /// Recomputed from the current case id on every access; it is read only when the entity is
        /// saved.
        /// </summary>
        private ParametrosCheckin _paramatros => GestorHelper.GetSegmentacaoDoCaso(_idCaso);
        /// <summary>
        /// Maps an attribute name to its pattern key in the sequence parameters; it stays empty
        /// unless some configured attribute has AplicarPadrao.
        /// </summary>
        private Dictionary<string, string> _padroesDosAtributos { get; set; } = new Dictionary<string, string>();
        #endregion

        #region Construtor 

        public UCAtributosTarefa()
        {
            InitializeComponent();
        }

        #endregion

        #region Métodos Públicos

        /// <summary>
        /// When a task window is given, the case id and status come from it and the idCaso and
        /// status arguments are ignored. Clearing stkCampos first lets a repeated call rebuild the
        /// control from scratch.
        /// </summary>
        internal void InicializarControle(ConfiguracaoAtributos configuracaoAtributos, int? idEntidade, JanelaTarefa janelaTarefa, int idCaso = 0, StatusTarefa status = StatusTarefa.EmEspera)
        {
            stkCampos.Children.Clear();

            _configuracao = configuracaoAtributos;
            _janelaTarefa = janelaTarefa;
                
            if (janelaTarefa != null)
            {
                _janelaTarefa = janelaTarefa;
                _idCaso = _janelaTarefa.GetIdDoCaso();
                _status = _janelaTarefa.GetStatus();
            }
            else
            {
                _idCaso = idCaso;
                _status = status;
            }
            
            if (_configuracao == null)
                CriarTelaVazia();
            else
                PreencherTela(idEntidade);
        }


        #endregion

        #region Métodos Privados

        /// <summary>
        /// Adds fields for the configured model attributes, then for the system default attributes.
        /// A null id opens edit mode for a new entity. An id that no longer resolves unlinks the
        /// task and opens edit mode. Otherwise the loaded values are shown read-only.
        /// </summary>
        private void PreencherTela(int? idEntidade)
        {
            // The filter keeps the model's attribute order, not the configuration's, and skips
            // configured names that the model lacks.
            foreach (AtributoModelo atributoModelo in _entidadeModelo.Atributos.Where(atr => _configuracao.Atributos.Select(x => x.Nome).Contains(atr.Nome)))
            {
                //Campos dos atributos
                stkCampos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
            }

            foreach (AtributoModelo atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                //Campos dos atributos padrões do sistema
                stkCampos.Children.Add(AtributoUIHelper.CriarCampoAtributo(atributoModelo, TipoObjeto.Entidade) as UIElement);
            }

            tbTitulo.Text = _entidadeModelo.NomeExibicao;

            // This must run after the fields are added, because it looks up the generated
            // TextBoxes inside stkCampos.
            if (_configuracao.Atributos.Any(atr => atr.AplicarPadrao))
                GetParametrosPadroesESequenciasDeAtributo();

            if (idEntidade == null)
            {
                imgEntidadeIcone.Source = IconeHelper.GetIcone(_entidadeModelo.Icones[0]);
                AlterarParaModoDeEdicao();
                return;
            }
            
            // The cast cannot fail here, since the null case returned above.
            _entidade = _solrezo.Caseboard.BLL.EntidadeBO.RecuperarEntidadePeloID(_entidadeModelo, (int)idEntidade, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

            // The entity stored on the task no longer loads, so the task's entity id is reset to
            // null and the user starts a new entity.
            if (_entidade == null)
            {
                WorkFlowBO.AlterarIdEntidadeDaTarefa(null, _idCaso, _configuracao.IdTarefa, App.ConfiguracaoCaseboard.Conexao);
                imgEntidadeIcone.Source = IconeHelper.GetIcone(_entidadeModelo.Icones[0]);
                AlterarParaModoDeEdicao();
                return;
            }

            AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(_entidade, stkCampos);
            imgEntidadeIcone.Source = IconeHelper.GetIcone(_entidade.Icone);
            AlterarParaModoDeVisualizacao();
        }

        /// <summary>
        /// For each patterned attribute, reads the last sequence number stored under its pattern
        /// key, builds the shown value with MontarPadraoDeAtributo and locks the TextBox. The
        /// counter is not advanced here, only on insert, so reopening the task shows the same value
        /// until an insert happens.
        /// </summary>
        private void GetParametrosPadroesESequenciasDeAtributo()
        {
            _padroesDosAtributos = TarefaHelper.GetPadraoDoAtributo(GestorHelper.GetModeloBaseDoCaso(_idCaso, GestorHelper.GetEntidadeModeloGestorDeCasos()), _configuracao);

            JObject parametros = TarefaHelper.GetParametrosSequenciasEmAtributos();

            foreach (var item in _padroesDosAtributos)
            {
                // A key absent from the parameters gives a null token, which Convert.ToInt32 turns
                // into 0.
                int ultimaSequencia = Convert.ToInt32(parametros[item.Value]);
                TextBox textBox = stkCampos.Children.OfType<TextBox>().FirstOrDefault(x => (x.Tag as AtributoModelo).Nome == item.Key);
                textBox.Text = TarefaHelper.MontarPadraoDeAtributo(item.Value, ultimaSequencia);
                textBox.IsEnabled = false;
            }
        }

        /// <summary>
        /// Used when no attribute configuration exists: the icon and image buttons are disabled and
        /// the fields grid is hidden behind the splash.
        /// </summary>
        private void CriarTelaVazia()
        {
            imgEntidadeIcone.Source = Application.Current.Resources["EntidadeAzul"] as ImageSource;
            tbTitulo.Text = Lang.Label("Nenhuma_configuracao_de_atributos_encontrada");
            btnAlterarIcone.IsEnabled = false;
            btnAlterarImagemExibicao.IsEnabled = false;

            grdCampos.Visibility = Visibility.Collapsed;
            grdSplash.Visibility = Visibility.Visible;
            
            stkCampos.Children.Clear();
        }

        /// <summary>
        /// Disables every field and hides Cancel; the Edit button is the only way back to editing.
        /// </summary>
        private void AlterarParaModoDeVisualizacao()
        {
            foreach (FrameworkElement campoAtributo in stkCampos.Children.OfType<FrameworkElement>())
            {
                campoAtributo.IsEnabled = false;
            }

            grdSplash.Visibility = Visibility.Collapsed;
            grdCampos.Visibility = Visibility.Visible;
            btnEditar.Visibility = Visibility.Visible;
            btnCancelar.Visibility = Visibility.Hidden;

            btnAlterarIcone.IsEnabled = false;
            btnAlterarImagemExibicao.IsEnabled = false;
            btnInserir.IsEnabled = false;
            btnCancelar.IsEnabled = false;
        }

        /// <summary>
        /// Enables only fields that carry a Tag, except those tagged with an AtributoModelo whose
        /// name has a pattern, so generated values stay locked. Cancel stays hidden here; only
        /// btnEditar_Click reveals it, so a new entity offers no Cancel.
        /// </summary>
        private void AlterarParaModoDeEdicao()
        {
            foreach (FrameworkElement campoAtributo in stkCampos.Children.OfType<FrameworkElement>())
            {
                if (campoAtributo.Tag != null)
                {
                    if (!(campoAtributo.Tag is AtributoModelo))
                    {
                        campoAtributo.IsEnabled = true;
                        continue;
                    }

                    if (!_padroesDosAtributos.Keys.AsEnumerable().Contains((campoAtributo.Tag as AtributoModelo).Nome))
                    {
                        campoAtributo.IsEnabled = true;
                    }
                }
            }

            grdSplash.Visibility = Visibility.Collapsed;
            grdCampos.Visibility = Visibility.Visible;
            btnEditar.Visibility = Visibility.Hidden;
            btnCancelar.Visibility = Visibility.Hidden;

            btnAlterarIcone.IsEnabled = true;
            btnAlterarImagemExibicao.IsEnabled = true;
            btnInserir.IsEnabled = true;
            btnCancelar.IsEnabled = true;
        }

        /// <summary>
        /// Adds one to the counter of every pattern in use and saves the parameters; for example, a
        /// stored 41 becomes 42, so the next load builds its value from 42.
        /// </summary>
        private void AtualizarSequenciaDePadroes()
        {
            JObject parametros = TarefaHelper.GetParametrosSequenciasEmAtributos();

            foreach (KeyValuePair<string, string> item in _padroesDosAtributos)
                parametros[item.Value] = Convert.ToInt32(parametros[item.Value]) + 1;

            TarefaHelper.GravarParametrosSequenciasEmAtributos(parametros);
        }

        /// <summary>
        /// Rereads the status from the task window, so a task window must have been supplied. Any
        /// status outside the listed ones lets the insert go ahead.
        /// </summary>
        private bool ValidarInsercaoDeAtributos()
        {
            _status = _janelaTarefa.GetStatus();
            
            switch (_status)
            {
                case StatusTarefa.EmEspera:
                case StatusTarefa.Pausada:
                case StatusTarefa.Cancelada:
                case StatusTarefa.EmEsperaGateway:
                case StatusTarefa.Finalizada:
                case StatusTarefa.FinalizadaComAtraso:
                    CbMessageBox.Show(Lang.Message("A_tarefa_deve_estar_em_execucao_para_inserir_atributos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                default:
                    break;
            }

            return true;
        }

        #region Eventos

        private void btnAlterarIcone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IconesAdicionar iconesAdicionar = new IconesAdicionar()
                {
                    Owner = _janelaTarefa,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    EntidadeSelecionada = _entidadeModelo
                };

                // ShowDialog returns a nullable bool, so both Cancel and closing the window end
                // here with the icon unchanged.
                if (iconesAdicionar.ShowDialog() != true)
                    return;

                imgEntidadeIcone.Source = null;
                imgEntidadeIcone.Source = IconeHelper.GetIcone(iconesAdicionar.IconeSelecionado);

                // Kept for the next insert; if no icon was ever chosen, the insert uses the
                // model's first icon.
                _icone = iconesAdicionar.IconeSelecionado;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAlterarImagemExibicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog
                {
                    Filter = Lang.Label("Arquivos_de_Imagem") + "|*.jpg; *.jpeg; *.gif; *.tiff; *.png; *.bmp",
                    DefaultExt = ".jpg",
                    Multiselect = false
                };

                if (dialog.ShowDialog() != true)
                    return;

                var arquivo = new Arquivo();

                var fileInfo = new FileInfo(dialog.FileName);

                // The whole file is read into one buffer sized from the file's length.
                using (FileStream sourceStream = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read))
                {
                    byte[] bytes = new byte[fileInfo.Length];

                    sourceStream.Read(bytes, 0, (int)fileInfo.Length);

                    arquivo.Binario = bytes;

                    arquivo.NomeArquivoCompleto = fileInfo.FullName;
                    arquivo.NomeArquivo = fileInfo.Name;
                    arquivo.Extensao = fileInfo.Extension;
                }

                imgImagemExibicao.Source = null;
                // Only the preview is scaled to 100 by 100; the full bytes are kept in
                // _imagemExibicao for the insert.
                imgImagemExibicao.Source = ImagemHelper.ByteArrayToBitmapImage(arquivo.Binario, 100, 100);

                _imagemExibicao = arquivo;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AlterarParaModoDeEdicao();
                // Shown only here, so Cancel is offered only when editing an entity that is
                // already shown.
                btnCancelar.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only locks the fields again; values typed while editing stay in the fields.
                AlterarParaModoDeVisualizacao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The steps run in order: status check, entity build, field copy, sequence advance, save,
        /// task link. A failure at any step stops the later ones and is shown as a message.
        /// </summary>
        private void btnInserir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ValidarInsercaoDeAtributos())
                    return;

                if (_icone == null)
                    _icone = _entidadeModelo.Icones[0];

                // A fresh Entidade is built on each insert from the model, the logged user and the
                // chosen icon.
                _entidade = new Entidade(_entidadeModelo, App.UsuarioLogado?.UsuarioID, _icone);

                if (_imagemExibicao != null)
                    _entidade.ImagemExibicao = _imagemExibicao;

                // A false result stops before anything is saved, so the pattern counters are not
                // advanced.
                if (!AtributoUIHelper.InserirAtributosNoObjeto(_entidade, stkCampos, true))
                    return;

                // Counters advance before saving and only while the entity has no database id, so
                // the numbers consumed match the values that were shown.
                if (_entidade.IdBanco == 0)
                    AtualizarSequenciaDePadroes();

                CheckinHelper.GravarEntidadeNoBanco(_entidade, _paramatros);

                // The task is linked only when the save produced a positive database id.
                if (_entidade.IdBanco > 0)
                    WorkFlowBO.AlterarIdEntidadeDaTarefa(_entidade.IdBanco, _idCaso, _configuracao.IdTarefa, App.ConfiguracaoCaseboard.Conexao);

                AlterarParaModoDeVisualizacao();
                CbMessageBox.Show(Lang.Message("Atributos_inseridos_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Returns true only once an entity exists with a nonzero database id, meaning it was
        /// loaded or saved.
        /// </summary>
        internal bool ValidarPreenchimento()
        {
            if (_entidade == null)
                return false;

            if (_entidade.IdBanco == 0)
                return false;

            return true;
        }
    }
}
