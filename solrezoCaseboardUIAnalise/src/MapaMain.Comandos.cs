/*
 * Declares the map window's static routed commands and holds three helpers: filtering a result
 * tree item by text found in its JSON attributes, adding a total distance and time row to a path
 * layer, and switching the map between click and drag mouse modes. The commands are only created
 * here as shared static instances, so they must be bound to handlers elsewhere to have any effect.
 * The mouse mode helper keeps the two toggle buttons, their icons, the map cursor and map dragging
 * in step with each other.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class MapaMain : ChromelessWindow
    {
        /// <summary>
        /// Static, so one instance of each command is shared by every window of this class, and a
        /// binding can refer to it by name.
        /// </summary>
        public static RoutedCommand btnNovo = new RoutedCommand();
        public static RoutedCommand btnAbrirArquivo = new RoutedCommand();
        public static RoutedCommand btnSalvarArquivo = new RoutedCommand();
        public static RoutedCommand btnSalvarArquivoComo = new RoutedCommand();

        public static RoutedCommand btnAbrirDoBanco = new RoutedCommand();
        public static RoutedCommand btnSalvarNoBanco = new RoutedCommand();
        public static RoutedCommand btnSalvarComoBanco = new RoutedCommand();

        public static RoutedCommand btnExportarImagem = new RoutedCommand();
        public static RoutedCommand btnImagemParaAreaDeTransferencia = new RoutedCommand();

        public static RoutedCommand btnLimparMapa = new RoutedCommand();

        public static RoutedCommand btnAdicionarCamada = new RoutedCommand();
        public static RoutedCommand btnAdicionarCamadaCidade = new RoutedCommand();
        public static RoutedCommand btnAdicionarCamadaERB = new RoutedCommand();
       

        /// <summary>
        /// One command per map provider and view style: plain, satellite and hybrid.
        /// </summary>
        public static RoutedCommand btnBing = new RoutedCommand();
        public static RoutedCommand btnBing_Satelite = new RoutedCommand();
        public static RoutedCommand btnBing_Hibrido = new RoutedCommand();
        public static RoutedCommand btnGoogle = new RoutedCommand();
        public static RoutedCommand btnGoogle_Satelite = new RoutedCommand();
        public static RoutedCommand btnGoogle_Hibrido = new RoutedCommand();
        public static RoutedCommand btnHere = new RoutedCommand();
        public static RoutedCommand btnHere_Satelite = new RoutedCommand();
        public static RoutedCommand btnHere_Hibrido = new RoutedCommand();

        public static RoutedCommand btnEnviarParaAnalise = new RoutedCommand();
        public static RoutedCommand btnEnviarParaMapa = new RoutedCommand();
        public static RoutedCommand btnEnviarParaGrafico = new RoutedCommand();
        public static RoutedCommand btnEnviarParaPadroesTemporais = new RoutedCommand();
        public static RoutedCommand btnEnviarParaConjunto = new RoutedCommand();
        public static RoutedCommand btnCheckin = new RoutedCommand();
        public static RoutedCommand btnCheckinBancoTemporario = new RoutedCommand();
        public static RoutedCommand btnCheckinColab = new RoutedCommand();

        /// <summary>
        /// Marker, icon and label styling commands, including font and text alignment of labels.
        /// </summary>
        public static RoutedCommand btnCorMarcador = new RoutedCommand();
        public static RoutedCommand btnCorIcone = new RoutedCommand();
        public static RoutedCommand btnNomeFonte = new RoutedCommand();
        public static RoutedCommand btnCorFonte = new RoutedCommand();
        public static RoutedCommand btnEtiquetaNegrito = new RoutedCommand();
        public static RoutedCommand btnEtiquetaItalico = new RoutedCommand();
        public static RoutedCommand btnEtiquetaSublinhado = new RoutedCommand();
        public static RoutedCommand btnEtiquetaTachado = new RoutedCommand();
        public static RoutedCommand btnEtiquetaAlinharEsquerda = new RoutedCommand();
        public static RoutedCommand btnEtiquetaAlinharCentro = new RoutedCommand();
        public static RoutedCommand btnEtiquetaAlinharDireita = new RoutedCommand();

        public static RoutedCommand btnImportarDados = new RoutedCommand();
        public static RoutedCommand btnConfiguracao = new RoutedCommand();

        public static RoutedCommand btnPesquisaEmArea = new RoutedCommand();
        public static RoutedCommand btnPesquisaVisual = new RoutedCommand();
        public static RoutedCommand btnPesquisaVisualPontuada = new RoutedCommand();
        public static RoutedCommand btnPesquisaRapida = new RoutedCommand();
        public static RoutedCommand btnConjunto = new RoutedCommand();
        public static RoutedCommand btnPesquisaWebservices = new RoutedCommand();
        public static RoutedCommand btnPesquisaEnriquecimentoDeDados = new RoutedCommand();

        public static RoutedCommand btnSelecionarTudo = new RoutedCommand();
        public static RoutedCommand btnExcluirSelecionados = new RoutedCommand();
        public static RoutedCommand btnAlterarCursor = new RoutedCommand();

        public delegate void MethodInvoker();
        
    #region Metodos
    /// <summary>
    /// Looks three levels into atributos and casts each leaf to a JProperty holding a JValue, so
    /// any other shape throws InvalidCastException. Only the value is lowered, so texto must
    /// already be lower case to match case-insensitively. For example, texto "ana" and value
    /// "Mariana" give "mariana", which contains "ana", so the item is shown. If there are no
    /// leaves, Visibility is left as it was.
    /// </summary>
    private void FiltrarListaDeResultados(TreeViewItem tvItem, JObject atributos, string texto)
    {
        var found = false;
        foreach (var child in atributos.Children())
        {
            // Once a match is found, stop walking the remaining top-level tokens.
            if (found)
                return;
            foreach (var arrays in child.Children())
            {
                // Skip the remaining arrays of this token after a match.
                if (found)
                    break;
                // A JProperty whose value is null gives a null Value, which counts as no match.
                foreach (var item in arrays.Children())
                {
                    if (((JValue)((JProperty)item).Value).Value?.ToString().ToLower().Contains(texto) == true)
                    {
                        tvItem.Visibility = Visibility.Visible;
                        found = true;
                        break;
                    }
                    // Runs after each miss, so the item ends up collapsed unless some later leaf
                    // matches. A match breaks out before this line, so Visible is never
                    // overwritten.
                    tvItem.Visibility = Visibility.Collapsed;
                }
            }
        }
    }

    /// <summary>
    /// Appends at the end of the layer's items, so the row's position depends on when this is
    /// called relative to other children. The row cannot take drops.
    /// </summary>
    private void InsereTvItemDeDistanciaETempoTotalNaCamadaDeCaminho(TreeViewItem tviCamada)
    {
        TreeViewItem tviDistanciaTempoTotal = new TreeViewItem();
        // Header labels come from Lang, so they follow the current language.
        tviDistanciaTempoTotal.Header = new UCDistanciaTempoTotal(Lang.Label("Distancia_Total"), Lang.Label("Tempo_Total"));
        tviDistanciaTempoTotal.AllowDrop = false;
        tviCamada.Items.Add(tviDistanciaTempoTotal);
    }

        /// <summary>
        /// Both toggles are cleared first so that only the button for the chosen mode ends up
        /// checked. A mode other than Arrow or Panning leaves both unchecked and keeps the map's
        /// current cursor and drag setting.
        /// </summary>
        private void DefinideMouseHandlingMode(MouseHandlingMode mode)
        {
            btnClicarComMouse.IsChecked = false;
            btnArrastarComMouse.IsChecked = false;

            // New icons are built on each call because each one is assigned as button content.
            var pkClicar = new PackIcon();
            var pkArrastar = new PackIcon();

            switch (mode)
            {
                case MouseHandlingMode.Arrow:

                    btnClicarComMouse.IsChecked = true;

                    pkClicar.Kind = PackIconKind.Mouse;
                    btnClicarComMouse.Content = pkClicar;

                    pkArrastar.Kind = PackIconKind.ToggleSwitchOutline;
                    btnArrastarComMouse.Content = pkArrastar;

                    mapView.Cursor = Cursors.Arrow;
                    // With dragging off, a left drag does not pan the map in arrow mode.
                    mapView.CanDragMap = false;
                    break;
                
                case MouseHandlingMode.Panning:

                    btnArrastarComMouse.IsChecked = true;

                    // The click button shows a crossed-out mouse while panning is active.
                    pkClicar.Kind = PackIconKind.MouseOff;
                    btnClicarComMouse.Content = pkClicar;

                    pkArrastar.Kind = PackIconKind.ToggleSwitch;
                    btnArrastarComMouse.Content = pkArrastar;

                    mapView.Cursor = Cursors.Hand;
                    // Dragging is enabled only in panning mode, shown by the hand cursor.
                    mapView.CanDragMap = true;
                    break;
            }
        }
        
    #endregion       
    }
}
