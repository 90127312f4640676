/*
 * Pairs an undo/redo action kind with an untyped object holding the affected items.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class AcaoDesfazerRefazer
    {
        public AcoesDesfazerRefazer Acao { get; set; }

        public object ItensDaAcao { get; set; }
    }
}
