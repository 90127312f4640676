namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Implicit values follow order; the Perc variants sit right after their base aggregate, so
    /// group new aggregates the same way.
    /// </summary>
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
        SemestreAno
    }
}
