//////////////////////////////////////////////////////////////////////////////////////////////
// ARQUIVO : MapaMain.xaml.cs
// CONTEUDO: Class referente a tela principal do módulo Mapa, responsável por carregar as camadas, criar os eventos principais, gerar novas camadas, abrir camadas (arquivo) e outros.
// CRIAÇÃO : 18/10/2018
//////////////////////////////////////////////////////////////////////////////////////////////
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using MathNet.Numerics.LinearAlgebra;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ProgressBar;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using Cursors = System.Windows.Input.Cursors;
using GFont = System.Drawing.Font;
using GFontStyle = System.Drawing.FontStyle;
using GPen = System.Drawing.Pen;
using GPoint = System.Drawing.Point;
using GSizeF = System.Drawing.SizeF;
using MessageBox = System.Windows.MessageBox;
using RichTextBox = System.Windows.Controls.RichTextBox;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para MapaMain.xaml
    /// </summary>
    public partial class MapaMain : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Handles the map window's ribbon commands, sets up and resets the map control, and
        /// imports entities and calls sent by another tool into a marker layer. Selection state is
        /// kept in three parallel collections (entidadesSelecionadas, ligacoesSelecionadas,
        /// pinsSelecionados) that select-all fills and delete-selected empties together.
        /// CarregarDadosRecebidosDeOutraFerramenta splits the received entities into ERBs and the
        /// rest, then runs the entity step, the call step and the ERB step in that order. The
        /// entity and call steps share camadaImportacao and tviCamadaImportacao, so the layer
        /// resolved by the first is reused by the second through ValidarCamadaSelecionada. UI
        /// controls are only touched inside Dispatcher.Invoke.
        /// </summary>
        private void btnConjunto_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Both checks must pass before the dialog opens; either one returning false ends
                // the command silently here.
                if (!App.VerificaSeUsuarioEstaLogado()) return;
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(_solrezo.Caseboard.Entities.Ferramenta.Mapa, true)) return;

                // Clearing the import layer makes the next import resolve its target layer again,
                // from the tree selection or a new layer, instead of reusing the previous one.
                tviCamadaImportacao = null;
                Conjuntos conjunto = new Conjuntos(-1, this);
                conjunto.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSelecionarTudo_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only markers tagged with an EntidadeVisual or LigacaoVisual are selectable, so
                // heatmap or other untagged markers are skipped.
                foreach (GMap.NET.WindowsPresentation.GMapMarker m in mapView.Markers)
                {
                    if (m.Tag != null)
                    {
                        if (m.Tag is EntidadeVisual || m.Tag is LigacaoVisual)
                        {
                            // The pin's inner Tag holds the text "false" or "true" as the
                            // selection flag, so already selected pins are skipped and running
                            // select-all twice adds no duplicates to the three lists.
                            if (((UCPin)m.Shape).pinImageIn.Tag.ToString() == "false")
                            {
                                AlterarParaCorNegativa(m);

                                //Atualiza a propriedade Tag do StackPanel localizado na classe UCPin, indicando que o mesmo está selecionado
                                //Utilizado para alterar as cores dos itens selecionados na hora que altera o Layer
                                ((UCPin)m.Shape).pinImageIn.Tag = "true";

                                // Each selected marker goes into exactly one of the two typed
                                // lists and always into pinsSelecionados, keeping the three
                                // collections in step.
                                if (m.Tag is EntidadeVisual)
                                {
                                    entidadesSelecionadas.Add((EntidadeVisual)m.Tag);
                                }
                                else
                                {
                                    ligacoesSelecionadas.Add((LigacaoVisual)m.Tag);
                                }

                                pinsSelecionados.Add(m);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnExcluirSelecionados_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Removal runs off pinsSelecionados, so only pins recorded as selected are deleted
                // from the map and from the typed lists.
                foreach (GMap.NET.WindowsPresentation.GMapMarker p in pinsSelecionados)
                {
                    mapView.Markers.Remove(p);
                    if (p.Tag is EntidadeVisual)
                    {
                        entidadesSelecionadas.Remove((EntidadeVisual)p.Tag);
                    }
                    if (p.Tag is LigacaoVisual)
                    {
                        ligacoesSelecionadas.Remove((LigacaoVisual)p.Tag);
                    }
                }

                // The tree cleanup runs while pinsSelecionados still holds the removed pins; the
                // list is emptied only afterwards.
                ExcluirSelecionadosDaTreeview();
                pinsSelecionados.Clear();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Altera o cursor padrão do Mapa entre o evento de clicar onde somente navega entre as camadas do mapa (Hand), ou onde o usuário pode 
        /// clicar e arrastar o mapa (Arrow).
        /// </summary>
        private void btnAlterarCursor_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Acts as a toggle: an Arrow cursor switches to Hand with dragging and panning on;
                // any other cursor, Hand included, switches back to Arrow with dragging off.
                if (mapView.Cursor.Equals(Cursors.Arrow))
                {
                    mapView.Cursor = Cursors.Hand;
                    mapView.CanDragMap = true;
                    DefinideMouseHandlingMode(Entities.MouseHandlingMode.Panning);
                }
                else
                {
                    mapView.Cursor = Cursors.Arrow;
                    mapView.CanDragMap = false;
                    DefinideMouseHandlingMode(Entities.MouseHandlingMode.Arrow);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void CarregarEventosRibbonCustomizado()
        {
            // Both formatting controls receive this window's handlers and ribbon buttons, so their
            // events are handled by methods of this class.
            this.ucFormatarMarcador = new UCFormatarMarcador(SldTamanhoPin_ValueChanged, CppCorMarcador_SelectedBrushChanged, btnCorMarcador, CppCorIcone_SelectedBrushChanged, btnCorIcone, CbMostrarEtiquetaEntidade_SelectionChanged) { };

            this.ucFormatarFonte = new UCFormatarFonte(CbNomeFonte_SelectionChanged, CbTamanhoFonte_SelectionChanged, CppCorFonte_SelectedBrushChanged, btnCorFonte, btnEtiquetaNegrito, btnEtiquetaItalico, btnEtiquetaSublinhado, btnEtiquetaTachado, btnEtiquetaAlinharEsquerda, btnEtiquetaAlinharCentro, btnEtiquetaAlinharDireita) { };
        }

        private void CarregarMapas()
        {
            string hex = "#FF999999";
            // ServerAndCache lets tiles come from the server and be stored in the cache set by
            // CacheLocation below.
            GMaps.Instance.Mode = AccessMode.ServerAndCache;
            GMap.NET.MapProviders.GMapProvider.Language = GMap.NET.LanguageType.PortugueseBrazil;
            GMap.NET.MapProviders.GMapProviders.HereMap.AppId = "YOUR_HERE_APP_ID";
            GMap.NET.MapProviders.GMapProviders.HereMap.AppCode = "YOUR_HERE_APP_CODE";
            GMap.NET.MapProviders.GMapProviders.HereHybridMap.AppId = "YOUR_HERE_APP_ID";
            GMap.NET.MapProviders.GMapProviders.HereHybridMap.AppCode = "YOUR_HERE_APP_CODE";
            GMap.NET.MapProviders.GMapProviders.HereTerrainMap.AppId = "YOUR_HERE_APP_ID";
            GMap.NET.MapProviders.GMapProviders.HereTerrainMap.AppCode = "YOUR_HERE_APP_CODE";

            // The proxy from the application's network settings is set on GMapProvider for every
            // provider, before the provider is chosen.
            GMapProvider.WebProxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
            // Inicialmente selecionado é o GoogleMapProvider
            mapView.MapProvider = GMap.NET.MapProviders.GMapProviders.GoogleMap;

            // Zoom limits bound the levels the user can reach with the wheel or controls.
            mapView.MinZoom = 3;
            mapView.MaxZoom = 20;
            // Tiles are cached in the executable's startup folder.
            mapView.CacheLocation = System.Windows.Forms.Application.StartupPath;
            // Posição inicial do mapa - Brasil
            mapView.Position = new PointLatLng(-8.352310049356104, -55.31686399773168);
            mapView.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            mapView.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            //Desabilita a linha de grade
            mapView.ShowTileGridLines = false;
            // Inicializa o mapa com o zoom abaixo
            mapView.Zoom = 2;
            // Define que o scroll do mouse, ao aumentar ou diminuir o zoom do mapa, irá aproximar/afastar o ponto onde o mouse está apontando. 
            // Antes do uso dessa propriedade o scroll estava com zoom na posição 0,0, ou seja, no canto superior esquerdo do mapa.
            mapView.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionWithoutCenter;
            mapView.CanDragMap = true;
            // Desabilita a exibição do ícone que mostra a entidade no centro do mapa
            mapView.ShowCenter = false;
            // Habilita a navegação pelo mapa (movimentar o mapa arrastando) com o botão esqerdo do mouse pressionado
            mapView.DragButton = System.Windows.Input.MouseButton.Left;
            // Faz com que o mapa não faça zoom ao mexer o scroll do mouse em cima dos ícones existentes no mapa.
            mapView.IgnoreMarkerOnMouseWheel = true;
            // Each call to this method attaches these handlers again, so running it more than once
            // would fire each handler several times per event.
            mapView.OnMapDrag += MapView_OnMapDrag;
            mapView.MouseLeftButtonDown += MapView_MouseLeftButtonDown;
            mapView.MouseLeftButtonUp += MapView_MouseLeftButtonUp;
            mapView.MouseRightButtonDown += MapView_MouseRightButtonDown;
            mapView.MouseRightButtonUp += MapView_MouseRightButtonUp;
            mapView.SelectionPen.Thickness = 0.5;
            mapView.SelectionPen.Brush = hex.GetBrushFromHex();
            // Replacing the leading FF pair with 59 keeps the same grey as the selection pen but
            // makes the area fill translucent in #AARRGGBB notation.
            mapView.SelectedAreaFill = hex.Replace("#FF", "#59").GetBrushFromHex();

            System.Net.WebClient wc = new System.Net.WebClient();
            wc.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
        }

        private void LimparMapa()
        {
            // Each layer's markers are removed from the map and their lists cleared before the
            // layer list itself is emptied.
            foreach (Camada c in lstCamadas)
            {
                // The heatmap marker is removed from the map and its own contents cleared when the
                // layer is flagged heated or has one.
                if (c.Heated || c.HeatmapMarker != null)
                {
                    mapView.Markers.Remove(c.HeatmapMarker);
                    c.HeatmapMarker.Clear();
                }

                foreach (GMap.NET.WindowsPresentation.GMapMarker marker in c.Marcadores)
                {
                    mapView.Markers.Remove(marker);
                }

                c.Marcadores.Clear();
                c.MarcadoresManobra.Clear();

            }
            // A fresh Mapa replaces the old one, so nothing from the previous map carries over.
            mapa = new _solrezo.Caseboard.Entities.Mapa();
            lstErbs.Clear();
            lstCamadas.Clear();
            tvCamadas.Items.Clear();
            pontosManobra.Clear();
            pontosShape.Clear();
            entidadesSelecionadas.Clear();
            ligacoesSelecionadas.Clear();
            pinsSelecionados.Clear();

            // Import, file and key state are reset so that a later import creates or selects its
            // layer from scratch.
            NomeDoArquivoImportadorSalvo = "";
            tviCamadaImportacao = null;
            camadaImportacao = null;
            DadosArquivosImportadorAoAbrir = "";
            ArquivoMapa = null;
            teclaCtrl = false;
            btnPesquisaAreaPressed = false;

            // A final clear also drops any marker that was on the map without belonging to a
            // layer.
            mapView.Markers.Clear();
        }

        /// <summary>
        /// Appends the received lists to Entidades and Ligacoes, then plots them; the progress bar
        /// stays visible and indeterminate until all three steps finish.
        /// </summary>
        public async Task CarregarDadosRecebidosDeOutraFerramenta(List<Entidade> entidades, List<Ligacao> ligacoes, string nomeCamada)
        {
            // Dispatcher.Invoke runs synchronously on the UI thread, so the progress bar is shown
            // before any work starts, whatever thread calls this method.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.Visibility = Visibility.Visible;
                ucProgressBar.progressBar.IsIndeterminate = true;
                ucProgressBar.SetLabel(Lang.Message("Carregando_Dados"));
            });

            List<Entidade> entidadesSemlatLong = null;
            List<Entidade> erbsMapa = null;


            // An empty list is turned into null so every later check treats "none received" and
            // "empty" the same way; only non-empty lists are appended to the stored collections.
            if (entidades != null)
            {
                if (entidades.Count == 0)
                    entidades = null;
                else
                    Entidades.AddRange(entidades);
            }

            if (ligacoes != null)
            {
                if (ligacoes.Count == 0)
                    ligacoes = null;
                else
                    Ligacoes.AddRange(ligacoes);
            }

            // Splitting only happens when entities were received; otherwise both split lists stay
            // null and their steps are skipped.
            if (entidades != null)
                (entidadesSemlatLong, erbsMapa) = ValidarTipoDeEntidadeRecebida(entidades);

            // Entities are processed before calls, so a layer resolved for the entities is already
            // in tviCamadaImportacao when the call step runs and is reused there.
            if (entidadesSemlatLong != null || ligacoes != null)
            {
                if(entidadesSemlatLong != null && entidadesSemlatLong.Count > 0)
                    await CriarEntidadesImportadas(entidadesSemlatLong, nomeCamada);
                
                if(ligacoes != null && ligacoes.Count > 0)
                    await CriarLigacoesImportadas(ligacoes, nomeCamada);
            }

            // ERB creation is synchronous and not awaited; it builds tree items for cells rather
            // than markers on a layer.
            if(erbsMapa != null && erbsMapa.Count > 0)
                CriarERBsImportadas(erbsMapa);

            // Hides the progress bar and clears its label once every step has returned.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.SetLabel("");
                ucProgressBar.Visibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Resolves the import layer on the UI thread, then geocodes and plots the entities;
        /// entities the lookup could not place end up in EntidadesSemCoordenadas.
        /// </summary>
        private async Task CriarEntidadesImportadas(List<Entidade> entidades, string nomeCamada)
        {
            List<Entidade> naoEncontradas = new List<Entidade>();

            // Records, before the layer is resolved, whether an import layer already existed; the
            // plotting below only runs when none existed at that moment.
            bool camadaImportacaoNula = false;
            Application.Current.Dispatcher.Invoke(() =>
            {
                ucProgressBar.SetLabel(Lang.Message("Criando_camada_de_itens_importados"));

                // The flag is read inside the same Invoke that may assign tviCamadaImportacao, so
                // it reflects the state before this call changed it.
                if (tviCamadaImportacao == null)
                    camadaImportacaoNula = true;

                // Se o usuário não selecionar nenhuma camada ao importar os endereços
                // Cria uma camada com o nome do arquivo importado e seta a camadaSelecionada criada
                // Se já tiver sido criada uma camada ao importar os itens, a mesma camada será utilizada
                // Todos os endereços importados anteriormente no mapa serão inseridos nessa camada criada
                if (tvCamadas.SelectedItem == null && tviCamadaImportacao == null)
                {
                    (Camada camCriada, TreeViewItem tviCamCriada) = CriarCamada(nomeCamada);
                    camadaImportacao = camCriada;
                    tviCamadaImportacao = tviCamCriada;
                }
                else
                {
                    (Camada camSelecionada, TreeViewItem tvi) = ValidarCamadaSelecionada();
                    camadaImportacao = camSelecionada;
                    tviCamadaImportacao = tvi;
                }
            });



            // A null layer means ValidarCamadaSelecionada rejected the selection and already
            // showed a warning, so nothing is plotted.
            if (camadaImportacao != null)
            {
                if (camadaImportacaoNula) // Se a camada de importação null, o usuário selecionou uma camada caso contrário foi criado
                {
                    List<GMapMarker> marcadoresEntidade = new List<GMapMarker>();

                    // The lookup fills naoEncontradas as a side effect with the entities it could
                    // not place.
                    List<EntidadeMapa> entidadeMapa = await RetornaEntidadesComLatitudeELongitude(entidades, naoEncontradas);

                    foreach (EntidadeMapa em in entidadeMapa)
                    {
                        // A coordinate of exactly 0 on either axis is treated as missing, so such
                        // entities get no marker.
                        if (em.Latitude != 0 && em.Longitude != 0)
                        {
                            Double lat, lng;
                            string latitude = em.Latitude.ToString();
                            string longitude = em.Longitude.ToString();

                            // The value is turned into text and parsed back; if parsing fails,
                            // TryParse leaves 0 in the out variable and the marker is placed at
                            // that 0.
                            Double.TryParse(latitude, out lat);
                            Double.TryParse(longitude, out lng);

                            GMapMarker m = new GMapMarker(new PointLatLng(lat, lng));

                            // The coordinates are also written into the entity's attributes before
                            // it is wrapped for display, so the entity carries the position it was
                            // plotted at.
                            AtualizarLatitudeLongitudeDaEntidade(em, lat, lng);
                            EntidadeVisual ev = new EntidadeVisual(em._Entidade, new Point(0, 0), TipoEntidade.Icone, false);
                            m.Tag = ev;
                            marcadoresEntidade.Add(m);
                        }
                    }

                    // All markers for this batch are inserted together into the resolved layer.
                    await InserirMarcadoresNoMapaDeEntidadeVisualELigacaoVisual(marcadoresEntidade, camadaImportacao);
                }

            }

            // Only entities the lookup failed on are recorded; entities skipped for zero
            // coordinates are not added here.
            if (naoEncontradas.Any())
                EntidadesSemCoordenadas.AddRange(naoEncontradas);
        }

        /// <summary>
        /// Atualiza os atributos de json adicinando o atributo latitude e longitude da entidade
        /// </summary>
        private void AtualizarLatitudeLongitudeDaEntidade(EntidadeMapa entidadeMapa, double latitude, double longitude)
        {
            // Entities without an underlying _Entidade are left untouched.
            if (entidadeMapa._Entidade == null) return;

            // Both coordinates are written into the same JObject, which is stored back once at the
            // end.
            Newtonsoft.Json.Linq.JObject jatributo = entidadeMapa._Entidade.GetJAtributos();
            Entities.AtributoHelperSetParametros parameters = new Entities.AtributoHelperSetParametros()
            {
                GerarHash = false,
                MascaraCustomizada = "",
                ValorAtributo = latitude.ToString(),
                AtributoModelo = Entities.AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == "Latitude")
            };
            // The attribute model is looked up by Nome, so if no default attribute is named
            // "Latitude" the model passed is null.
            Entities.AtributoHelper.SetValorAtributo(jatributo, parameters);

            parameters = new Entities.AtributoHelperSetParametros()
            {
                GerarHash = false,
                MascaraCustomizada = "",
                ValorAtributo = longitude.ToString(),
                AtributoModelo = Entities.AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == "Longitude")
            };
            Entities.AtributoHelper.SetValorAtributo(jatributo, parameters);

            // The updated attributes only take effect on the entity through this write-back.
            entidadeMapa._Entidade.SetJAtributos(jatributo, true);
        }

        /// <summary>
        /// Mirrors CriarEntidadesImportadas. Calls are plotted on the resolved import layer,
        /// whether it was set by the preceding entity step or created here.
        /// </summary>
        private async Task CriarLigacoesImportadas(List<Ligacao> ligacoes, string nomeCamada)
        {
            // Unlike the entity step, this step does not check whether an import layer existed
            // before, so calls are plotted on whichever layer is resolved here.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Se o usuário não selecionar nenhuma camada ao importar os endereços
                // Cria uma camada com o nome do arquivo importado e seta a camadaSelecionada criada
                // Se já tiver sido criada uma camada ao importar os itens, a mesma camada será utilizada
                // Todos os endereços importados anteriormente no mapa serão inseridos nessa camada criada
                if (tvCamadas.SelectedItem == null && tviCamadaImportacao == null)
                {
                    (Camada camCriada, TreeViewItem tviCamCriada) = CriarCamada(nomeCamada);
                    camadaImportacao = camCriada;
                    tviCamadaImportacao = tviCamCriada;
                }
                else
                {
                    (Camada camSelecionada, TreeViewItem tvi) = ValidarCamadaSelecionada();
                    camadaImportacao = camSelecionada;
                    tviCamadaImportacao = tvi;
                }
            });

            // Calls are plotted whenever an import layer was resolved above.
            if (camadaImportacao != null)
            {
                List<GMap.NET.WindowsPresentation.GMapMarker> marcadoresLigacoes = new List<GMap.NET.WindowsPresentation.GMapMarker>();

                // Each call comes back paired with its looked-up position.
                List<LigacaoMapa> ligacaoMapa = await RetornaLigacoesComLatitudeELongitude(ligacoes);

                foreach (LigacaoMapa lm in ligacaoMapa)
                {
                    // As with entities, a 0 on either axis means no marker for that call.
                    if (lm.Latitude != 0 && lm.Longitude != 0)
                    {
                        Double lat, lng;
                        string latitude = lm.Latitude.ToString();
                        string longitude = lm.Longitude.ToString();
                        Double.TryParse(latitude, out lat);
                        Double.TryParse(longitude, out lng);

                        GMapMarker m = new GMapMarker(new PointLatLng(lat, lng));

                        // Both endpoints are wrapped as icon visuals at the origin point, since
                        // the map marker's position, not this point, places the call.
                        EntidadeVisual evA = new EntidadeVisual(lm._Ligacao.EntidadeA, new Point(0, 0), TipoEntidade.Icone, false);
                        EntidadeVisual evB = new EntidadeVisual(lm._Ligacao.EntidadeB, new Point(0, 0), TipoEntidade.Icone, false);

                        // Labels are added to the endpoint visuals before the LigacaoVisual is
                        // built from them.
                        evA.InserirEtiqueta();
                        evB.InserirEtiqueta();

                        // One marker per call carries the whole call, with both endpoints, in its
                        // Tag.
                        LigacaoVisual lv = new LigacaoVisual(lm._Ligacao, evA, evB, false);

                        m.Tag = lv;
                        marcadoresLigacoes.Add(m);
                    }
                }
                // Call markers go into the same layer the entity markers would use when both steps
                // resolve the same import layer.
                await InserirMarcadoresNoMapaDeEntidadeVisualELigacaoVisual(marcadoresLigacoes, camadaImportacao);
            }
        }

        /// <summary>
        /// Turns each received ERB entity into an ERB record and adds it to the tree, keeping only
        /// those whose latitude, longitude, azimuth and radius are all nonzero.
        /// </summary>
        private void CriarERBsImportadas(List<Entidade> erbs)
        {

            int countErbsImportadas = 0;
            int countErbImportadasComErro = 0;

            // The parameter objects are built once outside the loop and reused for every ERB;
            // coordinates are matched by NomeExibicao.
            Entities.AtributoHelperGetParametros parameters = new Entities.AtributoHelperGetParametros()
            {
                AplicarMascara = false,
                RetornarComoString = false,
                AtributoModelo = Entities.AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.NomeExibicao == "Latitude")
            };

            Entities.AtributoHelperGetParametros parametersLongitude = new Entities.AtributoHelperGetParametros()
            {
                AplicarMascara = false,
                RetornarComoString = false,
                AtributoModelo = Entities.AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.NomeExibicao == "Longitude")
            };

            // This object has no fixed attribute model; it is reassigned to the azimuth or radius
            // model just before each read.
            Entities.AtributoHelperGetParametros parametersSemMascara = new Entities.AtributoHelperGetParametros()
            {
                AplicarMascara = false,
                RetornarComoString = false
            };

            foreach (Entidade erb in erbs)
            {
                var latitude = EntidadeHelper.GetValorAtributo(erb, parameters);
                var longitude = EntidadeHelper.GetValorAtributo(erb, parametersLongitude);

                // An ERB with no stored value for either coordinate is skipped without being
                // counted.
                if (latitude != null && longitude != null)
                {
                    // The counter rises before validation, so rejected ERBs still use up a number;
                    // with the first kept, the second rejected and the third kept, the names end
                    // in (1) and (3).
                    countErbsImportadas++;
                    string latErb = latitude.ToString();
                    string longErb = longitude.ToString();

                    Double lat, lon;
                    Double.TryParse(latErb, out lat);
                    Double.TryParse(longErb, out lon);

                    ERB novaErb = new ERB();
                    novaErb.Latitude = lat;
                    novaErb.Longitude = lon;
                    novaErb.Nome = Lang.Label("ERB_Importada") + " (" + countErbsImportadas.ToString() + ")";
                    novaErb.Cor = new CorVisual("Black", "#000000".GetBrushFromHex());

                    // The attribute is matched by semantic type against both the localized label
                    // and the literal text, so either form is accepted.
                    var azimute = erb.EntidadeModelo.Atributos.FirstOrDefault(atr => (atr.TipoSemantico == Lang.Label("Azimute") || atr.TipoSemantico == "Azimute"));
                    if (azimute != null)
                    {
                        parametersSemMascara.AtributoModelo = azimute;
                        // A missing value gives a null string, which Convert.ToInt32 turns into 0;
                        // text that is not an integer, such as a decimal, throws here and is not
                        // caught in this method.
                        novaErb.Azimute = Convert.ToInt32(EntidadeHelper.GetValorAtributo(erb, parametersSemMascara)?.ToString());
                    }
                        

                    var raio = erb.EntidadeModelo.Atributos.FirstOrDefault(atr => (atr.TipoSemantico == Lang.Label("Raio") || atr.TipoSemantico == "Raio"));
                    if (raio != null)
                    {
                        parametersSemMascara.AtributoModelo = raio;
                        novaErb.Raio = Convert.ToInt32(EntidadeHelper.GetValorAtributo(erb, parametersSemMascara)?.ToString());
                    }

                    // Any of the four values being 0 sends the ERB to the error count, so an
                    // azimuth of exactly 0 is rejected too.
                    bool verificaAzimuteComZero = novaErb.Azimute == 0 ? false : true;
                    bool verificaRaioComZero = novaErb.Raio == 0 ? false : true;
                    bool verificaLatComZero = novaErb.Latitude == 0 ? false : true;
                    bool verificaLongComZero = novaErb.Longitude == 0 ? false : true;

                    if (verificaAzimuteComZero && verificaRaioComZero && verificaLatComZero && verificaLongComZero)
                    {
                        // The tree item is created on the UI thread through the dispatcher.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            RecriaTreeViewItemDeERBS(novaErb);
                        });
                    }
                    else
                    {
                        countErbImportadasComErro++;
                    }

                }
            }
        }

        /// <summary>
        /// Builds a marker-type layer, adds it to the tree and to lstCamadas, marks the map as
        /// changed and returns both the layer and its tree item.
        /// </summary>
        private (Camada, TreeViewItem) CriarCamada(string nomeCamada)
        {
            Camada camada = new Camada();
            camada.Nome = nomeCamada;
            camada.Imagem = "Mapa_Camada_Marcador";
            // The type is the same localized label that ValidarCamadaSelecionada compares against,
            // so a layer created here always passes that check.
            camada.TipoCamada = Lang.Label("Marcador");
            camada.ID = camada.GetHashCode();
            camada.Cor = new CorVisual("Black", "#000000".GetBrushFromHex());

            TreeViewItem tvi = new TreeViewItem();

            UCCamada ucCamada = new UCCamada(camada.Nome, camada.Imagem, camada, this);

            tvi.Header = ucCamada;
            tvi.Tag = camada;
            tvi.IsExpanded = true;
            // The layer is registered in the tree and in lstCamadas together, which LimparMapa
            // relies on when clearing both.
            tvCamadas.Items.Add(tvi);
            lstCamadas.Add(camada);
            MapaAlterado = true;

            return (camada, tvi);

        }

        /// <summary>
        /// Same registration steps as CriarCamada, with a fixed localized name and its own image
        /// for entries without a found address.
        /// </summary>
        private (Camada, TreeViewItem) CriarCamadaEnderecosNaoEncontrados()
        {
            Camada camada = new Camada();
            camada.Nome = Lang.Label("Enderecos_nao_encontrados");
            camada.Imagem = "Mapa_Endereco_Nao_Encotrado";
            camada.TipoCamada = Lang.Label("Marcador");
            camada.ID = camada.GetHashCode();
            camada.Cor = new CorVisual("Black", "#000000".GetBrushFromHex());

            TreeViewItem tvi = new TreeViewItem();

            UCCamada ucCamada = new UCCamada(camada.Nome, camada.Imagem, camada, this);

            tvi.Header = ucCamada;
            tvi.Tag = camada;
            tvi.IsExpanded = true;
            tvCamadas.Items.Add(tvi);
            lstCamadas.Add(camada);
            MapaAlterado = true;

            return (camada, tvi);
        }

        /// <summary>
        /// Chooses the target layer for an import and accepts it only when it is a marker layer;
        /// otherwise it warns the user and returns a pair of nulls.
        /// </summary>
        private (Camada, TreeViewItem) ValidarCamadaSelecionada()
        {
            Camada camSelecionada = null;
            TreeViewItem tvi = null;


            // An existing import layer takes priority over the current tree selection, so later
            // imports keep going to the same layer.
            if (tviCamadaImportacao != null)
            {
                tvi = tviCamadaImportacao;
            }
            else
            {
                tvi = tvCamadas.SelectedItem as TreeViewItem;
            }

            camSelecionada = tvi.Tag as Camada;

            //valida se a camada selecionada no momento é do tipo marcador, apenas para importar endereços
            if (camSelecionada != null)
            {
                // Comparing against the localized label means the check follows the current
                // language's text for the marker type.
                if (camSelecionada.TipoCamada != Lang.Label("Marcador"))
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_camada_do_tipo_Marcador_para_realizar_a_importacao"), Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    // Callers assign this pair directly, so a rejection also clears
                    // tviCamadaImportacao and the next import resolves its layer again.
                    return (null, null);
                }
                else
                {
                    return (camSelecionada, tvi);
                }
            }
            else
            {
                CbMessageBox.Show(Lang.Message("Selecione_uma_camada_do_tipo_Marcador_para_realizar_a_importacao"), Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return (null, null);
            }
        }

        /// <summary>
        /// Splits the received entities into two lists by semantic type; each entity lands in
        /// exactly one of them.
        /// </summary>
        private (List<Entidade>, List<Entidade>) ValidarTipoDeEntidadeRecebida(List<Entidade> entidades)
        {
            // Entities whose type is not the localized ERB label go to the marker path and are
            // geocoded later; ERBs are read from their own coordinate attributes.
            List<Entidade> entidadesSemlatLong = entidades.Where(ent => ent.EntidadeModelo.TipoSemantico != Lang.Label("ERB")).ToList();
            List<Entidade> erbsMapa = entidades.Where(ent => ent.EntidadeModelo.TipoSemantico == Lang.Label("ERB")).ToList();

            return (entidadesSemlatLong, erbsMapa);
        }
    }
}
