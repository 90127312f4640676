/*
 * Persists and reads the workflow's structural data on Oracle, MySQL, PostgreSQL and Teradata:
 * structure folders, flow-diagram tasks with their consumed and produced documents, teams (actors)
 * and their members, document types, and stored case flows. Each method creates its own DBHelper
 * on ConexaoAnalise and prefixes table names with the value from GetSchema. It then switches on
 * the provider to choose table-name case, placeholder style (':' or '@') and how a generated ID
 * comes back. Inserts build column, placeholder and parameter lists in step and write the new ID
 * back into the entity passed in. Task insertion drives document insertion, which builds each
 * document's SQL through a shared builder.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text.RegularExpressions;

namespace _solrezo.Caseboard.DAL
{
    public partial class WorkFlowDAL
    {
        #region PASTAS DE ESTRUTURA DO WORKFLOW

        /// <summary>
        /// Inserts one structure folder (parent ID and name) and returns its new ID, which is also
        /// stored in pasta.ID. On any exception pasta.ID is reset to 0, the transaction is rolled
        /// back and the exception is rethrown. If the provider matches no case, no SQL runs, the
        /// empty transaction is committed and pasta.ID is returned unchanged.
        /// </summary>
        public int InserirPastaDeEstrutura(PastaEstrutura pasta)
        {
            // The helper and its transaction are created outside the try so the catch block can
            // reach the same helper to roll back.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                string schema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
                // Campos and Valores are kept in step: the n-th column pairs with the n-th
                // placeholder, and each placeholder without its ':' equals a parameter name.
                // CommaDelimitedStringCollection.ToString joins items with commas, giving
                // "id_pasta_pai,nome" and ":pid_pasta_pai,:pnome".
                CommaDelimitedStringCollection Campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection Valores = new CommaDelimitedStringCollection();

                Campos.Add("id_pasta_pai");
                Valores.Add(":pid_pasta_pai");
                lstParam.Add(new DBHelper.Parametro("pid_pasta_pai", pasta.PastaPaiID));

                Campos.Add("nome");
                Valores.Add(":pnome");
                lstParam.Add(new DBHelper.Parametro("pnome", pasta.Nome));

                string sqlComando = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle takes the ID from the sequence's Nextval and returns it through
                        // the output parameter pIDRetorno. The value is read from Helper.cmd (the
                        // class member, not the local helper) before that command is disposed.
                        sqlComando = string.Format("INSERT INTO {0}CBWORKFLOW_PASTAS (ID, {1}) VALUES ({0}SEQUENCE_CBWORKFLOW_PASTAS.Nextval, {2}) RETURNING ID INTO :pIDRetorno", schema, Campos.ToString(), Valores.ToString());
                        lstParam.Add(new DBHelper.Parametro("pIDRetorno", 0, System.Data.ParameterDirection.Output));
                        Helper.ExecuteNonQuery(sqlComando, lstParam);
                        pasta.ID = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                        Helper.cmd.Dispose();
                        break;

                    case BancoDeDados.MySQL:
                        // MySQL uses '@' placeholders, so ':' is replaced in both lists, turning
                        // ":pid_pasta_pai,:pnome" into "@pid_pasta_pai,@pnome". The trailing
                        // SELECT makes the generated identity the scalar result.
                        sqlComando = string.Format("INSERT INTO {0}cbworkflow_pastas ({1}) VALUES ({2}); SELECT @@IDENTITY", schema, Campos.ToString().Replace(':', '@'), Valores.ToString().Replace(':', '@'));
                        pasta.ID = Convert.ToInt32(helper.ExecuteScalar(sqlComando, lstParam, true));
                        break;

                    case BancoDeDados.Postgre:
                        // PostgreSQL keeps the ':' placeholders and gets the new ID as the scalar
                        // result of the RETURNING clause.
                        sqlComando = string.Format("INSERT INTO {0}cbworkflow_pastas ({1}) VALUES ({2}) returning id", schema, Campos.ToString(), Valores.ToString());
                        pasta.ID = Convert.ToInt32(helper.ExecuteScalar(sqlComando, lstParam, true));
                        break;

                    case BancoDeDados.Teradata:
                        // Teradata follows the MySQL shape: '@' placeholders and a second
                        // statement whose result is read as the new ID.
                        sqlComando = string.Format("INSERT INTO {0}cbworkflow_pastas ({1}) VALUES ({2}); SELECT LAST_INSERT_ID();", schema, Campos.ToString().Replace(':', '@'), Valores.ToString().Replace(':', '@'));
                        pasta.ID = Convert.ToInt32(helper.ExecuteScalar(sqlComando, lstParam, true));
                        break;
                }

                helper.TransacaoCommit();

                return pasta.ID;
            }
            catch
            {
                pasta.ID = 0;
                helper.TransacaoRollback();
                throw;
            }
        }

        #endregion PASTAS DE ESTRUTURA DO WORKFLOW

        #region TAREFAS DO DIAGRAMA DE FLUXO

        /// <summary>
        /// Inserts every task of a flow model in list order, tagging each row with idModelo. For
        /// each task it then inserts the consumed and produced documents against the ID the
        /// database gave that task. An empty list inserts nothing. An exception rolls back the
        /// helper's transaction and is rethrown.
        /// </summary>
        public void InserirTarefasWorkFlow(List<TarefaWorkFlow> tarefasWorkFlow, int idModelo)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                string schema = ConexaoAnalise.GetSchema();

                foreach (var tarefa in tarefasWorkFlow)
                {
                    List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
                    CommaDelimitedStringCollection Campos = new CommaDelimitedStringCollection();
                    CommaDelimitedStringCollection Valores = new CommaDelimitedStringCollection();
                    Campos.Add("nome");
                    Valores.Add(":pnome");
                    lstParam.Add(new DBHelper.Parametro("pnome", tarefa.Nome));
                    Campos.Add("descricao");
                    Valores.Add(":pdescricao");
                    lstParam.Add(new DBHelper.Parametro("pdescricao", tarefa.Descricao));
                    Campos.Add("tipo");
                    Valores.Add(":ptipo");
                    // The task type is stored as its enum member name (ToString), whereas the
                    // actor type further down is stored as an integer.
                    lstParam.Add(new DBHelper.Parametro("ptipo", tarefa.TipoTarefa.ToString()));
                    Campos.Add("id_equipe");
                    Valores.Add(":pid_equipe");
                    lstParam.Add(new DBHelper.Parametro("pid_equipe", tarefa.IdAtor));
                    Campos.Add("pastaid");
                    Valores.Add(":ppastaid");
                    lstParam.Add(new DBHelper.Parametro("ppastaid", tarefa.PastaID));
                    Campos.Add("id_modelo");
                    Valores.Add(":pid_modelo");
                    lstParam.Add(new DBHelper.Parametro("pid_modelo", idModelo));
                    Campos.Add("prazo");
                    Valores.Add(":pprazo");
                    lstParam.Add(new DBHelper.Parametro("pprazo", tarefa.PrazoTarefa));
                    Campos.Add("usuarioidcriacao");
                    Valores.Add(":pusuarioidcriacao");
                    lstParam.Add(new DBHelper.Parametro("pusuarioidcriacao", tarefa.UsuarioIdCriacao));
                    Campos.Add("datacriacao");
                    Valores.Add(":pdatacriacao");
                    lstParam.Add(new DBHelper.Parametro("pdatacriacao", tarefa.DataCriacao));

                    string sqlComando = string.Empty;
                    // Stays 0 when the provider matches none of the cases below.
                    int idInseridoBanco = 0;

                    switch (helper.Provider)
                    {
                        case BancoDeDados.Oracle:
                            sqlComando = string.Format("INSERT INTO {0}CBNODE_WORKFLOW (ID, {1}) VALUES ({0}SEQUENCE_CBNODE_WORKFLOW.Nextval, {2}) RETURNING ID INTO :pIDRetorno", schema, Campos.ToString(), Valores.ToString());
                            lstParam.Add(new DBHelper.Parametro("pIDRetorno", 0, System.Data.ParameterDirection.Output));
                            Helper.ExecuteNonQuery(sqlComando, lstParam);
                            idInseridoBanco = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                            Helper.cmd.Dispose();
                            break;

                        case BancoDeDados.MySQL:
                            sqlComando = string.Format("INSERT INTO {0}cbnode_workflow ({1}) VALUES ({2}); SELECT @@IDENTITY", schema, Campos.ToString().Replace(':', '@'), Valores.ToString().Replace(':', '@'));
                            idInseridoBanco = Convert.ToInt32(helper.ExecuteScalar(sqlComando, lstParam, true));
                            break;

                        case BancoDeDados.Postgre:
                            sqlComando = string.Format("INSERT INTO {0}cbnode_workflow ({1}) VALUES ({2}) returning id", schema, Campos.ToString(), Valores.ToString());
                            idInseridoBanco = Convert.ToInt32(helper.ExecuteScalar(sqlComando, lstParam, true));
                            break;

                        case BancoDeDados.Teradata:
                            sqlComando = string.Format("INSERT INTO {0}cbnode_workflow ({1}) VALUES ({2}); SELECT LAST_INSERT_ID();", schema, Campos.ToString().Replace(':', '@'), Valores.ToString().Replace(':', '@'));
                            idInseridoBanco = Convert.ToInt32(helper.ExecuteScalar(sqlComando, lstParam, true));
                            break;
                    }

                    // The commit sits inside the loop, so it runs once per task and before that
                    // task's documents are written by InserirDocumentosWorkFlow, which opens its
                    // own helper and transaction.
                    helper.TransacaoCommit();

                    // idInseridoBanco becomes the id_node of every document row written for this
                    // task.
                    InserirDocumentosWorkFlow(idInseridoBanco, tarefa.DocumentosConsumidos, tarefa.DocumentosProduzidos);
                }
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        #endregion TAREFAS DO DIAGRAMA DE FLUXO

        #region DOCUMENTOS WORKFLOW

        /// <summary>
        /// Inserts the consumed documents and then the produced ones for the task row idBanco, all
        /// through one helper. A null list is skipped. Both lists go through the same builder, so
        /// the columns it sets carry no marker of which list a document came from. Any exception
        /// triggers a rollback and is rethrown.
        /// </summary>
        private void InserirDocumentosWorkFlow(int idBanco, List<DocumentoWorkFlow> documentosConsumidos, List<DocumentoWorkFlow> documentosProduzidos)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {

                if (documentosConsumidos != null)
                {
                    foreach (var documento in documentosConsumidos)
                    {
                        List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();


                        string sqlComando = string.Empty;
                        (sqlComando, lstParam) = MontarScriptSQLInserirDocumento(documento, idBanco, helper.Provider);

                        helper.ExecuteNonQuery(sqlComando, lstParam, true);

                        helper.TransacaoCommit();
                    }
                }

                if (documentosProduzidos != null)
                {
                    foreach (var documento in documentosProduzidos)
                    {
                        List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();

                        string sqlComando = string.Empty;
                        (sqlComando, lstParam) = MontarScriptSQLInserirDocumento(documento, idBanco, helper.Provider);

                        helper.ExecuteNonQuery(sqlComando, lstParam, true);

                        helper.TransacaoCommit();
                    }
                }
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Builds, without executing, the INSERT for one document row and returns it as a (sql,
        /// parameters) tuple. Placeholders are written with ':' and switched to '@' only for MySQL
        /// and Teradata. Oracle draws the ID from SEQUENCE_CBDOCS_NODE, while the other providers
        /// leave out the ID column; no generated ID is read back. An unknown provider yields an
        /// empty SQL string.
        /// </summary>
        private (string, List<DBHelper.Parametro>) MontarScriptSQLInserirDocumento(DocumentoWorkFlow documento, int idBanco, BancoDeDados provider)
        {
            List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
            string schema = ConexaoAnalise.GetSchema();

            CommaDelimitedStringCollection Campos = new CommaDelimitedStringCollection();
            CommaDelimitedStringCollection Valores = new CommaDelimitedStringCollection();
            Campos.Add("nome");
            Valores.Add(":pnome");
            lstParam.Add(new DBHelper.Parametro("pnome", documento.Nome));
            Campos.Add("descricao");
            Valores.Add(":pdescricao");
            lstParam.Add(new DBHelper.Parametro("pdescricao", documento.Descricao));
            Campos.Add("id_node");
            Valores.Add(":pid_node");
            // id_node ties the document to the task row whose database ID the caller passes as
            // idBanco.
            lstParam.Add(new DBHelper.Parametro("pid_node", idBanco));
            Campos.Add("id_tipo_doc");
            Valores.Add(":pid_tipo_doc");
            lstParam.Add(new DBHelper.Parametro("pid_tipo_doc", documento.IdTipoDocumento));
            Campos.Add("quantidade");
            Valores.Add(":pquantidade");
            lstParam.Add(new DBHelper.Parametro("pquantidade", documento.Quantidade));
            Campos.Add("pastaid");
            Valores.Add(":ppastaid");

            string sqlComando = string.Empty;

            switch (provider)
            {
                case BancoDeDados.Oracle:
                    sqlComando = string.Format("INSERT INTO {0}CBDOCS_NODE (ID, {1}) VALUES ({0}SEQUENCE_CBDOCS_NODE.Nextval, {2})", schema, Campos.ToString(), Valores.ToString());
                    break;

                case BancoDeDados.MySQL:
                case BancoDeDados.Teradata:
                    sqlComando = string.Format("INSERT INTO {0}cbdocs_node ({1}) VALUES ({2})", schema, Campos.ToString().Replace(':', '@'), Valores.ToString().Replace(':', '@'));
                    break;

                case BancoDeDados.Postgre:
                    sqlComando = string.Format("INSERT INTO {0}cbdocs_node ({1}) VALUES ({2})", schema, Campos.ToString(), Valores.ToString());
                    break;
            }
            return (sqlComando, lstParam);
        }

        #endregion DOCUMENTOS WORKFLOW

        #region ATORES - EQUIPES DE TRABALHO

        /// <summary>
        /// Inserts a team (actor) with name, description and type, and stores the generated ID in
        /// ator.IdBanco. On failure IdBanco is reset to 0, the transaction is rolled back and the
        /// exception is rethrown.
        /// </summary>
        public void InserirAtorWorkFlow(EquipeWorkFlow ator)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                string schema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection Campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection Valores = new CommaDelimitedStringCollection();
                Campos.Add("nome");
                Valores.Add(":pnome");
                lstParam.Add(new DBHelper.Parametro("pnome", ator.Nome));
                Campos.Add("descricao");
                Valores.Add(":pdescricao");
                lstParam.Add(new DBHelper.Parametro("pdescricao", ator.Descricao));
                Campos.Add("tipo");
                Valores.Add(":ptipo");
                // The type is written as its integer value; an enum member whose value is 2 is
                // stored as 2.
                lstParam.Add(new DBHelper.Parametro("ptipo", Convert.ToInt32(ator.Tipo)));

                string sqlComando = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sqlComando += string.Format("INSERT INTO {0}CBEQUIPE_WORKFLOW (ID, {1}) VALUES ({0}SEQUENCE_CBEQUIPE_WORKFLOW.Nextval, {2}) RETURNING ID INTO :pIDRetorno", schema, Campos.ToString(), Valores.ToString());
                        lstParam.Add(new DBHelper.Parametro("pIDRetorno", 0, System.Data.ParameterDirection.Output));
                        Helper.ExecuteNonQuery(sqlComando, lstParam, true);
                        ator.IdBanco = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                        Helper.cmd.Dispose();
                        break;

                    case BancoDeDados.MySQL:
                        // Only the placeholder list is converted here. The Replace applied to the
                        // whole command before execution converts any ':' left in the text, so the
                        // placeholders reach MySQL as "@pnome,@pdescricao,@ptipo".
                        sqlComando += string.Format("INSERT INTO {0}cbequipe_workflow ({1}) VALUES ({2}); SELECT @@IDENTITY", schema, Campos.ToString(), Valores.ToString().Replace(':', '@'));
                        ator.IdBanco = Convert.ToInt32(helper.ExecuteScalar(sqlComando.Replace(':', '@'), lstParam, true));
                        break;

                    case BancoDeDados.Postgre:
                        sqlComando += string.Format("INSERT INTO {0}cbequipe_workflow ({1}) VALUES ({2}) returning id", schema, Campos.ToString(), Valores.ToString());
                        ator.IdBanco = Convert.ToInt32(helper.ExecuteScalar(sqlComando, lstParam, true));
                        break;

                    case BancoDeDados.Teradata:
                        sqlComando += string.Format("INSERT INTO {0}cbequipe_workflow ({1}) VALUES ({2}); SELECT LAST_INSERT_ID();", schema, Campos.ToString(), Valores.ToString().Replace(':', '@'));
                        ator.IdBanco = Convert.ToInt32(helper.ExecuteScalar(sqlComando.Replace(':', '@'), lstParam, true));
                        break;
                }

                helper.TransacaoCommit();
            }
            catch
            {
                ator.IdBanco = 0;
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Deletes every member row of the team identified by ator.IdBanco and commits at once. The
        /// ID is formatted directly into the SQL text rather than bound. Exceptions are rethrown
        /// unchanged.
        /// </summary>
        public void ExcluirIntegrantes(EquipeWorkFlow ator)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                helper.TransacaoIniciar();

                string schema = ConexaoAnalise.GetSchema();

                string sqlComando = string.Format("DELETE FROM {0}CBINTEGRANTES_WORKFLOW WHERE id_ator = {1}", schema, ator.IdBanco);

                helper.ExecuteNonQuery(sqlComando, true);
                helper.TransacaoCommit();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces a team's members: it deletes all rows for ator.IdBanco, commits, and then calls
        /// InserirIntegrantes to write the members carried by ator. The delete is committed before
        /// InserirIntegrantes runs, so the two steps are not one transaction.
        /// </summary>
        public void AlterarIntegrantes(EquipeWorkFlow ator)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                helper.TransacaoIniciar();

                string schema = ConexaoAnalise.GetSchema();

                string sqlComando = string.Format("DELETE FROM {0}CBINTEGRANTES_WORKFLOW WHERE id_ator = {1}", schema, ator.IdBanco);

                helper.ExecuteNonQuery(sqlComando, true);
                helper.TransacaoCommit();

                InserirIntegrantes(ator);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Updates the name, description and type of the team row whose id equals ator.IdBanco. The
        /// SET pairs are built in one collection, "nome=:nome,descricao=:descricao,tipo=:tipo", and
        /// ':' is switched to '@' for MySQL and Teradata. Parameter names here have no 'p' prefix.
        /// A failure rolls back and rethrows.
        /// </summary>
        public void AlterarAtorWorkFlow(EquipeWorkFlow ator)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                string schema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection Campos = new CommaDelimitedStringCollection();
                Campos.Add("nome=:nome");
                lstParam.Add(new DBHelper.Parametro("nome", ator.Nome));
                Campos.Add("descricao=:descricao");
                lstParam.Add(new DBHelper.Parametro("descricao", ator.Descricao));
                Campos.Add("tipo=:tipo");
                lstParam.Add(new DBHelper.Parametro("tipo", Convert.ToInt32(ator.Tipo)));

                string sqlUpdate = string.Empty;
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sqlUpdate += string.Format("UPDATE {0}CBEQUIPE_WORKFLOW SET {1} WHERE id = {2}", schema, Campos.ToString(), ator.IdBanco);
                        break;

                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sqlUpdate += string.Format("UPDATE {0}cbequipe_workflow  SET {1} WHERE id = {2}", schema, Campos.ToString().Replace(':', '@'), ator.IdBanco);
                        break;

                    case BancoDeDados.Postgre:
                        sqlUpdate += string.Format("UPDATE {0}cbequipe_workflow  SET {1} WHERE id = {2}", schema, Campos.ToString(), ator.IdBanco);
                        break;
                }

                helper.ExecuteNonQuery(sqlUpdate, lstParam, true);
                helper.TransacaoCommit();
            }
            catch
            {
                helper.TransacaoRollback();
                throw;
            }
        }

        #endregion ATORES - EQUIPES DE TRABALHO


        /// <summary>
        /// Returns the stored binary flow of case idCaso, reading only the row whose subfluxo
        /// column is 0 (false on PostgreSQL). No transaction is opened, since the method only
        /// reads.
        /// </summary>
        public byte[] GetFluxoDoCaso(int idCaso)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sqlText = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sqlText += string.Format("SELECT fluxocaso FROM {0}CBWORKFLOW_FLUXOCASO WHERE idcaso = {1} AND subfluxo = 0", schema, idCaso);
                        break;

                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        sqlText += string.Format("SELECT fluxocaso FROM {0}cbworkflow_fluxocaso WHERE idcaso = {1} AND subfluxo = 0", schema, idCaso);
                        break;

                    case BancoDeDados.Postgre:
                        // PostgreSQL stores subfluxo as a boolean, so it is compared with false
                        // instead of 0.
                        sqlText += string.Format("SELECT fluxocaso FROM {0}cbworkflow_fluxocaso WHERE idcaso = {1} AND subfluxo = false", schema, idCaso);
                        break;
                }

                // The scalar is cast directly to byte[]. A null result gives a null array, while
                // any non-array value makes the cast throw InvalidCastException.
                byte[] fluxo = (byte[])helper.ExecuteScalar(sqlText, true);

                return fluxo;
            }
            catch
            {
                throw;
            }
        }

        //retorna os gestores que possuem caso
        public DataTable GetCasosWorkFlow(string nomeTabela, string atributoGestor)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);

                string schema = ConexaoAnalise.GetSchema();

                // Table and column names cannot be bound as parameters, so both are checked with
                // IdentificadorValido before being formatted into the SQL. An invalid name throws
                // ArgumentException, which the catch rethrows.
                if (!IdentificadorValido(nomeTabela) || !IdentificadorValido(atributoGestor))
                    throw new ArgumentException("Identificador inválido.");

                // Selects every row of the named table whose flag column equals the provider's
                // literal for true, taken from BancoDeDadosHelper for Helper.Provider. For
                // example, nomeTabela "casos" and atributoGestor "gestor" give SELECT * FROM
                // (schema)casos WHERE gestor = (that literal).
                string sql = string.Format("SELECT * FROM {0}{1} WHERE {2} = {3}", schema, nomeTabela, atributoGestor, BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, true));
                DataTable tbResultado = helper.DataAdapter(sql, true).Tables[0];

                return tbResultado;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Accepts a letter or underscore followed only by letters, digits or underscores.
        /// "tb_caso1" passes, while "1caso", "caso-x", "a.b", "x y", null and the empty string
        /// fail. Because the pattern has no dot, a schema-qualified name is rejected.
        /// </summary>
        private static bool IdentificadorValido(string nome)
        {
            return !string.IsNullOrEmpty(nome) && Regex.IsMatch(nome, @"^[A-Za-z_][A-Za-z0-9_]*$");
        }

        /// <summary>
        /// Returns all member rows of team idAtor sorted by nome. idAtor is formatted into the SQL
        /// text as an integer.
        /// </summary>
        public DataTable GetListaDeIntegrantesDoAtor(int idAtor)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sqlSelect = string.Empty;

                switch (helper.Provider)
                {
                    // Oracle uses upper-case table names; the other three providers share one
                    // lower-case statement.
                    case BancoDeDados.Oracle:
                        sqlSelect += string.Format("SELECT * FROM {0}CBINTEGRANTES_WORKFLOW WHERE id_ator = {1} ORDER BY nome", schema, idAtor);
                        break;

                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.Teradata:
                        sqlSelect += string.Format("SELECT * FROM {0}cbintegrantes_workflow WHERE id_ator = {1} ORDER BY nome", schema, idAtor);
                        break;
                }

                DataTable tbResultado = helper.DataAdapter(sqlSelect, true).Tables[0];

                return tbResultado;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns every member row of every team, sorted by nome, with no filter.
        /// </summary>
        public DataTable GetListaDeIntegrantes()
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sqlSelect = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sqlSelect += string.Format("SELECT * FROM {0}CBINTEGRANTES_WORKFLOW ORDER BY nome", schema);
                        break;

                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.Teradata:
                        sqlSelect += string.Format("SELECT * FROM {0}cbintegrantes_workflow ORDER BY nome", schema);
                        break;
                }

                DataTable tbResultado = helper.DataAdapter(sqlSelect, true).Tables[0];

                return tbResultado;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns all teams (actors) sorted by nome.
        /// </summary>
        public DataTable GetListaDeAtoresWorkFLow()
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sqlSelect = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sqlSelect += string.Format("SELECT * FROM {0}CBEQUIPE_WORKFLOW ORDER BY nome", schema);
                        break;

                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.Teradata:
                        sqlSelect += string.Format("SELECT * FROM {0}cbequipe_workflow ORDER BY nome", schema);
                        break;
                }

                DataTable tbResultado = helper.DataAdapter(sqlSelect, true).Tables[0];

                return tbResultado;
            }
            catch
            {
                throw;
            }
        }

        #region DOCUMENTO

        /// <summary>
        /// Inserts a document type (type text and extension) and stores its generated ID in
        /// tipo.IdBanco. On failure IdBanco is reset to 0, the transaction is rolled back and the
        /// exception is rethrown. Unlike the other inserts, placeholders and parameter names carry
        /// their prefix: '@' for MySQL and ':' for every other provider.
        /// </summary>
        public void InserirTipoDeDocumento(TipoDeDocumento tipo)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                string schema = ConexaoAnalise.GetSchema();

                List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection Campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection Valores = new CommaDelimitedStringCollection();
                Campos.Add("tipo");
                Valores.Add(helper.Provider == BancoDeDados.MySQL ? "@ptipo" : ":ptipo");
                // The parameter name uses the same text as the placeholder added to Valores just
                // above, for example "@ptipo" on MySQL and ":ptipo" elsewhere.
                lstParam.Add(new DBHelper.Parametro(helper.Provider == BancoDeDados.MySQL ? "@ptipo" : ":ptipo", tipo.Tipo));
                Campos.Add("extensao");
                Valores.Add(helper.Provider == BancoDeDados.MySQL ? "@pextensao" : ":pextensao");
                lstParam.Add(new DBHelper.Parametro(helper.Provider == BancoDeDados.MySQL ? "@pextensao" : ":pextensao", tipo.Extensao));

                string sqlComando = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sqlComando += string.Format("INSERT INTO {0}CBDOCS_WORKFLOW (ID, {1}) VALUES ({0}SEQUENCE_CBDOCS_WORKFLOW.Nextval, {2}) RETURNING ID INTO :pIDRetorno", schema, Campos.ToString(), Valores.ToString());
                        lstParam.Add(new DBHelper.Parametro("pIDRetorno", 0, System.Data.ParameterDirection.Output));
                        Helper.ExecuteNonQuery(sqlComando, lstParam, true);
                        tipo.IdBanco = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                        Helper.cmd.Dispose();
                        break;

                    case BancoDeDados.MySQL:
                        sqlComando += string.Format("INSERT INTO {0}cbdocs_workflow ({1}) VALUES ({2}); SELECT @@IDENTITY", schema, Campos.ToString(), Valores.ToString());
                        // On MySQL the placeholders already start with '@', so this Replace only
                        // touches any other ':' in the command.
                        tipo.IdBanco = Convert.ToInt32(helper.ExecuteScalar(sqlComando.Replace(':', '@'), lstParam, true));
                        break;

                    case BancoDeDados.Postgre:
                        sqlComando += string.Format("INSERT INTO {0}cbdocs_workflow ({1}) VALUES ({2}) returning id", schema, Campos.ToString(), Valores.ToString());
                        tipo.IdBanco = Convert.ToInt32(helper.ExecuteScalar(sqlComando, lstParam, true));
                        break;

                    case BancoDeDados.Teradata:
                        sqlComando += string.Format("INSERT INTO {0}cbdocs_workflow ({1}) VALUES ({2}); SELECT LAST_INSERT_ID();", schema, Campos.ToString(), Valores.ToString());
                        tipo.IdBanco = Convert.ToInt32(helper.ExecuteScalar(sqlComando.Replace(':', '@'), lstParam, true));
                        break;
                }
                helper.TransacaoCommit();
            }
            catch
            {
                tipo.IdBanco = 0;
                helper.TransacaoRollback();
                throw;
            }
        }

        /// <summary>
        /// Returns all document types sorted by tipo.
        /// </summary>
        public DataTable GetListaDeTiposDeDocumento()
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sqlSelect = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sqlSelect += string.Format("SELECT * FROM {0}CBDOCS_WORKFLOW ORDER BY tipo", schema);
                        break;

                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.Teradata:
                        sqlSelect += string.Format("SELECT * FROM {0}cbdocs_workflow ORDER BY tipo", schema);
                        break;
                }

                DataTable tbResultado = helper.DataAdapter(sqlSelect, true).Tables[0];

                return tbResultado;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Returns the extension stored for document type idTipo. The scalar is turned into text
        /// with ToString, so a null scalar would throw NullReferenceException.
        /// </summary>
        public string GetTipoDeDocumento(int idTipo)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                string schema = ConexaoAnalise.GetSchema();
                string sqlSelect = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sqlSelect += string.Format("SELECT extensao FROM {0}CBDOCS_WORKFLOW WHERE id = {1}", schema, idTipo);
                        break;

                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.Teradata:
                        sqlSelect += string.Format("SELECT extensao FROM {0}cbdocs_workflow WHERE id = {1}", schema, idTipo);
                        break;
                }

                string extensao = helper.ExecuteScalar(sqlSelect, true).ToString();

                return extensao;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reports whether the workflow tables have the sub-flow columns: subfluxo and idsubfluxo
        /// in cbworkflow_fluxocaso, and definicaosubfluxo and idmodelosubfluxo in
        /// cbworkflow_processos. Each column is looked up in INFORMATION_SCHEMA.COLUMNS, and the
        /// first one not found returns false. Oracle and any unlisted provider skip both checks and
        /// get true.
        /// </summary>
        public bool VerificarIntegridadeDaEstruturaDeBanco()
        {
            try
            {
                string sql = string.Empty;
                // TABLE_SCHEMA is compared with the name from GetSchemaPadraoDoBanco, not with the
                // GetSchema prefix used by the other methods.
                string schema = ConexaoAnalise.GetSchemaPadraoDoBanco();
                string table = "cbworkflow_fluxocaso";

                // Uses the class-level Helper rather than a new DBHelper and opens no transaction,
                // since the checks only read metadata.
                switch (this.Helper.Provider)
                {
                    case BancoDeDados.Oracle:

                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                    case BancoDeDados.Postgre:

                        //VERIFICA SE A TABELA POSSUI AS COLUNAS
                        /*
                         subfluxo
                         idsubfluxo
                         */
                        sql = $"SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = '{schema}' AND TABLE_NAME = '{table}' AND COLUMN_NAME = 'subfluxo'";
                        // Zero rows means the column is not listed for that schema and table, so
                        // the check stops and returns false.
                        if (this.Helper.DataAdapter(sql, true).Tables[0].Rows.Count == 0)
                        {
                            return false;
                        }

                        sql = $"SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = '{schema}' AND TABLE_NAME = '{table}' AND COLUMN_NAME = 'idsubfluxo'";
                        if (this.Helper.DataAdapter(sql, true).Tables[0].Rows.Count == 0)
                        {
                            return false;
                        }

                        break;
                    default:
                        break;
                }

                 // The same variables are reused for the second table; sql is rebuilt for each of
                 // its two column queries.
                 table = "cbworkflow_processos";

                switch (this.Helper.Provider)
                {
                    case BancoDeDados.Oracle:

                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                    case BancoDeDados.Postgre:

                        //VERIFICA SE A TABELA POSSUI AS COLUNAS
                        /*
                         definicaosubfluxo
                         idmodelosubfluxo
                         */
                        sql = $"SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = '{schema}' AND TABLE_NAME = '{table}' AND COLUMN_NAME = 'definicaosubfluxo'";
                        if (this.Helper.DataAdapter(sql, true).Tables[0].Rows.Count == 0)
                        {
                            return false;
                        }

                        sql = $"SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = '{schema}' AND TABLE_NAME = '{table}' AND COLUMN_NAME = 'idmodelosubfluxo'";
                        // The last check; passing it means all four columns were found and the
                        // method falls through to return true.
                        if (this.Helper.DataAdapter(sql, true).Tables[0].Rows.Count == 0)
                        {
                            return false;
                        }

                        break;
                    default:
                        break;
                }

                return true;
            }
            catch
            {
                throw;
            }
        }
        #endregion DOCUMENTO
    }
}
