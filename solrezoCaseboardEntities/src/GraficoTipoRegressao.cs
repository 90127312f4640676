/*
 * Chart regression types, with Nenhuma first and thus the default 0.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GraficoTipoRegressao
    {
        Nenhuma,
        Linear,
        Exponencial,
        Potencia,
        Logaritmica,
        Polinomial
    }
}
