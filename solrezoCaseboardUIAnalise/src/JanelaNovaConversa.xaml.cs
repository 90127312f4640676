/*
 * Shows a dialog where the user picks either another user or one of their cases as the target of a
 * new conversation. The constructor fills one tree with two root nodes, users and then cases, and
 * each selectable child carries its target in Tag. Confirm copies the chosen Tag into Usuario or
 * IdCaso, sets Continuar and closes. The caller reads those members after the window closes, and
 * at most one of Usuario or IdCaso is set by a confirm.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for JanelaNovaConversa.xaml
    /// </summary>
    public partial class JanelaNovaConversa : ChromelessWindow
    {
        /// <summary>
        /// Stays false on cancel, on closing the window or on picking a group header, so callers
        /// should check it before reading Usuario or IdCaso.
        /// </summary>
        public bool Continuar = false;

        public Usuario Usuario { get; set; }
        public int? IdCaso { get; set; }

        public JanelaNovaConversa(Usuario usuario, List<int> casosUsuario)
        {
            InitializeComponent();

            CarregarListaDeUsuarios(usuario.UsuarioID, casosUsuario);
            CarregarListaDeCasosDoUsuario(usuario.UsuarioID, casosUsuario);
        }

        private void CarregarListaDeUsuarios(int usuarioID, List<int> casosUsuario)
        {
            // The root node has no Tag, which is how the confirm handler tells a group header
            // apart from a selectable user.
            var usuarios = new TreeViewItem
            {
                Header = new UCTreeViewItem(Lang.Label("Usuarios"), "Grupos_Usuarios_Azul")
            };

            var usuariosConversaAtiva = WorkFlowBO.GetConversasAtivasDoUsuario(usuarioID, App.ConfiguracaoCaseboard.Conexao);

            // Lists every licensed user except the logged-in one, skipping anyone whose ID is in
            // the active-conversation list for usuarioID.
            foreach (var usuarioConversa in new RegistroServidorLicencaHelper().GetUsuarios().Where(x => x.UsuarioID != App.UsuarioLogado.UsuarioID))
            {
                if (!usuariosConversaAtiva.Contains(usuarioConversa.UsuarioID))
                {
                    var usuarioItem = new TreeViewItem
                    {
                        Header = new UCTreeViewItem(usuarioConversa.NomeCompleto, "Usuarios_Amarelo"),
                        Tag = usuarioConversa
                    };

                    usuarios.Items.Add(usuarioItem);
                }
            }

            tvUsuariosECasos.Items.Add(usuarios);
        }

        private void CarregarListaDeCasosDoUsuario(int usuarioID, List<int> casosUsuario)
        {
            // Requires the model to have a "Gestor de Caso" provider with a "Caso" entity and a
            // "Nome" attribute, since each lookup result is dereferenced directly.
            var gestorDeEntidades = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            var entidadeCaso1 = gestorDeEntidades.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var entidadeCaso = ModeloHelper.GetEntidade(App.Modelo, entidadeCaso1.NomeNoCaseboard);
            var atributo1 = gestorDeEntidades.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            // Maps the interface names to the database column and table, so each case node can
            // show the case's name instead of its ID.
            var atributoCaso = ModeloHelper.GetAtributoModelo(entidadeCaso, atributo1.NomeNoCaseboard).Nome;
            var nomeDaTabela = entidadeCaso.NomeTabelaBanco;

            var casos = new TreeViewItem
            {
                Header = new UCTreeViewItem(Lang.Label("Casos"), "WorkFlow_Cor")
            };

            foreach (var idCasoUsuario in casosUsuario)
            {
                var casoItem = new TreeViewItem
                {
                    Header = new UCTreeViewItem(WorkFlowBO.GetNomeDoCaso(idCasoUsuario, atributoCaso, nomeDaTabela, App.ConfiguracaoCaseboard.Conexao), "WorkFlow_Hover"),
                    Tag = idCasoUsuario
                };

                casos.Items.Add(casoItem);
            }

            tvUsuariosECasos.Items.Add(casos);
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvUsuariosECasos.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione _um_item_acima_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }

                var itemSelecionado = tvUsuariosECasos.SelectedItem as TreeViewItem;

                // Clicking a root node returns without closing, so the dialog stays open until a
                // child is selected.
                if (itemSelecionado.Tag == null)
                    return;

                // A Tag is either a Usuario from the users branch or an int case ID from the cases
                // branch.
                if (itemSelecionado.Tag is Usuario)
                    Usuario = itemSelecionado.Tag as Usuario;
                else
                    IdCaso = (int)itemSelecionado.Tag;

                Continuar = true;

                Close();
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
