/*
 * Shows the call record picked in the grid as labelled paragraphs in a rich text box, with its
 * participants in a separate text block. Dispose detaches the grid from its records.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.Win32;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCLigacoes.xaml
    /// </summary>
    public partial class UCLigacoes : UserControl, IDisposable
    {

        public UCLigacoes()
        {
            this.InitializeComponent();

        }

        #region Method Events
        private void dgVisualizarDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            LigacoesCelular registroSel = dgDados.SelectedItem as LigacoesCelular;
            // Returning before clearing means deselecting leaves the previous call's details and
            // participants on screen.
            if (registroSel == null) return;

            RichTextBoxHelper.LimparTexto(this.rtbDados);

            RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("ID"), registroSel.Id.ToString(), 7);
            if (!string.IsNullOrEmpty(registroSel.Duracao)) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Duracao"), registroSel.Duracao, 7);
            if (!string.IsNullOrEmpty(registroSel.Tipo)) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Tipo"), registroSel.Tipo, 7);
            if (!string.IsNullOrEmpty(registroSel.Status)) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Status"), registroSel.Status, 7);
            // The date is formatted with the current culture's general pattern, short date plus
            // long time.
            if (registroSel.Data != null) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Data"), ((DateTime)registroSel.Data).ToString("G", CultureInfo.CurrentCulture), 7);
            // Origem and ArquivoOrigem are written even when empty.
            RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Origem"), registroSel.Origem, 7);
            RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Arquivo_Origem"), registroSel.ArquivoOrigem, 7);
            // Participants go to their own text block, replaced on every non-null selection.
            this.txbParticipante.Text = registroSel.Participantes;

        }
        public void Dispose()
        {
            // Setting ItemsSource to null drops the grid's reference to the call records;
            // finalization is then suppressed and a full collection forced.
            this.dgDados.ItemsSource = null;
            GC.SuppressFinalize(this);
            GC.Collect();
        }
        #endregion
    }
}
