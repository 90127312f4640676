/*
 * Builds the link-analysis window, which can be filled from one of four inputs: a board JObject
 * with its file, entity and link lists, visual entity and link lists, or an ArquivoCaseboard
 * record. Every constructor first runs ConstrutorHelper, which loads the XAML, binds the window to
 * itself, wires board events, sets title and colours, and builds the ribbon user controls. It then
 * stores the input and calls ColecaoDeItensAlterada. VisualizarAbasEspeciais shows or hides the
 * Entity and Link ribbon tabs to follow the board's selection. The remaining methods are timing
 * and memory tests that bulk-insert generated entities and links or create FormattedText objects.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using DocumentFormat.OpenXml;
using MetadataExtractor;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using ExcelDataReader;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para AnaliseDeVinculos.xaml
    /// </summary>
    public partial class AnaliseDeVinculos : ChromelessWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the primary input, whose type depends on the constructor: a JObject board, a
        /// List&lt;Entidade&gt; or a List&lt;EntidadeVisual&gt;. It stays null for the default and
        /// ArquivoCaseboard constructors.
        /// </summary>
        private object EntradaA = null;
        /// <summary>
        /// Holds the links list that pairs with EntradaA in the two list constructors, and stays
        /// null otherwise.
        /// </summary>
        private object EntradaB = null;
        /// <summary>
        /// Tags how EntradaA and EntradaB must be read: "board_jobject", "entidade_ligacao",
        /// "entidade_ligacao_visual" or "arquivo_caseboard". It is null after the default
        /// constructor.
        /// </summary>
        private string TipoEntrada = null;

        private UCRibbonAreaAbas ucMainTopo;

        #region propriedades

        /// <summary>
        /// Forwards straight to the window's Title, so reading or writing either one affects the
        /// same value. It raises no PropertyChanged of its own.
        /// </summary>
        public string TituloJanela
        {
            get => Title;
            set => Title = value;
        }

        public string IconeJanela { get; set; }

        public string Topo { get; set; }
        public System.Windows.Media.Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed on every read by darkening the current CorJanela through
        /// ImagemHelper.EscurecerCor, so it always follows whatever CorJanela holds at that moment.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

        public ArquivoCaseboard ArquivoCaseboardBoard { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged for "ZoomValue" rather than "SliderValue", so bindings
        /// on ZoomValue re-read the mapped zoom whenever the slider moves.
        /// </summary>
        public double SliderValue
        {
            get => _sliderValue;
            set
            {
                _sliderValue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("ZoomValue"));
                }
            }
        }

        /// <summary>
        /// Maps the slider position to a zoom factor. At or below 1 the slider value is returned
        /// unchanged. Between 1 and 2.04 it grows as exp(2·(s−1)), which equals 1 at s=1, so the
        /// curve is continuous. For example, s=1.5 gives e¹ ≈ 2.718 and s=2 gives e² ≈ 7.389. From
        /// 2.04 up the result is held at a fixed constant.
        /// </summary>
        public double ZoomValue
        {
            get
            {
                if (_sliderValue <= 1)
                {
                    return _sliderValue;
                }
                else if (_sliderValue < 2.04)
                {
                    return Math.Exp((_sliderValue - 1) * 2);
                }
                else
                {
                    return Math.Exp(2.079441545);
                }
            }
        }

        private List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Starts at 1, so ZoomValue begins at a factor of 1 through the identity branch.
        /// </summary>
        private double _sliderValue = 1d;
        private bool _executarAcoes = true;
        private bool alterarCor = true;

        public bool ColarFormatacaoAtivada { get; set; }

        public TipoObjeto ObjetoFormatacaoCopiada { get; set; }

        public JObject JFormatacaoCopiada { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool AlterandoSelecaoBoard { get; set; }

        private bool AlterandoCorPelaRibbon { get; set; }

        #endregion

        #region Multiplicidade com Soma propriedades
        public string PrefixoMultiplicidadeComsoma { get; set; } = "";
        public string SufixoMultiplicidadeComsoma { get; set; } = "";
        public int CasasDecimaisMultiplicidadeComsoma { get; set; } = -1;
        public bool PontoDeMilharMultiplicidadeComsoma { get; set; } = true;
        #endregion

        #region construtores

        /// <summary>
        /// Leaves EntradaA, EntradaB and TipoEntrada null and sets no Board metadata before
        /// notifying that the collection changed.
        /// </summary>
        public AnaliseDeVinculos()
        {
            ConstrutorHelper();
        }

        /// <summary>
        /// ConstrutorHelper must run first because InitializeComponent creates Board, which is
        /// written to right after. Path gets the full path while Nome gets only the file name.
        /// IdBanco 0 and Editado false mark the board as loaded from disk and unchanged. A null
        /// arquivo fails at FullName.
        /// </summary>
        public AnaliseDeVinculos(JObject jBoard, FileInfo arquivo)
        {
            ConstrutorHelper();
            EntradaA = jBoard;
            TipoEntrada = "board_jobject";
            Board.Path = arquivo.FullName;
            Board.Nome = arquivo.Name;
            Board.IdBanco = 0;
            Board.Editado = false;

            ColecaoDeItensAlterada();
        }

        /// <summary>
        /// Stores the two lists as given and sets no Board path, name or database id, unlike the
        /// file-based constructors.
        /// </summary>
        public AnaliseDeVinculos(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            ConstrutorHelper();
            EntradaA = entidades;
            EntradaB = ligacoes;
            TipoEntrada = "entidade_ligacao";

            ColecaoDeItensAlterada();
        }

        /// <summary>
        /// Same as the entity/link constructor, but for lists that are already visual objects,
        /// tagged "entidade_ligacao_visual".
        /// </summary>
        public AnaliseDeVinculos(List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> ligacoesVisuais)
        {
            ConstrutorHelper();
            EntradaA = entidadesVisuais;
            EntradaB = ligacoesVisuais;
            TipoEntrada = "entidade_ligacao_visual";

            ColecaoDeItensAlterada();
        }

        /// <summary>
        /// Both Path and Nome are set from NomeArquivo, while IdBanco takes the record's ID.
        /// EntradaA stays null because the record itself is kept in ArquivoCaseboardBoard.
        /// </summary>
        public AnaliseDeVinculos(ArquivoCaseboard arquivoSelecionado)
        {
            ConstrutorHelper();
            ArquivoCaseboardBoard = arquivoSelecionado;
            TipoEntrada = "arquivo_caseboard";
            Board.Path = ArquivoCaseboardBoard.NomeArquivo;
            Board.Nome = ArquivoCaseboardBoard.NomeArquivo;
            Board.IdBanco = ArquivoCaseboardBoard.ID;
            Board.Editado = false;

            ColecaoDeItensAlterada();
        }

        /// <summary>
        /// The order of steps matters. InitializeComponent creates the named elements (Board,
        /// sbStatusBar, ribbon buttons) that every later step touches. Setting DataContext to this
        /// lets the XAML bind to TituloJanela, IconeJanela, Topo and CorJanela on this window.
        /// </summary>
        private void ConstrutorHelper()
        {
            InitializeComponent();

            this.DataContext = this;

            CarregarEventosBoard();
            CarregarEventosRoteados();

            #region textos tela
            TituloJanela = Lang.Label("Analise_de_Vinculos");
            IconeJanela = "AnaliseDeVinculos";
            Topo = "Topo_Analise_de_Vinculos";
            #endregion
            #region cores da tela
            // Read with "as", so if the "CorAnaliseVinculos" resource is missing or is not a
            // SolidColorBrush, CorJanela becomes null and so do both backgrounds below.
            CorJanela = (App.Current.Resources["CorAnaliseVinculos"] as SolidColorBrush);

            Background = CorJanela;

            sbStatusBar.Background = CorJanela;

            // Gives the board a back-reference to this window.
            Board.JanelaPai = this;
            #endregion

            CarregarEventosRibbonCustomizado();
        }

        /// <summary>
        /// Subscribes this window's handlers to the board's mouse, drop and zoom events. It runs
        /// once per construction, so no handler is attached twice.
        /// </summary>
        private void CarregarEventosBoard()
        {
            Board.EntidadeVisualMouseDoubleClick += BoardVirtual_OnEntidadeVisualMouseDoubleClick;
            Board.EntidadeVisualMouseRightButtonDown += BoardVirtual_OnEntidadeVisualMouseRightButtonDown;
            Board.LigacaoVisualMouseDoubleClick += BoardVirtual_OnLigacaoVisualMouseDoubleClick;
            Board.LigacaoVisualMouseRightButtonDown += BoardVirtual_LigacaoVisualMouseRightButtonDown;
            Board.CantoVisualMouseRightButtonDown += BoardVirtual_CantoVisualMouseRightButtonDown;
            Board.EntidadeVisualDrop += BoardVirtual_OnEntidadeVisualDrop;
            Board.LigacaoVisualDrop += BoardVirtual_OnLigacaoVisualDrop;
            Board.ZoomChange += BoardVirtual_ZoomChange;
        }

        /// <summary>
        /// Each helper control receives the ribbon buttons it drives and the handlers it calls
        /// back, so the ribbon's font, highlight, icon, shape, theme-line, event-box and link
        /// formatting controls all route into this window's handlers.
        /// </summary>
        private void CarregarEventosRibbonCustomizado()
        {
            ucTipoEntidade = new UCTipoEntidade(btnIcone, btnFormaGeometrica, btnLinhaDeTema, btnCaixaDeEvento);

            ucFormatarFonte = new UCFormatarFonte(CbNomeFonte_SelectionChanged, CbTamanhoFonte_SelectionChanged, CppCorFonte_SelectedBrushChanged, btnCorFonte, btnEtiquetaNegrito, btnEtiquetaItalico,
                btnEtiquetaSublinhado, btnEtiquetaTachado, btnEtiquetaAlinharEsquerda, btnEtiquetaAlinharCentro, btnEtiquetaAlinharDireita);

            ucFormatarDestaqueEntidade = new UCFormatarDestaqueEntidade(CbFormaDestaqueEntidade_SelectionChanged, CppCorDestaqueEntidade_SelectedBrushChanged, btnCorDestaqueEntidade,
                btnRemoverDestaqueEntidade);

            ucFormatarTamanhoIconeEntidade = new UCTamanhoIconeEntidade(SldTamanhoIconeEntidade_ValueChanged, CbMostrarEtiquetaEntidade_SelectionChanged,
                CbEstiloIconeEntidade_SelectionChanged, CppCorOutlineEntidade_SelectedBrushChanged, btnCorOutline, CppCorMonocromaticaEntidade_SelectedBrushChanged, btnCorMonocromatica);

            ucFormatarFormaGeometrica = new UCFormatarFormaGeometrica(CbFormaGeometrica_SelectionChanged, CppCorLinhaFormaGeometrica_SelectedBrushChanged, btnCorContornoFormaGeometrica,
                CppCorCentroFormaGeometrica_SelectedBrushChanged, btnCorCentroFormaGeometrica, CbEspessuraLinhaFormaGeometrica_SelectionChanged);

            ucFormatarLinhaDeTema = new UCFormatarLinhaDeTema(CbEstiloLinhaDeTema_SelectionChanged, CppCorLinhaDeTema_SelectedBrushChanged, btnCorLinhaDeTema,
                CbTerminacaoEsquerdaLinhaDeTema_SelectionChanged, CbTerminacaoDireitaLinhaDeTema_SelectionChanged, CbEspessuraLinhaDeTema_SelectionChanged, CbAbrangenciaLinhaDeTema_SelectionChanged);

            ucFormatarCaixaDeEvento = new UCFormatarCaixaDeEvento(CbEstiloLinhaCaxaDeEvento_SelectionChanged, CppCorLinhaCaixaDeEvento_SelectedBrushChanged, btnCorLinhaCaixaDeEvento,
                CppCorFundoCaixaDeEvento_SelectedBrushChanged, btnCorFundoCaixaDeEvento, CbEspessuraLinhaCaixaDeEvento_SelectionChanged);

            ucFormatarLigacaoEstiloDirecao = new UCFormatarLigacaoEstiloDirecao(CbEstiloLigacao_SelectionChanged, CbDirecaoLigacao_SelectionChanged);

            ucFormatarLigacao = new UCFormatarLigacao(CppCorLigacao_SelectedBrushChanged, btnCorLigacao, CppCorLinhaSetaLigacao_SelectedBrushChanged,
                btnCorLinhaSetaLigacao, CppCorPreenchimentoSetaLigacao_SelectedBrushChanged, btnCorPreenchimentoSetaLigacao, SldEspessuraLigacao_ValueChanged, CbCorUnicaLigacao_Checked,
                CbCorSolidaSetaLigacao_Checked, CbMostrarEtiquetaLigacao_SelectionChanged);

            ucFormatarLigacaoDistancias = new UCFormatarLigacaoDistancias(btnMenossDistanciaEntidade, btnMaisDistanciaEntidade, btnMenossDistanciaLigacao, btnMaisDistanciaLigacao);

            ucSelecaoComParametrosDeEntidade = new SBSelecaoComParametrosDeEntidade(Board, null, null);

            // The selection dropdowns each pair a TipoObjeto and a TipoSelecao with localized
            // labels, an icon key and a main button. Only the select-all and remove-selection
            // dropdowns get a second, by-type button. The three Entidade_Ligacao dropdowns pass an
            // extra empty list as the last argument, and the others pass null.
            ucRibbonButtonDropDownSelecionarTodasEntidades = new UCRibbonButtonDropDown(TipoObjeto.Entidade, TipoSelecao.EntidadesTodas, Lang.Label("Selecionar"), "Selecionar_TodasEntidades",
                Lang.Label("Selecionar_Entidades_ML"), new List<string>(), btnSelecionarTodasEntidades, btnSelecionarEntidadesPorTipo, null);

            ucRibbonButtonDropDownSelecionarTodasLigacoes = new UCRibbonButtonDropDown(TipoObjeto.Ligacao, TipoSelecao.LigacoesTodas, Lang.Label("Selecionar"), "Selecionar_TodasLigacoes",
                Lang.Label("Selecionar_Ligacoes_ML"), new List<string>(), btnSelecionarTodasLigacoes, btnSelecionarLigacaosPorTipo, null);

            ucRibbonButtonDropDownSelecionarLigacoesDasEntidades = new UCRibbonButtonDropDown(TipoObjeto.Ligacao, TipoSelecao.LigacoesDasEntidades, Lang.Label("Extender_Selecao_das_Entidades_Selecionadas"), "Selecionar_Ligacao",
                Lang.Label("Ligacoes"), new List<string>(), btnSelecionarLigacoesDasEntidades, null, null);

            ucRibbonButtonDropDownSelecionarLigacoesEEntidadesLigadas = new UCRibbonButtonDropDown(TipoObjeto.Entidade_Ligacao, TipoSelecao.Rede, Lang.Label("Extender_Selecao_das_Entidades_Selecionadas"), "Selecionar_EntidadesLigadas",
                Lang.Label("Ligacoes_e_entidades_ligadas_ML"), new List<string>(), btnSelecionarLigacoesEEntidadesLigadas, null, new List<string>());

            ucRibbonButtonDropDownSelecionarLigacoesEntreEntidades = new UCRibbonButtonDropDown(TipoObjeto.Ligacao, TipoSelecao.LigacoesDasEntidades, Lang.Label("Extender_Selecao_das_Entidades_Selecionadas"), "Ligacoes_EmComum_Amarelo",
                Lang.Label("Ligacoes_entre_os_selecionados_ML"), new List<string>(), btnSelecionarLigacoesEntreEntidades, null, null);

            ucRibbonButtonDropDownSelecionarVizinhosEmComum = new UCRibbonButtonDropDown(TipoObjeto.Entidade_Ligacao, TipoSelecao.VizinhosEmComum, Lang.Label("Extender_Selecao_das_Entidades_Selecionadas"), "Vizinhos_EmComum",
                Lang.Label("Vizinhos_em_Comum_ML"), new List<string>(), btnSelecionarVizinhosEmComum, null, new List<string>());

            ucRibbonButtonDropDownSelecionarVizinhosEmComumCompleto = new UCRibbonButtonDropDown(TipoObjeto.Entidade_Ligacao, TipoSelecao.VizinhosEmComumCompleto, Lang.Label("Extender_Selecao_das_Entidades_Selecionadas"), "Vizinhos_EmComumSimultaneos",
                Lang.Label("Vizinhos_em_comum_completo_ML"), new List<string>(), btnSelecionarVizinhosEmComumCompleto, null, new List<string>());

            ucRibbonButtonDropDownRemoverSelecaoDasEntidades = new UCRibbonButtonDropDown(TipoObjeto.Entidade, TipoSelecao.EntidadesRemoverSelecao, Lang.Label("Remover_Selecao_MAI"), "Remover_SelecaoEntidades",
                Lang.Label("Remover_das_Entidades_ML"), new List<string>(), btnRemoverSelecaoTodasEntidades, btnRemoverSelecaoEntidadesPorTipo, null);

            ucRibbonButtonDropDownRemoverSelecaoDasLigacoes = new UCRibbonButtonDropDown(TipoObjeto.Ligacao, TipoSelecao.LigacoesRemoverSelecao, Lang.Label("Remover_Selecao_MAI"), "Remover_SelecaoLigacoes",
                Lang.Label("Remover_das_Ligacoes_ML"), new List<string>(), btnRemoverSelecaoTodasLigacoes, btnRemoverSelecaoLigacoesPorTipo, null);
        }
        #endregion

        #region metodos

        /// <summary>
        /// The hard cast throws if borderTopo holds a different control type. Tabs are found by
        /// comparing TextoAba with the localized label, so the tab text must match Lang.Label
        /// exactly or that tab is skipped silently.
        /// </summary>
        public void VisualizarAbasEspeciais()
        {
            UCRibbonAreaAbas ucPrincipal = (UCRibbonAreaAbas)borderTopo.Child;

            UCRibbonTopoAba ucRibbonTopoAbaEntidade = ucPrincipal.wpAbas.Children.OfType<UCRibbonTopoAba>().FirstOrDefault(aba => aba.TextoAba == Lang.Label("Entidade"));
            if (ucRibbonTopoAbaEntidade != null)
            {
                // The Entity tab is visible only while at least one visual entity is selected on
                // the board.
                if (Board.GetEntidadesVisuaisSelecionadas().Any())
                {
                    ucRibbonTopoAbaEntidade.Visibility = Visibility.Visible;
                }
                else
                {
                    // Before a selected tab is collapsed, the first tab is selected so the ribbon
                    // is not left on a hidden tab. First() cannot throw here, because the tab just
                    // found belongs to the same collection.
                    if (ucRibbonTopoAbaEntidade.Visibility == Visibility.Visible && ucRibbonTopoAbaEntidade.Selecionada)
                    {
                        ucRibbonTopoAbaEntidade.SelecionarAba(ucPrincipal.wpAbas.Children.OfType<UCRibbonTopoAba>().First());
                    }
                    ucRibbonTopoAbaEntidade.Visibility = Visibility.Collapsed;
                }
            }

            UCRibbonTopoAba ucRibbonTopoAbaLigacao = ucPrincipal.wpAbas.Children.OfType<UCRibbonTopoAba>().FirstOrDefault(aba => aba.TextoAba == Lang.Label("Ligacao"));
            if (ucRibbonTopoAbaLigacao != null)
            {
                // Same rule as the entity tab, using the board's selected visual links.
                if (Board.GetLigacoesVisuaisSelecionadas(true).Any())
                {
                    ucRibbonTopoAbaLigacao.Visibility = Visibility.Visible;
                }
                else
                {
                    if (ucRibbonTopoAbaLigacao.Visibility == Visibility.Visible && ucRibbonTopoAbaLigacao.Selecionada)
                    {
                        ucRibbonTopoAbaLigacao.SelecionarAba(ucPrincipal.wpAbas.Children.OfType<UCRibbonTopoAba>().First());
                    }
                    ucRibbonTopoAbaLigacao.Visibility = Visibility.Collapsed;
                }
            }
        }

        #endregion

        #region inserir dados teste

        /// <summary>
        /// Test routine that builds `quantidade` person entities and about as many random links,
        /// inserts them as one batch, and reports the elapsed time and the memory growth.
        /// </summary>
        public void InserirDados(int quantidade)
        {
            List<Entidade> entidades = new List<Entidade>();
            List<Ligacao> ligacoes = new List<Ligacao>();

            // GetTotalMemory(true) forces a collection before reading, and it is called the same
            // way after the insert, so the difference excludes garbage that could have been
            // collected.
            long memoriaInicial = GC.GetTotalMemory(true);
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // The first icon of the model is fetched once and reused for every entity. First()
            // throws if the model has no icons.
            EntidadeModelo eModeloTeste = ModeloHelper.GetEntidade(App.Modelo, "oPessoa_Fisica");
            string iconPessoaFisica = eModeloTeste.Icones.First();

            for (int i = 1; i <= quantidade; i++)
            {
                Entidade e = new Entidade(eModeloTeste, App.UsuarioLogado?.UsuarioID, iconPessoaFisica);
                JObject jAtributos = e.GetJAtributos();
                // Attributes are changed by reading the JObject, editing AtributosEspecificos and
                // writing it back with SetJAtributos. For i=1 this gives pNome 1 and pCPF 4.
                jAtributos["AtributosEspecificos"]["pNome"] = i;
                jAtributos["AtributosEspecificos"]["pCPF"] = (i + 3);
                e.SetJAtributos(jAtributos, true);
                entidades.Add(e);
            }

            LigacaoModelo lModelo = ModeloHelper.GetLigacao(App.Modelo, "lRelacionamento");
            Random random = new Random();
            // Creates quantidade−1 links, so quantidade 0 or 1 yields none. Both endpoints are
            // drawn from [0, quantidade−1].
            for (int i = 1; i < quantidade; i++)
            {
                int indice1 = random.Next(0, quantidade);
                int indice2 = random.Next(0, quantidade);
                // Equal indices are redrawn only once, so a link from an entity to itself can
                // still occur.
                if (indice1 == indice2)
                {
                    indice2 = random.Next(0, quantidade);
                }


                Ligacao ligacao = new Ligacao(lModelo, entidades[indice1], entidades[indice2], App.UsuarioLogado?.UsuarioID);
                JObject jAtributos = ligacao.GetJAtributos();
                jAtributos["AtributosEspecificos"]["pRelacionamento"] = "Parente " + i;
                ligacao.SetJAtributos(jAtributos, true);
                ligacoes.Add(ligacao);
            }

            // Entities and links go to the board in one batch call. Both the insert and the change
            // notification fall inside the timed interval.
            Board.InserirLote(entidades, ligacoes);
            ColecaoDeItensAlterada();

            stopWatch.Stop();

            // The byte difference is divided by 1,000,000. For example, 2,500,000 bytes gives 2.5,
            // shown as "2.5" through the "0.##" format.
            double memoriaUsada = ((GC.GetTotalMemory(true) - memoriaInicial) / 1000000d);

            string tempo = stopWatch.ElapsedMilliseconds.ToString();
            string memoria = memoriaUsada.ToString("0.##");
            // Copies "time;memory", for example "1234;2.5". Because ToString uses the current
            // culture, the memory figure may carry a comma as its decimal separator, which the
            // semicolon keeps apart from the time.
            Clipboard.SetText(tempo + ";" + memoria);

            StringBuilder sb = new StringBuilder();
            sb.Append("Tempo: " + tempo);
            sb.Append("\nMemória: " + memoria + "MB");
            sb.Append("\nEntidades: " + quantidade.ToString());
            sb.Append("\nLigações: " + quantidade.ToString());
            CbMessageBox.Show(sb.ToString());
        }

        /// <summary>
        /// Times the creation of `quantidade` FormattedText objects, optionally including a read of
        /// each one's width, and shows the milliseconds in a message box.
        /// </summary>
        public void TestarFormattedText(int quantidade, bool calcularTamanho)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            List<FormattedText> FormattedTexts = new List<FormattedText>();
            for (int i = 1; i <= quantidade; i++)
            {
                CriarFormattedText(FormattedTexts, calcularTamanho);
            }
            stopWatch.Stop();

            CbMessageBox.Show(quantidade.ToString() + " Entidades: " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
        }

        /// <summary>
        /// Each call builds a new Typeface and a FormattedText of "Teste" at size 10 with 1.25
        /// pixels per DIP, then adds it to the caller's list.
        /// </summary>
        public void CriarFormattedText(List<FormattedText> textos, bool calcularTamanho)
        {
            FormattedText textoFormatado;
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            var typeface = new Typeface("Roboto");
            var tamanhoFonte = 10;
            var brushEscrita = System.Windows.Media.Brushes.Black;
            var brushFundo = System.Windows.Media.Brushes.White;

            textoFormatado = new FormattedText("Teste", culture, System.Windows.FlowDirection.LeftToRight, typeface, tamanhoFonte, brushFundo, 1.25);
            textos.Add(textoFormatado);

            // Width is read and the result is discarded, so the only effect is the work WPF does
            // to compute it.
            if (calcularTamanho)
            {
                double width = textoFormatado.Width / 2;
            }
        }

        //Teste para inserir em massa com canvas
        public void InserirDadosGeometricos(int quantidade)
        {
            // Geometric variant of the bulk-insert test. It creates only entities with pNome set
            // to i, passes an empty links list to InserirLoteGeometrico, and reports the elapsed
            // time without a memory figure.
            List<Entidade> entidades = new List<Entidade>();
            List<Ligacao> ligacoes = new List<Ligacao>();

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            EntidadeModelo eModeloTeste = ModeloHelper.GetEntidade(App.Modelo, "oPessoa_Fisica");

            for (int i = 1; i <= quantidade; i++)
            {
                // Unlike InserirDados, the icon is looked up with First() on every iteration
                // instead of once before the loop.
                Entidade e = new Entidade(eModeloTeste, App.UsuarioLogado?.UsuarioID, eModeloTeste.Icones.First());
                JObject jAtributos = e.GetJAtributos();
                jAtributos["AtributosEspecificos"]["pNome"] = i;
                e.SetJAtributos(jAtributos, true);
                entidades.Add(e);
            }

            // The links list is always empty here, so only entities reach the board.
            Board.InserirLoteGeometrico(entidades, ligacoes);
            ColecaoDeItensAlterada();

            stopWatch.Stop();

            CbMessageBox.Show(quantidade.ToString() + " Entidades: " + stopWatch.ElapsedMilliseconds.ToString() + " ms");
        }

        #endregion
    }
}
