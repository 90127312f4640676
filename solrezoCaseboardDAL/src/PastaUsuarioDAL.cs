/*
 * Stores and reads per-user folders in the cbpastasusuario table through the analysis connection,
 * with the schema prefix fixed at construction. Inserir builds one parameterized INSERT and
 * reshapes it per database provider so that the new key comes back and is written into the entity.
 * The rename, move, delete and list methods build SQL text and hand it to DBHelper. Each data
 * method writes the exception message to the console and rethrows it.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using System;
using System.Data;

namespace _solrezo.Caseboard.DAL
{
    public class PastaUsuarioDAL
    {
        #region Propriedades
        /// <summary>
        /// Conexao and ConexaoHistorico are set only by the first constructor and stay null when
        /// the DBHelper constructor is used.
        /// </summary>
        private ConexaoCaseboard Conexao { get; set; }
        private Conexao ConexaoAnalise { get; set; }
        private Conexao ConexaoHistorico { get; set; }
        private DBHelper Helper { get; set; }
        private string Schema { get; set; }
        #endregion

        #region Construtor
        public PastaUsuarioDAL(ConexaoCaseboard conexao)
        {
            Conexao = conexao;
            ConexaoAnalise = conexao.ConexaoServidorAnalise;
            ConexaoHistorico = conexao.ConexaoServidorHistorico;
            Helper = new DBHelper(ConexaoAnalise);
            // Schema is either empty or ends in a dot, so with schema "dbo" the table text becomes
            // "dbo.cbpastasusuario", and with no schema it stays "cbpastasusuario".
            Schema = !string.IsNullOrEmpty(ConexaoAnalise.Schema) ? ConexaoAnalise.Schema + "." : string.Empty;
        }

        /// <summary>
        /// Reuses the caller's helper and takes the analysis connection from it.
        /// </summary>
        public PastaUsuarioDAL(DBHelper helper)
        {
            Helper = helper;
            ConexaoAnalise = helper.Conexao;
            Schema = !string.IsNullOrEmpty(ConexaoAnalise.Schema) ? ConexaoAnalise.Schema + "." : string.Empty;
        }
        #endregion

        #region Métodos
        public int Inserir(PastaUsuario pasta)
        {
            int id = 0;
            try
            {
                string campos = " pastapaiid, usuarioid, nome";
                // Placeholders are written with ':'. The SQL Server, Azure SQL and MySQL branches
                // turn every ':' into '@' before running, while Oracle and Postgre keep ':'.
                string valores = ":pastapaiid, :usuarioid, :nome";
                var parametros = new System.Collections.Generic.List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("pastapaiid", pasta.PastaPaiID));
                parametros.Add(new DBHelper.Parametro("usuarioid", pasta.UsuarioID));
                parametros.Add(new DBHelper.Parametro("nome", pasta.Nome));
                string query = $"INSERT INTO {Schema}cbpastasusuario ({campos}) VALUES ({valores})";

                // A provider that matches no case leaves id at 0, which is then written to
                // pasta.ID and returned.
                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // Oracle draws the key from the sequence and returns it through the output
                        // parameter. That value is read back from Helper.cmd under the name
                        // pIDRETORNO, and the command is then disposed.
                        query = $"INSERT INTO {Schema}cbpastasusuario (PASTAID, {campos}) VALUES ({Schema}SEQUENCE_CBPASTASUSUARIO.NextVal, {valores})";
                        query += " RETURNING PASTAID INTO: pIDRetorno";
                        parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                        Helper.ExecuteNonQuery(query, parametros, false, true);
                        id = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                        Helper.cmd.Dispose();
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.AzureSQL:
                        // The identity value comes back as the scalar result of the same batch.
                        query += " SELECT @@IDENTITY";
                        id = Convert.ToInt32(Helper.ExecuteScalar(query.Replace(':', '@'), parametros, true));
                        break;
                    case BancoDeDados.MySQL:
                        query += "; SELECT LAST_INSERT_ID();";
                        id = Convert.ToInt32(Helper.ExecuteScalar(query.Replace(':', '@'), parametros, true));
                        break;
                    case BancoDeDados.Postgre:
                        // Postgre returns the new pastaid directly as the scalar result.
                        query += " returning pastaid";
                        id = Convert.ToInt32(Helper.ExecuteScalar(query, parametros, true));
                        break;
                }

                pasta.ID = id;
                return id;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public void AlterarNome(PastaUsuario pasta)
        {
            try
            {
                // Only the name is passed as a parameter. pasta.ID is written into the SQL text
                // itself.
                string query = $"UPDATE {Schema}cbpastasusuario SET nome = :nome WHERE pastaid = {pasta.ID}";
                var parametros = new System.Collections.Generic.List<DBHelper.Parametro>();
                parametros.Add(new DBHelper.Parametro("nome", pasta.Nome));
                if (Helper.Provider == BancoDeDados.SqlServer || Helper.Provider == BancoDeDados.AzureSQL || Helper.Provider == BancoDeDados.MySQL)
                    query = query.Replace(':', '@');
                // Runs through ExecuteScalar and ignores the result.
                Helper.ExecuteScalar(query, parametros, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public void AlterarPastaPai(PastaUsuario pasta)
        {
            try
            {
                // Both ids are written into the text, so this query needs no parameter list and no
                // ':' to '@' change.
                string query = $"UPDATE {Schema}cbpastasusuario SET pastapaiid = {pasta.PastaPaiID} WHERE pastaid = {pasta.ID}";
                Helper.ExecuteNonQuery(query, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public void ExcluirPasta(PastaUsuario pasta)
        {
            // Runs on a new DBHelper over ConexaoAnalise instead of the shared Helper.
            var helper = new DBHelper(ConexaoAnalise);
            try
            {
                string query = $"DELETE FROM {Schema}cbpastasusuario WHERE pastaid = {pasta.ID}";
                helper.ExecuteNonQuery(query, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public DataTable GetPastasUsuario(Usuario usuario)
        {
            try
            {
                // Returns the first table of the result, with the user's folders sorted by
                // pastaid, then pastapaiid, then nome.
                string query = $"SELECT * FROM {Schema}cbpastasusuario WHERE usuarioid = {usuario.UsuarioID} ORDER BY pastaid, pastapaiid, nome";
                return Helper.DataAdapter(query, true).Tables[0];
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        #endregion
    }
}
