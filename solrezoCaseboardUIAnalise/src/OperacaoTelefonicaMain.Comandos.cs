/*
 * Declares static routed commands on the window class and a small record of three strings naming
 * an object, a field and a date-time type. A RoutedCommand does nothing by itself and runs only
 * where a CommandBinding for it is found along the element tree.
 */
using Syncfusion.Windows.Shared;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class OperacaoTelefonicaMain : ChromelessWindow
    {
        #region Atributos

        /// <summary>
        /// Static fields give one command object per process, shared by every instance of the
        /// window.
        /// </summary>
        public static RoutedCommand btnNova = new RoutedCommand();
        public static RoutedCommand btnAnalise = new RoutedCommand();
        public static RoutedCommand btnImportarDados = new RoutedCommand();

        public static RoutedCommand btnNovaPasta = new RoutedCommand();
        public static RoutedCommand btnCopiarPasta = new RoutedCommand();
        public static RoutedCommand btnRecortarPasta = new RoutedCommand();
        public static RoutedCommand btnColarPasta = new RoutedCommand();
        public static RoutedCommand btnExcluirPasta = new RoutedCommand();
        public static RoutedCommand btnRenomearPasta = new RoutedCommand();
        public static RoutedCommand btnTornarPublicoEditavel = new RoutedCommand();
        public static RoutedCommand btnTornarPublicoNaoEditavel = new RoutedCommand();
        public static RoutedCommand btnTornarPrivado = new RoutedCommand();
        public static RoutedCommand btnSegmentarArquivoRibbon = new RoutedCommand();
        /// <summary>
        /// Built with the parameterless constructor, so no key gesture is attached to it here.
        /// </summary>
        public static RoutedCommand btnEsc = new RoutedCommand();

        #endregion
    }

    /// <summary>
    /// Plain data holder with no logic; each field stays null until assigned.
    /// </summary>
    internal class CampoDataHora
    {
        public string nomeObjeto;
        public string nomeCampo;
        public string tipoDataHora;
    }
}
