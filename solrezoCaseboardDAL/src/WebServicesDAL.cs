/*
 * Reads and writes web service configuration rows in the CBWEBSERVICE table for Oracle,
 * PostgreSQL, MySQL (native or ODBC) and SQL Server connections. Either constructor fixes the
 * analysis connection and a schema prefix, and every statement puts that prefix before table and
 * sequence names. The two queries return DataTables of a user's own entries or of other users'
 * public ones. The write methods build SQL with colon-prefixed parameters, switch the prefix to
 * '@' for the providers that need it, and run it through a new DBHelper. Insert, edit and delete
 * then write an audit entry through LogDAL; the accessibility change writes none.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Data;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Classe de DAL referente à Web Services
    /// </summary>
    public class WebServicesDAL
    {

        /// <summary>
        /// Set only by the constructor that takes a ConexaoCaseboard; it stays null when the object
        /// is built from a DBHelper.
        /// </summary>
        public ConexaoCaseboard Conexoes { get; set; }
        public Conexao ConexaoAnalise { get; set; }
        /// <summary>
        /// Either empty or the schema name followed by a dot, so a schema "CB" turns "CBWEBSERVICE"
        /// into "CB.CBWEBSERVICE".
        /// </summary>
        private string Schema { get; set; }
        /// <summary>
        /// Used only by the two read methods; each write method creates its own DBHelper from
        /// ConexaoAnalise.
        /// </summary>
        private DBHelper Helper { get; set; }


        /// <summary>
        /// Both the analysis and the history connections must be non-null or a localized
        /// NullReferenceException is thrown, although only the analysis connection is used
        /// afterwards.
        /// </summary>
        public WebServicesDAL(ConexaoCaseboard conexoes)
        {
            if (conexoes.ConexaoServidorAnalise == null || conexoes.ConexaoServidorHistorico == null)
                throw new NullReferenceException(Lang.Message("A_conexao_nao_pode_ser_nula"));
            Conexoes = conexoes;
            ConexaoAnalise = conexoes.ConexaoServidorAnalise;
            this.Helper = new DBHelper(this.ConexaoAnalise);
            // The trailing dot lets the queries concatenate the prefix straight onto object names
            // without a separator.
            this.Schema = String.IsNullOrEmpty(this.ConexaoAnalise.Schema) ? "" : this.ConexaoAnalise.Schema + ".";
        }
        /// <summary>
        /// Takes the connection from the helper and reuses the helper itself, so reads share its
        /// state; Conexoes is not set here.
        /// </summary>
        public WebServicesDAL(DBHelper helper)
        {
            if (helper != null)
            {
                this.ConexaoAnalise = helper.Conexao;
                this.Helper = helper;
                this.Schema = String.IsNullOrEmpty(this.ConexaoAnalise.Schema) ? "" : this.ConexaoAnalise.Schema + ".";
            }
            else
                throw new NullReferenceException(Lang.Message("A_conexao_nao_pode_ser_nula"));
        }

        /// <summary>
        /// Método que retorna os Web Services do usuário na tabela CBWEBSERVICE
        /// </summary>
        /// <param name="usuarioLogadoID">ID do usuário logado</param>
        /// <returns>Uma tabela devidamente preenchida com os Web Services</returns>
        public DataTable GetWebServicesDoUsuario(int usuarioLogadoID)
        {
            // CONFIGURACAOPUBLICA and CONFIGURACAOEDITAVEL come back aliased as PUBLICO and
            // EDITAVEL, so callers must read those column names; only rows created by the given
            // user are returned, sorted by name.
            string sql = $"SELECT ID AS ID, " +
                            $"PASTAID AS PASTAID," +
                            $"NOME AS NOME, " +
                            $"DATACRIACAO AS DATACRIACAO, " +
                            $"DATAALTERACAO AS DATAALTERACAO, " +
                            $"CONFIGURACAOPUBLICA AS PUBLICO, " +
                            $"CONFIGURACAOEDITAVEL AS EDITAVEL, " +
                            $"USUARIOIDCRIACAO AS USUARIOIDCRIACAO," +
                            $"USUARIOIDALTERACAO AS USUARIOIDALTERACAO, " +
                            $"CONFWEBSERVICE AS CONFWEBSERVICE " +
                            $"FROM {Schema}CBWEBSERVICE " +
                            $"WHERE USUARIOIDCRIACAO = {usuarioLogadoID} ORDER BY NOME";

            // Returns only the first table of the filled DataSet.
            return this.Helper.DataAdapter(sql, true).Tables[0];

        }

        /// <summary>
        /// Método que retorna os Web Services públicos na tabela CBWEBSERVICE
        /// </summary>
        /// <param name="usuarioLogadoID">ID do usuário logado</param>
        /// <returns>Uma tabela devidamente preenchida com os Web Services</returns>
        public DataTable GetWebServicesPublicas(int usuarioLogadoID)
        {
            // The complement of GetWebServicesDoUsuario: rows created by anyone else that are
            // flagged public, with the same column aliases and name ordering.
            string sql = $"SELECT ID AS ID, " +
                            $"PASTAID AS PASTAID, " +
                            $"NOME AS NOME, " +
                            $"DATACRIACAO AS DATACRIACAO,  " +
                            $"DATAALTERACAO AS DATAALTERACAO, " +
                            $"CONFIGURACAOPUBLICA AS PUBLICO, " +
                            $"CONFIGURACAOEDITAVEL AS EDITAVEL, " +
                            $"USUARIOIDCRIACAO AS USUARIOIDCRIACAO, " +
                            $"USUARIOIDALTERACAO AS USUARIOIDALTERACAO, " +
                            $"CONFWEBSERVICE AS CONFWEBSERVICE " +
                                $"FROM {Schema}CBWEBSERVICE " +
                                $"WHERE USUARIOIDCRIACAO <> {usuarioLogadoID} " +
                                $"AND CONFIGURACAOPUBLICA = {BancoDeDadosHelper.RetornaValorSimNao(this.ConexaoAnalise.Tipo, "true")} " +
                                $"ORDER BY NOME";

            return this.Helper.DataAdapter(sql, true).Tables[0];
        }

        /// <summary>
        /// Método que insere o objeto do tipo ArquivoCaseboard na base de dados na tabela CBWEBSERVICE
        /// </summary>
        /// <param name="arquivo">Objeto do tipo ArquivoCaseboard com os dados</param>
        /// <returns>ID auto-gerado do Web Service</returns>
        public int InserirWebServices(ArquivoCaseboard arquivo, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            // The Provider of this helper chooses both the boolean encoding of the parameters and
            // which of the four statements runs.
            DBHelper helper = new DBHelper(this.ConexaoAnalise);
            int ID = 0;
            // Oracle takes the ID from the schema's sequence and hands it back through the output
            // parameter pIDRetorno.
            string oraInsert = $"INSERT INTO {Schema}CBWEBSERVICE " +
                            $"(ID, DataCriacao, UsuarioIDCriacao, Nome, Confwebservice, PastaId, Configuracaopublica, Configuracaoeditavel, Buscavisualpublica) " +
                            $"VALUES " +
                            $"({Schema}SEQUENCE_CBWEBSERVICE.NextVal, :pDataCriacao, :pUsuarioIdCriacao, :pNome, :pConfwebservice, :pPastaId, :pPublico, :pEditavel, :pBuscavisualPublica) " +
                            $"RETURNING ID INTO :pIDRetorno";

            // PostgreSQL leaves the ID column out so the database generates it, and RETURNING ID
            // makes it the scalar result.
            string pgInsert = $"INSERT INTO {Schema}cbWebservice " +
                         $"(DataCriacao, UsuarioIDCriacao, Nome, Confwebservice, PastaId, Configuracaopublica, Configuracaoeditavel, Buscavisualpublica) " +
                         $"VALUES " +
                         $"(:pDataCriacao, :pUsuarioIdCriacao, :pNome, :pConfwebservice, :pPastaId, :pPublico, :pEditavel, :pBuscavisualPublica) " +
                         $"RETURNING ID";

            // SQL Server selects @@IDENTITY after the insert, which ExecuteScalar then reads as
            // the new ID.
            string mssqlInsert = $"INSERT INTO {Schema}cbWebservice " +
                                $"(DataCriacao, UsuarioIDCriacao, Nome, Confwebservice, PastaId, Configuracaopublica, Configuracaoeditavel, Buscavisualpublica) " +
                                $"VALUES " +
                                $"(@pDataCriacao, @pUsuarioIdCriacao, @pNome, @pConfwebservice, @pPastaId, @pPublico, @pEditavel, @pBuscavisualPublica) " +
                                $"SELECT @@IDENTITY ";
            // MySQL runs two statements in one command, and LAST_INSERT_ID() gives the key just
            // generated.
            string mysqlInsert = $"INSERT INTO {Schema}cbWebservice " +
                                $"(DataCriacao, UsuarioIDCriacao, Nome, Confwebservice, PastaId, Configuracaopublica, Configuracaoeditavel, Buscavisualpublica) " +
                                $"VALUES " +
                                $"(@pDataCriacao, @pUsuarioIdCriacao, @pNome, @pConfwebservice, @pPastaId, @pPublico, @pEditavel, @pBuscavisualPublica); " +
                                $"SELECT LAST_INSERT_ID(); " ;

            // Parameter names carry no prefix, so the same list serves the colon-style and the
            // '@'-style statements.
            List<DBHelper.Parametro> parms = new List<DBHelper.Parametro>();
            parms.Add(new DBHelper.Parametro("pDataCriacao", arquivo.DataCriacao));
            parms.Add(new DBHelper.Parametro("pUsuarioIdCriacao", arquivo.IDUsuarioCriacao));
            parms.Add(new DBHelper.Parametro("pNome", arquivo.NomeArquivo));
            parms.Add(new DBHelper.Parametro("pConfwebservice", arquivo.ArquivoBinario));
            parms.Add(new DBHelper.Parametro("pPastaId", arquivo.IDPasta));
            // Each flag is converted by provider before binding, so the same bool can become a
            // different stored value on each database.
            parms.Add(new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(helper.Provider, arquivo.Publico)));
            parms.Add(new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(helper.Provider, arquivo.Editavel)));
            parms.Add(new DBHelper.Parametro("pBuscavisualPublica", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(helper.Provider, arquivo.PesquisaPublica)));

            // A provider outside these cases runs no statement, so ID stays 0 and that 0 is both
            // logged and returned.
            switch (helper.Provider)
            {
                case BancoDeDados.Oracle:
                    // Output parameter seeded with 0; ExecuteNonQuery fills it from the RETURNING
                    // INTO clause.
                    parms.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                    helper.ExecuteNonQuery(oraInsert, parms, false, false);
                    // The generated ID is read from the helper's command after execution, and only
                    // then is the command disposed.
                    ID = Convert.ToInt32(helper.cmd.Parameters["pIDRetorno"].Value);
                    helper.cmd.Dispose();
                    break;
                case BancoDeDados.Postgre:
                    ID = Convert.ToInt32(helper.ExecuteScalar(pgInsert, parms, true));
                    break;
                case BancoDeDados.MySQL:
                case BancoDeDados.MySQLODBC:
                    ID = Convert.ToInt32(helper.ExecuteScalar(mysqlInsert, parms, true));

                    break;
                case BancoDeDados.SqlServer:
                    ID = Convert.ToInt32(helper.ExecuteScalar(mssqlInsert, parms, true));
                    break;
            }

            // The audit entry records the new ID, localized labels for module, action and result,
            // the tool as an int, and the client IP.
            LogDAL logDAL = new LogDAL(this.ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, ID, Lang.Label("Web_Services"), Lang.Label("Inserir"), Lang.Message("Inserir_Web_Service"),
                                         Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", this.ConexaoAnalise);


            return ID;
        }

        /// <summary>
        /// Changes the public and editable flags of row graficoID and stamps the current time and
        /// the user as last editor; the creator check in WHERE means another user's row matches
        /// nothing and nothing is changed.
        /// </summary>
        public void AlteraAcessibilidade(int usuarioID, bool publico, bool editavel, int graficoID)
        {
            string sql = $"UPDATE {Schema}CBWEBSERVICE SET CONFIGURACAOPUBLICA = :pPublico, " +
                                                $"CONFIGURACAOEDITAVEL = :pEditavel, " +
                                                $"DATAALTERACAO = :pDataAlteracao,  " +
                                                $"USUARIOIDALTERACAO = :pUsuarioIDAlteracao " +
                                                $"WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao";

            List<DBHelper.Parametro> parms = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pPublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(this.ConexaoAnalise.Tipo, publico)),
                new DBHelper.Parametro("pEditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(this.ConexaoAnalise.Tipo, editavel)),
                new DBHelper.Parametro("pDataAlteracao", DateTime.Now),
                new DBHelper.Parametro("pUsuarioIDAlteracao",usuarioID ),
                new DBHelper.Parametro("pID", graficoID),
                new DBHelper.Parametro("pUsuarioIDCriacao", usuarioID)
            };

            DBHelper B = new DBHelper(this.ConexaoAnalise);
            // The rewrite replaces every ':' in the text, so the statement must hold no other
            // colons; here only the two MySQL providers get it.
            B.ExecuteNonQuery(B.Provider == BancoDeDados.MySQL || B.Provider == BancoDeDados.MySQLODBC ? sql.Replace(':', '@') : sql, parms, true);
        }

        /// <summary>
        /// Método que altera o objeto do tipo ArquivoCaseboard na base de dados na tabela CBWEBSERVICE
        /// </summary>
        /// <param name="arquivo">Objeto do tipo ArquivoCaseboard com os dados</param>
        public void AlterarWebServices(ArquivoCaseboard arquivo, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            // Negative IDs are rejected but zero passes, and an empty binary configuration is
            // refused before any SQL is built.
            if (arquivo.ID < 0)
                throw new Exception(Lang.Message("ID_do_p0_nao_pode_ser_menor_que_Zero", Lang.Label("Web_Services")));

            if (arquivo.IDUsuarioCriacao < 0)
                throw new Exception(Lang.Message("ID_do_p0_nao_pode_ser_menor_que_Zero", Lang.Label("Usuario")));

            if (arquivo.ArquivoBinario.Length == 0)
                throw new Exception(Lang.Message("O_p0_nao_pode_estar_vazio", Lang.Label("Web_Services")));

            string sql;
            // A null name keeps the stored NOME; any non-null value, including an empty string,
            // overwrites it.
            if (arquivo.NomeArquivo == null)
            {
                sql = $"UPDATE {Schema}CBWEBSERVICE SET DATAALTERACAO = :pDataAlteracao, " +
                        $"USUARIOIDALTERACAO = :pUsuarioIDAlteracao, " +
                        $"CONFWEBSERVICE = :pWebService, " +
                        $"PASTAID = :pPastaId " +
                        $"WHERE ID = :pID";
            }
            else
            {

                sql = $"UPDATE {Schema}CBWEBSERVICE SET " +
                        $"DATAALTERACAO = :pDataAlteracao, " +
                        $"USUARIOIDALTERACAO = :pUsuarioIDAlteracao, " +
                        $"NOME = :pNome, " +
                        $"CONFWEBSERVICE = :pWebService, " +
                        $"PASTAID = :pPastaId " +
                        $"WHERE ID = :pID";
            }

            List<DBHelper.Parametro> parms = new List<DBHelper.Parametro>();
            // The edit time comes from the object itself, unlike AlteraAcessibilidade, which uses
            // DateTime.Now.
            parms.Add(new DBHelper.Parametro("pDataAlteracao", arquivo.DataUltimaAlteracao));
            parms.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", arquivo.IDUsuarioAlteracao));
            if (arquivo.NomeArquivo != null)
            {
                // On Oracle the name is written into the SQL as a literal with single quotes
                // doubled, so it's becomes 'it''s'; the other providers bind it as pNome.
                if (this.ConexaoAnalise.Tipo == BancoDeDados.Oracle)
                    sql = sql.Replace(":pNome", "'" + arquivo.NomeArquivo.Replace("'", "''") + "'");
                else
                    parms.Add(new DBHelper.Parametro("pNome", arquivo.NomeArquivo));
            }
            parms.Add(new DBHelper.Parametro("pWebService", arquivo.ArquivoBinario));
            parms.Add(new DBHelper.Parametro("pPastaId", arquivo.IDPasta));
            // The WHERE clause matches on ID alone, so this update does not check who created the
            // row.
            parms.Add(new DBHelper.Parametro("pID", arquivo.ID));

            DBHelper B = new DBHelper(this.ConexaoAnalise);
            // MySQL and SQL Server need '@' parameters, so every ':' is rewritten for them; Oracle
            // and PostgreSQL keep the colon form.
            B.ExecuteNonQuery(B.Provider == BancoDeDados.MySQL || B.Provider == BancoDeDados.MySQLODBC || B.Provider == BancoDeDados.SqlServer ? sql.Replace(':', '@') : sql, parms, true);

            // Logged after the update with the edited row's ID and the localized edit action.
            LogDAL logDAL = new LogDAL(this.ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, arquivo.ID, Lang.Label("Web_Services"), Lang.Label("Alterar"), Lang.Message("Alterar_Web_Service"),
                                         Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", this.ConexaoAnalise);
        }

        /// <summary>
        /// Método que exclui o Web Service na tabela CBWEBSERVICE
        /// </summary>
        /// <param name="usuario">ID do usuário</param>
        /// <param name="wsID">ID do Web Service</param>
        public void ExcluirWebServices(Usuario usuario, int wsID, Ferramenta ferramenta, string ipMaquina)
        {
            // The creator condition means a user can only delete rows they created; a foreign or
            // missing ID deletes nothing.
            string sql = $"DELETE FROM " + Schema + "CBWEBSERVICE WHERE ID = :pID AND USUARIOIDCRIACAO = :pUsuarioIDCriacao";

            List<DBHelper.Parametro> parms = new List<DBHelper.Parametro>();
            parms.Add(new DBHelper.Parametro("pID", wsID));
            parms.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuario.UsuarioID));

            DBHelper B = new DBHelper(this.ConexaoAnalise);
            // The same colon-to-'@' rewrite as the edit, for the MySQL and SQL Server providers.
            B.ExecuteNonQuery(B.Provider == BancoDeDados.MySQL || B.Provider == BancoDeDados.MySQLODBC || B.Provider == BancoDeDados.SqlServer ? sql.Replace(':', '@') : sql, parms, true);

            // The audit entry is written with a success label whether or not a row was actually
            // deleted.
            LogDAL logDAL = new LogDAL(this.ConexaoAnalise);
            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, wsID, Lang.Label("Web_Services"), Lang.Label("Excluir"), Lang.Message("Excluir_Web_Service"),
                                         Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", this.ConexaoAnalise);
        }
    }
}
