/*
 * Collects a list of social network and user pairs, logs into each network with the stored
 * credentials, and captures those profiles on a background task. At the end it either saves the
 * new profiles to the temporary SQLite database and adds them to the explorer tree, or, in update
 * mode, overwrites one existing profile and its tree node. The constructor chooses the mode and
 * the Loaded handler prepares the header and folders. Capturar_Click validates the date filter,
 * clears the three result lists and starts CapturarDados_Async on the thread pool. That method
 * routes every UI read and write through the application Dispatcher. It sends each item to a
 * network branch by its Ferramenta string and gathers the results in the public lists before the
 * final save and display. The Instagram client is static and is reused while it remains
 * authenticated.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using InstagramApiSharp;
using InstagramApiSharp.API.Builder;
using InstagramApiSharp.Classes;
using InstagramApiSharp.Classes.Models;
using InstagramApiSharp.Classes.SessionHandlers;
using InstagramApiSharp.Logger;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for CapturarDados.xaml
    /// </summary>
    public partial class CapturarDados : ChromelessWindow
    {
        /// <summary>
        /// Explorer window that owns tvMain; used both to find existing profile nodes in update
        /// mode and to load newly captured profiles into the tree.
        /// </summary>
        private RedesSociaisExplorador _Main;


        /// <summary>
        /// Passes straight through to Title, so assigning it in the constructor changes the window
        /// caption at once.
        /// </summary>
        public string TituloJanela
        {
            get { return this.Title; }
            set { this.Title = value; }
        }

        /// <summary>
        /// Resource key looked up in the application resources when the Loaded handler builds the
        /// header; a missing key yields a null image rather than an error.
        /// </summary>
        public string IconeJanela { get; set; }
        /// <summary>
        /// Resource key for the header background image, resolved the same way as IconeJanela
        /// during Loaded.
        /// </summary>
        public string Topo { get; set; }
        /// <summary>
        /// Applied to the window background and status bar in the constructor and handed to the
        /// header control in Loaded.
        /// </summary>
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela through ImagemHelper.EscurecerCor on every read; nothing is
        /// cached.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }

        /// <summary>
        /// Passed empty to the header control, whose ribbon and tab areas are collapsed in Loaded.
        /// </summary>
        List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Filled in the constructor and read again in ValidarCredenciaisDasFerramentas before each
        /// capture, so credentials edited after the window opens are still used.
        /// </summary>
        List<CredencialRedeSocial> credenciaisRedesSociais = new List<CredencialRedeSocial>();
        /// <summary>
        /// Bound to dgItens; a List raises no change notifications, so every add or remove resets
        /// ItemsSource to null and back to force the grid to redraw.
        /// </summary>
        List<FerramentaEUsuario> lstItensCaputar = new List<FerramentaEUsuario>();
        /// <summary>
        /// Built from the Facebook credential in RealizarLoginFacebook; when no Facebook credential
        /// exists it keeps whatever value it had before.
        /// </summary>
        private MobileCredential _mobileCredential;
        /// <summary>
        /// Null means no Facebook login yet. The capture loop logs in only while this is null, so
        /// one session serves every Facebook item in a run and in later runs.
        /// </summary>
        private FacebookBrowserSession _facebookSession;
        /// <summary>
        /// Result lists are cleared by Capturar_Click, filled on the UI thread during capture, and
        /// read once the loop ends to save and display the profiles.
        /// </summary>
        public List<PerfilFacebook> lstUsuariosFacebook=new List<PerfilFacebook>();
        public List<PerfilInstagram> lstUsuariosIntagram = new List<PerfilInstagram>();
        public List<PerfilTwitter> lstUsuariosTwitter = new List<PerfilTwitter>();
        /// <summary>
        /// True only when both dates are filled and the final date is not before the initial one;
        /// it is public so helpers that receive this window can read it.
        /// </summary>
        public bool filtroPorData = false;
        /// <summary>
        /// Set when the window is built for an existing profile. It switches the end of the capture
        /// from inserting and loading every result to updating a single profile.
        /// </summary>
        private bool atualizar;
        /// <summary>
        /// Folder paths are assigned in the Loaded handler, so they are null until the window has
        /// loaded.
        /// </summary>
        private string pathPastaFacebook;
        public string pathPastaInstagram;
        /// <summary>
        /// Static, so it outlives this window and is shared by every instance; LogarNoInstagram
        /// replaces it only when it is missing or no longer authenticated.
        /// </summary>
        private static InstagramApiSharp.API.IInstaApi InstaApi;
        private string pathPastaTwitter;

        /// <summary>
        /// When perfil is supplied, the window enters update mode with a single item built from
        /// that profile. Facebook and Instagram profiles are keyed by Usuario and Twitter profiles
        /// by IDTwitter, which matches how the tree lookups find the node again later.
        /// </summary>
        public CapturarDados(RedesSociaisExplorador main, List<FerramentaEUsuario> usuarios=null,object perfil=null)
        {
            InitializeComponent();
            // Initial snapshot of the configured credentials; it is refreshed before each capture.
            credenciaisRedesSociais = App.ConfiguracaoCaseboard.CredenciaisRedesSociais;
            _Main = main;
            if (perfil != null)
            {
                TituloJanela = Lang.Label("Atualizar_Perfil");
                atualizar = true;
                FerramentaEUsuario item = null;
                if (perfil is PerfilFacebook)
                {
                    item = new FerramentaEUsuario
                    {
                        Ferramenta = "Facebook", 
                        UserName = ((PerfilFacebook)perfil).Usuario
                    };
                }
                else if (perfil is PerfilInstagram)
                {
                    item = new FerramentaEUsuario
                    {
                        Ferramenta = "Instagram",
                        UserName = ((PerfilInstagram)perfil).Usuario
                    };
                }
                else if (perfil is PerfilTwitter)
                {
                    item = new FerramentaEUsuario
                    {
                        Ferramenta = "Twitter",
                        UserName = ((PerfilTwitter)perfil).IDTwitter
                    };
                }
                // Any usuarios argument is replaced, so an update always captures exactly the one
                // profile it was opened for.
                usuarios = new List<FerramentaEUsuario>();
                usuarios.Add(item);
                lstItensCaputar = usuarios;
                dgItens.ItemsSource = null;
                dgItens.ItemsSource = lstItensCaputar;
            }
            else
            {
                TituloJanela = Lang.Label("Captura_de_Dados");
            }
            IconeJanela = "RedesSociais";
            Topo = "Topo_Redes_Sociais";
            // The as cast yields null when the resource is missing or is not a SolidColorBrush.
            CorJanela = System.Windows.Application.Current.Resources["CorRedesSociais"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
            
            // Also runs in update mode, binding the same one-item list again and moving focus to
            // the user name box.
            if (usuarios != null)
            {
                lstItensCaputar = usuarios;
                dgItens.ItemsSource = null;
                dgItens.ItemsSource = lstItensCaputar;
                txtUserName.Focus();
            }
        }

        #region Design

        /// <summary>
        /// Places the header control in borderTopo and hides its ribbon and tab areas, so only the
        /// icon and background image remain. It also makes sure the export folders exist and
        /// prepares the progress bar, which stays hidden until a capture starts.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                UCRibbonAreaAbas uc = new UCRibbonAreaAbas(abas) 
                { 
                    CorJanela = CorJanela, 
                    ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource
                };
                borderTopo.Child = uc;
                uc.gridRibbon.Visibility = Visibility.Collapsed;
                uc.gridAbas.Visibility = Visibility.Collapsed;

                uc.gridIcone.Height = 40;
                uc.ImgBackground.Width = 400;
                
                // Only the parent folder is checked; if it already exists, missing network
                // subfolders are not created here. The folder name comes from a localized label,
                // so a different UI language gives a different folder.
                if (!Directory.Exists(Path.Combine(App.DefaultAppPath, Lang.Label("Redes_Sociais"))))
                {
                    Directory.CreateDirectory(Path.Combine(App.DefaultAppPath, Lang.Label("Redes_Sociais")+@"\Facebook"));
                    Directory.CreateDirectory(Path.Combine(App.DefaultAppPath, Lang.Label("Redes_Sociais") + @"\Instagram"));
                    Directory.CreateDirectory(Path.Combine(App.DefaultAppPath, Lang.Label("Redes_Sociais") + @"\Twitter"));
                }

                // Paths are built even when creation was skipped, in the same form used for the
                // subfolders above.
                pathPastaFacebook = Path.Combine(App.DefaultAppPath, Lang.Label("Redes_Sociais") + @"\Facebook");
                pathPastaInstagram = Path.Combine(App.DefaultAppPath, Lang.Label("Redes_Sociais") + @"\Instagram");
                pathPastaTwitter = Path.Combine(App.DefaultAppPath, Lang.Label("Redes_Sociais") + @"\Twitter");
                // Set to indeterminate, so the progress bar shows activity without real progress;
                // the Progress value has no visible effect while it stays indeterminate.
                ucProgressBar.progressBar.IsIndeterminate = true;
                ucProgressBar.progressBar.Progress = 70;
                ucProgressBar.SetLabel(Lang.Label("Processando_TP"));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// SelectedIndex serves directly as the list index and is -1 when nothing is selected, so
        /// the guard skips the removal in that case.
        /// </summary>
        private void btnExcluirItemLista_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgItens.SelectedIndex >= 0)
                {
                    lstItensCaputar.RemoveAt(dgItens.SelectedIndex);
                    dgItens.ItemsSource = null;
                    dgItens.ItemsSource = lstItensCaputar;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Ferramenta comes from the combo box text and must match the Facebook, Instagram or
        /// Twitter strings in the capture switch. The switch has no default case, so any other
        /// value is skipped silently. Duplicate detection depends on how FerramentaEUsuario defines
        /// equality.
        /// </summary>
        private void btnAdicionarItemLista_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(txtUserName.Text))
                {
                    FerramentaEUsuario item = new FerramentaEUsuario();
                    item.Ferramenta = cbFerramenta.Text;
                    item.UserName = txtUserName.Text;
                    
                    if (lstItensCaputar.Contains(item))
                    {
                        CbMessageBox.Show(Lang.Message("Usuario_ja_existe"), MessageBoxImagem.Aviso);
                        txtUserName.Focus();
                        return;
                    }

                    lstItensCaputar.Add(item);
                    dgItens.ItemsSource = null;
                    dgItens.ItemsSource = lstItensCaputar;
                    txtUserName.Clear();
                    txtUserName.Focus();
                }


            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Date filtering is on only when both boxes are filled. For example, an initial date of 10
        /// May and a final date of 1 May shows a message and stops, while a single filled date just
        /// turns the filter off. Convert.ToDateTime uses the current culture and throws on text it
        /// cannot parse.
        /// </summary>
        private void Capturar_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                if (!string.IsNullOrEmpty(txtDataInicial.Text) && !string.IsNullOrEmpty(txtDataFinal.Text))
                {
                    if (Convert.ToDateTime(txtDataFinal.Text) < Convert.ToDateTime(txtDataInicial.Text))
                    {
                        CbMessageBox.Show(Lang.Message("Data_final_nao_pode_ser_menor_que_a_data_inicial"), MessageBoxImagem.Informacao);
                        return;
                    }
                    filtroPorData = true;
                }
                else
                    filtroPorData = false;
                // Cleared before the task starts so results from an earlier run are not saved or
                // displayed again.
                lstUsuariosFacebook.Clear();
                lstUsuariosIntagram.Clear();
                lstUsuariosTwitter.Clear();
                // Fire-and-forget: the click returns at once, and the cursor in finally goes back
                // to the arrow as soon as the task is queued, not when the capture ends.
                Task.Run(() =>
                {
                    CapturarDados_Async(null, null);
                });

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

        /// <summary>
        /// Walks the control template of btnFiltro: its first child must be a Grid, then child 0,
        /// child 0 and child 1 lead to a Grid that gets collapsed. Any other template shape makes
        /// an index or cast fail, which the catch reports in a message box.
        /// </summary>
        private void btnFiltro_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(btnFiltro) > 0)
                {
                    var child = VisualTreeHelper.GetChild(btnFiltro, 0);
                    if (child is Grid)
                    {
                        Grid grid =
                            (Grid)
                                VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(child, 0), 0),
                                    1);
                        grid.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Resets every filter field and keeps the dropdown open. The duration box is hidden to
        /// match the now unchecked video box.
        /// </summary>
        private void btnLimparFiltro_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                txtDataFinal.Text = "";
                txtDataInicial.Text = "";
                txtDuracao.Clear();
                ckb_imagem.IsChecked = false;
                ckb_video.IsChecked = false;
                btnFiltro.IsDropDownOpen = true;
                txtDuracao.Visibility = Visibility.Hidden;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The duration box is shown only while videos are selected for capture.
        /// </summary>
        private void ckb_video_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ckb_video.IsChecked == true)
                {
                    txtDuracao.Visibility = Visibility.Visible;
                }
                else
                {
                    txtDuracao.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// The pattern matches text that begins with a non-digit, so such input is marked handled
        /// and rejected; typing "a" is blocked while "5" goes through.
        /// </summary>
        private void txtDuracao_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        #endregion

        #region Region - Captura de dados do Facebook,Instagram e TWitter

        /// <summary>
        /// Runs on a thread-pool thread because Capturar_Click starts it with Task.Run. Each
        /// Dispatcher.Invoke is synchronous, so values set inside those delegates are ready on the
        /// next line. Items are processed one at a time in list order. Any exception that reaches
        /// the catch ends the whole run, shows its message and hides the progress bar.
        /// </summary>
        private async void CapturarDados_Async(object sender, RoutedEventArgs e)
        {
            try
            {
                // Captured by the delegate and written on the UI thread. Because Invoke blocks
                // until the delegate finishes, the check after it sees the final value.
                bool continuar = true;
                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                {
                    if (lstItensCaputar.Count <= 0)
                    {
                        CbMessageBox.Show(Lang.Message("Favor_inserir_ao_menos_um_item_na_lista_de_captura", MessageBoxImagem.Aviso));
                        continuar = false;
                        return;
                    }

                    // Shows its own message when a network in the list lacks a credential, so the
                    // run stops before the progress bar appears.
                    if (!ValidarCredenciaisDasFerramentas())
                    {
                        continuar = false;
                    }
                    if (continuar)
                    {
                        ucProgressBar.Visibility = Visibility.Visible;
                    }
                });

                if (!continuar)
                {
                    return;
                }
                // Read on the UI thread once, before the loop, so changing the check boxes during
                // a capture does not affect the current run.
                bool capturarImagens=false;
                bool capturarVideos=false;
                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                {
                    capturarImagens = ckb_imagem.IsChecked.Value;
                    capturarVideos = ckb_video.IsChecked.Value;
                });
                await Task.Delay(500);

                // A failure on one item usually skips just that item through continue. A failed
                // Facebook login is the exception: RealizarLoginFacebook throws, so the outer
                // catch ends the run and later items are not captured.
                foreach (FerramentaEUsuario ferramente in lstItensCaputar)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(delegate
                    {
                        ucProgressBar.tbLabel.Text = Lang.Message("Processando_p0", ferramente.Ferramenta);
                    });
                    await Task.Delay(300);

                    switch (ferramente.Ferramenta)
                    {
                        case "Facebook":
                            {
                                // An invalid Facebook URL skips the item after ValidarUrlFacebook
                                // has shown its own message.
                                if (!ValidarUrlFacebook(ferramente.UserName))
                                {
                                    continue;
                                }
                                // RealizarLoginFacebook either returns true or throws, so this
                                // return is reached only through its exception.
                                if (_facebookSession == null && !RealizarLoginFacebook())
                                {
                                    return;
                                }

                                PerfilFacebook perfil = await this.CapturarDadosFacebookAsync(ferramente.UserName);
                                if (perfil == null)
                                {
                                    continue;
                                }
                                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                                {
                                    this.lstUsuariosFacebook.Add(perfil);
                                });
                            }
                            break;
                        case "Instagram":
                            {
                                // LogarNoInstagram blocks this background thread during login,
                                // which keeps the UI responsive. A failed login skips only this
                                // item, and the next Instagram item tries again.
                                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                                {
                                    ucProgressBar.SetLabel(Lang.Message("Validando_login_no_P0", "Instagram"));
                                });
                                if (!LogarNoInstagram())
                                {
                                    continue;
                                }
                                // The capture helper gets the shared static client, this window
                                // and the image and video flags read before the loop.
                                var captura = new CapturarDadosInstagram {InstaApi=InstaApi};
                                PerfilInstagram perfil = await captura.CapturarDados(ferramente.UserName,this,capturarImagens,capturarVideos);
                                if (perfil == null)
                                {
                                    continue;
                                }
                                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                                {
                                    lblStatus.Content = "";
                                    this.lstUsuariosIntagram.Add(perfil);
                                });
                                
                            }break;
                        // Twitter has no login step here. The credential is looked up for each
                        // item and the capture runs synchronously. A missing credential would skip
                        // the item, but ValidarCredenciaisDasFerramentas has already stopped the
                        // run in that case.
                        case "Twitter":
                            {
                                CredencialRedeSocial credencial = ValidarCredenciaisTwitter();
                                if (credencial != null)
                                {
                                    CapturarDadosTwitter captura = new CapturarDadosTwitter();
                                    PerfilTwitter perfil = captura.CapturarDados(credencial, ferramente.UserName, this);
                                    if (perfil != null)
                                    {
                                        System.Windows.Application.Current.Dispatcher.Invoke(delegate
                                        {
                                            this.lstUsuariosTwitter.Add(perfil);
                                        });
                                    }
                                }
                            }break;
                    }

                }
                // Runs on the UI thread. In update mode only the first element of the first
                // non-empty list is used, checked in the order Instagram, Facebook, Twitter, and
                // the list holds one item, so at most one list can be filled. If that capture
                // returned null, nothing is written but the updated message is still shown.
                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                {
                    if (atualizar)
                    {
                        if (this.lstUsuariosIntagram.Count>0)
                        {
                            AtualizarDadosNoSQLite(this.lstUsuariosIntagram[0]);
                            AtualizarPerfilDaTreeViewInstagram(lstUsuariosIntagram[0]);
                        }
                        else if(this.lstUsuariosFacebook.Count > 0)
                        {
                            AtualizarDadosNoSQLite(this.lstUsuariosFacebook[0]);
                            AtualizarPerfilDaTreeViewFacebook(lstUsuariosFacebook[0]);
                        }
                        else if (this.lstUsuariosTwitter.Count > 0)
                        {
                            AtualizarDadosNoSQLite(this.lstUsuariosTwitter[0]);
                            AtualizarPerfilDaTreeViewTwitter(lstUsuariosTwitter[0]);
                        }
                    }
                    else
                    {
                        // In normal mode all three lists are inserted before the tree is loaded,
                        // so the tree shows only what the save step has already seen.
                        lblStatus.Content = Lang.Message("Salvando_os_dados_capturados");
                        ucProgressBar.tbLabel.Text = Lang.Message("Salvando_os_dados_capturados");
                        Task.Delay(300);
                        SalvarDadosNoBancoSQLite();
                        lblStatus.Content = "";
                    }
                    ucProgressBar.Visibility = Visibility.Collapsed;
                    if (!atualizar)
                    {
                        if (this.lstUsuariosFacebook.Count > 0)
                        {
                            CarregarTreeViewComDadosDoFacebook(this.lstUsuariosFacebook);
                        }
                        if (this.lstUsuariosIntagram.Count > 0)
                        {
                            this.CarregarTreeViewComDadosDoInstagram(this.lstUsuariosIntagram);
                        }
                        if (this.lstUsuariosTwitter.Count > 0)
                        {
                            this.CarregarTreeViewComDadosDoTwitter(this.lstUsuariosTwitter);
                        }
                        CbMessageBox.Show(Lang.Message("Captura_Finalizada"), MessageBoxImagem.Informacao);
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Perfil_Atualizado"), MessageBoxImagem.Informacao);
                    }

                });
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    ucProgressBar.Visibility = Visibility.Collapsed;
                });
            }
        }

        /// <summary>
        /// Returns true without any network call when the shared client exists and is still
        /// authenticated. Otherwise RedesSociaisHelper.ValidarLoginInstagram runs on the pool and
        /// is awaited with WaitAll, and its result replaces the static client. The error message
        /// goes through the Dispatcher because the capture loop calls this from a background
        /// thread.
        /// </summary>
        public bool LogarNoInstagram()
        {
            var credInstagram = credenciaisRedesSociais.FirstOrDefault(cred => cred.Ferramenta == TipoRedesSociais.Instagram);
            if (InstaApi != null)
            {
                if (!InstaApi.IsUserAuthenticated)
                {
                    Task.WaitAll(Task.Run(() => InstaApi = RedesSociaisHelper.ValidarLoginInstagram(credInstagram).Result));
                    if (!InstaApi.IsUserAuthenticated)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(delegate
                        {
                            CbMessageBox.Show(Lang.Message("Erro_ao_realizar_login_no_P0", "Instagram", MessageBoxImagem.Erro));
                        });
                        return false;
                    }
                }
                return true;
            }


            // First-use path: no client exists yet, so a login is always attempted.
            Task.WaitAll(Task.Run(() => InstaApi = RedesSociaisHelper.ValidarLoginInstagram(credInstagram).Result));
            if (!InstaApi.IsUserAuthenticated)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                {
                    CbMessageBox.Show(Lang.Message("Erro_ao_realizar_login_no_P0", "Instagram", MessageBoxImagem.Erro));
                });
                return false;
            }
            return true;

        }


        /// <summary>
        /// Builds a fresh client from the Instagram credential with a request delay of 0 to 1
        /// seconds and a session file named state.bin, resolved against the process working
        /// directory. It then loads any saved session and performs the pre-login requests and login
        /// only when that session is not already authenticated.
        /// </summary>
        private async void RealizarLoginNoInstagram()
        {
            try
            {
                var credInstagram = credenciaisRedesSociais.FirstOrDefault(cred => cred.Ferramenta == TipoRedesSociais.Instagram);

                var userSession = new UserSessionData
                {
                    UserName = credInstagram.Usuario,
                    Password = credInstagram.Senha
                };
                // Create new instance using Builder
                InstaApi = InstagramApiSharp.API.Builder.InstaApiBuilder.CreateBuilder()
                    .SetUser(userSession)
                    .UseLogger(new DebugLogger(InstagramApiSharp.Logger.LogLevel.All)) // use logger for requests and debug messages
                    .SetRequestDelay(RequestDelay.FromSeconds(0, 1))
                    // Session handler, set a file path to save/load your state/session data
                    .SetSessionHandler(new FileSessionHandler { FilePath = "state.bin" })
                    .Build();
                //load session file if exists
                LoadSession();

                if (!InstaApi.IsUserAuthenticated)
                {

                    // login
                    await InstaApi.SendRequestsBeforeLoginAsync();

                    // Five-second pause between the pre-login requests and the login call itself.
                    await Task.Delay(5000);

                    var logInResult = await InstaApi.LoginAsync(true);

                    if (logInResult.Succeeded)
                    {
                        await InstaApi.SendRequestsAfterLoginAsync();
                        // Written only after a successful login and the post-login requests.
                        SaveSession();
                    }
                    else if (logInResult.Value == InstaLoginResult.ChallengeRequired)
                    {
                        var challenge = await InstaApi.GetChallengeRequireVerifyMethodAsync();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Does nothing when either the client or its session handler is null.
        /// </summary>
        private void LoadSession()
        {
            InstaApi?.SessionHandler?.Load(true);
        }

        /// <summary>
        /// Writes only when the client is authenticated, so a failed login never overwrites a saved
        /// session.
        /// </summary>
        private void SaveSession()
        {
            if (InstaApi == null)
            {
                return;
            }

            if (!InstaApi.IsUserAuthenticated)
            {
                return;
            }

            InstaApi.SessionHandler.Save(true);
        }

        /// <summary>
        /// Walks the explorer tree from the root node whose DataContext is "tvPerfis", to its
        /// "tvInstagram" child, to the child whose PerfilInstagram Tag has the same Usuario. The
        /// intermediate FirstOrDefault results are dereferenced directly, so missing group nodes
        /// throw; only the final profile node may be absent, in which case nothing changes.
        /// </summary>
        private void AtualizarPerfilDaTreeViewInstagram(PerfilInstagram perfil)
        {
            TreeViewItem tvFacebook =
                    (TreeViewItem)
                        (_Main.tvMain.Items.Cast<TreeViewItem>()
                            .Where(
                                item =>
                                    (string)item.DataContext == "tvPerfis")
                            .FirstOrDefault()).Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvInstagram")
                            .FirstOrDefault().Items.Cast<TreeViewItem>().Where(item => ((PerfilInstagram)item.Tag).Usuario == perfil.Usuario)
                            .FirstOrDefault();
            if (tvFacebook != null)
            {
                // Replacing the Tag gives the node the newly captured profile object.
                tvFacebook.Tag = perfil;
            }
        }


        #endregion Region - Captura de dados do Facebook,Instagram e TWitter

        #region Facebook

        /// <summary>
        /// The user name is appended to the fixed https base address, so the scheme check always
        /// passes. The result depends on whether Uri.TryCreate accepts the combined string.
        /// Messages go through the Dispatcher because this runs on the capture thread.
        /// </summary>
        private bool ValidarUrlFacebook(string usuario)
        {
            Uri uriResult;
            bool result = Uri.TryCreate("https://www.facebook.com/" + usuario, UriKind.Absolute, out uriResult)
                          && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
            if (!result)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                {
                    CbMessageBox.Show(Lang.Message("URL_invalida", MessageBoxImagem.Erro));
                });
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true on success and otherwise throws an exception with a localized login error,
        /// so callers never see false. The connection test runs through FacebookCommonCapture with
        /// the new session.
        /// </summary>
        public bool RealizarLoginFacebook()
        {
            try
            {
                CredencialRedeSocial credencialFacebook = credenciaisRedesSociais.FirstOrDefault(cred => cred.Ferramenta == TipoRedesSociais.Facebook);
                if(credencialFacebook != null)
                {
                    this._mobileCredential = new MobileCredential(credencialFacebook.Usuario, credencialFacebook.Senha);
                }
                // The session is assigned before the connection test. If the test fails,
                // _facebookSession is cleared again, so the next run logs in again.
                this._facebookSession = new FacebookBrowserSession(_mobileCredential);
                FacebookCommonCapture facebookUtil = new FacebookCommonCapture(this._facebookSession);

                //Verificar conexão
                if (!facebookUtil.TestConnection())
                {
                    throw new Exception(Lang.Message("Erro_ao_realizar_login_no_P0", "Facebook"));
                }
                return true;
            }
            catch (Exception)
            {
                this._facebookSession = null;
                throw new Exception(Lang.Message("Erro_ao_realizar_login_no_P0", "Facebook"));
            }
        }

        /// <summary>
        /// The helper fills novoPerfilFace in place. Its return value is used only to detect
        /// failure, and the method returns the filled object, not that return value. The session
        /// must already exist, which the capture loop ensures by logging in first.
        /// </summary>
        private async Task<PerfilFacebook>  CapturarDadosFacebookAsync(string usuario)
        {
            try
            {
                PerfilFacebook novoPerfilFace = new PerfilFacebook();

                UserProfileFacebookCapture profileFacebookUtil = new UserProfileFacebookCapture(this._facebookSession);

                //Pegar informação do perfil
                string url = "https://www.facebook.com/" + usuario;
                PerfilFacebook perfilCapturado = await profileFacebookUtil.GetDadosPerfilFacebookAsync(url, novoPerfilFace, this, ucProgressBar);

                if (perfilCapturado == null)
                {
                    return null;
                }
                return novoPerfilFace;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same tree walk as the Instagram update, through the "tvFacebook" group node and matching
        /// on PerfilFacebook.Usuario.
        /// </summary>
        private void AtualizarPerfilDaTreeViewFacebook(PerfilFacebook perfil)
        {
            TreeViewItem tvFacebook =
                (TreeViewItem)
                    (_Main.tvMain.Items.Cast<TreeViewItem>()
                        .Where(
                            item =>
                                (string)item.DataContext == "tvPerfis")
                        .FirstOrDefault()).Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvFacebook")
                        .FirstOrDefault().Items.Cast<TreeViewItem>().Where(item => ((PerfilFacebook)item.Tag).Usuario == perfil.Usuario)
                        .FirstOrDefault();
            if (tvFacebook != null)
            {
                tvFacebook.Tag = perfil;
            }
        }

        #endregion Facebook

        #region Twitter

        /// <summary>
        /// Returns the first Twitter credential or null; it does not check the credential against
        /// the service.
        /// </summary>
        public CredencialRedeSocial ValidarCredenciaisTwitter()
        {
            return credenciaisRedesSociais.FirstOrDefault(cred => cred.Ferramenta == TipoRedesSociais.Twitter);
        }

        /// <summary>
        /// Matches on IDTwitter, the same key the constructor uses when it builds a Twitter update
        /// item.
        /// </summary>
        private void AtualizarPerfilDaTreeViewTwitter(PerfilTwitter perfil)
        {
            TreeViewItem tvFacebook =
                (TreeViewItem)
                    (_Main.tvMain.Items.Cast<TreeViewItem>()
                        .Where(
                            item =>
                                (string)item.DataContext == "tvPerfis")
                        .FirstOrDefault()).Items.Cast<TreeViewItem>().Where(item => (string)item.DataContext == "tvTwitter")
                        .FirstOrDefault().Items.Cast<TreeViewItem>().Where(item => ((PerfilTwitter)item.Tag).IDTwitter == perfil.IDTwitter)
                        .FirstOrDefault();
            if (tvFacebook != null)
            {
                tvFacebook.Tag = perfil;
            }
        }

        #endregion Twitter

        /// <summary>
        /// Reloads the credentials and, for each network that appears in the capture list, requires
        /// a stored credential. Checks run in the order Facebook, Instagram, Twitter and stop at
        /// the first failure. For example, with Instagram and Twitter items and only a Twitter
        /// credential, the Instagram message appears and false is returned. An empty credential
        /// list fails whatever the capture list holds.
        /// </summary>
        private bool ValidarCredenciaisDasFerramentas()
        {
            credenciaisRedesSociais = App.ConfiguracaoCaseboard.CredenciaisRedesSociais;
            if (credenciaisRedesSociais.Count > 0)
            {
                var credFacebook = credenciaisRedesSociais.FirstOrDefault(cred => cred.Ferramenta == TipoRedesSociais.Facebook);
                var credInstagram = credenciaisRedesSociais.FirstOrDefault(cred => cred.Ferramenta == TipoRedesSociais.Instagram);
                var credTwitter = credenciaisRedesSociais.FirstOrDefault(cred => cred.Ferramenta == TipoRedesSociais.Twitter);
                bool temFace = lstItensCaputar.Any(cd => cd.Ferramenta == "Facebook");
                bool temInsta = lstItensCaputar.Any(cd => cd.Ferramenta == "Instagram");
                bool temTwitter = lstItensCaputar.Any(cd => cd.Ferramenta == "Twitter");

                if (temFace && credFacebook == null)
                {
                    CbMessageBox.Show(Lang.Message("Voce_nao_possui_credencial_do_P0_cadastrada", "Facebook", MessageBoxImagem.Aviso));
                    return false;
                }
                if (temInsta && credInstagram == null)
                {
                    CbMessageBox.Show(Lang.Message("Voce_nao_possui_credencial_do_P0_cadastrada", "Instagram", MessageBoxImagem.Aviso));
                    return false;
                }
                if (temTwitter && credTwitter == null)
                {
                    CbMessageBox.Show(Lang.Message("Voce_nao_possui_credencial_do_P0_cadastrada", "Twitter", MessageBoxImagem.Aviso));
                    return false;
                }

            }
            else
            {
                CbMessageBox.Show(Lang.Message("Voce_nao_possui_credenciais_cadastradas"));
                return false;
            }
            return true;
        }

        #region Interacao com TreeView

        /// <summary>
        /// Forwards to the explorer window. The rethrow lets failures reach the capture method's
        /// catch, where they end the run with a message.
        /// </summary>
        private void CarregarTreeViewComDadosDoInstagram(List<PerfilInstagram> lstUsuariosIntagram)
        {
            try
            {
                _Main.CarregarTreeViewComDadosDoInstagram(lstUsuariosIntagram);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards the captured Facebook profiles to the explorer tree; exceptions propagate to
        /// the caller.
        /// </summary>
        private void CarregarTreeViewComDadosDoFacebook(List<PerfilFacebook> lstUsuariosFacebook)
        {
            try
            {
                _Main.CarregarTreeViewComDadosDoFacebook(lstUsuariosFacebook);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards the captured Twitter profiles to the explorer tree; exceptions propagate to the
        /// caller.
        /// </summary>
        private void CarregarTreeViewComDadosDoTwitter(List<PerfilTwitter> lstUsuariosTwitter)
        {
            try
            {
                _Main.CarregarTreeViewComDadosDoTwitter(lstUsuariosTwitter);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion Interacao com TreeView

        /// <summary>
        /// Each non-empty list is inserted only if the temporary database file exists at its
        /// configured path; when it does not, nothing is saved and no message appears. Errors are
        /// shown rather than rethrown, so the caller still loads the tree and reports that the
        /// capture finished.
        /// </summary>
        private void SalvarDadosNoBancoSQLite()
        {
            try
            {
                if (lstUsuariosFacebook.Count > 0 && File.Exists(App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais.Path))
                {
                    RedesSociaisBO.InserirDadosFacebook(lstUsuariosFacebook, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais, App.UsuarioLogado.UsuarioID);
                }
                if (lstUsuariosIntagram.Count > 0 && File.Exists(App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais.Path))
                {
                    RedesSociaisBO.InserirDadosInstagram(lstUsuariosIntagram, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais, App.UsuarioLogado.UsuarioID);
                }
                if (lstUsuariosTwitter.Count > 0 && File.Exists(App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais.Path))
                {
                    RedesSociaisBO.InserirDadosTwitter(lstUsuariosTwitter, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais, App.UsuarioLogado.UsuarioID);
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        
        /// <summary>
        /// Chooses the update by runtime type, and anything that is neither a Facebook nor an
        /// Instagram profile is cast as Twitter. Unlike the insert path, there is no check that the
        /// database file exists before the call.
        /// </summary>
        private void AtualizarDadosNoSQLite(object perfil)
        {
            try
            {
                if (perfil is PerfilFacebook)
                {
                    RedesSociaisBO.AtualizarDadosFacebook((PerfilFacebook)perfil, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais, App.UsuarioLogado.UsuarioID);
                }
                else if (perfil is PerfilInstagram)
                {
                    RedesSociaisBO.AtualizarDadosInstagram((PerfilInstagram)perfil, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais, App.UsuarioLogado.UsuarioID);
                }
                else
                {
                    RedesSociaisBO.AtualizarDadosTwitter((PerfilTwitter)perfil, App.ConfiguracaoCaseboard.BancoTemporarioRedesSociais, App.UsuarioLogado.UsuarioID);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
