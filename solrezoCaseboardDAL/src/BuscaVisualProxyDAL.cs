/*
 * Reads and writes rows of the CBBUSCAVISUALPROXY table for one database connection. Each row
 * holds a named binary payload plus creator, last-change, public and editable fields. Each public
 * method picks SQL text by the connection's database type, builds a list of named parameters,
 * creates a fresh DBHelper, and then either walks a DbDataReader or runs a non-query or scalar
 * command. The single-row lookup and both listings map rows through PopulaPesquisaVisual, so their
 * SELECT lists must keep every column it reads. The only state is the connection and a schema
 * prefix fixed in the constructor; the SQL Server, MySQL and Teradata text is never prefixed,
 * while the Oracle and Postgre text is.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Data access for saved visual searches, bound to a single Conexao whose type and connection
    /// string drive every query built below.
    /// </summary>
    public class BuscaVisualProxyDAL
    {
        /// <summary>
        /// Caseboard conexão
        /// </summary>
        private Conexao _conexao;

        /// <summary>
        /// Schema (caso exista, senão vazia)
        /// </summary>
        private string Schema { get; set; }

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="BuscaVisualProxyDAL"/>.
        /// </summary>
        /// <param name="conexao">A conexão do usuario com a base de dados.</param>
        public BuscaVisualProxyDAL(Conexao conexao)
        {
            // Fails fast with a NullReferenceException, so every later method can read
            // _conexao.Tipo, ConnectionString and Schema without checking.
            if (conexao == null)
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }
            _conexao = conexao;
            // Turns the schema into a ready-to-paste table prefix: a schema of "sales" gives
            // "sales.", so an Oracle or Postgre query reads "sales.CBBUSCAVISUALPROXY". A null or
            // empty schema gives "", which leaves table names unqualified.
            Schema = string.IsNullOrEmpty(conexao.Schema) ? "" : conexao.Schema + ".";
        }

        /// <summary>
        /// Popula pesquisa visual
        /// </summary>
        /// <param name="dr">DbDataReader</param>
        /// <returns>ArquivoCaseboard</returns>
        private static ArquivoCaseboard PopulaPesquisaVisual(DbDataReader dr)
        {
            // Maps the current reader row to an ArquivoCaseboard. The caller must already have
            // positioned the reader with Read. Required columns go through Convert, so a missing
            // column or a null in ID, PASTAID, DATACRIACAO or USUARIOIDCRIACAO throws instead of
            // yielding a default.
            ArquivoCaseboard e = new ArquivoCaseboard();
            e.ID = Convert.ToInt32(dr["ID"]);
            e.IDPasta = Convert.ToInt32(dr["PASTAID"]);
            e.NomeArquivo = dr["NOME"].ToString();
            e.DataCriacao = Convert.ToDateTime(dr["DATACRIACAO"]);
            e.IDUsuarioCriacao = Convert.ToInt32(dr["USUARIOIDCRIACAO"]);
            // The flag columns hold numbers or numeric text; only a value that converts to exactly
            // 1 counts as true, and 0 or any other number gives false. InserirBuscaVisual writes
            // '1' or '0' here.
            if (Convert.ToInt16(dr["PUBLICO"]) == 1)
            {
                e.Publico = true;
            }
            else
            {
                e.Publico = false;
            }
            if (Convert.ToInt16(dr["EDITAVEL"]) == 1)
            {
                e.Editavel = true;
            }
            else
            {
                e.Editavel = false;
            }
            // A database null in the reader is DBNull, whose ToString is "", so this test skips
            // nullable change columns. The entity's fields then keep their defaults for rows that
            // were never altered.
            if (dr["DATAALTERACAO"].ToString() != "")
            {
                e.DataUltimaAlteracao = Convert.ToDateTime(dr["DATAALTERACAO"]);
            }
            if (dr["USUARIOIDALTERACAO"].ToString() != "")
            {
                e.NomeUsuarioAlteracao = dr["USUARIOIDALTERACAO"].ToString();
            }
            return e;
        }

        /// <summary>
        /// Busca o objeto da busca visual pelo ID da busca visual.
        /// </summary>
        /// <param name="buscaVisualID">ID da Busca Visual</param>
        /// <returns>ArquivoCaseboard</returns>
        public ArquivoCaseboard GetBuscaVisual(int buscaVisualID)
        {
            // Stays null when no row matches the ID, so callers must handle a null result rather
            // than an exception.
            ArquivoCaseboard buscaVisual = null;

            string query = string.Empty;


            // Only the five listed database types set a query; any other Tipo leaves query as an
            // empty string when it is passed to ExecuteReader.
            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                case BancoDeDados.Teradata:
                    query = @"
                        SELECT ID, PASTAID, DATACRIACAO, USUARIOIDCRIACAO, DATAALTERACAO, USUARIOIDALTERACAO, NOME, PUBLICO, EDITAVEL
                        FROM CBBUSCAVISUALPROXY 
                        WHERE ID = @pID
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    query = $@"
                        SELECT ID, PASTAID, DATACRIACAO, USUARIOIDCRIACAO, DATAALTERACAO, USUARIOIDALTERACAO, NOME, PUBLICO, EDITAVEL
                        FROM {Schema}CBBUSCAVISUALPROXY 
                        WHERE ID = :pID
                    ";
                    break;
            }


            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            // The parameter name is given without the @ or : sign used in the query text.
            parametros.Add(new DBHelper.Parametro("pID", buscaVisualID));
            
            DBHelper uti = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            DbDataReader dr = uti.ExecuteReader(query, parametros);

            // Reads at most one row. If more than one row had this ID, only the first one the
            // database returns would be mapped.
            if (dr.HasRows)
            {
                dr.Read();
                buscaVisual = PopulaPesquisaVisual(dr);
            }
            // Closes the reader once the row has been mapped. The entity holds copied values, not
            // a live reference to the reader.
            dr.Dispose();

            return buscaVisual;
        }

        /// <summary>
        /// Busca o conteúdo da busca visual pelo ID da busca visual.
        /// </summary>
        /// <param name="buscaVisualID">ID da Busca Visual</param>
        /// <returns>Array de bytes</returns>
        public byte[] GetBusca(int buscaVisualID)
        {
            // Returns only the binary payload column, kept apart from GetBuscaVisual so that
            // listing and metadata reads do not pull the blob.
            byte[] buscaVisual = null;
            string query = string.Empty;


            // Same database-type split as GetBuscaVisual: no schema prefix and @ placeholders for
            // the first three types, prefix and : placeholders for Oracle and Postgre.
            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                case BancoDeDados.Teradata:
                    query = @"
                        SELECT BuscaVisual 
                        FROM CBBUSCAVISUALPROXY 
                        WHERE ID = @pID
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    query = $@"
                        SELECT BuscaVisual 
                        FROM {Schema}CBBUSCAVISUALPROXY 
                        WHERE ID = :pID
                    ";
                    break;
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pID", buscaVisualID));

            DBHelper uti = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            DbDataReader dr = uti.ExecuteReader(query, parametros);

            // If no row matches, the method returns null.
            if (dr.HasRows)
            {
                dr.Read();
                // Casts the column straight to byte[]. A row whose payload is a database null
                // yields DBNull here, and the cast then throws InvalidCastException.
                buscaVisual = (byte[])dr["BUSCAVISUAL"];
            }
            dr.Dispose();

            return buscaVisual;
        }

        /// <summary>
        /// Busca todas as pesquisas visuais públicas.
        /// </summary>
        /// <param name="usuarioLogadoID">ID do usuário</param>
        /// <returns>List<ArquivoCaseboard></returns>
        public List<ArquivoCaseboard> GetBuscasVisuaisPublicas(int usuarioLogadoID)
        {
            // Lists other users' public searches. The filter excludes rows created by the caller
            // even when they are public. For example, user 7 with public rows of their own gets
            // only public rows created by users other than 7. An empty result gives an empty list,
            // not null.
            List<ArquivoCaseboard> lstPesquisas = new List<ArquivoCaseboard>();
            string query = string.Empty;

            // Oracle and Postgre have separate cases here with the same text. Both use the schema
            // prefix on the main table and on both CBUSUARIO joins.
            switch (_conexao.Tipo)
            {
                case BancoDeDados.Oracle:
                    query = $@"
                        SELECT A.ID AS ID, A.PASTAID AS PASTAID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, C.LOGIN AS USUARIOCRIACAO, A.DATAALTERACAO AS DATAALTERACAO, A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, B.LOGIN AS USUARIOALTERACAO, A.PUBLICO AS PUBLICO, A.EDITAVEL AS EDITAVEL
                        FROM {Schema}CBBUSCAVISUALPROXY A 
                        LEFT JOIN {Schema}CBUSUARIO B ON A.USUARIOIDALTERACAO = B.ID 
                        LEFT JOIN {Schema}CBUSUARIO C ON A.USUARIOIDCRIACAO = C.ID 
                        WHERE A.USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND A.PUBLICO = '1' ORDER BY A.NOME
                    ";
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                case BancoDeDados.Teradata:
                    // The LEFT JOINs keep a search even when its creator or last editor has no
                    // CBUSUARIO row; the joined LOGIN columns are then null.
                    query = @"
                        SELECT A.ID AS ID, A.PASTAID AS PASTAID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, C.LOGIN AS USUARIOCRIACAO, A.DATAALTERACAO AS DATAALTERACAO, A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, B.LOGIN AS USUARIOALTERACAO, A.PUBLICO AS PUBLICO, A.EDITAVEL AS EDITAVEL
                        FROM CBBUSCAVISUALPROXY A 
                        LEFT JOIN CBUSUARIO B ON A.USUARIOIDALTERACAO = B.ID 
                        LEFT JOIN CBUSUARIO C ON A.USUARIOIDCRIACAO = C.ID 
                        WHERE A.USUARIOIDCRIACAO <> @pUsuarioIDCriacao AND A.PUBLICO = '1' ORDER BY A.NOME
                    ";
                    break;
                case BancoDeDados.Postgre:
                    query = $@"
                        SELECT A.ID AS ID, A.PASTAID AS PASTAID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, C.LOGIN AS USUARIOCRIACAO, A.DATAALTERACAO AS DATAALTERACAO, A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, B.LOGIN AS USUARIOALTERACAO, A.PUBLICO AS PUBLICO, A.EDITAVEL AS EDITAVEL
                        FROM {Schema}CBBUSCAVISUALPROXY A 
                        LEFT JOIN {Schema}CBUSUARIO B ON A.USUARIOIDALTERACAO = B.ID 
                        LEFT JOIN {Schema}CBUSUARIO C ON A.USUARIOIDCRIACAO = C.ID 
                        WHERE A.USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND A.PUBLICO = '1' ORDER BY A.NOME
                    ";
                    break;
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            // The caller's ID is bound to the not-equal filter, not to a creator match.
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper uti = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            DbDataReader dr = uti.ExecuteReader(query, parametros);

            // Maps each row in the ORDER BY A.NOME order, so the list comes back sorted by name as
            // the database compares text.
            while (dr.Read())
            {
                lstPesquisas.Add(PopulaPesquisaVisual(dr));
            }

            dr.Dispose();

            return lstPesquisas;
        }

        /// <summary>
        /// Busca as buscas visuais que o usuário criou.
        /// </summary>
        /// <returns>List<ArquivoCaseboard></returns>
        public List<ArquivoCaseboard> GetBuscasVisuaisDoUsuario(int usuarioLogadoID)
        {
            // Returns every search the given user created, public or private, sorted by name. A
            // user with none gets an empty list.
            List<ArquivoCaseboard> lstPesquisas = new List<ArquivoCaseboard>();
            string query = string.Empty;

            // Unlike GetBuscasVisuaisPublicas, Oracle and Postgre share one case here because
            // their text is the same.
            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                case BancoDeDados.Teradata:
                    query = @"
                        SELECT A.ID AS ID, A.PASTAID AS PASTAID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, C.LOGIN AS USUARIOCRIACAO, A.DATAALTERACAO AS DATAALTERACAO, A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, B.LOGIN AS USUARIOALTERACAO, A.PUBLICO AS PUBLICO, A.EDITAVEL AS EDITAVEL
                        FROM CBBUSCAVISUALPROXY A 
                        LEFT JOIN CBUSUARIO B ON A.USUARIOIDALTERACAO = B.ID 
                        LEFT JOIN CBUSUARIO C ON A.USUARIOIDCRIACAO = C.ID 
                        WHERE A.USUARIOIDCRIACAO = @pUsuarioIDCriacao ORDER BY A.NOME
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    query = $@"
                        SELECT A.ID AS ID, A.PASTAID AS PASTAID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, C.LOGIN AS USUARIOCRIACAO, A.DATAALTERACAO AS DATAALTERACAO, A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, B.LOGIN AS USUARIOALTERACAO, A.PUBLICO AS PUBLICO, A.EDITAVEL AS EDITAVEL
                        FROM {Schema}CBBUSCAVISUALPROXY A 
                        LEFT JOIN {Schema}CBUSUARIO B ON A.USUARIOIDALTERACAO = B.ID 
                        LEFT JOIN {Schema}CBUSUARIO C ON A.USUARIOIDCRIACAO = C.ID 
                        WHERE A.USUARIOIDCRIACAO = :pUsuarioIDCriacao ORDER BY A.NOME
                    ";
                    break;
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper uti = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            DbDataReader dr = uti.ExecuteReader(query, parametros);

            // Each row goes through the same mapper as the single lookup, so the same
            // required-column rules apply.
            while (dr.Read())
            {
                lstPesquisas.Add(PopulaPesquisaVisual(dr));
            }
            dr.Dispose();

            return lstPesquisas;
        }

        /// <summary>
        /// Exclui a busca visual
        /// </summary>
        /// <param name="usuarioID">usuarioID</param>
        /// <param name="buscaVisualID">buscaVisualID</param>
        public void Excluir(int usuarioID, int buscaVisualID)
        {
            // The delete affects a row only when both the ID and the creator match. A call by a
            // user who did not create the search changes zero rows and raises nothing in this
            // method.
            string query = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                case BancoDeDados.Teradata:
                    query = @"
                        DELETE FROM CBBUSCAVISUALPROXY 
                        WHERE ID = @pID AND USUARIOIDCRIACAO = @pUsuarioIDCriacao
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    query = $@"
                        DELETE FROM {Schema}CBBUSCAVISUALPROXY 
                        WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
                    ";
                    break;
            }

            // Both the ID and the creator are bound, and both appear in the WHERE clause of either
            // query text.
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pID", buscaVisualID));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID));

            DBHelper uti = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            // Runs the delete through the helper; nothing is returned, so the caller cannot tell
            // from this method whether a row was removed.
            uti.ExecuteNonQuery(query, parametros, true);
        }

        /// <summary>
        /// Inserir busca visual
        /// </summary>
        /// <param name="usuarioID">ID do usuario</param>
        /// <param name="buscaVisual">Array de bytes</param>
        /// <param name="nome">Nome da pesquisa</param>
        /// <param name="publico">Busca publica (true) ou privada (false)</param>
        /// <returns>int</returns>
        public int InserirBuscaVisual(int usuarioID, byte[] buscaVisual, string nome, bool publico)
        {
            // Holds the new row's ID; it stays 0 if the provider matches none of the cases below.
            // Three insert texts are prepared up front and one is chosen by provider. Oracle takes
            // the ID from a sequence and hands it back through RETURNING INTO. Postgre relies on
            // the table to fill ID and returns it with RETURNING ID. The others run a follow-up
            // SELECT @@IDENTITY in the same batch.
            int iIDBuscaVisual = 0;

            /* Oracle */
            string query_oracle = $@"
                INSERT INTO {Schema}CBBUSCAVISUALPROXY 
                (
                    ID,
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    BuscaVisual,
                    Publico
               ) 
                    VALUES 
               (
                    {Schema}SEQUENCE_CBBUSCAVISUAL.NextVal, 
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pBuscaVisual,
                    :pPublico
               )
               RETURNING ID INTO :pIDRetorno 
            ";

            /* Postgre */
            string query_postgre = $@"
                INSERT INTO {Schema}cbBuscaVisualProxy 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    BuscaVisual,
                    Publico
               ) 
                    VALUES 
               (                    
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pBuscaVisual,
                    :pPublico
               )
               RETURNING ID;
            ";

            /* SqlServer, MySql e Teradata */
            string query_mySql = @"
                INSERT INTO cbBuscaVisualProxy 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    BuscaVisual,
                    Publico
               ) 
                    VALUES 
               (
                    @pDataCriacao, 
                    @pUsuarioIdCriacao, 
                    @pNome, 
                    @pBuscaVisual,
                    @pPublico
               );
               SELECT @@IDENTITY 
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            // Creation time comes from the application server's local clock, not the database's.
            parametros.Add(new DBHelper.Parametro("pDataCriacao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIdCriacao", usuarioID));
            parametros.Add(new DBHelper.Parametro("pNome", nome));
            parametros.Add(new DBHelper.Parametro("pBuscaVisual", buscaVisual));
            // Stored as the character '1' or '0', matching the PUBLICO = '1' filter used by
            // GetBuscasVisuaisPublicas; for example, publico true writes '1'.
            parametros.Add(new DBHelper.Parametro("pPublico", publico ? '1' : '0'));
            
            DBHelper helper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            // Branches on the helper's Provider, which was built from _conexao.Tipo on the line
            // above.
            switch (helper.Provider)
            {
                case BancoDeDados.Oracle:
                    // Oracle returns the generated ID through an output parameter instead of a
                    // result set, so it must be added to the list before the command runs.
                    parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                    helper.ExecuteNonQuery(query_oracle, parametros, false, false);
                    // The output value is read back from the helper's command after execution. The
                    // command is then disposed explicitly.
                    iIDBuscaVisual = Convert.ToInt32(helper.cmd.Parameters["pIDRetorno"].Value);
                    helper.cmd.Dispose();
                    break;
                case BancoDeDados.Postgre:
                    // RETURNING ID makes the insert produce a one-value result, which
                    // ExecuteScalar returns and Convert turns into the int.
                    iIDBuscaVisual = Convert.ToInt32(helper.ExecuteScalar(query_postgre, parametros, true));
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                case BancoDeDados.Teradata:
                    // The batch ends with SELECT @@IDENTITY, so the scalar result is the identity
                    // value generated in the current connection.
                    iIDBuscaVisual = Convert.ToInt32(helper.ExecuteScalar(query_mySql, parametros, true));
                    break;
            }

            return iIDBuscaVisual;
        }

        /// <summary>
        /// Alterar busca visual
        /// </summary>
        /// <param name="buscaVisual">Array de bytes</param>
        /// <param name="buscaVisualNome">Nome da busca visual</param>
        /// <param name="usuarioID">ID do usuario</param>
        /// <param name="buscaVisualID">ID da busca visual</param>
        public void AlterarBuscaVisual(byte[] buscaVisual, string buscaVisualNome, int usuarioID, int buscaVisualID)
        {
            // Checks run in order: search ID, then user ID, then payload. Each failure throws with
            // a localized message from Lang.Message, before any SQL is built.
            if (buscaVisualID == 0)
            {
                throw new Exception(Lang.Message("ID_da_Pesquisa_Visual_nao_pode_ser_0"));
            }

            if (usuarioID == 0)
            {
                throw new Exception(Lang.Message("ID_do_usuario_nao_pode_ser_0"));
            }


            // An empty array is rejected here. A null array is not checked first, so reading
            // Length on it throws NullReferenceException.
            if (buscaVisual.Length == 0)
            {
                throw new Exception(Lang.Message("Busca_nao_pode_ser_vazia"));
            }

            string query = string.Empty;

            // A null name means "keep the current name": the chosen UPDATE leaves NOME out. A
            // non-null name, even an empty string, overwrites it.
            if (buscaVisualNome == null)
            {
                switch (_conexao.Tipo)
                {
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        query = @"
                            UPDATE CBBUSCAVISUALPROXY SET 
                                DATAALTERACAO = @pDataAlteracao, 
                                USUARIOIDALTERACAO = @pUsuarioIDAlteracao, 
                                BUSCAVISUAL = @pBuscaVisual
                            WHERE ID = @pID
                        ";
                        break;
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                        query = $@"
                            UPDATE {Schema}CBBUSCAVISUALPROXY SET 
                                DATAALTERACAO = @pDataAlteracao, 
                                USUARIOIDALTERACAO = @pUsuarioIDAlteracao, 
                                BUSCAVISUAL = @pBuscaVisual
                            WHERE ID = :pID
                        ";
                        break;
                }
            }
            else
            {
                // With a name given, the Oracle and Postgre text uses : placeholders for every
                // column and the schema prefix.
                switch (_conexao.Tipo)
                {
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        query = @"
                            UPDATE CBBUSCAVISUALPROXY SET 
                                DATAALTERACAO = @pDataAlteracao, 
                                USUARIOIDALTERACAO = @pUsuarioIDAlteracao, 
                                NOME = @pNome, 
                                BUSCAVISUAL = @pBuscaVisual
                            WHERE ID = @pID
                        ";
                        break;
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                        query = $@"
                            UPDATE {Schema}CBBUSCAVISUALPROXY SET 
                                DATAALTERACAO = :pDataAlteracao, 
                                USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                                NOME = :pNome, 
                                BUSCAVISUAL = :pBuscaVisual
                            WHERE ID = :pID
                        ";
                        break;
                }
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            // Alteration time comes from the application server's local clock.
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioID));

            // pNome is bound only when the name is non-null, matching the UPDATE text that
            // includes NOME.
            if (buscaVisualNome != null)
            {
                parametros.Add(new DBHelper.Parametro("pNome", buscaVisualNome));
            }

            parametros.Add(new DBHelper.Parametro("pBuscaVisual", buscaVisual));
            // The WHERE clause matches on ID alone, so usuarioID is only recorded as the altering
            // user and does not limit which row is changed.
            parametros.Add(new DBHelper.Parametro("pID", buscaVisualID));

            DBHelper uti = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            uti.ExecuteNonQuery(query, parametros, true);
        }

        /// <summary>
        /// Altera a permissão de uma busca para publica ou privada
        /// </summary>
        /// <param name="usuarioID">ID do usuario</param>
        /// <param name="publico">Busca publica (true) ou privada (false)</param>
        /// <param name="buscaVisualID">ID da busca visual</param>
        public void AlteraPermissaoPublica(int usuarioID, bool publico, int buscaVisualID)
        {
            // Flips a search between public and private and stamps the change time and user. It
            // applies only to the creator's own search.
            string query = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                case BancoDeDados.Teradata:
                    query = @"
                        UPDATE CBBUSCAVISUALPROXY SET 
                            PUBLICO = @pPublico,
                            DATAALTERACAO = @pDataAlteracao, 
                            USUARIOIDALTERACAO = @pUsuarioIDAlteracao
                        WHERE ID = @pID AND USUARIOIDCRIACAO = @pUsuarioIDCriacao
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    query = $@"
                        UPDATE {Schema}CBBUSCAVISUALPROXY SET 
                            PUBLICO = :pPublico,
                            DATAALTERACAO = :pDataAlteracao, 
                            USUARIOIDALTERACAO = :pUsuarioIDAlteracao
                        WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
                    ";
                    break;
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            // The same '1'/'0' encoding as InserirBuscaVisual, so a search made public here shows
            // up in GetBuscasVisuaisPublicas for other users.
            parametros.Add(new DBHelper.Parametro("pPublico", publico ? '1' : '0'));
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioID));
            parametros.Add(new DBHelper.Parametro("pID", buscaVisualID));
            // The same usuarioID is bound twice, once as the altering user and once as the
            // required creator. A user who did not create the search matches no row, and nothing
            // is updated.
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID));

            DBHelper uti = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            // Runs the update; no row count is returned, so a non-matching ID or creator passes
            // silently.
            uti.ExecuteNonQuery(query, parametros, true);
        }
    }
}
