/*
 * Handles the reading options of the import screen: the custom field delimiter (a radio button
 * plus a text box), the header-row check box and the text qualifier combo, plus adding an action
 * by double-click. Each option handler writes its choice into ConfiguracaoDaImportacao, rebuilds
 * the file preview through AtualizarVisualizacaoDoArquivoDeDados and, where column actions exist,
 * reapplies them with ReaplicarTodasAsAcoes. When the board already has visual entities or the
 * used-actions list has items, the delimiter and header handlers first ask for confirmation. On
 * refusal they put the control back; on acceptance they discard the dependent work and reload the
 * original tables. AlteracaoNaoSalva is raised after changes unless a saved import model is being
 * opened.
 */
using _solrezo.Languages;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for Importador.xaml
    /// </summary>
    public partial class Importador
    {
        #region Construtores/Inicializações
        /// <summary>
        /// Wired to both Checked and Unchecked of the "other delimiter" radio button, so it reads
        /// IsChecked to tell which event arrived. The shared field rbUnchecked holds the radio
        /// button to restore if the user refuses; when it is null no question is asked and the
        /// change goes through.
        /// </summary>
        private void rbOutro_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                var rb = sender as RadioButton;
                if (rb == null) return;

                if (rb.IsChecked == true)
                {
                    // Board entities take precedence: with any present, the warning about losing
                    // all configuration is shown, and only with an empty board does the
                    // column-action warning apply.
                    if (Board?.BoardVisual.BoardVirtual.EntidadesVisuais.Count > 0)
                    {
                        //Desmarcar => Se não perguntar se deseja perder as configurações
                        if (rbUnchecked != null)
                        {
                            if (CbMessageBox.Show(Lang.Message("Alterar_este_item_inplicara_na_perda_das_configuracoes_ja_realizadas_Deseja_continuar_e_perder_as_configuracoes"), Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                            {
                                //Voltar ao anterior
                                rb.Unchecked -= rbOutro_Checked;
                                rb.Checked -= rbOutro_Checked;
                                rbUnchecked.Unchecked -= rbDelimitadores_Unchecked;
                                rbUnchecked.Checked -= rbDelimitadores_Checked;
                                // Re-checking the previous button unchecks this one; with the four
                                // handlers detached around it, that revert raises no second prompt
                                // and no reload, and they are reattached right after.
                                rbUnchecked.IsChecked = true;
                                rb.Unchecked += rbOutro_Checked;
                                rb.Checked += rbOutro_Checked;
                                rbUnchecked.Unchecked += rbDelimitadores_Unchecked;
                                rbUnchecked.Checked += rbDelimitadores_Checked;
                                return;
                            }
                            else
                            {
                                // Accepting discards everything built on the current parse: the
                                // board is zeroed, column actions cleared, bindings replaced by an
                                // empty list, rbUnchecked forgotten, and the original tables
                                // reloaded through GetHashtableDataTablesOriginais(true) before
                                // actions are cleared once more.
                                Board.ZerarBoard();
                                LimparAcoesNasColunas();
                                ConfiguracaoDaImportacao.Binds = new List<BindObjetoImporter>();
                                rbUnchecked = null;
                                GetHashtableDataTablesOriginais(true);
                                LimparAcoesNasColunas();
                            }
                        }
                    }
                    else if (lvAcoesUtilizadas != null && lvAcoesUtilizadas.Items?.Count > 0)
                    {
                        //Desmarcar => Se não perguntar se deseja perder as configurações
                        if (rbUnchecked != null)
                        {
                            // Reached only when the board is empty but actions were used;
                            // accepting keeps the board and bindings and only reloads the original
                            // tables and drops the column actions.
                            if (CbMessageBox.Show(Lang.Message("O_arquivo_possui_acoes_nas_colunas_e_a_alteracao_excluira_todas_as_acoes_das_colunas_Deseja_continuar"), Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                            {
                                //Voltar ao anterior
                                rb.Unchecked -= rbOutro_Checked;
                                rb.Checked -= rbOutro_Checked;
                                rbUnchecked.Unchecked -= rbDelimitadores_Unchecked;
                                rbUnchecked.Checked -= rbDelimitadores_Checked;
                                rbUnchecked.IsChecked = true;
                                rb.Unchecked += rbOutro_Checked;
                                rb.Checked += rbOutro_Checked;
                                rbUnchecked.Unchecked += rbDelimitadores_Unchecked;
                                rbUnchecked.Checked += rbDelimitadores_Checked;
                                return;
                            }
                            else
                            {
                                rbUnchecked = null;
                                GetHashtableDataTablesOriginais(true);
                                LimparAcoesNasColunas();
                            }
                        }
                    }
                }
                else
                {
                    // On Unchecked no prompt is shown; the button is remembered so that a later
                    // refusal can restore it.
                    rbUnchecked = rb;
                }

                // The text box is usable only while this option is checked, and focus goes to it
                // so the user can type the delimiter straight away.
                tbOutro.IsEnabled = rb.IsChecked == true;
                if (tbOutro.IsEnabled)
                {
                    tbOutro.Focus();
                }

                // Called on both check and uncheck; with an empty text box it changes nothing.
                LerOutroDelimitador();

                if (!AbrindoModeloDeImportacao)
                {
                    AlteracaoNaoSalva = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including in the confirmation or reload steps, is shown as an error
                // box instead of propagating out of the event.
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs on every key release, so the comparison with the stored NomeDelimitadorCampo makes
        /// keys that leave the text unchanged, such as arrows or Shift, do nothing. Example: stored
        /// ";" and the user types "|" after it, giving ";|", which differs and triggers the checks.
        /// </summary>
        private void tbOutro_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (ConfiguracaoDaImportacao.NomeDelimitadorCampo != tbOutro.Text)
                {
                    if (Board?.BoardVisual.BoardVirtual.EntidadesVisuais.Count > 0)
                    {
                        //Alterar => Se não perguntar se deseja perder as configurações
                        {
                            if (CbMessageBox.Show(Lang.Message("Alterar_este_item_inplicara_na_perda_das_configuracoes_ja_realizadas_Deseja_continuar_e_perder_as_configuracoes"), Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                            {
                                // Refusal puts the stored delimiter back into the box, so the text
                                // and the configuration match again and the next key release is a
                                // no-op.
                                tbOutro.Text = ConfiguracaoDaImportacao.NomeDelimitadorCampo;
                                return;
                            }
                            else
                            {
                                Board.ZerarBoard();
                                LimparAcoesNasColunas();
                                ConfiguracaoDaImportacao.Binds = new List<BindObjetoImporter>();
                                GetHashtableDataTablesOriginais(true);
                                LimparAcoesNasColunas();
                            }
                        }
                    }
                    else if (lvAcoesUtilizadas != null && lvAcoesUtilizadas.Items?.Count > 0)
                    {
                        //Desmarcar => Se não perguntar se deseja perder as configurações
                        if (CbMessageBox.Show(Lang.Message("O_arquivo_possui_acoes_nas_colunas_e_a_alteracao_excluira_todas_as_acoes_das_colunas_Deseja_continuar"), Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                        {
                            tbOutro.Text = ConfiguracaoDaImportacao.NomeDelimitadorCampo;
                            return;
                        }
                        else
                        {
                            // Unlike the board branch, this one leaves the board and bindings
                            // untouched.
                            GetHashtableDataTablesOriginais(true);
                            LimparAcoesNasColunas();
                        }
                    }


                    LerOutroDelimitador();

                    if (!AbrindoModeloDeImportacao)
                    {
                        AlteracaoNaoSalva = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Turns the text box contents into the delimiter description kept in
        /// ConfiguracaoDaImportacao. A comma gives "CSVDelimited" plus a line setting the decimal
        /// symbol to a dot; any other text is wrapped, so ";" becomes "Delimited(;)" and "||"
        /// becomes "Delimited(||)". The raw text is kept separately as NomeDelimitadorCampo, which
        /// tbOutro_KeyUp compares against.
        /// </summary>
        private void LerOutroDelimitador()
        {
            // An empty box leaves the previous delimiter in force and skips the preview refresh.
            if (string.IsNullOrEmpty(tbOutro.Text)) return;

            ConfiguracaoDaImportacao.TextoDelimitadorCampo = tbOutro.Text == "," ? "CSVDelimited\nDecimalSymbol=." : "Delimited(" + tbOutro.Text + ")";
            ConfiguracaoDaImportacao.NomeDelimitadorCampo = tbOutro.Text;

            // Without a chosen file there is nothing to re-parse, so only the configuration is
            // updated.
            if (!string.IsNullOrEmpty(ConfiguracaoDaImportacao.ArquivoSelecionado))
            {
                AtualizarVisualizacaoDoArquivoDeDados(true);
            }

            if (!AbrindoModeloDeImportacao)
            {
                AlteracaoNaoSalva = true;
            }
        }

        /// <summary>
        /// Wired to both Checked and Unchecked of the header check box. Nothing happens, not even
        /// storing the flag, until a data file is selected.
        /// </summary>
        private void cbCabecalho1Linha_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(ConfiguracaoDaImportacao.ArquivoSelecionado))
                {
                    if (Board?.BoardVisual.BoardVirtual.EntidadesVisuais.Count > 0)
                    {
                        {
                            if (CbMessageBox.Show(Lang.Message("Alterar_este_item_inplicara_na_perda_das_configuracoes_ja_realizadas_Deseja_continuar_e_perder_as_configuracoes"), Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                            {
                                cbCabecalho1Linha.Checked -= cbCabecalho1Linha_Checked;
                                cbCabecalho1Linha.Unchecked -= cbCabecalho1Linha_Checked;
                                // Flipping IsChecked back with both handlers detached restores the
                                // previous state without re-entering this method and asking again.
                                cbCabecalho1Linha.IsChecked = !cbCabecalho1Linha.IsChecked;
                                cbCabecalho1Linha.Checked += cbCabecalho1Linha_Checked;
                                cbCabecalho1Linha.Unchecked += cbCabecalho1Linha_Checked;
                                return;
                            }
                            else
                            {
                                Board.ZerarBoard();
                                LimparAcoesNasColunas();
                                ConfiguracaoDaImportacao.Binds = new List<BindObjetoImporter>();
                                rbUnchecked = null;
                                GetHashtableDataTablesOriginais(true);
                                LimparAcoesNasColunas();
                            }
                        }
                    }
                    else if (lvAcoesUtilizadas != null && lvAcoesUtilizadas.Items?.Count > 0)
                    {
                        if (CbMessageBox.Show(Lang.Message("O_arquivo_possui_acoes_nas_colunas_e_a_alteracao_excluira_todas_as_acoes_das_colunas_Deseja_continuar"), Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                        {
                            cbCabecalho1Linha.Checked -= cbCabecalho1Linha_Checked;
                            cbCabecalho1Linha.Unchecked -= cbCabecalho1Linha_Checked;
                            cbCabecalho1Linha.IsChecked = !cbCabecalho1Linha.IsChecked;
                            cbCabecalho1Linha.Checked += cbCabecalho1Linha_Checked;
                            cbCabecalho1Linha.Unchecked += cbCabecalho1Linha_Checked;
                            return;
                        }
                        else
                        {
                            rbUnchecked = null;
                            GetHashtableDataTablesOriginais(true);
                            LimparAcoesNasColunas();
                        }
                    }

                    // Stored only after the confirmation, so a refused change never reaches the
                    // configuration; the preview is then rebuilt from the updated configuration.
                    ConfiguracaoDaImportacao.PrimeiraLinhaContemTitulo = cbCabecalho1Linha.IsChecked == true;
                    AtualizarVisualizacaoDoArquivoDeDados(true);

                    // Any actions still listed are reapplied to the rebuilt preview so their
                    // results follow the new parse.
                    if (lvAcoesUtilizadas != null && lvAcoesUtilizadas.Items?.Count > 0)
                    {
                        ReaplicarTodasAsAcoes(true);
                    }

                    if (!AbrindoModeloDeImportacao)
                    {
                        AlteracaoNaoSalva = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Unlike the delimiter and header handlers, it asks nothing before applying the new
        /// qualifier. The combo's SelectedValue is cast to ComboBoxItem and its Content text
        /// stored; a null selection or another item type throws, which lands in the catch and is
        /// shown as an error.
        /// </summary>
        private void cbQualificadorTexto_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ConfiguracaoDaImportacao.QualificadorTexto = ((ComboBoxItem)cbQualificadorTexto.SelectedValue).Content.ToString();

                // The qualifier is stored even without a file; refreshing the preview, reapplying
                // actions and marking unsaved changes wait until one is chosen.
                if (!string.IsNullOrEmpty(ConfiguracaoDaImportacao.ArquivoSelecionado))
                {
                    AtualizarVisualizacaoDoArquivoDeDados(true);

                    if (lvAcoesUtilizadas != null && lvAcoesUtilizadas.Items?.Count > 0)
                    {
                        ReaplicarTodasAsAcoes(true);
                    }

                    if (!AbrindoModeloDeImportacao)
                    {
                        AlteracaoNaoSalva = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Ações
        /// <summary>
        /// Double-clicking an available action copies it into the used-actions list. The used list
        /// is made visible first, even when nothing ends up being added.
        /// </summary>
        private void lvAcoes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (lvAcoesUtilizadas.Visibility == Visibility.Collapsed)
                {
                    lvAcoesUtilizadas.Visibility = Visibility.Visible;
                }

                if (lvAcoes.SelectedValue == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_acao_para_incluir"));
                    return;
                }

                // ValidarInclusaoDeAcao decides whether the copy is allowed; afterwards focus
                // moves to the column combo for picking the target column.
                if (ValidarInclusaoDeAcao())
                {
                    var li = lvAcoes.SelectedItem as ListViewItem;
                    DuplicarAcaoEmAcoesUtilizadas(li);
                    cbColunasAcaoColunas.Focus();
                    // Unlike the option handlers, this marks unsaved changes without checking
                    // AbrindoModeloDeImportacao.
                    AlteracaoNaoSalva = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
    }
}
