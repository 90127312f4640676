/*
 * Builds SQL text for queries over integrated bases that filter a link (Ligacao) by sums of its
 * attributes, plus helpers that escape values, name tables and look up key types. The main method
 * emits an " AND <link key> IN (SELECT DISTINCT … GROUP BY … HAVING SUM(…) …)" fragment, in which
 * the link's proxy table is joined to the proxy tables of both linked entities and narrowed by
 * field conditions. Every piece of table, alias and column naming comes from the BindProxyItem
 * list passed in, matched by object Guid. The helpers are stateless, and each result depends only
 * on its arguments and on the schema lookup.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Npgsql;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class ExplodirHelper
    {
        /// <summary>
        /// Returns a fragment that begins with " AND ", so the caller must append it to an existing
        /// WHERE clause. Because the outer side of the IN uses the link's alias, the outer query
        /// must also alias the link table with the same five-character id. Access and other
        /// databases differ in string concatenation, casting, join parenthesising and literal
        /// formatting, and bancoAccess selects between them.
        /// </summary>
        private static string GerarCondicaoDeSomaParaLigacaoBasesIntegradas(Entidade entidadeA, Entidade entidadeB, Ligacao ligacao,
            List<PesquisaVisualCondicao> condicoesDeSoma, List<PesquisaVisualCondicao> condicoesDeCampo, List<BindProxyItem> bindsProxy,
            string qualificadorAbre, string qualificadorFecha, bool bancoAccess, string abreIsNull, string fechaIsNull)
        {
            string tabelaEntidadeA = "", tabelaEntidadeB = "";
            string condicaoGerada = "";
            // The two entities and the link each need an entry in bindsProxy, because these
            // lookups are dereferenced below without a null check.
            BindProxyItem bindItemEntidadeA = bindsProxy.Where(bin => bin.ObjetoID == entidadeA.Guid).FirstOrDefault();
            BindProxyItem bindItemEntidadeB = bindsProxy.Where(bin => bin.ObjetoID == entidadeB.Guid).FirstOrDefault();
            BindProxyItem bindItemLigacao = bindsProxy.Where(bin => bin.ObjetoID == ligacao.Guid).FirstOrDefault();
            // Each SQL alias is the first five characters of the object's Guid string. For
            // example, a Guid of "3f2a9c10-…" gives the alias 3f2a9, which the qualifiers then
            // wrap as [3f2a9] or "3f2a9".
            string idSQLEntidadeA = bindItemEntidadeA.ObjetoID.ToString().Substring(0, 5);
            string idSQLEntidadeB = bindItemEntidadeB.ObjetoID.ToString().Substring(0, 5);
            string idSQLLigacao = bindItemLigacao.ObjetoID.ToString().Substring(0, 5);
            tabelaEntidadeA = bindItemEntidadeA.TabelaProxy;
            tabelaEntidadeB = bindItemEntidadeB.TabelaProxy;
            string tabelaLigacao = bindItemLigacao.TabelaProxy;
            bool primeiroCampo = true;
            // Builds one text key from all primary-key columns of the link, separated by ':'. With
            // qualifiers [ and ] and key fields ID and SEQ, a non-Access database gets
            // CONCAT(CAST([3f2a9].[ID] AS VARCHAR), ':', CAST([3f2a9].[SEQ] AS VARCHAR)). Access
            // gets CONCAT([3f2a9].[ID] & ':' & [3f2a9].[SEQ]), which uses its & operator inside
            // the single argument.
            string camposConcatenadosLigacao = "CONCAT(";
            foreach (var campo in bindItemLigacao.BindChavePrimaria)
            {
                if (bancoAccess)
                {
                    if (primeiroCampo)
                    {
                        camposConcatenadosLigacao += qualificadorAbre + idSQLLigacao + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha;
                        primeiroCampo = false;
                    }
                    else
                    {
                        camposConcatenadosLigacao += " & ':' & " + qualificadorAbre + idSQLLigacao + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha;
                    }
                }
                else
                {
                    if (primeiroCampo)
                    {
                        camposConcatenadosLigacao += "CAST(" + qualificadorAbre + idSQLLigacao + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                        primeiroCampo = false;
                    }
                    else
                    {
                        camposConcatenadosLigacao += ", ':', CAST(" + qualificadorAbre + idSQLLigacao + qualificadorFecha + "." + qualificadorAbre + campo.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                    }
                }
            }
            camposConcatenadosLigacao += ")";
            // The same key expression is used outside and inside the subquery. Outer rows are kept
            // only when their composite key is among the groups that pass the HAVING test.
            condicaoGerada += " AND " + camposConcatenadosLigacao + " IN (";
            condicaoGerada += "SELECT DISTINCT " + camposConcatenadosLigacao + " ";
            condicaoGerada += "FROM ";
            // Access needs every join after the first wrapped in parentheses. The two opened here
            // are closed after the ON clause of each of the two joins.
            if (bancoAccess)
            {
                condicaoGerada += "((";
            }
            condicaoGerada += tabelaLigacao + " " + qualificadorAbre + idSQLLigacao + qualificadorFecha + " ";
            condicaoGerada += "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + idSQLEntidadeA + qualificadorFecha + " ON (";
            bool primeiroJoin = true;
            // Picks the connection keys that the link's bind holds for entity A. These are pairs
            // of an entity column and a link column. The first matching entry is dereferenced
            // directly, so the entry has to exist.
            var bindConnectionKeys = bindItemLigacao.BindConnectionKeys.Where(bin => bin.entidadeLigadaID == entidadeA.Guid).FirstOrDefault().ConnectionKeys;
            foreach (var colIndex in bindConnectionKeys)
            {
                // The first comparison has no prefix, and each later one is joined with AND.
                if (primeiroJoin)
                    primeiroJoin = false;
                else
                {
                    condicaoGerada += "AND ";
                    primeiroJoin = false;
                }
                // abreIsNull and fechaIsNull come from the caller and wrap both sides of each
                // equality, for example in a null-replacing function.
                condicaoGerada += abreIsNull + qualificadorAbre + idSQLEntidadeA + qualificadorFecha + "." + qualificadorAbre + colIndex.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + idSQLLigacao + qualificadorFecha + "." + qualificadorAbre + colIndex.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
            }
            condicaoGerada += ") ";
            if (bancoAccess)
            {
                condicaoGerada += ") ";
            }
            condicaoGerada += "INNER JOIN " + tabelaEntidadeB + " " + qualificadorAbre + idSQLEntidadeB + qualificadorFecha + " ON (";
            primeiroJoin = true;
            // Entity B's keys are read from the link's bind in the same way, matched on entity B's
            // Guid.
            bindConnectionKeys = bindItemLigacao.BindConnectionKeys.Where(bin => bin.entidadeLigadaID == entidadeB.Guid).FirstOrDefault().ConnectionKeys;
            foreach (var colIndex in bindConnectionKeys)
            {
                if (primeiroJoin)
                    primeiroJoin = false;
                else
                {
                    condicaoGerada += "AND ";
                    primeiroJoin = false;
                }
                condicaoGerada += abreIsNull + qualificadorAbre + idSQLEntidadeB + qualificadorFecha + "." + qualificadorAbre + colIndex.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + idSQLLigacao + qualificadorFecha + "." + qualificadorAbre + colIndex.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
            }
            condicaoGerada += ") ";
            if (bancoAccess)
            {
                condicaoGerada += ") ";
            }
            // Records the object Guids already rendered, so conditions sharing a Guid produce only
            // one predicate. The first predicate written opens WHERE, and each later one is
            // prefixed with AND.
            List<string> objetosGuid = new List<string>();
            bool primeiro = true;
            if (condicoesDeCampo.Where(camp => camp.Objeto is Entidade).Count() > 0)
            {
                foreach (PesquisaVisualCondicao condicao in condicoesDeCampo.Where(camp => camp.Objeto is Entidade))
                {
                    if (!objetosGuid.Contains(condicao.ObjetoGuid))
                    {
                        if (primeiro)
                        {
                            condicaoGerada += "WHERE ";
                            primeiro = false;
                        }
                        else
                        {
                            condicaoGerada += "AND ";
                        }
                        // Entity conditions in this first pass are rendered against entity A's
                        // bind item.
                        condicaoGerada += GerarCondicaoParaObjetosBasesIntegradas(bindItemEntidadeA, condicao, bindsProxy,
                            ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                        objetosGuid.Add(condicao.ObjetoGuid);
                    }
                }
            }
            if (condicoesDeCampo.Where(camp => camp.Objeto is Entidade).Count() > 0)
            {
                foreach (PesquisaVisualCondicao condicao in condicoesDeCampo.Where(camp => camp.Objeto is Entidade))
                {
                    if (!objetosGuid.Contains(condicao.ObjetoGuid))
                    {
                        if (primeiro)
                        {
                            condicaoGerada += "WHERE ";
                            primeiro = false;
                        }
                        else
                        {
                            condicaoGerada += "AND ";
                        }
                        // Only conditions whose Guid was not added in the previous pass reach this
                        // call, which renders them against entity B's bind item.
                        condicaoGerada += GerarCondicaoParaObjetosBasesIntegradas(bindItemEntidadeB, condicao, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                        objetosGuid.Add(condicao.ObjetoGuid);
                    }
                }
            }
            if (condicoesDeCampo.Where(camp => camp.Objeto is Ligacao).Count() > 0)
            {
                foreach (PesquisaVisualCondicao condicao in condicoesDeCampo.Where(camp => camp.Objeto is Ligacao))
                {
                    if (!objetosGuid.Contains(condicao.ObjetoGuid))
                    {
                        if (primeiro)
                        {
                            condicaoGerada += "WHERE ";
                            primeiro = false;
                        }
                        else
                        {
                            condicaoGerada += "AND ";
                        }
                        // Link conditions are rendered against the link's own bind, and the same
                        // Guid deduplication applies to them.
                        condicaoGerada += GerarCondicaoParaObjetosBasesIntegradas(bindItemLigacao, condicao, bindsProxy,
                            ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                        objetosGuid.Add(condicao.ObjetoGuid);
                    }
                }
            }
            // Grouping by the composite key makes each SUM below total one link key's rows.
            condicaoGerada += "GROUP BY " + camposConcatenadosLigacao + " ";
            foreach (PesquisaVisualCondicao condicao in condicoesDeSoma)
            {
                // Maps the condition's attribute to its proxy column through BindAtributos by
                // matching NomeAtributoCaseboard. The result is dereferenced directly, so a summed
                // attribute must be bound on the link.
                string nomeCampo = RecuperarNomeCampo(condicao);
                string nomeCampoProxy = bindItemLigacao.BindAtributos.Where(arr => arr.NomeAtributoCaseboard == nomeCampo).FirstOrDefault().CampoProxy.NomeCampoProxy;
                // The first sum condition opens HAVING. Later ones are joined by their EOu value,
                // where an empty value or "E" gives AND and "Ou" gives OR. Each condition's own
                // parentheses wrap its SUM term so that mixed AND/OR groups keep their grouping.
                if (condicoesDeSoma.First() == condicao)
                {
                    condicaoGerada += "HAVING " + condicao.AbreParenteses + "SUM(" + qualificadorAbre + idSQLLigacao + qualificadorFecha + "." + qualificadorAbre +
                        nomeCampoProxy + qualificadorFecha + ") ";
                }
                else
                {
                    if (string.IsNullOrEmpty(condicao.EOu) || condicao.EOu == "E")
                    {
                        condicaoGerada += " AND " + condicao.AbreParenteses + "SUM(" + qualificadorAbre + idSQLLigacao + qualificadorFecha + "." + qualificadorAbre +
                        nomeCampoProxy + qualificadorFecha + ") ";
                    }
                    else if (condicao.EOu == "Ou")
                    {
                        condicaoGerada += " OR " + condicao.AbreParenteses + "SUM(" + qualificadorAbre + idSQLLigacao + qualificadorFecha + "." + qualificadorAbre +
                        nomeCampoProxy + qualificadorFecha + ") ";
                    }
                }
                // Appends the comparison operator and its literal. Access literals go through
                // FormatarValorAccess, so numbers appear unquoted. Other databases always get a
                // quoted string with its quotes doubled, and the comparison with SUM depends on
                // that database converting the string.
                switch (EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador))
                {
                    case OperadorPesquisa.DiferenteDe:
                        if (bancoAccess)
                        {
                            condicaoGerada += "<> " + FormatarValorAccess(condicao.Valor1);
                        }
                        else
                        {
                            condicaoGerada += "<> '" + EscaparValorSql(condicao.Valor1) + "'";
                        }
                        break;
                    // BETWEEN is inclusive at both ends and is the only operator that reads
                    // Valor2.
                    case OperadorPesquisa.Entre:
                        if (bancoAccess)
                        {
                            condicaoGerada += "BETWEEN " + FormatarValorAccess(condicao.Valor1) + " AND " + FormatarValorAccess(condicao.Valor2);
                        }
                        else
                        {
                            condicaoGerada += "BETWEEN '" + EscaparValorSql(condicao.Valor1) + "' AND '" + EscaparValorSql(condicao.Valor2) + "'";
                        }
                        break;
                    case OperadorPesquisa.IgualA:
                        if (bancoAccess)
                        {
                            condicaoGerada += "= " + FormatarValorAccess(condicao.Valor1);
                        }
                        else
                        {
                            condicaoGerada += "= '" + EscaparValorSql(condicao.Valor1) + "'";
                        }
                        break;
                    case OperadorPesquisa.MaiorQue:
                        if (bancoAccess)
                        {
                            condicaoGerada += "> " + FormatarValorAccess(condicao.Valor1);
                        }
                        else
                        {
                            condicaoGerada += "> '" + EscaparValorSql(condicao.Valor1) + "'";
                        }
                        break;
                    case OperadorPesquisa.MenorQue:
                        if (bancoAccess)
                        {
                            condicaoGerada += "< " + FormatarValorAccess(condicao.Valor1);
                        }
                        else
                        {
                            condicaoGerada += "< '" + EscaparValorSql(condicao.Valor1) + "'";
                        }
                        break;
                    case OperadorPesquisa.MaiorOuIgualA:
                        if (bancoAccess)
                        {
                            condicaoGerada += ">= " + FormatarValorAccess(condicao.Valor1);
                        }
                        else
                        {
                            condicaoGerada += ">= '" + EscaparValorSql(condicao.Valor1) + "'";
                        }
                        break;
                    case OperadorPesquisa.MenorOuIgualA:
                        if (bancoAccess)
                        {
                            condicaoGerada += "<= " + FormatarValorAccess(condicao.Valor1);
                        }
                        else
                        {
                            condicaoGerada += "<= '" + EscaparValorSql(condicao.Valor1) + "'";
                        }
                        break;
                }
                condicaoGerada += condicao.FechaParenteses;
                // After the last sum condition, this closing parenthesis ends the IN list opened
                // near the top of the method.
                if (condicoesDeSoma.Last() == condicao)
                {
                    condicaoGerada += ") ";
                }
            }
            return condicaoGerada;
        }

        /// <summary>
        /// Makes a value usable inside a single-quoted SQL literal by doubling each single quote.
        /// For example, it's becomes it''s.
        /// </summary>
        private static string EscaparValorSql(object valor)
        {
            return Convert.ToString(valor)?.Replace("'", "''");
        }

        /// <summary>
        /// Numbers are written unquoted in invariant format, and everything else becomes an
        /// escaped, quoted string. NumberStyles.Float allows a sign, a decimal point and an
        /// exponent but not group separators. So "12.5" stays 12.5 and "1e3" becomes 1000, while
        /// "1,5" fails to parse and is sent as '1,5'.
        /// </summary>
        private static string FormatarValorAccess(object valor)
        {
            string texto = Convert.ToString(valor, CultureInfo.InvariantCulture);
            if (decimal.TryParse(texto, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal numero))
            {
                return numero.ToString(CultureInfo.InvariantCulture);
            }
            return "'" + EscaparValorSql(valor) + "'";
        }

        /// <summary>
        /// Returns the name of the model attribute that matches the condition's attribute by name.
        /// The result is null when the model has no such attribute, and an empty string when the
        /// object is neither an entity nor a link.
        /// </summary>
        public static string RecuperarNomeCampo(PesquisaVisualCondicao condicao)
        {
            if (condicao.Objeto is Entidade)
            {
                return ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome)?.Nome;
            }
            else if (condicao.Objeto is Ligacao)
            {
                return ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome)?.Nome;
            }
            return "";
        }

        /// <summary>
        /// Adds a schema or database prefix to a table name according to the provider. Names that
        /// already contain a dot are returned as given for Postgre and Oracle. Providers not
        /// handled here get the name unchanged. If anything throws, the value built so far is
        /// returned, which for Postgre may already have its quotes removed.
        /// </summary>
        public static string GetNomeTabelaComSchema(string nomeTabela, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada,
            BancoDeDados providerBanco, string usuarioNomeado)
        {
            string nomeTabelaSchema = nomeTabela;
            try
            {
                if (providerBanco == BancoDeDados.Postgre)
                {
                    //NOTA: Já aconteceu de pegar aspas junto, o replace inibe isso.
                    nomeTabelaSchema = nomeTabelaSchema.Replace("\"", "");
                    if (nomeTabelaSchema.Contains("."))
                    {
                        return nomeTabelaSchema;
                    }

                    // The schema is looked up through the integrated base's connection. For
                    // example, table clientes found in schema vendas becomes vendas.clientes.
                    var schema = BasesIntegradasBO.GetNomeSchemaDaTabela(configuracaoBaseIntegrada.Conexao, nomeTabelaSchema);
                    nomeTabelaSchema = schema + "." + nomeTabelaSchema;
                }
                else if (providerBanco == BancoDeDados.Oracle)
                {
                    if (nomeTabela.Contains("."))
                    {
                        return nomeTabela;
                    }
                    // Oracle tables are prefixed with the named user given by the caller.
                    nomeTabelaSchema = usuarioNomeado + "." + nomeTabela;
                }
                else if (providerBanco == BancoDeDados.Teradata)
                {
                    // Teradata takes the prefix from the Database entry of the connection string,
                    // and the name is left bare when that entry is empty.
                    var builder = new Teradata.Client.Provider.TdConnectionStringBuilder(configuracaoBaseIntegrada.Conexao.ConnectionString);
                    if (!string.IsNullOrEmpty(builder.Database))
                    {
                        nomeTabelaSchema = builder.Database + "." + nomeTabela;
                    }
                }

                return nomeTabelaSchema;
            }
            catch
            {
                return nomeTabelaSchema;
            }

        }


        /// <summary>
        /// Builds the join clauses for each auxiliary table of a bind and returns them in one
        /// string that starts with a space. Each table uses its own TipoJoin text and its
        /// schema-qualified name, aliased by IdTabelaParaSQL. Its key pairs are ANDed inside the ON
        /// clause.
        /// </summary>
        private static string GerarJoinsTabelaAuxilar(BindProxyItem bindItem, string idSQLTabelaPrincipal, string qualificadorAbre, string qualificadorFecha, bool bancoAccess, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada,
            BancoDeDados providerBanco, string usuarioNomeado)
        {
            string joins = " ";
            foreach (var tabela in bindItem.BindTabelasAuxiliares)
            {
                joins += " " + tabela.TipoJoin + " " + GetNomeTabelaComSchema(tabela.NomeTabela, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + qualificadorAbre + tabela.IdTabelaParaSQL + qualificadorFecha + " ON (";
                int indiceRel = 0;
                foreach (var rel in tabela.ChavesConexao)
                {
                    if (indiceRel > 0)
                    {
                        joins += " AND ";
                    }
                    // Only the aliases are wrapped in the qualifiers. Column names are inserted
                    // exactly as stored, so any quoting they need must already be part of the
                    // stored name.
                    joins += qualificadorAbre + idSQLTabelaPrincipal + qualificadorFecha + "." + rel.NomeCampoTabelaPrincipal + " = " + qualificadorAbre + tabela.IdTabelaParaSQL + qualificadorFecha + "." + rel.NomeCampoTabelaLigada;

                    indiceRel++;
                }
                joins += ") ";
                // Under Access each join adds one more closing parenthesis. The caller must have
                // opened one matching parenthesis per auxiliary table before the main table.
                if (bancoAccess)
                {
                    joins += ") ";
                }
            }
            return joins;
        }

        /// <summary>
        /// Returns the proxy type of the primary-key field with the given proxy name. If no field
        /// matches, First throws and the catch returns an empty string.
        /// </summary>
        public static string RetornaTipoDeCampoKey(string nomeCampo, BindProxyItem bind)
        {
            try
            {
                return bind.BindChavePrimaria.First(bin => bin.NomeCampoProxy == nomeCampo).TipoCampoProxy;
            }
            catch
            {
                return "";
            }
        }

    }
}
