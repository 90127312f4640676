/*
 * Displays GPS locations on a map. The constructor sets up the map view and keeps the list of
 * available files. Each grid selection rebuilds a details panel, replaces the single marker and
 * may show a picture from the location's source file. Coordinates in degrees, minutes and seconds
 * are first rewritten as decimal text on the selected entity, then parsed to place the marker.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GMapControl = GMap.NET.WindowsPresentation.GMapControl;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCGps : UserControl
    {
        #region Propriedades

        private ObservableCollection<FileInfo> ListaArquivos { get; set; }

        #endregion Propriedades

        /// <summary>
        /// The map is configured before the file list is stored; setup errors go to a message box
        /// instead of being thrown, so the control is still built.
        /// </summary>
        public UCGps(ObservableCollection<FileInfo> listaArquivos)
        {
            InitializeComponent();
            CarregarMapas();
            ListaArquivos = listaArquivos;
        }

        #region Metodos

        private void CarregarMapas()
        {
            try
            {
                string corSelecao = "#FF999999";

                // Tiles are fetched from the server and kept in a local cache in the application's
                // startup folder.
                GMaps.Instance.Mode = GMap.NET.AccessMode.ServerAndCache;
                GMapProvider.Language = LanguageType.PortugueseBrazil;

                this.mapView.MapProvider = GMapProviders.GoogleMap;
                this.mapView.MinZoom = 2;
                this.mapView.MaxZoom = 20;
                this.mapView.CacheLocation = System.Windows.Forms.Application.StartupPath;
                // The initial view is a fixed point at the minimum zoom of 2; selecting a location
                // later moves and zooms in.
                this.mapView.Position = new GMap.NET.PointLatLng(-8.352310049356104, -55.31686399773168);
                this.mapView.ShowTileGridLines = false;
                this.mapView.Zoom = 2;

                this.mapView.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionWithoutCenter;
                this.mapView.CanDragMap = true;
                this.mapView.ShowCenter = false;
                this.mapView.DragButton = MouseButton.Left;
                this.mapView.IgnoreMarkerOnMouseWheel = true;
                this.mapView.OnMapDrag += MapView_OnMapDrag;

                this.mapView.SelectionPen.Thickness = 0;
                this.mapView.SelectionPen.Brush = ImagemHelper.GetBrushFromHex(corSelecao);
                // The fill reuses the same grey with its alpha byte swapped from FF to 59, so
                // "#FF999999" becomes "#59999999", about 35% opaque.
                this.mapView.SelectedAreaFill = ImagemHelper.GetBrushFromHex(corSelecao.Replace("#FF", "#59"));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GpsLocations dados = dgDados.SelectedItem as GpsLocations;
            if (dados == null)
                return;
            // Only text holding a quote or apostrophe is converted, and longitude follows
            // latitude's format alone. The result overwrites the entity's properties, so selecting
            // the same row again finds decimal text and skips conversion.
            if (dados.Latitude.Contains('"') || dados.Latitude.Contains('\''))
            {
                dados.Latitude = FormatarCoordenadas(dados.Latitude);
                dados.Longitude = FormatarCoordenadas(dados.Longitude);
            }

            mapView.Markers.Clear();

            // Selecting all and setting the selection to empty text clears the whole document
            // before the new paragraphs are appended.
            rtbDados.SelectAll();
            rtbDados.Selection.Text = "";

            Paragraph paraID = new Paragraph();
            paraID.LineHeight = 7;
            // Each paragraph is a bold localized label followed by the value at line height 7; ID
            // is always written and the rest only when non-empty.
            paraID.Inlines.Add(new Bold(new Run(Languages.Lang.Label("ID") + ": ")));
            paraID.Inlines.Add(new Run(dados.Id.ToString()));
            rtbDados.Document.Blocks.Add(paraID);

            if (!string.IsNullOrEmpty(dados.Descricao))
            {
                Paragraph paraDescricao = new Paragraph();
                paraDescricao.LineHeight = 7;
                paraDescricao.Inlines.Add(new Bold(new Run(Languages.Lang.Label("Descricao") + ": ")));
                paraDescricao.Inlines.Add(new Run(dados.Descricao));
                rtbDados.Document.Blocks.Add(paraDescricao);
            }

            if (!string.IsNullOrEmpty(dados.Data.ToString()))
            {
                Paragraph paraData = new Paragraph();
                paraData.LineHeight = 7;
                paraData.Inlines.Add(new Bold(new Run(Languages.Lang.Label("Data") + ": ")));
                paraData.Inlines.Add(new Run(dados.Data.ToString()));
                rtbDados.Document.Blocks.Add(paraData);
            }

            if (!string.IsNullOrEmpty(dados.Latitude))
            {
                Paragraph paraLatitude = new Paragraph();
                paraLatitude.LineHeight = 7;
                paraLatitude.Inlines.Add(new Bold(new Run(Languages.Lang.Label("Latitude") + ": ")));
                paraLatitude.Inlines.Add(new Run(dados.Latitude));
                rtbDados.Document.Blocks.Add(paraLatitude);
            }

            if (!string.IsNullOrEmpty(dados.Longitude))
            {
                Paragraph paraLongitude = new Paragraph();
                paraLongitude.LineHeight = 7;
                paraLongitude.Inlines.Add(new Bold(new Run(Languages.Lang.Label("Longitude") + ": ")));
                paraLongitude.Inlines.Add(new Run(dados.Longitude));
                rtbDados.Document.Blocks.Add(paraLongitude);
            }

            if (!string.IsNullOrEmpty(dados.Altitude))
            {
                Paragraph paraAltitiude = new Paragraph();
                paraAltitiude.LineHeight = 7;
                paraAltitiude.Inlines.Add(new Bold(new Run(Languages.Lang.Label("Altitude") + ": ")));
                paraAltitiude.Inlines.Add(new Run(dados.Altitude));
                rtbDados.Document.Blocks.Add(paraAltitiude);
            }            

            // The previous picture is cleared first so a row without a matching source file shows
            // none; Visibility is set to Visible only on a match and is not reset here.
            imgArquivo.Source = null;
            if (!string.IsNullOrEmpty(dados.ArquivoOrigem))
                CarregarImagemDoArquivoDeOrigem(dados.ArquivoOrigem, ListaArquivos);

            CriarMarcadorMapa(dados);
        }
		
		private void MapView_OnMapDrag()
		{
			mapView.Cursor = Cursors.Hand;
		}
		
		/// <summary>
		/// Dots are swapped for the current culture's decimal separator before parsing, so the
		/// text is read in the current culture. A value that fails to parse becomes 0. The map
		/// then centres on the point at zoom 14.
		/// </summary>
		private void CriarMarcadorMapa(GpsLocations dados)
		{
			try
			{
				// If either coordinate is empty no marker is added, and the map keeps its current
				// position and zoom.
				if (!string.IsNullOrEmpty(dados.Latitude) && !string.IsNullOrEmpty(dados.Longitude))
				{
					Double latitude;
					Double longitude;
					string latString = dados.Latitude;
					string lonString = dados.Longitude;

					latString = latString.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					lonString = lonString.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					Double.TryParse(latString, out latitude);
					Double.TryParse(lonString, out longitude);
					PointLatLng latLon = new PointLatLng(latitude, longitude);
					GMapMarker marcador = new GMapMarker(latLon);
					marcador.Shape = new UCPinGps(marcador);
					this.mapView.Markers.Add(marcador);
					this.mapView.Zoom = 14;
					this.mapView.Position = latLon;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Converts degrees°minutes'seconds" text into decimal degrees, parsing and formatting in
		/// the current culture. With a dot separator, "12°30'36\"" gives 12 + 30/60 + 36/3600 =
		/// "12.510000". With a leading minus, the degrees are made positive, minutes and seconds
		/// are added and the result is negated: "-8°30'0\"" gives 8.5, then "-8.5". Text lacking a
		/// ° or ' separator throws IndexOutOfRangeException, and a non-numeric part throws
		/// FormatException.
		/// </summary>
		private string FormatarCoordenadas(string valor)
		{
			string valorFormatado = String.Empty;
			var sinal = valor[0] == '-' ? true : false;
			var graus = Convert.ToDouble(valor.Split('°')[0]);
			var minutos = Convert.ToDouble(valor.Split('°')[1].Split('\'')[0]);
			var segundos = Convert.ToDouble(valor.Split('°')[1].Split('\'')[1].Replace("\"", ""));
			valorFormatado = ((sinal == true ? graus * -1 : graus) + (minutos / 60) + (segundos / 3600)).ToString("N6");
			if (sinal == true)
				valorFormatado = (Convert.ToDouble(valorFormatado) * -1).ToString();
			return valorFormatado;
		}
		
		private void CarregarImagemDoArquivoDeOrigem(string arquivoOrigem, ObservableCollection<FileInfo> listaArquivos)
		{
			// The match is an exact, case-sensitive comparison of full paths; the bytes are then
			// read from arquivoOrigem, which equals that file's FullName.
			var arquivo = listaArquivos.FirstOrDefault(arq => arq.FullName == arquivoOrigem);
			if (arquivo != null)
			{
				imgArquivo.Source = ImagemHelper.ByteArrayToBitmapImage(File.ReadAllBytes(arquivoOrigem), 100, 100);
				imgArquivo.Visibility = Visibility.Visible;
			}
		}
		
		#endregion Metodos
	}
}
