/*
 * Builds a SQL filter fragment for a visual search in which one entity carries sum conditions. For
 * each link of that entity, and for each primary-key column of the entity at the other end, it
 * emits a "key IN (SELECT DISTINCT ... GROUP BY key HAVING SUM(...) ...)" subquery. Table and
 * column names come from the proxy bindings passed in, and every alias is an entity or link Guid
 * wrapped in the caller's qualifier strings. Field conditions for the objects inside each subquery
 * go to GerarCondicaoParaObjetosBasesIntegradas, while the two static helpers quote the HAVING
 * comparison values. The bancoAccess flag changes both the join parenthesis nesting and how those
 * values are written.
 */
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para PesquisaVisual.xaml
    /// </summary>
    public partial class PesquisaVisual : ChromelessWindow
    {


        /// <summary>
        /// Returns the subqueries joined by " AND ", or an empty string when the summed entity has
        /// no links. First() throws InvalidOperationException when condicoesDeSoma is empty or a
        /// needed Guid is missing from entidadesVisuaisPesquisa. With qualifiers "[" and "]", one
        /// subquery reads "[g2].[ID] IN (SELECT DISTINCT [g2].[ID] FROM TabB [g2] INNER JOIN ...
        /// WHERE ... GROUP BY [g2].[ID] HAVING SUM([g1].[Valor]) &gt; '100') ".
        /// </summary>
        private string GerarCondicaoDeSomaParaEntidadeBasesIntegradas(List<EntidadeVisual> entidadesVisuaisPesquisa,
            List<LigacaoVisual> ligacoesVisuaisPesquisa,
            List<PesquisaVisualCondicao> condicoesDeSoma,
            List<PesquisaVisualCondicao> condicoesDeCampo,
            List<BindProxyItem> bindsProxy,
            string qualificadorAbre,
            string qualificadorFecha,
            bool bancoAccess,
            string abreIsNull,
            string fechaIsNull)
        {
            string condicaoDeSoma = "";
            // Only the first sum condition decides which entity is summed. Every sum condition is
            // later looked up in this entity's bindings, so a sum on any other object finds no
            // field and is dropped.
            EntidadeVisual entidadeComSoma = entidadesVisuaisPesquisa.First(ent => ent.Entidade.Guid == condicoesDeSoma.First().ObjetoGuid);
            // Links are matched on either end, so the summed entity may be EntidadeA or EntidadeB
            // of each one.
            List<LigacaoVisual> ligacoesDaEntidadeComSoma = ligacoesVisuaisPesquisa.Where(lig => lig.Ligacao.EntidadeA.Guid == entidadeComSoma.Entidade.Guid || lig.Ligacao.EntidadeB.Guid == entidadeComSoma.Entidade.Guid).ToList();

            #region Monta WHERE
            foreach (LigacaoVisual ligacaoDaEntidadeComSoma in ligacoesDaEntidadeComSoma)
            {
                // The linked entity is whichever end of the link is not the summed entity. Its
                // primary key becomes the column that each subquery returns.
                EntidadeVisual entidadeLigada;
                if (ligacaoDaEntidadeComSoma.Ligacao.EntidadeA.Guid == entidadeComSoma.Entidade.Guid)
                {
                    entidadeLigada = entidadesVisuaisPesquisa.First(ent => ent.Entidade.Guid == ligacaoDaEntidadeComSoma.Ligacao.EntidadeB.Guid);
                }
                else
                {
                    entidadeLigada = entidadesVisuaisPesquisa.First(ent => ent.Entidade.Guid == ligacaoDaEntidadeComSoma.Ligacao.EntidadeA.Guid);
                }

                // Guids serve as table aliases inside the subquery: aliasEntidade1 for the summed
                // table, aliasEntidade2 for the linked one and aliasRelacionamento for a link
                // table.
                string aliasEntidade1 = entidadeComSoma.Entidade.Guid;
                string aliasEntidade2 = entidadeLigada.Entidade.Guid;
                string aliasRelacionamento = ligacaoDaEntidadeComSoma.Ligacao.Guid;
                // Entity bindings are matched by model name only, and the first hit wins.
                BindProxyItem bindEntidadeComSomaAtributo = bindsProxy
                    .Where(bin => bin.NomeObjeto == entidadeComSoma.Entidade.EntidadeModelo.Nome)
                    .FirstOrDefault();
                BindProxyItem bindEntidadeLigadaAtributo = bindsProxy
                    .Where(bin => bin.NomeObjeto == entidadeLigada.Entidade.EntidadeModelo.Nome)
                    .FirstOrDefault();
                // The link binding must match the link model name and both entity model names in
                // either order. A link stored as B-to-A still finds a binding declared as A-to-B.
                BindProxyItem bindEntidadeLigacaoAtributo = bindsProxy
                    .Where(bin => bin.NomeObjeto == ligacaoDaEntidadeComSoma.Ligacao.LigacaoModelo.Nome && ((bin.NomeEntidadeA == ligacaoDaEntidadeComSoma.Ligacao.EntidadeA.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacaoDaEntidadeComSoma.Ligacao.EntidadeB.EntidadeModelo.Nome) ||
                                                                                                               (bin.NomeEntidadeA == ligacaoDaEntidadeComSoma.Ligacao.EntidadeB.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacaoDaEntidadeComSoma.Ligacao.EntidadeA.EntidadeModelo.Nome)))
                    .FirstOrDefault();
                // If any of the three bindings is missing, the whole build stops with
                // NullReferenceException and no partial text is returned.
                if (bindEntidadeComSomaAtributo is null || bindEntidadeLigadaAtributo is null || bindEntidadeLigacaoAtributo is null)
                {
                    throw new NullReferenceException("Object null exception");
                }
                string tabelaEntidadeComSoma = bindEntidadeComSomaAtributo.TabelaProxy;
                string tabelaEntidadeB = bindEntidadeLigadaAtributo.TabelaProxy;
                string tabelaRelacionameto = bindEntidadeLigacaoAtributo.TabelaProxy;

                #region
                // Comparing by reference with the first link puts " AND " between the fragments of
                // successive links, never before the first one.
                if (ligacaoDaEntidadeComSoma != ligacoesDaEntidadeComSoma.First())
                    condicaoDeSoma += " AND ";
                bool jaEntrou = true;
                // One subquery is emitted per primary-key column, joined with " AND ". A
                // two-column key yields two IN tests, each with its own GROUP BY and HAVING. An
                // empty key list emits nothing for this link.
                foreach (var campoDaChave in bindEntidadeLigadaAtributo.BindChavePrimaria)
                {
                    if (jaEntrou)
                        jaEntrou = false;
                    else
                        condicaoDeSoma += " AND ";
                    // The outer column tested by IN uses the same Guid alias as inside the
                    // subquery, so the enclosing query must expose the linked table under that
                    // alias.
                    condicaoDeSoma += qualificadorAbre + aliasEntidade2 + qualificadorFecha + "." + qualificadorAbre + campoDaChave.NomeCampoProxy + qualificadorFecha + " IN (";
                    condicaoDeSoma += "SELECT DISTINCT " + qualificadorAbre + aliasEntidade2 + qualificadorFecha + "." + qualificadorAbre + campoDaChave.NomeCampoProxy + qualificadorFecha + " ";
                    condicaoDeSoma += "FROM ";
                    // Access requires each extra JOIN in a FROM clause to be nested in
                    // parentheses, so two opening brackets go in here and each emitted join closes
                    // one of them with its own extra ") ". The count is matched to the joins
                    // emitted once they are all written.
                    int posicaoAberturaAccess = condicaoDeSoma.Length;
                    if (bancoAccess)
                        condicaoDeSoma += "((";
                    // The linked table is the base of the FROM clause. The joins below attach the
                    // summed table either directly or through the link table.
                    condicaoDeSoma += tabelaEntidadeB + " " + qualificadorAbre + aliasEntidade2 + qualificadorFecha + " ";

                    #region Monta joins
                    #region Se eu sou entidade A da ligação
                    bool jaEntrouNosCondicionais = true;
                    // Direct bindings relate the two entity tables without a link table. Here the
                    // summed table is side A, so its CampoEntidadeA columns are equated with the
                    // linked table's CampoEntidadeB columns.
                    BindProxyConnectionDirect relacionamentoDirectEntidadeA = bindEntidadeLigacaoAtributo.BindConnectionKeysDirect.FirstOrDefault(bin => bin.TabelaEntidadeA == tabelaEntidadeComSoma);
                    if (relacionamentoDirectEntidadeA is not null)
                    {
                        condicaoDeSoma += "INNER JOIN " + tabelaEntidadeComSoma + " " + qualificadorAbre + aliasEntidade1 + qualificadorFecha + " ON (";
                        foreach (BindProxyConnectionKeyDirect relacionamentoColunaDirect in relacionamentoDirectEntidadeA.ConnectionKeysDirect)
                        {
                            if (jaEntrouNosCondicionais)
                                jaEntrouNosCondicionais = false;
                            else
                                condicaoDeSoma += "AND ";
                            // Every column on both sides is wrapped in abreIsNull and fechaIsNull,
                            // so whatever wrapper the caller passes applies equally to both sides
                            // of the equality.
                            condicaoDeSoma += abreIsNull + qualificadorAbre + aliasEntidade2 + qualificadorFecha + "." + qualificadorAbre + relacionamentoColunaDirect.CampoEntidadeB.NomeCampoProxy + qualificadorFecha + fechaIsNull +
                                              " = " + abreIsNull + qualificadorAbre + aliasEntidade1 + qualificadorFecha + "." + qualificadorAbre + relacionamentoColunaDirect.CampoEntidadeA.NomeCampoProxy + qualificadorFecha + fechaIsNull;

                        }
                        condicaoDeSoma += ") ";
                        if (bancoAccess)
                            condicaoDeSoma += ") ";
                    }
                    // Mirror case: the linked table is side A of the direct binding, so
                    // CampoEntidadeA and CampoEntidadeB swap between the two aliases.
                    BindProxyConnectionDirect relacionamentoDirectEntidadeB = bindEntidadeLigacaoAtributo.BindConnectionKeysDirect.FirstOrDefault(bin => bin.TabelaEntidadeA == tabelaEntidadeB);
                    if (relacionamentoDirectEntidadeB is not null)
                    {
                        condicaoDeSoma += "INNER JOIN " + tabelaEntidadeComSoma + " " + qualificadorAbre + aliasEntidade1 + qualificadorFecha + " ON (";
                        foreach (BindProxyConnectionKeyDirect relacionamentoColunaDirect in relacionamentoDirectEntidadeB.ConnectionKeysDirect)
                        {
                            if (jaEntrouNosCondicionais)
                                jaEntrouNosCondicionais = false;
                            else
                                condicaoDeSoma += "AND ";
                            condicaoDeSoma += abreIsNull + qualificadorAbre + aliasEntidade1 + qualificadorFecha + "." + qualificadorAbre + relacionamentoColunaDirect.CampoEntidadeB.NomeCampoProxy + qualificadorFecha + fechaIsNull +
                                              " = " + abreIsNull + qualificadorAbre + aliasEntidade2 + qualificadorFecha + "." + qualificadorAbre + relacionamentoColunaDirect.CampoEntidadeA.NomeCampoProxy + qualificadorFecha + fechaIsNull;

                        }
                        condicaoDeSoma += ") ";
                        if (bancoAccess)
                            condicaoDeSoma += ") ";
                    }

                    #endregion

                    #region Se eu sou entidade ligada B da ligação
                    // The flag restarts for this ON list so that its first column gets no leading
                    // "AND ".
                    jaEntrouNosCondicionais = true;
                    // Indirect path, first hop: the binding whose TabelaEntidadeLigada is the
                    // linked table joins the link table to it under the link's Guid alias.
                    BindProxyConnection relacionamentoEntidade = bindEntidadeLigacaoAtributo.BindConnectionKeys.FirstOrDefault(bin => bin.TabelaEntidadeLigada == tabelaEntidadeB);
                    if (relacionamentoEntidade is not null)
                    {
                        condicaoDeSoma += "INNER JOIN " + tabelaRelacionameto + " " + qualificadorAbre + aliasRelacionamento + qualificadorFecha + " ON (";
                        foreach (BindProxyConnectionKeys relacionamentoColuna in relacionamentoEntidade.ConnectionKeys)
                        {
                            if (jaEntrouNosCondicionais)
                                jaEntrouNosCondicionais = false;
                            else
                                condicaoDeSoma += "AND ";
                            condicaoDeSoma += abreIsNull + qualificadorAbre + aliasEntidade2 + qualificadorFecha + "." + qualificadorAbre + relacionamentoColuna.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull +
                                              " = " + abreIsNull + qualificadorAbre + aliasRelacionamento + qualificadorFecha + "." + qualificadorAbre + relacionamentoColuna.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
                        }
                        condicaoDeSoma += ") ";
                        if (bancoAccess)
                            condicaoDeSoma += ") ";
                    }
                    #endregion

                    #region Se eu sou entidade ligada A da ligação
                    jaEntrouNosCondicionais = true;
                    // Second hop: the binding whose TabelaEntidadeLigada is the summed table joins
                    // that table to the same link table. This completes the path linked table,
                    // then link table, then summed table. The order matters because this ON clause
                    // uses the link alias introduced just above.
                    BindProxyConnection relacionamentoEntidadeA = bindEntidadeLigacaoAtributo.BindConnectionKeys.FirstOrDefault(bin => bin.TabelaEntidadeLigada == tabelaEntidadeComSoma);
                    if (relacionamentoEntidadeA is not null)
                    {
                        condicaoDeSoma += "INNER JOIN " + tabelaEntidadeComSoma + " " + qualificadorAbre + aliasEntidade1 + qualificadorFecha + " ON (";
                        foreach (BindProxyConnectionKeys relacionamentoColuna in relacionamentoEntidadeA.ConnectionKeys)
                        {
                            if (jaEntrouNosCondicionais)
                                jaEntrouNosCondicionais = false;
                            else
                                condicaoDeSoma += "AND ";
                            condicaoDeSoma += abreIsNull + qualificadorAbre + aliasEntidade1 + qualificadorFecha + "." + qualificadorAbre + relacionamentoColuna.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull +
                                              " = " + abreIsNull + qualificadorAbre + aliasRelacionamento + qualificadorFecha + "." + qualificadorAbre + relacionamentoColuna.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
                        }
                        condicaoDeSoma += ") ";
                        if (bancoAccess)
                            condicaoDeSoma += ") ";
                    }
                    #endregion
                    // Counts the joins that were actually written. With bancoAccess the two
                    // brackets placed earlier are replaced by exactly that many: one join gives
                    // "(", three give "(((", and with no join the brackets are removed.
                    int juncoesAccess = new object[] { relacionamentoDirectEntidadeA, relacionamentoDirectEntidadeB, relacionamentoEntidade, relacionamentoEntidadeA }.Count(j => j is not null);
                    if (bancoAccess && juncoesAccess != 2)
                        condicaoDeSoma = condicaoDeSoma.Remove(posicaoAberturaAccess, 2).Insert(posicaoAberturaAccess, new string('(', juncoesAccess));

                    // Holds the object Guids already filtered. Only the first field condition per
                    // object is applied, and later ones with the same Guid are skipped. The list
                    // is rebuilt for each key column.
                    List<string> CondicoesJaAplicadas = new();
                    bool jaEntrouNoWhere = true;

                    #region Monta condição entidade com soma
                    // Field conditions on the summed entity come first and open the WHERE clause;
                    // each later condition is appended with AND.
                    if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeComSoma.Entidade.Guid))
                    {
                        foreach (var condicional in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeComSoma.Entidade.Guid))
                        {
                            if (!CondicoesJaAplicadas.Contains(condicional.ObjetoGuid))
                            {
                                if (jaEntrouNoWhere)
                                {
                                    condicaoDeSoma += "WHERE ";
                                    jaEntrouNoWhere = false;
                                }
                                else condicaoDeSoma += "AND ";
                                // The helper receives the binding of the object that the condition
                                // belongs to, together with all proxy bindings.
                                condicaoDeSoma += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeComSomaAtributo, condicional, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                                CondicoesJaAplicadas.Add(condicional.ObjetoGuid);
                            }
                        }
                    }
                    #endregion
                    #region Monta condição segunda entidade
                    // When the linked entity has the same Guid as the summed one, its conditions
                    // are skipped here because that Guid is already recorded.
                    if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeLigada.Entidade.Guid))
                    {
                        foreach (var condicional in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeLigada.Entidade.Guid))
                        {
                            if (!CondicoesJaAplicadas.Contains(condicional.ObjetoGuid))
                            {
                                if (jaEntrouNoWhere)
                                {
                                    condicaoDeSoma += "WHERE ";
                                    jaEntrouNoWhere = false;
                                }
                                else condicaoDeSoma += "AND ";
                                condicaoDeSoma += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeLigadaAtributo, condicional, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                                CondicoesJaAplicadas.Add(condicional.ObjetoGuid);
                            }
                        }
                    }

                    #endregion
                    #region Monta condição ligação
                    // Conditions placed on the link itself are resolved with the link binding
                    // rather than an entity binding.
                    if (condicoesDeCampo.Any(id => id.ObjetoGuid == ligacaoDaEntidadeComSoma.Ligacao.Guid))
                    {
                        foreach (PesquisaVisualCondicao condicional in condicoesDeCampo.Where(id => id.ObjetoGuid == ligacaoDaEntidadeComSoma.Ligacao.Guid))
                        {
                            if (!CondicoesJaAplicadas.Contains(condicional.ObjetoGuid))
                            {
                                if (jaEntrouNoWhere)
                                {
                                    condicaoDeSoma += "WHERE ";
                                    jaEntrouNoWhere = false;
                                }
                                else condicaoDeSoma += "AND ";
                                condicaoDeSoma += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeLigacaoAtributo, condicional, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                                CondicoesJaAplicadas.Add(condicional.ObjetoGuid);
                            }
                        }
                    }
                    #endregion
                    #endregion
                    // Grouping by the linked entity's key makes each SUM below total the summed
                    // entity's column over all rows joined to one linked row.
                    condicaoDeSoma += "GROUP BY " + qualificadorAbre + aliasEntidade2 + qualificadorFecha + "." + qualificadorAbre + campoDaChave.NomeCampoProxy + qualificadorFecha + " ";
                #endregion

                #region Adiciona o group by e coloca o sum - segunda parte
                // Tracks whether HAVING has been written yet. Sum conditions whose field has no
                // binding are skipped, so the first one written may not be the first in the list.
                bool havingEscrito = false;
                foreach (PesquisaVisualCondicao condicaoSoma in condicoesDeSoma)
                {
                    // The Caseboard field name of the condition is mapped to its proxy column
                    // through the summed entity's attribute bindings. If there is no match, the
                    // condition is left out entirely.
                    string nomeCampo = RecuperarNomeCampo(condicaoSoma);
                    BindProxyFields bindProxyCampoSoma = bindEntidadeComSomaAtributo.BindAtributos.FirstOrDefault(bin => bin.NomeAtributoCaseboard == nomeCampo);
                    if (bindProxyCampoSoma is not null)
                    {
                        string nomeCampoProxy = bindProxyCampoSoma.CampoProxy.NomeCampoProxy;
                        // The first sum condition with a proxy binding opens the HAVING clause. Later
                        // ones join it with AND, or with OR only when EOu is exactly "Ou".
                        if (!havingEscrito)
                        {
                            condicaoDeSoma += "HAVING " + condicaoSoma.AbreParenteses + "SUM(" + qualificadorAbre + aliasEntidade1 + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ") ";

                        }
                        else if (String.IsNullOrEmpty(condicaoSoma.EOu) || condicaoSoma.EOu == "E")
                        {
                            condicaoDeSoma += "AND " + condicaoSoma.AbreParenteses + "SUM(" + qualificadorAbre + aliasEntidade1 + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ") ";
                        }
                        else if (condicaoSoma.EOu == "Ou")
                        {
                            condicaoDeSoma += "OR " + condicaoSoma.AbreParenteses + "SUM(" + qualificadorAbre + aliasEntidade1 + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ") ";
                        }

                        havingEscrito = true;

                        // Access values go through FormatarValorAccess. Other databases always get
                        // a single-quoted literal with embedded quotes doubled. An operator
                        // outside these seven cases appends no comparison, only the SUM and the
                        // closing parenthesis.
                        switch (EnumsTransform.GetEnumOperadorPesquisa(condicaoSoma.Operador))
                        {
                            case OperadorPesquisa.DiferenteDe:
                                if (bancoAccess)
                                    condicaoDeSoma += "<> " + FormatarValorAccess(condicaoSoma.Valor1);
                                else condicaoDeSoma += "<> '" + EscaparAspas(condicaoSoma.Valor1) + "'";
                                break;
                            // Entre uses Valor2 as the upper bound; every other case reads only
                            // Valor1.
                            case OperadorPesquisa.Entre:
                                if (bancoAccess)
                                    condicaoDeSoma += "BETWEEN " + FormatarValorAccess(condicaoSoma.Valor1) + " AND " + FormatarValorAccess(condicaoSoma.Valor2);
                                else condicaoDeSoma += "BETWEEN '" + EscaparAspas(condicaoSoma.Valor1) + "' AND '" + EscaparAspas(condicaoSoma.Valor2) + "'";
                                break;
                            case OperadorPesquisa.IgualA:
                                if (bancoAccess)
                                    condicaoDeSoma += "= " + FormatarValorAccess(condicaoSoma.Valor1);
                                else condicaoDeSoma += "= '" + EscaparAspas(condicaoSoma.Valor1) + "'";
                                break;
                            case OperadorPesquisa.MaiorQue:
                                if (bancoAccess)
                                    condicaoDeSoma += "> " + FormatarValorAccess(condicaoSoma.Valor1);
                                else condicaoDeSoma += "> '" + EscaparAspas(condicaoSoma.Valor1) + "'";
                                break;
                            case OperadorPesquisa.MenorQue:
                                if (bancoAccess)
                                    condicaoDeSoma += "< " + FormatarValorAccess(condicaoSoma.Valor1);
                                else condicaoDeSoma += "< '" + EscaparAspas(condicaoSoma.Valor1) + "'";
                                break;
                            case OperadorPesquisa.MaiorOuIgualA:
                                if (bancoAccess)
                                    condicaoDeSoma += ">= " + FormatarValorAccess(condicaoSoma.Valor1);
                                else condicaoDeSoma += ">= '" + EscaparAspas(condicaoSoma.Valor1) + "'";
                                break;
                            case OperadorPesquisa.MenorOuIgualA:
                                if (bancoAccess)
                                    condicaoDeSoma += "<= " + FormatarValorAccess(condicaoSoma.Valor1);
                                else condicaoDeSoma += "<= '" + EscaparAspas(condicaoSoma.Valor1) + "'";
                                break;
                        }
                        // AbreParenteses and FechaParenteses wrap each comparison, so the
                        // conditions' own grouping of AND and OR terms carries into the HAVING
                        // clause.
                        condicaoDeSoma += condicaoSoma.FechaParenteses + " ";
                    }

                }
                #endregion
                // Closes the IN list opened for this key column, which ends one subquery.
                condicaoDeSoma += ") ";
                }
            }
            #endregion



            return condicaoDeSoma;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a single-quoted SQL literal: O'Brien
        /// becomes O''Brien. Convert.ToString turns a null object into an empty string.
        /// </summary>
        private static string EscaparAspas(object valor)
        {
            return Convert.ToString(valor)?.Replace("'", "''");
        }

        /// <summary>
        /// Access literal formatting: text that parses as a decimal under the invariant culture,
        /// with an optional sign, decimal point or exponent, is written bare; anything else is
        /// quoted. "1500.5" stays 1500.5, while "1.500,50" fails the parse because
        /// NumberStyles.Float allows no thousands separator, so it becomes '1.500,50'.
        /// </summary>
        private static string FormatarValorAccess(object valor)
        {
            string texto = Convert.ToString(valor) ?? "";
            if (decimal.TryParse(texto, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                return texto;
            return "'" + EscaparAspas(texto) + "'";
        }
    }
}
