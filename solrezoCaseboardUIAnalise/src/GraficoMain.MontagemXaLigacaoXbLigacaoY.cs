/*
 * Builds a grouped chart on a Syncfusion SfChart from the link data held by this window, driven by
 * the ConfiguracoesGrafico stored in the chart's Tag. Both methods keep only the links in
 * LigacoesDesserializadas whose link model matches the first X series, group them by the first X
 * attribute, and split each group by the second X attribute. They then pass one series per
 * first-axis group to CriarSerieParaGrafico. They differ only in where the Y value is read: an
 * attribute of the link itself, or an attribute of the entity at one end of the link, found in
 * EntidadesDesserializadas.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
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
        /// Y values come from an attribute of each link. grafico.Tag must hold a
        /// ConfiguracoesGrafico whose ObjetoEixoXPrimeiraSerie, ObjetoEixoXSegundaSerie and
        /// ObjetoEixoY are LigacaoModelo instances, or the casts below throw InvalidCastException
        /// before any series is created.
        /// </summary>
        private void Montar_XaLigacao_XbLigacao_YLigacao(SfChart grafico)
        {
            try
            {
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;
                var ligacaoModeloXa = (LigacaoModelo)config.ObjetoEixoXPrimeiraSerie;
                var ligacaoModeloXb = (LigacaoModelo)config.ObjetoEixoXSegundaSerie;
                var ligacaoModeloY = (LigacaoModelo)config.ObjetoEixoY;
                var atributoModeloXa = config.AtributoModeloEixoXPrimeriaSerie;
                var atributoModeloXb = config.AtributoModeloEixoXSegundaSerie;
                var atributoModeloY = config.AtributoModeloEixoY;


                //variavel para guardar as ligacoes que serão usadas no grafico, 
                //tendo como base o tipo correspondente ao eixo X PrimeiraSerie
                var ligacoesXaDesserializadas = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == ligacaoModeloXa.Nome);

                // Keys are value tuples of the display value and the numeric label returned by
                // AgrupamentoValor. Two links share a group only when the display values are
                // Equals and the labels are equal, so boxed 5 and boxed 5 match but boxed 5 and
                // boxed 5.0 do not.
                var valoresXaGrafico = new Dictionary<(object valor, double valorLabelOriginal), List<LigacaoAtributosDesserializados>>();

                // Agrupando as ligações a partir do atributoModeloXa
                foreach (var ligacao in ligacoesXaDesserializadas)
                {
                    // A link without the Xa attribute passes null to AgrupamentoValor instead of
                    // being skipped, so it still lands under whatever key AgrupamentoValor returns
                    // for a null value.
                    var atributoValor = ligacao.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                    var valor = AgrupamentoValor(atributoValor?.Valor, config.AgrupamentoEixoXPrimeriaSerie, atributoModeloXa);
                    var valorExibicao = valor.value;
                    var valorOriginal = valor.valorLabel;

                    if (!valoresXaGrafico.ContainsKey((valorExibicao, valorOriginal)))
                    {
                        valoresXaGrafico[(valorExibicao, valorOriginal)] = new List<LigacaoAtributosDesserializados>();
                    }

                    // The Contains check stops a link from appearing twice in one group if the
                    // source sequence repeats it.
                    if (!valoresXaGrafico[(valorExibicao, valorOriginal)].Contains(ligacao))
                    {
                        valoresXaGrafico[(valorExibicao, valorOriginal)].Add(ligacao);
                    }
                }

                // Distinct Xb keys across all Xa groups, in the order they are first seen. This
                // list later fixes both the set and the order of categories in every series.
                var filtrosXBSerieToTalizador = new List<(object valor, double label)>();

                var resultadoAgrupamentoDuasListas = new Dictionary<(object valor, double valorLabelOriginal), Dictionary<(object valor, double valorLabelOriginal), List<LigacaoAtributosDesserializados>>>();
                // Splits each Xa group by the second X attribute, producing Xa key, then Xb key,
                // then the links that have both values.
                foreach (var par in valoresXaGrafico)
                {
                    // The empty dictionary stored here is replaced by duasListas at the end of
                    // this iteration.
                    if (!resultadoAgrupamentoDuasListas.ContainsKey(par.Key))
                    {
                        resultadoAgrupamentoDuasListas[par.Key] = new Dictionary<(object valor, double valorLabelOriginal), List<LigacaoAtributosDesserializados>>();
                    }

                    var duasListas = new Dictionary<(object valor, double valorLabelOriginal), List<LigacaoAtributosDesserializados>>();
                    foreach (var ligacao in par.Value)
                    {
                        var atributoValor = ligacao.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);
                        var valor = AgrupamentoValor(atributoValor?.Valor, config.AgrupamentoEixoXSegundaSerie, atributoModeloXb);
                        var valorExibicao = valor.value;
                        var valorOriginal = valor.valorLabel;
                        // An Xb value whose display text is listed in FiltrosRemocao is dropped
                        // before grouping. It never becomes a category or enters
                        // filtrosXBSerieToTalizador, and the links carrying it are left out of
                        // every point.
                        if (!config.FiltrosRemocao.Any() || !config.FiltrosRemocao.Contains(valorExibicao.ToString()))
                        {
                            if (!duasListas.ContainsKey((valorExibicao, valorOriginal)))
                            {
                                duasListas[(valorExibicao, valorOriginal)] = new List<LigacaoAtributosDesserializados>();
                            }

                            if (!duasListas[(valorExibicao, valorOriginal)].Contains(ligacao))
                            {
                                duasListas[(valorExibicao, valorOriginal)].Add(ligacao);
                            }

                            if (!filtrosXBSerieToTalizador.Contains((valorExibicao, valorOriginal)))
                            {
                                filtrosXBSerieToTalizador.Add((valorExibicao, valorOriginal));
                            }
                        }
                    }

                    // An Xa group whose links were all filtered out is still kept, with an empty
                    // dictionary, so it still yields a series.
                    resultadoAgrupamentoDuasListas[par.Key] = duasListas;
                }

                valoresXaGrafico = null;

                // Pads every Xa group with an empty list for each Xb key it lacks, so all series
                // have the same categories. Example: links A/x, A/y and B/y give the list [x, y].
                // Group B holds only y, so x is added with no links and later shows a count of 0.
                foreach (var primeiroAgrupamento in resultadoAgrupamentoDuasListas)
                {
                    // Each group's keys are a subset of filtrosXBSerieToTalizador, so a smaller
                    // count means at least one key is missing.
                    if (primeiroAgrupamento.Value.Count < filtrosXBSerieToTalizador.Count())
                    {
                        foreach (var item in filtrosXBSerieToTalizador)
                        {
                            if (!primeiroAgrupamento.Value.ContainsKey(item))
                            {
                                primeiroAgrupamento.Value[item] = new List<LigacaoAtributosDesserializados>();
                            }
                        }
                    }
                }

                foreach (var primeiroAgrupamento in resultadoAgrupamentoDuasListas)
                {
                    List<ValoresGrafico> listaMontagemGrafico = new();

                    // Orders the points by each key's position in filtrosXBSerieToTalizador
                    // instead of by dictionary order. Padded keys were appended last, so without
                    // this, group B above would yield y before x while group A yields x before y.
                    foreach (var segundoAgrupamento in primeiroAgrupamento.Value.OrderBy(kvXb => filtrosXBSerieToTalizador.IndexOf(kvXb.Key)))
                    {
                        var calculo = new ValoresGrafico();
                        // The label pairs the first-series object with the Xb attribute, while the
                        // X pairs it with the Xa attribute, so each point is identified by both
                        // grouping levels.
                        calculo.ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        calculo.AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie;

                        calculo.ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        calculo.AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie;

                        calculo.ValorLabelExibicao = segundoAgrupamento.Key.valor.ToString();
                        calculo.ValorLabelOriginal = segundoAgrupamento.Key.valorLabelOriginal;

                        // The raw links behind the point are kept with it; padded categories get
                        // an empty list.
                        calculo.ListaObjetos = segundoAgrupamento.Value.Select(x => x.Ligacao).ToList();

                        //Zerando Valores
                        calculo.ValorYContagem = 0;
                        calculo.ValorYCalculado = 0;
                        calculo.ValorYContadorNaoNulos = 0;
                        calculo.ValorYSoma = 0;

                        // Every link counts toward ValorYContagem, but only non-null Y values
                        // count as non-null and add to the sum. For Y values 2, null and 5 the
                        // point gets a count of 3, a non-null count of 2 and a sum of 7.
                        foreach (var ligacao in segundoAgrupamento.Value)
                        {
                            object valorY = new object();
                            var atributoNoMomento = ligacao.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoY.Nome);
                            // The Y value goes through the same AgrupamentoValor used for the X
                            // keys, with the Y grouping setting and the extra true argument. Only
                            // its display value is used.
                            var valorAgrupadoY = AgrupamentoValor(atributoNoMomento?.Valor, config.AgrupamentoEixoY, atributoModeloY, true);
                            valorY = valorAgrupadoY.value;
                            calculo.ValorYContagem++;
                            if (valorY != null)
                            {
                                calculo.ValorYContadorNaoNulos++;
                                calculo.ValorYSoma += Convert.ToDouble(valorY);
                            }

                        }
                        listaMontagemGrafico.Add(calculo);
                    }

                    // One series per Xa group, named by the Xa display value. The per-point link
                    // lists are passed in the same order as the points, so index i of each list
                    // describes the same category.
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, listaMontagemGrafico,listaMontagemGrafico.Select(x => x.ListaObjetos).ToList(),
                        primeiroAgrupamento.Key.valor.ToString(), RetornaStringTipoAgrupamentoEixoY(config));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>
        /// Same grouping, padding, ordering and counting as Montar_XaLigacao_XbLigacao_YLigacao.
        /// Only the Y source differs: ObjetoEixoY must be an EntidadeModelo, and the Y attribute is
        /// read from the entity at one end of each link.
        /// </summary>
        private void Montar_XaLigacao_XbLigacao_YEntidade(SfChart grafico)
        {
            try
            {
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;
                var ligacaoModeloXa = (LigacaoModelo)config.ObjetoEixoXPrimeiraSerie;
                var ligacaoModeloXb = (LigacaoModelo)config.ObjetoEixoXSegundaSerie;
                var entidadeModeloY = (EntidadeModelo)config.ObjetoEixoY;
                var atributoModeloXa = config.AtributoModeloEixoXPrimeriaSerie;
                var atributoModeloXb = config.AtributoModeloEixoXSegundaSerie;
                var atributoModeloY = config.AtributoModeloEixoY;


                //variavel para guardar as ligacoes que serão usadas no grafico, 
                //tendo como base o tipo correspondente ao eixo X PrimeiraSerie
                var ligacoesXaDesserializadas = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == ligacaoModeloXa.Nome);


                var valoresXaGrafico = new Dictionary<(object valor, double valorLabelOriginal), List<LigacaoAtributosDesserializados>>();

                // Agrupando as ligações a partir do atributoModeloXa
                foreach (var ligacao in ligacoesXaDesserializadas)
                {
                    var atributoValor = ligacao.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                    var valor = AgrupamentoValor(atributoValor?.Valor, config.AgrupamentoEixoXPrimeriaSerie, atributoModeloXa);
                    var valorExibicao = valor.value;
                    var valorOriginal = valor.valorLabel;

                    if (!valoresXaGrafico.ContainsKey((valorExibicao, valorOriginal)))
                    {
                        valoresXaGrafico[(valorExibicao, valorOriginal)] = new List<LigacaoAtributosDesserializados>();
                    }

                    if (!valoresXaGrafico[(valorExibicao, valorOriginal)].Contains(ligacao))
                    {
                        valoresXaGrafico[(valorExibicao, valorOriginal)].Add(ligacao);
                    }
                }

                // Distinct Xb keys in first-seen order, used below to give every series the same
                // categories in the same order.
                var filtrosXBSerieToTalizador = new List<(object valor, double valorLabelOriginal)>();

                var resultadoAgrupamentoDuasListas = new Dictionary<(object valor, double valorLabelOriginal), Dictionary<(object valor, double valorLabelOriginal), List<LigacaoAtributosDesserializados>>>();
                foreach (var par in valoresXaGrafico)
                {
                    if (!resultadoAgrupamentoDuasListas.ContainsKey(par.Key))
                    {
                        resultadoAgrupamentoDuasListas[par.Key] = new Dictionary<(object valor, double valorLabelOriginal), List<LigacaoAtributosDesserializados>>();
                    }

                    var duasListas = new Dictionary<(object valor, double valorLabelOriginal), List<LigacaoAtributosDesserializados>>();
                    foreach (var ligacao in par.Value)
                    {
                        var atributoValor = ligacao.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);
                        var valor = AgrupamentoValor(atributoValor?.Valor, config.AgrupamentoEixoXSegundaSerie, atributoModeloXb);
                        var valorExibicao = valor.value;
                        var valorOriginal = valor.valorLabel;
                        // Xb values whose display text is in FiltrosRemocao are excluded here, as
                        // in the link-based method.
                        if (!config.FiltrosRemocao.Any() || !config.FiltrosRemocao.Contains(valorExibicao.ToString()))
                        {
                            if (!duasListas.ContainsKey((valorExibicao, valorOriginal)))
                            {
                                duasListas[(valorExibicao, valorOriginal)] = new List<LigacaoAtributosDesserializados>();
                            }

                            if (!duasListas[(valorExibicao, valorOriginal)].Contains(ligacao))
                            {
                                duasListas[(valorExibicao, valorOriginal)].Add(ligacao);
                            }

                            if (!filtrosXBSerieToTalizador.Contains((valorExibicao, valorOriginal)))
                            {
                                filtrosXBSerieToTalizador.Add((valorExibicao, valorOriginal));
                            }
                        }
                    }

                    resultadoAgrupamentoDuasListas[par.Key] = duasListas;
                }

                valoresXaGrafico = null;

                // Adds empty lists for any Xb category an Xa group lacks, so every series gets a
                // point per category with zero counts.
                foreach (var primeiroAgrupamento in resultadoAgrupamentoDuasListas)
                {
                    if (primeiroAgrupamento.Value.Count < filtrosXBSerieToTalizador.Count())
                    {
                        foreach (var item in filtrosXBSerieToTalizador)
                        {
                            if (!primeiroAgrupamento.Value.ContainsKey(item))
                            {
                                primeiroAgrupamento.Value[item] = new List<LigacaoAtributosDesserializados>();
                            }
                        }
                    }
                }

                foreach (var primeiroAgrupamento in resultadoAgrupamentoDuasListas)
                {
                    List<ValoresGrafico> listaMontagemGrafico = new();

                    // Sorting by position in filtrosXBSerieToTalizador keeps the category order
                    // the same across all series.
                    foreach (var segundoAgrupamento in primeiroAgrupamento.Value.OrderBy(kvXb => filtrosXBSerieToTalizador.IndexOf(kvXb.Key)))
                    {
                        var calculo = new ValoresGrafico();
                        calculo.ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        calculo.AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie;

                        calculo.ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        calculo.AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie;

                        calculo.ValorLabelExibicao = segundoAgrupamento.Key.valor.ToString();
                        calculo.ValorLabelOriginal = segundoAgrupamento.Key.valorLabelOriginal;

                        calculo.ListaObjetos = segundoAgrupamento.Value.Select(x => x.Ligacao).ToList();

                        //Zerando Valores
                        calculo.ValorYContagem = 0;
                        calculo.ValorYContadorNaoNulos = 0;
                        calculo.ValorYCalculado = 0;
                        calculo.ValorYSoma = 0;

                        foreach (var ligacao in segundoAgrupamento.Value)
                        {
                            object valorY = new object();
                            // End A is chosen when its entity model name matches the Y entity
                            // model; otherwise end B is taken without checking its model. A link
                            // joining two entities of the Y model is therefore always read from
                            // end A.
                            var entidade = ligacao.Ligacao.EntidadeA.EntidadeModelo.Nome == entidadeModeloY.Nome ? ligacao.Ligacao.EntidadeA : ligacao.Ligacao.EntidadeB;
                            // The entity's deserialized attributes are matched by Guid, and the
                            // first match in EntidadesDesserializadas is used.
                            EntidadeAtributosDesserializados? entidadeAtributosDesserializados = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == entidade.Guid);
                            var atributoNoMomento = entidadeAtributosDesserializados.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == atributoModeloY.Nome);
                            // The entity's Y attribute, or null when the entity lacks it, goes
                            // through AgrupamentoValor just as the link attribute does in the
                            // link-based method.
                            var valorAgrupadoY = AgrupamentoValor(atributoNoMomento?.Valor, config.AgrupamentoEixoY, atributoModeloY, true);
                            valorY = valorAgrupadoY.value;
                            // Counting is per link, not per distinct entity: two links to the same
                            // entity add its Y value twice.
                            calculo.ValorYContagem++;
                            if (valorY != null)
                            {
                                calculo.ValorYContadorNaoNulos++;
                                calculo.ValorYSoma += Convert.ToDouble(valorY);
                            }
                            
                        }
                        listaMontagemGrafico.Add(calculo);
                    }

                    // Emits the series for this Xa group with the per-point link lists aligned to
                    // the points, labelled by the Xa display value and the Y grouping text.
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, listaMontagemGrafico, listaMontagemGrafico.Select(x => x.ListaObjetos).ToList(), 
                        primeiroAgrupamento.Key.valor.ToString(), RetornaStringTipoAgrupamentoEixoY(config));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
