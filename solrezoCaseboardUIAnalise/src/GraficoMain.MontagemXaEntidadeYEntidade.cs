/*
 * Builds the series of a Syncfusion SfChart from the ConfiguracoesGrafico stored in its Tag. Each
 * builder groups deserialized entities or links by the bucketed value of a chosen attribute,
 * obtained through AgrupamentoValor, and passes per-category ValoresGrafico lists to
 * CriarSerieParaGrafico. MontarGraficoEixoYComUmaSerieNoEixoX clears the chart and picks a builder
 * by whether the X and Y models are entities and whether their names match. The link-by-link
 * builder instead makes one counted series per first-X group, with second-X values as shared
 * categories. Groups are keyed by the pair (grouped value, original number), and FiltrosRemocao
 * only drops values of the first X attribute.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Builds one series per grouped first-X value, with grouped second-X values as the
        /// categories every series shares and the link count as Y. Example: group A holds 3 links
        /// whose Xb values are p, p, q, and group B holds 1 link with q. The categories become [p,
        /// q], series A plots p:2 and q:1, and series B plots p:0 and q:1.
        /// </summary>
        private void Montar_XaLigacao_XbLigacao(SfChart grafico)
        {
            try
            {
                // The chart's Tag must hold a ConfiguracoesGrafico, and both X objects must be
                // LigacaoModelo instances; an object of another type makes these casts throw
                // before any series is drawn.
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;
                LigacaoModelo ligacaoModeloXa = (LigacaoModelo)config.ObjetoEixoXPrimeiraSerie;
                LigacaoModelo ligacaoModeloXb = (LigacaoModelo)config.ObjetoEixoXSegundaSerie;
                AtributoModelo atrXa = config.AtributoModeloEixoXPrimeriaSerie;
                AtributoModelo atrXb = config.AtributoModeloEixoXSegundaSerie;
                GraficoAgrupamentoEixos agrupamentoXa = config.AgrupamentoEixoXPrimeriaSerie;
                GraficoAgrupamentoEixos agrupamentoXb = config.AgrupamentoEixoXSegundaSerie;

                // Only links whose model name equals the first X link model's name are used;
                // models are matched by Nome, not by reference.
                IEnumerable<LigacaoAtributosDesserializados> listaTratadaLigacaoXaXb = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == ligacaoModeloXa.Nome);

                // Keys pair the grouped value with its original number, so buckets with the same
                // display text but different original numbers stay separate; the boxed first item
                // is compared with its own Equals.
                Dictionary<(object, double), List<LigacaoAtributosDesserializados>> dicObjectLabelXaXb = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

                foreach (LigacaoAtributosDesserializados LA in listaTratadaLigacaoXaXb)
                {
                    // A link without the attribute gives null here, and the null-conditional below
                    // hands null to AgrupamentoValor instead of throwing.
                    AtributoDesserializado AtrXa = LA.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);

                    (object valorAgrupadoXa, double valorOriginalXa) = AgrupamentoValor(AtrXa?.Valor, agrupamentoXa, atrXa);

                    // Removal filters are compared with the grouped value's text, so a filter
                    // entry must match the bucket label, not the raw attribute value.
                    if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorAgrupadoXa.ToString()))
                        continue;

                    if (!dicObjectLabelXaXb.ContainsKey((valorAgrupadoXa, valorOriginalXa)))
                        dicObjectLabelXaXb[(valorAgrupadoXa, valorOriginalXa)] = new List<LigacaoAtributosDesserializados>();

                    // The linear Contains scan keeps a link from being stored twice in the same
                    // bucket.
                    if (!dicObjectLabelXaXb[(valorAgrupadoXa, valorOriginalXa)].Contains(LA))
                        dicObjectLabelXaXb[(valorAgrupadoXa, valorOriginalXa)].Add(LA);
                }

                // Collects each distinct second-X key in the order it is first met while walking
                // the first-X groups; this order becomes the category order of every series.
                List<(object label, double originalLabel)> valoresEixoX = new List<(object label, double originalLabel)>();
                Dictionary<(object label, double originalLabel), Dictionary<(object label, double originalLabel), List<LigacaoAtributosDesserializados>>> dicAgrupado = new Dictionary<(object label, double originalLabel), Dictionary<(object label, double originalLabel), List<LigacaoAtributosDesserializados>>>();

                foreach (var coupleObjectXa in dicObjectLabelXaXb)
                {
                    {
                        // Whatever is stored here is replaced by the sub-dictionary assigned after
                        // the inner loop.
                        if (!dicAgrupado.ContainsKey(coupleObjectXa.Key))
                            dicAgrupado[coupleObjectXa.Key] = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

                        Dictionary<(object, double), List<LigacaoAtributosDesserializados>> dicObjectLabelXaXbAgrupado = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();
                        foreach (var coupleObjectXb in coupleObjectXa.Value)
                        {
                            // The second attribute is read from the same link already placed in a
                            // first-X bucket, so each kept link ends up in exactly one cell of the
                            // two-level grouping.
                            AtributoDesserializado AtrXb = coupleObjectXb.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);

                            (object valorAgrupadoXb, double valorOriginalXb) = AgrupamentoValor(AtrXb?.Valor, agrupamentoXb, atrXb);

                            if (!dicObjectLabelXaXbAgrupado.ContainsKey((valorAgrupadoXb, valorOriginalXb)))
                                dicObjectLabelXaXbAgrupado[(valorAgrupadoXb, valorOriginalXb)] = new List<LigacaoAtributosDesserializados>();

                            if (!dicObjectLabelXaXbAgrupado[(valorAgrupadoXb, valorOriginalXb)].Contains(coupleObjectXb))
                                dicObjectLabelXaXbAgrupado[(valorAgrupadoXb, valorOriginalXb)].Add(coupleObjectXb);

                            // Second-X values are not checked against FiltrosRemocao, so a
                            // filtered label disappears only when it is a first-X value.
                            if (!valoresEixoX.Contains((valorAgrupadoXb, valorOriginalXb)))
                                valoresEixoX.Add((valorAgrupadoXb, valorOriginalXb));
                        }

                        dicAgrupado[coupleObjectXa.Key] = dicObjectLabelXaXbAgrupado;
                    }
                }

                // Drops the first-level grouping; everything after this works from dicAgrupado.
                dicObjectLabelXaXb = null;

                foreach (var itemAgrupado in dicAgrupado)
                {
                    // Pads each first-X group with empty lists for second-X keys it lacks, so
                    // every series has the same categories and the missing ones plot as zero. A
                    // group's keys all come from valoresEixoX, so a smaller count means at least
                    // one key is missing.
                    if (itemAgrupado.Value.Count < valoresEixoX.Count())
                        foreach (var labelEixoX in valoresEixoX)
                        {
                            if (!itemAgrupado.Value.ContainsKey(labelEixoX))
                                itemAgrupado.Value[labelEixoX] = new List<LigacaoAtributosDesserializados>();
                        }
                }

                // Whenever the series loop runs, this total is at least 1, because every group in
                // dicAgrupado was created from at least one link. Example: 3 + 1 links give 4, and
                // a cell holding 3 links gets 75.
                int totalContagemUniversal = 0;

                foreach (var item in dicAgrupado)
                {
                    totalContagemUniversal = totalContagemUniversal + item.Value.Sum(x => x.Value.Count);
                }

                foreach (var par in dicAgrupado)
                {
                    List<ValoresGrafico> listaGrafico = new List<ValoresGrafico>();

                    // Sorting by each key's index in valoresEixoX puts padded and real entries in
                    // the same category order in every series.
                    foreach (var labelsAgrupado in par.Value.OrderBy(kvXb => valoresEixoX.IndexOf(kvXb.Key)))
                    {
                        ValoresGrafico valoresGrafico = new ValoresGrafico();

                        valoresGrafico.ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        valoresGrafico.AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie;
                        valoresGrafico.ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        valoresGrafico.AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie;
                        // The point's label is the second-X value; the first-X value names the
                        // series instead, in the call below.
                        valoresGrafico.ValorLabelExibicao = labelsAgrupado.Key.label.ToString();
                        valoresGrafico.ValorLabelOriginal = labelsAgrupado.Key.originalLabel;
                        // Keeps the actual links behind the point.
                        valoresGrafico.ListaObjetos = labelsAgrupado.Value.Select(x => x.Ligacao).ToList();
                        valoresGrafico.ValorYContagem = labelsAgrupado.Value.Count;
                        // The divisor is the number of links across all Xa groups; padded
                        // entries add nothing.
                        valoresGrafico.ValorYCalculado = Math.Round((valoresGrafico.ValorYContagem * 100) / totalContagemUniversal, 2);

                        listaGrafico.Add(valoresGrafico);
                    }

                    // The series is named after the first-X label, with "ValorYContagem" passed as
                    // the Y property, so the plotted value is the raw count rather than the
                    // percentage.
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, listaGrafico, listaGrafico.Select(x => x.ListaObjetos).ToList(), par.Key.label.ToString(), "ValorYContagem");
                }
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the same exception with its stack trace intact.
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the chart for one X series against Y: it removes old series, sets the category
        /// description and axis header, dispatches to one builder by the kinds of the first X
        /// object and the Y object, and then creates the Y label.
        /// </summary>
        private void MontarGraficoEixoYComUmaSerieNoEixoX(SfChart grafico)
        {
            try
            {
                // Clearing first keeps series from an earlier build from piling up with the new
                // ones.
                grafico.Series.Clear();

                var config = (ConfiguracoesGrafico)grafico.Tag;

                config.EixoXCategoria = GetDescricaoAtributoObjetoModeloXa(config);

                grafico.PrimaryAxis.Header = MontarHeaderPrimeiraSerieEixoX(config);

                // First X entity and Y entity go to the same-entity or different-entity builder.
                // First X entity with any other Y goes to the entity/link builder. Otherwise the
                // choice between the two link-based builders depends on whether Y is an entity.
                if (config.ObjetoEixoXPrimeiraSerie is EntidadeModelo)
                {
                    if (config.ObjetoEixoY is EntidadeModelo)
                    {
                        EntidadeModelo entidadeXa = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        EntidadeModelo entidadeY = config.ObjetoEixoY as EntidadeModelo;

                        // Matching by Nome: equal names mean Y is read from the same entities as
                        // X, and different names mean the two models are joined through links.
                        if (entidadeXa.Nome == entidadeY.Nome)
                            Monta_XaEntidade_YEntidade_Iguais(grafico);
                        else
                            Montar_XaEntidade_YEntidade_Diferentes(grafico);
                    }
                    else
                        Montar_XaEntidade_YLigacao(grafico);
                }
                else
                {
                    if (config.ObjetoEixoY is EntidadeModelo)
                        Montar_XaLigacao_YEntidade(grafico);
                    else
                        Montar_XaLigacao_YLigacao(grafico);
                }

                ObjetoVisualHelper.LocalizarParent<UCGrafico>(grafico);
                // Runs after the chosen builder, so the Y label is created once the new series
                // exist.
                CriarLabelEixoY(grafico);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Groups the entities of the first X model by their grouped first-X attribute. For each
        /// group it counts entities and sums the Y attribute read from those same entities, then
        /// plots everything as one series named "Soma".
        /// </summary>
        private void Monta_XaEntidade_YEntidade_Iguais(SfChart grafico)
        {
            try
            {
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

                EntidadeModelo entidadeModeloXa = (EntidadeModelo)config.ObjetoEixoXPrimeiraSerie;
                EntidadeModelo entidadeModeloY = (EntidadeModelo)config.ObjetoEixoY;
                AtributoModelo atrXa = config.AtributoModeloEixoXPrimeriaSerie;
                AtributoModelo atrXb = config.AtributoModeloEixoXSegundaSerie;
                AtributoModelo atrY = config.AtributoModeloEixoY;

                GraficoAgrupamentoEixos agrupamentoXa = config.AgrupamentoEixoXPrimeriaSerie;
                GraficoAgrupamentoEixos agrupamentoXb = config.AgrupamentoEixoXSegundaSerie;

                // Entities are selected by model name equal to the first X model's name.
                IEnumerable<EntidadeAtributosDesserializados> listaTratadaEntidadeXa = EntidadesDesserializadas.Where(ent => ent.Entidade.EntidadeModelo.Nome == entidadeModeloXa.Nome);

                Dictionary<(object, double), List<EntidadeAtributosDesserializados>> dicAtributoModeloEixoXPrimeiraSerie = new Dictionary<(object, double), List<EntidadeAtributosDesserializados>>();

                foreach (EntidadeAtributosDesserializados E_EaXa in listaTratadaEntidadeXa)
                {
                    AtributoDesserializado AtrXa = E_EaXa.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);

                    (object valorAgrupado, double originalValor) = AgrupamentoValor(AtrXa?.Valor, agrupamentoXa, atrXa);

                    // Same removal rule as elsewhere: the grouped value's text is compared with
                    // the filter entries.
                    if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorAgrupado.ToString()))
                        continue;

                    if (!dicAtributoModeloEixoXPrimeiraSerie.ContainsKey((valorAgrupado,originalValor)))
                        dicAtributoModeloEixoXPrimeiraSerie[(valorAgrupado, originalValor)] = new List<EntidadeAtributosDesserializados>();

                    // The Contains check keeps an entity from being stored twice in one bucket.
                    if (!dicAtributoModeloEixoXPrimeiraSerie[(valorAgrupado, originalValor)].Contains(E_EaXa))
                        dicAtributoModeloEixoXPrimeiraSerie[(valorAgrupado, originalValor)].Add(E_EaXa);
                }

                List<ValoresGrafico> listaGrafico = new List<ValoresGrafico>();

                foreach (var par in dicAtributoModeloEixoXPrimeiraSerie)
                {
                    ValoresGrafico valoresGrafico = new ValoresGrafico();

                    valoresGrafico.ObjetoModeloLabel = entidadeModeloXa;
                    valoresGrafico.AtributoModeloLabel = config.AtributoModeloEixoXPrimeriaSerie;
                    valoresGrafico.ValorLabelExibicao = par.Key.Item1.ToString();
                    valoresGrafico.ValorLabelOriginal = par.Key.Item2;
                    valoresGrafico.ListaObjetos = par;

                    // Counters start at zero for each group; ValorYCalculado is left at 0 by this
                    // builder.
                    valoresGrafico.ValorYContagem = 0;
                    valoresGrafico.ValorYContadorNaoNulos = 0;
                    valoresGrafico.ValorYCalculado = 0;
                    valoresGrafico.ValorYSoma = 0;

                    foreach (var EaX in par.Value)
                    {
                        // Counted before the Y check, so ValorYContagem includes entities whose Y
                        // is missing or null, while ValorYContadorNaoNulos does not. Example: Y
                        // values 10, null and 5 give a count of 3, a non-null count of 2 and a sum
                        // of 15.
                        valoresGrafico.ValorYContagem++;

                        AtributoDesserializado AtrY = EaX.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoY.Nome);

                        (object valorAgrupado, double originalValue) = AgrupamentoValor(AtrY?.Valor, agrupamentoXb, atrY,true);

                        // Y is bucketed with the second-X grouping setting and the extra true
                        // argument; a null result is skipped, so it adds neither to the non-null
                        // count nor to the sum.
                        if (valorAgrupado == null)
                            continue;

                        valoresGrafico.ValorYContadorNaoNulos++;
                        valoresGrafico.ValorYSoma += Convert.ToDouble(valorAgrupado);
                    }

                    listaGrafico.Add(valoresGrafico);
                }

                // The object list passed is every entity of the first X model, including those
                // dropped by the removal filters; RetornaStringTipoAgrupamentoEixoY chooses the Y
                // property name.
                CriarSerieParaGrafico(grafico, config.TipoGrafico, listaGrafico, listaTratadaEntidadeXa.Select(x => x.Entidade).ToList(), "Soma", RetornaStringTipoAgrupamentoEixoY(config));
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // Because this is in finally, the legend is rebuilt from whatever series exist,
                // even when building threw.
                grafico.Legend = null;
                CriarLegendaGrafico(grafico);
            }
        }

        /// <summary>
        /// Joins two different entity models through links. It keeps links with one endpoint of
        /// each model, groups them by the grouped first-X attribute of the X-model endpoint, and
        /// then counts and sums the Y attribute of the Y-model endpoint in each group.
        /// </summary>
        private void Montar_XaEntidade_YEntidade_Diferentes(SfChart grafico)
        {
            try
            {
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

                EntidadeModelo entidadeModeloXa = (EntidadeModelo)config.ObjetoEixoXPrimeiraSerie;
                EntidadeModelo entidadeModeloY = (EntidadeModelo)config.ObjetoEixoY;
                AtributoModelo atrXa = config.AtributoModeloEixoXPrimeriaSerie;
                AtributoModelo atrXb = config.AtributoModeloEixoXSegundaSerie;
                AtributoModelo atrY = config.AtributoModeloEixoY;
                GraficoAgrupamentoEixos agrupamentoXa = config.AgrupamentoEixoXPrimeriaSerie;
                GraficoAgrupamentoEixos agrupamentoXb = config.AgrupamentoEixoXSegundaSerie;

                // Endpoints are matched by model name. The dispatcher calls this only when the two
                // names differ, so each kept link has one X-model endpoint and one Y-model
                // endpoint, and only one of the two branches below applies to it.
                List<Ligacao> listaTratadaLigacaoXaY = Configuracoes.ListaLigacoes.Where(lig => (lig.EntidadeA.EntidadeModelo.Nome == entidadeModeloXa.Nome || lig.EntidadeB.EntidadeModelo.Nome == entidadeModeloXa.Nome) && (lig.EntidadeA.EntidadeModelo.Nome == entidadeModeloY.Nome || lig.EntidadeB.EntidadeModelo.Nome == entidadeModeloY.Nome)).ToList();

                Dictionary<(object, double), List<Ligacao>> dicAtributoModeloXaY = new Dictionary<(object, double), List<Ligacao>>();

                foreach (Ligacao ligacao in listaTratadaLigacaoXaY)
                {
                    object valorAgrupado = new object();
                    double originalLabel;
                    if (ligacao.EntidadeA.EntidadeModelo.Nome == entidadeModeloXa.Nome)
                    {
                        // The endpoint entity must be present in EntidadesDesserializadas; if it
                        // is not, FirstOrDefault returns null and reading AtributosDesserializados
                        // throws.
                        AtributoDesserializado AtrXa = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacao.EntidadeA.Guid)
                                                                                .AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);

                        (valorAgrupado, originalLabel) = AgrupamentoValor(AtrXa?.Valor, agrupamentoXa, atrXa);

                        // The negated condition has the same effect as the continue in the
                        // EntidadeB branch: a filtered link is left out of every group.
                        if (!(config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorAgrupado.ToString())))
                        {
                            if (!dicAtributoModeloXaY.ContainsKey((valorAgrupado,originalLabel)))
                                dicAtributoModeloXaY[(valorAgrupado, originalLabel)] = new List<Ligacao>();

                            if (!dicAtributoModeloXaY[(valorAgrupado, originalLabel)].Contains(ligacao))
                                dicAtributoModeloXaY[(valorAgrupado, originalLabel)].Add(ligacao);
                        }
                    }
                    if (ligacao.EntidadeB.EntidadeModelo.Nome == entidadeModeloXa.Nome)
                    {
                        AtributoDesserializado AtrXa = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacao.EntidadeB.Guid)
                                                                                .AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);

                        (valorAgrupado, originalLabel) = AgrupamentoValor(AtrXa?.Valor, agrupamentoXa, atrXa);

                        // Here continue just ends this link's iteration, since nothing follows the
                        // branch in the loop body.
                        if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorAgrupado.ToString()))
                            continue;

                        if (!dicAtributoModeloXaY.ContainsKey((valorAgrupado,originalLabel)))
                            dicAtributoModeloXaY[(valorAgrupado, originalLabel)] = new List<Ligacao>();

                        if (!dicAtributoModeloXaY[(valorAgrupado, originalLabel)].Contains(ligacao))
                            dicAtributoModeloXaY[(valorAgrupado, originalLabel)].Add(ligacao);
                    }
                }

                List<ValoresGrafico> listaGrafico = new List<ValoresGrafico>();

                foreach (var par in dicAtributoModeloXaY)
                {
                    ValoresGrafico valoresGrafico = new ValoresGrafico();

                    valoresGrafico.ObjetoModeloLabel = entidadeModeloXa;
                    valoresGrafico.AtributoModeloLabel = config.AtributoModeloEixoXPrimeriaSerie;
                    valoresGrafico.ValorLabelExibicao = par.Key.Item1.ToString();
                    valoresGrafico.ValorLabelOriginal = par.Key.Item2;
                    // The point keeps the links of its group.
                    valoresGrafico.ListaObjetos = par.Value;

                    valoresGrafico.ValorYContagem = 0;
                    valoresGrafico.ValorYContadorNaoNulos = 0;
                    valoresGrafico.ValorYCalculado = 0;
                    valoresGrafico.ValorYSoma = 0;

                    foreach (var ligacao in par.Value)
                    {
                        // As in the same-entity builder, links are counted before the Y check, so
                        // ValorYContagem can exceed ValorYContadorNaoNulos.
                        valoresGrafico.ValorYContagem++;

                        object valorAgrupado = new object();

                        // Picks the Y-model endpoint: A when its model name matches Y, otherwise
                        // B, without checking B.
                        Entidade entAInterna = ligacao.EntidadeA.EntidadeModelo.Nome == entidadeModeloY.Nome ? ligacao.EntidadeA : ligacao.EntidadeB;

                        // Requires the Y endpoint entity to be present in
                        // EntidadesDesserializadas, for the same reason as the X lookup above.
                        AtributoDesserializado AtrYInterno = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == entAInterna.Guid)
                                                                                      .AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoY.Nome);

                        (valorAgrupado, _) = AgrupamentoValor(AtrYInterno?.Valor, agrupamentoXb, atrY,true);

                        // Y is bucketed with the second-X grouping setting and the true flag, and
                        // its original value is discarded; a null result is left out of the
                        // non-null count and the sum.
                        if (valorAgrupado == null)
                            continue;

                        valoresGrafico.ValorYContadorNaoNulos++;
                        // Same numeric requirement as in the same-entity builder; a non-numeric
                        // grouped Y throws here.
                        valoresGrafico.ValorYSoma += Convert.ToDouble(valorAgrupado);
                    }

                    listaGrafico.Add(valoresGrafico);
                }

                // Passes every link joining the two models, including filtered ones, as the series
                // objects, with series name "Soma".
                CriarSerieParaGrafico(grafico, config.TipoGrafico, listaGrafico, listaTratadaLigacaoXaY, "Soma", RetornaStringTipoAgrupamentoEixoY(config));
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
