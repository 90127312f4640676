/*
 * Stores, updates, deletes and reads board rows in the cbBoard table, always through the analysis
 * connection, with SQL text chosen per database provider. Each public method picks the statement
 * for the provider, fills a list of named parameters, and runs it through a new DBHelper. Insert,
 * update and delete then write an audit entry through LogDAL. A board marked public becomes
 * visible to other users. The read methods share PopulaBoard to turn the current reader row into
 * an ArquivoCaseboard, and all methods share the Schema prefix computed once in the constructor.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data.Common;
using _solrezo.Languages;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.DAL
{
    public class BoardDAL
    {
        /// <summary>
        /// Holds the server connections; every statement in this class runs against the analysis
        /// connection exposed by ConexaoAnalise.
        /// </summary>
        private ConexaoCaseboard Conexao { get; set; }
        /// <summary>
        /// The Schema and Tipo of this connection decide the table prefix and which SQL dialect
        /// each method builds.
        /// </summary>
        private Conexao ConexaoAnalise
        {
            get
            {
                return Conexao.ConexaoServidorAnalise;
            }
        }
        private Conexao ConexaoHistorico
        {
            get
            {
                return Conexao.ConexaoServidorHistorico;
            }
        }

        /// <summary>
        /// Table prefix ending in a dot, or "" when the analysis connection has no schema. Only the
        /// insert texts and the Oracle and Postgre branches interpolate it; the other SQL Server,
        /// Teradata and MySQL texts name the table bare.
        /// </summary>
        private string Schema { get; set; }

        /// <summary>
        /// The connection must be non-null and carry an analysis connection, because the
        /// constructor reads its Schema at once.
        /// </summary>
        public BoardDAL(ConexaoCaseboard conexao)
        {
            this.Conexao = conexao;
            // Example: schema "ANALISE" gives "ANALISE.", so "{Schema}cbBoard" becomes
            // "ANALISE.cbBoard"; a null or "" schema gives "" and the bare table name.
            this.Schema = String.IsNullOrEmpty(ConexaoAnalise.Schema) ? "" : ConexaoAnalise.Schema + ".";
        }

        #region Executa Comandos
        public int InserirBoard(ArquivoCaseboard arquivoBoard, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            DBHelper dbHelper = new DBHelper(ConexaoAnalise);

            // Stays 0 when the provider matches none of the cases below; no statement runs then,
            // but the audit entry is still written with 0.
            int ret = 0;
            // Oracle text: the ID comes from the schema-qualified SEQUENCE_CBBOARD.NextVal and is
            // sent back through the :pIDRetorno output parameter.
            var query = $@"
                INSERT INTO {this.Schema}cbBoard 
                (
                    ID, 
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    Canvas,
                    PastaId,
                    Publico,
                    Editavel
               ) 
                    VALUES 
               (
                    {this.Schema}SEQUENCE_CBBOARD.NextVal, 
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pCanvas,
                    :pPastaId,
                    :pPublico,
                    :pEditavel
               )
               RETURNING ID INTO :pIDRetorno 
            ";

            // Postgre text leaves ID out of the column list so the database fills it, and
            // RETURNING ID yields that value as the single scalar.
            var queryPostgres = $@"
                INSERT INTO {this.Schema}cbBoard 
                (
                    datacriacao, 
                    usuarioidcriacao, 
                    nome, 
                    canvas,
                    pastaid,
                    publico,
                    editavel                   
               ) 
                    VALUES 
               (
                    :pDataCriacao, 
                    :pUsuarioIdCriacao, 
                    :pNome, 
                    :pCanvas,
                    :pPastaId,
                    :pPublico,
                    :pEditavel                  
               )
               RETURNING ID;
            ";

            // SQL Server text: SELECT @@IDENTITY after the insert returns the last identity value
            // generated in the session, which the scalar call below reads.
            var queryMSSQL = $@"
                INSERT INTO {this.Schema}cbBoard 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    Canvas,
                    PastaId,
                    Publico,
                    Editavel
               ) 
                    VALUES 
               (
                    @pDataCriacao, 
                    @pUsuarioIdCriacao, 
                    @pNome, 
                    @pCanvas,
                    @pPastaId,
                    @pPublico,
                    @pEditavel
               )
               SELECT @@IDENTITY 
            ";

            // Shared by Teradata and MySQL; LAST_INSERT_ID() is MySQL's function for the last
            // auto-increment value of the connection.
            var queryTeradata = $@"
                INSERT INTO {this.Schema}cbBoard 
                (
                    DataCriacao, 
                    UsuarioIDCriacao, 
                    Nome, 
                    Canvas,
                    PastaId,
                    Publico,
                    Editavel
               ) 
                    VALUES 
               (
                    @pDataCriacao, 
                    @pUsuarioIdCriacao, 
                    @pNome, 
                    @pCanvas,
                    @pPastaId,
                    @pPublico,
                    @pEditavel
               );
               SELECT LAST_INSERT_ID();
            ";

            // Parameter names carry no : or @ prefix, so one list serves all four texts.
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pDataCriacao", arquivoBoard.DataCriacao));
            parametros.Add(new DBHelper.Parametro("pUsuarioIdCriacao", arquivoBoard.IDUsuarioCriacao));
            parametros.Add(new DBHelper.Parametro("pNome", arquivoBoard.NomeArquivo));
            parametros.Add(new DBHelper.Parametro("pCanvas", arquivoBoard.ArquivoBinario));
            parametros.Add(new DBHelper.Parametro("pPastaId", arquivoBoard.IDPasta));
            // Booleans pass through BancoDeDadosHelper with the provider, so the stored form of
            // Publico and Editavel depends on the database rather than being a raw bool.
            parametros.Add(new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(dbHelper.Provider, arquivoBoard.Publico)));
            parametros.Add(new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(dbHelper.Provider, arquivoBoard.Editavel)));

            switch (dbHelper.Provider)
            {
                case BancoDeDados.Oracle:
                    // The output parameter is added only for Oracle, after the shared ones. Its
                    // value is read from dbHelper.cmd after execution, so that command must still
                    // be reachable. It is disposed explicitly once the ID has been read.
                    parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, System.Data.ParameterDirection.Output));
                    dbHelper.ExecuteNonQuery(query, parametros, false, false);
                    ret = Convert.ToInt32(dbHelper.cmd.Parameters["pIDRetorno"].Value);
                    dbHelper.cmd.Dispose();
                    break;
                case BancoDeDados.Postgre:
                    // ExecuteScalar gives the first column of the first row. Convert.ToInt32
                    // narrows whatever numeric type comes back; for example, SQL Server's
                    // @@IDENTITY is numeric, so a decimal 42 becomes 42.
                    ret = Convert.ToInt32(dbHelper.ExecuteScalar(queryPostgres, parametros, true));
                    break;
                case BancoDeDados.Teradata:
                case BancoDeDados.MySQL:
                    ret = Convert.ToInt32(dbHelper.ExecuteScalar(queryTeradata, parametros, true));
                    break;
                case BancoDeDados.SqlServer:
                    ret = Convert.ToInt32(dbHelper.ExecuteScalar(queryMSSQL, parametros, true));
                    break;
            }

            // Reached only if the insert did not throw, so the entry always carries the "Sucesso"
            // label; ferramenta is logged as its integer value.
            var logDAL = new LogDAL(this.ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, ret, Lang.Label("Board"), Lang.Label("Inserir"), Lang.Message("Inserir_Board"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", this.ConexaoAnalise);
            return ret;
        }

        /// <summary>
        /// Updates an existing board's canvas, folder, change date and change user, and its name
        /// when one is given, then writes an audit entry. ArquivoBinario must be non-null, since
        /// its Length is read during validation before any SQL runs.
        /// </summary>
        public void AlterarBoard(ArquivoCaseboard arquivoBoard, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            #region Valida Parametros
            // default(int) is 0, so only ID 0 is rejected here. An IDUsuarioAlteracao of 0 passes,
            // because only negative values fail the next check.
            if (arquivoBoard.ID == default(int))
                throw new Exception(Lang.Message("ID_do_Board_nao_pode_ser_0"));
            if (arquivoBoard.IDUsuarioAlteracao < 0)
                throw new Exception(Lang.Message("ID_do_usuario_nao_pode_ser_menor_que_0"));
            if (arquivoBoard.ArquivoBinario.Length <= 0)
                throw new Exception(Lang.Message("Board_nao_pode_ser_vazio"));
            #endregion
            string update = string.Empty;
            // When NomeArquivo is null, the chosen text omits NOME and the stored name stays as it
            // was. An empty string is not null, so it overwrites the name with "".
            if (arquivoBoard.NomeArquivo != null)
            {
                // The dialect here comes from ConexaoAnalise.Tipo, while InserirBoard uses
                // dbHelper.Provider. The SQL Server and Teradata/MySQL texts are identical; Oracle
                // and Postgre use : placeholders and the schema prefix. An unmatched Tipo leaves
                // update empty.
                switch (this.ConexaoAnalise.Tipo)
                {
                    case BancoDeDados.SqlServer:
                        update = @"
                                UPDATE CBBOARD SET 
                                    DATAALTERACAO = @pDataAlteracao, 
                                    USUARIOIDALTERACAO = @pUsuarioIDAlteracao, 
                                    CANVAS = @pCanvas,
                                    NOME = @pNome, 
                                    PASTAID = @pPastaId
                                WHERE ID = @pID";
                        break;
                    case BancoDeDados.Teradata:
                    case BancoDeDados.MySQL:
                        update = @"
                                UPDATE CBBOARD SET 
                                    DATAALTERACAO = @pDataAlteracao, 
                                    USUARIOIDALTERACAO = @pUsuarioIDAlteracao, 
                                    CANVAS = @pCanvas,
                                    NOME = @pNome, 
                                    PASTAID = @pPastaId
                                WHERE ID = @pID";
                        break;
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                        update = string.Format(@"
                                UPDATE {0}CBBOARD SET 
                                    DATAALTERACAO = :pDataAlteracao, 
                                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                                    CANVAS = :pCanvas,
                                    NOME = :pNome, 
                                    PASTAID = :pPastaId
                                WHERE ID = :pID", this.Schema);
                        break;
                }
            }
            else
            {
                switch (this.ConexaoAnalise.Tipo)
                {
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.Teradata:
                    case BancoDeDados.MySQL:
                        update = @"
                                UPDATE CBBOARD SET 
                                    DATAALTERACAO = @pDataAlteracao, 
                                    USUARIOIDALTERACAO = @pUsuarioIDAlteracao, 
                                    CANVAS = @pCanvas,
                                    PASTAID = @pPastaId
                                WHERE ID = @pID";
                        break;
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                        update = string.Format(@"
                                UPDATE {0}CBBOARD SET 
                                    DATAALTERACAO = :pDataAlteracao, 
                                    USUARIOIDALTERACAO = :pUsuarioIDAlteracao, 
                                    CANVAS = :pCanvas,
                                    PASTAID = :pPastaId
                                WHERE ID = :pID", this.Schema);
                        break;
                }
            }

            // pNome is added only in the same case that put NOME into the text, keeping parameters
            // and placeholders in step. The change date comes from the caller's
            // DataUltimaAlteracao, not from the clock.
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", arquivoBoard.DataUltimaAlteracao));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", arquivoBoard.IDUsuarioAlteracao));
            parametros.Add(new DBHelper.Parametro("pCanvas", arquivoBoard.ArquivoBinario));
            if (arquivoBoard.NomeArquivo != null)
            {
                parametros.Add(new DBHelper.Parametro("pNome", arquivoBoard.NomeArquivo));
            }
            parametros.Add(new DBHelper.Parametro("pPastaId", arquivoBoard.IDPasta));
            parametros.Add(new DBHelper.Parametro("pID", arquivoBoard.ID));

            // Built from the connection string and type, where other methods pass the connection
            // object; both forms appear in this class.
            DBHelper dbHelper = new DBHelper(this.ConexaoAnalise.ConnectionString, this.ConexaoAnalise.Tipo);
            dbHelper.ExecuteNonQuery(update, parametros, true);

            // The audit entry uses arquivoBoard.ID and is written only if ExecuteNonQuery returned
            // without throwing.
            var logDAL = new LogDAL(this.ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, arquivoBoard.ID, Lang.Label("Board"), Lang.Label("Alterar"), Lang.Message("Alterar_Board"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", this.ConexaoAnalise);
        }

        /// <summary>
        /// Sets the public and editable flags and stamps the change date and user. The WHERE clause
        /// also requires USUARIOIDCRIACAO to equal usuarioID, so only the creator's call changes
        /// the row; a call from another user matches no row. This method writes no audit entry,
        /// unlike the other writes.
        /// </summary>
        public void AlteraAcessibilidade(int usuarioID, bool publico, bool editavel, int boardID)
        {
            string update = string.Empty;
            switch (this.ConexaoAnalise.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                case BancoDeDados.MySQL:
                    update = @"
                        UPDATE CBBOARD SET 
                            PUBLICO = @pPublico,
                            EDITAVEL = @pEditavel,
                            DATAALTERACAO = @pDataAlteracao, 
                            USUARIOIDALTERACAO = @pUsuarioIDAlteracao
                        WHERE ID = @pID AND USUARIOIDCRIACAO = @pUsuarioIDCriacao
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    update = string.Format(@"
                        UPDATE {0}CBBOARD SET 
                            PUBLICO = :pPublico,
                            EDITAVEL = :pEditavel,
                            DATAALTERACAO = :pDataAlteracao, 
                            USUARIOIDALTERACAO = :pUsuarioIDAlteracao
                        WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
                    ", this.Schema);
                    break;
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            // Here the boolean form is chosen from ConexaoAnalise.Tipo rather than from a
            // DBHelper's Provider.
            parametros.Add(new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(this.ConexaoAnalise.Tipo, publico)));
            parametros.Add(new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(this.ConexaoAnalise.Tipo, editavel)));
            // The change date is the server's local clock at the time of the call.
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
            // The same usuarioID fills both the change user and the creator filter.
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioID));
            parametros.Add(new DBHelper.Parametro("pID", boardID));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID));

            DBHelper dbHelper = new DBHelper(this.ConexaoAnalise);
            dbHelper.ExecuteNonQuery(update, parametros, true);
        }

        /// <summary>
        /// Deletes a board only when the given user created it, then writes an audit entry with
        /// boardID whether or not a row matched, as long as no exception was thrown.
        /// </summary>
        public void ExcluirBoard(Usuario usuario, int boardID, Ferramenta ferramenta, string ipMaquina)
        {
            string delete = string.Empty;
            switch (this.ConexaoAnalise.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                case BancoDeDados.MySQL:
                    delete = @"
                        DELETE FROM cbBoard
                        WHERE ID = @pID AND USUARIOIDCRIACAO = @pUsuarioIDCriacao
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    delete = string.Format(@"
                        DELETE FROM {0}CBBOARD
                        WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao
                    ", this.Schema);
                    break;
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pID", boardID));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuario.UsuarioID));

            DBHelper dbHelper = new DBHelper(this.ConexaoAnalise.ConnectionString, this.ConexaoAnalise.Tipo);
            dbHelper.ExecuteNonQuery(delete, parametros, true);

            var logDAL = new LogDAL(this.ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, boardID, Lang.Label("Board"), Lang.Label("Excluir"), Lang.Message("Excluir_Board"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", this.ConexaoAnalise);
        }
        #endregion

        #region Retorna Consultas Simples
        /// <summary>
        /// Returns only the CANVAS bytes of one board, or null when no row has that ID. Only the
        /// first row is read. The (byte[]) cast needs a non-null column value; a DBNull would throw
        /// InvalidCastException.
        /// </summary>
        public byte[] GetCanvas(int boardID)
        {
            byte[] arquivoBinario = null;
            string select = string.Empty;
            switch (this.ConexaoAnalise.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                case BancoDeDados.MySQL:
                    select = @"
                        SELECT CANVAS 
                        FROM CBBOARD 
                        WHERE ID = @pID
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    select = string.Format(@"
                        SELECT CANVAS 
                        FROM {0}CBBOARD 
                        WHERE ID = :pID
                    ", this.Schema);
                    break;
            }


            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pID", boardID));

            DBHelper dbHelper = new DBHelper(this.ConexaoAnalise);
            DbDataReader dataReader = dbHelper.ExecuteReader(select, parametros);

            if (dataReader.HasRows)
            {
                dataReader.Read();
                arquivoBinario = (byte[])dataReader["CANVAS"];
            }

            dataReader.Dispose();
            return arquivoBinario;
        }

        /// <summary>
        /// Loads one full board through PopulaBoard, or returns null when no row has that ID. Only
        /// the first row is read.
        /// </summary>
        public ArquivoCaseboard GetBoard(int boardID)
        {
            ArquivoCaseboard arquivoBoard = null;
            string select = string.Empty;
            switch (this.ConexaoAnalise.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                case BancoDeDados.MySQL:
                    select = @"
                        SELECT ID, PASTAID, NOME, DATACRIACAO, USUARIOIDCRIACAO, DATAALTERACAO, USUARIOIDALTERACAO, PUBLICO, EDITAVEL, CANVAS
                        FROM CBBOARD 
                        WHERE ID = @pID
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    select = string.Format(@"
                        SELECT ID, PASTAID, NOME, DATACRIACAO, USUARIOIDCRIACAO, DATAALTERACAO, USUARIOIDALTERACAO, PUBLICO, EDITAVEL, CANVAS
                        FROM {0}CBBOARD 
                        WHERE ID = :pID
                    ", this.Schema);
                    break;
            }
            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pID", boardID));

            DBHelper dbHelper = new DBHelper(this.ConexaoAnalise.ConnectionString, this.ConexaoAnalise.Tipo);
            DbDataReader dataReader = dbHelper.ExecuteReader(select, parametros);

            if (dataReader.HasRows)
            {
                dataReader.Read();
                arquivoBoard = PopulaBoard(dataReader);
            }
            dataReader.Dispose();
            return arquivoBoard;
        }

        /// <summary>
        /// Lists the boards created by the given user, sorted by name, each with its full CANVAS
        /// bytes. The list is empty when the user has none.
        /// </summary>
        public List<ArquivoCaseboard> GetBoardsDoUsuario(int usuarioLogadoID)
        {
            List<ArquivoCaseboard> arquivos = new List<ArquivoCaseboard>();
            string select = string.Empty;
            switch (this.ConexaoAnalise.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                case BancoDeDados.MySQL:
                    select = @"
                        SELECT ID, PASTAID, NOME, DATACRIACAO, DATAALTERACAO, USUARIOIDCRIACAO, USUARIOIDALTERACAO, PUBLICO, EDITAVEL, CANVAS
                        FROM CBBOARD
                        WHERE USUARIOIDCRIACAO = @pUsuarioIDCriacao ORDER BY NOME
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    select = string.Format(@"
                        SELECT ID, PASTAID, NOME, DATACRIACAO, DATAALTERACAO, USUARIOIDCRIACAO, USUARIOIDALTERACAO, PUBLICO, EDITAVEL, CANVAS
                        FROM {0}CBBOARD
                        WHERE USUARIOIDCRIACAO = :pUsuarioIDCriacao ORDER BY NOME
                    ", this.Schema);
                    break;
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(this.ConexaoAnalise);
            DbDataReader dataReader = dbHelper.ExecuteReader(select, parametros);

            while (dataReader.Read())
            {
                arquivos.Add(PopulaBoard(dataReader));
            }

            dataReader.Dispose();
            return arquivos;
        }

        /// <summary>
        /// Lists public boards created by anyone other than the given user, newest first. The
        /// literal for PUBLICO differs by dialect: '1' for SQL Server, Teradata and MySQL, 1 for
        /// Oracle, and TRUE for Postgre.
        /// </summary>
        public List<ArquivoCaseboard> GetBoardsPublicos(int usuarioLogadoID)
        {
            List<ArquivoCaseboard> arquivos = new List<ArquivoCaseboard>();
            string select = string.Empty;
            switch (this.ConexaoAnalise.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                case BancoDeDados.MySQL:
                    select = @"
                        SELECT ID, PASTAID, NOME, DATACRIACAO, DATAALTERACAO, USUARIOIDCRIACAO, USUARIOIDALTERACAO, PUBLICO, EDITAVEL, CANVAS
                        FROM CBBOARD
                        WHERE USUARIOIDCRIACAO <> @pUsuarioIDCriacao AND PUBLICO = '1' ORDER BY DATACRIACAO DESC
                    ";
                    break;
                case BancoDeDados.Oracle:
                    select = String.Format(@"
                        SELECT ID, PASTAID, NOME, DATACRIACAO, DATAALTERACAO, USUARIOIDCRIACAO, USUARIOIDALTERACAO, PUBLICO, EDITAVEL, CANVAS
                        FROM {0}CBBOARD
                        WHERE USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND PUBLICO = 1 ORDER BY DATACRIACAO DESC
                    ", this.Schema);
                    break;
                case BancoDeDados.Postgre:
                    select = string.Format(@"
                        SELECT ID, PASTAID, NOME, DATACRIACAO, DATAALTERACAO, USUARIOIDCRIACAO, USUARIOIDALTERACAO, PUBLICO, EDITAVEL, CANVAS
                        FROM {0}CBBOARD
                        WHERE USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND PUBLICO = TRUE ORDER BY DATACRIACAO DESC
                    ", this.Schema);
                    break;
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(this.ConexaoAnalise.ConnectionString, this.ConexaoAnalise.Tipo);
            DbDataReader dataReader = dbHelper.ExecuteReader(select, parametros);

            while (dataReader.Read())
            {
                arquivos.Add(PopulaBoard(dataReader));
            }

            dataReader.Dispose();
            return arquivos;
        }

        /// <summary>
        /// Returns the distinct IDs of users other than the caller who own at least one public
        /// board. With no ORDER BY, the order is whatever the database returns.
        /// </summary>
        public List<Int32> GetIDUsuariosBoardsPublicos(int usuarioLogadoID)
        {
            List<Int32> usuariosIDs = new List<Int32>();
            string select = string.Empty;
            switch (this.ConexaoAnalise.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                case BancoDeDados.MySQL:
                    // This branch compares PUBLICO with the number 1, while GetBoardsPublicos uses
                    // '1' for the same providers.
                    select = @"SELECT DISTINCT USUARIOIDCRIACAO FROM cbBoard WHERE USUARIOIDCRIACAO <> @pUsuarioIDCriacao AND PUBLICO = 1";
                    break;
                case BancoDeDados.Oracle:
                    select = String.Format(@"SELECT DISTINCT USUARIOIDCRIACAO FROM {0}CBBOARD WHERE USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND PUBLICO = 1", this.Schema);
                break;
                case BancoDeDados.Postgre:
                    select = String.Format(@"SELECT DISTINCT USUARIOIDCRIACAO FROM {0}cbBoard WHERE USUARIOIDCRIACAO <> :pUsuarioIDCriacao AND PUBLICO = TRUE", this.Schema);
                    break;
            }

            List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            DBHelper dbHelper = new DBHelper(this.ConexaoAnalise);
            DbDataReader dataReader = dbHelper.ExecuteReader(select, parametros);

            while (dataReader.Read())
            {
                // Convert.ToInt32 accepts whatever numeric type the provider returns for the
                // column.
                usuariosIDs.Add(Convert.ToInt32(dataReader["USUARIOIDCRIACAO"]));
            }
            dataReader.Dispose();
            return usuariosIDs;
        }

        /// <summary>
        /// Maps the reader's current row, so the caller must already have called Read and got true.
        /// Columns are read by name, so the differing column order between GetBoard and the list
        /// queries does not matter. Tipo is always set to PesquisaVisualBoard. ID, PASTAID,
        /// USUARIOIDCRIACAO, DATACRIACAO and CANVAS must be non-null, since Convert and the byte[]
        /// cast throw on DBNull.
        /// </summary>
        private ArquivoCaseboard PopulaBoard(DbDataReader dr)
        {
            ArquivoCaseboard arq = new ArquivoCaseboard();
            arq.Tipo = Ferramenta.PesquisaVisualBoard;
            arq.ID = Convert.ToInt32(dr["ID"]);
            // DBNull.Value.ToString() is "", so a NULL name becomes "" rather than null.
            arq.NomeArquivo = dr["NOME"].ToString();
            arq.IDPasta = Convert.ToInt32(dr["PASTAID"]);
            arq.Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(this.ConexaoAnalise.Tipo, dr["PUBLICO"]);
            arq.Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(this.ConexaoAnalise.Tipo, dr["EDITAVEL"]);
            arq.IDUsuarioCriacao = Convert.ToInt32(dr["USUARIOIDCRIACAO"]);
            arq.DataCriacao = Convert.ToDateTime(dr["DATACRIACAO"]);
            arq.ArquivoBinario = (byte[])dr["CANVAS"];
            // The two change columns are optional: a NULL reads as "" through ToString, and the
            // property keeps its default. A board that was never altered, with both columns NULL,
            // therefore comes back with DataUltimaAlteracao and IDUsuarioAlteracao untouched.
            if (dr["DATAALTERACAO"].ToString() != "") arq.DataUltimaAlteracao = Convert.ToDateTime(dr["DATAALTERACAO"]);
            if (dr["USUARIOIDALTERACAO"].ToString() != "") arq.IDUsuarioAlteracao = Convert.ToInt32(dr["USUARIOIDALTERACAO"]);

            return arq;
        }
        #endregion
    }
}
