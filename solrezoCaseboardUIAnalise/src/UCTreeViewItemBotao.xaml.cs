/*
 * Tree view button entry with a text, an image looked up in the application resources by the tipo
 * key, and an optional count badge.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCTreeViewItemBotao.xaml
    /// </summary>
    public partial class UCTreeViewItemBotao : UserControl
    {
        public UCTreeViewItemBotao(string Texto, string tipo, int quantidade = 0)
        {
            InitializeComponent();

            tbTexto.Text = Texto;

            imgImagem.Source = App.Current.Resources[tipo] as ImageSource;
            // A count of zero leaves the badge untouched; any other value, even a negative one,
            // shows it.
            if (quantidade != 0)
            {
                brdFundo.Visibility = Visibility.Visible;
                tbQuantidade.Text = quantidade.ToString();
            }
        }
    }
}
