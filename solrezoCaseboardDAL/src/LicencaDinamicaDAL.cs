/*
 * Reads the val01 column of the validation table in the connection's schema and runs non-query
 * statements against the same connection. Each call builds its own DBHelper from the stored
 * Conexao, so no database state is kept between calls.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using System;
using System.Data;
using System.Linq;

namespace _solrezo.Caseboard.DAL
{    
    public class LicencaDinamicaDAL
    {
        public Conexao conexao;

        public LicencaDinamicaDAL(Conexao conexao)
        {
            this.conexao = conexao;
        }

        public DataTable GetLicencasDinamicasBanco()
        {
            try
            {
				DBHelper db = new DBHelper(this.conexao);
				// A null or empty schema gives no prefix, while a schema such as "dbo" gives
				// "dbo.", making the table name dbo.validation.
				string schema = string.IsNullOrEmpty(this.conexao.Schema) == true ? "" : this.conexao.Schema + ".";
				string sql = string.Empty;
                switch (this.conexao.Tipo)
                {
                    case BancoDeDados.Oracle:
                        // Oracle gets the table name in upper case; the other three providers use
                        // lower case.
                        sql = string.Format("SELECT val01 from {0}VALIDATION", schema);
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.MySQL:
                        sql = string.Format("select val01 from {0}validation", schema);
                        break;
                }
                // The query result is the first table of the returned DataSet.
                return db.DataAdapter(sql, true).Tables[0];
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
                // A failure is only written to the console and returns 0, the same value as a
                // statement that affected no rows.
                Console.WriteLine(ex.Message);
                return 0;
            }
        }
    }
}
