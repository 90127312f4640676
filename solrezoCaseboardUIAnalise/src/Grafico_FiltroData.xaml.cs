/*
 * Dialog that offers the date groupings from GraficoAgrupamentos and returns through DialogResult.
 * It forces a hand cursor while the mouse is over the window and restores the earlier cursor on
 * leave or close.
 */
using _solrezo.Caseboard.Entities;
using System.Windows;
using System.Windows.Input;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para Grafico_FiltroData.xaml
    /// </summary>
    public partial class Grafico_FiltroData : ChromelessWindow
    {
        private Cursor _previousCursor { get; set; }

        public Grafico_FiltroData()
        {
            InitializeComponent();
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            // Closing under the mouse skips MouseLeave, so the cursor is restored here or the hand
            // override would remain.
            if (IsMouseOver) Mouse.OverrideCursor = _previousCursor;
            DialogResult = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            cbAgrupamento.ItemsSource = GraficoAgrupamentos.GetAgrupamentosData();
            // The first grouping is selected by default.
            cbAgrupamento.SelectedIndex = 0;
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            if (IsMouseOver) Mouse.OverrideCursor = _previousCursor;
            DialogResult = true;
            Close();
        }

        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = _previousCursor;
        }
    }
}
