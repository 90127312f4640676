/*
 * Lets the user pick a folder with the Windows Forms folder dialog from inside a WPF control. The
 * using block disposes the dialog once it closes.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCSelectMobileOS.xaml
    /// </summary>
    public partial class UCSelectMobileOS : System.Windows.Controls.UserControl
    {
        public UCSelectMobileOS()
        {
            InitializeComponent();
        }

        #region Métodos Privados

        private void button_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // DialogResult.OK turns into the text "OK", so this string test is true only when
                // the user confirms a folder.
                if (dialog.ShowDialog().ToString() == "OK")
                {
                    _ = dialog.SelectedPath;
                }

            }
        }
        #endregion
    }
}
