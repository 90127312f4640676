/*
 * Adds and removes targets and involved parties in an operation's tree view, and builds the
 * right-click menu for involved-party nodes. Each change touches three places: the tree nodes, the
 * in-memory collections on OperacaoSelecionada (Alvos, Envolvidos, EntidadesImportadas,
 * LigacoesImportadas and each item's related entities), and the database through
 * OperacaoTelefonicaBO. Afterwards the methods call FiltrarDadosImportadosDicionario with the
 * imported entities and links. A node's meaning comes from its Tag: an ItemAlvoEnvolvido marks a
 * target or involved party, a bare Entidade marks an entity related to a target, and group nodes
 * are told apart by their header text. On removal, the parent node is read and ExcluirAlvosBanco
 * runs before the node is detached.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for OperacaoTelefonicaMain.xaml
    /// </summary>
    public partial class OperacaoTelefonicaMain : ChromelessWindow
    {
        #region Alvos - Envolvidos
        /// <summary>
        /// Opens the AdicionarAlvo dialog for an entity of the kind in entidadeModelo and places
        /// the result by the selected node of tvAlvos. Under a target, it becomes a related entity
        /// joined to it by a new link. Under the group whose header reads the localized "Alvos", it
        /// becomes a target. Under any other group header, it becomes an involved party.
        /// </summary>
        private void btnNovoAlvo_Click(object s, RoutedEventArgs e, EntidadeModelo entidadeModelo)
        {
            try
            {
                TreeViewItem tviPai = null;
                tviPai = tvAlvos.SelectedItem as TreeViewItem;
                // Only a node tagged with an ItemAlvoEnvolvido yields a parent entity; group nodes
                // and nodes tagged with a bare Entidade give null and take the header-text path
                // below.
                Entidade entidadeParent = (tviPai?.Tag as ItemAlvoEnvolvido)?.Entidade;
                var listaDiscriminadores = CarregarListaDeDescriminadoresDosAlvosEnvolvidos();
                AdicionarAlvo adicionarAlvo = null;
                if (entidadeParent != null)
                    adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, entidadeParent, entidadeModelo);
                else
                {
                    #region Recupera o discriminador do texto

                    // A group node's header is a StackPanel, and its first TextBlock's text goes
                    // to the dialog in place of a parent entity. A null selection or a header that
                    // is not a StackPanel throws here and ends in the catch.
                    var tb = ((tviPai.Header as System.Windows.Controls.StackPanel).Children.OfType<System.Windows.Controls.TextBlock>()).FirstOrDefault()?.Text;

                    #endregion

                    adicionarAlvo = new AdicionarAlvo(listaDiscriminadores, tb, entidadeModelo);
                }

                // A dialog result of false or null leaves the tree, the collections and the
                // database as they were.
                if (adicionarAlvo.ShowDialog() != true)
                    return;

                var entidade = adicionarAlvo.Entidade;
                // The dialog's related entities are carried on the new item, so they stay attached
                // to it in memory as well as in the tree.
                var entidadeAlvoEnvolvido = new ItemAlvoEnvolvido()
                {
                    Entidade = entidade,
                    EntidadesRelacionadas = adicionarAlvo.EntidadesRelacionadas
                };

                UCTreeViewItemEntidadeLigacao tviEntidadeLigacao = new UCTreeViewItemEntidadeLigacao(entidade);

                TreeViewItem tviTemp = new TreeViewItem();

                tviTemp.Header = tviEntidadeLigacao;
                // The tag starts as the ItemAlvoEnvolvido; the branch under a target replaces it
                // with the bare entity, which btnRemoverAlvo_Click reads as the mark of a related
                // entity.
                tviTemp.Tag = entidadeAlvoEnvolvido;
                tviTemp.MouseRightButtonUp += TviAlvos_MouseRightButtonUp;
                // Each related entity chosen in the dialog becomes a child node tagged with the
                // bare entity. Its link to the new entity is written to the database at once,
                // before the new node is placed in the tree.
                foreach (var ent in entidadeAlvoEnvolvido.EntidadesRelacionadas)
                {
                    UCTreeViewItemEntidadeLigacao tviEntidadeLigacaoFilha = new UCTreeViewItemEntidadeLigacao(ent);
                    TreeViewItem treeViewItemFilho = new TreeViewItem();
                    treeViewItemFilho.Header = tviEntidadeLigacaoFilha;
                    treeViewItemFilho.Tag = ent;
                    tviTemp.Items.Add(treeViewItemFilho);
                    OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(OperacaoSelecionada.ID, ent.IdBanco, entidadeAlvoEnvolvido.Entidade.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                }

                // With nothing selected, the new node goes under the root node tviAlvos and is
                // recorded as a target.
                if (tvAlvos.SelectedItem == null)
                {
                    tviAlvos.Items.Add(tviTemp);
                    OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(OperacaoSelecionada.ID, entidadeAlvoEnvolvido.Entidade.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);
                }
                else
                {
                    var tvItemPerent = tvAlvos.SelectedItem as TreeViewItem;
                    // The selected node is itself a target, so the new entity is attached to it
                    // rather than to the operation's Alvos or Envolvidos lists.
                    if (tvItemPerent.Tag is ItemAlvoEnvolvido)
                    {

                        var alvoTemp = tviPai.Tag as ItemAlvoEnvolvido;//Tag Entidade
                        var entidadePai = alvoTemp.Entidade; //Entidade Pai
                        tviTemp.Tag = entidade;

                        // Runs before the imported-entity and imported-link collections are read
                        // and changed below.
                        OperacaoSelecionada.InicializarDadosImportados();
                        EntidadeHelper.AdicionarEntidadeNaLista(alvoTemp.EntidadesRelacionadas, entidade, "");
                        OperacaoTelefonicaBO.InserirAlvosEnvolvidosFilho(OperacaoSelecionada.ID, entidade.IdBanco, entidadePai.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                        // The link joins parent to new entity. The checks below import each entity
                        // and the link only when its IdBanco is not already present, so adding a
                        // second child under the same parent imports that parent once.
                        var novaLigacao = OperacoesTelefonicasHelper.CriarLigacao(entidadePai, entidade);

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

                        if (!OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.IdBanco == novaLigacao.IdBanco))
                        {
                            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(OperacaoSelecionada.LigacoesImportadas, novaLigacao);
                            OperacaoTelefonicaBO.InserirLigacoesImportadas(OperacaoSelecionada.ID, novaLigacao.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                        }

                        // The parent's own link list receives the link whether or not the
                        // operation already held it.
                        LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(alvoTemp.LigacoesImportadas, novaLigacao);

                        tvItemPerent.Items.Add(tviTemp);
                    }

                    else if ((tvItemPerent.Header as System.Windows.Controls.StackPanel).Children.OfType<System.Windows.Controls.TextBlock>().FirstOrDefault()?.Text == Lang.Label("Alvos"))
                    {
                        // The selected node is a group node whose header text equals the localized
                        // "Alvos" label, so the entity is stored and recorded as a target.
                        tviPai.Items.Add(tviTemp);
                        OperacaoSelecionada.Alvos.Add(entidadeAlvoEnvolvido);
                        OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(OperacaoSelecionada.ID, entidadeAlvoEnvolvido.Entidade.IdBanco, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);
                    }
                    else
                    {
                        // Any other group header is taken as the involved-parties group.
                        tviPai.Items.Add(tviTemp);
                        OperacaoSelecionada.Envolvidos.Add(entidadeAlvoEnvolvido);
                        OperacaoTelefonicaBO.InserirEnvolvimentoDoCaso(OperacaoSelecionada.ID, entidadeAlvoEnvolvido.Entidade.IdBanco, TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);
                    }

                    // Expanding the parent makes the node just added visible.
                    tviPai.IsExpanded = true;
                }
                // Runs on every path that reaches here, so the imported data is refiltered after
                // any of the additions above.
                FiltrarDadosImportadosDicionario(OperacaoSelecionada.EntidadesImportadas, OperacaoSelecionada.LigacoesImportadas);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation, then deletes the selected node of tvAlvos with its data. A bare
        /// Entidade tag is handled as a related entity of its parent target. Any other tag is
        /// handled as a target or involved party: its entity entry, its links, its target row and
        /// its related-entity rows are removed. Nothing changes unless the answer is Yes.
        /// </summary>
        private void btnRemoverAlvo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var messa = CbMessageBox.Show(Lang.Message("Tem_certeza_que_deseja_excluir_os_alvos_e_envolvidos_esta_acao_nao_podera_ser_desfeita"), Lang.Label("Operacoes_Telefonicas"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                if (messa == System.Windows.MessageBoxResult.Yes)
                {
                    TreeViewItem tviSelecionado = tvAlvos.SelectedItem as TreeViewItem;

                    // Null when the tag is a bare Entidade; only the else branch below uses it.
                    var itemAlvoEnvolvido = tviSelecionado.Tag as ItemAlvoEnvolvido;

                    // The parent is captured before the node leaves the tree, because after
                    // Items.Remove the node's Parent no longer leads to it; ExcluirAlvosBanco, the
                    // branch below and the final reselect all need it.
                    TreeViewItem tviPai = tviSelecionado.Parent as TreeViewItem;
                    // ExcluirAlvosBanco shows its own errors and does not rethrow, so a database
                    // failure there is reported and the node is still removed from the tree.
                    ExcluirAlvosBanco(tviSelecionado, tviPai);
                    tviPai.Items.Remove(tviSelecionado);

                    OperacaoSelecionada.InicializarDadosImportados();

                    // A bare Entidade Tag marks a related entity under a target. Only that entity
                    // and its connections are dropped here, in memory and in the database. Its
                    // related-entity link was already handled by ExcluirAlvosBanco.
                    if (tviSelecionado.Tag is Entidade)   //Se localizar uma entidade no selecionado ele vai remover a entidade e suas ligacoes
                    {
                        var entidadeExcluir = tviSelecionado.Tag as Entidade;
                        var entParent = tviPai.Tag as ItemAlvoEnvolvido;
                        entParent.EntidadesRelacionadas.Remove(entidadeExcluir);
                        OperacaoSelecionada.EntidadesImportadas.Remove(entidadeExcluir.IdBanco);
                        OperacaoTelefonicaBO.ExcluirEntidadeDaOperacao(entidadeExcluir.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);

                        if (OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeA.IdBanco == entidadeExcluir.IdBanco))
                        {
                            // Links are deleted from the database while the query is enumerated
                            // and are only then dropped with RemoveAll, since removing from the
                            // list inside the foreach would break the enumeration.
                            foreach (var lig in OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeA.IdBanco == entidadeExcluir.IdBanco))
                            {
                                OperacaoTelefonicaBO.ExcluirLigacaoDaOperacao(lig.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                            }
                            OperacaoSelecionada.LigacoesImportadas.RemoveAll(lig => lig.EntidadeA.IdBanco == entidadeExcluir.IdBanco);
                        }

                        // Both endpoints are checked, A above and B here, so a link is removed
                        // whichever side holds the entity.
                        if (OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeB.IdBanco == entidadeExcluir.IdBanco))
                        {
                            foreach (var lig in OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeB.IdBanco == entidadeExcluir.IdBanco))
                            {
                                OperacaoTelefonicaBO.ExcluirLigacaoDaOperacao(lig.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                            }
                            OperacaoSelecionada.LigacoesImportadas.RemoveAll(lig => lig.EntidadeB.IdBanco == entidadeExcluir.IdBanco);
                        }

                        FiltrarDadosImportadosDicionario(OperacaoSelecionada.EntidadesImportadas, OperacaoSelecionada.LigacoesImportadas);
                    }
                    else //Se não remove o alvo e as entidades e ligacoes dele
                    {
                        // Removing from both lists covers a target or an involved party without
                        // first checking which one the item is.
                        OperacaoSelecionada.Alvos.Remove(itemAlvoEnvolvido);
                        OperacaoSelecionada.Envolvidos.Remove(itemAlvoEnvolvido);
                        if (OperacaoSelecionada.EntidadesImportadas.Any(ent => ent.Key == itemAlvoEnvolvido.Entidade.IdBanco))
                        {
                            OperacaoSelecionada.EntidadesImportadas.Remove(itemAlvoEnvolvido.Entidade.IdBanco);
                        }

                        // Same two-step pattern as for related entities: delete each matching link
                        // in the database, then drop them all from the list.
                        if (OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeA.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco))
                        {
                            foreach (var lig in OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeA.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco))
                            {
                                OperacaoTelefonicaBO.ExcluirLigacaoDaOperacao(lig.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                            }
                            OperacaoSelecionada.LigacoesImportadas.RemoveAll(lig => lig.EntidadeA.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco);

                        }

                        if (OperacaoSelecionada.LigacoesImportadas.Any(lig => lig.EntidadeB.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco))
                        {
                            foreach (var lig in OperacaoSelecionada.LigacoesImportadas.Where(lig => lig.EntidadeB.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco))
                            {
                                OperacaoTelefonicaBO.ExcluirLigacaoDaOperacao(lig.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                            }
                            OperacaoSelecionada.LigacoesImportadas.RemoveAll(lig => lig.EntidadeB.IdBanco == itemAlvoEnvolvido.Entidade.IdBanco);
                        }

                        // The three deletes clear the target row, the entity's place in the
                        // operation and its related-entity rows.
                        OperacaoTelefonicaBO.ExcluirAlvos(itemAlvoEnvolvido.Entidade.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                        OperacaoTelefonicaBO.ExcluirEntidadeDaOperacao(itemAlvoEnvolvido.Entidade.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                        OperacaoTelefonicaBO.ExcluirEntidadeRelacionada(itemAlvoEnvolvido.Entidade.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                    }
                    // Selecting the parent moves the selection off the node that was just removed.
                    tviPai.IsSelected = true;
                    FiltrarDadosImportadosDicionario(OperacaoSelecionada.EntidadesImportadas, OperacaoSelecionada.LigacoesImportadas);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Deletes the database rows for the node being removed, choosing by where it sits. Under a
        /// target, it removes only the related-entity row of the node's entity, whether the tag is
        /// a bare Entidade or an ItemAlvoEnvolvido. Under a group node, it removes the target row
        /// and the related-entity rows of the node's ItemAlvoEnvolvido. Errors are shown here and
        /// are not passed on to the caller.
        /// </summary>
        private void ExcluirAlvosBanco(TreeViewItem tviSelecionado, TreeViewItem tviPai)
        {
            try
            {
                var itemAlvoEnvolvido = tviSelecionado.Tag as ItemAlvoEnvolvido;
                if (tviPai.Tag is ItemAlvoEnvolvido)
                {
                    var entidadeExcluir = tviSelecionado.Tag as Entidade;

                    // A child of a target may carry either tag kind, so the entity is taken from
                    // whichever is present.
                    if (entidadeExcluir == null)
                        entidadeExcluir = (tviSelecionado.Tag as ItemAlvoEnvolvido).Entidade;

                    OperacaoTelefonicaBO.ExcluirEntidadeRelacionada(entidadeExcluir.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                }
                else
                {
                    OperacaoTelefonicaBO.ExcluirAlvos(itemAlvoEnvolvido.Entidade.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                    OperacaoTelefonicaBO.ExcluirEntidadeRelacionada(itemAlvoEnvolvido.Entidade.IdBanco, OperacaoSelecionada.ID, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void TviEnvolvidos_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The explicit cast throws for a sender that is not a TreeViewItem, so the null
                // check below only handles a null sender.
                var tviSelecionado = (TreeViewItem)sender;
                if (tviSelecionado == null)
                    return;

                // Selecting the clicked node first makes it the current selection when the menu
                // opens.
                tviSelecionado.IsSelected = true;
                var menu = ContextMenuHelper.CriarMenuDeContexto();

                // Group nodes (null tag) and target nodes get the New and Search submenus, each
                // with the same five models. Each entry's icon is its model's first icon, and its
                // click passes that model to the handler.
                if (tviSelecionado.Tag is ItemAlvoEnvolvido || tviSelecionado.Tag == null)
                {
                    var menuNovo = ContextMenuHelper.CriarItem(Lang.Label("Novo"), menu, "Alvo_OP");
                    ContextMenuHelper.CriarItem(Lang.Label("Pessoa_Fisica"), menuNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaFisica.Icones[0]), (s, e) => btnNovoEnvolvido_Click(s, e, OperacoesTelefonicasHelper.ModeloPessoaFisica));
                    ContextMenuHelper.CriarItem(Lang.Label("Pessoa_Juridica"), menuNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaJuridica.Icones[0]), (s, e) => btnNovoEnvolvido_Click(s, e, OperacoesTelefonicasHelper.ModeloPessoaJuridica));
                    ContextMenuHelper.CriarItem(Lang.Label("Telefone"), menuNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloTelefone.Icones[0]), (s, e) => btnNovoEnvolvido_Click(s, e, OperacoesTelefonicasHelper.ModeloTelefone));
                    ContextMenuHelper.CriarItem(Lang.Label("IMEI"), menuNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloIMEI.Icones[0]), (s, e) => btnNovoEnvolvido_Click(s, e, OperacoesTelefonicasHelper.ModeloIMEI));
                    ContextMenuHelper.CriarItem(Lang.Label("ERB"), menuNovo, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloERB.Icones[0]), (s, e) => btnNovoEnvolvido_Click(s, e, OperacoesTelefonicasHelper.ModeloERB));

                    var menuPesquisar = ContextMenuHelper.CriarItem(Lang.Label("Pesquisar"), menu, "Acao_Pesquisar");
                    ContextMenuHelper.CriarItem(Lang.Label("Pessoa_Fisica"), menuPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaFisica.Icones[0]), (s, e) => btnPesquisarEnvolvido_Click(s, e, OperacoesTelefonicasHelper.ModeloPessoaFisica));
                    ContextMenuHelper.CriarItem(Lang.Label("Pessoa_Juridica"), menuPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloPessoaJuridica.Icones[0]), (s, e) => btnPesquisarEnvolvido_Click(s, e, OperacoesTelefonicasHelper.ModeloPessoaJuridica));
                    ContextMenuHelper.CriarItem(Lang.Label("Telefone"), menuPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloTelefone.Icones[0]), (s, e) => btnPesquisarEnvolvido_Click(s, e, OperacoesTelefonicasHelper.ModeloTelefone));
                    ContextMenuHelper.CriarItem(Lang.Label("IMEI"), menuPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloIMEI.Icones[0]), (s, e) => btnPesquisarEnvolvido_Click(s, e, OperacoesTelefonicasHelper.ModeloIMEI));
                    ContextMenuHelper.CriarItem(Lang.Label("ERB"), menuPesquisar, IconeHelper.GetIcone(OperacoesTelefonicasHelper.ModeloERB.Icones[0]), (s, e) => btnPesquisarEnvolvido_Click(s, e, OperacoesTelefonicasHelper.ModeloERB));

                    // The import, edit and delete handlers are called with null event arguments.
                    ContextMenuHelper.CriarItem(Lang.Label("Importar_de_um_caso"), menu, "Importar_Dados", (s, e) => btnImportarEnvolvido_Click(s, null));
                }

                // A node tagged with a bare entity reaches only this block, so it gets just Edit
                // and Delete.
                if (tviSelecionado.Tag != null)
                {
                    // The separator appears only when the New, Search and Import entries sit above
                    // it.
                    if (tviSelecionado.Tag is ItemAlvoEnvolvido)
                        ContextMenuHelper.CriarSeparador(menu);

                    ContextMenuHelper.CriarItem(Lang.Label("Editar"), menu, "Editar", (s, e) => btnEditarEnvolvidos_Click(s, null));
                    ContextMenuHelper.CriarItem(Lang.Label("Excluir"), menu, "Pasta_Excluir", (s, e) => btnRemoverEnvolvidos_Click(s, null));
                }

                menu.IsOpen = true;
                // Marking the event handled stops it from bubbling further up the tree, so
                // ancestor items do not react to the same right-click.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
