// Stand-in for Syncfusion.SfProgressBar.WPF (Syncfusion.UI.Xaml.ProgressBar): SfLinearProgressBar as a plain ProgressBar.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.ProgressBar")]

namespace Syncfusion.UI.Xaml.ProgressBar
{
    public class SfLinearProgressBar : System.Windows.Controls.ProgressBar
    {
        public double Progress { get => Value; set => Value = value; }
    }
}
