/*
 * WPF user control code-behind that adds no behaviour beyond its XAML markup.
 */
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCWhatsAppMsgEnviada.xaml
    /// </summary>
    public partial class UCWhatsAppMsgEnviada : UserControl
    {
        public UCWhatsAppMsgEnviada()
        {
            // Builds the visual content declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
