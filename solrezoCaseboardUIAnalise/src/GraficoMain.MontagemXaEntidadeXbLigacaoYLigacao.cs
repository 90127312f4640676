using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.DAL;
using _solrezo.UTILS;
using MathNet.Numerics.LinearAlgebra.Factorization;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.TreeGrid;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Security.Policy;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Media3D;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {
        // Montar_graficos
        private void Montar_XaEntidade_XbLigacao_YLigacao(SfChart grafico)
        {
            try
            {
                // The chart's Tag must hold a ConfiguracoesGrafico, and the configured objects
                // must be the entity and link models cast here. Otherwise the casts throw.
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

                EntidadeModelo objetoXA = (EntidadeModelo)config.ObjetoEixoXPrimeiraSerie;
                LigacaoModelo objetoXB = (LigacaoModelo)config.ObjetoEixoXSegundaSerie;
                LigacaoModelo objetoY = (LigacaoModelo)config.ObjetoEixoY;

                AtributoModelo atributoXA = config.AtributoModeloEixoXPrimeriaSerie;
                AtributoModelo atributoXB = config.AtributoModeloEixoXSegundaSerie;
                AtributoModelo atributoY = config.AtributoModeloEixoY;

                // Pegar a entidade 'xa' e ver qual os valores dela, com isso vai agrupar(distinct).
                // Exemplo: 3 Entidade Pessoas na Ligação envolvendo, 2 com nome José e 1 com nome Paulo.
                // Depois, pegar os 'xb' separar com o mesmo nome e montar o grafico

                IEnumerable<LigacaoAtributosDesserializados> ligacoesXb = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == objetoXB.Nome);

                // Groups are keyed by the display label together with its numeric original value,
                // so two values that share a label but differ in original value stay separate
                // groups.
                Dictionary<(object Label, double valorOriginal), List<LigacaoAtributosDesserializados>> agrupamentoXa = new Dictionary<(object Label, double valorOriginal), List<LigacaoAtributosDesserializados>>();

                // Delimitar no eixo Xa, quais ligações tem esse valor e armazenar, para ser a base do agrupamento dos valores de Xb
                foreach (LigacaoAtributosDesserializados ligacaoDesserializadaXa in ligacoesXb)
                {
                    object valorAgrupamentoEixoX = new object();
                    double valorAgrupadoEixoXoriginal;

                    // Verifica se a Entidade envolvida na Ligação pertence ao objetoA, pois a ligação pode conter entidade do alvo1 e do alvo2 se for o caso
                    // Mas o gráfico é para as ligações onde envolvam o alvo1 e o alvo2 unicamente

                    if (ligacaoDesserializadaXa.Ligacao.EntidadeA.EntidadeModelo.Nome == objetoXA.Nome)
                    {

                        // Finds the linked entity by Guid, then its attribute by model name. If
                        // the entity has no such attribute, null is passed on and AgrupamentoValor
                        // decides the group for an empty value.
                        AtributoDesserializado atributoDesserializadoXa = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoDesserializadaXa.Ligacao.EntidadeA.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome); //vai guardar o atributo desserializado com o valor daquele atributo

                        (valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal) = AgrupamentoValor(atributoDesserializadoXa?.Valor, config.AgrupamentoEixoXPrimeriaSerie, atributoXA); // armazena o tipo do dado e já converte para o tipo do dado de seu atributomodelo

                        if (!agrupamentoXa.ContainsKey((valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)))
                        {
                            agrupamentoXa[(valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)] = new List<LigacaoAtributosDesserializados>();
                        }
                        // The same link is never listed twice under one key, which happens when
                        // both ends of a link give the same grouped value.
                        if (!agrupamentoXa[(valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)].Contains(ligacaoDesserializadaXa))
                        {
                            agrupamentoXa[(valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)].Add(ligacaoDesserializadaXa);
                        }
                    }

                    // This is not an else branch. A link whose two ends are both of the Xa entity
                    // model is grouped under both ends' values, so it can count in two Xa groups.
                    if (ligacaoDesserializadaXa.Ligacao.EntidadeB.EntidadeModelo.Nome == objetoXA.Nome)
                    {

                        AtributoDesserializado atributoDesserializadoXa = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoDesserializadaXa.Ligacao.EntidadeB.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome); //vai guardar o atributo desserializado com o valor daquele atributo

                        (valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal) = AgrupamentoValor(atributoDesserializadoXa?.Valor, config.AgrupamentoEixoXPrimeriaSerie, atributoXA); // armazena o tipo do dado e já converte para o tipo do dado de seu atributomodelo

                        if (!agrupamentoXa.ContainsKey((valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)))
                        {
                            agrupamentoXa[(valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)] = new List<LigacaoAtributosDesserializados>();
                        }
                        if (!agrupamentoXa[(valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)].Contains(ligacaoDesserializadaXa))
                        {
                            agrupamentoXa[(valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)].Add(ligacaoDesserializadaXa);
                        }

                    }
                }


                // Agrupando os possíveis valores de Xb com cada possível valor de Xa para ver quais entidades possuem esses valores, depois mais na existência de valor de entidade no registro Xb
                // agrupamento => Dictionary<Valor agrupado Eixo X, List<LigacaoAtributosDesserializados>>
                // x.Key -> Valor agrupado do eixo X
                // x.Value -> List<LigacaoAtributosDesserializados> so que agora sendo do Objeto XB no atributo X especificado
                List<(object Label, double valorOriginal)> todosIds = new List<(object Label, double valorOriginal)>();
                Dictionary<(object Label, double valorOriginal), Dictionary<(object Label, double valorOriginal), List<LigacaoAtributosDesserializados>>> categoriasCombinacoes = new Dictionary<(object Label, double valorOriginal), Dictionary<(object Label, double valorOriginal), List<LigacaoAtributosDesserializados>>>();

                foreach (var x in agrupamentoXa)
                {
                    if (!categoriasCombinacoes.ContainsKey(x.Key))
                    {
                        categoriasCombinacoes[x.Key] = new Dictionary<(object Label, double valorOriginal), List<LigacaoAtributosDesserializados>>();
                    }

                    Dictionary<(object Label, double valorOriginal), List<LigacaoAtributosDesserializados>> CategoriaXaPrimeiraSerie = new Dictionary<(object Label, double valorOriginal), List<LigacaoAtributosDesserializados>>();

                    foreach (var ligacaoXb in x.Value)
                    {
                        AtributoDesserializado atributoDesserializadoXb = ligacaoXb.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome); //vai guardar o atributo desserializado com o valor daquele atributo

                        // The Xb category comes from an attribute of the link itself, not of an
                        // entity, using the second-series grouping.
                        var (valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal) = AgrupamentoValor(atributoDesserializadoXb?.Valor, config.AgrupamentoEixoXSegundaSerie, atributoXB); // armazena o tipo do dado e já converte para o tipo do dado de seu atributomodelo

                        //não deve contabilizar se tiver na lista de filtros de remoção das categorias do eixo X
                        if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(valorAgrupamentoEixoX.ToString()))
                            continue;

                        if (!CategoriaXaPrimeiraSerie.ContainsKey((valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)))
                        {
                            CategoriaXaPrimeiraSerie[(valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)] = new List<LigacaoAtributosDesserializados>();
                        }

                        if (!CategoriaXaPrimeiraSerie[(valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)].Contains(ligacaoXb))
                        {
                            CategoriaXaPrimeiraSerie[(valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal)].Add(ligacaoXb);
                        }

                        // Collects every Xb category that appears under any Xa group, in order of
                        // first appearance. This is the full category set each series gets padded
                        // to.
                        if (!todosIds.Contains((valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal))) // Adiciona as categorias que serão criadas, para depois agrupar as séries com um respectivo count 0, caso não tenham objetos ligados e elas serem contabilizadas corretamente no gráfico
                            todosIds.Add((valorAgrupamentoEixoX, valorAgrupadoEixoXoriginal));
                    }

                    categoriasCombinacoes[x.Key] = CategoriaXaPrimeiraSerie;

                }
                // The Xa grouping is not used after this point. Its links are now held in
                // categoriasCombinacoes.
                agrupamentoXa = null;

                // Forma 2, pegar a quantidade de cada valor e armazenar separados por categoria (por valor do eixo X)
                // agrupadosEixoY =
                // x.Key -> Valor agrupado do eixo X
                // x.Value = Dictionary<(valorCategoriaEixoX), valoresGrafico>
                // x.Value[categoria ou id do eixo x final] => categoria a qual pertencerá esse grafico, ( valor a qual pertence a categoria a qual pertencerá esse grafico, valor original)
                // x.Value[categoria ou id do eixo x final].Y = contagem via ValoresGrafico
                // x.Value[categoria ou id do eixo x final].Label = label da categoria
                // x.Value[categoria ou id do eixo x final].X = valor a qual pertence a categoria a qual pertencerá esse grafico


                // percorrer a categoriasCmbinacoes para ter garantia que todas as séries tenham a mesma quantidade de categorias do resultado combinado e setar como 0 a entidade que estiver
                foreach (var categoria in categoriasCombinacoes)
                {
                    // Pads each Xa group with empty lists for the Xb categories it lacks, so every
                    // series has the same categories. For example, with Xb categories {A, B, C}
                    // and a group holding only A, B and C are added empty and later plot with
                    // count 0.
                    if (categoria.Value.Count < todosIds.Count())
                    {
                        foreach (var item in todosIds)
                        {
                            if (!categoria.Value.ContainsKey(item))
                            {
                                categoria.Value[item] = new List<LigacaoAtributosDesserializados>();
                            }
                        }
                    }
                }

                // Each Xa group becomes one series. Each of its Xb categories becomes one point of
                // that series.
                foreach (var categoria in categoriasCombinacoes)
                {
                    List<ValoresGrafico> valoresY = new List<ValoresGrafico>();

                    // Montar ValoresGrafico, para alimentar a serie no grafico
                    foreach (var registroEixoXSegundaSerie in categoria.Value.OrderBy(kvXb => todosIds.IndexOf(kvXb.Key)))
                    {
                        ValoresGrafico valoresEixoX = new ValoresGrafico();
                        valoresEixoX.ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        valoresEixoX.AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie;

                        valoresEixoX.ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        valoresEixoX.AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie;

                        // The point label is the Xb category. The original value is kept alongside
                        // it so sorting or lookups do not depend on the display text.
                        valoresEixoX.ValorLabelExibicao = registroEixoXSegundaSerie.Key.Label.ToString();
                        valoresEixoX.ValorLabelOriginal = registroEixoXSegundaSerie.Key.valorOriginal;

                        // Keeps the links behind the point. A padded category has an empty list
                        // here.
                        valoresEixoX.ListaObjetos = registroEixoXSegundaSerie.Value.Select(x => x.Ligacao).ToList();

                        // A padded category keeps all of these at 0.
                        valoresEixoX.ValorYContagem = 0;
                        valoresEixoX.ValorYContadorNaoNulos = 0;
                        valoresEixoX.ValorYCalculado = 0;
                        valoresEixoX.ValorYSoma = 0;

                        // Tranformando Y
                        foreach (var ligacaoEixoY in registroEixoXSegundaSerie.Value)
                        {
                            AtributoDesserializado atributoEixoY = ligacaoEixoY.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoY.Nome);
                            // retornaNull: true, as for every Y axis, so a missing value stays
                            // null instead of becoming a placeholder.
                            var (valorAgrupamentoEixoY, valorOriginal) = AgrupamentoValor(atributoEixoY?.Valor, config.AgrupamentoEixoY, atributoY, retornaNull: true);


                            // Every link in the category is counted, including those whose Y
                            // attribute is missing or empty.
                            valoresEixoX.ValorYContagem++;

                            // Only non-null Y values count toward the non-null counter and the
                            // sum. For example, Y values 2, null and 5 give Contagem 3, NaoNulos 2
                            // and Soma 7. ValorYCalculado stays 0 here.
                            if (valorAgrupamentoEixoY != null)
                            {
                                valoresEixoX.ValorYContadorNaoNulos++;
                                valoresEixoX.ValorYSoma += Convert.ToDouble(valorAgrupamentoEixoY);
                            }

                        }
                        valoresY.Add(valoresEixoX);

                    }

                    // The series is named after the Xa group label. The Y aggregation type is
                    // taken from the configuration and is only passed through to the series.
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, valoresY, valoresY.Select(x => x.ListaObjetos).ToList(), categoria.Key.Label.ToString(), RetornaStringTipoAgrupamentoEixoY(config));
                }
            }
            catch
            {
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
        }

    }

}
