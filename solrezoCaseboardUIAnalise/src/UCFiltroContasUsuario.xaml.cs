/*
 * The constructor only runs InitializeComponent, so all of this control's layout and behaviour
 * come from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFiltroContasUsuario.xaml
    /// </summary>
    public partial class UCFiltroContasUsuario : UserControl
    {
        public UCFiltroContasUsuario()
        {
            InitializeComponent();
        }         
    }
}
