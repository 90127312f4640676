/*
 * Sets up a WPF window that shows a map for link analysis and holds its working state: entities,
 * links, layers, cell towers, route and shape points, selections and imported data. The
 * constructor builds the XAML tree first, binds every ribbon command to its handler, loads the
 * semantic model and the maps, then takes the caller's entity and link lists and applies the
 * window title, icon keys and colours. It opens a map from the database only when a file record is
 * passed in. PreencherAbasERibbons builds five ribbon tabs from the same command objects that
 * CarregarEventosRoteados binds, so a ribbon button and its handler share one command.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using MaterialDesignThemes.Wpf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Schema;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Languages;
namespace _solrezo.Caseboard.UI.Analise
{
    public partial class MapaMain : ChromelessWindow
    {
        /// <summary>
        /// Formatting controls that PreencherAbasERibbons places in the first ribbon tab. They are
        /// read when that method runs, so they must be assigned before it is called, or the tab
        /// receives null items.
        /// </summary>
        public UCFormatarMarcador ucFormatarMarcador { get; set; }
        public UCFormatarFonte ucFormatarFonte { get; set; }

        private GMapProvider MapProvider;
        public bool btnPesquisaAreaPressed = false;
        /// <summary>
        /// Record of the map file the window was opened with. The constructor sets it only when a
        /// record is passed, and then at once calls AbrirDoBanco. A null value means the window did
        /// not start from the database.
        /// </summary>
        public ArquivoCaseboard ArquivoMapa = null;
        private bool tbBuscaSelecionada = false;
        /// <summary>
        /// Flag that starts false for each new window.
        /// </summary>
        public bool MapaAlterado = false;
        public GMapMarker MarcadorFocado = null;
        public Camada camadaImportacao;
        public TreeViewItem tviCamadaImportacao;

        /// <summary>
        /// Forwards to Window.Title with no backing field of its own, so setting it changes the
        /// window caption at once.
        /// </summary>
        public string TituloJanela
        {
            get { return Title; }
            set { this.Title = value; }
        }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela through ImagemHelper.EscurecerCor on every read, with no
        /// caching, so it follows any later change to CorJanela. It carries whatever CorJanela
        /// holds, including null when the "CorMapa" resource is missing or is not a
        /// SolidColorBrush.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(CorJanela);
            }
        }
        public bool teclaCtrl { get; set; }
        public bool teclaAlt { get; set; }
        public CancellationTokenSource CancellationTokenSource { get; set; }

        /// <summary>
        /// Ribbon tabs, filled by PreencherAbasERibbons in order: home, layers, map types, send-to
        /// and data sources. That method appends without clearing, so calling it twice would
        /// duplicate every tab.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        #region Listas de Entidades e Ligações na Análise
        /// <summary>
        /// Each list starts empty, so code can add to it or loop over it without a null check even
        /// when nothing has been loaded.
        /// </summary>
        public List<Entidade> EntidadesSemCoordenadas { get; set; } = new List<Entidade>();
        public List<Entidade> Entidades { get; set; } = new List<Entidade>();
        public List<Ligacao> Ligacoes { get; set; } = new List<Ligacao>();
        /// <summary>
        /// Selections are kept as the visual wrappers and as map markers, separate from the plain
        /// entity and link lists above.
        /// </summary>
        public List<EntidadeVisual> entidadesSelecionadas { get; set; } = new List<EntidadeVisual>();
        public List<LigacaoVisual> ligacoesSelecionadas { get; set; } = new List<LigacaoVisual>();
        public List<GMapMarker> pinsSelecionados { get; set; } = new List<GMapMarker>();
        #endregion

        public List<Camada> lstCamadas = new List<Camada>();
        public List<ERB> lstErbs = new List<ERB>();
        /// <summary>
        /// Route points and shape points are kept as latitude/longitude pairs, the coordinate type
        /// GMap.NET uses.
        /// </summary>
        public List<PointLatLng> pontosManobra = new List<PointLatLng>();
        public List<PointLatLng> pontosShape = new List<PointLatLng>();
        public Mapa mapa { get; set; } = new Mapa();
        /// <summary>
        /// These defaults are replaced in the constructor by the caller's own list objects when
        /// those are non-null. The lists are then shared by reference, so adding to or removing
        /// from them here also changes the caller's lists.
        /// </summary>
        public List<Entidade> _entidadesImportadas { get; set; } = new List<Entidade>();
        public List<Ligacao> _ligacoesImportadas { get; set; } = new List<Ligacao>();
        public string NomeDoArquivoImportadorSalvo = "";
        public string DadosArquivosImportadorAoAbrir = "";
        private bool alterarCor = true;
        /// <summary>
        /// One BackgroundWorker is created per window at construction.
        /// </summary>
        public BackgroundWorker Worker = new System.ComponentModel.BackgroundWorker();
        public string NomeDoArquivoAbertoMaquina = "";
        /// <summary>
        /// One lock object per window instance, so code that locks on it only excludes other
        /// threads working on this same window.
        /// </summary>
        private object _lock { get; set; } = new object();

        #region INICIAR A JANELA E CARREGAR O MAPA
        /// <summary>
        /// InitializeComponent must run first, because the command bindings below use the
        /// XAML-named commands, which are not available before it. The optional file path defaults
        /// to an empty string, and that value is stored as is.
        /// </summary>
        public MapaMain(ArquivoCaseboard arquivoPesquisa, List<Entidade> entidades, List<Ligacao> ligacoes, string arquivoMapa = "")
        {
            InitializeComponent();

            CarregarEventosRoteados();
            CarregarEventosRibbonCustomizado();
            // Runs before CarregarMapas and before any database open in this constructor.
            BibliotecaSemanticaHelper.CarregarModeloSemantico();

            CarregarMapas();

            // A null argument leaves the empty default list in place, so later code can always
            // enumerate the imported lists.
            if (entidades != null)
                _entidadesImportadas = entidades;

            if (ligacoes != null)
                _ligacoesImportadas = ligacoes;

            //Janela
            TituloJanela = Lang.Label("Mapa");
            // Key strings kept on the window; nothing in this constructor reads them.
            IconeJanela = "Mapa";
            Topo = "Topo_Mapa";

            //Comum
            CorJanela = Application.Current.Resources["CorMapa"] as SolidColorBrush;
            this.Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            // Remembers the path the caller passed in, which is an empty string when none was
            // given.
            NomeDoArquivoAbertoMaquina = arquivoMapa;

            // Runs last, so the database load finds the bindings, the maps, the imported lists and
            // the colours already in place.
            if (arquivoPesquisa != null)
            {
                ArquivoMapa = arquivoPesquisa;
                AbrirDoBanco();
            }
        }
        #endregion

        /// <summary>
        /// Each btn name is used here as a command object. Adding the bindings to the window's
        /// CommandBindings routes a command raised anywhere inside the window to the named Executed
        /// handler. A command with no binding here would stay disabled on the ribbon.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnNovo, btnNovo_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirArquivo, btnAbrirArquivo_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarArquivo, btnSalvarArquivo_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarArquivoComo, btnSalvarArquivoComo_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirDoBanco, btnAbrirDoBanco_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarNoBanco, btnSalvarNoBanco_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarComoBanco, btnSalvarComoBanco_Executed));
            CommandBindings.Add(new CommandBinding(btnExportarImagem, btnExportarImagem_Executed));
            CommandBindings.Add(new CommandBinding(btnImagemParaAreaDeTransferencia, btnImagemParaAreaDeTransferencia_Executed));
            CommandBindings.Add(new CommandBinding(btnLimparMapa, btnLimparMapa_Executed));
            CommandBindings.Add(new CommandBinding(btnAdicionarCamada, btnAdicionarCamada_Executed));
            CommandBindings.Add(new CommandBinding(btnAdicionarCamadaCidade, btnAdicionarCamadaCidade_Executed));
            CommandBindings.Add(new CommandBinding(btnAdicionarCamadaERB, btnAdicionarCamadaERB_Executed));
            CommandBindings.Add(new CommandBinding(btnBing, btnBing_Executed));
            CommandBindings.Add(new CommandBinding(btnBing_Satelite, btnBing_Satelite_Executed));
            CommandBindings.Add(new CommandBinding(btnBing_Hibrido, btnBing_Hibrido_Executed));
            CommandBindings.Add(new CommandBinding(btnGoogle, btnGoogle_Executed));
            CommandBindings.Add(new CommandBinding(btnGoogle_Satelite, btnGoogle_Satelite_Executed));
            CommandBindings.Add(new CommandBinding(btnGoogle_Hibrido, btnGoogle_Hibrido_Executed));
            CommandBindings.Add(new CommandBinding(btnHere, btnHere_Executed));
            CommandBindings.Add(new CommandBinding(btnHere_Satelite, btnHere_Satelite_Executed));
            CommandBindings.Add(new CommandBinding(btnHere_Hibrido, btnHere_Hibrido_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaAnalise, btnEnviarParaAnalise_Executed));
            // Handler names do not always match their command: btnEnviarParaMapa runs
            // btnEnviarNovoMapa_Executed, and btnEnviarParaPadroesTemporais runs
            // btnPadroesTemporais_Executed.
            CommandBindings.Add(new CommandBinding(btnEnviarParaMapa, btnEnviarNovoMapa_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaGrafico, btnEnviarParaGrafico_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaPadroesTemporais, btnPadroesTemporais_Executed));
            CommandBindings.Add(new CommandBinding(btnCheckin, btnCheckin_Executed));
            CommandBindings.Add(new CommandBinding(btnCheckinBancoTemporario, btnCheckinBancoTemporario_Executed));
            CommandBindings.Add(new CommandBinding(btnCheckinColab, btnCheckinColab_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaConjunto, btnEnviarParaConjunto_Executed));
            // The three colour commands are handled by the Cpp-prefixed methods, not by
            // btn-prefixed ones.
            CommandBindings.Add(new CommandBinding(btnCorMarcador, CppCorMarcador_Executed));
            CommandBindings.Add(new CommandBinding(btnCorIcone, CppCorIcone_Executed));
            CommandBindings.Add(new CommandBinding(btnCorFonte, CppCorFonte_Executed));
            CommandBindings.Add(new CommandBinding(btnEtiquetaNegrito, btnEtiquetaNegrito_Executed));
            CommandBindings.Add(new CommandBinding(btnEtiquetaItalico, btnEtiquetaItalico_Executed));
            CommandBindings.Add(new CommandBinding(btnEtiquetaSublinhado, btnEtiquetaSublinhado_Executed));
            CommandBindings.Add(new CommandBinding(btnEtiquetaTachado, btnEtiquetaTachado_Executed));
            CommandBindings.Add(new CommandBinding(btnEtiquetaAlinharEsquerda, btnEtiquetaAlinharEsquerda_Executed));
            CommandBindings.Add(new CommandBinding(btnEtiquetaAlinharCentro, btnEtiquetaAlinharCentro_Executed));
            CommandBindings.Add(new CommandBinding(btnEtiquetaAlinharDireita, btnEtiquetaAlinharDireita_Executed));
            CommandBindings.Add(new CommandBinding(btnConfiguracao, btnConfiguracao_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisaEmArea, btnPesquisaEmArea_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisaVisual, btnPesquisaVisual_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisaVisualPontuada, btnPesquisaVisualPontuada_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisaRapida, btnPesquisaRapida_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisaWebservices, btnPesquisaWebServices_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisaEnriquecimentoDeDados, btnPesquisaEnriquecimentoDeDados_Executed));

            // The next three bindings are the only commands in this method that also get keyboard
            // gestures below.
            CommandBindings.Add(new CommandBinding(btnImportarDados, btnImportarDados_Executed));
            CommandBindings.Add(new CommandBinding(btnConjunto, btnConjunto_Executed));
            CommandBindings.Add(new CommandBinding(btnSelecionarTudo, btnSelecionarTudo_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluirSelecionados, btnExcluirSelecionados_Executed));
            CommandBindings.Add(new CommandBinding(btnAlterarCursor, btnAlterarCursor_Executed));

            // The gestures are attached to the commands themselves, so Ctrl+A selects all, Delete
            // with no modifier deletes the selection, and Ctrl+Space changes the cursor. Each key
            // runs the same handler as its command.
            btnSelecionarTudo.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));
            btnExcluirSelecionados.InputGestures.Add(new KeyGesture(Key.Delete, ModifierKeys.None));
            btnAlterarCursor.InputGestures.Add(new KeyGesture(Key.Space, ModifierKeys.Control));
        }

        /// <summary>
        /// Each CriarBotao call takes the tab, an icon key, a group label, a button label and the
        /// command bound in CarregarEventosRoteados. Calls with the same group label in a row form
        /// one group, and separators split the groups. Each tab is appended to abas only after all
        /// its buttons are added.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba aba1 = new Aba(Lang.Label("Pagina_Inicial"), true, true);
            BotaoRibbonHelper.CriarBotao(aba1, "Novo2", Lang.Label("Arquivo"), Lang.Label("Novo"), btnNovo);
            BotaoRibbonHelper.CriarBotao(aba1, "Abrir", Lang.Label("Arquivo"), Lang.Label("Abrir"), btnAbrirArquivo);
            BotaoRibbonHelper.CriarBotao(aba1, "Salvar_Arquivo", Lang.Label("Arquivo"), Lang.Label("Salvar"), btnSalvarArquivo);
            BotaoRibbonHelper.CriarBotao(aba1, "Salvar_Arquivo_Como", Lang.Label("Arquivo"), Lang.Label("Salvar_como"), btnSalvarArquivoComo);

            //Banco
            BotaoRibbonHelper.CriarSeparador(aba1);
            // Only these three database buttons pass the extra true argument to CriarBotao.
            BotaoRibbonHelper.CriarBotao(aba1, "Abrir_No_Banco_", Lang.Label("Banco"), Lang.Label("Abrir_do_Banco_Mini"), btnAbrirDoBanco, true);
            BotaoRibbonHelper.CriarBotao(aba1, "Salvar_Banco", Lang.Label("Banco"), Lang.Label("Salvar_no_Banco_Mini"), btnSalvarNoBanco, true);
            BotaoRibbonHelper.CriarBotao(aba1, "Salvar_Banco_como", Lang.Label("Banco"), Lang.Label("Salvar_no_Banco_Como_Mini"), btnSalvarComoBanco, true);

            BotaoRibbonHelper.CriarSeparador(aba1);
            // The formatting user controls go straight into the tab's item list, each between
            // separators, instead of being built by BotaoRibbonHelper.
            aba1.ItemMenu.Add(ucFormatarFonte);

            BotaoRibbonHelper.CriarSeparador(aba1);
            aba1.ItemMenu.Add(ucFormatarMarcador);

            BotaoRibbonHelper.CriarSeparador(aba1);
            // The action group exports an image, copies the map image to the clipboard and clears
            // the map.
            BotaoRibbonHelper.CriarBotao(aba1, "Grafico_Exportar_Imagem", Lang.Label("Acoes"), Lang.Label("Exportar_Imagem_ML"), btnExportarImagem);
            BotaoRibbonHelper.CriarBotao(aba1, "Exportar_para_Imagem", Lang.Label("Acoes"), Lang.Label("Imagem_para_Clipboard_ML"), btnImagemParaAreaDeTransferencia);
            BotaoRibbonHelper.CriarBotao(aba1, "Mapa_Limpar", Lang.Label("Acoes"), Lang.Label("Limpar_Mapa_ML"), btnLimparMapa);

            //Configurações
            BotaoRibbonHelper.CriarSeparador(aba1);
            // The home tab ends with the settings group, and only then is the tab added to abas.
            BotaoRibbonHelper.CriarBotao(aba1, "Ico_ArquivosDeDadosConfiguracoes", Lang.Label("Configuracoes"), Lang.Label("Configurar_Data_e_Hora_ML"), btnConfiguracao);
            abas.Add(aba1);

            // CAMADAS
            Aba aba2 = new Aba(Lang.Label("Camadas"), true, true);
            // The layers tab has a general layer button and a city layer button, then a separate
            // group for adding cell tower layers.
            BotaoRibbonHelper.CriarBotao(aba2, "Mapa_Adicionar_Camada", Lang.Label("Camadas"), Lang.Label("Adicionar_Camada_ML"), btnAdicionarCamada);

            BotaoRibbonHelper.CriarBotao(aba2, "Mapa_Camada_Cidade", Lang.Label("Camadas"), Lang.Label("Camada_Cidade_ML"), btnAdicionarCamadaCidade);


            BotaoRibbonHelper.CriarSeparador(aba2);
            BotaoRibbonHelper.CriarBotao(aba2, "Adicionar_Camada_ERB", Lang.Label("ERB"), Lang.Label("Adicionar_ERB"), btnAdicionarCamadaERB);
            abas.Add(aba2);

            // MAPAS
            Aba aba3 = new Aba(Lang.Label("Tipos_de_Mapa"), true, true);
            //Bing
            BotaoRibbonHelper.CriarBotao(aba3, "Mapa_Bing", Lang.Label("Mapas_Bing"), Lang.Label("Bing"), btnBing);
            // The Bing group has street, satellite and hybrid buttons, and the Google group below
            // has the same three.
            BotaoRibbonHelper.CriarBotao(aba3, "Mapa_Bing_Satelite", Lang.Label("Mapas_Bing"), Lang.Label("Bing_Satelite_ML"), btnBing_Satelite);
            BotaoRibbonHelper.CriarBotao(aba3, "Mapa_Bing_Hibrido", Lang.Label("Mapas_Bing"), Lang.Label("Bing_Hibrido_ML"), btnBing_Hibrido);

            //Google
            BotaoRibbonHelper.CriarSeparador(aba3);
            BotaoRibbonHelper.CriarBotao(aba3, "Mapa_Google", Lang.Label("Mapas_Google"), Lang.Label("Google"), btnGoogle);
            BotaoRibbonHelper.CriarBotao(aba3, "Mapa_Google_Satelite", Lang.Label("Mapas_Google"), Lang.Label("Google_Satelite_ML"), btnGoogle_Satelite);
            BotaoRibbonHelper.CriarBotao(aba3, "Mapa_Google_Hibrido", Lang.Label("Mapas_Google"), Lang.Label("Google_Hibrido_ML"), btnGoogle_Hibrido);

            //Here
            BotaoRibbonHelper.CriarSeparador(aba3);
            // The Here group gets only the map and hybrid buttons, although btnHere_Satelite also
            // has a command binding above.
            BotaoRibbonHelper.CriarBotao(aba3, "Mapa_Here", Lang.Label("Mapas_Here"), Lang.Label("Here_Mapa"), btnHere);
            BotaoRibbonHelper.CriarBotao(aba3, "Mapa_Here_Hibrido", Lang.Label("Mapas_Here"), Lang.Label("Here_Hibrido_ML"), btnHere_Hibrido);
            abas.Add(aba3);

            // ENVIAR PARA
            Aba aba4 = new Aba(Lang.Label("Enviar_Para_"), true, true);
            // The send-to tab passes the current data to other analysis windows: link analysis, a
            // new map, a chart, time patterns or a set.
            BotaoRibbonHelper.CriarBotao(aba4, "Enviar_Analise_Vinculos", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), btnEnviarParaAnalise);
            BotaoRibbonHelper.CriarBotao(aba4, "EXC_Enviar_Mapas", Lang.Label("Enviar_para"), Lang.Label("Novo_Mapa"), btnEnviarParaMapa);
            BotaoRibbonHelper.CriarBotao(aba4, "Enviar_Graficos", Lang.Label("Enviar_para"), Lang.Label("Grafico"), btnEnviarParaGrafico);
            BotaoRibbonHelper.CriarBotao(aba4, "Enviar_Busca_Padroes", Lang.Label("Enviar_para"), Lang.Label("Padroes_Temporais_ML"), btnEnviarParaPadroesTemporais);
            BotaoRibbonHelper.CriarBotao(aba4, "EXC_Enviar_Conjuntos", Lang.Label("Enviar_para"), Lang.Label("Conjunto"), btnEnviarParaConjunto);

            BotaoRibbonHelper.CriarSeparador(aba4);
            // The check-in group gives three targets: the main database, a temporary database and
            // the Colab database.
            BotaoRibbonHelper.CriarBotao(aba4, "Checkin", Lang.Label("Checkin"), Lang.Label("Banco_Caseboard_ML"), btnCheckin);
            BotaoRibbonHelper.CriarBotao(aba4, "Checkin_Banco_Temporario", Lang.Label("Checkin"), Lang.Label("Banco_Temporario_ML"), btnCheckinBancoTemporario);
            BotaoRibbonHelper.CriarBotao(aba4, "Checkin_Colab", Lang.Label("Checkin"), Lang.Label("Banco_Colab_ML"), btnCheckinColab);
            abas.Add(aba4);

            //Obter Dados
            Aba aba5 = new Aba(Lang.Label("Obter_Dados"), true, true);
            // The data tab opens with four search commands, the first being the area search.
            BotaoRibbonHelper.CriarBotao(aba5, "PesquisaVisual_Nova", Lang.Label("Pesquisa"), Lang.Label("Pesquisar_em_Area_ML"), btnPesquisaEmArea);
            BotaoRibbonHelper.CriarBotao(aba5, "PesquisaVisual_Cor", Lang.Label("Pesquisa"), Lang.Label("Pesquisa_Visual_ML"), btnPesquisaVisual);
            BotaoRibbonHelper.CriarBotao(aba5, "PesquisaVisualPontuada_Cor", Lang.Label("Pesquisa"), Lang.Label("Pesquisa_Visual_Pontuada_ML"), btnPesquisaVisualPontuada);
            BotaoRibbonHelper.CriarBotao(aba5, "PesquisaRapida_Cor", Lang.Label("Pesquisa"), Lang.Label("Pesquisa_Rapida_ML"), btnPesquisaRapida);
            BotaoRibbonHelper.CriarSeparador(aba5);
            // The web group holds the web service search and data enrichment.
            BotaoRibbonHelper.CriarBotao(aba5, "PesquisaIntegrada_WebServices_Cor", Lang.Label("Web"), Lang.Label("Pesquisa_Web_Services_ML"), btnPesquisaWebservices);
            BotaoRibbonHelper.CriarBotao(aba5, "EnriquecimentoDeDados_Cor", Lang.Label("Web"), Lang.Label("Enriquecimento_de_Dados_ML"), btnPesquisaEnriquecimentoDeDados);
            BotaoRibbonHelper.CriarSeparador(aba5);
            // Data import has its own group between separators.
            BotaoRibbonHelper.CriarBotao(aba5, "Importar_Dados", Lang.Label("Importar"), Lang.Label("Importar_Dados_ML"), btnImportarDados);

            BotaoRibbonHelper.CriarSeparador(aba5);
            // The data tab ends with the set command, and abas then holds five tabs.
            BotaoRibbonHelper.CriarBotao(aba5, "Conjuntos_Cor", Lang.Label("Conjuntos"), Lang.Label("Conjunto"), btnConjunto);
            abas.Add(aba5);
        }
    }
}
