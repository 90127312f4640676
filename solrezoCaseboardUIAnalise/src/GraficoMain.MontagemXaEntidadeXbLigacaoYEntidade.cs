/*
 * Builds chart series for an SfChart from the deserialized links of one link model, grouping them
 * twice along X and measuring them on Y. First, links are grouped by a key taken from an attribute
 * of the end entity whose model is xa. Within each of these groups, links are split again by a key
 * from an attribute of the link itself, and each distinct key of this second kind becomes an X
 * label. Each first-level group becomes one series, padded to have a point for every label. Each
 * point counts its links and sums a grouped attribute of the end entity whose model is y. All keys
 * are (value, order) pairs from AgrupamentoValor, and the work reads the shared
 * LigacoesDesserializadas and EntidadesDesserializadas collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {

        //grafico:  Eixo X: Entidade,  eixo beta: (pode ser vinculo ), Eixo Y: Entidade.
        private void Montar_XaEntidade_XbLigacao_YEntidade(SfChart grafico)
        {
            try
            {


                // The chart's Tag must carry a ConfiguracoesGrafico whose axis objects are of
                // these model types. A wrong type throws InvalidCastException on these casts.
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;
                EntidadeModelo xa = (EntidadeModelo)config.ObjetoEixoXPrimeiraSerie;
                LigacaoModelo xb = (LigacaoModelo)config.ObjetoEixoXSegundaSerie;
                EntidadeModelo y = (EntidadeModelo)config.ObjetoEixoY;

                AtributoModelo atributoModeloXa = config.AtributoModeloEixoXPrimeriaSerie;
                AtributoModelo atributoModeloXb = config.AtributoModeloEixoXSegundaSerie;
                AtributoModelo atributoModeloY = config.AtributoModeloEixoY;

                // Only links of the xb link model, matched by name, take part.
                var ligacoes_curso = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == xb.Nome);

                //Agrupamento primariro onde GUID da entidade eixo X primera serie = Guid da entidade eixo x segunda serie
                Dictionary<(object,double), List<LigacaoAtributosDesserializados>> agrupamentoPrimariro = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

                foreach (var ligacaoDesserializadaXa in ligacoes_curso)
                {
                    // Both branches below replace this placeholder, so a link whose ends are both
                    // of another model is added to no group.
                    object agrupador = new object();

                    if(ligacaoDesserializadaXa.Ligacao.EntidadeA.EntidadeModelo.Nome == xa.Nome)
                    {
                        //Atributo da entidade
                        var atributoDaEntidade = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoDesserializadaXa.Ligacao.EntidadeA.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);

                        // The Xa end's attribute value, or null when the entity lacks that
                        // attribute, is turned into a (group value, order) key that names the
                        // series.
                        var agrupadorTeste = AgrupamentoValor(atributoDaEntidade?.Valor, config.AgrupamentoEixoXPrimeriaSerie, atributoModeloXa, false);

                        agrupador = agrupadorTeste.Item1;
                        var indexOrdem = agrupadorTeste.Item2;

                        if(!agrupamentoPrimariro.ContainsKey((agrupador,indexOrdem)))
                        {
                            agrupamentoPrimariro[(agrupador,indexOrdem)] = new List<LigacaoAtributosDesserializados>();
                        }

                        // The Contains check keeps a link from being listed twice in one group.
                        if(!agrupamentoPrimariro[(agrupador, indexOrdem)].Contains(ligacaoDesserializadaXa))
                        {
                            agrupamentoPrimariro[(agrupador, indexOrdem)].Add(ligacaoDesserializadaXa);
                        }
                    }

                    // A link whose two ends are both of model xa is checked again here. If the
                    // ends fall in different groups, the link belongs to both series; if they fall
                    // in the same group, it stays once.
                    if(ligacaoDesserializadaXa.Ligacao.EntidadeB.EntidadeModelo.Nome == xa.Nome)
                    {
                        //Atributo da entidade
                        var atributoDaEntidade = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoDesserializadaXa.Ligacao.EntidadeB.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                        var agrupadorTeste = AgrupamentoValor(atributoDaEntidade?.Valor, config.AgrupamentoEixoXPrimeriaSerie, atributoModeloXa, false);
                        agrupador = agrupadorTeste.Item1;
                        var indexOrdem = agrupadorTeste.Item2;
                        if(!agrupamentoPrimariro.ContainsKey((agrupador, indexOrdem)))
                        {
                            agrupamentoPrimariro[(agrupador, indexOrdem)] = new List<LigacaoAtributosDesserializados>();
                        }

                        if (!agrupamentoPrimariro[(agrupador, indexOrdem)].Contains(ligacaoDesserializadaXa))
                        {
                            agrupamentoPrimariro[(agrupador, indexOrdem)].Add(ligacaoDesserializadaXa);
                        }
                    }
                }
                
                List<(object,double)> labelsEixoX = new List<(object, double)>();
                //Position atual vai contém em cada index as serires que serão naquele ponto do eixo X;
                Dictionary<(object, double), Dictionary<(object, double), List<LigacaoAtributosDesserializados>>> positionAtual = new Dictionary<(object, double), Dictionary<(object, double), List<LigacaoAtributosDesserializados>>>();

                // Example: groups G1 = {L1, L2} and G2 = {L3}, where L1 and L3 share second key K1
                // and L2 has K2. The result is labels [K1, K2], G1 holding {K1:[L1], K2:[L2]} and
                // G2 holding {K1:[L3]}.
                foreach (var grupoLigacoes in agrupamentoPrimariro)
                {
                    if (!positionAtual.ContainsKey(grupoLigacoes.Key))
                    {
                        positionAtual[grupoLigacoes.Key] = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();
                    }

                    Dictionary<(object, double), List<LigacaoAtributosDesserializados>> dicaux = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();
                    
                    //Foreach ligação dentro do grupo de ligações. Cada ligação representa uma nova serie.
                    foreach (var ligacao in grupoLigacoes.Value)
                    {
                    
                        // The second X key comes from the link's own attribute, not from an
                        // entity. A missing attribute passes null to AgrupamentoValor.
                        var protocoloDaLigacao = ligacao.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == atributoModeloXb.Nome);
                        
                        var valor = protocoloDaLigacao?.Valor;

                        var ordemPNumero = AgrupamentoValor(valor, config.AgrupamentoEixoXSegundaSerie, atributoModeloXb, false);
                        
                        var agrupadorEixoXSegundaserie = ordemPNumero.Item1;

                        var double_ordem = ordemPNumero.Item2;


                        // Keys whose text is in FiltrosRemocao are dropped, so they make neither a
                        // point nor a label in any series.
                        if(!config.FiltrosRemocao.Any() || !config.FiltrosRemocao.Contains(agrupadorEixoXSegundaserie.ToString()))
                        {

                            if(!dicaux.ContainsKey((agrupadorEixoXSegundaserie, double_ordem)))
                            {
                                dicaux[(agrupadorEixoXSegundaserie, double_ordem)] = new List<LigacaoAtributosDesserializados>();
                            }

                            if(!dicaux[(agrupadorEixoXSegundaserie, double_ordem)].Contains(ligacao))
                            {
                                dicaux[(agrupadorEixoXSegundaserie, double_ordem)].Add(ligacao);
                            }

                            // Labels keep first-seen order across all groups, and that order sets
                            // the point order of every series.
                            if(!labelsEixoX.Contains((agrupadorEixoXSegundaserie, double_ordem)))
                            {
                                labelsEixoX.Add((agrupadorEixoXSegundaserie, double_ordem));
                            }


                        }


                    }

                    positionAtual[grupoLigacoes.Key] = dicaux;
                }
                
                // From here on only positionAtual and labelsEixoX are read.
                agrupamentoPrimariro = null;

                //Adicionar listas vazias em cada série até chegar no tamanho da lista dos labelsEixoX

                foreach (var grupo in positionAtual)
                {
                    // Padding keeps every series at the same number of points. Example: with
                    // labels {A, B, C} and a series holding only {B}, A and C are added with empty
                    // lists and later produce zero counts. Padded keys are appended after existing
                    // ones; the points are built below in the order of labelsEixoX.
                    if(grupo.Value.Count < labelsEixoX.Count())
                    {
                        foreach (var rotufar in labelsEixoX)
                        {
                            if(!grupo.Value.ContainsKey(rotufar))
                            {
                                grupo.Value[rotufar] = new List<LigacaoAtributosDesserializados>();
                            }

                        }
                    }
                }

                //Um grupo é uma única série agrupada, com suas posições especificadas em "Dictionary<System.ValueTuple<object, double>, List<LigacaoAtributosDesserializados>>"

                //// Agrupamentos Eixo Y

                foreach(var grupo in positionAtual)
                {
                    List<ValoresGrafico> valoresGraficoSerie = new List<ValoresGrafico>();

                    // Sorting by label index puts each series' points in the same sequence even
                    // though padded keys were appended last. This keeps point i of every series on
                    // the same label.
                    foreach (var itemGrupo in grupo.Value.OrderBy(kvXb => labelsEixoX.IndexOf(kvXb.Key)))
                    {
                        ValoresGrafico vgr = new ValoresGrafico();
                        // Each point carries the model objects and attributes behind its label and
                        // X value, next to the values that are shown.
                        vgr.ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        vgr.AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie;

                        vgr.ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        vgr.AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie;

                        vgr.ValorLabelExibicao = itemGrupo.Key.Item1.ToString();
                        // The label keeps the order number from the key as its original value, and
                        // the text form for display.
                        vgr.ValorLabelOriginal = itemGrupo.Key.Item2;
                        vgr.ListaObjetos = itemGrupo.Value.Select(x => x.Ligacao).ToList();

                        // This method fills only the count, the non-null count and the sum;
                        // ValorYCalculado is left at 0 here.
                        vgr.ValorYContagem = 0;
                        vgr.ValorYContadorNaoNulos = 0;
                        vgr.ValorYCalculado = 0;
                        vgr.ValorYSoma = 0;

                        foreach (var proposicao in itemGrupo.Value)
                        {
                            object grupoY = new object();

                            // The Y entity is the end whose model is y, preferring EntidadeA.
                            // When both ends match, only A is read.
                            var entidade = proposicao.Ligacao.EntidadeA.EntidadeModelo.Nome == y.Nome ? proposicao.Ligacao.EntidadeA : proposicao.Ligacao.EntidadeB;

                            // The chosen end is found in EntidadesDesserializadas by Guid, and its
                            // Y attribute by model name.
                            var atributoY = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == entidade.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == atributoModeloY.Nome);

                            grupoY = AgrupamentoValor(atributoY?.Valor, config.AgrupamentoEixoY, atributoModeloY, true).Item1;

                            // Example: three links with Y groups 2, null and 5 give ValorYContagem
                            // 3, ValorYContadorNaoNulos 2 and ValorYSoma 7. A padded point with no
                            // links keeps all three at 0.
                            vgr.ValorYContagem++;
                            if(grupoY != null)
                            {
                                vgr.ValorYContadorNaoNulos++;
                                vgr.ValorYSoma = vgr.ValorYSoma + Convert.ToDouble(grupoY);
                            }
                        }

                        valoresGraficoSerie.Add(vgr);

                    }
                    
                    // One series is made per first-level group and named by its key's text. The
                    // per-point link lists are passed in the same order as the points.
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, valoresGraficoSerie,
                        valoresGraficoSerie.Select(x => x.ListaObjetos).ToList(), grupo.Key.Item1.ToString(), RetornaStringTipoAgrupamentoEixoY(config));


                }
                

            }
            catch
            {

                throw;
            }
        }

    }
}
