/*
 * Shows one map pin for an entity or a link on a GMap.NET map, and keeps the pin in step with that
 * object's data. For an entity, the pin's position is read from and written to its Latitude and
 * Longitude attributes, and the entity's address can be geocoded into a position. Dropping a pin
 * whose semantic type is an address runs a reverse-geocoding lookup, which refills the address
 * attributes. Pressing, moving and releasing the left button must come in that order. The press
 * captures the mouse and records a grab offset, the move drags only while the capture is held, and
 * the release ends it. Hovering, selecting and context-menu actions act on shared collections and
 * flags of the owning MapaMain window.
 */
using GMap.NET.WindowsPresentation;
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCPin.xaml
    /// </summary>
    public partial class UCPin : UserControl
    {
        /// <summary>
        /// The GMap marker this control is drawn as. Its Tag holds the entity or link it stands
        /// for, and its Shape is expected to be this UCPin, since several methods cast Shape back
        /// to UCPin.
        /// </summary>
        public GMapMarker Marcador { get; set; }
        /// <summary>
        /// Owning map window, used for the map view, the layer tree, the selection lists, the
        /// geocoding helpers and the MapaAlterado flag.
        /// </summary>
        public MapaMain MainWindow { get; set; }
        /// <summary>
        /// Entity shown by this pin. It is null when the pin stands for a link, and every
        /// entity-specific method checks for null before it does anything.
        /// </summary>
        public EntidadeVisual EntidadeVisual { get; set; }
        /// <summary>
        /// Link shown by this pin when no entity is given. It is used for the tooltip, the label
        /// and the icon.
        /// </summary>
        public LigacaoVisual LigacaoVisual { get; set; }
        /// <summary>
        /// Grab offset of the press point inside the marker shape, recorded on left-button down.
        /// Dragging subtracts it so the pin keeps the same relative spot under the cursor.
        /// </summary>
        public Point mousePosition { get; set; }

        /// <summary>
        /// When import is true, geocoding and the lat/lng sync are skipped, so the marker keeps the
        /// position it was created with. When import is false, the three sync calls run in a fixed
        /// order. First the address is geocoded into the attributes, then the marker is moved to
        /// the stored coordinates, and last the marker position is written back so both sides
        /// agree.
        /// </summary>
        public UCPin(MapaMain window, GMapMarker marker, EntidadeVisual entidadeVisual, LigacaoVisual ligacaoVisual = null, bool import = false)
        {
            InitializeComponent();

            MainWindow = window;
            Marcador = marker;
            EntidadeVisual = entidadeVisual;
            LigacaoVisual = ligacaoVisual;

            // Hover handlers are attached to the inner grid, so the popup and z-order respond only
            // to the pin body. The button and move handlers are attached to the whole control.
            grdPin.MouseEnter += UCPin_MouseEnter;
            grdPin.MouseLeave += UCPin_MouseLeave;
            this.MouseMove += UCPin_MouseMove;
            this.MouseLeftButtonUp += UCPin_MouseLeftButtonUp;
            this.MouseLeftButtonDown += UCPin_MouseLeftButtonDown;
            this.MouseDoubleClick += UCPin_MouseDoubleClick;
            this.MouseRightButtonUp += UCPin_RightMouseUp;

            if (!import)
            {
                ValidarEntidadeEndereco();
                ValidarCamposLatLngDaEntidade();
                AtualizarLatLngDaEntidade();
            }

            // The entity tooltip is built on the UI dispatcher thread. An entity takes precedence,
            // so the link tooltip is used only when no entity is given.
            if (entidadeVisual != null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>

                {
                    var tooltip = new UCToolTipEntidade(entidadeVisual);
                    PopupPin.Child = tooltip;
                });
            }
            else if (ligacaoVisual != null)
            {
                var tooltip = new UCToolTipLigacao(ligacaoVisual);
                PopupPin.Child = tooltip;
            }
            // Runs whether or not import is set, so imported pins still get their white icon.
            InserirIconeMonocromaticoPin(entidadeVisual, ligacaoVisual);
        }

        /// <summary>
        /// Opens the pin's context menu from the grid resources, with this pin as placement target.
        /// If the resource can't be found, the cast yields null and the resulting exception message
        /// is shown, as in every handler here.
        /// </summary>
        private void UCPin_RightMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var contextMenu = grdPin.FindResource("ItemContextMenuPin") as ContextMenu;
                contextMenu.PlacementTarget = sender as UCPin;
                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Double-clicking an entity pin opens the entity editor as a modal dialog. After a
        /// confirmed edit, the label is redrawn, the address and coordinates are synced again and
        /// the map is flagged as changed. A cancelled dialog releases the mouse capture and stops
        /// without changes.
        /// </summary>
        private void UCPin_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (Marcador.Tag != null)
                {
                    if (Marcador.Tag is EntidadeVisual)
                    {
                        var registroWindow = new EntidadeEditar((EntidadeVisual)Marcador.Tag);
                        registroWindow.Owner = MainWindow;
                        registroWindow.ShowDialog();

                        if (registroWindow.DialogResult == false)
                        {
                            // Releases the capture that the first click of the double-click took,
                            // so later moves don't drag the pin.
                            Mouse.Capture(null);
                            e.Handled = true;
                            return;
                        }

                        this.EntidadeVisual.IniciarVisual();//ao editar uma entidade, foi necessário reiniciar o visual para que seja recriado o texto.
                        imgEtiqueta.Height = this.EntidadeVisual.EtiquetaVisual.TextoFormatado.Height;
                        imgEtiqueta.Width = this.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width;
                        // Centres the text vertically within the pin grid. For example, a grid
                        // height of 30 and a text height of 14 give a top offset of (30 - 14) / 2
                        // = 8.
                        Point desenha = new Point(0, (((UCPin)Marcador.Shape).grdPin.Height - this.EntidadeVisual.EtiquetaVisual.TextoFormatado.Height) / 2);
                        DrawingGroup dg = new DrawingGroup();
                        using (DrawingContext dc = dg.Open())//cria a imagem do texto e joga na etiqueta do marcado, onde imgEtiqueta é uma wpf image.
                        {
                            dc.DrawText(this.EntidadeVisual.EtiquetaVisual.TextoFormatado, desenha);
                            DrawingImage drawingImage = new DrawingImage(dg);
                            imgEtiqueta.Source = drawingImage;
                        }

                        // The edit may have changed the address or coordinate attributes, so the
                        // same geocode, read and write-back sequence as the constructor runs
                        // again.
                        ValidarEntidadeEndereco();
                        ValidarCamposLatLngDaEntidade();
                        AtualizarLatLngDaEntidade();

                        var tooltip = new UCToolTipEntidade(this.EntidadeVisual);
                        PopupPin.Child = tooltip;
                        Mouse.Capture(null);
                        PopupPin.IsOpen = false;
                        Cursor = Cursors.Arrow;
                        MainWindow.MapaAlterado = true;
                        e.Handled = true; // serve para só executar o double click daqui e não abrir a entidade novamente.
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Drags the pin only while the left button is held and this control holds the mouse
        /// capture. Each move converts the cursor position, less the grab offset, to latitude and
        /// longitude. The new position is written into the entity at once.
        /// </summary>
        private void UCPin_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                //SE O MOUSE ESTIVER SOBRE O PIN E TIVER O LEFTBUTTON PRESSIONADO EXECUTA O CÓDIGO
                if (e.LeftButton == MouseButtonState.Pressed && IsMouseCaptured == true)
                {
                    // A Hand cursor on the map view blocks dragging, so the pin stays put while
                    // the map is in that mode.
                    if (MainWindow.mapView.Cursor == Cursors.Hand)
                    {
                        return;
                    }
                    PopupPin.IsOpen = false;//como da bug no popup, cada movimentação era gerado um popup, então ele fecha no movimento, no mouse enter ele volta. Outra solução seria criar um metodo na entidade visual para atualizar o popup, ou seja, regrar o popup.
                    int x = Marcador.LocalPositionX;//pega o X do marcador no mapa
                    int y = Marcador.LocalPositionY;//pega o Y do marcador no mapa
                    Point p = e.GetPosition(MainWindow.mapView);//pega a posição do mouse na View
                    // Worked example: a press at (10, 20) inside the pin with the cursor at (300,
                    // 400) in the view places the marker's local origin at (290, 380). That point
                    // is then converted to a map coordinate.
                    Marcador.Position = MainWindow.mapView.FromLocalToLatLng((int)(p.X - mousePosition.X), (int)(p.Y - mousePosition.Y));//com a posição do mouse, subtrai da posição do marcador para que ele não fique digrudo no mouse.
                    AtualizarLatLngDaEntidade();
                    // Stops the map from panning under the drag. This handler does not turn
                    // panning back on.
                    MainWindow.mapView.CanDragMap = false;
                    InvalidateVisual();//força a atualização do visual do marcador.
                    MainWindow.MapaAlterado = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Starts a possible drag by recording the grab offset and capturing the mouse, but only if
        /// no capture is held yet. With Ctrl held, the pin's selection state is toggled and the
        /// handler returns without calling the window's own map handler, which allows
        /// multi-selection. Without Ctrl, the window handler runs first, then this pin is selected
        /// and the event is marked handled.
        /// </summary>
        private void UCPin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //ao segurar o botao esquerdo do mouse, prende o controle do mouse no control atual.
                if (IsMouseCaptured == false)
                {
                    mousePosition = Mouse.GetPosition(Marcador.Shape);
                    // Capture the mouse so that we eventually
                    // receive the mouse up event.
                    Mouse.Capture(this);
                }

                if (MainWindow.teclaCtrl == true)
                {
                    // Ctrl-click leaves e.Handled unset, so the event keeps routing.
                    if (Marcador.Tag is EntidadeVisualEventArgs || Marcador.Tag is EntidadeVisual || Marcador.Tag is LigacaoVisual)
                        AlterarCorAoSelecionar();
                    return;
                }
                else
                {
                    MainWindow.MapMouseLeftButtonDown();
                }
                if (Marcador.Tag is EntidadeVisualEventArgs || Marcador.Tag is EntidadeVisual || Marcador.Tag is LigacaoVisual)
                {
                    AlterarCorAoSelecionar();
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Ends a drag. An entity whose semantic type matches the address label gets its address
        /// fields refreshed from the dropped position before the capture is released. Nothing
        /// happens if the control never held the capture.
        /// </summary>
        private void UCPin_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (IsMouseCaptured == true)
                {
                    if (EntidadeVisual != null && EntidadeVisual.Entidade.EntidadeModelo.TipoSemantico == _solrezo.Languages.Lang.Label("Endereco"))
                    {
                        AtualizarCamposEnderecoApartirDaLatitudeELongitude();
                    }
                    Mouse.Capture(null);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Undoes the +10000 applied on mouse enter. Enter and leave come in pairs, so the marker's
        /// z-index returns to its earlier value.
        /// </summary>
        private void UCPin_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                Marcador.ZIndex -= 10000; //diminui o index para que renderize o proximo marcador em cima do atual
                PopupPin.IsOpen = false; //fecha o pop up da entidade
                Cursor = Cursors.Arrow; //retorna a seta do mouse
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Raises the hovered pin above others and shows its tooltip popup. Drag movement closes
        /// the popup again.
        /// </summary>
        private void UCPin_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Marcador.ZIndex += 10000;//aumenta o index para que renderize na frente dos outros marcadores.
                PopupPin.IsOpen = true; //abre o pop up da entidade
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Deletes the pin by searching the layer tree. For each top-level node tagged with a
        /// Camada, it looks for a child whose Tag has the same GetHashCode value as the marker,
        /// removes that child and the marker from the map, and stops scanning that layer. Other
        /// layers are still scanned. MapaAlterado is set even when no match is found.
        /// </summary>
        private void PinExcluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeView tvCamadasTemp = MainWindow.tvCamadas;
                if (tvCamadasTemp.Items.Count > 0)
                {
                    foreach (var itemArvore in tvCamadasTemp.Items)
                    {
                        TreeViewItem item = itemArvore as TreeViewItem;
                        if (item.Tag is Camada)
                        {
                            foreach (TreeViewItem entidadeMarcador in item.Items)
                            {
                                if (entidadeMarcador.Tag.GetHashCode() == Marcador.GetHashCode())
                                {
                                    item.Items.Remove(entidadeMarcador);
                                    MainWindow.mapView.Markers.Remove(Marcador);
                                    break;
                                }
                            }
                        }
                    }
                }
                MainWindow.MapaAlterado = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Draws the entity's label, or else the link's label, as an image beside the pin once the
        /// control is loaded. If neither has a label, nothing is drawn.
        /// </summary>
        private void UCPin_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                EtiquetaVisual etiqueta = null;
                if (this.EntidadeVisual != null)
                {
                    etiqueta = this.EntidadeVisual.EtiquetaVisual;
                }
                else if (this.LigacaoVisual != null)
                {
                    etiqueta = this.LigacaoVisual.EtiquetaVisual;
                }
                if (etiqueta == null)
                    return;
                imgEtiqueta.Height = etiqueta.TextoFormatado.Height;
                imgEtiqueta.Width = etiqueta.TextoFormatado.Width;
                // The fixed 30 is the assumed pin height for vertical centring. For example, a
                // text height of 18 gives a top offset of 6.
                Point desenha = new Point(0, (30 - etiqueta.TextoFormatado.Height) / 2);
                DrawingGroup dg = new DrawingGroup();
                using (DrawingContext dc = dg.Open())//cria a imagem do texto e joga na etiqueta do marcado, onde imgEtiqueta é uma wpf image.
                {
                    dc.DrawText(etiqueta.TextoFormatado, desenha);
                    DrawingImage drawingImage = new DrawingImage(dg);
                    imgEtiqueta.Source = drawingImage;
                }
                // While the marker formatting panel exists, the label image is hidden even though
                // it has been drawn.
                if (MainWindow.ucFormatarMarcador != null)//ao fazer uma formatação, remove a etiqueta visual
                {
                    imgEtiqueta.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens a Street View location for the marker's coordinates in the default browser through
        /// the shell.
        /// </summary>
        private void MarcadorStreetView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Commas are replaced by dots because the current culture may format decimals with
                // a comma. For example, -23,5 becomes -23.5 in the query.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://maps.google.com/maps?q=&layer=c&cbll=" + Marcador.Position.Lat.ToString().Replace(",", ".") + "," + Marcador.Position.Lng.ToString().Replace(",", ".") + "&cbp=11,0,0,0,0") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets the inner pin image to a white monochrome icon. For an entity it uses the outline
        /// variant of the entity's own icon, and for a link a fixed link icon. An entity takes
        /// precedence, and with neither given the image is left unchanged.
        /// </summary>
        private void InserirIconeMonocromaticoPin(EntidadeVisual entidadeVisual, LigacaoVisual ligacaoVisual)
        {
            if (entidadeVisual is not null)
            {
                // The entity icon is shown in its line (Outline) style, drawn in white.
                string iconeMonocromatico = IconeHelper.GetIconeDeOutroEstilo(entidadeVisual.Entidade.Icone, EstiloIcone.Outline);
                string storkeColor = "#FFFFFF";
                pinImageIn.Source = IconeHelper.GetIcone(iconeMonocromatico, ImagemHelper.GetBrushFromHex(storkeColor));
            }
            else if (ligacaoVisual is not null)
            {
                pinImageIn.Source = IconeHelper.GetIcone("LigacaoBranco", ImagemHelper.GetBrushFromHex("#FFFFFF"));
            }
        }

        /// <summary>
        /// Marks the pin as selected by asking the window to invert its colours and adding its
        /// tagged object to the matching selection list. The marker itself goes into the pin list
        /// only if no entry there has the same hash code. The entity and link lists are added to
        /// without that check. The pin's inner image Tag works as a text flag: "false" becomes
        /// "true", and any other value becomes "false".
        /// </summary>
        private void AlterarCorAoSelecionar()
        {
            MainWindow.AlterarParaCorNegativa(Marcador);
            if (Marcador.Tag is LigacaoVisual)
            {
                MainWindow.ligacoesSelecionadas.Add((LigacaoVisual)Marcador.Tag);
            }
            if (Marcador.Tag is EntidadeVisual)
            {
                MainWindow.entidadesSelecionadas.Add((EntidadeVisual)Marcador.Tag);
            }
            if (!MainWindow.pinsSelecionados.Any(x => x.GetHashCode() == Marcador.GetHashCode()))
                MainWindow.pinsSelecionados.Add(Marcador);

            if (((UCPin)Marcador.Shape).pinImageIn.Tag.ToString() == "false")
            {
                ((UCPin)Marcador.Shape).pinImageIn.Tag = "true";
            }
            else
            {
                ((UCPin)Marcador.Shape).pinImageIn.Tag = "false";
            }
        }

        /// <summary>
        /// Writes the coordinates into the entity's default Latitude and Longitude attributes,
        /// found by Nome. First throws if either default attribute is missing. Strings passed in
        /// take precedence; otherwise the marker position is formatted with the current culture.
        /// The attributes are then saved and the tooltip is rebuilt and closed, so its next opening
        /// shows the new values. Link pins are ignored.
        /// </summary>
        private void AtualizarLatLngDaEntidade(string? lat = null, string? lng = null)
        {
            if (this.EntidadeVisual != null)
            {
                var jAtributos = this.EntidadeVisual.Entidade.GetJAtributos();
                var setParametros = new AtributoHelperSetParametros()
                {
                    MascaraCustomizada = "",
                    GerarHash = false,
                    NomeObjeto = this.EntidadeVisual.Entidade.EntidadeModelo.Nome
                };

                // The same parameter object is reused for both attributes. Only AtributoModelo and
                // ValorAtributo are replaced between the two calls.
                setParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "Latitude");
                if (lat != null)
                {
                    setParametros.ValorAtributo = lat;
                }
                else
                {
                    setParametros.ValorAtributo = Marcador.Position.Lat.ToString();
                }
                AtributoHelper.SetValorAtributo(jAtributos, setParametros);

                setParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "Longitude");
                if (lng != null)
                {
                    setParametros.ValorAtributo = lng;
                }
                else
                {
                    setParametros.ValorAtributo = Marcador.Position.Lng.ToString();
                }
                AtributoHelper.SetValorAtributo(jAtributos, setParametros);

                this.EntidadeVisual.Entidade.SetJAtributos(jAtributos, true);
                var tooltip = new UCToolTipEntidade(this.EntidadeVisual);
                PopupPin.Child = tooltip;
                PopupPin.IsOpen = false;
            }
        }

        /// <summary>
        /// Moves the marker to the coordinates stored in the entity. This happens only when both
        /// the Latitude and Longitude attributes, found here by NomeExibicao, return a value.
        /// </summary>
        private void ValidarCamposLatLngDaEntidade()
        {
            if (this.EntidadeVisual != null)
            {
                var getParametros = new AtributoHelperGetParametros()
                {
                    AplicarMascara = false,
                    RetornarComoString = false,
                    AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.NomeExibicao == "Latitude")
                };
                object salvarLatObject = EntidadeHelper.GetValorAtributo(this.EntidadeVisual.Entidade, getParametros);
                getParametros.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.NomeExibicao == "Longitude");
                object salvarLngObject = EntidadeHelper.GetValorAtributo(this.EntidadeVisual.Entidade, getParametros);

                if (salvarLatObject != null && salvarLngObject != null)
                {
                    string salvarLat = salvarLatObject.ToString();
                    string salvarLng = salvarLngObject.ToString();
                    double lat;
                    double lng;

                    // A value that does not parse under the current culture leaves that coordinate
                    // at 0. So an unparsable latitude and a valid longitude of -46 place the
                    // marker at (0, -46).
                    double.TryParse(salvarLat, out lat);
                    double.TryParse(salvarLng, out lng);
                    var latLng = new GMap.NET.PointLatLng(lat, lng);

                    this.Marcador.Position = latLng;
                }
            }
        }

        /// <summary>
        /// Geocodes the entity's address when the window recognises it as an address entity.
        /// Without a street, it searches by postal code and number. With a street, it sends
        /// "street+number" together with the city. The result is stored in the address object,
        /// written to the entity's coordinate attributes, and the map is centred on it.
        /// </summary>
        private void ValidarEntidadeEndereco()
        {
            if (this.EntidadeVisual != null)
            {
                var getParametros = new AtributoHelperGetParametros()
                {
                    AplicarMascara = false,
                    RetornarComoString = false,
                };
                var entidadesEndereco = MainWindow.VerificarEntidadePorItemPadraoEndereco(this.EntidadeVisual.Entidade, getParametros);
                if (entidadesEndereco != null)
                {
                    GMap.NET.PointLatLng latLng;

                    if (entidadesEndereco.Logradouro == null)
                    {
                        latLng = MainWindow.BuscarPorCepComNumero(entidadesEndereco.Cep, entidadesEndereco.Numero);
                    }
                    else
                    {
                        // For example, street "Rua A" and number "10" give the search text "Rua
                        // A+10".
                        string endereco = entidadesEndereco.Logradouro + "+" + entidadesEndereco.Numero;
                        latLng = MainWindow.ProcurarEndereco(endereco, entidadesEndereco.Cidade);
                    }

                    entidadesEndereco.Latitude = latLng.Lat;
                    entidadesEndereco.Longitude = latLng.Lng;
                    // These strings are passed as overrides, so the write uses the geocoded values
                    // rather than the marker's current position.
                    AtualizarLatLngDaEntidade(entidadesEndereco.Latitude.ToString(), entidadesEndereco.Longitude.ToString());
                    MainWindow.mapView.Position = latLng;
                }
            }
        }

        /// <summary>
        /// Reverse-geocodes the marker position and copies the first result's address parts into
        /// the entity's visible, editable attributes whose semantic type names an address part.
        /// Street, number, district, city, state code and postal code are handled. The entity is
        /// saved, the tooltip rebuilt and the label image redrawn. The request is made
        /// synchronously on the calling thread, so the UI waits for the response.
        /// </summary>
        private void AtualizarCamposEnderecoApartirDaLatitudeELongitude()
        {
            if (this.EntidadeVisual != null)
            {
                string logradouro = "";
                string bairro = "";
                string numero = "";
                string cidade = "";
                string uf = "";
                string cep = "";

                // Decimal commas from the current culture are turned into dots for the query
                // string.
                string salvarLat = Marcador.Position.Lat.ToString().Replace(",", ".");
                string salvarLng = Marcador.Position.Lng.ToString().Replace(",", ".");

                string url = "https://revgeocode.search.hereapi.com/v1/revgeocode";
                url += "?at=" + salvarLat + "," + salvarLng;
                url += "&lang=pt-BR&apiKey=YOUR_HERE_API_KEY";

                // The download uses the proxy from the application's network configuration.
                var webClient = new WebClient { Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy() };
                var result = webClient.DownloadString(url);
                var jresult = JObject.Parse(result);

                // Only the first result item is read. Fields missing from it come back null
                // through the ?. operators, and the attributes are then set to null.
                var jaddress = jresult.SelectToken("items[0].address");
                string state = jaddress["state"]?.ToString();
                logradouro = jaddress["street"]?.ToString();
                numero = jaddress["houseNumber"]?.ToString();
                bairro = jaddress["district"]?.ToString();
                cidade = jaddress["city"]?.ToString();
                uf = jaddress["stateCode"]?.ToString();
                cep = jaddress["postalCode"]?.ToString();

                // Keeps digits only in the postal code. For example, 12345-678 becomes 12345678.
                cep = cep?.Replace("-", "");

                //PROCURAR DENTRE OS ATRIBUTOS DA ENTIDADE, AQUELE QUE TENHA O TIPOSEMANTICO QUE CORRESPONDA A LOGRADOURO E SETAR AO MESMO TEMPO O VALOR DO ATRIBUTO
                //ISSO SE REPETIRÁ POR CADA ATRIBUTO CONFORME COMENTARIO ABAIXO
                var jAtributos = this.EntidadeVisual.Entidade.GetJAtributos();
                // Discriminator attributes are included here, unlike in the lat/lng write. The
                // same parameter object is reused for every matching attribute, with its model and
                // value replaced each time.
                var setParametros = new AtributoHelperSetParametros()
                {
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(this.EntidadeVisual.Entidade),
                    GerarHash = false,
                    NomeObjeto = this.EntidadeVisual.Entidade.EntidadeModelo.Nome
                };
                // Each qualifying attribute is compared against the default-language names of the
                // six address parts. An attribute that matches none of them is left unchanged.
                foreach (var atributo in this.EntidadeVisual.Entidade.EntidadeModelo.Atributos.Where(atr => atr.Visivel &&
                    atr.Editavel && !string.IsNullOrEmpty(atr.TipoSemantico)))
                {
                    if (atributo.TipoSemantico == _solrezo.Languages.Lang.Default("Logradouro"))
                    {
                        setParametros.AtributoModelo = atributo;
                        setParametros.ValorAtributo = logradouro;
                        AtributoHelper.SetValorAtributo(jAtributos, setParametros);
                    }
                    else if (atributo.TipoSemantico == _solrezo.Languages.Lang.Default("Número"))
                    {
                        setParametros.AtributoModelo = atributo;
                        setParametros.ValorAtributo = numero;
                        AtributoHelper.SetValorAtributo(jAtributos, setParametros);
                    }
                    else if (atributo.TipoSemantico == _solrezo.Languages.Lang.Default("Bairro"))
                    {
                        setParametros.AtributoModelo = atributo;
                        setParametros.ValorAtributo = bairro;
                        AtributoHelper.SetValorAtributo(jAtributos, setParametros);
                    }
                    else if (atributo.TipoSemantico == _solrezo.Languages.Lang.Default("Cidade"))
                    {
                        setParametros.AtributoModelo = atributo;
                        setParametros.ValorAtributo = cidade;
                        AtributoHelper.SetValorAtributo(jAtributos, setParametros);
                    }
                    else if (atributo.TipoSemantico == _solrezo.Languages.Lang.Default("UF"))
                    {
                        setParametros.AtributoModelo = atributo;
                        setParametros.ValorAtributo = uf;
                        AtributoHelper.SetValorAtributo(jAtributos, setParametros);
                    }
                    else if (atributo.TipoSemantico == _solrezo.Languages.Lang.Default("CEP"))
                    {
                        setParametros.AtributoModelo = atributo;
                        setParametros.ValorAtributo = cep;
                        AtributoHelper.SetValorAtributo(jAtributos, setParametros);
                    }
                }
                // Saving before IniciarVisual matters, because the label text is rebuilt from the
                // updated attributes.
                this.EntidadeVisual.Entidade.SetJAtributos(jAtributos, true);
                var tooltip = new UCToolTipEntidade(this.EntidadeVisual);
                PopupPin.Child = tooltip;
                PopupPin.IsOpen = false;

                //ALTERANDO O ETIQUETAVISUAL E A IMAGEM DA ETIQUETA
                this.EntidadeVisual.IniciarVisual();//ao alterar atributos da entidade, reiniciar o visual para que seja recriado o texto.
                imgEtiqueta.Height = this.EntidadeVisual.EtiquetaVisual.TextoFormatado.Height;
                imgEtiqueta.Width = this.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width;
                // Centres the regenerated label text vertically within the pin grid, the same way
                // the double-click edit does.
                Point desenha = new Point(0, (((UCPin)Marcador.Shape).grdPin.Height - this.EntidadeVisual.EtiquetaVisual.TextoFormatado.Height) / 2);
                DrawingGroup dg = new DrawingGroup();
                using (DrawingContext dc = dg.Open())//cria a imagem do texto e joga na etiqueta do marcado, onde imgEtiqueta é uma wpf image.
                {
                    dc.DrawText(this.EntidadeVisual.EtiquetaVisual.TextoFormatado, desenha);
                    DrawingImage drawingImage = new DrawingImage(dg);
                    imgEtiqueta.Source = drawingImage;
                }
            }
        }
    }
}
