/*
 * Wraps one WPF button for the ribbon. The icon is looked up from an application resource key, the
 * caption is held in lbNomeButton, and NomeGrupoButton is read by UCRibbonAreaAbas to group
 * buttons. Hover and press change the background. Disabling the button switches the icon to the
 * "_Hover" variant of its key and greys the caption.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCRibbonButton.xam
    /// </summary>
    public partial class UCRibbonButton
    {
        /// <summary>
        /// The last resource key assigned, kept so that btnRibbon_IsEnabledChanged can derive the
        /// other key from it.
        /// </summary>
        private string _imageResource;

        public UCRibbonButton()
        {
            InitializeComponent();
        }

        public ImageSource ImagemIcone
        {
            get => imgIconeButton.Source;
            set => imgIconeButton.Source = value;
        }

        public string ImageResource
        {
            get => this._imageResource;
            set
            {
                // A missing key, or a resource that is not an ImageSource, leaves the icon null.
                ImagemIcone = Application.Current.Resources[value] as ImageSource;
                this._imageResource = value;
            }
        }

        public string NomeButton
        {
            get => this.lbNomeButton.Text;
            set => this.lbNomeButton.Text = value;
        }

        public string NomeGrupoButton { get; set; }

        /// <summary>
        /// Setter only: each assignment attaches another Click handler, and earlier handlers stay
        /// attached.
        /// </summary>
        public RoutedEventHandler ClickButton
        {
            set => this.btnRibbon.Click += value;
        }

        public ICommand CommandButton
        {
            set => this.btnRibbon.Command = value;
        }

        private void BtnRibbon_OnMouseEnter(object sender, MouseEventArgs e)
        {
            btnRibbon.Background = ImagemHelper.GetBrushFromHex("#c6c6c6");
        }

        private void BtnRibbon_OnMouseLeave(object sender, MouseEventArgs e)
        {
            btnRibbon.Background = Brushes.Transparent;
        }

        private void BtnRibbon_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnRibbon.Background = ImagemHelper.GetBrushFromHex("#d0d0d0");
        }

        private void BtnRibbon_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            btnRibbon.Background = ImagemHelper.GetBrushFromHex("#c6c6c6");
        }

        private void btnRibbon_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Example: the key "Abrir" becomes "Abrir_Hover" when the button is disabled and
                // returns to "Abrir" when it is enabled. If no key was ever set, the null key
                // throws and the message is shown instead.
                if (btnRibbon.IsEnabled)
                {
                    ImageResource = _imageResource.Replace("_Hover", "");
                    lbNomeButton.Foreground = Brushes.Black;
                }
                else
                {
                    ImageResource = _imageResource + "_Hover";
                    lbNomeButton.Foreground = Brushes.LightGray;
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
