/*
 * A drop-down user control whose code-behind only loads its XAML content.
 */
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCDropDownAdministrarSeries : UserControl
    {
        public UCDropDownAdministrarSeries()
        {
            InitializeComponent();
        }
    }
}
