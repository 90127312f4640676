/*
 * Dialog that activates the license server's license pool. On Loaded it shows an activation code
 * generated from the license-server connection. The user pastes back a key, and Ativar decodes it,
 * checks it against the shown code and, only if it is valid, marks the pool record for update and
 * commits it through the helper the caller passed in.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AtivacaoServidoDeLicencas : ChromelessWindow
    {
        Entities.Conexao Conexao { get; set; }
        RegistroServidorLicencaHelper Registro { get; set; }

        public AtivacaoServidoDeLicencas(RegistroServidorLicencaHelper registro)
        {
            InitializeComponent();
            Conexao = App.ConfiguracaoCaseboard.ConexaoServidorLicencas;
            Registro = registro;
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Filled on Loaded, after the constructor has set Conexao; this same text is the code
            // the key is validated against and what the copy button puts on the clipboard.
            txtCodigoAtivacao.Text = Licenca.GeraCodigoAtivacaoBancoDeLicencas(Conexao);
        }

        private void btnAtivar_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(txtChaveAtivacao.Text))
            {
                CbMessageBox.Show(Lang.Message("Necessario_informar_a_chave_de_ativacao"), Lang.Label("Servidor_de_Licencas"));
                return;
            }

            try
            {
                Entities.LicencaBancoDeLicencas licenca = Registro.GetLicencaBancoDeLicencas();

                licenca = Licenca.TranscreverChaveBancoDeLicencas(txtChaveAtivacao.Text);
                // Validation returns a message and a flag; on failure the message goes into the
                // error text and nothing is saved.
                var (msgRetorno, aut) = Licenca.ValidarChaveBancoDeLicencas(txtCodigoAtivacao.Text, licenca);

                if (!aut)
                {
                    CbMessageBox.Show(Lang.Message("Codigo_P0", msgRetorno) + "\n" + Lang.Message("Chave_de_ativacao_invalida."));
                    return;
                }

                // This call only marks the change, and EfetivarAlteracoes writes it, so both calls
                // are needed in this order.
                Registro.AlterarAcaoNoBanco(licenca, AcaoNoBanco.Atualizar);

                Registro.EfetivarAlteracoes();
            }
            catch (Exception ex)
            {
                // Errors from decoding, validation or saving are written to the console and are
                // not shown to the user.
                Console.WriteLine(ex.Message);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return false.
            this.DialogResult = false;
        }

        private void btnCopiarChave_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(txtCodigoAtivacao.Text);
        }
    }
}
