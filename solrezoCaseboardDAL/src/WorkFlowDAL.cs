/*
 * Reads and writes the workflow tables of the analysis database: workflow models kept as XAML in
 * cbworkflow, gateway task selections, case involvements, subflow structures, task sequences, user
 * assignments, messages, notifications, requests and team conclusions. Some methods use the shared
 * Helper with the Schema prefix and lowercase table names. Others build a fresh DBHelper on
 * ConexaoAnalise for each call and switch on its Provider, using uppercase names for Oracle and
 * lowercase ones for SQL Server, MySQL and PostgreSQL. The two model writes and the
 * gateway-selection insert run inside a transaction on their own helper, rolling back and
 * rethrowing on failure. Queries return the first DataTable of the adapter result, a single
 * DataRow, or a scalar converted to int.
 */
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json;

namespace _solrezo.Caseboard.DAL
{
    public partial class WorkFlowDAL
    {
        /// <summary>
        /// Holds the analysis and history connections. Both constructors require both connections
        /// to be non-null.
        /// </summary>
        public ConexaoCaseboard Conexoes { get; set; }
        /// <summary>
        /// Shared DBHelper used by the methods that build SQL with the Schema property. The
        /// provider-switching methods ignore it and open their own DBHelper on ConexaoAnalise.
        /// </summary>
        public DBHelper Helper { get; set; }
        public Conexao ConexaoAnalise { get { return Conexoes.ConexaoServidorAnalise; } }
        /// <summary>
        /// Re-read from the connection on every access. The value is placed directly in front of
        /// table and sequence names with no separator, as in "{0}cbworkflow", so it must carry any
        /// separator itself.
        /// </summary>
        private string Schema
        {
            get
            {
                return ConexaoAnalise.GetSchema();
            }
        }
        #region Construtores

        /// <summary>
        /// Builds Helper on the analysis connection. A null conexoes fails on its first property
        /// read with a NullReferenceException. A null analysis or history connection raises the
        /// same exception type, with the localized message.
        /// </summary>
        public WorkFlowDAL(ConexaoCaseboard conexoes)
        {
            if (conexoes.ConexaoServidorAnalise == null || conexoes.ConexaoServidorHistorico == null)
                throw new NullReferenceException(Lang.Message("A_conexao_nao_pode_ser_nula"));

            Conexoes = conexoes;
            Helper = new DBHelper(ConexaoAnalise);
        }

        /// <summary>
        /// Keeps the given helper as Helper without checking it against ConexaoAnalise.
        /// Helper-based queries therefore run on whatever connection that helper was built with,
        /// while the provider-switching methods still use ConexaoAnalise. Helper is assigned before
        /// the connection check, but a failing check still aborts construction.
        /// </summary>
        public WorkFlowDAL(DBHelper helper, ConexaoCaseboard conexoes)
        {
            Helper = helper;
            if (conexoes.ConexaoServidorAnalise == null || conexoes.ConexaoServidorHistorico == null)
                throw new NullReferenceException(Lang.Message("A_conexao_nao_pode_ser_nula"));

            Conexoes = conexoes;
        }


        #endregion


        #region  INSERTS

        /// <summary>
        /// Inserts a new workflow model row and returns its generated id, which is also stored in
        /// arquivoModelo.ID. The insert goes through a local helper inside its own transaction. On
        /// any failure the ID is reset to 0, the transaction is rolled back and the exception is
        /// rethrown.
        /// </summary>
        public int InserirModeloWorkFlow(ArquivoCaseboard arquivoModelo, Usuario usuario)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                //para arquivo:  nome, estrutura_xaml, binario,

                string schema = ConexaoAnalise.GetSchema();

                // The three collections are built in step: the n-th column in coluna pairs with
                // the n-th placeholder in param and the n-th Parametro. A new column needs all
                // three entries in the same position. CommaDelimitedStringCollection.ToString
                // joins entries with commas, giving for example "nome,pastaid,estrutura_xaml,...".
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                CommaDelimitedStringCollection coluna = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection param = new CommaDelimitedStringCollection();

                coluna.Add("nome");
                param.Add(":pnome");
                parametros.Add(new DBHelper.Parametro("pnome", arquivoModelo.NomeArquivo));

                coluna.Add("pastaid");
                param.Add(":ppastaid");
                parametros.Add(new DBHelper.Parametro("ppastaid", arquivoModelo.IDPasta));

                coluna.Add("estrutura_xaml");
                param.Add(":pestrutura_xaml");
                // The XAML column is filled from the model's ArquivoBinario content.
                parametros.Add(new DBHelper.Parametro("pestrutura_xaml", arquivoModelo.ArquivoBinario));

                coluna.Add("publico");
                param.Add(":ppublico");
                // Booleans are converted to the value the provider type expects before binding.
                // Here the encoding follows ConexaoAnalise.Tipo.
                parametros.Add(new DBHelper.Parametro("ppublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, arquivoModelo.Publico)));

                coluna.Add("editavel");
                param.Add(":peditavel");
                parametros.Add(new DBHelper.Parametro("peditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, arquivoModelo.Editavel)));

                coluna.Add("usuarioidcriacao");
                param.Add(":pusuarioidcriacao");
                parametros.Add(new DBHelper.Parametro("pusuarioidcriacao", arquivoModelo.IDUsuarioCriacao));

                coluna.Add("datacriacao");
                param.Add(":pdatacriacao");
                // The creation stamp comes from the application's local clock, not the database
                // server's.
                parametros.Add(new DBHelper.Parametro("pdatacriacao",DateTime.Now));

                string sql = string.Empty;
                // Each branch returns the new key in the same round trip, in that provider's own
                // way. An unlisted provider leaves sql empty and runs nothing, so the method
                // commits and returns whatever ID the model already had.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle takes ID from the schema-prefixed sequence. The RETURNING clause
                        // writes it to the output parameter added just below.
                        sql += string.Format("INSERT INTO {0}CBWORKFLOW (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW.Nextval, {2}) " +
                                                            " RETURNING ID INTO :pIDRetorno", schema, coluna.ToString(), param.ToString());
                        parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                        helper.ExecuteNonQuery(sql, parametros, false);
                        // The generated key is read back from the output parameter, looked up as
                        // "pIDRETORNO" against the declared "pIDRetorno", so the lookup relies on
                        // the parameter collection matching names without regard to case.
                        arquivoModelo.ID = Convert.ToInt32(helper.cmd.Parameters["pIDRETORNO"].Value);
                        // The command is disposed only after the output value has been copied into
                        // the model.
                        helper.cmd.Dispose();
                        break;
                    case BancoDeDados.SqlServer:
                        // SQL Server placeholders use '@', so every ':' in the placeholder list is
                        // replaced; the column list has no ':' and is left alone. SELECT
                        // @@IDENTITY in the same batch returns the last identity value created on
                        // this connection.
                        sql += string.Format("INSERT INTO {0}cbworkflow ({1}) VALUES ({2}) " +
                                                            "SELECT @@IDENTITY", schema, coluna.ToString(), param.ToString().Replace(':', '@'));
                        arquivoModelo.ID = Convert.ToInt32(helper.ExecuteScalar(sql, parametros));
                        break;
                    case BancoDeDados.MySQL:
                        // The ';' makes this two statements in one command. LAST_INSERT_ID()
                        // returns the id generated by the insert on the same connection.
                        sql += string.Format("INSERT INTO {0}cbworkflow ({1}) VALUES ({2}); " +
                                                            "SELECT LAST_INSERT_ID()", schema, coluna.ToString(), param.ToString());
                        arquivoModelo.ID = Convert.ToInt32(helper.ExecuteScalar(sql, parametros));
                        break;
                    case BancoDeDados.Postgre:
                        // PostgreSQL hands back the new id from the INSERT itself through
                        // RETURNING, and it is read as the scalar.
                        sql += string.Format("INSERT INTO {0}cbworkflow ({1}) VALUES ({2}) " +
                                                            "returning id", schema, coluna.ToString(), param.ToString());
                        arquivoModelo.ID = Convert.ToInt32(helper.ExecuteScalar(sql, parametros));
                        break;
                    default:
                        break;
                }

                helper.TransacaoCommit();
                return arquivoModelo.ID;
            }
            catch
            {
                // After a caught failure the model carries 0 rather than any key it held before
                // the call.
                arquivoModelo.ID = 0;
                helper.TransacaoRollback();
                throw;
            }
        }

        #endregion

        #region GETS

        /// <summary>
        /// Retorna o id da ligacao caso envolvimento de um determinado caso para um entidade especifica
        /// </summary>
        /// <param name="idCaso">Id do caso</param>
        /// <param name="idEntidade">Id do ator a ser buscado</param>
        /// <returns>ligacaoID do caso envolvimento</returns>
        public int GetIDLigacaoEnvolvimento(int idCaso, int idEntidade)
        {
            try
            {
                // Ids are formatted into the SQL text, using the Schema prefix and a lowercase
                // table name for every provider. Convert.ToInt32 turns a null scalar into 0 and
                // accepts numeric types of any width, but throws on a DBNull ligacaoid.
                var sb = new StringBuilder($"SELECT ligacaoid FROM {Schema}cbworkflow_envolvimento " +
                                           $"WHERE idcaso = {idCaso} AND entidadeid = {idEntidade}");
                return Convert.ToInt32(Helper.ExecuteScalar(sb.ToString()));
            }
            catch
            {
                // The catch only rethrows with the original stack, so callers see the database
                // exception unchanged; the same holds for every method here with a bare catch.
                throw;
            }

        }

        /// <summary>
        /// Retorna a estrutura de todos os subfluxos de um determinado caso com a flag subfluxo true;
        /// </summary>
        /// <param name="idCaso">Id do caso</param>
        /// <param name="idsSubFluxosParaIgnorar">IDs dos subfluxos a ignorar</param>
        /// <returns>DataTable contendo a coluna de Estrutura XAML</returns>
        public DataTable GetEstruturasSubfluxosDoCaso(int idCaso, List<int> idsSubFluxosParaIgnorar)
        {
            try
            {
                // RetornaValorSimNao supplies the provider's literal for a true flag, so only rows
                // marked as subflows are returned.
                var sb = new StringBuilder($"SELECT fluxocaso FROM {Schema}cbworkflow_fluxocaso " +
                                           $"WHERE idcaso = {idCaso} " +
                                           $"AND subfluxo = {BancoDeDadosHelper.RetornaValorSimNao(Helper.Provider, "true")}");

                // A null or empty list adds no filter. With [3, 7] the query gains " AND
                // idsubfluxo NOT IN (3,7)".
                if (idsSubFluxosParaIgnorar != null && idsSubFluxosParaIgnorar.Count > 0)
                {
                    sb.Append(" AND idsubfluxo NOT IN (" + string.Join(',', idsSubFluxosParaIgnorar) + ")");
                }

                // Only the fluxocaso column is selected; Tables[0] is the single result set.
                return Helper.DataAdapter(sb.ToString()).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the selection rows for one task at one gateway of a case, the same triple that
        /// InserirTarefaSelecionada writes. An empty table means no such selection was stored.
        /// </summary>
        public DataTable GetTarefaSelecionada(int idTarefa, int idGateway, int idCaso)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;

                // Only Oracle, SQL Server, MySQL and PostgreSQL produce SQL here. Any other provider
                // leaves sql empty, and the data adapter is then handed an empty command.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT * FROM {0}CBWORKFLOW_SELECAO_GATEWAY " +
                                            "WHERE casoid = {1} AND gatewayid = {2} AND tarefaid = {3}", schema, idCaso, idGateway, idTarefa);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                        sql += string.Format("SELECT * FROM {0}cbworkflow_selecao_gateway " +
                                            "WHERE casoid = {1} AND gatewayid = {2} AND tarefaid = {3}", schema, idCaso, idGateway, idTarefa);
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the entidadeid of each entity involved in the case with the given kind. The enum
        /// is compared with the tipo column as its integer value.
        /// </summary>
        public DataTable GetEnvolvimentoDoCaso(int idCaso, TipoEnvolvimento tipo)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT entidadeid FROM {0}CBWORKFLOW_ENVOLVIMENTO WHERE idcaso = {1} AND tipo = {2}", schema, idCaso, Convert.ToInt32(tipo));
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                        sql += string.Format("SELECT entidadeid FROM {0}cbworkflow_envolvimento WHERE idcaso = {1} AND tipo = {2}", schema, idCaso, Convert.ToInt32(tipo));
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads id and estrutura_xaml for several models in one query. With {4, 9} the filter is
        /// "WHERE id IN (4,9)". An empty array produces "IN ()", and a null array makes string.Join
        /// throw ArgumentNullException.
        /// </summary>
        public DataTable GetByteArrayDosModelos(int[] idsModelos)
        {
            try
            {
                var sb = new StringBuilder($"SELECT id, estrutura_xaml FROM {Schema}cbworkflow " +
                                           $"WHERE id IN ({string.Join(',', idsModelos)})");
                return Helper.DataAdapter(sb.ToString()).Tables[0];
            }
            catch
            {
                throw;
            }
        }       

        /// <summary>
        /// Points a subflow task of a case at another model by setting idmodelosubfluxo. Every
        /// processos row with that case and task id is changed. The affected-row count is not
        /// checked, so zero matches pass silently.
        /// </summary>
        public void AlterarIDDeModeloDoSubfluxo(TarefaCaso subFluxoCaso, int modeloID)
        {
            try
            {
                var sb = new StringBuilder($"UPDATE {Schema}cbworkflow_processos " +
                                           $"SET idmodelosubfluxo = {modeloID} " +
                                           $"WHERE idcaso = {subFluxoCaso.IdCaso} AND idtarefa = {subFluxoCaso.IdTarefa}");
                Helper.ExecuteNonQuery(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the messages between two users in either direction. With 5 and 8, both sender and
        /// recipient must be 5 or 8, which matches 5→8 and 8→5 and also any 5→5 or 8→8 rows.
        /// </summary>
        public (DataTable DataTable, string StringConexao) GetMensagensDoUsuario(int usuarioID, int usuarioDestinatario)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql += string.Format("SELECT * FROM {0}CBWORKFLOW_MENSAGEM " +
                                            "WHERE usuarioid IN ({1}, {2}) AND usuarioiddestinatario IN ({1}, {2})", schema, usuarioID, usuarioDestinatario);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                        sql += string.Format("SELECT * FROM {0}cbworkflow_mensagem " +
                                            "WHERE usuarioid IN ({1}, {2}) AND usuarioiddestinatario IN ({1}, {2})", schema, usuarioID, usuarioDestinatario);
                        break;
                    default:
                        break;
                }

                // The table and the connection string come from the same local helper, so the
                // string describes the connection that served the query.
                return (helper.DataAdapter(sql, false).Tables[0], helper.Connection.ConnectionString);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region UPDATES
        /// <summary>
        /// Overwrites the editable fields of the model identified by arquivoModelo.ID, inside a
        /// transaction on a local helper. On failure the model's ID is set to 0, the change is
        /// rolled back and the exception is rethrown.
        /// </summary>
        public void AlterarModeloWorkFlow(ArquivoCaseboard arquivoModelo)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                //para arquivo:  nome, estrutura_xaml, binario,

                string schema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                // Here each coluna entry is a whole "column=:param" pair, so ToString yields the
                // full SET list, such as "nome=:nome,publico=:publico,...".
                CommaDelimitedStringCollection coluna = new CommaDelimitedStringCollection();

                // Parameters here carry no 'p' prefix. For SQL Server and MySQL every ':' in the SET
                // list is changed to '@'.
                coluna.Add("nome=:nome");
                parametros.Add(new DBHelper.Parametro("nome", arquivoModelo.NomeArquivo));

                coluna.Add("publico=:publico");
                // The boolean encoding here follows Helper.Provider, the shared helper's provider,
                // while the statement itself runs on the local helper.
                parametros.Add(new DBHelper.Parametro("publico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, arquivoModelo.Publico)));

                coluna.Add("editavel=:editavel");
                parametros.Add(new DBHelper.Parametro("editavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, arquivoModelo.Editavel)));

                coluna.Add("estrutura_xaml=:estrutura_xaml");
                parametros.Add(new DBHelper.Parametro("estrutura_xaml", arquivoModelo.ArquivoBinario));

                coluna.Add("pastaid=:pastaid");
                parametros.Add(new DBHelper.Parametro("pastaid", arquivoModelo.IDPasta));

                coluna.Add("usuarioidalteracao=:usuarioidalteracao");
                // The value written to usuarioidalteracao is taken from the model's
                // IDUsuarioCriacao property.
                parametros.Add(new DBHelper.Parametro("usuarioidalteracao", arquivoModelo.IDUsuarioCriacao));

                coluna.Add("dataalteracao=:dataalteracao");
                // The alteration stamp uses the application's local time.
                parametros.Add(new DBHelper.Parametro("dataalteracao", DateTime.Now));

                string sql = string.Empty;
                // The row id is formatted into the WHERE clause rather than bound. PostgreSQL
                // keeps the ':' placeholders. An unlisted provider leaves sql empty and still
                // passes it to ExecuteNonQuery.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql += string.Format("UPDATE {0}CBWORKFLOW SET {1} WHERE id = {2}", schema, coluna.ToString(), arquivoModelo.ID);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        sql += string.Format("UPDATE {0}cbworkflow SET {1} WHERE id = {2}", schema, coluna.ToString().Replace(':', '@'), arquivoModelo.ID);
                        break;
                    case BancoDeDados.Postgre:
                        sql += string.Format("UPDATE {0}cbworkflow SET {1} WHERE id = {2}", schema, coluna.ToString(), arquivoModelo.ID);
                        break;
                    default:
                        break;
                }
                helper.ExecuteNonQuery(sql, parametros);
                helper.TransacaoCommit();
            }
            catch
            {
                arquivoModelo.ID = 0;
                helper.TransacaoRollback();
                throw;
            }
        }

        #endregion


        #region SELECTS 

        /// <summary>
        /// Returns every task-to-user assignment row, with no filter.
        /// </summary>
        public DataTable GetTabelaTarefasPorUsuario()
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql += string.Format("SELECT * FROM {0}CBWORKFLOW_TAREFAUSUARIO", schema);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                        sql += string.Format("SELECT * FROM {0}cbworkflow_tarefausuario", schema);
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists all workflow models sorted by nome. Unlike most switches here, the
        /// SqlServer_Client and Oracle_Client variants are also handled, and both use the lowercase
        /// table name.
        /// </summary>
        public DataTable GetModelosWorkFlow()
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql += string.Format(@"SELECT * FROM {0}CBWORKFLOW ORDER BY nome", schema);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.SqlServer_Client:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Oracle_Client:
                        sql += string.Format(@"SELECT * FROM {0}cbworkflow ORDER BY nome", schema);
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the model row with the given id. Rows[0] throws IndexOutOfRangeException when no
        /// row matches, and only the first row is used if several do.
        /// </summary>
        public DataRow GetModeloWorkFlowPorID(int idModelo)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql += string.Format("SELECT * FROM {0}CBWORKFLOW WHERE id = {1}", schema, idModelo);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                        sql += string.Format("SELECT * FROM {0}cbworkflow WHERE id = {1}", schema, idModelo);
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the first processos row matched on idtarefa and idcaso, which is the process
        /// record of the given task itself. Rows[0] throws IndexOutOfRangeException when none
        /// exists.
        /// </summary>
        public DataRow GetProximasTarefasDoCaso(int idTarefa, int idCaso)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT * FROM {0}CBWORKFLOW_PROCESSOS WHERE idtarefa = {1} AND idcaso = {2}", schema, idTarefa, idCaso);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer_Client:
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT * FROM {0}cbworkflow_processos WHERE idtarefa = {1} AND idcaso = {2}", schema, idTarefa, idCaso);
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the user's notifications of one kind, newest first by datahora. The enum is
        /// compared as its integer value.
        /// </summary>
        public DataTable GetNotificacoesDoUsuario(int usuarioID, TipoNotificacao tipo)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT * FROM {0}CBWORKFLOW_NOTIFICACAO WHERE usuarioid = {1} AND tipo = {2} ORDER BY datahora DESC", schema, usuarioID, Convert.ToInt32(tipo));
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer_Client:
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT * FROM {0}cbworkflow_notificacao WHERE usuarioid = {1} AND tipo = {2} ORDER BY datahora DESC", schema, usuarioID, Convert.ToInt32(tipo));
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Counts messages addressed to the user whose datahoraleitura is still NULL, meaning they
        /// were never read. COUNT comes back as a different numeric type per provider (64-bit on
        /// MySQL and PostgreSQL, for example), and Convert.ToInt32 accepts each of them.
        /// </summary>
        public int GetMensagensNaoLidasDoUsuario(int usuarioID)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT COUNT(*) FROM {0}CBWORKFLOW_MENSAGEM WHERE usuarioiddestinatario = {1} AND datahoraleitura IS NULL", schema, usuarioID);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer_Client:
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT COUNT(*) FROM {0}cbworkflow_mensagem WHERE usuarioiddestinatario = {1} AND datahoraleitura IS NULL", schema, usuarioID);
                        break;
                    default:
                        break;
                }
                return Convert.ToInt32(helper.ExecuteScalar(sql));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the distinct successor node ids of a task in the case. GROUP BY collapses
        /// repeats and the NOT NULL filter drops rows without a successor: successors 12, 12, 15
        /// and NULL yield 12 and 15.
        /// </summary>
        public DataTable GetIDProximasTarefasDoCaso(int idTarefa, int idCaso)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT idnodesucessor FROM {0}CBWORKFLOW_NODE_SEQUENCIA WHERE idtarefa = {1} AND idcaso = {2} AND idnodesucessor IS NOT NULL " +
                                            "GROUP BY idnodesucessor", schema, idTarefa, idCaso);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer_Client:
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT idnodesucessor FROM {0}cbworkflow_node_sequencia WHERE idtarefa = {1} AND idcaso = {2} AND idnodesucessor IS NOT NULL " +
                                            "GROUP BY idnodesucessor", schema, idTarefa, idCaso);
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the requests not yet executed. PostgreSQL compares executado with FALSE and the
        /// other providers compare it with 0, so the flag is boolean there and numeric elsewhere.
        /// Oracle_Client and other unlisted providers get an empty query.
        /// </summary>
        public DataTable GetSolicitacoesWorkFlow()
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT * FROM {0}CBWORKFLOW_SOLICITACOES WHERE executado = 0 ", schema);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer_Client:
                        sql = string.Format("SELECT * FROM {0}cbworkflow_solicitacoes WHERE executado = 0 ", schema);
                        break;
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT * FROM {0}cbworkflow_solicitacoes WHERE executado = FALSE ", schema);
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the process rows of the tasks that precede a task in a case. Sequence rows whose
        /// idtarefa is the given task supply idnodeantecessor, which is matched to
        /// processos.idtarefa within the same case. With no DISTINCT, two sequence rows naming the
        /// same predecessor return its process row twice.
        /// </summary>
        public DataTable GetTarefasAnteriores(int idTarefa, int idCaso)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT a.* FROM {0}CBWORKFLOW_PROCESSOS a INNER JOIN {0}CBWORKFLOW_NODE_SEQUENCIA b ON b.idnodeantecessor = a.idtarefa AND b.idcaso = a.idcaso " +
                                            "WHERE b.idtarefa = {1} AND b.idcaso = {2} ", schema, idTarefa, idCaso);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer_Client:
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT a.* FROM {0}cbworkflow_processos a INNER JOIN {0}cbworkflow_node_sequencia b ON b.idnodeantecessor = a.idtarefa AND b.idcaso = a.idcaso " +
                                            "WHERE b.idtarefa = {1} AND b.idcaso = {2} ", schema, idTarefa, idCaso);
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the assignment rows linking the user to the task in the case; an empty table
        /// means no assignment. This table names its keys id_tarefa and id_caso, not the idtarefa
        /// and idcaso used by the other tables.
        /// </summary>
        public DataTable GetUsuarioEhDesignado(int usuarioID, int idTarefa, int idCaso)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT * FROM {0}CBWORKFLOW_TAREFAUSUARIO WHERE usuarioid = {1} AND id_tarefa = {2} AND id_caso = {3}", schema, usuarioID, idTarefa, idCaso);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer_Client:
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT * FROM {0}cbworkflow_tarefausuario WHERE usuarioid = {1} AND id_tarefa = {2} AND id_caso = {3}", schema, usuarioID, idTarefa, idCaso);
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the member rows whose id_ator equals the team id passed in.
        /// </summary>
        public DataTable GetUsuariosDaTarefa(int equipeID)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT * FROM {0}CBINTEGRANTES_WORKFLOW WHERE id_ator = {1} ", schema, equipeID);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer_Client:
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT * FROM {0}cbintegrantes_workflow WHERE id_ator = {1} ", schema, equipeID);
                        break;
                    default:
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Insert

        /// <summary>
        /// Records that a task was chosen at a gateway of a case, in a transaction on a local
        /// helper; failures roll back and rethrow. No generated id is read back.
        /// </summary>
        public void InserirTarefaSelecionada(TarefaCaso tarefa, int idGateway, int idCaso)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                string schema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                CommaDelimitedStringCollection coluna = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection param = new CommaDelimitedStringCollection();

                // Column names, placeholders and parameters are added in step, in the same
                // positions, as in the model insert.
                coluna.Add("tarefaid");
                param.Add(":ptarefaid");
                parametros.Add(new DBHelper.Parametro("ptarefaid", tarefa.IdTarefa));

                coluna.Add("gatewayid");
                param.Add(":pgatewayid");
                parametros.Add(new DBHelper.Parametro("pgatewayid", idGateway));

                coluna.Add("casoid");
                param.Add(":pcasoid");
                parametros.Add(new DBHelper.Parametro("pcasoid", idCaso));


                string sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // On Oracle the ID comes from the schema-prefixed sequence. The other
                        // providers omit ID and leave its value to the database.
                        sql = string.Format("INSERT INTO {0}CBWORKFLOW_SELECAO_GATEWAY (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_SELECAO_GATEWAY.Nextval, {2})", schema, coluna.ToString(), param.ToString());
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer_Client:
                    case BancoDeDados.Postgre:
                        // The ':' placeholders are not switched to '@' here, unlike the other SQL
                        // Server inserts in this class: ExecuteNonQuery switches them for SQL Server
                        // and MySQL.
                        sql = string.Format("INSERT INTO {0}cbworkflow_selecao_gateway ({1}) VALUES ({2})", schema, coluna.ToString(), param.ToString());
                        break;
                    default:
                        break;
                }
                helper.ExecuteNonQuery(sql, parametros);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        #endregion


        #region Verificações

        /// <summary>
        /// Reports whether the case has any row in cbworkflow_conclusaoequipe: true for one or more
        /// rows, false for none. Every column of every matching row is loaded, though only the row
        /// count is used.
        /// </summary>
        public bool VerificaSeExistePendencia(int idCaso)
        {
            try
            {
                var sb = new StringBuilder($"SELECT * FROM {Schema}cbworkflow_conclusaoequipe WHERE idcaso = {idCaso}");
                DataTable dtRetornoVerificacaoPendencias = Helper.DataAdapter(sb.ToString()).Tables[0];
                if (dtRetornoVerificacaoPendencias.Rows.Count.Equals(0))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
