/*
 * Recursive node wrapping an EntidadeVisual, with its level, heights, a side label and child
 * nodes.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise;
public class EntidadeMapaMental {
    public EntidadeVisual EntidadeVisual { get; set; }
    public int NivelMapaMental { get; set; }
    public double AlturaEntidade { get; set; }
    public double AlturaFilhos { get; set; }
    public double AlturaFilhosSemDistanciamento { get; set; }
    public string Etiqueta { get; set; }
    public string Lado { get; set; }

    /// <summary>
    /// Starts as an empty list, so children can be added without a null check.
    /// </summary>
    public List<EntidadeMapaMental> EntidadesFilhas { get; set; } = new();
}
