/*
 * Reads and writes the workflow tables of the analysis connection: task and case counts, start
 * dates, case status rows, requests, task assignments, comments, documents and history. Most
 * methods build one command per database provider by switching on the helper's Provider, naming
 * tables in upper case for Oracle and in lower case otherwise, then run it through DBHelper as a
 * scalar, a DataTable or a non-query. Reads splice their integer and name arguments straight into
 * the SQL text. The three inserts and the date update bind values as parameters, writing colon
 * markers that become @ markers for MySQL and SQL Server. Every write opens its own transaction on
 * its own helper and commits or rolls back before returning, so separate calls are never grouped.
 * Assignment rows from InserirUsuarioPorTarefa and status rows from InserirStatusDoCaso are what
 * the count and filter queries here read back.
 */
#region NameSpaces

using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using static _solrezo.Caseboard.Entities.Conexao;
using static _solrezo.Caseboard.DAL.DBHelper;

#endregion

namespace _solrezo.Caseboard.DAL
{
    public partial class WorkFlowDAL
    {
        #region Métodos

        /// <summary>
        /// Método que retorna a quantidade de tarefas de acordo com o status o usuário.
        /// </summary>
        /// <param name="usuarioID">ID do Usuário</param>
        /// <param name="status">Status que deseja filtrar</param>
        /// <returns>Retorna a quantidade de tarefas</returns>
        public int GetTarefasPorStatusDoUsuario(int usuarioID, int status)
        {
            // Only tasks that have a row in the assignment table for this user are counted. With
            // usuarioID 12 and status 1, the filter reads "WHERE b.usuarioid = 12 AND a.status =
            // 1".
            try
            {
                // The new helper's Provider picks the SQL dialect below, and the same helper runs
                // the command.
                DBHelper helper = new DBHelper(ConexaoAnalise);
                // The schema text is written immediately before each table name with no separator
                // added here, so any separator must already be part of the returned value.
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                // A provider outside the listed cases leaves cmdText empty, and that empty text is
                // still passed to ExecuteScalar.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // COUNT(*): Oracle, MySQL and SQL Server take no "a.*" inside COUNT.
                        cmdText = string.Format("SELECT COUNT(*) " +
                            "FROM {0}CBWORKFLOW_PROCESSOS a " +
                            "INNER JOIN {0}CBWORKFLOW_TAREFAUSUARIO b " +
                            "ON b.id_tarefa = a.idtarefa " +
                            "AND b.id_caso = a.idcaso " +
                            "WHERE b.usuarioid = {1} " +
                            "AND a.status = {2}", schema,
                            usuarioID, status);
                        break;

                    // SQL Server and MySQL share one text and use lower-case table names.
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        cmdText = string.Format("SELECT COUNT(*) " +
                            "FROM {0}cbworkflow_processos a " +
                            "INNER JOIN {0}cbworkflow_tarefausuario b " +
                            "ON b.id_tarefa = a.idtarefa " +
                            "AND b.id_caso = a.idcaso " +
                            "WHERE b.usuarioid = {1} " +
                            "AND a.status = {2}", schema,
                            usuarioID, status);
                        break;

                    // The join and filters are the same as in the other branches; only the COUNT
                    // argument differs.
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT COUNT(a.*) " +
                            "FROM {0}cbworkflow_processos a " +
                            "INNER JOIN {0}cbworkflow_tarefausuario b " +
                            "ON b.id_tarefa = a.idtarefa " +
                            "AND b.id_caso = a.idcaso " +
                            "WHERE b.usuarioid = {1} " +
                            "AND a.status = {2}", schema,
                            usuarioID, status);
                        break;
                }
                // A COUNT without GROUP BY always yields one row, so zero matching tasks comes
                // back as 0. Convert.ToInt32 turns a null scalar into 0 but throws on DBNull or
                // non-numeric values.
                return Convert.ToInt32(helper.ExecuteScalar(cmdText, true));
            }
            catch { throw; }
        }

        /// <summary>
        /// Método que retorna a data de início de uma tarefa do caso.
        /// </summary>
        /// <param name="idTarefa">Identificador da Tarefa</param>
        /// <param name="idCaso">Identificador do Caso</param>
        /// <returns>Retorna a data de início da tarefa</returns>
        public DateTime? GetDataInicioDaTarefa(int idTarefa, int idCaso)
        {
            // The process row is matched by task and case. The first value of the result is turned
            // into text and parsed with DateTime.Parse under the current culture.
            try
            {
                // This uses the class's Schema and Helper members instead of a fresh DBHelper on
                // ConexaoAnalise, and it has no provider switch.
                string cmdText = $"SELECT data_horainicio FROM {Schema}cbworkflow_processos WHERE idtarefa = {idTarefa} AND idcaso = {idCaso}";
                // The nullable return is never null on this path. If the scalar is null, ToString
                // throws. If the value is DBNull, its empty text makes DateTime.Parse throw.
                return DateTime.Parse(Helper.ExecuteScalar(cmdText, true).ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// Despite the parameter name idTarefa, this overload matches the process row's own id
        /// column, not idtarefa and idcaso.
        /// </summary>
        public DateTime? GetDataInicioDaTarefa(int idTarefa)
        {
            try
            {
                string cmdText = $"SELECT data_horainicio FROM {Schema}cbworkflow_processos WHERE id = {idTarefa}";
                // Parsing works as in the overload above, so a missing row or empty date ends in
                // an exception rather than a null result.
                return DateTime.Parse(Helper.ExecuteScalar(cmdText, true).ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// Counts the rows of a caller-named case table per workflow model and per case status. The
        /// caller also names the column that holds each case's model id, which is cast to INTEGER
        /// to join cbworkflow.
        /// </summary>
        public DataTable GetCasosEmDiaPorModelo(string nomeTabela, string nomeColuna)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // No status filter is applied, so every status appears, and the WHERE
                        // clause restates the join condition. A case with several status rows is
                        // counted once under each of them. For example, model 7 with three cases
                        // in status 0 and one in status 1 yields two rows, with counts 3 and 1.
                        cmdText = string.Format("SELECT COUNT(a.id), b.id , b.nome , c.status FROM {0}{1} a INNER JOIN {0}CBWORKFLOW b ON b.id = CAST(a.{2} AS INTEGER)INNER JOIN {0}CBWORKFLOW_STATUSCASO c ON c.idcaso = a.id WHERE b.id = CAST(a.{2} AS INTEGER) GROUP BY b.id, b.nome, c.status", schema, nomeTabela, nomeColuna);
                        break;

                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        cmdText = string.Format("SELECT COUNT(a.id), b.id , b.nome , c.status FROM {0}{1} a INNER JOIN {0}cbworkflow b ON b.id = CAST(a.{2} AS INTEGER)INNER JOIN {0}cbworkflow_statuscaso c ON c.idcaso = a.id WHERE b.id = CAST(a.{2} AS INTEGER) GROUP BY b.id, b.nome, c.status", schema, nomeTabela, nomeColuna);
                        break;

                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT COUNT(a.id), b.id , b.nome , c.status FROM {0}{1} a INNER JOIN {0}cbworkflow b ON b.id = CAST(a.{2} AS INTEGER)INNER JOIN {0}cbworkflow_statuscaso c ON c.idcaso = a.id WHERE b.id = CAST(a.{2} AS INTEGER) GROUP BY b.id, b.nome, c.status", schema, nomeTabela, nomeColuna);
                        break;
                }
                // The COUNT column carries no alias, so its column name in the returned table is
                // whatever each database assigns.
                return helper.DataAdapter(cmdText, true).Tables[0];
            }
            catch { throw; }
        }

        /// <summary>
        /// Returns the idcaso values from cbworkflow_statuscaso whose status code matches the
        /// chosen filter.
        /// </summary>
        public DataTable GetCasosPorStatus(FiltroCaso filtro)
        {
            try
            {
                // The trailing space lets the WHERE clause appended below follow the table name
                // directly.
                string cmdText = "SELECT idcaso FROM " + Schema + "cbworkflow_statuscaso ";

                switch (filtro)
                {
                    case FiltroCaso.Todos:
                        cmdText += "";
                        break;
                    case FiltroCaso.Atuais:
                        // Atuais takes codes 0 and 5 and Finalizados takes 3 and 6; each of the
                        // other filters maps to a single code.
                        cmdText += "WHERE status IN (0,5)";
                        break;
                    case FiltroCaso.Atrasados:
                        cmdText += "WHERE status = 1";
                        break;
                    case FiltroCaso.Pausados:
                        cmdText += "WHERE status = 4";
                        break;
                    case FiltroCaso.Cancelados:
                        cmdText += "WHERE status = 2";
                        break;
                    case FiltroCaso.EmFinalizacao:
                        cmdText += "WHERE status = 8";
                        break;
                    case FiltroCaso.Finalizados:
                        cmdText += "WHERE status IN (3,6)";
                        break;
                }
                // There is no DISTINCT or latest-row selection. InserirStatusDoCaso adds rows
                // rather than updating them, so a case with several matching status rows is
                // returned once per row.
                return Helper.DataAdapter(cmdText, true).Tables[0];
            }
            catch { throw; }
        }

        /// <summary>
        /// Sets a caller-named date column of a caller-named table to the application's current
        /// local time, for the row whose id is idCaso, inside its own transaction.
        /// </summary>
        public void AlterarDataInicioDoCaso(int idCaso, string nomeTabela, string nomeColuna)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            // The transaction is started before the try, so a failure while starting it propagates
            // without reaching the rollback in the catch.
            helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                List<Parametro> listaParametros = new List<Parametro>();
                CommaDelimitedStringCollection _campos = new CommaDelimitedStringCollection();

                // This builds one SET item with a colon marker named after the column. With
                // nomeColuna "data_inicio", the item is "data_inicio=:data_inicio".
                _campos.Add(nomeColuna + "=" + ":" + nomeColuna);
                // The parameter carries the bare column name; only the marker in the text gets the
                // colon or @ prefix. DateTime.Now is local time, not UTC.
                listaParametros.Add(new Parametro(nomeColuna, DateTime.Now));

                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    // For MySQL and SQL Server, every colon in the SET text becomes @, so
                    // "data_inicio=:data_inicio" becomes "data_inicio=@data_inicio".
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        cmdText = string.Format("UPDATE {0}{1} SET {2} WHERE id = {3}",
                                    schema, nomeTabela, _campos.ToString().Replace(':', '@'),
                                    idCaso);
                        break;
                    // Oracle and Postgres keep the colon marker as built.
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("UPDATE {0}{1} SET {2} WHERE id = {3}",
                                    schema, nomeTabela, _campos.ToString(),
                                    idCaso);
                        break;
                }
                // Executes with the parameter list; the commit on the next line runs only if this
                // call does not throw.
                helper.ExecuteNonQuery(cmdText, listaParametros, true);
                helper.TransacaoCommit();
            }
            catch
            {
                // Undoes the update on any exception, including a failed commit; the rethrow then
                // passes the original exception to the caller.
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Counts the rows of a caller-named case table per workflow model, joining on the
        /// caller-named column cast to INTEGER. Unlike GetCasosEmDiaPorModelo, it does not join
        /// status rows, so each case is counted once.
        /// </summary>
        public DataTable GetCasosPorModelo(string nomeTabela, string nomeColuna)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        cmdText = string.Format("SELECT COUNT(a.id) AS count, b.id , b.nome FROM {0}{1} a INNER JOIN {0}CBWORKFLOW b ON b.id = CAST(a.{2} AS INTEGER)WHERE b.id = CAST(a.{2} AS INTEGER) GROUP BY b.id, b.nome", schema, nomeTabela, nomeColuna);
                        break;

                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        cmdText = string.Format("SELECT COUNT(a.id) as count, b.id , b.nome FROM {0}{1} a INNER JOIN {0}cbworkflow b ON b.id = CAST(a.{2} AS INTEGER)WHERE b.id = CAST(a.{2} AS INTEGER) GROUP BY b.id, b.nome", schema, nomeTabela, nomeColuna);
                        break;

                    // Postgres names an unaliased count column "count", which matches the alias
                    // written in the other branches.
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT COUNT(a.id), b.id , b.nome FROM {0}{1} a INNER JOIN {0}cbworkflow b ON b.id = CAST(a.{2} AS INTEGER)WHERE b.id = CAST(a.{2} AS INTEGER) GROUP BY b.id, b.nome", schema, nomeTabela, nomeColuna);
                        break;
                }
                // Returns one row per model with its count, id and nome. Models without any case
                // are absent because of the inner join.
                return helper.DataAdapter(cmdText, true).Tables[0];
            }
            catch
            { throw; }
        }


        /// <summary>
        /// Método para trazer histórico de tarefas de um caso
        /// </summary>
        /// <param name="idCaso">Identificador do Caso</param>
        /// <param name="idTarefa">Identificador da Tarefa</param>
        /// <returns>DataTable(tabela cbworkflow_log_tarefas)</returns>
        public DataTable GetHistoricoDeAcoesDaTarefa(int idCaso, int idTarefa)
        {
            // Returns every column of cbworkflow_log_tarefas for one case and task pair. No
            // ordering is requested, so row order is whatever the database returns.
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                // The three texts are the same apart from the table name's case in the Oracle
                // branch.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        cmdText = string.Format("SELECT * FROM {0}CBWORKFLOW_LOG_TAREFAS WHERE idcaso = {1} AND idtarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        cmdText = string.Format("SELECT * FROM {0}cbworkflow_log_tarefas WHERE idcaso = {1} AND idtarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT * FROM {0}cbworkflow_log_tarefas WHERE idcaso = {1} AND idtarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                }

                return helper.DataAdapter(cmdText, true).Tables[0];
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Método que retorna os líderes da equipe do caso
        /// </summary>
        /// <param name="idEquipe">Identificador da equipe.</param>
        /// <returns>DataTable com os dados.</returns>
        public DataTable GetLideresDaEquipe(int idEquipe)
        {
            // The equipe id is matched against the id_ator column of cbintegrantes_workflow, and
            // only rows flagged as lider are kept.
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        cmdText = string.Format("SELECT * FROM {0}CBINTEGRANTES_WORKFLOW WHERE id_ator = {1} AND lider = 1",
                                    schema, idEquipe);
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        cmdText = string.Format("SELECT * FROM {0}cbintegrantes_workflow WHERE id_ator = {1} AND lider = 1",
                                    schema, idEquipe);
                        break;
                    case BancoDeDados.Postgre:
                        // Postgres compares lider with the boolean literal TRUE where the other
                        // branches compare with 1.
                        cmdText = string.Format("SELECT * FROM {0}cbintegrantes_workflow WHERE id_ator = {1} AND lider = TRUE",
                                   schema, idEquipe);
                        break;
                }
                return helper.DataAdapter(cmdText, true).Tables[0];
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Método que retorna os comentarios de uma tarefa
        /// </summary>
        /// <param name="idCaso">Identificador do Caso</param>
        /// <param name="idTarefa">Identificador da Tarefa</param>
        /// <returns>DataTable(tabela cbworkflow_comentarios)</returns>
        public DataTable GetComentariosDaTarefa(int idCaso, int idTarefa)
        {
            // Has the same shape as GetHistoricoDeAcoesDaTarefa, reading cbworkflow_comentarios
            // for one case and task pair with no ordering.
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        cmdText = string.Format("SELECT * FROM {0}CBWORKFLOW_COMENTARIOS WHERE idcaso = {1} AND idtarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        cmdText = string.Format("SELECT * FROM {0}cbworkflow_comentarios WHERE idcaso = {1} AND idtarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT * FROM {0}cbworkflow_comentarios WHERE idcaso = {1} AND idtarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                }
                return helper.DataAdapter(cmdText, true).Tables[0];
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Reads one caller-named column from a caller-named table for the row whose id is idCaso
        /// and returns it as text.
        /// </summary>
        public string GetNomeDoCaso(int idCaso, string nomeColuna, string nomeTabela)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                // Both branches build identical text.
                switch (helper.Provider)
                {
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        cmdText = string.Format("SELECT {0} FROM {1}{2} WHERE id = {3}",
                                    nomeColuna, schema, nomeTabela, idCaso);
                        break;
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT {0} FROM {1}{2} WHERE id = {3}",
                                    nomeColuna, schema, nomeTabela, idCaso);
                        break;
                }

                // ToString turns a DBNull value into an empty string, while a null scalar would
                // throw NullReferenceException.
                return helper.ExecuteScalar(cmdText, true).ToString();
            }
            catch { throw; }
        }

        /// <summary>
        /// Inserts one request row into cbworkflow_solicitacoes from a SolicitacaoWorkFlow, inside
        /// its own transaction.
        /// </summary>
        public void InserirSolicitacaoWorkFlow(SolicitacaoWorkFlow solicitacaoWorkFlow)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);

            helper.TransacaoIniciar();
            try
            {
                string schema = ConexaoAnalise.GetSchema();

                // Columns and their markers are added in matching order to two comma-delimited
                // collections. Each marker gets a parameter with the same name minus the colon, so
                // the three lists must stay aligned.
                List<DBHelper.Parametro> listaParametros = new List<Parametro>();
                CommaDelimitedStringCollection _campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection _values = new CommaDelimitedStringCollection();

                _campos.Add("idcaso");
                // The marker ":pidcaso" pairs with the parameter "pidcaso". Marker names carry a p
                // prefix, while the column names do not.
                _values.Add(":pidcaso");
                listaParametros.Add(new Parametro("pidcaso", solicitacaoWorkFlow.IdCaso));

                _campos.Add("idtarefa");
                _values.Add(":pidtarefa");
                listaParametros.Add(new Parametro("pidtarefa", solicitacaoWorkFlow.IdTarefa));

                _campos.Add("solicitacao");
                _values.Add(":psolicitacao");
                listaParametros.Add(new Parametro("psolicitacao", solicitacaoWorkFlow.Solicitacao));

                _campos.Add("usuarioid");
                _values.Add(":pusuarioid");
                listaParametros.Add(new Parametro("pusuarioid", solicitacaoWorkFlow.UsuarioIDSolicitacao));

                _campos.Add("tipo");
                _values.Add(":ptipo");
                // TipoSolicitacao is stored as its Convert.ToInt32 value.
                listaParametros.Add(new Parametro("ptipo", Convert.ToInt32(solicitacaoWorkFlow.TipoSolicitacao)));

                _campos.Add("datacriacao");
                _values.Add(":pdatacriacao");
                listaParametros.Add(new Parametro("pdatacriacao", solicitacaoWorkFlow.DataCriacao));

                // prazo and periodo are written together or not at all. With no Prazo, both
                // columns are left out of the insert and take whatever the table supplies.
                if (solicitacaoWorkFlow.Prazo != null)
                {
                    _campos.Add("prazo");
                    _values.Add(":pprazo");
                    listaParametros.Add(new Parametro("pprazo", solicitacaoWorkFlow.Prazo));

                    _campos.Add("periodo");
                    _values.Add(":pperiodo");
                    // TipoPeriodo is read only when Prazo is set, and it is stored as an integer.
                    listaParametros.Add(new Parametro("pperiodo", Convert.ToInt32(solicitacaoWorkFlow.TipoPeriodo)));
                }

                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle takes ID from the schema-qualified sequence's Nextval ahead of
                        // the listed columns, for example "(ID, idcaso,idtarefa,...) VALUES
                        // (…Nextval, :pidcaso,:pidtarefa,...)".
                        cmdText = string.Format("INSERT INTO {0}CBWORKFLOW_SOLICITACOES (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_SOLICITACOES.Nextval, {2})",
                                                schema, _campos.ToString(), _values.ToString());
                        break;
                    case BancoDeDados.MySQL:
                    // MySQL and SQL Server list no ID column and switch to @ markers, so
                    // ":pidcaso,:pidtarefa" becomes "@pidcaso,@pidtarefa".
                    case BancoDeDados.SqlServer:
                        cmdText = string.Format("INSERT INTO {0}cbworkflow_solicitacoes ({1}) VALUES ({2})",
                                                schema, _campos.ToString(), _values.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Postgre:
                        // Postgres lists no ID column and keeps the colon markers.
                        cmdText = string.Format("INSERT INTO {0}cbworkflow_solicitacoes ({1}) VALUES ({2})",
                                                schema, _campos.ToString(), _values.ToString());
                        break;
                }
                helper.ExecuteNonQuery(cmdText, listaParametros, true);
                helper.TransacaoCommit();
            }
            catch
            {
                // The insert is undone when execution or commit fails, and then the original
                // exception is rethrown.
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Appends a status row for a case rather than updating an existing one, stamped with the
        /// local current time in dataalteracao. GetCasosPorStatus and GetCasosEmDiaPorModelo read
        /// these rows.
        /// </summary>
        public void InserirStatusDoCaso(int idCaso, StatusCaso status)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> listaParametros = new List<Parametro>();
                CommaDelimitedStringCollection _campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection _values = new CommaDelimitedStringCollection();

                _campos.Add("idcaso");
                _values.Add(":pidcaso");
                listaParametros.Add(new Parametro("pidcaso", idCaso));

                _campos.Add("status");
                _values.Add(":pstatus");
                // The status is stored as its Convert.ToInt32 value, which is the code that
                // GetCasosPorStatus filters on, such as 8 for EmFinalizacao.
                listaParametros.Add(new Parametro("pstatus", Convert.ToInt32(status)));

                _campos.Add("dataalteracao");
                _values.Add(":pdataalteracao");
                listaParametros.Add(new Parametro("pdataalteracao", DateTime.Now));

                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle draws the ID from its own sequence; the other branches omit ID.
                        cmdText = string.Format("INSERT INTO {0}CBWORKFLOW_STATUSCASO (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_STATUSCASO.Nextval, {2})",
                                                schema, _campos.ToString(), _values.ToString());
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        // Here the markers ":pidcaso,:pstatus,:pdataalteracao" become
                        // "@pidcaso,@pstatus,@pdataalteracao".
                        cmdText = string.Format("INSERT INTO {0}cbworkflow_statuscaso ({1}) VALUES ({2})",
                                                schema, _campos.ToString(), _values.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("INSERT INTO {0}cbworkflow_statuscaso ({1}) VALUES ({2})",
                                                schema, _campos.ToString(), _values.ToString());
                        break;
                }
                helper.ExecuteNonQuery(cmdText, listaParametros, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Despite its name, this returns no counts. It returns one row per assignment with the
        /// process status, and leaves any grouping by user to the caller.
        /// </summary>
        public DataTable GetQuantidadeDeTarefasPorUsuario()
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // The inner join drops assignments whose case and task pair has no process
                        // row.
                        cmdText = string.Format("SELECT a.id_caso, a.id_tarefa, a.usuarioid, a.equipeid, b.status FROM {0}CBWORKFLOW_TAREFAUSUARIO a INNER JOIN {0}CBWORKFLOW_PROCESSOS b ON b.idcaso = a.id_caso AND b.idtarefa = a.id_tarefa ", schema);
                        break;

                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        cmdText = string.Format("SELECT a.id_caso, a.id_tarefa, a.usuarioid, a.equipeid, b.status FROM {0}cbworkflow_tarefausuario a INNER JOIN {0}cbworkflow_processos b ON b.idcaso = a.id_caso AND b.idtarefa = a.id_tarefa ", schema);
                        break;

                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT a.id_caso, a.id_tarefa, a.usuarioid, a.equipeid, b.status FROM {0}cbworkflow_tarefausuario a INNER JOIN {0}cbworkflow_processos b ON b.idcaso = a.id_caso AND b.idtarefa = a.id_tarefa ", schema);
                        break;
                }
                return helper.DataAdapter(cmdText, true).Tables[0];
            }
            catch { throw; }
        }

        /// <summary>
        /// Records that one user of one team is assigned to a task of the given case. These rows
        /// feed GetTarefasPorStatusDoUsuario, GetQuantidadeDeTarefasPorUsuario and
        /// GetEquipeDaTarefa.
        /// </summary>
        public void InserirUsuarioPorTarefa(TarefaUsuarios item, int idCaso)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> listaParametros = new List<Parametro>();
                CommaDelimitedStringCollection _campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection _values = new CommaDelimitedStringCollection();

                _campos.Add("id_caso");
                _values.Add(":pid_caso");
                // The case id comes from the argument, while the task, user and team come from
                // item.
                listaParametros.Add(new Parametro("pid_caso", idCaso));

                _campos.Add("id_tarefa");
                _values.Add(":pid_tarefa");
                listaParametros.Add(new Parametro("pid_tarefa", item.TarefaID));

                _campos.Add("usuarioid");
                _values.Add(":pusuarioid");
                listaParametros.Add(new Parametro("pusuarioid", item.UsuarioID));

                _campos.Add("equipeid");
                _values.Add(":pequipeid");
                listaParametros.Add(new Parametro("pequipeid", item.EquipeID));

                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle takes ID from SEQUENCE_CBWORKFLOW_TAREFAUSUARIO. Nothing here
                        // checks for an identical assignment, so repeated calls add duplicate
                        // rows.
                        cmdText = string.Format("INSERT INTO {0}CBWORKFLOW_TAREFAUSUARIO (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_TAREFAUSUARIO.Nextval, {2})",
                                                schema, _campos.ToString(), _values.ToString());
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        cmdText = string.Format("INSERT INTO {0}cbworkflow_tarefausuario ({1}) VALUES ({2})",
                                                schema, _campos.ToString(), _values.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("INSERT INTO {0}cbworkflow_tarefausuario ({1}) VALUES ({2})",
                                                schema, _campos.ToString(), _values.ToString());
                        break;
                }
                helper.ExecuteNonQuery(cmdText, listaParametros, true);
                helper.TransacaoCommit();
            }
            catch
            {
                // The insert is undone on any failure, and the original exception is rethrown.
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Reads the team id stored on the assignment rows for a case and task pair.
        /// </summary>
        public int GetEquipeDaTarefa(int? idTarefa, int idCaso)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        cmdText = string.Format("SELECT equipeid FROM {0}CBWORKFLOW_TAREFAUSUARIO WHERE id_caso = {1} AND id_tarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        cmdText = string.Format("SELECT equipeid FROM {0}cbworkflow_tarefausuario WHERE id_caso = {1} AND id_tarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT equipeid FROM {0}cbworkflow_tarefausuario WHERE id_caso = {1} AND id_tarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                }
                // If the helper returns null when no row matches, Convert.ToInt32 yields 0. A
                // DBNull team id would throw instead.
                return Convert.ToInt32(helper.ExecuteScalar(cmdText, true));
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Counts request rows whose leitura flag is unset.
        /// </summary>
        public int GetSolicitacoesNaoLidasWorkFlow()
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        cmdText = string.Format("SELECT COUNT(*) FROM {0}CBWORKFLOW_SOLICITACOES WHERE leitura = 0", schema);
                        break;

                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        cmdText = string.Format("SELECT COUNT(*) FROM {0}cbworkflow_solicitacoes WHERE leitura = 0", schema);
                        break;

                    case BancoDeDados.Postgre:
                        // Postgres compares leitura with FALSE where the other branches compare
                        // with 0.
                        cmdText = string.Format("SELECT COUNT(*) FROM {0}cbworkflow_solicitacoes WHERE leitura = FALSE", schema);
                        break;
                }

                return Convert.ToInt32(helper.ExecuteScalar(cmdText, true));
            }
            catch { throw; }
        }

        /// <summary>
        /// Returns every column of cbworkflow_tarefa_documentos for one case and task pair. The
        /// arguments come task first and case second, unlike the other pair lookups here.
        /// </summary>
        public DataTable GetDocumentosDaTarefa(int idTarefa, int idCaso)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        cmdText = string.Format("SELECT * FROM {0}CBWORKFLOW_TAREFA_DOCUMENTOS WHERE idcaso = {1} AND idtarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        cmdText = string.Format("SELECT * FROM {0}cbworkflow_tarefa_documentos WHERE idcaso = {1} AND idtarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT * FROM {0}cbworkflow_tarefa_documentos WHERE idcaso = {1} AND idtarefa = {2}",
                                    schema, idCaso, idTarefa);
                        break;
                }
                return helper.DataAdapter(cmdText, true).Tables[0];
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Lists every workflow model as id and nome, sorted by nome.
        /// </summary>
        public DataTable GetNomeComIDModelosWorkflow()
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        cmdText = string.Format("SELECT id, nome FROM {0}CBWORKFLOW ORDER BY nome",
                                    schema);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        cmdText = string.Format("SELECT id, nome FROM {0}cbworkflow ORDER BY nome",
                                    schema);
                        break;
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT id, nome FROM {0}cbworkflow ORDER BY nome",
                                    schema);
                        break;
                }

                return helper.DataAdapter(cmdText, true).Tables[0];
            }
            catch { throw; }
        }

        /// <summary>
        /// Builds the same query as GetNomeDoCaso: one caller-named column of the row with id
        /// idCaso, returned as text.
        /// </summary>
        public string GetCaminhoDocumento(int idCaso, string nomeColuna, string nomeTabela)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string cmdText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        cmdText = string.Format("SELECT {0} FROM {1}{2} WHERE id = {3}",
                                    nomeColuna, schema, nomeTabela, idCaso);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                        cmdText = string.Format("SELECT {0} FROM {1}{2} WHERE id = {3}",
                                    nomeColuna, schema, nomeTabela, idCaso);
                        break;
                    case BancoDeDados.Postgre:
                        cmdText = string.Format("SELECT {0} FROM {1}{2} WHERE id = {3}",
                                    nomeColuna, schema, nomeTabela, idCaso);
                        break;
                }

                // As in GetNomeDoCaso, a DBNull value comes back as an empty string.
                return helper.ExecuteScalar(cmdText, true).ToString();
            }
            catch { throw; }
        }

        /// <summary>
        /// Reads the nome of the process row for a task and case through the class's Schema and
        /// Helper members. There is no provider switch, so the lower-case table name is used for
        /// Oracle too.
        /// </summary>
        public string GetNomeDaTarefa(int idCaso, int idTarefa)
        {
            try
            {
                string cmdText = $"SELECT nome FROM {Schema}cbworkflow_processos WHERE idtarefa = {idTarefa} AND idcaso = {idCaso}";
                // If the scalar is null because no row matched, ToString throws rather than
                // returning an empty name.
                return Helper.ExecuteScalar(cmdText, true).ToString();
            }
            catch { throw; }
        }

        #endregion
    }
}
