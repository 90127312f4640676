/*
 * Forwards selection changes from a line-style list and a direction list to handlers from the
 * caller. The style list is reached through a nested control's inner combo box.
 */
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCFormatarLigacaoEstiloDirecao : UserControl
    {
        public UCFormatarLigacaoEstiloDirecao(SelectionChangedEventHandler iSelectEstiloLinha, SelectionChangedEventHandler iSelectDirecao)
        {
            InitializeComponent();
            cbEstiloDaLinha.cbEstilosLinha.SelectionChanged += iSelectEstiloLinha;
            cbDirecao.SelectionChanged += iSelectDirecao;
        }
    }
}
