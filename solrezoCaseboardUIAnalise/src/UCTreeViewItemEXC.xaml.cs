/*
 * A tree item header that shows the given text and an icon found by key in the application
 * resources. A missing or non-image resource leaves the icon empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCTreeViewItemEXC.xaml
    /// </summary>
    public partial class UCTreeViewItemEXC : UserControl
    {
        public UCTreeViewItemEXC(string headerTXT,string iconeTxt)
        {
            this.InitializeComponent();
            this.tbTexto.Text = headerTXT;
            this.imgIcone.Source = App.Current.Resources[iconeTxt] as System.Windows.Media.ImageSource;
        }
    }
}
