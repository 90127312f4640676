/*
 * Adds entities to the telephone operation's target tree, either several at once from an
 * ImportarAlvos dialog or one at a time from an AdicionarAlvo dialog. Both handlers read the node
 * selected in tvAlvos to decide placement. A category node puts the entity at the top level of
 * tviAlvos or tviEnvolvidos, adds it to OperacaoSelecionada and persists its involvement type.
 * Under a node tagged with an ItemAlvoEnvolvido, the entity becomes a child linked to that parent
 * by a Ligacao. The parent, the child and the link then join the operation's imported collections,
 * and are saved through OperacaoTelefonicaBO, only if their IdBanco is not there yet.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Microsoft.CSharp.RuntimeBinder;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for OperacaoTelefonicaMAIN.xaml
    /// </summary>
    public partial class OperacaoTelefonicaMain : ChromelessWindow
    {
        #region Analise
        /// <summary>
        /// Imports the targets and involved entities chosen in the ImportarAlvos dialog under the
        /// node currently selected in tvAlvos; cancelling the dialog leaves the tree and the
        /// operation unchanged.
        /// </summary>
        private void btnImportarAlvo_Click(object s, object value)
        {
            try
            {
                TreeViewItem itemPesquisado = null;

                // The active case list is loaded once and kept in CasosGestor for later clicks.
                if (CasosGestor == null)
                {
                    CasosGestor = GestorHelper.GetListaDeCasosAtivos();
                }
                // With no TreeViewItem selected this is null, and the first Tag access after the
                // dialog closes throws into the catch below.
                itemPesquisado = tvAlvos.SelectedItem as TreeViewItem;

                List<string> listDescriminadoresDosAlvosEnvolvidos = this.CarregarListaDeDescriminadoresDosAlvosEnvolvidos();
                ImportarAlvos popupDetalhesEntidade = new ImportarAlvos(this.CasosGestor, listDescriminadoresDosAlvosEnvolvidos);

                // ShowDialog returns a nullable bool, so only an explicit true proceeds; false or
                // null skips all changes.
                if (popupDetalhesEntidade.ShowDialog() == true)
                {
                    foreach (Entidade alvo in popupDetalhesEntidade.AlvosSelecionados)
                    {
                        // The selected node never changes inside the loop, so every selected
                        // entity takes the same branch: under a tagged parent they all share that
                        // parent's ItemAlvoEnvolvido, otherwise each gets its own new wrapper.
                        ItemAlvoEnvolvido itemAlvo = itemPesquisado.Tag != null ? itemPesquisado.Tag as ItemAlvoEnvolvido : new ItemAlvoEnvolvido() { Entidade = alvo };
                        UCTreeViewItemEntidadeLigacao ucEntidade = new UCTreeViewItemEntidadeLigacao(alvo, true);
                        // Top-level nodes carry an ItemAlvoEnvolvido Tag but nested nodes carry
                        // the bare Entidade, so code that reads an ItemAlvoEnvolvido from a Tag
                        // finds one only on top-level nodes.
                        TreeViewItem novoItem = new TreeViewItem
                        {
                            Header = ucEntidade,
                            Tag = itemPesquisado.Tag != null ? alvo : itemAlvo
                        };

                        // A null Tag marks a category node, so the entity is added as a new
                        // top-level target.
                        if (itemPesquisado.Tag == null)
                        {
                            tviAlvos.Items.Add(novoItem);

                            this.OperacaoSelecionada.Alvos.Add(itemAlvo);

                            // The involvement is stored as TipoEnvolvimento.Alvo using the
                            // connection held in App.ConfiguracaoCaseboard.
                            OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(this.OperacaoSelecionada.ID, itemAlvo.Entidade.IdBanco,
                                                                             TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);
                        }
                        else
                        {
                            // Nested branch: the entity becomes a child of the selected target
                            // node.
                            itemPesquisado.Items.Add(novoItem);
                            // Runs before the imported collections below are read or written, on
                            // every iteration.
                            OperacaoSelecionada.InicializarDadosImportados();
                            EntidadeHelper.AdicionarEntidadeNaLista(itemAlvo.EntidadesRelacionadas, alvo);

                            // Child IdBanco comes first, parent IdBanco second.
                            OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(this.OperacaoSelecionada.ID, alvo.IdBanco
                                , itemAlvo.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                            // The link runs from the parent's entity to the imported entity.
                            Ligacao novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(itemAlvo.Entidade, alvo);

                            // Entries are keyed by IdBanco; e.g. with parent 10 already imported
                            // and child 20 not, only 20 is added and persisted in the next check.
                            if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == itemAlvo.Entidade.IdBanco))
                            {
                                EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, itemAlvo.Entidade);
                                OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, itemAlvo.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                            }


                            if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == alvo.IdBanco))
                            {
                                EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, alvo);
                                OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, alvo.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                            }

                            // Links are matched by IdBanco, so importing the same pair again adds
                            // no second operation-level link.
                            if (!OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
                            {
                                LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(OperacaoSelecionada.LigacoesImportadas, novaLigacao);
                                OperacaoTelefonicaBO.InserirLigacoesImportadas(OperacaoSelecionada.ID, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                            }

                            // The parent's own link list receives the link whether or not the
                            // operation-level check above added it.
                            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(itemAlvo.LigacoesImportadas, novaLigacao);
                        }
                    }

                    // Same flow as the target loop, but top-level entries go to tviEnvolvidos and
                    // Envolvidos with TipoEnvolvimento.Envolvido, and the link is not added to the
                    // parent's LigacoesImportadas.
                    foreach (Entidade envolvido in popupDetalhesEntidade.EnvolvidosSelecionados)
                    {
                        ItemAlvoEnvolvido itemEnvolvido = itemPesquisado.Tag != null ? itemPesquisado.Tag as ItemAlvoEnvolvido : new ItemAlvoEnvolvido() { Entidade = envolvido };
                        UCTreeViewItemEntidadeLigacao ucEntidade = new UCTreeViewItemEntidadeLigacao(envolvido, true);
                        TreeViewItem novoItem = new TreeViewItem
                        {
                            Header = ucEntidade,
                            Tag = itemPesquisado.Tag != null ? envolvido : itemEnvolvido
                        };

                        if (itemPesquisado.Tag == null)
                        {
                            tviEnvolvidos.Items.Add(novoItem);

                            this.OperacaoSelecionada.Envolvidos.Add(itemEnvolvido);

                            // Stored as TipoEnvolvimento.Envolvido so it is kept apart from
                            // targets.
                            OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(this.OperacaoSelecionada.ID, itemEnvolvido.Entidade.IdBanco,
                                                                             TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);
                        }
                        else
                        {
                            itemPesquisado.Items.Add(novoItem);

                            OperacaoSelecionada.InicializarDadosImportados();
                            EntidadeHelper.AdicionarEntidadeNaLista(itemEnvolvido.EntidadesRelacionadas, envolvido);

                            // Child IdBanco first, parent IdBanco second, as in the target loop.
                            OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(this.OperacaoSelecionada.ID, envolvido.IdBanco
                                , itemEnvolvido.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                            Ligacao novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(itemEnvolvido.Entidade, envolvido);

                            // Parent and child are each imported only when their IdBanco is not
                            // already a key.
                            if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == itemEnvolvido.Entidade.IdBanco))
                            {
                                EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, itemEnvolvido.Entidade);
                                OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, itemEnvolvido.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                            }


                            if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == envolvido.IdBanco))
                            {
                                EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, envolvido);
                                OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, envolvido.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                            }

                            // Link deduplication by IdBanco, as above.
                            if (!OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
                            {
                                LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(OperacaoSelecionada.LigacoesImportadas, novaLigacao);
                                OperacaoTelefonicaBO.InserirLigacoesImportadas(OperacaoSelecionada.ID, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is shown; tree nodes and database rows created before the
                // failure stay in place.
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Lets the user create or pick one entity through AdicionarAlvo and places it under the
        /// selected node; entidadeModelo is passed straight to the dialog.
        /// </summary>
        private void btnPesquisarAlvo_Click(object s, object value, EntidadeModelo entidadeModelo)
        {
            try
            {
                TreeViewItem itemPesquisado = null;
                itemPesquisado = this.tvAlvos.SelectedItem as TreeViewItem;

                // Yields null for category nodes (no Tag) and for nested nodes, whose Tag is a
                // bare Entidade rather than an ItemAlvoEnvolvido.
                Entidade entidadePai = (itemPesquisado.Tag as ItemAlvoEnvolvido)?.Entidade;

                List<string> listDescriminadoresDosAlvosEnvolvidos = this.CarregarListaDeDescriminadoresDosAlvosEnvolvidos();

                AdicionarAlvo popupDetalhesEntidade = null;

                if (entidadePai != null)
                {
                    popupDetalhesEntidade = new AdicionarAlvo(listDescriminadoresDosAlvosEnvolvidos, entidadePai, entidadeModelo, true);
                }
                else
                {
                    // Without a parent entity the header is read as a StackPanel, and its first
                    // TextBlock's text, the category label, is passed to the dialog as the target
                    // type.
                    string tipoAlvo = ((itemPesquisado.Header as StackPanel).Children.OfType<TextBlock>()).FirstOrDefault().Text;

                    popupDetalhesEntidade = new AdicionarAlvo(listDescriminadoresDosAlvosEnvolvidos, tipoAlvo, entidadeModelo, true);
                }

                // Only a confirmed dialog changes anything.
                if (popupDetalhesEntidade.ShowDialog() == true)
                {
                    Entidade entidade = popupDetalhesEntidade.Entidade;

                    // The related entities chosen in the dialog come with the new entity.
                    ItemAlvoEnvolvido itemAlvo = new ItemAlvoEnvolvido() { Entidade = entidade, EntidadesRelacionadas = popupDetalhesEntidade.EntidadesRelacionadas };

                    UCTreeViewItemEntidadeLigacao ucEntidade = new UCTreeViewItemEntidadeLigacao(entidade, true);
                    TreeViewItem novoItem = new TreeViewItem
                    {
                        Header = ucEntidade,
                        Tag = itemAlvo
                    };

                    // The new node gets the same right-click handler as the other target nodes and
                    // opens expanded.
                    novoItem.MouseRightButtonUp += TviAlvos_MouseRightButtonUp;
                    novoItem.IsExpanded = true;
                    // An entity header marks an entity node that nests the new entity; any other
                    // header is treated as a category StackPanel.
                    if (itemPesquisado.Header is UCTreeViewItemEntidadeLigacao)
                    {
                        ItemAlvoEnvolvido itemPesquisadoTag = itemPesquisado.Tag as ItemAlvoEnvolvido;
                        // Links are recorded whenever the parent node carries an ItemAlvoEnvolvido
                        // Tag. Otherwise the new node is only added to the tree with its
                        // ItemAlvoEnvolvido Tag.
                        if (itemPesquisadoTag != null)
                        {
                            // Nested nodes hold the bare Entidade, matching the import handler.
                            novoItem.Tag = entidade;
                            var tviPaiGridViewSo = tviAlvos.Items.OfType<TreeViewItem>().FirstOrDefault(x => (x.Tag as ItemAlvoEnvolvido).Entidade.IdBanco == entidadePai.IdBanco);
                            OperacaoSelecionada.InicializarDadosImportados();
                            EntidadeHelper.AdicionarEntidadeNaLista(itemPesquisadoTag.EntidadesRelacionadas, entidade);

                            // New entity's IdBanco first, parent's IdBanco second.
                            OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(this.OperacaoSelecionada.ID, entidade.IdBanco
                                , entidadePai.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                            // The link runs from the selected parent to the new entity.
                            Ligacao novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(entidadePai, entidade);
                            OperacaoSelecionada.InicializarDadosImportados();

                            // Parent and new entity are each imported and persisted only when
                            // their IdBanco is not already a key in EntidadesImportadas.
                            if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == entidadePai.IdBanco))
                            {
                                EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, entidadePai);
                                OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, entidadePai.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                            }

                            if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == entidade.IdBanco))
                            {
                                EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, entidade);
                                OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                            }

                            // The operation-level link is added only once per IdBanco, but the
                            // parent's list below always receives it.
                            if (!OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
                            {
                                LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(OperacaoSelecionada.LigacoesImportadas, novaLigacao);
                                OperacaoTelefonicaBO.InserirLigacoesImportadas(OperacaoSelecionada.ID, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                            }
                            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(itemPesquisadoTag.LigacoesImportadas, novaLigacao);
                        }
                        itemPesquisado.Items.Add(novoItem);
                    }
                    else
                    {
                        // Compared against the localized "Alvos" label, so any other category
                        // text, including that of the involved category, goes to Envolvidos.
                        if ((itemPesquisado.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault().Text == Lang.Label("Alvos"))
                        {
                            tviAlvos.Items.Add(novoItem);

                            this.OperacaoSelecionada.Alvos.Add(itemAlvo);

                            // Top-level entries persist their involvement type instead of a parent
                            // link.
                            OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(this.OperacaoSelecionada.ID, entidade.IdBanco,
                                                                             TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);
                        }
                        else
                        {
                            tviEnvolvidos.Items.Add(novoItem);

                            this.OperacaoSelecionada.Envolvidos.Add(itemAlvo);

                            OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(this.OperacaoSelecionada.ID, entidade.IdBanco,
                                                                             TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);
                        }
                    }

                    // Runs after both placement branches, passing the operation's imported
                    // entities and links, including any added above.
                    this.FiltrarDadosImportadosDicionario(this.OperacaoSelecionada.EntidadesImportadas, this.OperacaoSelecionada.LigacoesImportadas);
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
