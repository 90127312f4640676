/*
 * Shows the details of the SMS conversation picked in the data grid. It fills a rich text box with
 * labelled lines and binds the message list to that conversation's messages. Each selection change
 * clears and rebuilds the box, adding a line only for the fields that are present. Labels come
 * from Lang.Label, so their text follows the loaded language, and dates use the current culture's
 * "G" format. The work runs under a WaitCursor, which is disposed when the using block ends.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Globalization;

namespace _solrezo.Caseboard.UI.Analise
{    
    public partial class UCSMSConversas : UserControl
    {
        #region Propriedades

        public string basePath { get; set; }
        public string nomeInvestigado{ get; set; }
        #endregion

        #region Construtor

        public UCSMSConversas()
        {
            InitializeComponent();            
        }
        #endregion

        #region Diversos
        /// <summary>
        /// If no row is selected, smsConversas is null and the first member read throws. The empty
        /// catch then ends the handler, leaving the details box cleared but the old messages still
        /// bound.
        /// </summary>
        private void dgVisualizarDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                using (new WaitCursor(TipoCursor.PesquisaExploradorCelular))
                {
                    if (ltbMensagens.Items.Count>0)
                    {
                        // Scrolls the current list back to its first item before the new
                        // conversation's messages are bound.
                        ltbMensagens.ScrollIntoView(ltbMensagens.Items[0]);
                    }
                    var smsConversas = dgDados.SelectedItem as SMSConversas;

                    // Selecting all and setting the selection to empty clears the old details, so
                    // blocks from the last conversation don't pile up under the new ones.
                    this.rtbDados.SelectAll();
                    this.rtbDados.Selection.Text = "";

                    Paragraph paragIDs = new Paragraph();
                    // Every paragraph gets the same small LineHeight so the labelled lines sit
                    // close together.
                    paragIDs.LineHeight = 7;
                    paragIDs.Inlines.Add(new Bold(new Run(Lang.Label("ID") + ": ")));
                    paragIDs.Inlines.Add(new Run(smsConversas.Id.ToString()));
                    rtbDados.Document.Blocks.Add(paragIDs);

                    // A null nullable date turns into an empty string through ToString, so this
                    // test skips the line when there is no first-message date.
                    if (!string.IsNullOrEmpty(smsConversas.DataPrimeiraMensagem.ToString()))
                    {
                        Paragraph paragDataMsg = new Paragraph();
                        paragDataMsg.LineHeight = 7;
                        paragDataMsg.Inlines.Add(new Bold(new Run(Lang.Label("Primeira_Atividade_Abv") + ": ")));
                        paragDataMsg.Inlines.Add(new Run(smsConversas.DataPrimeiraMensagem?.ToString("G", CultureInfo.CurrentCulture)));
                        rtbDados.Document.Blocks.Add(paragDataMsg);
                    }

                    if (!string.IsNullOrEmpty(smsConversas.NomeContato))
                    {
                        Paragraph paragNome = new Paragraph();
                        paragNome.LineHeight = 7;
                        paragNome.Inlines.Add(new Bold(new Run(Lang.Label("Nome") + ": ")));
                        paragNome.Inlines.Add(new Run(smsConversas.NomeContato));
                        rtbDados.Document.Blocks.Add(paragNome);
                    }
                    if (!string.IsNullOrEmpty(smsConversas.TelefoneContato))
                    {
                        Paragraph paragTelefone = new Paragraph();
                        paragTelefone.LineHeight = 7;
                        paragTelefone.Inlines.Add(new Bold(new Run(Lang.Label("Telefone") + ": ")));
                        paragTelefone.Inlines.Add(new Run(smsConversas.TelefoneContato));
                        rtbDados.Document.Blocks.Add(paragTelefone);
                    }

                    if (!string.IsNullOrEmpty(smsConversas.QuantidadeMensagens.ToString()))
                    {
                        Paragraph paragQuantidade = new Paragraph();
                        paragQuantidade.LineHeight = 7;
                        paragQuantidade.Inlines.Add(new Bold(new Run(Lang.Label("Quantidade_de_mensagens_ABV") + ": ")));
                        paragQuantidade.Inlines.Add(new Run(smsConversas.QuantidadeMensagens.ToString()));
                        rtbDados.Document.Blocks.Add(paragQuantidade);
                    }

                    // This adds the first-activity line whenever the date is set, using the same
                    // label as the block above.
                    if (smsConversas.DataPrimeiraMensagem != null)
                    {
                        Paragraph paragDataPrimeiraChamada = new Paragraph();
                        paragDataPrimeiraChamada.LineHeight = 7;
                        paragDataPrimeiraChamada.Inlines.Add(new Bold(new Run(Lang.Label("Primeira_Atividade_Abv") + ": ")));
                        paragDataPrimeiraChamada.Inlines.Add(new Run((smsConversas.DataPrimeiraMensagem)?.ToString("G", CultureInfo.CurrentCulture)));
                        rtbDados.Document.Blocks.Add(paragDataPrimeiraChamada);
                    }
                    if (smsConversas.DataUltimaMensagem != null)
                    {
                        Paragraph paragDataUltimaChamada = new Paragraph();
                        paragDataUltimaChamada.LineHeight = 7;
                        paragDataUltimaChamada.Inlines.Add(new Bold(new Run(Lang.Label("Ultima_Atividade_abv") + ": ")));
                        paragDataUltimaChamada.Inlines.Add(new Run((smsConversas.DataUltimaMensagem)?.ToString("G", CultureInfo.CurrentCulture)));
                        rtbDados.Document.Blocks.Add(paragDataUltimaChamada);
                    }
                    // Clearing ItemsSource first makes the list rebind even if the next collection
                    // is the same instance.
                    this.ltbMensagens.ItemsSource=null;
                    this.ltbMensagens.ItemsSource = smsConversas.Mensagens;
                }
            }
            catch
            {

            }
        }
        #endregion
    }
}
