/*
 * Handles the file explorer window's events: keyword and regex searches over a file's extracted
 * text, opening the selected evidence file or its folder, and forwarding mouse-wheel scrolling out
 * of the tree. It also fills whichever detail tab is selected for the grid's current file, asks
 * about unsaved changes on close, and runs the collection and evidence commands. The grid dtDados
 * drives most of this. Its SelectionChanged handler shows the file's preview, and the tab handler
 * reads the same SelectedItem to fill metadata, duplicates, regex text, notes, links, OCR, faces
 * or objects. Shared state includes the occurrence index lists, ArquivosDoAmbiente, Colecoes and
 * IndexacaoDosArquivos. Most handlers catch any exception and show its message in an error box
 * titled with the localized Explorador_Arquivos label.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using Alturos.Yolo.Model;
using GenericParsing;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using MessageBox = System.Windows.MessageBox;
using Task = System.Threading.Tasks.Task;
using System.Windows.Shapes;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;
using System.Windows.Markup;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ExploradorDeArquivos : ChromelessWindow
    {


        #region Pesquisa palavra chave
        /// <summary>
        /// Texto para a busca por palavra chave do texto extraido do arquivo.
        /// </summary>
        void txtPesquisa_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Runs on every key release. Blank or whitespace-only text disables the search and
                // both navigation buttons and blanks the counter, but indicesOcorrencias itself is
                // left as it is.
                if (tbPesquisaTextoIndexadoIndividual.Text.IsNullOrWhiteSpace())
                {
                    btnBuscar.IsEnabled = false;
                    btnResultadoAnterior.IsEnabled = false;
                    btnResultadoPosterior.IsEnabled = false;
                    tbOcorrencias.Text = "";
                }
                else
                {
                    // Only Enter runs the search, so typing does not re-highlight on each
                    // keystroke. Any non-blank text still enables the search button below.
                    if (e.Key == Key.Enter)
                    {
                        // Clearing first means the count read two lines down holds only what the
                        // highlighting call adds for the current term, not hits left from an
                        // earlier term.
                        indicesOcorrencias.Clear();
                        DestacarPalavraNoTextoIndexado(tbPesquisaTextoIndexadoIndividual.Text);
                        tbOcorrencias.Text = $"*/{indicesOcorrencias.Count}";
                        // Both navigation buttons are enabled only when at least one hit exists.
                        // With zero hits they stay disabled.
                        btnResultadoAnterior.IsEnabled = indicesOcorrencias.Count > 0;
                        btnResultadoPosterior.IsEnabled = indicesOcorrencias.Count > 0;
                    }
                    btnBuscar.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        /// <summary>
        /// Regex, texto para a busca por palavra chave do texto extraido do arquivo
        /// </summary>
        void txtPesquisaRegex_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // The regex box follows the same blank check. It also sets the combo's
                // SelectedIndex to -1, which leaves no match combination selected.
                if (tbPesquisaTextoIndexadoRegex.Text.IsNullOrWhiteSpace())
                {
                    btnBuscarRegex.IsEnabled = false;
                    btnResultadoAnteriorRegex.IsEnabled = false;
                    btnResultadoPosteriorRegex.IsEnabled = false;
                    cbCombinacoesRegex.SelectedIndex = -1;
                }
                else
                {
                    if (e.Key == Key.Enter)
                    {
                        // The regex occurrence list is emptied before
                        // DestacarPalavraNoTextoIndexadoRegex runs with the current pattern.
                        indicesOcorrenciasRegex.Clear();
                        DestacarPalavraNoTextoIndexadoRegex(tbPesquisaTextoIndexadoRegex.Text);
                        // Starting at -1 makes the first IndexOf call begin at position 0, because
                        // the search always starts at indice + 1.
                        var indice = -1;

                        do
                        {
                            // The TextRange is rebuilt on every pass and covers the whole content
                            // of rtbTextoIndexado, from ContentStart to ContentEnd.
                            var textRange = new TextRange(rtbTextoIndexado.Document.ContentStart, rtbTextoIndexado.Document.ContentEnd);
                            // The document text is lowercased, but PalavraChaveBusca is used as it
                            // is. Each search starts one past the previous hit, so overlapping
                            // hits are found. For "abab" and "ab" it finds 0, then 2 when
                            // searching from 1, then -1 when searching from 3, which ends the
                            // loop.
                            indice = textRange.Text.ToLower().IndexOf(PalavraChaveBusca, indice + 1);
                            // A position already in indicesOcorrencias is not added again, so
                            // repeated Enter presses do not duplicate entries. Each newly added
                            // position resets IndexDaKeyDaListaItensBusca to 0.
                            if (indice != -1 && !indicesOcorrencias.Contains(indice))
                            {
                                indicesOcorrencias.Add(indice);
                                IndexDaKeyDaListaItensBusca = 0;
                            }

                        } while (indice != -1);
                        // The regex counter takes N from indicesOcorrenciasRegex and is made
                        // visible once a search has run.
                        tbOcorrenciasRegex.Text = $"*/{indicesOcorrenciasRegex.Count}";
                        tbOcorrenciasRegex.Visibility = Visibility.Visible;


                        // Here the navigation buttons are enabled whenever Enter is pressed on
                        // non-blank text, whatever the count.
                        btnResultadoAnteriorRegex.IsEnabled = true;
                        btnResultadoPosteriorRegex.IsEnabled = true;
                    }

                    btnBuscarRegex.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        /// <summary>
        /// Opens the selected file's path with the external program. The false flag is the one
        /// AbrirPasta_Click sets to true when it opens a folder. With nothing selected, reading
        /// Caminho on null throws, and the catch shows that as an error box.
        /// </summary>
        void Abrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var arquivo = (ArquivoEvidencia)dtDados.SelectedItem;
                ArquivoHelper.AbrirArquivosExternamente(arquivo.Caminho, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        void AbrirPasta_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var arquivo = (ArquivoEvidencia)dtDados.SelectedItem;
                // This is a plain substring test. When Diretorio appears inside Caminho, the
                // stored directory is opened. Otherwise the folder is taken from the file path
                // through FileInfo.DirectoryName.
                if (arquivo.Caminho.Contains(arquivo.Diretorio))
                    ArquivoHelper.AbrirArquivosExternamente(arquivo.Diretorio, true);
                else
                {
                    var informacoesDoArquivo = new FileInfo(arquivo.Caminho);
                    ArquivoHelper.AbrirArquivosExternamente(informacoesDoArquivo.DirectoryName, true);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Lets the page scroll while the pointer is over the tree. The tunneling wheel event is
        /// marked handled so the tree does not scroll itself, and a fresh MouseWheel event is
        /// raised on the tree's parent.
        /// </summary>
        void tvAmbienteDeTrabalho_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // Skips the event if an earlier handler has already handled it.
                if (!e.Handled)
                {
                    e.Handled = true;
                    // A new args object is built because the original one is now marked handled,
                    // and reusing it would stop the parent's handlers. It keeps the original
                    // device, timestamp and delta.
                    var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    eventArg.RoutedEvent = MouseWheelEvent;
                    // If the tree's parent is not a UIElement, the as cast yields null and
                    // RaiseEvent throws, which the catch reports.
                    eventArg.Source = sender;
                    (((TreeView)sender).Parent as UIElement).RaiseEvent(eventArg);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        void dtDados_SelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.GridSelectionChangedEventArgs e)
        {
            try
            {
                // Selection can become empty, for example when the grid is cleared. In that case
                // nothing is shown.
                if (dtDados.SelectedItem == null)
                    return;

                var arquivoSelecionado = (ArquivoEvidencia)dtDados.SelectedItem;
                // The selected file is stored in TelaExterna before its preview is built.
                TelaExterna = arquivoSelecionado;
                VisualizacaoDoArquivo(arquivoSelecionado);
                // Highlighting of the current search item runs after VisualizacaoDoArquivo has
                // loaded the preview.
                DestacarItemDaBuscaNaSelecao();

                // Switches to the Visualizar tab unless the sidebar search is in regex mode with a
                // non-blank term, in which case the current tab stays. Selecting the tab raises
                // TabControlExt_SelectionChanged.
                if (ucBuscaEA.rdbRegex.IsChecked == false || ucBuscaEA.tbSideBarPalavraChaveDaPesquisa.Text.IsNullOrWhiteSpace())
                    tbVisualizar.IsSelected = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        void dtDados_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Builds the context menu from whatever item is selected when the right button is
                // released, which may be null.
                MontarMenuDeContexto(dtDados.SelectedItem);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        void dtDados_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same action as Abrir_Click, but an empty selection returns quietly instead of
                // raising an error box.
                var arquivo = (ArquivoEvidencia)dtDados.SelectedItem;
                if (arquivo == null)
                    return;

                ArquivoHelper.AbrirArquivosExternamente(arquivo.Caminho, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        void TabControlExt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // These first lines run before the try block. Every branch below reads the grid's
            // SelectedItem, not the tab that raised the event.
            var arquivoSelecionado = (ArquivoEvidencia)dtDados.SelectedItem;
            if (arquivoSelecionado == null)
                return;

            try
            {
                // SelectionChanged can fire while the window's content is still loading, before
                // named elements such as gbVisualizar exist.
                if (gbVisualizar == null)
                    return;

                if (dtDados.SelectedItem is null)
                    return;

                if (tbVisualizar.IsSelected)
                {
                    //Tratamos na troca de abas, pois somente
                    //apos o envento abrir e arquivo que se ocorre a troca de abas do TabControl
                }
                else if (tbMetadados.IsSelected)
                {
                    // Clears the metadata box, then writes one paragraph per key/value pair in the
                    // body text style. A null value makes ToString throw, which is caught below.
                    RichTextBoxHelper.LimparTexto(rtbMetadados);

                    foreach (var metaDado in arquivoSelecionado.MetaDados)
                        RichTextBoxHelper.InserirParagrafo(rtbMetadados, metaDado.Key, metaDado.Value.ToString(), (int)Estilo.Texto);
                }
                else if (tbDuplicados.IsSelected)
                {
                    var arquivosDuplicados = new List<string>();
                    // Compares the selected file's Hash against every file in the environment in
                    // parallel. The lock is needed because List<T> is not safe for concurrent Add,
                    // and the order of the collected paths depends on thread scheduling.
                    Parallel.ForEach(ArquivosDoAmbiente, (arquivo) =>
                    {
                        if (arquivoSelecionado.Hash == arquivo.Hash)
                            lock (arquivosDuplicados) arquivosDuplicados.Add(arquivo.Caminho);
                    });

                    // A count above one is required because the selected file matches its own hash
                    // when it is in ArquivosDoAmbiente. A single hit therefore means there are no
                    // other copies.
                    if (arquivosDuplicados.Count > 1)
                        lbDuplicata.ItemsSource = arquivosDuplicados;
                    else
                    {
                        arquivosDuplicados.Clear();
                        // The list is reused to show the localized no-duplicates message. A null
                        // message becomes an empty entry.
                        arquivosDuplicados.Add(Lang.Message("Este_arquivo_não_possui_duplicatas") ?? "");
                        lbDuplicata.ItemsSource = arquivosDuplicados;
                    }
                }
                else if (tbRegex.IsSelected)
                {
                    // No text is shown when the file is unreadable, is not in the Programa
                    // category and has no OCR. Any one of these gives a source of text.
                    if (!arquivoSelecionado.Legivel && arquivoSelecionado.Categoria != Categoria.Programa && arquivoSelecionado.OCR is null)
                    {
                        rtbTextoIndexadoRegex.Document.Blocks.Clear();
                        rtbTextoIndexadoRegex.AppendText(Lang.Message("Nenhum_texto_encontrado_neste_arquivo"));
                    }
                    else
                    {
                        // Indexed text is loaded only when the file's Evidencia guid still belongs
                        // to an evidence in some collection. The dictionary indexer throws if the
                        // path was never indexed, and the catch reports that. Otherwise the box
                        // keeps its earlier content but is still made visible.
                        if (Colecoes
                            .SelectMany(x => x.Evidencias)
                            .FirstOrDefault(x => x.EntidadeEvidencia.Guid == arquivoSelecionado.Evidencia) != null)
                        {
                            var textoIndexado = IndexacaoDosArquivos[arquivoSelecionado.Caminho];
                            RichTextBoxHelper.LimparTexto(rtbTextoIndexadoRegex);
                            RichTextBoxHelper.InserirParagrafo(rtbTextoIndexadoRegex, textoIndexado, (int)Estilo.Texto);
                        }
                        rtbTextoIndexadoRegex.Visibility = Visibility.Visible;
                    }
                }
                else if (tbAnotacoes.IsSelected)
                {
                    // Marking the event handled stops this SelectionChanged from bubbling further
                    // up the tree. A missing Anotacoes object shows an empty note.
                    e.Handled = true;
                    if (arquivoSelecionado.Anotacoes is null)
                        txtAnotacoes.Text = string.Empty;
                    else
                        txtAnotacoes.Text = arquivoSelecionado.Anotacoes.Anotacao;

                    // The save button is hidden on every switch to this tab.
                    btnSalvarAnotacoes.Visibility = Visibility.Collapsed;
                }
                else if (tbLigacoes.IsSelected)
                {
                    if (arquivoSelecionado.ArquivosLigados.Count > 0)
                    {
                        // Permanently removes from the file's own list any link whose Evidencia
                        // guid is in no collection. With links to evidences A and B, where B's
                        // collection has been removed, only A is left.
                        arquivoSelecionado.ArquivosLigados.RemoveAll(z => !Colecoes.SelectMany(n => n.Evidencias)
                            .Select(b => b.EntidadeEvidencia.Guid).Contains(z.Evidencia));

                        // The list may be empty after pruning, so the empty-state text is chosen
                        // again here.
                        if (arquivoSelecionado.ArquivosLigados.Count < 1)
                        {
                            lbArquivosLigados.Visibility = Visibility.Collapsed;
                            tbArquivoSemLigacoes.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            lbArquivosLigados.Visibility = Visibility.Visible;
                            tbArquivoSemLigacoes.Visibility = Visibility.Collapsed;
                        }

                        lbArquivosLigados.ItemsSource = arquivoSelecionado.ArquivosLigados;
                    }
                    else
                    {
                        lbArquivosLigados.Visibility = Visibility.Collapsed;
                        tbArquivoSemLigacoes.Visibility = Visibility.Visible;
                    }
                }
                else if (tbOCR.IsSelected)
                {
                    // This branch only toggles visibility between the image and text views and the
                    // no-OCR message. It fills no content.
                    if (arquivoSelecionado.OCR.IsNullOrWhiteSpace())
                    {
                        imgArquivo.Visibility = Visibility.Collapsed;
                        rtbDados.Visibility = Visibility.Collapsed;
                        tbSemOCR.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        imgArquivo.Visibility = Visibility.Visible;
                        rtbDados.Visibility = Visibility.Visible;
                        tbSemOCR.Visibility = Visibility.Collapsed;
                    }
                }
                else if (tbFaces.IsSelected)
                {
                    // Extensions are checked case-insensitively by substring, so ".JPG" matches.
                    // Any other file shows the faces-unavailable message.
                    if (!new[] { ".jpg", ".jpeg", ".bmp", ".png" }.Any(f => arquivoSelecionado.Extensao.ToLower().Contains(f)))
                    {
                        // ToList copies the face rectangles first, because removing from Children
                        // while enumerating it directly would throw.
                        foreach (var face in cnvFaces.Children.OfType<Rectangle>().ToList())
                            cnvFaces.Children.Remove(face);


                        imgFoto.Visibility = Visibility.Collapsed;
                        tbFacesIndisponiveis.Visibility = Visibility.Visible;
                        tbFacesNaoProcessadas.Visibility = Visibility.Collapsed;
                        tbArquivoAdulteradoInvalido.Visibility = Visibility.Collapsed;
                        tbFacesNaoDetectadas.Visibility = Visibility.Collapsed;
                        return;
                    }

                    // The checks run in order: not an image, no face data, any entry tampered, any
                    // entry with zero faces. Drawing happens only when all of them pass.
                    if (arquivoSelecionado.ArquivosFaceEA == null || arquivoSelecionado.ArquivosFaceEA.Count == 0)
                    {
                        foreach (var face in cnvFaces.Children.OfType<Rectangle>().ToList())
                            cnvFaces.Children.Remove(face);

                        imgFoto.Visibility = Visibility.Collapsed;
                        tbFacesIndisponiveis.Visibility = Visibility.Collapsed;
                        tbArquivoAdulteradoInvalido.Visibility = Visibility.Collapsed;


                        // NaoThumbBmp applied to Dimensoes chooses between the not-processed and
                        // not-detected messages.
                        if (arquivoSelecionado.NaoThumbBmp(arquivoSelecionado.Dimensoes))
                        {
                            tbFacesNaoProcessadas.Visibility = Visibility.Visible;
                            tbFacesNaoDetectadas.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            tbFacesNaoProcessadas.Visibility = Visibility.Collapsed;
                            tbFacesNaoDetectadas.Visibility = Visibility.Visible;
                        }
                        return;
                    }

                    else if (arquivoSelecionado.ArquivosFaceEA.Any(x => x.FoiAdulterado))
                    {
                        foreach (var face in cnvFaces.Children.OfType<Rectangle>().ToList())
                            cnvFaces.Children.Remove(face);


                        imgFoto.Visibility = Visibility.Collapsed;
                        tbFacesIndisponiveis.Visibility = Visibility.Collapsed;
                        tbFacesNaoProcessadas.Visibility = Visibility.Collapsed;
                        tbArquivoAdulteradoInvalido.Visibility = Visibility.Visible;
                        tbFacesNaoDetectadas.Visibility = Visibility.Collapsed;
                        return;
                    }

                    else if (arquivoSelecionado.ArquivosFaceEA.Any(x => x.Faces.Count == 0))
                    {
                        foreach (var face in cnvFaces.Children.OfType<Rectangle>().ToList())
                            cnvFaces.Children.Remove(face);

                        imgFoto.Visibility = Visibility.Collapsed;
                        tbFacesIndisponiveis.Visibility = Visibility.Collapsed;
                        tbFacesNaoProcessadas.Visibility = Visibility.Collapsed;
                        tbArquivoAdulteradoInvalido.Visibility = Visibility.Collapsed;
                        tbFacesNaoDetectadas.Visibility = Visibility.Visible;
                        return;
                    }

                    // Warning texts are cleared before the image and its face boxes are drawn.
                    ApagarTodasMensagensDeAviso();
                    DesenharImagemComFacesEncontradas(arquivoSelecionado);
                }
                else if (tbObjetos.IsSelected)
                {
                    // Mirrors the faces tab. The object column's width goes back to Auto, and the
                    // clusters panel and splitter are hidden.
                    if (!new[] { ".jpg", ".jpeg", ".bmp", ".png" }.Any(f => arquivoSelecionado.Extensao.ToLower().Contains(f)))
                    {
                        grdcObjetos.Width = GridLength.Auto;

                        gbClusters.Visibility = Visibility.Collapsed;
                        gsSpliterDeteccaoObjeto.Visibility = Visibility.Collapsed;
                        imgFotoOriginal.Visibility = Visibility.Collapsed;
                        tbObjetosIndisponiveis.Visibility = Visibility.Visible;
                        tbObjetosNaoProcessados.Visibility = Visibility.Collapsed;
                        tbObjetosNaoDetectados.Visibility = Visibility.Collapsed;
                        tbArquivoAdulteradoInvalidoobj.Visibility = Visibility.Collapsed;
                        return;
                    }
                    else if (arquivoSelecionado.IdentificaçãoDeObjetos == null)
                    {
                        grdcObjetos.Width = GridLength.Auto;

                        gbClusters.Visibility = Visibility.Collapsed;
                        gsSpliterDeteccaoObjeto.Visibility = Visibility.Collapsed;

                        imgFotoOriginal.Visibility = Visibility.Collapsed;
                        tbObjetosIndisponiveis.Visibility = Visibility.Collapsed;

                        if (arquivoSelecionado.NaoThumbBmp(arquivoSelecionado.Dimensoes))
                        {
                            tbObjetosNaoProcessados.Visibility = Visibility.Visible;
                            tbObjetosNaoDetectados.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            tbObjetosNaoProcessados.Visibility = Visibility.Collapsed;
                            tbObjetosNaoDetectados.Visibility = Visibility.Visible;
                        }

                        tbArquivoAdulteradoInvalidoobj.Visibility = Visibility.Collapsed;
                        return;

                    }
                    else if (arquivoSelecionado.IdentificaçãoDeObjetos
                        .Any(x => x.InvalidoEAdulterado))
                    {
                        imgFotoOriginal.Visibility = Visibility.Collapsed;

                        gbClusters.Visibility = Visibility.Collapsed;
                        tbObjetosIndisponiveis.Visibility = Visibility.Collapsed;
                        tbObjetosNaoProcessados.Visibility = Visibility.Collapsed;

                        gsSpliterDeteccaoObjeto.Visibility = Visibility.Collapsed;

                        tbObjetosNaoDetectados.Visibility = Visibility.Collapsed;
                        tbArquivoAdulteradoInvalidoobj.Visibility = Visibility.Visible;
                        return;
                    }
                    else if (arquivoSelecionado.IdentificaçãoDeObjetos.Count == 0)
                    {
                        imgFotoOriginal.Visibility = Visibility.Collapsed;

                        gbClusters.Visibility = Visibility.Collapsed;
                        gsSpliterDeteccaoObjeto.Visibility = Visibility.Collapsed;

                        tbObjetosIndisponiveis.Visibility = Visibility.Collapsed;
                        tbObjetosNaoProcessados.Visibility = Visibility.Collapsed;
                        tbObjetosNaoDetectados.Visibility = Visibility.Visible;
                        tbArquivoAdulteradoInvalidoobj.Visibility = Visibility.Collapsed;
                        return;
                    }
                    // Only a non-empty list with no invalid entry reaches the drawing call.
                    ApagarTodasMensagensDeAviso();
                    IdentificacaoDeObjetos(arquivoSelecionado);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        void DockPanel_KeyUp(object sender, KeyEventArgs e)
        {

        }

        void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Nothing is asked when there are no edits, and the window simply closes.
                if (FoiEditado)
                {
                    var result = CbMessageBox.Show(Lang.Message("Deseja_salvar_suas_alteracoes_ambiente"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                    if (result == MessageBoxResult.Yes)
                    {
                        // An empty Ambiente.Caminho means the workspace has never been saved, so
                        // Save As is used instead of Salvar(false).
                        if (!string.IsNullOrEmpty(Ambiente.Caminho))
                            Salvar(false);
                        else
                            SalvarComo();
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open with the workspace untouched. Any other
                        // answer besides Yes closes without saving.
                        e.Cancel = true;
                        return;
                    }

                    // The workspace is released only when the window really closes.
                    Ambiente = null;
                    ArquivosDoAmbiente.Clear();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        void btnAdicionarColecao_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // Command wrapper whose only task is to route errors from AdicionarColecao into
                // the error box.
                AdicionarColecao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        void btnEditarColecao_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // Command wrapper for editing the collection selected in the tree, with the same
                // error handling.
                EditarColecaoSelecionada();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        async void btnExcluirColecao_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // The selected tree node must be a TreeViewItem whose Tag is a Colecao. Anything
                // else only gets a prompt to select a collection.
                var colecaoItem = tvAmbienteDeTrabalho.SelectedItem as TreeViewItem;
                if (colecaoItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_colecao_para_excluir"), Lang.Label("Colecao"));
                    return;
                }
                else if (colecaoItem.Tag is Colecao && colecaoItem.Tag != null)
                {
                    if (CbMessageBox.Show(Lang.Message("Gostaria_de_remover_a_colecao_selecionada_do_ambiente"), Lang.Label("Colecao"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                    {
                        // The progress bar starts on the UI thread, ExcluirColecao runs on the
                        // thread pool, and after the await the bar is finished back on the UI
                        // thread.
                        ucProgressBar.InicializarProgressBar(Lang.Label("Excluindo_colecao"), 0, true);
                        await Task.Run(() => ExcluirColecao());
                        ucProgressBar.FinalizarProgresso();
                    }
                }
                else if (colecaoItem.Tag == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_colecao_para_excluir."), Lang.Label("Colecao"));
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_colecao_para_excluir"), Lang.Label("Colecao"));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        async void btnAdicionarEvidencia_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // Any selected tree node is enough here. AdicionarEvidencia runs on the thread
                // pool, and an exception it throws is rethrown at the await and shown by the
                // catch.
                if (tvAmbienteDeTrabalho.SelectedItem == null)
                    CbMessageBox.Show(Lang.Message("Selecione_uma_colecao_para_adicionar_uma_evidencia"));
                else
                    await Task.Run(() => AdicionarEvidencia());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
