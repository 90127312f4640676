// Stand-in for Syncfusion's PdfViewer (WPF): the viewer keeps what is loaded into it and renders nothing.
using System.Windows.Controls;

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
