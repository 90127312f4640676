/*
 * Dialog for choosing users to include in a Colab request. Every user passed in, except the
 * logged-in user, becomes a check box sorted by full name. Each check box carries a UsuarioColab
 * built from the local licence in its Tag. Confirm requires an institution name and at least one
 * checked box. It then copies the tagged objects into UsuariosSelecionados, stores NomeInstituicao
 * and closes with DialogResult true.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para SolicitarUsuariosColab.xaml
    /// </summary>
    public partial class SolicitarUsuariosColab
    {
        public string NomeInstituicao { get; set; }
        public List<UsuarioColab> UsuariosSelecionados { get; set; } = new List<UsuarioColab>();
        public SolicitarUsuariosColab(IEnumerable<Usuario> usuarios)
        {
            InitializeComponent();
            CarregarListaCheckBoxDeUsuarios(usuarios);
        }

        private void CarregarListaCheckBoxDeUsuarios(IEnumerable<Usuario> usuarios)
        {
            // The licence is read once, and the same object is given to every UsuarioColab built
            // below.
            var licencaHelper = new RegistroServidorLicencaHelper();

            var licencaLocal = licencaHelper.GetLicencaBancoDeLicencas();

            foreach (var user in usuarios.OrderBy(user => user.NomeCompleto))
            {
                // The logged-in user is never offered, so a list containing only that user
                // produces an empty panel.
                if (user.UsuarioID != App.UsuarioLogado.UsuarioID)
                {
                    var ck = new CheckBox
                    {
                        Content = new UCTreeViewItem(user.NomeCompleto, "Usuarios_Azul"),
                        Style = Application.Current.Resources["MDCheckBox"] as Style,
                        Margin = new Thickness(10, 5, 0, 5),
                        Tag = new UsuarioColab(licencaLocal, user, ""),
                    };

                    stkUsuarios.Children.Add(ck);
                }
            }

            
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Whitespace-only text passes this check, because only null or empty is rejected.
                if (string.IsNullOrEmpty(txtInstituicao.Text))
                {
                    CbMessageBox.Show(Languages.Lang.Message("Digite_o_nome_da_insituicao_para_continuar"), Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (!stkUsuarios.Children.OfType<CheckBox>().Any(ck => ck.IsChecked == true))
                {
                    CbMessageBox.Show(Languages.Lang.Message("Selecione_pelo_menos_um_usuario_para_continuar"), Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // Selection follows panel order, which is alphabetical by full name.
                var usuariosSelecionados = stkUsuarios.Children.OfType<CheckBox>().Where(ck => ck.IsChecked == true).Select(ck => ck.Tag as UsuarioColab);

                // This is reached only after both checks pass, so UsuariosSelecionados is filled
                // just once before the dialog closes.
                foreach (var item in usuariosSelecionados)
                {
                    UsuariosSelecionados.Add(item);
                }

                NomeInstituicao = txtInstituicao.Text;
                DialogResult = true;
                Close();              
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Languages.Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void txtInstituicao_KeyDown(object sender, KeyEventArgs e)
        {

        }
    }
}
