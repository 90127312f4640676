using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFiltroRedesWifi.xaml
    /// </summary>
    public partial class UCFiltroRedesWifi : UserControl
    {
        /// <summary>
        /// Filter panel with a single date range for Wi-Fi networks.
        /// </summary>
        public UCFiltroRedesWifi()
        {
            InitializeComponent();
        }
    }
}
