/*
 * A WPF card control that shows a caption, a formatted number and an icon fetched by resource key
 * from the application's resources. Each constructor formats the number differently: integers as
 * plain digits, a lone double as a one-decimal percentage, and a value with a percentage as
 * currency scaled by a suffix, with the percentage in a second text block.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCItemDashboard.xaml
    /// </summary>
    public partial class UCItemDashboard : System.Windows.Controls.UserControl
    {
        public UCItemDashboard(string texto, int numero, string icone)
        {
            InitializeComponent();

            this.tbTexto.Text = texto;
            this.tbNumero.Text = numero.ToString();
            // The icon key is looked up in the application-wide resources; a resource that isn't
            // an ImageSource becomes null through the as cast and leaves the image empty.
            this.imgCard.Source = System.Windows.Application.Current.Resources[icone] as System.Windows.Media.ImageSource;
        }
        public UCItemDashboard(string texto, double numero, string icone)
        {
            InitializeComponent();

            this.tbTexto.Text = texto;
            // The current culture sets the decimal separator: 12.345 becomes "12.3%" in en-US and
            // "12,3%" in pt-BR.
            this.tbNumero.Text = string.Format("{0}%", numero.ToString("F1", System.Globalization.CultureInfo.CurrentCulture));
            this.imgCard.Source = System.Windows.Application.Current.Resources[icone] as System.Windows.Media.ImageSource;
        }
        public UCItemDashboard(string texto, double valor, double porcentagem, string icone)
        {
            InitializeComponent();

            this.tbTexto.Text = texto;

            // The first band whose quotient is below 1 wins. For example, 2,500,000 gives 2.5 at
            // the million test, which fails, then 0.0025 at the billion test, which passes, so it
            // shows 2.5 in currency format followed by "Mi". Values under 1000 stay in the "Mil"
            // band as fractions, so 500 shows 0.5. Every negative value also lands in this band.
            if (valor / 1000000d < 1d)
            {
                string valorMil = (valor / 1000d).ToString("C1", System.Globalization.CultureInfo.CurrentCulture);
                this.tbNumero.Text = string.Format("{0} Mil", valorMil);
                this.tbPorcentagem.Text = string.Format("({0}%)", porcentagem.ToString("F1", System.Globalization.CultureInfo.CurrentCulture));
                this.tbPorcentagem.Visibility = System.Windows.Visibility.Visible;
            }
            else if (valor / 1000000000d < 1d)
            {
                string valorMi = (valor / 1000000d).ToString("C1", System.Globalization.CultureInfo.CurrentCulture);
                this.tbNumero.Text = string.Format("{0} Mi", valorMi);
                this.tbPorcentagem.Text = string.Format("({0}%)", porcentagem.ToString("F1", System.Globalization.CultureInfo.CurrentCulture));
                this.tbPorcentagem.Visibility = System.Windows.Visibility.Visible;
            }
            else if (valor / 1000000000000d < 1d)
            {
                string valorBi = (valor / 1000000000d).ToString("C1", System.Globalization.CultureInfo.CurrentCulture);
                this.tbNumero.Text = string.Format("{0} Bi", valorBi);
                this.tbPorcentagem.Text = string.Format("({0}%)", porcentagem.ToString("F1", System.Globalization.CultureInfo.CurrentCulture));
                this.tbPorcentagem.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                string valorTri = (valor / 1000000000000d).ToString("C1", System.Globalization.CultureInfo.CurrentCulture);
                this.tbNumero.Text = string.Format("{0} Tri", valorTri);
                this.tbPorcentagem.Text = string.Format("({0}%)", porcentagem.ToString("F1", System.Globalization.CultureInfo.CurrentCulture));
                this.tbPorcentagem.Visibility = System.Windows.Visibility.Visible;
            }

            // Only this constructor overrides the number's font size and width; the other two keep
            // what the XAML sets.
            this.tbNumero.FontSize = 20;
            this.tbNumero.Width = 150;
            this.imgCard.Source = System.Windows.Application.Current.Resources[icone] as System.Windows.Media.ImageSource;
        }
    } 
}
