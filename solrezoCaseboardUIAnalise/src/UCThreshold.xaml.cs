/*
 * Shows the accuracy slider's current value as text in tbThreshould each time the slider moves.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCThreshold.xam
    /// </summary>
    public partial class UCThreshold : UserControl
    {
        public UCThreshold()
        {
            InitializeComponent();
        }
        private void sliderAcuracia_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            tbThreshould.Text = ((Slider)sender).Value.ToString();
        }
    }
}
