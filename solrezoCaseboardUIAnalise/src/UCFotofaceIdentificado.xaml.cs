/*
 * Shows one identified face with a slider that sets a minimum percentage and a check box for
 * selection. The window reads Face, Selecionado and SliderValue from each card. SliderValue starts
 * at 60, and Loaded writes it into the label before the slider first moves.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.UTILS;
using System;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise {
    /// <summary>
    /// Interação lógica para UCFotofaceIdentificado.xam
    /// </summary>
    public partial class UCFotofaceIdentificado : UserControl {
        public FotoFace Face { get; set; }
        public bool Selecionado { get; set; }
        /// <summary>
        /// Matches the label Loaded writes; a different slider default in XAML would raise
        /// ValueChanged and replace this value.
        /// </summary>
        public double SliderValue { get; set; } = 60;

        public UCFotofaceIdentificado(FotoFace face) {
            InitializeComponent();
            this.Face = face;
            this.imgFoto.Source = ImagemHelper.ByteArrayToBitmapImage(Face.ImagemFace, 100, 100);
        }
        #region Eventos

        private void sliderPercetual_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            SliderValue = ((Slider)sender).Value;

            // The label may not exist yet if the slider fires during InitializeComponent. Rounding
            // shows 59.6 as 60%.
            if (tbValor != null)
                tbValor.Text = Math.Round(SliderValue, 0).ToString() + "%";
        }

        /// <summary>The check box is the selection the window reads through Selecionado.</summary>
        private void ckSelecionado_Checked(object sender, RoutedEventArgs e) {
            Selecionado = ckSelecionado.IsChecked == true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            tbValor.Text = SliderValue.ToString() + "%";
        }

        #endregion
    }
}
