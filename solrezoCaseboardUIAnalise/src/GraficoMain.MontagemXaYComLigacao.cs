/*
 * These methods turn deserialized links and entities, held by the partial class, into summed chart
 * points for a Syncfusion chart. Each single-series builder reads its settings from the chart's
 * Tag, keeps the links whose model matches the chosen link model, and puts each link into a bucket
 * keyed by its grouped X value and that value's scale number, both from AgrupamentoValor. Buckets
 * whose grouped text is listed in FiltrosRemocao are dropped. Each bucket then sums its grouped Y
 * values into one ValoresGrafico, and the list goes to CriarSerieParaGrafico with "Soma".
 * MontarGraficoEixoYComDuasSeriesNoEixoX clears the chart and picks a two-series builder from the
 * kinds of the three axis objects.
 */
#define TRACE
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using Syncfusion.Windows.Shared;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Markup;
using MathNet.Numerics.LinearAlgebra;
using static _solrezo.Caseboard.Entities.Grafico;
using System.Windows.Media.Media3D;
using Newtonsoft.Json;
using GenericParsing;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain 
    {
        /// <summary>
        /// X is an entity model and Y is a link model. Links are chosen by the Y link model, and
        /// the X value comes from whichever end entity of each link belongs to the X entity model.
        /// </summary>
        private void Montar_XaEntidade_YLigacao(SfChart grafico)
        {
            try
            {
                // A Tag that is not a ConfiguracoesGrafico throws InvalidCastException here, and
                // the catch at the end rethrows it.
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

                // Both casts throw unless the first X object is an EntidadeModelo and the Y object
                // is a LigacaoModelo.
                EntidadeModelo objetoEixoX = (EntidadeModelo)config.ObjetoEixoXPrimeiraSerie;
                LigacaoModelo objetoEixoY = (LigacaoModelo)config.ObjetoEixoY;
                AtributoModelo atributoModeloXa = config.AtributoModeloEixoXPrimeriaSerie;
                AtributoModelo atributoModeloXb = config.AtributoModeloEixoXSegundaSerie;
                AtributoModelo atributoModeloY = config.AtributoModeloEixoY;
                GraficoAgrupamentoEixos agrupamentoEixoX = config.AgrupamentoEixoXPrimeriaSerie;
                GraficoAgrupamentoEixos agrupamentoEixoY = config.AgrupamentoEixoXSegundaSerie;

                // Where is lazy, so this query runs again when the links are projected for
                // CriarSerieParaGrafico at the end.
                IEnumerable<LigacaoAtributosDesserializados> ligacoesRelacionadas = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == objetoEixoY.Nome);

                //valores contidos no eixo X (inclusive os agrupamentos)
                Dictionary<(object ValorOrigem, double ValorEscala), List<LigacaoAtributosDesserializados>> valoresEixoX = new();

                // The key tuple compares its object part with Equals, so two links whose X values
                // group to equal boxed values share one bucket.
                foreach (LigacaoAtributosDesserializados ligacaoDesserializada in ligacoesRelacionadas)
                {
                    object conteudoXa = new object();
                    double escalaXa = 0;

                    // Every entity whose model name matches the X model contributes. Without such
                    // an end, the link lands in no bucket.
                    if (ligacaoDesserializada.Ligacao.EntidadeA.EntidadeModelo.Nome == objetoEixoX.Nome)
                    {
                        // An entity with the end's Guid must exist in EntidadesDesserializadas, or
                        // the dereference after FirstOrDefault throws. A missing attribute passes
                        // a null value into AgrupamentoValor.
                        AtributoDesserializado atributo = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoDesserializada.Ligacao.EntidadeA.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                        (conteudoXa, escalaXa) = AgrupamentoValor(atributo?.Valor, agrupamentoEixoX, atributoModeloXa);

                        // A value is kept when there are no filters or when its text is not one of
                        // them. The check uses the grouped value, so a filter must match the
                        // grouped label, not the raw attribute.
                        if (!config.FiltrosRemocao.Any() || !config.FiltrosRemocao.Contains(conteudoXa.ToString()))
                        {
                            if (!valoresEixoX.ContainsKey((conteudoXa, escalaXa))) // nova entrada em valoresEixoX baseados no valor do eixo X
                                valoresEixoX[(conteudoXa, escalaXa)] = new List<LigacaoAtributosDesserializados>();

                            // This check matters when both ends of one link give the same bucket,
                            // so the link is stored only once.
                            if (!valoresEixoX[(conteudoXa, escalaXa)].Contains(ligacaoDesserializada)) // adiciona a ligação a uma determinada lista de valores em valoresEixoX
                                valoresEixoX[(conteudoXa, escalaXa)].Add(ligacaoDesserializada);
                        }
                    }

                    // This is a separate if, not an else. When both ends of a link are of the X
                    // model, each end is bucketed. Ends with X values "A" and "B" put the link in
                    // two buckets, and two "A" ends put it in one.
                    if (ligacaoDesserializada.Ligacao.EntidadeB.EntidadeModelo.Nome == objetoEixoX.Nome)
                    {
                        AtributoDesserializado atributo = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoDesserializada.Ligacao.EntidadeB.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                        (conteudoXa, escalaXa) = AgrupamentoValor(atributo?.Valor, agrupamentoEixoX, atributoModeloXa);

                        // This is the same removal filter as the A end.
                        if (!config.FiltrosRemocao.Any() || !config.FiltrosRemocao.Contains(conteudoXa.ToString()))
                        {

                            if (!valoresEixoX.ContainsKey((conteudoXa, escalaXa))) // nova entrada em valoresEixoX baseados no valor do eixo X
                                valoresEixoX[(conteudoXa, escalaXa)] = new List<LigacaoAtributosDesserializados>();

                            // The B end skips the add when the A end already put this link in the
                            // same bucket.
                            if (!valoresEixoX[(conteudoXa, escalaXa)].Contains(ligacaoDesserializada)) // adiciona a ligação a uma determinada lista de valores em valoresEixoX
                                valoresEixoX[(conteudoXa, escalaXa)].Add(ligacaoDesserializada);
                        }
                    }
                }

                // One ValoresGrafico is built for each surviving bucket.
                List<ValoresGrafico> listaSerieEixoXBObjeto = new();

                foreach (KeyValuePair<(object ValorOrigem, double ValorEscala), List<LigacaoAtributosDesserializados>> val in valoresEixoX)
                {
                    ValoresGrafico valorGrafico = new();

                    valorGrafico.ObjetoModeloLabel = objetoEixoX;
                    valorGrafico.AtributoModeloLabel = config.AtributoModeloEixoXPrimeriaSerie;
                    // The label text is the grouped value, and the scale number is kept apart as
                    // the original label.
                    valorGrafico.ValorLabelExibicao = val.Key.ValorOrigem.ToString();
                    valorGrafico.ValorLabelOriginal = val.Key.ValorEscala;

                    valorGrafico.ListaObjetos = val.Value;
                    // All accumulators start at zero for each point. ValorYCalculado is only reset
                    // here.
                    valorGrafico.ValorYContagem = 0;
                    valorGrafico.ValorYContadorNaoNulos = 0;
                    valorGrafico.ValorYCalculado = 0;
                    valorGrafico.ValorYSoma = 0;

                    foreach (LigacaoAtributosDesserializados ligacaoAtributos in val.Value)
                    {
                        // Every link in the bucket is counted, including links whose Y attribute
                        // is missing or groups to null.
                        valorGrafico.ValorYContagem++;

                        // Since Y is a link model, the Y attribute is read from the link itself.
                        AtributoDesserializado atributo = ligacaoAtributos.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == atributoModeloY.Nome);
                        (object AtributoAgrupamentoValor, double _) = AgrupamentoValor(atributo?.Valor, agrupamentoEixoY, atributoModeloY, true);

                        // A null grouped Y is counted in ValorYContagem only. For Y values 10,
                        // null and 5, this gives ValorYContagem 3, ValorYContadorNaoNulos 2 and
                        // ValorYSoma 15.
                        if (AtributoAgrupamentoValor != null)
                        {
                            valorGrafico.ValorYContadorNaoNulos++;
                            valorGrafico.ValorYSoma += Convert.ToDouble(AtributoAgrupamentoValor);
                        }
                    }

                    listaSerieEixoXBObjeto.Add(valorGrafico);
                }

                // The full link list goes along with the points, including links whose X value was
                // removed by the filters.
                CriarSerieParaGrafico(grafico, config.TipoGrafico, listaSerieEixoXBObjeto, ligacoesRelacionadas.Select(x => x.Ligacao).ToList(), "Soma", RetornaStringTipoAgrupamentoEixoY(config));
            }
            catch
            {
                // A bare throw rethrows with the original stack trace.
                throw;
            }
        }
        /// <summary>
        /// X is a link model and Y is an entity model. The X value comes from the link's own
        /// attribute, and the Y value comes from the link's end entity of the Y model.
        /// </summary>
        private void Montar_XaLigacao_YEntidade(SfChart grafico)
        {
            try
            {
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

                LigacaoModelo objetoEixoX = (LigacaoModelo)config.ObjetoEixoXPrimeiraSerie;
                EntidadeModelo objetoEixoY = (EntidadeModelo)config.ObjetoEixoY;
                AtributoModelo atributoModeloXa = config.AtributoModeloEixoXPrimeriaSerie;
                AtributoModelo atributoModeloXb = config.AtributoModeloEixoXSegundaSerie;
                AtributoModelo atributoModeloY = config.AtributoModeloEixoY;
                GraficoAgrupamentoEixos agrupamentoEixoX = config.AgrupamentoEixoXPrimeriaSerie;
                GraficoAgrupamentoEixos agrupamentoEixoY = config.AgrupamentoEixoXSegundaSerie;

                // Links are selected by the X link model here, unlike the entity-X builder, which
                // selects by the Y model.
                IEnumerable<LigacaoAtributosDesserializados> ligacoesRelacionadas = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == objetoEixoX.Nome);

                //valores contidos no eixo X (inclusive os agrupamentos)
                Dictionary<(object ValorOrigem, double ValorEscala), List<LigacaoAtributosDesserializados>> valoresEixoX = new();

                foreach (LigacaoAtributosDesserializados ligacaoDesserializada in ligacoesRelacionadas)
                {
                    //Verificar eixo X
                    AtributoDesserializado atributoXa = ligacaoDesserializada.AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == atributoModeloXa.Nome);
                    (object conteudoXa, double escalaXa) = AgrupamentoValor(atributoXa?.Valor, agrupamentoEixoX, atributoModeloXa);

                    // This is the same removal filter written as an early continue, so removed
                    // links never reach a bucket.
                    if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(conteudoXa.ToString()))
                        continue;

                    if (!valoresEixoX.ContainsKey((conteudoXa, escalaXa))) // nova entrada em valoresEixoX baseados no valor do eixo X
                        valoresEixoX[(conteudoXa, escalaXa)] = new List<LigacaoAtributosDesserializados>();

                    // Each link is visited once here, so this check only protects against a
                    // repeated link in the source list.
                    if (!valoresEixoX[(conteudoXa, escalaXa)].Contains(ligacaoDesserializada)) // adiciona a ligação a uma determinada lista de valores em valoresEixoX
                        valoresEixoX[(conteudoXa, escalaXa)].Add(ligacaoDesserializada);
                }

                List<ValoresGrafico> listaSerieEixoXBObjeto = new();

                foreach (KeyValuePair<(object ValorOrigem, double ValorEscala), List<LigacaoAtributosDesserializados>> val in valoresEixoX)
                {
                    ValoresGrafico valorGrafico = new();

                    // The label object is the X link model itself.
                    valorGrafico.ObjetoModeloLabel = objetoEixoX;
                    valorGrafico.AtributoModeloLabel = config.AtributoModeloEixoXPrimeriaSerie;
                    valorGrafico.ValorLabelExibicao = val.Key.ValorOrigem.ToString();
                    valorGrafico.ValorLabelOriginal = val.Key.ValorEscala;

                    valorGrafico.ListaObjetos = val.Value;
                    valorGrafico.ValorYContagem = 0;
                    valorGrafico.ValorYContadorNaoNulos = 0;
                    valorGrafico.ValorYCalculado = 0;
                    valorGrafico.ValorYSoma = 0;

                    // Only the non-null counter and the sum are updated in this loop, so
                    // ValorYContagem keeps the zero it was given.
                    foreach (LigacaoAtributosDesserializados ligacaoAtributos in val.Value)
                    {
                        object conteudoY = new object();

                        // End A is used when its model name matches Y, otherwise end B. When both
                        // ends match, end A is used.
                        Entidade entidade = ligacaoAtributos.Ligacao.EntidadeA.EntidadeModelo.Nome == objetoEixoY.Nome ? ligacaoAtributos.Ligacao.EntidadeA : ligacaoAtributos.Ligacao.EntidadeB; //entidade que é do mesmo tipo do EixoY
                        // The chosen end's Guid must be present in EntidadesDesserializadas, or
                        // the dereference after FirstOrDefault throws.
                        AtributoDesserializado atributo = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == entidade.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == atributoModeloY.Nome);
                        (conteudoY, _) = AgrupamentoValor(atributo?.Valor, agrupamentoEixoY, atributoModeloY, true);

                        // As in the other builders, null grouped values add nothing to the sum or
                        // to the non-null counter.
                        if (conteudoY != null)
                        {
                            valorGrafico.ValorYContadorNaoNulos++;
                            valorGrafico.ValorYSoma += Convert.ToDouble(conteudoY);
                        }
                    }

                    listaSerieEixoXBObjeto.Add(valorGrafico);
                }

                CriarSerieParaGrafico(grafico, config.TipoGrafico, listaSerieEixoXBObjeto, ligacoesRelacionadas.Select(x => x.Ligacao).ToList(), "Soma", RetornaStringTipoAgrupamentoEixoY(config));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Both axes are link models. The X and Y attributes are read from the same link, and links
        /// are filtered by the X link model only.
        /// </summary>
        private void Montar_XaLigacao_YLigacao(SfChart grafico)
        {
            try
            {
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

                LigacaoModelo objetoEixoX = (LigacaoModelo)config.ObjetoEixoXPrimeiraSerie;
                LigacaoModelo objetoEixoY = (LigacaoModelo)config.ObjetoEixoY;
                AtributoModelo atributoModeloXa = config.AtributoModeloEixoXPrimeriaSerie;
                AtributoModelo atributoModeloXb = config.AtributoModeloEixoXSegundaSerie;
                AtributoModelo atributoModeloY = config.AtributoModeloEixoY;
                GraficoAgrupamentoEixos agrupamentoEixoX = config.AgrupamentoEixoXPrimeriaSerie;
                GraficoAgrupamentoEixos agrupamentoEixoY = config.AgrupamentoEixoXSegundaSerie;

                List<AtributoModelo> atributosModelo = new();
                atributosModelo.Add(config.AtributoModeloEixoXPrimeriaSerie);
                atributosModelo.Add(config.AtributoModeloEixoY);

                // Links belonging only to the Y link model are never read. Y values come from the
                // links of the X model.
                IEnumerable<LigacaoAtributosDesserializados> ligacoesRelacionadas = LigacoesDesserializadas.Where(lig => lig.Ligacao.LigacaoModelo.Nome == objetoEixoX.Nome);

                //valores contidos no eixo X (inclusive os agrupamentos)
                Dictionary<(object ValorOrigem, double ValorEscala), List<LigacaoAtributosDesserializados>> valoresEixoX = new();

                foreach (LigacaoAtributosDesserializados ligacaoDesserializada in ligacoesRelacionadas)
                {
                    //Verificar eixo X
                    AtributoDesserializado atributoXa = ligacaoDesserializada.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);
                    (object conteudoX, double escalaX) = AgrupamentoValor(atributoXa?.Valor, agrupamentoEixoX, atributoModeloXa);

                    // Filtered links are skipped before they reach a bucket, but they stay in the
                    // list sent at the end.
                    if (config.FiltrosRemocao.Any() && config.FiltrosRemocao.Contains(conteudoX.ToString()))
                        continue;

                    if (!valoresEixoX.ContainsKey((conteudoX, escalaX))) // nova entrada em valoresEixoX baseados no valor do eixo X
                        valoresEixoX[(conteudoX, escalaX)] = new List<LigacaoAtributosDesserializados>();

                    if (!valoresEixoX[(conteudoX, escalaX)].Contains(ligacaoDesserializada)) // adiciona a ligação a uma determinada lista de valores em valoresEixoX
                        valoresEixoX[(conteudoX, escalaX)].Add(ligacaoDesserializada);
                }

                List<ValoresGrafico> listaSerieEixoXBObjeto = new();

                foreach (KeyValuePair<(object ValorOrigem, double ValorEscala), List<LigacaoAtributosDesserializados>> val in valoresEixoX)
                {
                    ValoresGrafico valorGrafico = new();

                    valorGrafico.ObjetoModeloLabel = objetoEixoX;
                    valorGrafico.AtributoModeloLabel = config.AtributoModeloEixoXPrimeriaSerie;
                    valorGrafico.ValorLabelExibicao = val.Key.ValorOrigem.ToString();
                    valorGrafico.ValorLabelOriginal = val.Key.ValorEscala;

                    valorGrafico.ListaObjetos = val.Value;
                    valorGrafico.ValorYContagem = 0;
                    valorGrafico.ValorYContadorNaoNulos = 0;
                    valorGrafico.ValorYCalculado = 0;
                    valorGrafico.ValorYSoma = 0;

                    // This loop sums the Y attribute of each link in the bucket. ValorYContagem is
                    // not incremented here.
                    foreach (LigacaoAtributosDesserializados ligacaoAtributos in val.Value)
                    {
                        object conteudoY = new object();

                        // With no Y attribute on the link, atributo is null and the grouped value
                        // decides whether it counts.
                        AtributoDesserializado atributo = ligacaoAtributos.AtributosDesserializados.FirstOrDefault(x => x.AtributoModelo.Nome == config.AtributoModeloEixoY.Nome);
                        (conteudoY, _) = AgrupamentoValor(atributo?.Valor, agrupamentoEixoY, atributoModeloY, true);

                        if (conteudoY != null)
                        {
                            valorGrafico.ValorYContadorNaoNulos++;
                            valorGrafico.ValorYSoma += Convert.ToDouble(conteudoY);
                        }
                    }

                    listaSerieEixoXBObjeto.Add(valorGrafico);
                }

                // ligacoesRelacionadas is enumerated again here, because Where defers its
                // filtering.
                CriarSerieParaGrafico(grafico, config.TipoGrafico, listaSerieEixoXBObjeto, ligacoesRelacionadas.Select(x => x.Ligacao).ToList(), "Soma", RetornaStringTipoAgrupamentoEixoY(config));
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Each axis object is tested against both model types, so at most one of each pair of
        /// locals is non-null. The combination then selects the builder.
        /// </summary>
        private void MontarGraficoEixoYComDuasSeriesNoEixoX(SfChart grafico)
        {
            try
            {
                // Existing series are removed first, so a rebuild replaces the old series instead
                // of adding to them.
                grafico.Series.Clear();
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;
                EntidadeModelo entidadeModeloEixoXaPrimeiraSerie = config.ObjetoEixoXPrimeiraSerie is EntidadeModelo ? (EntidadeModelo)config.ObjetoEixoXPrimeiraSerie : null;
                LigacaoModelo ligacaoModeloEixoXaPrimeiraSerie = config.ObjetoEixoXPrimeiraSerie is LigacaoModelo ? (LigacaoModelo)config.ObjetoEixoXPrimeiraSerie : null;
                EntidadeModelo entidadeModeloEixoXbSegundaSerie = config.ObjetoEixoXSegundaSerie is EntidadeModelo ? (EntidadeModelo)config.ObjetoEixoXSegundaSerie : null;
                LigacaoModelo ligacaoModeloEixoXbSegundaSerie = config.ObjetoEixoXSegundaSerie is LigacaoModelo ? (LigacaoModelo)config.ObjetoEixoXSegundaSerie : null;
                EntidadeModelo entidadeModeloEixoY = config.ObjetoEixoY is EntidadeModelo ? (EntidadeModelo)config.ObjetoEixoY : null;
                LigacaoModelo ligacaoModeloEixoY = config.ObjetoEixoY is LigacaoModelo ? (LigacaoModelo)config.ObjetoEixoY : null;


                // The category text and the primary axis header are set on the config and chart
                // before any builder runs.
                config.EixoXCategoria = GetDescricaoAtributoObjetoModeloXb(config);
                grafico.PrimaryAxis.Header = MontarHeaderPrimeiraSerieEixoX(config);
                
                // When all three objects are entity models, the result depends on their names. Xa,
                // Xb and Y all of one model call the "Iguais" builder, and any difference in names
                // calls the "Diferentes" builder.
                if (entidadeModeloEixoXaPrimeiraSerie != null && entidadeModeloEixoXbSegundaSerie != null && entidadeModeloEixoY != null)
                {
                    if (entidadeModeloEixoXaPrimeiraSerie.Nome == entidadeModeloEixoXbSegundaSerie.Nome && entidadeModeloEixoXbSegundaSerie.Nome == entidadeModeloEixoY.Nome)
                        Montar_XaEntidade_XbEntidade_YEntidadeIguais(grafico);
                    else
                        Montar_XaEntidade_XbEntidade_YEntidadeDiferentes(grafico);
                }
                else if (entidadeModeloEixoXaPrimeiraSerie != null)
                {
                    // For an entity Xb, only a link Y has a builder, because the all-entity case
                    // was taken above.
                    if (entidadeModeloEixoXbSegundaSerie != null)
                    {
                        if (ligacaoModeloEixoY != null)
                            Montar_XaEntidade_XbEntidade_YLigacao(grafico);
                    }
                    else if (ligacaoModeloEixoXbSegundaSerie != null)
                    {
                        // Here Xb is a link, and a Y that is not an entity model, including a null
                        // Y, goes to the link-Y builder.
                        if (entidadeModeloEixoY != null)
                            Montar_XaEntidade_XbLigacao_YEntidade(grafico);
                        else
                            Montar_XaEntidade_XbLigacao_YLigacao(grafico);
                    }
                }
                else if (ligacaoModeloEixoXaPrimeiraSerie != null)
                {
                    // With a link Xa and an entity Xb, a Y that is not an entity model goes to the
                    // link-Y builder.
                    if (entidadeModeloEixoXbSegundaSerie != null)
                    {
                        if (entidadeModeloEixoY != null)
                            Montar_XaLigacao_XbEntidade_YEntidade(grafico);
                        else
                            Montar_XaLigacao_XbEntidade_YLigacao(grafico);
                    }
                    else if (ligacaoModeloEixoXbSegundaSerie != null)
                    {
                        // When all three are links, a Y that is not an entity model, including
                        // null, goes to the link-Y builder.
                        if (entidadeModeloEixoY != null)
                            Montar_XaLigacao_XbLigacao_YEntidade(grafico);
                        else
                            Montar_XaLigacao_XbLigacao_YLigacao(grafico);
                    }
                }

                ObjetoVisualHelper.LocalizarParent<UCGrafico>(grafico);

                // The Y label is created even when no builder matched, for example when Xa is
                // neither model type, which leaves the chart with no series.
                CriarLabelEixoY(grafico);
            }
            catch
            {
                throw;
            }
        }
    }
}
