/*
 * Shows an Instagram profile's header (photo, bio, handle, post, follower and following counts,
 * private flag) and fills a ListView owned by the host with posts, followers or followed profiles
 * when the matching tab is clicked. The constructor keeps the profile in tcAcoes.Tag and the
 * host's list in lvDados, and every handler reads both back. Each handler binds its own thumbnail
 * collection when that holds items, falls back to the profile's raw list otherwise, and clears the
 * view when both are empty. Loading the control runs the posts handler, so posts are shown first.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCInstagramDashboard : UserControl
    {
        /// <summary>
        /// Supplied by the host and shared by all three tabs; whichever handler ran last decides
        /// what it displays.
        /// </summary>
        ListView lvDados;
        /// <summary>
        /// Thumbnail collections, one per tab; a collection is bound only when it holds at least
        /// one item.
        /// </summary>
        ObservableCollection<UCPublicacaoThumb> stacksPublicacao = new ObservableCollection<UCPublicacaoThumb>();
        ObservableCollection<UCPerfilThumb> stacksPerfisSeguidores = new ObservableCollection<UCPerfilThumb>();
        ObservableCollection<UCPerfilThumb> stacksPerfisSeguindo = new ObservableCollection<UCPerfilThumb>();

        public UCInstagramDashboard(PerfilInstagram perfil, ListView listView)
        {
            InitializeComponent();

            imgPerfil.ImageSource = ImagemHelper.ByteArrayToBitmapImage(perfil.FotoPerfil, 100, 100);
            tblBio.Text = perfil.Biografia;
            tblUsuario.Text = "@" + perfil.Usuario;
            qtdPostagens.Text = perfil.NumeroPublicacoes;
            qtdSeguidores.Text = perfil.NumeroSeguidores.ToString();
            qtdSeguindo.Text = perfil.NumeroSeguindo.ToString();
            // The handlers cast this Tag back to PerfilInstagram, so it has to hold the profile
            // passed here.
            tcAcoes.Tag = perfil;
            lvDados = listView;
           
            // Only a private profile changes tblPrivado; otherwise it keeps the visibility set in
            // XAML.
            if (perfil.Privado)
            {
                tblPrivado.Visibility = Visibility.Visible;
            }
        }

        private void tiPublicacoes_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The WaitCursor is disposed when the block ends, also when binding throws.
                using (new WaitCursor(TipoCursor.Caseboard))
                {
                    if (stacksPublicacao.Count > 0)
                    {
                        // Clearing first makes WPF rebind even when the same collection instance
                        // is assigned again, because setting ItemsSource to an equal value raises
                        // no change.
                        lvDados.ItemsSource = null;
                        lvDados.ItemsSource = stacksPublicacao;
                    }
                    else if (((PerfilInstagram)tcAcoes.Tag).Publicacoes.Count > 0)
                    {
                        lvDados.ItemsSource = null;
                        lvDados.ItemsSource = ((PerfilInstagram)tcAcoes.Tag).Publicacoes;
                        // e is null when UserControl_Loaded calls this handler directly; Handled
                        // stops the click from bubbling further.
                        if (e != null) {
                            e.Handled = true;
                        }
                    }
                    else {
                        lvDados.ItemsSource = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user instead of escaping the event handler.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            
        }

        private void tiSeguidores_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                using (new WaitCursor(TipoCursor.Caseboard))
                {
                    if (stacksPerfisSeguidores.Count > 0)
                    {
                        lvDados.ItemsSource = null;
                        // Sorted by stkNome.Tag, which UCPerfilThumb fills with the display name
                        // or the localized Nome label, so unnamed entries sort together under that
                        // label.
                        lvDados.ItemsSource = stacksPerfisSeguidores.OrderBy(x => x.stkNome.Tag.ToString());
                    }
                    else if (((PerfilInstagram)tcAcoes.Tag).PerfilSeguidores.Count > 0)
                    {
                        lvDados.ItemsSource = null;
                        lvDados.ItemsSource = ((PerfilInstagram)tcAcoes.Tag).PerfilSeguidores;
                        if (e != null) {
                            e.Handled = true;
                        }
                    }
                    else {
                        lvDados.ItemsSource = null;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void tiSeguindo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                using (new WaitCursor(TipoCursor.Caseboard))
                {
                    if (stacksPerfisSeguindo.Count > 0)
                    {
                        lvDados.ItemsSource = null;
                        lvDados.ItemsSource = stacksPerfisSeguindo.OrderBy(x => x.stkNome.Tag.ToString());
                    }
                    else if (((PerfilInstagram)tcAcoes.Tag).PerfilSeguindo.Count > 0)
                    {
                        lvDados.ItemsSource = null;
                        lvDados.ItemsSource = ((PerfilInstagram)tcAcoes.Tag).PerfilSeguindo;
                        if (e != null) {
                            e.Handled = true;
                        }
                    }
                    else {
                        lvDados.ItemsSource = null;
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
            // Null arguments are accepted because the handler checks e before using it and never
            // reads sender.
            tiPublicacoes_MouseLeftButtonUp(null, null);
        }
    }
}
