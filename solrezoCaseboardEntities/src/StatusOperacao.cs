/*
 * Operation states: waiting, started, finished, paused or cancelled.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum StatusOperacao:int
    {
        EmEspera,
        Iniciado,
        Finalizado,
        Pausado,
        Cancelado
    }
}
