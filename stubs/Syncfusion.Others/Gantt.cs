// Stand-in for Syncfusion.Gantt.WPF (Syncfusion.Windows.Controls.Gantt): a plain Control keeping its items, schedule
// type and task mapping; nothing is drawn.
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
    }
}
