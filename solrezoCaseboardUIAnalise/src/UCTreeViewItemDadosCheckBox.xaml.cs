/*
 * A tree item that shows a text label and an icon. The icon is looked up by key in the application
 * resources; if the key is missing or the resource is not an ImageSource, the image is left empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCTreeViewItemDadosCheckBox.xaml
    /// </summary>
    public partial class UCTreeViewItemDadosCheckBox : UserControl
    {
        #region Construtor
        public UCTreeViewItemDadosCheckBox(string label,string icone)
        {
            InitializeComponent();
            this.tbItem.Text = label;
            this.imgIconeDados.Source = App.Current.Resources[icone] as System.Windows.Media.ImageSource;
        }


        #endregion
    }
}
