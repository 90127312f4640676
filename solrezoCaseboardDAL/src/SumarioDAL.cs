/*
 * Counts entity and link rows per table in an analysis database, leaving out rows hidden from the
 * user's groups, and returns the counts as a DataSet. The result holds two tables, "Entidades" and
 * "Ligacoes", each with the columns nometabela and cnt. The constructor that takes a DBHelper and
 * a Usuario builds the segmentation subqueries; the one that takes a ConexaoCaseboard leaves them
 * unset. GetQuantidades(Usuario) rebuilds those subqueries and groups over cbentidades and
 * cbligacoes. GetQuantidades(Modelo) counts each model table using the subqueries already stored,
 * so they must be set before it is called. Both overloads close the helper's connection in
 * finally, whether they succeed or fail.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Data;
using System.Data.Common;

namespace _solrezo.Caseboard.DAL
{
    public class SumarioDAL
    {
        /// <summary>
        /// Runs every query here; its connection is closed at the end of each GetQuantidades call.
        /// </summary>
        public DBHelper DalHelper;
        public ConexaoCaseboard Conexao { get; set; }
        public Conexao ConexaoAnalise { get; set; }

        /// <summary>
        /// Placed directly in front of table names, with no separator added here.
        /// </summary>
        public string Schema { get; set; }
        /// <summary>
        /// Subqueries that list the ids of entities and links marked naovisualizar for any of the
        /// user's groups; they feed the NOT IN filters.
        /// </summary>
        public string ScriptSegmentacaoEntidades { get; set; }
        public string ScriptSegmentacaoLigacoes { get; set; }

        /// <summary>
        /// Leaves both segmentation scripts unset.
        /// </summary>
        public SumarioDAL(ConexaoCaseboard conexao)
        {
            Conexao = conexao;
            ConexaoAnalise = conexao.ConexaoServidorAnalise;
            DalHelper = new DBHelper(conexao.ConexaoServidorAnalise);
            Schema = conexao.ConexaoServidorAnalise.GetSchema();
        }

        public SumarioDAL(DBHelper helper, Usuario usuario)
        {
            DalHelper = helper;
            ConexaoAnalise = helper.Conexao;
            Schema = helper.Conexao.GetSchema();

            // Group ids joined by commas, e.g. groups 3 and 7 give "3,7" and so "grupoid IN
            // (3,7)"; an empty group list gives "IN ()".
            var grupos = String.Join(",", usuario.GruposUsuarioPertence);

            // naovisualizar is compared with the provider-specific "yes" literal that
            // RetornaValorSimNao returns for ConexaoAnalise.Tipo.
            ScriptSegmentacaoEntidades = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade WHERE grupoid IN ({grupos}) " +
                                         $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorSimNao(ConexaoAnalise.Tipo, true)}";
            ScriptSegmentacaoLigacoes = $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao WHERE grupoid IN ({grupos}) " +
                                        $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorSimNao(ConexaoAnalise.Tipo, true)}";
        }

        public DataSet GetQuantidades(Usuario usuario)
        {
            try
            {
                // Overwrites the scripts built by the constructor, so a later
                // GetQuantidades(Modelo) call filters by this user's groups.
                var grupos = String.Join(",", usuario.GruposUsuarioPertence);

                ScriptSegmentacaoEntidades = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade WHERE grupoid IN ({grupos}) " +
                                             $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorSimNao(ConexaoAnalise.Tipo, true)}";
                ScriptSegmentacaoLigacoes = $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao WHERE grupoid IN ({grupos}) " +
                                            $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorSimNao(ConexaoAnalise.Tipo, true)}";

                var script = $"SELECT count(*) as cnt, nometabela " +
                             $"FROM {Schema}cbentidades " +
                             $"WHERE id NOT IN({ScriptSegmentacaoEntidades}) " +
                             $"GROUP BY nometabela ORDER BY nometabela";

                // A link is dropped if it is hidden itself or if either of its endpoint entities
                // is hidden.
                var scriptLigacoes = $"SELECT count(*) as cnt, nometabela " +
                                     $"FROM {Schema}cbligacoes " +
                                     $"WHERE id NOT IN ({ScriptSegmentacaoLigacoes}) " +
                                     $"AND entidadeaid NOT IN ({ScriptSegmentacaoEntidades}) " +
                                     $"AND entidadebid NOT IN ({ScriptSegmentacaoEntidades}) " +
                                     $"GROUP BY nometabela ORDER BY nometabela";

                var ds = new DataSet();

                // The adapter result belongs to its own DataSet, and a DataTable can belong to
                // only one, so a Copy is added.
                var dtEnt = DalHelper.DataAdapter(script, false).Tables[0];
                dtEnt.TableName = "Entidades";
                ds.Tables.Add(dtEnt.Copy());

                var dtLig = DalHelper.DataAdapter(scriptLigacoes, false).Tables[0];
                dtLig.TableName = "Ligacoes";
                ds.Tables.Add(dtLig.Copy());

                return ds;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on success and on failure, leaving the connection closed.
                if (DalHelper.ConexaoStatus == ConnectionState.Open)
                {
                    DalHelper.ConexaoFechar();
                }
            }
        }

        /// <summary>
        /// Builds the same two-table shape from the model, running one count query for each entity
        /// table and each link table.
        /// </summary>
        public DataSet GetQuantidades(Modelo modelo)
        {
            try
            {
                var ds = new DataSet();

                var dtEnt = new DataTable();
                dtEnt.TableName = "Entidades";

                var dtLig = new DataTable();
                dtLig.TableName = "Ligacoes";

                var dcChaveEnt = new DataColumn();
                dcChaveEnt.DataType = Type.GetType("System.String");
                dcChaveEnt.ColumnName = "nometabela";
                dtEnt.Columns.Add(dcChaveEnt);

                var dcChaveLig = new DataColumn();
                dcChaveLig.DataType = Type.GetType("System.String");
                dcChaveLig.ColumnName = "nometabela";
                dtLig.Columns.Add(dcChaveLig);

                var dcCnt = new DataColumn();
                dcCnt.DataType = Type.GetType("System.Int32");
                dcCnt.ColumnName = "cnt";
                dtEnt.Columns.Add(dcCnt);

                var dcCntLig = new DataColumn();
                dcCntLig.DataType = Type.GetType("System.Int32");
                dcCntLig.ColumnName = "cnt";
                dtLig.Columns.Add(dcCntLig);

                foreach (EntidadeModelo e in modelo.Entidades)
                {
                    var dr = dtEnt.NewRow();
                    dr["nometabela"] = e.NomeTabelaBanco;

                    var nomeTabela = e.NomeTabelaBanco;

                    // Oracle limits identifiers to 30 characters, so a 35-character name is
                    // queried by its first 30 characters; nometabela keeps the full name.
                    if (DalHelper.Provider == BancoDeDados.Oracle && e.NomeTabelaBanco.Length > 30)
                    {
                        nomeTabela = e.NomeTabelaBanco.Substring(0, 30);
                    }

                    // Relies on ScriptSegmentacaoEntidades having been set earlier.
                    var script = $"SELECT count(*) FROM {Schema}{nomeTabela} " +
                                 $"WHERE id NOT IN ({ScriptSegmentacaoEntidades})";

                    dr["cnt"] = Convert.ToInt32(DalHelper.ExecuteScalar(script, false));
                    dtEnt.Rows.Add(dr);
                }

                // Added directly because this table was created here and belongs to no other
                // DataSet.
                ds.Tables.Add(dtEnt);

                foreach (LigacaoModelo l in modelo.Ligacoes)
                {
                    var dr = dtLig.NewRow();
                    dr["nometabela"] = l.NomeTabelaBanco;

                    var nomeTabela = l.NomeTabelaBanco;
                    if (DalHelper.Provider == BancoDeDados.Oracle && l.NomeTabelaBanco.Length > 30)
                    {
                        nomeTabela = l.NomeTabelaBanco.Substring(0, 30);
                    }

                    // Link tables are filtered only by hidden link ids; unlike the grouped query,
                    // endpoint entities are not checked.
                    var script = $"SELECT count(*) FROM {Schema}{nomeTabela} " +
                                 $"WHERE id NOT IN ({ScriptSegmentacaoLigacoes})";

                    dr["cnt"] = Convert.ToInt32(DalHelper.ExecuteScalar(script, false));
                    dtLig.Rows.Add(dr);
                }

                ds.Tables.Add(dtLig);
                return ds;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (DalHelper.ConexaoStatus == ConnectionState.Open)
                {
                    DalHelper.ConexaoFechar();
                }
            }
        }
    }
}
