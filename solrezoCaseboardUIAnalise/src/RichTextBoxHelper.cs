/*
 * Builds and clears the content of WPF RichTextBox documents. Each InserirParagrafo overload wraps
 * a labelled pair, a UIElement or plain text in a new Paragraph with a fixed LineHeight and
 * appends it to the control's document. The static variant returns a new FlowDocument instead of
 * changing a control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class RichTextBoxHelper
    {
        public static void LimparTexto(this RichTextBox control)
        {
            // Selecting the whole document and setting the selection text to an empty string
            // clears the text through the editing API while keeping the same Document.
            control.SelectAll();
            control.Selection.Text = "";
        }

        public static void InserirParagrafo(this RichTextBox control, string atributo, string valor, int altura = 7)
        {
            var paragrafo = new Paragraph();
            paragrafo.LineHeight = altura;
            // The label is bold and followed by a colon and a space: atributo "Id" and valor "42"
            // render as a bold "Id: " followed by "42".
            paragrafo.Inlines.Add(new Bold(new Run(atributo + ": ")));
            paragrafo.Inlines.Add(new Run(valor));
            control.Document.Blocks.Add(paragrafo);
        }

        public static void InserirParagrafo(this RichTextBox control, UIElement objeto, int altura = 7)
        {
            var paragrafo = new Paragraph();
            paragrafo.LineHeight = altura;
            // Adding a UIElement to Inlines wraps it in an InlineUIContainer so it flows inside
            // the paragraph.
            paragrafo.Inlines.Add(objeto);
            control.Document.Blocks.Add(paragrafo);
        }

        public static void InserirParagrafo(this RichTextBox control, string valor, int altura = 7)
        {
            var paragrafo = new Paragraph();
            paragrafo.LineHeight = altura;
            paragrafo.Inlines.Add(valor);
            control.Document.Blocks.Add(paragrafo);
        }

        /// <summary>
        /// This overload is not an extension method: it returns a FlowDocument holding only this
        /// paragraph, ready to be assigned to a control's Document.
        /// </summary>
        public static FlowDocument InserirParagrafo(string valor, int altura = 7)
        {
            FlowDocument iflow = new FlowDocument();
            var paragrafo = new Paragraph();
            paragrafo.LineHeight = altura;
            paragrafo.Inlines.Add(valor);
            iflow.Blocks.Add(paragrafo);
            return iflow;
        }
    }
}
