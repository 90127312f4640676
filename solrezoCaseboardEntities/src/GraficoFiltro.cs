/*
 * Chart filters: none, values above or below X, or top or bottom X.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GraficoFiltro
    {
        SemFiltro,
        MaiorQueX,
        MenorQueX,
        XMaiores,
        XMenores
    }
}
