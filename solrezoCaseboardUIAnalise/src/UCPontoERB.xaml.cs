/*
 * Makes the marker of an ERB point draggable on a map owned either by the main map window or by a
 * phone-operations analysis window. Pressing the left button captures the mouse. Moving while it
 * is held converts the cursor to a map coordinate, moves the marker there and has the owning
 * window redraw the ERB's polygon. Releasing the button frees capture and lets the map pan again.
 * Hovering raises the marker above the others and shows a hand cursor.
 */
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Syncfusion.UI.Xaml.Grid;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCPontoERB : UserControl
    {
        private GMapMarker Marcador;
        private MapaMain MainWindow;
        /// <summary>
        /// Set only by the second constructor. The handlers use it whenever MainWindow is null.
        /// </summary>
        private AnaliseOperacoesTelefonicas OperacoesTelefonicas;
        /// <summary>
        /// Marker position recorded each time the mouse enters the control.
        /// </summary>
        private PointLatLng posicao;

        public UCPontoERB(MapaMain window, GMapMarker marker)
        {
            InitializeComponent();

            MainWindow = window;
            Marcador = marker;
            if (MainWindow != null)
            {
                // Makes the map ignore markers on mouse wheel, so wheel events over this marker
                // are left to the map.
                MainWindow.mapView.IgnoreMarkerOnMouseWheel = true;
            }
            else
            {
                OperacoesTelefonicas.mapView.IgnoreMarkerOnMouseWheel = true;
            }

            this.MouseEnter += UCPontoERB_MouseEnter;
            this.MouseLeave += UCPontoERB_MouseLeave;
            this.MouseMove += UCPontoERB_MouseMove;
            this.MouseLeftButtonUp += UCPontoERB_MouseLeftButtonUp;
            this.MouseLeftButtonDown += UCPontoERB_MouseLeftButtonDown;
        }

        public UCPontoERB(AnaliseOperacoesTelefonicas janelaAnalise, GMapMarker marker)
        {
            InitializeComponent();

            OperacoesTelefonicas = janelaAnalise;
            Marcador = marker;
            OperacoesTelefonicas.mapView.IgnoreMarkerOnMouseWheel = true;

            this.MouseEnter += UCPontoERB_MouseEnter;
            this.MouseLeave += UCPontoERB_MouseLeave;
            this.MouseMove += UCPontoERB_MouseMove;
            this.MouseLeftButtonUp += UCPontoERB_MouseLeftButtonUp;
            this.MouseLeftButtonDown += UCPontoERB_MouseLeftButtonDown;
        }

        private void UCPontoERB_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // A drag only proceeds while the left button is pressed and this control holds the
                // capture taken in MouseLeftButtonDown.
                if (e.LeftButton != MouseButtonState.Pressed || !this.IsMouseCaptured)
                    return;
                // While the main map's cursor is a hand, dragging is suppressed.
                if (MainWindow != null && MainWindow.mapView.Cursor == Cursors.Hand)
                    return;

                var p1 = Marcador.LocalPositionX; // starting object point
                var p2 = Marcador.LocalPositionY;

                var pos = MainWindow != null ? e.GetPosition(MainWindow.mapView) : e.GetPosition(OperacoesTelefonicas.mapView); // current mouse position
                if (MainWindow != null)
                {
                    // The pixel point is shifted by one and truncated before conversion, so
                    // (120.7, 80.2) becomes (121, 81). Map panning is then turned off so the map
                    // does not move along with the marker.
                    Marcador.Position = MainWindow.mapView.FromLocalToLatLng((int)(pos.X + 1), (int)(pos.Y + 1));  // update object {pos} with calc. offset {p}

                    MainWindow.mapView.CanDragMap = false;
                    InvalidateVisual();
                    MainWindow.CriarPoligonoErb(Marcador.Tag as ERB);
                }
                else
                {
                    Marcador.Position = OperacoesTelefonicas.mapView.FromLocalToLatLng((int)(pos.X + 1), (int)(pos.Y + 1));  // update object {pos} with calc. offset {p}

                    OperacoesTelefonicas.mapView.CanDragMap = false;
                    InvalidateVisual();
                    OperacoesTelefonicas.CriarPoligonoErb(Marcador.Tag as ERB);
                }



            }
            catch
            {
                // Any error in a drag step is swallowed, and that step is skipped.
                return;
            }
        }

        private void UCPontoERB_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsMouseCaptured) Mouse.Capture(this);

        }

        private void UCPontoERB_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.IsMouseCaptured)
                {
                    // Releasing capture ends the drag. Map panning, turned off during the moves,
                    // is turned back on.
                    Mouse.Capture(null);
                    if (MainWindow != null)
                        MainWindow.mapView.CanDragMap = true;
                    else
                        OperacoesTelefonicas.mapView.CanDragMap = true;
                }
            }
            catch { }
        }

        private void UCPontoERB_MouseLeave(object sender, MouseEventArgs e)
        {
            // Lowering by the same 10000 that MouseEnter added leaves the net ZIndex unchanged
            // after each hover.
            Marcador.ZIndex -= 10000;
            this.Cursor = Cursors.Arrow;
        }

        private void UCPontoERB_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Marcador.ZIndex += 10000;
                this.Cursor = Cursors.Hand;
                this.posicao = Marcador.Position;
            }
            catch { }
        }
    }
}
