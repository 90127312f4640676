/*
 * Renders one post as a thumbnail card from a Facebook, Instagram or Twitter post object, choosing
 * the branch by runtime type. Each branch picks an image (a media URL or a dimmed placeholder
 * icon), a description with its own fallback, and localized likes, tagged and date lines. It then
 * copies the description into stkNome.Tag. The Facebook and Instagram branches return early, so
 * the Twitter code runs only for other objects.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCPublicacaoThumb.xaml
    /// </summary>
    public partial class UCPublicacaoThumb : UserControl
    {
        public UCPublicacaoThumb(object publicacao)
        {
            InitializeComponent();

            if (publicacao is PublicacaoFacebook)
            {
                PublicacaoFacebook pubFB = publicacao as PublicacaoFacebook;

                // When there is at least one media item but the first URL is empty, imgThumb keeps
                // its XAML source; only zero media shows the placeholder.
                if (pubFB.Midias.Count>0)
                {
                    if (!string.IsNullOrEmpty(pubFB.Midias[0].UrlMidia))
                    {
                        imgThumb.Source = ImagemHelper.imagemBitmapDeUriString(pubFB.Midias[0].UrlMidia);
                    }
                }
                else
                {
                    // Placeholder style used in every branch: the icon is narrowed to 35 units,
                    // centred vertically and faded to 30% opacity.
                    imgThumb.Source = App.Current.Resources["Ico_ArquivosDeDadosImagens"] as ImageSource;
                    imgThumb.Width = 35;
                    imgThumb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    imgThumb.Opacity = 0.3;
                }

                tbDescricao.Text = pubFB.Descricao;

                // A post with no text but with media takes the first media item's caption instead;
                // a post with neither leaves the description empty.
                if (string.IsNullOrEmpty(pubFB.Descricao) && pubFB.Midias.Count>0)
                {
                    tbDescricao.Text = pubFB.Midias[0]?.DescricaoMidia;
                }

                tbCurtidas.Text = Lang.Label("Curtidas") + ": " + pubFB.NumeroCurtidas;
                // Facebook and Instagram count the Marcados collection, while tweets supply a
                // ready-made NumeroMarcados value.
                tbMarcados.Text = Lang.Label("Marcados") + ": " + pubFB.Marcados.Count;
                tbData.Text = Lang.Label("Data/Hora_publicacao") + ": " + pubFB.DataPublicacao;

                // Copies the displayed description, after any fallback, into stkNome.Tag, the same
                // slot UCPerfilThumb fills with its name.
                stkNome.Tag = tbDescricao.Text;
                return;
            }

            if (publicacao is PublicacaoInstagram)
            {
                PublicacaoInstagram pubIG = publicacao as PublicacaoInstagram;

                // An Instagram post with no media leaves imgThumb unchanged, unlike the Facebook
                // branch, which shows a placeholder.
                if (pubIG.Midias.Count>0)
                {
                    // Exact, case-sensitive match on the accented string; any other spelling falls
                    // through to the image branches.
                    if (pubIG.TipoDeMidia == "Vídeo")
                    {
                        imgThumb.Source = App.Current.Resources["Ico_ArquivosDeDadosVideos"] as ImageSource;
                        imgThumb.Width = 35;
                        imgThumb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        imgThumb.Opacity = 0.3;
                    }
                    else if (!string.IsNullOrEmpty(pubIG.Midias[0].UrlMidia))
                    {
                        BitmapImage imagem = ImagemHelper.imagemBitmapDeUriString(pubIG.Midias[0].UrlMidia);
                        // A null from the helper keeps the XAML default image rather than the
                        // placeholder.
                        if (imagem != null)
                        {
                            imgThumb.Source = imagem;
                        }
                    }
                    else
                    {
                        imgThumb.Source = App.Current.Resources["Ico_ArquivosDeDadosImagens"] as ImageSource;
                        imgThumb.Width = 35;
                        imgThumb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        imgThumb.Opacity = 0.3;
                    }
                }
                
                // An empty or null description falls back to the post title.
                if (string.IsNullOrEmpty(pubIG.Descricao))
                {
                    tbDescricao.Text = pubIG.Titulo;
                }
                else
                {
                    tbDescricao.Text = pubIG.Descricao;
                }

                tbCurtidas.Text = Lang.Label("Curtidas") + ": " + pubIG.NumeroLikes;
                tbMarcados.Text = Lang.Label("Marcados") + ": " + pubIG.Marcados.Count;
                tbData.Text = Lang.Label("Data/Hora_publicacao") + ": " + pubIG.DataPublicacao;

                stkNome.Tag = tbDescricao.Text;
                return;
            }

            PublicacaoTwitter tweetData = publicacao as PublicacaoTwitter;

            // A tweet holds a single UrlMidia instead of a media list, so the check is made on
            // that string directly.
            if(!string.IsNullOrEmpty(tweetData.UrlMidia))
            {
                imgThumb.Source = ImagemHelper.imagemBitmapDeUriString(tweetData.UrlMidia);
            }
            else
            {
                imgThumb.Source = App.Current.Resources["Ico_ArquivosDeDadosImagens"] as ImageSource;
                imgThumb.Width = 35;
                imgThumb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                imgThumb.Opacity = 0.3;
            }

            tbDescricao.Text = tweetData.Descricao;
            tbCurtidas.Text = Lang.Label("Curtidas") + ": " + tweetData.Curtidas;
            tbMarcados.Text = Lang.Label("Marcados") + ": " + tweetData.NumeroMarcados;
            tbData.Text = Lang.Label("Data/Hora_publicacao") + ": " + tweetData.DataPublicacao;

            stkNome.Tag = tbDescricao.Text;
        }
    }
}
