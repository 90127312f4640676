/*
 * Manages the ordered list of column actions on the import screen; each ListViewItem in
 * lvAcoesUtilizadas carries its AcaoDaColuna in Tag. Selecting an entry loads that action into one
 * shared set of editor controls (column combo, operation combo, three text boxes and a file
 * button) and shows only the ones its type uses. Adding copies an entry from lvAcoes, deleting
 * checks binds and dependent actions, and moving swaps neighbours. After an executed action is
 * deleted, or any action is moved, ReaplicarTodasAsAcoes(true) rebuilds the results. Deletion and
 * the selection handler share the excluindoAcaoAnterior flag, and every edit sets
 * AlteracaoNaoSalva.
 */
using _solrezo;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class Importador
    {
        /// <summary>
        /// Runs whenever the selection in lvAcoesUtilizadas changes. It may first refuse to leave
        /// an action that was not executed. It then rebuilds the editor controls for the newly
        /// selected action and relabels btnAplicarAcao. Any exception, including a Tag that is not
        /// an AcaoDaColuna, is shown in a message box instead of escaping the handler.
        /// </summary>
        private void lvAcoesUtilizadas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // O evento SelectionChanged é disparado duas vezes quando um item for excluido
                if (excluindoAcaoAnterior)// o usuário está excluindo as ações abaixo da última. desta forma não deve tentar executar a ação anterior
                {
                    excluindoAcaoAnterior = false;
                }
                else// o usuário ainda não começou a excluir ações abaixo da última
                {
                    // Set before the check so that, if the check fails, reassigning SelectedItem
                    // raises this event again. That second call lands in the branch above, clears
                    // the flag and shows the restored action instead of repeating the refusal.
                    excluindoAcaoAnterior = true;// informo o evento que o usuário deletou as ações
                    // RemovedItems is empty when nothing was selected before, as on the first
                    // selection, so the check only applies when leaving an action.
                    if (e.RemovedItems.Count > 0)
                    {
                        ListViewItem lviRemovido = (ListViewItem)e.RemovedItems[0];
                        // Leaving an action that was never applied is refused: the user gets a
                        // message and the previous item is selected again, so editing stays on the
                        // unapplied action until it is executed or deleted.
                        if (!((AcaoDaColuna)lviRemovido.Tag).Executada)// não permite trocar de ação se a ação atual não foi executada
                        {
                            CbMessageBox.Show(Lang.Message("A_acao_atual_ainda_nao_foi_aplicada_Execute_ou_exclua_esta_acao_antes_de_continuar"));
                            lvAcoesUtilizadas.SelectedItem = lviRemovido;
                            e.Handled = true;
                            return;
                        }
                    }
                    // The check passed, or there was nothing to check, so the flag goes back to
                    // false and the next selection change is checked normally.
                    excluindoAcaoAnterior = false;
                }


                // SelectedItem is null when the list became empty or the selection was cleared; in
                // that case the editors are left as they are.
                ListViewItem lvi = lvAcoesUtilizadas.SelectedItem as ListViewItem;
                if (lvi == null)
                    return;
                AcaoDaColuna aco = (AcaoDaColuna)lvi.Tag;
                // Resets the shared editor controls to a baseline: the column combo is shown with
                // the generic hint and no selection, and everything else is hidden. Each case
                // below then shows and fills only the controls its action type uses, so values
                // from the previously selected action do not stay visible.
                if (cbColunasAcaoColunas.Visibility == Visibility.Collapsed)
                    cbColunasAcaoColunas.Visibility = Visibility.Visible;
                HintAssist.SetHint(cbColunasAcaoColunas, Lang.Label("Nome_da_coluna"));
                cbColunasAcaoColunas.SelectedIndex = -1;
                cbOperacaoAcaoColunas.Visibility = Visibility.Collapsed;
                btnAbrirArquivoAcaoSubstituir.Visibility = Visibility.Collapsed;
                tbValorParametro1.Visibility = Visibility.Collapsed;
                tbValorParametro2.Visibility = Visibility.Collapsed;
                tbValorParametro3.Visibility = Visibility.Collapsed;
                // Only a stored column name is selected; an action without one keeps the combo at
                // index -1 from the reset above.
                if (!String.IsNullOrEmpty(aco.NomeColuna))
                    cbColunasAcaoColunas.SelectedItem = aco.NomeColuna;
                // Every case copies the stored ValorParametro values and Operacao back into the
                // controls so the action can be reviewed or edited. Types with no case here, such
                // as ExcluirColuna, show only the column combo.
                switch (aco.TipoAcao)
                {
                    case AcaoColuna.AdicionarPrefixo:// adiciona texto antes da string
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Prefixo"));
                        break;
                    case AcaoColuna.AdicionarSufixo:// adiciona texto depois da string
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Sufixo"));
                        break;
                    case AcaoColuna.AlterarMaiusculaMinuscula:// Coloca a primeira letra de cada palavra em maiúsculo todas as outras em minúsculo
                        // The operation combo is refilled by AcaoEmColunas for this type before
                        // the stored Operacao is selected, because SelectedItem can only match an
                        // item that is already in the combo.
                        AcaoEmColunas.PrepararComboBoxCapitalizar(cbOperacaoAcaoColunas);
                        cbOperacaoAcaoColunas.Visibility = Visibility.Visible;
                        HintAssist.SetHint(cbOperacaoAcaoColunas, Lang.Label("Opcoes"));
                        if (!String.IsNullOrEmpty(aco.Operacao))
                            cbOperacaoAcaoColunas.SelectedItem = aco.Operacao;
                        break;
                    case AcaoColuna.SubstituirTexto:// Pesquisa por uma string e a substitui por outra
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro2.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        tbValorParametro2.Text = aco.ValorParametro2;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Pesquisar_por"));
                        HintAssist.SetHint(tbValorParametro2, Lang.Label("Substituir_por"));
                        break;
                    case AcaoColuna.SubstituirTextoArquivo:// Pesquisa por uma string que esteja presente em um arquivo e a substitui por outra
                        btnAbrirArquivoAcaoSubstituir.Visibility = Visibility.Visible;
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Arquivo_de_substituicao"));
                        break;
                    case AcaoColuna.SubstituirVazios:// joga Em toda a coluna, escreve a string passada
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Substituir_por"));
                        break;
                    case AcaoColuna.SuprimirCaracteresDuplicados:
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Caracter"));
                        break;
                    case AcaoColuna.RemoverPrefixo:
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Prefixo"));
                        break;
                    case AcaoColuna.RemoverSufixo:
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Sufixo"));
                        break;
                    // The same text box is reused, but per its hint it now takes a length instead
                    // of a prefix text.
                    case AcaoColuna.RemoverPrefixoTamanhoFixo:
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Tamanho_do_prefixo"));
                        break;
                    case AcaoColuna.RemoverSufixoTamanhoFixo:
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Tamanho_do_sufixo"));
                        break;
                    // Truncar uses both the direction combo and a final length in ValorParametro1.
                    case AcaoColuna.Truncar:
                        AcaoEmColunas.PrepararComboBoxTruncar(cbOperacaoAcaoColunas);
                        cbOperacaoAcaoColunas.Visibility = Visibility.Visible;
                        HintAssist.SetHint(cbOperacaoAcaoColunas, Lang.Label("Direcao"));
                        if (!String.IsNullOrEmpty(aco.Operacao))
                            cbOperacaoAcaoColunas.SelectedItem = aco.Operacao;
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Tamanho_final"));
                        break;
                    // Completar takes an option from the combo, the target length in
                    // ValorParametro1 and the fill character in ValorParametro2.
                    case AcaoColuna.Completar:
                        AcaoEmColunas.PrepararComboBoxCompletar(cbOperacaoAcaoColunas);
                        cbOperacaoAcaoColunas.Visibility = Visibility.Visible;
                        HintAssist.SetHint(cbOperacaoAcaoColunas, Lang.Label("Completar"));
                        if (!String.IsNullOrEmpty(aco.Operacao))
                            cbOperacaoAcaoColunas.SelectedItem = aco.Operacao;
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Tamanho_do_texto"));
                        tbValorParametro2.Visibility = Visibility.Visible;
                        tbValorParametro2.Text = aco.ValorParametro2;
                        HintAssist.SetHint(tbValorParametro2, Lang.Label("Caracter_de_complemento"));
                        break;
                    case AcaoColuna.AplicarTrim:
                        AcaoEmColunas.PrepararComboBoxTrim(cbOperacaoAcaoColunas);
                        cbOperacaoAcaoColunas.Visibility = Visibility.Visible;
                        HintAssist.SetHint(cbOperacaoAcaoColunas, Lang.Label("Tipo_de_Trim"));
                        if (!String.IsNullOrEmpty(aco.Operacao))
                            cbOperacaoAcaoColunas.SelectedItem = aco.Operacao;
                        break;
                    case AcaoColuna.AplicarMascara:
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Mascara"));
                        break;
                    // ValorParametro1 holds the name of the new column.
                    // VerificarSeAcaoAfetaAlgumBind reads the same field when deciding whether
                    // deleting this action is blocked.
                    case AcaoColuna.DuplicarColuna:// Joga uma constante que não existia no arquivo
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Nome_da_nova_coluna"));
                        break;
                    // DividirColuna is the only type that uses all three text boxes: two new
                    // column names and the separator character. Parameters 1 and 2 are also the
                    // names checked against binds on deletion.
                    case AcaoColuna.DividirColuna:
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro2.Visibility = Visibility.Visible;
                        tbValorParametro3.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;
                        tbValorParametro2.Text = aco.ValorParametro2;
                        tbValorParametro3.Text = aco.ValorParametro3;
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Nome_da_nova_coluna_1"));
                        HintAssist.SetHint(tbValorParametro2, Lang.Label("Nome_da_nova_coluna_2"));
                        HintAssist.SetHint(tbValorParametro3, Lang.Label("Caracter_separador"));
                        break;
                    // Here the column combo holds the first source column. The operation combo,
                    // filled from ConfiguracaoDaImportacao.ColunasArquivo, holds the second, so
                    // Operacao stores a column name rather than an option.
                    case AcaoColuna.UnirColunas:// junta duas colunas do arquivo em uma coluna
                        HintAssist.SetHint(cbColunasAcaoColunas, Lang.Label("Nome_da_coluna_1"));
                        AcaoEmColunas.PrepararComboBoxUnirColunas(cbOperacaoAcaoColunas, ConfiguracaoDaImportacao.ColunasArquivo);
                        cbOperacaoAcaoColunas.Visibility = Visibility.Visible;
                        HintAssist.SetHint(cbOperacaoAcaoColunas, Lang.Label("Nome_da_coluna_2"));
                        if (!String.IsNullOrEmpty(aco.Operacao))
                            cbOperacaoAcaoColunas.SelectedItem = aco.Operacao;
                        tbValorParametro1.Visibility = Visibility.Visible;
                        tbValorParametro1.Text = aco.ValorParametro1;// guarda o nome da nova coluna
                        HintAssist.SetHint(tbValorParametro1, Lang.Label("Nome_da_nova_coluna"));
                        tbValorParametro2.Visibility = Visibility.Visible;
                        tbValorParametro2.Text = aco.ValorParametro2;
                        HintAssist.SetHint(tbValorParametro2, Lang.Label("Texto_separador_das_colunas"));
                        break;
                    case AcaoColuna.ConverterParaGrauDecimal:
                        AcaoEmColunas.PrepararComboBoxConverterParaGrauDecimal(cbOperacaoAcaoColunas);
                        cbOperacaoAcaoColunas.Visibility = Visibility.Visible;
                        HintAssist.SetHint(cbOperacaoAcaoColunas, Lang.Label("Formato_do_grau_de_origem"));
                        if (!String.IsNullOrEmpty(aco.Operacao))
                            cbOperacaoAcaoColunas.SelectedItem = aco.Operacao;
                        break;
                }

                // The apply button follows the action's state: an executed action offers Editar
                // with a blue pencil, and one not yet executed offers Aplicar with a green check.
                // The button content must be a StackPanel holding a TextBlock and a PackIcon;
                // otherwise First() throws and the catch shows the error.
                if (aco.Executada)
                {
                    StackPanel content = btnAplicarAcao.Content as StackPanel;
                    content.Children.OfType<TextBlock>().First().Text = Lang.Label("Editar");
                    PackIcon icon = content.Children.OfType<PackIcon>().First();
                    icon.Kind = MaterialDesignThemes.Wpf.PackIconKind.PencilOutline;
                    icon.Foreground = Brushes.Blue;
                }
                else
                {
                    StackPanel content = btnAplicarAcao.Content as StackPanel;
                    content.Children.OfType<TextBlock>().First().Text = Lang.Label("Aplicar");
                    PackIcon icon = content.Children.OfType<PackIcon>().First();
                    icon.Kind = MaterialDesignThemes.Wpf.PackIconKind.Check;
                    icon.Foreground = Brushes.Green;
                }

                // Marks the routed event handled so it does not bubble on to parent controls.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Adds a copy of the action chosen in lvAcoes to the used actions through
        /// DuplicarAcaoEmAcoesUtilizadas, but only when an action is selected and
        /// ValidarInclusaoDeAcao allows it.
        /// </summary>
        private void btnIncluirAcao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The used-actions list is made visible even if the add is then refused; it is
                // collapsed again only when deletion empties it.
                if (lvAcoesUtilizadas.Visibility == Visibility.Collapsed)
                    lvAcoesUtilizadas.Visibility = Visibility.Visible;
                if (lvAcoes.SelectedValue == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_acao"));
                    return;
                }
                if (ValidarInclusaoDeAcao())
                {
                    ListViewItem lvi = lvAcoes.SelectedItem as ListViewItem;
                    DuplicarAcaoEmAcoesUtilizadas(lvi);
                    // Focus moves to the column combo, the first editor field for the new action,
                    // and the configuration is flagged as having unsaved changes.
                    cbColunasAcaoColunas.Focus();
                    AlteracaoNaoSalva = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Deletes the selected action. An action that was not executed is simply removed. An
        /// executed one that creates columns first goes through bind and dependency checks. After
        /// an executed action is removed, the remaining actions are reapplied.
        /// </summary>
        private void btnExcluirAcao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty list has nothing to delete and returns without a message; a list with
                // no selection asks the user to pick one.
                if (lvAcoesUtilizadas.Items.Count == 0)
                    return;
                if (lvAcoesUtilizadas.SelectedValue == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_acao"), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }
                // The index is kept so that, after deletion and reapplication, the selection can
                // return to the same position.
                int indexSelecionado = lvAcoesUtilizadas.SelectedIndex;
                AcaoDaColuna acao = (AcaoDaColuna)(lvAcoesUtilizadas.SelectedItem as ListViewItem).Tag;

                // RESTRIÇÃO - DELETE DE UMA COLUNA graças as restrições abaixo:
                if (acao.Executada)
                {
                    // Only executed DuplicarColuna, DividirColuna and UnirColunas actions are
                    // checked here; every other deletion skips straight to removal.
                    if (acao.TipoAcao == AcaoColuna.DuplicarColuna || acao.TipoAcao == AcaoColuna.DividirColuna || acao.TipoAcao == AcaoColuna.UnirColunas)
                    {
                        // Deletion is refused outright while any bind attribute uses a column
                        // named by this action; the user must remove that use first.
                        if (VerificarSeAcaoAfetaAlgumBind(acao))
                        {
                            CbMessageBox.Show(Lang.Message("Esta_acao_nao_pode_ser_executada_porque_esta_coluna_esta_sendo_utilizada_na_importacao_Remova_o_uso_desta_coluna_antes_de_aplicar_a_acao"), Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                            return;
                        }
                        // verifica se alguma ação utiliza a coluna que existe na acao a ser deletada e a ação utiliza esta coluna em operações de renomear, unir, substituir, apagar
                        List<int> idxs = VerificarDependenciasAcoesAoExcluir(acao, indexSelecionado);
                        // Later actions that use a column from this one are deleted with it after
                        // confirmation. Choosing No cancels the whole deletion, including the
                        // selected action.
                        if (idxs.Count > 0)
                        {
                            if (CbMessageBox.Show(Lang.Message("Foram_encontradas_acoes_que_dependem_desta_acao_e_elas_tambem_serao_excluidas_Deseja_continuar"), Lang.Label("Importar_Dados"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Aviso) == MessageBoxResult.No)
                                return;
                            else
                                foreach (int i in idxs.OrderByDescending(ind => ind))
                                {
                                    // Indices are removed from highest to lowest so that each
                                    // removal does not shift the ones still to come. With idxs {2,
                                    // 5}, removing 2 first would move the item at 5 to 4, and
                                    // RemoveAt(5) would then hit the wrong entry.
                                    lvAcoesUtilizadas.Items.RemoveAt(i);
                                }
                        }
                    }
                }


                // Set before RemoveAt because removing the selected item raises SelectionChanged.
                // The flag makes that event skip the not-executed check, which would otherwise
                // refuse to leave the action being deleted.
                excluindoAcaoAnterior = true;
                lvAcoesUtilizadas.Items.RemoveAt(lvAcoesUtilizadas.SelectedIndex);
                // The shortened list is handed to AtualizarAcoesDasColunasNaFonteDeDados before
                // anything is reapplied.
                AtualizarAcoesDasColunasNaFonteDeDados();
                if (acao.Executada)
                {
                    // Only an executed action changed the data, so only then are all remaining
                    // actions reapplied. The selection then stays at the same position, or moves
                    // to the new last item: deleting index 3 of 4 leaves 3 items, 3 - 1 = 2 is
                    // below 3, so index 2 is selected.
                    ReaplicarTodasAsAcoes(true);// somente se esta opcao estiver indicada que a acao foi executada
                    if (lvAcoesUtilizadas.Items.Count - 1 >= indexSelecionado)
                        lvAcoesUtilizadas.SelectedIndex = indexSelecionado;
                    else
                        lvAcoesUtilizadas.SelectedIndex = lvAcoesUtilizadas.Items.Count - 1;
                }
                else
                    lvAcoesUtilizadas.SelectedIndex = lvAcoesUtilizadas.Items.Count - 1;
                // With no actions left, GetHashtableDataTablesOriginais(true) is called. The
                // operation combo is emptied, and every editor control and the list itself are
                // collapsed.
                if (lvAcoesUtilizadas.Items.Count == 0)
                {
                    GetHashtableDataTablesOriginais(true);
                    cbColunasAcaoColunas.Visibility = Visibility.Collapsed;
                    cbOperacaoAcaoColunas.Items.Clear();
                    cbOperacaoAcaoColunas.Visibility = Visibility.Collapsed;
                    tbValorParametro1.Visibility = Visibility.Collapsed;
                    tbValorParametro2.Visibility = Visibility.Collapsed;
                    tbValorParametro3.Visibility = Visibility.Collapsed;
                    btnAbrirArquivoAcaoSubstituir.Visibility = Visibility.Collapsed;
                    lvAcoesUtilizadas.Visibility = Visibility.Collapsed;
                }
                AlteracaoNaoSalva = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Moves the selected action one place up.
        /// VerificarSeTodasAcoesDeColunaForamExecutadas(true) must report every column action
        /// executed, and ValidarTrocarAcaoParaCima must accept the swap with the action above.
        /// </summary>
        private void btnParaCima_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!VerificarSeTodasAcoesDeColunaForamExecutadas(true))
                    return;

                int idxSelecionado = lvAcoesUtilizadas.SelectedIndex;
                // Index 0 is already at the top and -1 means no selection; both leave the list as
                // it is.
                if (idxSelecionado <= 0)
                    return;
                ListViewItem acaoSelecionada = (lvAcoesUtilizadas.Items[idxSelecionado] as ListViewItem);
                AcaoDaColuna acaoParaModificar = (AcaoDaColuna)acaoSelecionada.Tag;
                AcaoDaColuna outraAcao = (AcaoDaColuna)(lvAcoesUtilizadas.Items[idxSelecionado - 1] as ListViewItem).Tag;
                if (ValidarTrocarAcaoParaCima(acaoParaModificar, outraAcao))
                {
                    // The swap removes and reinserts the same ListViewItem: with idxSelecionado 3,
                    // the item is taken out and put back at 2, pushing the former item 2 down to
                    // 3. Every action was checked as executed, so the selection changes this
                    // raises pass the not-executed check. Reapplying is required because the order
                    // changed.
                    lvAcoesUtilizadas.Items.RemoveAt(idxSelecionado);
                    lvAcoesUtilizadas.Items.Insert(idxSelecionado - 1, acaoSelecionada);
                    lvAcoesUtilizadas.SelectedItem = acaoSelecionada;
                    ReaplicarTodasAsAcoes(true);
                    AlteracaoNaoSalva = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Moves the selected action one place down, with the same precondition as moving up, but
        /// ValidarTrocarAcaoParaBaixo judges the swap against the action below.
        /// </summary>
        private void btnParaBaixo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!VerificarSeTodasAcoesDeColunaForamExecutadas(true))
                    return;

                int idxSelecionado = lvAcoesUtilizadas.SelectedIndex;
                // The last item cannot move down, and -1 means no selection.
                if (idxSelecionado >= lvAcoesUtilizadas.Items.Count - 1 || idxSelecionado < 0)
                    return;
                ListViewItem acaoSelecionada = (lvAcoesUtilizadas.Items[idxSelecionado] as ListViewItem);
                AcaoDaColuna acaoParaModificar = (AcaoDaColuna)acaoSelecionada.Tag;
                AcaoDaColuna outraAcao = (AcaoDaColuna)(lvAcoesUtilizadas.Items[idxSelecionado + 1] as ListViewItem).Tag;

                if (ValidarTrocarAcaoParaBaixo(acaoParaModificar, outraAcao))
                {
                    // After RemoveAt the list is one shorter, so inserting at idxSelecionado + 1
                    // places the item just after its old neighbour. In a list of 5 with index 1,
                    // the item leaves, the old item 2 shifts to 1, and the item goes back in at 2.
                    lvAcoesUtilizadas.Items.RemoveAt(idxSelecionado);
                    lvAcoesUtilizadas.Items.Insert(idxSelecionado + 1, acaoSelecionada);
                    lvAcoesUtilizadas.SelectedItem = acaoSelecionada;
                    ReaplicarTodasAsAcoes(true);
                    AlteracaoNaoSalva = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Lets the user pick a single .txt file and puts its full path in tbValorParametro1, the
        /// box that holds the replacement file for SubstituirTextoArquivo.
        /// </summary>
        private void btnSelecionarArquivo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ShowDialog returns a nullable bool, so the test below treats both false and null
                // as a cancel and leaves the text box unchanged.
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Title = Lang.Label("Selecione_o_Arquivo"),
                    Filter = "Text files|*.txt",
                    Multiselect = false
                };
                // Display OpenFileDialog by calling ShowDialog method 
                var run = openFileDialog.ShowDialog();

                // Get the selected file name and display in a TextBox 
                if (run != true)
                    return;
                tbValorParametro1.Text = openFileDialog.FileName;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Retorna verdadeiro caso a acão esteja afetando alguma coluna que já esteja associado em um bind
        /// </summary>
        /// <param name="acaoDaColuna">Ação que será utilizada na verificação</param>
        /// <returns>retorna verdadeiro caso a ação afete alguma coluna que já esteja sendo referenciada por um objeto</returns>
        private bool VerificarSeAcaoAfetaAlgumBind(AcaoDaColuna acaoDaColuna)
        {
            // Works out which column names the action brings into play, then returns true if any
            // attribute of any bind in ConfiguracaoDaImportacao.Binds uses either one.
            try
            {
                string nomeColuna1 = string.Empty;
                string nomeColuna2 = string.Empty;

                // DuplicarColuna and UnirColunas keep their new column name in ValorParametro1,
                // and ExcluirColuna acts on NomeColuna itself. DividirColuna creates two columns,
                // named in ValorParametro1 and ValorParametro2. Other types leave both names as
                // string.Empty.
                if (acaoDaColuna.TipoAcao == AcaoColuna.DuplicarColuna || acaoDaColuna.TipoAcao == AcaoColuna.UnirColunas)
                    nomeColuna1 = acaoDaColuna.ValorParametro1;

                if (acaoDaColuna.TipoAcao == AcaoColuna.ExcluirColuna)
                    nomeColuna1 = acaoDaColuna.NomeColuna;


                if (acaoDaColuna.TipoAcao == AcaoColuna.DividirColuna)
                {
                    nomeColuna1 = acaoDaColuna.ValorParametro1;
                    nomeColuna2 = acaoDaColuna.ValorParametro2;
                }

                foreach (BindObjetoImporter o in ConfiguracaoDaImportacao.Binds)
                {
                    // Returns at the first bind with a match; FirstOrDefault followed by a null
                    // test works as an existence check.
                    if (o.BindAtributos.FirstOrDefault(bin => bin.NomeColunaFonteDeDados == nomeColuna1 || bin.NomeColunaFonteDeDados == nomeColuna2) != null)
                        return true;
                }
            }
            catch (Exception ex)
            {
                // The error is shown and false is returned, so btnExcluirAcao_Click goes on with
                // the deletion.
                CbMessageBox.Show(ex.Message, Lang.Label("Importar_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            return false;
        }
    }
}
