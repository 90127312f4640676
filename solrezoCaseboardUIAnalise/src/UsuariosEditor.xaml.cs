/*
 * Runs a dialog window that creates a new user account or edits an existing one, along with its
 * user groups, license groups, tool access and password. The constructor picks the mode: it stores
 * the given user, or builds a new one with an ID from registros. It also wraps each user group in
 * a GrupoDoUsuario. The Loaded handler then builds the group tree, the license checkboxes and the
 * tool control, and fills the fields. Saving validates first, copies the fields into usuario and
 * queues an insert or update. It then commits through registros, applies password-policy and tool
 * parameters (each committed separately), and writes an audit log entry. Block and unblock commit
 * only the Inativo flag and close the window at once.
 */
#region

using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using MaterialDesignThemes.Wpf;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#endregion

namespace _solrezo.Caseboard.UI.Analise;
/// <summary>
///     Interaction logic for UsuariosEditor.xaml
/// </summary>
public partial class UsuariosEditor : ChromelessWindow
{
    /// <summary>
    /// Passing null for usuarioRecebido switches to creation mode. grupoUsuario, when given, is
    /// preselected in either mode. senhaExpirada makes ValidarControles reject a password equal to
    /// the stored one.
    /// </summary>
    public UsuariosEditor(Usuario usuarioRecebido, RegistroServidorLicencaHelper registro, Grupo grupoUsuario = null,
        bool senhaExpirada = false)
    {
        InitializeComponent();

        registros = registro;

        if (usuarioRecebido != null)
        {
            usuario = usuarioRecebido;
            // The stored password is kept so ValidarControles can tell whether the typed password
            // changed, and skip policy checks when it did not.
            _senhaAntiga = usuarioRecebido.Senha;
            _alterarSenha = senhaExpirada;
        }
        else
        {
            usuario = new Usuario();
            // The ID is reserved before anything is saved because the tool control and the license
            // group membership lists are keyed by UsuarioID while the form is still open.
            usuario.UsuarioID = registros.GetNovoID();
            criandoNovoUsuario = true;
            usuario.GruposUsuarioPertence = new ObservableCollection<int>();

            if (grupoUsuario != null)
                usuario.GruposUsuarioPertence.Add(grupoUsuario.GrupoID);
        }

        // Builds one GrupoDoUsuario per existing user group. If the user has no membership list,
        // selecionado stays at its default.
        foreach (var grupo in registro.GetGruposDeUsuarios().ToList())
        {
            var g = new GrupoDoUsuario();
            g.grupo = grupo;

            if (usuario.GruposUsuarioPertence != null)
            {
                // For an existing user, the extra group counts as selected even when it is not in
                // the stored list. For a new user it is already in the list from the branch above.
                if (grupoUsuario != null)
                    g.selecionado = usuario.GruposUsuarioPertence.Contains(grupo.GrupoID) ||
                                    grupo.GrupoID == grupoUsuario.GrupoID;
                else
                    g.selecionado = usuario.GruposUsuarioPertence.Contains(grupo.GrupoID);
            }

            ListaGruposUsuario.Add(g);
        }

        // The root node holds the whole group tree. CarregaGruposDeUsuarios clears and refills its
        // children, and GetGruposMarcados walks it to read the selection back.
        tviGrupos = new TreeViewItem
        {
            Header = Lang.Label("Grupos"),
            IsExpanded = true,
            Style = Application.Current.Resources["MaterialDesignTreeViewItem"] as Style
        };
        tvGrupos.Items.Add(tviGrupos);
    }

    /// <summary>
    /// The entity is changed in place by save, block and unblock, so after the dialog closes the
    /// caller sees the new values through this property.
    /// </summary>
    public Usuario usuario { get; set; }

    private RegistroServidorLicencaHelper registros { get; set; }

    private string _senhaAntiga { get; set; }

    private bool _alterarSenha { get; set; }

    /// <summary>
    /// Set only by the constructor. It chooses insert over update, forces the duplicate-login check
    /// and hides the block buttons.
    /// </summary>
    public bool criandoNovoUsuario;
    private TreeViewItem tviGrupos;

    /// <summary>
    /// Filled once in the constructor; CarregaGruposDeUsuarios reorders it into the tree on load.
    /// </summary>
    private ObservableCollection<GrupoDoUsuario> ListaGruposUsuario { get; set; } =
        new ObservableCollection<GrupoDoUsuario>();


    /// <summary>
    /// Order matters here: the tree, license list and tool control are built before the fields are
    /// filled. InativarEdicao runs last so it overrides the enables set above.
    /// </summary>
    private void UsuariosManter_OnLoaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // The admin checkboxes are enabled only here, and only when a super admin edits
            // someone other than themselves.
            if (App.UsuarioLogado.ValidarSeUsuarioEhSuperAdministrador() &&
                App.UsuarioLogado.UsuarioID != usuario.UsuarioID)
            {
                ckAdministrador.IsEnabled = true;
                ckSuperAdministrador.IsEnabled = true;
            }
    
            // A user cannot block or unblock their own account, so both buttons are hidden.
            if (App.UsuarioLogado.UsuarioID == usuario.UsuarioID)
            {
                btnBloquear.Visibility = Visibility.Hidden;
                btnDesbloquear.Visibility = Visibility.Hidden;
            }
            else
            {
                if (usuario.Inativo)
                {
                    btnBloquear.Visibility = Visibility.Hidden;
                    btnDesbloquear.Visibility = Visibility.Visible;
                }
                else
                {
                    btnBloquear.Visibility = Visibility.Visible;
                    btnDesbloquear.Visibility = Visibility.Hidden;
                }
            }

            // A user that does not exist yet cannot be blocked. This overrides whatever the branch
            // above chose.
            if (criandoNovoUsuario)
            {
                btnBloquear.Visibility = Visibility.Hidden;
                btnDesbloquear.Visibility = Visibility.Hidden;
            }

            CarregaGruposDeUsuarios();
            CarregaGruposDeLicencas();
            CarregarControlesSegmentacaoDeFerramentas();

            if (!criandoNovoUsuario)
            {
                txtNome.Text = usuario.NomeCompleto;
                txtEmail.Text = usuario.Email;
                txtTelefone.Text = usuario.Telefone;
                txtUsuario.Text = usuario.Login;
                // Prefilling both boxes with the stored password means an untouched password
                // matches _senhaAntiga, and ValidarControles skips policy validation for it.
                txtSenha.Password = usuario.Senha;
                txtConfirmarSenha.Password = usuario.Senha;
                ckAdministrador.IsChecked = usuario.Administrador;
                ckSuperAdministrador.IsChecked = usuario.SuperAdmin;
                // The login is fixed for existing users, so the duplicate-login branch for them
                // only fires if the text differs some other way.
                txtUsuario.IsEnabled = false;

                VerificarSenha();
            }

            CarregarControlesDePoliticaDeSenha();

            // An inactive user's form is locked after being filled, so its values still display.
            if (usuario.Inativo) InativarEdicao();
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label(@"Caseboard"),
                MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Blocking is committed at once, independent of Save. Form edits are not copied into usuario
    /// here, so only the Inativo change goes out with what the entity already held.
    /// </summary>
    private void btnBloquearUsuario_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            usuario.Inativo = true;

            registros.AlterarAcaoNoBanco(usuario, AcaoNoBanco.Atualizar);
            registros.EfetivarAlteracoes();

            CbMessageBox.Show(Lang.Message("Usuario_bloqueado_com_sucesso"), Lang.Label("Editar_Usuario"));

            LogBO.AdicionarLogAuditoria(
                App.UsuarioLogado.UsuarioID,
                App.UsuarioLogado.Login, usuario.UsuarioID,
                Lang.Label("Usuario"),
                Lang.Label("Bloquear"),
                Lang.Message("Bloqueando_Usuario"),
                Convert.ToInt32(Ferramenta.UsuariosEGrupos),
                Lang.Label("Sucesso"),
                App.IPMaquina,
                Lang.Message("Usuario_bloqueado_com_sucesso"),
                App.ConfiguracaoCaseboard.ConexaoServidorLicencas);

            // Setting DialogResult closes the window and reports success to the caller.
            DialogResult = true;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Mirrors blocking: it clears Inativo, commits immediately, logs the action and closes the
    /// window.
    /// </summary>
    private void btnDesbloquearUsuario_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            usuario.Inativo = false;

            registros.AlterarAcaoNoBanco(usuario, AcaoNoBanco.Atualizar);
            registros.EfetivarAlteracoes();

            CbMessageBox.Show(Lang.Message("Usuario_desbloqueado_com_sucesso"), Lang.Label("Editar_Usuario"));

            LogBO.AdicionarLogAuditoria(
                App.UsuarioLogado.UsuarioID,
                App.UsuarioLogado.Login, usuario.UsuarioID,
                Lang.Label("Usuario"),
                Lang.Label("Desbloquear"),
                Lang.Message("Desbloqueando_Usuario"),
                Convert.ToInt32(Ferramenta.UsuariosEGrupos),
                Lang.Label("Sucesso"),
                App.IPMaquina,
                Lang.Message("Usuario_desbloqueado_com_sucesso"),
                App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
            DialogResult = true;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Runs validation, copies the form into usuario, queues an insert or update and commits. It
    /// then applies password and tool parameters and logs. The window closes only if none of this
    /// throws.
    /// </summary>
    private void btnGravarUsuario_Click(object sender, RoutedEventArgs e)
    {
        // Validation has side effects: it rebuilds GruposUsuarioPertence and queues license group
        // updates that the commit below also sends.
        if (!ValidarControles()) return;

        usuario.NomeCompleto = txtNome.Text.Trim();

        // Admin flags are copied only for a super admin; otherwise the user's existing flags are
        // saved unchanged.
        if (App.UsuarioLogado.ValidarSeUsuarioEhSuperAdministrador())
        {
            usuario.Administrador = ckAdministrador.IsChecked.Value;
            usuario.SuperAdmin = ckSuperAdministrador.IsChecked.Value;
        }

        usuario.Email = txtEmail.Text.Trim();
        usuario.Telefone = txtTelefone.Text.Trim();
        usuario.Login = txtUsuario.Text.Trim();
        // The password is taken as typed, without Trim, unlike the other fields.
        usuario.Senha = txtSenha.Password;

        try
        {
            if (criandoNovoUsuario)
            {
                usuario.UsuarioIDCriacao = App.UsuarioLogado.UsuarioID;
                usuario.DataCriacao = DateTime.Now;

                registros.Add(usuario, AcaoNoBanco.Inserir);
            }
            else
            {
                usuario.UsuarioIDAlteracao = App.UsuarioLogado.UsuarioID;
                usuario.DataAlteracao = DateTime.Now;

                registros.AlterarAcaoNoBanco(usuario, AcaoNoBanco.Atualizar);
            }

            // Commits the user together with the license group changes queued during validation.
            registros.EfetivarAlteracoes();

            // These two steps each commit on their own after the user is saved. An exception in
            // either one still shows the error and keeps the window open, although the user record
            // is already committed.
            AplicarParametrosDeSenha();

            AplicarParametrosDeSegmentacaoDeFerramentas();

            if (criandoNovoUsuario)
                LogBO.AdicionarLogAuditoria(
                    App.UsuarioLogado.UsuarioID,
                    App.UsuarioLogado.Login, usuario.UsuarioID,
                    Lang.Label("Usuario"),
                    Lang.Label("Inserir"),
                    Lang.Message("Adicionando_Usuario"),
                    Convert.ToInt32(Ferramenta.UsuariosEGrupos),
                    Lang.Label("Sucesso"),
                    App.IPMaquina,
                    Lang.Message("Usuario_adicionado_com_sucesso"),
                    App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
            else
                LogBO.AdicionarLogAuditoria(
                    App.UsuarioLogado.UsuarioID,
                    App.UsuarioLogado.Login, usuario.UsuarioID,
                    Lang.Label("Usuario"),
                    Lang.Label("Alterar"),
                    Lang.Message("Alterando_Usuario"),
                    Convert.ToInt32(Ferramenta.UsuariosEGrupos),
                    Lang.Label("Sucesso"),
                    App.IPMaquina,
                    Lang.Message("Usuario_alterado_com_sucesso"),
                    App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message,
                Lang.Message("Erro_ao_alterar_usuario"),
                MessageBoxBotao.OK, MessageBoxImagem.Erro);

            // Returning here skips DialogResult, so the window stays open for another attempt.
            return;
        }

        DialogResult = true;
    }

    /// <summary>
    /// Writes an audit entry as soon as the box is toggled, not at save time. The message follows
    /// the box's current state: IsChecked true gives the administrator text, anything else the
    /// analyst text.
    /// </summary>
    private void ckAdministrador_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            LogBO.AdicionarLogAuditoria(
                App.UsuarioLogado.UsuarioID,
                App.UsuarioLogado.Login, usuario.UsuarioID,
                Lang.Label("Usuario"),
                Lang.Label("Alterar"),
                Lang.Message("Alterando_privilegio_do_Usuario"),
                Convert.ToInt32(Ferramenta.UsuariosEGrupos),
                Lang.Label("Sucesso"),
                App.IPMaquina,
                (sender as CheckBox).IsChecked == true
                    ? Lang.Message("Usuario_definido_como_administrador")
                    : Lang.Message("Usuario_definido_como_analista"),
                App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
        }
    }


    /// <summary>
    /// Super admin excludes plain admin. Checking it forces the admin box to false and disables it,
    /// and refreshes the tool list for a super user. Unchecking re-enables the admin box but leaves
    /// its value unchanged.
    /// </summary>
    private void ckSuperAdministrador_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            var isSuperAdmin = ckSuperAdministrador.IsChecked.Value;

            ucFerramentasUsuario.AtualizarListaDeFerramentasParaSuperUser(isSuperAdmin);

            ckAdministrador.IsChecked = isSuperAdmin ? false : ckAdministrador.IsChecked;

            ckAdministrador.IsEnabled = !isSuperAdmin;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Re-evaluates the password indicators on each key release.
    /// </summary>
    private void txtSenha_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
        try
        {
            VerificarSenha();
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
        }
    }


    /// <summary>
    /// Only the match indicator needs updating when the confirmation changes.
    /// </summary>
    private void txtConfirmarSenha_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
        try
        {
            CompararSenha();
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, which shows its own message box. The
    /// group steps in the middle write into usuario and registros even if a later check fails.
    /// </summary>
    private bool ValidarControles()
    {
        if (string.IsNullOrWhiteSpace(txtNome.Text))
        {
            CbMessageBox.Show(Lang.Message("O_campo_P0_nao_pode_estar_em_branco", Lang.Label("Nome")),
                Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

            return false;
        }

        if (string.IsNullOrWhiteSpace(txtUsuario.Text))
        {
            CbMessageBox.Show(Lang.Message("O_campo_P0_nao_pode_estar_em_branco", Lang.Label("Usuario")),
                Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

            return false;
        }

        // IsNullOrEmpty, not whitespace, so a password made only of spaces gets past this check
        // and is left to the policy validation below.
        if (string.IsNullOrEmpty(txtSenha.Password) || string.IsNullOrEmpty(txtConfirmarSenha.Password))
        {
            CbMessageBox.Show(Lang.Message("As_senhas_nao_podem_estar_em_branco"),
                Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

            return false;
        }

        if (txtSenha.Password != txtConfirmarSenha.Password)
        {
            CbMessageBox.Show(Lang.Message("As_senhas_nao_conferem"),
                Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

            return false;
        }

        // Rebuilds the membership list from the tree's checkboxes before counting it.
        CarregarListaDeGruposDeUsuarioSelecionados();

        if (usuario.GruposUsuarioPertence.Count == 0)
        {
            CbMessageBox.Show(
                Lang.Message("O_usuario_precisa_pertencer_a_pelo_menos_um_grupo_de_usuario"),
                Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

            return false;
        }

        // Edits the license group objects in registros to match the checkboxes. The count check
        // below then asks registros for this user's license groups.
        CarregarListaDeGruposDeLicencaSelecionados();

        if (registros.GetGrupoDeLicencasDoUsuario(usuario.UsuarioID).Count() == 0)
        {
            CbMessageBox.Show(Lang.Message("O_usuario_precisa_pertencer_a_pelo_menos_um_grupo_de_licencas"),
                Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

            return false;
        }


        // A new user's login is always checked for duplicates. An existing user's is checked only
        // if the trimmed text differs from the stored login.
        if (criandoNovoUsuario)
        {
            if (registros.GetUsuario(txtUsuario.Text.Trim()) != null)
            {
                CbMessageBox.Show(Lang.Message("O_usuario_ja_existe"), Lang.Label("Adicionar_Usuario"),
                    MessageBoxBotao.OK, MessageBoxImagem.Erro);

                return false;
            }
        }
        else
        {
            if (usuario.Login != txtUsuario.Text.Trim())
            {
                if (registros.GetUsuario(txtUsuario.Text.Trim()) != null)
                {
                    CbMessageBox.Show(Lang.Message("O_usuario_ja_existe"), Lang.Label("Adicionar_Usuario"),
                        MessageBoxBotao.OK, MessageBoxImagem.Erro);

                    return false;
                }
            }
        }

        // With an expired password the new one must differ from the old. For example, retyping the
        // same value fails here.
        if (_alterarSenha)
        {
            if (_senhaAntiga == txtSenha.Password)
            {
                CbMessageBox.Show(Lang.Message("E_necessario_utilizar_uma_senha_diferente"),
                    MessageBoxImagem.Aviso);

                return false;
            }
        }

        // Policy validation runs for new users, whose _senhaAntiga is null, and for any changed
        // password. An existing user who keeps the prefilled password skips it.
        if (string.IsNullOrEmpty(_senhaAntiga) || _senhaAntiga != txtSenha.Password)
        {
            var resultado = SenhaHelper.ValidarCriacaoDeSenha(txtSenha.Password, txtUsuario.Text, true, !criandoNovoUsuario);

            if (!resultado)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Live feedback for the password box. It returns early, leaving the icons as they were, while
    /// either the password or the login is empty, because validation needs both.
    /// </summary>
    private void VerificarSenha()
    {
        var senha = txtSenha.Password;

        if(string.IsNullOrEmpty(senha))
            return;

        if(string.IsNullOrEmpty(txtUsuario.Text))
            return;

        var senhaValida = SenhaHelper.ValidarCriacaoDeSenha(senha, txtUsuario.Text, false, false);

        if (!senhaValida)
        {
            iconSenha.Kind = PackIconKind.AlertCircleOutline;
            iconSenha.Foreground = Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
        }
        else
        {
            iconSenha.Kind = PackIconKind.CheckCircleOutline;
            iconSenha.Foreground = Brushes.Green;
        }

        // The match icon is refreshed here too, since changing the password can break or restore
        // the match with the confirmation.
        CompararSenha();

        // The strength label appears only when the strength rule applies; otherwise it keeps its
        // XAML state.
        if (!SenhaHelper.VerificaSeRegraDeForcaEhAplicada())
            return;

        tbForca.Visibility = Visibility.Visible;
        tbForca.Text = SenhaHelper.GetForcaDaSenha(senha);

        // Strength is recognized by comparing the returned text with localized labels. "Media"
        // also turns the password icon orange, overriding the red or green set above.
        if (tbForca.Text == Lang.Label("Fraca"))
        {
            tbForca.Foreground = Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
        }
        else if (tbForca.Text == Lang.Label("Media"))
        {
            iconSenha.Foreground = Brushes.Orange;
            tbForca.Foreground = Brushes.Orange;
        }
        else if (tbForca.Text == Lang.Label("Forte"))
        {
            tbForca.Foreground = Brushes.Green;
        }
    }

    /// <summary>
    /// Shows a match only when the confirmation is non-empty and equals the password. Two empty
    /// boxes count as a mismatch.
    /// </summary>
    private void CompararSenha()
    {
        var confirmarSenha = txtConfirmarSenha.Password;

        if (confirmarSenha != txtSenha.Password || string.IsNullOrEmpty(confirmarSenha))
        {
            iconConfirmarSenha.Kind = PackIconKind.AlertCircleOutline;
            iconConfirmarSenha.Foreground = Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
        }
        else
        {
            iconConfirmarSenha.Kind = PackIconKind.CheckCircleOutline;
            iconConfirmarSenha.Foreground = Brushes.Green;
        }
    }

    #region Métodos Auxiliares

    /// <summary>
    /// Depth-first search below tviGrupo for the node whose Uid equals the parent's GrupoID as
    /// text. It returns the first match, or null when none is found.
    /// </summary>
    private TreeViewItem RetornaTreeViewPai(TreeViewItem tviGrupo, Grupo grupoPai)
    {
        foreach (TreeViewItem tvi in tviGrupo.Items)
        {
            if (tvi.Uid == grupoPai.GrupoID.ToString())
                return tvi;

            var tviRetorno = RetornaTreeViewPai(tvi, grupoPai);
            if (tviRetorno != null)
                return tviRetorno;
        }

        return null;
    }

    /// <summary>
    /// The validation grid is only ever made visible here, never hidden. The policy text is rebuilt
    /// from the fixed message plus the server's configured rules.
    /// </summary>
    private void CarregarControlesDePoliticaDeSenha()
    {
        if (SenhaHelper.VerificaSePoliticaDeRegrasEstaAtiva())
            grdValidacoes.Visibility = Visibility.Visible;

        tbPoliticaDeRegras.Text = Lang.Message("As_senhas_podem_ser_gerenciadas_por_meio_de_regras_configuradas_no_servidor_de_licencas_Caseboard") + "\n\n";
        tbPoliticaDeRegras.Text += SenhaHelper.GetTextoPoliticaDeSenhaConfigurada();
    }

    /// <summary>
    /// Sorting by parent ID puts root groups (null or 0) first. Each later group is attached under
    /// the node found by RetornaTreeViewPai, so its parent node must already be in the tree.
    /// </summary>
    private void CarregaGruposDeUsuarios()
    {
        tviGrupos.Items.Clear();
        foreach (var grupo in ListaGruposUsuario.OrderBy(g => g.grupo.IDGrupoPai).ThenBy(g => g.grupo.GrupoID))
        {
            // Normalizes a null parent to 0 on the group entity itself, so the root test below
            // sees one value.
            grupo.grupo.IDGrupoPai = grupo.grupo.IDGrupoPai == null ? 0 : grupo.grupo.IDGrupoPai;

            // The node's Uid holds the GrupoID for parent lookup, and its Tag holds the Grupo for
            // GetGruposMarcados. Only a super admin can change the checkboxes.
            var itemTreeview = new TreeViewItem
            {
                IsExpanded = true,
                Header = new UCTreeViewItemCheckBoxGrupos(grupo),
                Tag = grupo.grupo,
                IsEnabled = App.UsuarioLogado.ValidarSeUsuarioEhSuperAdministrador(),
                Uid = grupo.grupo.GrupoID.ToString(),
                Name = "gr" + StringHelper.TiraAcentosEspacoesCaracteresIndesejados(grupo.grupo.Nome),
                Style = Application.Current.Resources["MaterialDesignTreeViewItem"] as Style,
            };

            // Parent ID 0 means a root group. For example, a group with IDGrupoPai 3 is placed
            // under the node whose Uid is "3".
            if (grupo.grupo.IDGrupoPai == 0)
            {
                tviGrupos.Items.Add(itemTreeview);
            }
            else
            {
                var pai = registros.GetGrupoDeUsuarios(Convert.ToInt32(grupo.grupo.IDGrupoPai));
                var treeViewPai = RetornaTreeViewPai(tviGrupos, pai);
                treeViewPai.Items.Add(itemTreeview);
            }
        }
    }

    /// <summary>
    /// Each license group becomes a checkbox whose Uid stores its GrupoID.
    /// CarregarListaDeGruposDeLicencaSelecionados parses the Uid back to find the group.
    /// </summary>
    private void CarregaGruposDeLicencas()
    {
        foreach (var grupo in registros.GetGruposDeLicencas().OrderBy(gru => gru.Nome))
        {
            var chk = new CheckBox
            {
                Content = grupo.Nome,
                Uid = grupo.GrupoID.ToString(),
                Style = Application.Current.Resources["MaterialDesignDarkCheckBox"] as Style
            };

            lbxGruposLicenca.Items.Add(chk);
        }

        // For each license group ID of the user, every box is scanned and the matching one is
        // checked. The IsEnabled assignment sits in the same inner loop, so it runs on each pass.
        if (!criandoNovoUsuario)
        {
            foreach (var item in registros.GetGrupoDeLicencasDoUsuario(usuario.UsuarioID).Select(x => x.GrupoID))
                for (var i = 0; i < lbxGruposLicenca.Items.Count; i++)
                {
                    if (((CheckBox) lbxGruposLicenca.Items[i]).Uid.ToString() == item.ToString())
                        ((CheckBox) lbxGruposLicenca.Items[i]).IsChecked = true;

                    ((CheckBox) lbxGruposLicenca.Items[i]).IsEnabled = App.UsuarioLogado.ValidarSeUsuarioEhSuperAdministrador();
                }
        }
    }

    /// <summary>
    /// The tool control is loaded for this UsuarioID, which for a new user is the ID reserved in
    /// the constructor. Only a super admin may change it.
    /// </summary>
    private void CarregarControlesSegmentacaoDeFerramentas()
    {
        ucFerramentasUsuario.CarregarControles(usuario.UsuarioID);

        if (!App.UsuarioLogado.ValidarSeUsuarioEhSuperAdministrador())
            ucFerramentasUsuario.stkFerramentas.IsEnabled = false;
    }

    /// <summary>
    /// Runs after the user is committed. It does nothing when no tool parameters exist. Otherwise
    /// it throws if the loaded parameters have no entry for this user, and the save handler shows
    /// that error.
    /// </summary>
    private void AplicarParametrosDeSegmentacaoDeFerramentas()
    {
        var licenca = registros.GetLicencaBancoDeLicencas().Ferramentas;

        var parametros = registros.GetParametrosFerramentas();

        if(parametros == null)
            return;

        // Loads the parameters against the full user list and the licensed tools before the lookup
        // below, so the newly saved user can have an entry.
        FerramentaHelper.CarregarParametros(parametros, registros.GetUsuarios(), licenca);

        if(!parametros.Parametros.Any(x => x.UsuarioID == usuario.UsuarioID))
            throw new Exception(Lang.Label("Usuario_nao_encontrado"));

        var ferramentas = ucFerramentasUsuario.GetSegmentacaoDeFerramentas(licenca);

        // Replaces only this user's tool list with the selection from the control, then queues and
        // commits the whole parameter set.
        parametros.Parametros.FirstOrDefault(x => x.UsuarioID == usuario.UsuarioID).Ferramentas = ferramentas;

        registros.AlterarAcaoNoBanco(parametros, AcaoNoBanco.Atualizar);

        registros.EfetivarAlteracoes();
    }

    /// <summary>
    /// Does nothing unless a policy exists, is switched on and has a parameter set. The expiry date
    /// is refreshed only when validity is enforced, but the parameter set is committed in either
    /// case.
    /// </summary>
    private void AplicarParametrosDeSenha()
    {
        var politicaSenha = registros.GetPoliticaDeSenha();

        if(politicaSenha == null)
            return;

        if(!politicaSenha.Aplicar)
            return;

        var parametrosSenha = registros.GetParametrosDeSenhas();

        if(parametrosSenha == null)
            return;

        if(politicaSenha.AplicarValidade)
            parametrosSenha.AtualizarValidadeDeSenhaDoUsuario(usuario, politicaSenha.Prazo, politicaSenha.Periodo);

        registros.AlterarAcaoNoBanco(parametrosSenha, AcaoNoBanco.Atualizar);

        registros.EfetivarAlteracoes();
    }

    /// <summary>
    /// Clears and refills the list in place, creating it if absent, so it reflects exactly the
    /// checked tree nodes.
    /// </summary>
    private void CarregarListaDeGruposDeUsuarioSelecionados()
    {
        if (usuario.GruposUsuarioPertence == null)
            usuario.GruposUsuarioPertence = new ObservableCollection<int>();

        usuario.GruposUsuarioPertence.Clear();

        GetGruposMarcados(tviGrupos, usuario.GruposUsuarioPertence);
    }

    /// <summary>
    /// Brings each license group's IDUsuarios in line with its checkbox: add when checked and
    /// absent, remove when unchecked and present. Only groups that change are queued for update.
    /// </summary>
    private void CarregarListaDeGruposDeLicencaSelecionados()
    {
        try
        {
            for (var i = 0; i < lbxGruposLicenca.Items.Count; i++)
            {
                var chk = (CheckBox) lbxGruposLicenca.Items[i];
                var gru = registros.GetGrupoDeLicencas(int.Parse(chk.Uid));

                if (chk.IsChecked.Value)
                {
                    if (!gru.IDUsuarios.Contains(usuario.UsuarioID))
                    {
                        gru.IDUsuarios.Add(usuario.UsuarioID);
                        registros.AlterarAcaoNoBanco(gru, AcaoNoBanco.Atualizar);
                    }
                }
                else
                {
                    if (gru.IDUsuarios.Contains(usuario.UsuarioID))
                    {
                        gru.IDUsuarios.Remove(usuario.UsuarioID);
                        registros.AlterarAcaoNoBanco(gru, AcaoNoBanco.Atualizar);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are shown here and not rethrown, so ValidarControles goes on to its count
            // check after a failure.
            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Re-enables only the name, the license list and, for an admin user, the admin box. Email,
    /// phone, login and password stay disabled.
    /// </summary>
    private void AtivarEdicao()
    {
        txtNome.IsEnabled = true;
        txtEmail.IsEnabled = false;
        txtTelefone.IsEnabled = false;
        txtUsuario.IsEnabled = false;
        txtSenha.IsEnabled = false;
        txtConfirmarSenha.IsEnabled = false;

        if (usuario.Administrador)
            ckAdministrador.IsEnabled = true;

        lbxGruposLicenca.IsEnabled = true;
    }

    /// <summary>
    /// Locks the form fields, the group tree and the license list. The super admin box, the tool
    /// control and the block buttons are left as they are.
    /// </summary>
    private void InativarEdicao()
    {
        txtNome.IsEnabled = false;
        txtEmail.IsEnabled = false;
        txtTelefone.IsEnabled = false;
        txtUsuario.IsEnabled = false;
        txtSenha.IsEnabled = false;
        txtConfirmarSenha.IsEnabled = false;
        ckAdministrador.IsEnabled = false;
        tviGrupos.IsEnabled = false;
        lbxGruposLicenca.IsEnabled = false;
    }

    /// <summary>
    /// Recursively adds the GrupoID of every checked node to grupos, in tree order. Children are
    /// visited only under nodes that carry a Tag. The result comes back through grupos; the return
    /// value is always null.
    /// </summary>
    private TreeViewItem GetGruposMarcados(TreeViewItem tviPrincipal, ObservableCollection<int> grupos)
    {
        foreach (TreeViewItem tvi in tviPrincipal.Items)
        {
            if (tvi.Tag != null)
            {
                var grupo = tvi.Tag as Grupo;

                if (((UCTreeViewItemCheckBoxGrupos) tvi.Header).ckSelecionar.IsChecked == true)
                    grupos.Add(grupo.GrupoID);

                if (tvi.HasItems)
                    GetGruposMarcados(tvi, grupos);
            }
        }

        return null;
    }

    #endregion
}
