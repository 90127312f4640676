using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Chart kinds of the chart tool (Grafico.ConfiguracoesGrafico.TipoGrafico).
    /// </summary>
    [Serializable]
    public enum TiposGraficos
    {
        Colunas,
        Barras,
        Dispersao,
        Pizza,
        Rosca,
        Piramide,
        Funil,
        Linhas,
        Curvas,
        Degraus,
        AreaCurva,
        AreaLinha,
        AreaDegrau,
        ColunasEmpilhadas,
        BarrasEmpilhadas,
        AreasEmpilhadas,
        ColunasEmpilhadas100,
        BarrasEmpilhadas100,
        AreasEmpilhadas100,
        GraficoColunaSimples,
        GraficoColunaAgrupada,
        GraficoLinhaSimples,
        GraficoLinhaMultipla,
        GraficoAreaMultipla,
        GraficoAreaSimples,
        GraficoBarraHorizontalSimples,
        GraficoPizzaSimples,
        GraficoPizzaMultipla,
        GraficoBolhaPorColuna,
        GraficoBolhaPorLinha,
        GraficoBolhaPorArea,
        GraficoBolhaPorBarraHorizontal,
        GraficoBolhaPorColunaLinhaDuploEixo,
        GraficoBolhaPorColunaAreaDuploEixo,
        GraficoBolhaPorLinhaAreaDuploEixo,
        GraficoBolhaPorLinhaLinhaDuploEixo,
        GraficoBolhaPorLinhaColunaDuploEixo,
        GraficoBolhaPorLinhaAreaDuploEixoCombinado,
        HistogramaValores,
        Histograma,
        PieChart,
        FunilPositivo,
        FunilInvertido,
        LinhasMultiplas,
        LinhasSimples,
        DispersaoPontos,
        Treemap,
        BoxPlot,
        VioolinPlot,
        ScatterBoxPlot,
        StackedBarraHorizontal,
        StackedAreaPorcentagem,
        StackedColunaPorcentagem,
        StackedColunaVertical,
        StackedBarraVertical
    }
}
