/*
 * Wraps one ADO.NET connection, the current command and an optional local transaction behind calls
 * that work for any provider, resolving the DbProviderFactory from the BancoDeDados value given at
 * construction. Every execute, reader and adapter method runs PrepareCommand first. PrepareCommand
 * opens the shared connection if needed, builds a new command into the public cmd field, binds
 * parameters and attaches the active transaction. Outside a transaction, the non-reader methods
 * close the connection afterwards when fecharConexao is true, so several statements can share one
 * connection by passing false. Statements meant to run together must come after TransacaoIniciar
 * and before TransacaoCommit or TransacaoRollback. Overloads that take a parameter list rewrite
 * placeholder prefixes for the target database unless told not to, while overloads without
 * parameters send the SQL unchanged.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;

namespace _solrezo.Caseboard.DAL
{
    public class DBHelper
    {
        /// <summary>
        /// Cancellation token used only by DataAdapterAsync; it is set by the Conexao constructor
        /// or by SetCancellationToken and stays null otherwise.
        /// </summary>
        CancellationToken? Token = null;

        private readonly DbProviderFactory _factory = null;
        private readonly string _strConn = null;
        /// <summary>
        /// The single connection every command uses; ConexaoAbrir replaces it with a fresh instance
        /// each time it runs, and the Connection getter creates one lazily without opening it.
        /// </summary>
        private DbConnection _conn = null;
        /// <summary>
        /// Active local transaction, used only while TransacaoEm is also true, which PrepareCommand
        /// and the transaction methods check together with it.
        /// </summary>
        private DbTransaction _tran = null;
        public Conexao Conexao = null;

        /// <summary>
        /// Command built by the latest PrepareCommand call; each new call overwrites it, so a
        /// caller reading output parameters from it must do so before running another statement.
        /// </summary>
        public DbCommand cmd { get; set; }

        public BancoDeDados Provider { get; protected set; }
        /// <summary>
        /// True between TransacaoIniciar and TransacaoCommit or TransacaoRollback; while true the
        /// execute methods leave the connection open whatever fecharConexao says.
        /// </summary>
        public bool TransacaoEm { get; protected set; }
        public IsolationLevel TransacaoIsolationLevel
        {
            get
            {
                // Reports Unspecified when no transaction is flagged active instead of the level
                // of a transaction that has ended.
                if (_tran != null && TransacaoEm)
                    return _tran.IsolationLevel;
                else
                    return IsolationLevel.Unspecified;
            }
        }
        public ConnectionState ConexaoStatus
        {
            get
            {
                // Any exception while reading State counts as Closed, so callers get a value and
                // fall back to opening a new connection.
                try
                {
                    if (_conn != null)
                        return (_conn.State);
                    else
                        return (ConnectionState.Closed);
                }
                catch
                {
                    return ConnectionState.Closed;
                }
            }
        }
        public DbProviderFactory Factory
        {
            get { return _factory; }
        }
        public DbConnection Connection
        {
            get
            {
                // Created on first access only and never opened here; ConexaoAbrir does not reuse
                // this instance but creates its own.
                if (_conn == null)
                {
                    _conn = _factory.CreateConnection();

                    if (_conn != null)
                        _conn.ConnectionString = _strConn;
                }

                return _conn;
            }
        }
        /// <summary>
        /// Name, value and direction of one command parameter; PrepareCommand sends a null Valor as
        /// DBNull.Value.
        /// </summary>
        public struct Parametro
        {
            public string Nome;
            public object Valor;
            public ParameterDirection Direcao;

            public Parametro(string nome, object valor, ParameterDirection direcao)
            {
                Nome = nome;
                Valor = valor;
                Direcao = direcao;
            }

            /// <summary>
            /// Shorthand for input parameters, the direction used when none is given.
            /// </summary>
            public Parametro(string nome, object valor)
            {
                Nome = nome;
                Valor = valor;
                Direcao = ParameterDirection.Input;
            }
        }

        /// <summary>
        /// Builds the factory from the provider name mapped for the database type; no connection
        /// exists until a method needs one.
        /// </summary>
        public DBHelper(string connectionString, BancoDeDados bancoDeDados)
        {
            _factory = DbProviderFactories.GetFactory(GetDataProviderStringByBancoDeDados(bancoDeDados));
            _strConn = connectionString;
            Provider = bancoDeDados;
        }

        /// <summary>
        /// Keeps the Conexao so data-access classes can read its schema and type; a token given
        /// here enables DataAdapterAsync.
        /// </summary>
        public DBHelper(Conexao conexao, CancellationToken? token = null)
        {
            _factory = DbProviderFactories.GetFactory(GetDataProviderStringByBancoDeDados(conexao.Tipo));
            _strConn = conexao.ConnectionString;
            Provider = conexao.Tipo;
            Conexao = conexao;

            if (token != null)
                Token = (CancellationToken)token;
        }

        /// <summary>
        /// Maps a database type to the invariant name that GetFactory looks up among registered
        /// providers; MariaDB shares the MySQL name, AzureSQL shares the SQL Server name, OleDb
        /// uses the framework provider name and unmapped values return null.
        /// </summary>
        public static string GetDataProviderStringByBancoDeDados(BancoDeDados bancoDeDados)
        {
            switch (bancoDeDados)
            {
                case BancoDeDados.Oracle: return ("Oracle_Factory");
                case BancoDeDados.SqlServer: return ("SQLServer_Factory");
                case BancoDeDados.Postgre: return ("PostgreSQL_Factory");
                case BancoDeDados.MySQL: return ("MySQL_Factory");
                case BancoDeDados.Firebird: return ("Firebird_Factory");
                case BancoDeDados.Sybase: return ("Sybase_Factory");
                case BancoDeDados.Teradata: return ("Teradata_Factory");
                case BancoDeDados.OleDb: return ("System.Data.OleDb");
                case BancoDeDados.Access: return ("Access_Factory");
                case BancoDeDados.SQLite: return ("SQLite_Factory");
                case BancoDeDados.DB2: return ("DB2_Factory");
                case BancoDeDados.Hive: return ("Hive_Factory");
                case BancoDeDados.Spark: return ("Spark_Factory");
                case BancoDeDados.MariaDB: return ("MySQL_Factory");
                case BancoDeDados.AzureSQL: return ("SQLServer_Factory");
                case BancoDeDados.SybaseIQ: return ("SybaseIQ_Factory");
                case BancoDeDados.Impala: return ("Impala_Factory");
                case BancoDeDados.Athena: return ("Athena_Factory");
                default: return null;
            }
        }

        public void ConexaoAbrir()
        {
            try
            {
                // A new connection is created on every call, replacing _conn; code that wants to
                // keep an open one checks ConexaoStatus first, as PrepareCommand does.
                _conn = _factory.CreateConnection();

                // A factory that yields no connection leaves the helper unopened without raising
                // an error.
                if (_conn == null)
                    return;

                _conn.ConnectionString = _strConn;
                _conn.Open();
            }
            catch (Exception e)
            {
                // Rethrows as a plain Exception carrying only the message, so callers cannot catch
                // provider-specific exception types from here.
                throw new Exception(e.Message);
            }
        }

        public void ConexaoAbrirAsync()
        {
            try
            {
                _conn = _factory.CreateConnection();

                if (_conn == null)
                    return;

                _conn.ConnectionString = _strConn;
                // The open completes before this method returns, and open failures reach the caller.
                _conn.Open();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public void ConexaoFechar()
        {
            try
            {
                // Close errors are written to the console and swallowed, and the connection is
                // disposed in every case, so a later statement must open a new one.
                _conn.Close();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Método: ConexaoFechar | " + e.Message);
            }
            finally
            {
                _conn.Dispose();
            }
        }

        public bool TesteConexao()
        {
            try
            {
                // Opens a fresh connection, reports whether it reached Open and closes it again in
                // the finally block; open failures propagate as the message-only Exception from
                // ConexaoAbrir.
                ConexaoAbrir();
                if (ConexaoStatus == ConnectionState.Open)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                ConexaoFechar();
            }
        }

        private DbParameter CriarParametro(string nome, object valor, ParameterDirection direcao)
        {
            // Parameters are created from the current cmd, so this depends on PrepareCommand
            // having assigned it first.
            DbParameter param = cmd.CreateParameter();
            param.ParameterName = nome;
            param.Value = valor;
            param.Direction = direcao;

            return param;
        }

        /// <summary>
        /// Prepares cmd in a fixed order: the connection first, because the command is bound to
        /// _conn, then text and parameters, and last the active transaction, which providers expect
        /// on commands run over a connection that has one.
        /// </summary>
        public void PrepareCommand(string strSql, IEnumerable<Parametro> parametros)
        {
            //Abre conexão
            if (ConexaoStatus != ConnectionState.Open)
            {
                // An already open connection is reused, which lets several statements and a
                // transaction share it; otherwise a new one is opened.
                ConexaoAbrir();
            }

            //Cria o comando
            cmd = _factory.CreateCommand();

            // When the factory yields no command, cmd stays null and nothing further is prepared.
            if (cmd == null)
                return;

            cmd.Connection = _conn;
            cmd.CommandText = strSql;

            //Criar os parametros
            if (parametros != null)
            {
                foreach (Parametro p in parametros)
                {
                    // Null values are sent as DBNull.Value, the marker ADO.NET uses for a database
                    // NULL.
                    if (p.Valor != null)
                        cmd.Parameters.Add(CriarParametro(p.Nome, p.Valor, p.Direcao));
                    else
                        cmd.Parameters.Add(CriarParametro(p.Nome, DBNull.Value, p.Direcao));
                }
            }

            //Se estiver em uma transação, adicionar a transação no comando
            if (_tran != null && TransacaoEm)
                cmd.Transaction = _tran;
        }

        private string TrataComandoSql(string comando)
        {
            string comandoTratado = comando;

            switch (Provider)
            {
                case BancoDeDados.Oracle:
                    {
                        if (comando.Contains("@"))
                            comandoTratado = comando.Replace("@", ":");

                        break;
                    }
                case BancoDeDados.SqlServer:
                case BancoDeDados.Postgre:
                case BancoDeDados.MySQL:
                case BancoDeDados.AzureSQL:
                    {
                        if (comando.Contains(":"))
                            comandoTratado = comando.Replace(":", "@");

                        break;
                    }
                default:
                    break;
            }

            return comandoTratado;
        }

        /// <summary>
        /// Runs the SQL text as given, with no parameters and no prefix rewriting, and returns the
        /// affected row count reported by the provider.
        /// </summary>
        public int ExecuteNonQuery(string strSql, bool fecharConexao = true)
        {
            PrepareCommand(strSql, null);

            try
            {
                return (cmd.ExecuteNonQuery());
            }
            finally
            {
                // The command is disposed, and outside a transaction the connection is closed,
                // whether or not execution throws.
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        /// <summary>
        /// Same as the parameterless overload, but placeholders are rewritten through
        /// TrataComandoSql before parameters are bound.
        /// </summary>
        public int ExecuteNonQuery(string strSql, List<Parametro> parametros, bool fecharConexao = true)
        {
            PrepareCommand(TrataComandoSql(strSql), parametros);

            try
            {
                return (cmd.ExecuteNonQuery());
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        public int ExecuteNonQuery(string strSql, List<Parametro> parametros, bool naoTratrarCommandSqlParaTipoBanco, bool fecharConexao = true)
        {
            // Passing true skips TrataComandoSql, for statements whose @ or : characters must
            // reach the database unchanged.
            PrepareCommand(naoTratrarCommandSqlParaTipoBanco == true ? strSql : TrataComandoSql(strSql), parametros);

            try
            {
                return (cmd.ExecuteNonQuery());
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        public Task<int> ExecuteNonQueryAsync(string strSql, List<Parametro> parametros, bool naoTratrarCommandSqlParaTipoBanco, bool fecharConexao = true)
        {
            PrepareCommand(naoTratrarCommandSqlParaTipoBanco == true ? strSql : TrataComandoSql(strSql), parametros);

            try
            {
                // Returns the provider task; the finally block runs as soon as the task is
                // obtained, when this method returns.
                return (cmd.ExecuteNonQueryAsync());
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        /// <summary>
        /// With disposeCommand false, cmd is left undisposed after execution, so the caller can
        /// still read output parameters through the cmd property.
        /// </summary>
        public int ExecuteNonQuery(string strSql, List<Parametro> parametros, bool disposeCommand, bool naoTratrarCommandSqlParaTipoBanco, bool fecharConexao = true)
        {
            PrepareCommand(naoTratrarCommandSqlParaTipoBanco == true ? strSql : TrataComandoSql(strSql), parametros);

            try
            {
                return (cmd.ExecuteNonQuery());
            }
            finally
            {
                if (disposeCommand && cmd != null)
                {
                    cmd.Dispose();
                }
                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        /// <summary>
        /// With CloseConnection, closing the reader closes the connection, so the caller owns the
        /// reader and must close it. The connection is closed here only if execution throws. Inside
        /// a transaction the connection stays open in both cases.
        /// </summary>
        public DbDataReader ExecuteReader(string strSql)
        {
            PrepareCommand(strSql, null);

            try
            {
                return (cmd.ExecuteReader(TransacaoEm ? CommandBehavior.Default : CommandBehavior.CloseConnection));
            }
            catch (Exception)
            {
                if (!TransacaoEm)
                    ConexaoFechar();
                throw;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
            }
        }

        public DbDataReader ExecuteReader(string strSql, List<Parametro> parametros)
        {
            // Rewrites placeholders before preparing; connection ownership follows the same rules
            // as the parameterless ExecuteReader.
            PrepareCommand(TrataComandoSql(strSql), parametros);

            try
            {
                return (cmd.ExecuteReader(TransacaoEm ? CommandBehavior.Default : CommandBehavior.CloseConnection));
            }
            catch (Exception)
            {
                if (!TransacaoEm)
                    ConexaoFechar();
                throw;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
            }
        }

        public DbDataReader ExecuteReader(string strSql, List<Parametro> parametros, bool naoTratrarCommandSqlParaTipoBanco)
        {
            PrepareCommand(naoTratrarCommandSqlParaTipoBanco == true ? strSql : TrataComandoSql(strSql), parametros);

            try
            {
                return (cmd.ExecuteReader(TransacaoEm ? CommandBehavior.Default : CommandBehavior.CloseConnection));
            }
            catch (Exception)
            {
                if (!TransacaoEm)
                    ConexaoFechar();
                throw;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there are no rows, with the same
        /// closing rules as ExecuteNonQuery.
        /// </summary>
        public object ExecuteScalar(string strSql, bool fecharConexao = true)
        {
            PrepareCommand(strSql, null);

            try
            {
                return (cmd.ExecuteScalar());
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        public object ExecuteScalar(string strSql, List<Parametro> parametros, bool fecharConexao = true)
        {
            PrepareCommand(TrataComandoSql(strSql), parametros);

            try
            {
                return (cmd.ExecuteScalar());
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }

                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        public object ExecuteScalar(string strSql, List<Parametro> parametros, bool naoTratrarCommandSqlParaTipoBanco, bool fecharConexao = true)
        {
            PrepareCommand(naoTratrarCommandSqlParaTipoBanco == true ? strSql : TrataComandoSql(strSql), parametros);

            try
            {
                return (cmd.ExecuteScalar());
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }

                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        public object ExecuteScalar(string strSql, List<Parametro> parametros, bool disposeCommand, bool naoTratrarCommandSqlParaTipoBanco, bool fecharConexao = true)
        {
            PrepareCommand(naoTratrarCommandSqlParaTipoBanco == true ? strSql : TrataComandoSql(strSql), parametros);

            try
            {
                return (cmd.ExecuteScalar());
            }
            finally
            {
                if (disposeCommand && cmd != null)
                {
                    cmd.Dispose();
                }

                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        /// <summary>
        /// Fills a new DataSet with every result set of the text through the factory's adapter, and
        /// returns null when the provider has no adapter.
        /// </summary>
        public DataSet DataAdapter(string strSql, bool fecharConexao = true)
        {
            DbDataAdapter da = null;

            try
            {
                PrepareCommand((strSql), null);
                da = _factory.CreateDataAdapter();

                if (da != null)
                {
                    da.SelectCommand = cmd;
                    DataSet ds = new DataSet();
                    // The adapter runs the already prepared cmd over the connection that
                    // PrepareCommand opened.
                    da.Fill(ds);

                    return ds;
                }

                return null;
            }
            catch (Exception erro)
            {
                // Only the message survives the rethrow.
                throw new Exception(erro.Message);
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }

                if (da != null)
                {
                    da.Dispose();
                    da = null;
                }

                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the first result set into a DataTable using the stored token. Token must already
        /// be set, because casting a null Token throws InvalidOperationException.
        /// </summary>
        public async Task<DataTable> DataAdapterAsync(string strSql, bool fecharConexao = true)
        {
            var ds = new DataTable();
            try
            {
                PrepareCommand(strSql, null);

                if (cmd != null)
                {
                    using (var reader = await cmd.ExecuteReaderAsync((CancellationToken)Token))
                    {
                        ds.Load(reader);
                    }
                    ((CancellationToken)Token).ThrowIfCancellationRequested();
                    // A cancellation requested during loading still throws
                    // OperationCanceledException here and discards the table; the catch rewraps it
                    // as a plain Exception.
                    return ds;
                }

                return null;
            }
            catch (Exception erro)
            {
                // Releases the table and the command before rethrowing; the finally block then
                // closes the connection when no transaction is active.
                ds.Dispose();
                cmd.Dispose();
                ds.Clear();
                GC.Collect();
                throw new Exception(erro.Message);
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }

                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        public DataSet DataAdapter(string strSql, List<Parametro> parametros, bool fecharConexao = true)
        {
            DbDataAdapter da = null;

            try
            {
                PrepareCommand(TrataComandoSql(strSql), parametros);

                da = _factory.CreateDataAdapter();

                if (da != null)
                {
                    da.SelectCommand = cmd;
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    
                    return ds;
                }
                return null;
            }
            catch (Exception erro)
            {
                throw new Exception(erro.Message);
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }

                if (da != null)
                {
                    da.Dispose();
                    da = null;
                }

                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other DataAdapter overloads, this one has no catch, so failures propagate
        /// with their original type.
        /// </summary>
        public DataSet DataAdapter(string strSql, List<Parametro> parametros, bool naoTratrarCommandSqlParaTipoBanco, bool fecharConexao = true)
        {
            DbDataAdapter da = null;

            try
            {
                PrepareCommand(naoTratrarCommandSqlParaTipoBanco == true ? strSql : TrataComandoSql(strSql), parametros);

                da = _factory.CreateDataAdapter();

                if (da != null)
                {
                    da.SelectCommand = cmd;
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    return ds;
                }

                return null;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }

                if (da != null)
                {
                    da.Dispose();
                    da = null;
                }

                if (!TransacaoEm)
                {
                    if (fecharConexao)
                    {
                        ConexaoFechar();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the connection if needed and starts a transaction on it; Unspecified leaves the
        /// isolation level to the provider default. Statements prepared afterwards join the
        /// transaction, and the execute methods stop closing the connection until it ends.
        /// </summary>
        public void TransacaoIniciar(IsolationLevel isolationLevel = IsolationLevel.Unspecified)
        {
            if (ConexaoStatus != ConnectionState.Open)
                ConexaoAbrir();

            _tran = isolationLevel == IsolationLevel.Unspecified ?
                _conn.BeginTransaction() : _conn.BeginTransaction(isolationLevel);

            TransacaoEm = true;
        }

        public void TransacaoCommit(bool manterConexao = false)
        {
            try
            {
                if (TransacaoEm == true)
                {
                    // Commit runs only when a transaction is flagged active, and the flag is
                    // cleared once it returns.
                    _tran.Commit();
                }

                TransacaoEm = false;
            }
            catch
            {
                throw;
            }
            finally
            {
                // manterConexao true keeps the connection open for more work after the commit; the
                // transaction object is disposed in either case.
                if (!manterConexao)
                {
                    ConexaoFechar();
                }

                _tran.Dispose();
            }
        }

        /// <summary>
        /// Rolls back the active transaction, clears the flag and closes the connection unless
        /// manterConexao is true; with no active transaction it only closes the connection.
        /// </summary>
        public void TransacaoRollback(bool manterConexao = false)
        {
            try
            {
                if (TransacaoEm == true)
                {
                    _tran.Rollback();
                }

                TransacaoEm = false;
            }
            finally
            {
                if (!manterConexao)
                {
                    ConexaoFechar();
                }
            }
        }

        /// <summary>
        /// Atribui o objeto token a memoria
        /// </summary>
        /// <param name="token"></param>
        public void SetCancellationToken(CancellationToken token)
        {
            Token = token;
        }

        /// <summary>
        /// True when a token was given, so DataAdapterAsync can run.
        /// </summary>
        public bool ValidarToken()
        {
            return Token != null;
        }
    }
}
