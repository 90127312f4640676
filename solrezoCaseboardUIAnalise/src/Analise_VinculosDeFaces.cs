/*
 * A bare window whose constructor only loads its markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for Analise_VinculosDeFaces.xaml
    /// </summary>
    public partial class Analise_VinculosDeFaces : Window
    {
        public Analise_VinculosDeFaces()
        {
            InitializeComponent();
        }
    }
}
