/*
 * Combo-box entry that shows a document type, its extension and its icon, all set once in the
 * constructor.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using System.Windows;
using System.Drawing.Imaging;
using System.Windows.Markup;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCDocumentoComboBox : UserControl, IComponentConnector
    {
        public UCDocumentoComboBox(string tipo, string extensao, ImageSource icone)
        {
            InitializeComponent();

            tbTipo.Text = tipo;
            this.tbExtensao.Text = extensao;
            this.imgIcone.Source = icone;
        }
    }
}
