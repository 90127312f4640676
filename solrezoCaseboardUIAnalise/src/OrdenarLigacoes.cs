/*
 * Pairs a LigacaoVisual with a DateTime.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise;
public class OrdenarLigacoes {
    public LigacaoVisual ligacao;
    /// <summary>
    /// Defaults to a fixed value instead of default(DateTime).
    /// </summary>
    public DateTime dataHora = new DateTime(2100, 12, 31);
}
