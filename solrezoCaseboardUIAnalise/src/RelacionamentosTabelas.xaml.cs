/*
 * Dialog that defines how an auxiliary table (TabelaB) joins the proxy's main table (TabelaA): the
 * user picks a join type and a table, then builds rows that each pair an auxiliary field with a
 * principal field. In edit mode the constructor preloads an existing auxiliary bind and locks the
 * join type and table. On confirm, ValidaCampos checks the rows, and GravaBind reads them back in
 * child order to build a BindProxyTabelaAuxiliar. GravaBind then adds that object to
 * Bind.BindTabelasAuxiliares or replaces the entry with the same table name.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class RelacionamentosTabelas : ChromelessWindow
    {
        public List<BasesIntegradasDadosTabelasView> TabelaseViews { get; set; }
        public string TabelaA { get; set; }
        public string TabelaB { get; set; }
        public BindProxyItem Bind { get; set; }
        public bool Editar { get; set; }
        public string IdTabelaBindEditar { get; set; }
        public RelacionamentosTabelas(BindProxyItem _bind, List<BasesIntegradasDadosTabelasView> _tabelaseViews, BindProxyTabelaAuxiliar bindEditar = null)
        {
            InitializeComponent();
            Bind = _bind;
            TabelaA = Bind.TabelaProxy;
            TabelaseViews = _tabelaseViews;
            // TabelaseViews holds one entry per column, so table names repeat and are made
            // distinct for the table list.
            cbTabelaB.ItemsSource = TabelaseViews.Select(x => x.NomeTabela).Distinct().ToList();
            cbTabelaB.SelectedIndex = -1;
            if (bindEditar != null)
            {                
                // TabelaB is set only in cbTabelaB_SelectionChanged, so selecting the table while
                // loading must raise that event before MontarCampos reads TabelaB. The empty row
                // that handler adds is removed by the Clear that follows.
                CarregarBindsTabelasAuxiliares(bindEditar);
                Editar = true;
                // Keeping the id lets GravaBind give the rebuilt bind the same IdTabelaParaSQL as
                // the one being edited.
                IdTabelaBindEditar = bindEditar.IdTabelaParaSQL;
            }
        }
        private void CarregarBindsTabelasAuxiliares(BindProxyTabelaAuxiliar bindEditar)
        {
            // The join type is matched by the item's displayed text; if no item matches, nothing
            // is selected.
            cbRelacionamento.SelectedItem = cbRelacionamento.Items.OfType<ComboBoxItem>().FirstOrDefault(i => i.Content.ToString() == bindEditar.TipoJoin);
            cbTabelaB.SelectedItem = bindEditar.NomeTabela;
            cbRelacionamento.IsEnabled = false;
            cbTabelaB.IsEnabled = false;
            stkCampos.Children.Clear();
            foreach (var chavesConexao in bindEditar.ChavesConexao)
            {
                MontarCampos(chavesConexao);
            }
        }
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidaCampos())
                return;
            GravaBind();
            // Only this path sets DialogResult to true; cancelling just closes the window, so a
            // modal caller sees a false result.
            this.DialogResult = true;
            this.Close();
        }
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void btnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            MontarCampos();
        }
        private void cbTabelaB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabelaB = cbTabelaB.SelectedItem.ToString();
            // Existing rows refer to the previously chosen table's columns, so they are discarded
            // and one empty row is started.
            stkCampos.Children.Clear();
            MontarCampos();
        }
        private void BtnRemover_Click(object sender, RoutedEventArgs e)
        {
            // The button's parent is the row StackPanel built in MontarCampos, so the whole pair
            // of fields is removed.
            stkCampos.Children.Remove((StackPanel)((Button)sender).Parent);
        }
        /// <summary>
        /// Builds one row of fields. When a saved relation is passed in, its fields are
        /// preselected.
        /// </summary>
        private void MontarCampos(BindProxyRelacaoTabelaAuxiliar? bindProxyRelacaoTabelaAuxiliar = null)
        {
            // The principal side offers the main table's columns plus those of every already-bound
            // auxiliary table, as "Tabela.Coluna"; for example, main table Clientes(Id) and bound
            // table Pedidos(ClienteId) give ["Clientes.Id","Pedidos.ClienteId"].
            var tabelasBind = Bind.BindTabelasAuxiliares.Select(x => x.NomeTabela).ToList();
            var camposTabelaA = TabelaseViews.Where(x => x.NomeTabela == TabelaA).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();
            foreach (var tabela in tabelasBind)
            {
                camposTabelaA.AddRange(TabelaseViews.Where(x => x.NomeTabela == tabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList());
            }
            // All entries share TabelaB, and OrderBy is stable, so the columns keep their source
            // order.
            var camposTabelaB = TabelaseViews.Where(x => x.NomeTabela == TabelaB).OrderBy(z => z.NomeTabela).Select(z => z.NomeTabela + "." + z.NomeColuna).ToList();
            var stk = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Width = 450,
                Margin = new Thickness(0, 0, 0, 10)
            };
            var cbTabelaPrincipal = new ComboBox()
            {
                ItemsSource = null
            };
            cbTabelaPrincipal.ItemsSource = camposTabelaA;
            if (bindProxyRelacaoTabelaAuxiliar != null)
            {
                // Matches both the table part and the column part, so tables sharing a column
                // name are told apart.
                cbTabelaPrincipal.SelectedItem = camposTabelaA.FirstOrDefault(x => x.Split('.')[0] == bindProxyRelacaoTabelaAuxiliar.NomeTabelaPrincipal && x.Split('.')[1] == bindProxyRelacaoTabelaAuxiliar.NomeCampoTabelaPrincipal);
            }
            cbTabelaPrincipal.IsReadOnly = true;
            cbTabelaPrincipal.Width = 200;
            cbTabelaPrincipal.Height = 45;
            cbTabelaPrincipal.Margin = new Thickness(10, 0, 0, 0);
            HintAssist.SetHint(cbTabelaPrincipal, Lang.Label("Campo_Tabela_Principal"));
            cbTabelaPrincipal.Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as Style;

            var cbTabelaAuxiliar = new ComboBox()
            {
                ItemsSource = null
            };
            cbTabelaAuxiliar.ItemsSource = camposTabelaB;
            if (bindProxyRelacaoTabelaAuxiliar != null)
            {
                // Only the column part is compared because every entry in this list belongs to
                // TabelaB.
                cbTabelaAuxiliar.SelectedItem = camposTabelaB.FirstOrDefault(x => x.Split('.')[1] == bindProxyRelacaoTabelaAuxiliar.NomeCampoTabelaLigada);
            }
            cbTabelaAuxiliar.Width = 200;
            cbTabelaAuxiliar.Height = 45;
            HintAssist.SetHint(cbTabelaAuxiliar, Lang.Label("Campo_Tabela_Auxiliar"));
            cbTabelaAuxiliar.Style = Application.Current.Resources["MaterialDesignFloatingHintComboBox"] as Style;

            var icon = new PackIcon()
            {
                Kind = PackIconKind.Close,
                Foreground = System.Windows.Media.Brushes.IndianRed,
                Width = 16,
                Height = 16
            };
            var btnRemover = new Button()
            {
                Width = 16,
                Height = 16,
                Padding = new Thickness(0),
                Margin = new Thickness(8, 0, 0, -15),
                Style = Application.Current.Resources["MaterialDesignFlatButton"] as Style,
                Content = icon
            };
            btnRemover.Click += BtnRemover_Click;

            // The order is significant: GravaBind treats the first combo box as the auxiliary
            // (linked) field and the second as the principal field.
            stk.Children.Add(cbTabelaAuxiliar);
            stk.Children.Add(cbTabelaPrincipal);
            stk.Children.Add(btnRemover);

            stkCampos.Children.Add(stk);
        }
        private bool ValidaCampos()
        {
            // Every child of stkCampos is a row from MontarCampos; with no rows at all, validation
            // passes.
            foreach (StackPanel item in stkCampos.Children)
            {
                foreach (ComboBox cb in item.Children.OfType<ComboBox>())
                {
                    if (cb.SelectedItem == null)
                    {
                        CbMessageBox.Show(Lang.Message("Todos_os_campos_devem_ser_preenchidos"));
                        return false;
                    }
                }
            }
            // The duplicate-table check is skipped when editing, because the edited table is
            // already in the list.
            if (!Editar)
            {
                if (Bind.BindTabelasAuxiliares.Where(x => x.NomeTabela == TabelaB).Count() > 0)
                {
                    CbMessageBox.Show(Lang.Message("Tabela_Auxiliar_P0_ja_foi_incluida", TabelaB));
                    return false;
                }
            }
            return true;
        }
        private void GravaBind()
        {
            // A fresh object is built on each save and replaces any existing entry, so the old key
            // list is not merged.
            BindProxyTabelaAuxiliar tabelaAuxiliar = new BindProxyTabelaAuxiliar();
            if (Editar)
            {
                tabelaAuxiliar.IdTabelaParaSQL = IdTabelaBindEditar;
            }
            tabelaAuxiliar.NomeTabela = TabelaB;
            tabelaAuxiliar.TipoJoin = ((ComboBoxItem)cbRelacionamento.SelectedValue).Content.ToString();
            foreach (StackPanel item in stkCampos.Children)
            {
                // The counter restarts for each row: 1 marks the auxiliary combo box and any later
                // one the principal combo box.
                int count = 1;
                BindProxyRelacaoTabelaAuxiliar bindJoinTabelaAuxiliar = new BindProxyRelacaoTabelaAuxiliar();
                foreach (ComboBox cb in item.Children.OfType<ComboBox>())
                {
                    if (!string.IsNullOrEmpty(cb.SelectedItem.ToString()))
                    {                        
                        // "Pedidos.ClienteId" splits into ["Pedidos","ClienteId"]; only the first
                        // two parts are used.
                        var vals = cb.SelectedItem.ToString().Split('.');
                        if (count == 1)
                        {
                            bindJoinTabelaAuxiliar.NomeTabelaLigada = vals[0];
                            bindJoinTabelaAuxiliar.NomeCampoTabelaLigada = vals[1];
                            var tabelaAux = Bind.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == bindJoinTabelaAuxiliar.NomeTabelaPrincipal);
                            if (tabelaAux != null)
                            {                               
                                bindJoinTabelaAuxiliar.IdTabelaPrincipal = tabelaAux.IdTabelaParaSQL;
                            }
                        }
                        else
                        {                            
                            bindJoinTabelaAuxiliar.NomeTabelaPrincipal = vals[0];
                            bindJoinTabelaAuxiliar.NomeCampoTabelaPrincipal = vals[1];
                            // When the principal field belongs to an already-bound auxiliary
                            // table, its SQL id is recorded. For a main-table field there is no
                            // match, and IdTabelaPrincipal is left unset.
                            var tabelaAux = Bind.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == bindJoinTabelaAuxiliar.NomeTabelaPrincipal);
                            if (tabelaAux != null)
                            {                                
                                bindJoinTabelaAuxiliar.IdTabelaPrincipal = tabelaAux.IdTabelaParaSQL;
                            }
                        }
                        count++;
                    }
                }
                // A row whose four names equal a pair already added is stored once.
                if (!tabelaAuxiliar.ChavesConexao.Any(z => z.NomeTabelaPrincipal == bindJoinTabelaAuxiliar.NomeTabelaPrincipal &&
                                                z.NomeCampoTabelaPrincipal == bindJoinTabelaAuxiliar.NomeCampoTabelaPrincipal &&
                                                z.NomeTabelaLigada == bindJoinTabelaAuxiliar.NomeTabelaLigada &&
                                                z.NomeCampoTabelaLigada == bindJoinTabelaAuxiliar.NomeCampoTabelaLigada))
                    tabelaAuxiliar.ChavesConexao.Add(bindJoinTabelaAuxiliar);
            }            
            // Replacing means removing the entry and appending the new one, so an edited table
            // moves to the end of the list.
            if (!Bind.BindTabelasAuxiliares.Any(x => x.NomeTabela == TabelaB))
                Bind.BindTabelasAuxiliares.Add(tabelaAuxiliar);
            else
            {
                Bind.BindTabelasAuxiliares.Remove(Bind.BindTabelasAuxiliares.FirstOrDefault(x => x.NomeTabela == TabelaB));
                Bind.BindTabelasAuxiliares.Add(tabelaAuxiliar);
            }
        }
    }
}
