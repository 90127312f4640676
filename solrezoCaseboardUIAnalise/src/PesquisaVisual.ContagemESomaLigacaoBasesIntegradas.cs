/*
 * Builds SQL predicate fragments that restrict a visual search on an integrated database by how
 * many joined rows, or what sums of link fields, exist for each link key, and checks whether a
 * search's entities are configured in a given integrated base. Both generators work the same way.
 * They find the link on the board and its two end entities among the search entities. They look up
 * the proxy binds of all three by model name and compose a key expression from the link's
 * primary-key fields. Then they emit "key IN (SELECT DISTINCT key FROM link JOIN A JOIN B WHERE …
 * GROUP BY key HAVING …)". Field conditions are delegated to
 * GerarCondicaoParaObjetosBasesIntegradas. bancoAccess switches to Access syntax, and validation
 * runs its checks in a fixed order, stopping at the first failure.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Forms;
using Alturos.Yolo;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PesquisaVisual.xaml
    /// </summary>
    public partial class PesquisaVisual : ChromelessWindow
    {
        /// <summary>
        /// Returns a fragment such as "(key) IN (SELECT DISTINCT (key) FROM … GROUP BY (key) HAVING
        /// COUNT(*) &gt; 2)" with no leading WHERE or AND, so the caller decides how to combine it.
        /// The link comes from the board by the count condition's ObjetoGuid. With the defaults,
        /// identifiers are quoted with square brackets and join columns are wrapped in isnull(…,
        /// '').
        /// </summary>
        private string GerarCondicaoDeContagemParaLigacaoBasesIntegradas
            (
                List<EntidadeVisual> entidadesVisuaisPesquisa,
                List<LigacaoVisual> ligacoesVisuaisPesquisa,
                PesquisaVisualCondicao condicaoDeContagem,
                List<PesquisaVisualCondicao> condicoesDeCampo,
                List<BindProxyItem> bindsProxy,
                string qualificadorAbre = "[",
                string qualificadorFecha = "]",
                bool bancoAccess = false,
                string abreIsNull = "isnull(", 
                string fechaIsNull = ", '')"
            )
        {
            string query = "";
            // The link is looked up across the whole board, not in ligacoesVisuaisPesquisa, by the
            // guid stored on the count condition.
            LigacaoVisual ligacaoComContagem = Board.GetLigacoesVisuais().FirstOrDefault(ligVis => ligVis.Ligacao.Guid == condicaoDeContagem.ObjetoGuid);

            // Both ends must be among the search entities; EntidadeA and EntidadeB of the link
            // decide which one is joined first.
            EntidadeVisual entidadeA = entidadesVisuaisPesquisa.FirstOrDefault(entVis => entVis.Entidade.Guid == ligacaoComContagem.Ligacao.EntidadeA.Guid);
            EntidadeVisual entidadeB = entidadesVisuaisPesquisa.FirstOrDefault(entVis => entVis.Entidade.Guid == ligacaoComContagem.Ligacao.EntidadeB.Guid);

            string guidLigacao = ligacaoComContagem.Ligacao.Guid;
            string guidEntidadeA = entidadeA.Entidade.Guid;
            string guidEntidadeB = entidadeB.Entidade.Guid;

            // Binds are matched by model name, so every entity of the same model shares a bind.
            // The SQL aliases are the entity guids, which keeps two instances of the same table
            // apart in the joins.
            System.Collections.Generic.IEnumerable<BindProxyItem> atributosConfigurados = bindsProxy.Where(binProxy => binProxy.NomeObjeto == entidadeA.Entidade.EntidadeModelo.Nome);
            System.Collections.Generic.IEnumerable<BindProxyItem> atributosLigados = bindsProxy.Where(binProxy => binProxy.NomeObjeto == entidadeB.Entidade.EntidadeModelo.Nome);

            BindProxyItem proxyLigacao = bindsProxy.Where(binProxy => binProxy.NomeObjeto == ligacaoComContagem.Ligacao.LigacaoModelo.Nome).FirstOrDefault();

            // The table name is taken from the first bind that matches each end.
            string tabelaEntidadeA = atributosConfigurados.FirstOrDefault().TabelaProxy;
            string tabelaEntidadeB = atributosLigados.FirstOrDefault().TabelaProxy;
            string tabelaLigacaoCondicao = proxyLigacao.TabelaProxy;

            bool primeiroCampoChavePrimaria = true;
            // The key expression joins every primary-key field of the link into one string. For
            // fields Id and Seq under alias g, SQL Server gets "(CAST([g].[Id] AS VARCHAR) + ':' +
            // CAST([g].[Seq] AS VARCHAR))" and Access gets "([g].[Id] & ':' & [g].[Seq])". The ':'
            // separator keeps pairs like 1,23 and 12,3 distinct ("1:23" versus "12:3").
            string nomeCampoChavePrimaria = "(";

            foreach (CampoProxy campoChave in proxyLigacao.BindChavePrimaria)
            {
                if (primeiroCampoChavePrimaria)
                {
                    if (bancoAccess)
                    {
                        nomeCampoChavePrimaria += qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + campoChave.NomeCampoProxy + qualificadorFecha;
                    }
                    else
                    {
                        nomeCampoChavePrimaria +=  "CAST(" + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + campoChave.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                    }
                    primeiroCampoChavePrimaria = false;
                }
                else
                {
                    if (bancoAccess)
                    {
                        nomeCampoChavePrimaria += " & ':' & " + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + campoChave.NomeCampoProxy + qualificadorFecha;
                    }
                    else
                    {
                        nomeCampoChavePrimaria +=  " + ':' + CAST(" + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + campoChave.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                    }
                }
            }

            nomeCampoChavePrimaria += ")";

            // The left side of IN is evaluated in the enclosing query, so that query must also
            // expose the link table under the link's guid alias.
            query += nomeCampoChavePrimaria + " IN (";

            query += "SELECT DISTINCT " + nomeCampoChavePrimaria + " ";

            query += "FROM ";

            // Access needs every join except the last wrapped in parentheses. This opens two, and
            // one is closed after each ON clause.
            if (bancoAccess)
            {
                query += "((";
            }

            // The link table is the driving table, aliased by the link guid, and both entity
            // tables are joined to it.
            query += tabelaLigacaoCondicao + " " + qualificadorAbre + guidLigacao + qualificadorFecha + " ";
            query += "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + guidEntidadeA + qualificadorFecha + " ON (";

            bool primeiraVez = true;

            // Uses the connection-key set whose entidadeLigadaID is entity A's guid. Each key
            // pairs a column of A with a column of the link.
            foreach(BindProxyConnectionKeys chave in proxyLigacao.BindConnectionKeys.Where(binConnectionKeys => binConnectionKeys.entidadeLigadaID == guidEntidadeA).FirstOrDefault().ConnectionKeys)
            {
                // AND is written before every key except the first, so a single key gives a plain
                // comparison.
                if (primeiraVez)
                {
                    primeiraVez = false;
                }
                else
                {
                    query += "AND ";
                    primeiraVez = false;
                }

                // With the default wrappers a key becomes "isnull([a].[f], '') = isnull([l].[k],
                // '')", so two NULLs match as empty strings. Callers can pass other wrappers for
                // engines without isnull.
                query += abreIsNull + qualificadorAbre + guidEntidadeA + qualificadorFecha + "." + qualificadorAbre + chave.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull +" = " + abreIsNull + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + chave.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;

            }

            // Closes the ON list opened with the INNER JOIN of entity A.
            query += ") ";

            // Closes one of the two Access parentheses opened before the link table.
            if (bancoAccess)
            {
                query += ") ";
            }

            // Entity B is joined to the link the same way, using the key set registered for B's
            // guid.
            query += "INNER JOIN " + tabelaEntidadeB + " " + qualificadorAbre + guidEntidadeB + qualificadorFecha + " ON (";

            primeiraVez = true;
            foreach(BindProxyConnectionKeys chave in proxyLigacao.BindConnectionKeys.Where(binConnectionKeys => binConnectionKeys.entidadeLigadaID == guidEntidadeB).FirstOrDefault().ConnectionKeys)
            {
                if (primeiraVez)
                {
                    primeiraVez = false;
                }
                else
                {
                    query += "AND ";
                    primeiraVez = false;
                }

                query += abreIsNull + qualificadorAbre + guidEntidadeB + qualificadorFecha + "." + qualificadorAbre + chave.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + chave.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;

            }

            query += ") ";


            // Closes the second Access parenthesis, so the join chain is balanced before WHERE.
            if (bancoAccess)
            {
                query += ") ";
            }

            // Each object guid is recorded after its first condition is appended. Later conditions
            // with the same ObjetoGuid are therefore skipped, and at most one field condition per
            // object reaches GerarCondicaoParaObjetosBasesIntegradas here.
            List<string> condicoesInseridas = new List<string>();
            // primeiraVez is shared across the three condition groups, so only the first condition
            // appended anywhere emits WHERE and every later one emits AND.
            primeiraVez = true;

            // Conditions on entity A are appended first, then B, then the link; with none at all
            // the subquery has no WHERE.
            if (condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidEntidadeA).Count() > 0)
            {
                foreach (PesquisaVisualCondicao condicaoEntidadeA in condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidEntidadeA))
                {
                    if (!condicoesInseridas.Contains(condicaoEntidadeA.ObjetoGuid))
                    {
                        if (primeiraVez)
                        {
                            query += "WHERE ";
                            primeiraVez = false;
                        }
                        else
                        {
                            query += "AND ";
                        }

                        // Entity A's conditions are rendered against the first bind found for A's
                        // model.
                        query += GerarCondicaoParaObjetosBasesIntegradas(atributosConfigurados.FirstOrDefault(), condicaoEntidadeA, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                        condicoesInseridas.Add(condicaoEntidadeA.ObjetoGuid);
                    }
                }
            }

            if (condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidEntidadeB).Count() > 0)
            {
                foreach (PesquisaVisualCondicao condicaoEntidadeB in condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidEntidadeB))
                {
                    if (!condicoesInseridas.Contains(condicaoEntidadeB.ObjetoGuid))
                    {
                        if (primeiraVez)
                        {
                            query += "WHERE ";
                            primeiraVez = false;
                        }
                        else
                        {
                            query += "AND ";
                        }

                        // Entity B's conditions use the first bind found for B's model.
                        query += GerarCondicaoParaObjetosBasesIntegradas(atributosLigados.FirstOrDefault(), condicaoEntidadeB, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                        condicoesInseridas.Add(condicaoEntidadeB.ObjetoGuid);
                    }
                }
            }

            if (condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidLigacao).Count() > 0)
            {
                foreach (PesquisaVisualCondicao condicaoLigacao in condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidLigacao))
                {
                    if (!condicoesInseridas.Contains(condicaoLigacao.ObjetoGuid))
                    {
                        if (primeiraVez)
                        {
                            query += "WHERE ";
                            primeiraVez = false;
                        }
                        else
                        {
                            query += "AND ";
                        }

                        // Link conditions are rendered against the link's own proxy bind.
                        query += GerarCondicaoParaObjetosBasesIntegradas(proxyLigacao, condicaoLigacao, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                        condicoesInseridas.Add(condicaoLigacao.ObjetoGuid);
                    }
                }
            }

            // Grouping uses the same key expression as the SELECT, so COUNT(*) counts the joined
            // rows that share each key value.
            query += "GROUP BY " + nomeCampoChavePrimaria + " ";
            // The operator is inserted verbatim. Valor1 goes in unquoted when it parses as a
            // number and quoted otherwise, so operator ">" with value "2" gives "HAVING COUNT(*) >
            // 2". The trailing ")" closes the IN list.
            query += "HAVING COUNT(*) " + condicaoDeContagem.Operador + " " + FormatarValorNumerico(condicaoDeContagem.Valor1) + ")";

            return query;
        }

        /// <summary>
        /// Produces a single-quoted SQL literal and doubles any embedded quote, so O'Neil becomes
        /// 'O''Neil'. Null becomes the empty literal ''.
        /// </summary>
        private static string FormatarValorTexto(string valor)
        {
            return "'" + (valor ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Float, which accepts a sign, a
        /// decimal point, an exponent and surrounding spaces, but no thousands separators. "2.50"
        /// is returned as 2.50, while "1,5" or null fails to parse and falls back to a quoted
        /// literal.
        /// </summary>
        private static string FormatarValorNumerico(string valor)
        {
            if (decimal.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal numero))
            {
                return numero.ToString(CultureInfo.InvariantCulture);
            }

            return FormatarValorTexto(valor);
        }

        /// <summary>
        /// Same subquery as the count version, but the HAVING clause chains one SUM comparison per
        /// sum condition, joined by AND or OR and wrapped in the conditions' own parentheses.
        /// condicoesDeSoma must hold at least one item, and every item is rendered against the link
        /// named by the first item's ObjetoGuid.
        /// </summary>
        private string GerarCondicaoDeSomaParaLigacaoBasesIntegradas
           (
               List<EntidadeVisual> entidadesVisuaisPesquisa,
               List<LigacaoVisual> ligacoesVisuaisPesquisa,
               List<PesquisaVisualCondicao> condicoesDeSoma,
               List<PesquisaVisualCondicao> condicoesDeCampo,
               List<BindProxyItem> bindsProxy,
               string qualificadorAbre = "[",
               string qualificadorFecha = "]",
               bool bancoAccess = false,
               string abreIsNull = "isnull(",
               string fechaIsNull = ", '')"
           )
        {
            string query = "";
            // The first sum condition decides which link is used for the whole clause.
            LigacaoVisual ligacaoComSoma = Board.GetLigacoesVisuais().FirstOrDefault(ligVis => ligVis.Ligacao.Guid == condicoesDeSoma.First().ObjetoGuid);

            // First() throws InvalidOperationException when an end of the link is not among the
            // search entities.
            EntidadeVisual entidadeA = entidadesVisuaisPesquisa.Where(entVis => entVis.Entidade.Guid == ligacaoComSoma.Ligacao.EntidadeA.Guid).First();
            EntidadeVisual entidadeB = entidadesVisuaisPesquisa.Where(entVis => entVis.Entidade.Guid == ligacaoComSoma.Ligacao.EntidadeB.Guid).First();

            string guidLigacao = ligacaoComSoma.Ligacao.Guid;
            string guidEntidadeA = entidadeA.Entidade.Guid;
            string guidEntidadeB = entidadeB.Entidade.Guid;

            // Unlike the count version, only the first bind per model is kept, and it is passed
            // directly to the field-condition renderer.
            BindProxyItem atributosConfigurados = bindsProxy.Where(binProxy => binProxy.NomeObjeto == entidadeA.Entidade.EntidadeModelo.Nome).FirstOrDefault();
            BindProxyItem atributosLigados = bindsProxy.Where(binProxy => binProxy.NomeObjeto == entidadeB.Entidade.EntidadeModelo.Nome).FirstOrDefault();

            BindProxyItem proxyLigacao = bindsProxy.Where(binProxy => binProxy.NomeObjeto == ligacaoComSoma.Ligacao.LigacaoModelo.Nome).FirstOrDefault();

            string tabelaEntidadeA = atributosConfigurados.TabelaProxy;
            string tabelaEntidadeB = atributosLigados.TabelaProxy;
            string tabelaLigacaoCondicao = proxyLigacao.TabelaProxy;

            bool primeiroCampoChavePrimaria = true;
            // Same composite key expression as the count version: ':' separates the fields, and
            // CAST to VARCHAR is skipped for Access.
            string nomeCampoChavePrimaria = "(";

            foreach (CampoProxy campoChave in proxyLigacao.BindChavePrimaria)
            {
                if (primeiroCampoChavePrimaria)
                {
                    if (bancoAccess)
                    {
                        nomeCampoChavePrimaria += qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + campoChave.NomeCampoProxy + qualificadorFecha;
                    }
                    else
                    {
                        nomeCampoChavePrimaria += "CAST(" + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + campoChave.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                    }
                    
                    primeiroCampoChavePrimaria = false;
                }
                else
                {
                    if (bancoAccess)
                    {
                        nomeCampoChavePrimaria += " & ':' & " + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + campoChave.NomeCampoProxy + qualificadorFecha;
                    }
                    else
                    {
                        nomeCampoChavePrimaria += " + ':' + CAST(" + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + campoChave.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                    }
                }
            }

            nomeCampoChavePrimaria += ")";

            query += nomeCampoChavePrimaria + " IN (";

            query += "SELECT DISTINCT " + nomeCampoChavePrimaria + " ";

            query += "FROM ";

            // Opens the Access join parentheses, closed after each ON clause as in the count
            // version.
            if (bancoAccess)
            {
                query += "((";
            }

            query += tabelaLigacaoCondicao + " " + qualificadorAbre + guidLigacao + qualificadorFecha + " ";
            query += "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + guidEntidadeA + qualificadorFecha + " ON (";

            bool primeiraVez = true;

            // Joins entity A through the key set registered for A's guid, comparing wrapped
            // columns on both sides.
            foreach (BindProxyConnectionKeys chave in proxyLigacao.BindConnectionKeys.Where(binConnectionKeys => binConnectionKeys.entidadeLigadaID == guidEntidadeA).FirstOrDefault().ConnectionKeys)
            {
                if (primeiraVez)
                {
                    primeiraVez = false;
                }
                else
                {
                    query += "AND ";
                    primeiraVez = false;
                }

                query += abreIsNull + qualificadorAbre + guidEntidadeA + qualificadorFecha + "." + qualificadorAbre + chave.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + chave.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;

            }

            query += ") ";

            if (bancoAccess)
            {
                query += ") ";
            }

            query += "INNER JOIN " + tabelaEntidadeB + " " + qualificadorAbre + guidEntidadeB + qualificadorFecha + " ON (";

            primeiraVez = true;
            // Joins entity B through the key set registered for B's guid.
            foreach (BindProxyConnectionKeys chave in proxyLigacao.BindConnectionKeys.Where(binConnectionKeys => binConnectionKeys.entidadeLigadaID == guidEntidadeB).FirstOrDefault().ConnectionKeys)
            {
                if (primeiraVez)
                {
                    primeiraVez = false;
                }
                else
                {
                    query += "AND ";
                    primeiraVez = false;
                }

                query += abreIsNull + qualificadorAbre + guidEntidadeB + qualificadorFecha + "." + qualificadorAbre + chave.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + chave.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;

            }

            query += ") ";

            if (bancoAccess)
            {
                query += ") ";
            }

            // Only the first field condition per object guid is appended, with WHERE before the
            // first and AND before the rest.
            List<string> condicoesInseridas = new List<string>();
            primeiraVez = true;

            if (condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidEntidadeA).Count() > 0)
            {
                foreach (PesquisaVisualCondicao condicaoEntidadeA in condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidEntidadeA))
                {
                    if (!condicoesInseridas.Contains(condicaoEntidadeA.ObjetoGuid))
                    {
                        if (primeiraVez)
                        {
                            query += "WHERE ";
                            primeiraVez = false;
                        }
                        else
                        {
                            query += "AND ";
                        }

                        query += GerarCondicaoParaObjetosBasesIntegradas(atributosConfigurados, condicaoEntidadeA, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                        condicoesInseridas.Add(condicaoEntidadeA.ObjetoGuid);
                    }
                }
            }

            if (condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidEntidadeB).Count() > 0)
            {
                foreach (PesquisaVisualCondicao condicaoEntidadeB in condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidEntidadeB))
                {
                    if (!condicoesInseridas.Contains(condicaoEntidadeB.ObjetoGuid))
                    {
                        if (primeiraVez)
                        {
                            query += "WHERE ";
                            primeiraVez = false;
                        }
                        else
                        {
                            query += "AND ";
                        }

                        query += GerarCondicaoParaObjetosBasesIntegradas(atributosLigados, condicaoEntidadeB, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                        condicoesInseridas.Add(condicaoEntidadeB.ObjetoGuid);
                    }
                }
            }

            if (condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidLigacao).Count() > 0)
            {
                foreach (PesquisaVisualCondicao condicaoLigacao in condicoesDeCampo.Where(condicao => condicao.ObjetoGuid == guidLigacao))
                {
                    if (!condicoesInseridas.Contains(condicaoLigacao.ObjetoGuid))
                    {
                        if (primeiraVez)
                        {
                            query += "WHERE ";
                            primeiraVez = false;
                        }
                        else
                        {
                            query += "AND ";
                        }

                        query += GerarCondicaoParaObjetosBasesIntegradas(proxyLigacao, condicaoLigacao, bindsProxy, qualificadorAbre, qualificadorFecha, bancoAccess);
                        condicoesInseridas.Add(condicaoLigacao.ObjetoGuid);
                    }
                }
            }

            // Groups by the link key so each SUM totals a link column over the joined rows of one
            // key.
            query += "GROUP BY " + nomeCampoChavePrimaria + " ";

            foreach (PesquisaVisualCondicao condicao in condicoesDeSoma)
            {
                // RecuperarNomeCampo gives the attribute name, and the link's BindAtributos maps
                // it to the proxy column that is summed.
                string nomeCampo = RecuperarNomeCampo(condicao);
                string nomeCampoProxy = proxyLigacao.BindAtributos.Where(binAtr => binAtr.NomeAtributoCaseboard == nomeCampo).FirstOrDefault().CampoProxy.NomeCampoProxy;

                // The first condition, compared by reference, opens HAVING. Later ones are joined
                // with AND when EOu is empty or "E", and with OR when it is "Ou".
                if (condicoesDeSoma.First() == condicao)
                {
                    query += "HAVING " + condicao.AbreParenteses + "SUM(" + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ") ";
                }
                else
                {
                    if (string.IsNullOrEmpty(condicao.EOu) || condicao.EOu == "E")
                    {
                        query += " AND " + condicao.AbreParenteses + "SUM(" + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ") ";
                    }
                    else if (condicao.EOu == "Ou")
                    {
                        query += " OR " + condicao.AbreParenteses + "SUM(" + qualificadorAbre + guidLigacao + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ") ";
                    }
                }

                // Access compares each sum with a numeric literal when the value parses, while
                // other databases always get a quoted literal. For MaiorQue with Valor1 "100",
                // that gives "> 100" on Access and "> '100'" elsewhere. Entre also uses Valor2,
                // and any operator not listed appends no comparison.
                switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
                {
                    case OperadorPesquisa.DiferenteDe:
                        if (bancoAccess)
                        {
                            query += "<> " + FormatarValorNumerico(condicao.Valor1);
                        }
                        else
                        {
                            query += "<> " + FormatarValorTexto(condicao.Valor1);
                        }
                        break;
                    case OperadorPesquisa.Entre:
                        if (bancoAccess)
                        {
                            query += "BETWEEN " + FormatarValorNumerico(condicao.Valor1) + " AND " + FormatarValorNumerico(condicao.Valor2);
                        }
                        else
                        {
                            query += "BETWEEN " + FormatarValorTexto(condicao.Valor1) + " AND " + FormatarValorTexto(condicao.Valor2);
                        }
                        break;
                    case OperadorPesquisa.IgualA:
                        if (bancoAccess)
                        {
                            query += "= " + FormatarValorNumerico(condicao.Valor1);
                        }
                        else
                        {
                            query += "= " + FormatarValorTexto(condicao.Valor1);
                        }
                        break;
                    case OperadorPesquisa.MaiorQue:
                        if (bancoAccess)
                        {
                            query += "> " + FormatarValorNumerico(condicao.Valor1);
                        }
                        else
                        {
                            query += "> " + FormatarValorTexto(condicao.Valor1);
                        }
                        break;
                    case OperadorPesquisa.MenorQue:
                        if (bancoAccess)
                        {
                            query += "< " + FormatarValorNumerico(condicao.Valor1);
                        }
                        else
                        {
                            query += "< " + FormatarValorTexto(condicao.Valor1);
                        }
                        break;
                    case OperadorPesquisa.MaiorOuIgualA:
                        if (bancoAccess)
                        {
                            query += ">= " + FormatarValorNumerico(condicao.Valor1);
                        }
                        else
                        {
                            query += ">= " + FormatarValorTexto(condicao.Valor1);
                        }
                        break;
                    case OperadorPesquisa.MenorOuIgualA:
                        if (bancoAccess)
                        {
                            query += "<= " + FormatarValorNumerico(condicao.Valor1);
                        }
                        else
                        {
                            query += "<= " + FormatarValorTexto(condicao.Valor1);
                        }
                        break;
                }

                // FechaParenteses closes the grouping that AbreParenteses opened before SUM, so
                // the user's parentheses must balance across the conditions.
                query += condicao.FechaParenteses;

                // After the last condition, again by reference, ")" closes the IN subquery.
                if (condicoesDeSoma.Last() == condicao)
                {
                    query += ") ";
                }
            }

            return query;
        }

        /// <summary>
        /// Runs four checks in order: entities, links, entity fields and link fields. It stops at
        /// the first check that returns false, so the user sees at most that check's message.
        /// </summary>
        private bool ValidarBuscaVisualComConfiguracaoProxy(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada)
        {
            if (!ValidarEntidadesDaBusca(configuracaoBaseIntegrada))
            {
                return false;
            }

            if (!ValidarLigacoesDaBusca(configuracaoBaseIntegrada))
            {
                return false;
            }

            if (!ValidarCamposEntidadesDaBusca(configuracaoBaseIntegrada))
            {
                return false;
            }

            if (!ValidarCamposLigacoesDaBusca(configuracaoBaseIntegrada))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every entity on the whole board, not only those in the search, needs at least one bind
        /// whose NomeObjeto equals its model name. An empty board passes.
        /// </summary>
        private bool ValidarEntidadesDaBusca(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada)
        {
            foreach (EntidadeVisual entidadeVisual in Board.GetEntidadesVisuais())
            {
                if (configuracaoBaseIntegrada.binds.Where(bin => bin.NomeObjeto == entidadeVisual.Entidade.EntidadeModelo.Nome).ToList().Count == 0)
                {
                    // Dispatcher.Invoke runs the UI updates synchronously on the application's
                    // dispatcher thread, so the progress bar and message box are touched from
                    // their own thread even when validation runs elsewhere.
                    System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        ucProgressBar.Visibility = System.Windows.Visibility.Collapsed;
                        CbMessageBox.Show(Lang.Message("Uma_ou_mais_entidades_desta_pesquisa_nao_foram_configuradas_na_base_p0_A_pesquisa_nao_sera_realizada_nesta_base_de_dados", configuracaoBaseIntegrada.Nome), Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    }));

                    // Returns at the first unconfigured entity, so only one warning is shown even
                    // when several entities are missing.
                    return false;
                }
            }

            return true;
        }
    }
}
