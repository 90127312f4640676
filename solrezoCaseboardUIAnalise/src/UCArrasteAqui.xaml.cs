/*
 * Shows a prompt text with an optional image. When no text is given, it falls back to a message
 * looked up with a fixed key.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCArrasteAqui.xaml
    /// </summary>
    public partial class UCArrasteAqui : UserControl
    {
        public string Texto { get; set; }
        /// <summary>
        /// XAML needs a parameterless constructor, and one with only optional parameters does not
        /// count, so this one chains on with both values null.
        /// </summary>
        public UCArrasteAqui() : this(null, null) { }

        public UCArrasteAqui(string texto = null, string icone = null)
        {
            InitializeComponent();
            Texto = texto;

            if (string.IsNullOrEmpty(Texto))
                Texto = Languages.Lang.Message("Arraste_um_atributo_aqui");

            tbTexto.Text = Texto;

            if (icone != null)
                img.Source = Application.Current.Resources[icone] as System.Windows.Media.ImageSource;
        }
    }
}
