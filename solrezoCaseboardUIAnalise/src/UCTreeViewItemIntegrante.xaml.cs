/*
 * Builds a tree-view row for a member, with a label, a leader checkbox and an icon taken from
 * application resources according to the type.
 */
using _solrezo.UTILS;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCTreeViewItemIntegrante.xam
    /// </summary>
    public partial class UCTreeViewItemIntegrante : UserControl
    {
        public UCTreeViewItemIntegrante(string Texto, string tipo, bool lider = false, bool externo = false)
        {
            InitializeComponent();

            // The box is only ever set to checked here, never cleared, so it keeps its XAML state
            // when lider is false; for external members it is hidden but still takes up layout
            // space.
            if (lider) ckLider.IsChecked = true;
            if (externo) ckLider.Visibility = Visibility.Hidden;

            tbTexto.Text = Texto;
            
            // Three known types map to blue resource keys, e.g. "Lista" reads "ListaAzul"; any
            // other type is used as the key itself, and a non-image result leaves the image
            // without a source.
            if (tipo == "Entidade")
                imgImagem.Source = System.Windows.Application.Current.Resources["EntidadeAzul"] as System.Windows.Media.ImageSource;
            else if (tipo == "Ligacao")
                imgImagem.Source = System.Windows.Application.Current.Resources["LigacaoAzul"] as System.Windows.Media.ImageSource;
            else if (tipo == "Lista")
                imgImagem.Source = System.Windows.Application.Current.Resources["ListaAzul"] as System.Windows.Media.ImageSource;
            else
                imgImagem.Source = System.Windows.Application.Current.Resources[tipo] as System.Windows.Media.ImageSource;
        }
    }
}
