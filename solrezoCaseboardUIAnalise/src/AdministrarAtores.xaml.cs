/*
 * Implements a WPF window for maintaining workflow teams (EquipeWorkFlow): a left tree (tvAtores)
 * lists the teams and a right panel (stkCampos) shows the selected team's fields, built in code.
 * Selecting a team rebuilds the field controls from that team. The apply action reads the controls
 * back into the same team object and then inserts or updates it through WorkFlowBO. Ribbon buttons
 * bound to three static routed commands add, remove or edit a team through dialogs. Members reach
 * a team's member tree by drag and drop of user or group tree items, by an external-member dialog,
 * and leave it with the Delete key. The caller's list is kept in ListaDeEquipes and changed in
 * place as teams are added or removed, and the grids grdCamposConfiguracao and grdSplash are
 * switched so that one of them is visible at a time.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.SfSkinManager;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AdministrarAtores : ChromelessWindow
    {
        /// <summary>
        /// Ribbon tabs handed to UCRibbonAreaAbas in the Loaded handler; PreencherAbasERibbons
        /// appends the single actions tab to it.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        /// <summary>
        /// Commands are bound before any ribbon button exists, so the buttons created in the Loaded
        /// handler already route to this window's handlers.
        /// </summary>
        public AdministrarAtores(List<_solrezo.Caseboard.Entities.EquipeWorkFlow> listaDeAtores)
        {
            InitializeComponent();
            CarregarEventosRoteados();
            TituloJanela = Lang.Label("Administrador_de_Equipes");
            IconeJanela = "WorkFlow";
            Topo = "Topo_WorkFlow";
            // The hex text is parsed by BrushConverter, and the same brush colours the window
            // background and is passed on to the ribbon area when the window loads.
            CorJanela = (SolidColorBrush)new BrushConverter().ConvertFrom("#30aba1");
            this.Background = CorJanela;
            // The reference to the caller's list is kept rather than a copy, so the Add and Remove
            // calls made later by this window change the caller's list object.
            ListaDeEquipes = listaDeAtores;
            PreencherGruposDeUsuarios();
        }

        #region Propriedades
        public string TituloJanela
        {
            get
            {
                return this.Title;
            }
            set
            {
                this.Title = value;
            }
        }

        public string IconeJanela { get; set; } //String em vez de ImageSource, pois o recurso não encontra a imagem se não for informado o caminho full.
        /// <summary>
        /// Resource key, like IconeJanela, looked up in Application.Current.Resources when the
        /// window loads to get the ribbon background image.
        /// </summary>
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// These commands are static, so they are shared by every instance of the window; the
        /// CommandBindings added per instance decide which window's handler runs.
        /// </summary>
        public static RoutedCommand btnAdicionarEquipe = new RoutedCommand();
        public static RoutedCommand btnRemoverEquipe = new RoutedCommand();
        public static RoutedCommand btnEditarEquipe = new RoutedCommand();
        /// <summary>
        /// Each read builds a new collection from the licence server helper, so changes made to one
        /// returned collection are not seen by the next read.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Grupo> GruposDoUsuario
        {
            get
            {
                RegistroServidorLicencaHelper np = new RegistroServidorLicencaHelper();

                System.Collections.ObjectModel.ObservableCollection<Grupo> _gruposDoUsuario = new System.Collections.ObjectModel.ObservableCollection<Grupo>(np.GetGruposDeUsuarios());
                foreach (Grupo grupo in _gruposDoUsuario)
                {
                    // Root groups come back with no parent id; they are given 0 so that every
                    // group in the collection has a numeric parent value.
                    if (!grupo.IDGrupoPai.HasValue)
                    {
                        grupo.IDGrupoPai = 0;
                    }
                }
                return _gruposDoUsuario;
            }
        }

        /// <summary>
        /// Essa variavel foi criada para que seja utilizada na tela, mas ao fechar ela deve ser perdida, não deve persistir no sistema
        /// </summary>
        public List<_solrezo.Caseboard.Entities.EquipeWorkFlow> ListaDeEquipes { get; set; }
        #endregion

        #region Metodos
        /// <summary>
        /// Builds one untitled tab with three buttons, each tied to one of the static commands
        /// whose execution was bound in CarregarEventosRoteados.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba abaAcoes = new Aba("", false, false, "");

            BotaoRibbonHelper.CriarBotao(abaAcoes, "Adicionar_Equipe_WorkFlow", Lang.Label("Equipes"), Lang.Label("Adicionar"), btnAdicionarEquipe);
            BotaoRibbonHelper.CriarBotao(abaAcoes, "Remover_Grupo_WorkFlow", Lang.Label("Equipes"), Lang.Label("Remover"), btnRemoverEquipe);
            BotaoRibbonHelper.CriarBotao(abaAcoes, "Editar_Equipe_WorkFLow", Lang.Label("Equipes"), Lang.Label("Editar"), btnEditarEquipe);

            abas.Add(abaAcoes);
        }

        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnAdicionarEquipe, btnAdicionarAtor_Executed));
            CommandBindings.Add(new CommandBinding(btnRemoverEquipe, btnRemoverAtor_Executed));
            CommandBindings.Add(new CommandBinding(btnEditarEquipe, btnEditarEquipe_Executed));
        }
        
        private void PreencherGruposDeUsuarios()
        {
        }

        /// <summary>
        /// Rebuilds the four field controls in stkCampos in a fixed order: name, description, type
        /// and members. AplicarValoresAtorWorkFlow and btnAplicar_Click find the controls by type
        /// and by Name, so that order and the names must stay in step with them. When
        /// aplicarValores is false the controls start empty and the combo has no selection.
        /// </summary>
        private void CriarCamposAtorWorkFlow(EquipeWorkFlow linhaAtor, bool aplicarValores)
        {
            // The combo's items come from this list, and AplicarValoresAtorWorkFlow maps index 0
            // to Interno and index 1 to Externo, so the order here must match that mapping.
            List<TipoAtor> listaDeAtores = new List<TipoAtor>() { TipoAtor.Interno, TipoAtor.Externo };
            #region Nome
            // The name "tbNome" is the key AplicarValoresAtorWorkFlow switches on, and as the
            // first TextBox added it is also the one btnAplicar_Click checks for an empty name.
            TextBox tbNome = new TextBox()
            {
                Height = 45,
                Margin = new Thickness(2, 0, 2, 10),
                Name = "tbNome",
                IsEnabled = false,
                Style = Application.Current.Resources["MDTextBox"] as Style,
                Text = aplicarValores ? linhaAtor.Nome : ""
            };
            MaterialDesignThemes.Wpf.HintAssist.SetHint(tbNome, CriarIndicadorDeObrigatorio(Lang.Label("Nome")));

            stkCampos.Children.Add(tbNome);
            #endregion

            #region Descricao
            TextBox tbDescricao = new TextBox()
            {
                Height = 70,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(2, 0, 2, 10),
                Name = "tbDescricao",
                IsEnabled = false,
                Style = Application.Current.Resources["MDTextBox"] as Style,
                Text = aplicarValores ? linhaAtor.Descricao : ""
            };
            MaterialDesignThemes.Wpf.HintAssist.SetHint(tbDescricao, Lang.Label("Descricao"));
            stkCampos.Children.Add(tbDescricao);
            #endregion

            #region Tipo
            // The enum's numeric value is used directly as the index, so the right item is shown
            // only when Interno and Externo have the values 0 and 1 in the list's order; if not
            // applying values, -1 leaves nothing selected, which btnAplicar_Click rejects.
            ComboBox cbTipo = new ComboBox()
            {
                Height = 45,
                Margin = new Thickness(2, 0, 2, 10),
                Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as Style,
                IsEnabled = false,
                ItemsSource = listaDeAtores,
                SelectedIndex = aplicarValores ? Convert.ToInt32(linhaAtor.Tipo) : -1
                
                
            };
            cbTipo.SelectionChanged += CbTipo_SelectionChanged;
            MaterialDesignThemes.Wpf.HintAssist.SetHint(cbTipo, Lang.Label("Tipo_de_Equipe"));
            stkCampos.Children.Add(cbTipo);
            #endregion

            #region Integrantes
            // The member TreeView is the GroupBox content; AplicarValoresAtorWorkFlow and
            // AdministrarAtores_Click reach it by casting GroupBox.Content, so it must stay the
            // direct content.
            GroupBox grbIntegrantes = new GroupBox()
            {
                Header = Lang.Label("Integrantes_Envolvidos"),
                Style = grdMaster.FindResource("MDGroupBox") as Style,
                Margin = new Thickness(2, 0, 2, 10),
                MinHeight = 100,
                Content = new TreeView
                {
                    AllowDrop = true,
                    BorderBrush = Brushes.Transparent,
                    IsEnabled = false,
                    BorderThickness = new Thickness(0),
                    Resources = recursosTreeView
                }
            };
            // A null or empty Integrantes list simply leaves the member tree empty.
            if (aplicarValores)
            {
                if (linhaAtor.Integrantes != null && linhaAtor.Integrantes.Count > 0)
                {
                    foreach (Integrante integrante in linhaAtor.Integrantes)
                    {
                        // Caseboard users get the yellow icon and all other member types the blue
                        // one, matching the icons used when users are dropped or external members
                        // are added.
                        string img = integrante.Tipo == TipoIntegrante.UsuarioCaseboard ? "Usuarios_Amarelo" : "Usuarios_Azul";

                        TreeViewItem tviSubItem = new TreeViewItem();
                        tviSubItem.Header = new UCTreeViewItem(integrante.Nome, img);
                        tviSubItem.Tag = integrante;
                        tviSubItem.KeyUp += TviIntegrante_KeyUp;
                        tviSubItem.MouseDoubleClick += TviItem_MouseDoubleClick;
                        ((TreeView)grbIntegrantes.Content).Items.Add(tviSubItem);
                    }
                }
            }
            ((TreeView)grbIntegrantes.Content).Drop += Integrantes_Drop;
            // Drop is wired whether or not values were applied, so members can be dragged into an
            // empty tree as well.
            stkCampos.Children.Add(grbIntegrantes);
            #endregion
        }
        /// <summary>
        /// Builds the hint content for a required field: the label text followed by the
        /// "Obrigatorio" image at 13 by 13 with an 8-unit left gap.
        /// </summary>
        private StackPanel CriarIndicadorDeObrigatorio(string label)
        {
            StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal };

            //Coloca o titulo do campo no painel
            TextBlock tb = new TextBlock() { Text = label };
            panel.Children.Add(tb);

            //Coloca a imagem de obrigatorio ao lado
            Image imagem = new Image();
            imagem.Source = Application.Current.Resources["Obrigatorio"] as ImageSource;
            imagem.Width = 13;
            imagem.Height = 13;
            imagem.Margin = new Thickness(8, 0, 0, 0);

            panel.Children.Add(imagem);

            return panel;
        }

        /// <summary>
        /// Copies the current contents of the field controls into the given team and returns that
        /// same instance, so when it is a tree item's Tag the object held by the tree and by
        /// ListaDeEquipes changes in place.
        /// </summary>
        private EquipeWorkFlow AplicarValoresAtorWorkFlow(EquipeWorkFlow linhaAtor)
        {
            List<Integrante> _integrantes = new List<Integrante>();

            // Each control is recognised by its type; only the two TextBoxes are told apart by
            // Name, so a third TextBox with another name would be ignored.
            foreach (UIElement campo in stkCampos.Children.OfType<UIElement>())
            {
                if (campo is TextBox)
                {
                    TextBox tb = campo as TextBox;

                    switch (tb.Name)
                    {
                        case "tbNome":
                            {
                                linhaAtor.Nome = tb.Text;
                                break;
                            }
                        case "tbDescricao":
                            {
                                linhaAtor.Descricao = tb.Text;
                                break;
                            }
                    }
                }
                else if (campo is ComboBox)
                {
                    ComboBox cb = campo as ComboBox;

                    // Any index other than 0 or 1, such as -1 for no selection, leaves the team's
                    // Tipo unchanged.
                    switch (cb.SelectedIndex)
                    {
                        case 0:
                            {
                                linhaAtor.Tipo = TipoAtor.Interno;
                                break;
                            }

                        case 1:
                            {
                                linhaAtor.Tipo = TipoAtor.Externo;
                                break;
                            }
                    }
                }
                else if (campo is GroupBox)
                {
                    // Each item's Tag must be an Integrante; items added by drop, by the
                    // external-member dialog or from the saved team all carry one.
                    TreeView tvUsuariosGrupo = (campo as GroupBox).Content as TreeView;

                    if (tvUsuariosGrupo.Items.Count > 0)
                    {
                        // Members are deduplicated by Nome, and the first one with a given name
                        // wins.
                        foreach (TreeViewItem item in tvUsuariosGrupo.Items)
                        {
                            Integrante integrante = item.Tag as Integrante;

                            if (_integrantes.Where(item => item.Nome == integrante.Nome).Count() == 0)
                            {
                                _integrantes.Add(integrante);
                            }

                        }
                    }

                    // Assigned even when the tree has no items, so removing every member empties
                    // the team.
                    linhaAtor.Integrantes = _integrantes;
                }
            }

            return linhaAtor;
        }

        /// <summary>
        /// Always builds the fields filled from the given team.
        /// </summary>
        private void InserirCamposConfiguracao(_solrezo.Caseboard.Entities.EquipeWorkFlow atorSelecionado)
        {
            bool aplicarvValores = true;
            CriarCamposAtorWorkFlow(atorSelecionado, aplicarvValores);
        }

        /// <summary>
        /// Fills tvAtores once, sorted by Nome, with each item's Tag holding the team instance
        /// itself so the selection, edit and apply handlers can read and change it.
        /// </summary>
        private void CarregarListaDeAtores()
        {
            if (ListaDeEquipes.Count > 0)
            {

                foreach (EquipeWorkFlow ator in ListaDeEquipes.OrderBy(item => item.Nome))
                {
                    TreeViewItem tviGrupo = new TreeViewItem();
                    tviGrupo.Header = new UCTreeViewItem(ator.Nome, "Equipe_WorkFlow");
                    tviGrupo.Tag = ator;
                    tvAtores.Items.Add(tviGrupo);
                }
            }
        }

        #endregion

        #region Eventos
        /// <summary>
        /// Builds the ribbon only after the window has loaded, attaching it to borderTopo, and then
        /// fills the team tree; any failure is reported as a message box rather than closing the
        /// window.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();
                UCRibbonAreaAbas ribbonArea = new UCRibbonAreaAbas(abas);

                ribbonArea.CorJanela = CorJanela;
                ribbonArea.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
                ribbonArea.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;

                borderTopo.Child = ribbonArea;
                // An empty ListaDeEquipes leaves the tree empty and the splash grid in place.
                CarregarListaDeAtores();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Starts a move drag while the left button is held, with the TreeViewItem itself as the
        /// drag data, which is the type Integrantes_Drop checks for.
        /// </summary>
        private void TviGrupo_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    TreeViewItem _sender = sender as TreeViewItem;

                    if (e.Source is UCTreeViewItem)
                    {
                        // When the mouse is over the custom header control, the drag source is
                        // moved up to the TreeViewItem holding it so the dragged data is always a
                        // TreeViewItem.
                        _sender = (e.Source as UCTreeViewItem).Parent as TreeViewItem;
                    }

                    DragDrop.DoDragDrop(_sender, _sender, DragDropEffects.Move);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the team dialog modally; nothing changes unless it reports Continuar. The returned
        /// team is shown and listed only when no listed team has the same IdBanco, and is then
        /// saved.
        /// </summary>
        private void btnAdicionarAtor_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EditarEquipe _editarEquipe = new EditarEquipe();
                _editarEquipe.Owner = this;
                _editarEquipe.ShowDialog();

                if (_editarEquipe.Continuar)
                {
                    EquipeWorkFlow ator = _editarEquipe.EquipeWorkFlow;

                    // A team already present with that IdBanco is not added a second time to the
                    // tree or the list.
                    if (ListaDeEquipes.Where(item => item.IdBanco == ator.IdBanco).Count() == 0)
                    {
                        TreeViewItem tviGrupo = new TreeViewItem();
                        tviGrupo.Header = new UCTreeViewItem(ator.Nome, "Equipe_WorkFlow");
                        tviGrupo.Tag = ator;
                        tvAtores.Items.Add(tviGrupo);

                        ListaDeEquipes.Add(ator);
                    }
                   
                    
                    // IdBanco 0 marks a team not yet in the database, so it is inserted; any other
                    // id means the row exists and is updated. For example a fresh team with
                    // IdBanco 0 goes to InserirAtorWorkFlow.
                    if (ator.IdBanco == 0)
                    {
                        WorkFlowBO.InserirAtorWorkFlow(ator, App.ConfiguracaoCaseboard.Conexao);
                    }
                    else
                    {
                        WorkFlowBO.AlterarAtorWorkFlow(ator, App.ConfiguracaoCaseboard.Conexao);
                    }

                    //Desativa qualquer seleção em tvAtores
                    if (tvAtores.Items.Count > 0)
                    {
                        if (tvAtores.SelectedItem != null)
                            (tvAtores.SelectedItem as TreeViewItem).IsSelected = false;
                    }


                    // The editing panel is hidden and the splash grid shown again, which is the
                    // same end state used after remove, edit, cancel and apply.
                    grdCamposConfiguracao.Visibility = Visibility.Hidden;
                    grdSplash.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Requires a selected team and a Yes to the confirmation before touching anything; then
        /// the item leaves the tree, the list and the database, in that order.
        /// </summary>
        private void btnRemoverAtor_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvAtores.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_equipe_para_continuar"), Lang.Label("Administrador_de_Equipes"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (CbMessageBox.Show(Lang.Message("Esta_acao_nao_e_reversivel_e_sera_aplicada_ao_banco_de_dados_Deseja_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    TreeViewItem tviItemSelecionado = tvAtores.SelectedItem as TreeViewItem;
                    EquipeWorkFlow ator = tviItemSelecionado.Tag as EquipeWorkFlow;

                    //Remove da visão do usuario
                    tvAtores.Items.Remove(tviItemSelecionado);
                    // The list entry is found by Nome rather than by reference, so when two teams
                    // share a name the first one with that name is removed.
                    ListaDeEquipes.Remove(ListaDeEquipes.Find(x => x.Nome == ator.Nome));

                    //Remove no BD
                    WorkFlowBO.ExcluirAtorWorkFlow(ator, App.ConfiguracaoCaseboard.Conexao);
                    // The fields belonged to the deleted team, so they are cleared before the
                    // splash grid is shown.
                    stkCampos.Children.Clear();
                    grdCamposConfiguracao.Visibility = Visibility.Hidden;
                    grdSplash.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Edits the selected team through the dialog; on Continuar the tree item gets a new header
        /// and the returned team as its Tag before the update is sent to the database.
        /// </summary>
        private void btnEditarEquipe_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvAtores.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_equipe_para_continuar"));
                    return;
                }

                // The selected item's Tag is passed to the dialog, which returns the team to use
                // through its EquipeWorkFlow property.
                EditarEquipe _editarEquipe = new EditarEquipe((tvAtores.SelectedItem as TreeViewItem).Tag as EquipeWorkFlow);
                _editarEquipe.Owner = this;
                _editarEquipe.ShowDialog();

                if (_editarEquipe.Continuar)
                {
                    EquipeWorkFlow ator = _editarEquipe.EquipeWorkFlow;
                    (tvAtores.SelectedItem as TreeViewItem).Header = new UCTreeViewItem(ator.Nome, "Usuarios_Azul");
                    (tvAtores.SelectedItem as TreeViewItem).Tag = ator;
                    // Always an update, since a team selected in the tree is treated as already
                    // stored.
                    WorkFlowBO.AlterarAtorWorkFlow(ator, App.ConfiguracaoCaseboard.Conexao);

                    //Desativa qualquer seleção em tvAtores
                    if (tvAtores.Items.Count > 0)
                    {
                        if (tvAtores.SelectedItem != null)
                            (tvAtores.SelectedItem as TreeViewItem).IsSelected = false;
                    }


                    grdCamposConfiguracao.Visibility = Visibility.Hidden;
                    grdSplash.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void CbTipo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Delete removes the member item from its parent TreeView; the change only reaches the
        /// team when apply reads the tree back.
        /// </summary>
        private void TviIntegrante_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Delete)
                {
                    (((TreeViewItem)sender).Parent as TreeView).Items.Remove((TreeViewItem)sender);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Accepts only dragged TreeViewItems. A group item adds one member per child user,
        /// skipping names already present; any other item is read as a single user. Members are
        /// matched by their displayed text.
        /// </summary>
        private void Integrantes_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(typeof(TreeViewItem)))
                {
                    TreeView sender_tview = sender as TreeView;
                    TreeViewItem _item = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;

                    // The dragged item is treated as a group when its Tag text is "Grupo"; its
                    // children must then carry Usuario tags.
                    if (_item.Tag.ToString().Equals("Grupo"))
                    {
                        foreach (TreeViewItem tviSubItem in _item.Items)
                        {
                            string nome = ((UCTreeViewItem)tviSubItem.Header).tbTexto.Text;

                            TreeViewItem tviIntegrante = new TreeViewItem();
                            tviIntegrante.Header = new UCTreeViewItem(nome, "Usuarios_Amarelo");
                            tviIntegrante.Tag = new Integrante()
                            {
                                Nome = nome,
                                UsuarioId = ((Usuario)tviSubItem.Tag).UsuarioID,
                                Email = ((Usuario)tviSubItem.Tag).Email,
                                Telefone = ((Usuario)tviSubItem.Tag).Telefone,
                                Descricao = ((Usuario)tviSubItem.Tag).Descricao,
                                Tipo = TipoIntegrante.UsuarioCaseboard
                            };

                            // A name already shown in the tree is skipped with continue, so the
                            // remaining users of the group are still added.
                            if (sender_tview.Items.OfType<TreeViewItem>().Where(item => ((UCTreeViewItem)item.Header).tbTexto.Text == nome).Count() > 0)
                            {
                                continue;

                            }
                            else
                            {
                                tviIntegrante.KeyUp += TviIntegrante_KeyUp;
                                tviIntegrante.MouseDoubleClick += TviItem_MouseDoubleClick;
                                sender_tview.Items.Add(tviIntegrante);
                            }
                        }
                    }
                    else
                    {
                        // A single dropped item must carry a Usuario in its Tag; its header text
                        // becomes the member's Nome.
                        Usuario usuario = _item.Tag as Usuario;

                        TreeViewItem tviItem = new TreeViewItem();
                        tviItem.Header = new UCTreeViewItem(((UCTreeViewItem)_item.Header).tbTexto.Text, "Usuarios_Amarelo");
                        tviItem.Tag = new Integrante()
                        {
                            Nome = ((UCTreeViewItem)_item.Header).tbTexto.Text,
                            Email = usuario.Email,
                            Telefone = usuario.Telefone,
                            Descricao = usuario.Descricao,
                            UsuarioId = ((Usuario)_item.Tag).UsuarioID,
                            Tipo = TipoIntegrante.UsuarioCaseboard
                        };

                        //Se o item ja existe na coleção, não adiciona
                        if (sender_tview.Items.OfType<TreeViewItem>().Where(item => ((UCTreeViewItem)item.Header).tbTexto.Text == ((UCTreeViewItem)tviItem.Header).tbTexto.Text).Count() > 0)
                        {
                            // Here the whole drop ends, since only one user was dropped.
                            return;
                        }

                        tviItem.KeyUp += TviIntegrante_KeyUp;
                        tviItem.MouseDoubleClick += TviItem_MouseDoubleClick;
                        sender_tview.Items.Add(tviItem);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens the external-member dialog on the clicked member; on Continuar only the item's Tag
        /// is replaced, which is what AplicarValoresAtorWorkFlow reads when saving.
        /// </summary>
        private void TviItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                AdicionarIntegranteExterno tviNovoIntegrante = new AdicionarIntegranteExterno((sender as TreeViewItem).Tag as Integrante);
                tviNovoIntegrante.Owner = this;
                tviNovoIntegrante.ShowDialog();

                if (tviNovoIntegrante.Continuar)
                {
                    Integrante novoIntegrante = tviNovoIntegrante.NovoIntegrante;
                    (sender as TreeViewItem).Tag = novoIntegrante;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Drops the fields without saving; any changes made in the controls are lost, since the
        /// team object is only written by apply.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                stkCampos.Children.Clear();

                //Desativa qualquer seleção em tvAtores
                if (tvAtores.Items.Count > 0)
                {
                    if (tvAtores.SelectedItem != null)
                        (tvAtores.SelectedItem as TreeViewItem).IsSelected = false;
                }

                grdCamposConfiguracao.Visibility = Visibility.Hidden;
                grdSplash.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Validates the name and the type, writes the fields into the selected team, or into a new
        /// one if nothing is selected, and saves it using the same IdBanco rule as the add command.
        /// </summary>
        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The first TextBox is tbNome because CriarCamposAtorWorkFlow adds it first; if no
                // fields are shown FirstOrDefault returns null and the catch block reports the
                // exception.
                if (string.IsNullOrEmpty(stkCampos.Children.OfType<TextBox>().FirstOrDefault().Text))
                {
                    CbMessageBox.Show(Lang.Message("O_campo_nome_da_equipe_deve_ser_preenchido_antes_de_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    stkCampos.Children.OfType<TextBox>().FirstOrDefault().Focus();
                    return;
                }
                if (stkCampos.Children.OfType<ComboBox>().FirstOrDefault().SelectedIndex == -1)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_o_tipo_de_equipe_para_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    stkCampos.Children.OfType<ComboBox>().FirstOrDefault().Focus();
                    return;
                }

                EquipeWorkFlow ator;

                // With nothing selected a new team is created, which starts with the default
                // IdBanco and so goes through the insert branch below.
                if (tvAtores.SelectedItem == null)
                {
                    ator = new EquipeWorkFlow();

                }
                else
                {
                    ator = (tvAtores.SelectedItem as TreeViewItem).Tag as EquipeWorkFlow;
                }


                // The return value is not needed because the same instance is changed in place.
                AplicarValoresAtorWorkFlow(ator);

                // Adding happens only when no listed team shares the IdBanco, so saving an already
                // listed team does not add a second copy.
                if (ListaDeEquipes.Where(item => item.IdBanco == ator.IdBanco).Count() == 0)
                {
                    tvAtores.Items.Add(new TreeViewItem() { Header = new UCTreeViewItem(ator.Nome, "Usuarios_Azul"), Tag = ator });
                    ListaDeEquipes.Add(ator);
                }
                

                if (ator.IdBanco == 0)
                {
                    WorkFlowBO.InserirAtorWorkFlow(ator, App.ConfiguracaoCaseboard.Conexao);
                }
                else
                {
                    WorkFlowBO.AlterarAtorWorkFlow(ator, App.ConfiguracaoCaseboard.Conexao);
                }

                //Desativa qualquer seleção em tvAtores
                if (tvAtores.Items.Count > 0)
                {
                    if (tvAtores.SelectedItem != null)
                        (tvAtores.SelectedItem as TreeViewItem).IsSelected = false;
                }

                grdCamposConfiguracao.Visibility = Visibility.Hidden;
                grdSplash.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void tvAtores_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                //Se não há nada do componente, retorna
                if (tvAtores.Items.Count == 0)
                {
                    return;
                }
                // Setting IsSelected to false elsewhere raises this event with no selection, and
                // this return keeps the splash grid shown in that case.
                if (tvAtores.SelectedItem == null)
                {
                    return;
                }


                stkCampos.Children.Clear();
                //Caso contrario, prossegue com o carregamento da equipe selecionada
                _solrezo.Caseboard.Entities.EquipeWorkFlow atorSelecionado = (tvAtores.SelectedItem as TreeViewItem).Tag as _solrezo.Caseboard.Entities.EquipeWorkFlow;
                InserirCamposConfiguracao(atorSelecionado);
                grdCamposConfiguracao.Visibility = Visibility.Visible;
                grdSplash.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds an external member from the dialog to the member tree of the team being shown; it
        /// requires the fields to exist, since it looks up the first GroupBox in stkCampos.
        /// </summary>
        private void AdministrarAtores_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                AdicionarIntegranteExterno novoIntegrante = new AdicionarIntegranteExterno();
                novoIntegrante.Owner = this;
                novoIntegrante.ShowDialog();

                if (novoIntegrante.Continuar)
                {
                    Integrante integrante = novoIntegrante.NovoIntegrante;
                    // If no fields are shown there is no GroupBox, FirstOrDefault yields null and
                    // the catch block reports the exception.
                    ItemCollection _itensIntegrantes = ((TreeView)stkCampos.Children.OfType<GroupBox>().FirstOrDefault().Content).Items;
                    _itensIntegrantes.Add(new TreeViewItem() { Header = new UCTreeViewItem(integrante.Nome, "Usuarios_Azul"), Tag = integrante });
                }



            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        #endregion


    }
}
