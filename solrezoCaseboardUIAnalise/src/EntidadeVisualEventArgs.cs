/*
 * Event data that carries an Entidade and, when built from a visual, its EntidadeVisual, plus
 * three flags that handlers can set.
 */
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class EntidadeVisualEventArgs : EventArgs
    {
        public readonly Entidade Entidade;
        public readonly EntidadeVisual EntidadeVisual;
        public bool Prosseguir { get; set; }
        public bool Destacado { get; set; }
        public bool InserirTooltip { get; set; }

        public EntidadeVisualEventArgs(Entidade entidade)
        {
            Entidade = entidade;
        }
        /// <summary>
        /// This constructor takes Entidade from the visual, so both fields are set. The other
        /// constructor leaves EntidadeVisual null.
        /// </summary>
        public EntidadeVisualEventArgs(EntidadeVisual entidadeVisual)
        {
            this.EntidadeVisual = entidadeVisual;
            Entidade = entidadeVisual.Entidade;
        }
    }
}
