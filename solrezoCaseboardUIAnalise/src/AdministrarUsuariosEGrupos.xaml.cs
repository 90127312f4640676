/*
 * Runs a WPF window for managing user groups and users through the helper held in
 * App.LicencaHelper. On load it fills a ribbon whose buttons fire routed commands. It also builds
 * a tree with two root items: a nested group hierarchy and a flat user list. Selecting a tree item
 * decides which panel is visible: group cards, a user grid with a details box, or a read-only user
 * form. Group and user changes go through modal dialogs, are committed with EfetivarAlteracoes and
 * rebuild the tree afterwards. The cached ListaGrupos and ListaUsuarios, plus grupoSelecionado,
 * are shared state that decides what gets refreshed and whether a group may be deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para AdministrarUsuariosEGrupos.xaml
    /// </summary>
    public partial class AdministrarUsuariosEGrupos
    {
        /// <summary>
        /// Static commands are shared by every instance of the window; the ribbon buttons fire them
        /// and CarregarEventosRoteados binds them to this window's handlers.
        /// </summary>
        public static RoutedCommand btnAdicionarGrupo = new RoutedCommand();
        public static RoutedCommand btnEditarGrupo = new RoutedCommand();
        public static RoutedCommand btnExcluirGrupo = new RoutedCommand();
        public static RoutedCommand btnAdicionarUsuario = new RoutedCommand();
        public static RoutedCommand btnGerenciarSenhas = new RoutedCommand();

        /// <summary>
        /// Root tree items: the first holds the group hierarchy and the second the user list. Both
        /// are created in CarregarGruposEUsuariosDoBanco and emptied and refilled by the two
        /// CarregaTreeView methods.
        /// </summary>
        private TreeViewItem tviTodosGrupos;
        private TreeViewItem tviTodosUsuarios;

        /// <summary>
        /// This is the group whose users are in the grid. TviGruposUsuario_Selected sets it, and
        /// selecting either root item clears it. EditarUsuario and the add-user command read it to
        /// choose between reloading that group's users and reloading all users.
        /// </summary>
        private Grupo grupoSelecionado;

        #region Propriedades Visuais

        /// <summary>
        /// Forwards to the window's Title, so the constructor can set the localized caption through
        /// this property.
        /// </summary>
        public string TituloJanela
        {
            get
            {
                return Title;
            }

            set
            {
                Title = value;
            }
        }

        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed on every read from the current CorJanela, so it follows any later change to
        /// that brush.
        /// </summary>
        public Brush _corJanelaEscura { get { return _solrezo.UTILS.ImagemHelper.EscurecerCor(CorJanela); } }
        #endregion

        /// <summary>
        /// Cached lists read by CarregarTodosGrupos, by the duplicate-name lists passed to the name
        /// dialogs and by the delete checks. They only change when a method here reloads them.
        /// </summary>
        public ObservableCollection<Grupo> ListaGrupos { get; set; }
        public ObservableCollection<Usuario> ListaUsuarios { get; set; } 

        public AdministrarUsuariosEGrupos()
        {
            InitializeComponent();

            // Every method in this window reaches the store through App.LicencaHelper, so the
            // window assigns a new helper before the first query.
            App.LicencaHelper = new RegistroServidorLicencaHelper();

            CarregarEventosRoteados();

            // Groups are ordered by parent ID and users by full name. CarregaTreeViewGrupos later
            // reloads the groups with a second sort key.
            try
            {
                ListaGrupos = new ObservableCollection<Grupo>(App.LicencaHelper.GetGruposDeUsuarios().OrderBy(gru => gru.IDGrupoPai));
                ListaUsuarios = new ObservableCollection<Usuario>(App.LicencaHelper.GetUsuarios().OrderBy(gru => gru.NomeCompleto));
            }
            catch (Exception ex)
            {
                // The message is written to the console and the exception is rethrown, so a failed
                // load stops the window from being constructed.
                Console.Write(ex.Message);
                throw;
            }

            TituloJanela = Lang.Label("Administracao_de_Grupos_e_Usuarios");
            IconeJanela = "Config_AdministracaoUsuarios";
            Topo = "Topo_Administrador_Usuarios";
            // The colour comes from application resources. The `as` cast leaves it null if that
            // resource is not a SolidColorBrush, and the null is then passed on to the backgrounds
            // and the ribbon.
            CorJanela = Application.Current.Resources["CorAdministrarGruposEUsuarios"] as SolidColorBrush;

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        #region Carregamento Eventos Roteados
        /// <summary>
        /// Each binding links one static command to its Executed handler. A button fired while this
        /// window has focus runs that handler.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnAdicionarGrupo, btnAdicionarGrupo_Executed));
            CommandBindings.Add(new CommandBinding(btnEditarGrupo, btnEditarGrupo_Executed));
            CommandBindings.Add(new CommandBinding(btnExcluirGrupo, btnExcluirGrupo_Executed));
            CommandBindings.Add(new CommandBinding(btnAdicionarUsuario, btnAdicionarUsuario_Executed));
            CommandBindings.Add(new CommandBinding(btnGerenciarSenhas, btnGerenciarSenhas_Executed));
        }
        #endregion

        #region Armazenar Abas Ribbon
        /// <summary>
        /// Builds one tab with three group buttons, a separator, the add-user button, a separator
        /// and the password button. Each button carries the command it fires. The finished tab is
        /// appended to abas, which the Loaded handler passes to the ribbon.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            var linhaCaseboard = new Aba("Página Inicial", true, true, "");



            BotaoRibbonHelper.CriarBotao(linhaCaseboard, "Adicionar_Grupo", Lang.Label("Grupos"),
                                         Lang.Label("Adicionar_Grupo_ML"), btnAdicionarGrupo);

            BotaoRibbonHelper.CriarBotao(linhaCaseboard, "Editar_Grupo", Lang.Label("Grupos"),
                                         Lang.Label("Editar_Grupo_ML"), btnEditarGrupo);

            BotaoRibbonHelper.CriarBotao(linhaCaseboard, "Excluir_Grupo", Lang.Label("Grupos"),
                                         Lang.Label("Excluir_Grupo_ML"), btnExcluirGrupo);

            BotaoRibbonHelper.CriarSeparador(linhaCaseboard);

            BotaoRibbonHelper.CriarBotao(linhaCaseboard, "Adicionar_Usuario", Lang.Label("Usuarios"),
                                         Lang.Label("Adicionar_Usuario_ML"), btnAdicionarUsuario);

            BotaoRibbonHelper.CriarSeparador(linhaCaseboard);
            BotaoRibbonHelper.CriarBotao(linhaCaseboard, "Chave", Lang.Label("Configuracoes"),
                                         Lang.Label("Gerenciar_Senhas_ML"), btnGerenciarSenhas);


            abas.Add(linhaCaseboard);
        }
        
        #endregion
        /// <summary>
        /// Tabs collected by PreencherAbasERibbons and given to UCRibbonAreaAbas in
        /// ChromelessWindow_Loaded.
        /// </summary>
        readonly List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Monta a árvore de Grupos e Usuários
        /// </summary>
        private void CarregarGruposEUsuariosDoBanco()
        {
            // The root items have no Tag. The command handlers therefore treat a selected root
            // like no selection, and the context-menu handlers on the roots carry no group.
            tviTodosGrupos = new TreeViewItem();
            tviTodosGrupos.Header = new UCTreeviewItemHeader(Lang.Label("Grupos_de_Usuarios"), "Grupos_Usuarios_Azul");
            tviTodosGrupos.IsExpanded = true;
            // Selected and MouseRightButtonUp bubble up from nested items. The handlers on the two
            // roots therefore check IsSelected, or they rely on the child handlers setting
            // Handled.
            tviTodosGrupos.Selected += TviTodosGrupos_Selected;
            tviTodosGrupos.MouseRightButtonUp += TviTodosGrupos_MouseRightButtonUp;
            tvGruposEUsuarios.Items.Add(tviTodosGrupos);

            tviTodosUsuarios = new TreeViewItem();
            tviTodosUsuarios.Header = new UCTreeviewItemHeader(Lang.Label("Usuarios"), "Usuarios_Azul");
            tviTodosUsuarios.IsExpanded = true;
            tviTodosUsuarios.Selected += TviTodosUsuarios_Selected;
            tviTodosUsuarios.MouseRightButtonUp += TviTodosUsuarios_MouseRightButtonUp;
            tvGruposEUsuarios.Items.Add(tviTodosUsuarios);

            // With either list missing the roots stay empty, and only an error message is shown.
            if (ListaGrupos == null || ListaUsuarios == null)
            {
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_carregar_a_lista_de_grupos_e_usuarios"), MessageBoxImagem.Erro);
                return;
            }

            #region Carregar Lista de Grupos
            // Groups and users load in separate try blocks, so a failure in one branch still lets
            // the other branch fill.
            try
            {
                CarregaTreeViewGrupos();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_carregar_a_lista_de_grupos_de_usuarios"));
            }
            #endregion

            #region Carregar Lista de Usuários
            try
            {
                CarregaTreeViewUsuarios();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_carregar_a_lista_de_usuarios"));
            }
            #endregion
        }

        /// <summary>
        /// Rebuilds the group branch from a fresh query. Each group becomes an item whose Tag is
        /// the Grupo and whose Uid is its ID. Top-level groups go under tviTodosGrupos and
        /// subgroups under their parent's item. Exceptions outside the per-group block reach the
        /// caller.
        /// </summary>
        private void CarregaTreeViewGrupos()
        {
            try
            {
                tviTodosGrupos.Items.Clear();

                // Sorting by parent ID puts top-level groups (null or 0) first, with ties broken
                // by ID. A subgroup can only be attached if its parent's item is already in the
                // tree when the loop reaches it.
                ListaGrupos = new ObservableCollection<Grupo>(App.LicencaHelper.GetGruposDeUsuarios().OrderBy(gru => gru.IDGrupoPai).ThenBy(gru => gru.GrupoID));
                
                foreach (var grupo in ListaGrupos)
                {
                    
                    TreeViewItem tviGrupo = new TreeViewItem();
                    {
                        tviGrupo.IsExpanded = true;
                    }
                    tviGrupo.Header = new UCTreeviewItemHeader(grupo.Nome, "Grupos_Usuarios_Amarelo");
                    tviGrupo.Tag = grupo;
                    tviGrupo.Uid = grupo.GrupoID.ToString();
                    // A WPF element name must start with a letter or underscore. The "gr" prefix
                    // provides that, and the helper strips accents, spaces and other unwanted
                    // characters from the name. A group called "Ação 1" gets a name that starts
                    // with "gr".
                    tviGrupo.Name = "gr" + StringHelper.TiraAcentosEspacoesCaracteresIndesejados(grupo.Nome);
                    tviGrupo.Selected += TviGruposUsuario_Selected;
                    tviGrupo.MouseRightButtonUp += TviGrupo_MouseRightButtonUp;

                    // A parent ID of null or 0 both mean top level. The null is written back as 0
                    // on the cached entity, matching the 0 that AdicionarGrupo stores for new root
                    // groups.
                    if (grupo.IDGrupoPai == null || grupo.IDGrupoPai == 0)
                    {
                        grupo.IDGrupoPai = grupo.IDGrupoPai == null ? 0 : grupo.IDGrupoPai;
                        tviTodosGrupos.Items.Add(tviGrupo);
                        continue;
                    }

                    // If the parent is not found, RetornaTreeViewPai returns null and adding to it
                    // throws. The empty catch swallows that exception, so such a group is left out
                    // of the tree and the loop moves on.
                    try
                    {
                        var grupoPai = ListaGrupos.FirstOrDefault(x => x.GrupoID == grupo.IDGrupoPai);
                        
                        var tviTodosGruposTemp = RetornaTreeViewPai(tviTodosGrupos, grupoPai);
                        tviTodosGruposTemp.Items.Add(tviGrupo); 
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
                throw;
            }

              
        }

        /// <summary>
        /// Searches depth first under tviGrupo and returns the first descendant whose Uid equals
        /// the parent's ID. It returns null when there is no match. For groups 1 &gt; 4 &gt; 9,
        /// looking up 4 checks item 1 and then recurses into it to find 4.
        /// </summary>
        private TreeViewItem RetornaTreeViewPai(TreeViewItem tviGrupo, Grupo grupoPai)
        {
            foreach (TreeViewItem treeviewItem in tviGrupo.Items)
            {
                if (treeviewItem.Uid == grupoPai.GrupoID.ToString())
                {
                    return treeviewItem;
                }

                var item = RetornaTreeViewPai(treeviewItem, grupoPai);
                if (item != null) return item;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the user branch from ListaUsuarios. It does not query again, so callers that
        /// need fresh data reload ListaUsuarios first, as AdicionarUsuario does.
        /// </summary>
        private void CarregaTreeViewUsuarios()
        {
            tviTodosUsuarios.Items.Clear();

            foreach (var usuario in ListaUsuarios)
            {
                // A user with no Login is removed from the store and committed right away, once
                // per such user, and is never shown in the tree.
                if(usuario.Login == null)
                {
                    App.LicencaHelper.Remove(usuario);
                    App.LicencaHelper.EfetivarAlteracoes();
                    
                    continue;
                }
                TreeViewItem tviUsuarios = new TreeViewItem();
                {
                    tviUsuarios.IsExpanded = true;
                }
                tviUsuarios.Header = new UCTreeviewItemHeader(usuario.Login, "Usuarios_Amarelo");
                tviUsuarios.Tag = usuario;
                tviUsuarios.Uid = usuario.UsuarioID.ToString();
                // The char 'u' plus a string concatenates to a string. The login "joão.silva"
                // therefore becomes an element name starting with "u", for the same naming rule as
                // the "gr" prefix.
                tviUsuarios.Name = 'u' + StringHelper.TiraAcentosEspacoesCaracteresIndesejados(usuario.Login);
                tviUsuarios.Selected += TviUsuario_Selected;
                tviUsuarios.MouseRightButtonUp += TviUsuario_MouseRightButtonUp;
                tviTodosUsuarios.Items.Add(tviUsuarios);
            }

        }

        /// <summary>
        /// The grid gets a fresh, unsorted query of all users rather than the cached ListaUsuarios.
        /// </summary>
        private void CarregarTodosUsuarios()
        {
            AlterarVisibilidadeControleGrupos();

            dtUsuarios.ItemsSource =
                    new ObservableCollection<Usuario>(App.LicencaHelper.GetUsuarios());
        }

        /// <summary>
        /// Loads the user anew by ID and shows it in the user control with its editing fields
        /// disabled. Editing happens only through UsuariosEditor.
        /// </summary>
        private void CarregarUsuario(int usuarioID)
        {
            AlterarVisibilidadeControleUsuario();

            Usuario usuario = App.LicencaHelper.GetUsuario(usuarioID);
            ucUsuario.DesabilitarCamposDeEdicao();
            ucUsuario.CarregarDadosDoUsuario(usuario, App.LicencaHelper);
        }

        /// <summary>
        /// One card per group with its users; double-clicking a user opens him in UsuariosEditor.
        /// </summary>
        private void CarregarTodosGrupos()
        {
            grdGruposDeUsuario.Visibility = Visibility.Collapsed;
            grbDetalhesUsuario.Visibility = Visibility.Collapsed;
            grdSplash.Visibility = Visibility.Collapsed;
            svGrupos.Visibility = Visibility.Visible;

            // Old cards are removed first, so calling this again after a change does not stack
            // duplicate cards.
            wpGrupos.Children.Clear();
            foreach (var grupo in ListaGrupos)
            {
                var card = new UCCardGrupo(grupo, App.LicencaHelper.GetUsuariosDoGrupo(grupo.GrupoID).ToList());
                // Only items that exist when the card is built get the double-click handler that
                // opens UsuariosEditor.
                foreach (UCCardGrupoItem item in card.lbUsuarios.Items)
                    item.MouseDoubleClick += Usuario_MouseDoubleClick;
                wpGrupos.Children.Add(card);
            }
        }

        /// <summary>
        /// The query runs before any panel changes. If it fails, a message is shown and the visible
        /// panel and grid stay as they were.
        /// </summary>
        private void CarregarUsuariosPorGrupo(int grupoID)
        {
            var collectionUsuariosDoGrupo = new ObservableCollection<Usuario>();
            try
            {
                collectionUsuariosDoGrupo =
                    new ObservableCollection<Usuario>(App.LicencaHelper.GetUsuariosDoGrupo(grupoID));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro );
                return;
            }

            AlterarVisibilidadeControleGrupos();
            dtUsuarios.ItemsSource = collectionUsuariosDoGrupo;

            // The details box is cleared because the selected user from the previous grid content
            // no longer applies.
            RichTextBoxHelper.LimparTexto(rtbDetalhes);

        }

        /// <summary>
        /// Of the four panels, this makes only the user grid visible. The other helper makes only
        /// the user form visible.
        /// </summary>
        private void AlterarVisibilidadeControleGrupos()
        {
            grdGruposDeUsuario.Visibility = Visibility.Visible;
            grbDetalhesUsuario.Visibility = Visibility.Collapsed;
            grdSplash.Visibility = Visibility.Collapsed;
            svGrupos.Visibility = Visibility.Collapsed;
        }

        private void AlterarVisibilidadeControleUsuario()
        {
            grdGruposDeUsuario.Visibility = Visibility.Collapsed;
            grbDetalhesUsuario.Visibility = Visibility.Visible;
            grdSplash.Visibility = Visibility.Collapsed;
            svGrupos.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Opens UsuariosEditor for a new user. It is preset with the given group, or with none
        /// when grupo is null, which is what the ribbon and the root menu pass.
        /// </summary>
        private void AdicionarUsuario(Grupo grupo)
        {
            try
            {
                // Only a super administrator may continue. Anyone else gets an access-denied
                // message, and no dialog opens.
                if (!App.UsuarioLogado.ValidarSeUsuarioEhSuperAdministrador())
                {
                    CbMessageBox.Show(Lang.Message("Voce_precisa_ser_um_Administrador_para_incluir_usuarios"), Lang.Label("Acesso_negado"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return;
                }

                var usuariosEditor = new UsuariosEditor(null, App.LicencaHelper, grupo)
                                         {
                                             Owner = this
                                         };
                
                bool? retorno = usuariosEditor.ShowDialog();

                // Only a confirmed dialog reloads the cached users, sorted by name, and rebuilds
                // the user branch.
                if (retorno == true)
                {
                    //carregar usuario
                    ListaUsuarios = new ObservableCollection<Usuario>(App.LicencaHelper.GetUsuarios().OrderBy(gru => gru.NomeCompleto));
                    this.CarregaTreeViewUsuarios();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Opens UsuariosEditor on an existing user with the login box disabled, so the login used
        /// as the tree header and element name cannot be changed here.
        /// </summary>
        private void EditarUsuario(Usuario usuario)
        {
            var usuariosEditor = new UsuariosEditor(usuario, App.LicencaHelper)
                                     {
                                         Owner = this
                                     };
            usuariosEditor.txtUsuario.IsEnabled = false;
            var retorno = usuariosEditor.ShowDialog();


            // After a confirmed edit the grid is refreshed: the selected group's users when
            // grupoSelecionado is set, otherwise all users. Opening the editor from a card
            // therefore switches the view to the grid of all users.
            if (retorno == true)
            {
                if (grupoSelecionado != null)
                {
                    CarregarUsuariosPorGrupo(grupoSelecionado.GrupoID);
                }
                else
                {
                    CarregarTodosUsuarios();
                }
            }

            // Both branches are rebuilt whether or not the dialog was confirmed.
            CarregaTreeViewGrupos();
            CarregaTreeViewUsuarios();
        }

        /// <summary>
        /// Creates a group under grupoPai, or at top level when grupoPai is null, after asking for
        /// its name.
        /// </summary>
        private void AdicionarGrupo(Grupo grupoPai)
        {
            try
            {
                // The dialog returns a pair of button result and typed text. It receives the
                // current group names.
                var novoGrupo = CbInserirEditarValor.Show(this, Lang.Label("Novo_Grupo"), Lang.Label("Nome_do_grupo"),
                                       "", ListaGrupos.Select(x=>x.Nome).ToList());

                // Cancelling or leaving the name empty creates nothing.
                if (novoGrupo.Item1 == MessageBoxResult.OK && !string.IsNullOrEmpty(novoGrupo.Item2))
                {
                    // A parent ID of 0 marks a top-level group, which is the value
                    // CarregaTreeViewGrupos treats as root.
                    int idGrupoPai = grupoPai == null ? 0 : grupoPai.GrupoID;

                    var grupo = new Grupo { GrupoID = App.LicencaHelper.GetNovoID(), Nome = novoGrupo.Item2, DataCriacao = DateTime.Now, UsuarioIDCriacao = App.UsuarioLogado.UsuarioID, IDGrupoPai = idGrupoPai} ;
                    // A subgroup copies its parent's segmentations using the new ID, before the
                    // group record itself is queued and committed.
                    if (grupoPai != null)
                    {
                        AplicarSegmentacaoDeObjetosDoGrupoPai(idGrupoPai, grupoPai.Nome, grupo);
                    }
                    // The group is queued as an insert record and written by EfetivarAlteracoes.
                    // The audit entry follows only if that commit did not throw.
                    var registro = new RegistroServidorLicenca
                    {
                        Tipo = TipoRegistroBDLic.po,
                        Objeto = grupo,
                        AcaoBanco = AcaoNoBanco.Inserir
                    };

                    App.LicencaHelper.Add(registro);

                    App.LicencaHelper.EfetivarAlteracoes();

                    LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, grupo.GrupoID, Lang.Label("Grupo"), Lang.Label("Inserir"), Lang.Message("Inserindo_Grupo_de_Usuarios"), (int)Ferramenta.UsuariosEGrupos, Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorLicencas);

                    CarregaTreeViewGrupos();
                    // If the groups root is already selected, setting IsSelected again raises no
                    // Selected event, so the cards are reloaded directly. Otherwise selecting the
                    // root makes TviTodosGrupos_Selected load them.
                    if(tviTodosGrupos.IsSelected)
                        CarregarTodosGrupos();
                    else
                        tviTodosGrupos.IsSelected = true;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Copies the parent's segmentations to the new subgroup. Each entry keeps its table name,
        /// object ID and its NaoVisualizar, NaoAlterar and NaoRemover flags, and gets the
        /// subgroup's ID and name, the current user and the current time. A parent with 3 entries
        /// gives 3 new entries, inserted in one call.
        /// </summary>
        private void AplicarSegmentacaoDeObjetosDoGrupoPai(int idGrupoPai, string nomePai, Grupo novoSubGrupo)
        {
            var segmentacoes = new List<(string, Segmentacao)>();

            var segmentacoesPai = SegmentacaoBO.GetSegmentacoesDoGrupo(idGrupoPai,  nomePai, App.ConfiguracaoCaseboard.Conexao);

            for (int i = 0; i < segmentacoesPai.Count; i++)
            {
                var segmentacao = new Segmentacao
                                      {
                                          GrupoID = novoSubGrupo.GrupoID,
                                          GrupoNome = novoSubGrupo.Nome,
                                          UsuarioIDCriacao = App.UsuarioLogado.UsuarioID,
                                          DataCriacao = DateTime.Now,
                                          ObjetoID = segmentacoesPai[i].Item2.ObjetoID,
                                          NaoVisualizar = segmentacoesPai[i].Item2.NaoVisualizar,
                                          NaoAlterar = segmentacoesPai[i].Item2.NaoAlterar,
                                          NaoRemover = segmentacoesPai[i].Item2.NaoRemover
                                      };
                var nomeTabela = segmentacoesPai[i].Item1;
                segmentacoes.Add((nomeTabela, segmentacao));
            }

            // Segmentations are read and written through App.ConfiguracaoCaseboard.Conexao, while
            // the audit log in this window uses ConexaoServidorLicencas.
            SegmentacaoBO.Inserir(segmentacoes, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
        }


        /// <summary>
        /// Edita Grupo
        /// </summary>
        private void EditarGrupo(Grupo grupo)
        {
            // The current name is dropped from the list of existing names passed to the dialog, so
            // the group can keep its own name.
            var novoNome = CbInserirEditarValor.Show(this, Lang.Label("Alterar_nome_do_grupo"), Lang.Label("Nome_do_grupo"), grupo.Nome, ListaGrupos.Where(x=>x.Nome!= grupo.Nome).Select(x => x.Nome).ToList());

            if (novoNome.Item1 == MessageBoxResult.OK)
            {
                // The entity is marked for update before its name changes. The commit then writes
                // the new name.
                App.LicencaHelper.AlterarAcaoNoBanco(grupo, AcaoNoBanco.Atualizar);
                grupo.Nome = novoNome.Item2;
                App.LicencaHelper.EfetivarAlteracoes();

                LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, grupo.GrupoID, Lang.Label("Grupo"), Lang.Label("Alterar"), Lang.Message("Alterando_Grupo_de_Usuarios"), (int)Ferramenta.UsuariosEGrupos, Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorLicencas);
                CarregaTreeViewGrupos();
                if (tviTodosGrupos.IsSelected)
                    CarregarTodosGrupos();
                else
                    tviTodosGrupos.IsSelected = true;
            }
        }

        /// <summary>
        /// Deletes a group only when no cached group has it as parent, no cached user belongs to it
        /// and the user confirms. Both checks use ListaGrupos and ListaUsuarios as of their last
        /// reload.
        /// </summary>
        private void ExcluirGrupo(Grupo grupo)
        {
            try
            {
                var count = ListaGrupos.Count(x => x.IDGrupoPai == grupo.GrupoID);

                if (count > 0)
                {
                    CbMessageBox.Show(Lang.Message("O_grupo_p0_nao_pode_ser_excluido_pois_possui_subgrupos", grupo.Nome));
                    return;
                }

                var count2 = ListaUsuarios.Count(x => x.GruposUsuarioPertence.Contains(grupo.GrupoID));
                
                if (count2 > 0)
                {
                    CbMessageBox.Show(Lang.Message("Grupos_com_usuarios_nao_podem_ser_excluidos"));
                    return;
                }

                // Answering No stops here, before anything is marked for deletion.
                if (CbMessageBox.Show(Lang.Message("Confirma_a_exclusao_do_grupo_P0", grupo.Nome),
                                      Lang.Message("Excluir_grupo_de_usuario"), MessageBoxBotao.Confirmacao,
                                      MessageBoxImagem.Pergunta) == MessageBoxResult.No) return;

                // The entity is marked for deletion and the commit removes it. The tree is then
                // rebuilt and the cards view is shown in the same way as in AdicionarGrupo.
                App.LicencaHelper.AlterarAcaoNoBanco(grupo, AcaoNoBanco.Deletar);
                App.LicencaHelper.EfetivarAlteracoes();

                LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, grupo.GrupoID, Lang.Label("Grupo"), Lang.Label("Excluir"), Lang.Message("Excluindo_Grupo_de_Usuarios"), (int)Ferramenta.UsuariosEGrupos, Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorLicencas);

                CarregaTreeViewGrupos();
                if (tviTodosGrupos.IsSelected)
                    CarregarTodosGrupos();
                else
                    tviTodosGrupos.IsSelected = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Mostra os detalhes do usuário no RichTextBox.
        /// </summary>
        private void MostrarDetalhesDoUsuario(Usuario usuarioSelecionado)
        {
            // The box is cleared first, so each selection shows only one user's paragraphs.
            RichTextBoxHelper.LimparTexto(rtbDetalhes);

            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Nome"), usuarioSelecionado.NomeCompleto, 7);

            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Email"), usuarioSelecionado.Email, 7);

            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Telefone"), usuarioSelecionado.Telefone, 7);

            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Usuario"), usuarioSelecionado.Login, 7);

            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Tipo_de_Usuario"), EnumsTransform.RetornaStringTipoDeUsuarioCaseboard(usuarioSelecionado.TipoUsuario), 7);

            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Inativo"), StringHelper.GetStringBoolean(usuarioSelecionado.Inativo), 7);

            //Grava segmentações das ferramentas, se estas existirem
            MostrarDetalhesDeSegmentacaoFerramentas(usuarioSelecionado);


        }

        private void MostrarDetalhesDeSegmentacaoFerramentas(Usuario usuarioSelecionado)
        {
            // Tool lines are added only when tool parameters exist and at least one of them
            // belongs to this user. Otherwise the details stop after the user fields.
            var ferramentas = App.LicencaHelper.GetParametrosFerramentas();
            if (ferramentas == null)
            {
                return;
            }

            //Caso existam segmentações, grava em um texto
            if (!ferramentas.Parametros.Any(x => x.UsuarioID == usuarioSelecionado.UsuarioID))
            {
                return;
            }

            // Se teve os parâmetros das ferramentas salvos,
            // percorre a segmentação do usuário para ver quais ferramentas tem segmentação.
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Ferramentas"), "", 7);

            // Each character position in the returned string is a tool index, and '0' there means
            // no permission.
            string segmentacaoDoUsuario = FerramentaHelper.GetSegmentacaoDoUsuario(ferramentas, usuarioSelecionado.UsuarioID);

            // For "0102", indexes 1 and 3 are non-'0'. Each index gets a paragraph only if
            // FerramentaEhSegmentavel also accepts it, and the index is cast to Ferramenta to
            // build the control.
            for (int ferramenta = 0; ferramenta < segmentacaoDoUsuario.Length; ferramenta++)
            {
                if (segmentacaoDoUsuario[ferramenta] != '0' && FerramentaHelper.FerramentaEhSegmentavel(ferramenta) ) // não é sem permissão
                {
                    RichTextBoxHelper.InserirParagrafo(rtbDetalhes, FerramentaHelper.CriarControleFerramenta((Ferramenta)ferramenta), 7);
                }
            }
        }

        #region Eventos RoutedCommand
        /// <summary>
        /// A selected group item becomes the parent of the new group. No selection, a root item or
        /// a user item (none of which has a Grupo tag) creates a top-level group.
        /// </summary>
        private void btnAdicionarGrupo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvGruposEUsuarios.SelectedItem == null)
                {
                    AdicionarGrupo(null);
                    return;
                }
                if (
                    !(((TreeViewItem)tvGruposEUsuarios.SelectedItem).Tag is
                      Grupo))
                {
                    AdicionarGrupo(null);
                    return;
                }

                AdicionarGrupo(((TreeViewItem)tvGruposEUsuarios.SelectedItem).Tag as Grupo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Editing needs a selected tree item tagged with a Grupo. Each failed check shows the same
        /// prompt.
        /// </summary>
        private void btnEditarGrupo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (((TreeViewItem)tvGruposEUsuarios.SelectedItem) == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_grupo_para_editar"));
                    return;
                }

                if (((TreeViewItem)tvGruposEUsuarios.SelectedItem).Tag == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_grupo_para_editar"));
                    return;
                }

                if (
                    !(((TreeViewItem)tvGruposEUsuarios.SelectedItem).Tag is
                      Grupo))
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_grupo_para_editar"));
                    return;
                }

                EditarGrupo(((TreeViewItem)tvGruposEUsuarios.SelectedItem).Tag as Grupo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Applies the same selection checks as editing before ExcluirGrupo runs its own child,
        /// member and confirmation checks.
        /// </summary>
        private void btnExcluirGrupo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (((TreeViewItem)tvGruposEUsuarios.SelectedItem) == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_grupo_para_excluir"));
                    return;
                }

                if (((TreeViewItem)tvGruposEUsuarios.SelectedItem).Tag == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_grupo_para_excluir"));
                    return;
                }

                if (
                   !(((TreeViewItem)tvGruposEUsuarios.SelectedItem).Tag is
                     Grupo))
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_grupo_para_excluir"));
                    return;
                }

                ExcluirGrupo((((TreeViewItem)tvGruposEUsuarios.SelectedItem).Tag as Grupo));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// After the dialog, the grid of the selected group is reloaded so a user added to it shows
        /// up. AdicionarUsuario itself has already rebuilt the user branch.
        /// </summary>
        private void btnAdicionarUsuario_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                AdicionarUsuario(null);

                if(grupoSelecionado!=null)
                    CarregarUsuariosPorGrupo(grupoSelecionado.GrupoID);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the password window modally, owned by this window. Errors are shown with the
        /// window's own caption.
        /// </summary>
        private void btnGerenciarSenhas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var gerenciarSenhas = new GerenciarSenhas
                {
                    Owner = this
                };
                gerenciarSenhas.ShowDialog();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Administracao_de_Grupos_e_Usuarios"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Eventos ContextMenu


        /// <summary>
        /// Menu for the users root with a single add-user entry. It passes no group, so the new
        /// user starts without one.
        /// </summary>
        private void TviTodosUsuarios_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var mnuContextMenu = ContextMenuHelper.CriarMenuDeContexto();


            ContextMenuHelper.CriarItem(Lang.Label("Adicionar_Usuario"), mnuContextMenu, "Adicionar_Usuario", MiUsuarioAdicionar_Click);

            mnuContextMenu.IsOpen = true;
        }

        void MiUsuarioAdicionar_Click(object sender, RoutedEventArgs e)
        {
            AdicionarUsuario(null);
        }

        /// <summary>
        /// Menu for the groups root with a single add-group entry. That entry has no Tag, so
        /// MiGrupoAdicionar_Click creates a top-level group.
        /// </summary>
        private void TviTodosGrupos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var tag = ((TreeViewItem)sender).Tag;
            

            var mnuContextMenu = ContextMenuHelper.CriarMenuDeContexto();

            ContextMenuHelper.CriarItem(Lang.Label("Adicionar_Grupo"), mnuContextMenu, "Adicionar_Grupo", MiGrupoAdicionar_Click);
                       
            mnuContextMenu.IsOpen = true;


        }
        /// <summary>
        /// The user item's menu carries the Usuario in its Tag for MiUsuarioEditar_Click.
        /// </summary>
        private void TviUsuario_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var tag = ((TreeViewItem)sender).Tag as Usuario;

            var mnuContextMenu = ContextMenuHelper.CriarMenuDeContexto();

            ContextMenuHelper.CriarItem(Lang.Label("Editar"), mnuContextMenu, "Editar", MiUsuarioEditar_Click, tag);
            
            mnuContextMenu.IsOpen = true;

            // The right-click bubbles up to the users root. Marking it handled stops that root's
            // handler from opening a second menu.
            e.Handled = true;
        }

        /// <summary>
        /// The "add subgroup" entry carries the TreeViewItem itself, while the edit, delete and
        /// add-user entries carry the Grupo. The click handlers unwrap these two forms differently.
        /// </summary>
        private void TviGrupo_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var tag = ((TreeViewItem)sender).Tag as Grupo;

            var mnuContextMenu = ContextMenuHelper.CriarMenuDeContexto();

            ContextMenuHelper.CriarItem(Lang.Label("Adicionar_subgrupo"), mnuContextMenu, "Adicionar_Grupo", MiGrupoAdicionar_Click, (TreeViewItem)sender);
            ContextMenuHelper.CriarItem(Lang.Label("Editar"), mnuContextMenu, "Editar_Grupo", MiGrupoEditar_Click, tag);
            ContextMenuHelper.CriarItem(Lang.Label("Excluir"), mnuContextMenu, "Excluir_Grupo", MiGrupoExcluir_Click, tag);

            ContextMenuHelper.CriarSeparador(mnuContextMenu);

            ContextMenuHelper.CriarItem(Lang.Label("Adicionar_Usuario"), mnuContextMenu, "Adicionar_Usuario", MiGrupoIncluirUsuario_Click, tag);
            mnuContextMenu.IsOpen = true;

            // Stops the event before it reaches enclosing group items and the groups root, each of
            // which would open its own menu.
            e.Handled = true;
        }

        void MiGrupoIncluirUsuario_Click(object sender, RoutedEventArgs e)
        {
            AdicionarUsuario(((MenuItem) sender).Tag as Grupo);
        }

        /// <summary>
        /// A null Tag comes from the root menu and means top level. Otherwise the Tag is the
        /// group's TreeViewItem and its own Tag is the parent group.
        /// </summary>
        private void MiGrupoAdicionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (((MenuItem)sender).Tag == null)
                {
                    AdicionarGrupo(null);
                }
                else
                {
                    AdicionarGrupo(((TreeViewItem)((MenuItem)sender).Tag).Tag as Grupo);
                }
                
            }
            catch
            {

                throw;
            }
        }


        void MiUsuarioEditar_Click(object sender, RoutedEventArgs e)
        {
            EditarUsuario(((MenuItem)sender).Tag as Usuario);
        }

        void MiGrupoEditar_Click(object sender, RoutedEventArgs e)
        {
            EditarGrupo(((MenuItem)sender).Tag as Grupo);
        }

        void MiGrupoExcluir_Click(object sender, RoutedEventArgs e)
        {
            ExcluirGrupo(((MenuItem)sender).Tag as Grupo);
        }


        #endregion

        #region Eventos
        /// <summary>
        /// The group is read again by the ID stored in Uid, so grupoSelecionado holds current data
        /// rather than the tree's cached entity.
        /// </summary>
        private void TviGruposUsuario_Selected(object sender, RoutedEventArgs e)
        {

            var grupoID = Convert.ToInt32(((TreeViewItem)sender).Uid);

            try
            {
                grupoSelecionado = App.LicencaHelper.GetGrupoDeUsuarios(grupoID);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                return;
            }
            CarregarUsuariosPorGrupo(grupoID);
            // Handling stops the Selected event from bubbling to enclosing group items, which
            // would load their own users over this group's users.
            e.Handled = true;
        }

        /// <summary>
        /// Shows the user form for the ID stored in Uid. The event keeps bubbling, and the users
        /// root ignores it because that root is not itself selected.
        /// </summary>
        private void TviUsuario_Selected(object sender, RoutedEventArgs e)
        {

            var usuarioID = Convert.ToInt32(((TreeViewItem)sender).Uid);

            try
            {
                CarregarUsuario(usuarioID);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }
        

        /// <summary>
        /// The Selected event from a child bubbles here too. The IsSelected check makes only the
        /// root's own selection load the cards.
        /// </summary>
        private void TviTodosGrupos_Selected(object sender, RoutedEventArgs e)
        {
            if (!((TreeViewItem)sender).IsSelected)
            {
                return;
            }
            CarregarTodosGrupos();
            // With no group selected, later refreshes after user edits show all users rather than
            // one group's users.
            grupoSelecionado = null;
        }

        private void TviTodosUsuarios_Selected(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same check as on the groups root, so selecting a user item does not replace the
                // user form with the grid of all users.
                if (!((TreeViewItem)sender).IsSelected)
                {
                    return;
                }
                CarregarTodosUsuarios();
                grupoSelecionado = null;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

         }

        /// <summary>
        /// Acts only when the selected tree item is a user. A group, a root or no selection does
        /// nothing.
        /// </summary>
        private void AbrirTelaUsuario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvGruposEUsuarios.SelectedItem == null)
                {
                    return;
                }

                var item = tvGruposEUsuarios.SelectedItem as TreeViewItem;

                if (!(item.Tag is Usuario))
                {
                    return;
                }

                EditarUsuario(item.Tag as Usuario);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Raised from a user row on a group card, which exposes its Usuario directly.
        /// </summary>
        private void Usuario_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                EditarUsuario(((UCCardGrupoItem)sender).Usuario);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Fills the details box for the row just selected. A cleared selection leaves the previous
        /// details in place.
        /// </summary>
        private void dtUsuarios_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (dtUsuarios.SelectedItem == null)
                {
                    return;
                }

                var usuarioSelecionado = dtUsuarios.SelectedItem as Usuario;

                MostrarDetalhesDoUsuario(usuarioSelecionado);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Administrador_de_Grupos_e_Usuarios"), MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        }

        private void dtUsuarios_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dtUsuarios.SelectedItem == null)
                {
                    return;
                }

                var usuarioSelecionado = dtUsuarios.SelectedItem as Usuario;

                EditarUsuario(usuarioSelecionado);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Administrador_de_Grupos_e_Usuarios"), MessageBoxBotao.OK,
                                  MessageBoxImagem.Erro);
            }
        }
        #endregion

        /// <summary>
        /// Order matters here. The tabs are filled before the ribbon that shows them is built, the
        /// tree is loaded next, and the user control gets the helper last.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {

            PreencherAbasERibbons();
            var ribbonAreaAbas = new UCRibbonAreaAbas(abas)
                                     {
                                         CorJanela = CorJanela,
                                         ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                                         ImagemBackground = Application.Current.Resources[Topo] as ImageSource
                                     };
            
            borderTopo.Child = ribbonAreaAbas;

            // The tree is built here, after the window exists, not in the constructor, which only
            // loads the lists.
            CarregarGruposEUsuariosDoBanco();

            ucUsuario.CarregarRegistros(App.LicencaHelper);
        }
    }

    
}
