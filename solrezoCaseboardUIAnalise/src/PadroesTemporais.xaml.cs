/*
 * Searches a set of links for time-ordered patterns that repeat, shows them in two grids and draws
 * the selected one on the window's own board. The user marks date and time attributes of link
 * types in a tree, and those marks are kept in _camposUtilizados. The search turns each link
 * carrying a marked date into a timestamped edge between its two endpoint entities and runs
 * Graph.FindPatterns on a BackgroundWorker with a time window, a minimum order and a minimum
 * repetition count. Selecting a result row fills the shared lists _entidadesPadraoSelecionado and
 * _ligacoesPadraoSelecionado, which the highlight and send-to commands then read. Marks must
 * therefore exist before a search, and a pattern must be selected before the send commands have
 * anything to work on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Syncfusion.Data;
using Application = System.Windows.Application;
using _solrezo.Languages;
using Color = System.Drawing.Color;
using FontWeights = System.Windows.FontWeights;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PadroesTemporais.xaml
    /// </summary>
    public partial class PadroesTemporais
    {
        /// <summary>
        /// Static routed commands shared by every instance of the window. CarregarEventosRoteados
        /// binds each one to its handler on this window, and PreencherAbasERibbons attaches it to a
        /// ribbon button.
        /// </summary>
        public static RoutedCommand btnNovaBusca = new RoutedCommand();
        public static RoutedCommand btnDestacarPadrao = new RoutedCommand();
        public static RoutedCommand btnBuscarPadroes = new RoutedCommand();
        public static RoutedCommand btnAnaliseVinculos = new RoutedCommand();
        public static RoutedCommand btnGrafico = new RoutedCommand();
        public static RoutedCommand btnCheckin = new RoutedCommand();
        public static RoutedCommand btnCheckinBancoTemporario = new RoutedCommand();
        public static RoutedCommand btnCheckinColab = new RoutedCommand();
        public static RoutedCommand btnConjuntos = new RoutedCommand();
        public static RoutedCommand btnPesquisaVisual = new RoutedCommand();
        public static RoutedCommand btnImportarDados = new RoutedCommand();
        
        /// <summary>
        /// Thin wrapper over Window.Title, so setting it in CarregarJanela changes the visible
        /// caption.
        /// </summary>
        public string TituloJanela
        {
            get { return Title; }
            set { Title = value; }
        }
        /// <summary>
        /// Resource key of the header icon. CarregarJanela sets it and then looks it up in
        /// Application.Current.Resources.
        /// </summary>
        public string IconeJanela { get; set; }
        /// <summary>
        /// Resource key of the header background image, resolved the same way as IconeJanela.
        /// </summary>
        public string Topo { get; set; }
        /// <summary>
        /// Taken from the application resource "CorPadroesTemporais". It is null if that resource
        /// is missing or is not a SolidColorBrush.
        /// </summary>
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura => UTILS.ImagemHelper.EscurecerCor(CorJanela);
        
        private Board _board;
        /// <summary>
        /// Link-analysis window handed to the third constructor. While it is null,
        /// VerificarSeTemBoard leaves the highlight command disabled and DestacarPadrao does
        /// nothing.
        /// </summary>
        private AnaliseDeVinculos analiseDeVinculos;
        /// <summary>
        /// Ribbon tabs built by PreencherAbasERibbons. They must be filled before CarregarJanela,
        /// which passes them to UCRibbonAreaAbas.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// One record per marked tree item. nomeObjeto is the Name of the link-type item (the link
        /// table name) and nomeCampo is the Name of the attribute item. AlterarSelecaoCampos keeps
        /// at most one DataHora mark, or one Data and one Hora mark, per link type.
        /// </summary>
        private readonly List<CampoDataHora> _camposUtilizados = new List<CampoDataHora>();
        private readonly CheckBox _cbDestacarAutomatico = new CheckBox();
        private readonly DispatcherTimer _dispatcherTimer = new DispatcherTimer();
        /// <summary>
        /// Attribute item that was right-clicked last. All the context-menu handlers act on it, and
        /// its Parent is the link-type item whose Name identifies the table.
        /// </summary>
        private TreeViewItem _itemSelecionado;
        /// <summary>
        /// Filled only for the currently selected pattern. ListarItensDoPadrao clears these lists
        /// and refills them, and a new search clears them too.
        /// </summary>
        private readonly List<Entidade> _entidadesPadraoSelecionado = new List<Entidade>();
        /// <summary>
        /// Holds every edge of every repetition of the selected pattern in row order. Consumers
        /// call Distinct because the same link can occur more than once.
        /// </summary>
        private readonly List<Ligacao> _ligacoesPadraoSelecionado = new List<Ligacao>();
        private readonly List<List<NoPadrao>> _padroesEncontrados = new List<List<NoPadrao>>();
        /// <summary>
        /// Public so that the Importador dialog, which is given this window, can fill the list.
        /// btnImportarDados_Executed adopts these lists only when both are non-empty.
        /// </summary>
        public List<Entidade> EntidadesImportadas = new List<Entidade>();
        public List<Ligacao> LigacoesImportadas = new List<Ligacao>();
        /// <summary>
        /// Working data set that the search and the tree read. It is set by the constructors, by
        /// import, or lazily through EntidadesEnviadas.
        /// </summary>
        private List<Entidade> _entidades;
        private List<Ligacao> _ligacoes;
        /// <summary>
        /// True while the three undoable colour actions recorded by DestacarPadrao are on the
        /// parent board's undo stack. RemoverDestaque undoes them and clears the flag.
        /// </summary>
        private bool DestacadoAnaliseDeVinculos = false;

        /// <summary>
        /// Result of the last FindPatterns run. Worker_DoWork writes it on a worker thread, and
        /// Worker_RunWorkerCompleted reads it on the UI thread and may replace it with a filtered
        /// list.
        /// </summary>
        private List<Pattern<Objeto, Ligacao>> patterns
        {
            get;
            set;
        } = new List<Pattern<Objeto, Ligacao>>();

        /// <summary>
        /// The getter creates an empty list on first read instead of returning null. The property
        /// shares its backing field with the search, so assigning it changes the data that gets
        /// searched.
        /// </summary>
        public List<Entidade> EntidadesEnviadas
        {
            get => _entidades ?? (_entidades = new List<Entidade>());
            set => _entidades = value;
        }

        /// <summary>
        /// Same lazy creation as EntidadesEnviadas, over the _ligacoes field that the search and
        /// the tree use.
        /// </summary>
        public List<Ligacao> LigacoesEnviadas
        {
            get => _ligacoes ?? (_ligacoes = new List<Ligacao>());
            set => _ligacoes = value;
        }

        /// <summary>
        /// Runs FindPatterns off the UI thread. Every constructor wires its three handlers, but
        /// only the parameterless constructor enables cancellation.
        /// </summary>
        private readonly BackgroundWorker Worker = new BackgroundWorker();

        /// <summary>
        /// Minimum number of repetitions, parsed from tbRepeticoes when a search starts. It must be
        /// set before RunWorkerAsync because Worker_DoWork reads it.
        /// </summary>
        private int repeticoes { get; set; }
        /// <summary>
        /// Minimum number of items per pattern, parsed from tbNumeroItens when a search starts.
        /// </summary>
        private int ordemMinima { get; set; }
        /// <summary>
        /// Time window in ticks of 100 ns, as returned by BuscaJanelaTempo. It is 0 when the unit
        /// text is not recognised.
        /// </summary>
        private long janelaTempo { get; set; }

        /// <summary>
        /// Opens an empty window. _ligacoes stays null here, so PreencherTreeViewObjetos returns
        /// early and the tree stays empty until data are imported.
        /// </summary>
        public PadroesTemporais()
        {
            using (new WaitCursor(TipoCursor.Caseboard))
            {
                InitializeComponent();
                CarregarEventosRoteados();
                // Must run before CarregarJanela, which builds the ribbon header from the abas
                // list filled here.
                PreencherAbasERibbons();
                Board.ZoomChange += BoardVirtual_ZoomChange;
                CarregarJanela();
                PreencherTreeViewObjetos();
            }

            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.WorkerReportsProgress = true;
            Worker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Opens the window on a given selection. The fields are set before CarregarJanela and
        /// PreencherTreeViewObjetos, so the tree lists the link types of these links.
        /// </summary>
        public PadroesTemporais(List<Entidade> entidadesSelecionadas, List<Ligacao> ligacoesSelecionadas)
        {
            using (new WaitCursor(TipoCursor.Caseboard))
            {
                InitializeComponent();
                CarregarEventosRoteados();
                PreencherAbasERibbons();
                _entidades = entidadesSelecionadas;
                _ligacoes = ligacoesSelecionadas;
                CarregarJanela();
                PreencherTreeViewObjetos();
            }

            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.WorkerReportsProgress = true;
        }

        /// <summary>
        /// Also keeps the link-analysis window, which enables highlighting there. The fields and
        /// the EnviadasÂ properties end up pointing to the same two lists, and the grids are
        /// prepared before the ribbon is built.
        /// </summary>
        public PadroesTemporais(List<Entidade> entidadesSelecionadas, List<Ligacao> ligacoesSelecionadas, AnaliseDeVinculos _analiseDeVinculos)
        {
            using (new WaitCursor(TipoCursor.Caseboard))
            {
                InitializeComponent();
                analiseDeVinculos = _analiseDeVinculos;
                _entidades = entidadesSelecionadas;
                _ligacoes = ligacoesSelecionadas;
                EntidadesEnviadas = entidadesSelecionadas;
                LigacoesEnviadas = ligacoesSelecionadas;
                IniciarDataGrids();
                CarregarEventosRoteados();
                PreencherAbasERibbons();
                CarregarJanela();
                PreencherTreeViewObjetos();
            }

            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.WorkerReportsProgress = true;
        }

        /// <summary>
        /// Only the highlight command has a CanExecute handler. Every other command is always
        /// enabled.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnNovaBusca, btnNovaBusca_Executed));
            CommandBindings.Add(new CommandBinding(btnDestacarPadrao, btnDestacarPadrao_Executed, VerificarSeTemBoard));
            CommandBindings.Add(new CommandBinding(btnBuscarPadroes, btnBuscarPadroes_Executed));
            CommandBindings.Add(new CommandBinding(btnAnaliseVinculos, btnAnaliseVinculos_Executed));
            CommandBindings.Add(new CommandBinding(btnGrafico, btnGrafico_Executed));
            CommandBindings.Add(new CommandBinding(btnCheckin, btnCheckin_Executed));
            CommandBindings.Add(new CommandBinding(btnCheckinBancoTemporario, btnCheckinBancoTemporario_Executed));
            CommandBindings.Add(new CommandBinding(btnCheckinColab, btnCheckinColab_Executed));
            CommandBindings.Add(new CommandBinding(btnConjuntos, btnConjuntos_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisaVisual, btnPesquisaVisual_Executed));
            CommandBindings.Add(new CommandBinding(btnImportarDados, btnImportarDados_Executed));
        }

        /// <summary>
        /// Builds three ribbon tabs: start, send-to and get-data. Each CriarBotao call ties one
        /// button to one of the static commands, and CriarSeparador splits the groups within a tab.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            //=============  ABA Tela Inicial ===============================
            Aba abaTelaInicial = new Aba(Lang.Label("Pagina_Inicial"), true, true);
            BotaoRibbonHelper.CriarBotao(abaTelaInicial, 
                "Adicionar_Padroes", 
                Lang.Label("Novo"), 
                Lang.Label("Nova_Pesquisa"),
                btnNovaBusca);
            
            BotaoRibbonHelper.CriarSeparador(abaTelaInicial);
            BotaoRibbonHelper.CriarBotao(abaTelaInicial,
                "Destacar",
                Lang.Label("Acoes"), 
                Lang.Label("Destacar_Padrao_ML"),
                btnDestacarPadrao);

            BotaoRibbonHelper.CriarSeparador(abaTelaInicial);
            BotaoRibbonHelper.CriarBotao(abaTelaInicial,
                "Buscar_Padroes",
                Lang.Label("Pesquisa"), 
                Lang.Label("Buscar_Padroes_ML"),
                btnBuscarPadroes);
            
            abas.Add(abaTelaInicial);
            
            //=============  ABA Enviar para ===============================
            Aba abaEnviarPara = new Aba(Lang.Label("Enviar_Para_"), true, true);
            BotaoRibbonHelper.CriarBotao(abaEnviarPara, 
                "Enviar_Analise_Vinculos", 
                Lang.Label("Enviar"), 
                Lang.Label("Analise_de_Vinculos_ML"), 
                btnAnaliseVinculos);
            
            BotaoRibbonHelper.CriarBotao(abaEnviarPara, 
                "Enviar_Graficos",
                Lang.Label("Enviar"), 
                Lang.Label("Grafico"),
                btnGrafico);

            BotaoRibbonHelper.CriarBotao(abaEnviarPara, 
                "Checkin",
                Lang.Label("Enviar"), 
                Lang.Label("Checkin"),
                btnCheckin);

            BotaoRibbonHelper.CriarBotao(abaEnviarPara, 
                "Checkin_Banco_Temporario",
                Lang.Label("Enviar"), 
                Lang.Label("Checkin_Banco_Temporario_ML"),
                btnCheckinBancoTemporario);

            BotaoRibbonHelper.CriarBotao(abaEnviarPara, 
                "Checkin_Colab", 
                Lang.Label("Enviar"), 
                Lang.Label("Checkin_Colab_ML"), 
                btnCheckinColab);
            
            BotaoRibbonHelper.CriarBotao(abaEnviarPara, 
                "EXC_Enviar_Conjuntos", 
                Lang.Label("Enviar"), 
                Lang.Label("Conjuntos"), 
                btnConjuntos);
            abas.Add(abaEnviarPara); 
            
            //=============  ABA Obter Dados ===============================
            Aba abaObterDados = new Aba(Lang.Label("Obter_Dados"), true, true);
            BotaoRibbonHelper.CriarBotao(abaObterDados, 
                "PesquisaVisual_Cor", 
                Lang.Label("Pesquisar"), 
                Lang.Label("Pesquisa_Visual"), 
                btnPesquisaVisual);
            
            BotaoRibbonHelper.CriarSeparador(abaObterDados);
            BotaoRibbonHelper.CriarBotao(abaObterDados, 
                "Importar_Dados", 
                Lang.Label("Importar"), 
                Lang.Label("Importar_Dados_ML"), 
                btnImportarDados);
            abas.Add(abaObterDados);
        }

        /// <summary>
        /// Opens a separate empty window created with the parameterless constructor. This window
        /// keeps its own data and results, and only its "use all objects" box is unchecked.
        /// </summary>
        private void btnNovaBusca_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CbUsarTodoObjetosNoPadrao.IsChecked = false;
                PadroesTemporais novaJanelaPadroesTemporais = new PadroesTemporais();
                novaJanelaPadroesTemporais.Show();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Any exception from the highlight is shown as a message instead of being propagated out
        /// of the command.
        /// </summary>
        private void btnDestacarPadrao_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DestacarPadrao();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }
        
        /// <summary>
        /// Starts a search. It validates the inputs, removes any highlight on the parent board,
        /// empties this board and the selection lists, builds the graph on the UI thread and hands
        /// it to the worker.
        /// </summary>
        private void btnBuscarPadroes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!ValidarParametros()) return;
                RemoverDestaque();
                Board.ZerarBoard();
                _padroesEncontrados.Clear();
                _entidadesPadraoSelecionado.Clear();
                _ligacoesPadraoSelecionado.Clear();
                List<Objeto> objetos = new List<Objeto>();
                List<string> tiposEntidadesEncontradas = new List<string>();
                // int.Parse cannot fail on an empty box here, because ValidarParametros has
                // already checked both boxes and required each value to be at least 2.
                repeticoes = int.Parse(tbRepeticoes.Text);
                ordemMinima = int.Parse(tbNumeroItens.Text);
                janelaTempo = BuscaJanelaTempo();
                
                // Groups the marks by link table, so each link type is processed once.
                var camposPorEntidade = _camposUtilizados.GroupBy(cam => cam.nomeObjeto);

                Graph<Objeto, Ligacao> graphObjetos = new Graph<Objeto, Ligacao>();
                foreach (var selecao in camposPorEntidade)
                {
                    // Only the first mark in each group supplies the field that is read as the
                    // link's timestamp below.
                    CampoDataHora campoSelecionado = selecao.First();
                    // Entities whose model table name equals the link table of this group are
                    // gathered into objetos.
                    List<Entidade> entidades = _entidades.Where(ent => ent.EntidadeModelo.NomeTabelaBanco == selecao.First().nomeObjeto).ToList();
                    if (entidades.Count > 0)
                    {
                        objetos = objetos.Union(entidades).ToList();
                    }
                
                    // Only links of the group's table become edges. Links of unmarked types never
                    // enter the graph.
                    List<Ligacao> ligacoes = _ligacoes.Where(lig => lig.LigacaoModelo.NomeTabelaBanco == selecao.First().nomeObjeto).ToList();
                    tiposEntidadesEncontradas.Add(selecao.First().nomeObjeto);
                    if (ligacoes.Count > 0)
                    {
                        foreach (Ligacao ligacao in ligacoes)
                        {
                            Objeto objeto1 = ligacao.EntidadeA;
                            Objeto objeto2 = ligacao.EntidadeB;
                            // A new Vertex is built for each endpoint of each link, keyed by
                            // HashDiscriminadores, with the entity as its Value.
                            Vertex<Objeto> graphObjeto1 = new Vertex<Objeto>(objeto1.HashDiscriminadores) { Value = objeto1 };
                            Vertex<Objeto> graphObjeto2 = new Vertex<Objeto>(objeto2.HashDiscriminadores) { Value = objeto2 };
                
                            //Onde vai ser o meio no caminho do grafo
                            AtributoHelperGetParametros atributoHelperGetParametros = new AtributoHelperGetParametros();
                            atributoHelperGetParametros.AplicarMascara = false;
                            atributoHelperGetParametros.RetornarComoString = false;
                            atributoHelperGetParametros.NomeObjeto = ligacao.LigacaoModelo.NomeExibicao;
                            // Reads the marked field from the "AtributosEspecificos" section of
                            // the link's JSON attributes. When that field is missing or null the
                            // result is DateTime.MinValue, and the next line skips the link, so
                            // undated links never become edges.
                            DateTime dataLigacao = ligacao.GetJAtributos()["AtributosEspecificos"][campoSelecionado.nomeCampo]?.Value<DateTime>() ?? DateTime.MinValue;
                            if (dataLigacao == DateTime.MinValue) continue;
                            // The Ticks copy produces a DateTime with Unspecified kind and the
                            // same instant value, which becomes the edge's time stamp for
                            // FindPatterns.
                            DateTime dataMeio = new DateTime(dataLigacao.Ticks);
                            Edge<Objeto, Ligacao> graphMeio = new Edge<Objeto, Ligacao>(graphObjeto1, graphObjeto2, dataMeio) { Value = ligacao };
                
                            graphObjetos.AddVertex(graphObjeto1);
                            graphObjetos.AddVertex(graphObjeto2);
                            graphObjetos.AddEdge(graphMeio);
                        }
                    }
                }
                
                // The progress bar stays visible until Worker_RunWorkerCompleted hides it.
                // RunWorkerAsync throws if a search is still running, and that error lands in the
                // catch below.
                ucProgressBar.Visibility = Visibility.Visible;
                Worker.RunWorkerAsync(graphObjetos);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }
        
        /// <summary>
        /// Each send handler first checks that a pattern has been selected, then hands off to
        /// EnviarParaSaidaDeDados with the matching tool.
        /// </summary>
        private void btnAnaliseVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionados())
                {
                    EnviarParaSaidaDeDados(Ferramenta.AnaliseDeVinculos);
                }

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionados())
                {
                    EnviarParaSaidaDeDados(Ferramenta.Grafico);
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }
        
        private void btnCheckin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionados())
                {
                    EnviarParaSaidaDeDados(Ferramenta.BancoDeInteligencia);
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        
        private void btnCheckinBancoTemporario_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionados())
                {
                    EnviarParaSaidaDeDados(Ferramenta.BancoTemporario);
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCheckinColab_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ValidarSelecionados();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        
        private void btnConjuntos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (ValidarSelecionados())
                {
                    EnviarParaSaidaDeDados(Ferramenta.Conjuntos);
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the visual search tool through EnviarParaSaidaDeDados, which passes this window to
        /// the new PesquisaVisual.
        /// </summary>
        private void btnPesquisaVisual_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if(_entidadesPadraoSelecionado != null || _ligacoesPadraoSelecionado != null)
                    EnviarParaSaidaDeDados(Ferramenta.PesquisaVisual);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }
        
        /// <summary>
        /// Import requires the licence for the intelligence database tool. The Importador dialog is
        /// modal and fills EntidadesImportadas and LigacoesImportadas on this window.
        /// </summary>
        private void btnImportarDados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if(!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.BancoDeInteligencia, true)) return;
                Importador janelaImportador = new Importador(this);
                janelaImportador.ShowDialog();
                // The working set is replaced only when both imported lists have items. Otherwise
                // the previous data, tree and board stay as they were.
                if (EntidadesImportadas.Count > 0 && LigacoesImportadas.Count > 0)
                {
                    _entidades = EntidadesImportadas;
                    _ligacoes = LigacoesImportadas;
                    PreencherTreeViewObjetos();
                    Board.ZerarBoard();
                    CbMessageBox.Show(Lang.Message("Importacao_realizada_com_sucesso"));
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Resets both grids and prepares the progress bar as indeterminate with its label. The bar
        /// stays hidden until a search makes it visible.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            IniciarDataGrids();
            ucProgressBar.progressBar.IsIndeterminate = true;
            ucProgressBar.progressBar.Progress = 70;
            ucProgressBar.tbLabel.Text = Lang.Message("Buscando_padroes_TP");
        }

        /// <summary>
        /// Requests cancellation only while a search is running.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (Worker.IsBusy)
                    Worker.CancelAsync();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it touches no controls. It only stores the result in
        /// patterns, using the parameters set just before RunWorkerAsync.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Graph<Objeto, Ligacao> graph = e.Argument as Graph<Objeto, Ligacao>;
            patterns = graph.FindPatterns(janelaTempo, ordemMinima, repeticoes);
        }

        /// <summary>
        /// Shows the text passed as UserState on the progress bar. A report without a state leaves
        /// the label unchanged.
        /// </summary>
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
            {
                ucProgressBar.SetLabel(e.UserState.ToString());
            }
        }

        /// <summary>
        /// Runs on the UI thread after FindPatterns finishes, so it may touch the grids and show
        /// messages.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // When the box is checked, a pattern is kept only if its first path touches every
            // entity type that appears at either end of any link in the whole working set. For
            // example, with Pessoa–Telefone and Telefone–Veiculo links in the data, the required
            // types are Pessoa, Telefone and Veiculo. A pattern whose first path joins only Pessoa
            // and Telefone is then dropped.
            if (CbUsarTodoObjetosNoPadrao.IsChecked == true)
            {
                List<Pattern<Objeto, Ligacao>> patternsCompletos = new List<Pattern<Objeto, Ligacao>>();
                List<string> tiposObjetosSelecionados = new List<string>();
                foreach (var lig in _ligacoes)
                {
                    string nomeEntidadeA = lig.EntidadeA.NomeExibicao;
                    string nomeEntidadeB = lig.EntidadeB.NomeExibicao;
                    if (!tiposObjetosSelecionados.Contains(nomeEntidadeA))
                    {
                        tiposObjetosSelecionados.Add(nomeEntidadeA);
                    }
                    if (!tiposObjetosSelecionados.Contains(nomeEntidadeB))
                    {
                        tiposObjetosSelecionados.Add(nomeEntidadeB);
                    }
                }
                
                foreach (var padrao in patterns)
                {
                    // Only the first path of each pattern is checked. A pattern with no paths is
                    // dropped whenever the filter is on.
                    var path = padrao.Paths.FirstOrDefault();
                    if (path != null)
                    {
                        List<string> objetosEncontrados = new List<string>();
                        foreach (var edge in path.Edges)
                        {
                            string nomeEntidadeA = edge.Value.EntidadeA.NomeExibicao;
                            string nomeEntidadeB = edge.Value.EntidadeB.NomeExibicao;
                            if (!objetosEncontrados.Contains(nomeEntidadeA))
                            {
                                objetosEncontrados.Add(nomeEntidadeA);
                            }
                            if (!objetosEncontrados.Contains(nomeEntidadeB))
                            {
                                objetosEncontrados.Add(nomeEntidadeB);
                            }
                        }

                        if (tiposObjetosSelecionados.All(objetosEncontrados.Contains))
                        {
                            patternsCompletos.Add(padrao);
                        }
                    }

                }
                patterns = patternsCompletos;
            }

            // The handler is detached while the grid is rebuilt, so that replacing its DataContext
            // cannot fire it against a stale Tag or index. It is attached again at the end.
            dgPadroesEncontrados.SelectionChanged -= dgPadroesEncontrados_SelectionChanged;

            ucProgressBar.Visibility = Visibility.Hidden;
            if (patterns.Any())
            {
                // The message shows the number of patterns that remain after the optional filter.
                CbMessageBox.Show(Lang.Message("Total_de_Padroes_encontrados_p0", new object[] {patterns.Count, MessageBoxBotao.OK, MessageBoxImagem.Informacao}));
                IniciarDataGrids();
                ApresentarPadroesEncontrados(patterns);
            }
            else
            {
                CbMessageBox.Show(Lang.Message("Nenhum_padrao_foi_encontrado", new object[] {MessageBoxImagem.Aviso}));
                IniciarDataGrids();
            }
            dgPadroesEncontrados.SelectionChanged += dgPadroesEncontrados_SelectionChanged;
        }

        /// <summary>
        /// Blocks typed text whose first character is not a digit by setting e.Handled. For
        /// example, "a" is rejected, while "5" passes.
        /// </summary>
        private void txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                Regex rx = new Regex("^[^0-9]+");
                e.Handled = rx.IsMatch(e.Text);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }
        
        /// <summary>
        /// The Tag holds the pattern list in the same order as the grid rows, because
        /// ApresentarPadroesEncontrados adds one row per pattern in list order and sorting is
        /// disabled.
        /// </summary>
        private void dgPadroesEncontrados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!(dgPadroesEncontrados.Tag is List<Pattern<Objeto, Ligacao>> padroesTemporaisEncontrados)) return;
                Pattern<Objeto, Ligacao> selecionado = padroesTemporaisEncontrados[dgPadroesEncontrados.SelectedIndex];
                // Fills the shared selection lists, which InserirDadosNoDiagrama needs on the next
                // line.
                ListarItensDoPadrao(selecionado);
                InserirDadosNoDiagrama();
                // Layout steps on the local board, in order: stack the theme lines vertically,
                // align them left, group the items by time, reposition everything and fit the
                // zoom.
                OrganizarItens.OrganizarLinhaDeTemaVerticalmente(Board);
                OrganizarItens.AlinharLinhaDeTemaEsquerda(Board);
                OrganizarItens.OrganizarAgrupamentoTemporal(Board);
                Board.CalcularPosicaoDoBoardVisualEReposicionaObjetos(false);
                Board.ZoomFit();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Only attribute items get this handler, in VerificaTipoDeAtributo, so the item's Parent
        /// is always the link-type item. The menu is rebuilt on every click so that the remove
        /// entry appears only for items already marked.
        /// </summary>
        private void treeViewItem_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseRightButtonUp(e);

                _itemSelecionado = (TreeViewItem)sender;

                if (_itemSelecionado == null) return;

                ContextMenu menu = ContextMenuHelper.CriarMenuDeContexto();
                ContextMenuHelper.CriarItem(Lang.Label("Definir_campo_data"), menu, "Horizontal_Data_Hora", menuDefinirData_Click);
                ContextMenuHelper.CriarItem(Lang.Label("Definir_campo_hora"), menu, "Horizontal_Data_Hora", menuDefinirHora_Click);
                ContextMenuHelper.CriarItem(Lang.Label("Definir_campo_data/hora"), menu, "Horizontal_Data_Hora", menuDefinirDataHora_Click);
                
                // Bold text marks an item that has a record in _camposUtilizados.
                // AlterarSelecaoCampos and menuRemoverDefinicao_Click keep the two in step.
                if (_itemSelecionado.FontWeight == FontWeights.Bold)
                {
                    ContextMenuHelper.CriarItem(Lang.Label("Remover_Definicao"), menu, "Excluir", menuRemoverDefinicao_Click);
                }
                    
                _itemSelecionado.ContextMenu = menu;
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Finds the mark by the parent's Name and the item's Name. It removes the mark and
        /// restores normal weight, and does nothing when no such mark exists.
        /// </summary>
        private void menuRemoverDefinicao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_itemSelecionado != null)
                {
                    TreeViewItem itemPai = (TreeViewItem) _itemSelecionado.Parent;
                    CampoDataHora campoSelecionado = _camposUtilizados.FirstOrDefault(cam => 
                        cam.nomeObjeto == itemPai.Name && cam.nomeCampo == _itemSelecionado.Name);
                    if (campoSelecionado != null)
                    {
                        _camposUtilizados.Remove(campoSelecionado);
                        _itemSelecionado.FontWeight = FontWeights.Normal;
                    }
                }

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }
        
        /// <summary>
        /// Each of the three menu handlers passes its type word ("Data", "Hora" or "DataHora") to
        /// AlterarSelecaoCampos.
        /// </summary>
        private void menuDefinirData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_itemSelecionado != null) AlterarSelecaoCampos("Data");
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        private void menuDefinirHora_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_itemSelecionado != null) AlterarSelecaoCampos("Hora");
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        private void menuDefinirDataHora_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_itemSelecionado != null) AlterarSelecaoCampos("DataHora");
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        void BoardVirtual_ZoomChange(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// While either Ctrl key is down, the event is left unhandled so other handlers along the
        /// route still receive it.
        /// </summary>
        private void SvBoard_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                e.Handled = false;
            }
        }
        
        /// <summary>
        /// Row containers are created and reused as the grid scrolls, so row colours are set again
        /// on every scroll. Even repetition numbers get light blue and odd ones white. For example,
        /// repetition 2 is blue and 3 is white. Rows that have no container yet are skipped.
        /// </summary>
        private void dgItensDoPadrao_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                for (int i = 0; i < dgItensDoPadrao.Items.Count; i++)
                {
                    // Column 0 is the "Repeticao" column filled by ListarItensDoPadrao.
                    string valorRepeticao = ((DataRowView) dgItensDoPadrao.Items[i]).Row.ItemArray[0].ToString();
                    DataGridRow row = (DataGridRow) dgItensDoPadrao.ItemContainerGenerator.ContainerFromIndex(i);
                    int repeticao = int.Parse(valorRepeticao);
                    if (null != row)
                    {
                        row.Background = repeticao % 2 == 0 ? Brushes.LightBlue : Brushes.White;
                    }
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }

        /// <summary>
        /// Sets the caption and colours, then builds the ribbon header from abas using the icon and
        /// background resources named by IconeJanela and Topo.
        /// </summary>
        private void CarregarJanela()
        {
            TituloJanela = Lang.Label("Padroes_Temporais");
            IconeJanela = "PadroesTemporais";
            Topo = "Topo_Padroes_Temporais";
            CorJanela = Application.Current.Resources["CorPadroesTemporais"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            var TopoUC = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource,
            };
            borderTopo.Child = TopoUC;
            _cbDestacarAutomatico.IsEnabled = false;
        }

        /// <summary>
        /// Leaves CanExecute at its default of false when there is no link-analysis window, which
        /// keeps the highlight button disabled.
        /// </summary>
        private void VerificarSeTemBoard(object sender, CanExecuteRoutedEventArgs e)
        {
            if (analiseDeVinculos != null)
                e.CanExecute = true;
        }

        /// <summary>
        /// Replaces both grids' data with empty tables that have the same columns as the later
        /// result tables, clearing any earlier results. ListarItensDoPadrao later finds the
        /// repetition column by the same localised label.
        /// </summary>
        private void IniciarDataGrids()
        {
            DataTable padroesEncontrados = new DataTable();
            padroesEncontrados.Columns.Add(Lang.Label("Padrao"));
            padroesEncontrados.Columns.Add(Lang.Label("Tipos_de_Entidade"));
            padroesEncontrados.Columns.Add(Lang.Label("Tipos_de_Ligacao"));
            padroesEncontrados.Columns.Add(Lang.Label("Repeticoes"));
            padroesEncontrados.Columns.Add(Lang.Label("Entidades_por_Repeticao"));
            padroesEncontrados.Columns.Add(Lang.Label("Ligacoes_por_Repeticao"));
            dgPadroesEncontrados.DataContext = padroesEncontrados;

            foreach (DataGridColumn column in dgPadroesEncontrados.Columns)
            {
                column.CanUserResize = true;
                column.IsReadOnly = true;
                column.CanUserReorder = false;
                column.CanUserSort = false;
            }
            DataTable listaItensDoPadrao = new DataTable();
            listaItensDoPadrao.Columns.Add(Lang.Label("Repeticao"));
            listaItensDoPadrao.Columns.Add(Lang.Label("Tipo"));
            listaItensDoPadrao.Columns.Add(Lang.Label("Nome"));
            listaItensDoPadrao.Columns.Add(Lang.Label("Identificacao"));
            listaItensDoPadrao.Columns.Add(Lang.Label("Data_e_Hora"));
            dgItensDoPadrao.DataContext = listaItensDoPadrao;
            foreach (DataGridColumn column in dgItensDoPadrao.Columns)
            {
                column.CanUserResize = true;
                column.IsReadOnly = true;
                column.CanUserReorder = false;
                column.CanUserSort = false;
            }
        }

        /// <summary>
        /// Rebuilds the tree with one top-level item per link display name. Each item's Name is the
        /// table name that the marks use as nomeObjeto, and it has one child per date or time
        /// attribute of that link's model.
        /// </summary>
        private void PreencherTreeViewObjetos()
        {
            if (_ligacoes == null) return;
            tvObjetosDisponiveis.Items.Clear();
            var camposPorEntidade = _ligacoes.GroupBy(lig => lig.NomeExibicao);
            try
            {
                // Setting Name throws for a string that is not a valid element name. That
                // exception ends the loop and is shown by the catch, so later link types do not
                // get their items.
                foreach (var selecao in camposPorEntidade.ToList())
                {
                    TreeViewItem novoItemLigacao = new TreeViewItem
                    {
                        Header = selecao.First().NomeExibicao, 
                        Name = selecao.First().LigacaoModelo.NomeTabelaBanco.ToString()
                    };
                    VerificaTipoDeAtributo(selecao.First().LigacaoModelo, novoItemLigacao);
                    novoItemLigacao.IsExpanded = true;
                    tvObjetosDisponiveis.Items.Add(novoItemLigacao);
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }
        
        /// <summary>
        /// Applies one new mark to the right-clicked attribute and first clears any conflicting
        /// marks in the same link type. Data replaces earlier Data and DataHora marks, Hora
        /// replaces earlier Hora and DataHora marks, and DataHora replaces every mark of that type.
        /// For example, with "inicio" as Data and "horario" as Hora, marking "registro" as DataHora
        /// leaves only "registro" marked and bold.
        /// </summary>
        private void AlterarSelecaoCampos(string tipoCampo)
        {
            List<CampoDataHora> camposDestaUtilizados = new List<CampoDataHora>();
            TreeViewItem itemPai = (TreeViewItem) _itemSelecionado.Parent;
            switch (tipoCampo)
            {
                case "Data" or "Date":
                    camposDestaUtilizados = _camposUtilizados.Where(cam => cam.nomeObjeto == itemPai.Name 
                                                                              && (cam.tipoDataHora == "Data" 
                                                                                  || cam.tipoDataHora == "DataHora")).ToList();
                    break;
                case "Hora" or "Time":
                    camposDestaUtilizados = _camposUtilizados.Where(cam => cam.nomeObjeto == itemPai.Name 
                                                                              && (cam.tipoDataHora == "Hora" 
                                                                                  || cam.tipoDataHora == "DataHora")).ToList();
                    break; 
                case "DataHora" or "DateTime":
                    camposDestaUtilizados = _camposUtilizados.Where(cam => cam.nomeObjeto == itemPai.Name).ToList();
                    break;
            }

            foreach (var camposJaUtilizado in camposDestaUtilizados)
            {
                // The conflicting mark's tree item is found among the siblings by field name, so
                // that its bold weight can be cleared.
                TreeViewItem itemJaUtilizado = itemPai.Items.OfType<TreeViewItem>()
                    .FirstOrDefault(item => item.Name == camposJaUtilizado.nomeCampo);
                if (itemJaUtilizado != null) itemJaUtilizado.FontWeight = FontWeights.Normal;
                _camposUtilizados.Remove(camposJaUtilizado);
            }
            
            // Criar um camposUtilizado para passar o nome do objeto, nome do campo e o tipo dele de data/hora
            CampoDataHora campo = new CampoDataHora();
            campo.nomeObjeto = itemPai.Name;
            campo.nomeCampo = _itemSelecionado.Name;
            campo.tipoDataHora = tipoCampo;
            _camposUtilizados.Add(campo);
            _itemSelecionado.FontWeight = FontWeights.Bold;
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure, showing a message and returning
        /// false. A count above the range of short makes short.Parse throw, and the caller's catch
        /// shows that error.
        /// </summary>
        private bool ValidarParametros()
        {
            if (string.IsNullOrEmpty(tbPeriodo.Text))
            {
                CbMessageBox.Show(Lang.Message("Indique_um_valor_para_distancia_temporal_dos_itens", MessageBoxBotao.OK, MessageBoxImagem.Erro));
                return false;
            }
            if (cbPeriodo.SelectedIndex < 0)
            {
                CbMessageBox.Show(Lang.Message("Selecione_um_indicador_para_distancia_temporal_dos_itens", MessageBoxBotao.OK, MessageBoxImagem.Erro));
                return false;                
            }
            if (string.IsNullOrEmpty(tbNumeroItens.Text))
            {
                CbMessageBox.Show(Lang.Message("Indique_um_valor_para_Minimo_de_itens_no_Padrao", MessageBoxBotao.OK, MessageBoxImagem.Erro));
                return false;
            }
            if (string.IsNullOrEmpty(tbRepeticoes.Text))
            {
                CbMessageBox.Show(Lang.Message("Indique_um_valor_para_Repeticoes_Minimas_do_Padrao", MessageBoxBotao.OK, MessageBoxImagem.Erro));
                return false;
            }
            // Both counts must be at least 2. For example, "1" in the items box is rejected here.
            if (short.Parse(tbNumeroItens.Text) < 2)
            {
                CbMessageBox.Show(Lang.Message("A_quantidade_minima_de_itens_em_um_padrao_nao_pode_ser_menor_que_2", MessageBoxBotao.OK, MessageBoxImagem.Erro));
                return false;
            }
            if (short.Parse(tbRepeticoes.Text) < 2)
            {
                CbMessageBox.Show(Lang.Message("A_quantidade_minima_de_repeticoes_de_um_padrao_nao_pode_ser_menor_que_2", MessageBoxBotao.OK, MessageBoxImagem.Erro));
                return false;
            }
            if (_camposUtilizados.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_campo_de_data/hora_foi_indicado_nos_objetos_disponiveis", MessageBoxBotao.OK, MessageBoxImagem.Erro)); 
                return false;                
            }
            // A Data mark needs a Hora mark in the same link type, because the date and time are
            // then read from two separate fields. The message names the field and the link type
            // taken from the tree item headers.
            foreach (var campoDataUtilizado in _camposUtilizados.Where(cam => cam.tipoDataHora == "Data").ToList())
            {
                var campoHoraRelacionado = _camposUtilizados.FirstOrDefault(cam => 
                    cam.tipoDataHora == "Hora" && cam.nomeObjeto == campoDataUtilizado.nomeObjeto);
                if (campoHoraRelacionado == null)
                {
                    TreeViewItem itemPai = tvObjetosDisponiveis.Items.OfType<TreeViewItem>()
                        .FirstOrDefault(item => item.Name == campoDataUtilizado.nomeObjeto);
                    if (itemPai == null) return false;
                    TreeViewItem itemDaLigacao = itemPai.Items.OfType<TreeViewItem>()
                        .FirstOrDefault(item => item.Name == campoDataUtilizado.nomeCampo);
                    if (itemDaLigacao == null) return false;
                    CbMessageBox.Show(Lang.Message("Nenhum_campo_hora_foi_associado_ao_campo_p0_no_objeto_p1", itemDaLigacao.Header, itemPai.Header));
                    return false;
                }
            }
            // The reverse check: a Hora mark needs a Data mark in the same link type.
            foreach (var campoHoraUtilizado in _camposUtilizados.Where(cam => cam.tipoDataHora == "Hora").ToList())
            {
                var campoDataRelacionado = _camposUtilizados.FirstOrDefault(cam => 
                    cam.tipoDataHora == "Data" && cam.nomeObjeto == campoHoraUtilizado.nomeObjeto);
                if (campoDataRelacionado == null)
                {
                    TreeViewItem itemPai = tvObjetosDisponiveis.Items.OfType<TreeViewItem>()
                        .FirstOrDefault(item => item.Name == campoHoraUtilizado.nomeObjeto);
                    if (itemPai == null) return false;
                    TreeViewItem itemDaLigacao = itemPai.Items.OfType<TreeViewItem>()
                        .FirstOrDefault(item => item.Name == campoHoraUtilizado.nomeCampo);
                    if (itemDaLigacao == null) return false; 
                    CbMessageBox.Show(Lang.Message("Nenhum_padrao_foi_encontrado",MessageBoxBotao.OK, MessageBoxImagem.Informacao));
                    return false;
                }
                
            }
            return true;
        }

        /// <summary>
        /// Fills the results grid with one row per pattern, numbered from 1 through the "Padrao_p0"
        /// label.
        /// </summary>
        private void ApresentarPadroesEncontrados(List<Pattern<Objeto, Ligacao>> patterns)
        {
            DataTable tabPadraoEncontrados = new DataTable();
            tabPadraoEncontrados.Columns.Add(Lang.Label("Padrao"));
            tabPadraoEncontrados.Columns.Add(Lang.Label("Tipos_de_Entidade"));
            tabPadraoEncontrados.Columns.Add(Lang.Label("Tipos_de_Ligacao"));
            tabPadraoEncontrados.Columns.Add(Lang.Label("Repeticoes"));
            tabPadraoEncontrados.Columns.Add(Lang.Label("Entidades_por_Repeticao"));
            tabPadraoEncontrados.Columns.Add(Lang.Label("Ligacoes_por_Repeticao"));

            int qtdPadrao = 1;
            foreach (var padraoEncontrado in patterns)
            {
                DataRow novaLinhaPadraoEncontrado = tabPadraoEncontrados.NewRow();
                novaLinhaPadraoEncontrado[0] = Lang.Label("Padrao_p0",qtdPadrao++);
                StringBuilder listaTipoObjeto = new StringBuilder();
                List<string> tiposObjetosEncontrados = new List<string>();
                // Lists entity display names from the first path's vertices in the order they are
                // met, each name once and separated by commas. For example, vertices Pessoa,
                // Telefone, Pessoa give "Pessoa, Telefone".
                foreach (var ver in padraoEncontrado.FirstPath.Vertices)
                {
                    var entidade = ver.Value as Entidade;
                    if (tiposObjetosEncontrados.Contains(entidade.NomeExibicao)) continue;
                    if (!listaTipoObjeto.IsEmpty()) listaTipoObjeto.Append(", ");
                    listaTipoObjeto.Append(entidade.NomeExibicao);
                    tiposObjetosEncontrados.Add(entidade.NomeExibicao);
                }
                StringBuilder listaTipoLigacao = new StringBuilder();
                List<string> tiposLigacoesEncontradas = new List<string>();
                foreach (var edg in padraoEncontrado.FirstPath.Edges)
                {
                    var ligacao = edg.Value;
                    if (tiposLigacoesEncontradas.Contains(ligacao.NomeExibicao)) continue;
                    if (!listaTipoLigacao.IsEmpty()) listaTipoLigacao.Append(", ");
                    listaTipoLigacao.Append(ligacao.NomeExibicao);
                    tiposLigacoesEncontradas.Add(ligacao.NomeExibicao);
                }
                novaLinhaPadraoEncontrado[1] = listaTipoObjeto.ToString();
                novaLinhaPadraoEncontrado[2] = listaTipoLigacao.ToString();
                // Occurances, Order and Length go into the repetitions, entities-per-repetition
                // and links-per-repetition columns.
                novaLinhaPadraoEncontrado[3] = padraoEncontrado.Occurances;
                novaLinhaPadraoEncontrado[4] = padraoEncontrado.Order;
                novaLinhaPadraoEncontrado[5] = padraoEncontrado.Length;
                tabPadraoEncontrados.Rows.Add(novaLinhaPadraoEncontrado);
            }
            dgPadroesEncontrados.DataContext = tabPadraoEncontrados;
            // The Tag keeps the pattern list so that dgPadroesEncontrados_SelectionChanged can map
            // the selected row index back to a pattern.
            dgPadroesEncontrados.Tag = patterns;

            foreach (DataGridColumn column in dgPadroesEncontrados.Columns)
            {
                // Hides a column headed with the "Indice" label if the grid has one. Every column
                // is read-only, resizable and fixed in order.
                if (column.Header.ToString() == Lang.Label("Indice"))
                {
                    column.Visibility = Visibility.Hidden;
                }
                column.CanUserResize = true;
                column.IsReadOnly = true;
                column.CanUserReorder = false;
                column.CanUserSort = false;
            }
        }

        /// <summary>
        /// Lists every edge of every path of the pattern. A path's 1-based position is its
        /// repetition number, so all links of the second path get 2. The same loop refills
        /// _ligacoesPadraoSelecionado in row order.
        /// </summary>
        private void ListarItensDoPadrao(Pattern<Objeto, Ligacao> pattern)
        {
            DataTable listaItensDoPadrao = new DataTable();
            listaItensDoPadrao.Columns.Add(Lang.Label("Repeticao"));
            listaItensDoPadrao.Columns.Add(Lang.Label("Tipo"));
            listaItensDoPadrao.Columns.Add(Lang.Label("Nome"));
            listaItensDoPadrao.Columns.Add(Lang.Label("Identificacao"));
            listaItensDoPadrao.Columns.Add(Lang.Label("Data_e_Hora"));
            _entidadesPadraoSelecionado.Clear();
            _ligacoesPadraoSelecionado.Clear();

            int contador = 0;
            foreach (var path in pattern.Paths)
            {
                contador = contador + 1;
                foreach (var edge in path.Edges)
                {
                    Ligacao ligacao = edge.Value;
                    DataRow novaLinhaEntidade = listaItensDoPadrao.NewRow();
                    if(ligacao != null)
                    {
                        _ligacoesPadraoSelecionado.Add(ligacao);
                        novaLinhaEntidade[0] = contador;
                        novaLinhaEntidade[1] = Lang.Label("Ligacao");
                        novaLinhaEntidade[2] = ligacao.NomeExibicao;
                        novaLinhaEntidade[3] = ligacao.GetEtiqueta();
                        // The invariant culture gives a fixed format, MM/dd/yyyy HH:mm:ss,
                        // whatever the user's locale.
                        novaLinhaEntidade[4] = RecuperaDataHoraLigacao(ligacao).ToString(CultureInfo.InvariantCulture);
                    }
                    listaItensDoPadrao.Rows.Add(novaLinhaEntidade);
                }
            }

            dgItensDoPadrao.DataContext = listaItensDoPadrao;
            dgItensDoPadrao.Tag = pattern.Paths;
            foreach (DataGridColumn column in dgItensDoPadrao.Columns)
            {
                column.CanUserResize = true;
                column.IsReadOnly = true;
                column.CanUserReorder = false;
                column.CanUserSort = false;
            }

            // Forces layout so that row containers exist for the first colouring pass below. Rows
            // that have not been realised stay uncoloured until dgItensDoPadrao_ScrollChanged
            // runs.
            dgItensDoPadrao.UpdateLayout();
            
            for (int i = 0; i < dgItensDoPadrao.Items.Count; i++)
            {
                if(dgItensDoPadrao.ItemContainerGenerator.ContainerFromIndex(i) is DataGridRow row)
                {
                    contador = int.Parse(listaItensDoPadrao.Rows[i][Lang.Label("Repeticao")].ToString());
                    row.Background = contador % 2 == 0 ? Brushes.LightBlue : Brushes.White;
                }
            }
        }

        /// <summary>
        /// Paints the selected pattern's links red on the link-analysis board. The links are
        /// matched by Guid, and the prior selection and any earlier highlight are cleared first.
        /// </summary>
        private void DestacarPadrao()
        {
            if (analiseDeVinculos != null)
            {
                analiseDeVinculos.Board.RetirarSelecaoTodos(true, true);
                RemoverDestaque();
                List<string> idsLigacoes = _ligacoesPadraoSelecionado.Select(lig => lig.Guid).ToList();
            
            
                List<LigacaoVisual> ligacoesVisuaisComEntidades = analiseDeVinculos.Board.GetLigacoesVisuais().Where(lig => 
                    idsLigacoes.Contains(lig.Ligacao.Guid)).ToList();
                if (ligacoesVisuaisComEntidades.Any())
                {
                    // Three undo records are added before the colours change, so that undoing them
                    // restores the previous link colour, arrow fill and arrow outline.
                    // RemoverDestaque depends on there being exactly three.
                    analiseDeVinculos.Board.DesfazerRefazer.AddAcaoVisual(null, ligacoesVisuaisComEntidades, AtributoVisual.CorLigacao);
                    analiseDeVinculos.Board.DesfazerRefazer.AddAcaoVisual(null, ligacoesVisuaisComEntidades, AtributoVisual.CorFundoSetaLigacao);
                    analiseDeVinculos.Board.DesfazerRefazer.AddAcaoVisual(null, ligacoesVisuaisComEntidades, AtributoVisual.CorContornoSetaLigacao);
                    foreach (var ligVisuais in ligacoesVisuaisComEntidades)
                    {
                        ligVisuais.Ligacao.Cor = Brushes.Red;
                        ligVisuais.Ligacao.CorContornoSetas = Brushes.Red;
                        ligVisuais.Ligacao.CorPreenchimentoSetas = Brushes.Red;
                        ligVisuais.Desenhar(false);
                    }

                    // The flag is set only when something was painted, so RemoverDestaque never
                    // undoes actions that this window did not record.
                    DestacadoAnaliseDeVinculos = true;
                }
            }
        }

        /// <summary>
        /// Each Desfazer call pops one of the three records added in DestacarPadrao. This relies on
        /// those records still being the latest on that board's undo stack.
        /// </summary>
        private void RemoverDestaque()
        {
            if (DestacadoAnaliseDeVinculos)
            {
                //3 vezes para desfazer as ações das linhas dos objetos
                analiseDeVinculos.Board.DesfazerRefazer.Desfazer(analiseDeVinculos.Board);
                analiseDeVinculos.Board.DesfazerRefazer.Desfazer(analiseDeVinculos.Board);
                analiseDeVinculos.Board.DesfazerRefazer.Desfazer(analiseDeVinculos.Board);
                DestacadoAnaliseDeVinculos = false;
            }
        }

        /// <summary>
        /// Builds the display time of a link from its type's marks, and a DataHora mark takes
        /// precedence over separate Data and Hora marks. With no usable marks the result is the
        /// default DateTime, which equals DateTime.MinValue.
        /// </summary>
        private DateTime RecuperaDataHoraLigacao(Ligacao ligacao)
        {
            var dataLigacao = new DateTime();
            string campoData = null;
            string campoHora = null;
            
            var campoDataHoraSelecionado = _camposUtilizados.FirstOrDefault(cam => cam.nomeObjeto == ligacao.LigacaoModelo.NomeTabelaBanco && 
                                                                                   (cam.tipoDataHora == "DataHora" || cam.tipoDataHora == "DateTime"));
            var campoDataSelecionado = _camposUtilizados.FirstOrDefault(cam => cam.nomeObjeto == ligacao.LigacaoModelo.NomeTabelaBanco && 
                                                                               (cam.tipoDataHora == "Data" || cam.tipoDataHora == "Date"));
            var campoHoraSelecionado = _camposUtilizados.FirstOrDefault(cam => cam.nomeObjeto == ligacao.LigacaoModelo.NomeTabelaBanco && 
                                                                               (cam.tipoDataHora == "Hora" || cam.tipoDataHora == "Time"));
            
            if (campoDataHoraSelecionado != null)
            {
                campoData = campoDataHoraSelecionado.nomeCampo;
                campoHora = campoDataHoraSelecionado.nomeCampo;
            }
            else
            {
                if (campoDataSelecionado != null)
                {
                    campoData = campoDataSelecionado.nomeCampo;
                }
                if (campoHoraSelecionado != null)
                {
                    campoHora = campoHoraSelecionado.nomeCampo;
                }
                
            }

            // A single DataHora field is read from the JSON attributes, the same way the search
            // reads it.
            if (campoData == campoHora && campoData != null)
            {
                dataLigacao = ligacao.GetJAtributos()["AtributosEspecificos"][campoData]?.Value<DateTime>() ?? DateTime.MinValue;
            }
            else if (campoData != null && campoHora != null)
            {
                // With separate fields, each one is read as a .NET property of the link by
                // reflection and parsed with the current culture. The date part of the first is
                // added to the time of day of the second, so a date at midnight plus a time of
                // "14:30" gives that day at 14:30.
                dataLigacao = DateTime.Parse(ligacao.GetType().GetProperty(campoData).GetValue(ligacao).ToString()).Date + DateTime.Parse(ligacao.GetType().GetProperty(campoHora).GetValue(ligacao).ToString()).TimeOfDay;
            }
            return dataLigacao;
        }

        private void VerificarSeTemPadraoSelecionado(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_entidadesPadraoSelecionado.Count>0 || _ligacoesPadraoSelecionado.Count>0)
                e.CanExecute = true;
        }

        /// <summary>
        /// Converts the number and unit into ticks, accepting the unit names in Portuguese or
        /// English. For example, 2 with "Horas" gives TimeSpan(0, 2, 0, 0), which is 72,000,000,000
        /// ticks. Any other unit text gives 0.
        /// </summary>
        private long BuscaJanelaTempo()
        {
            var indicadorDeIntervalo = cbPeriodo.Text;
            var intervalo = int.Parse(tbPeriodo.Text);
            switch (indicadorDeIntervalo)
            {
                case "Segundos" or "Seconds":
                    return new TimeSpan(0, 0, 0, intervalo).Ticks;
                case "Minutos" or "Minutes":
                    return new TimeSpan(0, 0, intervalo, 0).Ticks;
                case "Horas" or "Hours":
                    return new TimeSpan(0, intervalo, 0, 0).Ticks;
                case "Dias" or "Days":
                    return new TimeSpan(intervalo, 0, 0, 0).Ticks;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Adds one child item for each attribute of type DataHora, Data or Hora. The child's Name
        /// is the attribute's Nome, which becomes nomeCampo when the item is marked. The catch
        /// rethrows, so errors reach the caller's handler.
        /// </summary>
        private void VerificaTipoDeAtributo(LigacaoModelo ligacaoModelo, TreeViewItem novoItemLigacao)
        {
            try
            {
                foreach (var atributos in ligacaoModelo.Atributos)
                {
                    if (atributos.Tipo == TipoDeDado.DataHora || atributos.Tipo == TipoDeDado.Data || atributos.Tipo == TipoDeDado.Hora)
                    {
                        TreeViewItem itemAtributo = new TreeViewItem {Header = atributos.NomeExibicao, Name = atributos.Nome};
                        itemAtributo.MouseRightButtonUp += treeViewItem_MouseRightButtonUp;
                        novoItemLigacao.Items.Add(itemAtributo);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Shows a warning and returns false when both selection lists are empty, which happens
        /// when no pattern row has been selected yet.
        /// </summary>
        private bool ValidarSelecionados()
        {
            if(_entidadesPadraoSelecionado != null || _ligacoesPadraoSelecionado != null)
                if (!_entidadesPadraoSelecionado.Any() && !_ligacoesPadraoSelecionado.Any())
                {
                    CbMessageBox.Show(Lang.Message("Selecione_entidades_e_ou_ligacoes_antes_de_utlizar_esta_funcao"), MessageBoxImagem.Aviso);
                    return false;
                }
            return true;
        }
        
        /// <summary>
        /// Collects the distinct endpoint entities of the selected links before the licence check,
        /// then opens the chosen tool with those entities and the distinct links.
        /// </summary>
        private void EnviarParaSaidaDeDados(Ferramenta ferramenta)
        {
            //Pegando as entidade do padrão para enviar para o checkin junto com as ligações
            List<Entidade> entidadesNoPadrao = new List<Entidade>();
            // Contains and Distinct use the default equality of Entidade and Ligacao, so an entity
            // shared by several links is sent once.
            foreach (Ligacao lig in _ligacoesPadraoSelecionado.ToList().Distinct())
            {
                if(!entidadesNoPadrao.Contains(lig.EntidadeA)) entidadesNoPadrao.Add(lig.EntidadeA);
                if(!entidadesNoPadrao.Contains(lig.EntidadeB)) entidadesNoPadrao.Add(lig.EntidadeB);
            }

            if(!App.VerificaSeLicencaPermiteUsoDaFerramenta(ferramenta, true)) return;
            switch (ferramenta)
            {
                
                case Ferramenta.AnaliseDeVinculos:
                    AnaliseDeVinculos novaJanelaAnaliseDeDados = new AnaliseDeVinculos(entidadesNoPadrao, 
                        _ligacoesPadraoSelecionado.Distinct().ToList());
                    novaJanelaAnaliseDeDados.Show();
                    break;
                case Ferramenta.PesquisaVisual:
                    if(!App.VerificaSeUsuarioEstaLogado()) return;
                    PesquisaVisual novaJanelaPesquisaVisual = new PesquisaVisual(null, this);
                    novaJanelaPesquisaVisual.Show();
                    break;
                case Ferramenta.Grafico:
                    GraficoMain novaJanelaGrafico = new GraficoMain(entidadesNoPadrao, _ligacoesPadraoSelecionado.Distinct().ToList());
                    novaJanelaGrafico.Show();
                    break;
                case Ferramenta.Conjuntos:
                    EnviarDadosParaConjuntos(entidadesNoPadrao, 
                        _ligacoesPadraoSelecionado.Distinct().ToList());
                    break;
                case Ferramenta.BancoDeInteligencia:
                    if(!App.VerificaSeUsuarioEstaLogado()) return;
                    // The Checkin tool is started with Ferramenta.Colab as its mode
                    // argument.
                    Checkin chekin = new Checkin(entidadesNoPadrao, _ligacoesPadraoSelecionado.Distinct().ToList(), Ferramenta.Colab, null);
                    chekin.Owner = this;
                    chekin.Show();
                    
                    //Atualizar o id novo caso seja um novo no principal
                    foreach(Ligacao ligacao in _ligacoesPadraoSelecionado.ToList().Distinct())
                    {
                        ligacao.IdBanco = chekin._ligacaoCheckin.FirstOrDefault(lig => 
                            lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
                    }
                    break;
                case Ferramenta.BancoTemporario:
                    if(!App.VerificaSeUsuarioEstaLogado()) return;
                    // Same as the BancoDeInteligencia case, except that the Checkin window gets an
                    // extra true argument and no owner.
                    Checkin chekinColaboracao = new Checkin(entidadesNoPadrao, 
                        _ligacoesPadraoSelecionado.Distinct().ToList(), Ferramenta.Colab, null, true); 
                    chekinColaboracao.Show();
                    
                    //Atualizar o id novo caso seja um novo no principal
                    foreach(Ligacao ligacao in _ligacoesPadraoSelecionado.ToList().Distinct())
                    {
                        ligacao.IdBanco = chekinColaboracao._ligacaoCheckin.FirstOrDefault(lig => 
                            lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
                    }
                    break;
                case Ferramenta.AdicionarNovosObjetos:
                case Ferramenta.SoltarTabela:
                default:
                    break;
            }
        }

        /// <summary>
        /// The lists received here are new lists built by EnviarParaSaidaDeDados, so removing items
        /// from them leaves the shared selection lists untouched.
        /// </summary>
        private void EnviarDadosParaConjuntos(List<Entidade> entidadesSelecionadas, List<Ligacao> ligacoesSelecionadas)
        {
            if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any())
            {
                CbMessageBox.Show(Lang.Message("Selecione_entidades_e_ou_ligacoes_antes_de_utlizar_esta_funcao"), MessageBoxImagem.Aviso);
                return;
            }
            
            List<Entidade> entidadesSemIdBanco = entidadesSelecionadas.Where(ent => ent.IdBanco == 0).ToList();
            List<Ligacao> ligacoesSemIdBanco = ligacoesSelecionadas.Where(lig => lig.IdBanco == 0).ToList();
            bool temObjetosSemIdBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();

            // Repeats until no selected object lacks an IdBanco or the user gives up. Cancelling
            // the dialog or choosing to ignore ends the loop. Choosing checkin runs a modal
            // Checkin for the missing objects and recomputes what is still missing. If the dialog
            // returns true with neither option checked, it is shown again.
            while (temObjetosSemIdBanco)
            {
                OpcoesDeCheckinOjetosSemIdBanco janelaDeOpcoes = new OpcoesDeCheckinOjetosSemIdBanco();
                janelaDeOpcoes.Owner = this;
                var resultado = janelaDeOpcoes.ShowDialog();
                if (resultado == false)
                {
                    temObjetosSemIdBanco = false;
                }
                else if (janelaDeOpcoes.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                {
                    temObjetosSemIdBanco = false;
                }
                else if (janelaDeOpcoes.rbRealizarCheckin.IsChecked == true)
                {
                    Checkin checkin = new Checkin(entidadesSemIdBanco, ligacoesSemIdBanco, Ferramenta.Colab, null);
                    checkin.Owner = this;
                    checkin.ShowDialog();
                    ligacoesSemIdBanco = checkin._ligacaoCheckin.Select(x => x.Ligacao).ToList();
                    foreach (Ligacao ligacao in ligacoesSelecionadas)
                    {
                        // Every selected link takes the id of its checked-in counterpart. A link
                        // with no counterpart in the checkin result keeps its own id.
                        ligacao.IdBanco = ligacoesSemIdBanco.FirstOrDefault(lig => lig.HashDiscriminadores == ligacao.HashDiscriminadores)?.IdBanco ?? ligacao.IdBanco;
                    }

                    // Checkin may have assigned ids to the same entity objects, so the list is
                    // filtered again to keep only those still at 0.
                    entidadesSemIdBanco = entidadesSemIdBanco.Where(ent => ent.IdBanco == 0).ToList();
                    ligacoesSemIdBanco = ligacoesSemIdBanco.Where(lig => lig.IdBanco == 0).ToList();
                    temObjetosSemIdBanco = entidadesSemIdBanco.Any() || ligacoesSemIdBanco.Any();
                }
            }

            // Objects still without an id at this point are left out of the set.
            foreach (Entidade ent in entidadesSemIdBanco)
            {
                entidadesSelecionadas.Remove(ent);
            }

            foreach (Ligacao lig in ligacoesSemIdBanco)
            {
                ligacoesSelecionadas.Remove(lig);
            }
            
            AdicionarDadosNoConjunto janelaAdicionarConjuntos =
                new AdicionarDadosNoConjunto(entidadesSelecionadas, ligacoesSelecionadas);
            janelaAdicionarConjuntos.Owner = this;
            // The sets window opens, owned by the main window, only when the add dialog reports
            // success.
            if (janelaAdicionarConjuntos.ShowDialog() == true)
            {
                Conjuntos janelaConjuntos = new Conjuntos();
                janelaConjuntos.Owner = Application.Current.MainWindow;
                janelaConjuntos.Show();
            }

        }

        /// <summary>
        /// Redraws the selected pattern on the window's own board. The board is cleared, the
        /// endpoint entities are placed first, and then each link is added once.
        /// </summary>
        private void InserirDadosNoDiagrama()
        {
            try
            {
                if (_entidadesPadraoSelecionado == null && _ligacoesPadraoSelecionado == null) return;
                Board.ZerarBoard();
                // This local list shadows the _entidades field, so the working data set is not
                // changed here.
                List<Entidade> _entidades = new List<Entidade>();
                foreach (Ligacao _ligacao in _ligacoesPadraoSelecionado)
                {
                    if (!_entidades.Contains(_ligacao.EntidadeA))
                        _entidades.Add(_ligacao.EntidadeA);
                    if (!_entidades.Contains(_ligacao.EntidadeB))
                        _entidades.Add(_ligacao.EntidadeB);
                }

                //Colocações das entidades antes, para que a posição seja definida
                if (_entidades.Any())
                {
                    // Each entity is placed at a random point with both coordinates from 15 to
                    // 299, since Random.Next excludes its upper bound. The organising calls in
                    // dgPadroesEncontrados_SelectionChanged then rearrange them.
                    Random rand = new Random();
                    _entidades.ForEach(ent => Board.InserirEntidadeVisual(ent, new Point(rand.Next(15, 300), 
                        rand.Next(15, 300)), false, TipoEntidade.Icone));
                }

                if (_ligacoesPadraoSelecionado != null)
                {
                    foreach (Ligacao ligacao in _ligacoesPadraoSelecionado)
                    {
                        // A link that appears in several repetitions is added to the board only
                        // once, matched by Guid.
                        if (!Board.GetLigacoesVisuais().Any(lig => lig.Ligacao.Guid == ligacao.Guid))
                        {
                            Board.InserirLigacaoVisual(ligacao).Desenhar(false);
                        }
                    }
                }

                // Every entity is switched to icon form and redrawn together with all of its
                // links, so the drawing matches the final type.
                foreach (EntidadeVisual _ent in Board.GetEntidadesVisuais())
                {
                    _ent.TipoDeEntidade = TipoEntidade.Icone;
                    _ent.IniciarVisual();
                    _ent.Desenhar();
                    foreach (LigacaoVisual ligVis in _ent.LigacoesVisuais)
                    {
                        ligVis.Desenhar(false);
                    }
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }
    }
}
