/*
 * A button user control whose click handlers are attached from outside through the write-only
 * ClickButton property; hovering sets the circle's stroke and the label's text to the hex color
 * #394e63, and leaving sets both back to white.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise.Controls
{
    /// <summary>
    /// Interaction logic for UCButtonLoggedIn.xaml
    /// </summary>
    public partial class UCButtonLoggedIn : UserControl
    {
        public UCButtonLoggedIn()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only, and each assignment adds another handler to btnTile.Click rather than
        /// replacing the last one, so setting it twice runs both.
        /// </summary>
        public RoutedEventHandler ClickButton
        {
            set
            {
                btnTile.Click += value;
            }
        }

        #region [EVENTOS]
        private void LoggedIn_OnMouseEnter(object sender, MouseEventArgs e)
        {
            el_Circulo.Stroke = new BrushConverter().ConvertFromString("#394e63") as Brush;
            lb_LoggedIn.Foreground = new BrushConverter().ConvertFromString("#394e63") as Brush;
        }

        private void LoggedIn_OnMouseLeave(object sender, MouseEventArgs e)
        {
            el_Circulo.Stroke = Brushes.White;
            lb_LoggedIn.Foreground = Brushes.White;
        }
        #endregion
    }
}
