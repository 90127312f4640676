/*
 * Builds a grouped chart from links. Links of one link model are grouped by an attribute value,
 * each group is split again by an attribute value of its linked entities of a second model, and
 * each group becomes one series whose points count and sum a link attribute. The chart's Tag
 * supplies the models, attributes, grouping modes, removal filters and chart type.
 * AgrupamentoValor turns each raw value into a display key plus a numeric original. A unified list
 * of second-level keys, shared across all groups, is used to gap-fill missing points and to give
 * every series the same point order before CriarSerieParaGrafico adds it to the chart.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.UTILS;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static _solrezo.Caseboard.Entities.Objeto;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para Grafico.xaml
    /// </summary>
    /// 
    public partial class GraficoMain : ChromelessWindow
    {
        #region Métodos Gerais
        /// <summary>
        /// Reads the deserialized link and entity collections and the chart's configuration, and
        /// changes the chart only through CriarSerieParaGrafico, called once per first-level group.
        /// </summary>
        private void Montar_XaLigacao_XbEntidade_YLigacao(SfChart grafico)
        {
            try
            {
                // The Tag must hold a ConfiguracoesGrafico, the first-series and Y objects must be
                // LigacaoModelo, and the second-series object must be an EntidadeModelo, or these
                // casts throw InvalidCastException.
                var config = (ConfiguracoesGrafico)grafico.Tag;
                var objetoEixoXPrimeiraSerie = (LigacaoModelo)config.ObjetoEixoXPrimeiraSerie;
                var objetoEixoXSegundaSerie = (EntidadeModelo)config.ObjetoEixoXSegundaSerie;
                var objetoEixoY = (LigacaoModelo)config.ObjetoEixoY;

                var atributoEixoXPrimeiraSerie = config.AtributoModeloEixoXPrimeriaSerie;
                var atributoEixoXSegundaSerie = config.AtributoModeloEixoXSegundaSerie;
                var atributoEixoY = config.AtributoModeloEixoY;

                IEnumerable<LigacaoAtributosDesserializados> dt;
                // Links are matched to the first-series model by name, not by reference.
                dt = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == objetoEixoXPrimeiraSerie.Nome);

                // Keys are (display value, original) pairs from AgrupamentoValor, so two links
                // share a group only when both parts are equal. A link without the attribute still
                // goes through AgrupamentoValor, with a null value.
                var agrupamentoEixoXPrimeiraSerie = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();
                foreach (var ligacaoXa in dt)
                {
                    var atributoEixoXPrimeiraSerieDesserializado = ligacaoXa.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                    var (valorEixoXPrimeiraSerie, valorEixoXPrimeiraSerieOriginal) = AgrupamentoValor(atributoEixoXPrimeiraSerieDesserializado?.Valor, config.AgrupamentoEixoXPrimeriaSerie, atributoEixoXPrimeiraSerie);

                    if (!agrupamentoEixoXPrimeiraSerie.ContainsKey((valorEixoXPrimeiraSerie, valorEixoXPrimeiraSerieOriginal)))
                        agrupamentoEixoXPrimeiraSerie[(valorEixoXPrimeiraSerie, valorEixoXPrimeiraSerieOriginal)] = [];
                    // The Contains check keeps a link from being listed twice in the same group.
                    if (!agrupamentoEixoXPrimeiraSerie[(valorEixoXPrimeiraSerie, valorEixoXPrimeiraSerieOriginal)].Contains(ligacaoXa))
                        agrupamentoEixoXPrimeiraSerie[(valorEixoXPrimeiraSerie, valorEixoXPrimeiraSerieOriginal)].Add(ligacaoXa);
                }
                // Holds every second-level key in the order the loops first meet it, across all
                // first-level groups; it later drives gap-filling and point order.
                List<(object, double)> listaValoresEixoXSegundaSerieUnificadas = [];
                var agrupamentoEixoXPrimeiraSerieTratado = new Dictionary<(object, double), Dictionary<(object, double), List<LigacaoAtributosDesserializados>>>();

                foreach (var valoresEixoXPrimeiraSerie in agrupamentoEixoXPrimeiraSerie)
                {
                    if (!agrupamentoEixoXPrimeiraSerieTratado.ContainsKey(valoresEixoXPrimeiraSerie.Key))
                        agrupamentoEixoXPrimeiraSerieTratado[valoresEixoXPrimeiraSerie.Key] = [];
                    Dictionary<(object, double), List<LigacaoAtributosDesserializados>> agrupamentoEixoXPrimeiraSerieSegundaSerie = [];
                    foreach (var ligacaoXb in valoresEixoXPrimeiraSerie.Value)
                    {
                        // Placeholder only; each branch below overwrites both values before they
                        // are used.
                        object valorEixoXSegundaSerie = new();
                        double valorEixoXSegundaSerieOriginal;
                        // Both ends are checked on their own, so a link whose two entities belong
                        // to the second-series model can land in two second-level buckets, or in
                        // one if both ends yield the same key.
                        if (ligacaoXb.Ligacao.EntidadeA.EntidadeModelo.Nome == objetoEixoXSegundaSerie.Nome)
                        {
                            // Each endpoint Guid needs an entry in EntidadesDesserializadas;
                            // otherwise the member access on the FirstOrDefault result throws.
                            var atributoEixoXSegundaSerieDesserializado = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.Ligacao.EntidadeA.Guid).AtributosDesserializados.
                                FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);
                            (valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal) = AgrupamentoValor(atributoEixoXSegundaSerieDesserializado?.Valor, config.AgrupamentoEixoXSegundaSerie, atributoEixoXSegundaSerie);
                            // The guard skips only this end, so a link whose EntidadeA value is
                            // filtered out can still be grouped by its EntidadeB.
                            if (!config.FiltrosRemocao.Any() || !config.FiltrosRemocao.Contains(valorEixoXSegundaSerie.ToString()))
                            {
                            if (!agrupamentoEixoXPrimeiraSerieSegundaSerie.ContainsKey((valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal)))
                                agrupamentoEixoXPrimeiraSerieSegundaSerie[(valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal)] = [];

                            if (!agrupamentoEixoXPrimeiraSerieSegundaSerie[(valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal)].Contains(ligacaoXb))
                                agrupamentoEixoXPrimeiraSerieSegundaSerie[(valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal)].Add(ligacaoXb);

                            // Keys reach the unified list only after passing the removal filter,
                            // so filtered values never become points in any series.
                            if (!listaValoresEixoXSegundaSerieUnificadas.Contains((valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal)))
                                listaValoresEixoXSegundaSerieUnificadas.Add((valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal));
                            }
                        }
                        if (ligacaoXb.Ligacao.EntidadeB.EntidadeModelo.Nome == objetoEixoXSegundaSerie.Nome)
                        {
                            var atributoEixoXSegundaSerieDesserializado = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.Ligacao.EntidadeB.Guid).AtributosDesserializados.
                                FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);
                            (valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal) = AgrupamentoValor(atributoEixoXSegundaSerieDesserializado?.Valor, config.AgrupamentoEixoXSegundaSerie, atributoEixoXSegundaSerie);

                            // Same removal filter as the EntidadeA branch, written as a guard.
                            if (!config.FiltrosRemocao.Any() || !config.FiltrosRemocao.Contains(valorEixoXSegundaSerie.ToString()))
                            {
                                if (!agrupamentoEixoXPrimeiraSerieSegundaSerie.ContainsKey((valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal)))
                                    agrupamentoEixoXPrimeiraSerieSegundaSerie[(valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal)] = [];
                                if (!agrupamentoEixoXPrimeiraSerieSegundaSerie[(valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal)].Contains(ligacaoXb))
                                    agrupamentoEixoXPrimeiraSerieSegundaSerie[(valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal)].Add(ligacaoXb);
                                if (!listaValoresEixoXSegundaSerieUnificadas.Contains((valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal)))
                                    listaValoresEixoXSegundaSerieUnificadas.Add((valorEixoXSegundaSerie, valorEixoXSegundaSerieOriginal));
                            }
                        }
                    }
                    // Replaces the empty map created above with the filled one. A group whose
                    // links were all filtered out keeps an empty map and later gets only
                    // gap-filled points.
                    agrupamentoEixoXPrimeiraSerieTratado[valoresEixoXPrimeiraSerie.Key] = agrupamentoEixoXPrimeiraSerieSegundaSerie;
                }
                // Only the regrouped map is used from here on.
                agrupamentoEixoXPrimeiraSerie = null;

                // ADICIONANDO ZERO AOS PONTOS QUE NÃO POSSUEM ALGUM PERÍODO DO EIXO X - SEGUNDA SÉRIE
                foreach (var itemEixoXPrimeiraSerie in agrupamentoEixoXPrimeiraSerieTratado)
                {
                    // Every inner key also sits in the unified list, so an equal count means
                    // nothing is missing. Example: the unified list has three keys and a group has
                    // two, so 2 < 3 and the loop adds the absent key.
                    if (itemEixoXPrimeiraSerie.Value.Count < listaValoresEixoXSegundaSerieUnificadas.Count())
                    {
                        foreach (var itemEixoXSegundaSerieUnificado in listaValoresEixoXSegundaSerieUnificadas)
                        {
                            if (!itemEixoXPrimeiraSerie.Value.ContainsKey(itemEixoXSegundaSerieUnificado))
                            {
                                // An empty list makes the point report zero count and zero sum, so
                                // every series ends with one point per unified key.
                                itemEixoXPrimeiraSerie.Value[itemEixoXSegundaSerieUnificado] = [];
                            }
                        }
                    }
                }

                foreach (var itemSerie in agrupamentoEixoXPrimeiraSerieTratado)
                {
                    List<ValoresGrafico> listValoresGraficoAgrupadoTratado = [];
                    // Sorting by position in the unified list gives every series the same point
                    // order, the order in which the keys were first met.
                    foreach (var itemPonto in itemSerie.Value.OrderBy(kvXb => listaValoresEixoXSegundaSerieUnificadas.IndexOf(kvXb.Key)))
                    {
                        var valoresGrafico = new ValoresGrafico()
                        {
                            ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo,
                            AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie,
                            ObjetoModeloX = (config.ObjetoEixoXPrimeiraSerie as EntidadeModelo),
                            AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie,
                            ValorLabelExibicao = itemPonto.Key.Item1.ToString(),
                            ValorLabelOriginal = itemPonto.Key.Item2,
                            ListaObjetos = itemPonto.Value.Select(x => x.Ligacao).ToList(),
                            ValorYContagem = 0,
                            ValorYContadorNaoNulos = 0,
                            ValorYCalculado = 0,
                            ValorYSoma = 0
                        };

                        foreach (var itemLigacaoPonto in itemPonto.Value)
                        {
                            var atributoEixoY_Desserializado = itemLigacaoPonto.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoY.Nome);
                            // The final true argument is passed only for the Y axis. A null result
                            // counts toward ValorYContagem but not toward the non-null count or
                            // the sum.
                            var (valorEixoY, valorEixoYOriginal) = AgrupamentoValor(atributoEixoY_Desserializado?.Valor, config.AgrupamentoEixoY, atributoEixoY, true);

                            valoresGrafico.ValorYContagem++;
                            if (valorEixoY != null)
                            {
                                valoresGrafico.ValorYContadorNaoNulos++;
                                valoresGrafico.ValorYSoma += Convert.ToDouble(valorEixoY);
                            }
                        }
                        listValoresGraficoAgrupadoTratado.Add(valoresGrafico);
                    }
                    // The series name is the display value of the first-series group; the point
                    // order follows the unified second-series key list, gap-filled points included.
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, listValoresGraficoAgrupadoTratado, listValoresGraficoAgrupadoTratado.Select(x => x.ListaObjetos).ToList(), itemSerie.Key.Item1.ToString(), RetornaStringTipoAgrupamentoEixoY(config));
                }
                return;
            }
            catch
            {
                // The bare throw rethrows with the original stack trace; the catch adds no
                // handling of its own.
                throw;
            }
        }
        #endregion
    }
}
