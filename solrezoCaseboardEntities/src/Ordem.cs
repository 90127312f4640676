/*
 * Sort order with fixed values: ascending 0, descending 1.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum Ordem : int
    {
        Crescente = 0,
        Decrescente = 1
    }
}
