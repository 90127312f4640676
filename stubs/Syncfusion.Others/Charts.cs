// Stand-in for Syncfusion.SfChart.WPF (Syncfusion.UI.Xaml.Charts): the chart, its axes, series, legend, behaviours and
// adornments as plain controls and objects that keep what is set on them; nothing is drawn.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Charts")]

namespace Syncfusion.UI.Xaml.Charts
{
    public enum AdornmentsLabelPosition { Auto, Inner, Center }
    public enum AdornmentsPosition { Top, Bottom, TopAndBottom }
    public enum AxisElementPosition { Inside, Outside }
    public enum ChartDock { Left, Top, Right, Bottom, Floating }
    public enum LabelContent { YValue, LabelContentPath }
    public enum SelectionStyle { Single, Multiple, SingleSegment, MultipleSegment }
    public enum CircularSeriesLabelPosition { OutsideExtended }
    public enum Direction { Ascending, Descending }
    public enum SortingAxis { X, Y }
    public enum ZoomMode { X, XY }
    public enum NumericalPadding { Auto, None, Additional, Normal }
    public enum CoordinateUnit { Data }
    public enum TrendlineType { Linear, Exponential, Power, Logarithmic, Polynomial }
    public enum ChartSymbol { Ellipse, Plus }
    public enum ChartColorPalette { None, Metro, Custom }
    public enum ChartLegendIcon { None, Circle }
    public enum SelectionMode { MouseClick }

    public static class ChartTooltip
    {
        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.RegisterAttached("HorizontalOffset", typeof(double), typeof(ChartTooltip));
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.RegisterAttached("VerticalOffset", typeof(double), typeof(ChartTooltip));
        public static readonly DependencyProperty ShowDurationProperty = DependencyProperty.RegisterAttached("ShowDuration", typeof(int), typeof(ChartTooltip));
        public static void SetHorizontalOffset(UIElement o, double v) => o.SetValue(HorizontalOffsetProperty, v);
        public static void SetVerticalOffset(UIElement o, double v) => o.SetValue(VerticalOffsetProperty, v);
        public static void SetShowDuration(UIElement o, int v) => o.SetValue(ShowDurationProperty, v);
    }

    /// <summary>Chart: a plain Control keeping its axes, series, legend, behaviours, annotations and watermark.</summary>
    [ContentProperty(nameof(Series))]
    public class SfChart : Control
    {
        public ChartAxisBase2D PrimaryAxis { get; set; }
        public RangeAxisBase SecondaryAxis { get; set; }
        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();
        public ObservableCollection<ChartBehavior> Behaviors { get; } = new ObservableCollection<ChartBehavior>();
        public object Legend { get; set; }
        public object Header { get; set; }
        public ObservableCollection<Annotation> Annotations { get; set; } = new ObservableCollection<Annotation>();
        public Watermark Watermark { get; set; }
        public ChartColorPalette Palette { get; set; }
        public ChartColorModel ColorModel { get; set; }
        public event EventHandler<ChartSelectionChangedEventArgs> SelectionChanged;

        /// <summary>Prints the chart as it is laid out on screen.</summary>
        public void Print() => new PrintDialog().PrintVisual(this, Header as string ?? Name);

        /// <summary>Writes the chart, as laid out on screen, as an image in the encoder's format.</summary>
        public void Save(Stream stream, BitmapEncoder encoder)
        {
            var bmp = new RenderTargetBitmap(Math.Max(1, (int)ActualWidth), Math.Max(1, (int)ActualHeight), 96, 96, PixelFormats.Pbgra32);
            bmp.Render(this);
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            encoder.Save(stream);
        }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries> { }

    public abstract class ChartAxis : Control
    {
        public object Header { get; set; }
        public string LabelFormat { get; set; }
        public bool ShowGridLines { get; set; } = true;
        public bool EnableScrollBar { get; set; }
        public bool EnableAutoScrollingDelta { get; set; }
        public double AutoScrollingDelta { get; set; }
        public bool IsInversed { get; set; }
        public double LabelExtent { get; set; }
        public double LabelRotationAngle { get; set; }
        public AxisElementPosition LabelsPosition { get; set; }
        public bool OpposedPosition { get; set; }
        public double PlotOffset { get; set; }
        public double ZoomFactor { get; set; } = 1;
        public ObservableCollection<ChartAxisLabel> VisibleLabels { get; } = new ObservableCollection<ChartAxisLabel>();
    }
    public class ChartAxisLabel
    {
        public object LabelContent { get; set; }
        public double Position { get; set; }
    }
    public abstract class ChartAxisBase2D : ChartAxis
    {
        public bool EnableTouchMode { get; set; }
        public ChartStripLines StripLines { get; set; } = new ChartStripLines();
    }
    public abstract class RangeAxisBase : ChartAxisBase2D { }
    public class NumericalAxis : RangeAxisBase
    {
        public double? Minimum { get; set; }
        public double? Maximum { get; set; }
        public NumericalPadding RangePadding { get; set; }
    }
    public class CategoryAxis : ChartAxisBase2D { }
    public class DateTimeAxis : RangeAxisBase
    {
        public DateTime? Minimum { get; set; }
        public DateTime? Maximum { get; set; }
    }

    public abstract class ChartSeries : Control
    {
        public IEnumerable ItemsSource { get; set; }
        public string XBindingPath { get; set; }
        public string Label { get; set; }
        public Brush Interior { get; set; }
        public ChartColorPalette Palette { get; set; }
        public ChartColorModel ColorModel { get; set; }
        public bool EnableAnimation { get; set; }
        public string SegmentColorPath { get; set; }
        public Brush SegmentSelectionBrush { get; set; }
        public int SelectedIndex { get; set; } = -1;
        public bool ShowTooltip { get; set; }
        public DataTemplate TooltipTemplate { get; set; }
        public DataTemplate CustomTemplate { get; set; }
        public double SegmentSpacing { get; set; }
        public ChartLegendIcon LegendIcon { get; set; }
        public bool ListenPropertyChange { get; set; }
        public bool IsSortData { get; set; }
        public SortingAxis SortBy { get; set; }
        public Direction SortDirection { get; set; }
        public Visibility VisibilityOnLegend { get; set; }
        public bool IsClosed { get; set; }
        public ObservableCollection<Trendline> Trendlines { get; } = new ObservableCollection<Trendline>();
        protected ObservableCollection<ChartSegment> Segments { get; } = new ObservableCollection<ChartSegment>();

        /// <summary>Copies this series' settings onto the given series and returns it.</summary>
        protected virtual DependencyObject CloneSeries(DependencyObject obj)
        {
            if (obj is ChartSeries c)
            {
                c.ItemsSource = ItemsSource; c.XBindingPath = XBindingPath; c.Label = Label; c.Interior = Interior;
                if (c is XyDataSeries xy && this is XyDataSeries me) xy.YBindingPath = me.YBindingPath;
            }
            return obj;
        }
    }
    public abstract class AdornmentSeries : ChartSeries
    {
        public ChartAdornmentInfo AdornmentsInfo { get; set; }
        public ObservableCollection<ChartAdornment> Adornments { get; } = new ObservableCollection<ChartAdornment>();
    }
    public abstract class CartesianSeries : AdornmentSeries
    {
        public ChartAxisBase2D XAxis { get; set; }
        public RangeAxisBase YAxis { get; set; }
    }
    public abstract class XyDataSeries : CartesianSeries
    {
        public string YBindingPath { get; set; }
    }
    public class ColumnSeries : XyDataSeries { }
    public class BarSeries : XyDataSeries { }
    public class LineSeries : XyDataSeries { }
    public class FastLineSeries : XyDataSeries { }
    public class StackingColumn100Series : XyDataSeries { }
    public class StackingBar100Series : XyDataSeries { }
    public class StackingArea100Series : XyDataSeries { }
    public class StackingColumnSeries : XyDataSeries { }
    public class StackingBarSeries : XyDataSeries { }
    public class StackingAreaSeries : XyDataSeries { }
    public class AreaSeries : XyDataSeries { }
    public class SplineSeries : XyDataSeries { }
    public class SplineAreaSeries : XyDataSeries { }
    public class StepLineSeries : XyDataSeries { }
    public class StepAreaSeries : XyDataSeries { }
    public class ScatterSeries : XyDataSeries { }
    public class PieSeries : AdornmentSeries
    {
        public string YBindingPath { get; set; }
        public CircularSeriesLabelPosition LabelPosition { get; set; }
    }
    public class DoughnutSeries : PieSeries { }
    public class FunnelSeries : AdornmentSeries
    {
        public string YBindingPath { get; set; }
    }
    public class PyramidSeries : FunnelSeries { }

    public class Trendline : Control
    {
        public TrendlineType Type { get; set; }
        public int PolynomialOrder { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public DoubleCollection StrokeDashArray { get; set; }
        public string Label { get; set; }
        public double ForwardForecast { get; set; }
        public double BackwardForecast { get; set; }
    }

    public class ChartAdornmentInfo : Control
    {
        public bool ShowLabel { get; set; }
        public bool ShowMarker { get; set; }
        public bool ShowConnectorLine { get; set; }
        public double ConnectorHeight { get; set; }
        public AdornmentsPosition AdornmentsPosition { get; set; }
        public AdornmentsLabelPosition LabelPosition { get; set; }
        public DataTemplate LabelTemplate { get; set; }
        public LabelContent SegmentLabelContent { get; set; }
        public string SegmentLabelFormat { get; set; }
        public ChartSymbol Symbol { get; set; }
        public double SymbolHeight { get; set; }
        public double SymbolWidth { get; set; }
        public Brush SymbolInterior { get; set; }
        public Brush SymbolStroke { get; set; }
        public DataTemplate SymbolTemplate { get; set; }
    }
    public class ChartAdornment : FrameworkElement
    {
        public int SegmentIndex { get; set; }
    }

    public class ChartLegend : ItemsControl
    {
        public ChartDock DockPosition { get; set; }
        public Visibility CheckBoxVisibility { get; set; }
    }

    public abstract class ChartBehavior : FrameworkElement { }
    public class ChartZoomPanBehavior : ChartBehavior
    {
        public bool EnablePanning { get; set; }
        public bool EnableMouseWheelZooming { get; set; }
        public bool EnableSelectionZooming { get; set; }
        public ZoomMode ZoomMode { get; set; }
    }
    public class ChartSelectionBehavior : ChartBehavior
    {
        public bool EnableSegmentSelection { get; set; }
        public SelectionStyle SelectionStyle { get; set; }
        public SelectionMode SelectionMode { get; set; }
    }

    public class ChartSegment : DependencyObject
    {
        public object Item { get; set; }
        public ChartSeries Series { get; set; }
    }
    public class ColumnSegment : ChartSegment
    {
        public double YData { get; set; }
    }

    public class ChartSelectionChangedEventArgs : EventArgs
    {
        public List<ChartSegment> SelectedSegments { get; set; } = new List<ChartSegment>();
    }

    /// <summary>Brushes of a palette: the custom brushes, or a fixed set of plain colours for Metro.</summary>
    public class ChartColorModel : DependencyObject
    {
        private static readonly Brush[] Metro = { Brushes.SteelBlue, Brushes.OrangeRed, Brushes.SeaGreen, Brushes.Goldenrod, Brushes.MediumPurple,
            Brushes.IndianRed, Brushes.Teal, Brushes.SlateGray, Brushes.DarkKhaki, Brushes.CornflowerBlue };
        public ChartColorModel() { }
        public ChartColorModel(ChartColorPalette palette) { Palette = palette; }
        public ChartColorPalette Palette { get; set; }
        public List<Brush> CustomBrushes { get; set; } = new List<Brush>();
        public List<Brush> GetBrushes(ChartColorPalette palette) => palette switch
        {
            ChartColorPalette.Custom => CustomBrushes,
            ChartColorPalette.Metro => Metro.ToList(),
            _ => new List<Brush>()
        };
    }

    public class ChartStripLine : Control
    {
        public double Start { get; set; }
        public bool IsPixelWidth { get; set; }
    }
    public class ChartStripLines : ObservableCollection<ChartStripLine> { }

    public class Annotation : ContentControl { }
    public class HorizontalLineAnnotation : Annotation
    {
        public object X1 { get; set; }
        public object X2 { get; set; }
        public object Y1 { get; set; }
        public CoordinateUnit CoordinateUnit { get; set; }
        public bool ShowAxisLabel { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class Watermark : ContentControl { }
}
