// Stand-ins for Syncfusion's PdfViewer, SfSpreadsheet, SfRichTextBoxAdv and EditControl (WPF). The PDF viewer and
// the spreadsheet keep what is loaded into them and render nothing; the rich text box and the code editor show the
// file's text.
using System.IO;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Syncfusion.Windows.PdfViewer
{
    public class ToolbarSettings
    {
        public bool ShowFileTools { get; set; } = true;
    }

    public class PdfViewerControl : Control
    {
        public object ItemSource { get; set; }
        public ToolbarSettings ToolbarSettings { get; } = new ToolbarSettings();
    }
}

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

namespace Syncfusion.Windows.Controls.RichTextBoxAdv
{
    public class SfRichTextBoxAdv : RichTextBox
    {
        /// <summary>Shows the file: RTF as formatted text, anything else as plain text.</summary>
        public void Load(string path)
        {
            var range = new TextRange(Document.ContentStart, Document.ContentEnd);
            using var stream = File.OpenRead(path);
            range.Load(stream, Path.GetExtension(path).Equals(".rtf", StringComparison.OrdinalIgnoreCase) ? System.Windows.DataFormats.Rtf : System.Windows.DataFormats.Text);
        }
    }
}

namespace Syncfusion.Windows.Edit
{
    public class EditControl : TextBox
    {
        public void LoadFile(string path) => Text = File.ReadAllText(path);
    }
}
