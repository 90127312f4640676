/*
 * Three simple shapes with explicit values: circle 0, square 1, triangle 2.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum FormaSimplificada : int
    {
        Circulo = 0,
        Quadrado = 1,
        Triangulo = 2
    };
}
