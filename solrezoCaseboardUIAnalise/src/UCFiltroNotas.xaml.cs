/*
 * Hosts the notes filter layout; the code-behind only loads the XAML.
 */
using DocumentFormat.OpenXml.Wordprocessing;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFiltroNotas.xaml
    /// </summary>
    public partial class UCFiltroNotas : UserControl
    {
        public UCFiltroNotas()
        {
            InitializeComponent();
        }
    }
}
