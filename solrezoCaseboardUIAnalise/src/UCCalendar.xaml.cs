/*
 * Shows the details of the calendar entry chosen in the dgCalendario grid as formatted text. Each
 * selection change first wipes both rich text boxes, so nothing from the previous entry remains.
 * It then rebuilds them from the selected CalendarGrid, one paragraph per field made of a bold
 * localized label and the value, with the description kept apart in rchDescricao.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System.Windows.Controls;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCCalendar.xaml
    /// </summary>
    public partial class UCCalendar : UserControl
    {
        public UCCalendar()
        {
            InitializeComponent();
        }

        private void dgCalendario_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as cast yields null both when the selection is cleared and when the selected row
            // is not a CalendarGrid. Either way the method ends below with two empty boxes.
            CalendarGrid dadosCalendarioSelecionado = dgCalendario.SelectedItem as CalendarGrid;

            // Selecting everything and replacing the selection with an empty string removes all
            // existing blocks, so the paragraphs added below are never appended to the last
            // entry's text.
            rtbDados.SelectAll();
            rtbDados.Selection.Text = "";

            rchDescricao.SelectAll();
            rchDescricao.Selection.Text = "";

            if (dadosCalendarioSelecionado == null)
            {
                return;
            }

            // The ID paragraph is always written. Each field after it is text and is skipped when
            // null or empty, so an entry with only an ID shows a single line. Every paragraph uses
            // a LineHeight of 7.
            Paragraph pID = new Paragraph();
            pID.LineHeight = 7;
            pID.Inlines.Add(new Bold(new Run(Lang.Label("ID") + ": ")));
            pID.Inlines.Add(new Run(dadosCalendarioSelecionado.Id.ToString()));
            rtbDados.Document.Blocks.Add(pID);

            if (!string.IsNullOrEmpty(dadosCalendarioSelecionado.Titulo))
            {
                Paragraph pTitulo = new Paragraph();
                pTitulo.LineHeight = 7;
                pTitulo.Inlines.Add(new Bold(new Run(Lang.Label("Titulo") + ": ")));
                pTitulo.Inlines.Add(new Run(dadosCalendarioSelecionado.Titulo));
                rtbDados.Document.Blocks.Add(pTitulo);
            }


            if (!string.IsNullOrEmpty(dadosCalendarioSelecionado.Localizacao))
            {
                Paragraph pLocalizacao = new Paragraph();
                pLocalizacao.LineHeight = 7;
                pLocalizacao.Inlines.Add(new Bold(new Run(Lang.Label("Localizacao") + ": ")));
                pLocalizacao.Inlines.Add(new Run(dadosCalendarioSelecionado.Localizacao));
                rtbDados.Document.Blocks.Add(pLocalizacao);
            }

            if (!string.IsNullOrEmpty(dadosCalendarioSelecionado.DataIni))
            {
                Paragraph pDataInicio = new Paragraph();
                pDataInicio.LineHeight = 7;
                pDataInicio.Inlines.Add(new Bold(new Run(Lang.Label("Data_Inicio") + ": ")));
                pDataInicio.Inlines.Add(new Run(dadosCalendarioSelecionado.DataIni));
                rtbDados.Document.Blocks.Add(pDataInicio);
            }

            if (!string.IsNullOrEmpty(dadosCalendarioSelecionado.DataFin))
            {
                Paragraph pDataFim = new Paragraph();
                pDataFim.LineHeight = 7;
                pDataFim.Inlines.Add(new Bold(new Run(Lang.Label("Data_Fim") + ": ")));
                pDataFim.Inlines.Add(new Run(dadosCalendarioSelecionado.DataFin));
                rtbDados.Document.Blocks.Add(pDataFim);
            }

            if (!string.IsNullOrEmpty(dadosCalendarioSelecionado.DiaTodo))
            {
                Paragraph pDiaTodo = new Paragraph();
                pDiaTodo.LineHeight = 7;
                pDiaTodo.Inlines.Add(new Bold(new Run(Lang.Label("Dia_Todo") + ": ")));
                pDiaTodo.Inlines.Add(new Run(dadosCalendarioSelecionado.DiaTodo));
                rtbDados.Document.Blocks.Add(pDiaTodo);
            }


            // The description goes to rchDescricao rather than rtbDados, and that box stays empty
            // when the entry has no description.
            if (!string.IsNullOrEmpty(dadosCalendarioSelecionado.Descricao))
            {
                Paragraph pDescricao = new Paragraph();
                pDescricao.LineHeight = 7;
                pDescricao.Inlines.Add(new Bold(new Run(Lang.Label("Descricao") + ": ")));
                pDescricao.Inlines.Add(new Run(dadosCalendarioSelecionado.Descricao));
                rchDescricao.Document.Blocks.Add(pDescricao);
            }
        }
    }
}
