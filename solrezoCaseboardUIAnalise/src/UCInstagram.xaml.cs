/*
 * Shows one Instagram conversation record picked in a grid: its identifying fields go into a rich
 * text box as bold-label paragraphs, and each of its messages becomes a sent or received chat
 * control stacked vertically. All work happens on selection change, which clears the old output
 * before building the new. The file list given to the constructor is handed to every message
 * control.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interop;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCInstagram : UserControl
    {

        /// <summary>
        /// Kept from the constructor and passed to each message control built on selection;
        /// replacing it affects only controls built afterwards.
        /// </summary>
        public ObservableCollection<FileInfo> ListaArquivos { get; set; }

        public UCInstagram(ObservableCollection<FileInfo> listaArquivos)
        {
            this.InitializeComponent();
            this.ListaArquivos = listaArquivos;
        }
        private void dgVisualizarDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting all and replacing with empty text empties the document first, so the
            // previous record's fields never stay when selection moves or is cleared.
            rtbDados.SelectAll();
            rtbDados.Selection.Text = "";
            InstagramConversas registro = dgDados.SelectedItem as InstagramConversas;
            // The as-cast gives null when no row is selected or the item is not an
            // InstagramConversas; the contact name and messages are then cleared too.
            if (registro == null)
            {
                tbNomeContato.Text = "";
                stkMensagens.Children.Clear();
                return;
            }
            tbNomeContato.Text = registro.NomeContato;
            // An Id of zero or less counts as absent and writes no ID paragraph.
            if (registro.Id > 0)
            {
                Paragraph para = new Paragraph();
                para.LineHeight = 5;
                para.Inlines.Add(new Bold(new Run(Lang.Label("ID") + ": ")));

                para.Inlines.Add(new Run(registro.Id.ToString()));
                rtbDados.Document.Blocks.Add(para);
            }

            if (!string.IsNullOrEmpty(registro.IdContato))
            {
                Paragraph para = new Paragraph();
                para.LineHeight = 5;
                para.Inlines.Add(new Bold(new Run(Lang.Label("ID_Instagram") + ": ")));

                para.Inlines.Add(new Run(registro.IdContato));
                rtbDados.Document.Blocks.Add(para);
            }

            if (!string.IsNullOrEmpty(registro.FoneContato))
            {
                Paragraph para = new Paragraph();
                para.LineHeight = 5;
                para.Inlines.Add(new Bold(new Run(Lang.Label("Telefone") + ": ")));

                para.Inlines.Add(new Run(registro.FoneContato));
                rtbDados.Document.Blocks.Add(para);
            }

            // Cleared before adding so messages from the previous conversation do not accumulate.
            stkMensagens.Children.Clear();

            foreach (var itMens in registro.Mensagens)
            {
                // Enviada picks the sent layout, anything else the received one; each gets 5 units
                // of space above and below.
                if (itMens.Enviada)
                {
                    stkMensagens.Children.Add (new UCChat_MensagemEnviada( itMens, this.ListaArquivos) { Margin= new Thickness(0, 5,0,5) });
                }
                else
                {
                    stkMensagens.Children.Add(new UCChat_MensagemRecebida(itMens, this.ListaArquivos) { Margin = new Thickness(0, 5, 0, 5) });
                } 
            }
        }
    }
}
