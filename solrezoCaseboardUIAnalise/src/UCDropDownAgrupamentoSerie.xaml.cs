/*
 * Another drop-down user control with no code beyond loading its XAML.
 */
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCDropDownAgrupamentoSerie : UserControl
    {
        public UCDropDownAgrupamentoSerie()
        {
            InitializeComponent();
        }
    }
}
