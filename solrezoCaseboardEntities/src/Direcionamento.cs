/*
 * Direction with fixed values: none 0, right to left 1, left to right 2.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum Direcionamento : int
    {
        Nenhum = 0,
        DireitaParaEsquerda = 1,
        EsquerdaParaDireita = 2
    }
}
