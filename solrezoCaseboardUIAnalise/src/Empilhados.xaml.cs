using System.Windows;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para Empilhados.xaml
    /// </summary>
    public partial class Empilhados : ChromelessWindow
    {
        /// <summary>
        /// InitializeComponent is called here, so the controls declared in the XAML are
        /// created in this window.
        /// </summary>
        public Empilhados()
        {
            InitializeComponent();
        }

        private void btnAplicar_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
