/*
 * Ways to group log records: timeline, month, weekday or hour.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum AgrupamentoRegistrosLog
    {
        Timeline,
        Mes,
        DiaDaSemana,
        Hora,
    }
}
