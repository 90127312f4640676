/*
 * The constructor only runs InitializeComponent, so the control's content comes entirely from its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFiltroMensagens.xaml
    /// </summary>
    public partial class UCFiltroMensagens : UserControl
    {
        public UCFiltroMensagens()
        {
            InitializeComponent();
        }         
    }
}
