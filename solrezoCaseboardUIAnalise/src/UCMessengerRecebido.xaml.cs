/*
 * Displays one received messenger message. The constructor keeps the message, and the Loaded
 * handler writes the contact name, the message text and its date and time. The rich text box is
 * cleared before the text is added as a single white paragraph with line height 7. The attachment
 * image is hidden only when the message has text. Exceptions are rethrown as they are.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCMessengerRecebido.xaml
    /// </summary>
    public partial class UCMessengerRecebido : UserControl
    {
        public UCMessengerRecebido(Entities.MessengerMensagens messengerMensagem)
        {
            this.InitializeComponent();
            // Messenger is read in full when Loaded fires, so it has to be non-null from
            // construction on.
            this.Messenger = messengerMensagem;
        }

        public Entities.MessengerMensagens Messenger { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                rtbDados.SelectAll();
                rtbDados.Selection.Text = "";
                if (!string.IsNullOrEmpty(this.Messenger.Nome))
                {
                    this.tbContato.Text = this.Messenger.Nome;
                }

                if (!string.IsNullOrEmpty(this.Messenger.Texto))
                {
                    var paragraph = new Paragraph();
                    paragraph.Foreground = Brushes.White;
                    paragraph.LineHeight = 7;
                    paragraph.Inlines.Add(this.Messenger.Texto);
                    this.rtbDados.Document.Blocks.Add(paragraph);
                  
                    this.imgAnexo.Visibility = Visibility.Hidden;
                }

                if (this.Messenger.DataMensagem != null)
                {
                    // The "G" pattern of the current culture gives the short date followed by the
                    // long time.
                    this.tbDataHora.Text = this.Messenger.DataMensagem.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture); ;
                }

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
