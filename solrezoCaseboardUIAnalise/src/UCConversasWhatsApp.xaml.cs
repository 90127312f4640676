/*
 * Shows the WhatsApp chat selected in a grid. Summary fields go in a rich text box, alongside the
 * chat picture and name, one contact control per participant, and the messages in date order. The
 * constructor takes the file list and base path from the request and keeps the image files from
 * that list in a subset. Clicking an attachment or image hands a file to an external program, and
 * message hyperlinks open through the shell. Exceptions in the selection handler are swallowed
 * silently, while click errors are shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCConversasWhatsApp.xam
    /// </summary>
    public partial class UCConversasWhatsApp : UserControl
    {
        public ObservableCollection<FileInfo> ListaArquivos { get; set; }
        private List<FileInfo> ListaImagens { get; set; }
        private string PathBase { get; set; }
        private Dispositivo DispositivoInvestigado { get; set; }

        public UCConversasWhatsApp(EventoRequesicao requisicao, Dispositivo dispositivo)
        {
            // Extensions are matched exactly against FileInfo.Extension, which is case-sensitive
            // here, so a file ending in ".JPG" is not counted as an image.
            var FormatosImagens = new string[] { ".jpg", ".jpeg", ".jif", ".jfif", ".jfi", ".webp", ".gif", ".png", ".apng", ".bmp", ".dib", ".tiff", ".tif", ".svg", ".svgz", ".thumb", ".heic" };
            InitializeComponent();
            this.ListaArquivos = requisicao.ListaArquivos;
            // A subset of the shared file list holding only the files whose extension is in the
            // list above.
            this.ListaImagens = ListaArquivos.Where(x => FormatosImagens.Contains(x.Extension)).ToList();
            PathBase = requisicao.PathBase;
            DispositivoInvestigado = dispositivo;
        }

        private void dgVisualizarDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Disposing the WaitCursor at the end of the block restores the cursor, even when
                // an exception leaves the block.
                using (new WaitCursor(_solrezo.Caseboard.Entities.TipoCursor.PesquisaExploradorCelular))
                {
                    // Both lists scroll back to the top before the new chat is loaded, so the new
                    // chat opens at its start instead of the old scroll position.
                    scrlParticipantes.ScrollToTop();
                    if (stkMensagens.Items.Count != 0)
                    {
                        stkMensagens.ScrollIntoView(stkMensagens.Items[0]);
                    }

                    // With nothing selected this is null. Reading its Id then throws, and the
                    // empty catch ends the handler with the summary box already cleared.
                    var dado = this.dgDados.SelectedItem as Chat;

                    // Selecting everything and replacing it with empty text clears the previous
                    // chat's summary.
                    rtbDados.SelectAll();
                    rtbDados.Selection.Text = "";

                    Paragraph pId = new Paragraph();
                    pId.LineHeight = 7;
                    pId.Inlines.Add(new Bold(new Run(Lang.Label("ID") + ": ")));
                    pId.Inlines.Add(new Run(dado.Id.ToString()));
                    rtbDados.Document.Blocks.Add(pId);

                    // A nullable DateTime with no value gives an empty string from ToString, so
                    // this check skips a missing date.
                    if (!string.IsNullOrEmpty(dado.DataPrimeiraMensagem.ToString()))
                    {
                        Paragraph pPrimAtividade = new Paragraph();
                        pPrimAtividade.LineHeight = 7;
                        pPrimAtividade.Inlines.Add(new Bold(new Run(Lang.Label("Primeira_Atividade_Abv") + ": ")));
                        pPrimAtividade.Inlines.Add(new Run((dado.DataPrimeiraMensagem.HasValue ? dado.DataPrimeiraMensagem.GetValueOrDefault().ToString("G", CultureInfo.CurrentCulture) : null)));
                        rtbDados.Document.Blocks.Add(pPrimAtividade);
                    }

                    if (!string.IsNullOrEmpty(dado.Identificador.ToString()))
                    {
                        Paragraph pIdWhatsApp = new Paragraph();
                        pIdWhatsApp.LineHeight = 7;
                        pIdWhatsApp.Inlines.Add(new Bold(new Run(Lang.Label("ID_WhatsApp") + ": ")));
                        pIdWhatsApp.Inlines.Add(new Run(dado.Identificador.ToString()));
                        rtbDados.Document.Blocks.Add(pIdWhatsApp);
                    }

                    if (!string.IsNullOrEmpty(dado.DataUltimaMensagem.ToString()))
                    {
                        Paragraph pUltimaAtividade = new Paragraph();
                        pUltimaAtividade.LineHeight = 7;
                        pUltimaAtividade.Inlines.Add(new Bold(new Run(Lang.Label("Ultima_Atividade_abv") + ": ")));
                        pUltimaAtividade.Inlines.Add(new Run((dado.DataUltimaMensagem.HasValue ? dado.DataUltimaMensagem.GetValueOrDefault().ToString("G", CultureInfo.CurrentCulture) : null)));
                        rtbDados.Document.Blocks.Add(pUltimaAtividade);
                    }

                    if (!string.IsNullOrEmpty(dado.QuantidadeMensagens.ToString()))
                    {
                        Paragraph pQtd = new Paragraph();
                        pQtd.LineHeight = 7;
                        pQtd.Inlines.Add(new Bold(new Run(Lang.Label("Quantidade_de_mensagens_ABV") + ": ")));
                        pQtd.Inlines.Add(new Run(dado.QuantidadeMensagens.ToString()));
                        rtbDados.Document.Blocks.Add(pQtd);
                    }
                    var participantes = dado.ListaParticipantes;
                    // Messages are sorted by date, oldest first. OrderBy is stable, so messages
                    // with equal dates keep their stored order.
                    var mensagens = dado.ListaMensagens.OrderBy(x => x.Data).ToList();

                    // The first file whose name contains the image name is taken. There is no size
                    // preference and no disk check, unlike the contact view.
                    var imagemValidar = string.IsNullOrEmpty(dado.Imagem) ? null : ListaArquivos.FirstOrDefault(s => s.Name.Contains(dado.Imagem));

                    if (!string.IsNullOrEmpty(dado.Imagem))
                    {
                        if (imagemValidar != null)
                        {
                            this.imgContato.Source = ImagemHelper.imagemBitmapDeUriString(imagemValidar.FullName, 60, 60);
                        }
                        else
                        {
                            this.imgContato.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                        }
                    }
                    else
                    {
                        this.imgContato.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                    }

                    this.tbNomeGrupo.Text = dado.Nome;

                    stkParticipantes.Children.Clear();
                    // Participant controls are added only when the stored count is positive, even
                    // if the list itself has entries.
                    if (dado.QuantidadeParticipantes > 0)
                    {
                        foreach (var participante in participantes)
                        {
                            stkParticipantes.Children.Add(new UCWhatsAppContato(participante));
                        }
                    }

                    // The old list is detached before the sorted one is bound, so the control
                    // rebuilds its items.
                    stkMensagens.ItemsSource = null;
                    stkMensagens.ItemsSource = mensagens;
                }
            }
            catch (Exception) { }
        }

        private void imgAnexo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The Tag holds either a byte array or a FileInfo, and only the FileInfo case
                // opens a file externally.
                if ((((Image)sender).Tag != null))
                {
                    if ((((Image)sender).Tag is Byte[]))
                    {
                        string caminhoTemp = Path.GetTempFileName();
                        using (FileStream fileStream = File.OpenWrite(caminhoTemp))
                        {
                        }
                    }
                    else
                    {
                        // For any other Tag type, "as" gives null, and the FullName access throws
                        // into the message box below.
                        ArquivoHelper.AbrirArquivosExternamente((((Image)sender).Tag as FileInfo).FullName, false);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void FileImg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a double-click opens the image. A single click does nothing.
                if (e.ClickCount == 2)
                {
                    // The Source's string form is passed as the path, which for a file-based
                    // bitmap is its URI.
                    ArquivoHelper.AbrirArquivosExternamente(((Image)sender).Source.ToString(), false);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // UseShellExecute makes the system's default handler open the link's absolute URI.
            var psi = new ProcessStartInfo
            {
                FileName = e.Uri.AbsoluteUri,
                UseShellExecute = true
            };
            Process.Start(psi);
            // Marking the event handled stops it from routing further once the link has been
            // started.
            e.Handled = true;
        }
    }
}
