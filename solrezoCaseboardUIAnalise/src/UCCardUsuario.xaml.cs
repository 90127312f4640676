/*
 * Fills a user summary card from a Usuario and a licence-group count that the caller passes in,
 * writing each field into its text block. Inactive users get a localised suffix on the name, and
 * all seven icons turn IndianRed.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCardUsuario
    {
        public UCCardUsuario(Usuario usuario, int gruposDeLicencas)
        {
            InitializeComponent();
            // An inactive user's name is shown as the name followed by the localised label in
            // parentheses, while an active user shows only the name.
            tbNome.Text = usuario.Inativo ? usuario.NomeCompleto + " (" + Lang.Label("Inativo") + ")" : usuario.NomeCompleto;
            tbLogin.Text = usuario.Login;
            tbEmail.Text = usuario.Email;
            tbTelefone.Text = usuario.Telefone;
            tbAdministrador.Text = usuario.Administrador ? Lang.Label("Administrador") : Lang.Label("Usuario");
            // The user-group count comes from the user's own membership collection, but the
            // licence-group count is supplied by the caller.
            int gruposDeUsuario = usuario.GruposUsuarioPertence.Count;
            string usuariosCollection = gruposDeUsuario == 1 ? Lang.Label("Grupo_de_Usuarios") : Lang.Label("Grupo_de_Usuarios");
            tbGruposDeUsuario.Text = gruposDeUsuario.ToString() + " " + usuariosCollection;
            string licencasCollection = gruposDeLicencas == 1 ? Lang.Label("Grupo_de_Licencas") : Lang.Label("Grupo_de_Licencas");
            tbGruposDeLicencas.Text = gruposDeLicencas.ToString() + " " + licencasCollection;
            if (usuario.Inativo)
            {
                imgNome.Foreground = Brushes.IndianRed;
                imgLogin.Foreground = Brushes.IndianRed;
                imgEmail.Foreground = Brushes.IndianRed;
                imgTelefone.Foreground = Brushes.IndianRed;
                imgAdministrador.Foreground = Brushes.IndianRed;
                imgGruposDeUsuario.Foreground = Brushes.IndianRed;
                imgGruposDeLicencas.Foreground = Brushes.IndianRed;
            }
        }
    }
}
