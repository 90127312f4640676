/*
 * Lets the user pick phone data kinds from a checkbox tree and gather entities and links from them
 * on a background worker, then build objects from the gathered results. The constructor stores the
 * devices and the target tool and wires the worker's handlers. Loaded builds the header, fills the
 * device list and data tree, disables every tree entry, calls FiltrarDadosDisponiveisParaEnvio,
 * and puts the progress bar into indeterminate mode. When the worker runs, DoWork empties
 * ListaEntidades and ListaLigacoes and then calls one gatherer for each kind in ListaDeDados; the
 * gatherers share those two lists. RunWorkerCompleted creates objects unless the run was
 * cancelled, then hides the progress bar.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Languages;
using Syncfusion.Data.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for EnviarDados.xaml
    /// </summary>
    public partial class EnviarDados : Syncfusion.Windows.Shared.ChromelessWindow
    {

        #region Variáveis e Objetos de Classe

        #region Strings
        /// <summary>
        /// Has no storage of its own: reads and writes go straight to the window's Title, so the
        /// constructor's assignment sets the visible caption.
        /// </summary>
        public string TituloJanela { get { return this.Title; } set { this.Title = value; } }
        /// <summary>
        /// Holds a resource key, not an image; Loaded looks it up in App.Current.Resources to get
        /// the header icon.
        /// </summary>
        public string IconeJanela { get; set; }
        /// <summary>
        /// Also a resource key; Loaded resolves it to the header background image.
        /// </summary>
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela through ImagemHelper.EscurecerCor on every read, so it follows
        /// any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(this.CorJanela); } }
        #endregion

        #region Objetos
        /// <summary>
        /// Starts empty and is handed to UCRibbonAreaAbas in Loaded, whose tab and ribbon grids are
        /// then collapsed.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        List<DadosCelular> ItensDisponiveisParaEnvio { get; set; } = new List<DadosCelular>();
        /// <summary>
        /// The data kinds Worker_DoWork walks in order; each value selects one case of its switch,
        /// and a value with no matching case is passed over without error.
        /// </summary>
        List<DadosCelular> ListaDeDados { get; set; } = new List<DadosCelular>();
        Ferramenta FerramentaEnviar { get; set; }
        ItemPadrao ItemPadrao { get; set; }
        /// <summary>
        /// Handlers are attached once in the constructor, so each run of the worker reuses the same
        /// DoWork, progress and completion methods.
        /// </summary>
        readonly BackgroundWorker Worker = new BackgroundWorker();
        /// <summary>
        /// Each of these dictionaries maps a data kind to the filter control chosen for it; being
        /// keyed by DadosCelular, a kind holds at most one control per dictionary.
        /// </summary>
        private Dictionary<DadosCelular, UCFiltroChamadaTelefonica> filtrosSelecionadosChamadas = new Dictionary<DadosCelular, UCFiltroChamadaTelefonica>();
        private Dictionary<DadosCelular, UCFiltroSMS> filtrosSelecionadosSMS = new Dictionary<DadosCelular, UCFiltroSMS>();
        private Dictionary<DadosCelular, UCFiltroGravacoes> filtrosSelecionadosGravacoes = new Dictionary<DadosCelular, UCFiltroGravacoes>();
        private Dictionary<DadosCelular, UCFiltroGPS> filtrosSelecionadosGPS = new Dictionary<DadosCelular, UCFiltroGPS>();
        private Dictionary<DadosCelular, UCFiltroRedesWifi> filtrosSelecionadosRedesWifi = new Dictionary<DadosCelular, UCFiltroRedesWifi>();
        private Dictionary<DadosCelular, UCFiltroHistoricoNavegacao> filtrosSelecionadosHistorico = new Dictionary<DadosCelular, UCFiltroHistoricoNavegacao>();
        /// <summary>
        /// Searched items use the same control type as browsing history, but they have their own
        /// dictionary, so both groups keep separate instances.
        /// </summary>
        private Dictionary<DadosCelular, UCFiltroHistoricoNavegacao> FiltrosSelecionadosItensPesquisados = new Dictionary<DadosCelular, UCFiltroHistoricoNavegacao>();
        private Dictionary<DadosCelular, UCFiltroNotas> filtrosSelecionadosNotas = new Dictionary<DadosCelular, UCFiltroNotas>();
        private Dictionary<DadosCelular, UCFiltroAtividades> filtrosSelecionadosAtividades = new Dictionary<DadosCelular, UCFiltroAtividades>();
        private Dictionary<DadosCelular, UCFiltroMensagens> filtrosSelecionadosMensagens = new Dictionary<DadosCelular, UCFiltroMensagens>();
        private Dictionary<DadosCelular, UCFiltroMensagensWhatsApp> filtrosSelecionadosMensagensChat = new Dictionary<DadosCelular, UCFiltroMensagensWhatsApp>();
        private Dictionary<DadosCelular, UCFiltroContasUsuario> filtrosSelecionadosContasUsuario = new Dictionary<DadosCelular, UCFiltroContasUsuario>();
        private List<KeyValuePair<string, List<CalendarGrid>>> ListaCategoriasCalendario { get; set; } = new List<KeyValuePair<string, List<CalendarGrid>>>();
        private List<ItemEmail> ListaEmails { get; set; } = new List<ItemEmail>();

        /// <summary>
        /// The constructor assigns the same list object to this field and to
        /// DispositivosSelecionados, so changes made through either one show in the other until one
        /// of them is reassigned.
        /// </summary>
        List<Dispositivo> Dispositivos = new List<Dispositivo>();
        private List<Entidade> ListaEntidades { get; set; } = new List<Entidade>();
        private List<Ligacao> ListaLigacoes { get; set; } = new List<Ligacao>();
        List<Dispositivo> DispositivosSelecionados { get; set; } = new List<Dispositivo>();
        /// <summary>
        /// Built once per window, when the field is initialized, with both flags false; the same
        /// holds for the link attributes below.
        /// </summary>
        private List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        private List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);
        #endregion


        #endregion

        #region Eventos/Delegates/Classes herdadas
        /// <summary>
        /// Only stores state and wires the worker here; the tree, device list and header are built
        /// later, in the Loaded handler, once the window's controls exist.
        /// </summary>
        public EnviarDados(List<Dispositivo> listaDispositivos, Ferramenta ferramentaEnviar)
        {
            InitializeComponent();

            this.TituloJanela = Lang.Label("Enviar_para_Ferramenta");
            this.IconeJanela = "ExploradorCelulares";
            this.Topo = "Topo_Explorador_Celulares";
            // If the resource is not a SolidColorBrush, the as cast yields null, and CorJanela,
            // the window background and the darker derived brush all follow from that null.
            this.CorJanela = App.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            this.Background = CorJanela;

            this.Dispositivos = listaDispositivos;
            this.DispositivosSelecionados = listaDispositivos;
            this.FerramentaEnviar = ferramentaEnviar;
            // FirstOrDefault returns null when no default item has this provider, so ItemPadrao
            // may be null from here on.
            this.ItemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Explorador de Celulares");

            this.Worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            this.Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            this.Worker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);
            // CancelAsync and ReportProgress throw InvalidOperationException unless these flags
            // are set, so they must be on before the worker is started.
            this.Worker.WorkerSupportsCancellation = true;
            this.Worker.WorkerReportsProgress = true;

        }


        /// <summary>
        /// Each step is wrapped in the catch below, so a failure stops the remaining steps but
        /// leaves the window open.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                #region Ribbon
                // Only the icon and background image of the header control are used; its ribbon
                // and tab grids are collapsed.
                UCRibbonAreaAbas ucRibbonAreaAbas = new UCRibbonAreaAbas(abas);
                ucRibbonAreaAbas.gridRibbon.Visibility = Visibility.Collapsed;
                ucRibbonAreaAbas.gridAbas.Visibility = Visibility.Collapsed;
                ucRibbonAreaAbas.CorJanela = this.CorJanela;
                ucRibbonAreaAbas.ImagemIcone = App.Current.Resources[this.IconeJanela] as ImageSource;
                ucRibbonAreaAbas.ImagemBackground = App.Current.Resources[this.Topo] as ImageSource;
                ucRibbonAreaAbas.gridIcone.Height = 40;
                ucRibbonAreaAbas.ImgBackground.Width = 400;
                borderTopo.Child = ucRibbonAreaAbas;
                #endregion

                // The order matters: the device list and data tree must be filled before
                // DesabilitarItensDeEnvio walks tvItensParaEnviar. Disabling everything before
                // calling FiltrarDadosDisponiveisParaEnvio is the same sequence that
                // ckDispositivo_Checked repeats when devices change.
                CarregarListaDeDispositivos();
                CarregarTreeViewDeDados();
                DesabilitarItensDeEnvio();
                FiltrarDadosDisponiveisParaEnvio();

                // IsIndeterminate is set right after, so the bar animates without showing a fixed
                // amount; it stays visible with this label until Worker_RunWorkerCompleted
                // collapses it.
                ucProgressBar.progressBar.Progress = 75;
                ucProgressBar.progressBar.IsIndeterminate = true;
                ucProgressBar.SetLabel(Lang.Label("Preparando_dados_TP"));
            }

            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, _solrezo.Languages.Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Runs on a thread-pool thread; the only UI work is the message box in the catch, and that
        /// goes through the dispatcher.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Emptied first so that a second run does not add its results on top of those from
                // an earlier run.
                this.ListaEntidades.Clear();
                this.ListaLigacoes.Clear();

                foreach (DadosCelular dadoSelecionado in ListaDeDados)
                {
                    // Cancellation is checked once per data kind, before its gatherer starts; a
                    // gatherer already running finishes its work. Setting e.Cancel makes
                    // e.Cancelled true in Worker_RunWorkerCompleted, which then skips object
                    // creation.
                    if (Worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // Several kinds share one gatherer and pass themselves as the argument; for
                    // example LigacoesFaceTime calls GetLigacoesTelefoneDosDispositivos with
                    // LigacoesFaceTime.
                    switch (dadoSelecionado)
                    {
                        #region 0, 1, 2, 3, 4 - Chamadas
                        case DadosCelular.LigacoesTelefone:
                        case DadosCelular.LigacoesFaceTime:
                        case DadosCelular.LigacoesWhatsApp:
                        case DadosCelular.LigacoesWhatsAppAudio:
                        case DadosCelular.LigacoesFacebook:
                            this.GetLigacoesTelefoneDosDispositivos(dadoSelecionado);
                            break;
                        #endregion

                        #region 6, 11 - Contatos Nativo/CallLogdat  

                        // Both kinds call GetContatosNativo with no argument, so if both are in
                        // ListaDeDados the method runs twice.
                        case DadosCelular.ContatosTelefone:
                        case DadosCelular.ContatosNativo:
                            this.GetContatosNativo();
                            break;

                        #endregion

                        #region 13 - Contatos Instagram

                        case DadosCelular.ContatosInstagram:
                            this.GetContatosInstagram();
                            break;

                        #endregion

                        #region 7 - Contatos WhatsApp

                        case DadosCelular.ContatosWhatsApp:
                            this.GetContatosWhatsApp();
                            break;

                        #endregion

                        #region 12 - Contatos Telegram

                        case DadosCelular.ContatosTelegram:
                            this.GetContatosTelegram();
                            break;

                        #endregion

                        #region 10 - Contatos SnapChat

                        case DadosCelular.ContatosSnapchat:
                            this.GetContatosSnapChat();
                            break;

                        #endregion

                        #region 8 - Contatos Facebook

                        case DadosCelular.ContatosFacebook:
                            this.GetContatosFacebook();
                            break;

                        #endregion

                        #region 9 - Contatos Facebook Messenger

                        case DadosCelular.ContatosFacebookMessenger:
                            this.GetContatosFacebookMessenger();
                            break;
                        #endregion

                        #region 24 - Mensagens Instagram

                        case DadosCelular.MensagensInstagram:
                            this.GetMensagensInstagram(dadoSelecionado);
                            break;

                        #endregion

                        #region 25 - Mensagens WhatsApp

                        case DadosCelular.MensagensWhatsApp:
                            this.GetMensagensWhatsApp(dadoSelecionado);
                            break;

                        #endregion
                        
                        #region 41 - Mensagens Messenger

                        case DadosCelular.MensagensMessenger:
                            this.GetMensagensMessenger(dadoSelecionado);
                            break;

                        #endregion

                        #region 27 Mensagens TikTok

                        case DadosCelular.MensagensTikTok:
                            this.GetMensagensTikTok(dadoSelecionado);
                            break;

                        #endregion

                        #region 14 - Grupos de WhatsApp

                        case DadosCelular.GruposDeConversaWhatsApp:
                            this.GetGruposDoWhatsAppDosDispositivos();
                            break;

                        #endregion

                        #region 15 - Chats do Instagram

                        case DadosCelular.GruposDeConversaInstagram:
                            // Some gatherers receive ListaEntidades and ListaLigacoes as arguments
                            // and others use the fields directly; in both cases the same two list
                            // instances collect the results.
                            this.GetConversasInstagramDosDispositivos(ListaEntidades, ListaLigacoes);
                            break;

                        #endregion

                        #region 16, 17, 18, - Mensagens SMS, Snapchat, Kik

                        // The three SMS sources share one gatherer, which receives the selected
                        // kind so it can tell them apart.
                        case DadosCelular.SMSNativo:
                        case DadosCelular.SMSTabelaLog:
                        case DadosCelular.SMSIMS:
                            this.GetMensagensSMS(ListaEntidades, ListaLigacoes, dadoSelecionado);
                            break;

                        #endregion

                        #region 19 - E-mails

                        case DadosCelular.Email:
                            GetEmailsDoDispositivo(ListaEntidades, ListaLigacoes);
                            break;

                        #endregion

                        #region 20 - Localizações

                        case DadosCelular.Localizacao:
                            this.GetLocalizacoesDoDispositivo();
                            break;

                        #endregion

                        #region 21 - GPS

                        case DadosCelular.LocalizacaoGPS:
                            this.GetLocalizacoesDoDispositivoGPS(ListaEntidades, ListaLigacoes);
                            break;

                        #endregion     

                        #region 22 - Calendários                       

                        case DadosCelular.Calendario:
                            this.GetCalendariosSelecionadosParaSaida(ListaEntidades, ListaLigacoes);
                            break;

                        #endregion

                        #region 23 - Gravações

                        case DadosCelular.Gravacoes:
                            this.GetGravacoesDoDispositivo();
                            break;

                        #endregion

                        #region 37 - Conexões Wireless

                        case DadosCelular.RedesWireless:
                            this.GetRedesWirelessDoDispositivo(ListaEntidades, ListaLigacoes);
                            break;

                        #endregion

                        #region 28, 29, 30, 31 - Histórico de Navegação
                        // All four history sources go to GetHistoricoNavegacao, which receives the
                        // selected kind.
                        case DadosCelular.HistoricoChrome:
                        case DadosCelular.HistoricoSafari:
                        case DadosCelular.HistoricoOperaMini:
                        case DadosCelular.HistoricoDeNavegacao:
                            this.GetHistoricoNavegacao(ListaEntidades, ListaLigacoes, dadoSelecionado);
                            break;

                        #endregion

                        #region 32, 33, 34, 35, 36 - Itens Pesquisados...

                        // The five search sources share GetItensPesquisados in the same way.
                        case DadosCelular.ItensPesquisados:
                        case DadosCelular.ItensPesquisadosSafari:
                        case DadosCelular.ItensPesquisadosOperaMini:
                        case DadosCelular.ItensPesquisadosNativo:
                        case DadosCelular.ItensPesquisadosGoogle:
                            this.GetItensPesquisados(dadoSelecionado);
                            break;

                        #endregion

                        #region 38 - Notas

                        case DadosCelular.Notas:
                            this.GetNotasDoDispositivo(ListaEntidades, ListaLigacoes);
                            break;
                        #endregion

                        #region 39 - Atividades

                        case DadosCelular.Atividades:
                            this.GetAtividadesDoDispositivo(ListaEntidades, ListaLigacoes);
                            break;

                        #endregion

                        #region 40 - Contas de Usuário

                        case DadosCelular.ContasUsuario:
                            this.GetContasUsuarioDoDispositivo(ListaEntidades, ListaLigacoes);
                            break;

                        #endregion

                    }
                }

            }
            catch (Exception err)
            {
                // Because the exception is caught here, RunWorkerCompleted sees no error and no
                // cancellation, and it goes on to create objects from whatever was gathered before
                // the failure. Dispatcher.Invoke blocks the worker thread until the message box is
                // closed.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CbMessageBox.Show(err.Message, _solrezo.Languages.Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                });


            }

        }


        /// <summary>
        /// Progress reports are ignored; the progress bar keeps its indeterminate animation.
        /// </summary>
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// BackgroundWorker raises this handler on the thread that started it, so UI controls can
        /// be touched directly here.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // When the run was cancelled, object creation is skipped, but the progress bar is
                // hidden in both cases.
                if (!e.Cancelled)
                    CriarObjetosAPartirDeListaDeSelecaoDeDados();
                ucProgressBar.Visibility = Visibility.Collapsed;
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, _solrezo.Languages.Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            finally
            {
                // Runs even after a failure, so a wait cursor set elsewhere is always cleared once
                // the run ends.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        #endregion

        #region Métodos e Funções

        #region Geral

        /// <summary>
        /// Walks up from the checkbox through its StackPanel and UCTreeViewItemDadosCheckBox to the
        /// owning TreeViewItem, so it depends on that exact nesting. If any cast yields null, the
        /// resulting NullReferenceException is caught below.
        /// </summary>
        private void CkItemPai_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewItem tvi = (((sender as CheckBox).Parent as StackPanel).Parent as UCTreeViewItemDadosCheckBox).Parent as TreeViewItem;

                // Only enabled children follow the parent's checkbox, so entries left disabled by
                // the device filter keep the state they had.
                if ((sender as CheckBox).IsChecked == true)
                {
                    tvi.Items.OfType<TreeViewItem>().Where(x => x.IsEnabled == true).ToList().ForEach(x =>
                  {
                      (x.Header as UCTreeViewItemDadosCheckBox).ckItem.IsChecked = true;
                  });
                }
                else
                {
                    tvi.Items.OfType<TreeViewItem>().Where(x => x.IsEnabled == true).ToList().ForEach(x =>
                    {
                        (x.Header as UCTreeViewItemDadosCheckBox).ckItem.IsChecked = false;
                    });
                    // Unchecking the parent also removes every filter control shown in the panel,
                    // not only those for this group's children.
                    this.stkCamposFiltro.Children.Clear();
                }
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, _solrezo.Languages.Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Resets every entry to disabled, filters again for the current devices, and then unchecks
        /// whatever is still disabled, so a kind that is no longer available cannot stay selected.
        /// </summary>
        private void ckDispositivo_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                DesabilitarItensDeEnvio();
                this.FiltrarDadosDisponiveisParaEnvio();
                DesmarcarItensDesabilitados();
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, _solrezo.Languages.Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void DesmarcarItensDesabilitados()
        {
            foreach (TreeViewItem tvi in this.tvItensParaEnviar.Items.OfType<TreeViewItem>())
            {
                // A top-level item with no children is itself a selectable data entry; otherwise
                // only its children are entries and the group header is left alone.
                if (((dynamic)tvi.Items).Count.Equals(0))
                {
                    if (!tvi.IsEnabled)
                    {
                        (tvi.Header as UCTreeViewItemDadosCheckBox).ckItem.IsChecked = false;
                    }
                }
                else
                    foreach (TreeViewItem tvi2 in tvi.Items.OfType<TreeViewItem>())
                    {
                        if (!tvi2.IsEnabled)
                        {
                            (tvi2.Header as UCTreeViewItemDadosCheckBox).ckItem.IsChecked = false;
                        }
                    }

            }
        }

        /// <summary>
        /// Disables only the entries: top-level items with no children, or each child of a group.
        /// Group headers stay enabled so their parent checkbox keeps working.
        /// </summary>
        private void DesabilitarItensDeEnvio()
        {
            foreach (TreeViewItem tvi in this.tvItensParaEnviar.Items.OfType<TreeViewItem>())
            {
                if (((dynamic)tvi.Items).Count.Equals(0))
                {
                    tvi.IsEnabled = false;
                }
                else
                {
                    tvi.Items.OfType<TreeViewItem>().ToList().ForEach(x =>
                    {
                        x.IsEnabled = false;
                    });
                }
            }
        }

        /// <summary>
        /// Toggles the row's checkbox when the row becomes selected, which lets the user click the
        /// label instead of the box itself.
        /// </summary>
        private void TvItem_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                // Selected bubbles up through ancestor items; the handler ignores calls where the
                // sender is not the item that is now selected.
                if (!(sender as TreeViewItem).IsSelected)
                {
                    return;
                }
                ((sender as TreeViewItem).Header as UCTreeViewItemDadosCheckBox).ckItem.IsChecked =
                    !((sender as TreeViewItem).Header as UCTreeViewItemDadosCheckBox).ckItem.IsChecked;
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, _solrezo.Languages.Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                // Resets the cursor as well, because a failure here could otherwise leave a wait
                // cursor in place.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        #endregion

        #endregion

    }
}
