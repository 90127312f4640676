/*
 * Part of a chart window built on Syncfusion's ChromelessWindow: it holds the window's state, and
 * its constructor sets the localized title, icon and header keys and a color from application
 * resources, then wires the ribbon commands. CarregarEventosRoteados registers one CommandBinding
 * per command and adds keyboard gestures, so a shortcut reaches the same Executed handler as a
 * click. Chart selection, the resize edge, sizing offsets and border type are public fields, so
 * other code using the window reads and writes them directly. InitializeComponent runs first in
 * the constructor, so the XAML content is loaded before the title, background and bindings are
 * applied.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Languages;
using _solrezo.UTILS;
using Alturos.Yolo;
using DlibDotNet;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Path = System.IO.Path;
using Bitmap = System.Drawing.Bitmap;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Shared;
using System.Drawing;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Brush = System.Windows.Media.Brush;
using Syncfusion.Windows.PdfViewer;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Resize state starts off: redimensionando is false and tipoBorda is Nenhuma until code
        /// working the resize edge changes them.
        /// </summary>
        public bool AbrindoPropriedades { get; set; }
        public bool redimensionando = false;
        public GraficoTipoBorda tipoBorda = GraficoTipoBorda.Nenhuma;

        /// <summary>
        /// Win32 call that confines the mouse cursor to the given rectangle, in screen coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        static extern void ClipCursor(ref System.Drawing.Rectangle rect);

        /// <summary>
        /// Overload of the same Win32 call taking a pointer; passing IntPtr.Zero releases the
        /// cursor confinement.
        /// </summary>
        [DllImport("user32.dll")]
        static extern void ClipCursor(IntPtr rect);

        /// <summary>
        /// Typed as object, so whichever window or control set it must be cast back by the code
        /// that reads it.
        /// </summary>
        public object JanelaChamadora { get; set; }

        /// <summary>
        /// The constructor does not assign these two lists, so they stay null until set elsewhere;
        /// reading a member of either before then throws NullReferenceException.
        /// </summary>
        private List<LigacaoAtributosDesserializados> LigacoesDesserializadas { get; set; }
        private List<EntidadeAtributosDesserializados> EntidadesDesserializadas { get; set; }

        public bool ModoApresentacao { get; set; }
        public ArquivoCaseboard ArquivoBancoDeDados { get; set; }
        public string ArquivoGraficoPath { get; set; }
        public string ArquivoModeloGraficoPath { get; set; }
        private bool Movendo { get; set; }
        private Point PontoInicial { get; set; }
        public Polygon PoligonoEixoX { get; set; }
        public Polygon PoligonoEixoY { get; set; }
        /// <summary>
        /// Both sizing offsets start at zero, meaning no offset until a resize records one.
        /// </summary>
        public double sizing_Offset_X = 0;
        public double sizing_Offset_Y = 0;
        public UCGrafico GraficoSelecionado;
        public TreeViewItem tviSelecionado { get; set; }

        /// <summary>
        /// Created with the window, so sizing_Edge is never null even before any resize begins.
        /// </summary>
        public Border sizing_Edge = new Border();
        private UCArrasteAqui ucArrasteAqui = new UCArrasteAqui();

        /// <summary>
        /// Starts as a fresh ArquivoCaseboard rather than null, unlike ArquivoBancoDeDados, which
        /// has no initializer.
        /// </summary>
        public ArquivoCaseboard ArquivoBancoDeDadosModelo = new ArquivoCaseboard();

        /// <summary>
        /// Data, DataHora and Hora appear in both lists, so a date or time field passes a
        /// TiposNumericos check as well as a TiposData one; only NumeroInteiro is numeric without
        /// being a date. For example, a Hora field is in both lists.
        /// </summary>
        public List<TipoDeDado> TiposNumericos = new List<TipoDeDado>() { TipoDeDado.Data, TipoDeDado.DataHora, TipoDeDado.Hora, TipoDeDado.NumeroInteiro };
        public List<TipoDeDado> TiposData = new List<TipoDeDado>() { TipoDeDado.Data, TipoDeDado.DataHora, TipoDeDado.Hora };

        /// <summary>
        /// The grouping lists of Entities' GraficoAgrupamentos: text fields are counted; the first
        /// item of each list is the default grouping.
        /// </summary>
        public List<GraficoAgrupamentos> ListaAgrupamentoTexto = GraficoAgrupamentos.GetAgrupamentosTexto();

        /// <summary>
        /// Numeric fields add sums, percentages and the average to the count.
        /// </summary>
        public List<GraficoAgrupamentos> ListaAgrupamentoNumerico = GraficoAgrupamentos.GetAgrupamentosNumericos();
        /// <summary>
        /// Date fields group by date, hour, day, month, year and their combinations.
        /// </summary>
        public List<GraficoAgrupamentos> ListaAgrupamentoData = GraficoAgrupamentos.GetAgrupamentosData();

        /// <summary>
        /// Each window instance creates its own two tree nodes.
        /// </summary>
        private TreeViewItem tviEntidades = new TreeViewItem();
        private TreeViewItem tviLigacoes = new TreeViewItem();

        /// <summary>
        /// Set to an empty list in the constructor, so it is non-null from construction onward.
        /// </summary>
        private List<Objeto> _objetosTemp { get; set; }

        private ObservableCollection<Objeto> _objetos = new ObservableCollection<Objeto>();
        private ObservableCollection<object> _objetosSelecionados = new ObservableCollection<object>();

        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// The setter swaps the collection reference without raising any notification itself;
        /// handlers or bindings attached to the previous collection keep seeing that one.
        /// </summary>
        public ObservableCollection<Objeto> Objetos
        {
            get
            {
                return _objetos;
            }

            set
            {
                _objetos = value;
            }
        }

        public ObservableCollection<object> ObjetosSelecionados
        {
            get
            {
                return _objetosSelecionados;
            }

            set
            {
                _objetosSelecionados = value;
            }
        }

        /// <summary>
        /// No initializer and not set in the constructor, so timer is null until assigned.
        /// </summary>
        public Stopwatch timer { get; set; }
        public string Tempos { get; set; }

        public Syncfusion.UI.Xaml.Charts.ChartColorModel colorModel { get; set; }

        public UCRibbonButton botaoMedia { get; set; }
        public UCRibbonButton botaoMediana { get; set; }
        public UCRibbonButton botaoModa { get; set; }
        public UCRibbonButton botaoDesvioPadrao { get; set; }
        public UCRibbonButton botaoVariancia { get; set; }
        public UCRibbonButton botaoRegressao { get; set; }
        public UCRibbonButton btnModoApresentacao { get; set; }

        public UCRibbonButtonDropDownRegressao btnRegressaoDropDown { get; set; }
        public UCRibbonButtonDropDownOrdenacao btnRibbonButtonDropDownOrdenacao { get; set; }

        /// <summary>
        /// Reads and writes Window.Title directly, so both names always show the same text.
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
        public string IconeJanela { get; set; }
        public string Topo { get; set; }


        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so changing CorJanela changes the darker shade
        /// too.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(CorJanela);
            }
        }
        public GraficoConfiguracoesGerais Configuracoes { get; set; }

        /// <summary>
        /// The constructor that the others chain to: the view, the window's look, an empty chart
        /// set, the shared drop polygons, the command bindings and the drop-down fields.
        /// </summary>
        public GraficoMain()
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Grafico");
            IconeJanela = "Grafico";
            Topo = "Topo_Grafico";
            // The "as" cast gives null if the resource is missing or is not a SolidColorBrush, and
            // Background is then set to that null as well.
            CorJanela = Application.Current.Resources["CorGrafico"] as SolidColorBrush;
            Background = CorJanela;
            // A fresh settings object for each window; nothing shared between windows here.
            Configuracoes = new GraficoConfiguracoesGerais();
            _objetosTemp = new List<Objeto>();
            // Both polygons start empty and have no points until filled.
            PoligonoEixoX = new Polygon();
            PoligonoEixoY = new Polygon();
            // Command wiring comes before the drop setup, and both run after the state above is in
            // place.
            CarregarEventosRoteados();
            AdicionarEventosAosComponentesDeDrop();
        }

        private void CarregarEventosRoteados()
        {
            // Each binding gives only an Executed handler; with no CanExecute handler WPF treats
            // the command as executable wherever the binding is reached.
            CommandBindings.Add(new CommandBinding(btnNovo, btnNovo_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrir, btnAbrir_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvar, btnSalvar_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarComo, btnSalvarComo_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirDoBanco, btnAbrirDoBanco_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarNoBanco, btnSalvarNoBanco_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarNoBancoComo, btnSalvarNoBancoComo_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirModelo, btnAbrirModelo_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarModelo, btnSalvarModelo_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarModeloComo, btnSalvarModeloComo_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirModelodoBanco, btnAbrirModelodoBanco_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarModeloNoBanco, btnSalvarModeloNoBanco_Executed));
            CommandBindings.Add(new CommandBinding(btnSalvarModeloNoBancoComo, btnSalvarModeloNoBancoComo_Executed));
            // The command for deleting the selected chart is handled by
            // btnExcluirGrafico_Executed, whose name differs from the command's.
            CommandBindings.Add(new CommandBinding(btnExcluirGraficoSelecionado, btnExcluirGrafico_Executed));
            CommandBindings.Add(new CommandBinding(btnConfiguracaoVisualColetiva, btnConfiguracaoVisualColetiva_Executed));
            CommandBindings.Add(new CommandBinding(btnExportarParaClipBoard, btnExportarParaClipBoard_Executed));
            CommandBindings.Add(new CommandBinding(btnExportarImagemSalvar, btnExportarImagemSalvar_Executed));
            CommandBindings.Add(new CommandBinding(btnImprimirGraficos, btnImprimirGraficos_Executed));
            CommandBindings.Add(new CommandBinding(btnCanvasMarcaDaguaImagem, btnCanvasMarcaDaguaImagem_Executed));
            CommandBindings.Add(new CommandBinding(btnCanvasMarcaDaguaTexto, btnCanvasMarcaDaguaTexto_Executed));
            CommandBindings.Add(new CommandBinding(btnCanvasMarcaDaguaRemover, btnCanvasMarcaDaguaRemover_Executed));

            // The chart type commands, from bars and columns through stacked and 100% stacked
            // series to pyramid, funnel and scatter, each have their own handler.
            CommandBindings.Add(new CommandBinding(btnBarras, btnBarras_Executed));
            CommandBindings.Add(new CommandBinding(btnColunas, btnColunas_Executed));
            CommandBindings.Add(new CommandBinding(btnPizza, btnPizza_Executed));
            CommandBindings.Add(new CommandBinding(btnDoughut, btnDoughut_Executed));
            CommandBindings.Add(new CommandBinding(btnLinhas, btnLinhas_Executed));
            CommandBindings.Add(new CommandBinding(btnCurvas, btnCurvas_Executed));
            CommandBindings.Add(new CommandBinding(btnDegraus, btnDegraus_Executed));
            CommandBindings.Add(new CommandBinding(btnArea, btnArea_Executed));
            CommandBindings.Add(new CommandBinding(btnAreaCurvas, btnAreaCurvas_Executed));
            CommandBindings.Add(new CommandBinding(btnAreaDegraus, btnAreaDegraus_Executed));
            CommandBindings.Add(new CommandBinding(btnColunasEmpilhadas, btnColunasEmpilhadas_Executed));
            CommandBindings.Add(new CommandBinding(btnBarrasEmpilhadas, btnBarrasEmpilhadas_Executed));
            CommandBindings.Add(new CommandBinding(btnAreaEmpilhadas, btnAreaEmpilhadas_Executed));
            CommandBindings.Add(new CommandBinding(btnColunasEmpilhadas100, btnColunasEmpilhadas100_Executed));
            CommandBindings.Add(new CommandBinding(btnBarrasEmpilhadas100, btnBarrasEmpilhadas100_Executed));
            CommandBindings.Add(new CommandBinding(btnAreaEmpilhadas100, btnAreaEmpilhadas100_Executed));
            CommandBindings.Add(new CommandBinding(btnPiramide, btnPiramide_Executed));
            CommandBindings.Add(new CommandBinding(btnFunil, btnFunil_Executed));
            CommandBindings.Add(new CommandBinding(btnDispersao, btnDispersao_Executed));
            // The statistics commands (mean, median, mode, standard deviation, linear regression)
            // are bound next, then the commands that open the other analysis tools.
            CommandBindings.Add(new CommandBinding(btnMedia, btnMedia_Executed));
            CommandBindings.Add(new CommandBinding(btnMediana, btnMediana_Executed));
            CommandBindings.Add(new CommandBinding(btnModa, btnModa_Executed));
            CommandBindings.Add(new CommandBinding(btnDesvioPadrao, btnDesvioPadrao_Executed));
            CommandBindings.Add(new CommandBinding(btnRegrassaoLinear, btnRegrassaoLinear_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirPesquisaVisual, btnAbrirPesquisaVisual_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirPesquisaVisualPontuada, btnAbrirPesquisaVisualPontuada_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirPesquisaRapida, btnAbrirPesquisaRapida_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirConjuntos, btnAbrirConjuntos_Executed));
            CommandBindings.Add(new CommandBinding(btnAbrirImportador, btnAbrirImportador_Executed));

            // The gestures are added to the command objects, not to the buttons, so the key press
            // runs the same binding and handler as the ribbon click: Ctrl+N new, Ctrl+O open,
            // Ctrl+S save.
            btnNovo.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
            btnAbrir.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));
            btnSalvar.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));

            // F12 alone, with no modifier, triggers btnSalvarNoBanco.
            btnSalvarNoBanco.InputGestures.Add(new KeyGesture(Key.F12));

            // Delete with no modifier runs the command for deleting the selected chart.
            btnExcluirGraficoSelecionado.InputGestures.Add(new KeyGesture(Key.Delete));
        }
    }
}
