/*
 * Builds one SELECT for a single entity on the visual search canvas, runs it against the external
 * database described by a ConfiguracaoBaseIntegrada, and turns each returned row into a new
 * Entidade appended to the caller's list. PesquisarBaseIntegrada writes the column list from the
 * entity's bind, then the FROM clause with joins to auxiliary tables, then a WHERE clause built
 * one condition at a time by GerarCondicaoParaObjetosBasesIntegradas. Column aliases chosen while
 * writing the SELECT are the same strings MontarEntidadeResultadoPesquisa uses to read the
 * DataRow, so both sides must change together. Identifier quoting and the extra join parentheses
 * depend on the connection type. Two validation methods check that binds exist for every canvas
 * entity and condition attribute.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Holds no state: every method is static and works only on its parameters and return values,
    /// so calls do not affect one another.
    /// </summary>
    public static class PesquisarBasesIntegradasHelper
    {
        /// <summary>
        /// Results are appended to entidadesResultadoBusca and nothing is returned. Only conditions
        /// of type CondicaoCampo reach the WHERE clause. Any exception raised while building,
        /// running or mapping is caught and shown to the user, so a failed search leaves the list
        /// unchanged or holding only the rows mapped before the failure.
        /// </summary>
        public static void PesquisarBaseIntegrada(EntidadeVisual entidadeVisualPesquisa, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, List<Entidade> entidadesResultadoBusca, List<PesquisaVisualCondicao> Condicoes)
        {
            string SQL = "";
            // Picks among several binds for the same entity model. It starts at 0 and is advanced
            // at most once before being reset, so the selection always takes index 0 of the
            // filtered list.
            int contVarridoBinds = 0;

            try
            {
                var usingProxysSettings = new List<string>();

                var delimiterCharacterBegin = "";
                var delimiterCharacterEnd = "";
                // True only for SqlServer. It decides whether opening parentheses are added after
                // FROM. It is also passed as the last argument of
                // GerarCondicaoParaObjetosBasesIntegradas, where a true value switches date and
                // time literals to the '#' delimiter.
                var deveFecharParenteses = false;
                // Filled by GerarJoinsTabelaAuxilar with one count per auxiliary table; read only
                // when deveFecharParenteses is true.
                var parentesesCount = 0;
                
                //Para SQL UTILIZAMOS SOMENTE UM BIND MESMO QUE TENHA MAIS DE UM
                switch (configuracaoBaseIntegrada.Conexao.Tipo)
                {
                    // Access leaves identifiers unquoted, so aliases and field names are written
                    // bare.
                    case BancoDeDados.Access:
                        {
                            delimiterCharacterBegin = "";
                            delimiterCharacterEnd = "";
                            break;
                        }
                    // SqlServer quotes identifiers with brackets, e.g. [alias].[FIELD].
                    case BancoDeDados.SqlServer:
                        {
                            delimiterCharacterBegin = "[";
                            delimiterCharacterEnd = "]";
                            deveFecharParenteses = true;
                            break;
                        }
                    // MySQL and every remaining type, including Desconhecido and any value not
                    // listed, quote identifiers with double quotes.
                    case BancoDeDados.MySQL:
                        {
                            delimiterCharacterBegin = "\"";
                            delimiterCharacterEnd = "\"";
                            break;
                        }
                    case BancoDeDados.Oracle:
                        {
                            delimiterCharacterBegin = "\"";
                            delimiterCharacterEnd = "\"";
                            break;
                        }
                    case BancoDeDados.ODBC:
                        {
                            delimiterCharacterBegin = "\"";
                            delimiterCharacterEnd = "\"";
                            break;
                        }
                    case BancoDeDados.Postgre:
                        {
                            delimiterCharacterBegin = "\"";
                            delimiterCharacterEnd = "\"";
                            break;
                        }
                    case BancoDeDados.Desconhecido:
                        {
                            delimiterCharacterBegin = "\"";
                            delimiterCharacterEnd = "\"";
                            break;
                        }
                    default:
                        {
                            delimiterCharacterBegin = "\"";
                            delimiterCharacterEnd = "\"";
                            break;
                        }
                        
                }

                // Stays true until the first column is written, so every column except the first
                // is preceded by ", ". The flag is shared by the key loop and the attribute loop,
                // which keeps commas correct across both.
                var contemParaPrimeiroCampo = true;

                // Oracle gets a plain SELECT. Every other type uses SELECT DISTINCT, so rows that
                // joins repeat with identical selected values come back once.
                if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.Oracle)
                {
                    SQL = "SELECT ";
                }
                else
                {
                    SQL = "SELECT DISTINCT ";
                }
                

                #region Campos do SELECT / Gerar SQL

                // Receives at most one entry, for the searched entity. After the query runs, it is
                // searched by canvas Guid to find the bind used for row mapping.
                List<BindBuscaVisualProxy> BindsBuscaVisualProxy = new();

                // Records each alias already selected so that a column is never written twice. Key
                // aliases carry a "PK" prefix, so a field that is both a key and an attribute is
                // selected twice, once under each alias.
                List<string> camposInseridos = new();
                
               

                // The main table's SQL alias is the canvas entity's Guid. For example, Guid G and
                // field NOME give the attribute alias "GNOME" and the key alias "PKGNOME".
                string idSQLTabelaPrincipal = entidadeVisualPesquisa.Entidade.Guid;
                // Takes the first bind whose ObjetoBoard is an Entidade of the same model name as
                // the searched entity; null when none matches, in which case no columns are
                // written.
                var bindItem = configuracaoBaseIntegrada.binds.Where(bin => bin.ObjetoBoard is Entidade).Where(bin => ((Entidade)bin.ObjetoBoard).EntidadeModelo.Nome == entidadeVisualPesquisa.Entidade.EntidadeModelo.Nome).FirstOrDefault();

                // When more than one bind matches by model, the choice is replaced by the entry at
                // contVarridoBinds among binds whose NomeObjeto equals the model name.
                if (configuracaoBaseIntegrada.binds.Where(bin => bin.ObjetoBoard is Entidade).Where(bin => ((Entidade)bin.ObjetoBoard).EntidadeModelo.Nome == entidadeVisualPesquisa.Entidade.EntidadeModelo.Nome).Count() > 1)
                {
                    bindItem = configuracaoBaseIntegrada.binds.Where(bin => bin.ObjetoBoard is Entidade).Where(bin => bin.NomeObjeto == entidadeVisualPesquisa.Entidade.EntidadeModelo.Nome).ToList()[contVarridoBinds];
                    contVarridoBinds++;
                }

                if (bindItem != null)
                {
                    // Links the canvas Guid to the proxy object id. ObjetoIDCanvasRelacionado is
                    // set to the same Guid, and MontarEntidadeResultadoPesquisa uses it as the
                    // main-table alias prefix when reading the row.
                    BindBuscaVisualProxy bind = new BindBuscaVisualProxy();
                    bind.BindProxyItem = bindItem;
                    bind.ObjetoIDCanvas = entidadeVisualPesquisa.Entidade.Guid; // id no Canvas
                    bind.ObjetoIDProxy = bindItem.ObjetoID; // id no PROXY
                    bind.ObjetoIDCanvasRelacionado = entidadeVisualPesquisa.Entidade.Guid;

                    BindsBuscaVisualProxy.Add(bind);

                    #region Chaves Primárias

                    // Keys are selected before attributes so that MontarEntidadeResultadoPesquisa
                    // can build the proxy identifier from the "PK" aliases.
                    foreach (var chavePrimaria in bindItem.BindChavePrimaria)
                    {
                        
                        // A key belongs to the main table when its table name equals the bind's
                        // TabelaProxy; otherwise it must be resolved through an auxiliary table.
                        if (chavePrimaria.NomeTabelaProxy == bindItem.TabelaProxy) // chave não é da tabela auxiliar
                        {
                           if (!camposInseridos.Contains("PK" + idSQLTabelaPrincipal + chavePrimaria.NomeCampoProxy))
                            {
                                if (!contemParaPrimeiroCampo)
                                {
                                    SQL += ", ";
                                }
                                else
                                {
                                    contemParaPrimeiroCampo = false;
                                }
                                // Example with SqlServer, Guid G and key ID: appends "[G].[ID] AS
                                // [PKGID] ".
                                SQL += delimiterCharacterBegin + idSQLTabelaPrincipal + delimiterCharacterEnd + "." + delimiterCharacterBegin + chavePrimaria.NomeCampoProxy + delimiterCharacterEnd + " AS " + delimiterCharacterBegin + "PK" + idSQLTabelaPrincipal + chavePrimaria.NomeCampoProxy + delimiterCharacterEnd + " ";
                                camposInseridos.Add("PK" + idSQLTabelaPrincipal + chavePrimaria.NomeCampoProxy);
                            }                          
                        }
                        else // Pegar a Chave Primária na tabela auxiliar
                        {
                            // An auxiliary table matches only if its name equals the key's table
                            // and the key has a non-empty IdTabelaAuxiliar equal to that table's
                            // IdTabelaParaSQL. A key with no match adds no column.
                            var tabelaAuxiliar = bindItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == chavePrimaria.NomeTabelaProxy && (!string.IsNullOrEmpty(chavePrimaria.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == chavePrimaria.IdTabelaAuxiliar));
                            if (tabelaAuxiliar != null)
                            {
                                if (!camposInseridos.Contains("PK" + tabelaAuxiliar.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy))
                                {
                                    if (!contemParaPrimeiroCampo)
                                    {
                                        SQL += ", ";
                                    }
                                    else
                                    {
                                        contemParaPrimeiroCampo = false;
                                    }
                                    // Same form as the main-table key, with the auxiliary table's
                                    // SQL id as both the qualifier and the alias infix, e.g.
                                    // "[A1].[COD] AS [PKA1COD] ".
                                    SQL += delimiterCharacterBegin + tabelaAuxiliar.IdTabelaParaSQL + delimiterCharacterEnd + "." + delimiterCharacterBegin + chavePrimaria.NomeCampoProxy + delimiterCharacterEnd + " AS " + delimiterCharacterBegin + "PK" + tabelaAuxiliar.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy + delimiterCharacterEnd + " ";
                                    camposInseridos.Add("PK" + tabelaAuxiliar.IdTabelaParaSQL + chavePrimaria.NomeCampoProxy);
                                }
                            }
                        }

                    }

                    #endregion

                    #region Atributos

                    // Each bound attribute adds one column unless its alias is already in
                    // camposInseridos.
                    foreach (var camposEntidadeProxy in bindItem.BindAtributos)
                    {

                        // Verificar se o Atributo pertence a tabela principal ou as tabelas auxiliares
                        if (camposEntidadeProxy.CampoProxy.NomeTabelaProxy == bindItem.TabelaProxy) // Campo não é da tabela auxiliar
                        {
                            if (!camposInseridos.Contains(idSQLTabelaPrincipal + camposEntidadeProxy.CampoProxy.NomeCampoProxy))
                            {

                                if (!contemParaPrimeiroCampo)
                                {
                                    SQL += ", ";
                                }
                                else
                                {
                                    contemParaPrimeiroCampo = false;
                                }

                                // Types whose lowercase name contains "char", "text" or "string"
                                // (for example varchar, nchar, ntext) are wrapped in
                                // LTRIM(RTRIM(...)), so padded values come back without
                                // surrounding spaces. Other types are selected as they are.
                                if (camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                {
                                    // Example with SqlServer, Guid G and a varchar field NOME:
                                    // appends "LTRIM(RTRIM([G].[NOME])) AS [GNOME] ".
                                    SQL += "LTRIM(RTRIM(" + delimiterCharacterBegin + idSQLTabelaPrincipal + delimiterCharacterEnd + "." + delimiterCharacterBegin + camposEntidadeProxy.CampoProxy.NomeCampoProxy + delimiterCharacterEnd + ")) AS " + delimiterCharacterBegin + idSQLTabelaPrincipal + camposEntidadeProxy.CampoProxy.NomeCampoProxy + delimiterCharacterEnd + " ";
                                }
                                else
                                {
                                    SQL += delimiterCharacterBegin + idSQLTabelaPrincipal + delimiterCharacterEnd + "." + delimiterCharacterBegin + camposEntidadeProxy.CampoProxy.NomeCampoProxy + delimiterCharacterEnd + " AS " + delimiterCharacterBegin + idSQLTabelaPrincipal + camposEntidadeProxy.CampoProxy.NomeCampoProxy + delimiterCharacterEnd + " ";
                                }

                                camposInseridos.Add(idSQLTabelaPrincipal + camposEntidadeProxy.CampoProxy.NomeCampoProxy);
                            }
                        }
                        else // Campo é da tabela auxiliar
                        {
                            // Uses the same two-part match as for keys: table name plus a
                            // non-empty IdTabelaAuxiliar. Attributes whose auxiliary table is not
                            // found add no column.
                            var tabelaAuxiliar = bindItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == camposEntidadeProxy.CampoProxy.NomeTabelaProxy && (!string.IsNullOrEmpty(camposEntidadeProxy.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == camposEntidadeProxy.CampoProxy.IdTabelaAuxiliar));
                            if (tabelaAuxiliar != null)
                            {
                                if (!camposInseridos.Contains(tabelaAuxiliar.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy))
                                {
                                    if (!contemParaPrimeiroCampo)
                                    {
                                        SQL += ", ";
                                    }
                                    else
                                    {
                                        contemParaPrimeiroCampo = false;
                                    }
                                    if (camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("char") || camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("text") || camposEntidadeProxy.CampoProxy.TipoCampoProxy.ToLower().Contains("string"))
                                    {
                                        SQL += "LTRIM(RTRIM(" + delimiterCharacterBegin + tabelaAuxiliar.IdTabelaParaSQL + delimiterCharacterEnd + "." + delimiterCharacterBegin + camposEntidadeProxy.CampoProxy.NomeCampoProxy + delimiterCharacterEnd + ")) AS " + delimiterCharacterBegin + tabelaAuxiliar.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy + delimiterCharacterEnd + " ";
                                    }
                                    else
                                    {
                                        SQL += delimiterCharacterBegin + tabelaAuxiliar.IdTabelaParaSQL + delimiterCharacterEnd + "." + delimiterCharacterBegin + camposEntidadeProxy.CampoProxy.NomeCampoProxy + delimiterCharacterEnd + " AS " + delimiterCharacterBegin + tabelaAuxiliar.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy + delimiterCharacterEnd + " ";
                                    }
                                    camposInseridos.Add(tabelaAuxiliar.IdTabelaParaSQL + camposEntidadeProxy.CampoProxy.NomeCampoProxy);
                                }
                            }
                        }
                    }

                    #endregion
                }

                #endregion

                #region FROM SQL
                // Resets the bind counter before the FROM part.
                contVarridoBinds = 0;
                SQL += " FROM ";
                // Moves the finished column list aside and clears SQL so the FROM text can be
                // built alone. This lets the SqlServer opening parentheses be placed between "
                // FROM " and the table name.
                string SQLCampos = SQL;
                SQL = "";

                //Para SQL UTILIZAMOS SOMENTE UM BIND MESMO QUE TENHA MAIS DE UM
                contemParaPrimeiroCampo = true;
                idSQLTabelaPrincipal = entidadeVisualPesquisa.Entidade.Guid;
                // Looks up the bind again, this time by NomeObjeto only and taking the first
                // match. This bindItem, not the one from the column list, is the one later passed
                // to MontarEntidadeResultadoPesquisa.
                bindItem = configuracaoBaseIntegrada.binds.Where(bin => bin.NomeObjeto == entidadeVisualPesquisa.Entidade.EntidadeModelo.Nome).FirstOrDefault();

                if (bindItem != null)
                {
                    // Writes the main table, prefixed with the schema when one is configured,
                    // followed by the Guid alias, e.g. "dbo.CLIENTE [G]".
                    SQL += GetNomeTabelaComSchema(configuracaoBaseIntegrada, bindItem.TabelaProxy) + " " + delimiterCharacterBegin + idSQLTabelaPrincipal + delimiterCharacterEnd;

                    // Tabelas Auxiliares
                    SQL += GerarJoinsTabelaAuxilar(configuracaoBaseIntegrada, bindItem, idSQLTabelaPrincipal, delimiterCharacterBegin, delimiterCharacterEnd, parentesesCount, out parentesesCount);
                }

                // Adds one "(" for each auxiliary table, matching the extra ")"
                // GerarJoinsTabelaAuxilar writes after each join. With two auxiliary tables the
                // FROM becomes "FROM ((T [G] JOIN A [A1] ON (...)) JOIN B [B1] ON (...))".
                if (deveFecharParenteses)
                {
                    string parenteses = "";
                    for (int i = 0; i < parentesesCount; i++)
                    {
                        parenteses += "(";
                    }
                    SQL = SQLCampos + parenteses + SQL;
                }
                else
                {
                    SQL = SQLCampos + SQL;
                }


                #endregion

                #region WHERE SQL

                // Condition types other than CondicaoCampo are ignored here.
                List<PesquisaVisualCondicao> atributosDeObjetos = Condicoes.Where(cond => cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo).ToList();

               // ToList never returns null, so the WHERE keyword appears exactly when at least one
               // field condition exists.
               if (atributosDeObjetos != null && atributosDeObjetos.Count > 0)
                {
                    SQL += " WHERE ";
                }

                bool firstCondition = true;
                foreach (PesquisaVisualCondicao condicao in atributosDeObjetos)
                {
                    // A null connector stays null and is treated the same as an empty one.
                    string conectorBooleano = condicao.EOu == null ? null : condicao.EOu.ToLower();
                    if (!firstCondition)
                    {
                        // Null, empty, "e" and "and" (case-insensitive) give AND; "ou" and "or"
                        // give OR. Any other value writes no connector, and the next fragment
                        // directly follows the previous one. The first condition never gets a
                        // connector.
                        if (string.IsNullOrEmpty(conectorBooleano) || conectorBooleano == "e" || conectorBooleano == "and")
                        {
                            SQL += " AND ";
                        }
                        else if (conectorBooleano == "ou" || conectorBooleano == "or")
                        {
                            SQL += " OR ";
                        }
                    }

                    // Starts as an empty BindProxyItem. It is replaced only when the condition's
                    // object is an Entidade, and then always by the first bind named after the
                    // searched entity's model, whichever entity the condition targets.
                    BindProxyItem bindProxyFiltro = new BindProxyItem();
                    BindBuscaVisualProxy bindCanvasFiltro = new BindBuscaVisualProxy();
                    if (condicao.Objeto is Entidade)
                    {
                        bindProxyFiltro = configuracaoBaseIntegrada.binds.FirstOrDefault(bin => bin.NomeObjeto == entidadeVisualPesquisa.Entidade.EntidadeModelo.Nome);
                        var se = BindsBuscaVisualProxy.Where(bind => bind.ObjetoIDCanvas == condicao.ObjetoGuid).FirstOrDefault();
                    }

                    // Each fragment carries the condition's own parentheses, so grouping comes
                    // from the conditions themselves and not from this loop.
                    string resultado = GerarCondicaoParaObjetosBasesIntegradas(bindProxyFiltro, condicao, configuracaoBaseIntegrada.binds, delimiterCharacterBegin, delimiterCharacterEnd, deveFecharParenteses);
                    SQL += resultado;

                    firstCondition = false;
                }
                #endregion

                // Runs the finished SQL text over the configured connection and reads the first
                // table of the result.
                DataTable dtResultados = new DBHelper(configuracaoBaseIntegrada.Conexao, null).DataAdapter(SQL, true).Tables[0];

                // Gets the proxy entry created while the column list was built; the entity's
                // canvas Guid is its key.
                BindBuscaVisualProxy bindBuscaVisual = BindsBuscaVisualProxy.FirstOrDefault(bin => bin.ObjetoIDCanvas == entidadeVisualPesquisa.Entidade.Guid);

                // Each row becomes one new Entidade, appended in the order the database returned
                // the rows.
                foreach (DataRow drResultados in dtResultados.Rows)
                {
                    entidadesResultadoBusca.Add(MontarEntidadeResultadoPesquisa(drResultados, bindBuscaVisual, bindItem, entidadeVisualPesquisa, configuracaoBaseIntegrada.Nome,configuracaoBaseIntegrada.ID));
                }
            }
            catch (Exception ex)
            {
                // Shows a generic localized notice first and then the exception text. The
                // exception is not rethrown, so callers cannot tell a failed search from one with
                // no results.
                CbMessageBox.Show(Languages.Lang.Message("Ocorreu_algum_erro_durante_a_pesquisa_Verifique_os_parametros_da_sua_pesquisa_e_ou_sua_conexao_com_o_banco_de_dados"), Languages.Lang.Label("Pesquisa_Visual"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);

            }

        }

        /// <summary>
        /// The schema is joined with a dot and neither part is quoted. For example, schema "dbo"
        /// and table "CLIENTE" give "dbo.CLIENTE"; with no schema, the table name is returned
        /// alone.
        /// </summary>
        private static string GetNomeTabelaComSchema(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, string nomeTabela)
        {
            if (!string.IsNullOrEmpty(configuracaoBaseIntegrada.Conexao.Schema))
            {
                return configuracaoBaseIntegrada.Conexao.Schema + "." + nomeTabela;
            }
            else
            {
                return nomeTabela;
            }
        }

        /// <summary>
        /// For each auxiliary table, writes "JoinType table alias ON (...)" with its connection
        /// keys joined by AND, and increments the parenthesis count once per table. Field names in
        /// the ON clause are not quoted; only the aliases are.
        /// </summary>
        private static string GerarJoinsTabelaAuxilar(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, BindProxyItem bindItem, string idSQLTabelaPrincipal, string qualificadorAbre, string qualificadorFecha, int contagemParentesesAccess, out int novaContagemParentesesAccess)
        {
            // Counting continues from the value passed in, so the out value is the input plus the
            // number of auxiliary tables.
            novaContagemParentesesAccess = contagemParentesesAccess;

            string sqlJoins = " ";
            //Condição Auxiliar
            foreach (var tabelaAuxiliar in bindItem.BindTabelasAuxiliares)
            {
                // Example with SqlServer and a table whose TipoJoin is "LEFT JOIN" and whose SQL
                // id is A1: "  LEFT JOIN CONTATO [A1] ON (". The join keyword is taken from
                // TipoJoin exactly as stored.
                sqlJoins = sqlJoins + " " + tabelaAuxiliar.TipoJoin + " " + GetNomeTabelaComSchema(configuracaoBaseIntegrada, tabelaAuxiliar.NomeTabela) + " " + qualificadorAbre + tabelaAuxiliar.IdTabelaParaSQL + qualificadorFecha + " ON (";
                novaContagemParentesesAccess = novaContagemParentesesAccess + 1;

                int contagemConexoes = 0;
                // Each pair equates a main-table field with a linked-table field, e.g. "[G].ID =
                // [A1].CLIENTE_ID AND [G].EMP = [A1].EMP". With no key pairs, the clause is
                // written as "ON () ".
                foreach (var conexao in tabelaAuxiliar.ChavesConexao)
                {
                    if (contagemConexoes > 0)
                    {
                        sqlJoins += " AND ";
                    }
                    sqlJoins = sqlJoins + qualificadorAbre + idSQLTabelaPrincipal + qualificadorFecha + "." + conexao.NomeCampoTabelaPrincipal + " = " + qualificadorAbre + tabelaAuxiliar.IdTabelaParaSQL + qualificadorFecha + "." + conexao.NomeCampoTabelaLigada;
                    contagemConexoes++;
                }
                sqlJoins += ") ";

                // SQL Server closes an extra parenthesis after each join. This pairs with one of
                // the "(" the caller puts after FROM, so the joins nest left to right.
                if (configuracaoBaseIntegrada.Conexao.Tipo == BancoDeDados.SqlServer)
                {
                    sqlJoins += ") ";
                }
            }

            return sqlJoins;
        }

        /// <summary>
        /// Returns the proxy field name of the first attribute bind whose NomeAtributoCaseboard
        /// equals the given name, or null when the attribute is not bound.
        /// </summary>
        private static string RecuperarNomeCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            var resultado = bindProxy.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao).FirstOrDefault();
            if (resultado != null)
            {
                return resultado.CampoProxy.NomeCampoProxy;
            }

            return null;
        }

        /// <summary>
        /// Uses the same lookup as RecuperarNomeCampoProxy but returns the database type text used
        /// to choose quoting; null when the attribute is not bound.
        /// </summary>
        private static string RecuperarTipoCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            var resultado = bindProxy.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao).FirstOrDefault();
            if (resultado != null)
            {
                return resultado.CampoProxy.TipoCampoProxy;
            }

            return null;
        }

        /// <summary>
        /// Uses the same lookup but returns the table the bound field lives in, which decides
        /// between the main alias and an auxiliary alias.
        /// </summary>
        private static string RecuperarNomeTabelaDoCampoProxy(string nomeCampoCondicao, BindProxyItem bindProxy)
        {
            var resultado = bindProxy.BindAtributos.Where(bin => bin.NomeAtributoCaseboard == nomeCampoCondicao).FirstOrDefault();
            if (resultado != null)
            {
                return resultado.CampoProxy.NomeTabelaProxy;
            }

            return null;
        }

        /// <summary>
        /// Builds one predicate, including the condition's opening and closing parentheses. The
        /// steps run in a fixed order: check the parentheses, resolve the field and its type,
        /// choose the literal delimiter, choose the table alias, convert the values, validate and
        /// escape them, then format by operator.
        /// </summary>
        private static string GerarCondicaoParaObjetosBasesIntegradas(BindProxyItem bindProxy, PesquisaVisualCondicao condicao, List<BindProxyItem> bindsProxy, string qualificadorAbre, string qualificadorFecha, bool bancoAccess)
        {           
            string resultado = "";

            // The parenthesis fields may hold only '(' or ')' respectively, plus whitespace.
            // Anything else raises FormatException, which the caller's catch turns into a message
            // box.
            ValidarParenteses(Convert.ToString(condicao.AbreParenteses), '(');
            ValidarParenteses(Convert.ToString(condicao.FechaParenteses), ')');

            string nomeCampoCondicao = condicao.Atributo.Nome;

            // Both lookups use the same attribute bind. When the attribute is not bound, both are
            // null, and the ToLower call below throws; the caller's catch then reports the error.
            string nomeCampoProxy = RecuperarNomeCampoProxy(nomeCampoCondicao, bindProxy);
            string tipoCampoProxy = RecuperarTipoCampoProxy(nomeCampoCondicao, bindProxy);

            // The default delimiter is a single quote. Types whose lowercase name contains a
            // numeric, guid, boolean or currency word are written without quotes. For example,
            // "bigint" gives 5, while "nvarchar" gives '5'.
            string aspas = "'";
            if (tipoCampoProxy.ToLower().Contains("integer") || tipoCampoProxy.ToLower().Contains("tinyint") || tipoCampoProxy.ToLower().Contains("smallint")
                || tipoCampoProxy.ToLower().Contains("bigint") || tipoCampoProxy.ToLower().Contains("decimal") || tipoCampoProxy.ToLower().Contains("float") || tipoCampoProxy.ToLower().Contains("single") || tipoCampoProxy.ToLower().Contains("double")
                || tipoCampoProxy.ToLower().Contains("guid") || tipoCampoProxy.ToLower().Contains("numeric") || tipoCampoProxy.ToLower().Contains("currency") || tipoCampoProxy.ToLower().Contains("boolean") || tipoCampoProxy.ToLower().Contains("real"))
            {
                aspas = "";
            }

            // This test runs after the numeric test and is case-sensitive. With the flag true, a
            // type such as "DateTime" or "Time" is delimited with '#', e.g. #2020-01-31#.
            if ((tipoCampoProxy.Contains("Date") || tipoCampoProxy.Contains("Time")) && bancoAccess == true)
            {
                aspas = "#";
            }

            string relacionamento = "";

            // When the bind has no main table name, the alias stays empty and the predicate starts
            // with an empty qualifier.
            if (!string.IsNullOrEmpty(bindProxy.TabelaProxy))
            {
                // For a field on an auxiliary table, the alias is the IdTabelaParaSQL of the first
                // auxiliary table with that name; IdTabelaAuxiliar is not compared here. Otherwise
                // the condition's ObjetoGuid is used, which matches the main alias when the
                // condition targets the searched entity.
                if (RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy) != bindProxy.TabelaProxy) // CAMPO PERTENCE A TABELA AUXILIAR
                {
                    relacionamento = bindProxy.BindTabelasAuxiliares.Where(table => table.NomeTabela == RecuperarNomeTabelaDoCampoProxy(nomeCampoCondicao, bindProxy)).Select(x => x.IdTabelaParaSQL).FirstOrDefault();
                }
                else
                {
                    relacionamento = condicao.ObjetoGuid;
                }
            }
            string valorResultado1 = "";
            string valorResultado2 = "";
            AtributoModelo atributoModelo = null;
            // The attribute model is taken from the condition entity's model or, failing that,
            // from the default entity attributes. If neither has it, both values stay empty
            // strings.
            if (condicao.Objeto is Entidade)
            {
                atributoModelo = ((Entidade)condicao.Objeto).EntidadeModelo.Atributos.Where(atr => atr.Nome == condicao.Atributo.Nome).FirstOrDefault();
                if (atributoModelo == null)
                {
                    atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(true).Where(atr => atr.Nome == condicao.Atributo.Nome).FirstOrDefault();
                }
            }         
            
            if (atributoModelo != null)
            {
                // Passing false keeps date values as typed and turns yes/no spellings into "True"
                // or "False".
                valorResultado1 = TransformarValorDeCondicao(atributoModelo, condicao.Valor1, false);
                valorResultado2 = TransformarValorDeCondicao(atributoModelo, condicao.Valor2, false);
            }

            // For EstaNaLista, Valor1 is a path to a file of values. It is captured before
            // validation and escaping so the path reaches GerarCondicaoParaLista unchanged.
            string caminhoArquivoLista = valorResultado1;
            var operador = EnumsTransform.GetEnumOperadorPesquisa(condicao.Operador);
            // The list and empty-test operators skip literal validation: the list validates each
            // line itself, and the empty tests use no value. Valor2 is validated only for Entre.
            if (operador != OperadorPesquisa.EstaNaLista && operador != OperadorPesquisa.EstaVazio && operador != OperadorPesquisa.NaoEstaVazio)
            {
                valorResultado1 = ValidarValorLiteral(valorResultado1, aspas);
                if (operador == OperadorPesquisa.Entre)
                {
                    valorResultado2 = ValidarValorLiteral(valorResultado2, aspas);
                }
            }
            // Doubles single quotes in both values, e.g. O'Brien becomes O''Brien, so the value
            // cannot close the surrounding quote early.
            valorResultado1 = EscaparAspasSimples(valorResultado1);
            valorResultado2 = EscaparAspasSimples(valorResultado2);

            // The operator chooses the SQL form. The LIKE family puts % after the value (starts
            // with), on both sides (contains) or before it (ends with). For example, Contem on a
            // varchar NOME with value ana under SqlServer gives "[G].[NOME] LIKE '%ana%'".
            switch (operador)
            {
                case OperadorPesquisa.ComecaCom:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " LIKE " + aspas + valorResultado1 + "%" + aspas + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.Contem:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " LIKE " + aspas + "%" + valorResultado1 + "%" + aspas + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.DiferenteDe:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " <> " + aspas + valorResultado1 + aspas + condicao.FechaParenteses;
                        break;
                    }

                // Both bounds share one delimiter, e.g. "[G].[IDADE] BETWEEN 18 AND 30" for an
                // integer field.
                case OperadorPesquisa.Entre:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " BETWEEN " + aspas + valorResultado1 + aspas + " AND " + aspas + valorResultado2 + aspas + condicao.FechaParenteses;
                        break;
                    }

                // The IN list is read from the file named by Valor1 when the predicate is built,
                // so the file must exist at search time.
                case OperadorPesquisa.EstaNaLista:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " IN (" + GerarCondicaoParaLista(caminhoArquivoLista, aspas) + ")" + condicao.FechaParenteses;
                        break;
                    }

                // The empty tests compare against NULL only; empty strings do not satisfy IS NULL.
                case OperadorPesquisa.EstaVazio:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " IS NULL" + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.IgualA:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " = " + aspas + valorResultado1 + aspas + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.MaiorQue:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " > " + aspas + valorResultado1 + aspas + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.MenorQue:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " < " + aspas + valorResultado1 + aspas + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.MaiorOuIgualA:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " >= " + aspas + valorResultado1 + aspas + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.MenorOuIgualA:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " <= " + aspas + valorResultado1 + aspas + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.NaoComecaCom:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " NOT LIKE " + aspas + valorResultado1 + "%" + aspas + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.NaoContem:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " NOT LIKE " + aspas + "%" + valorResultado1 + "%" + aspas + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.NaoEstaVazio:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " IS NOT NULL" + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.NaoTerminaCom:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " NOT LIKE " + aspas + "%" + valorResultado1 + aspas + condicao.FechaParenteses;
                        break;
                    }

                case OperadorPesquisa.TerminaCom:
                    {
                        resultado = condicao.AbreParenteses + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + " LIKE " + aspas + "%" + valorResultado1 + aspas + condicao.FechaParenteses;
                        break;
                    }
                // Any operator not matched above produces a similarity(field, value) > 0.5
                // comparison, which only succeeds on a database that provides a function with that
                // name.
                default:
                    {
                        resultado = condicao.AbreParenteses + " similarity(" + qualificadorAbre + relacionamento + qualificadorFecha + "." + qualificadorAbre + nomeCampoProxy + qualificadorFecha + ", " + aspas + valorResultado1 + aspas + ") > 0.5 " + condicao.FechaParenteses;
                        break;
                    }
            }

            return resultado;
        }

        /// <summary>
        /// Null and empty values are returned as they are; everything else has each ' replaced by
        /// ''.
        /// </summary>
        private static string EscaparAspasSimples(string valor)
        {
            if (string.IsNullOrEmpty(valor))
            {
                return valor;
            }

            return valor.Replace("'", "''");
        }

        /// <summary>
        /// Accepts null, empty, or any mix of the given character and whitespace, e.g. "( (" for
        /// opening; "(x" raises FormatException.
        /// </summary>
        private static void ValidarParenteses(string parenteses, char caractere)
        {
            if (!string.IsNullOrEmpty(parenteses) && parenteses.Any(c => c != caractere && !char.IsWhiteSpace(c)))
            {
                throw new FormatException();
            }
        }

        /// <summary>
        /// Null or empty values pass untouched. With '#', any '#' inside the value is rejected.
        /// With no delimiter, the value must parse as an invariant-culture number (sign, decimal
        /// point and exponent allowed), a Guid or a bool: "1.5e3" and "true" pass, "1,5" throws.
        /// Single-quoted values are not checked here because quote escaping happens separately.
        /// </summary>
        internal static string ValidarValorLiteral(string valor, string aspas)
        {
            if (string.IsNullOrEmpty(valor))
            {
                return valor;
            }

            if (aspas == "#")
            {
                if (valor.Contains('#'))
                {
                    throw new FormatException();
                }
            }
            else if (aspas == "" && !decimal.TryParse(valor, NumberStyles.Float, CultureInfo.InvariantCulture, out _) && !Guid.TryParse(valor, out _) && !bool.TryParse(valor, out _))
            {
                throw new FormatException();
            }

            return valor;
        }

        /// <summary>
        /// Only date, time and yes/no types are changed; every other type, and any unrecognized
        /// yes/no spelling, is returned as given. Both calls in this class pass false for
        /// BancoTemporario.
        /// </summary>
        private static string TransformarValorDeCondicao(AtributoModelo atributoModelo, string condicaoValor, bool BancoTemporario)
        {

            switch (atributoModelo.Tipo)
            {
                case TipoDeDado.Data:
                case TipoDeDado.Hora:
                case TipoDeDado.DataHora:
                    {
                        if (BancoTemporario && !string.IsNullOrEmpty(condicaoValor))
                        {
                            //SQLite somente converte valor de datetime em representação Ticks
                            //em .NET , todas operações realizadas com datetime, internamente o Ticks é utilizado para este controle
                            //transformar um valor datetime em ticks geralmente pode ser perigoso pois cada linguagem pode ter uma epoca diferente para iniciar a contagem de datas. Porém em .NET , todas as funcionalidades e conversões de datetime usam a representação ticks, por isso se torna seguro aqui também.
                            
                            DateTime resultado= new DateTime();
                            // Parses with the current culture. On success, it returns the tick
                            // count, e.g. midnight of 1 January 0001 gives "0". A value that does
                            // not parse raises a localized exception.
                            if (DateTime.TryParse(condicaoValor, out resultado))
                            {
                                return resultado.Ticks.ToString();
                            }
                            else
                            {
                                throw new Exception(Languages.Lang.Message("Erro_ao_converter_data_hora"));
                            }
                        }

                        break;
                    }
                case TipoDeDado.SimNao:
                    {
                        // Uppercases with the current culture, so "não" matches "NÃO". A null
                        // value matches no case and is returned as null.
                        switch (condicaoValor?.ToUpper())
                        {
                            case "SIM":
                            case "YES":
                            case "TRUE":
                            case "VERDADEIRO":
                            case "1":
                            case "T":
                            case "V":
                            {
                                        if (BancoTemporario)
                                        {
                                            return "1";
                                        }
                                        else
                                        {
                                            return "True";
                                        }
                                        
                                    }
                            case "NÃO":
                            case "NAO":
                            case "NO":
                            case "FALSE":
                            case "FALSO":
                            case "0":
                            case "F":
                            {
                                        if (BancoTemporario)
                                        {
                                            return "0";
                                        }
                                        else
                                        {
                                            return "False";
                                        }
                                    }
                        }
                        break;
                    }
            }

            return condicaoValor;
        }

        /// <summary>
        /// Reads the file line by line as ISO-8859-1. Each line is validated with the same
        /// delimiter rule, escaped and wrapped in the delimiter, and the results are joined with ",
        /// ". For example, lines A and B'C with a single quote give "'A', 'B''C'". An empty file
        /// gives an empty string, and an empty line gives ''.
        /// </summary>
        private static string GerarCondicaoParaLista(string caminhoArquivo, string aspas)
        {
            string condicaoParaLista = "";
            // Opens the file read-only; a missing or locked file throws here, and the search's
            // catch reports it.
            using (StreamReader sr = new StreamReader(new FileStream(caminhoArquivo, FileMode.Open, FileAccess.Read), Encoding.GetEncoding("ISO-8859-1")))
            {
                string valorAtributo;
                int contadorLinha = 0;
                while ((valorAtributo = sr.ReadLine()) != null)
                {
                    if (contadorLinha > 0)
                    {
                        condicaoParaLista += ", ";
                    }

                    condicaoParaLista += aspas + EscaparAspasSimples(ValidarValorLiteral(valorAtributo, aspas)) + aspas;
                    contadorLinha++;
                }
            }

            return condicaoParaLista;
        }

        /// <summary>
        /// Creates a new Entidade of the bound model, fills its attributes from the row columns
        /// named alias + field, and records the row's key values as a proxy identifier. It then
        /// stamps the origin, computes the discriminator hash and commits the JSON to the entity.
        /// The column names read here must match the aliases written by PesquisarBaseIntegrada.
        /// </summary>
        private static Entidade MontarEntidadeResultadoPesquisa(DataRow drResultados, BindBuscaVisualProxy bindProxyBusca, BindProxyItem bindProxyItem ,EntidadeVisual entidadeCanvas, string nomeConexaoProxy, int idConexaoProxy)
        {
            string idCanvasVisualRelacionado;

            // Falls back to the entity's Guid when no related canvas id is set; both give the
            // main-table alias used in the SELECT.
            if (bindProxyBusca.ObjetoIDCanvasRelacionado != null && !string.IsNullOrEmpty(bindProxyBusca.ObjetoIDCanvasRelacionado))
            {
                idCanvasVisualRelacionado = bindProxyBusca.ObjetoIDCanvasRelacionado;
            }
            else
            {
                idCanvasVisualRelacionado = entidadeCanvas.Entidade.Guid;
            }

            string tabelaPrincipal = bindProxyItem.TabelaProxy;
            // The model comes from the bind passed in, and the icon comes from the entity of the
            // bind found by canvas Guid. Both ObjetoBoard values are cast to Entidade, so a bind
            // of any other kind throws InvalidCastException.
            Entidade entidadeModeloPorTabelaProxy = (Entidade)bindProxyItem.ObjetoBoard;
            Entidade entidadeModelo = (Entidade)bindProxyBusca.BindProxyItem.ObjetoBoard;

            var newObjetoBoard = new Entidade(entidadeModeloPorTabelaProxy.EntidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icone);

            // Per-attribute hashing is turned off; the discriminator hash is computed once after
            // every attribute has been set.
            AtributoHelperSetParametros ahSetParam = new AtributoHelperSetParametros
            {
                NomeObjeto = newObjetoBoard.EntidadeModelo.Nome,
                AtributosDiscriminadores = bindProxyItem.AtributosDiscriminadores,
                GerarHash = false
            };

            var jAtributos = newObjetoBoard.GetJAtributos();

            // Iterates the attributes of the canvas bind, but resolves auxiliary aliases through
            // bindProxyItem's tables. Each column is read as alias + field, e.g. "GNOME" or
            // "A1TELEFONE".
            foreach (var bindCampoProxy in bindProxyBusca.BindProxyItem.BindAtributos)
            {
                string idSQLTabelaRelacionada = "";

                if (bindCampoProxy.CampoProxy.NomeTabelaProxy == tabelaPrincipal)
                {
                    idSQLTabelaRelacionada = idCanvasVisualRelacionado;
                }
                else
                {
                    var tabelaAuxiliar = bindProxyItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == bindCampoProxy.CampoProxy.NomeTabelaProxy && (!string.IsNullOrEmpty(bindCampoProxy.CampoProxy.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == bindCampoProxy.CampoProxy.IdTabelaAuxiliar));
                    if (tabelaAuxiliar != null)
                    {
                        idSQLTabelaRelacionada = tabelaAuxiliar.IdTabelaParaSQL;
                    }
                }

                // Null database values are skipped, so those attributes keep the default value the
                // new entity already has.
                if (drResultados[idSQLTabelaRelacionada + bindCampoProxy.CampoProxy.NomeCampoProxy] != DBNull.Value)
                {
                    ahSetParam.ValorAtributo = drResultados[idSQLTabelaRelacionada + bindCampoProxy.CampoProxy.NomeCampoProxy].ToString();
                    // Uses the entity model's attribute when it exists, otherwise the default
                    // entity attribute of the same name.
                    if (entidadeModeloPorTabelaProxy.EntidadeModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard) != null)
                    {
                        ahSetParam.AtributoModelo = entidadeModeloPorTabelaProxy.EntidadeModelo.Atributos.FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    }
                    else
                    {
                        ahSetParam.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(ent => ent.Nome == bindCampoProxy.NomeAtributoCaseboard);
                    }
                    AtributoHelper.SetValorAtributo(jAtributos, ahSetParam);
                }
            }

            ProxyIdentificador proxyIdentificador = new ProxyIdentificador();
            proxyIdentificador.IdConfiguracaoProxy = idConexaoProxy;
            proxyIdentificador.NomeConfiguracaoProxy = nomeConexaoProxy;
            proxyIdentificador.IdBindProxy = bindProxyItem.ID;
            // These two JSON objects are created but not filled or read by the code that follows.
            JArray jArray = new JArray();
            JObject jObject = new JObject();
            // Keys are read through the "PK" aliases. A null key value is stored as an empty
            // string, so every bound key appears in the identifier.
            foreach (var chavePrimaria in bindProxyBusca.BindProxyItem.BindChavePrimaria)
            {
                string idSQLTabelaRelacionada = "";
                if (chavePrimaria.NomeTabelaProxy == tabelaPrincipal)
                {
                    idSQLTabelaRelacionada = idCanvasVisualRelacionado;
                }
                else
                {
                    var tabelaAuxiliar = bindProxyItem.BindTabelasAuxiliares.FirstOrDefault(bin => bin.NomeTabela == chavePrimaria.NomeTabelaProxy && (!string.IsNullOrEmpty(chavePrimaria.IdTabelaAuxiliar) && bin.IdTabelaParaSQL == chavePrimaria.IdTabelaAuxiliar));
                    if (tabelaAuxiliar != null)
                    {
                        idSQLTabelaRelacionada = tabelaAuxiliar.IdTabelaParaSQL;
                    }
                }
                ProxyKey proxyKey = new ProxyKey();
                proxyKey.Campo = chavePrimaria.NomeCampoProxy;
                proxyKey.Tabela = chavePrimaria.NomeTabelaProxy;
                if (drResultados["PK" + idSQLTabelaRelacionada + chavePrimaria.NomeCampoProxy] != DBNull.Value)
                {
                    proxyKey.Valor = drResultados["PK" + idSQLTabelaRelacionada + chavePrimaria.NomeCampoProxy].ToString();
                }
                else
                {
                    proxyKey.Valor = "";
                }
                proxyIdentificador.ChavePrimariaProxy.Add(proxyKey);
                // Builds "Campo:Valor:Tabela" entries joined by ";", e.g. keys ID=7 on CLIENTE and
                // COD=A on ENDERECO give "ID:7:CLIENTE;COD:A:ENDERECO".
                if (!string.IsNullOrEmpty(proxyIdentificador.ChavePrimariaProxyString))
                {
                    proxyIdentificador.ChavePrimariaProxyString += ";";
                }
                proxyIdentificador.ChavePrimariaProxyString += proxyKey.Campo + ":" + proxyKey.Valor + ":" + proxyKey.Tabela;
            }

            // Records the integrated base's name as the entity's origin.
            jAtributos["AtributosPadrao"]["Origem"] = nomeConexaoProxy;
            // Stores a list holding just this row's identifier, serialized through
            // BasesIntegradasHelper.
            jAtributos["ChavesBasesIntegradas"] = BasesIntegradasHelper.ProxyIdentificadorParaJson(new List<ProxyIdentificador> { proxyIdentificador });

            // The hash is computed from unmasked string values of the discriminator attributes, so
            // formatting masks cannot change it.
            var ahGetParam = new AtributoHelperGetParametros
            {
                AplicarMascara = false,
                RetornarComoString = true,
                AtributosDiscriminadores = ahSetParam.AtributosDiscriminadores,
                NomeObjeto = newObjetoBoard.EntidadeModelo.Nome
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, ahGetParam);

            // Writes the modified JSON back to the entity; until this call the changes exist only
            // in jAtributos.
            newObjetoBoard.SetJAtributos(jAtributos, true);

            return newObjetoBoard;
        }

        /// <summary>
        /// Returns false at the first canvas entity that has no bind with its model name, after
        /// warning the user with the base name. It returns true when every entity has a bind, and
        /// also for a board with no entities.
        /// </summary>
        private static bool ValidarEntidadesDaBusca(Board board, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada)
        {
            //Validação para verificar se existem binds para todas as entidades
            foreach (var entidadeVisual in board.GetEntidadesVisuais())
            {
                if (configuracaoBaseIntegrada.binds.Where(bin => bin.NomeObjeto == entidadeVisual.Entidade.EntidadeModelo.Nome).ToList().Count == 0)
                {
                    CbMessageBox.Show(Languages.Lang.Message("Uma_ou_mais_entidades_desta_pesquisa_nao_foram_configuradas_na_base_p0_A_pesquisa_nao_sera_realizada_nesta_base_de_dados", configuracaoBaseIntegrada.Nome), Languages.Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// For each canvas entity, every field or count condition on it must be mapped by every
        /// bind of that entity. It returns false with a warning at the first gap.
        /// </summary>
        private static bool ValidarCamposEntidadesDaBusca(Board board, ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, List<PesquisaVisualCondicao> Condicoes)
        {
            //Validação para verificar se existem binds para todas as condições das entidades
            foreach (var entidadeVisual in board.GetEntidadesVisuais())
            {
                var bindsDaEntidade = configuracaoBaseIntegrada.binds.Where(bin => bin.NomeObjeto == entidadeVisual.Entidade.EntidadeModelo.Nome).ToList();

                // Conditions are matched to the entity by Guid, so conditions on other canvas
                // entities are checked in their own iteration.
                foreach (var condicaoDaEntidade in Condicoes.Where(cond => cond.ObjetoGuid == entidadeVisual.Entidade.Guid && (cond.Tipo == TipoCondicaoPesquisa.CondicaoCampo || cond.Tipo == TipoCondicaoPesquisa.CondicaoContagem)).ToList())
                {
                    foreach (BindProxyItem bind in bindsDaEntidade)
                    {
                        // Attributes missing from the entity model, such as default entity
                        // attributes, are not checked. An entity with no binds also passes here,
                        // since the inner loop never runs.
                        var atributoModeloOrigemConsulta = entidadeVisual.Entidade.EntidadeModelo.Atributos.Where(atr => atr.Nome == condicaoDaEntidade.Atributo.Nome).FirstOrDefault();

                        if (atributoModeloOrigemConsulta != null)
                        {
                            if (bind.BindAtributos.FirstOrDefault(camp => camp.NomeAtributoCaseboard == atributoModeloOrigemConsulta.Nome) == null)
                            {
                                CbMessageBox.Show(Languages.Lang.Message("Um_ou_mais_atributos_das_entidades_desta_pesquisa_nao_foram_configurados_na_base_p0_A_pesquisa_nao_sera_realizada_nesta_base_de_dados", configuracaoBaseIntegrada.Nome), Languages.Lang.Label("Bases_Integradas"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                                return false;
                            }
                        }

                    }
                }
            }

            return true;
        }
    }
}
