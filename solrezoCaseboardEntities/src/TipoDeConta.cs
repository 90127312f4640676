/*
 * Bank account types: checking, savings, investment or other, numbered from zero.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoDeConta
    {
        Corrente,
        Poupanca,
        Investimento,
        Outros
    }
}
