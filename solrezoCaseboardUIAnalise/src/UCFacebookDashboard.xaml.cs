/*
 * Shows a Facebook profile's header (cover, photo, name and friend count) and switches an external
 * ListView between the profile's publications, friends and about panel when their tabs are
 * clicked. The profile is kept in tcAcoes.Tag and each handler casts it back. The ListView passed
 * to the constructor is stored in lvDados, and each handler replaces its ItemsSource. On load, the
 * about panel is shown by calling its handler with null arguments.
 */
using _solrezo.Languages;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.UTILS;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFacebookDashboard.xaml
    /// </summary>
    public partial class UCFacebookDashboard : UserControl
    {
        /// <summary>
        /// ListView owned by the caller. This control only swaps what it displays.
        /// </summary>
        ListView lvDados;

        /// <summary>
        /// Cached item lists. When they are non-empty, they are shown in preference to the
        /// profile's own lists.
        /// </summary>
        List<UCPublicacaoThumb> stacksPublicacao = new List<UCPublicacaoThumb>();
        List<UCPerfilThumb> stacksAmigos = new List<UCPerfilThumb>();

        List<UCFacebookSobreThumb> stacksSobre = new List<UCFacebookSobreThumb>();

        public UCFacebookDashboard(PerfilFacebook perfil, ListView listView)
        {
            InitializeComponent();

            // With no cover URL, a half-transparent light gray placeholder is used. Otherwise the
            // URL is loaded as a stretched image brush.
            if (String.IsNullOrEmpty(perfil.UrlFotoCapa))
            {
                borderCapa.Background = Brushes.LightGray;
                borderCapa.Opacity = 0.5;
            }
            else
            {
                ImageBrush capaFundo = new ImageBrush();
                capaFundo.ImageSource = ImagemHelper.imagemBitmapDeUriString(perfil.UrlFotoCapa);
                capaFundo.Stretch = Stretch.Fill;
                borderCapa.Background = capaFundo;
            }

            // The URL only chooses the branch. The picture itself is decoded from the downloaded
            // FotoPerfil bytes at 100 by 100.
            if (!String.IsNullOrEmpty(perfil.UrlFotoPerfil))
            {
                imgPerfil.ImageSource = ImagemHelper.ByteArrayToBitmapImage(perfil.FotoPerfil, 100, 100);
            }
            else
            {
                imgPerfil.ImageSource = Application.Current.Resources["EntidadePretoEBranco"] as ImageSource;
            }

            txtNome.Text = perfil.Nome;
            // The friend count comes from the loaded list, so 12 entries give "12 " followed by
            // the localized label.
            txtAmigos.Text = perfil.Amigos.Count.ToString() + " " + Lang.Label("Amigos");


            tcAcoes.Tag = perfil;
            lvDados = listView;
        }

        private void tiPublicacoes_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                using (new WaitCursor())
                {                    
                    if (stacksPublicacao.Count > 0)
                    {
                        // Clearing first makes the ListView rebind even when the same list
                        // instance is assigned again.
                        lvDados.ItemsSource = null;
                        lvDados.ItemsSource = stacksPublicacao;
                    }
                    else if (((PerfilFacebook)tcAcoes.Tag).Publicacoes.Count > 0)
                    {
                        lvDados.ItemsSource = null;
                        lvDados.ItemsSource = ((PerfilFacebook)tcAcoes.Tag).Publicacoes;
                        e.Handled = true;
                    }
                    else
                    {
                        lvDados.ItemsSource = null;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        private void tiAmigos_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                using (new WaitCursor())
                {
                    if (stacksAmigos.Count > 0)
                    {
                        lvDados.ItemsSource = null;
                        lvDados.ItemsSource = stacksAmigos;
                    }
                    else if (((PerfilFacebook)tcAcoes.Tag).Amigos.Count > 0)
                    {
                        lvDados.ItemsSource = null;
                        lvDados.ItemsSource = ((PerfilFacebook)tcAcoes.Tag).Amigos;
                        e.Handled = true;
                    }
                    else
                    {
                        lvDados.ItemsSource = null;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void tiSobre_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {

                // The about panel is built once, on first use, and reused after that.
                if (stacksSobre.Count > 0)
                {
                    lvDados.ItemsSource = null;
                    lvDados.ItemsSource = stacksSobre;
                }
                else
                {
                    stacksSobre.Add(new UCFacebookSobreThumb((PerfilFacebook)tcAcoes.Tag));
                    lvDados.ItemsSource = null;
                    lvDados.ItemsSource = stacksSobre;
                    // e is null when this runs from UserControl_Loaded, so Handled is set only for
                    // a real click.
                    if (e != null)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tiSobre_MouseLeftButtonUp(null, null);
        }

    }
}
