/*
 * Loads the control's XAML layout through InitializeComponent and adds no behaviour beyond that
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFiltroAtividades.xaml
    /// </summary>
    public partial class UCFiltroAtividades : UserControl
    {
        public UCFiltroAtividades()
        {
            InitializeComponent();
        }
    }
}
