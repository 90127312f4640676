/*
 * Code-behind whose only work is the constructor calling InitializeComponent to build the
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UCFiltroHistoricoNavegacao.xaml
    /// </summary>
    public partial class UCFiltroHistoricoNavegacao : UserControl
    {
        public UCFiltroHistoricoNavegacao()
        {
            InitializeComponent();
        }

    }
}
