/*
 * Draws one combo box entry for a custom chart palette: its name followed by a row of small
 * squares for its first five colours. The row is rebuilt on every Loaded event, and any error is
 * swallowed, which leaves whatever was drawn so far.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCComboBoxItemPaletaCores.xaml
    /// </summary>
    public partial class UCComboBoxItemPaletaCores : UserControl
    {
        public GraficoPaletaPersonalizada Paleta { get; set; }
        public bool EmEdicao { get; set; }
        
        public UCComboBoxItemPaletaCores(GraficoPaletaPersonalizada paleta)
        {
            InitializeComponent();
            Paleta = paleta;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                tbCor.Text = Paleta.Nome;
                // Loaded can fire again when the control re-enters the visual tree; clearing first
                // keeps the swatches from doubling.
                stkPaleta.Children.Clear();
                for (int i = 0; i < 5; i++)
                {
                    Brush brush = ImagemHelper.GetColorFromHex(Paleta.Cores[i]);
                    // Any brush that is not solid is treated as a linear gradient and shown by its
                    // first stop colour.
                    Color color = brush is SolidColorBrush solidColorBrush ? solidColorBrush.Color : ((LinearGradientBrush)brush).GradientStops.First().Color;

                    stkPaleta.Children.Add(new Rectangle() { Fill = new SolidColorBrush(color), Width = 15, Height = 15 });
                }
            }
            catch (Exception)
            {
                
            }
        }
    }
}
