/*
 * Three serializable alignments with fixed numbers: left 0, right 1, centred 2.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum Alinhamento : int
    {
        Esquerda = 0,
        Direita = 1,
        Centralizado = 2
    }
}
