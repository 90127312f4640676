/*
 * Provides two draggable GMap.NET marker controls for the map window: UCMarcador for the vertices
 * of a layer (Camada) and UCMarcadorManobra for the intermediate markers on a path. Both follow
 * the same mouse sequence: left-button down captures the mouse and records the grab offset, each
 * move converts the cursor to a latitude/longitude for the marker, and left-button up releases
 * capture. A vertex redraws its layer's polygon while it moves, redraws its path on release, and
 * rewrites its coordinate label in the layers tree. When an intermediate marker is released, it
 * becomes a regular vertex inserted after the preceding vertex of its layer. Both classes share
 * MapaMain's mapView, tvCamadas, pontosShape and the MapaAlterado flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using System.Windows.Controls;
using System.Linq;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCMarcador : UserControl
    {
        /// <summary>
        /// The marker whose Shape is this control; when no layer is passed in, its Tag must hold
        /// the owning Camada.
        /// </summary>
        private GMapMarker Marcador;
        /// <summary>
        /// Supplies mapView, tvCamadas and the CriarPoligono/CriarCaminho redraw calls used by
        /// every handler.
        /// </summary>
        private MapaMain MainWindow;
        /// <summary>
        /// Stays null when the constructor gets null, and the handlers then read the layer from
        /// Marcador.Tag instead.
        /// </summary>
        Camada camadaRecebida;
        // Position of the mouse when it is captured.
        System.Windows.Point mousePosition;

        public UCMarcador(MapaMain window, GMapMarker marker, Camada camada)
        {
            InitializeComponent();

            MainWindow = window;
            Marcador = marker;
            // CriaPinNaTreeView passes null here when it promotes an intermediate marker, so such
            // vertices always take the Marcador.Tag branch.
            if (camada != null)
            {
                camadaRecebida = camada;
            }

            MouseEnter += UCMarcador_MouseEnter;
            MouseLeave += UCMarcador_MouseLeave;
            MouseMove += UCMarcador_MouseMove;
            MouseLeftButtonUp += UCMarcador_MouseLeftButtonUp;
            MouseLeftButtonDown += UCMarcador_MouseLeftButtonDown;
            MouseRightButtonUp += UCMarcador_RightMouseUp;
        }

        private void UCMarcador_RightMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // If the resource is not a ContextMenu, the as-cast yields null and the exception
                // from the next line is caught, so no menu opens.
                ContextMenu cm = this.grdMarcador.FindResource("ItemContextMenuMarcador") as ContextMenu;
                cm.PlacementTarget = sender as UCMarcador;
                cm.IsOpen = true;
            }
            catch (Exception)
            {
            }
        }
        #region Eventos do Mouse

        private void UCMarcador_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Acts only between MouseLeftButtonDown, which takes capture, and
                // MouseLeftButtonUp, which releases it.
                if (e.LeftButton != MouseButtonState.Pressed || !this.IsMouseCaptured)
                    return;

                // While the map shows the Hand cursor the marker is not moved.
                if (MainWindow.mapView.Cursor == System.Windows.Input.Cursors.Hand)
                {
                    return;                    
                }

                double DeltaX = Marcador.LocalPositionX;
                double DeltaY = Marcador.LocalPositionY;
                // pn is in map coordinates; subtracting the grab offset recorded on button down
                // keeps the grabbed point under the cursor. For example, a grab at (5, 8) inside
                // the shape with the cursor at (205, 308) on the map asks for local point (200,
                // 300); the int casts truncate fractions.
                System.Windows.Point pn = e.GetPosition(MainWindow.mapView);
                Marcador.Position = MainWindow.mapView.FromLocalToLatLng((int)(pn.X - mousePosition.X),
                    (int)(pn.Y - mousePosition.Y));
                // Stops the map from panning under the cursor while the marker is dragged.
                MainWindow.mapView.CanDragMap = false;
                InvalidateVisual();//serve para atualizar o desenho no tela qunado usar polygons, paths

                // The polygon is rebuilt on every move so it follows the vertex live, while a path
                // is only rebuilt on release.
                if(camadaRecebida != null)
                {
                    if (camadaRecebida.TipoCamada == Lang.Label("Poligono"))
                    {
                        MainWindow.CriarPoligono(camadaRecebida);
                    }

                    AtualizaPosicaoDoMarcadorNaTreeview();
                }
                else
                {
                    // A Tag that is not a Camada makes this cast throw, and the catch ends the
                    // move after the position has already changed.
                    if (((Camada)Marcador.Tag).TipoCamada == Lang.Label("Poligono"))
                    {
                        MainWindow.CriarPoligono(Marcador.Tag as Camada);
                    }

                    AtualizaPosicaoDoMarcadorNaTreeview();
                }
                               
                // Marks the map as modified.
                MainWindow.MapaAlterado = true;
            }
            catch { }
        }

        private void UCMarcador_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!this.IsMouseCaptured)
                {
                    // The offset is taken relative to Marcador.Shape, which is this control.
                    mousePosition = Mouse.GetPosition(Marcador.Shape);
                    Mouse.Capture(this);
                }
            }
            catch { }
        }

        private void UCMarcador_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.IsMouseCaptured)
                {
                    Mouse.Capture(null);
                }

                if (camadaRecebida != null)
                {
                    // A path needs at least two vertices, so a single remaining vertex leaves the
                    // path untouched.
                    if (camadaRecebida.TipoCamada == Lang.Label("Caminho") && camadaRecebida.Marcadores.Count > 1)
                    {
                        MainWindow.CriarCaminho(camadaRecebida);
                    }

                    AtualizaPosicaoDoMarcadorNaTreeview();
                }
                else
                {
                    if (((Camada)Marcador.Tag).TipoCamada == Lang.Label("Caminho") && ((Camada)Marcador.Tag).Marcadores.Count > 1)
                    {
                        MainWindow.CriarCaminho(Marcador.Tag as Camada);
                    }

                    AtualizaPosicaoDoMarcadorNaTreeview();
                }
            }
            catch { }          
        }

        private void UCMarcador_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Undoes the +10000 from MouseEnter, so a matched enter/leave pair leaves ZIndex
                // unchanged.
                Marcador.ZIndex -= 10000;
                this.Cursor = System.Windows.Input.Cursors.Arrow;                
            }
            catch { }
        }

        private void UCMarcador_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Lifts the hovered marker above the others while the cursor is over it.
                Marcador.ZIndex += 10000;
                this.Cursor = System.Windows.Input.Cursors.Hand;                
            }
            catch { }
        }

        #endregion

        private void MarcadorExcluir_Click(object sender, RoutedEventArgs e)
        {            
            try
            {
                if (sender is MenuItem)
                {

                    if (sender is MenuItem mi)
                    {
                        // The marker comes from the menu item's DataContext, not from the Marcador
                        // field, so deletion works on whichever marker the menu was bound to.
                        GMapMarker marcadorSelecionado = mi.DataContext as GMapMarker;

                        if (marcadorSelecionado != null)
                        {

                            if (marcadorSelecionado.Tag is Camada)
                            {
                                Camada camada = marcadorSelecionado.Tag as Camada;
                                // Removes the marker from its layer's list first, so the redraw
                                // below sees the reduced count.
                                camada.Marcadores.Remove(marcadorSelecionado);
                                MainWindow.mapView.Markers.Remove(marcadorSelecionado);

                                if (MainWindow.tvCamadas.Items.Count > 0)
                                {
                                    // The parent node is matched by reference equality between its
                                    // Tag and the layer.
                                    var itemPai = MainWindow.tvCamadas.Items
                                                  .Cast<TreeViewItem>()
                                                  .Where(item => item.Tag == camada)
                                                  .FirstOrDefault();

                                    if (itemPai != null)
                                    {
                                        // Procurando o item filho pelo Tag = marcador
                                        var itemFilho = itemPai.Items
                                                     .Cast<TreeViewItem>()
                                                     .Where(item => item.Tag?.GetHashCode() == marcadorSelecionado.GetHashCode())
                                                     .FirstOrDefault();

                                        if (itemFilho != null)
                                        {
                                            itemPai.Items.Remove(itemFilho);
                                        }


                                        // Redraws the path or polygon of the layer from its
                                        // remaining vertices.
                                        if (camada.TipoCamada == Lang.Label("Caminho"))
                                        {
                                            AtualizarCaminho(camada);
                                        }
                                        else if (camada.TipoCamada == Lang.Label("Poligono"))
                                        {
                                            AtualizarPoligono(camada);
                                        }
                                        // Returns early, so MapaAlterado is set here as well.
                                        MainWindow.MapaAlterado = true;
                                        return;
                                    }
                                }
                            }
                        }
                    }                    
                }
                // Reached when the layer has no node in the tree, or the sender or tag is not of
                // the expected type; the marker may already have been removed from the layer and
                // map.
                MainWindow.MapaAlterado = true;
            }
            catch { }
        }

        /// <summary>
        /// Two or more vertices rebuild the polygon; exactly one removes it from the map but keeps
        /// the object on the layer; zero removes it and clears Camada.Poligono.
        /// </summary>
        void AtualizarPoligono(Camada camada)
        {
            if (camada.Marcadores.Count > 1)
            {
                MainWindow.CriarPoligono(camada);
            }
            else if (camada.Marcadores.Count == 1)
            {
                MainWindow.mapView.Markers.Remove(camada.Poligono);
            }

            if (camada.Marcadores.Count == 0)
            {
                MainWindow.mapView.Markers.Remove(camada.Poligono);
                camada.Poligono = null;
            }
        }

        /// <summary>
        /// Two or more vertices rebuild the path; exactly one removes the path and its intermediate
        /// markers from the map; zero changes nothing.
        /// </summary>
        void AtualizarCaminho(Camada camada)
        {
            if (camada.Marcadores.Count > 1)
            {
                MainWindow.CriarCaminho(camada);
            }
            else if (camada.Marcadores.Count == 1)
            {
                MainWindow.mapView.Markers.Remove(camada.Caminho);

                foreach (GMapMarker marker in camada.MarcadoresManobra)
                {
                    MainWindow.mapView.Markers.Remove(marker);
                }
            }
        }

        /// <summary>
        /// Finds the tree node whose Tag is this marker's layer, then the child whose UCPinTreeView
        /// checkbox Tag is this marker, and writes "(lat; lng)" from the first seven characters of
        /// each value's ToString. For example, -23.550520 and -46.633308 give "(-23.550; -46.633)";
        /// the digits shown depend on the current culture's number format.
        /// </summary>
        void AtualizaPosicaoDoMarcadorNaTreeview()
        {
            foreach (TreeViewItem item in MainWindow.tvCamadas.Items)
            {
                if (item.Tag == (Camada)Marcador.Tag)
                {
                    foreach (TreeViewItem itemFilho in item.Items)
                    {
                        if (itemFilho.Header is UCPinTreeView && ((UCPinTreeView)itemFilho.Header).cbTreeview.Tag == Marcador)
                        {
                            string Sinal1, Sinal2;
                            Sinal1 = "(";

                            Sinal1 = Sinal1 + this.Marcador.Position.Lat.ToString().Substring(0, 7) + "; ";
                            Sinal2 = this.Marcador.Position.Lng.ToString().Substring(0, 7) + ")";
                            ((UCPinTreeView)itemFilho.Header).txtTreeviewLabel.Text = Sinal1 + Sinal2;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same label update, but it matches the node against the given layer and casts every child
        /// header to UCPinTreeView without a type check.
        /// </summary>
        void AtualizaPosicaoDoMarcadorNaTreeview(Camada camadaRecebida)
        {
            foreach (TreeViewItem item in MainWindow.tvCamadas.Items)
            {
                if (item.Tag == camadaRecebida)
                {
                    foreach (TreeViewItem itemFilho in item.Items)
                    {
                        if (((UCPinTreeView)itemFilho.Header).cbTreeview.Tag == Marcador)
                        {
                            string Sinal1, Sinal2;
                            Sinal1 = "(";

                            Sinal1 = Sinal1 + this.Marcador.Position.Lat.ToString().Substring(0, 7) + "; ";
                            Sinal2 = this.Marcador.Position.Lng.ToString().Substring(0, 7) + ")";
                            ((UCPinTreeView)itemFilho.Header).txtTreeviewLabel.Text = Sinal1 + Sinal2;
                        }
                    }
                }
            }
        }

        private void MarcadorPropriedades_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is MenuItem)
                {
                    if (sender is MenuItem mi)
                    {
                        // Opens the properties window as a modal dialog owned by the map window,
                        // for the marker bound to the menu item.
                        Window janela = new Propriedades(mi.DataContext as GMapMarker);
                        janela.Owner = MainWindow;

                        janela.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {

                // Unlike the other handlers, this one rethrows.
                throw;
            }
        }
    }

    public partial class UCMarcadorManobra : UserControl
    {
        private GMapMarker Marcador;
        private MapaMain MainWindow;
        /// <summary>
        /// The marker's position when the cursor entered it, which is the position before any drag;
        /// RetornaPosicaoTvItemAnterior looks it up in pontosShape.
        /// </summary>
        PointLatLng posicao;

        // Position of the mouse when it is captured.
        System.Windows.Point mousePosition;

        public UCMarcadorManobra(MapaMain window, GMapMarker marker)
        {
            InitializeComponent();

            MainWindow = window;
            Marcador = marker;

            MouseEnter += UCMarcador_MouseEnter;
            MouseLeave += UCMarcador_MouseLeave;
            MouseMove += UCMarcador_MouseMove;
            MouseLeftButtonUp += UCMarcador_MouseLeftButtonUp;
            MouseLeftButtonDown += UCMarcador_MouseLeftButtonDown;
            MouseRightButtonUp += UCMarcador_RightMouseUp;
        }
        private void UCMarcador_RightMouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        #region Eventos do Mouse

        /// <summary>
        /// Same drag as UCMarcador, but without redrawing any layer shape or tree label.
        /// </summary>
        private void UCMarcador_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton != MouseButtonState.Pressed || !this.IsMouseCaptured)
                    return;

                double DeltaX = Marcador.LocalPositionX;
                double DeltaY = Marcador.LocalPositionY;
                System.Windows.Point pn = e.GetPosition(MainWindow.mapView);
                Marcador.Position = MainWindow.mapView.FromLocalToLatLng((int)(pn.X - mousePosition.X),
                    (int)(pn.Y - mousePosition.Y));
                MainWindow.mapView.CanDragMap = false;
                InvalidateVisual();//serve para atualizar o desenho no tela qunado usar polygons, paths
                MainWindow.MapaAlterado = true;
            }
            catch { }
        }

        private void UCMarcador_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsMouseCaptured)
            {
                mousePosition = Mouse.GetPosition(Marcador.Shape);
                Mouse.Capture(this);
            }
        }

        /// <summary>
        /// On release the map may pan again, and the dragged intermediate marker becomes a regular
        /// vertex placed after the vertex that precedes it on the path.
        /// </summary>
        private void UCMarcador_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.IsMouseCaptured)
                {
                    Mouse.Capture(null);
                    MainWindow.mapView.CanDragMap = true;
                    CriaPinNaTreeView(RetornaPosicaoTvItemAnterior());

                }
            }
            catch { }
        }

        private void UCMarcador_MouseLeave(object sender, MouseEventArgs e)
        {
            // Runs without try/catch, unlike MouseEnter.
            Marcador.ZIndex -= 10000;
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void UCMarcador_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Marcador.ZIndex += 10000;
                this.Cursor = System.Windows.Input.Cursors.Hand;       
                // Records the position at hover time, before the drag begins, so the insertion
                // point can be found from the point's old place on the path.
                posicao = Marcador.Position;
            }
            catch { }
        }

        #endregion

        private void MarcadorExcluir_Click(object sender, RoutedEventArgs e)
        {
            try 
            {
              // Searches every layer node for a child whose Tag has the same hash code as this
              // marker; break leaves only the inner loop, so the remaining layers are still
              // searched.
              var TreeView = MainWindow.tvCamadas;
              if (TreeView.Items.Count > 0)
              {
                    foreach (var itemPai in TreeView.Items)
                    {
                        var itemPaiPai = itemPai as TreeViewItem;
                      
                        if(itemPaiPai.Tag is Camada)
                        {
                            foreach (TreeViewItem itemFilho in itemPaiPai.Items)
                            {
                                if (itemFilho.Tag.GetHashCode() == Marcador.GetHashCode())
                                {
                                    itemPaiPai.Items.Remove(itemFilho);
                                    MainWindow.mapView.Markers.Remove(Marcador);
                                    break;
                                }
                            }
                        }                                                
                    }
                }
                MainWindow.MapaAlterado = true;
            }
            catch { }
        }

        /// <summary>
        /// Moves this marker from the layer's intermediate markers into its vertex list at
        /// posicaoTvItemFilho + 1, and adds a matching tree node at the same index. For example, 2
        /// inserts at index 3, between vertex 2 and the former vertex 3.
        /// </summary>
        void CriaPinNaTreeView(int posicaoTvItemFilho)
        {           
            try
            {               
                TreeViewItem tvItemPai = null;
                foreach (TreeViewItem tvItem in MainWindow.tvCamadas.Items)
                {
                    // Layers are matched by ID rather than by reference.
                    if (tvItem.Tag is Camada && ((Camada)tvItem.Tag).ID == ((Camada)Marcador.Tag).ID)
                    {
                        tvItemPai = tvItem;
                        break;
                    }
                }


                if (tvItemPai != null)
                {
                    TreeViewItem novoItem = new TreeViewItem();
                    ((Camada)Marcador.Tag).MarcadoresManobra.Remove(Marcador);
                    // The marker is taken off the map before its Shape is replaced and is added
                    // back at the end, after the path is rebuilt.
                    MainWindow.mapView.Markers.Remove(Marcador);
                    // Passing a null layer makes the new vertex control read its layer from
                    // Marcador.Tag.
                    Marcador.Shape = new UCMarcador(MainWindow, Marcador, null);
                    string Sinal1, Sinal2;
                    Sinal1 = "(";

                    Sinal1 = Sinal1 + Marcador.Position.Lat.ToString().Substring(0, 7) + "; ";
                    Sinal2 = Marcador.Position.Lng.ToString().Substring(0, 7) + ")";

                    novoItem.Header = new UCPinTreeView(Sinal1 + Sinal2, "imagem", Marcador.Tag as Camada, Marcador, MainWindow, true);
                    ((UCPinTreeView)novoItem.Header).cbTreeview.Visibility = Visibility.Hidden;
                    novoItem.Items.Add(new UCTreeViewCaminho(Lang.Label("Novo"), Lang.Label("Novo")));
                    novoItem.MouseMove += MainWindow.TreeViewItemPinOnMouseMove;                    
                    novoItem.Tag = Marcador;

                    // Tree children and Camada.Marcadores are both inserted at the same index,
                    // which keeps their order matched only if they already matched.
                    tvItemPai.Items.Insert(posicaoTvItemFilho + 1, novoItem);
                    
                    ((Camada)Marcador.Tag).Marcadores.Insert(posicaoTvItemFilho + 1, Marcador);
                    // Rebuilds the path with the new vertex so the route passes through it.
                    MainWindow.CriarCaminho((Camada)Marcador.Tag);
                    MainWindow.mapView.Markers.Add(Marcador);
                }                
            }
            catch { }
        }

        /// <summary>
        /// Sets j to the last index in pontosShape that equals posicao, or 0 if there is none. It
        /// then scans every vertex and keeps the list index of the last one, in Marcadores order,
        /// whose position appears in pontosShape before j; with no match it returns 0. For example,
        /// with pontosShape [A, m1, m2, B, C], vertices A, B, C and posicao = m2, j is 2, only A
        /// qualifies, and the method returns 0, so the new vertex goes between A and B.
        /// </summary>
        int RetornaPosicaoTvItemAnterior()
        {
            int i = 0;
            int j = 0;
            Camada camada = (Camada)Marcador.Tag;
            List<PointLatLng> list = MainWindow.pontosShape;
            for (int k = 0; k <= list.Count - 1; k++)
            {
                if (list[k] == posicao)
                {
                    j = k;
                }
            }
            foreach (GMapMarker marca in camada.Marcadores)
            {
                for (int k = 0; k <= list.Count - 1; k++)
                {
                    if (list[k] == marca.Position && k < j)
                    {
                        i = camada.Marcadores.IndexOf(marca);
                        break;
                    }
                }
            }
            return i;
        }
    }
}
