/*
 * Lets the user map a link's attributes and join keys onto columns of integrated-base tables, and
 * writes the choices back into the BindProxyItem objects it receives. The constructor stores the
 * inputs and resolves the link model. The Loaded handler then builds rows of combo boxes whose
 * options are "Tabela.Coluna" strings taken from TabelaseViews. UsarTabela selects one of two
 * layouts: a link table joined to entity A and to entity B, with primary keys and auxiliary
 * tables, or a direct A-to-B key mapping. Confirm calls GravarBinds, which rebuilds Bind's
 * attributes, keys and connections from the combos, and closes the window only when that returns
 * true.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class LigacaoEditarBasesIntegradas : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Column catalogue behind every combo in the window. Options are built by filtering it on
        /// NomeTabela and joining NomeTabela and NomeColuna with a dot, so table "Pedido" with
        /// column "Id" becomes "Pedido.Id". GravarBinds also uses it to look up TipoColuna for each
        /// chosen field.
        /// </summary>
        public List<BasesIntegradasDadosTabelasView> TabelaseViews { get; set; }
        /// <summary>
        /// Its Ligacao.LigacaoModelo may be replaced by the generic model in the constructor when
        /// that model's name is empty.
        /// </summary>
        public LigacaoVisual LigacaoVisual { get; set; }
        /// <summary>
        /// Resolved model. Its Nome decides in the Loaded handler whether model-specific attribute
        /// combos are built, and its visible Atributos give one combo each.
        /// </summary>
        public LigacaoModelo LigacaoModelo { get; set; }
        /// <summary>
        /// Binding of the link itself and the object every edit writes to. GravarBinds replaces its
        /// attributes, primary keys and connections, and the auxiliary-table tree changes its
        /// BindTabelasAuxiliares directly.
        /// </summary>
        public BindProxyItem Bind { get; set; }
        /// <summary>
        /// True selects the link-table layout (primary keys, auxiliary tables, A-to-link and
        /// link-to-B keys). False selects the direct A-to-B layout. It is read both when the panels
        /// are built and when they are saved, so both steps read the same layout only while it
        /// stays unchanged.
        /// </summary>
        public bool UsarTabela { get; set; }

        /// <summary>
        /// Binding of entity A. Its TabelaProxy and auxiliary tables supply the entity-side
        /// options, its ID tags the stored connections, and its ObjetoBoard is cast to Entidade for
        /// the icon and display name.
        /// </summary>
        public BindProxyItem BindEntidadeA { get; set; }
        /// <summary>
        /// Same role as BindEntidadeA, for entity B.
        /// </summary>
        public BindProxyItem BindEntidadeB { get; set; }


        /// <summary>
        /// No controls are filled here. ChromelessWindow_Loaded builds them from the properties
        /// assigned below, so these values are what the whole window works on.
        /// </summary>
        public LigacaoEditarBasesIntegradas(LigacaoVisual _ligacaoVisual, BindProxyItem _bind, List<BasesIntegradasDadosTabelasView> _tabelaseViews, bool _usarTabela, BindProxyItem _bindEntidadeA, BindProxyItem _bindEntidadeB)
        {
            InitializeComponent();
            Bind = _bind;
            LigacaoVisual = _ligacaoVisual;
            TabelaseViews = _tabelaseViews;
            BindEntidadeA = _bindEntidadeA;
            BindEntidadeB = _bindEntidadeB;
            UsarTabela = _usarTabela;

            // An unnamed model is replaced on the Ligacao itself by the generic one, so the next
            // line always has a name to compare.
            if (string.IsNullOrEmpty(LigacaoVisual.Ligacao.LigacaoModelo.Nome))
                LigacaoVisual.Ligacao.LigacaoModelo = App.Modelo.LigacaoGenerica;
            // Any name other than "lGenerica" is looked up in App.Modelo through
            // ModeloHelper.GetLigacao, while "lGenerica" maps straight to
            // App.Modelo.LigacaoGenerica. The Loaded handler compares the same literal again.
            LigacaoModelo = LigacaoVisual.Ligacao.LigacaoModelo.Nome != "lGenerica" ? ModeloHelper.GetLigacao(App.Modelo, LigacaoVisual.Ligacao.LigacaoModelo.Nome) : App.Modelo.LigacaoGenerica;

        }

        /// <summary>
        /// Closes with DialogResult false. Removals and edits made through the auxiliary-table tree
        /// have already changed Bind, and nothing here restores them.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// The window stays open when GravarBinds returns false (a blank primary-key row) or
        /// throws, and a thrown exception's message is shown. By the time GravarBinds returns false
        /// it has already rewritten Bind.BindAtributos.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GravarBinds() == false) return;
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Appends one empty row to the direct A-to-B panel. The left combo lists entity A's main
        /// and auxiliary columns and the right combo lists entity B's, each with a blank first
        /// option. This is the left/right order GravarBinds reads for the direct connection.
        /// </summary>
        private void btnAdicionarRelacaoAB_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //preenche o combobox da entidade a
                List<string> cbCamposA = TabelaseViews.Where(x => x.NomeTabela == BindEntidadeA.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

                //caso haja tabelas auxiliares, é preciso inclui-las nas opções da entidade A
                if (BindEntidadeA.BindTabelasAuxiliares != null)
                {
                    foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in BindEntidadeA.BindTabelasAuxiliares)
                    {
                        cbCamposA.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                    }
                }

                // The blank option at index 0 lets the user clear a choice. GravarBinds skips any
                // row where either side is blank.
                cbCamposA.Insert(0, "");

                //preenche o combobox da entidade B
                List<string> cbCamposB = TabelaseViews.Where(x => x.NomeTabela == BindEntidadeB.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

                //caso haja tabelas auxiliares, é preciso inclui-las nas opções da entidade B
                if (BindEntidadeB.BindTabelasAuxiliares != null)
                {
                    foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in BindEntidadeB.BindTabelasAuxiliares)
                    {
                        cbCamposB.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                    }
                }

                cbCamposB.Insert(0, "");

                AdicionarCampoRelacao(cbCamposA, cbCamposB, spEntidadeAxEntidadeB);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Shows only the action panel that belongs to the selected tab, by comparing the header
        /// text with the localized labels. A header whose text differs from its Lang.Label value
        /// leaves every panel collapsed. The Especificos tab shows the legend panel instead of an
        /// add button.
        /// </summary>
        private void tbEditar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedItem is cast to TabItemExt. The six checks are independent, so with
                // distinct labels at most one panel ends up visible.
                if (((Syncfusion.Windows.Tools.Controls.TabItemExt)tbEditar.SelectedItem).Header.ToString() == Lang.Label("Especificos"))
                    stkLegenda.Visibility = Visibility.Visible;
                else
                    stkLegenda.Visibility = Visibility.Collapsed;

                if (((Syncfusion.Windows.Tools.Controls.TabItemExt)tbEditar.SelectedItem).Header.ToString() == Lang.Label("EntidadeA_x_EntidadeB"))
                    stkAdicionarRelacaoAB.Visibility = Visibility.Visible;
                else
                    stkAdicionarRelacaoAB.Visibility = Visibility.Collapsed;

                if (((Syncfusion.Windows.Tools.Controls.TabItemExt)tbEditar.SelectedItem).Header.ToString() == Lang.Label("EntidadeA_x_Ligacao"))
                    stkAdicionarAT.Visibility = Visibility.Visible;
                else
                    stkAdicionarAT.Visibility = Visibility.Collapsed;

                if (((Syncfusion.Windows.Tools.Controls.TabItemExt)tbEditar.SelectedItem).Header.ToString() == Lang.Label("Ligacao_x_EntidadeB"))
                    stkAdicionarBT.Visibility = Visibility.Visible;
                else
                    stkAdicionarBT.Visibility = Visibility.Collapsed;

                if (((Syncfusion.Windows.Tools.Controls.TabItemExt)tbEditar.SelectedItem).Header.ToString() == Lang.Label("Dominios"))
                    stkAdicionarTabelaAcessoria.Visibility = Visibility.Visible;
                else
                    stkAdicionarTabelaAcessoria.Visibility = Visibility.Collapsed;

                if (((Syncfusion.Windows.Tools.Controls.TabItemExt)tbEditar.SelectedItem).Header.ToString() == Lang.Label("Chave_Primaria"))
                    stkAdicionarChavePrimaria.Visibility = Visibility.Visible;
                else
                    stkAdicionarChavePrimaria.Visibility = Visibility.Collapsed;


            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Appends an empty row to the entity A tab. The left combo holds entity A fields and the
        /// right combo holds the fields of the link table (Bind.TabelaProxy) and its auxiliary
        /// tables. GravarBinds reads spEntidadeA in this order: first combo as the entity side,
        /// second as the link side.
        /// </summary>
        private void btnAdicionarRelacaoAT_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //preenche o combobox da entidade a
                List<string> cbCamposA = TabelaseViews.Where(x => x.NomeTabela == BindEntidadeA.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

                //caso haja tabelas auxiliares, é preciso inclui-las nas opções da entidade A
                if (BindEntidadeA.BindTabelasAuxiliares != null)
                {
                    foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in BindEntidadeA.BindTabelasAuxiliares)
                    {
                        cbCamposA.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                    }
                }

                cbCamposA.Insert(0, "");

                //preenche o combobox da ligação
                List<string> cbCamposB = TabelaseViews.Where(x => x.NomeTabela == Bind.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

                //caso haja tabelas auxiliares, é preciso inclui-las nas opções da ligação
                if (Bind.BindTabelasAuxiliares != null)
                {
                    foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in Bind.BindTabelasAuxiliares)
                    {
                        cbCamposB.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                    }
                }

                cbCamposB.Insert(0, "");

                AdicionarCampoRelacao(cbCamposA, cbCamposB, spEntidadeA);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Appends an empty row to the entity B tab, with the columns swapped relative to the
        /// entity A tab: link fields on the left, entity B fields on the right. The variable names
        /// follow position, so cbCamposA here holds the link fields. GravarBinds reads spEntidadeB
        /// with the first combo as the link side.
        /// </summary>
        private void btnAdicionarRelacaoBT_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //preenche o combobox da entidade B
                List<string> cbCamposB = TabelaseViews.Where(x => x.NomeTabela == BindEntidadeB.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

                //caso haja tabelas auxiliares, é preciso inclui-las nas opções da entidade B
                if (BindEntidadeB.BindTabelasAuxiliares != null)
                {
                    foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in BindEntidadeB.BindTabelasAuxiliares)
                    {
                        cbCamposB.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                    }
                }

                cbCamposB.Insert(0, "");

                //preenche o combobox da ligação
                List<string> cbCamposA = TabelaseViews.Where(x => x.NomeTabela == Bind.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

                //caso haja tabelas auxiliares, é preciso inclui-las nas opções da ligação
                if (Bind.BindTabelasAuxiliares != null)
                {
                    foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in Bind.BindTabelasAuxiliares)
                    {
                        cbCamposA.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                    }
                }

                cbCamposA.Insert(0, "");
                // Link list goes to the left position and entity B list to the right.
                AdicionarCampoRelacao(cbCamposA, cbCamposB, spEntidadeB);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Opens the auxiliary-table dialog for a new relation, passing null where MiEditar passes
        /// the table being edited. After an OK result, the tree, the attribute combos and the
        /// link-side combos of the relation rows are rebuilt from Bind, so the new auxiliary
        /// columns become selectable.
        /// </summary>
        private void btnAdicionarTabelaAcessoria_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //abre a tela pra preenchimento da relação entre as tabelas
                RelacionamentosTabelas relacionamentosTabelas = new RelacionamentosTabelas(Bind, TabelaseViews, null)
                {
                    Owner = this
                };

                relacionamentosTabelas.ShowDialog();

                // Only a true result triggers the refresh. Closing the dialog any other way
                // changes nothing on screen.
                if (relacionamentosTabelas.DialogResult == true)
                {
                    CarregaTabelasAuxiliares();

                    // Points every attribute combo at one shared list that now includes the
                    // auxiliary tables.
                    CorrigirItemSourceDosCampos();

                    // Only the link-side combo of each relation row gets the new list. The
                    // entity-side combos keep their lists.
                    AtualizarComboBoxCamposLigacaoRelacao();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Adds a blank key row. GravarBinds refuses to save while any key row is left blank.
        /// </summary>
        private void btnAdicionarChavePrimaria_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarCampoChavePrimaria();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Removes the clicked key's row (the button's parent StackPanel) and adds a blank one when
        /// none remain. Because GravarBinds rejects blank key rows, table mode always shows at
        /// least one key row, and the user must fill it before saving.
        /// </summary>
        private void BtnRemoverChavePrimaria_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                spChavesPrimarias.Children.Remove((((Button)sender).Parent) as StackPanel);

                //inclui um campo para preencher, caso todos os campos tenham sido removidos
                if (spChavesPrimarias.Children.Count == 0)
                    AdicionarCampoChavePrimaria();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// The node is selected on right-click because MiEditar_Click and MiExcluir_Click act on
        /// tvTabelasAcessorias.SelectedItem, not on the node that raised the menu. A new
        /// ContextMenu with Editar and Excluir is built on every click.
        /// </summary>
        private void TviTabela_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ((TreeViewItem)sender).IsSelected = true;

                ContextMenu contextMenu = new ContextMenu()
                {
                    Style = Application.Current.Resources["MaterialDesignMenu"] as Style
                };

                MenuItem miEditar = new MenuItem()
                {
                    Header = Lang.Label("Editar"),
                    FontSize = 12,
                    Style = Application.Current.Resources["MaterialDesignMenuItem"] as Style,
                    Height = 20
                };
                miEditar.Click += MiEditar_Click;
                contextMenu.Items.Add(miEditar);

                MenuItem miExcluir = new MenuItem()
                {
                    Header = Lang.Label("Excluir"),
                    FontSize = 12,
                    Style = Application.Current.Resources["MaterialDesignMenuItem"] as Style,
                    Height = 20
                };

                miExcluir.Click += MiExcluir_Click;
                contextMenu.Items.Add(miExcluir);

                // The menu is opened directly instead of being assigned to the node, so it exists
                // only for this click.
                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Removes the relation row that owns the clicked button from its panel (A×B, entity A or
        /// entity B). Before removal it keeps the row's two option lists: the first ComboBox's
        /// ItemsSource as the left list and the second as the right. If the panel becomes empty,
        /// the replacement blank row gets the same options in the same order.
        /// </summary>
        private void BtnRemoverRelacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StackPanel stackPanelDestino = ((Button)sender).Parent as StackPanel;
                List<string> cbCamposA = new List<string>();
                List<string> cbCamposB = new List<string>();

                // ordem counts combos in visual order. A value of 1 is the left column, and any
                // later value is the right.
                int ordem = 1;
                foreach (ComboBox cb in stackPanelDestino.Children.OfType<ComboBox>())
                {
                    if (ordem == 1)
                        cbCamposA = cb.ItemsSource as List<string>;
                    else
                        cbCamposB = cb.ItemsSource as List<string>;

                    ordem++;
                }

                // spPai is the panel the row sits in. It is read through the row before the row is
                // detached, because a removed row no longer leads back to it.
                var spPai = stackPanelDestino.Parent as StackPanel;
                spPai.Children.Remove((StackPanel)((Button)sender).Parent);

                //inclui um campo para preencher, caso todos os campos tenham sido removidos
                if (spPai.Children.Count == 0)
                    AdicionarCampoRelacao(cbCamposA, cbCamposB, spPai);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Edits the auxiliary table attached to the selected tree node. On OK, the whole
        /// BindTabelasAuxiliares list is replaced by the dialog's, and the node is updated in
        /// place, which keeps its right-click handler. Attribute and relation combo lists are not
        /// refreshed here.
        /// </summary>
        private void MiEditar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BindProxyTabelaAuxiliar bindTabelasAuxiliares = ((TreeViewItem)tvTabelasAcessorias.SelectedItem).Tag as BindProxyTabelaAuxiliar;

                RelacionamentosTabelas relacionamentos = new RelacionamentosTabelas(Bind, TabelaseViews, bindTabelasAuxiliares);
                if (relacionamentos.ShowDialog() != true)
                    return;

                Bind.BindTabelasAuxiliares = relacionamentos.Bind.BindTabelasAuxiliares;

                // The edited entry is read from the new list by its IdTabelaParaSQL instead of
                // reusing the Tag object. If no entry has that ID, the result is null, the header
                // line below throws, and the catch shows the message.
                bindTabelasAuxiliares = Bind.BindTabelasAuxiliares.FirstOrDefault(x => x.IdTabelaParaSQL == bindTabelasAuxiliares.IdTabelaParaSQL);

                TreeViewItem tviTabela = (TreeViewItem)tvTabelasAcessorias.SelectedItem;
                // Same header format as CarregaTabelasAuxiliares: "Nome (TipoJoin)", with one
                // child per connection key.
                tviTabela.Header = $"{bindTabelasAuxiliares.NomeTabela} ({bindTabelasAuxiliares.TipoJoin})";
                tviTabela.Tag = bindTabelasAuxiliares;
                tviTabela.IsExpanded = true;
                tviTabela.FontSize = 11;
                // Children are cleared so the key list is rebuilt rather than appended to.
                tviTabela.Items.Clear();

                //preenche as chaves de conexão da tabela
                foreach (BindProxyRelacaoTabelaAuxiliar filho in bindTabelasAuxiliares.ChavesConexao)
                {
                    TreeViewItem tviTabelaConexao = new TreeViewItem();
                    tviTabelaConexao.Header = $"{filho.NomeTabelaPrincipal}.{filho.NomeCampoTabelaPrincipal} = {filho.NomeTabelaLigada}.{filho.NomeCampoTabelaLigada}";
                    tviTabelaConexao.Style = Application.Current.Resources["MaterialDesignTreeViewItem"] as Style;
                    tviTabelaConexao.FontSize = 11;
                    tviTabela.Items.Add(tviTabelaConexao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes the selected auxiliary table from Bind and from the tree unless it is still
        /// referenced. Two checks run first: another auxiliary table whose ChavesConexao names this
        /// table on either side, and any saved attribute whose CampoProxy table is this table.
        /// Either match shows a warning and stops without changing anything.
        /// </summary>
        private void MiExcluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BindProxyTabelaAuxiliar bindTabelasAuxiliares = ((TreeViewItem)tvTabelasAcessorias.SelectedItem).Tag as BindProxyTabelaAuxiliar;

                //verifica se o relacionamento não está em uso por outra tabela auxiliar
                BindProxyTabelaAuxiliar relacao = Bind.BindTabelasAuxiliares.FirstOrDefault(bin => bin.IdTabelaParaSQL != bindTabelasAuxiliares.IdTabelaParaSQL && bin.ChavesConexao.Any(cha => cha.NomeTabelaPrincipal == bindTabelasAuxiliares.NomeTabela || cha.NomeTabelaLigada == bindTabelasAuxiliares.NomeTabela));
                // Matching is by table name, with the table itself excluded through its
                // IdTabelaParaSQL. For example, deleting "Endereco" is blocked while another
                // auxiliary table has the key "Endereco.Id = Cliente.EnderecoId".
                if (relacao != null)
                {
                    CbMessageBox.Show(Lang.Message("A_tabela_selecionada_esta_sendo_utilizada_em_outra_relacao_Remova_a_relacao_antes_de_excluir_esta_tabela"), Lang.Label("Remover_tabela"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                //verifica se a tabela foi usada num atributo (campo de uma outra tabela para poder preencher)
                BindProxyFields armInformada = Bind.BindAtributos.FirstOrDefault(bin => bin.CampoProxy.NomeTabelaProxy == bindTabelasAuxiliares.NomeTabela);
                // Only attributes already saved in Bind.BindAtributos are checked. A combo
                // selection that has not been confirmed yet does not block the removal.
                if (armInformada != null)
                {
                    CbMessageBox.Show(Lang.Message("A_tabela_selecionada_está_sendo_utilizada_nos_atributos_Remova_a_sua_referencia_nos_atributos_antes_de_excluir_esta_tabela"), Lang.Label("Remover_tabela"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // The change is applied to Bind immediately, not at Confirm.
                Bind.BindTabelasAuxiliares.Remove(bindTabelasAuxiliares);
                tvTabelasAcessorias.Items.Remove(tvTabelasAcessorias.SelectedItem);

                // The tree is then rebuilt from Bind, replacing every node including those left by
                // the Items.Remove above.
                CarregaTabelasAuxiliares();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Builds the panels once per load. Specific attributes are built only for non-generic
        /// models, and standard attributes always. The tabs of the unused layout are then hidden
        /// and only the active layout is filled: primary keys and link-table relations in table
        /// mode, or the direct A×B rows otherwise. An error is shown in a message box and leaves
        /// the window open with whatever was built so far.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LigacaoModelo.Nome != "lGenerica")
                    MontarCamposEspecificos();
                else
                    spAtributosEspecificos.Visibility = Visibility.Collapsed;

                MontarCamposPadrao();
                AtivaInativaAbas(UsarTabela);

                if (UsarTabela)
                {
                    MontarCamposChavesPrimarias();
                    MontarCamposRelacaoTabelas();
                }
                else
                {
                    MontarCamposRelacaoAB();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Gives every attribute combo, specific and standard, the same list from
        /// GetListaCamposETabelasPelosBinds. Unlike GetListaCamposTabelas, this does not sort the
        /// main-table columns, so the option order can change after this refresh.
        /// </summary>
        private void CorrigirItemSourceDosCampos()
        {
            List<string> valorCampo = GetListaCamposETabelasPelosBinds();

            foreach (ComboBox cb in spAtributosEspecificos.Children.OfType<ComboBox>())
            {
                cb.ItemsSource = valorCampo;
            }

            foreach (ComboBox cb in spAtributosPadrao.Children.OfType<ComboBox>())
            {
                cb.ItemsSource = valorCampo;
            }
        }

        /// <summary>
        /// Returns the link table's columns followed by those of each auxiliary table in list
        /// order, all as "Tabela.Coluna", with "" at index 0. With usarTabelasAuxiliares false,
        /// only the main table is listed. Example: main table T with columns a and b plus auxiliary
        /// table X with column c gives ["", "T.a", "T.b", "X.c"]. BindTabelasAuxiliares is read
        /// with Any(), so it must be non-null here.
        /// </summary>
        private List<string> GetListaCamposETabelasPelosBinds(bool usarTabelasAuxiliares = true)
        {
            List<string> valorCampo = TabelaseViews.Where(tab => tab.NomeTabela == Bind.TabelaProxy).Select(x => x.NomeTabela + "." + x.NomeColuna).ToList();

            if (Bind.BindTabelasAuxiliares.Any() && usarTabelasAuxiliares)
                foreach (BindProxyTabelaAuxiliar bindTabelaAuxiliar in Bind.BindTabelasAuxiliares)
                {
                    valorCampo.AddRange(TabelaseViews.Where(tab => tab.NomeTabela == bindTabelaAuxiliar.NomeTabela).Select(x => x.NomeTabela + "." + x.NomeColuna).ToList());
                }

            valorCampo.Insert(0, "");

            return valorCampo;
        }

        /// <summary>
        /// Adds one combo per visible attribute of the resolved model to spAtributosEspecificos,
        /// preselecting the field already bound to an attribute of the same name. GravarBinds later
        /// casts each combo's Tag to AtributoModelo and reads Nome, so the combos made by the
        /// helper must carry the attribute in Tag.
        /// </summary>
        private void MontarCamposEspecificos()
        {
            //preenchendo os atributos
            LigacaoVisual.Ligacao.GetJAtributos();

            //caso não seja uma ligação genérica, monta os campos cadastrados na ligaçõa genérica
            foreach (AtributoModelo atributoModelo in LigacaoModelo.Atributos.Where(atr => atr.Visivel))
            {
                atributoModelo.Editavel = true;
                // The option list is recomputed for each attribute.
                ComboBox cbComboBox = AtributoUIHelper.CriarComboBoxAtributoBasesIntegradas(atributoModelo, GetListaCamposTabelas());

                // Text becomes the "Tabela.Campo" of the first bound field whose
                // NomeAtributoCaseboard equals the attribute's Nome, or null when none matches,
                // which leaves the combo empty.
                cbComboBox.Text = Bind.BindAtributos.Where(cp => cp.NomeAtributoCaseboard == atributoModelo.Nome).Select(z => z.CampoProxy.NomeTabelaProxy + "." + z.CampoProxy.NomeCampoProxy).FirstOrDefault();
                cbComboBox.Width = 300;

                spAtributosEspecificos.Children.Add(cbComboBox);
            }
        }

        /// <summary>
        /// Option source for the attribute combos. In table mode it gives the link table's columns
        /// sorted alphabetically, then auxiliary columns in stored order, with "" first. Otherwise
        /// it gives entity A's main and auxiliary columns followed by entity B's, with no blank
        /// entry. Table-mode example: link table L with columns z and a plus auxiliary X with
        /// column m gives ["", "L.a", "L.z", "X.m"].
        /// </summary>
        private List<string> GetListaCamposTabelas()
        {
            List<string> valorCampo = new List<string>();

            if (UsarTabela)
            {
                valorCampo = TabelaseViews.Where(x => x.NomeTabela == Bind.TabelaProxy).Select(x => x.NomeTabela + "." + x.NomeColuna).OrderBy(x => x).ToList();

                foreach (BindProxyTabelaAuxiliar bindTabelaAuxiliar in Bind.BindTabelasAuxiliares)
                {
                    valorCampo.AddRange(TabelaseViews.Where(tab => tab.NomeTabela == bindTabelaAuxiliar.NomeTabela).Select(x => x.NomeTabela + "." + x.NomeColuna).ToList());
                }

                valorCampo.Insert(0, "");
            }
            else
            {
                List<string> cbCamposA = TabelaseViews.Where(x => x.NomeTabela == BindEntidadeA.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

                //caso haja tabelas auxiliares, é preciso inclui-las nas opções da entidade A
                if (BindEntidadeA.BindTabelasAuxiliares != null)
                {
                    foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in BindEntidadeA.BindTabelasAuxiliares)
                    {
                        cbCamposA.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                    }
                }

                //preenche o combobox da entidade B
                List<string> cbCamposB = TabelaseViews.Where(x => x.NomeTabela == BindEntidadeB.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

                //caso haja tabelas auxiliares, é preciso inclui-las nas opções da entidade B
                if (BindEntidadeB.BindTabelasAuxiliares != null)
                {
                    foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in BindEntidadeB.BindTabelasAuxiliares)
                    {
                        cbCamposB.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                    }
                }

                // No blank option is inserted in this branch. A combo left unselected has a null
                // SelectedItem, which GravarBinds also skips.
                valorCampo.AddRange(cbCamposA);
                valorCampo.AddRange(cbCamposB);
            }

            return valorCampo;
        }

        /// <summary>
        /// Same steps as MontarCamposEspecificos, but for the standard link attributes from
        /// AtributoHelper.GetAtributosPadraoLigacao. They are placed in spAtributosPadrao and read
        /// back by the second loop of GravarBinds, after the specific ones.
        /// </summary>
        private void MontarCamposPadrao()
        {
            //preenchendo os atributos
            LigacaoVisual.Ligacao.GetJAtributos();

            foreach (AtributoModelo atributoPadrao in AtributoHelper.GetAtributosPadraoLigacao(true, true))
            {
                atributoPadrao.Editavel = true;
                ComboBox cbComboBox = AtributoUIHelper.CriarComboBoxAtributoBasesIntegradas(atributoPadrao, GetListaCamposTabelas());

                cbComboBox.Text = Bind.BindAtributos.Where(cp => cp.NomeAtributoCaseboard == atributoPadrao.Nome).Select(z => z.CampoProxy.NomeTabelaProxy + "." + z.CampoProxy.NomeCampoProxy).FirstOrDefault();
                cbComboBox.Width = 300;

                spAtributosPadrao.Children.Add(cbComboBox);
            }
        }

        /// <summary>
        /// Fills the direct A×B tab with the entity icons and names, then one row per key of the
        /// first stored direct connection (entity A's field left, entity B's right), and finally
        /// one blank row. Unlike the add button, the option lists built here have no blank first
        /// entry.
        /// </summary>
        private void MontarCamposRelacaoAB()
        {
            //preenche o Nome da entidade A 
            imgEntidadeA.Source = IconeHelper.GetIcone(((Entidade)BindEntidadeA.ObjetoBoard).Icone);
            tbEntidadeA.Text = ((Entidade)BindEntidadeA.ObjetoBoard).NomeExibicao;

            //preenche o combo da entidade B       
            imgEntidadeB.Source = IconeHelper.GetIcone(((Entidade)BindEntidadeB.ObjetoBoard).Icone);
            tbEntidadeB.Text = ((Entidade)BindEntidadeB.ObjetoBoard).NomeExibicao;

            //preenche o combobox da entidade A
            List<string> cbCamposA = TabelaseViews.Where(x => x.NomeTabela == BindEntidadeA.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

            //caso haja tabelas auxiliares, é preciso inclui-las nas opções da entidade A
            if (BindEntidadeA.BindTabelasAuxiliares != null)
            {
                foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in BindEntidadeA.BindTabelasAuxiliares)
                {
                    cbCamposA.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                }
            }

            //preenche o combobox da entidade B
            List<string> cbCamposB = TabelaseViews.Where(x => x.NomeTabela == BindEntidadeB.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

            //caso haja tabelas auxiliares, é preciso inclui-las nas opções da entidade B
            if (BindEntidadeB.BindTabelasAuxiliares != null)
            {
                foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in BindEntidadeB.BindTabelasAuxiliares)
                {
                    cbCamposB.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                }
            }

            //pega os dados da ligação direta
            BindProxyConnectionDirect connectionKeysDirect = Bind.BindConnectionKeysDirect.FirstOrDefault();

            if (connectionKeysDirect != null)
            {
                //preenche os campos nas opções já selecionadas
                foreach (BindProxyConnectionKeyDirect temp in connectionKeysDirect.ConnectionKeysDirect)
                {
                    // Stored fields are rebuilt as "Tabela.Campo" so they compare equal to the
                    // option strings.
                    AdicionarCampoRelacao(cbCamposA, cbCamposB, spEntidadeAxEntidadeB, temp.CampoEntidadeA.NomeTabelaProxy + "." + temp.CampoEntidadeA.NomeCampoProxy, temp.CampoEntidadeB.NomeTabelaProxy + "." + temp.CampoEntidadeB.NomeCampoProxy);
                }
            }

            // The blank row always comes after any stored rows, so there is a free row to fill
            // even when keys exist.
            AdicionarCampoRelacao(cbCamposA, cbCamposB, spEntidadeAxEntidadeB);
        }

        /// <summary>
        /// Fills the link-table layout: the auxiliary-table tree, the entity names and icons, then
        /// rows for stored connections. Three option lists are built, each with "" first and
        /// widened with its auxiliary tables: entity A, entity B and the link table. The single
        /// link list instance is the link-side source of every row built here, in both tabs, until
        /// AtualizarComboBoxCamposLigacaoRelacao replaces it.
        /// </summary>
        private void MontarCamposRelacaoTabelas()
        {
            CarregaTabelasAuxiliares();

            //preenche o Nome da entidade A 
            imgEntidadeAT.Source = (IconeHelper.GetIcone(((Entidade)BindEntidadeA.ObjetoBoard).Icone));
            tbNomeEntidadeAT.Text = ((Entidade)BindEntidadeA.ObjetoBoard).NomeExibicao;

            //preenche o combo da entidade B       
            imgEntidadeBT.Source = (IconeHelper.GetIcone(((Entidade)BindEntidadeB.ObjetoBoard).Icone));
            tbNomeEntidadeBT.Text = ((Entidade)BindEntidadeB.ObjetoBoard).NomeExibicao;

            //preenche o combobox da entidade A

            List<string> cbCamposA = TabelaseViews.Where(x => x.NomeTabela == BindEntidadeA.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();

            //caso haja tabelas auxiliares, é preciso inclui-las nas opções da entidade A
            if (BindEntidadeA.BindTabelasAuxiliares != null)
            {
                foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in BindEntidadeA.BindTabelasAuxiliares)
                {
                    cbCamposA.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                }
            }

            cbCamposA.Insert(0, "");

            //preenche o combobox da entidade B

            List<string> cbCamposB = TabelaseViews.Where(x => x.NomeTabela == BindEntidadeB.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();
            if (BindEntidadeB.BindTabelasAuxiliares != null)
            {
                foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in BindEntidadeB.BindTabelasAuxiliares)
                {
                    cbCamposB.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                }
            }

            cbCamposB.Insert(0, "");

            //preenche o combobox da ligação

            List<string> cbCamposTabelaLigacao = TabelaseViews.Where(x => x.NomeTabela == Bind.TabelaProxy).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();
            if (Bind.BindTabelasAuxiliares != null)
            {
                foreach (BindProxyTabelaAuxiliar bindTabelasAuxiliares in Bind.BindTabelasAuxiliares)
                {
                    cbCamposTabelaLigacao.AddRange(TabelaseViews.Where(x => x.NomeTabela == bindTabelasAuxiliares.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
                }
            }

            cbCamposTabelaLigacao.Insert(0, "");

            //preenche os campos nos combos das relações com o valor que está no bind
            IEnumerable<BindProxyConnection> filtro = Bind.BindConnectionKeys.Where(x => x.IdBindEntidadeLigada == BindEntidadeA.ID);
            // Every connection whose IdBindEntidadeLigada equals entity A's ID adds one row per
            // key, with the entity field on the left and the link field on the right.
            foreach (BindProxyConnection temp in filtro)
            {
                foreach (BindProxyConnectionKeys campo in temp.ConnectionKeys)
                {
                    string valorEntidadeLigada = campo.CampoEntidadeLigada.NomeTabelaProxy + "." + campo.CampoEntidadeLigada.NomeCampoProxy;
                    string valorLigacao = campo.CampoLigacao.NomeTabelaProxy + "." + campo.CampoLigacao.NomeCampoProxy;

                    AdicionarCampoRelacao(cbCamposA, cbCamposTabelaLigacao, spEntidadeA, valorEntidadeLigada, valorLigacao);
                }
            }

            // For entity B the pair is passed as (link, entity), so the link field lands in the
            // left combo. This is the layout the BT button and GravarBinds expect.
            IEnumerable<BindProxyConnection> filtroB = Bind.BindConnectionKeys.Where(x => x.IdBindEntidadeLigada == BindEntidadeB.ID);
            foreach (BindProxyConnection temp in filtroB)
            {
                foreach (BindProxyConnectionKeys campo in temp.ConnectionKeys)
                {
                    string valorEntidadeLigada = campo.CampoEntidadeLigada.NomeTabelaProxy + "." + campo.CampoEntidadeLigada.NomeCampoProxy;
                    string valorLigacao = campo.CampoLigacao.NomeTabelaProxy + "." + campo.CampoLigacao.NomeCampoProxy;

                    AdicionarCampoRelacao(cbCamposTabelaLigacao, cbCamposB, spEntidadeB, valorLigacao, valorEntidadeLigada);
                }
            }

            // A blank row is added only when no stored key produced a row, unlike the A×B tab,
            // which always appends one.
            if (spEntidadeA.Children.Count == 0)
                AdicionarCampoRelacao(cbCamposA, cbCamposTabelaLigacao, spEntidadeA);

            if (spEntidadeB.Children.Count == 0)
                AdicionarCampoRelacao(cbCamposTabelaLigacao, cbCamposB, spEntidadeB);
        }

        /// <summary>
        /// One key row per stored primary-key field, preselected as "Tabela.Campo", or a single
        /// blank row when Bind has none.
        /// </summary>
        private void MontarCamposChavesPrimarias()
        {
            //preenche os campos nos combos das relações com o valor que está no bind
            foreach (CampoProxy campoProxy in Bind.BindChavePrimaria)
            {
                string valorCampo = campoProxy.NomeTabelaProxy + "." + campoProxy.NomeCampoProxy;
                AdicionarCampoChavePrimaria(valorCampo);
            }

            if (spChavesPrimarias.Children.Count == 0)
                AdicionarCampoChavePrimaria(null);
        }

        /// <summary>
        /// Rebuilds the link-side option list (link table and its auxiliary tables, "" first) and
        /// sets it on the existing relation rows. That is the second combo in entity A rows and the
        /// first combo in entity B rows, matching the column order from MontarCamposRelacaoTabelas.
        /// Each row built by AdicionarCampoRelacao has two combos, so both indexes exist.
        /// </summary>
        private void AtualizarComboBoxCamposLigacaoRelacao()
        {
            List<string> valorCampo = TabelaseViews.Where(x => x.NomeTabela == Bind.TabelaProxy).Select(x => x.NomeTabela + "." + x.NomeColuna).ToList();

            if (Bind.BindTabelasAuxiliares != null)
                foreach (BindProxyTabelaAuxiliar bindTabelaAuxiliar in Bind.BindTabelasAuxiliares)
                {
                    valorCampo.AddRange(TabelaseViews.Where(tab => tab.NomeTabela == bindTabelaAuxiliar.NomeTabela).Select(x => x.NomeTabela + "." + x.NomeColuna).ToList());
                }

            valorCampo.Insert(0, "");

            foreach (StackPanel stackPanel in spEntidadeA.Children.OfType<StackPanel>())
            {
                stackPanel.Children.OfType<ComboBox>().ToList()[1].ItemsSource = valorCampo;
            }

            foreach (StackPanel stackPanel in spEntidadeB.Children.OfType<StackPanel>())
            {
                stackPanel.Children.OfType<ComboBox>().ToList()[0].ItemsSource = valorCampo;
            }
        }

        /// <summary>
        /// Builds one relation row: a horizontal StackPanel holding the left combo (camposA), the
        /// right combo (campoB) and a remove button, added to spDestino. BtnRemoverRelacao_Click,
        /// AtualizarComboBoxCamposLigacaoRelacao and GravarBinds all take the first ComboBox as the
        /// left column and the second as the right, so this child order must be kept. The lists are
        /// set as ItemsSource as given, so rows built from the same list share it.
        /// </summary>
        private void AdicionarCampoRelacao(List<string> camposA, List<string> campoB, StackPanel spDestino, string valorA = null, string valorB = null)
        {

            ComboBox cbCampoA = new ComboBox()
            {
                Width = 200,
                Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as System.Windows.Style,
            };
            HintAssist.SetHint(cbCampoA, Lang.Label("Selecione_um_campo"));
            cbCampoA.Margin = new Thickness(0, 0, 20, 0);
            cbCampoA.ItemsSource = null;
            cbCampoA.ItemsSource = camposA;
            // This test passes for any non-null valorA, empty string included, so only a null
            // value skips the preselection.
            if ((valorA != null) || (!string.IsNullOrEmpty(valorA)))
                cbCampoA.SelectedValue = valorA;

            ComboBox cbCampoB = new ComboBox()
            {
                Width = 200,
                Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as System.Windows.Style,
            };
            HintAssist.SetHint(cbCampoB, Lang.Label("Selecione_um_campo"));
            cbCampoB.Margin = new Thickness(0, 0, 10, 0);
            cbCampoB.ItemsSource = null;
            cbCampoB.ItemsSource = campoB;
            if ((valorB != null) || (!string.IsNullOrEmpty(valorB)))
                cbCampoB.SelectedValue = valorB;

            Button btnRemoverCampo = new Button()
            {
                Width = 22,
                Height = 22,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, -15),
                Style = Application.Current.Resources["MaterialDesignFlatButton"] as System.Windows.Style,
            };
            // The shared handler finds the row through the button's Parent, so the button must
            // stay a direct child of stackPanelCampos.
            btnRemoverCampo.Click += BtnRemoverRelacao_Click;

            PackIcon packIcon = new PackIcon()
            {
                Kind = PackIconKind.Close,
                Foreground = Brushes.IndianRed
            };
            btnRemoverCampo.Content = packIcon;

            StackPanel stackPanelCampos = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            stackPanelCampos.Children.Add(cbCampoA);
            stackPanelCampos.Children.Add(cbCampoB);
            stackPanelCampos.Children.Add(btnRemoverCampo);

            spDestino.Children.Add(stackPanelCampos);
        }

        /// <summary>
        /// Table mode hides only the direct A×B tab. Direct mode hides the primary-key, entity A,
        /// entity B and domains tabs. Only tab visibility changes here, and the Loaded handler
        /// leaves the hidden tabs' panels unfilled.
        /// </summary>
        private void AtivaInativaAbas(bool UsaTabelas)
        {
            if (UsaTabelas)
            {
                tiEntidadeAxEntidadeB.Visibility = Visibility.Collapsed;
            }
            else
            {
                tiChavesPrimarias.Visibility = Visibility.Collapsed;
                tiEntidadeA.Visibility = Visibility.Collapsed;
                tiEntidadeB.Visibility = Visibility.Collapsed;
                tiDominios.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Clears and rebuilds the auxiliary-table tree from Bind.BindTabelasAuxiliares. Each table
        /// gets one node with header "Nome (TipoJoin)" and the table object in Tag for the
        /// context-menu handlers, plus one child per connection key. For example, a key from
        /// Pedido.ClienteId to Cliente.Id appears as "Pedido.ClienteId = Cliente.Id".
        /// </summary>
        private void CarregaTabelasAuxiliares()
        {
            tvTabelasAcessorias.Items.Clear();

            foreach (BindProxyTabelaAuxiliar item in Bind.BindTabelasAuxiliares)
            {
                TreeViewItem tviTabela = new TreeViewItem();
                tviTabela.Header = $"{item.NomeTabela} ({item.TipoJoin})";
                tviTabela.Style = Application.Current.Resources["MaterialDesignTreeViewItem"] as Style;
                // Child key nodes get no handler, so only table nodes open the Editar/Excluir
                // menu.
                tviTabela.MouseRightButtonUp += TviTabela_MouseRightButtonUp;
                tviTabela.Tag = item;
                tviTabela.IsExpanded = true;
                tviTabela.FontSize = 11;

                //preenche as chaves de conexão da tabela
                foreach (BindProxyRelacaoTabelaAuxiliar filho in item.ChavesConexao)
                {
                    TreeViewItem tviTabelaConexao = new TreeViewItem();
                    tviTabelaConexao.Header = $"{filho.NomeTabelaPrincipal}.{filho.NomeCampoTabelaPrincipal} = {filho.NomeTabelaLigada}.{filho.NomeCampoTabelaLigada}";
                    tviTabelaConexao.Style = Application.Current.Resources["MaterialDesignTreeViewItem"] as Style;
                    tviTabelaConexao.FontSize = 11;
                    tviTabela.Items.Add(tviTabelaConexao);
                }

                tvTabelasAcessorias.Items.Add(tviTabela);
            }
        }

        /// <summary>
        /// Adds a key row (a combo and a remove button in a horizontal StackPanel) to
        /// spChavesPrimarias. The options are only the link table's own columns, with no auxiliary
        /// tables and no blank entry. An empty campoSelecionar leaves the combo unselected, which
        /// GravarBinds treats as a missing key.
        /// </summary>
        private void AdicionarCampoChavePrimaria(string campoSelecionar = null)
        {
            StackPanel stackPanelCampo = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            ComboBox cb = new ComboBox()
            {
                Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as System.Windows.Style,
                Width = 250,
                Height = 40,
            };
            cb.ItemsSource = null;
            cb.ItemsSource = TabelaseViews.Where<BasesIntegradasDadosTabelasView>(x => x.NomeTabela == Bind.TabelaProxy).Select(x => x.NomeTabela + "." + x.NomeColuna).ToList();
            if (!string.IsNullOrEmpty(campoSelecionar))
                cb.SelectedValue = campoSelecionar;

            Button btnexcluir = new Button()
            {
                Style = Application.Current.Resources["MaterialDesignFlatButton"] as System.Windows.Style,
                Width = 18,
                Height = 18,
                Padding = new Thickness(0),
                Margin = new Thickness(10, 0, 0, -16),
            };
            // BtnRemoverChavePrimaria_Click removes the button's Parent, which is this row.
            btnexcluir.Click += BtnRemoverChavePrimaria_Click;

            PackIcon pkiBtnExcluir = new PackIcon()
            {
                Kind = PackIconKind.Close,
                Width = 18,
                Height = 18,
                Foreground = Brushes.IndianRed
            };
            btnexcluir.Content = pkiBtnExcluir;

            stackPanelCampo.Children.Add(cb);
            stackPanelCampo.Children.Add(btnexcluir);

            spChavesPrimarias.Children.Add(stackPanelCampo);
        }

        /// <summary>
        /// Writes the window's selections into Bind and returns false only when a primary-key row
        /// is blank in table mode. Attributes are cleared and rebuilt first. Table mode then
        /// handles primary keys and the entity A and B connections, while direct mode handles the
        /// A×B direct connection. An early false leaves the attribute changes applied and restores
        /// only the previous primary keys.
        /// </summary>
        private bool GravarBinds()
        {
            // Every attribute binding is dropped and only combos with a non-blank selection are
            // written back, so clearing a combo removes that attribute's binding.
            Bind.BindAtributos.Clear();

            //adicionando os dados no bind dos atributos das ligações especificas
            foreach (ComboBox cb in spAtributosEspecificos.Children.OfType<ComboBox>())
            {
                if (cb.SelectedItem != null)
                {
                    if (!string.IsNullOrEmpty(cb.SelectedItem.ToString()))
                    {
                        // The selected "Tabela.Campo" is split on '.', with [0] as the table and
                        // [1] as the column. For example, "Cliente.Nome" gives table Cliente and
                        // column Nome. The type comes from the matching TabelaseViews entry, or
                        // null when there is none.
                        BindProxyFields campos = new BindProxyFields();
                        campos.NomeAtributoCaseboard = ((AtributoModelo)cb.Tag).Nome;
                        campos.CampoProxy = new CampoProxy();
                        campos.CampoProxy.NomeTabelaProxy = cb.SelectedItem?.ToString().Split('.')[0];
                        campos.CampoProxy.NomeCampoProxy = cb.SelectedItem?.ToString().Split('.')[1];
                        campos.CampoProxy.TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == campos.CampoProxy.NomeTabelaProxy && tab.NomeColuna == campos.CampoProxy.NomeCampoProxy)?.TipoColuna;

                        // A field from any table other than the link table is tied to the
                        // auxiliary table of that name through its IdTabelaParaSQL, which stays
                        // null when no auxiliary table has that name.
                        if (campos.CampoProxy.NomeTabelaProxy != Bind.TabelaProxy)
                        {
                            campos.CampoProxy.IdTabelaAuxiliar = Bind.BindTabelasAuxiliares.FirstOrDefault(tab => tab.NomeTabela == campos.CampoProxy.NomeTabelaProxy)?.IdTabelaParaSQL;
                        }

                        Bind.BindAtributos.Add(campos);
                    }
                }
            }

            //adicionando os dados no bind dos atributos padrão das ligações
            foreach (ComboBox cb in spAtributosPadrao.Children.OfType<ComboBox>())
            {
                // Standard attributes are saved the same way, after the specific ones, into the
                // same list.
                if (cb.SelectedItem != null)
                {
                    if (!string.IsNullOrEmpty(cb.SelectedItem.ToString()))
                    {
                        BindProxyFields campos = new BindProxyFields();
                        campos.NomeAtributoCaseboard = ((AtributoModelo)cb.Tag).Nome;
                        campos.CampoProxy = new CampoProxy();
                        campos.CampoProxy.NomeTabelaProxy = cb.SelectedItem?.ToString().Split('.')[0];
                        campos.CampoProxy.NomeCampoProxy = cb.SelectedItem?.ToString().Split('.')[1];
                        campos.CampoProxy.TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == campos.CampoProxy.NomeTabelaProxy && tab.NomeColuna == campos.CampoProxy.NomeCampoProxy)?.TipoColuna;

                        if (campos.CampoProxy.NomeTabelaProxy != Bind.TabelaProxy)
                        {
                            campos.CampoProxy.IdTabelaAuxiliar = Bind.BindTabelasAuxiliares.FirstOrDefault(tab => tab.NomeTabela == campos.CampoProxy.NomeTabelaProxy)?.IdTabelaParaSQL;
                        }

                        Bind.BindAtributos.Add(campos);
                    }
                }
            }

            if (UsarTabela)
            {
                // A copy of the current keys, put back if a blank key row is found so that Bind
                // keeps its previous primary key.
                var chavesAnteriores = Bind.BindChavePrimaria.ToList();
                Bind.BindChavePrimaria.Clear();
                foreach (StackPanel spCampos in spChavesPrimarias.Children.OfType<StackPanel>())
                {
                    foreach (ComboBox cb in spCampos.Children.OfType<ComboBox>())
                    {

                        // A key row with no selection aborts the save with a warning, and keys
                        // already gathered from earlier rows are discarded by the restore.
                        if (string.IsNullOrEmpty(cb.SelectedItem?.ToString()))
                        {
                            Bind.BindChavePrimaria = chavesAnteriores;
                            CbMessageBox.Show(Lang.Message("Defina_uma_chave_primaria_antes_de_aplicar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                            return false;
                        }
                        CampoProxy chave = new CampoProxy();
                        chave.NomeTabelaProxy = cb.SelectedItem?.ToString().Split('.')[0];
                        chave.NomeCampoProxy = cb.SelectedItem?.ToString().Split('.')[1];
                        // A key is added only once per table and field pair. For example, two rows
                        // both set to "T.Id" produce a single key.
                        chave.TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == chave.NomeTabelaProxy && tab.NomeColuna == chave.NomeCampoProxy)?.TipoColuna;

                        //se campo preenchido e não existe já na lista de chaves primarias
                        if ((!string.IsNullOrEmpty(chave.NomeCampoProxy)) && Bind.BindChavePrimaria.Where(x => x.NomeCampoProxy == chave.NomeCampoProxy && x.NomeTabelaProxy == chave.NomeTabelaProxy).Count() == 0)
                            Bind.BindChavePrimaria.Add(chave);
                    }
                }

                // The existing connection for entity A is removed once, and a single new
                // connection collects the keys of every row.
                if (Bind.BindConnectionKeys.Where(x => x.IdBindEntidadeLigada == BindEntidadeA.ID).Count() > 0)
                    Bind.BindConnectionKeys.Remove(Bind.BindConnectionKeys.Where(x => x.IdBindEntidadeLigada == BindEntidadeA.ID).FirstOrDefault());

                // Keys come from each row of spEntidadeA, with the first combo as the entity side
                // and the second as the link side.
                BindProxyConnection connectionA = new BindProxyConnection();
                connectionA.IdBindEntidadeLigada = BindEntidadeA.ID;

                foreach (StackPanel spCampos in spEntidadeA.Children.OfType<StackPanel>())
                {
                    BindProxyConnection connection = connectionA;
                    // controleCb is 1 for the first combo and larger for later ones, so any combo
                    // after the first writes valorLigacao.
                    int controleCb = 1;
                    if (spCampos.Children.OfType<ComboBox>().Count() > 0)
                    {
                        string[] valorEntidadeA = null;
                        string[] valorLigacao = null;

                        foreach (ComboBox cb in spCampos.Children.OfType<ComboBox>())
                        {
                            if (controleCb == 1)
                            {
                                valorEntidadeA = cb.SelectedValue?.ToString().Split('.');
                            }
                            else
                            {
                                valorLigacao = cb.SelectedValue?.ToString().Split('.');
                            }

                            controleCb++;
                        }

                        // A row is used only when both sides split into at least two parts. Null
                        // and blank selections fail this, since "" splits into a single part.
                        // TabelaEntidadeLigada and entidadeLigadaID are set on the first complete
                        // row and rewritten with the same values on later ones.
                        if (valorEntidadeA != null && valorLigacao != null && valorEntidadeA.Length > 1 && valorLigacao.Length > 1)
                        {
                            connection.TabelaEntidadeLigada = BindEntidadeA.TabelaProxy;
                            connection.entidadeLigadaID = BindEntidadeA.ObjetoID;

                            BindProxyConnectionKeys keys = new BindProxyConnectionKeys();
                            // Each side keeps [0] as the table and [1] as the field, and its type
                            // is looked up in TabelaseViews.
                            keys.CampoEntidadeLigada = new CampoProxy { NomeTabelaProxy = valorEntidadeA[0], NomeCampoProxy = valorEntidadeA[1], TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == valorEntidadeA[0] && tab.NomeColuna == valorEntidadeA[1])?.TipoColuna };
                            keys.CampoLigacao = new CampoProxy { NomeTabelaProxy = valorLigacao[0], NomeCampoProxy = valorLigacao[1], TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == valorLigacao[0] && tab.NomeColuna == valorLigacao[1])?.TipoColuna };

                            connection.ConnectionKeys.Add(keys);
                        }
                    }
                }
                // The connection is added even when no row has a complete pair. In that case
                // it carries only IdBindEntidadeLigada and has no keys.
                Bind.BindConnectionKeys.Add(connectionA);

                // This mirrors the entity A loop. The stored connection for entity B is
                // dropped once and a single new connection collects the keys of every row.
                if (Bind.BindConnectionKeys.Where(x => x.IdBindEntidadeLigada == BindEntidadeB.ID).Count() > 0)
                    Bind.BindConnectionKeys.Remove(Bind.BindConnectionKeys.Where(x => x.IdBindEntidadeLigada == BindEntidadeB.ID).FirstOrDefault());

                // In spEntidadeB the first combo is the link side and the second is entity B,
                // matching how the rows are built on load and by the BT button.
                BindProxyConnection connectionB = new BindProxyConnection();
                connectionB.IdBindEntidadeLigada = BindEntidadeB.ID;

                foreach (StackPanel spCampos in spEntidadeB.Children.OfType<StackPanel>())
                {
                    BindProxyConnection connection = connectionB;
                    int controleCb = 1;
                    if (spCampos.Children.OfType<ComboBox>().Count() > 0)
                    {
                        string[] valorEntidadeB = null;
                        string[] valorLigacao = null;

                        foreach (ComboBox cb in spCampos.Children.OfType<ComboBox>())
                        {
                            if (controleCb == 1)
                            {
                                valorLigacao = cb.SelectedValue?.ToString().Split('.');
                            }
                            else
                            {
                                valorEntidadeB = cb.SelectedValue?.ToString().Split('.');
                            }

                            controleCb++;
                        }

                        if (valorEntidadeB != null && valorLigacao != null && valorEntidadeB.Length > 1 && valorLigacao.Length > 1)
                        {
                            connection.TabelaEntidadeLigada = BindEntidadeB.TabelaProxy;
                            connection.entidadeLigadaID = BindEntidadeB.ObjetoID;

                            BindProxyConnectionKeys keys = new BindProxyConnectionKeys();
                            keys.CampoEntidadeLigada = new CampoProxy { NomeTabelaProxy = valorEntidadeB[0], NomeCampoProxy = valorEntidadeB[1], TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == valorEntidadeB[0] && tab.NomeColuna == valorEntidadeB[1])?.TipoColuna };
                            keys.CampoLigacao = new CampoProxy { NomeTabelaProxy = valorLigacao[0], NomeCampoProxy = valorLigacao[1], TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == valorLigacao[0] && tab.NomeColuna == valorLigacao[1])?.TipoColuna };

                            connection.ConnectionKeys.Add(keys);
                        }
                    }
                }
                Bind.BindConnectionKeys.Add(connectionB);
            }
            else
            {
                // Direct mode writes only when the A×B panel has at least one row. Otherwise the
                // stored direct connections are left unchanged.
                if (spEntidadeAxEntidadeB.Children.OfType<StackPanel>().Count() > 0)
                {
                    // Only the first stored direct connection for this exact A and B pair is
                    // removed before the new one is added.
                    if (Bind.BindConnectionKeysDirect.Where(x => x.IdBindEntidadeA == BindEntidadeA.ID && x.IdBindEntidadeB == BindEntidadeB.ID).Count() > 0)
                        Bind.BindConnectionKeysDirect.Remove(Bind.BindConnectionKeysDirect.Where(x => x.IdBindEntidadeA == BindEntidadeA.ID && x.IdBindEntidadeB == BindEntidadeB.ID).FirstOrDefault());

                    BindProxyConnectionDirect connectionDirect = new BindProxyConnectionDirect();
                    connectionDirect.IdBindEntidadeA = BindEntidadeA.ID;
                    connectionDirect.entidadeAID = BindEntidadeA.ObjetoID;
                    connectionDirect.TabelaEntidadeA = BindEntidadeA.TabelaProxy;

                    connectionDirect.IdBindEntidadeB = BindEntidadeB.ID;
                    connectionDirect.entidadeBID = BindEntidadeB.ObjetoID;
                    connectionDirect.TabelaEntidadeB = BindEntidadeB.TabelaProxy;

                    foreach (StackPanel spCampos in spEntidadeAxEntidadeB.Children.OfType<StackPanel>())
                    {
                        ComboBox cbKeyEntidadeA;
                        ComboBox cbKeyEntidadeB;

                        // A row is read only when it holds exactly two combos, the first for
                        // entity A and the last for entity B.
                        if (spCampos.Children.OfType<ComboBox>().Count() == 2)
                        {
                            cbKeyEntidadeA = spCampos.Children.OfType<ComboBox>().First();
                            cbKeyEntidadeB = spCampos.Children.OfType<ComboBox>().Last();

                            if (cbKeyEntidadeA != null && cbKeyEntidadeB != null)
                            {
                                //se uma das chaves não foi preenchida, ignora a chave
                                if(!string.IsNullOrEmpty(cbKeyEntidadeA.SelectedValue?.ToString()) && !string.IsNullOrEmpty(cbKeyEntidadeB.SelectedValue?.ToString()))
                                {
                                    // Here the field is taken after the last '.', not at index 1
                                    // as in the loops above. For example, "a.b.c" gives table "a"
                                    // and field "c", where the other loops would take "b".
                                    BindProxyConnectionKeyDirect chave = new BindProxyConnectionKeyDirect();
                                    chave.CampoEntidadeA = new CampoProxy
                                    {
                                        NomeCampoProxy = cbKeyEntidadeA.SelectedValue.ToString().Split(".").Last(),
                                        NomeTabelaProxy = cbKeyEntidadeA.SelectedValue.ToString().Split(".")[0] != BindEntidadeA.TabelaProxy ? cbKeyEntidadeA.SelectedValue.ToString().Split(".")[0] : BindEntidadeA.TabelaProxy,
                                        TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == cbKeyEntidadeA.SelectedValue.ToString().Split(".")[0] && tab.NomeColuna == cbKeyEntidadeA.SelectedValue.ToString().Split(".").Last())?.TipoColuna
                                    };
                                    chave.CampoEntidadeB = new CampoProxy
                                    {
                                        NomeCampoProxy = cbKeyEntidadeB.SelectedValue.ToString().Split(".").Last(),
                                        NomeTabelaProxy = cbKeyEntidadeB.SelectedValue.ToString().Split(".")[0],
                                        TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == cbKeyEntidadeB.SelectedValue.ToString().Split(".")[0] && tab.NomeColuna == cbKeyEntidadeB.SelectedValue.ToString().Split(".").Last())?.TipoColuna
                                    };

                                    connectionDirect.ConnectionKeysDirect.Add(chave);
                                }
                            }
                        }
                    }
                    // The new connection is added even when no row had both keys filled, and in
                    // that case its ConnectionKeysDirect stays empty.
                    Bind.BindConnectionKeysDirect.Add(connectionDirect);
                }
            }
            // Reached on every path except a blank primary-key row.
            return true;
        }
    }
}
