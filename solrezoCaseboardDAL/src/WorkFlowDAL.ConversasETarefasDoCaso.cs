/*
 * Reads and writes the workflow records of a case: chat messages, task comments, requests, team
 * members, document types, task files, the stored case flow and the task log. Each method builds
 * its own DBHelper over ConexaoAnalise, uses the shared Helper, or both, and prefixes every table
 * with the schema from ConexaoAnalise.GetSchema(). Most methods switch on the provider to pick the
 * SQL: Oracle table names are upper-case, the others lower-case. Writes gather column names, ':'
 * placeholders and DBHelper.Parametro values side by side, and the ':' becomes '@' for MySQL and
 * SqlServer. Writes run between TransacaoIniciar and TransacaoCommit, and reads return the first
 * table that DataAdapter fills.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace _solrezo.Caseboard.DAL
{
    public partial class WorkFlowDAL
    {
        /// <summary>
        /// Stamps one read time on a batch of messages with a single UPDATE that matches their
        /// idBanco values in an IN list.
        /// </summary>
        public void AlterarLeituraDasMensagens(IEnumerable<MensagemWorkFlow> mensagensNaoLidas)
        {
            var helper = new DBHelper(ConexaoAnalise);

            // The transaction starts before the try so that the catch block can always roll it
            // back.
            helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                var listaParametros = new List<DBHelper.Parametro>();

                // Each entry is a "column=:param" pair, and ToString joins the entries with commas
                // into the SET clause.
                var campos = new CommaDelimitedStringCollection();
                campos.Add("datahoraleitura=:datahoraleitura");
                // DateTime.Now is read once, so every message in the batch gets the same read
                // time.
                listaParametros.Add(new DBHelper.Parametro("datahoraleitura", DateTime.Now));

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // The ids are joined into the IN list, e.g. idBanco values 4 and 9 give
                        // "WHERE id IN (4,9)"; only the timestamp goes through a parameter.
                        comandoString += string.Format("UPDATE {0}CBWORKFLOW_MENSAGEM SET {1} WHERE id IN ({2})", schema,
                            campos.ToString(), string.Join(",", mensagensNaoLidas.Select(x => x.idBanco)));
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        // Replace swaps every ':' in the SET text, so
                        // "datahoraleitura=:datahoraleitura" becomes
                        // "datahoraleitura=@datahoraleitura" to match the placeholder style these
                        // two providers use; the parameter name itself has no prefix.
                        comandoString += string.Format("UPDATE {0}cbworkflow_mensagem SET {1} WHERE id IN ({2})", schema,
                            campos.ToString().Replace(':', '@'), string.Join(",", mensagensNaoLidas.Select(x => x.idBanco)));
                        break;
                    case BancoDeDados.Postgre:
                        comandoString += string.Format("UPDATE {0}cbworkflow_mensagem SET {1} WHERE id IN ({2})", schema,
                            campos.ToString(), string.Join(",", mensagensNaoLidas.Select(x => x.idBanco)));
                        break;
                }

                // The statement and its parameter list go to the helper together, and each
                // placeholder name in the text must match a Parametro name.
                helper.ExecuteNonQuery(comandoString, listaParametros);

                helper.TransacaoCommit();
            }
            catch
            {
                // A failure anywhere after the transaction start undoes the partial update before
                // the exception is rethrown unchanged.
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Returns every message row stored for one case, paired with the connection string of the
        /// helper that read them.
        /// </summary>
        public (DataTable, string) GetMensagensDoGrupo(int? idCaso)
        {
            DataTable dt;
            try
            {
                var helper = new DBHelper(ConexaoAnalise);

                string schema = ConexaoAnalise.GetSchema();

                var comandoString = string.Empty;

                // The four branches differ only in the case of the table name, and the case id is
                // written straight into the WHERE text.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandoString += string.Format("SELECT * FROM {0}CBWORKFLOW_MENSAGEM WHERE idcaso = {1} ", schema, idCaso);
                        break;
                    case BancoDeDados.MySQL:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_mensagem WHERE idcaso = {1} ", schema, idCaso);
                        break;
                    case BancoDeDados.SqlServer:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_mensagem WHERE idcaso = {1} ", schema, idCaso);
                        break;
                    case BancoDeDados.Postgre:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_mensagem WHERE idcaso = {1} ", schema, idCaso);
                        break;
                }

                // DataAdapter returns a DataSet, and only its first table is used.
                dt = helper.DataAdapter(comandoString).Tables[0];
                // The connection string goes back with the rows, so the caller learns which
                // database the data came from.
                return (dt, helper.Connection.ConnectionString);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists the distinct sender and recipient pairs of the direct conversations a user takes
        /// part in, i.e. messages with no case id.
        /// </summary>
        public DataTable GetConversasAtivasDoUsuario(int usuarioID)
        {
            DataTable dt;
            try
            {
                var helper = new DBHelper(ConexaoAnalise);

                string schema = ConexaoAnalise.GetSchema();

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // GROUP BY over both columns collapses repeats. If user 5 sent three
                        // messages to 7 and 7 replied twice, the result is two rows, (5,7) and
                        // (7,5), so the caller must merge the two directions to count one
                        // conversation.
                        comandoString = string.Format("SELECT usuarioid, usuarioiddestinatario FROM {0}CBWORKFLOW_MENSAGEM WHERE (usuarioid = {1} OR usuarioiddestinatario = {1}) AND idcaso IS NULL GROUP BY usuarioiddestinatario, usuarioid", schema, usuarioID);
                        break;
                    case BancoDeDados.MySQL:
                        comandoString = string.Format("SELECT usuarioid, usuarioiddestinatario FROM {0}cbworkflow_mensagem WHERE (usuarioid = {1} OR usuarioiddestinatario = {1}) AND idcaso IS NULL GROUP BY usuarioiddestinatario, usuarioid", schema, usuarioID);
                        break;
                    case BancoDeDados.SqlServer:
                        comandoString = string.Format("SELECT usuarioid, usuarioiddestinatario FROM {0}cbworkflow_mensagem WHERE (usuarioid = {1} OR usuarioiddestinatario = {1}) AND idcaso IS NULL GROUP BY usuarioiddestinatario, usuarioid", schema, usuarioID);
                        break;
                    case BancoDeDados.Postgre:
                        comandoString = string.Format("SELECT usuarioid, usuarioiddestinatario FROM {0}cbworkflow_mensagem WHERE (usuarioid = {1} OR usuarioiddestinatario = {1}) AND idcaso IS NULL GROUP BY usuarioiddestinatario, usuarioid", schema, usuarioID);
                        break;
                }

                dt = helper.DataAdapter(comandoString).Tables[0];
                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds one message from a user to a case's group chat, storing the text in ciphered form
        /// and stamping it with the current time.
        /// </summary>
        public void InserirMensagemDoUsuarioNoGrupo(string mensagem, int usuarioID, int idCaso)
        {
            try
            {
                var helper = new DBHelper(ConexaoAnalise);

                helper.TransacaoIniciar();

                try
                {
                    string schema = ConexaoAnalise.GetSchema();

                    var listaParametros = new List<DBHelper.Parametro>();

                    var campos = new CommaDelimitedStringCollection();
                    var valores = new CommaDelimitedStringCollection();

                    // The column holds the Crypto4sec.Cifrar output rather than the plain text, so
                    // rows read back through GetMensagensDoGrupo contain ciphered text.
                    var mensagemCifrada = Crypto4sec.Cifrar(mensagem, "<CHAVE_DE_CRIPTOGRAFIA>");

                    // Column, placeholder and parameter are added in step, so the nth column in
                    // the field list lines up with the nth placeholder in VALUES.
                    campos.Add("mensagem");
                    valores.Add(":pmensagem");
                    listaParametros.Add(new DBHelper.Parametro("pmensagem", mensagemCifrada));

                    campos.Add("usuarioid");
                    valores.Add(":pusuarioid");
                    listaParametros.Add(new DBHelper.Parametro("pusuarioid", usuarioID));

                    campos.Add("idcaso");
                    valores.Add(":pidcaso");
                    listaParametros.Add(new DBHelper.Parametro("pidcaso", idCaso));

                    campos.Add("datahora");
                    valores.Add(":pdatahora");
                    // The message time is taken when the row is inserted, not passed in by the
                    // caller.
                    listaParametros.Add(new DBHelper.Parametro("pdatahora", DateTime.Now));

                    var comandoString = string.Empty;

                    switch (helper.Provider)
                    {
                        case BancoDeDados.Oracle:
                            // Oracle is given the ID explicitly from the schema's sequence, while
                            // the other branches leave ID out of the column list.
                            comandoString = string.Format("INSERT INTO {0}CBWORKFLOW_MENSAGEM (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_MENSAGEM.Nextval, {2})", schema, campos.ToString(), valores.ToString());
                            break;
                        case BancoDeDados.MySQL:
                        case BancoDeDados.SqlServer:
                            // The placeholders become
                            // "@pmensagem,@pusuarioid,@pidcaso,@pdatahora", and the column list is
                            // left as it is because it has no ':'.
                            comandoString = string.Format("INSERT INTO {0}cbworkflow_mensagem ({1}) VALUES ({2})", schema, campos.ToString(), valores.ToString().Replace(':', '@'));
                            break;
                        case BancoDeDados.Postgre:
                            comandoString = string.Format("INSERT INTO {0}cbworkflow_mensagem ({1}) VALUES ({2})", schema, campos.ToString(), valores.ToString());
                            break;
                    }

                    helper.ExecuteNonQuery(comandoString, listaParametros);

                    helper.TransacaoCommit();
                }
                catch
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Overwrites the tipo and extensao of one document type row, found by tipoIdBanco, with
        /// the values in tipoAlterado.
        /// </summary>
        public void AlterarTipoDeDocumento(int tipoIdBanco, TipoDeDocumento tipoAlterado)
        {
            var helper = new DBHelper(ConexaoAnalise);

            helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                var listaParametros = new List<DBHelper.Parametro>();

                var campos = new CommaDelimitedStringCollection();
                // With two entries ToString gives "tipo=:tipo,extensao=:extensao", which becomes
                // "tipo=@tipo,extensao=@extensao" for MySQL and SqlServer.
                campos.Add("tipo=:tipo");
                listaParametros.Add(new DBHelper.Parametro("tipo", tipoAlterado.Tipo));

                campos.Add("extensao=:extensao");
                listaParametros.Add(new DBHelper.Parametro("extensao", tipoAlterado.Extensao));

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandoString += string.Format("UPDATE {0}CBDOCS_WORKFLOW SET {1} WHERE id = {2}", schema,
                            campos.ToString(), tipoIdBanco);
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        comandoString += string.Format("UPDATE {0}cbdocs_workflow SET {1} WHERE id = {2}", schema,
                            campos.ToString().Replace(':', '@'), tipoIdBanco);
                        break;
                    case BancoDeDados.Postgre:
                        comandoString += string.Format("UPDATE {0}cbdocs_workflow SET {1} WHERE id = {2}", schema,
                            campos.ToString(), tipoIdBanco);
                        break;
                }

                helper.ExecuteNonQuery(comandoString, listaParametros);

                helper.TransacaoCommit();
            }
            catch
            {
                // When the update fails, the caller's object is left with IdBanco 0 before the
                // rollback and rethrow, so a failed change can be spotted on the entity.
                tipoAlterado.IdBanco = 0;
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Deletes every request row of one case and task pair, whatever its executed state, in its
        /// own transaction.
        /// </summary>
        public void ExcluirSolicitacoesWorkFlow(int idCaso, int idTarefa)
        {
            try
            {
                var helper = new DBHelper(ConexaoAnalise);
                helper.TransacaoIniciar();
                string schema = ConexaoAnalise.GetSchema();

                // This single statement uses the upper-case table name for every provider and
                // takes both ids from its integer arguments.
                var comandoString = string.Format("DELETE FROM {0}CBWORKFLOW_SOLICITACOES  WHERE idcaso = {1} AND idtarefa = {2}", schema, idCaso, idTarefa);
                helper.ExecuteNonQuery(comandoString);

                helper.TransacaoCommit();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Marks one request as executed and records who changed it and when.
        /// </summary>
        public void AlterarSolicitacaoWorkFlow(int idBanco, int usuarioID)
        {
            var helper = new DBHelper(ConexaoAnalise);

            helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                var listaParametros = new List<DBHelper.Parametro>();

                var campos = new CommaDelimitedStringCollection();
                // The executed flag is always set to true here, and nothing in this method sets it
                // back to false.
                campos.Add("executado=:executado");
                listaParametros.Add(new DBHelper.Parametro("executado", true));

                campos.Add("usuarioidalteracao=:usuarioidalteracao");
                listaParametros.Add(new DBHelper.Parametro("usuarioidalteracao", usuarioID));

                campos.Add("dataalteracao=:dataalteracao");
                // The change time is the server's local clock at the moment of the call.
                listaParametros.Add(new DBHelper.Parametro("dataalteracao", DateTime.Now));

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandoString += string.Format("UPDATE {0}CBWORKFLOW_SOLICITACOES SET {1} WHERE id = {2}", schema,
                            campos.ToString(), idBanco);
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        comandoString += string.Format("UPDATE {0}cbworkflow_solicitacoes SET {1} WHERE id = {2}", schema,
                            campos.ToString().Replace(':', '@'), idBanco);
                        break;
                    case BancoDeDados.Postgre:
                        comandoString += string.Format("UPDATE {0}cbworkflow_solicitacoes SET {1} WHERE id = {2}", schema,
                            campos.ToString(), idBanco);
                        break;
                }

                helper.ExecuteNonQuery(comandoString, listaParametros);

                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Removes one team member row, identified by the IdBanco of the given entity.
        /// </summary>
        public void ExcluirAtorWorkFlow(EquipeWorkFlow ator)
        {
            try
            {
                var helper = new DBHelper(ConexaoAnalise);
                helper.TransacaoIniciar();
                string schema = ConexaoAnalise.GetSchema();

                var comandoString = string.Format("DELETE FROM {0}CBEQUIPE_WORKFLOW  WHERE id = {1}", schema, ator.IdBanco);
                helper.ExecuteNonQuery(comandoString);

                helper.TransacaoCommit();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Removes one document type row by its IdBanco; the entity object itself is not changed.
        /// </summary>
        public void ExcluirTipoDeDocumento(TipoDeDocumento tipo)
        {
            try
            {
                var helper = new DBHelper(ConexaoAnalise);
                helper.TransacaoIniciar();
                string schema = ConexaoAnalise.GetSchema();

                var comandoString = string.Format("DELETE FROM {0}CBDOCS_WORKFLOW WHERE id = {1}", schema, tipo.IdBanco);
                helper.ExecuteNonQuery(comandoString);

                helper.TransacaoCommit();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts one comment for a task of a case, recording the given user as its author.
        /// </summary>
        public void InserirComentarioDaTarefa(ComentarioTarefa comentario, int usuarioID)
        {
            var helper = new DBHelper(ConexaoAnalise);

            helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                var listaParametros = new List<DBHelper.Parametro>();

                var campos = new CommaDelimitedStringCollection();
                var valores = new CommaDelimitedStringCollection();

                campos.Add("idtarefa");
                valores.Add(":pidtarefa");
                listaParametros.Add(new DBHelper.Parametro("pidtarefa", comentario.IdTarefa));

                campos.Add("idcaso");
                valores.Add(":pidcaso");
                listaParametros.Add(new DBHelper.Parametro("pidcaso", comentario.IdCaso));

                campos.Add("comentario");
                valores.Add(":pcomentario");
                listaParametros.Add(new DBHelper.Parametro("pcomentario", comentario.Comentario));

                campos.Add("usuarioidcriacao");
                valores.Add(":pusuarioidcriacao");
                listaParametros.Add(new DBHelper.Parametro("pusuarioidcriacao", usuarioID));

                campos.Add("datacriacao");
                valores.Add(":pdatacriacao");
                // Unlike the chat insert, the creation time comes from the comment object, so the
                // caller must set DataCriacao before calling.
                listaParametros.Add(new DBHelper.Parametro("pdatacriacao", comentario.DataCriacao));

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // As with messages, Oracle gets the comment ID from its own sequence, and
                        // the other providers insert without an ID column.
                        comandoString = string.Format("INSERT INTO {0}CBWORKFLOW_COMENTARIOS (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_COMENTARIOS.Nextval, {2})", schema, campos.ToString(), valores.ToString());
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        comandoString = string.Format("INSERT INTO {0}cbworkflow_comentarios ({1}) VALUES ({2})", schema, campos.ToString(), valores.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Postgre:
                        comandoString = string.Format("INSERT INTO {0}cbworkflow_comentarios ({1}) VALUES ({2})", schema, campos.ToString(), valores.ToString());
                        break;
                }

                helper.ExecuteNonQuery(comandoString, listaParametros);

                helper.TransacaoCommit();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns every row of the processes table, which holds the tasks of all cases, with no
        /// filter.
        /// </summary>
        public DataTable GetDataTableTarefas()
        {
            DataTable dt;
            try
            {
                var helper = new DBHelper(ConexaoAnalise);

                string schema = ConexaoAnalise.GetSchema();

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandoString += string.Format("SELECT * FROM {0}CBWORKFLOW_PROCESSOS ", schema);
                        break;
                    case BancoDeDados.MySQL:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_processos ", schema);
                        break;
                    case BancoDeDados.SqlServer:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_processos ", schema);
                        break;
                    case BancoDeDados.Postgre:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_processos ", schema);
                        break;
                }

                dt = helper.DataAdapter(comandoString).Tables[0];
                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes one attached document row by its id inside its own transaction and rolls back if
        /// the delete throws.
        /// </summary>
        public void ExcluirDocumentoDaTarefa(int documentoId)
        {
            var helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                var comandoString = string.Format("DELETE FROM {0}CBWORKFLOW_TAREFA_DOCUMENTOS WHERE id = {1}", schema, documentoId);

                helper.ExecuteNonQuery(comandoString);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Removes the user assignments of one task through the shared Helper, where idTarefa is
        /// the id of a row in the processes table, not a task number.
        /// </summary>
        public void ExcluirUsuariosDaTarefa(int idTarefa)
        {
            Helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                // DELETE ... USING joins each assignment to that process row by task and case. For
                // id 12 with idtarefa 3 and idcaso 10, assignments with id_tarefa 3 and id_caso 10
                // are removed. This has to run before ExcluiTarefaDoCaso for the same id, because
                // once the process row is gone the join matches nothing.
                string comandoString = string.Format("DELETE FROM {0}CBWORKFLOW_TAREFAUSUARIO a USING {0}CBWORKFLOW_PROCESSOS b WHERE b.id = {1} AND b.idtarefa = a.id_tarefa AND b.idcaso = a.id_caso", schema, idTarefa);
                Helper.ExecuteNonQuery(comandoString, false);

                Helper.TransacaoCommit();
            }
            catch
            {
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Deletes one process row by its primary key, using the shared Helper and its transaction.
        /// </summary>
        public void ExcluiTarefaDoCaso(int idTarefa)
        {
            Helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                string comandoString = string.Format("DELETE FROM {0}CBWORKFLOW_PROCESSOS WHERE id = {1}", schema, idTarefa);
                Helper.ExecuteNonQuery(comandoString, false);

                Helper.TransacaoCommit();
            }
            catch
            {
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Deletes the process rows of several tasks of one case, matching the idtarefa column
        /// rather than the row id.
        /// </summary>
        public void ExcluiTarefasDoCaso(List<int> idsTarefas, int idCaso)
        {
            Helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                // For idsTarefas [3, 4] and idCaso 10 the text is "... WHERE idtarefa IN (3,4) AND
                // idcaso = 10", so the same task numbers in other cases are kept.
                string comandoString = $"DELETE FROM {schema}CBWORKFLOW_PROCESSOS WHERE idtarefa IN ({string.Join(',', idsTarefas)}) AND idcaso = {idCaso}";
                Helper.ExecuteNonQuery(comandoString, false);

                Helper.TransacaoCommit();
            }
            catch
            {
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Returns the whole case status table, unfiltered, as the first table the adapter fills.
        /// </summary>
        public DataTable GetTabelaStatusCaso()
        {
            DataTable dt;
            try
            {
                var helper = new DBHelper(ConexaoAnalise);

                string schema = ConexaoAnalise.GetSchema();

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandoString += string.Format("SELECT * FROM {0}CBWORKFLOW_STATUSCASO ", schema);
                        break;
                    case BancoDeDados.MySQL:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_statuscaso ", schema);
                        break;
                    case BancoDeDados.SqlServer:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_statuscaso ", schema);
                        break;
                    case BancoDeDados.Postgre:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_statuscaso ", schema);
                        break;
                }

                dt = helper.DataAdapter(comandoString).Tables[0];
                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Pairs each case in a caller-named table with the workflow model whose id is stored in a
        /// caller-named column, returning the case id, the model id and the model name.
        /// </summary>
        public DataTable GetModeloPorCaso(string nomeTabela, string nomeColuna)
        {
            DataTable dt;
            try
            {
                // Both names are placed straight into the SQL, so they are checked first. A table
                // name may hold letters, digits, '_' and '.', and a column name may not hold '.',
                // so "dbo.casos" passes as a table but fails as a column. A null name becomes ""
                // and fails too, because '+' needs at least one character.
                if (!Regex.IsMatch(nomeTabela ?? string.Empty, @"^[A-Za-z0-9_.]+$") || !Regex.IsMatch(nomeColuna ?? string.Empty, @"^[A-Za-z0-9_]+$"))
                    throw new ArgumentException("Nome de tabela ou coluna inválido.");

                var helper = new DBHelper(ConexaoAnalise);

                string schema = ConexaoAnalise.GetSchema();

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // The column value is cast to INTEGER to match the model id. The WHERE
                        // repeats the join condition, so only cases with a matching model appear.
                        comandoString = string.Format("SELECT a.id as caso, b.id as modelo , b.nome FROM {0}{1} a INNER JOIN {0}CBWORKFLOW b ON b.id = CAST(a.{2} AS INTEGER)WHERE b.id = CAST(a.{2} AS INTEGER)", schema, nomeTabela, nomeColuna);
                        break;
                    case BancoDeDados.MySQL:
                        comandoString = string.Format("SELECT a.id as caso, b.id as modelo , b.nome FROM {0}{1} a INNER JOIN {0}cbworkflow b ON b.id = CAST(a.{2} AS INTEGER)WHERE b.id = CAST(a.{2} AS INTEGER)", schema, nomeTabela, nomeColuna);
                        break;
                    case BancoDeDados.SqlServer:
                        comandoString = string.Format("SELECT a.id as caso, b.id as modelo , b.nome FROM {0}{1} a INNER JOIN {0}cbworkflow b ON b.id = CAST(a.{2} AS INTEGER)WHERE b.id = CAST(a.{2} AS INTEGER)", schema, nomeTabela, nomeColuna);
                        break;
                    case BancoDeDados.Postgre:
                        comandoString = string.Format("SELECT a.id as caso, b.id as modelo , b.nome FROM {0}{1} a INNER JOIN {0}cbworkflow b ON b.id = CAST(a.{2} AS INTEGER)WHERE b.id = CAST(a.{2} AS INTEGER)", schema, nomeTabela, nomeColuna);
                        break;
                }

                dt = helper.DataAdapter(comandoString).Tables[0];
                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces the stored flow bytes of a case, only in the row whose subfluxo flag is off, so
        /// sub-flow rows of the same case are left as they are.
        /// </summary>
        public void AlterarFluxoDoCaso(byte[] fluxoCaso, int idCaso)
        {
            var helper = new DBHelper(ConexaoAnalise);

            helper.TransacaoIniciar();

            try
            {
                string schema = ConexaoAnalise.GetSchema();

                var listaParametros = new List<DBHelper.Parametro>();

                var campos = new CommaDelimitedStringCollection();
                campos.Add("fluxocaso=:fluxocaso");
                // The byte array is passed as a parameter rather than placed in the SQL text.
                listaParametros.Add(new DBHelper.Parametro("fluxocaso", fluxoCaso));

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandoString += string.Format("UPDATE {0}CBWORKFLOW_FLUXOCASO SET {1} WHERE idcaso = {2} AND subfluxo = 0",
                        schema, campos.ToString().Replace(':', '@'), idCaso);
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        comandoString += string.Format("UPDATE {0}cbworkflow_fluxocaso SET {1} WHERE idcaso = {2} AND subfluxo = 0",
                        schema, campos.ToString().Replace(':', '@'), idCaso);
                        break;
                    case BancoDeDados.Postgre:
                        // Postgre gets the literal false where the other branches compare subfluxo
                        // with 0.
                        comandoString += string.Format("UPDATE {0}cbworkflow_fluxocaso SET {1} WHERE idcaso = {2} AND subfluxo = false",
                        schema, campos.ToString(), idCaso);
                        break;
                }

                helper.ExecuteNonQuery(comandoString, listaParametros);

                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Returns the file links stored for one case, task and document triple, all three of which
        /// must match.
        /// </summary>
        public DataTable GetArquivosDaTarefa(int idCaso, int idTarefa, int idDocumento)
        {
            DataTable dt;
            try
            {
                var helper = new DBHelper(ConexaoAnalise);

                string schema = ConexaoAnalise.GetSchema();

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandoString += string.Format("SELECT * FROM {0}CBWORKFLOW_ARQUIVO WHERE idcaso = {1} AND idtarefa = {2} AND iddocumento = {3}", schema, idCaso, idTarefa, idDocumento);
                        break;
                    case BancoDeDados.MySQL:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_arquivo WHERE idcaso = {1} AND idtarefa = {2} AND iddocumento = {3}", schema, idCaso, idTarefa, idDocumento);
                        break;
                    case BancoDeDados.SqlServer:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_arquivo WHERE idcaso = {1} AND idtarefa = {2} AND iddocumento = {3}", schema, idCaso, idTarefa, idDocumento);
                        break;
                    case BancoDeDados.Postgre:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_arquivo WHERE idcaso = {1} AND idtarefa = {2} AND iddocumento = {3}", schema, idCaso, idTarefa, idDocumento);
                        break;
                }

                dt = helper.DataAdapter(comandoString).Tables[0];
                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns every task log row of one case, in whatever order the database gives them.
        /// </summary>
        public DataTable GetRegistrosDoCaso(int idCaso)
        {
            DataTable dt;
            try
            {
                var helper = new DBHelper(ConexaoAnalise);

                string schema = ConexaoAnalise.GetSchema();

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        comandoString += string.Format("SELECT * FROM {0}CBWORKFLOW_LOG_TAREFAS WHERE idcaso = {1}", schema, idCaso);
                        break;
                    case BancoDeDados.MySQL:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_log_tarefas WHERE idcaso = {1}", schema, idCaso);
                        break;
                    case BancoDeDados.SqlServer:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_log_tarefas WHERE idcaso = {1}", schema, idCaso);
                        break;
                    case BancoDeDados.Postgre:
                        comandoString += string.Format("SELECT * FROM {0}cbworkflow_log_tarefas WHERE idcaso = {1}", schema, idCaso);
                        break;
                }

                dt = helper.DataAdapter(comandoString).Tables[0];
                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Links a stored file to a document of a case task, writes the new row id back into
        /// arquivoTarefa.IdBanco and returns that id.
        /// </summary>
        public int InserirArquivoDaTarefa(ArquivoTarefa arquivoTarefa)
        {
            var helper = new DBHelper(ConexaoAnalise);

            helper.TransacaoIniciar();

            try
            {
                var schema = ConexaoAnalise.GetSchema();

                var listaParametros = new List<DBHelper.Parametro>();

                var campos = new CommaDelimitedStringCollection();
                var valores = new CommaDelimitedStringCollection();

                campos.Add("idcaso");
                valores.Add(":pidcaso");
                listaParametros.Add(new DBHelper.Parametro("pidcaso", arquivoTarefa.IdCaso));

                campos.Add("idtarefa");
                valores.Add(":pidtarefa");
                listaParametros.Add(new DBHelper.Parametro("pidtarefa", arquivoTarefa.IdTarefa));

                campos.Add("iddocumento");
                valores.Add(":piddocumento");
                listaParametros.Add(new DBHelper.Parametro("piddocumento", arquivoTarefa.IdDocumento));

                campos.Add("idarquivo");
                valores.Add(":pidarquivo");
                // The file is referenced by the IdBanco of EntidadeArquivo, so that entity must
                // already hold its id. A null EntidadeArquivo throws inside the try and ends in
                // the rollback.
                listaParametros.Add(new DBHelper.Parametro("pidarquivo", arquivoTarefa.EntidadeArquivo.IdBanco));

                var comandoString = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // RETURNING ID INTO hands the sequence value back through the output
                        // parameter added next, since an Oracle INSERT gives no result set to read
                        // a scalar from.
                        comandoString = string.Format("INSERT INTO {0}CBWORKFLOW_ARQUIVO (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_ARQUIVO.Nextval, {2})  RETURNING ID INTO :pIDRetorno", schema, campos.ToString(), valores.ToString());

                        // The output parameter starts at 0 and is filled by the database when the
                        // statement runs.
                        listaParametros.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));

                        Helper.ExecuteNonQuery(comandoString, listaParametros, false);
                        // The new id is read from the parameter collection of Helper's command
                        // after execution, and that command is disposed only after the read.
                        arquivoTarefa.IdBanco = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                        Helper.cmd.Dispose();
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                        // The INSERT and SELECT @@IDENTITY run as one batch, so ExecuteScalar
                        // returns the identity value the insert just generated.
                        comandoString = string.Format("INSERT INTO {0}cbworkflow_arquivo ({1}) VALUES ({2}); SELECT @@IDENTITY", schema, campos.ToString(), valores.ToString().Replace(':', '@'));
                        arquivoTarefa.IdBanco = Convert.ToInt32(helper.ExecuteScalar(comandoString, listaParametros));
                        break;
                    case BancoDeDados.Postgre:
                        // Postgre returns the new id from the INSERT itself with "returning id",
                        // which ExecuteScalar reads as the first column of the first row.
                        comandoString = string.Format("INSERT INTO {0}cbworkflow_arquivo ({1}) VALUES ({2}) returning id", schema, campos.ToString(), valores.ToString());

                        arquivoTarefa.IdBanco = Convert.ToInt32(helper.ExecuteScalar(comandoString, listaParametros));
                        break;
                }

                // The commit comes before the return, so a returned id belongs to a committed row.
                helper.TransacaoCommit();
                return arquivoTarefa.IdBanco;
            }
            catch
            {
                // On any failure the entity's IdBanco is reset to 0, so a value other than 0 means
                // the row was saved.
                arquivoTarefa.IdBanco = 0;
                helper.TransacaoRollback();
                throw;
            }
        }
    }
}
