/*
 * Shows the conversation selected in a data grid as a detail view built entirely in code: summary
 * boxes for first activity, last activity and message count, a participant list, a header line and
 * a list of message bubbles. The constructor is given a collection of extracted files and a base
 * folder. Media and images are looked up in that collection by bare file name, and the folder's
 * last path segment labels sent messages. Each selection change clears and regenerates the
 * participant and message panels, so nothing from the previous conversation remains. Clicking a
 * media thumbnail finds its file in the collection and passes it to the operating system's default
 * program, or shows a localized "not found" message.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCWhatsGrid.xaml
    /// </summary>
    public partial class UCWhatsGrid : UserControl
    {
        /// <summary>
        /// The files this control can open. It is set once by the constructor and searched by
        /// exact, case-sensitive Name, so when two files in different folders share a name, the one
        /// that comes first in the collection wins.
        /// </summary>
        private ObservableCollection<FileInfo> ListaArquivos { get; set; }
        /// <summary>
        /// InitializeComponent runs first so that the named XAML elements used by the handlers
        /// exist. The collection is kept by reference, so files added to it later are seen by later
        /// lookups.
        /// </summary>
        public UCWhatsGrid(ObservableCollection<FileInfo> listaArquivos, string caminhoBase)
        {
            this.InitializeComponent();
            this.ListaArquivos = listaArquivos;
            this.basePath = caminhoBase;
        }

        /// <summary>
        /// Folder path whose final segment becomes the sender label on sent messages. It is read on
        /// every selection change, so a new value only shows up at the next rebuild.
        /// </summary>
        public string basePath { get; set; }

        /// <summary>
        /// Tag holds the message's media value, set when the thumbnail was built. Only its
        /// file-name part is matched, so a Tag of "Media/IMG-001.jpg" is looked up as "IMG-001.jpg"
        /// wherever the file sits. A null Tag and a name with no match both lead to the same
        /// localized message.
        /// </summary>
        private void FileImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image img = (Image)sender;
            if (img.Tag != null)
            {
                string fileName = Path.GetFileName(img.Tag.ToString());
                string path = string.Empty;
                // FirstOrDefault gives null when no file matches, and the null-conditional turns
                // that into an empty path, which sends control to the message box branch.
                var file = this.ListaArquivos.FirstOrDefault(s => s.Name == fileName);
                path = file?.FullName ?? string.Empty;
                if (!string.IsNullOrEmpty(path))
                {
                    this.ExecutaArquivoExternamente(path);
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Arquivo_nao_localizado"), Lang.Message("Falha_na_reproducao"));
                }
            }
            else
            {
                CbMessageBox.Show(Lang.Message("Arquivo_nao_localizado"), Lang.Message("Falha_na_reproducao"));
            }
        }

        /// <summary>
        /// With UseShellExecute set to true, the operating system opens the file with the program
        /// associated with its extension. Disposing the Process object only releases this side's
        /// handle; the launched program keeps running. Nothing in this method or in the click
        /// handler catches a failed Start.
        /// </summary>
        private void ExecutaArquivoExternamente(string filePath)
        {
            using (var p = new Process())
            {
                p.StartInfo.FileName = filePath;
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.CreateNoWindow = false;
                p.Start();
            }
        }

        /// <summary>
        /// Rebuilds the detail view for the newly selected conversation. The whole body sits in a
        /// try whose catch is empty, so any exception ends the rebuild silently and leaves the
        /// panels partly updated. For example, when the selection is cleared, SelectedItem is null
        /// and the first use of grdWhats throws. By then the scroll has already been reset, but the
        /// participant and message panels still show the previous conversation.
        /// </summary>
        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var grdWhats = (sender as DataGrid).SelectedItem as ConversaWhatsApp;
                // The enclosing UCWhatsGrid is found from the grid. The three summary boxes are
                // filled through it, and the message panel is cleared through it.
                var parent = ObjetoVisualHelper.LocalizarParent<UCWhatsGrid>(sender as DataGrid);

                // Resets the scroll so the new conversation opens at its top rather than at the
                // previous offset.
                this.scrlBody.ScrollToTop();
                // PrimeiraMensagem and UltimaMensagem are nullable; a missing date leaves its box
                // empty. "G" prints the general date and long time in the user's culture.
                parent.tbPrimeiraAtividade.Text = grdWhats.PrimeiraMensagem?.ToString("G", CultureInfo.CurrentCulture) ?? string.Empty;
                parent.tbUltimaAtividade.Text = grdWhats.UltimaMensagem?.ToString("G", CultureInfo.CurrentCulture) ?? string.Empty;
                // Convert.ToString turns the count into text, whatever its numeric type.
                parent.tbQuantidadeMensagens.Text = Convert.ToString(grdWhats.QuantidadeMensagens);
                var lstMsgsWhats = grdWhats.ListaMensagens;

                var lstParticipants = grdWhats.ListaParticipantes;
                // Clears the panel first so that rows do not pile up across selections.
                this.stkParticipants.Children.Clear();
                // A positive participant count gives one row per entry of ListaParticipantes.
                // Otherwise a single row is built from the conversation's own Participantes text
                // and WhatsID.
                if (grdWhats.QuantidadeParticipantes > 0)
                {
                    foreach (var item in lstParticipants)
                    {
                        // Each participant row is a horizontal panel holding a 30-pixel photo on
                        // the left, then a vertical panel with the bold contact name above the
                        // WhatsAppID.
                        var mainStk = new StackPanel();
                        mainStk.Orientation = Orientation.Vertical;
                        mainStk.HorizontalAlignment = HorizontalAlignment.Left;
                        mainStk.VerticalAlignment = VerticalAlignment.Center;
                        mainStk.Margin = new Thickness(5, 5, 5, 5);

                        var txbName = new TextBlock();
                        txbName.FontSize = 12;
                        txbName.Background = Brushes.Transparent;
                        txbName.Foreground = Brushes.Black;
                        txbName.FontWeight = FontWeights.Bold;
                        txbName.Text = item.NomeContato;
                        mainStk.Children.Add(txbName);

                        var txbValor = new TextBlock();
                        txbValor.FontSize = 12;
                        txbValor.Background = Brushes.Transparent;
                        txbValor.Foreground = Brushes.Black;
                        txbValor.Text = item.WhatsAppID;
                        mainStk.Children.Add(txbValor);

                        var secondaryMainStk = new StackPanel();
                        secondaryMainStk.Orientation = Orientation.Horizontal;
                        mainStk.HorizontalAlignment = HorizontalAlignment.Left;

                        var TriMainStk = new StackPanel();
                        var profileImg = new Image();
                        profileImg.MaxHeight = 30;
                        profileImg.MaxWidth = 30;
                        BitmapImage thumb = new BitmapImage();
                        thumb.BeginInit();
                        // The contact's own photo path is used only when both FotoPerfilID and
                        // FotoPerfilPath are non-empty. In every other case the bundled
                        // placeholder is loaded from the application's resources through a pack
                        // URI. RelativeOrAbsolute accepts a full path as well as a relative one.
                        if (!string.IsNullOrEmpty(item.FotoPerfilID))
                        {
                            if (!string.IsNullOrEmpty(item.FotoPerfilPath))
                                thumb.UriSource = new Uri(item.FotoPerfilPath, UriKind.RelativeOrAbsolute);
                            else
                                thumb.UriSource = new Uri("pack://application:,,,/Imagens/ExploradorCelular/unknown_contact.png");
                        }
                        else
                        {
                            thumb.UriSource = new Uri("pack://application:,,,/Imagens/ExploradorCelular/unknown_contact.png");
                        }
                        // DecodePixelWidth decodes the picture at its display width, so a large
                        // photo is not held in memory at full size. OnLoad reads the whole image
                        // during EndInit, so the source is not needed afterwards.
                        thumb.DecodePixelWidth = 30;
                        thumb.CacheOption = BitmapCacheOption.OnLoad;
                        thumb.EndInit();
                        profileImg.Source = thumb;
                        TriMainStk.Children.Add(profileImg);

                        secondaryMainStk.Children.Add(TriMainStk);

                        secondaryMainStk.Children.Add(mainStk);

                        stkParticipants.Children.Add(secondaryMainStk);
                    }
                }
                else
                {
                    // The fallback row uses a smaller 20-pixel icon and always shows the
                    // placeholder, since no per-contact photo data is available on this path.
                    var TriMainStk = new StackPanel();

                    var mainStk = new StackPanel();
                    mainStk.Orientation = Orientation.Vertical;
                    mainStk.HorizontalAlignment = HorizontalAlignment.Left;
                    mainStk.Margin = new Thickness(5, 5, 5, 5);

                    var txbName = new TextBlock();
                    txbName.FontSize = 12;
                    txbName.Background = Brushes.Transparent;
                    txbName.Foreground = Brushes.Black;
                    // A Bold inline wrapping a Run gives the same bold name as the FontWeight
                    // setting in the participant branch.
                    txbName.Inlines.Add(new Bold(new Run(grdWhats.Participantes)));
                    mainStk.Children.Add(txbName);

                    var txbValue = new TextBlock();
                    txbValue.FontSize = 12;
                    txbValue.Background = Brushes.Transparent;
                    txbValue.Foreground = Brushes.Black;
                    txbValue.Text = grdWhats.WhatsID;
                    mainStk.Children.Add(txbValue);

                    var secondaryMainStk = new StackPanel();
                    secondaryMainStk.Orientation = Orientation.Horizontal;
                    mainStk.HorizontalAlignment = HorizontalAlignment.Left;

                    var profileImg = new Image();
                    profileImg.MaxHeight = 20;
                    profileImg.MaxWidth = 20;
                    BitmapImage thumb = new BitmapImage();
                    thumb.BeginInit();
                    thumb.UriSource = new Uri("pack://application:,,,/Imagens/ExploradorCelular/unknown_contact.png");
                    thumb.DecodePixelWidth = 20;
                    thumb.CacheOption = BitmapCacheOption.OnLoad;
                    thumb.EndInit();
                    profileImg.Source = thumb;
                    TriMainStk.Children.Add(profileImg);

                    secondaryMainStk.Children.Add(TriMainStk);

                    secondaryMainStk.Children.Add(mainStk);

                    this.stkParticipants.Children.Add(secondaryMainStk);
                }

                this.stkProfileImage.Children.Clear();
                var profileImageFull = string.Empty;
                if (!string.IsNullOrEmpty(grdWhats.Imagem))
                {
                    var imgProfile = this.ListaArquivos.FirstOrDefault(s => s.Name == grdWhats.Imagem);
                    profileImageFull = imgProfile?.FullName ?? string.Empty;
                }
                else
                {

                    var imgProfile = this.ListaArquivos.FirstOrDefault(s => s.Name == grdWhats.WhatsID + ".j");
                    profileImageFull = imgProfile?.FullName ?? string.Empty;
                }
                var img = new Image();
                var thumbailProfile = new BitmapImage();
                img.Source = thumbailProfile;
                this.stkProfileImage.Children.Add(img);
                // Header text: the conversation name and its WhatsID on two lines, split by "\n".
                this.txbGroupName.Text = grdWhats.Nome + "\n" + grdWhats.WhatsID;
                // Clears the previous conversation's bubbles before the loop adds new ones, so the
                // list always holds only the selected conversation.
                parent.stkpMessages.Children.Clear();
                // Each message becomes one bubble, in list order. IsFromMe is compared as the
                // string "1": that value gives a sent bubble, and any other value, including null
                // or "0", gives a received one.
                foreach (var msg in lstMsgsWhats)
                {
                    if (msg.IsFromMe == "1")
                    {
                        var ucMsgSent = new UCWhatsAppMsgEnviada();
                        // The sender label is the last segment of basePath. For example,
                        // "C:\cases\phone1" gives "phone1". A path ending in a separator gives an
                        // empty label, because Split leaves an empty last element.
                        ucMsgSent.txbContactName.Text = this.basePath.Split(Path.DirectorySeparatorChar).Last();
                        // The date uses plain ToString(), not the explicit "G" format used for the
                        // summary boxes.
                        ucMsgSent.txbMessageDate.Text = msg.DataMensagem.ToString();
                        // A key starting with "call" gives a fixed "Chamada" label and skips text
                        // and media. Substring(0, 4) needs a key of at least four characters. A
                        // shorter or null key throws, and the outer catch then ends the loop:
                        // earlier bubbles stay on screen and later messages are not shown.
                        if (msg.key.Substring(0, 4) == "call")
                        {
                            // A TextBox with a transparent background and border looks like a
                            // label, but its text can be selected and copied.
                            var txbMsgtext = new TextBox();
                            txbMsgtext.TextWrapping = TextWrapping.Wrap;
                            txbMsgtext.Background = Brushes.Transparent;
                            txbMsgtext.Foreground = Brushes.White;
                            txbMsgtext.BorderBrush = Brushes.Transparent;
                            txbMsgtext.HorizontalAlignment = HorizontalAlignment.Right;
                            txbMsgtext.Text = "Chamada";

                            var innerStackPanel = new StackPanel();
                            innerStackPanel.HorizontalAlignment = HorizontalAlignment.Right;
                            innerStackPanel.Background = Brushes.Transparent;
                            innerStackPanel.Children.Add(txbMsgtext);

                            ucMsgSent.stkMessageBody.Children.Add(innerStackPanel);
                        }
                        else
                        {
                            // A text line is added only for non-empty Texto. A message can carry
                            // both text and a media block, and the text is placed above the block.
                            if (!string.IsNullOrEmpty(msg.Texto))
                            {
                                var txbMsgTitle = new TextBox();
                                txbMsgTitle.TextWrapping = TextWrapping.Wrap;
                                txbMsgTitle.Background = Brushes.Transparent;
                                txbMsgTitle.Foreground = Brushes.White;
                                txbMsgTitle.BorderBrush = Brushes.Transparent;
                                txbMsgTitle.HorizontalAlignment = HorizontalAlignment.Right;
                                txbMsgTitle.Text = msg.Texto;

                                var innerStackPanel = new StackPanel();
                                innerStackPanel.HorizontalAlignment = HorizontalAlignment.Right;
                                innerStackPanel.Background = Brushes.Transparent;
                                innerStackPanel.Children.Add(txbMsgTitle);

                                ucMsgSent.stkMessageBody.Children.Add(innerStackPanel);
                            }

                            // The media block is built when thumbnail bytes or a Card value are
                            // present. It is a two-column grid: a fixed 120-pixel column for the
                            // image and the remaining width for the details.
                            if ((msg.byteThumb != null) || (!string.IsNullOrEmpty(msg.Card)))
                            {
                                var grdInnerContent = new Grid();
                                grdInnerContent.Background = Brushes.Transparent;
                                grdInnerContent.Margin = new Thickness(5);

                                var strColumn1 = new ColumnDefinition();
                                strColumn1.Width = new GridLength(120);

                                var strColumn2 = new ColumnDefinition();
                                strColumn2.Width = new GridLength(1, GridUnitType.Star);

                                grdInnerContent.ColumnDefinitions.Add(strColumn1);
                                grdInnerContent.ColumnDefinitions.Add(strColumn2);

                                if (msg.Thumb != null)
                                {
                                    var profileImg = new Image();
                                    profileImg.MaxHeight = 80;
                                    profileImg.MaxWidth = 80;
                                    // The thumbnail bytes are decoded from a memory stream. With
                                    // OnLoad, decoding finishes inside EndInit, so the stream is
                                    // not read again later.
                                    MemoryStream strm = new MemoryStream(msg.byteThumb);
                                    BitmapImage thumb = new BitmapImage();
                                    thumb.BeginInit();
                                    thumb.StreamSource = strm;
                                    thumb.CacheOption = BitmapCacheOption.OnLoad;
                                    thumb.DecodePixelWidth = 80;
                                    thumb.EndInit();
                                    profileImg.Source = thumb;
                                    // The media value is stored in Tag so that the click handler
                                    // can find and open the matching file.
                                    profileImg.Tag = msg.Midia;

                                    profileImg.MouseLeftButtonUp += new MouseButtonEventHandler(FileImage_MouseLeftButtonUp);

                                    Grid.SetColumn(profileImg, 0);
                                    grdInnerContent.Children.Add(profileImg);
                                }

                                // With no thumbnail bytes but a Card value, a placeholder icon is
                                // chosen from the card's type instead.
                                if ((msg.byteThumb == null) && (!string.IsNullOrEmpty(msg.Card)))
                                {
                                    var profileImg = new Image();
                                    profileImg.MaxHeight = 80;
                                    profileImg.MaxWidth = 80;
                                    BitmapImage thumb = new BitmapImage();
                                    thumb.BeginInit();
                                    // The card's part before the first "/" picks the placeholder
                                    // icon, e.g. "video/mp4" gives "video". A card with no "/"
                                    // is taken whole. Types other than "video" or "audio" get
                                    // no icon.
                                    var slashIndex = msg.Card.IndexOf("/");
                                    var typeFile = slashIndex >= 0 ? msg.Card.Substring(0, slashIndex) : msg.Card;
                                    if (typeFile == "video")
                                        thumb.UriSource = new Uri("pack://application:,,,/Imagens/ExploradorCelular/videoFile.png");
                                    else if (typeFile == "audio")
                                        thumb.UriSource = new Uri("pack://application:,,,/Imagens/ExploradorCelular/AudioFile.png");

                                    thumb.CacheOption = BitmapCacheOption.OnLoad;
                                    thumb.DecodePixelWidth = 80;
                                    // EndInit runs and the image gets a source only when an icon
                                    // was chosen. For any other card type the Image stays without
                                    // a source and shows nothing. It is still added with its Tag
                                    // and click handler, so clicking the empty cell can still open
                                    // the media file.
                                    if (thumb.UriSource != null)
                                    {
                                        thumb.EndInit();
                                        profileImg.Source = thumb;
                                    }
                                    profileImg.Tag = msg.Midia;

                                    profileImg.MouseLeftButtonUp += new MouseButtonEventHandler(FileImage_MouseLeftButtonUp);

                                    Grid.SetColumn(profileImg, 0);
                                    grdInnerContent.Children.Add(profileImg);
                                }

                                // The details column is a fixed 180 pixels wide. It lists Card,
                                // Midia and Url in that order, each only when non-empty.
                                var innerMainStk = new StackPanel();
                                innerMainStk.Orientation = Orientation.Vertical;
                                innerMainStk.HorizontalAlignment = HorizontalAlignment.Left;
                                innerMainStk.Background = Brushes.Transparent;
                                innerMainStk.Width = 180;

                                if (!string.IsNullOrEmpty(msg.Card))
                                {
                                    var mainStk = new TextBlock();
                                    mainStk.FontSize = 10;
                                    mainStk.Foreground = Brushes.White;
                                    mainStk.Background = Brushes.Transparent;
                                    mainStk.Text = msg.Card;
                                    innerMainStk.Children.Add(mainStk);
                                }

                                if (!string.IsNullOrEmpty(msg.Midia))
                                {
                                    // The media value is shown as selectable text; it is the same
                                    // value the thumbnail uses as its Tag.
                                    var txbMediaFile = new TextBox();
                                    txbMediaFile.TextWrapping = TextWrapping.Wrap;
                                    txbMediaFile.FontSize = 10;
                                    txbMediaFile.Foreground = Brushes.White;
                                    txbMediaFile.Background = Brushes.Transparent;
                                    txbMediaFile.BorderBrush = Brushes.Transparent;
                                    txbMediaFile.Text = msg.Midia;
                                    innerMainStk.Children.Add(txbMediaFile);
                                }

                                if (!string.IsNullOrEmpty(msg.Url))
                                {
                                    var txbUrl = new TextBox();
                                    txbUrl.TextWrapping = TextWrapping.Wrap;
                                    txbUrl.FontSize = 10;
                                    txbUrl.Foreground = Brushes.White;
                                    txbUrl.Background = Brushes.Transparent;
                                    txbUrl.BorderBrush = Brushes.Transparent;
                                    txbUrl.Text = msg.Url;
                                    innerMainStk.Children.Add(txbUrl);
                                }

                                Grid.SetColumn(innerMainStk, 1);
                                grdInnerContent.Children.Add(innerMainStk);

                                ucMsgSent.stkMessageBody.Children.Add(grdInnerContent);
                            }
                        }
                        // The bubble is added to the list only after its body is complete.
                        this.stkpMessages.Children.Add(ucMsgSent);
                    }
                    else
                    {
                        // Received messages use the same layout as sent ones. The name comes from
                        // the message's ContatoWhatsAppNome instead of the base folder.
                        var ucMsgRecv = new UCWhatsAppMsgRecebida();
                        ucMsgRecv.txbContactName.Text = msg.ContatoWhatsAppNome;
                        ucMsgRecv.txbMessageDate.Text = msg.DataMensagem.ToString();
                        // The same key rule applies: a "call" prefix shows only "Chamada", and a
                        // key shorter than four characters or null ends the loop through the outer
                        // catch.
                        if (msg.key.Substring(0, 4) == "call")
                        {
                            var txbMsgtext = new TextBox();
                            txbMsgtext.TextWrapping = TextWrapping.Wrap;
                            txbMsgtext.Background = Brushes.Transparent;
                            txbMsgtext.Foreground = Brushes.White;
                            txbMsgtext.BorderBrush = Brushes.Transparent;
                            txbMsgtext.HorizontalAlignment = HorizontalAlignment.Right;
                            txbMsgtext.Text = "Chamada";

                            var innerStackPanel = new StackPanel();
                            innerStackPanel.HorizontalAlignment = HorizontalAlignment.Right;
                            innerStackPanel.Background = Brushes.Transparent;
                            innerStackPanel.Children.Add(txbMsgtext);

                            ucMsgRecv.stkMessageBody.Children.Add(innerStackPanel);
                        }
                        else
                        {
                            // A text line is added only for non-empty Texto and sits above any
                            // media block.
                            if (!string.IsNullOrEmpty(msg.Texto))
                            {
                                var txbMsgTitle = new TextBox();
                                txbMsgTitle.TextWrapping = TextWrapping.Wrap;
                                txbMsgTitle.Background = Brushes.Transparent;
                                txbMsgTitle.Foreground = Brushes.White;
                                txbMsgTitle.BorderBrush = Brushes.Transparent;
                                txbMsgTitle.HorizontalAlignment = HorizontalAlignment.Right;
                                txbMsgTitle.Text = msg.Texto;

                                var innerStackPanel = new StackPanel();
                                innerStackPanel.HorizontalAlignment = HorizontalAlignment.Right;
                                innerStackPanel.Background = Brushes.Transparent;
                                innerStackPanel.Children.Add(txbMsgTitle);

                                ucMsgRecv.stkMessageBody.Children.Add(innerStackPanel);
                            }

                            // The media block appears when thumbnail bytes or a Card value exist.
                            // It uses the same 120-pixel image column and star-sized details
                            // column.
                            if ((msg.byteThumb != null) || (!string.IsNullOrEmpty(msg.Card)))
                            {
                                var grdInnerContent = new Grid();
                                grdInnerContent.Background = Brushes.Transparent;
                                grdInnerContent.Margin = new Thickness(5);

                                var strColumn1 = new ColumnDefinition();
                                strColumn1.Width = new GridLength(120);

                                var strColumn2 = new ColumnDefinition();
                                strColumn2.Width = new GridLength(1, GridUnitType.Star);

                                grdInnerContent.ColumnDefinitions.Add(strColumn1);
                                grdInnerContent.ColumnDefinitions.Add(strColumn2);

                                // The thumbnail bytes are decoded at 80 pixels wide and tagged
                                // with Midia for the click handler.
                                if (msg.byteThumb != null)
                                {
                                    var profileImg = new Image();
                                    profileImg.MaxHeight = 80;
                                    profileImg.MaxWidth = 80;
                                    MemoryStream strm = new MemoryStream(msg.byteThumb);
                                    BitmapImage thumb = new BitmapImage();
                                    thumb.BeginInit();
                                    thumb.StreamSource = strm;
                                    thumb.CacheOption = BitmapCacheOption.OnLoad;
                                    thumb.DecodePixelWidth = 80;
                                    thumb.EndInit();
                                    profileImg.Source = thumb;
                                    profileImg.Tag = msg.Midia;

                                    profileImg.MouseLeftButtonUp += new MouseButtonEventHandler(FileImage_MouseLeftButtonUp);

                                    Grid.SetColumn(profileImg, 0);
                                    grdInnerContent.Children.Add(profileImg);
                                }

                                // With no bytes but a Card value, the image comes from the video
                                // or audio placeholder.
                                if ((msg.byteThumb == null) && (!string.IsNullOrEmpty(msg.Card)))
                                {
                                    var profileImg = new Image();
                                    profileImg.MaxHeight = 80;
                                    profileImg.MaxWidth = 80;
                                    BitmapImage thumb = new BitmapImage();
                                    thumb.BeginInit();
                                    // Same rule as for sent messages: the text before the first
                                    // "/" selects the video or audio icon, and a card without "/"
                                    // is taken whole.
                                    var slashIndex = msg.Card.IndexOf("/");
                                    var typeFile = slashIndex >= 0 ? msg.Card.Substring(0, slashIndex) : msg.Card;
                                    if (typeFile == "video")
                                        thumb.UriSource = new Uri("pack://application:,,,/Imagens/ExploradorCelular/videoFile.png");
                                    else if (typeFile == "audio")
                                        thumb.UriSource = new Uri("pack://application:,,,/Imagens/ExploradorCelular/AudioFile.png");

                                    thumb.CacheOption = BitmapCacheOption.OnLoad;
                                    thumb.DecodePixelWidth = 80;
                                    // Without a matching icon, EndInit is skipped and the Image
                                    // has no source, but it is still added and still clickable
                                    // through its Tag.
                                    if (thumb.UriSource != null)
                                    {
                                        thumb.EndInit();
                                        profileImg.Source = thumb;
                                    }
                                    profileImg.Tag = msg.Midia;

                                    profileImg.MouseLeftButtonUp += new MouseButtonEventHandler(FileImage_MouseLeftButtonUp);

                                    Grid.SetColumn(profileImg, 0);
                                    grdInnerContent.Children.Add(profileImg);
                                }

                                // Details are listed in a fixed 180-pixel column: Card, Midia and
                                // Url, each only when non-empty.
                                var innerMainStk = new StackPanel();
                                innerMainStk.Orientation = Orientation.Vertical;
                                innerMainStk.HorizontalAlignment = HorizontalAlignment.Left;
                                innerMainStk.Background = Brushes.Transparent;
                                innerMainStk.Width = 180;

                                if (!string.IsNullOrEmpty(msg.Card))
                                {
                                    var mainStk = new TextBlock();
                                    mainStk.FontSize = 10;
                                    mainStk.Foreground = Brushes.White;
                                    mainStk.Background = Brushes.Transparent;
                                    mainStk.Text = msg.Card;
                                    innerMainStk.Children.Add(mainStk);
                                }

                                if (!string.IsNullOrEmpty(msg.Midia))
                                {
                                    var txbMediaFile = new TextBox();
                                    txbMediaFile.TextWrapping = TextWrapping.Wrap;
                                    txbMediaFile.FontSize = 10;
                                    txbMediaFile.Foreground = Brushes.White;
                                    txbMediaFile.Background = Brushes.Transparent;
                                    txbMediaFile.BorderBrush = Brushes.Transparent;
                                    txbMediaFile.Text = msg.Midia;
                                    innerMainStk.Children.Add(txbMediaFile);
                                }

                                if (!string.IsNullOrEmpty(msg.Url))
                                {
                                    var txbUrl = new TextBox();
                                    txbUrl.TextWrapping = TextWrapping.Wrap;
                                    txbUrl.FontSize = 10;
                                    txbUrl.Foreground = Brushes.White;
                                    txbUrl.Background = Brushes.Transparent;
                                    txbUrl.BorderBrush = Brushes.Transparent;
                                    txbUrl.Text = msg.Url;
                                    innerMainStk.Children.Add(txbUrl);
                                }

                                Grid.SetColumn(innerMainStk, 1);
                                grdInnerContent.Children.Add(innerMainStk);

                                ucMsgRecv.stkMessageBody.Children.Add(grdInnerContent);
                            }
                        }
                        // The finished received bubble is appended after its body is built.
                        this.stkpMessages.Children.Add(ucMsgRecv);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
