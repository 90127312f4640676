/*
 * Binds four caller-supplied commands to the buttons that choose the kind of entity to create:
 * icon, geometric shape, theme line or event box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para UCTipoEntidade.xam
    /// </summary>
    public partial class UCTipoEntidade : UserControl
    {
        public UCTipoEntidade(ICommand ibtnIcone, ICommand ibtnFormaGeometrica, ICommand ibtnLinhaDeTema, ICommand ibtnCaixaDeEvento)
        {
            InitializeComponent();

            btnIcone.Command = ibtnIcone;
            btnForma.Command = ibtnFormaGeometrica;
            btnLinhaDeTema.Command = ibtnLinhaDeTema;
            btnCaixaDeEvento.Command = ibtnCaixaDeEvento;
        }
    }
}
