/*
 * Stores and reads the records tied to telephone operations: linked cases, involved entities and
 * their parent links, imported entities and calls, a status history, and per-user folders that
 * hold operations. Each method builds one SQL statement, often picking table names, ID handling
 * and parameter markers by the provider that DBHelper reports, and runs it through that helper.
 * Schema is read once at construction and prefixed verbatim to every table name. The three methods
 * that insert case links, involvement and child links open a fresh DBHelper and transaction per
 * call, while every other method uses the shared Helper property. Status reads depend on status
 * inserts being appended, and GetOperacaoTelefonicas relies on the segmentation subquery built by
 * the constructor that receives a user.
 */
using _solrezo.Caseboard.Entities;

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.DAL
{
    public class OperacaoTelefonicaDAL
    {
        /// <summary>
        /// Source of the analysis server connection; left null by the DBHelper constructor, which
        /// makes ConexaoAnalise fall back to Helper.
        /// </summary>
        public ConexaoCaseboard Conexoes { get; set; }
        /// <summary>
        /// Connection the whole class works against: the analysis server connection of Conexoes
        /// when Conexoes is set, otherwise the connection Helper already holds, as for an instance
        /// built from a DBHelper.
        /// </summary>
        public Conexao ConexaoAnalise
        {
            get
            {
                if (Conexoes == null)
                    return Helper.Conexao;
                return Conexoes?.ConexaoServidorAnalise;
            }
        }
        /// <summary>
        /// Shared helper used by every method except the three inserts that create their own;
        /// InserirPasta also reads its last command (cmd) to collect an Oracle output parameter.
        /// </summary>
        public DBHelper Helper { get; set; }
        /// <summary>
        /// Read from the connection in the constructor and concatenated directly in front of each
        /// table name with no separator added, so it must already carry whatever the provider needs
        /// between schema and table.
        /// </summary>
        private string Schema { get; set; }

        /// <summary>
        /// Subquery text listing the entity IDs hidden from the user's groups (rows with
        /// naovisualizar true); GetOperacaoTelefonicas embeds it inside NOT IN. It is only built
        /// when a Usuario is passed to the first constructor.
        /// </summary>
        private string SegmentacaoEntidade { get; set; }

        /// <summary>
        /// Conexoes must be assigned before Helper is created, because ConexaoAnalise reads it;
        /// with Conexoes unset the getter would fall back to Helper, which is still null at that
        /// point.
        /// </summary>
        public OperacaoTelefonicaDAL(ConexaoCaseboard conexao, Usuario usuario = null)
        {
            Conexoes = conexao;
            Helper = new DBHelper(ConexaoAnalise);
            Schema = ConexaoAnalise.GetSchema();
            if (usuario != null)
            {
                // Group IDs are joined with commas straight into the SQL, so groups 3 and 7 give
                // grupoid IN(3,7). The true literal comes from BancoDeDadosHelper so it matches
                // the provider's boolean representation.
                string grupos = string.Join(",", usuario.GruposUsuarioPertence);
                SegmentacaoEntidade = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                                      $"WHERE grupoid IN({grupos}) AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, true)}";
            }
        }

        /// <summary>
        /// Builds on an existing helper: Conexoes stays null so ConexaoAnalise resolves to
        /// helper.Conexao, and SegmentacaoEntidade stays unset.
        /// </summary>
        public OperacaoTelefonicaDAL(DBHelper helper)
        {
            Helper = helper;
            Schema = helper.Conexao.GetSchema();
        }

        /// <summary>
        /// Records that a case is linked to an operation. A separate DBHelper and transaction are
        /// created for this single insert, independent of the shared Helper; on failure the
        /// transaction is rolled back and the exception rethrown.
        /// </summary>
        public void InserirCasoVinculado(int operacaoid, int casoid, TipoEnvolvimento tipo)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                List<DBHelper.Parametro> pms = new List<DBHelper.Parametro>();
                // Columns and placeholders are collected side by side so the Nth column lines up
                // with the Nth marker; ToString joins each collection with commas, giving
                // "operacaoid,casoid" and ":poperacaoid,:pcasoid".
                CommaDelimitedStringCollection campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection valores = new CommaDelimitedStringCollection();

                campos.Add("operacaoid");
                valores.Add(":poperacaoid");
                pms.Add(new DBHelper.Parametro("poperacaoid", operacaoid));

                campos.Add("casoid");
                valores.Add(":pcasoid");
                pms.Add(new DBHelper.Parametro("pcasoid", casoid));

                string sql = string.Empty;

                // Oracle supplies the ID from a sequence, while the other providers omit the ID
                // column. SQL Server and MySQL use @ markers, so only the values list has its
                // colons swapped, turning ":poperacaoid" into "@poperacaoid" while the parameter
                // names themselves carry no prefix.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("INSERT INTO {0}CBOPERACOESTEL_CASORELACIONADO    (ID, {1}) VALUES (SEQUENCE_CBOPERACOES_CASORELACIONADO, {2})", Schema, campos.ToString(), valores.ToString());
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServerProvider:
                        sql = string.Format("INSERT INTO {0}cboperacoestel_casorelacionado ({1}) VALUES ({2})", Schema, campos.ToString(), valores.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Postgre:
                        sql = string.Format("INSERT INTO {0}cboperacoestel_casorelacionado ({1}) VALUES ({2})", Schema, campos.ToString(), valores.ToString());
                        break;
                }

                // The insert runs on the local helper, and the commit is reached only if it
                // succeeds.
                helper.ExecuteNonQuery(sql, pms);
                helper.TransacaoCommit(false);
            }
            catch
            {
                helper.TransacaoRollback(false);
                throw;
            }
        }

        /// <summary>
        /// Adds an entity to an operation together with its involvement type, using the same
        /// per-call helper and transaction pattern as InserirCasoVinculado.
        /// </summary>
        public void InserirEnvolvimentoDoCaso(int operacaoid, int entidadeId, TipoEnvolvimento tipo)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                List<DBHelper.Parametro> pms = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection valores = new CommaDelimitedStringCollection();

                campos.Add("operacaoid");
                valores.Add(":poperacaoid");
                pms.Add(new DBHelper.Parametro("poperacaoid", operacaoid));

                campos.Add("entidadeid");
                valores.Add(":pentidadeid");
                pms.Add(new DBHelper.Parametro("pentidadeid", entidadeId));

                campos.Add("tipoenvolvimento");
                valores.Add(":ptipoenvolvimento");
                // The enum is stored as its integer value; GetEnvolvimentoDoCaso and
                // AlterarEnvolvimentoEntidade compare against and write that same integer form.
                pms.Add(new DBHelper.Parametro("ptipoenvolvimento", Convert.ToInt32(tipo)));

                string sql = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("INSERT INTO {0}CBOPERACOESTEL_ENVOLVIMENTO (ID, {1}) VALUES (SEQUENCE_CBOPERACOES_ENVOLVIMENTO, {2})", Schema, campos.ToString(), valores.ToString());
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServerProvider:
                        sql = string.Format("INSERT INTO {0}cboperacoestel_envolvimento ({1}) VALUES ({2})", Schema, campos.ToString(), valores.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Postgre:
                        sql = string.Format("INSERT INTO {0}cboperacoestel_envolvimento ({1}) VALUES ({2})", Schema, campos.ToString(), valores.ToString());
                        break;
                }

                helper.ExecuteNonQuery(sql, pms);
                helper.TransacaoCommit(false);
            }
            catch
            {
                helper.TransacaoRollback(false);
                throw;
            }
        }

        /// <summary>
        /// Stores a parent link between two entities of an operation. entidadeRelacaoid holds the
        /// parent: AlterarAlvosEnvolvidosFilho writes entidadePaiID into it, and
        /// GetEntidadeIdRelacao looks children up by it.
        /// </summary>
        public void InserirAlvosEnvolvidosFilho(int operacaoid, int entidadeId, int entidadeRelacionada)
        {
            DBHelper helper = new DBHelper(ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                List<DBHelper.Parametro> pms = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection valores = new CommaDelimitedStringCollection();

                campos.Add("operacaoid");
                valores.Add(":poperacaoid");
                pms.Add(new DBHelper.Parametro("poperacaoid", operacaoid));

                campos.Add("entidadeid");
                valores.Add(":pentidadeid");
                pms.Add(new DBHelper.Parametro("pentidadeid", entidadeId));

                campos.Add("entidadeRelacaoid");
                valores.Add(":pentidadeRelacaoid");
                pms.Add(new DBHelper.Parametro("pentidadeRelacaoid", entidadeRelacionada));

                string sql = string.Empty;

                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("INSERT INTO {0}CBOPERACOESTEL_RELACOESENVOLVIMENTO (ID, {1}) VALUES (CBOPERACOESTEL_RELACOESENVOLVIMENTO, {2})", Schema, campos.ToString(), valores.ToString());
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServerProvider:
                        sql = string.Format("INSERT INTO {0}cboperacoestel_relacaoenvolvimento ({1}) VALUES ({2})", Schema, campos.ToString(), valores.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Postgre:
                        sql = string.Format("INSERT INTO {0}cboperacoestel_relacaoenvolvimento ({1}) VALUES ({2})", Schema, campos.ToString(), valores.ToString());
                        break;
                }

                helper.ExecuteNonQuery(sql, pms);
                helper.TransacaoCommit(false);
            }
            catch
            {
                helper.TransacaoRollback(false);
                throw;
            }
        }

        /// <summary>
        /// Inserts a folder, writes the generated key into novaPasta.ID and returns it. Each
        /// provider hands back a new key in its own way, so both the statement and the helper call
        /// differ per case; id stays 0 if the provider matches none of them.
        /// </summary>
        public int InserirPasta(PastaOperacoes novaPasta)
        {
            int id = 0;
            try
            {
                string campos = " pastapaiid, usuarioid, nome";
                string valores = ":pastapaiid, :usuarioid, :nome";

                List<DBHelper.Parametro> pms = new List<DBHelper.Parametro>();
                pms.Add(new DBHelper.Parametro("pastapaiid", novaPasta.PastaPaiID));
                pms.Add(new DBHelper.Parametro("usuarioid", novaPasta.UsuarioID));
                pms.Add(new DBHelper.Parametro("nome", novaPasta.Nome));

                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle takes the key from a sequence and returns it through RETURNING
                        // INTO an output parameter. That parameter is read from Helper.cmd after
                        // execution, and only then is the command disposed.
                        sql = $"INSERT INTO {Schema}cboperacoes_pastas (PASTAID, {campos}) VALUES ({Schema}SEQUENCE_CBOPERACOES_PASTAS.NextVal, {valores})";
                        sql += " RETURNING PASTAID INTO: pIDRetorno";
                        pms.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                        Helper.ExecuteNonQuery(sql, pms, false, true);
                        id = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                        Helper.cmd.Dispose();
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.SqlServerProvider:
                        // SQL Server batches SELECT @@IDENTITY after the insert so ExecuteScalar
                        // returns the new key; here the colons are replaced with @ across the
                        // whole statement.
                        sql = $"INSERT INTO {Schema}cboperacoestel_pastas ({campos}) VALUES ({valores})";
                        sql += " SELECT @@IDENTITY";
                        id = Convert.ToInt32(Helper.ExecuteScalar(sql.Replace(':', '@'), pms));
                        break;
                    case BancoDeDados.MySQL:
                        // MySQL runs two statements separated by semicolons and returns
                        // LAST_INSERT_ID() as the scalar.
                        sql = $"INSERT INTO {Schema}cboperacoestel_pastas ({campos}) VALUES ({valores});";
                        sql += " SELECT LAST_INSERT_ID();";
                        id = Convert.ToInt32(Helper.ExecuteScalar(sql.Replace(':', '@'), pms));
                        break;
                    case BancoDeDados.Postgre:
                        // PostgreSQL returns the key directly through RETURNING and keeps the
                        // colon markers.
                        sql = $"INSERT INTO {Schema}cboperacoestel_pastas ({campos}) VALUES ({valores})";
                        sql += " returning pastaid";
                        id = Convert.ToInt32(Helper.ExecuteScalar(sql, pms));
                        break;
                }

                novaPasta.ID = id;
                return id;
            }
            catch (Exception ex)
            {
                // The message is written to the console and the exception is rethrown with throw;,
                // which keeps the original stack trace; every catch of this form in the class
                // behaves the same way.
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Appends a status entry instead of updating an existing one, stamped with the local time.
        /// GetStatusOperacao later picks the newest entry, so the full status history of an
        /// operation is kept.
        /// </summary>
        public void InserirStatus(int operacaoID, StatusOperacao status, int usuarioID)
        {
            try
            {
                string campos = " operacaoid, status, datahora, usuarioidalteracao";
                string valores = ":operacaoid, :status, :datahora, :usuarioidalteracao";

                List<DBHelper.Parametro> pms = new List<DBHelper.Parametro>();
                pms.Add(new DBHelper.Parametro("operacaoid", operacaoID));
                pms.Add(new DBHelper.Parametro("status", Convert.ToInt32(status)));
                pms.Add(new DBHelper.Parametro("datahora", DateTime.Now));
                pms.Add(new DBHelper.Parametro("usuarioidalteracao", usuarioID));

                // Starting from the generic form means a provider outside the switch still gets a
                // statement without an ID column; only Oracle replaces it with a sequence-fed ID.
                string sql = $"INSERT INTO {Schema}cboperacoestel_status ({campos}) VALUES ({valores})";
                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = $"INSERT INTO {Schema}cboperacoestel_status (ID, {campos}) VALUES ({Schema}SEQUENCE_CBOPERACOES_STATUS.NextVal, {valores})";
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServerProvider:
                        sql = $"INSERT INTO {Schema}cboperacoestel_status ({campos}) VALUES ({valores})";
                        break;
                }

                Helper.ExecuteNonQuery(sql, pms);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns one user's folders ordered by pastaid, then pastapaiid, then nome, as the first
        /// table of the DataSet the helper fills.
        /// </summary>
        public DataTable GetPastasTelefonicas(int usuarioid)
        {
            try
            {
                string sql = $"SELECT * FROM {Schema}cboperacoestel_pastas WHERE usuarioid = {usuarioid} ORDER BY pastaid, pastapaiid, nome";
                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public void AlterarNome(PastaOperacoes pasta)
        {
            try
            {
                List<DBHelper.Parametro> pms = new List<DBHelper.Parametro>();
                pms.Add(new DBHelper.Parametro("nome", pasta.Nome));

                string sql = $"UPDATE {Schema}cboperacoestel_pastas SET nome = :nome WHERE pastaid = {pasta.ID}";
                if (Helper.Provider != BancoDeDados.Oracle && Helper.Provider != BancoDeDados.Postgre)
                    sql = sql.Replace(':', '@');
                Helper.ExecuteNonQuery(sql, pms);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Moves a folder under another parent; both IDs are formatted straight into the UPDATE.
        /// </summary>
        public void AlterarPastaPai(PastaOperacoes pasta)
        {
            try
            {
                string sql = $"UPDATE {Schema}cboperacoestel_pastas SET pastapaiid = {pasta.PastaPaiID} WHERE pastaid = {pasta.ID}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Deletes only the folder row matched by its ID; rows that refer to it, such as
        /// operation-folder links, are not touched here.
        /// </summary>
        public void ExcluirPasta(PastaOperacoes pasta)
        {
            try
            {
                string sql = $"DELETE FROM {Schema}cboperacoestel_pastas WHERE pastaid = {pasta.ID}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// nomeTabela and the flag column name are inserted into the SQL as written, so they must
        /// be real identifiers. Rows whose flag column is true are returned, minus those whose id
        /// appears in SegmentacaoEntidade, which removes entities blocked for the user's groups.
        /// </summary>
        public DataTable GetOperacaoTelefonicas(string nomeTabela, string atributoOperacoesTelefonicas)
        {
            try
            {
                string sql = $"SELECT * FROM {Schema}{nomeTabela} " +
                             $"where {atributoOperacoesTelefonicas} = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, true)} " +
                             $"and id not in ({SegmentacaoEntidade})";
                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// operacaoID is an object and is formatted through its ToString, so it must render as a
        /// plain number. The Oracle branch and the other branch differ only in the letter case of
        /// the table name, and the catch only rethrows.
        /// </summary>
        public DataTable GetEnvolvimentoDoCaso(object operacaoID, TipoEnvolvimento tipo)
        {
            try
            {
                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("SELECT entidadeid FROM {0}CBOPERACOESTEL_ENVOLVIMENTO WHERE operacaoid = {1} AND tipoenvolvimento = {2}", Schema, operacaoID, Convert.ToInt32(tipo));
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServerProvider:
                        sql = string.Format("SELECT entidadeid FROM {0}cboperacoestel_envolvimento WHERE operacaoid = {1} AND tipoenvolvimento = {2}", Schema, operacaoID, Convert.ToInt32(tipo));
                        break;
                }

                return Helper.DataAdapter(sql, false).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The newest entry wins: rows are sorted by datahora descending and, when timestamps are
        /// equal, by id descending. With entries (status 1, 10:00) and (status 2, 10:05) the result
        /// is 2. When there are no rows, the operation has no history yet and EmEspera is returned.
        /// </summary>
        public StatusOperacao GetStatusOperacao(int operacaoID, OperacaoTelefonicaDAL dal)
        {
            try
            {
                string sql = $"SELECT * FROM {Schema}cboperacoestel_status WHERE operacaoid = {operacaoID} ORDER BY datahora DESC, id DESC";
                DataTable dt = Helper.DataAdapter(sql, false).Tables[0];
                if (dt.Rows.Count == 0)
                    return StatusOperacao.EmEspera;
                return (StatusOperacao)Convert.ToInt32(dt.Rows[0]["status"]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Reads the folder of an operation from the link table through ExecuteScalar, which takes
        /// the first column of the first row; if the helper yields null, Convert.ToInt32 turns it
        /// into 0.
        /// </summary>
        public int GetPastaIDOperacao(int operacaoID, OperacaoTelefonicaDAL dal)
        {
            try
            {
                string sql = $"SELECT pastaid FROM {Schema}cboperacoestel_relacoespasta WHERE operacaoid = {operacaoID}";
                return Convert.ToInt32(Helper.ExecuteScalar(sql, false));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Creates the link between an operation and a folder. AlterarPastaDaOperacao later moves
        /// the operation by updating this row, and GetPastaIDOperacao reads it back.
        /// </summary>
        public void InserirRelacaoPastaOperacao(int operacaoID, int pastaID)
        {
            try
            {
                string campos = "operacaoid, pastaid";
                string valores = ":operacaoid, :pastaid";

                List<DBHelper.Parametro> pms = new List<DBHelper.Parametro>();
                pms.Add(new DBHelper.Parametro("operacaoid", operacaoID));
                pms.Add(new DBHelper.Parametro("pastaid", pastaID));

                // As in InserirStatus, the generic statement is the fallback, and only Oracle adds
                // a sequence-fed ID.
                string sql = $"INSERT INTO {Schema}cboperacoestel_relacoespasta ({campos}) VALUES ({valores})";
                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = $"INSERT INTO {Schema}cboperacoestel_relacoespasta (ID, {campos}) VALUES ({Schema}SEQUENCE_CBOPERACOES_RELACOESPASTA.NextVal, {valores})";
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServerProvider:
                        sql = $"INSERT INTO {Schema}cboperacoestel_relacoespasta ({campos}) VALUES ({valores})";
                        break;
                }

                Helper.ExecuteNonQuery(sql, pms);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Removes one entity's involvement in one operation; that entity's parent-link rows are
        /// removed separately by ExcluirEntidadeRelacionada.
        /// </summary>
        public void ExcluirAlvos(int idAlvo, int operacaoID)
        {
            try
            {
                string sql = $"DELETE FROM {Schema}cboperacoestel_envolvimento WHERE operacaoid = {operacaoID} and entidadeid = {idAlvo}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Unlike the three earlier inserts, this one runs on the shared Helper and its
        /// transaction. fecharConexao defaults to true and is passed on as the third argument of
        /// ExecuteNonQuery, while the commit or rollback follows in either case.
        /// </summary>
        public void InserirEntidadesImportadas(int operacaoid, int entidadeid, bool fecharConexao = true)
        {
            Helper.TransacaoIniciar();
            try
            {
                List<DBHelper.Parametro> pms = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection valores = new CommaDelimitedStringCollection();

                campos.Add("operacaoid");
                valores.Add(":poperacaoid");
                pms.Add(new DBHelper.Parametro("poperacaoid", operacaoid));

                campos.Add("entidadeid");
                valores.Add(":pentidadeid");
                pms.Add(new DBHelper.Parametro("pentidadeid", entidadeid));

                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("INSERT INTO {0}CBOPERACOESTEL_ENTIDADESIMPORTADAS (ID, {1}) VALUES (SEQUENCE_CBOPERACOES_ENVOLVIMENTO, {2})", Schema, campos.ToString(), valores.ToString());
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServerProvider:
                        sql = string.Format("INSERT INTO {0}cboperacoestel_entidadesimportadas ({1}) VALUES ({2})", Schema, campos.ToString(), valores.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Postgre:
                        sql = string.Format("INSERT INTO {0}cboperacoestel_entidadesimportadas ({1}) VALUES ({2})", Schema, campos.ToString(), valores.ToString());
                        break;
                }

                Helper.ExecuteNonQuery(sql, pms, fecharConexao);
                Helper.TransacaoCommit(false);
            }
            catch
            {
                Helper.TransacaoRollback(false);
                throw;
            }
        }
        /// <summary>
        /// Records one imported call for an operation, using the same shared-helper transaction and
        /// fecharConexao handling as InserirEntidadesImportadas.
        /// </summary>
        public void InserirLigacoesImportadas(int operacaoid, int ligacaoid, bool fecharConexao = true)
        {
            Helper.TransacaoIniciar();
            try
            {
                List<DBHelper.Parametro> pms = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection campos = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection valores = new CommaDelimitedStringCollection();

                campos.Add("operacaoid");
                valores.Add(":poperacaoid");
                pms.Add(new DBHelper.Parametro("poperacaoid", operacaoid));

                campos.Add("ligacaoid");
                valores.Add(":pligacaoid");
                pms.Add(new DBHelper.Parametro("pligacaoid", ligacaoid));

                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        sql = string.Format("INSERT INTO {0}CBOPERACOESTEL_LIGACOESIMPORTADAS (ID, {1}) VALUES (SEQUENCE_CBOPERACOES_ENVOLVIMENTO.NEXTVAL, {2})", Schema, campos.ToString(), valores.ToString());
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.SqlServerProvider:
                        sql = string.Format("INSERT INTO {0}cboperacoestel_ligacoesimportadas ({1}) VALUES ({2})", Schema, campos.ToString(), valores.ToString().Replace(':', '@'));
                        break;
                    case BancoDeDados.Postgre:
                        sql = string.Format("INSERT INTO {0}cboperacoestel_ligacoesimportadas ({1}) VALUES ({2})", Schema, campos.ToString(), valores.ToString());
                        break;
                }

                Helper.ExecuteNonQuery(sql, pms, fecharConexao);
                Helper.TransacaoCommit(false);
            }
            catch
            {
                Helper.TransacaoRollback(false);
                throw;
            }
        }
        /// <summary>
        /// Returns the IDs of the entities imported into an operation, one row per link.
        /// </summary>
        public DataTable GetEntidades(int operacaoID)
        {
            try
            {
                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:

                        sql = string.Format("SELECT entidadeid FROM {0}CBOPERACOESTEL_ENTIDADESIMPORTADAS WHERE operacaoid = {1}", Schema, operacaoID);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServerProvider:

                        sql = string.Format("SELECT entidadeid FROM {0}cboperacoestel_entidadesimportadas WHERE operacaoid = {1}", Schema, operacaoID);
                        break;
                }

                return Helper.DataAdapter(sql, false).Tables[0];
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Returns the IDs of the calls imported into an operation, one row per link.
        /// </summary>
        public DataTable GetLigacoes(int operacaoID)
        {
            try
            {
                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:

                        sql = string.Format("SELECT ligacaoid FROM {0}CBOPERACOESTEL_LIGACOESIMPORTADAS WHERE operacaoid = {1}", Schema, operacaoID);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServerProvider:

                        sql = string.Format("SELECT ligacaoid FROM {0}cboperacoestel_ligacoesimportadas WHERE operacaoid = {1}", Schema, operacaoID);
                        break;
                }

                return Helper.DataAdapter(sql, false).Tables[0];
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// The entidadeid argument is matched against entidaderelacaoid, the parent column, so the
        /// result lists the child entities attached to that parent within the operation. If entity
        /// 5 has children 8 and 9 in operation 2, the rows returned are 8 and 9.
        /// </summary>
        public DataTable GetEntidadeIdRelacao(int entidadeid, int operacaoid)
        {
            try
            {
                string sql = string.Empty;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:

                        sql = string.Format("SELECT entidadeid FROM {0}CBOPERACOESTEL_RELACAOENVOLVIMENTO WHERE operacaoid = {1} AND entidaderelacaoid = {2}", Schema, operacaoid, entidadeid);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.SqlServerProvider:

                        sql = string.Format("SELECT entidadeid FROM {0}cboperacoestel_relacaoenvolvimento WHERE operacaoid = {1} AND entidaderelacaoid = {2}", Schema, operacaoid, entidadeid);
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
        /// Removes the parent link of one child entity in one operation, matching that entity on
        /// entidadeid.
        /// </summary>
        public void ExcluirEntidadeRelacionada(int idAlvo, int operacaoID)
        {
            try
            {
                string sql = $"DELETE FROM {Schema}cboperacoestel_Relacaoenvolvimento WHERE operacaoid = {operacaoID} and entidadeid = {idAlvo}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Changes only the involvement type of an existing row; an UPDATE that matches nothing
        /// leaves the table unchanged.
        /// </summary>
        public void AlterarEnvolvimentoEntidade(int entidadeid, int operacaoID, TipoEnvolvimento tipo)
        {
            try
            {
                string sql = $"UPDATE {Schema}cboperacoestel_envolvimento SET tipoenvolvimento = {Convert.ToInt32(tipo)} WHERE entidadeid = {entidadeid} and operacaoid = {operacaoID}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Moves an operation to another folder by updating its existing link, so with no link row
        /// nothing changes and InserirRelacaoPastaOperacao has to run first.
        /// </summary>
        public void AlterarPastaDaOperacao(int operacaoID, int pastaID)
        {
            try
            {
                string sql = $"UPDATE {Schema}cboperacoestel_relacoespasta SET pastaid = {pastaID} WHERE operacaoid = {operacaoID}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Clears every involved entity of one operation. This method and the operation-wide
        /// deletes below each run a single statement and open no transaction of their own.
        /// </summary>
        public void ExcluirTodosOsAlvosEnvolvidosDaOperacao(int iD)
        {
            try
            {
                string sql = $"DELETE FROM {Schema}cboperacoestel_envolvimento WHERE operacaoid = {iD}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Overload that drops all parent links of the operation, not just one entity's.
        /// </summary>
        public void ExcluirEntidadeRelacionada(int iD)
        {
            try
            {
                string sql = $"DELETE FROM {Schema}cboperacoestel_Relacaoenvolvimento WHERE operacaoid = {iD}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Clears all case links of the operation.
        /// </summary>
        public void ExcluirCasoRelacionado(int iD)
        {
            try
            {
                string sql = $"DELETE FROM {Schema}cboperacoestel_casorelacionado WHERE operacaoid = {iD}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Clears all imported-entity rows of the operation, whereas ExcluirEntidadeDaOperacao
        /// removes a single one.
        /// </summary>
        public void ExcluirEntidadesImportadas(int iD)
        {
            try
            {
                string sql = $"DELETE FROM {Schema}cboperacoestel_entidadesimportadas WHERE operacaoid = {iD}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Detaches a single imported call from one operation; only the link row is deleted.
        /// </summary>
        public void ExcluirLigacaoDaOperacao(int ligacaoId, int operacaoId)
        {
            try
            {
                string sql = $"DELETE FROM {Schema}cboperacoestel_ligacoesimportadas WHERE ligacaoid = {ligacaoId} and operacaoid = {operacaoId}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Detaches a single imported entity from one operation; only the link row is deleted.
        /// </summary>
        public void ExcluirEntidadeDaOperacao(int entidadeId, int operacaoId)
        {
            try
            {
                string sql = $"DELETE FROM {Schema}cboperacoestel_entidadesimportadas WHERE entidadeid = {entidadeId} and operacaoid = {operacaoId}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Reassigns a child entity to another parent by rewriting entidaderelacaoid.
        /// </summary>
        public void AlterarAlvosEnvolvidosFilho(int operacaoID, int entidadeID, int entidadePaiID)
        {
            try
            {
                string sql = $"UPDATE {Schema}cboperacoestel_Relacaoenvolvimento SET entidaderelacaoid = {entidadePaiID} WHERE operacaoid = {operacaoID} and entidadeid = {entidadeID}";
                Helper.ExecuteNonQuery(sql, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Counts the given calls per nometabela. The IDs are joined with commas, so [10, 11, 12]
        /// gives id in (10,11,12); if two of those rows have nometabela X and one has Y, the result
        /// is {X: 2, Y: 1}.
        /// </summary>
        public Dictionary<string, int> GetContagemLigacoesImportadas(List<int> idsLigacoes)
        {
            Dictionary<string, int> contagemTipo = new Dictionary<string, int>();

            string sql = $"SELECT nometabela, count(nometabela) as count from {Schema}cbligacoes WHERE id in ({string.Join(',', idsLigacoes)}) group by nometabela";
            DataTable dt = Helper.DataAdapter(sql, true).Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                string tabela = dr["nometabela"].ToString();
                if (!contagemTipo.ContainsKey(tabela))
                {
                    // The count can come back as different numeric types depending on the
                    // provider, so Convert.ToInt32 normalizes it. GROUP BY yields one row per
                    // name, and the ContainsKey check keeps Add from throwing if a name repeats.
                    contagemTipo.Add(tabela, Convert.ToInt32(dr["count"]));
                }
            }

            return contagemTipo;
        }
        /// <summary>
        /// Same per-nometabela count as GetContagemLigacoesImportadas, run over the entity IDs in
        /// cbentidades.
        /// </summary>
        public Dictionary<string, int> GetContagemEntidadesImportadas(List<int> entidadesAlvo)
        {
            Dictionary<string, int> contagemTipo = new Dictionary<string, int>();

            string sql = $"SELECT nometabela, count(nometabela) as count from {Schema}cbentidades WHERE id in ({string.Join(',', entidadesAlvo)}) group by nometabela";
            DataTable dt = Helper.DataAdapter(sql, true).Tables[0];
            foreach (DataRow dr in dt.Rows)
            {
                string tabela = dr["nometabela"].ToString();
                if (!contagemTipo.ContainsKey(tabela))
                {
                    contagemTipo.Add(tabela, Convert.ToInt32(dr["count"]));
                }
            }

            return contagemTipo;
        }
    }
}
