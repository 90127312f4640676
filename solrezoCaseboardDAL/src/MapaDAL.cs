/*
 * Reads and writes map records in the cbmapa table and handles the SQL differences between Oracle,
 * Postgre, SQL Server, Teradata and MySQL. Every method gets its connection through
 * ConexaoAnalise, which returns the analysis server of a ConexaoCaseboard or the plain Conexao it
 * was given. Most statements prefix the table with the Schema string that the constructor sets
 * once. InserirMapa, AlterarMapa and ExcluirMapa choose a statement text by database type, bind
 * their values through DBHelper.Parametro lists, and write a LogDAL audit entry on success and on
 * failure, rethrowing after a failure. Rows read back are turned into ArquivoCaseboard objects by
 * PopulaMapa.
 */
using System;
using System.Collections.Generic;
using System.Data;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.Caseboard.SEC;
using System.Data.Common;

namespace _solrezo.Caseboard.DAL
{
    public class MapaDAL
    {
        /// <summary>
        /// Set only by the Conexao constructor; it stays null when the instance was built from a
        /// ConexaoCaseboard.
        /// </summary>
        private Conexao _conexao;
        /// <summary>
        /// Set only by the ConexaoCaseboard constructor; ConexaoAnalise checks it for null to
        /// decide which connection to return.
        /// </summary>
        private ConexaoCaseboard Conexao { get; set; }

        private Conexao ConexaoAnalise
        {
            get
            {
                // Falls back to _conexao when the instance came from the Conexao constructor,
                // because Conexao stays null there.
                return Conexao != null ? Conexao.ConexaoServidorAnalise : _conexao;
            }
        }

        /// <summary>
        /// Table prefix ending in a dot: a schema named anl gives "anl.", so "{0}CBMAPA" becomes
        /// "anl.CBMAPA". A null or empty schema gives "" and an unqualified table name.
        /// </summary>
        private string Schema { get; set; }

        /// <summary>
        /// The null check must come before the Schema line, which dereferences ConexaoAnalise and
        /// so reads the analysis server of this object.
        /// </summary>
        public MapaDAL(ConexaoCaseboard conexao)
        {
            if (conexao == null)
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }

            Conexao = conexao;
            Schema = (string.IsNullOrEmpty(ConexaoAnalise.Schema) ? "" : ConexaoAnalise.Schema + ".");
        }

        /// <summary>
        /// For callers that already hold the analysis connection. Conexao stays null here, so
        /// ConexaoAnalise returns this object.
        /// </summary>
        public MapaDAL(Conexao conexao)
        {
            if (conexao == null)
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }

            _conexao = conexao;
            Schema = (string.IsNullOrEmpty(conexao.Schema) ? "" : conexao.Schema + ".");
        }

        /// <summary>
        /// Retorna os IDs dos usuários, exceto o logado, que possuem Mapas.
        /// </summary>
        /// <param name="usuarioID">Usuário logado no Caseboard.</param>
        public DataTable GetIDUsuariosMapasPublicos(int usuarioID)
        {
            try
            {
                // Uses ConexaoAnalise, so this works with either constructor.
                DBHelper helper = new DBHelper(ConexaoAnalise, null);

                // usuarioID is an int, so only a number is interpolated. The query returns the
                // distinct creators of every map not created by that user and does not filter on
                // the publico column.
                string sql = $"SELECT DISTINCT usuarioidcriacao FROM {Schema}cbmapa WHERE usuarioidcriacao != {usuarioID}";
                DataSet ds = helper.DataAdapter(sql, true);

                // The single SELECT fills the first table of the DataSet that DataAdapter returns.
                return ds.Tables[0];
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Retorna lista de Mapas públicos e de usuários que não são o logado.
        /// </summary>
        /// <param name="usuarioID">ID do usuário logado no Caseboard.</param>
        public DataTable GetMapasPublicos(int usuarioID)
        {
            try
            {
                DBHelper helper = new DBHelper(ConexaoAnalise);
                // Here the table prefix comes from GetSchema on the connection, not from the
                // Schema property set in the constructor.
                string schema = ConexaoAnalise.GetSchema();

                // The literal compared with publico is produced by RetornaValorSimNao from
                // helper.Provider and true, so its text can differ from one database to another.
                string sql = $"SELECT * FROM {schema}cbmapa WHERE usuarioidcriacao != {usuarioID} AND publico = {BancoDeDadosHelper.RetornaValorSimNao(helper.Provider, true)}";

                DataSet ds = helper.DataAdapter(sql, true);

                return ds.Tables[0];
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Retorna lista de Mapas pertencentes ao UsuarioIDCriacao.
        /// </summary>
        /// <param name="usuarioLogadoID">Usuário logado no Caseboard.</param>
        public List<ArquivoCaseboard> GetMapasDoUsuario(int usuarioLogadoID)
        {
            // Returned empty when the user has no maps.
            List<ArquivoCaseboard> lca = new List<ArquivoCaseboard>();

            // Written with ':' parameter markers and sorted by NOME, so the list comes back
            // ordered by map name.
            string query = string.Format
                (
            @"
                SELECT A.ID AS ID, A.PASTAID AS PASTAID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, A.DATAALTERACAO AS DATAALTERACAO, A.PUBLICO AS PUBLICO, A.EDITAVEL AS EDITAVEL, A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, A.MAPA AS MAPA
                FROM {0}CBMAPA A
                WHERE A.USUARIOIDCRIACAO = :pUsuarioIDCriacao ORDER BY A.NOME
            ", Schema);

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            // SQL Server and Teradata take '@' markers, so every ':' in the text is replaced;
            // other providers get the query as written.
            DbDataReader rs = dbHelper.ExecuteReader(dbHelper.Provider == BancoDeDados.SqlServer || dbHelper.Provider == BancoDeDados.Teradata ? query.Replace(':', '@') : query, parametros);

            // Each row becomes one ArquivoCaseboard through PopulaMapa, in the order the database
            // returns them.
            while (rs.Read())
            {
                lca.Add(PopulaMapa(rs));
            }

            rs.Dispose();
            return lca;
        }

        public int InserirMapa(ArquivoCaseboard arquivoMapa, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            try
            {
                DBHelper dBHelper = new DBHelper(ConexaoAnalise);

                // Stays 0 when the provider matches none of the switch cases below.
                int IDRetorno = 0;
                // Oracle form: the ID comes from the schema's SEQUENCE_CBMAPA sequence, and
                // RETURNING ... INTO hands it back through the pIDRetorno output parameter.
                string sql = string.Format(@"
                INSERT INTO {0}CBMAPA 
                (
                    ID,
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    Mapa,
                    PastaId,
                    Publico,
                    Editavel
               ) 
                    VALUES 
               (
                    {0}SEQUENCE_CBMAPA.NextVal, 
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pMapa,
                    :pPastaId,
                    :pPublico,
                    :pEditavel
               )
               RETURNING ID INTO :pIDRetorno 
            ", Schema);
                // Postgre form: it leaves out the ID column so the database supplies it, and
                // RETURNING ID makes the new value the scalar result.
                string sqlPostgre = string.Format(@"
                INSERT INTO {0}cbMapa 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    Mapa,
                    PastaId,
                    Publico,
                    Editavel
               ) 
                    VALUES 
               (                    
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pMapa,
                    :pPastaId,
                    :pPublico,
                    :pEditavel
               )
               RETURNING ID;
            ", Schema);

                // SQL Server and Teradata form: it has no schema prefix and uses '@' markers.
                // SELECT @@IDENTITY after the insert returns the generated ID as the scalar
                // result.
                string sqlSqlServer = @"
                INSERT INTO cbMapa 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    Mapa,
                    PastaId,
                    Publico,
                    Editavel
               ) 
                    VALUES 
               (
                    @pDataCriacao, 
                    @pUsuarioIdCriacao, 
                    @pNome, 
                    @pMapa,
                    @pPastaId,
                    @pPublico,
                    @pEditavel
               )
               SELECT @@IDENTITY 
            ";
                // MySQL form: it has no schema prefix, and SELECT LAST_INSERT_ID() in the same
                // batch returns the generated key.
                string sqlMYSQL = @"
                INSERT INTO cbMapa 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    Mapa,
                    PastaId,
                    Publico,
                    Editavel
               ) 
                    VALUES 
               (
                    @pDataCriacao, 
                    @pUsuarioIdCriacao, 
                    @pNome, 
                    @pMapa,
                    @pPastaId,
                    @pPublico,
                    @pEditavel
               );
               SELECT LAST_INSERT_ID(); 
            ";

                // The seven value parameters are shared by all four statement texts; only Oracle
                // adds an eighth, output parameter below.
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pDataCriacao", arquivoMapa.DataCriacao));
                parametros.Add(new DBHelper.Parametro("pUsuarioIdCriacao", arquivoMapa.IDUsuarioCriacao));
                parametros.Add(new DBHelper.Parametro("pNome", arquivoMapa.NomeArquivo));
                parametros.Add(new DBHelper.Parametro("pMapa", arquivoMapa.ArquivoBinario));
                parametros.Add(new DBHelper.Parametro("pPastaId", arquivoMapa.IDPasta));
                // Publico and Editavel are converted by RetornaValorBooleanoParaInsert according
                // to ConexaoAnalise.Tipo, while the switch below branches on dBHelper.Provider.
                parametros.Add(new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, arquivoMapa.Publico)));
                parametros.Add(new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, arquivoMapa.Editavel)));


                switch (dBHelper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Declared as an output parameter with 0 as its starting value; the
                        // RETURNING INTO clause fills it with the sequence value.
                        parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                        dBHelper.ExecuteNonQuery(sql, parametros, false, false);
                        // The value is read from dBHelper.cmd, the command the helper kept after
                        // ExecuteNonQuery, so this read must come before that command is disposed
                        // on the next line.
                        IDRetorno = Convert.ToInt32(dBHelper.cmd.Parameters["pIDRetorno"].Value);
                        dBHelper.cmd.Dispose();
                        break;
                    case BancoDeDados.Postgre:
                        IDRetorno = Convert.ToInt32(dBHelper.ExecuteScalar(sqlPostgre, parametros));
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.Teradata:
                        IDRetorno = Convert.ToInt32(dBHelper.ExecuteScalar(sqlSqlServer, parametros));
                        break;
                    case BancoDeDados.MySQL:
                        IDRetorno = Convert.ToInt32(dBHelper.ExecuteScalar(sqlMYSQL, parametros));
                        break;
                    // Any other provider runs no insert. The method then logs success with ID 0
                    // and returns 0.
                    default:
                        break;
                }

                LogDAL logDAL = new LogDAL(ConexaoAnalise);
                // The success entry records the new map ID and an empty error text.
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, IDRetorno, Lang.Label("Mapa"), Lang.Label("Inserir"), Lang.Message("Inserir_Mapa"), (int)ferramenta, Lang.Label("Sucesso"), ipMaquina, "", ConexaoAnalise);


                return IDRetorno;
            }
            catch (Exception ex)
            {
                // The failure entry carries a null ID and the exception message; throw; then
                // rethrows the original exception with its stack trace intact.
                LogDAL logDAL = new LogDAL(ConexaoAnalise);
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Mapa"), Lang.Label("Inserir"), Lang.Message("Inserir_Mapa"), (int)ferramenta, Lang.Label("Erro"), ipMaquina, ex.Message, ConexaoAnalise);

                throw;
            }
        }

        public void AlterarMapa(ArquivoCaseboard arquivoMapa, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            // Created before the try block so the catch block can also log failures from the
            // validation checks.
            LogDAL logDAL = new LogDAL(ConexaoAnalise);

            try
            {
                // Negative IDs are rejected with localized messages; 0 passes both checks.
                if (arquivoMapa.ID < 0)
                {
                    throw new Exception(Lang.Message("ID_do_Mapa_nao_pode_ser_menor_que_0"));
                }
                if (arquivoMapa.IDUsuarioCriacao < 0)
                {
                    throw new Exception(Lang.Message("ID_do_usuario_nao_pode_ser_menor_que_0"));
                }
                // A null ArquivoBinario throws NullReferenceException here, and the catch block
                // logs and rethrows it like any other error.
                if (arquivoMapa.ArquivoBinario.Length == 0)
                {
                    throw new Exception(Lang.Message("Mapa_nao_pode_ser_vazio"));
                }

                string sql = string.Empty;

                // A null NomeArquivo selects statements without NOME, which leaves the stored name
                // unchanged; any non-null name, even an empty one, is written.
                if (arquivoMapa.NomeArquivo == null)
                {
                    // MySQL and Teradata reuse the SQL Server text, which has no schema and uses
                    // '@' markers; Oracle reuses the Postgre text, which has the schema prefix and
                    // ':' markers. A type outside these five leaves sql empty.
                    switch (ConexaoAnalise.Tipo)
                    {
                        case BancoDeDados.MySQL: goto case BancoDeDados.SqlServer;
                        case BancoDeDados.Teradata: goto case BancoDeDados.SqlServer;
                        case BancoDeDados.SqlServer:
                            sql = @"
                            UPDATE CBMAPA SET 
                                DATAALTERACAO = @pDataAlteracao, 
                                USUARIOIDALTERACAO = @pUsuarioIDAlteracao, 
                                MAPA = @pMapa,
                                PASTAID = @pPastaId
                            WHERE ID = @pID
                        ";
                            break;
                        case BancoDeDados.Oracle: goto case BancoDeDados.Postgre;
                        case BancoDeDados.Postgre:
                            sql = string.Format(@"
                            UPDATE {0}CBMAPA SET 
                                DATAALTERACAO = :pDataAlteracao, 
                                USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                                MAPA = :pMapa,
                                PASTAID = :pPastaId
                            WHERE ID = :pID
                        ", Schema);
                            break;
                    }
                }
                else
                {
                    switch (ConexaoAnalise.Tipo)
                    {
                        case BancoDeDados.MySQL: goto case BancoDeDados.SqlServer;
                        case BancoDeDados.Teradata: goto case BancoDeDados.SqlServer;
                        case BancoDeDados.SqlServer:
                            sql = @"
                            UPDATE CBMAPA SET 
                                DATAALTERACAO = @pDataAlteracao, 
                                USUARIOIDALTERACAO = @pUsuarioIDAlteracao, 
                                NOME = @pNome, 
                                MAPA = @pMapa,
                                PASTAID = @pPastaId
                            WHERE ID = @pID
                        ";
                            break;
                        case BancoDeDados.Oracle: goto case BancoDeDados.Postgre;
                        case BancoDeDados.Postgre:
                            sql = string.Format(@"
                            UPDATE {0}CBMAPA SET 
                                DATAALTERACAO = :pDataAlteracao, 
                                USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                                NOME = :pNome, 
                                MAPA = :pMapa,
                                PASTAID = :pPastaId
                            WHERE ID = :pID
                        ", Schema);
                            break;
                    }
                }

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pDataAlteracao", arquivoMapa.DataUltimaAlteracao));
                parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", arquivoMapa.IDUsuarioAlteracao));
                // pNome is handled only when a name exists, matching the statement chosen above,
                // which contains :pNome or @pNome only in that case.
                if (arquivoMapa.NomeArquivo != null)
                {
                    // For Oracle the name is written into the statement as a quoted literal with
                    // single quotes doubled, so Mapa d'agua becomes 'Mapa d''agua' and no pNome
                    // parameter is bound. Other databases bind pNome.
                    if (ConexaoAnalise.Tipo == BancoDeDados.Oracle)
                    {
                        sql = sql.Replace(":pNome", "'" + arquivoMapa.NomeArquivo.Replace("'", "''") + "'");
                    }
                    else
                    {
                        parametros.Add(new DBHelper.Parametro("pNome", arquivoMapa.NomeArquivo));
                    }
                }
                parametros.Add(new DBHelper.Parametro("pMapa", arquivoMapa.ArquivoBinario));
                parametros.Add(new DBHelper.Parametro("pPastaId", arquivoMapa.IDPasta));
                // pID is the only condition in the WHERE clause, so this update does not check who
                // created the map.
                parametros.Add(new DBHelper.Parametro("pID", arquivoMapa.ID));

                DBHelper dBHelper = new DBHelper(ConexaoAnalise);
                dBHelper.ExecuteNonQuery(sql, parametros);

                // Logged against arquivoMapa.ID for both outcomes, since that ID is known before
                // the update runs.
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, arquivoMapa.ID, Lang.Label("Mapa"), Lang.Label("Alterar"), Lang.Message("Alterar_Mapa"), (int)ferramenta, Lang.Label("Sucesso"), ipMaquina, "", ConexaoAnalise);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, arquivoMapa.ID, Lang.Label("Mapa"), Lang.Label("Alterar"), Lang.Message("Alterar_Mapa"), (int)ferramenta, Lang.Label("Erro"), ipMaquina, ex.Message, ConexaoAnalise);
                throw;
            }
        }

        /// <summary>
        /// Exclui o Mapa.
        /// </summary>
        /// <param name="usuario">Usuário logado, criador do Mapa.</param>
        /// <param name="mapaID">ID do Mapa a ser excluído.</param>
        public void ExcluirMapa(Usuario usuario, int mapaID, Ferramenta ferramenta, string ipMaquina)
        {
            // Created before the try block so the catch block can log with it.
            LogDAL logDAL = new LogDAL(ConexaoAnalise);

            try
            {
                // Stays empty for a database type outside the cases below.
                string sql = string.Empty;

                switch (ConexaoAnalise.Tipo)
                {
                    case BancoDeDados.MySQL: goto case BancoDeDados.SqlServer;
                    case BancoDeDados.Teradata: goto case BancoDeDados.SqlServer;
                    case BancoDeDados.SqlServer:
                        // The creator condition means a row is deleted only for the map's creator.
                        // Another user's ID matches no row and raises no error here, so success is
                        // still logged.
                        sql = @"
                      DELETE FROM CBMAPA
                      WHERE ID = @pID AND USUARIOIDCRIACAO = @pUsuarioIDCriacao
                    ";
                        break;
                    case BancoDeDados.Oracle: goto case BancoDeDados.Postgre;
                    case BancoDeDados.Postgre:
                        // Same filter as the SQL Server text, with the schema prefix and ':'
                        // markers that Oracle and Postgre share.
                        sql = string.Format(@"
                      DELETE FROM {0}CBMAPA
                      WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
                    ", Schema);
                        break;
                }

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pID", mapaID));
                // The logged-in user's ID is bound as the creator filter.
                parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuario.UsuarioID));

                DBHelper dBHelper = new DBHelper(ConexaoAnalise);
                dBHelper.ExecuteNonQuery(sql, parametros);

                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, mapaID, Lang.Label("Mapa"), Lang.Label("Excluir"), Lang.Message("Excluir_Mapa"), (int)ferramenta, Lang.Label("Sucesso"), ipMaquina, "", ConexaoAnalise);
            }
            catch (Exception ex)
            {
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, mapaID, Lang.Label("Mapa"), Lang.Label("Excluir"), Lang.Message("Excluir_Mapa"), (int)ferramenta, Lang.Label("Erro"), ipMaquina, ex.Message, ConexaoAnalise);

                throw;
            }

        }

        /// <summary>
        /// Altera o nível de acessibilidade o mapa.
        /// </summary>
        /// <param name="usuarioID">ID do usuário logado no caseboard.</param>
        /// <param name="publico">Se o mapa pode ser acessado por outros usuários.</param>
        /// <param name="editavel">Se o mapa pode ser editado por outros usuários.</param>
        /// <param name="mapaID">ID do mapa que se quer alterar.</param>
        public void AlteraAcessibilidade(int usuarioID, bool publico, bool editavel, int mapaID)
        {
            try
            {
                string query = string.Empty;

                // MySQL and Teradata fall through to the SQL Server text; Oracle falls through to
                // the Postgre text. Any other type leaves query empty.
                switch (ConexaoAnalise.Tipo)
                {
                    case BancoDeDados.MySQL: goto case BancoDeDados.SqlServer;
                    case BancoDeDados.Teradata: goto case BancoDeDados.SqlServer;
                    case BancoDeDados.SqlServer:
                        query = @"
                        UPDATE CBMAPA SET 
                            PUBLICO = @pPublico,
                            EDITAVEL = @pEditavel,
                            DATAALTERACAO = @pDataAlteracao, 
                            USUARIOIDALTERACAO = @pUsuarioIDAlteracao
                        WHERE ID = @pID AND USUARIOIDCRIACAO = @pUsuarioIDCriacao
                    ";
                        break;
                    case BancoDeDados.Oracle: goto case BancoDeDados.Postgre;
                    case BancoDeDados.Postgre:
                        query = string.Format(@"
                        UPDATE {0}CBMAPA SET 
                            PUBLICO = :pPublico,
                            EDITAVEL = :pEditavel,
                            DATAALTERACAO = :pDataAlteracao, 
                            USUARIOIDALTERACAO = :pUsuarioIDAlteracao
                        WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
                    ", Schema);
                        break;
                }

                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                // SQL Server and Teradata get the flags converted by
                // RetornaValorBooleanoSQLEOracle; Oracle, Postgre and MySQL get the bool values as
                // they are.
                if (ConexaoAnalise.Tipo == BancoDeDados.SqlServer || ConexaoAnalise.Tipo == BancoDeDados.Teradata)
                {
                    parametros.Add(new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(publico)));
                    parametros.Add(new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(editavel)));
                }
                else
                {
                    parametros.Add(new DBHelper.Parametro("pPublico", publico));
                    parametros.Add(new DBHelper.Parametro("pEditavel", editavel));
                }
                // The change time is the local clock of the machine running this code.
                parametros.Add(new DBHelper.Parametro("pDataAlteracao", System.DateTime.Now));
                parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioID));
                parametros.Add(new DBHelper.Parametro("pID", mapaID));
                // The same usuarioID fills both the modifier and the creator filter, so the row
                // changes only when the caller created the map, and the caller is then recorded as
                // its last modifier.
                parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID));

                DBHelper dBHelper = new DBHelper(ConexaoAnalise);
                // No audit entry is written for this change, unlike in the insert, update and
                // delete methods.
                dBHelper.ExecuteNonQuery(dBHelper.Provider == BancoDeDados.SqlServer || dBHelper.Provider == BancoDeDados.Teradata ? query.Replace(':', '@') : query, parametros);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Preenche um objeto ArquivoCaseboard a partir do DataReader.
        /// </summary>
        /// <param name="dr">DataReader.</param>
        /// <returns>ArquivoCaseboard.</returns>
        private ArquivoCaseboard PopulaMapa(DbDataReader dr)
        {
            ArquivoCaseboard arquivoMapa = new ArquivoCaseboard();
            // Every object built here is tagged Ferramenta.Mapa, whatever the row contains.
            arquivoMapa.Tipo = Ferramenta.Mapa;
            arquivoMapa.ID = Convert.ToInt32(dr["ID"]);
            arquivoMapa.NomeArquivo = dr["NOME"].ToString();
            arquivoMapa.IDPasta = Convert.ToInt32(dr["PASTAID"]);
            // The two boolean columns are decoded by ConverterValorBooleanoDoBanco according to
            // the current database type.
            arquivoMapa.Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(ConexaoAnalise.Tipo, dr["PUBLICO"]);
            arquivoMapa.Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(ConexaoAnalise.Tipo, dr["EDITAVEL"]);
            arquivoMapa.IDUsuarioCriacao = Convert.ToInt32(dr["USUARIOIDCRIACAO"]);
            arquivoMapa.DataCriacao = Convert.ToDateTime(dr["DATACRIACAO"]);
            // MAPA is cast directly, so the column value must already be a byte array.
            arquivoMapa.ArquivoBinario = (byte[])dr["MAPA"];
            // A NULL column reads as DBNull, whose ToString is "", so these two fields are set
            // only when a value exists and otherwise keep their ArquivoCaseboard defaults. Calling
            // Convert.ToDateTime or Convert.ToInt32 on DBNull would throw.
            if (dr["DATAALTERACAO"].ToString() != "")
            {
                arquivoMapa.DataUltimaAlteracao = Convert.ToDateTime(dr["DATAALTERACAO"]);
            }
            if (dr["USUARIOIDALTERACAO"].ToString() != "")
            {
                arquivoMapa.IDUsuarioAlteracao = Convert.ToInt32(dr["USUARIOIDALTERACAO"]);
            }

            return arquivoMapa;
        }
    }
}
