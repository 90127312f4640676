/*
 * Involvement kinds: target, involved party or case, numbered from zero.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoEnvolvimento
    {
        Alvo,
        Envolvido,
        Caso
    };
}
