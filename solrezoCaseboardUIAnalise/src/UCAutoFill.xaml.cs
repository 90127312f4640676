/*
 * Shows the selected AutoFill entry in rtbDados through RichTextBoxHelper, one labelled paragraph
 * per field with a line height of 7. The box is cleared before the null check, so a deselection
 * leaves it empty. ID is always written, and the other fields only when they hold text or a date.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCAutoFill.xaml
    /// </summary>
    public partial class UCAutoFill : UserControl
    {
        public UCAutoFill()
        {
            InitializeComponent();
        }

        //=============================================================================================
        private void dgAutoFill_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AutoFill af = dgAutoFill.SelectedItem as AutoFill;
            // Clearing comes first so that an empty or foreign selection does not leave the
            // previous entry on screen.
            RichTextBoxHelper.LimparTexto(this.rtbDados);
            if (af == null)
                return;
            RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("ID"), af.Id.ToString(), 7);
            if (!string.IsNullOrEmpty(af.Chave))
            {
                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Chave"), af.Chave, 7);
            }
            if (!string.IsNullOrEmpty(af.Valor))
            {
                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Valor"), af.Valor, 7);
            }
            if (af.Data != null)
            {
                // The date uses the "G" pattern of the current culture, the short date followed by
                // the long time, so its text follows the user's regional settings.
                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Data"), af.Data.HasValue ? af.Data.GetValueOrDefault().ToString("G", CultureInfo.CurrentCulture) : null, 7);
            }
            if (!string.IsNullOrEmpty(af.Origem))
            {
                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Origem"), af.Origem, 7);
            }
            if (!string.IsNullOrEmpty(af.ArquivoOrigem))
            {
                RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Arquivo_Origem"), af.ArquivoOrigem, 7);
            }
            
        }
    } 
}
