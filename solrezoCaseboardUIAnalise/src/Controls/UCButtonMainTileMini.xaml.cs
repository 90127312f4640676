/*
 * A smaller tile button that loads its image from an application resource key and, on hover,
 * switches to a second resource found by adding a suffix to that key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise.Controls
{
    /// <summary>
    /// Interaction logic for UCButtonMainTileMini.xaml
    /// </summary>
    public partial class UCButtonMainTileMini : UserControl
    {
        #region [PRIVATE PROPERT]
        private string _imageResource;
        #endregion

        public UCButtonMainTileMini()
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
                ImagemFundo = Application.Current.Resources[value] as ImageSource;
                _imageResource = value;
            }
        }

        public RoutedEventHandler ClickButton
        {
            set
            {
                btnTile.Click += value;
            }
        }

        #region Eventos
        private void ImgTile_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Adds the suffix and sends the result through the ImageResource setter, so both the
            // image and the stored key change; for example, "Tile" becomes "Tile_Hover".
            ImageResource = _imageResource + "_Hover";
        }

        private void ImgTile_OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Removes every "_Hover" occurrence, so "Tile_Hover" returns to "Tile" and the base
            // image is reloaded through the setter.
            ImageResource = _imageResource.Replace("_Hover", "");
        }
        #endregion
    }
}
