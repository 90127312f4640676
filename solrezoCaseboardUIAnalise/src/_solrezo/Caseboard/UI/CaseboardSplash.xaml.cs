/*
 * Shows a splash window whose background image is the logo for the installed edition, read from
 * App.ConfiguracaoCaseboard.VersaoCaseboard. The close button template is cleared in the
 * constructor, and the logo is picked when the window loads. Any failure during loading is
 * reported in a message box.
 */
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// Interaction logic for CaseboardSplash.xaml
    /// </summary>
    public partial class CaseboardSplash : ChromelessWindow
    {
        public CaseboardSplash()
        {
            InitializeComponent();
            // Leaves the window's close button with no template.
            this.CloseButtonTemplate = null;
        }

        /// <summary>
        /// Each edition maps to one resource key. An unlisted edition, a missing key or a resource
        /// that isn't an ImageSource yields null, which leaves the image empty.
        /// </summary>
        private ImageSource GetLogo()
        {
            switch (App.ConfiguracaoCaseboard.VersaoCaseboard)
            {
                case Entities.VersaoCaseboard.Enterprise:
                    return System.Windows.Application.Current.Resources["Caseboard_Enterprise"] as ImageSource;
                case Entities.VersaoCaseboard.Pro:
                    return System.Windows.Application.Current.Resources["Caseboard_Pro"] as ImageSource;
                case Entities.VersaoCaseboard.Custom:
                    return System.Windows.Application.Current.Resources["Caseboard_Custom"] as ImageSource;
                case Entities.VersaoCaseboard.Educacional:
                    return System.Windows.Application.Current.Resources["Caseboard_Education"] as ImageSource;
                case Entities.VersaoCaseboard.Light:
                    return System.Windows.Application.Current.Resources["Caseboard_Lite"] as ImageSource;
                default:
                    return null;
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e) {
            try {
                // An exception while reading the configuration or the resources is caught and
                // shown, and the load goes on.
                this.imgBackground.Source = this.GetLogo();
            }
            catch(Exception ex) {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
