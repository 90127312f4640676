/*
 * Implements a chart panel placed on a Canvas, with edge and corner handles that resize it.
 * Hovering a handle shows the matching resize cursor. A single press starts a drag resize by
 * writing the pointer position, the edge and a resizing flag into the owning GraficoMain;
 * releasing over the ellipse clears that flag. A double press stretches the panel toward the
 * canvas edges instead. Setting Selecionado shows or hides the handles, resize button and options
 * menu and updates GraficoMain.GraficoSelecionado. The constructor must receive the GraficoMain
 * and Canvas, because the Loaded handler and every resize path use them.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.UI.Xaml.Charts;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCGrafico : System.Windows.Controls.UserControl
    {
        #region Events

        /// <summary>
        /// Corner cursors pair diagonally: top-left and bottom-right use the NW-SE arrow, top-right
        /// and bottom-left the NE-SW arrow.
        /// </summary>
        private void CantoSuperiorEsquerdo_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.SizeNWSE;
        }

        private void CantoSuperiorDireito_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.SizeNESW;
        }

        private void CantoInferiorEsquerdo_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.SizeNESW;
        }

        private void CantoInferiorDireito_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.SizeNWSE;
        }

        /// <summary>
        /// Restores the plain arrow once the pointer leaves a handle that had switched to a resize
        /// cursor.
        /// </summary>
        private void rec_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Vertical edges get the horizontal resize cursor and the top and bottom edges the
        /// vertical one, matching the only direction each edge can move.
        /// </summary>
        private void bordaDireita_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.SizeWE;
        }

        private void bordaEsquerda_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.SizeWE;
        }

        private void bordaSuperior_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.SizeNS;
        }

        private void bordaInferior_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.SizeNS;
        }

        /// <summary>
        /// WPF raises the first press of a double click with ClickCount 1, so by the time
        /// DefineMaximo runs the drag state from DefinePontoNoCanvas has already been set.
        /// </summary>
        private void bordaSuperior_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                DefineMaximo(GraficoTipoBorda.Superior);
            else
            {
                // The position is taken relative to CanvasAtual, not to this control, so the
                // stored offsets are canvas coordinates.
                Point ponto = e.GetPosition(CanvasAtual);
                DefinePontoNoCanvas(ponto, GraficoTipoBorda.Superior);
            }
        }

        /// <summary>
        /// Same single-press or double-press handling as the top edge, applied to the bottom edge.
        /// </summary>
        private void bordaInferior_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                DefineMaximo(GraficoTipoBorda.Inferior);
            else
            {
                Point ponto = e.GetPosition(CanvasAtual);
                DefinePontoNoCanvas(ponto, GraficoTipoBorda.Inferior);
            }
        }

        /// <summary>
        /// Same pattern for the left edge; only the GraficoTipoBorda value passed on differs.
        /// </summary>
        private void bordaEsquerda_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                DefineMaximo(GraficoTipoBorda.Esquerda);
            else
            {
                Point ponto = e.GetPosition(CanvasAtual);
                DefinePontoNoCanvas(ponto, GraficoTipoBorda.Esquerda);
            }
        }

        /// <summary>
        /// Same pattern for the right edge.
        /// </summary>
        private void bordaDireita_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                DefineMaximo(GraficoTipoBorda.Direita);
            else
            {
                Point ponto = e.GetPosition(CanvasAtual);
                DefinePontoNoCanvas(ponto, GraficoTipoBorda.Direita);
            }
        }

        /// <summary>
        /// Corner handlers follow the edge pattern, passing the combined corner value so both
        /// dimensions are affected.
        /// </summary>
        private void CantoSuperiorEsquerdo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                DefineMaximo(GraficoTipoBorda.SuperiorEsquerda);
            else
            {
                Point ponto = e.GetPosition(CanvasAtual);
                DefinePontoNoCanvas(ponto, GraficoTipoBorda.SuperiorEsquerda);
            }
        }

        private void CantoSuperiorDireito_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                DefineMaximo(GraficoTipoBorda.SuperiorDireita);
            else
            {
                Point ponto = e.GetPosition(CanvasAtual);
                DefinePontoNoCanvas(ponto, GraficoTipoBorda.SuperiorDireita);
            }
        }

        private void CantoInferiorEsquerdo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                DefineMaximo(GraficoTipoBorda.InferiorEsquerda);
            else
            {
                Point ponto = e.GetPosition(CanvasAtual);
                DefinePontoNoCanvas(ponto, GraficoTipoBorda.InferiorEsquerda);
            }
        }

        /// <summary>
        /// The bottom-right corner on double press stretches right and down without moving the
        /// panel's top-left position.
        /// </summary>
        private void CantoInferiorDireito_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
                DefineMaximo(GraficoTipoBorda.InferiorDireita);
            else
            {
                Point ponto = e.GetPosition(CanvasAtual);
                DefinePontoNoCanvas(ponto, GraficoTipoBorda.InferiorDireita);
            }
        }

        /// <summary>
        /// Collapses one element inside the Syncfusion button's template by walking a fixed path of
        /// child indexes: child 0 of the button, then child 0, child 0 and child 1 of that Grid.
        /// The path depends on the exact template tree. Running on Loaded means the template has
        /// been applied by then.
        /// </summary>
        private void btnDropDown_Loaded(object sender, RoutedEventArgs e)
        {
            Syncfusion.Windows.Tools.Controls.DropDownButtonAdv btn = sender as Syncfusion.Windows.Tools.Controls.DropDownButtonAdv;
            // With no visual children the template has not produced a tree yet, and nothing is
            // changed.
            if (VisualTreeHelper.GetChildrenCount(btn) > 0)
            {
                DependencyObject dpLayout = VisualTreeHelper.GetChild(btn, 0);
                if (dpLayout is Grid)
                {
                    ((UIElement)VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(dpLayout, 0), 0), 1)).Visibility = Visibility.Collapsed;
                }


            }
        }

        /// <summary>
        /// Ends a drag resize started by DefinePontoNoCanvas by clearing the shared flag on the
        /// owner.
        /// </summary>
        private void Elipse_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            JanelaGrafico.redimensionando = false;
        }

        /// <summary>
        /// Builds a fresh panel for each drop-down. The configuration panel receives JanelaGrafico,
        /// so it must already be set. WPF raises Loaded again whenever the control is re-added to
        /// the tree, which replaces these panels with new instances.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ddwConfiguracoes.Content = new UCGraficoConfiguracoes(this.JanelaGrafico);
            this.ddwExportar.Content = new UCDropDownExportar();
            this.ddwOpcoesAgrupamento.Content = new UCDropDownAgrupamentoSerie();
            this.ddwFiltro.Content = new UCDropDownGraficoFiltros();
            this.ddwAdministrarSeries.Content = new UCDropDownAdministrarSeries();
        }

        /// <summary>
        /// Fills the canvas with a 2-pixel margin. For example, an 800×600 canvas places the panel
        /// at (2,2) with size 796×596.
        /// </summary>
        private void btnResize_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Canvas.SetTop(this, 2);
            Canvas.SetLeft(this, 2);
            this.Height = CanvasAtual.ActualHeight - 4;
            this.Width = CanvasAtual.ActualWidth - 4;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Owner whose resize fields and selected-chart reference this control writes to.
        /// </summary>
        public GraficoMain JanelaGrafico { get; set; }
        /// <summary>
        /// Canvas hosting this control; all positions, offsets and maximum sizes are measured
        /// against it.
        /// </summary>
        public System.Windows.Controls.Canvas CanvasAtual { get; set; }

        /// <summary>
        /// Initialised to an empty list, so it is not null right after construction.
        /// </summary>
        public List<ChartSegment> SegmentosSelecionados { get; set; } = new List<ChartSegment>();

        private bool _selecionado;
        /// <summary>
        /// The setter runs Selecionar or RemoverSelecao even when the value is unchanged, keeping
        /// handle visibility and the owner's reference in step with the flag.
        /// </summary>
        public bool Selecionado
        {
            get { return _selecionado; }
            set
            {
                _selecionado = value;

                if (_selecionado)
                    Selecionar();
                else
                    RemoverSelecao();
            }
        }

        public string GuidConfiguracao { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Both references are stored before Loaded can fire, which the Loaded handler and every
        /// resize path rely on.
        /// </summary>
        public UCGrafico(GraficoMain grafico, System.Windows.Controls.Canvas canvas)
        {
            InitializeComponent();
            JanelaGrafico = grafico;
            CanvasAtual = canvas;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Negative coordinates are clamped to 0, so a press at (-3, 40) is stored as (0, 40). The
        /// resizing flag is set last, after the offsets and edge it depends on.
        /// </summary>
        private void DefinePontoNoCanvas(System.Windows.Point ponto, GraficoTipoBorda tipoBorda)
        {
            if (ponto.X < 0)
                ponto.X = 0;
            if (ponto.Y < 0)
                ponto.Y = 0;
            JanelaGrafico.sizing_Offset_X = ponto.X;
            JanelaGrafico.sizing_Offset_Y = ponto.Y;
            JanelaGrafico.tipoBorda = tipoBorda;
            JanelaGrafico.redimensionando = true;
        }

        /// <summary>
        /// Stretches the chosen edges out to the canvas with a 2-pixel margin. Corners and the four
        /// edges do this by adjusting Width and Height from the current Canvas.Top and Canvas.Left.
        /// </summary>
        private void DefineMaximo(GraficoTipoBorda tipoBorda)
        {
            double toleft = 0; //the distance you want from the left of the container
            double toTop = 0; //the distance you want from the top of the container
            switch (tipoBorda)
            {
                #region TopLeft

                // Worked example: top 50, left 30, size 200×100 gives height 148 and width 228 at
                // (2,2). The bottom stays at 150 and the right at 230.
                case GraficoTipoBorda.SuperiorEsquerda:
                    toTop = System.Windows.Controls.Canvas.GetTop(this);
                    toleft = System.Windows.Controls.Canvas.GetLeft(this);
                    this.Height = this.ActualHeight + toTop - 2;
                    this.Width = this.ActualWidth + toleft - 2;
                    Canvas.SetTop(this, 2);
                    Canvas.SetLeft(this, 2);
                    break;

                #endregion TopLeft

                #region TopRight

                // Example: canvas width 800 and left 30 give width 768, putting the right edge at
                // 798. The top grows upward to 2 while the bottom stays.
                case GraficoTipoBorda.SuperiorDireita:
                    toTop = System.Windows.Controls.Canvas.GetTop(this) - 2;
                    this.Height = this.ActualHeight + toTop;
                    this.Width = CanvasAtual.ActualWidth - System.Windows.Controls.Canvas.GetLeft(this) - 2;
                    Canvas.SetTop(this, 2);
                    break;

                #endregion TopRight

                #region BottomLeft

                // Mirror of the top-right case: the left edge moves to 2 and the height reaches 2
                // pixels short of the canvas bottom.
                case GraficoTipoBorda.InferiorEsquerda:
                    toleft = System.Windows.Controls.Canvas.GetLeft(this) - 2;
                    this.Width = this.ActualWidth + toleft;
                    this.Height = CanvasAtual.ActualHeight - System.Windows.Controls.Canvas.GetTop(this) - 2;
                    Canvas.SetLeft(this, 2);
                    break;

                #endregion BottomLeft

                #region BottomRight

                // Only the size changes, so the panel keeps its position and ends 2 pixels inside
                // the right and bottom of the canvas.
                case GraficoTipoBorda.InferiorDireita:
                    this.Height = CanvasAtual.ActualHeight - System.Windows.Controls.Canvas.GetTop(this) - 2;
                    this.Width = CanvasAtual.ActualWidth - System.Windows.Controls.Canvas.GetLeft(this) - 2;
                    break;

                #endregion BottomRight

                #region Top

                // Height grows by the full top offset, not offset minus 2. For example, top 50 and
                // height 100 become height 150 at top 2, with the bottom at 152.
                case GraficoTipoBorda.Superior:
                    toTop = System.Windows.Controls.Canvas.GetTop(this);
                    this.Height = this.ActualHeight + toTop;
                    Canvas.SetTop(this, 2);
                    break;

                #endregion Top

                #region Bottom

                // Only the bottom moves, reaching canvas height minus top minus 2.
                case GraficoTipoBorda.Inferior:
                    this.Height = CanvasAtual.ActualHeight - System.Windows.Controls.Canvas.GetTop(this) - 2;
                    break;

                #endregion Bottom

                #region Left

                // Same arithmetic as the top case: left 30 and width 200 become width 230 at left
                // 2, with the right edge at 232.
                case GraficoTipoBorda.Esquerda:
                    toleft = System.Windows.Controls.Canvas.GetLeft(this);
                    this.Width = this.ActualWidth + toleft;
                    Canvas.SetLeft(this, 2);
                    break;

                #endregion Left

                #region Right

                // Example: canvas 800, left 30, width 200 leave 570 pixels, so the new width is
                // 768.
                case GraficoTipoBorda.Direita:
                    //Quantos pixels estou distante do final de meu canvas
                    double remainingSpace = CanvasAtual.ActualWidth -
                                         (this.ActualWidth + System.Windows.Controls.Canvas.GetLeft(this));
                    this.Width = this.ActualWidth + (double)remainingSpace - 2;
                    break;

                #endregion Right

                #region Total

                // None of this file's handlers pass this value. Traced: an 800×600 canvas yields
                // an 804×604 panel at (2,2).
                case GraficoTipoBorda.Maximizar:
                    Canvas.SetTop(this, 2);
                    Canvas.SetLeft(this, 2);
                    this.Width = CanvasAtual.ActualWidth + 4;
                    this.Height = CanvasAtual.ActualHeight + 4;
                    break;

                #endregion Total
            }
        }

        //Remove o efeito de seleção do gráfico
        private void RemoverSelecao()
        {
            //3... remove as bordas do controle
            bordaDireita.Visibility = System.Windows.Visibility.Collapsed;
            // Hides the four edges, four corners, the resize button and the options menu, so no
            // resize handler can be reached while deselected.
            bordaEsquerda.Visibility = System.Windows.Visibility.Collapsed;
            bordaSuperior.Visibility = System.Windows.Visibility.Collapsed;
            bordaInferior.Visibility = System.Windows.Visibility.Collapsed;

            CantoSuperiorDireito.Visibility = System.Windows.Visibility.Collapsed;
            CantoSuperiorEsquerdo.Visibility = System.Windows.Visibility.Collapsed;
            CantoInferiorDireito.Visibility = System.Windows.Visibility.Collapsed;
            CantoInferiorEsquerdo.Visibility = System.Windows.Visibility.Collapsed;

            this.btnResize.Visibility = System.Windows.Visibility.Collapsed;

            stkMenuOpcoes.Visibility = System.Windows.Visibility.Collapsed;

            // Clears the owner's reference whichever chart it currently holds.
            JanelaGrafico.GraficoSelecionado = null;
        }

        //Efeito do grafico ser selecionado
        private void Selecionar()
        {
            //3... add as bordas do controle
            bordaDireita.Visibility = System.Windows.Visibility.Visible;
            // Mirrors RemoverSelecao, showing every handle, the resize button and the menu.
            bordaEsquerda.Visibility = System.Windows.Visibility.Visible;
            bordaSuperior.Visibility = System.Windows.Visibility.Visible;
            bordaInferior.Visibility = System.Windows.Visibility.Visible;

            CantoSuperiorDireito.Visibility = System.Windows.Visibility.Visible;
            CantoSuperiorEsquerdo.Visibility = System.Windows.Visibility.Visible;
            CantoInferiorDireito.Visibility = System.Windows.Visibility.Visible;
            CantoInferiorEsquerdo.Visibility = System.Windows.Visibility.Visible;

            btnResize.Visibility = System.Windows.Visibility.Visible;

            stkMenuOpcoes.Visibility = System.Windows.Visibility.Visible;

            // Only replaces the owner's reference; a previously selected chart keeps its handles
            // visible unless its own Selecionado is set to false.
            JanelaGrafico.GraficoSelecionado = this;
        }

        #endregion Methods
    }
}
