// Stand-in for Syncfusion.SfChart.WPF (Syncfusion.UI.Xaml.Charts): the chart, its axes, series, legend, behaviours and
// adornments as plain controls and objects that keep what is set on them; nothing is drawn.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Charts")]

namespace Syncfusion.UI.Xaml.Charts
{
    public enum AdornmentsLabelPosition { Auto, Inner, Outer, Default, Center }
    public enum AdornmentsPosition { Top, Bottom, TopAndBottom }
    public enum AxisElementPosition { Inside, Outside }
    public enum ChartDock { Left, Top, Right, Bottom, Floating }
    public enum LabelContent { XValue, YValue, Percentage, YofTot, DateTime, LabelContentPath }
    public enum SelectionStyle { Single, Multiple, SingleSegment, MultipleSegment }
    public enum CircularSeriesLabelPosition { Inside, Outside, OutsideExtended }
    public enum Direction { Ascending, Descending }
    public enum SortingAxis { X, Y }
    public enum ZoomMode { X, Y, XY }
    public enum NumericalPadding { Auto, None, Round, Additional, Normal }
    public enum CoordinateUnit { Pixel, Axis, Data }
    public enum TrendlineType { Linear, Exponential, Power, Logarithmic, Polynomial }
    public enum ChartSymbol { Custom, Ellipse, Cross, Diamond, Hexagon, HorizontalLine, InvertedTriangle, Pentagon, Plus, Square, Triangle, VerticalLine }
    public enum ChartColorPalette { None, Metro, Custom }
    public enum ChartLegendIcon { None, Circle, Rectangle }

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
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries> { }

    public abstract class ChartAxis : Control
    {
        public object Header { get; set; }
        public string LabelFormat { get; set; }
        public bool ShowGridLines { get; set; } = true;
        public bool EnableScrollBar { get; set; }
        public bool EnableAutoScrollingDelta { get; set; }
    }
    public abstract class ChartAxisBase2D : ChartAxis { }
    public abstract class RangeAxisBase : ChartAxisBase2D { }
    public class NumericalAxis : RangeAxisBase { }
    public class CategoryAxis : ChartAxisBase2D { }
    public class DateTimeAxis : RangeAxisBase { }

    public abstract class ChartSeries : Control
    {
        public IEnumerable ItemsSource { get; set; }
        public string XBindingPath { get; set; }
        public object Label { get; set; }
        public Brush Interior { get; set; }
        public ChartColorPalette Palette { get; set; }
        public ChartColorModel ColorModel { get; set; }
    }
    public abstract class AdornmentSeries : ChartSeries
    {
        public ChartAdornmentInfo AdornmentsInfo { get; set; }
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
    public class PieSeries : AdornmentSeries
    {
        public string YBindingPath { get; set; }
    }

    public class ChartAdornmentInfo : FrameworkElement
    {
        public bool ShowLabel { get; set; }
    }
    public class ChartAdornment : FrameworkElement { }

    public class ChartLegend : ContentControl
    {
        public ChartDock DockPosition { get; set; }
    }

    public abstract class ChartBehavior : FrameworkElement { }
    public class ChartZoomPanBehavior : ChartBehavior
    {
        public bool EnablePanning { get; set; }
        public bool EnableMouseWheelZooming { get; set; }
    }
    public class ChartSelectionBehavior : ChartBehavior
    {
        public bool EnableSegmentSelection { get; set; }
        public SelectionStyle SelectionStyle { get; set; }
    }

    public class ChartSegment : DependencyObject
    {
        public object Item { get; set; }
        public ChartSeries Series { get; set; }
    }
    public class ColumnSegment : ChartSegment { }

    public class ChartSelectionChangedEventArgs : EventArgs
    {
        public IList<ChartSegment> SelectedSegments { get; set; } = new List<ChartSegment>();
    }

    public class ChartColorModel : DependencyObject
    {
        public ObservableCollection<Brush> CustomBrushes { get; set; } = new ObservableCollection<Brush>();
    }

    public class ChartStripLine : DependencyObject { }
    public class ChartStripLines : ObservableCollection<ChartStripLine> { }

    public class Annotation : ContentControl { }
    public class HorizontalLineAnnotation : Annotation { }

    public class Watermark : ContentControl { }
}
