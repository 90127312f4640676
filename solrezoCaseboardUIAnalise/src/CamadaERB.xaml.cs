/*
 * A dialog for creating or editing an ERB from azimuth, radius, coordinates or an address, and a
 * highlight color, which then draws it on the map of whichever host window was passed in. Leaving
 * the address box geocodes the text through the HERE geocoder and fills the latitude and longitude
 * boxes. On confirm, validated values update erbParametro or build novaERB, then DesenharERB
 * replaces the ERB's markers with a center icon and two edge points at azimuth ±45° at the radius
 * distance. The host's CriarPoligonoErb is called afterwards. The pontoErb field carries the
 * center point between geocoding, construction and drawing.
 */
using _solrezo.Languages;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class CamadaERB : ChromelessWindow
    {
        public List<ERB> lstErbs;
        /// <summary>
        /// When non-null the dialog edits this ERB in place; otherwise novaERB is built on confirm.
        /// </summary>
        public ERB erbParametro;
        public ERB novaERB;

        /// <summary>
        /// Set from a successful geocode so the caller can read the found point.
        /// </summary>
        public PointLatLng Ponto;

        /// <summary>
        /// Only one host is set, depending on the constructor used; each map operation tests
        /// MainWindow first and otherwise uses OperacoesTelefonicas.
        /// </summary>
        private MapaMain MainWindow;
        private AnaliseOperacoesTelefonicas OperacoesTelefonicas;

        /// <summary>
        /// Center used for the icon marker; it is set from geocoding, typed coordinates or the
        /// edited ERB.
        /// </summary>
        private PointLatLng pontoErb;

        public CamadaERB(List<ERB> erbs, ERB erb, MapaMain window)
        {
            InitializeComponent();
            txtAzimute.Focus();

            MainWindow = window;

            if (erbs != null)
            {
                lstErbs = erbs;
            }

            if (erb != null)
            {
                erbParametro = erb;

                txtAzimute.Text = erb.Azimute.ToString();
                txtRaio.Text = erb.Raio.ToString();
                txtLatitude.Text = erb.Latitude.ToString();
                txtLongitude.Text = erb.Longitude.ToString();
                txtEndereco.Text = erb.Endereco;
                cbCoresDestaque.cbCores.Text = erb.Cor?.NomeCor.ToString();

                // Seeding the center from the edited ERB lets a later draw place the icon at its
                // current position.
                pontoErb.Lat = erb.Latitude;
                pontoErb.Lng = erb.Longitude;
            }
        }

        /// <summary>
        /// Same setup as the other constructor, but map work goes to the phone-operations analysis
        /// window.
        /// </summary>
        public CamadaERB(List<ERB> erbs, ERB erb, AnaliseOperacoesTelefonicas janelaAnalise)
        {
            InitializeComponent();
            txtAzimute.Focus();

            OperacoesTelefonicas = janelaAnalise;

            if (erbs != null)
            {
                lstErbs = erbs;
            }

            if (erb != null)
            {
                erbParametro = erb;

                txtAzimute.Text = erb.Azimute.ToString();
                txtRaio.Text = erb.Raio.ToString();
                txtLatitude.Text = erb.Latitude.ToString();
                txtLongitude.Text = erb.Longitude.ToString();
                txtEndereco.Text = erb.Endereco;
                cbCoresDestaque.cbCores.Text = erb.Cor.NomeCor.ToString();

                pontoErb.Lat = erb.Latitude;
                pontoErb.Lng = erb.Longitude;
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            HintAssist.SetHint(cbCoresDestaque.cbCores, Lang.Label("Cor_do_Destaque"));
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ValidarPreenchimentoDosCampos())
                {
                    return;
                }

                if (erbParametro != null)
                {
                    AlterarDadosDaCamada();
                }
                else
                {
                    novaERB = new ERB();

                    // The ID is taken from the new object's GetHashCode.
                    novaERB.ID = novaERB.GetHashCode();
                    // Non-numeric text throws here, and the empty catch below keeps the dialog
                    // open.
                    novaERB.Azimute = Convert.ToInt32(txtAzimute.Text);
                    novaERB.Raio = Convert.ToInt32(txtRaio.Text);

                    // When a coordinate box is empty, the value falls back to the point found by
                    // geocoding.
                    if (!string.IsNullOrEmpty(txtLatitude.Text))
                    {
                        novaERB.Latitude = double.Parse(txtLatitude.Text);
                        pontoErb.Lat = novaERB.Latitude;
                    }
                    else
                    {
                        novaERB.Latitude = pontoErb.Lat;
                    }

                    if (!string.IsNullOrEmpty(txtLongitude.Text))
                    {
                        novaERB.Longitude = double.Parse(txtLongitude.Text);
                        pontoErb.Lng = novaERB.Longitude;
                    }
                    else
                    {
                        novaERB.Longitude = pontoErb.Lng;
                    }

                    novaERB.Endereco = txtEndereco.Text;

                    novaERB.Cor = cbCoresDestaque.cbCores.SelectedItem as CorVisual;
                    // Nome is built from the coordinates with current-culture formatting, e.g.
                    // "(-23,5; -46,6)" under pt-BR.
                    novaERB.Nome = "(" + novaERB.Latitude.ToString() + "; " + novaERB.Longitude.ToString() + ")";
                    // The markers are drawn first, then the host builds its polygon for the ERB.
                    DesenharERB(novaERB);

                    if (MainWindow != null)
                    {
                        MainWindow.CriarPoligonoErb(novaERB);
                    }
                    else
                    {
                        OperacoesTelefonicas.CriarPoligonoErb(novaERB);
                    }
                }

                DialogResult = true;

                if (MainWindow != null)
                {
                    // Only the main map window is flagged as modified.
                    MainWindow.MapaAlterado = true;
                }

                Close();
            }
            catch
            {

            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void AlterarDadosDaCamada()
        {
            // The edit path parses all four boxes directly, with no fallback to the geocoded
            // point.
            erbParametro.Azimute = Convert.ToInt32(txtAzimute.Text);
            erbParametro.Raio = Convert.ToInt32(txtRaio.Text);
            erbParametro.Latitude = double.Parse(txtLatitude.Text);
            erbParametro.Longitude = double.Parse(txtLongitude.Text);
            erbParametro.Endereco = txtEndereco.Text;
            erbParametro.Cor = cbCoresDestaque.cbCores.SelectedItem as CorVisual;
            erbParametro.ID = erbParametro.GetHashCode();
            // Nome is rebuilt from the new coordinates, inside square brackets.
            erbParametro.Nome = "[" + erbParametro.Latitude.ToString() + "; " + erbParametro.Longitude.ToString() + "]";

            DesenharERB(erbParametro);

            // In edit mode the polygon is rebuilt only when the host is the main map window.
            if (MainWindow != null)
            {
                MainWindow.CriarPoligonoErb(erbParametro);
            }
        }

        #region [ Busca de Endereço ]

        private void ProcurarEndereco(string endereco)
        {
            try
            {
                // The out argument writes straight into pontoErb, so a failed lookup leaves it at
                // (0, 0).
                if (ProcuraEnderecoRequest(endereco, out pontoErb))
                {
                    Ponto.Lat = pontoErb.Lat;
                    Ponto.Lng = pontoErb.Lng;

                    txtLatitude.Text = pontoErb.Lat.ToString();
                    txtLongitude.Text = pontoErb.Lng.ToString();
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Erro_ao_buscar_endereco"), MessageBoxImagem.Erro);
                }
            }
            catch (Exception ex)
            {
                // Network or parsing errors rethrown by the request end up here as a message.
                CbMessageBox.Show(ex.Message);
            }
        }

        private bool ProcuraEnderecoRequest(string endereco, out PointLatLng ponto)
        {
            try
            {
                // Removes '#' and encodes spaces only, e.g. "Rua A #12" becomes "Rua%20A%2012";
                // other characters go through unchanged.
                Regex rs = new Regex("#");
                endereco = rs.Replace(endereco, "");
                endereco = endereco.Replace(" ", "%20");

                string url = "https://geocoder.api.here.com/6.2/geocode.json";
                url += "?searchtext=" + endereco;
                url += "&app_id=YOUR_APP_ID";
                url += "&app_code=YOUR_APP_CODE";

                using (WebClient wc = new WebClient() { Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy() })
                {
                    // Takes the display position of the first result of the first view; if that
                    // path is missing, SelectToken gives null.
                    JToken resultado = JObject.Parse(wc.DownloadString(url)).SelectToken("Response.View[0].Result[0].Location.DisplayPosition");

                    if (resultado == null)
                    {
                        ponto = new PointLatLng(0, 0);
                        return false;
                    }

                    double latitude;
                    // A value that fails to parse leaves that coordinate at 0.
                    double.TryParse(resultado["Latitude"].ToString(), out latitude);

                    double longitude;
                    double.TryParse(resultado["Longitude"].ToString(), out longitude);

                    PointLatLng p = new PointLatLng(latitude, longitude);

                    ponto = p;
                    return true;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region  [ Algortimo de Desenho da ERB]

        /// <summary>
        /// Markers are stored in erb.MarcadoresERB so that a later call can take them off the host
        /// map before redrawing.
        /// </summary>
        public void DesenharERB(ERB erb)
        {
            try
            {
                if (erb.MarcadoresERB.Count > 0)
                {
                    foreach (GMapMarker marcador in erb.MarcadoresERB)
                    {
                        if (MainWindow != null)
                        {
                            MainWindow.mapView.Markers.Remove(marcador);
                        }
                        else
                        {
                            OperacoesTelefonicas.mapView.Markers.Remove(marcador);
                        }
                    }

                    erb.MarcadoresERB.Clear();
                    // On a redraw, the center is reset to the ERB's stored coordinates; on a first
                    // draw, pontoErb keeps whatever was set before.
                    pontoErb.Lat = erb.Latitude;
                    pontoErb.Lng = erb.Longitude;
                }

                GMapMarker marcador1 = new GMapMarker(pontoErb);
                marcador1.Shape = MainWindow != null ? new UCImagemERB(MainWindow, marcador1) : new UCImagemERB(OperacoesTelefonicas, marcador1); 
                marcador1.Tag = erb;

                if (MainWindow != null)
                {
                    MainWindow.mapView.Markers.Add(marcador1);
                }
                else
                {
                    OperacoesTelefonicas.mapView.Markers.Add(marcador1);
                }

                erb.MarcadoresERB.Add(marcador1);


                int azimute = erb.Azimute;
                int raio = erb.Raio;

                PointLatLng sourcePoint = new PointLatLng(erb.Latitude, erb.Longitude);

                // An azimuth of -1 means only the center icon is drawn, with no sector points.
                if (azimute == -1)
                {
                    return;
                }

                // One edge lies 45° counter-clockwise, e.g. azimuth 30 gives -15, which becomes
                // 345, and 200 gives 155.
                int angle = azimute - 45;

                if (angle < 0)
                {
                    angle = 360 - -angle;
                }
                else if (angle > 360)
                {
                    angle -= 360;
                }

                PointLatLng p1 = CalculateDerivedPosition(sourcePoint, raio, angle);

                GMapMarker marker1 = new GMapMarker(p1);

                marker1.Shape = MainWindow != null ? new UCPontoERB(MainWindow, marker1) : new UCPontoERB(OperacoesTelefonicas, marker1);
                marker1.Tag = erb;

                if (MainWindow != null)
                {
                    MainWindow.mapView.Markers.Add(marker1);
                }
                else
                {
                    OperacoesTelefonicas.mapView.Markers.Add(marker1);
                }

                erb.MarcadoresERB.Add(marker1);



                // The other edge lies 45° clockwise, e.g. azimuth 330 gives 375, which becomes 15.
                angle = azimute + 45;

                if (angle < 0)
                {
                    angle = 360 - angle;
                }
                else if (angle > 360)
                {
                    angle -= 360;
                }

                PointLatLng p2 = CalculateDerivedPosition(sourcePoint, raio, angle);

                GMapMarker marker2 = new GMapMarker(p2);

                marker2.Shape = MainWindow != null ? new UCPontoERB(MainWindow, marker2) : new UCPontoERB(OperacoesTelefonicas, marker2);
                marker2.Tag = erb;

                if (MainWindow != null)
                {
                    MainWindow.mapView.Markers.Add(marker2);
                }
                else
                {
                    OperacoesTelefonicas.mapView.Markers.Add(marker2);
                }

                erb.MarcadoresERB.Add(marker2);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Destination point on a sphere from a start point, a distance and a bearing, with the
        /// distance divided by the 6378137 m earth radius to get an angle in radians. Under pt-BR
        /// the distance is read as meters; otherwise it is read as feet and multiplied by 0.3048.
        /// For example, 500 under pt-BR is about 7.84e-5 rad.
        /// </summary>
        public PointLatLng CalculateDerivedPosition(PointLatLng source, double distancia, double rolamento)
        {
            double latitudeOrigem = ToRadians(source.Lat);
            double longitudeOrigem = ToRadians(source.Lng);
            double distanciaConvertida = 0;

            if (CultureInfo.CurrentCulture.Name.Equals("pt-BR"))
            {
                distanciaConvertida = distancia / 6378137;
            }
            else
            {
                distanciaConvertida = (distancia * 0.3048) / 6378137;
            }

            double bearing = ToRadians(rolamento);

            var latitude = Math.Asin(Math.Sin(latitudeOrigem) * Math.Cos(distanciaConvertida) + Math.Cos(latitudeOrigem) * Math.Sin(distanciaConvertida) * Math.Cos(bearing));
            var longitude = Math.Atan2(Math.Sin(bearing) * Math.Sin(distanciaConvertida) * Math.Cos(latitudeOrigem), Math.Cos(distanciaConvertida) - Math.Sin(latitudeOrigem) * Math.Sin(latitude));
            // Wraps the longitude into the range -π up to π before it is converted back to
            // degrees.
            var lon = (longitudeOrigem + longitude + 3 * Math.PI) % (2 * Math.PI) - Math.PI;

            return new PointLatLng(ToDegrees(latitude), ToDegrees(lon));
        }

        private double ToRadians(double angle)
        {
            return (Math.PI * angle) / 180.0;
        }

        private double ToDegrees(double angle)
        {
            return angle * (180.0 / Math.PI);
        }

        private bool ValidarPreenchimentoDosCampos()
        {
            bool validado = true;

            // Azimuth and radius are checked first; at most one message is shown, and false keeps
            // the dialog open.
            if (string.IsNullOrEmpty(txtAzimute.Text) || string.IsNullOrEmpty(txtRaio.Text))
            {
                validado = false;
                CbMessageBox.Show(Lang.Message("Por_favor_preencha_os_campos_obrigatorios"), MessageBoxImagem.Erro);
            }
            else if (string.IsNullOrEmpty(txtEndereco.Text) && string.IsNullOrEmpty(txtLatitude.Text) || string.IsNullOrEmpty(txtLongitude.Text))
            {
                validado = false;
                CbMessageBox.Show(Lang.Message("Preencha_o_campo_endereco_ou_os_campos_de_Latitude_e_Longitude"), MessageBoxImagem.Erro);
            }

            return validado;
        }

        #endregion

        #region  [ LostFocus ]

        /// <summary>
        /// Leaving a non-empty address box triggers geocoding, which overwrites the coordinate
        /// boxes.
        /// </summary>
        private void TxtEndereco_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if(!string.IsNullOrEmpty(txtEndereco.Text))
                {
                    ProcurarEndereco(txtEndereco.Text);
                }   
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #region  [ Contar Valor ]

        private void tbContarValor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input whose text starts with a non-digit is blocked, e.g. "a" is rejected and "5" is
            // accepted.
            Regex regex = new Regex("^[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void tbContarValor_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked here on key down, as a key, separately from the text filter above.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TxtCoordenadas_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed in a coordinate box clears the address, so typed coordinates replace
            // the geocoded ones.
            txtEndereco.Text = "";
        }

        private void TxtCoordenadas_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Allows digits, comma and minus: the comma for pt-BR decimals and the minus for
            // southern or western coordinates.
            Regex regex = new Regex(@"^[^0-9,-]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        #endregion

        #endregion
    }
}
