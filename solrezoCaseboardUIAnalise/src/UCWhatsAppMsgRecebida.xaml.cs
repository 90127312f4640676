/*
 * WPF user control code-behind whose only work is loading its XAML layout.
 */
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCWhatsAppMsgRecebida.xaml
    /// </summary>
    public partial class UCWhatsAppMsgRecebida : UserControl
    {
        public UCWhatsAppMsgRecebida()
        {
            // Without this call the control would show none of its markup.
            InitializeComponent();
        }
    }
}
