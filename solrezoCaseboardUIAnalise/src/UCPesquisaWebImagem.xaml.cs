/*
 * Shows one web image search result: a thumbnail loaded from imagemUrl at the sizes 110 and 180,
 * the title as a link to url, the url text, and labelled lines for publication date, size and
 * format. A null optional value leaves its label ending in a bare colon. Clicking the link opens
 * the address through the shell.
 */
using System.Diagnostics;
using System.Windows;
using _solrezo.Languages;
using System.Windows.Controls;
using System.Windows.Navigation;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCPesquisaWebImagem : UserControl
    {
        public UCPesquisaWebImagem(string titulo, string url, string dataHora, string formato, string largura, string altura, string imagemUrl)
        {

            InitializeComponent();

            img.Source = ImagemHelper.imagemBitmapDeUriString(imagemUrl, 110, 180);
            tbTituloImg.Text = titulo;
            // url must be an absolute URI, or the System.Uri constructor throws a
            // UriFormatException.
            hlTituloImg.NavigateUri = new System.Uri(url);
            tbUrlImg.Text = url;

            if (dataHora != null)
            {
                tbData.Text = Lang.Label("Data/Hora_publicacao") + ": " + dataHora;
            }
            else
            {
                tbData.Text = Lang.Label("Data/Hora_publicacao") + ":";
            }

            // Only largura is checked for null; altura is appended as given.
            if (largura != null)
            {
                tbTamanho.Text = Lang.Label("Tamanho") + ": " + largura + " X " + altura;
            }
            else
            {
                tbTamanho.Text = Lang.Label("Tamanho") + ":";
            }

            if (formato != null)
            {
                tbFormato.Text = Lang.Label("Formato") + ": " + formato;
            }
            else
            {
                tbFormato.Text = Lang.Label("Formato") + ":";
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // UseShellExecute lets the system's default handler open the address, and Handled
            // stops the event from being handled further.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
    }
}
