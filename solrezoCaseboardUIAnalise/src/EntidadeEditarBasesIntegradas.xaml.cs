/*
 * Lets the user map an entity's visible model attributes, and the standard editable attributes, to
 * "table.column" entries. The entries come from the main proxy table and the auxiliary tables of a
 * BindProxyItem. The user can also pick primary key columns of the main table and manage the
 * auxiliary tables and their join keys in a tree. The constructor builds the combo boxes, key rows
 * and tree from the existing bind. Attribute and key mappings are written back only on Confirm,
 * where ValidaCampos runs first and AtualizarDadosEntidade then rebuilds Bind.BindAtributos and
 * Bind.BindChavePrimaria from the controls. Auxiliary tables are changed directly in
 * Bind.BindTabelasAuxiliares through a RelacionamentosTabelas dialog or the tree's context menu,
 * after which the tree and the attribute combos' item lists are rebuilt.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for EntidadeEditarBasesIntegradas.xaml
    /// </summary>
    public partial class EntidadeEditarBasesIntegradas : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Toggled by rtbComposicaoEtiqueta_PreviewDrop so that drops are let through and blocked
        /// in turn.
        /// </summary>
        bool dropped = false;
        /// <summary>
        /// Caret position of the rich text box at the moment of the last PreviewDrop.
        /// </summary>
        TextPointer posicaoDrop;
        public EntidadeVisual EntidadeVisual { get; set; }
        /// <summary>
        /// Model entity looked up in App.Modelo by the visual entity's model name; its visible
        /// attributes become the specific attribute combos.
        /// </summary>
        public EntidadeModelo EntidadeModelo { get; set; }
        /// <summary>
        /// Mapping being edited; its attribute, key and auxiliary table lists are cleared and
        /// refilled by the methods below.
        /// </summary>
        public BindProxyItem Bind { get; set; }

        public List<BasesIntegradasDadosTabelasView> ListaTabelasViews { get; set; }

        /// <summary>
        /// Table and column metadata rows (NomeTabela, NomeColuna, TipoColuna); every combo entry
        /// and every stored column type comes from here.
        /// </summary>
        public List<BasesIntegradasDadosTabelasView> TabelaseViews { get; set; }
        /// <summary>
        /// Distinct table names from TabelaseViews, e.g. rows for Clientes.ID and Clientes.NOME
        /// give a single "Clientes".
        /// </summary>
        public List<string> ListaTabelas { get; set; }
        public List<string> ListaCamposTabela { get; set; }


        /// <summary>
        /// Bind and TabelaseViews must be assigned before the Montar calls, because every combo
        /// list is built from them.
        /// </summary>
        public EntidadeEditarBasesIntegradas(EntidadeVisual entidadeVisual, BindProxyItem bind,List<BasesIntegradasDadosTabelasView>tabelaseViews)
        {
            InitializeComponent();
            
            this.EntidadeVisual = entidadeVisual;
            // Exceptions thrown here or in the build steps below are not caught and reach the code
            // that creates the window.
            EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo,this.EntidadeVisual.Entidade.EntidadeModelo.Nome);
            this.Bind = bind;
            this.TabelaseViews = tabelaseViews;

            ListaTabelas = (from x in TabelaseViews select x.NomeTabela).Distinct().ToList();
            imgIcone.Source = this.EntidadeVisual.ImagemExibicao;
            tbNomeEntidade.Text = this.EntidadeVisual.Entidade.NomeExibicao;

            // Builds the specific attribute combos, the standard attribute combos, the primary key
            // rows and then the auxiliary table tree, each from the current bind.
            MontarCamposEspecificos();
            MontarCamposPadrao();
            MontarCamposChavePrimaria();
            CarregaTabelasAuxiliares();
            PreencherCamposEtiqueta(ListarCamposVisiveis());
            if (!string.IsNullOrEmpty(EntidadeModelo.EtiquetaPadrao))
                PreencherTextoFormatacaoEtiquetas();

            // FirstOrDefault() returns null when there are no visible model attributes, and the
            // '?.' after it then skips the focus.
            spAtributosEspecificos.Children.OfType<UIElement>().FirstOrDefault()?.Focus();
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ValidaCampos shows its own warning and returns false on the first problem,
                // leaving the window open and Bind unchanged.
                if (ValidaCampos())
                {
                    // Setting DialogResult is only allowed on a window opened with ShowDialog;
                    // otherwise WPF throws and the catch below shows the message before any
                    // mapping is saved.
                    DialogResult = true;
                    AtualizarDadosEntidade();
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAdicionarChavePrimaria_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MontarControleComboBoxChavePrimaria(true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAdicionarTabelaDeDominio_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog receives the same Bind and may add entries to its auxiliary table
                // list.
                RelacionamentosTabelas relacionamentos = new RelacionamentosTabelas(this.Bind, this.TabelaseViews);
                relacionamentos.Owner = this;
                relacionamentos.ShowDialog();
                // After confirmation the tree is rebuilt and the attribute combos get a new list,
                // so columns of a newly joined table become selectable.
                if(relacionamentos.DialogResult == true)
                {
                    CarregaTabelasAuxiliares();
                    CorrigirItemSourceDosCampos();
                }               
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tbEditar_SelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // The legend is shown only on the first tab and the add-table button only on the
                // tab with index 3.
                if (tbEditar.SelectedIndex != 0)
                    stkLegenda.Visibility = Visibility.Hidden;
                else
                    stkLegenda.Visibility = Visibility.Visible;

                if (tbEditar.SelectedIndex == 3)
                    btnAdicionarTabelaDeDominio.Visibility = Visibility.Visible;
                else
                    btnAdicionarTabelaDeDominio.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void listaDeCampos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void listaDeCampos_GotMouseCapture(object sender, MouseEventArgs e)
        {

        }

        private void rtbComposicaoEtiqueta_PreviewDrop(object sender, DragEventArgs e)
        {
            try
            {
                RichTextBox rich = sender as RichTextBox;
                if (rich != null)
                {
                    // Skipped when the sender is not a RichTextBox, leaving the previous position.
                    posicaoDrop = rich.CaretPosition;
                }
                // The first call lets WPF insert the dragged text and sets the flag; the next call
                // marks the event handled, which blocks that insertion, and clears the flag again.
                if (dropped == false)
                {
                    dropped = true;
                }
                else
                {
                    e.Handled = true;
                    dropped = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void label_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    Label label = sender as Label;
                    // Drag data is the label text in braces, e.g. a label showing "Nome" drags
                    // "{Nome}" as a copy; DoDragDrop returns only when the drag ends.
                    DragDrop.DoDragDrop(this, "{" + label.Content.ToString() + "}", System.Windows.DragDropEffects.Copy);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void label_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Releases the capture taken in label_MouseDown, so later mouse input goes back to
                // normal hit testing.
                if (((UIElement)sender).IsMouseCaptured)
                    Mouse.Capture(null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Label label = sender as Label;
                // The check is on the window, not on the label, so the label captures the mouse
                // unless the window itself holds the capture.
                if (!this.IsMouseCaptured)
                    label.CaptureMouse();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Formatar_Etiqueta"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void cbMostrarTitulos_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void cbMostrarTitulos_Unchecked(object sender, RoutedEventArgs e)
        {

        }
      
        private void BtnRemoverChavePrimaria_Click(object sender,RoutedEventArgs e) 
        {
            try
            {
                // Each key row is the StackPanel built by MontarControleComboBoxChavePrimaria, so
                // the button's parent is the whole row, combo included.
                var control = (sender as Button).Parent as StackPanel;
                spChavesPrimarias.Children.Remove(control);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void MiEditar_Click(object sender, RoutedEventArgs e) 
        {
            try
            {
                // The selected node's Tag is the BindProxyTabelaAuxiliar set in
                // CarregaTabelasAuxiliares; a child node has no such Tag.
                var bindTabelasAuxiliares = (tvTabelasAcessorias.SelectedItem as TreeViewItem).Tag as BindProxyTabelaAuxiliar;
               
                RelacionamentosTabelas relacionamentos = new RelacionamentosTabelas(this.Bind, this.TabelaseViews,bindTabelasAuxiliares);
                if (relacionamentos.ShowDialog() != true)
                {
                    return;
                }             
                // The dialog's list replaces the bind's list, and the edited table is found again
                // by IdTabelaParaSQL so the node shows the new object.
                Bind.BindTabelasAuxiliares = relacionamentos.Bind.BindTabelasAuxiliares;
                bindTabelasAuxiliares = Bind.BindTabelasAuxiliares.FirstOrDefault(x => x.IdTabelaParaSQL == bindTabelasAuxiliares.IdTabelaParaSQL);
                var treeItem = (tvTabelasAcessorias.SelectedItem as TreeViewItem);
                // Keeps the "Name (Join)" header format of CarregaTabelasAuxiliares, which
                // btnRemoverTabelaAuxiliar parses to find the table.
                treeItem.Header = $"{bindTabelasAuxiliares.NomeTabela} ({bindTabelasAuxiliares.TipoJoin})";
                treeItem.Tag = bindTabelasAuxiliares;
                treeItem.IsExpanded = true;
                treeItem.FontSize = 11;
                // Join key child nodes are rebuilt from the edited table, one "main.field =
                // linked.field" line per connection key.
                treeItem.Items.Clear();
                foreach (var chave in bindTabelasAuxiliares.ChavesConexao)
                {
                    TreeViewItem tviTabela = new TreeViewItem();
                    tviTabela.Header = $"{chave.NomeTabelaPrincipal}.{chave.NomeCampoTabelaPrincipal} = {chave.NomeTabelaLigada}.{chave.NomeCampoTabelaLigada}";
                    tviTabela.Style = Application.Current.Resources["MaterialDesignTreeViewItem"] as Style;
                    tviTabela.FontSize = 11;
                    (treeItem).Items.Add(tviTabela);
                }
                
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
         
        private void btnRemoverTabelaAuxiliar(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender == null)
                    return;

                if (tvTabelasAcessorias.SelectedItem == null)
                    return;

                var treeItem = tvTabelasAcessorias.SelectedItem as TreeViewItem;
                // Takes the text before the first '(' and trims the end, e.g. "Pedidos (LEFT)"
                // gives "Pedidos".
                var nomeTabela = treeItem.Header.ToString().Split('(')[0].TrimEnd();

                if (CbMessageBox.Show(Lang.Message("Deseja_remover_a_relacao_da_tabela_acessoria_P0", nomeTabela),Lang.Label("Remover_tabela"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                    return;

                // Matches by name, so the first auxiliary table with that name is the one removed.
                var bindRemover = Bind.BindTabelasAuxiliares.FirstOrDefault(x => x.NomeTabela == nomeTabela);

                // Refuses removal while any other auxiliary table has a connection key that names
                // this table as its main or its linked side.
                if (Bind.BindTabelasAuxiliares.FirstOrDefault(bin => bin.IdTabelaParaSQL != bindRemover.IdTabelaParaSQL &&
                bin.ChavesConexao.Any(cha => cha.NomeTabelaPrincipal == bindRemover.NomeTabela || cha.NomeTabelaLigada == bindRemover.NomeTabela)) != null)
                {
                    CbMessageBox.Show(Lang.Message("A_tabela_selecionada_esta_sendo_utilizada_em_outra_relacao_Remova_a_relacao_antes_de_excluir_esta_tabela"),Lang.Label("Remover_tabela"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // Checks the mappings stored in Bind.BindAtributos, which AtualizarDadosEntidade
                // rewrites only on Confirm, so choices made in the combos of this window are not
                // part of the check.
                if(Bind.BindAtributos.FirstOrDefault(bin => bin.CampoProxy.NomeTabelaProxy == bindRemover.NomeTabela) != null)
                {
                    CbMessageBox.Show(Lang.Message("A_tabela_selecionada_está_sendo_utilizada_nos_atributos_Remova_a_sua_referencia_nos_atributos_antes_de_excluir_esta_tabela"), Lang.Label("Remover_tabela"), MessageBoxBotao.OK,MessageBoxImagem.Aviso);
                    return;
                }

                Bind.BindTabelasAuxiliares.Remove(bindRemover);
                tvTabelasAcessorias.Items.Remove(treeItem);


                // The tree is rebuilt and the combos get a list without the removed table's
                // columns.
                CarregaTabelasAuxiliares();
                CorrigirItemSourceDosCampos();
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TviTabela_MouseRightButtonUp(object sender, MouseButtonEventArgs e) 
        {
            try
            {
                if (sender == null)
                    return;
                var treeItem = (sender as TreeViewItem);

                if (treeItem == null)
                    return;

                // Selects the clicked node before its context menu opens, because the Edit and
                // Remove handlers act on SelectedItem.
                if (!treeItem.IsSelected)
                    treeItem.IsSelected = true;

            }catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void MontarCamposEspecificos()
        {
            // The list includes auxiliary table columns, so a specific attribute can map to a
            // joined table.
            List<string> tabelasECampos = GetListaCamposETabelasPelosBinds(true);
            this.EntidadeVisual.Entidade.GetJAtributos();

            // Only visible attributes get a combo, and each one is marked editable on the model
            // object before its combo is created.
            foreach (var atributoModelo in EntidadeModelo.Atributos.Where(atr => atr.Visivel))
            {
                // Torna o atributo editável
                atributoModelo.Editavel = true;

                // Cria o comboBox
                var cbo = AtributoUIHelper.CriarComboBoxAtributoBasesIntegradas(atributoModelo, tabelasECampos);
                // Shows the stored mapping as "table.field", e.g. Clientes.NOME; with no mapping
                // for the attribute FirstOrDefault gives null.
                cbo.Text = Bind.BindAtributos.Where(z => z.NomeAtributoCaseboard == atributoModelo.Nome).Select(z => z.CampoProxy.NomeTabelaProxy + "." + z.CampoProxy.NomeCampoProxy)?.FirstOrDefault();

                //Adiciona ao stackPanel de campos
                spAtributosEspecificos.Children.Add(cbo);
            }
        }

        private void MontarCamposPadrao()
        {
            List<string> tabelasECampos = GetListaCamposETabelasPelosBinds(true);
            this.EntidadeVisual.Entidade.GetJAtributos();

            // Standard attributes are filtered on both Visivel and Editavel, and the model's flags
            // are left unchanged.
            foreach (var atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(false,false).Where(atr => atr.Visivel && atr.Editavel))
            {
                // Cria o comboBox
                var cbo = AtributoUIHelper.CriarComboBoxAtributoBasesIntegradas(atributoModelo, tabelasECampos);
                cbo.Text = Bind.BindAtributos.Where(z => z.NomeAtributoCaseboard == atributoModelo.Nome).Select(z => z.CampoProxy.NomeTabelaProxy + "." + z.CampoProxy.NomeCampoProxy)?.FirstOrDefault();

                //Adiciona ao stackPanel de campos
                spAtributosPadrao.Children.Add(cbo);
            }
        }

        private void MontarCamposChavePrimaria() 
        {
            // Each stored key gets a row with a remove button and its "table.field" preselected.
            if(Bind.BindChavePrimaria.Count > 0)
            {
                foreach (var chave in Bind.BindChavePrimaria)
                {
                    MontarControleComboBoxChavePrimaria(true, chave.NomeTabelaProxy +"."+chave.NomeCampoProxy);
                }
            }
            else
                MontarControleComboBoxChavePrimaria(false);
        }
        private void MontarControleComboBoxChavePrimaria(bool mostrarBotaoRemover = false,string itemSelecionado ="") 
        {
            StackPanel stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;
            //ComboBox
            ComboBox cbo = new ComboBox();
            cbo.Width = 310;
            cbo.ItemsSource = null;
            // Key combos list only main table columns, because usarTabelasAuxiliares is false.
            cbo.ItemsSource = GetListaCamposETabelasPelosBinds(false);
            // Selection works by string equality, so a stored key whose table is not the main
            // proxy table matches no entry and stays unselected.
            if(!string.IsNullOrEmpty(itemSelecionado))
                cbo.SelectedItem = itemSelecionado;
            cbo.Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as Style;
            stackPanel.Children.Add(cbo);
           
            //Botao 
            Button btn = new Button();
            btn.Style = Application.Current.Resources["MaterialDesignIconButton"] as Style;
            btn.Height = 17;
            btn.Width = 17;
            btn.Content = new MaterialDesignThemes.Wpf.PackIcon() {
                Kind = MaterialDesignThemes.Wpf.PackIconKind.TrashOutline, Height = 17, Width = 17,
                Foreground = Application.Current.Resources["Vermelho4Sec"] as SolidColorBrush ,HorizontalAlignment=HorizontalAlignment.Center,VerticalAlignment=VerticalAlignment.Center
            };
            btn.Margin = new Thickness(5, 0, 5, 0);
            // The button stays in the row even when collapsed; only its visibility depends on the
            // flag.
            btn.Visibility = mostrarBotaoRemover == false ? Visibility.Collapsed : Visibility.Visible;
            btn.Click += new RoutedEventHandler(BtnRemoverChavePrimaria_Click); 
            stackPanel.Children.Add(btn);
            // Rows are appended, so keys keep the order in which they were added.
            spChavesPrimarias.Children.Add(stackPanel);
           
        }
        public void PreencherCamposEtiqueta(Dictionary<string, string> campos)
        {
        }

        public Dictionary<string, string> ListarCamposVisiveis()
        {
            Dictionary<string,string> listaDeCampos = new Dictionary<string, string>();

            foreach (var atributo in EntidadeModelo.Atributos.Where(atr=>atr.Visivel))
            {
                // Dictionary.Add throws on a repeated attribute name, so two visible attributes
                // with the same Nome make the constructor fail.
                listaDeCampos.Add(atributo.Nome, atributo.NomeExibicao);
            }

            return listaDeCampos;
        }

        public void PreencherTextoFormatacaoEtiquetas()
        {
        }

        private void AtualizarDadosEntidade()
        {
            // Attribute mappings and primary keys are rebuilt from the combos each time, and
            // duplicate keys are skipped by the Any check.
            Bind.BindAtributos.Clear();
            foreach (var item in spAtributosEspecificos.Children.OfType<ComboBox>()) 
            {
                // A combo left on the blank first entry, or with nothing selected, adds no mapping
                // for its attribute.
                if(item.SelectedItem != null && !string.IsNullOrEmpty(item.SelectedItem.ToString()))
                {
                    var campos = new BindProxyFields();
                    campos.NomeAtributoCaseboard = (item.Tag as AtributoModelo).Nome;
                    campos.CampoProxy = new CampoProxy();
                    // The text before the first dot is the table and the piece after it is the
                    // field, e.g. "Pedidos.VALOR" gives Pedidos and VALOR.
                    campos.CampoProxy.NomeTabelaProxy = item.SelectedItem?.ToString().Split('.')[0];
                    campos.CampoProxy.NomeCampoProxy = item.SelectedItem?.ToString().Split('.')[1];
                    // The column type comes from the first matching metadata row, and is null when
                    // none matches.
                    campos.CampoProxy.TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == campos.CampoProxy.NomeTabelaProxy && tab.NomeColuna == campos.CampoProxy.NomeCampoProxy)?.TipoColuna;
                    // Only columns outside the main table get an IdTabelaAuxiliar, taken from the
                    // first auxiliary table with that name; with no match it is null.
                    if (campos.CampoProxy.NomeTabelaProxy != Bind.TabelaProxy)
                        campos.CampoProxy.IdTabelaAuxiliar = Bind.BindTabelasAuxiliares.FirstOrDefault(tab=>tab.NomeTabela == campos.CampoProxy.NomeTabelaProxy)?.IdTabelaParaSQL;

                    Bind.BindAtributos.Add(campos);
                }
            }
            foreach (var item in spAtributosPadrao.Children.OfType<ComboBox>())
            {
                if (item.SelectedItem != null && !string.IsNullOrEmpty(item.SelectedItem.ToString()))
                {
                    var campos = new BindProxyFields();
                    campos.NomeAtributoCaseboard = (item.Tag as AtributoModelo).Nome;
                    campos.CampoProxy = new CampoProxy();
                    campos.CampoProxy.NomeTabelaProxy = item.SelectedItem?.ToString().Split('.')[0];
                    // Standard attributes take the table from the prefix of the chosen entry, so a
                    // column of an auxiliary table gets its IdTabelaAuxiliar two lines below.
                    campos.CampoProxy.NomeCampoProxy = item.SelectedItem?.ToString().Split('.')[1];
                    campos.CampoProxy.TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == campos.CampoProxy.NomeTabelaProxy && tab.NomeColuna == campos.CampoProxy.NomeCampoProxy)?.TipoColuna;
                    if (campos.CampoProxy.NomeTabelaProxy != Bind.TabelaProxy)
                        campos.CampoProxy.IdTabelaAuxiliar = Bind.BindTabelasAuxiliares.FirstOrDefault(tab => tab.NomeTabela == campos.CampoProxy.NomeTabelaProxy)?.IdTabelaParaSQL;

                    Bind.BindAtributos.Add(campos);
                }
            }

            Bind.BindChavePrimaria.Clear();
            foreach (var item in spChavesPrimarias.Children.OfType<StackPanel>())
            {
                var combobox = item.Children.OfType<ComboBox>().FirstOrDefault();
                if (combobox != null && combobox.SelectedItem != null && !string.IsNullOrEmpty(combobox.SelectedItem.ToString()))
                {
                    CampoProxy chave = new CampoProxy();
                    // The table is always the main proxy table, whatever prefix the selected entry
                    // has; only the field part is read from it.
                    chave.NomeTabelaProxy = Bind.TabelaProxy;
                    chave.NomeCampoProxy = combobox.SelectedItem?.ToString().Split('.')[1];
                    chave.TipoCampoProxy = TabelaseViews.FirstOrDefault(tab => tab.NomeTabela == chave.NomeTabelaProxy && tab.NomeColuna == chave.NomeCampoProxy)?.TipoColuna;
                    if (!string.IsNullOrEmpty(chave.NomeCampoProxy) && Bind.BindChavePrimaria.Any(x=>x.NomeCampoProxy == chave.NomeCampoProxy && x.NomeTabelaProxy ==chave.NomeTabelaProxy) == false)
                         Bind.BindChavePrimaria.Add(chave);
                }
            }
        }
        private void CarregaTabelasAuxiliares() 
        {
            // Rebuilds the whole tree from Bind.BindTabelasAuxiliares, so nodes always mirror the
            // list.
            tvTabelasAcessorias.Items.Clear();
            foreach (var bindTabelaAuxiliar in Bind.BindTabelasAuxiliares)
            {
                TreeViewItem tviPrincipal = new TreeViewItem();
                tviPrincipal.Header = $"{bindTabelaAuxiliar.NomeTabela} ({bindTabelaAuxiliar.TipoJoin})";
                // The Tag holds the bind object that MiEditar_Click passes to the edit dialog.
                tviPrincipal.Tag = bindTabelaAuxiliar;
                tviPrincipal.Style = Application.Current.Resources["MaterialDesignTreeViewItem"] as Style;
                tviPrincipal.IsExpanded = true;
                tviPrincipal.FontSize = 11;

                tviPrincipal.MouseRightButtonUp += new MouseButtonEventHandler(TviTabela_MouseRightButtonUp);
                
                // Every table node gets its own context menu with Edit and Remove, both acting on
                // the selected node.
                tviPrincipal.ContextMenu = ContextMenuHelper.CriarMenuDeContexto();
                ContextMenuHelper.CriarItem(Lang.Label("Editar"), tviPrincipal.ContextMenu, "Editar", new RoutedEventHandler(MiEditar_Click));
                ContextMenuHelper.CriarItem(Lang.Label("Remover_tabela"), tviPrincipal.ContextMenu, "Excluir", new RoutedEventHandler(btnRemoverTabelaAuxiliar));

                foreach (var chave in bindTabelaAuxiliar.ChavesConexao)
                {
                    TreeViewItem tviChaves = new TreeViewItem();
                    // One child per connection key, e.g. "Clientes.ID = Pedidos.CLIENTE_ID".
                    tviChaves.Header = $"{chave.NomeTabelaPrincipal}.{chave.NomeCampoTabelaPrincipal} = {chave.NomeTabelaLigada}.{chave.NomeCampoTabelaLigada}";
                    tviChaves.Style = Application.Current.Resources["MaterialDesignTreeViewItem"] as Style;
                    tviChaves.FontSize = 11;
                    tviPrincipal.Items.Add(tviChaves);
                }
                tvTabelasAcessorias.Items.Add(tviPrincipal);
            }
        }
        private bool ValidaCampos()
        {
            // Only specific attributes are checked for Obrigatorio; standard attributes are not
            // validated.
            foreach (var item in spAtributosEspecificos.Children.OfType<ComboBox>()) 
            {
                // SelectedValue is used here while saving uses SelectedItem. The empty first entry
                // counts as no selection, so a required field left on "" fails this check.
                if ((item.Tag as AtributoModelo).Obrigatorio && string.IsNullOrEmpty(item.SelectedValue?.ToString()))
                {
                    CbMessageBox.Show(Lang.Message("Todos_os_campos_obrigatorios_devem_estar_preenchidos"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }
            foreach (var item in spChavesPrimarias.Children.OfType<StackPanel>())
            {
                var combobox = item.Children.OfType<ComboBox>().FirstOrDefault();
               
                // Every key row must have a non-empty selection, so the default empty row blocks
                // Confirm until a column is chosen or the row is removed.
                if (string.IsNullOrEmpty(combobox.SelectedValue?.ToString()))
                {
                    CbMessageBox.Show(Lang.Message("Defina_uma_chave_primaria_antes_de_aplicar"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }
            return true;
        }
        private List<string> GetListaCamposETabelasPelosBinds(bool usarTabelasAuxiliares = true) 
        {
            // Main table columns come first as "table.column", in TabelaseViews order.
            List<string> tabelasECampos = TabelaseViews.Where(tab => tab.NomeTabela == Bind.TabelaProxy).Select(x => x.NomeTabela + "." + x.NomeColuna).ToList();
            if (Bind.BindTabelasAuxiliares.Any() && usarTabelasAuxiliares)
            {
                foreach (var bindTabelaAuxiliar in Bind.BindTabelasAuxiliares)
                {
                    // Each auxiliary table adds its columns in list order, e.g. main Clientes (ID,
                    // NOME) and auxiliary Pedidos (ID) give "Clientes.ID", "Clientes.NOME",
                    // "Pedidos.ID".
                    tabelasECampos.AddRange(TabelaseViews.Where(tab => tab.NomeTabela == bindTabelaAuxiliar.NomeTabela).Select(x => x.NomeTabela + "." + x.NomeColuna).ToList());
                }
            }
            // The blank first entry is the combo choice for no mapping, which the save and
            // validation code treat as unselected.
            tabelasECampos.Insert(0, "");
            return tabelasECampos;
        }
        private void CorrigirItemSourceDosCampos() 
        {
            // All attribute combos share this one list instance; key combos are not refreshed
            // because they only list main table columns.
            List<string> tabelasECampos = GetListaCamposETabelasPelosBinds(true);
            foreach (var cbo in spAtributosEspecificos.Children.OfType<ComboBox>())
            {
                cbo.ItemsSource = tabelasECampos;
            }
            foreach (var cbo in spAtributosPadrao.Children.OfType<ComboBox>())
            {
                cbo.ItemsSource = tabelasECampos;
            }
        }
    }
}
