/*
 * Shows the note picked in the grid across two rich text boxes: metadata in rtbDados, the note
 * body in tbCorpo. Each value is a paragraph with a bold localized label and line height 7. Both
 * boxes are emptied on every selection change before new content is added, and a null selection
 * leaves both empty.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCNotas.xaml
    /// </summary>
    public partial class UCNotas : UserControl
    {
        public UCNotas()
        {
            this.InitializeComponent();

        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IphoneNotas registroSel = dgDados.SelectedItem as IphoneNotas;

            // Selecting all and replacing with empty text clears the metadata box.
            rtbDados.SelectAll();
            rtbDados.Selection.Text = "";
            // With no note selected the body box is cleared here too, since the body clearing
            // further down is skipped by the return.
            if (registroSel == null)
            {
                tbCorpo.SelectAll();
                tbCorpo.Selection.Text = "";
                return;
            }

            //=============
            // Id
            //=============
            Paragraph para = new Paragraph();
            // The ID paragraph is written for every note, even ID 0; the same para variable is
            // reassigned for each later paragraph, each being a new object.
            para.LineHeight = 7;
            para.Inlines.Add(new Bold(new Run(Lang.Label("ID") + ": ")));
            para.Inlines.Add(new Run(registroSel.Id.ToString()));
            rtbDados.Document.Blocks.Add(para);

            //=============
            // Titulo
            //=============
            if (!string.IsNullOrEmpty(registroSel.Titulo))
            {
                // Titulo and Sumario paragraphs appear only when the text is neither null nor
                // empty.
                para = new Paragraph();
                para.LineHeight = 7;
                para.Inlines.Add(new Bold(new Run(Lang.Label("Titulo") + ": ")));
                para.Inlines.Add(new Run(registroSel.Titulo));
                rtbDados.Document.Blocks.Add(para);
            }

            //=============
            // Sumario
            //=============
            if (!string.IsNullOrEmpty(registroSel.Sumario))
            {
                para = new Paragraph();
                para.LineHeight = 7;
                para.Inlines.Add(new Bold(new Run(Lang.Label("Sumario") + ": ")));
                para.Inlines.Add(new Run(registroSel.Sumario));
                rtbDados.Document.Blocks.Add(para);
            }

            //=============
            // Data de criacao
            //=============
            if (registroSel.DataCriacao.Ticks > 0)
            {
                // Ticks above zero excludes the default DateTime value, so an unset creation date
                // writes nothing; the value uses the current culture's default ToString format.
                para = new Paragraph();
                para.LineHeight = 7;
                para.Inlines.Add(new Bold(new Run(Lang.Label("Data_Criacao") + ": ")));
                para.Inlines.Add(new Run(registroSel.DataCriacao.ToString()));
                rtbDados.Document.Blocks.Add(para);
            }

            //=============
            // Data de modificacao
            //=============
            if (registroSel.DataModificacao.Ticks > 0)
            {
                // The modification date follows the same rule: a default DateTime is left out.
                para = new Paragraph();
                para.LineHeight = 7;
                para.Inlines.Add(new Bold(new Run(Lang.Label("Data_Modificacao") + ": ")));
                para.Inlines.Add(new Run(registroSel.DataModificacao.ToString()));
                rtbDados.Document.Blocks.Add(para);
            }


            //==============================================
            // Corpo
            //==============================================
            tbCorpo.SelectAll();
            // The body box is cleared here on the non-null path; without it the previous note's
            // body would remain when the new note has none.
            tbCorpo.Selection.Text = "";
            if (!string.IsNullOrEmpty(registroSel.Corpo))
            {
                para = new Paragraph();
                para.LineHeight = 7;
                para.Inlines.Add(new Bold(new Run(Lang.Label("Conteudo") + ": ")));
                para.Inlines.Add(new Run(registroSel.Corpo));
                // The body goes into tbCorpo rather than rtbDados, keeping long text apart from
                // the metadata.
                tbCorpo.Document.Blocks.Add(para);
            }
        }
    }
}
