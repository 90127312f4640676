/*
 * Reads rows from the definition, location and value tables as one combined table, hands out new
 * integer ids, and runs non-query statements. Every method builds a fresh DBHelper from the stored
 * connection string and database type. Table names are prefixed with the schema from
 * Conexao.GetSchema(). The SQL for the combined read and for id generation is chosen per provider,
 * and errors are rethrown to the caller.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using System;
using System.Data;
using System.Linq;

namespace _solrezo.Caseboard.DAL
{    
    public class LicencasDAL
    {
        public Conexao conexao;

        public LicencasDAL(Conexao conexao)
        {
            this.conexao = conexao;
        }

        /// <summary>
        /// Each row carries the name of its source table in tabela, a short key taken from its
        /// first column in chave, and its first three columns as col1 to col3.
        /// </summary>
        public DataTable GetRegistrosBanco()
        {
            try
            {
                DBHelper db = new DBHelper(this.conexao.ConnectionString, this.conexao.Tipo);
                string sql = string.Empty;
                string schema = this.conexao.GetSchema();
                switch (db.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle treats a SUBSTR start position of 0 as 1, so chave holds the
                        // first 20 characters.
                        sql = String.Format("select 'definition' as tabela, SUBSTR(def01, 0, 20) as chave, def01 as col1, def02 as col2, def03 as col3 from {0}DEFINITION union select 'location' as tabela, SUBSTR(loc01, 0, 20) as chave, loc01 as col1, loc02 as col2, loc03 as col3 from {0}LOCATION union select 'value' as tabela, SUBSTR(val01, 0, 20) as chave, val01 as col1, val02 as col2, val03 as col3 from {0}VALUE", schema);
                        break;
                    case BancoDeDados.MySQL:
                        // MySQL substring positions start at 1, so (1, 20) takes characters 1
                        // through 20.
                        sql = "select 'definition' as tabela, substring(def01, 1, 20) as chave, def01 as col1, def02 as col2, def03 as col3 from " + schema + "definition union select 'location' as tabela, substring(loc01, 1, 20) as chave, loc01 as col1, loc02 as col2, loc03 as col3 from " + schema + "location union select 'value' as tabela, substring(val01, 1, 20) as chave, val01 as col1, val02 as col2, val03 as col3 from " + schema + "value;";
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.Postgre:
                        // UNION, rather than UNION ALL, drops any rows that are identical across
                        // the three selects.
                        sql = "select 'definition' as tabela, substring(def01, 0, 20) as chave, def01 as col1, def02 as col2, def03 as col3 from " + schema + "definition union select 'location' as tabela, substring(loc01, 0, 20) as chave, loc01 as col1, loc02 as col2, loc03 as col3 from " + schema + "location union select 'value' as tabela, substring(val01, 0, 20) as chave, val01 as col1, val02 as col2, val03 as col3 from " + schema + "value;";
                        break;
                }
                DataSet ds = db.DataAdapter(sql, true);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the next value from the seq_ids sequence, or from the seq_ids table on MySQL.
        /// </summary>
        public int GetNovoID()
        {
            try
            {
                DBHelper db = new DBHelper(this.conexao.ConnectionString, this.conexao.Tipo);
                string sql = string.Empty;
                switch (this.conexao.Tipo)
                {
                    case BancoDeDados.MySQL:
                        // On MySQL the id comes from a table rather than a sequence: a row is
                        // inserted first, and the new id is then read as the largest id in
                        // seq_ids.
                        sql = "INSERT INTO " + this.conexao.GetSchema() + "seq_ids (valor) VALUE (1)";
                        db.ExecuteNonQuery(sql, false);
                        sql = "SELECT MAX(id) FROM " + this.conexao.GetSchema() + "seq_ids";
                        break;
                    case BancoDeDados.Oracle:
                        // Oracle has to select a sequence value from DUAL, because a SELECT there
                        // needs a FROM clause.
                        sql = "SELECT SEQ_IDS.NEXTVAL FROM DUAL";
                        break;
                    case BancoDeDados.SqlServer:
                        sql = "SELECT NEXT VALUE FOR seq_ids;";
                        break;
                    case BancoDeDados.Postgre:
                        sql = "SELECT nextval('seq_ids');";
                        break;
                }
                // The scalar is turned into text and parsed, so a value above Int32.MaxValue makes
                // Parse throw an OverflowException, which the catch rethrows.
                return Int32.Parse(db.ExecuteScalar(sql, true).ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public int ExecuteNonQuery(string instrucaoSQL)
        {
            try
            {
                DBHelper db = new DBHelper(this.conexao.ConnectionString, this.conexao.Tipo);
                return db.ExecuteNonQuery(instrucaoSQL, true);
            }
            catch (Exception ex)
            {
                // Unlike LicencaDinamicaDAL.ExecuteNonQuery, which returns 0 on error, this method
                // rethrows the failure to the caller.
                throw ex;
            }
        }
    }
}
