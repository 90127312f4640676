/*
 * Reads and writes rows of the CBPROXYWS table, where each row holds a named proxy configuration
 * stored as bytes, along with the creating and altering users, timestamps and two public flags.
 * Every method builds its own DBHelper from the connection string and database type of the Conexao
 * given to the constructor, runs a parameterized statement and, for reads, turns each reader row
 * into a Proxy through PopulaProxysWSGravados. The listing queries split records into those the
 * given user owns and those other users have published. The permission updates and the deletion
 * only touch rows whose creator matches the given user. Inserir picks one of three SQL texts by
 * provider so it can return the new ID, and two further methods fill a DataTable straight from a
 * MySQL or Teradata connection string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using Teradata.Client.Provider;
using _solrezo.Languages;
using MySql.Data.MySqlClient;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Holds no state besides the connection, so one instance can serve any number of calls in any
    /// order.
    /// </summary>
    public class ProxyWSDAL
    {
        /// <summary>
        /// Set once in the constructor and never null afterwards; only its ConnectionString and
        /// Tipo are read, to build a fresh DBHelper for each call.
        /// </summary>
        private Conexao _conexao;

        public ProxyWSDAL(Conexao conexao)
        {
            // verificar se a conexão não veio vazia
            if (conexao == null)
            {
                // A null connection fails here, at construction, rather than at the first query,
                // where _conexao.ConnectionString would be dereferenced.
                throw new NullReferenceException("Conexão não pode ser nula");
            }
            else // senão instancia a variável de conexão da classe
            {
                _conexao = conexao;
            }
        }

        /// <summary>
        /// Maps the reader's current row to a Proxy, so callers must already have advanced the
        /// reader with Read. It expects the column aliases produced by the SELECT lists below. The
        /// byte configuration is not loaded here; GetConfiguracao returns it separately.
        /// </summary>
        private static Proxy PopulaProxysWSGravados(DbDataReader dr)
        {
            Proxy proxy = new Proxy();

            proxy.ID = Convert.ToInt32(dr["ID"]);

            proxy.Nome = dr["NOME"].ToString();

            // Popula a data de criação do proxy.
            proxy.DataCriacao = Convert.ToDateTime(dr["DATACRIACAO"]);

            // USUARIOCRIACAO comes from a LEFT JOIN, so a creator ID with no matching CBUSUARIO
            // row gives DBNull, which ToString turns into an empty name instead of an exception.
            proxy.NomeUsuarioCriacao = dr["USUARIOCRIACAO"].ToString();

            // The flag columns hold the values written as '1' or '0' by Inserir and the permission
            // updates; a stored value converting to 1 shows as "Sim", and any other value shows as
            // "Não".
            if (Convert.ToInt16(dr["CONFIGURACAOPUBLICA"]) == 1)
            {
                proxy.ConfiguracaoPublica = "Sim";
            }
            else
            {
                proxy.ConfiguracaoPublica = "Não";
            }

            if (Convert.ToInt16(dr["BUSCAVISUALPUBLICA"]) == 1)
            {
                proxy.BuscaVisualPublica = "Sim";
            }
            else
            {
                proxy.BuscaVisualPublica = "Não";
            }

            // carregar a data de alteração caso aja alteração.
            if (dr["DATAALTERACAO"].ToString() != "")
            {
                // A row that was never altered has DBNull here, whose ToString is empty, so the
                // check above leaves DataAlteracao at the Proxy's default instead of letting
                // Convert.ToDateTime throw on DBNull.
                proxy.DataAlteracao = Convert.ToDateTime(dr["DATAALTERACAO"]);
            }

            // The altering login also comes from a LEFT JOIN and stays null until Alterar or a
            // permission change sets USUARIOIDALTERACAO.
            if (dr["USUARIOALTERACAO"].ToString() != "")
            {
                proxy.NomeUsuarioAlteracao = dr["USUARIOALTERACAO"].ToString();
            }
            return proxy;
        }

        /// <summary>
        /// Método para Buscar Proxy WS por ID
        /// </summary>
        public Proxy GetProxyWS(int id)
        {
            // Stays null when no row has the given ID, so callers must check the result for null.
            Proxy proxy = null;

            // CBUSUARIO is joined twice, as C for the creator and B for the last alterer, because
            // both IDs point at the same table; the aliases match the names PopulaProxysWSGravados
            // reads.
            string sql = @"
                SELECT A.ID AS ID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, C.LOGIN AS USUARIOCRIACAO, A.DATAALTERACAO AS DATAALTERACAO, B.LOGIN AS USUARIOALTERACAO, A.CONFIGURACAOPUBLICA AS CONFIGURACAOPUBLICA, A.BUSCAVISUALPUBLICA AS BUSCAVISUALPUBLICA
                FROM CBPROXYWS A 
                LEFT JOIN CBUSUARIO B ON A.USUARIOIDALTERACAO = B.ID 
                LEFT JOIN CBUSUARIO C ON A.USUARIOIDCRIACAO = C.ID 
                WHERE A.ID = :pID
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            parametros.Add(new DBHelper.Parametro("pID", id));

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            DbDataReader dr = dbHelper.ExecuteReader(sql, parametros);

            if (dr.HasRows)
            {
                // Only the first row is read; any further rows with the same ID would be ignored.
                dr.Read();

                proxy = PopulaProxysWSGravados(dr);
            }

            // The reader is released before returning; the Proxy's fields were already assigned
            // from the row, so the result stays usable.
            dr.Dispose();

            return proxy;
        }

        /// <summary>
        /// Método para buscar a configuração do proxy
        /// </summary>
        public byte[] GetConfiguracao(int id)
        {
            // Remains null when the ID does not exist.
            byte[] configuracao = null;

            string sql = @"
                SELECT ConfProxy 
                FROM CBPROXYWS 
                WHERE ID = :pID
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            parametros.Add(new DBHelper.Parametro("pID", id));

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            DbDataReader dr = dbHelper.ExecuteReader(sql, parametros);

            if (dr.HasRows)
            {
                dr.Read();
                // The blob is returned as stored, that is, the byte array that Inserir or Alterar
                // last wrote for this ID.
                configuracao = (byte[])dr["CONFPROXY"];
            }

            dr.Dispose();

            return configuracao;
        }

        /// <summary>
        /// Busca a lista de Configurações Proxy Publicadas
        /// </summary>
        public ObservableCollection<Proxy> GetConfiguracoesProxysWSPublicas(int usuarioLogadoID)
        {
            // Returned empty, not null, when nothing matches.
            ObservableCollection<Proxy> proxys = new ObservableCollection<Proxy>();

            // Lists configurations that other users have marked public. The <> filter leaves out
            // the caller's own records, which GetProxysWSDoUsuario returns, so the two lists never
            // overlap. Results are ordered by name.
            string sql = @"
                SELECT A.ID AS ID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, C.LOGIN AS USUARIOCRIACAO, A.DATAALTERACAO AS DATAALTERACAO, B.LOGIN AS USUARIOALTERACAO, A.CONFIGURACAOPUBLICA AS CONFIGURACAOPUBLICA, A.BUSCAVISUALPUBLICA AS BUSCAVISUALPUBLICA
                FROM CBPROXYWS A 
                LEFT JOIN CBUSUARIO B ON A.USUARIOIDALTERACAO = B.ID 
                LEFT JOIN CBUSUARIO C ON A.USUARIOIDCRIACAO = C.ID 
                WHERE A.USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND A.CONFIGURACAOPUBLICA = '1' ORDER BY A.NOME
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            DbDataReader dr = dbHelper.ExecuteReader(sql, parametros);

            // Read advances one row at a time, so a result with zero rows simply skips the loop.
            while (dr.Read())
            {
                proxys.Add(PopulaProxysWSGravados(dr));
            }
            
            dr.Dispose();

            return proxys;
        }

        /// <summary>
        /// Busca a lista de Buscas Visuais Proxy WS Publicadas
        /// </summary>
        public ObservableCollection<Proxy> GetBuscasVisuaisProxysWSPublicas(int usuarioLogadoID)
        {
            ObservableCollection<Proxy> proxys = new ObservableCollection<Proxy>();

            // Same shape as the public-configuration query but filtered on the visual-search flag,
            // so a record can appear in one list and not the other. For example, flags '1' and '0'
            // put a record only in the configuration list.
            string sql = @"
                SELECT A.ID AS ID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, C.LOGIN AS USUARIOCRIACAO, A.DATAALTERACAO AS DATAALTERACAO, B.LOGIN AS USUARIOALTERACAO, A.CONFIGURACAOPUBLICA AS CONFIGURACAOPUBLICA, A.BUSCAVISUALPUBLICA AS BUSCAVISUALPUBLICA
                FROM CBPROXYWS A 
                LEFT JOIN CBUSUARIO B ON A.USUARIOIDALTERACAO = B.ID 
                LEFT JOIN CBUSUARIO C ON A.USUARIOIDCRIACAO = C.ID 
                WHERE A.USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND A.BUSCAVISUALPUBLICA = '1' ORDER BY A.NOME
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            DbDataReader dr = dbHelper.ExecuteReader(sql, parametros);

            while (dr.Read())
            {
                proxys.Add(PopulaProxysWSGravados(dr));
            }

            dr.Dispose();

            return proxys;
        }

        /// <summary>
        /// Busca a lista de Configurações Proxy WS do Usuário
        /// </summary>
        /// <param name="usuarioLogadoID"></param>
        public ObservableCollection<Proxy> GetProxysWSDoUsuario(int usuarioLogadoID)
        {
            ObservableCollection<Proxy> proxys = new ObservableCollection<Proxy>();

            // Every record the user created, whatever its public flags, ordered by name.
            string sql = @"
                SELECT A.ID AS ID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, C.LOGIN AS USUARIOCRIACAO, A.DATAALTERACAO AS DATAALTERACAO, B.LOGIN AS USUARIOALTERACAO, A.CONFIGURACAOPUBLICA AS CONFIGURACAOPUBLICA, A.BUSCAVISUALPUBLICA AS BUSCAVISUALPUBLICA
                FROM CBPROXYWS A 
                LEFT JOIN CBUSUARIO B ON A.USUARIOIDALTERACAO = B.ID 
                LEFT JOIN CBUSUARIO C ON A.USUARIOIDCRIACAO = C.ID 
                WHERE A.USUARIOIDCRIACAO = :pUsuarioIDCriacao ORDER BY A.NOME
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            DbDataReader dr = dbHelper.ExecuteReader(sql, parametros);

            while (dr.Read())
            {
                proxys.Add(PopulaProxysWSGravados(dr));
            }

            dr.Dispose();

            return proxys;
        }

        /// <summary>
        /// Deletes the record only when the given user created it; for another user's record the
        /// WHERE clause matches nothing and no row is removed.
        /// </summary>
        public void Excluir(int usuarioID, int id)
        {
            string sql = @"
                DELETE FROM CBPROXYWS
                WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
              ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            parametros.Add(new DBHelper.Parametro("pID", id));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID));

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            dbHelper.ExecuteNonQuery(sql, parametros, true);
        }

        /// <summary>
        /// Insere um determinado registro na tabela "proxyws"
        /// </summary>
        /// <param name="usuarioID">ID do usuário que cria o registro.</param>
        /// <param name="configuracao">Configuração do proxy que será gravada.</param>
        /// <param name="nome">Nome da configuração.</param>
        /// <param name="configuracaoPublica">Indica se a configuração é pública.</param>
        /// <param name="buscaVisualPublica">Indica se a busca visual é pública.</param>
        public int Inserir(int usuarioID, byte[] configuracao, string nome, bool configuracaoPublica, bool buscaVisualPublica)
        {
            // Stays 0 when the provider matches none of the cases in the switch, so a 0 result can
            // also mean no insert ran.
            int retorno = 0;

            // Oracle version: the ID comes from the SEQUENCE_CBPROXYWS sequence, and RETURNING ...
            // INTO hands it back through the output parameter pIDRetorno, which is added in the
            // switch.
            string sql =

             @"
                INSERT INTO cbProxyWS 
                (
                    ID,
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    ConfProxy,
                    ConfiguracaoPublica,
                    BuscaVisualPublica
               ) 
                    VALUES 
               (
                    SEQUENCE_CBPROXYWS.NextVal, 
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pConfProxy,
                    :pConfiguracaoPublica,
                    :pBuscaVisualPublica
               )
               RETURNING ID INTO :pIDRetorno 
            ";

            // PostgreSQL version: ID is left out of the column list so the database assigns it,
            // and RETURNING ID yields it as a one-row result that ExecuteScalar reads.
            string sqlPostgre =

             @"
                INSERT INTO cbProxyWS 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    ConfProxy,
                    ConfiguracaoPublica,
                    BuscaVisualPublica
               ) 
                    VALUES 
               (
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pConfProxy,
                    :pConfiguracaoPublica,
                    :pBuscaVisualPublica
               )
               RETURNING ID; 
            ";

            // SQL Server and Azure SQL version: it uses @ parameter markers, and SELECT @@IDENTITY
            // returns the last identity value generated on the connection, which ExecuteScalar
            // reads.
            string sqlSQLServer =

            @"
                INSERT INTO cbProxyWS 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    ConfProxy,
                    ConfiguracaoPublica,
                    BuscaVisualPublica
               ) 
                    VALUES 
               (
                    @pDataCriacao, 
                    @pUsuarioIdCriacao, 
                    @pNome, 
                    @pConfProxy,
                    @pConfiguracaoPublica,
                    @pBuscaVisualPublica
               )
               SELECT @@IDENTITY 
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            // The creation time comes from the application server's local clock, not from the
            // database.
            parametros.Add(new DBHelper.Parametro("pDataCriacao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIdCriacao", usuarioID));
            parametros.Add(new DBHelper.Parametro("pNome", nome));
            parametros.Add(new DBHelper.Parametro("pConfProxy", configuracao));
            // Booleans are stored as the characters '1' and '0', the values the public-listing
            // queries compare against '1'.
            parametros.Add(new DBHelper.Parametro("pConfiguracaoPublica", (configuracaoPublica ? Convert.ToChar("1") : Convert.ToChar("0"))));
            parametros.Add(new DBHelper.Parametro("pBuscaVisualPublica", (buscaVisualPublica ? Convert.ToChar("1") : Convert.ToChar("0"))));
            
            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            switch (dbHelper.Provider)
            {
                case BancoDeDados.Oracle:
                    // Added only for Oracle, since the other two statements return the ID as a
                    // result row and have no pIDRetorno marker.
                    parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                    dbHelper.ExecuteNonQuery(sql, parametros, false, false);
                    // The output value is read from the helper's command after execution, which is
                    // why the command is disposed only after this line.
                    retorno = Convert.ToInt32(dbHelper.cmd.Parameters["pIDRetorno"].Value);
                    dbHelper.cmd.Dispose();
                    break;

                case BancoDeDados.Postgre:
                    retorno = Convert.ToInt32(dbHelper.ExecuteScalar(sqlPostgre, parametros, true));
                    break;

                case BancoDeDados.SqlServer:
                // Azure SQL falls through to share the SQL Server statement.
                case BancoDeDados.AzureSQL:
                    retorno = Convert.ToInt32(dbHelper.ExecuteScalar(sqlSQLServer, parametros, true));
                    break;
            }
            return retorno;
        }

        /// <summary>
        /// Altera uma determinada configuração de proxy.
        /// </summary>
        /// <param name="configuracao"></param>
        /// <param name="proxyNome"></param>
        /// <param name="usuarioID"></param>
        /// <param name="id"></param>
        public void Alterar(byte[] configuracao, string proxyNome, int usuarioID, int id)
        {
            // verificar se o id veio com valor 0.
            if (id == 0)
            {
                // The checks run in the order id, user, configuration, so the first failing one
                // decides the message; a null configuracao fails at the Length check with a
                // NullReferenceException rather than a translated message.
                throw new Exception(Lang.Message("ID_da_Busca_nao_pode_ser_0"));
            }
            // verificar se o usuário veio com valor 0.
            else if (usuarioID == 0)
            {
                throw new Exception(Lang.Message("ID_do_usuario_nao_pode_ser_0"));
            }
            // verificar se a busca veio vazia.
            else if (configuracao.Length == 0)
            {
                throw new Exception(Lang.Message("Busca_nao_pode_ser_vazia"));
            }

            string sql;

            // A null name keeps the stored NOME; an empty string is not null and would overwrite
            // it.
            if (proxyNome != null)
            {
                sql = @"
                UPDATE CBPROXYWS SET 
                    DATAALTERACAO = :pDataAlteracao, 
                    NOME = :pNome, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                    CONFPROXY = :pConfProxy
                WHERE ID = :pID
            ";
            }
            else
            {
                sql = @"
                UPDATE CBPROXYWS SET 
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                    CONFPROXY = :pConfProxy
                WHERE ID = :pID
            ";
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            // pDataAlteracao and pUsuarioIDAlteracao are what PopulaProxysWSGravados later shows
            // as the alteration date and login.
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));

            // parâmetros na mesma ordem do comando, para provedores que associam por posição
            if (proxyNome != null)
            {
                parametros.Add(new DBHelper.Parametro("pNome", proxyNome));
            }
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioID));
            parametros.Add(new DBHelper.Parametro("pConfProxy", configuracao));
            parametros.Add(new DBHelper.Parametro("pID", id));

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            dbHelper.ExecuteNonQuery(sql, parametros, true);
        }

        /// <summary>
        /// Altera o publico da configuração
        /// </summary>
        /// <param name="usuarioID"></param>
        /// <param name="publico"></param>
        /// <param name="id"></param>
        public void AlteraPermissaoConfiguracaoPublica(int usuarioID, bool publico, int id)
        {
            // Only the creator can change the flag: usuarioID fills both the altering user and the
            // creator filter, so a call by any other user updates zero rows.
            string sql = @"
                UPDATE CBPROXYWS SET 
                    CONFIGURACAOPUBLICA = :pPublico,
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao
                WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            // '1' makes the configuration appear in GetConfiguracoesProxysWSPublicas for other
            // users, and '0' takes it out.
            parametros.Add(new DBHelper.Parametro("pPublico", (publico ? Convert.ToChar("1") : Convert.ToChar("0"))));
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioID));
            parametros.Add(new DBHelper.Parametro("pID", id));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID));

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            dbHelper.ExecuteNonQuery(sql, parametros, true);
        }

        /// <summary>
        /// Altera o publico da busca visual
        /// </summary>
        /// <param name="usuarioID"></param>
        /// <param name="publico"></param>
        /// <param name="id"></param>
        public void AlteraPermissaoBuscaVisualPublica(int usuarioID, bool publico, int id)
        {
            // Same rules as AlteraPermissaoConfiguracaoPublica, applied to the visual-search flag.
            string sql = @"
                UPDATE CBPROXYWS SET 
                    BUSCAVISUALPUBLICA = :pPublico,
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao
                WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();

            // '1' makes the record appear in GetBuscasVisuaisProxysWSPublicas for other users, and
            // '0' takes it out.
            parametros.Add(new DBHelper.Parametro("pPublico", (publico ? Convert.ToChar("1") : Convert.ToChar("0"))));
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioID));
            parametros.Add(new DBHelper.Parametro("pID", id));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID));

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            dbHelper.ExecuteNonQuery(sql, parametros, true);
        }

        public DataTable Buscar(string sql, string connectionString)
        {
            return null;
        }

        /// <summary>
        /// Runs the given SQL text against a MySQL server and returns every row in a new DataTable;
        /// DbDataAdapter.Fill opens the connection itself when it is closed and closes it again
        /// afterwards.
        /// </summary>
        public DataTable BuscarMySql(string sql, string connectionString)
        {
            MySqlConnection ADODBConn = new MySqlConnection(connectionString);
            MySqlDataAdapter adapter = new MySqlDataAdapter(sql, ADODBConn);
            DataTable table = new DataTable();

            adapter.Fill(table);

            return table;
        }

        /// <summary>
        /// Works like BuscarMySql but through the Teradata provider; the table's column names and
        /// types come from the query's result set.
        /// </summary>
        public DataTable BuscarTeradata(string sql, string connectionString)
        {
            TdConnection ADODBConn = new TdConnection(connectionString);
            TdDataAdapter adapter = new TdDataAdapter(sql, ADODBConn);
            DataTable table = new DataTable();

            adapter.Fill(table);

            return table;
        }
    }
}
