/*
 * Builds a chart in which each series is one value of a first X attribute and each point in it is
 * one value of a second X attribute, with link counts as the Y values. One variant takes the first
 * attribute from an entity at either end of a link and the second from the link itself; the other
 * does the reverse. Both read the settings from the chart's Tag, take links from
 * LigacoesDesserializadas and entity attributes from EntidadesDesserializadas, and turn raw values
 * into a (display, original) key through AgrupamentoValor. Links are grouped by the first key,
 * regrouped by the second, and every series is padded to the same set of second keys. Each series
 * is then handed to CriarSerieParaGrafico.
 */
using _solrezo.Caseboard.Entities;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using static _solrezo.Caseboard.Entities.Grafico;
using Syncfusion.Windows.PdfViewer;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Dynamic;

namespace _solrezo.Caseboard.UI.Analise;

public partial class GraficoMain
{
    /// <summary>
    /// Series come from an entity attribute, read at whichever end of the link has the configured
    /// entity model. Points come from an attribute of the link itself. Only links whose model name
    /// matches the second-series object are considered, and the chart's Tag must hold a
    /// ConfiguracoesGrafico or the cast below throws.
    /// </summary>
    private void Montar_XaEntidade_XbLigacao(SfChart grafico)
    {
        try
        {
            var config = (ConfiguracoesGrafico)grafico.Tag;


            // The first-series object is read as an EntidadeModelo and the second as a
            // LigacaoModelo. Their Nome values select the link ends and the links used below.
            var entidadeX1 = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
            var ligacaoX2 = config.ObjetoEixoXSegundaSerie as LigacaoModelo;
            var atributoEntidadeX1 = config.AtributoModeloEixoXPrimeriaSerie;
            var atributoLigacaoX2 = config.AtributoModeloEixoXSegundaSerie;

            var agrupamentoEixoComparacaoX1 = config.AgrupamentoEixoXPrimeriaSerie;
            var agrupamentoEixoComparacaoX2 = config.AgrupamentoEixoXSegundaSerie;

            // This is a deferred query. It runs when the foreach below enumerates it and matches
            // links by model name only.
            var ligacoes = LigacoesDesserializadas.Where(x => x.Ligacao.LigacaoModelo.Nome == ligacaoX2.Nome);

            // The key is the (display value, original number) pair returned by AgrupamentoValor.
            // As a value tuple it compares Item1 with Equals, so equal boxed values share one
            // group.
            var agrupamentoLigacao = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

            // Geração de valores do EIXO X, Primeira Serie
            foreach (var ligacaoDesserializadaXa in ligacoes)
            {
                var itemGraficoLiagacao = new object();
                var itemGraficoLiagacaoValorOriginal = 0.0;
                // Validação de o objeto é o ENTIDADE A e ser o mesmo do EIXO X, primeira serie
                if (ligacaoDesserializadaXa.Ligacao.EntidadeA.EntidadeModelo.Nome == entidadeX1.Nome)
                {
                    // Finds the deserialized entity at end A by Guid, then its attribute with the
                    // first-series attribute name. If either is missing the value is null, and the
                    // link is still grouped under whatever key AgrupamentoValor returns for null.
                    var atributoEntidade = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoDesserializadaXa.Ligacao.EntidadeA.Guid)
                        ?.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);

                    (itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal ) = AgrupamentoValor(atributoEntidade?.Valor, agrupamentoEixoComparacaoX1, atributoEntidadeX1);

                    if (!agrupamentoLigacao.ContainsKey((itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)))
                        agrupamentoLigacao[(itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)] = new List<LigacaoAtributosDesserializados>();
                    // A link whose ends A and B both have the first-series entity model and the
                    // same grouped value reaches this group twice, and this check keeps one copy.
                    // With different values the link sits in two groups and is counted in both.
                    if (!agrupamentoLigacao[(itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)].Contains(ligacaoDesserializadaXa))
                        agrupamentoLigacao[(itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)].Add(ligacaoDesserializadaXa);
                }

                // Validação de o objeto é o ENTIDADE B e ser o mesmo do EIXO X, primeira serie
                if (ligacaoDesserializadaXa.Ligacao.EntidadeB.EntidadeModelo.Nome == entidadeX1.Nome)
                {
                    // This is a separate if, not an else, so end B is examined even when end A
                    // already matched.
                    var atributoEntidade = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoDesserializadaXa.Ligacao.EntidadeB.Guid)
                        ?.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);

                    (itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal) = AgrupamentoValor(atributoEntidade?.Valor, agrupamentoEixoComparacaoX1, atributoEntidadeX1);

                    if (!agrupamentoLigacao.ContainsKey((itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)))
                        agrupamentoLigacao[(itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)] = new List<LigacaoAtributosDesserializados>();
                    if (!agrupamentoLigacao[(itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)].Contains(ligacaoDesserializadaXa))
                        agrupamentoLigacao[(itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)].Add(ligacaoDesserializadaXa);
                }
            }

            // Geração de valores do EIXO X, Segunda Serie

            // Geração de dicionario da segunda serie, passando de:
            // Dictionary<(object, double), List<LigacaoAtributosDesserializados>>
            // Para:
            // Dictionary<(object, double), Dictionary<(object, double), List<LigacaoAtributosDesserializados>>>
            // Serie1 - Segunda Serie - Lista de ligacoes
            var todoEixoXSegundaSerie = new List<(object, double)>();
            var agrupamentoLigacao_Eixo1_Eixo2 = new Dictionary<(object, double), Dictionary<(object, double), List<LigacaoAtributosDesserializados>>>();

            foreach (var ligacaoPrimeiraSerie in agrupamentoLigacao)
            {
                if (!agrupamentoLigacao_Eixo1_Eixo2.ContainsKey(ligacaoPrimeiraSerie.Key))
                    agrupamentoLigacao_Eixo1_Eixo2[ligacaoPrimeiraSerie.Key] = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

                // This dictionary is built fresh for each first-series group and stored at the end
                // of the loop, replacing the empty entry created just above.
                var agrupamentoLigacao_Eixo2 = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

                foreach (var ligacaoXb in ligacaoPrimeiraSerie.Value)
                {
                    var itemGraficoLigacao = new object();
                    var itemGraficoLigacaoValorOriginal = 0.0;

                    // The second-series value is read from the link's own attributes by name, not
                    // from an entity.
                    var atributoValorLigacao2 = ligacaoXb.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);

                    (itemGraficoLigacao, itemGraficoLigacaoValorOriginal) = AgrupamentoValor(atributoValorLigacao2?.Valor, agrupamentoEixoComparacaoX2, atributoLigacaoX2);

                    // Filtering compares the display text of the grouped value, so the removal
                    // list must hold display strings. A filtered link is dropped only from this
                    // first-series group, and its key is not recorded unless another link brings
                    // it in.
                    if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(itemGraficoLigacao.ToString()))
                        continue;

                    if (!agrupamentoLigacao_Eixo2.ContainsKey((itemGraficoLigacao, itemGraficoLigacaoValorOriginal)))
                        agrupamentoLigacao_Eixo2[(itemGraficoLigacao, itemGraficoLigacaoValorOriginal)] = new List<LigacaoAtributosDesserializados>();
                    
                    if (!agrupamentoLigacao_Eixo2[(itemGraficoLigacao, itemGraficoLigacaoValorOriginal)].Contains(ligacaoXb))
                        agrupamentoLigacao_Eixo2[(itemGraficoLigacao, itemGraficoLigacaoValorOriginal)].Add(ligacaoXb);
                    
                    // The linear Contains keeps first-appearance order, which later fixes the
                    // order of points in every series.
                    if(!todoEixoXSegundaSerie.Contains((itemGraficoLigacao, itemGraficoLigacaoValorOriginal)))
                        todoEixoXSegundaSerie.Add((itemGraficoLigacao, itemGraficoLigacaoValorOriginal));
                }

                // A first-series group whose links were all filtered still keeps an empty entry.
                // It therefore still yields a series, padded with empty points if other groups
                // have keys.
                agrupamentoLigacao_Eixo1_Eixo2[ligacaoPrimeiraSerie.Key] = agrupamentoLigacao_Eixo2;
            }

            // The flat grouping is not read again. Its lists live on inside the nested dictionary.
            agrupamentoLigacao = null;

            foreach (var primeiraSerie in agrupamentoLigacao_Eixo1_Eixo2)
            {
                if (primeiraSerie.Value.Count < todoEixoXSegundaSerie.Count())
                {
                    foreach (var eixoSegundaSerie in todoEixoXSegundaSerie)
                    {
                        if(!primeiraSerie.Value.ContainsKey(eixoSegundaSerie))
                        {
                            primeiraSerie.Value[eixoSegundaSerie] = new List<LigacaoAtributosDesserializados>();
                        }
                    }
                }
            }
            
            // This adds up the number of links in every second-series group of every
            // first-series group. Padded entries add nothing.
            double contagemTotalLigacoes = 0;
            
            foreach (var primeiraSerie in agrupamentoLigacao_Eixo1_Eixo2)
            {
                contagemTotalLigacoes += primeiraSerie.Value.Sum(x => x.Value.Count);
            }

            foreach (var primeiraSerie in agrupamentoLigacao_Eixo1_Eixo2)
            {
                var valores = new List<ValoresGrafico>();
                foreach (var segundaSerie in primeiraSerie.Value.OrderBy(kvXb => todoEixoXSegundaSerie.IndexOf(kvXb.Key)))
                {
                    var valoresGraficos = new ValoresGrafico();
                    valoresGraficos.ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                    valoresGraficos.AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie;
                    valoresGraficos.ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                    valoresGraficos.AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie;
                    
                    // Item1 is the display value and Item2 the numeric original produced by
                    // AgrupamentoValor.
                    valoresGraficos.ValorLabelExibicao = segundaSerie.Key.Item1.ToString();
                    valoresGraficos.ValorLabelOriginal = segundaSerie.Key.Item2;
                    valoresGraficos.ListaObjetos = segundaSerie.Value.Select(x => x.Ligacao).ToList();
                    valoresGraficos.ValorYContagem = segundaSerie.Value.Count();
                    // This is a share of all counted links, not of this series. Example: 3 links
                    // at this point out of 8 overall gives 3 * 100 / 8 = 37.5.
                    valoresGraficos.ValorYCalculado = Math.Round((valoresGraficos.ValorYContagem * 100)/contagemTotalLigacoes, 2);
                    
                    valores.Add(valoresGraficos);
                }
                
                // Creates one chart series per first-series group, named by its display value,
                // with Y bound by property name to ValorYContagem. The per-point link lists are
                // passed in the same order as the points.
                CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x=>x.ListaObjetos).ToList(), primeiraSerie.Key.Item1.ToString(), nameof(ValoresGrafico.ValorYContagem));
                
            }
        }
        catch (Exception)
        {
            // Rethrows unchanged and keeps the original stack trace. The try adds no handling of
            // its own.
            throw;
        }
    }

    /// <summary>
    /// Mirror of the method above: series come from an attribute of the link itself, and points
    /// come from an entity attribute at whichever end has the configured entity model. Only links
    /// whose model name matches the first-series object are considered.
    /// </summary>
    private void Montar_XaLigacao_XbEntidade(SfChart grafico)
    {
        try
        {
            var config = (ConfiguracoesGrafico)grafico.Tag;

            // These are direct casts. A first-series object that is not a LigacaoModelo, or a
            // second-series object that is not an EntidadeModelo, throws InvalidCastException
            // here.
            var ligacaoX1 = (LigacaoModelo)config.ObjetoEixoXPrimeiraSerie;
            var entidadeX2 = (EntidadeModelo)config.ObjetoEixoXSegundaSerie;
            var atributoEntidadeX1 = config.AtributoModeloEixoXPrimeriaSerie;
            var atributoEntidadeX2 = config.AtributoModeloEixoXSegundaSerie;

            var agrupamentoEixoComparacaoX1 = config.AgrupamentoEixoXPrimeriaSerie;
            var agrupamentoEixoComparacaoX2 = config.AgrupamentoEixoXSegundaSerie;

            var ligacoes = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == ligacaoX1.Nome);

            var agrupamentoLigacao = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

            // Geração de valores do EIXO X, Primeira Serie
            foreach (var ligacao in ligacoes)
            {
                // atributoEntidadeX1 holds the first-series attribute, matched here against the
                // link's own attributes. When it is null the ?. yields null, so only attributes
                // whose name is null would match.
                var atributoLigacao = ligacao.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == atributoEntidadeX1?.Nome);

                var (itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal) = AgrupamentoValor(atributoLigacao?.Valor, agrupamentoEixoComparacaoX1, atributoEntidadeX1);

                if (!agrupamentoLigacao.ContainsKey((itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)))
                    agrupamentoLigacao[(itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)] = new List<LigacaoAtributosDesserializados>();
                if (!agrupamentoLigacao[(itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)].Contains(ligacao))
                    agrupamentoLigacao[(itemGraficoLiagacao, itemGraficoLiagacaoValorOriginal)].Add(ligacao);
            }

            // Geração de valores do EIXO X, Segunda Serie

            // Geração de dicionario da segunda serie, passando de:
            // Dictionary<(object, double), List<LigacaoAtributosDesserializados>>
            // Para:
            // Dictionary<(object, double), Dictionary<(object, double), List<LigacaoAtributosDesserializados>>>
            // Serie1 - Segunda Serie - Lista de ligacoes
            var todoEixoXSegundaSerie = new List<(object, double)>();
            var agrupamentoLigacao_Eixo1_Eixo2 = new Dictionary<(object, double), Dictionary<(object, double), List<LigacaoAtributosDesserializados>>>();

            foreach (var ligacaoPrimeiraSerie in agrupamentoLigacao)
            {
                if (!agrupamentoLigacao_Eixo1_Eixo2.ContainsKey(ligacaoPrimeiraSerie.Key))
                    agrupamentoLigacao_Eixo1_Eixo2[ligacaoPrimeiraSerie.Key] = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

                var agrupamentoLigacao_Eixo2 = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

                foreach (var ligacaoXb in ligacaoPrimeiraSerie.Value)
                {
                    var itemGraficoEntidade = new object();
                    var itemGraficoEntidadeValorOriginal = 0.0;

                    // Ends A and B are examined independently. When both match with the same
                    // grouped value the link is stored once at that point; with different values
                    // it appears at two points and counts twice in the total.
                    if (ligacaoXb.Ligacao.EntidadeA.EntidadeModelo.Nome == entidadeX2.Nome)
                    {
                        // Looks up end A's entity by Guid and then its second-series attribute by
                        // name. A missing entity or attribute passes null on to AgrupamentoValor.
                        var atributoValorEntidade = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.Ligacao.EntidadeA.Guid)
                            ?.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);

                        (itemGraficoEntidade, itemGraficoEntidadeValorOriginal) = AgrupamentoValor(atributoValorEntidade?.Valor, agrupamentoEixoComparacaoX2, atributoEntidadeX2);
                        
                        // If end A's value is excluded, the link is left out of that group only;
                        // end B is still examined for this link.
                        if (!(config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(itemGraficoEntidade.ToString())))
                        {
                            if (!agrupamentoLigacao_Eixo2.ContainsKey((itemGraficoEntidade, itemGraficoEntidadeValorOriginal)))
                                agrupamentoLigacao_Eixo2[(itemGraficoEntidade, itemGraficoEntidadeValorOriginal)] = new List<LigacaoAtributosDesserializados>();
                            if (!agrupamentoLigacao_Eixo2[(itemGraficoEntidade, itemGraficoEntidadeValorOriginal)].Contains(ligacaoXb))
                                agrupamentoLigacao_Eixo2[(itemGraficoEntidade, itemGraficoEntidadeValorOriginal)].Add(ligacaoXb);
                            if(!todoEixoXSegundaSerie.Contains((itemGraficoEntidade, itemGraficoEntidadeValorOriginal)))
                                todoEixoXSegundaSerie.Add((itemGraficoEntidade, itemGraficoEntidadeValorOriginal));
                        }

                    }

                    if (ligacaoXb.Ligacao.EntidadeB.EntidadeModelo.Nome == entidadeX2.Nome)
                    {
                        var atributoValorEntidade = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.Ligacao.EntidadeB.Guid)
                            ?.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);

                        (itemGraficoEntidade, itemGraficoEntidadeValorOriginal) = AgrupamentoValor(atributoValorEntidade?.Valor, agrupamentoEixoComparacaoX2, atributoEntidadeX2);

                        // Here continue moves to the next link. Since this is the last step for
                        // the link, the effect matches the check on end A.
                        if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(itemGraficoEntidade.ToString()))
                            continue;

                        if (!agrupamentoLigacao_Eixo2.ContainsKey((itemGraficoEntidade, itemGraficoEntidadeValorOriginal)))
                            agrupamentoLigacao_Eixo2[(itemGraficoEntidade, itemGraficoEntidadeValorOriginal)] = new List<LigacaoAtributosDesserializados>();
                        if (!agrupamentoLigacao_Eixo2[(itemGraficoEntidade, itemGraficoEntidadeValorOriginal)].Contains(ligacaoXb))
                            agrupamentoLigacao_Eixo2[(itemGraficoEntidade, itemGraficoEntidadeValorOriginal)].Add(ligacaoXb);
                        if(!todoEixoXSegundaSerie.Contains((itemGraficoEntidade, itemGraficoEntidadeValorOriginal)))
                            todoEixoXSegundaSerie.Add((itemGraficoEntidade, itemGraficoEntidadeValorOriginal));

                    }
                }

                // Replaces the placeholder entry created above. Groups left empty by filtering
                // survive and are padded below.
                agrupamentoLigacao_Eixo1_Eixo2[ligacaoPrimeiraSerie.Key] = agrupamentoLigacao_Eixo2;
            }

            agrupamentoLigacao = null;
            // Pads every series to the full set of second-series keys, in the same way as the
            // first variant.
            foreach (var primeiraSerie in agrupamentoLigacao_Eixo1_Eixo2)
            {
                if (primeiraSerie.Value.Count < todoEixoXSegundaSerie.Count())
                {
                    foreach (var eixoSegundaSerie in todoEixoXSegundaSerie)
                    {
                        if(!primeiraSerie.Value.ContainsKey(eixoSegundaSerie))
                        {
                            primeiraSerie.Value[eixoSegundaSerie] = new List<LigacaoAtributosDesserializados>();
                        }
                    }
                }
            }
            
            // As above, this is the total number of links across all second-series groups.
            // Padded entries add nothing.
            double contagemTotalLigacoes = 0;
            
            foreach (var primeiraSerie in agrupamentoLigacao_Eixo1_Eixo2)
            {
                contagemTotalLigacoes += primeiraSerie.Value.Sum(x => x.Value.Count);
            }
            
            foreach (var primeiraSerie in agrupamentoLigacao_Eixo1_Eixo2)
            {
                var valores = new List<ValoresGrafico>();
                // Points follow first-seen order of the entity values, so all series line up.
                foreach (var segundaSerie in primeiraSerie.Value.OrderBy(kvXb => todoEixoXSegundaSerie.IndexOf(kvXb.Key)))
                {
                    var valoresGraficos = new ValoresGrafico();
                    valoresGraficos.ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                    valoresGraficos.AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie;
                    valoresGraficos.ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                    valoresGraficos.AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie;
                    valoresGraficos.ValorLabelExibicao = segundaSerie.Key.Item1.ToString();
                    valoresGraficos.ValorLabelOriginal = segundaSerie.Key.Item2;
                    valoresGraficos.ListaObjetos = segundaSerie.Value.Select(x => x.Ligacao).ToList();
                    valoresGraficos.ValorYContagem = segundaSerie.Value.Count();
                    // The percentage is taken against the overall total, as in the first variant.
                    // That total counts a link once for each point it lands in.
                    valoresGraficos.ValorYCalculado = Math.Round((valoresGraficos.ValorYContagem * 100)/contagemTotalLigacoes, 2);
                    
                    valores.Add(valoresGraficos);
                }
                
                // The series name is the display value of the link attribute for this group.
                CriarSerieParaGrafico(grafico, config.TipoGrafico, valores, valores.Select(x=>x.ListaObjetos).ToList(), primeiraSerie.Key.Item1.ToString(), nameof(ValoresGrafico.ValorYContagem));
                
            }
        }
        catch (Exception)
        {
            // Rethrows unchanged. The try adds no handling of its own.
            throw;
        }
    }
}
