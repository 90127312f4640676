/*
 * Holds the chart window's command handlers for saving and opening chart sets, exporting,
 * printing, adding watermarks, arranging and deleting charts. All of them work on the UCGrafico
 * controls placed on cnvAreaGraficos. The save handlers first copy each control's canvas position
 * and size into the ConfiguracoesGrafico held in its chart's Tag. They then serialize
 * Configuracoes to JSON, encrypt it with ChaveCriptografia, and write it to a .cbg file, a .cbgm
 * model file, or a database record as UTF-8 bytes. The open handlers reverse those steps and pass
 * the result to AbrirGraficos. ArquivoGraficoPath, ArquivoBancoDeDados and
 * ArquivoModeloGraficoPath remember the current targets between calls.
 */
using _solrezo.UTILS;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using Microsoft.Win32;
using Syncfusion.Windows.Shared;
using Syncfusion.UI.Xaml.Charts;
using PrintDialog = System.Windows.Controls.PrintDialog;
using System.IO;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para GraficoMain.xam
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Key passed to every Crypto4sec.Cifrar and Decifrar call in these handlers, so content
        /// saved here can be read back by the open handlers only while this value stays the same.
        /// </summary>
        private const string ChaveCriptografia = "CHAVE_CRIPTOGRAFIA_PLACEHOLDER";

        #region Métodos ============================================================================


        /// <summary>
        /// Asks for a .cbg path on every call and writes the encrypted chart set there, replacing
        /// any existing file with that name.
        /// </summary>
        private void btnSalvarComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                /*Configurações Arquivo*/
                foreach (var itemCanvas in  cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    // Each UCGrafico carries one SfChart, and the chart's Tag holds its
                    // configuration object; this is where the geometry below is written.
                    var graficoUc = (SfChart)ObjetoVisualHelper.FindVisualChildren<SfChart>(itemCanvas).FirstOrDefault();
                    var configuracaoGrafico = (ConfiguracoesGrafico)graficoUc.Tag;
                    
                    // Copies the live canvas geometry into the configuration, so that positions
                    // and sizes changed by dragging or resizing are included in the serialized
                    // output.
                    configuracaoGrafico.PosicaoX = Canvas.GetLeft(itemCanvas);
                    configuracaoGrafico.PosicaoY = Canvas.GetTop(itemCanvas);
                    configuracaoGrafico.Altura = itemCanvas.ActualHeight;
                    configuracaoGrafico.Largura= itemCanvas.ActualWidth;
                }

                // Saving is refused only when both the entity list and the link list are empty;
                // the geometry copy above has already run by then.
                if (!Configuracoes.ListaEntidades.Any() && !Configuracoes.ListaLigacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_informacao_para_ser_salva"),MessageBoxImagem.Informacao);
                    return;
                }

                var stDialog = new SaveFileDialog();
                stDialog.Filter = $"{Lang.Label("Arquivo_de_Grafico_Caseboard")}|*.cbg;";
                stDialog.AddExtension = true;
                stDialog.DefaultExt = ".cbg";

                // Cancelling the dialog returns before any path is stored or any file is written.
                if (!stDialog.ShowDialog().Value)
                    return;

                // Stored before the write, so the path is kept even if encryption or writing fails
                // afterwards; the open-from-database error message also reads this field.
                ArquivoGraficoPath = stDialog.FileName;

                // The false flag is the one also used for database saves, while model files use
                // true.
                var configJson = Serializador.SerializarGrafico(Configuracoes, false).ToString();
                var valorCifrado = Crypto4sec.Cifrar(configJson, ChaveCriptografia);

                // The file holds the encrypted text, not JSON, and the open handlers decrypt it
                // before parsing.
                File.WriteAllText(ArquivoGraficoPath, valorCifrado);
                CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Loads a chart set from a database record chosen in ExploradorCaseboard and makes that
        /// record the target of later plain database saves.
        /// </summary>
        private void btnAbrirDoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // When no user is logged in, the method returns quietly here, and the finally
                // block still resets the cursor.
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                var arquivoCaseboardWindow = new ExploradorCaseboard(Ferramenta.Grafico, true, true)
                {
                    TituloJanela = Lang.Label("Abrir"),
                    Owner = this
                };
                arquivoCaseboardWindow.Owner = this;

                // Any dialog result other than true counts as a cancel: AlocarArrasteAqui is
                // called and nothing is loaded.
                if (arquivoCaseboardWindow.ShowDialog() != true)
                {
                    AlocarArrasteAqui();
                    return;
                }

                // Runs only after a confirmed dialog, before the selection is checked, so a
                // confirmed dialog with no selected file still removes ucArrasteAqui.
                cnvAreaGraficos.Children.Remove(ucArrasteAqui);

                if (arquivoCaseboardWindow.ArquivoSelecionado is null) return;
                _ = new WaitCursor(TipoCursor.Grafico);

                // The record's bytes are the UTF-8 form of the encrypted text written by the
                // database save handlers, so decoding and decryption reverse those steps in order.
                var caminhoArquivoCifrado = Crypto4sec.Decifrar(Encoding.UTF8.GetString(arquivoCaseboardWindow.ArquivoSelecionado.ArquivoBinario), ChaveCriptografia);
                var arquivoJson = JObject.Parse(caminhoArquivoCifrado);
        
                // If decryption, parsing or deserialization throws, ArquivoBancoDeDados keeps its
                // previous record and the catch shows the corrupt-file message.
                var novasConfiguracoes = Serializador.DesserializarGrafico(arquivoJson, App.ConfiguracaoCaseboard.PaletasPersonalizadas);
                // The record becomes the save target only once its content has been read.
                ArquivoBancoDeDados = arquivoCaseboardWindow.ArquivoSelecionado;

                AbrirGraficos(novasConfiguracoes);
            }
            catch (Exception ex)
            {
                // Every failure in this method ends here with the same invalid-or-corrupt-file
                // message, whatever the actual cause.
                CbMessageBox.Show($"{Lang.Message("Erro_ao_carregar_os_dados_do_arquivo_p0", ArquivoGraficoPath)}\n{Lang.Message("Arquivo_incorreto_ou_corrompido")}", Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
            finally
            {
                // Runs after success, failure and the early returns alike, so the wait cursor
                // never stays on screen.
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Saves to the database: it inserts a new record when none is current, and otherwise
        /// overwrites the current record without showing a dialog.
        /// </summary>
        private void btnSalvarNoBanco_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The login check comes first, so an anonymous user never triggers the geometry
                // copy or the empty-content message.
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                foreach (var itemCanvas in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    var graficoUc = (SfChart)ObjetoVisualHelper.FindVisualChildren<SfChart>(itemCanvas).FirstOrDefault();
                    var configuracaoGrafico = (ConfiguracoesGrafico)graficoUc.Tag;

                    configuracaoGrafico.PosicaoX = Canvas.GetLeft(itemCanvas);
                    configuracaoGrafico.PosicaoY = Canvas.GetTop(itemCanvas);
                    configuracaoGrafico.Altura = itemCanvas.ActualHeight;
                    configuracaoGrafico.Largura = itemCanvas.ActualWidth;
                }

                if (!Configuracoes.ListaEntidades.Any() && !Configuracoes.ListaLigacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_informacao_para_ser_salva"), MessageBoxImagem.Informacao);
                    return;
                }

                // A null value means the chart set was neither opened from nor saved to the
                // database in this session, so the user must name and place it first.
                if (ArquivoBancoDeDados == null)
                {
                    var exploradorCaseboard = new ExploradorCaseboard(Ferramenta.Grafico, false, false)
                    {
                        TituloJanela = Lang.Label("Salvar"),
                        Owner = this
                    };

                    // A cancelled dialog or an empty name ends the save with nothing written and
                    // no message.
                    if (exploradorCaseboard.ShowDialog() != true)
                        return;

                    if (string.IsNullOrEmpty(exploradorCaseboard.NomeArquivo))
                        return;

                    // Only creation fields are filled here; the alteration fields are set by the
                    // update branch on later saves.
                    var novoArquivo = new ArquivoCaseboard
                    {
                        NomeArquivo = exploradorCaseboard.NomeArquivo,
                        Publico = exploradorCaseboard.Publico,
                        Editavel = exploradorCaseboard.Editavel,
                        IDPasta = exploradorCaseboard.IDPastaSelecionada,
                        IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                        NomeUsuarioCriacao = App.UsuarioLogado.Login,
                        DataCriacao = DateTime.Now,
                        SegementacoesArquivo = exploradorCaseboard.SegmentacoesArquivo
                    };

                    var configJson = @Serializador.SerializarGrafico(Configuracoes, false).ToString();
                    var valorCifrado = Crypto4sec.Cifrar(configJson, ChaveCriptografia);
                    // The encrypted text is stored as UTF-8 bytes, the same form the
                    // open-from-database handler decodes.
                    var valorByte = @System.Text.Encoding.UTF8.GetBytes(valorCifrado);

                    novoArquivo.ArquivoBinario = valorByte;
                    // The ID returned by the insert is stored so the next plain save takes the
                    // update branch instead of inserting a duplicate; the record is kept only
                    // once the insert has succeeded.
                    novoArquivo.ID = GraficoBO.InserirGrafico(novoArquivo, App.UsuarioLogado, Ferramenta.Grafico, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    ArquivoBancoDeDados = novoArquivo;
                    // Segmentations are written through the analysis-server connection after the
                    // chart insert, using the record that now carries its new ID. If this call
                    // throws, the chart row already exists and the catch shows the error.
                    ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoBancoDeDados, Ferramenta.Grafico, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

                    CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
                }
                else
                {
                    // The alteration fields are stamped before the update call, so they are sent
                    // together with the new content; the creation fields stay as they were loaded.
                    ArquivoBancoDeDados.DataUltimaAlteracao = DateTime.Now;
                    ArquivoBancoDeDados.IDUsuarioAlteracao = App.UsuarioLogado.UsuarioID;
                    ArquivoBancoDeDados.NomeUsuarioAlteracao = App.UsuarioLogado.Login;

                    var configJson = @Serializador.SerializarGrafico(Configuracoes, false).ToString();
                    var valorCifrado = Crypto4sec.Cifrar(configJson, ChaveCriptografia);
                    var valorByte = @System.Text.Encoding.UTF8.GetBytes(valorCifrado);

                    ArquivoBancoDeDados.ArquivoBinario = valorByte;
                    // Sends the whole record, including the freshly encrypted content, to
                    // AlterarGrafico with the main connection.
                    GraficoBO.AlterarGrafico(ArquivoBancoDeDados, App.UsuarioLogado, Ferramenta.Grafico, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                    CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Always inserts a new record through the save dialog, even when a record is current.
        /// </summary>
        private void btnSalvarNoBancoComo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeUsuarioEstaLogado())
                    return;

                foreach (var itemCanvas in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    var graficoUc = (SfChart)ObjetoVisualHelper.FindVisualChildren<SfChart>(itemCanvas).FirstOrDefault();
                    var configuracaoGrafico = (ConfiguracoesGrafico)graficoUc.Tag;

                    configuracaoGrafico.PosicaoX = Canvas.GetLeft(itemCanvas);
                    configuracaoGrafico.PosicaoY = Canvas.GetTop(itemCanvas);
                    configuracaoGrafico.Altura = itemCanvas.ActualHeight;
                    configuracaoGrafico.Largura = itemCanvas.ActualWidth;
                }

                if (!Configuracoes.ListaEntidades.Any() && !Configuracoes.ListaLigacoes.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_informacao_para_ser_salva"), MessageBoxImagem.Informacao);
                    return;
                }

                var exploradorCaseboard = new ExploradorCaseboard(Ferramenta.Grafico, false, false)
                {
                    TituloJanela = Lang.Label("Salvar"),
                    Owner = this
                };

                if (exploradorCaseboard.ShowDialog() != true)
                    return;

                if (string.IsNullOrEmpty(exploradorCaseboard.NomeArquivo))
                    return;

                var novoArquivo = new ArquivoCaseboard
                {
                    NomeArquivo = exploradorCaseboard.NomeArquivo,
                    Publico = exploradorCaseboard.Publico,
                    Editavel = exploradorCaseboard.Editavel,
                    IDPasta = exploradorCaseboard.IDPastaSelecionada,
                    IDUsuarioCriacao = App.UsuarioLogado.UsuarioID,
                    NomeUsuarioCriacao = App.UsuarioLogado.Login,
                    DataCriacao = DateTime.Now,
                    SegementacoesArquivo = exploradorCaseboard.SegmentacoesArquivo
                };

                var configJson = @Serializador.SerializarGrafico(Configuracoes, false).ToString(); 
                var valorCifrado = Crypto4sec.Cifrar(configJson, ChaveCriptografia);
                var valorByte = @System.Text.Encoding.UTF8.GetBytes(valorCifrado);

                novoArquivo.ArquivoBinario = valorByte;

                // The copy replaces ArquivoBancoDeDados, so the next plain database save updates
                // this new record and leaves the one it was copied from unchanged.
                novoArquivo.ID = GraficoBO.InserirGrafico(novoArquivo, App.UsuarioLogado, Ferramenta.Grafico, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                ArquivoBancoDeDados = novoArquivo;
                ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoBancoDeDados, Ferramenta.Grafico, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

                CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Copies a snapshot of the whole chart canvas, including watermarks, to the clipboard as a
        /// bitmap.
        /// </summary>
        private void btnExportarParaClipBoard_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only UCGrafico children count, so a canvas that holds only a watermark is
                // treated as empty.
                if (!cnvAreaGraficos.Children.OfType<UCGrafico>().Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_grafico_disponivel_para_exportar_como_imagem"));
                    return;
                }

                // At 96 DPI one device-independent unit becomes one pixel, and the cast truncates
                // the size; for example, 800.6 by 450.9 gives an 800 by 450 bitmap.
                var rtb = new RenderTargetBitmap((int) cnvAreaGraficos.ActualWidth, (int) cnvAreaGraficos.ActualHeight, 96, 96, PixelFormats.Default);
                rtb.Render(cnvAreaGraficos);

                System.Windows.Clipboard.SetImage(rtb);
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Renders the canvas to a JPEG file chosen by the user; File.Create overwrites an existing
        /// file with that name.
        /// </summary>
        private void btnExportarImagemSalvar_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!cnvAreaGraficos.Children.OfType<UCGrafico>().Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhum_grafico_disponivel_para_exportar_como_imagem"));
                    return;
                }

                //Seleciona o local do arquivo.
                var dialog = new SaveFileDialog { Filter = @"Jpg Files(*.jpg)|*.jpg" };

                if (dialog.ShowDialog() == true)
                {
                    var arquivo = dialog.FileName;
                    var size = cnvAreaGraficos.RenderSize;
                    var renderBitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, PixelFormats.Pbgra32);
                    // Measure and Arrange at the current RenderSize refresh the layout at that
                    // size before it is drawn into the bitmap.
                    cnvAreaGraficos.Measure(size);
                    cnvAreaGraficos.Arrange(new Rect(size));
                    renderBitmap.Render(cnvAreaGraficos);
                    var encoder = new JpegBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(renderBitmap));

                    using (var stream = File.Create(arquivo))
                        encoder.Save(stream);

                    CbMessageBox.Show(Lang.Message("Arquivo_salvo_com_sucesso"));
                }
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Sends the canvas to the chosen printer as it is laid out on screen; the localized text
        /// is passed as the print job description.
        /// </summary>
        private void btnImprimirGraficos_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                PrintDialog printDialog = new PrintDialog();
                // GetValueOrDefault turns a null dialog result into false, so only an explicit
                // confirmation prints.
                if (printDialog.ShowDialog().GetValueOrDefault())
                {
                    printDialog.PrintVisual(cnvAreaGraficos, Lang.Message("Imprimindo_Graficos"));
                }
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Opens a modal dialog that receives the canvas and the shared Configuracoes, so the image
        /// watermark is added by that dialog rather than here.
        /// </summary>
        private void btnCanvasMarcaDaguaImagem_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var addMarcaDagua = new Grafico_MarcaDaguaImagem(cnvAreaGraficos, Configuracoes)
                {
                    Owner = this
                };

                addMarcaDagua.ShowDialog();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Same pattern as the image watermark: the modal dialog gets the canvas and Configuracoes
        /// and handles the text watermark itself.
        /// </summary>
        private void btnCanvasMarcaDaguaTexto_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var addMarcaDagua = new Grafico_MarcaDaguaTexto( cnvAreaGraficos, Configuracoes )
                {
                    Owner = this
                };

                addMarcaDagua.ShowDialog();
            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Watermarks are found by the name "canvasMarcaDAgua"; the first Image and the first
        /// TextBlock with that name are each removed, so both kinds go in one call.
        /// </summary>
        private void btnCanvasMarcaDaguaRemover_Executed(object sender, RoutedEventArgs e)
        {
            try
            {                
                if (cnvAreaGraficos.Children.OfType<Image>().Any(x=>x.Name=="canvasMarcaDAgua"))
                    cnvAreaGraficos.Children.Remove(cnvAreaGraficos.Children.OfType<Image>().First(x => x.Name == "canvasMarcaDAgua"));

                if (cnvAreaGraficos.Children.OfType<TextBlock>().Any(x => x.Name == "canvasMarcaDAgua"))
                    cnvAreaGraficos.Children.Remove(cnvAreaGraficos.Children.OfType<TextBlock>().First(x => x.Name == "canvasMarcaDAgua"));

            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message);
            }
        }
        /// <summary>
        /// Collects the SfChart of every chart on the canvas and opens one modal dialog that
        /// configures all of them at once.
        /// </summary>
        private void btnConfiguracaoVisualColetiva_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                var listaUcGraficos = new ObservableCollection<SfChart>();

                foreach (var item in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    var graficoUc = (SfChart)ObjetoVisualHelper.FindVisualChildren<SfChart>(item).FirstOrDefault();

                    listaUcGraficos.Add(graficoUc);
                }

                if (listaUcGraficos.Any())
                {
                    // The dialog receives the chart list and this window; with no charts it is not
                    // opened and a message is shown instead.
                    var addMarcaDagua = new Grafico_ConfiguracoesColetivas(listaUcGraficos,this)
                    {
                        Owner = this
                    };

                    addMarcaDagua.ShowDialog();
                }
                else
                    CbMessageBox.Show(Lang.Message("Nenhum_grafico_inserido_para_configurar"));
            }
            catch (Exception exc)
            {
                CbMessageBox.Show (exc.Message);
            }
        }

        /// <summary>
        /// Arranges every chart in a grid whose size is read from the clicked button's Tag.
        /// </summary>
        private void BtnOrdenacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                (var qtdColunas, var qtdLinhas) = (Tuple<int, int>)((Button)sender).Tag;

                // The grid must have at least as many cells as there are charts; for example, 3
                // charts fit a 2 by 2 grid (4 cells) but not a 1 by 2 grid (2 cells).
                if (qtdLinhas * qtdColunas < cnvAreaGraficos.Children.OfType<UCGrafico>().Count())
                {
                    CbMessageBox.Show(Lang.Message("A_quantidades_de_Linhas_Colunas_deve_ser_superior_a_quantidade_de_graficos"), Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }
            
                // Five units are taken off each canvas dimension before it is divided into cells.
                var tamanhoTela = cnvAreaGraficos.ActualHeight - 5;
                var tamanhoTelaLargura = cnvAreaGraficos.ActualWidth - 5;

                int qtdLinha = 1;
                int qtdColuna = 1;

                // Worked example: a canvas of 1005 by 605 with 2 columns and 2 rows gives cells of
                // 500 by 300. Each chart becomes 480 by 290 and is placed at tops 5 and 305 and
                // lefts 0 and 500.
                var alturaDiv= tamanhoTela / qtdLinhas;
                var larguraDiv= tamanhoTelaLargura /qtdColunas;

                // Sorting by top, then left, keeps the charts in their current reading order when
                // they are moved into the cells.
                var listaGraficos = cnvAreaGraficos.Children.OfType<UCGrafico>().OrderBy(x => Canvas.GetTop(x)).ThenBy(x => Canvas.GetLeft(x));
                foreach (var item in listaGraficos)
                {
                    item.Height = alturaDiv - 10;
                    item.Width = larguraDiv - 20;

                    Canvas.SetTop(item, alturaDiv * (qtdLinha - 1) + 5);
                    Canvas.SetLeft(item, larguraDiv * (qtdColuna - 1));

                    // The column counter wraps back to 1 after the last column and the row
                    // advances, filling the grid row by row.
                    if (qtdColuna == qtdColunas)
                    {
                        qtdColuna = 1;
                        qtdLinha += 1;
                    }
                    else
                    {
                        qtdColuna += 1;
                    }
                }

            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Deletes a chart without asking for confirmation: the UCGrafico around the clicking
        /// button, or GraficoSelecionado when the command did not come from a button.
        /// </summary>
        private void btnExcluirGrafico_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                UCGrafico ucSelecionado = null;

                if (sender is System.Windows.Controls.Button)
                {
                    ucSelecionado = ObjetoVisualHelper.LocalizarParent<UCGrafico>((Button)sender);
                }
                else
                    ucSelecionado = GraficoSelecionado;

                // With nothing selected, nothing happens and no message is shown.
                if (ucSelecionado != null)
                    ExcluirGraficoSelecionado(ucSelecionado);
            }
            catch (Exception)
            {
                // Any exception raised while locating or deleting the chart is reported as "no
                // chart selected".
                CbMessageBox.Show(Lang.Message("Nenhum_grafico_selecionado_para_a_exclusao"));
            }

        }

        /// <summary>
        /// Button handler that deletes the chart containing the clicked button, but only after the
        /// user answers Yes to a confirmation.
        /// </summary>
        private void BtnExcluir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var ucGrafico = ObjetoVisualHelper.LocalizarParent<UCGrafico>((Button)sender);

                if (CbMessageBox.Show(Lang.Message("Confirma_a_exclusao_do_grafico_selecionado"), Lang.Label("Caseboard"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                {
                    ExcluirGraficoSelecionado(ucGrafico);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens a .cbgm model file and loads it through the model variants of the deserializer and
        /// AbrirGraficos, both called with true.
        /// </summary>
        private void btnAbrirModelo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OpenFileDialog stDialog = new OpenFileDialog();
                stDialog.Filter = $"{Lang.Label("Arquivo_de_Modelo_de_Grafico_Caseboard")}|*.cbgm;";
                stDialog.AddExtension = true;
                stDialog.DefaultExt = ".cbgm";

                if (!stDialog.ShowDialog().Value)
                    return;

                // The using block keeps the wait cursor for the reading and loading steps; the
                // finally block resets the cursor afterwards as well.
                using (new WaitCursor(TipoCursor.Grafico))
                {
                    // The path is stored before reading, so later model saves write back to this
                    // file without asking.
                    ArquivoModeloGraficoPath = stDialog.FileName;

                    var caminhoArquivoCifrado = Crypto4sec.Decifrar(File.ReadAllText(ArquivoModeloGraficoPath), ChaveCriptografia);
                    var arquivoJson = JObject.Parse(caminhoArquivoCifrado);

                    GraficoConfiguracoesGerais novasConfiguracoes = Serializador.DesserializarGrafico(arquivoJson, App.ConfiguracaoCaseboard.PaletasPersonalizadas,true);

                    AbrirGraficos(novasConfiguracoes,true);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                // Clearing the path after a failure makes the next model save ask for a new file
                // instead of overwriting the one that failed to load.
                ArquivoModeloGraficoPath = string.Empty;
            }
            finally
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Saves the current charts as a model file, without a login check or an empty-content
        /// check.
        /// </summary>
        private void btnSalvarModelo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                //atualiza as posições dos graficos
                foreach (var itemCanvas in cnvAreaGraficos.Children.OfType<UCGrafico>())
                {
                    var graficoUc = (SfChart)ObjetoVisualHelper.FindVisualChildren<SfChart>(itemCanvas).FirstOrDefault();
                    var configuracaoGrafico = (ConfiguracoesGrafico)graficoUc.Tag;

                    configuracaoGrafico.PosicaoX = Canvas.GetLeft(itemCanvas);
                    configuracaoGrafico.PosicaoY = Canvas.GetTop(itemCanvas);
                    configuracaoGrafico.Altura = itemCanvas.ActualHeight;
                    configuracaoGrafico.Largura = itemCanvas.ActualWidth;
                }

                // A save dialog appears only when no model path is known yet; once a model has
                // been opened or saved, later saves silently overwrite that file.
                if (string.IsNullOrEmpty(ArquivoModeloGraficoPath)) { 
                    SaveFileDialog stDialog = new SaveFileDialog();
                    stDialog.Filter = $"{Lang.Label("Arquivo_de_Modelo_de_Grafico_Caseboard")}|*.cbgm;";
                    stDialog.AddExtension = true;
                    stDialog.DefaultExt = ".cbgm";

                    if (!stDialog.ShowDialog().Value)
                        return;

                    ArquivoModeloGraficoPath = stDialog.FileName;
                }

                // Serialized with the true flag, the same flag the model loader passes to the
                // deserializer.
                var configJson = @Serializador.SerializarGrafico(Configuracoes, true).ToString();

                var valorCifrado = Crypto4sec.Cifrar(configJson, ChaveCriptografia);

                File.WriteAllText(ArquivoModeloGraficoPath, valorCifrado);
                CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }


        #endregion
    }
}
