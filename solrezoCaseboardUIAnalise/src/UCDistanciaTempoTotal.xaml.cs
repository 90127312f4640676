/*
 * Shows a route's total distance and total time as two text labels, taking both as already
 * formatted strings.
 */
using _solrezo.Caseboard.Entities;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCDistanciaTempoTotal : UserControl
    {
        _solrezo.Caseboard.Entities.Mapa MainWindow;
        
        public UCDistanciaTempoTotal(string distanciaTotal, string tempoTotal)
        {
            InitializeComponent();
            // The strings are displayed as given, with no parsing or unit conversion.
            txtDistanciaTotal.Text = distanciaTotal;
            txtTempoTotal.Text = tempoTotal;
        }
    }
}
