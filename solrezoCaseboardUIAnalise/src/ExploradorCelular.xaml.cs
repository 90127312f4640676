/*
 * Hosts the mobile-device explorer window. The constructors set the title, colours and chart
 * palette, and bind the class's static commands to their handlers. On Loaded, the window builds
 * four ribbon tabs whose buttons carry those same commands and places the ribbon in the top
 * border. When an analysis environment JObject was passed in, ContentRendered shows the progress
 * bar and starts a BackgroundWorker that deserializes devices, faces and detected objects, stores
 * them in the window's fields, rebuilds the environment and then clears the JObject. The same
 * worker has a second mode: when AdicionandoDispositivo is set, it only inserts NovoDispositivo
 * and resets both fields, with labels and the final hiding of the progress bar going through
 * ProgressChanged and RunWorkerCompleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using Newtonsoft.Json.Linq;
using Microsoft.WindowsAPICodePack.Shell;
using System.Threading;
using Alturos.Yolo;
using ExcelDataReader;
using MetadataExtractor;
using Directory = System.IO.Directory;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ExploradorCelular.xaml
    /// </summary>
    public partial class ExploradorCelular : ChromelessWindow
    {
        #region Propriedades
        /// <summary>
        /// Set by the worker to CaminhoArquivoAberto once an environment has been loaded, so it
        /// holds the path the environment came from.
        /// </summary>
        public string NomeArquivoSalvo { get; set; }
        public bool AlteracaoPendente { get; set; }
        public int Contador { get; set; }
        /// <summary>
        /// Brushes from the Custom palette of the CustomColor ChartColorModel application resource,
        /// read in each constructor.
        /// </summary>
        private List<Brush> PaletaDeCores { get; set; }
        /// <summary>
        /// Serialized analysis environment given to the second constructor; being non-null is what
        /// makes ContentRendered start the load, and the worker sets it to null only after a load
        /// finishes without an exception, so it is not deserialized again.
        /// </summary>
        private JObject JAmbienteArquivo { get; set; }
        /// <summary>
        /// Path passed along with the environment; the worker copies it into NomeArquivoSalvo
        /// rather than using it directly.
        /// </summary>
        private string CaminhoArquivoAberto { get; set; }

        /// <summary>
        /// Thin wrapper over Window.Title, so assigning it changes the caption at once.
        /// </summary>
        public string TituloJanela { get { return Title; } set { Title = value; } }
        /// <summary>
        /// Application resource key for the window icon, looked up in ChromelessWindow_Loaded when
        /// the ribbon is created.
        /// </summary>
        public string IconeJanela { get; set; }
        /// <summary>
        /// Application resource key for the ribbon background image, resolved in
        /// ChromelessWindow_Loaded.
        /// </summary>
        public string Topo { get; set; }
#pragma warning disable CS0108 // Membro oculta herdado; falta uma nova palavra-chave
        /// <summary>
        /// Declared with the same name as an inherited member, hiding it; code in this class reads
        /// and writes this property, and both constructors copy it into Background and the status
        /// bar.
        /// </summary>
        public Brush CorJanela { get; set; }
#pragma warning restore CS0108 // Membro oculta herdado; falta uma nova palavra-chave

        /// <summary>
        /// Recomputed on every read from the current CorJanela through ImagemHelper.EscurecerCor,
        /// so it follows later changes to CorJanela instead of caching a brush.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

        //Benchmarck
        private Stopwatch TimerTeste { get; set; } = new Stopwatch();
        private Stopwatch TimerContatos { get; set; } = new Stopwatch();
        private Stopwatch TimerInstagram { get; set; } = new Stopwatch();
        private string TempoContatos { get; set; }
        private string TempoInstagram { get; set; }

        //Adicionar dispositivo
        private bool AdicionandoDispositivo { get; set; }
        /// <summary>
        /// Device waiting for the worker's add-device branch; set to null right after
        /// InserirDispositivo returns.
        /// </summary>
        private Dispositivo NovoDispositivo { get; set; }

        //Background worker
        private readonly BackgroundWorker Worker = new BackgroundWorker();
        private CancellationTokenSource CancellationTokenSource { get; set; }

        //Lista ribbonBar
        private List<Aba> abas = new List<Aba>();


        /// <summary>
        /// Replaced, not merged, by the face results deserialized when the worker loads an
        /// environment.
        /// </summary>
        public List<ArquivoFaces> FacesEncontradas { get; set; } = new List<ArquivoFaces>();
        public List<ArquivoYoloItem> ObjetosEncontrados { get; set; } = new List<ArquivoYoloItem>();
        #endregion Propriedades

        #region Comandos de invocacao
        /// <summary>
        /// Instance command that each constructor binds to Ctrl+Shift+T and to
        /// comandoTestes_Executed.
        /// </summary>
        public RoutedCommand comandoTestes = new RoutedCommand();
        #endregion Comandos de invocacao

        #region Metadados
        public Dictionary<string, Hashtable> MetadadosDisponiveis { get; set; } = new Dictionary<string, Hashtable>();
        #endregion

        //Transcricao
        private char[] ArrayDeLetras = "ABCDEFGHIJKLMNOPQRSTUVXYZ".ToCharArray();

        #region Construtores
        /// <summary>
        /// Creates an empty explorer: JAmbienteArquivo stays null, so ContentRendered never starts
        /// the worker and the window shows only its drag-area text.
        /// </summary>
        public ExploradorCelular()
        {
            // Must come first, because the later steps touch named XAML elements such as
            // ucProgressBar and sbStatusBar, which exist only after the markup is loaded.
            InitializeComponent();
            CarregarEventosRoteados();
            InicializarBackgroundWorker();
            
            Contador = 0;

            this.TituloJanela = Lang.Label("Explorador_de_Celulares");
            this.IconeJanela = "ExploradorCelulares";
            this.Topo = "Topo_Explorador_Celulares";
            this.CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            this.Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            //Paleta de cores
            PaletaDeCores = (Application.Current.Resources["CustomColor"] as Syncfusion.UI.Xaml.Charts.ChartColorModel).GetBrushes(Syncfusion.UI.Xaml.Charts.ChartColorPalette.Custom);

            //CommandBinding para abrir a janela de depuracao
            this.comandoTestes.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control | ModifierKeys.Shift));
            this.CommandBindings.Add(new CommandBinding(this.comandoTestes, this.comandoTestes_Executed));
        }

        /// <summary>
        /// Creates the explorer for a saved environment; nothing is deserialized here, the
        /// arguments are only stored, and the heavy work starts later in
        /// ChromelessWindow_ContentRendered on the worker thread.
        /// </summary>
        public ExploradorCelular(JObject jAmbiente, string arquivo)
        {
            InitializeComponent();
            CarregarEventosRoteados();
            InicializarBackgroundWorker();

            Contador = 0;

            this.TituloJanela = Lang.Label("Explorador_de_Celulares");
            this.IconeJanela = "ExploradorCelulares";
            this.Topo = "Topo_Explorador_Celulares";
            this.CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;
            this.Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            // Kept in fields for the worker, which runs after the window is shown and reads both
            // values there.
            CaminhoArquivoAberto = arquivo;
            this.JAmbienteArquivo = jAmbiente;
            
            //Paleta de cores
            PaletaDeCores = (Application.Current.Resources["CustomColor"] as Syncfusion.UI.Xaml.Charts.ChartColorModel).GetBrushes(Syncfusion.UI.Xaml.Charts.ChartColorPalette.Custom);

            //CommandBinding para abrir a janela de depuracao
            this.comandoTestes.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control | ModifierKeys.Shift));
            this.CommandBindings.Add(new CommandBinding(this.comandoTestes, this.comandoTestes_Executed));
        }

        /// <summary>
        /// Binds each static ribbon command to its Executed handler on this window, so a ribbon
        /// button built in PreencherAbasERibbons with the same command reaches that handler; a
        /// command left out here has no handler on this window.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            #region Ribbon Bar
            //Novo Dispotivo
            this.CommandBindings.Add(new CommandBinding(btnNovoDispositivo, btnNovoDispositivo_Executed));
            this.CommandBindings.Add(new CommandBinding(btnRemoverDispositivo, btnRemoverDispositivo_Executed));

            //Novo - Abrir - Salvar - Salvar como
            this.CommandBindings.Add(new CommandBinding(btnNovo, btnNovo_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAbrir, btnAbrir_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSalvar, btnSalvar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSalvarComo, btnSalvarComo_Executed));

            //Processar Metadados
            this.CommandBindings.Add(new CommandBinding(btnProcessarMetadados, btnProcessarMetadados_Executed));
            this.CommandBindings.Add(new CommandBinding(btnExplorarMetadados, btnExplorarMetadados_Executed));

            //Hashes
            this.CommandBindings.Add(new CommandBinding(btnGerarHashes, btnGerarHashes_Executed));
            this.CommandBindings.Add(new CommandBinding(btnCompararHashes, btnCompararHashes_Executed));

            //Faces
            this.CommandBindings.Add(new CommandBinding(btnProcessarFaces, btnProcessarFaces_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAnalisarClusterFaces, btnAnalisarClusterFaces_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAnaliseDeVinculosFaces, btnAnaliseDeVinculosFaces_Executed));
            this.CommandBindings.Add(new CommandBinding(btnPesquisarFaces, btnPesquisarFaces_Executed));

            //OCR
            this.CommandBindings.Add(new CommandBinding(btnProcessarOCR, btnProcessarOCR_Executed));
            this.CommandBindings.Add(new CommandBinding(btnPesquisarOCR, btnPesquisarOCR_Executed));

            ////Deteccao de objetos
            this.CommandBindings.Add(new CommandBinding(btnProcessarDeteccaoDeObjetos, btnProcessarDeteccaoDeObjetos_Executed));
            this.CommandBindings.Add(new CommandBinding(btnPesquisarDeteccaoDeObjetos, btnPesquisarDeteccaoDeObjetos_Executed));

            //Enviar para Analise de vinculos
            this.CommandBindings.Add(new CommandBinding(btnAnaliseDeVinculos, btnAnaliseDeVinculos_Executed));

            ////Enviar para o Mapa
            this.CommandBindings.Add(new CommandBinding(btnMapa, btnMapa_Executed));

            ////Enviar para o Grafico
            this.CommandBindings.Add(new CommandBinding(btnGrafico, btnGrafico_Executed));

            ////Enviar para a Area de Padraos temporais
            this.CommandBindings.Add(new CommandBinding(btnPadroesTemporais, btnPadroesTemporais_Executed));

            ////Enviar para conjuntos
            this.CommandBindings.Add(new CommandBinding(btnConjuntos, btnConjuntos_Executed));
            #endregion
        }

        /// <summary>
        /// Builds four tabs in order (main page, images, files, send data) and appends them to
        /// abas. Every button gets a resource key, a group label, its text and one of the static
        /// commands bound in CarregarEventosRoteados. CriarSeparador is called between groups
        /// inside a tab.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            #region Aba 1 - Pagina principal
            {
                var aba = new Aba() { NomeAba = Lang.Label("Pagina_Principal") };

                //Novo dispositivo
                var btnNovoDispositivo = BotaoRibbonHelper.CriarBotao(aba, "EXC_Adicionar_Dispositivo", Lang.Label("Dispositivos"), Lang.Label("Adicionar_Dispositivo_ML"), ExploradorCelular.btnNovoDispositivo);
                var btnRemoverDispositivo = BotaoRibbonHelper.CriarBotao(aba, "EXC_Remover_Dispositivo", Lang.Label("Dispositivos"), Lang.Label("Remover_Dispositivo_ML"), ExploradorCelular.btnRemoverDispositivo);

                //Novo - Abrir - Salvar - Salvar como
                BotaoRibbonHelper.CriarSeparador(aba);
                var btnNovo = BotaoRibbonHelper.CriarBotao(aba, "EXC_Novo", Lang.Label("Arquivos_do_Explorador"), Lang.Label("Novo"), ExploradorCelular.btnNovo);
                var btnAbrir = BotaoRibbonHelper.CriarBotao(aba, "EXC_Abrir", Lang.Label("Arquivos_do_Explorador"), Lang.Label("Abrir"), ExploradorCelular.btnAbrir);
                var btnSalvar = BotaoRibbonHelper.CriarBotao(aba, "EXC_Salvar", Lang.Label("Arquivos_do_Explorador"), Lang.Label("Salvar"), ExploradorCelular.btnSalvar);
                var btnSalvarComo = BotaoRibbonHelper.CriarBotao(aba, "EXC_Salvar_Como", Lang.Label("Arquivos_do_Explorador"), Lang.Label("Salvar_como_ML"), ExploradorCelular.btnSalvarComo);

                abas.Add(aba);
            }
            #endregion

            #region Aba 2 Processar Imagens
            // Image tab: face, OCR and object-detection groups, each with a process button and a
            // search button; the face group also has cluster and link analysis.
            var aba2 = new Aba() { NomeAba = Lang.Label("Imagens") };

            //Faces
            var criarProcessarFaces = BotaoRibbonHelper.CriarBotao(aba2, "EXC_Processar_Face", Lang.Label("Identificacao_de_Faces"), Lang.Label("Processar"), ExploradorCelular.btnProcessarFaces);
            var criarAnaliseFacesClyster = BotaoRibbonHelper.CriarBotao(aba2, "EXC_Analise_Cluster", Lang.Label("Identificacao_de_Faces"), Lang.Label("Analise_de_Cluster_ML"), ExploradorCelular.btnAnalisarClusterFaces);
            var btnAnaliseDeVinculosFaces = BotaoRibbonHelper.CriarBotao(aba2, "EXC_Analise_Faces", Lang.Label("Identificacao_de_Faces"), Lang.Label("Analisar_Vinculos_ML"), ExploradorCelular.btnAnaliseDeVinculosFaces);
            var criarPesquisaFaces = BotaoRibbonHelper.CriarBotao(aba2, "EXC_Pesquisar_Face", Lang.Label("Identificacao_de_Faces"), Lang.Label("Pesquisar"), ExploradorCelular.btnPesquisarFaces);

            //OCR
            BotaoRibbonHelper.CriarSeparador(aba2);
            var criarProcessarOCR = BotaoRibbonHelper.CriarBotao(aba2, "EXC_Processar_OCR", Lang.Label("OCR"), Lang.Label("Processar"), ExploradorCelular.btnProcessarOCR);
            var criarPesquisarOCR = BotaoRibbonHelper.CriarBotao(aba2, "EXC_Pesquisa_OCR", Lang.Label("OCR"), Lang.Label("Pesquisar"), ExploradorCelular.btnPesquisarOCR);

            //Detecao de objetos
            BotaoRibbonHelper.CriarSeparador(aba2);
            var btnProcessarDeteccaoDeObjetos = BotaoRibbonHelper.CriarBotao(aba2, "EXC_Processar_Objetos", Lang.Label("Identificacao_de_Objetos"), Lang.Label("Processar"), ExploradorCelular.btnProcessarDeteccaoDeObjetos);
            var btnPesquisarDeteccaoDeObjetos = BotaoRibbonHelper.CriarBotao(aba2, "EXC_Pesquisa_Objetos", Lang.Label("Identificacao_de_Objetos"), Lang.Label("Pesquisar"), ExploradorCelular.btnPesquisarDeteccaoDeObjetos);

            //Adiciona aba
            abas.Add(aba2);
            #endregion

            #region Aba 3 - Processar Arquivos
            // File tab: a hash group (process and compare) and a metadata group (process and
            // explore).
            var aba3 = new Aba() { NomeAba = Lang.Label("Arquivos") };

            //Hashes
            var criarHashes = BotaoRibbonHelper.CriarBotao(aba3, "EXC_Gerar_Hash", Lang.Label("Hash_de_Arquivos"), Lang.Label("Processar"), ExploradorCelular.btnGerarHashes);
            var criarPesquisaHashes = BotaoRibbonHelper.CriarBotao(aba3, "EXC_Comparar_Hash", Lang.Label("Hash_de_Arquivos"), Lang.Label("Comparar"), ExploradorCelular.btnCompararHashes);

            //Metadados
            BotaoRibbonHelper.CriarSeparador(aba3);
            var processarMetadados = BotaoRibbonHelper.CriarBotao(aba3, "EXC_Metadados", Lang.Label("Metadados"), Lang.Label("Processar"), ExploradorCelular.btnProcessarMetadados);
            var exporarMetadados = BotaoRibbonHelper.CriarBotao(aba3, "EXC_Metadados", Lang.Label("Metadados"), Lang.Label("Explorar"), ExploradorCelular.btnExplorarMetadados);


            //Adiciona aba
            abas.Add(aba3);
            #endregion

            #region Aba 5 - Enviar Dados para outras areas
            // Send-data tab: a single Enviar_para group with five destinations.
            var aba5 = new Aba() { NomeAba = Lang.Label("Enviar_Dados") };

            //Analise de vinculos
            var criarEnviarVinculos = BotaoRibbonHelper.CriarBotao(aba5, "EXC_Enviar_Analise_Vinculos", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), ExploradorCelular.btnAnaliseDeVinculos);

            //Mapas
            var criarEnviarMapa = BotaoRibbonHelper.CriarBotao(aba5, "EXC_Enviar_Mapas", Lang.Label("Enviar_para"), Lang.Label("Mapa"), ExploradorCelular.btnMapa);

            //Grafico
            var criarEnviarGrafico = BotaoRibbonHelper.CriarBotao(aba5, "EXC_Enviar_Graficos", Lang.Label("Enviar_para"), Lang.Label("Grafico"), ExploradorCelular.btnGrafico);

            //Padroes temporais
            var btnEnviarPadraoTemporais = BotaoRibbonHelper.CriarBotao(aba5, "EXC_Enviar_Padroes_Temporais", Lang.Label("Enviar_para"), Lang.Label("Padroes_Temporais_ML"), ExploradorCelular.btnPadroesTemporais);

            //Conjunto
            var btnEnviarConjuntos = BotaoRibbonHelper.CriarBotao(aba5, "EXC_Enviar_Conjuntos", Lang.Label("Enviar_para"), Lang.Label("Conjuntos"), ExploradorCelular.btnConjuntos);

            //Adiciona aba
            abas.Add(aba5);
            #endregion
        }

        /// <summary>
        /// PreencherAbasERibbons must run before UCRibbonAreaAbas is created, because the filled
        /// abas list is handed to its constructor. IconeJanela and Topo are resolved here as
        /// resource keys, and the `as` casts give a null image when a key is missing or not an
        /// ImageSource.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PreencherAbasERibbons();

            //Adiciona o Ribbon no border topo
            var areaRibbon = new UCRibbonAreaAbas(abas) { CorJanela = this.CorJanela, ImagemIcone = Application.Current.Resources[this.IconeJanela] as ImageSource, ImagemBackground = Application.Current.Resources[this.Topo] as ImageSource };
            this.borderTopo.Child = areaRibbon;

            //Texto da grid de arraste
            this.tbTexto.Text = Lang.Label("Adicione_extracoes_ou_abra_ambiente_de_analise");
        }


        #endregion Construtores

        #region Background Worker
        /// <summary>
        /// Hooks the three worker events, enables progress reporting and cancellation, and sets the
        /// bar to indeterminate; it touches ucProgressBar, so it must follow InitializeComponent.
        /// </summary>
        private void InicializarBackgroundWorker()
        {
            //Processamento de arquivo se necessário
            this.Worker.DoWork += Worker_DoWork;
            this.Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            this.Worker.ProgressChanged += Worker_ProgressChanged;
            // Without this flag, ReportProgress throws InvalidOperationException, which the DoWork
            // catch would turn into an error message before any work is done.
            this.Worker.WorkerReportsProgress = true;
            this.Worker.WorkerSupportsCancellation = true;

            //Indeterminado
            this.ucProgressBar.progressBar.IsIndeterminate = true;
        }
        /// <summary>
        /// Runs on a thread-pool thread. In add-device mode it inserts the pending device and
        /// returns. Otherwise it deserializes JAmbienteArquivo into devices, faces and objects,
        /// stores faces and objects in the public lists, records the file name and rebuilds the
        /// devices through RemontarAmbiente.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Every exception is caught here, so RunWorkerCompleted sees no error and still hides
            // the progress bar; the message box goes through Dispatcher.Invoke because it must be
            // created on the UI thread, and the worker waits until it is closed.
            try
            {
                //Report
                Worker.ReportProgress(0, Lang.Label("Processando_TP"));

                //Adicionar dispositivo
                if (AdicionandoDispositivo)
                {
                    //Insere o dispositivo
                    InserirDispositivo(NovoDispositivo);

                    //Limpa a variavel
                    NovoDispositivo = null;

                    //Atualiza variavel
                    AdicionandoDispositivo = false;
                    // Leaves early, so an add-device run never touches JAmbienteArquivo or the
                    // loaded lists; the flag and the device are already reset, so the next run
                    // follows whatever the flag then says.
                    return;
                }

                //Lista que recebera os dispositivos deserializados
                List<Dispositivo> lDispositivos = new List<Dispositivo>();
                
                //Report
                Worker.ReportProgress(0, Lang.Label("Preparando_objetos"));

                //Carrega ambiente de analise, salva os dados nas variaveis
                (lDispositivos, var lArquivoFaces, var lObjetos) = Serializador.DesserializarExploradorCelular(JAmbienteArquivo);

                //Salva os valores no dispositivo
                FacesEncontradas = lArquivoFaces;
                // Both lists are swapped for the deserialized ones, dropping anything they held
                // before.
                ObjetosEncontrados = lObjetos;

                //Nome do arquivo
                NomeArquivoSalvo = CaminhoArquivoAberto;

                //Report
                Worker.ReportProgress(5, Lang.Label("Remontando_ambiente_de_extracao"));

                //Remonta os dispositivos
                RemontarAmbiente(lDispositivos);

                //Limpa o ambiente aberto para nao desserializar novamente ao abrir novo arquivo
                JAmbienteArquivo = null;
            }
            catch (Exception ex)
            {
                //Exibe mensagem
                Application.Current.Dispatcher.Invoke(() =>
                {
                    //Exibe a mensagem
                    CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                });

            }


        }
        /// <summary>
        /// When the worker is started from ContentRendered, this is raised on the UI thread, so the
        /// progress bar can be changed directly; it hides the bar after either worker mode.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                //Esconde a barra de processamento
                ucProgressBar.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                //Exibe mensagem
                Application.Current.Dispatcher.Invoke(() =>
                {
                    //Exibe a mensagem
                    CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                });
            }
        }
        /// <summary>
        /// Only the UserState text is used: the bar is indeterminate, so the percentages passed to
        /// ReportProgress (0, then 5) never move it, and a null UserState leaves the previous label
        /// in place.
        /// </summary>
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                if (e.UserState != null)
                {
                    this.ucProgressBar.SetLabel(e.UserState.ToString());
                }
            }
            catch (Exception ex)
            {
                //Exibe mensagem
                Application.Current.Dispatcher.Invoke(() =>
                {
                    //Exibe a mensagem
                    CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                });
            }
        }
        #endregion Background Worker

        /// <summary>
        /// Starts the load only once the window has rendered, so the window appears first with its
        /// progress bar; when JAmbienteArquivo is null, as after the parameterless constructor,
        /// nothing happens.
        /// </summary>
        private void ChromelessWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                //Atualiza conteudo da grid dos dispositivos
                if (JAmbienteArquivo != null)
                {
                    //Exibe a progressbar
                    this.ucProgressBar.Visibility = Visibility.Visible;

                    //Executa o backgroudworker
                    Worker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                // Also reached when RunWorkerAsync is called while the worker is still busy, which
                // throws InvalidOperationException.
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
