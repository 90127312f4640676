/*
 * Fills grdPrincipal with a 4×4 grid of small buttons. When the mouse enters one of them, every
 * button in the rectangle from the top-left corner to that button is highlighted. Each button's
 * Tag holds its 1-based position, and the hover handler compares these positions to decide which
 * buttons to colour.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCGrafico_GridOrdenacao.xaml
    /// </summary>
    public partial class UCGrafico_GridOrdenacao : UserControl
    {
        public UCGrafico_GridOrdenacao()
        {
            InitializeComponent();

            for (int y = 0; y < 4; y++)
            {
                for (int x = 0; x < 4; x++)
                {
                    Button rec = new Button();
                    // The Tag is (column+1, row+1), because y sets the column and x sets the row
                    // on the lines below.
                    rec.Tag = new Tuple<int, int>(y + 1, x + 1);
                    rec.Width = 19;
                    rec.Height = 19;
                    rec.HorizontalAlignment = HorizontalAlignment.Center;
                    rec.VerticalAlignment = VerticalAlignment.Center;
                    Grid.SetColumn(rec, y);
                    Grid.SetRow(rec, x);
                    rec.MouseEnter += Rec_MouseEnter;
                    grdPrincipal.Children.Add(rec);
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Rec_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Despite the names, x here is the hovered button's column and y is its row, both
                // 1-based.
                var (x, y) = ((Button)sender).Tag as Tuple<int, int>;

                foreach (Button i in grdPrincipal.Children.OfType<Button>())
                {
                    // Clearing every button first makes the highlight shrink when the pointer
                    // moves back toward the corner.
                    i.Background = Brushes.Transparent;
                }
                foreach (Button i in grdPrincipal.Children.OfType<Button>())
                {
                    var (z, w) = i.Tag as Tuple<int, int>;

                    // For example, hovering the button with Tag (2,3) colours the 6 buttons whose
                    // column is at most 2 and whose row is at most 3.
                    if (z <= x && w <= y)
                        i.Background = Brushes.RoyalBlue;
                }

            }
            catch { }

        }
    }
}
