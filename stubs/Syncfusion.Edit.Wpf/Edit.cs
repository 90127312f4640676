// Stand-in for Syncfusion's EditControl (WPF): the code editor shows the file's text.
using System.IO;
using System.Windows.Controls;

namespace Syncfusion.Windows.Edit
{
    public class EditControl : TextBox
    {
        public void LoadFile(string path) => Text = File.ReadAllText(path);
    }
}
