/*
 * Serves as a static layer over BasesIntegradasDAL, with no state kept between calls: each method
 * builds a fresh DAL from the Conexao, DBHelper or cancellation token it receives and returns or
 * reshapes what the DAL gives back. The record methods read, insert, alter and delete
 * ArquivoCaseboard entries and change their accessibility, passing user, tool and machine IP
 * through unchanged. The catalog methods cover DB2, MariaDB, SQLite, PostgreSQL, Oracle, Sybase,
 * Teradata, Spark, Impala, Sybase IQ and Athena. Most run one query for object names, join them
 * into a comma list, run a second query for those objects' columns, and turn each column row into
 * a BasesIntegradasDadosTabelasView. Failure handling differs by method: some rethrow the message
 * only, most return whatever was gathered or an empty result, and a few show a message box first.
 * The Carrega methods bind a DataTable to a WPF DataGrid and return the SQL text the DAL reports.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Has only static methods and no fields; every call creates its own BasesIntegradasDAL, so
    /// methods can be called in any order without prior setup, and nothing built in one call is
    /// reused by another.
    /// </summary>
    public class BasesIntegradasBO
    {
        /// <summary>
        /// Returns the DAL's byte array for the given id as it comes, with no conversion or check
        /// here.
        /// </summary>
        public static byte[] GetConfiguracao(int id, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            return dal.GetConfiguracao(id);
        }

        /// <summary>
        /// Builds a DAL on the connection and fetches the single ArquivoCaseboard the DAL finds for
        /// id.
        /// </summary>
        public static ArquivoCaseboard getBaseIntegrada(int id, int usuarioID, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            return dal.GetBaseIntegrada(id);
        }

        /// <summary>
        /// Returns the DAL's list of ArquivoCaseboard entries for the given user id, passed through
        /// unchanged.
        /// </summary>
        public static List<ArquivoCaseboard> GetBasesIntegradasDoUsuario(int usuarioID, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            return dal.GetBasesIntegradasDoUsuario(usuarioID);
        }

        /// <summary>
        /// Passes the user id to the DAL's query for public integrated-base configurations and
        /// returns its list as is.
        /// </summary>
        public static List<ArquivoCaseboard> GetConfiguracoesBasesIntegradasPublicas(int usuarioID, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            return dal.GetConfiguracoesBasesIntegradasPublicas(usuarioID);
        }

        /// <summary>
        /// Same pattern as the configurations query, but calls the DAL's visual-search variant for
        /// public integrated bases.
        /// </summary>
        public static List<ArquivoCaseboard> GetBuscasVisuaisBasesIntegradasPublicas(int usuarioID, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            return dal.GetBuscasVisuaisBasesIntegradasPublicas(usuarioID);
        }

        /// <summary>
        /// Returns the int the DAL's Inserir gives back; the user, tool and IP string are handed
        /// over untouched.
        /// </summary>
        public static int Inserir(ArquivoCaseboard arquivoBaseIntegrada, Usuario usuario, Ferramenta ferramenta, string ipMaquina, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            return dal.Inserir(arquivoBaseIntegrada, usuario, ferramenta, ipMaquina);
        }

        /// <summary>
        /// Passes the altered entry and the same user, tool and IP context to the DAL, returning
        /// nothing.
        /// </summary>
        public static void Alterar(ArquivoCaseboard arquivoBaseIntegrada, Usuario usuario, Ferramenta ferramenta, string ipMaquina, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            dal.Alterar(arquivoBaseIntegrada, usuario, ferramenta, ipMaquina);
        }

        /// <summary>
        /// This method takes id before usuario, while the DAL's Excluir takes usuario first, so the
        /// call reorders the two when forwarding.
        /// </summary>
        public static void Excluir(int id, Usuario usuario, Ferramenta ferramenta, string ipMaquina, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            dal.Excluir(usuario, id, ferramenta, ipMaquina);
        }

        /// <summary>
        /// The accessibility change is carried entirely by the arquivo object; no user or IP
        /// context is sent with it.
        /// </summary>
        public static void AlteraAcessibilidade(ArquivoCaseboard arquivo, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            dal.AlteraAcessibilidade(arquivo);
        }

        /// <summary>
        /// The only method that passes a cancellation token, and it goes to the DAL constructor,
        /// not to Buscar; when token is null the DAL is built with null. The sql text is forwarded
        /// as given.
        /// </summary>
        public static DataTable Buscar(string sql, Conexao conexao, CancellationToken? token = null)
        {
            BasesIntegradasDAL dal = new(conexao, token);
            return dal.Buscar(sql);
        }

        /// <summary>
        /// MySQL variant of Buscar: same pass-through of the sql text, but with no cancellation
        /// token.
        /// </summary>
        public static DataTable BuscarMySql(string sql, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            return dal.BuscarMySql(sql);
        }

        /// <summary>
        /// Teradata variant of Buscar, likewise without a cancellation token.
        /// </summary>
        public static DataTable BuscarTeradata(string sql, Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);
            return dal.BuscarTeradata(sql);
        }

        /// <summary>
        /// Returns the schema count the DAL computes for a PostgreSQL connection.
        /// </summary>
        public static int GetNumeroSchemasBancoPostgre(Conexao conexao)
        {
            BasesIntegradasDAL dal = new(conexao);

            return dal.GetNumeroSchemasBancoPostgre();
        }

        /// <summary>
        /// Wraps the connection in a new DBHelper before building the DAL. Any failure, including
        /// one while creating the helper, reaches the caller as a plain Exception carrying only the
        /// original message; the original type and inner exception are not attached.
        /// </summary>
        public static string GetNomeSchemaDaTabela(Conexao conexao, string nomeTabela)
        {
            try
            {
                DBHelper helper = new(conexao);

                BasesIntegradasDAL dal = new(helper);

                return dal.GetNomeSchemaDaTabela(nomeTabela);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Overload for callers that already hold a DBHelper, so one helper can serve several
        /// calls; errors are rethrown the same message-only way.
        /// </summary>
        public static string GetNomeSchemaDaTabela(DBHelper helper, string nomeTabela)
        {
            try
            {

                BasesIntegradasDAL dal = new(helper);

                return dal.GetNomeSchemaDaTabela(nomeTabela);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// DB2 tables in two passes: names come from the "name" column, then are quoted and
        /// comma-joined, so tables A and B become 'A','B' for GetCamposTabelasDB2. Each column row
        /// maps tbname, name, coltype and nulls to one view entry. Unlike the DB2 views method, any
        /// failure here is rethrown with its message only, instead of a partial list coming back.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasDB2(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                List<string> lstTabelas = new();

                // Collects names unquoted; quoting happens in the Select below so the list stays
                // usable as plain names.
                foreach (DataRow item in dal.GetTabelasDB2().Rows)
                {
                    lstTabelas.Add(item["name"].ToString());
                }

                // One query covers the columns of every table: the result has one row per column,
                // not one per table, so a table with five columns yields five entries.
                foreach (DataRow item in dal.GetCamposTabelasDB2(string.Join(",", lstTabelas.Select(x => $"'{x}'"))).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = item["tbname"].ToString();
                    b.NomeColuna = item["name"].ToString();
                    b.TipoColuna = item["coltype"].ToString();
                    b.Nullable = item["nulls"].ToString();

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same two-pass shape as the DB2 tables method, using the DAL's view and view-column
        /// queries and reading the same four columns from each row.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetViewsDB2(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                List<string> lstViews = new();

                foreach (DataRow item in dal.GetViewsDB2().Rows)
                {
                    lstViews.Add(item["name"].ToString());
                }

                foreach (DataRow item in dal.GetCamposViewsDB2(string.Join(",", lstViews.Select(x => $"'{x}'"))).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = item["tbname"].ToString();
                    b.NomeColuna = item["name"].ToString();
                    b.TipoColuna = item["coltype"].ToString();
                    b.Nullable = item["nulls"].ToString();

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                // Any failure in either pass returns the entries built so far, which may be none,
                // and the caller gets no error.
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// The DBHelper is created outside the try, so an error there reaches the caller; a failure
        /// inside the DAL instead yields a new DataTable with no columns or rows.
        /// </summary>
        public static DataTable GetDadosDB2(string tabela, Conexao conexao)
        {
            DBHelper helper = new(conexao);

            try
            {
                BasesIntegradasDAL dal = new(helper);

                return dal.GetDadosDB2(tabela);
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// MariaDB tables: CommaDelimitedStringCollection's ToString joins its items with commas,
        /// so each name is wrapped in single quotes before being added, giving 'a','b' for tables a
        /// and b. Column rows read table_name, column_name, data_type and is_nullable.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasMariaDB(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstTabelas = new();

                foreach (DataRow item in dal.GetTabelasMariaDB().Rows)
                {
                    lstTabelas.Add($"'{item["table_name"]}'");
                }

                // A single column query for all collected names; rows come back per column, so the
                // result can be longer than the table list.
                foreach (DataRow item in dal.GetCamposTabelasMariaDB(lstTabelas.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = item["table_name"].ToString();
                    b.NomeColuna = item["column_name"].ToString();
                    b.TipoColuna = item["data_type"].ToString();
                    b.Nullable = item["is_nullable"].ToString();

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// Same as the MariaDB tables method, but the names and columns come from the DAL's view
        /// queries; failures return the partial list silently.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetViewsMariaDB(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstViews = new();

                foreach (DataRow item in dal.GetViewsMariaDB().Rows)
                {
                    lstViews.Add($"'{item["table_name"]}'");
                }

                foreach (DataRow item in dal.GetCamposViewsMariaDB(lstViews.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = item["table_name"].ToString();
                    b.NomeColuna = item["column_name"].ToString();
                    b.TipoColuna = item["data_type"].ToString();
                    b.Nullable = item["is_nullable"].ToString();

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// Like GetDadosDB2: the helper is built outside the try, and any DAL failure returns an
        /// empty DataTable rather than an exception.
        /// </summary>
        public static DataTable GetDadosMariaMariaDB(string tabela, Conexao conexao)
        {
            DBHelper helper = new(conexao);

            try
            {
                BasesIntegradasDAL dal = new(helper);

                return dal.GetDadosMariaDB(tabela);
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// SQLite has no shared column query: after listing tables, it asks the DAL for each
        /// table's columns by name, so one query runs per table. The table name comes from the
        /// outer row, while the column fields come from each inner row.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasSQLite(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                foreach (DataRow item in dal.GetTabelasSQLite().Rows)
                {
                    DataTable dtCampos = dal.GetCamposTabelasSQLite(item["name"].ToString());

                    // A null column table is skipped, so that table adds no entries, and the
                    // remaining tables are still processed.
                    if (dtCampos != null)
                    {
                        foreach (DataRow it in dtCampos.Rows)
                        {
                            BasesIntegradasDadosTabelasView b = new();

                            b.NomeTabela = item["name"].ToString();
                            b.NomeColuna = it["name"].ToString();
                            b.TipoColuna = it["type"].ToString();
                            // Nullable receives the text of the notnull column exactly as
                            // returned, with no conversion to the form other engines produce.
                            b.Nullable = it["notnull"].ToString();

                            basesIntegradasDadosTabelasView.Add(b);
                        }
                    }
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// For views the DAL returns a single DataRow per view instead of a table, so each view
        /// adds at most one entry, holding only the column fields of that row.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetViewsSQLite(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                foreach (DataRow item in dal.GetViewsSQLite().Rows)
                {
                    DataRow dtCampos = dal.GetCamposViewsSQLite(item["name"].ToString());

                    // A null row is skipped and the loop moves on to the next view.
                    if (dtCampos != null)
                    {
                        BasesIntegradasDadosTabelasView b = new();

                        b.NomeTabela = item["name"].ToString();
                        b.NomeColuna = dtCampos["name"].ToString();
                        b.TipoColuna = dtCampos["type"].ToString();
                        b.Nullable = dtCampos["notnull"].ToString();

                        basesIntegradasDadosTabelasView.Add(b);
                    }
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// SQLite data fetch with the same shape as the DB2 and MariaDB ones: helper outside the
        /// try, empty DataTable on DAL failure.
        /// </summary>
        public static DataTable GetDadosSQLite(string tabela, Conexao conexao)
        {
            DBHelper helper = new(conexao);

            try
            {
                BasesIntegradasDAL dal = new(helper);

                return dal.GetDadosSQLite(tabela);
            }
            catch (Exception)
            {
                return new DataTable();
            }
        }

        #region PostgreSQL

        /// <summary>
        /// PostgreSQL tables: names are quoted by string concatenation, which gives the same 'x'
        /// form as the interpolation used elsewhere. Convert.ToString is used for every field, so a
        /// DBNull value becomes an empty string.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasPostgreSQL(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstTabelas = new();

                foreach (DataRow item in dal.GetTabelasPostgreSQL().Rows)
                {
                    lstTabelas.Add("'" + item["table_name"] + "'");
                }

                foreach (DataRow item in dal.GetCamposTabelasPostgreSQL(lstTabelas.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["table_name"]);
                    b.NomeColuna = Convert.ToString(item["column_name"]);
                    b.TipoColuna = Convert.ToString(item["data_type"]);
                    b.Nullable = Convert.ToString(item["is_nullable"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// Views are listed by the DAL's view query, but their columns come from
        /// GetCamposTabelasPostgreSQL, the same query the tables method uses, so both methods
        /// return rows in the same shape.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetViewsPostgreSQL(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstTabelas = new();

                foreach (DataRow item in dal.GetViewsPostgreSQL().Rows)
                {
                    lstTabelas.Add("'" + item["table_name"] + "'");
                }

                foreach (DataRow item in dal.GetCamposTabelasPostgreSQL(lstTabelas.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["table_name"]);
                    b.NomeColuna = Convert.ToString(item["column_name"]);
                    b.TipoColuna = Convert.ToString(item["data_type"]);
                    b.Nullable = Convert.ToString(item["is_nullable"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// The DAL returns both the SQL text and the data. The table is set as the grid's
        /// DataContext, so what appears depends on the grid's own bindings. On any failure the
        /// method returns an empty string instead of throwing.
        /// </summary>
        public static string CarregaDadosTabelasPostgreSQL(DBHelper helper, string tabela, System.Windows.Controls.DataGrid dgDados)
        {
            try
            {
                BasesIntegradasDAL dal = new(helper);

                (string translatedSQL, DataTable dataTable) = dal.CarregaDadosTabelasPostgreSQL(tabela);

                // Setting a WPF control property must happen on the thread that owns the grid;
                // called from another thread this throws, and the catch below turns that into an
                // empty string.
                dgDados.DataContext = dataTable;

                return translatedSQL;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion

        #region Oracle

        /// <summary>
        /// Oracle tables: quoted names from table_name feed one column query. Nullable is read from
        /// the uppercase NULLABLE column, while the other fields use lowercase names.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasOracle(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstTabelas = new();

                foreach (DataRow item in dal.GetTabelasOracle().Rows)
                {
                    lstTabelas.Add($"'{item["table_name"]}'");
                }

                foreach (DataRow item in dal.GetCamposTabelasOracle(lstTabelas.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["table_name"]);
                    b.NomeColuna = Convert.ToString(item["column_name"]);
                    b.TipoColuna = Convert.ToString(item["data_type"]);
                    b.Nullable = Convert.ToString(item["NULLABLE"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// Views are listed from the view_name column but sent to GetCamposTabelasOracle, the same
        /// column query the tables method uses, and result rows are still read through table_name.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetViewsOracle(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstViews = new();

                foreach (DataRow item in dal.GetViewsOracle().Rows)
                {
                    lstViews.Add($"'{item["view_name"]}'");
                }

                foreach (DataRow item in dal.GetCamposTabelasOracle(lstViews.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["table_name"]);
                    b.NomeColuna = Convert.ToString(item["column_name"]);
                    b.TipoColuna = Convert.ToString(item["data_type"]);
                    b.Nullable = Convert.ToString(item["NULLABLE"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        #endregion

        #region Sybase

        /// <summary>
        /// Sybase gathers all names first, then calls the DAL once per name. Each call returns a
        /// single DataRow or null, so a table contributes at most one entry. Names are not quoted,
        /// since each is passed alone.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasSybase(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                List<string> lstTabelas = new();

                foreach (DataRow item in dal.GetTabelasSybase().Rows)
                {
                    lstTabelas.Add(item["table_name"].ToString());
                }

                foreach (string tabela in lstTabelas)
                {
                    DataRow row = dal.GetCamposTabelasSybase(tabela);

                    // A null row means no entry for that table; the loop continues with the next
                    // name.
                    if (row != null)
                    {
                        BasesIntegradasDadosTabelasView b = new();

                        b.NomeTabela = Convert.ToString(row["table_name"]);
                        b.NomeColuna = Convert.ToString(row["column_name"]);
                        b.TipoColuna = Convert.ToString(row["data_type"]);
                        b.Nullable = Convert.ToString(row["NULLABLE"]);

                        basesIntegradasDadosTabelasView.Add(b);
                    }
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// Same shape and column names as GetTabelasSybase, differing only in the listing query
        /// used; any failure returns the partial list silently.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetViewsSybase(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                List<string> lstViews = new();

                // The views' list, under the same "table_name" column, and the same per-name
                // column lookup as the tables method, giving at most one entry per name.
                foreach (DataRow item in dal.GetViewsSybase().Rows)
                {
                    lstViews.Add(item["table_name"].ToString());
                }

                foreach (string view in lstViews)
                {
                    DataRow row = dal.GetCamposTabelasSybase(view);

                    if (row != null)
                    {
                        BasesIntegradasDadosTabelasView b = new();

                        b.NomeTabela = Convert.ToString(row["table_name"]);
                        b.NomeColuna = Convert.ToString(row["column_name"]);
                        b.TipoColuna = Convert.ToString(row["data_type"]);
                        b.Nullable = Convert.ToString(row["NULLABLE"]);

                        basesIntegradasDadosTabelasView.Add(b);
                    }
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        #endregion

        #region Teradata

        /// <summary>
        /// Teradata tables: names are read from the "tablename" column, but the column rows use
        /// table_name, and the type is taken from columntype instead of data_type.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasTeradata(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstTabelas = new();

                foreach (DataRow item in dal.GetTabelasTeradata().Rows)
                {
                    lstTabelas.Add($"'{item["tablename"]}'");
                }

                foreach (DataRow item in dal.GetCamposTabelasTeradata(lstTabelas.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["table_name"]);
                    b.NomeColuna = Convert.ToString(item["column_name"]);
                    b.TipoColuna = Convert.ToString(item["columntype"]);
                    b.Nullable = Convert.ToString(item["NULLABLE"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// Same as the Teradata tables method, using the view listing but the shared
        /// GetCamposTabelasTeradata column query.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetViewsTeradata(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstViews = new();

                foreach (DataRow item in dal.GetViewsTeradata().Rows)
                {
                    lstViews.Add($"'{item["tablename"]}'");
                }

                foreach (DataRow item in dal.GetCamposTabelasTeradata(lstViews.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["table_name"]);
                    b.NomeColuna = Convert.ToString(item["column_name"]);
                    b.TipoColuna = Convert.ToString(item["columntype"]);
                    b.Nullable = Convert.ToString(item["NULLABLE"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception ex)
            {
                // Unlike the tables method, a failure here shows the message in a box, which
                // blocks the calling thread until it is closed, and only then returns the partial
                // list.
                MessageBox.Show(ex.Message);
                return basesIntegradasDadosTabelasView;
            }
        }

        #endregion

        #region SqlServer

        /// <summary>
        /// SQL Server version of the PostgreSQL loader, but a failure is rethrown as a message-only
        /// Exception rather than returning an empty string. The grid is assigned only after the DAL
        /// call succeeds.
        /// </summary>
        public static string CarregaDadosTabelasSQLServer(DBHelper helper, string tabela, DataGrid dgDados)
        {
            try
            {
                BasesIntegradasDAL dal = new(helper);

                (string sql, DataTable dataTable) = dal.CarregaDadosTabelasSQLServer(tabela);

                dgDados.DataContext = dataTable;

                return sql;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region SPARK

        /// <summary>
        /// Spark names are comma-joined without quotes, so tables t1 and t2 become t1,t2. Column
        /// rows read nometabela, col_name and data_type; Nullable is never set and keeps whatever
        /// default the view type gives it.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasSpark(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstTabelas = new();

                foreach (DataRow item in dal.GetTabelasSpark().Rows)
                {
                    lstTabelas.Add($"{item["tableName"]}");
                }

                foreach (DataRow item in dal.GetCamposTabelasSpark(lstTabelas.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["nometabela"]);
                    b.NomeColuna = Convert.ToString(item["col_name"]);
                    b.TipoColuna = Convert.ToString(item["data_type"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        #endregion

        #region IMPALA

        /// <summary>
        /// The same listing and column queries serve BigQuery connections too; only the name column
        /// of the listing result changes, chosen from the connection type.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasImpala(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstTabelas = new();

                string propName = helper.Conexao.Tipo == BancoDeDados.BigQuery ? "name" : "tableName"; // bigquery e diferente na coluna de nome da tabela

                foreach (DataRow item in dal.GetTabelasImpala().Rows)
                {
                    // Names are added unquoted, like Spark, so the column query receives a plain
                    // comma list such as a,b.
                    lstTabelas.Add($"{item[propName]}");
                }

                foreach (DataRow item in dal.GetCamposTabelasImpala(lstTabelas.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["nometabela"]);
                    b.NomeColuna = Convert.ToString(item["col_name"]);
                    b.TipoColuna = Convert.ToString(item["data_type"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        #endregion

        #region SybaseIQ

        /// <summary>
        /// Sybase IQ tables: quoted names from table_name. The type comes from domain_name and
        /// Nullable is not set. A failure shows a blocking message box before the partial list is
        /// returned.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasSybaseIQ(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstTabelas = new();

                foreach (DataRow item in dal.GetTabelasSybaseIQ().Rows)
                {
                    lstTabelas.Add($"'{item["table_name"]}'");
                }

                foreach (DataRow item in dal.GetCamposTabelasSybaseIQ(lstTabelas.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["table_name"]);
                    b.NomeColuna = Convert.ToString(item["column_name"]);
                    b.TipoColuna = Convert.ToString(item["domain_name"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// Unlike most view methods, this uses its own column query, GetCamposViewsSybaseIQ, whose
        /// rows use tname, cname and coltype. Failures are swallowed without a message box.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetViewsSybaseIQ(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstViews = new();

                foreach (DataRow item in dal.GetViewsSybaseIQ().Rows)
                {
                    lstViews.Add($"'{item["view_name"]}'");
                }

                foreach (DataRow item in dal.GetCamposViewsSybaseIQ(lstViews.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["tname"]);
                    b.NomeColuna = Convert.ToString(item["cname"]);
                    b.TipoColuna = Convert.ToString(item["coltype"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception)
            {
                return basesIntegradasDadosTabelasView;
            }
        }

        #endregion

        #region Athena

        /// <summary>
        /// Athena tables: names are read from tab_name while column rows use table_name. Nullable
        /// is not set, and errors show a message box before returning the partial list.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetTabelasAthena(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstTabelas = new();

                foreach (DataRow item in dal.GetTabelasAthena().Rows)
                {
                    lstTabelas.Add($"'{item["tab_name"]}'");
                }

                foreach (DataRow item in dal.GetCamposTabelasAthena(lstTabelas.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["table_name"]);
                    b.NomeColuna = Convert.ToString(item["column_name"]);
                    b.TipoColuna = Convert.ToString(item["data_type"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return basesIntegradasDadosTabelasView;
            }
        }

        /// <summary>
        /// Views are listed from table_name and share GetCamposTabelasAthena with the tables
        /// method; errors are also shown in a message box.
        /// </summary>
        public static List<BasesIntegradasDadosTabelasView> GetViewsAthena(DBHelper helper)
        {
            List<BasesIntegradasDadosTabelasView> basesIntegradasDadosTabelasView = new();

            try
            {
                BasesIntegradasDAL dal = new(helper);

                CommaDelimitedStringCollection lstViews = new();

                foreach (DataRow item in dal.GetViewsAthena().Rows)
                {
                    lstViews.Add($"'{item["table_name"]}'");
                }

                foreach (DataRow item in dal.GetCamposTabelasAthena(lstViews.ToString()).Rows)
                {
                    BasesIntegradasDadosTabelasView b = new();

                    b.NomeTabela = Convert.ToString(item["table_name"]);
                    b.NomeColuna = Convert.ToString(item["column_name"]);
                    b.TipoColuna = Convert.ToString(item["data_type"]);

                    basesIntegradasDadosTabelasView.Add(b);
                }

                return basesIntegradasDadosTabelasView;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return basesIntegradasDadosTabelasView;
            }
        }

        #endregion

        /// <summary>
        /// Returns schema or database names for a connection. The helper is built outside the try,
        /// so an error creating it propagates, while query failures return the list as filled so
        /// far.
        /// </summary>
        public static List<string> GetSchemaBancos(Conexao conexao)
        {
            DBHelper helper = new(conexao);

            // The list always starts with one empty-string entry, so even after a failure the
            // result has at least one element; two schemas s1 and s2 give "", s1, s2.
            List<string> sList = new()
            {
                ""
            };

            // MySQL results name the column databaseName; every other connection type is read
            // through nome_schema, so a type whose result lacks that column fails into the catch
            // and returns only the entries gathered so far.
            string propName = conexao.Tipo == BancoDeDados.MySQL ? "databaseName" : "nome_schema";

            try
            {
                BasesIntegradasDAL dal = new(helper);

                foreach (DataRow item in dal.GetSchemaBancos().Rows)
                {
                    sList.Add(item[propName].ToString());
                }

                return sList;
            }
            catch (Exception)
            {
                return sList;
            }
        }
    }
}
