/*
 * Keeps captured Facebook, Instagram and Twitter profiles in a WPF tree. The tree has fixed roots
 * for operations, people and one profile list per network, plus user folders whose layout and
 * profile membership are stored in a SQLite file. The constructor binds the ribbon commands,
 * builds the ribbon and root folders, then opens or creates the database and lists the saved
 * profiles. Loaded restores the folders and their profile links and hooks Ctrl multi-selection.
 * Tree items carry their role in DataContext (a root key, a folder name or "Perfil") and in Tag (a
 * profile, or the parent folder). Selected profiles pass through a filter dialog to other tools.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for RedesSociaisExplorador.xaml
    /// </summary>
    public partial class RedesSociaisExplorador : Syncfusion.Windows.Shared.ChromelessWindow
    {

        #region Propriedades

        #region Propriedades de controle
        /// <summary>
        /// Ribbon tabs built by PreencherAbasERibbons. CarregarJanela builds the ribbon from this
        /// list, so it has to be filled before that call, as the constructor does.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Matches of the tree text search, in depth-first order. The previous and next buttons
        /// find their place here through the tree's current SelectedItem, and every match loses its
        /// highlight and selection when a new search starts.
        /// </summary>
        private List<TreeViewItem> ListaItensResultado { get; set; } = new List<TreeViewItem>();

        /// <summary>
        /// Folder that btnNovaPasta adds under. It is set when a folder raises Selected and cleared
        /// on Unselected. Only the Operacoes and Pessoas roots and user folders carry those
        /// handlers, so the Perfis root and the network roots can never be chosen as parent.
        /// </summary>
        private TreeViewItem pastaPaiSelecionada = null;
        /// <summary>
        /// Profile and publication thumbnails that txtPesquisar_KeyUp filters into lvDados; when
        /// both lists hold items, the profile list wins.
        /// </summary>
        private List<UCPerfilThumb> stacksPerfil = new List<UCPerfilThumb>();
        private List<UCPublicacaoThumb> stacksPublicacao = new List<UCPublicacaoThumb>();
        private List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade();
        private List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao();

        #endregion

        #region Propriedades do item selecionado na TreeView
        /// <summary>
        /// Tree items in the current Ctrl multi-selection, kept by the SelectedItemChanged handler
        /// from PermitirMultiSelecaoNaEstruturaDaTreeview. Only items with a non-null Tag get in:
        /// profile items and user folders, whose Tag is their parent, but not the roots.
        /// </summary>
        private List<TreeViewItem> ItensSelecionados { get; set; } = new List<TreeViewItem>();
        /// <summary>
        /// Profiles taken from ItensSelecionados by ValidarSelecionados, cleared and refilled on
        /// each call, and handed to the filter dialog in FiltrarDados.
        /// </summary>
        private List<PerfilInstagram> selecionadosInstagram = new List<PerfilInstagram>();
        private List<PerfilFacebook> selecionadosFacebook = new List<PerfilFacebook>();
        private List<PerfilTwitter> selecionadosTwitter = new List<PerfilTwitter>();
        #endregion

        #region Propriedades do Título
        /// <summary>
        /// Thin wrapper over the window Title; CarregarJanela sets it from the localized label.
        /// </summary>
        public string TituloJanela
        {
            get
            {
                return this.Title;
            }
            set
            {
                this.Title = value;
            }
        }
        #endregion

        #region Propriedades do Ícone da janela
        /// <summary>
        /// Resource key of the window icon image, looked up in Application.Current.Resources by
        /// CarregarJanela.
        /// </summary>
        public string IconeJanela { get; set; }
        #endregion

        #region Propriedades da Imagem do background do topo da janela
        /// <summary>
        /// Resource key of the header background image, looked up the same way.
        /// </summary>
        public string Topo { get; set; }
        #endregion

        #region Propriedades da cor da janela
        /// <summary>
        /// Brush read from the CorRedesSociais resource; it paints the window, the status bar and
        /// the ribbon. If the resource is missing or is not a SolidColorBrush, the as-cast leaves
        /// it null.
        /// </summary>
        public Brush CorJanela { get; set; }
        #endregion

        #region Propriedades da cor escura para usar em escudos
        /// <summary>
        /// Recomputed from CorJanela through ImagemHelper.EscurecerCor on every read, so it follows
        /// any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(this.CorJanela);
            }
        }
        #endregion

        #region Itens e Parametros padrão de uma entidade no Caseboard

        private ItemPadrao itemPadraoFacebook { get; set; }
        private ItemPadrao itemPadraoInstagram { get; set; }
        private ItemPadrao itemPadraoTwitter { get; set; }
        private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
        private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }

        private List<Entidade> lstEntidades = new List<Entidade>();
        private List<Ligacao> lstLigacoes = new List<Ligacao>();

        #endregion

        #endregion

        /// <summary>
        /// The steps run in a fixed order. The ribbon tabs must exist before CarregarJanela builds
        /// the ribbon. The root folders must exist before CarregarBancoSqlite, because the profile
        /// loaders look up the Perfis root and its network children by DataContext and add nothing
        /// when the root is absent. User folders are restored later, in the Loaded handler.
        /// </summary>
        public RedesSociaisExplorador()
        {
            InitializeComponent();
            CarregarEventosRoteados();
            PreencherAbasERibbons();
            CarregarJanela();
            CriarEstruturaDePastasTreeview();
            CarregarBancoSqlite();
        }

        #region Routed
        /// <summary>
        /// Binds each static RoutedCommand to its handler on this window. The ribbon buttons carry
        /// the commands, and WPF routes their execution up to these bindings; a RoutedCommand with
        /// no binding on the route reports it cannot execute.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(RedesSociaisExplorador.btnLogin, btnLogin_Executed));
            this.CommandBindings.Add(new CommandBinding(RedesSociaisExplorador.btnCapturarPerfil, btnCapturarPerfil_Executed));
            this.CommandBindings.Add(new CommandBinding(RedesSociaisExplorador.btnNovaPasta, btnNovaPasta_Executed));
            this.CommandBindings.Add(new CommandBinding(RedesSociaisExplorador.btnAnaliseVinculos, btnAnaliseVinculos_Executed));
            this.CommandBindings.Add(new CommandBinding(RedesSociaisExplorador.btnGrafico, btnGrafico_Executed));
            this.CommandBindings.Add(new CommandBinding(RedesSociaisExplorador.btnCheckin, btnCheckin_Executed));
            this.CommandBindings.Add(new CommandBinding(RedesSociaisExplorador.btnCheckinColab, btnCheckinColab_Executed));
            this.CommandBindings.Add(new CommandBinding(RedesSociaisExplorador.btnConjuntos, btnConjuntos_Executed));
            this.CommandBindings.Add(new CommandBinding(RedesSociaisExplorador.btnPesquisaVisual, btnPesquisaVisual_Executed));
        }

        /// <summary>
        /// Static, so every window instance shares the same command objects; the handlers stay per
        /// instance, attached through CommandBindings.
        /// </summary>
        public static RoutedCommand btnLogin = new RoutedCommand();
        public static RoutedCommand btnCapturarPerfil = new RoutedCommand();
        public static RoutedCommand btnNovaPasta = new RoutedCommand();
        public static RoutedCommand btnAnaliseVinculos = new RoutedCommand();
        public static RoutedCommand btnGrafico = new RoutedCommand();
        public static RoutedCommand btnCheckin = new RoutedCommand();
        public static RoutedCommand btnCheckinColab = new RoutedCommand();
        public static RoutedCommand btnConjuntos = new RoutedCommand();
        public static RoutedCommand btnPesquisaVisual = new RoutedCommand();

        #endregion

        #region Preenche abas e ribbons
        /// <summary>
        /// Builds two tabs from localized labels. Each CriarBotao call takes the tab, an image
        /// resource key, the group label, the button label and the command. The Login button also
        /// passes a false that the other buttons leave out.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            #region Página Inicial
            Aba _abaPaginaInicial = new Aba(Lang.Label("Pagina_Inicial"));

            BotaoRibbonHelper.CriarBotao(_abaPaginaInicial,
                "Login_Line",
                Lang.Label("Acoes"),
                Lang.Label("Login"),
                RedesSociaisExplorador.btnLogin,
                false);

            BotaoRibbonHelper.CriarBotao(_abaPaginaInicial,
                "CadastroRapido_Cor",
                Lang.Label("Acoes"),
                Lang.Label("Capturar"),
                RedesSociaisExplorador.btnCapturarPerfil);

            BotaoRibbonHelper.CriarBotao(_abaPaginaInicial,
                "Pasta_Nova",
                Lang.Label("Acoes"),
                Lang.Label("Nova_Pasta_ML"),
                RedesSociaisExplorador.btnNovaPasta);

            abas.Add(_abaPaginaInicial);
            #endregion

            #region Ação/ Enviar para...
            Aba _abaEnviarPara = new Aba(Lang.Label("Enviar_Para_"));

            BotaoRibbonHelper.CriarBotao(_abaEnviarPara,
                "Enviar_Analise_Vinculos",
                Lang.Label("Enviar"),
                Lang.Label("Analise_de_Vinculos_ML"),
                RedesSociaisExplorador.btnAnaliseVinculos);

            BotaoRibbonHelper.CriarBotao(_abaEnviarPara,
                "Enviar_Graficos",
                Lang.Label("Enviar"),
                Lang.Label("Grafico"),
                RedesSociaisExplorador.btnGrafico);

            BotaoRibbonHelper.CriarBotao(_abaEnviarPara,
                "Checkin",
                Lang.Label("Enviar"),
                Lang.Label("Checkin"),
                RedesSociaisExplorador.btnCheckin);

            BotaoRibbonHelper.CriarBotao(_abaEnviarPara,
                "Checkin_Colab",
                Lang.Label("Enviar"),
                Lang.Label("Checkin_Colab_ML"),
                RedesSociaisExplorador.btnCheckinColab);

            BotaoRibbonHelper.CriarBotao(_abaEnviarPara,
                "EXC_Enviar_Conjuntos",
                Lang.Label("Enviar"),
                Lang.Label("Conjuntos"),
                RedesSociaisExplorador.btnConjuntos);

            abas.Add(_abaEnviarPara);
            #endregion
        }
        #endregion

        #region Eventos RoutedUICommand

        /// <summary>
        /// Opens the login dialog modally, owned by this window; any exception is shown in a
        /// message box instead of being propagated.
        /// </summary>
        private void btnLogin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Window window = new Credenciais();
                window.Owner = this;
                window.ShowDialog(); ;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// When profile thumbnails are selected in lvDados, builds one user name and network pair
        /// per selected thumbnail and opens the capture window preloaded with them; otherwise the
        /// window opens empty. It is shown modeless, so this method returns at once.
        /// </summary>
        private void btnCapturarPerfil_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Window window;
                if (lvDados.SelectedItems.Count > 0 && lvDados.SelectedItems[0] is UCPerfilThumb)
                {
                    List<FerramentaEUsuario> lstFerramenta = new List<FerramentaEUsuario>();

                    foreach (UCPerfilThumb item in lvDados.SelectedItems)
                    {
                        FerramentaEUsuario ferramentaEUsuario = new FerramentaEUsuario();
                        ferramentaEUsuario.UserName = item.tbUsuario.Text;

                        if ((((UCPerfilThumb)lvDados.SelectedItems[0]).Tag).ToString() == TipoRedesSociais.Instagram.ToString())
                        {
                            ferramentaEUsuario.Ferramenta = TipoRedesSociais.Instagram.ToString();
                        }
                        else
                        {
                            ferramentaEUsuario.Ferramenta = TipoRedesSociais.Facebook.ToString();
                        }
                        lstFerramenta.Add(ferramentaEUsuario);
                    }
                    window = new CapturarDados(this, lstFerramenta);
                }
                else
                {
                    window = new CapturarDados(this);
                }
                window.Owner = this;
                window.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds a user folder under pastaPaiSelecionada after asking for its name. The new item's
        /// DataContext is the name itself, which is the key stored in the database and later
        /// matched by BuscarPastaPorNome. Its Tag holds the parent item, which folder deletion uses
        /// to detach it.
        /// </summary>
        private void btnNovaPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (pastaPaiSelecionada != null)
                {
                    string nomePasta = "";

                    MessageBoxResult res;
                    // Left null when the parent has no children, so the dialog then receives null
                    // and not an empty list. Otherwise it gets the header texts of all direct
                    // children, profile items included.
                    List<string> nomesPastasExistentes = null;
                    if (pastaPaiSelecionada.Items.Count > 0)
                    {
                        nomesPastasExistentes = ListarNomesPastasFilhas(pastaPaiSelecionada);
                    }

                    (res, nomePasta) = CbInserirEditarValor.Show(this, Lang.Label("Inserir_Pasta"), Lang.Label("Nome_da_Pasta"), "", nomesPastasExistentes);
                    // Any result other than OK leaves both the tree and the database untouched.
                    if (res == MessageBoxResult.OK)
                    {

                        TreeViewItem newTreeViewPasta = new TreeViewItem();
                        newTreeViewPasta.Header = new UCTreeviewItemHeader(nomePasta, "Pasta");
                        newTreeViewPasta.Margin = new Thickness(4, 0, 0, 0);
                        // Folders accept drops and raise Selected like the roots do, so a new
                        // folder can receive profiles and become the parent of further folders.
                        newTreeViewPasta.AllowDrop = true;
                        newTreeViewPasta.Drop += Tvi_Droped;
                        newTreeViewPasta.DataContext = nomePasta;
                        newTreeViewPasta.Selected += TviPastaRaiz_Selected;
                        newTreeViewPasta.Unselected += TviPastaRaiz_Unselected;
                        newTreeViewPasta.MouseRightButtonUp += TviNovaPasta_MouseRightButtonUp;
                        newTreeViewPasta.Tag = pastaPaiSelecionada;
                        pastaPaiSelecionada.Items.Add(newTreeViewPasta);

                        pastaPaiSelecionada.IsExpanded = true;
                        // Persists the folder row: the name, true for a folder, the parent's
                        // DataContext as parent key and an empty network string. Under the Pessoas
                        // root the parent key is "tvPessoas"; under a user folder named Alvo it is
                        // "Alvo".
                        RedesSociaisBO.InserirDadosPasta(nomePasta, true, (string)pastaPaiSelecionada.DataContext, "", App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais, App.UsuarioLogado.UsuarioID);

                    }
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_pasta"));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Validates the multi-selection, then runs the filter-and-send flow for link analysis,
        /// showing errors in an error box. The Conjuntos, Checkin, Grafico and PesquisaVisual
        /// handlers below follow the same pattern but rethrow their exceptions.
        /// </summary>
        private void btnAnaliseVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecionados()) return;

                FiltrarDados(Ferramenta.AnaliseDeVinculos);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnConjuntos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecionados()) return;

                FiltrarDados(Ferramenta.Conjuntos);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void btnCheckin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecionados()) return;

                FiltrarDados(Ferramenta.BancoDeInteligencia);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void btnCheckinColab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void btnGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecionados()) return;

                FiltrarDados(Ferramenta.Grafico);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void btnPesquisaVisual_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarSelecionados()) return;

                FiltrarDados(Ferramenta.PesquisaVisual);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Eventos da Janela
        /// <summary>
        /// Runs after the constructor has already listed the saved profiles under the network
        /// roots, so folders and their profile links are restored into a tree whose roots are in
        /// place. Multi-selection is hooked here, once the tree exists.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CarregarDadosPastasBanco();
            PermitirMultiSelecaoNaEstruturaDaTreeview(this.tvMain);
        }
        #endregion

        /// <summary>
        /// Attached only to profile items under the network roots. It empties lvDados and the
        /// dashboard panel, then shows the dashboard for the profile's network and hands that
        /// dashboard lvDados. Any Tag that is neither Instagram nor Facebook goes to the Twitter
        /// dashboard.
        /// </summary>
        private void TvUsuario_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                lvDados.ItemsSource = null;
                stkDados.Children.Clear();
                System.Windows.Controls.TreeViewItem treeViewItem = sender as System.Windows.Controls.TreeViewItem;
                if (treeViewItem.Tag is PerfilInstagram instagram)
                {
                    stkDados.Children.Add(new UCInstagramDashboard(treeViewItem.Tag as PerfilInstagram, lvDados));
                }
                else if (treeViewItem.Tag is PerfilFacebook)
                {
                    stkDados.Children.Add(new UCFacebookDashboard(treeViewItem.Tag as PerfilFacebook, lvDados));
                }
                else
                {
                    stkDados.Children.Add(new UCTwitterDashboard(treeViewItem.Tag as PerfilTwitter, lvDados));
                }
                // Selected is a bubbling routed event; marking it handled keeps it from reaching
                // handlers on ancestor items.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Starts a move drag whenever the left button is held while the mouse moves over a profile
        /// item, with the item itself as drag data. Only profile items attach this handler, so
        /// anything Tvi_Droped receives from here is a profile item. DoDragDrop returns only after
        /// the drop ends, and any exception is swallowed.
        /// </summary>
        private void Tvi_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    TreeViewItem treeViewItem = (sender as TreeViewItem);
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        DragDrop.DoDragDrop(treeViewItem, treeViewItem, DragDropEffects.Move);
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Attached only to folder items: the two roots and user folders. A profile dragged from a
        /// network root under Perfis is copied into the target folder. One dragged from any other
        /// folder is moved, which removes it from its old folder.
        /// </summary>
        private void Tvi_Droped(object sender, DragEventArgs e)
        {
            TreeViewItem target = (sender as TreeViewItem);
            TreeViewItem source = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;
            TreeViewItem pai = (TreeViewItem)source.Parent;
            // Example: dragging from the Instagram root (DataContext "tvInstagram") into Pessoas
            // copies, so the profile is still listed under Instagram. Dragging that copy from
            // Pessoas into a user folder moves it.
            if ((string)pai.DataContext == "tvFacebook" || (string)pai.DataContext == "tvInstagram" || (string)pai.DataContext == "tvTwitter")
            {
                InsereItemDropadoNaPastaSelecioanda(target, source, false);
            }
            else
            {
                InsereItemDropadoNaPastaSelecioanda(target, source, true);
            }

            // Every folder handles Drop and the event bubbles, so without marking it handled each
            // enclosing folder would insert the profile again.
            e.Handled = true;
        }

        /// <summary>
        /// Adds a copy of the dropped profile item to the folder and records the link in the
        /// database. With recorte set, it also removes the original from its folder and deletes
        /// that link. The new item shares the same profile object through Tag and keeps the source
        /// header text. Its DataContext "Perfil" lets the folder context menu tell profiles from
        /// folders.
        /// </summary>
        private void InsereItemDropadoNaPastaSelecioanda(TreeViewItem tviPastaSelecionada, TreeViewItem tviItemDropado, bool recorte)
        {
            string IDAlvo = "";
            string tagFerramenta = "";

            // Duplicates are detected by the same profile object, or by a profile of the same
            // network with the same id.
            if (tviPastaSelecionada.Items.Cast<TreeViewItem>().Where(item => item.Tag == tviItemDropado.Tag || (item.Tag?.GetType() == tviItemDropado.Tag?.GetType() && ObterIdPerfil(item.Tag) != null && ObterIdPerfil(item.Tag) == ObterIdPerfil(tviItemDropado.Tag))).FirstOrDefault() != null)
            {
                // Dropping an item back into its own folder ends here, because the Tag is the same
                // object, so a move never deletes the only copy.
                CbMessageBox.Show(Lang.Message("O_perfil_ja_existe_e_nao_pode_ser_duplicado"), MessageBoxImagem.Aviso);
                return;
            }
            TreeViewItem tvi = new TreeViewItem();

            tvi.Header = new UCTreeviewItemHeader(((UCTreeviewItemHeader)tviItemDropado.Header).txtHeader.Text, "Ico_ContasDoUsuario");
            tvi.Tag = tviItemDropado.Tag;
            tvi.Margin = new Thickness(4, 0, 0, 0);
            tvi.Padding = new Thickness(2);
            tvi.DataContext = "Perfil";
            // Items in folders get the folder context menu and drag support but no Selected
            // handler, so selecting them shows no dashboard.
            tvi.MouseRightButtonUp += TviNovaPasta_MouseRightButtonUp;
            tvi.MouseMove += Tvi_MouseMove;
            tviPastaSelecionada.Items.Add(tvi);

            //gravar histórico de operação e verificar se recorte, para remover da classe ao finalizar a função
            if (tvi.Tag is PerfilFacebook)
            {
                IDAlvo = ((PerfilFacebook)tvi.Tag).IDFacebook;
                tagFerramenta = TipoRedesSociais.Facebook.ToString();


            }
            else if (tvi.Tag is PerfilInstagram)
            {
                IDAlvo = ((PerfilInstagram)tvi.Tag).InstagramID;
                tagFerramenta = TipoRedesSociais.Instagram.ToString();
            }
            else
            {
                IDAlvo = ((PerfilTwitter)tvi.Tag).IDTwitter;
                tagFerramenta = TipoRedesSociais.Twitter.ToString();
            }

            // The link row is keyed by the profile's network id and the folder's DataContext.
            // False marks a profile rather than a folder, and the network name goes in as
            // ferramenta, which InserirPerfilNaPasta later passes back to GetAlvoById.
            RedesSociaisBO.InserirDadosPasta(IDAlvo, false, (string)tviPastaSelecionada.DataContext, tagFerramenta, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais, App.UsuarioLogado.UsuarioID);


            // pai comes from the dropped item's Parent, and its DataContext keys the old link to
            // delete; the new link was already written above.
            if (recorte)
            {
                TreeViewItem pai = (TreeViewItem)tviItemDropado.Parent;
                pai.Items.Remove(tviItemDropado);
                RedesSociaisBO.RemoverDadosPasta(IDAlvo, (string)pai.DataContext, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais);
            }
        }

        /// <summary>
        /// Opens the shared folder context menu on the right-clicked folder or folder-held profile.
        /// It stores that TreeViewItem in each MenuItem's Tag, where
        /// btnExcluirPasta_e_Perfil_MenuContexto_Click reads it. The menu is one resource instance,
        /// so each opening overwrites the Tags left by the previous one.
        /// </summary>
        private void TviNovaPasta_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ContextMenu cm = this.grdMaster.FindResource("ItemContextMenuPasta") as ContextMenu;
                cm.PlacementTarget = sender as TreeViewItem;
                cm.IsOpen = true;
                foreach (var item in cm.Items)
                {
                    MenuItem mi = item as MenuItem;
                    if (mi != null)
                    {
                        mi.Tag = sender as TreeViewItem;
                    }
                }
                // MouseRightButtonUp bubbles; handling it here stops an enclosing folder from
                // reopening the menu for itself and overwriting the Tags.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reached from the profile context menu, whose MenuItem Tag holds the profile set by
        /// treeViewItem_MouseRightButtonUp. Any other Tag does nothing.
        /// </summary>
        private void btnAtualizar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem item = sender as MenuItem;
                if (item != null)
                {
                    if (item.Tag is PerfilFacebook perfilF)
                        AtualizarPerfil(perfilF);
                    else if (item.Tag is PerfilInstagram perfilI)
                        AtualizarPerfil(perfilI);
                    else if (item.Tag is PerfilTwitter perfilT)
                        AtualizarPerfil(perfilT);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Searches header texts case-insensitively across the whole tree on each key release. The
        /// previous matches are first unselected and unhighlighted. The first new match is then
        /// scrolled into view, selected and painted yellow. Previous starts disabled, and next is
        /// enabled only when more than one item matches.
        /// </summary>
        private void txtPesquisaNaTreeview_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (tvMain.Items.Count == 0)
                {
                    btnResultadoAnterior.IsEnabled = false;
                    btnResultadoPosterior.IsEnabled = false;
                    return;
                }
                ListaItensResultado.ForEach(item => { item.IsSelected = false; });
                ListaItensResultado.ForEach(item => { item.Background = Brushes.Transparent; });
                ListaItensResultado.Clear();
                // Both sides are upper-cased, so "ana" matches a header "Ana (@ana)".
                string textoPesquisa = tbPesquisa.Text.ToUpper();
                if (textoPesquisa == "")
                {
                    ListaItensResultado.ForEach(item => { item.IsSelected = false; });
                    ListaItensResultado.ForEach(item => { item.Background = Brushes.Transparent; });
                    ListaItensResultado.Clear();
                    btnResultadoAnterior.IsEnabled = false;
                    btnResultadoPosterior.IsEnabled = false;
                    return;
                }
                // Passing tvMain, which is not a TreeViewItem, makes the search start from the
                // root items.
                BuscarItemNaEstrutura(textoPesquisa, 0, tvMain);

                if (ListaItensResultado.Count != 0)
                {
                    ListaItensResultado[0].BringIntoView();
                    // Selecting a match also runs its Selected handlers: a matched folder becomes
                    // pastaPaiSelecionada, and a matched profile under a network root opens its
                    // dashboard.
                    ListaItensResultado[0].IsSelected = true;
                    ListaItensResultado[0].Background = Brushes.Yellow;
                    btnResultadoAnterior.IsEnabled = false;
                    if (ListaItensResultado.Count == 1)
                    {
                        btnResultadoPosterior.IsEnabled = false;
                    }
                    else
                    {
                        btnResultadoPosterior.IsEnabled = true;
                    }
                }
                tvMain.UpdateLayout();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Steps back one match from the selected tree item. Example with three matches and the
        /// second selected: IndexOf gives 1, so the first match is selected and highlighted, and
        /// because the new index is 0 the previous button is disabled. Next is re-enabled, since a
        /// later match now exists.
        /// </summary>
        private void btnResultadoAnterior_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int indexAtual = ListaItensResultado.IndexOf((TreeViewItem)tvMain.SelectedItem);
                ((TreeViewItem)tvMain.SelectedItem).Background = Brushes.Transparent;
                int indexAnterior = indexAtual - 1;
                btnResultadoPosterior.IsEnabled = true;
                ListaItensResultado.ForEach(item => { item.IsSelected = false; });
                // GetRange(index, 1)[0] picks the single item at that index; an out-of-range index
                // throws and the message box below shows it.
                var item = ListaItensResultado.GetRange(indexAnterior, 1)[0];
                item.BringIntoView();
                item.IsSelected = true;
                item.Background = Brushes.Yellow;
                if (indexAnterior == 0)
                {
                    btnResultadoAnterior.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Steps forward one match. Example with three matches and the first selected: IndexOf
        /// gives 0 and the match at 1 is selected; after the next step the index is 2, which equals
        /// Count - 1, so next is disabled. If the selected item is not a match, IndexOf gives -1
        /// and the step lands on the first match.
        /// </summary>
        private void btnResultadoPosterior_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int indexAtual = ListaItensResultado.IndexOf((TreeViewItem)tvMain.SelectedItem);
                ((TreeViewItem)tvMain.SelectedItem).Background = Brushes.Transparent;
                int indexProximo = indexAtual + 1;
                ListaItensResultado.ForEach(item => { item.IsSelected = false; });
                var item = ListaItensResultado.GetRange(indexProximo, 1)[0];
                item.BringIntoView();
                item.IsSelected = true;
                item.Background = Brushes.Yellow;
                if (indexProximo == ListaItensResultado.Count - 1)
                {
                    btnResultadoPosterior.IsEnabled = false;
                }
                btnResultadoAnterior.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Filters the thumbnail list by the text in stkNome.Tag, lower-cased on both sides, and
        /// orders the result by that text. The LINQ query itself becomes ItemsSource, so it is
        /// evaluated when the list enumerates it. With both thumbnail lists empty, lvDados is left
        /// with no source.
        /// </summary>
        private void txtPesquisar_KeyUp(object sender, KeyEventArgs e)
        {
            string texto = ((TextBox)sender).Text.ToLower();
            lvDados.ItemsSource = null;
            if (stacksPerfil.Count > 0)
                lvDados.ItemsSource = stacksPerfil.Where(x => x.stkNome.Tag.ToString().ToLower().Contains(texto)).OrderBy(x => x.stkNome.Tag.ToString());
            else if (stacksPublicacao.Count > 0)
                lvDados.ItemsSource = stacksPublicacao.Where(x => x.stkNome.Tag.ToString().ToLower().Contains(texto)).OrderBy(x => x.stkNome.Tag.ToString());
        }

        /// <summary>
        /// Selected and Unselected bubble, and sender is the item whose handler runs. So these
        /// handlers also fire for profile items inside a folder, reporting the folder, and
        /// selecting such a profile makes its folder pastaPaiSelecionada.
        /// </summary>
        private void TviPastaRaiz_Unselected(object sender, RoutedEventArgs e)
        {
            try
            {
                pastaPaiSelecionada = null;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The selected folder stays the parent for btnNovaPasta until its Unselected clears it.
        /// </summary>
        private void TviPastaRaiz_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewItem tvi = sender as TreeViewItem;
                if (tvi != null)
                {
                    pastaPaiSelecionada = tvi;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the profile context menu on a profile under a network root. Each MenuItem gets the
        /// profile in Tag, read by btnAtualizar_Click, and the tree item in DataContext, read by
        /// btnExcluirPerfil_Click. The event is not marked handled, and any exception is swallowed.
        /// </summary>
        private void treeViewItem_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ContextMenu cm = this.grdMaster.FindResource("ItemContextMenu") as ContextMenu;
                cm.PlacementTarget = sender as TreeViewItem;
                cm.IsOpen = true;
                foreach (var item in cm.Items)
                {
                    MenuItem mi = item as MenuItem;
                    if (mi != null)
                    {
                        if (((TreeViewItem)sender).Tag is PerfilInstagram)
                            mi.Tag = ((TreeViewItem)sender).Tag as PerfilInstagram;
                        else if (((TreeViewItem)sender).Tag is PerfilFacebook)
                            mi.Tag = ((TreeViewItem)sender).Tag as PerfilFacebook;
                        else if (((TreeViewItem)sender).Tag is PerfilTwitter)
                            mi.Tag = ((TreeViewItem)sender).Tag as PerfilTwitter;
                        mi.DataContext = (TreeViewItem)sender;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes whatever the folder context menu was opened on, after confirmation. Cancel
        /// returns and only Yes deletes, so any other result does nothing. The roots have no
        /// right-click handler, so tvi is always a user folder or a profile item inside a folder.
        /// </summary>
        private void btnExcluirPasta_e_Perfil_MenuContexto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem mi = sender as MenuItem;
                if (mi != null)
                {
                    TreeViewItem tvi = (TreeViewItem)mi.Tag;
                    if (tvi != null)
                    {
                        MessageBoxResult result = CbMessageBox.Show(Lang.Message("Deseja_prosseguir_com_a_exclusao"), Lang.Label("Redes_Sociais"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);

                        if (result == MessageBoxResult.Cancel)
                        {
                            return;
                        }

                        if (result == MessageBoxResult.Yes)
                        {
                            // A profile in a folder is removed from its parent, and its link row,
                            // keyed by the profile id and the folder's DataContext, is deleted.
                            // The profile itself stays under its network root.
                            if ((string)tvi.DataContext == "Perfil")
                            {
                                TreeViewItem _tvi = (TreeViewItem)tvi.Parent;
                                _tvi.Items.Remove(tvi);
                                RemoverPerfilDaPastaNoBanco(_tvi, tvi);
                            }
                            else
                            {
                                // For a folder, Tag holds the parent. The links of its direct
                                // children are deleted first, then the folder row, keyed by the
                                // folder's name and the parent's DataContext.
                                TreeViewItem _tvi = ((TreeViewItem)tvi.Tag);
                                _tvi.Items.Remove(tvi);
                                foreach (TreeViewItem item in tvi.Items)
                                {
                                    RemoverPerfilDaPastaNoBanco(tvi, item);
                                }
                                RedesSociaisBO.RemoverDadosPasta((string)tvi.DataContext, (string)_tvi.DataContext, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Deletes a profile entirely, after confirmation. Its copies in folders are removed from
        /// the tree and the database first, then its stored record by network id, then its item
        /// under the network root. lvDados and the dashboard are cleared as well, since they may be
        /// showing this profile.
        /// </summary>
        private void btnExcluirPerfil_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem mi = sender as MenuItem;
                if (mi != null)
                {
                    TreeViewItem tvi = (TreeViewItem)mi.DataContext;
                    if (tvi != null)
                    {
                        MessageBoxResult result = CbMessageBox.Show(Lang.Message("Deseja_prosseguir_com_a_exclusao"), Lang.Label("Redes_Sociais"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                        if (result == MessageBoxResult.Cancel)
                        {
                            return;
                        }

                        if (result == MessageBoxResult.Yes)
                        {
                            // Runs while tvi still carries the profile in Tag, which is needed to
                            // find the folder copies by id.
                            RemoverPerfilDaPastaOperacaoEPessoa(tvi);
                            if (tvi.Tag != null)
                            {
                                switch (tvi.Tag)
                                {
                                    case PerfilFacebook p: { RedesSociaisBO.RemoverPerfilFacebook(((PerfilFacebook)tvi.Tag).IDFacebook, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais); } break;
                                    case PerfilInstagram p: { RedesSociaisBO.RemoverPerfilInstagram(((PerfilInstagram)tvi.Tag).InstagramID, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais); } break;
                                    case PerfilTwitter p: { RedesSociaisBO.RemoverPerfilTwitter(((PerfilTwitter)tvi.Tag).IDTwitter, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais); } break;
                                }
                            }
                            ((TreeViewItem)tvi.Parent).Items.Remove((TreeViewItem)mi.DataContext);
                            lvDados.ItemsSource = null;

                            stkDados.Children.Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #region Metodos

        /// <summary>
        /// Applies the localized title, the resource keys for the icon and header image, and the
        /// window color. It then builds the ribbon from abas and places it in the top border. Image
        /// resources that are missing reach the ribbon as null through the as-casts.
        /// </summary>
        private void CarregarJanela()
        {
            this.TituloJanela = Lang.Label("Redes_Sociais");
            this.IconeJanela = "RedesSociais";
            this.Topo = "Topo_Redes_Sociais";
            this.CorJanela = Application.Current.Resources["CorRedesSociais"] as SolidColorBrush;


            this.Background = this.CorJanela;
            this.sbStatusBar.Background = this.CorJanela;

            UCRibbonAreaAbas ribbon = new UCRibbonAreaAbas(abas)
            {
                CorJanela = this.CorJanela,
                ImagemIcone = Application.Current.Resources[this.IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[this.Topo] as ImageSource
            };

            borderTopo.Child = ribbon;
        }

        /// <summary>
        /// Opens the capture dialog modally for an existing profile, passed as its third argument.
        /// The user name, list-add, filter and tool controls are disabled, and the capture button
        /// is relabelled Atualizar.
        /// </summary>
        private void AtualizarPerfil(object perfil)
        {
            CapturarDados cd = new CapturarDados(this, null, perfil);
            cd.txtUserName.IsEnabled = false;
            cd.btnAdicionarItemLista.IsEnabled = false;
            cd.btnFiltro.IsEnabled = false;
            cd.tbCapturar.Text = Lang.Label("Atualizar");
            cd.cbFerramenta.IsEnabled = false;
            cd.Owner = this;
            cd.ShowDialog();
        }

        public void CarregarTreeViewComDadosDoInstagram(List<PerfilInstagram> perfis)
        {
            try
            {
                foreach (PerfilInstagram perfil in perfis)
                {
                    TreeViewItem treeViewItem_Usuario = new TreeViewItem();
                    treeViewItem_Usuario.Margin = new Thickness(5, 0, 0, 0);
                    treeViewItem_Usuario.Header = new UCTreeviewItemHeader(perfil.Nome + " (@" + perfil.Usuario + ")", "Ico_ContasDoUsuario");
                    treeViewItem_Usuario.Tag = perfil;
                    treeViewItem_Usuario.Selected += TvUsuario_Selected;
                    treeViewItem_Usuario.MouseRightButtonUp += treeViewItem_MouseRightButtonUp;
                    treeViewItem_Usuario.MouseMove += Tvi_MouseMove;

                    TreeViewItem treeViewItem_Perfis = tvMain.Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvPerfis").FirstOrDefault();
                    if (treeViewItem_Perfis != null)
                    {
                        TreeViewItem treeViewItem_Instagram = treeViewItem_Perfis.Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvInstagram").FirstOrDefault();
                        // The cast to PerfilInstagram holds because network roots accept no drops
                        // and receive items only from this method.
                        if (treeViewItem_Instagram.Items.Cast<TreeViewItem>().Where(item => ((PerfilInstagram)item.Tag).Usuario == perfil.Usuario).FirstOrDefault() == null)
                        {
                            treeViewItem_Instagram.Items.Add(treeViewItem_Usuario);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same as the Instagram loader but for Facebook, deduplicating by Usuario. Here exceptions
        /// are rethrown to the caller; CarregarDadosSalvosBancoSQLite shows them.
        /// </summary>
        public void CarregarTreeViewComDadosDoFacebook(List<PerfilFacebook> perfis)
        {
            try
            {
                foreach (PerfilFacebook perfil in perfis)
                {
                    TreeViewItem treeViewItem_Usuario = new TreeViewItem();
                    treeViewItem_Usuario.Margin = new Thickness(5, 0, 0, 0);
                    treeViewItem_Usuario.Header = new UCTreeviewItemHeader(perfil.Nome + " (@" + perfil.Usuario + ")", "Ico_ContasDoUsuario");
                    treeViewItem_Usuario.Tag = perfil;
                    treeViewItem_Usuario.Selected += TvUsuario_Selected;
                    treeViewItem_Usuario.MouseRightButtonUp += treeViewItem_MouseRightButtonUp;
                    treeViewItem_Usuario.MouseMove += Tvi_MouseMove;

                    TreeViewItem treeViewItem_Perfis = tvMain.Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvPerfis").FirstOrDefault();
                    if (treeViewItem_Perfis != null)
                    {
                        TreeViewItem treeViewItem_Facebook = treeViewItem_Perfis.Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvFacebook").FirstOrDefault();
                        if (treeViewItem_Facebook.Items.Cast<TreeViewItem>().Where(item => ((PerfilFacebook)item.Tag).Usuario == perfil.Usuario).FirstOrDefault() == null)
                        {
                            treeViewItem_Facebook.Items.Add(treeViewItem_Usuario);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        public void CarregarTreeViewComDadosDoTwitter(List<PerfilTwitter> perfis)
        {
            try
            {
                foreach (PerfilTwitter perfil in perfis)
                {
                    TreeViewItem treeViewItem_Usuario = new TreeViewItem();
                    treeViewItem_Usuario.Margin = new Thickness(5, 0, 0, 0);
                    treeViewItem_Usuario.Header = new UCTreeviewItemHeader(perfil.Nome + " (" + perfil.IDTwitter + ")", "Ico_ContasDoUsuario");
                    treeViewItem_Usuario.Tag = perfil;
                    treeViewItem_Usuario.Selected += TvUsuario_Selected;
                    treeViewItem_Usuario.MouseRightButtonUp += treeViewItem_MouseRightButtonUp;
                    treeViewItem_Usuario.MouseMove += Tvi_MouseMove;

                    TreeViewItem treeViewItem_Perfis = tvMain.Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvPerfis").FirstOrDefault();
                    if (treeViewItem_Perfis != null)
                    {
                        TreeViewItem treeViewItem_Twitter = treeViewItem_Perfis.Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvTwitter").FirstOrDefault();
                        if (treeViewItem_Twitter.Items.Cast<TreeViewItem>().Where(item => ((PerfilTwitter)item.Tag).IDTwitter == perfil.IDTwitter).FirstOrDefault() == null)
                        {
                            treeViewItem_Twitter.Items.Add(treeViewItem_Usuario);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds the fixed roots in this order: Operacoes and Pessoas, which accept drops and can
        /// be chosen as parent folders, then Perfis, expanded, with one child per TipoRedesSociais
        /// value. Perfis and its children get no Drop or Selected handlers, so profiles can't be
        /// dropped there and new folders can't be created under them.
        /// </summary>
        private void CriarEstruturaDePastasTreeview()
        {
            try
            {
                string icoTwitter = "";

                TreeViewItem treeViewItemOperacao = new TreeViewItem();
                treeViewItemOperacao.Header = new UCTreeviewItemHeader(Lang.Label("Operacoes"), "Pasta");
                treeViewItemOperacao.DataContext = "tvOperacoes";
                treeViewItemOperacao.IsExpanded = false;
                treeViewItemOperacao.AllowDrop = true;
                treeViewItemOperacao.Drop += Tvi_Droped;
                treeViewItemOperacao.Selected += TviPastaRaiz_Selected;
                treeViewItemOperacao.Unselected += TviPastaRaiz_Unselected;
                tvMain.Items.Add(treeViewItemOperacao);


                TreeViewItem treeViewItemPessoas = new TreeViewItem();
                treeViewItemPessoas.Header = new UCTreeviewItemHeader(Lang.Label("Pessoas"), "Pasta");
                treeViewItemPessoas.DataContext = "tvPessoas";
                treeViewItemPessoas.IsExpanded = false;
                treeViewItemPessoas.AllowDrop = true;
                treeViewItemPessoas.Drop += Tvi_Droped;
                treeViewItemPessoas.Selected += TviPastaRaiz_Selected;
                treeViewItemPessoas.Unselected += TviPastaRaiz_Unselected;
                tvMain.Items.Add(treeViewItemPessoas);

                //Criando pasta root perfis
                TreeViewItem treeViewItemMainPerfis = new TreeViewItem();
                treeViewItemMainPerfis.Header = new UCTreeviewItemHeader(Lang.Label("Perfis"), "Pasta");
                treeViewItemMainPerfis.DataContext = "tvPerfis";
                treeViewItemMainPerfis.IsExpanded = true;
                foreach (TipoRedesSociais item in Enum.GetValues(typeof(TipoRedesSociais)))
                {
                    switch (item)
                    {
                        case TipoRedesSociais.Facebook:
                            icoTwitter = "Ico_Facebook";
                            break;
                        case TipoRedesSociais.Instagram:
                            icoTwitter = "Ico_Instagram";
                            break;
                        case TipoRedesSociais.Twitter:
                            icoTwitter = "Ico_Twitter";
                            break;
                    }
                    //Criando subpasta com nome do perfil se houver dado sobre ele
                    TreeViewItem treeViewItemFilha = new TreeViewItem();
                    treeViewItemFilha.Header = new UCTreeviewItemHeader(item.ToString(), icoTwitter);
                    // The key is "tv" plus the enum name; Instagram, for example, gives
                    // "tvInstagram", the string the loaders and Tvi_Droped compare against.
                    treeViewItemFilha.DataContext = "tv" + item.ToString();
                    treeViewItemFilha.IsExpanded = true;
                    treeViewItemMainPerfis.Items.Add(treeViewItemFilha);
                }
                tvMain.Items.Add(treeViewItemMainPerfis);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows the filter dialog for the selected profiles and sends the filtered entities and
        /// links, ordered by Fonte, to the chosen tool. Nothing happens when the dialog is not
        /// confirmed or returns no entities and no links. Each tool branch first checks login or
        /// license and returns silently when that check fails.
        /// </summary>
        private void FiltrarDados(Ferramenta ferramenta)
        {

            // The data model must define a default item for the "Redes Sociais" system; without
            // one the user is warned and no dialog opens.
            if (!App.Modelo.ItensPadrao.Any(item => item.Sistema == "Redes Sociais"))
            {
                CbMessageBox.Show(Lang.Message("Seu_modelo_de_dados_nao_possui_uma_configuracao_de_item_padrao_valida_para_Redes_Sociais_Configure_seu_modelo_ou_entre_em_contato_com_um_administrador_Caseboard"),
                Lang.Label("Redes_Sociais"),
                 MessageBoxBotao.OK,
                 MessageBoxImagem.Aviso);

                return;
            }

            FiltrarDados formFiltro = new FiltrarDados(selecionadosFacebook, selecionadosInstagram, selecionadosTwitter);
            formFiltro.Owner = this;
            formFiltro.ShowDialog();
            if (formFiltro.DialogResult == true)
            {
                if (formFiltro.entidadesFiltradas.Count > 0 || formFiltro.ligacoesFiltradas.Count > 0)
                {
                    List<Entidade> listaEnt = new List<Entidade>();
                    List<Ligacao> listaLig = new List<Ligacao>();
                    listaEnt = formFiltro.entidadesFiltradas.OrderBy(x => x.Fonte).ToList();
                    listaLig = formFiltro.ligacoesFiltradas.OrderBy(y => y.Fonte).ToList();

                    switch (ferramenta)
                    {
                        // Ferramenta.PesquisaVisual, which btnPesquisaVisual sends, is accepted
                        // but does nothing: the filter dialog is shown and its result is then
                        // discarded.
                        case Ferramenta.PesquisaVisual: break;
                        case Ferramenta.BancoDeInteligencia:
                            // Check-in needs a logged-in user; the branch returns at once when
                            // VerificaSeUsuarioEstaLogado is false.
                            if (!App.VerificaSeUsuarioEstaLogado()) return;
                            Checkin frm4 = new Checkin(listaEnt,
                                                                 listaLig,
                                                                 Ferramenta.RedesSociais,
                                                                 null
                                                                );
                            frm4.Show();

                            // Show is modeless and returns at once. So each link's IdBanco is
                            // copied from the Checkin window's _ligacaoCheckin, matched by
                            // HashDiscriminadores, while that window is still open.
                            foreach (Ligacao ligacao in listaLig)
                            {
                                ligacao.IdBanco = frm4._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
                            }
                            break;
                        case Ferramenta.AnaliseDeVinculos:
                            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos)) return;
                            Window frm5 = new AnaliseDeVinculos(listaEnt, listaLig);
                            // Owned by the application's main window and not by this one, so
                            // closing this window does not close it.
                            frm5.Owner = Application.Current.MainWindow;
                            frm5.Show();
                            break;
                        case Ferramenta.Conjuntos:
                            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos)) return;
                            // EnviarDadosParaConjuntos repeats the license check before doing its
                            // work.
                            EnviarDadosParaConjuntos(listaEnt, listaLig);
                            break;
                        case Ferramenta.Grafico:
                            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico)) return;
                            Window frm2 = new GraficoMain(listaEnt, listaLig);
                            frm2.Show();
                            break;
                    }
                }
            }
            else return;
        }

        /// <summary>
        /// Sends entities and links to the sets tool, which needs database ids. Objects whose
        /// IdBanco is 0 have none, and the user is asked again and again to check them in or to
        /// ignore them. Whatever still lacks an id is then removed from the caller's lists, and the
        /// rest goes to AdicionarDadosNoConjunto. The sets window opens only if that dialog is
        /// confirmed.
        /// </summary>
        private void EnviarDadosParaConjuntos(List<Entidade> entidadesSelecionadas, List<Ligacao> ligacoesSelecionadas)
        {
            if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos)) return;

            if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any())
            {
                CbMessageBox.Show(Lang.Message("Selecione_entidades_e_ou_ligacoes_antes_de_utlizar_esta_funcao"), MessageBoxImagem.Aviso);
                return;
            }

            // Example: three entities with IdBanco 7, 0 and 12 give one entity without an id, so
            // the loop below runs.
            List<Entidade> entidadesSemIdAtivas = entidadesSelecionadas.Where(ent => ent.IdBanco == 0).ToList();
            List<Ligacao> ligacoesSemIdAtivas = ligacoesSelecionadas.Where(lig => lig.IdBanco == 0).ToList();

            bool existeEntidadeOuLigSemID = entidadesSemIdAtivas.Any() || ligacoesSemIdAtivas.Any();

            // The loop ends when the options dialog is closed, when ignore is chosen, or once a
            // check-in leaves no object with id 0. If the dialog ends with neither radio button
            // checked and a result other than false, the options are shown again.
            while (existeEntidadeOuLigSemID)
            {
                OpcoesDeCheckinOjetosSemIdBanco formSelecaoCheckin = new OpcoesDeCheckinOjetosSemIdBanco();
                bool? showDialogResult = formSelecaoCheckin.ShowDialog();
                if (showDialogResult == false) break; //Caso feche explicitamente o form ao invés de selecionar o radio button
                else if (formSelecaoCheckin.rbIgnorarObjetosSemIdBanco.IsChecked == true) break;//Caso selecione ignorar os itens que não foram checkinados
                else if (formSelecaoCheckin.rbRealizarCheckin.IsChecked == true)
                {
                    if (!App.VerificaSeUsuarioEstaLogado()) return;

                    //Fazer Checkin forçado
                    Checkin frmCheckin = new Checkin(entidadesSemIdAtivas,
                                                                     ligacoesSemIdAtivas,
                                                                     Ferramenta.AnaliseDeVinculos,
                                                                     false);
                    // A cancelled check-in ends the whole send at once, before anything is removed
                    // from the lists.
                    if (frmCheckin.ShowDialog() != true) return;

                    // Only link ids are copied back here, by matching HashDiscriminadores.
                    // Entities are then recounted from their own IdBanco as the check-in left it.
                    foreach (Ligacao ligacao in ligacoesSemIdAtivas)
                    {
                        ligacao.IdBanco = frmCheckin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
                    }

                    entidadesSemIdAtivas = entidadesSelecionadas.Where(ent => ent.IdBanco == 0).ToList();
                    ligacoesSemIdAtivas = ligacoesSelecionadas.Where(lig => lig.IdBanco == 0).ToList();
                    existeEntidadeOuLigSemID = entidadesSemIdAtivas.Any() || ligacoesSemIdAtivas.Any();
                }
            }

            // Removes the leftovers from the lists passed in, which in FiltrarDados are listaEnt
            // and listaLig. Example: ignoring the entity with id 0 above leaves two entities to
            // send.
            foreach (Entidade entidade in entidadesSemIdAtivas)
            {
                entidadesSelecionadas.Remove(entidade);
            }
            foreach (Ligacao ligacao in ligacoesSemIdAtivas)
            {
                ligacoesSelecionadas.Remove(ligacao);
            }

            // If the removal emptied both lists, nothing is sent and no window opens.
            if (entidadesSelecionadas.Any() || ligacoesSelecionadas.Any())
            {
                Window win = new AdicionarDadosNoConjunto(entidadesSelecionadas, ligacoesSelecionadas);
                win.Owner = this;
                bool? showDialogResult = win.ShowDialog();
                if (showDialogResult == true)
                {
                    Window win2 = new Conjuntos();
                    win2.Owner = Application.Current.MainWindow;
                    win2.Show();
                }
            }
        }

        #region PermitirMultiSeleção

        /// <summary>
        /// Adds Ctrl-click multi-selection to the tree by switching the TreeView's non-public
        /// IsSelectionChangeActive property through reflection. While it is true, setting
        /// IsSelected on other items does not replace the tree's own selection. If the property
        /// cannot be found, no handler is attached and ItensSelecionados stays empty, so every send
        /// command stops at ValidarSelecionados.
        /// </summary>
        private void PermitirMultiSelecaoNaEstruturaDaTreeview(TreeView treeView)
        {
            try
            {
                if (IsSelectionChangeActiveProperty == null) return;

                treeView.SelectedItemChanged += (a, b) =>
                {
                    //Tratamento necessário para manter foco na treeview selecioanda.
                    TreeViewItem tviItem = treeView.SelectedItem as TreeViewItem;
                    if (tviItem == null) return;

                    // Items with no Tag, meaning the roots and the network lists, are ignored and
                    // leave the multi-selection as it was.
                    if (tviItem.Tag == null) return;

                    //Verifica se a tecla control está pressionada para permitir a multiseleção.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl))
                    {
                        // Only the left Ctrl key counts, and the property's previous value is
                        // restored after the other items are re-selected. Example: select A, then
                        // Ctrl-click B, and the list is [A, B] with both shown selected.
                        // Ctrl-click B again and B is deselected and removed, while A stays
                        // selected.
                        var oldValue = IsSelectionChangeActiveProperty.GetValue(treeView, null);
                        IsSelectionChangeActiveProperty.SetValue(treeView, true, null);
                        //Verifica se o item selecionado com controle já existe na lista de itens selecionados
                        //Caso exista, tira a seleção, e remove-o da lista de itens selecionados.
                        if (ItensSelecionados.Contains(tviItem))
                        {
                            tviItem.IsSelected = false;
                            ItensSelecionados.Remove(tviItem);
                            ItensSelecionados.ForEach(item => { item.IsSelected = true; });
                            IsSelectionChangeActiveProperty.SetValue(treeView, oldValue, null);
                            return;
                        }
                        //Caso o item selecionado com controle seja um novo item, ele mantém a seleção.
                        //Restaurar as seleções dos itens que estavam selecionados antes da seleção.
                        ItensSelecionados.ForEach(item => { item.IsSelected = true; });
                        IsSelectionChangeActiveProperty.SetValue(treeView, oldValue, null);
                    }
                    else
                    {
                        //Deixa selecionado apenas o item que estar sendo selecionado sem o controle
                        ItensSelecionados.ForEach(item => { item.IsSelected = item == tviItem ? true : false; });
                        // A plain click keeps only the clicked item selected and starts a new
                        // list; the clicked item is added to it just below.
                        ItensSelecionados.Clear();
                    }
                    //Coloca na lista sempre que um item for selecionado.
                    if (!ItensSelecionados.Contains(tviItem))
                    {
                        ItensSelecionados.Add(tviItem);
                    }

                };
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Looked up once for the type; it is null when the running TreeView has no such non-public
        /// instance property.
        /// </summary>
        private static readonly System.Reflection.PropertyInfo IsSelectionChangeActiveProperty
                   = typeof(TreeView).GetProperty("IsSelectionChangeActive",
                                                          BindingFlags.NonPublic | BindingFlags.Instance);
        #endregion

        /// <summary>
        /// Returns the network id of a profile and null for anything else, such as a folder item's
        /// Tag. The duplicate check requires a non-null id, so two non-profiles never count as
        /// having the same id.
        /// </summary>
        private string ObterIdPerfil(object perfil)
        {
            switch (perfil)
            {
                case PerfilFacebook p: return p.IDFacebook;
                case PerfilInstagram p: return p.InstagramID;
                case PerfilTwitter p: return p.IDTwitter;
            }
            return null;
        }

        /// <summary>
        /// Finds the item whose DataContext equals the name. All items at one level are checked
        /// before descending, and subtrees are searched in item order, so the first hit wins.
        /// Example: "tvPessoas" is found among the roots without any recursion. Items with a
        /// non-string DataContext never match.
        /// </summary>
        private TreeViewItem BuscarPastaPorNome(ItemCollection itens, string nome)
        {
            TreeViewItem encontrada = itens.OfType<TreeViewItem>().FirstOrDefault(item => item.DataContext as string == nome);
            if (encontrada != null) return encontrada;
            foreach (TreeViewItem item in itens.OfType<TreeViewItem>())
            {
                encontrada = BuscarPastaPorNome(item.Items, nome);
                if (encontrada != null) return encontrada;
            }
            return null;
        }

        /// <summary>
        /// Header texts of every direct child, folders and profiles alike.
        /// </summary>
        private List<string> ListarNomesPastasFilhas(TreeViewItem treeViewItem)
        {
            return treeViewItem.Items.OfType<TreeViewItem>().Select(pas => ((UCTreeviewItemHeader)pas.Header).txtHeader.Text).ToList();
        }

        /// <summary>
        /// Refuses with a warning when nothing is multi-selected. Otherwise it rebuilds the three
        /// per-network lists from the selected items' Tags, skipping folders, and keeps each
        /// profile object once. A profile selected both under its network root and in a folder it
        /// was dropped into is one shared object, so it is added once. Returns true even when only
        /// folders were selected and all three lists end up empty.
        /// </summary>
        private bool ValidarSelecionados()
        {
            if (ItensSelecionados.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Favor_selecionar_um_perfil"), MessageBoxImagem.Aviso);
                return false;
            }

            selecionadosFacebook.Clear();
            selecionadosInstagram.Clear();
            selecionadosTwitter.Clear();

            //Como oq está selecionado na treeview pode ser de Instagram ou Facebook
            List<object> resultadoFacebook = ItensSelecionados.Where(x => x.Tag is PerfilFacebook).ToList().Select(y => y.Tag).ToList();
            List<object> resultadoInstagram = ItensSelecionados.Where(x => x.Tag is PerfilInstagram).ToList().Select(y => y.Tag).ToList();
            List<object> resultadoTwitter = ItensSelecionados.Where(x => x.Tag is PerfilTwitter).ToList().Select(y => y.Tag).ToList();

            if (resultadoFacebook.Count > 0)
            {
                foreach (PerfilFacebook perfil in resultadoFacebook)
                {
                    if (!selecionadosFacebook.Contains(perfil))
                    {
                        selecionadosFacebook.Add(perfil);
                    }
                }
            }
            if (resultadoInstagram.Count > 0)
            {
                foreach (PerfilInstagram perfil in resultadoInstagram)
                {
                    if (!selecionadosInstagram.Contains(perfil))
                    {
                        selecionadosInstagram.Add(perfil);
                    }
                }
            }
            if (resultadoTwitter.Count > 0)
            {
                foreach (PerfilTwitter perfil in resultadoTwitter)
                {
                    if (!selecionadosTwitter.Contains(perfil))
                    {
                        selecionadosTwitter.Add(perfil);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Depth-first and pre-order: each item is tested, then its children, so matches come in
        /// top-to-bottom tree order, including those inside collapsed items. Every header is cast
        /// to UCTreeviewItemHeader, the header type all items built in this class use.
        /// </summary>
        private void BuscarItemNaEstrutura(string textoPesquisa, int nivel, object itemPai)
        {
            if (itemPai is TreeViewItem)
            {
                foreach (TreeViewItem item in (itemPai as TreeViewItem).Items)
                {
                    if (((UCTreeviewItemHeader)item.Header).txtHeader.Text.ToUpper().Contains(textoPesquisa))
                    {
                        ListaItensResultado.Add(item);
                    }
                    if (item.Items.Count != 0)
                    {
                        BuscarItemNaEstrutura(textoPesquisa, nivel + 1, item);
                    }
                }
            }
            else
            {
                foreach (TreeViewItem item in tvMain.Items)
                {
                    if (((UCTreeviewItemHeader)item.Header).txtHeader.Text.ToUpper().Contains(textoPesquisa))
                    {
                        ListaItensResultado.Add(item);
                    }
                    if (item.Items.Count != 0)
                    {
                        BuscarItemNaEstrutura(textoPesquisa, nivel + 1, item);
                    }
                }
            }
        }

        #region Banco

        /// <summary>
        /// Deletes the link row keyed by the profile's network id and the folder's DataContext. A
        /// Tag that is not a profile matches no case, and nothing is deleted.
        /// </summary>
        private void RemoverPerfilDaPastaNoBanco(TreeViewItem pastaPai, TreeViewItem tviPerfil)
        {
            try
            {
                switch (tviPerfil.Tag)
                {
                    case PerfilFacebook p: RedesSociaisBO.RemoverDadosPasta(((PerfilFacebook)tviPerfil.Tag).IDFacebook, (string)pastaPai.DataContext, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais); break;
                    case PerfilInstagram p: RedesSociaisBO.RemoverDadosPasta(((PerfilInstagram)tviPerfil.Tag).InstagramID, (string)pastaPai.DataContext, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais); break;
                    case PerfilTwitter p: RedesSociaisBO.RemoverDadosPasta(((PerfilTwitter)tviPerfil.Tag).IDTwitter, (string)pastaPai.DataContext, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais); break;
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Removes every folder copy of a profile from the tree and the database. The folder rows
        /// for the profile's id each name a parent: the Pessoas root, the Operacoes root, or a user
        /// folder. A user folder is looked up among the direct children of Pessoas first and then
        /// of Operacoes. In the chosen folder, the copy is found by network type and id.
        /// </summary>
        private void RemoverPerfilDaPastaOperacaoEPessoa(TreeViewItem tviPerfil)
        {
            string IDAlvo = "";
            switch (tviPerfil.Tag)
            {
                case PerfilFacebook p: IDAlvo = ((PerfilFacebook)tviPerfil.Tag).IDFacebook; break;
                case PerfilInstagram p: IDAlvo = ((PerfilInstagram)tviPerfil.Tag).InstagramID; break;
                case PerfilTwitter p: IDAlvo = ((PerfilTwitter)tviPerfil.Tag).IDTwitter; break;
            }
            // With no rows, the profile is in no folder and nothing changes.
            DataTable dt = RedesSociaisBO.GetPerfisPastaById(App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais, IDAlvo);

            if (dt.Rows.Count > 0)
            {
                TreeViewItem tvPessoa = tvMain.Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvPessoas").FirstOrDefault();
                TreeViewItem tvOperacao = tvMain.Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvOperacoes").FirstOrDefault();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["pasta_pai"].ToString() == "tvPessoas")
                    {
                        TreeViewItem tvPerfilFilho = null;
                        if (tviPerfil.Tag is PerfilFacebook)
                        {
                            string fb = ((PerfilFacebook)tviPerfil.Tag).IDFacebook;
                            tvPerfilFilho = tvPessoa.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilFacebook).Where(x => ((PerfilFacebook)x.Tag).IDFacebook == fb).FirstOrDefault();
                        }
                        else if (tviPerfil.Tag is PerfilInstagram)
                        {
                            string instaID = ((PerfilInstagram)tviPerfil.Tag).InstagramID;
                            tvPerfilFilho = tvPessoa.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilInstagram).Where(x => ((PerfilInstagram)x.Tag).InstagramID == instaID).FirstOrDefault();
                        }
                        else if (tviPerfil.Tag is PerfilTwitter)
                        {
                            string instaID = ((PerfilTwitter)tviPerfil.Tag).IDTwitter;
                            tvPerfilFilho = tvPessoa.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilTwitter).Where(x => ((PerfilTwitter)x.Tag).IDTwitter == instaID).FirstOrDefault();
                        }

                        tvPessoa.Items.Remove(tvPerfilFilho);
                        RemoverPerfilDaPastaNoBanco(tvPessoa, tvPerfilFilho);
                    }
                    else if (dt.Rows[i]["pasta_pai"].ToString() == "tvOperacoes")
                    {
                        TreeViewItem tvPerfilFilho = null;
                        if (tviPerfil.Tag is PerfilFacebook)
                        {
                            string fb = ((PerfilFacebook)tviPerfil.Tag).IDFacebook;
                            tvPerfilFilho = tvOperacao.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilFacebook).Where(x => ((PerfilFacebook)x.Tag).IDFacebook == fb).FirstOrDefault();
                        }
                        else if (tviPerfil.Tag is PerfilInstagram)
                        {
                            string instaID = ((PerfilInstagram)tviPerfil.Tag).InstagramID;
                            tvPerfilFilho = tvOperacao.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilInstagram).Where(x => ((PerfilInstagram)x.Tag).InstagramID == instaID).FirstOrDefault();
                        }
                        else if (tviPerfil.Tag is PerfilTwitter)
                        {
                            string instaID = ((PerfilTwitter)tviPerfil.Tag).IDTwitter;
                            tvPerfilFilho = tvOperacao.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilTwitter).Where(x => ((PerfilTwitter)x.Tag).IDTwitter == instaID).FirstOrDefault();
                        }
                        tvOperacao.Items.Remove(tvPerfilFilho);
                        RemoverPerfilDaPastaNoBanco(tvOperacao, tvPerfilFilho);
                    }
                    else
                    {
                        // Both lookups run for every row. The Pessoas one wins when a folder of
                        // that name exists under both roots, and a row that matches neither is
                        // skipped.
                        TreeViewItem tvPastaPai = tvPessoa.Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == dt.Rows[i]["pasta_pai"].ToString()).FirstOrDefault();
                        TreeViewItem tvPastaPai2 = tvOperacao.Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == dt.Rows[i]["pasta_pai"].ToString()).FirstOrDefault();
                        if (tvPastaPai != null)
                        {
                            TreeViewItem tvPerfilFilho = null;
                            if (tviPerfil.Tag is PerfilFacebook)
                            {
                                string fb = ((PerfilFacebook)tviPerfil.Tag).IDFacebook;
                                tvPerfilFilho = tvPastaPai.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilFacebook).Where(x => ((PerfilFacebook)x.Tag).IDFacebook == fb).FirstOrDefault();
                            }
                            else if (tviPerfil.Tag is PerfilInstagram)
                            {
                                string instaID = ((PerfilInstagram)tviPerfil.Tag).InstagramID;
                                tvPerfilFilho = tvPastaPai.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilInstagram).Where(x => ((PerfilInstagram)x.Tag).InstagramID == instaID).FirstOrDefault();
                            }
                            else if (tviPerfil.Tag is PerfilTwitter)
                            {
                                string instaID = ((PerfilTwitter)tviPerfil.Tag).IDTwitter;
                                tvPerfilFilho = tvPastaPai.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilTwitter).Where(x => ((PerfilTwitter)x.Tag).IDTwitter == instaID).FirstOrDefault();
                            }
                            tvPastaPai.Items.Remove(tvPerfilFilho);
                            RemoverPerfilDaPastaNoBanco(tvPastaPai, tvPerfilFilho);
                        }
                        else if (tvPastaPai2 != null)
                        {
                            TreeViewItem tvPerfilFilho = null;
                            if (tviPerfil.Tag is PerfilFacebook)
                            {
                                string fb = ((PerfilFacebook)tviPerfil.Tag).IDFacebook;
                                tvPerfilFilho = tvPastaPai2.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilFacebook).Where(x => ((PerfilFacebook)x.Tag).IDFacebook == fb).FirstOrDefault();
                            }
                            else if (tviPerfil.Tag is PerfilInstagram)
                            {
                                string instaID = ((PerfilInstagram)tviPerfil.Tag).InstagramID;
                                tvPerfilFilho = tvPastaPai2.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilInstagram).Where(x => ((PerfilInstagram)x.Tag).InstagramID == instaID).FirstOrDefault();
                            }
                            else if (tviPerfil.Tag is PerfilTwitter)
                            {
                                string instaID = ((PerfilTwitter)tviPerfil.Tag).IDTwitter;
                                tvPerfilFilho = tvPastaPai2.Items.Cast<TreeViewItem>().Where(item => item.Tag is PerfilTwitter).Where(x => ((PerfilTwitter)x.Tag).IDTwitter == instaID).FirstOrDefault();
                            }
                            tvPastaPai2.Items.Remove(tvPerfilFilho);
                            RemoverPerfilDaPastaNoBanco(tvPastaPai2, tvPerfilFilho);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the SQLite file when it is missing, which leaves nothing to load; otherwise it
        /// lists the saved profiles. Existence is checked on App.CaminhoDefaultArquivoRedesSociais,
        /// while loading goes through the BancoTemporario kept in the configuration.
        /// CriarBancoDeDadosSQLite points that configuration at the same path.
        /// </summary>
        private void CarregarBancoSqlite()
        {
            try
            {
                string arquivo = App.CaminhoDefaultArquivoRedesSociais;
                if (!File.Exists(App.CaminhoDefaultArquivoRedesSociais))
                {
                    CriarBancoDeDadosSQLite();
                    return;
                }
                CarregarDadosSalvosBancoSQLite();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates the file, stores a BancoTemporario pointing to it in the configuration, creates
        /// the tables, and saves the configuration file, so the next start finds both the file and
        /// the setting.
        /// </summary>
        private void CriarBancoDeDadosSQLite()
        {
            try
            {
                SQLiteConnection.CreateFile(App.CaminhoDefaultArquivoRedesSociais);

                BancoTemporario bancoTemporarioRedesSociais = new BancoTemporario
                {
                    Path = App.CaminhoDefaultArquivoRedesSociais
                };

                App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais = bancoTemporarioRedesSociais;
                RedesSociaisBO.CriarTabelas(bancoTemporarioRedesSociais);
                App.SalvarArquivoConfiguracao();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the three profile lists in one call and loads those that are not null: Facebook,
        /// then Instagram, then Twitter. Errors, including those the Facebook loader rethrows, are
        /// shown as error boxes.
        /// </summary>
        private void CarregarDadosSalvosBancoSQLite()
        {
            try
            {
                (List<PerfilFacebook> alvosFacebook, List<PerfilInstagram> alvosInstagram, List<PerfilTwitter> alvosTwitter) = RedesSociaisBO.GetAlvosRedesSociais(App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais);
                if (alvosFacebook != null)
                {
                    CarregarTreeViewComDadosDoFacebook(alvosFacebook);
                }

                if (alvosInstagram != null)
                {
                    CarregarTreeViewComDadosDoInstagram(alvosInstagram);
                }

                if (alvosTwitter != null)
                {
                    CarregarTreeViewComDadosDoTwitter(alvosTwitter);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Folders must be restored before profile links, since each link row is attached by
        /// finding its folder by name in the tree. A null table skips that step.
        /// </summary>
        private void CarregarDadosPastasBanco()
        {
            DataTable dtPastas = RedesSociaisBO.GetPastas(App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais);
            if (dtPastas != null)
            {
                CriarPastaNaTreeview(dtPastas);
            }

            DataTable dtPerfis = RedesSociaisBO.GetPerfisPasta(App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais);
            if (dtPerfis != null)
            {
                InserirPerfilNaPasta(dtPerfis);
            }
        }

        /// <summary>
        /// Each folder row is attached to the folder whose DataContext equals "pasta_pai", searched
        /// among the roots first and then among the folders already added. A row whose parent is
        /// missing throws on pastaPai.
        /// </summary>
        private void CriarPastaNaTreeview(DataTable dt)
        {
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    TreeViewItem tviParent = new TreeViewItem();
                    // id_item is both the visible name and the DataContext key, the same name that
                    // btnNovaPasta stored.
                    tviParent.Header = new UCTreeviewItemHeader(dt.Rows[i]["id_item"].ToString(), "Pasta");
                    tviParent.Margin = new Thickness(4, 0, 0, 0);
                    tviParent.AllowDrop = true;
                    tviParent.Drop += Tvi_Droped;
                    tviParent.DataContext = dt.Rows[i]["id_item"].ToString();
                    tviParent.Selected += TviPastaRaiz_Selected;
                    tviParent.Unselected += TviPastaRaiz_Unselected;
                    tviParent.MouseRightButtonUp += TviNovaPasta_MouseRightButtonUp;
                    TreeViewItem pastaPai = BuscarPastaPorNome(tvMain.Items, dt.Rows[i]["pasta_pai"].ToString());
                    // Tag holds the parent so that deletion can detach the folder, as for folders
                    // created in btnNovaPasta.
                    tviParent.Tag = pastaPai;
                    pastaPai.Items.Add(tviParent);
                    pastaPai.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the folder links. The folder is searched among the roots first and then at any
        /// depth below them. If no folder is found, the row is skipped.
        /// </summary>
        private void InserirPerfilNaPasta(DataTable dt)
        {
            try
            {
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Loads the profile record named by the row's id and network string. The
                        // item built for it has DataContext "Perfil", the folder context menu and
                        // drag support, as in InsereItemDropadoNaPastaSelecioanda.
                        object obj = RedesSociaisBO.GetAlvoById(App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais, dt.Rows[i]["id_item"].ToString(), dt.Rows[i]["ferramenta"].ToString());

                        TreeViewItem tvi = new TreeViewItem();
                        tvi.Margin = new Thickness(4, 0, 0, 0);
                        tvi.Padding = new Thickness(2);
                        tvi.DataContext = "Perfil";
                        tvi.MouseRightButtonUp += TviNovaPasta_MouseRightButtonUp;
                        tvi.MouseMove += Tvi_MouseMove;

                        // Headers follow the network loaders for Instagram ("Nome (@Usuario)") and
                        // Twitter ("Nome (id)"); a Facebook profile is headed by its name alone.
                        if (obj is PerfilFacebook)
                        {
                            PerfilFacebook temp = obj as PerfilFacebook;
                            tvi.Header = new UCTreeviewItemHeader(temp.Nome, "Ico_ContasDoUsuario");
                            tvi.Tag = temp;
                        }
                        else if (obj is PerfilInstagram)
                        {
                            PerfilInstagram temp = obj as PerfilInstagram;
                            tvi.Header = new UCTreeviewItemHeader(temp.Nome + " (@" + temp.Usuario + ")", "Ico_ContasDoUsuario");
                            tvi.Tag = temp;
                        }
                        else if (obj is PerfilTwitter)
                        {
                            PerfilTwitter temp = obj as PerfilTwitter;

                            tvi.Header = new UCTreeviewItemHeader(temp.Nome + " (" + temp.IDTwitter + ")", "Ico_ContasDoUsuario");
                            tvi.Tag = temp;
                        }
                        TreeViewItem tvPastaPai = BuscarPastaPorNome(tvMain.Items, dt.Rows[i]["pasta_pai"].ToString());
                        if (tvPastaPai != null)
                        {
                            tvPastaPai.Items.Add(tvi);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion
        #endregion

        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
