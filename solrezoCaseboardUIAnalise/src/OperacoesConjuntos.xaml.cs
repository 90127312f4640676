/*
 * Runs a window where the user places stored sets of entities and links into a working list and
 * combines them with union, intersection, difference and symmetric difference. The folder tree is
 * rebuilt from ConjuntoBO and PastaUsuarioBO: private folders are nested by parent ID, and public
 * sets from other users are grouped by creator. Dragging a tree item or pressing the include
 * button copies sets into ConjuntosTemp, and the IDs in that list are what the operation text in
 * txtOperacaoManual refers to. Ribbon commands either write a ready-made expression such as 4+9
 * and run it, or act on the result grid. btnExecutar_Click validates the text and splits it into
 * listaFiltradaDigitada, then OperacaoConjuntos evaluates it left to right, using a stack for
 * parentheses, and fills dtDados. Result rows can then be saved as a new set, appended to an
 * existing set or passed to SaidaDeDados.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.Data;
using Group = Syncfusion.Data.Group;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class OperacoesConjuntos
    {
        #region Propriedades de janela
        /// <summary>
        /// Forwards to the window's Title, so the caption can be set the same way as the other
        /// window properties below.
        /// </summary>
        public string TituloJanela { get { return Title; } set { Title = value; } }
        /// <summary>
        /// Resource key read in ChromelessWindow_Loaded to give the ribbon its icon image.
        /// </summary>
        public string IconeJanela { get; set; }
        /// <summary>
        /// Resource key read in ChromelessWindow_Loaded for the ribbon's top background image.
        /// </summary>
        public string Topo { get; set; }
        /// <summary>
        /// Assigned in the constructor from the CorConjuntos resource and also used as the window
        /// and status bar background.
        /// </summary>
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from the current CorJanela on every read, so it follows any later change of
        /// CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        #endregion

        /// <summary>
        /// The commands are static and shared by every instance. Each window links them to its own
        /// handlers in CarregarEventosRoteados, and PreencherAbasERibbons attaches them to the
        /// ribbon buttons.
        /// </summary>
        public static RoutedCommand btnCriarNovoConjuntoApartirDeSelecao = new RoutedCommand();
        public static RoutedCommand btnAdicionarExistente = new RoutedCommand();
        /// <summary>
        /// Union, intersection, difference and symmetric difference each write an expression into
        /// txtOperacaoManual and then run the same path as the Execute button.
        /// </summary>
        public static RoutedCommand btnUniao = new RoutedCommand();
        public static RoutedCommand btnIntersecao = new RoutedCommand();
        public static RoutedCommand btnDistinto = new RoutedCommand();
        public static RoutedCommand btnSomaDistinto = new RoutedCommand();

        /// <summary>
        /// The four "send to" commands all end in EnviarParaSaidaDeDados. They differ only in the
        /// ribbon button that raises them.
        /// </summary>
        public static RoutedCommand btnEnviarParaAnalise = new RoutedCommand();
        public static RoutedCommand btnEnviarParaGrafico = new RoutedCommand();
        public static RoutedCommand btnEnviarParaMapa = new RoutedCommand();
        public static RoutedCommand btnEnviarPadroesTemporais = new RoutedCommand();
        /// <summary>
        /// Unlike the operation commands, comparison works on the items highlighted in the tree
        /// (ItensSelecionados), not on ConjuntosTemp.
        /// </summary>
        public static RoutedCommand btnCompararConjuntos = new RoutedCommand();

        /// <summary>
        /// Filled once by PreencherAbasERibbons and handed to the ribbon control built in
        /// ChromelessWindow_Loaded.
        /// </summary>
        List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Every set loaded for the logged user. The constructor argument is replaced each time
        /// CarregarEstruturaDePastas reloads from ConjuntoBO.
        /// </summary>
        List<Conjunto> listaConjuntos = new List<Conjunto>();
        /// <summary>
        /// Sets flagged public and created by another user. btnAdicionarExistente checks membership
        /// by reference to refuse writing into them.
        /// </summary>
        List<Conjunto> listaConjuntosPublicos = new List<Conjunto>();
        /// <summary>
        /// Working list of operand sets, bound to dgInformacaoConjunto. Numbers typed in
        /// txtOperacaoManual must match an ID here, and the drop and include handlers refuse a
        /// second set with the same ID.
        /// </summary>
        ObservableCollection<Conjunto> ConjuntosTemp = new ObservableCollection<Conjunto>();
        /// <summary>
        /// Scratch buffer that CarregarResultadosDaOperacao fills and clears within one call.
        /// </summary>
        List<Objeto> _objetosTemp = new List<Objeto>();
        /// <summary>
        /// Current result rows bound to dtDados. They are rebuilt on each evaluation and taken by
        /// the save and send handlers.
        /// </summary>
        ObservableCollection<Objeto> _objetos;
        /// <summary>
        /// Fixed root node for the user's own folders. CarregarEstruturaDePastas clears and refills
        /// its children and does not recreate the node.
        /// </summary>
        TreeViewItem tviMeusConjuntos = new TreeViewItem();
        /// <summary>
        /// Fixed root node for public sets grouped by creator, refilled the same way as
        /// tviMeusConjuntos.
        /// </summary>
        TreeViewItem tviConjuntosPublicos = new TreeViewItem();
        /// <summary>
        /// Active users ordered by login, loaded once in the constructor. CriarPastasPublicas uses
        /// them to name creator folders.
        /// </summary>
        List<Usuario> Usuarios = new List<Usuario>();
        /// <summary>
        /// Tree items currently highlighted. The handler added in
        /// PermitirMultiSelecaoNaEstruturaDoCaso maintains the list, and btnCompararConjuntos reads
        /// it.
        /// </summary>
        List<TreeViewItem> ItensSelecionados { get; set; } = new List<TreeViewItem>();
        /// <summary>
        /// Tokens produced by ValidarIdConjunto. For example, "12+(3=4)" becomes 12, +, (, 3, =, 4,
        /// ). OperacaoConjuntos consumes this list, so validation must run before evaluation.
        /// </summary>
        List<string> listaFiltradaDigitada = new List<string>();
        /// <summary>
        /// Set of the last tree item selected, or null when a folder is selected. It is set in
        /// tvConjuntos_SelectedItemChanged and used as the target of btnAdicionarExistente.
        /// </summary>
        private Conjunto conjuntoSelecionado;
        /// <summary>
        /// The ribbon button references are kept so RecarregarInformacoes can enable or disable
        /// them. They are assigned only when PreencherAbasERibbons runs from the Loaded handler.
        /// </summary>
        UCRibbonButton btnUcSomaDistinto;
        UCRibbonButton btnUcDistinto;

        /// <summary>
        /// Reflection handle to the TreeView's non-public IsSelectionChangeActive property. If the
        /// running framework does not expose it, GetProperty returns null and multi-selection is
        /// not wired.
        /// </summary>
        private static readonly PropertyInfo IsSelectionChangeActiveProperty = typeof(TreeView).GetProperty("IsSelectionChangeActive", BindingFlags.NonPublic | BindingFlags.Instance);

        public OperacoesConjuntos(List<Conjunto> conjuntos, List<Conjunto> conjuntosPublicos)
        {
            // Must run first, because every later line touches controls declared in the markup,
            // such as tvConjuntos and dtDados.
            InitializeComponent();
            CarregarEventosRoteados();
            PermitirMultiSelecaoNaEstruturaDoCaso(tvConjuntos);
            // The lists passed in serve only until ChromelessWindow_Loaded calls
            // CarregarEstruturaDePastas, which reloads both from the database.
            listaConjuntos = conjuntos;
            listaConjuntosPublicos = conjuntosPublicos;
            RegistroServidorLicencaHelper registroServidorLicencaHelper = new();
            // Active users are fetched once per window and sorted by login, so creator folder
            // names come from this snapshot.
            Usuarios = registroServidorLicencaHelper.GetUsuariosAtivos().OrderBy(x => x.Login).ToList();

            // Replaces the grid's default selection handling with the nested
            // GridSelectionControllerExt, which can select the rows of a group.
            this.dtDados.SelectionController = new GridSelectionControllerExt(dtDados);
            // Each change to the grouping columns goes to
            // GroupColumnDescriptions_CollectionChanged, which sets the grouping converter again.
            dtDados.GroupColumnDescriptions.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(GroupColumnDescriptions_CollectionChanged);

            TituloJanela = Lang.Label("Operacao_em_Conjuntos");
            IconeJanela = "Conjunto_Operacoes_Branco";
            Topo = "Topo_Conjuntos";
            // The as cast yields null if the resource is missing or is not a SolidColorBrush. The
            // same brush then colours the window, the status bar and the ribbon.
            CorJanela = Application.Current.Resources["CorConjuntos"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        /// <summary>
        /// Binds the eleven static commands to this window's handlers. A ribbon button raising one
        /// of them reaches the matching _Executed method through these bindings.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnCriarNovoConjuntoApartirDeSelecao, btnCriarNovoConjuntoApartirDeSelecao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAdicionarExistente, btnAdicionarExistente_Executed));
            this.CommandBindings.Add(new CommandBinding(btnUniao, btnUniao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnIntersecao, btnIntersecao_Executed));
            this.CommandBindings.Add(new CommandBinding(btnDistinto, btnDistinto_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSomaDistinto, btnSomaDistinto_Executed));
            this.CommandBindings.Add(new CommandBinding(btnEnviarParaAnalise, btnEnviarParaAnalise_Executed));
            this.CommandBindings.Add(new CommandBinding(btnEnviarParaGrafico, btnEnviarParaGrafico_Executed));
            this.CommandBindings.Add(new CommandBinding(btnEnviarParaMapa, btnEnviarParaMapa_Executed));
            this.CommandBindings.Add(new CommandBinding(btnEnviarPadroesTemporais, btnEnviarParaPadroesTemporais_Executed));
            this.CommandBindings.Add(new CommandBinding(btnCompararConjuntos, btnCompararConjuntos_Executed));
        }

        private void PreencherAbasERibbons()
        {
            // One tab holds every button. The call order below is the display order, and the
            // separators split the buttons into save, operation and send groups.
            Aba abaOrganizacao = new Aba("", false, false, "");

            // The first two buttons store the current result rows: as a new set, or appended to
            // the set selected in the tree.
            BotaoRibbonHelper.CriarBotao(abaOrganizacao, "Adicionar_Conjunto", Lang.Label("Adicionar_Resultado_em"), Lang.Label("Novo_Conjunto_ML"), btnCriarNovoConjuntoApartirDeSelecao);
            BotaoRibbonHelper.CriarBotao(abaOrganizacao, "Conjunto_Existente", Lang.Label("Adicionar_Resultado_em"), Lang.Label("Conjunto_Existente_ML"), btnAdicionarExistente);
            BotaoRibbonHelper.CriarSeparador(abaOrganizacao);
            BotaoRibbonHelper.CriarBotao(abaOrganizacao, "Conjunto_Uniao", Lang.Label("Operacoes"), Lang.Label("Uniao"), btnUniao);
            BotaoRibbonHelper.CriarBotao(abaOrganizacao, "Conjunto_Intersecao", Lang.Label("Operacoes"), Lang.Label("Intersecao"), btnIntersecao);
            // The as cast keeps the created buttons so their IsEnabled state can follow the number
            // of working sets.
            btnUcDistinto = BotaoRibbonHelper.CriarBotao(abaOrganizacao, "Conjunto_ADistintoB", Lang.Label("Operacoes"), Lang.Label("Distinto"), btnDistinto) as UCRibbonButton;
            btnUcSomaDistinto = BotaoRibbonHelper.CriarBotao(abaOrganizacao, "Conjunto_SomaDistintos", Lang.Label("Operacoes"), Lang.Label("Soma_dos_Distintos_ML"), btnSomaDistinto) as UCRibbonButton;
            BotaoRibbonHelper.CriarSeparador(abaOrganizacao);
            BotaoRibbonHelper.CriarBotao(abaOrganizacao, "Enviar_Analise_Vinculos", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), btnEnviarParaAnalise);
            BotaoRibbonHelper.CriarBotao(abaOrganizacao, "Enviar_Graficos", Lang.Label("Enviar_para"), Lang.Label("Grafico"), btnEnviarParaGrafico);
            BotaoRibbonHelper.CriarBotao(abaOrganizacao, "Enviar_Mapas", Lang.Label("Enviar_para"), Lang.Label("Mapa"), btnEnviarParaMapa);
            // No comparison button is created on this tab. btnCompararConjuntos is raised only
            // from outside this method.
            BotaoRibbonHelper.CriarBotao(abaOrganizacao, "Enviar_Busca_Padroes", Lang.Label("Enviar_para"), Lang.Label("Padroes_Temporais_ML"), btnEnviarPadroesTemporais);

            abas.Add(abaOrganizacao);
        }

        /// <summary>
        /// Adds Ctrl-click multi-selection to a TreeView, which normally keeps one selected item.
        /// Each selection change either toggles the clicked item in ItensSelecionados (Ctrl held)
        /// or resets the list to that one item.
        /// </summary>
        private void PermitirMultiSelecaoNaEstruturaDoCaso(TreeView treeView)
        {
            try
            {
                // Without the internal flag the handler below is never attached, and the tree
                // stays single-selection.
                if (IsSelectionChangeActiveProperty == null)
                    return;
                // Runs after the TreeView has already moved its single selection to the clicked
                // item.
                treeView.SelectedItemChanged += (a, b) =>
                {
                    // Items are created in code as TreeViewItem, so the cast succeeds for them.
                    // Any other selected value ends the handler.
                    var tviItem = treeView.SelectedItem as TreeViewItem;
                    if (tviItem == null)
                        return;

                    // Only the left Ctrl key is tested, so the right Ctrl key behaves like a plain
                    // click.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl))
                    {
                        // The current flag value is saved so it can be restored on both exit paths
                        // below.
                        var treeViewSelectedItemHandlingState = IsSelectionChangeActiveProperty.GetValue(treeView, null);
                        // Raising the flag makes the TreeView treat the following IsSelected
                        // changes as part of a change already in progress, so it does not clear
                        // the other items.
                        IsSelectionChangeActiveProperty.SetValue(treeView, true, null);
                        //verifica se e para desmarcar
                        if (ItensSelecionados.Contains(tviItem))
                        {
                            // A Ctrl-click on an item that is already in the list toggles it off.
                            // The remaining items are set selected again so they stay highlighted,
                            // and the flag is restored before returning.
                            tviItem.IsSelected = false;
                            ItensSelecionados.Remove(tviItem);
                            ItensSelecionados.ForEach(item => item.IsSelected = true);
                            IsSelectionChangeActiveProperty.SetValue(treeView, treeViewSelectedItemHandlingState, null);
                            return;
                        }
                        // Ctrl-click on a new item: the earlier items, which the TreeView
                        // unselected when the new one became selected, are highlighted again.
                        ItensSelecionados.ForEach(item => item.IsSelected = true);
                        IsSelectionChangeActiveProperty.SetValue(treeView, treeViewSelectedItemHandlingState, null);
                    }
                    else
                    {
                        // Plain click: only the clicked item keeps IsSelected, and the list
                        // restarts. The clicked item is added back just below.
                        ItensSelecionados.ForEach(item => item.IsSelected = item == tviItem);
                        ItensSelecionados.Clear();

                    }
                    // Reached after a plain click or a Ctrl-click on a new item. The Contains test
                    // keeps the list free of duplicates.
                    if (!ItensSelecionados.Contains(tviItem))
                        ItensSelecionados.Add(tviItem);
                };
            }
            catch (Exception e)
            {
                // Only errors raised while attaching the handler land here. Errors inside the
                // lambda occur later, during selection events.
                CbMessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from the database. Sets and folders are reloaded, the private
        /// root gets the user's folder hierarchy, and the public root gets one folder per creator.
        /// Both roots stay the same objects, only their children change.
        /// </summary>
        private void CarregarEstruturaDePastas()
        {
            // Children and ItemsSource are cleared before refilling, so repeated calls do not
            // stack duplicate nodes.
            tviMeusConjuntos.Items.Clear();
            tviMeusConjuntos.ItemsSource = null;
            tviConjuntosPublicos.Items.Clear();
            tviConjuntosPublicos.ItemsSource = null;
            tvConjuntos.Items.Clear();
            // Reloads the sets for the current model and user, replacing whatever list the window
            // held, including the constructor argument.
            listaConjuntos = ConjuntoBO.GetConjuntos(App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            // Public here means flagged public and created by someone else. The user's own public
            // sets are shown only under their own folders.
            listaConjuntosPublicos = listaConjuntos?.Where(x => x.Publico && x.UsuarioIDCriacao != App.UsuarioLogado.UsuarioID).ToList();
            var pastas = PastaUsuarioBO.GetPastasUsuario(App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            // Pseudo-folder with ID 0. CriarPastasPrivadas reads it from the root's Tag, so
            // folders whose PastaPaiID is 0 become top-level children.
            PastaUsuario pastaRaiz = new PastaUsuario()
            {
                ID = 0,
                PastaPaiID = 0,
                Nome = Lang.Label("Meus_Conjuntos"),
                Publico = true
            };
            tviMeusConjuntos.Header = new UCTreeviewItemHeader(Lang.Label("Meus_Conjuntos"), "Pasta");

            tviMeusConjuntos.Padding = new Thickness(2);
            tviMeusConjuntos.IsExpanded = true;
            // The names "Pasta" and "Conjunto" are how the drop, include and selection handlers
            // tell folders from sets. Roots are named "Pasta" too.
            tviMeusConjuntos.Name = "Pasta";
            // Selecting the root means a folder is selected at start, so
            // tvConjuntos_SelectedItemChanged sets conjuntoSelecionado to null.
            tviMeusConjuntos.IsSelected = true;
            // Every node gets the same drag start and hand cursor handlers, so any folder or set
            // can be dragged onto the working area.
            tviMeusConjuntos.MouseMove += TreeViewItemConjuntoOnMouseMove;
            tviMeusConjuntos.MouseEnter += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseEnter(tvConjuntos);
            tviMeusConjuntos.MouseLeave += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseLeave(tvConjuntos);
            // CriarPastasPrivadas casts this Tag to PastaUsuario, so the root must carry a folder
            // object.
            tviMeusConjuntos.Tag = pastaRaiz;

            tvConjuntos.Items.Add(tviMeusConjuntos);
            // With no user folders the private root stays empty.
            if (pastas.Count > 0)
            {
                CriarPastasPrivadas(tviMeusConjuntos, pastas);
                tviMeusConjuntos.IsExpanded = true;
            }

            // ID -1 never matches a PastaPaiID of 0 or more. Its children come from
            // listaConjuntosPublicos through CriarPastasPublicas, not from the folder hierarchy.
            PastaUsuario pastaPublica = new PastaUsuario()
            {
                ID = -1,
                PastaPaiID = 0,
                Nome = Lang.Label("Conjuntos_Publicos"),
                Publico = true
            };
            tviConjuntosPublicos.Header = new UCTreeviewItemHeader(Lang.Label("Conjuntos_Publicos"), "Pasta");

            tviConjuntosPublicos.Padding = new Thickness(2);
            tviConjuntosPublicos.IsExpanded = true;
            tviConjuntosPublicos.Name = "Pasta";
            tviConjuntosPublicos.MouseMove += TreeViewItemConjuntoOnMouseMove;
            tviConjuntosPublicos.MouseEnter += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseEnter(tvConjuntos);
            tviConjuntosPublicos.MouseLeave += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseLeave(tvConjuntos);
            tviConjuntosPublicos.Tag = pastaPublica;

            tvConjuntos.Items.Add(tviConjuntosPublicos);

            // The public root is filled only when some other user has published a set.
            if (listaConjuntosPublicos.Count > 0)
            {
                CriarPastasPublicas(tviConjuntosPublicos);
                tviConjuntosPublicos.IsExpanded = true;
            }
        }

        /// <summary>
        /// Recursive step: for each folder whose PastaPaiID equals the parent Tag's ID, in name
        /// order, it creates a node, adds the sets whose PastaUsuarioID is that folder, then
        /// recurses. For example, folders A (ID 5, parent 0) and B (ID 9, parent 5) give root &gt;
        /// A &gt; B.
        /// </summary>
        private void CriarPastasPrivadas(TreeViewItem tviPastaPai, List<PastaUsuario> pastasDoUsuario)
        {
            // The parent's Tag must be a PastaUsuario. This holds for the private root and for
            // every node this method creates.
            var pastaPai = (PastaUsuario)tviPastaPai.Tag;
            foreach (var pasta in pastasDoUsuario.Where(pas => pas.PastaPaiID == pastaPai.ID).OrderBy(pas => pas.Nome))
            {
                TreeViewItem tviPasta = new TreeViewItem();
                tviPasta.Header = new UCTreeviewItemHeader(pasta.Nome, "Pasta");

                tviPasta.Padding = new Thickness(2);
                tviPasta.Tag = pasta;
                tviPasta.IsExpanded = true;
                tviPasta.Name = "Pasta";
                tviPasta.MouseMove += TreeViewItemConjuntoOnMouseMove;
                tviPasta.MouseEnter += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseEnter(tvConjuntos);
                tviPasta.MouseLeave += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseLeave(tvConjuntos);

                // Sets keep the order of listaConjuntos. Only folders are sorted by name.
                foreach (var conjunto in listaConjuntos.Where(conj => conj.PastaUsuarioID == pasta.ID))
                {
                    TreeViewItem tviConjunto = new TreeViewItem();
                    tviConjunto.Header = new UCTreeviewItemHeader(conjunto.Nome, "Conjuntos_Cor");

                    tviConjunto.Padding = new Thickness(2);
                    tviConjunto.Tag = conjunto;
                    tviConjunto.MouseMove += TreeViewItemConjuntoOnMouseMove;
                    tviConjunto.MouseEnter += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseEnter(tvConjuntos);
                    tviConjunto.MouseLeave += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseLeave(tvConjuntos);
                    tviConjunto.Name = "Conjunto";
                    tviPasta.Items.Add(tviConjunto);
                }
                // The folder is attached before recursion, so its subfolders are added beneath it
                // in the next call.
                tviPastaPai.Items.Add(tviPasta);

                // Recursion ends when no folder names this one as parent.
                CriarPastasPrivadas(tviPasta, pastasDoUsuario);
            }
        }

        /// <summary>
        /// Groups public sets by creator, one folder per user login. A creator missing from the
        /// active user list is shown by its ID instead of a login.
        /// </summary>
        private void CriarPastasPublicas(TreeViewItem tviPastaPai)
        {
            // Distinct creator IDs, in the order their first public set appears in
            // listaConjuntosPublicos.
            foreach (var idUsuario in (from x in listaConjuntosPublicos
                                       group x by x.UsuarioIDCriacao
                        into g
                                       select g.Key))
            {
                // Looks the creator up among the active users. A creator absent from that list
                // gives a null usuario here.
                var usuario = Usuarios.FirstOrDefault(x => x.UsuarioID == idUsuario);

                TreeViewItem tviPasta = new TreeViewItem();
                tviPasta.Header = new UCTreeviewItemHeader(usuario?.Login ?? idUsuario.ToString(), "Pasta");
                tviPasta.Padding = new Thickness(2);
                // The Tag is a Usuario, possibly null, not a PastaUsuario. Drop and selection code
                // tell this node apart only by its "Pasta" name.
                tviPasta.Tag = usuario;
                tviPasta.IsExpanded = true;
                tviPasta.Name = "Pasta";
                tviPasta.MouseMove += TreeViewItemConjuntoOnMouseMove;
                tviPasta.MouseEnter += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseEnter(tvConjuntos);
                tviPasta.MouseLeave += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseLeave(tvConjuntos);

                // Each creator folder lists every public set of that creator, in list order.
                foreach (var conjunto in listaConjuntosPublicos.Where(x => x.UsuarioIDCriacao == idUsuario))
                {
                    TreeViewItem tviConjunto = new TreeViewItem();
                    tviConjunto.Header = new UCTreeviewItemHeader(conjunto.Nome, "Conjuntos_Cor");

                    tviConjunto.Padding = new Thickness(2);
                    tviConjunto.Tag = conjunto;
                    tviConjunto.MouseMove += TreeViewItemConjuntoOnMouseMove;
                    tviConjunto.MouseEnter += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseEnter(tvConjuntos);
                    tviConjunto.MouseLeave += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseLeave(tvConjuntos);
                    tviConjunto.Name = "Conjunto";
                    tviPasta.Items.Add(tviConjunto);
                }
                tviPastaPai.Items.Add(tviPasta);
            }
        }

        /// <summary>
        /// Keeps the working area in step with ConjuntosTemp. It must run after the Loaded handler,
        /// because it uses ribbon buttons created there. With no sets, the drop hint shows and the
        /// set group spans two grid rows; with any set, the set grid and manual operation box
        /// appear.
        /// </summary>
        private void RecarregarInformacoes()
        {
            if (ConjuntosTemp.Count == 0)
            {
                ucArrasteAqui.Visibility = Visibility.Visible;
                grbConjunto.SetValue(Grid.RowSpanProperty, 2);
                dgInformacaoConjunto.Visibility = Visibility.Collapsed;
                grbOperacoesManuais.Visibility = Visibility.Collapsed;
            }
            else
            {
                ucArrasteAqui.Visibility = Visibility.Collapsed;
                grbConjunto.SetValue(Grid.RowSpanProperty, 1);
                dgInformacaoConjunto.Visibility = Visibility.Visible;
                grbOperacoesManuais.Visibility = Visibility.Visible;
            }
            // The difference buttons are enabled only for up to two working sets. With three sets
            // both are disabled, while union and intersection stay available.
            if (ConjuntosTemp.Count > 2)
            {
                btnUcDistinto.IsEnabled = false;
                btnUcSomaDistinto.IsEnabled = false;
            }
            else
            {
                btnUcDistinto.IsEnabled = true;
                btnUcSomaDistinto.IsEnabled = true;
            }
            // Clearing and then reassigning ItemsSource makes the grid rebuild its rows from the
            // current list.
            dgInformacaoConjunto.ItemsSource = null;
            dgInformacaoConjunto.ItemsSource = ConjuntosTemp;
        }

        /// <summary>
        /// Shows the rows of an evaluated set: entities first, then links, in one grid. The header
        /// gets the row count, e.g. "Resultado 12".
        /// </summary>
        private void CarregarResultadosDaOperacao(List<Entidade> listaEntidades, List<Ligacao> listaLigacoes)
        {
            try
            {
                _objetosTemp.AddRange(listaEntidades);
                _objetosTemp.AddRange(listaLigacoes);
                // The grid gets its own collection, so clearing the buffer afterwards leaves the
                // displayed rows in place.
                _objetos = new ObservableCollection<Objeto>(_objetosTemp);
                dtDados.ItemsSource = _objetos;
                gdDados.Header = Lang.Label("Resultado") + " " + _objetos.Count().ToString();
                // The buffer is emptied so the next call does not carry over rows from this
                // result.
                _objetosTemp.Clear();
            }
            catch (Exception ex)
            {
                // Errors are reported in a message box and the previous grid contents stay.
                CbMessageBox.Show(ex.Message, Lang.Label("Conjuntos_Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Depth-first walk over grid groups. Nested groups are visited before a group's own
        /// Source. Each group with a Source adds its records to itens and its key text to
        /// parametros.GruposSelecionados.
        /// </summary>
        private void GetLinhasDoGrupo(List<Group> grupos, List<object> itens, SelectionParameters parametros)
        {
            foreach (var grupo in grupos)
            {
                if (grupo.Groups != null)
                    GetLinhasDoGrupo(grupo.Groups, itens, parametros);
                if (grupo.Source != null)
                {
                    itens.AddRange(grupo.Source);
                    parametros.GruposSelecionados.Add(grupo.Key.ToString());
                }
            }
        }

        /// <summary>
        /// Joins the working set IDs with "+" in list order. For example, IDs 4, 9 and 15 give
        /// "4+9+15". An empty list leaves an empty text, which btnExecutar_Click ignores.
        /// </summary>
        private void InsereCodigoNoCampoTextolUniao()
        {
            string valorCampoOperacao = "";

            foreach (var item in ConjuntosTemp)
            {
                if (valorCampoOperacao == "")
                {
                    valorCampoOperacao += item.ID.ToString();
                }
                else
                {
                    valorCampoOperacao += "+" + item.ID.ToString();
                }

            }

            txtOperacaoManual.Text = valorCampoOperacao;
        }

        /// <summary>
        /// Same joining with "=", the symbol RealizarOperacao maps to intersection. For example,
        /// "4=9=15".
        /// </summary>
        private void InsereCodigoNoCampoTextoIntersecao()
        {
            string valorCampoOperacao = "";

            foreach (var item in ConjuntosTemp)
            {
                if (valorCampoOperacao == "")
                {
                    valorCampoOperacao += item.ID.ToString();
                }
                else
                {
                    valorCampoOperacao += "=" + item.ID.ToString();
                }

            }

            txtOperacaoManual.Text = valorCampoOperacao;
        }

        /// <summary>
        /// Joins with "-". Evaluation runs left to right, so "4-9-15" is set 4 minus set 9, then
        /// minus set 15.
        /// </summary>
        private void InsereCodigoNoCampoTextoDistinto()
        {
            string valorCampoOperacao = "";

            foreach (var item in ConjuntosTemp)
            {
                if (valorCampoOperacao == "")
                {
                    valorCampoOperacao += item.ID.ToString();
                }
                else
                {
                    valorCampoOperacao += "-" + item.ID.ToString();
                }

            }

            txtOperacaoManual.Text = valorCampoOperacao;
        }

        /// <summary>
        /// Only the first and last working sets are used. One set gives "7!7", which the count
        /// check later rejects. An empty list makes First throw InvalidOperationException, which
        /// the calling command handler shows.
        /// </summary>
        private void InsereCodigoNoCampoTextoSomaDistinto()
        {
            string valorCampoOperacao = ConjuntosTemp.First().ID.ToString();

            valorCampoOperacao += "!" + ConjuntosTemp.Last().ID.ToString();

            txtOperacaoManual.Text = valorCampoOperacao;
        }

        #region Auxiliares

        /// <summary>
        /// An ID goes into the result when the number of matching items equals the number of
        /// working sets. The entity and link checkboxes decide which of the two parts are computed.
        /// </summary>
        private (List<Entidade> EntidadesIguais, List<Ligacao> LigacoesIguais) RetornaListaEntidadesLigacoesIguais()
        {
            List<int> listaEntidadeIDs = new List<int>();
            List<int> listaLigacaoIDs = new List<int>();
            List<Entidade> listaEntidadesRemove = new List<Entidade>();
            List<Ligacao> listaLigacoesRemove = new List<Ligacao>();
            List<Entidade> listaEntidadesRetorno = new List<Entidade>();
            List<Ligacao> listaLigacoesRetorno = new List<Ligacao>();

            if (cbEntidade.IsChecked == true)
            {
                foreach (var id in listaEntidadeIDs.GroupBy(x => x).Where(x => x.Count() > 1).Select(x => x.Key).ToList())
                {
                    if (listaEntidadesRemove.Where(x => x.IdBanco == id).Count() == ConjuntosTemp.Count())
                        listaEntidadesRetorno.Add(listaEntidadesRemove.Where(x => x.IdBanco == id).First());
                }
            }
            if (cbLigacao.IsChecked == true)
            {
                foreach (var id in listaLigacaoIDs)
                {
                    if (listaLigacoesRemove.Where(x => x.IdBanco == id).Count() == ConjuntosTemp.Count())
                        listaLigacoesRetorno.Add(listaLigacoesRemove.Where(y => y.IdBanco == id).First());
                }
            }
            return (listaEntidadesRetorno, listaLigacoesRetorno);
        }

        /// <summary>
        /// With a set, it copies its entities and links into new lists. With null, it concatenates
        /// the contents of every working set and keeps duplicates. The objects are the same
        /// references; only the lists are new.
        /// </summary>
        private (List<Entidade>, List<Ligacao>) GetEntidadesLigacoesDoConjunto(Conjunto conjunto)
        {
            List<Entidade> entidades = new List<Entidade>();
            List<Ligacao> ligacoes = new List<Ligacao>();

            if (conjunto != null)
            {
                foreach (var ent in conjunto.Entidades)
                {
                    entidades.Add(ent);
                }
                foreach (var lig in conjunto.Ligacoes)
                {
                    ligacoes.Add(lig);
                }
            }
            else
            {
                foreach (var conj in ConjuntosTemp)
                {
                    foreach (var ent in conj.Entidades)
                    {
                        entidades.Add(ent);
                    }
                    foreach (var lig in conj.Ligacoes)
                    {
                        ligacoes.Add(lig);
                    }
                }
            }
            return (entidades, ligacoes);
        }

        /// <summary>
        /// Flattens the IdBanco values of every working set, keeping repeats. Two sets that both
        /// hold entity 10 give 10 twice in the entity list.
        /// </summary>
        private (List<int>, List<int>) GetEntidadesIdLigacoesIdDoConjunto()
        {
            List<int> entidades = new List<int>();
            List<int> ligacoes = new List<int>();

            foreach (var conj in ConjuntosTemp)
            {
                foreach (var ent in conj.Entidades)
                {
                    entidades.Add(ent.IdBanco);
                }
                foreach (var lig in conj.Ligacoes)
                {
                    ligacoes.Add(lig.IdBanco);
                }
            }
            return (entidades, ligacoes);
        }

        /// <summary>
        /// Every operation is binary, so fewer than two working sets shows a message and returns
        /// false.
        /// </summary>
        private Boolean ValidarQuantidadeConjuntosInseridos()
        {
            if (ConjuntosTemp.Count < 2)
            {
                CbMessageBox.Show(Lang.Message("Por_favor_insira_dois_conjuntos_ou_mais_para_realizar_esta_operacao"), MessageBoxImagem.Informacao);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits the operation text into tokens: runs of digits become one ID token, and any other
        /// character becomes its own token. Each ID must belong to a working set, and the first
        /// unknown ID stops the scan with false. The token list is cleared first, because it is
        /// reused across runs.
        /// </summary>
        private Boolean ValidarIdConjunto()
        {
            string armazenaId = "";
            listaFiltradaDigitada.Clear();
            for (int i = 0; i < txtOperacaoManual.Text.Count(); i++)
            {
                //verifica id's
                if ((char.IsNumber(txtOperacaoManual.Text[i])))
                {
                    // Consecutive digits accumulate, so "12" is one ID and not the IDs 1 and 2.
                    armazenaId += txtOperacaoManual.Text[i].ToString();
                }
                else
                {
                    //se encontrar um ID digitado na caixa de texto na operação manual, verifica se ele existe
                    if (armazenaId != "")
                    {
                        if (VerificarId(armazenaId) == false)
                            return false;
                        else
                        {
                            listaFiltradaDigitada.Add(armazenaId);
                            armazenaId = "";
                        }
                    }
                    //armazena os simbolos para saber se e valido ou nao
                    listaFiltradaDigitada.Add(txtOperacaoManual.Text[i].ToString());
                }
                //ultimo caractere e id
                if (((i + 1) == txtOperacaoManual.Text.Length) && (armazenaId != ""))
                {
                    // A number at the end has no following symbol to flush it, so it is checked
                    // when i reaches the last index. For example, in "3+41" the ID 41 is stored
                    // here.
                    if (VerificarId(armazenaId) == false)
                        return false;
                    else
                        listaFiltradaDigitada.Add(armazenaId);
                }
            }
            return true;
        }

        /// <summary>
        /// Converts the text to int and looks for a working set with that ID. When none is found,
        /// the message names the typed value and the result is false.
        /// </summary>
        private Boolean VerificarId(string valor)
        {
            //verifica se o id existe na lista de conjuntos inseridos
            if (ConjuntosTemp.Where(y => y.ID == Convert.ToInt32(valor)).Count() > 0)
                return true;
            else
            {
                CbMessageBox.Show(Lang.Message("O_ID_p0_nao_existe_na_lista_de_conjuntos", valor), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }
        }

        /// <summary>
        /// Checks the syntax by looking at each pair of adjacent characters. After a digit may come
        /// a digit, an operator or ')'. After '(' may come '(' or a digit. After ')' may come ')'
        /// or an operator. After an operator may come a digit or '('. conta rises when the scan
        /// leaves a '(' and falls when it leaves a ')'. Text must be non-empty, because First and
        /// Last throw otherwise; btnExecutar_Click guarantees this.
        /// </summary>
        private Boolean ValidarOperacaoDigitada()
        {
            //variavel para contar parenteses
            int conta = 0;
            // recebePriLetra always holds the previous character. It advances only when a pair is
            // accepted.
            char recebePriLetra = txtOperacaoManual.Text.First();
            char recebeSegLetra;
            //variavel auxiliar para caso o recebeSegLetra seja algum operador
            bool operador = false;
            char ultimoCaractere = txtOperacaoManual.Text.Last();

            //verifica se começa com fechamento de parenteses
            if (recebePriLetra == ')')
            {
                CbMessageBox.Show(Lang.Message("Nao_pode_iniciar_a_operacao_com_fechamento_de_parenteses"), MessageBoxImagem.Aviso);
                return false;
            }
            //verifica se comeca com operador
            switch (recebePriLetra)
            {
                case '+':
                case '-':
                case '=':
                case '!':
                    CbMessageBox.Show(Lang.Message("Nao_pode_iniciar_a_operacao_com_operador"), MessageBoxImagem.Aviso);
                    return false;
            }
            if (ultimoCaractere == '(')
            {
                CbMessageBox.Show(Lang.Message("Nao_pode_finalizar_a_operacao_com_abertura_de_parenteses"), MessageBoxImagem.Aviso);
                return false;
            }
            switch (ultimoCaractere)
            {
                case '+':
                case '-':
                case '=':
                case '!':
                    CbMessageBox.Show(Lang.Message("Nao_pode_finalizar_a_operacao_com_um_operador"), MessageBoxImagem.Aviso);
                    return false;
            }
            //só a partir do segundo caractere fara a validação com recebePriLetra
            for (int i = 1; i < txtOperacaoManual.Text.Length; i++)
            {
                //para verificar se recebeSegLetra é um operador
                switch (txtOperacaoManual.Text[i])
                {
                    case '+':
                    case '-':
                    case '=':
                    case '!':
                        operador = true;
                        break;
                    default:
                        operador = false;
                        break;
                }
                //recebe segunda letra do array
                recebeSegLetra = txtOperacaoManual.Text[i];
                // After a digit, '(' is rejected. For example, "1(2" fails with the message about
                // an opening parenthesis after an ID.
                if (char.IsNumber(recebePriLetra))
                {
                    //se for numero, operador ou fechamento de parenteses aceita
                    if (char.IsNumber(recebeSegLetra) || operador || recebeSegLetra == ')')
                    {
                        recebePriLetra = recebeSegLetra;
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Abertura_incorreta_de_parenteses_apos_ID"), MessageBoxImagem.Aviso);
                        return false;
                    }
                }
                else
                {
                    //troca o case mediante a primeira letra recebida
                    switch (recebePriLetra)
                    {
                        // Leaving a '(' counts one opening. "()" is rejected as empty content, and
                        // any other follower is reported as invalid.
                        case '(':
                            //se for abertura de parenteses ou for numero aceita
                            if (recebeSegLetra == '(' || char.IsNumber(recebeSegLetra))
                            {
                                {
                                    conta++;
                                    recebePriLetra = recebeSegLetra;
                                }
                            }
                            else
                                if (recebeSegLetra == ')')
                            {
                                CbMessageBox.Show(Lang.Message("Conteudo_entre_parenteses_nao_pode_ser_vazio"), MessageBoxImagem.Aviso);
                                return false;
                            }
                            else
                            {
                                CbMessageBox.Show(Lang.Message("Caractere_invalido_apos_abertura_de_parenteses"), MessageBoxImagem.Aviso);
                                return false;
                            }
                            break;
                        // Leaving a ')' counts one closing. A digit or '(' right after ')' is
                        // rejected, so "(1)2" fails.
                        case ')':
                            //se for fechamento de parenteses ou for operador aceita
                            if (recebeSegLetra == ')' || operador)
                            {
                                conta = conta - 1;
                                recebePriLetra = recebeSegLetra;
                            }
                            else
                            {
                                CbMessageBox.Show(Lang.Message("Caractere_invalido_apos_fechamento_de_parenteses"), MessageBoxImagem.Aviso);
                                return false;
                            }
                            break;
                        // After an operator, a digit or '(' is accepted. ')' and a second operator
                        // are rejected, as in "1+)" or "1+-2".
                        case '+':
                        case '-':
                        case '=':
                        case '!':
                            //se a primeira letra for um operador...
                            //se a segunda for numero ou abertura de parenteses aceita
                            if (char.IsNumber(recebeSegLetra) || recebeSegLetra == '(')
                            {
                                recebePriLetra = recebeSegLetra;
                            }
                            else
                            if (recebeSegLetra == ')')
                            {
                                CbMessageBox.Show(Lang.Message("Caractere_invalido_apos_operador"), MessageBoxImagem.Aviso);
                                return false;
                            }
                            else
                            if (operador)
                            {
                                CbMessageBox.Show(Lang.Message("Existem_dois_operadores_em_sequencia"), MessageBoxImagem.Aviso);
                                return false;
                            }
                            break;
                    }
                }
            }

            // The last character never leaves the loop as recebePriLetra, so its parenthesis is
            // counted here. Trace of "(1+2)": conta becomes 1 when leaving '(', the final ')'
            // subtracts 1, giving 0.
            if (recebePriLetra == ')')
                conta += -1;
            else if (recebePriLetra == '(')
                conta += 1;

            // A positive count means an unclosed '(', as in "(1+2". A negative count means an
            // extra ')', as in "1+2)".
            if (conta > 0)
            {
                CbMessageBox.Show(Lang.Message("Parenteses_aberto_nao_foi_fechado_corretamente"), MessageBoxImagem.Aviso);
                return false;
            }
            else
            if (conta < 0)
            {
                CbMessageBox.Show(Lang.Message("Parenteses_fechado_nao_foi_aberto_corretamente"), MessageBoxImagem.Aviso);
                return false;
            }
            //senão ele passa a validação e já retorna o valor true
            return true;
        }

        /// <summary>
        /// Handles a dropped folder. It walks the folder's children, recursing into subfolders, and
        /// offers each set to GetConjuntoDrop, which adds it unless it is a duplicate or empty.
        /// Each call overwrites result, so the method returns the code of the last set visited, and
        /// 0 when the folder holds no sets.
        /// </summary>
        private Int32 GetConjuntosPastaDrop(TreeViewItem itemArrastado)
        {
            var result = 0;
            foreach (TreeViewItem tviItem in itemArrastado.Items)
            {
                if (tviItem.Name == "Pasta")
                {
                    foreach (TreeViewItem item in tviItem.Items)
                    {
                        if (item.Name == "Pasta")
                            result = GetConjuntosPastaDrop(item);
                        else
                            result = GetConjuntoDrop(item);
                    }
                    continue;
                }
                if (tviItem.Name == "Conjunto")
                    result = GetConjuntoDrop(tviItem);
            }
            return result;
        }

        /// <summary>
        /// Returns 0 when a set with the same ID is already in ConjuntosTemp, 2 when the set has
        /// neither entities nor links, and 1 after adding it. The Tag must be a Conjunto, which
        /// holds for items named "Conjunto".
        /// </summary>
        private Int32 GetConjuntoDrop(TreeViewItem itemArrastado)
        {
            var conjuntoExiste = ConjuntosTemp?.FirstOrDefault(x => x.ID == ((Conjunto)itemArrastado.Tag).ID);
            Conjunto conjuntoSelecionado = new Conjunto();
            conjuntoSelecionado = itemArrastado.Tag as Conjunto;
            if (conjuntoExiste != null)
            {
                return 0;
            }
            else if (conjuntoSelecionado.Entidades.Count == 0 && conjuntoSelecionado.Ligacoes.Count == 0)
            {
                return 2;
            }
            else
            {
                ConjuntosTemp.Add(conjuntoSelecionado);
                return 1;
            }
        }
        #endregion
        #region Operacao Normal
        /// <summary>
        /// Procedimento Principal da opração entre conjuntos
        /// </summary>
        private void OperacaoConjuntos()
        {
            //instancia classe auxiliar de conjuntos
            Stack st = new Stack();
            // operacaoAux is the running binary operation. Operators have no precedence and
            // evaluation is strictly left to right, so "1+2=3" is (1 union 2) intersect 3.
            // Parentheses push the pending operation on the stack st.
            Operacao operacaoAux = null;
            // Receives the frame popped at each ')', which then becomes the running operation.
            Operacao operacao = new Operacao();

            foreach (string valorDigitado in listaFiltradaDigitada)
            {
                //Se o valor for numero, adiciona numa instancia da classe operacoes
                if (char.IsNumber(valorDigitado[0]))
                {
                    // The ID was already checked by ValidarIdConjunto, so the lookup finds a
                    // working set.
                    var x = ConjuntosTemp.FirstOrDefault(x => x.ID == Convert.ToInt32(valorDigitado));
                    if (operacaoAux == null)
                    {
                        operacaoAux = new Operacao();
                        operacaoAux.ConjuntoA = x;
                    }
                    else if (operacaoAux.ConjuntoA == null)
                    {
                        operacaoAux.ConjuntoA = x;
                    }
                    else
                    {
                        // A second operand completes the pair, and the operation is evaluated at
                        // once.
                        operacaoAux.ConjuntoB = x;
                        operacaoAux.Resultado = RealizarOperacao(operacaoAux);
                    }
                }
                else if (valorDigitado == "+" || valorDigitado == "-" || valorDigitado == "=" || valorDigitado == "!")
                {
                    // An operator after a finished pair turns the result into the new left
                    // operand, which is what makes "1+2=3" chain. Trace: after 1+2, A becomes the
                    // union and = is stored as the operator.
                    if (operacaoAux.Resultado != null)
                    {
                        operacaoAux.ConjuntoA = operacaoAux.Resultado;
                        operacaoAux.ConjuntoB = null;
                        operacaoAux.Resultado = null;
                    }
                    operacaoAux.Operador = valorDigitado;
                }
                else if (valorDigitado == "(")
                {
                    // A '(' saves the pending operation; for example, "1+(" pushes {A=1, +}. At
                    // the start of the text, or after an operator-free frame, an empty frame is
                    // pushed so the matching ')' has something to pop.
                    if (operacaoAux != null)
                    {
                        st.Push(operacaoAux);
                        operacaoAux = null;
                    }
                    else
                    {
                        operacaoAux = new Operacao();
                        st.Push(operacaoAux);
                        operacaoAux = null;
                    }
                }
                else if (valorDigitado == ")")
                {
                    // At ')' the inner value is the inner result, or its lone left operand as in
                    // "(5)". It fills the saved frame's A if that is empty, otherwise its B, and
                    // then the frame is evaluated. Trace of "1+(2=3)": the frame {1,+} gets B = 2
                    // intersect 3 and computes the union.
                    operacao = st.Pop() as Operacao;
                    if (operacao.ConjuntoA == null)
                    {
                        if (operacaoAux.Resultado != null)
                        {
                            operacao.ConjuntoA = operacaoAux.Resultado;
                        }
                        else
                        {
                            operacao.ConjuntoA = operacaoAux.ConjuntoA;
                        }
                    }
                    else
                    {
                        if (operacaoAux.Resultado != null)
                        {
                            operacao.ConjuntoB = operacaoAux.Resultado;
                        }
                        else
                        {
                            operacao.ConjuntoB = operacaoAux.ConjuntoA;
                        }
                        operacao.Resultado = RealizarOperacao(operacao);
                    }
                    // The frame becomes the running operation, so an operator after ')' keeps
                    // chaining, as in "(1+2)=3".
                    operacaoAux = operacao;
                }
            }
            // Evaluates a final pair that has both operands but no result yet.
            if (operacaoAux.Resultado == null && operacaoAux.ConjuntoA != null && operacaoAux.ConjuntoB != null)
            {
                operacaoAux.Resultado = RealizarOperacao(operacaoAux);
            }
            // A lone operand such as "(5)" never forms a pair, so that set's own entities and
            // links are shown unchanged.
            if (operacaoAux.Resultado != null)
            {
                CarregarResultadosDaOperacao(operacaoAux.Resultado.Entidades, operacaoAux.Resultado.Ligacoes);
            }
            else
            {
                if (operacaoAux.ConjuntoA != null)
                    CarregarResultadosDaOperacao(operacaoAux.ConjuntoA.Entidades, operacaoAux.ConjuntoA.Ligacoes);
            }
        }
        /// <summary>
        /// Maps the operator symbol to a set function: + union, = intersection, - difference, !
        /// symmetric difference. Any other symbol returns the empty set created first.
        /// </summary>
        private Conjunto RealizarOperacao(Operacao operacao)
        {
            try
            {
                var conjuntoRetorno = new Conjunto();
                switch (operacao.Operador)
                {
                    case "+":
                        conjuntoRetorno = Uniao(operacao.ConjuntoA, operacao.ConjuntoB);
                        break;
                    case "=":
                        conjuntoRetorno = Intersecao(operacao.ConjuntoA, operacao.ConjuntoB);
                        break;
                    case "-":
                        conjuntoRetorno = Distinto(operacao.ConjuntoA, operacao.ConjuntoB);
                        break;
                    case "!":
                        conjuntoRetorno = SomaDistinto(operacao.ConjuntoA, operacao.ConjuntoB);
                        break;
                }
                return conjuntoRetorno;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Metodo utilizado para fazer a operação de Uniao entre dois conjuntos desde que as entidades ou ligações estejam checadas
        /// </summary>
        /// <param name="conjA"></param>
        /// <param name="conjB"></param>
        /// <returns></returns>
        private Conjunto Uniao(Conjunto conjA,Conjunto conjB)
        {
            // Joins both sides and keeps the first item for each IdBanco, so A's copy wins. For
            // example, A {1,2} and B {2,3} give 1, 2, 3, with 2 taken from A. An unchecked
            // category contributes nothing, even if both sets hold items of it.
            var conjuntoRetorno = new Conjunto();
            List<int> entidadesAdicionadas = new List<int>();
            List<int> ligacoesAdicionadas = new List<int>();

            var entidades = new List<Entidade>();
            var ligacoes = new List<Ligacao>();

            entidades.AddRange(conjA.Entidades);
            entidades.AddRange(conjB.Entidades);

            ligacoes.AddRange(conjA.Ligacoes);
            ligacoes.AddRange(conjB.Ligacoes);

            foreach (var entidade in entidades)
            {
                // The checkbox is read inside the loop, so with entities unchecked the loop runs
                // but adds nothing.
                if (cbEntidade.IsChecked == true)
                    if (!entidadesAdicionadas.Contains(entidade.IdBanco))
                    {
                        entidadesAdicionadas.Add(entidade.IdBanco);
                        conjuntoRetorno.Entidades.Add(entidade);
                    }
            }
            
            foreach (var ligacao in ligacoes)
            {
                if (cbLigacao.IsChecked == true)
                    if (!ligacoesAdicionadas.Contains(ligacao.IdBanco))
                    {
                        ligacoesAdicionadas.Add(ligacao.IdBanco);
                        conjuntoRetorno.Ligacoes.Add(ligacao);
                    }
            }
            
            return conjuntoRetorno;
        }

        /// <summary>
        /// Metodo utilizado para fazer a operação de instereção entre dois conjuntos desde que as entidades ou ligações estejam checadas
        /// </summary>
        /// <param name="conjA"></param>
        /// <param name="conjB"></param>
        /// <returns></returns>
        private Conjunto Intersecao(Conjunto conjA,Conjunto conjB)
        {
            // Intersect yields distinct IdBanco values in A's order. Each result item is A's
            // object with that ID. For example, A {1,2,3} and B {3,2} give 2, 3.
            var conjuntoRetorno = new Conjunto();

            if (cbEntidade.IsChecked == true)
                foreach (var id in conjA.Entidades.Select(ent => ent.IdBanco).Intersect(conjB.Entidades.Select(ent_ => ent_.IdBanco)).ToList())
                {
                    conjuntoRetorno.Entidades.Add(conjA.Entidades.FirstOrDefault(x => x.IdBanco == id));
                }
            if (cbLigacao.IsChecked == true)
                foreach (var id in conjA.Ligacoes.Select(lig => lig.IdBanco).Intersect(conjB.Ligacoes.Select(lig_ => lig_.IdBanco)).ToList())
                {
                    conjuntoRetorno.Ligacoes.Add(conjA.Ligacoes.FirstOrDefault(x => x.IdBanco == id));
                }

            return conjuntoRetorno;
        }

        /// <summary>
        /// Metodo utilizado para fazer a operação de Diferença entre dois conjuntos desde que as entidades ou ligações estejam checadas
        /// </summary>
        /// <param name="conjA"></param>
        /// <param name="conjB"></param>
        /// <returns></returns>
        private Conjunto Distinto(Conjunto conjA,Conjunto conjB)
        {
            // Except yields the distinct IDs of A that are absent from B, and the items come from
            // A. For example, A {1,2,2,3} and B {2} give 1, 3.
            var conjuntoRetorno = new Conjunto();
            if (cbEntidade.IsChecked == true)
                foreach (var id in conjA.Entidades.Select(ent => ent.IdBanco).Except(conjB.Entidades.Select(ent_ => ent_.IdBanco)).ToList())
                {
                    conjuntoRetorno.Entidades.Add(conjA.Entidades.FirstOrDefault(x => x.IdBanco == id));
                }
            if (cbLigacao.IsChecked == true)
                foreach (var id in conjA.Ligacoes.Select(lig => lig.IdBanco).Except(conjB.Ligacoes.Select(lig_ => lig_.IdBanco)).ToList())
                {
                    conjuntoRetorno.Ligacoes.Add(conjA.Ligacoes.FirstOrDefault(x => x.IdBanco == id));
                }

            return conjuntoRetorno;
        }

        /// <summary>
        /// Metodo utilizado para fazer a operação de SomaDistinto entre dois conjuntos desde que as entidades ou ligações estejam checadas
        /// </summary>
        /// <param name="conjA"></param>
        /// <param name="conjB"></param>
        /// <returns></returns>
        private Conjunto SomaDistinto(Conjunto conjA,Conjunto conjB)
        {
            // Symmetric difference: IDs only in A, then IDs only in B. For example, A {1,2,3} and
            // B {3,4} give 1, 2 (from A) and 4 (from B).
            var conjuntoRetorno = new Conjunto();

            if (cbEntidade.IsChecked == true)
            {
                var entidades = conjA.Entidades.Select(ent => ent.IdBanco).Except(conjB.Entidades.Select(ent_ => ent_.IdBanco)).ToList();
                entidades.AddRange(conjB.Entidades.Select(ent => ent.IdBanco).Except(conjA.Entidades.Select(ent_ => ent_.IdBanco)).ToList());

                // Each ID here belongs to exactly one side, so only one of the two lookups below
                // adds an item.
                foreach (var id in entidades)
                {
                    if (conjA.Entidades.Count > 0)
                        if (conjA.Entidades.FirstOrDefault(x => x.IdBanco == id) != null)
                            conjuntoRetorno.Entidades.Add(conjA.Entidades.FirstOrDefault(x => x.IdBanco == id));

                    if (conjB.Entidades.Count > 0)
                        if (conjB.Entidades.FirstOrDefault(x => x.IdBanco == id) != null)
                            conjuntoRetorno.Entidades.Add(conjB.Entidades.FirstOrDefault(x => x.IdBanco == id));
                }
            }
            if (cbLigacao.IsChecked == true)
            {
                var ligacoes = conjA.Ligacoes.Select(lig => lig.IdBanco).Except(conjB.Ligacoes.Select(lig_ => lig_.IdBanco)).ToList();
                ligacoes.AddRange(conjB.Ligacoes.Select(lig => lig.IdBanco).Except(conjA.Ligacoes.Select(lig_ => lig_.IdBanco)).ToList());

                foreach (var id in ligacoes)
                {
                    if (conjA.Ligacoes.FirstOrDefault(x => x.IdBanco == id) != null)
                        conjuntoRetorno.Ligacoes.Add(conjA.Ligacoes.FirstOrDefault(x => x.IdBanco == id));
                    if (conjB.Ligacoes.FirstOrDefault(x => x.IdBanco == id) != null)
                        conjuntoRetorno.Ligacoes.Add(conjB.Ligacoes.FirstOrDefault(x => x.IdBanco == id));
                }
            }
            return conjuntoRetorno;
        }
        #endregion

        /// <summary>
        /// Adds a set node to the private root in name order. It compares against each top-level
        /// header and inserts before the first one that sorts after the name, or appends when it
        /// reaches the end. For example, with "Alfa" and "Gama" present, "Beta" goes to position 1.
        /// </summary>
        private void RecarregarTreeView(Conjunto conjunto)
        {
            TreeViewItem tviConjuntoCaso = new TreeViewItem();
            {
                tviConjuntoCaso.Header = new UCTreeviewItemHeader(conjunto.Nome, "Conjuntos_Cor");
                tviConjuntoCaso.Padding = new Thickness(2);
                tviConjuntoCaso.Tag = tviConjuntoCaso;
                tviConjuntoCaso.MouseMove += TreeViewItemConjuntoOnMouseMove;
                tviConjuntoCaso.MouseEnter += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseEnter(tvConjuntos);
                tviConjuntoCaso.MouseLeave += (sender, mouseEventArgs) => TreeViewItemConjuntoOnMouseLeave(tvConjuntos);
                tviConjuntoCaso.Name = "Conjunto";
            }
            Int32 contador = 0;
            foreach (TreeViewItem item in tviMeusConjuntos.Items)
            {
                // Top-level children can be folders or sets. Both carry an UCTreeviewItemHeader,
                // whose text is compared.
                string pasta = ((UCTreeviewItemHeader)item.Header).txtHeader.Text;
                // String.Compare is culture-sensitive, so the order follows the current culture's
                // rules, not ordinal codes.
                if (String.Compare(conjunto.Nome, pasta) < 0)
                {
                    tviMeusConjuntos.Items.Insert(contador, tviConjuntoCaso);
                    break;
                }
                else
                {
                    contador = contador + 1;
                    if (contador == (tviMeusConjuntos.Items.Count))
                    {
                        tviMeusConjuntos.Items.Add(tviConjuntoCaso);
                        break;
                    }
                }
            }
            // Selecting the new node also raises the tree's selection change handlers.
            tviConjuntoCaso.IsSelected = true;
        }

        #region Eventos

        /// <summary>
        /// Sends only the selected result rows to SaidaDeDados, split into entities and links.
        /// Without a selection nothing opens.
        /// </summary>
        private void EnviarParaSaidaDeDados()
        {
            try
            {
                if (dtDados.SelectedItems != null && dtDados.SelectedItems.Count > 0)
                {
                    List<Entidade> entidades = new List<Entidade>();
                    List<Ligacao> ligacoes = new List<Ligacao>();
                    foreach (Objeto item in dtDados.SelectedItems)
                    {
                        if (item is Entidade)
                        {
                            entidades.Add(item as Entidade);
                        }
                        else if (item is Ligacao)
                        {
                            ligacoes.Add(item as Ligacao);
                        }
                    }
                    // The modal window is owned by this one and blocks it until closed.
                    Window saida = new SaidaDeDados(entidades, ligacoes, Ferramenta.Conjuntos) { Owner = this };
                    saida.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Saves result rows as a new set. The user picks a name, folder and flags in
        /// ExploradorCaseboard, then ConjuntoBO stores the set and the tree is rebuilt from the
        /// database.
        /// </summary>
        private void btnCriarNovoConjuntoApartirDeSelecao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (dtDados.ItemsSource != null)
                {
                    // The login check comes before any dialog. When it fails the command ends
                    // silently.
                    if (!App.VerificaSeUsuarioEstaLogado())
                        return;
                    ExploradorCaseboard bt = new ExploradorCaseboard(Ferramenta.Conjuntos, true, false)
                    {
                        TituloJanela = Lang.Label("Novo_Conjunto"),
                        Owner = this
                    };
                    if (bt.ShowDialog() == true)
                    {
                        Conjunto conjunto = new Conjunto();
                        List<Entidade> entidades = new List<Entidade>();
                        List<Ligacao> ligacoes = new List<Ligacao>();

                        conjunto.DataCriacao = DateTime.Now;
                        conjunto.Nome = bt.NomeArquivo;
                        conjunto.PastaUsuarioID = bt.IDPastaSelecionada;
                        conjunto.Publico = bt.Publico;
                        conjunto.Editavel = bt.Editavel;
                        // With no rows selected, the whole result is selected and saved.
                        if (dtDados.SelectedItems.Count == 0)
                            dtDados.SelectAll();
                        foreach (var item in dtDados.SelectedItems)
                        {
                            if (item is Entidade)
                            {
                                entidades.Add(item as Entidade);
                            }
                            else if (item is Ligacao)
                            {
                                ligacoes.Add(item as Ligacao);
                            }
                        }
                        // The set's own entity and link lists are assigned after Inserir, from the
                        // same rows that were stored.
                        ConjuntoBO.Inserir(App.Modelo, conjunto, entidades, ligacoes, App.UsuarioLogado, Ferramenta.Conjuntos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                        listaConjuntos.Add(conjunto);
                        conjunto.Entidades = new List<Entidade>(entidades);
                        conjunto.Ligacoes = new List<Ligacao>(ligacoes);
                    }
                    // The tree is rebuilt even when the dialog was cancelled. This also replaces
                    // listaConjuntos with fresh data from the database.
                    CarregarEstruturaDePastas();
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_resultado_de_operacao_encontrado"), MessageBoxImagem.Erro);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Appends result rows to the set selected in the tree. Sets owned by other users are
        /// refused, rows already present by IdBanco are skipped, and the set's contents are
        /// reloaded from the database afterwards.
        /// </summary>
        private void btnAdicionarExistente_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (conjuntoSelecionado != null)
                {
                    // Membership is tested by reference. Both lists come from the same load in
                    // CarregarEstruturaDePastas, so a public set selected in the tree is found.
                    if (listaConjuntosPublicos.Contains(conjuntoSelecionado))
                    {
                        CbMessageBox.Show(Lang.Message("Nao_e_possivel_inserir_dados_nos_conjuntos_publicos"), MessageBoxImagem.Erro);
                        return;
                    }
                    if (dtDados.ItemsSource != null)
                    {
                        if (CbMessageBox.Show(Lang.Message("Realmente_deseja_salvar_os_dados_no_conjunto_p0", conjuntoSelecionado.Nome),
                                    Lang.Label("Caseboard"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Aviso) == MessageBoxResult.Yes)
                        {
                            // A null or an empty selection both fall back to every result row.
                            if (dtDados.SelectedItems == null)
                                dtDados.SelectAll();
                            if (dtDados.SelectedItems.Count == 0)
                                dtDados.SelectAll();
                            var resultEntidades = dtDados.SelectedItems.OfType<Entidade>();
                            var resultLigacoes = dtDados.SelectedItems.OfType<Ligacao>();
                            List<Entidade> listaEntidades = new List<Entidade>();
                            List<Ligacao> listaLigacoes = new List<Ligacao>();
                            // Only rows whose IdBanco is not yet in the set are sent. For example,
                            // if the set holds entity 10 and rows 10 and 11 are selected, only 11
                            // is inserted.
                            foreach (var entidade in resultEntidades)
                            {
                                if (!conjuntoSelecionado.Entidades.Any(x => x.IdBanco == entidade.IdBanco))
                                    listaEntidades.Add(entidade);
                            }
                            foreach (var ligacao in resultLigacoes)
                            {
                                if (!conjuntoSelecionado.Ligacoes.Any(x => x.IdBanco == ligacao.IdBanco))
                                    listaLigacoes.Add(ligacao);
                            }

                            ConjuntoBO.Inserir(App.Modelo, conjuntoSelecionado, listaEntidades, listaLigacoes, App.UsuarioLogado, Ferramenta.Conjuntos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                            // The reload makes the in-memory set match what was stored, so later
                            // operations use the new contents.
                            conjuntoSelecionado.Entidades = ConjuntoBO.GetEntidadesConjunto(App.Modelo, conjuntoSelecionado, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                            conjuntoSelecionado.Ligacoes = ConjuntoBO.GetLigacoesConjunto(App.Modelo, conjuntoSelecionado, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                            CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
                        }
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Nenhum_resultado_de_operacao_encontrado"), MessageBoxImagem.Erro);
                    }
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Por_favor_selecione_um_conjunto"), MessageBoxImagem.Aviso);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Writes the union expression for all working sets, then runs the same validation and
        /// evaluation as the Execute button.
        /// </summary>
        private void btnUniao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                InsereCodigoNoCampoTextolUniao();
                btnExecutar_Click(null,null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnIntersecao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                InsereCodigoNoCampoTextoIntersecao();
                btnExecutar_Click(null, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnDistinto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                InsereCodigoNoCampoTextoDistinto();
                btnExecutar_Click(null, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnSomaDistinto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                InsereCodigoNoCampoTextoSomaDistinto();
                btnExecutar_Click(null, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens CompararConjuntos for the sets highlighted in the tree. At least two items must be
        /// highlighted.
        /// </summary>
        private void btnCompararConjuntos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ItensSelecionados.Count > 1)
                {
                    List<Conjunto> conjuntosSelecionados = new List<Conjunto>();
                    // Folders count toward the two-item check but are left out here, because only
                    // Conjunto tags are passed on.
                    foreach (TreeViewItem item in ItensSelecionados)
                    {
                        if (item.Tag is Conjunto)
                        {
                            conjuntosSelecionados.Add(item.Tag as Conjunto);
                        }
                    }
                    // The comparison window gets this window's Owner, not this window, as its
                    // owner.
                    Window comparacao = new CompararConjuntos(conjuntosSelecionados) { Owner = this.Owner };
                    comparacao.ShowDialog();
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Selecione_dois_conjuntos_ou_mais"), MessageBoxImagem.Aviso);
                }

            }
            catch (Exception)
            {
                // Exceptions are rethrown unchanged, so no message box is shown for errors in this
                // handler.
                throw;
            }
        }

        /// <summary>
        /// The four send handlers are identical and all open SaidaDeDados with the selected rows.
        /// </summary>
        private void btnEnviarParaAnalise_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EnviarParaSaidaDeDados();
        }

        private void btnEnviarParaGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EnviarParaSaidaDeDados();
        }

        private void btnEnviarParaMapa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EnviarParaSaidaDeDados();
        }

        private void btnEnviarParaPadroesTemporais_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EnviarParaSaidaDeDados();
        }

        #endregion

        /// <summary>
        /// The ribbon is built here and not in the constructor, so the distinct buttons used by
        /// RecarregarInformacoes exist only from this point on. Then the tree is loaded and the set
        /// grid is bound to the empty working list.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PreencherAbasERibbons();
            UCRibbonAreaAbas ribbon = new UCRibbonAreaAbas(abas) { CorJanela = CorJanela, ImagemIcone = Application.Current.Resources[this.IconeJanela] as ImageSource, ImagemBackground = Application.Current.Resources[Topo] as ImageSource };
            borderTopo.Child = ribbon;

            CarregarEstruturaDePastas();
            tviMeusConjuntos.IsSelected = true;
            dgInformacaoConjunto.ItemsSource = null;
            dgInformacaoConjunto.ItemsSource = ConjuntosTemp;

            // The counts come from the lists just reloaded. The include and exclude buttons stay
            // disabled when the user can see no set at all.
            if (listaConjuntos.Count > 0 || listaConjuntosPublicos.Count > 0)
            {
                btnIncluirFiltro.IsEnabled = true;
                btnExcluirFiltro.IsEnabled = true;
            }
        }

        private void tbContarValor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marks typed text as handled, which blocks it, when its first character is outside
            // the listed set: digits, the four operators and parentheses.
            Regex regex = new Regex("^[^0-9-=+()!]+");//Caseboard8.1 traz a exclamacao
            e.Handled = regex.IsMatch(e.Text);
        }

        private void tbContarValor_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Spaces are blocked in the key handler, so IDs and symbols stay adjacent for the pair
            // checks and the tokenizer.
            if (e.Key == System.Windows.Input.Key.Space)
                e.Handled = true;
        }

        /// <summary>
        /// The cursor is changed on the whole tree, not on the item, and is reset when the pointer
        /// leaves an item.
        /// </summary>
        private void TreeViewItemConjuntoOnMouseLeave(TreeView panel)
        {
            panel.Cursor = Cursors.Arrow;
        }

        private void TreeViewItemConjuntoOnMouseEnter(TreeView panel)
        {
            panel.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Starts a drag whenever the pointer moves with the left button held. The payload is the
        /// TreeViewItem itself, which grdPrincipal_Drop reads back by type. Exceptions during the
        /// drag are ignored.
        /// </summary>
        private void TreeViewItemConjuntoOnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    TreeViewItem? tvItem = sender as TreeViewItem;
                    System.Windows.DragDrop.DoDragDrop(tvItem, tvItem, DragDropEffects.Move);
                }
            }
            catch { }
        }

        /// <summary>
        /// Accepts nodes dragged from the tree. A folder adds all of its new, non-empty sets
        /// through GetConjuntosPastaDrop. A set is checked for duplicates and emptiness with
        /// specific messages. After any addition the old result is cleared, because it belonged to
        /// the previous working list.
        /// </summary>
        private void grdPrincipal_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Only TreeViewItem payloads are handled. Other dropped data gives null, and
                // nothing happens.
                TreeViewItem itemArrastado = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;
                if (itemArrastado != null)
                {
                    if (itemArrastado.Name == "Pasta")
                    {
                        // A code of 0 from the last visited set is reported as every set already
                        // being in the list.
                        if (GetConjuntosPastaDrop(itemArrastado) == 0)
                        {
                            CbMessageBox.Show(Lang.Message("Todos_os_conjuntos_desta_pasta_ja_foram_inseridos"), MessageBoxImagem.Aviso);
                            return;
                        }
                        RecarregarInformacoes();
                        dtDados.ItemsSource = null;
                        gdDados.Header = Lang.Label("Resultado");
                    }
                    else
                    {
                        // Same checks as GetConjuntoDrop, duplicate ID then empty contents, but
                        // each refusal shows its own message.
                        var conjuntoExiste = ConjuntosTemp?.FirstOrDefault(x => x.ID == ((Conjunto)itemArrastado.Tag).ID);
                        Conjunto conjuntoSelecionado = new Conjunto();
                        conjuntoSelecionado = itemArrastado.Tag as Conjunto;
                        if (conjuntoExiste != null)
                        {
                            CbMessageBox.Show(Lang.Message("Este_conjunto_ja_foi_inserido"), MessageBoxImagem.Erro);
                            return;
                        }
                        else if (conjuntoSelecionado.Entidades.Count == 0 && conjuntoSelecionado.Ligacoes.Count == 0)
                        {
                            CbMessageBox.Show(Lang.Message("Este_conjunto_esta_vazio"), MessageBoxImagem.Erro);
                            return;
                        }
                        else
                        {
                            ConjuntosTemp.Add(conjuntoSelecionado);
                            RecarregarInformacoes();
                            dtDados.ItemsSource = null;
                            gdDados.Header = Lang.Label("Resultado");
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
        /// Adds the set selected in the tree to the working list. The expression text is cleared
        /// because it may refer to the old list.
        /// </summary>
        private void btnIncluirFiltro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvConjuntos.SelectedItem != null && ((TreeViewItem)tvConjuntos.SelectedItem).Tag is Conjunto)
                {
                    // The duplicate test uses the conjuntoSelecionado field, which
                    // tvConjuntos_SelectedItemChanged keeps equal to the selected node's set.
                    var conjVerifica = ConjuntosTemp?.FirstOrDefault(x => x.ID == conjuntoSelecionado.ID);
                    if (conjVerifica != null)
                    {
                        CbMessageBox.Show(Lang.Message("Este_conjunto_ja_foi_inserido"), MessageBoxImagem.Aviso);
                        return;
                    }
                    ConjuntosTemp.Add((Conjunto)((TreeViewItem)tvConjuntos.SelectedItem).Tag);
                    RecarregarInformacoes();
                    dtDados.ItemsSource = null;
                    gdDados.Header = Lang.Label("Resultado");
                    txtOperacaoManual.Text = "";
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Por_favor_selecione_um_conjunto"), MessageBoxImagem.Informacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Removes the sets selected in dgInformacaoConjunto from the working list, matching by ID.
        /// The selection is copied first, because removing from the bound list changes the grid's
        /// selection.
        /// </summary>
        private void btnExcluirFiltro_Click(object sender, RoutedEventArgs e)
        {
            if (dgInformacaoConjunto.SelectedItems.Count > 0)
            {
                List<Conjunto> itensSelecionados = new List<Conjunto>();
                foreach (var item in dgInformacaoConjunto.SelectedItems)
                {
                    itensSelecionados.Add(item as Conjunto);
                }
                foreach (var item in itensSelecionados)
                {
                    for (int i = 0; i < ConjuntosTemp.Count; i++)
                    {
                        if (ConjuntosTemp[i].ID == item.ID)
                        {
                            ConjuntosTemp.RemoveAt(i);
                            // Any removal clears the expression, since it may name a removed ID.
                            txtOperacaoManual.Text = "";
                        }
                    }
                }
                RecarregarInformacoes();
                dtDados.ItemsSource = null;
                gdDados.Header = Lang.Label("Resultado");
            }
        }

        /// <summary>
        /// Folder nodes reset the selected set to null. Set nodes make their Conjunto the target
        /// for appending and including.
        /// </summary>
        private void tvConjuntos_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (tvConjuntos.SelectedItem == null)
                    return;
                if (((TreeViewItem)tvConjuntos.SelectedItem).Name == "Pasta")
                {
                    conjuntoSelecionado = null;
                }
                else if (((TreeViewItem)tvConjuntos.SelectedItem).Tag is Conjunto)
                {
                    conjuntoSelecionado = (Conjunto)((TreeViewItem)tvConjuntos.SelectedItem).Tag;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Conjuntos_Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void MenuContextoRemover_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The context menu reuses the exclude button logic. The null arguments are never
                // read there.
                btnExcluirFiltro_Click(null, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void MenuContextoSelecionar_Click(object sender, RoutedEventArgs e)
        {
            this.dtDados.SelectAll();
        }

        private void MenuContextoSelecionarConjuntos_Click(object sender, RoutedEventArgs e)
        {
            dgInformacaoConjunto.SelectAll();
        }

        /// <summary>
        /// Runs on every change of the grouping columns and gives every description, old and new, a
        /// new GroupObjetoConverter.
        /// </summary>
        private void GroupColumnDescriptions_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (sender is GroupColumnDescriptions gColumnDesc)
            {
                foreach (GroupColumnDescription colDesc in gColumnDesc)
                {
                    colDesc.Converter = new GroupObjetoConverter();
                }
            }
        }

        /// <summary>
        /// Runs the typed expression. Empty text returns silently. The checks run in order: set
        /// count, syntax, then IDs. ValidarIdConjunto must come last, because it fills the token
        /// list that OperacaoConjuntos reads.
        /// </summary>
        private void btnExecutar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtOperacaoManual.Text == "")
                    return;

                if (ValidarQuantidadeConjuntosInseridos())

                    if (ValidarOperacaoDigitada())

                        if (ValidarIdConjunto())
                        {
                            OperacaoConjuntos();
                        }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #region Classes Auxiliares

        /// <summary>
        /// One pending binary operation: left operand, operator symbol, right operand and result.
        /// The same type serves as the stack frame saved at each '('.
        /// </summary>
        public class Operacao
        {
            public Conjunto ConjuntoA { get; set; }
            public Conjunto ConjuntoB { get; set; }
            public string Operador { get; set; }
            public Conjunto Resultado { get; set; }
        }

        private enum TipoOperacao
        {
            Uniao,
            Intersecao,
            Diferenca,
            SomaDiferenca
        }

        /// <summary>
        /// Controlador de seleção do grid de resultados, com seleção das linhas de um grupo
        /// </summary>
        public class GridSelectionControllerExt : GridSelectionController
        {
            /// <summary>
            /// The grid is kept so CheckGroup can map group and record positions to row indexes.
            /// </summary>
            SfDataGrid datagrid;
            public GridSelectionControllerExt(SfDataGrid dataGrid) : base(dataGrid)
            {
                datagrid = dataGrid;
            }

            /// <summary>
            /// Método invocado após criar as operações do ponteiro.
            /// </summary>
            /// <param name="args">Argumentos do evento.</param>
            /// <param name="rowColumnIndex">índice para mapear a linha e coluna de um determinado registro.</param>
            public override void HandlePointerOperations(GridPointerEventArgs args, Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex rowColumnIndex)
            {
                // Pointer handling is left to the base controller unchanged.
                base.HandlePointerOperations(args, rowColumnIndex);
            }

            /// <summary>
            /// Selects the rows of an expanded group. For a group without subgroups it selects from
            /// the group's header row to its last record. For nested groups it first handles each
            /// child, then selects from the parent header to that child's header. Collapsed groups
            /// and null are ignored.
            /// </summary>
            void CheckGroup(Group group)
            {
                if (group != null)
                {
                    if (group.Groups == null && group.IsExpanded)
                    {
                        // Positions in DisplayElements are converted to grid row indexes, which
                        // also count header rows, before being passed to SelectRows.
                        var rowIndex = datagrid.View.TopLevelGroup.DisplayElements.IndexOf(group);
                        var rIndex = Syncfusion.UI.Xaml.Grid.GridIndexResolver.ResolveToRowIndex(datagrid, rowIndex);

                        var lastItemIndex = 0;
                        // After the loop, lastItemIndex holds the position of the group's last
                        // record, the end of the range.
                        foreach (var item in group.Records)
                        {
                            lastItemIndex = datagrid.View.TopLevelGroup.DisplayElements.IndexOf(item);
                        }
                        var lIndex = Syncfusion.UI.Xaml.Grid.GridIndexResolver.ResolveToRowIndex(datagrid, lastItemIndex);


                        datagrid.SelectionController.SelectRows(rIndex, lIndex);
                    }
                    else if (group.IsExpanded)
                    {
                        // The range from the parent header to each child header is selected again
                        // after that child's own rows are handled.
                        foreach (var item in group.Groups)
                        {
                            CheckGroup(item);

                            var rowIndex = datagrid.View.TopLevelGroup.DisplayElements.IndexOf(group);
                            var rIndex = Syncfusion.UI.Xaml.Grid.GridIndexResolver.ResolveToRowIndex(datagrid, rowIndex);

                            var lastItemIndex = datagrid.View.TopLevelGroup.DisplayElements.IndexOf(item);
                            var lIndex = Syncfusion.UI.Xaml.Grid.GridIndexResolver.ResolveToRowIndex(datagrid, lastItemIndex);

                            datagrid.SelectionController.SelectRows(rIndex, lIndex);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
