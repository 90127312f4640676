/*
 * Shows a Twitter profile header (cover, photo, bio, name, handle, counts and location) and fills
 * a ListView owned by the host with one UCPublicacaoThumb per tweet. The constructor keeps the
 * profile in tcAcoes.Tag and the list in lvDados. The posts handler reads both, and Loaded runs
 * that handler so tweets appear as soon as the control is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCTwitterDashboard : UserControl
    {
        ListView lvDados;
        /// <summary>
        /// A plain List, not an observable collection, so the ListView sees new items only when
        /// ItemsSource is reassigned.
        /// </summary>
        List<UCPublicacaoThumb> stacksPublicacao = new List<UCPublicacaoThumb>();

        public UCTwitterDashboard(PerfilTwitter perfil, ListView listView)
        {
            InitializeComponent();

            // Without a cover URL, the border becomes a half-transparent light gray band.
            if (string.IsNullOrEmpty(perfil.UrlFotoCapa))
            {
                borderCapa.Background = Brushes.LightGray;
                borderCapa.Opacity = 0.5;
            }
            else
            {
                ImageBrush imagem = new ImageBrush();
                imagem.ImageSource = ImagemHelper.imagemBitmapDeUriString(perfil.UrlFotoCapa);
                // Fill stretches the cover to the border's size without keeping its aspect ratio.
                imagem.Stretch = Stretch.Fill;
                borderCapa.Background = imagem;
            }

            if (!string.IsNullOrEmpty(perfil.UrlFotoPerfil))
            {
                imgPerfil.ImageSource = ImagemHelper.imagemBitmapDeUriString(perfil.UrlFotoPerfil);
            }
            else
            {
                imgPerfil.ImageSource = App.Current.Resources["EntidadePretoEBranco"] as ImageSource;
            }

            txbBio.Text = perfil.Biografia;
            txbNome.Text = perfil.Nome;
            txbUsuario.Text = perfil.IDTwitter;

            // The counts and location are strings; when one is empty, its text block keeps
            // whatever the XAML sets.
            if (!String.IsNullOrEmpty(perfil.NumeroSeguindo))
            {
                txbSeguindo.Text = perfil.NumeroSeguindo + " " + Lang.Label("Seguindo");
            }

            if (!String.IsNullOrEmpty(perfil.NumeroSeguidores))
            {
                txbSeguidores.Text = perfil.NumeroSeguidores + " " + Lang.Label("Seguidores");
            }

            if (!String.IsNullOrEmpty(perfil.Localizacao))
            {
                txbLocalizacao.Text = perfil.Localizacao;
            }

            tcAcoes.Tag = perfil;
            lvDados = listView;
        }

        private void tiPublicacoes_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With no posts, the list view is cleared of whatever another tab bound to it.
                if (((PerfilTwitter)tcAcoes.Tag).Publicacoes.Count > 0)
                {
                    // Thumbnails are rebuilt on every click, so clearing first keeps each visit
                    // from appending duplicates.
                    stacksPublicacao.Clear();
                    foreach (PublicacaoTwitter publicacao in ((PerfilTwitter)tcAcoes.Tag).Publicacoes)
                    {
                        stacksPublicacao.Add(new UCPublicacaoThumb(publicacao));
                    }

                    // The same list instance is reassigned, so resetting to null first forces WPF
                    // to rebind and show the rebuilt items.
                    lvDados.ItemsSource = null;
                    lvDados.ItemsSource = stacksPublicacao;
                    // e is null on the call from UserControl_Loaded.
                    if (e != null) {
                        e.Handled = true;
                    }
                }
                else
                {
                    lvDados.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tiPublicacoes_MouseLeftButtonUp(null, null);
        }
    }
}
