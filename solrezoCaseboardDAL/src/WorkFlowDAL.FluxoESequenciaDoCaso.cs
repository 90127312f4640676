/*
 * Persists and reads the workflow data of a case: task files, involvement links between an entity
 * and a case, team members, task documents, the stored flow bytes, the node sequence, the tasks
 * themselves and folder parents. Every write method follows one shape: build a DBHelper on
 * ConexaoAnalise, start a transaction, get the schema prefix, run one statement (or one per team
 * member), commit, and on any exception roll back and rethrow. Inserts fill two comma-joined lists
 * in step, one of column names and one of placeholders, along with a parameter list in the same
 * order. They then choose the SQL text by helper.Provider. The reads open no transaction and
 * return either a DataTable or a TipoNode cast from a scalar.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;


namespace _solrezo.Caseboard.DAL
{
    public partial class WorkFlowDAL
    {
        /// <summary>
        /// Deletes one CBWORKFLOW_ARQUIVO row by its id. The id is an int, so it is written
        /// straight into the SQL text and no parameter list is passed. The same upper-case table
        /// name is used whatever the provider.
        /// </summary>
        public void ExcluirArquivoDaTarefa(int idBanco)
        {
            var helper = new DBHelper(ConexaoAnalise);
            // The transaction is started outside the try, so only failures after this point reach
            // the rollback in the catch.
            helper.TransacaoIniciar();
            try
            {
                // The prefix is concatenated directly before the table name, so it must already
                // end with whatever separator the name needs.
                var schema = ConexaoAnalise.GetSchema();
                var sql = $"DELETE FROM {schema}CBWORKFLOW_ARQUIVO WHERE id = {idBanco}";
                helper.ExecuteNonQuery(sql, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                // A bare throw rethrows the original exception with its stack trace, so after the
                // rollback the caller still sees the database error.
                throw;
            }

        }

        /// <summary>
        /// Sets tipo, entidadeid and idcaso on the involvement rows matched by idCaso and
        /// entidadeId. Because entidadeid and idcaso are set to the very values the WHERE matches,
        /// only tipo actually changes. Every matching row is updated, whatever its current tipo.
        /// </summary>
        public void AlterarTipoDeEnvolvimento(int entidadeId, int idCaso, TipoEnvolvimento tipo)
        {
            var helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                var schema = ConexaoAnalise.GetSchema();
                var lista = new List<DBHelper.Parametro>();


                // Each SET clause is added together with a parameter whose name is the placeholder
                // without its colon, so the clause text and lista stay in step.
                var campos1 = new CommaDelimitedStringCollection { "tipo=:tipo" };
                lista.Add(new DBHelper.Parametro("tipo", Convert.ToInt32(tipo)));

                campos1.Add("entidadeid=:entidadeid");
                lista.Add(new DBHelper.Parametro("entidadeid", entidadeId));

                campos1.Add("idcaso=:idcaso");
                lista.Add(new DBHelper.Parametro("idcaso", idCaso));

                var sql = string.Empty;
                // Only the placeholder prefix and the table-name case differ by provider.
                // CommaDelimitedStringCollection joins with commas, so campos1 renders as
                // tipo=:tipo,entidadeid=:entidadeid,idcaso=:idcaso. Oracle and Postgre keep that
                // as is. For MySQL and Teradata every ':' is swapped, giving
                // tipo=@tipo,entidadeid=@entidadeid,idcaso=@idcaso.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql += $"UPDATE {schema}CBWORKFLOW_ENVOLVIMENTO SET {campos1} WHERE idcaso = {idCaso} AND entidadeid = {entidadeId}";
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql += $"UPDATE {schema}cbworkflow_envolvimento SET {campos1.ToString().Replace(':', '@')} WHERE idcaso = {idCaso} AND entidadeid = {entidadeId}";
                        break;
                    case BancoDeDados.Postgre:
                        sql += $"UPDATE {schema}cbworkflow_envolvimento SET {campos1.ToString()} WHERE idcaso = {idCaso} AND entidadeid = {entidadeId}";
                        break;
                }

                helper.ExecuteNonQuery(sql, lista, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Deletes the link only when entity, case and tipo all match, so the same entity linked to
        /// the case with another tipo is kept. The affected row count is not checked, so matching
        /// no row ends normally.
        /// </summary>
        public void ExcluirRelacaoDoCaso(int entidadeId, int idCaso, TipoEnvolvimento tipo)
        {
            var helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                var schema = ConexaoAnalise.GetSchema();
                // tipo goes into the SQL text as its enum integer value through Convert.ToInt32.
                var sql = $"DELETE FROM {schema}CBWORKFLOW_ENVOLVIMENTO WHERE entidadeid = {entidadeId} AND idcaso = {idCaso} AND tipo = {Convert.ToInt32(tipo)}";
                helper.ExecuteNonQuery(sql, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Adds one involvement row that links entidadeId to idCaso through ligacaoId with the
        /// given tipo. This method does not look for an existing row first, so each call sends one
        /// INSERT.
        /// </summary>
        public void InserirEnvolvimentoDoCaso(int idCaso, int entidadeId, int ligacaoId, TipoEnvolvimento tipo)
        {
            var helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                var schema = ConexaoAnalise.GetSchema();
                var lista = new List<DBHelper.Parametro>();
                // campos1 holds column names and campos2 the matching placeholders. Each field
                // adds to both and to lista, so item n of each list belongs to the same column.
                var campos1 = new CommaDelimitedStringCollection();
                var campos2 = new CommaDelimitedStringCollection();

                campos1.Add("idcaso");
                campos2.Add(":pidcaso");
                lista.Add(new DBHelper.Parametro("pidcaso", idCaso));

                campos1.Add("entidadeid");
                campos2.Add(":pentidadeid");
                lista.Add(new DBHelper.Parametro("pentidadeid", entidadeId));

                campos1.Add("ligacaoid");
                campos2.Add(":pligacaoid");
                lista.Add(new DBHelper.Parametro("pligacaoid", ligacaoId));

                campos1.Add("tipo");
                campos2.Add(":ptipo");
                lista.Add(new DBHelper.Parametro("ptipo", Convert.ToInt32(tipo)));

                string sql = string.Empty;

                // For BancoDeDados.Oracle the ID column is filled from the schema's
                // SEQUENCE_CBWORKFLOW_ENVOLVIMENTO.NextVal; the other providers leave ID out of
                // the column list. For MySQL or Teradata,
                // (:pidcaso,:pentidadeid,:pligacaoid,:ptipo) becomes
                // (@pidcaso,@pentidadeid,@pligacaoid,@ptipo).
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = $"INSERT INTO {schema}CBWORKFLOW_ENVOLVIMENTO (ID, {campos1}) VALUES ({schema}SEQUENCE_CBWORKFLOW_ENVOLVIMENTO.NextVal, {campos2})";
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql = $"INSERT INTO {schema}cbworkflow_envolvimento ({campos1}) VALUES ({campos2.ToString().Replace(':', '@')})";
                        break;
                    case BancoDeDados.Postgre:
                        sql = $"INSERT INTO {schema}cbworkflow_envolvimento ({campos1}) VALUES ({campos2})";
                        break;
                }
                helper.ExecuteNonQuery(sql, lista, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Inserts one row per member, and every row carries the team's IdBanco as id_ator. If
        /// Integrantes is empty, no statement runs and the commit has nothing to write.
        /// </summary>
        public void InserirIntegrantes(EquipeWorkFlow ator)
        {
            var helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                var schema = ConexaoAnalise.GetSchema();

                // A fresh column list, placeholder list and parameter list is built for each
                // member, so the same parameter names are reused in each statement without piling
                // up in one list.
                foreach (var integrante in ator.Integrantes)
                {
                    var lista = new List<DBHelper.Parametro>();
                    var campos1 = new CommaDelimitedStringCollection();
                    var campos2 = new CommaDelimitedStringCollection();

                    campos1.Add("id_ator");
                    campos2.Add(":pid_ator");
                    lista.Add(new DBHelper.Parametro("pid_ator", ator.IdBanco));


                    campos1.Add("usuarioid");
                    campos2.Add(":pusuarioid");
                    lista.Add(new DBHelper.Parametro("pusuarioid", integrante.UsuarioId));

                    campos1.Add("lider");
                    campos2.Add(":plider");
                    // The flag goes through BancoDeDadosHelper.RetornaValorBooleanoParaInsert with
                    // a provider and the bool, so the stored form of lider depends on the
                    // provider.
                    lista.Add(new DBHelper.Parametro("plider", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(this.Helper.Provider, integrante.Lider)));

                    campos1.Add("nome");
                    campos2.Add(":pnome");
                    lista.Add(new DBHelper.Parametro("pnome", integrante.Nome));


                    campos1.Add("email");
                    campos2.Add(":pemail");
                    lista.Add(new DBHelper.Parametro("pemail", integrante.Email));

                    campos1.Add("telefone");
                    campos2.Add(":ptelefone");
                    lista.Add(new DBHelper.Parametro("ptelefone", integrante.Telefone));

                    campos1.Add("funcao");
                    campos2.Add(":pfuncao");
                    lista.Add(new DBHelper.Parametro("pfuncao", integrante.Funcao));

                    campos1.Add("descricao");
                    campos2.Add(":pdescricao");
                    lista.Add(new DBHelper.Parametro("pdescricao", integrante.Descricao));


                    campos1.Add("tipo");
                    campos2.Add(":ptipo");
                    // The member's Tipo is stored as its enum integer value.
                    lista.Add(new DBHelper.Parametro("ptipo", Convert.ToInt32(integrante.Tipo)));

                    var sql = string.Empty;
                    switch (helper.Provider)
                    {
                        case BancoDeDados.Oracle:
                            sql += $"INSERT INTO {schema}CBINTEGRANTES_WORKFLOW (ID, {campos1}) VALUES ({schema}SEQUENCE_CBINTEGRANTES_WORKFLOW.NextVal, {campos2})";
                            break;
                        case BancoDeDados.MySQL:
                        case BancoDeDados.Teradata:
                            sql += $"INSERT INTO {schema}cbintegrantes_workflow ({campos1}) VALUES ({campos2.ToString().Replace(':', '@')})";
                            break;
                        case BancoDeDados.Postgre:
                            sql += $"INSERT INTO {schema}cbintegrantes_workflow ({campos1}) VALUES ({campos2})";
                            break;
                    }
                    // Each member's statement runs in the single transaction opened before the
                    // loop.
                    helper.ExecuteNonQuery(sql, lista, true);
                }
                // One commit after all members, so a failed insert rolls back the earlier ones.
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Inserts one document row for a task of a case. The case id comes from the idCaso
        /// argument, while the task id, document type, directory, name, description and quantity
        /// come from documento.
        /// </summary>
        public void InserirDocumentoTarefaDoCaso(DocumentoWorkFlow documento, int idCaso)
        {
            var helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                var schema = ConexaoAnalise.GetSchema();
                var lista = new List<DBHelper.Parametro>();
                var campos1 = new CommaDelimitedStringCollection();
                var campos2 = new CommaDelimitedStringCollection();

                campos1.Add("idtarefa");
                campos2.Add(":pidtarefa");
                lista.Add(new DBHelper.Parametro("pidtarefa", documento.IdTarefa));

                campos1.Add("idcaso");
                campos2.Add(":pidcaso");
                lista.Add(new DBHelper.Parametro("pidcaso", idCaso));

                campos1.Add("idtipodocumento");
                campos2.Add(":pidtipodocumento");
                lista.Add(new DBHelper.Parametro("pidtipodocumento", documento.IdTipoDocumento));

                campos1.Add("diretorio");
                campos2.Add(":pdiretorio");
                lista.Add(new DBHelper.Parametro("pdiretorio", documento.Diretorio));

                campos1.Add("nome");
                campos2.Add(":pnome");
                lista.Add(new DBHelper.Parametro("pnome", documento.Nome));

                campos1.Add("descricao");
                campos2.Add(":pdescricao");
                lista.Add(new DBHelper.Parametro("pdescricao", documento.Descricao));

                campos1.Add("quantidade");
                campos2.Add(":pquantidade");
                lista.Add(new DBHelper.Parametro("pquantidade", documento.Quantidade));


                var sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle takes the ID from SEQUENCE_CBWORKFLOW_TAREFA_DOCUMENTOS; the
                        // other branches omit ID and differ only in the placeholder prefix and
                        // table-name case.
                        sql += $"INSERT INTO {schema}CBWORKFLOW_TAREFA_DOCUMENTOS (ID, {campos1}) VALUES ({schema}SEQUENCE_CBWORKFLOW_TAREFA_DOCUMENTOS.Nextval, {campos2})";
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql += $"INSERT INTO {schema}cbworkflow_tarefa_documentos ({campos1}) VALUES ({campos2.ToString().Replace(':', '@')})";
                        break;
                    case BancoDeDados.Postgre:
                        sql += $"INSERT INTO {schema}cbworkflow_tarefa_documentos ({campos1}) VALUES ({campos2})";
                        break;
                }
                helper.ExecuteNonQuery(sql, lista, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Stores a case's flow as the raw byte array in fluxocaso, passed as a parameter rather
        /// than written into the SQL text. Each call adds a new row; no existing flow of idCaso is
        /// looked up or replaced here.
        /// </summary>
        public void InserirFluxoDoCaso(byte[] fluxoCaso, int idCaso)
        {
            var helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                var schema = ConexaoAnalise.GetSchema();
                var lista = new List<DBHelper.Parametro>();
                var campos1 = new CommaDelimitedStringCollection();
                var campos2 = new CommaDelimitedStringCollection();

                campos1.Add("idcaso");
                campos2.Add(":pidcaso");
                lista.Add(new DBHelper.Parametro("pidcaso", idCaso));

                campos1.Add("fluxocaso");
                campos2.Add(":pfluxocaso");
                lista.Add(new DBHelper.Parametro("pfluxocaso", fluxoCaso));

                var sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Only Oracle lists ID, filling it from
                        // SEQUENCE_CBWORKFLOW_FLUXOCASO.Nextval.
                        sql += $"INSERT INTO {schema}CBWORKFLOW_FLUXOCASO (ID, {campos1}) VALUES ({schema}SEQUENCE_CBWORKFLOW_FLUXOCASO.Nextval, {campos2})";
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql += $"INSERT INTO {schema}cbworkflow_fluxocaso ({campos1}) VALUES ({campos2})";
                        break;
                    case BancoDeDados.Postgre:
                        sql += $"INSERT INTO {schema}cbworkflow_fluxocaso ({campos1}) VALUES ({campos2})";
                        break;
                }
                helper.ExecuteNonQuery(sql, lista, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Returns every column of the node sequence rows written by InserirSequenciaDaTarefa for
        /// idCaso, as the first table of the DataAdapter result. The provider branches differ only
        /// in table-name case.
        /// </summary>
        public DataTable GetSequenciaDoCaso(int idCaso)
        {
            try
            {
                var helper = new DBHelper(ConexaoAnalise);
                var schema = ConexaoAnalise.GetSchema();

                var sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql += $"SELECT * FROM {schema}CBWORKFLOW_NODE_SEQUENCIA WHERE idcaso = {idCaso}";
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql += $"SELECT * FROM {schema}cbworkflow_node_sequencia WHERE idcaso = {idCaso}";
                        break;
                    case BancoDeDados.Postgre:
                        sql += $"SELECT * FROM {schema}cbworkflow_node_sequencia WHERE idcaso = {idCaso}";
                        break;
                }
                return helper.DataAdapter(sql, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Finds the node type of task idPosterior within case idCaso in CBWORKFLOW_PROCESSOS, the
        /// table InserirTarefaDoCaso writes. That method stores tipo as
        /// Convert.ToInt32(tarefaCaso.Tipo), so casting the integer back to TipoNode recovers the
        /// enum.
        /// </summary>
        public TipoNode GetTipoNodePeloID(int? idPosterior, int idCaso)
        {
            try
            {
                var helper = new DBHelper(ConexaoAnalise);
                var schema = ConexaoAnalise.GetSchema();

                var sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql += $"SELECT tipo FROM {schema}CBWORKFLOW_PROCESSOS WHERE idcaso = {idCaso} AND idtarefa = {idPosterior}";
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql += $"SELECT tipo FROM {schema}cbworkflow_processos WHERE idcaso = {idCaso} AND idtarefa = {idPosterior}";
                        break;
                    case BancoDeDados.Postgre:
                        sql += $"SELECT tipo FROM {schema}cbworkflow_processos WHERE idcaso = {idCaso} AND idtarefa = {idPosterior}";
                        break;
                }
                // Convert.ToInt32 turns a null scalar into 0, which then casts to the TipoNode
                // with value 0; a DBNull value would throw instead.
                return (TipoNode)Convert.ToInt32(helper.ExecuteScalar(sql, true));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This overload finds the node type by the row id of CBWORKFLOW_PROCESSOS, rather than by
        /// case and task. Its result goes through the same Convert.ToInt32 and cast as the other
        /// overload.
        /// </summary>
        public TipoNode GetTipoNodePeloID(int idTarefa)
        {
            try
            {
                var helper = new DBHelper(ConexaoAnalise);
                _ = ConexaoAnalise.GetSchema();

                var sql = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql += $"SELECT tipo FROM {Schema}CBWORKFLOW_PROCESSOS WHERE id = {idTarefa}";
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql += $"SELECT tipo FROM {Schema}cbworkflow_processos WHERE id = {idTarefa}";
                        break;
                    case BancoDeDados.Postgre:
                        sql += $"SELECT tipo FROM {Schema}cbworkflow_processos WHERE id = {idTarefa}";
                        break;
                }
                return (TipoNode)Convert.ToInt32(helper.ExecuteScalar(sql, true));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Records one link in the flow of a case: task item.IdItem with its predecessor
        /// item.IdAnterior and its successor item.IdPosterior. GetSequenciaDoCaso reads these rows
        /// back by idcaso.
        /// </summary>
        public void InserirSequenciaDaTarefa(ItemSequencia item, int idCaso)
        {
            var helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                var schema = ConexaoAnalise.GetSchema();
                var lista = new List<DBHelper.Parametro>();

                var campos1 = new CommaDelimitedStringCollection();
                var campos2 = new CommaDelimitedStringCollection();

                campos1.Add("idcaso");
                campos2.Add(":pidcaso");
                lista.Add(new DBHelper.Parametro("pidcaso", idCaso));

                campos1.Add("idtarefa");
                campos2.Add(":pidtarefa");
                lista.Add(new DBHelper.Parametro("pidtarefa", item.IdItem));

                campos1.Add("idnodeantecessor");
                campos2.Add(":pidnodeantecessor");
                lista.Add(new DBHelper.Parametro("pidnodeantecessor", item.IdAnterior));

                campos1.Add("idnodesucessor");
                campos2.Add(":pidnodesucessor");
                lista.Add(new DBHelper.Parametro("pidnodesucessor", item.IdPosterior));

                var sql = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle takes the ID from SEQUENCE_CBWORKFLOW_NODE_SEQUENCIA.Nextval; the
                        // other branches leave ID out of the column list.
                        sql += $"INSERT INTO {schema}CBWORKFLOW_NODE_SEQUENCIA (ID, {campos1}) VALUES ({schema}SEQUENCE_CBWORKFLOW_NODE_SEQUENCIA.Nextval, {campos2})";
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql += $"INSERT INTO {schema}cbworkflow_node_sequencia ({campos1}) VALUES ({campos2})";
                        break;
                    case BancoDeDados.Postgre:
                        sql += $"INSERT INTO {schema}cbworkflow_node_sequencia ({campos1}) VALUES ({campos2})";
                        break;
                }
                helper.ExecuteNonQuery(sql, lista, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Inserts one task of a case into CBWORKFLOW_PROCESSOS, the rows both GetTipoNodePeloID
        /// overloads read. Enums are stored as integers and the automatico flag in the provider's
        /// boolean form. The creator is usuarioId, with the creation time taken here. Twenty
        /// columns are always written. Two more, idmodelosubfluxo and atributos, are added to the
        /// columns and placeholders alike only when their conditions hold.
        /// </summary>
        public void InserirTarefaDoCaso(TarefaCaso tarefaCaso, int usuarioId)
        {
            var helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                var schema = ConexaoAnalise.GetSchema();
                var lista = new List<DBHelper.Parametro>();
                var campos1 = new CommaDelimitedStringCollection();
                var campos2 = new CommaDelimitedStringCollection();

                campos1.Add("idcaso");
                campos2.Add(":pidcaso");
                lista.Add(new DBHelper.Parametro("pidcaso", tarefaCaso.IdCaso));

                campos1.Add("idtarefa");
                campos2.Add(":pidtarefa");
                lista.Add(new DBHelper.Parametro("pidtarefa", tarefaCaso.IdTarefa));
                campos1.Add("automatico");
                campos2.Add(":pautomatico");
                // As with lider in InserirIntegrantes, the stored form of the boolean comes from
                // RetornaValorBooleanoParaInsert and depends on the provider.
                lista.Add(new DBHelper.Parametro("pautomatico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(this.Helper.Provider, tarefaCaso.Automatico)));

                campos1.Add("nome");
                campos2.Add(":pnome");
                lista.Add(new DBHelper.Parametro("pnome", tarefaCaso.Nome));

                campos1.Add("descricao");
                campos2.Add(":pdescricao");
                lista.Add(new DBHelper.Parametro("pdescricao", tarefaCaso.Descricao));

                campos1.Add("status");
                campos2.Add(":pstatus");
                lista.Add(new DBHelper.Parametro("pstatus", Convert.ToInt32(tarefaCaso.Status)));

                campos1.Add("prazo");
                campos2.Add(":pprazo");
                lista.Add(new DBHelper.Parametro("pprazo", tarefaCaso.Prazo));

                campos1.Add("periodo");
                campos2.Add(":pperiodo");
                lista.Add(new DBHelper.Parametro("pperiodo", Convert.ToInt32(tarefaCaso.Periodo)));

                campos1.Add("prazonotificar");
                campos2.Add(":pprazonotificar");
                lista.Add(new DBHelper.Parametro("pprazonotificar", tarefaCaso.PrazoNotificar));

                campos1.Add("periodonotificar");
                campos2.Add(":pperiodonotificar");
                lista.Add(new DBHelper.Parametro("pperiodonotificar", Convert.ToInt32(tarefaCaso.PeriodoNotificar)));

                campos1.Add("tipo");
                campos2.Add(":ptipo");
                lista.Add(new DBHelper.Parametro("ptipo", Convert.ToInt32(tarefaCaso.Tipo)));

                campos1.Add("tipoequipe");
                campos2.Add(":ptipoequipe");
                lista.Add(new DBHelper.Parametro("ptipoequipe", Convert.ToInt32(tarefaCaso.TipoEquipe)));

                campos1.Add("tipotarefa");
                campos2.Add(":ptipotarefa");
                lista.Add(new DBHelper.Parametro("ptipotarefa", Convert.ToInt32(tarefaCaso.TipoTarefa)));

                campos1.Add("tipogateway");
                campos2.Add(":ptipogateway");
                lista.Add(new DBHelper.Parametro("ptipogateway", Convert.ToInt32(tarefaCaso.TipoGateway)));

                campos1.Add("data_horainicio");
                campos2.Add(":pdata_horainicio");
                // The three dates are passed as the DateTime values of tarefaCaso, without
                // conversion.
                lista.Add(new DBHelper.Parametro("pdata_horainicio", tarefaCaso.DataInicio));
                campos1.Add("data_horanotificar");
                campos2.Add(":pdata_horanotificar");
                lista.Add(new DBHelper.Parametro("pdata_horanotificar", tarefaCaso.DataNotificar));
                campos1.Add("data_horafimprevisto");
                campos2.Add(":pdata_horafimprevisto");
                lista.Add(new DBHelper.Parametro("pdata_horafimprevisto", tarefaCaso.DataFimPrevisto));

                campos1.Add("datacriacao");
                campos2.Add(":pdatacriacao");
                // DateTime.Now is the local clock of the machine running this code, read when the
                // parameter is built, not a time taken from the database.
                lista.Add(new DBHelper.Parametro("pdatacriacao", DateTime.Now));

                campos1.Add("usuarioidcriacao");
                campos2.Add(":pusuarioidcriacao");
                lista.Add(new DBHelper.Parametro("pusuarioidcriacao", usuarioId));

                campos1.Add("definicaosubfluxo");
                campos2.Add(":pdefinicaosubfluxo");
                lista.Add(new DBHelper.Parametro("pdefinicaosubfluxo", Convert.ToInt32(tarefaCaso.DefinicaoSubfluxo)));

                // idmodelosubfluxo is written only for a Subfluxo node whose IdModeloSubfluxo has
                // a value. For example, Tipo Subfluxo with IdModeloSubfluxo 7 gives 21 columns,
                // while a Subfluxo with no model, or any other node type, stays at 20.
                if (tarefaCaso.Tipo == TipoNode.Subfluxo)
                {
                    if (tarefaCaso.IdModeloSubfluxo.HasValue)
                    {
                        campos1.Add("idmodelosubfluxo");
                        campos2.Add(":pidmodelosubfluxo");
                        lista.Add(new DBHelper.Parametro("pidmodelosubfluxo", tarefaCaso.IdModeloSubfluxo));
                    }
                }

                // When ConfiguracaoAtributos is set, SerializarConfiguracoes output goes through
                // Crypto4sec.Cifrar, and the resulting string is stored as its UTF-8 bytes in
                // atributos. The column therefore holds the bytes of the Cifrar output, not the
                // serialized text. Together with the subfluxo model this makes at most 22 columns.
                if (tarefaCaso.ConfiguracaoAtributos != null)
                {
                    var crypt = Crypto4sec.Cifrar(tarefaCaso.SerializarConfiguracoes(), "CHAVE_CIFRAGEM_PLACEHOLDER");
                    campos1.Add("atributos");
                    campos2.Add(":patributos");
                    lista.Add(new DBHelper.Parametro("patributos", System.Text.Encoding.UTF8.GetBytes(crypt)));
                }

                var sql = string.Empty;
                // Since each optional column was added to both lists at once, the Oracle ID prefix
                // and the MySQL/Teradata '@' rewrite keep columns and placeholders aligned,
                // whichever optional ones are present.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = $"INSERT INTO {schema}CBWORKFLOW_PROCESSOS (ID, {campos1}) VALUES ({schema}SEQUENCE_CBWORKFLOW_PROCESSOS.NextVal, {campos2})";
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sql = $"INSERT INTO {schema}cbworkflow_processos ({campos1}) VALUES ({campos2.ToString().Replace(':', '@')})";
                        break;
                    case BancoDeDados.Postgre:
                        sql = $"INSERT INTO {schema}cbworkflow_processos ({campos1}) VALUES ({campos2})";
                        break;
                }
                helper.ExecuteNonQuery(sql, lista, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Moves a folder under a new parent by setting id_pasta_pai on the cbworkflow_pastas row
        /// whose id is pasta.ID. Both values go straight into the SQL text, and the lower-case
        /// table name is used whatever the provider. The affected row count is not checked, so an
        /// unknown pasta.ID ends normally.
        /// </summary>
        public void AlterarPastaPai(PastaEstrutura pasta)
        {
            var helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                var schema = ConexaoAnalise.GetSchema();

                var sql = $"UPDATE {schema}cbworkflow_pastas SET id_pasta_pai = {pasta.PastaPaiID} WHERE id = {pasta.ID}";
                helper.ExecuteNonQuery(sql, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }

        }
    }
}
