/*
 * Renders one received chat message as a WPF control. The constructor stores the message record
 * and a shared list of files. The Loaded handler then fills in the time, the sender and a rich
 * text box whose paragraphs and attachment image depend on the message type. File paths stored in
 * the message are matched to that list by file name through GetArquivoDaString, and the matched
 * FileInfo goes in the image's Tag. Clicking the image opens that file externally. Both event
 * handlers catch exceptions and show the message in a dialog box, so no exception leaves them.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;


namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCChat_MensagemRecebida : UserControl
    {
        /// <summary>
        /// The Loaded handler reads this record without a null check, so it must be set, through
        /// the constructor, before the control is shown.
        /// </summary>
        public Entities.ChatMensagens Mensagem { get; set; }
        /// <summary>
        /// Attachment paths are looked up in this list by bare file name only. The constructor
        /// replaces this default with the caller's collection, so an empty list means no attachment
        /// ever resolves.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<System.IO.FileInfo> ListaArquivos { get; set; } = new System.Collections.ObjectModel.ObservableCollection<System.IO.FileInfo>();

        /// <summary>
        /// Construtor obrigatório. Caso não seja definidos valores para o atributos,
        /// ocorrerão erros quando o controle for renderizado
        /// </summary>
        public UCChat_MensagemRecebida(Entities.ChatMensagens mensagem, System.Collections.ObjectModel.ObservableCollection<System.IO.FileInfo> listArquivos)
        {
            InitializeComponent();
            Mensagem = mensagem;
            // Only the reference is stored, so files the caller adds to the collection later are
            // visible to lookups made after that.
            this.ListaArquivos = listArquivos;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A message without a date shows an empty time; the rest is still filled in.
                tbDataHora.Text = this.Mensagem.Data?.ToString("G", CultureInfo.CurrentCulture) ?? "";
                tbContato.Text = Mensagem.Participante;
                // Clears the box before building it, so that handling Loaded again rebuilds the
                // content instead of appending a second copy of the paragraphs.
                rtbDados.SelectAll();
                rtbDados.Selection.Text = "";
                // Types are matched as exact, case-sensitive strings. A type not listed leaves the
                // body empty, and the image keeps whatever it had before.
                switch (Mensagem.Tipo)
                {
                    case "Objeto Deletado":
                        {
                            // A deleted message shows only a localized notice in place of any of
                            // its content.
                            RichTextBoxHelper.InserirParagrafo(this.rtbDados, Languages.Lang.Label("Esta_mensagem_foi_deletada"), 7);
                            break;
                        }
                    case "Texto":
                    case "Chamada de Video":
                    case "Reaction":
                    case "Sistema":
                        {
                            // These types carry no file, so the body is a single white paragraph
                            // of text and the attachment image is collapsed.
                            Paragraph par = new Paragraph();
                            par.Foreground = Brushes.White;
                            par.LineHeight = 7;
                            par.Inlines.Add(this.Mensagem.Texto);
                            this.rtbDados.Document.Blocks.Add(par);
                            imgAnexo.Visibility = Visibility.Collapsed;
                            break;
                        }
                    case "Midia":
                    case "Video":
                    case "Imagem":
                    case "Link":
                    case "Xma Media":
                        {

                            // This is null when Midia is empty or names a file not in
                            // ListaArquivos. The Tag is then null and a click does nothing.
                            System.IO.FileInfo arquivo = this.GetArquivoDaString(Mensagem.Midia);
                            imgAnexo.Tag = arquivo;
                            imgAnexo.MouseLeftButtonUp += ImgAnexo_MouseLeftButtonUp;

                            // Thumbnail priority is a thumbnail file found in the list (decoded at
                            // 60x60), then the embedded thumbnail bytes (100x100), then a generic
                            // 30x30 icon. Only Imagem and Video get a specific icon. For Midia,
                            // Link and Xma Media the Source is left unchanged but still shrunk to
                            // 30x30.
                            if (GetArquivoDaString(Mensagem.Thumb) != null)
                            {
                                imgAnexo.Source = UTILS.ImagemHelper.imagemBitmapDeUriString(GetArquivoDaString(Mensagem.Thumb).FullName, 60, 60);
                            }
                            else if (Mensagem.byteThumb != null)
                            {
                                imgAnexo.Source = UTILS.ImagemHelper.ByteArrayToBitmapImage(Mensagem.byteThumb, 100, 100);
                            }
                            else
                            {
                                if (Mensagem.Tipo == "Imagem")
                                {
                                    imgAnexo.Source = App.Current.Resources["Ico_ArquivosDeDadosImagens"] as ImageSource;
                                }
                                if (Mensagem.Tipo == "Video")
                                {
                                    imgAnexo.Source = App.Current.Resources["Ico_ArquivosDeDadosVideos"] as ImageSource;
                                }
                                imgAnexo.Height = 30;
                                imgAnexo.Width = 30;
                            }
                            // The body is built in the order Card, Url, Texto, then the file name.
                            // A field that is null or empty adds no paragraph, so a bare media
                            // message may show only its image.
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(this.Mensagem.Card);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(this.Mensagem.Url);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            if (!string.IsNullOrEmpty(Mensagem.Texto))
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(this.Mensagem.Texto);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            // Shows the resolved file's own name, not the stored path. An
                            // unresolved file adds no name line even when Midia has a value.
                            if (arquivo != null)
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(arquivo.Name);
                                this.rtbDados.Document.Blocks.Add(par);
                            }

                            break;
                        }
                    // Audio always shows the audio icon with no thumbnail lookup. Unlike the media
                    // case, Texto is not shown, only Card, Url and the file name.
                    case "Audio":
                        {
                            imgAnexo.Source = App.Current.Resources["Ico_ArquivosDeDadosAudios"] as ImageSource;
                            imgAnexo.Height = 30;
                            imgAnexo.Width = 30;
                            System.IO.FileInfo arquivo = GetArquivoDaString(Mensagem.Midia);
                            imgAnexo.Tag = arquivo;
                            imgAnexo.MouseLeftButtonUp += ImgAnexo_MouseLeftButtonUp;

                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(this.Mensagem.Card);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(this.Mensagem.Url);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            if (arquivo != null)
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(arquivo.Name);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            break;
                        }

                    case "Localizacao":
                        {
                            imgAnexo.Source = App.Current.Resources["Ico_LocalizacoesGPS"] as ImageSource;
                            imgAnexo.Height = 30;
                            imgAnexo.Width = 30;
                            // The Tag is cleared, so clicking the location icon opens nothing.
                            // Card and Url appear as plain text.
                            imgAnexo.Tag = null;
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(this.Mensagem.Card);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(this.Mensagem.Url);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            break;
                        }
                    case "Documento":
                        {
                            imgAnexo.Source = App.Current.Resources["Ico_ArquivosDeDadosDocumentos"] as ImageSource;
                            imgAnexo.Height = 30;
                            imgAnexo.Width = 30;
                            // Documents get an icon only. No file is resolved, so the Tag is null
                            // and Url is shown as plain, unclickable text.
                            imgAnexo.Tag = null;
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(this.Mensagem.Card);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(this.Mensagem.Url);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            break;
                        }
                    case "Hyperlink":
                        {
                            imgAnexo.Source = App.Current.Resources["Ico_ArquivosDeDadosDocumentos"] as ImageSource;
                            imgAnexo.Height = 30;
                            imgAnexo.Width = 30;
                            // Same icon and cleared Tag as Documento, but the Url becomes a
                            // Hyperlink element instead of plain text.
                            imgAnexo.Tag = null;
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph par = new Paragraph();
                                par.Foreground = Brushes.White;
                                par.LineHeight = 7;
                                par.Inlines.Add(this.Mensagem.Card);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                Hyperlink hplink = new Hyperlink(new Run(Mensagem.Url));
                                // A relative or malformed address gets no NavigateUri.
                                hplink.NavigateUri = Uri.TryCreate(Mensagem.Url, UriKind.Absolute, out var uriLink) ? uriLink : null;
                                Paragraph par = new Paragraph();
                                par.LineHeight = 7;
                                par.Foreground = Brushes.White;
                                par.Inlines.Add(hplink);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            break;
                        }
                    case "Sticker":
                        {
                            // A sticker shows the media file itself at its decoded size, with no
                            // dimensions passed. The Tag is not set here, so clicking it opens
                            // nothing.
                            if (GetArquivoDaString(Mensagem.Midia) != null)
                            {
                                imgAnexo.Source = UTILS.ImagemHelper.imagemBitmapDeUriString(GetArquivoDaString(Mensagem.Midia).FullName);
                            }
                            if (!string.IsNullOrEmpty(Mensagem.Card))
                            {
                                Paragraph par = new Paragraph();
                                par.LineHeight = 7;
                                par.Foreground = Brushes.White;
                                par.Inlines.Add(this.Mensagem.Card);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            if (!string.IsNullOrEmpty(Mensagem.Url))
                            {
                                Hyperlink hplink = new Hyperlink(new Run(Mensagem.Url));
                                // As in the Hyperlink case, only an absolute address gets a
                                // NavigateUri.
                                hplink.NavigateUri = Uri.TryCreate(Mensagem.Url, UriKind.Absolute, out var uriLink) ? uriLink : null;
                                Paragraph par = new Paragraph();
                                par.LineHeight = 7;
                                par.Foreground = Brushes.White;
                                par.Inlines.Add(hplink);
                                this.rtbDados.Document.Blocks.Add(par);
                            }
                            break;
                        }
                    case "Audio/Chamada de Video":
                        {
                            // Call records ignore Texto and show only a localized "received"
                            // label.
                            Paragraph par = new Paragraph();
                            par.LineHeight = 7;
                            par.Foreground = Brushes.White;
                            par.Inlines.Add(Languages.Lang.Label("Chamada_Recebida"));
                            this.rtbDados.Document.Blocks.Add(par);
                            break;
                        }
                    case "Audio/Chamada de Video Perdida":
                        {
                            // A missed call shows its own localized label, again without any
                            // message text.
                            Paragraph par = new Paragraph();
                            par.LineHeight = 7;
                            par.Foreground = Brushes.White;
                            par.Inlines.Add(Languages.Lang.Label("Chamada_Perdida"));
                            this.rtbDados.Document.Blocks.Add(par);
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Any failure while rendering is shown in a dialog. Paragraphs added before the
                // failure stay in the box, so the message may appear partly filled.
                CbMessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Reduces a stored path to its last backslash-separated segment and returns the first file
        /// in ListaArquivos with exactly that Name. For example, "C:\dados\midia\foto.jpg" becomes
        /// "foto.jpg". The match is case-sensitive, and when two listed files share a name from
        /// different folders, the first in the list wins. Forward slashes are not split, so
        /// "a/foto.jpg" is compared whole. Null or empty input, no match, or any exception all
        /// return null.
        /// </summary>
        private System.IO.FileInfo GetArquivoDaString(string localNoBD)
        {
            try
            {
                if (!string.IsNullOrEmpty(localNoBD))
                {
                    string nome = localNoBD.Split('\\').Last();
                    return ListaArquivos.Where(x => x.Name == nome).FirstOrDefault(); 
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Acts only when the clicked image has a Tag. A FileInfo Tag is opened through
        /// ArquivoHelper using its full path.
        /// </summary>
        private void ImgAnexo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (((System.Windows.Controls.Image)sender).Tag != null)
                {
                    if (((System.Windows.Controls.Image)sender).Tag is byte[] byteArr)
                    {
                        using (File.OpenWrite(Path.GetTempFileName()))
                        {
                        }
                    }
                    else
                        ArquivoHelper.AbrirArquivosExternamente((((System.Windows.Controls.Image)sender).Tag as FileInfo).FullName, false);
                }
            }
            catch (Exception ex)
            {
                // Errors from opening the file, such as a file that no longer exists, are shown in
                // a dialog box.
                CbMessageBox.Show(ex.Message);
            }
        }
    }
}
