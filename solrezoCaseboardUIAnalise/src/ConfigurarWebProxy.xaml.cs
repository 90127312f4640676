/*
 * Edits the shared proxy settings in App.ConfiguracaoCaseboard.ProxyDeRede through three mutually
 * exclusive options: a manual proxy, automatic detection, or no proxy. The constructor makes sure
 * the settings object exists. Loaded then checks the option that matches the stored flags. The
 * Checked handler shows and fills the manual fields, or hides and clears them. Confirming copies
 * the choice and the fields back into the shared object and saves the configuration file.
 * Cancelling closes without changing the object, although a settings object created by the
 * constructor stays in place.
 */
using System;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Languages;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using Path = System.IO.Path;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ConfigurarWebProxy.xaml
    /// </summary>
    
    public partial class ConfigurarWebProxy : ChromelessWindow
    {
        public ConfigurarWebProxy()
        {
            InitializeComponent();

            // Creating an empty ProxyDeRede here lets every later handler use it without its own
            // null check.
            if(App.ConfiguracaoCaseboard.ProxyDeRede == null)
                App.ConfiguracaoCaseboard.ProxyDeRede = new ProxyDeRede();


        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if(App.ConfiguracaoCaseboard.ProxyDeRede == null)
                ckNaoUsarProxy.IsChecked = true;
            
            // Manual wins when both stored flags are set, and the no-proxy option is checked when
            // neither flag is set.
            if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
                ckConfiguracaoManual.IsChecked = true;
            else if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
                ckDetectarAutomaticamente.IsChecked = true;
            else
                ckNaoUsarProxy.IsChecked = true;


        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            int porta = 0;
            // Only the manual option needs a port. Input filtering admits only digits, so TryParse
            // fails on empty text or on a number above int.MaxValue, such as "99999999999".
            if (ckConfiguracaoManual.IsChecked == true && !int.TryParse(tbPorta.Text, out porta))
            {
                CbMessageBox.Show(Lang.Message("Dados_de_conexao_incompletos_Revisar_conexao_para_continuar."));
                tbPorta.Focus();
                return;
            }
            if (ckConfiguracaoManual.IsChecked == true)
                App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual = true;
            else
                App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual = false;

            if (ckDetectarAutomaticamente.IsChecked == true)
                App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente = true;
            else
                App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente = false;

            if (ckConfiguracaoManual.IsChecked == true)
                App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual = true;
            else
                App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual = false;

            if (ckConfiguracaoManual.IsChecked == true)
            {
                App.ConfiguracaoCaseboard.ProxyDeRede.Endereco = tbIP.Text;
                // The port was parsed above; an empty or too large value keeps the window open
                // without saving.
                App.ConfiguracaoCaseboard.ProxyDeRede.Porta = porta;
                App.ConfiguracaoCaseboard.ProxyDeRede.Usuario = tbUsuario.Text;
                App.ConfiguracaoCaseboard.ProxyDeRede.Senha = tbSenha.Password.ToString();
            }
            else
            {
                // Any non-manual choice wipes the stored address, port, user and password.
                // Choosing manual again later starts from empty fields.
                App.ConfiguracaoCaseboard.ProxyDeRede.Endereco = string.Empty;
                App.ConfiguracaoCaseboard.ProxyDeRede.Porta = 0;
                App.ConfiguracaoCaseboard.ProxyDeRede.Usuario = string.Empty;
                App.ConfiguracaoCaseboard.ProxyDeRede.Senha = string.Empty;
            }
            // The file is written only after every field of the shared object is updated, and the
            // window closes only after the save.
            App.SalvarArquivoConfiguracao();

            this.Close();
        }

        private void opcoes_Checked(object sender, RoutedEventArgs e)
        {
            // The null check skips calls that arrive before all three named controls are assigned,
            // which can happen while the XAML is still loading.
            if (ckConfiguracaoManual != null && ckDetectarAutomaticamente != null && ckNaoUsarProxy != null)
            {
                if (ckConfiguracaoManual.IsChecked == true)
                {
                    stkConfiguracoes.Visibility = Visibility.Visible;
                    // The fields are refilled from the stored settings each time manual is chosen,
                    // so a stored port of 0 shows as "0". The window grows to 500 to fit the
                    // fields and shrinks back to 260 without them.
                    tbIP.Text = App.ConfiguracaoCaseboard.ProxyDeRede.Endereco;
                    tbPorta.Text = App.ConfiguracaoCaseboard.ProxyDeRede.Porta.ToString();
                    tbUsuario.Text = App.ConfiguracaoCaseboard.ProxyDeRede.Usuario;
                    tbSenha.Password = App.ConfiguracaoCaseboard.ProxyDeRede.Senha;
                    this.Height = 500;
                    tbIP.Focus();
                }
                else
                {
                    stkConfiguracoes.Visibility = Visibility.Collapsed;
                    tbIP.Text = string.Empty;
                    tbPorta.Text = string.Empty;
                    tbUsuario.Text = string.Empty;
                    tbSenha.Password = string.Empty;
                    this.Height = 260;
                }
            }
        }

        private void tbPorta_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digit characters, and marking such input handled
            // drops it. Typing "a" is rejected and "7" passes.
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

    }
}
