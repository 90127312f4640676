/*
 * Handles the ribbon commands of the link-analysis window, all working on the window's Board, its
 * database link ArquivoCaseboardBoard and the Board.Editado flag. Before the board is cleared or
 * replaced, the file handlers decide whether to save to the current path, to the database record
 * or through a Save As dialog. Boards are written as ciphered JSON text, and opening a file
 * reverses that. The clipboard and font handlers act on the selected entities and links, record
 * one undo entry unless AlterandoSelecaoBoard is set, reformat each label and redraw it. Export
 * renders the board through BoardToBitmap to an image file, the clipboard or a Word report, and
 * every handler shows any exception in a message box.
 */
using _solrezo.Caseboard.Entities;
using System.ComponentModel;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.Caseboard.DAL;
using _solrezo.Languages;
using System.Windows;
using _solrezo.Caseboard.BLL;
using _solrezo.UTILS;
using System;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseDeVinculos : INotifyPropertyChanged
    {
        #region Eventos da Ribbon

            #region Grupo Arquivos

                //Novo
                private void btnNovo_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    // The prompt appears when the board holds anything worth keeping: visual
                    // entities, a file path, a database record or unsaved edits. With none of
                    // these, the board is cleared without asking.
                    try
                    {
                        //Dialogo para salvar antes de limpar
                        if ((Board.GetEntidadesVisuais().Any() || !string.IsNullOrEmpty(Board.Path) || ArquivoCaseboardBoard != null || Board.Editado))
                        {
                            // Yes saves and then clears, and No clears without saving. Cancel, or
                            // a save whose dialog is dismissed, leaves the board as it was.
                            var result = CbMessageBox.Show(Lang.Message("Deseja_salvar_suas_alteracoes_neste_arquivo"), Lang.Label("Salvar_alteracoes"), MessageBoxBotao.ConfirmacaoCancelar,MessageBoxImagem.Pergunta);
                            if (result == MessageBoxResult.Cancel)
                                return;
                            // The save target is tried in this order: existing path, then database
                            // record, then Save As. If Yes is chosen but Editado is false and
                            // there are no entities, for example a path-bound board with no
                            // changes, no branch runs and nothing is written before clearing.
                            if (result == MessageBoxResult.Yes)
                            {
                                //Se já tem caminho do arquivo, salva direto
                                if (!string.IsNullOrEmpty(Board.Path) && Board.Editado)
                                {
                                    // SalvarArquivo returns true or throws. An exception skips the
                                    // clearing below and lands in the catch, so the board is kept.
                                    if (!SalvarArquivo()) return;
                                }
                                //Se tiver save no banco, salva direto
                                else if (ArquivoCaseboardBoard != null && Board.Editado)
                                {
                                    // A false result from the database save stops the command, so
                                    // the unsaved board is not cleared.
                                    if (!SalvarNoBanco()) return;
                                }
                                //Assim, salvo como pois é um novo arquivo
                                else if ((Board.GetEntidadesVisuais().Any() || Board.Editado))
                                {
                                    // Save As returns false when its dialog is cancelled, and that
                                    // also stops the reset.
                                    if (!SalvarArquivoComo()) return;
                                }
                            }
                        }

                        //Zera board
                        Board.ZerarBoard();

                        //Verifica se está aberta sidebar. Caso sim, fecha
                        if (colunaPropriedades.Width.Value > 0)
                            FecharSideBar();

                        // Signals the changed item collection after the reset, the same step taken
                        // after opening a file and after deleting the selection.
                        ColecaoDeItensAlterada();
                        // Cleared last, so the emptied board no longer counts as edited when a
                        // later New or Open checks the flag.
                        Board.Editado = false;
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including one thrown by a save, is shown as an error, and
                        // the board stays in whatever state was reached.
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Abrir arquivo
                private void btnAbrirArquivo_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    // Unlike New, this prompt only appears when the board is bound to a file path
                    // or a database record and also has unsaved edits. An edited board with
                    // neither is replaced without asking.
                    try
                    {
                        //Dialogo perguntando se quer salvar alterações no arquivo
                        if (!string.IsNullOrEmpty(Board.Path) || ArquivoCaseboardBoard != null)
                        {
                            if (Board.Editado)
                            {
                                // Same three-way dialog as New: Cancel abandons the open, No
                                // continues without saving, Yes saves first.
                                var result = CbMessageBox.Show(Lang.Message("Deseja_salvar_suas_alteracoes_neste_arquivo"), Lang.Label("Salvar_alteracoes"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                                if (result == MessageBoxResult.Cancel)
                                    return;
                                // Editado is already known to be true here, so the save target
                                // depends on the path first and then on the database record.
                                if (result == MessageBoxResult.Yes)
                                {
                                    //Se já tem caminho do arquivo, salva direto
                                    if (!string.IsNullOrEmpty(Board.Path) && Board.Editado)
                                    {
                                        // An exception from the save goes to the catch, so the
                                        // file dialog is never shown and the current board stays.
                                        if (!SalvarArquivo()) return;
                                    }
                                    //Se tiver save no banco, salva direto
                                    else if (ArquivoCaseboardBoard != null && Board.Editado)
                                    {
                                        // If the database save reports failure, the open is
                                        // abandoned before any dialog.
                                        if (!SalvarNoBanco()) return;
                                    }
                                    //Assim, salvo como pois é um novo arquivo
                                    else if (Board.Editado)
                                    {
                                        if (!SalvarArquivoComo()) return;
                                    }
                                }
                            }
                        }

                        //Abre dialogo para o cara escolher qual arquivo quer
                        System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog
                        {
                            Filter = Lang.Label("Arquivo_de_Diagrama_Caseboard_cbb"),
                            DefaultExt = ".cbb",
                            Multiselect = false
                        };

                        // Only one file can be picked, and cancelling the dialog leaves the
                        // current board untouched.
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // The file is read, deciphered with the same key string SalvarArquivo
                            // uses, and parsed before ZerarBoard runs. An unreadable or malformed
                            // file therefore throws into the catch with the old board still
                            // intact.
                            using (new WaitCursor())
                            {
                                //Deserializa arquivo
                                Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(SEC.Crypto4sec.Decifrar(System.IO.File.ReadAllText(dialog.FileName), "CHAVE_ARQUIVO_CBB"));
                        
                                //Zera board
                                Board.ZerarBoard();

                                //Verifica se está aberta sidebar. Caso sim, fecha
                                if (colunaPropriedades.Width.Value > 0)
                                    FecharSideBar();

                                //Desserializa
                                Serializador.DesserializarBoard(Board, json);
                                // Refreshes after the board has been refilled, as New does after
                                // clearing it.
                                ColecaoDeItensAlterada();

                                //Pega informações do arquivo
                                Board.Path = dialog.FileName;
                                // Path, name and database fields are set after deserializing, so
                                // these assignments are what the board holds afterwards.
                                FileInfo fInfo = new FileInfo(Board.Path);
                                // Nome is the file name without its extension, e.g. a file named
                                // "rede.cbb" gives "rede".
                                Board.Nome = fInfo.Name.Replace(fInfo.Extension, "");
                                // Zeroing IdBanco and dropping ArquivoCaseboardBoard detaches the
                                // board from any database record. The save prompts in New and Open
                                // then write back to this file path.
                                Board.IdBanco = 0;
                                ArquivoCaseboardBoard = null;
                                // The loaded board matches the file on disk, so it starts
                                // unedited.
                                Board.Editado = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Read, decipher and parse errors raised before ZerarBoard leave the
                        // previous board as it was.
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Salvar arquivo
                private void btnSalvarArquivo_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    // The boolean result of either save is not needed here, because a cancelled
                    // Save As simply leaves the board unchanged.
                    try
                    {
                        //Se o arquivo já tiver um caminho, salva direto
                        if (!string.IsNullOrEmpty(Board.Path))
                        {
                            // With an existing path, the file is overwritten without a dialog,
                            // even when Editado is false.
                            SalvarArquivo();
                        }
                        else //senao, chama salvar como
                        {
                            // With no path yet, the user must pick a location and name.
                            SalvarArquivoComo();
                        }
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Salvar arquivo como
                private void btnSalvarArquivoComo_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    // Save As always opens the dialog, so it can also write a path-bound board to
                    // a different file.
                    try
                    {
                        //Chama salvar como
                        SalvarArquivoComo();
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Metodo para salvar o arquivo
                private bool SalvarArquivo()
                {
                    // Stamps the current time and the logged-in user's id, or -1 when nobody is
                    // logged in, before serializing, so the stamp goes into the file.
                    Board.DataHoraCriacao = DateTime.Now;
                    Board.UsuarioIdCriacao = App.UsuarioLogado != null ? App.UsuarioLogado.UsuarioID : -1;

                    // Serializes the board to JSON text and ciphers it with the key string that
                    // btnAbrirArquivo_Executed deciphers with. The two must match for saved files
                    // to reopen.
                    string cifrar = SEC.Crypto4sec.Cifrar(Serializador.SerializarBoard(Board).ToString(), "CHAVE_ARQUIVO_CBB");
                    // WriteAllText creates or overwrites the file at Board.Path, which callers
                    // check is non-empty before calling.
                    File.WriteAllText(Board.Path, cifrar);
                    // Cleared only after the write succeeds, so a failed write leaves the board
                    // marked as edited.
                    Board.Editado = false;
                    // Every return is true; failures reach the caller's catch as exceptions.
                    return true;
                }

                //Metodo para salvar o arquivo em um caminho em especifico
                private bool SalvarArquivoComo()
                {
                    //Dialogo do salvar pra escolher caminho e nome do arquivo
                    System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog
                                                                 {
                                                                     Filter     = Lang.Label("Arquivo_de_Diagrama_Caseboard_cbb"),
                                                                     AddExtension = true,
                                                                     DefaultExt = ".cbb"
                                                                 };
                    //Se já tem path já deixa pre-selecionado
                    if (!string.IsNullOrEmpty(Board.Path))
                    {
                        // Preselects the current folder and name, so Save As on a saved board
                        // starts next to the existing file.
                        FileInfo fInfo = new FileInfo(Board.Path);
                        dialog.InitialDirectory = fInfo.DirectoryName;
                        dialog.FileName = Board.Nome;
                    }

                    // Cancel returns false without touching the board, and New and Open use that
                    // to abort.
                    if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;

                    //Atrela caminho ao board
                    Board.Path = dialog.FileName;
                    // Nome becomes the chosen file name without its extension. AddExtension adds
                    // ".cbb" when the user types a name with none, e.g. typing "rede2" saves
                    // "rede2.cbb" and Nome becomes "rede2".
                    FileInfo info = new FileInfo(Board.Path);
                    Board.Nome = info.Name.Replace(info.Extension, "");
                    Board.DataHoraCriacao = DateTime.Now;
                    Board.UsuarioIdCriacao = App.UsuarioLogado != null ? App.UsuarioLogado.UsuarioID : -1;
                            
                    Board.DataHoraCriacao = new DateTime();
                    Board.UsuarioIdCriacao = 0;
                    // Clearing IdBanco and ArquivoCaseboardBoard detaches the board from its
                    // database record, so from now on it belongs to the chosen file path.
                    Board.IdBanco = 0;
                    ArquivoCaseboardBoard = null;

                    //Salva arquivo normal
                    var cifrado = SEC.Crypto4sec.Cifrar(Serializador.SerializarBoard(Board).ToString(), "CHAVE_ARQUIVO_CBB");
                    // Uses the same cipher key as SalvarArquivo and the open handler, so this file
                    // opens like any other .cbb.
                    File.WriteAllText(Board.Path, cifrado);

                    // Editado is cleared only once the write has succeeded.
                    Board.Editado = false;
                    return true;
                }


            #endregion

            #region Grupo Ferramentas

                //Importar Dados
                private void btnImportarDados_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    // The license check runs first, and the method returns before any window opens
                    // when the importer tool is not permitted.
                    try
                    {
                        //Verifica se uso da ferramenta 7 é permitido 
                        if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.Importador, true)) return;

                        // The importer receives this window and null; ShowDialog blocks until it
                        // is closed.
                        Importador importador = new Importador(this, null);
                        importador.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }


            #endregion   

            #region Grupo Area de Transferencia

                //Cortar Selecionados
                private void btnRecortar_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    try
                    {
                        // Each clipboard handler only forwards to the matching method of this
                        // window and reports any exception in a message box.
                        RecortarSelecionados();
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Copiar Selecionados
                private void btnCopiar_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    try
                    {
                        CopiarSelecionados();
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Colar copiado
                private void btnColar_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    try
                    {
                        ColarSelecionados();
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                #region Copiar Formatação

                    /// <summary>
                    /// Works as a toggle. When the mode is active it switches off and drops the
                    /// stored formatting; otherwise it captures the formatting of exactly one
                    /// selected item.
                    /// </summary>
                    private void btnCopiarFormatacao_Executed(object sender, ExecutedRoutedEventArgs e)
                    {
                        try
                        {
                            if (ColarFormatacaoAtivada)
                            {
                                // The flag, the button highlight and JFormatacaoCopiada are reset
                                // together so the three stay in step; btnEsc_Executed does the
                                // same.
                                ColarFormatacaoAtivada = false;
                                ucBtnCopiarFormatacao.Background = System.Windows.Media.Brushes.Transparent;
                                JFormatacaoCopiada = null;
                            }
                            else
                            {
                                //Se não está selecionado somente um elemento, não deixa ativar o Copiar Formatação
                                if (Board.GetEntidadesVisuaisSelecionadas().Count + Board.GetLigacoesVisuaisSelecionadas(true).Count != 1)
                                {
                                    // Example: two entities selected, or one entity plus one link,
                                    // gives a sum of 2 and shows this notice without activating
                                    // the mode.
                                    CbMessageBox.Show(Lang.Message("Selecione_somente_uma_entidade_ou_uma_ligacao_para_Copiar_Formatacao"), MessageBoxImagem.Informacao);
                                    return;
                                }
                                // The button stays light gray while the mode is active, and
                                // deactivation sets it back to transparent.
                                ColarFormatacaoAtivada = true;
                                ucBtnCopiarFormatacao.Background = System.Windows.Media.Brushes.LightGray;

                                //Pega dados do objeto copiado
                                if (Board.GetEntidadesVisuaisSelecionadas().Count > 0)
                                {
                                    // With exactly one item selected, only one of these branches
                                    // can hold. ObjetoFormatacaoCopiada records which kind the
                                    // JSON in JFormatacaoCopiada describes.
                                    ObjetoFormatacaoCopiada = TipoObjeto.Entidade;
                                    JFormatacaoCopiada = Serializador.SerializarEntidadeVisual(Board.GetEntidadesVisuaisSelecionadas().First());
                                }
                                else if (Board.GetLigacoesVisuaisSelecionadas(true).Count > 0)
                                {
                                    ObjetoFormatacaoCopiada = TipoObjeto.Ligacao;
                                    // Links are fetched with the argument true, as in the count
                                    // above, so the branch and the count agree.
                                    JFormatacaoCopiada = Serializador.SerializarLigacaoVisual(Board.GetLigacoesVisuaisSelecionadas(true).First());
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                        }
                    }

                    //Remover Selecionados
                    private void btnRemover_Executed(object sender, ExecutedRoutedEventArgs e)
                    {
                        try
                        {
                            // A wait cursor stays up while the selection is deleted and the
                            // collection is refreshed, as after New and Open.
                            using (new WaitCursor())
                            {
                                Board.ExcluirSelecionados();
                                ColecaoDeItensAlterada();
                            }
                        }
                        catch (Exception ex)
                        {
                            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                        }
                    }

                    //Cancelar estado no Copiar Formatação (ESC)
                    private void btnEsc_Executed(object sender, ExecutedRoutedEventArgs e)
                    {
                        try
                        {
                            // Escape only ends Copy Formatting mode by undoing exactly what
                            // activation set; when the mode is off it does nothing.
                            if (ColarFormatacaoAtivada)
                            {
                                ColarFormatacaoAtivada = false;
                                ucBtnCopiarFormatacao.Background = System.Windows.Media.Brushes.Transparent;
                                JFormatacaoCopiada = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                        }
                    }

                #endregion

            #endregion

            #region Grupo Exportar

                //Exportar Imagem
                private void btnExportarImagem_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    try
                    {
                        //Abre dialogo para o cara escolher onde salvar e o nome do arquivo
                        Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog()
                        {
                            DefaultExt = ".png",
                            Filter = "PNG Image|*.png|JPeg Image|*.jpg|Bitmap Image|*.bmp|Gif Image|*.gif"
                        };

                        // The filter offers PNG, JPEG, BMP and GIF. DefaultExt ".png" is used when
                        // the user types a name without an extension.
                        if (dialog.ShowDialog() == true)
                        {
                            //Pega a extensão escolhida pelo cara
                            string extension = System.IO.Path.GetExtension(dialog.FileName);
                            // The chosen extension selects the encoder, and each case renders the
                            // board anew with BoardToBitmap. File.Create overwrites an existing
                            // file of the same name, and the match is on the exact lowercase
                            // extension text.
                            switch (extension)
                            {
                                case ".jpg":
                                    System.Windows.Media.Imaging.JpegBitmapEncoder jpgEncoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                                    jpgEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(BoardToBitmap()));
                                    using (System.IO.Stream fileStream = System.IO.File.Create(dialog.FileName))
                                    {
                                        jpgEncoder.Save(fileStream);
                                    }

                                    break;
                                case ".png":
                                    System.Windows.Media.Imaging.PngBitmapEncoder pngEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                                    pngEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(BoardToBitmap()));
                                    using (System.IO.Stream fileStream = System.IO.File.Create(dialog.FileName))
                                    {
                                        pngEncoder.Save(fileStream);
                                    }

                                    break;
                                case ".bmp":
                                    System.Windows.Media.Imaging.BmpBitmapEncoder bmpEncoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
                                    bmpEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(BoardToBitmap()));
                                    using (System.IO.Stream fileStream = System.IO.File.Create(dialog.FileName))
                                    {
                                        bmpEncoder.Save(fileStream);
                                    }

                                    break;
                                case ".gif":
                                    System.Windows.Media.Imaging.GifBitmapEncoder gifEncoder = new System.Windows.Media.Imaging.GifBitmapEncoder();
                                    // BitmapFrame.Create wraps the render as the single frame, so
                                    // every format, GIF included, holds one image.
                                    gifEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(BoardToBitmap()));
                                    using (System.IO.Stream fileStream = System.IO.File.Create(dialog.FileName))
                                    {
                                        gifEncoder.Save(fileStream);
                                    }

                                    break;
                            }
                            CbMessageBox.Show(Lang.Message("Imagem_salva_com_sucesso"));
                        }

                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Exportar Imagem(na área de trasnferencia)
                private void btnExportarImagemAreaDeTransferencia_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    // Places the same high-resolution render used for file export on the Windows
                    // clipboard; a failure of the clipboard call lands in the catch.
                    try
                    {
                        //Joga board na area de transferencia do windows
                        System.Windows.Clipboard.SetImage(BoardToBitmap());
                        CbMessageBox.Show(Lang.Message("Imagem_copiada_para_a_area_de_transferencia"));
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Relatório Word: the parameters window chooses the standard attributes, empty data and the letterhead
                private void btnRelatorioWord_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    try
                    {
                        // Owner ties the dialog to this window, and any result other than true
                        // cancels the report.
                        RelatorioWordParametros parametros = new RelatorioWordParametros { Owner = this };
                        if (parametros.ShowDialog() != true) return;

                        // The report covers the selection, or the whole board when nothing is selected.
                        List<EntidadeVisual> entidadesVisuais = Board.GetEntidadesVisuaisSelecionadas();
                        // Example: with only one link selected, the report gets that link and an
                        // empty entity list. The whole board is used only when both lists are
                        // empty.
                        List<LigacaoVisual> ligacoesVisuais = Board.GetLigacoesVisuaisSelecionadas();
                        if (!entidadesVisuais.Any() && !ligacoesVisuais.Any())
                        {
                            entidadesVisuais = Board.GetEntidadesVisuais();
                            ligacoesVisuais = Board.GetLigacoesVisuais();
                        }
                        // The title is the board name, or the window title when the board has no
                        // name. The image always shows the whole board, even when the lists hold
                        // only the selection. The empty-data check box, the chosen standard
                        // attributes and the template path are passed as they stand.
                        WordHelper.CreateDocument(string.IsNullOrEmpty(Board.Nome) ? TituloJanela : Board.Nome, BoardToBitmap(), entidadesVisuais, ligacoesVisuais,
                            parametros.cbDadosVazios.IsChecked == true, parametros.GetAtributosPadraoSelecionados(), parametros.tbArquivoModelo.Text);
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Função utilizada para transformar o Board em bitmap (Exportar imagem)
                private System.Windows.Media.Imaging.RenderTargetBitmap BoardToBitmap()
                {
                    //Pega tamanho da tela
                    System.Windows.Size size = Board.RenderSize;

                    //Passa tamanho da tela de pixels para polegadas
                    double widthInInches = size.Width / 96.0;
                    // WPF sizes are in device-independent units of 1/96 inch, so dividing by 96
                    // gives inches.
                    double heightInInches = size.Height / 96.0;

                    //Converte as polegadas para pixels a 1000 DPI
                    double widthInPoints = widthInInches * 1000;
                    // At 1000 DPI each side grows by about 10.4 times. For example, a 960 x 480
                    // board is 10 x 5 inches and gives a 10000 x 5000 pixel bitmap; at 4 bytes per
                    // Pbgra32 pixel that is about 200 MB.
                    double heightInPoints = heightInInches * 1000;

                    //Gera bitmap
                    System.Windows.Media.Imaging.RenderTargetBitmap renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(
                        (int)(widthInPoints), (int)(heightInPoints),
                        1000, 1000,
                        System.Windows.Media.PixelFormats.Pbgra32);

                    // Measure and Arrange lay the board out at its current RenderSize right before
                    // Render, which draws it at the bitmap's 1000 DPI so it fills the larger pixel
                    // size.
                    Board.Measure(size);
                    Board.Arrange(new Rect(size));
                    renderTargetBitmap.Render(Board);
                    return renderTargetBitmap;
                }

            #endregion

            #region Grupo Imprimir

                //Imprimir
                private void btnImprimir_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    try
                    {
                        CbMessageBox.Show(Lang.Message("Em_desenvolvimento"), MessageBoxImagem.Sorry);
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

            #endregion

            #region Grupo Formatar Fonte

                //Mudança da fonte
                private void CbNomeFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
                {
                    try
                    {
                        // The font handlers share one pattern: read the selected entities and
                        // links, return when both lists are empty, add one undo entry for the
                        // attribute before any label changes, then update, reformat and redraw
                        // each label. While AlterandoSelecaoBoard is true the change is still
                        // applied, but no undo entry is added.
                        var entidadesVisualSelecionadas = Board.GetEntidadesVisuaisSelecionadas();
                        var ligacoesVisualSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);
                        if (!entidadesVisualSelecionadas.Any() && !ligacoesVisualSelecionadas.Any())
                            return;

                        //Cast para pegar fonte
                        var comboBox = (ComboBox)sender;
                        if (comboBox == null)
                            return;

                        var fontFamily = (ComboBoxItem)comboBox.SelectedItem;
                        // With no selected item there is nothing to apply, and returning here,
                        // before the undo step, keeps an empty action out of the undo history.
                        if (fontFamily == null)
                            return;

                        //Salva a acao para desfazer a mudanca de fonte
                        if (!AlterandoSelecaoBoard)
                            Board.DesfazerRefazer.AddAcaoVisual(entidadesVisualSelecionadas, ligacoesVisualSelecionadas, AtributoVisual.NomeFonteTextoEtiqueta);

                        //Aplica a fonte
                        foreach (var ev in entidadesVisualSelecionadas)
                        {
                            // The label takes the first typeface of the chosen family. Entities
                            // are rebuilt with IniciarVisual and then drawn, while links only
                            // redraw with Desenhar(false).
                            ev.EtiquetaVisual.Fonte = fontFamily.FontFamily.GetTypefaces().First();
                            // Reformats with the label's own current text, so only the font
                            // changes.
                            ev.EtiquetaVisual.FormatarTexto(ev.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                            ev.IniciarVisual();
                            ev.Desenhar();
                        }
                        foreach (var lv in ligacoesVisualSelecionadas)
                        {
                            lv.EtiquetaVisual.Fonte = fontFamily.FontFamily.GetTypefaces().First();
                            lv.EtiquetaVisual.FormatarTexto(lv.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                            lv.Desenhar(false);
                        }

                        // Marks the board as edited, which makes New and Open offer to save.
                        Board.Editado = true;
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Mudança do tamanho da fonte
                private void CbTamanhoFonte_SelectionChanged(object sender, SelectionChangedEventArgs e)
                {
                    try
                    {
                        var entidadesVisualSelecionadas = Board.GetEntidadesVisuaisSelecionadas();
                        var ligacoesVisualSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);
                        if (!entidadesVisualSelecionadas.Any() && !ligacoesVisualSelecionadas.Any())
                            return;

                        //Cast para pegar o tamanho da fonte
                        var comboBox = (ComboBox)sender;
                        if (comboBox == null)
                            return;

                        var tamanhoFonteString = (ComboBoxItem)comboBox.SelectedItem;
                        if (tamanhoFonteString == null)
                            return;

                        //Salva a acao para desfazer a mudanca de tamanho
                        if (!AlterandoSelecaoBoard)
                            Board.DesfazerRefazer.AddAcaoVisual(entidadesVisualSelecionadas, ligacoesVisualSelecionadas, AtributoVisual.TamanhoFonteTextoEtiqueta);

                        //Aplica o tamanho da fonte
                        foreach (var ev in entidadesVisualSelecionadas)
                        {
                            // The item's content text is converted to an integer, e.g. an item
                            // showing "14" gives 14. A non-numeric item throws FormatException,
                            // which the catch reports. The conversion repeats for each selected
                            // entity and link.
                            ev.EtiquetaVisual.TamanhoFonte = Convert.ToInt32(tamanhoFonteString.Content.ToString());
                            ev.EtiquetaVisual.FormatarTexto(ev.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                            ev.IniciarVisual();
                            ev.Desenhar();
                        }
                        foreach (var lv in ligacoesVisualSelecionadas)
                        {
                            lv.EtiquetaVisual.TamanhoFonte = Convert.ToInt32(tamanhoFonteString.Content.ToString());
                            lv.EtiquetaVisual.FormatarTexto(lv.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                            lv.Desenhar(false);
                        }

                        Board.Editado = true;
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Mudanca de cor da fonte pela ribbon
                private void CppCorFonte_SelectedBrushChanged(object sender, Syncfusion.Windows.Tools.Controls.SelectedBrushChangedEventArgs e)
                {
                    try
                    {
                        // alterarCor gates both colour handlers; while it is false, picks in the
                        // palette leave the board unchanged.
                        if (!alterarCor)
                            return;

                        var entidadesVisualSelecionadas = Board.GetEntidadesVisuaisSelecionadas();
                        var ligacoesVisualSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);
                        if (!entidadesVisualSelecionadas.Any() && !ligacoesVisualSelecionadas.Any())
                            return;

                        var colorPicker = (Syncfusion.Windows.Tools.Controls.ColorPickerPalette)sender;
                        if (colorPicker == null)
                            return;

                        //Salva a acao para desfazer a mudanca de cor
                        if (!AlterandoSelecaoBoard)
                            Board.DesfazerRefazer.AddAcaoVisual(entidadesVisualSelecionadas, ligacoesVisualSelecionadas, AtributoVisual.CorFonteTextoEtiqueta);

                        //Aplica a cor da fonte
                        foreach (var ev in entidadesVisualSelecionadas)
                        {
                            // Entities of type EtiquetaEntreEntidades are reformatted with their
                            // own type plus their upper and lower texts, so all three parts are
                            // kept. Other entities, and every link, use the icon type with empty
                            // extra texts.
                            ev.EtiquetaVisual.Cor = colorPicker.SelectedBrush;
                            if(ev.TipoDeEntidade != TipoEntidade.EtiquetaEntreEntidades)
                                ev.EtiquetaVisual.FormatarTexto(ev.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                            else
                                ev.EtiquetaVisual.FormatarTexto(ev.EtiquetaVisual.TextoFormatado.Text, true, ev.TipoDeEntidade, ev.EtiquetaVisual.TextoFormatadoSuperior.Text, ev.EtiquetaVisual.TextoFormatadoInferior.Text);
                            ev.IniciarVisual();
                            ev.Desenhar();
                        }
                        foreach (var lv in ligacoesVisualSelecionadas)
                        {
                            lv.EtiquetaVisual.Cor = colorPicker.SelectedBrush;
                            lv.EtiquetaVisual.FormatarTexto(lv.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");

                            lv.Desenhar(false);
                        }

                        Board.Editado = true;
                        // Setting AlterandoCorPelaRibbon makes the next CppCorFonte_Executed call
                        // clear the flag and return without applying anything, so a pick already
                        // handled here is not applied and recorded a second time.
                        AlterandoCorPelaRibbon = true;
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Mudanca de cor da fonte pela ribbon MapaProprio
                private void CppCorFonte_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    try
                    {
                        if (!alterarCor)
                            return;

                        // The flag is used up here: each time it is set, exactly one call of this
                        // handler is skipped.
                        if (AlterandoCorPelaRibbon)
                        {
                            AlterandoCorPelaRibbon = false;
                            return;
                        }

                        var entidadesVisualSelecionadas = Board.GetEntidadesVisuaisSelecionadas();
                        var ligacoesVisualSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);
                        if (!entidadesVisualSelecionadas.Any() && !ligacoesVisualSelecionadas.Any())
                            return;

                        var parametro = e.Parameter;
                        // Only a ColorSelectedCommandArgs parameter carries a brush; any other
                        // parameter leaves the board and Editado untouched.
                        if (parametro is Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)
                        {
                            //Salva a acao para desfazer a mudanca de cor
                            if (!AlterandoSelecaoBoard)
                                Board.DesfazerRefazer.AddAcaoVisual(entidadesVisualSelecionadas, ligacoesVisualSelecionadas, AtributoVisual.CorFonteTextoEtiqueta);

                            foreach (var ev in entidadesVisualSelecionadas)
                            {
                                ev.EtiquetaVisual.Cor = ((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)parametro).Brush;
                                if (ev.TipoDeEntidade != TipoEntidade.EtiquetaEntreEntidades)
                                    ev.EtiquetaVisual.FormatarTexto(ev.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                                else
                                    ev.EtiquetaVisual.FormatarTexto(ev.EtiquetaVisual.TextoFormatado.Text, true, ev.TipoDeEntidade, ev.EtiquetaVisual.TextoFormatadoSuperior.Text, ev.EtiquetaVisual.TextoFormatadoInferior.Text);

                                ev.IniciarVisual();
                                ev.Desenhar();
                            }
                            foreach (var lv in ligacoesVisualSelecionadas)
                            {
                                lv.EtiquetaVisual.Cor = ((Syncfusion.Windows.Tools.Controls.ColorSelectedCommandArgs)parametro).Brush;
                                lv.EtiquetaVisual.FormatarTexto(lv.EtiquetaVisual.TextoFormatado.Text, true, TipoEntidade.Icone, "", "");
                                lv.Desenhar(false);
                            }

                            Board.Editado = true;
                            AlterandoCorPelaRibbon = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

                //Mudança de Negrido
                private void btnEtiquetaNegrito_Executed(object sender, ExecutedRoutedEventArgs e)
                {
                    try
                    {
                        var entidadesVisualSelecionadas = Board.GetEntidadesVisuaisSelecionadas();
                        var ligacoesVisualSelecionadas = Board.GetLigacoesVisuaisSelecionadas(true);
                        if (!entidadesVisualSelecionadas.Any() && !ligacoesVisualSelecionadas.Any())
                            return;

                        //Pegando os possiveis negritos com base no primeiro Visual selecionado
                        bool novoNegrito = true;
                        // The new bold state is the opposite of the first selected entity's, or of
                        // the first link's when no entity is selected, and it is applied to all.
                        // For example, if the first entity in the list is bold and the second is
                        // plain, both become plain.
                        if (entidadesVisualSelecionadas.Any())
                            novoNegrito = entidadesVisualSelecionadas.First().EtiquetaVisual.Negrito == false;
                        else if (ligacoesVisualSelecionadas.Any())
                            novoNegrito = ligacoesVisualSelecionadas.First().EtiquetaVisual.Negrito == false;

                        //Salva a acao para desfazer a mudanca de negrito
                        if (!AlterandoSelecaoBoard)
                            Board.DesfazerRefazer.AddAcaoVisual(entidadesVisualSelecionadas, ligacoesVisualSelecionadas, AtributoVisual.NegritoTextoEtiqueta);

                        //Aplica o negrito aos VisualSelcionados
                        foreach (var ev in entidadesVisualSelecionadas)
                        {
                            ev.EtiquetaVisual.Negrito = novoNegrito;

                            //Forma o texto novamente para remontar o texto formatado baseando-se no texto formatado novo
                            ev.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");

                            ev.IniciarVisual();
                            ev.Desenhar();
                        }
                        foreach (var lv in ligacoesVisualSelecionadas)
                        {
                            lv.EtiquetaVisual.Negrito = novoNegrito;

                            //Forma o texto novamente para remontar o texto formatado baseando-se no texto formatado novo
                            lv.EtiquetaVisual.FormatarTexto(null, true, TipoEntidade.Icone, "", "");


                            lv.Desenhar(false);  
                        }

                        //Aplica ou retira a cor do botao Negrito
                        ucFormatarFonte.btnNegrito.Background = (novoNegrito == true ? Brushes.LightGray : Brushes.Transparent);

                        // Marked as edited only after every label has been updated and the button
                        // reflects the new state.
                        Board.Editado = true;
                    }
                    catch (Exception ex)
                    {
                        CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                    }
                }

            #endregion

        #endregion
    }
}
