/*
 * Drives the preview side of a WPF file-explorer window and the collection entries in its
 * workspace tree. VisualizacaoDoArquivo is the main path. It clears the search state for the
 * selected evidence file, picks a viewer branch from Categoria, Legivel and Extensao, and calls
 * AcessarViewer to show one viewer and hide the rest. It then sizes the indexed-text and preview
 * grid columns and loads the indexed text from IndexacaoDosArquivos. LiberandoViewers and
 * ZerarTabItems return the panel to an empty state through the application dispatcher. The
 * collection methods share Colecoes, Ambiente, IndexacaoDosArquivos and the FoiEditado and
 * ColecaoFoiExcluida flags, and after each change they add an asterisk to the environment header.
 */
using System.Linq;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise;

public partial class ExploradorDeArquivos : Syncfusion.Windows.Shared.ChromelessWindow, System.Windows.Markup.IComponentConnector
{
    //
    // Resumo:
    //     Hides all warning messages.
    //     Oculta todas as mensagens de aviso.
    private void ApagarTodasMensagensDeAviso()
    {
        // Collapsed, rather than Hidden, takes the warnings out of the layout so they leave no
        // empty space behind.
        tbFacesNaoProcessadas.Visibility = System.Windows.Visibility.Collapsed;
        tbFacesNaoDetectadas.Visibility = System.Windows.Visibility.Collapsed;
        tbObjetosNaoDetectados.Visibility = System.Windows.Visibility.Collapsed;
        tbObjetosNaoProcessados.Visibility = System.Windows.Visibility.Collapsed;
        tbFacesIndisponiveis.Visibility = System.Windows.Visibility.Collapsed;
        tbObjetosIndisponiveis.Visibility = System.Windows.Visibility.Collapsed;
        tbArquivoAdulteradoInvalido.Visibility = System.Windows.Visibility.Collapsed;
        tbArquivoAdulteradoInvalidoobj.Visibility = System.Windows.Visibility.Collapsed;
    }

    /// <summary>
    /// Runs its work through Dispatcher.Invoke, which blocks until the UI thread has hidden every
    /// viewer, so a background thread can call it. The separator is collapsed only when
    /// semSeparador is true and is otherwise left as it was.
    /// </summary>
    private void LiberandoViewers(bool semSeparador = false)
    {
        System.Windows.Application.Current.Dispatcher.Invoke((System.Action)delegate
        {
            imgViewer.Visibility = System.Windows.Visibility.Collapsed;
            // DocViewer is never collapsed here; it is hidden by shrinking it to 1x1 pixels, and
            // only AcessarViewer case 3 gives it back its automatic size.
            DocViewer.Height = 1.0;
            DocViewer.Width = 1.0;
            SheetViewer.Visibility = System.Windows.Visibility.Collapsed;
            PdfViewer.Visibility = System.Windows.Visibility.Collapsed;
            CodeViewer.Visibility = System.Windows.Visibility.Collapsed;
            if (semSeparador)
            {
                gsSeparador.Visibility = System.Windows.Visibility.Collapsed;
            }
        });
    }

    /// <summary>
    /// Viewer codes are 1 image, 2 PDF, 3 document, 4 spreadsheet and 5 code; any other value hides
    /// them all. Unlike LiberandoViewers it changes the controls directly, so it must be called on
    /// the UI thread. The separator is always set, and it is visible unless separador is false.
    /// </summary>
    private void AcessarViewer(int viewer, bool separador = true)
    {
        switch (viewer)
        {
            case 1:
                imgViewer.Visibility = System.Windows.Visibility.Visible;
                PdfViewer.Visibility = System.Windows.Visibility.Collapsed;
                DocViewer.Height = 1.0;
                DocViewer.Width = 1.0;
                SheetViewer.Visibility = System.Windows.Visibility.Collapsed;
                CodeViewer.Visibility = System.Windows.Visibility.Collapsed;
                break;
            case 2:
                imgViewer.Visibility = System.Windows.Visibility.Collapsed;
                PdfViewer.Visibility = System.Windows.Visibility.Visible;
                DocViewer.Height = 1.0;
                DocViewer.Width = 1.0;
                SheetViewer.Visibility = System.Windows.Visibility.Collapsed;
                CodeViewer.Visibility = System.Windows.Visibility.Collapsed;
                break;
            case 3:
                imgViewer.Visibility = System.Windows.Visibility.Collapsed;
                PdfViewer.Visibility = System.Windows.Visibility.Collapsed;
                // NaN is WPF's Auto size, so the document viewer takes its natural size inside its
                // container again.
                DocViewer.Height = double.NaN;
                DocViewer.Width = double.NaN;
                SheetViewer.Visibility = System.Windows.Visibility.Collapsed;
                CodeViewer.Visibility = System.Windows.Visibility.Collapsed;
                break;
            case 4:
                imgViewer.Visibility = System.Windows.Visibility.Collapsed;
                DocViewer.Height = 1.0;
                DocViewer.Width = 1.0;
                PdfViewer.Visibility = System.Windows.Visibility.Collapsed;
                SheetViewer.Visibility = System.Windows.Visibility.Visible;
                CodeViewer.Visibility = System.Windows.Visibility.Collapsed;
                break;
            case 5:
                imgViewer.Visibility = System.Windows.Visibility.Collapsed;
                DocViewer.Height = 1.0;
                DocViewer.Width = 1.0;
                SheetViewer.Visibility = System.Windows.Visibility.Collapsed;
                PdfViewer.Visibility = System.Windows.Visibility.Collapsed;
                CodeViewer.Visibility = System.Windows.Visibility.Visible;
                break;
            default:
                imgViewer.Visibility = System.Windows.Visibility.Collapsed;
                DocViewer.Height = 1.0;
                DocViewer.Width = 1.0;
                SheetViewer.Visibility = System.Windows.Visibility.Collapsed;
                PdfViewer.Visibility = System.Windows.Visibility.Collapsed;
                CodeViewer.Visibility = System.Windows.Visibility.Collapsed;
                break;
        }

        if (separador)
        {
            gsSeparador.Visibility = System.Windows.Visibility.Visible;
        }
        else
        {
            gsSeparador.Visibility = System.Windows.Visibility.Collapsed;
        }
    }

    //
    // Resumo:
    //     Resets the tab items.
    //     Zera as abas.
    //
    // Parâmetros:
    //   zerarAsColumns:
    //     true para zerar as colunas.
    //     false para não zerar as colunas;
    public void ZerarTabItems(bool zerarAsColumns = true)
    {
        // LiberandoViewers runs first and hides the separator. Then all nine tabs are disabled in
        // one dispatcher call, and the preview tab is selected so no disabled tab stays active.
        LiberandoViewers(semSeparador: true);
        System.Windows.Application.Current.Dispatcher.Invoke((System.Action)delegate
        {
            tbVisualizar.IsEnabled = false;
            tbMetadados.IsEnabled = false;
            tbDuplicados.IsEnabled = false;
            tbRegex.IsEnabled = false;
            tbAnotacoes.IsEnabled = false;
            tbLigacoes.IsEnabled = false;
            tbOCR.IsEnabled = false;
            tbFaces.IsEnabled = false;
            tbObjetos.IsEnabled = false;
            tbVisualizar.IsSelected = true;
            if (zerarAsColumns)
            {
                // The columns are shrunk to 1 pixel rather than 0; passing false keeps the current
                // column widths.
                grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0);
                grdcTextoIndexado.Width = new System.Windows.GridLength(1.0);
            }
        });
    }

    //
    // Resumo:
    //     Checks the extension of the document.
    //     Verifica a extensão do documento.
    public bool DocumentoLegivel(string extensao)
    {
        // GetExtension accepts a full path or a bare extension, so "Report.DOCX" and ".DOCX" both
        // become ".docx". A string without an extension gives an empty string and so returns
        // false. GetExtension returns null for null input, so callers must pass a non-null string.
        extensao = System.IO.Path.GetExtension(extensao).ToLower();

        // The comparisons are exact. PDF and PowerPoint count too, but VisualizacaoDoArquivo
        // handles ".pdf" in its own earlier branch, so there this check only sends the other
        // extensions to viewer 3.
        if (extensao == ".doc" || extensao == ".docx" || extensao == ".dot" ||
            extensao == ".dotx" || extensao == ".dotm" || extensao == ".docm" ||
            extensao == ".wordml" || extensao == ".rtf" || extensao == ".pdf" ||
            extensao == ".pptx")
        {
            return true;
        }

        return false;
    }

    //
    // Resumo:
    //     Verifies the type and creates the preview.
    //     Verifica o tipo e cria a visualização.
    //
    // Parâmetros:
    //   arquivoSelecionado:
    //     The selected file.
    //     O arquivo selecionado.
    public void VisualizacaoDoArquivo(ArquivoEvidencia? arquivoSelecionado = null)
    {
        // With no file, only the viewers and seven tabs are reset. Unlike ZerarTabItems,
        // tbAnotacoes and tbLigacoes keep their state, no tab is selected and the dispatcher is
        // not used.
        if (arquivoSelecionado == null)
        {
            LiberandoViewers(semSeparador: true);
            tbVisualizar.IsEnabled = false;
            tbMetadados.IsEnabled = false;
            tbDuplicados.IsEnabled = false;
            tbRegex.IsEnabled = false;
            tbOCR.IsEnabled = false;
            tbFaces.IsEnabled = false;
            tbObjetos.IsEnabled = false;
            return;
        }

        // Searches from the previously shown file are cleared and their navigation buttons
        // disabled, so no stale result can be stepped through.
        tbPesquisaTextoIndexadoIndividual.Clear();
        tbPesquisaTextoIndexadoRegex.Clear();
        tbOcorrencias.Text = string.Empty;
        tbOcorrenciasRegex.Text = string.Empty;
        tbOcorrencias.Visibility = System.Windows.Visibility.Collapsed;
        tbOcorrenciasRegex.Visibility = System.Windows.Visibility.Collapsed;
        btnBuscar.IsEnabled = false;
        btnBuscarRegex.IsEnabled = false;
        btnResultadoAnterior.IsEnabled = false;
        btnResultadoPosterior.IsEnabled = false;
        btnResultadoAnteriorRegex.IsEnabled = false;
        btnResultadoPosteriorRegex.IsEnabled = false;
        // Starting width: a 425-pixel text column when there is indexed or OCR text, otherwise
        // none. The branches below usually override it.
        if (arquivoSelecionado.Legivel || arquivoSelecionado.OCR != null)
        {
            grdcTextoIndexado.Width = new System.Windows.GridLength(425.0);
        }
        else
        {
            grdcTextoIndexado.Width = new System.Windows.GridLength(0.0);
        }

        gsSeparador.Visibility = System.Windows.Visibility.Visible;
        txtAnotacoes.IsReadOnly = true;
        tbVisualizar.IsEnabled = true;
        tbMetadados.IsEnabled = true;
        tbDuplicados.IsEnabled = true;
        tbRegex.IsEnabled = true;
        tbAnotacoes.IsEnabled = true;
        tbLigacoes.IsEnabled = true;
        // OCR, faces and objects start disabled; only the image branch turns them on.
        tbOCR.IsEnabled = false;
        tbFaces.IsEnabled = false;
        tbObjetos.IsEnabled = false;

        // When this ends true, the final text stage is skipped: no search panel and no indexed
        // text are loaded. Branches set it true and reset it to false once they know the file is
        // legible.
        bool mostrarTextoIndexado = false;
        // Only documents, legible programs and images get a dedicated viewer. Every other file
        // goes straight to the shared text and unavailable handling below.
        if (arquivoSelecionado.Categoria == Categoria.Documento ||
            (arquivoSelecionado.Categoria == Categoria.Programa &&
             arquivoSelecionado.Legivel) || arquivoSelecionado.Categoria == Categoria.Imagem)
        {
            if (arquivoSelecionado.Categoria == Categoria.Imagem)
            {
                tbOCR.IsEnabled = true;
                tbFaces.IsEnabled = true;
                tbObjetos.IsEnabled = true;
                // One bitmap is built from the path and shared by the large viewer and the
                // imgArquivo image.
                var bitmap = ImagemHelper.imagemBitmapDeUriString(arquivoSelecionado.Caminho);

                grdcTextoIndexado.Width = new System.Windows.GridLength(0.0);
                AcessarViewer(1, separador: false);
                imgViewer.Source = bitmap;
                imgArquivo.Source = bitmap;
                imgFoto.Visibility = System.Windows.Visibility.Visible;

                if (arquivoSelecionado.OCR == null)
                {
                    // An image without OCR text sets the flag. If the image is also not Legivel,
                    // the else branch below handles it instead.
                    mostrarTextoIndexado = true;
                }
                // rtbDados is rebuilt with two labelled paragraphs: the path and the OCR text.
                RichTextBoxHelper.LimparTexto(rtbDados);

                RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Caminho"), arquivoSelecionado.Caminho);

                RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Texto"), arquivoSelecionado.OCR);
                DestacarPalavraNoTexto((!string.IsNullOrEmpty(tbPesquisaTexto.Text)) ? tbPesquisaTexto.Text : tbPesquisaTexto.Text);
            }
            else if (arquivoSelecionado.Extensao == ".pdf")
            {
                tbOCR.IsEnabled = false;
                tbFaces.IsEnabled = false;
                tbObjetos.IsEnabled = false;
                mostrarTextoIndexado = true;

                grdcTextoIndexado.Width = new System.Windows.GridLength(0.0);
                grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
                AcessarViewer(2, separador: false);
                // The stream of the previously shown PDF is disposed before the new one is
                // attached, so switching PDFs releases the earlier file handle.
                System.IO.FileStream? fileStream = PdfViewer.ItemSource as System.IO.FileStream;
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }

                // The evidence file is opened read-only and shared, so files held open by other
                // processes can still be previewed.
                System.IO.FileStream fileStream2 = arquivoSelecionado.Arquivo.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                // The viewer's file tools are hidden, so the toolbar offers no file actions on the
                // evidence.
                PdfViewer.ToolbarSettings.ShowFileTools = false;
                PdfViewer.ItemSource = fileStream2;
                // A non-legible PDF stops here with the viewer filling the width and the text
                // column at 0. Its stream stays open until the next PDF selection disposes it.
                if (!arquivoSelecionado.Legivel)
                {
                    return;
                }

                // A legible PDF gets the 425-pixel text column beside the star-sized viewer, and
                // the flag is reset so the final stage loads its indexed text.
                mostrarTextoIndexado = false;
                gsSeparador.Visibility = System.Windows.Visibility.Visible;
                grdcTextoIndexado.Width = new System.Windows.GridLength(425.0);
                grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
            }
            else if (DocumentoLegivel(arquivoSelecionado.Extensao) && !(arquivoSelecionado.Extensao == ".pdf"))
            {
                tbOCR.IsEnabled = false;
                tbFaces.IsEnabled = false;
                tbObjetos.IsEnabled = false;
                mostrarTextoIndexado = true;

                grdcTextoIndexado.Width = new System.Windows.GridLength(0.0);
                grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
                // Word-family files and .pptx are loaded by path into the document viewer, which
                // case 3 restores to automatic size.
                AcessarViewer(3, separador: false);
                RtbaDocViewer.Load(arquivoSelecionado.Caminho);
                if (!arquivoSelecionado.Legivel)
                {
                    return;
                }

                mostrarTextoIndexado = false;
                gsSeparador.Visibility = System.Windows.Visibility.Visible;
                grdcTextoIndexado.Width = new System.Windows.GridLength(425.0);
                grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
            }
            else if (arquivoSelecionado.Extensao.Contains(".xlsx") ||
                     arquivoSelecionado.Extensao.Contains(".xlsm") ||
                     arquivoSelecionado.Extensao.Contains(".xlsb") ||
                     arquivoSelecionado.Extensao.Contains(".xltm") ||
                     arquivoSelecionado.Extensao.Contains(".xls") ||
                     arquivoSelecionado.Extensao.Contains(".xlt") ||
                     arquivoSelecionado.Extensao.Contains(".xltx") ||
                     arquivoSelecionado.Extensao.Contains(".ods") ||
                     arquivoSelecionado.Extensao.Contains(".stc") ||
                     arquivoSelecionado.Extensao.Contains(".sxc") ||
                     arquivoSelecionado.Extensao.Contains(".ots") || arquivoSelecionado.Extensao.Contains(".csv"))
            {
                tbOCR.IsEnabled = false;
                tbFaces.IsEnabled = false;
                tbObjetos.IsEnabled = false;
                mostrarTextoIndexado = true;

                grdcTextoIndexado.Width = new System.Windows.GridLength(0.0);
                grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
                AcessarViewer(4, separador: false);
                SheetViewer.Open(arquivoSelecionado.Caminho);
                if (!arquivoSelecionado.Legivel)
                {
                    return;
                }

                mostrarTextoIndexado = false;
                gsSeparador.Visibility = System.Windows.Visibility.Visible;
                grdcTextoIndexado.Width = new System.Windows.GridLength(425.0);
                grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
            }
            else if (arquivoSelecionado.Categoria == Categoria.Programa && arquivoSelecionado.Legivel)
            {
                grdcTextoIndexado.Width = new System.Windows.GridLength(425.0);
                grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
                AcessarViewer(5);
                CodeViewer.LoadFile(arquivoSelecionado.Caminho);
            }
        }

        if (arquivoSelecionado.Legivel || arquivoSelecionado.OCR != null)
        {
            // Reached only with readable or OCR text and the flag still false. Here the search
            // panel is shown and the indexed text is loaded.
            if (!mostrarTextoIndexado)
            {
                stkPainelDePesquisa.Visibility = System.Windows.Visibility.Visible;
                if (arquivoSelecionado.Categoria == Categoria.Imagem)
                {
                    imgFoto.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    imgFoto.Visibility = System.Windows.Visibility.Collapsed;
                }

                // A visible imgFoto means an image file, so the text column sits at 425 pixels
                // beside it.
                if (imgFoto.Visibility == System.Windows.Visibility.Visible)
                {
                    gbVisualizar.Visibility = System.Windows.Visibility.Visible;
                    grdcTextoIndexado.Width = new System.Windows.GridLength(425.0);
                    grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
                    gsSeparador.Visibility = System.Windows.Visibility.Visible;
                }
                else if (arquivoSelecionado.Categoria != Categoria.Programa &&
                         arquivoSelecionado.Categoria != Categoria.Documento ||
                         arquivoSelecionado.Extensao == ".txt" || arquivoSelecionado.Extensao == ".odt")
                {
                    grdcTextoIndexado.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
                    grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0);
                    gsSeparador.Visibility = System.Windows.Visibility.Collapsed;
                }

                // When no loaded collection holds an evidence whose GUID matches the file's
                // Evidencia, the method returns before the indexed-text lookup.
                if (Colecoes.SelectMany((Colecao x) => x.Evidencias)
                        .FirstOrDefault((Evidencia x) => x.EntidadeEvidencia.Guid == arquivoSelecionado.Evidencia) == null)
                {
                    return;
                }

                string indexacaoDoArquivo = IndexacaoDosArquivos[arquivoSelecionado.Caminho];
                rtbTextoIndexado.Document.Blocks.Clear();
                // The progress bar is set up with a total of 1, updated once, and closed after the
                // paragraph is inserted.
                ucProgressBar.InicializarProgressBar(Lang.Label("Carregando"), 1);
                ucProgressBar.AtualizarProgresso(Lang.Label("Carregando"));
                RichTextBoxHelper.InserirParagrafo(rtbTextoIndexado, indexacaoDoArquivo);
                // Blocks the calling thread for 745 ms between showing the progress bar and
                // finishing it.
                System.Threading.Thread.Sleep(745);
                ucProgressBar.FinalizarProgresso();
                return;
            }
        }
        else
        {
            // With no readable text and no OCR, the search panel and all viewers are hidden,
            // including the separator.
            stkPainelDePesquisa.Visibility = System.Windows.Visibility.Collapsed;
            LiberandoViewers(semSeparador: true);
            if (arquivoSelecionado.Categoria == Categoria.Imagem)
            {
                // An image whose MimeType is not in ForenseHelper.FormatosImagens and is none of
                // the three listed values gets the invalid-format message across the full width in
                // place of the picture.
                if (!ForenseHelper.FormatosImagens.Contains(arquivoSelecionado.MimeType) && !(arquivoSelecionado.MimeType == ".jfif") &&
                    !(arquivoSelecionado.MimeType == ".xml") && !(arquivoSelecionado.MimeType == ".bin"))
                {
                    imgViewer.Visibility = System.Windows.Visibility.Collapsed;
                    RichTextBoxHelper.LimparTexto(rtbTextoIndexado);
                    RichTextBoxHelper.InserirParagrafo(rtbTextoIndexado,
                        Lang.Message(
                            "Formato_original_invalido_valido_somente_os_formatos_jpg_jpeg_bmp_png_sao_validos_Se_o_arquivo_for_algum_desses_formato_entao_teve_o_formatos_adulterado_nao_sendo_verdadeiramente_um_formato_valido_ML"));
                    grdcTextoIndexado.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
                    grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0);
                    return;
                }

                // The image branch above already set imgViewer.Source for every Imagem file, so
                // re-showing imgViewer displays that bitmap across the full width.
                imgViewer.Visibility = System.Windows.Visibility.Visible;
                grdcTextoIndexado.Width = new System.Windows.GridLength(1.0);
                grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
                return;
            }

            // Reached by non-image files with no text whose branch did not return early, such as
            // non-legible programs or other categories. They get the unavailable message across
            // the full width.
            gsSeparador.Visibility = System.Windows.Visibility.Collapsed;
            grdcImagemVisualizacao.Width = new System.Windows.GridLength(1.0);
            grdcTextoIndexado.Width = new System.Windows.GridLength(1.0, System.Windows.GridUnitType.Star);
            RichTextBoxHelper.LimparTexto(rtbTextoIndexado);
            RichTextBoxHelper.InserirParagrafo(rtbTextoIndexado, Lang.Message("Visualizacao_Indisponivel"));
        }
    }

    //
    // Resumo:
    //     Gets the Collection of the Evidence.
    //     Obtém a Coleção da Evidência.
    //
    // Parâmetros:
    //   evidencia:
    //     The Evidence.
    //     A evidência.
    //
    // Retorna:
    //     The Collection from Evidence.
    //     A Coleção da Evidência.
    private Colecao? GetColecaoDaEvidencia(Evidencia evidencia)
    {
        // Matches on the collection GUID that the evidence stores. Returns the first match, or
        // null when no loaded collection has it.
        return Colecoes.FirstOrDefault((Colecao x) => x.EntidadeColecao.Guid == evidencia.Colecao);
    }

    //
    // Resumo:
    //     Gets the collection from the collection ID.
    //     Obtém a coleção através do ID da coleção.
    //
    // Parâmetros:
    //   guidColecao:
    //     The ID of the collection.
    //     O ID da coleção.
    //
    // Retorna:
    //     The collection.
    //     A coleção.
    private Colecao? GetColecaoDaEvidencia(string guidColecao)
    {
        // Same lookup as the overload above, but keyed directly by the GUID string.
        return Colecoes.FirstOrDefault((Colecao x) => x.EntidadeColecao.Guid == guidColecao);
    }

    //
    // Resumo:
    //     Adds a collection to the environment.
    //     Adiciona uma coleção ao ambiente.
    private void AdicionarColecao()
    {
        // Requires at least one loaded collection and a selected tree item before the dialog is
        // opened.
        if (Colecoes.Count < 1 || tvAmbienteDeTrabalho.SelectedItem == null)
        {
            CbMessageBox.Show(Lang.Message("Crie_um_ambiente_para_poder_adicionar_uma_colecao"), Lang.Label("Colecao"));
            return;
        }

        var newColecao = new NovaColecao(Ambiente, this);
        bool? dialogResult = newColecao.ShowDialog();
        // Both a cancelled dialog and one closed without a result leave everything unchanged.
        if (!dialogResult.HasValue || dialogResult != true)
        {
            return;
        }

        FoiEditado = true;
        System.Windows.Application.Current.Dispatcher.Invoke((System.Action)delegate
        {
            if (Ambiente.NomeDoAmbiente != null)
            {
                // The trailing asterisk marks the environment as having unsaved changes; without a
                // name, the localized default label is used.
                tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*",
                    "ExploradorArquivos_Cor");
            }
            else
            {
                tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*",
                    "ExploradorArquivos_Cor");
            }
        });

        // Example: with 3 collections after the add, Contador becomes 5 if a collection was ever
        // deleted, otherwise 4. ColecaoFoiExcluida is not reset here.
        if (ColecaoFoiExcluida)
        {
            Contador = Colecoes.Count + 2;
        }
        else
        {
            Contador = Colecoes.Count + 1;
        }
    }

    //
    // Resumo:
    //     Edit the selected collection.
    //     Edita a coleção selecionada.
    private void EditarColecaoSelecionada()
    {
        // The selection must be a TreeViewItem whose Tag is a Colecao; both failures show the same
        // message.
        if (!(tvAmbienteDeTrabalho.SelectedItem is System.Windows.Controls.TreeViewItem colecaoSelecionada))
        {
            CbMessageBox.Show(Lang.Message("Selecione_uma_colecao_para_editar"));
            return;
        }

        if (!(colecaoSelecionada.Tag is Colecao colecao))
        {
            CbMessageBox.Show(Lang.Message("Selecione_uma_colecao_para_editar"));
            return;
        }

        var editarColecao = new EditarColecao(colecao, Colecoes);
        bool? dialogResult = editarColecao.ShowDialog();
        if (!dialogResult.HasValue || dialogResult != true)
        {
            return;
        }

        FoiEditado = true;
        if (Ambiente.NomeDoAmbiente != null)
        {
            tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*", "ExploradorArquivos_Cor");
        }
        else
        {
            tviAmbiente.Header = new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*",
                "ExploradorArquivos_Cor");
        }

        // The tree item is rebuilt from colecao.Nome after the dialog, so a rename made in the
        // dialog appears in the tree.
        colecaoSelecionada.Header = new UCTreeViewItem(colecao.Nome, "EA_Colecao");
    }

    //
    // Resumo:
    //     Deletes the selected Collection.
    //     Exclui a Coleção selecionada.
    private void ExcluirColecao()
    {
        // Declared outside the delegate and assigned inside Dispatcher.Invoke, so the selection is
        // read on the UI thread.
        System.Windows.Controls.TreeViewItem? colecaoSelecionada = null;
        Colecao? colecao = null;
        // Expects a selected tree item whose Tag is a Colecao. The collection is removed from the
        // window list, the environment, its path list and the tree, and then its file is deleted
        // from disk.
        System.Windows.Application.Current.Dispatcher.Invoke(delegate
        {
            colecaoSelecionada = (tvAmbienteDeTrabalho.SelectedItem as System.Windows.Controls.TreeViewItem);
            var treeViewItem = colecaoSelecionada;
            colecao = (treeViewItem?.Tag as Colecao);
            Colecoes.Remove(colecao);
            Ambiente.Colecoes.Remove(colecao);
            Ambiente.CaminhosDasColecoes.Remove(colecao.ArquivoDaColecao);
            tviAmbiente.Items.Remove(colecaoSelecionada);
            // File.Delete does not throw when the file is already missing.
            System.IO.File.Delete(colecao.ArquivoDaColecao);
            foreach (var evidencia in colecao.Evidencias)
            {
                foreach (var arquivoDaEvidencia in evidencia.ArquivosDaEvidencia)
                {
                    // The indexed text of every file of every evidence in the deleted collection
                    // is dropped, so IndexacaoDosArquivos keeps only paths from remaining
                    // collections.
                    IndexacaoDosArquivos.Remove(arquivoDaEvidencia.Caminho);
                }
            }

            FoiEditado = true;
            if (DisponivelParaLigacoes.Count > 0)
            {
                // Runs after Colecoes.Remove, so it keeps only files whose Evidencia GUID still
                // belongs to a remaining collection; files of the deleted collection's evidence
                // are removed.
                DisponivelParaLigacoes.RemoveAll((ArquivoEvidencia z) => !(from b in Colecoes.SelectMany(
                        (Colecao e) => e.Evidencias)
                    select b.EntidadeEvidencia.Guid).Contains(z.Evidencia));
            }

            if (Ambiente.NomeDoAmbiente != null)
            {
                tviAmbiente.Header = new UCTreeViewItem(Ambiente.NomeDoAmbiente + "*",
                    "ExploradorArquivos_Cor");
            }
            else
            {
                tviAmbiente.Header =
                    new UCTreeViewItem(Lang.Label("Novo_Ambiente") + "*", "ExploradorArquivos_Cor");
            }

            // This flag makes the next AdicionarColecao set Contador to the count plus 2.
            ColecaoFoiExcluida = true;
            // ZerarTabItems calls Dispatcher.Invoke again; on the owning UI thread that runs at
            // once, so the panel is reset before the grid is rebound.
            ZerarTabItems();
            RemoverSplash();
            TravarTreeView();
            // Setting ItemsSource to null first forces the grid to rebind even when
            // ArquivosDoAmbiente is the same instance. The tree stays locked during the rebinding.
            dtDados.ItemsSource = null;
            dtDados.ItemsSource = ArquivosDoAmbiente;
            DestravarTreeView();
        });
    }
}
