/*
 * Wraps a colour picker palette preselected with the brush passed in, and shows the current colour
 * as text whenever it changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCColorPickerPalette : UserControl
    {
        public UCColorPickerPalette(SolidColorBrush brush)
        {
            InitializeComponent();
            cppCor.SelectedBrush = brush;
        }

        private void cppCor_ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Assumes a solid brush; Color.ToString gives the #AARRGGBB form.
            tbCor.Text = ((SolidColorBrush)((ColorPickerPalette)d).SelectedBrush).Color.ToString();
        }
    }
}
