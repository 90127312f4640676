/*
 * Date grouping units, from day and weekday up to year and month-year.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum FiltroAgrupamentoData
    {
        Dia,
        DiaDaSemana,
        Mes,
        Bimestre,
        Trimestre,
        Semestre,
        Ano,
        MesAno
    }
}
