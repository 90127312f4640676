/*
 * Builds the series of a Syncfusion chart whose X axis groups deserialized entities or links by
 * the values of one or two attributes, reading every setting from the ConfiguracoesGrafico stored
 * in the chart's Tag. The one-series path groups the matching objects by the pair returned by
 * AgrupamentoValor and drops groups named in the removal filter. It then turns each group into a
 * count and a percentage, optionally keeps only the top or bottom N, and passes the points to
 * CriarSerieParaGrafico. The two-series path picks a builder according to whether each axis object
 * is an entity model and, for two entity models, whether their names match. Both public paths
 * clear the existing series first, report exceptions through CbMessageBox, and rebuild the legend
 * in a finally block, so the legend is recreated even when building fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using System.Windows.Controls;
using _solrezo.UTILS;
using Color = System.Windows.Media.Color;
using Colors = System.Windows.Media.Colors;

namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Interaction logic for GraficoMain.xaml
/// </summary>
public partial class GraficoMain : ChromelessWindow
{
    #region Montagem Grafico

    /// <summary>
    /// The Tag cast throws if the chart carries no ConfiguracoesGrafico; that exception is caught
    /// below and shown as a message, like any other error in this method.
    /// </summary>
    void MontarGraficoComUmaSerieEixoX(SfChart grafico)
    {
        try
        {
            // Series are cleared first so that redrawing the same chart replaces its series
            // instead of adding to them.
            grafico.Series.Clear();

            var config = (ConfiguracoesGrafico)grafico.Tag;

            var objetoModeloEixoX = config.ObjetoEixoXPrimeiraSerie;
            var atributoModeloEixoX = config.AtributoModeloEixoXPrimeriaSerie;
            var groupSelectedX = config.AgrupamentoEixoXPrimeriaSerie;

            // EixoXCategoria is written back onto the shared configuration object, so later
            // readers of grafico.Tag see the updated description.
            config.EixoXCategoria = GetDescricaoAtributoObjetoModeloXa(config);

            grafico.PrimaryAxis.Header = MontarHeaderPrimeiraSerieEixoX(config);

            // Any axis object that is not an EntidadeModelo is handled by the link branch, which
            // casts it to LigacaoModelo.
            if (objetoModeloEixoX is EntidadeModelo entidadeModeloXa)
            {
                CriarHeaderGrafico(grafico);

                var valores     = new List<ValoresGrafico>();
                // Entities are matched by model Nome, not by reference. The query is lazy and is
                // enumerated once by the foreach below.
                var entidadesXa = EntidadesDesserializadas.Where(ent => ent.Entidade.EntidadeModelo.Nome == entidadeModeloXa.Nome);

                // Each key pairs the grouped value with the number AgrupamentoValor returns. Two
                // groups with the same display text but different numbers therefore stay separate
                // bars.
                var agrupamentoEixoX = new Dictionary<(object, double), List<EntidadeAtributosDesserializados>>();


                foreach (var entidadeDesserializada in entidadesXa)
                {
                    // An entity lacking the attribute gives a null atributoX, so null is passed to
                    // AgrupamentoValor and the entity still lands in whatever group that yields.
                    var atributoX = entidadeDesserializada.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                    var (valorAgrupadoX, valorEcontradoX) = AgrupamentoValor(atributoX?.Valor, groupSelectedX, atributoModeloEixoX);
                    // The removal filter compares the string form of the grouped value. A group
                    // whose text appears in FiltrosRemocao never enters the dictionary and is left
                    // out of the total.
                    if (!(config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorAgrupadoX.ToString())))
                    {
                        if (!agrupamentoEixoX.ContainsKey((valorAgrupadoX, valorEcontradoX)))
                        {
                            agrupamentoEixoX[(valorAgrupadoX, valorEcontradoX)] = new List<EntidadeAtributosDesserializados>();
                        }

                        // The Contains check keeps one entity from being counted twice in the same
                        // group, so each count equals the number of distinct objects.
                        if (!agrupamentoEixoX[(valorAgrupadoX, valorEcontradoX)].Contains(entidadeDesserializada))
                        {
                            agrupamentoEixoX[(valorAgrupadoX, valorEcontradoX)].Add(entidadeDesserializada);
                        }
                    }
                }

                // The total is the number of objects kept after the removal filter. It is summed
                // before the top/bottom filter, so percentages stay relative to all groups. For
                // example, groups of 3 and 1 give 75 and 25 even if only the first is shown.
                var somaTotalGrafico = 0;
                foreach (var kv in agrupamentoEixoX)
                {
                    somaTotalGrafico += kv.Value.Count;
                }

                foreach (var kv in agrupamentoEixoX)
                {
                    // ValorYLabel and ValorYContagem both hold the raw count, and ValorYCalculado
                    // holds the percentage rounded to two decimals. The division runs only when at
                    // least one group exists, so the total is never zero here.
                    var valoresGrafico = new ValoresGrafico
                    {
                        ObjetoModeloLabel = entidadeModeloXa,
                        AtributoModeloLabel = atributoModeloEixoX,
                        ValorLabelExibicao = kv.Key.Item1.ToString(),
                        ValorLabelOriginal = kv.Key.Item2,
                        ListaObjetos = kv.Value.Select(x => x.Entidade).ToList(),
                        ValorYLabel = kv.Value.Count,
                        ValorYContagem = kv.Value.Count,
                        ValorYCalculado = Math.Round(((double)kv.Value.Count * 100 / somaTotalGrafico), 2)
                    };
                    valores.Add(valoresGrafico);
                }

                if (config.Filtro == GraficoFiltro.XMaiores)
                {
                    // ValorFiltro is truncated by the int cast, so 3.7 keeps three groups.
                    // OrderByDescending is stable, which means groups with equal counts keep their
                    // earlier relative order.
                    valores = valores.OrderByDescending(x => x.ValorYLabel).Take((int)config.ValorFiltro).ToList();
                }

                if (config.Filtro == GraficoFiltro.XMenores)
                {
                    valores = valores.OrderBy(x => x.ValorYLabel).Take((int)config.ValorFiltro).ToList();
                }

                // The series is named after the X attribute's display name. The last argument
                // chooses which ValoresGrafico property supplies the Y value.
                CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x => x.ListaObjetos).ToList(), atributoModeloEixoX.NomeExibicao, RetornaStringTipoAgrupamentoEixoY(config));
            }
            else
            {
                // The link branch repeats the entity branch step for step, grouping deserialized
                // links by their model Nome instead.
                var ligacaoModeloXa = objetoModeloEixoX as LigacaoModelo;
                CriarHeaderGrafico(grafico);
                var valores = new List<ValoresGrafico>();


                var ligacoesXa   = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == ligacaoModeloXa.Nome);
                var agrupamentoX = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

                foreach (var atributos in ligacoesXa)
                {
                    // As with entities, a link lacking the attribute passes a null value to
                    // AgrupamentoValor and is still grouped.
                    var atributoX = atributos.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                    var (valorAgrupadoX, valorEcontradoX) = AgrupamentoValor(atributoX?.Valor, groupSelectedX, atributoModeloEixoX);

                    if (!(config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorAgrupadoX.ToString())))
                    {
                        if (!agrupamentoX.ContainsKey((valorAgrupadoX, valorEcontradoX)))
                        {
                            agrupamentoX[(valorAgrupadoX, valorEcontradoX)] = new List<LigacaoAtributosDesserializados>();
                        }

                        if (!agrupamentoX[(valorAgrupadoX, valorEcontradoX)].Contains(atributos))
                        {
                            agrupamentoX[(valorAgrupadoX, valorEcontradoX)].Add(atributos);
                        }
                    }
                }

                // The percentages are based on this link total, computed before the top/bottom
                // filter trims the list.
                var somaTotalGrafico = 0;
                foreach (var kv in agrupamentoX)
                {
                    somaTotalGrafico += kv.Value.Count;
                }

                foreach (var kv in agrupamentoX)
                {
                    var valoresGrafico = new ValoresGrafico
                    {
                        ObjetoModeloLabel = ligacaoModeloXa,
                        AtributoModeloLabel = atributoModeloEixoX,
                        ValorLabelExibicao = kv.Key.Item1.ToString(),
                        ValorLabelOriginal = kv.Key.Item2,
                        ListaObjetos = kv.Value.Select(x => x.Ligacao).ToList(),
                        ValorYLabel = kv.Value.Count,
                        ValorYContagem = kv.Value.Count,
                        ValorYCalculado = Math.Round(((double)kv.Value.Count * 100 / somaTotalGrafico), 2)
                    };

                    valores.Add(valoresGrafico);
                }

                if (config.Filtro == GraficoFiltro.XMaiores)
                {
                    valores = valores.OrderByDescending(x => x.ValorYLabel).Take((int)config.ValorFiltro).ToList();
                }

                if (config.Filtro == GraficoFiltro.XMenores)
                {
                    valores = valores.OrderBy(x => x.ValorYLabel).Take((int)config.ValorFiltro).ToList();
                }

                CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x => x.ListaObjetos).ToList(), atributoModeloEixoX.NomeExibicao, RetornaStringTipoAgrupamentoEixoY(config));
            }

            // The Y-axis label is created only after a successful build, while the legend is
            // rebuilt in finally regardless.
            CriarLabelEixoY(grafico);
        }
        catch (Exception e)
        {
            // Errors are shown to the user and not rethrown, so callers never see a failed build
            // as an exception.
            CbMessageBox.Show(e.Message);
        }
        finally
        {
            CriarLegendaGrafico(grafico);
        }
    }

    /// <summary>
    /// Dispatches on the model kinds of both axis objects. Every combination other than
    /// entity/entity goes to a dedicated builder, and entity/entity is split further by comparing
    /// model names.
    /// </summary>
    void MontarGraficoComDuasSeriesEixoX(SfChart grafico)
    {
        try
        {
            grafico.Series.Clear();

            var configGrafico = (ConfiguracoesGrafico)grafico.Tag;


            // This path takes the category description from the second-series variant, unlike the
            // one-series path, which uses the first.
            configGrafico.EixoXCategoria = GetDescricaoAtributoObjetoModeloXb(configGrafico);
            grafico.PrimaryAxis.Header = MontarHeaderPrimeiraSerieEixoX(configGrafico);

            if (configGrafico.ObjetoEixoXPrimeiraSerie is EntidadeModelo)
            {
                if (configGrafico.ObjetoEixoXSegundaSerie is EntidadeModelo)
                {
                    var entidadeNo = configGrafico.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                    var entidadeNa = configGrafico.ObjetoEixoXSegundaSerie as EntidadeModelo;
                    // Equal model names mean both attributes are read from the same entities. That
                    // is why a single nested grouping can be used for them.
                    if (entidadeNo.Nome == entidadeNa.Nome)
                    {
                        Montar_XaEntidade_XbEntidade_Iguais(grafico);
                    }
                    else
                    {
                        Montar_XaEntidade_XbEntidade_Diferentes(grafico);
                    }
                }
                else
                {
                    Montar_XaEntidade_XbLigacao(grafico);
                }
            }
            else
            {
                if (configGrafico.ObjetoEixoXSegundaSerie is EntidadeModelo)
                {
                    Montar_XaLigacao_XbEntidade(grafico);
                }
                else
                {
                    Montar_XaLigacao_XbLigacao(grafico);
                }
            }

            var pageGrafico = ObjetoVisualHelper.LocalizarParent<UCGrafico>(grafico);

            CriarLabelEixoY(grafico);
        }
        catch (Exception e)
        {
            // This catch also receives exceptions rethrown by the Montar_ builders, such as
            // Montar_XaEntidade_XbEntidade_Iguais.
            CbMessageBox.Show(e.Message);
        }
        finally
        {
            // The legend is set to null before CriarLegendaGrafico runs, so the new legend starts
            // from an empty slot.
            grafico.Legend = null;
            CriarLegendaGrafico(grafico);
        }
    }

    /// <summary>
    /// Handles both axes on the same entity model. Entities are grouped by the first attribute, and
    /// each of those groups is split by the second attribute. Every first-attribute group becomes
    /// one series, and its second-attribute subgroups become the points.
    /// </summary>
    void Montar_XaEntidade_XbEntidade_Iguais(SfChart grafico)
    {
        try
        {
            var config              = (ConfiguracoesGrafico)grafico.Tag;
            var entidadeModeloXa    = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
            var entidadeModeloXb    = config.ObjetoEixoXSegundaSerie as EntidadeModelo;
            var atributoModeloXa    = config.AtributoModeloEixoXPrimeriaSerie;
            var atributoModeloXb    = config.AtributoModeloEixoXSegundaSerie;
            var groupSelectedXa     = config.AgrupamentoEixoXPrimeriaSerie;
            var groupSelectedXb     = config.AgrupamentoEixoXSegundaSerie;
            var entidadesXa         = EntidadesDesserializadas.Where(ent => ent.Entidade.EntidadeModelo.Nome == entidadeModeloXa.Nome);
            // Unlike the inner grouping below, this first-attribute grouping applies no removal
            // filter.
            var agrupamentoEixoXa   = new Dictionary<(object, double), List<EntidadeAtributosDesserializados>>();

            foreach (var entidadeDesserializada in entidadesXa)
            {
                var atributo = entidadeDesserializada.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                var (valorAgrupadoX, valorEcontradoX) = AgrupamentoValor(atributo?.Valor, groupSelectedXa, atributoModeloXa);
                if (!agrupamentoEixoXa.ContainsKey((valorAgrupadoX, valorEcontradoX)))
                {
                    agrupamentoEixoXa[(valorAgrupadoX, valorEcontradoX)] = new List<EntidadeAtributosDesserializados>();
                }

                if (!agrupamentoEixoXa[(valorAgrupadoX, valorEcontradoX)].Contains(entidadeDesserializada))
                {
                    agrupamentoEixoXa[(valorAgrupadoX, valorEcontradoX)].Add(entidadeDesserializada);
                }
            }

            // todasSeries gathers every second-attribute key in first-seen order. It is used both
            // to pad the series and to order their points.
            var todasSeries            = new List<(object, double)>();
            var dicionarioSerieDuasSeries = new Dictionary<(object, double), Dictionary<(object, double), List<EntidadeAtributosDesserializados>>>();
            foreach (var init in agrupamentoEixoXa)
            {
                if (!dicionarioSerieDuasSeries.ContainsKey(init.Key))
                {
                    dicionarioSerieDuasSeries[init.Key] = new Dictionary<(object, double), List<EntidadeAtributosDesserializados>>();
                }
            }

            foreach (var kv in agrupamentoEixoXa)
            {
                var episodioSeriesDicionario = new Dictionary<(object, double), List<EntidadeAtributosDesserializados>>();

                foreach (var entidadeDesserializada in kv.Value)
                {
                    var atributo = entidadeDesserializada.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);
                    var (valorAgrupado, valorEcontrado) = AgrupamentoValor(atributo?.Valor, groupSelectedXb, atributoModeloXb);

                    if (!(config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorAgrupado.ToString())))
                    {
                        if (!episodioSeriesDicionario.ContainsKey((valorAgrupado, valorEcontrado)))
                        {
                            episodioSeriesDicionario[(valorAgrupado, valorEcontrado)] = new List<EntidadeAtributosDesserializados>();
                        }

                        if (!episodioSeriesDicionario[(valorAgrupado, valorEcontrado)].Contains(entidadeDesserializada))
                        {
                            episodioSeriesDicionario[(valorAgrupado, valorEcontrado)].Add(entidadeDesserializada);
                        }

                        if (!todasSeries.Contains((valorAgrupado, valorEcontrado)))
                        {
                            todasSeries.Add((valorAgrupado, valorEcontrado));
                        }
                    }
                }

                // If every entity of a group was removed by the filter, that group gets an empty
                // inner dictionary, which the padding step fills with empty lists.
                dicionarioSerieDuasSeries[kv.Key] = episodioSeriesDicionario;
            }

            // Padding gives every series the same set of categories. For example, with group A
            // holding only x and group B only y, todasSeries is [x, y]. A then gets an empty y and
            // B an empty x.
            foreach (var kv in dicionarioSerieDuasSeries)
            {
                if (kv.Value.Count < todasSeries.Count())
                {
                    foreach (var serie in todasSeries)
                    {
                        if (!kv.Value.ContainsKey(serie))
                        {
                            kv.Value[serie] = new List<EntidadeAtributosDesserializados>();
                        }
                    }
                }
            }

            foreach (var kv in dicionarioSerieDuasSeries)
            {
                // The total is counted per first-attribute group, so percentages sum to about 100
                // within each series. If all of a group's entities were removed, the total is 0
                // and its padded points compute 0 * 100 / 0.0, which is NaN.
                var   total = 0.0;
                foreach (var episodio in kv.Value)
                {
                    total += episodio.Value.Count;
                }

                var estacoes = new List<ValoresGrafico>();

                // Ordering by the position in todasSeries puts the categories in the same sequence
                // in every series.
                foreach (var episodio in kv.Value.OrderBy(kvXb => todasSeries.IndexOf(kvXb.Key)))
                {
                    // The label carries the first-axis model with the second attribute, and
                    // ValorYLabel is left unset. The Y value comes from ValorYContagem, which is
                    // passed by name below.
                    var valor = new ValoresGrafico()
                    {
                        ObjetoModeloLabel   = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo,
                        AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie,
                        ObjetoModeloX       = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo,
                        AtributoModeloX     = config.AtributoModeloEixoXPrimeriaSerie,
                        ValorLabelExibicao  = episodio.Key.Item1.ToString(),
                        ValorLabelOriginal  = episodio.Key.Item2,
                        ListaObjetos        = episodio.Value,
                        ValorYContagem      = episodio.Value.Count,
                        ValorYCalculado     = Math.Round((double)episodio.Value.Count * 100 / total, 2),
                    };

                    estacoes.Add(valor);
                }

                // Each series is named after the display value of its first-attribute group.
                CriarSerieParaGrafico(grafico, config.TipoGrafico, estacoes, estacoes.Select(x => x.ListaObjetos).ToList(), kv.Key.Item1.ToString(), nameof(ValoresGrafico.ValorYContagem));
            }
        }
        catch
        {
            // The bare rethrow keeps the original stack trace and passes the error to
            // MontarGraficoComDuasSeriesEixoX, which shows the message.
            throw;
        }
    }
    #endregion
}
