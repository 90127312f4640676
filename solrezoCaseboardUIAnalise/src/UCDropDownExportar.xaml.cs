/*
 * A drop-down user control; the code-behind just initializes its XAML.
 */
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCDropDownExportar : UserControl
    {
        public UCDropDownExportar()
        {
            InitializeComponent();
        }
    }
}
