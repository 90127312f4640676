/*
 * Saves, changes, deletes and reads saved visual searches in the CBPESQUISAVISUAL table of the
 * analysis connection, and runs ad-hoc SQL for the visual search tool. Each public method creates
 * its own DBHelper on ConexaoAnalise and picks or rewrites the SQL text for the provider. For
 * MySQL and MySQL8, most statements have every ':' parameter marker turned into '@'. Values travel
 * as DBHelper.Parametro entries, and results are read through a DbDataReader that each method
 * disposes itself. The Schema prefix built once in the constructor is shared by the statements
 * that qualify the table name. Insert, update, delete and query execution write an audit entry
 * through LogDAL after the database call returns, while AlteraAcessibilidade and the read methods
 * log nothing.
 */
using System;
using System.Collections.Generic;
using _solrezo.Caseboard.Entities;
using System.Data.Common;
using _solrezo.Languages;
using System.Data;
using System.Threading;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Holds no DBHelper between calls; each method builds a fresh one from the analysis
    /// connection, so instances carry only the connection bundle and the schema prefix.
    /// </summary>
    public class PesquisaVisualDAL
    {

        /// <summary>
        /// Set once by the constructor; the two properties below read the analysis and history
        /// server connections from it on every access instead of caching them.
        /// </summary>
        private ConexaoCaseboard Conexao { get; set; }

        /// <summary>
        /// Every DBHelper and LogDAL created in this class is built on this analysis-server
        /// connection, including the Oracle session setup.
        /// </summary>
        private Conexao ConexaoAnalise
        {
            get { return Conexao.ConexaoServidorAnalise; }
        }

        private Conexao ConexaoHistorico
        {
            get { return Conexao.ConexaoServidorHistorico; }
        }

        /// <summary>
        /// Retorna o schema de analise para validar a pasta do postgresql que não adiciona prefixo
        /// </summary>
        private string Schema { get; set; }

        public PesquisaVisualDAL(ConexaoCaseboard conexao)
        {
            Conexao = conexao;
            // Computed once here, so a later change to ConexaoAnalise.Schema is not seen by
            // statements that use Schema. Example: schema "ANALISE" gives "ANALISE.", turning
            // "{0}CBPESQUISAVISUAL" into "ANALISE.CBPESQUISAVISUAL". A null or empty schema gives
            // "", leaving the table name unqualified.
            Schema = string.IsNullOrEmpty(ConexaoAnalise.Schema) ? "" : ConexaoAnalise.Schema + ".";
        }

        #region PesquisaVisual
        /// <summary>
        /// Insere uma Pesquisa Visual 
        /// </summary>
        /// <param name="pesquisaVisual">Objeto ArquivoCaseboard que persiste os dados da Busca Visual</param>
        /// <param name="usuario"></param>
        /// <param name="ferramenta"></param>
        /// <param name="ipMaquina"></param>
        /// <returns></returns>
        public int InserirPesquisaVisual(ArquivoCaseboard pesquisaVisual, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            // Created before the SQL is chosen because its Provider decides both which statement
            // runs and how the Publico and Editavel booleans are encoded.
            DBHelper dbHelper = new DBHelper(ConexaoAnalise);

            // Stays 0 if the provider matches none of the switch cases; that 0 is then written to
            // the audit entry and returned.
            int idPesquisaVisualInserida = 0;
            //monta consulta
            string instrucaoSqlOracle = @"
                INSERT INTO {0}cbPesquisaVisual 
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
                    {1}SEQUENCE_CBPESQUISAVISUAL.NextVal, 
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pPesquisaVisual,
                    :pPastaId,
                    :pPublico,
                    :pEditavel
               )
               RETURNING ID INTO :pIDRetorno 
            ";
            

            // Sends no ID column, so the key is generated by the database and read back as the
            // scalar result.
            string instrucaoSqlSqlServer = @"
                INSERT INTO cbPesquisaVisual 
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

            // Used for MySQL and MySQL8; the trailing SELECT returns the generated key as the
            // scalar read by ExecuteScalar.
            string instrucaoSqlMySql = @"
                INSERT INTO cbPesquisaVisual 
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

            // Chosen by the Postgre case below; its final SELECT supplies the scalar that becomes
            // the new ID.
            string instrucaoSqlTeradata = @"
                INSERT INTO cbPesquisaVisual 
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
               SELECT LAST_INSERT_ID();
            ";

            //parametros
            var parametros = new List<DBHelper.Parametro>();
            // The creation date comes from the caller's object; nothing here stamps the current
            // time.
            parametros.Add(new DBHelper.Parametro("pDataCriacao", pesquisaVisual.DataCriacao));
            parametros.Add(new DBHelper.Parametro("pUsuarioIdCriacao", pesquisaVisual.IDUsuarioCriacao));
            parametros.Add(new DBHelper.Parametro("pNome", pesquisaVisual.NomeArquivo));
            // The serialized search content is stored in the binary PESQUISAVISUAL column and
            // returned unchanged by GetPesquisa.
            parametros.Add(new DBHelper.Parametro("pPesquisaVisual", pesquisaVisual.ArquivoBinario));
            parametros.Add(new DBHelper.Parametro("pPastaId", pesquisaVisual.IDPasta));
            // Booleans are converted for the current provider by BancoDeDadosHelper;
            // PopulaPesquisaVisual uses the matching helper to read them back.
            parametros.Add(new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(dbHelper.Provider, pesquisaVisual.Publico)));
            parametros.Add(new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(dbHelper.Provider, pesquisaVisual.Editavel)));

            // Only Oracle, SqlServer, MySQL, MySQL8 and Postgre run an insert; any other provider
            // skips the database call but still logs and returns 0.
            switch (dbHelper.Provider)
            {
                case BancoDeDados.Oracle:
                    // Oracle reports the new key through this output parameter, which the
                    // RETURNING ... INTO :pIDRetorno clause fills.
                    parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));

                    // Both format slots receive Schema, so table and sequence share the prefix.
                    // Example: "ANALISE." gives ANALISE.cbPesquisaVisual and
                    // ANALISE.SEQUENCE_CBPESQUISAVISUAL.NextVal.
                    dbHelper.ExecuteNonQuery(String.Format(instrucaoSqlOracle, Schema, Schema), parametros, false, false);
                    // The output value is read from the command still held by dbHelper, so this
                    // read must happen before the command is disposed on the next line.
                    idPesquisaVisualInserida = Convert.ToInt32(dbHelper.cmd.Parameters["pIDRetorno"].Value);

                    // Disposed by hand only after its output parameter has been read.
                    dbHelper.cmd.Dispose();
                    break;
                case BancoDeDados.SqlServer:
                    // If the scalar cannot be converted, Convert throws and the method exits
                    // before any audit entry is written.
                    idPesquisaVisualInserida = Convert.ToInt32(dbHelper.ExecuteScalar(instrucaoSqlSqlServer, parametros, true));
                    break;
                case BancoDeDados.MySQL:
                case BancoDeDados.MySQL8:
                    idPesquisaVisualInserida = Convert.ToInt32(dbHelper.ExecuteScalar(instrucaoSqlMySql, parametros, true));
                    break;
                case BancoDeDados.Postgre:
                    idPesquisaVisualInserida = Convert.ToInt32(dbHelper.ExecuteScalar(instrucaoSqlTeradata, parametros, true));
                    break;
            }


            // Runs only after the insert returned without an exception, and records the new ID as
            // the affected record; labels and messages come from Lang.
            LogDAL logDAL = new LogDAL(ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, idPesquisaVisualInserida,
            Lang.Label("Pesquisa_Visual"), Lang.Label("Inserir"), Lang.Message("Inserir_Arquivo_de_Pesquisa"),
            (int)ferramenta, Lang.Label("Sucesso"), ipMaquina, "", ConexaoAnalise);

            return idPesquisaVisualInserida;
        }

         /// <summary>
        /// Altera uma Busca Visual
        /// </summary>
        /// <param name="pesquisaVisual">Busca Visual que será alterada</param>
        /// <param name="usuario"></param>
        /// <param name="ferramenta"></param>
        /// <param name="ipMaquina"></param>
        public void AlterarPesquisaVisual(ArquivoCaseboard pesquisaVisual, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            // The checks reject, in order, a negative ID, a negative creator ID and empty content,
            // and an ID of 0 passes. A null ArquivoBinario raises NullReferenceException at
            // .Length instead of the localized message.
            if (pesquisaVisual.ID < 0)
                throw new Exception(Lang.Message("ID_da_Pesquisa_nao_pode_ser_menor_que_0"));

            if (pesquisaVisual.IDUsuarioCriacao < 0)
                throw new Exception(Lang.Message("ID_do_usuario_nao_pode_ser_menor_que_0"));

            if (pesquisaVisual.ArquivoBinario.Length == 0)
                throw new Exception(Lang.Message("Pesquisa_nao_pode_ser_vazia"));

            // The two texts differ only in the NOME assignment. A null NomeArquivo keeps the
            // stored name, while any other value, even an empty one, overwrites it. PUBLICO and
            // EDITAVEL are not touched here; AlteraAcessibilidade changes them.
            string nomePesquisa;
            if (pesquisaVisual.NomeArquivo == null)
                nomePesquisa = @"
                UPDATE " + Schema + @"CBPESQUISAVISUAL SET 
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                    PESQUISAVISUAL = :pPesquisaVisual,
                    PASTAID = :pPastaId
                WHERE ID = :pID
            ";
            else
                nomePesquisa = @"
                UPDATE " + Schema + @"CBPESQUISAVISUAL SET 
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                    NOME = :pNome, 
                    PESQUISAVISUAL = :pPesquisaVisual,
                    PASTAID = :pPastaId
                WHERE ID = :pID
            ";

            // Parameters are added only for placeholders present in the chosen text, so pNome is
            // added only when the NOME line exists.
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", pesquisaVisual.DataUltimaAlteracao));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", pesquisaVisual.IDUsuarioAlteracao));

            if (pesquisaVisual.NomeArquivo != null)
            {
                // On Oracle the name is written into the text as a quoted literal with each single
                // quote doubled, so no pNome parameter is sent. Example: Caso d'agua becomes 'Caso
                // d''agua'.
                if (ConexaoAnalise.Tipo == BancoDeDados.Oracle)
                {
                    nomePesquisa = nomePesquisa.Replace(":pNome", "'" + pesquisaVisual.NomeArquivo.Replace("'", "''") + "'");
                }
                else
                {
                    parametros.Add(new DBHelper.Parametro("pNome", pesquisaVisual.NomeArquivo));
                }
            }

            parametros.Add(new DBHelper.Parametro("pPesquisaVisual", pesquisaVisual.ArquivoBinario));
            parametros.Add(new DBHelper.Parametro("pPastaId", pesquisaVisual.IDPasta));
            // The WHERE matches on ID alone, unlike ExcluirPesquisaVisual and
            // AlteraAcessibilidade, which also require the creator.
            parametros.Add(new DBHelper.Parametro("pID", pesquisaVisual.ID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            // MySQL and MySQL8 take '@' markers, so every ':' in the text is replaced; for example
            // :pID becomes @pID to match the parameter list.
            dbHelper.ExecuteNonQuery((dbHelper.Provider == BancoDeDados.MySQL || dbHelper.Provider == BancoDeDados.MySQL8) ? nomePesquisa.Replace(':', '@') : nomePesquisa, parametros, true);

            // Written whatever number of rows the UPDATE matched, since the result of
            // ExecuteNonQuery is not inspected.
            LogDAL logDAL = new LogDAL(ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, pesquisaVisual.ID,
            Lang.Label("Pesquisa_Visual"), Lang.Label("Alterar"), Lang.Message("Alterar_Arquivo_de_Pesquisa"),
            (int)ferramenta, Lang.Label("Sucesso"), ipMaquina, "", ConexaoAnalise);
        }

        /// <summary>
        /// Exclui uma pesquisa visual do Banco atraves do seu ID
        /// </summary>
        /// <param name="buscaVisualID">ID da pesquisa visual a ser excluida</param>
        public void ExcluirPesquisaVisual(Usuario usuario , int buscaVisualID, Ferramenta ferramenta, string ipMaquina)
        {
            // The row is removed only when both the ID and the requesting user as creator match;
            // another user's search, or an unknown ID, deletes nothing and raises no error.
            string instrucaoSql = string.Format(@"
                DELETE FROM {0}CBPESQUISAVISUAL
                WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
              ", Schema);

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pID", buscaVisualID));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuario.UsuarioID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            dbHelper.ExecuteNonQuery((dbHelper.Provider == BancoDeDados.MySQL || dbHelper.Provider == BancoDeDados.MySQL8) ? instrucaoSql.Replace(':', '@') : instrucaoSql, parametros, true);

            LogDAL logDAL = new LogDAL(ConexaoAnalise);
            // The record ID is logged as null, so this entry does not carry buscaVisualID; success
            // is logged even when no row was deleted.
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null,
            Lang.Label("Pesquisa_Visual"), Lang.Label("Excluir"), Lang.Message("Excluir_Arquivo_de_Pesquisa"),
            (int)ferramenta, Lang.Label("Sucesso"), ipMaquina, "", ConexaoAnalise);
        }

        /// <summary>
        /// Método auxiliar que popula um objeto ArquivoCaseboard com os dados do retorno do banco
        /// </summary>
        /// <param name="dr">retorno do banco</param>
        private static ArquivoCaseboard PopulaPesquisaVisual(DbDataReader dr, BancoDeDados tipo)
        {
            // Expects a reader already positioned on a row whose columns are named ID, NOME,
            // PASTAID, PUBLICO, EDITAVEL, USUARIOIDCRIACAO, DATACRIACAO, PESQUISAVISUAL,
            // DATAALTERACAO and USUARIOIDALTERACAO; the list queries alias their columns to
            // exactly these names.
            ArquivoCaseboard pesquisaVisual = new ArquivoCaseboard();
            pesquisaVisual.Tipo = Ferramenta.PesquisaVisual;
            pesquisaVisual.ID = Convert.ToInt32(dr["ID"]);
            pesquisaVisual.NomeArquivo = dr["NOME"].ToString();
            pesquisaVisual.IDPasta = Convert.ToInt32(dr["PASTAID"]);
            pesquisaVisual.Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(tipo, dr["PUBLICO"]);
            pesquisaVisual.Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(tipo, dr["EDITAVEL"]);
            pesquisaVisual.IDUsuarioCriacao = Convert.ToInt32(dr["USUARIOIDCRIACAO"]);
            pesquisaVisual.DataCriacao = Convert.ToDateTime(dr["DATACRIACAO"]);
            // A direct cast, so a NULL column arriving as DBNull throws InvalidCastException.
            pesquisaVisual.ArquivoBinario = (byte[])dr["PESQUISAVISUAL"];
            // DBNull.ToString() returns an empty string, so a row that was never altered leaves
            // the object's default alteration date and user in place.
            if (dr["DATAALTERACAO"].ToString() != "")
            {
                pesquisaVisual.DataUltimaAlteracao = Convert.ToDateTime(dr["DATAALTERACAO"]);
            }
            if (dr["USUARIOIDALTERACAO"].ToString() != "")
            {
                pesquisaVisual.IDUsuarioAlteracao = Convert.ToInt32(dr["USUARIOIDALTERACAO"]);
            }
            return pesquisaVisual;
        }

        /// <summary>
        /// Retorna um objeto ArquivoCaseboard a partir do seu ID
        /// </summary>
        /// <param name="buscaVisualID">ID da pesquisa visual</param>
        /// <returns></returns>
        public ArquivoCaseboard GetPesquisaVisual(int buscaVisualID)
        {
            // Returned as null when no row has this ID.
            ArquivoCaseboard pesquisaVisual = null;

            string instrucaoSQL = @"
                SELECT ID, PASTAID, DATACRIACAO, USUARIOIDCRIACAO, DATAALTERACAO, USUARIOIDALTERACAO, NOME, PUBLICO, EDITAVEL, PESQUISAVISUAL
                FROM " + Schema + @"CBPESQUISAVISUAL 
                WHERE ID = :pID
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pID", buscaVisualID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            DbDataReader dr = dbHelper.ExecuteReader(instrucaoSQL, parametros);
            // Only the first row is read; the lookup is by ID, so one row is expected.
            if (dr.HasRows)
            {
                dr.Read();
                pesquisaVisual = PopulaPesquisaVisual(dr, dbHelper.Provider);
            }
            dr.Dispose();

            return pesquisaVisual;
        }

        /// <summary>
        /// Retorna a pesquisa na forma de array de bytes serializados
        /// </summary>
        /// <param name="buscaVisualID">ID da pesquisa visual</param>
        public byte[] GetPesquisa(int buscaVisualID)
        {
            // Only the binary column is selected, so this avoids loading the other fields; null is
            // returned when no row matches.
            byte[] pesquisaVisual = null;

            string instrucaoSQL = @"
                SELECT PesquisaVisual 
                FROM " + Schema + @"CBPESQUISAVISUAL 
                WHERE ID = :pID
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pID", buscaVisualID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            DbDataReader dr = dbHelper.ExecuteReader((dbHelper.Provider == BancoDeDados.MySQL || dbHelper.Provider == BancoDeDados.MySQL8) ? instrucaoSQL.Replace(':', '@') : instrucaoSQL, parametros);
            if (dr.HasRows)
            {
                dr.Read();
                pesquisaVisual = (byte[])dr["PESQUISAVISUAL"];
            }
            dr.Dispose();

            return pesquisaVisual;
        }

        /// <summary>
        /// Retorna lista de pesquisas visuais públicas que não pertencem ao usuario que esta reptorna-se 
        /// </summary>
        /// <param name="usuarioLogadoID"></param>
        /// <returns></returns>
        public List<ArquivoCaseboard> GetPesquisasVisuaisPublicas(int usuarioLogadoID)
        {
            // Returned empty when no row matches.
            List<ArquivoCaseboard> listArquivo = new List<ArquivoCaseboard>();

            // Lists public searches created by other users, ordered by name; PUBLICO is compared
            // with the string '1'.
            string instrucaoSQL = @"
                SELECT A.ID AS ID, A.PASTAID AS PASTAID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, A.DATAALTERACAO AS DATAALTERACAO, A.PUBLICO AS PUBLICO, A.EDITAVEL AS EDITAVEL, A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, A.PESQUISAVISUAL AS PESQUISAVISUAL
                FROM " + Schema + @"CBPESQUISAVISUAL A 
                WHERE A.USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND A.PUBLICO = '1' ORDER BY A.NOME
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            DbDataReader dr = dbHelper.ExecuteReader((dbHelper.Provider == BancoDeDados.MySQL || dbHelper.Provider == BancoDeDados.MySQL8) ? instrucaoSQL.Replace(':', '@') : instrucaoSQL, parametros);
            while (dr.Read())
            {
                listArquivo.Add(PopulaPesquisaVisual(dr, dbHelper.Provider));
            }
            dr.Dispose();

            return listArquivo;
        }

        /// <summary>
        /// Retorna lista de pesquisas visuais criadas pelo usuario que esta logado
        /// </summary>
        /// <param name="usuarioLogadoID"></param>
        /// <returns></returns>
        public List<ArquivoCaseboard> GetPesquisasVisuaisDoUsuario(int usuarioLogadoID)
        {
            List<ArquivoCaseboard> listArquivo = new List<ArquivoCaseboard>();

            // Uses the same column list and aliases as the public query so PopulaPesquisaVisual
            // can read both. Here every search of the user is returned, public or not.
            string instrucaoSQL = @"
                SELECT A.ID AS ID, A.PASTAID AS PASTAID, A.NOME AS NOME, A.DATACRIACAO AS DATACRIACAO, A.DATAALTERACAO AS DATAALTERACAO, A.PUBLICO AS PUBLICO, A.EDITAVEL AS EDITAVEL, A.USUARIOIDCRIACAO AS USUARIOIDCRIACAO, A.USUARIOIDALTERACAO AS USUARIOIDALTERACAO, A.PESQUISAVISUAL AS PESQUISAVISUAL
                FROM " + Schema + @"CBPESQUISAVISUAL A
                WHERE A.USUARIOIDCRIACAO = :pUsuarioIDCriacao ORDER BY A.NOME
            ";

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            DbDataReader dr = dbHelper.ExecuteReader((dbHelper.Provider == BancoDeDados.MySQL || dbHelper.Provider == BancoDeDados.MySQL8) ? instrucaoSQL.Replace(':', '@') : instrucaoSQL, parametros);
            while (dr.Read())
            {
                listArquivo.Add(PopulaPesquisaVisual(dr, dbHelper.Provider));
            }
            dr.Dispose();

            return listArquivo;
        }

        /// <summary>
        /// Retorna uma lista de IDUsuarios de todos os usuarios que já criaram pesquisas públicas
        /// ID do Usuario que esta retornando os ID
        /// </summary>
        /// <param name="usuarioLogadoID"></param>
        /// <returns></returns>
        public List<int> GetIDUsuariosPesquisasPublicas(int usuarioLogadoID)
        {
            List<int> listUsuarioID = new List<int>();

            String instrucaoSQL = String.Empty;
            // Builds the same prefix as Schema, but from the connection's current value instead of
            // the one captured by the constructor.
            string pSchemaCaseboardAnalise = string.IsNullOrEmpty(ConexaoAnalise.Schema) ? "" : ConexaoAnalise.Schema + ".";
            // PUBLICO is compared with 1 for Oracle, MySQL, MySQL8 and Postgre, and with TRUE for
            // SqlServer; any other provider leaves the text empty.
            switch (ConexaoAnalise.Tipo)
            {
                case BancoDeDados.Oracle:
                case BancoDeDados.MySQL: 
                case BancoDeDados.MySQL8:
                case BancoDeDados.Postgre:
                    instrucaoSQL = $"SELECT DISTINCT USUARIOIDCRIACAO FROM {pSchemaCaseboardAnalise}CBPESQUISAVISUAL WHERE USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND PUBLICO = 1";
                    break;
                case BancoDeDados.SqlServer:
                    instrucaoSQL = $"SELECT DISTINCT USUARIOIDCRIACAO FROM {pSchemaCaseboardAnalise}CBPESQUISAVISUAL WHERE USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND PUBLICO = TRUE";
                    break;
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            DbDataReader dr = dbHelper.ExecuteReader((dbHelper.Provider == BancoDeDados.MySQL || dbHelper.Provider == BancoDeDados.MySQL8) ? instrucaoSQL.Replace(':', '@') : instrucaoSQL, parametros);
            while (dr.Read())
            {
                // DISTINCT in the query means each creator ID is added once, and the caller's own
                // ID is excluded.
                listUsuarioID.Add(Convert.ToInt32(dr["USUARIOIDCRIACAO"]));
            }
            dr.Dispose();

            return listUsuarioID;
        }

        /// <summary>
        /// Altera a acessibilidade (publico, editavel) de uma pesquisa visual, sendo permitido apenas
        /// ao seu criador (usuarioID)
        /// </summary>
        /// <param name="usuarioID">ID do usuario solicitante</param>
        /// <param name="publico">Pesquisa Visual é pública</param>
        /// <param name="editavel">Pesquisa Visual é editável</param>
        /// <param name="buscaVisualID">ID da pesquisa visual que terá os novos valores de acessibilidade</param>
        public void AlteraAcessibilidade(int usuarioID, bool publico, bool editavel, int buscaVisualID)
        {
            // Only the creator can change access: the WHERE requires both the search ID and
            // USUARIOIDCRIACAO equal to usuarioID, so requests from other users update zero rows
            // without error. This method writes no audit entry.
            string instrucaoSQL = String.Format(@"
                UPDATE {0}CBPESQUISAVISUAL SET 
                    PUBLICO = :pPublico,
                    EDITAVEL = :pEditavel,
                    DATAALTERACAO = :pDataAlteracao, 
                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao
                WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
            ", Schema);

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, publico)));
            parametros.Add(new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, editavel)));
            // The alteration time is the server's local DateTime.Now, unlike
            // AlterarPesquisaVisual, which takes the date from the caller's object.
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioID));
            parametros.Add(new DBHelper.Parametro("pID", buscaVisualID));
            // The same usuarioID fills both the alteration user and the creator filter.
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID));

            DBHelper dbHelper = new DBHelper(ConexaoAnalise);
            dbHelper.ExecuteNonQuery((dbHelper.Provider == BancoDeDados.MySQL || dbHelper.Provider == BancoDeDados.MySQL8) ? instrucaoSQL.Replace(':', '@') : instrucaoSQL, parametros, true);
        }

        #endregion

        /// <summary>
        /// Retorna o tipo do banco de dados da conexão de análise
        /// </summary>
        /// <returns></returns>
        public string retornaTipoBanco()
        {
            // Returns the BancoDeDados member name of the provider, such as "Oracle" or "MySQL8".
            DBHelper db = new DBHelper(ConexaoAnalise);
            return db.Provider.ToString();
        }

        /// <summary>
        /// Executa uma consulta, a partir de uma instrução SQL, no banco de dados.
        /// </summary>
        /// <param name="instrucaoSQL">Instrução SQL a ser executada.</param>
        /// <param name="usuario">Usuário que executou a(s) instrução(ões).</param>
        /// <param name="ferramenta">Ferramenta a qual a(s) instrução(ões) foram executadas.</param>
        /// <param name="ipMaquina">Endereço IP da máquina que executou a(s) instrução(ões).</param>
        public DataTable ExecutarPesquisaVisual(String instrucaoSQL, Usuario usuario, Ferramenta ferramenta, String ipMaquina, CancellationToken token = default)
        {
            //Adiciona log Auditoria - mensagem de Executando Pesquisa
            LogDAL logDAL = new LogDAL(ConexaoAnalise);

            // Created outside the try so the catch can clear and dispose the partly filled table.
            DataTable query = new DataTable();
            try
            {
                DBHelper dbHelper = new DBHelper(ConexaoAnalise);

                // Handing the token to DBHelper lets a running query be cancelled; the check after
                // the call throws OperationCanceledException when cancellation was requested,
                // which goes through the error path below.
                dbHelper.SetCancellationToken(token);

                // The Oracle session NLS settings are issued before the query text runs.
                if (dbHelper.Provider == BancoDeDados.Oracle)
                    VariaveisAmbienteOracle();

                // Double quotes are stripped for Postgre and MySQL only, so SELECT "NOME" FROM "T"
                // becomes SELECT NOME FROM T; MySQL8 keeps its quotes. The stripped text is what
                // the success entry logs.
                if (dbHelper.Provider == BancoDeDados.Postgre || dbHelper.Provider == BancoDeDados.MySQL)
                    instrucaoSQL = instrucaoSQL.Replace("\"", "");

                // .Result blocks until the async fill completes; a failure arrives wrapped in
                // AggregateException, so the message logged in the catch is that wrapper's
                // message.
                query = dbHelper.DataAdapterAsync(instrucaoSQL, true).Result;
                // A cancellation seen here throws before the success entry is written, so a
                // cancelled run is logged only as an error.
                token.ThrowIfCancellationRequested();

                #region LOG
                //Adiciona log de auditoria
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null,
                   Lang.Label("Pesquisa_Visual"), Lang.Label("Pesquisar"), Lang.Message("Executando_Pesquisa"),
                   (int)ferramenta, Lang.Label("Sucesso"), ipMaquina, instrucaoSQL, ConexaoAnalise);

                #endregion

                //Retorna a consulta
                return query;
            }
            catch (Exception ex)
            {
                // Any failure reaches this block, including a failure to write the success entry.
                // The table is cleared and disposed, and an error entry is logged with ex.Message
                // in place of the SQL text.
                query.Clear();
                query.Dispose();

                #region LOG
                //Adiciona log de auditoria - retorno de mensagem de erro para o console
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null,
                    Lang.Label("Pesquisa_Visual"), Lang.Label("Pesquisar"), Lang.Message("Executando_Pesquisa"),
                    (int)ferramenta, Lang.Label("Erro"), ipMaquina, ex.Message, ConexaoAnalise);
                #endregion

                //Descarta objeto
                GC.Collect();

                // A bare throw rethrows the original exception with its stack trace after the
                // error entry is written.
                throw;
            }
        }

        /// <summary>
        /// Runs three ALTER SESSION statements in order through its own DBHelper.
        /// NLS_COMP=LINGUISTIC makes Oracle comparisons follow the NLS_SORT setting instead of
        /// plain binary comparison.
        /// </summary>
        private void VariaveisAmbienteOracle()
        {
            DBHelper dbHelper = new DBHelper(ConexaoAnalise);

            //Define o idioma das configurações de ambiente para o Banco de Dados
            //Isso permite que o Banco de Dados retorne acentuação 'igualmente' ao SQL Server
            dbHelper.ExecuteNonQuery("ALTER SESSION SET NLS_COMP=linguistic", true);
            dbHelper.ExecuteNonQuery("ALTER SESSION SET NLS_SORT=BINARY_CI", true);
            // Each ALTER SESSION replaces the previous NLS_SORT value, so the setting left in
            // force is BINARY_AI, which compares ignoring case and accents.
            dbHelper.ExecuteNonQuery("ALTER SESSION SET NLS_SORT=BINARY_AI", true);
        }

    }
}
