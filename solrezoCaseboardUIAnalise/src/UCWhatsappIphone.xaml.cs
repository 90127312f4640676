/*
 * Renders the conversation selected in the dgDados grid as a chat view and lets the user open its
 * attached files with the system. The constructor receives the list of available files, and the
 * conversation picture, link thumbnails and media previews are found by searching that list by
 * file name. On each selection change, dgDados_SelectionChanged fills the header text boxes,
 * redraws the profile picture and participant rows, then clears stkMessages and adds a sent or
 * received bubble for each message. Preview images get a media path in Tag and
 * FileImg_MouseLeftButtonUp as click handler, which resolves the path again and passes it to
 * ExecutaArquivoExternamente.
 */
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCWhatsappIphone : UserControl
    {
        public string _pathBase;

        /// <summary>
        /// Holds the caller's collection itself, not a copy, so files the caller adds or removes
        /// later are seen by the lookups here. Lookups use FirstOrDefault in collection order, so
        /// with duplicate names the earlier entry wins.
        /// </summary>
        private ObservableCollection<FileInfo> ListaArquivos;

        /// <summary>
        /// The list is stored without a check; it has to be non-null before the first selection
        /// change or click, since the lookups call FirstOrDefault on it.
        /// </summary>
        public UCWhatsappIphone(ObservableCollection<FileInfo> listaArquivos)
        {
            InitializeComponent();
            ListaArquivos = listaArquivos;
        }

        /// <summary>
        /// Runs when the left button is released over a preview image. The sender's Tag is cut down
        /// to a bare file name and looked up by exact, case-sensitive name, so a Tag of
        /// "Media/abc/photo.jpg" matches a file named "photo.jpg" wherever it sits, but not
        /// "Photo.jpg".
        /// </summary>
        private void FileImg_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The cast holds because this handler is attached only to Image elements in this
            // class.
            Image filename = (Image)sender;

            // Tag must be set before the click; the images wired here get Thumb or Midia, each
            // non-empty in the branch that subscribes.
            string fileName = Path.GetFileName(filename.Tag.ToString());
            string localFile = string.Empty;

            var fileInfo_ = ListaArquivos.FirstOrDefault(s => s.Name == fileName);

            localFile = fileInfo_?.FullName; // A propriedade FullName contém o caminho completo

            // With no match fileInfo_ is null, so localFile is null and the else branch shows the
            // file-not-found message instead of starting anything.
            if (!string.IsNullOrEmpty(localFile)) // Se o arquivo for encontrado
            {
                ExecutaArquivoExternamente(localFile);
            }
            else
            {
                // Arquivo não encontrado, exibir mensagem de erro
                CbMessageBox.Show(Lang.Message("Arquivo_nao_encontrado"), Lang.Message("Falha_na_reproducao"));
            }
        }

        /// <summary>
        /// Starts filePath as a new process with default StartInfo settings apart from
        /// CreateNoWindow. Disposing the Process object at the end of the using block releases only
        /// this side's handle; the started program keeps running. Exceptions from Start are not
        /// caught here and go back to the click handler.
        /// </summary>
        private void ExecutaArquivoExternamente(string filePath)
        {
            using (Process eventprocess = new Process())
            {
                eventprocess.StartInfo.FileName = filePath;
                eventprocess.StartInfo.CreateNoWindow = false;
                eventprocess.Start();
            }
        }

        /// <summary>
        /// Rebuilds the whole view for the newly selected row. The profile, participant and message
        /// panels are cleared before refilling, so switching rows does not mix two conversations.
        /// An exception outside the per-message guard of sent bubbles ends the rebuild where it
        /// happened, leaves what was already added on screen, and lands in the catch at the end.
        /// </summary>
        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The WaitCursor object is disposed when this block is left, including when an
                // exception jumps to the catch below.
                using (new WaitCursor(_solrezo.Caseboard.Entities.TipoCursor.PesquisaExploradorCelular))
                {
                    // Scrolling first makes the new conversation start at its top rather than at
                    // the previous scroll offset.
                    scrlMessages.ScrollToTop();
                    // The as cast yields null when the selection is cleared or holds another type;
                    // the first property read below then throws and the catch shows the
                    // load-failure message.
                    Entities.ConversaWhatsApp conversa = (dgDados.SelectedItem as Entities.ConversaWhatsApp);
                    // The header text boxes are reached through the UCWhatsappIphone ancestor
                    // found from the grid that raised the event, while the picture, participant
                    // and message panels further down are this instance's own fields.
                    var parent = ObjetoVisualHelper.LocalizarParent<UCWhatsappIphone>(sender as DataGrid);

                    var _primeiraAtividade = parent.tbPrimeiraAtividade;
                    var _ultimaAtividade = parent.tbUltimaAtividade;
                    var _whatsAppID = parent.tbWhatsappID;
                    var _qtdMessages = parent.tbQuantidadeMensagens;
                    var _grouptName = parent.txbGroupName;

                    _primeiraAtividade.Text = conversa.PrimeiraMensagem.ToString();
                    _ultimaAtividade.Text = conversa.UltimaMensagem.ToString();
                    _whatsAppID.Text = conversa.WhatsID;
                    _qtdMessages.Text = conversa.QuantidadeMensagens.ToString();
                    _grouptName.Text = conversa.Nome;

                    var _participants = conversa.ListaParticipantes;
                    var _messages = conversa.ListaMensagens;

                    // stkProfileImage ends up with exactly one Image: it is cleared here and one
                    // picture is added after the lookup.
                    stkProfileImage.Children.Clear();

                    Image _contactImg = new Image();
                    string _arquivoLocal = string.Empty;

                    // The conversation picture is matched loosely: the first file whose name
                    // contains Imagem anywhere, with no extension filter, is loaded without a size
                    // limit. Imagem "abc" matches "abc.jpg" but also "xabc.thumb" if that file
                    // comes first in the list.
                    if (conversa.Imagem != "")
                    {
                        _arquivoLocal = string.Empty;
                        var listaFiles = ListaArquivos;

                        var filename_ = listaFiles.FirstOrDefault(s => s.Name.Contains(conversa.Imagem));

                        _arquivoLocal = filename_?.FullName; // A propriedade FullName contém o caminho completo

                        if (!string.IsNullOrEmpty(_arquivoLocal)) // Se o arquivo for encontrado
                        {
                            _contactImg.Source = ImagemHelper.imagemBitmapDeUriString(_arquivoLocal);
                        }
                        else
                        {
                            // A missing file falls back to the shared Contato_Desconhecido
                            // resource, the same image an empty Imagem gets below.
                            _contactImg.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                        }
                    }
                    else
                    {
                        _contactImg.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                    }

                    stkProfileImage.Children.Add(_contactImg);

                    // A count above 1 lists each entry of ListaParticipantes; 1 or less, including
                    // 0, shows one row built from the conversation's own Nome, WhatsID and Imagem
                    // instead.
                    stkParticipants.Children.Clear();
                    if (conversa.QuantidadeParticipantes > 1)
                    {
                        // Each participant row is a horizontal panel with a photo of at most 30 by
                        // 30 on the left and a vertical panel with the bold name over the WhatsApp
                        // ID on the right.
                        foreach (Entities.WhatsAppParticipantes item in _participants)
                        {
                            StackPanel _content = new StackPanel();
                            _content.Orientation = Orientation.Vertical;
                            _content.HorizontalAlignment = HorizontalAlignment.Left;
                            _content.VerticalAlignment = VerticalAlignment.Center;
                            _content.Margin = new Thickness(5, 5, 5, 5);

                            TextBlock nameText = new TextBlock();
                            nameText.FontSize = 12;
                            nameText.Background = Brushes.Transparent;
                            nameText.Foreground = Brushes.Black;
                            nameText.FontWeight = FontWeights.Bold;

                            nameText.Text = item.NomeContato;
                            _content.Children.Add(nameText);

                            TextBlock contactNumber = new TextBlock();
                            contactNumber.FontSize = 12;
                            contactNumber.Background = Brushes.Transparent;
                            contactNumber.Foreground = Brushes.Black;
                            contactNumber.Text = item.WhatsAppID;

                            _content.Children.Add(contactNumber);

                            StackPanel _principal = new StackPanel();
                            _principal.Orientation = Orientation.Horizontal;
                            _content.HorizontalAlignment = HorizontalAlignment.Left;

                            StackPanel _secundary = new StackPanel();
                            Image _photo = new Image();

                            _photo.MaxHeight = 30;
                            _photo.MaxWidth = 30;

                            // A participant photo needs both FotoPerfilID and FotoPerfilPath; the
                            // path is loaded directly and is not searched in ListaArquivos, unlike
                            // the other pictures in this method. Missing either one shows the
                            // unknown-contact image.
                            if (!string.IsNullOrEmpty(item.FotoPerfilID))
                            {
                                if (!string.IsNullOrEmpty(item.FotoPerfilPath))
                                {
                                    _photo.Source = ImagemHelper.imagemBitmapDeUriString(item.FotoPerfilPath, 30, 30);
                                }
                                else
                                {
                                    _photo.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                                }
                            }
                            else
                            {
                                _photo.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                            }

                            _secundary.Children.Add(_photo);

                            _principal.Children.Add(_secundary);
                            _principal.Children.Add(_content);

                            // Rows are appended in the order ListaParticipantes yields them.
                            stkParticipants.Children.Add(_principal);
                        }
                    }

                    else
                    {
                        string _imgLocal = string.Empty;

                        // The single-contact row has the same layout as a participant row, with
                        // the name in a bold Run and a smaller photo of at most 20 by 20.
                        StackPanel _content = new StackPanel();
                        _content.Orientation = Orientation.Vertical;
                        _content.HorizontalAlignment = HorizontalAlignment.Left;
                        _content.Margin = new Thickness(5, 5, 5, 5);

                        TextBlock contactName = new TextBlock();
                        contactName.FontSize = 12;
                        contactName.Background = Brushes.Transparent;
                        contactName.Foreground = Brushes.Black;
                        contactName.Inlines.Add(new Bold(new Run(conversa.Nome)));
                        _content.Children.Add(contactName);

                        TextBlock contactNumber = new TextBlock();
                        contactNumber.FontSize = 12;
                        contactNumber.Background = Brushes.Transparent;
                        contactNumber.Foreground = Brushes.Black;
                        contactNumber.Text = conversa.WhatsID;

                        _content.Children.Add(contactNumber);

                        StackPanel _principal = new StackPanel();
                        _principal.Orientation = Orientation.Horizontal;
                        _content.HorizontalAlignment = HorizontalAlignment.Left;

                        StackPanel _secundary = new StackPanel();
                        Image _photo = new Image();
                        _photo.MaxHeight = 20;
                        _photo.MaxWidth = 20;

                        // Unlike the header picture, this lookup also needs the extension to be
                        // exactly ".jpg" or ".jpeg". The comparison is case-sensitive, so with
                        // Imagem "abc" a file "abc.JPG" is skipped and, with no other match, the
                        // unknown-contact image is used.
                        if (!string.IsNullOrEmpty(conversa.Imagem))
                        {
                            _imgLocal = string.Empty;

                            var filename_ = ListaArquivos.FirstOrDefault(s => s.Name.Contains(conversa.Imagem) && (s.Extension == ".jpg" || s.Extension == ".jpeg"));

                            _imgLocal = filename_?.FullName; // A propriedade FullName contém o caminho completo

                            if (!string.IsNullOrEmpty(_imgLocal))
                            {
                                _photo.Source = ImagemHelper.imagemBitmapDeUriString(_imgLocal, 20, 20);
                            }
                            else
                            {
                                _photo.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                            }
                        }
                        else
                        {
                            _photo.Source = Application.Current.Resources["Contato_Desconhecido"] as System.Windows.Media.ImageSource;
                        }

                        _secundary.Children.Add(_photo);

                        _principal.Children.Add(_secundary);
                        _principal.Children.Add(_content);

                        stkParticipants.Children.Add(_principal);
                    }

                    // Bubbles are added in the order ListaMensagens yields them. A message with no
                    // text, link or media still adds an empty bubble.
                    stkMessages.Children.Clear();
                    foreach (Entities.WhatsAppMensagens item in _messages)
                    {
                        var message = string.Empty;

                        if (string.IsNullOrEmpty(item.ContatoWhatsAppNome))
                        {
                            if(item.IsFromMe == "1")
                            {
                                message = Lang.Label("Eu");
                            }
                            else
                            {
                                message = Lang.Label("Desconhecido");

                            }
                        }

                        // Only the exact string "1" marks a sent message; "0", null or any other
                        // value takes the received branch.
                        if (item.IsFromMe == "1") //MENSAGEM ENVIADA
                        {
                            // The guard covers one sent message: if building it throws, the catch
                            // continues with the next message and this bubble is never added,
                            // because its Add is the last step. Received messages are built
                            // without such a guard.
                            try
                            {
                                // Sent bubbles get body content only; no sender name or date is
                                // set on them.
                                UCWhatsAppMsgEnviada _msg = new UCWhatsAppMsgEnviada();

                                // Text goes into a borderless, transparent TextBox instead of a
                                // TextBlock, which lets the user select and copy it.
                                if (!string.IsNullOrEmpty(item.Texto))
                                {
                                    //-------------------------------Texto------------------------
                                    TextBox message1 = new TextBox();
                                    message1.TextWrapping = TextWrapping.Wrap;
                                    message1.Background = System.Windows.Media.Brushes.Transparent;
                                    message1.Foreground = System.Windows.Media.Brushes.White;
                                    message1.BorderBrush = System.Windows.Media.Brushes.Transparent;
                                    message1.HorizontalAlignment = HorizontalAlignment.Right;
                                    message1.Text = item.Texto;

                                    StackPanel _contextPane1 = new StackPanel();
                                    _contextPane1.HorizontalAlignment = HorizontalAlignment.Right;
                                    _contextPane1.Background = System.Windows.Media.Brushes.Transparent;
                                    _contextPane1.Children.Add(message1);

                                    _msg.stkMessageBody.Children.Add(_contextPane1);
                                    //---------------------FIM Texto------------------------
                                }

                                // The three attachment blocks exclude each other: both link blocks
                                // need Midia empty and differ only on Thumb, and the media block
                                // needs Midia set. A bubble thus holds at most the text plus one
                                // of a plain link, a link preview or a media card. With Midia
                                // empty, Url set and Thumb set only the preview block runs.
                                if (string.IsNullOrEmpty(item.Midia) && !string.IsNullOrEmpty(item.Url) && string.IsNullOrEmpty(item.Thumb))
                                {
                                    //---------------Link------------------------
                                    TextBlock message2 = new TextBlock();
                                    message2.TextWrapping = TextWrapping.Wrap;
                                    message2.Background = System.Windows.Media.Brushes.Transparent;
                                    message2.Foreground = System.Windows.Media.Brushes.White;
                                    message2.HorizontalAlignment = HorizontalAlignment.Right;
                                    // A sent plain link is shown as text only, while received ones
                                    // get a Hyperlink.
                                    message2.Text = item.Url;

                                    StackPanel _contextPane2 = new StackPanel();
                                    _contextPane2.HorizontalAlignment = HorizontalAlignment.Right;
                                    _contextPane2.Background = System.Windows.Media.Brushes.Transparent;
                                    _contextPane2.Children.Add(message2);

                                    _msg.stkMessageBody.Children.Add(_contextPane2);
                                    //---------------------FIM Link------------------------
                                }

                                // Link preview: a fixed 120-pixel left column holds the thumbnail
                                // and the star column takes the remaining width for Card and Url.
                                if (string.IsNullOrEmpty(item.Midia) && !string.IsNullOrEmpty(item.Url) && !string.IsNullOrEmpty(item.Thumb))
                                {
                                    //---------------Link------------------------
                                    Grid _grid = new Grid();
                                    _grid.Background = System.Windows.Media.Brushes.Transparent;
                                    _grid.Margin = new Thickness(5, 5, 5, 5);

                                    var linkGridColumnLeft = new ColumnDefinition();
                                    linkGridColumnLeft.Width = new GridLength(120);

                                    var linkGridColumnRight = new ColumnDefinition();
                                    linkGridColumnRight.Width = new GridLength(1, GridUnitType.Star);

                                    _grid.ColumnDefinitions.Add(linkGridColumnLeft);
                                    _grid.ColumnDefinitions.Add(linkGridColumnRight);


                                    Image _right_link_add_preview_image = new Image();
                                    _right_link_add_preview_image.MaxHeight = 80;
                                    _right_link_add_preview_image.MaxWidth = 80;

                                    string mediaFile_link = string.Empty;
                                    // Only the file name part of Thumb is compared, exactly, with
                                    // the names in ListaArquivos; with no match mediaFile_link
                                    // becomes null and that null is what reaches the image helper.
                                    var filename_ = Path.GetFileName(item.Thumb);

                                    mediaFile_link = ListaArquivos
                                                        .FirstOrDefault(s => s.Name == filename_)
                                                            ?.FullName;

                                    _right_link_add_preview_image.Source = ImagemHelper.imagemBitmapDeUriString(mediaFile_link, 80, 80);
                                    // The click handler resolves the file from this Tag on its
                                    // own, regardless of whether a thumbnail was found above.
                                    _right_link_add_preview_image.Tag = item.Thumb;
                                    _right_link_add_preview_image.MouseLeftButtonUp += new MouseButtonEventHandler(FileImg_MouseLeftButtonUp);

                                    Grid.SetColumn(_right_link_add_preview_image, 0);

                                    _grid.Children.Add(_right_link_add_preview_image);

                                    StackPanel _link = new StackPanel();
                                    _link.Orientation = Orientation.Vertical;
                                    _link.HorizontalAlignment = HorizontalAlignment.Left;
                                    _link.Background = System.Windows.Media.Brushes.Transparent;
                                    // The fixed width of 180 makes long URLs wrap inside the panel
                                    // instead of widening the bubble.
                                    _link.Width = 180;

                                    TextBlock linkMedia = new TextBlock();
                                    linkMedia.FontSize = 10;
                                    linkMedia.Foreground = System.Windows.Media.Brushes.White;
                                    linkMedia.Background = System.Windows.Media.Brushes.Transparent;
                                    // Card holds the text shown above the link; in the media block
                                    // below the same field also selects the preview kind.
                                    linkMedia.Text = item.Card;

                                    _link.Children.Add(linkMedia);

                                    TextBox link = new TextBox();
                                    link.TextWrapping = TextWrapping.Wrap;
                                    link.FontSize = 10;
                                    link.Foreground = System.Windows.Media.Brushes.White;
                                    link.Background = System.Windows.Media.Brushes.Transparent;
                                    link.BorderBrush = System.Windows.Media.Brushes.Transparent;
                                    link.Text = item.Url;

                                    _link.Children.Add(link);

                                    Grid.SetColumn(_link, 1);

                                    _grid.Children.Add(_link);

                                    _msg.stkMessageBody.Children.Add(_grid);
                                    //---------------------FIM Link------------------------
                                }

                                // Media card: the left picture depends on the kind taken from
                                // Card, and the right panel shows Card, the Midia path and Url
                                // when present.
                                if (!string.IsNullOrEmpty(item.Midia))
                                {
                                    Grid _grid = new Grid();
                                    _grid.Background = System.Windows.Media.Brushes.Transparent;
                                    _grid.Margin = new Thickness(5, 5, 5, 5);

                                    var linkGridColumnLeft = new ColumnDefinition();
                                    linkGridColumnLeft.Width = new GridLength(120);

                                    var linkGridColumnRight = new ColumnDefinition();
                                    linkGridColumnRight.Width = new GridLength(1, GridUnitType.Star);

                                    _grid.ColumnDefinitions.Add(linkGridColumnLeft);
                                    _grid.ColumnDefinitions.Add(linkGridColumnRight);

                                    // The part of Card before the first slash picks the preview
                                    // kind, so "image/jpeg" gives "image". A Card with no slash
                                    // gives an empty kind and no picture.
                                    string _tipoArquivo = item.Card.IndexOf("/") >= 0 ? item.Card.Substring(0, item.Card.IndexOf("/")) : string.Empty;

                                    Image _right_media_add_preview_image = new Image();
                                    _right_media_add_preview_image.MaxHeight = 80;
                                    _right_media_add_preview_image.MaxWidth = 80;

                                    // Kinds are compared case-sensitively, so a Card of
                                    // "Image/jpeg" gives "Image", matches none of the three
                                    // branches, and leaves the preview without a source.
                                    if (_tipoArquivo == "audio")
                                    {
                                        _right_media_add_preview_image.Source = Application.Current.Resources["Arquivo_Audio"] as System.Windows.Media.ImageSource;
                                    }
                                    else if (_tipoArquivo == "image")
                                    {
                                        var _arquivoImagem = string.Empty;

                                        // Image media is previewed from the file itself, found by
                                        // the exact file name of Midia; a miss passes null to the
                                        // image helper.
                                        var filename_ = Path.GetFileName(item.Midia);

                                        _arquivoImagem = ListaArquivos
                                                            .FirstOrDefault(s => s.Name == filename_)
                                                                ?.FullName;

                                        _right_media_add_preview_image.Source = _solrezo.UTILS.ImagemHelper.imagemBitmapDeUriString(_arquivoImagem, 80, 80);
                                    }
                                    else if (_tipoArquivo == "video")
                                    {
                                        // For video the preview is looked up by the part of the
                                        // file name before its first dot, so "clip.part.mp4" gives
                                        // "clip". A name without a dot makes IndexOf return -1 and
                                        // Substring throw, which drops this message through the
                                        // guard above.
                                        var item_ = Path.GetFileName(item.Midia);
                                        var ext = item_.Substring(0, item_.IndexOf("."));

                                        var _maybeImage = string.Empty;

                                        // A sent video preview must be a file whose whole name
                                        // equals that base with no extension, such as a file named
                                        // exactly "clip"; otherwise the generic video icon is
                                        // shown.
                                        _maybeImage = ListaArquivos
                                                        .FirstOrDefault(s => s.Name == ext)
                                                            ?.FullName;

                                        if(!string.IsNullOrEmpty(_maybeImage))
                                        {
                                            _right_media_add_preview_image.Source = _solrezo.UTILS.ImagemHelper.imagemBitmapDeUriString(_maybeImage, 80, 80);
                                        }
                                        else
                                        {
                                            _right_media_add_preview_image.Source = Application.Current.Resources["Arquivo_Video"] as System.Windows.Media.ImageSource;
                                        }
                                    }

                                    // Tag is set for each kind, so audio previews and previews
                                    // without a picture still open the file on click.
                                    _right_media_add_preview_image.Tag = item.Midia;
                                    _right_media_add_preview_image.MouseLeftButtonUp += new MouseButtonEventHandler(FileImg_MouseLeftButtonUp);

                                    Grid.SetColumn(_right_media_add_preview_image, 0);

                                    _grid.Children.Add(_right_media_add_preview_image);

                                    StackPanel _main = new StackPanel();
                                    _main.Orientation = Orientation.Vertical;
                                    _main.HorizontalAlignment = HorizontalAlignment.Left;
                                    _main.Background = System.Windows.Media.Brushes.Transparent;
                                    _main.Width = 180;

                                    TextBlock mediaName = new TextBlock();
                                    mediaName.FontSize = 10;
                                    mediaName.Foreground = System.Windows.Media.Brushes.White;
                                    mediaName.Background = System.Windows.Media.Brushes.Transparent;
                                    mediaName.Text = item.Card;

                                    _main.Children.Add(mediaName);

                                    // Midia and Url are shown in borderless TextBoxes, which keeps
                                    // them selectable, while Card is a plain TextBlock.
                                    TextBox pathMedia = new TextBox();
                                    pathMedia.TextWrapping = TextWrapping.Wrap;
                                    pathMedia.FontSize = 10;
                                    pathMedia.Foreground = System.Windows.Media.Brushes.White;
                                    pathMedia.Background = System.Windows.Media.Brushes.Transparent;
                                    pathMedia.BorderBrush = System.Windows.Media.Brushes.Transparent;
                                    pathMedia.Text = item.Midia;

                                    _main.Children.Add(pathMedia);

                                    // Url is optional here: a media card without Url simply has
                                    // two lines on the right.
                                    if (!string.IsNullOrEmpty(item.Url))
                                    {
                                        TextBox linkMedia = new TextBox();
                                        linkMedia.TextWrapping = TextWrapping.Wrap;
                                        linkMedia.FontSize = 10;
                                        linkMedia.Foreground = System.Windows.Media.Brushes.White;
                                        linkMedia.Background = System.Windows.Media.Brushes.Transparent;
                                        linkMedia.BorderBrush = System.Windows.Media.Brushes.Transparent;
                                        linkMedia.Text = item.Url;

                                        _main.Children.Add(linkMedia);
                                    }

                                    Grid.SetColumn(_main, 1);

                                    _grid.Children.Add(_main);

                                    _msg.stkMessageBody.Children.Add(_grid);
                                    //---------------------FIM Midia------------------------
                                }

                                stkMessages.Children.Add(_msg);
                            }
                            catch
                            {
                                continue;
                            }

                        }

                        else //MENSAGEM RECEBIDA
                        {
                            // Received bubbles carry the sender name and date. The name is shown
                            // as it is, so it stays blank when ContatoWhatsAppNome is empty.
                            UCWhatsAppMsgRecebida _msg = new UCWhatsAppMsgRecebida();
                            _msg.txbContactName.Text = item.ContatoWhatsAppNome;
                            // DataMensagem is shown through its default ToString with no format
                            // string.
                            _msg.txbMessageDate.Text = item.DataMensagem.ToString();

                            // Text is built exactly as in a sent bubble, as a selectable
                            // borderless TextBox.
                            if (!string.IsNullOrEmpty(item.Texto))
                            {
                                //-------------------------------Texto------------------------
                                TextBox message1 = new TextBox();
                                message1.TextWrapping = TextWrapping.Wrap;
                                message1.Background = System.Windows.Media.Brushes.Transparent;
                                message1.Foreground = System.Windows.Media.Brushes.White;
                                message1.BorderBrush = System.Windows.Media.Brushes.Transparent;
                                message1.HorizontalAlignment = HorizontalAlignment.Right;
                                message1.Text = item.Texto;

                                StackPanel _contextPane1 = new StackPanel();
                                _contextPane1.HorizontalAlignment = HorizontalAlignment.Right;
                                _contextPane1.Background = System.Windows.Media.Brushes.Transparent;
                                _contextPane1.Children.Add(message1);

                                _msg.stkMessageBody.Children.Add(_contextPane1);
                                //---------------------FIM Texto------------------------
                            }
                            // The received plain link is a Hyperlink built from Url; a relative
                            // or malformed address gets no NavigateUri.
                            if (string.IsNullOrEmpty(item.Midia) && !string.IsNullOrEmpty(item.Url) && string.IsNullOrEmpty(item.Thumb))
                            {
                                //---------------Link------------------------
                                Hyperlink _link = new Hyperlink(new Run(item.Url));
                                // Uri.TryCreate with UriKind.Absolute keeps a malformed Url from
                                // throwing here; the visible text is Url either way.
                                _link.NavigateUri = Uri.TryCreate(item.Url, UriKind.Absolute, out var uriLink) ? uriLink : null;

                                TextBlock message2 = new TextBlock();
                                message2.TextWrapping = TextWrapping.Wrap;
                                message2.Background = System.Windows.Media.Brushes.Transparent;
                                message2.Foreground = System.Windows.Media.Brushes.White;
                                message2.HorizontalAlignment = HorizontalAlignment.Right;
                                message2.Inlines.Add(_link);

                                StackPanel _contextPane2 = new StackPanel();
                                _contextPane2.HorizontalAlignment = HorizontalAlignment.Right;
                                _contextPane2.Background = System.Windows.Media.Brushes.Transparent;
                                _contextPane2.Children.Add(message2);

                                _msg.stkMessageBody.Children.Add(_contextPane2);
                                //---------------------FIM Link------------------------
                            }

                            // Received link previews use the same layout and the same exact
                            // thumbnail lookup as sent ones.
                            if (string.IsNullOrEmpty(item.Midia) && !string.IsNullOrEmpty(item.Url) && !string.IsNullOrEmpty(item.Thumb))
                            {
                                //---------------Link------------------------
                                Grid _grid = new Grid();
                                _grid.Background = System.Windows.Media.Brushes.Transparent;
                                _grid.Margin = new Thickness(5, 5, 5, 5);

                                var linkGridColumnLeft = new ColumnDefinition();
                                linkGridColumnLeft.Width = new GridLength(120);

                                var linkGridColumnRight = new ColumnDefinition();
                                linkGridColumnRight.Width = new GridLength(1, GridUnitType.Star);

                                _grid.ColumnDefinitions.Add(linkGridColumnLeft);
                                _grid.ColumnDefinitions.Add(linkGridColumnRight);


                                Image _right_link_add_preview_image = new Image();
                                _right_link_add_preview_image.MaxHeight = 80;
                                _right_link_add_preview_image.MaxWidth = 80;

                                string mediaFile_link = string.Empty;
                                // With no exact match on Thumb's file name mediaFile_link is null,
                                // and the helper gets that null.
                                var filename_ = Path.GetFileName(item.Thumb);

                                mediaFile_link = ListaArquivos
                                                        .FirstOrDefault(s => s.Name == filename_)
                                                            ?.FullName;

                                _right_link_add_preview_image.Source = ImagemHelper.imagemBitmapDeUriString(mediaFile_link, 80, 80);
                                // The click handler keeps only the file name from Tag and looks it
                                // up in ListaArquivos again.
                                _right_link_add_preview_image.Tag = item.Thumb;
                                _right_link_add_preview_image.MouseLeftButtonUp += new MouseButtonEventHandler(FileImg_MouseLeftButtonUp);

                                Grid.SetColumn(_right_link_add_preview_image, 0);

                                _grid.Children.Add(_right_link_add_preview_image);

                                StackPanel _link = new StackPanel();
                                _link.Orientation = Orientation.Vertical;
                                _link.HorizontalAlignment = HorizontalAlignment.Left;
                                _link.Background = System.Windows.Media.Brushes.Transparent;
                                _link.Width = 180;

                                TextBlock linkMedia = new TextBlock();
                                linkMedia.FontSize = 10;
                                linkMedia.Foreground = System.Windows.Media.Brushes.White;
                                linkMedia.Background = System.Windows.Media.Brushes.Transparent;
                                linkMedia.Text = item.Card;

                                _link.Children.Add(linkMedia);

                                TextBox link = new TextBox();
                                link.TextWrapping = TextWrapping.Wrap;
                                link.FontSize = 10;
                                link.Foreground = System.Windows.Media.Brushes.White;
                                link.Background = System.Windows.Media.Brushes.Transparent;
                                link.BorderBrush = System.Windows.Media.Brushes.Transparent;
                                link.Text = item.Url;

                                _link.Children.Add(link);

                                Grid.SetColumn(_link, 1);

                                _grid.Children.Add(_link);

                                _msg.stkMessageBody.Children.Add(_grid);
                                //---------------------FIM Link------------------------
                            }
                            // Received media follows the sent layout, but its kind handling
                            // differs in two ways: the video thumbnail lookup is looser, and kinds
                            // other than audio, image and video get the video icon instead of no
                            // picture.
                            if (!string.IsNullOrEmpty(item.Midia))
                            {
                                //---------------------- Midia --------------------
                                Grid _grid = new Grid();
                                _grid.Background = System.Windows.Media.Brushes.Transparent;
                                _grid.Margin = new Thickness(5, 5, 5, 5);

                                var mediaGridColumnLeft = new ColumnDefinition();
                                mediaGridColumnLeft.Width = new GridLength(120);

                                var mediaGridColumnRight = new ColumnDefinition();
                                mediaGridColumnRight.Width = new GridLength(1, GridUnitType.Star);

                                _grid.ColumnDefinitions.Add(mediaGridColumnLeft);
                                _grid.ColumnDefinitions.Add(mediaGridColumnRight);

                                // Same rule as for sent messages, so "audio/mp4" gives "audio".
                                // A Card without a slash gives an empty kind and the video icon.
                                string _tipoArquivo = item.Card.IndexOf("/") >= 0 ? item.Card.Substring(0, item.Card.IndexOf("/")) : string.Empty;

                                Image _right_media_add_preview_image = new Image();
                                _right_media_add_preview_image.MaxHeight = 80;
                                _right_media_add_preview_image.MaxWidth = 80;

                                if (_tipoArquivo == "audio")
                                {
                                    _right_media_add_preview_image.Source = Application.Current.Resources["Arquivo_Audio"] as System.Windows.Media.ImageSource;
                                }
                                else if (_tipoArquivo == "image")
                                {
                                    var _arquivoImagem = string.Empty;

                                    // Exact file-name match on Midia, as in the sent branch.
                                    var filename_ = Path.GetFileName(item.Midia);

                                    _arquivoImagem = ListaArquivos
                                                        .FirstOrDefault(s => s.Name == filename_)
                                                            ?.FullName;

                                    _right_media_add_preview_image.Source = _solrezo.UTILS.ImagemHelper.imagemBitmapDeUriString(_arquivoImagem, 80, 80);
                                }
                                else if (_tipoArquivo == "video")
                                {
                                    var item_ = Path.GetFileName(item.Midia);
                                    // ext again holds the text before the first dot; a name
                                    // without a dot makes Substring throw, and here that ends the
                                    // rebuild in the outer catch, since no per-message guard
                                    // exists on this side.
                                    var ext = item_.Substring(0, item_.IndexOf("."));

                                    var _maybeImage = string.Empty;

                                    // Received videos need the first file whose name contains that
                                    // base and whose extension is exactly ".thumb". For
                                    // "clip.mp4", both "clip.thumb" and "myclip.thumb" match,
                                    // whichever comes first in the list.
                                    _maybeImage = ListaArquivos
                                                    .FirstOrDefault(s => s.Name.Contains(ext) && s.Extension == ".thumb")
                                                        ?.FullName;
                                    if (!string.IsNullOrEmpty(_maybeImage))
                                    {
                                        _right_media_add_preview_image.Source = _solrezo.UTILS.ImagemHelper.imagemBitmapDeUriString(_maybeImage, 80, 80);
                                    }
                                    else
                                    {
                                        _right_media_add_preview_image.Source = Application.Current.Resources["Arquivo_Video"] as System.Windows.Media.ImageSource;
                                    }
                                }
                                else
                                {
                                    // Any other kind ends here, for example a Card of
                                    // "application/pdf", which gives "application".
                                    _right_media_add_preview_image.Source = Application.Current.Resources["Arquivo_Video"] as System.Windows.Media.ImageSource;
                                }

                                // Set for each kind, so the click handler can open the file even
                                // when only an icon is shown.
                                _right_media_add_preview_image.Tag = item.Midia;
                                _right_media_add_preview_image.MouseLeftButtonUp += new MouseButtonEventHandler(FileImg_MouseLeftButtonUp);

                                Grid.SetColumn(_right_media_add_preview_image, 0);

                                _grid.Children.Add(_right_media_add_preview_image);

                                StackPanel _main = new StackPanel();
                                _main.Orientation = Orientation.Vertical;
                                _main.HorizontalAlignment = HorizontalAlignment.Left;
                                _main.Background = System.Windows.Media.Brushes.Transparent;
                                // The fixed width of 180 makes long paths and URLs wrap inside the
                                // panel.
                                _main.Width = 180;

                                TextBlock mediaName = new TextBlock();
                                mediaName.FontSize = 10;
                                mediaName.Foreground = System.Windows.Media.Brushes.White;
                                mediaName.Background = System.Windows.Media.Brushes.Transparent;
                                mediaName.Text = item.Card;

                                _main.Children.Add(mediaName);

                                TextBox pathMedia = new TextBox();
                                pathMedia.TextWrapping = TextWrapping.Wrap;
                                pathMedia.FontSize = 10;
                                pathMedia.Foreground = System.Windows.Media.Brushes.White;
                                pathMedia.Background = System.Windows.Media.Brushes.Transparent;
                                pathMedia.BorderBrush = System.Windows.Media.Brushes.Transparent;
                                pathMedia.Text = item.Midia;

                                _main.Children.Add(pathMedia);

                                // Url is optional; without it the right panel has just Card and
                                // the Midia path.
                                if (!string.IsNullOrEmpty(item.Url))
                                {
                                    TextBox linkMedia = new TextBox();
                                    linkMedia.TextWrapping = TextWrapping.Wrap;
                                    linkMedia.FontSize = 10;
                                    linkMedia.Foreground = System.Windows.Media.Brushes.White;
                                    linkMedia.Background = System.Windows.Media.Brushes.Transparent;
                                    linkMedia.BorderBrush = System.Windows.Media.Brushes.Transparent;
                                    linkMedia.Text = item.Url;

                                    _main.Children.Add(linkMedia);
                                }

                                Grid.SetColumn(_main, 1);

                                _grid.Children.Add(_main);

                                _msg.stkMessageBody.Children.Add(_grid);
                                //---------------------FIM Midia------------------------
                            }

                            // The bubble is added only after all its parts are built; if one part
                            // threw, neither this bubble nor any later message appears.
                            stkMessages.Children.Add(_msg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the rebuild, whatever its cause, shows this same localized
                // message with only an OK button; parts already added stay on screen.
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_carregar_o_conteudo_da_conversa"),
                                   Lang.Label("Explorador_Celulares"),
                                   MessageBoxBotao.OK,
                                   MessageBoxImagem.Sorry);
            }
        }
    }
}
