/*
 * Recursive node wrapping an EntidadeVisual, with its level, its own and its children's heights,
 * and child nodes.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise;
public class EntidadeIdentacao {
    public EntidadeVisual EntidadeVisual { get; set; }
    public int NivelIdentacao { get; set; }
    public double AlturaEntidade { get; set; }
    public double AlturaFilhos { get; set; }
    public string Etiqueta { get; set; }

    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public List<EntidadeIdentacao> EntidadesFilhas { get; set; } = new();
}
