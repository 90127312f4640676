/*
 * Builds SQL filter fragments, as text, that keep only records linked between two entities whose
 * joined row count or summed field meets a condition. Both fragment builders look up BindProxyItem
 * entries in bindsProxy to get proxy table names, short aliases and key fields. Each then writes a
 * subquery that INNER JOINs through the link's connection keys, adds per-object WHERE conditions
 * from GerarCondicaoParaObjetosBasesIntegradas, and ends with GROUP BY and HAVING. The count
 * builder returns one IN predicate, while the sum builder returns one ' AND ... IN (...)'
 * predicate per primary key field of the linked entity, and all of those share one HAVING tail.
 * The two small helpers whitelist comparison operators and rewrite numeric literals before they
 * are spliced into the SQL, and bancoAccess adds the nested parentheses Access needs around
 * chained joins.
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
        /// <summary>
        /// Returns (link key text) IN (SELECT DISTINCT link key text FROM link JOIN entity A JOIN
        /// entity B [WHERE ...] GROUP BY link key text HAVING COUNT(*) op n). COUNT(*) therefore
        /// counts the joined rows per link key after the WHERE filter, and only link keys whose
        /// count satisfies the condition pass the outer IN.
        /// </summary>
        private static string GerarCondicaoDeContagemParaLigacaoBasesIntegradas(
            Entidade entidadeA,
            Entidade entidadeB,
            Ligacao ligacao,
            PesquisaVisualCondicao condicaoDeContagem,
            List<PesquisaVisualCondicao> condicoesDeCampo,
            List<BindProxyItem> bindsProxy,
            string qualificadorAbre,
            string qualificadorFecha,
            bool bancoAccess,
            string abreIsNull,
            string fechaIsNull
         )
        {
            string clausula = "";

            // The binding for entidadeA is the one whose name pair is (A, B), and the binding for
            // entidadeB is the reverse pair (B, A). None of the three lookups is null-checked, so
            // each binding must exist or the alias lines below throw.
            BindProxyItem bindProxyEntidadeA = bindsProxy
                .Where(bin => (bin.NomeEntidadeA == entidadeA.EntidadeModelo.Nome && bin.NomeEntidadeB == entidadeB.EntidadeModelo.Nome))
                .FirstOrDefault();

            BindProxyItem bindProxyEntidadeB = bindsProxy
                .Where(bin => (bin.NomeEntidadeA == entidadeB.EntidadeModelo.Nome && bin.NomeEntidadeB == entidadeA.EntidadeModelo.Nome))
                .FirstOrDefault();

            // The link binding must carry the link model's name and its two entities in either
            // order, so a link registered as (B, A) is still found.
            BindProxyItem bindProxyLigacao = bindsProxy
                .Where(bin => (
                        (bin.NomeObjeto == ligacao.LigacaoModelo.Nome) && (
                        (bin.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeB.EntidadeModelo.Nome) || (bin.NomeEntidadeA == ligacao.EntidadeB.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeA.EntidadeModelo.Nome))
                       )
                   )
                .FirstOrDefault();

            // Aliases are the first five characters of each ObjetoID's text. ToString must yield
            // at least five characters or Substring throws ArgumentOutOfRangeException.
            string aliasEntidadeA = bindProxyEntidadeA.ObjetoID.ToString().Substring(0, 5);
            string aliasEntidadeB = bindProxyEntidadeB.ObjetoID.ToString().Substring(0, 5);
            string aliasLigacao = bindProxyLigacao.ObjetoID.ToString().Substring(0, 5);

            string tabelaEntidadeA = bindProxyEntidadeA.TabelaProxy;
            string tabelaEntidadeB = bindProxyEntidadeB.TabelaProxy;
            string tabelaLigacao = bindProxyLigacao.TabelaProxy;

            bool first = true;
            // Builds the link's primary key as one text value: each key field is cast to VARCHAR
            // and the pieces are joined with ':'. With bracket qualifiers, alias abcde and key
            // fields ID and Ano, the result is (CAST([abcde].[ID] AS VARCHAR) + ':' +
            // CAST([abcde].[Ano] AS VARCHAR)). An empty key list gives ().
            string camposLigacaoString = "(";
            foreach (CampoProxy cp in bindProxyLigacao.BindChavePrimaria)
            {
                if (first)
                {
                    camposLigacaoString += "CAST(" + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                    first = false;
                }
                else
                {
                    camposLigacaoString += " + ':' + CAST(" + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + cp.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                }
            }
            camposLigacaoString += ")";

            // The same key expression is both the outer operand and the selected column, so a
            // composite key is compared as one value on each side of IN.
            clausula += camposLigacaoString + " IN (";
            clausula = clausula + "SELECT DISTINCT " + camposLigacaoString + " ";
            clausula += "FROM ";
            // Access needs chained joins nested in parentheses. The two opened here are closed one
            // after each join's ON clause, giving FROM ((L INNER JOIN A ON (...)) INNER JOIN B ON
            // (...)).
            if (bancoAccess)
                clausula += "((";
            clausula = clausula + tabelaLigacao + " " + qualificadorAbre + aliasLigacao + qualificadorFecha + " ";
            clausula = clausula + "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + aliasEntidadeA + qualificadorFecha + " ON (";
            first = true;
            // Join conditions come from the link binding's connection keys whose
            // TabelaEntidadeLigada equals entity A's proxy table. FirstOrDefault is dereferenced
            // directly, so that entry must exist. Every key after the first is prefixed with AND.
            foreach (BindProxyConnectionKeys conKey in bindProxyLigacao.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeA).FirstOrDefault().ConnectionKeys)
            {
                if (first) first = false;
                else
                {
                    clausula += "AND ";
                    first = false;
                }
                // Both operands are wrapped in abreIsNull ... fechaIsNull, so whatever the caller
                // passes there applies equally to the entity column and to the link column.
                clausula = clausula + abreIsNull + qualificadorAbre + aliasEntidadeA + qualificadorFecha + "." + qualificadorAbre + conKey.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + conKey.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
            }
            clausula += ") ";
            if (bancoAccess)
                clausula += ") ";
            clausula = clausula + "INNER JOIN " + tabelaEntidadeB + " " + qualificadorAbre + aliasEntidadeB + qualificadorFecha + " ON (";
            first = true;
            // Same join rules as for entity A, here matched on entity B's proxy table.
            foreach (BindProxyConnectionKeys conKey in bindProxyLigacao.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeB).FirstOrDefault().ConnectionKeys)
            {
                if (first) first = false;
                else
                {
                    clausula += "AND ";
                    first = false;
                }
                clausula = clausula + abreIsNull + qualificadorAbre + aliasEntidadeB + qualificadorFecha + "." + qualificadorAbre + conKey.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + conKey.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
            }
            clausula += ") ";
            if (bancoAccess)
                clausula += ") ";

            // alreadyInclude is shared by the three blocks below and is keyed by ObjetoGuid. Every
            // condition in a block carries that block's guid, so only the first condition per
            // object is rendered, and a block whose guid an earlier block already used adds
            // nothing. whereConditionIsEmpty makes the first rendered condition start with WHERE
            // and later ones with AND.
            List<string> alreadyInclude = new List<string>();
            bool whereConditionIsEmpty = true;
            if (condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeA.Guid).Count() > 0)
            {
                List<PesquisaVisualCondicao> filteredCondition = condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeA.Guid).ToList();
                foreach (PesquisaVisualCondicao pesquisaVisualCondicao in filteredCondition.Where(id => id.ObjetoGuid == entidadeA.Guid))
                {
                    if (!alreadyInclude.Contains(pesquisaVisualCondicao.ObjetoGuid))
                    {
                        if (whereConditionIsEmpty)
                        {
                            clausula = clausula + "WHERE ";
                            whereConditionIsEmpty = false;
                        }
                        else
                            clausula = clausula + "AND ";
                        clausula = clausula + GerarCondicaoParaObjetosBasesIntegradas(bindProxyEntidadeA, pesquisaVisualCondicao, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                        alreadyInclude.Add(pesquisaVisualCondicao.ObjetoGuid);
                    }
                }
            }
            if (condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeB.Guid).Count() > 0)
            {
                List<PesquisaVisualCondicao> filteredCondition = condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeB.Guid).ToList();
                foreach (PesquisaVisualCondicao pesquisaVisualCondicao in filteredCondition.Where(id => id.ObjetoGuid == entidadeB.Guid))
                {
                    if (!alreadyInclude.Contains(pesquisaVisualCondicao.ObjetoGuid))
                    {
                        if (whereConditionIsEmpty)
                        {
                            clausula = clausula + "WHERE ";
                            whereConditionIsEmpty = false;
                        }
                        else
                            clausula = clausula + "AND ";
                        clausula = clausula + GerarCondicaoParaObjetosBasesIntegradas(bindProxyEntidadeB, pesquisaVisualCondicao, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                        alreadyInclude.Add(pesquisaVisualCondicao.ObjetoGuid);
                    }
                }
            }
            // Conditions placed on the link itself are rendered with the link's binding.
            if (condicoesDeCampo.Where(id => id.ObjetoGuid == ligacao.Guid).Count() > 0)
            {
                List<PesquisaVisualCondicao> filteredCondition = condicoesDeCampo.Where(id => id.ObjetoGuid == ligacao.Guid).ToList();
                foreach (PesquisaVisualCondicao pesquisaVisualCondicao in filteredCondition.Where(id => id.ObjetoGuid == ligacao.Guid))
                {
                    if (!alreadyInclude.Contains(pesquisaVisualCondicao.ObjetoGuid))
                    {
                        if (whereConditionIsEmpty)
                        {
                            clausula = clausula + "WHERE ";
                            whereConditionIsEmpty = false;
                        }
                        else
                            clausula = clausula + "AND ";
                        clausula = clausula + GerarCondicaoParaObjetosBasesIntegradas(bindProxyLigacao, pesquisaVisualCondicao, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                        alreadyInclude.Add(pesquisaVisualCondicao.ObjetoGuid);
                    }
                }
            }
            // Grouping by the same key text makes COUNT(*) count per link key. The ')' written
            // after HAVING closes the IN opened above.
            clausula = clausula + "GROUP BY " + camposLigacaoString + " ";
            // The operator and value are checked before splicing. Operador ' >= ' with Valor1 '3'
            // appends HAVING COUNT(*) >= 3). An operator outside the list or a non-numeric value
            // throws ArgumentException.
            clausula = clausula + "HAVING COUNT(*) " + ObterOperadorDeComparacaoContagem(condicaoDeContagem.Operador) + " " + FormatarValorNumericoCondicao(condicaoDeContagem.Valor1) + ")";
            return clausula;
        }

        /// <summary>
        /// Trims the operator and returns it only when it is one of seven comparison symbols, so
        /// both &lt;&gt; and != pass unchanged. A null operator trims to null and, like any other
        /// text, reaches the default branch and throws.
        /// </summary>
        private static string ObterOperadorDeComparacaoContagem(string operador)
        {
            string op = operador?.Trim();
            switch (op)
            {
                case "=":
                case "<>":
                case "!=":
                case ">":
                case "<":
                case ">=":
                case "<=":
                    return op;
                default:
                    throw new ArgumentException("Operador de comparação inválido: " + operador);
            }
        }

        /// <summary>
        /// Parses with NumberStyles.Float and the invariant culture, which accepts surrounding
        /// spaces, a sign, a '.' decimal point and an exponent but not a ',' separator. So ' 12.5 '
        /// returns 12.5, while '2,5' or null throws ArgumentException. The output is rewritten from
        /// the parsed decimal, so only digits, a sign and a point reach the SQL.
        /// </summary>
        private static string FormatarValorNumericoCondicao(string valor)
        {
            if (!decimal.TryParse(valor?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal numero))
                throw new ArgumentException("Valor numérico inválido: " + valor);
            return numero.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns one predicate per primary key field of entidadeLigada, of the form ' AND
        /// [B].[key] IN (SELECT DISTINCT [B].[key] FROM ... WHERE ... GROUP BY [B].[key] HAVING
        /// SUM([A].[field]) op value) '. The FROM and WHERE part is built per key inside the first
        /// loop, the HAVING part is built once after it, and the two are joined on return. An empty
        /// key list yields an empty string.
        /// </summary>
        private static string GerarCondicaoDeSomaParaEntidadeBasesIntegradas(
            Entidade entidadeComSoma,
            Entidade entidadeLigada,
            Ligacao ligacao,
            List<PesquisaVisualCondicao> condicoesDeSoma,
            List<PesquisaVisualCondicao> condicoesDeCampo,
            List<BindProxyItem> bindsProxy,
            string qualificadorAbre,
            string qualificadorFecha,
            bool bancoAccess,
            string abreIsNull,
            string fechaIsNull
         )
        {
            string clausula = "";
            // Unlike the count builder, these two entity bindings are found by NomeObjeto alone,
            // and the first binding carrying the entity's model name is used.
            BindProxyItem bindProxyA = bindsProxy.Where(bin => bin.NomeObjeto == entidadeComSoma.EntidadeModelo.Nome).FirstOrDefault();
            BindProxyItem bindProxyB = bindsProxy.Where(bin => bin.NomeObjeto == entidadeLigada.EntidadeModelo.Nome).FirstOrDefault();

            BindProxyItem bindProxyLigacao = bindsProxy
                .Where(bin => (bin.NomeObjeto == ligacao.LigacaoModelo.Nome) && (
                        (bin.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeB.EntidadeModelo.Nome) ||
                        (bin.NomeEntidadeA == ligacao.EntidadeB.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeA.EntidadeModelo.Nome))
                       )
                .FirstOrDefault();

            // All three bindings are required. A missing one is reported as a
            // NullReferenceException before any SQL is written.
            if (bindProxyA == null || bindProxyB == null || bindProxyLigacao == null)
            {
                throw new NullReferenceException("Object null exception");
            }
            // Same five-character alias rule as in the count builder.
            string aliasEntidadeA = bindProxyA.ObjetoID.ToString().Substring(0, 5);
            string aliasEntidadeB = bindProxyB.ObjetoID.ToString().Substring(0, 5);
            string aliasLigacao = bindProxyLigacao.ObjetoID.ToString().Substring(0, 5);

            string tabelaEntidadeA = bindProxyA.TabelaProxy;
            string tabelaEntidadeB = bindProxyB.TabelaProxy;
            string tabelaLigacao = bindProxyLigacao.TabelaProxy;

            List<string> subconsultas = new List<string>();
            // cpEntidadeA walks bindProxyB's primary key fields, and each field gets its own
            // subquery that selects that field from entity B.
            foreach (CampoProxy cpEntidadeA in bindProxyB.BindChavePrimaria)
            {
                // Each subquery text begins with ' AND ', so the returned string has to follow an
                // existing condition in the caller's SQL.
                clausula += " AND ";
                clausula = clausula + qualificadorAbre + aliasEntidadeB + qualificadorFecha + "." + qualificadorAbre + cpEntidadeA.NomeCampoProxy + qualificadorFecha + " IN (";
                clausula = clausula + "SELECT DISTINCT " + qualificadorAbre + aliasEntidadeB + qualificadorFecha + "." + qualificadorAbre + cpEntidadeA.NomeCampoProxy + qualificadorFecha + " ";
                clausula += "FROM ";
                // The two Access brackets are matched to the joins emitted once they are all written.
                int posicaoAberturaAccess = clausula.Length;
                if (bancoAccess)
                    clausula += "((";
                clausula = clausula + tabelaEntidadeB + " " + qualificadorAbre + aliasEntidadeB + qualificadorFecha + " ";

                bool first = true;

                // Up to four optional joins follow. They are a direct connection registered for
                // entity A's table, a direct connection registered for entity B's table, the link
                // table joined from entity B, and entity A joined from the link table. Each join
                // that is present closes one Access bracket after its ON clause.
                BindProxyConnectionDirect bpcdA = bindProxyLigacao.BindConnectionKeysDirect.Where(bin => bin.TabelaEntidadeA == tabelaEntidadeA).FirstOrDefault();

                if (bpcdA != null)
                {
                    clausula = clausula + "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + aliasEntidadeA + qualificadorFecha + " ON (";
                    foreach (BindProxyConnectionKeyDirect conKey in bpcdA.ConnectionKeysDirect)
                    {
                        if (first) first = false;
                        else
                            clausula += "AND ";
                        // These direct keys compare entity B's CampoEntidadeB column with entity
                        // A's CampoEntidadeA column.
                        clausula = clausula + abreIsNull + qualificadorAbre + aliasEntidadeB + qualificadorFecha + "." + qualificadorAbre + conKey.CampoEntidadeB.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + aliasEntidadeA + qualificadorFecha + "." + qualificadorAbre + conKey.CampoEntidadeA.NomeCampoProxy + qualificadorFecha + fechaIsNull;
                    }
                    clausula += ") ";
                    if (bancoAccess)
                        clausula += ") ";
                }

                // Here the direct entry is found by entity B's table and the sides are swapped:
                // A's alias takes CampoEntidadeB and B's alias takes CampoEntidadeA.
                BindProxyConnectionDirect bpcdB = bindProxyLigacao.BindConnectionKeysDirect.Where(bin => bin.TabelaEntidadeA == tabelaEntidadeB).FirstOrDefault();

                if (bpcdB != null)
                {
                    clausula = clausula + "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + aliasEntidadeA + qualificadorFecha + " ON (";
                    foreach (BindProxyConnectionKeyDirect conKey in bpcdB.ConnectionKeysDirect)
                    {
                        if (first) first = false;
                        else
                            clausula += "AND ";
                        clausula = clausula + abreIsNull + qualificadorAbre + aliasEntidadeA + qualificadorFecha + "." + qualificadorAbre + conKey.CampoEntidadeB.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + aliasEntidadeB + qualificadorFecha + "." + qualificadorAbre + conKey.CampoEntidadeA.NomeCampoProxy + qualificadorFecha + fechaIsNull;
                    }
                    clausula += ") ";
                    if (bancoAccess)
                        clausula += ") ";
                }

                // first is reset so that the link-table join's first key is not prefixed with AND.
                first = true;

                // Joins the link table to entity B through the connection keys registered for B's
                // proxy table.
                BindProxyConnection bpcA = bindProxyLigacao.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeB).FirstOrDefault();
                if (bpcA != null)
                {
                    clausula = clausula + "INNER JOIN " + tabelaLigacao + " " + qualificadorAbre + aliasLigacao + qualificadorFecha + " ON (";
                    foreach (BindProxyConnectionKeys conKey in bpcA.ConnectionKeys)
                    {
                        if (first) first = false;
                        else
                            clausula += "AND ";
                        clausula = clausula + abreIsNull + qualificadorAbre + aliasEntidadeB + qualificadorFecha + "." + qualificadorAbre + conKey.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + conKey.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
                    }
                    clausula += ") ";
                    if (bancoAccess)
                        clausula += ") ";
                }

                first = true;

                // Joins entity A to the link table through the keys registered for A's proxy
                // table, so A can also be reached by way of the link.
                BindProxyConnection bpcB = bindProxyLigacao.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeA).FirstOrDefault();
                if (bpcB != null)
                {
                    clausula = clausula + "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + aliasEntidadeA + qualificadorFecha + " ON (";
                    foreach (BindProxyConnectionKeys conKey in bpcB.ConnectionKeys)
                    {
                        if (first) first = false;
                        else
                            clausula += "AND ";
                        clausula = clausula + abreIsNull + qualificadorAbre + aliasEntidadeA + qualificadorFecha + "." + qualificadorAbre + conKey.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + conKey.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
                    }
                    clausula += ") ";
                    if (bancoAccess)
                        clausula += ") ";
                }
                // Counts the joins emitted and, for Access, replaces the two opening brackets with
                // exactly that many. Three joins give '(((' to match three ')', one join gives
                // '(', and none removes them. posicaoAberturaAccess still points at the brackets
                // because text has only been appended after it.
                int juncoesAccess = new object[] { bpcdA, bpcdB, bpcA, bpcB }.Count(j => j is not null);
                if (bancoAccess && juncoesAccess != 2)
                    clausula = clausula.Remove(posicaoAberturaAccess, 2).Insert(posicaoAberturaAccess, new string('(', juncoesAccess));

                // Same WHERE assembly as in the count builder: only the first condition per object
                // guid is rendered, starting with WHERE and continuing with AND.
                List<string> alreadyInclude = new List<string>();
                bool whereConditionIsEmpty = true;
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeComSoma.Guid))
                {
                    foreach (PesquisaVisualCondicao pesquisaVisualCondicao in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeComSoma.Guid))
                    {
                        if (!alreadyInclude.Contains(pesquisaVisualCondicao.ObjetoGuid))
                        {
                            if (whereConditionIsEmpty)
                            {
                                clausula = clausula + "WHERE ";
                                whereConditionIsEmpty = false;
                            }
                            else
                                clausula = clausula + "AND ";
                            clausula = clausula + GerarCondicaoParaObjetosBasesIntegradas(bindProxyA, pesquisaVisualCondicao, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            alreadyInclude.Add(pesquisaVisualCondicao.ObjetoGuid);
                        }
                    }
                }
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeLigada.Guid))
                {
                    foreach (PesquisaVisualCondicao pesquisaVisualCondicao in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeLigada.Guid))
                    {
                        if (!alreadyInclude.Contains(pesquisaVisualCondicao.ObjetoGuid))
                        {
                            if (whereConditionIsEmpty)
                            {
                                clausula = clausula + "WHERE ";
                                whereConditionIsEmpty = false;
                            }
                            else
                                clausula = clausula + "AND ";
                            clausula = clausula + GerarCondicaoParaObjetosBasesIntegradas(bindProxyB, pesquisaVisualCondicao, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            alreadyInclude.Add(pesquisaVisualCondicao.ObjetoGuid);
                        }
                    }
                }
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == ligacao.Guid))
                {
                    foreach (PesquisaVisualCondicao pesquisaVisualCondicao in condicoesDeCampo.Where(id => id.ObjetoGuid == ligacao.Guid))
                    {
                        if (!alreadyInclude.Contains(pesquisaVisualCondicao.ObjetoGuid))
                        {
                            if (whereConditionIsEmpty)
                            {
                                clausula = clausula + "WHERE ";
                                whereConditionIsEmpty = false;
                            }
                            else
                                clausula = clausula + "AND ";
                            clausula = clausula + GerarCondicaoParaObjetosBasesIntegradas(bindProxyLigacao, pesquisaVisualCondicao, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            alreadyInclude.Add(pesquisaVisualCondicao.ObjetoGuid);
                        }
                    }
                }
                // Grouping by the selected key makes the shared HAVING SUM apply per key value of
                // entity B.
                clausula = clausula + "GROUP BY " + qualificadorAbre + aliasEntidadeB + qualificadorFecha + "." + qualificadorAbre + cpEntidadeA.NomeCampoProxy + qualificadorFecha + " ";
                subconsultas.Add(clausula);
                // clausula is cleared so that after the loop it holds only the HAVING part, and
                // its emptiness can mark the first sum condition.
                clausula = "";
            }
            // A sum condition whose attribute name has no entry in entidadeComSoma's BindAtributos
            // is skipped without any output.
            foreach (PesquisaVisualCondicao pesquisaVisualCondicao in condicoesDeSoma)
            {
                string nomeCampoCondicao = RecuperarNomeCampo(pesquisaVisualCondicao);
                BindProxyFields bindProxyField = bindProxyA.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao).FirstOrDefault();
                if (bindProxyField != null)
                {
                    string nomeCampoProxy = bindProxyField.CampoProxy.NomeCampoProxy;
                    // The first mapped condition opens HAVING. Later ones are joined by AND when
                    // EOu is empty or "E", and by OR when it is "Ou".
                    if (string.IsNullOrEmpty(clausula))
                    {
                        // Each condition sums entity A's proxy column and is wrapped in the
                        // condition's own AbreParenteses and FechaParenteses text, so the grouping
                        // written in the conditions carries into HAVING.
                        clausula = clausula + "HAVING " + pesquisaVisualCondicao.AbreParenteses + "SUM(" + qualificadorAbre + aliasEntidadeA + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ") ";
                    }
                    else if (string.IsNullOrEmpty(pesquisaVisualCondicao.EOu) || pesquisaVisualCondicao.EOu == "E")
                    {
                        clausula = clausula + "AND " + pesquisaVisualCondicao.AbreParenteses + "SUM(" + qualificadorAbre + aliasEntidadeA + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ") ";
                    }
                    else if (pesquisaVisualCondicao.EOu == "Ou")
                    {
                        clausula = clausula + "OR " + pesquisaVisualCondicao.AbreParenteses + "SUM(" + qualificadorAbre + aliasEntidadeA + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ") ";
                    }
                    // On Access the value is checked as numeric and written unquoted; otherwise it
                    // is written as a quoted literal with single quotes doubled. So Valor1 100
                    // becomes = 100 on Access and = '100' elsewhere. Entre uses Valor1 and Valor2
                    // as the BETWEEN bounds.
                    switch (EnumsTransform.GetEnumOperadorPesquisa(pesquisaVisualCondicao.Operador))
                    {
                        case OperadorPesquisa.DiferenteDe:
                            if (bancoAccess)
                                clausula = clausula + "<> " + FormatarValorNumericoCondicao(pesquisaVisualCondicao.Valor1);
                            else
                                clausula = clausula + "<> '" + pesquisaVisualCondicao.Valor1?.Replace("'", "''") + "'";
                            break;
                        case OperadorPesquisa.Entre:
                            if (bancoAccess)
                                clausula = clausula + "BETWEEN " + FormatarValorNumericoCondicao(pesquisaVisualCondicao.Valor1) + " AND " + FormatarValorNumericoCondicao(pesquisaVisualCondicao.Valor2);
                            else
                                clausula = clausula + "BETWEEN '" + pesquisaVisualCondicao.Valor1?.Replace("'", "''") + "' AND '" + pesquisaVisualCondicao.Valor2?.Replace("'", "''") + "'";
                            break;
                        case OperadorPesquisa.IgualA:
                            if (bancoAccess)
                                clausula = clausula + "= " + FormatarValorNumericoCondicao(pesquisaVisualCondicao.Valor1);
                            else
                                clausula = clausula + "= '" + pesquisaVisualCondicao.Valor1?.Replace("'", "''") + "'";
                            break;
                        case OperadorPesquisa.MaiorQue:
                            if (bancoAccess)
                                clausula = clausula + "> " + FormatarValorNumericoCondicao(pesquisaVisualCondicao.Valor1);
                            else
                                clausula = clausula + "> '" + pesquisaVisualCondicao.Valor1?.Replace("'", "''") + "'";
                            break;
                        case OperadorPesquisa.MenorQue:
                            if (bancoAccess)
                                clausula = clausula + "< " + FormatarValorNumericoCondicao(pesquisaVisualCondicao.Valor1);
                            else
                                clausula = clausula + "< '" + pesquisaVisualCondicao.Valor1?.Replace("'", "''") + "'";
                            break;
                        case OperadorPesquisa.MaiorOuIgualA:
                            if (bancoAccess)
                                clausula = clausula + ">= " + FormatarValorNumericoCondicao(pesquisaVisualCondicao.Valor1);
                            else
                                clausula = clausula + ">= '" + pesquisaVisualCondicao.Valor1?.Replace("'", "''") + "'";
                            break;
                        case OperadorPesquisa.MenorOuIgualA:
                            if (bancoAccess)
                                clausula = clausula + "<= " + FormatarValorNumericoCondicao(pesquisaVisualCondicao.Valor1);
                            else
                                clausula = clausula + "<= '" + pesquisaVisualCondicao.Valor1?.Replace("'", "''") + "'";
                            break;
                    }
                    clausula = clausula + pesquisaVisualCondicao.FechaParenteses + " ";
                }
            }
            // This ')' closes the IN subquery. It is written even when no sum condition was
            // mapped, which leaves the subqueries without a HAVING clause.
            clausula += ") ";
            // The same HAVING tail is appended to every per-key subquery. Two key fields give '
            // AND [B].[k1] IN (... GROUP BY [B].[k1] HAVING ...) AND [B].[k2] IN (... GROUP BY
            // [B].[k2] HAVING ...) '.
            return string.Concat(subconsultas.Select(s => s + clausula));
        }
    }
}
