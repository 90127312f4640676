/*
 * Card that shows a document type: the constructor sets its label, extension text and icon image
 * from the arguments.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCTipoDeDocumento.xaml
    /// </summary>
    public partial class UCTipoDeDocumento : UserControl
    {
        public UCTipoDeDocumento(string tipo, string extensao, ImageSource icone)
        {
            InitializeComponent();
            tbTipo.Text = tipo;
            tbExtensao.Text = extensao;
            imgDocumento.Source = icone;
        }
    }
}
