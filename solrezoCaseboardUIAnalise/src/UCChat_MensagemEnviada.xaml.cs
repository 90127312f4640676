/*
 * Renders one sent chat message as a bubble: the constructor stores the message and the list of
 * files it may refer to, and the Loaded handler fills the date, the contact label, the rich text
 * box and the attachment image according to the message's Tipo string. File references stored in
 * the message are resolved by GetArquivoDaString, which compares only the last backslash-separated
 * segment with the names in ListaArquivos. When a resolved file is put in the image's Tag, a left
 * click opens it through ArquivoHelper. Exceptions raised while filling the bubble or opening a
 * file are shown in a CbMessageBox and are not passed on.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCChat_MensagemEnviada.xaml
    /// </summary>
    public partial class UCChat_MensagemEnviada : UserControl
    {
        /// <summary>
        /// Source of every displayed field; it is read only in UserControl_Loaded, so replacing it
        /// after the control has loaded does not redraw the bubble.
        /// </summary>
        public ChatMensagens Mensagem { get; set; }
        /// <summary>
        /// The initial empty collection is replaced by the constructor argument, so lookups search
        /// whatever collection the caller passed; a null argument makes every lookup fail and
        /// return null through the catch in GetArquivoDaString.
        /// </summary>
        public ObservableCollection<FileInfo> ListaArquivos { get; set; } = new ObservableCollection<FileInfo>();
        /// <summary>
        /// InitializeComponent must run before anything touches the named elements; the message and
        /// file list are only stored here, and the visuals are built later when Loaded fires.
        /// </summary>
        public UCChat_MensagemEnviada(ChatMensagens mensagem, ObservableCollection<FileInfo> listArquivos)
        {
            InitializeComponent();
            Mensagem = mensagem;
            ListaArquivos = listArquivos;
        }

        /// <summary>
        /// Loaded can fire again when the control is re-attached to the visual tree; the document
        /// is cleared first so the paragraphs below are not added twice.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Mensagem.Data is nullable; a message with no date shows an empty time and the
                // rest of the bubble is still filled in. "G" with the
                // current culture gives the short date plus long time, for example 03/04/2023
                // 14:05:09 under en-US.
                tbDataHora.Text = Mensagem.Data?.ToString("G", CultureInfo.CurrentCulture) ?? "";
                // The contact label is the same localized label for every message and does not
                // depend on the message's content.
                tbContato.Text = Lang.Label("Investigado");
                // Selecting everything and setting the selection's text to empty removes the
                // document's existing text, so the paragraphs added in the switch are the only
                // visible content.
                rtbDados.SelectAll();
                rtbDados.Selection.Text = "";
                // Tipo is matched by exact, case-sensitive string comparison; a value matching no
                // case leaves only the date and contact filled and the image untouched.
                switch (Mensagem.Tipo)
                {
                    case "Objeto Deletado":
                        {
                            // The deleted-message notice is inserted through the helper, and this
                            // case leaves the attachment image unchanged.
                            RichTextBoxHelper.InserirParagrafo(rtbDados, Lang.Label("Esta_mensagem_foi_deletada"), 7);
                        }
                        break;
                    case "Texto":
                    case "Chamada de Video":
                    case "Reaction":
                    case "Sistema":
                        {
                            // The text-like types show only Texto as one white paragraph with line
                            // height 7, the format every other paragraph here repeats.
                            Paragraph paragraph = new Paragraph();
                            paragraph.Foreground = Brushes.White;
                            paragraph.LineHeight = 7;
                            paragraph.Inlines.Add(Mensagem.Texto);
                            rtbDados.Document.Blocks.Add(paragraph);
                            // Hidden keeps the image's layout space, unlike Collapsed, so the
                            // bubble keeps the same size as media bubbles.
                            imgAnexo.Visibility = Visibility.Hidden;
                        }
                        break;
                    case "Midia":
                    case "Video":
                    case "Imagem":
                    case "Link":
                    case "Xma Media":
                        {
                            // Null when Midia is empty or no file in ListaArquivos has a matching
                            // name; the Tag is then null and clicks on the image do nothing.
                            var arquivo = GetArquivoDaString(Mensagem.Midia);
                            imgAnexo.Tag = arquivo;
                            // The handler is attached even when no file was resolved, because
                            // ImgAnexo_MouseLeftButtonUp checks the Tag itself.
                            imgAnexo.MouseLeftButtonUp += ImgAnexo_MouseLeftButtonUp;

                            // Thumbnail priority: a resolved Thumb file drawn at 60 by 60, then
                            // the raw byteThumb bytes at 100 by 100, then a type icon shrunk to 30
                            // by 30. The lookup is done twice, once to test and once to get the
                            // path.
                            if (GetArquivoDaString(Mensagem.Thumb) != null)
                            {
                                imgAnexo.Source = ImagemHelper.imagemBitmapDeUriString(GetArquivoDaString(Mensagem.Thumb).FullName, 60, 60);
                            }
                            else if (Mensagem.byteThumb != null)
                            {
                                imgAnexo.Source = ImagemHelper.ByteArrayToBitmapImage(Mensagem.byteThumb, 100, 100);
                            }
                            else
                            {
                                // Only Imagem and Video have a fallback icon; Midia, Link and Xma
                                // Media without a thumbnail keep the image's current Source but
                                // are still resized to 30.
                                if (Mensagem.Tipo == "Imagem")
                                {
                                    imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosImagens"] as ImageSource;
                                }
                                if (Mensagem.Tipo == "Video")
                                {
                                    imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosVideos"] as ImageSource;
                                }
                                imgAnexo.Height = 30;
                                imgAnexo.Width = 30;
                            }
                            // Card, Url and the file name are each appended as a separate
                            // paragraph in that order, and any that is empty or unresolved is
                            // skipped.
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                paragraph.Inlines.Add(Mensagem.Card);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }

                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                paragraph.Inlines.Add(Mensagem.Url);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }

                            if (arquivo != null)
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                // Only the file name is shown, not the full path the click opens.
                                paragraph.Inlines.Add(arquivo.Name);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }
                        }
                        break;
                    case "Audio":
                        {
                            // Audio never looks for a thumbnail; it always uses the fixed audio
                            // icon, while a click still opens the resolved Midia file.
                            imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosAudios"] as ImageSource;
                            imgAnexo.Height = 30;
                            imgAnexo.Width = 30;
                            var arquivo = GetArquivoDaString(Mensagem.Midia);
                            imgAnexo.Tag = arquivo;
                            imgAnexo.MouseLeftButtonUp += ImgAnexo_MouseLeftButtonUp;
                            // Card and Url come before the file name, in the same order as the
                            // media branch.
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                paragraph.Inlines.Add(Mensagem.Card);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }

                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                paragraph.Inlines.Add(Mensagem.Url);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }

                            if (arquivo != null)
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                paragraph.Inlines.Add(arquivo.Name);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }
                        }
                        break;
                    case "Localizacao":
                        {
                            // The location icon has a null Tag and no click handler is attached
                            // here, so clicking it does nothing; the Url is shown as plain text.
                            imgAnexo.Source = Application.Current.Resources["Ico_LocalizacoesGPS"] as ImageSource;
                            imgAnexo.Height = 30;
                            imgAnexo.Width = 30;
                            imgAnexo.Tag = null;
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                paragraph.Inlines.Add(Mensagem.Card);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }


                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                paragraph.Inlines.Add(Mensagem.Url);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }

                        }
                        break;
                    case "Documento":
                        {
                            // Documento shares its icon with Hyperlink but shows the Url as plain
                            // text rather than as a link.
                            imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosDocumentos"] as ImageSource;
                            imgAnexo.Height = 30;
                            imgAnexo.Width = 30;
                            imgAnexo.Tag = null;
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                paragraph.Inlines.Add(Mensagem.Card);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }

                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                paragraph.Inlines.Add(Mensagem.Url);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }
                        }
                        break;
                    case "Hyperlink":
                        {
                            // Same icon and null Tag as Documento; the only difference is that the
                            // Url below becomes a Hyperlink element.
                            imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosDocumentos"] as ImageSource;
                            imgAnexo.Height = 30;
                            imgAnexo.Width = 30;
                            imgAnexo.Tag = null;
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.Foreground = Brushes.White;
                                paragraph.LineHeight = 7;
                                paragraph.Inlines.Add(Mensagem.Card);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }

                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                // A relative or malformed address gets no NavigateUri; its text
                                // is still shown.
                                Hyperlink niceHyperlink = new Hyperlink(new Run(Mensagem.Url))
                                {
                                    NavigateUri = Uri.TryCreate(Mensagem.Url, UriKind.Absolute, out var uriLink) ? uriLink : null,
                                };
                                Paragraph paragraph = new Paragraph();
                                paragraph.LineHeight = 7;
                                paragraph.Foreground = Brushes.White;
                                paragraph.Inlines.Add(niceHyperlink);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }
                        }
                        break;
                    case "Sticker":
                        {
                            // A sticker shows the resolved media file itself, loaded with no size
                            // arguments, and gets no click handler or Tag; if nothing resolves,
                            // the image's Source is left as it was.
                            if (GetArquivoDaString(Mensagem.Midia) != null)
                            {
                                imgAnexo.Source = ImagemHelper.imagemBitmapDeUriString(GetArquivoDaString(Mensagem.Midia).FullName);
                            }
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph paragraph = new Paragraph();
                                paragraph.LineHeight = 7;
                                paragraph.Foreground = Brushes.White;
                                paragraph.Inlines.Add(Mensagem.Card);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }


                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                // Built the same way as in the Hyperlink case: an absolute Url
                                // also becomes the NavigateUri, and any other text is only
                                // displayed.
                                Hyperlink niceHyperlink = new Hyperlink(new Run(Mensagem.Url))
                                {
                                    NavigateUri = Uri.TryCreate(Mensagem.Url, UriKind.Absolute, out var uriLink) ? uriLink : null,
                                };
                                Paragraph paragraph = new Paragraph();
                                paragraph.LineHeight = 7;
                                paragraph.Foreground = Brushes.White;
                                paragraph.Inlines.Add(niceHyperlink);
                                rtbDados.Document.Blocks.Add(paragraph);
                            }
                        }
                        break;
                    case "Audio/Chamada de Video":
                        {
                            // Completed and missed calls show a fixed localized sentence instead
                            // of the message's Texto, Card or Url.
                            Paragraph paragraph = new Paragraph();
                            paragraph.LineHeight = 7;
                            paragraph.Foreground = Brushes.White;
                            paragraph.Inlines.Add(Lang.Label("Chamada_Efetuada"));
                            rtbDados.Document.Blocks.Add(paragraph);
                        }
                        break;
                    case "Audio/Chamada de Video Perdida":
                        {
                            Paragraph paragraph = new Paragraph();
                            paragraph.LineHeight = 7;
                            paragraph.Foreground = Brushes.White;
                            paragraph.Inlines.Add(Lang.Label("Chamada_Perdida"));
                            rtbDados.Document.Blocks.Add(paragraph);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Only the exception text is reported; paragraphs and image settings applied
                // before the failure stay in place.
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Maps a stored path to a file in ListaArquivos by its last backslash-separated segment.
        /// For example, "C:\dados\midia\foto.jpg" becomes "foto.jpg" and matches a FileInfo whose
        /// Name is exactly "foto.jpg".
        /// </summary>
        private FileInfo GetArquivoDaString(string localNoBD)
        {
            try
            {
                if (!string.IsNullOrEmpty(localNoBD))
                {
                    // A value without backslashes is compared whole, so a path using forward
                    // slashes such as "midia/foto.jpg" matches only a file literally named that.
                    var v = localNoBD.Split('\\').Last();
                    // The comparison is ordinal and case-sensitive; when several files share the
                    // name, the first in collection order wins.
                    return ListaArquivos.Where(x => x.Name == v).FirstOrDefault();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                // Any failure, for example a null ListaArquivos, is reported as "no file", which
                // callers treat the same as an unresolved reference.
                return null;
            }
        }
        private void ImgAnexo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The Tag is null when no file resolved or when the message type clears it, and
                // the click is then ignored.
                if (((Image)sender).Tag != null)
                {
                    // Opens the resolved file's full path through ArquivoHelper; any error raised
                    // while opening ends up in the message box below.
                    ArquivoHelper.AbrirArquivosExternamente(((((Image)sender).Tag as FileInfo).FullName));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
