/*
 * Holds one user row of a group card, keeping the Usuario object and its ID and showing the user's
 * full name.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCardGrupoItem
    {
        public Usuario Usuario { get; set; }

        public int UsuarioiD = -1;

        public UCCardGrupoItem(Usuario usuario)
        {
            InitializeComponent();
            UsuarioiD = usuario.UsuarioID;
            tbNome.Text = usuario.NomeCompleto;
            Usuario = usuario;
        }
    }
}
