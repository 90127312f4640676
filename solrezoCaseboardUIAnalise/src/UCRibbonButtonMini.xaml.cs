/*
 * Wraps a small ribbon button. The icon, caption, click handler and command pass straight through
 * to the named XAML elements, and ImageResource stores a resource key so the icon can be swapped
 * by key. Mouse handlers recolour the button background for hover, press and leave. Enabling or
 * disabling the button switches between the key with and without a "_Hover" suffix and greys or
 * restores the caption.
 */
using _solrezo.UTILS;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    //----------------------------------------------------------------
    /// <summary>
    /// Interaction logic for UCRibbonButtonMini.xaml
    /// </summary>
    //----------------------------------------------------------------
    public partial class UCRibbonButtonMini : UserControl
    {
        /// <summary>
        /// Last key passed to ImageResource; the enabled-state handler derives the other icon key
        /// from it.
        /// </summary>
        string _imageResource;

        #region Construct
        public UCRibbonButtonMini()
        {
            InitializeComponent();
        }
        #endregion 

        #region Properties
        //----------------------------------------------------------------
        /// <summary>
        /// Define a imagem a aparecer no botão
        /// </summary>
        public ImageSource ImagemIcone
        {
            get { return imgIconeButton.Source; }

            set { imgIconeButton.Source = value; }
        }

        public string ImageResource
        {
            get { return _imageResource; }
            set 
            {
                // The image is looked up before the key is stored. An unknown key gives a null
                // image, but the key is still kept.
                ImagemIcone = Application.Current.Resources[ value ] as ImageSource;
                _imageResource = value;
            }
        }

        //----------------------------------------------------------------
        /// <summary>
        /// Texto a aparecer abaixo do icone
        /// </summary>
        //----------------------------------------------------------------
        public string NomeButton
        {
            get { return lbNomeButton.Text; }
            set { lbNomeButton.Text = value; }
        }


        public string NomeGrupoButton { get; set; }

        public RoutedEventHandler ClickButton
        {
            // Each assignment adds another Click handler, and earlier ones stay attached.
            set { btnRibbon.Click += value; }
        }

        public ICommand CommandButton
        {
            set { btnRibbon.Command = value; }
        }
        #endregion
      
        private void BtnRibbon_OnMouseEnter(object sender, MouseEventArgs e)
        {
            btnRibbon.Background = ImagemHelper.GetBrushFromHex( "#c6c6c6" );
        }

        private void BtnRibbon_OnMouseLeave(object sender, MouseEventArgs e)
        {
            btnRibbon.Background = System.Windows.Media.Brushes.Transparent; ;
        }

        private void BtnRibbon_PreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            // Pressing uses its own shade, and releasing returns to the hover shade because the
            // pointer is still over the button.
            btnRibbon.Background = ImagemHelper.GetBrushFromHex( "#d0d0d0" );
        }

        private void BtnRibbon_PreviewMouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
            btnRibbon.Background = ImagemHelper.GetBrushFromHex( "#c6c6c6" );
        }

        private void btnRibbon_IsEnabledChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            if ( btnRibbon.IsEnabled )
            {
                // Removes every "_Hover" occurrence, so "Gravar_Hover" returns to "Gravar".
                // ImageResource must be set beforehand, since Replace is called on the stored key.
                ImageResource = _imageResource.Replace( "_Hover", "" );
                lbNomeButton.Foreground = System.Windows.Media.Brushes.Black;
            }
            else
            {
                // Disabling appends the suffix, so "Gravar" becomes "Gravar_Hover" and that
                // resource is looked up.
                ImageResource = _imageResource + "_Hover";

                lbNomeButton.Foreground = System.Windows.Media.Brushes.LightGray;
            }
        }
    }
}
