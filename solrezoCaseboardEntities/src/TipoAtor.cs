/*
 * Actor is internal (0) or external (1), implicitly numbered.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoAtor
    {
        Interno,
        Externo
    };
}
