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
        Todas,
        // The integrated-base explode's link filters (ExplodirHelper.BasesIntegradas): links searchable in their base, links
        // with either end searchable (to or from the case board), and links with exactly one end searchable.
        BaseToBase,
        BaseToCaseboard,
        CaseboardToBase,
        Ent1derivada,
        Ent2derivada
    }
}
