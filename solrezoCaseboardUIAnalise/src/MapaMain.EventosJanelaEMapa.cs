/*
 * Handles the map window's lifecycle, mouse, keyboard and drag-and-drop events. Loading builds the
 * ribbon and key hooks, and content rendering fills the entity palette and loads data received
 * from another tool on a background task whose CancellationTokenSource the Closing handler
 * cancels. Drops on the map turn a palette entity or a plain marker image into a GMapMarker that
 * is added in step to a layer's Marcadores, a row in tvCamadas, the lstCamadas list and
 * mapView.Markers. Dragging point rows reorders a path layer. Clicks and area selection maintain
 * the pin highlight flags and the selection lists, and the Ctrl flag set by the key handlers
 * decides whether the previous selection survives a click. The search tab lists every map marker
 * and filters the list as the user types.
 */
using GMap.NET;
using GMap.NET.WindowsPresentation;
using MaterialDesignThemes.Wpf;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Syncfusion.Windows.Shared;
using System.Windows.Markup;
using System.Windows.Shapes;
using Point = System.Windows.Point;
using Button = System.Windows.Controls.Button;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Grid;
using Cursor = System.Windows.Input.Cursor;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using _solrezo.Languages;
using _solrezo.Caseboard.SEC;
using TreeView = System.Windows.Controls.TreeView;
using MessageBox = System.Windows.MessageBox;
using NotifyIcon = System.Windows.Forms.NotifyIcon;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using System.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class MapaMain : ChromelessWindow
    {
        #region Eventos
        /// <summary>
        /// Runs once when the window loads; any exception is shown in a message box rather than
        /// left to escape the event.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Must run first: it fills the abas collection that the ribbon control below is
                // built from.
                PreencherAbasERibbons();

                // The icon and background are looked up by resource key; the "as" casts give null
                // if a key is missing or holds something other than an ImageSource.
                UCRibbonAreaAbas ucRibbonAreaAbas = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource,
                };

                borderTopo.Child = ucRibbonAreaAbas;

                // Key hooks feed the teclaCtrl and teclaAlt flags that the click and selection
                // handlers below read.
                PreviewKeyDown += Mapa_PreviewKeyDown;

                PreviewKeyUp += Mapa_PreviewKeyUp;

                // Starts in drag mode: MapView_MouseLeftButtonDown treats the Hand cursor as "drag
                // the map" and the Arrow cursor as "select".
                mapView.Cursor = Cursors.Hand;

                mapView.CanDragMap = true;

                ucFormatarMarcador.cbMostrarEtiqueta.IsChecked = false;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Asks whether to save unsaved changes and can veto the close by setting e.Cancel.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (MapaAlterado)
                {
                    // The dialog offers Yes, No and Cancel; No skips saving and lets the window
                    // close with the edits lost.
                    var result = CbMessageBox.Show(Lang.Message("Deseja_salvar_antes_de_sair"), Lang.Label("Mapa"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                    if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open; returning here also skips cancelling the
                        // background load below.
                        e.Cancel = true;
                        return;
                    }

                    else if (result == MessageBoxResult.Yes)
                    {
                        // The save routine is chosen by whether NomeDoArquivoImportadorSalvo is
                        // empty: SalvarMapa when it is, SalvarMapaComo otherwise.
                        if (string.IsNullOrEmpty(NomeDoArquivoImportadorSalvo))
                        {
                            SalvarMapa();
                        }
                        else
                        {
                            SalvarMapaComo();
                        }

                        // A cancelled or failed save leaves the map changed, so the window stays
                        // open instead of dropping the edits.
                        if (MapaAlterado)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }

                    // Detaches the window from its owner before it closes; this only happens when
                    // there were unsaved changes and the close was not vetoed.
                    Owner = null;
                }

                // Signals the token created in ChromelessWindow_ContentRendered, which runs the
                // progress-bar reset registered there.
                CancellationTokenSource.Cancel();
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Async void event handler: exceptions from the awaited load come back to this method and
        /// are caught below instead of being lost.
        /// </summary>
        private async void ChromelessWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                // Fills the entity palette tree, whose items are dragged onto the map and arrive
                // in GridMapa_Drop as ImagemEntidade data.
                TreeViewEntidadesModelo.CarregarTreeViewDeEntidades(tvEntidades);

                // Created here and cancelled by the Closing handler, so both handlers share this
                // one field.
                CancellationTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = CancellationTokenSource.Token;
                // Register callbacks run synchronously on the thread that calls Cancel; since
                // Closing calls it on the UI thread, this callback can touch ucProgressBar
                // directly to hide it and clear its label.
                cancellationToken.Register(() =>
                {
                    ucProgressBar.SetLabel("");
                    ucProgressBar.Visibility = Visibility.Collapsed;
                    return;
                });

                // The WaitCursor is disposed when the using block ends, so the special cursor
                // stays while the await is pending and is restored whether the load completes or
                // throws.
                using (new WaitCursor(TipoCursor.Mapa))
                {
                    // Task.Run uses the token only to skip starting the work if it was already
                    // cancelled; a load already running is not stopped by it here. The imported
                    // entity and link lists are turned into markers in a new layer with the
                    // localized "Nova_Camada" name.
                    await Task.Run(() => CarregarDadosRecebidosDeOutraFerramenta(_entidadesImportadas, _ligacoesImportadas, Lang.Label("Nova_Camada")), cancellationToken);
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Accepts two drag payloads: an ImagemEntidade from the entity palette, or a Border
        /// started by MarcadorOnMouseMove for a plain marker. Anything else, such as a TreeViewItem
        /// dragged from a path layer, carries neither and is ignored.
        /// </summary>
        private void GridMapa_Drop(object sender, DragEventArgs e)
        {
            try
            {
                ImagemEntidade imagemEntidade = e.Data.GetData(typeof(ImagemEntidade)) as ImagemEntidade;

                Border imagemMarcador = e.Data.GetData(typeof(Border)) as Border;

                if (imagemEntidade == null && imagemMarcador == null)
                {
                    return;
                }

                // Drop position in mapView pixels; every branch converts it to latitude and
                // longitude with FromLocalToLatLng after truncating to int.
                Point pontoDoMapaOndeOsObjetosSeraoCriados = e.GetPosition(mapView);

                GMapMarker marcador;

                Entidade novaEntidade = null;

                EntidadeVisual entidadeVisual = null;

                if (imagemEntidade != null)
                {
                    // The entity is built before any layer exists, tagged with the logged-in
                    // user's id when there is one (null otherwise) and with the palette icon name.
                    novaEntidade = new Entidade(imagemEntidade.EntidadeModelo, App.UsuarioLogado?.UsuarioID, imagemEntidade.NomeIcone);

                    entidadeVisual = new EntidadeVisual(novaEntidade, pontoDoMapaOndeOsObjetosSeraoCriados);
                }

                // With no layers yet, the user must create one first; cancelling that dialog ends
                // the drop with nothing added.
                if (lstCamadas.Count == 0)
                {
                    InserirCamada inserirCamada = new InserirCamada();
                    inserirCamada.Owner = Owner;
                    inserirCamada.ShowDialog();

                    if (inserirCamada.DialogResult == true)
                    {
                        // Layer row for the tree; the point row built below goes under it.
                        TreeViewItem item = CriarTvItemCamada(inserirCamada.novaCamada, inserirCamada.cbTipo.SelectedIndex);
                        TreeViewItem itemCamada = new TreeViewItem();

                        if (imagemMarcador != null)
                        {
                            marcador = CriarMarcador(mapView.FromLocalToLatLng((int)pontoDoMapaOndeOsObjetosSeraoCriados.X, (int)pontoDoMapaOndeOsObjetosSeraoCriados.Y));
                            marcador.Tag = inserirCamada.novaCamada;

                            // The header shows each coordinate cut to its first seven characters,
                            // e.g. latitude -23.550520 and longitude -46.633308 give "(-23.550;
                            // -46.633)".
                            string longlat = "(" + marcador.Position.Lat.ToString().Substring(0, 7) + "; ";
                            string longit = marcador.Position.Lng.ToString().Substring(0, 7) + ")";

                            itemCamada.Header = new UCPinTreeView(longlat + longit, "imagem", inserirCamada.novaCamada, marcador, this, true);

                            // The checkbox on a point row is shown only for layers of type
                            // Marcador.
                            if (inserirCamada.novaCamada.TipoCamada != Lang.Label("Marcador"))
                            {
                                ((UCPinTreeView)itemCamada.Header).cbTreeview.Visibility = Visibility.Collapsed;
                            }

                            if (inserirCamada.novaCamada.TipoCamada == Lang.Label("Caminho"))
                            {
                                // A path layer gets its total distance and time row, and each
                                // point gets a hidden UCTreeViewCaminho child. MouseMove lets the
                                // row be dragged so TvCamadaCaminho_Drop can reorder the path.
                                InsereTvItemDeDistanciaETempoTotalNaCamadaDeCaminho(item);
                                UCTreeViewCaminho ucTreeViewCaminho = new UCTreeViewCaminho(Lang.Label("Distancia"), Lang.Label("Tempo"));
                                ucTreeViewCaminho.Visibility = Visibility.Collapsed;
                                itemCamada.Items.Add(ucTreeViewCaminho);
                                itemCamada.MouseMove += TreeViewItemPinOnMouseMove;
                            }
                        }
                        else
                        {
                            // An entity must be confirmed in the editor first; cancelling it
                            // returns with nothing added and the newly created layer is never put
                            // into lstCamadas.
                            Window editarEntidade = new EntidadeEditar(entidadeVisual) { Owner = this };
                            editarEntidade.ShowDialog();
                            if (editarEntidade.DialogResult == true)
                            {
                                entidadeVisual.IniciarVisual();
                                // In a layer other than Marcador, the entity is not placed as a
                                // pin: only a plain coordinate marker is created at the drop
                                // point.
                                if (inserirCamada.novaCamada.TipoCamada != Lang.Label("Marcador"))
                                {
                                    marcador = CriarMarcador(mapView.FromLocalToLatLng((int)pontoDoMapaOndeOsObjetosSeraoCriados.X, (int)pontoDoMapaOndeOsObjetosSeraoCriados.Y));
                                    marcador.Tag = inserirCamada.novaCamada;
                                    string longlat = "(" + marcador.Position.Lat.ToString().Substring(0, 7) + "; ";
                                    string longit = marcador.Position.Lng.ToString().Substring(0, 7) + ")";

                                    itemCamada.Header = new UCPinTreeView(longlat + longit, "imagem", inserirCamada.novaCamada, marcador, this, true);
                                    ((UCPinTreeView)itemCamada.Header).cbTreeview.Visibility = Visibility.Collapsed;

                                    if (inserirCamada.novaCamada.TipoCamada == Lang.Label("Caminho"))
                                    {
                                        InsereTvItemDeDistanciaETempoTotalNaCamadaDeCaminho(item);
                                        // Unlike the plain-marker branch above, this
                                        // UCTreeViewCaminho is left visible.
                                        itemCamada.Items.Add(new UCTreeViewCaminho(Lang.Label("Distancia"), Lang.Label("Tempo")));
                                        itemCamada.MouseMove += TreeViewItemPinOnMouseMove;
                                    }

                                }
                                else
                                {
                                    // In a Marcador layer the entity becomes a pin; the row label
                                    // is the entity's Etiqueta when set, otherwise its
                                    // NomeExibicao.
                                    marcador = CriarPin(mapView.FromLocalToLatLng((int)pontoDoMapaOndeOsObjetosSeraoCriados.X, (int)pontoDoMapaOndeOsObjetosSeraoCriados.Y), entidadeVisual);
                                    itemCamada.Header = new UCPinTreeView(string.IsNullOrEmpty(novaEntidade.Etiqueta) ? novaEntidade.NomeExibicao : novaEntidade.GetEtiqueta(true), novaEntidade.Icone, inserirCamada.novaCamada, marcador, this, true);
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                        // Commits the new point to every structure that tracks it: the row's Tag
                        // (read back by TvCamadaCaminho_Drop to rebuild the path order), the map,
                        // the tree, the layer's marker list and the layer list.
                        itemCamada.Tag = marcador;
                        mapView.Markers.Add(marcador);
                        item.Items.Add(itemCamada);
                        tvCamadas.Items.Add(item);
                        inserirCamada.novaCamada.Marcadores.Add(marcador);
                        lstCamadas.Add(inserirCamada.novaCamada);
                        // Only this first-layer branch sets MapaAlterado, which the Closing
                        // handler checks before offering to save.
                        MapaAlterado = true;
                    }
                    else
                    {
                        return; // Evento encerrado porque o usuario cancelou a criação da camada.
                    }
                }

                else // Se existem camadas criadas 
                {
                    Camada camadaSelecionada = null;

                    // With existing layers, the point goes into the layer selected in tvCamadas,
                    // so a selection is required.
                    if (tvCamadas.SelectedItem == null)
                    {
                        CbMessageBox.Show(Lang.Message("Por_favor_selecione_uma_camada"), MessageBoxImagem.Aviso);
                        return;
                    }

                    TreeViewItem itemSelecionado = tvCamadas.SelectedItem as TreeViewItem;

                    // Layers tagged ERB take no extra points.
                    if (itemSelecionado.Tag is ERB)
                    {
                        CbMessageBox.Show(Lang.Message("Este_tipo_de_camada_nao_recebe_pontos_adicionais"), MessageBoxImagem.Aviso);
                        return;
                    }

                    // A selected point row is resolved to its parent layer row, so dropping with a
                    // point selected adds to that point's layer.
                    if (!(itemSelecionado.Tag is Camada))
                    {
                        itemSelecionado = itemSelecionado.Parent as TreeViewItem;
                    }

                    camadaSelecionada = itemSelecionado.Tag as Camada;

                    // City layers take no extra points either.
                    if (camadaSelecionada.TipoCamada == Lang.Label("Cidade"))
                    {
                        CbMessageBox.Show(Lang.Message("Este_tipo_de_camada_nao_recebe_pontos_adicionais"), MessageBoxImagem.Aviso);
                        return;
                    }

                    if (imagemEntidade != null)
                    {
                        // Only a Marcador layer turns a dropped entity into an edited pin; every
                        // other case creates a plain marker tagged with the layer.
                        if (camadaSelecionada.TipoCamada == Lang.Label("Marcador"))
                        {
                            Window editarEntidade = new EntidadeEditar(entidadeVisual) { Owner = this };
                            editarEntidade.ShowDialog();
                            // The method returns only on an explicit false; for a modal WPF dialog
                            // closed without a result, DialogResult also reads false.
                            if (editarEntidade.DialogResult == false)
                            {
                                return;
                            }
                            else
                            {
                                entidadeVisual.IniciarVisual();
                                marcador = CriarPin(mapView.FromLocalToLatLng((int)pontoDoMapaOndeOsObjetosSeraoCriados.X, (int)pontoDoMapaOndeOsObjetosSeraoCriados.Y), entidadeVisual);
                            }
                        }
                        else
                        {
                            marcador = CriarMarcador(mapView.FromLocalToLatLng((int)pontoDoMapaOndeOsObjetosSeraoCriados.X, (int)pontoDoMapaOndeOsObjetosSeraoCriados.Y));
                            marcador.Tag = itemSelecionado.Tag as Camada;
                        }
                    }
                    else
                    {
                        marcador = CriarMarcador(mapView.FromLocalToLatLng((int)pontoDoMapaOndeOsObjetosSeraoCriados.X, (int)pontoDoMapaOndeOsObjetosSeraoCriados.Y));
                        marcador.Tag = itemSelecionado.Tag as Camada;
                    }

                    TreeViewItem itemCamada = new TreeViewItem();
                    if (imagemMarcador != null)
                    {
                        // Re-tags the marker with the resolved layer, the same object the branches
                        // above assigned.
                        marcador.Tag = camadaSelecionada;

                        string longlat = "(" + marcador.Position.Lat.ToString().Substring(0, 7) + "; ";
                        string longit = marcador.Position.Lng.ToString().Substring(0, 7) + ")";

                        itemCamada.Header = new UCPinTreeView(longlat + longit, "imagem", camadaSelecionada, marcador, this, true);

                        if (camadaSelecionada.TipoCamada != Lang.Label("Marcador"))
                        {
                            ((UCPinTreeView)itemCamada.Header).cbTreeview.Visibility = Visibility.Collapsed;
                        }
                    }
                    else if (imagemEntidade != null)
                    {
                        // In a layer other than Marcador, the marker itself is plain, but its row
                        // still shows the entity's label and icon.
                        itemCamada.Header = new UCPinTreeView(string.IsNullOrEmpty(novaEntidade.Etiqueta) ? novaEntidade.NomeExibicao : novaEntidade.GetEtiqueta(true),
                                                              novaEntidade.Icone,
                                                              camadaSelecionada, 
                                                              marcador, 
                                                              this,
                                                              true);
                        if (camadaSelecionada.TipoCamada != Lang.Label("Marcador"))
                        {
                            ((UCPinTreeView)itemCamada.Header).cbTreeview.Visibility = Visibility.Collapsed;
                        }
                    }

                    itemCamada.Tag = marcador;


                    // Path points get a visible distance/time child and become draggable rows.
                    if (camadaSelecionada.TipoCamada == Lang.Label("Caminho"))
                    {
                        itemCamada.Items.Add(new UCTreeViewCaminho(Lang.Label("Distancia"), Lang.Label("Tempo")));
                        itemCamada.MouseMove += TreeViewItemPinOnMouseMove;
                    }

                    itemSelecionado.Items.Add(itemCamada);
                    camadaSelecionada.Marcadores.Add(marcador);
                    // Polygon and path shapes are redrawn from the full marker list once there are
                    // at least two points. For example, the second point dropped into a path
                    // creates its first segment.
                    if (camadaSelecionada.TipoCamada == Lang.Label("Poligono"))
                    {
                        if (camadaSelecionada.Marcadores.Count > 1)
                        {
                            CriarPoligono(camadaSelecionada);
                        }
                    }
                    else if (camadaSelecionada.TipoCamada == Lang.Label("Caminho") && camadaSelecionada.Marcadores.Count > 1)
                    {
                        CriarCaminho(camadaSelecionada);
                    }
                    mapView.Markers.Add(marcador);
                    // Turns off GMap's option that zooms on the marker under the mouse wheel.
                    mapView.IgnoreMarkerOnMouseWheel = true;

                    // A Marcador layer with a heat map shown has its heat map marker removed and
                    // rebuilt through the layer's UCCamada header, so the new point is included.
                    if (camadaSelecionada.TipoCamada == Lang.Label("Marcador") && camadaSelecionada.Heated)
                    {
                        UCCamada ucCamada = (UCCamada)itemSelecionado.Header;

                        mapView.Markers.Remove(camadaSelecionada.HeatmapMarker);

                        ucCamada.CriarMapaCalor(camadaSelecionada);
                    }

                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            return;
        }

        /// <summary>
        /// Starts a Move drag whose data is the row itself; TvCamadaCaminho_Drop reads that
        /// TreeViewItem back. DoDragDrop blocks until the drop completes or is cancelled.
        /// </summary>
        public void TreeViewItemPinOnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    TreeViewItem marcador = sender as TreeViewItem;

                    if (marcador != null)
                    {
                        DragDrop.DoDragDrop(marcador, marcador, DragDropEffects.Move);
                    }
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Starts a Copy drag of the marker image Border, which GridMapa_Drop reads back to create
        /// a plain marker.
        /// </summary>
        private void MarcadorOnMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Border marcador = sender as Border;

                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        DragDrop.DoDragDrop(marcador, marcador, DragDropEffects.Copy);
                    }
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Public so that code outside these handlers can clear the selection as a map click would.
        /// </summary>
        public void MapMouseLeftButtonDown()
        {
            try
            {
                // Without Ctrl, every highlighted pin (pinImageIn.Tag "true") gets the same
                // AlterarParaCorNegativa call used to highlight it in MapMouseLeftButtonUp, and
                // its flag goes back to "false". With Ctrl held, the highlights stay.
                if (!teclaCtrl)
                {
                    foreach (GMapMarker mapMarker in mapView.Markers)
                    {
                        if (mapMarker.Tag is EntidadeVisual || mapMarker.Tag is LigacaoVisual)
                        {
                            // Only entity and link pins carry a UCPin shape with this string flag;
                            // other markers are skipped by the type test above.
                            if (((UCPin)mapMarker.Shape).pinImageIn.Tag.ToString() == "true")
                            {
                                AlterarParaCorNegativa(mapMarker);

                                ((UCPin)mapMarker.Shape).pinImageIn.Tag = "false";
                            }
                        }
                    }
                }

                // The Ctrl flag lasts for one click; holding Ctrl sets it again through repeated
                // PreviewKeyDown events.
                teclaCtrl = false;

                // The three selection lists are emptied whether or not Ctrl was held.
                this.ligacoesSelecionadas.Clear();
                this.entidadesSelecionadas.Clear();
                this.pinsSelecionados.Clear();

                // The focused marker loses its highlight by going back to a gray stroke of
                // thickness 1.
                if (MarcadorFocado != null)
                {
                    (MarcadorFocado.Shape as UCMarcador).elipse.Stroke = System.Windows.Media.Brushes.Gray;
                    (MarcadorFocado.Shape as UCMarcador).elipse.StrokeThickness = 1;
                    MarcadorFocado = null;
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Handles the end of an area drag. Depending on btnPesquisaAreaPressed, it either runs an
        /// area search or selects the pins inside the rectangle, and it always clears the rectangle
        /// afterwards.
        /// </summary>
        private void MapMouseLeftButtonUp()
        {
            try
            {
                if (!mapView.SelectedArea.IsEmpty)
                {
                    if (btnPesquisaAreaPressed)
                    {
                        // Area search mode: the dialog searches within the selected rectangle, and
                        // any results are shown in SaidaDeDados for the user to choose from.
                        PesquisaEmArea pesquisaEmArea = new PesquisaEmArea(mapView.SelectedArea);
                        pesquisaEmArea.Owner = this;
                        pesquisaEmArea.ShowDialog();
                        if (pesquisaEmArea.DialogResult == true)
                        {
                            if (pesquisaEmArea.entidadesResultadoBusca.Any() || pesquisaEmArea.ligacoesResultadoBusca.Any())
                            {
                                SaidaDeDados ucPesquisaEmArea = new SaidaDeDados(pesquisaEmArea.entidadesResultadoBusca, pesquisaEmArea.ligacoesResultadoBusca, Ferramenta.Mapa);
                                ucPesquisaEmArea.Owner = this;

                                ucPesquisaEmArea.ShowDialog();

                                if (ucPesquisaEmArea._entidadesRetorno != null || ucPesquisaEmArea._ligacoesRetorno != null)
                                {
                                    // Returned entities and links each get their own new Marcador
                                    // layer, so returning both creates two layers.
                                    if (ucPesquisaEmArea._entidadesRetorno != null && ucPesquisaEmArea._entidadesRetorno.Count > 0)
                                    {
                                        List<GMapMarker> marcadoresEntidade = CriaMarcadorComOsAtributosLatitudeELongitudeDaEntidade(ucPesquisaEmArea._entidadesRetorno);
                                        Camada novaCamada = CriarCamadaDoTipoMarcador();

                                        InserirMarcadoresNoMapaDeEntidadeVisualELigacaoVisual(marcadoresEntidade, novaCamada);
                                    }
                                    if (ucPesquisaEmArea._ligacoesRetorno != null && ucPesquisaEmArea._ligacoesRetorno.Count > 0)
                                    {
                                        List<GMapMarker> marcadoresLigacao = CriaMarcadorComOsAtributosLatitudeELongitudeDaLigacao(ucPesquisaEmArea._ligacoesRetorno);
                                        Camada novaCamada = CriarCamadaDoTipoMarcador();

                                        InserirMarcadoresNoMapaDeEntidadeVisualELigacaoVisual(marcadoresLigacao, novaCamada);
                                    }
                                }

                            }
                            else
                            {
                                // With no results, the rectangle and the search mode are reset
                                // before returning, because this path skips the shared reset at
                                // the end of the method.
                                CbMessageBox.Show(Lang.Message("Nenhum_endereco_encontrado"), Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                                mapView.SelectedArea = RectLatLng.Empty;
                                btnPesquisaAreaPressed = false;
                                return;
                            }
                        }


                        // A cancelled search dialog also ends search mode, so the next area drag
                        // selects pins instead.
                        btnPesquisaAreaPressed = false;
                    }
                    else
                    {
                        // Selection mode: each entity or link pin whose position lies inside the
                        // rectangle and is not yet highlighted is highlighted, flagged "true" and
                        // added to the matching list and to pinsSelecionados. Pins already flagged
                        // are skipped, so no pin is added twice.
                        foreach (var marker in mapView.Markers)
                        {
                            PointLatLng point = new PointLatLng(marker.Position.Lat, marker.Position.Lng);
                            if (mapView.SelectedArea.Contains(point))
                            {
                                if (marker.Tag is EntidadeVisual || marker.Tag is LigacaoVisual)
                                {
                                    if (((UCPin)marker.Shape).pinImageIn.Tag.ToString() == "false")
                                    {
                                        AlterarParaCorNegativa(marker);

                                        ((UCPin)marker.Shape).pinImageIn.Tag = "true";

                                        if (marker.Tag is EntidadeVisual ev)
                                        {
                                            entidadesSelecionadas.Add((EntidadeVisual)marker.Tag);
                                        }
                                        else
                                        {
                                            ligacoesSelecionadas.Add((LigacaoVisual)marker.Tag);
                                        }
                                        pinsSelecionados.Add(marker);
                                    }
                                }
                            }
                        }
                    }

                }

                // Cleared in every path that reaches here, so the drawn rectangle does not stay on
                // screen.
                mapView.SelectedArea = RectLatLng.Empty;

            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Tracks modifier state for the mouse handlers. teclaAlt ends up true only when the latest
        /// key is Alt; any other key clears it.
        /// </summary>
        private void Mapa_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            {
                try
                {
                    if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                    {
                        teclaCtrl = true;
                    }

                    // WPF reports Key.System when Alt is involved in the keystroke, so it is
                    // counted as Alt.
                    if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt || e.Key == Key.System)
                    {
                        teclaAlt = true;
                    }

                    else
                    {
                        teclaAlt = false;
                    }
                }
                catch (System.Exception ex)
                {
                    CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                }
            }
        }

        /// <summary>
        /// Releasing Ctrl ends the multi-select flag, and the Alt logic matches PreviewKeyDown, so
        /// releasing Alt leaves teclaAlt true.
        /// </summary>
        private void Mapa_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                {
                    teclaCtrl = false;
                }

                if (e.Key == Key.PrintScreen)
                {
                    // Print Screen renders the current map to an image, adds the watermark and
                    // puts the result on the clipboard.
                    ImageSource imagemAtualDoMapa = mapView.ToImageSource();
                    System.Windows.Clipboard.SetImage(InserirMarcaDagua(imagemAtualDoMapa as BitmapSource));
                }

                if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt || e.Key == Key.System)
                {
                    teclaAlt = true;
                }

                else
                {
                    teclaAlt = false;
                }

            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Filters the search list on every key release, comparing against the lowercased text.
        /// </summary>
        private void Busca_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                string textoBusca = ((System.Windows.Controls.TextBox)sender).Text.ToLower();

                foreach (TreeViewItem item in tvBusca.Items)
                {
                    // Entity and link rows are filtered by their JSON attributes in
                    // FiltrarListaDeResultados. Other rows are shown only when the marker
                    // position's ToString contains the lowercased text.
                    if (item.Tag is EntidadeVisual ev)
                    {
                        JObject atributos = ev.Entidade.GetJAtributos();

                        FiltrarListaDeResultados(item, atributos, textoBusca);
                    }
                    else if (item.Tag is LigacaoVisual lv)
                    {
                        JObject atributos = lv.Ligacao.GetJAtributos();

                        FiltrarListaDeResultados(item, atributos, textoBusca);
                    }
                    else if (((item.Header as UCItensMapa).stk_Item.Tag as GMapMarker).Position.ToString().Contains(textoBusca))
                    {
                        item.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        item.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds the search list from every marker on the map. The tbBuscaSelecionada flag limits
        /// this to the first click until tiCamadas_PreviewMouseLeftButtonUp resets it.
        /// </summary>
        private void tiBusca_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!tbBuscaSelecionada)
                {
                    tbBuscaSelecionada = true;
                    tvBusca.Items.Clear();
                    foreach (GMapMarker mapMarker in mapView.Markers)
                    {
                        TreeViewItem tvItem = new TreeViewItem();
                        if (mapMarker.Tag is EntidadeVisual)
                        {
                            Entidade ent = ((EntidadeVisual)mapMarker.Tag).Entidade;
                            tvItem.Header = new UCItensMapa(this, ent.GetEtiqueta(true), ent.Icone, mapMarker, true);
                        }
                        else if (mapMarker.Tag is LigacaoVisual)
                        {
                            // Link rows use their label with the fixed "LigacaoAzul" icon name.
                            tvItem.Header = new UCItensMapa(this, ((LigacaoVisual)mapMarker.Tag).Ligacao.GetEtiqueta(true), "LigacaoAzul", mapMarker, false);
                        }
                        else
                        {
                            // Plain markers are labelled by coordinates cut to nine characters
                            // each, e.g. -23.550520 gives "-23.55052".
                            string longlat = "(" + mapMarker.Position.Lat.ToString().Substring(0, 9) + "; ";
                            string longit = mapMarker.Position.Lng.ToString().Substring(0, 9) + ")";
                            tvItem.Header = new UCItensMapa(this, longlat + longit, "", mapMarker, false);
                        }
                        // The row keeps the marker's Tag so Busca_PreviewKeyUp can tell entity,
                        // link and plain rows apart.
                        tvItem.Tag = mapMarker.Tag;
                        tvBusca.Items.Add(tvItem);
                    }

                    // Clears the layer selection while the search tab is in use.
                    if (tvCamadas.SelectedItem != null)
                    {
                        (tvCamadas.SelectedItem as TreeViewItem).IsSelected = false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tiCamadas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Returning to the layers tab resets the flag and the search text, so the next
                // visit to the search tab rebuilds the list from the current markers.
                tbBuscaSelecionada = false;
                this.tbBusca.Text = "";
                return;
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnClicarOuArrastarComMouse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ToggleButton toggleButton = (ToggleButton)sender;

                // The button's CommandParameter must hold a MouseHandlingMode; any other value
                // makes the cast throw, and the error is shown below.
                DefinideMouseHandlingMode((MouseHandlingMode)toggleButton.CommandParameter);
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Reorders a path layer when one of its point rows is dropped onto another. The sender is
        /// the layer's TreeViewItem, and the dragged row comes from TreeViewItemPinOnMouseMove.
        /// </summary>
        public void TvCamadaCaminho_Drop(object sender, DragEventArgs e)
        {
            try
            {
                TreeViewItem item = sender as TreeViewItem;
                TreeViewItem _item = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;
                // Acts only when the drop lands on a point row; a drop anywhere else leaves the
                // order unchanged.
                if (e.Source is UCPinTreeView)
                {
                    TreeViewItem objDragDestination = ((e.Source as UCPinTreeView).Parent as TreeViewItem);
                    int destido = item.Items.IndexOf(_item);
                    int destino = item.Items.IndexOf(objDragDestination);

                    // The dragged row is removed first and then inserted at the target's index
                    // taken before the removal. Dragging from index 3 onto index 1 puts it before
                    // the target; dragging from 1 onto 3 puts it after the target, because the
                    // removal shifts the target to 2.
                    item.Items.RemoveAt(destido);
                    item.Items.Insert(destino, _item);
                }
                else
                {
                    return;
                }
                // Marking the event handled stops it from bubbling on to enclosing handlers.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                var camadaAlterada = item.Tag as Camada;
                // The layer's marker order is rebuilt from the new tree order using each point
                // row's Tag. Only UCPinTreeView rows count, so the distance and time rows are
                // skipped.
                camadaAlterada.Marcadores.Clear();
                foreach (TreeViewItem it in item.Items)
                {
                    if (it.Header is UCPinTreeView)
                    {
                        camadaAlterada.Marcadores.Add(it.Tag as GMapMarker);
                    }
                }
                // The path is redrawn only when at least two points remain to join.
                if (camadaAlterada.Marcadores.Count > 1)
                {
                    CriarCaminho(camadaAlterada);
                }

            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void MapView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The cursor stands for the mouse mode: Arrow means selection, so map dragging is
                // turned off; any other cursor clears the selection and allows dragging again.
                if (mapView.Cursor == Cursors.Arrow)
                {
                    mapView.CanDragMap = false;

                    MapMouseLeftButtonDown();
                }
                else
                {
                    MapMouseLeftButtonDown();

                    mapView.CanDragMap = true;
                }


                if (MarcadorFocado != null)
                {
                    (MarcadorFocado.Shape as UCMarcador).elipse.Stroke = System.Windows.Media.Brushes.Gray;
                    (MarcadorFocado.Shape as UCMarcador).elipse.StrokeThickness = 1;
                    MarcadorFocado = null;
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
