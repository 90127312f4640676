/*
 * Header for a tree item showing a text and an optional logo, given either as a resource key or as
 * an image.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCTreeviewItemHeader : UserControl
    {
        /// <summary>
        /// Clears the logo outright, leaving a header with text only.
        /// </summary>
        public UCTreeviewItemHeader(string textoHeader)
        {
            InitializeComponent();

            txtHeader.Text = textoHeader;
            imgLogo.Source = null;
        }

        /// <summary>
        /// icone is a key in the application resources. Null leaves the logo as the XAML sets it,
        /// and a missing key or a non-image resource clears it.
        /// </summary>
        public UCTreeviewItemHeader(string textoHeader, string icone = null)
        {
            InitializeComponent();

            txtHeader.Text = textoHeader;
          
            if (icone != null)
            {
                imgLogo.Source = System.Windows.Application.Current.Resources[icone] as ImageSource;
            }
        }

        /// <summary>
        /// Uses the given image directly; null leaves the current logo untouched.
        /// </summary>
        public UCTreeviewItemHeader(string textoHeader, ImageSource icone = null)
        {
            InitializeComponent();

            txtHeader.Text = textoHeader;

            if (icone != null)
            {
                imgLogo.Source = icone;
            }
        }
    }
}
