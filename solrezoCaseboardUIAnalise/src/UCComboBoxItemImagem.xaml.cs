/*
 * Shows a Material Design pack icon beside a text label, both set once from the constructor
 * arguments.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCComboBoxItemImagem : UserControl
    {
        public UCComboBoxItemImagem(MaterialDesignThemes.Wpf.PackIconKind tipo, string texto)
        {
            InitializeComponent();
            this.imgIcone.Kind = tipo;
            this.tbTexto.Text = texto;
        }
    }
}
