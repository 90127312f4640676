/*
 * Stores, reads and changes scored visual search files in the CBPESQUISAVISUALPONTUADA table, and
 * runs a search's SQL text against the analysis database. Each method builds its statement text,
 * fills a list of named parameters, hands both to a fresh DBHelper on the analysis connection and,
 * for inserts, edits, deletes and searches, then writes an audit entry through LogDAL. Statements
 * are written with ':' placeholders (Oracle style) and rewritten per provider, mostly by turning
 * every ':' into '@' for SQL Server and MySQL. Rows read back become ArquivoCaseboard objects
 * through one shared mapping method, so every SELECT that feeds it must return the columns it
 * reads.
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
    /// Data access for scored visual searches; it holds no open connection, only the connection
    /// settings given to the constructor.
    /// </summary>
    public class PesquisaVisualPontuadaDAL
    {
        private ConexaoCaseboard Conexao { get; set; }
        /// <summary>
        /// Every DBHelper and LogDAL in this class is built on this analysis-server connection.
        /// </summary>
        private Conexao ConexaoAnalise { get { return Conexao.ConexaoServidorAnalise; } }
        private Conexao ConexaoHistorico { get { return Conexao.ConexaoServidorHistorico; } }
        /// <summary>
        /// Prefix put in front of table and sequence names, ending in a dot when set.
        /// </summary>
        private string Schema { get; set; }

        public PesquisaVisualPontuadaDAL(ConexaoCaseboard conexao)
        {
            Conexao = conexao;
            // Computed once here, so a schema set on the connection later does not change
            // statements. Example: schema "ANALISE" gives "ANALISE.CBPESQUISAVISUALPONTUADA"; an
            // empty or null schema gives just "CBPESQUISAVISUALPONTUADA".
            Schema = string.IsNullOrEmpty(ConexaoAnalise.Schema) ? "" : ConexaoAnalise.Schema + ".";
        }

        /// <summary>
        /// Inserts a new search file and returns the ID the database gave the row. Three statement
        /// texts are prepared and the provider chooses which one runs and how the new ID is read
        /// back.
        /// </summary>
        public int InserirPesquisaVisual(ArquivoCaseboard pesquisaVisual, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            // Stays 0 for a provider not handled by the switch below: no insert runs, and 0 is
            // returned and written to the audit log.
            int returnId = 0;

            // Oracle takes the ID from the sequence and hands it back through the RETURNING ...
            // INTO output parameter.
            string cmdOracle = string.Format(@"
                INSERT INTO {0}CBPESQUISAVISUALPONTUADA
                (
                    ID,
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    PesquisaVisual,
                    PastaId,
                    Publico,
                    Editavel
               ) 
                    VALUES 
               (
                    {0}SEQUENCE_CBPESQUISAVISUALPONTUADA.NextVal, 
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pPesquisaVisual,
                    :pPastaId,
                    :pPublico,
                    :pEditavel
               )
               RETURNING ID INTO :pIDRetorno 
            ", Schema);

            // The ID column is left out, so the database fills it; RETURNING ID yields it as a
            // single value for ExecuteScalar.
            string cmdPSQL = @"
                INSERT INTO cbPesquisaVisualPontuada 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    PesquisaVisual,
                    PastaId,
                    Publico,
                    Editavel
               ) 
                    VALUES 
               (                    
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pPesquisaVisual,
                    :pPastaId,
                    :pPublico,
                    :pEditavel
               )
               RETURNING ID;
            ";

            // SELECT @@IDENTITY after the insert returns the identity value just created, read
            // through ExecuteScalar; this text is shared by SQL Server and MySQL.
            string cmdMSSQL = @"
                INSERT INTO cbPesquisaVisualPontuada 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    PesquisaVisual,
                    PastaId,
                    Publico,
                    Editavel
               ) 
                    VALUES 
               (
                    @pDataCriacao, 
                    @pUsuarioIdCriacao, 
                    @pNome, 
                    @pPesquisaVisual,
                    @pPastaId,
                    @pPublico,
                    @pEditavel
               );
               SELECT @@IDENTITY 
            ";

            // The same parameter list serves every provider; only Oracle adds the output parameter
            // below.
            List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
            lstParam.Add(new DBHelper.Parametro("pDataCriacao", pesquisaVisual.DataCriacao));
            lstParam.Add(new DBHelper.Parametro("pUsuarioIdCriacao", pesquisaVisual.IDUsuarioCriacao));
            lstParam.Add(new DBHelper.Parametro("pNome", pesquisaVisual.NomeArquivo));
            lstParam.Add(new DBHelper.Parametro("pPesquisaVisual", pesquisaVisual.ArquivoBinario));
            lstParam.Add(new DBHelper.Parametro("pPastaId", pesquisaVisual.IDPasta));
            lstParam.Add(new DBHelper.Parametro("pPublico", pesquisaVisual.Publico));
            lstParam.Add(new DBHelper.Parametro("pEditavel", pesquisaVisual.Editavel));

            switch (dbHelper.Provider)
            {
                case BancoDeDados.Oracle:
                    // Output parameter that receives the sequence value; its starting value of 0
                    // is overwritten by the RETURNING clause.
                    lstParam.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                    dbHelper.ExecuteNonQuery(cmdOracle, lstParam, false, false);
                    // The value is read from the helper's own command object after execution, so
                    // that object is disposed here only after the ID is taken.
                    returnId = Convert.ToInt32(dbHelper.cmd.Parameters["pIDRetorno"].Value);
                    dbHelper.cmd.Dispose();
                    break;
                case BancoDeDados.Postgre:
                    // The PostgreSQL text is written with ':' placeholders and turned into '@'
                    // ones here; for example ":pNome" becomes "@pNome".
                    returnId = Convert.ToInt32(dbHelper.ExecuteScalar(cmdPSQL.Replace(':', '@'), lstParam, true));
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                    returnId = Convert.ToInt32(dbHelper.ExecuteScalar(cmdMSSQL, lstParam, true));
                    break;
            }

            // The audit entry is written only after the insert returns without throwing, and
            // carries the new ID.
            LogDAL logDAL = new LogDAL(ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(
                usuario.UsuarioID,
                usuario.Login,
                Convert.ToInt64(returnId),
                Lang.Label("Pesquisa_Visual_Pontuada"),
                Lang.Label("Inserir"),
                Lang.Message("Inserir_Arquivo_de_Pesquisa"),
                Convert.ToInt32(ferramenta),
                Lang.Label("Sucesso"),
                ipMaquina,
                "",
                ConexaoAnalise);

            return returnId;
        }

        /// <summary>
        /// Updates an existing search file's content, folder, change date and changing user, and
        /// its name only when one is given, then logs the change.
        /// </summary>
        public void AlterarPesquisaVisual(ArquivoCaseboard pesquisaVisual, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            // An ID of 0 passes this check; only negative values are refused. Each failed check
            // throws before any statement is built.
            if (pesquisaVisual.ID < 0)
            {
                throw new Exception(Lang.Message("ID_da_Pesquisa_nao_pode_ser_menor_que_0"));
            }

            if (pesquisaVisual.IDUsuarioCriacao < 0)
            {
                throw new Exception(Lang.Message("ID_do_usuario_nao_pode_ser_menor_que_0"));
            }

            // A file whose content is empty is refused, so a stored search always has data.
            if (pesquisaVisual.ArquivoBinario.Length == 0)
            {
                throw new Exception(Lang.Message("Pesquisa_nao_pode_ser_vazia"));
            }

            string cmd;            
            // With no name the statement leaves NOME out, so the stored name is kept; otherwise
            // NOME is also overwritten.
            if (pesquisaVisual.NomeArquivo == null)
            {
                cmd = string.Format(@"
                UPDATE {0}CBPESQUISAVISUALPONTUADA SET 
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                    PESQUISAVISUAL = :pPesquisaVisual,
                    PASTAID = :pPastaId
                WHERE ID = :pID
            ", Schema);                
            }
            else
            {
                cmd = string.Format(@"
                UPDATE {0}CBPESQUISAVISUALPONTUADA SET 
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                    NOME = :pNome, 
                    PESQUISAVISUAL = :pPesquisaVisual,
                    PASTAID = :pPastaId
                WHERE ID = :pID
            ", Schema);
            }

            List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
            lstParam.Add(new DBHelper.Parametro("pDataAlteracao", pesquisaVisual.DataUltimaAlteracao));
            lstParam.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", pesquisaVisual.IDUsuarioAlteracao));
            if (pesquisaVisual.NomeArquivo != null)
            {
                // On Oracle the name is written into the statement as a literal rather than bound:
                // single quotes inside it are doubled, so a name like d'agua becomes 'd''agua'.
                // Other providers bind it as pNome.
                if (ConexaoAnalise.Tipo == BancoDeDados.Oracle)
                    cmd = cmd.Replace(":pNome", "'" + pesquisaVisual.NomeArquivo.Replace("'", "''") + "'");
                else
                    lstParam.Add(new DBHelper.Parametro("pNome", pesquisaVisual.NomeArquivo));
            }
            // PUBLICO and EDITAVEL are not part of this update; AlteraAcessibilidade changes them.
            lstParam.Add(new DBHelper.Parametro("pPesquisaVisual", pesquisaVisual.ArquivoBinario));
            lstParam.Add(new DBHelper.Parametro("pPastaId", pesquisaVisual.IDPasta));
            lstParam.Add(new DBHelper.Parametro("pID", pesquisaVisual.ID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            // SQL Server and MySQL need '@' placeholders, so every ':' in the text is replaced;
            // other providers run the text as written.
            dbHelper.ExecuteNonQuery(
                (dbHelper.Provider == BancoDeDados.SqlServer || dbHelper.Provider == BancoDeDados.MySQL) ? cmd.Replace(':', '@') : cmd,
                lstParam,
                true
                );

            // Logged with the edited row's ID, after the update returns without throwing.
            LogDAL logDAL = new LogDAL(ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(
                usuario.UsuarioID,
                usuario.Login,
                Convert.ToInt64(pesquisaVisual.ID),
                Lang.Label("Pesquisa_Visual_Pontuada"),
                Lang.Label("Alterar"),
                Lang.Message("Alterar_Arquivo_de_Pesquisa"),
                Convert.ToInt32(ferramenta),
                Lang.Label("Sucesso"),
                ipMaquina,
                "",
                ConexaoAnalise);
        }

        /// <summary>
        /// Deletes a search file by ID, but only the row whose creator is the given user, then
        /// writes an audit entry with no record ID.
        /// </summary>
        public void ExcluirPesquisaVisual(Usuario usuario, int buscaVisualID, Ferramenta ferramenta, string ipMaquina)
        {
            // Matching on USUARIOIDCRIACAO as well means a user who did not create the search
            // deletes no rows, and no error is raised for that.
            string cmd = string.Format(@"
                DELETE FROM {0}CBPESQUISAVISUALPONTUADA
                WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
              ", Schema);

            List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
            lstParam.Add(new DBHelper.Parametro("pID", buscaVisualID));
            lstParam.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuario.UsuarioID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            dbHelper.ExecuteNonQuery(
                (dbHelper.Provider == BancoDeDados.SqlServer || dbHelper.Provider == BancoDeDados.MySQL) ? cmd.Replace(':', '@') : cmd,
                lstParam,
                true
                );

            LogDAL logDAL = new LogDAL(ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(
                usuario.UsuarioID,
                usuario.Login,
                null,
                Lang.Label("Pesquisa_Visual_Pontuada"),
                Lang.Label("Excluir"),
                Lang.Message("Excluir_Arquivo_de_Pesquisa"),
                Convert.ToInt32(ferramenta),
                Lang.Label("Sucesso"),
                ipMaquina,
                "",
                ConexaoAnalise);
        }

        /// <summary>
        /// Maps the reader's current row to an ArquivoCaseboard; the reader must already be
        /// positioned on a row and must expose every column named here. The provider is passed so
        /// boolean columns, stored differently per database, can be converted.
        /// </summary>
        private static ArquivoCaseboard PopulaPesquisaVisual(DbDataReader dr, BancoDeDados tipo)
        {
            ArquivoCaseboard pesquisaVisual = new ArquivoCaseboard();
            // Every object built here is marked as a scored search, whatever the row holds.
            pesquisaVisual.Tipo = Ferramenta.PesquisaPontuada;
            pesquisaVisual.ID = Convert.ToInt32(dr["ID"]);
            pesquisaVisual.NomeArquivo = dr["NOME"].ToString();
            pesquisaVisual.IDPasta = Convert.ToInt32(dr["PASTAID"]);            
            pesquisaVisual.Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(tipo, dr["PUBLICO"]);
            pesquisaVisual.Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(tipo, dr["EDITAVEL"]);
            pesquisaVisual.IDUsuarioCriacao = Convert.ToInt32(dr["USUARIOIDCRIACAO"]);
            pesquisaVisual.DataCriacao = Convert.ToDateTime(dr["DATACRIACAO"]);
            // The content column is cast straight to a byte array.
            pesquisaVisual.ArquivoBinario = (Byte[])dr["PESQUISAVISUAL"];

            //pode ser nulo a data pode ser nulo ou vazia
            string dataAlteracao = dr["DATAALTERACAO"].ToString();
            if (dataAlteracao != ""){
                pesquisaVisual.DataUltimaAlteracao = Convert.ToDateTime(dr["DATAALTERACAO"]);
            }

            //pode ser nulo ou vazia
            string usuarioIDAlteracao = dr["USUARIOIDALTERACAO"].ToString();
            if (usuarioIDAlteracao != "")
            {
                pesquisaVisual.IDUsuarioAlteracao = Convert.ToInt32(dr["USUARIOIDALTERACAO"]);
            }

            return pesquisaVisual;
        }

        /// <summary>
        /// Loads one search file with all its columns by ID; returns null when no row matches.
        /// </summary>
        public ArquivoCaseboard GetPesquisaVisual(int buscaVisualID)
        {
            ArquivoCaseboard pesquisaVisual = null;
            string cmd = string.Format(@"
                SELECT ID, PASTAID, DATACRIACAO, USUARIOIDCRIACAO, DATAALTERACAO, USUARIOIDALTERACAO, NOME, PUBLICO, EDITAVEL, PESQUISAVISUAL
                FROM {0}CBPESQUISAVISUALPONTUADA
                WHERE ID = :pID
            ", Schema);

            List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
            lstParam.Add(new DBHelper.Parametro("pID", buscaVisualID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            DbDataReader dr = dbHelper.ExecuteReader(
                (dbHelper.Provider == BancoDeDados.SqlServer || dbHelper.Provider == BancoDeDados.MySQL) ? cmd.Replace(':', '@') : cmd,
                lstParam
                );
            // Only the first row is read; further rows with the same ID would be ignored.
            if (dr.HasRows)
            {
                dr.Read();
                pesquisaVisual = PopulaPesquisaVisual(dr, dbHelper.Provider);
            }
            // The reader is disposed before returning, after the row has been mapped.
            dr.Dispose();

            return pesquisaVisual;
        }

        /// <summary>
        /// Loads just the stored content bytes of one search by ID, or null when no row matches.
        /// </summary>
        public byte[] GetPesquisa(int buscaVisualID)
        {
            byte[] pesquisaVisual = null;
            string cmd = string.Format(@"
                SELECT PesquisaVisual 
                FROM {0}CBPESQUISAVISUALPONTUADA 
                WHERE ID = :pID
            ", Schema);

            List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
            lstParam.Add(new DBHelper.Parametro("pID", buscaVisualID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            DbDataReader dr = dbHelper.ExecuteReader(
                cmd,
                lstParam
            );
            if (dr.HasRows)
            {
                dr.Read();
                pesquisaVisual = (Byte[])dr["PESQUISAVISUAL"];
            }
            dr.Dispose();

            return pesquisaVisual;
        }

        /// <summary>
        /// Lists searches marked public that were created by someone other than the given user,
        /// sorted by name; the list is empty when none match.
        /// </summary>
        public List<ArquivoCaseboard> GetPesquisasVisuaisPublicas(int usuarioLogadoID)
        {
            List<ArquivoCaseboard> lstArquivo = new List<ArquivoCaseboard>();
            // Columns are given aliases so the shared mapping method finds them by the names it
            // expects.
            string cmd = string.Format(@"
                SELECT A.ID AS ID, A.PASTAID AS PASTAID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, A.DATAALTERACAO AS DATAALTERACAO, A.PUBLICO AS PUBLICO, A.EDITAVEL AS EDITAVEL, A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, A.PESQUISAVISUAL AS PESQUISAVISUAL
                FROM {0}CBPESQUISAVISUALPONTUADA A 
                WHERE A.USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND A.PUBLICO = '1' ORDER BY A.NOME
            ", Schema);

            List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
            lstParam.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            DbDataReader dr = dbHelper.ExecuteReader(
                (dbHelper.Provider == BancoDeDados.SqlServer || dbHelper.Provider == BancoDeDados.MySQL) ? cmd.Replace(':', '@') : cmd,
                lstParam
                );

            // Each row read becomes one list entry through the shared mapping method.
            while (dr.Read())
            {
                lstArquivo.Add(PopulaPesquisaVisual(dr, dbHelper.Provider));
            }
            dr.Dispose();

            return lstArquivo;
        }

        /// <summary>
        /// Lists every search created by the given user, public or not, sorted by name.
        /// </summary>
        public List<ArquivoCaseboard> GetPesquisasVisuaisDoUsuario(int usuarioLogadoID)
        {
            List<ArquivoCaseboard> lstArquivo = new List<ArquivoCaseboard>();
            string cmd = string.Format(@"
                SELECT A.ID AS ID, A.PASTAID AS PASTAID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, A.DATAALTERACAO AS DATAALTERACAO, A.PUBLICO AS PUBLICO, A.EDITAVEL AS EDITAVEL, A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, A.PESQUISAVISUAL AS PESQUISAVISUAL
                FROM {0}CBPESQUISAVISUALPONTUADA A
                WHERE A.USUARIOIDCRIACAO = :pUsuarioIDCriacao ORDER BY A.NOME
            ", Schema);

            List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
            lstParam.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);            
            DbDataReader dr = dbHelper.ExecuteReader(
                (dbHelper.Provider == BancoDeDados.SqlServer || dbHelper.Provider == BancoDeDados.MySQL) ? cmd.Replace(':', '@') : cmd,
                lstParam
                );

            while (dr.Read())
            {
                lstArquivo.Add(PopulaPesquisaVisual(dr, dbHelper.Provider));
            }
            dr.Dispose();

            return lstArquivo;
        }

        /// <summary>
        /// Returns the IDs of users, other than the given one, who own at least one public search;
        /// DISTINCT keeps each ID once.
        /// </summary>
        public List<int> GetIDUsuariosPesquisasPublicas(int usuarioLogadoID)
        {
            List<int> lstUsuariosIDs = new List<int>();
            string cmd = string.Empty;
            // How PUBLICO is compared depends on the database: a numeric 1 for most providers, the
            // boolean TRUE for PostgreSQL.
            switch (ConexaoAnalise.Tipo)
            {
                case BancoDeDados.Oracle:
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                case BancoDeDados.MySQL:
                    cmd = string.Format(
                    "SELECT DISTINCT USUARIOIDCRIACAO FROM {0}CBPESQUISAVISUALPONTUADA WHERE USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND PUBLICO = 1", Schema);
                    break;

                case BancoDeDados.Postgre:
                    cmd = string.Format(
                    "SELECT DISTINCT USUARIOIDCRIACAO FROM {0}CBPESQUISAVISUALPONTUADA WHERE USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND PUBLICO = TRUE", Schema);
                    break;
            }
            

            List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();
            lstParam.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            DbDataReader dr = dbHelper.ExecuteReader(
                (dbHelper.Provider == BancoDeDados.SqlServer || dbHelper.Provider == BancoDeDados.MySQL) ? cmd.Replace(':', '@') : cmd,
                lstParam
                );

            while (dr.Read())
            {
                lstUsuariosIDs.Add(Convert.ToInt32(dr["USUARIOIDCRIACAO"]));
            }
            dr.Dispose();

            return lstUsuariosIDs;
        }

        /// <summary>
        /// Sets the public and editable flags of a search and stamps the change date and user; only
        /// the creator's own row matches, since the same user ID fills both the changing-user and
        /// the creator conditions.
        /// </summary>
        public void AlteraAcessibilidade(int usuarioID, bool publico, bool editavel, int buscaVisualID)
        {
            string cmd = string.Format(@"
                UPDATE {0}CBPESQUISAVISUALPONTUADA SET 
                    PUBLICO = :pPublico,
                    EDITAVEL = :pEditavel,
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao
                WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
            ", Schema);

            List<DBHelper.Parametro> lstParam = new List<DBHelper.Parametro>();            
            // The flags go through the helper that converts a bool to the value stored for these
            // columns, rather than being bound as raw bools.
            lstParam.Add(new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(publico)));
            lstParam.Add(new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(editavel)));
            // The change date is the server's local clock at call time, not a value from the
            // caller.
            lstParam.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
            lstParam.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioID));
            lstParam.Add(new DBHelper.Parametro("pID", buscaVisualID));
            lstParam.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            // Teradata also gets '@' placeholders here, together with SQL Server and MySQL.
            dbHelper.ExecuteNonQuery(
                (dbHelper.Provider == BancoDeDados.SqlServer || dbHelper.Provider == BancoDeDados.MySQL || dbHelper.Provider == BancoDeDados.Teradata) ? cmd.Replace(':', '@') : cmd,
                lstParam,
                true
                );
        }

        /// <summary>
        /// Returns the analysis connection's provider as its enum name, for example "Oracle".
        /// </summary>
        public string retornaTipoBanco()
        {
            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            return dbHelper.Provider.ToString();
        }

        /// <summary>
        /// Runs the given SQL text as-is against the analysis database and returns the first result
        /// table, then logs the executed text in the audit entry.
        /// </summary>
        public DataTable ExecutarPesquisaVisual(string instrucaoSQL, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            
            // On Oracle, session settings are issued before the search runs.
            if (dbHelper.Provider == BancoDeDados.Oracle)
                VariaveisAmbienteOracle();

            // MySQL quotes identifiers with backticks, so every double quote becomes a backtick;
            // for example "NOME" becomes `NOME`. The converted text is also what gets logged.
            if (dbHelper.Provider == BancoDeDados.MySQL)
                instrucaoSQL = instrucaoSQL.Replace("\"", "`");

            DataTable dtResults = new DataTable();
            // Only the first table of the returned DataSet is used; any further result sets are
            // dropped.
            dtResults = dbHelper.DataAdapter(instrucaoSQL, true).Tables[0];

            LogDAL logDAL = new LogDAL(ConexaoAnalise);
            // The statement text is passed to the log so the audit entry records what ran.
            logDAL.AdicionarLogAuditoria(
                usuario.UsuarioID,
                usuario.Login,
                null,
                Lang.Label("Pesquisa_Visual_Pontuada"),
                Lang.Label("Pesquisar"),
                Lang.Message("Executando_Pesquisa"),
                Convert.ToInt32(ferramenta),
                Lang.Label("Sucesso"),
                ipMaquina,
                instrucaoSQL,
                ConexaoAnalise);

            return dtResults;
        }

        /// <summary>
        /// Issues ALTER SESSION commands setting NLS_COMP and NLS_SORT through a helper of its own
        /// on the analysis connection.
        /// </summary>
        private void VariaveisAmbienteOracle()
        {
            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            dbHelper.ExecuteNonQuery("ALTER SESSION SET NLS_COMP=linguistic", true);
            dbHelper.ExecuteNonQuery("ALTER SESSION SET NLS_SORT=BINARY_CI", true);
            dbHelper.ExecuteNonQuery("ALTER SESSION SET NLS_SORT=BINARY_AI", true);
        }
    }
}
