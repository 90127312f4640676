/*
 * Lets the user activate, view or give up an offline license on this machine, with the saved
 * license kept in App.ConfiguracaoCaseboard.LicencaOffline. On load, Window_Loaded shows a fresh
 * activation code and checks that saved license. If there is none, the removal UI is hidden. If
 * there is one, the user either sees it again in encrypted form or gets an encrypted removal code,
 * and the local license is deleted at once. btnAtivar_Click runs ValidarLicencaOffline first, then
 * stores the pasted license and saves the configuration file.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Janela utilizada para ativar licença offline
    /// </summary>
    public partial class AtivarLicencaOffline : ChromelessWindow
    {
        public AtivarLicencaOffline()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Metodo responsável inicializar a janela
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new activation code is generated on every load, and btnCopiarChave_Click
                // copies it from this box.
                txtCodigoAtivacao.Text = Licenca.GeraCodigoAtivacao();

                //caso exista uma licença offline salva no arquivo de licenca a mesma deve ser exibida
                if (App.ConfiguracaoCaseboard.LicencaOffline != null)
                {
                    var licencaOff = App.ConfiguracaoCaseboard.LicencaOffline;

                    // Yes starts the local removal. Any other answer keeps the saved license and
                    // shows it.
                    MessageBoxResult result = CbMessageBox.Show(
                            Lang.Message("A_maquina_possui_uma_licenca_offline_ativa_Deseja_excluir_a_licenca_atual"),
                            Lang.Label("Exclusao_Licenca_Offline"),
                            MessageBoxBotao.Confirmacao,
                            MessageBoxImagem.Pergunta,
                            System.Windows.Media.Brushes.IndianRed);

                    if (result == MessageBoxResult.Yes)
                    {
                        // Swaps the license box for the removal code box and hides Activate and
                        // Cancel, leaving the removal code and its copy button on screen.
                        txtLicencaOffline.Visibility = Visibility.Hidden;
                        txtCodigoExclusao.Visibility = Visibility.Visible;
                        //exclusão de licenca na propria máquina etapa 1                        
                        btnAtivar.Visibility = Visibility.Hidden;
                        btnCancelar.Visibility = Visibility.Hidden;

                        var codigoExclusao = new CodigoExclusaoLicencaOffline();
                        // Random 5-character identifier for this removal request.
                        codigoExclusao.CodigoExclusaoID = StringHelper.retornaStringAleatoria(5, new Random());
                        // Carries the license ID and activation code, so the administrator side
                        // can find the matching license by CodigoAtivacao.
                        codigoExclusao.LicencaMaquinaOfflineID = licencaOff.LicencaID;
                        codigoExclusao.CodigoAtivacao = licencaOff.CodigoAtivacao;
                        codigoExclusao.DataHoraRequisicao = DateTime.Now;
                        codigoExclusao.Exclusao = "Exclusao";
                        codigoExclusao.Gerada4Sec = false;
                        txtCodigoExclusao.Text = Crypto4sec.Cifrar(codigoExclusao.ToString(), "CHAVE_CRIPTOGRAFIA_PLACEHOLDER");

                        txblMensagemInferior.Text = Lang.Message("Envie_o_Codigo_de_Exclusao_para_seu_administrador_de_licencas");
                        txblMensagemInferior.Foreground = System.Windows.Media.Brushes.IndianRed;

                        // The local license is cleared and saved right away, before the
                        // administrator handles the removal code. Closing the window afterwards
                        // does not restore it.
                        App.ConfiguracaoCaseboard.LicencaOffline = null;
                        App.SalvarArquivoConfiguracao();
                    }
                    else
                    {
                        // The saved license is shown encrypted, and the Activate button stays
                        // available for the text in this box.
                        txtLicencaOffline.Visibility = Visibility.Visible;
                        txtCodigoExclusao.Visibility = Visibility.Hidden;
                        txtLicencaOffline.Text = Crypto4sec.Cifrar(licencaOff.ToString(), "CHAVE_CRIPTOGRAFIA_PLACEHOLDER");
                    }
                }
                else
                {
                    // No saved license, so there is nothing to remove. Both the removal code box
                    // and its copy button are hidden.
                    txtCodigoExclusao.Visibility = Visibility.Hidden;
                    btnCopiarCodigoExclusao.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading only shows its message, and the window stays open.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Evento de click do botão para copiar Código de Ativação
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopiarChave_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(txtCodigoAtivacao.Text);
        }

        /// <summary>
        /// Evento de click do botão para copiar Código de Exclusão
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopiarCodigoExclusao_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(txtCodigoExclusao.Text);
        }

        /// <summary>
        /// Valida se a Licença passada no textbox é válida e, caso seja, ativa a licença
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAtivar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string licencaOffline = txtLicencaOffline.Text;
                // ValidarLicencaOffline already shows its own error message, so this only stops.
                if(!ValidarLicencaOffline(licencaOffline))
                {
                    return;
                }
                // The text is transcribed again here, after validation. The configuration must be
                // saved so the license survives a restart.
                App.ConfiguracaoCaseboard.LicencaOffline = Licenca.TranscreveChaveParaLicencaOffline(licencaOffline);
                App.SalvarArquivoConfiguracao();

                CbMessageBox.Show(Lang.Message("Licenca_offline_ativada_com_sucesso_O_Caseboard_sera_encerrado_agora"));
                // Reports success to the code that opened this window as a dialog.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                // A transcription or save failure, including one thrown inside
                // ValidarLicencaOffline, lands here. The exception text is inserted into the
                // localized message.
                CbMessageBox.Show(Lang.Message("Ocorreu_o_seguinte_erro_ao_ativar_a_licenca_offline_P0", ex.Message), MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Evento do botão cancelar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Valida se a licença passada é uma 'LicencaOffline' válida
        /// </summary>
        /// <param name="licencaOffline"></param>
        private bool ValidarLicencaOffline(string licencaOffline)
        {
            // Checked first, so an empty box never reaches transcription.
            if (String.IsNullOrEmpty(licencaOffline))
            {
                CbMessageBox.Show(Lang.Message("Necessario_informar_a_licenca_offline"), MessageBoxImagem.Erro);
                return false;
            }

            // The key must transcribe into a LicencaOffline that Licenca.ValidarNovaLicencaOffline
            // accepts. If transcription throws, the exception goes to the caller's catch.
            if (!Licenca.ValidarNovaLicencaOffline(Licenca.TranscreveChaveParaLicencaOffline(licencaOffline)))
            {
                CbMessageBox.Show(Lang.Message("Licenca_offline_invalida"), MessageBoxImagem.Erro);
                return false;
            }
            return true;
        }
    }
}
