/*
 * Builds and maintains the SimbaExplorador case tree, tvEstruturaDoCaso. It turns DataTable rows
 * into tagged TreeViewItem nodes for targets, banks, branches, accounts and account types. It also
 * removes or expands nodes by their tag's table name, searches node headers by text, and opens
 * right-click menus. Each node's TagTreeViewItemSimba.Tabela string ("Alvo", "Banco", "Agência",
 * "Conta", "Tipo de Conta") is the key that removal, expansion and menu building match on. A
 * second tree, tvItensDaEstrutura, is read as a first-child chain of level names, and
 * VerificarExistenciaDeItemFilho walks it to decide which menu entries apply. Search hits collect
 * in the shared ListaItensResultado list.
 */
#nullable disable
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for SimbaExplorador.xaml
    /// </summary>
    public partial class SimbaExplorador : ChromelessWindow
    {
        /// <summary>
        /// Removes every node below tviItem, at any depth, whose tag table equals nomeTabela, and
        /// takes that node's whole subtree with it; tviItem itself is never tested. Every
        /// descendant must be a TreeViewItem with a TagTreeViewItemSimba tag, or the cast chain
        /// throws a NullReferenceException.
        /// </summary>
        private void RemoverItemDaEstruturaDoCaso(TreeViewItem tviItem, string nomeTabela, TipoItemSimba tipo)
        {
            for (int i = 0; i < tviItem.Items.Count; i++)
            {
                if (((tviItem.Items[i] as TreeViewItem).Tag as TagTreeViewItemSimba).Tabela == nomeTabela)
                {
                    tviItem.Items.RemoveAt(i);
                    // Stepping back one keeps the sibling that shifted into slot i from being
                    // skipped. Example: with children [Conta, Conta, Banco] and nomeTabela
                    // "Conta", the first pass removes index 0 and sets i to -1. The next pass
                    // removes the second Conta at index 0 again, and Banco is then checked at
                    // index 0.
                    i--;
                }
                else
                {
                    // Only non-matching nodes are descended into, because a matching node has
                    // already been removed together with its children.
                    RemoverItemDaEstruturaDoCaso(tviItem.Items[i] as TreeViewItem, nomeTabela, tipo);
                }
            }
            // Restaura o controle de exibição da arvore de estrutura do caso
            RestaurarCheckBoxModoDeVisualizacao(tipo);
        }

        /// <summary>
        /// Hides the view-mode checkbox for the given item type and leaves it checked; a type
        /// outside the five cases changes nothing. RemoverItemDaEstruturaDoCaso calls this at every
        /// recursion level, which has no extra effect because the same two values are set again.
        /// </summary>
        private void RestaurarCheckBoxModoDeVisualizacao(TipoItemSimba tipo)
        {
            switch (tipo)
            {
                case TipoItemSimba.Alvo:
                    ckAlvos.Visibility = Visibility.Collapsed;
                    ckAlvos.IsChecked = true;
                    break;
                case TipoItemSimba.Banco:
                    ckBancos.Visibility = Visibility.Collapsed;
                    ckBancos.IsChecked = true;
                    break;
                case TipoItemSimba.Agencia:
                    ckAgencias.Visibility = Visibility.Collapsed;
                    ckAgencias.IsChecked = true;
                    break;
                case TipoItemSimba.Conta:
                    ckContas.Visibility = Visibility.Collapsed;
                    ckContas.IsChecked = true;
                    break;
                case TipoItemSimba.TipoDeConta:
                    ckTiposDeConta.Visibility = Visibility.Collapsed;
                    ckTiposDeConta.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Re-enables all five view-mode checkboxes but leaves their visibility and checked state
        /// alone, so a checkbox collapsed by RestaurarCheckBoxModoDeVisualizacao stays hidden.
        /// </summary>
        private void HabilitarControlesModosDeVisualizacao()
        {
            ckAlvos.IsEnabled = true;
            ckBancos.IsEnabled = true;
            ckAgencias.IsEnabled = true;
            ckContas.IsEnabled = true;
            ckTiposDeConta.IsEnabled = true;
        }

        /// <summary>
        /// Scans the root nodes of tvEstruturaDoCaso and hands non-matching roots to the
        /// TreeViewItem overload below, which repeats the same scan for children. Together the two
        /// overloads visit the tree depth-first.
        /// </summary>
        private void AlterarModeDeExibicaoDaEstruturaDeAnalise(bool expandir, string nomeTabela)
        {
            for (int i = 0; i < tvEstruturaDoCaso.Items.Count; i++)
            {
                if (((tvEstruturaDoCaso.Items[i] as TreeViewItem).Tag as TagTreeViewItemSimba).Tabela == nomeTabela)
                {
                    (tvEstruturaDoCaso.Items[i] as TreeViewItem).IsExpanded = expandir;
                }
                else
                {
                    // A matching node is expanded or collapsed but not searched further, so a node
                    // of the same table nested inside a match keeps its current state.
                    AlterarModeDeExibicaoDaEstruturaDeAnalise(tvEstruturaDoCaso.Items[i] as TreeViewItem, expandir, nomeTabela);
                }
            }
        }

        private void AlterarModeDeExibicaoDaEstruturaDeAnalise(TreeViewItem treeViewItem, bool expandir, string nomeTabela)
        {
            for (int i = 0; i < treeViewItem.Items.Count; i++)
            {
                if (((treeViewItem.Items[i] as TreeViewItem).Tag as TagTreeViewItemSimba).Tabela == nomeTabela)
                {
                    (treeViewItem.Items[i] as TreeViewItem).IsExpanded = expandir;
                }
                else
                {
                    AlterarModeDeExibicaoDaEstruturaDeAnalise(treeViewItem.Items[i] as TreeViewItem, expandir, nomeTabela);
                }
            }
        }

        /// <summary>
        /// Returns the same strings that the Adicionar methods write into
        /// TagTreeViewItemSimba.Tabela, including the accent in "Agência" and the spaces in "Tipo
        /// de Conta". An unknown type yields an empty string, which matches no tag written in this
        /// class.
        /// </summary>
        private string GetStringTipoDeItemSimba(TipoItemSimba tipo)
        {
            switch (tipo)
            {
                case TipoItemSimba.Alvo:
                    return "Alvo";
                case TipoItemSimba.Banco:
                    return "Banco";
                case TipoItemSimba.Agencia:
                    return "Agência";
                case TipoItemSimba.Conta:
                    return "Conta";
                case TipoItemSimba.TipoDeConta:
                    return "Tipo de Conta";
            }
            return "";
        }

        /// <summary>
        /// Follows only the first child at each level and returns the nodes it meets, without
        /// tviItem itself. Example: starting at Alvo in the chain Alvo → Banco → Conta, the result
        /// is [Banco, Conta]. Siblings after index 0 are never visited.
        /// </summary>
        private List<TreeViewItem> BuscarFilhosItemEstrutura(TreeViewItem tviItem)
        {
            List<TreeViewItem> filhos = new List<TreeViewItem>();
            var item = tviItem;
            while (true)
            {
                if (item.Items.Count == 0)
                    break;
                item = item.Items[0] as TreeViewItem;
                filhos.Add(item);
            }
            return filhos;
        }

        /// <summary>
        /// Matches on header text rather than on the tag, walking the first-child chain and adding
        /// one per step. Example: starting at Alvo with nivelAtual 0 in Alvo → Banco → Conta, the
        /// call with "Conta" returns 2. Returns -1 when the chain ends without a match.
        /// </summary>
        private int BuscarNivelDoItem(TreeViewItem treeViewItem, string tabela, int nivelAtual)
        {
            if (((UCTreeViewItem)treeViewItem.Header).tbTexto.Text == tabela)
                return nivelAtual;
            if (treeViewItem.Items.Count == 0)
                return -1;
            else
                return BuscarNivelDoItem(treeViewItem.Items[0] as TreeViewItem, tabela, ++nivelAtual);

        }

        /// <summary>
        /// Tells whether the level named tabela lies at or below tagItem's level in the first-child
        /// chain of the first root of tvItensDaEstrutura. Example with the chain Alvo → Banco →
        /// Agência → Conta: tagItem "Banco" with tabela "Conta" returns true, and tagItem "Conta"
        /// with tabela "Alvo" returns false. A level name that is not in the chain, or a level with
        /// nothing beneath it, also gives false.
        /// </summary>
        private bool VerificarExistenciaDeItemFilho(TagTreeViewItemSimba tagItem, string tabela)
        {
            var itemPai = tvItensDaEstrutura.Items[0] as TreeViewItem;
            TreeViewItem treeViewItemEncontrado = null;
            TagTreeViewItemSimba tagItemSimba = new TagTreeViewItemSimba
            {
                Tabela = ((UCTreeViewItem)itemPai.Header).tbTexto.Text
            };
            // tagItemSimba is rebuilt from the header of each node on the chain, so the loop stops
            // at the node whose table is tagItem's table.
            do
            {
                if (tagItemSimba.Tabela == tagItem.Tabela)
                {
                    treeViewItemEncontrado = itemPai;
                    break;
                }
                itemPai = itemPai.Items[0] as TreeViewItem;
                tagItemSimba.Tabela = ((UCTreeViewItem)itemPai.Header).tbTexto.Text;
            } while (itemPai.Items.Count > 0);

            // The found level itself is tested first, through both tagItemSimba and the header, so
            // tabela equal to tagItem.Tabela also returns true when that level has children.
            if (treeViewItemEncontrado != null)
            {
                itemPai = treeViewItemEncontrado;
                if (itemPai.Items.Count > 0)
                {
                    do
                    {
                        if (tagItemSimba.Tabela == tabela)
                            return true;

                        if (((UCTreeViewItem)itemPai.Header).tbTexto.Text == tabela)
                            return true;

                        // The loop ends before the last node of the chain is tested, since the
                        // condition is checked after the step. That leaf is tested after the loop.
                        itemPai = itemPai.Items[0] as TreeViewItem;
                        tagItemSimba = new TagTreeViewItemSimba
                        {
                            Tabela = ((UCTreeViewItem)itemPai.Header).tbTexto.Text
                        };
                    } while (itemPai.Items.Count > 0);
                    if (tagItemSimba.Tabela == tabela)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds one target node under tvItemPai for each distinct formatted CPF/CNPJ. A later row
        /// with a document already added is skipped, so the name, relationship and ID come from the
        /// first row that carries that document.
        /// </summary>
        private void AdicionarFilhosAlvoAoTreeView(object tvItemPai, DataTable dtPessoasParaAdicionar, string icone, bool inserirLabelTitularidade)
        {
            List<string> listaItensJaAdicionados = new List<string>();
            foreach (DataRow dr in dtPessoasParaAdicionar.Rows)
            {
                // Kept as a double because the tag's CPF_CNPJ field and the lookup in
                // dtInvestigados both compare double values.
                double iCpfCnpj = Convert.ToDouble(dr["CPF_CNPJ"]);
                string sCpfCnpj = string.Empty;
                // Rows typed "PF" get the 11-digit CPF mask and all other rows get the 14-digit
                // CNPJ mask. Example: 12345678901 as PF becomes 123.456.789-01, and the mask pads
                // any missing leading zeros. The backslashes make the dots, slash and dash
                // literal.
                if (dr["TIPO_PESSOA"].ToString() == "PF")
                {
                    sCpfCnpj = Convert.ToInt64(iCpfCnpj).ToString("000\\.000\\.000-00");
                }
                else
                {
                    sCpfCnpj = Convert.ToInt64(iCpfCnpj).ToString("00\\.000\\.000\\/0000\\-00");
                }
                if (!listaItensJaAdicionados.Contains(sCpfCnpj))
                {
                    string etiqueta = sCpfCnpj;
                    string nomeAlvo = dr["NOME"].ToString();
                    string titularidadeDoAlvo = "";
                    if (inserirLabelTitularidade)
                    {
                        titularidadeDoAlvo = dr["RELACIONAMENTO"].ToString() + ": ";
                    }
                    // The person is marked as investigated when any row of dtInvestigados holds
                    // the same numeric document.
                    EnumerableRowCollection<DataRow> PessoasInvestigadas = dtInvestigados.AsEnumerable().Where(dr => Convert.ToDouble(dr["CPF_CNPJ"]) == iCpfCnpj);
                    // Example: with relationship "Titular" enabled, the label becomes "Titular:
                    // NOME - 123.456.789-01", with two spaces after the colon. Without the
                    // relationship, the label starts with a single space.
                    string itemDescricao = titularidadeDoAlvo + " " + nomeAlvo + " - " + sCpfCnpj;

                    if (PessoasInvestigadas.Count() > 0)
                        itemDescricao += "  (" + Lang.Label("Investigado") + ") ";

                    TagTreeViewItemSimba tag = new TagTreeViewItemSimba
                    {
                        Tabela = "Alvo",
                        NomeItem = nomeAlvo,
                        CPF_CNPJ = iCpfCnpj,
                        IdItemTabela = Convert.ToInt64(dr["ID"]),
                        Etiqueta = itemDescricao
                    };

                    TreeViewItem tvItem = new TreeViewItem()
                    {
                        Header = new UCTreeViewItem(itemDescricao, icone),
                        Tag = tag
                    };
                    ((UCTreeViewItem)tvItem.Header).tbTexto.FontSize = 10;
                    ((UCTreeViewItem)tvItem.Header).imgImagem.Height = 14;
                    // Every node built in this class gets font size 10, an image height of 14 and
                    // the same right-click handler, so nodes of all types look and react alike.
                    tvItem.MouseRightButtonUp += tvItemNovo_MouseRightButtonUp;
                    // tvItemPai is typed as object, so the parent may be the TreeView or a
                    // TreeViewItem; the actual insertion is done by InserirNovoItemDaEstrutura.
                    InserirNovoItemDaEstrutura(tvItemPai, tvItem);
                    listaItensJaAdicionados.Add(sCpfCnpj);
                }
            }
        }

        /// <summary>
        /// Adds one node per distinct bank name; the tag keeps the ID of the first row with that
        /// name.
        /// </summary>
        private void AdicionarFilhosBancoAoTreeView(object tvItemPai, DataTable dtAtendimentosParaAdicionar, string icone)
        {
            List<string> listaItensJaAdicionados = new List<string>();
            foreach (DataRow dr in dtAtendimentosParaAdicionar.Rows)
            {
                string banco = dr["NOME_BANCO"].ToString();
                if (!listaItensJaAdicionados.Contains(banco))
                {
                    TagTreeViewItemSimba tag = new TagTreeViewItemSimba
                    {
                        Tabela = "Banco",
                        NomeItem = banco,
                        IdItemTabela = Convert.ToInt64(dr["ID"]),
                        Etiqueta = banco
                    };

                    TreeViewItem tvItem = new TreeViewItem()
                    {
                        Header = new UCTreeViewItem(banco, icone),
                        Tag = tag
                    };
                    ((UCTreeViewItem)tvItem.Header).tbTexto.FontSize = 10;
                    ((UCTreeViewItem)tvItem.Header).imgImagem.Height = 14;
                    tvItem.MouseRightButtonUp += tvItemNovo_MouseRightButtonUp;
                    InserirNovoItemDaEstrutura(tvItemPai, tvItem);
                    listaItensJaAdicionados.Add(banco);
                }
            }
        }

        /// <summary>
        /// The label is "NUMERO - &lt;localized Agencia&gt; NOME", or just the number when NOME is
        /// empty. Duplicates are detected on the full label, so the same branch number with two
        /// different names produces two nodes.
        /// </summary>
        private void AdicionarFilhosAgenciaAoTreeView(object tvItemPai, DataTable dtAgenciasOrdenado, string icone)
        {
            List<string> listaItensJaAdicionados = new List<string>();
            foreach (DataRow dr in dtAgenciasOrdenado.Rows)
            {
                string sNumero = dr["NUMERO"].ToString();
                string sNome = dr["NOME"].ToString();
                string agencia = string.Empty;
                if (!string.IsNullOrEmpty(sNome))
                {
                    agencia = sNumero + " - " + Lang.Label("Agencia") + " " + sNome;
                }
                else
                {
                    agencia = sNumero;
                }

                if (!listaItensJaAdicionados.Contains(agencia))
                {
                    TagTreeViewItemSimba tag = new TagTreeViewItemSimba
                    {
                        Tabela = "Agência",
                        IdItemTabela = Convert.ToInt64(dr["ID"]),
                        Etiqueta = agencia
                    };

                    TreeViewItem tvItem = new TreeViewItem()
                    {
                        Header = new UCTreeViewItem(agencia, icone),
                        Tag = tag
                    };
                    ((UCTreeViewItem)tvItem.Header).tbTexto.FontSize = 10;
                    ((UCTreeViewItem)tvItem.Header).imgImagem.Height = 14;
                    tvItem.MouseRightButtonUp += tvItemNovo_MouseRightButtonUp;
                    InserirNovoItemDaEstrutura(tvItemPai, tvItem);
                    listaItensJaAdicionados.Add(agencia);
                }
            }
        }

        private void AdicionarFilhosContaAoTreeView(object tvItemPai, DataTable dtContasOrdenadas, string icone, bool inserirRelacionamento)
        {
            List<string> listaItensJaAdicionados = new List<string>();
            // Rows are sorted by their raw NUMERO_CONTA value before the duplicate check, so nodes
            // appear in account-number order whatever the table order.
            foreach (DataRow dr in (from x in dtContasOrdenadas.Rows.OfType<DataRow>() orderby x["NUMERO_CONTA"] select x))
            {
                // The duplicate key joins the number and the type without a separator. Example:
                // number 4567 with type "CC" gives "4567CC", so the same number with another type
                // becomes its own node.
                string numeroMaisTipoDeConta = Convert.ToInt64(dr["NUMERO_CONTA"]).ToString() + dr["TIPO_CONTA"]?.ToString();
                if (!listaItensJaAdicionados.Contains(numeroMaisTipoDeConta))
                {
                    string numeroConta = Convert.ToInt64(dr["NUMERO_CONTA"]).ToString();
                    string titularidadeDaConta = "";
                    if (inserirRelacionamento)
                    {
                        titularidadeDaConta = dr["RELACIONAMENTO"].ToString();
                    }
                    string movimentada = dr["MOVIMENTACAO_CONTA"].ToString();
                    string label_movimentada = "";
                    // Only these two exact strings set a movement label and an icon; any other
                    // value leaves the label empty.
                    if (movimentada == "COM MOVIMENTAÇÃO NO PERÍODO")
                    {
                        label_movimentada = Lang.Label("Com_Movimentacao");
                        icone = "Simba_Conta_Verde";
                    }
                    else if (movimentada == "SEM MOVIMENTAÇÃO NO PERÍODO")
                    {
                        label_movimentada = Lang.Label("Sem_Movimentacao");
                        icone = "Simba_Conta_Vermelha";
                    }
                    while (numeroConta.Substring(0, 1) == "0")
                    {
                        numeroConta = numeroConta.Remove(0, 1);
                    }
                    // Example: relationship "Titular", number 4567, type "CC" and movement in the
                    // period give "Titular 4567 (CC) " followed by the localized movement label.
                    string conta = titularidadeDaConta + " " + numeroConta + " (" + dr["TIPO_CONTA"].ToString() + ") " + label_movimentada;

                    TagTreeViewItemSimba tag = new TagTreeViewItemSimba
                    {
                        Tabela = "Conta",
                        NomeItem = numeroConta,
                        IdItemTabela = Convert.ToInt64(dr["CONTA_ID"]),
                        Etiqueta = conta
                    };

                    TreeViewItem tvItem = new TreeViewItem()
                    {
                        Header = new UCTreeViewItem(conta, icone),
                        Tag = tag
                    };
                    ((UCTreeViewItem)tvItem.Header).tbTexto.FontSize = 10;
                    ((UCTreeViewItem)tvItem.Header).imgImagem.Height = 14;
                    tvItem.MouseRightButtonUp += tvItemNovo_MouseRightButtonUp;
                    InserirNovoItemDaEstrutura(tvItemPai, tvItem);
                    listaItensJaAdicionados.Add(numeroMaisTipoDeConta);
                }
            }
        }

        /// <summary>
        /// Adds one node per distinct account type. These tags get no IdItemTabela; only the type
        /// text is stored, as both name and label.
        /// </summary>
        private void AdicionarFilhosTipoDeContaAoTreeView(object tvItemPai, DataTable dtTiposDeContasParaAdicionar, string icone)
        {
            List<string> listaItensJaAdicionados = new List<string>();
            foreach (DataRow dr in dtTiposDeContasParaAdicionar.Rows)
            {
                string tipoDeConta = dr["TIPO_CONTA"].ToString();
                if (!listaItensJaAdicionados.Contains(tipoDeConta))
                {
                    TagTreeViewItemSimba tag = new TagTreeViewItemSimba
                    {
                        Tabela = "Tipo de Conta",
                        NomeItem = tipoDeConta,
                        Etiqueta = tipoDeConta
                    };

                    TreeViewItem tvItem = new TreeViewItem()
                    {
                        Header = new UCTreeViewItem(tipoDeConta, icone),
                        Tag = tag
                    };
                    ((UCTreeViewItem)tvItem.Header).tbTexto.FontSize = 10;
                    ((UCTreeViewItem)tvItem.Header).imgImagem.Height = 14;
                    tvItem.MouseRightButtonUp += tvItemNovo_MouseRightButtonUp;
                    InserirNovoItemDaEstrutura(tvItemPai, tvItem);
                    listaItensJaAdicionados.Add(tipoDeConta);
                }
            }
        }

        /// <summary>
        /// Builds and opens the right-click menu for one node. The two flags record whether the
        /// Conta and Alvo levels lie at or below this node's level in the structure chain. Alvo and
        /// Conta nodes get entries that send the node itself, plus a "with children" entry when a
        /// flag is set. Other node types get a "children only" entry, and only when a flag is set.
        /// </summary>
        private void CriarMenuDeContexto(TreeViewItem tviItem)
        {
            var tag = tviItem.Tag as TagTreeViewItemSimba;
            var PreencheuFilhosContas = VerificarExistenciaDeItemFilho(tag, "Conta");
            var PreencheuFilhosAlvos = VerificarExistenciaDeItemFilho(tag, "Alvo");

            var _UCContextMenu = ContextMenuHelper.CriarMenuDeContexto();

            if (tag.Tabela == "Alvo" || tag.Tabela == "Conta")
            {
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Enviar_Selecionado_para_Analise_de_Vinculos"), _UCContextMenu, "Simba_Selecionados_para_Analise_de_Vinculos", menuEnviarSelecionadoAnaliseDeVinculos_Click, tviItem);

                if (PreencheuFilhosContas || PreencheuFilhosAlvos)
                {                    
                    ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Enviar_Selecionado_e_Filhos_para_Analise_de_Vinculos"), _UCContextMenu, "Simba_Enviar_Selecionado_e_Filhos_para_Analise_de_Vinculos", menuEnviarSelecionadoEFilhosAnaliseDeVinculos_Click, tviItem);        
                }

                ContextMenuHelper.CriarSeparador(_UCContextMenu);

            }
            else if (PreencheuFilhosContas || PreencheuFilhosAlvos)
            {
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Enviar_Somente_Filhos_para_Analise_de_Vinculos"), _UCContextMenu, "Simba_Enviar_Filhos_para_Analise_de_Vinculos", menuEnviarSomenteFilhosAnaliseDeVinculos_Click, tviItem);
              
                ContextMenuHelper.CriarSeparador(_UCContextMenu);
            }

            // An item created with a null handler and a null payload acts as a submenu parent. The
            // next four items pass _UCItemMenu as their parent so they nest under it.
            var _UCItemMenu = ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Enviar_Extratos_para"), _UCContextMenu, "Simba_Enviar_Extrato_Para", null, null);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Analise_de_Vinculos"), _UCItemMenu, "Enviar_Analise_Vinculos", menuEnviarExtratoAnaliseDeVinculos_Click, tviItem);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Analise_de_Vinculos_com_Origem_Destino"), _UCItemMenu, "Simba_Analise_de_Vinculos_com_Origem_Destino", menuEnviarExtratoAnaliseDeVinculosComOrigemDEstino_Click, tviItem);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Graficos"), _UCItemMenu, "Enviar_Graficos", menuEnviarExtratoGrafico_Click, tviItem);
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Reconhecimento_de_Padroes_Temporais"), _UCItemMenu, "Enviar_Busca_Padroes", MenuEnviarExtratoPadroes_Click, tviItem);

            // The condition holds exactly when the node is a Conta or a Conta level lies at or
            // below it, which is the same test used for the single-file export.
            if ((tag.Tabela == "Conta") || (PreencheuFilhosContas) || ((tag.Tabela != "Conta") && (PreencheuFilhosContas)))
            {
                ContextMenuHelper.CriarSeparador(_UCContextMenu);
            }


            if (tag.Tabela == "Conta" || PreencheuFilhosContas)
            {
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Exportar_Extratos_para_Arquivo"), _UCContextMenu, "Simba_Exportar_Extratos", menuExportarExtratoParaArquivo_Click, tviItem);
            }

            // The export to separate files is offered to every non-Conta node, and to a Conta node
            // only when PreencheuFilhosContas is true.
            if (!(tag.Tabela == "Conta") || PreencheuFilhosContas)
            {
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Exportar_Extratos_para_Arquivos_Separados"), _UCContextMenu, "Simba_Exportar_Extrato_Arquivos_Separados", menuExportarExtratoParaArquivosSeparados_Click, tviItem);
            }


            if ((tag.Tabela == "Conta") || (PreencheuFilhosContas) || ((tag.Tabela != "Conta") && (PreencheuFilhosContas)))
            {
                ContextMenuHelper.CriarSeparador(_UCContextMenu);
            }



            // The check-in submenu is always created, and the statement check-in entry is always
            // appended as its last item.
            var _UCItemCheckin = ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Realizar_Checkin"), _UCContextMenu, "Checkin", null, null);

            if (tag.Tabela == "Alvo" || tag.Tabela == "Conta")
            {
                
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Realizar_Checkin_do_Item"), _UCItemCheckin, "Checkin", menuCheckinSelecionado_Click, tviItem);
                if (PreencheuFilhosContas || PreencheuFilhosAlvos)
                {
                    ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Realizar_Checkin_do_Item"), _UCItemCheckin, "Simba_Checkin_Itens", menuCheckinSelecionadoEFilhos_Click, tviItem);
                }
            }
            else if (PreencheuFilhosContas || PreencheuFilhosAlvos)
            {
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Realizar_Checkin_dos_Filhos"), _UCItemCheckin, "Simba_Checkin_Itens", menuCheckinSomenteFilhos_Click, tviItem);
            }
  
            ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Realizar_Checkin_do_Extrato"), _UCItemCheckin, "Simba_Checkin_Transacoes", menuCheckinExtrato_Click, tviItem);

            // The menu is opened straight away instead of being assigned to the node's ContextMenu
            // property.
            _UCContextMenu.IsOpen = true;

        }

        /// <summary>
        /// Passes the whole selection list as the payload to the same click handlers the
        /// single-node menu uses. Entries are added only when at least one selected node is an Alvo
        /// or a Conta; otherwise an empty menu is opened. Each selected node must carry a
        /// TagTreeViewItemSimba tag, or the table check throws.
        /// </summary>
        private void CriarMenuDeContextoMultiSelecao(List<TreeViewItem> itensSelecionados)
        {
            var Existealvo = itensSelecionados.Any(item => (item.Tag as TagTreeViewItemSimba).Tabela == "Alvo");
            var Existeconta = itensSelecionados.Any(item => (item.Tag as TagTreeViewItemSimba).Tabela == "Conta");

            var _UCContextMenu = ContextMenuHelper.CriarMenuDeContexto();

            if (Existealvo || Existeconta)
            {
                
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Enviar_Selecionados_para_Analise_de_Vinculos"), _UCContextMenu, "Simba_Selecionados_para_Analise_de_Vinculos", menuEnviarSelecionadoAnaliseDeVinculos_Click, itensSelecionados);

                ContextMenuHelper.CriarSeparador(_UCContextMenu);

                var _UCItemMenu = ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Enviar_Extratos_para"), _UCContextMenu, "Simba_Enviar_Extrato_Para", null, null);
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Enviar_Extrato_para_Analise_de_Vinculos"), _UCItemMenu, "Enviar_Analise_Vinculos", menuEnviarExtratoAnaliseDeVinculos_Click, itensSelecionados);
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Analise_de_Vinculos_com_Origem_Destino"), _UCItemMenu, "Simba_Analise_de_Vinculos_com_Origem_Destino", menuEnviarExtratoAnaliseDeVinculosComOrigemDEstino_Click, itensSelecionados);
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Graficos"), _UCItemMenu, "Enviar_Graficos", menuEnviarExtratoGrafico_Click, itensSelecionados);
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Reconhecimento_de_Padroes_Temporais"), _UCItemMenu, "Enviar_Graficos", MenuEnviarExtratoPadroes_Click, itensSelecionados);

                ContextMenuHelper.CriarSeparador(_UCContextMenu);


                var _UCItemCheckin = ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Realizar_Checkin"), _UCContextMenu, "Enviar_Busca_Padroes", null, null);
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Enviar_Extrato_para_Analise_de_Vinculos"), _UCItemCheckin, "Enviar_Analise_Vinculos", menuCheckinSelecionado_Click, itensSelecionados);
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Realizar_Checkin_do_Extrato"), _UCItemCheckin, "Simba_Checkin_Transacoes", menuCheckinExtrato_Click, itensSelecionados);
                
            }

            _UCContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Searches depth-first, in pre-order, and appends to ListaItensResultado each node whose
        /// upper-cased header contains textoPesquisa. The list is never cleared here, so results
        /// from earlier calls stay in it. Only the header is upper-cased, so a lower-case query
        /// such as "conta" never matches, while "CONTA" matches a header like "Conta 4567".
        /// </summary>
        private void BuscarItemNaEstrutura(string textoPesquisa, int nivel, object itemPai)
        {
            if (itemPai is TreeViewItem)
            {
                foreach (TreeViewItem tvItem in (itemPai as TreeViewItem).Items)
                {
                    if (((UCTreeViewItem)tvItem.Header).tbTexto.Text.ToUpper().Contains(textoPesquisa))
                        ListaItensResultado.Add(tvItem);

                    if (tvItem.Items.Count > 0)
                        BuscarItemNaEstrutura(textoPesquisa, nivel + 1, tvItem);
                }
            }
            else
            {
                // Any itemPai that is not a TreeViewItem, such as null or the TreeView itself,
                // starts the search at the root nodes of tvEstruturaDoCaso.
                foreach (TreeViewItem tvItem in tvEstruturaDoCaso.Items)
                {
                    if (((UCTreeViewItem)tvItem.Header).tbTexto.Text.ToUpper().Contains(textoPesquisa))
                        ListaItensResultado.Add(tvItem);

                    if (tvItem.Items.Count > 0)
                        BuscarItemNaEstrutura(textoPesquisa, nivel + 1, tvItem);
                }
            }
        }
    }
}
