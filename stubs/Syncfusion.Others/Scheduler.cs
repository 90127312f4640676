// Stand-in for Syncfusion.SfScheduler.WPF (Syncfusion.UI.Xaml.Scheduler): a plain Control keeping its view, items and
// appointment mapping; nothing is drawn.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Scheduler")]

namespace Syncfusion.UI.Xaml.Scheduler
{
    public enum SchedulerViewType { Day, Week, Month }

    public class AppointmentMapping : DependencyObject
    {
        public string Subject { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string AppointmentBackground { get; set; }
    }

    public class ScheduleAppointment
    {
        public object Data { get; set; }
    }

    public class AppointmentEditorOpeningEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
        public ScheduleAppointment Appointment { get; set; }
    }

    public class SfScheduler : Control
    {
        public SchedulerViewType ViewType { get; set; }
        public IEnumerable ItemsSource { get; set; }
        public AppointmentMapping AppointmentMapping { get; set; }
        public event EventHandler<AppointmentEditorOpeningEventArgs> AppointmentEditorOpening;
    }
}
