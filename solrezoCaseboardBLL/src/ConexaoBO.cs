/*
 * Checks database connections and reads data through DBHelper, which is built from a Conexao for
 * each call. The checks cover whether a connection opens, whether named tables or columns exist,
 * and whether the license tables or the full set of system tables are present. Catalog SQL is
 * chosen by provider, and quoted literals go through Escapar. One Oracle lookup returns a row, by
 * ROWID, as a JSON object whose keys are the lowercased column names.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Runtime.CompilerServices;
using System.Configuration;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Stateless static helpers. No DBHelper is kept between calls.
    /// </summary>
    public class ConexaoBO
    {
        /// <summary>
        /// Any exception is shown to the user in a message box, and the method then returns false,
        /// so callers only see success or failure.
        /// </summary>
        public static bool TestarConexao(Conexao conexao)
        {
            try
            {
                return new DBHelper(conexao).TesteConexao();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns null when no row matches. Otherwise it returns {"tabela": resourceName, "data":
        /// {...}}. The schema text is placed directly before resourceName with nothing added
        /// between them. Exceptions are rethrown unchanged.
        /// </summary>
        public static JObject GetRowByRowIDOracle(string rowID, string resourceName, Conexao conexao)
        {
            JObject updatedObj = new JObject();
            try
            {
                DBHelper dbHelper = new(conexao);

                var text = $"SELECT * FROM {conexao.GetSchema()}{resourceName} WHERE ROWID = '{Escapar(rowID)}'";

                var dt = dbHelper.DataAdapter(text).Tables[0];

                if (dt.Rows.Count == 0)
                {
                    return null;
                }

                updatedObj["tabela"] = resourceName;
                updatedObj["data"] = MontarJObjectDeResposta(dt);
                return updatedObj;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads only the first row, so the caller must ensure the table has at least one. Each
        /// value becomes its ToString() text, and DBNull becomes JSON null. For example, a column
        /// NOME holding 'Ana' gives "nome": "Ana".
        /// </summary>
        private static JObject MontarJObjectDeResposta(DataTable dt)
        {
            JObject json = new JObject();
            foreach (DataColumn dc in dt.Columns)
            {
                json[dc.ColumnName.ToLower()] = dt.Rows[0].IsNull(dc.ColumnName) ? null : dt.Rows[0][dc.ColumnName].ToString();
            }

            return json;
        }

        /// <summary>
        /// The four tables are checked in order, and the first missing one returns false without
        /// running further queries. Any exception, including a failed connection, also returns
        /// false rather than propagating.
        /// </summary>
        public static bool ValidarConexaoDeLicencas(Conexao conexaoLicencas)
        {
            try
            {
                DBHelper helper = new(conexaoLicencas);

                var defaultSchema = conexaoLicencas.GetSchemaPadraoDoBanco();

                if (!VerificarSeTabelaExiste("validation", defaultSchema, helper))
                    return false;
                if (!VerificarSeTabelaExiste("definition", defaultSchema, helper))
                    return false;
                if (!VerificarSeTabelaExiste("location", defaultSchema, helper))
                    return false;
                if (!VerificarSeTabelaExiste("value", defaultSchema, helper))
                    return false;

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// For Oracle, both names are uppercased before matching ALL_TABLES, because Oracle stores
        /// unquoted identifiers in uppercase. The other providers compare the names exactly as
        /// passed. A match on one or more rows means the table exists.
        /// </summary>
        private static bool VerificarSeTabelaExiste(string nomeTabela, string schema, DBHelper helper)
        {
            string sql = String.Empty;
            switch (helper.Provider)
            {
                case BancoDeDados.Oracle:
                    sql = $"SELECT * FROM ALL_TABLES WHERE TABLE_NAME = '{Escapar(nomeTabela.ToUpper())}' AND OWNER = '{Escapar(schema.ToUpper())}'";
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.Postgre:
                case BancoDeDados.MySQL:
                case BancoDeDados.Firebird:
                    sql = $"SELECT * FROM INFORMATION_SCHEMA.tables WHERE TABLE_SCHEMA = '{Escapar(schema)}' AND TABLE_NAME = '{Escapar(nomeTabela)}'";
                    break;
            }

            var dt = helper.DataAdapter(sql).Tables[0];

            if (dt.Rows.Count.Equals(0))
                return false;

            return true;
        }

        /// <summary>
        /// Returns null for a null conexao instead of throwing, so callers must check the result.
        /// Otherwise it builds the helper from the connection string and Tipo rather than from the
        /// Conexao itself.
        /// </summary>
        public static DBHelper VerificaTipoDB(Conexao conexao)
        {
            DBHelper helper = null;
            if (conexao == null)
            {
                return helper;
            }
            else
            {
                helper = new DBHelper(conexao.ConnectionString, conexao.Tipo);
            }
            return helper;
        }

        /// <summary>
        /// Uses INFORMATION_SCHEMA for every provider, with no switch on provider. Exceptions from
        /// the query are not caught here.
        /// </summary>
        public static bool VerificaSeColunaExiste(string nomeTabela, string nomeColuna, Conexao conexao)
        {
            DBHelper helper = new(conexao);

            var sql = $"SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = '{Escapar(conexao.GetSchemaPadraoDoBanco())}' AND TABLE_NAME = '{Escapar(nomeTabela)}' AND COLUMN_NAME = '{Escapar(nomeColuna)}'";


            var dt = helper.DataAdapter(sql).Tables[0];

            if (dt.Rows.Count == 0)
                return false;
                
            return true;

        }

        /// <summary>
        /// For MySQL, SHOW TABLES applies LIKE to the escaped name. Any '_' or '%' in nomeTabela
        /// therefore acts as a wildcard.
        /// </summary>
        public static bool VerificaSeTabelaExiste(string nomeTabela, Conexao conexao)
        {
            DBHelper helper = new(conexao);

            var sql = String.Empty;

            switch (helper.Provider)
            {
                case BancoDeDados.Oracle:
                    sql = $"SELECT * FROM ALL_TABLES WHERE OWNER = '{Escapar(conexao.Schema.ToUpper())}' AND TABLE_NAME = '{Escapar(nomeTabela.ToUpper())}'";
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.Postgre:
                case BancoDeDados.Firebird:
                    sql = $"SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = '{Escapar(conexao.GetSchemaPadraoDoBanco())}' AND TABLE_NAME = '{Escapar(nomeTabela)}'";
                    break;
                case BancoDeDados.MySQL:
                    sql = $"SHOW TABLES IN {conexao.BancoDeDados} LIKE '{Escapar(nomeTabela)}'";
                    break;
            }

            var dt = helper.DataAdapter(sql).Tables[0];

            if (dt.Rows.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Succeeds only when the count of matching tables equals the number of tabelasSistema
        /// members. A null conexao returns false before any helper is created.
        /// </summary>
        public static bool VerificaSeTabelasCBExistem(Conexao conexao)
        {
            if (conexao == null)
            {
                return false;
            }

            DBHelper helper = new(conexao);

            // Counts below this threshold are treated as "no system tables" rather than as an
            // outdated structure.
            int qtdTabelasMinimasSistemas = 48;
            int qtdTotalTabelesSistemas = Enum.GetValues(typeof(tabelasSistema)).Length;
            try
            {
                int quantidadeRows = 0;
                // Each name is wrapped in single quotes. The collection's ToString joins them with
                // commas, which yields the text for an SQL IN list such as
                // 'cbalerta','cbalertadefinicao',...
                CommaDelimitedStringCollection listaTabelas = new CommaDelimitedStringCollection();
                foreach (var nomeTabela in Enum.GetValues(typeof(tabelasSistema)))
                {
                    listaTabelas.Add("'" + nomeTabela.ToString() + "'");
                }

                switch (conexao.Tipo)
                {
                    case BancoDeDados.Oracle:
                        // Names are uppercased to match Oracle's stored identifiers. The owner
                        // comes from conexao.Schema as given.
                        string sqlOracle = "Select Count(*) from ALL_TABLES where TABLE_NAME in (" + listaTabelas.ToString().ToUpper() + ") AND OWNER = '" + conexao.Schema + "'";
                        quantidadeRows = Convert.ToInt32(helper.ExecuteScalar(sqlOracle));
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.Firebird:
                    case BancoDeDados.MySQL:
                        string sqlSqlServer = "select Count(*) from INFORMATION_SCHEMA.Tables where TABLE_NAME in (" + listaTabelas.ToString() + ") AND TABLE_SCHEMA = '" + conexao.GetSchemaPadraoDoBanco() + "'";
                        quantidadeRows = Convert.ToInt32(helper.ExecuteScalar(sqlSqlServer));
                        break;
                    case BancoDeDados.Postgre:
                        // Lowercases the names and counts only ordinary tables (relkind 'r'). The
                        // query is not filtered by schema, so matches in any schema are counted.
                        string sqlPostgre = "select count(relname) from pg_class where relname in (" + listaTabelas.ToString().ToLower() + ") and relkind='r'; ";
                        quantidadeRows = Convert.ToInt32(helper.ExecuteScalar(sqlPostgre));
                        break;
                }

                // There are 76 enum members. A count of 76 returns true. A count of 30 returns
                // false. A count of 60 reaches the throw, but this method's own catch handles it:
                // the message is written to the console and the method returns false.
                if (quantidadeRows != qtdTotalTabelesSistemas)
                {
                    if (quantidadeRows >= qtdTabelasMinimasSistemas)
                    {
                        // The exception text comes from Lang.Message with this key. Here it only
                        // reaches the console line in the catch below.
                        throw new Exception(_solrezo.Languages.Lang.Message("A_base_de_inteligencia_conectada_possui_uma_estrutura_de_versao_anterior_da_aplicacao_ou_invalida_para_o_Caseboard_81_Por_favor_corriga_a_estrutura_da_base_pelo_Caseboard_Designer_ou_conecte_em_uma_base_de_inteligencia_valida_para_o_Caseboard_81"));
                    }

                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(Languages.Lang.Message("Metodo_VerificaSeTabelasExistem") + " | " + e.Message);
                return false;
            }
            finally
            {
                if (helper != null)
                    helper.ConexaoFechar();
            }
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its SQL string literal, for example O'Neil
        /// becomes O''Neil. Null is passed through as null.
        /// </summary>
        private static string Escapar(string valor)
        {
            return valor?.Replace("'", "''");
        }
    }

    /// <summary>
    /// The analysis database's own tables, named as the SQL of the DAL names them; VerificaSeTabelasCBExistem counts them.
    /// </summary>
    public enum tabelasSistema
    {
        /// <summary>
        /// Adding or removing a member changes the exact total that VerificaSeTabelasCBExistem
        /// requires. The names are written in lowercase and uppercased or lowercased per provider.
        /// </summary>
        cbalerta,
        cbalertadefinicao,
        cbanexos,
        cbarquivo,
        cbbasesintegradas,
        cbboard,
        cbbuscavisualproxy,
        cbconjunto,
        cbconjunto_entidade,
        cbconjunto_ligacao,
        cbdigital,
        cbdigital_templates,
        cbdocs_node,
        cbdocs_workflow,
        cbentidades,
        cbequipe_workflow,
        cbfaces,
        cbfotoface,
        cbgrafico,
        cbgrupo,
        cbgrupo_usuario,
        cbintegrantes_workflow,
        cbleitura,
        cbligacoes,
        cblink,
        cblog,
        cblogerro,
        cbmapa,
        cbmodelo,
        cbnode_workflow,
        cbobjeto,
        cboperacoes_pastas,
        cboperacoestel_casorelacionado,
        cboperacoestel_entidadesimportadas,
        cboperacoestel_envolvimento,
        cboperacoestel_ligacoesimportadas,
        cboperacoestel_pastas,
        cboperacoestel_relacaoenvolvimento,
        cboperacoestel_relacoesenvolvimento,
        cboperacoestel_relacoespasta,
        cboperacoestel_status,
        cbparametros,
        cbparceiros,
        cbpastasusuario,
        cbpesquisavisual,
        cbpesquisavisualpontuada,
        cbproxyws,
        cbrelacaorequisicoes,
        cbrequisicoes,
        cbrespostas,
        cbsegmentacaoarquivo,
        cbsegmentacaoentidade,
        cbsegmentacaoligacao,
        cbsegmentacaoobjeto,
        cbusuario,
        cbusuario_ad,
        cbusuarios,
        cbwebservice,
        cbworkflow,
        cbworkflow_arquivo,
        cbworkflow_comentarios,
        cbworkflow_conclusaoequipe,
        cbworkflow_entidadearquivo,
        cbworkflow_envolvimento,
        cbworkflow_fluxocaso,
        cbworkflow_log_tarefas,
        cbworkflow_mensagem,
        cbworkflow_node_sequencia,
        cbworkflow_notificacao,
        cbworkflow_pastas,
        cbworkflow_processos,
        cbworkflow_selecao_gateway,
        cbworkflow_solicitacoes,
        cbworkflow_statuscaso,
        cbworkflow_tarefa_documentos,
        cbworkflow_tarefausuario
    }
}
