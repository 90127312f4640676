/*
 * Draws one chart series per grouped value of the first entity's attribute, counting the links
 * that join entities of two models. The method first keeps only the links between the two models
 * and groups them by the first model's attribute value. Within each of those groups, it sub-groups
 * the links by the second model's attribute value and drops any value named in the removal
 * filters. Every group then gets the same set of second-axis categories, in first-seen order. Each
 * point is that category's link count plus its percentage of all counted links.
 */
#pragma warning disable CS1591

using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {

        /// <summary>
        /// Reads its settings from the chart's Tag, so the Tag must already hold a
        /// ConfiguracoesGrafico. Each call adds series to the chart given.
        /// </summary>
        private void Montar_XaEntidade_XbEntidade_Diferentes(SfChart grafico)
        {

            try
            {
                // The cast throws if Tag holds another type. Like any other exception here, it
                // ends in the message box below and no series are added.
                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;

                // The two `as` casts yield null for non-entity axis objects. The name comparisons
                // below would then throw.
                EntidadeModelo EntidadeModeloXa = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                EntidadeModelo EntidadeModeloXb = config.ObjetoEixoXSegundaSerie as EntidadeModelo;


                // The attribute and grouping for each axis are passed to AgrupamentoValor to turn
                // raw attribute values into group keys.
                AtributoModelo atributoModeloXa = config.AtributoModeloEixoXPrimeriaSerie;
                AtributoModelo atributoModeloXb = config.AtributoModeloEixoXSegundaSerie;

                GraficoAgrupamentoEixos agrupamentoXa = config.AgrupamentoEixoXPrimeriaSerie;
                GraficoAgrupamentoEixos agrupamentoXb = config.AgrupamentoEixoXSegundaSerie;


                // A link qualifies whichever end holds which model, so both directions are tested.
                // The query is deferred and runs when the loop below enumerates it.
                var ligacoesFiltradas = Configuracoes.ListaLigacoes.Where(lig =>

                    (lig.EntidadeA.EntidadeModelo.Nome == EntidadeModeloXa.Nome && lig.EntidadeB.EntidadeModelo.Nome == EntidadeModeloXb.Nome)
                    || (lig.EntidadeA.EntidadeModelo.Nome == EntidadeModeloXb.Nome && lig.EntidadeB.EntidadeModelo.Nome == EntidadeModeloXa.Nome)
                );



                // The key is the pair AgrupamentoValor returns: a display value and a numeric
                // value. Two links share a group only when both parts are equal.
                Dictionary<(object, double), List<Ligacao>> ligacoes_por_Xa = new Dictionary<(object, double), List<Ligacao>>();

                // Matches the entity's table name against the model name. The Xa lookups below
                // search only this subset.
                var XaEntidadesFiltradas = EntidadesDesserializadas.Where(ent => ent.Entidade.EntidadeModelo.NomeTabelaBanco == EntidadeModeloXa.Nome);




                foreach (var ligacaoXa in ligacoesFiltradas)
                {

                    // The initial object is always replaced before use. Each branch assigns both
                    // parts of the key.
                    object XaAgrCalculado = new object();
                    double XaValorNumerico;
                    if (ligacaoXa.EntidadeA.EntidadeModelo.Nome == EntidadeModeloXa.Nome)
                    {
                        // Finds the deserialized entity at this end of the link, then its
                        // attribute for the first axis. A missing attribute passes null to
                        // AgrupamentoValor.
                        var atributoDesserXa = XaEntidadesFiltradas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXa.EntidadeA.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);


                        (object, double) valor_calculado_e_original = AgrupamentoValor(atributoDesserXa?.Valor, agrupamentoXa, atributoModeloXa, false);

                        XaAgrCalculado = valor_calculado_e_original.Item1;
                        XaValorNumerico = valor_calculado_e_original.Item2;

                        // Creates the list the first time a key appears, so the Add below always
                        // finds one.
                        if (!ligacoes_por_Xa.ContainsKey((XaAgrCalculado, XaValorNumerico)))
                        {
                            ligacoes_por_Xa[(XaAgrCalculado, XaValorNumerico)] = new List<Ligacao>();
                        }

                        // Keeps a link from being listed twice under the same key.
                        if (!ligacoes_por_Xa[(XaAgrCalculado, XaValorNumerico)].Contains(ligacaoXa))
                        {
                            ligacoes_por_Xa[(XaAgrCalculado, XaValorNumerico)].Add(ligacaoXa);
                        }
                    }


                    // Not an else: when both ends belong to the first model, the link is grouped
                    // under both ends' keys.
                    if (ligacaoXa.EntidadeB.EntidadeModelo.Nome == EntidadeModeloXa.Nome)
                    {
                        // Same lookup as the EntidadeA branch, for the other end of the link.
                        var atributoDesserXa = XaEntidadesFiltradas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXa.EntidadeB.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXPrimeriaSerie.Nome);

                        (object, double) valor_calculado_e_original = AgrupamentoValor(atributoDesserXa?.Valor, agrupamentoXa, atributoModeloXa, false);

                        XaAgrCalculado = valor_calculado_e_original.Item1;
                        XaValorNumerico = valor_calculado_e_original.Item2;


                        if (!ligacoes_por_Xa.ContainsKey((XaAgrCalculado, XaValorNumerico)))
                        {
                            ligacoes_por_Xa[(XaAgrCalculado, XaValorNumerico)] = new List<Ligacao>();
                        }

                        if (!ligacoes_por_Xa[(XaAgrCalculado, XaValorNumerico)].Contains(ligacaoXa))
                        {
                            ligacoes_por_Xa[(XaAgrCalculado, XaValorNumerico)].Add(ligacaoXa);
                        }
                    }
                }





                // Holds every second-axis key in the order first met across all groups. That order
                // later sets the order of each series' points.
                var chavesPossiveisParaSegundoEixo = new List<(object, double)>();
                // Outer key is the first-axis group; inner key is the second-axis category; the
                // value is the links in both.
                var ligacoes_por_Xa_Xb = new Dictionary<(object, double), Dictionary<(object, double), List<Ligacao>>>();

                foreach (var item in ligacoes_por_Xa)
                {

                    if (!ligacoes_por_Xa_Xb.ContainsKey(item.Key))
                    {
                        ligacoes_por_Xa_Xb[item.Key] = new Dictionary<(object, double), List<Ligacao>>();
                    }



                    // Built fresh for each first-axis group. It replaces the empty dictionary
                    // stored above once the group is done.
                    Dictionary<(object, double), List<Ligacao>> ligacoes_por_Xb = new Dictionary<(object, double), List<Ligacao>>();

                    // Only this group's links are examined, so a category counts only links that
                    // also carry this first-axis value.
                    foreach (var ligacaoXb in item.Value)
                    {
                        object XbAgrCalculado = new object();
                        double XbValorNumerico;

                        if (ligacaoXb.EntidadeA.EntidadeModelo.Nome == EntidadeModeloXb.Nome)
                        {

                            // Unlike the first axis, this searches all deserialized entities, not
                            // a filtered subset.
                            var atributoDesserXb = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.EntidadeA.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);

                            (object, double) valor_calculado_e_original = AgrupamentoValor(atributoDesserXb?.Valor, agrupamentoXb, atributoModeloXb, false);

                            XbAgrCalculado = valor_calculado_e_original.Item1;
                            XbValorNumerico = valor_calculado_e_original.Item2;


                            // Removal filters compare against the display value's text, so a
                            // filter must match ToString of the grouped value exactly.
                            if (config.FiltrosRemocao.Any())
                            {
                                // The continue skips the rest of this link, including the
                                // EntidadeB check below.
                                if (config.FiltrosRemocao.Contains(XbAgrCalculado.ToString()))
                                {
                                    continue;
                                }
                            }

                            if (!ligacoes_por_Xb.ContainsKey((XbAgrCalculado, XbValorNumerico)))
                            {
                                ligacoes_por_Xb[(XbAgrCalculado, XbValorNumerico)] = new List<Ligacao>();
                            }

                            if (!ligacoes_por_Xb[(XbAgrCalculado, XbValorNumerico)].Contains(ligacaoXb))
                            {
                                ligacoes_por_Xb[(XbAgrCalculado, XbValorNumerico)].Add(ligacaoXb);
                            }

                            // A linear search keeps the list free of duplicates while preserving
                            // first-seen order.
                            if (!chavesPossiveisParaSegundoEixo.Contains((XbAgrCalculado, XbValorNumerico)))
                            {
                                chavesPossiveisParaSegundoEixo.Add((XbAgrCalculado, XbValorNumerico));
                            }
                        }


                        // Same grouping for the B end. Here a filtered value only skips the
                        // adding, with no continue.
                        if (ligacaoXb.EntidadeB.EntidadeModelo.Nome == EntidadeModeloXb.Nome)
                        {

                            var atributoDesserXb = EntidadesDesserializadas.FirstOrDefault(ent => ent.Entidade.Guid == ligacaoXb.EntidadeB.Guid).AtributosDesserializados.FirstOrDefault(atr => atr.AtributoModelo.Nome == config.AtributoModeloEixoXSegundaSerie.Nome);

                            (object, double) valor_calculado_e_original = AgrupamentoValor(atributoDesserXb?.Valor, agrupamentoXb, atributoModeloXb, false);

                            XbAgrCalculado = valor_calculado_e_original.Item1;
                            XbValorNumerico = valor_calculado_e_original.Item2;




                            if (!config.FiltrosRemocao.Any() || !config.FiltrosRemocao.Contains(XbAgrCalculado.ToString()))
                            {
                                if (!ligacoes_por_Xb.ContainsKey((XbAgrCalculado, XbValorNumerico)))
                                {
                                    ligacoes_por_Xb[(XbAgrCalculado, XbValorNumerico)] = new List<Ligacao>();
                                }

                                if (!ligacoes_por_Xb[(XbAgrCalculado, XbValorNumerico)].Contains(ligacaoXb))
                                {
                                    ligacoes_por_Xb[(XbAgrCalculado, XbValorNumerico)].Add(ligacaoXb);
                                }

                                if (!chavesPossiveisParaSegundoEixo.Contains((XbAgrCalculado, XbValorNumerico)))
                                {
                                    chavesPossiveisParaSegundoEixo.Add((XbAgrCalculado, XbValorNumerico));

                                }
                            }
                        }
                    }

                    // Replaces the empty dictionary created for this key at the start of the
                    // iteration.
                    ligacoes_por_Xa_Xb[item.Key] = ligacoes_por_Xb;
                }

                // Nothing below reads the first-level grouping.
                ligacoes_por_Xa = null;

                // This pads each first-axis group with empty lists for keys that only other groups
                // produced, so every series has the same categories. Padded keys are appended
                // after the group's own keys; the points are built below in the key list's order.
                foreach (var item in ligacoes_por_Xa_Xb)
                {
                    // Every key a group holds is in the list, so an equal count means the group
                    // already has every category.
                    if (item.Value.Count < chavesPossiveisParaSegundoEixo.Count())
                    {
                        foreach (var valor in chavesPossiveisParaSegundoEixo)
                        {
                            if (!item.Value.ContainsKey(valor))
                            {
                                item.Value[valor] = new List<Ligacao>();
                            }
                        }
                    }
                }

                // The total adds up the links of every second-axis category of every group; padded
                // categories add nothing. If there are no groups, nothing below divides by it.
                int quantTotalLigacoes = 0;

                foreach (var x in ligacoes_por_Xa_Xb)
                {
                    quantTotalLigacoes += x.Value.Sum(y => y.Value.Count);
                }


                // Each first-axis group becomes one series, in the dictionary's enumeration order.
                foreach (var ligacaoPorXa in ligacoes_por_Xa_Xb)
                {
                    List<ValoresGrafico> valoresGraficos = new List<ValoresGrafico>();

                    // Sorting by position in the key list puts padded categories in their
                    // first-seen place, so all series list categories alike.
                    foreach (var ligacaoPorXb in ligacaoPorXa.Value.OrderBy(kvXb => chavesPossiveisParaSegundoEixo.IndexOf(kvXb.Key)))
                    {
                        ValoresGrafico valores = new ValoresGrafico();
                        // The label model comes from the first axis while the label attribute
                        // comes from the second axis, as written.
                        valores.ObjetoModeloLabel = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        valores.AtributoModeloLabel = config.AtributoModeloEixoXSegundaSerie;
                        valores.ObjetoModeloX = config.ObjetoEixoXPrimeiraSerie as EntidadeModelo;
                        valores.AtributoModeloX = config.AtributoModeloEixoXPrimeriaSerie;
                        // The point's label is the second-axis category; the first-axis value
                        // names the series below.
                        valores.ValorLabelExibicao = ligacaoPorXb.Key.Item1.ToString();
                        valores.ValorLabelOriginal = ligacaoPorXb.Key.Item2;
                        valores.ListaObjetos = ligacaoPorXb.Value;
                        valores.ValorYContagem = ligacaoPorXb.Value.Count();
                        // Keys are only added with a link, so when a point exists the total is at
                        // least one. For example, 3 links out of a total of 8 gives 3 * 100 / 8 =
                        // 37.5.
                        valores.ValorYCalculado = Math.Round(valores.ValorYContagem * 100d / quantTotalLigacoes, 2);


                        valoresGraficos.Add(valores);
                    }

                    // Passes the points, their link lists and the first-axis display value as the
                    // series name. The Y member named is the count, not the percentage.
                    CriarSerieParaGrafico(grafico, config.TipoGrafico, valoresGraficos, valoresGraficos.Select(x => x.ListaObjetos).ToList(), ligacaoPorXa.Key.Item1.ToString(), nameof(ValoresGrafico.ValorYContagem));
                }
            }
            catch (Exception ex)
            {
                // Shows only the message; series added before the failure stay on the chart.
                CbMessageBox.Show(ex.Message);
            }




        }




    }







}
