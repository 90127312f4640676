/*
 * Lists the fields of the selected Bluetooth device in rtbDados as paragraphs, each with a bold
 * "label: " prefix. Each selection change clears the box first and stops there when nothing, or
 * something other than a DispositivosBluetooth, is selected. The ID paragraph is always added;
 * Guid, Nome and Endereco each get a paragraph only when not null or empty, in that fixed order.
 */
using System;
using System.Windows.Controls;
using _solrezo.Languages;
using System.Windows.Documents;
using _solrezo.Caseboard.Entities;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCBluetooth.xaml
    /// </summary>
    public partial class UCBluetooth : UserControl
    {
        public UCBluetooth()
        {
            InitializeComponent();
        }

        //=============================================================================================
        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DispositivosBluetooth item = dgDados.SelectedItem as Entities.DispositivosBluetooth;
            // Selecting all and setting the selection text to empty removes the previous device's
            // paragraphs before the new ones are appended.
            rtbDados.SelectAll();
            rtbDados.Selection.Text = "";
            if (item == null)
                return;
            var paragraph = new Paragraph();
            paragraph.LineHeight = 1;
            // The colon and space are joined to the localized label inside the Bold run, so they
            // are bold too, and the value run follows with no further separator.
            paragraph.Inlines.Add(new Bold(new Run(Lang.Label("ID") + ": ")));
            paragraph.Inlines.Add(new Run(item.Id.ToString()));
            this.rtbDados.Document.Blocks.Add(paragraph);

            if (!string.IsNullOrEmpty(item.Guid))
            {
                var paragraph2 = new Paragraph();
                paragraph2.LineHeight = 1;
                paragraph2.Inlines.Add(new Bold(new Run(Lang.Label("Guid") + ": ")));
                paragraph2.Inlines.Add(new Run(item.Guid));
                this.rtbDados.Document.Blocks.Add(paragraph2); 
            }
            if (!string.IsNullOrEmpty(item.Nome))
            {
                var paragraph3 = new Paragraph();
                paragraph3.LineHeight = 1;
                paragraph3.Inlines.Add(new Bold(new Run(Lang.Label("Nome") + ": ")));
                paragraph3.Inlines.Add(new Run(item.Nome));
                this.rtbDados.Document.Blocks.Add(paragraph3); 
            }
            if (!string.IsNullOrEmpty(item.Endereco))
            {
                var paragraph3 = new Paragraph();
                paragraph3.LineHeight = 1;
                paragraph3.Inlines.Add(new Bold(new Run(Lang.Label("Endereco") + ": ")));
                paragraph3.Inlines.Add(new Run(item.Endereco));
                this.rtbDados.Document.Blocks.Add(paragraph3); 
            }
        }

    } 
}
