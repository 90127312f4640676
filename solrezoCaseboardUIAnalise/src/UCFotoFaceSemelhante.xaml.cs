/*
 * Builds the card for one face found similar to a query face: a 100 by 100 thumbnail, a percentage
 * bar and text, and a colour band chosen by the similarity score. When the match came from a
 * video, the card grows to show the time. The window reads Face, Similaridade and Selecionado to
 * know which cards were picked and how close they matched.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise {
    /// <summary>
    /// Interação lógica para UCFotoFaceSemelhante.xam
    /// </summary>
    public partial class UCFotoFaceSemelhante : UserControl {
        public bool Selecionado { get; set; }
        public FotoFace Face { get; set; }
        public double Similaridade { get; set; } = 1;

        public UCFotoFaceSemelhante(FotoFaceSemelhanca faceSemelhante) {
            InitializeComponent();

            this.Face = faceSemelhante.Face;
            this.img.Source = ImagemHelper.ByteArrayToBitmapImage(faceSemelhante.Face.ImagemFace, 100, 100);

            // The bar is at most 66 wide at 100 percent; a similarity of 75 gives 75 * 66 / 100 =
            // 49.5, truncated to 49.
            this.rectPerc.Width = (int)((faceSemelhante.Semelhanca * 66) / 100);

            Similaridade = faceSemelhante.Semelhanca;
            this.tbSimilaridade.Text = faceSemelhante.Semelhanca.ToString("0") + "%";

            // Bands: below 30 is red, 30 up to just under 60 is gold, 60 up to just under 80 is
            // yellow-green, and 80 or more is green. The border and bar always share one colour.
            if (Similaridade < 30) {
                brdBorda.BorderBrush = Brushes.IndianRed;
                rectPerc.Fill = Brushes.IndianRed;
            }
            else if (Similaridade < 60) {
                brdBorda.BorderBrush = Brushes.Gold;
                rectPerc.Fill = Brushes.Gold;
            }
            else if (Similaridade < 80) {
                brdBorda.BorderBrush = Brushes.YellowGreen;
                rectPerc.Fill = Brushes.YellowGreen;
            }
            else {
                brdBorda.BorderBrush = Brushes.Green;
                rectPerc.Fill = Brushes.Green;
            }

            // A video time makes the text row 40 high and the whole card 110 high, so the extra
            // line fits under the percentage.
            if (!string.IsNullOrEmpty(faceSemelhante.TempoVideo)) {
                rowTextos.Height = new GridLength(40);
                this.Height = 110;

                stk.Children.Add(new TextBlock() {
                    Text = faceSemelhante.TempoVideo,
                    FontSize = 11,
                    Margin = new Thickness(0, 3, 0, 0),
                    HorizontalAlignment = HorizontalAlignment.Center
                });
            }
        }

        private void img_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {
        }

        /// <summary>The check box is the selection the window reads through Selecionado.</summary>
        private void ckSelectionado_Checked(object sender, RoutedEventArgs e) {
            Selecionado = ckSelectionado.IsChecked == true;
        }
    }
}
