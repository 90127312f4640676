/*
 * Reads and writes the workflow tables behind a user's panel: task and case counts for a user, the
 * user's teams, case end dates, monthly case totals, notifications, pending team conclusions and
 * attached files. There are two ways to reach the database. Some methods use the class's shared
 * Helper and Schema members. Others build a new DBHelper from ConexaoAnalise and take the schema
 * from it. Most methods switch on Provider to choose the SQL text, which changes table-name case,
 * Oracle sequence IDs and the parameter marker prefix. Each write opens a transaction, runs one
 * command and commits, and on any exception it rolls back and rethrows. Counts come from the
 * number of rows a query returns, not from the COUNT value.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;

namespace _solrezo.Caseboard.DAL
{
    public partial class WorkFlowDAL
    {
        #region Métodos

        /// <summary>
        /// Marks a case as waiting for a team's conclusion by inserting an idcaso and idequipe row
        /// through the shared Helper. RemoverPendenciaDeConclusaoDoCaso deletes that pair, and
        /// GetIDsCasosPendentesConclusao lists a team's rows. Starting, inserting and committing
        /// all sit inside the try, so a failure at any of these steps reaches the rollback.
        /// </summary>
        public void InserirPendenciaDeConclusaoDoCaso(int idCaso, int equipeID)
        {
            try
            {
                Helper.TransacaoIniciar();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                // Column names and parameter markers are kept in two parallel comma-joined
                // collections. Every Add to one must be matched by an Add to the other, in the
                // same position, or values land in the wrong columns.
                CommaDelimitedStringCollection colunas = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection valores = new CommaDelimitedStringCollection();

                colunas.Add("idcaso");
                valores.Add(":pidcaso");
                // The parameter name is the marker without its ':' prefix, so pidcaso binds to
                // :pidcaso.
                parametros.Add(new DBHelper.Parametro("pidcaso", idCaso));

                colunas.Add("idequipe");
                valores.Add(":pidequipe");
                parametros.Add(new DBHelper.Parametro("pidequipe", equipeID));

                string comandoSQL = string.Empty;

                switch (Helper.Provider)
                {
                    // Only the Oracle text lists ID and fills it from the sequence. The other
                    // providers leave ID out of the column list.
                    case BancoDeDados.Oracle:
                        comandoSQL = string.Format("INSERT INTO {0}CBWORKFLOW_CONCLUSAOEQUIPE (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_CONCLUSAOEQUIPE.Nextval, {2})", Schema, colunas.ToString(), valores.ToString());
                        break;
                    case BancoDeDados.Postgre:
                    // Every non-Oracle provider keeps the ':' markers here, unlike the update and
                    // notification methods below, which switch to '@' for Teradata.
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        comandoSQL = string.Format("INSERT INTO {0}cbworkflow_conclusaoequipe ({1}) VALUES ({2})", Schema, colunas.ToString(), valores.ToString());
                        break;
                }

                Helper.ExecuteNonQuery(comandoSQL, parametros);

                Helper.TransacaoCommit();
            }
            catch
            {
                // Rollback comes before the bare throw, so the original exception and its stack
                // trace reach the caller.
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Counts the distinct tasks the user holds whose process row has status 2. Each task is
        /// matched to its process row through both the task id and the case id.
        /// </summary>
        public string GetTarefasAtrasadasDoUsuario(int usuarioID)
        {
            try
            {
                DBHelper dataBase = new DBHelper(this.ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT count(a.id_tarefa) FROM {0}CBWORKFLOW_TAREFAUSUARIO a INNER JOIN {0}CBWORKFLOW_PROCESSOS b ON b.idtarefa = a.id_tarefa AND b.idcaso = a.id_caso WHERE usuarioid = {1} AND b.status = 2 GROUP BY id_tarefa ", schema, usuarioID);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql = string.Format("SELECT count(a.id_tarefa) FROM {0}cbworkflow_tarefausuario a INNER JOIN {0}cbworkflow_processos b ON b.idtarefa = a.id_tarefa AND b.idcaso = a.id_caso WHERE usuarioid = {1} AND b.status = 2 GROUP BY id_tarefa ", schema, usuarioID);
                        break;
                }

                // The result has one row per id_tarefa group, and the COUNT column is never read.
                // For example, the user holds task 7 in cases 1 and 2 and task 9 in case 1, all
                // with status 2. That gives two groups, so this returns "2".
                int quantitadeDeTarefasDoUsuario = dataBase.DataAdapter(sql).Tables[0].Rows.Count;

                // With no matching rows the table is empty and the method returns "0".
                return quantitadeDeTarefasDoUsuario.ToString();
            }
            catch
            {
                // This handler rethrows unchanged, which behaves the same as having no handler.
                throw;
            }
        }

        /// <summary>
        /// Deletes every row for the case and team pair, so the same pair inserted twice is cleared
        /// in one call. It runs through the shared Helper without opening a transaction.
        /// </summary>
        public void RemoverPendenciaDeConclusaoDoCaso(int idCaso, int equipeID)
        {
            try
            {
                string sql = $"DELETE FROM {Schema}cbworkflow_conclusaoequipe WHERE idcaso = {idCaso} AND idequipe = {equipeID}";

                Helper.ExecuteNonQuery(sql);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same query shape as GetTarefasAtrasadasDoUsuario with status 5. The return value is the
        /// number of distinct task ids, not the number of task and case pairs.
        /// </summary>
        public string GetTarefasPausadasDoUsuario(int usuarioID)
        {
            try
            {
                DBHelper dataBase = new DBHelper(this.ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string sql = string.Empty;
                switch (dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT count(a.id_tarefa) FROM {0}CBWORKFLOW_TAREFAUSUARIO a INNER JOIN {0}CBWORKFLOW_PROCESSOS b ON b.idtarefa = a.id_tarefa AND b.idcaso = a.id_caso WHERE usuarioid = {1} AND b.status = 5 GROUP BY id_tarefa ", schema, usuarioID);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql = string.Format("SELECT count(a.id_tarefa) FROM {0}cbworkflow_tarefausuario a INNER JOIN {0}cbworkflow_processos b ON b.idtarefa = a.id_tarefa AND b.idcaso = a.id_caso WHERE usuarioid = {1} AND b.status = 5 GROUP BY id_tarefa ", schema, usuarioID);
                        break;
                }

                int quantitadeDeTarefasDoUsuario = dataBase.DataAdapter(sql).Tables[0].Rows.Count;

                return quantitadeDeTarefasDoUsuario.ToString();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns every column of the team's rows in cbworkflow_conclusaoequipe. The case ids are
        /// in the idcaso column, which InserirPendenciaDeConclusaoDoCaso fills.
        /// </summary>
        public DataTable GetIDsCasosPendentesConclusao(int idEquipe)
        {
            try
            {
                string comandoSQL = $"SELECT * FROM {Schema}cbworkflow_conclusaoequipe WHERE idequipe = {idEquipe}";

                return Helper.DataAdapter(comandoSQL).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Joins teams to their members on id_ator = team id and keeps the rows for this user. The
        /// result has one row per matching member row and carries the columns of both tables.
        /// </summary>
        public DataTable GetEquipesDoUsuario(int usuarioID)
        {
            try
            {
                string comandoSQL = $"SELECT * FROM {Schema}cbequipe_workflow a " +
                                      $"INNER JOIN {Schema}cbintegrantes_workflow b ON b.id_ator = a.id " +
                                      $"WHERE b.usuarioid = {usuarioID}";

                return Helper.DataAdapter(comandoSQL).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The column and table names are placed into the SQL as given, and the schema prefix goes
        /// before the table name. The argument order is (idCaso, nomeColuna, nomeTabela), while
        /// AlterarDataFimPrevistoDoCaso takes nomeTabela before nomeColuna.
        /// </summary>
        public DateTime GetDataFimPrevistoDoCaso(int idCaso, string nomeColuna, string nomeTabela)
        {
            try
            {
                DBHelper dataBase = new DBHelper(this.ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string sql = string.Format("SELECT {0} FROM {1}{2} WHERE id = {3}", nomeColuna, schema, nomeTabela, idCaso);

                // The scalar is unboxed straight to DateTime, so the column must hold a date. A
                // null or DBNull result throws instead of returning a default.
                return (DateTime)dataBase.ExecuteScalar(sql);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same query shape as the delayed and paused counts, filtered on status 6. It returns the
        /// number of distinct task ids as a string.
        /// </summary>
        public string GetTarefasVencendoDoUsuario(int usuarioID)
        {
            try
            {
                DBHelper dataBase = new DBHelper(this.ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string sql = string.Empty;

                switch (dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT count(a.id_tarefa) FROM {0}CBWORKFLOW_TAREFAUSUARIO a INNER JOIN {0}CBWORKFLOW_PROCESSOS b ON b.idtarefa = a.id_tarefa AND b.idcaso = a.id_caso WHERE usuarioid = {1} AND b.status = 6 GROUP BY id_tarefa ", schema, usuarioID);
                        break;
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql = string.Format("SELECT count(a.id_tarefa) FROM {0}cbworkflow_tarefausuario a INNER JOIN {0}cbworkflow_processos b ON b.idtarefa = a.id_tarefa AND b.idcaso = a.id_caso WHERE usuarioid = {1} AND b.status = 6 GROUP BY id_tarefa ", schema, usuarioID);
                        break;
                }

                int quantitadeDeTarefasDoUsuario = dataBase.DataAdapter(sql).Tables[0].Rows.Count;

                return quantitadeDeTarefasDoUsuario.ToString();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the byte array into estrutura_xaml of the cbworkflow row whose id is idModelo,
        /// along with the logged-in user's id and the current time as modifier and modification
        /// date.
        /// </summary>
        public void AlterarBinarioDoModelo(byte[] byteModelo, int idModelo, Usuario usuarioLogado, string iPMaquina)
        {
            DBHelper dataBase = new DBHelper(ConexaoAnalise);
            // The transaction is started before the try, so an exception from TransacaoIniciar is
            // not followed by a rollback. Exceptions from every later step are.
            dataBase.TransacaoIniciar();

            try
            {
                string schema = this.ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                // Each entry has the form column=:parameter, with the parameter named like the
                // column, for example estrutura_xaml=:estrutura_xaml.
                CommaDelimitedStringCollection sqlPartClause = new CommaDelimitedStringCollection();

                sqlPartClause.Add("estrutura_xaml=:estrutura_xaml");
                parametros.Add(new DBHelper.Parametro("estrutura_xaml", byteModelo));

                sqlPartClause.Add("usuarioidalteracao=:usuarioidalteracao");
                // A null usuarioLogado throws here, inside the try, so the transaction is rolled
                // back.
                parametros.Add(new DBHelper.Parametro("usuarioidalteracao", usuarioLogado.UsuarioID));

                sqlPartClause.Add("dataalteracao=:dataalteracao");
                // DateTime.Now is the local clock of the machine running this code, not the
                // database server's clock.
                parametros.Add(new DBHelper.Parametro("dataalteracao", DateTime.Now));


                string sql = string.Empty;
                switch (dataBase.Provider)
                {
                    case BancoDeDados.Teradata:
                        // For Teradata every ':' in the SET list becomes '@', giving
                        // estrutura_xaml=@estrutura_xaml, while the parameter names stay
                        // unchanged.
                        sql = string.Format("UPDATE {0}CBWORKFLOW SET {1} WHERE id = {2}", schema, sqlPartClause.ToString().Replace(':', '@'), idModelo);
                        break;
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        sql = string.Format("UPDATE {0}cbworkflow SET {1} WHERE id = {2}", schema, sqlPartClause.ToString(), idModelo);
                        break;
                }


                dataBase.ExecuteNonQuery(sql, parametros);
                dataBase.TransacaoCommit();
            }
            catch
            {
                dataBase.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Sets the given date column of the row whose id is idCaso to the current local time. Both
        /// the table and the column are chosen by the caller.
        /// </summary>
        public void AlterarDataFimDoCaso(int idCaso, string nomeTabela, string nomeColuna)
        {
            DBHelper dataBase = new DBHelper(ConexaoAnalise);
            dataBase.TransacaoIniciar();

            try
            {
                string schema = this.ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection sqlPartClause = new CommaDelimitedStringCollection();

                // The column name also serves as the parameter name. A column col gives col=:col
                // here and col=@col for Teradata.
                sqlPartClause.Add( nomeColuna + "=:" + nomeColuna );
                parametros.Add(new DBHelper.Parametro(nomeColuna, DateTime.Now));

                string sql = string.Empty;
                switch (dataBase.Provider)
                {
                    case BancoDeDados.Teradata:
                        // Replace acts on the whole SET text, so any ':' inside the column name
                        // itself would also become '@'.
                        sql = string.Format("UPDATE {0}{1} SET {2} WHERE id = {3}", schema, nomeTabela, sqlPartClause.ToString().Replace(':', '@'), idCaso);
                        break;
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        sql = string.Format("UPDATE {0}{1} SET {2} WHERE id = {3}", schema, nomeTabela, sqlPartClause.ToString(), idCaso);
                        break;
                }


                dataBase.ExecuteNonQuery(sql, parametros);
                dataBase.TransacaoCommit();
            }
            catch
            {
                dataBase.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Same as AlterarDataFimDoCaso, but writes the caller's fimPrevisto instead of the current
        /// time. The value can be read back with GetDataFimPrevistoDoCaso, whose argument order
        /// puts the column before the table.
        /// </summary>
        public void AlterarDataFimPrevistoDoCaso(DateTime fimPrevisto, int idCaso, string nomeTabela, string nomeColuna)
        {
            DBHelper dataBase = new DBHelper(ConexaoAnalise);
            dataBase.TransacaoIniciar();

            try
            {
                string schema = this.ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection sqlPartClause = new CommaDelimitedStringCollection();

                sqlPartClause.Add(nomeColuna + "=:" + nomeColuna);
                // fimPrevisto is bound as a parameter, not formatted into the text, so no date
                // format depends on the provider.
                parametros.Add(new DBHelper.Parametro(nomeColuna, fimPrevisto));

                string sql = string.Empty;
                switch (dataBase.Provider)
                {
                    case BancoDeDados.Teradata:
                        sql = string.Format("UPDATE {0}{1} SET {2} WHERE id = {3}", schema, nomeTabela, sqlPartClause.ToString().Replace(':', '@'), idCaso);
                        break;
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        sql = string.Format("UPDATE {0}{1} SET {2} WHERE id = {3}", schema, nomeTabela, sqlPartClause.ToString(), idCaso);
                        break;
                }


                dataBase.ExecuteNonQuery(sql, parametros);
                dataBase.TransacaoCommit();
            }
            catch
            {
                dataBase.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Counts the rows of nomeTabela per calendar month of nomeColuna, limited to rows whose
        /// colunaGestorDeCasos flag is set. For example, two flagged rows dated the 5th and the
        /// 20th of the same month give one row with count 2 and that month's first day.
        /// </summary>
        public DataTable GetCasosPorMes(string nomeTabela, string nomeColuna, string colunaGestorDeCasos)
        {
            try
            {
                DBHelper dataBase = new DBHelper(ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string sql = string.Empty;

                switch (dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle TRUNC(x, 'MM') gives the first day of x's month. The aliases
                        // count and date_trunc match the names PostgreSQL gives the same unaliased
                        // expressions.
                        sql = $"SELECT COUNT(ID) AS count, TRUNC({nomeColuna}, 'MM') AS date_trunc FROM {schema}{nomeTabela} WHERE {colunaGestorDeCasos} = 1 GROUP BY TRUNC({nomeColuna}, 'MM')";
                        break;
                    case BancoDeDados.Teradata:
                        // Teradata takes the month start by counting whole months from day zero
                        // and adding them back to day zero. It aliases the result like the Oracle
                        // query.
                        sql = $"SELECT COUNT(id) as count, DATEADD(MONTH, DATEDIFF(MONTH, 0, {nomeColuna}), 0) as date_trunc FROM {schema}{nomeTabela} WHERE {colunaGestorDeCasos} = 1 GROUP BY DATEADD(MONTH, DATEDIFF(MONTH, 0, {nomeColuna}), 0)";
                        break;
                    case BancoDeDados.Postgre:
                        // Only PostgreSQL compares the flag with TRUE, and the other providers
                        // compare it with 1. Its columns carry PostgreSQL's default names count
                        // and date_trunc.
                        sql = $"SELECT COUNT(id), DATE_TRUNC('month', {nomeColuna}) FROM {schema}{nomeTabela} WHERE {colunaGestorDeCasos} = TRUE GROUP BY DATE_TRUNC('month', {nomeColuna})";
                        break;
                    case BancoDeDados.MySQL:
                        // MySQL DATE_FORMAT returns text, so here the month column is a string of
                        // the form year-month-01, not a date. It is also left unaliased.
                        sql = $"SELECT COUNT(id), DATE_FORMAT({nomeColuna}, \"%Y-%m-01\") FROM {schema}{nomeTabela} WHERE {colunaGestorDeCasos} = 1 GROUP BY DATE_FORMAT({nomeColuna}, \"%Y-%m-01\")";
                        break;
                }

                return dataBase.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Counts every assignment row of the user, with no grouping and no status filter. A user
        /// holding one task in two cases counts 2, unlike the grouped counts above.
        /// </summary>
        public string GetTotalDeTarefasDoUsuario(int usuarioID)
        {
            try
            {
                DBHelper dataBase = new DBHelper(ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string sql = string.Empty;

                switch(dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = $"SELECT * FROM {schema}CBWORKFLOW_TAREFAUSUARIO WHERE USUARIOID = {usuarioID}";
                        break;
                    case BancoDeDados.Teradata:
                    case BancoDeDados.MySQL:
                        sql = string.Format("SELECT * FROM {0}cbworkflow_tarefausuario WHERE usuarioid = {1}", schema, usuarioID);
                        break;
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT * FROM {0}cbworkflow_tarefausuario WHERE usuarioid = {1}", schema, usuarioID);
                        break;
                }

                // SELECT * loads all the user's rows only to take their number.
                int quantitadeDeTarefasDoUsuario = dataBase.DataAdapter(sql).Tables[0].Rows.Count;

                return quantitadeDeTarefasDoUsuario.ToString();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the status of one task within one case and casts the integer to StatusTarefa.
        /// </summary>
        public StatusTarefa GetStatusDaTarefa(int idTarefa, int idCaso)
        {
            try
            {
                DBHelper dataBase = new DBHelper(ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string query = string.Empty;

                switch (dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        query = string.Format("SELECT status FROM {0}CBWORKFLOW_PROCESSOS WHERE idcaso = {1} AND idtarefa = {2}", schema, idCaso, idTarefa);
                        break;
                    case BancoDeDados.Teradata:
                    case BancoDeDados.MySQL:
                        query = string.Format("SELECT status FROM {0}cbworkflow_processos WHERE idcaso = {1} AND idtarefa = {2}", schema, idCaso, idTarefa);
                        break;
                    case BancoDeDados.Postgre:
                        query = string.Format("SELECT status FROM {0}cbworkflow_processos WHERE idcaso = {1} AND idtarefa = {2}", schema, idCaso, idTarefa);
                        break;
                }

                // Convert.ToInt32, unlike a direct unboxing cast, accepts whatever numeric type
                // the provider returns for status.
                return (StatusTarefa)Convert.ToInt32(dataBase.ExecuteScalar(query));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the tipogateway of the process row for this item and case, and only rows with
        /// tipo = 1 are considered. It returns -1 when the scalar is null.
        /// </summary>
        public int GetTipoDeGateway(int idItem, int idCaso)
        {
            try
            {
                DBHelper dataBase = new DBHelper(ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string query = string.Empty;

                switch (dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        query = string.Format("SELECT tipogateway FROM {0}CBWORKFLOW_PROCESSOS WHERE idcaso = {1} AND idtarefa = {2} AND tipo = 1", schema, idCaso, idItem);
                        break;
                    case BancoDeDados.Teradata:
                    case BancoDeDados.MySQL:
                        query = string.Format("SELECT tipogateway FROM {0}cbworkflow_processos WHERE idcaso = {1} AND idtarefa = {2} AND tipo = 1", schema, idCaso, idItem);
                        break;
                    case BancoDeDados.Postgre:
                        query = string.Format("SELECT tipogateway FROM {0}cbworkflow_processos WHERE idcaso = {1} AND idtarefa = {2} AND tipo = 1", schema, idCaso, idItem);
                        break;
                }

                // The query runs once for the null check and again for the value, so both reads
                // hit the database. The -1 result tells the caller apart from a stored value.
                if (dataBase.ExecuteScalar(query) == null)
                {
                    return -1;
                }
                else
                {
                    return Convert.ToInt32(dataBase.ExecuteScalar(query));
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This method has no try block, so exceptions go straight to the caller. Case and task ids
        /// are matched on the id_caso and id_tarefa columns of the assignment table.
        /// </summary>
        public int GetEquipeUsuario(int usuarioID, int idTarefa, int idCaso)
        {
            DBHelper dataBase = new DBHelper(ConexaoAnalise);
            string schema = this.ConexaoAnalise.GetSchema();
            string query = string.Empty;

            switch (dataBase.Provider)
            {
                case BancoDeDados.Oracle:
                    query = string.Format("SELECT equipeid FROM {0}CBWORKFLOW_TAREFAUSUARIO WHERE usuarioid = {1} AND id_tarefa = {2} AND id_caso = {3}", schema, usuarioID, idTarefa, idCaso);
                    break;
                case BancoDeDados.Teradata:
                case BancoDeDados.MySQL:
                    query = string.Format("SELECT equipeid FROM {0}cbworkflow_tarefausuario WHERE usuarioid = {1} AND id_tarefa = {2} AND id_caso = {3}", schema, usuarioID, idTarefa, idCaso);
                    break;
                case BancoDeDados.Postgre:
                    query = string.Format("SELECT equipeid FROM {0}cbworkflow_tarefausuario WHERE usuarioid = {1} AND id_tarefa = {2} AND id_caso = {3}", schema, usuarioID, idTarefa, idCaso);
                    break;
            }

            // The team the user holds the task of the case for. With no rows, the scalar is null,
            // and Convert.ToInt32(null) returns 0.
            return Convert.ToInt32(dataBase.ExecuteScalar(query));
        }

        /// <summary>
        /// Inserts one notification row for the notified user and stamps it with the current local
        /// time. The whole insert runs in its own transaction on a new DBHelper.
        /// </summary>
        public void InserirNotificacaoDoUsuario(NotificacaoWorkFlow notificacao)
        {
            DBHelper dataBase = new DBHelper(ConexaoAnalise);
            dataBase.TransacaoIniciar();

            try
            {
                string schema = this.ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection sqlParte1 = new CommaDelimitedStringCollection();
                // sqlParte1 holds column names and sqlParte2 the matching markers, and both must
                // grow in the same order.
                CommaDelimitedStringCollection sqlParte2 = new CommaDelimitedStringCollection();

                sqlParte1.Add("idcaso");
                sqlParte2.Add(":pidcaso");
                parametros.Add(new DBHelper.Parametro("pidcaso", notificacao.IdCaso));

                // An IdTarefa of 0 leaves idtarefa out of both lists, so this insert never sets
                // that column for such notifications.
                if (notificacao.IdTarefa != 0)
                {
                    sqlParte1.Add("idtarefa");
                    sqlParte2.Add(":pidtarefa");
                    parametros.Add(new DBHelper.Parametro("pidtarefa", notificacao.IdTarefa));
                }

                sqlParte1.Add("usuarioid");
                sqlParte2.Add(":pusuarioid");
                parametros.Add(new DBHelper.Parametro("pusuarioid", notificacao.UsuarioIDNotificado));

                sqlParte1.Add("tipo");
                sqlParte2.Add(":ptipo");
                // The enum value is stored as its integer value.
                parametros.Add(new DBHelper.Parametro("ptipo", Convert.ToInt32(notificacao.Tipo)));

                sqlParte1.Add("descricao");
                sqlParte2.Add(":pdescricao");
                parametros.Add(new DBHelper.Parametro("pdescricao", notificacao.Notificacao));

                sqlParte1.Add("datahora");
                sqlParte2.Add(":pdatahora");
                parametros.Add(new DBHelper.Parametro("pdatahora", DateTime.Now));

                string sql = string.Empty;
                switch (dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle adds ID from its sequence, and the other providers leave ID out
                        // of the column list.
                        sql = string.Format("INSERT INTO {0}CBWORKFLOW_NOTIFICACAO (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_NOTIFICACAO.Nextval, {2})", schema, sqlParte1.ToString(), sqlParte2.ToString());
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        // MySQL and Teradata turn the markers into '@' names. Only sqlParte2 is
                        // rewritten, because the column names hold no ':'. PostgreSQL keeps ':'.
                        sql = string.Format("INSERT INTO {0}cbworkflow_notificacao ({1}) VALUES ({2})", schema, sqlParte1.ToString(), sqlParte2.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Postgre:
                        sql = string.Format("INSERT INTO {0}cbworkflow_notificacao ({1}) VALUES ({2})", schema, sqlParte1.ToString(), sqlParte2.ToString());
                        break;
                }

                dataBase.ExecuteNonQuery(sql, parametros);

                dataBase.TransacaoCommit();
            }
            catch
            {
                dataBase.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Counts the rows of nomeTabela grouped by the month of nomeColuna, the status and the
        /// month of dataalteracao, using the case status rows joined on idcaso = id. A case with
        /// several status rows is counted once per row.
        /// </summary>
        public DataTable GetCasosStatusPorPeriodo(string nomeTabela, string nomeColuna)
        {
            try
            {
                DBHelper dataBase = new DBHelper(ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string sql = string.Empty;

                switch (dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT COUNT(a.id) AS count, TRUNC(a.{0}, 'MM') as date_trunc, b.status, TRUNC(b.dataalteracao, 'MM') AS dataalteracao FROM {1}{2} a INNER JOIN {1}CBWORKFLOW_STATUSCASO b ON b.idcaso = a.id GROUP BY TRUNC(a.{0}, 'MM'), b.status, TRUNC(b.dataalteracao, 'MM')", nomeColuna, schema, nomeTabela);
                        break;
                    case BancoDeDados.Teradata:
                        sql = string.Format("SELECT COUNT(a.id) as count, DATEADD(MONTH, DATEDIFF(MONTH, 0, a.{0}), 0) as date_trunc, b.status, DATEADD(MONTH, DATEDIFF(MONTH, 0, b.dataalteracao), 0) as dataalteracao FROM {1}{2} a INNER JOIN {1}cbworkflow_statuscaso b ON b.idcaso = a.id GROUP BY DATEADD(MONTH, DATEDIFF(MONTH, 0, a.{0}), 0), b.status, DATEADD(MONTH, DATEDIFF(MONTH, 0, b.dataalteracao), 0)", nomeColuna, schema, nomeTabela);
                        break;
                    case BancoDeDados.Postgre:
                        // The PostgreSQL and MySQL texts leave the count and first month columns
                        // unaliased and alias only dataalteracao. MySQL again returns the months
                        // as text.
                        sql = string.Format("SELECT COUNT(a.id), DATE_TRUNC('month', a.{0}), b.status, DATE_TRUNC('month',b.dataalteracao) AS dataalteracao FROM {1}{2} a INNER JOIN {1}cbworkflow_statuscaso b ON b.idcaso = a.id GROUP BY DATE_TRUNC('month', a.{0}), b.status, DATE_TRUNC('month',b.dataalteracao)", nomeColuna, schema, nomeTabela);
                        break;
                    case BancoDeDados.MySQL:
                        sql = string.Format("SELECT COUNT(a.id), DATE_FORMAT(a.{0}, \"%Y-%m-01\"), b.status, DATE_FORMAT(b.dataalteracao, \"%Y-%m-01\") AS dataalteracao FROM {1}{2} a INNER JOIN {1}cbworkflow_statuscaso b ON b.idcaso = a.id GROUP BY DATE_FORMAT(a.{0}, \"%Y-%m-01\"), b.status, DATE_FORMAT(b.dataalteracao, \"%Y-%m-01\")", nomeColuna, schema, nomeTabela);
                        break;
                }

                return dataBase.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Counts the distinct cases the user holds tasks in. For example, rows for case 3 task 1,
        /// case 3 task 2 and case 4 task 1 form two groups, so it returns "2".
        /// </summary>
        public string GetTotalDeCasosDoUsuario(int usuarioID)
        {
            try
            {
                DBHelper dataBase = new DBHelper(ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string sql = string.Empty;

                switch (dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT count(id_caso) FROM {0}CBWORKFLOW_TAREFAUSUARIO WHERE usuarioid = {1} GROUP BY id_caso ", schema, usuarioID);
                        break;
                    case BancoDeDados.Teradata:
                    case BancoDeDados.MySQL:
                        sql = string.Format("SELECT count(id_caso) FROM {0}cbworkflow_tarefausuario WHERE usuarioid = {1} GROUP BY id_caso ", schema, usuarioID);
                        break;
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT count(id_caso) FROM {0}cbworkflow_tarefausuario WHERE usuarioid = {1} GROUP BY id_caso ", schema, usuarioID);
                        break;
                }

                int quantitadeDeTarefasDoUsuario = dataBase.DataAdapter(sql).Tables[0].Rows.Count;

                return quantitadeDeTarefasDoUsuario.ToString();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Files attached to one task of a case, limited to rows whose iddocumento is 0.
        /// </summary>
        public DataTable GetArquivosOutrosDaTarefa(int idTarefa, int idCaso)
        {
            try
            {
                string comandoSQL = $"SELECT * FROM {Schema}cbworkflow_arquivo WHERE idtarefa = {idTarefa} AND idcaso = {idCaso} AND iddocumento = 0";

                return Helper.DataAdapter(comandoSQL).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same filter with idtarefa fixed at -1 instead of a task id.
        /// </summary>
        public DataTable GetArquivosDeConclusaoDoCaso(int idCaso)
        {
            try
            {
                string comandoSQL = $"SELECT * FROM {Schema}cbworkflow_arquivo WHERE idtarefa = -1 AND idcaso = {idCaso} AND iddocumento = 0";

                return Helper.DataAdapter(comandoSQL).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same filter with idtarefa fixed at 0. Like GetArquivosDoCaso, it has no try block.
        /// </summary>
        public DataTable GetArquivosPublicosDoCaso(int idCaso)
        {
            string comandoSQL = $"SELECT * FROM {Schema}cbworkflow_arquivo WHERE idtarefa = 0 AND idcaso = {idCaso} AND iddocumento = 0";

            return Helper.DataAdapter(comandoSQL).Tables[0];
        }

        /// <summary>
        /// Every file row of the case with no task or document filter, so it also includes the rows
        /// returned by the three methods above.
        /// </summary>
        public DataTable GetArquivosDoCaso(int idCaso)
        {
            string comandoSQL = $"SELECT * FROM {Schema}cbworkflow_arquivo WHERE idcaso = {idCaso}";

            return Helper.DataAdapter(comandoSQL).Tables[0];
        }

        /// <summary>
        /// Returns the process rows, and only their columns, for every task and case pair assigned
        /// to the user. There is one row per matching assignment and process pair, whatever the
        /// status.
        /// </summary>
        public DataTable GetTarefasDoUsuario(int usuarioID)
        {
            try
            {
                DBHelper dataBase = new DBHelper(ConexaoAnalise);
                string schema = this.ConexaoAnalise.GetSchema();
                string sql = string.Empty;

                switch (dataBase.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT a.* FROM {0}CBWORKFLOW_PROCESSOS a INNER JOIN {0}CBWORKFLOW_TAREFAUSUARIO b ON b.id_tarefa = a.idtarefa AND b.id_caso = a.idcaso WHERE b.usuarioid = {1}", schema, usuarioID);
                        break;
                    case BancoDeDados.Teradata:
                    case BancoDeDados.MySQL:
                        sql = string.Format("SELECT a.* FROM {0}cbworkflow_processos a INNER JOIN {0}cbworkflow_tarefausuario b ON b.id_tarefa = a.idtarefa AND b.id_caso = a.idcaso WHERE b.usuarioid = {1}", schema, usuarioID);
                        break;
                    case BancoDeDados.Postgre:
                        sql = string.Format("SELECT a.* FROM {0}cbworkflow_processos a INNER JOIN {0}cbworkflow_tarefausuario b ON b.id_tarefa = a.idtarefa AND b.id_caso = a.idcaso WHERE b.usuarioid = {1}", schema, usuarioID);
                        break;
                }

                return dataBase.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
