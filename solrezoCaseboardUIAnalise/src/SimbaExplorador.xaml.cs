/*
 * Builds a user-defined analysis hierarchy. Item types (target, bank, branch, account, account
 * type) are added from an available list into a single-chain structure tree (tvItensDaEstrutura).
 * Each new level extends the case tree (tvEstruturaDoCaso) one level deeper with rows from the
 * in-memory tables dtPessoas, dtAtendimentos, dtAgencias and dtContas, matched through
 * dtRelacionamentos. The first type fills the case tree's top level via CarregarPrimeiroNivelCaso;
 * later types walk to the chain's last level, and CarregarProximoNivelCaso narrows the
 * relationship rows by each ancestor's tag before attaching children. Optional counting rewrites
 * case-tree headers with distinct descendant counts, and removal deletes matching case-tree nodes
 * and re-adds kept descendants.
 */
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Windows.Documents;
using System.Data;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;

using Image = System.Windows.Controls.Image;
using UserControl = System.Windows.Controls.UserControl;
using TextBox = System.Windows.Controls.TextBox;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class SimbaExplorador
    {
        #region Métodos

        #region Métodos gerais
        /// <summary>
        /// Método para carregar itens da esturura disponiveis e habilitar do modo de visualização
        /// </summary>
        private void InicializarModosDeVisualizacao()
        {
            // Hides all five view-mode checkboxes. AdicionarItensNaEstruturaDeAnalise shows each
            // one again, disabled, when its type enters the structure, and
            // RemoverItemDaDefinicaoDeEstrutura calls this reset once the structure tree is empty.
            ckAlvos.Visibility = Visibility.Collapsed;
            ckBancos.Visibility = Visibility.Collapsed;
            ckAgencias.Visibility = Visibility.Collapsed;
            ckContas.Visibility = Visibility.Collapsed;
            ckTiposDeConta.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Adiciona novos itens na lista de estrutura disponiveis para contagem.
        /// </summary>
        /// <param name="nomeItem">Item a adicionar</param>
        private void AdicionarItensDisponiveisParaEstrutura(String nomeItem, string icone, TipoItemSimba tipo)
        {
            // The header's text is the name that AdicionarItensNaEstruturaDeAnalise later reads
            // back and compares for duplicates, and the icon is shrunk to 14 pixels to fit the
            // row.
            var tvItem = new TreeViewItem() { Header = new UCTreeViewItem(nomeItem, icone) };
            ((UCTreeViewItem)tvItem.Header).imgImagem.Height = 14;
            tvItem.MouseMove += lbItemEstrutura_MouseMove;
            tvItem.MouseDoubleClick += lbItemEstrutura_MouseDoubleClick;
            // The Tag must hold a TipoItemSimba, because AdicionarItensNaEstruturaDeAnalise casts
            // tvItem.Tag straight to that enum and throws on anything else.
            tvItem.Tag = tipo;

            tviItensDisponiveis.Items.Add(tvItem);
        }

        /// <summary>
        /// Adiciona novos itens na combobox de itens para contagem.
        /// </summary>
        /// <param name="nomeItem">Item a adicionar</param>
        private void AdicionarItensDisponiveisParaContagem(String nomeItem, ItemParaContagem itemParaContagem)
        {
            // Entries are appended in call order, so the first one added lands at index 0, which
            // AdicionarItensNaEstruturaDeAnalise treats as no counting (it only counts when
            // SelectedIndex > 0).
            ItemCollection items = cbContarItens.Items;
            ComboBoxItem cbItemNovo = new ComboBoxItem();
            cbItemNovo.Content = nomeItem;
            // AplicarContagemNosItensDaEstrutura reads the ItemParaContagem back from the selected
            // ComboBoxItem's Tag, so every entry needs one.
            cbItemNovo.Tag = itemParaContagem;
            items.Add(cbItemNovo);
        }

        /// <summary>
        /// Adiciona os itens da Pasta de Trabalho na estrutura de Análise do Caso.
        /// </summary>
        /// <param name="tvItem">Item da Pasta de Trabalho a ser inserido na estrura.</param>
        private void AdicionarItensNaEstruturaDeAnalise(TreeViewItem tvItem)
        {
            // The header text is the item's identity in the structure: two items with the same
            // text are treated as the same level by the duplicate checks below.
            string itemName = ((UCTreeViewItem)tvItem.Header).tbTexto.Text;
            string itemImage = String.Empty;

            // A direct cast, so the dragged item's Tag must be a TipoItemSimba; an unknown enum
            // value falls through the switch with an empty image and no checkbox change.
            TipoItemSimba tipoItem = (TipoItemSimba)tvItem.Tag;
            // Each type picks the structure node's icon and reveals its view-mode checkbox,
            // disabled so it cannot be unticked while the type is part of the structure.
            switch (tipoItem)
            {
                case TipoItemSimba.Alvo:
                    itemImage = "Simba_Alvo_Cor";
                    ckAlvos.Visibility = Visibility.Visible;
                    ckAlvos.IsEnabled = false;
                    break;
                case TipoItemSimba.Banco:
                    itemImage = "Simba_Banco";
                    ckBancos.Visibility = Visibility.Visible;
                    ckBancos.IsEnabled = false;
                    break;
                case TipoItemSimba.Agencia:
                    itemImage = "Simba_Pasta_Amarela";
                    ckAgencias.Visibility = Visibility.Visible;
                    ckAgencias.IsEnabled = false;
                    break;
                case TipoItemSimba.Conta:
                    itemImage = "Simba_Conta";
                    ckContas.Visibility = Visibility.Visible;
                    ckContas.IsEnabled = false;
                    break;
                case TipoItemSimba.TipoDeConta:
                    itemImage = "Simba_Cor";
                    ckTiposDeConta.Visibility = Visibility.Visible;
                    ckTiposDeConta.IsEnabled = false;
                    break;
            }

            // The copy keeps the source's TipoItemSimba Tag, which CarregarPrimeiroNivelCaso and
            // RemoverItemDaDefinicaoDeEstrutura cast back later.
            var tvItemEstruturaTreeView = new TreeViewItem() { Header = new UCTreeViewItem(itemName, itemImage) };
            ((UCTreeViewItem)tvItemEstruturaTreeView.Header).imgImagem.Height = 14;
            tvItemEstruturaTreeView.Tag = tvItem.Tag;
            // Right-click on a structure node is wired here so the node can later be removed.
            tvItemEstruturaTreeView.MouseRightButtonUp += tvItemEstrutura_MouseRightButtonUp;
            //Verificando se é a primeira vez que está inserido uma estrutura
            if (tvItensDaEstrutura.Items.Count == 0)
            {
                // The first type becomes the root of the chain and the case tree is filled from
                // the full tables, with no relationship filtering.
                tvItensDaEstrutura.Items.Add(tvItemEstruturaTreeView);
                CarregarPrimeiroNivelCaso(tvItemEstruturaTreeView);
                AtualizarVisualizacaoDeItensDeEstrutura();
            }
            else
            {
                // Counts the structure levels above the insertion point, starting at 1 for the
                // root. Example: with Alvo > Banco already placed, adding Conta descends once, so
                // this ends at 2 and case-tree nodes two levels deep receive the new children.
                int nivelitemselecionado = 1;

                //Percorrendo a estrutura até o último nível; um item já presente não é inserido de novo
                TreeViewItem tvItemUltimoNivel = tvItensDaEstrutura.Items[0] as TreeViewItem;
                tvItemUltimoNivel.IsExpanded = true;
                // Adding a type already present anywhere in the chain is ignored, with nothing
                // inserted or reloaded.
                if (((UCTreeViewItem)tvItemUltimoNivel.Header).tbTexto.Text == itemName)
                {
                    return;
                }
                // Only the first child is followed, because the structure is kept as a single
                // chain and the new type always goes at the bottom.
                while (tvItemUltimoNivel.Items.Count > 0)
                {
                    tvItemUltimoNivel = tvItemUltimoNivel.Items[0] as TreeViewItem;
                    tvItemUltimoNivel.IsExpanded = true;
                    if (((UCTreeViewItem)tvItemUltimoNivel.Header).tbTexto.Text == itemName)
                    {
                        return;
                    }
                    nivelitemselecionado++;
                }
                tvItemUltimoNivel.Items.Add(tvItemEstruturaTreeView);
                tvItemUltimoNivel.IsExpanded = true;

                // True when a new Alvo has a Conta ancestor, or a new Conta has an Alvo ancestor.
                // It is passed on as inserirLabelTitularidade so the new children show their
                // relationship label. The test compares the translated labels, so it only fires
                // when the header text equals Lang.Label of the type.
                bool temCC = false;

                //VERIFICANDO SE É UMA CONTA OU UM ALVO, E SE O PAIS DELES É UMA CONTA OU ALVO, 
                //para inserir a titularidade dos itens
                if (itemName == Lang.Label("Alvo"))
                {
                    //verificar se é uma conta corrente
                    temCC = VerificaSeItemEPai(tvItemEstruturaTreeView, Lang.Label("Conta"));
                }
                else if (itemName == Lang.Label("Conta"))
                {
                    //verificar se é um alvo
                    temCC = VerificaSeItemEPai(tvItemEstruturaTreeView, Lang.Label("Alvo"));
                }

                // Every top-level case node starts the descent at level 1 with the full
                // relationship table, which is narrowed level by level inside the recursion.
                foreach (TreeViewItem tvItemEstruturaDoCasoTreeView in tvEstruturaDoCaso.Items)
                {
                    CarregarProximoNivelCaso(tvItemEstruturaDoCasoTreeView, tipoItem,
                        nivelitemselecionado, dtRelacionamentos, 1, temCC);
                }

                //verificando se deve ser aplicada contagem nos novos itens inseridos
                int indexCB = cbContarItens.SelectedIndex;
                // New nodes change descendant counts, so an active count is reapplied over the
                // whole case tree.
                if (indexCB > 0)
                {
                    AplicarContagemNosItensDaEstrutura();
                }
                HabilitarControlesModosDeVisualizacao();
            }
        }
        
        /// <summary>
        /// Método para atualizar a visualização do grid de itens selecionados
        /// De acordo com a quantidade de itens contidos no treeview será exibida
        /// uma das duas telas
        /// </summary>
        private void AtualizarVisualizacaoDeItensDeEstrutura()
        {
            // An empty structure shows the drop placeholder instead of the tree; one or more items
            // do the reverse.
            if (tvItensDaEstrutura.Items.Count == 0)
            {
                ucArrasteAqui.Visibility = Visibility.Visible;
                tvItensDaEstrutura.Visibility = Visibility.Collapsed;
            }
            else
            {
                ucArrasteAqui.Visibility = Visibility.Collapsed;
                tvItensDaEstrutura.Visibility = Visibility.Visible;
            }
        }
 
        #region Contagem

        /// <summary>
        /// Aplica contagem os itens da estrutura do caso
        /// </summary>
        private void AplicarContagemNosItensDaEstrutura()
        {
            // SelectedValue is the selected ComboBoxItem here, so a selection must exist; its Tag
            // supplies the count mode.
            ItemParaContagem itemSelecionado = (ItemParaContagem)((ComboBoxItem)cbContarItens.SelectedValue).Tag;

            // Each top-level case node is handled by the overload, which recurses through its
            // subtree.
            foreach (TreeViewItem tvItem in tvEstruturaDoCaso.Items)
            {
                AplicarContagemNosItensDaEstrutura(itemSelecionado, tvItem);
            }
        }

        /// <summary>
        /// Aplica a contagem nos itens da estrutura de análise do caso
        /// </summary>
        /// <param name="itemSelecionado">O item que será "contado"</param>
        /// <param name="tvItemEstrutura">A subárvore do item selecionado</param>
        private void AplicarContagemNosItensDaEstrutura(ItemParaContagem itemSelecionado, TreeViewItem tvItemEstrutura)
        {
            //Se o item atual é o item selecionado
            //Verificando se é um filho ou não
            var tag = tvItemEstrutura.Tag as TagTreeViewItemSimba;
            // Leaves have nothing below them to count, so their header is reset to the bare label
            // and their stored count is left as it was.
            if (tvItemEstrutura.Items.Count <= 0)
            {
                ((UCTreeViewItem)tvItemEstrutura.Header).tbTexto.Text = tag.Etiqueta;
                return;
            }

            // tvItemFilho gathers matching descendants from BuscarFilhos, and fieldFilho holds the
            // distinct keys whose number becomes the count.
            List<TreeViewItem> tvItemFilho = new List<TreeViewItem>();
            List<string> fieldFilho = new List<string>();

            // Filhos counts direct children only. Every other mode searches the whole subtree for
            // nodes of one table and counts distinct keys. Example: two Alvo descendants with the
            // same CPF_CNPJ and name count as 1.
            switch (itemSelecionado)
            {
                case ItemParaContagem.NaoContar:
                    tag.ContagemFilhos = 0;
                    break;

                case ItemParaContagem.Filhos:
                    tag.ContagemFilhos = tvItemEstrutura.Items.Count;
                    break;

                case ItemParaContagem.Alvo:
                    BuscarFilhos(tvItemEstrutura, "Alvo", tvItemFilho);
                    foreach (TreeViewItem item in tvItemFilho)
                    {
                        var tagFilho = item.Tag as TagTreeViewItemSimba;
                        // Targets are keyed by CPF_CNPJ joined with the name, so the same person
                        // reached through several branches is counted once.
                        if (!fieldFilho.Contains(tagFilho.CPF_CNPJ.ToString() + tagFilho.NomeItem))
                        {
                            fieldFilho.Add(tagFilho.CPF_CNPJ.ToString() + tagFilho.NomeItem);
                        }
                    }
                    tag.ContagemFilhos = fieldFilho.Count;
                    break;

                case ItemParaContagem.Banco:
                    BuscarFilhos(tvItemEstrutura, "Banco", tvItemFilho);
                    foreach (TreeViewItem item in tvItemFilho)
                    {
                        var tagFilho = item.Tag as TagTreeViewItemSimba;
                        // Banks, branches, accounts and account types are all deduplicated by
                        // IdItemTabela in the same way.
                        if (!fieldFilho.Contains(tagFilho.IdItemTabela.ToString()))
                        {
                            fieldFilho.Add(tagFilho.IdItemTabela.ToString());
                        }
                    }
                    tag.ContagemFilhos = fieldFilho.Count;
                    break;

                case ItemParaContagem.Agencia:
                    BuscarFilhos(tvItemEstrutura, "Agência", tvItemFilho);
                    foreach (TreeViewItem item in tvItemFilho)
                    {
                        var tagFilho = item.Tag as TagTreeViewItemSimba;
                        if (!fieldFilho.Contains(tagFilho.IdItemTabela.ToString()))
                        {
                            fieldFilho.Add(tagFilho.IdItemTabela.ToString());
                        }
                    }
                    tag.ContagemFilhos = fieldFilho.Count;
                    break;

                case ItemParaContagem.Conta:
                    BuscarFilhos(tvItemEstrutura, "Conta", tvItemFilho);
                    foreach (TreeViewItem item in tvItemFilho)
                    {
                        var tagFilho = item.Tag as TagTreeViewItemSimba;
                        if (!fieldFilho.Contains(tagFilho.IdItemTabela.ToString()))
                        {
                            fieldFilho.Add(tagFilho.IdItemTabela.ToString());
                        }
                    }
                    tag.ContagemFilhos = fieldFilho.Count;
                    break;

                case ItemParaContagem.TipoDeConta:
                    BuscarFilhos(tvItemEstrutura, "Tipo de Conta", tvItemFilho);
                    foreach (TreeViewItem item in tvItemFilho)
                    {
                        var tagFilho = item.Tag as TagTreeViewItemSimba;
                        if (!fieldFilho.Contains(tagFilho.IdItemTabela.ToString()))
                        {
                            fieldFilho.Add(tagFilho.IdItemTabela.ToString());
                        }
                    }
                    tag.ContagemFilhos = fieldFilho.Count;
                    break;
            }

            // A zero count shows the plain label; otherwise the count is appended in parentheses,
            // for example a label with 3 distinct banks becomes "label (3)".
            if (tag.ContagemFilhos == 0)
            {
                ((UCTreeViewItem)tvItemEstrutura.Header).tbTexto.Text = tag.Etiqueta;
            }
            else
            {
                ((UCTreeViewItem)tvItemEstrutura.Header).tbTexto.Text = tag.Etiqueta + " (" + tag.ContagemFilhos.ToString() + ")";
            }

            // Stores the updated tag, with its new ContagemFilhos, back on the node.
            tvItemEstrutura.Tag = tag;

            // Recurses top-down, and each node's count is computed from its own subtree
            // independently of its parent's.
            foreach (TreeViewItem treeViewItemFilho in tvItemEstrutura.Items)
            {
                AplicarContagemNosItensDaEstrutura(itemSelecionado, treeViewItemFilho);
            }
        }
        #endregion

        #region Carregar itens da Estrutura de Análise do Caso
        /// <summary>
        /// Descends the case tree until nivelAtual reaches niveisDaEstrutura, narrowing the
        /// relationship rows by each node's tag on the way, then attaches children of
        /// tipoProximoItem at that depth. Example: with niveisDaEstrutura 2, an Alvo root filters
        /// relationships to that person, moves to level 2 for each of its children, and the
        /// children of those nodes are loaded.
        /// </summary>
        private void CarregarProximoNivelCaso(TreeViewItem tvItemAtual, TipoItemSimba tipoProximoItem, int niveisDaEstrutura, DataTable dtRelacionamentos, int nivelAtual, bool inserirLabelTitularidade)
        {
            // FiltrarDataTable returns null when no relationship row matches this node; the load
            // branches below then import nothing and pass an empty table.
            DataTable dtRelacionamentosFiltrado = FiltrarDataTable(tvItemAtual, dtRelacionamentos);

            // Not yet at the target depth, so the already narrowed rows are handed down to every
            // child.
            if (nivelAtual < niveisDaEstrutura)
            {
                nivelAtual++;
                foreach (TreeViewItem tvItemFilho in tvItemAtual.Items)
                {
                    CarregarProximoNivelCaso(tvItemFilho, tipoProximoItem, niveisDaEstrutura, dtRelacionamentosFiltrado, nivelAtual, inserirLabelTitularidade);
                }
            }
            else
            {
                DataTable dt;
                switch (tipoProximoItem)
                {
                    case TipoItemSimba.Alvo:
                        // Clone copies the schema without rows; the added RELACIONAMENTO column
                        // lets ImportRow keep the titularidade value copied into each matched row.
                        dt = dtPessoas.Clone();
                        dt.Columns.Add("RELACIONAMENTO", typeof(string));
                        if (dtRelacionamentosFiltrado != null)
                        {
                            foreach (DataRow drRelacionamentoFiltrado in dtRelacionamentosFiltrado.Rows)
                            {
                                

                                // For each relationship row, selects the people whose CPF_CNPJ
                                // matches it. A DBNull CPF_CNPJ in the relationship row is
                                // compared with the fixed value in the expression instead of being
                                // passed to Convert.ToDecimal.
                                var alvos = dtPessoas.AsEnumerable().Where(drAlvos => drRelacionamentoFiltrado["CPF_CNPJ"].GetType() == typeof(DBNull) ?
                                 Convert.ToDecimal(drAlvos["CPF_CNPJ"]) == 23 : Convert.ToDecimal(drAlvos["CPF_CNPJ"]) == Convert.ToDecimal(drRelacionamentoFiltrado["CPF_CNPJ"])).AsDataView().ToTable();
                                //Adicionando o título da 'Titularidade' nas linhas a serem acrescentadas ao quadro/tabela final
                                alvos.Columns.Add("RELACIONAMENTO", typeof(string));
                                // Each matched person carries the TITULARIDADE of the relationship
                                // row that found it; a person matched by several relationship rows
                                // is imported once per row.
                                foreach (DataRow item in alvos.Rows)
                                {
                                    item["RELACIONAMENTO"] = drRelacionamentoFiltrado["TITULARIDADE"].ToString();
                                    dt.ImportRow(item);
                                }

                            }
                        }
                        // inserirLabelTitularidade decides whether the relationship text is shown
                        // on the new target nodes.
                        AdicionarFilhosAlvoAoTreeView(tvItemAtual, dt, "Simba_Alvo_Cor", inserirLabelTitularidade);
                        break;
                    case TipoItemSimba.Banco:
                        // Bank rows are matched on the relationship row's CPF_CNPJ and carry no
                        // relationship label.
                        dt = dtAtendimentos.Clone();
                        if (dtRelacionamentosFiltrado != null)
                        {
                            foreach (DataRow drRelacionamentoFiltrado in dtRelacionamentosFiltrado.Rows)
                            {
                                var atendimentos = dtAtendimentos.AsEnumerable().Where(dataRow =>
                                     Convert.ToDecimal(dataRow["CPF_CNPJ"]) == Convert.ToDecimal(drRelacionamentoFiltrado["CPF_CNPJ"]));
                                foreach (DataRow item in atendimentos)
                                {
                                    dt.ImportRow(item);
                                }
                            }
                        }
                        AdicionarFilhosBancoAoTreeView(tvItemAtual, dt, "Simba_Banco");
                        break;
                    case TipoItemSimba.Agencia:
                        // Branch rows are matched on BANCO_ID.
                        dt = dtAgencias.Clone();
                        if (dtRelacionamentosFiltrado != null)
                        {
                            foreach (DataRow drRelacionamentoFiltrado in dtRelacionamentosFiltrado.Rows)
                            {
                                var agencias = dtAgencias.AsEnumerable().Where(dataRow =>
                                     Convert.ToDecimal(dataRow["BANCO_ID"]) == Convert.ToDecimal(drRelacionamentoFiltrado["BANCO_ID"]));
                                foreach (DataRow item in agencias)
                                {
                                    dt.ImportRow(item);
                                }
                            }
                        }
                        AdicionarFilhosAgenciaAoTreeView(tvItemAtual, dt, "Simba_Pasta_Amarela");
                        break;
                    case TipoItemSimba.Conta:
                        // Account rows are matched on MESMO_FORMATO_CONTA and, like targets, take
                        // the TITULARIDADE of their relationship row.
                        dt = dtContas.Clone();
                        dt.Columns.Add("RELACIONAMENTO", typeof(string));
                        if (dtRelacionamentosFiltrado != null)
                        {
                            foreach (DataRow drRelacionamentoFiltrado in dtRelacionamentosFiltrado.Rows)
                            {
                                //Filtrando as contas
                                var contas = dtContas.AsEnumerable().Where(dataRow =>
                                     Convert.ToDecimal(dataRow["MESMO_FORMATO_CONTA"]) == Convert.ToDecimal(drRelacionamentoFiltrado["MESMO_FORMATO_CONTA"]));

                                contas.OrderBy(conta => conta.Field<string>("NUMERO_CONTA"));
                                // Copying the matches into their own table lets the RELACIONAMENTO
                                // column be added without changing dtContas.
                                var dtsContas = contas.AsDataView().ToTable();
                                //Adicionando o título da 'Titularidade' nas linhas a serem acrescentadas ao quadro/tabela final
                                dtsContas.Columns.Add("RELACIONAMENTO", typeof(string));
                                foreach (DataRow item in dtsContas.Rows)
                                {
                                    item["RELACIONAMENTO"] = drRelacionamentoFiltrado["TITULARIDADE"].ToString();
                                    dt.ImportRow(item);
                                }

                            }
                        }
                        AdicionarFilhosContaAoTreeView(tvItemAtual, dt, "Simba_Conta", inserirLabelTitularidade);
                        break;
                    case TipoItemSimba.TipoDeConta:
                        // Account types use rows of dtContas matched on TIPO_CONTA_ID, so each
                        // matching account row is imported.
                        dt = dtContas.Clone();
                        if (dtRelacionamentosFiltrado != null)
                        {
                            foreach (DataRow drRelacionamentoFiltrado in dtRelacionamentosFiltrado.Rows)
                            {
                                var tipoContas = dtContas.AsEnumerable().Where(dataRow =>
                                         Convert.ToDecimal(dataRow["TIPO_CONTA_ID"]) == Convert.ToDecimal(drRelacionamentoFiltrado["TIPO_CONTA_ID"]));
                                foreach (DataRow item in tipoContas)
                                {
                                    dt.ImportRow(item);
                                }
                            }
                        }
                        AdicionarFilhosTipoDeContaAoTreeView(tvItemAtual, dt, "Simba_Cor");
                        break;
                }
            }
        }
        
        /// <summary>
        /// Keeps the relationship rows that belong to the node, chosen by its tag's Tabela. Returns
        /// null when nothing matches or when Tabela is not one of the five handled names.
        /// </summary>
        private DataTable FiltrarDataTable(TreeViewItem tvItemAtual, DataTable dtRelacionamentos )
        {
            DataTable dtFiltrado = null;
            IEnumerable<DataRow> dtRelacionamentosFiltrado = null;

            // Case-tree nodes carry a TagTreeViewItemSimba, unlike structure nodes, whose Tag is a
            // bare TipoItemSimba.
            TagTreeViewItemSimba tagItem = tvItemAtual.Tag as TagTreeViewItemSimba;

            switch (tagItem.Tabela)
            {
                case "Alvo":
                    // A target is matched on both CPF_CNPJ and person name; banks and account
                    // types are matched by name text, and branches and accounts by numeric id.
                    dtRelacionamentosFiltrado = dtRelacionamentos
                            .AsEnumerable()
                            .Where(dr => (Convert.ToInt64(dr["CPF_CNPJ"]) == tagItem.CPF_CNPJ && (dr["NOME_PESSOA"].ToString() == tagItem.NomeItem)))
                            .Distinct();
                    break;
                case "Banco":
                    dtRelacionamentosFiltrado = dtRelacionamentos
                                .AsEnumerable().Where(dr => (dr["BANCO"].ToString() == tagItem.NomeItem)).Distinct();
                    break;
                case "Agência":
                    dtRelacionamentosFiltrado = dtRelacionamentos
                                .AsEnumerable().Where(dr => (Convert.ToInt64(dr["AGENCIA"]) == tagItem.IdItemTabela))
                                .Distinct();
                    break;
                case "Conta":
                    dtRelacionamentosFiltrado = dtRelacionamentos
                                .AsEnumerable().Where(dr => (Convert.ToInt64(dr["CONTA"]) == tagItem.IdItemTabela))
                                .Distinct();
                    break;
                case "Tipo de Conta":
                    dtRelacionamentosFiltrado = dtRelacionamentos
                            .AsEnumerable().Where(dr => (dr["TIPO_CONTA"].ToString() == tagItem.NomeItem)).Distinct();
                    break;
            }

            // CopyToDataTable throws on an empty sequence, so an empty match is returned as null
            // instead.
            if (dtRelacionamentosFiltrado != null && dtRelacionamentosFiltrado.Count() > 0)
            {
                dtFiltrado = dtRelacionamentosFiltrado.CopyToDataTable();
            }
            return dtFiltrado;
        }
       
        /// <summary>
        /// Método para verificar se o item selecionado é filho de um outro item.
        /// </summary>
        /// <param name="tvItemEstrutura">Treeview item selecionado a ser verificado.</param>
        /// <param name="headerItemPaiBuscado">Texto do cabeçalho do item pai procurado.</param>
        /// <returns>Verdadeiro se algum item acima na árvore tiver o cabeçalho procurado.</returns>
        private bool VerificaSeItemEPai(TreeViewItem tvItemEstrutura, string headerItemPaiBuscado)
        {
            // The root's Parent is the TreeView itself, so the upward walk stops there and returns
            // false. Example: in Conta > Banco > Alvo, a new Alvo checks Banco (no match), then
            // Conta (match), and returns true.
            string tipoDoItemPai = tvItemEstrutura.Parent.GetType().Name;

            if (tipoDoItemPai == "TreeViewItem")
            {
                var itemPai = (TreeViewItem)tvItemEstrutura.Parent;
                if (((UCTreeViewItem)itemPai.Header).tbTexto.Text == headerItemPaiBuscado)
                {
                    return true;
                }

                return VerificaSeItemEPai(itemPai, headerItemPaiBuscado);
            }

            return false;
        }
        
        /// <summary>
        /// Método para carregar o primeiro nivel da estrutura do caso
        /// </summary>
        /// <param name="tvItemEstruturaSelecionado">Item selecionado</param>
        private void CarregarPrimeiroNivelCaso(TreeViewItem tvItemEstruturaSelecionado)
        {
            // The structure node's Tag holds its TipoItemSimba, which chooses the source table for
            // the top level.
            var tipoDoProximoItem = (TipoItemSimba)tvItemEstruturaSelecionado.Tag;
            DataTable dt;

            switch (tipoDoProximoItem)
            {
                case TipoItemSimba.Alvo:
                    // Each table is copied through a DataView sorted on its display column,
                    // leaving the source table's order unchanged. Top-level nodes have no parent,
                    // so the relationship label is always off here.
                    dt = new DataView(dtPessoas) { Sort = "NOME ASC" }.ToTable();
                    AdicionarFilhosAlvoAoTreeView(tvEstruturaDoCaso, dt, "Simba_Alvo_Cor", false);
                    break;
                case TipoItemSimba.Banco:
                    dt = new DataView(dtAtendimentos) { Sort = "NOME_BANCO ASC" }.ToTable();
                    AdicionarFilhosBancoAoTreeView(tvEstruturaDoCaso, dt, "Simba_Banco");
                    break;
                case TipoItemSimba.Agencia:
                    dt = new DataView(dtAgencias) { Sort = "NUMERO ASC" }.ToTable();
                    AdicionarFilhosAgenciaAoTreeView(tvEstruturaDoCaso, dt, "Simba_Pasta_Amarela");
                    break;
                case TipoItemSimba.Conta:
                    dt = new DataView(dtContas) { Sort = "NUMERO_CONTA ASC" }.ToTable();
                    AdicionarFilhosContaAoTreeView(tvEstruturaDoCaso, dt, "Simba_Conta", false);
                    break;
                case TipoItemSimba.TipoDeConta:
                    // Account types come from dtContas sorted by TIPO_CONTA.
                    dt = new DataView(dtContas) { Sort = "TIPO_CONTA ASC" }.ToTable();
                    AdicionarFilhosTipoDeContaAoTreeView(tvEstruturaDoCaso, dt, "Simba_Cor");
                    break;
            }
        }

        /// <summary>
        /// Método para adicionar novo item na definição de estrutura selecionada.
        /// </summary>
        /// <param name="tvItemPai">Item pai (TreeView ou TreeViewItem) que recebe o novo item.</param>
        /// <param name="tvItemNovo">Treeview item a inserir</param>
        private void InserirNovoItemDaEstrutura(object tvItemPai, TreeViewItem tvItemNovo)
        {
            // Dispatches on the exact runtime type name, so a subclass of TreeView or TreeViewItem
            // matches neither branch and the item is not added.
            string tipoTreeView = tvItemPai.GetType().Name;
            if (tipoTreeView == "TreeView")
            {
                ((TreeView)tvItemPai).Items.Add(tvItemNovo);
            }
            else if (tipoTreeView == "TreeViewItem")
            {
                ((TreeViewItem)tvItemPai).Items.Add(tvItemNovo);
                //mudar a margem dos itens filhos...
                if(tvItemNovo == ((TreeViewItem)tvItemPai).Items[0])
                {
                    // Only a parent's first child gets a 5-pixel top margin, separating it from
                    // the parent's header.
                    tvItemNovo.Margin = new Thickness(0, 5, 0, 0);
                }
                ((TreeViewItem)tvItemPai).IsExpanded = true;
            }
        }

        #endregion

        #region Remover itens da Estrutura de Análise do Caso
        /// <summary>
        /// Remove um item da definição de estrutura do caso.
        /// </summary>
        /// <param name="itemExcluir">Treeview item a ser excluído</param>
        /// <param name="removerFilhos">Variável booleana para indicar se os itens filho ao item a ser removido deverão permanecer na estrutura</param>
        private void RemoverItemDaDefinicaoDeEstrutura(TreeViewItem itemExcluir, bool removerFilhos)
        {
            // The parent is the TreeView when the root is removed, or a TreeViewItem for any lower
            // level.
            object parent = itemExcluir.Parent;
            List<TreeViewItem> treeViewItemsFilho = new List<TreeViewItem>();

            if (parent is TreeView)
            {
                if (!removerFilhos)
                {
                    // Descendants are collected before the node is detached, so they can be
                    // re-added to the structure afterwards.
                    treeViewItemsFilho = BuscarFilhosItemEstrutura(itemExcluir);
                }
                (parent as TreeView).Items.Remove(itemExcluir);
            }
            else if (parent is TreeViewItem)
            {
                if (!removerFilhos)
                {
                    treeViewItemsFilho = BuscarFilhosItemEstrutura(itemExcluir);
                }
                (parent as TreeViewItem).Items.Remove(itemExcluir);
            }

            //remover o item da estrutura completa do caso
            string nomeItemARemover = ((UCTreeViewItem)itemExcluir.Header).tbTexto.Text;
            // Case-tree nodes are matched by comparing their Tabela with the structure header
            // text, so that text must equal the table name ("Alvo", "Banco", "Agência", "Conta",
            // "Tipo de Conta").
            RemoverItemDaEstruturaDoCaso(nomeItemARemover, (TipoItemSimba)itemExcluir.Tag);

            if (treeViewItemsFilho.Count > 0)
            {
                // Each kept descendant goes back through AdicionarItensNaEstruturaDeAnalise. When
                // the root was removed, the structure is empty, so the first one becomes the new
                // root and reloads the case tree's top level.
                HerdarItensFilhosTreeView(treeViewItemsFilho);
            }

            //Verificando se o grid de arraste deve aparecer ou na visualizão deve mudar
            if (tvItensDaEstrutura.Items.Count == 0)
            {
                // Only once nothing is left in the structure are the checkboxes hidden, the mode
                // controls refreshed, and the drop placeholder shown.
                InicializarModosDeVisualizacao();
                HabilitarControlesModosDeVisualizacao();
                AtualizarVisualizacaoDeItensDeEstrutura();
            }
        }

        /// <summary>
        /// Método para adicionar os itens filho de uma raiz eliminada na estrutua de análise do caso.
        /// </summary>
        /// <param name="itensFilho">List de tvItemsParaEstrutura extraido da estrutra que é deletada</param>
        private void HerdarItensFilhosTreeView(List<TreeViewItem> itensFilho)
        {
            foreach (var item in itensFilho)
            {
                AdicionarItensNaEstruturaDeAnalise(item);
            }
        }

        /// <summary>
        /// Remove os itens da estrutura de análise do caso que são de determinada tabela.
        /// </summary>
        /// <param name="nomeTabela">Nome da tabela do banco de dados</param>
        /// <param name="tipo">Tipo do item removido, usado para restaurar o modo de visualização.</param>
        private void RemoverItemDaEstruturaDoCaso(string nomeTabela, TipoItemSimba tipo)
        {
            //limpando o textbox que ficará com os dados do item que será excluído
            rchDetalhesDasEntidades.SelectAll();
            // Clears the details box, which may still show data of nodes about to be removed.
            rchDetalhesDasEntidades.Selection.Text = "";

            // Decrementing i after RemoveAt keeps the loop on the item that shifted into place.
            // Example: with two matching nodes at 0 and 1, removing index 0 moves the second to 0,
            // and i returns to 0 so it is removed too.
            for (int i = 0; i < tvEstruturaDoCaso.Items.Count; i++)
            {
                var itemNaEstruturaDoCaso = (tvEstruturaDoCaso.Items[i] as TreeViewItem);
                var tagItemNaEstruturaDoCaso = itemNaEstruturaDoCaso.Tag as TagTreeViewItemSimba;
                if (tagItemNaEstruturaDoCaso.Tabela == nomeTabela)
                {
                    tvEstruturaDoCaso.Items.RemoveAt(i);
                    i--;
                }
                else
                {
                    // Top-level nodes from other tables are kept, and their subtrees are handed to
                    // the overload that takes a node.
                    RemoverItemDaEstruturaDoCaso(tvEstruturaDoCaso.Items[i] as TreeViewItem, nomeTabela, tipo);
                }
            }

            // Restores the view-mode checkbox state for the removed type once its nodes are gone.
            RestaurarCheckBoxModoDeVisualizacao(tipo);
        }
        #endregion
        #endregion
        #endregion
    }
}
