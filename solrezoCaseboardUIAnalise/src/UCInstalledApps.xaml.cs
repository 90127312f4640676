/*
 * Shows the installed app picked in the grid as three labelled paragraphs in a rich text box. Any
 * exception while doing so is shown in a message box instead of propagating.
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
    /// Interaction logic for UCInstalledApps.xaml
    /// </summary>
    public partial class UCInstalledApps : UserControl
    {
        public UCInstalledApps()
        {
            this.InitializeComponent();

        }

        private void dgDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                InstalledApps registroSel = dgDados.SelectedItem as InstalledApps;

                // Writes to the UCInstalledApps found above the sending grid, not necessarily this
                // instance; the box is cleared before the null check, so deselecting empties it.
                UCInstalledApps controlRegInfo = ObjetoVisualHelper.LocalizarParent<UCInstalledApps>(sender as DataGrid);

                RichTextBoxHelper.LimparTexto(controlRegInfo.rtbDados);

                if (registroSel == null)
                    return;

                // All three fields are written even when empty, in this fixed order.
                RichTextBoxHelper.InserirParagrafo(controlRegInfo.rtbDados, Lang.Label("Nome"), registroSel.Nome, 7);
                RichTextBoxHelper.InserirParagrafo(controlRegInfo.rtbDados, Lang.Label("Identificador"), registroSel.Identificador, 7);
                RichTextBoxHelper.InserirParagrafo(controlRegInfo.rtbDados, Lang.Label("Instalacao"), registroSel.Instalacao, 7);
            }
            catch (Exception ex)
            {
                // Errors show the exception message under the Explorador_de_Celulares title with a
                // single OK button.
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return;
            }
        }
    }
}
