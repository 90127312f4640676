/*
 * Reads and writes caseboard file records (cbarquivo) and the rows that share them with users or
 * groups (cbsegmentacaoarquivo) through a DBHelper. The Conexao constructor stores the connection,
 * a helper and the schema prefix. The DBHelper constructor sets only the helper, so _conexao and
 * Schema stay null: methods that dereference _conexao then fail, and a null Schema adds nothing to
 * table names. Most queries are built by string interpolation. RecuperaArquivo and Inserir pass
 * named parameters instead, and the placeholder prefix and the way the new ID is returned depend
 * on the database type. InserirSegmantacaoDoArquivo runs its inserts in one transaction and closes
 * the connection afterwards.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using _solrezo.Languages;
using System.Data.Common;

namespace _solrezo.Caseboard.DAL
{
    public class ArquivoDAL
    {
        /// <summary>
        /// Supplies the schema, connection string and database type; null when the instance was
        /// built from a DBHelper.
        /// </summary>
        Conexao _conexao;
        /// <summary>
        /// Helper shared by most methods; RecuperaArquivo, GetIDUsuariosDeArquivosPublicos and
        /// Inserir declare a local of the same name that shadows it.
        /// </summary>
        readonly DBHelper _dalHelper;
        /// <summary>
        /// Read once in the Conexao constructor from GetSchema() and placed directly before table
        /// names with no separator added.
        /// </summary>
        private string Schema { get; set; }
        

        /// <summary>
        /// Método que instancia a classe ArquivoDAL.
        /// </summary>
        /// <param name="conexao">Parâmetro que informa o schema de acesso do banco de dados</param>
        /// <exception cref="NullReferenceException"></exception>
        public ArquivoDAL(Conexao conexao)
        {
            // Checked before any field is assigned, so a failed construction leaves no partially
            // built object in use.
            if (conexao == null)
                throw new NullReferenceException(Lang.Message("Conexao_nao_pode_ser_nula"));

            _conexao = conexao;
            // Target-typed new builds the shared helper from the same Conexao.
            _dalHelper = new(conexao);
            Schema = conexao.GetSchema();
        }

        /// <summary>
        /// Método que retorna a quantidade de arquivo do caseboard
        /// </summary>
        public int GetContagemDeArquivos()
        {
            try 
            {
                string strSchema = _conexao.GetSchema();
                // Only files whose objetoid matches an id in cbentidades are counted; rows
                // pointing to objects absent from that table are left out.
                string strQuery = $"SELECT COUNT(*) FROM {strSchema}cbarquivo WHERE objetoid IN (SELECT ent.id FROM {strSchema}cbentidades ent)";
                return Convert.ToInt32(_dalHelper.ExecuteScalar(strQuery));
            }
            catch
            {
                // Any failure, including a null _conexao, is reported as 0, the same value as an
                // empty table.
                return 0;
            }
        }

        /// <summary>
        /// Método que retorna um DataTable com todos os arquivos que tem texto do caseboard
        /// </summary>
        public DataTable GetArquivos()
        {
            try
            {
                string strSchema = _conexao.GetSchema();
                // Rows whose txt is NULL are also excluded, because a comparison with NULL is not
                // true in SQL.
                string strQuery = $"SELECT * FROM {strSchema}cbarquivo WHERE txt != ''";
                // DataAdapter returns a DataSet; the single SELECT fills its first table.
                return _dalHelper.DataAdapter(strQuery).Tables[0];
            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// Método que instancia a classe ArquivoDAL.
        /// </summary>
        /// <param name="dbHelper">Parâmetro que informa o banco de dados atual.</param>
        public ArquivoDAL(DBHelper dbHelper)
        {
            // Leaves _conexao and Schema unset, so only members that need nothing but the helper
            // are usable after this constructor.
            _dalHelper = dbHelper;
        }

        /// <summary>
        /// Método que monta um Arquivo a partir do registro atual do leitor.
        /// </summary>
        /// <param name="dr">Leitor posicionado no registro do arquivo.</param>
        /// <returns></returns>
        static Arquivo PopulaArquivo(DbDataReader dr)
        {
            // BINARIO is cast straight to byte[], so a DBNull value there throws
            // InvalidCastException; EXTENSAO and NOME become empty strings when DBNull.
            return new Arquivo()
            {
                Binario = (byte[])dr["BINARIO"],
                Extensao = dr["EXTENSAO"].ToString(),
                NomeArquivo = dr["NOME"].ToString()
            };
        }

        /// <summary>
        /// Returns the file with the given ID, or null when no row matches.
        /// </summary>
        public Arquivo RecuperaArquivo(long arquivoId)
        {
            Arquivo _arquivo = null;
            string query = string.Empty;
            // Uses _conexao.Schema and appends the "." itself, unlike the GetSchema() prefix used
            // elsewhere.
            string schema = string.IsNullOrEmpty(_conexao.Schema) ? "" : _conexao.Schema + ".";

            // Oracle and Firebird get colon placeholders and the schema prefix; MySQL, Teradata
            // and SqlServer get @ placeholders and no prefix. Any other type leaves the query
            // empty.
            switch (_conexao.Tipo)
            {
                case BancoDeDados.Oracle:
                case BancoDeDados.Firebird:
                    query = $"SELECT * FROM {schema}CBARQUIVO WHERE ID = :pID";
                    break;
                case BancoDeDados.MySQL:
                case BancoDeDados.Teradata:
                case BancoDeDados.SqlServer:
                    query = "SELECT * FROM CBARQUIVO WHERE ID = @pID";
                    break;
            }
           

            // The name carries no prefix; the query text holds the ":" or "@" form.
            List<DBHelper.Parametro> parametros = new() {
                new DBHelper.Parametro("pID",arquivoId)
            };
            // A fresh helper from the connection string and type is used here instead of the
            // shared field.
            DBHelper _dalHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            

            DbDataReader dr = _dalHelper.ExecuteReader(query, parametros);
            if (dr.HasRows)
            {
                // Only the first row is read; with duplicate IDs the rest are ignored.
                dr.Read();
                _arquivo = ArquivoDAL.PopulaArquivo(dr);
            }
            // The reader is closed before returning whether or not a row was found.
            dr.Close();

            return _arquivo;
        }

        /// <summary>
        /// Recupera os IDs dos usuários que possuem arquivos públicos da tabela especificada
        /// </summary>
        /// <param name="nomeTabelaFerramenta">Nome da tabela com os arquivos</param>
        /// <param name="usuarioID">O ID do usuário</param>
        /// <returns>Um DataTable com os IDs dos usuários que possuem arquivos públicos</returns>
        public DataTable GetIDUsuariosDeArquivosPublicos(int usuarioID, string nomeTabelaFerramenta)
        {
            try
            {
                DBHelper _dalHelper = new(_conexao);
                string strSchema = _conexao.GetSchema();
                // The requesting user is excluded, and the public-flag column name and its true
                // literal come from BancoDeDadosHelper per table and provider. Example: usuarioID
                // 5 gives "WHERE usuarioidcriacao != 5 AND <column> = <true value>", with DISTINCT
                // collapsing repeated creators.
                string strQuery = $"SELECT DISTINCT usuarioidcriacao FROM {strSchema}{nomeTabelaFerramenta} WHERE usuarioidcriacao != {usuarioID} AND {BancoDeDadosHelper.RetornaNomeColunaPublico(nomeTabelaFerramenta)} = {BancoDeDadosHelper.RetornaValorSimNao(_dalHelper.Provider, true)}";

                return _dalHelper.DataAdapter(strQuery).Tables[0];
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Insere um arquivo no banco de dados e, caso a inserção ocorra com sucesso, retorna o ID do objeto inserido.
        /// </summary>
        /// <param name="objetoID">O ID do objeto ao qual o arquivo pertence</param>
        /// <param name="dataCriacao">A data e hora em que a instância está sendo criada</param>
        /// <param name="binario">O binário do arquivo a ser inserido</param>
        /// <param name="extensao">A extensão do arquivo a ser inserido</param>
        /// <param name="nome">O nome do objeto a ser inserido</param>
        /// <returns>ID do arquivo inserido</returns>
        public long Inserir(long objetoID, DateTime? dataCriacao, byte[] binario, string extensao, string nome)
        {
            // A missing creation date defaults to the local current time.
            if (!dataCriacao.HasValue)
                dataCriacao = DateTime.Now;

            // Sent only in the Firebird branch, which stores an empty TXT.
            string txt = "";

            // Empty content or extension is rejected; a null array or extension would instead
            // throw NullReferenceException on Length.
            if (binario.Length == 0 || extensao.Length == 0)
                throw new Exception(Lang.Message("Template_e_ou_extensao_nao_podem_ser_vazios"));

            long objetoRetornadoID = 0;

            // A null nome is stored as an empty string.
            List<DBHelper.Parametro> parametros = new()
            {
                new DBHelper.Parametro("pDATACRIACAO", dataCriacao),
                new DBHelper.Parametro("pOBJETOID", objetoID),
                new DBHelper.Parametro("pBINARIO", binario),
                new DBHelper.Parametro("pEXTENSAO",extensao),
                new DBHelper.Parametro("pNOME", nome ?? string.Empty)
            };

            // Prefers the shared helper and builds one from _conexao only when the field is null.
            DBHelper _dalHelper = this._dalHelper ?? new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            // A provider not listed here runs no insert and the method returns 0.
            switch (_dalHelper.Provider)
            {
                case BancoDeDados.Oracle:
                    // Output parameter filled by RETURNING ID INTO with the value drawn from
                    // SEQUENCE_CBARQUIVO.
                    parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));

                    try
                    {
                        //Instai-se pois a montagem do retorno nesse caso se da atraves de um parametro passado como referencia que preenche esse variavel criada no Command
                        _dalHelper.ExecuteNonQuery(@"
                INSERT INTO CBARQUIVO 
                (
                    ID, 
                    DATACRIACAO,
                    OBJETOID, 
                    BINARIO,
                    EXTENSAO, 
                    NOME
                ) 
                    VALUES 
                (
                    SEQUENCE_CBARQUIVO.NextVal, 
                    :pDATACRIACAO,
                    :pOBJETOID, 
                    :pBINARIO, 
                    :pEXTENSAO, 
                    :pNOME
                ) 
                RETURNING ID INTO :pIDRetorno 
            ", parametros, false, true);
                        // The returned ID is read from the helper's command after execution, since
                        // Oracle reports it through the output parameter, not a result set.
                        objetoRetornadoID = Convert.ToInt64(_dalHelper.cmd.Parameters[("pIDRetorno")].Value);

                        // Disposed only after the output value has been read.
                        _dalHelper.cmd.Dispose();

                    }
                    catch
                    {
                        // The connection is closed before the exception propagates.
                        _dalHelper.ConexaoFechar();
                        throw;
                    }
                    break;

                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                case BancoDeDados.Teradata:
                    try
                    {
                        // The insert and SELECT @@IDENTITY run as one batch, so ExecuteScalar
                        // returns the identity generated for the new row.
                        objetoRetornadoID = Convert.ToInt64(_dalHelper.ExecuteScalar(@"
                INSERT INTO CBARQUIVO 
                (
                    DATACRIACAO,
                    OBJETOID, 
                    BINARIO,
                    EXTENSAO, 
                    NOME
                ) 
                    VALUES 
                (
                    @pDATACRIACAO, 
                    @pOBJETOID, 
                    @pBINARIO, 
                    @pEXTENSAO, 
                    @pNOME
                ) 
                SELECT @@IDENTITY
            ", parametros, true));
                    }
                    catch
                    {
                        _dalHelper.ConexaoFechar();
                        throw;
                    }
                    break;

                case BancoDeDados.Firebird:
                    // Firebird's insert also sets TXT, here always the empty string.
                    parametros.Add(new DBHelper.Parametro("pTXT", txt));

                    try
                    {
                        // RETURNING ID makes the insert yield the new ID as a scalar.
                        objetoRetornadoID = Convert.ToInt64(_dalHelper.ExecuteScalar(@"
                INSERT INTO CBARQUIVO 
                (       
                    DATACRIACAO,             
                    OBJETOID, 
                    BINARIO,
                    EXTENSAO, 
                    NOME,
                    TXT
                ) 
                    VALUES 
                ( 
                    :pDATACRIACAO,
                    :pOBJETOID, 
                    :pBINARIO, 
                    :pEXTENSAO, 
                    :pNOME,
                    :pTXT
                ) 
                RETURNING ID; 
            ", parametros));
                    }
                    catch (Exception ex)
                    {
                        _dalHelper.ConexaoFechar();
                        throw ex;
                    }
                    break;
            }
           
            // Remains 0 when no provider branch ran.
            return objetoRetornadoID;
        }
        /// <summary>
        /// Filters by file ID and by the tool's enum value as an integer; a tool whose value is 2
        /// gives "tipoarquivo = 2".
        /// </summary>
        public DataTable GetSegmentacoesDoArquivo(int arquivoID, Ferramenta ferramenta)
        {            
            string selectStr = $"SELECT * FROM {Schema}cbsegmentacaoarquivo " +
                               $"WHERE arquivoid = {arquivoID} " +
                               $"AND tipoarquivo = {Convert.ToInt32(ferramenta)}";

            return _dalHelper.DataAdapter(selectStr, false).Tables[0];            
        }

        /// <summary>
        /// Closes only when open, so calling it again has no effect.
        /// </summary>
        public void EncerrarConexao()
        {
            if(_dalHelper.ConexaoStatus == ConnectionState.Open)
            {
                _dalHelper.ConexaoFechar();
            }    
        }
        /// <summary>
        /// All segmentation rows of the file are inserted in one transaction.
        /// </summary>
        public void InserirSegmantacaoDoArquivo(ArquivoCaseboard arquivoCaseboard, Ferramenta ferramenta)
        {            
            try
            {
                _dalHelper.TransacaoIniciar();
                string insertSegmentacaoArquivo = string.Empty;

                foreach (var segmentacao in arquivoCaseboard.SegementacoesArquivo)
                {
                    // Each segmentation gets its own parameter list and column/value collections,
                    // so nothing carries over between rows.
                    List<DBHelper.Parametro> parametros = new();
                    // ToString on this collection joins its items with commas, producing
                    // "arquivoid,usuariogrupo,tiposegmentacao,tipoarquivo" in the statement.
                    CommaDelimitedStringCollection campos = new CommaDelimitedStringCollection();
                    CommaDelimitedStringCollection valores = new CommaDelimitedStringCollection();

                    campos.Add("arquivoid");
                    // Colon placeholders are used for every provider in this method.
                    valores.Add(":parquivoid");
                    parametros.Add(new DBHelper.Parametro("parquivoid", arquivoCaseboard.ID));

                    campos.Add("usuariogrupo");
                    valores.Add(":pusuariogrupo");
                    parametros.Add(new DBHelper.Parametro("pusuariogrupo", segmentacao.UsuarioGrupoID));

                    campos.Add("tiposegmentacao");
                    valores.Add(":ptiposegmentacao");
                    parametros.Add(new DBHelper.Parametro("ptiposegmentacao", Convert.ToInt32(segmentacao.Tipo)));

                    campos.Add("tipoarquivo");
                    valores.Add(":ptipoarquivo");
                    parametros.Add(new DBHelper.Parametro("ptipoarquivo", Convert.ToInt32(ferramenta)));

                    switch (_dalHelper.Provider)
                    {
                        case BancoDeDados.Oracle:
                        case BancoDeDados.Postgre:
                        case BancoDeDados.MySQL:
                        case BancoDeDados.Firebird:
                        case BancoDeDados.Teradata:
                        case BancoDeDados.SqlServer:
                            // Each listed provider gets the same statement, e.g. INSERT INTO
                            // <Schema>cbsegmentacaoarquivo (arquivoid,...) VALUES
                            // (:parquivoid,...).
                            insertSegmentacaoArquivo = $"INSERT INTO {Schema}cbsegmentacaoarquivo ({campos}) VALUES ({valores})";
                            break;
                    }

                    _dalHelper.ExecuteNonQuery(insertSegmentacaoArquivo, parametros, false);
                }
                
                // Committed only after every row is inserted; an empty collection commits an empty
                // transaction.
                _dalHelper.TransacaoCommit(false);
            }
            catch (Exception)
            {
                // The exception is not rethrown, so the method returns normally after a rollback.
                _dalHelper.TransacaoRollback(false);
            }
            finally
            {
                // Runs on success and failure alike, leaving the shared helper's connection
                // closed.
                if(_dalHelper.ConexaoStatus == ConnectionState.Open)
                {
                    _dalHelper.ConexaoFechar();
                }
            }
        }

        public DataTable GetArquivosCompartilhadosComUsuario(int usuarioID)
        {
            // Type 0 marks a share with a single user, so usuariogrupo holds a user ID here.
            string selectStr = $"SELECT * FROM {Schema}cbsegmentacaoarquivo " +
                               $"WHERE usuariogrupo = {usuarioID} " +
                               $"AND tiposegmentacao = 0"; //0 - segmentado para usuario

            return _dalHelper.DataAdapter(selectStr).Tables[0];
        }

        public DataRow? GetArquivoCompartilhado(string nomeTabela, int arquivoid)
        {
            // The table name and ID are placed directly in the SQL text.
            string selectStr = $"SELECT * FROM {Schema}{nomeTabela} WHERE id = {arquivoid}";
            DataTable dataTable = _dalHelper.DataAdapter(selectStr).Tables[0];

            // No match yields null; otherwise only the first row is returned.
            if(dataTable.Rows.Count == 0)
            {
                return null;
            }

            return dataTable.Rows[0];
        }

        public DataTable GetArquivosCompartilhadosComGruposDoUsuario(IEnumerable<Grupo> gruposUsuario)
        {
            // Group IDs are joined with commas, so groups 3 and 7 give "IN (3,7)"; type 1 marks a
            // share with a group.
            string selectStr = $"SELECT * FROM {Schema}cbsegmentacaoarquivo " +
                               $"WHERE usuariogrupo IN ({string.Join(',', gruposUsuario.Select(x => x.GrupoID))}) " +
                               $"AND tiposegmentacao = 1"; //1 - segmentado para grupo

            return _dalHelper.DataAdapter(selectStr).Tables[0];
        }

        public void ExcluirSegmentacoesDoArquivo(int arquivoID)
        {
            // Removes every segmentation row of the file regardless of type or tool.
            string deleteSegmentacoesDoArquivo = $"DELETE FROM {Schema}cbsegmentacaoarquivo WHERE arquivoid = {arquivoID}";
            _dalHelper.ExecuteNonQuery(deleteSegmentacoesDoArquivo, false);
        }
    }
}
