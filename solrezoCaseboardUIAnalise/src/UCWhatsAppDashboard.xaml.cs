/*
 * Hosts the dashboard layout; the code-behind only loads the XAML-defined content through
 * InitializeComponent and adds no behavior of its own.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Syncfusion.Data.Extensions;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Tools.Controls;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ucWhatsAppDashboard.xaml
    /// </summary>
    public partial class UCWhatsAppDashboard : UserControl
    {

        public UCWhatsAppDashboard()
        {
            InitializeComponent();
        }
    }
}
