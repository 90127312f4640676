/*
 * Rebuilds the series of a Syncfusion SfChart after its values have been aggregated, with one
 * method per mode: count, sum, mean, and count or sum shown as percentages. Each method reads the
 * ConfiguracoesGrafico in the chart's Tag and the ValoresGrafico data in each series' Tag. It may
 * filter or convert those values, then removes the old series and calls CriarSerieParaGrafico with
 * the same label. The percentage methods first write ValorYCalculado on the existing value objects
 * and end with SetSufixoPercentualGrafico, while the count, sum and mean methods end with
 * RemoveSufixoGrafico. One count path trims rendered column segments in place instead of
 * rebuilding series.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        #region MÉTODOS

        /// <summary>
        /// Applies the chart's filter to count values. When ValorFiltro is positive, it works on
        /// already rendered segments by chart type, and only the Colunas case changes anything.
        /// Otherwise each series is filtered and rebuilt.
        /// </summary>
        private void ProcessarValoresContagem(SfChart grafico)
        {
            // The loop in the else branch walks this snapshot, so removing series from
            // grafico.Series inside it does not disturb the enumeration.
            List<ChartSeries> listaSeries = grafico.Series.ToList();
            // A direct cast, so the chart's Tag must hold a ConfiguracoesGrafico or an
            // InvalidCastException is thrown.
            ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

            if (config.ValorFiltro > 0)
            {
                List<double> listaTopValores = new List<double>();

                switch (config.TipoGrafico)
                {
                    case TiposGraficos.Barras:

                        listaTopValores = new List<double>();

                        foreach (SerieBarras s in grafico.Series)
                        {
                        }

                        foreach (SerieBarras s in grafico.Series)
                        {
                        }
                        break;

                    case TiposGraficos.Colunas:

                        listaTopValores = new List<double>();

                        // Collects the distinct Y values across every series and keeps only the
                        // ValorFiltro largest. For example, with ValorFiltro 2 and values 5, 9, 5,
                        // 7, the list goes [5], [9, 5], [9, 5], [9, 7].
                        foreach (SerieColunas s in grafico.Series)
                        {
                            foreach (ColumnSegment segmento in s.ChartSegmentsCollection)
                            {
                                if (!listaTopValores.Any(x => x == segmento.YData))
                                {
                                    listaTopValores.Add(segmento.YData);
                                }
                                // Trimming after each addition keeps the list at most ValorFiltro
                                // long, and values are kept distinct. If 9 appears twice, every
                                // segment showing 9 survives, so more than ValorFiltro segments
                                // can remain.
                                listaTopValores = listaTopValores.OrderByDescending(x => x).Take((int)config.ValorFiltro).ToList();
                            }
                        }

                        foreach (SerieColunas s in grafico.Series)
                        {
                            // Segments are removed from ChartSegmentsCollection below, so the loop
                            // runs over this copy; the copy also gives stable indexes for the
                            // adornment match.
                            var segmentos = s.ChartSegmentsCollection.ToList();
                            foreach (ColumnSegment segmento in segmentos)
                            {
                                if (!listaTopValores.Contains(segmento.YData))
                                {
                                    // The adornment index is the segment's position in the copy,
                                    // which does not shift as earlier segments are removed.
                                    foreach (ChartAdornment dec in s.Adornments.ToList().Where(ad => ad.SegmentIndex == segmentos.IndexOf(segmento)))
                                    {
                                        // Removes the labels drawn for the segment before the
                                        // segment itself, so no adornment is left pointing at a
                                        // segment that is gone.
                                        s.Adornments.Remove(dec);
                                    }
                                    s.ChartSegmentsCollection.Remove(segmento);
                                }
                            }
                        }
                        break;

                    case TiposGraficos.HistogramaValores:
                    case TiposGraficos.Histograma:
                    case TiposGraficos.PieChart:
                    case TiposGraficos.FunilPositivo:
                    case TiposGraficos.FunilInvertido:
                    case TiposGraficos.LinhasMultiplas:
                    case TiposGraficos.LinhasSimples:
                    case TiposGraficos.DispersaoPontos:
                    case TiposGraficos.Treemap:
                    case TiposGraficos.BoxPlot:
                    case TiposGraficos.VioolinPlot:
                    case TiposGraficos.ScatterBoxPlot:
                    case TiposGraficos.StackedBarraHorizontal:
                    case TiposGraficos.StackedAreaPorcentagem:
                    case TiposGraficos.StackedColunaPorcentagem:
                    case TiposGraficos.StackedColunaVertical:
                    case TiposGraficos.StackedBarraVertical:
                    default:
                        break;
                }
            }
            else
            {
                foreach (ChartSeries serie in listaSeries)
                {
                    List<ValoresGrafico> valores = new List<ValoresGrafico>();
                    // A series Tag may hold either a whole list or a single ValoresGrafico. A
                    // single value is wrapped into a one-element list so the filters below can
                    // treat both alike.
                    if (serie.Tag is List<ValoresGrafico>)
                    {
                        valores = serie.Tag as List<ValoresGrafico>;
                    }
                    else
                    {
                        valores.Add(serie.Tag as ValoresGrafico);
                    }
                    // The label is read before the series is removed, so the rebuilt series keeps
                    // the same name.
                    string label = serie.Label;

                    switch (config.Filtro)
                    {
                        case GraficoFiltro.MaiorQueX:
                            valores = valores.Where(x => x.ValorYContagem >= config.ValorFiltro).ToList();
                            break;
                        case GraficoFiltro.MenorQueX:
                            valores = valores.Where(x => x.ValorYContagem <= config.ValorFiltro).ToList();
                            break;
                        case GraficoFiltro.XMaiores:
                            // The cast truncates ValorFiltro, so 3.7 keeps three values. The order
                            // is by descending count, so the rebuilt series lists the largest
                            // values first.
                            valores = valores.OrderByDescending(x => x.ValorYContagem).Take((int)config.ValorFiltro).ToList();
                            break;
                        case GraficoFiltro.XMenores:
                            valores = valores.OrderBy(x => x.ValorYContagem).Take((int)config.ValorFiltro).ToList();
                            break;
                        default:
                            break;
                    }

                    // The old series is removed before CriarSerieParaGrafico is called, so the
                    // chart does not show both the old and the filtered version.
                    grafico.Series.Remove(serie);

                    // The second list is built from the already filtered values, so it stays
                    // aligned one to one, in the same order, with the values passed before it.
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x => x.ListaObjetos).ToList(), label, RetornaStringTipoAgrupamentoEixoY(config));
                }
            }

            RemoveSufixoGrafico(grafico);

        }

        /// <summary>
        /// Same filtering as the count path, but on ValorYSoma and with no ValorFiltro check. For
        /// example, sums 10, 40, 25 with XMaiores and ValorFiltro 2 are rebuilt as 40, 25.
        /// </summary>
        private void ProcessarValoresSoma(SfChart grafico)
        {
            List<ChartSeries> listaSeries = grafico.Series.ToList();
            ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

            foreach (ChartSeries serie in listaSeries)
            {
                // Unlike the count path, this cast requires the Tag to be a List<ValoresGrafico>;
                // a single ValoresGrafico here throws InvalidCastException.
                List<ValoresGrafico> valores = (List<ValoresGrafico>)serie.Tag;
                switch (config.Filtro)
                {
                    case GraficoFiltro.MaiorQueX:
                        valores = valores.Where(x => x.ValorYSoma >= config.ValorFiltro).ToList();
                        break;
                    case GraficoFiltro.MenorQueX:
                        valores = valores.Where(x => x.ValorYSoma <= config.ValorFiltro).ToList();
                        break;
                    case GraficoFiltro.XMaiores:
                        valores = valores.OrderByDescending(x => x.ValorYSoma).Take((int)config.ValorFiltro).ToList();
                        break;
                    case GraficoFiltro.XMenores:
                        valores = valores.OrderBy(x => x.ValorYSoma).Take((int)config.ValorFiltro).ToList();
                        break;
                    default:
                        break;
                }
                string label = serie.Label;

                grafico.Series.Remove(serie);

                CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x => x.ListaObjetos).ToList(), label, RetornaStringTipoAgrupamentoEixoY(config));
            }

            RemoveSufixoGrafico(grafico);
        }

        /// <summary>
        /// Rebuilds every series from its stored values with no filtering or conversion, so only
        /// the series recreation and the suffix removal change the chart.
        /// </summary>
        private void ProcessarValoresMedia(SfChart grafico)
        {
            List<ChartSeries> listaSeries = grafico.Series.ToList();
            ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

            foreach (ChartSeries serie in listaSeries)
            {
                List<ValoresGrafico> valores = (List<ValoresGrafico>)serie.Tag;
                string label = serie.Label;

                grafico.Series.Remove(serie);

                CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x => x.ListaObjetos).ToList(), label, RetornaStringTipoAgrupamentoEixoY(config));
            }
            RemoveSufixoGrafico(grafico);
        }

        /// <summary>
        /// Expresses each count as a percentage of its own series' total. For example, counts 2, 3,
        /// 5 become 20, 30, 50.
        /// </summary>
        private void ProcessarValoresContagemPercentualCategoria(SfChart grafico)
        {
            List<ChartSeries> listaSeries = grafico.Series.ToList();
            ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;


            foreach (ChartSeries serie in listaSeries)
            {
                List<ValoresGrafico> valores = (List<ValoresGrafico>)serie.Tag;

                foreach (ValoresGrafico valor in valores)
                {
                    // The series total is summed again for each value. All values in the series
                    // still see the same denominator, because only ValorYCalculado is written and
                    // ValorYContagem stays unchanged.
                    valor.ValorYCalculado = (valor.ValorYContagem * 100) / valores.Sum(x => x.ValorYContagem);
                }

                string label = serie.Label;

                grafico.Series.Remove(serie);

                CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x => x.ListaObjetos).ToList(), label, RetornaStringTipoAgrupamentoEixoY(config));
            }

            // Runs once, after every series has been rebuilt with percentage values.
            SetSufixoPercentualGrafico(grafico);
        }

        /// <summary>
        /// Expresses each count as a percentage of the total for its display label across all
        /// series. For example, label A with count 1 in one series and 3 in another totals 4,
        /// giving 25 and 75.
        /// </summary>
        private void ProcessarValoresContagemPercentualGrupo(SfChart grafico)
        {
            List<ChartSeries> listaSeries = grafico.Series.ToList();
            ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

            // Keyed by the text of ValorLabelExibicao, so distinct objects that print the same
            // text share one total.
            Dictionary<string, double> totalGrupos = new Dictionary<string, double>();

            // The first pass must finish over every series before any percentage is computed,
            // because each label's total can draw on any series.
            foreach (ChartSeries serie in listaSeries)
            {
                List<ValoresGrafico> valores = (List<ValoresGrafico>)serie.Tag;

                foreach (ValoresGrafico valor in valores)
                {
                    if (!totalGrupos.ContainsKey(valor.ValorLabelExibicao.ToString()))
                    {
                        totalGrupos[valor.ValorLabelExibicao.ToString()] = valor.ValorYContagem;
                    }
                    else
                    {
                        totalGrupos[valor.ValorLabelExibicao.ToString()] += valor.ValorYContagem;
                    }
                }
            }

            foreach (ChartSeries serie in listaSeries)
            {
                List<ValoresGrafico> valores = (List<ValoresGrafico>)serie.Tag;

                foreach (ValoresGrafico valor in valores)
                {
                    // Every label met here was added to totalGrupos in the first pass over the
                    // same lists, so the lookup finds its key.
                    valor.ValorYCalculado = (valor.ValorYContagem * 100) / totalGrupos[valor.ValorLabelExibicao.ToString()];
                }

                string label = serie.Label;

                grafico.Series.Remove(serie);

                CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x => x.ListaObjetos).ToList(), label, RetornaStringTipoAgrupamentoEixoY(config));
            }
            SetSufixoPercentualGrafico(grafico);
        }

        /// <summary>
        /// Expresses each count as a percentage of the total over all series. For example, series
        /// totalling 6 and 4 give 10, so a count of 3 becomes 30.
        /// </summary>
        private void ProcessarValoresContagemPercentualGeral(SfChart grafico)
        {
            List<ChartSeries> listaSeries = grafico.Series.ToList();
            ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

            double totalGeral = 0;

            foreach (ChartSeries serie in listaSeries)
            {
                List<ValoresGrafico> valores = (List<ValoresGrafico>)serie.Tag;

                foreach (ValoresGrafico valor in valores)
                {
                    totalGeral += valor.ValorYContagem;
                }
            }


            // Percentages are computed only after totalGeral holds the sum from every series in
            // the first loop.
            foreach (ChartSeries serie in listaSeries)
            {
                List<ValoresGrafico> valores = (List<ValoresGrafico>)serie.Tag;

                foreach (ValoresGrafico valor in valores)
                {
                    // The values are changed in place on the objects taken from the old series'
                    // Tag, and those same objects are passed to the rebuilt series.
                    valor.ValorYCalculado = (valor.ValorYContagem * 100) / totalGeral;
                }

                string label = serie.Label;

                grafico.Series.Remove(serie);

                CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x => x.ListaObjetos).ToList(), label, RetornaStringTipoAgrupamentoEixoY(config));
            }
            SetSufixoPercentualGrafico(grafico);
        }

        /// <summary>
        /// Same as the count per-category percentage, but on ValorYSoma. For example, sums 50 and
        /// 150 in one series become 25 and 75.
        /// </summary>
        private void ProcessarValoresSomaPercentualCategoria(SfChart grafico)
        {
            List<ChartSeries> listaSeries = grafico.Series.ToList();
            ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;


            foreach (ChartSeries serie in listaSeries)
            {
                List<ValoresGrafico> valores = (List<ValoresGrafico>)serie.Tag;
                foreach (ValoresGrafico valor in valores)
                {
                    // The denominator is the sum over this series only, so each rebuilt series
                    // adds up to 100 on its own.
                    valor.ValorYCalculado = (valor.ValorYSoma * 100) / valores.Sum(x => x.ValorYSoma);
                }
                string label = serie.Label;

                grafico.Series.Remove(serie);

                CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x => x.ListaObjetos).ToList(), label, RetornaStringTipoAgrupamentoEixoY(config));
            }

            SetSufixoPercentualGrafico(grafico);
        }

        #endregion
    }
}
