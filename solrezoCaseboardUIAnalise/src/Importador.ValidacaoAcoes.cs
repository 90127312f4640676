/*
 * Validates the parameters typed into the column-action editor, replays the list of column actions
 * over the import tables, and keeps that ordered list consistent when actions are added, removed
 * or moved. Actions are read from the Tag of each ListViewItem in lvAcoesUtilizadas, and list
 * order is execution order. Actions that create columns (DuplicarColuna, UnirColunas,
 * DividirColuna) take the new column names from their parameters, so later actions that use those
 * names depend on them. The file also handles drop, double-click and delete of entities and links
 * on the board. Each board object is paired with a BindObjetoImporter in
 * ConfiguracaoDaImportacao.Binds and matched to it by IDAux.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Shared;
using System.Windows.Markup;
using System.Data;
using System.Timers;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Tools.Controls;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Spreadsheet;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class Importador : ChromelessWindow, IDisposable
    {
        /// <summary>
        /// Checks the editor fields for the chosen action and returns (true, "") or (false,
        /// localized message). The first failing check wins, so the user only sees one problem at a
        /// time. Fields not mentioned for an action are ignored, and Nenhum and unlisted actions
        /// pass once a column is selected.
        /// </summary>
        private (bool, string) ValidarPreenchimentoAcaoEmColuna(_solrezo.Caseboard.Entities.AcaoColuna acaoColuna)
        {
            // A source column is required for every action, so this is checked before the switch.
            if (cbColunasAcaoColunas.SelectedIndex < 0)
            {
                return (false, _solrezo.Languages.Lang.Message("Selecione_uma_coluna_no_campo_Nome_da_Coluna"));
            }

            // tbValorParametro1..3 and cbOperacaoAcaoColunas mean different things per action.
            // Only checks on the text or selection are done here; the value itself is used
            // elsewhere.
            switch (acaoColuna)
            {
                case AcaoColuna.AdicionarPrefixo:
                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Prefixo_nao_pode_estar_em_branco"));
                    }
                    break;
                case AcaoColuna.AdicionarSufixo:
                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Sufixo_nao_pode_estar_em_branco"));
                    }

                    break;
                case AcaoColuna.AlterarMaiusculaMinuscula:
                    if (cbOperacaoAcaoColunas.SelectedIndex < 0)
                    {
                        return (false, _solrezo.Languages.Lang.Message("Selecione_uma_opcao_de_capitalizacao_no_campo_Opcoes"));
                    }
                    break;
                case AcaoColuna.SubstituirTexto:

                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Pesquisar_por_nao_pode_estar_em_branco"));
                    }

                    break;
                case AcaoColuna.SubstituirTextoArquivo:

                    // The replacement file must be named and must exist on disk at validation
                    // time. A missing path gets its own message rather than the blank-field one.
                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Arquivo_de_substituicao_nao_pode_estar_em_branco"));
                    }
                    if (!File.Exists(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_arquivo_nao_foi_encontrado"));
                    }

                    break;
                case AcaoColuna.SubstituirVazios:

                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Substituir_por_nao_pode_estar_em_branco"));
                    }

                    break;
                case AcaoColuna.SuprimirCaracteresDuplicados:

                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Caracter_nao_pode_estar_em_branco"));
                    }

                    break;
                case AcaoColuna.RemoverPrefixo:

                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Prefixo_nao_pode_estar_em_branco"));
                    }

                    break;
                case AcaoColuna.RemoverSufixo:

                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Sufixo_nao_pode_estar_em_branco"));
                    }

                    break;
                case AcaoColuna.RemoverPrefixoTamanhoFixo:

                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_do_Tamanho_do_prefixo_nao_pode_estar_em_branco"));
                    }

                    // int.TryParse with default styles accepts surrounding spaces and a sign. For
                    // example "abc" gives the numeric message, while "-3" and "0" parse but then
                    // get the greater-than-zero message.
                    int qtdComoInteiroPrefixo = 0;
                    if (!int.TryParse(tbValorParametro1.Text, out qtdComoInteiroPrefixo))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_valor_do_Tamanho_do_prefixo_precisa_ser_numerico"));
                    }
                    if (qtdComoInteiroPrefixo <= 0)
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_valor_do_Tamanho_do_prefixo_precisa_ser_maior_que_zero"));
                    }

                    break;
                case AcaoColuna.RemoverSufixoTamanhoFixo:

                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_do_Tamanho_do_sufixo_nao_pode_estar_em_branco"));
                    }

                    int qtdComoInteiroSufixo = 0;
                    if (!int.TryParse(tbValorParametro1.Text, out qtdComoInteiroSufixo))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_valor_do_Tamanho_do_sufixo_precisa_ser_numerico"));
                    }
                    if (qtdComoInteiroSufixo <= 0)
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_valor_do_Tamanho_do_sufixo_precisa_ser_maior_que_zero"));
                    }

                    break;
                case AcaoColuna.Truncar:
                    // The direction combo is checked before the length, so with both missing only
                    // the direction message appears.
                    if (cbOperacaoAcaoColunas.SelectedIndex < 0)
                    {
                        return (false, _solrezo.Languages.Lang.Message("E_preciso_selecionar_uma_Direcao"));
                    }

                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Tamanho_final_nao_pode_estar_em_branco"));
                    }

                    int qtdComoInteirotamanhoFinal = 0;
                    if (!int.TryParse(tbValorParametro1.Text, out qtdComoInteirotamanhoFinal))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_valor_do_Tamanho_final_precisa_ser_numerico"));
                    }
                    if (qtdComoInteirotamanhoFinal <= 0)
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_valor_do_Tamanho_final_precisa_ser_maior_que_zero"));
                    }

                    break;
                case AcaoColuna.Completar:
                    if (cbOperacaoAcaoColunas.SelectedIndex < 0)
                    {
                        return (false, _solrezo.Languages.Lang.Message("Selecione_uma_opcao_no_campo_Completar"));
                    }

                    // No blank check comes first here: an empty text fails TryParse and is
                    // reported with the numeric message. The fill character in tbValorParametro2
                    // is checked only after the length passes.
                    int qtdComoInteiroTamanhoTexto = 0;
                    if (!int.TryParse(tbValorParametro1.Text, out qtdComoInteiroTamanhoTexto))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_valor_do_Tamanho_do_texto_precisa_ser_numerico"));
                    }
                    if (qtdComoInteiroTamanhoTexto <= 0)
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_valor_do_Tamanho_do_texto_precisa_ser_maior_que_zero"));
                    }

                    if (string.IsNullOrEmpty(tbValorParametro2.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Caracter_de_complemento_nao_pode_estar_em_branco"));
                    }
                    break;
                case AcaoColuna.AplicarTrim:
                    if(cbOperacaoAcaoColunas.SelectedIndex < 0)
                    {
                        return (false, _solrezo.Languages.Lang.Message("Selecione_uma_opcao_no_campo_Tipo_de_Trim"));
                    }
                    break;
                case AcaoColuna.AplicarMascara:
                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Mascara_nao_pode_estar_em_branco"));
                    }
                    break;
                case AcaoColuna.DuplicarColuna:
                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Nome_da_nova_coluna_nao_pode_estar_em_branco"));
                    }
                    // The new column name must not already be one of the file's columns in
                    // ConfiguracaoDaImportacao.ColunasArquivo.
                    if (ConfiguracaoDaImportacao.ColunasArquivo.Contains(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("Nao_e_possivel_criar_a_coluna_p0_porque_ja_existe_uma_coluna_com_este_nome", tbValorParametro1.Text));
                    }
                    break;
                // The order is: three blank checks, then the two new names compared with each
                // other, then each compared with existing columns. The string == comparison is
                // ordinal and case-sensitive, so "Col" and "col" count as different names here.
                case AcaoColuna.DividirColuna:
                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Nome_da_nova_coluna_1_nao_pode_estar_em_branco"));
                    }
                    if (string.IsNullOrEmpty(tbValorParametro2.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Nome_da_nova_coluna_2_nao_pode_estar_em_branco"));
                    }
                    if (string.IsNullOrEmpty(tbValorParametro3.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Caracter_separador_nao_pode_estar_em_branco"));
                    }

                    if (tbValorParametro1.Text == tbValorParametro2.Text)
                    {
                        return (false, _solrezo.Languages.Lang.Message("A_Coluna_1_e_a_Coluna_2_nao_podem_ter_o_mesmo_nome"));
                    }

                    if (ConfiguracaoDaImportacao.ColunasArquivo.Contains(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("Nao_e_possivel_criar_a_coluna_p0_porquea_ja_existe_uma_coluna_com_este_nome", tbValorParametro1.Text));
                    }

                    if (ConfiguracaoDaImportacao.ColunasArquivo.Contains(tbValorParametro2.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("Nao_e_possivel_criar_a_coluna_p0_porquea_ja_existe_uma_coluna_com_este_nome", tbValorParametro2.Text));
                    }

                    break;
                case AcaoColuna.UnirColunas:
                    // Here the combo holds the second column to join, and tbValorParametro1 is the
                    // new column's name. Only that name is checked against existing columns.
                    if (cbOperacaoAcaoColunas.SelectedIndex < 0)
                    {
                        return (false, _solrezo.Languages.Lang.Message("Selecione_uma_opcao_no_campo_Nome_da_coluna_2"));
                    }

                    if (string.IsNullOrEmpty(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Nome_da_nova_coluna_nao_pode_estar_em_branco"));
                    }
                    if (string.IsNullOrEmpty(tbValorParametro2.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("O_campo_Texto_separador_das_colunas_nao_pode_estar_em_branco"));
                    }
                    if (ConfiguracaoDaImportacao.ColunasArquivo.Contains(tbValorParametro1.Text))
                    {
                        return (false, _solrezo.Languages.Lang.Message("Nao_e_possivel_criar_a_coluna_p0_porque_ja_existe_uma_coluna_com_este_nome", tbValorParametro1.Text));
                    }

                    break;
                case AcaoColuna.Nenhum:
                    break;
                case AcaoColuna.ConverterParaGrauDecimal:
                    if (cbOperacaoAcaoColunas.SelectedIndex < 0)
                    {
                        return (false, _solrezo.Languages.Lang.Message("Selecione_uma_opcao_no_campo_Formato_do_grau_de_origem"));
                    }
                    break;
                default:
                    break;
            }

            return (true, "");
        }

        /// <summary>
        /// Replays every listed action, in list order, over DataTablesParaImportacao after calling
        /// GetHashtableDataTablesOriginais(false). Order matters because an action may work on a
        /// column that an earlier action created. Afterwards the data view is refreshed, optionally
        /// the field list of the import configuration, and then the actions stored with the data
        /// source.
        /// </summary>
        private void ReaplicarTodasAsAcoes(bool atualizarListaDeCampos = true)
        {
            GetHashtableDataTablesOriginais(false);

            foreach (ListViewItem item in lvAcoesUtilizadas.Items)
            {
                // The Tag is cast with as, so an item whose Tag is not an AcaoDaColuna reaches
                // AplicarAcao as null.
                var acao = (item.Tag as AcaoDaColuna);
                AcaoEmColunas.AplicarAcao(this.DataTablesParaImportacao, acao);
            }
            AtualizarVisualizaoDeDados();

            // Callers can skip rebuilding the field list when the set of columns cannot have
            // changed.
            if (atualizarListaDeCampos)
            {
                AtualizarListaDeCamposNaConfiguracaoDaImportacao();
            }

            AtualizarAcoesDasColunasNaFonteDeDados();
        }

        /// <summary>
        /// Resets the action editor: empties the action list and hides and clears every parameter
        /// control.
        /// </summary>
        private void LimparAcoesNasColunas()
        {
            lvAcoesUtilizadas.Items.Clear();
            // cbColunasAcaoColunas is filled through ItemsSource, so it is cleared by nulling
            // that. WPF does not allow Items.Clear while ItemsSource is set. cbOperacaoAcaoColunas
            // is filled item by item, so Items.Clear is used for it.
            cbColunasAcaoColunas.ItemsSource = null;
            cbColunasAcaoColunas.Visibility = Visibility.Collapsed;
            cbOperacaoAcaoColunas.Items.Clear();
            cbOperacaoAcaoColunas.Visibility = Visibility.Collapsed;
            btnAbrirArquivoAcaoSubstituir.Visibility = Visibility.Collapsed;
            tbValorParametro1.Text = "";
            tbValorParametro2.Text = "";
            tbValorParametro3.Text = "";
            tbValorParametro1.Visibility = Visibility.Collapsed;
            tbValorParametro2.Visibility = Visibility.Collapsed;
            tbValorParametro3.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Blocks adding a new action while the inspected action is still unexecuted, and shows an
        /// error box in that case. An empty list always allows the add.
        /// </summary>
        private bool ValidarInclusaoDeAcao()
        {
            if (lvAcoesUtilizadas.Items.Count == 0)
            {
                return true;
            }
            // This reads the selected item, or the last one when nothing is selected, so the check
            // depends on which action is selected in the list.
            var acao = ((lvAcoesUtilizadas.SelectedItem ?? lvAcoesUtilizadas.Items[lvAcoesUtilizadas.Items.Count - 1]) as ListViewItem).Tag as AcaoDaColuna;
            // Only this one action's Executada flag is tested.
            // VerificarSeTodasAcoesDeColunaForamExecutadas does the full-list scan.
            if (acao.Executada == false)
            {
                CbMessageBox.Show(_solrezo.Languages.Lang.Message("Existe_uma_Acao_Utilizada_que_ainda_nao_foi_aplicada_Execute_ou_exclua_esta_acao_antes_de_continuar"), _solrezo.Languages.Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Collects the list indices of later actions that must go when the action at indiceDaAcao
        /// is deleted. A later action depends on this one when its NomeColuna is a column this
        /// action creates. For example, suppose index 0 duplicates into "B", index 2 splits "B"
        /// into "C" and "D", and index 4 works on "D". Deleting index 0 returns [2, 4].
        /// </summary>
        private List<int> VerificarDependenciasAcoesAoExcluir(AcaoDaColuna acao, int indiceDaAcao)
        {
            var acoesPossuemDependencia = new List<int>();
            // Only actions after indiceDaAcao are scanned, since an action can only depend on
            // columns created earlier in the list.
            for (int i = indiceDaAcao + 1; i < lvAcoesUtilizadas.Items.Count; i++)
            {
                var acaoPosterior = (AcaoDaColuna)((lvAcoesUtilizadas.Items[i] as ListViewItem).Tag);

                // DuplicarColuna and UnirColunas create a single column named in ValorParametro1.
                if (acao.TipoAcao == AcaoColuna.DuplicarColuna || acao.TipoAcao == AcaoColuna.UnirColunas)
                {
                    if (acao.ValorParametro1 == acaoPosterior.NomeColuna)
                    {
                        acoesPossuemDependencia.Add(i);
                        // If the dependent action itself creates columns, its own dependents are
                        // gathered by recursion starting from its index. Union drops indices that
                        // were already collected, so an action reached by two paths is listed
                        // once.
                        if (acaoPosterior.TipoAcao == AcaoColuna.DuplicarColuna || acaoPosterior.TipoAcao == AcaoColuna.DividirColuna || acaoPosterior.TipoAcao == AcaoColuna.UnirColunas)
                        {
                            acoesPossuemDependencia = acoesPossuemDependencia.Union(VerificarDependenciasAcoesAoExcluir(acaoPosterior, i)).ToList();
                        }
                    }
                }
                else if (acao.TipoAcao == AcaoColuna.DividirColuna)
                {
                    if (acao.ValorParametro1 == acaoPosterior.NomeColuna || acao.ValorParametro2 == acaoPosterior.NomeColuna)
                    {
                        acoesPossuemDependencia.Add(i);
                        if (acaoPosterior.TipoAcao == AcaoColuna.DuplicarColuna || acaoPosterior.TipoAcao == AcaoColuna.DividirColuna || acaoPosterior.TipoAcao == AcaoColuna.UnirColunas)
                        {
                            acoesPossuemDependencia = acoesPossuemDependencia.Union(VerificarDependenciasAcoesAoExcluir(acaoPosterior, i)).ToList();
                        }
                    }
                }
            }

            return acoesPossuemDependencia;
        }

        /// <summary>
        /// Moving acaoAtual above acaoAnterior is refused, with an error box, when acaoAnterior
        /// creates the column acaoAtual works on. After the swap that column would not exist yet
        /// when acaoAtual runs. Returns true when the move keeps that order valid.
        /// </summary>
        private bool ValidarTrocarAcaoParaCima(AcaoDaColuna acaoAtual, AcaoDaColuna acaoAnterior)
        {
            if (acaoAnterior.TipoAcao == AcaoColuna.DuplicarColuna || acaoAnterior.TipoAcao == AcaoColuna.UnirColunas)
            {
                if (acaoAnterior.ValorParametro1 == acaoAtual.NomeColuna)
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("A_acao_selecionada_nao_pode_ser_reposiciona_porque_possui_dependencia_de_uma_acao_anterior"),
                                          _solrezo.Languages.Lang.Label("Importar_Dados"),
                                          MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return false;
                }
            }
            if (acaoAnterior.TipoAcao == AcaoColuna.DividirColuna)
            {
                if (acaoAnterior.ValorParametro1 == acaoAtual.NomeColuna || acaoAnterior.ValorParametro2 == acaoAtual.NomeColuna)
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("A_acao_selecionada_nao_pode_ser_reposiciona_porque_possui_dependencia_de_uma_acao_anterior"),
                                          _solrezo.Languages.Lang.Label("Importar_Dados"),
                                          MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mirror of ValidarTrocarAcaoParaCima. Moving acaoAtual below acaoPosterior is refused
        /// when acaoAtual creates the column that acaoPosterior uses.
        /// </summary>
        private bool ValidarTrocarAcaoParaBaixo(AcaoDaColuna acaoAtual, AcaoDaColuna acaoPosterior)
        {
            if (acaoAtual.TipoAcao == AcaoColuna.DuplicarColuna || acaoAtual.TipoAcao == AcaoColuna.UnirColunas)
            {
                if (acaoPosterior.NomeColuna == acaoAtual.ValorParametro1)
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("A_acao_selecionada_nao_pode_ser_reposiciona_porque_uma_acao_seguinte_e_dependente_dela"),
                                          _solrezo.Languages.Lang.Label("Importar_Dados"),
                                          MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return false;
                }
            }
            if (acaoAtual.TipoAcao == AcaoColuna.DividirColuna)
            {
                if (acaoPosterior.NomeColuna == acaoAtual.ValorParametro1 || acaoPosterior.NomeColuna == acaoAtual.ValorParametro2)
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("A_acao_selecionada_nao_pode_ser_reposiciona_porque_uma_acao_seguinte_e_dependente_dela"),
                                          _solrezo.Languages.Lang.Label("Importar_Dados"),
                                          MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false at the first action not yet executed, and true when the list is null,
        /// empty or fully executed. The warning box is shown only when mostrarMensagem is true, so
        /// callers can use this as a silent check. Items whose Tag is not an AcaoDaColuna are
        /// skipped.
        /// </summary>
        private bool VerificarSeTodasAcoesDeColunaForamExecutadas(bool mostrarMensagem = false)
        {
            if (lvAcoesUtilizadas != null && lvAcoesUtilizadas.Items.Count > 0)
            {
                foreach (ListViewItem item in lvAcoesUtilizadas.Items)
                {
                    var acao = item.Tag as AcaoDaColuna;
                    if (acao != null && !acao.Executada)
                    {
                        if (mostrarMensagem)
                        {
                            CbMessageBox.Show(_solrezo.Languages.Lang.Message("Uma_Acao_de_Coluna_ainda_nao_foi_aplicada_Execute_ou_exclua_esta_acao_antes_de_continuar"),
                                          _solrezo.Languages.Lang.Label("Importar_Dados"),
                                          MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        }

                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gives the next free IDAux: the largest IDAux among entities and links on the board plus
        /// one. For example, an entity maximum of 7 and a link maximum of 9 gives 10. An empty
        /// board gives 1. Entities and links share this one numbering, which is what lets Binds
        /// match board objects by IDAux.
        /// </summary>
        private int ProximoIDVisual()
        {
            var maiorIdEntidade = 0;
            var maiorIdLigacao = 0;
            if (Board.BoardVisual.BoardVirtual.EntidadesVisuais.Count > 0)
            {
                maiorIdEntidade = Board.BoardVisual.BoardVirtual.EntidadesVisuais.Values.OfType<EntidadeVisual>().Max(ent => ent.Entidade.IDAux);
            }
            if (Board.BoardVisual.BoardVirtual.LigacoesVisuais.Count > 0)
            {
                maiorIdLigacao = Board.BoardVisual.BoardVirtual.LigacoesVisuais.Values.OfType<LigacaoVisual>().Max(lig => lig.Ligacao.IDAux);
            }
            return Math.Max(maiorIdEntidade, maiorIdLigacao) + 1;
        }

        /// <summary>
        /// Handles a drop of an entity on the board. It refuses the drop until a data file has been
        /// added, then opens the modal bind editor for the new entity. It reports the outcome
        /// through e.Prosseguir.
        /// </summary>
        private void BoardVirtual_OnEntidadeVisualDrop(object sender, EntidadeVisualEventArgs e)
        {
            try
            {
                if (ConfiguracaoDaImportacao.ArquivosDeDados.Count == 0)
                {
                    CbMessageBox.Show(_solrezo.Languages.Lang.Message("Insira_um_arquivo_de_dados_antes_de_incluir_objetos_na_importacao"), _solrezo.Languages.Lang.Label("Salvar"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                    e.Prosseguir = false;
                    return;
                }

                var bind = new BindObjetoImporter();
                // The board-wide next ID is assigned first. If any entity bind already exists, it
                // is then replaced by the IDAux of the last entity bind in Binds plus one.
                e.EntidadeVisual.Entidade.IDAux = ProximoIDVisual();
                bind.ObjetoBoard = e.EntidadeVisual;
                if (ConfiguracaoDaImportacao.Binds.Where(ent => ent.ObjetoBoard is EntidadeVisual).Any())
                {
                    ((EntidadeVisual)bind.ObjetoBoard).Entidade.IDAux = ((EntidadeVisual)ConfiguracaoDaImportacao.Binds.Where(ent => ent.ObjetoBoard is EntidadeVisual).ToList().Last().ObjetoBoard).Entidade.IDAux + 1;
                }

                bind.Icone = e.EntidadeVisual.Entidade.Icone;
                // The editor gets the import tables and the file's column names so the entity's
                // fields can be mapped to columns.
                EntidadeEditarImportador win = new EntidadeEditarImportador(bind, this.DataTablesParaImportacao, this.ConfiguracaoDaImportacao.ColunasArquivo);
                win.ShowDialog();
                if (win.DialogResult == true)
                {
                    e.Prosseguir = true;
                }
                else
                {
                    // A cancelled dialog leaves Binds untouched and nothing is drawn.
                    bind = null;
                    e.Prosseguir = false;
                }
                if (bind != null)
                {
                    // The bind stored is the one the dialog returns, not the local bind built
                    // above. The label and visual are then rebuilt and redrawn so the board
                    // reflects the edited bind.
                    this.ConfiguracaoDaImportacao.Binds.Add(win.BindObjetoImporter);
                    e.EntidadeVisual.InserirEtiqueta();
                    e.EntidadeVisual.IniciarVisual();
                    e.EntidadeVisual.Desenhar();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Reopens the bind editor for a double-clicked entity. The bind is found by matching
        /// IDAux, and the loop stops at the first match. Binds is iterated over a ToList snapshot.
        /// </summary>
        private void BoardVirtual_OnEntidadeVisualMouseDoubleClick(object sender, EntidadeVisualEventArgs e)
        {
            try
            {
                if (ConfiguracaoDaImportacao.Binds != null)
                {
                    foreach (var item in ConfiguracaoDaImportacao.Binds.ToList())
                    {
                        if (item.ObjetoBoard is EntidadeVisual && ((EntidadeVisual)item.ObjetoBoard).Entidade.IDAux == e.EntidadeVisual.Entidade.IDAux)
                        {
                            EntidadeEditarImportador win = new EntidadeEditarImportador(item, this.DataTablesParaImportacao, this.ConfiguracaoDaImportacao.ColunasArquivo);
                            // The index is taken before the dialog opens, so the edited bind
                            // replaces the original bind in place and keeps its position in Binds.
                            var indice = ConfiguracaoDaImportacao.Binds.IndexOf(item);
                            win.ShowDialog();
                            if (win.DialogResult == true)
                            {
                                ConfiguracaoDaImportacao.Binds[indice] = win.BindObjetoImporter;
                                e.EntidadeVisual.InserirEtiqueta();
                                e.EntidadeVisual.IniciarVisual();
                                e.EntidadeVisual.Desenhar();
                                e.Prosseguir = true;
                            }
                            else
                            {
                                e.Prosseguir = false;
                            }
                            break;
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
        /// Opens a context menu with a single delete entry. The clicked EntidadeVisual is passed to
        /// the menu helper along with MiExcluirSelecionados_Click.
        /// </summary>
        private void BoardVirtual_OnEntidadeVisualMouseRightButtonDown(object sender, EntidadeVisualEventArgs e)
        {
            try
            {
                ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();
                ContextMenuHelper.CriarItem(_solrezo.Languages.Lang.Label("Excluir"), contextMenu, "Remover_SelecaoEntidades", MiExcluirSelecionados_Click, e.EntidadeVisual);
                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Deletes the selected entities and links from both Binds and the board, then lets the
        /// board remove its selection. For each selected entity, every link bind touching it at
        /// either end is deleted before the entity's own bind. This way no bind is left pointing at
        /// a removed entity.
        /// </summary>
        private void MiExcluirSelecionados_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<EntidadeVisual> objetosparaexcluir = new List<EntidadeVisual>();
                List<EntidadeVisual> entavisuaselecionar = Board.BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas;
                BindObjetoImporter entobjetos = new BindObjetoImporter();
                BindObjetoImporter entobjetos2 = new BindObjetoImporter();

                // The ToList snapshots let Binds and the board collections be changed inside these
                // loops without breaking the enumeration.
                foreach (var Item in entavisuaselecionar.ToList())
                {
                    // This loop does not stop at a match, so if several entity binds share the
                    // IDAux, the last one wins.
                    foreach (var binds in ConfiguracaoDaImportacao.Binds.ToList())
                    {
                        if (binds.ObjetoBoard is EntidadeVisual && ((EntidadeVisual)binds.ObjetoBoard).Entidade.IDAux == Item.Entidade.IDAux)
                        {
                            entobjetos2 = binds;
                        }
                    }
                    foreach (var Item2 in ConfiguracaoDaImportacao.Binds.Where(lig => lig.ObjetoBoard is LigacaoVisual).ToList())
                    {
                        // A link is removed when the deleted entity is either end, A or B. Its
                        // bind and its board object go together.
                        if (((LigacaoVisual)Item2.ObjetoBoard).EntidadeVisualA.Entidade.IDAux == Item.Entidade.IDAux || ((LigacaoVisual)Item2.ObjetoBoard).EntidadeVisualB.Entidade.IDAux == Item.Entidade.IDAux)
                        {
                            entobjetos = new BindObjetoImporter();
                            entobjetos = Item2;
                            var indice = ConfiguracaoDaImportacao.Binds.IndexOf(entobjetos);
                            ConfiguracaoDaImportacao.Binds.Remove(entobjetos);
                            this.Board.BoardVisual.BoardVirtual.ExcluirObjetoVisual(entobjetos.ObjetoBoard);
                        }
                    }
                    ConfiguracaoDaImportacao.Binds.Remove(entobjetos2);
                    this.Board.BoardVisual.BoardVirtual.ExcluirObjetoVisual(entobjetos2.ObjetoBoard); // deletar
                }

                // Selected links are handled after the entities, so links already removed with
                // their entities are no longer found in Binds by this pass.
                List<LigacaoVisual> ligavisuaselecionar = this.Board.BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas;
                BindObjetoImporter entobjetos3 = new BindObjetoImporter();
                foreach (var Item in ligavisuaselecionar.ToList())
                {
                    // Binds is not snapshotted here because the removal happens after this inner
                    // loop ends.
                    foreach (var binds in ConfiguracaoDaImportacao.Binds)
                    {
                        // Links are matched by the IDAux of their link, as entities are above, so
                        // binds of other links that share the same link model are kept.
                        if (binds.ObjetoBoard is LigacaoVisual && ((LigacaoVisual)binds.ObjetoBoard).Ligacao.IDAux == Item.Ligacao.IDAux)
                        {
                            entobjetos3 = binds;
                        }

                    }
                    ConfiguracaoDaImportacao.Binds.Remove(entobjetos3);
                    this.Board.BoardVisual.BoardVirtual.EntidadesVisuais.Remove(entobjetos3.ObjetoBoard);
                }
                // Final step: the board deletes whatever is still selected.
                this.Board.ExcluirSelecionados();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
