/*
 * Builds a tree-view row that pairs a checkbox, labelled with the given content and optionally
 * pre-checked, with a colour swatch.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCTreeViewItemCheckBoxCor.xam
    /// </summary>
    public partial class UCTreeViewItemCheckBoxCor : UserControl
    {
        public UCTreeViewItemCheckBoxCor(string conteudo, SolidColorBrush cor, bool selecionado = false)
        {
            // Must run before the assignments below, which use the named controls it creates.
            InitializeComponent();
            ckSelecionar.Content = conteudo;
            ckSelecionar.IsChecked = selecionado;
            brdCor.Background = cor;
        }
    }
}
