/*
 * Shows one web news search result: a thumbnail loaded from imagemUrl at the sizes 130 and 180,
 * the title as a link to url, the url text, the description, and labelled date and category lines.
 * A null date or category leaves the label ending in a bare colon. Clicking the link opens the
 * address through the shell.
 */
using System.Diagnostics;
using System.Windows;
using _solrezo.Caseboard.UI;
using _solrezo.Languages;
using System.Windows.Controls;
using System.Windows.Navigation;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCPesquisaWebNoticia : UserControl
    {

        public UCPesquisaWebNoticia(string titulo, string url, string dataHora, string categoria, string descricao, string imagemUrl)
        {
            InitializeComponent();

            img.Source = ImagemHelper.imagemBitmapDeUriString(imagemUrl, 130, 180);
            tbTituloImg.Text = titulo;
            // url must be an absolute URI, or the System.Uri constructor throws a
            // UriFormatException.
            hlTituloImg.NavigateUri = new System.Uri(url);
            tbUrlImg.Text = url;
            tbDescricao.Text = descricao;

            if (dataHora != null)
            {
                tbData.Text = Lang.Label("Data/Hora_publicacao") + ": " + dataHora;
            }
            else
            {
                tbData.Text = Lang.Label("Data/Hora_publicacao") + ":";
            }

            if (categoria != null)
            {
                tbCategoria.Text = Lang.Label("Categoria") + ": " + categoria;
            }
            else
            {
                tbCategoria.Text = Lang.Label("Categoria") + ":";
            }


        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute hands the address to the system's default handler, and Handled marks
            // the event as dealt with.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }


    }

}
