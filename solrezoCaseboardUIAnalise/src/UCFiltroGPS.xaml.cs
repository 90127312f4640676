using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFiltroGPS.xaml
    /// </summary>
    public partial class UCFiltroGPS : UserControl
    {
        /// <summary>
        /// Filter for locations by date range.
        /// </summary>
        public UCFiltroGPS()
        {
            InitializeComponent();
        }

    }
}
