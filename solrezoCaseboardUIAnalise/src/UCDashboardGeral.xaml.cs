/*
 * Code-behind for the general dashboard user control. The constructor only calls
 * InitializeComponent to build the XAML-defined visual tree, and the class adds no state or
 * behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using Syncfusion.UI.Xaml.Charts;
using MaterialDesignThemes.Wpf;
using Syncfusion.UI.Xaml.Grid;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCDashboardGeral.xaml
    /// </summary>
    public partial class UCDashboardGeral : UserControl
    {
        public UCDashboardGeral()
        {
            InitializeComponent();
        }
    }
}
