/*
 * Runs the search and analysis commands of the file explorer window and shows their results.
 * Command handlers pass control to one private method each, inside a try/catch that turns any
 * exception into an error message box; a keyboard shortcut and a button usually share the same
 * method. The OCR, object, hash and metadata commands first require a named environment and at
 * least one collection, then open modal dialogs built from the collections. Term and regex
 * searches paint matches yellow in the rich text boxes and record match offsets and counts in
 * shared fields. Object detection results feed the lvObjetos label list and an image with drawn
 * boxes, with the current file taken from dtDados.SelectedItem.
 */
using Alturos.Yolo.Model;
using Microsoft.Win32;
using Syncfusion.Windows.Shared;
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using _solrezo.Languages;
using _solrezo.UTILS;
using Point = System.Windows.Point;
using Bitmap = System.Drawing.Bitmap;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ExploradorDeArquivos.xaml
    /// </summary>
    public partial class ExploradorDeArquivos : ChromelessWindow
    {
        /// <summary>
        /// Shortcut entry point for the face search; it shares PesquisarFaces and the error box
        /// with the button handler below.
        /// </summary>
        private void AtalhoPesquisarFaces_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                PesquisarFaces();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Button entry point for the face search, with the same error handling as the shortcut.
        /// </summary>
        private void btnPesquisarFaces_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                PesquisarFaces();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #region Analise de Cluster

        /// <summary>
        /// Starts the cluster analysis; any exception it throws is shown in a message box instead
        /// of reaching the command system.
        /// </summary>
        private void btnAnaliseDeCluster_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                AnaliseDeCluster();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        #region Analise de Vinculo

        /// <summary>
        /// Starts the link analysis, with the same error handling as the other commands.
        /// </summary>
        private void btnAnalisarVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                AnalisarVinculos();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        /// <summary>
        /// Redraws the faces image whenever the faces group box changes size, so the drawing
        /// follows the new dimensions.
        /// </summary>
        private void gbFaces_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                var item = dtDados.SelectedItem as ArquivoEvidencia;

                // Only files in the image category are redrawn; any other selection, or none,
                // leaves the box as it is.
                if (item != null && item != null && item.Categoria == Categoria.Imagem)
                {
                    DesenharImagemComFacesEncontradas(item);
                }
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the OCR search dialog for all collections, once an environment and collections
        /// exist.
        /// </summary>
        private void PesquisarOCR()
        {
            // Each guard shows a warning and stops, so the dialog never opens without an
            // environment name or with an empty collection list.
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }
            if (!Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }

            // ShowDialog blocks until the OCR dialog closes; the dialog gets this window and the
            // collections.
            new PesquisarOCR_EA(this, Colecoes).ShowDialog();

        }

        /// <summary>
        /// Highlights the term in rtbDados without regard to case, because both the document text
        /// and the term are lowercased before comparison.
        /// </summary>
        public void DestacarPalavraNoTexto(string palavra)
        {
            if (string.IsNullOrEmpty(palavra))
                return;

            // Limpar qualquer formatação existente no RichTextBox
            var range = new TextRange(rtbDados.Document.ContentStart, rtbDados.Document.ContentEnd);
            // Clearing all properties first removes the yellow from an earlier search before the
            // new matches are painted.
            range.ClearAllProperties();

            // Destacar a palavra no RichTextBox
            string palavraChave = palavra.ToLower();

            // Walks the document one context position at a time, which steps over element starts
            // and ends as well as text runs.
            for (var navigator = rtbDados.Document.ContentStart; navigator.CompareTo(rtbDados.Document.ContentEnd) <= 0; navigator = navigator.GetNextContextPosition(LogicalDirection.Forward))
            {
                // Stops at the end of the content so no pointer past it is read.
                if (navigator.CompareTo(rtbDados.Document.ContentEnd) == 0)
                    break;

                // GetTextInRun returns only the text up to the next element boundary, so a term
                // split across two runs is not found.
                string textoNoNavegador = navigator.GetTextInRun(LogicalDirection.Forward).ToLower();
                // Only the first occurrence in the current run is located; the walk then continues
                // from that occurrence's start.
                int index = textoNoNavegador.IndexOf(palavraChave);

                if (index >= 0)
                {
                    // Inside a single run one symbol is one character, so the string index can be
                    // used directly as a pointer offset.
                    navigator = navigator.GetPositionAtOffset(index);

                    if (navigator != null && navigator is TextPointer)
                    {
                        // The end pointer lies the term's length after the start, so the painted
                        // range covers exactly the matched characters.
                        TextPointer end = navigator.GetPositionAtOffset(palavraChave.Length);
                        TextRange occurrenceRange = new TextRange(navigator, end);
                        occurrenceRange.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));
                    }
                }
            }
        }

        /// <summary>
        /// Highlights the term in rtbTextoIndexado and records where it occurs, so the
        /// previous/next buttons and the counter can step through matches.
        /// </summary>
        public void DestacarPalavraNoTextoIndexado(string palavra)
        {
            // Assigning the text raises TextChanged on that box; the occurrence list and the step
            // index are reset before any new search.
            tbPesquisaTexto.Text = palavra;
            indicesOcorrencias.Clear();
            IndexDaKeyDaListaItensBusca = 0;
            // An empty term stops here, after the reset, leaving the document's highlighting and
            // the buttons unchanged.
            if (string.IsNullOrEmpty(palavra))
                return;

            // Limpar qualquer formatação existente no RichTextBox
            var range = new TextRange(rtbTextoIndexado.Document.ContentStart, rtbTextoIndexado.Document.ContentEnd);
            range.ClearAllProperties();

            // Destacar a palavra no RichTextBox
            string palavraChave = palavra.ToLower();
            // The lowercased term is kept in PalavraChaveBusca for other code in the window.
            PalavraChaveBusca = palavraChave;

            // Same run-by-run walk as DestacarPalavraNoTexto, applied to the indexed text box.
            for (var navigator = rtbTextoIndexado.Document.ContentStart;
                navigator.CompareTo(rtbTextoIndexado.Document.ContentEnd) <= 0;
                navigator = navigator.GetNextContextPosition(LogicalDirection.Forward))
            {
                if (navigator.CompareTo(rtbTextoIndexado.Document.ContentEnd) == 0)
                    break;

                string textoNoNavegador = navigator.GetTextInRun(LogicalDirection.Forward).ToLower();
                int index = textoNoNavegador.IndexOf(palavraChave);

                if (index >= 0)
                {
                    navigator = navigator.GetPositionAtOffset(index);

                    if (navigator != null && navigator is TextPointer)
                    {
                        TextPointer end = navigator.GetPositionAtOffset(palavraChave.Length);
                        TextRange occurrenceRange = new TextRange(navigator, end);
                        occurrenceRange.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));
                    }
                }
            }

            // Every start of the term in the plain text is stored, as the step buttons read them.
            string textoIndexado = range.Text.ToLower();
            // Searching again from indice + 1 also counts overlapping matches: the term "aa" in
            // "aaa" gives the offsets 0 and 1.
            for (int indice = textoIndexado.IndexOf(palavraChave); indice != -1; indice = textoIndexado.IndexOf(palavraChave, indice + 1))
                indicesOcorrencias.Add(indice);

            // Both step buttons are enabled only when at least one occurrence was found.
            btnResultadoAnterior.IsEnabled = indicesOcorrencias.Count > 0;
            btnResultadoPosterior.IsEnabled = indicesOcorrencias.Count > 0;
            tbOcorrencias.Visibility = Visibility.Visible;
            tbOcorrencias.Text = $"*/{indicesOcorrencias.Count}";
        }

        /// <summary>
        /// Highlights every match of a regular expression in rtbTextoIndexadoRegex and records each
        /// match's start and end.
        /// </summary>
        public void DestacarPalavraNoTextoIndexadoRegex(string padraoRegex)
        {
            // The regex occurrence list and the plain search's step index are reset before the
            // empty-pattern check, so an empty pattern still clears them.
            indicesOcorrenciasRegex.Clear();
            IndexDaKeyDaListaItensBusca = 0;

            if (string.IsNullOrEmpty(padraoRegex))
                return;

            // Limpar qualquer formatação existente no RichTextBox
            var range = new TextRange(rtbTextoIndexadoRegex.Document.ContentStart, rtbTextoIndexadoRegex.Document.ContentEnd);
            range.ClearAllProperties();

            // The pattern is stored before it is compiled, so an invalid pattern is still kept in
            // PalavraChaveBuscaRegex.
            PalavraChaveBuscaRegex = padraoRegex;

            Regex regex = new Regex("");
            try
            {
                // An invalid pattern makes the Regex constructor throw; the message is shown and
                // nothing is highlighted.
                regex = new Regex(padraoRegex);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return;
            }

            // Matches run over the plain text of the whole document, in which paragraph breaks
            // appear as line-break characters.
            string conteudo = range.Text;
            MatchCollection matches = regex.Matches(conteudo);
            bool add = false;
            int i = 1;
            // The regex step index starts at -1, and the lists are emptied again right before they
            // are filled.
            IndexDaKeyDaListaItensBuscaRegex = -1;
            indicesOcorrenciasRegex.Clear();
            IndexStartEIndexEndRegex.Clear();

            // With no match the counter is hidden and both step buttons are disabled; the
            // formatting cleared above stays cleared.
            if (matches.Count == 0) //Caso não tenha ocorrências
            {
                tbOcorrenciasRegex.Visibility = Visibility.Hidden;
                btnResultadoAnteriorRegex.IsEnabled = false;
                btnResultadoPosteriorRegex.IsEnabled = false;
                return;
            }


            foreach (Match match in matches)
            {
                int start = match.Index;
                int end = start + match.Value.Length;

                // The first match keeps its plain-text position; each later one moves forward by 4
                // times its ordinal, so the second shifts by 4 and the third by 8.
                if (add)
                {
                    start += 4 * i;
                    end += 4 * i;
                    i++;
                }

                add = true;

                // Offsets are counted from the first insertion position of the document, not from
                // ContentStart itself.
                var startPointer = rtbTextoIndexadoRegex.Document.ContentStart.GetInsertionPosition(LogicalDirection.Forward).GetPositionAtOffset(start);
                var endPointer = rtbTextoIndexadoRegex.Document.ContentStart.GetInsertionPosition(LogicalDirection.Forward);
                endPointer = endPointer.GetPositionAtOffset(end);

                var matchRange = new TextRange(startPointer, endPointer);
                matchRange.ApplyPropertyValue(TextElement.BackgroundProperty, new SolidColorBrush(Colors.Yellow));

                // The shifted start goes into the occurrence list and is paired with its shifted
                // end in IndexStartEIndexEndRegex.
                indicesOcorrenciasRegex.Add(start);
                IndexStartEIndexEndRegex.Add(start, end);
            }

            tbOcorrenciasRegex.Text = $"*/{indicesOcorrenciasRegex.Count}";
            tbOcorrenciasRegex.Visibility = Visibility.Visible;
            btnResultadoAnteriorRegex.IsEnabled = true;
            btnResultadoPosteriorRegex.IsEnabled = true;
        }

        /// <summary>
        /// Shortcut entry point for the OCR search.
        /// </summary>
        private void AtalhoPesquisarOCR_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { PesquisarOCR(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Re-runs the highlight in rtbDados on every edit of the search box.
        /// </summary>
        private void tbPesquisaTexto_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // A blank or whitespace-only box clears all highlighting instead of searching.
                if (!tbPesquisaTexto.Text.IsNullOrWhiteSpace())
                    DestacarPalavraNoTexto(tbPesquisaTexto.Text);
                else
                {
                    var range = new TextRange(rtbDados.Document.ContentStart, rtbDados.Document.ContentEnd);
                    range.ClearAllProperties();
                }
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Button entry point for the OCR search.
        /// </summary>
        private void btnPesquisarOCR_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { PesquisarOCR(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the detected-objects explorer once object detection results exist for at least one
        /// image.
        /// </summary>
        private void PesquisarObjetos()
        {
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }
            if (!Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }

            // At least one evidence item across all collections must have object detection enabled
            // in its parameters.
            if (!Colecoes.SelectMany(x => x.Evidencias).Where(x => x.Parametros.DeteccaoDeObjetos).Any())
            {
                CbMessageBox.Show(Lang.Message("Identificacao_de_objetos_nao_processada"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            // There must be at least one file in the image category.
            if (!Colecoes.SelectMany(x => x.Evidencias).SelectMany(x => x.ArquivosDaEvidencia).Where(x => x.Categoria == Categoria.Imagem).Any())
            {
                CbMessageBox.Show(Lang.Message("Nao_ha_imagens_processadas"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            // A file counts as processed when it has a detection list holding at least one entry
            // not flagged as InvalidoEAdulterado.
            var arquivosProcessados =
                Colecoes.SelectMany(x => x.Evidencias)
                .SelectMany(x => x.ArquivosDaEvidencia)
                .Where(x => x.Categoria == Categoria.Imagem)
                .Where(x => x.IdentificaçãoDeObjetos != null && x.IdentificaçãoDeObjetos.Any(a => !a.InvalidoEAdulterado));

            // When no image passes that filter, the user is told that no objects were found and
            // the dialog is not opened.
            if (!arquivosProcessados.Any())
            {
                CbMessageBox.Show(Lang.Message("Nenhum_objeto_encontrado"), Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            // The dialog receives every image file of every evidence item, not only those kept by
            // the filter above.
            var PesquisarObjetos = new ExplorarObjetosDetectados_EA(
                                        this,
                                        Colecoes,
                                        Colecoes.SelectMany(x => x.Evidencias)
                                            .SelectMany(x => x.ArquivosDaEvidencia)
                                            .Where(x => x.Categoria == Categoria.Imagem)
                                    );

            // Setting Owner ties the dialog to this window, so it stays above the explorer while
            // open.
            PesquisarObjetos.Owner = this;
            PesquisarObjetos.ShowDialog();
        }

        /// <summary>
        /// Fills the object label list for the found file and then draws all of its detection boxes
        /// in the preview.
        /// </summary>
        private void IdentificacaoDeObjetos(ArquivoEvidencia arquivoEncontrado)
        {
            PrepararListaDeObjetos(arquivoEncontrado);
            this.lvArquivos_SelectionChanged(arquivoEncontrado);
        }

        /// <summary>
        /// Rebuilds lvObjetos from the file's detections as a list of distinct labels.
        /// </summary>
        private void PrepararListaDeObjetos(ArquivoEvidencia arquivoEncontrado)
        {
            // The shared ObjetosPorTipo list is emptied first, so labels from a previously shown
            // file do not remain.
            ObjetosPorTipo.Clear();

            if (arquivoEncontrado.IdentificaçãoDeObjetos != null)
                foreach (var item in arquivoEncontrado.IdentificaçãoDeObjetos)
                {
                    ObjetosPorTipo.Add(new ArquivoObjetoDetectado() { Arquivo = arquivoEncontrado.Arquivo, Label = item.Type });
                }

            // The source is cleared first, so a file with no detections leaves the list empty.
            lvObjetos.ItemsSource = null;
            if (ObjetosPorTipo.Count() > 0)
            {
                // Duplicate labels collapse into one entry, sorted in descending order: detections
                // "car", "person", "car" give "person", "car".
                lvObjetos.ItemsSource =
                    ObjetosPorTipo
                    .GroupBy(obj => obj.Label)
                    .Select(obj => obj.Key)
                    .OrderByDescending(obj => obj).ToList();
            }
        }

        /// <summary>
        /// Shows the file's image with every detection box drawn; a file without detections leaves
        /// the preview unchanged.
        /// </summary>
        private void lvArquivos_SelectionChanged(ArquivoEvidencia arquivoEncontrado)
        {
            try
            {
                if (arquivoEncontrado.IdentificaçãoDeObjetos != null)
                {
                    var imagemDetalhe = DeteccaoDeObjetosHelper.DrawBoundingBoxes(arquivoEncontrado.IdentificaçãoDeObjetos, arquivoEncontrado.Caminho);

                    // The drawn image is wrapped in a new Bitmap before it is converted to a WPF
                    // image source.
                    imgFotoOriginal.Source = ImagemHelper.ConvertBitmapParaImageSource(new Bitmap(imagemDetalhe));
                }
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void AtalhoPesquisarObjetos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { PesquisarObjetos(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Clicking a label draws only that label's boxes; clicking the same label again goes back
        /// to drawing every box.
        /// </summary>
        private void lvObjetos_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The second click on the same label clears ultimoObjetoSelecionado, so a third
                // click filters again.
                if (ultimoObjetoSelecionado != null && lvObjetos.SelectedItem == ultimoObjetoSelecionado)
                {
                    var item = dtDados.SelectedItem as ArquivoEvidencia;
                    var imagemDetalhe = DeteccaoDeObjetosHelper.DrawBoundingBoxes(item.IdentificaçãoDeObjetos, item.Caminho);
                    imgFotoOriginal.Source = ImagemHelper.ConvertBitmapParaImageSource(new Bitmap(imagemDetalhe));
                    ultimoObjetoSelecionado = null;
                    return;
                }



                // A click that leaves no label selected changes nothing.
                if (lvObjetos.SelectedItem == null)
                    return;

                string selectedItemText = lvObjetos.SelectedItem.ToString();
                var arquivoSelecionado = dtDados.SelectedItem as ArquivoEvidencia;

                // The label text is passed as the third argument, limiting the drawn boxes to that
                // kind of object.
                var imagemDetalheDoObjeto = DeteccaoDeObjetosHelper.DrawBoundingBoxes(arquivoSelecionado.IdentificaçãoDeObjetos, arquivoSelecionado.Caminho, selectedItemText);

                imgFotoOriginal.Source = ImagemHelper.ConvertBitmapParaImageSource(new Bitmap(imagemDetalheDoObjeto));

                // Remembers the shown label so that the next click on it can be detected.
                ultimoObjetoSelecionado = lvObjetos.SelectedItem;
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shows the clicked thumbnail's file in the preview and reveals the file name and the Open
        /// button.
        /// </summary>
        private void SpImagem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The file path is read from the Tag of the first Image inside the clicked
                // StackPanel; a panel without an image, a tag or a name is ignored.
                var img = ((StackPanel)sender).Children.OfType<Image>().FirstOrDefault();

                if (img == null)
                {
                    return;
                }

                if (img.Tag == null)
                {
                    return;
                }
                var nomeArquivo = img.Tag.ToString();

                if (string.IsNullOrEmpty(nomeArquivo))
                    return;

                txtArquivo.Visibility = Visibility.Visible;
                btnAbrir.Visibility = Visibility.Visible;
                txtNomeArquivo.Text = nomeArquivo;

                // The image is loaded again from the path rather than taken from the thumbnail.
                BitmapImage imagemOriginal = ImagemHelper.imagemBitmapDeUriString(nomeArquivo);
                imgFotoOriginal.Source = imagemOriginal;
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Button entry point for the object search.
        /// </summary>
        private void btnPesquisarObjetos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { PesquisarObjetos(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the file named in txtNomeArquivo with the program the system associates with it.
        /// </summary>
        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtNomeArquivo.Text))
                    return;

                // An empty name or a file that no longer exists is ignored without a message.
                if (!File.Exists(txtNomeArquivo.Text))
                    return;

                // UseShellExecute lets the operating system choose the program for the file type
                // instead of starting the file itself as a program.
                Process.Start(new ProcessStartInfo(txtNomeArquivo.Text) { UseShellExecute = true });
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs the hash comparison dialog and, when it finds files sharing a hash, opens a viewer
        /// for them.
        /// </summary>
        private void CompararHashes()
        {
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }
            if (!Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }

            if (Colecoes.Count > 0)
            {
                var janela = new CompararHashes_EA(Colecoes);
                janela.Owner = this;
                janela.ShowDialog();

                // DialogResult is nullable, so a dialog closed without an explicit true result, or
                // one with no groups, opens nothing.
                if (janela.DialogResult == true && janela.ArquivosComMesmoHash.Count() > 0)
                {
                    var visualizarHashDeArquivos_EA = new VisualizarHashDeArquivos_EA(this, janela.ArquivosComMesmoHash);
                    visualizarHashDeArquivos_EA.Owner = this;
                    visualizarHashDeArquivos_EA.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Shortcut entry point for the hash comparison.
        /// </summary>
        private void AtalhoCompararHashes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { CompararHashes(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Button entry point for the hash comparison.
        /// </summary>
        private void btnCompararHashes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { CompararHashes(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the metadata viewer with the environment and the metadata already collected in
        /// MetaDadosDisponiveis.
        /// </summary>
        private void ExplorarMetadados()
        {
            if (Ambiente.NomeDoAmbiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }
            if (!Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }

            // The viewer is modal and gets no Owner here.
            new VisualizarMetaDados_EA(this, Ambiente, MetaDadosDisponiveis).ShowDialog();
        }

        /// <summary>
        /// Shortcut entry point for the metadata viewer.
        /// </summary>
        private void AtalhoExplorarMetadados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { ExplorarMetadados(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Button entry point for the metadata viewer.
        /// </summary>
        private void btnExplorarMetadados_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { ExplorarMetadados(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Toggles the text search sidebar: a hidden splitter means the bar is closed, so it opens,
        /// and otherwise it closes.
        /// </summary>
        private void PesquisarTexto()
        {
            // This guard tests the Ambiente object itself rather than its name, as the other
            // commands do.
            if (Ambiente == null)
            {
                CbMessageBox.Show(Lang.Message("Nenhum_Ambiente_criado", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }
            if (!Colecoes.Any())
            {
                CbMessageBox.Show(Lang.Message("A_Lista_de_colecoes_esta_vazia", Lang.Label("Explorador_Arquivos")), MessageBoxImagem.Aviso);
                return;
            }
            if (gsSpliterPesquisa.Visibility == Visibility.Hidden)
            {
                // Opening the bar selects the environment-wide search scope and gives the bar a
                // width of 285.
                ucBuscaEA.rdbAmbiente.IsChecked = true;
                grdcSideBarPesquisa.Width = new GridLength(285d);
                gsSpliterPesquisa.Visibility = Visibility.Visible;
            }
            else
            {
                // Closing the bar collapses it to zero width, returns to the search tab and clears
                // the search fields.
                grdcSideBarPesquisa.Width = new GridLength(0);
                gsSpliterPesquisa.Visibility = Visibility.Hidden;
                ucBuscaEA.tbPesquisa.IsSelected = true;
                ucBuscaEA.LimparCampos();
            }
        }

        /// <summary>
        /// Shortcut entry point for the text search sidebar.
        /// </summary>
        private void AtalhoPesquisarTexto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { PesquisarTexto(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Button entry point for the text search sidebar.
        /// </summary>
        private void btnPesquisarTexto_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try { PesquisarTexto(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void tbPesquisaTextoIndexadoGeral_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// The close button uses the same toggle, so it closes the bar only while the bar is open.
        /// </summary>
        private void btnFecharPesquisa_Click(object sender, RoutedEventArgs e)
        {
            try { PesquisarTexto(); }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Asks the window held in TelaExterna to show its notes; if that window is not a
        /// VisualizarNotas, the cast throws and the message box below shows the error.
        /// </summary>
        private void VisualizarAnotacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((VisualizarNotas)this.TelaExterna).VisualizarAnotaco();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }


}
