/*
 * Declares the window's routed commands, one static RoutedCommand per menu item or toolbar icon,
 * plus a shared regular expression for finding non-digit text. A RoutedCommand holds no logic of
 * its own. Invoking it raises routed events that travel from the focused element up the element
 * tree until a CommandBinding for that same instance handles them, so each field acts as the key
 * that links a shortcut or icon to its handler. Because the fields are static, every GraficoMain
 * window shares these command objects, and each window's own bindings decide what runs.
 */
using MathNet.Numerics.LinearAlgebra.Solvers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
using Alturos.Yolo;
using DlibDotNet;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using Point = System.Windows.Point;
using LineSeries = Syncfusion.UI.Xaml.Charts.LineSeries;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {

        #region Variáveis de Comando - Atalhos de Menu e Ícone

        /// <summary>
        /// File commands. Each field is a distinct instance, so a handler bound to one never fires
        /// for another, even if two are bound to the same kind of action.
        /// </summary>
        public static RoutedCommand btnNovo = new RoutedCommand();
        public static RoutedCommand btnAbrir = new RoutedCommand();
        public static RoutedCommand btnSalvar = new RoutedCommand();
        public static RoutedCommand btnSalvarComo = new RoutedCommand();
        public static RoutedCommand btnAbrirDoBanco = new RoutedCommand();
        public static RoutedCommand btnSalvarNoBanco = new RoutedCommand();
        public static RoutedCommand btnSalvarNoBancoComo = new RoutedCommand();

        /// <summary>
        /// Model commands, kept as separate instances from the file commands above so the two sets
        /// can be bound to different handlers.
        /// </summary>
        public static RoutedCommand btnAbrirModelo = new RoutedCommand();
        public static RoutedCommand btnSalvarModelo = new RoutedCommand();
        public static RoutedCommand btnSalvarModeloComo = new RoutedCommand();
        public static RoutedCommand btnAbrirModelodoBanco = new RoutedCommand();
        public static RoutedCommand btnSalvarModeloNoBanco = new RoutedCommand();
        public static RoutedCommand btnSalvarModeloNoBancoComo = new RoutedCommand();

        /// <summary>
        /// If no CommandBinding for a command is found along the route, CanExecute reports false
        /// and WPF disables any button or menu item whose Command is set to it.
        /// </summary>
        public static RoutedCommand btnExcluirGraficoSelecionado = new RoutedCommand();

        public static RoutedCommand btnConfiguracaoVisualColetiva = new RoutedCommand();

        /// <summary>
        /// Output and watermark commands.
        /// </summary>
        public static RoutedCommand btnImprimirGraficos = new RoutedCommand();
        public static RoutedCommand btnExportarParaClipBoard = new RoutedCommand();
        public static RoutedCommand btnExportarImagemSalvar = new RoutedCommand();
        public static RoutedCommand btnCanvasMarcaDaguaImagem = new RoutedCommand();
        public static RoutedCommand btnCanvasMarcaDaguaTexto = new RoutedCommand();
        public static RoutedCommand btnCanvasMarcaDaguaRemover = new RoutedCommand();

        /// <summary>
        /// Chart-type commands, one per series style, so each menu entry or icon can be routed to
        /// its own handler.
        /// </summary>
        public static RoutedCommand btnColunas = new RoutedCommand();
        public static RoutedCommand btnBarras = new RoutedCommand();
        public static RoutedCommand btnPizza = new RoutedCommand();
        public static RoutedCommand btnDoughut = new RoutedCommand();
        public static RoutedCommand btnLinhas = new RoutedCommand();
        public static RoutedCommand btnCurvas = new RoutedCommand();
        public static RoutedCommand btnDegraus = new RoutedCommand();
        public static RoutedCommand btnArea = new RoutedCommand();
        public static RoutedCommand btnAreaCurvas = new RoutedCommand();
        public static RoutedCommand btnAreaDegraus = new RoutedCommand();
        public static RoutedCommand btnColunasEmpilhadas = new RoutedCommand();
        public static RoutedCommand btnBarrasEmpilhadas = new RoutedCommand();
        public static RoutedCommand btnAreaEmpilhadas = new RoutedCommand();
        public static RoutedCommand btnColunasEmpilhadas100 = new RoutedCommand();
        public static RoutedCommand btnBarrasEmpilhadas100 = new RoutedCommand();
        public static RoutedCommand btnAreaEmpilhadas100 = new RoutedCommand();
        public static RoutedCommand btnPiramide = new RoutedCommand();
        public static RoutedCommand btnFunil = new RoutedCommand();
        public static RoutedCommand btnDispersao = new RoutedCommand();

        /// <summary>
        /// Statistics commands.
        /// </summary>
        public static RoutedCommand btnMedia = new RoutedCommand();
        public static RoutedCommand btnMediana = new RoutedCommand();
        public static RoutedCommand btnModa = new RoutedCommand();
        public static RoutedCommand btnDesvioPadrao = new RoutedCommand();
        public static RoutedCommand btnRegrassaoLinear = new RoutedCommand();



        /// <summary>
        /// Search commands, followed by the set and importer commands.
        /// </summary>
        public static RoutedCommand btnAbrirPesquisaVisual = new RoutedCommand();
        public static RoutedCommand btnAbrirPesquisaVisualPontuada = new RoutedCommand();
        public static RoutedCommand btnAbrirPesquisaRapida = new RoutedCommand();

        public static RoutedCommand btnAbrirConjuntos = new RoutedCommand();
        public static RoutedCommand btnAbrirImportador = new RoutedCommand();

        #endregion

        /// <summary>
        /// Matches any run of one or more characters outside ASCII 0-9. IsMatch is true for "12a",
        /// "-5" and "1.5", because '-' and '.' are not digits, and false for "123" and for an empty
        /// string. Built once and shared by all instances.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex _regex = new System.Text.RegularExpressions.Regex("[^0-9]+");

    }

}
