/*
 * Builds the SQL text that expands a starting entity across one link to the entities on the link's
 * other side in an integrated base. The query has a SELECT of the principal, linked and link
 * columns, then a FROM/INNER JOIN chain, then a WHERE on the principal's key values, and
 * optionally the expansion conditions selected in the shared App.CondicoesExplodir list.
 * Identifier quoting, null wrapping for join keys and Access-style join parentheses are chosen
 * once from the provider and used in every fragment. The bind proxies passed in supply table
 * names, key and attribute columns, auxiliary tables and the key pairs that connect the tables.
 * Schema naming, auxiliary joins, value escaping and condition text come from other members of
 * ItensRelacionados and RelatorioSELECT.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados
    {
        #region Explodir
        /// <summary>
        /// Returns null when a table filter excludes the link or the linked entity, an empty string
        /// when no WHERE group is produced, and the full SELECT text otherwise. The first entry of
        /// entidadesComIdBindProxy fixes the principal entity, and every entry can add one OR-ed
        /// group of key values to the WHERE. An empty dictionary makes First() throw
        /// InvalidOperationException. entidadesLigadasIguais picks which connection-key entry
        /// belongs to the linked side when both ends share a table. explodirComCondicoes adds the
        /// selected expansion conditions.
        /// </summary>
        private static string MontarStringExplodirBasesIntegradas(Dictionary<EntidadeVisual, string> entidadesComIdBindProxy, Ligacao ligacao, List<BindProxyItem> bindsProxy, List<string> tabelasFiltradasEntidades, List<string> tabelasFiltradasLigacoes, BancoDeDados providerBanco, bool entidadesLigadasIguais, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, string usuarioNomeado, bool explodirComCondicoes)
        {

            // Opening and closing identifier quotes, wrapped around every alias, table name,
            // column and output name. Access gets square brackets. Firebird, Interbase, MySQL,
            // Oracle, OracleODP, SQLite and the default case get double quotes. Postgre, CSV, Web
            // and DB2 get empty strings, so their names go out unquoted.
            string qualificadorAbre = "";
            string qualificadorFecha = "";

            // Prefix and suffix wrapped around both sides of every join comparison written in the
            // ON clauses, and passed on to the count and sum condition helpers; the WHERE groups
            // do not use them. MySQL gets COALESCE(x, '0'), Oracle NVL(x, 0) and the default case
            // ISNULL(x, 0); the other providers leave the column bare. With the wrapping, a NULL
            // key on both sides compares as 0 = 0 and the rows join. Without it, NULL = NULL is
            // not true in SQL, so such rows drop out.
            string isNullInicio = "";
            string isNullFim = "";

            // IsCase is set only for Access. It turns on the extra parentheses around the join
            // chain, since Access SQL expects each further JOIN nested in parentheses. It is also
            // passed to the auxiliary-join, escaping and condition helpers.
            bool IsCase = false;
            switch (providerBanco)
            {
                case BancoDeDados.Access:
                    IsCase = true;
                    qualificadorAbre = "[";
                    qualificadorFecha = "]";
                    isNullInicio = "";
                    isNullFim = "";
                    break;
                case BancoDeDados.Firebird:
                case BancoDeDados.Interbase:
                    qualificadorAbre = "\"";
                    qualificadorFecha = "\"";
                    isNullInicio = "";
                    isNullFim = "";
                    break;
                case BancoDeDados.Postgre:
                case BancoDeDados.CSV:
                case BancoDeDados.Web:
                case BancoDeDados.DB2:
                    qualificadorAbre = "";
                    qualificadorFecha = "";
                    isNullInicio = "";
                    isNullFim = "";
                    break;
                case BancoDeDados.MySQL:
                    qualificadorAbre = "\"";
                    qualificadorFecha = "\"";
                    isNullInicio = "COALESCE(";
                    isNullFim = ", '0')";
                    break;
                case BancoDeDados.Oracle:
                    qualificadorAbre = "\"";
                    qualificadorFecha = "\"";
                    isNullInicio = "NVL(";
                    isNullFim = ", 0)";
                    break;
                case BancoDeDados.OracleODP:
                case BancoDeDados.SQLite:
                    qualificadorAbre = "\"";
                    qualificadorFecha = "\"";
                    isNullInicio = "";
                    isNullFim = "";
                    break;
                default:
                    qualificadorAbre = "\"";
                    qualificadorFecha = "\"";
                    isNullInicio = "ISNULL(";
                    isNullFim = ", 0)";
                    break;
            }

            string sql = string.Empty;

            // The principal entity is the key of the dictionary's first entry. The other entries
            // are only read again when the WHERE groups are built.
            Entidade entidade = entidadesComIdBindProxy.First().Key.Entidade;
            Entidade entidadeLigada;

            // Sides are matched by model name, not by object identity. When both ends of the link
            // use the same model, the test is true and EntidadeB becomes the linked entity, so the
            // principal is treated as EntidadeA.
            if (entidadesComIdBindProxy.First().Key.Entidade.EntidadeModelo.Nome == ligacao.EntidadeA.EntidadeModelo.Nome)
            {
                entidadeLigada = ligacao.EntidadeB;
            }
            else
            {
                entidadeLigada = ligacao.EntidadeA;
            }

            // An empty filter list means no filtering. A non-empty list that lacks the linked
            // entity's table returns null, which a caller can tell apart from the empty string
            // returned when no WHERE group is built.
            if (tabelasFiltradasEntidades.Any() && !tabelasFiltradasEntidades.Contains(entidadeLigada.EntidadeModelo.NomeTabelaBanco))
            {
                return null;
            }

            // The same rule applies to the link's own table. It is checked after the entity filter
            // and before any bind lookup.
            if (tabelasFiltradasLigacoes.Any() && !tabelasFiltradasLigacoes.Contains(ligacao.LigacaoModelo.NomeTabelaBanco))
            {
                return null;
            }

            // Binds are found by matching ObjetoID with the Guid of the link or of an entity.
            // bindsProxy must hold a bind for the link and for each end. A missing one leaves
            // null, and the alias step below throws NullReferenceException.
            var bindProxyLigacao = bindsProxy.FirstOrDefault(lig => lig.ObjetoID == ligacao.Guid);

            BindProxyItem bindProxyEntidadePrincipal;
            BindProxyItem bindProxyEntidadeLigada;
            // This uses the same side test as above, so for a link between two entities of one
            // model the principal bind is EntidadeA's and the linked bind is EntidadeB's.
            if (entidade.EntidadeModelo.Nome == ligacao.EntidadeA.EntidadeModelo.Nome)
            {
                bindProxyEntidadePrincipal = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacao.EntidadeA.Guid);
                bindProxyEntidadeLigada = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacao.EntidadeB.Guid);
            }
            else
            {
                bindProxyEntidadePrincipal = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacao.EntidadeB.Guid);
                bindProxyEntidadeLigada = bindsProxy.FirstOrDefault(bin => bin.ObjetoID == ligacao.EntidadeA.Guid);
            }

            // Table aliases are the first five characters of the bind's Guid in its default string
            // form, which are all hex digits. For example, a Guid starting 3f2a9c41 gives the
            // alias 3f2a9.
            string aliasEntidadePrincipal = bindProxyEntidadePrincipal.ObjetoID.ToString().Substring(0, 5);
            string aliasEntidadeLigada = bindProxyEntidadeLigada.ObjetoID.ToString().Substring(0, 5);
            string aliasLigacao = bindProxyLigacao.ObjetoID.ToString().Substring(0, 5);

            // An alias made only of digits, such as 12345, parses as int and becomes a12345, so it
            // starts with a letter. A mixed alias such as 3f2a9 fails to parse and is kept as is.
            // Because a prefixed alias no longer parses, repeating this check later never doubles
            // the prefix.
            int val = 0;
            if (int.TryParse(aliasEntidadePrincipal, out val))
            {
                aliasEntidadePrincipal = "a" + aliasEntidadePrincipal;
            }

            if (int.TryParse(aliasEntidadeLigada, out val))
            {
                aliasEntidadeLigada = "a" + aliasEntidadeLigada;
            }

            if (int.TryParse(aliasLigacao, out val))
            {
                aliasLigacao = "a" + aliasLigacao;
            }

            // Oracle's query is written without DISTINCT; every other provider's query drops
            // duplicate rows.
            if (providerBanco == BancoDeDados.Oracle)
            {
                sql = "SELECT ";
            }
            else
            {
                sql = "SELECT DISTINCT ";
            }
            // primeiraPassagemLaco is the first-item flag for the SELECT list, for each ON clause
            // and for the WHERE groups. It is set back to true before each of these uses.
            bool primeiraPassagemLaco = true;

            // TabelaProxy may be schema.table. A name without a dot such as Pessoa becomes
            // "Pessoa", and dbo.Pessoa becomes "dbo"."Pessoa" (shown with double quotes). Only the
            // first two parts are used. The same array variable is reused later for the linked and
            // link tables.
            var nomeTabelaEntidadePrincipalCompleto = bindProxyEntidadePrincipal.TabelaProxy.Split('.');
            string nomeTabelaEntidadePrincipal;
            if (nomeTabelaEntidadePrincipalCompleto.Count() == 1)
            {
                nomeTabelaEntidadePrincipal = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha;
            }
            else
            {
                nomeTabelaEntidadePrincipal = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha + "." + qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[1] + qualificadorFecha;
            }

            // The principal's key columns open the SELECT list, aliased EP plus the column name,
            // so Id becomes EPId. Only the first of them goes out without a leading comma. Every
            // column added after this loop starts with ", ", so the list expects this loop to have
            // written at least one column.
            foreach (CampoProxy pkEntidadePrincipal in bindProxyEntidadePrincipal.BindChavePrimaria)
            {
                if (primeiraPassagemLaco) { primeiraPassagemLaco = false; } else { sql += ", "; }

                // A key column on the bind's own table is read through the principal alias. One on
                // another table is read through that auxiliary table's alias.
                if (pkEntidadePrincipal.NomeTabelaProxy == bindProxyEntidadePrincipal.TabelaProxy)
                {
                    sql += qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + pkEntidadePrincipal.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "EP" + pkEntidadePrincipal.NomeCampoProxy + qualificadorFecha;
                }
                else
                {
                    // The auxiliary must match by table name and also by a non-empty
                    // IdTabelaAuxiliar equal to its IdTabelaParaSQL. With no match, the key column
                    // is left out of the SELECT.
                    var bindAux = bindProxyEntidadePrincipal.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == pkEntidadePrincipal.NomeTabelaProxy && !string.IsNullOrEmpty(pkEntidadePrincipal.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == pkEntidadePrincipal.IdTabelaAuxiliar);

                    if (bindAux != null)
                    {
                        sql += qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + pkEntidadePrincipal.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "EP" + pkEntidadePrincipal.NomeCampoProxy + qualificadorFecha;
                    }
                }
            }

            // Attributes whose column name equals a key column name are skipped because the key
            // loop already selected them. The comparison uses the column name only, not the table.
            foreach (var campoEntidadePrincipal in bindProxyEntidadePrincipal.BindAtributos)
            {
                if (!bindProxyEntidadePrincipal.BindChavePrimaria.Any(pk => pk.NomeCampoProxy == campoEntidadePrincipal.CampoProxy.NomeCampoProxy))
                {
                    if (campoEntidadePrincipal.CampoProxy.NomeTabelaProxy == bindProxyEntidadePrincipal.TabelaProxy)
                    {
                        // Text-like columns are trimmed on both sides. The type is searched
                        // case-insensitively for char, text or string, so varchar(50), NVARCHAR,
                        // ntext and String all match, while INTEGER does not.
                        if (campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                        {
                            sql += ", LTRIM(RTRIM(" + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + qualificadorFecha + ")) AS " + qualificadorAbre + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + qualificadorFecha;
                        }
                        else
                        {
                            sql += ", " + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + qualificadorFecha;
                        }
                    }
                    else
                    {
                        // This is the same auxiliary match as for the keys, by name and by
                        // IdTabelaAuxiliar. An attribute whose auxiliary is not found is dropped
                        // from the SELECT.
                        var bindAux = bindProxyEntidadePrincipal.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == campoEntidadePrincipal.CampoProxy.NomeTabelaProxy && !string.IsNullOrEmpty(campoEntidadePrincipal.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == campoEntidadePrincipal.CampoProxy.IdTabelaAuxiliar);
                        if (bindAux != null)
                        {
                            if (campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                            {
                                sql += ", LTRIM(RTRIM(" + qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + qualificadorFecha + ")) AS " + qualificadorAbre + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + qualificadorFecha;
                            }
                            else
                            {
                                sql += ", " + qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + qualificadorFecha;
                            }
                        }
                    }
                }
            }

            // The linked entity's table is named in the same way, reusing the array variable named
            // for the principal.
            nomeTabelaEntidadePrincipalCompleto = bindProxyEntidadeLigada.TabelaProxy.Split('.');
            string nomeTabelaEntidadeLigada;
            if (nomeTabelaEntidadePrincipalCompleto.Count() == 1)
            {
                nomeTabelaEntidadeLigada = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha;
            }
            else
            {
                nomeTabelaEntidadeLigada = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha + "." + qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[1] + qualificadorFecha;
            }

            // The linked entity's key columns follow, each with a leading comma. Columns on the
            // main table get the EL prefix. Those on an auxiliary table are aliased with the
            // auxiliary's IdTabelaParaSQL plus the column name instead.
            foreach (CampoProxy pkEntidadeLigada in bindProxyEntidadeLigada.BindChavePrimaria)
            {
                if (pkEntidadeLigada.NomeTabelaProxy == bindProxyEntidadeLigada.TabelaProxy)
                {
                    sql += ", " + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + pkEntidadeLigada.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "EL" + pkEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                }
                else
                {
                    var bindAux = bindProxyEntidadeLigada.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == pkEntidadeLigada.NomeTabelaProxy && !string.IsNullOrEmpty(pkEntidadeLigada.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == pkEntidadeLigada.IdTabelaAuxiliar);
                    if (bindAux != null)
                    {
                        sql += ", " + qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + pkEntidadeLigada.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + bindAux.IdTabelaParaSQL + pkEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                    }
                }
            }

            // Linked attributes follow the same key-skip and trimming rules as the principal's.
            // They get EL aliases on the main table and IdTabelaParaSQL-prefixed aliases on
            // auxiliary tables.
            foreach (var campoEntidadeLigada in bindProxyEntidadeLigada.BindAtributos)
            {
                if (!bindProxyEntidadeLigada.BindChavePrimaria.Any(pk => pk.NomeCampoProxy == campoEntidadeLigada.CampoProxy.NomeCampoProxy))
                {
                    if (campoEntidadeLigada.CampoProxy.NomeTabelaProxy == bindProxyEntidadeLigada.TabelaProxy)
                    {
                        if (campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                        {
                            sql += ", LTRIM(RTRIM(" + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + campoEntidadeLigada.CampoProxy.NomeCampoProxy + qualificadorFecha + ")) AS " + qualificadorAbre + "EL" + campoEntidadeLigada.CampoProxy.NomeCampoProxy + qualificadorFecha;
                        }
                        else
                        {
                            sql += ", " + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + campoEntidadeLigada.CampoProxy.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "EL" + campoEntidadeLigada.CampoProxy.NomeCampoProxy + qualificadorFecha;
                        }
                    }
                    else
                    {
                        var bindAux = bindProxyEntidadeLigada.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == campoEntidadeLigada.CampoProxy.NomeTabelaProxy && !string.IsNullOrEmpty(campoEntidadeLigada.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == campoEntidadeLigada.CampoProxy.IdTabelaAuxiliar);
                        if (bindAux != null)
                        {
                            if (campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                            {
                                sql += ", LTRIM(RTRIM(" + qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + campoEntidadeLigada.CampoProxy.NomeCampoProxy + qualificadorFecha + ")) AS " + qualificadorAbre + bindAux.IdTabelaParaSQL + campoEntidadeLigada.CampoProxy.NomeCampoProxy + qualificadorFecha;
                            }
                            else
                            {
                                sql += ", " + qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + campoEntidadeLigada.CampoProxy.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + bindAux.IdTabelaParaSQL + campoEntidadeLigada.CampoProxy.NomeCampoProxy + qualificadorFecha;
                            }
                        }
                    }
                }
            }

            // nomeTabelaLigacao stays empty when the link bind has no table of its own, and that
            // emptiness later picks the join shape. A link with its own table is joined between
            // the two entities. A link without one lets the principal join the linked entity
            // directly through BindConnectionKeysDirect.
            string nomeTabelaLigacao = ""; ;
            if (!String.IsNullOrEmpty(bindProxyLigacao.TabelaProxy))
            {
                nomeTabelaEntidadePrincipalCompleto = bindProxyLigacao.TabelaProxy.Split('.');
                if (nomeTabelaEntidadePrincipalCompleto.Count() == 1)
                {
                    nomeTabelaLigacao = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha;
                }
                else
                {
                    nomeTabelaLigacao = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha + "." + qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[1] + qualificadorFecha;
                }
                // Link key columns are selected only when the link has its own table. They are
                // aliased Lig plus the column name, also when the key lives on an auxiliary table.
                foreach (CampoProxy pkLigacao in bindProxyLigacao.BindChavePrimaria)
                {
                    if (pkLigacao.NomeTabelaProxy == bindProxyLigacao.TabelaProxy)
                    {
                        sql += ", " + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + pkLigacao.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "Lig" + pkLigacao.NomeCampoProxy + qualificadorFecha;
                    }
                    else
                    {
                        var bindAux = bindProxyLigacao.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == pkLigacao.NomeTabelaProxy && !string.IsNullOrEmpty(pkLigacao.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == pkLigacao.IdTabelaAuxiliar);
                        if (bindAux != null)
                        {
                            sql += ", " + qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + pkLigacao.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "Lig" + pkLigacao.NomeCampoProxy + qualificadorFecha;
                        }
                    }
                }
            }
            // Link attributes are processed even when the link has no table. Each one is aliased
            // with the Lig prefix, whichever table it is read from.
            foreach (var campoLigacao in bindProxyLigacao.BindAtributos)
            {
                if (!bindProxyLigacao.BindChavePrimaria.Any(pk => pk.NomeCampoProxy == campoLigacao.CampoProxy.NomeCampoProxy))
                {
                    if (campoLigacao.CampoProxy.NomeTabelaProxy == bindProxyLigacao.TabelaProxy)
                    {
                        if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                        {
                            sql += ", LTRIM(RTRIM(" + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha + ")) AS " + qualificadorAbre + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha;
                        }
                        else
                        {
                            sql += ", " + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha;
                        }
                    }
                    else
                    {
                        var bindAux = bindProxyLigacao.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == campoLigacao.CampoProxy.NomeTabelaProxy && !string.IsNullOrEmpty(campoLigacao.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == campoLigacao.CampoProxy.IdTabelaAuxiliar);
                        if (bindAux != null)
                        {
                            if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                            {
                                sql += ", LTRIM(RTRIM(" + qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha + ")) AS " + qualificadorAbre + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha;
                            }
                            else
                            {
                                sql += ", " + qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha;
                            }
                        }
                        else
                        {
                            // With no link table, a link attribute that is not on a link auxiliary
                            // may sit in the principal's or the linked entity's table, and is read
                            // through that entity's alias. A column on any other table is left
                            // out.
                            if (string.IsNullOrEmpty(bindProxyLigacao.TabelaProxy))
                            {
                                if (campoLigacao.CampoProxy.NomeTabelaProxy == bindProxyEntidadePrincipal.TabelaProxy)
                                {
                                    if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                    {
                                        sql += ", LTRIM(RTRIM(" + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha + ")) AS " + qualificadorAbre + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha;
                                    }
                                    else
                                    {
                                        sql += ", " + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha;
                                    }
                                }
                                else if (campoLigacao.CampoProxy.NomeTabelaProxy == bindProxyEntidadeLigada.TabelaProxy)
                                {
                                    if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                    {
                                        sql += ", LTRIM(RTRIM(" + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha + ")) AS " + qualificadorAbre + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha;
                                    }
                                    else
                                    {
                                        sql += ", " + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha + " AS " + qualificadorAbre + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + qualificadorFecha;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // For Access with a link table, FROM opens two parentheses. One closes after the
            // link's ON and one after the principal's, giving FROM ((linked INNER JOIN link ON
            // (...)) INNER JOIN principal ON (...)). Without a link table there is a single JOIN
            // and no extra parenthesis.
            if (IsCase)
            {
                if (!String.IsNullOrEmpty(nomeTabelaLigacao))
                {
                    sql += " FROM ((";
                }
                else
                {
                    sql += " FROM ";
                }
            }
            else
            {
                sql += " FROM ";
            }

            // The linked entity is the FROM table, named through GetNomeTabelaComSchema. Its
            // auxiliary tables are joined right after it, so their aliases used in the SELECT list
            // are in scope.
            sql += GetNomeTabelaComSchema(nomeTabelaEntidadeLigada, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha;
            sql += GerarJoinsTabelaAuxilar(bindProxyEntidadeLigada, aliasEntidadeLigada, qualificadorAbre, qualificadorFecha, IsCase, configuracaoBaseIntegrada, providerBanco, usuarioNomeado);

            if (!String.IsNullOrEmpty(nomeTabelaLigacao))
            {
                // The linked side's entry is the first one in BindConnectionKeys whose
                // TabelaEntidadeLigada is the linked table. If any of its keys has its link-side
                // column on the link's main table, the link table is joined directly. Otherwise
                // the else branch joins the link's auxiliaries first. A missing entry leaves null,
                // and the next step throws NullReferenceException.
                var conexaoEntidadeLigadaLigacao = bindProxyLigacao.BindConnectionKeys.FirstOrDefault(bin => bin.TabelaEntidadeLigada == bindProxyEntidadeLigada.TabelaProxy);
                if (conexaoEntidadeLigadaLigacao.ConnectionKeys.Select(x => x.CampoLigacao).Select(x => x.NomeTabelaProxy).Contains(bindProxyLigacao.TabelaProxy))
                {
                    sql += " INNER JOIN " + GetNomeTabelaComSchema(nomeTabelaLigacao, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + qualificadorAbre + aliasLigacao + qualificadorFecha + " ON (";

                    // When both ends share a table, two entries name it. The last one is taken for
                    // the linked side, and the principal side later takes the entry with a
                    // different entidadeLigadaID. The main-table test above was made on the first
                    // entry, before this swap.
                    if (entidadesLigadasIguais)
                    {
                        conexaoEntidadeLigadaLigacao = bindProxyLigacao.BindConnectionKeys.LastOrDefault(bin => bin.TabelaEntidadeLigada == bindProxyEntidadeLigada.TabelaProxy);
                    }

                    primeiraPassagemLaco = true;
                    foreach (BindProxyConnectionKeys dr in conexaoEntidadeLigadaLigacao.ConnectionKeys)
                    {
                        if (primeiraPassagemLaco)
                        {
                            primeiraPassagemLaco = false;
                        }
                        else
                        {
                            sql += " AND ";
                        }

                        // A key whose link-side column is on a link auxiliary switches
                        // nomeTabelaLigacao and aliasLigacao to that auxiliary. The bind is found
                        // again by link model name and by the two entity model names in either
                        // order, then the auxiliary by table name. Once switched, the alias stays
                        // for the remaining keys of this loop and is restored only after it.
                        if (dr.CampoLigacao.NomeTabelaProxy != bindProxyLigacao.TabelaProxy)
                        {
                            nomeTabelaLigacao = dr.CampoLigacao.NomeTabelaProxy;
                            aliasLigacao = bindsProxy.Where(bin => bin.NomeObjeto == ligacao.LigacaoModelo.Nome && ((bin.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeB.EntidadeModelo.Nome) || (bin.NomeEntidadeA == ligacao.EntidadeB.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeA.EntidadeModelo.Nome))).FirstOrDefault().BindTabelasAuxiliares.Where(bin => bin.NomeTabela == nomeTabelaLigacao).FirstOrDefault().IdTabelaParaSQL;
                        }

                        // Each key adds linked.column = link.column, with both sides wrapped by
                        // the provider's null function. For MySQL this gives
                        // COALESCE("3f2a9"."Id", '0') = COALESCE("c07de"."IdPessoa", '0'). Keys
                        // are joined with AND.
                        sql += isNullInicio + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + dr.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + isNullFim;
                        sql += " = ";
                        sql += isNullInicio + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + dr.CampoLigacao.NomeCampoProxy + qualificadorFecha + isNullFim;
                    }

                    // After the loop, the link name and alias are rebuilt from the link bind. This
                    // undoes any switch to an auxiliary made inside the loop, so the joins that
                    // follow use the link's main alias.
                    nomeTabelaEntidadePrincipalCompleto = bindProxyLigacao.TabelaProxy.Split('.');
                    if (nomeTabelaEntidadePrincipalCompleto.Count() == 1)
                    {
                        nomeTabelaLigacao = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha;
                    }
                    else
                    {
                        nomeTabelaLigacao = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha + "." + qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[1] + qualificadorFecha;
                    }

                    aliasLigacao = bindProxyLigacao.ObjetoID.ToString().Substring(0, 5);

                    // The principal and linked aliases were already prefixed when built, and a
                    // prefixed alias no longer parses as int. These re-checks therefore leave them
                    // unchanged; only the rebuilt link alias can gain the prefix here.
                    val = 0;
                    if (int.TryParse(aliasEntidadePrincipal, out val))
                    {
                        aliasEntidadePrincipal = "a" + aliasEntidadePrincipal;
                    }

                    if (int.TryParse(aliasEntidadeLigada, out val))
                    {
                        aliasEntidadeLigada = "a" + aliasEntidadeLigada;
                    }

                    if (int.TryParse(aliasLigacao, out val))
                    {
                        aliasLigacao = "a" + aliasLigacao;
                    }
                    // This closes the ON parenthesis and, for Access, the first of the two
                    // parentheses opened after FROM.
                    if (IsCase)
                    {
                        sql += "))";
                    }
                    else
                    {
                        sql += ")";
                    }

                    // The link's auxiliary tables are joined after the link table itself, under
                    // the link's main alias.
                    sql += GerarJoinsTabelaAuxilar(bindProxyLigacao, aliasLigacao, qualificadorAbre, qualificadorFecha, IsCase, configuracaoBaseIntegrada, providerBanco, usuarioNomeado);

                    sql += " INNER JOIN " + GetNomeTabelaComSchema(nomeTabelaEntidadePrincipal, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + " ON (";
                    // The principal side's entry must name the principal table and carry a
                    // different entidadeLigadaID than the linked side's entry. That keeps the two
                    // apart when both ends use one table. A missing entry throws
                    // NullReferenceException when its keys are read.
                    var conexaoEntidadePrincipalLigacao = bindProxyLigacao.BindConnectionKeys.FirstOrDefault(bin => bin.TabelaEntidadeLigada == bindProxyEntidadePrincipal.TabelaProxy && bin.entidadeLigadaID != conexaoEntidadeLigadaLigacao.entidadeLigadaID);

                    primeiraPassagemLaco = true;
                    foreach (BindProxyConnectionKeys dr in conexaoEntidadePrincipalLigacao.ConnectionKeys)
                    {
                        if (primeiraPassagemLaco)
                        {
                            primeiraPassagemLaco = false;
                        }
                        else
                        {
                            sql += " AND ";
                        }

                        if (dr.CampoLigacao.NomeTabelaProxy != bindProxyLigacao.TabelaProxy)
                        {
                            nomeTabelaLigacao = dr.CampoLigacao.NomeTabelaProxy;
                            aliasLigacao = bindsProxy.Where(bin => bin.NomeObjeto == ligacao.LigacaoModelo.Nome && ((bin.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeB.EntidadeModelo.Nome) || (bin.NomeEntidadeA == ligacao.EntidadeB.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeA.EntidadeModelo.Nome))).FirstOrDefault().BindTabelasAuxiliares.Where(bin => bin.NomeTabela == nomeTabelaLigacao).FirstOrDefault().IdTabelaParaSQL;
                        }

                        // Here the link column comes first: link.column = principal.column. It
                        // uses the same null wrapping and the same switch to an auxiliary alias
                        // for link columns that are off the main table.
                        sql += isNullInicio + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + dr.CampoLigacao.NomeCampoProxy + qualificadorFecha + isNullFim;
                        sql += " = ";
                        sql += isNullInicio + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + dr.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + isNullFim;
                    }
                    // The link name and alias are restored again, so nothing after this join sees
                    // an auxiliary alias left over from the loop.
                    nomeTabelaEntidadePrincipalCompleto = bindProxyLigacao.TabelaProxy.Split('.');
                    if (nomeTabelaEntidadePrincipalCompleto.Count() == 1)
                    {
                        nomeTabelaLigacao = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha;
                    }
                    else
                    {
                        nomeTabelaLigacao = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha + "." + qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[1] + qualificadorFecha;
                    }

                    aliasLigacao = bindProxyLigacao.ObjetoID.ToString().Substring(0, 5);

                    val = 0;
                    if (int.TryParse(aliasEntidadePrincipal, out val))
                    {
                        aliasEntidadePrincipal = "a" + aliasEntidadePrincipal;
                    }

                    if (int.TryParse(aliasEntidadeLigada, out val))
                    {
                        aliasEntidadeLigada = "a" + aliasEntidadeLigada;
                    }

                    if (int.TryParse(aliasLigacao, out val))
                    {
                        aliasLigacao = "a" + aliasLigacao;
                    }

                    // This closes the principal's ON and, for Access, the second parenthesis from
                    // FROM, which balances the two opened there.
                    if (IsCase)
                    {
                        sql += "))";
                    }
                    else
                    {
                        sql += ")";
                    }

                    sql += GerarJoinsTabelaAuxilar(bindProxyEntidadePrincipal, aliasEntidadePrincipal, qualificadorAbre, qualificadorFecha, IsCase, configuracaoBaseIntegrada, providerBanco, usuarioNomeado);
                }
                else
                {
                    // In this branch, each link auxiliary table holding a key column gets one INNER
                    // JOIN to the linked entity, appended to sql right away. The join of the
                    // link's main table to that auxiliary table is collected in
                    // strInnerJoinConsult and appended after the loop.
                    primeiraPassagemLaco = true;
                    string strInnerJoinConsult = " INNER JOIN " + GetNomeTabelaComSchema(nomeTabelaLigacao, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + qualificadorAbre + aliasLigacao + qualificadorFecha + " ON (";
                    // auxiliaresJuntadas maps the unquoted auxiliary table name, as given by
                    // CampoLigacao.NomeTabelaProxy, to the alias it was joined under.
                    var auxiliaresJuntadas = new Dictionary<string, string>();
                    // Here conexaoEntidadeLigadaLigacao is the first matching entry. No swap to
                    // the last entry is made in this branch when entidadesLigadasIguais is set.
                    foreach (BindProxyConnectionKeys dr in conexaoEntidadeLigadaLigacao.ConnectionKeys)
                    {
                        if (primeiraPassagemLaco)
                        {
                            primeiraPassagemLaco = false;
                        }
                        else
                        {
                            // " AND " is written to strInnerJoinConsult, which collects the link's
                            // ON conditions; each INNER JOIN written to sql closes its own ON.
                            strInnerJoinConsult += " AND ";
                        }

                        if (auxiliaresJuntadas.ContainsKey(dr.CampoLigacao.NomeTabelaProxy))
                        {
                            // A further key on an auxiliary table already joined is compared in
                            // the link's ON, so the table is not joined twice under one alias.
                            strInnerJoinConsult += isNullInicio + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + dr.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + isNullFim;
                            strInnerJoinConsult += " = ";
                            strInnerJoinConsult += isNullInicio + qualificadorAbre + auxiliaresJuntadas[dr.CampoLigacao.NomeTabelaProxy] + qualificadorFecha + "." + qualificadorAbre + dr.CampoLigacao.NomeCampoProxy + qualificadorFecha + isNullFim;
                        }
                        else if (nomeTabelaLigacao != qualificadorAbre + dr.CampoLigacao.NomeTabelaProxy + qualificadorFecha)
                        {
                            nomeTabelaLigacao = dr.CampoLigacao.NomeTabelaProxy;
                            // The auxiliary is found on the bind whose NomeObjeto is the link
                            // model name and whose entity names match the link's two ends in
                            // either order, then by table name. Its IdTabelaParaSQL becomes the
                            // join alias and is remembered in auxiliaresJuntadas.
                            var bindAuxEntidadeLigada = bindsProxy.Where(bin => bin.NomeObjeto == ligacao.LigacaoModelo.Nome && ((bin.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeB.EntidadeModelo.Nome) || (bin.NomeEntidadeA == ligacao.EntidadeB.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeA.EntidadeModelo.Nome))).FirstOrDefault().BindTabelasAuxiliares.Where(bin => bin.NomeTabela == nomeTabelaLigacao).FirstOrDefault();
                            aliasLigacao = bindAuxEntidadeLigada.IdTabelaParaSQL;
                            auxiliaresJuntadas[nomeTabelaLigacao] = aliasLigacao;
                            // relacaoAux supplies the column pair that ties the link's main table
                            // to this auxiliary. NomeCampoTabelaPrincipal is the link-side column
                            // and NomeCampoTabelaLigada the auxiliary-side column, used in the
                            // link's ON collected below.
                            var relacaoAux = bindAuxEntidadeLigada.ChavesConexao.FirstOrDefault(x => x.NomeTabelaLigada == nomeTabelaLigacao);
                            // The auxiliary is joined straight to the linked entity with
                            // linked.column = auxiliary.column, and its ON is closed at once with
                            // ") ".
                            sql += " INNER JOIN " + GetNomeTabelaComSchema(nomeTabelaLigacao, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + qualificadorAbre + aliasLigacao + qualificadorFecha + " ON (";
                            sql += isNullInicio + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + dr.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + isNullFim;
                            sql += " = ";
                            sql += isNullInicio + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + dr.CampoLigacao.NomeCampoProxy + qualificadorFecha + isNullFim + ") ";

                            // The link-side comparison uses the five-character Guid alias, with
                            // the "a" prefix when it parses as an integer.
                            aliasLigacao = bindProxyLigacao.ObjetoID.ToString().Substring(0, 5);
                            if (int.TryParse(aliasLigacao, out val))
                            {
                                aliasLigacao = "a" + aliasLigacao;
                            }
                            strInnerJoinConsult += isNullInicio + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + relacaoAux.NomeCampoTabelaPrincipal + qualificadorFecha + isNullFim;
                            strInnerJoinConsult += " = ";
                            strInnerJoinConsult += isNullInicio + qualificadorAbre + bindAuxEntidadeLigada.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + relacaoAux.NomeCampoTabelaLigada + qualificadorFecha + isNullFim;
                        }
                        else
                        {
                            // A key on the link's main table itself appends its comparison,
                            // linked.column = link.column, directly to sql, ending with ") ".
                            sql += isNullInicio + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + dr.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + isNullFim;
                            sql += " = ";
                            sql += isNullInicio + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + dr.CampoLigacao.NomeCampoProxy + qualificadorFecha + isNullFim + ") ";
                        }

                        // At the end of every key, the link alias and name are restored.
                        // nomeTabelaEntidadePrincipalCompleto still holds the link table's parts
                        // from the split made when nomeTabelaLigacao was first set. So for each
                        // key, the test above compares against the link's main table.
                        aliasLigacao = bindProxyLigacao.ObjetoID.ToString().Substring(0, 5);
                        if (nomeTabelaEntidadePrincipalCompleto.Count() == 1)
                        {
                            nomeTabelaLigacao = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha;
                        }
                        else
                        {
                            nomeTabelaLigacao = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha + "." + qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[1] + qualificadorFecha;
                        }

                        val = 0;
                        if (int.TryParse(aliasLigacao, out val))
                        {
                            aliasLigacao = "a" + aliasLigacao;
                        }
                    }

                    // The link's main table is joined only after all auxiliary joins, because its
                    // ON refers to the auxiliary aliases, and an ON can only use tables joined
                    // before it.
                    if (!String.IsNullOrEmpty(strInnerJoinConsult)) { sql += strInnerJoinConsult + ") "; }

                    // Then the principal joins the link as in the branch above. It uses the entry
                    // whose entidadeLigadaID differs from the linked side's.
                    sql += " INNER JOIN " + GetNomeTabelaComSchema(nomeTabelaEntidadePrincipal, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + " ON (";
                    var conexaoEntidadePrincipalLigacao = bindProxyLigacao.BindConnectionKeys.FirstOrDefault(bin => bin.TabelaEntidadeLigada == bindProxyEntidadePrincipal.TabelaProxy && bin.entidadeLigadaID != conexaoEntidadeLigadaLigacao.entidadeLigadaID);

                    primeiraPassagemLaco = true;
                    foreach (BindProxyConnectionKeys dr in conexaoEntidadePrincipalLigacao.ConnectionKeys)
                    {
                        if (primeiraPassagemLaco)
                        {
                            primeiraPassagemLaco = false;
                        }
                        else
                        {
                            sql += " AND ";
                        }

                        if (dr.CampoLigacao.NomeTabelaProxy != bindProxyLigacao.TabelaProxy)
                        {
                            nomeTabelaLigacao = dr.CampoLigacao.NomeTabelaProxy;
                            // A link column on an auxiliary again takes that auxiliary's alias for
                            // the remaining keys of this loop, until the reset that follows.
                            aliasLigacao = bindsProxy.Where(bin => bin.NomeObjeto == ligacao.LigacaoModelo.Nome && ((bin.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeB.EntidadeModelo.Nome) || (bin.NomeEntidadeA == ligacao.EntidadeB.EntidadeModelo.Nome && bin.NomeEntidadeB == ligacao.EntidadeA.EntidadeModelo.Nome))).FirstOrDefault().BindTabelasAuxiliares.Where(bin => bin.NomeTabela == nomeTabelaLigacao).FirstOrDefault().IdTabelaParaSQL;
                        }

                        sql += isNullInicio + qualificadorAbre + aliasLigacao + qualificadorFecha + "." + qualificadorAbre + dr.CampoLigacao.NomeCampoProxy + qualificadorFecha + isNullFim;
                        sql += " = ";
                        sql += isNullInicio + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + dr.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + isNullFim;
                    }

                    nomeTabelaEntidadePrincipalCompleto = bindProxyLigacao.TabelaProxy.Split('.');
                    if (nomeTabelaEntidadePrincipalCompleto.Count() == 1)
                    {
                        nomeTabelaLigacao = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha;
                    }
                    else
                    {
                        nomeTabelaLigacao = qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[0] + qualificadorFecha + "." + qualificadorAbre + nomeTabelaEntidadePrincipalCompleto[1] + qualificadorFecha;
                    }

                    aliasLigacao = bindProxyLigacao.ObjetoID.ToString().Substring(0, 5);

                    val = 0;
                    if (int.TryParse(aliasEntidadePrincipal, out val))
                    {
                        aliasEntidadePrincipal = "a" + aliasEntidadePrincipal;
                    }

                    if (int.TryParse(aliasEntidadeLigada, out val))
                    {
                        aliasEntidadeLigada = "a" + aliasEntidadeLigada;
                    }

                    if (int.TryParse(aliasLigacao, out val))
                    {
                        aliasLigacao = "a" + aliasLigacao;
                    }
                    // This closes the principal's ON and, for Access, one more parenthesis from
                    // FROM.
                    if (IsCase)
                    {
                        sql += "))";
                    }
                    else
                    {
                        sql += ")";
                    }

                    sql += GerarJoinsTabelaAuxilar(bindProxyEntidadePrincipal, aliasEntidadePrincipal, qualificadorAbre, qualificadorFecha, IsCase, configuracaoBaseIntegrada, providerBanco, usuarioNomeado);
                }
            }
            else
            {
                // Without a link table, the principal is joined straight to the linked entity by
                // the direct key pairs stored on the link bind.
                sql += " INNER JOIN " + GetNomeTabelaComSchema(nomeTabelaEntidadePrincipal, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + " ON (";
                BindProxyConnectionDirect conexao;
                // The direct entry is chosen by the linked side. When the principal is EntidadeA,
                // it is the entry whose B table and entidadeBID are the linked bind's; otherwise
                // it is the one whose A table and entidadeAID are. A missing entry throws an
                // Exception with a localized message about the model's link configuration.
                if (entidade.EntidadeModelo.Nome == ligacao.EntidadeA.EntidadeModelo.Nome)
                {
                    conexao = bindProxyLigacao.BindConnectionKeysDirect.FirstOrDefault(bin => bin.TabelaEntidadeB == bindProxyEntidadeLigada.TabelaProxy && bin.entidadeBID == bindProxyEntidadeLigada.ObjetoID);
                }
                else
                {
                    conexao = bindProxyLigacao.BindConnectionKeysDirect.FirstOrDefault(bin => bin.TabelaEntidadeA == bindProxyEntidadeLigada.TabelaProxy && bin.entidadeAID == bindProxyEntidadeLigada.ObjetoID);
                }
                if (conexao == null)
                {
                    throw new Exception(Languages.Lang.Message("Erro_ao_recuperar_chaves_estrangeiras_Verifique_a_configuracao_das_ligacoes_do_modelo"));
                }
                primeiraPassagemLaco = true;
                foreach (BindProxyConnectionKeyDirect dr in conexao.ConnectionKeysDirect)
                {
                    if (primeiraPassagemLaco)
                    {
                        primeiraPassagemLaco = false;
                    }
                    else
                    {
                        sql += " AND ";
                    }

                    // Each pair is written principal side first. When the principal is EntidadeB
                    // the columns are swapped, giving principal.CampoEntidadeB =
                    // linked.CampoEntidadeA.
                    if (entidade.EntidadeModelo.Nome == ligacao.EntidadeA.EntidadeModelo.Nome)
                    {
                        sql += isNullInicio + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + dr.CampoEntidadeA.NomeCampoProxy + qualificadorFecha + isNullFim;
                        sql += " = ";
                        sql += isNullInicio + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + dr.CampoEntidadeB.NomeCampoProxy + qualificadorFecha + isNullFim;
                    }
                    else
                    {
                        sql += isNullInicio + qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + dr.CampoEntidadeB.NomeCampoProxy + qualificadorFecha + isNullFim;
                        sql += " = ";
                        sql += isNullInicio + qualificadorAbre + aliasEntidadeLigada + qualificadorFecha + "." + qualificadorAbre + dr.CampoEntidadeA.NomeCampoProxy + qualificadorFecha + isNullFim;
                    }

                }
                // Both providers close only the ON here, because FROM opened no extra parenthesis
                // in this shape.
                if (IsCase)
                {
                    sql += ")";
                }
                else
                {
                    sql += ")";
                }

                sql += GerarJoinsTabelaAuxilar(bindProxyEntidadePrincipal, aliasEntidadePrincipal, qualificadorAbre, qualificadorFecha, IsCase, configuracaoBaseIntegrada, providerBanco, usuarioNomeado);
            }

            // WHERE is appended before it is known whether any group will be kept. If none is
            // kept, the method returns the empty string and the text built so far is dropped.
            sql += " WHERE ";
            string textoWhere = string.Empty;
            primeiraPassagemLaco = true;
            foreach (var entidadeComIdProxy in entidadesComIdBindProxy)
            {
                string sqlParteWhere = string.Empty;
                List<ProxyIdentificador> identificadoresPrincipais = new List<ProxyIdentificador>();
                // Each dictionary entry contributes the entity's integrated-base identifiers whose
                // IdBindProxy equals the entry's value. An entry with none adds no group and no
                // OR.
                identificadoresPrincipais = (from ids in entidadeComIdProxy.Key.Entidade.GetIdsBasesIntegradas() where ids.IdBindProxy == entidadeComIdProxy.Value select ids).ToList();

                if (identificadoresPrincipais != null && identificadoresPrincipais.Any())
                {
                    // The OR is decided before the group is known to be kept. If a group is
                    // discarded before any group was kept, the flag is set back.
                    if (primeiraPassagemLaco) { primeiraPassagemLaco = false; } else { sqlParteWhere += " OR "; }
                    sqlParteWhere += "(";

                    var primeiraPassagemLacoPK = true;
                    // The key fields of the first identifier serve as the template. For each
                    // field, the values of all identifiers in the group are gathered into one IN
                    // list, looked up by field name in each identifier.
                    foreach (var pkEntidade in identificadoresPrincipais.FirstOrDefault().ChavePrimariaProxy)
                    {
                        // The field's type is looked up on the principal bind and decides whether
                        // the values are quoted.
                        string tipoCampoChave = RetornaTipoDeCampoKey(pkEntidade.Campo, bindProxyEntidadePrincipal);

                        if (primeiraPassagemLacoPK) { primeiraPassagemLacoPK = false; } else { sqlParteWhere += " AND "; }

                        string nomeTabela = bindProxyEntidadePrincipal.TabelaProxy;

                        // Values are quoted unless the lower-cased type contains one of the
                        // numeric or boolean names tested below, or equals int exactly. INTEGER
                        // and numeric(10,2) go out unquoted as 42, while varchar(20) and date go
                        // out as '42'.
                        string composicaoAspas = "'";

                        //Aspas
                        if (
                            tipoCampoChave.ToLower().Contains("integer") ||
                            tipoCampoChave.ToLower().Contains("tinyint") ||
                            tipoCampoChave.ToLower().Contains("smallint") ||
                            tipoCampoChave.ToLower().Contains("counter") ||
                            tipoCampoChave.ToLower().Contains("bigint") ||
                            tipoCampoChave.ToLower().Contains("decimal") ||
                            tipoCampoChave.ToLower().Contains("float") ||
                            tipoCampoChave.ToLower().Contains("single") ||
                            tipoCampoChave.ToLower().Contains("double") ||
                            tipoCampoChave.ToLower().Contains("numeric") ||
                            tipoCampoChave.ToLower().Contains("currency") ||
                            tipoCampoChave.ToLower().Contains("boolean") ||
                            tipoCampoChave.ToLower().Contains("real") ||
                            tipoCampoChave.ToLower() == "int")
                        {
                            composicaoAspas = "";
                        }

                        // A key on the principal's main table is filtered through the principal
                        // alias.
                        if (pkEntidade.Tabela == nomeTabela)
                        {
                            // The choice between the IN list and the empty-key test rests only on
                            // the first identifier's value for this field. Each value goes through
                            // RelatorioSELECT.TratarApostrofos with the provider and !IsCase, then
                            // is wrapped in the quotes chosen above. Ids 7 and 9 on an int key
                            // give "a1234x"."Id" IN (7, 9).
                            if (!string.IsNullOrEmpty(pkEntidade.Valor))
                            {
                                sqlParteWhere += qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + pkEntidade.Campo + qualificadorFecha + " IN (";
                                var primeiroIdentificador = true;
                                identificadoresPrincipais.ForEach(identificador =>
                                {
                                    if (primeiroIdentificador) { primeiroIdentificador = false; } else { sqlParteWhere += ", "; }
                                    sqlParteWhere += composicaoAspas + RelatorioSELECT.TratarApostrofos(identificador.ChavePrimariaProxy.FirstOrDefault(pkEnt => pkEnt.Campo == pkEntidade.Campo).Valor, providerBanco, !IsCase) + composicaoAspas;
                                });
                                sqlParteWhere += ")";
                            }
                            else
                            {
                                // An empty key value matches rows whose column is either the empty
                                // string or NULL.
                                sqlParteWhere += "(";
                                sqlParteWhere += qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + pkEntidade.Campo + qualificadorFecha + " = '' OR ";
                                sqlParteWhere += qualificadorAbre + aliasEntidadePrincipal + qualificadorFecha + "." + qualificadorAbre + pkEntidade.Campo + qualificadorFecha + " IS NULL";
                                sqlParteWhere += ")";
                            }
                        }
                        else
                        {
                            // The auxiliary table is looked up on the principal bind, whichever
                            // side of the link the principal entity is on.
                            BindProxyTabelaAuxiliar bindAux = bindProxyEntidadePrincipal.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == pkEntidade.Tabela);

                            // Here the auxiliary is matched by table name alone, without the
                            // IdTabelaAuxiliar test used for the SELECT list, so the first
                            // auxiliary with that name is taken.
                            if (bindAux != null)
                            {
                                if (!string.IsNullOrEmpty(pkEntidade.Valor))
                                {
                                    sqlParteWhere += qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + pkEntidade.Campo + qualificadorFecha + " IN (";
                                    bool primeiroIdentificador = true;
                                    identificadoresPrincipais.ForEach(identificador =>
                                    {
                                        if (primeiroIdentificador) { primeiroIdentificador = false; } else { sqlParteWhere += ", "; }
                                        sqlParteWhere += composicaoAspas + RelatorioSELECT.TratarApostrofos(identificador.ChavePrimariaProxy.FirstOrDefault(pk => pk.Campo == pkEntidade.Campo).Valor, providerBanco, !IsCase) + composicaoAspas;
                                    });
                                    sqlParteWhere += ")";
                                }
                                else
                                {
                                    sqlParteWhere += "(";
                                    sqlParteWhere += qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + pkEntidade.Campo + qualificadorFecha + " = '' OR ";
                                    sqlParteWhere += qualificadorAbre + bindAux.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + pkEntidade.Campo + qualificadorFecha + " IS NULL";
                                    sqlParteWhere += ")";
                                }
                            }
                            else
                            {
                                // A key on a table the principal bind cannot resolve discards the
                                // whole group. sqlParteWhere is emptied so none of it is kept, and
                                // break leaves the key loop for this entry.
                                sqlParteWhere = string.Empty;
                                primeiraPassagemLaco = textoWhere == string.Empty;
                                break;
                            }
                        }
                    }

                    if (sqlParteWhere != string.Empty)
                    {
                        // Each kept group closes its own parenthesis. Two entries with ids 7 and 9
                        // give (x.Id IN (7))  OR (x.Id IN (9)) in textoWhere.
                        textoWhere += sqlParteWhere + ") ";
                    }
                }
            }

            // The outer parenthesis keeps the OR-ed groups together, so conditions appended later
            // with AND apply to all of them. With no group at all, the method returns the empty
            // string, not null.
            if (textoWhere != string.Empty)
            {
                sql += "(" + textoWhere + ")";
            }
            else
            {
                return "";
            }

            // Only selected conditions are taken. They are matched by exact runtime type (Entidade
            // or Ligacao, not subclasses) and by model name against the linked bind's or the link
            // bind's NomeObjeto, so only conditions on the linked entity and on the link apply.
            if (explodirComCondicoes)
            {
                //Condições de Explodir Entidade
                var condicoesEntidade = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoCampo && con.Objeto.GetType() == typeof(Entidade)).Where(con => ((Entidade)con.Objeto).EntidadeModelo.Nome == bindProxyEntidadeLigada.NomeObjeto).ToList();
                var condicoesLigacao = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoCampo && con.Objeto.GetType() == typeof(Ligacao)).Where(con => ((Ligacao)con.Objeto).LigacaoModelo.Nome == bindProxyLigacao.NomeObjeto).ToList();

                // primeiraCond is shared by the entity and link field conditions. Both sets go
                // into one parenthesized group, opened with " AND (" by whichever condition comes
                // first.
                bool primeiraCond = true;

                foreach (PesquisaVisualCondicao cond in condicoesEntidade)
                {
                    // The connector is lower-cased. Null, empty, e or and join with AND; ou or or
                    // join with OR. The first condition's connector is not used, since that
                    // condition always follows " AND (".
                    string eOu = cond.EOu?.ToLower();
                    if (primeiraCond)
                    {
                        sql += " AND (";
                        primeiraCond = false;
                    }
                    else if (string.IsNullOrEmpty(eOu) || eOu == "e" || eOu == "and")
                    {
                        sql += " AND ";
                    }
                    else if (eOu == "ou" || eOu == "or")
                    {
                        sql += " OR ";
                    }

                    // The entity conditions' text is built with the linked bind, and the link
                    // conditions' text with the link bind.
                    sql += GerarCondicaoParaObjetosBasesIntegradas(bindProxyEntidadeLigada, cond, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, IsCase);
                }
                foreach (PesquisaVisualCondicao cond in condicoesLigacao)
                {
                    string eOu = cond.EOu?.ToLower();
                    if (primeiraCond)
                    {
                        sql += " AND (";
                        primeiraCond = false;
                    }
                    else if (string.IsNullOrEmpty(eOu) || eOu == "e" || eOu == "and")
                    {
                        sql += " AND ";
                    }
                    else if (eOu == "ou" || eOu == "or")
                    {
                        sql += " OR ";
                    }

                    sql += GerarCondicaoParaObjetosBasesIntegradas(bindProxyLigacao, cond, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, IsCase);
                }

                // The group is closed only if it was opened, so with no field conditions nothing
                // is added.
                if (!primeiraCond)
                {
                    sql += ")";
                }
                //Condições de Contagem Entidade
                var CondicoesContagemGeralEntidade = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoContagem && con.Objeto.GetType() == typeof(Entidade)).Where(con => ((Entidade)con.Objeto).EntidadeModelo.Nome == bindProxyEntidadeLigada.NomeObjeto).ToList();
                var CondicoesContagemGeralLigacao = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoContagem && con.Objeto.GetType() == typeof(Ligacao)).Where(con => ((Ligacao)con.Objeto).LigacaoModelo.Nome == bindProxyLigacao.NomeObjeto).ToList();

                // Each count condition on the linked entity is ANDed as a subquery. The subquery
                // is built with all field conditions from both sides, joined by Union so each
                // condition appears once.
                foreach (var con in CondicoesContagemGeralEntidade)
                {
                    sql += " AND ";
                    List<Tuple<string, string>> substituicoes = new List<Tuple<string, string>>();
                    string subQuery = GerarCondicaoDeContagemParaEntidadeBasesIntegradas(entidadeLigada, entidade, ligacao, con, condicoesEntidade.Union(condicoesLigacao).ToList(), bindsProxy, qualificadorAbre, qualificadorFecha, IsCase, substituicoes);

                    // The pairs in substituicoes are applied to all of sql built so far, including
                    // the SELECT list, joins and WHERE, before the subquery is appended. The
                    // subquery's own text is therefore not affected, and each Replace changes
                    // every occurrence of Item1.
                    foreach (var substituicao in substituicoes)
                    {
                        sql = sql.Replace(substituicao.Item1, substituicao.Item2);
                    }
                    sql += subQuery;
                }
                // Count conditions on the link are ANDed in the same way. They also receive the
                // null-wrapping pieces and no replacement list.
                foreach (var con in CondicoesContagemGeralLigacao)
                {
                    sql += " AND ";
                    sql += GerarCondicaoDeContagemParaLigacaoBasesIntegradas(entidadeLigada, entidade, ligacao, con, condicoesEntidade.Union(condicoesLigacao).ToList(), bindsProxy, qualificadorAbre, qualificadorFecha, IsCase, isNullInicio, isNullFim);
                }
                //Condições de Soma Entidade
                var CondicoesSomaGeralEntidade = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoSoma && con.Objeto.GetType() == typeof(Entidade)).Where(con => ((Entidade)con.Objeto).EntidadeModelo.Nome == bindProxyEntidadeLigada.NomeObjeto).ToList();
                var CondicoesSomaGeralLigacao = App.CondicoesExplodir.Where(con => con.Selecionado && con.Tipo == TipoCondicaoPesquisa.CondicaoSoma && con.Objeto.GetType() == typeof(Ligacao)).Where(con => ((Ligacao)con.Objeto).LigacaoModelo.Nome == bindProxyLigacao.NomeObjeto).ToList();
                // Sum conditions are passed as one list per side, and no " AND " is written here,
                // so the helper's text is appended exactly as returned.
                if (CondicoesSomaGeralEntidade.Any())
                {
                    sql += GerarCondicaoDeSomaParaEntidadeBasesIntegradas(entidadeLigada, entidade, ligacao, CondicoesSomaGeralEntidade, condicoesEntidade.Union(condicoesLigacao).ToList(), bindsProxy, qualificadorAbre, qualificadorFecha, IsCase, isNullInicio, isNullFim);
                }
                if (CondicoesSomaGeralLigacao.Any())
                {
                    sql += GerarCondicaoDeSomaParaLigacaoBasesIntegradas(entidadeLigada, entidade, ligacao, CondicoesSomaGeralLigacao, condicoesEntidade.Union(condicoesLigacao).ToList(), bindsProxy, qualificadorAbre, qualificadorFecha, IsCase, isNullInicio, isNullFim);
                }
            }

            return sql;
        }
        #endregion
    }
}
