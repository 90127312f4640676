/*
 * Builds a SQL filter fragment that keeps rows of the linked entity's proxy table whose number of
 * related rows of the counted entity meets a count condition, such as COUNT >= 2. The single
 * method finds proxy binds for both entities and for the link in bindsProxy. For each primary-key
 * field of the linked entity it then emits an IN subquery. The inner SELECT joins the two tables
 * through the link table, or directly when the link has no connection keys, and filters the rows
 * with field conditions from GerarCondicaoParaObjetosBasesIntegradas; an outer GROUP BY with
 * HAVING COUNT applies the operator and value. When both ends share one entity model, the joins
 * also accept the reversed link direction and a row can't count itself. Besides the returned text,
 * the link-table path appends search and replacement pairs to camposParaFazerOReplace, and the
 * caller sees them in its list.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class ExplodirHelper
    {

        #region [ Gerar Condição de Contagem para Entidade nas Bases Integradas]
        /// <summary>
        /// Expects bindsProxy to hold a bind for each entity's model name and one for the link. A
        /// missing bind, or an ObjetoID whose text is shorter than five characters, throws before
        /// any SQL is built. Returns an empty string when the linked entity's bind has no
        /// primary-key fields.
        /// </summary>
        static string GerarCondicaoDeContagemParaEntidadeBasesIntegradas(Entidade entidadeComContagem, Entidade entidadeLigada, Ligacao ligacao, PesquisaVisualCondicao condicaoDeContagem,
                                                                    List<PesquisaVisualCondicao> condicoesDeCampo, List<BindProxyItem> bindsProxy,
                                                                    string qualificadorAbre, string qualificadorFecha, bool bancoAccess, List<Tuple<string, string>> camposParaFazerOReplace)
        {
            string consulta = "";
            string bindConnectionKeysDestino = "", bindConnectionKeysOrigem = "", condEstabKeyDestino = "", condEstabKeyDestinoOr = "", condEstabKeyOrigem = "",
                   condEstabKeyOrigemOr = "";

            BindProxyItem bindEntidadeA = null;
            BindProxyItem bindEntidadeB = null;
            // For a self-link both ends name the same model, so the first and the last bind of
            // that name are taken. With two such binds the aliases differ; with only one, both
            // ends share that bind and its alias.
            if (entidadeComContagem.EntidadeModelo.Nome == entidadeLigada.EntidadeModelo.Nome)
            {
                bindEntidadeA = bindsProxy.Where(bin => bin.NomeObjeto == entidadeComContagem.EntidadeModelo.Nome).FirstOrDefault();
                bindEntidadeB = bindsProxy.Where(bin => bin.NomeObjeto == entidadeLigada.EntidadeModelo.Nome).LastOrDefault();
            }
            else
            {
                bindEntidadeA = bindsProxy.Where(bin => bin.NomeObjeto == entidadeComContagem.EntidadeModelo.Nome).FirstOrDefault();
                bindEntidadeB = bindsProxy.Where(bin => bin.NomeObjeto == entidadeLigada.EntidadeModelo.Nome).FirstOrDefault();
            }
            // The link bind matches on the link name and on its two end names in either order, so
            // a bind stored as B-A still matches a link A-B.
            BindProxyItem bindProxyItemLigacao = bindsProxy.Where(bin => bin.NomeObjeto == ligacao.LigacaoModelo.Nome &&
            ((bin.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeB.EntidadeModelo.Nome) ||
            bin.NomeEntidadeA == ligacao.EntidadeB.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeA.EntidadeModelo.Nome)).FirstOrDefault();
            // Aliases are the first five characters of each ObjetoID text. They keep the three
            // table references apart in the joins and in the conditions.
            string bindEntidadeAIdAbreviado = bindEntidadeA.ObjetoID.ToString().Substring(0, 5);
            string bindEntidadeBIdAbreviado = bindEntidadeB.ObjetoID.ToString().Substring(0, 5);
            string bindLigacaoIdAbreviado = bindProxyItemLigacao.ObjetoID.ToString().Substring(0, 5);
            string tabelaEntidadeA = bindEntidadeA.TabelaProxy;
            string tabelaEntidadeB = bindEntidadeB.TabelaProxy;
            string tabelaLigacao = bindProxyItemLigacao.TabelaProxy;
            bool isFirstOfCampoBindChavePrimaria = true;
            // The derived-table alias is quoted with qualificadorAbre and qualificadorFecha.
            string idEsperado = qualificadorAbre + "idEsperado" + qualificadorFecha;
            // The count value goes through invariant decimal parsing before it enters the SQL: "3"
            // stays "3", "1e3" becomes "1000", and "1,5", plain text or null all become "0".
            string valorContagem = decimal.TryParse(Convert.ToString(condicaoDeContagem.Valor1, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal valorContagemNumerico)
                ? valorContagemNumerico.ToString(CultureInfo.InvariantCulture) : "0";
            // One IN subquery is built per primary-key field of the linked entity. For a two-field
            // key the result reads "B.k1 IN (...) AND B.k2 IN (...)".
            foreach (CampoProxy campoProxy in bindEntidadeB.BindChavePrimaria)
            {
                if (isFirstOfCampoBindChavePrimaria)
                {
                    isFirstOfCampoBindChavePrimaria = false;
                }
                else
                {
                    consulta += " AND ";
                }

                // The outer SELECT reads the key back from the derived table so that it can be
                // grouped and counted under the idEsperado alias.
                consulta += qualificadorAbre + bindEntidadeBIdAbreviado + qualificadorFecha + "." + qualificadorAbre + campoProxy.NomeCampoProxy + qualificadorFecha + " IN " +
                                 "(SELECT " + idEsperado + "." + qualificadorAbre + campoProxy.NomeCampoProxy + qualificadorFecha + " FROM (";
                consulta += "SELECT " + qualificadorAbre + bindEntidadeBIdAbreviado + qualificadorFecha + "." + qualificadorAbre + campoProxy.NomeCampoProxy + qualificadorFecha + " ";
                consulta += "FROM ";
                // Access requires nested parentheses when a FROM has more than one join. One "(" is
                // opened here for each join and closed after it.
                if (bancoAccess)
                {
                    consulta += bindProxyItemLigacao.BindConnectionKeys.Count > 0 ? "((" : "(";
                }
                consulta += tabelaEntidadeB + " " + qualificadorAbre + bindEntidadeBIdAbreviado + qualificadorFecha + " ";
                if (bindProxyItemLigacao.BindConnectionKeys.Count > 0)
                {
                    // Link-table path: the linked entity joins to the link table, and the link
                    // table then joins to the counted entity.
                    consulta += "INNER JOIN " + tabelaLigacao + " " + qualificadorAbre + bindLigacaoIdAbreviado + qualificadorFecha + " ON (";
                    bool isfirstOfEntidBConnectKeys = true;
                    // Each end's connection entry is found by both proxy table and ObjetoID.
                    // Without both entries the ON clauses can't be built, so the method throws.
                    BindProxyConnection bindConnectionKeysJustEntidadeB = bindProxyItemLigacao.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeB && bin.entidadeLigadaID == bindEntidadeB.ObjetoID).FirstOrDefault();
                    BindProxyConnection bindConnectionKeysJustEntidadeA = bindProxyItemLigacao.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeA && bin.entidadeLigadaID == bindEntidadeA.ObjetoID).FirstOrDefault();
                    if (bindConnectionKeysJustEntidadeB == null || bindConnectionKeysJustEntidadeA == null)
                    {
                        throw new NullReferenceException("Object null exception");
                    }
                    // These use only the first connection key of each end and hold the entity-side
                    // column. When an end has no keys, its string keeps its earlier value.
                    if (bindConnectionKeysJustEntidadeB.ConnectionKeys.Count > 0)
                    {
                        condEstabKeyOrigem = qualificadorAbre + bindEntidadeBIdAbreviado + qualificadorFecha + "." + qualificadorAbre + bindConnectionKeysJustEntidadeB.ConnectionKeys.FirstOrDefault().CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                    }
                    if (bindConnectionKeysJustEntidadeA.ConnectionKeys.Count > 0)
                    {
                        condEstabKeyDestino = qualificadorAbre + bindEntidadeAIdAbreviado + qualificadorFecha + "." + qualificadorAbre +
                        bindConnectionKeysJustEntidadeA.ConnectionKeys.FirstOrDefault().CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                    }
                    // The Or variants cross the pairing: B's column is compared with the link
                    // column that normally pairs with A, and A's column with the one that pairs
                    // with B. This matches a self-link row stored the other way round, and it
                    // needs keys on both ends.
                    if (condEstabKeyDestino != "" && condEstabKeyOrigem != "")
                    {
                        condEstabKeyDestinoOr = condEstabKeyOrigem + " = " + qualificadorAbre + bindLigacaoIdAbreviado + qualificadorFecha + "." + qualificadorAbre +
                        bindConnectionKeysJustEntidadeA.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy + qualificadorFecha;
                        condEstabKeyOrigemOr = condEstabKeyDestino + " = " + qualificadorAbre + bindLigacaoIdAbreviado + qualificadorFecha + "." + qualificadorAbre +
                        bindConnectionKeysJustEntidadeB.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy + qualificadorFecha;
                    }
                    bindConnectionKeysOrigem = "";
                    // The linked entity's key pairs are joined with AND, for example "B.x = L.y
                    // AND B.z = L.w".
                    foreach (BindProxyConnectionKeys bindProxyKeys in bindConnectionKeysJustEntidadeB.ConnectionKeys)
                    {
                        if (isfirstOfEntidBConnectKeys)
                        {
                            isfirstOfEntidBConnectKeys = false;
                        }
                        else
                        {
                            bindConnectionKeysOrigem += " AND ";
                        }
                        bindConnectionKeysOrigem += qualificadorAbre + bindEntidadeBIdAbreviado + qualificadorFecha + "." +
                        qualificadorAbre + bindProxyKeys.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + " = " +
                        qualificadorAbre + bindLigacaoIdAbreviado + qualificadorFecha + "." + qualificadorAbre + bindProxyKeys.CampoLigacao.NomeCampoProxy + qualificadorFecha;
                    }
                    // bindConnectionKeysOrigem is reset for each primary key iteration, so each ON
                    // clause holds only its own conditions.
                    consulta += bindConnectionKeysOrigem;
                    if (bancoAccess)
                    {
                        consulta += ") ";
                    }

                    // For a self-link the first ON also accepts the reversed link row through
                    // condEstabKeyDestinoOr.
                    if (entidadeComContagem.EntidadeModelo.Nome == entidadeLigada.EntidadeModelo.Nome)
                    {
                        consulta += " OR " + condEstabKeyDestinoOr + ")";
                    }
                    else
                    {
                        consulta += ")";
                    }
                    isfirstOfEntidBConnectKeys = true;
                    bindConnectionKeysDestino = "";
                    // The counted entity joins on its own connection keys.
                    // bindConnectionKeysDestino collects the same pairs written link-first, for
                    // use in the replacement pairs below.
                    consulta += " INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + bindEntidadeAIdAbreviado + qualificadorFecha + " ON (";
                    foreach (BindProxyConnectionKeys bindProxyKeys in bindConnectionKeysJustEntidadeA.ConnectionKeys)
                    {
                        if (isfirstOfEntidBConnectKeys)
                        {
                            isfirstOfEntidBConnectKeys = false;
                        }
                        else
                        {
                            consulta += " AND ";
                            bindConnectionKeysDestino += " AND ";
                        }
                        consulta += qualificadorAbre + bindEntidadeAIdAbreviado + qualificadorFecha + "." +
                        qualificadorAbre + bindProxyKeys.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + " = " +
                        qualificadorAbre + bindLigacaoIdAbreviado + qualificadorFecha + "." + qualificadorAbre + bindProxyKeys.CampoLigacao.NomeCampoProxy + qualificadorFecha;
                        bindConnectionKeysDestino += qualificadorAbre + bindLigacaoIdAbreviado + qualificadorFecha + "." + qualificadorAbre + bindProxyKeys.CampoLigacao.NomeCampoProxy + qualificadorFecha + " = " +
                        qualificadorAbre + bindEntidadeAIdAbreviado + qualificadorFecha + "." + qualificadorAbre + bindProxyKeys.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                    }
                    if (entidadeComContagem.EntidadeModelo.Nome == entidadeLigada.EntidadeModelo.Nome)
                    {
                        consulta += " OR " + condEstabKeyOrigemOr + ")";
                    }
                    else
                    {
                        consulta += ")";
                    }

                    // Each tuple pairs a fragment as it appears in generated SQL with a wider form
                    // that also accepts the reversed pairing. Tuples are added once per
                    // primary-key field, so a multi-field key adds repeated pairs.
                    if (entidadeComContagem.EntidadeModelo.Nome == entidadeLigada.EntidadeModelo.Nome)
                    {
                        camposParaFazerOReplace.Add(new Tuple<string, string>("(" + condEstabKeyDestinoOr + ")", "(" + bindConnectionKeysOrigem + " OR " + condEstabKeyDestinoOr + ")"));
                        // Rewrites the link-first destination text so that B's link column appears
                        // in place of A's. The result is the text the second tuple searches for.
                        string parteDaCondOrigemNormal = bindConnectionKeysDestino.Replace(bindConnectionKeysJustEntidadeA.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy, bindConnectionKeysJustEntidadeB.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy);
                        string parteDaCondOrigemOR = "(" + condEstabKeyDestinoOr + " AND " + condEstabKeyOrigemOr + ") OR (" + bindConnectionKeysDestino + " AND " + bindConnectionKeysOrigem + ")";

                        camposParaFazerOReplace.Add(new Tuple<string, string>("(" + parteDaCondOrigemNormal + ")", "(" + parteDaCondOrigemOR + ")"));
                    }
                    else
                    {
                        camposParaFazerOReplace.Add(new Tuple<string, string>("(" + bindConnectionKeysOrigem + ")", "(" + bindConnectionKeysOrigem + " OR " + condEstabKeyDestinoOr + ")"));
                        camposParaFazerOReplace.Add(new Tuple<string, string>("(" + bindConnectionKeysDestino + ")", "(" + bindConnectionKeysDestino + " OR " + condEstabKeyOrigemOr + ")"));
                    }
                }
                else
                {
                    bool isFirstOfBindConnectionInverso = true;
                    // Direct path: the link has no connection keys, so the two entity tables join
                    // on the key pairs of the first direct connection entry.
                    BindProxyConnectionDirect bindProxyKeysDirect = bindProxyItemLigacao.BindConnectionKeysDirect.FirstOrDefault();
                    // In this path condEstabKeyDestino is the counted entity's column named like
                    // the current primary-key field. The self-exclusion test below uses it.
                    condEstabKeyDestino = qualificadorAbre + bindEntidadeAIdAbreviado + qualificadorFecha + "." + qualificadorAbre + campoProxy.NomeCampoProxy + qualificadorFecha;
                    consulta += "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + bindEntidadeAIdAbreviado + qualificadorFecha + " ON (";
                    // The key fields follow the bind's ends, which may be the other way round from the link's.
                    bool contagemEhEntidadeA = (bindProxyItemLigacao.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome) == (ligacao.EntidadeA.Guid == entidadeComContagem.Guid);
                    foreach(BindProxyConnectionKeyDirect proxyConnectionKeyDirect in bindProxyKeysDirect.ConnectionKeysDirect)
                    {
                        if (isFirstOfBindConnectionInverso)
                        {
                            isFirstOfBindConnectionInverso = false;
                        }
                        else
                        {
                            consulta += " AND ";
                        }
                        // The bind's CampoEntidadeA is read on the alias of the end that is the bind's A.
                        consulta += qualificadorAbre + bindEntidadeBIdAbreviado + qualificadorFecha + "." + qualificadorAbre + (contagemEhEntidadeA ? proxyConnectionKeyDirect.CampoEntidadeB.NomeCampoProxy : proxyConnectionKeyDirect.CampoEntidadeA.NomeCampoProxy) + qualificadorFecha + " = " +
                        qualificadorAbre + bindEntidadeAIdAbreviado + qualificadorFecha + "." + qualificadorAbre + (contagemEhEntidadeA ? proxyConnectionKeyDirect.CampoEntidadeA.NomeCampoProxy : proxyConnectionKeyDirect.CampoEntidadeB.NomeCampoProxy) + qualificadorFecha + " ";
                    }
                    consulta += ") ";
                }

                // Closes the last parenthesis opened for Access before the WHERE.
                if (bancoAccess)
                {
                    consulta += ") ";
                }
                // Field conditions come from the counted entity, then the linked entity, then the
                // link, and each is rendered against its own bind. The guid is recorded after the
                // first match, so only the first condition of each object is used and later ones
                // with the same guid are skipped.
                List<string> condicoesJaFeitasParaObjeto = new List<string>();
                bool isFirstOfCondicao = true;
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeComContagem.Guid))
                {
                    foreach (PesquisaVisualCondicao condicaoCampo in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeComContagem.Guid))
                    {
                        if (condicoesJaFeitasParaObjeto.Contains(condicaoCampo.ObjetoGuid) == false)
                        {
                            if (isFirstOfCondicao)
                            {
                                consulta += "WHERE ";
                                isFirstOfCondicao = false;
                            }
                            else
                            {
                                consulta += "AND ";
                            }
                            consulta += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeA, condicaoCampo, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            condicoesJaFeitasParaObjeto.Add(condicaoCampo.ObjetoGuid);
                        }
                    }
                }
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeLigada.Guid))
                {
                    foreach (PesquisaVisualCondicao condicaoCampo in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeLigada.Guid))
                    {
                        if (condicoesJaFeitasParaObjeto.Contains(condicaoCampo.ObjetoGuid) == false)
                        {
                            if (isFirstOfCondicao)
                            {
                                consulta += "WHERE ";
                                isFirstOfCondicao = false;
                            }
                            else
                            {
                                consulta += "AND ";
                            }
                            consulta += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeB, condicaoCampo, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            condicoesJaFeitasParaObjeto.Add(condicaoCampo.ObjetoGuid);
                        }
                    }
                }
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == ligacao.Guid))
                {
                    foreach (PesquisaVisualCondicao condicaoCampo in condicoesDeCampo.Where(id => id.ObjetoGuid == ligacao.Guid))
                    {
                        if (condicoesJaFeitasParaObjeto.Contains(condicaoCampo.ObjetoGuid) == false)
                        {
                            if (isFirstOfCondicao)
                            {
                                consulta += "WHERE ";
                                isFirstOfCondicao = false;
                            }
                            else
                            {
                                consulta += "AND ";
                            }
                            consulta += GerarCondicaoParaObjetosBasesIntegradas(bindProxyItemLigacao, condicaoCampo, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            condicoesJaFeitasParaObjeto.Add(condicaoCampo.ObjetoGuid);
                        }
                    }
                }
                // For a self-link, A.key <> B.key drops a row paired with itself, and the inner
                // GROUP BY on both columns keeps each distinct partner once, so the count is of
                // distinct partners. For example, with ">=" and "2", key 7 linked to rows 3, 5 and
                // 7 counts 2 and passes.
                if (entidadeComContagem.EntidadeModelo.Nome == entidadeLigada.EntidadeModelo.Nome)
                {
                    consulta += (isFirstOfCondicao ? " WHERE " : " AND ") + condEstabKeyDestino + " <> " + qualificadorAbre + bindEntidadeBIdAbreviado + qualificadorFecha + "." + qualificadorAbre + campoProxy.NomeCampoProxy + qualificadorFecha + "GROUP BY " + condEstabKeyDestino + ", " +
                   qualificadorAbre + bindEntidadeBIdAbreviado + qualificadorFecha + "." + qualificadorAbre + campoProxy.NomeCampoProxy + qualificadorFecha + ") AS " + idEsperado + " GROUP BY " + idEsperado + "." + qualificadorAbre + campoProxy.NomeCampoProxy + qualificadorFecha + " HAVING COUNT(" + idEsperado + "." + qualificadorAbre + campoProxy.NomeCampoProxy + qualificadorFecha + ") " +
                   condicaoDeContagem.Operador + " " + valorContagem + ")";
                }
                else
                {
                    // Other links count joined rows with no inner grouping. For example, ">" with
                    // "1" keeps a key matched by two or more rows.
                    consulta += ") AS " + idEsperado + " GROUP BY " + idEsperado + "." + qualificadorAbre + campoProxy.NomeCampoProxy + qualificadorFecha + " HAVING COUNT(" + idEsperado + "." + qualificadorAbre + campoProxy.NomeCampoProxy + qualificadorFecha + ") " +
                   condicaoDeContagem.Operador + " " + valorContagem + ")";
                }
            }
            // Returns the AND-joined fragments with no leading WHERE or AND, so the caller places
            // them in its own query.
            return consulta;
        }
        #endregion

    }
}
