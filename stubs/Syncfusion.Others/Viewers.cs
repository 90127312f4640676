// Stand-ins for Syncfusion's PdfViewer, SfSpreadsheet, SfRichTextBoxAdv and EditControl (WPF): plain controls that
// keep what is loaded into them; nothing is rendered.
using System.Windows.Controls;

namespace Syncfusion.Windows.PdfViewer
{
    public class PdfViewerControl : Control
    {
        public string ItemSource { get; private set; }
        public void Load(string path) => ItemSource = path;
        public void Unload() => ItemSource = null;
    }
}

namespace Syncfusion.UI.Xaml.Spreadsheet
{
    public class WorkbookLoadedEventArgs : EventArgs { }

    public class SfSpreadsheet : Control
    {
        public string FileName { get; private set; }
        public event EventHandler<WorkbookLoadedEventArgs> WorkbookLoaded;
        public void Open(string path) { FileName = path; WorkbookLoaded?.Invoke(this, new WorkbookLoadedEventArgs()); }
    }
}

namespace Syncfusion.Windows.Controls.RichTextBoxAdv
{
    public class SfRichTextBoxAdv : RichTextBox { }
}

namespace Syncfusion.Windows.Edit
{
    public class EditControl : TextBox { }
}
