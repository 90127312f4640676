using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ProgressBar;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class Conjuntos : ChromelessWindow
    {

        #region Atributos


        /// <summary>
        /// The commands are static, so every Conjuntos window shares the same instances. Each
        /// window attaches its own handlers in CarregarEventosRoteados, and PreencherAbasERibbons
        /// ties the ribbon buttons to them. btnPublicoEditavel, btnPublicoNaoEditavel and
        /// btnPrivado differ only in the two flags they pass to EditarAcessibilidade.
        /// </summary>
        public static RoutedCommand btnCriarNovoConjunto = new RoutedCommand();
        public static RoutedCommand btnCriarNovoConjuntoApartirDeSelecao = new RoutedCommand();
        public static RoutedCommand btnDuplicar = new RoutedCommand();
        public static RoutedCommand btnRenomear = new RoutedCommand();
        public static RoutedCommand btnPublicoEditavel = new RoutedCommand();
        public static RoutedCommand btnPublicoNaoEditavel = new RoutedCommand();
        public static RoutedCommand btnPrivado = new RoutedCommand();
        public static RoutedCommand btnExcluirConjunto = new RoutedCommand();
        public static RoutedCommand btnRemoverDadosSelecionados = new RoutedCommand();
        public static RoutedCommand btnRemoverDadosTudo = new RoutedCommand();
        public static RoutedCommand btnExcluirDadosSelecionados = new RoutedCommand();
        public static RoutedCommand btnExcluirDadosTudo = new RoutedCommand();
        public static RoutedCommand btnEnviarParaAnalise = new RoutedCommand();
        public static RoutedCommand btnEnviarParaGrafico = new RoutedCommand();
        public static RoutedCommand btnEnviarParaMapa = new RoutedCommand();
        public static RoutedCommand btnEnviarParaPadroesTemporais = new RoutedCommand();
        public static RoutedCommand btnGerenciarOperacao = new RoutedCommand();
        public static RoutedCommand btnCheckinBancoTemporario = new RoutedCommand();

        /// <summary>
        /// Ribbon tabs filled by PreencherAbasERibbons and handed to UCRibbonAreaAbas in
        /// ChromelessWindow_Loaded; items are only ever appended to it.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Written only by ManterConjuntoSelecionado, which copies conjuntoSelecionado's lists here
        /// before rebinding the grid; the tree selection handler builds the grid without touching
        /// it.
        /// </summary>
        public List<Entidade> listaEntidade { get; set; } = new List<Entidade>();

        public List<Ligacao> listaLigacao { get; set; } = new List<Ligacao>();

        /// <summary>
        /// Backing collection bound to dtDados.ItemsSource. Each load creates a new instance
        /// instead of editing this one, so anything holding an earlier reference keeps the old
        /// rows. The send-to handlers read dtDados.ItemsSource, not this field.
        /// </summary>
        private ObservableCollection<Objeto> _objetos;

        /// <summary>
        /// Forwards straight to Window.Title, so setting it in the constructor changes the caption
        /// at once.
        /// </summary>
        public string TituloJanela { get => Title; set => Title = value; }

        /// <summary>
        /// IconeJanela and Topo hold resource keys, not images. ChromelessWindow_Loaded looks them
        /// up in Application.Current.Resources, and a missing key gives a null image through the as
        /// cast.
        /// </summary>
        public string IconeJanela { get; set; }

        public string Topo { get; set; }

        /// <summary>
        /// Brush read from the CorConjuntos resource in the constructor; it colors the window, the
        /// status bar and, once loaded, the ribbon.
        /// </summary>
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed from CorJanela on every read; nothing is cached.
        /// </summary>
        public Brush _corJanelaEscura => _solrezo.UTILS.ImagemHelper.EscurecerCor(CorJanela);

        /// <summary>
        /// Cache of every set the user can see, loaded without its entities and links; a set's
        /// lists are filled when it is selected in the tree. CarregarTreeViewPastasComRaiz replaces
        /// the cache, RecarregarTreeView appends new sets, and set deletion removes from it. The
        /// data-deletion helpers scan it to drop deleted items from other sets.
        /// </summary>
        private List<Conjunto> listaConjuntos = new List<Conjunto>();

        /// <summary>
        /// Scratch buffer for building the grid collection: it is filled with entities first and
        /// links second, then copied into a new ObservableCollection.
        /// </summary>
        List<_solrezo.Caseboard.Entities.Objeto> _objetosTemp = new List<_solrezo.Caseboard.Entities.Objeto>();

        /// <summary>
        /// Public sets whose creator is not the logged user, filtered from listaConjuntos. This
        /// list feeds the public root of the tree and OperacoesConjuntos.
        /// </summary>
        private List<Conjunto> listaConjuntosPublicos = new List<Conjunto>();

        /// <summary>
        /// Exposes the same collection as _objetos; replacing it through the setter does not rebind
        /// dtDados.
        /// </summary>
        public ObservableCollection<Objeto> Objetos
        {
            get { return _objetos; }
            set { _objetos = value; }
        }

        private ObservableCollection<object> _objetosSelecionados;


        public ObservableCollection<object> ObjetosSelecionados
        {
            get { return _objetosSelecionados; }
            set { _objetosSelecionados = value; }
        }
        /// <summary>
        /// Window that opened this one, or null. The send-to handlers test its type: a matching
        /// tool window receives the data directly, and this window closes with DialogResult true.
        /// </summary>
        private object JanelaChamadora { get; set; }
        /// <summary>
        /// Last set item whose Selected event fired while the tree's selection was a set; selecting
        /// a folder leaves it unchanged. Rename, duplicate and create use its Parent to find
        /// sibling names. Several handlers set IsSelected false and then true on it to force a grid
        /// reload.
        /// </summary>
        TreeViewItem treeViewItemSelecionada;
        /// <summary>
        /// The set the handlers work on. ValidarSelecionado and tvConjuntos_SelectedItemChanged
        /// assign it from the selected tree item's Tag, so at that moment it is the same instance
        /// as the one cached in listaConjuntos, and changing its fields changes the cached set too.
        /// </summary>
        Conjunto conjuntoSelecionado;
        /// <summary>
        /// Set ID passed to the constructor; CriarPastasPrivadas marks the tree item of the set
        /// with this ID as selected while it builds the private folders.
        /// </summary>
        private int IdConjuntoAoAbrir = -1;
        /// <summary>
        /// Looks up the creator of a set by user ID before a duplicate, a delete or a data change.
        /// GetUsuario can return null, which the duplicate handler replaces with the logged user.
        /// </summary>
        private RegistroServidorLicencaHelper registro = new RegistroServidorLicencaHelper();
        private List<PastaUsuario> pastasUsuarioLogado;

        #endregion Atributos

        #region Construtores

        /// <summary>
        /// idConjunto is kept for CriarPastasPrivadas to preselect that set. A null janelaChamadora
        /// makes every send-to command open a new tool window. InitializeComponent must run first
        /// because dtDados, sbStatusBar and the command targets come from the XAML. The tree and
        /// ribbon are built later, in ChromelessWindow_Loaded.
        /// </summary>
        public Conjuntos(int idConjunto = -1, object janelaChamadora = null)
        {
            InitializeComponent();
            CarregarEventosRoteados();
            JanelaChamadora = janelaChamadora;
            // Installs the custom selection controller before any data is bound, so the grid uses
            // it from the first selection on.
            dtDados.SelectionController = new GridSelectionControllerExt(dtDados);
            // Each grouping change in the grid reassigns GroupObjetoConverter to every group
            // description (see GroupColumnDescriptions_CollectionChanged).
            dtDados.GroupColumnDescriptions.CollectionChanged += GroupColumnDescriptions_CollectionChanged;

            pastasUsuarioLogado = PastaUsuarioBO.GetPastasUsuario(App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            IdConjuntoAoAbrir = idConjunto;
            TituloJanela = Lang.Label("Conjuntos");
            IconeJanela = "Conjuntos";
            Topo = "Topo_Conjuntos";
            // The as cast yields null if the resource is missing or is not a SolidColorBrush.
            CorJanela = Application.Current.Resources["CorConjuntos"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        /// <summary>
        /// Binds each shared static command to this window's handler. Only Executed handlers are
        /// given, so WPF treats every command as executable here; the handlers run their own checks
        /// for selection, ownership, login and license. F2 is added as a shortcut for rename.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnCriarNovoConjunto, btnCriarNovoConjunto_Executed));
            CommandBindings.Add(new CommandBinding(btnCriarNovoConjuntoApartirDeSelecao, btnCriarNovoConjuntoApartirDeSelecao_Executed));
            CommandBindings.Add(new CommandBinding(btnDuplicar, btnDuplicarConjunto_Executed));
            CommandBindings.Add(new CommandBinding(btnRenomear, btnRenomearConjunto_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluirConjunto, btnExcluirConjunto_Executed));
            CommandBindings.Add(new CommandBinding(btnRemoverDadosSelecionados, btnRemoverDadosSelecionados_Executed));
            CommandBindings.Add(new CommandBinding(btnRemoverDadosTudo, btnRemoverDadosTudo_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluirDadosSelecionados, btnExcluirDadosSelecionados_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluirDadosTudo, btnExcluirDadosTudo_Executed));
            CommandBindings.Add(new CommandBinding(btnPublicoEditavel, btnPublicoEditavel_Executed));
            CommandBindings.Add(new CommandBinding(btnPublicoNaoEditavel, btnPublicoNaoEditavel_Executed));
            CommandBindings.Add(new CommandBinding(btnPrivado, btnPrivado_Executed));
            CommandBindings.Add(new CommandBinding(btnGerenciarOperacao, btnGerenciarOperacao_Executed));

            CommandBindings.Add(new CommandBinding(btnEnviarParaAnalise, btnEnviarParaAnalise_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaGrafico, btnEnviarParaGrafico_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaMapa, btnEnviarParaMapa_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaPadroesTemporais, btnPadroesTemporais_Executed));
            CommandBindings.Add(new CommandBinding(btnCheckinBancoTemporario, btnCheckinBancoTemporario_Executed));

            btnRenomear.InputGestures.Add(new KeyGesture(Key.F2));
        }

        /// <summary>
        /// Builds the two ribbon tabs, home and send-data, and links each button to one of the
        /// static commands, so a click runs the handler bound in CarregarEventosRoteados.
        /// Separators split the home tab into set actions, removal from the set, deletion from the
        /// database, accessibility and operations. ChromelessWindow_Loaded calls this once, before
        /// it hands abas to the ribbon control.
        /// </summary>
        private void PreencherAbasERibbons()
        {

            //Criar Abas****************************************
            Aba pagInicial = new Aba(Lang.Label("Pagina_Inicial"));
            Aba enviarDados = new Aba(Lang.Label("Enviar_Dados"));

            BotaoRibbonHelper.CriarBotao(pagInicial, "Adicionar_Conjunto", Lang.Label("Conjunto"), Lang.Label("Novo"), btnCriarNovoConjunto);
            BotaoRibbonHelper.CriarBotao(pagInicial, "Conjunto_Adicionar_Selecioandos", Lang.Label("Conjunto"), Lang.Label("Novo_a_Partir_de_Selecao_ML"), btnCriarNovoConjuntoApartirDeSelecao);
            BotaoRibbonHelper.CriarBotao(pagInicial, "Conjunto_Duplicar", Lang.Label("Conjunto"), Lang.Label("Duplicar"), btnDuplicar);
            BotaoRibbonHelper.CriarBotao(pagInicial, "Renomear", Lang.Label("Conjunto"), Lang.Label("Renomear"), btnRenomear);
            BotaoRibbonHelper.CriarBotao(pagInicial, "Excluir", Lang.Label("Conjunto"), Lang.Label("Excluir_Conjunto_ML"), btnExcluirConjunto);
            BotaoRibbonHelper.CriarSeparador(pagInicial);
            // These buttons only take items out of the set through RemoverDados; the entities and
            // links themselves stay in the database.
            BotaoRibbonHelper.CriarBotao(pagInicial, "Entidade_Excluir_Selecionados", Lang.Label("Remover_Dados_do_Conjunto"), Lang.Label("Remover_Selecionados_Mini"), btnRemoverDadosSelecionados, true);
            BotaoRibbonHelper.CriarBotao(pagInicial, "Entidade_Excluir", Lang.Label("Remover_Dados_do_Conjunto"), Lang.Label("Remover_Todos_Mini"), btnRemoverDadosTudo, true);
            BotaoRibbonHelper.CriarSeparador(pagInicial);
            // These buttons delete the items from the database itself through ExcluirDados, then
            // purge them from every cached set.
            BotaoRibbonHelper.CriarBotao(pagInicial, "Banco_Excluir_Dados_Selecionados", Lang.Label("Excluir_Dados_do_Banco"), Lang.Label("Excluir_Selecionados_Mini"), btnExcluirDadosSelecionados, true);
            BotaoRibbonHelper.CriarBotao(pagInicial, "Banco_Excluir_Dados", Lang.Label("Excluir_Dados_do_Banco"), Lang.Label("Excluir_Todos_Mini"), btnExcluirDadosTudo, true);
            BotaoRibbonHelper.CriarSeparador(pagInicial);
            BotaoRibbonHelper.CriarBotao(pagInicial, "Cadeado_Aberto_Editar", Lang.Label("Acessibilidade"), Lang.Label("Publico_Editavel_ML"), btnPublicoEditavel);
            BotaoRibbonHelper.CriarBotao(pagInicial, "Cadeado_Aberto", Lang.Label("Acessibilidade"), Lang.Label("Publico_Nao_Editavel_ML"), btnPublicoNaoEditavel);
            BotaoRibbonHelper.CriarBotao(pagInicial, "Cadeado_Fechado", Lang.Label("Acessibilidade"), Lang.Label("Privado"), btnPrivado);
            BotaoRibbonHelper.CriarSeparador(pagInicial);
            BotaoRibbonHelper.CriarBotao(pagInicial, "Conjunto_Operacoes", Lang.Label("Operacoes"), Lang.Label("Realizar_Operaçoes_ML"), btnGerenciarOperacao);

            BotaoRibbonHelper.CriarBotao(enviarDados, "Enviar_Analise_Vinculos", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), btnEnviarParaAnalise);
            BotaoRibbonHelper.CriarBotao(enviarDados, "Enviar_Graficos", Lang.Label("Enviar_para"), Lang.Label("Grafico"), btnEnviarParaGrafico);
            BotaoRibbonHelper.CriarBotao(enviarDados, "Enviar_Mapas", Lang.Label("Enviar_para"), Lang.Label("Mapa"), btnEnviarParaMapa);
            BotaoRibbonHelper.CriarBotao(enviarDados, "Enviar_Busca_Padroes", Lang.Label("Enviar_para"), Lang.Label("Padroes_Temporais_ML"), btnEnviarParaPadroesTemporais);
            BotaoRibbonHelper.CriarSeparador(enviarDados);
            // Checkin is the only send action that never hands data to the calling window; its
            // handler always opens a new Checkin window.
            BotaoRibbonHelper.CriarBotao(enviarDados, "Checkin_Banco_Temporario", Lang.Label("Checkin"), Lang.Label("Checkin_Banco_Temporario_ML"), btnCheckinBancoTemporario);

            abas.Add(pagInicial);
            abas.Add(enviarDados);
        }

        #endregion Construtores

        #region Metodos de Apoio

        /// <summary>
        /// Rebuilds the whole tree from the database. It reloads the set cache and the user's
        /// folders, then creates two top-level items: a private root tagged with a made-up
        /// PastaUsuario of ID 0 and a public root tagged with one of ID -1. Because the private
        /// root's tag has ID 0, top-level folders (PastaPaiID 0) attach under it. Sets only appear
        /// inside folder or creator nodes, never directly under a root. Each rebuild replaces
        /// listaConjuntos with new objects, so lists loaded into the old cached sets are not
        /// carried over.
        /// </summary>
        private void CarregarTreeViewPastasComRaiz()
        {

            tvConjuntos.Items.Clear();

            // Sets come without their entities and links; tvConjuntos_SelectedItemChanged loads
            // those when a set is selected.
            listaConjuntos = ConjuntoBO.GetConjuntosSemObjetos(App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            // Public sets of other users are kept apart for the public root; the logged user's own
            // public sets still appear in their folders under the private root.
            listaConjuntosPublicos = listaConjuntos?.Where(x => x.Publico && x.UsuarioIDCriacao != App.UsuarioLogado.UsuarioID).ToList();

            // Folders are fetched again on each rebuild, so folders created since the constructor
            // ran, such as one the duplicate handler may insert, are included.
            List<PastaUsuario> pastasDoUsuario = PastaUsuarioBO.GetPastasUsuario(App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

            PastaUsuario raizCaseboard = new PastaUsuario()
            {
                ID = 0,
                PastaPaiID = 0,
                Nome = Lang.Label("Meus_Conjuntos"),
                Publico = true
            };

            TreeViewItem tviSimbaRoot = new TreeViewItem();
            tviSimbaRoot.Header = new UCTreeviewItemHeader(Lang.Label("Meus_Conjuntos"), "Pasta");
            tviSimbaRoot.Padding = new System.Windows.Thickness(2);
            // Selecting the root first means the tree always opens with a selection. Its Tag is a
            // PastaUsuario, so tvConjuntos_SelectedItemChanged leaves the grid alone. A set
            // matching IdConjuntoAoAbrir, marked later in CriarPastasPrivadas, takes the selection
            // over.
            tviSimbaRoot.IsSelected = true;
            tviSimbaRoot.Tag = raizCaseboard;
            tvConjuntos.Items.Add(tviSimbaRoot);

            // The root expands only when the user has folders; with none it stays collapsed and
            // empty.
            if (pastasDoUsuario.Count > 0)
            {
                CriarPastasPrivadas(tviSimbaRoot, pastasDoUsuario);
                tviSimbaRoot.IsExpanded = true;
            }

            // ID -1 is never looked up as a parent folder; CriarPastasPublicas groups the public
            // sets by their creator rather than by folder.
            PastaUsuario raizConjuntoPublico = new PastaUsuario()
            {
                ID = -1,
                PastaPaiID = 0,
                Nome = Lang.Label("Conjuntos_Publicos"),
                Publico = true
            };

            TreeViewItem tviraizConjuntoPublico = new TreeViewItem();
            tviraizConjuntoPublico.Header = new UCTreeviewItemHeader(Lang.Label("Conjuntos_Publicos"), "Pasta");

            tviraizConjuntoPublico.Padding = new System.Windows.Thickness(2);
            tviraizConjuntoPublico.Tag = raizConjuntoPublico;
            tvConjuntos.Items.Add(tviraizConjuntoPublico);

            // Built and expanded only when some other user has a public set.
            if (listaConjuntosPublicos.Count > 0)
            {
                CriarPastasPublicas(tviraizConjuntoPublico);
                tviraizConjuntoPublico.IsExpanded = true;
            }

        }

        /// <summary>
        /// Depth-first builder for the private side. For the folder in tviPastaPai.Tag, it takes
        /// each folder whose PastaPaiID equals that folder's ID, in name order. It adds the sets
        /// whose PastaUsuarioID equals the child folder's ID, then recurses into the child.
        /// Example: folders A (ID 5, parent 0) and B (ID 7, parent 5) give root, then A, then B
        /// nested, with each folder's sets listed before its subfolders. Sets keep the order of
        /// listaConjuntos, while folders are sorted by name.
        /// </summary>
        private void CriarPastasPrivadas(TreeViewItem tviPastaPai, List<PastaUsuario> pastasDoUsuario)
        {
            PastaUsuario pastaPai = (PastaUsuario)tviPastaPai.Tag;
            foreach (var pasta in pastasDoUsuario.Where(pas => pas.PastaPaiID == pastaPai.ID).OrderBy(pas => pas.Nome))
            {
                TreeViewItem tviNovaPasta = new TreeViewItem();
                tviNovaPasta.Header = new UCTreeviewItemHeader(pasta.Nome, "Pasta");
                tviNovaPasta.Padding = new System.Windows.Thickness(2);
                tviNovaPasta.Tag = pasta;
                tviNovaPasta.IsExpanded = true;
                //uso o listaConjuntos, pois ele possui os conjuntos dos usuários sem relacionamento com o pastaUsuario
                foreach (var conj in listaConjuntos.Where(conj => conj.PastaUsuarioID == pasta.ID))
                {
                    TreeViewItem tviConjunto = new TreeViewItem();
                    // Only set items get the right-click menu and the Selected handler; folder
                    // items get neither, so right-clicking a folder opens nothing.
                    tviConjunto.MouseRightButtonUp += TviNovaPasta_MouseRightButtonUp;
                    tviConjunto.Header = new UCTreeviewItemHeader(conj.Nome, "Conjuntos_Cor");
                    tviConjunto.Padding = new System.Windows.Thickness(2);
                    tviConjunto.Selected += tviConjuntoSelecionado_Selected;
                    tviConjunto.Tag = conj;
                    // Marks the set requested through the constructor; every other set is left
                    // unselected.
                    tviConjunto.IsSelected = conj.ID == IdConjuntoAoAbrir;
                    tviNovaPasta.Items.Add(tviConjunto);
                }
                tviPastaPai.Items.Add(tviNovaPasta);
                // Recursing after the folder has been created keeps each subfolder inside its
                // parent. The recursion ends at folders that no other folder names as its parent.
                CriarPastasPrivadas(tviNovaPasta, pastasDoUsuario);
            }
        }

        /// <summary>
        /// Builds the public side: one child node per distinct creator ID among
        /// listaConjuntosPublicos. Each node holds that creator's public sets, with the same
        /// right-click menu and Selected handler as private sets. Public sets are grouped by
        /// creator only; their folders are not reproduced here.
        /// </summary>
        private void CriarPastasPublicas(TreeViewItem tviPastaPai)
        {
            PastaUsuario pastaPai = (PastaUsuario)tviPastaPai.Tag;

            // GroupBy followed by Select Key yields each creator ID once, in the order that
            // creator first appears in the list.
            foreach (int idUsuario in listaConjuntosPublicos.GroupBy(x => x.UsuarioIDCriacao).Select(x => x.Key))
            {
                TreeViewItem tviNovaPasta = new TreeViewItem();

                tviNovaPasta.Header = new UCTreeviewItemHeader(App.UsuarioLogado.Login, "Pasta");

                tviNovaPasta.Padding = new System.Windows.Thickness(2);
                tviNovaPasta.Tag = App.UsuarioLogado;
                tviNovaPasta.IsExpanded = true;

                foreach (var conj in listaConjuntosPublicos.Where(x => x.UsuarioIDCriacao == idUsuario))
                {
                    TreeViewItem tviConjunto = new TreeViewItem();
                    tviConjunto.MouseRightButtonUp += TviNovaPasta_MouseRightButtonUp;

                    tviConjunto.Header = new UCTreeviewItemHeader(conj.Nome, "Conjuntos_Cor");
                    tviConjunto.Padding = new System.Windows.Thickness(2);
                    tviConjunto.Selected += tviConjuntoSelecionado_Selected;

                    tviConjunto.Tag = conj;

                    tviNovaPasta.Items.Add(tviConjunto);
                }
                tviPastaPai.Items.Add(tviNovaPasta);
            }

        }

        /// <summary>
        /// Walks a group tree depth-first. For each group it first recurses into its subgroups.
        /// Then, when the group holds records directly in Source, it appends those records to itens
        /// and the group key's text to parametros.GruposSelecionados. Groups with a null Source add
        /// no key.
        /// </summary>
        private void GetLinhasDoGrupo(List<Group> grupos, List<object> itens, SelectionParameters parametros)
        {
            foreach (Group group in grupos)
            {
                if (group.Groups != null)
                    GetLinhasDoGrupo(group.Groups, itens, parametros);
                if (group.Source != null)
                {
                    itens.AddRange(group.Source);
                    parametros.GruposSelecionados.Add(group.Key.ToString());
                }
            }
        }

        #endregion Metodos de Apoio

        #region Ribbon

        /// <summary>
        /// Runs once the XAML tree is ready. It builds the ribbon tabs and wraps them in
        /// UCRibbonAreaAbas with the color, icon and header image found by the resource keys set in
        /// the constructor. It then builds the set tree. Any exception is shown in a message box
        /// and the window stays open, possibly without a ribbon or tree.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();

                UCRibbonAreaAbas ribbonMain = new UCRibbonAreaAbas(abas);
                ribbonMain.CorJanela = CorJanela;
                ribbonMain.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
                ribbonMain.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;
                borderTopo.Child = ribbonMain;

                CarregarTreeViewPastasComRaiz();

                // Sets the shared progress control to indeterminate; ExcluirDados makes it visible
                // while a deletion runs and hides it again afterwards.
                ucProgressBar.progressBar.IsIndeterminate = true;
                ucProgressBar.SetLabel(Lang.Message("Excluindo_dados_do_conjunto_TP"));
                ucProgressBar.progressBar.Progress = 75;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Suppresses this object's finalizer and forces a full garbage collection; it does not
        /// close the window or detach any handler.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            GC.Collect();
        }

        #endregion Ribbon

        #region Métodos Menu Pasta

        /// <summary>
        /// Opens the ItemContextMenu resource from grdMaster over the right-clicked set item and
        /// stamps the set into the Tag of each MenuItem. A right click does not select a
        /// TreeViewItem by itself. Handlers that go through ValidarSelecionado therefore act on the
        /// tree's current selection, while the Tag carries the clicked set. Entries that are not
        /// MenuItems are skipped by the as check. FindResource throws when the key is missing, and
        /// that ends in the message box.
        /// </summary>
        private void TviNovaPasta_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ContextMenu cm = grdMaster.FindResource("ItemContextMenu") as ContextMenu;
                cm.PlacementTarget = sender as TreeViewItem;
                cm.IsOpen = true;
                foreach (var item in cm.Items)
                {
                    MenuItem menuItem = item as MenuItem;
                    if (menuItem != null)
                        menuItem.Tag = (sender as TreeViewItem).Tag as Conjunto;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Records the set item as treeViewItemSelecionada only when the tree's selected item is a
        /// set. Selected is a routed event, so the check reads the tree's own selection rather than
        /// relying on the sender alone.
        /// </summary>
        private void tviConjuntoSelecionado_Selected(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (((TreeViewItem)this.tvConjuntos.SelectedItem).Tag is Conjunto)
                {
                    var tviSelecionado = (TreeViewItem)sender;
                    this.treeViewItemSelecionada = tviSelecionado;
                    var pasta = tviSelecionado.Tag;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Copies the selected set under a new name. Both checks must pass: ValidarSelecionado
        /// fills conjuntoSelecionado, and ValidarConjuntoPorEdicao lets only the creator, or anyone
        /// on an editable set, go on. The names of the siblings in the same folder go to the name
        /// dialog.
        /// </summary>
        private void btnDuplicarConjunto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionado() && ValidarConjuntoPorEdicao())
                {

                    // Parent of the set item, which is its folder or creator node; set items are
                    // always built inside one, so Parent is a TreeViewItem here.
                    TreeViewItem pai = this.treeViewItemSelecionada.Parent as TreeViewItem;
                    List<string> listaNomesConjunto = ListarNomesConjuntos(pai);

                    (MessageBoxResult resultado, string valor) = CbInserirEditarValor.Show(this, Lang.Label("Duplicar_Conjunto"), Lang.Label("Nome_do_Conjunto"), "", listaNomesConjunto);

                    // Any result other than OK, such as a closed or cancelled dialog, ends the
                    // duplicate with nothing written.
                    if (resultado != MessageBoxResult.OK)
                        return;

                    #region Busca dos dados do criador
                    _solrezo.Caseboard.Entities.Usuario usuarioConjunto = registro.GetUsuario(conjuntoSelecionado.UsuarioIDCriacao);
                    //se o usuário que criou o conjunto esta no meu arquivo, eu tenho o direito de salvar o conjunto na conexão dele
                    if (usuarioConjunto == null)
                        //caso não esteja o conjunto se torna do usuário atual
                        usuarioConjunto = App.UsuarioLogado;
                    #endregion Busca dos dados do criador

                    if (usuarioConjunto != null)
                    {
                        // The new set shares the selected set's own lists when that list is
                        // non-empty. An empty list, as on a set never loaded, triggers a fetch of
                        // that kind from the analysis connection. Each list is tested on its own,
                        // so a set with entities but no links fetches only its links.
                        Conjunto conjuntoNovo = new Conjunto
                        {
                            Nome = valor,
                            DataCriacao = DateTime.Now,
                            Entidades = (conjuntoSelecionado.Entidades.Any()) ? conjuntoSelecionado.Entidades : ConjuntoBO.GetEntidadesConjunto(App.Modelo, conjuntoSelecionado, App.UsuarioLogado, App.DBHelpers[TipoConexao.Analise]),
                            Ligacoes = (conjuntoSelecionado.Ligacoes.Any()) ? conjuntoSelecionado.Ligacoes : ConjuntoBO.GetLigacoesConjunto(App.Modelo, conjuntoSelecionado, App.UsuarioLogado, App.DBHelpers[TipoConexao.Analise])
                        };
                        //Em caso do usuario que estar duplicando o conjunto seja o mesmo que criou, recebe a pasta do mesmo.
                        if (conjuntoSelecionado.UsuarioIDCriacao == App.UsuarioLogado.UsuarioID)
                        {
                            conjuntoNovo.PastaUsuarioID = conjuntoSelecionado.PastaUsuarioID;
                        }
                        else
                        {
                            //caso seja um conjunto de outro usuario, esse conjunto eh duplicado na pasta de conjuntos
                            //Busca a pasta do conjunto original                            
                            PastaUsuario pastaConjuntoOrigem = PastaUsuarioBO.GetPastasUsuario(usuarioConjunto, App.DBHelpers[TipoConexao.Analise]).FirstOrDefault(p => p.ID == conjuntoSelecionado.PastaUsuarioID);

                            //Busca a pasta com o mesmo nome se ela esta disponivel para o usuario que esta duplicando.
                            List<PastaUsuario> pastasUsuarioLogado = PastaUsuarioBO.GetPastasUsuario(App.UsuarioLogado, App.DBHelpers[TipoConexao.Analise]);
                            // Example: a set from another user's folder named Casos lands in the
                            // logged user's own Casos folder when one exists; otherwise the
                            // Conjuntos fallbacks apply. Matching is by exact name, and the
                            // fallback name is the localized label, so a Conjuntos folder created
                            // under another language is not matched.
                            if (pastasUsuarioLogado.Any(p => p.Nome == pastaConjuntoOrigem.Nome))
                            {
                                conjuntoNovo.PastaUsuarioID = pastasUsuarioLogado.First(p => p.Nome == pastaConjuntoOrigem.Nome).ID;
                            }
                            //caso nao exista a pasta, mas exista a pasta Conjuntos. Eh inserido na pasta Conjuntos
                            else if (pastasUsuarioLogado.Any(p => p.Nome == Lang.Label("Conjuntos")))
                            {
                                conjuntoNovo.PastaUsuarioID = pastasUsuarioLogado.First(p => p.Nome == Lang.Label("Conjuntos")).ID;
                            }
                            //caso nao exista a pasta ou do conjunto ou Conjuntos a pasta Conjuntos eh criada
                            else
                            {
                                PastaUsuario pastaNova = new PastaUsuario()
                                {
                                    Nome = Lang.Label("Conjuntos"),
                                    PastaPaiID = 0,
                                    Publico = false,
                                    UsuarioID = App.UsuarioLogado.UsuarioID
                                };
                                // Inserir returns the new folder's ID, which becomes the set's
                                // folder. This folder only appears in the tree on the next full
                                // rebuild.
                                conjuntoNovo.PastaUsuarioID = PastaUsuarioBO.Inserir(pastaNova, App.DBHelpers[TipoConexao.Analise]);
                            }
                        }
                        // Persists the copy with the logged user recorded as actor; the original
                        // set is left unchanged.
                        ConjuntoBO.Inserir(App.Modelo, conjuntoNovo, conjuntoSelecionado.Entidades, conjuntoSelecionado.Ligacoes, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                        // Adds the copy to listaConjuntos and to the tree beside the current
                        // selection, then selects it, which reloads the grid with its items.
                        RecarregarTreeView(conjuntoNovo, false);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Click wrapper for the XAML; passing nulls is harmless because the Executed handler reads
        /// neither argument.
        /// </summary>
        private void btnDuplicar_Click(object sender, RoutedEventArgs e)
        {
            btnDuplicarConjunto_Executed(null, null);
        }

        /// <summary>
        /// Renames the selected set in three places: the tree header, the cached Conjunto and the
        /// database through AlterarNome. The same checks as duplicate apply, so the creator, or
        /// anyone on an editable set, may rename it. The sibling-name list includes the set's own
        /// current name, and the dialog starts filled with it.
        /// </summary>
        private void btnRenomearConjunto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionado() && ValidarConjuntoPorEdicao())
                {

                    TreeViewItem pai = this.treeViewItemSelecionada.Parent as TreeViewItem;

                    List<string> listaNomesConjunto = ListarNomesConjuntos(pai);

                    (MessageBoxResult resultado, string valor) = CbInserirEditarValor.Show(this, Lang.Label("Renomear_Conjunto"), Lang.Label("Nome_do_Conjunto"), conjuntoSelecionado.Nome, listaNomesConjunto);

                    if (resultado != MessageBoxResult.OK)
                        return;

                    // A new header control is created rather than editing txtHeader.
                    // ListarNomesConjuntos and RecarregarTreeView read names from that header.
                    this.treeViewItemSelecionada.Header = new UCTreeviewItemHeader(valor, "Conjuntos_Cor");
                    conjuntoSelecionado.Nome = valor;
                    // c and conjuntoSelecionado are normally the same object, since
                    // ValidarSelecionado took conjuntoSelecionado from the selected item's Tag.
                    // Setting Nome on both keeps them equal even when they differ.
                    Conjunto c = (Conjunto)this.treeViewItemSelecionada.Tag;
                    c.Nome = valor;
                    ConjuntoBO.AlterarNome(c, valor, App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina);

                    // Deselecting and reselecting fires tvConjuntos_SelectedItemChanged twice. The
                    // first time the selection is null and it returns. The second time it reloads
                    // the set's items and writes a view entry to the audit log. The same idiom is
                    // used after data removal and deletion.
                    treeViewItemSelecionada.IsSelected = false;
                    treeViewItemSelecionada.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Click wrapper; the Executed handler reads neither argument.
        /// </summary>
        private void btnRenomearConjunto_Click(object sender, RoutedEventArgs e)
        {
            btnRenomearConjunto_Executed(null, null);
        }

        /// <summary>
        /// Deletes the whole set after a Yes confirmation; only its creator may do it, and the
        /// creator's record from the registry goes to ExcluirConjunto. The tree is updated before
        /// the set leaves listaConjuntos. RecarregarTreeView finds the item by name among the
        /// siblings of the current selection, which is the set itself.
        /// </summary>
        private void btnExcluirConjunto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionado() && ValidarConjuntoPorIdUsuarioDeCriacao())
                    if (CbMessageBox.Show(Lang.Message("Exclusao_de_conjunto"), Lang.Label("Conjuntos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                    {

                        #region Busca dos dados do criador
                        _solrezo.Caseboard.Entities.Usuario usuarioConjunto = registro.GetUsuario(conjuntoSelecionado.UsuarioIDCriacao);
                        #endregion Busca dos dados do criador
                        ConjuntoBO.ExcluirConjunto(conjuntoSelecionado, App.DBHelpers[TipoConexao.Analise], usuarioConjunto, App.Modelo, Ferramenta.AnaliseDeVinculos, App.IPMaquina);
                        // With exclusao true, the selection moves to the first remaining sibling
                        // or to the folder, which may load another set into the grid.
                        RecarregarTreeView(conjuntoSelecionado, true);
                        listaConjuntos.Remove(conjuntoSelecionado);
                        CbMessageBox.Show(Lang.Message("Excluido_com_sucesso"), MessageBoxImagem.Informacao);
                    }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Click wrapper; the Executed handler reads neither argument.
        /// </summary>
        private void btnExcluirConjunto_Click(object sender, RoutedEventArgs e)
        {
            btnExcluirConjunto_Executed(null, null);
        }

        /// <summary>
        /// Updates only the children of the parent of the item currently selected in the tree, so
        /// the selection must be on a sibling of the affected set when this runs; a selected root
        /// stands for the parent itself. With exclusao set to true it removes the first child whose
        /// set name equals the given name, then selects the new first child, or the parent if none
        /// is left. With exclusao set to false it adds the set to listaConjuntos, builds its tree
        /// item, inserts it in alphabetical position and selects it.
        /// </summary>
        private void RecarregarTreeView(Conjunto conjunto, bool exclusao)
        {
            // A top-level item's Parent is the TreeView itself, not a TreeViewItem, so the as cast
            // yields null there and the selected item stands in.
            TreeViewItem pai = ((TreeViewItem)this.tvConjuntos.SelectedItem).Parent as TreeViewItem ?? (TreeViewItem)this.tvConjuntos.SelectedItem;
            int index = 0;
            if (exclusao)
            {
                // Leaving the loop right after RemoveAt matters: changing Items while a foreach is
                // still enumerating it makes the next step throw.
                foreach (TreeViewItem item in pai.Items)
                {
                    Conjunto c = (Conjunto)item.Tag;
                    if (c.Nome == conjunto.Nome)
                    {
                        pai.Items.RemoveAt(index);
                        break;
                    }
                    index++;
                }
                // After a removal the first remaining child is selected, which loads its data when
                // it is a set. With no children left, the folder is selected and the grid keeps
                // its previous rows.
                if (pai.Items.Count > 0 && pai.Items.GetItemAt(0) is TreeViewItem nova)
                    nova.IsSelected = true;
                else
                    pai.IsSelected = true;
            }
            else
            {
                // Adding to the cache lets OperacoesConjuntos and the deletion helpers see the new
                // set without a full rebuild.
                listaConjuntos.Add(conjunto);
                TreeViewItem novo = new TreeViewItem();
                novo.MouseRightButtonUp += TviNovaPasta_MouseRightButtonUp;
                novo.Header = new UCTreeviewItemHeader(conjunto.Nome, "Conjuntos_Cor");
                novo.Padding = new System.Windows.Thickness(2);
                novo.Selected += tviConjuntoSelecionado_Selected;
                novo.Tag = conjunto;

                // Inserts the new item before the first child whose header text sorts after the
                // new name. Example: with children Alfa and Gama and a new Beta, Beta sorts after
                // Alfa, so index becomes 1; it sorts before Gama, so it is inserted at 1. A new
                // Zeta sorts after both, index reaches the count 2 and Zeta is appended. Subfolder
                // headers take part in the comparison too. The break after each change is needed
                // because Items is being enumerated.
                foreach (TreeViewItem item in pai.Items)
                {
                    string conjuntoString = ((UCTreeviewItemHeader)(item.Header)).txtHeader.Text;
                    // Compare levando em consideração culturas e formatos, retornando zero se forem iguais
                    if (string.Compare(conjunto.Nome, conjuntoString) < 0)
                    {
                        pai.Items.Insert(index, novo);
                        break;
                    }
                    index++;
                    // Chegamos na última criança, então colocamos novo rótulo no final
                    if (index == pai.Items.Count)
                    {
                        pai.Items.Add(novo);
                        break;
                    }
                }
                // The loop above adds nothing to a parent with no children yet.
                if (pai.Items.Count == 0)
                    pai.Items.Add(novo);
                // Selecting the new item runs tvConjuntos_SelectedItemChanged, which loads its
                // items from the database into the grid and logs the view.
                novo.IsSelected = true;

            }
        }

        /// <summary>
        /// Returns the header text of every child item, sets and subfolders alike, in tree order;
        /// the name dialogs receive this list. It relies on every child header being a
        /// UCTreeviewItemHeader, as all items built in this class are.
        /// </summary>
        private List<string> ListarNomesConjuntos(TreeViewItem treeViewItem)
        {
            //Lista os valores de todos os abos
            return treeViewItem.Items.OfType<TreeViewItem>().Select(conj => ((UCTreeviewItemHeader)conj.Header).txtHeader.Text).ToList();
        }

        /// <summary>
        /// Rebinds dtDados to conjuntoSelecionado's current entities followed by its links. It is
        /// called after a full tree rebuild, which selects the root and leaves the grid untouched,
        /// to show the set again. _objetosTemp is emptied once the collection has been built.
        /// </summary>
        private void ManterConjuntoSelecionado(Conjunto selecionado)
        {
            listaEntidade = conjuntoSelecionado?.Entidades;
            listaLigacao = conjuntoSelecionado?.Ligacoes;
            _objetosTemp.AddRange(this.listaEntidade);
            _objetosTemp.AddRange(this.listaLigacao);
            _objetos = new ObservableCollection<Objeto>(_objetosTemp);
            dtDados.ItemsSource = _objetos;
            _objetosTemp.Clear();
        }

        /// <summary>
        /// Click wrapper; the Executed handler reads neither argument.
        /// </summary>
        private void btnRemoverSelecionados_Click(object sender, RoutedEventArgs e)
        {
            btnRemoverDadosSelecionados_Executed(null, null);
        }

        /// <summary>
        /// Takes the grid's selected rows out of the set without deleting them from the database.
        /// The checks run in order: a set must be selected, the user must be its creator, the set
        /// must hold something, and at least one row must be selected. A null and an empty
        /// selection give the same warning.
        /// </summary>
        private void btnRemoverDadosSelecionados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionado() && ValidarConjuntoPorIdUsuarioDeCriacao())
                {
                    if (conjuntoSelecionado.Ligacoes.Count > 0 || conjuntoSelecionado.Entidades.Count > 0)
                    {
                        if (dtDados.SelectedItems == null)
                        {
                            CbMessageBox.Show(Lang.Message("Por_favor_selecione_os_itens_que_deseja_remover"), MessageBoxImagem.Aviso);
                            return;
                        }
                        else if (dtDados.SelectedItems.Count > 0)
                        {
                            RemoverDados(TipoRemocaoDadosConjunto.Selecionados);
                        }
                        else
                        {
                            CbMessageBox.Show(Lang.Message("Por_favor_selecione_os_itens_que_deseja_remover"), MessageBoxImagem.Aviso);
                            return;
                        }
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Este_conjunto_esta_vazio"), MessageBoxImagem.Aviso);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Click wrapper; the Executed handler reads neither argument.
        /// </summary>
        private void btnRemoverTudo_Click(object sender, RoutedEventArgs e)
        {
            btnRemoverDadosTudo_Executed(null, null);
        }
        /// <summary>
        /// Takes every item out of the set, with the same creator and non-empty checks; no grid
        /// selection is needed.
        /// </summary>
        private void btnRemoverDadosTudo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionado() && ValidarConjuntoPorIdUsuarioDeCriacao())
                {
                    if (conjuntoSelecionado.Ligacoes.Count > 0 || conjuntoSelecionado.Entidades.Count > 0)
                    {
                        RemoverDados(TipoRemocaoDadosConjunto.Todos);
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Este_conjunto_esta_vazio"), MessageBoxImagem.Aviso);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Deletes entities and links from the database itself, not just from the set. It is async
        /// void, so callers return as soon as the first await starts, and their own try/catch sees
        /// nothing after that point; this method's catch handles later failures. The flow is:
        /// confirm, show the progress control, gather the IDs to delete, delete them on a worker
        /// thread, then, back on the UI thread, purge them from the cached sets and reload the
        /// grid.
        /// </summary>
        private async void ExcluirDados(TipoRemocaoDadosConjunto tipoRemocao)
        {
            try
            {
                MessageBoxResult r = CbMessageBox.Show(Lang.Message("Exclusao_de_Itens_banco"), Lang.Label("Conjuntos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                // Only Yes and No are handled; any other result ends the method without doing
                // anything.
                if (r == MessageBoxResult.No)
                    return;
                else if (r == MessageBoxResult.Yes)
                {

                    ucProgressBar.progressBar.IsIndeterminate = true;
                    ucProgressBar.Visibility = Visibility.Visible;

                    ObservableCollection<object> dadosSelecionados = new ObservableCollection<object>();
                    // The new collection is dropped at once: dadosSelecionados refers to the
                    // grid's own SelectedItems collection, not a copy. Changes to the grid
                    // selection while the deletion runs are therefore seen through it.
                    dadosSelecionados = dtDados.SelectedItems;

                    #region Busca dos dados do criador
                    _solrezo.Caseboard.Entities.Usuario usuarioConjunto = registro.GetUsuario(conjuntoSelecionado.UsuarioIDCriacao);
                    #endregion Busca dos dados do criador

                    DBHelper helper = new DBHelper(App.ConfiguracaoCaseboard.Conexao.ConexaoServidorAnalise);
                    helper.ConexaoAbrirAsync();

                    List<int> idsEntidades = new List<int>();
                    List<int> idsLigacoes = new List<int>();

                    switch (tipoRemocao)
                    {
                        case TipoRemocaoDadosConjunto.Selecionados:
                            // OfType splits the mixed selection by type, so each ID list gets only
                            // its own kind.
                            idsEntidades = dadosSelecionados.OfType<Entidade>().Select(x => x.IdBanco).ToList();
                            idsLigacoes = dadosSelecionados.OfType<Ligacao>().Select(x => x.IdBanco).ToList();
                            break;
                        case TipoRemocaoDadosConjunto.Todos:
                            // The in-memory lists are used when the set has loaded entities.
                            // Otherwise both ID lists are read from the database, which also
                            // covers a set that holds only links.
                            if (conjuntoSelecionado.Entidades.Any())
                            {
                                idsEntidades = conjuntoSelecionado.Entidades.Select(atr => atr.IdBanco).ToList();
                                idsLigacoes = conjuntoSelecionado.Ligacoes.Select(atr => atr.IdBanco).ToList();
                            }
                            else
                            {
                                idsEntidades = ConjuntoBO.GetTodosIDSEntidadesDoConjunto(conjuntoSelecionado, App.DBHelpers[TipoConexao.Analise], App.UsuarioLogado);
                                idsLigacoes = ConjuntoBO.GetTodosIDsLigacoesDoConjunto(conjuntoSelecionado, App.DBHelpers[TipoConexao.Analise], App.UsuarioLogado);
                            }
                            break;
                    }

                    // The deletions run on the thread pool so the window keeps repainting the
                    // progress control. The await then resumes on the UI thread, which the cache
                    // and grid updates below need.
                    await Task.Run(() =>
                    {
                        ExcluirEntidadeELigacoes(idsEntidades, idsLigacoes);
                    });

                    // Must run after the deletions: it empties or trims conjuntoSelecionado and
                    // the other cached sets, then reselects the tree item to reload the grid from
                    // the database.
                    AtualizarConjuntosAposExclusao(dadosSelecionados, conjuntoSelecionado, tipoRemocao);

                    ucProgressBar.progressBar.IsIndeterminate = false;
                    ucProgressBar.Visibility = Visibility.Hidden;

                    helper.ConexaoFechar();
                    CbMessageBox.Show(Lang.Message("Excluido_com_sucesso"), MessageBoxImagem.Informacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Deletes entity IDs first, then link IDs, with one BO call per ID and the ID passed as
        /// text. It runs inside Task.Run, so it uses only App data and never a control. An
        /// exception stops the remaining deletions and reaches ExcluirDados through the await.
        /// </summary>
        private void ExcluirEntidadeELigacoes(List<int> idsEntidades, List<int> idsLigacoes)
        {
            foreach (int idEntidade in idsEntidades)
            {
                EntidadeBO.Excluir(idEntidade.ToString(), App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.DBHelpers, false);
            }
            foreach (int idLigacao in idsLigacoes)
            {
                LigacaoBO.Excluir(idLigacao.ToString(), App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.DBHelpers, false);
            }
        }

        /// <summary>
        /// Mirrors a database deletion in memory. For selected rows, it passes the selected
        /// entities or links to the helpers that strip them from every cached set. For a full
        /// deletion, it passes the selected set's own lists and then clears them. Finally the tree
        /// item is deselected and reselected so the grid reloads from the database.
        /// </summary>
        private void AtualizarConjuntosAposExclusao(ObservableCollection<object> dadosSelecionados, Conjunto conjuntoSelecionado, TipoRemocaoDadosConjunto tipoRemocao)
        {
            if (tipoRemocao == TipoRemocaoDadosConjunto.Selecionados)
            {
                var entidadesAExcluir = dadosSelecionados?.OfType<Entidade>().ToList();
                var ligacoesAExcluir = dadosSelecionados?.OfType<Ligacao>().ToList();

                if (entidadesAExcluir.Count > 0)
                {
                    ExcluirEntidadeDoConjunto(entidadesAExcluir, tipoRemocao);
                }
                else if (ligacoesAExcluir.Count > 0)
                {
                    ExcluirLigacaoDoConjunto(ligacoesAExcluir, tipoRemocao);
                }
            }
            else
            {
                var entidadesAExcluir = conjuntoSelecionado.Entidades;
                var ligacoesAExcluir = conjuntoSelecionado.Ligacoes;

                if (entidadesAExcluir.Count > 0)
                {
                    ExcluirEntidadeDoConjunto(entidadesAExcluir, tipoRemocao);
                    conjuntoSelecionado.Entidades.Clear();
                    conjuntoSelecionado.Ligacoes.Clear();
                }
                else if (ligacoesAExcluir.Count > 0)
                {
                    ExcluirLigacaoDoConjunto(ligacoesAExcluir, tipoRemocao);
                    conjuntoSelecionado.Entidades.Clear();
                    conjuntoSelecionado.Ligacoes.Clear();
                }

            }
            treeViewItemSelecionada.IsSelected = false;
            treeViewItemSelecionada.IsSelected = true;
        }

        /// <summary>
        /// Removes each deleted entity, matched by IdBanco, from the Entidades list of every set in
        /// listaConjuntos. In the full-deletion case listaEntidades is
        /// conjuntoSelecionado.Entidades itself, so that set is skipped by name: removing from the
        /// list the outer foreach is walking would make it throw, and the caller clears that set's
        /// lists afterwards. In the selected case listaEntidades is a separate list, so the
        /// selected set is trimmed too.
        /// </summary>
        private void ExcluirEntidadeDoConjunto(List<_solrezo.Caseboard.Entities.Entidade> listaEntidades, TipoRemocaoDadosConjunto tipo)
        {
            if (tipo == TipoRemocaoDadosConjunto.Todos)
            {
                foreach (var entidadeExlcuida in listaEntidades)
                {
                    foreach (Conjunto conjunto in listaConjuntos)
                    {
                        for (int i = 0; i < conjunto.Entidades.Count; i++)
                        {
                            if (conjunto.Entidades[i].IdBanco == entidadeExlcuida.IdBanco && conjunto.Nome != conjuntoSelecionado.Nome)
                            {
                                conjunto.Entidades.RemoveAt(i);
                            }
                        }
                    }
                }
            }
            else
            {
                //remove as itens da lista
                foreach (var entidadeExlcuida in listaEntidades)
                {
                    foreach (Conjunto conjunto in listaConjuntos)
                    {
                        for (int i = 0; i < conjunto.Entidades.Count; i++)
                        {
                            if (conjunto.Entidades[i].IdBanco == entidadeExlcuida.IdBanco)
                            {
                                conjunto.Entidades.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as ExcluirEntidadeDoConjunto, for links matched by IdBanco in each cached set's
        /// Ligacoes. In the full case the name check keeps the list being enumerated unchanged.
        /// </summary>
        private void ExcluirLigacaoDoConjunto(List<_solrezo.Caseboard.Entities.Ligacao> listaLigacoes, TipoRemocaoDadosConjunto tipo)
        {
            if (tipo == TipoRemocaoDadosConjunto.Todos)
            {
                foreach (var ligacaoAexcluir in listaLigacoes)
                {
                    foreach (Conjunto conjunto in listaConjuntos)
                    {
                        for (int i = 0; i < conjunto.Ligacoes.Count; i++)
                        {
                            if (conjunto.Ligacoes[i].IdBanco == ligacaoAexcluir.IdBanco && conjunto.Nome != conjuntoSelecionado.Nome)
                            {
                                conjunto.Ligacoes.RemoveAt(i);
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var ligacaoAexcluir in listaLigacoes)
                {
                    foreach (Conjunto conjunto in listaConjuntos)
                    {
                        for (int i = 0; i < conjunto.Ligacoes.Count; i++)
                        {
                            if (conjunto.Ligacoes[i].IdBanco == ligacaoAexcluir.IdBanco)
                            {
                                conjunto.Ligacoes.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes items out of the set in the database through ConjuntoBO.RemoverDados, leaving the
        /// entities and links themselves in place, then mirrors the change in conjuntoSelecionado
        /// and reloads the grid. The grid's SelectedItems is passed for both kinds of removal, and
        /// tipoRemocao tells the BO which kind to perform. Only Yes proceeds.
        /// </summary>
        private void RemoverDados(TipoRemocaoDadosConjunto tipoRemocao)
        {
            MessageBoxResult r = CbMessageBox.Show(Lang.Message("Remocao_de_Itens"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
            if (r == MessageBoxResult.No)
            {
                return;
            }
            else if (r == MessageBoxResult.Yes)
            {
                ObservableCollection<object> dadosSelecionados = new ObservableCollection<object>();
                dadosSelecionados = dtDados.SelectedItems;

                #region Busca dos dados do criador
                _solrezo.Caseboard.Entities.Usuario usuarioConjunto = registro.GetUsuario(conjuntoSelecionado.UsuarioIDCriacao);
                #endregion Busca dos dados do criador
                ConjuntoBO.RemoverDados(conjuntoSelecionado, dadosSelecionados, App.ConfiguracaoCaseboard.Conexao, usuarioConjunto, App.Modelo, tipoRemocao);
                if (tipoRemocao == TipoRemocaoDadosConjunto.Selecionados)
                {
                    // Grid rows are the same instances as those in conjuntoSelecionado's lists,
                    // because the grid collection was built from them. List.Remove therefore finds
                    // them by reference, unless the entity classes override Equals.
                    foreach (var objeto in dadosSelecionados)
                    {
                        if (objeto is Entidade)
                            conjuntoSelecionado.Entidades.Remove(objeto as Entidade);
                        else if (objeto is Ligacao)
                            conjuntoSelecionado.Ligacoes.Remove(objeto as Ligacao);
                    }
                }
                else //Todos
                {
                    conjuntoSelecionado.Entidades.Clear();
                    conjuntoSelecionado.Ligacoes.Clear();
                }
                // Reselecting reloads the set from the database, replacing the lists edited above.
                treeViewItemSelecionada.IsSelected = false;
                treeViewItemSelecionada.IsSelected = true;
                CbMessageBox.Show(Lang.Message("Remocao_realizada_com_sucesso"), MessageBoxImagem.Informacao);
            }
        }

        /// <summary>
        /// Deletes the selected rows from the database after the same selection, creator and
        /// non-empty checks as removal. ExcluirDados is async void, so this handler returns before
        /// the deletion ends.
        /// </summary>
        private void btnExcluirDadosSelecionados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionado() && ValidarConjuntoPorIdUsuarioDeCriacao())
                {
                    if (conjuntoSelecionado.Ligacoes.Any() || conjuntoSelecionado.Entidades.Any())
                    {
                        if (dtDados.SelectedItems == null)
                        {
                            CbMessageBox.Show(Lang.Message("Por_favor_selecione_os_itens_que_deseja_remover"), MessageBoxImagem.Aviso);
                            return;
                        }
                        else if (dtDados.SelectedItems.Any())
                        {
                            ExcluirDados(TipoRemocaoDadosConjunto.Selecionados);
                        }
                        else
                        {
                            CbMessageBox.Show(Lang.Message("Por_favor_selecione_os_itens_que_deseja_remover"), MessageBoxImagem.Aviso);
                            return;
                        }
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Este_conjunto_esta_vazio"), MessageBoxImagem.Aviso);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Click wrapper. The Executed handler already catches its own errors, so this catch only
        /// covers the call itself.
        /// </summary>
        private void btnExcluirSelecionados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnExcluirDadosSelecionados_Executed(null, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Click wrapper for deleting every item; the Executed handler does the checks.
        /// </summary>
        private void btnExcluirTodos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnExcluirDadosTudo_Executed(null, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Deletes every item of the set from the database; ExcluirDados asks for confirmation
        /// first.
        /// </summary>
        private void btnExcluirDadosTudo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionado() && ValidarConjuntoPorIdUsuarioDeCriacao())
                {
                    if (conjuntoSelecionado.Ligacoes.Any() || conjuntoSelecionado.Entidades.Any())
                    {
                        ExcluirDados(TipoRemocaoDadosConjunto.Todos);
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Este_conjunto_esta_vazio"), MessageBoxImagem.Aviso);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Checks that the tree's selected item holds a set. As a side effect it stores that set in
        /// conjuntoSelecionado, which ValidarConjuntoPorIdUsuarioDeCriacao and the action code then
        /// read, so it must run first. A folder selection shows a message and returns false. With
        /// no selection, the Tag access throws, and the rethrow passes that to the caller's catch.
        /// </summary>
        private bool ValidarSelecionado()
        {
            try
            {
                if (((TreeViewItem)this.tvConjuntos.SelectedItem).Tag is _solrezo.Caseboard.Entities.Conjunto)
                {
                    conjuntoSelecionado = (Conjunto)((TreeViewItem)this.tvConjuntos.SelectedItem).Tag;
                    return true;
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Por_favor_selecione_um_conjunto"), MessageBoxImagem.Informacao);
                    return false;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Passes only when the logged user created conjuntoSelecionado. Delete, data removal, data
        /// deletion and accessibility changes use it.
        /// </summary>
        private bool ValidarConjuntoPorIdUsuarioDeCriacao()
        {
            try
            {
                //Apenas o usuario que criou o conjunto pode editar suas permissões de acessibilidade.
                if (conjuntoSelecionado.UsuarioIDCriacao != App.UsuarioLogado.UsuarioID)
                {
                    CbMessageBox.Show(Lang.Message("Voce_nao_tem_permissao_para_editar_este_conjunto"), MessageBoxImagem.Aviso);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Blocks only when the set is not editable and the user is not its creator: the creator
        /// always passes, and others pass only on editable sets. It reads the selected item's Tag
        /// into a local that hides the field of the same name. Duplicate and rename use it.
        /// </summary>
        private bool ValidarConjuntoPorEdicao()
        {
            try
            {
                Conjunto conjuntoSelecionado = ((TreeViewItem)this.tvConjuntos.SelectedItem).Tag as Conjunto;

                if (conjuntoSelecionado.Editavel == false && App.UsuarioLogado.UsuarioID != conjuntoSelecionado.UsuarioIDCriacao)
                {
                    CbMessageBox.Show(Lang.Message("Esse_conjunto_nao_pode_ser_editado"), MessageBoxImagem.Aviso);
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Métodos Menu Pasta

        #region Métodos Rotina

        /// <summary>
        /// Creates an empty set in the folder that holds the current selection. With no selection, it
        /// is created under the first root, "Meus_Conjuntos", where Inserir gives it a new folder of
        /// its own.
        /// </summary>
        private void btnCriarNovoConjunto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //Descobrir Pai do Item
                TreeViewItem pai;
                //Descobrir Pai do Item
                if (this.treeViewItemSelecionada != null)
                {
                    // treeViewItemSelecionada changes only when a set item is selected, so the
                    // parent found here is the folder of the last selected set.
                    pai = this.treeViewItemSelecionada.Parent as TreeViewItem;
                }
                else
                {
                    // With no set selected yet, Items[0] is the private root, the first item
                    // CarregarTreeViewPastasComRaiz adds.
                    pai = this.tvConjuntos.Items[0] as TreeViewItem;
                }
                //Listar os Nomes de Irmãos para não Deixar Nomes Repetidos
                List<string> listaNomesConjunto = ListarNomesConjuntos(pai);

                (MessageBoxResult resultado, string valor) = CbInserirEditarValor.Show(this, Lang.Label("Novo_Conjunto"), Lang.Label("Nome_do_Conjunto"), "", listaNomesConjunto);

                if (resultado != MessageBoxResult.OK)
                    return;

                List<Entidade> dadosEntidadeSelecionado = new List<Entidade>();
                List<Ligacao> dadosLigacaoSelecionado = new List<Ligacao>();
                Conjunto conjunto = new Conjunto
                {
                    DataCriacao = DateTime.Now,
                    Nome = valor,
                    PastaUsuarioID = (pai.Tag as PastaUsuario)?.ID ?? -1
                };
                // The set is stored empty; both lists passed are new and hold nothing.
                ConjuntoBO.Inserir(App.Modelo, conjunto, dadosEntidadeSelecionado, dadosLigacaoSelecionado, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                // Adds the set to the cache and to the tree beside the current selection, then
                // selects it.
                RecarregarTreeView(conjunto, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Creates a set from the rows selected in the grid. A set must have been loaded and
        /// SelectedItems must not be null; an empty selection passes that check and gives an empty
        /// set. ExploradorCaseboard supplies the name, folder, public flag and editable flag. The
        /// new set stores copies of the two lists, while Inserir gets the originals.
        /// </summary>
        private void btnCriarNovoConjuntoApartirDeSelecao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {

                if (conjuntoSelecionado != null)
                {
                    if (dtDados.SelectedItems != null)
                    {
                        if (!App.VerificaSeUsuarioEstaLogado())
                            return;

                        ExploradorCaseboard criadorNomeConjunto = new ExploradorCaseboard(Ferramenta.AnaliseDeVinculos, true)
                        {
                            TituloJanela = Lang.Label("Novo_Conjunto"),
                            Owner = this
                        };

                        // Only a true dialog result goes on; false or null ends silently.
                        if (criadorNomeConjunto.ShowDialog() == true)
                        {
                            List<_solrezo.Caseboard.Entities.Entidade> dadosEntidadeSelecionado = new List<Entidade>();
                            List<_solrezo.Caseboard.Entities.Ligacao> dadosLigacaoSelecionado = new List<Ligacao>();
                            Conjunto conjunto = new Conjunto
                            {
                                DataCriacao = DateTime.Now,
                                Nome = criadorNomeConjunto.NomeArquivo,
                                PastaUsuarioID = criadorNomeConjunto.IDPastaSelecionada,
                                Publico = criadorNomeConjunto.Publico,
                                Editavel = criadorNomeConjunto.Editavel,
                                UsuarioIDCriacao = App.UsuarioLogado.UsuarioID
                            };

                            foreach (var item in dtDados.SelectedItems)
                            {
                                if (item is Entidade)
                                {
                                    dadosEntidadeSelecionado.Add(item as Entidade);
                                }
                                else if (item is Ligacao)
                                {
                                    dadosLigacaoSelecionado.Add(item as Ligacao);
                                }
                            }

                            conjunto.Entidades = new List<Entidade>(dadosEntidadeSelecionado);
                            conjunto.Ligacoes = new List<Ligacao>(dadosLigacaoSelecionado);

                            ConjuntoBO.Inserir(App.Modelo, conjunto, dadosEntidadeSelecionado, dadosLigacaoSelecionado, App.UsuarioLogado, Ferramenta.AnaliseDeVinculos, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                            // A full rebuild is used because the chosen folder can be anywhere in
                            // the tree. It replaces listaConjuntos and selects the root, which
                            // leaves the grid unchanged, so ManterConjuntoSelecionado then rebinds
                            // the grid to the previously selected set.
                            CarregarTreeViewPastasComRaiz();
                            ManterConjuntoSelecionado(conjuntoSelecionado);
                        }
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Por_favor_selecione_ao_menos_um_item"), MessageBoxImagem.Aviso);
                        return;
                    }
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
        /// Public and editable. The three Executed handlers and the three Click handlers use only
        /// the combinations (true, true), (true, false) and (false, false).
        /// </summary>
        private void btnPublicoEditavel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EditarAcessibilidade(true, true);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Public, but not editable by others.
        /// </summary>
        private void btnPublicoNaoEditavel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EditarAcessibilidade(true, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Private; the editable flag is cleared too.
        /// </summary>
        private void btnPrivado_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EditarAcessibilidade(false, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Click twins of the three commands, with the same flags.
        /// </summary>
        private void btnTornarPublicoEdtitavel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EditarAcessibilidade(true, true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnTornarPublicoNaoEdtitavel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EditarAcessibilidade(true, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnTornarPrivado_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EditarAcessibilidade(false, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Changes who can see and edit the selected set; only its creator may do so. The database
        /// is written first, then the cached set's flags, then an audit entry with the result
        /// Sucesso. The tree is not rebuilt, so the set stays where it is. Any exception writes an
        /// audit entry with the result Erro and the exception text before the message box.
        /// </summary>
        private void EditarAcessibilidade(bool publico, bool editavel)
        {
            try
            {
                if (ValidarSelecionado() && ValidarConjuntoPorIdUsuarioDeCriacao())
                {
                    ConjuntoBO.AlterarAcessibilidade(publico, editavel, App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado, conjuntoSelecionado.ID);
                    conjuntoSelecionado.Publico = publico;
                    conjuntoSelecionado.Editavel = editavel;
                    LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, conjuntoSelecionado.ID, Lang.Label("Conjunto"), Lang.Label("Alterar_Acessibilidade"), Lang.Label("Alterando_acessibilidade_do_conjunto_P0_P1", conjuntoSelecionado.Nome, conjuntoSelecionado.ID), Convert.ToInt32(Ferramenta.AnaliseDeVinculos), Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                    CbMessageBox.Show(Lang.Message("Acessibilidade_alterada_com_sucesso"), MessageBoxImagem.Informacao);
                }
            }
            catch (Exception ex)
            {
                LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, conjuntoSelecionado.ID, Lang.Label("Conjunto"), Lang.Label("Alterar_Acessibilidade"), Lang.Label("Alterando_acessibilidade_do_conjunto_P0_P1", conjuntoSelecionado.Nome, conjuntoSelecionado.ID), Convert.ToInt32(Ferramenta.AnaliseDeVinculos), Lang.Label("Erro"), App.IPMaquina, ex.Message, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Loads the chosen set's data. A null selection, as in the deselect step of the reselect
        /// idiom, returns at once, and a folder leaves the grid as it was. For a set, entities and
        /// links are read again from the database on every selection and stored on the cached
        /// Conjunto; later actions such as duplicate, removal and deletion use them. The grid gets
        /// a new collection with entities first and links second, and each load writes a view entry
        /// to the audit log.
        /// </summary>
        private void tvConjuntos_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if ((TreeViewItem)this.tvConjuntos.SelectedItem == null)
                {
                    return;
                }
                else if (((TreeViewItem)this.tvConjuntos.SelectedItem).Tag is _solrezo.Caseboard.Entities.Conjunto)
                {
                    // Shows a busy cursor until the using block ends, covering both database reads
                    // and the audit write.
                    using (new WaitCursor(TipoCursor.Checkin))
                    {
                        // Cleared before filling, so the new collection holds only this set's
                        // rows.
                        _objetosTemp.Clear();
                        conjuntoSelecionado = (Conjunto)((TreeViewItem)this.tvConjuntos.SelectedItem).Tag;
                        conjuntoSelecionado.Entidades = ConjuntoBO.GetEntidadesConjunto(App.Modelo, conjuntoSelecionado, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                        conjuntoSelecionado.Ligacoes = ConjuntoBO.GetLigacoesConjunto(App.Modelo, conjuntoSelecionado, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

                        if (conjuntoSelecionado.Entidades.Any())
                        {
                            _objetosTemp.AddRange(conjuntoSelecionado.Entidades);
                        }
                        if (conjuntoSelecionado.Ligacoes.Any())
                        {
                            _objetosTemp.AddRange(conjuntoSelecionado.Ligacoes);
                        }

                        _objetos = new ObservableCollection<Objeto>(_objetosTemp);
                        dtDados.ItemsSource = _objetos;

                        LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, conjuntoSelecionado.ID, Lang.Label("Conjunto"), Lang.Label("Visualizar"), Lang.Message("Visualizando_Conjunto"), Convert.ToInt32(Ferramenta.AnaliseDeVinculos), Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Conjuntos_Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens OperacoesConjuntos modally with both caches. Whatever that window returns, the
        /// tree and grid are then cleared and the tree is rebuilt from the database, so changes
        /// made there show up. conjuntoSelecionado still refers to the set loaded before, from the
        /// old cache.
        /// </summary>
        private void btnGerenciarOperacao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var operacoesConjuntos = new OperacoesConjuntos(this.listaConjuntos, this.listaConjuntosPublicos)
                {
                    Owner = this
                };
                operacoesConjuntos.ShowDialog();

                tvConjuntos.Items.Clear();
                // The tree is filled through Items, never through ItemsSource; setting ItemsSource
                // to null keeps it that way before the rebuild adds items.
                tvConjuntos.ItemsSource = null;
                // Empties the grid until a set is selected again.
                dtDados.ItemsSource = null;

                CarregarTreeViewPastasComRaiz();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void DuplicarConjunto(Conjunto conjuntoOrigem)
        {
            if (ValidarSelecionado())
                return;

            List<Conjunto> conjuntosUsuario = ConjuntoBO.GetConjuntosSemObjetos(App.UsuarioLogado, App.DBHelpers[TipoConexao.Analise]);

            (MessageBoxResult resultado, string valor) = CbInserirEditarValor.Show(this, Lang.Label("Duplicar_Conjunto"), Lang.Label("Nome_do_Conjunto"), "", conjuntosUsuario.Select(x => x.Nome).ToList());

            if (resultado != MessageBoxResult.OK)
                return;

            Conjunto conjuntoNovo = new Conjunto
            {
                Nome = valor,
                PastaUsuarioID = conjuntoOrigem.PastaUsuarioID,
                DataCriacao = DateTime.Now,
                Publico = true,
                Editavel = true
            };
        }
        #endregion Métodos Rotina

        #region Copiar do Analise de Vinculos
        /// <summary>
        /// Handles a context-menu choice that selects everything under the selected group header
        /// rows. For each selected row that is a group, it collects the records of its nested
        /// groups and its own records, and each group key's text goes into
        /// SelectionParameters.GruposSelecionados; plain record rows add nothing. The parameters
        /// are kept in dtDados.Tag. The details pane is then redrawn, all rows are selected, and
        /// the pane shows the grouped counts.
        /// </summary>
        private void MenuContextoSelecionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectionParameters prms = new SelectionParameters();
                // The entity and link flags start false; only the group keys are filled here.
                prms.SelecionarEntidades = false;
                prms.SelecionarLigacoes = false;
                prms.GruposSelecionados = new List<string>();
                List<object> itens = new List<object>();

                foreach (GridRowInfo linha in dtDados.SelectionController.SelectedRows)
                {
                    if (linha.NodeEntry.IsGroups)
                    {
                        VirtualGroup grupo = linha.NodeEntry as VirtualGroup;
                        if (grupo.Groups != null)
                            GetLinhasDoGrupo(grupo.Groups, itens, prms);
                        if (grupo.Source != null)
                        {
                            itens.AddRange(grupo.Source);
                            prms.GruposSelecionados.Add(grupo.Key.ToString());
                        }
                    }
                }

                // dtDados.Tag carries the parameters for whatever later reads them from the grid.
                dtDados.Tag = prms;

                //Atualiza a SelectedItem caso todos os grupos apareçam ao mesmo tempo
                dtDados.SelectRows(-1000, -1000);
                VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);

                //Seleciona tudo
                dtDados.SelectAll(true);
                // Runs after SelectAll, so its counts cover every row.
                VisualizarDadosAgrupados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Every grid selection change redraws the details pane, honoring the show-empty checkbox.
        /// </summary>
        private void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            try
            {
                VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Chooses the pane content from the selection: one row shows its attributes, more than one
        /// shows counts by type, and a non-null SelectedItem with an empty list clears the pane.
        /// With SelectedItem null, the pane keeps its previous content. A single row of a type
        /// other than Entidade or Ligacao draws nothing.
        /// </summary>
        private void VisualizarDadoSelecionado(bool? inserirDadosVazios)
        {
            if (dtDados.SelectedItem != null)
            {
                if (dtDados.SelectedItems.Count == 1)
                {
                    if (dtDados.SelectedItems[0] is Entidade)
                    {
                        VisualizarDadosDoItem(dtDados.SelectedItems[0] as Entidade, inserirDadosVazios);
                    }
                    else if (dtDados.SelectedItems[0] is Ligacao)
                    {
                        VisualizarDadosDoItem(dtDados.SelectedItems[0] as Ligacao, inserirDadosVazios);
                    }
                }
                else if (dtDados.SelectedItems.Count > 1)
                {
                    VisualizarDadosAgrupados();
                }
                else
                {
                    rtbVisualizadorDados.SelectAll();
                    rtbVisualizadorDados.Selection.Text = "";
                }
            }
        }

        /// <summary>
        /// Lists one item's attributes in the rich text pane. Model-specific attributes come from
        /// App.Modelo by the item's model name, followed by the visible default attributes; values
        /// come from the item's JSON attributes. Each attribute with a value becomes a paragraph
        /// with its bold display name, a colon and the text. Empty values are skipped unless
        /// inserirDadosVazios is true, in which case only the name is added, in dark gray. An item
        /// of any other type returns before the pane is cleared.
        /// </summary>
        private void VisualizarDadosDoItem(object itemSelecionado, bool? inserirDadosVazios = false)
        {
            List<AtributoModelo> atrsEspecificos = new List<AtributoModelo>();
            List<AtributoModelo> atrsPadroes = new List<AtributoModelo>();
            JObject atrsSelecionado = new JObject();

            if (itemSelecionado is Entidade)
            {
                atrsEspecificos = EntidadeModeloHelper.GetAtributos(App.Modelo, ((Entidade)itemSelecionado).EntidadeModelo.Nome);
                atrsPadroes = AtributoHelper.GetAtributosPadraoEntidade().Where(atr => atr.Visivel).ToList();
                atrsSelecionado = ((Entidade)itemSelecionado).GetJAtributos();
            }
            else if (itemSelecionado is Ligacao)
            {
                atrsEspecificos = LigacaoModeloHelper.GetAtributos(App.Modelo, ((Ligacao)itemSelecionado).LigacaoModelo.Nome);
                atrsPadroes = AtributoHelper.GetAtributosPadraoLigacao().Where(atr => atr.Visivel).ToList();
                atrsSelecionado = ((Ligacao)itemSelecionado).GetJAtributos();
            }
            else
            {
                return;
            }

            // Selecting all and setting the text to empty keeps the same document, so the
            // paragraphs below are added to it.
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";

            // One parameter object is reused: only AtributoModelo is swapped per attribute, and
            // masks are applied with results returned as text.
            AtributoHelperGetParametros ahgp = new AtributoHelperGetParametros()
            {
                AplicarMascara = true,
                RetornarComoString = true,
            };

            foreach (var atributo in atrsEspecificos.Where(atr => atr.Visivel))
            {
                string exibicao = string.Empty;
                ahgp.AtributoModelo = atributo;
                exibicao = AtributoHelper.GetValorAtributo(atrsSelecionado, ahgp)?.ToString();
                // Attributes of these three types are not printed; any non-empty value is shown as
                // the Preenchido label instead. The default attributes below get no such
                // replacement.
                if (atributo.Tipo == TipoDeDado.Digital ||
                    atributo.Tipo == TipoDeDado.Binario ||
                    atributo.Tipo == TipoDeDado.FotoIdentificacao)
                {
                    if (!string.IsNullOrEmpty(exibicao))
                        exibicao = Lang.Label("Preenchido");
                }

                Paragraph atributoParagrafo = new Paragraph();
                atributoParagrafo.LineHeight = 7;
                atributoParagrafo.Inlines.Add(new Bold(new Run(atributo.NomeExibicao + ": ")));
                if (!string.IsNullOrEmpty(exibicao))
                {
                    atributoParagrafo.Inlines.Add(new Run(exibicao));
                    rtbVisualizadorDados.Document.Blocks.Add(atributoParagrafo);
                }
                else if (inserirDadosVazios == true)
                {
                    atributoParagrafo.Foreground = System.Windows.Media.Brushes.DarkGray;
                    rtbVisualizadorDados.Document.Blocks.Add(atributoParagrafo);
                }
            }
            // Default attributes come after the specific ones and follow the same empty-value
            // rule.
            foreach (var atributo in atrsPadroes.Where(atr => atr.Visivel))
            {
                string exibicao = string.Empty;
                ahgp.AtributoModelo = atributo;
                exibicao = AtributoHelper.GetValorAtributo(atrsSelecionado, ahgp)?.ToString();

                Paragraph atributoParagrafo = new Paragraph();
                atributoParagrafo.LineHeight = 7;
                atributoParagrafo.Inlines.Add(new Bold(new Run(atributo.NomeExibicao + ": ")));
                if (!string.IsNullOrEmpty(exibicao))
                {
                    atributoParagrafo.Inlines.Add(new Run(exibicao));
                    rtbVisualizadorDados.Document.Blocks.Add(atributoParagrafo);
                }
                else if (inserirDadosVazios == true)
                {
                    atributoParagrafo.Foreground = System.Windows.Media.Brushes.DarkGray;
                    rtbVisualizadorDados.Document.Blocks.Add(atributoParagrafo);
                }
            }
        }

        /// <summary>
        /// Summarizes a multi-row selection. Selected entities are counted per model display name,
        /// and links likewise; each kind is headed by a bold label that appears only if that kind
        /// has at least one row. Example: three entities of model P, one of model T and two links
        /// of model V give the entity label, "P: 3", "T: 1", the link label and "V: 2". Groups keep
        /// the order in which their model first appears in the selection.
        /// </summary>
        private void VisualizarDadosAgrupados()
        {
            rtbVisualizadorDados.SelectAll();
            rtbVisualizadorDados.Selection.Text = "";
            //Dados agrupados
            var agrdadosEntidades = dtDados.SelectedItems.OfType<Entidade>()
                                                        .GroupBy(ent => ent.EntidadeModelo.NomeExibicao)
                                                        .Select(gru => (gru.Key, gru.Count()));
            var agrdadosLigacoes = (dtDados.SelectedItems.OfType<Ligacao>())
                                                          .GroupBy(ent => ent.LigacaoModelo.NomeExibicao)
                                                          .Select(gru => (gru.Key, gru.Count()));
            // it stays true until the first line of a kind has been written, so each header is
            // written once; it is reset between the two kinds.
            bool it = true;
            foreach ((string, int) agr in agrdadosEntidades)
            {
                if (it)
                {
                    Paragraph atributoParagrafo = new Paragraph();
                    atributoParagrafo.LineHeight = 7;
                    atributoParagrafo.Inlines.Add(new Bold(new Run(Lang.Label("Entidades_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(atributoParagrafo);
                }
                Paragraph atributoParagrafo2 = new Paragraph();
                atributoParagrafo2.LineHeight = 7;
                atributoParagrafo2.Inlines.Add(new Run(agr.Item1 + ": " + agr.Item2.ToString()));
                rtbVisualizadorDados.Document.Blocks.Add(atributoParagrafo2);
                it = false;
            }
            it = true;
            foreach ((string, int) agr in agrdadosLigacoes)
            {
                if (it)
                {
                    Paragraph atributoParagrafo = new Paragraph();
                    atributoParagrafo.LineHeight = 7;
                    atributoParagrafo.Inlines.Add(new Bold(new Run(Lang.Label("Ligacoes_Selecionadas") + ":")));
                    rtbVisualizadorDados.Document.Blocks.Add(atributoParagrafo);
                }
                Paragraph atributoParagrafo2 = new Paragraph();
                atributoParagrafo2.LineHeight = 7;
                atributoParagrafo2.Inlines.Add(new Run(agr.Item1 + ": " + agr.Item2.ToString()));
                rtbVisualizadorDados.Document.Blocks.Add(atributoParagrafo2);
                it = false;
            }
        }

        /// <summary>
        /// Redraws the pane with the new checkbox state, so empty attributes appear or disappear at
        /// once.
        /// </summary>
        private void cbMostrarVazios_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Selection controller installed on dtDados in the constructor. HandlePointerOperations
        /// only calls the base, so pointer handling is the library's own. The two private helpers
        /// work through the base DataGrid property.
        /// </summary>
        public class GridSelectionControllerExt : GridSelectionController
        {
            private SfDataGrid datagrid;

            public GridSelectionControllerExt(SfDataGrid dataGrid)
                : base(dataGrid)
            {
                datagrid = dataGrid;
            }

            /// <summary>
            /// Makes SelectedIndex the record index of the first selected row, or -1 when none is
            /// selected, and SelectedItem the first selected item, or null.
            /// </summary>
            private void RefreshSelectedIndex()
            {
                DataGrid.SelectedIndex = SelectedRows.Count > 0 ? GridIndexResolver.ResolveToRecordIndex(this.DataGrid, SelectedRows[0].RowIndex) : -1;
                DataGrid.SelectedItem = DataGrid.SelectedItems.Count > 0 ? DataGrid.SelectedItems[0] : null;
            }

            public override void HandlePointerOperations(GridPointerEventArgs args, Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex rowColumnIndex)
            {
                base.HandlePointerOperations(args, rowColumnIndex);
            }
            /// <summary>
            /// Selects the rows of an expanded group. For a leaf group, it finds the display index
            /// of each record, keeps the last one, and selects from the group's row to that
            /// record's row; for example, a group at display index 4 with records at 5, 6 and 7
            /// selects the rows for 4 through 7. For a group with subgroups, it recurses into each
            /// child and then selects from the parent's row to the child's header row. Null or
            /// collapsed groups are ignored.
            /// </summary>
            private void CheckGroup(Group group)
            {
                if (group != null)
                {
                    if (group.Groups == null && group.IsExpanded)
                    {
                        int groupindex_s = DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(group);
                        int groupindex = GridIndexResolver.ResolveToRowIndex(DataGrid, groupindex_s);
                        int child = 0;

                        foreach (RecordEntry recordentry in group.Records)
                        {
                            child = DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(recordentry);
                        }

                        int childindex = GridIndexResolver.ResolveToRowIndex(DataGrid, child);
                        DataGrid.SelectionController.SelectRows(groupindex, childindex);
                        return;
                    }
                    else if (group.IsExpanded)
                    {
                        foreach (Group childgroup in group.Groups)
                        {
                            CheckGroup(childgroup);
                            int groupindex_s = DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(group);
                            int groupindex = GridIndexResolver.ResolveToRowIndex(DataGrid, groupindex_s);
                            int child = DataGrid.View.TopLevelGroup.DisplayElements.IndexOf(childgroup);
                            int childindex = GridIndexResolver.ResolveToRowIndex(DataGrid, child);
                            DataGrid.SelectionController.SelectRows(groupindex, childindex);
                        }
                    }
                }
            }
        }
        #endregion Copiar do Analise de Vinculos
        #region enviar para
        /// <summary>
        /// Opens SaidaDeDados modally with the selected rows split into entities and links. A null
        /// selection gives a warning; an empty one opens the window with two empty lists.
        /// </summary>
        private void EnviarParaSaidaDeDados()
        {
            try
            {
                if (dtDados.SelectedItems != null)
                {
                    List<Entidade> entidadesSelecionadas = new List<Entidade>();
                    List<Ligacao> ligacoesSelecionadas = new List<Ligacao>();

                    foreach (var item in dtDados.SelectedItems)
                    {
                        if (item is Entidade)
                        {
                            entidadesSelecionadas.Add(item as Entidade);
                        }
                        else if (item is Ligacao)
                        {
                            ligacoesSelecionadas.Add(item as Ligacao);
                        }
                    }

                    Window saidaDeDados = new SaidaDeDados(entidadesSelecionadas, ligacoesSelecionadas, Ferramenta.AnaliseDeVinculos, null)
                    {
                        Owner = this
                    };
                    saidaDeDados.ShowDialog();
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Por_favor_selecione_ao_menos_um_item"), MessageBoxImagem.Aviso);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends every row of the grid, not just the selected ones, to link analysis, after the
        /// login, license and empty-grid checks. The grid holds only entities and links, so
        /// everything that is not an Entidade is taken as a Ligacao. When an AnaliseDeVinculos
        /// window opened this one, the data goes onto its board and this window closes; otherwise a
        /// new analysis window opens, owned by the main window.
        /// </summary>
        private void btnEnviarParaAnalise_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos)) return;

                if (((ObservableCollection<Objeto>)dtDados.ItemsSource).Count() == 0)
                {
                    CbMessageBox.Show(Lang.Message("O_conjunto_selecionado_esta_vazio_Selecione_um_conjunto_com_dados"), MessageBoxImagem.Aviso);
                    return;
                }

                List<Entidade> entidadesSelecionadas = new List<Entidade>();
                List<Ligacao> ligacoesSelecionadas = new List<Ligacao>();

                foreach (var item in (ObservableCollection<Objeto>)dtDados.ItemsSource)
                {
                    if (item is Entidade)
                    {
                        entidadesSelecionadas.Add(item as Entidade);
                    }
                    else
                    {
                        ligacoesSelecionadas.Add(item as Ligacao);
                    }
                }

                // DialogResult can be set only when this window was opened with ShowDialog;
                // otherwise WPF throws InvalidOperationException, which lands in the catch below.
                if (!(JanelaChamadora is null) && JanelaChamadora is AnaliseDeVinculos)
                {
                    AnaliseDeVinculos analise = (JanelaChamadora as AnaliseDeVinculos);
                    analise.Board.InserirDados(entidadesSelecionadas, ligacoesSelecionadas, false);
                    // ColecaoDeItensAlterada lets the analysis window react to the items just
                    // inserted on its board.
                    analise.ColecaoDeItensAlterada();

                    dtDados.SelectedItem = null;
                    DialogResult = true;
                    Close();
                }
                else
                {
                    Window analiseDeVinculos = new AnaliseDeVinculos(entidadesSelecionadas, ligacoesSelecionadas)
                    {
                        Owner = Application.Current.MainWindow
                    };
                    analiseDeVinculos.Show();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same flow as btnEnviarParaAnalise_Executed for the chart tool: the whole grid goes to a
        /// calling GraficoMain or to a new one.
        /// </summary>
        private void btnEnviarParaGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico)) return;

                if (((ObservableCollection<Objeto>)dtDados.ItemsSource).Count() == 0)
                {
                    CbMessageBox.Show(Lang.Message("O_conjunto_selecionado_esta_vazio_Selecione_um_conjunto_com_dados"), MessageBoxImagem.Aviso);
                    return;
                }

                List<_solrezo.Caseboard.Entities.Entidade> entidadesSelecionadas = new List<Entidade>();
                List<_solrezo.Caseboard.Entities.Ligacao> ligacoesSelecionadas = new List<Ligacao>();

                foreach (var item in (ObservableCollection<Objeto>)dtDados.ItemsSource)
                {
                    if (item is Entidade)
                    {
                        entidadesSelecionadas.Add(item as Entidade);
                    }
                    else
                    {
                        ligacoesSelecionadas.Add(item as Ligacao);
                    }
                }

                if (!(JanelaChamadora is null) && JanelaChamadora is GraficoMain)
                {
                    (JanelaChamadora as GraficoMain).InserirDados(entidadesSelecionadas, ligacoesSelecionadas);

                    dtDados.SelectedItem = null;
                    DialogResult = true;
                    Close();
                }
                else
                {
                    Window grafico = new GraficoMain(entidadesSelecionadas, ligacoesSelecionadas)
                    {
                        Owner = Application.Current.MainWindow
                    };
                    grafico.Show();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same flow for the map tool. A calling MapaMain loads the data as a layer named by the
        /// Camada_de_Conjunto label, and a new MapaMain gets null as its first argument.
        /// </summary>
        private void btnEnviarParaMapa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa)) return;

                if (((ObservableCollection<Objeto>)dtDados.ItemsSource).Count() == 0)
                {
                    CbMessageBox.Show(Lang.Message("O_conjunto_selecionado_esta_vazio_Selecione_um_conjunto_com_dados"), MessageBoxImagem.Aviso);
                    return;
                }

                List<_solrezo.Caseboard.Entities.Entidade> entidadesSelecionadas = new List<Entidade>();
                List<_solrezo.Caseboard.Entities.Ligacao> ligacoesSelecionadas = new List<Ligacao>();

                foreach (var item in (ObservableCollection<Objeto>)dtDados.ItemsSource)
                {
                    if (item is Entidade)
                    {
                        entidadesSelecionadas.Add(item as Entidade);
                    }
                    else
                    {
                        ligacoesSelecionadas.Add(item as Ligacao);
                    }
                }

                if (!(JanelaChamadora is null) && JanelaChamadora is MapaMain)
                {
                    (JanelaChamadora as MapaMain).CarregarDadosRecebidosDeOutraFerramenta(entidadesSelecionadas, ligacoesSelecionadas, Lang.Label("Camada_de_Conjunto"));

                    dtDados.SelectedItem = null;
                    DialogResult = true;
                    Close();
                }
                else
                {
                    Window mapa = new MapaMain(null, entidadesSelecionadas, ligacoesSelecionadas)
                    {
                        Owner = Application.Current.MainWindow
                    };
                    mapa.Show();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same flow for temporal patterns. A calling PadroesTemporais window only gets its two
        /// import properties set before this window closes.
        /// </summary>
        private void btnPadroesTemporais_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais)) return;

                if (((ObservableCollection<Objeto>)dtDados.ItemsSource).Count() == 0)
                {
                    CbMessageBox.Show(Lang.Message("O_conjunto_selecionado_esta_vazio_Selecione_um_conjunto_com_dados"), MessageBoxImagem.Aviso);
                    return;
                }

                List<_solrezo.Caseboard.Entities.Entidade> entidadesSelecionadas = new List<Entidade>();
                List<_solrezo.Caseboard.Entities.Ligacao> ligacoesSelecionadas = new List<Ligacao>();

                foreach (var item in (ObservableCollection<Objeto>)dtDados.ItemsSource)
                {
                    if (item is Entidade)
                    {
                        entidadesSelecionadas.Add(item as Entidade);
                    }
                    else
                    {
                        ligacoesSelecionadas.Add(item as Ligacao);
                    }
                }

                if (!(JanelaChamadora is null) && JanelaChamadora is PadroesTemporais)
                {
                    PadroesTemporais analise = (JanelaChamadora as PadroesTemporais);
                    analise.EntidadesImportadas = entidadesSelecionadas;
                    analise.LigacoesImportadas = ligacoesSelecionadas;

                    dtDados.SelectedItem = null;
                    DialogResult = true;
                    Close();
                }
                else
                {
                    Window padrao = new PadroesTemporais(entidadesSelecionadas, ligacoesSelecionadas)
                    {
                        Owner = Application.Current.MainWindow
                    };
                    padrao.Show();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Sends the whole grid to a new Checkin window every time, with the link-analysis tool as
        /// source, even when a calling window exists.
        /// </summary>
        private void btnCheckinBancoTemporario_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BancoTemporario)) return;

                if (((ObservableCollection<Objeto>)dtDados.ItemsSource).Count() == 0)
                {
                    CbMessageBox.Show(Lang.Message("O_conjunto_selecionado_esta_vazio_Selecione_um_conjunto_com_dados"), MessageBoxImagem.Aviso);
                    return;
                }

                List<_solrezo.Caseboard.Entities.Entidade> entidadesSelecionadas = new List<Entidade>();
                List<_solrezo.Caseboard.Entities.Ligacao> ligacoesSelecionadas = new List<Ligacao>();

                foreach (var item in (ObservableCollection<Objeto>)dtDados.ItemsSource)
                {
                    if (item is Entidade)
                    {
                        entidadesSelecionadas.Add(item as Entidade);
                    }
                    else
                    {
                        ligacoesSelecionadas.Add(item as Ligacao);
                    }
                }

                Window saidaDeDados = new Checkin(entidadesSelecionadas, ligacoesSelecionadas, Ferramenta.AnaliseDeVinculos)
                {
                    Owner = Application.Current.MainWindow
                };
                saidaDeDados.Show();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Any add, remove or reset of the grid's group descriptions reassigns GroupObjetoConverter
        /// to every description still present, so grouping of the mixed entity and link rows always
        /// goes through it.
        /// </summary>
        private void GroupColumnDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (sender is GroupColumnDescriptions)
                {
                    foreach (var description in (GroupColumnDescriptions)sender)
                    {
                        description.Converter = new GroupObjetoConverter();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Builds a fresh context menu on each right click, assigns it to the grid and opens it.
        /// Its one submenu sends the selected rows, unlike the ribbon commands, which send the
        /// whole grid.
        /// </summary>
        private void dtDados_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ContextMenu menuContexto = ContextMenuHelper.CriarMenuDeContexto();
            MenuItem miEnviarPara = ContextMenuHelper.CriarItem(Lang.Label("Enviar_selecionados_para"), menuContexto, "Simba_Enviar_Analise_de_Vinculos", null, null);
            ContextMenuHelper.CriarItem(Lang.Label("Analise_de_Vinculos"), miEnviarPara, "Enviar_Analise_Vinculos", MiEnviarSelecionadosParaAnaliseDeVinculos_Click, null);
            ContextMenuHelper.CriarItem(Lang.Label("Grafico"), miEnviarPara, "Enviar_Graficos", MiEnviarSelecionadosParaGrafico_Click, null);
            ContextMenuHelper.CriarItem(Lang.Label("Mapa"), miEnviarPara, "Enviar_Mapas", MiEnviarSelecionadosParaMapa_Click, null);
            ContextMenuHelper.CriarItem(Lang.Label("Padroes_Temporais"), miEnviarPara, "Enviar_Busca_Padroes", MiEnviarSelecionadosParaPadroesTemporais_Click, null);
            ContextMenuHelper.CriarItem(Lang.Label("Checkin_no_Banco_Temporario"), miEnviarPara, "Checkin_Banco_Temporario", MiEnviarSelecionadosParaBancoTemporario_Click, null);
            dtDados.ContextMenu = menuContexto;
            menuContexto.IsOpen = true;
        }

        /// <summary>
        /// Selected-rows twin of btnEnviarParaAnalise_Executed; a null or empty selection returns
        /// silently.
        /// </summary>
        private void MiEnviarSelecionadosParaAnaliseDeVinculos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos)) return;
                if (dtDados.SelectedItems == null)
                    return;
                if (dtDados.SelectedItems.Count > 0)
                {
                    List<Entidade> entidadesSelecionadas = new List<Entidade>();
                    List<Ligacao> ligacoesSelecionadas = new List<Ligacao>();
                    foreach (var item in dtDados.SelectedItems)
                    {
                        if (item is Entidade)
                        {
                            entidadesSelecionadas.Add(item as Entidade);
                        }
                        else
                        {
                            ligacoesSelecionadas.Add(item as Ligacao);
                        }
                    }

                    if (!(JanelaChamadora is null) && JanelaChamadora is AnaliseDeVinculos)
                    {
                        AnaliseDeVinculos analise = (JanelaChamadora as AnaliseDeVinculos);
                        analise.Board.InserirDados(entidadesSelecionadas, ligacoesSelecionadas, false);
                        analise.ColecaoDeItensAlterada();

                        dtDados.SelectedItem = null;
                        DialogResult = true;
                        Close();
                    }
                    else
                    {

                        Window analiseDeVinculos = new AnaliseDeVinculos(entidadesSelecionadas, ligacoesSelecionadas)
                        {
                            Owner = Application.Current.MainWindow
                        };
                        analiseDeVinculos.Show();

                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// The chart variant also checks that the grid is not empty, and it warns on a null
        /// selection; an empty selection passes and sends two empty lists.
        /// </summary>
        private void MiEnviarSelecionadosParaGrafico_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico)) return;

                if (((ObservableCollection<Objeto>)dtDados.ItemsSource).Count() == 0)
                {
                    CbMessageBox.Show(Lang.Message("O_conjunto_selecionado_esta_vazio_Selecione_um_conjunto_com_dados"), MessageBoxImagem.Aviso);
                    return;
                }

                if (dtDados.SelectedItems != null)
                {
                    List<Entidade> entidadesSelecionadas = new List<Entidade>();
                    List<Ligacao> ligacoesSelecionadas = new List<Ligacao>();

                    foreach (var item in dtDados.SelectedItems)
                    {
                        if (item is Entidade)
                        {
                            entidadesSelecionadas.Add(item as Entidade);
                        }
                        else
                        {
                            ligacoesSelecionadas.Add(item as Ligacao);
                        }
                    }

                    if (!(JanelaChamadora is null) && JanelaChamadora is GraficoMain)
                    {
                        (JanelaChamadora as GraficoMain).InserirDados(entidadesSelecionadas, ligacoesSelecionadas);

                        dtDados.SelectedItem = null;
                        DialogResult = true;
                        Close();
                    }
                    else
                    {
                        Window grafico = new GraficoMain(entidadesSelecionadas, ligacoesSelecionadas)
                        {
                            Owner = Application.Current.MainWindow
                        };
                        grafico.Show();
                    }
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Por_favor_selecione_ao_menos_um_item"), MessageBoxImagem.Aviso);
                    return;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Map variant; a null or empty selection returns silently.
        /// </summary>
        private void MiEnviarSelecionadosParaMapa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa)) return;

                if (dtDados.SelectedItems == null)
                    return;
                if (dtDados.SelectedItems.Count > 0)
                {
                    List<Entidade> entidadesSelecionadas = new List<Entidade>();
                    List<Ligacao> ligacoesSelecionadas = new List<Ligacao>();
                    foreach (var item in dtDados.SelectedItems)
                    {
                        if (item is Entidade)
                        {
                            entidadesSelecionadas.Add(item as Entidade);
                        }
                        else
                        {
                            ligacoesSelecionadas.Add(item as Ligacao);
                        }
                    }

                    if (!(JanelaChamadora is null) && JanelaChamadora is MapaMain)
                    {
                        (JanelaChamadora as MapaMain).CarregarDadosRecebidosDeOutraFerramenta(entidadesSelecionadas, ligacoesSelecionadas, Lang.Label("Camada_de_Conjunto"));
                        dtDados.SelectedItem = null;
                        DialogResult = true;
                        Close();
                    }
                    else
                    {
                        Window mapa = new MapaMain(null, entidadesSelecionadas, ligacoesSelecionadas)
                        {
                            Owner = Application.Current.MainWindow
                        };
                        mapa.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Temporal-pattern variant, with the same selection rules as the map variant.
        /// </summary>
        private void MiEnviarSelecionadosParaPadroesTemporais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;


                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais)) return;
                if (dtDados.SelectedItems == null)
                    return;
                if (dtDados.SelectedItems.Count > 0)
                {
                    List<Entidade> entidadesSelecionadas = new List<Entidade>();
                    List<Ligacao> ligacoesSelecionadas = new List<Ligacao>();
                    foreach (var item in dtDados.SelectedItems)
                    {
                        if (item is Entidade)
                        {
                            entidadesSelecionadas.Add(item as Entidade);
                        }
                        else
                        {
                            ligacoesSelecionadas.Add(item as Ligacao);
                        }
                    }

                    if (!(JanelaChamadora is null) && JanelaChamadora is PadroesTemporais)
                    {
                        PadroesTemporais analise = (JanelaChamadora as PadroesTemporais);
                        analise.EntidadesImportadas = entidadesSelecionadas;
                        analise.LigacoesImportadas = ligacoesSelecionadas;
                        dtDados.SelectedItem = null;
                        DialogResult = true;
                        Close();
                    }
                    else
                    {
                        Window padrao = new PadroesTemporais(entidadesSelecionadas, ligacoesSelecionadas)
                        {
                            Owner = Application.Current.MainWindow
                        };
                        padrao.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Check-in variant; like the ribbon command, it always opens a new Checkin window.
        /// </summary>
        private void MiEnviarSelecionadosParaBancoTemporario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BancoTemporario)) return;

                if (dtDados.SelectedItems == null)
                    return;
                if (dtDados.SelectedItems.Count > 0)
                {
                    List<Entidade> entidadesSelecionadas = new List<Entidade>();
                    List<Ligacao> ligacoesSelecionadas = new List<Ligacao>();
                    foreach (var item in dtDados.SelectedItems)
                    {
                        if (item is Entidade)
                        {
                            entidadesSelecionadas.Add(item as Entidade);
                        }
                        else
                        {
                            ligacoesSelecionadas.Add(item as Ligacao);
                        }
                    }


                    Window saidaDeDados = new Checkin(entidadesSelecionadas, ligacoesSelecionadas, Ferramenta.AnaliseDeVinculos)
                    {
                        Owner = Application.Current.MainWindow
                    };
                    saidaDeDados.Show();

                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

    }
}
