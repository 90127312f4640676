/*
 * Period units with fixed values: hours 0, days 1, weeks 2, months 3.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoPeriodo : int
    {
        Horas = 0,
        Dias = 1,
        Semanas = 2,
        Meses = 3
    }
}
