/*
 * A confirm or cancel dialog: each button sets DialogResult to true or false and closes the
 * window, so the caller reads the choice from ShowDialog's return value.
 */
using System;
using System.Windows;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para OpcoesDeCheckinOjetosSemIdBanco.xaml
    /// </summary>
    public partial class OpcoesDeCheckinOjetosSemIdBanco : ChromelessWindow
    {
        public OpcoesDeCheckinOjetosSemIdBanco()
        {
            InitializeComponent();
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // WPF throws InvalidOperationException when DialogResult is set on a window not
                // opened with ShowDialog, so the catch shows that error in a message box instead.
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
