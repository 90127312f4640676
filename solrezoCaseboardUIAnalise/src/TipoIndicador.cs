/*
 * Serializable indicator kinds over entities, links, and links from, to, or from-and-to.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    [Serializable]
    public enum TipoIndicador
    {
        Entidades,
        Ligacoes,
        LigacoesDe,
        LigacoesPara,
        LigacaoesDePara,
    }
}
