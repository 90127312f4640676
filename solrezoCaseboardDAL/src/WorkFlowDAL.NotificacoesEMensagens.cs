/*
 * Reads and writes the workflow tables behind cases, tasks, files, messages, notifications and
 * requests, as one part of the WorkFlowDAL class. Most methods pick their SQL text by switching on
 * the database provider. Oracle gets upper-case table names. Postgre and SqlServer get their ':'
 * parameter markers rewritten to '@', while MySQL keeps ':'. Writes that run on a new DBHelper
 * over ConexaoAnalise begin a transaction, run one statement and commit, and on any exception they
 * roll back and rethrow; a few methods use the shared Helper and Schema members instead. Whether a
 * message or notification has been read is held in datahoraleitura, which the count queries test
 * for NULL and AlterarLeituraNotificacao sets or clears.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;

namespace _solrezo.Caseboard.DAL
{
    public partial class WorkFlowDAL
    {
        /// <summary>
        /// Updates the deadline columns (prazo, periodo, data_horafimprevisto) of the single
        /// cbworkflow_processos row whose id equals idBanco. If no row matches, the UPDATE changes
        /// nothing and no error is raised. idBanco is written into the SQL text, while the three
        /// values travel as parameters.
        /// </summary>
        public void AlterarPrazoDaTarefa(int idBanco, double prazo, TipoPeriodo periodo, DateTime? dataFimPrevisto)
        {
            // A new DBHelper is created for each call, so the transaction begun here is held by
            // this instance and is committed or rolled back below before the method returns.
            DBHelper dbLocal = new DBHelper(ConexaoAnalise);
            dbLocal.TransacaoIniciar();
            try
            {
                string? sqlSchema = ConexaoAnalise.GetSchema();
                List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                // The SET clause is built from "column=:marker" fragments that the collection
                // joins with commas. Each marker name must equal the name of the Parametro added
                // right after it; for example "prazo=:prazo" pairs with Parametro("prazo").
                CommaDelimitedStringCollection arraySetValues = new CommaDelimitedStringCollection();
                // Prazo
                arraySetValues.Add("prazo=:prazo");
                parameters.Add(new DBHelper.Parametro("prazo", prazo));
                // Período
                arraySetValues.Add("periodo=:periodo");
                // The TipoPeriodo enum is stored as its integer value.
                parameters.Add(new DBHelper.Parametro("periodo", Convert.ToInt32(periodo)));
                // Data de fim prevista
                arraySetValues.Add("data_horafimprevisto=:data_horafimprevisto");
                parameters.Add(new DBHelper.Parametro("data_horafimprevisto", dataFimPrevisto));
                string? comandUpdateSql = string.Empty;
                // Only the four listed providers produce a statement. Any other provider leaves
                // the command as an empty string.
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandUpdateSql = string.Format("UPDATE {0}CBWORKFLOW_PROCESSOS SET {1} WHERE id = {2}", sqlSchema, arraySetValues, idBanco);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                        // These providers take '@' markers. For example,
                        // "prazo=:prazo,periodo=:periodo" becomes "prazo=@prazo,periodo=@periodo".
                        // The SET text holds no other ':' characters, so the replacement touches
                        // only the markers.
                        comandUpdateSql = string.Format("UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}", sqlSchema, arraySetValues.ToString().Replace(':', '@'), idBanco);
                        break;
                    case BancoDeDados.MySQL:
                        comandUpdateSql = string.Format("UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}", sqlSchema, arraySetValues, idBanco);
                        break;
                }
                dbLocal.ExecuteNonQuery(comandUpdateSql, parameters, true);
                dbLocal.TransacaoCommit();
            }
            catch
            {
                // Rolls back the open transaction and then rethrows with "throw;", so the caller
                // receives the original exception and stack trace.
                dbLocal.TransacaoRollback();
                throw;
            }
        }
        /// <summary>
        /// Obtém o arquivo de uma tarefa e caso específicos.
        /// </summary>
        public DataTable GetArquivoDaTarefa(string caminho, int idCaso, string nomeColuna, string nomeTabela)
        {
            // The catch only rethrows, so any database or indexing exception reaches the caller
            // unchanged.
            try
            {
                // Joins the file link to the table named by nomeTabela through b.id = a.idarquivo.
                // Single quotes in caminho are doubled so that a path such as O'Neil is matched as
                // the literal 'O''Neil'. nomeTabela and nomeColuna are inserted as plain text, so
                // callers must pass real identifiers.
                string sql = $"SELECT * FROM {Schema}cbworkflow_arquivo a " +
                             $"INNER JOIN {Schema}{nomeTabela} b ON b.id = a.idarquivo " +
                             $"WHERE a.idcaso = {idCaso} AND b.{nomeColuna} = '{caminho?.Replace("'", "''")}'";
                // Returns the first table of the DataSet. It holds one row per matching file and
                // the columns of both joined tables.
                return Helper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }
        public void RemoverArquivoVinculadoAoCaso(int idArquivo)
        {
            try
            {
                // Deletes one cbworkflow_arquivo row by its own id, whatever case it belongs to.
                // There is no transaction, and a missing id deletes nothing.
                string sql = $"DELETE FROM {Schema}cbworkflow_arquivo WHERE id = {idArquivo}";
                Helper.ExecuteNonQuery(sql);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Altera o Status do caso conforme o parametro StatusCaso passado.
        /// </summary>
        public void AlterarStatusDoCaso(int idCaso, StatusCaso status)
        {
            // Same pattern as AlterarPrazoDaTarefa: one new DBHelper and one transaction around a
            // single UPDATE.
            DBHelper dbLocal = new DBHelper(ConexaoAnalise);
            dbLocal.TransacaoIniciar();
            try
            {
                string? sqlSchema = ConexaoAnalise.GetSchema();
                List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection arraySetValues = new CommaDelimitedStringCollection();
                // The status is stored as the integer value of the StatusCaso enum. dataalteracao
                // is stamped with the local DateTime.Now at the time of the call.
                arraySetValues.Add("status=:status");
                parameters.Add(new DBHelper.Parametro("status", Convert.ToInt32(status)));
                arraySetValues.Add("dataalteracao=:dataalteracao");
                parameters.Add(new DBHelper.Parametro("dataalteracao", DateTime.Now));
                string? comandUpdateSql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        // The WHERE clause filters on idcaso rather than a row id, so every
                        // cbworkflow_statuscaso row for the case is updated. If the case has no
                        // row, nothing is inserted.
                        comandUpdateSql = string.Format("UPDATE {0}CBWORKFLOW_STATUSCASO SET {1} WHERE idcaso = {2}", sqlSchema, arraySetValues, idCaso);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                        comandUpdateSql = string.Format("UPDATE {0}cbworkflow_statuscaso SET {1} WHERE idcaso = {2}", sqlSchema, arraySetValues.ToString().Replace(':', '@'), idCaso);
                        break;
                    case BancoDeDados.MySQL:
                        comandUpdateSql = string.Format("UPDATE {0}cbworkflow_statuscaso SET {1} WHERE idcaso = {2}", sqlSchema, arraySetValues, idCaso);
                        break;
                }
                dbLocal.ExecuteNonQuery(comandUpdateSql, parameters, true);
                dbLocal.TransacaoCommit();
            }
            catch (Exception)
            {
                dbLocal.TransacaoRollback();
                throw;
            }
        }
        /// <summary>
        /// Obtém a quantidade total de notificações de um usuário.
        /// </summary>
        public int GetTotalDeNotificacoesDoUsuario(int usuarioID)
        {
            // Adds up two unread counts for the user: messages where the user is the recipient,
            // and notifications of tipo 4. Both count only rows whose datahoraleitura is NULL.
            try
            {
                DBHelper dbLocal = new DBHelper(ConexaoAnalise);
                string? sqlSchema = ConexaoAnalise.GetSchema();
                string sqlMensagens = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Filters on usuarioiddestinatario, so only messages received by the user
                        // count, not messages the user sent.
                        sqlMensagens = string.Format("SELECT COUNT(*) FROM {0}CBWORKFLOW_MENSAGEM WHERE usuarioiddestinatario = {1} AND datahoraleitura IS NULL",
                                                    sqlSchema, usuarioID);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        sqlMensagens = string.Format("SELECT COUNT(*) FROM {0}cbworkflow_mensagem WHERE usuarioiddestinatario = {1} AND datahoraleitura IS NULL",
                                                    sqlSchema, usuarioID);
                        break;
                }
                string sqlNotificacao = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Notifications are matched on usuarioid and restricted to tipo = 4 as
                        // well as to unread rows.
                        sqlNotificacao = string.Format("SELECT COUNT(*) FROM {0}CBWORKFLOW_NOTIFICACAO WHERE usuarioid = {1} AND datahoraleitura IS NULL AND tipo = 4",
                                                    sqlSchema, usuarioID);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        sqlNotificacao = string.Format("SELECT COUNT(*) FROM {0}cbworkflow_notificacao WHERE usuarioid = {1} AND datahoraleitura IS NULL AND tipo = 4",
                                                    sqlSchema, usuarioID);
                        break;
                }
                // Runs as two separate scalar queries outside any transaction and adds their
                // results; for example 3 unread messages plus 2 unread notifications returns 5.
                // Convert.ToInt32 turns whatever numeric type COUNT returns into an int.
                return Convert.ToInt32(dbLocal.ExecuteScalar(sqlMensagens)) + Convert.ToInt32(dbLocal.ExecuteScalar(sqlNotificacao));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Obtém o ID do subfluxo tarefa.
        /// </summary>
        public int GetIdModeloDoSubfluxo(int idTarefa)
        {
            // Returns 0 on any exception as well as for a missing value: a null scalar converts to
            // 0, and a DBNull makes Convert throw, which the catch also turns into 0. Callers
            // therefore cannot tell "no subflow" from a failed query.
            try
            {
                string sql = $"SELECT idmodelosubfluxo FROM {Schema}cbworkflow_processos WHERE id = {idTarefa}";
                return Convert.ToInt32(Helper.ExecuteScalar(sql));
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Atualiza o XAML Designer na tabela de fluxos do caso
        /// </summary>
        public void AlterarSubFluxoDoCaso(byte[] fluxoCaso, int idSubFluxo, int idCaso)
        {
            // Works through the class's Helper and Schema rather than a new DBHelper. The
            // transaction is begun before the try, so if beginning it fails, no rollback is
            // attempted.
            Helper.TransacaoIniciar();
            try
            {
                List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection arraySetValues = new CommaDelimitedStringCollection();
                arraySetValues.Add("fluxocaso=:fluxocaso");
                parameters.Add(new DBHelper.Parametro("fluxocaso", fluxoCaso));
                arraySetValues.Add("idsubfluxo=:idsubfluxo");
                parameters.Add(new DBHelper.Parametro("idsubfluxo", idSubFluxo));
                // Rows are matched on idcaso and idsubfluxo. The SET writes the same idSubFluxo
                // back, so only the fluxocaso bytes actually change. There is no provider switch,
                // so the ':' markers are sent as they are.
                string sqlUpdateSubFluxo = $"UPDATE {Schema}cbworkflow_fluxocaso SET {arraySetValues} WHERE idcaso = {idCaso} AND idsubfluxo = {idSubFluxo}";
                Helper.ExecuteNonQuery(sqlUpdateSubFluxo, parameters, true);
                Helper.TransacaoCommit();
            }
            catch
            {
                Helper.TransacaoRollback();
                throw;
            }
        }
        /// <summary>
        /// Obtém o status de um caso específico.
        /// </summary>
        public int GetStatusDoCaso(int idCaso)
        {
            try
            {
                // Reads the status column that AlterarStatusDoCaso writes for the case.
                DBHelper dbLocal = new DBHelper(ConexaoAnalise);
                string? sqlSchema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT status FROM {0}CBWORKFLOW_STATUSCASO WHERE idcaso = {1}",
                                                    sqlSchema, idCaso);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        sql = string.Format("SELECT status FROM {0}cbworkflow_statuscaso WHERE idcaso = {1}",
                                                    sqlSchema, idCaso);
                        break;
                }
                // If several rows exist for the case, ExecuteScalar returns the first one. The
                // integer can be cast back to StatusCaso by the caller.
                return Convert.ToInt32(dbLocal.ExecuteScalar(sql));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Obtém a data de inicio de um caso específico
        /// </summary>
        /// <returns>Data do inicio do caso</returns>
        public DateTime GetDataInicioDoCaso(int idCaso)
        {
            try
            {
                // The case start is taken as the earliest data_horainicio among all of its task
                // rows in cbworkflow_processos.
                string sql = $"SELECT MIN(data_horainicio) FROM {Schema}cbworkflow_processos WHERE idcaso = {idCaso}";
                // The scalar is turned into text and parsed back under the current culture. When
                // the case has no task rows, MIN yields NULL and the parse throws instead of
                // returning a date.
                return DateTime.Parse(Helper.ExecuteScalar(sql).ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Writes the start date and planned end date from tarefaCaso into the cbworkflow_processos
        /// row whose id equals tarefaCaso.IdBanco. Other fields of the TarefaCaso are ignored.
        /// </summary>
        public void AlterarDatasDaTarefa(TarefaCaso tarefaCaso)
        {
            DBHelper dbLocal = new DBHelper(ConexaoAnalise);
            dbLocal.TransacaoIniciar();
            try
            {
                string? sqlSchema = ConexaoAnalise.GetSchema();
                List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection arraySetValues = new CommaDelimitedStringCollection();
                // Data Inicio
                arraySetValues.Add("data_horainicio=:data_horainicio");
                // The values are passed as parameters, so a null date is handed to DBHelper as it
                // is and no text is built from it.
                parameters.Add(new DBHelper.Parametro("data_horainicio", tarefaCaso.DataInicio));
                // Data Fim prevista
                arraySetValues.Add("data_horafimprevisto=:data_horafimprevisto");
                parameters.Add(new DBHelper.Parametro("data_horafimprevisto", tarefaCaso.DataFimPrevisto));
                string? comandUpdateSql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandUpdateSql = string.Format("UPDATE {0}CBWORKFLOW_PROCESSOS SET {1} WHERE id = {2}", sqlSchema, arraySetValues, tarefaCaso.IdBanco);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                        // Same ':' to '@' rewrite as in AlterarPrazoDaTarefa; for example
                        // "data_horainicio=:data_horainicio" becomes
                        // "data_horainicio=@data_horainicio".
                        comandUpdateSql = string.Format("UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}", sqlSchema, arraySetValues.ToString().Replace(':', '@'), tarefaCaso.IdBanco);
                        break;
                    case BancoDeDados.MySQL:
                        comandUpdateSql = string.Format("UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}", sqlSchema, arraySetValues, tarefaCaso.IdBanco);
                        break;
                }
                dbLocal.ExecuteNonQuery(comandUpdateSql, parameters, true);
                dbLocal.TransacaoCommit();
            }
            catch
            {
                dbLocal.TransacaoRollback();
                throw;
            }
        }
        /// <summary>
        /// Altera a leitura da notificação.
        /// </summary>
        /// <param name="idBanco">ID da notificação</param>
        /// <param name="leitura">Define se a leitura está como lida ou não lida.</param>
        public void AlterarLeituraNotificacao(int idBanco, bool leitura)
        {
            // Marking a notification as read stores the current time, and marking it as unread
            // stores null. GetTotalDeNotificacoesDoUsuario counts rows whose datahoraleitura is
            // NULL, so this switch moves the notification in or out of that count.
            DBHelper dbLocal = new DBHelper(ConexaoAnalise);
            dbLocal.TransacaoIniciar();
            try
            {
                string? sqlSchema = ConexaoAnalise.GetSchema();
                List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection arraySetValues = new CommaDelimitedStringCollection();
                if (leitura)
                {
                    arraySetValues.Add("datahoraleitura=:datahoraleitura");
                    parameters.Add(new DBHelper.Parametro("datahoraleitura", DateTime.Now));
                }
                else
                {
                    arraySetValues.Add("datahoraleitura=:datahoraleitura");
                    // Both branches set the same column and marker, so the SQL text is identical
                    // and only the parameter value differs.
                    parameters.Add(new DBHelper.Parametro("datahoraleitura", null));
                }
                string? comandUpdateSql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandUpdateSql = string.Format("UPDATE {0}CBWORKFLOW_NOTIFICACAO SET {1} WHERE id = {2}", sqlSchema, arraySetValues, idBanco);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                        comandUpdateSql = string.Format("UPDATE {0}cbworkflow_notificacao SET {1} WHERE id = {2}", sqlSchema, arraySetValues.ToString().Replace(':', '@'), idBanco);
                        break;
                    case BancoDeDados.MySQL:
                        comandUpdateSql = string.Format("UPDATE {0}cbworkflow_notificacao SET {1} WHERE id = {2}", sqlSchema, arraySetValues, idBanco);
                        break;
                }
                dbLocal.ExecuteNonQuery(comandUpdateSql, parameters, true);
                dbLocal.TransacaoCommit();
            }
            catch
            {
                dbLocal.TransacaoRollback();
                throw;
            }
        }
        /// <summary>
        /// Altera a leitura da solicitação.
        /// </summary>
        /// <param name="idBanco">ID da solicitação</param>
        /// <param name="leitura">Define se a leitura está como lida ou não lida.</param>
        public void AlterarLeituraSolicitacao(int idBanco, bool leitura)
        {
            // Unlike notifications, requests keep the read state as the leitura value itself, and
            // no timestamp is stored.
            DBHelper dbLocal = new DBHelper(ConexaoAnalise);
            dbLocal.TransacaoIniciar();
            try
            {
                string? sqlSchema = ConexaoAnalise.GetSchema();
                List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection arraySetValues = new CommaDelimitedStringCollection();
                arraySetValues.Add("leitura=:leitura");
                // The bool goes straight into the parameter; how it is mapped to a column value is
                // left to DBHelper and the provider.
                parameters.Add(new DBHelper.Parametro("leitura", leitura));
                string? comandUpdateSql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandUpdateSql = string.Format("UPDATE {0}CBWORKFLOW_SOLICITACOES SET {1} WHERE id = {2}", sqlSchema, arraySetValues, idBanco);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                        comandUpdateSql = string.Format("UPDATE {0}cbworkflow_solicitacoes SET {1} WHERE id = {2}", sqlSchema, arraySetValues.ToString().Replace(':', '@'), idBanco);
                        break;
                    case BancoDeDados.MySQL:
                        comandUpdateSql = string.Format("UPDATE {0}cbworkflow_solicitacoes SET {1} WHERE id = {2}", sqlSchema, arraySetValues, idBanco);
                        break;
                }
                dbLocal.ExecuteNonQuery(comandUpdateSql, parameters, true);
                dbLocal.TransacaoCommit();
            }
            catch
            {
                dbLocal.TransacaoRollback();
                throw;
            }
        }
        /// <summary>
        /// Exclui os usuários da tarefa, de um caso específico.
        /// </summary>
        public void ExcluirUsuariosDaTarefa(int idTarefa, int idCaso)
        {
            // Deletes every CBWORKFLOW_TAREFAUSUARIO row linking users to one task of one case,
            // inside a transaction on the shared Helper.
            try
            {
                // The transaction is begun inside the try, so a failure anywhere, including at
                // this call, leads to the rollback in the catch.
                Helper.TransacaoIniciar();
                string? sqlSchema = ConexaoAnalise.GetSchema();
                // The schema comes from ConexaoAnalise while the statement runs on Helper. The
                // upper-case table name is used for every provider.
                string sql = string.Format("DELETE FROM {0}CBWORKFLOW_TAREFAUSUARIO  WHERE id_tarefa = {1} AND id_caso = {2}",
                                                sqlSchema, idTarefa, idCaso);
                Helper.ExecuteNonQuery(sql);
                Helper.TransacaoCommit();
            }
            catch
            {
                Helper.TransacaoRollback();
                throw;
            }
        }
        /// <summary>
        /// Exclui os usuários das tarefas, de um caso específico.
        /// </summary>
        public void ExcluirUsuariosDasTarefas(List<int> idsTarefas, int idCaso)
        {
            // Bulk form of ExcluirUsuariosDaTarefa: it removes the user links of all listed tasks
            // of one case in a single DELETE.
            try
            {
                Helper.TransacaoIniciar();
                string? sqlSchema = ConexaoAnalise.GetSchema();
                // The ids are joined with commas into the IN list, so [4, 7] gives "IN (4,7)". An
                // empty list gives "IN ()", which the databases reject, so the call throws and
                // rolls back. This statement uses Schema, not the sqlSchema read just above.
                string sql = $"DELETE FROM {Schema}CBWORKFLOW_TAREFAUSUARIO  WHERE id_tarefa IN ({string.Join(',', idsTarefas)}) AND id_caso = {idCaso}";
                Helper.ExecuteNonQuery(sql);
                Helper.TransacaoCommit();
            }
            catch
            {
                Helper.TransacaoRollback();
                throw;
            }
        }
        /// <summary>
        /// Obtem um dataTable com o id das tarefas anteriores a tarefa do caso.
        /// </summary>
        public DataTable GetIdTarefaAnterior(int idTarefa, int idCaso)
        {
            // Returns one row per predecessor node recorded for the task in the given case. A task
            // with no predecessor gives an empty table, not null.
            try
            {
                DBHelper dbLocal = new DBHelper(ConexaoAnalise);
                string? sqlSchema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Selects only idnodeantecessor. Postgre, SqlServer and MySQL share the
                        // lower-case text, and Oracle uses the upper-case table name.
                        sql = $"SELECT idnodeantecessor FROM {sqlSchema}CBWORKFLOW_NODE_SEQUENCIA WHERE idtarefa = {idTarefa} AND idcaso = {idCaso}";
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                        sql = $"SELECT idnodeantecessor FROM {sqlSchema}cbworkflow_node_sequencia WHERE idtarefa = {idTarefa} AND idcaso = {idCaso}";
                        break;
                    case BancoDeDados.MySQL:
                        sql = $"SELECT idnodeantecessor FROM {sqlSchema}cbworkflow_node_sequencia WHERE idtarefa = {idTarefa} AND idcaso = {idCaso}";
                        break;
                }
                return dbLocal.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Obtem um dataTable com o id das tarefas posteriores a tarefa do caso.
        /// </summary>
        public DataTable GetIdTarefaPosterior(int idTarefa, int idCaso)
        {
            // Mirror of GetIdTarefaAnterior over the same table. It reads idnodesucessor, so it
            // returns one row per successor node of the task in the case, or an empty table.
            try
            {
                DBHelper dbLocal = new DBHelper(ConexaoAnalise);
                string? sqlSchema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = $"SELECT idnodesucessor FROM {sqlSchema}CBWORKFLOW_NODE_SEQUENCIA WHERE idtarefa = {idTarefa} AND idcaso = {idCaso}";
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                        sql = $"SELECT idnodesucessor FROM {sqlSchema}cbworkflow_node_sequencia WHERE idtarefa = {idTarefa} AND idcaso = {idCaso}";
                        break;
                    case BancoDeDados.MySQL:
                        sql = $"SELECT idnodesucessor FROM {sqlSchema}cbworkflow_node_sequencia WHERE idtarefa = {idTarefa} AND idcaso = {idCaso}";
                        break;
                }
                return dbLocal.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Insere uma mensagem para um usuário.
        /// </summary>
        /// <param name="mensagem">Mensagem para os usuários.</param>
        /// <param name="usuarioID">Dono da mensagem.</param>
        public void InserirMensagemDoUsuario(string mensagem, int usuarioID, int usuarioDestinatario)
        {
            // Stores one encrypted message from usuarioID to usuarioDestinatario with the current
            // local time in datahora.
            DBHelper dbLocal = new DBHelper(ConexaoAnalise);
            dbLocal.TransacaoIniciar();
            try
            {
                string? sqlSchema = ConexaoAnalise.GetSchema();
                List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection arraySetValues = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection arraySetParameters = new CommaDelimitedStringCollection();
                // The text is encrypted with Crypto4sec.Cifrar before storage, so the mensagem
                // column holds the encrypted string rather than the text passed in.
                string mensagemCrip = Crypto4sec.Cifrar(mensagem, "<CHAVE_DE_CRIPTOGRAFIA>");
                // Column names and markers go into two parallel collections that must be filled in
                // the same order. For example, "mensagem,usuarioid,..." lines up with
                // ":pmensagem,:pusuarioid,...", and each marker's name without the colon matches
                // its Parametro.
                arraySetValues.Add("mensagem");
                arraySetParameters.Add(":pmensagem");
                parameters.Add(new DBHelper.Parametro("pmensagem", mensagemCrip));
                arraySetValues.Add("usuarioid");
                arraySetParameters.Add(":pusuarioid");
                parameters.Add(new DBHelper.Parametro("pusuarioid", usuarioID));
                arraySetValues.Add("usuarioiddestinatario");
                arraySetParameters.Add(":pusuarioiddestinatario");
                parameters.Add(new DBHelper.Parametro("pusuarioiddestinatario", usuarioDestinatario));
                arraySetValues.Add("datahora");
                arraySetParameters.Add(":pdatahora");
                parameters.Add(new DBHelper.Parametro("pdatahora", DateTime.Now));
                string? comandInsertSql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle adds an explicit ID column and fills it from the schema's
                        // SEQUENCE_CBWORKFLOW_MENSAGEM.Nextval. The schema prefix {0} is therefore
                        // used twice.
                        comandInsertSql = string.Format("INSERT INTO {0}CBWORKFLOW_MENSAGEM (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_MENSAGEM.Nextval, {2})",
                            sqlSchema, arraySetValues, arraySetParameters);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                        // The other providers leave ID out of the column list, so its value comes
                        // from the table itself. Only the VALUES list needs the '@' rewrite,
                        // because the column list contains no markers.
                        comandInsertSql = string.Format("INSERT INTO {0}cbworkflow_mensagem ({1}) VALUES ({2})",
                            sqlSchema, arraySetValues, arraySetParameters.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.MySQL:
                        comandInsertSql = string.Format("INSERT INTO {0}cbworkflow_mensagem ({1}) VALUES ({2})",
                            sqlSchema, arraySetValues, arraySetParameters);
                        break;
                }
                dbLocal.ExecuteNonQuery(comandInsertSql, parameters, true);
                dbLocal.TransacaoCommit();
            }
            catch
            {
                dbLocal.TransacaoRollback();
                throw;
            }
        }
        /// <summary>
        /// Obtém todos os arquivos vinculados a entidade específica do caso informado.
        /// </summary>
        public DataTable GetArquivosVinculadosAEntidade(int entidadeid, int idCaso)
        {
            try
            {
                // Lists the file rows of a case that are linked to one entity through
                // cbworkflow_entidadearquivo, the link table that
                // InserirRelacaoArquivoComEntidadeDoCaso fills.
                DBHelper dbLocal = new DBHelper(ConexaoAnalise);
                string? sqlSchema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        // The join requires both the same case and b.idarquivo = a.id. Only a.* is
                        // selected, so the columns of the link table are not returned, and a file
                        // linked twice to the same entity appears twice.
                        sql = string.Format("SELECT a.* FROM {0}CBWORKFLOW_ARQUIVO a " +
                                                    "INNER JOIN {0}CBWORKFLOW_ENTIDADEARQUIVO b ON b.idcaso = a.idcaso AND b.idarquivo = a.id " +
                                                    "WHERE a.idcaso = {1} AND b.entidadeid = {2}",
                                                    sqlSchema, idCaso, entidadeid);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        sql = string.Format("SELECT a.* FROM {0}cbworkflow_arquivo a " +
                                                    "INNER JOIN {0}cbworkflow_entidadearquivo b ON b.idcaso = a.idcaso AND b.idarquivo = a.id " +
                                                    "WHERE a.idcaso = {1} AND b.entidadeid = {2}",
                                                    sqlSchema, idCaso, entidadeid);
                        break;
                }
                return dbLocal.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Insere um arquivo em uma entidade específica do caso informado.
        /// </summary>
        public void InserirRelacaoArquivoComEntidadeDoCaso(int idArquivo, int entidadeid, int idCaso, int usuarioID)
        {
            // Adds one link row tying a file to an entity within a case. It records the acting
            // user and the current local time, and it never checks for an existing link, so
            // repeated calls add repeated rows.
            DBHelper dbLocal = new DBHelper(ConexaoAnalise);
            dbLocal.TransacaoIniciar();
            try
            {
                string? sqlSchema = ConexaoAnalise.GetSchema();
                List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection arraySetValues = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection arraySetParameters = new CommaDelimitedStringCollection();
                // As in InserirMensagemDoUsuario, each column name and its marker are added at the
                // same position so the column list and the VALUES list stay aligned.
                arraySetValues.Add("idarquivo");
                arraySetParameters.Add(":pidarquivo");
                parameters.Add(new DBHelper.Parametro("pidarquivo", idArquivo));
                arraySetValues.Add("entidadeid");
                arraySetParameters.Add(":pentidadeid");
                parameters.Add(new DBHelper.Parametro("pentidadeid", entidadeid));
                arraySetValues.Add("usuarioid");
                arraySetParameters.Add(":pusuarioid");
                parameters.Add(new DBHelper.Parametro("pusuarioid", usuarioID));
                arraySetValues.Add("idcaso");
                arraySetParameters.Add(":pidcaso");
                parameters.Add(new DBHelper.Parametro("pidcaso", idCaso));
                arraySetValues.Add("datahora");
                arraySetParameters.Add(":pdatahora");
                parameters.Add(new DBHelper.Parametro("pdatahora", DateTime.Now));
                string? comandInsertSql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle takes the ID from SEQUENCE_CBWORKFLOW_ENTIDADEARQUIVO.Nextval,
                        // while the other providers omit ID from the insert.
                        comandInsertSql = string.Format("INSERT INTO {0}CBWORKFLOW_ENTIDADEARQUIVO (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_ENTIDADEARQUIVO.Nextval, {2})",
                            sqlSchema, arraySetValues, arraySetParameters);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                        comandInsertSql = string.Format("INSERT INTO {0}cbworkflow_entidadearquivo ({1}) VALUES ({2})",
                            sqlSchema, arraySetValues, arraySetParameters.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.MySQL:
                        comandInsertSql = string.Format("INSERT INTO {0}cbworkflow_entidadearquivo ({1}) VALUES ({2})",
                            sqlSchema, arraySetValues, arraySetParameters);
                        break;
                }
                dbLocal.ExecuteNonQuery(comandInsertSql, parameters, true);
                dbLocal.TransacaoCommit();
            }
            catch
            {
                dbLocal.TransacaoRollback();
                throw;
            }
        }
        /// <summary>
        /// Obtém o número de mensagens ainda não lidas
        /// </summary>
        public int GetMensagensNaoLidasDaConversa(int usuarioID, int usuarioIDDestinatario)
        {
            try
            {
                // Counts the unread messages sent by usuarioID to usuarioIDDestinatario. The
                // direction matters: swapping the two arguments counts the messages going the
                // other way.
                DBHelper dbLocal = new DBHelper(ConexaoAnalise);
                string? sqlSchema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        // sql starts empty, so the += behaves like a plain assignment.
                        sql += string.Format("SELECT COUNT(*) FROM {0}CBWORKFLOW_MENSAGEM WHERE usuarioid = {1} AND usuarioiddestinatario = {2} AND datahoraleitura IS NULL",
                            sqlSchema, usuarioID, usuarioIDDestinatario);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        sql += string.Format("SELECT COUNT(*) FROM {0}cbworkflow_mensagem WHERE usuarioid = {1} AND usuarioiddestinatario = {2} AND datahoraleitura IS NULL",
                            sqlSchema, usuarioID, usuarioIDDestinatario);
                        break;
                }
                // Convert.ToInt32 turns the COUNT result into an int; a conversation with no
                // unread messages returns 0.
                return Convert.ToInt32(dbLocal.ExecuteScalar(sql));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Lista todos os IDs dos casos que possuem conversas (indepedente de ativas ou inativas) dos grupos em que o usuário está inserido.
        /// </summary>
        public DataTable GetConversasAtivasDosGrupos(List<int> casosUsuario)
        {
            try
            {
                // Returns one row per distinct idcaso from casosUsuario that has at least one
                // message. It looks only at whether messages exist, not at their read state.
                DBHelper dbLocal = new DBHelper(ConexaoAnalise);
                string? sqlSchema = ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (dbLocal.Provider)
                {
                    case BancoDeDados.Oracle:
                        // GROUP BY idcaso collapses the many messages of a case into one row. The
                        // list is joined into the IN clause, so an empty casosUsuario produces "IN
                        // ()" and the query fails with an exception.
                        sql += string.Format("SELECT idcaso FROM {0}CBWORKFLOW_MENSAGEM WHERE idcaso IN ({1}) GROUP BY idcaso ",
                            sqlSchema, string.Join(",", casosUsuario));
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        sql += string.Format("SELECT idcaso FROM {0}cbworkflow_mensagem WHERE idcaso IN ({1}) GROUP BY idcaso ",
                            sqlSchema, string.Join(",", casosUsuario));
                        break;
                }
                return dbLocal.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }
    }
}
