/*
 * Tree view entry that pairs a text with an image, picked either from a type string or from an
 * image the caller passes in.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCTreeViewItem : UserControl
    {
        /// <summary>
        /// "Entidade", "Ligacao" and "Lista" map to blue icons in the application resources. Any
        /// other value is used as the resource key itself, and a missing key or a resource that is
        /// not an ImageSource leaves the image empty.
        /// </summary>
        public UCTreeViewItem(string Texto, string tipo)
        {
            InitializeComponent();

            tbTexto.Text = Texto;

            if (tipo == "Entidade")
            {
                imgImagem.Source = System.Windows.Application.Current.Resources["EntidadeAzul"] as ImageSource;
            }
            else if (tipo == "Ligacao")
            {
                imgImagem.Source = System.Windows.Application.Current.Resources["LigacaoAzul"] as ImageSource;
            }
            else if (tipo == "Lista")
            {
                imgImagem.Source = System.Windows.Application.Current.Resources["ListaAzul"] as ImageSource;
            }
            else
            {
                imgImagem.Source = System.Windows.Application.Current.Resources[tipo] as ImageSource;
            }
        }

        /// <summary>
        /// The caller's image is used as is, so null leaves the entry without an image.
        /// </summary>
        public UCTreeViewItem(string Texto, ImageSource icone)
        {
            InitializeComponent();

            tbTexto.Text = Texto;
            imgImagem.Source = icone;
        }
    }
}
