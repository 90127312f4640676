/*
 * Case states, implicitly numbered from EmDia (0) to EmFinalizacao (8).
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum StatusCaso : int
    {
        EmDia,
        Atrasado,
        Cancelado,
        Finalizado,
        Pausado,
        Vencendo,
        FinalizadoComAtraso,
        Arquivado,
        EmFinalizacao
    }
}
