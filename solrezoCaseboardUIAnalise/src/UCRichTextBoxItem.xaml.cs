/*
 * Builds one entry showing an image looked up by key in the application resources, beside a text;
 * a missing key leaves no icon.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCRichTextBoxItem : UserControl
    {
        #region CONSTRUTORES
        public UCRichTextBoxItem(string icone, string texto)
        {
            InitializeComponent();
            imgIcone.Source = Application.Current.Resources[icone] as System.Windows.Media.ImageSource;
            tbTexto.Text = texto;
        }
        #endregion
    }
}
