/*
 * Builds SQL text for queries against integrated databases through proxy tables that describe
 * entities and the links between them. The largest method turns sum conditions on a link into an
 * extra `AND … IN (subquery)` predicate: it concatenates the link's primary key, joins the link to
 * both entities, filters by field conditions, groups by the key, and keeps only the groups whose
 * `SUM` passes a `HAVING` test. The smaller helpers format the literals that test uses, resolve
 * attribute names, qualify table names with a schema for each provider, emit joins to auxiliary
 * tables and look up a key field's type. Access gets its own syntax in several places.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;

namespace _solrezo.Caseboard.UI.Analise;
public partial class ItensRelacionados
{
    /// <summary>
    /// Returns a fragment that starts with " AND ", so it is meant to be appended to an existing
    /// WHERE clause. The fragment restricts rows to link keys whose grouped sums satisfy
    /// `condicoesDeSoma`. `abreIsNull`/`fechaIsNull` wrap both sides of every join comparison.
    /// `qualificadorAbre`/`qualificadorFecha` quote every alias and column name.
    /// </summary>
    private static string GerarCondicaoDeSomaParaLigacaoBasesIntegradas(Entidade entidadeA, Entidade entidadeB, Ligacao ligacao, List<PesquisaVisualCondicao> condicoesDeSoma, List<PesquisaVisualCondicao> condicoesDeCampo, List<BindProxyItem> bindsProxy, string qualificadorAbre, string qualificadorFecha, bool bancoAccess, string abreIsNull, string fechaIsNull)
    {
        string func_Result = "";
        // The link's bind is matched by the link name plus an `ObjetoID` equal to either entity's
        // Guid. Each entity bind needs both its model name and its own Guid. A missing bind makes
        // the alias lines below throw `NullReferenceException`.
        BindProxyItem bindLigacao = bindsProxy.Where(bind => bind.NomeObjeto == ligacao.Nome && (bind.ObjetoID == entidadeA.Guid || bind.ObjetoID == entidadeB.Guid)).FirstOrDefault();
        BindProxyItem bindEntidadeA = bindsProxy.Where(bind => bind.NomeObjeto == entidadeA.EntidadeModelo.Nome && bind.ObjetoID == entidadeA.Guid).FirstOrDefault();
        BindProxyItem bindEntidadeB = bindsProxy.Where(bind => bind.NomeObjeto == entidadeB.EntidadeModelo.Nome && bind.ObjetoID == entidadeB.Guid).FirstOrDefault();
        // SQL aliases are the first five characters of the bind's `ObjetoID` string. For example,
        // an id starting "3f2a9c1e-" gives alias "3f2a9".
        string idTabelaEntidadeA = bindEntidadeA.ObjetoID.ToString().Substring(0, 5);
        string idTabelaEntidadeB = bindEntidadeB.ObjetoID.ToString().Substring(0, 5);
        string idTabelaLigacao = bindLigacao.ObjetoID.ToString().Substring(0, 5);

        string tabelaEntidadeA = bindEntidadeA.TabelaProxy;
        string tabelaEntidadeB = bindEntidadeB.TabelaProxy;
        string tabelaLigacao = bindLigacao.TabelaProxy;

        bool primeira = true;
        // Builds one text key out of all primary key columns of the link. For keys ID and SEQ with
        // alias 3f2a9, brackets as qualifiers and a non-Access database, the result is
        // CONCAT(CAST([3f2a9].[ID] AS VARCHAR), ':', CAST([3f2a9].[SEQ] AS VARCHAR)). The same
        // expression serves as the outer operand, the DISTINCT column and the GROUP BY.
        string chavesLigacaoGroupBy = "CONCAT(";
        foreach (var cpLigacao in bindLigacao.BindChavePrimaria)
        {
            // Access joins the key columns with the `&` operator and no CAST. Other databases pass
            // CAST…AS VARCHAR arguments to CONCAT, separated by ':'.
            if (bancoAccess)
            {
                if (primeira)
                {
                    chavesLigacaoGroupBy += qualificadorAbre + idTabelaLigacao + qualificadorFecha + "." + qualificadorAbre + cpLigacao.NomeCampoProxy + qualificadorFecha;
                    primeira = false;
                }
                else
                    chavesLigacaoGroupBy += " & ':' & " + qualificadorAbre + idTabelaLigacao + qualificadorFecha + "." + qualificadorAbre + cpLigacao.NomeCampoProxy + qualificadorFecha;
            }
            else
            {
                if (primeira)
                {
                    chavesLigacaoGroupBy += "CAST(" + qualificadorAbre + idTabelaLigacao + qualificadorFecha + "." + qualificadorAbre + cpLigacao.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
                    primeira = false;
                }
                else
                    chavesLigacaoGroupBy += ", ':', CAST(" + qualificadorAbre + idTabelaLigacao + qualificadorFecha + "." + qualificadorAbre + cpLigacao.NomeCampoProxy + qualificadorFecha + " AS VARCHAR)";
            }
        }
        chavesLigacaoGroupBy += ")";
        // This opens the IN list. It is closed only when the last sum condition is written, at the
        // end of the loop below.
        func_Result += " AND " + chavesLigacaoGroupBy + " IN (";
        func_Result += "SELECT DISTINCT " + chavesLigacaoGroupBy + " ";
        func_Result += "FROM ";
        // Access requires nested joins to be parenthesised. Two opening parentheses here match the
        // extra ")" written after each of the two INNER JOINs.
        if (bancoAccess)
            func_Result += "((";
        func_Result += tabelaLigacao + " " + qualificadorAbre + idTabelaLigacao + qualificadorFecha + " ";
        func_Result += "INNER JOIN " + tabelaEntidadeA + " " + qualificadorAbre + idTabelaEntidadeA + qualificadorFecha + " ON (";
        primeira = true;
        // Uses the connection keys recorded for entity A's proxy table. If none match,
        // `FirstOrDefault` returns null and `.ConnectionKeys` throws. Several keys are joined with
        // "AND ".
        foreach (BindProxyConnectionKeys key in bindLigacao.BindConnectionKeys.Where(rel => rel.TabelaEntidadeLigada == tabelaEntidadeA).FirstOrDefault().ConnectionKeys)
        {
            if (primeira)
                primeira = false;
            else
            {
                func_Result += "AND ";
                primeira = false;
            }
            // Each comparison sets the entity's linked column against the link's column, with both
            // sides wrapped in the caller's null-handling text.
            func_Result += abreIsNull + qualificadorAbre + idTabelaEntidadeA + qualificadorFecha + "." + qualificadorAbre + key.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + idTabelaLigacao + qualificadorFecha + "." + qualificadorAbre + key.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
        }
        func_Result += ") ";
        if (bancoAccess)
            func_Result += ") ";
        func_Result += "INNER JOIN " + tabelaEntidadeB + " " + qualificadorAbre + idTabelaEntidadeB + qualificadorFecha + " ON (";
        primeira = true;
        foreach (BindProxyConnectionKeys key in bindLigacao.BindConnectionKeys.Where(rel => rel.TabelaEntidadeLigada == tabelaEntidadeB).FirstOrDefault().ConnectionKeys)
        {
            if (primeira)
                primeira = false;
            else
            {
                func_Result += "AND ";
                primeira = false;
            }
            func_Result += abreIsNull + qualificadorAbre + idTabelaEntidadeB + qualificadorFecha + "." + qualificadorAbre + key.CampoEntidadeLigada.NomeCampoProxy + qualificadorFecha + fechaIsNull + " = " + abreIsNull + qualificadorAbre + idTabelaLigacao + qualificadorFecha + "." + qualificadorAbre + key.CampoLigacao.NomeCampoProxy + qualificadorFecha + fechaIsNull;
        }
        func_Result += ") ";
        if (bancoAccess)
            func_Result += ") ";
        // Tracks the object Guids whose conditions are already written. Because every condition in
        // a loop shares the same `ObjetoGuid`, only the first field condition per object (entity
        // A, entity B, link) reaches the subquery.
        List<string> idsCamposAdicionados = new List<string>();
        bool primeiroCampo = true;
        // The first condition written opens the WHERE clause, and later ones are prefixed with
        // "AND ". Entity A is handled first, then entity B, then the link.
        if (condicoesDeCampo.Where(cond => cond.ObjetoGuid == entidadeA.Guid).Count() > 0)
            foreach (var condA in condicoesDeCampo.Where(cond => cond.ObjetoGuid == entidadeA.Guid))
            {
                if (!idsCamposAdicionados.Contains(condA.ObjetoGuid))
                {
                    if (primeiroCampo)
                    {
                        func_Result += "WHERE ";
                        primeiroCampo = false;
                    }
                    else
                        func_Result += "AND ";
                    // The field condition is rendered against the entity's own bind, so its
                    // columns use that entity's proxy table.
                    func_Result += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeA, condA, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                    idsCamposAdicionados.Add(condA.ObjetoGuid);
                }
            }
        if (condicoesDeCampo.Where(cond => cond.ObjetoGuid == entidadeB.Guid).Count() > 0)
            foreach (var condB in condicoesDeCampo.Where(cond => cond.ObjetoGuid == entidadeB.Guid))
            {
                if (!idsCamposAdicionados.Contains(condB.ObjetoGuid))
                {
                    if (primeiroCampo)
                    {
                        func_Result += "WHERE ";
                        primeiroCampo = false;
                    }
                    else
                        func_Result += "AND ";
                    func_Result += GerarCondicaoParaObjetosBasesIntegradas(bindEntidadeB, condB, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                    idsCamposAdicionados.Add(condB.ObjetoGuid);
                }
            }
        if (condicoesDeCampo.Where(cond => cond.ObjetoGuid == ligacao.Guid).Count() > 0)
            foreach (var condL in condicoesDeCampo.Where(cond => cond.ObjetoGuid == ligacao.Guid))
            {
                if (!idsCamposAdicionados.Contains(condL.ObjetoGuid))
                {
                    if (primeiroCampo)
                    {
                        func_Result += "WHERE ";
                        primeiroCampo = false;
                    }
                    else
                        func_Result += "AND ";
                    // Link conditions are rendered against the link bind.
                    func_Result += GerarCondicaoParaObjetosBasesIntegradas(bindLigacao, condL, bindsProxy, ligacao, qualificadorAbre, qualificadorFecha, bancoAccess);
                    idsCamposAdicionados.Add(condL.ObjetoGuid);
                }
            }
        // Grouping by the concatenated key gives one sum per link instance, which HAVING then
        // tests.
        func_Result += "GROUP BY " + chavesLigacaoGroupBy + " ";
        foreach (var cond in condicoesDeSoma)
        {
            var nomeCampo = RecuperarNomeCampo(cond);
            // Maps the Caseboard attribute name to the link's proxy column. An unknown attribute
            // makes `FirstOrDefault` return null, and reading `.CampoProxy` then throws. Every
            // summed column comes from the link table.
            var campoBind = bindLigacao.BindAtributos.Where(b => b.NomeAtributoCaseboard == nomeCampo).FirstOrDefault().CampoProxy.NomeCampoProxy;
            // The first condition opens HAVING. Later ones join with AND when `EOu` is empty or
            // "E", and with OR when it is "Ou". Any other `EOu` value writes no connector and no
            // SUM for that condition.
            if (condicoesDeSoma.First() == cond)
                func_Result += "HAVING " + cond.AbreParenteses + "SUM(" + qualificadorAbre + idTabelaLigacao + qualificadorFecha + "." + qualificadorAbre + campoBind + qualificadorFecha + ") ";
            else if (String.IsNullOrEmpty(cond.EOu) || cond.EOu == "E")
                func_Result += " AND " + cond.AbreParenteses + "SUM(" + qualificadorAbre + idTabelaLigacao + qualificadorFecha + "." + qualificadorAbre + campoBind + qualificadorFecha + ") ";
            else if (cond.EOu == "Ou")
                func_Result += " OR " + cond.AbreParenteses + "SUM(" + qualificadorAbre + idTabelaLigacao + qualificadorFecha + "." + qualificadorAbre + campoBind + qualificadorFecha + ") ";
            // An operator outside these seven cases appends nothing after the SUM.
            switch (EnumsTransform.GetEnumOperadorPesquisa(cond.Operador))
            {
                case OperadorPesquisa.DiferenteDe:
                    // Access gets numbers unquoted through `FormatarValorSomaAccess`. Other
                    // databases always receive a quoted string with doubled single quotes, so
                    // "O'Neil" becomes 'O''Neil'.
                    if (bancoAccess)
                        func_Result += "<> " + FormatarValorSomaAccess(cond.Valor1);
                    else
                        func_Result += "<> '" + EscaparAspasValorSoma(cond.Valor1) + "'";
                    break;
                case OperadorPesquisa.Entre:
                    if (bancoAccess)
                        func_Result += "BETWEEN " + FormatarValorSomaAccess(cond.Valor1) + " AND " + FormatarValorSomaAccess(cond.Valor2);
                    else
                        func_Result += "BETWEEN '" + EscaparAspasValorSoma(cond.Valor1) + "' AND '" + EscaparAspasValorSoma(cond.Valor2) + "'";
                    break;
                case OperadorPesquisa.IgualA:
                    if (bancoAccess)
                        func_Result += "= " + FormatarValorSomaAccess(cond.Valor1);
                    else
                        func_Result += "= '" + EscaparAspasValorSoma(cond.Valor1) + "'";
                    break;
                case OperadorPesquisa.MaiorQue:
                    if (bancoAccess)
                        func_Result += "> " + FormatarValorSomaAccess(cond.Valor1);
                    else
                        func_Result += "> '" + EscaparAspasValorSoma(cond.Valor1) + "'";
                    break;
                case OperadorPesquisa.MenorQue:
                    if (bancoAccess)
                        func_Result += "< " + FormatarValorSomaAccess(cond.Valor1);
                    else
                        func_Result += "< '" + EscaparAspasValorSoma(cond.Valor1) + "'";
                    break;
                case OperadorPesquisa.MaiorOuIgualA:
                    if (bancoAccess)
                        func_Result += ">= " + FormatarValorSomaAccess(cond.Valor1);
                    else
                        func_Result += ">= '" + EscaparAspasValorSoma(cond.Valor1) + "'";
                    break;
                case OperadorPesquisa.MenorOuIgualA:
                    if (bancoAccess)
                        func_Result += "<= " + FormatarValorSomaAccess(cond.Valor1);
                    else
                        func_Result += "<= '" + EscaparAspasValorSoma(cond.Valor1) + "'";
                    break;
            }
            // The closing parenthesis written for every condition pairs with its `AbreParenteses`.
            // After the last condition, one more ")" closes the IN subquery opened above.
            func_Result += cond.FechaParenteses;
            if (condicoesDeSoma.Last() == cond)
                func_Result += ") ";

        }
        return func_Result;
    }

    /// <summary>
    /// Doubles single quotes for use inside a SQL string literal. A null value yields null.
    /// </summary>
    private static string EscaparAspasValorSoma(object valor)
    {
        return valor?.ToString().Replace("'", "''");
    }

    /// <summary>
    /// Formats a sum comparison value for Access. Null or empty text is returned unchanged.
    /// </summary>
    private static string FormatarValorSomaAccess(object valor)
    {
        string texto = valor?.ToString();
        if (string.IsNullOrEmpty(texto))
            return texto;
        // Uses invariant culture with `NumberStyles.Float`, so " 1.50 " becomes 1.50 and "1e3"
        // becomes 1000 without quotes. "1,5" fails to parse because thousands separators are not
        // allowed, and is returned quoted as '1,5'.
        if (decimal.TryParse(texto.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal numero))
            return numero.ToString(CultureInfo.InvariantCulture);
        return "'" + EscaparAspasValorSoma(texto) + "'";
    }

    /// <summary>
    /// Returns the condition's attribute name only if it exists in the entity or link model. If it
    /// does not, the result is null.
    /// </summary>
    public static string RecuperarNomeCampo(PesquisaVisualCondicao condicao)
    {
        if (condicao.Objeto is Entidade)
            return ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome)?.Nome;

        else if (condicao.Objeto is Ligacao)
            return ((Ligacao)condicao.Objeto).LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == condicao.Atributo.Nome)?.Nome;
        // Objects that are neither `Entidade` nor `Ligacao` yield an empty string.
        return "";
    }

    /// <summary>
    /// Prefixes a table name with a schema according to the database provider. Providers with no
    /// case here get the name unchanged.
    /// </summary>
    public static string GetNomeTabelaComSchema(string nomeTabela, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, BancoDeDados providerBanco, string usuarioNomeado)
    {
        string nomeTabelaRetorno = nomeTabela;

        try
        {
            switch (providerBanco)
            {
                case BancoDeDados.SqlServer:
                // The default schema applies even when the name turns out to be already qualified.
                // For example, "Clientes" with schema "dbo" becomes "dbo.Clientes".
                if (string.IsNullOrEmpty(usuarioNomeado))
                    usuarioNomeado = configuracaoBaseIntegrada.Conexao.Schema;

                // A name that already contains a dot counts as schema-qualified and is returned as
                // given.
                if (nomeTabela.Contains("."))
                    return nomeTabela;

                //Caso venha o campo de usuario nomeado preenchido utiliza ele, caso contrario usa o schema salvo na conexao
                nomeTabelaRetorno = usuarioNomeado + "." + nomeTabela;
                break;
                case BancoDeDados.Postgre:
                //Remove do nome da tabela as aspas do nome para pegar o schema
                nomeTabelaRetorno = nomeTabelaRetorno.Replace("\"", "");

                if (nomeTabelaRetorno.Contains("."))
                    return nomeTabelaRetorno;

                //Pega o nome do schema da tabela na string de conexão
                nomeTabelaRetorno = BasesIntegradasBO.GetNomeSchemaDaTabela(configuracaoBaseIntegrada.Conexao, nomeTabelaRetorno) + "." + nomeTabelaRetorno;
                break;
                case BancoDeDados.MySQL:
                //Caso o schema esteja vazio usa o nome do banco de dados
                if (!string.IsNullOrEmpty(configuracaoBaseIntegrada.Conexao.Schema))
                    nomeTabelaRetorno = configuracaoBaseIntegrada.Conexao.Schema + "." + nomeTabela;
                else
                    nomeTabelaRetorno = configuracaoBaseIntegrada.Conexao.BancoDeDados + "." + nomeTabela;
                break;
                case BancoDeDados.SQLite:
                // SQLite names are left bare when no schema is configured.
                if (!string.IsNullOrEmpty(configuracaoBaseIntegrada.Conexao.Schema))
                    nomeTabelaRetorno = configuracaoBaseIntegrada.Conexao.Schema + "." + nomeTabela;
                break;
                case BancoDeDados.Firebird:
                case BancoDeDados.Access:
                // Firebird and Access concatenate `GetSchema()` directly with no dot added here,
                // so any separator must come from that call.
                nomeTabelaRetorno = configuracaoBaseIntegrada.Conexao.GetSchema() + nomeTabela;
                break;

            }

            return nomeTabelaRetorno;
        }
        catch
        {
            // Any exception returns the name as far as it was processed. For Postgres, that can be
            // the name with its quotes already removed.
            return nomeTabelaRetorno;
        }
    }

    /// <summary>
    /// For every auxiliary table, appends "&lt;TipoJoin&gt; &lt;schema.table&gt; &lt;alias&gt; ON
    /// (…)". The join conditions compare principal and auxiliary columns, joined by AND.
    /// </summary>
    private static string GerarJoinsTabelaAuxilar(BindProxyItem bindItem, string idSQLTabelaPrincipal, string qualificadorAbre, string qualificadorFecha, bool bancoAccess, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, BancoDeDados providerBanco, string usuarioNomeado)
    {
        string query = " ";
        foreach (var tabAuxiliar in bindItem.BindTabelasAuxiliares)
        {
            query += " " + tabAuxiliar.TipoJoin + " " + GetNomeTabelaComSchema(tabAuxiliar.NomeTabela, configuracaoBaseIntegrada, providerBanco, usuarioNomeado) + " " + qualificadorAbre + tabAuxiliar.IdTabelaParaSQL + qualificadorFecha + " ON (";
            int valor = 0;
            foreach (var chavesConexao in tabAuxiliar.ChavesConexao)
            {
                if (valor > 0) query += " AND ";
                // A key may name its own source alias. Keys that leave it empty fall back to the
                // principal table's alias.
                string tabelaOrigem = !string.IsNullOrEmpty(chavesConexao.IdTabelaPrincipal) ? chavesConexao.IdTabelaPrincipal : idSQLTabelaPrincipal;
                query += qualificadorAbre + tabelaOrigem + qualificadorFecha + "." + qualificadorAbre + chavesConexao.NomeCampoTabelaPrincipal + qualificadorFecha + " = " + qualificadorAbre + tabAuxiliar.IdTabelaParaSQL + qualificadorFecha + "." + qualificadorAbre + chavesConexao.NomeCampoTabelaLigada + qualificadorFecha;
                valor++;
            }
            query += ") ";
            // Access closes one extra parenthesis per auxiliary join, following its nested-join
            // syntax.
            if (bancoAccess)
                query += ") ";
        }
        return query;
    }

    /// <summary>
    /// Returns the proxy type of the named primary key field, or an empty string if none matches. A
    /// missing field makes `First` throw, which the catch turns into "".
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
