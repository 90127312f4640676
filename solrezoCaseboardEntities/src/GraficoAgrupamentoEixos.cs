/*
 * Lists how a chart axis groups or aggregates values: counts and sums with percentage variants,
 * the mean, date and time buckets, exact values, intervals and summary statistics. Nenhum sits
 * mid-list at 24, so it is not the default 0.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GraficoAgrupamentoEixos
    {
        Contagem,
        ContagemPerc,
        ContagemPercGrupo,
        ContagemPercGeral,
        Soma,
        SomaPerc,
        SomaPercGrupo,
        SomaPercGeral,
        Media,
        Data,
        Hora,
        Dia,
        DiaSemana,
        Mes,
        Ano,
        HoraDia,
        DiaMes,
        MesAno,
        Bimestre,
        BimestreAno,
        Trimestre,
        TrimestreAno,
        Semestre,
        SemestreAno,
        Nenhum,
        ValorExato,
        Valor,
        Intervalos,
        CategoriaDerivada,
        DataExata,
        MEDIANA,
        DESVIO_PADRAO,
        VARIANCIA,
        PERCENTIL_25,
        PERCENTIL_50,
        PERCENTIL_75
    }
}
