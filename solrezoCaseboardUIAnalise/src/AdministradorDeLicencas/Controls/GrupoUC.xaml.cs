/*
 * A WPF control that shows one license group: its name, its license and offline license counts,
 * and a sorted list of user names. The list box itself holds the user list. Reading Usuarios
 * copies item contents out, and setting it merges names in and rebuilds the items. Dropping a text
 * name on the control finds the group by NomeGrupo and the user by full name through Registro,
 * adds the user's ID, marks the group for update and then shows the name. Right-clicking an item
 * opens a context menu whose remove command takes the selected users out of the group and the
 * list. Registro must be assigned before any drop or removal.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise.AdministradorDeLicencas.Controls
{
    public partial class GrupoUC : UserControl
    {
        public string NomeGrupo
        {
            get { return txtNomeGrupo.Text; }
            set { txtNomeGrupo.Text = value; }
        }
        public int QtdLicencas
        {
            // int.Parse throws FormatException if the text box is empty or holds non-numeric text.
            get { return int.Parse(txtGrupoQuantidadeLicencas.Text); }
            set { txtGrupoQuantidadeLicencas.Text = value.ToString(); }
        }
        public int QtdLicencasOffline
        {
            get { return int.Parse(txtQuantidadeLicencasOffline.Text); }
            set { txtQuantidadeLicencasOffline.Text = value.ToString(); }
        }
        public List<string> Usuarios
        {
            // Each read builds a new list, so changing it has no effect on the control until it is
            // assigned back.
            get { return GetUsuariosGrupoLista(); }
            // Assignment merges rather than replaces: with items {"B"}, setting {"C","B"} shows B,
            // C.
            set { SetListaUsuarios(value); }
        }
        public RegistroServidorLicencaHelper Registro { get; set; }

        public GrupoUC()
        {
            this.InitializeComponent();
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);

            // Only data offered in the "Text" format is handled; other drops are ignored.
            if (e.Data.GetFormats().Contains("Text"))
            {
                string dragObject = e.Data.GetData(typeof(string)) as string;
                if (dragObject == null) return;
                // A name already in the list is ignored, so each user appears only once.
                if (Usuarios.Contains(dragObject)) return;

                try
                {
                    // First throws when no group or user matches; the catch below logs it and
                    // leaves the list unchanged.
                    GrupoDeLicencas grupo = Registro.GetGruposDeLicencas().Where(g => g.Nome == NomeGrupo).First();
                    Usuario usuario = Registro.GetUsuarios().Where(u => u.NomeCompleto == dragObject).First();
                    grupo.IDUsuarios.Add(usuario.UsuarioID);
                    Registro.AlterarAcaoNoBanco(grupo, AcaoNoBanco.Atualizar);
                    // Assigning back through Usuarios calls SetListaUsuarios, which rebuilds the
                    // items in sorted order with the new name.
                    List<string> temp = Usuarios;
                    temp.Add(dragObject);
                    Usuarios = temp;
                }
                catch (Exception exc)
                {
                    Console.WriteLine("Método OnDrop: | {0}", exc.Message);
                }
            }
        }

        private void SetListaUsuarios(List<string> usuariosLista)
        {
            // Starting from the current items means this setter can only add names, never drop
            // them.
            List<string> usuariosTemp = Usuarios;
            foreach (var usuario in usuariosLista)
            {
                if (!usuariosTemp.Contains(usuario))
                    usuariosTemp.Add(usuario);
            }
            lstUsuarios.Items.Clear();
            // The items are rebuilt from scratch in order of the default string comparer.
            foreach (var usuario in usuariosTemp.OrderBy(u => u))
            {
                ListViewItem item = new ListViewItem();
                item.Style = Resources["MaterialDesignListBoxItem"] as Style;
                item.Content = usuario;
                // Each rebuilt item needs its own right-click handler for the context menu to open
                // on it.
                item.MouseRightButtonUp += Item_MouseRightButtonUp;
                lstUsuarios.Items.Add(item);
            }
        }

        private List<string> GetUsuariosGrupoLista()
        {
            List<string> grupoUsuariosLista = new List<string>();
            foreach (ListViewItem item in lstUsuarios.Items)
            {
                grupoUsuariosLista.Add(item.Content.ToString());
            }

            return grupoUsuariosLista;
        }

        private void Item_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as ListViewItem).IsSelected = true;
            ContextMenu contextMenu = this.FindResource("ItemContextMenu") as ContextMenu;
            contextMenu.PlacementTarget = sender as TextBlock;
            contextMenu.IsOpen = true;
        }

        private void CntxRemover_Click(object sender, RoutedEventArgs e)
        {
            // Selected items are copied first because removing from Items while enumerating
            // SelectedItems would change the collection being walked.
            List<ListViewItem> listaItens = new List<ListViewItem>();
            foreach (ListViewItem item in lstUsuarios.SelectedItems)
            {
                listaItens.Add(item);
            }
            for (int idx = 0; idx < listaItens.Count; idx++)
            {
                string nomeEliminar = listaItens[idx].Content.ToString();
                Usuario u = Registro.GetUsuarioPorNome(nomeEliminar);
                // The group is looked up again for each selected user, and each removal marks it
                // for update before the item leaves the view.
                GrupoDeLicencas grupo = Registro.GetGruposDeLicencas().Where(g => g.Nome == NomeGrupo).First();
                grupo.IDUsuarios.Remove(u.UsuarioID);
                Registro.AlterarAcaoNoBanco(grupo, AcaoNoBanco.Atualizar);
                this.lstUsuarios.Items.Remove(listaItens[idx]);
            }
        }
    }
}
