/*
 * Builds a profile thumbnail from plain strings (picture URL, display name and handle), giving
 * each a fallback when it is missing, and keeps the tool value in the control's Tag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCPerfilThumb.xaml
    /// </summary>
    public partial class UCPerfilThumb : UserControl
    {
        public UCPerfilThumb(string urlImagem, string nome, string id, string ferramenta)
        {
            InitializeComponent();

            // Both an empty URL and a null result from the helper fall back to the
            // EntidadePretoEBranco resource.
            if (!string.IsNullOrEmpty(urlImagem))
            {             
                BitmapImage imagem = ImagemHelper.imagemBitmapDeUriString(urlImagem);
                if (imagem != null)
                {
                    imgThumb.ImageSource = imagem;
                }
                else
                {
                    imgThumb.ImageSource = App.Current.Resources["EntidadePretoEBranco"] as ImageSource;                    
                }
            } else {
                imgThumb.ImageSource = App.Current.Resources["EntidadePretoEBranco"] as ImageSource;
            }

            if (string.IsNullOrEmpty(nome)) {
                tbNome.Text = Lang.Label("Nome");
                // stkNome.Tag is the sort key used by the dashboards, and it receives a value on
                // both paths.
                stkNome.Tag = Lang.Label("Nome");
            } else {
                tbNome.Text = nome;
                stkNome.Tag = nome;
            }

            if (string.IsNullOrEmpty(id))
            {
                tbUsuario.Text = "ID";
            }
            else
            {
                // For example, id "abc" is shown as "@abc"; an empty id shows the literal text ID.
                tbUsuario.Text = "@" + id;
            }

            this.Tag = ferramenta;
        }
    }
}
