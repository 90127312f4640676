/*
 * Provides a dialog that creates or edits a workflow team, which has a name, a description, an
 * internal or external type and a list of members with leader flags. The left tree is filled from
 * the license server's groups and users. Members are added by dragging a group or a single user
 * onto the members tree, or by entering an external member through AdicionarIntegranteExterno.
 * Each member tree item carries its Integrante in Tag and its leader checkbox in the header. The
 * team's fields and member list are written only when btnConfirmar_Click validates the form and
 * calls AplicarValoresAtorWorkFlow.
 */
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class EditarEquipe : ChromelessWindow
    {
        /// <summary>
        /// Only btnConfirmar_Click sets this to true, and only after the name, type and leader
        /// checks pass. Cancelling or closing the window any other way leaves it false.
        /// </summary>
        public bool Continuar = false;

        ObservableCollection<Grupo> GruposDoUsuario
        {
            // Each read builds a new helper and fetches the groups again, so the collection is
            // fresh every time and changes to it are not kept. A group with no parent id gets 0
            // instead of null.
            get
            {
                var srvLic = new RegistroServidorLicencaHelper();
                var grupos = new ObservableCollection<Grupo>(srvLic.GetGruposDeUsuarios());
                foreach (var grupo in grupos)
                {
                    if (!grupo.IDGrupoPai.HasValue) grupo.IDGrupoPai = 0;
                }
                return grupos;
            }
        }

        /// <summary>
        /// Null after the parameterless constructor until btnConfirmar_Click creates one. In edit
        /// mode it is the very instance passed in, so confirming changes that object in place.
        /// </summary>
        public EquipeWorkFlow EquipeWorkFlow { get; set; }

        /// <summary>
        /// Builds the form for a new team. The type combo starts with no selection, which
        /// btnConfirmar_Click rejects until the user picks one.
        /// </summary>
        public EditarEquipe()
        {
            this.InitializeComponent();
            CarregarGruposDeUsuarios();
            var list = new List<TipoAtor>() { TipoAtor.Interno, TipoAtor.Externo };
            this.cbTipoEquipe.ItemsSource = list;
        }

        /// <summary>
        /// Builds the form for an existing team. The combo items must be set before
        /// PreencherCampos, because it selects the type by index.
        /// </summary>
        public EditarEquipe(EquipeWorkFlow equipeSelecionada)
        {
            this.InitializeComponent();
            CarregarGruposDeUsuarios();
            this.txtTitulo.Text = Lang.Label("Editar") + " " + equipeSelecionada.Nome;
            var list = new List<TipoAtor>() { TipoAtor.Interno, TipoAtor.Externo };
            this.cbTipoEquipe.ItemsSource = list;

            this.PreencherCampos(equipeSelecionada);
        }

        private void PreencherCampos(EquipeWorkFlow equipeSelecionada)
        {
            EquipeWorkFlow = equipeSelecionada;
            this.txtNome.Text = EquipeWorkFlow.Nome;
            this.txtDescricao.Text = EquipeWorkFlow.Descricao;
            // The enum's numeric value is used as the combo index, so TipoAtor.Interno must
            // convert to 0 and TipoAtor.Externo to 1, matching the order of the list given to
            // cbTipoEquipe.
            this.cbTipoEquipe.SelectedIndex = Convert.ToInt32(EquipeWorkFlow.Tipo);
            foreach (var integrante in EquipeWorkFlow.Integrantes)
            {
                // Caseboard users get the yellow icon, and every other member gets the blue one
                // also used for external members added by hand.
                var imagemPerfil = (integrante.Tipo == TipoIntegrante.UsuarioCaseboard) ? "Usuarios_Amarelo" : "Usuarios_Azul";

                var tviIntegrante = new TreeViewItem();
                // The leader checkbox starts from the stored Lider flag, and
                // AplicarValoresAtorWorkFlow reads it back on confirm.
                tviIntegrante.Header = new UCTreeViewItemIntegrante(integrante.Nome, imagemPerfil, integrante.Lider, false);
                tviIntegrante.Tag = integrante;

                ((UCTreeViewItemIntegrante)tviIntegrante.Header).btnRemover.Click += BtnRemover_Click;
                // Loaded members get the same handlers as members added by drop or by the add
                // button, so the remove button, the Delete key and double-click editing work on
                // them too.
                tviIntegrante.KeyUp += TviIntegrante_KeyUp;
                tviIntegrante.MouseDoubleClick += TviItem_MouseDoubleClick;

                ((TreeView)grbIntegrantes.Content).Items.Add(tviIntegrante);
            }
        }

        /// <summary>
        /// Copies the form into the given team and returns that same object. It walks only the
        /// direct children of stkCampos: text boxes by name, any combo box by its index, and a
        /// group box whose content must be a TreeView of member items.
        /// </summary>
        private EquipeWorkFlow AplicarValoresAtorWorkFlow(EquipeWorkFlow linhaAtor)
        {
            var lstIntegrantes = new List<Integrante>();

            foreach (UIElement item in stkCampos.Children.OfType<UIElement>())
            {
                if (item is TextBox)
                {
                    TextBox txtCampo = item as TextBox;
                    switch (txtCampo.Name)
                    {
                        case "txtNome":
                            linhaAtor.Nome = txtCampo.Text;
                            break;
                        case "txtDescricao":
                            linhaAtor.Descricao = txtCampo.Text;
                            break;
                    }
                }
                else if (item is ComboBox)
                {
                    ComboBox cbCampo = item as ComboBox;
                    // An index other than 0 or 1, such as -1 for no selection, leaves Tipo
                    // unchanged.
                    switch (cbCampo.SelectedIndex)
                    {
                        case 0:
                            linhaAtor.Tipo = TipoAtor.Interno;
                            break;
                        case 1:
                            linhaAtor.Tipo = TipoAtor.Externo;
                            break;
                    }
                }
                else if (item is GroupBox)
                {
                    var grpBox = item as GroupBox;
                    var tvIntegrantes = grpBox.Content as TreeView;
                    foreach (TreeViewItem tviIntegrante in tvIntegrantes.Items)
                    {
                        var integrante = tviIntegrante.Tag as Integrante;
                        // The flag is written onto the Integrante held in Tag, which in edit mode
                        // may be the same object that is in the team's current list.
                        if ((((UCTreeViewItemIntegrante)tviIntegrante.Header).ckLider.IsChecked == true))
                            integrante.Lider = true;
                        else
                            integrante.Lider = false;

                        // Members are unique by Nome and the first one wins. For items Ana, Bruno,
                        // Ana the list gets the first Ana and Bruno, and the second Ana's flag is
                        // set but the object is dropped.
                        if (lstIntegrantes.Where(item => { return item.Nome == integrante.Nome ; }).Count() == 0)
                            lstIntegrantes.Add(integrante);
                    }
                    
                    // The list is assigned even when every item was a duplicate, so Integrantes is
                    // always replaced, by an empty list when the tree has no items.
                    linhaAtor.Integrantes = lstIntegrantes;
                }
            }

            return linhaAtor;
        }

        /// <summary>
        /// Fills the left tree with one expanded item per group, ordered by GrupoID, each holding
        /// the users whose group list contains that id. A user in two groups appears under both.
        /// GetUsuarios is called again for every group.
        /// </summary>
        private void CarregarGruposDeUsuarios()
        {
            var srvLic = new RegistroServidorLicencaHelper();
            foreach (var grupo in this.GruposDoUsuario.OrderBy(x => x.GrupoID))
            {
                TreeViewItem tviGrupo = new TreeViewItem();
                tviGrupo.Header = new UCTreeViewItem(grupo.Nome, "Grupos_Usuarios_Azul");
                tviGrupo.IsExpanded = true;
                // This string marks a group item, and tvIntegrantes_Drop tells groups from users
                // by it. User items carry their Usuario instead.
                tviGrupo.Tag = "Grupo";
                ((UCTreeViewItem)tviGrupo.Header).tbTexto.FontSize = 12;
                // Only group items get this handler, but MouseMove bubbles up to it from the user
                // items nested under the group.
                tviGrupo.MouseMove += TviGrupo_MouseMove;

                foreach (var usuario in srvLic.GetUsuarios())
                {
                    // Users with a null group list are skipped.
                    if (usuario.GruposUsuarioPertence != null && usuario.GruposUsuarioPertence.Contains(grupo.GrupoID))
                    {
                        TreeViewItem tviUsuario = new TreeViewItem();
                        tviUsuario.Header = new UCTreeViewItem(usuario.NomeCompleto, "Usuarios_Amarelo");
                        tviUsuario.Tag = usuario;
                        ((UCTreeViewItem)tviUsuario.Header).tbTexto.FontSize = 11;
                        tviGrupo.Items.Add(tviUsuario);
                    }
                }
                tvGruposDeUsuario.Items.Add(tviGrupo);
            }
        }

        private void TviGrupo_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Starts a drag only while the left button is held down.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    TreeViewItem tviGrupo = sender as TreeViewItem;

                    // When the event comes from a UCTreeViewItem header, the TreeViewItem holding
                    // that header is dragged. This lets a nested user item be dragged on its own
                    // instead of its whole group.
                    if (e.Source is UCTreeViewItem)
                    {
                        tviGrupo = ((UCTreeViewItem)e.Source).Parent as TreeViewItem;
                    }
                    // The item is both the drag source and the payload, so the drop handler reads
                    // it back as a TreeViewItem.
                    DragDrop.DoDragDrop(tviGrupo, tviGrupo, DragDropEffects.Move);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds the external member from the dialog to the tree inside the first GroupBox of
        /// stkCampos. It starts unchecked as leader and gets the same handlers as other member
        /// items.
        /// </summary>
        private void btnAdicionarIntegrante_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarIntegranteExterno ai= new AdicionarIntegranteExterno();
                ai.Owner = this;
                ai.ShowDialog();
                if (ai.Continuar)
                {
                    var novoIntegrante = ai.NovoIntegrante;
                    var itemsCaseboard = ((TreeView)stkCampos.Children.OfType<GroupBox>().FirstOrDefault().Content).Items;
                    var tviIntegrante = new TreeViewItem();
                    tviIntegrante.Header = new UCTreeViewItemIntegrante(novoIntegrante.Nome, "Usuarios_Azul", false, true);
                    tviIntegrante.Tag = novoIntegrante;
                    ((UCTreeViewItemIntegrante)tviIntegrante.Header).btnRemover.Click += BtnRemover_Click;
                    tviIntegrante.KeyUp += TviIntegrante_KeyUp;
                    tviIntegrante.MouseDoubleClick += TviItem_MouseDoubleClick;
                    itemsCaseboard.Add(tviIntegrante);
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Turns a dropped group or user into member items. Each gets a new Integrante of type
        /// UsuarioCaseboard, copied from the Usuario in the source item's Tag. A name already shown
        /// in the target tree is skipped, so dropping the same group twice adds nothing new.
        /// </summary>
        private void tvIntegrantes_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(typeof(TreeViewItem)))
                {
                    var tviIntegrantes = sender as TreeView;
                    var tviItem = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;

                    // Group items are tagged with the string "Grupo", and any other tag is taken
                    // to be a Usuario.
                    if ((tviItem.Tag.ToString()) == "Grupo")
                    {
                        foreach (TreeViewItem usuario in tviItem.Items)
                        {
                             var nomeDoUsuario = ((UCTreeViewItem)usuario.Header).tbTexto.Text;

                            var tviIntegrante = new TreeViewItem();
                            tviIntegrante.Header = new UCTreeViewItemIntegrante(nomeDoUsuario, "Usuarios_Amarelo", false, false);
                            tviIntegrante.Tag = new Integrante { Nome = nomeDoUsuario.ToString(), 
                                UsuarioId = ((Usuario)usuario.Tag).UsuarioID,
                                Email = ((Usuario)usuario.Tag).Email,
                                Telefone = ((Usuario)usuario.Tag).Telefone,
                                Descricao = ((Usuario)usuario.Tag).Descricao,
                                Tipo = TipoIntegrante.UsuarioCaseboard
                            };
                            ((UCTreeViewItemIntegrante)tviIntegrante.Header).btnRemover.Click += BtnRemover_Click;

                            // The check compares header text, which is the displayed name, not
                            // user ids. Two users with the same full name yield a single member.
                            if (tviIntegrantes.Items.OfType<TreeViewItem>().Where(item => { return ((UCTreeViewItemIntegrante)item.Header).tbTexto.Text == nomeDoUsuario; }).Count() <= 0)
                            {
                                tviIntegrante.KeyUp += TviIntegrante_KeyUp;
                                tviIntegrante.MouseDoubleClick += TviItem_MouseDoubleClick;
                                tviIntegrantes.Items.Add(tviIntegrante);
                            }    
                        }
                    }
                    else
                    {
                        Usuario usuario = tviItem.Tag as Usuario;

                        var tviItem1 = new TreeViewItem();
                        tviItem1.Header = new UCTreeViewItemIntegrante(((UCTreeViewItem)tviItem.Header).tbTexto.Text, "Usuarios_Amarelo", false, false);
                        tviItem1.Tag = new Integrante { Nome = ((UCTreeViewItem)tviItem.Header).tbTexto.Text, 
                            Email = usuario.Email,
                            Telefone = usuario.Telefone,
                            Descricao = usuario.Descricao,
                            UsuarioId = ((Usuario)tviItem.Tag).UsuarioID, 
                            Tipo = TipoIntegrante.UsuarioCaseboard };
                            
                        var tviIntegrante = tviItem1;

                        // Same name check as for groups, applied to the one dropped user.
                        if (tviIntegrantes.Items.OfType<TreeViewItem>().Where(item => { return ((UCTreeViewItemIntegrante)item.Header).tbTexto.Text == ((UCTreeViewItemIntegrante)tviIntegrante.Header).tbTexto.Text; }).Count() <= 0)
                        {
                            ((UCTreeViewItemIntegrante)tviIntegrante.Header).btnRemover.Click += BtnRemover_Click;
                            tviIntegrante.KeyUp += TviIntegrante_KeyUp;
                            tviIntegrante.MouseDoubleClick += TviItem_MouseDoubleClick;
                            tviIntegrantes.Items.Add(tviIntegrante);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Finds the member item by walking up from the button through Button, Grid,
        /// UCTreeViewItemIntegrante and TreeViewItem. If the button does not sit directly in a
        /// Grid, that chain gives a null, and the exception that follows is shown as a message.
        /// </summary>
        private void BtnRemover_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var tviItem = (((sender as Button).Parent as Grid).Parent as UCTreeViewItemIntegrante).Parent as TreeViewItem;
                tvIntegrantes.Items.Remove(tviItem);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the member dialog filled from the item's Integrante. On confirm only Tag is
        /// replaced, so the header keeps the earlier name and checkbox. Lider is later taken from
        /// that checkbox, not from the dialog's result.
        /// </summary>
        private void TviItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var tviItem = sender as TreeViewItem;
                AdicionarIntegranteExterno ai = new AdicionarIntegranteExterno(tviItem.Tag as Integrante);
                ai.Owner = this;
                ai.ShowDialog();

                if (ai.Continuar)
                {
                    var novoIntegrante = ai.NovoIntegrante;
                    tviItem.Tag = novoIntegrante;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void TviIntegrante_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Delete removes the member item from whatever TreeView is its parent.
                if (e.Key == Key.Delete)
                {
                    var tviItem = sender as TreeViewItem;
                    var tviIntegrantes = tviItem.Parent as TreeView;
                    tviIntegrantes.Items.Remove(tviItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Validates in this order: a non-empty name in the first TextBox of stkCampos, then a
        /// selected type, then, after the form is applied, at least one leader. A name made only of
        /// spaces passes IsNullOrEmpty.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(this.stkCampos.Children.OfType<TextBox>().FirstOrDefault().Text))
                {
                    CbMessageBox.Show(Lang.Message("O_campo_nome_da_equipe_deve_ser_preenchido_antes_de_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    this.stkCampos.Children.OfType<TextBox>().FirstOrDefault().Focus();
                    return;
                }
                else if (this.stkCampos.Children.OfType<ComboBox>().FirstOrDefault().SelectedIndex == -1)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_o_tipo_de_equipe_para_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    this.stkCampos.Children.OfType<ComboBox>().FirstOrDefault().Focus();
                    return;
                }
                if (EquipeWorkFlow == null)
                    EquipeWorkFlow = new EquipeWorkFlow();

                // The leader check needs the flags copied from the checkboxes, so it has to run
                // after this call. When it fails, the team already holds the new values and the
                // window stays open.
                AplicarValoresAtorWorkFlow(EquipeWorkFlow);

                if (!EquipeWorkFlow.Integrantes.Any(x => x.Lider == true))
                {
                    CbMessageBox.Show(Lang.Message("Defina_ao_menos_um_lider_na_equipe_para_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                // Reached only when all three checks pass.
                Continuar = true;
                Close();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes without touching Continuar, so it stays false.
                Close();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
