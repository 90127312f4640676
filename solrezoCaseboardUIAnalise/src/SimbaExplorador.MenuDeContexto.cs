/*
 * Context-menu and mouse handlers for the tree of available items in the SimbaExplorador window.
 * Each menu handler reads either the clicked node or a list of nodes from the MenuItem's Tag. It
 * then gathers entities, links or statement tables through helper methods and hands them to link
 * analysis, chart, patterns, check-in or a text-file export. Tag holds a single TreeViewItem when
 * ItensSelecionados has exactly one entry and a List<TreeViewItem> otherwise, so whatever sets Tag
 * must agree with that count. Each node carries a TagTreeViewItemSimba whose Tabela value, "Alvo"
 * or "Conta", picks the path taken. Every handler catches any exception and shows only its
 * message.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;  
using System.Windows.Input;
using System.Windows.Media.Animation;
using Label = System.Windows.Controls.Label;
using Microsoft.Win32;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for SimbaExplorador.xaml
    /// </summary>
    public partial class SimbaExplorador : ChromelessWindow
    {
        #region Tree Itens Disponiveis

        /// <summary>
        /// Builds a link-analysis graph from the descendants of the clicked node, after a license
        /// check. The node itself is never added. Whichever of "Alvo" and "Conta" sits at the
        /// shallower level of the structure tree drives the outer loop, and the other kind is
        /// searched beneath each outer node. Entities and links accumulate in two lists that are
        /// also passed into CriarEntidade. The dialog opens only if something was collected.
        /// </summary>
        private void menuEnviarSomenteFilhosAnaliseDeVinculos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing below runs unless the license check for AnaliseDeVinculos returns true.
                if (App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos, true))
                {
                    MenuItem menuItem = sender as MenuItem;
                    if (menuItem != null)
                    {
                        // Tag is cast directly to one TreeViewItem, so a List in Tag throws
                        // InvalidCastException, which the catch shows as a message.
                        TreeViewItem tvi = (TreeViewItem)menuItem.Tag;

                        List<Entidade> entidades = new List<Entidade>();
                        List<Ligacao> ligacoes = new List<Ligacao>();
                        // Both levels are searched from the first root of tvItensDaEstrutura,
                        // starting at 0, and -1 is handled as not found. Example: persons at level
                        // 1 and accounts at level 2 give 1 < 2, so the person-first branch runs;
                        // levels 2 and 1 take the account-first branch instead.
                        int nivelAlvo = BuscarNivelDoItem(tvItensDaEstrutura.Items[0] as TreeViewItem, "Alvo", 0);
                        int nivelConta = BuscarNivelDoItem(tvItensDaEstrutura.Items[0] as TreeViewItem, "Conta", 0);

                        // When "Alvo" is found but "Conta" returns -1, 1 < -1 is false and the
                        // else-if also fails, so nothing is collected and no dialog opens.
                        if (nivelAlvo < nivelConta && nivelAlvo != -1)
                        {
                            List<TreeViewItem> tviAlvos = new List<TreeViewItem>();
                            BuscarFilhos(tvi, "Alvo", tviAlvos);

                            if (tviAlvos.Count > 0)
                            {
                                // The question is asked once for the whole batch, and only when at
                                // least one person node exists. A Yes answer becomes true and is
                                // passed as CriarEntidade's second argument for every person,
                                // while accounts always get false.
                                var dialog1 = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_das_Pessoas_para_Analise_de_Vinculos"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                                var ignoraInformacoesDePessoa = dialog1 == MessageBoxResult.Yes ? true : false;

                                foreach (TreeViewItem tvitem in tviAlvos)
                                {
                                    Entidade entidadeAlvo = null;
                                    var TagPessoa = tvitem.Tag as TagTreeViewItemSimba;

                                    if (ignoraInformacoesDePessoa)
                                    {
                                        entidadeAlvo = CriarEntidade(TagPessoa, true, entidades, ligacoes);
                                    }
                                    else
                                    {
                                        entidadeAlvo = CriarEntidade(TagPessoa, false, entidades, ligacoes);
                                    }

                                    List<TreeViewItem> tviContas = new List<TreeViewItem>();
                                    // Accounts are searched only beneath this person node, so an
                                    // account found under two persons is visited once per person
                                    // and can be linked to each of them.
                                    BuscarFilhos(tvitem, "Conta", tviContas);

                                    foreach (TreeViewItem item in tviContas)
                                    {
                                        var TagConta = item.Tag as TagTreeViewItemSimba;
                                        Entidade entidadeConta = CriarEntidade(TagConta, false, entidades, ligacoes);

                                        // The relationship is looked up from the person and the
                                        // account being visited.
                                        var relacionamento = BuscarRelacionamentoPessoaConta(TagPessoa, TagConta);

                                        // The duplicate check compares HashDiscriminadores in the
                                        // person-to-account direction only. Example: if person P
                                        // and account C meet twice during the walk, the second
                                        // pass finds the P→C link already in ligacoes and adds
                                        // nothing.
                                        if (ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadeAlvo.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeConta.HashDiscriminadores).FirstOrDefault() == null)
                                        {
                                            Ligacao ligacao = CriarLigacaoTitularConta(relacionamento, entidadeAlvo, entidadeConta);

                                            ligacoes.Add(ligacao);
                                        }
                                    }
                                }
                            }
                        }
                        else if (nivelConta != -1)
                        {
                            List<TreeViewItem> tviContas = new List<TreeViewItem>();
                            BuscarFilhos(tvi, "Conta", tviContas);

                            // perguntou starts true and means the question is still pending. It
                            // flips to false after the first prompt, so later accounts reuse the
                            // first answer.
                            Boolean perguntou = true;
                            Boolean ignoraInformacoesDePessoa = false;

                            foreach (TreeViewItem item in tviContas)
                            {
                                var TagConta = item.Tag as TagTreeViewItemSimba;
                                // Every account descendant becomes an entity even when no person
                                // sits beneath it, so accounts can be sent on their own.
                                Entidade entidadeConta = CriarEntidade(TagConta, false, entidades, ligacoes);

                                List<TreeViewItem> tviAlvos = new List<TreeViewItem>();
                                BuscarFilhos(item, "Alvo", tviAlvos);

                                if (tviAlvos.Count > 0)
                                {
                                    // The prompt is delayed until the first account that has
                                    // person children, so no question appears when none of the
                                    // accounts has persons below it.
                                    if (perguntou)
                                    {
                                        var dialog1 = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_das_Pessoas_para_Analise_de_Vinculos"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                                        ignoraInformacoesDePessoa = dialog1 == MessageBoxResult.Yes ? true : false;
                                        perguntou = false;
                                    }

                                    foreach (TreeViewItem tvitem in tviAlvos)
                                    {
                                        var TagPessoa = tvitem.Tag as TagTreeViewItemSimba;

                                        Entidade entidadeAlvo = null;
                                        if (ignoraInformacoesDePessoa)
                                        {
                                            entidadeAlvo = CriarEntidade(TagPessoa, true, entidades, ligacoes);
                                        }
                                        else
                                        {
                                            entidadeAlvo = CriarEntidade(TagPessoa, false, entidades, ligacoes);
                                        }

                                        var relacionamento = BuscarRelacionamentoPessoaConta(TagPessoa, TagConta);

                                        // Same duplicate rule as the person-first branch. A person
                                        // found under several accounts gets one link per account,
                                        // and a repeat of the same pair is skipped.
                                        if (ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadeAlvo.HashDiscriminadores && lig.EntidadeB.HashDiscriminadores == entidadeConta.HashDiscriminadores).FirstOrDefault() == null)
                                        {
                                            Ligacao ligacao = CriarLigacaoTitularConta(relacionamento, entidadeAlvo, entidadeConta);

                                            ligacoes.Add(ligacao);
                                        }
                                    }
                                }
                            }
                        }

                        // The window is shown modally only when at least one entity or link
                        // exists; an empty result ends silently.
                        if (entidades.Count > 0 || ligacoes.Count > 0)
                        {
                            AnaliseDeVinculos AnaliseDeVinculos = new AnaliseDeVinculos(entidades, ligacoes);
                            AnaliseDeVinculos.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Sends the statement of the clicked node, or of every selected node, to link analysis.
        /// The selection count decides how Tag is read. An empty table produces a localized notice
        /// instead of a send.
        /// </summary>
        private void menuEnviarExtratoAnaliseDeVinculos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    DataTable dt = new DataTable();
                    if (ItensSelecionados.Count == 1)
                    {
                        TreeViewItem tvi = (TreeViewItem)menuItem.Tag;
                        dt = BuscarExtrato(tvi);
                    }
                    else
                    {
                        // With more than one selected item, Tag must hold the List<TreeViewItem>.
                        // Any other content throws on this cast, and the catch reports it.
                        List<TreeViewItem> itens = ((System.Collections.Generic.List<System.Windows.Controls.TreeViewItem>)menuItem.Tag);
                        dt = BuscarExtrato(itens);
                    }

                    if (dt.Rows.Count > 0)
                    {
                        EnviarExtratoParaAnaliseDeVinculos(dt);
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Nenhum_item_foi_encontrado_para_ser_enviado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Sends the origin/destination statement to link analysis, filtered by the entry types
        /// chosen in SimbaTipoLancamento. The two branches differ only in how itens is filled.
        /// </summary>
        private void menuEnviarExtratoAnaliseDeVinculosComOrigemDEstino_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    List<TreeViewItem> itens = new List<TreeViewItem>();
                    if (ItensSelecionados.Count == 1)
                    {
                        TreeViewItem tvi = (TreeViewItem)menuItem.Tag;
                        itens.Add(tvi);
                        // The empty list is handed to the dialog, and the same instance is later
                        // passed to BuscarExtratoComOrigemDestino, so whatever the dialog leaves
                        // in it becomes the filter.
                        List<Int64> tiposLancamento = new List<Int64>();
                        SimbaTipoLancamento winTipos = new SimbaTipoLancamento(tiposLancamento) { Owner = this };
                        winTipos.ShowDialog();
                        // When Continuar is false the handler ends with no query and no message.
                        if (winTipos.Continuar)
                        {
                            DataTable dtExtrato = BuscarExtratoComOrigemDestino(itens, tiposLancamento);
                            if (dtExtrato.Rows.Count > 0)
                            {
                                EnviarExtratoComOrigemDestinoParaFerramentas(dtExtrato, Ferramenta.AnaliseDeVinculos);
                            }
                            else
                            {
                                CbMessageBox.Show(Lang.Message("Nenhum_dado_a_ser_enviado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                            }
                        }
                    }
                    else
                    {
                        // itens is replaced by the list from Tag; the empty list created above is
                        // discarded.
                        itens = ((System.Collections.Generic.List<System.Windows.Controls.TreeViewItem>)menuItem.Tag);
                        List<Int64> tiposLancamento = new List<Int64>();
                        SimbaTipoLancamento winTipos = new SimbaTipoLancamento(tiposLancamento) { Owner = this };
                        winTipos.ShowDialog();
                        if (winTipos.Continuar)
                        {
                            DataTable dtExtrato = BuscarExtratoComOrigemDestino(itens, tiposLancamento);
                            if (dtExtrato.Rows.Count > 0)
                            {
                                EnviarExtratoComOrigemDestinoParaFerramentas(dtExtrato, Ferramenta.AnaliseDeVinculos);
                            }
                            else
                            {
                                CbMessageBox.Show(Lang.Message("Nenhum_dado_a_ser_enviado"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same flow as the origin/destination send above, but aimed at Ferramenta.Grafico and with
        /// no row-count check, so an empty table is still sent.
        /// </summary>
        private void menuEnviarExtratoGrafico_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    List<TreeViewItem> itens = new List<TreeViewItem>();
                    // tiposLancamento is created once before the branch and is shared with
                    // whichever dialog is opened.
                    List<Int64> tiposLancamento = new List<Int64>();
                    if (ItensSelecionados.Count == 1)
                    {
                        TreeViewItem tvi = (TreeViewItem)menuItem.Tag;
                        itens.Add(tvi);
                        SimbaTipoLancamento winTipos = new SimbaTipoLancamento(tiposLancamento) { Owner = this };
                        winTipos.ShowDialog();
                        if (winTipos.Continuar)
                        {
                            DataTable dtExtrato = BuscarExtratoComOrigemDestino(itens, tiposLancamento);
                            EnviarExtratoComOrigemDestinoParaFerramentas(dtExtrato, Ferramenta.Grafico);
                        }
                    }
                    else
                    {
                        itens = ((System.Collections.Generic.List<System.Windows.Controls.TreeViewItem>)menuItem.Tag);
                        SimbaTipoLancamento winTipos = new SimbaTipoLancamento(tiposLancamento) { Owner = this };
                        winTipos.ShowDialog();
                        if (winTipos.Continuar)
                        {
                            DataTable dtExtrato = BuscarExtratoComOrigemDestino(itens, tiposLancamento);
                            EnviarExtratoComOrigemDestinoParaFerramentas(dtExtrato, Ferramenta.Grafico);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Sends the plain statement to the patterns tool with no entry-type filter and no empty
        /// check; the BuscarExtrato result goes to EnviarExtratoParaPadroes as it is.
        /// </summary>
        private void MenuEnviarExtratoPadroes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    if (ItensSelecionados.Count == 1)
                    {
                        TreeViewItem tvi = (TreeViewItem)menuItem.Tag;
                        DataTable dt = BuscarExtrato(tvi);
                        EnviarExtratoParaPadroes(dt);
                    }
                    else
                    {
                        List<TreeViewItem> itens = ((System.Collections.Generic.List<System.Windows.Controls.TreeViewItem>)menuItem.Tag);
                        DataTable dt = BuscarExtrato(itens);
                        EnviarExtratoParaPadroes(dt);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Exports the origin/destination statement of one or more accounts to a single text file.
        /// Account ids come from the clicked node. The user then narrows them in
        /// SimbaSelecionarContas and picks the target path. Only the single-node form of Tag is
        /// read here, whatever ItensSelecionados holds.
        /// </summary>
        private void menuExportarExtratoParaArquivo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    TreeViewItem tvi = (TreeViewItem)menuItem.Tag;
                    TagTreeViewItemSimba TagitemEscolhido = tvi.Tag as TagTreeViewItemSimba;

                    List<Int64> idsContas = new List<Int64>();
                    // An account node contributes its own id; any other node contributes the ids
                    // of its "Conta" descendants.
                    if (TagitemEscolhido.Tabela == "Conta")
                    {
                        idsContas.Add(TagitemEscolhido.IdItemTabela);
                    }
                    else
                    {
                        BuscarIdFilhos(tvi, "Conta", idsContas);
                    }
                    // Fallback for a node that is not an account and has no account descendants.
                    // The list is replaced by GetIdContasFilhasPeloRelacionamento's result, not
                    // appended to.
                    if (idsContas.Count == 0)
                    {
                        idsContas = GetIdContasFilhasPeloRelacionamento(tvi);  
                    }
                    if (idsContas.Count > 0)
                    {
                        // dtContas is the window's account table. The dialog gets the candidate
                        // ids, and the ids the user keeps are read from idsSelecionados after it
                        // closes.
                        SimbaSelecionarContas selecionarContas = new SimbaSelecionarContas(dtContas, idsContas);
                        selecionarContas.ShowDialog();

                        if (selecionarContas.Continuar)
                        {
                            var saveFileDialog = new SaveFileDialog();
                            saveFileDialog.Filter = Lang.Label("Arquivo_de_Texto");
                            saveFileDialog.AddExtension = true;
                            var resultado = saveFileDialog.ShowDialog();
                            // A cancelled save dialog returns without writing and without any
                            // message.
                            if (resultado == false)
                            {
                                return;
                            }

                            var arquivo = new FileInfo(saveFileDialog.FileName);
                            if (File.Exists(saveFileDialog.FileName))
                            {
                                File.Delete(saveFileDialog.FileName);
                            }

                            // Only the ids kept in the selection dialog reach the export query;
                            // the table is then written to the chosen path.
                            DataTable dt = ExportarExtratoComOrigemDestino(selecionarContas.idsSelecionados);
                            CriarArquivosDeExportacao(dt, saveFileDialog.FileName);
                            CbMessageBox.Show(Lang.Message("Exportacao_finalizada_com_sucesso"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Like the single-file export, but writes one file per selected account, named from the
        /// chosen path. One query fetches the statement for all selected accounts, and its rows are
        /// then split by ID_CONTA. The chosen file name itself is used only as a base and is not
        /// written.
        /// </summary>
        private void menuExportarExtratoParaArquivosSeparados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    TreeViewItem tvi = (TreeViewItem)menuItem.Tag;
                    TagTreeViewItemSimba TagitemEscolhido = tvi.Tag as TagTreeViewItemSimba;

                    List<Int64> idsContas = new List<Int64>();
                    if (TagitemEscolhido.Tabela == "Conta")
                    {
                        idsContas.Add(TagitemEscolhido.IdItemTabela);
                    }
                    else
                    {
                        BuscarIdFilhos(tvi, "Conta", idsContas);
                    }
                    if (idsContas.Count == 0)
                    {
                        idsContas = GetIdContasFilhasPeloRelacionamento(tvi);                        
                    }
                    if (idsContas.Count > 0)
                    {
                        SimbaSelecionarContas selecionarContas = new SimbaSelecionarContas(dtContas, idsContas);
                        selecionarContas.ShowDialog();

                        if (selecionarContas.Continuar)
                        {
                            var saveFileDialog = new SaveFileDialog();
                            saveFileDialog.Filter = Lang.Label("Arquivo_de_Texto");
                            saveFileDialog.AddExtension = true;
                            var resultado = saveFileDialog.ShowDialog();
                            if (resultado == false)
                            {
                                return;
                            }

                            using (new WaitCursor(TipoCursor.Caseboard))
                            {
                                // A single query covers every chosen id, scoped to
                                // CasoSimba.IdCaso. The two false flags and the Simba connection
                                // from the app configuration are passed as they are.
                                DataTable dtExtrato = _solrezo.Caseboard.BLL.SimbaBO.GetExtratoComOrigemDestinoParaExportar(CasoSimba.IdCaso, selecionarContas.idsSelecionados, false, false, App.ConfiguracaoCaseboard.ConexaoSimba);

                                // The loop walks dtContas rather than the selected ids. Files are
                                // therefore written in dtContas row order, and a selected id with
                                // no row in dtContas gets no file.
                                foreach (DataRow row in dtContas.Rows)
                                {
                                    if (selecionarContas.idsSelecionados.Contains(Convert.ToInt64(row["CONTA_ID"])))
                                    {
                                        List<Int64> idConta = new List<Int64>();
                                        idConta.Add(Convert.ToInt64(row["CONTA_ID"]));

                                        // The extension is stripped from the chosen path and " -
                                        // NUMERO_CONTA (TIPO_CONTA).txt" is appended. Example:
                                        // "extrato.txt" with account 123 of type CC gives "extrato
                                        // - 123 (CC).txt".
                                        var nomeArquivo = Path.ChangeExtension(saveFileDialog.FileName, null) + " - " + row["NUMERO_CONTA"].ToString() + " (" + row["TIPO_CONTA"].ToString() + ").txt";

                                        var arquivo = new FileInfo(nomeArquivo);
                                        if (File.Exists(nomeArquivo))
                                        {
                                            File.Delete(nomeArquivo);
                                        }

                                        // The filter expression is built from the CONTA_ID text,
                                        // matching rows whose ID_CONTA equals that value.
                                        DataRow[] dtrExtrato = dtExtrato.Select("ID_CONTA = " + row["CONTA_ID"].ToString());
                                        // CopyToDataTable throws InvalidOperationException on an
                                        // empty sequence. An account with no entries therefore
                                        // gets Clone, which has the same columns and zero rows,
                                        // and its file is still created.
                                        DataTable dt = dtrExtrato.Count() > 0 ? dtrExtrato.CopyToDataTable() : dtExtrato.Clone();

                                        CriarArquivosDeExportacao(dt, nomeArquivo);
                                    }
                                }
                            }

                            // One success message is shown for all files, after the wait-cursor
                            // block ends.
                            CbMessageBox.Show(Lang.Message("Exportacao_finalizada_com_sucesso"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Checks in exactly the selected nodes, without descendants. Persons and accounts are
        /// prepared into shared entity and link lists, nodes of any other table are skipped, and
        /// RealizarCheckin runs at the end even when both lists are empty.
        /// </summary>
        private void menuCheckinSelecionado_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    List<Entidade> entidades = new List<Entidade>();
                    List<Ligacao> ligacoes = new List<Ligacao>();
                    List<String> idItemNaoAdicionado = new List<String>();

                    Boolean perguntou = false;
                    // The prompt appears once if any selected item is a person, scanning
                    // ItensSelecionados rather than Tag. The Yes answer, kept in perguntou, goes
                    // to every PrepararPessoaParaCheckin call; with no person selected it stays
                    // false.
                    if (ItensSelecionados.Where(item => (item.Tag as TagTreeViewItemSimba).Tabela == "Alvo").FirstOrDefault() != null)
                    {
                        var dialog1 = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Checkin"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                        perguntou = dialog1 == MessageBoxResult.Yes ? true : false;
                    }

                    if (ItensSelecionados.Count == 1)
                    {
                        TreeViewItem tvi = (TreeViewItem)menuItem.Tag;
                        // A hard cast, so a node whose Tag is not a TagTreeViewItemSimba throws
                        // and is reported by the catch.
                        var resultadoPesquisa = (TagTreeViewItemSimba)tvi.Tag;

                        if (resultadoPesquisa.Tabela == "Alvo")
                        {
                            PrepararPessoaParaCheckin(resultadoPesquisa, entidades, ligacoes, perguntou, idItemNaoAdicionado);
                        }
                        else if (resultadoPesquisa.Tabela == "Conta")
                        {
                            PrepararContaParaCheckin(resultadoPesquisa, entidades, idItemNaoAdicionado);
                        }
                    }
                    else
                    {
                        List<TreeViewItem> itens = ((System.Collections.Generic.List<System.Windows.Controls.TreeViewItem>)menuItem.Tag);
                        foreach (TreeViewItem tvi in itens)
                        {
                            var resultadoPesquisa = (TagTreeViewItemSimba)tvi.Tag;
                            if (resultadoPesquisa.Tabela == "Alvo")
                            {
                                PrepararPessoaParaCheckin(resultadoPesquisa, entidades, ligacoes, perguntou, idItemNaoAdicionado);
                            }
                            else if (resultadoPesquisa.Tabela == "Conta")
                            {
                                PrepararContaParaCheckin(resultadoPesquisa, entidades, idItemNaoAdicionado);
                            }
                        }
                    }

                    RealizarCheckin(entidades, ligacoes);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks in the clicked node plus its descendants of the other kind, and pairs them
        /// through PrepararTitularidadeParaCheckin. A person node takes all its account
        /// descendants; an account node takes all its person descendants. Any other table collects
        /// nothing, yet RealizarCheckin still runs.
        /// </summary>
        private void menuCheckinSelecionadoEFilhos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    TreeViewItem tvi = (TreeViewItem)menuItem.Tag;
                    TagTreeViewItemSimba TagitemEscolhido = tvi.Tag as TagTreeViewItemSimba;
                    List<Entidade> entidades = new List<Entidade>();
                    List<Ligacao> ligacoes = new List<Ligacao>();
                    List<String> idItemNaoAdicionado = new List<String>();

                    if (TagitemEscolhido.Tabela == "Alvo")
                    {
                        // For a person node the prompt is unconditional, because the node itself
                        // is a person.
                        var dialog1 = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Checkin"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                        var ignoraInformacoesDePessoa = dialog1 == MessageBoxResult.Yes ? true : false;

                        Entidade entidadeAlvo = PrepararPessoaParaCheckin(TagitemEscolhido, entidades, ligacoes, ignoraInformacoesDePessoa, idItemNaoAdicionado);

                        List<TreeViewItem> tviContas = new List<TreeViewItem>();
                        BuscarFilhos(tvi, "Conta", tviContas);

                        foreach (TreeViewItem item in tviContas)
                        {
                            var TagConta = item.Tag as TagTreeViewItemSimba;
                            Entidade entidadeConta = PrepararContaParaCheckin(TagConta, entidades, idItemNaoAdicionado);

                            // In both branches the person's tag and entity are passed before the
                            // account's, using the entities returned by the Preparar helpers.
                            PrepararTitularidadeParaCheckin(TagitemEscolhido, TagConta, entidadeAlvo, entidadeConta, ligacoes, idItemNaoAdicionado);
                        }
                    }
                    else if (TagitemEscolhido.Tabela == "Conta")
                    {
                        Entidade entidadeConta = PrepararContaParaCheckin(TagitemEscolhido, entidades, idItemNaoAdicionado);

                        List<TreeViewItem> tviAlvos = new List<TreeViewItem>();
                        BuscarFilhos(tvi, "Alvo", tviAlvos);

                        if (tviAlvos.Count > 0)
                        {
                            // For an account node the prompt appears only when at least one person
                            // descendant exists.
                            var dialog1 = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Checkin"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                            var ignoraInformacoesDePessoa = dialog1 == MessageBoxResult.Yes ? true : false;
                            foreach (TreeViewItem item in tviAlvos)
                            {
                                var TagAlvo = item.Tag as TagTreeViewItemSimba;
                                Entidade entidadeAlvo = PrepararPessoaParaCheckin(TagAlvo, entidades, ligacoes, ignoraInformacoesDePessoa, idItemNaoAdicionado);

                                PrepararTitularidadeParaCheckin(TagAlvo, TagitemEscolhido, entidadeAlvo, entidadeConta, ligacoes, idItemNaoAdicionado);
                            }
                        }
                    }

                    RealizarCheckin(entidades, ligacoes);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks in the statement of the clicked node or of every selected node, with the same Tag
        /// split as the other statement handlers and no empty check.
        /// </summary>
        private void menuCheckinExtrato_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    if (ItensSelecionados.Count == 1)
                    {
                        TreeViewItem tvi = (TreeViewItem)menuItem.Tag;
                        DataTable dt = BuscarExtrato(tvi);
                        EnviarExtratoParaCheckin(dt);
                    }
                    else
                    {
                        List<TreeViewItem> itens = ((System.Collections.Generic.List<System.Windows.Controls.TreeViewItem>)menuItem.Tag);
                        DataTable dt = BuscarExtrato(itens);
                        EnviarExtratoParaCheckin(dt);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks in only the descendants of the clicked node: account descendants first, then
        /// person descendants. The clicked node itself is not added, and no ownership pairing is
        /// prepared here, so ligacoes holds only what PrepararPessoaParaCheckin adds.
        /// </summary>
        private void menuCheckinSomenteFilhos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    TreeViewItem tvi = (TreeViewItem)menuItem.Tag;
                    TagTreeViewItemSimba TagitemEscolhido = tvi.Tag as TagTreeViewItemSimba;
                    List<Entidade> entidades = new List<Entidade>();
                    List<Ligacao> ligacoes = new List<Ligacao>();
                    List<String> idItemNaoAdicionado = new List<String>();

                    List<TreeViewItem> tviContas = new List<TreeViewItem>();
                    BuscarFilhos(tvi, "Conta", tviContas);

                    foreach (TreeViewItem item in tviContas)
                    {
                        var TagConta = item.Tag as TagTreeViewItemSimba;
                        PrepararContaParaCheckin(TagConta, entidades, idItemNaoAdicionado);
                    }

                    List<TreeViewItem> tviAlvos = new List<TreeViewItem>();
                    BuscarFilhos(tvi, "Alvo", tviAlvos);

                    // The prompt appears only when person descendants exist; accounts are prepared
                    // before it either way.
                    if (tviAlvos.Count > 0)
                    {
                        var dialog1 = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Checkin"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta);
                        var ignoraInformacoesDePessoa = dialog1 == MessageBoxResult.Yes ? true : false;

                        foreach (TreeViewItem item in tviAlvos)
                        {
                            var TagPessoa = item.Tag as TagTreeViewItemSimba;

                            PrepararPessoaParaCheckin(TagPessoa, entidades, ligacoes, ignoraInformacoesDePessoa, idItemNaoAdicionado);
                        }
                    }

                    RealizarCheckin(entidades, ligacoes);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds the double-clicked item to the analysis structure. The event may come from a
        /// TreeViewItem or from a UCTreeViewItem inside one, and in the latter case the Parent is
        /// used as the item.
        /// </summary>
        private void lbItemEstrutura_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem itemSelecionado = sender as TreeViewItem;
                if (sender is UCTreeViewItem)
                {
                    // A direct cast, so a Parent that is not a TreeViewItem throws
                    // InvalidCastException, which the catch reports.
                    itemSelecionado = (TreeViewItem)((UCTreeViewItem)sender).Parent;
                }
                if (itemSelecionado != null)
                {
                    AdicionarItensNaEstruturaDeAnalise(itemSelecionado);
                }

                // UpdateLayout runs even when no item was resolved, forcing tvEstruturaDoCaso to
                // measure and arrange at once.
                tvEstruturaDoCaso.UpdateLayout();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Starts dragging the item under the mouse while the left button is held, resolving the
        /// sender the same way as the double-click handler.
        /// </summary>
        private void lbItemEstrutura_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    TreeViewItem itemSelecionado = sender as TreeViewItem;
                    if (sender is UCTreeViewItem)
                    {
                        itemSelecionado = (TreeViewItem)((UCTreeViewItem)sender).Parent;
                    }
                    if (itemSelecionado != null)
                    {
                        // Marking the item selected before the drag makes it the tree's selected
                        // item while it is being dragged.
                        itemSelecionado.IsSelected = true;
                    }

                    // tviItensDisponiveis is the drag source and the TreeViewItem object itself is
                    // the data, with the Move effect. DoDragDrop blocks until the drop completes
                    // or is cancelled.
                    DragDrop.DoDragDrop(tviItensDisponiveis, itemSelecionado, DragDropEffects.Move);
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
