/*
 * Data access for the workflow tasks of a case: it reads and writes rows for the case's tasks,
 * their logs, involved entities, assigned users, flow sequence and the stored flow diagram. Most
 * methods take the schema prefix from ConexaoAnalise.GetSchema(), then switch on the provider to
 * pick the table-name casing and placeholder style, and run the text through a DBHelper. Writes
 * that create their own DBHelper open a transaction first, commit after ExecuteNonQuery, and roll
 * back and rethrow on any exception. Placeholders are written with ':' and turned into '@' for
 * Postgre and MySQL. A few methods use the class-level Helper and Schema members instead of a
 * local helper.
 */
namespace _solrezo.Caseboard.DAL {
    using System;
    using System.Data;
    using System.Configuration;
    using System.Collections.Generic;
    using System.Linq;
    using _solrezo.Caseboard.Entities;
    using MySql.Data.MySqlClient;
    using System.Data.Common;
    using _solrezo.Caseboard.SEC;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Security.Principal;
    using Teradata.Client.Provider;

    /// <summary>
    /// DAL da Analise
    /// </summary>
    public partial class WorkFlowDAL {
        /// <summary>
        /// Returns the entidadeid column of every involvement row for the case whose tipo equals
        /// the numeric value of the enum, for example idCaso 12 and a tipo worth 2 give "WHERE
        /// idcaso = 12 AND tipo = 2".
        /// </summary>
        public DataTable GetEntidadesEnvolvimentoDoCaso(int idCaso, TipoEnvolvimento tipo) {
            try {
                // Unlike the other methods in this file, this helper is built with an explicit
                // null second argument.
                DBHelper helper = new DBHelper(ConexaoAnalise, null);
                string Schema = ConexaoAnalise.GetSchema();
                string strselect = string.Empty;
                // The branches differ only in table-name casing, upper case for SqlServer and
                // lower case otherwise. For a provider outside these cases the query text stays
                // empty and is passed on to the helper as is.
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        strselect = String.Format(@"SELECT entidadeid FROM {0}CBWORKFLOW_ENVOLVIMENTO WHERE idcaso = {1} AND tipo = {2}",
                            Schema, idCaso, Convert.ToInt32(tipo));

                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strselect = String.Format(@"SELECT entidadeid FROM {0}cbworkflow_envolvimento WHERE idcaso = {1} AND tipo = {2}", Schema, idCaso, Convert.ToInt32(tipo));
                        break;
                    case BancoDeDados.Teradata:
                        strselect = String.Format(@"SELECT entidadeid FROM {0}cbworkflow_envolvimento WHERE idcaso = {1} AND tipo = {2}",
                            Schema, idCaso, Convert.ToInt32(tipo));
                        break;
                }
                // The result set is read from the first table of the DataSet the adapter fills.
                DataSet ds = helper.DataAdapter(strselect);
                return ds.Tables[0];

            } catch {
                throw;
            }
        }

        /// <summary>
        /// Inseri um registro de log de uma tarefa
        /// </summary>
        /// <param name="registro">Registro de log da tarefa</param>
        public void InserirRegistroLogDaTarefa(LogTarefa registro) {
            // Inserts one row into cbworkflow_log_tarefas from the five LogTarefa fields, inside
            // its own transaction.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            // The transaction is opened before the try block, so a failure while building the
            // statement reaches the rollback in the catch.
            helper.TransacaoIniciar();

            try {
                string strschema = ConexaoAnalise.GetSchema();

                // Column names, placeholders and parameter values are added in the same order, so
                // the n-th column lines up with the n-th placeholder and parameter.
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                // CommaDelimitedStringCollection.ToString joins the entries with commas, which
                // yields the column list and the VALUES list directly.
                System.Configuration.CommaDelimitedStringCollection campos = new System.Configuration.CommaDelimitedStringCollection();
                System.Configuration.CommaDelimitedStringCollection values = new System.Configuration.CommaDelimitedStringCollection();

                // Placeholder names carry a "p" prefix, such as ":pidtarefa", and the matching
                // Parametro is named without the colon.
                campos.Add("idtarefa");
                values.Add(":pidtarefa");
                parametros.Add(new DBHelper.Parametro("pidtarefa", registro.IdTarefa));
                campos.Add("idcaso");
                values.Add(":pidcaso");
                parametros.Add(new DBHelper.Parametro("pidcaso", registro.IdCaso));
                campos.Add("descricao");
                values.Add(":pdescricao");
                parametros.Add(new DBHelper.Parametro("pdescricao", registro.Descricao));
                campos.Add("usuarioid");
                values.Add(":pusuarioid");
                parametros.Add(new DBHelper.Parametro("pusuarioid", registro.UsuarioID));
                campos.Add("data");
                values.Add(":pdata");
                parametros.Add(new DBHelper.Parametro("pdata", registro.Data));

                var strinsert = string.Empty;
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        // On SqlServer the ID column is filled from the schema's
                        // SEQUENCE_CBWORKFLOW_LOG_TAREFAS via Nextval. The other branches leave ID
                        // out of the column list.
                        strinsert = String.Format(@"INSERT INTO {0}CBWORKFLOW_LOG_TAREFAS (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_LOG_TAREFAS.Nextval, {2})",
                            strschema, campos.ToString(), values.ToString());
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        // Only the VALUES list is rewritten, so ":pidtarefa,:pidcaso,..." becomes
                        // "@pidtarefa,@pidcaso,...". The column names contain no colon and need no
                        // change.
                        strinsert = String.Format(@"INSERT INTO {0}cbworkflow_log_tarefas ({1}) VALUES ({2})",
                            strschema, campos.ToString(), values.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Teradata:
                        strinsert = String.Format(@"INSERT INTO {0}cbworkflow_log_tarefas ({1}) VALUES ({2})",
                         strschema, campos.ToString(), values.ToString());
                        break;
                }
                // Unlike the update methods in this file, the call passes no third argument.
                helper.ExecuteNonQuery(strinsert, parametros);
                helper.TransacaoCommit();
            } catch (Exception) {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Recupera estatuts de tarefas anteriores
        /// </summary>
        /// <param name="tarefasAnteriores">lista de tarefas anteriores</param>
        /// <param name="idCaso">identificador do caso</param>
        /// <returns>DataTable com estatus das tarefas anteriores</returns>
        public DataTable GetStatusTarefas(List<int> tarefasAnteriores, int idCaso) {
            // Returns the status column of every process row of the case whose idtarefa is in the
            // given list. The ids are written into the SQL text rather than passed as parameters.
            try {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string Schema = ConexaoAnalise.GetSchema();
                string strselect = string.Empty;
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        // string.Join turns the list into the IN list, for example {3, 5} with
                        // idCaso 10 gives "idtarefa IN (3,5) AND idcaso = 10".
                        strselect = String.Format(@"SELECT status FROM {0}CBWORKFLOW_PROCESSOS WHERE idtarefa IN ({1}) AND idcaso = {2}",
                            Schema, string.Join(",", tarefasAnteriores), idCaso);

                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strselect = String.Format(@"SELECT status FROM {0}cbworkflow_processos WHERE idtarefa IN ({1}) AND idcaso = {2}",
                            Schema, string.Join(",", tarefasAnteriores), idCaso);
                        break;
                    case BancoDeDados.Teradata:
                        strselect = String.Format(@"SELECT status FROM {0}cbworkflow_processos WHERE idtarefa IN ({1}) AND idcaso = {2}",
                            Schema, string.Join(",", tarefasAnteriores), idCaso);
                        break;
                }
                DataSet ds = helper.DataAdapter(strselect);
                return ds.Tables[0];

            } catch {
                throw;
            }
        }

        /// <summary>
        /// Retorna dados de tarefa do Caso
        /// </summary>
        /// <param name="idTarefa">Identificador da tarefa</param>
        /// <param name="idCaso">Identificador do caso</param>
        /// <returns>DataRow com dados da tarefa</returns>
        public DataRow GetTarefaDoCaso(int? idTarefa, int idCaso) {
            // This overload finds the row by the pair idtarefa and idcaso. The overload below
            // finds it by the row's own id column.
            try {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string Schema = ConexaoAnalise.GetSchema();
                string strselect = string.Empty;
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        strselect = String.Format(@"SELECT * FROM {0}CBWORKFLOW_PROCESSOS WHERE idtarefa = {1} AND idcaso = {2}",
                            Schema, idTarefa, idCaso);

                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strselect = String.Format(@"SELECT * FROM {0}cbworkflow_processos WHERE idtarefa = {1} AND idcaso = {2}",
                            Schema, idTarefa, idCaso);
                        break;
                    case BancoDeDados.Teradata:
                        strselect = String.Format(@"SELECT * FROM {0}cbworkflow_processos WHERE idtarefa = {1} AND idcaso = {2}",
                            Schema, idTarefa, idCaso);
                        break;
                }
                DataSet ds = helper.DataAdapter(strselect);
                // Only the first row is returned. When no row matches, Rows[0] throws
                // IndexOutOfRangeException, and the catch rethrows it.
                return ds.Tables[0].Rows[0];

            } catch {
                throw;
            }
        }

        /// <summary>
        /// Retorna dados de tarefa do Caso
        /// </summary>
        /// <param name="idTarefa">Identificador da tarefa</param>
        /// <returns>DataRow com dados da tarefa</returns>
        public DataRow GetTarefaDoCaso(int idTarefa) {
            // Looks up the process row by its id column alone and returns the first row. As above,
            // an empty result makes Rows[0] throw.
            try {
                DBHelper helper = new DBHelper(ConexaoAnalise);

                var schema = ConexaoAnalise.GetSchema();
                string strselect = string.Empty;
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        // The table prefix in these interpolated strings comes from the
                        // class-level Schema member.
                        strselect = $"SELECT * FROM {Schema}CBWORKFLOW_PROCESSOS WHERE id = {idTarefa}";
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strselect = $"SELECT * FROM {Schema}cbworkflow_processos WHERE id = {idTarefa}";
                        break;
                    case BancoDeDados.Teradata:
                        strselect = $"SELECT * FROM {Schema}cbworkflow_processos WHERE id = {idTarefa}";
                        break;
                }
                DataSet ds = helper.DataAdapter(strselect);
                return ds.Tables[0].Rows[0];

            } catch {
                throw;
            }
        }

        /// <summary>
        /// Altera o status da tarefa no caso
        /// </summary>
        /// <param name="tarefaCaso">tarefa do caso</param>
        public void AlterarStatusDaTarefa(TarefaCaso tarefaCaso) {
            // Updates status and start time and the planned end time of one process row, chosen by
            // tarefaCaso.IdBanco. The end time is included only when it has a value.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try {
                string strschema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                CommaDelimitedStringCollection campos = new CommaDelimitedStringCollection();

                // Each SET entry has the form "column=:name", and the parameter carries the same
                // name without the colon.
                campos.Add("status=:status");
                // The Status enum is stored as its integer value.
                parametros.Add(new DBHelper.Parametro("status", Convert.ToInt32(tarefaCaso.Status)));
                campos.Add("data_horainicio=:data_horainicio");
                parametros.Add(new DBHelper.Parametro("data_horainicio", tarefaCaso.DataInicio));
                // When DataFim is null, data_horafim is left out of the SET list, so the row keeps
                // whatever end time it already has.
                if (tarefaCaso.DataFim.HasValue) {
                    campos.Add("data_horafim=:data_horafim");
                    parametros.Add(new DBHelper.Parametro("data_horafim", tarefaCaso.DataFim));
                }
                campos.Add("data_horafimprevisto=:data_horafimprevisto");
                parametros.Add(new DBHelper.Parametro("data_horafimprevisto", tarefaCaso.DataFimPrevisto));

                string strupdate = string.Empty;
                // For example, with no DataFim the SET text is
                // "status=:status,data_horainicio=:data_horainicio,data_horafimprevisto=:data_horafimprevisto".
                // Postgre and MySQL get the same text with every ':' changed to '@'.
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        strupdate = String.Format(@"UPDATE {0}CBWORKFLOW_PROCESSOS SET {1} WHERE id = {2}",
                            strschema, campos.ToString(), tarefaCaso.IdBanco);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strupdate = String.Format(@"UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}",
                            strschema, campos.ToString().Replace(':', '@'), tarefaCaso.IdBanco);
                        break;
                    case BancoDeDados.Teradata:
                        strupdate = String.Format(@"UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}",
                            strschema, campos.ToString(), tarefaCaso.IdBanco);
                        break;
                }
                // The row id goes into the WHERE clause as literal text, while the SET values go
                // in as parameters.
                helper.ExecuteNonQuery(strupdate, parametros, true);
                helper.TransacaoCommit();
            } catch {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Alterar dados da tarefa do caso
        /// </summary>
        /// <param name="tarefaCaso">dados da tarefa a ser alterada</param>
        public void AlterarTarefaCaso(TarefaCaso tarefaCaso, int usuarioID) {
            // Rewrites the editable fields of one process row, chosen by IdBanco, and stamps it
            // with the current time and the given user id as the last change.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try {
                string strschema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                CommaDelimitedStringCollection campos = new CommaDelimitedStringCollection();

                // Enum fields such as Periodo, TipoTarefa, TipoGateway and DefinicaoSubfluxo are
                // stored as their integer values through Convert.ToInt32.
                campos.Add("nome=:nome");
                parametros.Add(new DBHelper.Parametro("nome", tarefaCaso.Nome));
                campos.Add("descricao=:descricao");
                parametros.Add(new DBHelper.Parametro("descricao", tarefaCaso.Descricao));
                campos.Add("prazo=:prazo");
                parametros.Add(new DBHelper.Parametro("prazo", tarefaCaso.Prazo));
                campos.Add("periodo=:periodo");
                parametros.Add(new DBHelper.Parametro("periodo", Convert.ToInt32(tarefaCaso.Periodo)));
                campos.Add("prazonotificar=:prazonotificar");
                parametros.Add(new DBHelper.Parametro("prazonotificar", tarefaCaso.PrazoNotificar));
                campos.Add("periodonotificar=:periodonotificar");
                parametros.Add(new DBHelper.Parametro("periodonotificar", Convert.ToInt32(tarefaCaso.PeriodoNotificar)));
                campos.Add("tipotarefa=:tipotarefa");
                parametros.Add(new DBHelper.Parametro("tipotarefa", Convert.ToInt32(tarefaCaso.TipoTarefa)));
                campos.Add("tipogateway=:tipogateway");
                parametros.Add(new DBHelper.Parametro("tipogateway", Convert.ToInt32(tarefaCaso.TipoGateway)));
                campos.Add("data_horanotificar=:data_horanotificar");
                parametros.Add(new DBHelper.Parametro("data_horanotificar", tarefaCaso.DataNotificar));
                campos.Add("data_horafimprevisto=:data_horafimprevisto");
                parametros.Add(new DBHelper.Parametro("data_horafimprevisto", tarefaCaso.DataFimPrevisto));
                // DateTime.Now gives the local time of the machine running this code, not the
                // database server's clock.
                campos.Add("dataalteracao=:dataalteracao");
                parametros.Add(new DBHelper.Parametro("dataalteracao", DateTime.Now));
                campos.Add("usuarioidalteracao=:usuarioidalteracao");
                parametros.Add(new DBHelper.Parametro("usuarioidalteracao", usuarioID));
                campos.Add("definicaosubfluxo=:definicaosubfluxo");
                parametros.Add(new DBHelper.Parametro("definicaosubfluxo", Convert.ToInt32(tarefaCaso.DefinicaoSubfluxo)));
                // idmodelosubfluxo is written only when a value is present, so a null keeps the
                // value already stored rather than clearing it.
                if (tarefaCaso.IdModeloSubfluxo.HasValue) {
                    campos.Add("idmodelosubfluxo=:idmodelosubfluxo");
                    parametros.Add(new DBHelper.Parametro("idmodelosubfluxo", Convert.ToInt32(tarefaCaso.IdModeloSubfluxo)));
                }

                string strupdate = string.Empty;
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        strupdate = String.Format(@"UPDATE {0}CBWORKFLOW_PROCESSOS SET {1} WHERE id = {2}",
                            strschema, campos.ToString(), tarefaCaso.IdBanco);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strupdate = String.Format(@"UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}",
                            strschema, campos.ToString().Replace(':', '@'), tarefaCaso.IdBanco);
                        break;
                    case BancoDeDados.Teradata:
                        strupdate = String.Format(@"UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}",
                            strschema, campos.ToString(), tarefaCaso.IdBanco);
                        break;
                }
                helper.ExecuteNonQuery(strupdate, parametros, true);
                helper.TransacaoCommit();
            } catch {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Excluir modelo de workflow
        /// </summary>
        /// <param name="idModelo">identificador do modelo</param>
        public void ExcluirModeloWorkFlow(int idModelo, int usuarioID) {
            // Deletes a workflow model row only when usuarioidcriacao matches the caller's id. For
            // any other user the statement matches no rows.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try {
                string strschema = ConexaoAnalise.GetSchema();

                // There is no provider switch here, so the same upper-case table name is sent to
                // every provider.
                string strdelete = String.Format(@"DELETE FROM {0}CBWORKFLOW  WHERE id = {1} AND usuarioidcriacao = {2}",
                    strschema, idModelo, usuarioID);

                helper.ExecuteNonQuery(strdelete);
                helper.TransacaoCommit();
            } catch {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Alterar a tarefa para pausada
        /// </summary>
        /// <param name="tarefaID">identificador da tarefa a ser alterada</param>
        public void AlterarStatusDaTarefaPausada(int tarefaID, StatusTarefa pausada) {
            // Sets the status column of one process row to the given StatusTarefa, stored as its
            // integer value, inside its own transaction.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try {
                string strschema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                System.Configuration.CommaDelimitedStringCollection campos = new System.Configuration.CommaDelimitedStringCollection();

                campos.Add("status=:status");
                parametros.Add(new DBHelper.Parametro("status", Convert.ToInt32(pausada)));

                string strupdate = string.Empty;
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        strupdate = String.Format(@"UPDATE {0}CBWORKFLOW_PROCESSOS SET {1} WHERE id = {2}",
                            strschema, campos.ToString(), tarefaID);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strupdate = String.Format(@"UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}",
                            strschema, campos.ToString().Replace(':', '@'), tarefaID);
                        break;
                    case BancoDeDados.Teradata:
                        strupdate = String.Format(@"UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}",
                            strschema, campos.ToString(), tarefaID);
                        break;
                }
                helper.ExecuteNonQuery(strupdate, parametros, true);
                helper.TransacaoCommit();
            } catch {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Alterar a definição do documento para tarefa
        /// </summary>
        /// <param name="documentoWorkFlow">dados do documento a ser alterado</param>
        public void AlterarDocumentoDaTarefa(DocumentoWorkFlow documentoWorkFlow, int idCaso) {
            // Updates the five document fields of one cbworkflow_tarefa_documentos row, chosen by
            // documentoWorkFlow.IdBanco.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try {
                string strschema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                System.Configuration.CommaDelimitedStringCollection campos = new System.Configuration.CommaDelimitedStringCollection();

                // Each field becomes a "column=:column" entry with a parameter of the same name.
                // Postgre and MySQL change the colons to '@' below.
                campos.Add("idtipodocumento=:idtipodocumento");
                parametros.Add(new DBHelper.Parametro("idtipodocumento", documentoWorkFlow.IdTipoDocumento));
                campos.Add("nome=:nome");
                parametros.Add(new DBHelper.Parametro("nome", documentoWorkFlow. Nome));
                campos.Add("descricao=:descricao");
                parametros.Add(new DBHelper.Parametro("descricao", documentoWorkFlow. Descricao));
                campos.Add("diretorio=:diretorio");
                parametros.Add(new DBHelper.Parametro("diretorio", documentoWorkFlow.Diretorio));
                campos.Add("quantidade=:quantidade");
                parametros.Add(new DBHelper.Parametro("quantidade", documentoWorkFlow.Quantidade));

                string strupdate = string.Empty;
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        strupdate = String.Format(@"UPDATE {0}CBWORKFLOW_TAREFA_DOCUMENTOS SET {1} WHERE id = {2}",
                            strschema, campos.ToString(), documentoWorkFlow.IdBanco);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strupdate = String.Format(@"UPDATE {0}cbworkflow_tarefa_documentos SET {1} WHERE id = {2}",
                            strschema, campos.ToString().Replace(':', '@'), documentoWorkFlow.IdBanco);
                        break;
                    case BancoDeDados.Teradata:
                        strupdate = String.Format(@"UPDATE {0}cbworkflow_tarefa_documentos SET {1} WHERE id = {2}",
                            strschema, campos.ToString(), documentoWorkFlow.IdBanco);
                        break;
                }
                helper.ExecuteNonQuery(strupdate, parametros, true);
                helper.TransacaoCommit();
            } catch {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Excluir toda a sequencia do fluxo
        /// </summary>
        public void ExcluirSequenciaDoFluxo(int idCaso) {
            // Removes every flow-sequence row of the case in a single DELETE inside its own
            // transaction.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try {
                string strschema = ConexaoAnalise.GetSchema();

                // The table name is upper case for all providers, because this statement is built
                // without a provider switch.
                string strdelete = String.Format(@"DELETE FROM {0}CBWORKFLOW_NODE_SEQUENCIA  WHERE idcaso = {1}",
                    strschema, idCaso);

                helper.ExecuteNonQuery(strdelete);
                helper.TransacaoCommit();
            } catch {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Removes only the sequence rows of the case whose idtarefa is in the given list, using
        /// the class-level Schema prefix.
        /// </summary>
        public void ExcluirSequenciaDoFluxo(List<int> idsDoFluxo, int idCaso) {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try {
                // For example, ids {4, 9} and idCaso 2 give "idcaso = 2 AND idtarefa IN (4,9)".
                // The String.Join overload used here takes a char separator.
                var strdelete = $"DELETE FROM {Schema}CBWORKFLOW_NODE_SEQUENCIA  WHERE idcaso = {idCaso} AND idtarefa IN ({String.Join(',', idsDoFluxo)})";

                helper.ExecuteNonQuery(strdelete);
                helper.TransacaoCommit();
            } catch {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Retunar id's de tarefas do usuario
        /// </summary>
        /// <param name="usuarioID">ID do usuario</param>
        /// <returns>tabela com id's de tarefas</returns>
        public DataTable GetIDTarefasDoUsuario(int usuarioID) {
            // Returns the id of each process row that has an assignment row for this user with
            // status 1. The join matches on both case id and task id.
            try {
                DBHelper helper = new DBHelper(ConexaoAnalise);


                string Schema = ConexaoAnalise.GetSchema();

                string strselect = string.Empty;

                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        // The join pairs b.id_caso with a.idcaso and b.id_tarefa with a.idtarefa.
                        // The columns use different names in the two tables.
                        strselect = String.Format(@"SELECT a.id FROM {0}CBWORKFLOW_PROCESSOS a INNER JOIN {0}CBWORKFLOW_TAREFAUSUARIO b ON b.id_caso = a.idcaso AND b.id_tarefa = a.idtarefa WHERE b.usuarioid = {1} AND b.status = 1",
                        Schema, usuarioID);

                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strselect = String.Format(@"SELECT a.id FROM {0}cbworkflow_processos a INNER JOIN {0}cbworkflow_tarefausuario b ON b.id_caso = a.idcaso AND b.id_tarefa = a.idtarefa WHERE b.usuarioid = {1} AND b.status = 1",
                        Schema, usuarioID);
                        break;
                    case BancoDeDados.Teradata:
                        strselect = String.Format(@"SELECT a.id FROM {0}cbworkflow_processos a INNER JOIN {0}cbworkflow_tarefausuario b ON b.id_caso = a.idcaso AND b.id_tarefa = a.idtarefa WHERE b.usuarioid = {1} AND b.status = 1",
                        Schema, usuarioID);
                        break;
                }
                DataSet ds = helper.DataAdapter(strselect);
                return ds.Tables[0];
            } catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Retunar usuario que atuaram no caso de serviço
        /// </summary>
        /// <param name="idCaso">ID do caso</param>
        /// <returns>tabela com id's de usuarios</returns>
        public DataTable GetUsuariosDoCaso(int idCaso) {
            // Returns the ids of the users that have assignment rows in the case. GROUP BY lists
            // each user once, however many tasks they hold.
            try {
                DBHelper helper = new DBHelper(ConexaoAnalise);


                string Schema = ConexaoAnalise.GetSchema();

                string strselect = string.Empty;

                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        strselect = String.Format(@"SELECT usuarioid FROM {0}CBWORKFLOW_TAREFAUSUARIO WHERE id_caso = {1} GROUP BY usuarioid ",
                        Schema, idCaso);

                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strselect = String.Format(@"SELECT usuarioid FROM {0}cbworkflow_tarefausuario WHERE id_caso = {1} GROUP BY usuarioid ",
                        Schema, idCaso);
                        break;
                    case BancoDeDados.Teradata:
                        strselect = String.Format(@"SELECT usuarioid FROM {0}cbworkflow_tarefausuario WHERE id_caso = {1} GROUP BY usuarioid ",
                        Schema, idCaso);
                        break;
                }
                DataSet ds = helper.DataAdapter(strselect);
                return ds.Tables[0];
            } catch {
                throw;
            }
        }

        /// <summary>
        /// Inseri um registro de log de uma tarefa
        /// </summary>
        /// <param name="logCaso">Registro de log do caso</param>
        public void InserirRegistroLogDoCaso(LogCaso logCaso) {
            // Inserts into the same cbworkflow_log_tarefas table with the same five columns as
            // InserirRegistroLogDaTarefa, taking the values from a LogCaso.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();

            try {
                string strschema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                System.Configuration.CommaDelimitedStringCollection campos = new System.Configuration.CommaDelimitedStringCollection();
                System.Configuration.CommaDelimitedStringCollection values = new System.Configuration.CommaDelimitedStringCollection();

                // The columns, placeholders and parameters are built in one shared order, so each
                // position in the three lists refers to the same field.
                campos.Add("idtarefa");
                values.Add(":pidtarefa");
                parametros.Add(new DBHelper.Parametro("pidtarefa", logCaso.IdTarefa));
                campos.Add("idcaso");
                values.Add(":pidcaso");
                parametros.Add(new DBHelper.Parametro("pidcaso", logCaso.IdCaso));
                campos.Add("descricao");
                values.Add(":pdescricao");
                parametros.Add(new DBHelper.Parametro("pdescricao", logCaso.Descricao));
                campos.Add("usuarioid");
                values.Add(":pusuarioid");
                parametros.Add(new DBHelper.Parametro("pusuarioid", logCaso.UsuarioID));
                campos.Add("data");
                values.Add(":pdata");
                parametros.Add(new DBHelper.Parametro("pdata", logCaso.Data));

                var strinsert = string.Empty;
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        // As in the task log insert, only the SqlServer branch fills ID from the
                        // sequence.
                        strinsert = String.Format(@"INSERT INTO {0}CBWORKFLOW_LOG_TAREFAS (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_LOG_TAREFAS.Nextval, {2})",
                            strschema, campos.ToString(), values.ToString());
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strinsert = String.Format(@"INSERT INTO {0}cbworkflow_log_tarefas ({1}) VALUES ({2})",
                            strschema, campos.ToString(), values.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Teradata:
                        strinsert = String.Format(@"INSERT INTO {0}cbworkflow_log_tarefas ({1}) VALUES ({2})",
                            strschema, campos.ToString(), values.ToString());
                        break;
                }
                helper.ExecuteNonQuery(strinsert, parametros);
                helper.TransacaoCommit();
            } catch {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Altera a prioridade da tarefa no caso
        /// </summary>
        /// <param name="idBanco">identificador da tarefa do caso</param>
        public void AlterarPrioridadeDaTarefa(int idBanco) {
            // Sets prioridade to the fixed value 1 on the process row whose id is idBanco. No
            // other column is touched.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try {
                string strschema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                CommaDelimitedStringCollection campos = new CommaDelimitedStringCollection();
                // The value is not taken from any argument, so every call writes the same
                // priority.
                campos.Add("prioridade=:prioridade");
                parametros.Add(new DBHelper.Parametro("prioridade", 1));

                string strupdate = string.Empty;
                switch (helper.Provider) {
                    case BancoDeDados.SqlServer:
                        strupdate = String.Format(@"UPDATE {0}CBWORKFLOW_PROCESSOS SET {1} WHERE id = {2}",
                            strschema, campos.ToString(), idBanco);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strupdate = String.Format(@"UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}",
                            strschema, campos.ToString().Replace(':', '@'), idBanco);
                        break;
                    case BancoDeDados.Teradata:
                        strupdate = String.Format(@"UPDATE {0}cbworkflow_processos SET {1} WHERE id = {2}",
                            strschema, campos.ToString(), idBanco);
                        break;
                }
                helper.ExecuteNonQuery(strupdate, parametros, true);
                helper.TransacaoCommit();
            } catch {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Computes the next idtarefa for a case as the current maximum plus one, using the
        /// class-level Helper and Schema.
        /// </summary>
        public int GetProximoIDDeTarefaNoCaso(int idCaso) {
            try {
                string strselect = string.Empty;
                switch (Helper.Provider) {
                    case BancoDeDados.SqlServer:
                        // On SqlServer the whole statement is upper-cased, including the schema
                        // prefix and the table name.
                        strselect = $"SELECT MAX(idtarefa) FROM {Schema}cbworkflow_processos WHERE idcaso = {idCaso}".ToUpper();
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        strselect = $"SELECT MAX(idtarefa) FROM {Schema}cbworkflow_processos WHERE idcaso = {idCaso}";
                        break;
                    case BancoDeDados.Teradata:
                        strselect = $"SELECT MAX(idtarefa) FROM {Schema}cbworkflow_processos WHERE idcaso = {idCaso}";
                        break;
                }
                // MAX over no rows gives a single NULL, which ExecuteScalar returns as DBNull.
                object maximo = Helper.ExecuteScalar(strselect);
                // With no tasks the result is 0 + 1 = 1. With a current maximum of 7 it is 8. Two
                // calls made before either caller inserts a row will see the same maximum and get
                // the same number.
                return (maximo == null || maximo == DBNull.Value ? 0 : Convert.ToInt32(maximo)) + 1;
            } catch {
                throw;
            }
        }

        /// <summary>
        /// Recupera o diagrama do fluxo principal
        /// </summary>
        /// <param name="idCaso">id do caso do fluxo principal</param>
        /// <returns>array com os bytes do desenho</returns>
        public byte[] GetFluxoPrincipalDoCaso(int idCaso) {
            // Reads the stored diagram bytes of the case's main flow, meaning the fluxocaso row
            // whose subfluxo holds the provider's "no" value.
            try {
                // RetornaValorSimNao supplies the provider-specific literal for false, which is
                // placed directly in the SQL text. The case id goes in as the parameter pIdCaso.
                string strselect = "SELECT fluxocaso FROM " + Schema +
                    "cbworkflow_fluxocaso WHERE subfluxo = " + BancoDeDadosHelper.RetornaValorSimNao(Helper.Provider, false) +
                    " AND idcaso = :pIdCaso";

                // The scalar result is cast to byte[]. A null from the helper gives a null array,
                // while a DBNull would make the cast throw InvalidCastException.
                return (byte[])Helper.ExecuteScalar(strselect, new List<DBHelper.Parametro> { new DBHelper.Parametro("pIdCaso", idCaso) });
            } catch {
                throw;
            }
        }
    }
}
