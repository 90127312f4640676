/*
 * WPF user control that shows a text label beside an image, both set only once, in the
 * constructor.
 */
using _solrezo.Caseboard.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCTreeViewItemTabelasViews : UserControl
    {
        public UCTreeViewItemTabelasViews(string Texto, ImageSource source)
        {
            // This must run first: it loads the XAML and sets up tbTexto and imgImagem, which the
            // next lines write to.
            InitializeComponent();
            tbTexto.Text = Texto;
            imgImagem.Source = source;
        }
    }
}
