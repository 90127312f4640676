/*
 * Geocodes address links, plots link and entity markers on the GMap.NET map, and hands the current
 * selection to other analysis tools. Address lookup goes through the HERE geocoding services. A
 * postal code is resolved to a point, reverse-geocoded to a street, state and city, and then
 * geocoded again as a full address. Plotting runs each UI change through the application
 * dispatcher, so the marker loop can run off the UI thread while it updates the progress bar, the
 * map and the layer tree. Layer creation shares the lstCamadas list and the tvCamadas tree with
 * the plotting code. The map type switch and the send-to-tool dispatch read the window's selection
 * and provider state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using _solrezo.Caseboard.UI;
using _solrezo.Caseboard.Entities;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Net.Http;
using System.Threading.Tasks;
using GMap.NET.MapProviders;
using _solrezo.Languages;
using System.Windows.Markup;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for MapaMain.xaml
    /// </summary>
    public partial class MapaMain : 
        Syncfusion.Windows.Shared.ChromelessWindow
    {

        /// <summary>
        /// Only links whose model has the semantic type "Endereço" can produce a result. Four
        /// attributes are looked up by display name, and the same getParametros object is reused by
        /// setting AtributoModelo before each read, so the caller's object ends up holding the last
        /// attribute found. Each local starts as "" and becomes null only when its attribute exists
        /// but GetValorAtributo gives null. A missing attribute therefore still counts as present.
        /// For example, a link with no Logradouro attribute but with a number and a city returns
        /// through the first branch with Logradouro "".
        /// </summary>
        private LigacaoMapa VerificarLigacaoPorTipoSemantico(Ligacao ligacao, AtributoHelperGetParametros getParametros)
        {
            string logradouro = "";
            string numero = "";
            string cidade = "";
            string cep = "";

            if (ligacao.LigacaoModelo.TipoSemantico == "Endereço")
            {
                var atributoLograd = ligacao.LigacaoModelo.Atributos.FirstOrDefault((atr) => atr.NomeExibicao == "Logradouro");
                var atributoNumero = ligacao.LigacaoModelo.Atributos.FirstOrDefault((atr) => atr.NomeExibicao == "Número");
                var atributoCidade = ligacao.LigacaoModelo.Atributos.FirstOrDefault((atr) => atr.NomeExibicao == "Cidade");
                var atributoCep = ligacao.LigacaoModelo.Atributos.FirstOrDefault((atr) => atr.NomeExibicao == "CEP");

                if(atributoLograd != null)
                {
                    getParametros.AtributoModelo = atributoLograd;
                    logradouro = LigacaoHelper.GetValorAtributo(ligacao, getParametros)?.ToString();
                }
                if(atributoNumero != null)
                {
                    getParametros.AtributoModelo = atributoNumero;
                    numero = LigacaoHelper.GetValorAtributo(ligacao, getParametros)?.ToString();
                }
                if(atributoCidade != null)
                {
                    getParametros.AtributoModelo = atributoCidade;
                    cidade = LigacaoHelper.GetValorAtributo(ligacao, getParametros)?.ToString();
                }
                if (atributoCep != null)
                {
                    getParametros.AtributoModelo = atributoCep;
                    cep = LigacaoHelper.GetValorAtributo(ligacao, getParametros)?.ToString();
                }

                // The street/number/city form wins when all three are non-null. The number/CEP
                // form is tried only when one of those three is null, and it still needs a
                // non-null number and CEP. Any other case falls through to null.
                if(logradouro != null &&  numero != null && cidade != null)
                {
                    return new LigacaoMapa()
                    {
                        _Ligacao = ligacao,
                        Logradouro = logradouro,
                        Numero = numero,
                        Cidade = cidade
                    };
                }
                else if(numero != null && cep != null)
                {
                    return new LigacaoMapa()
                    {
                        _Ligacao = ligacao,
                        Numero = numero,
                        Cep = cep
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Every touch of WPF objects goes through Dispatcher.Invoke, so each marker costs several
        /// synchronous round trips to the UI thread. The mouse wheel is set to ignore markers here
        /// and is not restored in this method. The progress maximum equals the marker count, and
        /// the bar advances once per marker.
        /// </summary>
        private async Task InserirMarcadoresNoMapaDeEntidadeVisualELigacaoVisual(List<GMapMarker> marcadores, Camada camada)
        {
            Application.Current.Dispatcher.Invoke(() => {
                this.mapView.IgnoreMarkerOnMouseWheel = true;
                this.ucProgressBar.progressBar.IsIndeterminate = false;
                this.ucProgressBar.progressBar.Progress = 0;
                this.ucProgressBar.progressBar.Maximum = marcadores.Count;
            });
            int count = 0;
            foreach (GMapMarker marker in marcadores)
            {
                // Cancellation is checked once per marker, before any work on it. Markers already
                // added stay on the map and in the layer, and the progress bar keeps its partial
                // value.
                if (CancellationTokenSource.IsCancellationRequested)
                    return;

                Application.Current.Dispatcher.Invoke(() => {
                    // count holds how many markers are already finished, so the first label reads
                    // 0 of N and the last reads N-1 of N.
                    this.ucProgressBar.SetLabel(Lang.Message("Plotando_coordenada_P0_de_P1_no_Mapa", count, marcadores.Count));
                });
                
                if (marker.Tag is EntidadeVisual)
                {
                    var entidadeVisual = (EntidadeVisual)marker.Tag;
                    // IniciarVisual runs on the calling thread, before the pin that uses the
                    // entity visual is built on the UI thread.
                    entidadeVisual.IniciarVisual();
                    Application.Current.Dispatcher.Invoke(() => {
                        marker.Shape = new UCPin(this, marker, entidadeVisual, null, true);
                    });
                }
                else if (marker.Tag is LigacaoVisual)
                {
                    var ligacaoVisual = (LigacaoVisual)marker.Tag;
                    Application.Current.Dispatcher.Invoke(() => {
                        // The pin gets the link visual instead of an entity and false for the
                        // final flag. Its inner image is then replaced by the LigacaoBranco
                        // resource, which comes out null if that resource is not an ImageSource.
                        marker.Shape = new UCPin(this, marker, null, ligacaoVisual, false);
                        ((UCPin)marker.Shape).pinImageIn.Source = Application.Current.Resources["LigacaoBranco"] as ImageSource;
                    });
                }

                Application.Current.Dispatcher.Invoke(() => {
                    // A marker whose Tag is neither kind of visual is still added to the map with
                    // whatever Shape it already had.
                    this.mapView.Markers.Add(marker);
                });

                if (camada != null)
                {
                    // The layer's own marker list is updated on the calling thread. Only the tree
                    // update below is dispatched.
                    camada.Marcadores.Add(marker);
                    Application.Current.Dispatcher.Invoke(() => {
                        foreach (TreeViewItem tvItem in this.tvCamadas.Items)
                        {
                            // Layers are matched by comparing hash codes. Every top-level tree
                            // item whose tag has the same hash code gets its own child entry for
                            // this marker.
                            if (tvItem.Tag is Camada && ((Camada)tvItem.Tag).GetHashCode() == camada.GetHashCode())
                            {
                                var tvItemMarcador = new TreeViewItem();
                                var isEntVisual = marker.Tag is EntidadeVisual;
                                string etiqueta = GetEtiquetaObjetoVisual(marker.Tag);
                                // When either coordinate's text is shorter than five characters,
                                // both coordinates are shown in full. Otherwise each is cut to its
                                // first five characters without rounding. For example, -23.550520
                                // and -46.633308 become "[-23.5,-46.6]", while a latitude of 0
                                // gives "[0,-46.633308]".
                                if (marker.Position.Lat.ToString().Length < 5 ||
                                marker.Position.Lng.ToString().Length < 5)
                                {
                                    etiqueta = etiqueta + " [" + marker.Position.Lat.ToString() +
                                        "," + marker.Position.Lng.ToString() + "]";
                                }
                                else
                                {
                                    etiqueta = etiqueta + " [" + marker.Position.Lat.ToString().Substring(0, 5) +
                                        "," + marker.Position.Lng.ToString().Substring(0, 5) + "]";
                                }
                                // Entity markers show their entity's icon in the tree. Link
                                // markers use the LigacaoAzul resource name.
                                string icone = marker.Tag is EntidadeVisual ? ((EntidadeVisual)marker.Tag).Entidade.Icone : "LigacaoAzul";
                                tvItemMarcador.Header = new UCPinTreeView(etiqueta, icone, camada, marker, this, isEntVisual);
                                tvItemMarcador.Tag = marker;
                                tvItem.Items.Add(tvItemMarcador);
                            }
                        }
                    });
                }
                Application.Current.Dispatcher.Invoke(() => {
                    this.ucProgressBar.progressBar.Progress++;
                });
                count++;
            }
            
        }

        /// <summary>
        /// Returns "" for null or for any object that is neither an entity visual nor a link
        /// visual. Otherwise it returns the label of the underlying entity or link, passing true to
        /// GetEtiqueta.
        /// </summary>
        private string GetEtiquetaObjetoVisual(object objetoVisual)
        {
            if (objetoVisual == null) return "";
            if (objetoVisual is EntidadeVisual)
                return ((EntidadeVisual)objetoVisual).Entidade.GetEtiqueta(true);
            else if(objetoVisual is LigacaoVisual)
                return ((LigacaoVisual)objetoVisual).Ligacao.GetEtiqueta(true);
            else
                return "";

        }

        /// <summary>
        /// Opens the layer dialog modally and passes the existing layers only when there are any.
        /// The dialog's type combo is disabled, so its current SelectedIndex decides the tree icon
        /// in CriarTvItemCamada. On confirmation the new layer is added to both the tree and
        /// lstCamadas, and the map is flagged as changed. Cancelling or any exception returns null,
        /// and an exception also shows its message.
        /// </summary>
        private Camada CriarCamadaDoTipoMarcador()
        {
            Camada camada = null;
            try
            {
                var inserirCamada = lstCamadas.Count > 0 ? new InserirCamada(null, lstCamadas) : new InserirCamada(null, null);
                inserirCamada.Owner = this.Owner;
                inserirCamada.cbTipo.IsEnabled = false;//Força o usuário a selecionar somente coordenada
                inserirCamada.ShowDialog();
                if (inserirCamada.DialogResult == true)
                {
                    TreeViewItem tvItemCamada = CriarTvItemCamada(inserirCamada.novaCamada, inserirCamada.cbTipo.SelectedIndex);
                    this.tvCamadas.Items.Add(tvItemCamada);
                    this.lstCamadas.Add(inserirCamada.novaCamada);
                    camada = inserirCamada.novaCamada;
                    MapaAlterado = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return camada;
            }
            return camada;
        }

        /// <summary>
        /// Makes two HERE calls here and a third inside ProcurarEndereco. The postal code is
        /// geocoded to a position, that position is reverse-geocoded to get the street, state and
        /// city, and the street plus the given number is geocoded again. Returns (0,0) when the
        /// first lookup has no items. Any exception shows a message box and returns the point as it
        /// stands.
        /// </summary>
        public PointLatLng BuscarPorCepComNumero(string cep, string numero)
        {
            PointLatLng point = new PointLatLng();
            try
            {
                point.Lat = 0; point.Lng = 0;
                string url = "";
                Regex rgx = new Regex("#");
                // '#' characters and spaces are stripped, so "01310 100" becomes "01310100" before
                // it is appended as the q parameter.
                cep = rgx.Replace(cep, "");
                cep = cep.Replace(" ", "");
                url = "https://geocode.search.hereapi.com/v1/geocode";
                url += "?apiKey=YOUR_HERE_API_KEY";
                url = url + "&q=" + cep;

                WebClient wc = new WebClient();
                wc.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
                var dado = wc.DownloadString(url);
                JObject valorToken = JObject.Parse(dado);
                JToken enderecoJson = valorToken.SelectToken("items[0].position");
                if (enderecoJson == null)
                {
                    return point;
                }

                // A value that fails to parse leaves that coordinate at 0.
                Double.TryParse((enderecoJson["lat"] as JValue).ToString(), out var lat);
                Double.TryParse((enderecoJson["lng"] as JValue).ToString(), out var lng);

                var latitude = lat.ToString();
                var longitude = lng.ToString();
                // In a culture that writes decimals with a comma, ToString gives, for example,
                // "-23,56". Replacing the comma keeps the "at" parameter in the lat,lng form with
                // dot decimals, here "-23.56".
                latitude = latitude.Replace(",", ".");
                longitude = longitude.Replace(",", ".");
                url = "";
                url = "https://revgeocode.search.hereapi.com/v1/revgeocode?lang=pt-BR";
                url += "&apiKey=YOUR_HERE_API_KEY";
                url += "&at=";
                url = url + latitude + "," + longitude;

                dado = wc.DownloadString(url);
                valorToken = JObject.Parse(dado);
                var jsonEndereço = valorToken.SelectToken("items[0].address");
                // The pieces are joined with '+', which reads as a space in a URL query. If the
                // reverse lookup has no items, the indexers throw and control reaches the catch
                // below.
                string endereco = jsonEndereço["street"].ToString() + "+" + numero;         
                endereco = endereco + "+" + jsonEndereço["state"].ToString();
                string cidade = jsonEndereço["city"].ToString();
                point = ProcurarEndereco(endereco, cidade);                
                return point;
            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message, MessageBoxImagem.Erro);
                return point;
            }
            
        }

        /// <summary>
        /// Shows a warning and stops when nothing is selected. Otherwise it copies the underlying
        /// Entidade and Ligacao objects into new lists, so later removals by the tools do not touch
        /// the map's selection. Each case checks the licence or the login first and returns quietly
        /// when that check fails. Every tool opens non-modally except Colab.
        /// </summary>
        private void EnviarDadosPara(Ferramenta ferramenta)
        {
            if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any())
            {
                CbMessageBox.Show(Lang.Message("Por_favor_selecione_ao_menos_um_item"), Lang.Label("Mapa"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            List<Entidade> entidades = new List<Entidade>();
            List<Ligacao> ligacoes = new List<Ligacao>();
            foreach (var entVisSel in entidadesSelecionadas)
                entidades.Add(entVisSel.Entidade);

            foreach (var ligacaoVisSel in ligacoesSelecionadas)
                ligacoes.Add(ligacaoVisSel.Ligacao);

            ResgatarLigacoesDeEntidadesSelecionadas(entidades, ligacoes);

            switch (ferramenta)
            {
                case Ferramenta.AnaliseDeVinculos:
                    if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos, true))
                        return;
                    new AnaliseDeVinculos(entidades, ligacoes).Show();
                    break;
                case Ferramenta.Grafico:
                    if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Grafico, true))
                        return;
                    new GraficoMain(entidades, ligacoes).Show();
                    break;
                case Ferramenta.Mapa:
                    if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Mapa, true))
                        return;
                    // Opens a second map window that holds only the selected data.
                    new MapaMain(null, entidades, ligacoes, "").Show();
                    break;
                case Ferramenta.PadroesTemporais:
                    if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.PadroesTemporais, true))
                        return;
                    new PadroesTemporais(entidades, ligacoes).Show();
                    break;
                case Ferramenta.Conjuntos:
                    if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Conjuntos, true))
                        return;
                    EnviarDadosParaConjuntos(entidades, ligacoes);
                    break;
                case Ferramenta.RedesSociais:
                    if (!App.VerificaSeUsuarioEstaLogado())
                        return;
                    Checkin checkinRS = new Checkin(entidades, ligacoes, Ferramenta.RedesSociais, null);
                    checkinRS.Owner = this;
                    checkinRS.Show();
                    // Show does not wait for the check-in window. Right after it opens, each link
                    // takes the IdBanco of the check-in link that has the same
                    // HashDiscriminadores.
                    foreach (var ligacao in ligacoes)
                        ligacao.IdBanco = checkinRS._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
                    break;
                case Ferramenta.BancoTemporario:
                    if (!App.VerificaSeUsuarioEstaLogado())
                        return;
                    Checkin checkinSherlock = new Checkin(entidades, ligacoes, Ferramenta.BancoTemporario, null, true);
                    checkinSherlock.Owner = this;
                    checkinSherlock.Show();
                    break;
                case Ferramenta.Colab:
                    if (!App.VerificaSeUsuarioEstaLogado())
                        return;
                    CheckinColab colab = new CheckinColab(entidades, ligacoes);
                    colab.Owner = this;
                    colab.ShowDialog();
                    break;
                default:
                    break;
            }

        }

        private void ResgatarLigacoesDeEntidadesSelecionadas(List<Entidade> entidadesSelecionadas, List<Ligacao> ligacoes)
        {
        }

        /// <summary>
        /// Objects with IdBanco 0 are the ones without a database id. The loop keeps offering the
        /// options dialog while any such object remains. Closing it or choosing to ignore ends the
        /// loop. Choosing check-in runs a modal check-in and copies the resulting IdBanco onto the
        /// links. If neither option is checked, the lists are recomputed and the dialog opens
        /// again. A failed login returns without opening the set dialog.
        /// </summary>
        private void EnviarDadosParaConjuntos(List<Entidade> entidadesSelecionadas, List<Ligacao> ligacoesSelecionadas)
        {
            if (!entidadesSelecionadas.Any() && !ligacoesSelecionadas.Any())
            {
                CbMessageBox.Show(Lang.Message("Selecione_entidades_e_ou_ligacoes_antes_de_utlizar_esta_funcao"), MessageBoxImagem.Aviso);
                return;
            }

            var entOutrosBancos = entidadesSelecionadas
                                    .Where((ent) => ent.IdBanco == 0)
                                    .ToList();
            var ligOutrosbancos = ligacoesSelecionadas
                                    .Where((lig) => lig.IdBanco == 0)
                                    .ToList();
            var temObjetosSemIdBanco = entOutrosBancos.Any() || ligOutrosbancos.Any(); ;
            while (temObjetosSemIdBanco)
            {
                var opcaoCheckin = new OpcoesDeCheckinOjetosSemIdBanco();
                var optCheckin = opcaoCheckin.ShowDialog();
                if (optCheckin == false)
                {
                    temObjetosSemIdBanco = false;
                    continue;
                }
                else if (opcaoCheckin.rbIgnorarObjetosSemIdBanco.IsChecked == true)
                {
                    temObjetosSemIdBanco = false;
                    continue;
                }
                else if (opcaoCheckin.rbRealizarCheckin.IsChecked == true)
                {
                    if (!App.VerificaSeUsuarioEstaLogado())
                        return;
                    Checkin checkin = new Checkin(entOutrosBancos, ligOutrosbancos, Ferramenta.AnaliseDeVinculos, null);
                    checkin.Owner = this;
                    checkin.ShowDialog();
                    foreach (var ligacao in ligOutrosbancos)
                        ligacao.IdBanco = checkin._ligacaoCheckin.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores).Ligacao.IdBanco;
                }
                entOutrosBancos = entidadesSelecionadas
                                    .Where((ent) => ent.IdBanco == 0)
                                    .ToList();
                ligOutrosbancos = ligacoesSelecionadas
                                    .Where((lig) => lig.IdBanco == 0)
                                    .ToList();
                temObjetosSemIdBanco = entOutrosBancos.Any() || ligOutrosbancos.Any(); ;
            }

            // Whatever still lacks an id is removed from the caller's lists. For example, three
            // selected entities with one left at IdBanco 0 after choosing ignore send two entities
            // to the set dialog.
            foreach (var entRemove in entOutrosBancos)
                entidadesSelecionadas.Remove(entRemove);
            foreach (var ligRemove in ligOutrosbancos)
                ligacoesSelecionadas.Remove(ligRemove);

            AdicionarDadosNoConjunto adicionarDadosNoConjunto = new AdicionarDadosNoConjunto(entidadesSelecionadas, ligacoesSelecionadas);
            adicionarDadosNoConjunto.Owner = this;
            var resultDialog = adicionarDadosNoConjunto.ShowDialog();
            if (resultDialog == true)
                CbMessageBox.Show(Lang.Message("Conjunto_criado_com_sucesso"), MessageBoxImagem.Happy);
        }

        /// <summary>
        /// Shows the wait cursor while switching providers. A null or empty name selects GoogleMap,
        /// the same as "GoogleMap". An unrecognised name keeps the current MapProvider, which is
        /// still reassigned to the map view.
        /// </summary>
        public void MudaTipoMapa(string mapa)
        {
            var oldCursor = Cursor;
            this.Cursor = Cursors.Wait;
            if (string.IsNullOrEmpty(mapa))
            {
                MapProvider = GMapProviders.GoogleMap;
            }
            else if (mapa == "GoogleMap")
            {
                MapProvider = GMapProviders.GoogleMap;
            }
            else if (mapa == "GoogleHybridMap")
            {
                MapProvider = GMapProviders.GoogleHybridMap;
            }
            else if (mapa == "GoogleSatelliteMap")
            {
                MapProvider = GMapProviders.GoogleSatelliteMap;
            }
            else if (mapa == "BingMap")
            {
                MapProvider = GMapProviders.BingMap;
            }
            else if (mapa == "BingHybridMap")
            {
                MapProvider = GMapProviders.BingHybridMap;
            }
            else if (mapa == "BingSatelliteMap")
            {
                MapProvider = GMapProviders.BingSatelliteMap;
            }
            else if (mapa == "HereMap")
            {
                MapProvider = GMapProviders.HereMap;
            }
            else if (mapa == "HereHybridMap")
            {
                MapProvider = GMapProviders.HereHybridMap;
            }
            else if (mapa == "HereTerrainMap")
            {
                MapProvider = GMapProviders.HereSatelliteMap;
            }
            this.mapView.MapProvider = MapProvider;
            this.Cursor = oldCursor;
        }

        /// <summary>
        /// Uses the older HERE 6.2 geocoder with the app id and app code parameters. Returns (0,0)
        /// when there is no first result or when an error occurs, and an error also shows a message
        /// box. Callers cannot tell a real (0,0) from a failed lookup.
        /// </summary>
        public PointLatLng ProcurarEndereco(string endereco, string cidade)
        {
            PointLatLng point = new PointLatLng(0, 0);
            try
            {
                // HERE API
                Regex rgx = new Regex("#");
                endereco = rgx.Replace(endereco, "");
                // Spaces become %20. Appending "&city=" here turns the city into its own query
                // parameter after searchtext.
                endereco = endereco.Replace(" ", "%20");
                endereco = endereco + "&city=" + cidade;
                string url = "https://geocoder.api.here.com/6.2/geocode.json";
                url = url + "?searchtext=" + endereco;
                url += "&app_id=YOUR_HERE_APP_ID";
                url += "&app_code=YOUR_HERE_APP_CODE";
                WebClient wc = new WebClient();
                wc.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
                var dado = wc.DownloadString(url);
                JObject valorToken = JObject.Parse(dado);
                JToken jsonEndereco = valorToken.SelectToken("Response.View[0].Result[0].Location.DisplayPosition");
                if (jsonEndereco == null)
                {
                    point = new PointLatLng(0, 0);
                    return point;
                }

                // The point comes from the first result's DisplayPosition. A value that fails to
                // parse leaves that coordinate at 0.
                Double.TryParse((jsonEndereco["Latitude"] as JValue).ToString(), out var latitude);
                Double.TryParse((jsonEndereco["Longitude"] as JValue).ToString(), out var longitude);
                point = new PointLatLng(latitude, longitude);
                return point;
            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message, MessageBoxImagem.Erro);
                return point;
            }
            
        }

        public void RetornaEnderecoPorLatitudeLongitude(double latitude, double longitude)
        {
            string url = "https://revgeocode.search.hereapi.com/v1/revgeocode";
            url = url + "?at=" + latitude.ToString() + "," + longitude.ToString();
            url += "&lang=pt-BR&apiKey=YOUR_HERE_API_KEY";
            WebClient wc = new WebClient();
            wc.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
            var dado = wc.DownloadString(url);
            JObject valorToken = JObject.Parse(dado);
            JToken enderecoJson = valorToken.SelectToken("items[0].address");

            var label = enderecoJson["label"].ToString();
            var street = enderecoJson["street"].ToString();
            var numero = enderecoJson["houseNumber"].ToString();
            var distrito = enderecoJson["district"].ToString();
            var cidade = enderecoJson["city"].ToString();
            var estado = enderecoJson["state"].ToString();
            var codPais = enderecoJson["countryCode"].ToString();
            var nomePais = enderecoJson["countryName"].ToString();
            var cep = enderecoJson["postalCode"].ToString();
        }


        /// <summary>
        /// index is the layer type chosen in the dialog's combo: 0 for marker, 1 for path and 2 for
        /// polygon. Only path layers accept drops, which are handled by TvCamadaCaminho_Drop. Any
        /// other index gets an empty image name. On an exception the item is returned as far as it
        /// was built, possibly without a header or tag.
        /// </summary>
        private TreeViewItem CriarTvItemCamada(Camada novaCamada, int index)
        {
            var tvItemCamada = new TreeViewItem();
            try
            {
                string imagem = "";
                switch (index)
                {
                    case 0:
                        imagem = "Mapa_Camada_Marcador";
                        break;
                    case 1:
                        imagem = "Mapa_Camada_Caminho";
                        tvItemCamada.AllowDrop = true;
                        tvItemCamada.Drop += new DragEventHandler(TvCamadaCaminho_Drop);
                        break;
                    case 2:
                        imagem = "Mapa_Camada_Poligono";
                        break;
                    default:
                        break;
                }
                tvItemCamada.Header = new UCCamada(novaCamada.Nome, imagem, novaCamada, this);
                tvItemCamada.Tag = novaCamada;
                return tvItemCamada;
            }
            catch
            {
                return tvItemCamada;
            }
        }

    }
}
