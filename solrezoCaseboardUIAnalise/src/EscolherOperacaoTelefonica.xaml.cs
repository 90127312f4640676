/*
 * Modal picker for a telephone operation. Loading fills the combo box from
 * OperacoesTelefonicasHelper, and any selection change enables the confirm button. Confirming
 * stores the chosen item in OperacaoTelefonica, sets DialogResult to true and closes, while
 * cancelling closes without setting either.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Shared;
using System;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para EscolherOperacaoTelefonica.xam
    /// </summary>
    public partial class EscolherOperacaoTelefonica : ChromelessWindow
    {
        /// <summary>
        /// Evaluated on every read: the first standard item whose Provedor equals the given text,
        /// or null when none matches.
        /// </summary>
        internal static ItemPadrao ItemPadrao { get { return App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Operações Telefônicas"); } }
        public OperacaoTelefonica OperacaoTelefonica { get; set; }

        public EscolherOperacaoTelefonica()
        {
            InitializeComponent();
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CarregarListaDeOperacoes();
        }

        private void CarregarListaDeOperacoes()
        {
            cbEscolherOperacao.ItemsSource = OperacoesTelefonicasHelper.GetOperacoesTelefonicas();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                btnConfirmar.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A click with nothing selected is ignored and the window stays open.
                if (this.cbEscolherOperacao.SelectedItem == null)
                    return;

                OperacaoTelefonica = cbEscolherOperacao.SelectedItem as OperacaoTelefonica;
                // Setting DialogResult already closes a window opened with ShowDialog; on a window
                // shown any other way WPF throws, and the catch below reports it.
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        
    }
}
