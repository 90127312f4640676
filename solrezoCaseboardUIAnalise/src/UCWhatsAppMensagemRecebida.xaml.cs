/*
 * Shows one received WhatsApp message as a user control. The constructor stores the message entity
 * and a file list, and UserControl_Loaded later reads both to fill the contact name, the
 * timestamp, the rich text box and the attachment image according to the message's type string.
 * Media paths stored with the message are resolved to local files by file name alone, through
 * GetArquivoDaString. A resolved file is kept in the image's Tag, and a left click on the image
 * opens it externally, with any failure reported in a message box.
 */
using _solrezo.Languages;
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

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCWhatsAppMensagemRecebida.xaml
    /// </summary>
    public partial class UCWhatsAppMensagemRecebida : UserControl
    {
        /// <summary>
        /// Message entity whose fields (Nome, DataMensagem, Tipo, Texto, Midia, Thumb, byteThumb,
        /// Card, Url) drive everything UserControl_Loaded builds.
        /// </summary>
        private _solrezo.Caseboard.Entities.WhatsAppMensagens Mensagem { get; set; }
        /// <summary>
        /// Files that media paths are matched against by name; the control only reads this
        /// collection, and it holds the caller's instance rather than a copy.
        /// </summary>
        private ObservableCollection<FileInfo> ListaArquivos { get; set; }

        /// <summary>
        /// No null checks here: a null mensagem fails later in UserControl_Loaded when Nome is
        /// read, while a null list makes the lookup in GetArquivoDaString throw, which is caught
        /// there and treated as "no file found".
        /// </summary>
        public UCWhatsAppMensagemRecebida(_solrezo.Caseboard.Entities.WhatsAppMensagens mensagem, ObservableCollection<FileInfo> listaArquivos)
        {
            InitializeComponent();

            this.Mensagem = mensagem;
            this.ListaArquivos = listaArquivos;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tbContato.Text = Mensagem.Nome;
            // A null DataMensagem leaves the text empty; "G" gives the short date plus long time
            // in the user's current culture.
            tbDataHora.Text = Mensagem.DataMensagem?.ToString("G", CultureInfo.CurrentCulture);

            // Removes any existing text from the rich text box before this handler appends its
            // paragraphs.
            rtbDados.SelectAll();
            rtbDados.Selection.Text = "";

            // Tipo is compared as exact, case-sensitive strings; an unlisted or null type adds no
            // content beyond name and date and leaves imgAnexo as the XAML defines it.
            switch (Mensagem.Tipo)
            {
                case "Texto":
                    Paragraph p = new Paragraph();
                    p.Foreground = System.Windows.Media.Brushes.White;
                    // Every paragraph this handler builds uses white text and a line height of 7
                    // device-independent units.
                    p.LineHeight = 7;
                    p.Inlines.Add(Mensagem.Texto);
                    rtbDados.Document.Blocks.Add(p);
                    // Only plain text hides the attachment image entirely; the other cases reuse
                    // it as a thumbnail or icon.
                    imgAnexo.Visibility = Visibility.Collapsed;
                    break;

                case "Imagem":
                case "Video":
                    // Null when Midia is empty or no file in ListaArquivos has the same name; the
                    // Tag is then null, so a click does nothing.
                    FileInfo imb = GetArquivoDaString(this.Mensagem.Midia);

                    imgAnexo.Tag = imb;
                    // The click handler is attached only for image, video and audio messages, the
                    // cases that set the Tag to a looked-up file.
                    imgAnexo.MouseLeftButtonUp += ImgAnexo_MouseLeftButtonUp;

                    // Thumbnail precedence: a local Thumb file (decoded with 60, 60), then the
                    // stored byteThumb bytes (100, 100), and finally a 30×30 generic icon chosen
                    // by type.
                    if (GetArquivoDaString(this.Mensagem.Thumb) != null)
                    {
                        this.imgAnexo.Source = ImagemHelper.imagemBitmapDeUriString(GetArquivoDaString(this.Mensagem.Thumb).FullName, 60, 60);
                    }
                    else if (Mensagem.byteThumb != null)
                    {
                        this.imgAnexo.Source = ImagemHelper.ByteArrayToBitmapImage(Mensagem.byteThumb, 100, 100);
                    }
                    else
                    {
                        // The `as` cast yields a null Source if the resource is missing or is not
                        // an ImageSource.
                        if (this.Mensagem.Tipo == "Imagem")
                            this.imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosImagens"] as ImageSource;

                        if (this.Mensagem.Tipo == "Video")
                            this.imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosVideos"] as ImageSource;

                        this.imgAnexo.Height = 30;
                        this.imgAnexo.Width = 30;
                    }

                    // Paragraph order is Card text, then Url text, then the resolved file's name;
                    // each is added only when present.
                    if (!string.IsNullOrEmpty(Mensagem.Card))
                    {
                        Paragraph pc = new Paragraph();
                        pc.Foreground = System.Windows.Media.Brushes.White;
                        pc.LineHeight = 7;
                        pc.Inlines.Add(Mensagem.Card);
                        rtbDados.Document.Blocks.Add(pc);
                    }

                    if (!string.IsNullOrEmpty(Mensagem.Url))
                    {
                        Paragraph pu = new Paragraph();
                        pu.Foreground = System.Windows.Media.Brushes.White;
                        pu.LineHeight = 7;
                        pu.Inlines.Add(Mensagem.Url);
                        rtbDados.Document.Blocks.Add(pu);
                    }

                    if (imb != null)
                    {
                        Paragraph pc = new Paragraph();
                        pc.Foreground = System.Windows.Media.Brushes.White;
                        pc.LineHeight = 7;
                        // Only the file name is shown, not its full path.
                        pc.Inlines.Add(imb.Name);
                        rtbDados.Document.Blocks.Add(pc);
                    }
                    break;

                case "Audio":
                    // Audio never shows a thumbnail; the audio icon appears whether or not the
                    // file was found, but a click opens something only if it was.
                    imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosAudios"] as ImageSource;
                    this.imgAnexo.Height = 30;
                    this.imgAnexo.Width = 30;

                    FileInfo ia = GetArquivoDaString(this.Mensagem.Midia);

                    imgAnexo.Tag = ia;
                    imgAnexo.MouseLeftButtonUp += ImgAnexo_MouseLeftButtonUp;

                    if (!string.IsNullOrEmpty(Mensagem.Card))
                    {
                        Paragraph pc = new Paragraph();
                        pc.Foreground = System.Windows.Media.Brushes.White;
                        pc.LineHeight = 7;
                        pc.Inlines.Add(Mensagem.Card);
                        rtbDados.Document.Blocks.Add(pc);
                    }

                    if (!string.IsNullOrEmpty(Mensagem.Url))
                    {
                        Paragraph pu = new Paragraph();
                        pu.Foreground = System.Windows.Media.Brushes.White;
                        pu.LineHeight = 7;
                        pu.Inlines.Add(Mensagem.Url);
                        rtbDados.Document.Blocks.Add(pu);
                    }

                    if (ia != null)
                    {
                        Paragraph pc = new Paragraph();
                        pc.Foreground = System.Windows.Media.Brushes.White;
                        pc.LineHeight = 7;
                        pc.Inlines.Add(ia.Name);
                        rtbDados.Document.Blocks.Add(pc);
                    }
                    break;

                case "Localizacao":
                    imgAnexo.Source = Application.Current.Resources["Ico_LocalizacoesGPS"] as ImageSource;
                    this.imgAnexo.Height = 30;
                    this.imgAnexo.Width = 30;
                    // No click handler is attached for locations, and the null Tag keeps the image
                    // inert.
                    this.imgAnexo.Tag = null;

                    if (!string.IsNullOrEmpty(Mensagem.Card))
                    {
                        Paragraph pc = new Paragraph();
                        pc.Foreground = System.Windows.Media.Brushes.White;
                        pc.LineHeight = 7;
                        pc.Inlines.Add(Mensagem.Card);
                        rtbDados.Document.Blocks.Add(pc);
                    }

                    if (!string.IsNullOrEmpty(Mensagem.Url))
                    {
                        Paragraph pu = new Paragraph();
                        pu.Foreground = System.Windows.Media.Brushes.White;
                        pu.LineHeight = 7;
                        pu.Inlines.Add(Mensagem.Url);
                        rtbDados.Document.Blocks.Add(pu);
                    }

                    break;

                case "Documento":
                    imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosDocumentos"] as ImageSource;
                    this.imgAnexo.Height = 30;
                    this.imgAnexo.Width = 30;
                    this.imgAnexo.Tag = null;

                    if (!string.IsNullOrEmpty(Mensagem.Card))
                    {
                        Paragraph pc = new Paragraph();
                        pc.Foreground = System.Windows.Media.Brushes.White;
                        pc.LineHeight = 7;
                        pc.Inlines.Add(Mensagem.Card);
                        rtbDados.Document.Blocks.Add(pc);
                    }

                    if (!string.IsNullOrEmpty(Mensagem.Url))
                    {
                        Paragraph pu = new Paragraph();
                        pu.Foreground = System.Windows.Media.Brushes.White;
                        pu.LineHeight = 7;
                        pu.Inlines.Add(Mensagem.Url);
                        rtbDados.Document.Blocks.Add(pu);
                    }
                    break;

                case "Hyperlink":
                    // Hyperlink messages reuse the documents icon.
                    imgAnexo.Source = Application.Current.Resources["Ico_ArquivosDeDadosDocumentos"] as ImageSource;
                    this.imgAnexo.Height = 30;
                    this.imgAnexo.Width = 30;
                    this.imgAnexo.Tag = null;

                    if (!string.IsNullOrEmpty(Mensagem.Card))
                    {
                        Paragraph pc = new Paragraph();
                        pc.Foreground = System.Windows.Media.Brushes.White;
                        pc.LineHeight = 7;
                        pc.Inlines.Add(Mensagem.Card);
                        rtbDados.Document.Blocks.Add(pc);
                    }

                    // A relative or malformed URL gets no NavigateUri; its text is still shown.
                    if (!string.IsNullOrEmpty(this.Mensagem.Url))
                    {
                        Hyperlink _link = new Hyperlink(new Run(this.Mensagem.Url))
                        {
                            NavigateUri = Uri.TryCreate(this.Mensagem.Url, UriKind.Absolute, out var uriLink) ? uriLink : null
                        };

                        Paragraph _paragraph = new Paragraph
                        {
                            LineHeight = 7,
                            Foreground = Brushes.White
                        };

                        _paragraph.Inlines.Add(_link);
                        rtbDados.Document.Blocks.Add(_paragraph);
                    }
                    break;

                case "Sticker":
                    // Stickers show the media file itself, decoded without size arguments; with no
                    // matching file the image keeps its XAML source and has no click behaviour.
                    if (GetArquivoDaString(this.Mensagem.Midia) != null)
                    {
                        this.imgAnexo.Source = ImagemHelper.imagemBitmapDeUriString(GetArquivoDaString(this.Mensagem.Midia).FullName);
                    }

                    if (!string.IsNullOrEmpty(Mensagem.Card))
                    {
                        Paragraph pc = new Paragraph();
                        pc.LineHeight = 7;
                        pc.Foreground = System.Windows.Media.Brushes.White;
                        pc.Inlines.Add(Mensagem.Card);
                        rtbDados.Document.Blocks.Add(pc);
                    }

                    if (!string.IsNullOrEmpty(Mensagem.Url))
                    {
                        // Same link handling as the Hyperlink case: a non-absolute Url gets no
                        // NavigateUri but its text is still shown.
                        Hyperlink _link = new Hyperlink(new Run(this.Mensagem.Url))
                        {
                            NavigateUri = Uri.TryCreate(this.Mensagem.Url, UriKind.Absolute, out var uriLink) ? uriLink : null
                        };

                        Paragraph _paragraph = new Paragraph
                        {
                            LineHeight = 7,
                            Foreground = Brushes.White
                        };

                        _paragraph.Inlines.Add(_link);
                        rtbDados.Document.Blocks.Add(_paragraph);
                    }
                    break;

                case "Audio/Chamada de Video":
                    // Call entries show only a localized label; Card, Url and the attachment image
                    // are not touched.
                    Paragraph pac = new Paragraph();

                    pac.LineHeight = 7;
                    pac.Foreground = System.Windows.Media.Brushes.White;
                    pac.Inlines.Add(Lang.Label("Chamada_Recebida"));

                    rtbDados.Document.Blocks.Add(pac);
                    break;

                case "Audio/Chamada de Video Perdida":
                    Paragraph pacp = new Paragraph();

                    pacp.LineHeight = 7;
                    pacp.Foreground = System.Windows.Media.Brushes.White;
                    pacp.Inlines.Add(Lang.Label("Chamada_Perdida"));

                    rtbDados.Document.Blocks.Add(pacp);
                    break;
            }
        }

        private void ImgAnexo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A null Tag, as set for locations and documents or after a failed lookup, makes
                // the click a no-op.
                if (this.imgAnexo.Tag != null)
                {
                    // Any exception from the cast or from opening the file is caught below rather
                    // than escaping the event handler.
                    ArquivoHelper.AbrirArquivosExternamente(((FileInfo)this.imgAnexo.Tag).FullName, false);
                }
            }
            catch (Exception ex)
            {
                // The exception message fills the P0 placeholder of the localized text.
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_abrir_este_arquivo_P0", ex.Message), Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Maps a stored path to a file in ListaArquivos by its last backslash-separated segment.
        /// For example, "Media\\Images\\IMG-001.jpg" gives "IMG-001.jpg", and the first listed file
        /// whose Name equals it exactly (case-sensitive) is returned. Empty input, no match or any
        /// exception gives null.
        /// </summary>
        private FileInfo GetArquivoDaString(string localNoBD)
        {
            try
            {
                if (!string.IsNullOrEmpty(localNoBD))
                {
                    // A string with no backslash is used whole, so a bare file name works; forward
                    // slashes are not treated as separators.
                    string achar = localNoBD.Split('\\').Last();
                    // If several files share the name, the first one in list order wins.
                    return this.ListaArquivos.Where(x => x.Name == achar).FirstOrDefault();
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
