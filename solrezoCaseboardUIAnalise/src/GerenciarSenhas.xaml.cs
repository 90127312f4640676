/*
 * Window that edits the password policy. On load it replaces the shared license helper, reads the
 * stored policy or creates a default one, and binds that object to grdMaster so edits change it in
 * place. Apply validates the policy, replaces the helper again, saves the policy, then applies it
 * to every user's password parameters in a second commit, and closes. Any exception in a handler
 * is shown in a message box and the window stays open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for GerenciarSenhas.xaml
    /// </summary>
    public partial class GerenciarSenhas : ChromelessWindow
    {
        /// <summary>
        /// The object bound to grdMaster; bindings edit it directly, and Apply saves it.
        /// </summary>
        private PoliticaDeSenha _politicaDeSenha;


        public GerenciarSenhas()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Inserts when no policy is stored yet and otherwise marks the policy for update; nothing
        /// is written until EfetivarAlteracoes commits.
        /// </summary>
        private void AplicarAlteracoes()
        {
            if (App.LicencaHelper.GetPoliticaDeSenha() == null)
            {
                App.LicencaHelper.Add(_politicaDeSenha, AcaoNoBanco.Inserir);
            }
            else
            {
                App.LicencaHelper.AlterarAcaoNoBanco(_politicaDeSenha, AcaoNoBanco.Atualizar);
            }

            App.LicencaHelper.EfetivarAlteracoes();
        }

        /// <summary>
        /// Applies the policy to the IDs of every user the helper returns, either by creating a new
        /// parameter set or by updating the existing one, and then commits.
        /// </summary>
        private void AplicarParametros()
        {
            var parametrosSenha = App.LicencaHelper.GetParametrosDeSenhas();

            var usuariosIds = App.LicencaHelper.GetUsuarios().Select(u => u.UsuarioID);

            if (parametrosSenha == null)
            {
                App.LicencaHelper.Add(new ParametrosSenha(_politicaDeSenha, usuariosIds), AcaoNoBanco.Inserir);
            }
            else
            {
                parametrosSenha.AlterarParametros(_politicaDeSenha, usuariosIds);

                App.LicencaHelper.AlterarAcaoNoBanco(parametrosSenha, AcaoNoBanco.Atualizar);
            }

            App.LicencaHelper.EfetivarAlteracoes();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {

            try
            {
                // Replaces the shared App.LicencaHelper, which FerramentaHelper also reads, before
                // the policy is read.
                App.LicencaHelper = new RegistroServidorLicencaHelper();

                _politicaDeSenha = App.LicencaHelper.GetPoliticaDeSenha();

                // When nothing is stored, the window starts from the defaults of a new
                // PoliticaDeSenha.
                if (_politicaDeSenha == null)
                    _politicaDeSenha = new PoliticaDeSenha();

                grdMaster.DataContext = _politicaDeSenha;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gerenciar_Senhas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gerenciar_Senhas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If validation fails, the window stays open and nothing is saved.
                if (!SenhaHelper.ValidarControles(_politicaDeSenha)) { return; }

                // The policy and the parameters are committed separately, so a failure in
                // AplicarParametros leaves the policy already saved and shows the error without
                // closing.
                App.LicencaHelper = new RegistroServidorLicencaHelper();

                AplicarAlteracoes();

                AplicarParametros();

                // Reached only after both commits succeed.
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gerenciar_Senhas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
