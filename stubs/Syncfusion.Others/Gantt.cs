// Stand-in for Syncfusion.Gantt.WPF (Syncfusion.Windows.Controls.Gantt): a plain Control keeping its items, schedule
// type and task mapping; nothing is drawn, so it has no grid part (GanttGrid stays null). The grid part's types, from
// Syncfusion's classic grid (Syncfusion.Windows.Controls.Grid), carry only the members the UI sets on them.
using System.Collections;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Controls.Gantt")]

namespace Syncfusion.Windows.Controls.Gantt
{
    public enum ScheduleType { CustomDateTime, DayWithHours, WeekWithDays, MonthWithWeeks, MonthWithDays, YearWithMonths }

    public class TaskAttributeMapping
    {
        public string TaskNameMapping { get; set; }
        public string ChildMapping { get; set; }
        public string StartDateMapping { get; set; }
        public string FinishDateMapping { get; set; }
    }

    public class GanttControl : Control
    {
        public IEnumerable ItemsSource { get; set; }
        public ScheduleType ScheduleType { get; set; }
        public TaskAttributeMapping TaskAttributeMapping { get; set; }
        public GanttGrid GanttGrid { get; }
    }

    public class GanttGridColumn
    {
        public string HeaderText { get; set; }
        public Syncfusion.Windows.Controls.Grid.GridStyleInfo StyleInfo { get; } = new Syncfusion.Windows.Controls.Grid.GridStyleInfo();
    }

    public class GanttGrid
    {
        public bool ReadOnly { get; set; }
        public bool EnableSelections { get; set; }
        public bool EnableNodeSelection { get; set; }
        public bool ShowRowHeader { get; set; }
        public Syncfusion.Windows.Controls.Grid.GridModel Model { get; } = new Syncfusion.Windows.Controls.Grid.GridModel();
        public Syncfusion.Windows.Controls.Grid.GridControlBase InternalGrid { get; } = new Syncfusion.Windows.Controls.Grid.GridControlBase();
        public List<GanttGridColumn> Columns { get; } = new List<GanttGridColumn>();
    }
}

namespace Syncfusion.Windows.Controls.Grid
{
    public class GridFontInfo
    {
        public System.Windows.FontWeight FontWeight { get; set; }
    }

    public class GridBordersInfo
    {
        public System.Windows.Media.Pen Left { get; set; }
        public System.Windows.Media.Pen Top { get; set; }
        public System.Windows.Media.Pen Right { get; set; }
        public System.Windows.Media.Pen Bottom { get; set; }
    }

    public class GridStyleInfo
    {
        public string CellType { get; set; }
        public System.Windows.HorizontalAlignment HorizontalAlignment { get; set; }
        public GridFontInfo Font { get; } = new GridFontInfo();
        public GridBordersInfo Borders { get; } = new GridBordersInfo();
    }

    public class GridQueryCellInfoEventArgs : EventArgs
    {
        public GridStyleInfo Style { get; } = new GridStyleInfo();
    }

    public class GridModel
    {
        public GridStyleInfo HeaderStyle { get; } = new GridStyleInfo();
        public event EventHandler<GridQueryCellInfoEventArgs> QueryCellInfo;
    }

    public class GridControlBase
    {
        public void InvalidateCells() { }
    }
}
