// Stand-in for Syncfusion's SfRichTextBoxAdv (WPF): the rich text box shows the file's text.
using System.IO;
using System.Windows.Controls;
using System.Windows.Documents;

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
