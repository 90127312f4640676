/*
 * Builds SQL text for a count condition in the visual search over integrated bases. It takes the
 * entity named by the count condition and walks each of its links. For every primary-key field of
 * the entity at the other end, it emits an IN subquery that joins the two entities, through a link
 * table or directly, and groups the joined rows. Only keys whose count meets the condition's
 * operator and value are kept. Tables are aliased by GUID inside the given qualifiers, field
 * conditions come from GerarCondicaoParaObjetosBasesIntegradas, and the count value is first
 * normalised by ValorDeContagemSeguro.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using MaterialDesignThemes.Wpf;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para PesquisaVisual.xam
    /// </summary>
    public partial class PesquisaVisual : ChromelessWindow
    {


        /// <summary>
        /// Returns the ANDed IN clauses for every link of the counted entity, or an empty string
        /// when it has no links. For link-table binds it also appends pairs of join texts to
        /// camposParaFazerOReplace. The counted entity, every linked entity and the three binds per
        /// link must all be found, or a lookup or dereference throws.
        /// </summary>
        private string GerarCondicaoDeContagemParaEntidadeBasesIntegradas(List<EntidadeVisual> entidadesVisuaisPesquisa, List<LigacaoVisual> ligacoesVisuaisPesquisa, PesquisaVisualCondicao condicaoDeContagem,
                                                               List<PesquisaVisualCondicao> condicoesDeCampo, List<BindProxyItem> bindsProxy, string qualificadorAbre, string qualificadorFecha, bool bancoAccess, List<Tuple<string, string>> camposParaFazerOReplace)
        {
            string condicao = "";
            // These buffers are declared once for the whole call, so each keeps the text from the
            // previous link or key field until it is reassigned.
            string juncaoEntidadeLigada = "";
            string direta = "";
            string inversa = "";
            string juncaoEntidadeContagem = "";
            string entidadeLigadaA2 = "";
            string entidadeA = "";

            // First throws InvalidOperationException when no visual entity has the GUID held by
            // the count condition.
            EntidadeVisual entidadeComContagem = entidadesVisuaisPesquisa.First(ent => ent.Entidade.Guid == condicaoDeContagem.ObjetoGuid);
            foreach (LigacaoVisual ligacaoDaEntidadeComContagem in entidadeComContagem.LigacoesVisuais)
            {
                EntidadeVisual entidadeLigada;
                // A link may hold the counted entity at either end, so the entity on the opposite
                // end is taken as the linked one.
                if (ligacaoDaEntidadeComContagem.Ligacao.EntidadeA.Guid == entidadeComContagem.Entidade.Guid)
                {
                    entidadeLigada = entidadesVisuaisPesquisa.First(ent => ent.Entidade.Guid == ligacaoDaEntidadeComContagem.Ligacao.EntidadeB.Guid);
                }
                else
                {
                    entidadeLigada = entidadesVisuaisPesquisa.First(ent => ent.Entidade.Guid == ligacaoDaEntidadeComContagem.Ligacao.EntidadeA.Guid);
                }

                string guidEntidadeDaContagem = entidadeComContagem.Entidade.Guid;
                string guidEntidadeLigada = entidadeLigada.Entidade.Guid;
                string guidLigacaoDaEntidadeComContagem = ligacaoDaEntidadeComContagem.Ligacao.Guid;

                BindProxyItem bindEntidadeA = null;
                BindProxyItem bindEntidadeB = null;
                if (entidadeComContagem.Entidade.EntidadeModelo.Nome == entidadeLigada.Entidade.EntidadeModelo.Nome)
                {
                    //Caso as duas entidades sejam do mesmo modelo, duas copias do bind proxy serão necessárias
                    bindEntidadeA = bindsProxy.Where(bin => bin.NomeObjeto == entidadeComContagem.Entidade.EntidadeModelo.Nome).FirstOrDefault();
                    // LastOrDefault gives B a different bind from A when two binds share the model
                    // name. With only one such bind, both ends use the same bind.
                    bindEntidadeB = bindsProxy.Where(bin => bin.NomeObjeto == entidadeLigada.Entidade.EntidadeModelo.Nome).LastOrDefault();
                }
                else
                {
                    bindEntidadeA = bindsProxy.Where(bin => bin.NomeObjeto == entidadeComContagem.Entidade.EntidadeModelo.Nome).FirstOrDefault();
                    bindEntidadeB = bindsProxy.Where(bin => bin.NomeObjeto == entidadeLigada.Entidade.EntidadeModelo.Nome).FirstOrDefault();
                }

                // The link bind must match the link model name and both end model names in either
                // order, so a bind declared B to A still fits a link drawn A to B.
                BindProxyItem bindLigacao = bindsProxy.Where(bin => bin.NomeObjeto == ligacaoDaEntidadeComContagem.Ligacao.LigacaoModelo.Nome &&

                        (bin.NomeEntidadeA == ligacaoDaEntidadeComContagem.Ligacao.EntidadeA.EntidadeModelo.Nome &&
                         bin.NomeEntidadeB == ligacaoDaEntidadeComContagem.Ligacao.EntidadeB.EntidadeModelo.Nome ||
                         bin.NomeEntidadeA == ligacaoDaEntidadeComContagem.Ligacao.EntidadeB.EntidadeModelo.Nome &&
                         bin.NomeEntidadeB == ligacaoDaEntidadeComContagem.Ligacao.EntidadeA.EntidadeModelo.Nome)

                ).FirstOrDefault();


                // A bind that was not found is null here and fails with NullReferenceException
                // when its table is read.
                string tabelaEntidadeA = bindEntidadeA.TabelaProxy;
                string tabelaEntidadeB = bindEntidadeB.TabelaProxy;
                string tabelaLigacao = bindLigacao.TabelaProxy;

                // Clauses for separate links are joined with AND, so a row must meet the count on
                // every link. Nothing is prefixed for the first link.
                if (ligacaoDaEntidadeComContagem != entidadeComContagem.LigacoesVisuais.First())
                {
                    condicao += " AND ";
                }
                bool _primeiro = true;
                // A composite key yields one IN subquery per field, ANDed together, each with its
                // own grouping and count.
                foreach (CampoProxy cp in bindEntidadeB.BindChavePrimaria)
                {
                    if (_primeiro)
                    {
                        _primeiro = false;
                    }
                    else
                    {
                        condicao += " AND ";
                    }

                    // Alias of the derived table, written in double quotes whatever the qualifiers
                    // are.
                    string idEsperado = "\"idEsperado\"";

                    // With qualifiers [ and ], linked GUID g and key ID, this opens [g].[ID] IN
                    // (SELECT "idEsperado".[ID] FROM (.
                    condicao += (qualificadorAbre + guidEntidadeLigada + qualificadorFecha) + "." + qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha + " IN (SELECT " + idEsperado + "." + qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha + " FROM (";

                    // The inner query yields the linked key once per joined row, and those repeats
                    // are what the outer COUNT counts.
                    condicao += ("SELECT " + qualificadorAbre + guidEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha + " ");
                    condicao += ("FROM ");

                    // Access needs each extra join nested in parentheses; this opens one per join,
                    // two through a link table (closed after each join) and one for a direct link.
                    if (bancoAccess)
                    {
                        condicao += bindLigacao.BindConnectionKeys.Count > 0 ? "((" : "(";
                    }

                    // Aliasing by GUID lets the same physical table appear twice, once for each
                    // end, without a name clash.
                    condicao += tabelaEntidadeB + " " + qualificadorAbre + guidEntidadeLigada + qualificadorFecha + " ";

                    // A bind with connection keys joins the linked entity to the link table and
                    // then to the counted entity. Otherwise the two entity tables are joined
                    // directly.
                    if (bindLigacao.BindConnectionKeys.Count > 0)
                    {
                        condicao += ("INNER JOIN " + tabelaLigacao + " " + qualificadorAbre + guidLigacaoDaEntidadeComContagem + qualificadorFecha + " ON (");
                        juncaoEntidadeLigada = "";
                        juncaoEntidadeContagem = "";
                        bool _primeiroLigacao = true;

                        // Connection entries are matched on both table and object ID, which keeps
                        // the two ends apart even when they share a table.
                        BindProxyConnection conexaoEntidadeB = bindLigacao.BindConnectionKeys.FirstOrDefault
                            (

                               bin => bin.TabelaEntidadeLigada == tabelaEntidadeB && bin.entidadeLigadaID == bindEntidadeB.ObjetoID

                            );

                        BindProxyConnection conexaoEntidadeA = bindLigacao.BindConnectionKeys.FirstOrDefault
                            (

                               bin => bin.TabelaEntidadeLigada == tabelaEntidadeA && bin.entidadeLigadaID == bindEntidadeA.ObjetoID

                            );

                        // Both ends of the link table are required, and a missing one is reported
                        // by this explicit throw.
                        if (conexaoEntidadeB == null || conexaoEntidadeA == null)
                        {
                            throw new NullReferenceException("Object null exception");
                        }

                        if (conexaoEntidadeB.ConnectionKeys.Count > 0)
                        {
                            // Only the first key pair of each end is used for the crossed
                            // predicates below.
                            entidadeA = qualificadorAbre + guidEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + conexaoEntidadeB.ConnectionKeys.FirstOrDefault().CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                        }
                        if (conexaoEntidadeA.ConnectionKeys.Count > 0)
                        {
                            entidadeLigadaA2 = qualificadorAbre + guidEntidadeDaContagem + qualificadorFecha + "." + qualificadorAbre + conexaoEntidadeA.ConnectionKeys.FirstOrDefault().CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                        }

                        if (entidadeA != "" && entidadeLigadaA2 != "")
                        {
                            // direta ties the linked entity to the link's A-side field, and
                            // inversa ties the counted entity to the B-side field. Together they
                            // read the link row the other way round. For example, linked field ID
                            // and A link field ORIGEM give [g].[ID] = [l].[ORIGEM].
                            direta = entidadeA + " = " + qualificadorAbre + guidLigacaoDaEntidadeComContagem + qualificadorFecha + "." + qualificadorAbre + conexaoEntidadeA.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy + qualificadorFecha;
                            inversa = entidadeLigadaA2 + " = " + qualificadorAbre + guidLigacaoDaEntidadeComContagem + qualificadorFecha + "." + qualificadorAbre + conexaoEntidadeB.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy + qualificadorFecha;
                        }

                        // Every key pair between the linked entity and the link row is ANDed into
                        // one join predicate.
                        foreach (BindProxyConnectionKeys item in conexaoEntidadeB.ConnectionKeys)
                        {
                            if (_primeiroLigacao)
                            {
                                _primeiroLigacao = false;
                            }
                            else
                            {
                                juncaoEntidadeLigada += " AND ";
                            }
                            juncaoEntidadeLigada += qualificadorAbre + guidEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + item.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + " = " + qualificadorAbre + guidLigacaoDaEntidadeComContagem + qualificadorFecha + "." + qualificadorAbre + item.CampoLigacao.NomeCampoProxy + qualificadorFecha;
                        }
                        condicao += juncaoEntidadeLigada;

                        if (bancoAccess)
                        {
                            condicao += (") ");
                        }

                        // When both ends share a model, the ON clause becomes (straight join OR
                        // direta), so a link row stored in either direction matches.
                        if (entidadeComContagem.Entidade.EntidadeModelo.Nome == entidadeLigada.Entidade.EntidadeModelo.Nome)
                        {
                            condicao += " OR " + direta + ")";
                        }
                        else
                        {
                            condicao += ")";
                        }

                        _primeiroLigacao = true;
                        // The second join reaches the counted entity from the link row, under the
                        // counted entity's GUID alias.
                        condicao += (" INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + guidEntidadeDaContagem + qualificadorFecha + " ON (");

                        foreach (BindProxyConnectionKeys item in conexaoEntidadeA.ConnectionKeys)
                        {
                            if (_primeiroLigacao)
                            {
                                _primeiroLigacao = false;
                            }
                            else
                            {
                                condicao += " AND ";
                                juncaoEntidadeContagem += " AND ";
                            }
                            //join na entidade conectada na entidade, precisa fazer em todos   
                            condicao += qualificadorAbre + guidEntidadeDaContagem + qualificadorFecha + "." + qualificadorAbre + item.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + " = " + qualificadorAbre + guidLigacaoDaEntidadeComContagem + qualificadorFecha + "." + qualificadorAbre + item.CampoLigacao.NomeCampoProxy + qualificadorFecha;
                            // The same equalities are kept with the link side written first. This
                            // text is used only inside the replacement pairs, not in the query
                            // built here.
                            juncaoEntidadeContagem += qualificadorAbre + guidLigacaoDaEntidadeComContagem + qualificadorFecha + "." + qualificadorAbre + item.CampoLigacao.NomeCampoProxy + qualificadorFecha + " = " + qualificadorAbre + guidEntidadeDaContagem + qualificadorFecha + "." + qualificadorAbre + item.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                        }

                        if (entidadeComContagem.Entidade.EntidadeModelo.Nome == entidadeLigada.Entidade.EntidadeModelo.Nome)
                        {
                            condicao += " OR " + inversa + ")";
                        }
                        else
                        {
                            condicao += ")";
                        }

                        if (entidadeComContagem.Entidade.EntidadeModelo.Nome == entidadeLigada.Entidade.EntidadeModelo.Nome)
                        {
                            // Each pair holds a parenthesised join text first and a widened
                            // version with a crossed predicate ORed in second.
                            camposParaFazerOReplace.Add(new Tuple<string, string>("(" + direta + ")", "(" + juncaoEntidadeLigada + " OR " + direta + ")"));

                            // Replace swaps every occurrence of A's first link field name for B's,
                            // turning the counted-side join into the one that runs through the
                            // other end of the link.
                            string inversaAoContrario = juncaoEntidadeContagem.Replace(conexaoEntidadeA.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy,
                                conexaoEntidadeB.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy);

                            // The widened text accepts the link row only when both crossed
                            // predicates hold together, or both straight joins hold together.
                            string aux = "((" + direta + " AND " + inversa + ") OR (" + juncaoEntidadeContagem + " AND " + juncaoEntidadeLigada + "))";

                            camposParaFazerOReplace.Add(new Tuple<string, string>("(" + inversaAoContrario + ")", aux));
                        }
                        else
                        {
                            // For different models, each straight join is paired with itself ORed
                            // with its crossed predicate.
                            camposParaFazerOReplace.Add(new Tuple<string, string>("(" + juncaoEntidadeLigada + ")", "(" + juncaoEntidadeLigada + " OR " + direta + ")"));
                            camposParaFazerOReplace.Add(new Tuple<string, string>("(" + juncaoEntidadeContagem + ")", "(" + juncaoEntidadeContagem + " OR " + inversa + ")"));
                        }
                    }
                    else
                    {
                        bool _primeiroLigacao = true;

                        // Only the first direct connection of the bind supplies the key pairs.
                        BindProxyConnectionDirect conexaoDiretaEntidadeB = bindLigacao.BindConnectionKeysDirect.FirstOrDefault();
                        condicao += ("INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + guidEntidadeDaContagem + qualificadorFecha + " ON (");
                        // In the direct case, the self-exclusion and inner grouping use the
                        // counted alias with the linked key field name.
                        entidadeLigadaA2 = qualificadorAbre + guidEntidadeDaContagem + qualificadorFecha + "." + qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha;
                        // The key fields follow the bind's ends, which may be drawn the other way round.
                        bool contagemEhEntidadeA = (bindLigacao.NomeEntidadeA == ligacaoDaEntidadeComContagem.Ligacao.EntidadeA.EntidadeModelo.Nome) == (ligacaoDaEntidadeComContagem.Ligacao.EntidadeA.Guid == guidEntidadeDaContagem);

                        foreach (BindProxyConnectionKeyDirect item in conexaoDiretaEntidadeB.ConnectionKeysDirect)
                        {
                            if (_primeiroLigacao)
                            {
                                _primeiroLigacao = false;
                            }
                            else
                            {
                                condicao += " AND ";
                            }
                            // When contagemEhEntidadeA is true, the linked alias takes
                            // CampoEntidadeB and the counted alias takes CampoEntidadeA. When it
                            // is false, the two swap.
                            condicao += qualificadorAbre + guidEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + (contagemEhEntidadeA ? item.CampoEntidadeB.NomeCampoProxy : item.CampoEntidadeA.NomeCampoProxy) + qualificadorFecha + " = " +
                                qualificadorAbre + guidEntidadeDaContagem + qualificadorFecha + "." + qualificadorAbre + (contagemEhEntidadeA ? item.CampoEntidadeA.NomeCampoProxy : item.CampoEntidadeB.NomeCampoProxy) + qualificadorFecha + " ";
                        }

                        condicao += (") ");
                    }

                    if (bancoAccess)
                    {
                        condicao += (") ");
                    }

                    // This list is rebuilt for each key field. Because a GUID is added after its
                    // first condition is written, only that first condition per object enters the
                    // WHERE.
                    List<string> objetosJaReferenciados = new List<string>();

                    // The first condition written opens the WHERE, and every later one is prefixed
                    // with AND.
                    bool _primeiroCondicao = true;

                    if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeComContagem.Entidade.Guid))
                    {
                        foreach (PesquisaVisualCondicao condi in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeComContagem.Entidade.Guid))
                        {
                            if (!objetosJaReferenciados.Contains(condi.ObjetoGuid))
                            {
                                if (_primeiroCondicao)
                                {
                                    condicao += "WHERE ";
                                    _primeiroCondicao = false;
                                }
                                else
                                {
                                    condicao += "AND ";
                                }

                                // Conditions on the counted entity are rendered against its own
                                // bind.
                                condicao += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeA, condi, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                                objetosJaReferenciados.Add(condi.ObjetoGuid);
                            }
                        }
                    }

                    if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeLigada.Entidade.Guid))
                    {
                        foreach (PesquisaVisualCondicao condi in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeLigada.Entidade.Guid))
                        {
                            if (!objetosJaReferenciados.Contains(condi.ObjetoGuid))
                            {
                                if (_primeiroCondicao)
                                {
                                    condicao += "WHERE ";
                                    _primeiroCondicao = false;
                                }
                                else
                                {
                                    condicao += "AND ";
                                }

                                // Conditions on the linked entity use bindEntidadeB, the copy
                                // chosen for the opposite end.
                                condicao += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeB, condi, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                                objetosJaReferenciados.Add(condi.ObjetoGuid);
                            }
                        }
                    }

                    if (condicoesDeCampo.Any(id => id.ObjetoGuid == ligacaoDaEntidadeComContagem.Ligacao.Guid))
                    {
                        foreach (PesquisaVisualCondicao condi in condicoesDeCampo.Where(id => id.ObjetoGuid == ligacaoDaEntidadeComContagem.Ligacao.Guid))
                        {
                            if (!objetosJaReferenciados.Contains(condi.ObjetoGuid))
                            {
                                if (_primeiroCondicao)
                                {
                                    condicao += "WHERE ";
                                    _primeiroCondicao = false;
                                }
                                else
                                {
                                    condicao += "AND ";
                                }

                                // Conditions on the link itself use the link bind.
                                condicao += GerarCondicaoParaObjetosBasesIntegradas(bindLigacao, condi, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                                objetosJaReferenciados.Add(condi.ObjetoGuid);
                            }
                        }
                    }

                    if (entidadeComContagem.Entidade.EntidadeModelo.Nome == entidadeLigada.Entidade.EntidadeModelo.Nome)
                    {
                        // For same-model ends, the <> stops a row from pairing with itself. The
                        // inner GROUP BY collapses repeated pairs, so each distinct partner counts
                        // once. WHERE is used here only if no field condition opened it.
                        condicao += (_primeiroCondicao ? " WHERE " : " AND ") + entidadeLigadaA2 + " <> " + qualificadorAbre + guidEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha +
                            " GROUP BY " + entidadeLigadaA2 + ", " + qualificadorAbre + guidEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha + ") AS " + idEsperado +
                            " GROUP BY " + idEsperado + "." + qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha + " HAVING COUNT(" + idEsperado + "." +
                            qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha + ") " + condicaoDeContagem.Operador + " " + ValorDeContagemSeguro(condicaoDeContagem.Valor1) + ")";
                    }
                    else
                    {
                        // The derived table is closed and grouped by the linked key, and HAVING
                        // applies the operator. For example, operator > and value 2 give HAVING
                        // COUNT("idEsperado".[ID]) > 2) followed by the closing of the IN.
                        condicao += (") AS " + idEsperado +
                            " GROUP BY " + idEsperado + "." + qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha + " HAVING COUNT(" + idEsperado + "." +
                            qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha + ") " + condicaoDeContagem.Operador + " " + ValorDeContagemSeguro(condicaoDeContagem.Valor1) + ")");
                    }
                }
            }

            // Holds every link's clauses in link order, ready to be combined with the rest of the
            // search condition.
            return condicao;
        }

        /// <summary>
        /// Turns the count value into a numeric literal or the keyword NULL, so only a number or
        /// NULL is placed after the operator.
        /// </summary>
        private static string ValorDeContagemSeguro(object valor)
        {
            // A null value becomes an empty string here, which fails both parses and yields NULL.
            string texto = Convert.ToString(valor, CultureInfo.InvariantCulture)?.Trim();
            // The invariant culture is tried first and the current culture second. Both use
            // NumberStyles.Number, which allows signs, decimal points and group separators.
            if (decimal.TryParse(texto, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal numero) ||
                decimal.TryParse(texto, NumberStyles.Number, CultureInfo.CurrentCulture, out numero))
            {
                // The result is always written in invariant form, so " 3 " becomes 3 and 1.50
                // stays 1.50.
                return numero.ToString(CultureInfo.InvariantCulture);
            }
            // Under SQL three-valued logic, COUNT(...) compared with NULL is never true, so no
            // group passes the HAVING.
            return "NULL";
        }
    }
}
