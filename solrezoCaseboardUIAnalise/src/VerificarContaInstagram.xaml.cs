/*
 * Asks the user for the Instagram challenge code that was sent by email, using an IInstaApi that
 * the caller has already put into the challenge state. When the window loads, it starts a
 * one-second DispatcherTimer that counts the resend label down from 60 and then enables resending.
 * Confirm submits the trimmed code, and on success it sets DialogResult to true so the caller of
 * ShowDialog can continue. Every handler catches exceptions and shows them in a CbMessageBox.
 */
using System;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Languages;
using InstagramApiSharp.API;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    ///<summary>
    /// Interação lógica para VerificarContaInstagram.xam
    ///</summary>

    public partial class VerificarContaInstagram : ChromelessWindow
    {
        public IInstaApi InstaApi { get; set; }
        private string _email { get; set; }
        private System.Windows.Threading.DispatcherTimer Timer { get; set; }
        /// <summary>
        /// Seconds left on the resend label. Only Timer_Tick changes this value, and nothing resets
        /// it.
        /// </summary>
        private int _contador { get; set; } = 60; //60 Segundos

        public VerificarContaInstagram(IInstaApi instaApi, string email)
        {
            InitializeComponent();
            // InitializeComponent has already run when this check throws, but no field is assigned
            // yet.
            if (instaApi == null) throw new Exception("Invalid Request");
            InstaApi = instaApi;
            _email = email;
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {            
                tbMensagem.Text = Lang.Message("Uma_verificacao_de_conta_do_Instagram_e_necessaria_e_um_codigo_de_verificacao_foi_enviado_para_o_email_P0_Insira_o_codigo_no_campo_abaixo_para_continuar", new object[] { _email });               
                (btnReenviar.Content as TextBlock).Text = Lang.Label("Reenviar_P0", new object[] { _contador.ToString() });

                // The timer is created in Loaded, so Timer_Tick depends on Loaded having run.
                // DispatcherTimer ticks on the UI thread, which lets the handler touch the button
                // directly.
                Timer = new System.Windows.Threading.DispatcherTimer();
                Timer.Tick += new EventHandler(Timer_Tick);
                Timer.Interval = new TimeSpan(0, 0, 1);
                Timer.Start();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Redes_Sociais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void Timer_Tick(Object sender, EventArgs e)
        {
            try
            {
                // Trace: the label starts at 60, and each tick decrements the counter and shows
                // it, so after 59 ticks it shows 1. The 60th tick takes this branch, stops the
                // timer and enables resending, roughly 60 seconds after load.
                if (_contador == 1)
                {
                    Timer.Stop();
                    btnReenviar.IsEnabled = true;                                 
                    (btnReenviar.Content as TextBlock).Text = Lang.Label("Reenviar_Email");                  
                }
                else
                {
                    _contador--;
                    (btnReenviar.Content as TextBlock).Text = Lang.Label("Reenviar_P0", new object[] { _contador.ToString() });
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Redes_Sociais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false to the caller.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Redes_Sociais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }       
        }

        private async void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {             
                // Only null or empty text is caught here. The code is trimmed just before it is
                // sent.
                if (string.IsNullOrEmpty(txtCodigo.Text))
                {
                    CbMessageBox.Show(Lang.Message("Insira_um_codigo_para_continuar"), Lang.Label("Redes_Sociais"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // The await resumes on the UI thread, so the controls and DialogResult can be used
                // after it.
                var logInVerifyCode = await InstaApi.VerifyCodeForChallengeRequireAsync(txtCodigo.Text.Trim());
                if (!logInVerifyCode.Succeeded)
                {
                    string falhaAutorizacao = logInVerifyCode.Info.Message;
                    CbMessageBox.Show(Lang.Message("Nao_foi_possivel_validar_a_verificacao"), Lang.Label("Redes_Sociais"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // WPF allows DialogResult only on a window opened with ShowDialog; otherwise it
                // throws and the catch below reports it.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Redes_Sociais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private async void btnReenviar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // InstaApi has a public setter, so it can be null after construction; in that case
                // the click does nothing.
                if (InstaApi == null)
                {
                    return;
                }

                var emailVerState = await InstaApi.RequestVerifyCodeToEmailForChallengeRequireAsync(false);
                if (!emailVerState.Succeeded)
                {
                    CbMessageBox.Show(Lang.Message("Nao_foi_possivel_reenviar_autenticacao_de_acesso_Tente_novamente"), Lang.Label("Redes_Sociais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                // A successful resend does not restart the countdown or disable the button.
                CbMessageBox.Show(Lang.Message("Codigo_de_verificacao_reenviado"), Lang.Label("Redes_Sociais"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Redes_Sociais"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
