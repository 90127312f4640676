/*
 * A user control with no logic of its own beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise.Controls
{
    /// <summary>
    /// Interaction logic for UCRibbonSeparador.xaml
    /// </summary>
    public partial class UCRibbonSeparador : UserControl
    {
        public UCRibbonSeparador()
        {
            InitializeComponent();
        }
    }
}
