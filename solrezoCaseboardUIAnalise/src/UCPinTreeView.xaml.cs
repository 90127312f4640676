/*
 * Shows one map marker as a row in the layer tree, with a label and icon, and a checkbox whose Tag
 * holds the marker so that checking it shows or hides the marker's shape. Double-clicking an
 * entity marker opens the entity editor. When the dialog is accepted, it redraws the pin's label
 * image, resolves coordinates from the entity's address or its latitude/longitude attributes,
 * writes the final position back into the entity's attributes and marks the map as changed. The
 * row's context menu can delete the marker, which removes it from its layer and the map and
 * redraws the layer's path or polygon, or it can focus the map on the marker. The control works on
 * state shared with the main window: its map view, its layer tree and its focused marker.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCPinTreeView.xam
    /// </summary>
    public partial class UCPinTreeView : UserControl
    {
        /// <summary>
        /// Main map window whose map view, layer tree and helper methods this row acts on. It is
        /// set once in the constructor.
        /// </summary>
        private readonly MapaMain MainWindow;
        /// <summary>
        /// Entity taken from the marker's Tag. It is null when the Tag is not an EntidadeVisual,
        /// and the address and coordinate methods below do nothing while it is null.
        /// </summary>
        public EntidadeVisual EntidadeVisual;

        /// <summary>
        /// Marker this row controls. The same object is also stored in the checkbox Tag.
        /// </summary>
        public GMapMarker Marcador;

        public UCPinTreeView(string nome, string icone, Camada camadaPai, GMapMarker marker, MapaMain window, bool entidade = true)
        {
            InitializeComponent();
            EntidadeVisual = marker.Tag as EntidadeVisual;

            Marcador = marker;
            MainWindow = window;

            txtTreeviewLabel.Text = nome;
            // When entidade is true, the icon name is resolved through IconeHelper. Otherwise it
            // is treated as an application resource key holding an ImageSource.
            imgCamada.Source = entidade ? IconeHelper.GetIcone(icone) : Application.Current.Resources[icone] as ImageSource;
            // The checkbox handlers and the delete and focus commands read the marker back from
            // this Tag.
            cbTreeview.Tag = marker;

            this.MouseLeftButtonUp += UCPin_MouseLeftButtonUp;
            this.MouseLeftButtonDown += UCPin_MouseLeftButtonDown;
            this.MouseDoubleClick += UCPin_MouseDoubleClick;
            this.MouseRightButtonUp += UCPin_RightMouseUp;
        }

        private void UCPin_RightMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The context menu is a resource of grdMain. Placing it on this row lets its commands
            // act on this row's marker.
            ContextMenu contextMenu = grdMain.FindResource("ItemContextMenu") as ContextMenu;
            contextMenu.PlacementTarget = (sender as UCPinTreeView);
            contextMenu.IsOpen = true;
        }

        private void UCPin_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only markers that carry an EntidadeVisual can be edited. A double-click on any
                // other marker does nothing.
                if (Marcador.Tag != null && Marcador.Tag is EntidadeVisual)
                {
                    Window entidadeEditar = new EntidadeEditar(Marcador.Tag as EntidadeVisual);
                    entidadeEditar.Owner = MainWindow;
                    entidadeEditar.ShowDialog();
                    // If the editor is cancelled, the marker and entity are left as they are. The
                    // handler only releases mouse capture and marks the event handled.
                    if (entidadeEditar.DialogResult == false)
                    {
                        Mouse.Capture(null);
                        e.Handled = true;
                        return;
                    }
                    // Rebuilds the entity's visuals so the formatted label text reflects the
                    // edited values before it is measured and drawn below.
                    this.EntidadeVisual.IniciarVisual();
                    (Marcador.Shape as UCPin).imgEtiqueta.Height = this.EntidadeVisual.EtiquetaVisual.TextoFormatado.Height;
                    (Marcador.Shape as UCPin).imgEtiqueta.Width = this.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width;
                    // Centres the label vertically in the pin. For example, a pin grid 40 high and
                    // text 16 high give y = (40 - 16) / 2 = 12.
                    var posicao = new Point(0, ((Marcador.Shape as UCPin).grdPin.Height - this.EntidadeVisual.EtiquetaVisual.TextoFormatado.Height) / 2);

                    DrawingGroup grupoTexto = new DrawingGroup();

                    // The text is drawn into a DrawingGroup and wrapped in a DrawingImage, so the
                    // pin's Image element can show it at the size just set.
                    using (DrawingContext dc = grupoTexto.Open())
                    {
                        dc.DrawText(this.EntidadeVisual.EtiquetaVisual.TextoFormatado, posicao);
                        var imageSource = new DrawingImage(grupoTexto);
                        (Marcador.Shape as UCPin).imgEtiqueta.Source = imageSource;
                    }
                    // Order matters here. The address lookup may first write geocoded coordinates
                    // into the attributes. The next call moves the marker to the attribute values.
                    // The last call writes the marker position back into the entity.
                    ValidarEntidadeEndereco();
                    ValidarCamposLatLngDaEntidade();
                    AtualizarLatLngDaEntidade();
                    // A new tooltip is built so the pin's popup shows the edited entity.
                    UCToolTipEntidade toolTip = new UCToolTipEntidade(EntidadeVisual);
                    (Marcador.Shape as UCPin).PopupPin.Child = toolTip;
                    Mouse.Capture(null);
                    (Marcador.Shape as UCPin).PopupPin.IsOpen = false;
                    Cursor = Cursors.Arrow;
                    MainWindow.MapaAlterado = true;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private void UCPin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void UCPin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void cbChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            // A checkbox without a marker in its Tag is ignored when checked.
            if (checkBox.Tag != null)
            {
                (checkBox.Tag as GMapMarker).Shape.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hidden makes the shape invisible while keeping its layout slot, rather than collapsing
        /// it.
        /// </summary>
        private void cbUnchecked(object sender, RoutedEventArgs e)
        {
            ((sender as CheckBox).Tag as GMapMarker).Shape.Visibility = Visibility.Hidden;
        }

        private void Excluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GMapMarker marker = cbTreeview.Tag as GMapMarker;

                if (MainWindow.tvCamadas.Items.Count > 0)
                {
                    // The top-level tree items are copied into a list first. Items whose Tag is a
                    // Camada are the layers searched for this marker.
                    List<TreeViewItem> tvCategoriasParaExcluir = MainWindow.tvCamadas.Items.OfType<TreeViewItem>().ToList();
                    foreach (TreeViewItem tvCategoria in tvCategoriasParaExcluir)
                    {
                        if (tvCategoria.Tag is Camada)
                        {
                            foreach (object snItem in tvCategoria.Items)
                            {
                                GMapMarker setMarker = (snItem as TreeViewItem).Tag as GMapMarker;
                                if (setMarker != null && setMarker.GetHashCode() == marker.GetHashCode())
                                {
                                    // The break right after this removal, from the very collection
                                    // being enumerated, ends that layer's loop before the
                                    // enumerator advances again.
                                    tvCategoria.Items.Remove(snItem);
                                    MainWindow.mapView.Markers.Remove(marker);
                                    (tvCategoria.Tag as Camada).Marcadores.Remove(marker);
                                    // Every manoeuvre marker of the layer is taken off the map,
                                    // not only those tied to the deleted marker.
                                    foreach (GMapMarker setMarcadorManobra in (tvCategoria.Tag as Camada).MarcadoresManobra)
                                    {
                                        MainWindow.mapView.Markers.Remove(setMarcadorManobra);
                                    }
                                    // Path and polygon layers are recognised by their localized
                                    // type label. Their connecting shape is then redrawn from the
                                    // markers that remain.
                                    if ((tvCategoria.Tag as Camada).TipoCamada == Lang.Label("Caminho"))
                                    {
                                        AtualizarCaminho((tvCategoria.Tag as Camada));
                                    }
                                    if ((tvCategoria.Tag as Camada).TipoCamada == Lang.Label("Poligono"))
                                    {
                                        AtualizarPoligono((tvCategoria.Tag as Camada));
                                    }

                                    break;
                                }
                            }
                        }
                    }

                }

                // The map is flagged as changed even when no matching tree item was found.
                MainWindow.MapaAlterado = true;
            }
            catch (Exception ex)
            {
            }
        }

        private void Focar_Click(object sender, RoutedEventArgs e)
        {
            GMapMarker marker = cbTreeview.Tag as GMapMarker;
            // Centres the map on the marker at a fixed zoom level of 18.
            MainWindow.mapView.Position = marker.Position;
            MainWindow.mapView.Zoom = 18.00;
            GMapMarker m = cbTreeview.Tag as GMapMarker;
            // Only UCMarcador shapes get the focus highlight. The previously focused marker's
            // ellipse returns to a gray outline of 1, this one gets a red outline of 1.5, and the
            // main window remembers it as focused.
            if (m.Shape is UCMarcador)
            {
                if (MainWindow.MarcadorFocado != null)
                {
                    ((MainWindow.MarcadorFocado.Shape as UCMarcador)).elipse.Stroke = Brushes.Gray;
                    ((MainWindow.MarcadorFocado.Shape as UCMarcador)).elipse.StrokeThickness = 1;
                }
                (m.Shape as UCMarcador).elipse.Stroke = Brushes.Red;
                (m.Shape as UCMarcador).elipse.StrokeThickness = 1.5;
                MainWindow.MarcadorFocado = m;
            }
        }

        /// <summary>
        /// Keeps the layer's polygon in step with its marker count. Two or more markers rebuild it,
        /// one marker removes it from the map but keeps the reference, and zero markers also clear
        /// Camada.Poligono. For example, deleting one of three markers leaves two, so CriarPoligono
        /// runs.
        /// </summary>
        private void AtualizarPoligono(Camada camada)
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
        /// With two or more markers, the path is rebuilt. With exactly one, the path is removed
        /// from the map and the layer's tree entries go back to their plain labels. With none,
        /// nothing is changed here.
        /// </summary>
        private void AtualizarCaminho(Camada camada)
        {
            if (camada.Marcadores.Count > 1)
            {
                MainWindow.CriarCaminho(camada);
            }
            else if (camada.Marcadores.Count == 1)
            {
                MainWindow.mapView.Markers.Remove(camada.Caminho);
                foreach (TreeViewItem item in MainWindow.tvCamadas.Items)
                {
                    // The layer's tree item is found by comparing the hash code of its Tag with
                    // the layer's.
                    if (item.Tag.GetHashCode() == camada.GetHashCode())
                    {
                        // Relies on a fixed layout of the layer's tree item. Its first child has a
                        // UCDistanciaTempoTotal header with the totals, and its second child's
                        // first item is a UCTreeViewCaminho segment row. Both get their texts
                        // reset to the localized labels, and the segment row is hidden.
                        TreeViewItem itemPontoOrigem = (item.Items.GetItemAt(0) as TreeViewItem);
                        (itemPontoOrigem.Header as UCDistanciaTempoTotal).txtDistanciaTotal.Text = Lang.Label("Distancia_Total");
                        (itemPontoOrigem.Header as UCDistanciaTempoTotal).txtTempoTotal.Text = Lang.Label("Tempo_Total");
                        UCTreeViewCaminho ucCaminho = ((item.Items.GetItemAt(1) as TreeViewItem).Items.GetItemAt(0) as UCTreeViewCaminho);
                        ucCaminho.txtDistancia.Text = Lang.Label("Distancia");
                        ucCaminho.txtTempo.Text = Lang.Label("Tempo");
                        ucCaminho.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        /// <summary>
        /// Geocodes the entity when the main window finds address data for it. Without a street
        /// (Logradouro), it searches by postal code plus number. Otherwise it searches by street
        /// and number within the city. The result is written into the entity's latitude/longitude
        /// attributes and centres the map. Errors are shown in a message box instead of being
        /// thrown.
        /// </summary>
        private void ValidarEntidadeEndereco()
        {
            try
            {
                if (EntidadeVisual != null)
                {
                    var retornoConfiguracoes = new AtributoHelperGetParametros
                    {
                        AplicarMascara = false,
                        RetornarComoString = false
                    };
                    var entidadeEncontrada = MainWindow.VerificarEntidadePorItemPadraoEndereco(EntidadeVisual.Entidade, retornoConfiguracoes);
                    if (entidadeEncontrada != null)
                    {
                        PointLatLng posEndereco;
                        if (entidadeEncontrada.Logradouro == null)
                        {
                            posEndereco = MainWindow.BuscarPorCepComNumero(entidadeEncontrada.Cep, entidadeEncontrada.Numero);
                        }
                        else
                        {
                            // For example, street "Rua A" and number "10" give the query "Rua
                            // A+10".
                            var endereco = entidadeEncontrada.Logradouro + "+" + entidadeEncontrada.Numero;
                            posEndereco = MainWindow.ProcurarEndereco(endereco, entidadeEncontrada.Cidade);
                        }
                        entidadeEncontrada.Latitude = posEndereco.Lat;
                        entidadeEncontrada.Longitude = posEndereco.Lng;
                        AtualizarLatLngDaEntidade(entidadeEncontrada.Latitude.ToString(), entidadeEncontrada.Longitude.ToString());
                        MainWindow.mapView.Position = posEndereco;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Moves the marker to the entity's Latitude and Longitude attributes, found by display
        /// name, when both are present. A value that fails to parse leaves that coordinate at 0.
        /// For example, "abc" and "-46.6" place the marker at (0, -46.6). Parsing follows the
        /// current culture.
        /// </summary>
        private void ValidarCamposLatLngDaEntidade()
        {
            try
            {
                if (EntidadeVisual != null)
                {
                    double latitude;
                    double longitude;

                    var retornoConfiguracoes = new AtributoHelperGetParametros
                    {
                        AplicarMascara = false,
                        RetornarComoString = false,
                        AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.NomeExibicao == "Latitude")
                    };
                    var latEncontrada = EntidadeHelper.GetValorAtributo(EntidadeVisual.Entidade, retornoConfiguracoes);

                    // The same parameter object is reused, with only the attribute model swapped
                    // for Longitude.
                    retornoConfiguracoes.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.NomeExibicao == "Longitude");
                    var longEncontrada = EntidadeHelper.GetValorAtributo(EntidadeVisual.Entidade, retornoConfiguracoes);

                    if (latEncontrada != null && longEncontrada != null)
                    {
                        string lat = latEncontrada.ToString();
                        string lng = longEncontrada.ToString();

                        double.TryParse(lat, out latitude);
                        double.TryParse(lng, out longitude);

                        var pointLatLng = new PointLatLng(latitude, longitude);
                        Marcador.Position = pointLatLng;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }


        }

        /// <summary>
        /// Writes latitude and longitude into the entity's JSON attributes. It uses the given
        /// strings when present, and otherwise the marker's current position formatted in the
        /// current culture. Attributes are found here by Nome, whereas
        /// ValidarCamposLatLngDaEntidade matches NomeExibicao. If either attribute is missing,
        /// First throws, and the message is shown.
        /// </summary>
        private void AtualizarLatLngDaEntidade(string lat = null, string lng = null)
        {
            try
            {
                if (EntidadeVisual != null)
                {
                    var jAtributos = EntidadeVisual.Entidade.GetJAtributos();
                    var atributoCadastro = new AtributoHelperSetParametros
                    {
                        MascaraCustomizada = "",
                        GerarHash = false,
                        NomeObjeto = EntidadeVisual.Entidade.EntidadeModelo.Nome,
                        AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().First(atr => atr.Nome == "Latitude")
                    };

                    if (lat != null)
                        atributoCadastro.ValorAtributo = lat;
                    else
                        atributoCadastro.ValorAtributo = Marcador.Position.Lat.ToString();

                    AtributoHelper.SetValorAtributo(jAtributos, atributoCadastro);

                    atributoCadastro.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().First(atr => atr.Nome == "Longitude");
                    if (lng != null)
                        atributoCadastro.ValorAtributo = lng;
                    else
                        atributoCadastro.ValorAtributo = Marcador.Position.Lng.ToString();
                    AtributoHelper.SetValorAtributo(jAtributos, atributoCadastro);
                    // The edited JSON only reaches the entity once it is stored back here.
                    EntidadeVisual.Entidade.SetJAtributos(jAtributos);
                    UCToolTipEntidade toolTip = new UCToolTipEntidade(EntidadeVisual);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }


        }
    }
}
