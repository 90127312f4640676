/*
 * Stores and reads fingerprint records through a DBHelper, writing each fingerprint as a template
 * row plus a row that links it to an object. Inserir builds provider-specific SQL for Oracle,
 * PostgreSQL, SQL Server, Azure SQL and MySQL. It takes the generated id of the template insert as
 * the template reference of the second insert, and stores that insert's own id in digital.ID.
 * Reads leave out objects hidden from the user's groups through a subquery built once in the
 * constructor, and table names are prefixed with the schema from the connection.
 */
using System;
using System.Collections.Generic;
using _solrezo.Caseboard.Entities;
using System.Data;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace _solrezo.Caseboard.DAL
{
    public class DigitalDAL
    {
        private bool disposedValue;
        private Conexao ConexaoAnalise { get; set; }
        private string Schema { get; set; }
        private DBHelper Helper { get; set; }
        /// <summary>
        /// Subquery of entity ids marked naovisualizar for any of the user's groups; GetDigitais
        /// excludes these ids.
        /// </summary>
        string ScriptSegmentacaoEntidade { get; set; }
        /// <summary>
        /// Reuses the caller's helper, so its open connection and any transaction are shared with
        /// this class.
        /// </summary>
        public DigitalDAL(Usuario usuario, DBHelper dbHelper)
        {
            Helper = dbHelper;
            if (Helper == null)
                throw new Exception(Lang.Message("Nenhuma_conexao_com_banco_de_dados_ativa"));
            ConexaoAnalise = Helper.Conexao;
            Schema = ConexaoAnalise.GetSchema();
            // Group ids are joined into the IN list, so groups 3 and 7 give "grupoid IN (3,7)";
            // the boolean literal comes from BancoDeDadosHelper for the connection type.
            ScriptSegmentacaoEntidade = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                $"WHERE grupoid IN ({String.Join(",", usuario.GruposUsuarioPertence)}) " +
                $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, true)}";
        }

        /// <summary>
        /// Creates its own DBHelper, with no cancellation token.
        /// </summary>
        public DigitalDAL(Usuario usuario, Conexao conexao)
        {
            ConexaoAnalise = conexao;
            Helper = new DBHelper(conexao);
            if (Helper == null)
                throw new Exception(Lang.Message("Nenhuma_conexao_com_banco_de_dados_ativa"));
            Schema = conexao.GetSchema();
            ScriptSegmentacaoEntidade = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                $"WHERE grupoid IN ({String.Join(",", usuario.GruposUsuarioPertence)}) " +
                $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, true)}";
        }

        /// <summary>
        /// fecharConexao defaults to false so both inserts share one open connection; for providers
        /// outside the switches neither insert runs and digital.ID is left unchanged.
        /// </summary>
        public void Inserir(Digital digital, Usuario usuario, bool fecharConexao = false)
        {
            try
            {
                string script = String.Empty;
                List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();
                // Creation time is taken from the local clock.
                parametros.Add(new DBHelper.Parametro("pdatacriacao", DateTime.Now));
                parametros.Add(new DBHelper.Parametro("pusuarioidcriacao", usuario.UsuarioID));
                parametros.Add(new DBHelper.Parametro("pimagem", digital.Imagem));
                parametros.Add(new DBHelper.Parametro("pnomearquivo", digital.NomeArquivo));
                parametros.Add(new DBHelper.Parametro("pcaminhocompleto", digital.CaminhoCompletoArquivo));
                parametros.Add(new DBHelper.Parametro("ptemplate", digital.Template));

                int resultadoLastInsertId = 0;

                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // The Oracle text is uppercased and TrataComandoSql then turns each @ into
                        // :, so @pdatacriacao reaches the database as :PDATACRIACAO; the RETURNING
                        // clause already uses :.
                        script = $"INSERT INTO {Schema}cbdigital_templates (datacriacao, usuarioidcriacao, imagem, nomearquivo, caminhocompleto, template) VALUES (@pdatacriacao, @pusuarioidcriacao, @pimagem, @pnomearquivo, @pcaminhocompleto, @ptemplate)";
                        parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, System.Data.ParameterDirection.Output));
                        script += $" RETURNING ID INTO :pIDRetorno";
                        Helper.ExecuteNonQuery(script.ToUpper(), parametros, fecharConexao);
                        // The generated id is read from the output parameter of the command the
                        // helper kept in cmd.
                        resultadoLastInsertId = Convert.ToInt32(Helper.cmd.Parameters["pIDRetorno"].Value);
                        Helper.cmd.Dispose();

                        break;
                    case BancoDeDados.Postgre:
                        // TrataComandoSql turns these : placeholders into @ for PostgreSQL, and
                        // the RETURNING clause makes ExecuteScalar yield the new id.
                        script = $"INSERT INTO {Schema}cbdigital_templates (datacriacao, usuarioidcriacao, imagem, nomearquivo, caminhocompleto, template) VALUES (:pdatacriacao, :pusuarioidcriacao, :pimagem, :pnomearquivo, :pcaminhocompleto, :ptemplate)";
                        script += " returning id";
                        resultadoLastInsertId = System.Convert.ToInt32(Helper.ExecuteScalar(script, parametros, fecharConexao));
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.AzureSQL:
                        script = $"INSERT INTO {Schema}cbdigital_templates (datacriacao, usuarioidcriacao, imagem, nomearquivo, caminhocompleto, template) ";
                        script += $" VALUES (@pdatacriacao, @pusuarioidcriacao, @pimagem, @pnomearquivo, @pcaminhocompleto, @ptemplate)";
                        // @@IDENTITY keeps its @ characters because the SQL Server rewrite only
                        // replaces :.
                        script += Helper.Provider == BancoDeDados.MySQL ? "; SELECT LAST_INSERT_ID();" : " SELECT @@IDENTITY";
                        resultadoLastInsertId = System.Convert.ToInt32(Helper.ExecuteScalar(script, parametros, fecharConexao));
                        break;
                }

                //Inserir a digital na tabela CBDIGITAL
                script = $"INSERT INTO {Schema}cbdigital (idtemplate, idobjeto, nomeatributo, tipoobjeto, imagem) VALUES (:pidtemplate, :pidobjeto, :pnomeatributo, :ptipoobjeto, :pimagem)";
                parametros = new List<DBHelper.Parametro>();
                // The template's generated id links this row to its template; it stays 0 when the
                // first switch set nothing.
                parametros.Add(new DBHelper.Parametro("pidtemplate", resultadoLastInsertId));
                parametros.Add(new DBHelper.Parametro("pidobjeto", digital.ObjetoID));
                parametros.Add(new DBHelper.Parametro("pnomeatributo", digital.NomeAtributo));
                // The enum is stored as its integer value.
                parametros.Add(new DBHelper.Parametro("ptipoobjeto", (int)digital.TipoObjeto));
                parametros.Add(new DBHelper.Parametro("pimagem", digital.Imagem));

                // Same id retrieval per provider as above, now stored on the entity; the :
                // placeholders become @ for SQL Server, PostgreSQL, MySQL and Azure SQL, and stay
                // : for Oracle after uppercasing.
                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        parametros.Add(new DBHelper.Parametro("pIDRetorno", 0, System.Data.ParameterDirection.Output));
                        script += $" RETURNING ID INTO :pIDRetorno";
                        Helper.ExecuteNonQuery(script.ToUpper(), parametros, fecharConexao);
                        digital.ID = Convert.ToInt32(Helper.cmd.Parameters["pIDRetorno"].Value);
                        Helper.cmd.Dispose();
                        break;
                    case BancoDeDados.Postgre:
                        script += " returning id";
                        digital.ID = Convert.ToInt32(Helper.ExecuteScalar(script, parametros, fecharConexao));
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.AzureSQL:
                        script += " SELECT @@IDENTITY";
                        digital.ID = Convert.ToInt32(Helper.ExecuteScalar(script, parametros, fecharConexao));
                        break;
                    case BancoDeDados.MySQL:
                        script += "; SELECT LAST_INSERT_ID();";
                        digital.ID = System.Convert.ToInt32(Helper.ExecuteScalar(script, parametros, fecharConexao));
                        break;
                }
            }
            catch
            {
                throw;
            }

        }

        public DataTable GetDigitais()
        {
            try
            {
                // Comma join pairing each linked row with its template, minus the objects returned
                // by the segmentation subquery.
                string script = $"SELECT a.datacriacao, a.usuarioidcriacao, a.dataalteracao, a.usuarioidalteracao, a.imagem, a.nomearquivo, a.caminhocompleto, a.template, " +
                    $"b.idobjeto, b.id, b.nomeatributo, b.tipoobjeto FROM {Schema}cbdigital_templates a, {Schema}cbdigital b " +
                    $"WHERE b.idtemplate = a.id " +
                    $"and b.idobjeto NOT IN ({ScriptSegmentacaoEntidade})";

                // With no parameters the SQL is not rewritten; the helper closes the connection
                // afterwards unless a transaction is active, and only the first result table is
                // returned.
                return(Helper.DataAdapter(script).Tables[0]);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Total of fingerprint templates stored in the base.
        /// </summary>
        public int GetQuantidadeDigitaisNoBanco()
        {
            // Unlike GetDigitais, the count ignores group segmentation, and ExecuteScalar closes
            // the connection unless a transaction is active.
            return Convert.ToInt32(Helper.ExecuteScalar($"SELECT COUNT(*) FROM {Schema}cbdigital_templates"));
        }
    }
}
