/*
 * End-cap shapes of a theme line, with Nenhum fixed at 0.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum FormaTerminacaoLinhaDeTema
    {
        Nenhum = 0,
        Quadrado = 1,
        Círculo = 2,
        Triangulo = 3
    }
}
