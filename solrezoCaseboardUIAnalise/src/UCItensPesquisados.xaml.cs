/*
 * Shows the searched item picked in the grid as labelled paragraphs in a rich text box, built
 * through RichTextBoxHelper. The ID is always written; every other field appears only when it
 * holds a value.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCItensPesquisados.xaml
    /// </summary>
    public partial class UCItensPesquisados : UserControl
    {
        public UCItensPesquisados()
        {
            this.InitializeComponent();

        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as-cast yields null when nothing is selected or the row is another type.
            ItensPesquisados registroSel = dgDados.SelectedItem as ItensPesquisados;

            // Clearing comes before the null check, so deselecting leaves the panel empty.
            RichTextBoxHelper.LimparTexto(this.rtbDados);
            if (registroSel == null) return;

            // The ID is written unconditionally, so a record with ID 0 still shows it.
            RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("ID"), registroSel.ID.ToString(), 1);
            if (!string.IsNullOrEmpty(registroSel.Valor)) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Valor"), registroSel.Valor, 1);
            // A null date is skipped; otherwise the cast reads the value and "G" gives the current
            // culture's short date followed by long time.
            if (registroSel.Data != null) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Data"), ((DateTime)registroSel.Data).ToString("G"), 1);
            // Strings that are null or empty are skipped; the order of these calls is the order
            // shown on screen.
            if (!string.IsNullOrEmpty(registroSel.Endereco)) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Endereco"), registroSel.Endereco, 1);
            if (!string.IsNullOrEmpty(registroSel.URL)) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("URL"), registroSel.URL, 1);
            if (!string.IsNullOrEmpty(registroSel.Latitude)) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Latitude"), registroSel.Latitude, 1);
            if (!string.IsNullOrEmpty(registroSel.Longitude)) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Longitude"), registroSel.Longitude, 1);
            if (!string.IsNullOrEmpty(registroSel.Origem)) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Origem"), registroSel.Origem, 1);
            if (!string.IsNullOrEmpty(registroSel.ArquivoOrigem)) RichTextBoxHelper.InserirParagrafo(this.rtbDados, Lang.Label("Arquivo_Origem"), registroSel.ArquivoOrigem, 1);
        }
    }
}
