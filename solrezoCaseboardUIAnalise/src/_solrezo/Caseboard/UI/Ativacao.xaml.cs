/*
 * Drives a machine activation dialog. On load it shows a code from Licenca.GeraCodigoAtivacao,
 * which the user can copy. On confirm it converts the typed key, validates it and stores it in the
 * application configuration. It then sets or clears the offline license depending on
 * App.VerificaVersaoOfflineCaseboard, saves the configuration file and closes with DialogResult
 * true, while Cancel closes with false.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System.Windows;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// Interaction logic for Ativacao.xaml
    /// </summary>
    public partial class Ativacao : ChromelessWindow
    {
        public Ativacao()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtCodigoAtivacao.Text = Licenca.GeraCodigoAtivacao();

        }

        private void btnAtivar_Click(object sender, RoutedEventArgs e)
        {
            // Only null or empty text is refused here; whitespace-only text goes on to conversion
            // and validation.
            if (string.IsNullOrEmpty(txtChaveAtivacao.Text))
            {
                CbMessageBox.Show(Lang.Message("Informar_a_Chave_de_Ativacao."));
                return;
            }

            ChaveAtivacaoMaquina chave = Licenca.TranscreveChaveParaLicenca(txtChaveAtivacao.Text);
            if (!Licenca.ValidarChaveMaquina(chave))
            {
                CbMessageBox.Show(Lang.Message("Chave_de_ativacao_invalida."));
                return;
            }

            // The key is set before GerarLicencaOffline is called, and the file is saved only
            // after the offline license has been set or cleared.
            App.ConfiguracaoCaseboard.ChaveAtivacaoMaquina = chave;
            if (App.VerificaVersaoOfflineCaseboard())
                App.ConfiguracaoCaseboard.LicencaOffline = App.GerarLicencaOffline();
            else
                App.ConfiguracaoCaseboard.LicencaOffline = null;

            App.SalvarArquivoConfiguracao();
            // Setting DialogResult closes a window that was opened with ShowDialog.
            this.DialogResult = true;
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void btnCopiarChave_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Clipboard.SetText(txtCodigoAtivacao.Text);
        }
    }
}
