/*
 * Rebuilds a Syncfusion chart from the settings object kept in its Tag and reads back what the
 * chart currently shows. GetObjetosGraficoPrincipal looks at the chart's first series to recover
 * its value list, its ListaObjetos and the matching TiposGraficos. InverterSerie swaps the first
 * and second x-axis series settings and then calls RemontarGrafico. RemontarGrafico clears the
 * chart's operations, picks one of four build routines from the x and y axis settings, processes
 * the calculated values, recalculates the operations, reapplies the visual settings and forces a
 * layout pass. All steps share the ConfiguracoesGrafico found in the chart's Tag, and the
 * AbrindoPropriedades flag blocks rebuilding.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Binding = System.Windows.Data.Binding;
using Brushes = System.Windows.Media.Brushes;
using LinearGradientBrush = System.Windows.Media.LinearGradientBrush;
using System.Windows.Data;
using System.Windows.Markup;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using TextBox = System.Windows.Controls.TextBox;

namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Lógica interna para GraficoMain.xaml
/// </summary>
public partial class GraficoMain : ChromelessWindow
{
    /// <summary>
    /// Returns the data list, the object list and the chart type of the chart's first series only,
    /// so any later series are ignored. First() throws if the chart has no series. Each `as` cast
    /// gives null when ItemsSource is not a List&lt;ValoresGrafico&gt;.
    /// </summary>
    private static (List<ValoresGrafico>, object, TiposGraficos) GetObjetosGraficoPrincipal(SfChart graficoOrigem)
    {
        // Cases are tested from top to bottom, and the first type that matches decides the result.
        switch (graficoOrigem.Series.First())
        {
            case SerieColunas serieColunas:
                {
                    var valoresGrafico = serieColunas.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieColunas.ListaObjetos, TiposGraficos.Colunas);
                }
            case SerieBarras serieBarras:
                {
                    var valoresGrafico = serieBarras.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieBarras.ListaObjetos, TiposGraficos.Barras);
                }
            case SerieDispersao serieDispersao:
                {
                    var valoresGrafico = serieDispersao.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieDispersao.ListaObjetos, TiposGraficos.Dispersao);
                }
            case SeriePizza seriePizza:
                {
                    var valoresGrafico = seriePizza.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, seriePizza.ListaObjetos, TiposGraficos.Pizza);
                }
            case SerieRosca serieRosca:
                {
                    var valoresGrafico = serieRosca.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieRosca.ListaObjetos, TiposGraficos.Rosca);
                }
            case SeriePiramide seriePiramide:
                {
                    var valoresGrafico = seriePiramide.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, seriePiramide.ListaObjetos, TiposGraficos.Piramide);
                }
            case SerieFunil serieFunil:
                {
                    var valoresGrafico = serieFunil.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieFunil.ListaObjetos, TiposGraficos.Funil);
                }
            case SerieLinhas serieLinhas:
                {
                    var valoresGrafico = serieLinhas.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieLinhas.ListaObjetos, TiposGraficos.Linhas);
                }
            case SerieCurvas serieCurvas:
                {
                    var valoresGrafico = serieCurvas.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieCurvas.ListaObjetos, TiposGraficos.Curvas);
                }
            case SerieDegraus serieDegraus:
                {
                    var valoresGrafico = serieDegraus.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieDegraus.ListaObjetos, TiposGraficos.Degraus);
                }
            case SerieAreaCurva serieAreaCurva:
                {
                    var valoresGrafico = serieAreaCurva.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieAreaCurva.ListaObjetos, TiposGraficos.AreaCurva);
                }
            case SerieAreaLinha serieAreaLinha:
                {
                    var valoresGrafico = serieAreaLinha.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieAreaLinha.ListaObjetos, TiposGraficos.AreaLinha);
                }
            case SerieAreaDegrau serieAreaDegrau:
                {
                    var valoresGrafico = serieAreaDegrau.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieAreaDegrau.ListaObjetos, TiposGraficos.AreaDegrau);
                }
            case SerieColunasEmpilhadas serieColunasEmpilhadas:
                {
                    var valoresGrafico = serieColunasEmpilhadas.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieColunasEmpilhadas.ListaObjetos, TiposGraficos.ColunasEmpilhadas);
                }
            case SerieBarrasEmpilhadas serieBarrasEmpilhadas:
                {
                    var valoresGrafico = serieBarrasEmpilhadas.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieBarrasEmpilhadas.ListaObjetos, TiposGraficos.BarrasEmpilhadas);
                }
            case SerieAreasEmpilhadas serieAreasEmpilhadas:
                {
                    var valoresGrafico = serieAreasEmpilhadas.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieAreasEmpilhadas.ListaObjetos, TiposGraficos.AreasEmpilhadas);
                }
            // For the three 100% stacked types, the values come from the wrapper object stored in
            // the series' Tag, not from the series itself. If that Tag holds any other type, the
            // `as` cast gives null and the next line throws a NullReferenceException.
            case StackingColumn100Series stackingColumn100Series:
                {
                    var serieColunasEmpilhadas100 = stackingColumn100Series.Tag as SerieColunasEmpilhadas100;
                    var valoresGrafico = serieColunasEmpilhadas100.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieColunasEmpilhadas100.ListaObjetos,
                        TiposGraficos.ColunasEmpilhadas100);
                }
            case StackingBar100Series stackingBar100Series:
                {
                    var serieBarrasEmpilhadas100 = stackingBar100Series.Tag as SerieBarrasEmpilhadas100;
                    var valoresGrafico = serieBarrasEmpilhadas100.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieBarrasEmpilhadas100.ListaObjetos,
                        TiposGraficos.BarrasEmpilhadas100);
                }
            case StackingArea100Series stackingArea100Series:
                {
                    var serieAreasEmpilhadas100 = stackingArea100Series.Tag as SerieAreasEmpilhadas100;
                    var valoresGrafico = serieAreasEmpilhadas100.ItemsSource as List<ValoresGrafico>;
                    return (valoresGrafico, serieAreasEmpilhadas100.ListaObjetos,
                        TiposGraficos.AreasEmpilhadas100);
                }
        }

        // A series of any type not listed above gives null lists marked as Colunas. Callers must
        // check for null instead of trusting the type.
        return (null, null, TiposGraficos.Colunas);
    }

    /// <summary>
    /// Swaps the object, the model attribute and the grouping of the first and second x-axis
    /// series, then rebuilds the chart with its current type. Any failure, including a Tag that is
    /// not a ConfiguracoesGrafico, is shown in a message box with the exception text.
    /// </summary>
    private void InverterSerie(SfChart grafico)
    {
        try
        {
            var configuracoesGrafico = (ConfiguracoesGrafico)grafico.Tag;
            //obtem os valores do eixo x da primeira serie
            var objetoEixoXPrimeiroSerie = configuracoesGrafico.ObjetoEixoXPrimeiraSerie;
            // All six values are read before any assignment, so the swap keeps both sides. If each
            // field were written straight from its partner, the first series' values would be
            // overwritten before they could be copied.
            var atributoModeloEixoXPrimeriaSerie = configuracoesGrafico.AtributoModeloEixoXPrimeriaSerie;
            var agrupamentoEixoXPrimeriaSerie = configuracoesGrafico.AgrupamentoEixoXPrimeriaSerie;
            //obtem os valores do eixo x da segunda serie
            var objetoEixoXSegundaSerie = configuracoesGrafico.ObjetoEixoXSegundaSerie;
            var atributoModeloEixoXSegundaSerie = configuracoesGrafico.AtributoModeloEixoXSegundaSerie;
            var agrupamentoEixoXSegundaSerie = configuracoesGrafico.AgrupamentoEixoXSegundaSerie;

            //troca os eixos
            configuracoesGrafico.ObjetoEixoXPrimeiraSerie = objetoEixoXSegundaSerie;
            configuracoesGrafico.AtributoModeloEixoXPrimeriaSerie = atributoModeloEixoXSegundaSerie;
            configuracoesGrafico.AgrupamentoEixoXPrimeriaSerie = agrupamentoEixoXSegundaSerie;
            configuracoesGrafico.ObjetoEixoXSegundaSerie = objetoEixoXPrimeiroSerie;
            configuracoesGrafico.AtributoModeloEixoXSegundaSerie = atributoModeloEixoXPrimeriaSerie;
            configuracoesGrafico.AgrupamentoEixoXSegundaSerie = agrupamentoEixoXPrimeriaSerie;

            // The stored TipoGrafico is passed back in, so the chart keeps its type and only the
            // axes change. While AbrindoPropriedades is true, this call returns at once and the
            // swapped settings are stored but not drawn.
            RemontarGrafico(grafico, configuracoesGrafico.TipoGrafico);
        }
        catch (Exception e)
        {
            CbMessageBox.Show(e.Message);
        }
    }

    /// <summary>
    /// Rebuilds the chart's series from its ConfiguracoesGrafico and records tipoGrafico in it. Set
    /// criandoGrafico to true to rebuild even while AbrindoPropriedades is set.
    /// </summary>
    public void RemontarGrafico(SfChart grafico, TiposGraficos tipoGrafico, bool criandoGrafico = false)
    {
        try
        {
            // While the properties are being opened, a rebuild is skipped unless the chart is
            // being created. Nothing is changed in that case, not even TipoGrafico.
            if (AbrindoPropriedades && !criandoGrafico)
                return;

            // Operations are removed before the series are rebuilt and recalculated after the new
            // values are processed. That way they are worked out from the new data and not from
            // the old series.
            RemoveOperacoes(grafico);
            var configuracoesGrafico = (ConfiguracoesGrafico)grafico.Tag;
            // The type is stored before building, so the builders and any later InverterSerie see
            // it. The branch below picks a builder from which settings are set. With no second x
            // series and no y object it uses MontarGraficoComUmaSerieEixoX. With no second x
            // series but a y object it uses MontarGraficoEixoYComUmaSerieNoEixoX. With a second x
            // series and no y object it uses MontarGraficoComDuasSeriesEixoX. With both set it
            // uses MontarGraficoEixoYComDuasSeriesNoEixoX.
            configuracoesGrafico.TipoGrafico = tipoGrafico;
            //verifica primeiramente se há uma serie no eixo x
            if (configuracoesGrafico.ObjetoEixoXSegundaSerie == null)
                if (configuracoesGrafico.ObjetoEixoY == null)
                    MontarGraficoComUmaSerieEixoX(grafico);
                else
                    MontarGraficoEixoYComUmaSerieNoEixoX(grafico);
            else if (configuracoesGrafico.ObjetoEixoY == null)
                MontarGraficoComDuasSeriesEixoX(grafico);
            else
                MontarGraficoEixoYComDuasSeriesNoEixoX(grafico);

            //calcula os valores e processa
            ProcessarValoresCalculadosGrafico(grafico);

            // This runs after ProcessarValoresCalculadosGrafico, so the operations work on the
            // values that were just calculated.
            RecalcularOperacoes(grafico);

            //aplica as configurações visuais no grafico
            AplicarConfiguracoesVisuaisNoGrafico(grafico, configuracoesGrafico);

            // This forces a WPF layout pass now and marks the measure as invalid. The rebuilt
            // series then show at their new size without waiting for another layout trigger.
            grafico.UpdateLayout();
            grafico.InvalidateMeasure();
        }
        catch (Exception)
        {
            // Every exception shows the same "no chart selected" label, whatever the real cause
            // was. For example, a null Tag fails when TipoGrafico is assigned and also ends here.
            CbMessageBox.Show(Lang.Label("Nenhum_grafico_selecionado"),
                Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
        }
    }

    /// <summary>
    /// Looks up the resource from grdGraficos up through its parents. WPF's FindResource throws if
    /// the key is not found, and the `as` cast gives null if the resource is not a DataTemplate.
    /// </summary>
    private DataTemplate GetTooltip() =>
        grdGraficos.FindResource("tooltipTemplate") as DataTemplate;
}
