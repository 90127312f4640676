/*
 * Draws a layer's geometry on the GMap view: filled polygons from a layer's or an ERB's markers, a
 * road route fetched from an online routing service, and municipal boundaries fetched as GeoJSON.
 * CriarCaminho builds the route request from the marker positions and moves markers onto the
 * returned points. It then replaces the layer's maneuver markers, draws the route line and fills
 * the per-leg distance and time rows in the layers tree. The polygon, ERB and route methods take
 * the layer's previous shape off mapView.Markers before adding the new one and store it back on
 * the layer, so repeated calls replace it rather than stack copies. The remaining helpers build
 * marker and pin objects and recolor a pin image.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET.WindowsPresentation;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using WpfTreeView = System.Windows.Controls.TreeView;
using WpfTreeViewItem = System.Windows.Controls.TreeViewItem;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class MapaMain : global::Syncfusion.Windows.Shared.ChromelessWindow
    {

        public void CriarPoligono(Camada camada)
        {
            try
            {
                // Vertices follow the order of camada.Marcadores, so reordering markers changes
                // the polygon outline.
                var pointlist = new List<GMap.NET.PointLatLng>();
                foreach (GMapMarker item in camada.Marcadores)
                {

                    var pt = item.Position;
                    pointlist.Add(pt);
                }
                var polygon = new GMapPolygon(pointlist);
                var path = new Path();

                path.Stroke = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString());
                path.StrokeThickness = 1;
                // Hex colors are #AARRGGBB, so swapping the leading FF alpha for 59 (89 of 255,
                // about 35% opacity) gives a see-through fill. A color that is not fully opaque
                // has no "#FF" prefix and keeps the stroke's alpha.
                path.Fill = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString().Replace("#FF", "#59"));
                polygon.Shape = path;
                // A negative ZIndex keeps the polygon beneath ordinary markers; the route uses -2
                // and city outlines -99, so city areas sit lowest.
                polygon.ZIndex = (-1);
                if (camada.Poligono != null)
                {
                    // The old polygon must leave the map before the reference is overwritten, or
                    // it could no longer be found and removed.
                    this.mapView.Markers.Remove(camada.Poligono);
                }
                camada.Poligono = polygon;
                this.mapView.Markers.Add(polygon);
            }
            catch (Exception ex)
            {

                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Has no try/catch, so a failed download or an unexpected response propagates to the
        /// caller. The call blocks until the routing response arrives.
        /// </summary>
        public void CriarCaminho(Camada camada)
        {
            var tipoCaminho = camada.TipoDeCaminho;
            // These are shared fields, so each call discards the points of the previously routed
            // layer.
            pontosManobra.Clear();
            pontosShape.Clear();
            JObject response;
            var pontosManobraJson = new JArray();
            var pointlist = new List<GMap.NET.PointLatLng>();
            foreach (var item in camada.Marcadores)
            {
                var pt = item.Position;
                pointlist.Add(pt);
            }
            //Route request
            string RouterRequest = "https://route.api.here.com/routing/7.2/calculateroute.json";

            RouterRequest += "?app_id=" + "YOUR_HERE_APP_ID";
            RouterRequest += "&app_code=" + "YOUR_HERE_APP_CODE";

            // With three or more markers every marker becomes a numbered waypoint; otherwise only
            // the first and last are sent, so a single marker yields waypoint0 and waypoint1 at
            // the same point.
            if (pointlist.Count > 2)
            {
                var Waypoints = 0;
                foreach (var item in pointlist)
                {

                    // ToString uses the current culture, so a decimal comma is turned into the dot
                    // the query expects, e.g. -23,55 becomes -23.55.
                    RouterRequest += "&waypoint" + Waypoints.ToString() + "=geo!" + item.Lat.ToString().Replace(",", ".") + "," + item.Lng.ToString().Replace(",", ".");
                    Waypoints += 1;
                }
            }
            else
            {
                RouterRequest += "&waypoint0=geo!" + pointlist.First().Lat.ToString().Replace(",", ".") + "," + pointlist.First().Lng.ToString().Replace(",", ".");
                RouterRequest += "&waypoint1=geo!" + pointlist.Last().Lat.ToString().Replace(",", ".") + "," + pointlist.Last().Lng.ToString().Replace(",", ".");
            }
            RouterRequest += "&mode=fastest;";

            // The layer's route type is appended as the second segment of the mode parameter,
            // after "fastest;".
            RouterRequest += tipoCaminho;
            RouterRequest += ";traffic:disabled";
            RouterRequest += "&routeattributes=sh";
            RouterRequest += "&language=pt-br";

            //Request webclient
            var webclient = new WebClient();
            webclient.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
            response = JObject.Parse(webclient.DownloadString(RouterRequest));
            if (pointlist.Count > 2)
            {
                // The response has one leg per pair of consecutive waypoints, so N markers give
                // N-1 legs.
                pontosManobraJson = (JArray)response.SelectToken("response.route[0].leg");

                //Obter os pontosdeManobra para cada ponto Roteado
                foreach (var item in pontosManobraJson.Children())
                {
                    var maneuvers = (JArray)item.SelectToken("maneuver");

                    foreach (var manobra in maneuvers.Children())
                    {
                        double Lat;
                        Double.TryParse(((JObject)manobra["position"])["latitude"].ToString(), out Lat);
                        double Lng;
                        Double.TryParse(((JObject)manobra["position"])["longitude"].ToString(), out Lng);
                        var pt = new GMap.NET.PointLatLng(Lat, Lng);
                        // Toggling means a position seen an even number of times ends up absent.
                        // When the last maneuver of one leg and the first of the next share a
                        // position, both are dropped, so no maneuver marker stacks on an
                        // intermediate waypoint.
                        if (pontosManobra.Contains(pt))
                        {
                            pontosManobra.Remove(pt);
                        }
                        else
                        {
                            pontosManobra.Add(pt);
                        }
                    }
                }
                // The returned waypoints are positions snapped to the road network, listed in the
                // order they were requested.
                var waypoints = (JArray)response.SelectToken("response.route[0].waypoint");

                if (waypoints.Count > 0)
                {
                    pointlist.Clear();
                    //Adicionar marcadores Roteados nas novas posições
                    foreach (var waypoint in waypoints.Children())
                    {
                        double Lat;
                        Double.TryParse(((JObject)waypoint["mappedPosition"])["latitude"].ToString(), out Lat);
                        double Lng;
                        Double.TryParse(((JObject)waypoint["mappedPosition"])["longitude"].ToString(), out Lng);
                        var pt = new GMap.NET.PointLatLng(Lat, Lng);
                        pointlist.Add(pt);
                    }
                    // Index i of the returned waypoints matches index i of camada.Marcadores
                    // because waypoints were numbered in marker order.
                    for (int i = 0; i < pointlist.Count; i++)
                    {
                        camada.Marcadores[i].Position = pointlist[i];
                    }
                }
            }
            else
            {

                // With at most two waypoints there is exactly one leg, so only leg[0] is read.
                foreach (JObject item in (JArray)response.SelectToken("response.route[0].leg[0].maneuver"))
                {
                    double Lat;
                    Double.TryParse(((JObject)item["position"])["latitude"].ToString(), out Lat);
                    double Lng;
                    Double.TryParse(((JObject)item["position"])["longitude"].ToString(), out Lng);
                    var pt = new GMap.NET.PointLatLng(Lat, Lng);
                    pontosManobra.Add(pt);
                }
            }

            // The first and last maneuvers sit at the route's start and end markers, so they are
            // removed to avoid duplicating those markers; this needs at least two entries.
            pontosManobra.RemoveAt(0);
            pontosManobra.RemoveAt(pontosManobra.Count - 1); //remover 1º e último.

            //Pontos do shape

            foreach (var item in (JArray)response.SelectToken("response.route[0].shape"))
            {
                // Each shape entry is a "lat,lng" string parsed with the invariant culture, e.g.
                // "-23.5,-46.6".
                string[] tmpPoint = item.Value<string>().Split(',');
                double Lat = double.Parse(tmpPoint[0], CultureInfo.InvariantCulture);
                double Lng = double.Parse(tmpPoint[1], CultureInfo.InvariantCulture);
                var pt = new GMap.NET.PointLatLng(Lat, Lng);
                pontosShape.Add(pt);
            }

            var primeiroPonto = pontosShape.First();
            var UltimoPonto = pontosShape.Last();
            var primeiroMarcador = camada.Marcadores.First();
            var ultimoMarcador = camada.Marcadores.Last();


            // The start and end markers are moved onto the ends of the drawn line so they touch
            // the route.
            primeiroMarcador.Position = primeiroPonto;
            ultimoMarcador.Position = UltimoPonto;
            // Old maneuver markers are cleared first; otherwise markers from the previous route
            // would remain on the map alongside the new ones.
            LimparMarcadoresDeManobraDoMapa(camada);
            CriarMarcadoresDeManobraNoMapa(pontosManobra, camada);

            var route = new GMapRoute(pontosShape);
            var path = new Path();
            path.Stroke = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString());
            path.StrokeLineJoin = PenLineJoin.Round;
            path.StrokeThickness = 4;
            route.Shape = path;
            // -2 places the route below the layer polygons at -1 and above city outlines at -99.
            route.ZIndex = (-2);
            if (camada.Caminho != null)
            {
                this.mapView.Markers.Remove(camada.Caminho);
            }
            camada.Caminho = route;
            this.mapView.Markers.Add(route);

            //Obter o caminho e o tempo do Roteamento
            var distanciaETempo = (JArray)response.SelectToken("response.route[0].leg");

            //Adicionar esses dados para cada caminho
            AdicionarDadosdeDistanciaETempo(distanciaETempo, camada);

        }

        /// <summary>
        /// Each maneuver marker is tagged with its layer and tracked in camada.MarcadoresManobra,
        /// which is how LimparMarcadoresDeManobraDoMapa later finds it.
        /// </summary>
        private void CriarMarcadoresDeManobraNoMapa(List<GMap.NET.PointLatLng> pontosManobra, Camada camada)
        {
            foreach (var ponto in pontosManobra)
            {
                var marcador = new GMapMarker(ponto);
                marcador.Shape = new UCMarcadorManobra(this, marcador);
                marcador.Tag = camada;
                this.mapView.Markers.Add(marcador);
                camada.MarcadoresManobra.Add(marcador);

            }
        }
        private void LimparMarcadoresDeManobraDoMapa(Camada camada)
        {
            foreach (var marcador in camada.MarcadoresManobra)
            {
                this.mapView.Markers.Remove(marcador);
            }
            camada.MarcadoresManobra.Clear();
        }
        /// <summary>
        /// Takes the route legs in order. Item 0 of the layer's tree node holds the totals, and
        /// items 1 to Count-2 each show one leg. For a node with a header and three entries, items
        /// 1 and 2 take legs 0 and 1.
        /// </summary>
        private void AdicionarDadosdeDistanciaETempo(JArray tempoEDistancia, Camada camada)
        {

            // Holds each leg's length and time in leg order; legs of equal length are kept apart.
            var DicTempoDistancia = new List<KeyValuePair<double, double>>();




            double TimeTotal = 0;
            double DistanceTotal = 0;
            foreach (var item in tempoEDistancia.Children())
            {

                double distance;
                // Leg length is in metres and travelTime in seconds; a value that fails to parse
                // counts as 0.
                Double.TryParse(item.SelectToken("length").ToString(), out distance);
                double time;
                Double.TryParse(item.SelectToken("travelTime").ToString(), out time);
                TimeTotal += (double)time;
                DistanceTotal += distance;
                DicTempoDistancia.Add(new KeyValuePair<double, double>(distance, time));
            }

            foreach (WpfTreeViewItem camadaItem in tvCamadas.Items)
            {
                // The node is matched by hash code and by a layer type equal to the localized
                // "Caminho" label.
                if (camadaItem.Tag is Camada && ((Camada)camadaItem.Tag).GetHashCode() == camada.GetHashCode() && ((Camada)camadaItem.Tag).TipoCamada == Lang.Label("Caminho"))
                {
                    // Metres to kilometres, e.g. 12500 becomes 12.5Km.
                    DistanceTotal /= 1000;
                    var camadasItemCaminho = camadaItem.Items.GetItemAt(0) as WpfTreeViewItem;
                    ((UCDistanciaTempoTotal)camadasItemCaminho.Header).txtDistanciaTotal.Text = Lang.Label("Distancia_Total") + " : " + DistanceTotal.ToString() + "Km";
                    ((UCDistanciaTempoTotal)camadasItemCaminho.Header).txtTempoTotal.Text = Lang.Label("Tempo_Total") + " : " + TimeSpan.FromSeconds(TimeTotal).ToString(@"hh\:mm\:ss");

                    for (int i = 1; i < camadaItem.Items.Count - 1; i++)
                    {
                        var manobraTVI = camadaItem.Items.GetItemAt(i) as WpfTreeViewItem;

                        var ucTVC = manobraTVI.Items.GetItemAt(0) as UCTreeViewCaminho;
                        double distance = DicTempoDistancia.ElementAt(i - 1).Key / 1000;
                        ucTVC.txtDistancia.Text = Lang.Label("Distancia") + " : " + distance.ToString() + "Km";


                        ucTVC.txtTempo.Text = Lang.Label("Tempo") + " : " + TimeSpan.FromSeconds(DicTempoDistancia.ElementAt(i - 1).Value).ToString(@"hh\:mm\:ss");
                        ucTVC.Visibility = Visibility.Visible;
                    }

                    // No leg starts at the last entry, so its distance and time panel is hidden.
                    var ultimoCamadaItem = camadaItem.Items.GetItemAt(camadaItem.Items.Count - 1) as WpfTreeViewItem;
                    var ultimoUCTVC = ultimoCamadaItem.Items.GetItemAt(0) as UCTreeViewCaminho;
                    ultimoUCTVC.Visibility = Visibility.Collapsed;

                }
            }
        }
        /// <summary>
        /// When pontosCidade is passed in, the boundary is not downloaded and the view is not
        /// recentered.
        /// </summary>
        public void CriarPoligonoCidade(string IdCidade, Camada camada, List<List<GMap.NET.PointLatLng>> pontosCidade = null)
        {
            if (camada.PoligonosCidade == null)
            {
                camada.PoligonosCidade = new List<GMapPolygon>();
            }
            if (camada.PoligonosCidade != null)
            {
                // The current city polygons are removed from the map before new ones are drawn.
                foreach (var poligono in camada.PoligonosCidade)
                {
                    this.mapView.Markers.Remove(poligono);
                }
            }
            if (pontosCidade == null)
            {
                pontosCidade = GetPontosCidade(IdCidade);
                CentralizaPonteiroDoMouseNaCidadeCriada(pontosCidade);
            }

            // Each ring becomes its own polygon, so a municipality made of separate areas gets
            // several polygons.
            foreach (var listaPonto in pontosCidade)
            {

                var polygon = new GMapPolygon(listaPonto);
                var path = new Path();

                path.Stroke = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString());
                path.StrokeThickness = 2;
                path.Fill = ImagemHelper.GetBrushFromHex(camada.Cor.Cor.ToString().Replace("#FF", "#59"));
                polygon.Shape = path;
                // -99 keeps city outlines under every other layer shape.
                polygon.ZIndex = (-99);
                camada.PoligonosCidade.Add(polygon);
                this.mapView.Markers.Add(polygon);
            }
            // Mouse-wheel events over markers, including these large polygons, are not handled by
            // the markers, so zooming keeps working over a city.
            this.mapView.IgnoreMarkerOnMouseWheel = true;
        }

        public List<List<GMap.NET.PointLatLng>> GetPontosCidade(string IdCidade)
        {
            var pointlist = new List<GMap.NET.PointLatLng>();
            var listaPontos = new List<List<GMap.NET.PointLatLng>>();

            string RouterRequest = "https://servicodados.ibge.gov.br/api/v3/malhas/municipios/";
            RouterRequest += IdCidade;
            RouterRequest += "?formato=application/vnd.geo+json";


            //Request webclient
            var webclient = new WebClient();
            webclient.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
            // Only the first feature's geometry is read. GeoJSON lists each point as [longitude,
            // latitude].
            var pontos = (JArray)JObject.Parse(webclient.DownloadString(RouterRequest)).SelectToken("features[0].geometry.coordinates");

            // With more than one child, each child holds arrays of points, and all points under
            // one child go into one list. Otherwise the single child is one ring of points.
            if (pontos.Children().Count() > 1)
            {
                foreach (var item in pontos.Children())
                {

                    //percorre a lista dentro do shape do array
                    foreach (var ponto in item.ToList().Children())
                    {
                        // Last is the latitude and First the longitude, following GeoJSON point
                        // order.
                        string tmpPointLast = ponto.Last.Value<string>();
                        string tmpPointFirst = ponto.First.Value<string>();
                        double Lat = double.Parse(tmpPointLast, CultureInfo.InvariantCulture);
                        double Lng = double.Parse(tmpPointFirst, CultureInfo.InvariantCulture);
                        var pt = new GMap.NET.PointLatLng(Lat, Lng);
                        pointlist.Add(pt);
                    }
                    listaPontos.Add(pointlist);
                    // A fresh list is started for each child so the lists already added are not
                    // changed.
                    pointlist = new List<GMap.NET.PointLatLng>();
                }
            }
            else
            {
                foreach (var item in pontos.ToList().Children())
                {

                    string tmpPointLast = item.Last.Value<string>();
                    string tmpPointFirst = item.First.Value<string>();
                    double Lat = double.Parse(tmpPointLast, CultureInfo.InvariantCulture);
                    double Lng = double.Parse(tmpPointFirst, CultureInfo.InvariantCulture);
                    var pt = new GMap.NET.PointLatLng(Lat, Lng);
                    pointlist.Add(pt);

                }
                listaPontos.Add(pointlist);
            }

            return listaPontos;
        }
        private GMapMarker CriarMarcador(GMap.NET.PointLatLng point)
        {
            var mapMarker = new GMapMarker(point);
            // The marker passes itself to its visual so the control can refer back to the map
            // marker.
            mapMarker.Shape = new UCMarcador(this, mapMarker, null);
            return mapMarker;
        }
        private GMapMarker CriarPin(GMap.NET.PointLatLng point, EntidadeVisual entidadeVisual)
        {

            var pin = new GMapMarker(point);
            pin.Shape = new UCPin(this, pin, entidadeVisual, null, false);
            // The Tag carries the entity so later code can get from the pin back to its data.
            pin.Tag = entidadeVisual;
            return pin;
        }
        public void CriarPoligonoErb(ERB erb)
        {
            try
            {
                var pointlist = new List<GMap.NET.PointLatLng>();
                // Vertices follow the order of erb.MarcadoresERB.
                foreach (GMapMarker item in erb.MarcadoresERB)
                {

                    var pt = item.Position;
                    pointlist.Add(pt);
                }
                var polygon = new GMapPolygon(pointlist);
                var path = new Path();

                path.Stroke = ImagemHelper.GetBrushFromHex(erb.Cor.Cor.ToString());
                path.StrokeThickness = 1;
                path.Fill = ImagemHelper.GetBrushFromHex(erb.Cor.Cor.ToString().Replace("#FF", "#59"));
                polygon.Shape = path;
                polygon.ZIndex = (-1);
                if (erb.ERBPolygon != null)
                {
                    this.mapView.Markers.Remove(erb.ERBPolygon);
                }
                erb.ERBPolygon = polygon;
                this.mapView.Markers.Add(polygon);
            }
            catch (Exception ex)
            {

                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Expects the pin's image to be a DrawingImage whose drawing is a DrawingGroup of
        /// GeometryDrawing children; each child's brush is swapped for its negative color.
        /// </summary>
        public void AlterarParaCorNegativa(GMapMarker marcador)
        {
            //Obter uma copia da imagem do pin atual, para nao alterar a imagem no thumbnail das entidades


            var imagemClonada = ((UCPin)marcador.Shape).pinImageIn.Source.Clone() as DrawingImage;
            // This is the clone's child collection, so the brush writes below change only the copy
            // assigned back to the pin.
            var drawingImagemClonada = ((DrawingGroup)imagemClonada.Drawing).Children;
            for (int i = 0; i < drawingImagemClonada.Count; i++)
            {
                var corNegativa = ImagemHelper.GetCorNegativa(((GeometryDrawing)drawingImagemClonada[i]).Brush);
                ((GeometryDrawing)((DrawingGroup)imagemClonada.Drawing).Children[i]).Brush = corNegativa;
            }
            ((UCPin)marcador.Shape).pinImageIn.Source = imagemClonada;
        }
        /// <summary>
        /// Builds pins with no Shape, tagged with an EntidadeVisual. Entities lacking either a
        /// latitude or a longitude value are skipped.
        /// </summary>
        private List<GMapMarker> CriaMarcadorComOsAtributosLatitudeELongitudeDaEntidade(List<Entidade> entidades)
        {
            var pins = new List<GMapMarker>();
            var atributoHelper = new AtributoHelperGetParametros();
            atributoHelper.AplicarMascara = false;
            atributoHelper.RetornarComoString = false;
            // A single helper is shared, so AtributoModelo is switched between the Latitude and
            // Longitude attributes within each pass.
            atributoHelper.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false).FirstOrDefault(atr => atr.NomeExibicao == "Latitude");
            double Latitude;
            double Longitude;
            foreach (var entidade in entidades)
            {
                var latitude = EntidadeHelper.GetValorAtributo(entidade, atributoHelper);
                atributoHelper.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false).FirstOrDefault(atr => atr.NomeExibicao == "Longitude");
                var longitude = EntidadeHelper.GetValorAtributo(entidade, atributoHelper);
                if (latitude != null && longitude != null)
                {
                    var lat = latitude.ToString();
                    var lon = longitude.ToString();
                    // Parsing uses the current culture, and a value that fails to parse becomes 0.
                    Double.TryParse(lat, out Latitude);
                    Double.TryParse(lon, out Longitude);

                    var pin = new GMapMarker(new GMap.NET.PointLatLng(Latitude, Longitude));
                    EntidadeVisual ev = new EntidadeVisual(entidade, new Point(0, 0), TipoEntidade.Icone);
                    pin.Tag = ev;
                    pins.Add(pin);
                }
                // Restored to Latitude so the next entity again reads latitude first.
                atributoHelper.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false).FirstOrDefault(atr => atr.NomeExibicao == "Latitude");

            }
            return pins;
        }
    }


}
