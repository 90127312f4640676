/*
 * Case outcomes, from DentroDoPrazo (0) to Atrasado (4), implicitly numbered.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum ConclusaoDoCaso : int
    {
        DentroDoPrazo,
        Pausado,
        Cancelado,
        Encerrado,
        Atrasado
    };
}
