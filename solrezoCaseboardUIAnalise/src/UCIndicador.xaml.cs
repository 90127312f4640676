using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCIndicador.xaml
    /// </summary>
    public partial class UCIndicador : UserControl
    {
        /// <summary>
        /// Both arguments are currently ignored; the image and the count are never filled in.
        /// </summary>
        public UCIndicador(TipoIndicador tipoIndicador, int valor)
        {
            InitializeComponent();
        }
    }
}
