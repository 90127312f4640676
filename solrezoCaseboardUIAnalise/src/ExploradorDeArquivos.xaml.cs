/*
 * Code-behind for a chromeless window that explores the files of a working environment. It holds
 * the environment's state: its collections, dictionaries, regex searches, tags, per-category
 * counters and tree nodes. The constructor builds the XAML components, calls
 * CarregarEventosRoteados, hands the window to the search control and sets the title, resource
 * keys, colour and chart palette. The Loaded handler builds the ribbon area from the tab list and
 * adds four hidden root nodes to the tree, each with its own handlers. It also links
 * Ambiente.Colecoes to Colecoes, and a loaded workbook is made read-only.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Spreadsheet;
using Syncfusion.Windows.Controls.RichTextBoxAdv;
using Syncfusion.Windows.Edit;
using Syncfusion.Windows.PdfViewer;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Image = System.Windows.Controls.Image;

namespace _solrezo.Caseboard.UI.Analise;

public partial class ExploradorDeArquivos : ChromelessWindow
{
    /// <summary>
    /// Has no storage of its own: reading or writing it reads or writes Window.Title directly.
    /// </summary>
    public string TituloJanela
    {
        get
        {
            return Title;
        }
        set
        {
            Title = value;
        }
    }

    /// <summary>
    /// A resource key, not an image; Loaded uses it to look up the ImageSource for the ribbon
    /// background.
    /// </summary>
    public string Topo { get; set; }

    /// <summary>
    /// Also a resource key; Loaded looks up the ribbon icon with it, and the constructor sets it to
    /// "ExploradorDeArquivos".
    /// </summary>
    public string IconeJanela { get; set; }

    public Brush CorJanela { get; set; }

    /// <summary>
    /// Recomputed from CorJanela on every read, so it follows later changes to CorJanela.
    /// </summary>
    public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);

    public string LogDeErro { get; set; }

    /// <summary>
    /// The constructor sets this to false.
    /// </summary>
    private bool FoiEditado { get; set; }

    private bool ColecaoFoiExcluida { get; set; }

    /// <summary>
    /// Passed to UCRibbonAreaAbas in Loaded after PreencherAbasERibbons has run.
    /// </summary>
    private List<Aba> abas { get; set; } = new List<Aba>();

    public Dictionary<string, string> IndexacaoDosArquivos { get; set; } = new Dictionary<string, string>();

    public List<Dicionario_EA> Dicionarios { get; set; } = new List<Dicionario_EA>();

    public List<ArquivoEvidencia> ArquivosDoAmbiente { get; set; } = new List<ArquivoEvidencia>();

    public List<ArquivoEvidencia> DisponivelParaLigacoes { get; set; } = new List<ArquivoEvidencia>();

    public List<PesquisaRegex> ListaRegex { get; set; } = new List<PesquisaRegex>();

    /// <summary>
    /// Loaded assigns this list to Ambiente.Colecoes, so both names point to the same list object
    /// until either property is reassigned.
    /// </summary>
    public List<Colecao> Colecoes { get; set; } = new List<Colecao>();

    private int Audios { get; set; }

    private int BancoDeDados { get; set; }

    private int Contador { get; set; }

    private int Documentos { get; set; }

    private int Imagens { get; set; }

    private int IndexDaKeyDaListaItensBusca { get; set; }

    private int IndexDaKeyDaListaItensBuscaRegex { get; set; }

    private int IndexDeLetra { get; set; }

    private int Outros { get; set; }

    private int Programas { get; set; }

    private int Videos { get; set; }

    /// <summary>
    /// A getter-only array: the reference can never be replaced, though its elements can still be
    /// written.
    /// </summary>
    private char[] ArrayDeLetras { get; } = "ABCDEFGHIJKLMNOPQRSTUVXYZ".ToCharArray();

    private AmbienteExploradorDeArquivos Ambiente { get; set; } = new AmbienteExploradorDeArquivos();

    /// <summary>
    /// Recomputed on each read from the current environment name; for a name "Caso1" it yields
    /// "Caso1*".
    /// </summary>
    private string AmbienteAlterado => Ambiente.NomeDoAmbiente + "*";

    private Dictionary<string, Hashtable> MetaDadosDisponiveis { get; set; } = new Dictionary<string, Hashtable>();

    private string PalavraChaveBusca { get; set; }

    private string PalavraChaveBuscaRegex { get; set; }

    private string JsonParaAnalise { get; set; }

    private Dictionary<int, int> IndexStartEIndexEndRegex { get; set; } = new Dictionary<int, int>();

    private List<int> indicesOcorrencias { get; set; } = new List<int>();

    private List<int> indicesOcorrenciasRegex { get; set; } = new List<int>();

    private List<ArquivoObjetoDetectado> ObjetosPorTipo { get; set; } = new List<ArquivoObjetoDetectado>();

    private List<_solrezo.Caseboard.Entities.FotoFace> Faces { get; set; } = new List<_solrezo.Caseboard.Entities.FotoFace>();

    private List<MarcadorTag> Marcadores { get; set; } = new List<MarcadorTag>();

    private object ultimoObjetoSelecionado { get; set; }

    private List<Brush> PaletaDeCores { get; set; }

    private List<TreeViewItem> ListaItensResultado { get; set; } = new List<TreeViewItem>();

    /// <summary>
    /// Loaded replaces tviAmbiente, tviMarcadores, tviRegex and tviDicionarios with new instances.
    /// The other node fields keep these initial instances until they are assigned.
    /// </summary>
    private TreeViewItem tviAmbiente { get; set; } = new TreeViewItem();

    private TreeViewItem tviArquivos { get; set; } = new TreeViewItem();

    private TreeViewItem tviAudios { get; set; } = new TreeViewItem();

    private TreeViewItem tviBancoDeDados { get; set; } = new TreeViewItem();

    private TreeViewItem tviDocumentos { get; set; } = new TreeViewItem();

    private TreeViewItem tviImagens { get; set; } = new TreeViewItem();

    private TreeViewItem tviMarcadores { get; set; } = new TreeViewItem();

    private TreeViewItem tviRegex { get; set; } = new TreeViewItem();

    private TreeViewItem tviDicionarios { get; set; } = new TreeViewItem();

    private TreeViewItem tviOutros { get; set; } = new TreeViewItem();

    private TreeViewItem tviProgramas { get; set; } = new TreeViewItem();

    private TreeViewItem tviVideos { get; set; } = new TreeViewItem();

    /// <summary>
    /// Stays null until it is assigned.
    /// </summary>
    private CancellationTokenSource CancelToken { get; set; }

    /// <summary>
    /// Starts as a bare object instance, not null.
    /// </summary>
    public object ObjetoSelecionado { get; set; } = new object();

    public object TelaExterna { get; set; } = new object();

    /// <summary>
    /// Each field is its own RoutedCommand instance, so a btn field and its matching Atalho field
    /// are distinct commands. Routed commands are matched by instance, not by name.
    /// </summary>
    private RoutedCommand btnNovoAmbiente = new RoutedCommand();

    private RoutedCommand AtalhoNovoAmbiente = new RoutedCommand();

    private RoutedCommand btnAbrirAmbiente = new RoutedCommand();

    private RoutedCommand AtalhoAbrirAmbiente = new RoutedCommand();

    private RoutedCommand btnSalvarAmbiente = new RoutedCommand();

    private RoutedCommand AtalhoSalvarAmbiente = new RoutedCommand();

    private RoutedCommand btnSalvarAmbienteComo = new RoutedCommand();

    private RoutedCommand AtalhoSalvarAmbienteComo = new RoutedCommand();

    private RoutedCommand btnAdicionarColecao = new RoutedCommand();

    private RoutedCommand AtalhoAdicionarColecao = new RoutedCommand();

    private RoutedCommand btnExcluirColecao = new RoutedCommand();

    private RoutedCommand btnEditarColecao = new RoutedCommand();

    private RoutedCommand btnAdicionarEvidencia = new RoutedCommand();

    private RoutedCommand btnExcluirEvidencia = new RoutedCommand();

    private RoutedCommand btnEditarEvidencia = new RoutedCommand();

    private RoutedCommand btnAnaliseDeCluster = new RoutedCommand();

    private RoutedCommand AtalhoAnaliseDeCluster = new RoutedCommand();

    private RoutedCommand btnAnalisarVinculos = new RoutedCommand();

    private RoutedCommand AtalhoAnalisarVinculos = new RoutedCommand();

    private RoutedCommand btnPesquisarFaces = new RoutedCommand();

    private RoutedCommand AtalhoPesquisarFaces = new RoutedCommand();

    private RoutedCommand btnResumoProcessamento = new RoutedCommand();

    private RoutedCommand AtalhoResumoProcessamento = new RoutedCommand();

    private RoutedCommand btnPesquisarOCR = new RoutedCommand();

    private RoutedCommand AtalhoPesquisarOCR = new RoutedCommand();

    private RoutedCommand btnPesquisarObjetos = new RoutedCommand();

    private RoutedCommand AtalhoPesquisarObjeto = new RoutedCommand();

    private RoutedCommand btnAnaliseDeVinculos = new RoutedCommand();

    private RoutedCommand AtalhoAnaliseDeVinculos = new RoutedCommand();

    private RoutedCommand btnMapa = new RoutedCommand();

    private RoutedCommand AtalhoMapa = new RoutedCommand();

    private RoutedCommand btnGrafico = new RoutedCommand();

    private RoutedCommand AtalhoGrafico = new RoutedCommand();

    private RoutedCommand btnPadroesTemporais = new RoutedCommand();

    private RoutedCommand AtalhoPadroesTemporais = new RoutedCommand();

    private RoutedCommand btnConjuntos = new RoutedCommand();

    private RoutedCommand AtalhoConjuntos = new RoutedCommand();

    private RoutedCommand btnEnviarParaReconhecimentoFacial = new RoutedCommand();

    private RoutedCommand AtalhoEnviarParaReconhecimentoFacial = new RoutedCommand();

    private RoutedCommand btnPesquisarTexto = new RoutedCommand();

    private RoutedCommand AtalhoPesquisarTexto = new RoutedCommand();

    private RoutedCommand btnAnotacoes = new RoutedCommand();

    private RoutedCommand AtalhoAnotacoes = new RoutedCommand();

    /// <summary>
    /// The only command here with no separate Atalho counterpart.
    /// </summary>
    private RoutedCommand AnaliseDoJson = new RoutedCommand();

    public ExploradorDeArquivos()
    {
        // Must run first, so that the named XAML controls used below (ucBuscaEA, sbStatusBar)
        // exist.
        InitializeComponent();
        CarregarEventosRoteados();
        // Runs before the title, colour and palette are set, so at that moment the search control
        // gets a window whose properties are not yet filled in.
        ucBuscaEA.GetDadosDoAmbiente(this);
        TituloJanela = Lang.Label("Explorador_Arquivos");
        IconeJanela = "ExploradorDeArquivos";
        Topo = "Topo_Explorador_Arquivos";
        // The "as" cast yields null if the resource is not a SolidColorBrush, and that null then
        // becomes both backgrounds below.
        CorJanela = Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
        // The CustomColor resource must be a ChartColorModel, because the result of the cast is
        // used at once.
        PaletaDeCores = (Application.Current.Resources["CustomColor"] as ChartColorModel).GetBrushes(ChartColorPalette.Custom);
        // The window and the status bar share the same brush instance.
        base.Background = CorJanela;
        sbStatusBar.Background = CorJanela;
        FoiEditado = false;
    }

    /// <summary>
    /// Any exception in the setup is caught and shown in a message box, so a failure leaves a
    /// partly built tree and ribbon instead of breaking the load.
    /// </summary>
    private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            PreencherAbasERibbons();
            // Icon and background are looked up with the IconeJanela and Topo keys; an "as" cast
            // gives null for a missing or wrongly typed resource.
            UCRibbonAreaAbas child = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource
            };
            // A fresh node that replaces the field's initial instance. It gets only a left-click
            // handler and no context menu.
            tviAmbiente = new TreeViewItem();
            tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente"), "ExploradorArquivos_Cor");
            tviAmbiente.Padding = new Thickness(5.0);
            tviAmbiente.IsExpanded = true;
            tviAmbiente.MouseLeftButtonUp += tviAmbiente_MouseLeftButtonUp;
            tviMarcadores = new TreeViewItem();
            tviMarcadores.Header = new UCTreeViewItem(Lang.Label("Etiquetas"), "Ico_Tags");
            tviMarcadores.Padding = new Thickness(5.0);
            tviMarcadores.IsExpanded = true;
            // The tags node handles key up, left click and right button down, and gets a context
            // menu whose only item is Adicionar, wired to NovoMarcador_Click.
            tviMarcadores.KeyUp += TviMarcadores_KeyUp;
            tviMarcadores.MouseLeftButtonUp += tviMarcadores_MouseLeftButtonUp;
            tviMarcadores.MouseRightButtonDown += tviMarcadores_MouseRightButtonDown;
            ContextMenu contextMenuMarcadores = new ContextMenu();
            MenuItem menuItemNovoMarcador = new MenuItem();
            menuItemNovoMarcador.Header = Lang.Label("Adicionar");
            menuItemNovoMarcador.Icon = new Image
            {
                Source = (Application.Current.Resources["Lista_Adicioanr"] as ImageSource),
                Stretch = Stretch.Uniform
            };
            menuItemNovoMarcador.Click += NovoMarcador_Click;
            contextMenuMarcadores.Items.Add(menuItemNovoMarcador);
            tviMarcadores.ContextMenu = contextMenuMarcadores;
            // Unlike the tags node, the regex node gets no left-click handler, only key up, right
            // button down and a one-item context menu.
            tviRegex = new TreeViewItem();
            tviRegex.Header = new UCTreeViewItem(Lang.Label("Regex"), "Arquivo_Busca_Line");
            tviRegex.Padding = new Thickness(5.0);
            tviRegex.IsExpanded = true;
            tviRegex.KeyUp += TviRegex_KeyUp;
            tviRegex.MouseRightButtonDown += tviRegex_MouseRightButtonDown;
            ContextMenu contextMenuRegex = new ContextMenu();
            MenuItem menuItemAdicionarRegex = new MenuItem();
            menuItemAdicionarRegex.Header = Lang.Label("Adicionar");
            menuItemAdicionarRegex.Icon = new Image
            {
                Source = (Application.Current.Resources["Atributo_Adicionar"] as ImageSource),
                Stretch = Stretch.Uniform
            };
            menuItemAdicionarRegex.Click += btnAdicionarRegex_Click;
            contextMenuRegex.Items.Add(menuItemAdicionarRegex);
            tviRegex.ContextMenu = contextMenuRegex;
            // Built the same way as the regex node: key up, right button down and one Adicionar
            // item wired to btnAdicionarDicionario_Click.
            tviDicionarios = new TreeViewItem();
            tviDicionarios.Header = new UCTreeViewItem(Lang.Label("Dicionarios"), "Livro_Line");
            tviDicionarios.Padding = new Thickness(5.0);
            tviDicionarios.IsExpanded = true;
            tviDicionarios.KeyUp += TviDicionarios_KeyUp;
            tviDicionarios.MouseRightButtonDown += tviDicionario_MouseRightButtonDown;
            ContextMenu contextMenuDicionarios = new ContextMenu();
            MenuItem menuItemAdicionarDicionario = new MenuItem();
            menuItemAdicionarDicionario.Header = Lang.Label("Adicionar");
            menuItemAdicionarDicionario.Icon = new Image
            {
                Source = (Application.Current.Resources["CadastroRapido_Cor"] as ImageSource),
                Stretch = Stretch.Uniform
            };
            menuItemAdicionarDicionario.Click += btnAdicionarDicionario_Click;
            contextMenuDicionarios.Items.Add(menuItemAdicionarDicionario);
            tviDicionarios.ContextMenu = contextMenuDicionarios;
            // The order of insertion sets the top-to-bottom order in the tree: environment, tags,
            // regex, dictionaries.
            tvAmbienteDeTrabalho.Items.Add(tviAmbiente);
            tvAmbienteDeTrabalho.Items.Add(tviMarcadores);
            tvAmbienteDeTrabalho.Items.Add(tviRegex);
            tvAmbienteDeTrabalho.Items.Add(tviDicionarios);
            // Collapsed nodes stay in the tree but are hidden and take no layout space until their
            // Visibility is changed.
            tviAmbiente.Visibility = Visibility.Collapsed;
            tviMarcadores.Visibility = Visibility.Collapsed;
            tviRegex.Visibility = Visibility.Collapsed;
            tviDicionarios.Visibility = Visibility.Collapsed;
            // A reference assignment: collections added to Colecoes afterwards are also seen
            // through Ambiente.Colecoes.
            Ambiente.Colecoes = Colecoes;
            // Attached last, so if any earlier step throws, the ribbon area is never placed in
            // borderTopo.
            borderTopo.Child = child;
        }
        catch (Exception ex)
        {
            // Shows only the exception message, with the window's localized label as the caption.
            CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Disables editing only on the grid that is active when the workbook loads, which makes the
    /// view of that sheet read-only.
    /// </summary>
    private void SheetViewer_WorkbookLoaded(object sender, WorkbookLoadedEventArgs args)
    {
        SheetViewer.ActiveGrid.AllowEditing = false;
    }
}
