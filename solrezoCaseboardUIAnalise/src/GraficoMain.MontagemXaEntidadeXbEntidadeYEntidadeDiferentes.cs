using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using MathNet.Numerics.Statistics;
using MaterialDesignThemes.Wpf;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Builds one chart series per first-axis value. Each series holds one point per
        /// second-axis value, with the count and sum of the third attribute taken over the links in
        /// that group. Every series gets the same set of second-axis keys, so an empty group gives
        /// a point with zero count and zero sum.
        /// </summary>
        private void Montar_XaEntidade_XbEntidade_YEntidadeDiferentes(SfChart grafico)
        {
            try
            {
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;
                EntidadeModelo EntidadeModeloXa = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                EntidadeModelo EntidadeModeloXb = config.ObjetoEixoXSegundaSerie as EntidadeModelo;
                EntidadeModelo EntidadeModeloY = config.ObjetoEixoY as EntidadeModelo;

                AtributoModelo AtributoXA = config.AtributoModeloEixoXPrimeriaSerie;
                AtributoModelo AtributoXB = config.AtributoModeloEixoXSegundaSerie;
                AtributoModelo AtributoY = config.AtributoModeloEixoY;

                //Busca os XA com a entidade Y e opacionalmente ligados á uma entidade Xb
                var ligacoesPossiveis = Configuracoes.ListaLigacoes.Where(lig =>
                                (lig.EntidadeA.EntidadeModelo.Nome == EntidadeModeloXa.Nome
                              || lig.EntidadeA.EntidadeModelo.Nome == EntidadeModeloXb.Nome
                              || lig.EntidadeA.EntidadeModelo.Nome == EntidadeModeloY.Nome)
                              && (lig.EntidadeB.EntidadeModelo.Nome == EntidadeModeloXa.Nome
                              || lig.EntidadeB.EntidadeModelo.Nome == EntidadeModeloXb.Nome
                              || lig.EntidadeB.EntidadeModelo.Nome == EntidadeModeloY.Nome)).ToList();

                // Records are grouped by the first-axis value as a (display label, original
                // numeric value) pair. The label is an object, so two keys match only when the
                // label's Equals considers them equal.
                Dictionary<(object, double valorLabelOriginal), List<Ligacao>> ligacaoPorValorEixoXPrimeiraSerie = new Dictionary<(object, double), List<Ligacao>>();

                // One link can have the first-axis model on side A, on side B, or on both. Each
                // side is checked separately, so a link can fall into two first-axis groups.
                foreach (var ligacaoXa in ligacoesPossiveis)
                {
                    object valorLabelXa = new object();
                    double valorLabelXaOriginal;

                    //Se a entidade A da ligação for a entidade X escolhida para montar o gráfico
                    if (ligacaoXa.EntidadeA.EntidadeModelo.Nome == EntidadeModeloXa.Nome)
                    {
                        //Busca o atributo desserializado via erivações dos objeto no Tag da entidade A da ligação (XA)
                        AtributoDesserializado? atributoXaDesserializado = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXa.EntidadeA.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                        (valorLabelXa, valorLabelXaOriginal) = AgrupamentoValor(atributoXaDesserializado?.Valor, config.AgrupamentoEixoXPrimeriaSerie, AtributoXA);

                        // Create the group on first sight. The Contains check below keeps a link
                        // that appears twice from being counted twice in the same group.
                        if (!ligacaoPorValorEixoXPrimeiraSerie.ContainsKey((valorLabelXa, valorLabelXaOriginal)))
                            ligacaoPorValorEixoXPrimeiraSerie[(valorLabelXa, valorLabelXaOriginal)] = new List<Ligacao>();

                        if (!ligacaoPorValorEixoXPrimeiraSerie[(valorLabelXa, valorLabelXaOriginal)].Contains(ligacaoXa))
                            ligacaoPorValorEixoXPrimeiraSerie[(valorLabelXa, valorLabelXaOriginal)].Add(ligacaoXa);
                    }

                    //Se a entidade B da ligação for a entidade X escolhida para montar o gráfico
                    if (ligacaoXa.EntidadeB.EntidadeModelo.Nome == EntidadeModeloXa.Nome)
                    {
                        //Busca o atributo desserializado via derivações dos objeto no Tag da entidade B da ligação (XA)
                        AtributoDesserializado? atributoXaDesserializado = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXa.EntidadeB.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                        (valorLabelXa, valorLabelXaOriginal) = AgrupamentoValor(atributoXaDesserializado?.Valor, config.AgrupamentoEixoXPrimeriaSerie, AtributoXA);

                        if (!ligacaoPorValorEixoXPrimeiraSerie.ContainsKey((valorLabelXa, valorLabelXaOriginal)))
                            ligacaoPorValorEixoXPrimeiraSerie[(valorLabelXa, valorLabelXaOriginal)] = new List<Ligacao>();

                        if (!ligacaoPorValorEixoXPrimeiraSerie[(valorLabelXa, valorLabelXaOriginal)].Contains(ligacaoXa))
                            ligacaoPorValorEixoXPrimeiraSerie[(valorLabelXa, valorLabelXaOriginal)].Add(ligacaoXa);
                    }
                }

                //Armazena todos os valores do eixoX/SerieA para depois da agregação garatir que todos os eixos X terão o mesmo número de valores
                List<(object, double)> ListaValoresEixoXSerieA = new List<(object,double)>();

                //Essa variavel guaradará o valores do eixo X primeira, bem como o valor do eixo X segunda, bem com o valor do eixoY
                Dictionary<(object, double valorLabelOriginal), Dictionary<(object, double valorLabelOriginal), List<Ligacao>>> ligacaoPorValorEixoXAsegundaserie = new Dictionary<(object, double), Dictionary<(object, double), List<Ligacao>>>();

                foreach (var item in ligacaoPorValorEixoXPrimeiraSerie)
                {
                    if (!ligacaoPorValorEixoXAsegundaserie.ContainsKey(item.Key))
                        ligacaoPorValorEixoXAsegundaserie[item.Key] = new Dictionary<(object, double), List<Ligacao>>();

                    //Este espaço fica destinado para guardar os itens do XB e o as respectivas ligações
                    Dictionary<(object, double), List<Ligacao>> ligacaoXbPorValorEixoXSegundaSerie = new Dictionary<(object, double), List<Ligacao>>();

                    foreach (var ligacaoXb in item.Value)
                    {
                        object valorLabelXb = new object();
                        double valorLabelXbOriginal;

                        // The second-axis value is read from the opposite link here. Only links
                        // whose second-axis entity is on one of their ends produce a second-axis
                        // group. Links without one are dropped from this first-axis value
                        // entirely.
                        if (ligacaoXb.EntidadeA.EntidadeModelo.Nome == EntidadeModeloXb.Nome)
                        {
                            AtributoDesserializado? atributoXbDesserializado = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.EntidadeA.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);
                            (valorLabelXb, valorLabelXbOriginal) = AgrupamentoValor(atributoXbDesserializado?.Valor, config.AgrupamentoEixoXSegundaSerie, AtributoXB);

                            //Se o valor do eixo X atual estiver na lista de valores à remover (config.FiltroRemocao) ele não será contabilizado
                            if (!config.FiltrosRemocao.Any() || !config.FiltrosRemocao.Contains(valorLabelXb.ToString()))
                            {

                            //Garante a existecia das chaves
                            if (!ligacaoXbPorValorEixoXSegundaSerie.ContainsKey((valorLabelXb, valorLabelXbOriginal))) 
                                ligacaoXbPorValorEixoXSegundaSerie[(valorLabelXb, valorLabelXbOriginal)] = new List<Ligacao>();
                            // The same link can reach this group from both sides when both ends
                            // share the second-axis model. The Contains check keeps it from being
                            // counted twice.
                            if(!ligacaoXbPorValorEixoXSegundaSerie[(valorLabelXb, valorLabelXbOriginal)].Contains(ligacaoXb)) 
                                ligacaoXbPorValorEixoXSegundaSerie[(valorLabelXb, valorLabelXbOriginal)].Add(ligacaoXb);

                            //Adiciona no coleção de valores do eixoXSerieA o item atual
                            if (!ListaValoresEixoXSerieA.Contains((valorLabelXb, valorLabelXbOriginal)))
                                ListaValoresEixoXSerieA.Add((valorLabelXb, valorLabelXbOriginal));
                            }
                        }
                        // This check is independent of the side A branch, so a filtered side A
                        // value still lets side B be evaluated for that link.
                        if (ligacaoXb.EntidadeB.EntidadeModelo.Nome == EntidadeModeloXb.Nome)
                        {
                            AtributoDesserializado? atributoXbDesserializado = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.EntidadeB.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);
                            (valorLabelXb, valorLabelXbOriginal) = AgrupamentoValor(atributoXbDesserializado?.Valor, config.AgrupamentoEixoXSegundaSerie, AtributoXB);

                            //Se o valor do eixo X atual estiver na lista de valores à remover (config.FiltroRemocao) ele não será contabilizado
                            if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorLabelXb.ToString()))
                                continue;

                            //Garante a existecia das chaves
                            if (!ligacaoXbPorValorEixoXSegundaSerie.ContainsKey((valorLabelXb, valorLabelXbOriginal)))
                                ligacaoXbPorValorEixoXSegundaSerie[(valorLabelXb, valorLabelXbOriginal)] = new List<Ligacao>();
                            if (!ligacaoXbPorValorEixoXSegundaSerie[(valorLabelXb, valorLabelXbOriginal)].Contains(ligacaoXb))
                                ligacaoXbPorValorEixoXSegundaSerie[(valorLabelXb, valorLabelXbOriginal)].Add(ligacaoXb);

                            //Adiciona no coleção de valores do eixoXSerieA o item atual
                            if (!ListaValoresEixoXSerieA.Contains((valorLabelXb, valorLabelXbOriginal)))
                                ListaValoresEixoXSerieA.Add((valorLabelXb, valorLabelXbOriginal));
                        }
                    }

                    //Ao final, guarda o enviroment atual no guarda geral
                    ligacaoPorValorEixoXAsegundaserie[item.Key] = ligacaoXbPorValorEixoXSegundaSerie;
                }

                //Limpando a memória
                ligacaoPorValorEixoXPrimeiraSerie = null;

                #region Caso o eixoXa/eixoXb ví-a valer "vazio" para algum combo de valor, faz o  necessário para seter o valor para 0
                // This must run after every first-axis value has been processed, because the union
                // of second-axis values is only complete at that point.
                foreach (var itemAceitacaoEixoSerieA in ligacaoPorValorEixoXAsegundaserie)
                {
                    // Padding only runs when this first-axis value has fewer second-axis keys than
                    // the union collected above. The union only ever grows, so a smaller count
                    // always means some keys are missing. Example: the union holds {A, B, C} and
                    // this series has only {A}, so empty lists are added for B and C.
                    if (itemAceitacaoEixoSerieA.Value.Count < ListaValoresEixoXSerieA.Count())
                    {
                        foreach (var item in ListaValoresEixoXSerieA)
                        {
                            if (!itemAceitacaoEixoSerieA.Value.ContainsKey(item))
                                itemAceitacaoEixoSerieA.Value[item] = new List<Ligacao>();
                        }
                    }
                }
                #endregion

                foreach (var itemEixoXA in ligacaoPorValorEixoXAsegundaserie)
                {
                    List<ValoresGrafico> listaAgregacao = new List<ValoresGrafico>();

                    foreach (var itemEixoXB in itemEixoXA.Value.OrderBy(kvXb => ListaValoresEixoXSerieA.IndexOf(kvXb.Key)))
                    {
                        ValoresGrafico itemAgragcao = new ValoresGrafico();

                        //Define as entidades e atributos do eixo X
                        //OBS. O Y ja pode ser pré definido, pois ele não altera
                        itemAgragcao.ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        // The label uses the first-axis model object but the second-axis
                        // attribute. Each point is labelled by its second-axis value inside a
                        // series named by its first-axis value.
                        itemAgragcao.AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie;

                        itemAgragcao.ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        itemAgragcao.AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie;

                        // A point's display label and its original value both come from the
                        // second-axis key. Padded keys produce points with an empty list of
                        // objects.
                        itemAgragcao.ValorLabelExibicao = itemEixoXB.Key.Item1.ToString();
                        itemAgragcao.ValorLabelOriginal = itemEixoXB.Key.Item2;

                        itemAgragcao.ListaObjetos = itemEixoXB.Value;

                        itemAgragcao.ValorYContagem = 0;
                        itemAgragcao.ValorYSoma = 0;
                        itemAgragcao.ValorYCalculado = 0;
                        itemAgragcao.ValorYContadorNaoNulos = 0;

                        //Busca os valores Y
                        foreach (var ligacaoY in itemEixoXB.Value)
                        {
                            object valorLabelY = new object();

                            // The Y entity is taken from whichever end of the link has the Y model
                            // name. If neither end matches, side B is used.
                            Entidade entidadeY = ligacaoY.EntidadeA.EntidadeModelo.Nome == EntidadeModeloY.Nome ? ligacaoY.EntidadeA : ligacaoY.EntidadeB;
                            AtributoDesserializado atributoYDesserializado = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == entidadeY.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoY.Nome);
                            (valorLabelY, _) = AgrupamentoValor(atributoYDesserializado?.Valor, config.AgrupamentoEixoY, AtributoY, true);
                            
                            //Adiciona uma contagem
                            itemAgragcao.ValorYContagem++;
                            // Every link adds to the count, including links whose Y value is null.
                            // Only non-null values add to the sum and to the non-null counter.
                            // Example: values 3, null and 5 give a count of 3, a non-null count of
                            // 2 and a sum of 8.
                            if(valorLabelY != null)
                            {
                                //Adiciona a soma
                                itemAgragcao.ValorYContadorNaoNulos++;
                                itemAgragcao.ValorYSoma += Convert.ToDouble(valorLabelY);
                            }
                        }

                        listaAgregacao.Add(itemAgragcao);
                    }

                    // The series name is the display text of the first-axis key. The Y member name
                    // is chosen by the configured Y aggregation.
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, listaAgregacao, listaAgregacao.Select(x => x.ListaObjetos).ToList(), itemEixoXA.Key.Item1.ToString(), RetornaStringTipoAgrupamentoEixoY(config));
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the name of the ValoresGrafico property the series should bind to for Y.
        /// Aggregations not listed here return an empty string.
        /// </summary>
        private string RetornaStringTipoAgrupamentoEixoY(ConfiguracoesGrafico config)
        {
            switch (config.AgrupamentoEixoY)
            {
                case GraficoAgrupamentoEixos.Contagem:
                    return "ValorYContagem";
                case GraficoAgrupamentoEixos.Soma:
                    return "ValorYSoma";
                case GraficoAgrupamentoEixos.Media:
                // All of the statistical aggregations share ValorYCalculado. That value is left at
                // 0 in this method, so it must be filled in elsewhere before it is meaningful.
                case GraficoAgrupamentoEixos.MEDIANA:
                case GraficoAgrupamentoEixos.DESVIO_PADRAO:
                case GraficoAgrupamentoEixos.VARIANCIA:
                case GraficoAgrupamentoEixos.PERCENTIL_25:
                case GraficoAgrupamentoEixos.PERCENTIL_50:
                case GraficoAgrupamentoEixos.PERCENTIL_75:
                    return "ValorYCalculado";
                default:
                    return string.Empty;
            }

        }

    }
}
