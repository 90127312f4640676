/*
 * Handles the file explorer window's actions for per-file annotations, links between evidence
 * files, tag markers, search dictionaries and sending work to the other analysis views. Most
 * handlers read the current file from the dtDados grid's SelectedItem. They then act on it or on a
 * window-level collection such as DisponivelParaLigacoes, Dicionarios or ArquivosDoAmbiente, and
 * catch any exception by showing its message in a localized error box instead of rethrowing.
 * Annotation editing runs in a cycle: the text box is unlocked, any text change reveals the save
 * button, and saving writes or updates the file's Anotacoes object and locks the box again.
 * Accepted marker and dictionary edits append an asterisk to the workspace node's header. The
 * dictionary, link and annotation-viewer dialogs are modal, and their results are applied only
 * when DialogResult is true.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.WindowsAPICodePack.Shell;
using Syncfusion.Windows.Tools;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para ExploradorDeArquivos.xam
    /// </summary>
    public partial class ExploradorDeArquivos : Syncfusion.Windows.Shared.ChromelessWindow
    {
        #region CRUD Anotações
        /// <summary>
        /// Switches to the annotations tab and unlocks the editor for typing; the save button only
        /// appears later, through txtAnotacoes_TextChanged, once the text actually changes.
        /// </summary>
        private void AdicionarAnotacoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                tbAnotacoes.IsSelected = true;
                txtAnotacoes.IsReadOnly = false;

                // Marking the routed event handled stops it from bubbling to parent elements that
                // might also react to the click.
                e.Handled = true;
                // Focus is requested after the tab switch, so the caret goes into the editor of
                // the tab that is now shown.
                txtAnotacoes.Focus();
            }
            catch (Exception ex)
            {
                // Same pattern as every handler here: the exception message is shown with the
                // localized window title and the error is not rethrown.
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Asks for confirmation before discarding the selected file's annotations; any answer
        /// other than Yes leaves the file and the editor unchanged.
        /// </summary>
        private void RemoverAnotacoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArquivoEvidencia ArquivoSelecionado = (ArquivoEvidencia)dtDados.SelectedItem;

                // The ConfirmacaoCancelar buttons can return other results, and all of them fall
                // through to doing nothing.
                if (CbMessageBox.Show(Lang.Message("Gostaria_de_remover_as_anotacoes_deste_arquivo"), Lang.Label("Anotacoes"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    // Removal empties the editor, locks it again and hides the save button.
                    // The file's Anotacoes object is cleared so it no longer counts as annotated.
                    ArquivoSelecionado.Anotacoes = null;
                    // Clearing non-empty text raises TextChanged, which makes the save button
                    // visible, so the button has to be hidden after this assignment and not before
                    // it.
                    txtAnotacoes.Text = "";
                    txtAnotacoes.IsReadOnly = true;
                    btnSalvarAnotacoes.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the viewer of annotated files only if at least one file has annotations, and warns
        /// otherwise. If the viewer is accepted, the detail tabs are enabled and the grid jumps to
        /// the file the user picked, with its annotations tab open.
        /// </summary>
        private void MostrarAnotacoes()
        {
            // Any on an empty ArquivosDoAmbiente returns false, so an empty workspace also gets
            // the warning.
            if (!this.ArquivosDoAmbiente.Any(x => x.Anotacoes != null))
            {
                CbMessageBox.Show(Lang.Message("Nao_ha_nenhum_arquivo_com_anotacoes", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
            }
            else
            {
                VisualizarNotas VisualizarAnotacoes = new VisualizarNotas(this);
                // Setting Owner keeps the dialog above this window while it is open.
                VisualizarAnotacoes.Owner = this;

                // ShowDialog blocks until the viewer closes, so DialogResult and
                // ArquivoSelecionado are read only after the user has finished.
                VisualizarAnotacoes.ShowDialog();

                if (VisualizarAnotacoes.DialogResult == true)
                {
                    // All nine detail tabs are enabled here so the chosen file can be inspected in
                    // any of them, including the annotations tab selected at the end.
                    tbVisualizar.IsEnabled = true;
                    tbMetadados.IsEnabled = true;
                    tbDuplicados.IsEnabled = true;
                    tbRegex.IsEnabled = true;
                    tbAnotacoes.IsEnabled = true;
                    tbLigacoes.IsEnabled = true;
                    tbOCR.IsEnabled = true;
                    tbFaces.IsEnabled = true;
                    tbObjetos.IsEnabled = true;

                    // Clearing the selection first makes the next assignment a real change even
                    // when the same file was already selected, so selection-change handling runs
                    // again.
                    dtDados.SelectedItem = null;
                    // The file is matched by Caminho rather than by reference; if no workspace
                    // file has that path, FirstOrDefault yields null and the grid is left with no
                    // selection.
                    dtDados.SelectedItem = ArquivosDoAmbiente.FirstOrDefault(x => x.Caminho == VisualizarAnotacoes.ArquivoSelecionado.Caminho);
                    tbAnotacoes.IsSelected = true;
                }

            }
        }

        /// <summary>
        /// The toolbar command and the keyboard shortcut below both lead to MostrarAnotacoes with
        /// identical error handling.
        /// </summary>
        private void btnAnotacoes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MostrarAnotacoes();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void AtalhoAnotacoes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                MostrarAnotacoes();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion CRUD Anotações

        #region CRUD de Ligação

        /// <summary>
        /// Adds the selected file to DisponivelParaLigacoes, the pool of files that the link dialog
        /// offers as targets.
        /// </summary>
        private void DisponibilizarItemParaLigacoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArquivoEvidencia ArquivoSelecionado = (ArquivoEvidencia)dtDados.SelectedItem;


                // The membership test stops the same file from being added to the pool twice; a
                // repeated click simply returns.
                if (DisponivelParaLigacoes.Contains(ArquivoSelecionado))
                {
                    return;
                }
                DisponivelParaLigacoes.Add(ArquivoSelecionado);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void IndisponibilizarItemParaLigacoes_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Opens the link dialog with the pool and the selected file. On acceptance the file's
        /// ArquivosLigados is replaced by the dialog's list, not merged with the old one.
        /// </summary>
        private void AdicionarLigacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArquivoEvidencia ArquivoSelecionado = (ArquivoEvidencia)dtDados.SelectedItem;
                ArquivosDisponiveisLigacao Ligacoes = new ArquivosDisponiveisLigacao(DisponivelParaLigacoes, ArquivoSelecionado);
                Ligacoes.ShowDialog();

                if (Ligacoes.DialogResult == true)
                {
                    // From here the file and the dialog refer to the same list object.
                    ArquivoSelecionado.ArquivosLigados = Ligacoes.ArquivosLigados;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// After a Yes answer, empties the selected file's links in place.
        /// </summary>
        private void RemoverTodasLigacoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArquivoEvidencia ArquivoSelecionado = (ArquivoEvidencia)dtDados.SelectedItem;

                ArquivosDisponiveisLigacao Ligacoes = new ArquivosDisponiveisLigacao(DisponivelParaLigacoes, ArquivoSelecionado);

                var resposta = CbMessageBox.Show(Lang.Message("Gostaira_de_remover_todas_as_ligacoes_deste_arquivo"), Lang.Label("Ligacoes"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);

                if (resposta == MessageBoxResult.Yes)
                {
                    // Clear empties the existing list object instead of assigning a new one, so
                    // every holder of that same list sees it empty.
                    ArquivoSelecionado.ArquivosLigados.Clear();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The three marker handlers only delegate to AdicionarMarcador, EditarMarcador and
        /// ExcluirMarcador, wrapped in the standard error box.
        /// </summary>
        private void NovoMarcador_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarMarcador();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void EditarMarcador_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EditarMarcador();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ExcluirMarcador_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ExcluirMarcador();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Releasing Insert in the markers tree adds a marker, the same as the NovoMarcador button.
        /// </summary>
        private void TviMarcadores_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Insert) { AdicionarMarcador(); }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// One handler serves both checking and unchecking a marker's checkbox, and IsChecked picks
        /// the branch. Afterwards the window is flagged as edited and the workspace header is
        /// redrawn with an asterisk.
        /// </summary>
        private void CbMarcador_Checked(object sender, RoutedEventArgs e)
        {

            try
            {
                CheckBox CheckBoxDoMarcador = (CheckBox)sender;
                // The tag is found by matching the checkbox's Name to a MarcadorTag's Guid, so
                // each marker checkbox must be named with its tag's Guid.
                MarcadorTag TagSelecionada = Marcadores.FirstOrDefault(x => x.Guid == CheckBoxDoMarcador.Name);

                // IsChecked is a nullable bool; only true adds the marker, while false or an
                // indeterminate null goes to the removal branch.
                if (CheckBoxDoMarcador.IsChecked == true)
                {
                    ((ArquivoEvidencia)ObjetoSelecionado).AdicionarMarcador(TagSelecionada);
                    //Atualiza a Grid corretamente salvando onde está o cursor.
                    int index = dtDados.SelectedIndex;

                    // Setting ItemsSource to null and back forces the grid to rebuild its rows, so
                    // a marker change on the object is displayed even without change notification.
                    var source = dtDados.ItemsSource;
                    dtDados.ItemsSource = null;
                    dtDados.ItemsSource = source;

                    dtDados.SelectedIndex = index;
                }
                else
                {
                    ((ArquivoEvidencia)ObjetoSelecionado).RemoverMarcador(TagSelecionada);

                    // Atualiza a Grid corretamente salvando onde está o cursor.
                    var sourceTemporaria = dtDados.ItemsSource;

                    // The index must be read before ItemsSource is cleared, because clearing the
                    // source resets the selection to -1.
                    int index = dtDados.SelectedIndex;
                    dtDados.ItemsSource = null;
                    dtDados.ItemsSource = sourceTemporaria;
                    dtDados.SelectedIndex = index;
                }
                // FoiEditado records that the workspace has changed since it was loaded or saved.
                FoiEditado = true;

                // A named workspace keeps its name with an asterisk, for example "Caso1" becomes
                // "Caso1*"; a null name falls back to the localized "Novo_Ambiente" label.
                if (Ambiente.NomeDoAmbiente != null)
                {
                    tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*", "ExploradorArquivos_Cor");
                }
                else
                {
                    tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*", "ExploradorArquivos_Cor");
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region CRUD dos Dicionarios

        /// <summary>
        /// Shared add and edit dialog: pass null to create a dictionary or an existing one to edit
        /// it. On acceptance it refreshes whichever list the search control is showing, marks the
        /// workspace header and returns the dialog's dictionary; a cancel returns null.
        /// </summary>
        public Dicionario_EA AdicionarEditarDicionario(Dicionario_EA dicionario = null)
        {
            AdicionarEditarDicionario AdicionarDicionario = new AdicionarEditarDicionario(dicionario);
            bool? result = AdicionarDicionario.ShowDialog();
            if (result == true)
            {
                // Only the list whose radio button is checked is reloaded, either regex or
                // dictionaries; if neither is checked, nothing is reloaded.
                if (ucBuscaEA.rdbRegex.IsChecked == true)
                {
                    ucBuscaEA.GetRegex();

                }
                else if (ucBuscaEA.rdbDicionario.IsChecked == true)
                {
                    ucBuscaEA.GetDicionarios();
                }

                if (Ambiente.NomeDoAmbiente != null)
                {
                    tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*", "ExploradorArquivos_Cor");
                }
                else
                {
                    tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*", "ExploradorArquivos_Cor");
                }



                return AdicionarDicionario.Dicionario;
            }
            // Callers treat null as cancelled and skip their own update.
            return null;
        }
        /// <summary>
        /// Adds the new dictionary to Dicionarios and rebuilds the tree from that collection; a
        /// cancelled dialog leaves both untouched.
        /// </summary>
        public void AdicionarDicionario()
        {
            Dicionario_EA novoDicionario = AdicionarEditarDicionario();
            if (novoDicionario != null)
            {
                Dicionarios.Add(novoDicionario);

                this.MontarViewDosDicionarios(Dicionarios);
            }
        }

        /// <summary>
        /// The dictionary comes from the selected tree node's Tag, so each dictionary node must
        /// carry its Dicionario_EA there.
        /// </summary>
        private void EditarDicionario()
        {
            TreeViewItem item = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;
            TreeViewItem itemPai = (TreeViewItem)item.Parent;

            Dicionario_EA dicionario = (Dicionario_EA)item.Tag;
            // The returned value is ignored, so the tree is rebuilt below whether the dialog was
            // accepted or cancelled.
            AdicionarEditarDicionario(dicionario);

            this.MontarViewDosDicionarios(Dicionarios);
        }

        /// <summary>
        /// Removes the dictionary on the selected node after a Yes answer and rebuilds the tree.
        /// </summary>
        private void ExcluirDicionario()
        {
            TreeViewItem item = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;
            TreeViewItem itemPai = (TreeViewItem)item.Parent;

            Dicionario_EA dicionario = (Dicionario_EA)item.Tag;

            if (CbMessageBox.Show(Lang.Message("Gostaria_de_remover_este_dicionario?"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
            {
                // Remove drops the object taken from the node's Tag; if the collection no longer
                // holds it, nothing is removed and the rebuild still runs.
                Dicionarios.Remove(dicionario);

                this.MontarViewDosDicionarios(Dicionarios);
            }


        }

        private void EditarDicionario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EditarDicionario();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ExcluirDicionario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ExcluirDicionario();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Releasing Insert in the dictionaries tree adds a dictionary, the same as the add button.
        /// </summary>
        private void TviDicionarios_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Insert)
                {
                    AdicionarDicionario();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tviDicionario_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Selects the node under the mouse when the right button is released, so EditarDicionario
        /// and ExcluirDicionario, which read the tree's SelectedItem, act on the right-clicked node
        /// and not on the one that was selected before.
        /// </summary>
        private void tviDicionario_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem itemSelecionado = (TreeViewItem)sender;

                itemSelecionado.IsSelected = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"),
                   MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Add-button path to AdicionarDicionario, with the standard error box.
        /// </summary>
        private void btnAdicionarDicionario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarDicionario();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

            }

        }

        #endregion

        #region Código Referente ao Analista de Vínculos
        /// <summary>
        /// Each shortcut in this group has a matching toolbar command below, and both call the same
        /// EnviarPara method for link analysis, map, charts, temporal patterns, sets or facial
        /// recognition.
        /// </summary>
        private void AtalhoAnaliseDeVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarParaAnaliseDeVinculos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void AtalhoMapa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarParaMapa();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void AtalhoGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarParaGraficos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void AtalhoPadroesTemporais_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarParaPadroesTemporais();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void AtalhoConjuntos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarParaConjuntos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void AtalhoEnviarParaReconhecimentoFacial_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarParaReconhecimentoFacial();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Toolbar counterparts of the shortcuts above, with identical calls and error handling.
        /// </summary>
        private void btnAnaliseDeVinculo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarParaAnaliseDeVinculos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void btnMapa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarParaMapa();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void btnGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {

                EnviarParaGraficos();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }
        private void btnPadroesTemporais_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {

                EnviarParaPadroesTemporais();

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }
        private void btnConjuntos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {

                EnviarParaConjuntos();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        private void btnEnviarParaReconhecimentoFacial_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarParaReconhecimentoFacial();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        #endregion Análise de Vínculos

        #region Funções Grid

        private void TviArquivos_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion

        #region Funções dos Complementos
        #region OCR
        private void btnProcessarOCR_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }
        #endregion

        #region Reconhecimento de Faces
        private void btnProcessarFaces_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }
        #endregion

        #region Pesquisa
        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region Metadados
        private void btnProcessarMetadados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }
        #endregion

        #endregion

        #region Pesquisa de Arquivos

        private void tbPesquisaArquivos_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void lbArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void BtnPesquisar_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region Menu de Reconhecimento Facial

        private void MenuContextoSelecionar_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region Evento do Gerador de Hash

        private void btnGerarHashes_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }


        #endregion Hashsets

        #region Metodos de EA Prontos para Revisão

        private void imgArquivo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion

        #region Duplicados

        private void lbDuplicata_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void lbDuplicata_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion

        #region EVENTOS DO REFATORAMENTO DO CODIGO DOS METODOS DA UCVISUALIZAR DO EA


        private void CodeViewer_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion Evento da UCVisualizar

        #region Eventos da Janela

        private void tviDicionario_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void tviRegex_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void ChromelessWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }


        #endregion

        #region Eventos da Grid
        /// <summary>
        /// Double-clicking an entry in the linked-files list selects that file in the main grid,
        /// which moves the detail view to it.
        /// </summary>
        private void lbArquivosLigados_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {

                dtDados.SelectedItem = lbArquivosLigados.SelectedItem;
            }
            catch (Exception ex)
            {

                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        #endregion

        #region Ações MenuContext
        /// <summary>
        /// Opens the selected file with ArquivoHelper.AbrirArquivosExternamente, passing false as
        /// the second argument; with no selection it returns at once.
        /// </summary>
        private void gbVisualizar_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ArquivoEvidencia ArquivoSelecionado = (ArquivoEvidencia)dtDados.SelectedItem;

                if (ArquivoSelecionado == null)
                {
                    return;
                }

                ArquivoHelper.AbrirArquivosExternamente(ArquivoSelecionado.Caminho, false);
                
            }
            catch (Exception ex)
            {


                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Builds a new context menu on every right-click instead of reusing one, styled with the
        /// application-level "MDContextMenu" resource.
        /// </summary>
        private void gbVisualizar_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string styleDoContextMenu = "MDContextMenu";

                // The as cast yields null if the resource is missing or is not a Style, which
                // leaves the menu with its default look.
                ContextMenu ContextMenuDoArquivo = new ContextMenu
                {
                    Style = (System.Windows.Application.Current.Resources[styleDoContextMenu] as Style)
                };


                ArquivoEvidencia ArquivoSelecionado = (ArquivoEvidencia)dtDados.SelectedItem;
                // With no file selected, the method returns before the menu is opened, so nothing
                // appears.
                if (ArquivoSelecionado == null)
                {
                    return;
                }
                // Two entries are added, open the file and open its folder, each with a label, an
                // icon key and a click handler.
                ContextMenuHelper.CriarItem(Lang.Label("Abrir"), ContextMenuDoArquivo, "Arquivo_Texto", Abrir_Click);

                ContextMenuHelper.CriarItem(Lang.Label("Abrir_local_do_arquivo"), ContextMenuDoArquivo, "Abrir", AbrirPasta_Click);

                // The menu is opened directly through IsOpen rather than being attached to an
                // element's ContextMenu property.
                ContextMenuDoArquivo.IsOpen = true;

            }


            catch (Exception ex)
            {

                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        private void Adicionar_Anotacoes_Click(object sender, RoutedEventArgs e)
        {

        }

        #region Eventos Relacionados a Guia de Anotações
        /// <summary>
        /// Only unlocks and focuses the editor; unlike AdicionarAnotacoes_Click it neither switches
        /// tabs nor marks the event handled.
        /// </summary>
        private void btnManipularAnotacoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                txtAnotacoes.IsReadOnly = false;
                txtAnotacoes.Focus();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The first save creates an Anotacoes with the text, the editor's name and the file. Later
        /// saves update that object's text, editor and change time, so it is never replaced.
        /// </summary>
        private void btnSalvarAnotacoes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArquivoEvidencia ArquivoSelecionado = (ArquivoEvidencia)dtDados.SelectedItem;
                // The editor is recorded by the logged-in user's full name, not by an identifier.
                string UsuarioQueEditou = App.UsuarioLogado.NomeCompleto;

                if (ArquivoSelecionado.Anotacoes == null)
                {
                    Anotacoes anotacoes = new Anotacoes(this.txtAnotacoes.Text, UsuarioQueEditou, ArquivoSelecionado);

                    ArquivoSelecionado.Anotacoes = anotacoes;
                }
                else
                {
                    ArquivoSelecionado.Anotacoes.Anotacao = this.txtAnotacoes.Text;
                    ArquivoSelecionado.Anotacoes.UltimaEdicaoPor = UsuarioQueEditou;
                    // DateTime.Now records local time.
                    ArquivoSelecionado.Anotacoes.DataDeAlteracao = DateTime.Now;
                }
                // Hiding the button and locking the box returns the editor to read-only until it
                // is unlocked again.
                btnSalvarAnotacoes.Visibility = Visibility.Hidden;
                txtAnotacoes.IsReadOnly = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Any text change, typed or set by code, reveals the save button.
        /// </summary>
        private void txtAnotacoes_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Only the Hidden state is switched to Visible, so a button that is already
                // visible, or one that is Collapsed, is left as it is.
                if (btnSalvarAnotacoes.Visibility == Visibility.Hidden)
                {
                    btnSalvarAnotacoes.Visibility = Visibility.Visible;
                }
    
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        private void rtbTextoIndexado_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        private void svTextoIndexado_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

    }

}
