/*
 * Handles the explorer window's commands for link analysis, statement export, copying to the
 * clipboard and transaction check-in. Each handler catches any exception and shows its message in
 * a message box instead of letting it propagate. Link analysis turns the person, account and
 * relationship tables already loaded in the window into entity and link lists. Those lists are
 * deduplicated by each entity's HashDiscriminadores and opened in a modal AnaliseDeVinculos
 * window. The two export commands let the user pick accounts and a target file, fetch the
 * statement with origin and destination through SimbaBO, and pass the rows to
 * CriarArquivosDeExportacao, either as one file or as one file per account.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using System.Windows.Controls.Primitives;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class SimbaExplorador
    {
        #region Eventos

        /// <summary>
        /// Builds the entity and link lists for link analysis from dtPessoas, dtContas and
        /// dtRelacionamentos. Which tables are read depends on whether the structure holds "Alvo"
        /// items, "Conta" items, or both. Nothing is built and no window opens when the license
        /// check fails, the structure tree is empty, neither item kind is found, or the user
        /// declines the confirmation.
        /// </summary>
        private void btnAnaliseDeVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Returns here, before any further prompt, when the license check fails for the
                // link-analysis tool.
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos, true))
                {
                    return;
                }

                // Only the root count of the structure tree is checked here, so an empty tree
                // stops the command before any table is read.
                if (tvEstruturaDoCaso.Items.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("A_estrutura_de_analise_esta_vazia_Insira_os_itens_Conta_e_ou_Alvo_para_continuar_ML"));
                    return;
                }

                // Both searches start at the first root of tvItensDaEstrutura with level 0. A
                // negative result is treated below as that item kind being absent, so the pair of
                // levels selects one of three branches: "Alvo" only, "Conta" only, or both.
                int nivelDoAlvo = BuscarNivelDoItem(tvItensDaEstrutura.Items[0] as TreeViewItem, "Alvo", 0);
                int nivelDaContaAlvo = BuscarNivelDoItem(tvItensDaEstrutura.Items[0] as TreeViewItem, "Conta", 0);

                if (nivelDoAlvo < 0 && nivelDaContaAlvo < 0)
                {
                    CbMessageBox.Show(Lang.Message("A_estrutura_de_analise_do_explorador_e_invalida_Insira_os_itens_Conta_e_ou_Alvo_para_continuar_ML"));
                    return;
                }

                // The confirmation comes after validation, so the user is asked only when the
                // structure can actually be sent.
                if (CbMessageBox.Show(Lang.Message("Confirma_o_envio_dos_itens_da_estrutura_para_Analise_de_Vinculos"), Lang.Label("Caseboard"),
                                      MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) != MessageBoxResult.Yes)
                {
                    return;
                }

                // These accumulators are shared by all three branches, and each entity enters them
                // once per HashDiscriminadores. When an equal entity is already listed, that
                // existing instance is used in links instead of the new one, so the analysis
                // window gets one node per entity.
                var entidadesNova = new List<Entidade>();
                var ligacoes = new List<Ligacao>();

                //Analise de Vinculos com um ou mais ALVO(s)
                if (nivelDoAlvo >= 0 && nivelDaContaAlvo < 0)
                {
                    // Holds the CPF/CNPJ values already processed. A person row whose
                    // CPF_CNPJ_PESSOA repeats is skipped entirely, so its address and phone are
                    // not sent twice even when other columns differ.
                    var alvosIds = new List<string>();
                    // Asked once per run, before the loop. A Yes makes each person's address and
                    // phone become entities linked to that person.
                    bool trazerRelacionamentosPessoaEDependentes = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Analise_de_Vinculos"), Lang.Label("Caseboard"),
                                                                                 MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes;

                    foreach (DataRow drPessoa in dtPessoas.Rows)
                    {
                        string cpfCnpj = drPessoa["CPF_CNPJ_PESSOA"].ToString();

                        if (alvosIds.Contains(cpfCnpj))
                            continue;

                        Entidade entidadePessoa = CriarEntidadePessoa(drPessoa);
                        
                        // This is a second dedupe, by hash: rows with different CPF/CNPJ strings
                        // that still produce equal entities resolve to the first one kept, so
                        // their links attach to a single node.
                        var entidadeJaAdicionadaNaLista = entidadesNova.FirstOrDefault(ent => ent.HashDiscriminadores == entidadePessoa.HashDiscriminadores);

                        if (entidadeJaAdicionadaNaLista == null)
                            entidadesNova.Add(entidadePessoa);
                        else
                            entidadePessoa = entidadeJaAdicionadaNaLista;


                        if (trazerRelacionamentosPessoaEDependentes)
                        {
                            // Only the first relationship row whose PESSOA equals the person's ID
                            // is used, and its BANCO value becomes the source of both the address
                            // link and the phone link. A person with no relationship row gets no
                            // address or phone even when the user answered Yes.
                            var drRelacionamento = dtRelacionamentos.AsEnumerable().Where(dr => Convert.ToInt64(dr["PESSOA"]) == Convert.ToInt64(drPessoa["ID"])).FirstOrDefault();

                            if (drRelacionamento != null)
                            {
                                #region Endereco da Pessoa
                                Entidade entidadeEndereco = null;
                                // The factory receives null and returns the entity to use. A null
                                // result means the row yields no address, and the whole block is
                                // skipped.
                                entidadeEndereco = CriarEntidadeEndereco(entidadeEndereco, drPessoa);

                                if (entidadeEndereco != null)
                                {
                                    // The address is added only when no link from this person to
                                    // an equal address exists yet. An equal address entity already
                                    // in the list is reused, so people at the same address share it.
                                    if (ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores &&
                                                              lig.EntidadeB.HashDiscriminadores == entidadeEndereco.HashDiscriminadores).FirstOrDefault() == null)
                                    {
                                        if (!AdicionarNovaEntidadeNaLista(entidadeEndereco, entidadesNova))
                                            entidadeEndereco = entidadesNova.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeEndereco.HashDiscriminadores);
                                        // The link runs from the person as EntidadeA to the
                                        // address as EntidadeB, the same orientation that the
                                        // existence check above tests.
                                        Ligacao ligacaoPessoaEndereco = CriarLigacaoPessoaEndereco(drRelacionamento["BANCO"].ToString(),
                                                                                                   entidadePessoa, entidadeEndereco);
                                        ligacoes.Add(ligacaoPessoaEndereco);
                                    }
                                }
                                #endregion

                                #region Telefone da Pessoa
                                Entidade entidadeTelefone = null;
                                entidadeTelefone = CriarEntidadeTelefone(entidadeTelefone, drPessoa);

                                if (entidadeTelefone != null)
                                {
                                    // Phones follow the same rule as addresses: a link is added
                                    // once per person and phone pair, and an equal phone entity
                                    // already in the list is shared between people.
                                    if (ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores &&
                                                              lig.EntidadeB.HashDiscriminadores == entidadeTelefone.HashDiscriminadores).FirstOrDefault() == null)
                                    {
                                        if (!AdicionarNovaEntidadeNaLista(entidadeTelefone, entidadesNova))
                                            entidadeTelefone = entidadesNova.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeTelefone.HashDiscriminadores);
                                        Ligacao ligacaoPessoaTelefone = CriarLigacaoPessoaTelefone(drRelacionamento["BANCO"].ToString(),
                                                                                                   entidadePessoa, entidadeTelefone);
                                        ligacoes.Add(ligacaoPessoaTelefone);
                                    }
                                }
                                #endregion
                            }
                        }

                        // The CPF/CNPJ is recorded only after the person is fully processed, so
                        // the skip check at the top of the loop affects later rows only.
                        alvosIds.Add(cpfCnpj);
                    }
                }

                //Analise de Vinculos com um ou mais CONTA(s) ALVO
                if (nivelDoAlvo < 0 && nivelDaContaAlvo >= 0)
                {
                    // Account-only mode produces one unlinked entity per distinct account hash,
                    // taken from every row of dtContas.
                    foreach (DataRow drConta in dtContas.Rows)
                    {
                        Entidade entidadeConta = null;
                        entidadeConta = CriarEntidadeConta(entidadeConta, drConta);

                        if (entidadesNova.Where(ent => ent.HashDiscriminadores == entidadeConta.HashDiscriminadores).FirstOrDefault() == null)
                        {
                            entidadesNova.Add(entidadeConta);
                        }
                    }
                }

                //Analise de Vinculos com um ou mais ALVO(s) e um ou mais CONTA(s) ALVO
                if (nivelDoAlvo >= 0 && nivelDaContaAlvo >= 0)
                {
                    // In combined mode the same address and phone question is asked once, before
                    // the relationships are walked.
                    bool trazerRelacionamentosPessoaEDependentes = CbMessageBox.Show(Lang.Message("Deseja_enviar_informacoes_de_Endereco_e_Telefone_da_Pessoa_para_Analise_de_Vinculos"), Lang.Label("Caseboard"),
                                                                                 MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes;

                    // Combined mode walks the relationship rows, each pairing a CPF/CNPJ with an
                    // account. One row can add a person, an account, the person's address and
                    // phone, and a holder link, and any side whose row is not found is left out.
                    foreach (DataRow drRelacionamento in dtRelacionamentos.Rows)
                    {
                        //Criar Entidade da Pessoa
                        DataRow drPessoa = dtPessoas.AsEnumerable().Where(dr => Convert.ToInt64(dr["CPF_CNPJ"]) == Convert.ToInt64(drRelacionamento["CPF_CNPJ"])).FirstOrDefault();

                        // drPessoa comes from comparing CPF_CNPJ as 64-bit integers, so a
                        // non-numeric or DBNull value throws and the catch below reports it. When
                        // no person row matches, entidadePessoa stays null, and no person,
                        // address, phone or holder link is built for this relationship.
                        Entidade entidadePessoa = null;
                        if (drPessoa != null)
                        {
                            entidadePessoa = CriarEntidadePessoa(drPessoa);

                            // Unlike "Alvo"-only mode, people are not skipped by CPF/CNPJ here. A
                            // person reached through several relationship rows resolves to the one
                            // listed entity, so each of their accounts links to it.
                            if (!AdicionarNovaEntidadeNaLista(entidadePessoa, entidadesNova))
                                entidadePessoa = entidadesNova.FirstOrDefault(ent => ent.HashDiscriminadores == entidadePessoa.HashDiscriminadores);

                            //Telefone e Endereco da Pessoa
                            if (trazerRelacionamentosPessoaEDependentes)
                            {
                                #region Endereco da Pessoa
                                Entidade entidadeEndereco = null;
                                entidadeEndereco = CriarEntidadeEndereco(entidadeEndereco, drPessoa);

                                if (entidadeEndereco != null)
                                {
                                    if (ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores &&
                                                              lig.EntidadeB.HashDiscriminadores == entidadeEndereco.HashDiscriminadores).FirstOrDefault() == null)
                                    {
                                        if (!AdicionarNovaEntidadeNaLista(entidadeEndereco, entidadesNova))
                                            entidadeEndereco = entidadesNova.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeEndereco.HashDiscriminadores);
                                        // The link source is the BANCO of the current relationship
                                        // row, but the existence check ignores it. A person
                                        // reached through several rows therefore keeps the address
                                        // link made from the first row only.
                                        Ligacao ligacaoPessoaEndereco = CriarLigacaoPessoaEndereco(drRelacionamento["BANCO"].ToString(),
                                                                                                   entidadePessoa, entidadeEndereco);
                                        ligacoes.Add(ligacaoPessoaEndereco);
                                    }
                                }
                                #endregion

                                #region Telefone da Pessoa
                                Entidade entidadeTelefone = null;
                                entidadeTelefone = CriarEntidadeTelefone(entidadeTelefone, drPessoa);

                                if (entidadeTelefone != null)
                                {
                                    if (ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores &&
                                                              lig.EntidadeB.HashDiscriminadores == entidadeTelefone.HashDiscriminadores).FirstOrDefault() == null)
                                    {
                                        if (!AdicionarNovaEntidadeNaLista(entidadeTelefone, entidadesNova))
                                            entidadeTelefone = entidadesNova.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeTelefone.HashDiscriminadores);
                                        Ligacao ligacaoPessoaTelefone = CriarLigacaoPessoaTelefone(drRelacionamento["BANCO"].ToString(),
                                                                                                   entidadePessoa, entidadeTelefone);
                                        ligacoes.Add(ligacaoPessoaTelefone);
                                    }
                                }
                                #endregion
                            }
                        }

                        //Criar entidade da Conta
                        DataRow drContaAlvo = dtContas.AsEnumerable().Where(dr => Convert.ToInt64(dr["CONTA_ID"]) == Convert.ToInt64(drRelacionamento["CONTA"])).FirstOrDefault();

                        // Accounts follow the same pattern, looked up by CONTA against CONTA_ID as
                        // 64-bit integers and added once by hash; otherwise the listed instance is
                        // reused.
                        Entidade entidadeConta = null;
                        if (drContaAlvo != null)
                        {
                            entidadeConta = CriarEntidadeConta(entidadeConta, drContaAlvo);

                            if (!AdicionarNovaEntidadeNaLista(entidadeConta, entidadesNova))
                                entidadeConta = entidadesNova.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeConta.HashDiscriminadores);
                        }

                        //Criar relacionamento entre pessoa e conta
                        if (drPessoa != null && drContaAlvo != null)
                        {
                            // The role text comes from the relationship row and labels the holder
                            // link. Only the first relationship row for a given person and account
                            // pair creates a link, so a later role between the same pair is not
                            // added.
                            string papelNoRelacionamento = BuscarRelacionamentoPessoaConta(drRelacionamento);
                            if (ligacoes.Where(lig => lig.EntidadeA.HashDiscriminadores == entidadePessoa.HashDiscriminadores &&
                                                      lig.EntidadeB.HashDiscriminadores == entidadeConta.HashDiscriminadores).FirstOrDefault() == null)
                            {
                                Ligacao ligacaoTitularConta = CriarLigacaoTitularConta(papelNoRelacionamento, entidadePessoa, entidadeConta);
                                ligacoes.Add(ligacaoTitularConta);
                            }
                        }

                    }
                }

                // A run that matched nothing opens no window and shows no message.
                if (entidadesNova.Count > 0 || ligacoes.Count > 0)
                {
                    new AnaliseDeVinculos(entidadesNova, ligacoes).ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including conversion errors in the lookups, is reported only by its
                // message, and the lists built so far are discarded.
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Writes one text file per selected account, each holding only that account's statement
        /// rows.
        /// </summary>
        private void btnExportarExtratosPorConta_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The selection dialog works on dtContas. After the modal dialog closes, its
                // Continuar flag and idsSelecionados list carry the user's choice back.
                var selecionarContas = new SimbaSelecionarContas(dtContas);
                selecionarContas.ShowDialog();

                if (selecionarContas.Continuar)
                {

                    var saveFileDialog = new SaveFileDialog();

                    saveFileDialog.Filter = Lang.Label("Arquivo_de_Texto");
                    saveFileDialog.AddExtension = true;

                    // Comparing with false lets a cancelled save dialog end the command before
                    // anything is queried or deleted.
                    if (saveFileDialog.ShowDialog() == false)
                        return;

                    using (new WaitCursor(TipoCursor.Caseboard))
                    {
                        // A single query fetches the statement for all selected accounts at once,
                        // and the loop below splits the result by ID_CONTA instead of querying per
                        // account.
                        var dtExtrato = SimbaBO.GetExtratoComOrigemDestinoParaExportar(CasoSimba.IdCaso, selecionarContas.idsSelecionados, false, false, App.ConfiguracaoCaseboard.ConexaoSimba);

                        // The loop iterates dtContas rather than idsSelecionados, so files are
                        // written in table order, and each row provides the NUMERO_CONTA and
                        // TIPO_CONTA used in the file name.
                        foreach (DataRow drConta in dtContas.Rows)
                        {
                            if (selecionarContas.idsSelecionados.Contains(Convert.ToInt64(drConta["CONTA_ID"])))
                            {
                                var idsMovimentoConta = new List<long>();
                                idsMovimentoConta.Add(Convert.ToInt64(drConta["CONTA_ID"]));

                                // The output name is built by inserting the account before the
                                // extension of the chosen path, so each selected account gets its own
                                // file beside it, e.g. "extrato.txt" becomes "extrato - 12345 (CC).txt".
                                string arquivo = Path.ChangeExtension(saveFileDialog.FileName, null) + " - " + drConta["NUMERO_CONTA"].ToString() + " (" + drConta["TIPO_CONTA"].ToString() + ").txt";

                                var fi = new FileInfo(arquivo);
                                if (File.Exists(arquivo))
                                    File.Delete(arquivo);

                                // The filter string selects this account's rows; for example,
                                // account id 12345 gives "ID_CONTA = 12345".
                                DataRow[] drMovCont = dtExtrato.Select("ID_CONTA = " + drConta["CONTA_ID"].ToString());

                                // CopyToDataTable throws on an empty row set, so an account
                                // without movements gets an empty clone with the same columns and
                                // still produces its file.
                                var dtTemp = drMovCont.Count() > 0 ? drMovCont.CopyToDataTable() : dtExtrato.Clone();
                                CriarArquivosDeExportacao(dtTemp, arquivo);
                            }
                        }
                    }
                    // Shown once after all files are written, including when no selected id
                    // matched a row of dtContas.
                    CbMessageBox.Show(Lang.Message("Exportacao_finalizada_com_sucesso"));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Exports the statement of all selected accounts into the single file the user chose, with
        /// no per-account split and no wait cursor.
        /// </summary>
        private void btnExportarExtrato_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var selecionarContas = new SimbaSelecionarContas(dtContas);
                selecionarContas.ShowDialog();

                if (selecionarContas.Continuar)
                {
                    var saveFileDialog = new SaveFileDialog();

                    saveFileDialog.Filter = Lang.Label("Arquivo_de_Texto");
                    saveFileDialog.AddExtension = true;

                    if (saveFileDialog.ShowDialog() == false)
                        return;

                    var fi = new FileInfo(saveFileDialog.FileName);
                    // The chosen file is deleted before the query runs, so a failing query leaves
                    // no file at that path.
                    if (File.Exists(saveFileDialog.FileName))
                        File.Delete(saveFileDialog.FileName);

                    var dtExtrato = SimbaBO.GetExtratoComOrigemDestinoParaExportar(CasoSimba.IdCaso, selecionarContas.idsSelecionados, false, false, App.ConfiguracaoCaseboard.ConexaoSimba);

                    CriarArquivosDeExportacao(dtExtrato, saveFileDialog.FileName);

                    CbMessageBox.Show(Lang.Message("Exportacao_finalizada_com_sucesso"));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion Eventos

        #region Metodos

        private void btnEnviarParaClipboard_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvEstruturaDoCaso.Items.Count > 0)
                {
                    // The TextBlock is passed to EnviarEstruturaDoCasoParaClipboard for each root
                    // item, starting at level 0, and its Text afterwards is what reaches the
                    // clipboard.
                    var clipboardText = new System.Windows.Controls.TextBlock();

                    foreach (TreeViewItem tvi in tvEstruturaDoCaso.Items)
                    {
                        EnviarEstruturaDoCasoParaClipboard(tvi, clipboardText, 0);
                    }

                    // Clipboard.SetText replaces whatever the clipboard held before.
                    Clipboard.SetText(clipboardText.Text);
                    CbMessageBox.Show(Lang.Message("Estrutura_do_caso_copiada_com_sucesso_para_Area_de_Transferencia"));
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Estrutura_de_analise_esta_vazia"));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sends the case's transactions to check-in only after a Yes to the prompt and a
        /// posting-type choice in a second dialog.
        /// </summary>
        private void btnCheckinTransacoes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (tvEstruturaDoCaso.Items.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("A_estrutura_de_analise_esta_vazia_Insira_itens_na_estrutura_antes_de_continuar_ML"));
                    return;
                }

                if (CbMessageBox.Show(Lang.Message("Confirma_o_checkin_das_transacoes_do_caso"), Lang.Label("Caseboard"),
                                      MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) != MessageBoxResult.Yes)
                {
                    return;
                }

                // Pergunta ao usuário qual tipo de lançamento ele quer considerar:
                var idsMovimentoConta = new List<long>();
                // The list is handed to the dialog and then, as the same instance, to
                // BuscarExtratoComOrigemDestino, so whatever ids the dialog leaves in it decide
                // which transactions are fetched. Owner ties the dialog to this window.
                var tipoLancamento = new SimbaTipoLancamento(idsMovimentoConta)
                {
                    Owner = this
                };
                tipoLancamento.ShowDialog();

                if (tipoLancamento.Continuar)
                {
                    // Busca as transações para o checkin:
                    var dtTransacoes = BuscarExtratoComOrigemDestino(idsMovimentoConta);

                    // An empty result shows a notice instead of calling check-in with no rows.
                    if (dtTransacoes.Rows.Count > 0)
                    {
                        EnviarExtratoParaCheckin(dtTransacoes);
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Nenhuma_transacao_financeira_foi_encontrada_para_as_contas_deste_caso"), Lang.Label("Caseboard"),
                                          MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog, the query or the check-in are reported only by their
                // message.
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion Metodos
    }
}
