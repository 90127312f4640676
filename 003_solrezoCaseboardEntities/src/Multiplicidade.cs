using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Unica = 0 is the default.
    /// </summary>
    [Serializable]
    public enum Multiplicidade : int
    {
        Unica,
        Multipla,
        Direcionada,
        UnicaComSoma,
        DirecionadaComSoma,
        // Any multiplicity: the explode's "no filter" (ItensRelacionados, ExplodirHelper).
        Todas
    }
}
