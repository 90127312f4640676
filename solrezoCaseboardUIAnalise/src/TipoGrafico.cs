/*
 * Chart types: column, bar and pie.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum TipoGrafico
    {
        Colunas,
        Barras,
        Pizza
    }
}
