/*
 * Builds a titled column chart control that plots a list of case records, mapping two named
 * properties of each record onto the axes.
 */
using System.Collections.Generic;
using _solrezo.Caseboard.SEC;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCItemGraficoColunaDashboard.xaml
    /// </summary>
    public partial class UCItemGraficoColunaDashboard : UserControl
    {
        public UCItemGraficoColunaDashboard(string titulo, List<Entities.SimbaCasos> dadosGrafico, string eixoX, string eixoY, string labelEixoX, string labelEixoY)
        {
            // Must run first, because the title block and chart come from the XAML and don't exist
            // before it.
            InitializeComponent();

            tbTituloGrafico.Text = titulo;
            chtColunas.ItemsSource = dadosGrafico;
            // eixoY and eixoX are property names on each record, not values; the chart reads them
            // to size and place columns.
            chtColunas.YBindingPath = eixoY;
            chtColunas.XBindingPath = eixoX;

        }
    }
}
