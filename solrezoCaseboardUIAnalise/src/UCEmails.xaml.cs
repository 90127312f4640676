/*
 * Shows the email picked in the grid: its header fields go into the rich text box as labelled
 * paragraphs and its body into a separate text box. Each selection change rebuilds both from
 * scratch.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCEmails : UserControl
    {
		public UCEmails()
		{
			InitializeComponent();
		}

		private void dgVisualizarDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			Emails selItem = this.dgDados.SelectedItem as Emails;
			// Cleared before the null check so that deselecting a row leaves an empty panel rather
			// than the previous email's header.
			RichTextBoxHelper.LimparTexto(this.rtbDados);
			if (selItem == null)
			{
				this.tbCorpo.Text = string.Empty;
				return;
			}
			// ID is always written; every later field is added only when it has a value, so absent
			// fields leave no blank labelled line.
			RichTextBoxHelper.InserirParagrafo(this.rtbDados, Languages.Lang.Label("ID"), selItem.Id.ToString(), 7);
			if (!string.IsNullOrEmpty(selItem.Tipo))
			{
				RichTextBoxHelper.InserirParagrafo(this.rtbDados, Languages.Lang.Label("Tipo"), selItem.Tipo, 7);
			}
			if (!string.IsNullOrEmpty(selItem.De))
			{
				RichTextBoxHelper.InserirParagrafo(this.rtbDados, Languages.Lang.Label("De"), selItem.De, 7);
			}
			if (!string.IsNullOrEmpty(selItem.Para))
			{
				RichTextBoxHelper.InserirParagrafo(this.rtbDados, Languages.Lang.Label("Para"), selItem.Para, 7);
			}
			if (selItem.DataEnvio.HasValue)
			{
				// Dates use the "G" pattern of the current culture, short date plus long time, so
				// the text follows the user's regional settings.
				RichTextBoxHelper.InserirParagrafo(this.rtbDados, Languages.Lang.Label("Data_Envio"), (selItem.DataEnvio.HasValue ? selItem.DataEnvio.GetValueOrDefault().ToString("G", CultureInfo.CurrentCulture) : null), 7);
			}
			if (selItem.DataRecebimento.HasValue)
			{
				RichTextBoxHelper.InserirParagrafo(this.rtbDados, Languages.Lang.Label("Data_Recebimento"), (selItem.DataRecebimento.HasValue ? selItem.DataRecebimento.GetValueOrDefault().ToString("G", CultureInfo.CurrentCulture) : null), 7);
			}
			if (!string.IsNullOrEmpty(selItem.Titulo))
			{
				RichTextBoxHelper.InserirParagrafo(this.rtbDados, Languages.Lang.Label("Titulo"), selItem.Titulo, 7);
			}
			this.tbCorpo.Text = selItem.Corpo;
		}
	}
}
