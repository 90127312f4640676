/*
 * Builds the text of a SQL SELECT that fetches the row or rows linking one specific record of
 * entity A to one specific record of entity B, using a link defined in an integrated-database
 * configuration. The database type sets the identifier quoting, the wrapper applied to join keys,
 * and whether the FROM clause is nested in parentheses. The three bind proxies, for entity A,
 * entity B and the link, are looked up by Guid in the configuration's binds. Their key and
 * attribute columns are selected with the prefixes "EP", "EL" and "Lig". The FROM starts at entity
 * B's table and reaches entity A either through the link's own table or through a direct key join.
 * Auxiliary-table joins and schema-qualified table names come from GerarJoinsTabelaAuxilar and
 * GetNomeTabelaComSchema, and the WHERE pins both sides to the key values carried by the two
 * ProxyIdentificador arguments.
 */
using _solrezo.Caseboard.Entities;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ItensRelacionados
    {
        /// <summary>
        /// Returns the finished SQL, or an empty string when a key filter for either side cannot be
        /// built. Only ligacaoConfigBaseIntegrada, configuracaoBaseIntegrada and the two
        /// ProxyIdentificador arguments are read. The link supplies the two entities and its own
        /// Guid, and the configuration supplies the connection type, the table user and the binds.
        /// </summary>
        private static string MontarStringLigacoesEmComumBasesIntegradas(Entidade entidadeABoard, Entidade entidadeBBoard, ProxyIdentificador proxyIdentificadorEntidadeA,
                                    ProxyIdentificador proxyIdentificadorEntidadeB, Ligacao ligacaoConfigBaseIntegrada, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada)
        {
            BancoDeDados tipoBancoDeDados;
            // Every later choice of quoting, null wrapping, DISTINCT and parenthesis nesting is
            // keyed off this connection type.
            tipoBancoDeDados = configuracaoBaseIntegrada.Conexao.Tipo;

            // Handed to GetNomeTabelaComSchema on every FROM and JOIN table name.
            string username = configuracaoBaseIntegrada.UsuarioTabelas;
            // These two entities are used only at the self-link test further down, which compares
            // their EntidadeModelo names.
            Entidade entidadeA = ligacaoConfigBaseIntegrada.EntidadeA;
            Entidade entidadeB = ligacaoConfigBaseIntegrada.EntidadeB;

            // Every case below assigns all four strings, so these empty starting values never
            // survive the switch.
            string caracterInicialTabela = "";
            string caracterFinalTabela = "";
            string ifNullSql = "";
            string ifNullConcat = "";
            bool appendFrom = false;
            // An empty ifNullSql and ifNullConcat leave join keys compared as they are. A
            // non-empty pair wraps each key operand, so under Oracle a key x becomes NVL(alias.x,
            // 0).
            switch (tipoBancoDeDados)
            {
                // CaseReader is the only type that sets appendFrom, which adds the extra
                // parentheses around the joins in the FROM clause. It is also the only type that
                // quotes with square brackets.
                case BancoDeDados.CaseReader:
                    appendFrom = true;
                    caracterInicialTabela = "[";
                    caracterFinalTabela = "]";
                    ifNullSql = "";
                    ifNullConcat = "";
                    break;
                case BancoDeDados.MySQL:
                    caracterInicialTabela = "\"";
                    caracterFinalTabela = "\"";
                    ifNullSql = "";
                    ifNullConcat = "";
                    break;
                // Postgre gets no quoting, so table, alias and column names are emitted bare.
                case BancoDeDados.Postgre:
                    caracterInicialTabela = "";
                    caracterFinalTabela = "";
                    ifNullSql = "";
                    ifNullConcat = "";
                    break;
                case BancoDeDados.SQLite:
                    caracterInicialTabela = "\"";
                    caracterFinalTabela = "\"";
                    // SQLite pairs COALESCE with a quoted '0', while Oracle and the default case
                    // use an unquoted 0.
                    ifNullSql = "COALESCE(";
                    ifNullConcat = ", '0')";
                    break;
                case BancoDeDados.Oracle:
                    caracterInicialTabela = "\"";
                    caracterFinalTabela = "\"";
                    ifNullSql = "NVL(";
                    ifNullConcat = ", 0)";
                    break;
                case BancoDeDados.ODBC:
                    caracterInicialTabela = "\"";
                    caracterFinalTabela = "\"";
                    ifNullSql = "";
                    ifNullConcat = "";
                    break;
                // Any enum value not listed above, including types not named here, gets double
                // quotes and ISNULL(..., 0).
                default:
                    caracterInicialTabela = "\"";
                    caracterFinalTabela = "\"";
                    ifNullSql = "ISNULL(";
                    ifNullConcat = ", 0)";
                    break;
            }
            // Each lookup takes the first bind whose ObjetoID equals the Guid. The method needs
            // all three binds to exist, because the alias lines below read ObjetoID from each one
            // and would throw on a null.
            BindProxyItem bindProxyLigacaoConfigBaseIntegrada = configuracaoBaseIntegrada.binds.FirstOrDefault(lig => lig.ObjetoID == ligacaoConfigBaseIntegrada.Guid);
            BindProxyItem bindProxyEntidadePrincipal = configuracaoBaseIntegrada.binds.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfigBaseIntegrada.EntidadeA.Guid);
            BindProxyItem bindProxyEntidadeLigada = configuracaoBaseIntegrada.binds.FirstOrDefault(bin => bin.ObjetoID == ligacaoConfigBaseIntegrada.EntidadeB.Guid);

            // Each alias is the first five characters of the bind's Guid string. For example, a
            // Guid beginning "3fa85f64" gives the alias "3fa85".
            string aliasEntidadeA = bindProxyEntidadePrincipal.ObjetoID.ToString().Substring(0, 5);
            string aliasEntidadeB = bindProxyEntidadeLigada.ObjetoID.ToString().Substring(0, 5);
            string aliasLigacao = bindProxyLigacaoConfigBaseIntegrada.ObjetoID.ToString().Substring(0, 5);
            int outInt = 0;
            // A prefix made only of decimal digits, such as "12345", parses as an int and becomes
            // "a12345". A prefix containing any hex letter, such as "3fa85", is kept as it is.
            if (int.TryParse(aliasEntidadeA, out outInt))
            {
                aliasEntidadeA = "a" + aliasEntidadeA;
            }
            if (int.TryParse(aliasEntidadeB, out outInt))
            {
                aliasEntidadeB = "a" + aliasEntidadeB;
            }
            if (int.TryParse(aliasLigacao, out outInt))
            {
                aliasLigacao = "a" + aliasLigacao;
            }


            string SQL;
            // Oracle gets a plain SELECT, and every other type adds DISTINCT to drop duplicate
            // rows.
            if (tipoBancoDeDados == BancoDeDados.Oracle)
            {
                SQL = "SELECT ";
            }
            else
            {
                SQL = "SELECT DISTINCT ";
            }
            string TabelaA = "";
            string TabelaB = "";
            string TabelaLigacao = "";
            // Only the first primary-key column of entity A is written without a leading ", ".
            // Every later column, for all three binds, starts with ", " and relies on this loop
            // having written the first one.
            bool first = true;
            // One part is quoted whole, and two or more parts keep only the first two, quoted
            // separately. Under CaseReader, "dbo.Pessoa" gives "[dbo].[Pessoa]". Under MySQL,
            // "Pessoa" gives "\"Pessoa\"".
            string[] splitTabela = bindProxyEntidadePrincipal.TabelaProxy.Split('.');
            if (splitTabela.Count() == 1)
            {
                TabelaA = caracterInicialTabela + splitTabela[0] + caracterFinalTabela;
            }
            else
            {
                TabelaA = caracterInicialTabela + splitTabela[0] + caracterFinalTabela + "." + caracterInicialTabela + splitTabela[1] + caracterFinalTabela;
            }
            foreach (var pkEntidadePrincipal in bindProxyEntidadePrincipal.BindChavePrimaria)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    SQL += ", ";
                }

                // A key on the entity's main table is read through the entity alias. Any other key
                // is read through an auxiliary table's IdTabelaParaSQL.
                if (pkEntidadePrincipal.NomeTabelaProxy == bindProxyEntidadePrincipal.TabelaProxy)
                {
                    // The output column is named "EP" plus the field name, so a key field Id comes
                    // back as EPId.
                    SQL += caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + "." + caracterInicialTabela + pkEntidadePrincipal.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "EP" + pkEntidadePrincipal.NomeCampoProxy + caracterFinalTabela;
                }
                else
                {
                    // The auxiliary table must match both by name and by a non-empty
                    // IdTabelaAuxiliar. When none matches, the key column is silently left out of
                    // the list.
                    BindProxyTabelaAuxiliar bindTabela = bindProxyEntidadePrincipal.BindTabelasAuxiliares.FirstOrDefault(bin =>
                         bin.NomeTabela == pkEntidadePrincipal.NomeTabelaProxy && !string.IsNullOrEmpty(pkEntidadePrincipal.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == pkEntidadePrincipal.IdTabelaAuxiliar);
                    if (bindTabela != null)
                    {
                        SQL += caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + pkEntidadePrincipal.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "EP" + pkEntidadePrincipal.NomeCampoProxy + caracterFinalTabela;
                    }
                }
            }
            // Adds entity A's non-key attributes after its keys. They are read from the main table
            // or from a matching auxiliary table, the same way as the keys.
            foreach (var campoEntidadePrincipal in bindProxyEntidadePrincipal.BindAtributos)
            {
                // A field already selected as a key is skipped. The match is by field name only,
                // whichever table the field belongs to.
                if (!bindProxyEntidadePrincipal.BindChavePrimaria.Any(pk => pk.NomeCampoProxy == campoEntidadePrincipal.CampoProxy.NomeCampoProxy))
                {
                    if (campoEntidadePrincipal.CampoProxy.NomeTabelaProxy == bindProxyEntidadePrincipal.TabelaProxy)
                    {
                        // The type name is checked in lower case for "char", "text" or "string",
                        // which covers names such as varchar, nvarchar and character. Columns of
                        // these types are wrapped in LTRIM(RTRIM(...)) so surrounding spaces are
                        // dropped from the result.
                        if (campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("text") ||
                            campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                        {
                            SQL += ", LTRIM(RTRIM(" + caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + "." + caracterInicialTabela + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + caracterFinalTabela + ")) AS " + caracterInicialTabela + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                        }
                        else
                        {
                            SQL += ", " + caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + "." + caracterInicialTabela + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                        }
                    }
                    else
                    {
                        // Uses the same name-plus-IdTabelaAuxiliar match as the key lookup. An
                        // attribute with no matching auxiliary table is omitted.
                        BindProxyTabelaAuxiliar bindTabela = bindProxyEntidadePrincipal.BindTabelasAuxiliares.FirstOrDefault(bin =>
                            bin.NomeTabela == campoEntidadePrincipal.CampoProxy.NomeTabelaProxy && !string.IsNullOrEmpty(campoEntidadePrincipal.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == campoEntidadePrincipal.CampoProxy.IdTabelaAuxiliar);
                        if (bindTabela != null)
                        {
                            if (campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("text") ||
                                campoEntidadePrincipal.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                            {
                                SQL += ", LTRIM(RTRIM(" + caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + caracterFinalTabela + ")) AS " + caracterInicialTabela + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                            }
                            else
                            {
                                SQL += ", " + caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "EP" + campoEntidadePrincipal.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                            }
                        }
                    }
                }
            }
            // Entity B's table name is quoted the same way as entity A's. TabelaB later becomes
            // the first table of the FROM clause.
            splitTabela = bindProxyEntidadeLigada.TabelaProxy.Split('.');
            if (splitTabela.Count() == 1)
            {
                TabelaB = caracterInicialTabela + splitTabela[0] + caracterFinalTabela;
            }
            else
            {
                TabelaB = caracterInicialTabela + splitTabela[0] + caracterFinalTabela + "." + caracterInicialTabela + splitTabela[1] + caracterFinalTabela;
            }


            // Entity B's keys always start with ", " because entity A's columns come first. They
            // are aliased "EL" plus the field name.
            foreach (var pkEntidadeLigada in bindProxyEntidadeLigada.BindChavePrimaria)
            {
                if (pkEntidadeLigada.NomeTabelaProxy == bindProxyEntidadeLigada.TabelaProxy)
                {
                    SQL += ", " + caracterInicialTabela + aliasEntidadeB + caracterFinalTabela + "." + caracterInicialTabela + pkEntidadeLigada.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "EL" + pkEntidadeLigada.NomeCampoProxy + caracterFinalTabela;
                }
                else
                {
                    BindProxyTabelaAuxiliar bindTabela = bindProxyEntidadeLigada.BindTabelasAuxiliares.FirstOrDefault(bin =>
                        bin.NomeTabela == pkEntidadeLigada.NomeTabelaProxy && !string.IsNullOrEmpty(pkEntidadeLigada.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == pkEntidadeLigada.IdTabelaAuxiliar);
                    if (bindTabela != null)
                    {
                        SQL += ", " + caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + pkEntidadeLigada.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "EL" + pkEntidadeLigada.NomeCampoProxy + caracterFinalTabela;
                    }
                }
            }
            // Entity B's non-key attributes follow the same trimming and auxiliary-table rules as
            // entity A's, with the "EL" prefix.
            foreach (var campoEntidadeLigada in bindProxyEntidadeLigada.BindAtributos)
            {
                if (!bindProxyEntidadeLigada.BindChavePrimaria.Any(pk => pk.NomeCampoProxy == campoEntidadeLigada.CampoProxy.NomeCampoProxy))
                {
                    if (campoEntidadeLigada.CampoProxy.NomeTabelaProxy == bindProxyEntidadeLigada.TabelaProxy)
                    {
                        if (campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("text") ||
                            campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                        {
                            SQL += ", LTRIM(RTRIM(" + caracterInicialTabela + aliasEntidadeB + caracterFinalTabela + "." + caracterInicialTabela + campoEntidadeLigada.CampoProxy.NomeCampoProxy + caracterFinalTabela + ")) AS " + caracterInicialTabela + "EL" + campoEntidadeLigada.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                        }
                        else
                        {
                            SQL += ", " + caracterInicialTabela + aliasEntidadeB + caracterFinalTabela + "." + caracterInicialTabela + campoEntidadeLigada.CampoProxy.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "EL" + campoEntidadeLigada.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                        }
                    }
                    else
                    {
                        BindProxyTabelaAuxiliar bindTabela = bindProxyEntidadeLigada.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == campoEntidadeLigada.CampoProxy.NomeTabelaProxy &&
                                        !string.IsNullOrEmpty(campoEntidadeLigada.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == campoEntidadeLigada.CampoProxy.IdTabelaAuxiliar);
                        if (bindTabela != null)
                        {
                            if (campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("text") ||
                                campoEntidadeLigada.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                            {
                                SQL += ", LTRIM(RTRIM(" + caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + campoEntidadeLigada.CampoProxy.NomeCampoProxy + caracterFinalTabela + ")) AS " + caracterInicialTabela + "EL" + campoEntidadeLigada.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                            }
                            else
                            {
                                SQL += ", " + caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + campoEntidadeLigada.CampoProxy.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "EL" + campoEntidadeLigada.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                            }
                        }
                    }
                }
            }
            // TabelaLigacao is filled only when the link bind has its own table. Whether it stays
            // empty later decides between joining through the link table and joining A to B
            // directly.
            if (bindProxyLigacaoConfigBaseIntegrada.TabelaProxy != "" && bindProxyLigacaoConfigBaseIntegrada.TabelaProxy != null)
            {
                splitTabela = bindProxyLigacaoConfigBaseIntegrada.TabelaProxy.Split('.');
                if (splitTabela.Count() == 1)
                {
                    TabelaLigacao = caracterInicialTabela + splitTabela[0] + caracterFinalTabela;
                }
                else
                {
                    TabelaLigacao = caracterInicialTabela + splitTabela[0] + caracterFinalTabela + "." + caracterInicialTabela + splitTabela[1] + caracterFinalTabela;
                }
                // The link's own key columns are selected through the link alias or its auxiliary
                // tables, with the "Lig" prefix.
                foreach (var pkLigacao in bindProxyLigacaoConfigBaseIntegrada.BindChavePrimaria)
                {
                    if (pkLigacao.NomeTabelaProxy == bindProxyLigacaoConfigBaseIntegrada.TabelaProxy)
                    {
                        SQL += ", " + caracterInicialTabela + aliasLigacao + caracterFinalTabela + "." + caracterInicialTabela + pkLigacao.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "Lig" + pkLigacao.NomeCampoProxy + caracterFinalTabela;
                    }
                    else
                    {
                        BindProxyTabelaAuxiliar bindTabelaLig = bindProxyLigacaoConfigBaseIntegrada.BindTabelasAuxiliares.FirstOrDefault(bin =>
                            bin.NomeTabela == pkLigacao.NomeTabelaProxy && !string.IsNullOrEmpty(pkLigacao.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == pkLigacao.IdTabelaAuxiliar);
                        if (bindTabelaLig != null)
                        {
                            SQL += ", " + caracterInicialTabela + bindTabelaLig.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + pkLigacao.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "Lig" + pkLigacao.NomeCampoProxy + caracterFinalTabela;
                        }
                    }
                }
            }
            // This loop runs even when the link has no table of its own. In that case the test
            // below compares each field's table to an empty or null name.
            foreach (var campoLigacao in bindProxyLigacaoConfigBaseIntegrada.BindAtributos)
            {
                if (!bindProxyLigacaoConfigBaseIntegrada.BindChavePrimaria.Any(pk => pk.NomeCampoProxy == campoLigacao.CampoProxy.NomeCampoProxy))
                {
                    if (campoLigacao.CampoProxy.NomeTabelaProxy == bindProxyLigacaoConfigBaseIntegrada.TabelaProxy)
                    {
                        if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") ||
                            campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                        {
                            SQL += ", LTRIM(RTRIM(" + caracterInicialTabela + aliasLigacao + caracterFinalTabela + "." + caracterInicialTabela + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela + ")) AS " + caracterInicialTabela + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                        }
                        else
                        {
                            SQL += ", " + caracterInicialTabela + aliasLigacao + caracterFinalTabela + "." + caracterInicialTabela + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                        }
                    }
                    else
                    {
                        // The link's auxiliary table is looked up with the same
                        // name-plus-IdTabelaAuxiliar match used for the entities.
                        BindProxyTabelaAuxiliar bindTabela = bindProxyLigacaoConfigBaseIntegrada.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == campoLigacao.CampoProxy.NomeTabelaProxy &&
                            !string.IsNullOrEmpty(campoLigacao.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == campoLigacao.CampoProxy.IdTabelaAuxiliar);
                        if (bindTabela != null)
                        {
                            if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") ||
                                campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                            {
                                SQL += ", LTRIM(RTRIM(" + caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela + ")) AS " + caracterInicialTabela + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                            }
                            else
                            {
                                SQL += ", " + caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                            }
                        }
                        else
                        {
                            // When the link has no table and the field is not in one of its
                            // auxiliary tables, the field is read from entity A's alias if it
                            // lives on A's main table. Otherwise it is read from entity B's alias
                            // if it lives on B's main table, and in every other case it is left
                            // out.
                            if (string.IsNullOrEmpty(bindProxyLigacaoConfigBaseIntegrada.TabelaProxy))
                            {
                                if (campoLigacao.CampoProxy.NomeTabelaProxy == bindProxyEntidadePrincipal.TabelaProxy)
                                {
                                    if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") ||
                                        campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                    {
                                        SQL += ", LTRIM(RTRIM(" + caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + "." + caracterInicialTabela + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela + ")) AS " + caracterInicialTabela + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                                    }
                                    else
                                    {
                                        SQL += ", " + caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + "." + caracterInicialTabela + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                                    }
                                }
                                else
                                {
                                    if (campoLigacao.CampoProxy.NomeTabelaProxy == bindProxyEntidadeLigada.TabelaProxy)
                                    {
                                        if (campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("text") ||
                                        campoLigacao.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                        {
                                            SQL += ", LTRIM(RTRIM(" + caracterInicialTabela + aliasEntidadeB + caracterFinalTabela + "." + caracterInicialTabela + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela + ")) AS " + caracterInicialTabela + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                                        }
                                        else
                                        {
                                            SQL += ", " + caracterInicialTabela + aliasEntidadeB + caracterFinalTabela + "." + caracterInicialTabela + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela + " AS " + caracterInicialTabela + "Lig" + campoLigacao.CampoProxy.NomeCampoProxy + caracterFinalTabela;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Under CaseReader with a link table, the two opening parentheses written here are
            // later closed, one each, by the "))" written after each of the two ON clauses. This
            // nests the form ((B JOIN L ON (...)) JOIN A ON (...)).
            if (appendFrom)
            {
                if (!string.IsNullOrEmpty(TabelaLigacao))
                {
                    SQL += " FROM ((";
                }
                else
                {
                    SQL += " FROM ";
                }
            }
            else
            {
                SQL += " FROM ";
            }
            // Entity B is the driving table, written with its schema-qualified name and its alias.
            SQL += GetNomeTabelaComSchema(TabelaB, configuracaoBaseIntegrada, tipoBancoDeDados, username) + " " + caracterInicialTabela + aliasEntidadeB + caracterFinalTabela;
            // B's auxiliary tables are joined straight after B and before any link or entity-A
            // join. appendFrom is passed so the helper can follow the same nesting.
            SQL += GerarJoinsTabelaAuxilar(bindProxyEntidadeLigada, aliasEntidadeB, caracterInicialTabela, caracterFinalTabela, appendFrom, configuracaoBaseIntegrada, tipoBancoDeDados, username);

            if (!string.IsNullOrEmpty(TabelaLigacao))
            {
                SQL += " INNER JOIN " + GetNomeTabelaComSchema(TabelaLigacao, configuracaoBaseIntegrada, tipoBancoDeDados, username) + " " + caracterInicialTabela + aliasLigacao + caracterFinalTabela + " ON (";
                // Picks the key set that ties the link table to entity B's table, taking the first
                // match.
                BindProxyConnection conexaoEntidadeLigadaLigacao = bindProxyLigacaoConfigBaseIntegrada.BindConnectionKeys.FirstOrDefault(bin =>
                        bin.TabelaEntidadeLigada == bindProxyEntidadeLigada.TabelaProxy);
                // For a self-link, where both entities share the same model name, the last
                // matching key set is used instead of the first. The entity-A join below then
                // excludes this set by entidadeLigadaID, so the two ends bind through different
                // key sets. For example, a Pessoa-to-Pessoa link with two key sets on table Pessoa
                // gives B the last set and A the earlier one.
                if (entidadeA.EntidadeModelo.Nome == entidadeB.EntidadeModelo.Nome)
                {
                    conexaoEntidadeLigadaLigacao = bindProxyLigacaoConfigBaseIntegrada.BindConnectionKeys.LastOrDefault(bin =>
                        bin.TabelaEntidadeLigada == bindProxyEntidadeLigada.TabelaProxy);

                }
                first = true;
                // A matching key set must exist, otherwise reading ConnectionKeys throws. Each key
                // pair becomes B.field = L.field, wrapped by the null function and joined with
                // AND. Under Oracle, one pair Id/PessoaId gives NVL(B.Id, 0) = NVL(L.PessoaId, 0).
                foreach (var connectionKey in conexaoEntidadeLigadaLigacao.ConnectionKeys)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        SQL += " AND ";
                    }
                    SQL += ifNullSql + caracterInicialTabela + aliasEntidadeB + caracterFinalTabela + "." + caracterInicialTabela + connectionKey.CampoEntidadeLigada.NomeCampoProxy + caracterFinalTabela + ifNullConcat + " = " + ifNullSql + caracterInicialTabela + aliasLigacao + caracterFinalTabela + "." + caracterInicialTabela + connectionKey.CampoLigacao.NomeCampoProxy + caracterFinalTabela + ifNullConcat;
                }
                // The first ")" closes this ON clause, and under CaseReader the second closes one
                // of the two "(" opened after FROM.
                if (appendFrom)
                {
                    SQL += "))";
                }
                else
                {
                    SQL += ")";
                }

                // The link table's auxiliary tables are joined after the link's ON clause and
                // before entity A.
                SQL += GerarJoinsTabelaAuxilar(bindProxyLigacaoConfigBaseIntegrada, aliasLigacao, caracterInicialTabela, caracterFinalTabela, appendFrom, configuracaoBaseIntegrada, tipoBancoDeDados, username);
                // Entity A is joined last on the link path, through the link table.
                SQL += " INNER JOIN " + GetNomeTabelaComSchema(TabelaA, configuracaoBaseIntegrada, tipoBancoDeDados, username) + " " + caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + " ON (";

                // Chooses the key set that reaches entity A's table but has a different
                // entidadeLigadaID from the set used for B. That set must exist, since its
                // ConnectionKeys are read straight after.
                BindProxyConnection conexaoEntidadeFocoLigacao = bindProxyLigacaoConfigBaseIntegrada.BindConnectionKeys.FirstOrDefault(bin =>
                    bin.TabelaEntidadeLigada == bindProxyEntidadePrincipal.TabelaProxy && bin.entidadeLigadaID != conexaoEntidadeLigadaLigacao.entidadeLigadaID);
                first = true;
                foreach (var connectionKey in conexaoEntidadeFocoLigacao.ConnectionKeys)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        SQL += " AND ";
                    }
                    // Here the operands run link field first, then entity A field. Each pair is
                    // wrapped by the null function the same way as on the B side.
                    SQL += ifNullSql + caracterInicialTabela + aliasLigacao + caracterFinalTabela + "." + caracterInicialTabela + connectionKey.CampoLigacao.NomeCampoProxy + caracterFinalTabela + ifNullConcat + " = " + ifNullSql + caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + "." + caracterInicialTabela + connectionKey.CampoEntidadeLigada.NomeCampoProxy + caracterFinalTabela + ifNullConcat;
                }
                // Closes the ON clause, and under CaseReader the second parenthesis opened after
                // FROM.
                if (appendFrom)
                {
                    SQL += "))";
                }
                else
                {
                    SQL += ")";
                }

                // Entity A's auxiliary tables are joined after A's ON clause.
                SQL += GerarJoinsTabelaAuxilar(bindProxyEntidadePrincipal, aliasEntidadeA, caracterInicialTabela, caracterFinalTabela, appendFrom, configuracaoBaseIntegrada, tipoBancoDeDados, username);
            }
            else
            {
                // Without a link table, entity A is joined straight to B. The direct key set is
                // chosen by both B's table name and B's bind Guid.
                SQL += " INNER JOIN " + GetNomeTabelaComSchema(TabelaA, configuracaoBaseIntegrada, tipoBancoDeDados, username) + " " + caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + " ON (";
                BindProxyConnectionDirect conexaoEntidadeA = bindProxyLigacaoConfigBaseIntegrada.BindConnectionKeysDirect.FirstOrDefault(bin =>
                            bin.TabelaEntidadeB == bindProxyEntidadeLigada.TabelaProxy && bin.entidadeBID == bindProxyEntidadeLigada.ObjetoID);
                first = true;
                foreach (var connectionKey in conexaoEntidadeA.ConnectionKeysDirect)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        SQL += " AND ";
                    }
                    // Each direct pair compares an entity A field to an entity B field, wrapped by
                    // the null function and joined with AND.
                    SQL += ifNullSql + caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + "." + caracterInicialTabela + connectionKey.CampoEntidadeA.NomeCampoProxy + caracterFinalTabela + ifNullConcat + " = " + ifNullSql + caracterInicialTabela + aliasEntidadeB + caracterFinalTabela + "." + caracterInicialTabela + connectionKey.CampoEntidadeB.NomeCampoProxy + caracterFinalTabela + ifNullConcat;
                }
                // Both branches write a single ")". No "((" was opened after FROM on this path, so
                // only the ON clause needs closing.
                if (appendFrom)
                {
                    SQL += ")";
                }
                else
                {
                    SQL += ")";
                }
                SQL += GerarJoinsTabelaAuxilar(bindProxyEntidadePrincipal, aliasEntidadeA, caracterInicialTabela, caracterFinalTabela, appendFrom, configuracaoBaseIntegrada, tipoBancoDeDados, username);
            }

            // The WHERE is appended now, but the method returns it only if both side filters below
            // end up non-empty.
            SQL += " WHERE ";
            string WhereBoardA = string.Empty;
            string WhereBoardB = string.Empty;
            first = true;
            // Builds entity A's filter from the identifier's primary-key values. Each key column's
            // type is resolved by RetornaTipoDeCampoKey against entity A's bind.
            foreach (var pkEntidade in proxyIdentificadorEntidadeA.ChavePrimariaProxy)
            {
                string tipo = RetornaTipoDeCampoKey(pkEntidade.Campo, bindProxyEntidadePrincipal);
                if (first)
                {
                    first = false;
                }
                else
                {
                    WhereBoardA += " AND ";
                }
                string tabelaEntidade = bindProxyEntidadePrincipal.TabelaProxy;
                string quotKey = "'";
                // Any type name containing one of these numeric or boolean words is compared
                // unquoted, and every other type is compared as a quoted string. For example, "42"
                // on an integer gives = 42, while "O'Neil" on a varchar gives = 'O''Neil', with
                // the embedded quote doubled.
                if (tipo.ToLower().Contains("integer") || tipo.ToLower().Contains("tinyint") || tipo.ToLower().Contains("smallint") || tipo.ToLower().Contains("counter") ||
                   tipo.ToLower().Contains("bigint") || tipo.ToLower().Contains("decimal") || tipo.ToLower().Contains("float") || tipo.ToLower().Contains("single") ||
                   tipo.ToLower().Contains("double") || tipo.ToLower().Contains("numeric") || tipo.ToLower().Contains("currency") ||
                   tipo.ToLower().Contains("boolean") || tipo.ToLower().Contains("real"))
                {
                    quotKey = "";
                }
                // A key on the main table is filtered through entity A's alias.
                if (pkEntidade.Tabela == tabelaEntidade)
                {
                    if (!string.IsNullOrEmpty(pkEntidade.Valor))
                    {
                        WhereBoardA += caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " = " + quotKey + pkEntidade.Valor.Replace("'", "''") + quotKey;
                    }
                    else
                    {
                        // An empty or null key value matches either an empty string or NULL, for
                        // example (A.Cod = '' OR A.Cod IS NULL).
                        WhereBoardA += "(";
                        WhereBoardA += caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " = " + "''" + " OR ";
                        WhereBoardA += caracterInicialTabela + aliasEntidadeA + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " IS NULL";
                        WhereBoardA += ")";
                    }
                }
                else
                {
                    // Unlike the SELECT lookups, this one matches the auxiliary table by name only
                    // and takes the first such table.
                    BindProxyTabelaAuxiliar bindTabela = bindProxyEntidadePrincipal.BindTabelasAuxiliares.FirstOrDefault(bin =>
                       bin.NomeTabela == pkEntidade.Tabela);
                    if (bindTabela != null)
                    {
                        if (!string.IsNullOrEmpty(pkEntidade.Valor))
                        {
                            WhereBoardA += caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " = " + quotKey + pkEntidade.Valor.Replace("'", "''") + quotKey;
                        }
                        else
                        {
                            WhereBoardA += "(";
                            WhereBoardA += caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " = " + "''" + " OR ";
                            WhereBoardA += caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " IS NULL";
                            WhereBoardA += ")";
                        }
                    }
                    else
                    {
                        // A key whose table matches neither the main table nor an auxiliary table
                        // clears everything built so far for A. If no later key adds text, the
                        // check at the end returns an empty string.
                        WhereBoardA = string.Empty;
                    }
                }
            }
            first = true;
            // Builds entity B's filter the same way, resolving key types and auxiliary tables
            // against entity B's bind and aliasing through aliasEntidadeB.
            foreach (var pkEntidade in proxyIdentificadorEntidadeB.ChavePrimariaProxy)
            {
                string tipo = RetornaTipoDeCampoKey(pkEntidade.Campo, bindProxyEntidadeLigada);
                if (first)
                {
                    first = false;
                }
                else
                {
                    WhereBoardB += " AND ";
                }
                string tabelaEntidade = bindProxyEntidadeLigada.TabelaProxy;
                string quotKey = "'";
                // Uses the same unquoted-type word list as entity A's filter.
                if (tipo.ToLower().Contains("integer") || tipo.ToLower().Contains("tinyint") || tipo.ToLower().Contains("smallint") || tipo.ToLower().Contains("counter") ||
                   tipo.ToLower().Contains("bigint") || tipo.ToLower().Contains("decimal") || tipo.ToLower().Contains("float") || tipo.ToLower().Contains("single") ||
                   tipo.ToLower().Contains("double") || tipo.ToLower().Contains("numeric") || tipo.ToLower().Contains("currency") ||
                   tipo.ToLower().Contains("boolean") || tipo.ToLower().Contains("real"))
                {
                    quotKey = "";
                }
                // A key on B's main table is filtered through B's alias, and an empty value again
                // matches '' or NULL.
                if (pkEntidade.Tabela == tabelaEntidade)
                {
                    if (!string.IsNullOrEmpty(pkEntidade.Valor))
                    {
                        WhereBoardB += caracterInicialTabela + aliasEntidadeB + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " = " + quotKey + pkEntidade.Valor.Replace("'", "''") + quotKey;
                    }
                    else
                    {
                        WhereBoardB += "(";
                        WhereBoardB += caracterInicialTabela + aliasEntidadeB + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " = " + "''" + " OR ";
                        WhereBoardB += caracterInicialTabela + aliasEntidadeB + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " IS NULL";
                        WhereBoardB += ")";
                    }
                }
                else
                {
                    // This auxiliary table is matched by name only, like on the A side.
                    BindProxyTabelaAuxiliar bindTabela = bindProxyEntidadeLigada.BindTabelasAuxiliares.FirstOrDefault(bin =>
                       bin.NomeTabela == pkEntidade.Tabela);
                    if (bindTabela != null)
                    {
                        if (!string.IsNullOrEmpty(pkEntidade.Valor))
                        {
                            WhereBoardB += caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " = " + quotKey + pkEntidade.Valor.Replace("'", "''") + quotKey;
                        }
                        else
                        {
                            WhereBoardB += "(";
                            WhereBoardB += caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " = " + "''" + " OR ";
                            WhereBoardB += caracterInicialTabela + bindTabela.IdTabelaParaSQL + caracterFinalTabela + "." + caracterInicialTabela + pkEntidade.Campo + caracterFinalTabela + " IS NULL";
                            WhereBoardB += ")";
                        }
                    }
                    else
                    {
                        // Clears B's whole filter, so unless a later key adds text, the method
                        // returns an empty string.
                        WhereBoardB = string.Empty;
                    }
                }
            }
            // Both filters must be non-empty, and they are combined as (A) AND (B). An identifier
            // with no keys, or a filter cleared by an unknown table, makes the whole method return
            // "" instead of an unfiltered query.
            if (WhereBoardA != string.Empty && WhereBoardB != string.Empty)
            {
                SQL += "(" + WhereBoardA + ") AND (" + WhereBoardB + ")";
            }
            else
            {
                return "";
            }
            // The returned text is complete: select list, FROM with joins, and the two-sided
            // WHERE.
            return SQL;
        }
    }
}
