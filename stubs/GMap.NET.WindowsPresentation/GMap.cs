// Stand-in for GMap.NET (not served): the Core types (points, areas, providers) and the WindowsPresentation
// map control. The map renderer is not rebuilt: no tile is downloaded or drawn. The control keeps its
// markers, position and zoom, places markers on a canvas, and converts between screen points and
// coordinates with the Web Mercator projection of 256-pixel tiles.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GMap.NET.MapProviders;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng) { Lat = lat; Lng = lng; }

        public double Lat { get; set; }
        public double Lng { get; set; }

        public static bool operator ==(PointLatLng a, PointLatLng b) => a.Lat == b.Lat && a.Lng == b.Lng;
        public static bool operator !=(PointLatLng a, PointLatLng b) => !(a == b);
        public override bool Equals(object obj) => obj is PointLatLng p && p == this;
        public override int GetHashCode() => HashCode.Combine(Lat, Lng);
        public override string ToString() => $"{{Lat={Lat}, Lng={Lng}}}";
    }

    public struct GPoint
    {
        public GPoint(long x, long y) { X = x; Y = y; }

        public long X { get; set; }
        public long Y { get; set; }
    }

    public struct RectLatLng
    {
        public static readonly RectLatLng Empty = new RectLatLng();

        public RectLatLng(double lat, double lng, double widthLng, double heightLat)
        {
            Lat = lat; Lng = lng; WidthLng = widthLng; HeightLat = heightLat;
        }

        /// <summary>Lat, Lng is the top-left corner.</summary>
        public double Lat { get; set; }
        public double Lng { get; set; }
        public double WidthLng { get; set; }
        public double HeightLat { get; set; }
        public PointLatLng LocationTopLeft => new PointLatLng(Lat, Lng);
        public PointLatLng LocationRightBottom => new PointLatLng(Lat - HeightLat, Lng + WidthLng);
        public bool IsEmpty => WidthLng == 0 && HeightLat == 0 && Lat == 0 && Lng == 0;

        public bool Contains(PointLatLng p) => p.Lng >= Lng && p.Lng < Lng + WidthLng && p.Lat <= Lat && p.Lat > Lat - HeightLat;
    }

    /// <summary>Web Mercator, the projection of the map providers.</summary>
    public class PureProjection
    {
        /// <summary>Metres on the ground per pixel at the zoom and latitude.</summary>
        public double GetGroundResolution(int zoom, double latitude) =>
            Math.Cos(latitude * Math.PI / 180) * 2 * Math.PI * 6378137 / (256 * Math.Pow(2, zoom));
    }

    public enum AccessMode { ServerOnly, ServerAndCache, CacheOnly }

    public enum MouseWheelZoomType { MousePositionAndCenter, MousePositionWithoutCenter, ViewCenter }

    public enum LanguageType { PortugueseBrazil, English }

    public class GMaps
    {
        public static readonly GMaps Instance = new GMaps();

        public AccessMode Mode { get; set; } = AccessMode.ServerAndCache;
    }
}

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
        public static LanguageType Language { get; set; } = LanguageType.English;
        public static IWebProxy WebProxy { get; set; }

        protected GMapProvider(string name) { Name = name; }

        public string Name { get; }
        public PureProjection Projection { get; } = new PureProjection();

        public override string ToString() => Name;
    }

    public class NamedMapProvider : GMapProvider
    {
        public NamedMapProvider(string name) : base(name) { }
    }

    public class HereMapProvider : GMapProvider
    {
        public HereMapProvider(string name) : base(name) { }

        public string AppId { get; set; }
        public string AppCode { get; set; }
    }

    public static class GMapProviders
    {
        public static readonly GMapProvider EmptyProvider = new NamedMapProvider("None");
        public static readonly GMapProvider GoogleMap = new NamedMapProvider("GoogleMap");
        public static readonly GMapProvider GoogleSatelliteMap = new NamedMapProvider("GoogleSatelliteMap");
        public static readonly GMapProvider GoogleHybridMap = new NamedMapProvider("GoogleHybridMap");
        public static readonly GMapProvider BingMap = new NamedMapProvider("BingMap");
        public static readonly GMapProvider BingSatelliteMap = new NamedMapProvider("BingSatelliteMap");
        public static readonly GMapProvider BingHybridMap = new NamedMapProvider("BingHybridMap");
        public static readonly GMapProvider OpenStreetMap = new NamedMapProvider("OpenStreetMap");
        public static readonly HereMapProvider HereMap = new HereMapProvider("HereMap");
        public static readonly HereMapProvider HereSatelliteMap = new HereMapProvider("HereSatelliteMap");
        public static readonly HereMapProvider HereHybridMap = new HereMapProvider("HereHybridMap");
        public static readonly HereMapProvider HereTerrainMap = new HereMapProvider("HereTerrainMap");
    }
}

namespace GMap.NET.WindowsPresentation
{
    public class GMapMarker
    {
        private UIElement shape;

        public GMapMarker(PointLatLng pos) { Position = pos; }

        public PointLatLng Position { get; set; }
        public object Tag { get; set; }
        public int ZIndex { get; set; }
        public Point Offset { get; set; }
        public int LocalPositionX { get; set; }
        public int LocalPositionY { get; set; }
        public GMapControl Map { get; internal set; }

        public UIElement Shape
        {
            get => shape;
            set { var old = shape; shape = value; Map?.ShapeChanged(this, old); }
        }

        /// <summary>Drops the marker's shape.</summary>
        public void Clear() => Shape = null;
    }

    public class GMapPolygon : GMapMarker
    {
        public GMapPolygon(IEnumerable<PointLatLng> points) : base(points.FirstOrDefault())
        {
            Points = points.ToList();
        }

        public List<PointLatLng> Points { get; }
    }

    public class GMapRoute : GMapMarker
    {
        public GMapRoute(IEnumerable<PointLatLng> points) : base(points.FirstOrDefault())
        {
            Points = points.ToList();
        }

        public List<PointLatLng> Points { get; }
    }

    public delegate void MapDrag();
    public delegate void MapZoomChanged();

    public class GMapControl : ContentControl
    {
        private const double TileSize = 256;
        private readonly Canvas canvas = new Canvas { ClipToBounds = true, Background = Brushes.Transparent };
        private double zoom;
        private PointLatLng position;

        public GMapControl()
        {
            Content = canvas;
            Markers.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (GMapMarker m in e.OldItems) { if (m.Shape != null) canvas.Children.Remove(m.Shape); m.Map = null; }
                if (e.NewItems != null) foreach (GMapMarker m in e.NewItems) { m.Map = this; ShapeChanged(m, null); }
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset) canvas.Children.Clear();
            };
            SizeChanged += (s, e) => Place();
        }

        public ObservableCollection<GMapMarker> Markers { get; } = new ObservableCollection<GMapMarker>();
        public GMapProvider MapProvider { get; set; } = GMapProviders.EmptyProvider;
        public int MinZoom { get; set; } = 2;
        public int MaxZoom { get; set; } = 17;
        public string CacheLocation { get; set; }
        public bool ShowTileGridLines { get; set; }
        public bool ShowCenter { get; set; }
        public bool CanDragMap { get; set; } = true;
        public MouseButton DragButton { get; set; } = MouseButton.Right;
        public bool IgnoreMarkerOnMouseWheel { get; set; }
        public bool MouseWheelZoomEnabled { get; set; } = true;
        public MouseWheelZoomType MouseWheelZoomType { get; set; }
        public Pen SelectionPen { get; set; } = new Pen(Brushes.Blue, 2);
        public Brush SelectedAreaFill { get; set; }
        public RectLatLng SelectedArea { get; set; }

        public event MapDrag OnMapDrag { add { } remove { } }
        public event MapZoomChanged OnMapZoomChanged;

        public PointLatLng Position
        {
            get => position;
            set { position = value; Place(); }
        }

        public double Zoom
        {
            get => zoom;
            set
            {
                var z = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                if (z == zoom) return;
                zoom = z;
                Place();
                OnMapZoomChanged?.Invoke();
            }
        }

        /// <summary>The map's position as a point: X the latitude, Y the longitude.</summary>
        public Point MapPoint => new Point(position.Lat, position.Lng);

        private double Scale => TileSize * Math.Pow(2, zoom);

        private Point World(PointLatLng p)
        {
            double lat = Math.Max(-85.05112878, Math.Min(85.05112878, p.Lat)) * Math.PI / 180;
            return new Point((p.Lng + 180) / 360 * Scale, (1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * Scale);
        }

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            Point w = World(point), c = World(position);
            return new GPoint((long)Math.Round(w.X - c.X + ActualWidth / 2), (long)Math.Round(w.Y - c.Y + ActualHeight / 2));
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            Point c = World(position);
            double wx = c.X + x - ActualWidth / 2, wy = c.Y + y - ActualHeight / 2;
            double lng = wx / Scale * 360 - 180;
            double lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * wy / Scale))) * 180 / Math.PI;
            return new PointLatLng(lat, lng);
        }

        /// <summary>A picture of the control as it is shown.</summary>
        public ImageSource ToImageSource()
        {
            var bmp = new RenderTargetBitmap(Math.Max(1, (int)ActualWidth), Math.Max(1, (int)ActualHeight), 96, 96, PixelFormats.Pbgra32);
            bmp.Render(this);
            return bmp;
        }

        internal void ShapeChanged(GMapMarker marker, UIElement old)
        {
            if (old != null) canvas.Children.Remove(old);
            if (marker.Shape != null && marker.Map == this && !canvas.Children.Contains(marker.Shape))
            {
                canvas.Children.Add(marker.Shape);
                PlaceMarker(marker);
            }
        }

        private void Place()
        {
            foreach (var m in Markers) PlaceMarker(m);
        }

        private void PlaceMarker(GMapMarker m)
        {
            var p = FromLatLngToLocal(m.Position);
            m.LocalPositionX = (int)(p.X + (long)m.Offset.X);
            m.LocalPositionY = (int)(p.Y + (long)m.Offset.Y);
            if (m.Shape == null) return;
            Canvas.SetLeft(m.Shape, m.LocalPositionX);
            Canvas.SetTop(m.Shape, m.LocalPositionY);
            Panel.SetZIndex(m.Shape, m.ZIndex);
        }
    }
}
