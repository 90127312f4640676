/*
 * A tile button user control whose image, label text, font size and bottom grid height are set
 * from outside, either with an image or with the key of an application resource. Hovering grows
 * the image by 5 units in each direction and animates the button's opacity over 300 ms. It also
 * shows a border whose color and opacity depend on whether the selected theme is one of the two
 * blue themes. Leaving reverses the size change and the animation and hides the border. Pressing
 * the left mouse button hides the border, and releasing it restores the border using the same
 * theme rule.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise.Controls
{
    /// <summary>
    /// Interaction logic for UCButtonMainTile.xaml
    /// </summary>
    public partial class UCButtonMainTile : UserControl
    {
        #region [PRIVATE PROPERT]
        private string _imageResource;

        /// <summary>
        /// One 300 ms duration shared by both hover animations.
        /// </summary>
        private System.TimeSpan ts = new System.TimeSpan(0, 0, 0, 0, 300);
        #endregion

        public UCButtonMainTile()
        {
            InitializeComponent();
        }

        public ImageSource ImagemFundo
        {
            get { return imgTile.Source; }
            set { imgTile.Source = value; }
        }

        public string ImageResource
        {
            get { return _imageResource; }
            set
            {
                // The key is looked up in the application resources, and the as cast turns a value
                // that is not an ImageSource into null, which clears the image; the key is stored
                // either way.
                ImagemFundo = Application.Current.Resources[value] as ImageSource;
                _imageResource = value;
            }
        }

        public double AlturaDoGridInferior
        {
            get
            {
                return gridNomeBotao.Height;
            }
            set
            {
                gridNomeBotao.Height = value;
            }
        }

        public object NomeDaFuncionalidade
        {
            get
            {
                return lbTile.Text;
            }
            set
            {
                // A non-string value makes this cast throw, while null passes through and empties
                // the label.
                lbTile.Text = (string)value;
            }
        }

        public double TamanhoDaFonte
        {
            get
            {
                return lbTile.FontSize;
            }
            set
            {
                lbTile.FontSize = value;
            }
        }

        public RoutedEventHandler ClickButton
        {
            set
            {
                // Each assignment appends another handler to the button's Click event; none is
                // ever removed.
                btnTile.Click += value;
            }
        }

        #region Eventos
        private void ImgTile_OnMouseEnter(object sender, MouseEventArgs e)
        {
            DoubleAnimation animacao = new DoubleAnimation();
            animacao.From = 0.6;
            animacao.To = 1.5;

            animacao.Duration = new Duration(ts);
            // This +5 is undone only by the -5 in ImgTile_OnMouseLeave, so the size stays stable
            // only while every enter is paired with a leave.
            imgTile.Height += 5;
            imgTile.Width += 5;
            // Opacity animates from 0.6 to 1.5 over ts and holds the final value afterward,
            // replacing any animation still running from a leave.
            btnTile.BeginAnimation(Button.OpacityProperty, animacao);
            // The theme is matched by comparing Value against ColorBlue and AllBlue; every other
            // theme falls to the gray hex border.
            if (App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.ColorBlue.Value || App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.AllBlue.Value)
            {
                bdTile.BorderBrush = Brushes.LightGray;
                bdTile.Opacity = 1;
            }
            else
            {
                BrushConverter bc = new BrushConverter();
                bdTile.BorderBrush = (Brush)bc.ConvertFrom("#b4b4b4");
                bdTile.Opacity = 1.5;
            }
        }

        private void ImgTile_OnMouseLeave(object sender, MouseEventArgs e)
        {
            DoubleAnimation animacao = new DoubleAnimation();
            animacao.From = 1.5;
            animacao.To = 0.6;
            animacao.Duration = new Duration(ts);
            imgTile.Height -= 5;
            imgTile.Width -= 5;

            btnTile.BeginAnimation(Button.OpacityProperty, animacao);
            // Only the border color is reset here; bdTile's opacity keeps whatever the last enter
            // set.
            bdTile.BorderBrush = Brushes.Transparent;


        }

        private void btnTile_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Restores the hover border on release, with the same theme rule as mouse enter, but
            // leaves bdTile's opacity untouched.
            if (App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.ColorBlue.Value || App.ConfiguracaoCaseboard.TemaCaseboardSelecionado.Value == TemaCaseboard.AllBlue.Value)
            {
                bdTile.BorderBrush = Brushes.LightGray;
            }
            else
            {
                BrushConverter bc = new BrushConverter();
                bdTile.BorderBrush = (Brush)bc.ConvertFrom("#b4b4b4");
            }
        }

        private void btnTile_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bdTile.BorderBrush = Brushes.Transparent;
        }
        #endregion
    }
}
