/*
 * Keeps the video capture settings (threshold, rotation angle and time between frames) for other
 * code to read through the three public properties. The slider and combo box handlers update these
 * properties and echo the slider values into text blocks. TempoEntreFrames starts at 1000 until
 * its slider first changes.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise {
    /// <summary>
    /// Interação lógica para UCCapturaVideo_Configuracoes.xam
    /// </summary>
    public partial class UCCapturaVideo_Configuracoes : UserControl {

        public double Threshold { get; set; }
        public int AnguloVideo { get; set; }
        public int TempoEntreFrames { get; set; } = 1000;

        public UCCapturaVideo_Configuracoes() {
            InitializeComponent();
        }

        private void sliderTempoEntreFrames_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            // The slider can raise ValueChanged while InitializeComponent is still building the
            // tree, before the text block exists, so the update is skipped until then.
            if (tbTempoFrames != null) {
                // The cast truncates, so a slider value of 1500.7 is stored as 1500.
                this.TempoEntreFrames = (int)((Slider)sender).Value;

                tbTempoFrames.Text = this.TempoEntreFrames.ToString();
            }
        }

        private void sliderAcuracia_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (tbThreshould != null) {
                Threshold = ((Slider)sender).Value;

                tbThreshould.Text = Threshold.ToString();
            }
        }

        private void cbGirar_SelectionChanged(object sender, SelectionChangedEventArgs e) {

            if (cbGirar != null) {
                // Convert.ToInt32 throws a FormatException if an item's Content is not numeric
                // text.
                this.AnguloVideo = Convert.ToInt32(((ComboBoxItem)((ComboBox)sender).SelectedItem).Content);
            }
        }
    }
}
