/*
 * Shows a single SMS message picked in the data grid, split across three rich text boxes for
 * details, sender or recipient, and body. Each selection change clears all three boxes first. If
 * nothing is selected it stops there, so the panes stay empty. Otherwise it adds the ID, the date
 * in the current culture's "G" format, a labelled contact line and the message text. Each of the
 * last three is added only when its value is not null.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Globalization;

namespace _solrezo.Caseboard.UI.Analise
{   
    public partial class UCSMSGrid : UserControl
    {
        #region Construtor

        public UCSMSGrid()
        {
            InitializeComponent();            
        }
        #endregion

        #region Diversos

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
                var smsMensagem = dgDados.SelectedItem as SMSMensagens;

                // All three boxes are cleared before the null check, so deselecting a row empties
                // them.
                this.rtbDados.SelectAll();
                this.rtbDePara.SelectAll();                
                this.rtbCorpo.SelectAll();
                this.rtbDados.Selection.Text = "";                
                this.rtbDePara.Selection.Text = "";
                this.rtbCorpo.Selection.Text = "";

                if (smsMensagem == null)
                {
                    return;
                }

                Paragraph paragIDs = new Paragraph();
                paragIDs.LineHeight = 7;
                paragIDs.Inlines.Add(new Bold(new Run(Lang.Label("ID")+": ")));
                paragIDs.Inlines.Add(new Run(smsMensagem.Id.ToString()));
                rtbDados.Document.Blocks.Add(paragIDs);

                if (smsMensagem.DataMensagem != null)
                {
                    Paragraph paragDataMsg = new Paragraph();
                    paragDataMsg.LineHeight = 7;
                    paragDataMsg.Inlines.Add(new Bold(new Run(Lang.Label("Data")+": ")));
                    paragDataMsg.Inlines.Add(new Run((smsMensagem.DataMensagem)?.ToString("G", CultureInfo.CurrentCulture)));
                    rtbDados.Document.Blocks.Add(paragDataMsg);
                }

                if (smsMensagem.TelefoneContato != null)
                {
                    Paragraph paragDePara = new Paragraph();
                    paragDePara.LineHeight = 7;
                    // The direction is found by comparing with the localized "Enviada" label. The
                    // entity's EnviadaRecebida must therefore hold text in the same language, or
                    // every message will show the "De" label.
                    if (smsMensagem.EnviadaRecebida == Lang.Label("Enviada"))
                    {
                        paragDePara.Inlines.Add(new Bold(new Run(Lang.Label("Para")+": ")));
                    }
                    else
                    {
                        paragDePara.Inlines.Add(new Bold(new Run(Lang.Label("De")+": ")));
                    }
                    // A null contact name joins as empty text, so a phone of 5550100 with no name
                    // shows "5550100 ()".
                    paragDePara.Inlines.Add(new Run(smsMensagem.TelefoneContato+" ("+smsMensagem.NomeContato+")"));
                    rtbDePara.Document.Blocks.Add(paragDePara);
                }
                if (smsMensagem.TextoMensagem != null)
                {
                    Paragraph paragMensagem = new Paragraph();
                    paragMensagem.LineHeight = 7;
                    paragMensagem.Inlines.Add(new Run(smsMensagem.TextoMensagem));
                    rtbCorpo.Document.Blocks.Add(paragMensagem);
                }
        }
        #endregion
    }
}
