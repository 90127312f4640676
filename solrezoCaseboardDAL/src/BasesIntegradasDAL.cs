/*
 * Reads and writes saved integrated-base configurations in the CBBASESINTEGRADAS table, and lists
 * tables, views, columns and sample rows from many kinds of external databases. The configuration
 * methods pick an SQL dialect by switching on the connection type, bind values through
 * DBHelper.Parametro lists, and turn each row into an ArquivoCaseboard through
 * PopulaBasesIntegradasGravadas. Inserir, Alterar and Excluir write an audit entry through LogDAL
 * on success and on failure, and rethrow the failure. The discovery methods build catalog queries
 * from the connection's schema or database name and mostly run them through the shared Helper,
 * returning the first table of the result. Both constructors set Helper, the connection field and
 * Schema before any other method runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Windows;
using MySql.Data.MySqlClient;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.Caseboard.SEC;
using Teradata.Client.Provider;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Each instance holds one connection. Some methods use the shared Helper and others build a
    /// new DBHelper for each call, so state set on Helper, such as the cancellation token, reaches
    /// only the methods that use Helper.
    /// </summary>
    public class BasesIntegradasDAL
    {
        /// <summary>
        /// Connection whose Tipo drives every dialect switch. It is also passed to each new
        /// DBHelper and to most LogDAL calls.
        /// </summary>
        Conexao _conexao;

        /// <summary>
        /// Helper built once per instance. It is the only helper that receives the optional
        /// cancellation token from the constructor.
        /// </summary>
        private DBHelper Helper { get; set; }

        /// <summary>
        /// Schema value from GetSchema, placed directly in front of table names with no separator
        /// added, so any separator must already be part of the value. It is read once at
        /// construction, so later changes on the connection are not picked up.
        /// </summary>
        private string Schema { get; set; }

        /// <summary>
        /// Rejects a null connection with a localized NullReferenceException before anything else
        /// is set. When a token is given it is applied only to Helper, so methods that create their
        /// own DBHelper run without it.
        /// </summary>
        public BasesIntegradasDAL(Conexao conexao,  CancellationToken? token = null)
        {
            if (conexao == null) throw new NullReferenceException(Lang.Message("A_conexao_nao_pode_ser_nula"));
            _conexao = conexao;
            Helper = new DBHelper(_conexao);
            if (token != null)
                Helper.SetCancellationToken((CancellationToken)token);
            Schema = conexao.GetSchema();
        }

        /// <summary>
        /// Reuses an existing helper and its connection, so any cancellation state already on that
        /// helper carries over. There is no null check here, so a null helper, or a helper without
        /// a connection, fails with NullReferenceException.
        /// </summary>
        public BasesIntegradasDAL(DBHelper helper)
        {
            Helper = helper;
            _conexao = helper.Conexao;
            Schema = helper.Conexao.GetSchema();
        }

        /// <summary>
        /// Maps the current reader row to an ArquivoCaseboard. The reader must already sit on a row
        /// and expose every listed column, or the lookup throws. Tipo is always set to
        /// BasesIntegradas, and a null CONFBASESINTEGRADAS makes the byte[] cast throw
        /// InvalidCastException.
        /// </summary>
        private static ArquivoCaseboard PopulaBasesIntegradasGravadas(DbDataReader dr)
        {
            var e = new ArquivoCaseboard();
            e.Tipo = Ferramenta.BasesIntegradas;
            e.ID = Convert.ToInt32(dr["ID"]);
            e.IDPasta = Convert.ToInt32(dr["PASTAID"]);
            e.NomeArquivo = Convert.ToString(dr["NOME"]);
            e.DataCriacao = Convert.ToDateTime(dr["DATACRIACAO"]);
            e.IDUsuarioCriacao = Convert.ToInt32(dr["USUARIOIDCRIACAO"]);
            e.ArquivoBinario = (byte[])(dr["CONFBASESINTEGRADAS"]);
            e.Publico = Convert.ToBoolean(dr["CONFIGURACAOPUBLICA"]);
            e.Editavel = Convert.ToBoolean(dr["CONFIGURACAOEDITAVEL"]);
            e.PesquisaPublica = Convert.ToBoolean(dr["BUSCAVISUALPUBLICA"]);

            // Convert.ToString turns DBNull into an empty string, so a null alteration date or
            // user leaves the property at its default instead of failing in the conversion.
            if (Convert.ToString(dr["DATAALTERACAO"]) != String.Empty)
                e.DataUltimaAlteracao = Convert.ToDateTime(dr["DATAALTERACAO"]);

            if (Convert.ToString(dr["USUARIOIDALTERACAO"]) != String.Empty)
                e.IDUsuarioAlteracao = Convert.ToInt32(dr["USUARIOIDALTERACAO"]);

            return e;
        }

        /// <summary>
        /// Loads one record by id and returns null when no row matches. The id is an int, so
        /// formatting it into the SQL yields only digits and an optional minus sign. Only the first
        /// row is read.
        /// </summary>
        public ArquivoCaseboard GetBaseIntegrada(int id)
        {
            ArquivoCaseboard arquivoBaseIntegrada = null;
            var sql = $"SELECT ID, PASTAID, DATACRIACAO, USUARIOIDCRIACAO, DATAALTERACAO, USUARIOIDALTERACAO, NOME, CONFIGURACAOPUBLICA, CONFIGURACAOEDITAVEL, BUSCAVISUALPUBLICA, CONFBASESINTEGRADAS "
                    + $"FROM {Schema}CBBASESINTEGRADAS WHERE ID = {id}";
            using (DbDataReader dr = Helper.ExecuteReader(sql))
            {
                if (dr.HasRows)
                {
                    // HasRows is checked first so Read runs only when a row exists, because the
                    // mapper needs the reader positioned on a row.
                    dr.Read();
                    arquivoBaseIntegrada = PopulaBasesIntegradasGravadas(dr);
                }
            }
            return arquivoBaseIntegrada;
        }

        /// <summary>
        /// Returns only the configuration bytes of one record, or null when the id matches no row.
        /// Oracle, Access and Postgre get a colon placeholder, and SqlServer, Sybase and OpenEdge
        /// get an at-sign placeholder.
        /// </summary>
        public byte[] GetConfiguracao(int id)
        {
            byte[] array = null;
            var sql = String.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.Oracle:
                    sql = "SELECT confBasesIntegradas FROM " + Schema + "CBBASESINTEGRADAS WHERE id = :pID";
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.Sybase:
                case BancoDeDados.OpenEdge:
                    sql = "SELECT confBasesIntegradas FROM " + Schema + "cbBasesIntegradas WHERE id = @pID";
                    break;
                case BancoDeDados.Access:
                case BancoDeDados.Postgre:
                    sql = "SELECT confBasesIntegradas FROM " + Schema + "cbBasesIntegradas WHERE id = :pID";
                    break;
            }

            var parametros = new List<DBHelper.Parametro>();
            // The parameter name is the same for every branch. Only the placeholder prefix in the
            // SQL text changes with the provider.
            parametros.Add(new DBHelper.Parametro("pID", id));

            using (DbDataReader dr = Helper.ExecuteReader(sql, parametros))
            {
                if (dr.HasRows)
                {
                    dr.Read();

                    array = (byte[])(dr["CONFBASESINTEGRADAS"]);
                }
            }

            return array;
        }

        /// <summary>
        /// Lists records created by other users whose public flag is set, ordered by name, so the
        /// caller's own records are left out even when they are public. The flag is compared with
        /// '1' on Oracle, SqlServer, Sybase and OpenEdge and with 'TRUE' on Access and Postgre. The
        /// SqlServer-family text names the table without the Schema prefix.
        /// </summary>
        public List<ArquivoCaseboard> GetConfiguracoesBasesIntegradasPublicas(int usuarioLogadoID)
        {
            List<ArquivoCaseboard> configuracoes = new List<ArquivoCaseboard>();

            var sql = String.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.Oracle:
                    sql = String.Format("SELECT id, pastaid, nome, datacriacao, dataalteracao, usuarioidcriacao, usuarioidalteracao, configuracaopublica, configuracaoeditavel, buscavisualpublica, confbasesintegradas FROM {0}CBBASESINTEGRADAS WHERE usuarioidcriacao <> :pUsuarioIDCriacao and configuracaopublica = '1' ORDER BY NOME", Schema);
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.Sybase:
                case BancoDeDados.OpenEdge:
                    sql = "SELECT id, pastaid, nome, datacriacao, dataalteracao, usuarioidcriacao, usuarioidalteracao, configuracaopublica, configuracaoeditavel, buscavisualpublica, confbasesintegradas FROM cbbasesintegradas WHERE usuarioidcriacao <> @pUsuarioIDCriacao and configuracaopublica = '1' ORDER BY NOME";
                    break;
                case BancoDeDados.Access:
                case BancoDeDados.Postgre:
                    sql = String.Format("SELECT id, pastaid, nome, datacriacao, dataalteracao, usuarioidcriacao, usuarioidalteracao, configuracaopublica, configuracaoeditavel, buscavisualpublica, confbasesintegradas FROM {0}cbbasesintegradas WHERE usuarioidcriacao <> :pUsuarioIDCriacao and configuracaopublica = 'TRUE' ORDER BY NOME", Schema);
                    break;
            } 
            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            // A new DBHelper is built here instead of using Helper, so the constructor's
            // cancellation token does not apply. The using block disposes the reader after the
            // loop.
            var dt = new DBHelper(_conexao);
           using ( DbDataReader dr = dt.ExecuteReader(sql, parametros)) 
            {
                // An empty result gives an empty list, never null.
                while (dr.Read())
                {
                    configuracoes.Add(PopulaBasesIntegradasGravadas(dr));
                }
           }
            return configuracoes;
        }

        /// <summary>
        /// Lists records created by other users, filtered on a per-provider flag column and ordered
        /// by name. Each row goes through the same mapper as the other list queries.
        /// </summary>
        public List<ArquivoCaseboard> GetBuscasVisuaisBasesIntegradasPublicas(int usuarioLogadoID)
        {
            var buscasVisuaisBasesIntegradas = new List<ArquivoCaseboard>();

            var sql = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.Oracle:
                    sql = $"SELECT id, pastaid, nome, datacriacao, dataalteracao, usuarioidcriacao, usuarioidalteracao, configuracaopublica, configuracaoeditavel, buscavisualpublica, confbasesintegradas "
                        + $"FROM {Schema}CBBASESINTEGRADAS WHERE usuarioidcriacao <> :pUsuarioIDCriacao and configuracaopublica = '1' ORDER BY NOME";
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.Sybase:
                case BancoDeDados.OpenEdge:
                    sql = $"SELECT id, pastaid, nome, datacriacao, dataalteracao, usuarioidcriacao, usuarioidalteracao, configuracaopublica, configuracaoeditavel, buscavisualpublica, confbasesintegradas "
                        + $"FROM cbbasesintegradas WHERE usuarioidcriacao <> @pUsuarioIDCriacao and buscavisualpublica = '1' ORDER BY NOME";
                    break;
                case BancoDeDados.Access:
                case BancoDeDados.Postgre:
                    sql = $"SELECT id, pastaid, nome, datacriacao, dataalteracao, usuarioidcriacao, usuarioidalteracao, configuracaopublica, configuracaoeditavel, buscavisualpublica, confbasesintegradas "
                        + $"FROM {Schema}cbbasesintegradas WHERE usuarioidcriacao <> :pUsuarioIDCriacao and buscavisualpublica = '1' ORDER BY NOME";
                    break;
            }
            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            var dt = new DBHelper(_conexao);
            using (DbDataReader dr = dt.ExecuteReader(sql, parametros))
            {
                while (dr.Read())
                {
                    buscasVisuaisBasesIntegradas.Add(PopulaBasesIntegradasGravadas(dr));
                }
            }
            return buscasVisuaisBasesIntegradas;
        }

        /// <summary>
        /// Lists DB2 base tables (type 'T') from SYSIBM.SYSTABLES, narrowed to the connection
        /// Schema as creator when one is set. Any failure is rethrown as a plain Exception that
        /// carries only the original message, so callers never see the original exception type.
        /// </summary>
        public DataTable GetTabelasDB2()
        {
            try
            {
                string sql = "SELECT NAME FROM SYSIBM.SYSTABLES WHERE type = 'T'";

                if (!String.IsNullOrEmpty(Helper.Conexao.Schema))
                    sql += " and CREATOR = '"+Helper.Conexao.Schema+"'";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Runs Spark's SHOW TABLES on the connection's Schema property, not the Schema prefix.
        /// There is no try block, so failures reach the caller unchanged.
        /// </summary>
        public DataTable GetTabelasSpark()
        {
            string sql = "SHOW TABLES FROM " + _conexao.Schema;
            return Helper.DataAdapter(sql).Tables[0];
        }

        /// <summary>
        /// Builds one table of columns for several Spark tables. tabelas is split on commas and
        /// DESCRIBE TABLE runs once per name, each prefixed with Schema; for example "a,b" runs two
        /// statements and adds rows tagged "a" and then "b". Names are used as given, so a space
        /// after a comma stays part of the next name. The result always has the columns nometabela,
        /// col_name and data_type, even when no rows are added.
        /// </summary>
        public DataTable GetCamposTabelasSpark(string tabelas)
        {
            var dt = new DataTable();
            dt.Columns.Add(new DataColumn("nometabela"));
            dt.Columns.Add(new DataColumn("col_name"));
            dt.Columns.Add(new DataColumn("data_type"));

            string sql = string.Empty;

            foreach (var tabela in tabelas.Split(','))
            {
                sql = "DESCRIBE TABLE " + Schema + tabela;

                foreach (DataRow dr in Helper.DataAdapter(sql).Tables[0].Rows)
                {
                    dt.Rows.Add(new object[] { tabela, dr["col_name"], dr["data_type"] });
                }
            }
            return dt;
        }

        public DataTable GetCamposTabelasImpala(string tabelas)
        {
            var dt = new DataTable();
            dt.Columns.Add(new DataColumn("nometabela"));
            dt.Columns.Add(new DataColumn("col_name"));
            dt.Columns.Add(new DataColumn("data_type"));

            string sql = string.Empty;

            foreach (var tabela in tabelas.Split(','))
            {
                // Impala's SHOW COLUMN STATS reports COLUMN and TYPE. They are copied into
                // col_name and data_type so the result has the same shape as the Spark version.
                sql = "SHOW COLUMN STATS " + Schema + tabela;

                foreach (DataRow dr in Helper.DataAdapter(sql).Tables[0].Rows)
                {
                    dt.Rows.Add(new object[] { tabela, dr["COLUMN"], dr["TYPE"] });
                }
            }
            return dt;
        }

        /// <summary>
        /// Reads the column name and domain for the listed tables from sp_iqcolumn. tabelas goes
        /// into IN (...) as it stands, so the caller must pass quoted, comma-separated names such
        /// as 'A','B'. The connection's BancoDeDados value is used as the table owner.
        /// </summary>
        public DataTable GetCamposTabelasSybaseIQ(string tabelas)
        {
            string sql = string.Empty;

            sql = $"select table_name, column_name, domain_name from sp_iqcolumn() where table_name in ({tabelas}) and table_owner='{_conexao.BancoDeDados}'";

            return Helper.DataAdapter(sql).Tables[0];
        }

        /// <summary>
        /// Returns DB2 columns for the listed tables from SYSIBM.SYSCOLUMNS, ordered by table, and
        /// tabelas must already be a quoted list. The creator filter is added only when the
        /// connection has a Schema; without it, same-named tables of every creator come back
        /// together.
        /// </summary>
        public DataTable GetCamposTabelasDB2(string tabelas)
        {
            try
            {
                var sql = "SELECT tbname, name, coltype, nulls FROM SYSIBM.SYSCOLUMNS WHERE tbname in (" + tabelas + ")";

                if (!String.IsNullOrEmpty(Helper.Conexao.Schema))
                    sql += " and tbcreator = '" + Helper.Conexao.Schema + "'";

                // ORDER BY is appended last so it follows the optional creator clause.
                sql += " ORDER BY tbname";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists every record created by the given user, public or not, ordered by name. An empty
        /// list means the user has none.
        /// </summary>
        public List<ArquivoCaseboard> GetBasesIntegradasDoUsuario(int usuarioLogadoID)
        {
            List<ArquivoCaseboard> basesIntegradasDoUsuario = new List<ArquivoCaseboard>();

            var sql = String.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.Oracle:
                    sql = string.Format("SELECT id, pastaid, nome, datacriacao, dataalteracao, usuarioidcriacao, usuarioidalteracao, configuracaopublica, configuracaoeditavel, buscavisualpublica, confbasesintegradas FROM {0}CBBASESINTEGRADAS WHERE usuarioidcriacao = :pUsuarioIDCriacao ORDER BY NOME", Schema);
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.Sybase:
                case BancoDeDados.OpenEdge:
                    sql = "SELECT id, pastaid, nome, datacriacao, dataalteracao, usuarioidcriacao, usuarioidalteracao, configuracaopublica, configuracaoeditavel, buscavisualpublica, confbasesintegradas FROM cbbasesintegradas WHERE usuarioidcriacao = @pUsuarioIDCriacao ORDER BY NOME";
                    break;
                case BancoDeDados.Access:
                case BancoDeDados.Postgre:
                    sql = string.Format("SELECT id, pastaid, nome, datacriacao, dataalteracao, usuarioidcriacao, usuarioidalteracao, configuracaopublica, configuracaoeditavel, buscavisualpublica, confbasesintegradas FROM {0}cbbasesintegradas WHERE usuarioidcriacao = :pUsuarioIDCriacao ORDER BY NOME", Schema);
                    break;
            }

            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuarioLogadoID));

            var dt = new DBHelper(_conexao);
            using (DbDataReader dr = dt.ExecuteReader(sql, parametros))
            {
                while (dr.Read())
                {
                    basesIntegradasDoUsuario.Add(PopulaBasesIntegradasGravadas(dr));
                }
            }
            return basesIntegradasDoUsuario;
        }

        public int Inserir(ArquivoCaseboard arquivoBaseIntegrada, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            var log = new LogDAL(_conexao);

            try
            {
                var ID = 0;

                string sqlOracle = string.Format("INSERT INTO {0}CBBASESINTEGRADAS (ID, DataCriacao, UsuarioIDCriacao, Nome, PastaId, ConfBasesIntegradas, "
                + "ConfiguracaoPublica, ConfiguracaoEditavel, BuscaVisualPublica ) VALUES "
                + "({0}SEQUENCE_CBBASESINTEGRADAS.NextVal, :pDataCriacao, :pUsuarioIdCriacao, :pNome, :pPastaId, :pConfBasesIntegradas, :pConfiguracaoPublica, :pConfiguracaoEditavel, :pBuscaVisualPublica) RETURNING ID INTO: pIDRetorno", Schema);

                string sqlAccess = string.Format("INSERT INTO cbBasesIntegradas (DataCriacao, UsuarioIDCriacao, Nome, PastaId, ConfBasesIntegradas, ConfiguracaoPublica, ConfiguracaoEditavel, BuscaVisualPublica)" +
                    "VALUES (:pDataCriacao, :pUsuarioIdCriacao, :pNome, :pPastaId, :pConfBasesIntegradas, :pConfiguracaoPublica, :pConfiguracaoEditavel, :pBuscaVisualPublica ) RETURNING ID;", Schema);
                

                string sqlSQLServer = "INSERT INTO cbBasesIntegradas (DataCriacao, UsuarioIDCriacao, Nome, PastaId, ConfBasesIntegradas, ConfiguracaoPublica, ConfiguracaoEditavel, BuscaVisualPublica ) "
                   + "VALUES (@pDataCriacao, @pUsuarioIdCriacao, @pNome, @pPastaId, @pConfBasesIntegradas, @pConfiguracaoPublica, @pConfiguracaoEditavel, @pBuscaVisualPublica) SELECT @@IDENTITY";

                var parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pDataCriacao", DateTime.Now));
                parametros.Add(new DBHelper.Parametro("pUsuarioIdCriacao", arquivoBaseIntegrada.IDUsuarioCriacao));
                parametros.Add(new DBHelper.Parametro("pNome", arquivoBaseIntegrada.NomeArquivo));
                parametros.Add(new DBHelper.Parametro("pPastaId", arquivoBaseIntegrada.IDPasta));
                parametros.Add(new DBHelper.Parametro("pConfBasesIntegradas", arquivoBaseIntegrada.ArquivoBinario));
                parametros.Add(new DBHelper.Parametro("pConfiguracaoPublica", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(_conexao.Tipo, arquivoBaseIntegrada.Publico)));
                parametros.Add(new DBHelper.Parametro("pConfiguracaoEditavel", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(_conexao.Tipo, arquivoBaseIntegrada.Editavel)));
                parametros.Add(new DBHelper.Parametro("pBuscaVisualPublica", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(_conexao.Tipo, arquivoBaseIntegrada.PesquisaPublica)));

                var helper = new DBHelper(_conexao);

                // This switch reads helper.Provider, while the other methods switch on
                // _conexao.Tipo.
                switch (helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                        helper.ExecuteNonQuery(sqlOracle, parametros);
                        // The output value is read from the helper's command after execution, so
                        // it has to be taken before that command is disposed on the next line.
                        ID = Convert.ToInt32(helper.cmd.Parameters["pIDRetorno"].Value);
                        helper.cmd.Dispose();
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.Sybase:
                    case BancoDeDados.OpenEdge:
                        ID = Convert.ToInt32(helper.ExecuteScalar(sqlSQLServer, parametros, true));
                        break;
                    case BancoDeDados.Access:
                    case BancoDeDados.Postgre:
                        ID = Convert.ToInt32(helper.ExecuteScalar(sqlAccess, parametros, true));
                        break;
                }
                // The success entry is written only after the insert and the key read succeed. Any
                // earlier exception goes to the catch, which logs the failure with its message and
                // rethrows the original exception.
                log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, arquivoBaseIntegrada.ID, Lang.Label("Configuracao_Bases_Integradas"), Lang.Label("Inserir"), Lang.Message("Inserir_Configuracao_Bases_Integradas"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", _conexao);

                return ID;
            }
            catch (Exception ex)
            {
                log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, arquivoBaseIntegrada.ID, Lang.Label("Configuracao_Bases_Integradas"), Lang.Label("Inserir"), Lang.Message("Inserir_Configuracao_Bases_Integradas"), Convert.ToInt32(ferramenta), Lang.Label("Erro"), ipMaquina, ex.Message, _conexao);
                throw;
            }
        }

        /// <summary>
        /// Deletes a record only when it belongs to the given user, because the WHERE clause
        /// requires both the id and the creator to match. Someone else's record is left untouched
        /// and no error is raised, since the affected-row count is not checked. Success and failure
        /// are both audited, and failures are rethrown.
        /// </summary>
        public void Excluir(Usuario usuario, int id, Ferramenta ferramenta, string ipMaquina)
        {
            // This LogDAL is built from the shared Helper, while the audit calls themselves still
            // pass _conexao.
            LogDAL log = new LogDAL(Helper);
            try
            {
                string sql = String.Empty;

                switch (_conexao.Tipo)
                {
                    case BancoDeDados.Oracle:
                        sql = String.Format("DELETE FROM {0}CBBASESINTEGRADAS WHERE id = :pID and usuarioidcriacao = :pUsuarioIDCriacao", Schema);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.OpenEdge:
                        sql = String.Format("DELETE FROM {0}cbbasesintegradas WHERE id = @pID and usuarioidcriacao = @pUsuarioIDCriacao", Schema);
                        break;
                    case BancoDeDados.Access:
                    case BancoDeDados.Postgre:
                        sql = String.Format("DELETE FROM {0}cbbasesintegradas WHERE id = :pID and usuarioidcriacao = :pUsuarioIDCriacao", Schema);
                        break;
                }

                var parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pID", id));
                parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", usuario.UsuarioID));

                var dt = new DBHelper(_conexao);
                dt.ExecuteNonQuery(sql, parametros, true);
                log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, id, Lang.Label("Configuracao_Bases_Integradas"), Lang.Label("Excluir"), Lang.Message("Excluir_Configuracao_Bases_Integradas"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", _conexao);
            }
            catch (Exception ex)
            {
                log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, id, Lang.Label("Configuracao_Bases_Integradas"), Lang.Label("Excluir"), Lang.Message("Excluir_Configuracao_Bases_Integradas"), Convert.ToInt32(ferramenta), Lang.Label("Erro"), ipMaquina, ex.Message, _conexao);
                throw;
            }
        }

        /// <summary>
        /// Updates the configuration bytes, folder and alteration stamp of a record by id. An ID of
        /// 0 or an empty byte array is rejected with a localized message, and a null byte array
        /// throws on Length. These checks run inside the try, so a rejection is also audited as an
        /// error. Unlike Excluir, the WHERE clause does not check the creator.
        /// </summary>
        public void Alterar(ArquivoCaseboard arquivoBaseIntegrada, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            var log = new LogDAL(_conexao);
            try
            {
                if (arquivoBaseIntegrada.ID == 0) 
                    throw new Exception(Lang.Message("ID_da_configuracao_nao_pode_ser_0"));
                if(arquivoBaseIntegrada.ArquivoBinario.Length == 0)
                    throw new Exception(Lang.Message("Busca_nao_pode_ser_vazia"));

                var sql = string.Empty;

                // A null or empty name selects the statement without the nome column, so the
                // stored name stays as it is.
                if (!String.IsNullOrEmpty(arquivoBaseIntegrada.NomeArquivo))
                {
                    switch (_conexao.Tipo)
                    {
                        case BancoDeDados.Oracle:
                            sql = String.Format("UPDATE {0}CBBASESINTEGRADAS SET dataalteracao = :pDataAlteracao, nome = :pNome, usuarioidalteracao = :pUsuarioIDAlteracao, confbasesintegradas = :pConfBasesIntegradas, pastaid = :ppastaid WHERE id = :pID", Schema);
                            break;
                        case BancoDeDados.SqlServer:
                        case BancoDeDados.OpenEdge:
                            sql = "UPDATE cbbasesintegradas SET dataalteracao = @pDataAlteracao, nome = @pNome, usuarioidalteracao = @pUsuarioIDAlteracao, confbasesintegradas = @pConfBasesIntegradas, pastaid = @ppastaid WHERE id = @pID";
                            break;
                        case BancoDeDados.Access:
                        case BancoDeDados.Postgre:
                            sql = String.Format("UPDATE {0}cbbasesintegradas SET dataalteracao = :pDataAlteracao, nome = :pNome, usuarioidalteracao = :pUsuarioIDAlteracao, confbasesintegradas = :pConfBasesIntegradas, pastaid = :ppastaid WHERE id = :pID", Schema);
                            break;
                    }

                }
                else
                {
                    switch (_conexao.Tipo)
                    {
                        case BancoDeDados.Oracle:
                            sql = String.Format("UPDATE {0}CBBASESINTEGRADAS SET dataalteracao = :pDataAlteracao, usuarioidalteracao = :pUsuarioIDAlteracao, confbasesintegradas = :pConfBasesIntegradas, pastaid = :ppastaid WHERE id = :pID", Schema);
                            break;
                        case BancoDeDados.SqlServer:
                        case BancoDeDados.OpenEdge:
                            sql = "UPDATE cbbasesintegradas SET dataalteracao = @pDataAlteracao, usuarioidalteracao = @pUsuarioIDAlteracao, confbasesintegradas = @pConfBasesIntegradas, pastaid = @ppastaid WHERE id = @pID";
                            break;
                        case BancoDeDados.Access:
                        case BancoDeDados.Postgre:
                            sql = String.Format("UPDATE {0}cbbasesintegradas SET dataalteracao = :pDataAlteracao, usuarioidalteracao = :pUsuarioIDAlteracao, confbasesintegradas = :pConfBasesIntegradas, pastaid = :ppastaid WHERE id = :pID", Schema);
                            break;
                    }
                }

                var parametros = new List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
                parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", arquivoBaseIntegrada.IDUsuarioAlteracao));

                // On Oracle the name is written into the SQL as a literal with single quotes
                // doubled, so d'agua becomes 'd''agua'; other providers bind pNome instead. This
                // step tests the same IsNullOrEmpty condition as the statement choice above, so
                // pNome is supplied only when the text holds its placeholder.
                if (!String.IsNullOrEmpty(arquivoBaseIntegrada.NomeArquivo))
                {
                    if (_conexao.Tipo == BancoDeDados.Oracle)
                        sql = sql.Replace(":pNome", "'" + arquivoBaseIntegrada.NomeArquivo.Replace("'", "''") + "'");
                    else
                        parametros.Add(new DBHelper.Parametro("pNome", arquivoBaseIntegrada.NomeArquivo));
                }

                parametros.Add(new DBHelper.Parametro("pConfbasesIntegradas", arquivoBaseIntegrada.ArquivoBinario));
                parametros.Add(new DBHelper.Parametro("ppastaid", arquivoBaseIntegrada.IDPasta));
                parametros.Add(new DBHelper.Parametro("pID", arquivoBaseIntegrada.ID));

                var dt = new DBHelper(_conexao);
                dt.ExecuteNonQuery(sql, parametros, true);

                log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, arquivoBaseIntegrada.ID, Lang.Label("Configuracao_Bases_Integradas"), Lang.Label("Alterar"), Lang.Message("Alterar_Configuracao_Bases_Integradas"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", _conexao);
            }
            catch (Exception ex)
            {
                log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, arquivoBaseIntegrada.ID, Lang.Label("Configuracao_Bases_Integradas"), Lang.Label("Alterar"), Lang.Message("Alterar_Configuracao_Bases_Integradas"), Convert.ToInt32(ferramenta), Lang.Label("Erro"), ipMaquina, ex.Message, _conexao);
                throw;
            }
        }

        /// <summary>
        /// Changes the public, editable and public-search flags and stamps the alteration date and
        /// user. The update matches both the id and the creator, so a record owned by someone else
        /// is not changed. The flags are bound as plain bool values, and no audit entry is written.
        /// </summary>
        public void AlteraAcessibilidade(ArquivoCaseboard arquivo)
        {
            var sql = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.Oracle:
                    sql = string.Format("UPDATE {0}CBBASESINTEGRADAS SET configuracaopublica = :pPublico, configuracaoeditavel = :pEditavel, buscavisualpublica = :pPesquisaPublica, dataalteracao = :pDataAlteracao, usuarioidalteracao = :pUsuarioIDAlteracao WHERE id = :pID and usuarioidcriacao = :pUsuarioIDCriacao", Schema);
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.OpenEdge:
                    sql = "UPDATE cbbasesintegradas SET configuracaopublica = @pPublico, configuracaoeditavel = @pEditavel, buscavisualpublica = @pPesquisaPublica, dataalteracao = @pDataAlteracao, usuarioidalteracao = @pUsuarioIDAlteracao WHERE id = @pID and usuarioidcriacao = @pUsuarioIDCriacao";
                    break;
                case BancoDeDados.Access:
                case BancoDeDados.Postgre:
                    sql = String.Format("UPDATE {0}cbbasesintegradas SET configuracaopublica = :pPublico, configuracaoeditavel = :pEditavel, buscavisualpublica = :pPesquisaPublica, dataalteracao = :pDataAlteracao, usuarioidalteracao = :pUsuarioIDAlteracao WHERE id = :pID and usuarioidcriacao = :pUsuarioIDCriacao", Schema);
                    break;
            }

            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pPublico", arquivo.Publico));
            parametros.Add(new DBHelper.Parametro("pEditavel", arquivo.Editavel));
            parametros.Add(new DBHelper.Parametro("pPesquisaPublica", arquivo.PesquisaPublica));
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", arquivo.IDUsuarioAlteracao));
            parametros.Add(new DBHelper.Parametro("pID", arquivo.ID));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDCriacao", arquivo.IDUsuarioCriacao));

            var dt = new DBHelper(_conexao);
            dt.ExecuteNonQuery(sql, parametros, true);
        }

        /// <summary>
        /// Runs the given SQL and returns its first result table. When the helper's token check
        /// passes, the async adapter is used and awaited with .Result, which blocks the calling
        /// thread and wraps failures in AggregateException. Otherwise the synchronous adapter runs.
        /// </summary>
        public DataTable Buscar(string sql)
        {
            var helper = new DBHelper(_conexao);
            DataTable dataTable;

            if (helper.ValidarToken())
            {
                dataTable = helper.DataAdapterAsync(sql, true).Result;
            }
            else
            {
                dataTable = helper.DataAdapter(sql, true).Tables[0];
            }

            return dataTable;
        }

        /// <summary>
        /// Skips DBHelper and queries MySQL directly with the connection string. Fill opens the
        /// closed connection itself and closes it again afterwards, so no explicit Open is needed.
        /// </summary>
        public DataTable BuscarMySql(string sql)
        {
            MySqlConnection myConnection = new MySqlConnection(_conexao.ConnectionString);
            MySqlDataAdapter myAdapter = new MySqlDataAdapter(sql, myConnection);
            DataTable dataSource = new DataTable();
            myAdapter.Fill(dataSource);
            return dataSource;
        }

        /// <summary>
        /// Follows the same pattern as BuscarMySql, using the Teradata provider classes.
        /// </summary>
        public DataTable BuscarTeradata(string sql)
        {
            TdConnection myConnection = new TdConnection(_conexao.ConnectionString);
            TdDataAdapter myAdapter = new TdDataAdapter(sql, myConnection);
            DataTable dataSource = new DataTable();
            myAdapter.Fill(dataSource);
            return dataSource;
        }

        public int GetNumeroSchemasBancoPostgre()
        {
            return 0;
        }

        /// <summary>
        /// Looks up the schema that holds a table through information_schema.tables, doubling
        /// single quotes so the name stays one literal. The scalar result is turned into a string,
        /// and any failure is rethrown as a plain Exception that carries only the message.
        /// </summary>
        public string GetNomeSchemaDaTabela(string nomeTabela)
        {
            try
            {
                var sql = "SELECT table_schema FROM information_schema.tables WHERE table_name = '"+nomeTabela.Replace("'", "''")+"'";

                return Helper.ExecuteScalar(sql, true).ToString();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists DB2 views, filtered by creator when Schema is not blank, and ordered by name. A
        /// schema made only of spaces counts as absent here. Errors are swallowed and an empty
        /// DataTable with no columns is returned, so a failure looks to callers like an empty list.
        /// </summary>
        public DataTable GetViewsDB2()
        {
            try
            {
                var sql = "SELECT name FROM SYSIBM.SYSTABLES WHERE type = 'V'";

                if (!String.IsNullOrWhiteSpace(Helper.Conexao.Schema))
                    sql += " and CREATOR = '" + Helper.Conexao.Schema + "'";

                sql += " ORDER BY NAME";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Runs the same query as GetCamposTabelasDB2, but returns an empty table on failure
        /// instead of throwing.
        /// </summary>
        public DataTable GetCamposViewsDB2(string tabelas)
        {
            try
            {
                var sql = "SELECT tbname, name, coltype, nulls FROM SYSIBM.SYSCOLUMNS WHERE tbname in (" + tabelas + ")";

                if (!String.IsNullOrEmpty(Helper.Conexao.Schema))
                    sql += " and tbcreator = '" + Helper.Conexao.Schema + "'";

                sql += " ORDER BY tbname";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns at most 50 rows of a DB2 table, qualified as the connection's Schema property, a
        /// dot, and the table name.
        /// </summary>
        public DataTable GetDadosDB2(string tabela)
        {
            try
            {
                var sql = "SELECT * FROM " + Helper.Conexao.Schema + "." + tabela+ " LIMIT 50";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// MariaDB treats the database as the schema, so BancoDeDados is matched against
        /// table_schema. Only BASE TABLE rows are returned; views come from GetViewsMariaDB.
        /// </summary>
        public DataTable GetTabelasMariaDB()
        {
            try
            {
                var sql =
                $"SELECT table_name, table_schema " +
                $"FROM information_schema.tables " +
                $"WHERE table_schema = '{Helper.Conexao.BancoDeDados}' and table_type = 'BASE TABLE'";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns the column name, type and nullability for the listed tables in that database.
        /// tabelas must be a quoted list for the IN clause.
        /// </summary>
        public DataTable GetCamposTabelasMariaDB(string tabelas)
        {
            try
            {
                var sql =
                $"SELECT table_name, column_name, data_type, is_nullable " +
                $"FROM information_schema.columns WHERE table_schema = '{Helper.Conexao.BancoDeDados}' " +
                $"AND table_name in ({tabelas}) ";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Runs the same catalog query as GetTabelasMariaDB, limited to table_type VIEW.
        /// </summary>
        public DataTable GetViewsMariaDB()
        {
            try
            {
                var sql =
                $"SELECT table_name, table_schema " +
                $"FROM information_schema.tables " +
                $"WHERE table_schema = '{Helper.Conexao.BancoDeDados}' and table_type = 'VIEW'";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        public DataTable GetCamposViewsMariaDB(string tabelas)
        {
            try
            {
                var sql =
                $"SELECT table_name, column_name, data_type, is_nullable " +
                $"FROM information_schema.columns " +
                $"WHERE table_schema = '{Helper.Conexao.BancoDeDados}' " +
                $"AND table_name in ({tabelas})";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Previews at most 50 rows, qualified as database.table.
        /// </summary>
        public DataTable GetDadosMariaDB(string tabela)
        {
            try
            {
                var sql = $"SELECT * FROM {Helper.Conexao.BancoDeDados}.{tabela} LIMIT 50";

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Lists user tables from sqlite_master, leaving out names that start with sqlite_, which
        /// SQLite keeps for its own tables.
        /// </summary>
        public DataTable GetTabelasSQLite()
        {
            try
            {
                var sql = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%' ORDER BY name";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        public DataTable GetCamposTabelasSQLite(string tabela)
        {
            try
            {
                var sql = "SELECT * FROM PRAGMA_TABLE_INFO('" + tabela.Replace("'", "''") + "') ORDER BY name";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public DataTable GetViewsSQLite()
        {
            try
            {
                var sql = "SELECT name FROM sqlite_master WHERE type = 'view' AND name NOT LIKE 'sqlite_%' ORDER BY name";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        public DataRow GetCamposViewsSQLite(string tabela)
        {
            try
            {
                var sql = "SELECT * FROM PRAGMA_TABLE_INFO('" + tabela.Replace("'", "''") + "') ORDER BY name";

                return Helper.DataAdapter(sql).Tables[0].Rows[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Previews at most 50 rows, with tabela placed in the SQL unquoted.
        /// </summary>
        public DataTable GetDadosSQLite(string tabela)
        {
            try
            {
                var sql = "SELECT * FROM " + tabela + " LIMIT 50";

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Lists PostgreSQL base tables in the connection's database catalog, leaving out
        /// pg_catalog and information_schema. The list is narrowed to the connection Schema when
        /// one is set.
        /// </summary>
        public DataTable GetTabelasPostgreSQL()
        {
            try
            {
                var sql = $"SELECT table_name, table_schema FROM information_schema.tables " +
                        $"WHERE table_catalog = '{ Helper.Conexao.BancoDeDados }' " +
                        $"and table_type = 'BASE TABLE' and table_schema != 'pg_catalog' and table_schema != 'information_schema'";

                if (!String.IsNullOrEmpty(Helper.Conexao.Schema))
                    sql += " and table_schema = '" + Helper.Conexao.Schema + "'";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Runs the same catalog filter as GetTabelasPostgreSQL, restricted to table_type VIEW.
        /// </summary>
        public DataTable GetViewsPostgreSQL()
        {
            try
            {
                var sql = $"SELECT table_name, table_schema FROM information_schema.tables " +
                        $"WHERE table_catalog = '{ Helper.Conexao.BancoDeDados }' " +
                        $"and table_type = 'VIEW' and table_schema != 'pg_catalog' and table_schema != 'information_schema'";

                if (!String.IsNullOrEmpty(Helper.Conexao.Schema))
                    sql += " and table_schema = '" + Helper.Conexao.Schema + "'";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns the columns of the listed tables in the database catalog. The optional schema
        /// clause and ORDER BY are appended with no leading space, relying on the closing
        /// parenthesis and the clause's trailing space as separators; with schema public, the text
        /// ends in IN ('a')and table_schema = 'public' ORDER BY table_name.
        /// </summary>
        public DataTable GetCamposTabelasPostgreSQL(string tabelas)
        {
            try
            {
                var sql = $"SELECT table_name, column_name, data_type, is_nullable " +
                    $"FROM information_schema.columns " +
                    $"WHERE table_catalog = '{ Helper.Conexao.BancoDeDados }' " +
                    $"AND table_name in ({tabelas})";

                if (!String.IsNullOrEmpty(Helper.Conexao.Schema))
                    sql += "and table_schema = '" + Helper.Conexao.Schema + "' ";

                sql += "ORDER BY table_name";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns the preview SQL together with at most 50 rows, using the GetSchema prefix. On
        /// failure it returns an empty string and an empty table.
        /// </summary>
        public (string, DataTable) CarregaDadosTabelasPostgreSQL(string tabela)
        {
            try
            {
                var sql = "SELECT * FROM " + _conexao.GetSchema() + tabela + " LIMIT 50";
                
                return (sql, Helper.DataAdapter(sql).Tables[0]);
            }
            catch (Exception)
            {
                return (string.Empty, new DataTable());
            }
        }

        /// <summary>
        /// Filters Oracle's ALL_TABLES by owner equal to the connection Schema. The comparison is
        /// exact, so the value must match the stored case, which is uppercase for unquoted Oracle
        /// names.
        /// </summary>
        public DataTable GetTabelasOracle()
        {
            try
            {
                var sql = "SELECT table_name FROM ALL_TABLES WHERE owner = '" + Helper.Conexao.Schema + "' ORDER BY table_name";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        public DataTable GetViewsOracle()
        {
            try
            {
                var sql = "SELECT view_name FROM all_views WHERE owner = '" + Helper.Conexao.Schema + "' ORDER BY view_name";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns the column type and the NULLABLE flag for the listed tables of that owner, and
        /// tabelas must be a quoted list.
        /// </summary>
        public DataTable GetCamposTabelasOracle(string tabelas)
        {
            try
            {
                var sql = $"SELECT table_name, column_name, data_type, NULLABLE " +
                        $"FROM all_tab_columns WHERE owner = '{Helper.Conexao.Schema}' " +
                        $"AND table_name in ({tabelas}) ORDER BY table_name";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Calls sp_tables with the pattern '%', the connection Schema as owner, the database as
        /// qualifier, and a table-type list. The type list is wrapped in double quotes so its inner
        /// single quotes pass through.
        /// </summary>
        public DataTable GetTabelasSybase()
        {
            try
            {
                var sql = $"exec sp_tables '%', '{Helper.Conexao.Schema}', '{Helper.Conexao.BancoDeDados}', \"'TABLE'\"";

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        public DataTable GetViewsSybase()
        {
            try
            {
                var sql = $"exec sp_tables '%', '{Helper.Conexao.Schema}', '{Helper.Conexao.BancoDeDados}', \"'VIEW'\"";

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Reads views from sp_iqview, using BancoDeDados as the owner, as the other IQ methods
        /// here do.
        /// </summary>
        public DataTable GetViewsSybaseIQ()
        {
            try
            {
                var sql = $"select view_name, view_owner from sp_iqview() where view_owner = '{_conexao.BancoDeDados}'";

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns only the first row of sp_columns for the table. It returns null on error or when
        /// no columns come back.
        /// </summary>
        public DataRow GetCamposTabelasSybase(string tabela)
        {
            try
            {
                var sql = "exec sp_columns '" + tabela.Replace("'", "''") + "'";

                return Helper.DataAdapter(sql, true).Tables[0].Rows[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads Teradata's dbc.tables for kind 'T' in the configured database. On failure the
        /// message is shown in a WPF MessageBox, which blocks the calling thread until it is
        /// dismissed, and an empty table is returned.
        /// </summary>
        public DataTable GetTabelasTeradata()
        {
            try
            {
                var sql = "SELECT tablename FROM dbc.tables WHERE databasename = '" + Helper.Conexao.BancoDeDados + "' and tablekind = 'T'";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return new DataTable();
            }
        }

        public DataTable GetViewsTeradata()
        {
            try
            {
                var sql = "SELECT tablename FROM dbc.tables WHERE databasename = '" + Helper.Conexao.BancoDeDados + "' and tablekind = 'V'";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return new DataTable();
            }
        }

        /// <summary>
        /// An empty tabelas returns an empty table before any SQL is built, so the IN clause is
        /// never empty. The columns are aliased to table_name and column_name, matching the names
        /// other providers return.
        /// </summary>
        public DataTable GetCamposTabelasTeradata(string tabelas)
        {
            try
            {
                if (String.IsNullOrEmpty(tabelas)) return new DataTable();

                var sql = $"SELECT tablename as table_name, columnName as column_name, columntype, nullable FROM dbc.columns " + 
                            $"WHERE databasename = '{Helper.Conexao.BancoDeDados}' " +
                            $"AND tablename in ({tabelas}) " + 
                            $"ORDER BY tablename, columnname";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return new DataTable();
            }
        }

        /// <summary>
        /// Previews at most 50 rows from a SQL Server table and returns the SQL that was used along
        /// with the data. The schema comes from the connection when set and is otherwise looked up
        /// through GetNomeSchemaDaTabela. For example, table vendas found in schema dbo gives
        /// SELECT TOP 50 * FROM dbo.vendas, and an empty lookup result leaves the name unqualified.
        /// Errors, including a failed lookup, are rethrown as plain Exceptions that carry only the
        /// message.
        /// </summary>
        public (string, DataTable) CarregaDadosTabelasSQLServer(string tabela)
        {
            try
            {
                var sql = "SELECT TOP 50 * FROM ";

                if (!String.IsNullOrEmpty(Helper.Conexao.Schema))
                    sql += Helper.Conexao.Schema + ".";
                else
                {
                    var schema = GetNomeSchemaDaTabela(tabela);
                    sql += (!String.IsNullOrEmpty(schema)) ? schema + "." : "";
                }

                sql += tabela;

                DataTable dt = Helper.DataAdapter(sql, true).Tables[0];
                return (sql, dt);
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Runs Impala's SHOW TABLES on the configured database and rethrows failures with only
        /// their message.
        /// </summary>
        public DataTable GetTabelasImpala()
        {
            try
            {
                var sql = "SHOW TABLES in " + _conexao.BancoDeDados;

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reads table names from sp_iqtable filtered by owner, and distinct keeps each name once.
        /// </summary>
        public DataTable GetTabelasSybaseIQ()
        {
            try
            {
                string query;

                query = "select distinct table_name from sp_iqtable(table_owner = '" + _conexao.BancoDeDados + "')";

                return Helper.DataAdapter(query, true).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reads the column name, type and table from sys.syscolumns for the listed tables. There
        /// is no owner filter, so same-named tables of different owners come back mixed.
        /// </summary>
        public DataTable GetCamposViewsSybaseIQ(string tabelas)
        {
            try
            {
                var sql = $"select s.cname, s.coltype, s.tname " +
                    $"from sys.syscolumns s " +
                    $"where s.tname in ({ tabelas})";

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return new DataTable();
            }
        }

        /// <summary>
        /// Runs Athena's SHOW TABLES on the configured database. Errors are shown in a MessageBox
        /// and an empty table is returned.
        /// </summary>
        public DataTable GetTabelasAthena()
        {
            try
            {
                var sql = "SHOW TABLES IN " + _conexao.BancoDeDados;

                return Helper.DataAdapter(sql, true).Tables[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return new DataTable();
            }
        }

        /// <summary>
        /// Reads views from information_schema.views using the GetSchema value with every dot
        /// removed, so a value such as sales. becomes sales.
        /// </summary>
        public DataTable GetViewsAthena()
        {
            try
            {
                var sql
                    = $"SELECT " +
                    $"table_name " +
                    $"FROM information_schema.views " +
                    $"WHERE table_schema = '{_conexao.GetSchema().Replace(".","")}'";

                sql += " ORDER BY table_name";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns column metadata for the listed tables. The CASE turns the YES/NO text of
        /// is_nullable into a boolean column.
        /// </summary>
        public DataTable GetCamposTabelasAthena(string tabelas)
        {
            try
            {
                var sql
                    = $"SELECT " +
                    $"table_catalog, " +
                    $"table_schema, " +
                    $"table_name, " +
                    $"column_name, " +
                    $"ordinal_position, " +
                    $"column_default, " +
                    $"CASE " +
                    $"WHEN is_nullable = 'YES' THEN TRUE " +
                    $"ELSE FALSE " +
                    $"END AS is_nullable, " +
                    $"data_type " +
                    $"FROM information_schema.columns " +
                    $"WHERE table_schema = '{_conexao.GetSchema().Replace(".", "")}' AND table_name IN ({tabelas}) ";

                sql += " ORDER BY table_name";

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists schemas with a query chosen by connection type, and every chosen query except
        /// Spark's names its column nome_schema. Oracle returns an empty table without running a
        /// query. Any other type groups information_schema.tables by schema, excluding pg_catalog
        /// and information_schema, so only schemas holding at least one table appear. Errors give
        /// an empty table.
        /// </summary>
        public DataTable GetSchemaBancos()
        {
            try
            {
                var sql = string.Empty;
                switch (Helper.Conexao.Tipo)
                {
                    case BancoDeDados.DB2:
                        sql = "SELECT schemaname as nome_schema FROM syscat.schemata WHERE OWNERTYPE <> 'S' ORDER BY schemaname";
                        break;
                    case BancoDeDados.Oracle:
                        return new DataTable();
                    case BancoDeDados.Spark:
                        sql = "SHOW SCHEMAS;";
                        break;
                    case BancoDeDados.SybaseIQ:
                        sql = "select name as nome_schema from dbo.sysusers where uid < 16384 order by name";
                        break;
                    default:
                        sql = "SELECT table_schema as nome_schema FROM information_schema.tables WHERE table_schema != 'pg_catalog' and table_schema != 'information_schema' GROUP BY table_schema";
                        break;
                }

                return Helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }
    }
}
