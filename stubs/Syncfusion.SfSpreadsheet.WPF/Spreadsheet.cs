// Stand-in for Syncfusion's SfSpreadsheet (WPF): the spreadsheet keeps the file opened in it and renders nothing.
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.Spreadsheet
{
    public class WorkbookLoadedEventArgs : EventArgs { }

    public class SpreadsheetGrid
    {
        public bool AllowEditing { get; set; } = true;
    }

    public class SfSpreadsheet : Control
    {
        public string FileName { get; private set; }
        public SpreadsheetGrid ActiveGrid { get; } = new SpreadsheetGrid();
        public event EventHandler<WorkbookLoadedEventArgs> WorkbookLoaded;
        public void Open(string path) { FileName = path; WorkbookLoaded?.Invoke(this, new WorkbookLoadedEventArgs()); }
    }
}
