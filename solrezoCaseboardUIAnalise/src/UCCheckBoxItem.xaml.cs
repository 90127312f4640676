/*
 * Wraps a checkbox whose label is the given text and exposes its tri-state checked value
 * read-only.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCCheckBoxItem : UserControl
    {
        public bool? IsChecked => cbCheckbox.IsChecked;

        public UCCheckBoxItem(string conteudo)
        {
            InitializeComponent();
            this.cbCheckbox.Content = conteudo;
        }
    }
}
