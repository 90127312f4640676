/*
 * Presents one map layer as a row of the main window's layer tree and controls what that layer
 * draws on the GMap view. The row's checkbox Tag holds the Camada. The right-click menu stamps
 * this row on each menu item, so the edit, duplicate, delete, heat map and route-ordering handlers
 * all reach the same layer. Those handlers work on MainWindow's mapView.Markers, tvCamadas and
 * lstCamadas, and they mark the map as changed. Layer types are compared against localized labels,
 * and a type change goes through AlterarTipoDaCamada, which rebuilds marker shapes and tree
 * children in a fixed order. Each zoom first refreshes the pixel offset and item size, then
 * redraws the heat map as one bitmap marker anchored at the view's top-left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using _solrezo.Caseboard.Entities;
using System.Windows.Shapes;
using Newtonsoft.Json.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.IO;
using _solrezo.UTILS;
using _solrezo.Caseboard.DAL;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCamada : UserControl
    {
        /// <summary>
        /// Main map window shared by every layer row. It supplies the map view, the layer tree, the
        /// layer list, the progress bar and the MapaAlterado flag that the editing actions set.
        /// </summary>
        private MapaMain MainWindow;
        /// <summary>
        /// Layer this row was built for. The zoom handlers and the Marcador branch of Excluir_Click
        /// read it, while the menu handlers otherwise resolve their layer from the menu item's Tag.
        /// </summary>
        private Camada CamadaRecebida;
        /// <summary>
        /// Becomes true once CreateHeatmap has forced a first Map_OnMapZoomChanged. From then on
        /// MapPointOffset and ItemSize hold values taken from the current view, even if the user
        /// has never zoomed.
        /// </summary>
        private bool _firstZoomChanged;

        /// <summary>
        /// Local pixel position of the map view's top-left corner after a round trip through
        /// lat/lng. CreateHeatmap subtracts it from each marker's local point so the spots land in
        /// the canvas's own coordinates.
        /// </summary>
        public GPoint MapPointOffset { get; private set; }
        /// <summary>
        /// Size class chosen on each zoom by MapItemSizeHelper.GetScale. CreateHeatmap turns it
        /// into the diameter of each heat spot.
        /// </summary>
        public MapItemSize ItemSize { get; set; }

        private string tipoMeioTransporte = "";
        /// <summary>
        /// Colour theme whose built palette MapUtils.ApplyHeatToAlpha uses to tint the rendered
        /// spot image.
        /// </summary>
        private MapHeatThemeClassic HeatTheme = new MapHeatThemeClassic();
        /// <summary>
        /// Markers that OrdenarCaminho_Click could not date. They are appended after the sorted
        /// ones in their original order, and the list is cleared at the start of each sort.
        /// </summary>
        private List<GMapMarker> lstMarcadoresSemDados = new List<GMapMarker>();
        /// <summary>
        /// Sort keys for OrdenarCaminho_Click: each key is a tuple of the masked attribute text,
        /// the marker itself and the mask. Putting the marker in the key stops two markers with
        /// identical date text from colliding as duplicate dictionary keys.
        /// </summary>
        private Dictionary<object, GMapMarker> lstChaveValor = new Dictionary<object, GMapMarker>();

        public UCCamada(string nome, string imagem, Camada camada, MapaMain window)
        {
            InitializeComponent();

            MainWindow = window;
            CamadaRecebida = camada;
            tipoMeioTransporte = camada.TipoDeCaminho;
            txtTreeviewLabel.Text = nome;
            // The checkbox Tag is where every handler reads the layer from, either directly from
            // this row or through a menu item whose Tag points at this row.
            cbTreeview.Tag = camada;
            // An empty image name leaves the default icon and the layer's Imagem untouched. Any
            // other name is loaded as the row icon and also written back to camada.Imagem.
            if (imagem != "")
            {
                imgCamada.Source = IconeHelper.GetIconeResource(imagem);
                camada.Imagem = imagem;
            }
            // Double-click opens the same edit flow as the Editar menu item, and right mouse up
            // builds and opens the context menu.
            MouseDoubleClick += UCCamada_MouseDoubleClick;
            // Registrar eventos Mouse para abrir o ContextMenu
            MouseRightButtonUp += UCCamada_RightMouseUp;

            // The two handlers run on each zoom in subscription order. Map_OnMapZoomChanged
            // therefore refreshes MapPointOffset and ItemSize before UpdateHeatMap redraws with
            // them; swapping these lines would draw the heat map with the previous zoom's offset
            // and size.
            MainWindow.mapView.OnMapZoomChanged += Map_OnMapZoomChanged;
            MainWindow.mapView.OnMapZoomChanged += UpdateHeatMap;
        }

        /// <summary>
        /// Atualizar o mapa de calor quando dar zoom no mapa
        /// </summary>
        private void UpdateHeatMap()
        {
            try
            {
                if (CamadaRecebida == null)
                    return;

                // A heat map is a bitmap of pixel positions, so it is stale after a zoom. The old
                // marker is removed for every layer, and a new one is rendered only when the layer
                // is heated.
                MainWindow.mapView.Markers.Remove(CamadaRecebida.HeatmapMarker);
                if (CamadaRecebida.Heated)
                {
                    CriarMapaCalor(CamadaRecebida);
                    // Heated stays true, so every later zoom keeps rebuilding the heat map.
                    CamadaRecebida.Heated = true;
                }

            } catch (Exception)
            {
                // Rethrows unchanged. A failure escapes the zoom event to whoever raised it.
                throw;
            }
        }

        /// <summary>
        /// Abre o ContextMenu quando o usuário clicar com o botão direito na UCCamada
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UCCamada_RightMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The menu is a resource of grdMain. Each item's Tag is set to this row because
                // the menu click handlers in this class cast item.Tag back to UCCamada and read
                // the layer from its cbTreeview.Tag.
                ContextMenu cm = this.grdMain.FindResource("ItemContextMenu") as ContextMenu;
                cm.PlacementTarget = sender as UCCamada;
                cm.IsOpen = true;

                foreach (var item in cm.Items)
                {
                    (item as MenuItem).Tag = (sender as UCCamada);
                }
                ((MenuItem)cm.Items.GetItemAt(2)).Visibility = Visibility.Hidden;
                ((MenuItem)cm.Items.GetItemAt(3)).Visibility = Visibility.Hidden;
                // Items at positions 2 and 3 are hidden first, then only the one matching the
                // layer type is shown: 2 for Marcador, 3 for Caminho. TipoCamada holds the
                // localized label text, so comparisons go through Lang.Label rather than fixed
                // codes.
                if (CamadaRecebida.TipoCamada == Lang.Label("Marcador"))
                {
                    ((cm.Items.GetItemAt(2) as MenuItem)).Visibility = Visibility.Visible;
                }
                if (CamadaRecebida.TipoCamada == Lang.Label("Caminho"))
                {
                    ((cm.Items.GetItemAt(3) as MenuItem)).Visibility = Visibility.Visible;
                }

                // For Cidade layers the item at position 1 is hidden as well. Any failure while
                // building the menu, such as a missing resource or an entry that is not a
                // MenuItem, is swallowed by the empty catch.
                if (CamadaRecebida.TipoCamada == Lang.Label("Cidade"))
                {
                    ((cm.Items.GetItemAt(1) as MenuItem)).Visibility = Visibility.Hidden;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Duplo clique exibe a janela de edição da Camada
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UCCamada_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click version of the edit flow. The sender is this row, so the layer comes
            // from its own checkbox Tag, and any exception ends the handler silently.
            try
            {
                InserirCamada win = null;
                CamadaCidade winEditCidade;

                string tipoCamadaAntes = "";
                UCCamada ucGrdMAin = (UCCamada)sender;
                var camada = (ucGrdMAin.cbTreeview).Tag as Camada;
                // The dialog receives this same Camada object. The type is read before the dialog
                // so that a changed TipoCamada can be detected afterwards and routed through
                // AlterarTipoDaCamada.
                tipoCamadaAntes = camada.TipoCamada;

                // A layer with a Cidade uses the city dialog. When that dialog is accepted and
                // returns a layer, the city polygons are rebuilt from the chosen city ID and the
                // map is marked changed.
                if (camada.Cidade != null)
                {
                    winEditCidade = new CamadaCidade(camada, MainWindow.lstCamadas);
                    winEditCidade.Owner = MainWindow.Owner;
                    winEditCidade.ShowDialog();
                    if (winEditCidade.DialogResult == true && winEditCidade.camadaParametro != null)
                    {
                        MainWindow.CriarPoligonoCidade(winEditCidade.camadaParametro.Cidade.ID, camada, null);
                        MainWindow.MapaAlterado = true;
                    }
                    // The label is refreshed from camadaParametro whatever the dialog result. If
                    // camadaParametro is null this throws, and the catch ends the handler before
                    // any recolouring.
                    ucGrdMAin.txtTreeviewLabel.Text = winEditCidade.camadaParametro.Nome;
                }
                else
                {
                    win = new InserirCamada(camada, MainWindow.lstCamadas);
                    win.Owner = MainWindow.Owner;
                    win.ShowDialog();

                    ucGrdMAin.txtTreeviewLabel.Text = win.camadaParametro.Nome;

                    if (win.DialogResult == true)
                    {
                        MainWindow.MapaAlterado = true;
                    }
                }

                // A type change takes priority, because AlterarTipoDaCamada rebuilds shapes and
                // tree rows; recolouring is skipped in that case. Marcador layers have no shared
                // shape to recolour.
                if (camada.TipoCamada != tipoCamadaAntes)
                {
                    AlterarTipoDaCamada(camada, tipoCamadaAntes);
                }
                else if (camada.TipoCamada != Lang.Label("Marcador"))
                {
                    System.Windows.Shapes.Path path = null;
                    if (camada.TipoCamada == Lang.Label("Poligono"))
                    {
                        if (camada.Poligono != null)
                        {
                            // Color.ToString yields #AARRGGBB, so replacing "#FF" turns an opaque
                            // colour translucent for the fill: "#FF3366CC" becomes "#593366CC". A
                            // colour whose alpha is not FF keeps its own alpha. The stroke set
                            // below keeps the full colour.
                            var polygon = camada.Poligono as GMapMarker;
                            path = polygon.Shape as System.Windows.Shapes.Path;
                            if (path != null)
                                path.Fill = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString().Replace("#FF", "#59"));
                        }

                    }
                    else if (camada.TipoCamada == Lang.Label("Cidade"))
                    {
                        if (camada.PoligonosCidade != null)
                        {
                            // Only the first city polygon is recoloured on this path, and only its
                            // fill and stroke; Editar_Click walks every polygon.
                            var polygon = camada.PoligonosCidade[0] as GMapMarker;
                            path = polygon.Shape as System.Windows.Shapes.Path;
                            if (path != null)
                                path.Fill = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString().Replace("#FF", "#59"));
                        }
                    }
                    else if (camada.TipoCamada == Lang.Label("Caminho"))
                    {
                        if (camada.Caminho != null)
                        {
                            var path2 = (camada.Caminho as GMapMarker);
                            path = path2.Shape as System.Windows.Shapes.Path;
                            // win is non-null only when the layer went through the InserirCamada
                            // branch above. When its mtAlterado flag is set, CriarCaminho rebuilds
                            // the route rather than only recolouring it.
                            if (win.mtAlterado)
                            {
                                MainWindow.CriarCaminho(camada);
                            }
                        }
                    }

                    // The stroke takes the full colour for whichever shape was found, whether
                    // polygon, first city polygon or route path.
                    if (path != null)
                        path.Stroke = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checkbox para incluir no mapa Checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbChecked(object sender, RoutedEventArgs e)
        {
            // Shows every map element of the layer in the checkbox Tag: markers, heat map,
            // polygon, city polygons, or route with its manoeuvre markers. Elements are only made
            // visible, never added, so this relies on them already being in mapView.Markers.
            try
            {
                CheckBox checkBox = sender as CheckBox;
                if (checkBox.Tag != null)
                {
                    Camada camada = (Camada)checkBox.Tag;
                    // All marker work, including syncing the child row checkboxes, is skipped for
                    // a layer with no markers.
                    if ((checkBox.Tag as Camada).Marcadores.Count > 0)
                    {
                        if (camada.Heated)
                        {
                            // Show Mapa de Calor
                            camada.HeatmapMarker.Shape.Visibility = Visibility.Visible;
                        }

                        foreach (var marker in (checkBox.Tag as Camada).Marcadores)
                        {
                            marker.Shape.Visibility = Visibility.Visible;
                        }

                        // Child rows mirror the layer: each marker row's own checkbox is ticked.
                        // The total distance/time row is skipped, because its header is
                        // UCDistanciaTempoTotal rather than UCPinTreeView.
                        foreach (var item in MainWindow.tvCamadas.Items)
                        {
                            TreeViewItem tvItem = item as TreeViewItem;
                            if (tvItem.Tag == checkBox.Tag)
                            {
                                foreach (TreeViewItem itemChild in tvItem.Items)
                                {
                                    if (!(itemChild.Header is UCDistanciaTempoTotal))
                                    {
                                        (itemChild.Header as UCPinTreeView).cbTreeview.IsChecked = true;
                                    }
                                }
                            }
                        }
                    }

                    if (camada.TipoCamada == Lang.Label("Poligono"))
                    {
                        if (camada.Poligono != null)
                        {
                            if (camada.Poligono.Shape != null)
                                camada.Poligono.Shape.Visibility = Visibility.Visible;
                        }
                    }
                    else if (camada.TipoCamada == Lang.Label("Cidade"))
                    {
                        if (camada.PoligonosCidade != null)
                        {
                            // Only the first polygon's Shape is tested before all city polygons
                            // are shown.
                            if (camada.PoligonosCidade[0].Shape != null)
                            {
                                foreach (var poli in camada.PoligonosCidade)
                                {
                                    poli.Shape.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                    else if (camada.TipoCamada == Lang.Label("Caminho"))
                    {
                        // A route with no markers is left alone, even if a Caminho shape exists.
                        if (camada.Marcadores.Count > 0)
                        {
                            if (camada.Caminho != null)
                            {
                                camada.Caminho.Shape.Visibility = Visibility.Visible;

                                // Manoeuvre markers are matched to map markers by comparing
                                // GetHashCode values. Each manoeuvre scans every marker currently
                                // on the map.
                                foreach (var manobra in camada.MarcadoresManobra)
                                {
                                    foreach (var marcador in MainWindow.mapView.Markers)
                                    {
                                        if (manobra.GetHashCode() == marcador.GetHashCode())
                                        {
                                            marcador.Shape.Visibility = Visibility.Visible;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Checkbox para remover do mapa Unchecked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbUnchecked(object sender, RoutedEventArgs e)
        {
            // Mirror of cbChecked that hides instead of shows. A new layer type needs matching
            // branches in both methods to keep checking and unchecking symmetric.
            try
            {
                CheckBox checkBox = sender as CheckBox;
                if (checkBox.Tag != null)
                {
                    Camada camada = (Camada)checkBox.Tag;
                    if (camada.Marcadores.Count > 0)
                    {
                        if (camada.Heated)
                        {
                            // Hide Mapa de Calor
                            camada.HeatmapMarker.Shape.Visibility = Visibility.Hidden;
                        }

                        foreach (var marker in camada.Marcadores)
                        {
                            marker.Shape.Visibility = Visibility.Hidden;
                        }

                        // Unticks each marker row's own checkbox, skipping the total distance/time
                        // row, just as cbChecked ticks them.
                        foreach (var item in MainWindow.tvCamadas.Items)
                        {
                            TreeViewItem tvItem = item as TreeViewItem;
                            if (tvItem.Tag == checkBox.Tag)
                            {
                                foreach (TreeViewItem itemChild in tvItem.Items)
                                {
                                    if (!(itemChild.Header is UCDistanciaTempoTotal))
                                    {
                                        (itemChild.Header as UCPinTreeView).cbTreeview.IsChecked = false;
                                    }
                                }
                            }
                        }
                    }

                    if (camada.TipoCamada == Lang.Label("Poligono"))
                    {
                        if (camada.Poligono != null)
                        {
                            if (camada.Poligono.Shape != null)
                                camada.Poligono.Shape.Visibility = Visibility.Hidden;
                        }
                    }
                    else if (camada.TipoCamada == Lang.Label("Caminho"))
                    {
                        if (camada.Marcadores.Count > 0)
                        {
                            if (camada.Caminho != null)
                            {
                                camada.Caminho.Shape.Visibility = Visibility.Hidden;

                                // Same hash-code matching as in cbChecked, here hiding the route's
                                // manoeuvre markers.
                                foreach (var manobra in camada.MarcadoresManobra)
                                {
                                    foreach (var marcador in MainWindow.mapView.Markers)
                                    {
                                        if (manobra.GetHashCode() == marcador.GetHashCode())
                                        {
                                            marcador.Shape.Visibility = Visibility.Hidden;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (camada.TipoCamada == Lang.Label("Cidade"))
                    {
                        // Every city polygon is hidden. Unlike the other branches, there is no
                        // null test here, so a missing list ends up in the empty catch.
                        foreach (var poli in camada.PoligonosCidade)
                        {
                            poli.Shape.Visibility = Visibility.Hidden;
                        }
                    }

                }

            }
            catch
            {
            }
        }
        /// <summary>
        /// Menu Item - Editar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Editar_Click(object sender, RoutedEventArgs e)
        {
            // Menu version of the edit flow. The row comes from the menu item's Tag set in
            // UCCamada_RightMouseUp, and any exception ends the handler silently.
            try
            {
                InserirCamada win = null;
                CamadaCidade winEditCidade;

                string tipoCamadaAntes = "";
                MenuItem item = (MenuItem)sender;
                UCCamada ucGrdMAin = (UCCamada)item.Tag;
                var camada = (ucGrdMAin.cbTreeview).Tag as Camada;
                // The type is captured before the dialog because the dialog receives the same
                // Camada; a difference afterwards sends the layer through AlterarTipoDaCamada.
                tipoCamadaAntes = camada.TipoCamada;

                if (camada.Cidade != null)
                {
                    winEditCidade = new CamadaCidade(camada, MainWindow.lstCamadas);
                    winEditCidade.Owner = MainWindow.Owner;
                    winEditCidade.ShowDialog();

                    // An accepted city dialog rebuilds the city polygons from the chosen city ID.
                    // The label below is refreshed even when the dialog was cancelled.
                    if (winEditCidade.DialogResult == true && winEditCidade.camadaParametro != null)
                    {
                        MainWindow.CriarPoligonoCidade(winEditCidade.camadaParametro.Cidade.ID, camada, null);
                        MainWindow.MapaAlterado = true;
                    }
                    ucGrdMAin.txtTreeviewLabel.Text = winEditCidade.camadaParametro.Nome;
                }
                else
                {
                    win = new InserirCamada(camada, MainWindow.lstCamadas);
                    win.Owner = MainWindow.Owner;
                    win.ShowDialog();

                    // The label comes from camadaParametro regardless of the result. Only an
                    // accepted dialog marks the map as changed.
                    ucGrdMAin.txtTreeviewLabel.Text = win.camadaParametro.Nome;

                    if (win.DialogResult == true)
                    {
                        MainWindow.MapaAlterado = true;
                    }
                }

                if (camada.TipoCamada != tipoCamadaAntes)
                {
                    AlterarTipoDaCamada(camada, tipoCamadaAntes);
                }
                else if (camada.TipoCamada != Lang.Label("Marcador"))
                {
                    // Fill uses the colour with its "#FF" alpha prefix swapped for "#59", and the
                    // stroke uses the full colour, as in the double-click flow.
                    if (camada.TipoCamada == Lang.Label("Poligono"))
                    {
                        var polygon = camada.Poligono as GMapMarker;
                        var path = polygon.Shape as System.Windows.Shapes.Path;
                        path.Fill = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString().Replace("#FF", "#59"));
                        path.Stroke = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString());
                    }
                    else if (camada.TipoCamada == Lang.Label("Cidade"))
                    {
                        // Every city polygon gets both the translucent fill and the full-colour
                        // stroke.
                        foreach (var poli in camada.PoligonosCidade)
                        {
                            var polygon = poli as GMapMarker;
                            var path = polygon.Shape as System.Windows.Shapes.Path;
                            path.Fill = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString().Replace("#FF", "#59"));
                            path.Stroke = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString());
                        }
                    }
                    else if (camada.TipoCamada == Lang.Label("Caminho"))
                    {
                        if (camada.Caminho != null)
                        {
                            var caminho = (camada.Caminho as GMapMarker);
                            var path = caminho.Shape as System.Windows.Shapes.Path;
                            path.Stroke = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString());
                            // win is set only for layers without a Cidade. Its mtAlterado flag
                            // decides whether the route is rebuilt, not just restroked.
                            if (win.mtAlterado)
                            {
                                MainWindow.CriarCaminho(camada);
                            }
                        }

                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Menu Item - Duplicar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Duplicar_Click(object sender, RoutedEventArgs e)
        {
            // Builds an independent copy of the layer: a new Camada, a new tree row and new
            // markers added to the map, then registers the copy in lstCamadas. The WaitCursor is
            // disposed when the using block ends, including on the early return.
            try
            {
                using (new WaitCursor(TipoCursor.Mapa))
                {
                    TreeViewItem tvi = new TreeViewItem();
                    if (sender is MenuItem)
                    {
                        var item = sender as MenuItem;
                        var ucCamada = item.Tag as UCCamada;
                        var camadaDuplicada = (ucCamada.cbTreeview).Tag as Camada;
                       
                        // Cidade layers are refused with a message before anything is created.
                        if (camadaDuplicada.TipoCamada == Lang.Label("Cidade"))
                        {
                            CbMessageBox.Show(Lang.Message("Camada_do_tipo_Cidade_nao_pode_ser_duplicada"), MessageBoxImagem.Aviso);
                            return;
                        }
                        if (camadaDuplicada.TipoCamada == Lang.Label("Caminho"))
                        {
                            // A route row accepts drops and gets the total distance/time row as
                            // its first child, before any marker rows.
                            // RemoverTviUCDistanciaETempoTotalDaCamada later removes whatever sits
                            // at index 0.
                            tvi.AllowDrop = true;
                            tvi.Drop += MainWindow.TvCamadaCaminho_Drop;
                            TreeViewItem tviDistEtempoTotal = new TreeViewItem();
                            tviDistEtempoTotal.Header = new UCDistanciaTempoTotal(Lang.Label("Distancia_Total"), Lang.Label("Tempo_Total"));
                            tviDistEtempoTotal.AllowDrop = false;
                            tvi.Items.Add(tviDistEtempoTotal);
                        }
                        // Only name, colour, image, type and route mode are carried over. Polygon,
                        // route shape and heat map state are not copied; the route is redrawn at
                        // the end instead.
                        var camada = new Camada();
                        camada.Nome = Lang.Label("Copia_de") + camadaDuplicada.Nome;
                        camada.Cor = camadaDuplicada.Cor;
                        camada.Imagem = camadaDuplicada.Imagem;
                        camada.TipoCamada = camadaDuplicada.TipoCamada;
                        camada.TipoDeCaminho = camadaDuplicada.TipoDeCaminho;
                        // The ID is the new object's hash code, and Excluir_Click finds the tree
                        // row by comparing IDs.
                        camada.ID = camada.GetHashCode();

                        tvi.Header = new UCCamada(camada.Nome, camada.Imagem, camada, MainWindow);
                        tvi.Tag = camada;

                        // Carregar os pontos da Camada Duplicada
                        if (camadaDuplicada.Marcadores.Count > 0)
                        {
                            foreach (var marcadorAux in camadaDuplicada.Marcadores)
                            {
                                GMapMarker marcador = new GMapMarker(marcadorAux.Position);
                                string nome = string.Empty;
                                if (marcadorAux.Tag is EntidadeVisual)
                                {
                                    // A serialize/deserialize round trip gives the copy its own
                                    // EntidadeVisual instance, so edits to one layer's pin do not
                                    // reach the other's.
                                    var ev = Serializador.SerializarEntidadeVisual(marcadorAux.Tag as EntidadeVisual); // Tratamento para que sejam somente duas instâncias distintas
                                    var evDesserializada = Serializador.DesserializarEntidadeVisual(ev);
                                    marcador.Tag = evDesserializada;
                                    marcador.Shape = new UCPin(MainWindow, marcador, evDesserializada, null, false);
                                    nome = evDesserializada.Entidade.NomeExibicao;
                                }
                                else if (marcadorAux.Tag is LigacaoVisual)
                                {
                                    // For a connection, both end entities are deserialized from
                                    // the serialized object and passed to the connection
                                    // deserializer, so the copy's LigacaoVisual also gets fresh
                                    // end objects.
                                    JObject lig = Serializador.SerializarLigacaoVisual(marcadorAux.Tag as LigacaoVisual); // Tratamento para que sejam somente duas instancias distintas
                                    var evA = Serializador.DesserializarEntidadeVisual(lig["EntidadeVisualA"] as JObject);
                                    var evB = Serializador.DesserializarEntidadeVisual(lig["EntidadeVisualB"] as JObject);
                                    var ligacaoDesserializada = Serializador.DesserializarLigacaoVisual(lig, evA, evB);
                                    marcador.Shape = new UCPin(MainWindow, marcador, null, ligacaoDesserializada, false);
                                    marcador.Tag = ligacaoDesserializada;
                                    nome = ligacaoDesserializada.Ligacao.NomeExibicao;
                                }
                                else
                                {
                                    // Plain markers get a UCMarcador tagged with the new layer,
                                    // and their label is built from truncated coordinates.
                                    marcador.Shape = new UCMarcador(MainWindow, marcador, camada);
                                    marcador.Tag = camada;
                                    // Each coordinate text is cut to seven characters: Lat
                                    // 12.3456789 gives "12.3456" and Lng -45.6789012 gives
                                    // "-45.678", so the label is "(12.3456; -45.678)". Shorter
                                    // text makes Substring throw, and the outer catch stops the
                                    // duplication part way.
                                    var lat = "(" + marcadorAux.Position.Lat.ToString().Substring(0, 7) + "; ";
                                    var lng = marcadorAux.Position.Lng.ToString().Substring(0, 7) + ")";
                                    nome = lat + lng;
                                }

                                camada.Marcadores.Add(marcador);

                                TreeViewItem tviMarcador = new TreeViewItem();
                                tviMarcador.Header = new UCPinTreeView(nome, "imagem", camada, marcador, MainWindow, true);
                                // Only Marcador layers let individual markers be toggled, so every
                                // other type hides the marker row's checkbox.
                                if (camada.TipoCamada != Lang.Label("Marcador"))
                                {
                                    ((UCPinTreeView)tviMarcador.Header).cbTreeview.Visibility = Visibility.Hidden;
                                }
                                tviMarcador.Tag = marcador;

                                // Route marker rows get a per-leg distance/time child and the main
                                // window's MouseMove handler.
                                if (camada.TipoCamada == Lang.Label("Caminho"))
                                {
                                    tviMarcador.Items.Add(new UCTreeViewCaminho(Lang.Label("Distancia"), Lang.Label("Tempo")));
                                    tviMarcador.MouseMove += MainWindow.TreeViewItemPinOnMouseMove;
                                }
                                tvi.Items.Add(tviMarcador);

                                MainWindow.mapView.Markers.Add(marcador);
                            }
                        }

                        MainWindow.tvCamadas.Items.Add(tvi);

                        MainWindow.lstCamadas.Add(camada);

                        // The route is drawn only after all copied markers are on the map and the
                        // layer is in lstCamadas.
                        if (camada.TipoCamada == Lang.Label("Caminho"))
                        {
                            MainWindow.CriarCaminho(camada);
                        }

                        MainWindow.MapaAlterado = true;
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Menu Item - Excluir
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Excluir_Click(object sender, RoutedEventArgs e)
        {
            // Removes the layer from lstCamadas, then finds its tree row by ID. It takes the
            // layer's map elements off the view according to type, removes the row and stops at
            // the first match.
            try
            {
                using (new WaitCursor(TipoCursor.Mapa))
                {
                    MenuItem item = (MenuItem)sender;
                    UCCamada ucGrdMAin = (UCCamada)item.Tag;
                    Camada camada = (ucGrdMAin.cbTreeview).Tag as Camada;
                    // Removal from the list happens before the search, so it happens even if no
                    // tree row matches.
                    MainWindow.lstCamadas.Remove(camada);

                    foreach (TreeViewItem tvi in (MainWindow.tvCamadas).Items)
                    {
                        if (tvi.Tag is Camada)
                        {
                            Camada cam = tvi.Tag as Camada;
                            if (camada.ID == cam.ID)
                            {
                                // A route layer removes its path, any polygon, its markers and its
                                // manoeuvre markers from the map.
                                if (camada.TipoCamada == Lang.Label("Caminho"))
                                {
                                    MainWindow.mapView.Markers.Remove(camada.Caminho);
                                    MainWindow.mapView.Markers.Remove(camada.Poligono);
                                    foreach (GMapMarker marcador in camada.Marcadores)
                                    {
                                        MainWindow.mapView.Markers.Remove(marcador);
                                    }
                                    foreach (GMapMarker marcador in camada.MarcadoresManobra)
                                    {
                                        MainWindow.mapView.Markers.Remove(marcador);
                                    }
                                }
                                else if (camada.TipoCamada == Lang.Label("Poligono"))
                                {
                                    // A polygon layer removes its polygon, any route shape and its
                                    // markers.
                                    MainWindow.mapView.Markers.Remove(camada.Poligono);
                                    if (camada.Caminho != null)
                                    {
                                        MainWindow.mapView.Markers.Remove(camada.Caminho);
                                    }
                                    foreach (GMapMarker marcador in camada.Marcadores)
                                    {
                                        MainWindow.mapView.Markers.Remove(marcador);
                                    }
                                }
                                else if (camada.TipoCamada == Lang.Label("Cidade"))
                                {
                                    // A city layer removes every city polygon, any route shape and
                                    // its markers.
                                    foreach (var poli in camada.PoligonosCidade)
                                    {
                                        MainWindow.mapView.Markers.Remove(poli);
                                    }
                                    if (camada.Caminho != null)
                                    {
                                        MainWindow.mapView.Markers.Remove(camada.Caminho);
                                    }
                                    foreach (GMapMarker marcador in camada.Marcadores)
                                    {
                                        MainWindow.mapView.Markers.Remove(marcador);
                                    }
                                }
                                else
                                {
                                    // The remaining type, Marcador, also removes and clears the
                                    // heat map when heated. Only this branch clears a marker list,
                                    // and it clears the list of CamadaRecebida, the layer this row
                                    // was built for.
                                    if (camada.Heated)
                                    {
                                        // Hide Mapa de Calor
                                        MainWindow.mapView.Markers.Remove(camada.HeatmapMarker);
                                        camada.HeatmapMarker.Clear();
                                    }

                                    foreach (GMapMarker marcador in camada.Marcadores)
                                    {
                                        MainWindow.mapView.Markers.Remove(marcador);
                                    }
                                    CamadaRecebida.Marcadores.Clear();
                                }
                                
                                // The row is removed from Items inside the foreach, and break
                                // follows at once, so the enumeration does not continue over the
                                // changed collection.
                                MainWindow.tvCamadas.Items.Remove(tvi);
                                
                                break;
                            }
                        }
                    }

                    MainWindow.MapaAlterado = true;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Altera o Tipo da Camada de Marcador, para Caminho ou Poligono, ou vice versa
        /// </summary>
        /// <param name="camada"></param>
        /// <param name="tipoCamadaAnterior"></param>
        private void AlterarTipoDaCamada(Camada camada, string tipoCamadaAnterior)
        {
            // Rebuilds the map and tree for a type change among Marcador, Caminho and Poligono,
            // then stores the matching icon on the row and the layer. A previous type other than
            // those listed skips its branch's shape work. Failures are swallowed.
            try
            {
                using (new WaitCursor(TipoCursor.Mapa))
                {
                    string icone = "";
                    if (camada.TipoCamada == Lang.Label("Marcador"))
                    {
                        icone = "Mapa_Camada_Marcador";
                        // The old polygon is only hidden, not removed from the map. The markers
                        // get pin shapes back through RecriarCamadaDeMarcador.
                        if (tipoCamadaAnterior == Lang.Label("Poligono"))
                        {
                            if (camada.Poligono != null)
                            {
                                if (camada.Poligono.Shape != null)
                                    camada.Poligono.Shape.Visibility = Visibility.Hidden;
                            }
                            RecriarCamadaDeMarcador(camada);
                        }
                        else if (tipoCamadaAnterior == Lang.Label("Caminho"))
                        {
                            // Manoeuvre markers are taken off the map and forgotten, while the
                            // route path is only hidden. The total row is removed before
                            // AtualizarTreeviewItemCamada so that child row i lines up with marker
                            // i.
                            foreach (var itemCaminhoManobra in camada.MarcadoresManobra)
                            {
                                MainWindow.mapView.Markers.Remove(itemCaminhoManobra);
                            }
                            camada.MarcadoresManobra.Clear();
                            if (camada.Caminho != null)
                            {
                                if (camada.Caminho.Shape != null)
                                    camada.Caminho.Shape.Visibility = Visibility.Hidden;
                            }
                            RemoverTviUCDistanciaETempoTotalDaCamada(camada);
                            RecriarCamadaDeMarcador(camada);
                        }
                        AtualizarTreeviewItemCamada(camada);
                    }
                    else if (camada.TipoCamada == Lang.Label("Caminho"))
                    {
                        icone = "Mapa_Camada_Caminho";
                        if (tipoCamadaAnterior == Lang.Label("Marcador"))
                        {
                            // Pins become plain UCMarcador shapes. The tree is rebuilt before the
                            // total row is inserted at index 0, because
                            // AtualizarTreeviewItemCamada pairs child rows with markers by index.
                            foreach (var marcador in camada.Marcadores)
                            {
                                marcador.Shape = new UCMarcador(MainWindow, marcador, camada);
                            }
                            AtualizarTreeviewItemCamada(camada);
                            InserirTviUCDistanciaETempoTotalNaCamadaDeCaminho(camada);
                            MainWindow.CriarCaminho(camada);
                        }
                        else if (tipoCamadaAnterior == Lang.Label("Poligono"))
                        {
                            // The polygon is hidden, the rows are rebuilt, and only then is the
                            // total row inserted and the route drawn from the existing markers.
                            if (camada.Poligono != null)
                            {
                                if (camada.Poligono.Shape != null)
                                    camada.Poligono.Shape.Visibility = Visibility.Hidden;
                            }
                            AtualizarTreeviewItemCamada(camada);
                            InserirTviUCDistanciaETempoTotalNaCamadaDeCaminho(camada);
                            MainWindow.CriarCaminho(camada);
                        }
                    }
                    else if (camada.TipoCamada == Lang.Label("Poligono"))
                    {
                        icone = "Mapa_Camada_Poligono";
                        if (tipoCamadaAnterior == Lang.Label("Marcador"))
                        {
                            // Pins become plain UCMarcador shapes and the polygon is drawn from
                            // the markers' positions.
                            foreach (var marcador in camada.Marcadores)
                            {
                                marcador.Shape = new UCMarcador(MainWindow, marcador, camada);
                            }
                            AtualizarTreeviewItemCamada(camada);
                            MainWindow.CriarPoligono(camada);
                        }
                        else if (tipoCamadaAnterior == Lang.Label("Caminho"))
                        {
                            // Leaving a route follows the same order as the Caminho to Marcador
                            // case: remove manoeuvres, hide the path, drop the total row, then
                            // rebuild the rows.
                            foreach (var itemCaminhoManobra in camada.MarcadoresManobra)
                            {
                                MainWindow.mapView.Markers.Remove(itemCaminhoManobra);
                            }
                            camada.MarcadoresManobra.Clear();
                            camada.Caminho.Shape.Visibility = Visibility.Hidden;
                            RemoverTviUCDistanciaETempoTotalDaCamada(camada);
                            AtualizarTreeviewItemCamada(camada);
                            MainWindow.CriarPoligono(camada);
                        }
                    }
                    // The icon goes to this row's image and is also saved as the layer's Imagem.
                    imgCamada.Source = IconeHelper.GetIconeResource(icone);
                    camada.Imagem = icone;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Recriar o shape para os PINs de Entidade e Ligação
        /// </summary>
        /// <param name="camada"></param>
        private void RecriarCamadaDeMarcador(Camada camada)
        {
            // Rebuilds each marker's Shape from its Tag: entity and connection pins get a UCPin,
            // anything else gets a UCMarcador bound to the layer. Connection pins also get the
            // LigacaoBranco resource as their inner image.
            foreach (var marcador in camada.Marcadores)
            {
                if (marcador.Tag is EntidadeVisual)
                {
                    marcador.Shape = new UCPin(MainWindow, marcador, (EntidadeVisual)marcador.Tag, null, false);
                }
                else if (marcador.Tag is LigacaoVisual)
                {
                    marcador.Shape = new UCPin(MainWindow, marcador, null, (LigacaoVisual)marcador.Tag, false);
                    ((UCPin)(marcador.Shape)).pinImageIn.Source = Application.Current.Resources["LigacaoBranco"] as System.Windows.Media.ImageSource;
                }
                else
                {
                    marcador.Shape = new UCMarcador(MainWindow, marcador, camada);
                }
            }
        }

        /// <summary>
        /// Atualiza o TreeviewItem da Camada, usado quando houve a mudança do Tipo de Camada, reconstruir todo o TreeviewItem
        /// </summary>
        /// <param name="camada"></param>
        private void AtualizarTreeviewItemCamada(Camada camada)
        {
            try
            {
                // Finds the layer's tree row by reference, rebuilds each child row's header from
                // the marker at the same index, then sets drop behaviour and child rows for the
                // new type.
                TreeViewItem camadaTvi = null;

                if (MainWindow.tvCamadas.Items.Count > 0)
                {
                    foreach (TreeViewItem tvi in MainWindow.tvCamadas.Items)
                    {
                        if (tvi.Tag is Camada && tvi.Tag == camada)
                        {
                            camadaTvi = tvi;
                            break;
                        }
                    }
                }

                if (camadaTvi != null)
                {
                    // Precondition: child rows and markers correspond one to one in order, with no
                    // total distance/time row present; callers insert or remove that row around
                    // this call for this reason.
                    for (int i = 0; i < camadaTvi.Items.Count; i++)
                    {
                        var marcador = camada.Marcadores[i];
                        // Each coordinate text is cut to seven characters and wrapped: 12.3456789
                        // and -45.6789012 give "(12.3456)(-45.678)".
                        string lat = "(" + marcador.Position.Lat.ToString().Substring(0, 7) + ")";
                        string lon = "(" + marcador.Position.Lng.ToString().Substring(0, 7) + ")";

                        var item = camadaTvi.Items[i] as TreeViewItem;
                        if (marcador.Tag is EntidadeVisual)
                        {
                            item.Header = new UCPinTreeView((marcador.Tag as EntidadeVisual).Entidade.NomeExibicao, "imagem", camada, marcador, MainWindow, true);
                        }
                        else if (marcador.Tag is LigacaoVisual)
                        {
                            item.Header = new UCPinTreeView((marcador.Tag as LigacaoVisual).Ligacao.NomeExibicao, "imagem", camada, marcador, MainWindow, true);
                        }
                        else
                        {
                            item.Header = new UCPinTreeView((lat + lon), "imagem", camada, marcador, MainWindow, true);
                        }
                        if (camada.TipoCamada != Lang.Label("Marcador"))
                        {
                            ((UCPinTreeView)item.Header).cbTreeview.Visibility = Visibility.Hidden;
                        }

                        // When leaving Caminho, the layer row stops accepting drops and each
                        // marker row loses its per-leg child.
                        if (camada.TipoCamada != Lang.Label("Caminho"))
                        {
                            camadaTvi.AllowDrop = false;
                            camadaTvi.Drop -= MainWindow.TvCamadaCaminho_Drop;
                            item.Items.Clear();
                        }
                        else
                        {
                            camadaTvi.AllowDrop = true;
                            // Unsubscribing first keeps a single Drop handler attached, even
                            // though this runs once per child row.
                            camadaTvi.Drop -= MainWindow.TvCamadaCaminho_Drop;
                            camadaTvi.Drop += MainWindow.TvCamadaCaminho_Drop;
                            item.Items.Add(new UCTreeViewCaminho(Lang.Label("Distancia"), Lang.Label("Tempo")));
                            item.MouseMove += MainWindow.TreeViewItemPinOnMouseMove;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Menu Item - Mapa de Calor
        /// Monta o mapa de calor de acordo com a quantidade de Marcadores inseridos nesta Camada
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MapaCalor_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the layer between heat map and markers. The menu header then names the view
            // the next click switches to. There is no try/catch, so failures reach the caller.
            using (new WaitCursor(TipoCursor.Mapa))
            {
                MenuItem item = (MenuItem)sender;
                UCCamada ucGrdMAin = (UCCamada)item.Tag;
                Camada camada = (ucGrdMAin.cbTreeview).Tag as Camada;

                // if there are no markers, there is no sense in adding a heat map
                if (camada.Marcadores.Count == 0)
                    return;

                // Se já criou o mapa de calor, então deve exibir os Markers, senão exibe o mapa de calor
                if (camada.Heated)
                {
                    // The heat marker is removed and the markers are re-added; HeatmapMarker keeps
                    // its reference.
                    InsereMarcadoresNoMapView(camada);
                    camada.Heated = false;
                    (sender as MenuItem).Header = Lang.Label("Mapa_Calor");
                }
                else
                {
                    CriarMapaCalor(camada);
                    // Heated is set after CriarMapaCalor, so UpdateHeatMap rebuilds this heat map
                    // on later zooms.
                    camada.Heated = true;
                    (sender as MenuItem).Header = Lang.Label("Marcadores");
                }
                MainWindow.MapaAlterado = true;
            }

        }

        /// <summary>
        /// Criação do Mapa de Calor
        /// </summary>
        /// <param name="camada"></param>
        public void CriarMapaCalor(Camada camada)
        {
            // Map dragging is turned off while the markers are swapped for the heat image, then
            // turned back on. The markers leave the map but stay in Marcadores, which this heat
            // map and any later redraw read.
            MainWindow.mapView.CanDragMap = false;

            foreach (var marker in camada.Marcadores)
            {
                MainWindow.mapView.Markers.Remove(marker);
            }

            GMapMarker heatmapMarker = CreateHeatmap(camada.Marcadores);
            // The marker is kept on the layer so that visibility toggling, zoom redraws and
            // deletion can find it.
            camada.HeatmapMarker = heatmapMarker;
            MainWindow.mapView.Markers.Add(heatmapMarker);

            UpdateLayout();
            MainWindow.mapView.CanDragMap = true;
        }

        /// <summary>
        /// Remove o mapa de Calor e Insere os marcadores
        /// </summary>
        /// <param name="camada"></param>
        private void InsereMarcadoresNoMapView(Camada camada)
        {
            // Reverses CriarMapaCalor: the heat marker goes out and the layer's markers come back
            // in list order.
            MainWindow.mapView.Markers.Remove(camada.HeatmapMarker);

            foreach (var marker in camada.Marcadores)
            {
                using (new WaitCursor(TipoCursor.Mapa))
                {
                    MainWindow.mapView.Markers.Add(marker);
                }
            }
        }

        private GMapMarker CreateHeatmap(List<GMapMarker> marcadores)
        {
            // Fills MapPointOffset and ItemSize from the current view the first time a heat map is
            // built.
            if (!_firstZoomChanged)
            {
                Map_OnMapZoomChanged();
                _firstZoomChanged = true;
            }

            // The canvas matches the map view's current pixel size, so the bitmap covers exactly
            // the visible area. Measuring and arranging by hand gives it a layout even though it
            // is never added to the visual tree.
            double width = MainWindow.mapView.ActualWidth;
            double height = MainWindow.mapView.ActualHeight;

            Size sz = new Size(width, height);
            Canvas internalCanvas = new Canvas();
            internalCanvas.Measure(sz);
            internalCanvas.Arrange(new Rect(sz));
            internalCanvas.Visibility = Visibility.Visible;

            foreach (var marcador in marcadores)
            {
                int itemSize;
                // Spot diameter by size class: Big is 64, Normal is 48, anything else is 24
                // pixels.
                switch (ItemSize)
                {
                    case MapItemSize.Big:
                        itemSize = 64;
                        break;
                    case MapItemSize.Normal:
                        itemSize = 48;
                        break;
                    default:
                        itemSize = 24;
                        break;
                }

                var point = new PointLatLng(marcador.Position.Lat, marcador.Position.Lng);
                GPoint localPoint = MainWindow.mapView.FromLatLngToLocal(point);
                Ellipse canvasElem = new Ellipse() { Fill = MapGradient.GetRadial(), Width = itemSize, Height = itemSize };

                // With Normal size (48), a marker at local (300, 200) and offset (0, 0), the
                // ellipse's top-left lands at (276, 176), centring it on the marker. Integer
                // halving is exact for these even sizes.
                int x = (int)(localPoint.X - MapPointOffset.X);
                int y = (int)(localPoint.Y - MapPointOffset.Y);

                Canvas.SetLeft(canvasElem, x - itemSize / 2);
                Canvas.SetTop(canvasElem, y - itemSize / 2);
                internalCanvas.Children.Add(canvasElem);
            }

            internalCanvas.UpdateLayout();

            // Rendering at 96 DPI makes one bitmap pixel match one device-independent unit of the
            // canvas.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)width, (int)height, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(internalCanvas);

            // The bitmap goes through PNG into a BitmapImage, the type ApplyHeatToAlpha takes.
            // OnLoad caching reads the whole stream during EndInit, so the stream can be disposed
            // right after.
            PngBitmapEncoder pngImage = new PngBitmapEncoder();
            pngImage.Frames.Add(BitmapFrame.Create(bmp));
            BitmapImage btmWPF = new BitmapImage();

            using (MemoryStream memStream = new MemoryStream())
            {
                pngImage.Save(memStream);
                memStream.Seek(0, SeekOrigin.Begin);

                btmWPF.BeginInit();
                btmWPF.CacheOption = BitmapCacheOption.OnLoad;
                btmWPF.StreamSource = memStream;

                btmWPF.EndInit();
            }

            BitmapImage heatedImage = MapUtils.ApplyHeatToAlpha(btmWPF, HeatTheme.BuildTheme());
            Image imageF = new Image() { Source = heatedImage };

            // The marker is anchored at the lat/lng of the view's top-left pixel, so the image
            // drawn from there covers the viewport it was rendered for. A zoom changes the pixel
            // scale, which is why UpdateHeatMap rebuilds it.
            var newP = MainWindow.mapView.FromLocalToLatLng(0, 0);
            var marker2 = new GMapMarker(new PointLatLng(newP.Lat, newP.Lng))
            {
                Shape = imageF
            };

            return marker2;
        }

        private void Map_OnMapZoomChanged()
        {
            try
            {
                // Converting local (0,0) to lat/lng and back gives the pixel position of that
                // corner, stored as MapPointOffset.
                PointLatLng localPoint = MainWindow.mapView.FromLocalToLatLng(0, 0);

                MapPointOffset = MainWindow.mapView.FromLatLngToLocal(localPoint);
                ItemSize = MapItemSizeHelper.GetScale(MainWindow);
                ScaleTransform scaleTransform = MarkersScale();

                // Only markers whose runtime type is exactly GMapMarker are considered. Of those,
                // only UCRealcarCaminho shapes receive the zoom-dependent scale.
                foreach (var marker in CamadaRecebida.Marcadores)
                {
                    if (marker.GetType().ToString() != "GMap.NET.WindowsPresentation.GMapMarker")
                        continue;
                    
                    if (marker.Shape as UCRealcarCaminho != null)
                        (marker.Shape as UCRealcarCaminho).Scale = scaleTransform;
                    else if ((marker.Shape as UCRealcarCaminho) != null)
                        (marker.Shape as UCRealcarCaminho).Scale = scaleTransform;
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged. Since this handler is subscribed first, a failure here stops
                // UpdateHeatMap from running for that zoom.
                throw;
            }
        }

        private ScaleTransform MarkersScale()
        {
            try
            {
                ScaleTransform scale = new ScaleTransform(1, 1);
                // The ground resolution is computed for the truncated current zoom. Larger values
                // mean a more zoomed-out view, so the markers are drawn smaller.
                double resolutionRatio = MainWindow.mapView.MapProvider.Projection.GetGroundResolution((int)MainWindow.mapView.Zoom, MainWindow.mapView.MapPoint.X);
                // 1500 falls between 1000 and 2000 and gives 0.7; 2500 gives 0.5. Values of 200 or
                // less keep the initial scale of 1, and that includes values of 100 or less, which
                // no branch matches.
                if (resolutionRatio > 2000)
                {
                    scale = new ScaleTransform(0.5, 0.5);
                }
                else if (resolutionRatio > 1000)
                {
                    scale = new ScaleTransform(0.7, 0.7);
                }
                else if (resolutionRatio > 500)
                {
                    scale = new ScaleTransform(0.8, 0.8);
                }
                else if (resolutionRatio > 200)
                {
                    scale = new ScaleTransform(0.9, 0.9);
                }
                else if (resolutionRatio > 100)
                {
                    scale = new ScaleTransform(1, 1);
                }

                return scale;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Ordena os Marcadores de Caminho
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrdenarCaminho_Click(object sender, RoutedEventArgs e)
        {
            // Reorders the route markers by a configured date/time attribute, then redraws the
            // route. Each marker becomes either a dated key or an undated entry; the keys are
            // sorted, and Marcadores is rebuilt as the sorted markers followed by the undated
            // ones.
            try
            {
                // Inicializa o objeto que será utilizado para criar a ordem dos Marcadores
                lstChaveValor.Clear();
                lstMarcadoresSemDados.Clear();

                // Em caso de erro no carregamento dos parametros de configuração da aplicação
                if (App.ConfiguracaoCaseboard.DataHoraMapa == null)
                {
                    // A missing configuration list and an empty one give the same message, and
                    // nothing is reordered.
                    CbMessageBox.Show(Lang.Message("Voce_nao_possui_uma_configuracao_de_Data/Hora_ativa"));
                    return;
                }

                // Se não houver nenhum objeto cadastrado, na configuração de dataHoraMapa retorna
                if (App.ConfiguracaoCaseboard.DataHoraMapa.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Voce_nao_possui_uma_configuracao_de_Data/Hora_ativa"));
                    return;
                }

                MenuItem item = (MenuItem)sender;
                UCCamada ucGrdMAin = (UCCamada)item.Tag;
                Camada camada = (ucGrdMAin.cbTreeview).Tag as Camada;

                // An empty layer leaves the route untouched.
                if (camada.Marcadores.Count == 0) return;

                foreach (var marcador in camada.Marcadores)
                {
                    string atributoBusca = "";
                    // definindo o tipo de objeto que será aceito na ordenação do caminho
                    // Entidade
                    if (marcador.Tag is EntidadeVisual)
                    {
                        // The configuration is matched by the entity model's name. A model without
                        // a configuration makes the marker undated.
                        Entidade ent = (marcador.Tag as EntidadeVisual).Entidade;

                        // Carrega o item de configuração para o objeto deste marcador
                        ConfiguracaoDataHoraMapa config = App.ConfiguracaoCaseboard.DataHoraMapa.FirstOrDefault(e => e.Nome == ent.EntidadeModelo.Nome);
                        if (config == null)
                        {
                            lstMarcadoresSemDados.Add(marcador);
                            continue;
                        }
                        List<AtributoModelo> atributos = EntidadeModeloHelper.GetAtributos(App.Modelo, ent.EntidadeModelo.Nome);

                        // Attribute choice: date-time if configured, else date, else time. With
                        // none set, atributoBusca stays empty and is searched as an empty display
                        // name.
                        if (!string.IsNullOrEmpty(config.AtributoDataHora))
                        {
                            atributoBusca = config.AtributoDataHora;
                        }
                        else if (!string.IsNullOrEmpty(config.AtributoData))
                        {
                            atributoBusca = config.AtributoData;
                        }
                        else if (!string.IsNullOrEmpty(config.AtributoHora))
                        {
                            atributoBusca = config.AtributoHora;
                        }

                        AtributoModelo atributo = atributos.FirstOrDefault(atr => atr.NomeExibicao == atributoBusca);
                        AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                        {
                            AplicarMascara = true,
                            RetornarComoString = false,
                            AtributoModelo = atributo
                        };

                        // The value is read with the mask applied, so its text follows
                        // atributo.Mascara, which DataDaChave uses to parse it back. A null value
                        // makes the marker undated.
                        string atributoValor = EntidadeHelper.GetValorAtributo(ent, parametros)?.ToString();

                        if (atributoValor == null)
                            lstMarcadoresSemDados.Add(marcador);
                        else
                            lstChaveValor.Add(Tuple.Create(atributoValor, marcador, atributo.Mascara), marcador);// Salva em um dicionário que utilizou como chave o Objeto: Atributo Configurado (object) e valor como Marcador, para ordenação

                    }
                    else if (marcador.Tag is LigacaoVisual)//Ligação
                    {
                        // Same steps as for entities, using the connection model's configuration,
                        // attributes and value helper.
                        Ligacao lig = (marcador.Tag as LigacaoVisual).Ligacao;

                        // Carrega o item de configuração para o objeto deste marcador
                        ConfiguracaoDataHoraMapa config = App.ConfiguracaoCaseboard.DataHoraMapa.FirstOrDefault(lig => lig.Nome == (marcador.Tag as LigacaoVisual).Ligacao.LigacaoModelo.Nome);
                        if (config == null)
                        {
                            lstMarcadoresSemDados.Add(marcador);
                            continue;
                        }
                        List<AtributoModelo> atributos = LigacaoModeloHelper.GetAtributos(App.Modelo, lig.LigacaoModelo.Nome);

                        if (!string.IsNullOrEmpty(config.AtributoDataHora))
                        {
                            atributoBusca = config.AtributoDataHora;
                        }
                        else if (!string.IsNullOrEmpty(config.AtributoData))
                        {
                            atributoBusca = config.AtributoData;
                        }
                        else if (!string.IsNullOrEmpty(config.AtributoHora))
                        {
                            atributoBusca = config.AtributoHora;
                        }

                        AtributoModelo atributo = atributos.FirstOrDefault(atr => atr.NomeExibicao == atributoBusca);
                        AtributoHelperGetParametros parametros = new AtributoHelperGetParametros()
                        {
                            AplicarMascara = true,
                            RetornarComoString = false,
                            AtributoModelo = atributo
                        };

                        string atributoValor = LigacaoHelper.GetValorAtributo(lig, parametros)?.ToString();

                        if (atributoValor == null)
                            lstMarcadoresSemDados.Add(marcador);
                        else
                            lstChaveValor.Add(Tuple.Create(atributoValor, marcador, atributo.Mascara), marcador);// Salva em um dicionário que utilizou como chave o Objeto: Atributo Configurado (object) e valor como Marcador, para ordenação
                    }
                    else
                    { // Caso o objeto tenha sido inserido de maneira incorreta, ele vai ser adicionado como o ultimo objeto do Caminho
                        lstMarcadoresSemDados.Add(marcador);
                    }
                }

                // Ordenando a representação lógica da camada
                var ordenadosLista = lstChaveValor
                    .OrderBy(m => DataDaChave((Tuple<string, GMapMarker, string>)m.Key))
                    .ThenBy(m => ((Tuple<string, GMapMarker, string>)m.Key).Item1)
                    .Select(m => m.Value);
                // Removendo todos os marcadores 
                camada.Marcadores.Clear();
                // The ordered query reads lstChaveValor, not Marcadores, and ToList materialises
                // it, so clearing Marcadores first loses nothing. Keys with equal parsed dates are
                // ordered by their value text.
                foreach (var hb in ordenadosLista.ToList())
                {
                    camada.Marcadores.Add(hb);
                }

                // Caso tenha existido algum objeto na lista de desordenados, ele será adicionado com ultima na lista ordenada.
                foreach (var hb in lstMarcadoresSemDados)
                {
                    camada.Marcadores.Add(hb);
                }

                // CriarCaminho redraws the route from the new marker order.
                MainWindow.CriarCaminho(camada);
                MainWindow.MapaAlterado = true;
            }
            catch (Exception)
            {
                // Unlike most handlers here, errors are rethrown to the caller.
                throw;
            }
        }

        /// <summary>
        /// The value was written with its attribute's mask in the current culture, so it is read
        /// back with that mask first (a day-first mask stays day-first whatever the culture);
        /// a value neither reading takes goes after the dated ones.
        /// </summary>
        private static DateTime DataDaChave(Tuple<string, GMapMarker, string> chave)
        {
            // The || binds tighter than ?:, so TryParse runs only when TryParseExact fails, and
            // data holds the result of whichever one succeeded.
            var cultura = System.Globalization.CultureInfo.CurrentCulture;
            return DateTime.TryParseExact(chave.Item1, chave.Item3, cultura, System.Globalization.DateTimeStyles.None, out DateTime data)
                || DateTime.TryParse(chave.Item1, cultura, System.Globalization.DateTimeStyles.None, out data) ? data : DateTime.MaxValue;
        }

        private void InserirTviUCDistanciaETempoTotalNaCamadaDeCaminho(Camada camada)
        {
            // Finds the layer's row by reference and inserts the total distance/time row at index
            // 0, where RemoverTviUCDistanciaETempoTotalDaCamada expects it. Precondition: the
            // layer has a row in tvCamadas; otherwise camadaTvi stays null and the insert throws.
            TreeViewItem camadaTvi = null;

            if (MainWindow.tvCamadas.Items.Count > 0)
            {
                foreach (TreeViewItem tvi in MainWindow.tvCamadas.Items)
                {
                    if (tvi.Tag is Camada && tvi.Tag == camada)
                    {
                        camadaTvi = tvi;
                        break;
                    }
                }
            }

            TreeViewItem tviDistTotal = new TreeViewItem();
            tviDistTotal.Header = new UCDistanciaTempoTotal(Lang.Label("Distancia_Total"), Lang.Label("Tempo_Total"));
            tviDistTotal.AllowDrop = false;

            camadaTvi.Items.Insert(0, tviDistTotal);
        }

        private void RemoverTviUCDistanciaETempoTotalDaCamada(Camada camada)
        {
            // Looks up the layer's row by reference in the same way as the insert helper, with the
            // same precondition that the row exists.
            TreeViewItem camadaTvi = null;

            if (MainWindow.tvCamadas.Items.Count > 0)
            {
                foreach (TreeViewItem tvi in MainWindow.tvCamadas.Items)
                {
                    if (tvi.Tag is Camada && tvi.Tag == camada)
                    {
                        camadaTvi = tvi;
                        break;
                    }
                }
            }

            // Removes whatever sits at index 0, relying on the total row having been inserted
            // there first, before the marker rows.
            camadaTvi.Items.RemoveAt(0);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Each time a layer row loads, the main window's shared progress bar is reset to
            // determinate at zero with the processing label.
            MainWindow.ucProgressBar.tbLabel.Text = Lang.Label("Processando_TP");
            MainWindow.ucProgressBar.progressBar.IsIndeterminate = false;
            MainWindow.ucProgressBar.progressBar.Progress = 0;
        }
    }
}
