using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {

        // Aqui eu quero montar de forma genérica uma monta de montar grafico para Eixo X sendo uma entidade ou o outro sendo uma entidade também, sendo a entidade Y uma Ligação
        private void Montar_XaEntidade_XbEntidade_YLigacao(SfChart grafico)
        {
            // Builds one chart series per first-attribute group of links of the chosen link type.
            // Each series holds one point per second-attribute group, and every Y value is taken
            // from the link's own attribute. The chart's Tag must hold a ConfiguracoesGrafico, or
            // the cast on the next line throws.
            try
            {

                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

                // Configurações do eixo X primeira serie
                EntidadeModelo entidadeModeloX = (EntidadeModelo)config.ObjetoEixoXPrimeiraSerie;

                // Configurações do eixo X segunda serie
                EntidadeModelo entidadeModeloDel = (EntidadeModelo)config.ObjetoEixoXSegundaSerie;

                // Configurações do eixo Y
                LigacaoModelo ligacaoModeloY = (LigacaoModelo)config.ObjetoEixoY;

                // Seleciona o Atributo do tipo escolhido da Entidade na primeira serie do eixo X
                AtributoModelo atrModeloEixoXPrimeiraSerie = config.AtributoModeloEixoXPrimeriaSerie;

                // Seleciona o Atributo do tipo escolhido da Entidade na segunda serie do eixo X
                AtributoModelo atrModeloEixoXSegundaSerie = config.AtributoModeloEixoXSegundaSerie;

                // Seleciona o Atributo do tipo escolhido da Ligação no eixo Y
                AtributoModelo atrModeloEixoY = config.AtributoModeloEixoY;

                // Seleciona ligações
                IEnumerable<LigacaoAtributosDesserializados> ligacoesLista = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == ligacaoModeloY.Nome);

                // Dicionario com chave Valor do AtributoEixoXPrimeiraSerie - Valor na lista com as ligações
                Dictionary<(object, double), List<LigacaoAtributosDesserializados>> grupoXaTemp = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();


                #region Primeira serie no eixo X
                // Agrupa ligações em comum para cada X
                foreach (LigacaoAtributosDesserializados ligacaoDesserializadaXa in ligacoesLista)
                {

                    // The placeholder object is replaced before it is ever used as a key, because
                    // keys are only built inside the branches that match the entity type.
                    object chaveGrupo = new object();
                    double ordenGroupKeyBy = 0;

                    // Verifica se tipo de entidade na ligação corresponde ao tipo escolhido na primeira serie do eixo X
                    if (ligacaoDesserializadaXa.Ligacao.EntidadeA.EntidadeModelo.Nome == entidadeModeloX.Nome)
                    {
                        // Captura valor do atributo da lista de atributos desserializados daquela entidade
                        object? valorAtributoDesXa = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoDesserializadaXa.Ligacao.EntidadeA.Guid)
                            .AtributosDesserializados
                            .FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome)?.Valor;

                        // The dictionary key is the (display key, order value) pair that
                        // AgrupamentoValor returns. Two values that give the same pair fall into
                        // one group.
                        var agrupado = AgrupamentoValor(valorAtributoDesXa, config.AgrupamentoEixoXPrimeriaSerie, atrModeloEixoXPrimeiraSerie);
                        chaveGrupo = agrupado.Item1;
                        ordenGroupKeyBy = agrupado.Item2;

                        // Cria chave caso não exista no dicionario principal
                        if (!grupoXaTemp.ContainsKey((chaveGrupo, ordenGroupKeyBy)))
                        {
                            grupoXaTemp[(chaveGrupo, ordenGroupKeyBy)] = new List<LigacaoAtributosDesserializados>();
                        }

                        // Insere ligação na chave respectiva do dicionario principal
                        if (!grupoXaTemp[(chaveGrupo, ordenGroupKeyBy)].Contains(ligacaoDesserializadaXa))
                        {
                            // A link whose ends are both of the first-series entity type is
                            // checked twice. The Contains test stops it from being added twice
                            // when both ends fall into the same group. If they fall into different
                            // groups, the link is counted in both.
                            grupoXaTemp[(chaveGrupo, ordenGroupKeyBy)].Add(ligacaoDesserializadaXa);
                        }

                    }

                    // Verifica se tipo de entidade na ligação corresponde ao tipo escolhido na primeira serie do eixo X
                    if (ligacaoDesserializadaXa.Ligacao.EntidadeB.EntidadeModelo.Nome == entidadeModeloX.Nome)
                    {
                        // Captura valor do atributo da lista de atributos desserializados daquela entidade
                        object? valorAtributoDesXb = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoDesserializadaXa.Ligacao.EntidadeB.Guid)
                            .AtributosDesserializados
                            .FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome)?.Valor;

                        var agrupado = AgrupamentoValor(valorAtributoDesXb, config.AgrupamentoEixoXPrimeriaSerie, atrModeloEixoXPrimeiraSerie);
                        chaveGrupo = agrupado.Item1;
                        ordenGroupKeyBy = agrupado.Item2;

                        // Cria chave caso não exista no dicionario principal
                        if (!grupoXaTemp.ContainsKey((chaveGrupo, ordenGroupKeyBy)))
                        {
                            grupoXaTemp[(chaveGrupo, ordenGroupKeyBy)] = new List<LigacaoAtributosDesserializados>();
                        }

                        // Insere ligação na chave respectiva do dicionario principal
                        if (!grupoXaTemp[(chaveGrupo, ordenGroupKeyBy)].Contains(ligacaoDesserializadaXa))
                        {
                            grupoXaTemp[(chaveGrupo, ordenGroupKeyBy)].Add(ligacaoDesserializadaXa);
                        }

                    }

                }
                #endregion

                // This list collects every second-series key seen in any first-series group, in
                // order of first appearance. It is later used to pad every group so that all
                // series share the same set of X points.
                List<(object, double)> todasAsChavesE = new List<(object, double)>();
                Dictionary<(object, double), Dictionary<(object, double), List<LigacaoAtributosDesserializados>>> grupoXbComXaTemp = new Dictionary<(object, double), Dictionary<(object, double), List<LigacaoAtributosDesserializados>>>();


                #region Segunda serie no eixo X

                // Passa para Segunda etapa que é agrupar os primeiros agrupamentos pelo segundo atributo escolhido no eixo X
                foreach (var ligacoesXaTemp in grupoXaTemp)
                {
                    // Cria chave no dicionario temporario das ligações com Xb caso não exista
                    if (!grupoXbComXaTemp.ContainsKey(ligacoesXaTemp.Key))
                    {
                        grupoXbComXaTemp[ligacoesXaTemp.Key] = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();
                    }

                    Dictionary<(object, double), List<LigacaoAtributosDesserializados>> grupoXbTemp = new Dictionary<(object, double), List<LigacaoAtributosDesserializados>>();

                    // Agrupa informação nas chaves da segunda serie do eixo X
                    foreach (LigacaoAtributosDesserializados ligacaoXb in ligacoesXaTemp.Value)
                    {

                        // The second-series attribute is read from the link's entity of the
                        // second-series type; when both series share one type, both describe the
                        // same entity.
                        object chaveGrupo = new object();
                        double ordenGroupKeyBy = 0;

                        // Verifica se tipo de entidade na ligação corresponde ao tipo escolhido na segunda serie do eixo X
                        if (ligacaoXb.Ligacao.EntidadeA.EntidadeModelo.Nome == entidadeModeloDel.Nome)
                        {
                            // Captura valor do atributo da lista de atributos desserializados daquela entidade
                            object? valorAtributoDesXb = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.Ligacao.EntidadeA.Guid)
                            .AtributosDesserializados
                            .FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome)?.Valor;

                            // Realiza o agrupamento caso tenha sido selecionado a primeiro serie do eixo X e a segunda tambem
                            var agrupado = AgrupamentoValor(valorAtributoDesXb, config.AgrupamentoEixoXSegundaSerie, atrModeloEixoXSegundaSerie);
                            chaveGrupo = agrupado.Item1;
                            // Filters are matched against the key's text form, so a filter string
                            // must equal the key's ToString() exactly. A filtered key never enters
                            // the key list, so it is not padded back in later.
                            ordenGroupKeyBy = agrupado.Item2;

                            // Procura por filtros de remoção
                            if (!config.FiltrosRemocao.Any() || !config.FiltrosRemocao.Contains(chaveGrupo.ToString()))
                            {

                            // Cria chave caso não exista no dicionario temporario das ligações com Xb
                            if (!grupoXbTemp.ContainsKey((chaveGrupo, ordenGroupKeyBy)))
                            {
                                grupoXbTemp[(chaveGrupo, ordenGroupKeyBy)] = new List<LigacaoAtributosDesserializados>();
                            }

                            // Insere ligação na chave respectiva do dicionario principal
                            if (!grupoXbTemp[(chaveGrupo, ordenGroupKeyBy)].Contains(ligacaoXb))
                            {
                                grupoXbTemp[(chaveGrupo, ordenGroupKeyBy)].Add(ligacaoXb);
                            }

                            // Insere chave de todos os aninhamentos
                            if (!todasAsChavesE.Contains((chaveGrupo, ordenGroupKeyBy)))
                            {
                                // The List.Contains check makes this step quadratic in the number
                                // of distinct keys. It keeps the keys unique and keeps their
                                // first-seen order.
                                todasAsChavesE.Add((chaveGrupo, ordenGroupKeyBy));
                            }
                            }

                        }

                        // Verifica se tipo de entidade na ligação corresponde ao tipo escolhido na segunda serie do eixo X
                        if (ligacaoXb.Ligacao.EntidadeB.EntidadeModelo.Nome == entidadeModeloDel.Nome)
                        {
                            // Captura valor do atributo da lista de atributos desserializados daquela entidade
                            object? valorAtributoDesXb = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.Ligacao.EntidadeB.Guid)
                            .AtributosDesserializados
                            .FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome)?.Valor;

                            // Realiza o agrupamento caso tenha sido selecionado a primeiro serie do eixo X e a segunda tambem
                            var agrupado = AgrupamentoValor(valorAtributoDesXb, config.AgrupamentoEixoXSegundaSerie, atrModeloEixoXSegundaSerie);
                            chaveGrupo = agrupado.Item1;
                            ordenGroupKeyBy = agrupado.Item2;

                            // Procura por filtros de remoção
                            if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(chaveGrupo.ToString())) { continue; }

                            // Cria chave caso não exista no dicionario temporario das ligações com Xb
                            if (!grupoXbTemp.ContainsKey((chaveGrupo, ordenGroupKeyBy)))
                            {
                                grupoXbTemp[(chaveGrupo, ordenGroupKeyBy)] = new List<LigacaoAtributosDesserializados>();
                            }

                            // Insere ligação na chave respectiva do dicionario principal
                            if (!grupoXbTemp[(chaveGrupo, ordenGroupKeyBy)].Contains(ligacaoXb))
                            {
                                grupoXbTemp[(chaveGrupo, ordenGroupKeyBy)].Add(ligacaoXb);
                            }

                            // Insere chave de todos os aninhamentos
                            if (!todasAsChavesE.Contains((chaveGrupo, ordenGroupKeyBy)))
                            {
                                todasAsChavesE.Add((chaveGrupo, ordenGroupKeyBy));
                            }

                        }

                    }

                    // This replaces the empty dictionary created above. A first-series group whose
                    // links were all filtered out still remains, with no entries until padding
                    // fills it.
                    grupoXbComXaTemp[ligacoesXaTemp.Key] = grupoXbTemp;

                }

                #endregion

                // Limpa memoria
                grupoXaTemp = null;

                #region Preenchimento de chaves vazias
                // Preenche os grupos da segunda serie onde há mais indice presentes do que o do grupo, sendo proposital para que garanta que todos os indices estejam na mesma posição
                foreach (var itemGrupoXb in grupoXbComXaTemp)
                {
                    // Verifica se indices dos grupos são correspondem a todos os indices na segunda serie (indices que estão presentes em uma serie e outra não) caso não, adiciona indices necessarios com lista vazia
                    if (itemGrupoXb.Value.Count < todasAsChavesE.Count())
                    {

                        // Keys missing from this group are added with empty lists. They are
                        // appended here, and the points are later built in the order of the key
                        // list. An example: if group A has keys {x, y} and group B has only {y},
                        // B is padded to {y, x} and drawn as {x, y}. The test above only compares
                        // counts, so a group that has as many keys as the list is never padded.
                        foreach (var todasAsChavesItem in todasAsChavesE)
                        {
                            if (!itemGrupoXb.Value.ContainsKey(todasAsChavesItem))
                            {
                                itemGrupoXb.Value[todasAsChavesItem] = new List<LigacaoAtributosDesserializados>();
                            }
                        }
                    }
                }
                #endregion

                // Efetua a criação finalmente do grafico, com ambos eixos X preenchidos
                foreach (var primeiroAgrupamento in grupoXbComXaTemp)
                {
                    // Builds one chart point per second-series key. Padded keys produce points
                    // whose counts and sums are zero.
                    List<ValoresGrafico> ListaValoresGraficos = new List<ValoresGrafico>();
                    foreach (var segundoAgrupamento in primeiroAgrupamento.Value.OrderBy(kv => todasAsChavesE.IndexOf(kv.Key)))
                    {
                        // ValorLabelOriginal carries the numeric order value from the grouping,
                        // while ValorLabelExibicao carries its text form for display. ListaObjetos
                        // holds the underlying links so that each point can be traced back.
                        ValoresGrafico valoresGrafico = new ValoresGrafico
                        {
                            ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo,
                            AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie,
                            ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo,
                            AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie,
                            ValorLabelExibicao = segundoAgrupamento.Key.Item1.ToString(),
                            ValorLabelOriginal = segundoAgrupamento.Key.Item2,
                            ListaObjetos = segundoAgrupamento.Value.Select(x => x.Ligacao).ToList()
                        };

                        // Inciailiza valores no eixo Y
                        valoresGrafico.ValorYContagem = 0;
                        // ValorYCalculado is only zeroed here and is never computed in this loop.
                        // It is left for later code to derive from the count and the sum.
                        valoresGrafico.ValorYContadorNaoNulos = 0;
                        valoresGrafico.ValorYCalculado = 0;
                        valoresGrafico.ValorYSoma = 0;

                        // Percorre todas as ligações de cada indice para retornar valores do Atributo escolhido no eixo Y
                        foreach (var lig in segundoAgrupamento.Value)
                        {
                            // A link without the Y attribute gives null. It is still counted in
                            // ValorYContagem, but it is neither added to the sum nor counted as
                            // non-null.
                            object? valorAtributoDesEixoY = lig.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == atrModeloEixoY.Nome)?.Valor;

                            // Realiza o agrupamento caso tenha sido selecionado a primeiro serie do eixo X e a segunda tambem
                            var agrupado = AgrupamentoValor(valorAtributoDesEixoY, config.AgrupamentoEixoY, atrModeloEixoY, true);
                            object? chaveEixoY = agrupado.Item1;

                            valoresGrafico.ValorYContagem++;
                            if (chaveEixoY != null)
                            {
                                valoresGrafico.ValorYContadorNaoNulos++;
                                // An example: if the Y values are 2, null and 5, then
                                // ValorYContagem is 3, ValorYContadorNaoNulos is 2 and ValorYSoma
                                // is 7, so the mean over non-null values would be 3.5.
                                valoresGrafico.ValorYSoma += Convert.ToDouble(chaveEixoY);
                            }

                        }

                        ListaValoresGraficos.Add(valoresGrafico);

                    }

                    // Cria serie no grafico
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, ListaValoresGraficos, ListaValoresGraficos.Select(x => x.ListaObjetos).ToList(), primeiroAgrupamento.Key.Item1.ToString(), RetornaStringTipoAgrupamentoEixoY(config));

                }

            }
            catch
            {
                // A bare throw rethrows the exception with its original stack trace, so errors
                // reach the caller unchanged.
                throw;
            }
        }

        // Aqui eu quero montar de forma genérica uma monta de montar grafico para Eixo X sendo uma entidade ou o outro sendo uma entidade também, sendo a entidade Y uma Entidade - Este codigo elimina repetiçoes de de entidades 
        private void Montar_XaEntidade_XbEntidade_YEntidadeIguais(SfChart grafico)
        {
            // This is the entity-only variant. The first-series entities are grouped by two of
            // their own attributes, and Y is read from the same entity. Each entity is added at
            // most once per group, so repeated entities are removed. The chart's Tag must hold a
            // ConfiguracoesGrafico.
            try
            {

                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

                // Configurações do eixo X primeira serie
                EntidadeModelo entidadeModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;

                // Seleciona o Atributo do tipo escolhido da Entidade na primeira serie do eixo X
                AtributoModelo atrModeloEixoXPrimeiraSerie = config.AtributoModeloEixoXPrimeriaSerie;

                // Seleciona o Atributo do tipo escolhido da Entidade na segunda serie do eixo X
                AtributoModelo atrModeloEixoXSegundaSerie = config.AtributoModeloEixoXSegundaSerie;

                // Seleciona o Atributo do tipo escolhido da Entidade no eixo Y
                AtributoModelo atrModeloEixoY = config.AtributoModeloEixoY;

                // Seleciona entidades
                IEnumerable<EntidadeAtributosDesserializados> entidadesLista = EntidadesDesserializadas.Where(ent => ent.Entidade.EntidadeModelo.Nome == entidadeModeloX.Nome);

                // Dicionario com chave Valor do AtributoEixoXPrimeiraSerie - Valor na lista com as ligações
                Dictionary<(object, double), List<EntidadeAtributosDesserializados>> grupoXaTemp = new Dictionary<(object, double), List<EntidadeAtributosDesserializados>>();


                #region Primeira serie no eixo X

                // Vincula todas as ligações por valor do atributo do eixo X na primeira serie do eixo X
                foreach (EntidadeAtributosDesserializados entidadeDesserializadaXa in entidadesLista)
                {

                    // Captura valor do atributo da lista de atributos desserializados daquela ligação
                    object? valorAtributoDesXa = entidadeDesserializadaXa.AtributosDesserializados
                        .FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome)?.Valor;

                    var agrupado = AgrupamentoValor(valorAtributoDesXa, config.AgrupamentoEixoXPrimeriaSerie, atrModeloEixoXPrimeiraSerie);
                    // In this method the key is always assigned directly. There is no type branch
                    // like the one in the link version.
                    object chaveGrupo = agrupado.Item1;
                    double ordenGroupKeyBy = agrupado.Item2;

                    // Cria chave caso não exista no dicionario principal
                    if (!grupoXaTemp.ContainsKey((chaveGrupo, ordenGroupKeyBy)))
                    {
                        grupoXaTemp[(chaveGrupo, ordenGroupKeyBy)] = new List<EntidadeAtributosDesserializados>();
                    }

                    // Insere ligação na chave respectiva do dicionario principal
                    if (!grupoXaTemp[(chaveGrupo, ordenGroupKeyBy)].Contains(entidadeDesserializadaXa))
                    {
                        // The Contains check keeps an entity from appearing twice in a group if
                        // the source list repeats it.
                        grupoXaTemp[(chaveGrupo, ordenGroupKeyBy)].Add(entidadeDesserializadaXa);
                    }

                }

                #endregion
                // This list holds the union of all second-series keys across groups, in first-seen
                // order. It is used for padding so that every series has the same points.
                List<(object, double)> todasAsChavesE = new List<(object, double)>();
                Dictionary<(object, double), Dictionary<(object, double), List<EntidadeAtributosDesserializados>>> grupoXbComXaTemp = new Dictionary<(object, double), Dictionary<(object, double), List<EntidadeAtributosDesserializados>>>();


                #region Segunda serie no eixo X

                // Passa para Segunda etapa que é agrupar os primeiros agrupamentos pelo segundo atributo escolhido no eixo X
                foreach (var entidadesXaTemp in grupoXaTemp)
                {
                    // Cria chave no dicionario temporario das entidades com Xb caso não exista
                    if (!grupoXbComXaTemp.ContainsKey(entidadesXaTemp.Key))
                    {
                        grupoXbComXaTemp[entidadesXaTemp.Key] = new Dictionary<(object, double), List<EntidadeAtributosDesserializados>>();
                    }

                    Dictionary<(object, double), List<EntidadeAtributosDesserializados>> grupoXbTemp = new Dictionary<(object, double), List<EntidadeAtributosDesserializados>>();

                    // Agrupa informação nas chaves da segunda serie do eixo X
                    foreach (EntidadeAtributosDesserializados entidadeXb in entidadesXaTemp.Value)
                    {

                        // Captura valor do atributo da lista de atributos desserializados daquela entidade
                        object? valorAtributoDesXb = entidadeXb.AtributosDesserializados
                            .FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome)?.Valor;

                        var agrupado = AgrupamentoValor(valorAtributoDesXb, config.AgrupamentoEixoXSegundaSerie, atrModeloEixoXSegundaSerie);
                        object chaveGrupo = agrupado.Item1;
                        // Unlike the link version, this key comes from the entity itself, so each
                        // entity lands in exactly one second-series group.
                        double ordenGroupKeyBy = agrupado.Item2;

                        // Procura por filtros de remoção
                        if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(chaveGrupo.ToString())) { continue; };

                        // Cria chave caso não exista no dicionario temporario das ligações com Xb
                        if (!grupoXbTemp.ContainsKey((chaveGrupo, ordenGroupKeyBy)))
                        {
                            grupoXbTemp[(chaveGrupo, ordenGroupKeyBy)] = new List<EntidadeAtributosDesserializados>();
                        }

                        // Insere ligação na chave respectiva do dicionario principal
                        if (!grupoXbTemp[(chaveGrupo, ordenGroupKeyBy)].Contains(entidadeXb))
                        {
                            grupoXbTemp[(chaveGrupo, ordenGroupKeyBy)].Add(entidadeXb);
                        }

                        // Insere chave de todos os aninhamentos
                        if (!todasAsChavesE.Contains((chaveGrupo, ordenGroupKeyBy)))
                        {
                            // Filtered keys were skipped with continue above, so they never reach
                            // this list or the padding.
                            todasAsChavesE.Add((chaveGrupo, ordenGroupKeyBy));
                        }

                    }

                    // This replaces the placeholder dictionary. A group emptied by filtering stays
                    // as a series, and padding later fills it with empty points.
                    grupoXbComXaTemp[entidadesXaTemp.Key] = grupoXbTemp;

                }

                #endregion

                // Limpa memoria
                grupoXaTemp = null;

                #region Preenchimento de chaves vazias
                // Preenche os grupos da segunda serie onde há mais indice presentes do que o do grupo, sendo proposital para que garanta que todos os indices estejam na mesma posição
                foreach (var itemGrupoXb in grupoXbComXaTemp)
                {
                    // Verifica se indices dos grupos são correspondem a todos os indices na segunda serie (indices que estão presentes em uma serie e outra não) caso não, adiciona indices necessarios com lista vazia
                    if (itemGrupoXb.Value.Count < todasAsChavesE.Count())
                    {

                        // The missing keys are appended after the group's own keys; the points
                        // are later built in the order of the key list. The padding is skipped
                        // when the count already matches.
                        foreach (var todasAsChavesItem in todasAsChavesE)
                        {
                            if (!itemGrupoXb.Value.ContainsKey(todasAsChavesItem))
                            {
                                itemGrupoXb.Value[todasAsChavesItem] = new List<EntidadeAtributosDesserializados>();
                            }
                        }
                    }
                }
                #endregion

                // Efetua a criação finalmente do grafico, com ambos eixos X preenchidos
                foreach (var primeiroAgrupamento in grupoXbComXaTemp)
                {
                    // Builds one point per second-series key. ListaObjetos holds the entities
                    // themselves rather than links.
                    List<ValoresGrafico> ListaValoresGraficos = new List<ValoresGrafico>();
                    foreach (var segundoAgrupamento in primeiroAgrupamento.Value.OrderBy(kv => todasAsChavesE.IndexOf(kv.Key)))
                    {
                        ValoresGrafico valoresGrafico = new ValoresGrafico
                        {
                            ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo,
                            AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie,
                            ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo,
                            AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie,
                            ValorLabelExibicao = segundoAgrupamento.Key.Item1.ToString(),
                            ValorLabelOriginal = segundoAgrupamento.Key.Item2,
                            ListaObjetos = segundoAgrupamento.Value
                        };

                        // Inciailiza valores no eixo Y
                        valoresGrafico.ValorYContagem = 0;
                        // ValorYContadorNaoNulos is not reset here, unlike in the link version, so
                        // it starts from the default of ValoresGrafico.
                        valoresGrafico.ValorYCalculado = 0;
                        valoresGrafico.ValorYSoma = 0;

                        // Percorre todas as entidades de cada indice para retornar valores do Atributo escolhido no eixo Y
                        foreach (var ent in segundoAgrupamento.Value)
                        {
                            // An entity without the Y attribute is counted in ValorYContagem but
                            // adds nothing to the sum or to the non-null count.
                            object? valorAtributoDesEixoY = ent.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoY.Nome)?.Valor;

                            // Realiza o agrupamento caso tenha sido selecionado a primeiro serie do eixo X e a segunda tambem
                            var agrupado = AgrupamentoValor(valorAtributoDesEixoY, config.AgrupamentoEixoY, atrModeloEixoY, true);
                            object? chaveEixoY = agrupado.Item1;

                            valoresGrafico.ValorYContagem++;
                            if (chaveEixoY != null)
                            {
                                valoresGrafico.ValorYContadorNaoNulos++;
                                // An example: if the Y values are 4 and 6 and one entity has none,
                                // the count is 3, the non-null count goes up by 2 and the sum is
                                // 10.
                                valoresGrafico.ValorYSoma += Convert.ToDouble(chaveEixoY);
                            }

                        }

                        ListaValoresGraficos.Add(valoresGrafico);

                    }

                    // Cria serie no grafico
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, ListaValoresGraficos, ListaValoresGraficos.Select(x => x.ListaObjetos).ToList(), primeiroAgrupamento.Key.Item1.ToString(), RetornaStringTipoAgrupamentoEixoY(config));

                }

            }
            catch
            {
                // The exception is rethrown unchanged to the caller, with its stack trace
                // preserved.
                throw;
            }
        }
    }
}
