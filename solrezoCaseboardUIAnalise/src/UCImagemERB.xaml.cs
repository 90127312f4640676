/*
 * Central map marker of an ERB that the user can drag to a new position. While the left button is
 * held, the control captures the mouse, hides the ERB's polygon and side markers, and moves its
 * GMapMarker with the pointer. On release it rebuilds the ERB's markers at the new position, asks
 * the owning window to build the polygon again, shows the shapes, and relabels the ERB's tree
 * entry. The markers are a central one plus, when an azimuth is known, two points at the ERB's
 * radius 45 degrees either side of it, placed with a great-circle destination formula. Only the
 * MapaMain constructor hooks the drag handlers; the other constructor reacts to hover alone.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System.Windows.Shapes;
using System.Windows.Ink;
using Point = System.Windows.Point;
using System.Globalization;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCImagemERB : UserControl
    {
        /// <summary>
        /// The map marker that hosts this control as its Shape; its Tag holds the ERB.
        /// </summary>
        private GMapMarker Marcador;
        /// <summary>
        /// Each constructor sets only one of MainWindow and OperacoesTelefonicas, and the handlers
        /// branch on MainWindow being null to choose the map view.
        /// </summary>
        MapaMain MainWindow;
        AnaliseOperacoesTelefonicas OperacoesTelefonicas;
        PointLatLng posicao;
        /// <summary>
        /// Pointer offset inside the marker's shape at button-down; it is subtracted while dragging
        /// so the marker keeps its grip point under the pointer instead of jumping.
        /// </summary>
        public Point mousePosition;

        /// <summary>
        /// O construtor inicializa os componentes do controle e configura o comportamento do mouse
        /// </summary>
        /// <param name="window"></param>
        /// <param name="marker"></param>
        public UCImagemERB(MapaMain window, GMapMarker marker)
        {
            InitializeComponent();
            MainWindow = window;
            Marcador = marker;

            this.MouseEnter += new MouseEventHandler(UCPontoERB_MouseEnter);
            this.MouseLeave += new MouseEventHandler(UCPontoERB_MouseLeave);
            this.MouseMove += new MouseEventHandler(UCPontoERB_MouseMove);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(UCPontoERB_MouseLeftButtonUp);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(UCPontoERB_MouseLeftButtonDown);

        }

        public UCImagemERB(AnaliseOperacoesTelefonicas janelaAnalise, GMapMarker marker)
        {
            InitializeComponent();
            OperacoesTelefonicas = janelaAnalise;
            Marcador = marker;

            this.MouseEnter += new MouseEventHandler(UCPontoERB_MouseEnter);
            this.MouseLeave += new MouseEventHandler(UCPontoERB_MouseLeave);
        }

        private void UCPontoERB_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Moves the marker only while this control holds the capture taken in the
                // button-down handler.
                if (e.LeftButton != MouseButtonState.Pressed || !this.IsMouseCaptured) return;

                double left = Marcador.LocalPositionX;
                double top = Marcador.LocalPositionY;

                Point p = e.GetPosition(MainWindow != null ? (IInputElement)MainWindow.mapView : (IInputElement)OperacoesTelefonicas.mapView);
                // Example: the pointer at (400, 300) in the map with an offset of (12, 20)
                // converts pixel (388, 280) into the marker's new latitude and longitude.
                Marcador.Position = MainWindow.mapView.FromLocalToLatLng((int)(p.X - mousePosition.X), (int)(p.Y - mousePosition.Y));

                // Map panning is turned off so that the drag moves the marker and not the map.
                if (MainWindow != null)
                    MainWindow.mapView.CanDragMap = false;
                else
                    OperacoesTelefonicas.mapView.CanDragMap = false;

                this.InvalidateVisual();

                if (MainWindow != null)
                    MainWindow.MapaAlterado = true;

            }
            catch { }
        }

        private void UCPontoERB_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsMouseCaptured)
            {
                mousePosition = Mouse.GetPosition(Marcador.Shape);
                Mouse.Capture(this);

                ERB erb = Marcador.Tag as ERB;
                // The polygon and side markers (UCPontoERB shapes) still show the old position, so
                // they are hidden during the drag; the central marker stays visible.
                erb.ERBPolygon.Shape.Visibility = Visibility.Collapsed;
                foreach (var marc in erb.MarcadoresERB)
                {
                    if (marc.Shape is UCPontoERB)
                        marc.Shape.Visibility = Visibility.Collapsed;
                }

            }

        }

        private void UCPontoERB_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
            if (this.IsMouseCaptured)
            {
                Mouse.Capture(null);

                // DesenharERB writes the new latitude and longitude into the ERB and replaces its
                // marker list first, so CriarPoligonoErb receives the updated ERB.
                DesenharERB(Marcador.Tag as ERB);
                if (MainWindow != null)
                    MainWindow.CriarPoligonoErb(Marcador.Tag as ERB);
                else
                    OperacoesTelefonicas.CriarPoligonoErb(Marcador.Tag as ERB);

                ERB erb = Marcador.Tag as ERB;
                erb.ERBPolygon.Shape.Visibility = Visibility.Visible;
                foreach (var marc in erb.MarcadoresERB)
                {
                    if (marc.Shape is UCPontoERB)
                        marc.Shape.Visibility = Visibility.Visible;
                }

                // Only MapaMain has the tree view that holds the ERB's entry.
                if (MainWindow != null)
                    AtualizaPosicaoDoMarcadorNaTreeview();
            }
            }
            catch { }
        }

        private void UCPontoERB_MouseLeave(object sender, MouseEventArgs e)
        {
            // Undoes the +10000 from MouseEnter, so a marker that was entered and then left
            // returns to its original ZIndex.
            Marcador.ZIndex -= 10000;
            this.Cursor = Cursors.Arrow;
        }

        private void UCPontoERB_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Marcador.ZIndex += 10000;
                this.Cursor = Cursors.Hand;
                posicao = Marcador.Position;
            }
            catch { }
        }

        /// <summary>
        /// Redraws an ERB's markers from scratch at Marcador's current position. Every old marker
        /// is removed from the map, including the one hosting this control, and the list is
        /// cleared. A new central marker with a new UCImagemERB is then added, followed by the left
        /// and right side markers, so the list ends up ordered central, left, right. Errors are
        /// shown in a message box instead of being swallowed.
        /// </summary>
        private void DesenharERB(ERB erb)
        {
            try
            {
                /// Remove todos os marcadores de ERB do MAPA
                if (erb.MarcadoresERB.Count > 0)
                {
                    foreach (var item in erb.MarcadoresERB)
                    {
                        if (MainWindow != null)
                            MainWindow.mapView.Markers.Remove(item);
                        else
                            OperacoesTelefonicas.mapView.Markers.Remove(item);
                    }
                    erb.MarcadoresERB.Clear();
                }
                /// Marcador central da ERB
                GMapMarker marcadorCentral = new GMapMarker(Marcador.Position);

                erb.Latitude = Marcador.Position.Lat;
                erb.Longitude = Marcador.Position.Lng;

                marcadorCentral.Shape = MainWindow != null ? new UCImagemERB(MainWindow, marcadorCentral) : new UCImagemERB(OperacoesTelefonicas, marcadorCentral);
                marcadorCentral.Tag = erb;
                if (MainWindow != null)
                    MainWindow.mapView.Markers.Add(marcadorCentral);
                else
                    OperacoesTelefonicas.mapView.Markers.Add(marcadorCentral);

                erb.MarcadoresERB.Add(marcadorCentral);

                int azimute = erb.Azimute;
                int raio = erb.Raio;
                PointLatLng posicCentral = new PointLatLng(erb.Latitude, erb.Longitude);

                // Sem informação de azimute, fica apenas o marcador central
                if (azimute == -1)
                    return;

                // Calcula a posição dos pontos 45 graus à esquerda e à direita do azimute
                // para desenhar o polígono da antena
                int grau = azimute - 45;
                // Wraps the left bearing into range: azimuth 20 gives -25, which becomes 335.
                if (grau < 0)
                    grau = 360 - (-grau);
                else if (grau > 360)
                {
                    grau = grau - 360;
                }

                // Both side points lie at distance Raio from the centre, 90 degrees apart in
                // bearing.
                GMapMarker marcadorEsquerda = new GMapMarker(CalculateDerivedPosition(posicCentral, raio, grau));
                marcadorEsquerda.Shape = MainWindow != null ? new UCPontoERB(MainWindow, marcadorEsquerda) : new UCPontoERB(OperacoesTelefonicas, marcadorEsquerda);
                marcadorEsquerda.Tag = erb;
                if (MainWindow != null)
                    MainWindow.mapView.Markers.Add(marcadorEsquerda);
                else
                    OperacoesTelefonicas.mapView.Markers.Add(marcadorEsquerda);

                erb.MarcadoresERB.Add(marcadorEsquerda);

                // Azimuth 340 gives 385, which wraps to 25; azimuth 20 gives 65, which is kept as
                // it is.
                grau = azimute + 45;
                if (grau < 0)
                    grau = 360 - grau;
                else if (grau > 360)
                {
                    grau = grau - 360;
                }

                GMapMarker marcadorDireita = new GMapMarker(CalculateDerivedPosition(posicCentral, raio, grau));
                marcadorDireita.Shape = MainWindow != null ? new UCPontoERB(MainWindow, marcadorDireita) : new UCPontoERB(OperacoesTelefonicas, marcadorDireita);
                marcadorDireita.Tag = erb;
                if (MainWindow != null)
                    MainWindow.mapView.Markers.Add(marcadorDireita);
                else
                    OperacoesTelefonicas.mapView.Markers.Add(marcadorDireita);

                erb.MarcadoresERB.Add(marcadorDireita);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Great-circle destination from a start point, a distance and a bearing in degrees
        /// clockwise from north, on a sphere with the WGS 84 equatorial radius of 6378137 m. The
        /// distance is read as metres when the current culture is pt-BR and as feet otherwise,
        /// converted at 0.3048 m per foot.
        /// </summary>
        public PointLatLng CalculateDerivedPosition(PointLatLng source, double distancia, double rolamento)
        {
            var latA = ToRadians(source.Lat);
            var lonA = ToRadians(source.Lng);

            double brng = 0;
            if (System.Globalization.CultureInfo.CurrentCulture.Name.Equals("pt-BR"))
            {
                // metros para radianos
                brng = distancia / 6378137;
            }
            else
            {
                // pés para radianos
                brng = ((distancia * 0.3048) / 6378137);
            }

            double brngRadians = ToRadians(rolamento);

            // At bearing 0 this reduces to latA + brng, so the point moves due north.
            var latitude = Math.Asin(Math.Sin(latA) * Math.Cos(brng) + Math.Cos(latA) * Math.Sin(brng) * Math.Cos(brngRadians));
            var longitude = Math.Atan2(Math.Sin(brngRadians) * Math.Sin(brng) * Math.Cos(latA), Math.Cos(brng) - Math.Sin(latA) * Math.Sin(latitude));
            // Wraps a longitude that went past +π back around; for example, 3.2 rad becomes about
            // -3.083 rad.
            var lon = (lonA + longitude + Math.PI) % (Math.PI * 2) - Math.PI;
            return new PointLatLng(ToDegrees(latitude), ToDegrees(lon));
        }

        private double ToRadians(double angle)
        {
            return Math.PI * angle / 180;
        }

        private double ToDegrees(double angle)
        {
            return angle * (180.0 / Math.PI);
        }

        /// <summary>
        /// Finds the tree entry whose Tag is this marker's ERB, compared by reference. Its label is
        /// rewritten as "(lat; lng)", each value cut to the first eight characters of its
        /// current-culture ToString, e.g. -23.55051 becomes -23.5505.
        /// </summary>
        private void AtualizaPosicaoDoMarcadorNaTreeview()
        {
            foreach (TreeViewItem item in MainWindow.tvCamadas.Items)
            {
                if (item.Tag == (ERB)Marcador.Tag)
                {
                    var lat = Marcador.Position.Lat.ToString().Substring(0, 8);
                    string latitude = "(" + lat + "; ";
                    var lng = Marcador.Position.Lng.ToString().Substring(0, 8);
                    string longitude = lng + ")";

                    ((UCCamadaERB)item.Header).txtTreeviewLabel.Text = latitude + longitude;
                }
            }
        }

    }
}
