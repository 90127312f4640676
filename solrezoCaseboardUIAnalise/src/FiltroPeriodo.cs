/*
 * Period filter choices for the last 7 or last 30 days.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum FiltroPeriodo
    {
        Ultimos7Dias,
        Ultimos30Dias
    }
}
