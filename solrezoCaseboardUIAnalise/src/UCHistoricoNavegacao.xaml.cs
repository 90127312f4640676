/*
 * Shows the fields of a selected web history entry, with its data in one rich text pane and its
 * URL in another. Each selection change clears both panes before anything is written.
 */
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCHistoricoNavegacao : UserControl
    {
        public UCHistoricoNavegacao()
        {
            this.InitializeComponent();
        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var historico = this.dgDados.SelectedItem as HistoricoWeb;

            RichTextBoxHelper.LimparTexto(this.rtbDados);
            RichTextBoxHelper.LimparTexto(this.rtbCorpo);

            // A null or non-HistoricoWeb selection stops here, after clearing. Each optional field
            // below is written only when present, so the number of rows varies from entry to
            // entry.
            if (historico == null)
                return;

            RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("ID"), historico.Id.ToString(), 7);

            if (!string.IsNullOrEmpty(historico.Titulo))
            {
                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Titulo"), historico.Titulo, 7); 
            }

            if (historico.Data != null)
            {
                // The "G" pattern uses the current culture, giving the short date followed by the
                // long time.
                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Titulo"), historico.Data?.ToString("G", System.Globalization.CultureInfo.CurrentCulture), 7);
            }

            if (!string.IsNullOrEmpty(historico.Origem))
            {
                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Origem"), historico.Origem, 7);
            }

            if (!string.IsNullOrEmpty(historico.ArquivoOrigem))
            {
                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Arquivo_Origem"), historico.ArquivoOrigem, 7);
            }

            // The URL goes to the body pane, not to the data pane.
            if (historico.Url != null)
            {
                RichTextBoxHelper.InserirParagrafo(this.rtbCorpo, Lang.Label("URL"), historico.Url, 7);
            }
        }
    }
}
