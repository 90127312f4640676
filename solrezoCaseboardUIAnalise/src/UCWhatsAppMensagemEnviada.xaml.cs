/*
 * Renders one WhatsApp message record as a chat bubble: a sender label, a timestamp, an attachment
 * icon or thumbnail, and a rich text body. The constructor only stores the message and the shared
 * list of extracted files. All rendering waits for the Loaded event, so both must be in place
 * before the control is shown. UserControl_Loaded clears the rich text box and then picks a layout
 * from the message's Tipo string, appending paragraphs for text, card, URL and file name. Media
 * paths stored in the database are resolved by GetArquivoDaString to a FileInfo from that list and
 * kept in the image's Tag, and ImgAnexo_MouseLeftButtonUp opens that file when the image is
 * clicked.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using System.Globalization;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCWhatsAppMensagemEnviada : UserControl
    {
        /// <summary>
        /// The record being displayed. It is read only in UserControl_Loaded, so its fields must
        /// already be filled when the control loads.
        /// </summary>
        WhatsAppMensagens Mensagem { get; set; }
        /// <summary>
        /// Pool of files matched by name against the message's media and thumbnail paths. The
        /// control keeps the reference that was passed in, so later changes to that collection are
        /// seen by later lookups.
        /// </summary>
        ObservableCollection<FileInfo> ListaArquivos { get; set; }
        public UCWhatsAppMensagemEnviada(WhatsAppMensagens mensagem, ObservableCollection<FileInfo> listaArquivos)
        {
            InitializeComponent();
            this.Mensagem = mensagem;
            this.ListaArquivos = listaArquivos;
        }

        /// <summary>
        /// Builds every visual part from Mensagem. Any exception is swallowed, so a failure partway
        /// through leaves whatever paragraphs and image settings were already applied.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                tbContato.Text = Mensagem.Nome;
                // IsFromMe is compared with the string "1". Any other value, including null, keeps
                // the contact name.
                if (Mensagem.IsFromMe == "1")
                {
                    tbContato.Text = Lang.Label("Investigado");
                }

                // The null-conditional leaves the text null when DataMensagem has no value. The
                // "G" format gives the short date plus the long time in the current culture.
                tbDataHora.Text = Mensagem.DataMensagem?.ToString("G", CultureInfo.CurrentCulture);
                // Selecting everything and replacing it with empty text clears the document before
                // new paragraphs are appended below.
                rtbDados.SelectAll();
                rtbDados.Selection.Text = "";
                // Tipo is matched exactly and case-sensitively. An unlisted value adds no
                // paragraphs and leaves imgAnexo as declared in XAML.
                switch (Mensagem.Tipo)
                {
                    case "Texto":
                        // p is declared here and reused by the two call cases at the end, because
                        // all switch sections share one scope.
                        Paragraph p = new Paragraph();
                        p.Foreground = Brushes.White;
                        p.LineHeight = 7;
                        p.Inlines.Add(Mensagem.Texto);
                        rtbDados.Document.Blocks.Add(p);
                        // Plain text has no attachment, so the image is collapsed rather than left
                        // as an empty slot.
                        imgAnexo.Visibility = Visibility.Collapsed;
                        break;
                    case "Audio":
                        imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosAudios"] as ImageSource;
                        imgAnexo.Height = 30;
                        imgAnexo.Width = 30;
                        // The result is null when Midia is empty or when no file in ListaArquivos
                        // has that name. The Tag then holds null, and a click opens nothing.
                        FileInfo arquivoAudio = GetArquivoDaString(Mensagem.Midia);
                        imgAnexo.Tag = arquivoAudio;
                        imgAnexo.MouseLeftButtonUp += ImgAnexo_MouseLeftButtonUp;

                        // Card and Url are shown as plain white paragraphs in this order, each
                        // only when non-empty.
                        if (!String.IsNullOrEmpty(Mensagem.Card))
                        {
                            var provCard = new Paragraph();
                            provCard.Foreground = Brushes.White;
                            provCard.LineHeight = 7;
                            provCard.Inlines.Add(Mensagem.Card);
                            rtbDados.Document.Blocks.Add(provCard);
                        }
                        if (!String.IsNullOrEmpty(Mensagem.Url))
                        {
                            var provUrl = new Paragraph();
                            provUrl.Foreground = Brushes.White;
                            provUrl.LineHeight = 7;
                            provUrl.Inlines.Add(Mensagem.Url);
                            rtbDados.Document.Blocks.Add(provUrl);
                        }



                        // The file name paragraph is added only when a matching file was found,
                        // and it always comes after the card and URL.
                        if (arquivoAudio != null)
                        {
                            var arq = new Paragraph();
                            arq.Foreground = Brushes.White;
                            arq.LineHeight = 7;
                            arq.Inlines.Add(arquivoAudio.Name);
                            rtbDados.Document.Blocks.Add(arq);
                        }

                        break;
                    case "Video":
                    case "Imagem":
                        // Video and Imagem share this section. Tipo is checked again below only to
                        // choose the fallback icon.
                        FileInfo arquivoImagem = GetArquivoDaString(Mensagem.Midia);
                        imgAnexo.Tag = arquivoImagem;
                        imgAnexo.MouseLeftButtonUp += ImgAnexo_MouseLeftButtonUp;

                        // Preview order: first a matched thumbnail file decoded at 60 by 60, then
                        // the raw byteThumb bytes decoded at 100 by 100, and only when both are
                        // missing the generic icon for the type.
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
                            if (Mensagem.Tipo == "Imagem")
                            {
                                imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosImagens"] as ImageSource;
                            }
                            if (Mensagem.Tipo == "Video")
                            {
                                imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosVideos"] as ImageSource;
                            }
                            // Only the icon fallback forces 30 by 30. Real thumbnails leave Height
                            // and Width as they were.
                            imgAnexo.Height = 30;
                            imgAnexo.Width = 30;
                        }

                        if (!String.IsNullOrEmpty(Mensagem.Card))
                        {
                            var provCard = new Paragraph();
                            provCard.Foreground = Brushes.White;
                            provCard.LineHeight = 7;
                            provCard.Inlines.Add(Mensagem.Card);
                            rtbDados.Document.Blocks.Add(provCard);
                        }
                        if (!String.IsNullOrEmpty(Mensagem.Url))
                        {
                            var provUrl = new Paragraph();
                            provUrl.Foreground = Brushes.White;
                            provUrl.LineHeight = 7;
                            provUrl.Inlines.Add(Mensagem.Url);
                            rtbDados.Document.Blocks.Add(provUrl);
                        }
                        if (arquivoImagem != null)
                        {
                            var arq = new Paragraph();
                            arq.Foreground = Brushes.White;
                            arq.LineHeight = 7;
                            arq.Inlines.Add(arquivoImagem.Name);
                            rtbDados.Document.Blocks.Add(arq);
                        }
                        break;
                    case "Localizacao":
                        imgAnexo.Source = Application.Current.Resources["Ico_LocalizacoesGPS"] as ImageSource;
                        imgAnexo.Height = 30;
                        imgAnexo.Width = 30;
                        // Tag is cleared so a click on a location or document icon opens nothing.
                        imgAnexo.Tag = null;
                        if (!String.IsNullOrEmpty(Mensagem.Card))
                        {
                            var provCard = new Paragraph();
                            provCard.Foreground = Brushes.White;
                            provCard.LineHeight = 7;
                            provCard.Inlines.Add(Mensagem.Card);
                            rtbDados.Document.Blocks.Add(provCard);
                        }
                        if (!String.IsNullOrEmpty(Mensagem.Url))
                        {
                            var provUrl = new Paragraph();
                            provUrl.Foreground = Brushes.White;
                            provUrl.LineHeight = 7;
                            provUrl.Inlines.Add(Mensagem.Url);
                            rtbDados.Document.Blocks.Add(provUrl);
                        }
                        break;
                    case "Documento":
                        imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosDocumentos"] as ImageSource;
                        imgAnexo.Height = 30;
                        imgAnexo.Width = 30;
                        imgAnexo.Tag = null;
                        if (!String.IsNullOrEmpty(Mensagem.Card))
                        {
                            var provCard = new Paragraph();
                            provCard.Foreground = Brushes.White;
                            provCard.LineHeight = 7;
                            provCard.Inlines.Add(Mensagem.Card);
                            rtbDados.Document.Blocks.Add(provCard);
                        }
                        if (!String.IsNullOrEmpty(Mensagem.Url))
                        {
                            var provUrl = new Paragraph();
                            provUrl.Foreground = Brushes.White;
                            provUrl.LineHeight = 7;
                            provUrl.Inlines.Add(Mensagem.Url);
                            rtbDados.Document.Blocks.Add(provUrl);
                        }
                        break;
                    // Unlike Documento, the URL here becomes a Hyperlink element rather than plain
                    // text.
                    case "Hyperlink":
                        imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosDocumentos"] as ImageSource;
                        imgAnexo.Height = 30;
                        imgAnexo.Width = 30;
                        imgAnexo.Tag = null;
                        if (!String.IsNullOrEmpty(Mensagem.Card))
                        {
                            var provCard = new Paragraph();
                            provCard.Foreground = Brushes.White;
                            provCard.LineHeight = 7;
                            provCard.Inlines.Add(Mensagem.Card);
                            rtbDados.Document.Blocks.Add(provCard);
                        }
                        if (!String.IsNullOrEmpty(Mensagem.Url))
                        {
                            // A relative or malformed address gets no NavigateUri.
                            Hyperlink link = new Hyperlink(new Run(Mensagem.Url)) { NavigateUri = Uri.TryCreate(Mensagem.Url, UriKind.Absolute, out var uriLink) ? uriLink : null };
                            var provlink = new Paragraph();
                            provlink.LineHeight = 7;
                            provlink.Foreground = Brushes.White;
                            provlink.Inlines.Add(link);
                            rtbDados.Document.Blocks.Add(provlink);
                        }
                        break;
                    case "Sticker":
                        // A sticker shows the media file itself through the helper with no size
                        // arguments. There is no fallback icon when the file is not found, and Tag
                        // is not set in this case.
                        if (GetArquivoDaString(Mensagem.Midia) != null)
                        {
                            imgAnexo.Source = ImagemHelper.imagemBitmapDeUriString(GetArquivoDaString(Mensagem.Midia).FullName);
                        }
                        if (!String.IsNullOrEmpty(Mensagem.Card))
                        {
                            var provCard = new Paragraph();
                            provCard.LineHeight = 7;
                            provCard.Foreground = Brushes.White;
                            provCard.Inlines.Add(Mensagem.Card);
                            rtbDados.Document.Blocks.Add(provCard);
                        }
                        if (!String.IsNullOrEmpty(Mensagem.Url))
                        {
                            Hyperlink link = new Hyperlink(new Run(Mensagem.Url)) { NavigateUri = Uri.TryCreate(Mensagem.Url, UriKind.Absolute, out var uriLink) ? uriLink : null };
                            var provlink = new Paragraph();
                            provlink.LineHeight = 7;
                            provlink.Foreground = Brushes.White;
                            provlink.Inlines.Add(link);
                            rtbDados.Document.Blocks.Add(provlink);
                        }
                        break;

                    // Call entries show only a localized label, with no card, URL or attachment.
                    case "Audio/Chamada de Video":
                        p = new Paragraph();
                        p.LineHeight = 7;
                        p.Foreground = Brushes.White;
                        p.Inlines.Add(Lang.Label("Chamada_Efetuada"));
                        rtbDados.Document.Blocks.Add(p);
                        break;
                    case "Audio/Chamada de Video Perdida":
                        p = new Paragraph();
                        p.LineHeight = 7;
                        p.Foreground = Brushes.White;
                        p.Inlines.Add(Lang.Label("Chamada_Perdida"));
                        rtbDados.Document.Blocks.Add(p);
                        break;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Opens the file held in the image's Tag with ArquivoHelper, passing false. Any exception
        /// is reported in a message box that includes the exception text. The handler reads
        /// imgAnexo directly rather than sender.
        /// </summary>
        private void ImgAnexo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (imgAnexo.Tag != null)
                {
                    ArquivoHelper.AbrirArquivosExternamente((imgAnexo.Tag as FileInfo).FullName, false);
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_abrir_este_arquivo_P0", erro.Message), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Maps a stored path to a file in ListaArquivos by comparing only the last
        /// backslash-separated segment with FileInfo.Name. For example, "media\\sent\\IMG-1.jpg"
        /// matches a file named IMG-1.jpg in whatever folder it sits. The comparison is ordinal and
        /// case-sensitive. A path that uses forward slashes is compared as a whole. When several
        /// files share a name, the first in collection order wins. The method returns null for null
        /// or empty input, for no match, and for any exception.
        /// </summary>
        private FileInfo GetArquivoDaString(string localNoBD)
        {
            try
            {
                if (!String.IsNullOrEmpty(localNoBD))
                {

                    var result = localNoBD.Split('\\').Last();
                    return ListaArquivos.Where(x => x.Name == result)?.FirstOrDefault();
                }
                else return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
