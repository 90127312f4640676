/*
 * Reads and writes the Colab collaboration tables (access keys, requests, responses, attachments,
 * read markers and partners) and stores entities and links in their model-specific tables on
 * Oracle, MySQL or PostgreSQL connections. Most methods build SQL text, choosing the dialect by
 * Helper.Provider where it differs, and run it through the single DBHelper kept in Helper. That
 * helper also carries the transaction that the TransacaoIniciar, TransacaoCommit and
 * TransacaoRollback calls act on. Entities and links are saved in two steps: a row in cbentidades
 * or cbligacoes yields IdBanco, then a row with that same id goes into the model's own table.
 * Lookups by discriminators go through the MD5 hash kept in that first table. Many of the changing
 * methods write an audit entry through a LogDAL built over the same Helper, marking success or
 * error, and then rethrow failures.
 */
namespace _solrezo.Caseboard.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using Entities;
    using Languages;
    using UTILS;
    using System.Text;
    using Teradata.Client.Provider;
    using MySql.Data.MySqlClient;

    /// <summary>
    /// Data access object over one Colab connection; it is disposable, but its Dispose only drops
    /// the connection reference.
    /// </summary>
    public class ColabDAL : IDisposable
    {
        #region Propriedades
        /// <summary>
        /// Shared by every method and by each LogDAL created inside them, so queries, audit writes
        /// and the open transaction all go through this one helper instance.
        /// </summary>
        public DBHelper Helper { get; set; }
        /// <summary>
        /// Kept for its Schema and Tipo; MontaScriptSQLBusca switches on ConexaoColab.Tipo while
        /// the other methods switch on Helper.Provider.
        /// </summary>
        public Conexao ConexaoColab { get; set; }
        /// <summary>
        /// Schema prefix including its trailing dot, ready to be put directly before a table name;
        /// for schema "colab", "{Schema}cbanexos" becomes "colab.cbanexos", and with no schema the
        /// prefix is empty and the name is used bare.
        /// </summary>
        public string Schema { get; set; }
        #endregion

        #region Construtores

        /// <summary>
        /// Builds a new DBHelper for the given connection; a null connection is refused with a
        /// localized message before anything is created.
        /// </summary>
        public ColabDAL(Conexao conexao)
        {
            if (conexao == null)
                throw new Exception(Lang.Message("Conexao_nao_pode_ser_nula"));

            Helper = new DBHelper(conexao);
            ConexaoColab = conexao;
            // The dot is appended here once so that every query can simply interpolate {Schema} in
            // front of a table name.
            Schema = !string.IsNullOrEmpty(conexao.Schema) ? conexao.Schema + '.' : string.Empty;
        }
        /// <summary>
        /// Reuses an existing helper, so this instance shares that helper's connection and any
        /// transaction already open on it; the connection is taken from the helper rather than
        /// passed separately.
        /// </summary>
        public ColabDAL(DBHelper helper)
        {
            Helper = helper;
            ConexaoColab = Helper.Conexao;
            Schema = !string.IsNullOrEmpty(ConexaoColab.Schema) ? ConexaoColab.Schema + '.' : string.Empty;
        }
        #endregion

        #region Métodos
		
		/// <summary>
		/// Returns every row of cbusuarios, the table where the encrypted Colab access keys are
		/// kept, with no filter and no ordering.
		/// </summary>
		public DataTable GetUsuariosColab()
        {
            try
            {
                var sql = $"SELECT * FROM cbusuarios";

                return Helper.DataAdapter(sql.ToString(), true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the cbusuarios row with the given id; when no row matches, indexing Rows[0]
        /// throws IndexOutOfRangeException instead of returning null.
        /// </summary>
        public DataRow GetChaveCobabDoUsuario(int iD)
        {
            try
            {
                var sql = string.Format("SELECT * FROM cbusuarios WHERE id = {0}", iD);
                return Helper.DataAdapter(sql, true).Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Stores an encrypted access key for the key row with the given id and returns that row's
        /// id. The write runs in its own transaction, and the audit entry is written only after the
        /// commit succeeds.
        /// </summary>
        public int InserirChaveColab(int iD, string crypChave, Usuario usuario, string iPMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);

            try
            {
                Helper.TransacaoIniciar();

                var parametros = new List<DBHelper.Parametro>();
                // Only the key text is sent as a bind parameter; the id is written into the SQL
                // text as a number.
                parametros.Add(new DBHelper.Parametro("pUSUARIO", crypChave));

                var sql = string.Empty;
                var pRetorno = 0;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Postgre:
                        {						
							sql = $"SELECT * FROM cbusuarios WHERE id = {iD.ToString()}";
                            
							// Decides between insert and update by checking whether a row with
							// this id already exists.
							if (Helper.DataAdapter(sql, true).Tables[0].Rows.Count == 0)
                            {
                                // New key: "returning id" makes the INSERT hand back the generated
                                // id, which becomes the method's result.
                                sql = "INSERT INTO cbusuarios (USUARIO) VALUES (:pUSUARIO) returning id";
                                pRetorno = Convert.ToInt32(Helper.ExecuteScalar(sql, parametros, true));
                            }
                            else
                            {
                                // Existing key: the same SELECT is run again as a scalar to obtain
                                // the id that the UPDATE then targets and the method returns.
                                pRetorno = Convert.ToInt32(Helper.ExecuteScalar(sql, true));   
                                sql = $"UPDATE cbusuarios SET usuario = :pusuario WHERE id = {pRetorno}";
                                Helper.ExecuteNonQuery(sql, parametros, true);
                            }
                            break;
                        }
                    case BancoDeDados.Oracle:
                        {
                            break;
                        }
                    case BancoDeDados.MySQL:
                        {
                            break;
                        }
                }

                // Committing before the audit call means that a failure while logging success
                // reaches the catch block after the data has already been committed.
                Helper.TransacaoCommit();

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Chave_de_Acesso_Colab"), Lang.Label("Inserir"), Lang.Label("Gerando_nova_chave_de_acesso"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), iPMaquina, string.Empty, true);

                return pRetorno;
            }
            catch (Exception ex)
            {
                // The error entry carries the exception message, and the transaction is rolled
                // back before the original exception is rethrown with its stack intact.
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Chave_de_Acesso_Colab"), Lang.Label("Inserir"), Lang.Label("Gerando_nova_chave_de_acesso"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), iPMaquina, ex.Message, true);
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Lists every attachment linked to a request, including those that belong to its
        /// responses, since only idrequisicao is filtered; the three providers share the same
        /// statement text.
        /// </summary>
        public DataTable GetAnexosRequisicaoColab(int requisicaoID)
        {
            try
            {
                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = $"SELECT * FROM {Schema}cbanexos WHERE idrequisicao = {requisicaoID}";
                        break;
                    case BancoDeDados.MySQL:
                        sql = $"SELECT * FROM {Schema}cbanexos WHERE idrequisicao = {requisicaoID}";
                        break;
                    case BancoDeDados.Postgre:
                        sql = $"SELECT * FROM {Schema}cbanexos WHERE idrequisicao = {requisicaoID}";
                        break;
                }
                return Helper.DataAdapter(sql.ToString(), true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Counts the unread 'Resposta' markers that the given user has for the given response ids.
        /// For ids [4, 7] and user 12 the filter is "objetoid IN (4,7) AND ... usuarioid = 12". The
        /// result is a plain count of rows with leitura FALSE.
        /// </summary>
        public int GetNotificacaoRespostasDaRequisicaoColab(List<int> idsRespostas, int usuarioRequisicaoID)
        {
            try
            {
                var sql = $"SELECT COUNT(*) FROM {Schema}cbleitura WHERE objetoid IN ({string.Join(',', idsRespostas)}) AND leitura = FALSE AND usuarioid = {usuarioRequisicaoID} AND objetocolab = 'Resposta'";

                return Convert.ToInt32(Helper.ExecuteScalar(sql, true));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns just the id column of every response to a request; its ids are the kind of list
        /// GetNotificacaoRespostasDaRequisicaoColab expects.
        /// </summary>
        public DataTable GetIDSRespostasColabDaRequisicao(int requisicaoID)
        {
            try
            {
                var sql = $"SELECT id FROM {Schema}cbrespostas WHERE idrequisicao = {requisicaoID}";

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the read flag of one object for one user inside its own transaction. The object
        /// kind (for example 'Resposta' or 'Requisicao') is bound as :objetocolab, while the ids go
        /// straight into the text.
        /// </summary>
        public void AlterarLeituraDoObjetoColab(int objetoID, bool leitura, int usuarioID, string tipo)
        {
            try
            {
                Helper.TransacaoIniciar();

                var parametros = new List<DBHelper.Parametro>();
                // The SET list is built through a comma-joined collection so that more columns can
                // be appended later without changing how the statement is assembled.
                var listaCamposUpdate = new CommaDelimitedStringCollection();
                listaCamposUpdate.Add($"leitura=:leitura");
                parametros.Add(new DBHelper.Parametro("leitura", leitura));
                parametros.Add(new DBHelper.Parametro("objetocolab", tipo));

                var sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Postgre:
                        {
                            sql = $"UPDATE {Schema}cbleitura SET {listaCamposUpdate.ToString()} WHERE objetoid = {objetoID} AND usuarioID = {usuarioID} AND objetocolab = :objetocolab";
                            break;
                        }
                    case BancoDeDados.Oracle:
                        {
                            break;
                        }
                    case BancoDeDados.MySQL:
                        {
                            break;
                        }
                }

                Helper.ExecuteNonQuery(sql, parametros, true);

                Helper.TransacaoCommit();
            }
            catch (Exception)
            {
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Counts every unread marker of a user, across requests and responses alike, which is the
        /// figure shown as the user's notification total.
        /// </summary>
        public int GetQuantidadeDeNotificacoesColab(int usuarioColabID)
        {
            try
            {
                var sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        {
                            // Oracle and MySQL compare the flag with 0, while PostgreSQL needs the
                            // boolean literal FALSE, which is why the three texts differ.
                            sql = $"SELECT COUNT(id) FROM {Schema}cbleitura WHERE usuarioid = {usuarioColabID} AND leitura = 0 ";
                            break;
                        }
                    case BancoDeDados.MySQL:
                        {
                            sql = $"SELECT COUNT(id) FROM {Schema}cbleitura WHERE usuarioid = {usuarioColabID} AND leitura = 0 ";
                            break;
                        }
                    case BancoDeDados.Postgre:
                        {
                            sql = $"SELECT COUNT(id) FROM {Schema}cbleitura WHERE usuarioid = {usuarioColabID} AND leitura = FALSE ";
                            break;
                        }
                }

                return Convert.ToInt32(Helper.ExecuteScalar(sql, true));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Removes every attachment of one response and audits the outcome; no transaction is
        /// opened here, so the rollback in the catch acts on whatever transaction the caller
        /// already holds on Helper.
        /// </summary>
        public void ExcluirArquivosDaResposta(int respostaID, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);

            try
            {
                var sql = $"DELETE FROM {Schema}cbanexos WHERE idresposta = {respostaID}";

                Helper.ExecuteNonQuery(sql, true);

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Anexo_de_Resposta_Colab"), Lang.Label("Excluir"), Lang.Label("Excluindo_todos_os_anexos_da_resposta_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Anexo_de_Resposta_Colab"), Lang.Label("Excluir"), Lang.Label("Excluindo_todos_os_anexos_da_resposta_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Returns the relation rows of one request, one row for each collaborator linked to it,
        /// including each collaborator's visualizar flag.
        /// </summary>
        public DataTable GetUsuariosColabDaRequisicao(int idRequisicao)
        {
            try
            {
                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = $"SELECT * FROM {Schema}cbrelacaorequisicoes WHERE idrequisicao = {idRequisicao}";
                        break;
                    case BancoDeDados.MySQL:
                        sql = $"SELECT * FROM {Schema}cbrelacaorequisicoes WHERE idrequisicao = {idRequisicao}";
                        break;
                    case BancoDeDados.Postgre:
                        sql = $"SELECT * FROM {Schema}cbrelacaorequisicoes WHERE idrequisicao = {idRequisicao}";
                        break;
                }

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes one response, logs the deletion, and then removes that response's read markers
        /// so they no longer count as notifications. Because the marker delete runs after the
        /// success entry, a failure there logs an error entry for the same response as well.
        /// </summary>
        public void ExcluirRespostaColab(int respostaID, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            try
            {
                var sql = $"DELETE FROM {Schema}cbrespostas WHERE id = {respostaID}";

                Helper.ExecuteNonQuery(sql, true);

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, respostaID, Lang.Label("Resposta_Colab"), Lang.Label("Excluir"), Lang.Label("Excluindo_resposta_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);

                sql = $"DELETE FROM {Schema}cbleitura WHERE objetoid = {respostaID} AND objetocolab = 'Resposta'";

                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, respostaID, Lang.Label("Resposta_Colab"), Lang.Label("Excluir"), Lang.Label("Excluindo_resposta_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Returns the cbmodelo row with the highest versao, which is the current Colab model.
        /// Oracle limits the result with FETCH FIRST 1 ROWS ONLY and the others with LIMIT 1; an
        /// empty table yields an empty DataTable.
        /// </summary>
        public DataTable GetModeloColab()
        {
            try
            {
                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = "SELECT * FROM cbmodelo ORDER BY versao DESC FETCH FIRST 1 ROWS ONLY";
                        break;
                    case BancoDeDados.MySQL:
                        sql = "SELECT * FROM cbmodelo ORDER BY versao DESC LIMIT 1";
                        break;
                    case BancoDeDados.Postgre:
                        sql = "SELECT * FROM cbmodelo ORDER BY versao DESC LIMIT 1";
                        break;
                }

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same query as GetUsuariosColabDaRequisicao: the relation rows of the request, from which
        /// callers read its participants.
        /// </summary>
        public DataTable GetRemetentesRequisicao(int idRequisicao)
        {
            try
            {
                var sql = $"SELECT * FROM {Schema}cbrelacaorequisicoes WHERE idrequisicao = {idRequisicao}";

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the numeric status of a request; when no row matches, the scalar is null and
        /// Convert.ToInt32 turns it into 0.
        /// </summary>
        public int GetStatusRequisicaoColab(int idRequisicao)
        {
            try
            {
                var sql = $"SELECT status FROM {Schema}cbrequisicoes WHERE id = {idRequisicao}";

                return Convert.ToInt32(Helper.ExecuteScalar(sql, true));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts a response in its own transaction and returns the generated id, which is also
        /// written back into respostaColab.ID. The four columns and their :p markers are appended
        /// in step so that the field list and the value list line up position by position.
        /// </summary>
        public int InserirRespostaColab(RespostaColab respostaColab, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            Helper.TransacaoIniciar();

            try
            {
                var parametros = new List<DBHelper.Parametro>();

                var listaCampos = new CommaDelimitedStringCollection();
                var listaParametros = new CommaDelimitedStringCollection();

                listaCampos.Add("idrequisicao");
                listaParametros.Add(":pidrequisicao");
                parametros.Add(new DBHelper.Parametro("pidrequisicao", respostaColab.RequisicaoID));

                listaCampos.Add("idusuariocolab");
                listaParametros.Add(":pidusuariocolab");
                parametros.Add(new DBHelper.Parametro("pidusuariocolab", respostaColab.UsuarioRespostaID));

                listaCampos.Add("resposta");
                listaParametros.Add(":presposta");
                parametros.Add(new DBHelper.Parametro("presposta", respostaColab.Resposta));

                listaCampos.Add("datacriacao");
                listaParametros.Add(":pdatacriacao");
                parametros.Add(new DBHelper.Parametro("pdatacriacao", respostaColab.DataCriacao));

                var sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        {
                            // Oracle takes the id from its sequence and hands it back through the
                            // :pIDRetorno output parameter, which is read from Helper.cmd, the
                            // command the preceding ExecuteNonQuery ran, before that command is
                            // disposed.
                            sql = $"INSERT INTO {Schema}cbrespostas ({listaCampos.ToString()}) VALUES ({Schema}SEQUENCE_CBRESPOSTAS.NextVal, {listaParametros.ToString()}) RETURNING ID INTO :pIDRetorno";
                            parametros.Add(new DBHelper.Parametro("pIDRETORNO", 0, ParameterDirection.Output));
                            Helper.ExecuteNonQuery(sql, parametros, false);
                            respostaColab.ID = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                            Helper.cmd.Dispose();
                            break;
                        }
                    case BancoDeDados.MySQL:
                        {
                            sql = $"INSERT INTO {Schema}cbrespostas ({listaCampos.ToString()}) VALUES ({listaParametros.ToString()}) SELECT @@IDENTITY";
                            respostaColab.ID = Convert.ToInt32(Helper.ExecuteScalar(sql, parametros, true));
                            break;
                        }
                    case BancoDeDados.Postgre:
                        {
                            // PostgreSQL returns the new id directly as the scalar result of the
                            // INSERT.
                            sql = $"INSERT INTO {Schema}cbrespostas ({listaCampos.ToString()}) VALUES ({listaParametros.ToString()}) returning id";
                            respostaColab.ID = Convert.ToInt32(Helper.ExecuteScalar(sql, parametros, true));
                            break;
                        }
                }                

                Helper.TransacaoCommit();

                // The success entry refers to the new response id, while the error entry in the
                // catch passes null because no id may exist yet.
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, respostaColab.ID, Lang.Label("Resposta_Colab"), Lang.Label("Inserir"), Lang.Label("Inserindo_resposta_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);

                return respostaColab.ID;
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Resposta_Colab"), Lang.Label("Inserir"), Lang.Label("Inserindo_resposta_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Lists the attachments of one response, matched by idresposta; the statement text is the
        /// same for all three providers.
        /// </summary>
        public DataTable GetAnexosRespostaColab(int respostaID)
        {
            try
            {
                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = $"SELECT * FROM {Schema}cbanexos WHERE idresposta = {respostaID}";
                        break;
                    case BancoDeDados.MySQL:
                        sql = $"SELECT * FROM {Schema}cbanexos WHERE idresposta = {respostaID}";
                        break;
                    case BancoDeDados.Postgre:
                        sql = $"SELECT * FROM {Schema}cbanexos WHERE idresposta = {respostaID}";
                        break;
                }
                return Helper.DataAdapter(sql.ToString(), true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Tells whether a user has already read an object of the given kind. When the query comes
        /// back null, meaning no marker row, the object counts as read, so users without a marker
        /// get no notification. Otherwise the query runs a second time and its value is cast to
        /// bool, so the column must come back as a boolean.
        /// </summary>
        public bool GetLeituraDoObjeto(int objetoID, string tipo, int usuarioColabID)
        {
            try
            {
                var parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("objetocolab", tipo));
                var sql = $"SELECT leitura FROM {Schema}cbleitura WHERE objetoid = {objetoID} AND objetocolab = :objetocolab AND usuarioid = {usuarioColabID}";


                if (Helper.ExecuteScalar(sql, parametros, true) == null)
                    return true;

                return (bool)Helper.ExecuteScalar(sql, parametros, true);
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Counts the responses of a request; it is zero for a request that has none.
        /// </summary>
        public int GetQuantidadeRespostasDaRequisicao(int requisicaoID)
        {
            try
            {
                var sql = $"SELECT COUNT(id) FROM {Schema}cbrespostas WHERE idrequisicao = {requisicaoID}";
                return Convert.ToInt32(Helper.ExecuteScalar(sql, true));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Updates the status of a request and, only when the new status is Finalizada, also stamps
        /// datafinalizado with the local DateTime.Now. For Finalizada the SET list becomes
        /// "status=:status,datafinalizado=:datafinalizado". No transaction is begun here; the
        /// rollback in the catch acts on one opened by the caller.
        /// </summary>
        public void AlterarStatusRequisicaoColab(int requisicaoID, StatusRequisicaoColab status)
        {
            try
            {
                var parametros = new List<DBHelper.Parametro>();
                var listaCamposUpdate = new CommaDelimitedStringCollection();
                listaCamposUpdate.Add($"status=:status");
                // The enum is stored as its integer value, the same form that
                // GetStatusRequisicaoColab reads back.
                parametros.Add(new DBHelper.Parametro("status", Convert.ToInt32(status)));
                if (status == StatusRequisicaoColab.Finalizada)
                {
                    listaCamposUpdate.Add($"datafinalizado=:datafinalizado");
                    parametros.Add(new DBHelper.Parametro("datafinalizado", DateTime.Now));
                }
                var sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Postgre:
                        {
                            sql = $"UPDATE {Schema}cbrequisicoes SET {listaCamposUpdate.ToString()} WHERE id = {requisicaoID}";
                            break;
                        }
                    case BancoDeDados.Oracle:
                        {
                            break;
                        }
                    case BancoDeDados.MySQL:
                        {
                            break;
                        }
                }
                Helper.ExecuteNonQuery(sql, parametros, true);
            }
            catch
            {
                Helper.TransacaoRollback();
                throw;
            }
        }
        
        /// <summary>
        /// Shows or hides a request for one collaborator by updating the visualizar flag on their
        /// relation row; GetRequisicoesDoUsuarioColab lists only rows where that flag is true.
        /// </summary>
        public void AlterarVisualizacaoDaRequisicao(int usuarioColabID, int requisicaoID, bool visualizar)
        {
            try
            {
                var parametros = new List<DBHelper.Parametro>();
                var listaCamposUpdate = new CommaDelimitedStringCollection();
                listaCamposUpdate.Add($"visualizar=:visualizar");
                parametros.Add(new DBHelper.Parametro("visualizar", visualizar));
                var sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Postgre:
                        {
                            sql = $"UPDATE {Schema}cbrelacaorequisicoes SET {listaCamposUpdate.ToString()} WHERE idcolaborador = {usuarioColabID} AND idrequisicao = {requisicaoID}";
                            break;
                        }
                    case BancoDeDados.Oracle:
                        {
                            break;
                        }
                    case BancoDeDados.MySQL:
                        {
                            break;
                        }
                }
                Helper.ExecuteNonQuery(sql, parametros, true);
            }
            catch
            {
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Creates one read marker per recipient of an object inside a single transaction. The
        /// requester's id is appended to the caller's list, so the caller's List is changed as a
        /// side effect, and the requester always gets a marker. The author's own marker starts as
        /// read and every other marker starts as unread; for recipients [3, 8], requester 5 and
        /// author 3 this gives the rows 3 read, 8 unread and 5 unread.
        /// </summary>
        public void InserirRelacaoLeituraRequisicaoResposta(List<int> idsUsuarios, int idObjeto, int usuariocriacao, string tipo, int usuarioRequisicaoID)
        {
            try
            {
                Helper.TransacaoIniciar();

                var parametros = new List<DBHelper.Parametro>();

                var listaCampos = new CommaDelimitedStringCollection();
                var listaParametros = new CommaDelimitedStringCollection();

                var sql = string.Empty;
                idsUsuarios.Add(usuarioRequisicaoID);
                foreach (var idUsuario in idsUsuarios)
                {
                    // The three lists are reused for each recipient, so they are cleared first;
                    // otherwise columns and parameters from the previous row would pile up.
                    listaCampos.Clear();
                    listaParametros.Clear();
                    parametros.Clear();

                    listaCampos.Add("objetoid");
                    listaParametros.Add(":pobjetoid");
                    parametros.Add(new DBHelper.Parametro("pobjetoid", idObjeto));

                    listaCampos.Add("objetocolab");
                    listaParametros.Add(":pobjetocolab");
                    parametros.Add(new DBHelper.Parametro("pobjetocolab", tipo));

                    listaCampos.Add("usuarioid");
                    listaParametros.Add(":pusuarioid");
                    parametros.Add(new DBHelper.Parametro("pusuarioid", idUsuario));

                    listaCampos.Add("leitura");
                    listaParametros.Add(":pleitura");
                    // Marks as read only the row whose recipient is the creating user, so authors
                    // are not notified of their own object.
                    parametros.Add(new DBHelper.Parametro("pleitura", idUsuario == usuariocriacao));
                    switch (Helper.Provider)
                    {
                        case BancoDeDados.Oracle:
                            {
                                sql = $"INSERT INTO {Schema}cbleitura ({listaCampos.ToString()}) VALUES ({Schema}SEQUENCE_CBLEITURA.NextVal, {listaParametros.ToString()})";
                                break;
                            }
                        case BancoDeDados.MySQL:
                            {
                                sql = $"INSERT INTO {Schema}cbleitura ({listaCampos.ToString()}) VALUES ({listaParametros.ToString()})";
                                break;
                            }
                        case BancoDeDados.Postgre:
                            {
                                sql = $"INSERT INTO {Schema}cbleitura ({listaCampos.ToString()}) VALUES ({listaParametros.ToString()})";
                                break;
                            }
                    }                    
                    Helper.ExecuteNonQuery(sql, parametros, false);
                }
                Helper.TransacaoCommit();
            }
            catch (Exception)
            {
                Helper.TransacaoRollback();
                throw;
            }
        }
        
        #region Entidades
        /// <summary>
        /// Searches the entity's model table using the attribute values filled in on the entity as
        /// filters. The resulting table is renamed after that database table so callers can
        /// identify it, and the generated SQL text is saved in the audit entry.
        /// </summary>
        public DataSet BuscaEntidadesPelosAtributos(Entidade entidade, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            try
            {
                string sql = string.Empty;
                var parametros = new List<DBHelper.Parametro>();

                (sql, parametros) = MontaScriptSQLBusca(entidade);

                var data = Helper.DataAdapter(sql, parametros, true);
                data.Tables[0].TableName = entidade.EntidadeModelo.NomeTabelaBanco;

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, entidade.IdBanco, Lang.Label("Entidade"), Lang.Label("Pesquisar"), Lang.Label("Pesquisando_entidade_na_base_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, sql, true);

                return data;
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, entidade.IdBanco, Lang.Label("Entidade"), Lang.Label("Pesquisar"), Lang.Label("Pesquisando_entidade_na_base_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                throw;
            }
        }
        /// <summary>
        /// Builds a SELECT over the entity's table with one condition per attribute that has a
        /// value, first from the model's attributes and then from the standard entity attributes.
        /// Text and memo values become case-insensitive substring matches wrapped in %, list, date
        /// and time values use equality, and numeric, date-time, yes/no and identifier values also
        /// use equality. Types outside these groups are skipped.
        /// </summary>
        private (string script, List<DBHelper.Parametro> parametros) MontaScriptSQLBusca(Entidade entidade)
        {
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            CommaDelimitedStringCollection listaWhere = new CommaDelimitedStringCollection();
            JObject jAtributos = entidade.GetJAtributos();

            var parser = new Caseboard.Entities.AtributoHelperGetParametros();
            // Values are read raw, without a mask and without conversion to strings, so they bind
            // with their native types.
            parser.AplicarMascara = false;
            parser.RetornarComoString = false;

            foreach (AtributoModelo atributoModelo in entidade.EntidadeModelo.Atributos)
            {
                parser.AtributoModelo = atributoModelo;
                object valor = Caseboard.Entities.AtributoHelper.GetValorAtributo(jAtributos, parser);

                if (valor != null)
                {
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Texto:
                        case TipoDeDado.Memorando:
                            {
                                switch (ConexaoColab.Tipo)
                                {
                                    case BancoDeDados.Oracle:
                                        {
                                            // Wrapping both sides in UPPER makes the match ignore
                                            // case; for a value "ana" the bound parameter is
                                            // "%ana%", which also matches "Mariana".
                                            listaWhere.Add($"UPPER (a.{atributoModelo.Nome}) LIKE UPPER (:{atributoModelo.Nome})");
                                            break;
                                        }
                                    case BancoDeDados.MySQL:
                                    case BancoDeDados.Postgre:
                                        {
                                            listaWhere.Add($"UPPER (a.{atributoModelo.Nome}) LIKE UPPER (:{atributoModelo.Nome})");
                                            break;
                                        }
                                }

                                parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, $"%{valor}%"));
                            }
                            break;

                        case TipoDeDado.Lista:
                        case TipoDeDado.Data:
                        case TipoDeDado.Hora:
                            {
                                listaWhere.Add($"a.{atributoModelo.Nome}=:{atributoModelo.Nome}");
                                parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                            }
                            break;

                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.Valor:
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.NumeroLongo:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.SimNao:
                        case TipoDeDado.Identificador:
                            {
                                listaWhere.Add($"a.{atributoModelo.Nome} = :{atributoModelo.Nome}");
                                parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                            }
                            break;
                        default:
                            {
                                // Attribute types not listed above, such as file attributes, add
                                // no condition and are left out of the filter.
                                continue;
                            }
                    }
                }
            }
            // The standard entity attributes are filtered with exactly the same rules as the
            // model's own attributes.
            foreach (var atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                parser.AtributoModelo = atributoPadrao;
                object valor = Caseboard.Entities.AtributoHelper.GetValorAtributo(jAtributos, parser);

                if (valor != null)
                {
                    switch (atributoPadrao.Tipo)
                    {
                        case TipoDeDado.Texto:
                        case TipoDeDado.Memorando:
                            {
                                switch (ConexaoColab.Tipo)
                                {
                                    case BancoDeDados.Oracle:
                                        {
                                            listaWhere.Add($"UPPER (a.{atributoPadrao.Nome}) LIKE UPPER (:{atributoPadrao.Nome})");
                                            break;
                                        }
                                    case BancoDeDados.MySQL:
                                    case BancoDeDados.Postgre:
                                        {
                                            listaWhere.Add($"UPPER (a.{atributoPadrao.Nome}) LIKE UPPER (:{atributoPadrao.Nome})");
                                            break;
                                        }

                                }
                                parametros.Add(new DBHelper.Parametro(atributoPadrao.Nome, $"%{valor}%"));
                            }
                            break;

                        case TipoDeDado.Lista:
                        case TipoDeDado.Data:
                        case TipoDeDado.Hora:
                            {
                                listaWhere.Add($"a.{atributoPadrao.Nome}=:{atributoPadrao.Nome}");
                                parametros.Add(new DBHelper.Parametro(atributoPadrao.Nome, valor));
                            }
                            break;

                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.Valor:
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.NumeroLongo:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.SimNao:
                        case TipoDeDado.Identificador:
                            {
                                listaWhere.Add($"a.{atributoPadrao.Nome} = :{atributoPadrao.Nome}");
                                parametros.Add(new DBHelper.Parametro(atributoPadrao.Nome, valor));
                            }
                            break;
                        default:
                            {
                                continue;
                            }
                    }
                }
            }


            // The conditions are first joined with commas and every comma is then turned into "
            // and ". For example, "UPPER (a.nome) LIKE UPPER (:nome),a.idade = :idade" becomes
            // "UPPER (a.nome) LIKE UPPER (:nome) and a.idade = :idade".
            var filtro = !string.IsNullOrEmpty(listaWhere.ToString()) ? listaWhere.ToString().Replace(",", " and ") : string.Empty;

            var strCmd = $"SELECT a.* FROM {entidade.EntidadeModelo.NomeTabelaBanco} a ";

            // With no filled attribute there is no WHERE clause, so every row of the table is
            // returned.
            if (!string.IsNullOrEmpty(filtro))
                strCmd += $" WHERE {filtro}";

            return (strCmd, parametros);
        }

        /// <summary>
        /// Finds stored entities that carry the same discriminator values as a new one. It returns
        /// null when the entity has no discriminator text, when its model marks no attribute as
        /// discriminator, or when no cbentidades row for that table has the same MD5 hash.
        /// Otherwise it returns every matching row from the model table, renamed after that table.
        /// </summary>
        public DataTable RecuperaEntidadeColabPelosDiscriminadores(Entidade novaEntidade)
        {
            try
            {
                if (string.IsNullOrEmpty(novaEntidade.HashDiscriminadores))
                    return null;

                if (novaEntidade.EntidadeModelo.Atributos.Count(x => x.Discriminador) == 0)
                    return null;
                
                // The stored hash is the MD5 of HashDiscriminadores, the same form that
                // InserirNaCBEntidade and AlterarEntidade write, so equal discriminator values
                // always give equal hashes.
                var hash = HashHelper.RetornaHashMD5(novaEntidade.HashDiscriminadores);
                var sqlCmd = $"SELECT * FROM cbentidades WHERE hash = '{hash}' and nometabela = '{novaEntidade.EntidadeModelo.NomeTabelaBanco}' ORDER BY id";
                var dtIdsEntidadesComOMesmoHASH = Helper.DataAdapter(sqlCmd, true).Tables[0];
                if (dtIdsEntidadesComOMesmoHASH.Rows.Count == 0) return null;

                // Several entities can share a hash, so all of their ids are collected; for ids 3
                // and 9 the second query reads "WHERE id IN (3,9)".
                var ids = new CommaDelimitedStringCollection();
                foreach (DataRow dr in dtIdsEntidadesComOMesmoHASH.Rows)
                {
                    ids.Add(dr["id"].ToString());
                }

                sqlCmd = $"SELECT * FROM {novaEntidade.EntidadeModelo.NomeTabelaBanco} WHERE id IN ({ids})";
                var dtEntidades = Helper.DataAdapter(sqlCmd, true).Tables[0];
                dtEntidades.TableName = novaEntidade.EntidadeModelo.NomeTabelaBanco;
                return dtEntidades;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes an entity's attribute row into its model table. entidade.IdBanco must already
        /// hold the id returned by InserirNaCBEntidade, because that id becomes the row's id column
        /// and ties the two tables together.
        /// </summary>
        public void InserirEntidadeNasTabelasEspecificas(Entidade entidade, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            try
            {
                var sql = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                (sql, parametros) = MontaScriptSQLInserirNovaEntidade(entidade);

                Helper.ExecuteNonQuery(sql, parametros, false);

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, entidade.IdColab, Lang.Label("Entidade"), Lang.Label("Inserir"), Lang.Label("Inserindo_Entidade_na_base_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, entidade.IdColab, Lang.Label("Entidade"), Lang.Label("Inserir"), Lang.Label("Inserindo_Entidade_na_base_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                throw;
            }
        }
        /// <summary>
        /// Builds the INSERT for a model table: the id first, then every model and standard
        /// attribute with a non-null value, then the fixed display columns. Null attributes are
        /// left out, so the database supplies those columns' defaults.
        /// </summary>
        private (string script, List<DBHelper.Parametro> parametros) MontaScriptSQLInserirNovaEntidade(Entidade entidade)
        {
            StringBuilder sql = new StringBuilder();
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            var listaCampos = new CommaDelimitedStringCollection();
            var listaParametros = new CommaDelimitedStringCollection();

            JObject jAtributos = entidade.GetJAtributos();

            // The id comes from entidade.IdBanco, so InserirNaCBEntidade must run first to assign
            // it.
            listaCampos.Add($"id");
            listaParametros.Add($":id");
            parametros.Add(new DBHelper.Parametro("id", entidade.IdBanco));


            var parser = new AtributoHelperGetParametros();
            parser.AplicarMascara = false;
            parser.RetornarComoString = false;

            foreach (AtributoModelo atributoModelo in entidade.EntidadeModelo.Atributos)
            {
                parser.AtributoModelo = atributoModelo;

                object valor = null;

                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.FotoIdentificacao:
                    case TipoDeDado.Arquivo:
                    case TipoDeDado.Digital:
                        {
                            // Photo, file and fingerprint attributes are read as strings and
                            // stored as their UTF-8 bytes. The flag is switched back right away so
                            // the following attributes are read raw again. GetValorAtributo must
                            // return a value for these types, because its result goes through
                            // ToString before encoding.
                            parser.RetornarComoString = true;
                            valor = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, parser).ToString());
                            parser.RetornarComoString = false;
                        }
                        break;
                    default:
                        {
                            valor = AtributoHelper.GetValorAtributo(jAtributos, parser);
                        }
                        break;
                }

                if (valor != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                    listaCampos.Add(atributoModelo.Nome);
                    listaParametros.Add($":{atributoModelo.Nome}");
                }
            }
            // Among the standard attributes only FotoIdentificacao receives the byte conversion;
            // the rest bind as returned.
            foreach (var atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, false))
            {
                parser.AtributoModelo = atributoPadrao;

                object valor = null;

                switch (atributoPadrao.Tipo)
                {
                    case TipoDeDado.FotoIdentificacao:
                        {
                            parser.RetornarComoString = true;
                            valor = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, parser).ToString());
                            parser.RetornarComoString = false;
                        }
                        break;
                    default:
                        {
                            valor = AtributoHelper.GetValorAtributo(jAtributos, parser);
                        }
                        break;
                }

                if (valor != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributoPadrao.Nome, valor));
                    listaCampos.Add(atributoPadrao.Nome);
                    listaParametros.Add($":{atributoPadrao.Nome}");
                }
            }
            listaCampos.Add("EtiquetaPersonalizada");
            listaParametros.Add($":EtiquetaPersonalizada");
            parametros.Add(new DBHelper.Parametro("EtiquetaPersonalizada", entidade.EtiquetaPersonalizada));
            listaCampos.Add("Icone");
            listaParametros.Add($":Icone");
            parametros.Add(new DBHelper.Parametro("Icone", entidade.Icone));
            // The display image is optional: when present it is saved as the UTF-8 bytes of its
            // JSON form, and when absent the column is left out of the INSERT.
            if (entidade.ImagemExibicao != null)
            {
                listaCampos.Add("ImagemExibicao");
                listaParametros.Add($":ImagemExibicao");
                parametros.Add(new DBHelper.Parametro("ImagemExibicao", Encoding.UTF8.GetBytes(entidade.ImagemExibicao.ToJObject().ToString())));
            }
            listaCampos.Add("idsbancostemporarios");
            listaParametros.Add(":idsbancostemporarios");
            parametros.Add(new DBHelper.Parametro("idsbancostemporarios", entidade.IdsBancosTemporarios));

            // For schema prefix "colab." and table "pessoa", this yields "INSERT INTO colab.pessoa
            // (id,...) VALUES (:id,...)".
            sql.AppendFormat("INSERT INTO {0}{1} ({2}) VALUES ({3})", Schema, entidade.EntidadeModelo.NomeTabelaBanco, listaCampos, listaParametros);

            return (sql.ToString(), parametros);
        }

        /// <summary>
        /// Registers an entity in cbentidades with its table name and discriminator hash, and
        /// writes the generated id into entidade.IdBanco for the model-table insert that follows.
        /// Any failure is rethrown as a plain Exception that keeps only the message.
        /// </summary>
        public void InserirNaCBEntidade(Entidade entidade)
        {
            try
            {
                string sql = string.Empty;
                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        {
                            // On Oracle the id comes from SEQUENCE_CBENTIDADES and returns through
                            // the :pIDRetorno output parameter, which is read from Helper.cmd and
                            // then disposed.
                            sql = $"INSERT INTO {Schema}cbentidades (ID, NOMETABELA, HASH) VALUES ({Schema}SEQUENCE_CBENTIDADES.NextVal, '{entidade.EntidadeModelo.NomeTabelaBanco}', '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}') RETURNING ID INTO :pIDRetorno";
                            var parametros = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output) };

                            Helper.ExecuteNonQuery(sql, parametros, false);
                            entidade.IdBanco = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                            Helper.cmd.Dispose();
                            break;
                        }
                    case BancoDeDados.MySQL:
                        {
                            sql = $"INSERT INTO {Schema}cbentidades (NOMETABELA, HASH) VALUES ('{entidade.EntidadeModelo.NomeTabelaBanco}', '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}') SELECT @@IDENTITY";
                            entidade.IdBanco = Convert.ToInt32(Helper.ExecuteScalar(sql, false));
                            break;
                        }
                    case BancoDeDados.Postgre:
                        {
                            // On PostgreSQL "returning id" makes the INSERT yield the generated id
                            // as a scalar.
                            sql = $"INSERT INTO {Schema}cbentidades (nometabela, hash) VALUES ('{entidade.EntidadeModelo.NomeTabelaBanco}', '{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}') returning id";
                            entidade.IdBanco = Convert.ToInt32(Helper.ExecuteScalar(sql, false));
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Searches a link model table with the same filter rules used for entities; the returned
        /// table is renamed after the link table and also carries the endpoint columns added by the
        /// joins.
        /// </summary>
        public DataSet RecuperaPelosAtributos(Ligacao ligacao)
        {
            try
            {
                string sql = string.Empty;
                var parametros = new List<DBHelper.Parametro>();

                (sql, parametros) = MontaScriptSQLBusca(ligacao);

                var data = Helper.DataAdapter(sql, parametros, true);
                data.Tables[0].TableName = ligacao.LigacaoModelo.NomeTabelaBanco;

                return data;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Builds the link search. The WHERE clause is assembled exactly as in the entity overload,
        /// using the link model's attributes and then the standard entity attributes. The SELECT
        /// differs: it also returns both endpoint entity ids and the table names of those entities.
        /// </summary>
        private (string script, List<DBHelper.Parametro> parametros) MontaScriptSQLBusca(Ligacao ligacao)
        {
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            CommaDelimitedStringCollection listaWhere = new CommaDelimitedStringCollection();
            JObject jAtributos = ligacao.GetJAtributos();

            var parser = new Caseboard.Entities.AtributoHelperGetParametros();
            parser.AplicarMascara = false;
            parser.RetornarComoString = false;

            foreach (AtributoModelo atributoModelo in ligacao.LigacaoModelo.Atributos)
            {
                parser.AtributoModelo = atributoModelo;
                object valor = Caseboard.Entities.AtributoHelper.GetValorAtributo(jAtributos, parser);

                if (valor != null)
                {
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Texto:
                        case TipoDeDado.Memorando:
                            {
                                switch (ConexaoColab.Tipo)
                                {
                                    case BancoDeDados.Oracle:
                                        {
                                            listaWhere.Add($"UPPER (a.{atributoModelo.Nome}) LIKE UPPER (:{atributoModelo.Nome})");
                                            break;
                                        }
                                    case BancoDeDados.MySQL:
                                    case BancoDeDados.Postgre:
                                        {
                                            listaWhere.Add($"UPPER (a.{atributoModelo.Nome}) LIKE UPPER (:{atributoModelo.Nome})");
                                            break;
                                        }
                                }

                                parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, $"%{valor}%"));
                            }
                            break;

                        case TipoDeDado.Lista:
                        case TipoDeDado.Data:
                        case TipoDeDado.Hora:
                            {
                                listaWhere.Add($"a.{atributoModelo.Nome}=:{atributoModelo.Nome}");
                                parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                            }
                            break;

                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.Valor:
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.NumeroLongo:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.SimNao:
                        case TipoDeDado.Identificador:
                            {
                                listaWhere.Add($"a.{atributoModelo.Nome} = :{atributoModelo.Nome}");
                                parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                            }
                            break;
                        default:
                            {
                                continue;
                            }
                    }
                }
            }
            foreach (var atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                parser.AtributoModelo = atributoPadrao;
                object valor = Caseboard.Entities.AtributoHelper.GetValorAtributo(jAtributos, parser);

                if (valor != null)
                {
                    switch (atributoPadrao.Tipo)
                    {
                        case TipoDeDado.Texto:
                        case TipoDeDado.Memorando:
                            {
                                switch (ConexaoColab.Tipo)
                                {
                                    case BancoDeDados.Oracle:
                                        {
                                            listaWhere.Add($"UPPER (a.{atributoPadrao.Nome}) LIKE UPPER (:{atributoPadrao.Nome})");
                                            break;
                                        }
                                    case BancoDeDados.MySQL:
                                    case BancoDeDados.Postgre:
                                        {
                                            listaWhere.Add($"UPPER (a.{atributoPadrao.Nome}) LIKE UPPER (:{atributoPadrao.Nome})");
                                            break;
                                        }

                                }
                                parametros.Add(new DBHelper.Parametro(atributoPadrao.Nome, $"%{valor}%"));
                            }
                            break;

                        case TipoDeDado.Lista:
                        case TipoDeDado.Data:
                        case TipoDeDado.Hora:
                            {
                                listaWhere.Add($"a.{atributoPadrao.Nome}=:{atributoPadrao.Nome}");
                                parametros.Add(new DBHelper.Parametro(atributoPadrao.Nome, valor));
                            }
                            break;

                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.Valor:
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.NumeroLongo:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.SimNao:
                        case TipoDeDado.Identificador:
                            {
                                listaWhere.Add($"a.{atributoPadrao.Nome} = :{atributoPadrao.Nome}");
                                parametros.Add(new DBHelper.Parametro(atributoPadrao.Nome, valor));
                            }
                            break;
                        default:
                            {
                                continue;
                            }
                    }
                }
            }

            var filtro = !string.IsNullOrEmpty(listaWhere.ToString()) ? listaWhere.ToString().Replace(",", " and ") : string.Empty;

            // cbligacoes shares its id with the link table and supplies entidadeaid and
            // entidadebid. Two joins on cbentidades then resolve the table name of each end, as
            // tabelaentidadea and tabelaentidadeb. LEFT joins keep a link row even when no
            // matching row exists, leaving those columns null.
            var strCmd = $"SELECT a.*, b.entidadeaid, b.entidadebid, c.nometabela as tabelaentidadea, d.nometabela as tabelaentidadeb FROM {Schema}{ligacao.LigacaoModelo.NomeTabelaBanco} a LEFT JOIN cbligacoes b ON a.id = b.id LEFT JOIN cbentidades c ON b.entidadeaid = c.id LEFT JOIN cbentidades d ON b.entidadebid = d.id ";

            if (!string.IsNullOrEmpty(filtro))
                strCmd += $" WHERE {filtro}";

            return (strCmd, parametros);
        }

        /// <summary>
        /// Returns all responses of a request with every column; the order is whatever the database
        /// produces.
        /// </summary>
        public DataTable GetRespostasRequisicaoColab(int requisicaoID)
        {
            try
            {
                var sql = $"SELECT * FROM {Schema}cbrespostas WHERE idrequisicao = {requisicaoID}";

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes several access keys with one statement and then writes one success entry per
        /// removed id. On failure a single error entry with no object id is written; there is no
        /// rollback here.
        /// </summary>
        public void ExcluirChavesColab(List<int> idsRemover, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            try
            {
                var sql = string.Empty;
                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
						// For ids [2, 5, 9] the statement ends with "WHERE id IN (2,5,9)"; the
						// MySQL branch joins an array of the same ids and produces the same text.
						sql = $"DELETE FROM {Schema}cbusuarios WHERE id IN ({string.Join(",", idsRemover)})";
                        break;
                    case BancoDeDados.MySQL:
                        sql = $"DELETE FROM {Schema}cbusuarios WHERE id IN ({string.Join(",", idsRemover.ToArray())})";
                        break;
                    case BancoDeDados.Postgre:
                        sql = $"DELETE FROM {Schema}cbusuarios WHERE id IN ({string.Join(",", idsRemover)})";
                        break;
                }
                Helper.ExecuteNonQuery(sql, true);
                foreach (var idremover in idsRemover)
                {
                    logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, idremover, Lang.Label("Chave_de_Acesso_Colab"), Lang.Label("Excluir"), Lang.Label("Excluindo_chave_de_acesso"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);
                }
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Chave_de_Acesso_Colab"), Lang.Label("Excluir"), Lang.Label("Excluindo_chave_de_acesso"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                throw;
            }
        }

        /// <summary>
        /// Stores each file as an attachment of a request, and of a response too when idResposta is
        /// non-zero. All files go in under one transaction, with one success audit entry per file;
        /// if any file fails, the error is logged and the whole batch is rolled back.
        /// </summary>
        public void InserirAnexosDaRequisicao(List<FileInfo> listaAnexos, int idRequisicao, int idResposta, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            Helper.TransacaoIniciar();
            try
            {
                var parametros = new List<DBHelper.Parametro>();

                var listaCampos = new CommaDelimitedStringCollection();
                var listaParametros = new CommaDelimitedStringCollection();
                var sql = string.Empty;
                foreach (var anexo in listaAnexos)
                {
                    // The using declaration closes each file at the end of its loop pass, after
                    // its bytes have been copied into the buffer.
                    using var fs = new FileStream(anexo.FullName, FileMode.Open, FileAccess.Read);

                    // The buffer is sized from FileInfo.Length, and the whole length is requested
                    // in a single Read call.
                    var bt = new Byte[anexo.Length];
                    fs.Read(bt, 0, (int)anexo.Length);

                    listaCampos.Clear();
                    listaParametros.Clear();
                    parametros.Clear();

                    listaCampos.Add("idrequisicao");
                    listaParametros.Add(":pidrequisicao");
                    parametros.Add(new DBHelper.Parametro("pidrequisicao", idRequisicao));
                    // An idResposta of 0 means the file belongs to the request itself, so the
                    // idresposta column is left out of the INSERT.
                    if (idResposta != 0)
                    {
                        listaCampos.Add("idresposta");
                        listaParametros.Add(":pidresposta");
                        parametros.Add(new DBHelper.Parametro("pidresposta", idResposta));
                    }
                    listaCampos.Add("nome");
                    listaParametros.Add(":pnome");
                    // The name is cut at the first dot, while Extension keeps everything from the
                    // last dot; for "relatorio.final.pdf" this stores nome "relatorio" and
                    // extensao ".pdf".
                    parametros.Add(new DBHelper.Parametro("pnome", anexo.Name.Split('.')[0]));

                    listaCampos.Add("extensao");
                    listaParametros.Add(":pextensao");
                    parametros.Add(new DBHelper.Parametro("pextensao", anexo.Extension));

                    listaCampos.Add("binario");
                    listaParametros.Add(":pbinario");
                    parametros.Add(new DBHelper.Parametro("pbinario", bt));

                    listaCampos.Add("datacriacao");
                    listaParametros.Add(":pdatacriacao");
                    parametros.Add(new DBHelper.Parametro("pdatacriacao", DateTime.Now));
                    switch (Helper.Provider)
                    {
                        case BancoDeDados.Oracle:
                            sql = $"INSERT INTO {Schema}cbanexos ({listaCampos.ToString()}) VALUES ({Schema}SEQUENCE_CBANEXOS.NextVal, {listaParametros.ToString()})";
                            break;
                        case BancoDeDados.MySQL:
                            sql = $"INSERT INTO {Schema}cbanexos ({listaCampos.ToString()}) VALUES ({listaParametros.ToString()})";
                            break;
                        case BancoDeDados.Postgre:
                            sql = $"INSERT INTO {Schema}cbanexos ({listaCampos.ToString()}) VALUES ({listaParametros.ToString()})";
                            break;
                    }
                    Helper.ExecuteNonQuery(sql, parametros, false);

                    logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Anexo"), Lang.Label("Inserir"), Lang.Label("Inserindo_anexo_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);
                }
                Helper.TransacaoCommit();
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Anexo"), Lang.Label("Inserir"), Lang.Label("Inserindo_anexo_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Deletes every response of a request in one statement. It opens no transaction itself, so
        /// the rollback on failure concerns a transaction the caller began on the same Helper.
        /// </summary>
        public void ExcluirRespostasColab(int requisicaoColabID, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            try
            {
                var sql = $"DELETE FROM {Schema}cbrespostas WHERE idrequisicao = {requisicaoColabID}";

                Helper.ExecuteNonQuery(sql, false);

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Resposta_Colab"), Lang.Label("Excluir"), Lang.Label("Excluindo_resposta_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Resposta_Colab"), Lang.Label("Excluir"), Lang.Label("Excluindo_resposta_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Deletes every attachment linked to a request, including those of its responses, because
        /// only idrequisicao is filtered; like the other bulk deletes it relies on the caller's
        /// transaction.
        /// </summary>
        public void ExcluirAnexosRequisicao(int requisicaoColabID, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            try
            {
                var sql = $"DELETE FROM {Schema}cbanexos WHERE idrequisicao = {requisicaoColabID}";
                Helper.ExecuteNonQuery(sql, false);
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Anexo"), Lang.Label("Excluir"), Lang.Label("Excluindo_anexos_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Anexo"), Lang.Label("Excluir"), Lang.Label("Excluindo_anexos_de_requisicao"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Deletes the request row, logs the deletion, and then removes the request's 'Requisicao'
        /// read markers. Its responses, attachments and relation rows are not touched here;
        /// ExcluirRespostasColab and ExcluirAnexosRequisicao handle the first two.
        /// </summary>
        public void ExcluirRequisicaoColab(int requisicaoColabID, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            try
            {
                var sql = $"DELETE FROM {Schema}cbrequisicoes WHERE id = {requisicaoColabID}";

                Helper.ExecuteNonQuery(sql, false);

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Requisicao_Colab"), Lang.Label("Excluir"), Lang.Label("Excluindo_requisicao_colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);

                sql = $"DELETE FROM {Schema}cbleitura WHERE objetoid = {requisicaoColabID} AND objetocolab = 'Requisicao'";

                Helper.ExecuteNonQuery(sql, false);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Requisicao_Colab"), Lang.Label("Excluir"), Lang.Label("Excluindo_requisicao_colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Adds one cbrelacaorequisicoes row per collaborator for a request inside one transaction,
        /// so either every relation is created or none is. An empty sequence just commits without
        /// writing.
        /// </summary>
        public void InserirRelacaoRequisicaoUsuario(IEnumerable<int> idsUsuarios, int idRequisicao)
        {
            Helper.TransacaoIniciar();

            try
            {
                var parametros = new List<DBHelper.Parametro>();

                var listaCampos = new CommaDelimitedStringCollection();
                var listaParametros = new CommaDelimitedStringCollection();
                var sql = string.Empty;
                foreach (var idUsuario in idsUsuarios)
                {
                    listaCampos.Clear();
                    listaParametros.Clear();
                    parametros.Clear();

                    listaCampos.Add("idcolaborador");
                    listaParametros.Add(":pidcolaborador");
                    parametros.Add(new DBHelper.Parametro("pidcolaborador", idUsuario));

                    listaCampos.Add("idrequisicao");
                    listaParametros.Add(":pidrequisicao");
                    parametros.Add(new DBHelper.Parametro("pidrequisicao", idRequisicao));
                    switch (Helper.Provider)
                    {
                        case BancoDeDados.Oracle:
                            sql = $"INSERT INTO {Schema}cbrelacaorequisicoes ({listaCampos.ToString()}) VALUES ({Schema}SEQUENCE_CBRELACAOREQUISICOES.NextVal, {listaParametros.ToString()})";
                            break;
                        case BancoDeDados.MySQL:
                            sql = $"INSERT INTO {Schema}cbrelacaorequisicoes ({listaCampos.ToString()}) VALUES ({listaParametros.ToString()})";
                            break;
                        case BancoDeDados.Postgre:
                            sql = $"INSERT INTO {Schema}cbrelacaorequisicoes ({listaCampos.ToString()}) VALUES ({listaParametros.ToString()})";
                            break;
                    }
                    Helper.ExecuteNonQuery(sql, parametros, false);
                }
                Helper.TransacaoCommit();
            }
            catch
            {
                Helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Loads one entity by id from its model table and turns the row into an Entidade using the
        /// model's first icon. It throws when the id is missing, because of Rows[0], or when the
        /// model has no icons, because of First().
        /// </summary>
        public Entidade RecuperarEntidadePeloID(EntidadeModelo entidadeModelo, int idEntidade, int usuarioColabID)
        {
            var sql = $"SELECT * FROM {entidadeModelo.NomeTabelaBanco} WHERE id = {idEntidade}";

            var dtEntidade = Helper.DataAdapter(sql, true).Tables[0];
            return EntidadeHelper.CriarEntidade(entidadeModelo, usuarioColabID, dtEntidade.Rows[0], entidadeModelo.Icones.First());
        }
        /// <summary>
        /// Updates an entity's model row and then refreshes its MD5 hash in cbentidades, so a later
        /// discriminator lookup matches the new values. No transaction is opened here.
        /// </summary>
        public void AlterarEntidade(Entidade entidade, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            try
            {
                var sql = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                (sql, parametros) = MontaScriptSQLAlterarEntidade(entidade, ConexaoColab);

                Helper.ExecuteNonQuery(sql, parametros, false);

                sql = $"UPDATE {Schema}cbentidades SET hash='{HashHelper.RetornaHashMD5(entidade.HashDiscriminadores)}' WHERE id={entidade.IdBanco}";

                Helper.ExecuteNonQuery(sql, false);

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, entidade.IdColab, Lang.Label("Entidade"), Lang.Label("Alterar"), Lang.Label("Alterando_entidade_na_base_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, entidade.IdColab, Lang.Label("Entidade"), Lang.Label("Alterar"), Lang.Label("Alterando_entidade_na_base_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                throw;
            }
        }
        /// <summary>
        /// Builds the UPDATE for an entity. Unlike the insert, every model attribute is written: a
        /// null value or one whose text is empty is sent as DBNull, which clears the column.
        /// Standard attributes are written only when they have a value. The fixed display columns
        /// come last, and the row is matched by IdBanco.
        /// </summary>
        private (string script, List<DBHelper.Parametro> parametros) MontaScriptSQLAlterarEntidade(Entidade entidade, Conexao conexaoColab)
        {
            StringBuilder sql = new StringBuilder();
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            CommaDelimitedStringCollection listaAtributosUpdate = new CommaDelimitedStringCollection();

            JObject jAtributos = entidade.GetJAtributos();

            var parser = new AtributoHelperGetParametros();
            parser.AplicarMascara = false;
            parser.RetornarComoString = false;

            foreach (AtributoModelo atributoModelo in entidade.EntidadeModelo.Atributos)
            {
                parser.AtributoModelo = atributoModelo;

                object valor = null;

                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.FotoIdentificacao:
                    case TipoDeDado.Arquivo:
                    case TipoDeDado.Digital:
                        {
                            parser.RetornarComoString = true;
                            // File-type values become byte arrays, whose ToString gives the type
                            // name rather than an empty string, so the empty check below never
                            // turns them into DBNull.
                            valor = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, parser).ToString());
                            parser.RetornarComoString = false;
                        }
                        break;
                    default:
                        {
                            valor = AtributoHelper.GetValorAtributo(jAtributos, parser);
                        }
                        break;
                }

                if (valor != null)
                {
                    // For an attribute "apelido" holding "", the statement gets "apelido=:apelido"
                    // bound to DBNull, so the stored value is removed rather than kept.
                    if (valor.ToString() == "")
                    {
                        parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, DBNull.Value));
                    }
                    else
                    {
                        parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                    }
                    listaAtributosUpdate.Add($"{atributoModelo.Nome}=:{atributoModelo.Nome}");
                }
                else
                {
                    parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, DBNull.Value));
                    listaAtributosUpdate.Add($"{atributoModelo.Nome}=:{atributoModelo.Nome}");
                }
            }
            foreach (var atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, false))
            {
                parser.AtributoModelo = atributoPadrao;

                object valor = null;

                switch (atributoPadrao.Tipo)
                {
                    case TipoDeDado.FotoIdentificacao:
                        {
                            parser.RetornarComoString = true;
                            valor = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, parser).ToString());
                            parser.RetornarComoString = false;
                        }
                        break;
                    default:
                        {
                            valor = AtributoHelper.GetValorAtributo(jAtributos, parser);
                        }
                        break;
                }

                if (valor != null)
                {

                    parametros.Add(new DBHelper.Parametro(atributoPadrao.Nome, valor));
                    listaAtributosUpdate.Add($"{atributoPadrao.Nome}=:{atributoPadrao.Nome}");
                }
            }
            listaAtributosUpdate.Add($"EtiquetaPersonalizada =:EtiquetaPersonalizada");
            parametros.Add(new DBHelper.Parametro("EtiquetaPersonalizada", entidade.EtiquetaPersonalizada));
            listaAtributosUpdate.Add($"IdsBancosTemporarios =:IdsBancosTemporarios");
            parametros.Add(new DBHelper.Parametro("IdsBancosTemporarios", entidade.IdsBancosTemporarios));
            listaAtributosUpdate.Add($"Icone =:Icone");
            parametros.Add(new DBHelper.Parametro("Icone", entidade.Icone));


            // The display image is only overwritten when one is present; otherwise the stored
            // image stays as it is.
            if (entidade.ImagemExibicao != null)
            {
                listaAtributosUpdate.Add($"ImagemExibicao =:ImagemExibicao");
                parametros.Add(new DBHelper.Parametro("ImagemExibicao", Encoding.UTF8.GetBytes(entidade.ImagemExibicao.ToJObject().ToString())));
            }

            parametros.Add(new DBHelper.Parametro("id", entidade.IdBanco));

            // The table name is qualified from the passed connection: schema "colab" and table
            // "pessoa" give "colab.pessoa", and with no schema the bare table name is used.
            var schema = !string.IsNullOrEmpty(conexaoColab.Schema) ? conexaoColab.Schema + "." + entidade.EntidadeModelo.NomeTabelaBanco : entidade.EntidadeModelo.NomeTabelaBanco;

            sql.AppendFormat("UPDATE {0} SET {1} WHERE id =:id", schema, listaAtributosUpdate);

            return (sql.ToString(), parametros);
        }

        /// <summary>
        /// Reads the cbligacoes rows for the given ids together with the matching link-table
        /// columns. The id text is normalised by ListaDeIds first, so a list such as "5, 12"
        /// becomes "5,12" before it enters the SQL.
        /// </summary>
        public DataTable RecuperaLigacaoPelosIDs(LigacaoModelo ligacaoModelo, string idsLigacao, Usuario usuarioLogado)
        {
            try
            {
                string sql = $"SELECT a.*, b.* FROM {Schema}cbligacoes a LEFT JOIN {Schema}{ligacaoModelo.NomeTabelaBanco} b ON a.id = b.id WHERE a.id in ({ListaDeIds(idsLigacao)})";

                DataTable data = Helper.DataAdapter(sql, true).Tables[0];
                return data;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Finds stored links whose discriminator hash matches the given link. It normally returns
        /// null when the link has no discriminator text or its model has no discriminator
        /// attribute. Passing HashSomentePelasEntidadeAB as true skips both of those early exits,
        /// so the lookup runs even then.
        /// </summary>
        public DataSet RecuperaLigacaoPelosDiscriminadores(Ligacao ligacao, bool HashSomentePelasEntidadeAB = false)
        {
            if (string.IsNullOrEmpty(ligacao.HashDiscriminadores) && !HashSomentePelasEntidadeAB)
                return null;
            
            if (ligacao.LigacaoModelo.Atributos.Count(atr => atr.Discriminador) == 0 && !HashSomentePelasEntidadeAB)
                return null;

            string hash = HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores);
            try
            {

                // The connection is opened explicitly before the two queries run.
                Helper.ConexaoAbrir();

                StringBuilder ssql = new StringBuilder();
                ssql.AppendFormat("SELECT * FROM {0}cbligacoes WHERE hash = '{1}' and nometabela ='{2}' ORDER BY id", Schema, hash, ligacao.LigacaoModelo.NomeTabelaBanco);

				DataTable dtIdsLigacoesComOMesmoHASH = Helper.DataAdapter(ssql.ToString(), true).Tables[0];
                if (dtIdsLigacoesComOMesmoHASH.Rows.Count == 0) return null;

                CommaDelimitedStringCollection ids = new CommaDelimitedStringCollection();
                foreach (DataRow dr in dtIdsLigacoesComOMesmoHASH.Rows)
                {
                    ids.Add(dr["id"].ToString());
                }

                DataSet dsRetorno = new DataSet();
                // The ids of every link with the same hash are fed into the same joined SELECT
                // used by the link search, so the rows also carry both endpoint ids and their
                // table names.
                var sqlCmd = $"SELECT a.*, b.entidadeaid, b.entidadebid, c.nometabela as tabelaentidadea, d.nometabela as tabelaentidadeb FROM {Schema}{ligacao.LigacaoModelo.NomeTabelaBanco} a LEFT JOIN cbligacoes b ON a.id = b.id LEFT JOIN cbentidades c ON b.entidadeaid = c.id LEFT JOIN cbentidades d ON b.entidadebid = d.id WHERE a.id IN ({ids}) ";
                var dtLigacoes = Helper.DataAdapter(sqlCmd, true).Tables[0];
                dtLigacoes.TableName = ligacao.LigacaoModelo.NomeTabelaBanco;
                // A copy of the table is added, because a DataTable can belong to only one DataSet
                // at a time.
                dsRetorno.Tables.Add(dtLigacoes.Copy());


                return dsRetorno;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Registers a link in cbligacoes with its table name, both endpoint entity ids and its
        /// discriminator hash, and writes the generated id into ligacao.IdBanco. Both EntidadeA and
        /// EntidadeB must already have their IdBanco set.
        /// </summary>
        public void InserirNaCBLigacoes(Ligacao ligacao)
        {
            try
            {
                string sql = string.Empty;
                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        {
                            // On Oracle the id comes from CBLIGACOES_ID_SEQ and returns through
                            // the :pIDRetorno output parameter, which is read from Helper.cmd
                            // before that command is disposed.
                            sql = $"INSERT INTO {Schema}CBLIGACOES(ID, NOMETABELA, ENTIDADEAID, ENTIDADEBID, HASH) VALUES (CBLIGACOES_ID_SEQ.NextVal, '{ligacao.LigacaoModelo.NomeTabelaBanco}', '{ligacao.EntidadeA.IdBanco}', {ligacao.EntidadeB.IdBanco}, '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}') RETURNING ID INTO :pIDRetorno";

                            var parametros = new List<DBHelper.Parametro>() { new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output) };
                            Helper.ExecuteNonQuery(sql, parametros, false, false);
                            ligacao.IdBanco = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                            Helper.cmd.Dispose();

						break;
                        }
                    case BancoDeDados.MySQL:
                        {
                             sql = $"INSERT INTO {Schema}cbligacoes(nometabela, entidadeaid, entidadebid, hash) VALUES ('{ligacao.LigacaoModelo.NomeTabelaBanco}', '{ligacao.EntidadeA.IdBanco}', {ligacao.EntidadeB.IdBanco}, '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}')  SELECT @@IDENTITY";
                            ligacao.IdBanco = Convert.ToInt32(Helper.ExecuteScalar(sql, false));
                            break;
                        }
                    case BancoDeDados.Postgre:
                        {
                            // On PostgreSQL "returning id" makes the INSERT yield the new id as a
                            // scalar.
                            sql = $"INSERT INTO {Schema}cbligacoes(nometabela, entidadeaid, entidadebid, hash) VALUES ('{ligacao.LigacaoModelo.NomeTabelaBanco}', {ligacao.EntidadeA.IdBanco}, {ligacao.EntidadeB.IdBanco}, '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}') returning id";
                            ligacao.IdBanco = Convert.ToInt32(Helper.ExecuteScalar(sql, false));
                            break;
                        }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Updates the link's model row and then rewrites its hash and both endpoints in
        /// cbligacoes, so a link moved to other entities is found under its new ends. Failures are
        /// rethrown as a plain Exception carrying only the message.
        /// </summary>
        public void AlterarLigacao(Ligacao ligacaoColab, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            try
            {
                var sql = string.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                (sql, parametros) = MontaScriptSQLAlterarLigacao(ligacaoColab);

                Helper.ExecuteNonQuery(sql, parametros, false);

                sql = $"UPDATE {Schema}cbligacoes SET hash='{HashHelper.RetornaHashMD5(ligacaoColab.HashDiscriminadores)}', entidadeaid = {ligacaoColab.EntidadeA.IdBanco}, entidadebid={ligacaoColab.EntidadeB.IdBanco} WHERE id={ligacaoColab.IdBanco}";

                Helper.ExecuteNonQuery(sql, false);

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, ligacaoColab.IdColab, Lang.Label("Ligacao"), Lang.Label("Alterar"), Lang.Label("Alterando_ligacao_na_base_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, ligacaoColab.IdColab, Lang.Label("Ligacao"), Lang.Label("Alterar"), Lang.Label("Alterando_ligacao_na_base_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Builds the UPDATE for a link. Only attributes with a value enter the SET list, so null
        /// attributes keep their stored values, and EtiquetaPersonalizada is always written. Unlike
        /// the entity version, no attribute is converted to bytes here.
        /// </summary>
        private (string script, List<DBHelper.Parametro> parametros) MontaScriptSQLAlterarLigacao(Ligacao ligacao)
        {
            StringBuilder sql = new StringBuilder();
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            CommaDelimitedStringCollection listaAtributosUpdate = new CommaDelimitedStringCollection();

            JObject jAtributos = ligacao.GetJAtributos();

            var parser = new AtributoHelperGetParametros();
            parser.AplicarMascara = false;
            parser.RetornarComoString = false;

            foreach (AtributoModelo atributoModelo in ligacao.LigacaoModelo.Atributos)
            {
                parser.AtributoModelo = atributoModelo;
                object valor = AtributoHelper.GetValorAtributo(jAtributos, parser);

                if (valor != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                    listaAtributosUpdate.Add($"{atributoModelo.Nome}=:{atributoModelo.Nome}");
                }
            }
            foreach (var atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, false))
            {
                parser.AtributoModelo = atributoPadrao;
                object valor = AtributoHelper.GetValorAtributo(jAtributos, parser);

                if (valor != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributoPadrao.Nome, valor));
                    listaAtributosUpdate.Add($"{atributoPadrao.Nome}=:{atributoPadrao.Nome}");
                }

            }
            parametros.Add(new DBHelper.Parametro("EtiquetaPersonalizada", ligacao.EtiquetaPersonalizada));
            listaAtributosUpdate.Add($"EtiquetaPersonalizada=:EtiquetaPersonalizada");

            parametros.Add(new DBHelper.Parametro("id", ligacao.IdBanco));

            sql.AppendFormat("UPDATE {0}{1} SET {2} WHERE id =:id", Schema, ligacao.LigacaoModelo.NomeTabelaBanco, listaAtributosUpdate.ToString());

            return (sql.ToString(), parametros);
        }

        /// <summary>
        /// Inserts the link's attribute row only when its model names a table. Models without a
        /// table get no insert and no audit entry, and the row in cbligacoes stands alone.
        /// </summary>
        public void InserirLigacaoNasTabelasEspecificas(Ligacao ligacao, Usuario usuario, string ipMaquina)
        {
            LogDAL logDAL = new LogDAL(Helper);
            try
            {

                var sql = string.Empty;

                if (!string.IsNullOrEmpty(ligacao.LigacaoModelo.NomeTabelaBanco))
                {
                    sql = string.Empty;
                    List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

                    (sql, parametros) = MontaScriptSQLInserirNovaLigacao(ligacao);
                    Helper.ExecuteNonQuery(sql, parametros, false);

                    logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, ligacao.IdColab, Lang.Label("Ligacao"), Lang.Label("Inserir"), Lang.Label("Inserindo_ligacao_na_base_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);
                }
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, ligacao.IdColab, Lang.Label("Ligacao"), Lang.Label("Inserir"), Lang.Label("Inserindo_ligacao_na_base_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Builds the INSERT for a link table, with ligacao.IdBanco as the id so the row lines up
        /// with cbligacoes. Photo attributes are skipped, file attributes are stored as UTF-8
        /// bytes, and null values are left out. The standard attributes come from the link set
        /// rather than the entity set.
        /// </summary>
        private (string script, List<DBHelper.Parametro> parametros) MontaScriptSQLInserirNovaLigacao(Ligacao ligacao)
        {
            var listaCampos = new CommaDelimitedStringCollection();
            var listaParametros = new CommaDelimitedStringCollection();
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            JObject jAtributos = ligacao.GetJAtributos();

            listaCampos.Add($"id");
            listaParametros.Add($":id");
            parametros.Add(new DBHelper.Parametro("id", ligacao.IdBanco));

            var parser = new AtributoHelperGetParametros();
            parser.AplicarMascara = false;
            parser.RetornarComoString = false;

            foreach (AtributoModelo atributoModelo in ligacao.LigacaoModelo.Atributos)
            {
                parser.AtributoModelo = atributoModelo;

                object valor = null;

                switch (atributoModelo.Tipo)
                {
                    case TipoDeDado.FotoIdentificacao:
                        {
                            // A FotoIdentificacao attribute is never written into a link table,
                            // whatever its value.
                            continue;
                        }

                    case TipoDeDado.Arquivo:
                        {
                            parser.RetornarComoString = true;
                            valor = Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, parser).ToString());
                            parser.RetornarComoString = false;
                        }
                        break;
                    default:
                        {
                            valor = AtributoHelper.GetValorAtributo(jAtributos, parser);
                        }
                        break;
                }

                if (valor != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributoModelo.Nome, valor));
                    listaCampos.Add(atributoModelo.Nome);
                    listaParametros.Add($":{atributoModelo.Nome}");
                }
            }
            foreach (var atributoPadrao in AtributoHelper.GetAtributosPadraoLigacao(true, false))
            {
                parser.AtributoModelo = atributoPadrao;

                object valor = AtributoHelper.GetValorAtributo(jAtributos, parser);

                if (valor != null)
                {
                    parametros.Add(new DBHelper.Parametro(atributoPadrao.Nome, valor));
                    listaCampos.Add(atributoPadrao.Nome);
                    listaParametros.Add($":{atributoPadrao.Nome}");
                }
            }

            var script = $"INSERT INTO {Schema}{ligacao.LigacaoModelo.NomeTabelaBanco} ({listaCampos}) VALUES ({listaParametros})";

            return (script, parametros);
        }

        /// <summary>
        /// Insere uma nova requisição no banco de dados Colab
        /// <returns>ID da requisição gerado</returns>
        /// </summary>
        /// <param name="requisicao"></param>
        /// <param name="ipMaquina"></param>
        /// <param name="usuario"></param>
        public int InserirRequisicaoColab(RequisicaoColab requisicao, Usuario usuario, string ipMaquina)
        {
            // The transaction opens before the try, so the rollback in the catch always has a
            // transaction to act on.
            LogDAL logDAL = new LogDAL(Helper);
            Helper.TransacaoIniciar();

            try
            {
                var parametros = new List<DBHelper.Parametro>();

                var listaCampos = new CommaDelimitedStringCollection();
                var listaParametros = new CommaDelimitedStringCollection();

                listaCampos.Add("usuariocolabid");
                listaParametros.Add(":pusuariocolabid");
                parametros.Add(new DBHelper.Parametro("pusuariocolabid", requisicao.UsuarioColabID));

                listaCampos.Add("pesquisavisual");
                listaParametros.Add(":ppesquisavisual");
                // The visual search is stored as the binary content of the request's
                // PesquisaVisual.
                parametros.Add(new DBHelper.Parametro("ppesquisavisual", requisicao.PesquisaVisual.ArquivoBinario));

                listaCampos.Add("nome");
                listaParametros.Add(":pnome");
                parametros.Add(new DBHelper.Parametro("pnome", requisicao.Nome));

                listaCampos.Add("descricao");
                listaParametros.Add(":pdescricao");
                parametros.Add(new DBHelper.Parametro("pdescricao", requisicao.Descricao));

                listaCampos.Add("status");
                listaParametros.Add(":pstatus");
                parametros.Add(new DBHelper.Parametro("pstatus", Convert.ToInt32(requisicao.Status)));

                listaCampos.Add("datacriacao");
	 			listaParametros.Add(":pdatacriacao");
                parametros.Add(new DBHelper.Parametro("pdatacriacao", requisicao.DataCriacao));

                var sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        {
                            // Oracle assigns the id from SEQUENCE_CBREQUISICOES and returns it
                            // through :pIDRetorno, which is read from Helper.cmd before that
                            // command is disposed.
                            sql = $"INSERT INTO {Schema}cbrequisicoes ({listaCampos.ToString()}) VALUES ({Schema}SEQUENCE_CBREQUISICOES.NextVal, {listaParametros.ToString()}) RETURNING ID INTO :pIDRetorno";
                            parametros.Add(new DBHelper.Parametro("pIDRETORNO", 0, ParameterDirection.Output));
                            Helper.ExecuteNonQuery(sql, parametros, false);
                            requisicao.ID = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                            Helper.cmd.Dispose();
                            break;
                        }
                    case BancoDeDados.MySQL:
                        {
                            sql = $"INSERT INTO {Schema}cbrequisicoes ({listaCampos.ToString()}) VALUES ({listaParametros.ToString()}) SELECT @@IDENTITY";
                            requisicao.ID = Convert.ToInt32(Helper.ExecuteScalar(sql, parametros, true));
                            break;
                        }
                    case BancoDeDados.Postgre:
                        {
                            sql = $"INSERT INTO {Schema}cbrequisicoes ({listaCampos.ToString()}) VALUES ({listaParametros.ToString()}) returning id";
                            requisicao.ID = Convert.ToInt32(Helper.ExecuteScalar(sql, parametros, true));
                            break;

                        }
                }

                Helper.TransacaoCommit();

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, requisicao.ID, Lang.Label("Requisicao_Colab"), Lang.Label("Inserir"), Lang.Label("Inserindo_requisicao_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Sucesso"), ipMaquina, string.Empty, true);

                return requisicao.ID;
            }
            catch (Exception ex)
            {
                // The error entry uses whatever ID the request object holds at that moment, since
                // a failed insert may never have assigned one.
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, requisicao.ID, Lang.Label("Requisicao_Colab"), Lang.Label("Inserir"), Lang.Label("Inserindo_requisicao_Colab"), Convert.ToInt32(Ferramenta.Log), Lang.Label("Erro"), ipMaquina, ex.Message, true);
                Helper.TransacaoRollback();
                throw;
            }
        }
        #endregion
        
        /// <summary>
        /// Returns every partner row, ordered by name.
        /// </summary>
        public DataTable GetListaParceirosColab()
        {
            try
            {
                var sql = $"SELECT * FROM {Schema}cbparceiros ORDER BY nome";

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists the requests a user created or takes part in, limited to relation rows whose
        /// visualizar flag is set. The inner join produces one row per matching relation row, so a
        /// request created by user 5 with visible collaborators 7 and 8 appears twice for user 5.
        /// The columns of both tables are returned.
        /// </summary>
        public DataTable GetRequisicoesDoUsuarioColab(int usuarioColabID)
        {
            try
            {
                var sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle and MySQL test the flag with 1 and PostgreSQL with TRUE; apart
                        // from that the three statements are the same.
                        sql = $"SELECT * FROM {Schema}cbrequisicoes a INNER JOIN {Schema}cbrelacaorequisicoes b ON b.idrequisicao = a.id WHERE (a.usuariocolabid = {usuarioColabID} OR b.idcolaborador = {usuarioColabID}) AND b.visualizar = 1 ORDER BY a.nome";
                        break;
                    case BancoDeDados.MySQL:
                        sql = $"SELECT * FROM {Schema}cbrequisicoes a INNER JOIN {Schema}cbrelacaorequisicoes b ON b.idrequisicao = a.id WHERE (a.usuariocolabid = {usuarioColabID} OR b.idcolaborador = {usuarioColabID}) AND b.visualizar = 1 ORDER BY a.nome";
                        break;
                    case BancoDeDados.Postgre:
                        sql = $"SELECT * FROM {Schema}cbrequisicoes a INNER JOIN {Schema}cbrelacaorequisicoes b ON b.idrequisicao = a.id WHERE (a.usuariocolabid = {usuarioColabID} OR b.idcolaborador = {usuarioColabID}) AND b.visualizar = TRUE ORDER BY a.nome";
                        break;

                }

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the given SQL text as it is and returns its first table. On Oracle the session
        /// comparison settings are changed first, so text comparisons in that query follow them.
        /// </summary>
        public DataTable ExecutarPesquisaVisual(string instrucaoSQL, Usuario usuarioLogado)
        {
            try
            {
                if (Helper.Provider == BancoDeDados.Oracle)
                {
                    VariaveisAmbienteOracle();
                }

                return Helper.DataAdapter(instrucaoSQL, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads several entities of one model by id and turns each row into an Entidade using the
        /// model's first icon and the Colab model's name. Ids pass through ListaDeIds before they
        /// reach the SQL.
        /// </summary>
        public List<Entidade> RecuperarEntidadesPelosIDs(EntidadeModelo entidadeModelo, string idsEntidade, Modelo modeloColab, Usuario usuarioLogado)
        {
            var sql = $"SELECT * FROM {entidadeModelo.NomeTabelaBanco} WHERE id in ({ListaDeIds(idsEntidade)})";

            var dtEntidade = Helper.DataAdapter(sql, true).Tables[0];
            return EntidadeHelper.CriarEntidades(entidadeModelo, usuarioLogado.UsuarioID, dtEntidade, entidadeModelo.Icones.First(), true, modeloColab.Nome).ToList();
        }

        /// <summary>
        /// Parses each comma-separated part as a long and joins the results back with commas. Blank
        /// parts are dropped and spaces trimmed, so " 5, ,12" becomes "5,12". A part that is not an
        /// integer throws FormatException, one out of range throws OverflowException, and an empty
        /// input yields an empty string.
        /// </summary>
        private static string ListaDeIds(string ids)
        {
            return string.Join(",", ids.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(id => long.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// NLS_COMP=linguistic makes Oracle comparisons follow NLS_SORT. The second NLS_SORT
        /// statement replaces the first, so the session ends with BINARY_AI, which ignores both
        /// case and accents.
        /// </summary>
        private void VariaveisAmbienteOracle()
        {
            Helper.ExecuteNonQuery("ALTER SESSION SET NLS_COMP=linguistic", true);
            Helper.ExecuteNonQuery("ALTER SESSION SET NLS_SORT=BINARY_CI", true);
            Helper.ExecuteNonQuery("ALTER SESSION SET NLS_SORT=BINARY_AI", true);
        }
        #endregion



        #region IDisposable Members
        /// <summary>
        /// Clears the connection reference; Helper is not disposed here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only ConexaoColab is set to null; no database resource is released by this method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            ConexaoColab = null;
        }
        #endregion
    }
}
