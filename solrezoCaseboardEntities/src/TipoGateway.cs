/*
 * Gateway kinds in a flow: parallel 0, exclusive 1, inclusive 2.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoGateway : int
    {
        Paralelo,
        Exclusivo,
        Inclusivo
    }
}
