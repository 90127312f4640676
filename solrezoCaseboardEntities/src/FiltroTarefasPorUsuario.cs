/*
 * Filters for a user's tasks, by state and by whether they finished on time.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum FiltroTarefasPorUsuario
    {
        TodasAsTarefas,
        Atuais,
        ConcluidasDentroDoPrazo,
        ConcluidasForaDoPrazo,
        Vencendo,
        Atrasadas,
        Pausadas
    }
}
