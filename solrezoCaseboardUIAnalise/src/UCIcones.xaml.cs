using _solrezo.Caseboard.Entities;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCIcones.xaml
    /// </summary>
    public partial class UCIcones : UserControl
    {
        /// <summary>
        /// Has no code-behind logic; the image and the name have to be set elsewhere.
        /// </summary>
        public UCIcones()
        {
            InitializeComponent();
        }
    }
}
