using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFiltroSMS.xaml
    /// </summary>
    public partial class UCFiltroSMS : UserControl
    {
        /// <summary>
        /// Filter panel with an initial and final date for SMS.
        /// </summary>
        public UCFiltroSMS()
        {
            InitializeComponent();
        }
    }
}
