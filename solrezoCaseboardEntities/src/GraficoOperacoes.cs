/*
 * Chart operations: mean, median, mode, standard deviation, five regression fits, and sum, maximum
 * and minimum adornments.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GraficoOperacoes
    {
        Media,
        Mediana,
        Moda,
        DesvioPadrao,
        RegressaoLinear,
        RegressaoExponecial,
        RegressaoPower,
        RegressaoLogaritmica,
        RegressaoPolinomial,
        GraficoAdornmentEstatisticaSoma,
        GraficoAdornmentEstatisticaMaximo,
        GraficoAdornmentEstatisticaMinimo,
    }
}
