/*
 * Stores, reads, overwrites and deletes rows of the cbparametros table, each found by its nome
 * column and carrying a byte payload in valor. The methods choose SQL text per database type. SQL
 * Server and MySQL use @-prefixed parameters, and Oracle and PostgreSQL use :-prefixed parameters
 * with a schema-qualified table. Every method builds its own DBHelper from the stored connection,
 * so calls share no database state and may come in any order. Inserir returns the new row's ID,
 * which each provider obtains in its own way.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace _solrezo.Caseboard.DAL
{
    public class EnriquecimentoDeDadosDAL
    {
        readonly Conexao _conexao;
        /// <summary>
        /// Holds either an empty string or the schema name plus a dot, so it can be prepended
        /// straight to a table name; for example, schema "CB" gives "CB." and then
        /// "CB.CBPARAMETROS".
        /// </summary>
        string Schema { get; set; }

        public EnriquecimentoDeDadosDAL(Conexao conexao)
        {
            // A null connection is rejected here because every method reads its type and
            // connection string.
            if (conexao == null)
            {
                throw new NullReferenceException("Conexão não pode ser nula.");
            }

            _conexao = conexao;
            Schema = string.IsNullOrEmpty(conexao.Schema) ? "" : conexao.Schema + ".";
        }

        /// <summary>
        /// Returns the valor of the first row whose nome matches, or null when no row matches; for
        /// a database type outside the four listed, the query text stays empty.
        /// </summary>
        public string GetHistorico(string nome)
        {
            string retorno = null;
            string query = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                    query = @"
                        SELECT valor 
                        FROM cbparametros 
                        WHERE nome = @pNome
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:                
                    query = string.Format(@"
                        SELECT valor 
                        FROM {0}CBPARAMETROS
                        WHERE nome = :pNome
                    ", Schema);
                    break;
            }

            var p = new List<DBHelper.Parametro>();
            p.Add(new DBHelper.Parametro("pNome", nome));

            var helper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            var dr = helper.ExecuteReader(query, p);
            // Only one row is read, so any further rows with the same name are ignored.
            if (dr.HasRows)
            {                
                dr.Read();
                // The column holds binary data, which is decoded as UTF-8 text; any other value
                // type is returned through ToString.
                var valor = dr["valor"];
                retorno = valor is byte[] bytes ? Encoding.UTF8.GetString(bytes) : valor.ToString();               
            }
            // The reader is disposed on both the found and the not-found paths.
            dr.Dispose();

            return retorno;
        }

        /// <summary>
        /// Inserts a row and returns its generated ID as an int. The branch is chosen by
        /// helper.Provider rather than _conexao.Tipo, and a provider outside the four cases leaves
        /// the result at 0.
        /// </summary>
        public int Inserir(string nome, byte[] historico)
        {
            int resultado = 0;
            // In the Oracle statement, SEQUENCE_CBPROXY in the same schema supplies the ID, which
            // is handed back through the pIDRetorno output parameter.
            string queryOraDevart = $@"
                INSERT INTO {Schema}cbparametros 
                (
                    ID,
                    nome, 
                    valor
               ) 
                    VALUES 
               (
                    {Schema}SEQUENCE_CBPROXY.NextVal, 
                    :pNome, 
                    :pValor
               )
               RETURNING ID INTO :pIDRetorno 
            ";
            // Despite its name, this text is the one run for PostgreSQL; RETURNING ID makes the
            // insert yield the new ID as a scalar.
            string queryOraOdpNet = @"
                INSERT INTO " + Schema + @"cbparametros 
                (
                    nome, 
                    valor
               ) 
                    VALUES 
               (
                    :pNome, 
                    :pValor
               )
               RETURNING ID; 
            ";
            // SELECT @@IDENTITY returns the last identity value produced in the session, which
            // ExecuteScalar then returns.
            string queryMssql = @"
                INSERT INTO " + Schema + @"cbparametros 
                (
                    nome, 
                    valor
               ) 
                    VALUES 
               (
                    @pNome, 
                    @pValor
               )
               SELECT @@IDENTITY 
            ";
            // LAST_INSERT_ID returns the auto-increment value from this connection's insert, which
            // is the statement's scalar result.
            string queryMysql = @"
                INSERT INTO " + Schema + @"cbparametros 
                (
                    nome, 
                    valor
               ) 
                    VALUES 
               (
                    @pNome, 
                    @pValor
               );
               SELECT LAST_INSERT_ID();
            ";

            var p = new List<DBHelper.Parametro>();
            p.Add(new DBHelper.Parametro("pNome", nome));
            p.Add(new DBHelper.Parametro("pValor", historico));

            var helper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            switch (helper.Provider)
            {
                case BancoDeDados.Oracle:
                    // Only the Oracle statement has a :pIDRetorno placeholder, so the output
                    // parameter is added in this branch alone.
                    p.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                    helper.ExecuteNonQuery(queryOraDevart, p, false, false);
                    // The ID is read from the command's output parameter after execution, and the
                    // command is disposed here.
                    resultado = Convert.ToInt32(helper.cmd.Parameters["pIDRetorno"].Value);
                    helper.cmd.Dispose();
                    break;
                case BancoDeDados.Postgre:
                    resultado = Convert.ToInt32(helper.ExecuteScalar(queryOraOdpNet, p, true));
                    break;
                case BancoDeDados.MySQL:
                    resultado = Convert.ToInt32(helper.ExecuteScalar(queryMysql,p,true));
                    break;
                case BancoDeDados.SqlServer:
                    resultado = Convert.ToInt32(helper.ExecuteScalar(queryMssql,p,true));
                    break;               
            }
         
            return resultado;
        }

        /// <summary>
        /// Overwrites valor for rows with the given name. An empty array throws a localized error
        /// before any SQL is built, and a null array fails on the Length check. Unlike the other
        /// methods, this one also covers Teradata.
        /// </summary>
        public void Alterar(string nome, byte[] configuracao)
        {
            if (configuracao.Length == 0)
            {
                throw new Exception(Lang.Message("Erro_ao_gravar_historico"));
            }

            string query = string.Empty;
            var p = new List<DBHelper.Parametro>();

            // Both branches produce the same statement text; a null name only changes whether
            // pNome is added further down.
            if (nome != null)
            {
                switch (_conexao.Tipo)
                {
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        query = @"
                            UPDATE cbparametros SET 
                                valor = @pValor
                            WHERE nome = @pNome
                        ";
                        break;
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                        query = string.Format(@"
                            UPDATE {0}CBPARAMETROS SET 
                                valor = :pValor
                            WHERE nome = :pNome
                        ",Schema);
                        break;
                }
            }
            else
            {
                switch (_conexao.Tipo)
                {
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Teradata:
                        query = @"
                            UPDATE cbparametros SET 
                                valor = @pValor
                            WHERE nome = @pNome
                        ";
                        break;
                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                        query = string.Format(@"
                            UPDATE {0}CBPARAMETROS SET 
                                valor = :pValor
                            WHERE nome = :pNome
                        ", Schema);
                        break;
                }
            }

            p.Add(new DBHelper.Parametro("pValor", configuracao));

            // The pNome parameter is added only for a non-null name, while pValor is always added
            // first.
            if (nome != null)
            {
                p.Add(new DBHelper.Parametro("pNome", nome));
            }

            var helper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            helper.ExecuteNonQuery(query, p, true);
        }

        /// <summary>
        /// Deletes every row with the given name and reports neither the number of rows removed nor
        /// whether any matched.
        /// </summary>
        public void Excluir(string nome)
        {
            string query = string.Empty;
            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MySQL:
                    query = @"
                      DELETE FROM cbparametros
                      WHERE nome = @pNome
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Postgre:
                    query = string.Format(@"
                      DELETE FROM {0}CBPARAMETROS
                      WHERE nome = :pNome
                    ",Schema);
                    break;
            }

            var p = new List<DBHelper.Parametro>();
            p.Add(new DBHelper.Parametro("pNome", nome));

            var helper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            helper.ExecuteNonQuery(query, p, true);
        }
        
    }
}
