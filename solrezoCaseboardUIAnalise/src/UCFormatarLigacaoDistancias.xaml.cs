/*
 * Hands four caller-supplied commands to the buttons that lower and raise two kinds of spacing.
 * Clicking a button runs its command, and the command's CanExecute decides whether that button is
 * enabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{

    public partial class UCFormatarLigacaoDistancias : UserControl
    {
        /// <summary>
        /// The parameters are assigned in order, so a swapped argument silently swaps the buttons'
        /// actions.
        /// </summary>
        public UCFormatarLigacaoDistancias( ICommand ibtnMenosDistanciaEntidades, ICommand ibtnMaisDistanciaEntidades, ICommand ibtnMenosDistanciaLigacoes, ICommand ibtnMaisDistanciaLigacoes)
        {
            InitializeComponent();
            btnMenosDistanciaEntidades.Command = ibtnMenosDistanciaEntidades;
            btnMaisDistanciaEntidades.Command = ibtnMaisDistanciaEntidades;
            btnMenosDistanciaLigacoes.Command = ibtnMenosDistanciaLigacoes;
            btnMaisDistanciaLigacoes.Command = ibtnMaisDistanciaLigacoes;
        }
    }
}
