/*
 * Builds a group card that shows the group's name and adds one UCCardGrupoItem per user to the
 * list box, in the order given.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCardGrupo
    {
        public UCCardGrupo(Grupo grupo, List<Usuario> usuarios)
        {
            InitializeComponent();
            tbGrupo.Text = grupo.Nome;
            foreach (var usuario in usuarios)
            {
                var item = new UCCardGrupoItem(usuario);
                lbUsuarios.Items.Add(item);
            }
        }
    }
}
