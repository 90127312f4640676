/*
 * Builds SQL text for the related-items search over integrated bases: one method makes a row-count
 * filter on a link, the other a sum filter on an entity. Each method finds the proxy binds for the
 * entities and the link, takes five-character table aliases from their ObjetoID, and builds a
 * subquery that joins the proxy tables on their connection keys. Field filters for each object
 * come from GerarCondicaoParaObjetosBasesIntegradas, and each subquery ends with GROUP BY and
 * HAVING. The bancoAccess flag picks Access syntax (nested join parentheses, & concatenation,
 * formatted unquoted values) or a CAST and + form for other databases.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.DAL;
using System.Windows.Ink;


namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para ItensRelacionados.xaml
    /// </summary>
    public partial class ItensRelacionados
    {
        #region Métodos Auxiliares

        /// <summary>
        /// Returns a condition shaped as (key) IN (SELECT DISTINCT key FROM link JOIN A JOIN B
        /// [WHERE ...] GROUP BY key HAVING COUNT(*) op n). Here key is the link's primary key
        /// fields joined by ':' into one string. A key is kept when the number of joined rows
        /// sharing it satisfies condicaoDeContagem's operator and value. The text has no leading
        /// AND, so the caller decides how to attach it.
        /// </summary>
        private static string GerarCondicaoDeContagemParaLigacaoBasesIntegradas(Entidade entidadeA, Entidade entidadeB, Ligacao ligacao, PesquisaVisualCondicao condicaoDeContagem, List<PesquisaVisualCondicao> condicoesDeCampo, List<BindProxyItem> bindsProxy, string qualificadorAbre, string qualificadorFecha, bool bancoAccess, string abreIsNull, string fechaIsNull)
        {
            string where = "";

            // Binds are matched by model name only, and the first match wins for each of the three
            // objects.
            var bindEntidadeA = bindsProxy.Where(bin => bin.NomeObjeto == entidadeA.EntidadeModelo.Nome).FirstOrDefault();
            var bindEntidadeB = bindsProxy.Where(bin => bin.NomeObjeto == entidadeB.EntidadeModelo.Nome).FirstOrDefault();
            var bindLigacao = bindsProxy.Where(bin => bin.NomeObjeto == ligacao.LigacaoModelo.Nome).FirstOrDefault();
           

            // Each alias is the first five characters of the bind's ObjetoID text. For example, an
            // ObjetoID that renders as abcde… gives the alias abcde, which then qualifies every
            // column of that table.
            var apelidoEntidadeA = bindEntidadeA.ObjetoID.ToString().Substring(0, 5);
            var apelidoEntidadeB = bindEntidadeB.ObjetoID.ToString().Substring(0, 5);
            var apelidoLigacao = bindLigacao.ObjetoID.ToString().Substring(0, 5);
            var tabelaEntidadeA = bindEntidadeA.TabelaProxy;
            var tabelaEntidadeB = bindEntidadeB.TabelaProxy;
            var tabelaLigacao = bindLigacao.TabelaProxy;

            // exp is the composite key expression and is used three times: before IN, in SELECT
            // DISTINCT and in GROUP BY. With fields Id1 and Id2, alias abcde and qualifiers [ and
            // ], the non-Access form is (CAST([abcde].[Id1] AS VARCHAR) + ':' + CAST([abcde].[Id2]
            // AS VARCHAR)). The Access form is ([abcde].[Id1] & ':' & [abcde].[Id2]).
            string exp = "(";
            bool primeiroLoop = true;
            // Fields are taken from the link bind's BindChavePrimaria in its order, so the key
            // string follows that order.
            foreach (var campo in bindLigacao.BindChavePrimaria)
            {
                // The first field gets no ':' separator; primeiroLoop together with continue skips
                // the separator for that field only.
                if (primeiroLoop)
                {
                   
                    if (bancoAccess)
                    {
                        exp += qualificadorAbre + apelidoLigacao + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha;
                    }
                    else
                    {
                        exp += "CAST(" + qualificadorAbre + apelidoLigacao + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                    }
                    primeiroLoop = false;
                    continue;
                }
                if (bancoAccess)
                {
                    exp += " & ':' & " + qualificadorAbre + apelidoLigacao + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha;
                }
                else
                {
                    exp += " + ':' + CAST(" + qualificadorAbre + apelidoLigacao + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                }
            }
            exp += ")";

            where += exp + " IN (";
            where += "SELECT DISTINCT " + exp + " ";
            where += "FROM ";

            // Access needs every join after the first to be nested in parentheses. The two opened
            // here are closed one at a time, after each INNER JOIN's ON clause below.
            if (bancoAccess)
            {
                where += "((";
            }
            where += tabelaLigacao + " " + qualificadorAbre + apelidoLigacao + qualificadorFecha + " ";
            where += "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + apelidoEntidadeA + qualificadorFecha + " ON (";
            bool primeiroJoin = true;
            // Entity A's ON clause comes from the first BindConnectionKeys entry whose
            // TabelaEntidadeLigada is A's proxy table. Each key pair compares A's column with the
            // link's column, both wrapped in the caller's abreIsNull and fechaIsNull text, and
            // primeiroJoin keeps AND off the first pair.
            foreach (var conection in bindLigacao.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeA).FirstOrDefault().ConnectionKeys)
            {
                if (primeiroJoin)
                {
                    primeiroJoin = false;
                }
                else
                {
                    where += "AND ";
                }

                where += abreIsNull + qualificadorAbre + apelidoEntidadeA + qualificadorFecha + "." + qualificadorAbre + conection.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + apelidoLigacao + qualificadorFecha + "." + qualificadorAbre + conection.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
            }
            where += ") ";

            // Closes the first Access parenthesis, so the join to B nests around the link-and-A
            // pair.
            if (bancoAccess)
            {
                where += ") ";
            }

            where += "INNER JOIN " + tabelaEntidadeB + " " + qualificadorAbre + apelidoEntidadeB + qualificadorFecha + " ON (";

            primeiroJoin = true;
            // Same join as for A, now using the connection entry that points to B's proxy table.
            foreach (var conection in bindLigacao.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeB).FirstOrDefault().ConnectionKeys)
            {
                if (primeiroJoin)
                {
                    primeiroJoin = false;
                }
                else
                {
                    where += "AND ";
                }
                where += abreIsNull + qualificadorAbre + apelidoEntidadeB + qualificadorFecha + "." + qualificadorAbre + conection.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + apelidoLigacao + qualificadorFecha + "." + qualificadorAbre + conection.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
            }
            where += ") ";
            // Closes the second Access parenthesis, which balances the (( opened before the link
            // table.
            if (bancoAccess)
            {
                where += ") ";
            }

            // condicoesLista holds the ObjetoGuid values already passed to
            // GerarCondicaoParaObjetosBasesIntegradas. primeiraCondicao makes the first condition
            // written start with WHERE and every later one with AND.
            var condicoesLista = new List<string>();
            var primeiraCondicao = true;

            // Every condition in this loop has entidadeA.Guid, so only the first one triggers a
            // call. That call receives A's bind, the condition and all binds, and its text is
            // appended unchanged.
            if (condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeA.Guid).Count() > 0)
            {
                foreach (var paramEntidadeA in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeA.Guid))
                {
                    if (!condicoesLista.Contains(paramEntidadeA.ObjetoGuid))
                    {
                        if (primeiraCondicao)
                        {
                            where += "WHERE ";
                            primeiraCondicao = false;
                        }
                        else
                        {
                            where += "AND ";
                        }

                        where += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeA,  paramEntidadeA, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);

                        // Recording the Guid here stops later conditions for the same object. It
                        // also skips B or the link if either has this same Guid.
                        condicoesLista.Add(paramEntidadeA.ObjetoGuid);
                    }
                }
            }

            // Same step for entity B, using B's bind.
            if (condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeB.Guid).Count() > 0)
            {
                foreach (var paramEntidadeB in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeB.Guid))
                {
                    if (!condicoesLista.Contains(paramEntidadeB.ObjetoGuid))
                    {
                        if (primeiraCondicao)
                        {
                            where += "WHERE ";
                            primeiraCondicao = false;
                        }
                        else
                        {
                            where += "AND ";
                        }

                        where += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeB, paramEntidadeB, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                        condicoesLista.Add(paramEntidadeB.ObjetoGuid);
                    }
                }
            }

            // Same step for the link's own conditions, using the link bind.
            if (condicoesDeCampo.Where(id => id.ObjetoGuid == ligacao.Guid).Count() > 0)
            {
                foreach (var param_in in condicoesDeCampo.Where(id => id.ObjetoGuid == ligacao.Guid))
                {
                    if (!condicoesLista.Contains(param_in.ObjetoGuid))
                    {
                        if (primeiraCondicao)
                        {
                            where += "WHERE ";
                            primeiraCondicao = false;
                        }
                        else
                        {
                            where += "AND ";
                        }

                        where += GerarCondicaoParaObjetosBasesIntegradas(bindLigacao, param_in, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                        condicoesLista.Add(param_in.ObjetoGuid);
                    }
                }
            }


            where += "GROUP BY " + exp + " ";
            where += "HAVING COUNT(*) " + condicaoDeContagem.Operador + " " + ObterValorDeContagem(condicaoDeContagem.Valor1) + ")";

            // The returned text groups by exp and keeps keys where COUNT(*) compared with
            // condicaoDeContagem.Operador against ObterValorDeContagem(Valor1) holds; the last )
            // closes the IN subquery. For example, with operator >= and a value of 2 the text ends
            // in HAVING COUNT(*) >= 2).
            return where;
        }

        /// <summary>
        /// Returns one subquery per primary key field of entidadeLigada's bind, each shaped as AND
        /// [alias].[field] IN (SELECT DISTINCT [alias].[field] FROM ... GROUP BY [alias].[field]
        /// HAVING ...). All of them share one HAVING tail of SUM comparisons on entidadeComSoma's
        /// columns. The leading AND means the caller appends the result to an existing WHERE; with
        /// no key fields the result is empty.
        /// </summary>
        private static string GerarCondicaoDeSomaParaEntidadeBasesIntegradas(Entidade entidadeComSoma, Entidade entidadeLigada, Ligacao ligacao, List<PesquisaVisualCondicao> condicoesDeSoma, List<PesquisaVisualCondicao> condicoesDeCampo, List<BindProxyItem> bindsProxy, string qualificadorAbre, string qualificadorFecha, bool bancoAccess, string abreIsNull, string fechaIsNull)
        {
            string where = "";

            // Entity binds are matched by model name. The link bind must also match both entity
            // names, in either order, so a bind for the same link model between a different pair
            // of entities is not chosen.
            var entidadeComSomaBind = bindsProxy.Where(bin => bin.NomeObjeto == entidadeComSoma.EntidadeModelo.Nome).FirstOrDefault();
            var entidadeLigadaBind = bindsProxy.Where(bin => bin.NomeObjeto == entidadeLigada.EntidadeModelo.Nome).FirstOrDefault();
            var ligacaoBind = bindsProxy.Where(bin => bin.NomeObjeto == ligacao.LigacaoModelo.Nome && ((bin.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeB.EntidadeModelo.Nome) || (bin.NomeEntidadeA == ligacao.EntidadeB.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeA.EntidadeModelo.Nome))).FirstOrDefault();

            // A missing bind stops the build with a NullReferenceException rather than producing
            // partial SQL.
            if (entidadeComSomaBind == null || entidadeLigadaBind == null || ligacaoBind == null)
                throw new NullReferenceException("Object null exception");


            // Aliases are five characters, as in the count method; tabelaEntidadeB is the linked
            // entity's proxy table.
            var apelidoEntidadeComSoma = entidadeComSomaBind.ObjetoID.ToString().Substring(0, 5);
            var apelidoEntidadeLigada = entidadeLigadaBind.ObjetoID.ToString().Substring(0, 5);
            var apelidoLigacao = ligacaoBind.ObjetoID.ToString().Substring(0, 5);
            var tabelaEntidadeComSoma = entidadeComSomaBind.TabelaProxy;
            var tabelaEntidadeB = entidadeLigadaBind.TabelaProxy;
            var tabelaLigacao = ligacaoBind.TabelaProxy;

            // where serves as a buffer. In each pass it holds one subquery, which is then moved
            // into subconsultas and cleared; after the loop it holds the shared HAVING tail.
            List<string> subconsultas = new List<string>();
            // Each pass tests a single key column of the linked entity rather than a composite
            // key.
            foreach (var campo in entidadeLigadaBind.BindChavePrimaria)
            {
                where += " AND ";
                where += qualificadorAbre + apelidoEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha + " IN (";
                where += "SELECT DISTINCT " + qualificadorAbre + apelidoEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha + " ";
                where += "FROM ";

                // The two Access brackets are matched to the joins emitted once they are all written.
                int posicaoAberturaAccess = where.Length;
                // posicaoAberturaAccess is measured inside the per-pass buffer, which at that
                // point holds only this subquery's prefix, so the later rewrite lands on exactly
                // these two characters.
                if (bancoAccess)
                {
                    where += "((";
                }
                where += tabelaEntidadeB + " " + qualificadorAbre + apelidoEntidadeLigada + qualificadorFecha + " ";
               

                bool primeiroJoin = true;
                // Direct join: a BindConnectionKeysDirect entry whose TabelaEntidadeA is the
                // summed entity's table joins the two entity tables without the link table. It
                // compares CampoEntidadeB on the linked entity with CampoEntidadeA on the summed
                // entity.
                var joinComDireta = ligacaoBind.BindConnectionKeysDirect.Where(bin => bin.TabelaEntidadeA == tabelaEntidadeComSoma).FirstOrDefault();
                if (joinComDireta != null)
                {
                    where += "INNER JOIN " + tabelaEntidadeComSoma + " " + qualificadorAbre + apelidoEntidadeComSoma + qualificadorFecha + " ON (";
                    foreach (var conection in joinComDireta.ConnectionKeysDirect)
                    {
                        if (primeiroJoin)
                        {
                            primeiroJoin = false;
                        }
                        else
                        {
                            where += "AND ";
                        }
                        where += abreIsNull + qualificadorAbre + apelidoEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + conection.CampoEntidadeB.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + apelidoEntidadeComSoma + qualificadorFecha + "." + qualificadorAbre + conection.CampoEntidadeA.NomeCampoProxy + qualificadorFecha + fechaIsNull;
                    }
                    where += ") ";
                    // Each join that is written closes one Access parenthesis, so the number of
                    // closings equals the number of joins.
                    if (bancoAccess)
                    {
                        where += ") ";
                    }
                }
               
                // Inverse direct join: this entry lists the linked entity as TabelaEntidadeA, so
                // the column roles flip. CampoEntidadeB now belongs to the summed entity and
                // CampoEntidadeA to the linked one.
                var joinComInversaDireta = ligacaoBind.BindConnectionKeysDirect.Where(bin => bin.TabelaEntidadeA == tabelaEntidadeB).FirstOrDefault();
                if (joinComInversaDireta != null)
                {
                    where += "INNER JOIN " + tabelaEntidadeComSoma + " " + qualificadorAbre + apelidoEntidadeComSoma + qualificadorFecha + " ON (";
                    foreach (var conection in joinComInversaDireta.ConnectionKeysDirect)
                    {
                        if (primeiroJoin)
                        {
                            primeiroJoin = false;
                        }
                        else
                        {
                            where += "AND ";
                        }
                        where += abreIsNull + qualificadorAbre + apelidoEntidadeComSoma + qualificadorFecha + "." + qualificadorAbre + conection.CampoEntidadeB.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + apelidoEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + conection.CampoEntidadeA.NomeCampoProxy + qualificadorFecha + fechaIsNull;
                    }
                    where += ") ";
                    if (bancoAccess)
                    {
                        where += ") ";
                    }
                }

                primeiroJoin = true;
                // Join through the link table: the BindConnectionKeys entry for the linked
                // entity's table pairs CampoEntidadeLigada on the linked entity with CampoLigacao
                // on the link alias. primeiroJoin is reset, so this ON clause starts without AND.
                var joinComInterm = ligacaoBind.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeB).FirstOrDefault();
                if (joinComInterm != null)
                {
                    where += "INNER JOIN " + tabelaLigacao + " " + qualificadorAbre + apelidoLigacao + qualificadorFecha + " ON (";
                    foreach (var conection in joinComInterm.ConnectionKeys)
                    {
                        if (primeiroJoin)
                        {
                            primeiroJoin = false;
                        }
                        else
                        {
                            where += "AND ";
                        }
                        where += abreIsNull + qualificadorAbre + apelidoEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + conection.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + apelidoLigacao + qualificadorFecha + "." + qualificadorAbre + conection.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
                    }
                    where += ") ";
                    if (bancoAccess)
                    {
                        where += ") ";
                    }
                }

                primeiroJoin = true;
                // Joins the summed entity's table to the link alias that the previous join brought
                // into the FROM, using the connection entry for the summed entity's table.
                var joinComIntermInv = ligacaoBind.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeComSoma).FirstOrDefault();
                if (joinComIntermInv != null)
                {
                    where += "INNER JOIN " + tabelaEntidadeComSoma + " " + qualificadorAbre + apelidoEntidadeComSoma + qualificadorFecha + " ON (";
                    foreach (var conection in joinComIntermInv.ConnectionKeys)
                    {
                        if (primeiroJoin)
                        {
                            primeiroJoin = false;
                        }
                        else
                        {
                            where += "AND ";
                        }
                        where += abreIsNull + qualificadorAbre + apelidoEntidadeComSoma + qualificadorFecha + "." + qualificadorAbre + conection.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + apelidoLigacao + qualificadorFecha + "." + qualificadorAbre + conection.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
                    }
                    where += ") ";
                    if (bancoAccess)
                    {
                        where += ") ";
                    }
                }
                // juncoesAccess counts the joins actually written, from 0 to 4. The (( written
                // earlier fits exactly two joins; for any other count it is replaced at
                // posicaoAberturaAccess by that many open parentheses. For example, three joins
                // give ((( to match three closings, one join gives (, and zero joins remove both.
                int juncoesAccess = new object[] { joinComDireta, joinComInversaDireta, joinComInterm, joinComIntermInv }.Count(j => j is not null);
                if (bancoAccess && juncoesAccess != 2)
                {
                    where = where.Remove(posicaoAberturaAccess, 2).Insert(posicaoAberturaAccess, new string('(', juncoesAccess));
                }


                // Field conditions follow the same once-per-object rule as the count method,
                // checked for the summed entity, then the linked entity, then the link.
                var condicoesLista = new List<string>();
                var primeiraCondicao = true;
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeComSoma.Guid))
                {
                    foreach (var param in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeComSoma.Guid))
                    {
                        if (!condicoesLista.Contains(param.ObjetoGuid))
                        {
                            if (primeiraCondicao)
                            {
                                where += "WHERE ";
                                primeiraCondicao = false;
                            }
                            else
                            {
                                where += "AND ";
                            }
                            where += GerarCondicaoParaObjetosBasesIntegradas(entidadeComSomaBind, param, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            condicoesLista.Add(param.ObjetoGuid);
                        }
                    }
                }
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeLigada.Guid))
                {
                    foreach (var param in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeLigada.Guid))
                    {
                        if (!condicoesLista.Contains(param.ObjetoGuid))
                        {
                            if (primeiraCondicao)
                            {
                                where += "WHERE ";
                                primeiraCondicao = false;
                            }
                            else
                            {
                                where += "AND ";
                            }
                            where += GerarCondicaoParaObjetosBasesIntegradas(entidadeLigadaBind, param, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            condicoesLista.Add(param.ObjetoGuid);
                        }
                    }
                }
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == ligacao.Guid))
                {
                    foreach (var param in condicoesDeCampo.Where(id => id.ObjetoGuid == ligacao.Guid))
                    {
                        if (!condicoesLista.Contains(param.ObjetoGuid))
                        {
                            if (primeiraCondicao)
                            {
                                where += "WHERE ";
                                primeiraCondicao = false;
                            }
                            else
                            {
                                where += "AND ";
                            }
                            where += GerarCondicaoParaObjetosBasesIntegradas(ligacaoBind, param, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            condicoesLista.Add(param.ObjetoGuid);
                        }
                    }
                }
                where += "GROUP BY " + qualificadorAbre + apelidoEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha + " ";
                // The finished subquery still lacks its HAVING clause and closing ); both are
                // added once to every entry at the end.
                subconsultas.Add(where);
                where = "";
            }

           
            // The HAVING tail is built once, after all subqueries. where is empty here, so the
            // first condition that applies opens with HAVING.
            foreach (var paramTmp in condicoesDeSoma)
            {
                var nomeCampo = RecuperarNomeCampo(paramTmp);
                // A condition whose field name matches no NomeAtributoCaseboard in the summed
                // entity's attributes is skipped entirely. The next condition that applies then
                // opens the HAVING.
                var campoEntidade = entidadeComSomaBind.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampo).FirstOrDefault();
                if (campoEntidade != null)
                {
                    var campo = campoEntidade.CampoProxy.NomeCampoProxy;
                    if (string.IsNullOrEmpty(where))
                    {
                        where += "HAVING " + paramTmp.AbreParenteses + "SUM(" + qualificadorAbre + apelidoEntidadeComSoma + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + ") ";
                    }
                    else
                    {
                        // An empty EOu or E joins with AND, and Ou joins with OR. AbreParenteses
                        // and FechaParenteses wrap each comparison so the user's grouping carries
                        // into the SQL.
                        if (string.IsNullOrEmpty(paramTmp.EOu) || paramTmp.EOu == "E")
                        {
                            where += "AND " + paramTmp.AbreParenteses + "SUM(" + qualificadorAbre + apelidoEntidadeComSoma + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + ") ";
                        }
                        else if (paramTmp.EOu == "Ou")
                        {
                            where += "OR " + paramTmp.AbreParenteses + "SUM(" + qualificadorAbre + apelidoEntidadeComSoma + qualificadorFecha + "." + qualificadorAbre + campo + qualificadorFecha + ") ";
                        }
                    }

                    // For non-Access databases values are compared as quoted text, with each '
                    // doubled, so d'a becomes 'd''a'.
                    var valor1 = paramTmp.Valor1?.Replace("'", "''");
                    var valor2 = paramTmp.Valor2?.Replace("'", "''");

                    // The operator text is mapped to OperadorPesquisa, and each case writes its
                    // comparison. Access uses FormatarValorSomaAccess on the raw value; other
                    // databases use the quoted, escaped value. For example, a non-Access MaiorQue
                    // with Valor1 100 on column Valor gives SUM([abcde].[Valor]) > '100'.
                    switch (EnumsTransform.GetEnumOperadorPesquisa(paramTmp.Operador))
                    {
                        case OperadorPesquisa.DiferenteDe:
                            if (bancoAccess)
                            {
                                where += "<> " + FormatarValorSomaAccess(paramTmp.Valor1);
                            }
                            else
                            {
                                where += "<> '" + valor1 + "'";
                            }
                            break;
                        case OperadorPesquisa.Entre:
                            // Entre is the only case that uses Valor2, as the upper bound of
                            // BETWEEN.
                            if (bancoAccess)
                            {
                                where += "BETWEEN " + FormatarValorSomaAccess(paramTmp.Valor1) + " AND " + FormatarValorSomaAccess(paramTmp.Valor2);
                            }
                            else
                            {
                                where += "BETWEEN '" + valor1 + "' AND '" + valor2 + "'";
                            }
                            break;
                        case OperadorPesquisa.IgualA:
                            if (bancoAccess)
                            {
                                where += "= " + FormatarValorSomaAccess(paramTmp.Valor1);
                            }
                            else
                            {
                                where += "= '" + valor1 + "'";
                            }
                            break;
                        case OperadorPesquisa.MaiorQue:
                            if (bancoAccess)
                            {
                                where += "> " + FormatarValorSomaAccess(paramTmp.Valor1);
                            }
                            else
                            {
                                where += "> '" + valor1 + "'";
                            }
                            break;
                        case OperadorPesquisa.MenorQue:
                            if (bancoAccess)
                            {
                                where += "< " + FormatarValorSomaAccess(paramTmp.Valor1);
                            }
                            else
                            {
                                where += "< '" + valor1 + "'";
                            }
                            break;
                        case OperadorPesquisa.MaiorOuIgualA:
                            if (bancoAccess)
                            {
                                where += ">= " + FormatarValorSomaAccess(paramTmp.Valor1);
                            }
                            else
                            {
                                where += ">= '" + valor1 + "'";
                            }
                            break;
                        case OperadorPesquisa.MenorOuIgualA:
                            if (bancoAccess)
                            {
                                where += "<= " + FormatarValorSomaAccess(paramTmp.Valor1);
                            }
                            else
                            {
                                where += "<= '" + valor1 + "'";
                            }
                            break;
                    }

                    where += paramTmp.FechaParenteses + " ";
                }
            }
            where += ") ";
            // The closing ) ends each IN subquery, and every subquery gets the same tail. Two key
            // fields therefore give AND ... IN (... GROUP BY [l].[k1] HAVING ...) AND ... IN (...
            // GROUP BY [l].[k2] HAVING ...). When no sum condition applies, the tail is only ) and
            // the subqueries just group.
            return string.Concat(subconsultas.Select(s => s + where));
		}
		#endregion
	}
}
