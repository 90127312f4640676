/*
 * Shows one existing user's profile in an editable form and saves it: personal data, password with
 * live policy and strength feedback, tool segmentation, a tree of user groups and a checklist of
 * license groups. CarregarRegistros must run before CarregarDadosDoUsuario, because every load and
 * save goes through _registros. The form switches between view mode and edit mode through the
 * Edit, Cancel and Confirm buttons. Confirm runs ValidarControles, which already changes the group
 * and license-group membership. It then updates and commits the user, saves the tool segmentation
 * in a second commit and writes an audit log entry.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCUsuarioCaseboard.xaml
    /// </summary>
    public partial class UCUsuarioCaseboard : UserControl
    {
        /// <summary>
        /// Data helper supplied by CarregarRegistros. Every read, staged update and commit in this
        /// control uses it, so it must be set before any loading method runs.
        /// </summary>
        private RegistroServidorLicencaHelper _registros { get; set; }
        /// <summary>
        /// User being edited. Confirm and the group-collection methods change this same instance in
        /// place before it is staged for update.
        /// </summary>
        private Usuario _usuario { get; set; }
        /// <summary>
        /// Root "Groups" node, created again on every CarregarGruposDeUsuario call.
        /// GetGruposMarcados walks it to read back the checked groups.
        /// </summary>
        private TreeViewItem tviGrupos { get; set; }
        /// <summary>
        /// Password as it was loaded. ValidarControles applies the full creation policy only when
        /// the typed password differs from this value or this value is empty.
        /// </summary>
        private string _senhaAntiga { get; set; }
        /// <summary>
        /// One entry per existing user group, with its selection flag taken from the user's current
        /// membership. These entries back the checkbox headers in the tree.
        /// </summary>
        private ObservableCollection<GrupoDoUsuario> ListaGruposUsuario { get; set; } = new ObservableCollection<GrupoDoUsuario>();
        public UCUsuarioCaseboard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the text fields, then stores the user, because VerificarSenha reads
        /// _usuario.Login. It then builds each panel from _registros. The super-admin flag is set
        /// last, after ckAdministrador, since ckSuperAdministrador_Checked may clear and disable
        /// the administrator box.
        /// </summary>
        internal void CarregarDadosDoUsuario(Usuario usuario, RegistroServidorLicencaHelper registros)
        {
            txtNome.Text = usuario.NomeCompleto;
            txtEmail.Text = usuario.Email;
            txtTelefone.Text = usuario.Telefone;
            txtUsuario.Text = usuario.Login;
            txtSenha.Password = usuario.Senha;
            txtConfirmarSenha.Password = usuario.Senha;
            ckAdministrador.IsChecked = usuario.Administrador;
            _usuario = usuario;
            _senhaAntiga = usuario.Senha;
            VerificarSenha();
            CarregarControlesDePoliticaDeSenha();
            CarregarControlesSegmentacaoDeFerramentas();
            CarregarGruposDeUsuario();
            CarregarGruposDeLicenca();
            ckSuperAdministrador.IsChecked = usuario.SuperAdmin;
        }

        private void CarregarControlesDePoliticaDeSenha()
        {
            // The validation grid is only ever made visible here. When the policy is inactive, its
            // visibility is left as it is.
            if (SenhaHelper.VerificaSePoliticaDeRegrasEstaAtiva())
                grdValidacoes.Visibility = Visibility.Visible;

            // The displayed text is a fixed explanatory message, a blank line, and then the policy
            // text configured on the server.
            tbPoliticaDeRegras.Text = Lang.Message("As_senhas_podem_ser_gerenciadas_por_meio_de_regras_configuradas_no_servidor_de_licencas_Caseboard") + "\n\n";
            tbPoliticaDeRegras.Text += SenhaHelper.GetTextoPoliticaDeSenhaConfigurada();
        }
        /// <summary>
        /// Sets the password icon to a cross or a check from the policy check against the user's
        /// login. It then refreshes the confirmation icon and, when the strength rule applies, the
        /// strength label. An empty password returns at once, leaving every icon and label as it
        /// was.
        /// </summary>
        private void VerificarSenha()
        {
            string senha = txtSenha.Password;
            if (string.IsNullOrEmpty(senha)) return;

            if (!SenhaHelper.ValidarCriacaoDeSenha(senha, _usuario.Login, false, false))
            {
                iconSenha.Kind = PackIconKind.Close;
                iconSenha.Foreground = Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
            }
            else
            {
                iconSenha.Kind = PackIconKind.Check;
                iconSenha.Foreground = Brushes.Green;
            }

            CompararSenha();

            if (!SenhaHelper.VerificaSeRegraDeForcaEhAplicada())
                return;

            tbForca.Visibility = Visibility.Visible;
            tbForca.Text = SenhaHelper.GetForcaDaSenha(senha);
            // The strength is matched by its localized label text. A "Media" result also turns the
            // password icon orange, so a valid medium password shows an orange check.
            if (tbForca.Text == Lang.Label("Fraca"))
                tbForca.Foreground = Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
            else if (tbForca.Text == Lang.Label("Media"))
            {
                iconSenha.Foreground = Brushes.Orange;
                tbForca.Foreground = Brushes.Orange;
            }
            else if (tbForca.Text == Lang.Label("Forte"))
                tbForca.Foreground = Brushes.Green;
        }
        /// <summary>
        /// The confirmation gets a cross when it differs from the password or is empty. Two empty
        /// boxes therefore still show a cross.
        /// </summary>
        private void CompararSenha()
        {
            string confirmarSenha = txtConfirmarSenha.Password;

            if (confirmarSenha != txtSenha.Password || string.IsNullOrEmpty(confirmarSenha))
            {
                iconConfirmarSenha.Kind = PackIconKind.Close;
                iconConfirmarSenha.Foreground = Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush;
            }
            else
            {
                iconConfirmarSenha.Kind = PackIconKind.Check;
                iconConfirmarSenha.Foreground = Brushes.Green;
            }
        }
        /// <summary>
        /// The tool panel is loaded for the edited user, but it can only be changed when the
        /// logged-in user is an administrator.
        /// </summary>
        private void CarregarControlesSegmentacaoDeFerramentas()
        {
            ucFerramentas.CarregarControles(_usuario.UsuarioID);
            if (!App.UsuarioLogado.Administrador)
                ucFerramentas.stkFerramentas.IsEnabled = false;
        }
        /// <summary>
        /// Rebuilds the user-group tree from scratch. It pairs every group from _registros with
        /// whether the user belongs to it. When the user has no membership list, the flag keeps its
        /// default value.
        /// </summary>
        private void CarregarGruposDeUsuario()
        {
            tvGrupos.Items.Clear();
            ListaGruposUsuario.Clear();
            var grupos = _registros.GetGruposDeUsuarios().ToList();
            foreach (Grupo grupo in grupos)
            {
                GrupoDoUsuario grupoDoUsuario = new GrupoDoUsuario();
                grupoDoUsuario.grupo = grupo;
                if (_usuario.GruposUsuarioPertence != null)
                    grupoDoUsuario.selecionado = _usuario.GruposUsuarioPertence.Contains(grupo.GrupoID);
                ListaGruposUsuario.Add(grupoDoUsuario);
            }

            tviGrupos = new TreeViewItem()
            {
                Header = Lang.Label("Grupos"),
                IsExpanded = true,
                Style = Application.Current.Resources["MaterialDesignTreeViewItem"] as Style
            };

            tvGrupos.Items.Add(tviGrupos);
            tviGrupos.Items.Clear();
            // Sorting by parent ID puts groups with a null parent first, so root groups are added
            // before their children. A child is attached under the node RetornaTreeViewPai finds,
            // so its parent's node must already be in the tree.
            foreach (GrupoDoUsuario grupo1 in ListaGruposUsuario.OrderBy(g => g.grupo.IDGrupoPai).ThenBy(g => g.grupo.GrupoID))
            {
                // Turns a null parent into 0 on the shared Grupo entity itself, so later code sees
                // 0 instead of null.
                grupo1.grupo.IDGrupoPai = grupo1.grupo.IDGrupoPai == null ? 0 : grupo1.grupo.IDGrupoPai;
                // The header wraps the GrupoDoUsuario in a checkbox control, Tag keeps the Grupo
                // for GetGruposMarcados, and Uid holds the GrupoID that RetornaTreeViewPai
                // searches for. Only super administrators can change the groups.
                TreeViewItem tviGrupo = new TreeViewItem()
                {
                    IsExpanded = true,
                    Header = new UCTreeViewItemCheckBoxGrupos(grupo1),
                    Tag = grupo1.grupo,
                    Uid = grupo1.grupo.GrupoID.ToString(),
                    Name = "gr" + StringHelper.TiraAcentosEspacoesCaracteresIndesejados(grupo1.grupo.Nome),
                    Style = Application.Current.Resources["MaterialDesignTreeViewItem"] as Style,
                    IsEnabled = App.UsuarioLogado.ValidarSeUsuarioEhSuperAdministrador() ? true : false
                };

                if (grupo1.grupo.IDGrupoPai == 0)
                    tviGrupos.Items.Add(tviGrupo);

                else
                {
                    // Loads the parent group by ID only to get its GrupoID, which is then used to
                    // find its node among those already added.
                    Grupo grupoPai = _registros.GetGrupoDeUsuarios(Convert.ToInt32(grupo1.grupo.IDGrupoPai));
                    TreeViewItem item = RetornaTreeViewPai(tviGrupos, grupoPai);
                    item.Items.Add(tviGrupo);
                }
            }
        }

        /// <summary>
        /// Depth-first search below the given node for the child whose Uid equals the parent's
        /// GrupoID. It returns null when there is no match. Example: in Groups→1→3, a search for 3
        /// checks node 1, goes down into it and returns node 3.
        /// </summary>
        private TreeViewItem RetornaTreeViewPai(TreeViewItem tviGrupo, Grupo grupoPai)
        {
            foreach (TreeViewItem tviFilho in tviGrupo.Items)
            {
                if (tviFilho.Uid == grupoPai.GrupoID.ToString())
                    return tviFilho;
                else
                {
                    TreeViewItem itemPai = RetornaTreeViewPai(tviFilho, grupoPai);
                    if (itemPai != null)
                        return itemPai;
                }
            }
            return null;
        }

        /// <summary>
        /// Lists every license group as a checkbox, sorted by name, with Uid set to the group ID.
        /// It then checks the boxes whose Uid matches one of the user's license groups, compared as
        /// strings.
        /// </summary>
        private void CarregarGruposDeLicenca()
        {
            lbxGruposLicenca.Items.Clear();
            var grupos = _registros.GetGruposDeLicencas().OrderBy(gru => gru.Nome);

            foreach (GrupoDeLicencas item in grupos)
            {
                CheckBox ck = new CheckBox()
                {
                    Content = item.Nome,
                    Uid = item.GrupoID.ToString(),
                    Style = Application.Current.Resources["MDCheckBox"] as Style
                };
                lbxGruposLicenca.Items.Add(ck);
            }

            var grupoid = _registros.GetGrupoDeLicencasDoUsuario(_usuario.UsuarioID).Select(x => x.GrupoID);
            foreach (int item in grupoid)
            {
                for (int i = 0; i < lbxGruposLicenca.Items.Count; i++)
                {
                    CheckBox ckBox = lbxGruposLicenca.Items[i] as CheckBox;
                    if (ckBox.Uid.ToString() == item.ToString())
                        ckBox.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// Despite the name, this changes membership. For each checkbox it adds or removes the
        /// user's ID in that group's user list and stages an update only when membership actually
        /// changes. The commit happens later, in btnConfirmar_Click. Errors are shown and
        /// swallowed, so ValidarControles goes on to its count check.
        /// </summary>
        private void CarregarListaDeGruposDeLicencaSelecionados()
        {
            try
            {
                for (int i = 0; i < lbxGruposLicenca.Items.Count; i++)
                {
                    CheckBox ckBox = lbxGruposLicenca.Items[i] as CheckBox;
                    GrupoDeLicencas grupo = _registros.GetGrupoDeLicencas(int.Parse(ckBox.Uid));
                    if (ckBox.IsChecked.Value)
                    {
                        if (!grupo.IDUsuarios.Contains(_usuario.UsuarioID))
                        {
                            grupo.IDUsuarios.Add(_usuario.UsuarioID);
                            _registros.AlterarAcaoNoBanco(grupo, AcaoNoBanco.Atualizar);
                        }
                    }
                    else
                    {
                        if (grupo.IDUsuarios.Contains(_usuario.UsuarioID))
                        {
                            grupo.IDUsuarios.Remove(_usuario.UsuarioID);
                            _registros.AlterarAcaoNoBanco(grupo, AcaoNoBanco.Atualizar);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Empties the user's group list, creating it if it is null, and fills it again from the
        /// checked nodes in the tree.
        /// </summary>
        private void CarregarListaDeGruposDeUsuarioSelecionados()
        {
            if (_usuario.GruposUsuarioPertence == null)
                _usuario.GruposUsuarioPertence = new ObservableCollection<int>();

            _usuario.GruposUsuarioPertence.Clear();

            GetGruposMarcados(tviGrupos, _usuario.GruposUsuarioPertence);
        }

        /// <summary>
        /// Recursively adds the GrupoID of every checked node. It goes into the children of checked
        /// and unchecked nodes alike, but only under nodes that have a Tag. The list is the result;
        /// the return value is always null.
        /// </summary>
        private TreeViewItem GetGruposMarcados(TreeViewItem tviPrincipal, ObservableCollection<int> grupos)
        {
            foreach (TreeViewItem item in tviPrincipal.Items)
            {
                if (item.Tag != null)
                {
                    Grupo grupo = item.Tag as Grupo;
                    if ((item.Header as UCTreeViewItemCheckBoxGrupos).ckSelecionar.IsChecked == true)
                    {
                        grupos.Add(grupo.GrupoID);
                    }
                    if (item.HasItems)
                        GetGruposMarcados(item, grupos);
                }
            }
            return null;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure with a message. The group and
        /// license-group steps change _usuario and stage license-group updates before the final
        /// password check, so a later failure leaves those changes in place. A policy failure
        /// returns false without a message from this method.
        /// </summary>
        private bool ValidarControles()
        {
            if (string.IsNullOrWhiteSpace(txtNome.Text))
            {
                CbMessageBox.Show(Lang.Message("O_campo_P0_nao_pode_estar_em_branco", Lang.Label("Nome")), Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }

            if (string.IsNullOrWhiteSpace(txtUsuario.Text))
            {
                CbMessageBox.Show(Lang.Message("O_campo_P0_nao_pode_estar_em_branco", Lang.Label("Usuario")), Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }

            if (string.IsNullOrEmpty(txtSenha.Password) || string.IsNullOrEmpty(txtConfirmarSenha.Password))
            {
                CbMessageBox.Show(Lang.Message("As_senhas_nao_podem_estar_em_branco"), Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }

            if (txtSenha.Password != txtConfirmarSenha.Password)
            {
                CbMessageBox.Show(Lang.Message("As_senhas_nao_conferem"), Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }

            CarregarListaDeGruposDeUsuarioSelecionados();
            if (_usuario.GruposUsuarioPertence.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("O_usuario_precisa_pertencer_a_pelo_menos_um_grupo_de_usuario"), Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }

            CarregarListaDeGruposDeLicencaSelecionados();
            if (_registros.GetGrupoDeLicencasDoUsuario(_usuario.UsuarioID).Count() == 0)
            {
                CbMessageBox.Show(Lang.Message("O_usuario_precisa_pertencer_a_pelo_menos_um_grupo_de_licencas"), Lang.Label("Adicionar_Usuario"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }

            if (string.IsNullOrEmpty(_senhaAntiga) || _senhaAntiga != txtSenha.Password)
                if (!SenhaHelper.ValidarCriacaoDeSenha(txtSenha.Password, txtUsuario.Text, true, true))
                    return false;

            return true;
        }
        /// <summary>
        /// Loads the licensed tool string and the parameters, and prepares them for all users. It
        /// throws when the edited user has no parameter entry. Otherwise it stores the user's
        /// segmentation string from ucFerramentas and commits it in its own commit.
        /// </summary>
        private void AplicarParametrosDeSegmentacaoDeFerramentas()
        {
            string FerramentasCarregadas = _registros.GetLicencaBancoDeLicencas().Ferramentas;
            var parametros = _registros.GetParametrosFerramentas();

            FerramentaHelper.CarregarParametros(parametros, _registros.GetUsuarios(), FerramentasCarregadas);

            if (!parametros.Parametros.Any(x => x.UsuarioID == _usuario.UsuarioID))
                throw new Exception(Lang.Label("Usuario_nao_encontrado"));

            string segmentacao = ucFerramentas.GetSegmentacaoDeFerramentas(FerramentasCarregadas);
            parametros.Parametros.FirstOrDefault(x => x.UsuarioID == _usuario.UsuarioID).Ferramentas = segmentacao;
            _registros.AlterarAcaoNoBanco(parametros, AcaoNoBanco.Atualizar);
            _registros.EfetivarAlteracoes();
        }
        #region Funcionalidades dos botões
        /// <summary>
        /// Only leaves edit mode. The edited values stay in the controls and are not reloaded.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DesabilitarCamposDeEdicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Administrador_de_Grupos_e_Usuarios"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Commits the user first and then the tool segmentation. If
        /// AplicarParametrosDeSegmentacaoDeFerramentas throws, the user changes are already
        /// committed, the error is shown and the form stays in edit mode. The audit entry is
        /// written only after both commits succeed.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ValidarControles())
                    return;

                _usuario.NomeCompleto = txtNome.Text.Trim();

                // The administrator flags are copied only when the logged-in user is an
                // administrator. Otherwise the stored values stay as they are, whatever the
                // checkboxes show.
                if (App.UsuarioLogado.Administrador)
                {
                    _usuario.Administrador = (bool)ckAdministrador.IsChecked;
                    _usuario.SuperAdmin = (bool)ckSuperAdministrador.IsChecked;
                }

                _usuario.Email = txtEmail.Text.Trim();
                _usuario.Telefone = txtTelefone.Text.Trim();
                _usuario.Login = txtUsuario.Text.Trim();
                _usuario.Senha = txtSenha.Password;
                _usuario.UsuarioIDAlteracao = App.UsuarioLogado.UsuarioID;
                _usuario.DataAlteracao = DateTime.Now;
                _registros.AlterarAcaoNoBanco(_usuario, AcaoNoBanco.Atualizar);

                _registros.EfetivarAlteracoes();
                AplicarParametrosDeSegmentacaoDeFerramentas();

                LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, _usuario.UsuarioID,
                                          Lang.Label("Usuario"), Lang.Label("Alterar"), Lang.Message("Alterando_Usuario"), Convert.ToInt32(Ferramenta.UsuariosEGrupos),
                                         Lang.Label("Sucesso"), App.IPMaquina, Lang.Message("Usuario_alterado_com_sucesso"), App.ConfiguracaoCaseboard.ConexaoServidorLicencas);

                DesabilitarCamposDeEdicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Administrador_de_Grupos_e_Usuarios"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                HabilitarCamposDeEdicao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Administrador_de_Grupos_e_Usuarios"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        /// <summary>
        /// Runs the full password feedback again on every key release. Exceptions are shown instead
        /// of escaping the event.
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
        /// Updates only the confirmation icon on each key release in the confirmation box.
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
        /// Edit mode shows Cancel and Confirm, hides Edit and enables every editable area.
        /// DesabilitarCamposDeEdicao undoes exactly these settings.
        /// </summary>
        private void HabilitarCamposDeEdicao()
        {
            btnCancelar.Visibility = Visibility.Visible;
            btnConfirmar.Visibility = Visibility.Visible;
            btnEditar.Visibility = Visibility.Hidden;
            stkCampos.IsEnabled = true;
            ucFerramentas.IsEnabled = true;
            lbxGruposLicenca.IsEnabled = true;
            tvGrupos.IsEnabled = true;
        }

        internal void DesabilitarCamposDeEdicao()
        {
            btnCancelar.Visibility = Visibility.Hidden;
            btnConfirmar.Visibility = Visibility.Hidden;
            btnEditar.Visibility = Visibility.Visible;
            stkCampos.IsEnabled = false;
            ucFerramentas.IsEnabled = false;
            lbxGruposLicenca.IsEnabled = false;
            tvGrupos.IsEnabled = false;
        }

        /// <summary>
        /// Must be called before CarregarDadosDoUsuario, whose loading methods all read _registros.
        /// </summary>
        internal void CarregarRegistros(RegistroServidorLicencaHelper registros) => _registros = registros;

        /// <summary>
        /// Turning super-admin on clears and disables the administrator box. Turning it off enables
        /// the box again but leaves it unchecked. The tool list is updated to match the new flag in
        /// both cases.
        /// </summary>
        private void ckSuperAdministrador_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                bool superAdm = ckSuperAdministrador.IsChecked.Value;
                ucFerramentas.AtualizarListaDeFerramentasParaSuperUser(superAdm);
                ckAdministrador.IsChecked = superAdm ? false : ckAdministrador.IsChecked;
                ckAdministrador.IsEnabled = !superAdm;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
