/*
 * Line dash styles with fixed values, from solid (0) to dash-dot (4).
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum EstiloLinha : int
    {
        LinhaCheia = 0,
        Tracejado = 1,
        Pontilhado = 2,
        PontoTracoPonto = 3,
        TracoPonto = 4
    }
}
