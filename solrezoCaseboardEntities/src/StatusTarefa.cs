/*
 * Task states, implicitly numbered from EmEspera (0) to FinalizadaComAtraso (8); TarefaCalendario
 * maps each to a label and a colour.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum StatusTarefa : int
    {
        EmEspera,
        EmDia,
        Atrasada,
        Cancelada,
        Finalizada,
        Pausada,
        Vencendo,
        EmEsperaGateway,
        FinalizadaComAtraso
    }
}
