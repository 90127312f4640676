/*
 * Reads the model table cbmodelo and the parameter table cbparametros on one Conexao. The instance
 * methods prefix tables with the schema computed in the constructor. The newest model is found by
 * ordering on versao in descending order and taking the first row or scalar. The rows named
 * 'Migrar Faces' and 'Migrar Arquivos' can be read and deleted. The static
 * GetUltimoRegistroSchemaBanco takes its connection as an argument and returns null instead of
 * throwing.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Data;

namespace _solrezo.Caseboard.DAL
{
    public class ModeloDAL
    {
        Conexao _conexao;

        private string Schema { get; set; }

        public ModeloDAL(Conexao conexao)
        {
            if (conexao == null)
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }

            this._conexao = conexao;

            Schema = string.IsNullOrEmpty(conexao.Schema) ? "" : conexao.Schema + ".";
        }

        /// <summary>
        /// ExecuteScalar gives the versao of the first row, which is the highest because of the
        /// descending order. For Oracle the whole statement is upper-cased, schema prefix included.
        /// </summary>
        public int RecuperaUltimaVersao()
        {
            string sql = "SELECT versao FROM " + Schema + "cbmodelo ORDER BY VERSAO DESC";

            if (this._conexao.Tipo == BancoDeDados.Oracle)
            {
                sql = sql.ToUpper();
            }

            DBHelper db = new DBHelper(this._conexao.ConnectionString, this._conexao.Tipo);

            return Convert.ToInt32(db.ExecuteScalar(sql));
        }

        public DataTable GetParametroProcessarFaces()
        {
            try
            {
                DBHelper dbHelper = new DBHelper(this._conexao);
                string sql = "SELECT * FROM " + Schema + "cbparametros WHERE nome = 'Migrar Faces'";

                return dbHelper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Rows[0] assumes a row exists: a null table throws NullReferenceException and an empty
        /// one throws IndexOutOfRangeException. idguid is parsed from its string form.
        /// </summary>
        public (byte[] Arquivo, int Versao, Guid GuidModelo) RetornaModeloAtual()
        {
            DataTable dt = GetUltimoRegistroSchemaBanco(_conexao);

            return (dt.Rows[0]["arquivo"] as byte[], Convert.ToInt32(dt.Rows[0]["versao"]), new Guid(dt.Rows[0]["idguid"].ToString()));
        }

        public DataTable GetParametroMigrarArquivos()
        {
            try
            {
                DBHelper dbHelper = new DBHelper(this._conexao);
                string sql = "SELECT * FROM " + Schema + "cbparametros WHERE nome = 'Migrar Arquivos'";

                return dbHelper.DataAdapter(sql).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Oracle gets no row limit and relies on the ordering; SQL Server and Teradata use TOP 1,
        /// and MySQL and Postgre use LIMIT 1. Any other provider leaves sql empty. A null conexao
        /// or any exception returns null.
        /// </summary>
        public static DataTable GetUltimoRegistroSchemaBanco(Conexao conexao)
        {
            try
            {
                if (conexao == null)
                    return null;

                DBHelper db = new DBHelper(conexao);

                if (db == null)
                    return null;

                string sql = "";
                string schema = conexao.GetSchema();

                if (db.Provider == BancoDeDados.Oracle)
                {
                    sql = string.Format("SELECT * FROM {0}cbmodelo ORDER BY versao DESC", schema);
                }
                else if (db.Provider == BancoDeDados.SqlServer || db.Provider == BancoDeDados.Teradata)
                {
                    sql = string.Format("SELECT top 1 * FROM {0}cbmodelo ORDER BY versao DESC", schema);
                }
                else if (db.Provider == BancoDeDados.MySQL || db.Provider == BancoDeDados.Postgre)
                {
                    sql = string.Format("SELECT * FROM {0}cbmodelo ORDER BY versao DESC LIMIT 1", schema);
                }

                return db.DataAdapter(sql).Tables[0];
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Deletes the 'Migrar Faces' row that GetParametroProcessarFaces reads.
        /// </summary>
        public void RemoverParametroFaces()
        {
            try
            {
                DBHelper dbHelper = new DBHelper(this._conexao);
                string sql = "DELETE FROM " + Schema + "cbparametros WHERE nome = 'Migrar Faces'";

                dbHelper.ExecuteNonQuery(sql);
            }
            catch
            {
                throw;
            }
        }

        public void RemoverParametroArquivos()
        {
            try
            {
                DBHelper dbHelper = new DBHelper(this._conexao);
                string sql = "DELETE FROM " + Schema + "cbparametros WHERE nome = 'Migrar Arquivos'";

                dbHelper.ExecuteNonQuery(sql);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns ICONES from the first row in descending version order, cast to a byte array.
        /// </summary>
        public byte[] RetornaIconesAtual()
        {
            // Uses the schema prefix and orders by versao, like the other model queries.
            string sql = "SELECT ICONES FROM " + Schema + "CBMODELO ORDER BY VERSAO DESC";

            DBHelper db = new DBHelper(this._conexao.ConnectionString, this._conexao.Tipo);

            return (byte[])db.ExecuteScalar(sql);
        }

        public string GetGuidBancoDeDados()
        {
            DBHelper dbHelper = new DBHelper(_conexao);

            try
            {
                // The parameter name is a fixed text formatted into the statement, and the scalar
                // value is returned as a string.
                string sql = string.Format("SELECT valor FROM {0}CBPARAMETROS WHERE nome = '{1}'", Schema, "GuidBanco");

                return dbHelper.ExecuteScalar(sql).ToString();
            }
            catch
            {
                throw;
            }
        }
    }
}
