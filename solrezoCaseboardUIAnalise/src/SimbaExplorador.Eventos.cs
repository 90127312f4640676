/*
 * Event handlers for the analysis explorer window. They cover dropping tree items into the
 * analysis-structure tree, a right-click menu that removes a structure node alone or with its
 * children, and rebuilding the structure when the "only accounts with movement" checkbox changes.
 * Other handlers recount structure items when the count combo changes, run a text search over the
 * case tree, and switch display mode per item type. Search hits live in the shared
 * ListaItensResultado list, which txtPesquisa_KeyUp fills. The previous/next buttons walk that
 * list using the tree's selected item as the cursor, so a search must run before navigating. Each
 * handler catches exceptions and shows the message in a CbMessageBox.
 */
#pragma warning disable 3009
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Reflection;
using _solrezo.Languages;
using System.Windows.Documents;
using _solrezo.Caseboard.Entities;
using Syncfusion.UI.Xaml.ScrollAxis;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Data.Extensions;
using System.Windows.Input;
using Syncfusion.Windows.Shared;
using System.Data;
using Syncfusion.Windows.Controls.Gantt;
using System.Windows.Media;
using System.Transactions;
using _solrezo.Caseboard.SEC;
using Syncfusion.UI.Xaml.Spreadsheet;
using _solrezo.Caseboard.DAL;
using Syncfusion.UI.Xaml.Diagram;
using Npgsql;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.ToolTip;
using System.Windows.Forms.VisualStyles;
using System.Windows.Media.Animation;
using Syncfusion.Windows.Tools.Controls;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.StartPanel;
using System.Data.Odbc;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para SimbaExplorador.xaml
    /// </summary>
    public partial class SimbaExplorador : ChromelessWindow
    {
        #region COMANDOS

        /// <summary>
        /// Static routed commands, one per action; being static, the same command objects are
        /// shared by every instance of the window.
        /// </summary>
        public static RoutedCommand btnConfigurarEtiqueta = new RoutedCommand();
        public static RoutedCommand btnAnaliseDeVinculos = new RoutedCommand();
        public static RoutedCommand btnTransasoesAnaliseDeVinculos = new RoutedCommand();
        public static RoutedCommand btnGraficoTransacoes = new RoutedCommand();
        public static RoutedCommand btnPadroesTransacoes = new RoutedCommand();
        public static RoutedCommand btnCheckinItens = new RoutedCommand();
        public static RoutedCommand btnCheckinTransacoes = new RoutedCommand();
        public static RoutedCommand btnEnviarParaClipboard = new RoutedCommand();
        public static RoutedCommand btnExportarExtrato = new RoutedCommand();
        public static RoutedCommand btnExportarExtratosPorConta = new RoutedCommand();

        #endregion COMANDOS

        #region VARIÁVEIS PRIVADAS DE CLASSE

        /// <summary>
        /// Reflection handle to TreeView's non-public instance property IsSelectionChangeActive;
        /// GetProperty returns null if the runtime's TreeView has no such property.
        /// </summary>
        private static readonly PropertyInfo IsSelectionChangeActiveProperty = typeof(TreeView).GetProperty(
        "IsSelectionChangeActive", BindingFlags.NonPublic | BindingFlags.Instance);

        #endregion VARIÁVEIS PRIVADAS DE CLASSE

        #region EVENTOS

        /// <summary>
        /// 💥 DropEvent do tvItensDaEstrutura (Itens selecionados para definir a estrutura de análise)
        /// </summary>
        private void tvItensDaEstrutura_Drop(object sender, DragEventArgs e)
        {
            // Exceptions are shown to the user here instead of escaping into the drag-and-drop
            // machinery.
            try
            {
                // 💥 Seleciona TreeViewItem

                if (e.Data.GetDataPresent(typeof(TreeViewItem)))
                {

                    // GetDataPresent has already confirmed the payload is a TreeViewItem, so the
                    // cast yields the dragged node, which is appended to the analysis structure.
                    TreeViewItem droppedItem = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;

                    AdicionarItensNaEstruturaDeAnalise(droppedItem);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void tvItemEstrutura_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                
                // The source is the TreeViewItem itself, or a UCTreeViewItem inside it whose
                // Parent is taken as the node; if neither resolves to a TreeViewItem, node stays
                // null and no menu is shown.
                TreeViewItem node = e.Source as TreeViewItem;

                if (e.Source is UCTreeViewItem)
                {
                    node = ((e.Source as UCTreeViewItem).Parent) as TreeViewItem;
                }


                if (node != null)
                {
                    // The right-clicked node becomes the selection first, and marking the event
                    // handled keeps it from bubbling on to handlers on outer elements.
                    node.IsSelected = true;
                    e.Handled = true;

                    
                    // A new menu is built on every right-click, and each item carries the node in
                    // Tag so its click handler knows what to remove; FindResource throws if a
                    // style key is missing, which the catch reports.
                    ContextMenu menu = new ContextMenu();
                    menu.Style = grdMaster.FindResource("MDContextMenu") as Style;
                    MenuItem menuItemRemover = new MenuItem();
                    menuItemRemover.Header = Lang.Label("Remover_Somente_Selecionado");
                    menuItemRemover.Style = grdMaster.FindResource("MDContextMenuItem") as Style;
                    menuItemRemover.Tag = node;
                    menuItemRemover.Click += new RoutedEventHandler(menuRemoverItem_Click);
                    menu.Items.Add(menuItemRemover);

                    var menuItemRemoverComFilhos = new MenuItem();
                    menuItemRemoverComFilhos.Header = Lang.Label("Remover_Selecionado_com_Filhos");
                    menuItemRemoverComFilhos.Style = grdMaster.FindResource("MDContextMenuItem") as Style;
                    menuItemRemoverComFilhos.Tag = node;
                    menuItemRemoverComFilhos.Click += new RoutedEventHandler(menuRemoverItemEFilhos_Click);
                    menu.Items.Add(menuItemRemoverComFilhos);

                    // The menu is opened immediately and then also attached to the node as its
                    // ContextMenu.
                    menu.IsOpen = true;
                    node.ContextMenu = menu;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }


        }

        private void menuRemoverItemEFilhos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var sen = sender as MenuItem;
                if (sen != null)
                {
                    // true removes the node together with all its descendants; counts are
                    // recomputed only when the count combo is past index 0, since index 0 skips
                    // counting.
                    RemoverItemDaDefinicaoDeEstrutura(sen.Tag as TreeViewItem, true);
                    if (cbContarItens.SelectedIndex > 0)
                    {
                        AplicarContagemNosItensDaEstrutura();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void menuRemoverItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var sen = sender as MenuItem;
                if (sen != null)
                {
                    // false removes only this node; afterwards the entity details box is emptied
                    // by selecting all of its content and replacing it with an empty string.
                    RemoverItemDaDefinicaoDeEstrutura(sen.Tag as TreeViewItem, false);
                    rchDetalhesDasEntidades.SelectAll();
                    rchDetalhesDasEntidades.Selection.Text = "";
                    if (cbContarItens.SelectedIndex > 0)
                    {
                        AplicarContagemNosItensDaEstrutura();
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }

        }


        private void chkSomenteContasComMovimentacao_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvItensDaEstrutura.Items.Count > 0)
                {
                    // Accounts are reloaded with the filter on, then the structure is rebuilt
                    // against the new data. The root (Items[0]) and all its descendants are
                    // captured first, with the root inserted at index 0 so it is re-added before
                    // its children. The whole tree is then removed and the captured list is
                    // re-inherited. Capturing must precede removal or the children would be lost.
                    CarregarContasAgenciasEPessoas(true);
                    List<TreeViewItem> ListaFilhos = new List<TreeViewItem>();
                    ListaFilhos = BuscarFilhosItemEstrutura(tvItensDaEstrutura.Items[0] as TreeViewItem);
                    TreeViewItem EstruturaNomeDoCaso = tvItensDaEstrutura.Items[0] as TreeViewItem;
                    ListaFilhos.Insert(0, EstruturaNomeDoCaso);
                    //Removendo toda a estrutura dos treeviews
                    RemoverItemDaDefinicaoDeEstrutura(EstruturaNomeDoCaso, true);
                    //Herdando os mesmos filhos novamente
                    HerdarItensFilhosTreeView(ListaFilhos);
                }


            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void chkSomenteContasComMovimentacao_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tvItensDaEstrutura.Items.Count > 0)
                {
                    // Same rebuild as the Checked handler, but the accounts are reloaded with the
                    // filter off.
                    CarregarContasAgenciasEPessoas(false);
                    List<TreeViewItem> ListaFilhos = new List<TreeViewItem>();
                    ListaFilhos = BuscarFilhosItemEstrutura(tvItensDaEstrutura.Items[0] as TreeViewItem);
                    TreeViewItem EstruturaNomeDoCaso = tvItensDaEstrutura.Items[0] as TreeViewItem;
                    ListaFilhos.Insert(0, EstruturaNomeDoCaso);
                    //Removendo toda a estrutura dos treeviews
                    RemoverItemDaDefinicaoDeEstrutura(EstruturaNomeDoCaso, true);
                    //Herdando os mesmos filhos novamente
                    HerdarItensFilhosTreeView(ListaFilhos);
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }


        }

        private void cbContarItens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Counts are recomputed on every selection change, including a change back to
                // index 0.
                AplicarContagemNosItensDaEstrutura();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void txtPesquisa_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // An empty case tree disables both navigation buttons and skips the search.
                if (tvEstruturaDoCaso.Items.Count == 0)
                {
                    btnResultadoAnterior.IsEnabled = false;
                    btnResultadoPosterior.IsEnabled = false;
                    return;
                }


                // Old hits are deselected and their yellow highlight removed before the list is
                // cleared, so no stale highlight remains in the tree.
                ListaItensResultado.ForEach(item => { item.IsSelected = false; });

                ListaItensResultado.ForEach(item => { item.Background = Brushes.Transparent; });

                ListaItensResultado.Clear();

                // The search term is uppercased before being passed to the tree search.
                string SearchVal = tbPesquisa.Text.ToUpper();

                if (SearchVal == "")
                {
                    ListaItensResultado.ForEach(item => { item.IsSelected = false; });

                    ListaItensResultado.ForEach(item => { item.Background = Brushes.Transparent; });

                    ListaItensResultado.Clear();

                    // An empty search term clears the details box and disables navigation, leaving
                    // no active result.
                    rchDetalhesDasEntidades.SelectAll();
                    rchDetalhesDasEntidades.Selection.Text = "";

                    btnResultadoAnterior.IsEnabled = false;
                    btnResultadoPosterior.IsEnabled = false;
                    return;
                }

                // Searches tvEstruturaDoCaso starting at level 0 and fills ListaItensResultado
                // with the matching nodes.
                BuscarItemNaEstrutura(SearchVal, 0, tvEstruturaDoCaso);

                // The first hit is scrolled into view, selected and highlighted yellow. Previous
                // is disabled because the cursor is at index 0, and next is enabled only with two
                // or more hits: with 3 hits, next is enabled; with 1, both stay disabled.
                if (ListaItensResultado.Count != 0)
                {
                    ListaItensResultado[0].BringIntoView();
                    ListaItensResultado[0].IsSelected = true;
                    ListaItensResultado[0].Background = Brushes.Yellow;
                    btnResultadoAnterior.IsEnabled = false;
                    if (ListaItensResultado.Count == 1)
                    {
                        btnResultadoPosterior.IsEnabled = false;
                    }
                    else
                    {
                        btnResultadoPosterior.IsEnabled = true;
                    }
                }
                else
                {
                    rchDetalhesDasEntidades.SelectAll();
                    rchDetalhesDasEntidades.Selection.Text = "";
                }

                // Forces a synchronous layout pass of the tree after the selection and highlight
                // changes.
                tvEstruturaDoCaso.UpdateLayout();




            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }        

        /// <summary>
        /// Evento Click do Botão btnResultadoAnterior
        /// </summary>
        private void btnResultadoAnterior_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The cursor is the selected node's position in the hit list. If the user selected
                // a node outside the list, IndexOf returns -1, and GetRange then throws; a null
                // selection makes the cast's Background access throw. Both are shown by the catch.
                int CurrentIndex = ListaItensResultado.IndexOf((TreeViewItem)tvEstruturaDoCaso.SelectedItem);
                ((TreeViewItem)tvEstruturaDoCaso.SelectedItem).Background = Brushes.Transparent;
                int NextIndex = CurrentIndex - 1;
                btnResultadoPosterior.IsEnabled = true;

                ListaItensResultado.ForEach(item => { item.IsSelected = false; });


                // GetRange(NextIndex, 1)[0] is the hit at NextIndex. With hits 0..2 and the cursor
                // at 2, NextIndex is 1, so next was re-enabled above; reaching index 0 disables
                // previous.
                var AuxPesquisa = ListaItensResultado.GetRange(NextIndex, 1)[0];
                AuxPesquisa.BringIntoView();
                AuxPesquisa.IsSelected = true;
                AuxPesquisa.Background = Brushes.Yellow;

                if (NextIndex == 0)
                {
                    btnResultadoAnterior.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Evento Click do Botão btnResultadoPosterior
        /// </summary>
        private void btnResultadoPosterior_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int CurrentIndex = ListaItensResultado.IndexOf((TreeViewItem)tvEstruturaDoCaso.SelectedItem);
                ((TreeViewItem)tvEstruturaDoCaso.SelectedItem).Background = Brushes.Transparent;
                // Moves the cursor one hit forward. With 3 hits and the cursor at 1, NextIndex is
                // 2, which equals Count - 1, so next is disabled. Previous is always re-enabled
                // because an earlier hit now exists.
                int NextIndex = CurrentIndex + 1;


                ListaItensResultado.ForEach(item => { item.IsSelected = false; });

                var AuxPesquisa = ListaItensResultado.GetRange(NextIndex, 1)[0];
                AuxPesquisa.BringIntoView();
                AuxPesquisa.IsSelected = true;
                AuxPesquisa.Background = Brushes.Yellow;

                if (NextIndex == ListaItensResultado.Count - 1)
                {
                    btnResultadoPosterior.IsEnabled = false;
                }

                btnResultadoAnterior.IsEnabled = true;


            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void ckExpandirVisualizacao_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var checkbox = (sender as CheckBox);

                // Changes to the checkbox are ignored while it is not visible.
                if (!checkbox.IsVisible)
                    return;

                // IsChecked.Value throws if the checkbox is in the null (indeterminate) state, and
                // Tag must hold a TipoItemSimba or the cast throws. The item type is converted to
                // its model string before the display mode is switched.
                bool Ischecked = checkbox.IsChecked.Value;
                TipoItemSimba ttv = (TipoItemSimba)checkbox.Tag;
                var TipoItemModelo = GetStringTipoDeItemSimba(ttv);
                AlterarModeDeExibicaoDaEstruturaDeAnalise(Ischecked, TipoItemModelo);
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, errors here are shown with the Simba title, an OK
                // button and an error icon.
                CbMessageBox.Show(ex.Message, Lang.Label("Simba"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion EVENTOS






    }

}
