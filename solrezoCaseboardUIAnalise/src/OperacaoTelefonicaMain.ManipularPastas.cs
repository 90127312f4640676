/*
 * Handles the folder tree of phone operations and the targets tree of the selected operation. For
 * folders it offers cut, copy, new, delete and right-click menus, and starts drags. Cut and copy
 * share the tviPastaRecortada and tviPastaCopiada fields and each clears the other. For entities,
 * a drop in the targets tree stores the dragged node in tviEntidadeRecortada, selects the target
 * node and then calls ColarEntidade. ColarEntidade moves the node between the target group, the
 * involved group or a parent entity, then updates the in-memory lists of OperacaoSelecionada and
 * the database through OperacaoTelefonicaBO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class OperacaoTelefonicaMain : ChromelessWindow
    {
        /// <summary>
        /// Moves the cut entity node under the node selected in tvAlvos and keeps the UI tree, the
        /// operation's lists and the database in step. The kind of destination is read from the
        /// destination header text.
        /// </summary>
        private void ColarEntidade()
        {
            try
            {
                // The destination is always the current selection, which is why tvAlvos_Drop
                // selects its target before calling this method.
                var tviAlvo = tvAlvos.SelectedItem as TreeViewItem;

                // Stays empty when the header is not a StackPanel. Then neither group label
                // matches and the destination is treated as a parent entity.
                var headerTreeViewAlvo = string.Empty;

                if (tviAlvo.Header is StackPanel)
                {
                    headerTreeViewAlvo = (tviAlvo.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault().Text;
                }

                // Does nothing unless something has been cut.
                if (tviEntidadeRecortada != null)
                {
                    // The cut node's current parent is either a group node or the entity it is
                    // related to.
                    var entidadeRelacionada = (tviEntidadeRecortada.Parent as TreeViewItem);
                    var headerTreeViewEntidade = string.Empty;

                    if (entidadeRelacionada.Header is StackPanel)
                    {
                        headerTreeViewEntidade = (entidadeRelacionada.Header as StackPanel).Children.OfType<TextBlock>().FirstOrDefault().Text;
                    }

                    // Dropping onto the node's own parent changes nothing. The return comes before
                    // any removal, so tviEntidadeRecortada stays set.
                    if (tviAlvo == entidadeRelacionada)
                    {
                        return;
                    }

                    // The node is detached first, because a WPF element can have only one logical
                    // parent.
                    entidadeRelacionada.Items.Remove(tviEntidadeRecortada);

                    // Any source header other than the targets label is handled as the involved
                    // list.
                    if (headerTreeViewEntidade == Lang.Label("Alvos"))
                    {
                        OperacaoSelecionada.Alvos.Remove(tviEntidadeRecortada.Tag as ItemAlvoEnvolvido);
                    }
                    else
                    {
                        OperacaoSelecionada.Envolvidos.Remove(tviEntidadeRecortada.Tag as ItemAlvoEnvolvido);
                    }

                    tviAlvo.Items.Add(tviEntidadeRecortada);

                    // Tag holds an ItemAlvoEnvolvido for group members and a bare Entidade for
                    // related entities, so the database id is read from whichever one is present.
                    int idBancoEntidade = 0;

                    if (tviEntidadeRecortada.Tag is ItemAlvoEnvolvido alvoEnvolvido)
                    {
                        idBancoEntidade = (alvoEnvolvido).Entidade.IdBanco;
                    }
                    else
                    {
                        idBancoEntidade = (tviEntidadeRecortada.Tag as Entidade).IdBanco;
                    }

                    // A related entity moved into either group leaves its parent's related list and
                    // its child link, and is saved as a target or person involved of its own.
                    if (tviEntidadeRecortada.Tag is Entidade entidadeFilha && (headerTreeViewAlvo == Lang.Label("Alvos") || headerTreeViewAlvo == Lang.Label("Envolvidos")))
                    {
                        (entidadeRelacionada.Tag as ItemAlvoEnvolvido).EntidadesRelacionadas.Remove(entidadeFilha);
                        OperacaoTelefonicaBO.ExcluirEntidadeRelacionada(idBancoEntidade, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                        OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(OperacaoSelecionada.ID, idBancoEntidade, headerTreeViewAlvo == Lang.Label("Alvos") ? TipoEnvolvimento.Alvo : TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);
                        // The tag is rewrapped so the casts to ItemAlvoEnvolvido below return the
                        // new wrapper. Without it, a null would be added to Alvos or Envolvidos.
                        tviEntidadeRecortada.Tag = new ItemAlvoEnvolvido() { Entidade = entidadeFilha };
                    }

                    // Moving into a group only changes the involvement type stored for the entity
                    // in this operation.
                    if (headerTreeViewAlvo == Lang.Label("Alvos"))
                    {
                        OperacaoSelecionada.Alvos.Add(tviEntidadeRecortada.Tag as ItemAlvoEnvolvido);

                        OperacaoTelefonicaBO.AlterarEnvolvimentoEntidade(OperacaoSelecionada.ID, idBancoEntidade, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);
                    }
                    else if (headerTreeViewAlvo == Lang.Label("Envolvidos"))
                    {
                        OperacaoSelecionada.Envolvidos.Add(tviEntidadeRecortada.Tag as ItemAlvoEnvolvido);

                        OperacaoTelefonicaBO.AlterarEnvolvimentoEntidade(OperacaoSelecionada.ID, idBancoEntidade, TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);
                    }
                    else
                    {
                        // The destination is an entity node, so the cut entity becomes a related
                        // child of it. This branch needs the cut node's Tag to be an Entidade.
                        var alvoEnvolvidoDeOrigem = entidadeRelacionada.Tag as ItemAlvoEnvolvido;
                        var alvoEnvolvidoAtual = tviAlvo.Tag as ItemAlvoEnvolvido;
                        var entidadePai = alvoEnvolvidoAtual.Entidade;
                        var entidade = tviEntidadeRecortada.Tag as Entidade;

                        // Moves the entity from the old parent's related list to the new one, then
                        // saves the new parent link.
                        EntidadeHelper.AdicionarEntidadeNaLista(alvoEnvolvidoAtual.EntidadesRelacionadas, entidade, "");
                        alvoEnvolvidoDeOrigem.EntidadesRelacionadas.Remove(entidade);
                        OperacaoTelefonicaBO.AlterarAlvosEnvolvidosFilho(OperacaoSelecionada.ID, entidade.IdBanco, entidadePai.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                        // A link between the parent and the child is created so the relation shows
                        // among the operation's imported links.
                        var novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(entidadePai, entidade);

                        // Imported entities are keyed by database id. Each insert runs only when
                        // the id is absent, so repeated moves do not store duplicates.
                        if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == entidadePai.IdBanco))
                        {
                            EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, entidadePai, "");
                            OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, entidadePai.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                        }

                        if (!OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == entidade.IdBanco))
                        {
                            EntidadeHelper.AdicionarEntidadeNaLista(OperacaoSelecionada.EntidadesImportadas, entidade, "");
                            OperacaoTelefonicaBO.InserirEntidadesImportadas(OperacaoSelecionada.ID, entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                        }

                        // The link is added to the operation only if its IdBanco is new. It is
                        // always added to the destination's own LigacoesImportadas.
                        if (!OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
                        {
                            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(OperacaoSelecionada.LigacoesImportadas, novaLigacao);
                            OperacaoTelefonicaBO.InserirLigacoesImportadas(OperacaoSelecionada.ID, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                        }

                        LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(alvoEnvolvidoAtual.LigacoesImportadas, novaLigacao);
                    }

                    tviAlvo.IsExpanded = true;
                    // Clearing the cut stops a second paste from moving the same node again.
                    tviEntidadeRecortada = null;
                }
            }
            catch (Exception exception)
            {
                // Any failure shows its message. Steps already done in the tree, the lists or the
                // database are not undone.
                CbMessageBox.Show(exception.Message, Lang.Label("Explorador_Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Searches depth first for a descendant of the cut folder whose folder ID equals the
        /// selected folder's ID. The cut folder itself is not compared. Example: cut A holds B,
        /// which holds C. Selecting C checks B, recurses into B and matches C, so it returns true.
        /// </summary>
        private bool VerificarSePastaParaColarEhFilhaDaPastaRecortada(TreeViewItem tviPastaRec, TreeViewItem tviPastaSelecionada)
        {
            foreach (TreeViewItem item in tviPastaRec.Items.OfType<TreeViewItem>())
            {
                if (((PastaOperacoes)item.Tag).ID == ((PastaOperacoes)tviPastaSelecionada.Tag).ID)
                {
                    return true;
                }
                else
                {
                    // A match anywhere below this child ends the search with true. Otherwise the
                    // loop goes on to the next sibling.
                    if (VerificarSePastaParaColarEhFilhaDaPastaRecortada(item, tviPastaSelecionada))
                    {
                        return VerificarSePastaParaColarEhFilhaDaPastaRecortada(item, tviPastaSelecionada);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Saves a copied subtree under a new parent. Each folder gets its parent's ID and then the
        /// ID returned by InserirPasta.
        /// </summary>
        private void InserirPastaCopiada(TreeViewItem tviPastaCopiada, TreeViewItem tviPastaPai)
        {
            var pasta = (PastaOperacoes)tviPastaCopiada.Tag;

            var pastaPai = (PastaOperacoes)tviPastaPai.Tag;

            pasta.PastaPaiID = pastaPai.ID;

            // Must run before the recursion. Each child reads its PastaPaiID from this folder's
            // Tag, which only now holds the new database ID.
            pasta.ID = OperacaoTelefonicaBO.InserirPasta(pasta, App.ConfiguracaoCaseboard.Conexao);

            foreach (TreeViewItem item in tviPastaCopiada.Items.OfType<TreeViewItem>())
            {
                InserirPastaCopiada(item, tviPastaCopiada);
            }
        }

        #region REGION Manipular Pastas

        /// <summary>
        /// Marks the selected folder as cut. The actual move happens when Paste is chosen.
        /// </summary>
        private void btnRecortarPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A selected operation is not a folder and cannot be cut.
                if (tvPastas.SelectedItem is OperacaoTelefonica)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_pasta_para_continuar"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (tvPastas.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_pasta_para_recortar"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }


                // Neither the root "my operations" node nor a public folder can be cut.
                if (tvMinhasOperacoes.IsSelected || ((PastaOperacoes)((TreeViewItem)tvPastas.SelectedItem)?.Tag).Publico)
                {
                    CbMessageBox.Show(Lang.Message("Esta_pasta_nao_pode_ser_recortada"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // Restores the previous cut folder to full opacity, because only one folder is
                // marked at a time.
                if (tviPastaRecortada != null)
                {
                    tviPastaRecortada.Opacity = 1;
                }

                tviPastaCopiada = null;

                tviPastaRecortada = (TreeViewItem)tvPastas.SelectedItem;
                // Half opacity shows the user which folder is waiting to be pasted.
                tviPastaRecortada.Opacity = 0.50;
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Takes a snapshot of the selected folder subtree at copy time. Later edits to the visible
        /// tree do not change what gets pasted.
        /// </summary>
        private void btnCopiarPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var treeViewItemTela = tvPastas.SelectedItem as TreeViewItem;

                if (tvPastas.SelectedItem is OperacaoTelefonica)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_pasta_para_continuar"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (tvPastas.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_pasta_para_copiar"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                tviPastaCopiada = CopiarTreeViewItem(treeViewItemTela, GetNomePasta(treeViewItemTela));

                // Copying cancels a pending cut, so at most one of the two is pending.
                tviPastaRecortada = null;
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds a detached clone of a folder node and its folder children. Each clone gets a
        /// fresh PastaOperacoes that is always private. ID and PastaPaiID are copied, but
        /// InserirPastaCopiada overwrites both when the clone is saved.
        /// </summary>
        private TreeViewItem CopiarTreeViewItem(TreeViewItem tviCopiar, string novoNome)
        {
            var pastaCopiar = tviCopiar.Tag as PastaOperacoes;

            var tvi = new TreeViewItem
            {
                Header = new UCTreeviewItemHeader(novoNome, "Pasta"),
                Padding = new Thickness(2),
                Tag = new PastaOperacoes
                {
                    ID = pastaCopiar.ID,
                    PastaPaiID = pastaCopiar.PastaPaiID,
                    Nome = novoNome,
                    Publico = false,
                    UsuarioID = pastaCopiar.UsuarioID
                }
            };

            // Only TreeViewItem children are cloned, and each keeps its own displayed name.
            foreach (TreeViewItem item in tviCopiar.Items.OfType<TreeViewItem>())
            {
                tvi.Items.Add(CopiarTreeViewItem(item, GetNomePasta(item)));
            }

            return tvi;
        }

        /// <summary>
        /// Asks for a name and adds a private folder owned by the logged-in user. With no selection
        /// it goes at the root with parent ID 0; otherwise it goes inside the selected folder.
        /// </summary>
        private void btnNovaPasta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var valor = "";
                MessageBoxResult ret;
                List<string> pastasExistentes = null;

                var pasta = new PastaOperacoes()
                {
                    Publico = false,
                    UsuarioID = App.UsuarioLogado.UsuarioID
                };

                if (tvPastas.SelectedItem is OperacaoTelefonica)
                {
                    CbMessageBox.Show(Lang.Message("Nao_e_possivel_criar_uma_pasta_dentro_de_uma_operacao_telefonica"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (tvPastas.SelectedItem == null)
                {
                    // When the root has no children, the name dialog gets a null list of existing
                    // names.
                    if (tvMinhasOperacoes.Items.Count > 0)
                    {
                        pastasExistentes = ListarNomesPastasFilhas(tvMinhasOperacoes);
                    }

                    (ret, valor) = CbInserirEditarValor.Show(this, Lang.Label("Inserir_Pasta"), Lang.Label("Nome_da_Pasta"), "", pastasExistentes, true);

                    if (ret == MessageBoxResult.OK)
                    {
                        var tvi = new TreeViewItem()
                        {
                            Header = new UCTreeviewItemHeader(valor, "Pasta"),
                            Padding = new Thickness(2),
                        };

                        pasta.Nome = valor;
                        pasta.PastaPaiID = 0;

                        tvi.Tag = pasta;

                        // New folders get the same right-click menu handler, so they support the
                        // folder actions.
                        tvi.MouseRightButtonUp += TviPasta_MouseRightButtonUp;

                        // The node is inserted at its alphabetical position before it is saved.
                        // The ID is set on the same object the Tag points to, so the tree sees it.
                        tvMinhasOperacoes.Items.Insert(IndiceParaInserir(tvMinhasOperacoes, valor), tvi);

                        pasta.ID = OperacaoTelefonicaBO.InserirPasta(pasta, App.ConfiguracaoCaseboard.Conexao);
                    }
                }
                else
                {
                    var treeViewItem = tvPastas.SelectedItem as TreeViewItem;

                    pastasExistentes = ListarNomesPastasFilhas(treeViewItem);

                    (ret, valor) = CbInserirEditarValor.Show(this, Lang.Label("Inserir_Pasta"), Lang.Label("Nome_da_Pasta"), "", pastasExistentes, true);

                    if (ret == MessageBoxResult.OK)
                    {
                        var tvi = new TreeViewItem()
                        {
                            Header = new UCTreeviewItemHeader(valor, "Pasta"),
                            Padding = new Thickness(2),
                        };

                        pasta.Nome = valor;
                        pasta.PastaPaiID = ((PastaOperacoes)treeViewItem.Tag).ID;

                        tvi.Tag = pasta;

                        tvi.MouseRightButtonUp += TviPasta_MouseRightButtonUp;

                        treeViewItem.Items.Insert(IndiceParaInserir(treeViewItem, valor), tvi);
                        // The parent is expanded so the new folder is visible at once.
                        treeViewItem.IsExpanded = true;

                        pasta.ID = OperacaoTelefonicaBO.InserirPasta(pasta, App.ConfiguracaoCaseboard.Conexao);
                    }
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Finds the alphabetical position of a new name among the TreeViewItem children. Example:
        /// children Beta and Delta with new name Charlie sort to Beta, Charlie, Delta, giving index
        /// 1. With equal names, IndexOf returns the first match.
        /// </summary>
        private int IndiceParaInserir(TreeViewItem tviPai, string nomeNovaPasta)
        {
            var pastas = new List<string>();

            pastas.Add(nomeNovaPasta);

            foreach (TreeViewItem tvi in tviPai.Items.OfType<TreeViewItem>())
            {
                pastas.Add(GetNomePasta(tvi));
            }

            // OrderBy uses the default string comparer, so the order follows the current culture.
            pastas = pastas.OrderBy(item => item).ToList();

            return pastas.IndexOf(nomeNovaPasta);
        }

        private string GetNomePasta(TreeViewItem treeViewItem)
        {
            // Returns null when the header is not an UCTreeviewItemHeader.
            return (treeViewItem.Header as UCTreeviewItemHeader)?.txtHeader.Text;
        }

        /// <summary>
        /// Shows the folder menu only for the node that is already selected. This avoids opening a
        /// menu for ancestor items that receive the same bubbled event.
        /// </summary>
        private void TviPasta_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var tviPasta = (TreeViewItem)sender;

                if (tviPasta == null)
                {
                    return;
                }

                if (!tviPasta.IsSelected)
                {
                    return;
                }

                var contextMenu = ContextMenuHelper.CriarMenuDeContexto();

                // Each menu entry calls its command handler with null arguments. The handlers act
                // on tvPastas.SelectedItem, not on the event data.
                ContextMenuHelper.CriarItem(Lang.Label("Nova_Pasta"), contextMenu, "Pasta_Nova", (s, d) => btnNovaPasta_Executed(s, null));

                ContextMenuHelper.CriarSeparador(contextMenu);

                ContextMenuHelper.CriarItem(Lang.Label("Copiar"), contextMenu, "Pasta_Copiar", (s, f) => btnCopiarPasta_Executed(s, null));

                ContextMenuHelper.CriarSeparador(contextMenu);

                ContextMenuHelper.CriarItem(Lang.Label("Recortar"), contextMenu, "Pasta_Recortar", (s, g) => btnRecortarPasta_Executed(s, null));

                ContextMenuHelper.CriarSeparador(contextMenu);

                ContextMenuHelper.CriarItem(Lang.Label("Colar"), contextMenu, "Pasta_Colar", (s, i) => btnColarPasta_Executed(s, null));

                ContextMenuHelper.CriarSeparador(contextMenu);

                ContextMenuHelper.CriarItem(Lang.Label("Renomear"), contextMenu, "Pasta_Renomear", (s, j) => btnRenomearPasta_Executed(s, null));

                ContextMenuHelper.CriarSeparador(contextMenu);

                ContextMenuHelper.CriarItem(Lang.Label("Excluir"), contextMenu, "Pasta_Excluir", (s, k) => btnExcluirPasta_Executed(s, null));

                ContextMenuHelper.CriarSeparador(contextMenu);

                contextMenu.IsOpen = true;
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// For a selected operation, shows a menu whose only entry is Delete. Every other selection
        /// is ignored.
        /// </summary>
        private void tvPastas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!(tvPastas.SelectedItem is OperacaoTelefonica))
                {
                    return;
                }

                var contextMenu = ContextMenuHelper.CriarMenuDeContexto();


                ContextMenuHelper.CriarItem(Lang.Label("Excluir"), contextMenu, "Pasta_Excluir", (s, c) => btnExcluirOperacao_Executed(s, null));

                contextMenu.IsOpen = true;

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message);
            }
        }

        /// <summary>
        /// Re-checks the selection, because the menu action runs later than the menu was built.
        /// After confirmation it deletes the operation in the database with its parent folder,
        /// removes it from ListaOperacoes and clears OperacaoSelecionada.
        /// </summary>
        private void btnExcluirOperacao_Executed(object s, object value)
        {
            if (!(tvPastas.SelectedItem is OperacaoTelefonica))
            {
                return;
            }

            var confirmResult = CbMessageBox.Show(Lang.Message("Tem_certeza_que_deseja_excluir_a_operacao_telefonica_Esta_acao_excluira_tambem_o_seu_conteudo_e_nao_podera_ser_desfeita"),
                Lang.Label("Operacoes_Telefonicas"),
                MessageBoxBotao.Confirmacao,
                MessageBoxImagem.Pergunta);

            if (confirmResult == MessageBoxResult.Yes)
            {
                var operacaoSelecionada = tvPastas.SelectedItem as OperacaoTelefonica;
                var pastaPai = GetPastaPeloID(operacaoSelecionada.PastaID);
                ExcluirOperacaoBanco(operacaoSelecionada, pastaPai);
                ListaOperacoes.Remove(operacaoSelecionada);
                OperacaoSelecionada = null;
            }
        }

        /// <summary>
        /// Lists the names of the direct child folders, which the name dialog receives. If any
        /// header is not an UCTreeviewItemHeader, the cast fails and an empty list is returned
        /// after the message.
        /// </summary>
        private List<string> ListarNomesPastasFilhas(TreeViewItem treeViewItem)
        {
            try
            {
                return treeViewItem.Items.OfType<TreeViewItem>().Select(pas => ((UCTreeviewItemHeader)pas.Header).txtHeader.Text).ToList();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message);
                return new List<string>();
            }
        }

        #endregion

        #region REGION DRAG AND DROP Entidades, ligacoes e alvos

        /// <summary>
        /// Starts a move drag from the tree item under the pointer while the left button is held.
        /// DoDragDrop blocks until the drop ends, and the dragged data is the TreeViewItem itself.
        /// </summary>
        private void tvAlvos_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    TreeViewItem item = ObjetoVisualHelper.LocalizarParent<TreeViewItem>((DependencyObject)e.OriginalSource);

                    if (item != null)
                    {
                        DragDrop.DoDragDrop(this, item, System.Windows.DragDropEffects.Move);
                    }
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Handles a drop as a cut followed by a paste onto the item under the pointer.
        /// </summary>
        private void tvAlvos_Drop(object sender, DragEventArgs e)
        {
            try
            {
                var sourceItem = e.Data.GetData(typeof(TreeViewItem)) as TreeViewItem;
                TreeViewItem targetItem = null;

                // Drops can land on the item, on a TextBlock or Image inside its StackPanel
                // header, or on the entity link control. Each case leads back to the owning
                // TreeViewItem.
                if (e.Source is TreeViewItem treeViewItem)
                {
                    targetItem = treeViewItem;
                }
                else if (e.Source is TextBlock || e.Source is Image)
                {
                    targetItem = ((((e.Source as FrameworkElement).Parent as StackPanel).Parent as TreeViewItem));
                }
                else if (e.Source is UCTreeViewItemEntidadeLigacao ucTreeViewItemEntidadeLigacao)
                {
                    targetItem = ucTreeViewItemEntidadeLigacao.Parent as TreeViewItem;
                }

                if (targetItem == null)
                {
                    return;
                }

                // Selection is set before pasting because ColarEntidade reads its destination from
                // tvAlvos.SelectedItem.
                targetItem.IsSelected = true;

                if (sourceItem != null)
                {
                    // Dropping an item on itself does nothing.
                    if (sourceItem == targetItem)
                    {
                        return;
                    }
                    else
                    {
                        if (targetItem != null)
                        {
                            // Clearing the copied entity means only the dragged item is treated as
                            // pending.
                            tviEntidadeCopiada = null;

                            tviEntidadeRecortada = sourceItem;
                            targetItem.IsSelected = true;

                            ColarEntidade();
                        }
                    }
                }

                // The move has already been done here, so no further drag effect is reported and
                // the event stops bubbling.
                e.Effects = System.Windows.DragDropEffects.None;
                e.Handled = true;
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region REGION DRAG AND DROP Pastas

        /// <summary>
        /// Starts a move drag of the folder tree item under the pointer in the same way as the
        /// targets tree.
        /// </summary>
        private void tvPastas_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    TreeViewItem item = ObjetoVisualHelper.LocalizarParent<TreeViewItem>((DependencyObject)e.OriginalSource);

                    if (item != null)
                    {
                        DragDrop.DoDragDrop(this, item, System.Windows.DragDropEffects.Move);
                    }
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
