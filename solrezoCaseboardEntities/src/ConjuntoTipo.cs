/*
 * Selects which records of a set: new, changed, ignored or all.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum ConjuntoTipo
    {
        Novos,
        Alterados,
        Ignorados,
        Tudo
    }
}
