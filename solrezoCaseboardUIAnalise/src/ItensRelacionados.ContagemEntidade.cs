/*
 * Builds a SQL condition that is true for records of the linked entity whose number of related
 * records satisfies a count comparison, where entities and links are stored in proxy tables. For
 * each primary-key field of the linked entity's bind, it writes an IN test over a derived table.
 * That table joins the linked entity to the counted entity, either through the link's own table or
 * through direct key pairs, and is filtered by the field conditions of both entities and of the
 * link. It is then grouped and counted per key. The count operator and value pass through
 * ObterOperadorDeContagem and ObterValorDeContagem before reaching the HAVING clause. Alongside
 * the returned text, it appends search-and-replacement pairs to a caller-supplied list, and when
 * both entities share one model it adds OR branches so a self-link matches in either direction.
 */
using System;
using _solrezo.Caseboard.Entities;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados
    {
        /// <summary>
        /// Preconditions: bindsProxy must hold binds for both entities and for the link, because
        /// their ObjetoID and TabelaProxy are read with no null check. qualificadorAbre and
        /// qualificadorFecha wrap every alias and column name. bancoAccess adds the parentheses
        /// that Access needs around chained joins.
        /// </summary>
        private static string GerarCondicaoDeContagemParaEntidadeBasesIntegradas(Entidade entidadeComContagem, Entidade entidadeLigada, Ligacao ligacao, PesquisaVisualCondicao condicaoDeContagem, List<PesquisaVisualCondicao> condicoesDeCampo, List<BindProxyItem> bindsProxy, string qualificadorAbre, string qualificadorFecha, bool bancoAccess, List<Tuple<string, string>> camposParaFazerOReplace)
        {
            string camposDeEntidadeLigadaAEntidade = "";
            string connectionKeys = "";
            string croscondition1 = "";
            string croscondition2 = "";
            string croscondition4 = "";
            // Sender holds the linked side's first connection column and Receiver the counted
            // side's. They feed the cross conditions and the self-link exclusion, and Receiver is
            // also set in the direct-join branch.
            string bindEntidadeAChave_EntidadeSender_ConnectionSender = "";
            string bindEntidadeAChave_EntidadeSender_ConnectionReceiver = "";

            BindProxyItem bindEntidadeA = null;
            BindProxyItem bindEntidadeB = null;

            //Se as entidades forem iguais, procura a ligação pelo modelo
            if (entidadeComContagem.EntidadeModelo.Nome == entidadeLigada.EntidadeModelo.Nome)
            {
                // When both entities share a model, the first bind with that name goes to the
                // counted entity and the last to the linked one, so two binds of that model give
                // the two sides different tables and aliases.
                bindEntidadeA = bindsProxy.Where(bin => bin.NomeObjeto == entidadeComContagem.EntidadeModelo.Nome).FirstOrDefault();
                bindEntidadeB = bindsProxy.Where(bin => bin.NomeObjeto == entidadeLigada.EntidadeModelo.Nome).LastOrDefault();
            }
            else
            {
                bindEntidadeA = bindsProxy.Where(bin => bin.NomeObjeto == entidadeComContagem.EntidadeModelo.Nome).FirstOrDefault();
                bindEntidadeB = bindsProxy.Where(bin => bin.NomeObjeto == entidadeLigada.EntidadeModelo.Nome).FirstOrDefault();
            }

            // The link bind must match the link model name and both entity model names in either
            // order, because the bind may store its ends reversed relative to ligacao.
            BindProxyItem bindLigacao = bindsProxy.Where(bin => bin.NomeObjeto == ligacao.LigacaoModelo.Nome &&
                                        ((bin.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome &&
                                        bin.NomeEntidadeB == ligacao.EntidadeB.EntidadeModelo.Nome)
                                        ||
                                        (bin.NomeEntidadeA == ligacao.EntidadeB.EntidadeModelo.Nome &&
                                        bin.NomeEntidadeB == ligacao.EntidadeA.EntidadeModelo.Nome))).FirstOrDefault();

            // Aliases are the first five characters of each bind's ObjetoID text. The replacement
            // pairs built below contain these aliases, so their search text only matches a query
            // written with the same aliases.
            string aliasDasTabelas = bindEntidadeA.ObjetoID.ToString().Substring(0, 5);
            string aliasDasTabelasEB = bindEntidadeB.ObjetoID.ToString().Substring(0, 5);
            string aliasDasTabelasLigadas = bindLigacao.ObjetoID.ToString().Substring(0, 5);

            string tabelaEntidadeA = bindEntidadeA.TabelaProxy;
            string tabelaEntidadeB = bindEntidadeB.TabelaProxy;
            string tabelaLigacao = bindLigacao.TabelaProxy;



            bool first = true;
            // One IN test is built per primary-key field of the linked entity's bind, and the
            // tests are joined by AND; an empty key list makes the method return an empty string.
            foreach (CampoProxy idCampoContagem in bindEntidadeB.BindChavePrimaria)
            {
                if (first)
                    first = false;
                else
                    camposDeEntidadeLigadaAEntidade += " AND ";
                // Alias of the derived table that the outer SELECT groups and counts.
                string nome1AS = qualificadorAbre + "idEsperado" + qualificadorFecha;

                // With qualifiers [ and ], key field Id, operator > and value 2, the finished test
                // reads [alias].[Id] IN (SELECT [idEsperado].[Id] FROM (SELECT [alias].[Id] FROM
                // ... ) AS [idEsperado] GROUP BY [idEsperado].[Id] HAVING COUNT([idEsperado].[Id])
                // > 2), where alias is the linked entity's alias.
                camposDeEntidadeLigadaAEntidade += qualificadorAbre + aliasDasTabelasEB + qualificadorFecha + "." + qualificadorAbre + idCampoContagem.NomeCampoProxy + qualificadorFecha + " IN (SELECT " + nome1AS + "." + qualificadorAbre + idCampoContagem.NomeCampoProxy + qualificadorFecha + " FROM (";


                camposDeEntidadeLigadaAEntidade += "SELECT " + qualificadorAbre + aliasDasTabelasEB + qualificadorFecha + "." + qualificadorAbre + idCampoContagem.NomeCampoProxy + qualificadorFecha + " ";
                camposDeEntidadeLigadaAEntidade += "FROM ";
                // Access requires each extra join to be wrapped in parentheses. One "(" is opened
                // for each join and closed after it.
                if (bancoAccess)
                    camposDeEntidadeLigadaAEntidade += bindLigacao.BindConnectionKeys.Count > 0 ? "((" : "(";

                // The linked entity is the first table, since the outer IN tests its key.
                camposDeEntidadeLigadaAEntidade += tabelaEntidadeB + " " + qualificadorAbre + aliasDasTabelasEB + qualificadorFecha + " ";

                // A link bind with connection keys has its own table, so the path runs from the
                // linked entity through the link table to the counted entity; otherwise the else
                // branch joins the two entity tables directly.
                if (bindLigacao.BindConnectionKeys.Count > 0)
                {
                    camposDeEntidadeLigadaAEntidade += "INNER JOIN " + tabelaLigacao + " " + qualificadorAbre + aliasDasTabelasLigadas + qualificadorFecha + " ON (";
                    bool first2 = true;

                    // Each side's connection is found by table name and bind ID, so in a self-link
                    // where both sides share a table, the ObjetoID is what tells them apart.
                    BindProxyConnection BindProxyCon2 = bindLigacao.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeB && bin.entidadeLigadaID == bindEntidadeB.ObjetoID).FirstOrDefault();
                    BindProxyConnection BindProxyCon1 = bindLigacao.BindConnectionKeys.Where(bin => bin.TabelaEntidadeLigada == tabelaEntidadeA && bin.entidadeLigadaID == bindEntidadeA.ObjetoID).FirstOrDefault();

                    // Both connections are needed to write the two joins, so a missing one stops
                    // the method with an exception before any join text is used.
                    if (BindProxyCon1 == null || BindProxyCon2 == null)
                    {
                        throw new NullReferenceException("Object null exception");
                    }

                    // Only the first key pair of each side feeds Sender and Receiver; later pairs
                    // of a composite connection appear only in connectionKeys and the second ON
                    // clause.
                    if (BindProxyCon2.ConnectionKeys.Count > 0)
                    {
                        bindEntidadeAChave_EntidadeSender_ConnectionSender = qualificadorAbre + aliasDasTabelasEB + qualificadorFecha + "." + qualificadorAbre + BindProxyCon2.ConnectionKeys.FirstOrDefault().CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                    }
                    if (BindProxyCon1.ConnectionKeys.Count > 0)
                    {
                        bindEntidadeAChave_EntidadeSender_ConnectionReceiver = qualificadorAbre + aliasDasTabelas + qualificadorFecha + "." + qualificadorAbre + BindProxyCon1.ConnectionKeys.FirstOrDefault().CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                    }

                    // Each cross condition pairs one entity's first column with the link column
                    // normally used by the opposite side, so a link row can match whichever way
                    // round its ends were stored.
                    if (bindEntidadeAChave_EntidadeSender_ConnectionSender != "" && bindEntidadeAChave_EntidadeSender_ConnectionReceiver != "")
                    {
                        croscondition1 = bindEntidadeAChave_EntidadeSender_ConnectionSender + " = " + qualificadorAbre + aliasDasTabelasLigadas + qualificadorFecha + "." + qualificadorAbre + BindProxyCon1.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy + qualificadorFecha;
                        croscondition2 = bindEntidadeAChave_EntidadeSender_ConnectionReceiver + " = " + qualificadorAbre + aliasDasTabelasLigadas + qualificadorFecha + "." + qualificadorAbre + BindProxyCon2.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy + qualificadorFecha;

                    }

                    // Rebuilt on each key-field pass from every key pair of the linked side,
                    // joined by AND, as the ON text of the first join.
                    connectionKeys = "";
                    foreach (BindProxyConnectionKeys keyConnectionEntidadeLigadaEntidade in BindProxyCon2.ConnectionKeys)
                    {
                        if (first2)
                            first2 = false;
                        else
                            connectionKeys += " AND ";
                        connectionKeys += qualificadorAbre + aliasDasTabelasEB + qualificadorFecha + "." + qualificadorAbre + keyConnectionEntidadeLigadaEntidade.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + " = " + qualificadorAbre + aliasDasTabelasLigadas + qualificadorFecha + "." + qualificadorAbre + keyConnectionEntidadeLigadaEntidade.CampoLigacao.NomeCampoProxy + qualificadorFecha;

                    }

                    camposDeEntidadeLigadaAEntidade += connectionKeys;

                    if (bancoAccess)
                        camposDeEntidadeLigadaAEntidade += ") ";
                    // For a self-link the first ON clause also accepts the reversed match in
                    // croscondition1.
                    if (entidadeComContagem.EntidadeModelo.Nome == entidadeLigada.EntidadeModelo.Nome)
                    {
                        camposDeEntidadeLigadaAEntidade += " OR " + croscondition1 + ")";
                    }
                    else
                        camposDeEntidadeLigadaAEntidade += ")";

                    first2 = true;
                    // croscondition4 gathers the counted side's key pairs with the link column
                    // written first, mirroring the second ON clause, for use in the replacement
                    // pairs.
                    croscondition4 = "";

                    camposDeEntidadeLigadaAEntidade += " INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + aliasDasTabelas + qualificadorFecha + " ON (";

                    foreach (BindProxyConnectionKeys keyConnectionEntidadeLigadaEntidade in BindProxyCon1.ConnectionKeys)
                    {
                        if (first2)
                            first2 = false;
                        else
                        {
                            camposDeEntidadeLigadaAEntidade += " AND ";
                            croscondition4 += " AND ";
                        }
                        camposDeEntidadeLigadaAEntidade += qualificadorAbre + aliasDasTabelas + qualificadorFecha + "." + qualificadorAbre + keyConnectionEntidadeLigadaEntidade.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + " = " + qualificadorAbre + aliasDasTabelasLigadas + qualificadorFecha + "." + qualificadorAbre + keyConnectionEntidadeLigadaEntidade.CampoLigacao.NomeCampoProxy + qualificadorFecha;
                        croscondition4 += qualificadorAbre + aliasDasTabelasLigadas + qualificadorFecha + "." + qualificadorAbre + keyConnectionEntidadeLigadaEntidade.CampoLigacao.NomeCampoProxy + qualificadorFecha + " = " + qualificadorAbre + aliasDasTabelas + qualificadorFecha + "." + qualificadorAbre + keyConnectionEntidadeLigadaEntidade.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha;
                    }

                    if (entidadeComContagem.EntidadeModelo.Nome == entidadeLigada.EntidadeModelo.Nome)
                    {
                        camposDeEntidadeLigadaAEntidade += " OR " + croscondition2 + ")";
                    }
                    else
                        camposDeEntidadeLigadaAEntidade += ")";

                    // Each tuple is a search text and its replacement. They are added to the
                    // caller's list once per key-field pass, and this method does not apply them.
                    if (entidadeComContagem.EntidadeModelo.Nome == entidadeLigada.EntidadeModelo.Nome)
                    {
                        camposParaFazerOReplace.Add(new Tuple<string, string>("(" + croscondition1 + ")", "(" + connectionKeys + " OR " + croscondition1 + ")"));
                        // cross1 is croscondition4 with every occurrence of the counted side's
                        // first link column name replaced by the linked side's. Its replacement
                        // accepts either full direction: both cross conditions together, or both
                        // normal key sets together.
                        string cross1 = croscondition4.Replace(BindProxyCon1.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy, BindProxyCon2.ConnectionKeys.FirstOrDefault().CampoLigacao.NomeCampoProxy);
                        string cross2 = "((" + croscondition1 + " AND " + croscondition2 + ") OR (" + croscondition4 + " AND " + connectionKeys + "))";
                        camposParaFazerOReplace.Add(new Tuple<string, string>("(" + cross1 + ")", cross2));
                    }
                    else
                    {
                        // For distinct models, each side's normal key condition is widened with
                        // its cross condition, so a link row stored with its ends reversed still
                        // matches.
                        camposParaFazerOReplace.Add(new Tuple<string, string>("(" + connectionKeys + ")", "(" + connectionKeys + " OR " + croscondition1 + ")"));
                        camposParaFazerOReplace.Add(new Tuple<string, string>("(" + croscondition4 + ")", "(" + croscondition4 + " OR " + croscondition2 + ")"));
                    }


                }
                else
                {
                    bool firstDirect = true;

                    // Only the first direct connection of the link bind is used; its key pairs
                    // compare columns of the two entity tables with no link table between them.
                    BindProxyConnectionDirect BindProxyCon1 = bindLigacao.BindConnectionKeysDirect.FirstOrDefault();
                    // Here Receiver is the counted entity's alias with the linked entity's key
                    // field name, and the self-link exclusion below compares it with the linked
                    // entity's key.
                    bindEntidadeAChave_EntidadeSender_ConnectionReceiver = qualificadorAbre + aliasDasTabelas + qualificadorFecha + "." + qualificadorAbre + idCampoContagem.NomeCampoProxy + qualificadorFecha;

                    camposDeEntidadeLigadaAEntidade += "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + aliasDasTabelas + qualificadorFecha + " ON (";
                    // The key fields follow the bind's ends, which may be the other way round from the link's.
                    bool contagemEhEntidadeA = (bindLigacao.NomeEntidadeA == ligacao.EntidadeA.EntidadeModelo.Nome) == (ligacao.EntidadeA.Guid == entidadeComContagem.Guid);

                    // contagemEhEntidadeA is true when the two tests agree. Example: bind ends in
                    // link order (true) and counted entity is the link's EntidadeA (true) give
                    // true, so the linked alias takes CampoEntidadeB and the counted alias
                    // CampoEntidadeA. A reversed bind with the same counted entity gives false and
                    // swaps them.
                    foreach (BindProxyConnectionKeyDirect keyConnectionEntidadeLigadaEntidade in BindProxyCon1.ConnectionKeysDirect)
                    {
                        if (firstDirect)
                            firstDirect = false;
                        else
                        {
                            camposDeEntidadeLigadaAEntidade += " AND ";
                        }
                        camposDeEntidadeLigadaAEntidade += qualificadorAbre + aliasDasTabelasEB + qualificadorFecha + "." + qualificadorAbre + (contagemEhEntidadeA ? keyConnectionEntidadeLigadaEntidade.CampoEntidadeB.NomeCampoProxy : keyConnectionEntidadeLigadaEntidade.CampoEntidadeA.NomeCampoProxy) + qualificadorFecha + " = " + qualificadorAbre + aliasDasTabelas + qualificadorFecha + "." + qualificadorAbre + (contagemEhEntidadeA ? keyConnectionEntidadeLigadaEntidade.CampoEntidadeA.NomeCampoProxy : keyConnectionEntidadeLigadaEntidade.CampoEntidadeB.NomeCampoProxy) + qualificadorFecha + " ";
                    }

                    camposDeEntidadeLigadaAEntidade += ") ";
                }


                // Closes the parenthesis that was opened for Access before the first table.
                if (bancoAccess)
                    camposDeEntidadeLigadaAEntidade += ") ";


                // Holds each ObjetoGuid already written, so only the first condition of each
                // object reaches GerarCondicaoParaObjetosBasesIntegradas. Later conditions for the
                // same object are skipped, as is a later group whose object has an already-seen
                // Guid.
                List<string> objetosJaAdicionado = new List<string>();
                // Shared by the three groups, so the first condition written opens with WHERE and
                // every later one with AND.
                bool furst = true;
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeComContagem.Guid))
                {
                    foreach (PesquisaVisualCondicao condicaoDeCampo in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeComContagem.Guid))
                    {
                        if (!objetosJaAdicionado.Contains(condicaoDeCampo.ObjetoGuid))
                        {
                            if (furst)
                            {
                                camposDeEntidadeLigadaAEntidade += "WHERE ";

                                furst = false;
                            }
                            else
                                camposDeEntidadeLigadaAEntidade += "AND ";
                            // Each condition is generated with the bind of its own object: the
                            // counted entity here, then the linked entity, then the link.
                            camposDeEntidadeLigadaAEntidade += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeA, condicaoDeCampo, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            objetosJaAdicionado.Add(condicaoDeCampo.ObjetoGuid);
                        }
                    }

                }
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == entidadeLigada.Guid))
                {
                    foreach (PesquisaVisualCondicao condicaoDeCampo in condicoesDeCampo.Where(id => id.ObjetoGuid == entidadeLigada.Guid))
                    {
                        if (!objetosJaAdicionado.Contains(condicaoDeCampo.ObjetoGuid))
                        {
                            if (furst)
                            {
                                camposDeEntidadeLigadaAEntidade += "WHERE ";
                                furst = false;
                            }
                            else
                                camposDeEntidadeLigadaAEntidade += "AND ";
                            camposDeEntidadeLigadaAEntidade += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeB, condicaoDeCampo, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            objetosJaAdicionado.Add(condicaoDeCampo.ObjetoGuid);
                        }
                    }
                }
                if (condicoesDeCampo.Any(id => id.ObjetoGuid == ligacao.Guid))
                {
                    foreach (PesquisaVisualCondicao condicaoDeCampo in condicoesDeCampo.Where(id => id.ObjetoGuid == ligacao.Guid))
                    {
                        if (!objetosJaAdicionado.Contains(condicaoDeCampo.ObjetoGuid))
                        {
                            if (furst)
                            {
                                camposDeEntidadeLigadaAEntidade += "WHERE ";
                                furst = false;
                            }
                            else
                                camposDeEntidadeLigadaAEntidade += "AND ";
                            camposDeEntidadeLigadaAEntidade += GerarCondicaoParaObjetosBasesIntegradas(bindLigacao, condicaoDeCampo, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                            objetosJaAdicionado.Add(condicaoDeCampo.ObjetoGuid);
                        }
                    }
                }



                // Both values are checked before being written into SQL. The operator must be one
                // of the listed comparisons, and the value must convert to a whole number.
                string operadorContagem = ObterOperadorDeContagem(condicaoDeContagem.Operador);
                string valorContagem = ObterValorDeContagem(condicaoDeContagem.Valor1);

                // In a self-link, the derived table drops rows where the counted-side column held
                // in Receiver equals the linked key, so a record is not counted as linked to
                // itself. It also groups by both, so each partner counts once per linked record.
                if (entidadeComContagem.EntidadeModelo.Nome == entidadeLigada.EntidadeModelo.Nome)
                {
                    camposDeEntidadeLigadaAEntidade += (furst ? " WHERE " : " AND ") + bindEntidadeAChave_EntidadeSender_ConnectionReceiver + " <> " + qualificadorAbre + aliasDasTabelasEB + qualificadorFecha + "." + qualificadorAbre + idCampoContagem.NomeCampoProxy + qualificadorFecha + "GROUP BY " + bindEntidadeAChave_EntidadeSender_ConnectionReceiver + ", " + qualificadorAbre + aliasDasTabelasEB + qualificadorFecha + "." + qualificadorAbre + idCampoContagem.NomeCampoProxy + qualificadorFecha + ") AS " + nome1AS +
                    " GROUP BY " + nome1AS + "." + qualificadorAbre + idCampoContagem.NomeCampoProxy + qualificadorFecha + " HAVING COUNT(" + nome1AS + "." + qualificadorAbre + idCampoContagem.NomeCampoProxy + qualificadorFecha + ") " + operadorContagem + " " + valorContagem + ")";
                }
                else
                    camposDeEntidadeLigadaAEntidade += ") AS " + nome1AS +
                    " GROUP BY " + nome1AS + "." + qualificadorAbre + idCampoContagem.NomeCampoProxy + qualificadorFecha + " HAVING COUNT(" + nome1AS + "." + qualificadorAbre + idCampoContagem.NomeCampoProxy + qualificadorFecha + ") " + operadorContagem + " " + valorContagem + ")";

            }

            // The replacement pairs reach the caller only through camposParaFazerOReplace, not
            // through this return value.
            return camposDeEntidadeLigadaAEntidade;
        }

        /// <summary>
        /// Trims the operator text and accepts only the seven listed comparisons; anything else,
        /// including null, which becomes an empty string, throws ArgumentException. Example: "
        /// &gt;= " returns "&gt;=".
        /// </summary>
        private static string ObterOperadorDeContagem(object operador)
        {
            string texto = (Convert.ToString(operador, CultureInfo.InvariantCulture) ?? "").Trim();
            string[] operadoresDeComparacao = { "=", "<>", "!=", "<", ">", "<=", ">=" };
            if (!operadoresDeComparacao.Contains(texto))
                throw new ArgumentException("Operador de contagem inválido: " + texto);
            return texto;
        }

        /// <summary>
        /// Converts the value to a 64-bit integer with invariant culture and writes it back as
        /// text, so only digits and a sign reach the SQL. Example: "12" gives "12", "abc" throws
        /// FormatException, and null gives "0", which Convert.ToInt64 returns for null.
        /// </summary>
        private static string ObterValorDeContagem(object valor)
        {
            return Convert.ToInt64(valor, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
