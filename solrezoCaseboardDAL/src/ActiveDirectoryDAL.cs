/*
 * Stores and looks up virtual Active Directory user records in a user table, on whichever database
 * provider the connection selects. The constructor fixes the schema prefix and the connection.
 * Each method then opens its own DBHelper on that connection. Insertion builds a column list, a
 * placeholder list and a parameter list in step and runs them inside a transaction. Lookup builds
 * a SELECT filtered by a quoted login literal and returns the first matching row.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;

namespace _solrezo.Caseboard.DAL
{
    public class ActiveDirectoryDAL
    {
        private Conexao ConexaoAnalise { get; set; }

        private string Schema { get; set; }

        public ActiveDirectoryDAL(Entities.Conexao conexao)
        {
            // A null or empty schema yields no prefix; otherwise the trailing dot lets table names
            // be appended directly, so schema "X" gives "X.CBUSUARIO_AD".
            Schema = string.IsNullOrEmpty(conexao.Schema) ? "" : conexao.Schema + ".";
            ConexaoAnalise = conexao;
        }

        public void InserirNovoUsuarioVirtualAD(Usuario usuarioAD)
        {
            DBHelper db = new DBHelper(ConexaoAnalise);
            // The transaction starts before the try so the catch can always roll it back and
            // rethrow, leaving no partial insert behind.
            db.TransacaoIniciar();

            try
            {
                // These three lists must stay aligned: the nth column, the nth ":p" placeholder
                // and the nth parameter (named without the colon) describe the same value. The
                // collections print comma-joined, e.g. "nome,login,...".
                List<DBHelper.Parametro> pLocks = new List<DBHelper.Parametro>();
                CommaDelimitedStringCollection colLocks = new CommaDelimitedStringCollection();
                CommaDelimitedStringCollection parmsLocks = new CommaDelimitedStringCollection();

                colLocks.Add("nome");
                parmsLocks.Add(":pnome");
                pLocks.Add(new DBHelper.Parametro("pnome", usuarioAD.NomeCompleto));

                colLocks.Add("login");
                parmsLocks.Add(":plogin");
                pLocks.Add(new DBHelper.Parametro("plogin", usuarioAD.Login));

                colLocks.Add("telefone");
                parmsLocks.Add(":ptelefone");
                pLocks.Add(new DBHelper.Parametro("ptelefone", usuarioAD.Telefone));

                colLocks.Add("email");
                parmsLocks.Add(":pemail");
                pLocks.Add(new DBHelper.Parametro("pemail", usuarioAD.Email));

                colLocks.Add("grupoid");
                parmsLocks.Add(":pgrupoid");
                pLocks.Add(new DBHelper.Parametro("pgrupoid", usuarioAD.UsuarioIDCriacao));

                colLocks.Add("ultimologin");
                parmsLocks.Add(":pultimologin");
                // The last-login value is the server's local time at insertion, not a value taken
                // from the user object.
                pLocks.Add(new DBHelper.Parametro("pultimologin", DateTime.Now));

                colLocks.Add("usuarioid");
                parmsLocks.Add(":pusuarioid");
                pLocks.Add(new DBHelper.Parametro("pusuarioid", usuarioAD.UsuarioID));

                string sqlExecucao = string.Empty;
                // Oracle gets the upper-case table name; the other providers use lower case.
                switch (db.Provider)
                {
                    case BancoDeDados.Oracle:
                        sqlExecucao += $"INSERT INTO {this.Schema}CBUSUARIO_AD ({colLocks}) VALUES ({parmsLocks})";
                        break;
                    case BancoDeDados.Postgre:
                        sqlExecucao += $"INSERT INTO {this.Schema}cbusuario_ad ({colLocks}) VALUES ({parmsLocks})";
                        break;
                    case BancoDeDados.MySQL:
                        sqlExecucao += $"INSERT INTO {this.Schema}cbusuario_ad ({colLocks}) VALUES ({parmsLocks})";
                        break;
                    case BancoDeDados.Teradata:
                        sqlExecucao += $"INSERT INTO {this.Schema}cbusuario_ad ({colLocks}) VALUES ({parmsLocks})";
                        break;
                }

                db.ExecuteNonQuery(sqlExecucao, pLocks);

                db.TransacaoCommit();
            }
            catch (Exception)
            {
                db.TransacaoRollback();
                throw;
            }
        }

        public DataRow GetUsuarioVirtualAD(string nomeUsuario)
        {
            try
            {
                DBHelper db = new DBHelper(ConexaoAnalise);
                // Single quotes are doubled for every provider, so O'Neil becomes O''Neil. MySQL
                // also doubles backslashes because it treats them as escapes inside string
                // literals. A null name stays null and interpolates as nothing.
                string loginSeguro = db.Provider == BancoDeDados.MySQL
                    ? nomeUsuario?.Replace("\\", "\\\\").Replace("'", "''")
                    : nomeUsuario?.Replace("'", "''");
                string sqlExecucao = string.Empty;
                switch (db.Provider)
                {
                    case BancoDeDados.Oracle:
                        sqlExecucao = $"SELECT * FROM {this.Schema}CBUSUARIO_AD WHERE LOGIN = '{loginSeguro}'";
                        break;
                    case BancoDeDados.Postgre:
                        sqlExecucao = $"SELECT * FROM {this.Schema}cbusuario_ad WHERE login = '{loginSeguro}'";
                        break;
                    case BancoDeDados.MySQL:
                        sqlExecucao = $"SELECT * FROM {this.Schema}cbusuario_ad WHERE login = '{loginSeguro}'";
                        break;
                    case BancoDeDados.Teradata:
                        sqlExecucao = $"SELECT * FROM {this.Schema}cbusuario_ad WHERE login = '{loginSeguro}'";
                        break;
                }
                // Returns null when no row matches; otherwise only the first row is returned, so
                // any further rows with the same login are ignored.
                return db.DataAdapter(sqlExecucao).Tables[0].Rows.Count == 0 ? null : db.DataAdapter(sqlExecucao).Tables[0].Rows[0];
            }
            catch
            {
                // Rethrows the original exception unchanged, keeping its stack trace.
                throw;
            }
        }
    }
}
