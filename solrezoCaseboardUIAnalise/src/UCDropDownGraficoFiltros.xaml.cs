/*
 * Hosts the filter drop-down panel that UCGrafico places in its ddwFiltro button; the constructor
 * only loads the XAML-defined layout.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using GMap.NET;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCDropDownGraficoFiltros : UserControl
    {
        public UCDropDownGraficoFiltros() => 
            InitializeComponent();
    }
}
