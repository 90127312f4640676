/*
 * Recursive node wrapping an EntidadeVisual, with its level, widths, left offset and child nodes.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class EntidadeArvore
    {
        public EntidadeVisual EntidadeVisual { get; set; }
        public int NivelArvore { get; set; }
        public double LarguraEntidade { get; set; }
        public double LarguraFilhos { get; set; }
        public string Etiqueta { get; set; }
        public double LeftReferencia { get; set; }
        /// <summary>
        /// Starts as an empty list, so children can be added without a null check.
        /// </summary>
        public List<EntidadeArvore> EntidadesFilhas { get; set; } = new();
    }
}
