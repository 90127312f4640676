/*
 * Builds chart series in which links of one model are grouped by a first X attribute, each group
 * is split again by an attribute of the linked entity of a second model, and the Y entity's
 * attribute is counted and summed per split. The models, attributes, groupings and removal filters
 * come from the configuration kept in the chart's Tag. The link and entity lists already
 * deserialized in the window are walked into a nested dictionary keyed by (grouped value, label
 * value) tuples. Every first-level group is padded to the shared set of X keys, so each series
 * passed to CriarSerieParaGrafico has its points in the same order.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using static _solrezo.Caseboard.UI.Analise.GraficoMain;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para GraficoMain.xam
    /// </summary>
    /// 
    
    //https://help.syncfusion.com/wpf/charts/stock-charts
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Expects grafico.Tag to hold a ConfiguracoesGrafico whose first X object is a
        /// LigacaoModelo and whose second X and Y objects are EntidadeModelo instances; the casts
        /// below throw otherwise.
        /// </summary>
        private void Montar_XaLigacao_XbEntidade_YEntidade(SfChart grafico)
        {
            try
            {
                // Obter a configuração do gráfico
                var config = (ConfiguracoesGrafico)grafico.Tag;

                var ligacaoModeloXa = (LigacaoModelo)config.ObjetoEixoXPrimeiraSerie;
                var x_entidadeModeloXb = (EntidadeModelo)config.ObjetoEixoXSegundaSerie;
                var entidadeModeloY = (EntidadeModelo)config.ObjetoEixoY;

                var atributoModeloXa = config.AtributoModeloEixoXPrimeriaSerie;
                var atributoModeloXb = config.AtributoModeloEixoXSegundaSerie;
                var atributoModeloY = config.AtributoModeloEixoY;

                // Links are matched to the configured link model by name only, and the query is
                // enumerated once in the loop below.
                IEnumerable<LigacaoAtributosDesserializados> ligacoesXa = (from lig in this.LigacoesDesserializadas where lig.Ligacao.LigacaoModelo.Nome == ligacaoModeloXa.Nome select lig);

                // Tuple keys compare their parts with Equals, so two links whose grouped values
                // are equal (for example the same string or the same boxed number with the same
                // label) land in the same bucket.
                Dictionary<(object, double), List<LigacaoAtributosDesserializados>> agrupamentoLigacaoXa_xb = new Dictionary<(object value, double valorLabel), List<LigacaoAtributosDesserializados>>();

                //primeira serie do gráfico
                foreach (var ligacaoXa in ligacoesXa)
                {
                    // A link without the configured attribute yields null here, and null is passed
                    // on to AgrupamentoValor as the raw value.
                    var atributoModeloXaDesserializado = ligacaoXa.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);

                    var agrupamentoEntidadeXa = AgrupamentoValor(atributoModeloXaDesserializado?.Valor, config.AgrupamentoEixoXPrimeriaSerie, atributoModeloXa, false);

                    // Inicializar o agrupamento para EntidadeXa
                    if (!agrupamentoLigacaoXa_xb.ContainsKey((agrupamentoEntidadeXa.value, agrupamentoEntidadeXa.valorLabel)))
                    {
                        // Each distinct grouped value gets its own list on first sight, so the
                        // dictionary keeps first-appearance order of the Xa groups, which becomes
                        // the order of the series.
                        agrupamentoLigacaoXa_xb[(agrupamentoEntidadeXa.value, agrupamentoEntidadeXa.valorLabel)] = new List<LigacaoAtributosDesserializados>();
                    }

                    // Adiciona a entidade ao agrupamento de EntidadeXa
                    if (!agrupamentoLigacaoXa_xb[(agrupamentoEntidadeXa.value, agrupamentoEntidadeXa.valorLabel)].Contains(ligacaoXa))
                    {
                        agrupamentoLigacaoXa_xb[(agrupamentoEntidadeXa.value, agrupamentoEntidadeXa.valorLabel)].Add(ligacaoXa);
                    }
                }

                // Ordered list of every X key seen across all Xa groups, in first-appearance
                // order; it is later used both to pad missing keys and to sort the points.
                List<(object, double)> valoresAgrupamentosPossiveisEixoX = new List<(object value, double valorLabel)>();

                Dictionary<(object value, double valorLabel), Dictionary<(object value, double valorLabel), List<LigacaoAtributosDesserializados>>> agrupamentoLigacaoYX = new Dictionary<(object value, double valorLabel), Dictionary<(object value, double valorLabel), List<LigacaoAtributosDesserializados>>>();

                //segunda serie do gráfico
                //{entidadeXa, {{LigacaoXb}}}
                foreach (var agrupamento in agrupamentoLigacaoXa_xb)
                {
                    // The empty dictionary created here is replaced at the end of the loop, so
                    // every Xa group ends with an entry even when none of its links reach the
                    // second series.
                    if (!agrupamentoLigacaoYX.ContainsKey(agrupamento.Key))
                    {
                        agrupamentoLigacaoYX[agrupamento.Key] = new Dictionary<(object value, double valorLabel), List<LigacaoAtributosDesserializados>>();
                    }

                    // Holds, for the current Xa group, the links bucketed by the grouped value of
                    // the Xb entity's attribute.
                    var dicAgrupamentoLigacoesX = new Dictionary<(object value, double valorLabel), List<LigacaoAtributosDesserializados>>();

                    //ligações que estão numa mesma posição no eixo X
                    foreach (var ligacaoXb in agrupamento.Value)
                    {
                        var valorEixoX = new object();

                        // Either end of a link can be the Xb entity; both ends are checked, so a
                        // link whose two ends share that model can fall into two X buckets.
                        if (ligacaoXb.Ligacao.EntidadeA.EntidadeModelo.Nome == x_entidadeModeloXb.Nome)
                        {
                            // Obter o valor do atributo da entidade para o eixo X
                            var atributoModeloEixoX = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.Ligacao.EntidadeA.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);


                            var agrupamentoEixoX = AgrupamentoValor(atributoModeloEixoX?.Valor, config.AgrupamentoEixoXSegundaSerie, atributoModeloXb, false);

                            valorEixoX = agrupamentoEixoX.value;

                            // Removal filters are compared against the text of the grouped value;
                            // continue moves to the next link, so the EntidadeB check below is not
                            // reached for this link.
                            if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorEixoX.ToString()))
                            {
                                continue;
                            }

                            // Inicializar o agrupamento para o valor do eixo X
                            if (!dicAgrupamentoLigacoesX.ContainsKey((valorEixoX, agrupamentoEixoX.valorLabel)))
                            {
                                dicAgrupamentoLigacoesX[(valorEixoX, agrupamentoEixoX.valorLabel)] = new List<LigacaoAtributosDesserializados>();
                            }

                            // Adiciona a entidade ao agrupamento do valor do eixo X
                            if (!dicAgrupamentoLigacoesX[(valorEixoX, agrupamentoEixoX.valorLabel)].Contains(ligacaoXb))
                            {
                                dicAgrupamentoLigacoesX[(valorEixoX, agrupamentoEixoX.valorLabel)].Add(ligacaoXb);
                            }

                            // Adiciona o valor do eixo X ao conjunto de valores possíveis
                            if (!valoresAgrupamentosPossiveisEixoX.Contains((valorEixoX, agrupamentoEixoX.valorLabel)))
                            {
                                valoresAgrupamentosPossiveisEixoX.Add((valorEixoX, agrupamentoEixoX.valorLabel));
                            }
                        }
                        // Mirror of the EntidadeA branch for the other end of the link.
                        if (ligacaoXb.Ligacao.EntidadeB.EntidadeModelo.Nome == x_entidadeModeloXb.Nome)
                        {
                            // Obter o valor do atributo da entidade para o eixo X
                            var atributoModeloEixoX = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.Ligacao.EntidadeB.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);

                            var agrupamentoEixoX = AgrupamentoValor(atributoModeloEixoX?.Valor, config.AgrupamentoEixoXSegundaSerie, atributoModeloXb, false);

                            valorEixoX = agrupamentoEixoX.value;

                            if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorEixoX.ToString()))
                            {
                                continue;
                            }

                            // Inicializar o agrupamento para o valor do eixo X
                            if (!dicAgrupamentoLigacoesX.ContainsKey((valorEixoX, agrupamentoEixoX.valorLabel)))
                            {
                                dicAgrupamentoLigacoesX[(valorEixoX, agrupamentoEixoX.valorLabel)] = new List<LigacaoAtributosDesserializados>();
                            }

                            // Adiciona a entidade ao agrupamento do valor do eixo X
                            if (!dicAgrupamentoLigacoesX[(valorEixoX, agrupamentoEixoX.valorLabel)].Contains(ligacaoXb))
                            {
                                dicAgrupamentoLigacoesX[(valorEixoX, agrupamentoEixoX.valorLabel)].Add(ligacaoXb);
                            }

                            // Adiciona o valor do eixo X ao conjunto de valores possíveis
                            if (!valoresAgrupamentosPossiveisEixoX.Contains((valorEixoX, agrupamentoEixoX.valorLabel)))
                            {
                                valoresAgrupamentosPossiveisEixoX.Add((valorEixoX, agrupamentoEixoX.valorLabel));
                            }
                        }
                    }

                    // Stores the filled X dictionary for this Xa group, replacing the placeholder
                    // created above.
                    agrupamentoLigacaoYX[agrupamento.Key] = dicAgrupamentoLigacoesX;
                }

                // Preenchendo os agrupamentos para valores faltantes no eixo X
                agrupamentoLigacaoXa_xb = null;

                foreach (var agrupamentoEntidadeXaComTodosValoresEixoX in agrupamentoLigacaoYX)
                {
                    // Only groups that lack some X key are padded; a group with as many keys as
                    // the shared list already has them all, since its keys come from that list.
                    if (agrupamentoEntidadeXaComTodosValoresEixoX.Value.Count < valoresAgrupamentosPossiveisEixoX.Count())
                    {
                        foreach (var value in valoresAgrupamentosPossiveisEixoX)
                        {
                            // Missing keys get an empty list, which later produces a point with
                            // zero count and zero sum. Example: group P saw X keys q then r, group
                            // S saw only r; the shared list is [q, r], S gets q appended after r,
                            // and the ordering below puts S's points as q, r.
                            if (!agrupamentoEntidadeXaComTodosValoresEixoX.Value.ContainsKey(value))
                            {
                                // New keys are appended at the end of the dictionary; the points
                                // are built below in the shared order.
                                agrupamentoEntidadeXaComTodosValoresEixoX.Value[value] = new List<LigacaoAtributosDesserializados>();
                            }
                        }
                    }
                }

                List<ValoresGrafico> todosValoresSeries = new List<ValoresGrafico>();

                // Processar as séries de entidades, calculando os valores e popular o dictionary
                foreach (var agrupamentoY1 in agrupamentoLigacaoYX)
                {
                    //agrupamentoXA
                    List<ValoresGrafico> valuesPoints = new List<ValoresGrafico>();

                    // Sorting by the position in the shared list aligns the points of every series
                    // on the same X order, whatever order the keys were added in.
                    foreach (var agrupamentoX1 in agrupamentoY1.Value.OrderBy(kvXb => valoresAgrupamentosPossiveisEixoX.IndexOf(kvXb.Key)))
                    {
                        ValoresGrafico point = new ValoresGrafico();

                        // Calcular os valores Y com base nas entidades do agrupamento
                        point.ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        point.AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie;

                        point.ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        point.AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie;

                        // The displayed label is the text of the grouped value, and the numeric
                        // label value is kept alongside it.
                        point.ValorLabelExibicao = agrupamentoX1.Key.value.ToString();
                        point.ValorLabelOriginal = agrupamentoX1.Key.valorLabel;

                        // The links behind this point are kept so the chart can show them later;
                        // an empty bucket gives an empty list.
                        point.ListaObjetos = agrupamentoX1.Value.Select(x => x.Ligacao).ToList();

                        // Counters start at zero; ValorYCalculado is not computed in this method
                        // and stays zero here.
                        point.ValorYContagem = 0;
                        point.ValorYContadorNaoNulos = 0;
                        point.ValorYCalculado = 0;
                        point.ValorYSoma = 0;

                        foreach (var ligacaoXaXb in agrupamentoX1.Value)
                        {
                            var valorEixoX = new object();
                            // The Y entity is the end of the link whose model name matches the Y
                            // model; when EntidadeA does not match, EntidadeB is used without
                            // further checking.
                            Entidade entidade = ligacaoXaXb.Ligacao.EntidadeA.EntidadeModelo.Nome == entidadeModeloY.Nome ? ligacaoXaXb.Ligacao.EntidadeA : ligacaoXaXb.Ligacao.EntidadeB;

                            var atributoModeloEixoX = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == entidade.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoY.Nome);

                            // The last argument is true for the Y axis, unlike the X groupings
                            // above, so AgrupamentoValor treats this value as a Y measure.
                            var agrupamentoEixoY = AgrupamentoValor(atributoModeloEixoX?.Valor, config.AgrupamentoEixoY, atributoModeloY, true);

                            valorEixoX = agrupamentoEixoY.value;

                            // Every link counts, whether or not it has a Y value. Example: three
                            // links with Y values 2, null and 5 give ValorYContagem 3,
                            // ValorYContadorNaoNulos 2 and ValorYSoma 7.
                            point.ValorYContagem++;

                            if (valorEixoX != null)
                            {
                                point.ValorYContadorNaoNulos++;
                                // Only non-null grouped values are summed, and each must be
                                // convertible to double.
                                point.ValorYSoma += Convert.ToDouble(valorEixoX);
                            }
                        }

                        valuesPoints.Add(point);
                    }

                    // One series per Xa group, named after the text of that group's value, with
                    // the point link lists passed in the same order as the points.
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, valuesPoints, valuesPoints.Select(x => x.ListaObjetos).ToList(), agrupamentoY1.Key.value.ToString(), RetornaStringTipoAgrupamentoEixoY(config));
                }
                
            }
            catch
            {
                // Rethrows the original exception unchanged, keeping its stack trace for the
                // caller.
                throw;
            }
        }
    }
}
