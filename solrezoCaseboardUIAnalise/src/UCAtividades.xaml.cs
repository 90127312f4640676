/*
 * Shows the details of the activity selected in dgAtividades as bold label and value paragraphs in
 * the rich text box rchDados. Each selection change empties the box, and when an Atividade is
 * selected it appends one paragraph per field through InserirParagrafo, in a fixed order. Optional
 * text fields are skipped when empty, and any exception is shown in a message box instead of
 * propagating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCAtividades.xaml
    /// </summary>
    public partial class UCAtividades : UserControl
    {
        public UCAtividades()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Appends the paragraph to the end of the document, so the order of calls is the order
        /// shown; the value follows the bold label with no separator added here.
        /// </summary>
        private void InserirParagrafo(string atributo, string valor)
        {
            Paragraph paragraph = new Paragraph();
            paragraph.LineHeight = 7;
            paragraph.Inlines.Add(new Bold(new Run(atributo)));
            paragraph.Inlines.Add(new Run(valor));
            rchDados.Document.Blocks.Add(paragraph);
        }

        //=============================================================================================
        private void dgAtividades_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Selecting everything and replacing it with an empty string removes the previous
                // activity's paragraphs; without this each selection would append below the last.
                rchDados.SelectAll();
                rchDados.Selection.Text = "";
                Atividade atividade = dgAtividades.SelectedItem as Atividade;
                // A cleared selection, or an item that is not an Atividade, leaves the box empty.
                if (atividade == null)
                    return; 

                InserirParagrafo(Lang.Label("ID_DP"), atividade.Id.ToString());
                if (!string.IsNullOrEmpty(atividade.Nome))
                    InserirParagrafo(Lang.Label("Nome_DP"), atividade.Nome);
                if (!string.IsNullOrEmpty(atividade.Nome))
                    InserirParagrafo(Lang.Label("Valor_DP"), atividade._valorFormatado);
                InserirParagrafo(Lang.Label("Data_de_Inicio_DP"), atividade._dataInicio);
                InserirParagrafo(Lang.Label("Data_Final_DP"), atividade._dataFinal);
                InserirParagrafo(Lang.Label("Data_de_Criação_DP"), atividade._dataCriacao);
                if (!string.IsNullOrEmpty(atividade.DispositivoOrigem))
                    InserirParagrafo(Lang.Label("Origem_DP"), atividade.DispositivoOrigem);

            }
            catch (Exception exc)
            {
                CbMessageBox.Show(exc.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
            }
        }
    } 
}
