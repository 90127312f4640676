/*
 * Reads and writes links between two entities (A and B) in the Caseboard analysis database. Each
 * link lives in two places: a row in the shared cbligacoes table holding its id, model table name,
 * both entity ids and the MD5 of its discriminator text, and a row with the same id in the
 * per-model table named by LigacaoModelo.NomeTabelaBanco. The constructors store a DBHelper and a
 * schema prefix, and build two subquery strings from the user's groups that list hidden link ids
 * and hidden entity ids. Most reads place those subqueries in NOT IN clauses so hidden rows drop
 * out. Creating a link takes two calls in order: InserirNaCBLigacoes fills ligacao.IdBanco, then
 * InserirLigacaoNasTabelasEspecificas writes the model row under that id.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Classe de acesso de dados para manipulação de <see cref="Ligacao">Ligacões</see> no Caseboard.
    /// </summary>
    public class LigacaoDAL : IDisposable
    {
        /// <summary>
        /// Propriedade para manipulação dos dados de conexão do Caseboard
        /// </summary>
        private ConexaoCaseboard Conexoes { get; set; }
        /// <summary>
        /// Analysis-server connection. Every constructor sets it, and several query methods build
        /// their own DBHelper from it instead of reusing Helper.
        /// </summary>
        private Conexao ConexaoAnalise { get; set; }
        /// <summary>
        /// History-server connection. The single-DBHelper constructor leaves it null.
        /// </summary>
        private Conexao ConexaoHistorico { get; set; }
        /// <summary>
        /// Shared helper over the analysis connection, used by most methods. Its Provider chooses
        /// the SQL dialect, and its cmd is read back after Firebird statements that return a value
        /// through an output parameter.
        /// </summary>
        private DBHelper Helper { get; set; }
        /// <summary>
        /// Helper over the history connection. The first and third constructors set it; the
        /// single-DBHelper constructor leaves it null.
        /// </summary>
        private DBHelper HelperHistorico { get; set; }
        /// <summary>
        /// Prefix placed directly before table names with no separator added. Several methods
        /// instead build a local schema from Conexao.Schema plus a dot.
        /// </summary>
        private string Schema { get; set; }
        private string SchemaHistorico { get; set; }
        /// <summary>
        /// SQL text selecting the ids of entities that any of the user's groups marks
        /// naovisualizar. It is embedded inside NOT IN (...) wherever links touching hidden
        /// entities must be left out.
        /// </summary>
        private string ScriptSegmentacaoEntidade { get; set; }
        /// <summary>
        /// Same as the entity script but over cbsegmentacaoligacao, giving the ids of links hidden
        /// from any of the user's groups.
        /// </summary>
        private string ScriptSegmentacaoLigacao { get; set; }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="conexoes">Parâmetro do tipo <see cref="ConexaoCaseboard">CONEXÕES</see> do Caseboard</param>
        public LigacaoDAL(ConexaoCaseboard conexoes, Entities.Usuario usuario)
        {
            // Both server connections are required. A missing one throws before any property is
            // assigned, and a null conexoes fails here on member access.
            if (conexoes.ConexaoServidorAnalise == null || conexoes.ConexaoServidorHistorico == null)
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }

            // Only this constructor sets Conexoes, so the methods that read Conexoes (the
            // latitude/longitude search, RecuperaPelosAtributos, MontaScriptSQLBusca and
            // BuscarLigacoesEmComum) work only on instances built here.
            Conexoes = conexoes;
            ConexaoAnalise = conexoes.ConexaoServidorAnalise;
            ConexaoHistorico = conexoes.ConexaoServidorHistorico;

            // Helper gets its own DBHelper over the analysis connection. Closing it through
            // FecharConexao affects only this instance's helper.
            Helper = new DBHelper(ConexaoAnalise);
            Schema = ConexaoAnalise.GetSchema();
            HelperHistorico = new DBHelper(ConexaoHistorico);
            SchemaHistorico = HelperHistorico.Conexao.GetSchema();
            // The "true" literal comes from BancoDeDadosHelper for the connection's database type,
            // so the same script text fits each provider. The group ids are joined with commas
            // inside IN (...).
            ScriptSegmentacaoEntidade = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                                        $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                                        $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Conexao.Tipo, true)}";

            ScriptSegmentacaoLigacao = $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao " +
                                       $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                                       $"and naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Conexao.Tipo, true)}";
        }
        /// <summary>
        /// Reuses the caller's DBHelper, and therefore its connection, instead of creating one.
        /// History properties and Conexoes stay null, so methods reading them need another
        /// constructor.
        /// </summary>
        public LigacaoDAL(DBHelper dbHelper, Entities.Usuario usuario)
        {
            Helper = dbHelper;
            ConexaoAnalise = dbHelper.Conexao;
            Schema = dbHelper.Conexao.GetSchema();
            ScriptSegmentacaoEntidade = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                                        $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                                        $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Conexao.Tipo, true)}";

            ScriptSegmentacaoLigacao = $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao " +
                                        $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                                        $"and naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Conexao.Tipo, true)}";
        }
        /// <summary>
        /// Expects both TipoConexao.Analise and TipoConexao.Historico keys. The dictionary indexer
        /// throws KeyNotFoundException if either is absent. Conexoes stays null here as well.
        /// </summary>
        public LigacaoDAL(Dictionary<TipoConexao, DBHelper> dbHelpers, Entities.Usuario usuario)
        {
            Helper = dbHelpers[TipoConexao.Analise];
            ConexaoAnalise = Helper.Conexao;
            Schema = Helper.Conexao.GetSchema();

            HelperHistorico = dbHelpers[TipoConexao.Historico];
            ConexaoHistorico = HelperHistorico.Conexao;
            SchemaHistorico = HelperHistorico.Conexao.GetSchema();

            ScriptSegmentacaoEntidade = $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                                        $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                                        $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Conexao.Tipo, true)}";

            ScriptSegmentacaoLigacao = $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao " +
                                        $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                                        $"and naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Conexao.Tipo, true)}";
        }

        /// <returns><see cref="Ligacao">Ligacão</see> cadastrada com os mesmos discriminadores da <paramref name="ligacao">informada</paramref>.</returns>
        /// <summary>
        /// Recupera uma ligação cadastrada pelo hash dos discriminadores da <paramref name="ligacao">informada</paramref>.
        /// </summary>
        /// <param name="ligacao">Ligação cujos discriminadores serão buscados.</param>
        /// <param name="HashSomentePelasEntidadeAB">Indica se o hash considera somente as entidades A e B.</param>
        /// <param name="fecharConexao">DB será fechado ao terminar a execução do comando</param>
        public DataTable RecuperaPelosDiscriminadores(Ligacao ligacao, bool HashSomentePelasEntidadeAB = false, bool fecharConexao = false)
        {
            // Without a model there is no table to search, so the result is null rather than an
            // empty table.
            if (ligacao.LigacaoModelo == null)
                return null;

            // The HashSomentePelasEntidadeAB flag only bypasses this guard and the next one. The
            // query below is the same either way and still hashes HashDiscriminadores.
            if (string.IsNullOrEmpty(ligacao.HashDiscriminadores) && !HashSomentePelasEntidadeAB)
                return null;

            // A model with no discriminator attribute cannot produce a meaningful hash, so the
            // lookup is skipped and null is returned.
            if (!ligacao.LigacaoModelo.Atributos.Any(atr => atr.Discriminador) && !HashSomentePelasEntidadeAB)
                return null;

            string sql = string.Empty;
            // Picks the first-row syntax per provider: ROWNUM = 1 for Firebird, TOP 1 shared by
            // MySQL and SqlServer, LIMIT 1 for Postgre and Teradata. Any other provider leaves sql
            // empty.
            switch (Helper.Provider)
            {
                case BancoDeDados.Firebird:
                    // The stored hash is compared with the MD5 of the discriminator text, the same
                    // digest InserirNaCBLigacoes and Alterar write. Matching nometabela too limits
                    // hits to links of this model. Hidden links are excluded.
                    sql = $"SELECT id FROM {Schema}cbligacoes " +
                           $"WHERE hash = '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}' " +
                           $"AND nometabela ='{ligacao.LigacaoModelo.NomeTabelaBanco}' " +
                           $"AND id NOT IN ({ScriptSegmentacaoLigacao}) AND " +
                           $"ROWNUM = 1";
                    break;
                case BancoDeDados.MySQL:
                case BancoDeDados.SqlServer:
                    sql = $"SELECT TOP 1 id FROM {Schema}cbligacoes " +
                            $"WHERE hash = '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}' " +
                            $"AND nometabela ='{ligacao.LigacaoModelo.NomeTabelaBanco}' " +
                            $"AND id NOT IN ({ScriptSegmentacaoLigacao}) ";
                    break;
                case BancoDeDados.Postgre:
                case BancoDeDados.Teradata:
                    sql = $"SELECT id FROM {Schema}cbligacoes " +
                          $"WHERE hash = '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}' " +
                          $"AND nometabela ='{ligacao.LigacaoModelo.NomeTabelaBanco}' " +
                          $"AND id NOT IN ({ScriptSegmentacaoLigacao}) " +
                          $"LIMIT 1";
                    break;
            }

            // Only the id of the first matching row is used. No match returns null.
            var dtBuscaID = Helper.DataAdapter(sql, fecharConexao).Tables[0];
            if (dtBuscaID.Rows.Count == 0)
                return null;

            // Second step: loads the model-table row joined to cbligacoes and to cbentidades
            // twice, once for each endpoint's table name. If either endpoint is hidden, this
            // returns an empty table even though an id was found.
            sql = $"SELECT a.*, b.entidadeaid, b.entidadebid, c.nometabela as tabelaentidadea, d.nometabela as tabelaentidadeb " +
                  $"FROM {Schema}{ligacao.LigacaoModelo.NomeTabelaBanco} a LEFT JOIN {Schema}cbligacoes b ON a.id = b.id " +
                  $"LEFT JOIN {Schema}cbentidades c ON b.entidadeaid = c.id " +
                  $"LEFT JOIN {Schema}cbentidades d ON b.entidadebid = d.id " +
                  $"WHERE a.id = {dtBuscaID.Rows[0]["id"]} " +
                  $"AND b.entidadeaid NOT IN ({ScriptSegmentacaoEntidade}) " +
                  $"AND b.entidadebid NOT IN ({ScriptSegmentacaoEntidade})";

            return Helper.DataAdapter(sql, fecharConexao).Tables[0];
        }

        /// <summary>
        /// Insere uma nova <see cref="Ligacao">ligacão</see> na tabela "CBLIGACOES" e atribui à <paramref name="ligacao"/> o ID gerado.
        /// </summary>
        /// <param name="ligacao">Ligação a ser inserida.</param>
        public void InserirNaCBLigacoes(Ligacao ligacao, Entities.Usuario usuario, bool fecharConexao = false)
        {
            // The catch only rethrows, so exceptions reach the caller unchanged.
            try
            {
                string insertCbLigacoes = string.Empty;
                // Each branch writes the database-generated id into ligacao.IdBanco, which
                // InserirLigacaoNasTabelasEspecificas then uses as the model row's id. A provider
                // outside these cases executes nothing and leaves IdBanco as it was.
                switch (Helper.Provider)
                {
                    case BancoDeDados.Firebird:
                        // Firebird branch: the id comes from the SEQUENCE_CBLIGACOES sequence and
                        // is returned through the RETURNING ... INTO output parameter instead of a
                        // result set.
                        insertCbLigacoes = $"INSERT INTO {Schema}CBLIGACOES (ID, NOMETABELA, ENTIDADEAID, ENTIDADEBID, HASH) " +
                                           $"VALUES ({Schema}SEQUENCE_CBLIGACOES.NextVal, '{ligacao.LigacaoModelo.NomeTabelaBanco}', '{ligacao.EntidadeA.IdBanco}', '{ligacao.EntidadeB.IdBanco}', '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}') " +
                                           $"RETURNING ID INTO :pIDRetorno";
                        // Output parameter seeded with 0. The value after execution is read from
                        // Helper.cmd, so it must be read before another command runs on Helper.
                        List<DBHelper.Parametro> prms = new List<DBHelper.Parametro> { new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output) };
                        Helper.ExecuteNonQuery(insertCbLigacoes, prms, fecharConexao);
                        ligacao.IdBanco = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                        break;
                    case BancoDeDados.SqlServer:
                        // SqlServer sends the INSERT and SELECT @@IDENTITY as one batch, and
                        // ExecuteScalar returns the new identity value.
                        insertCbLigacoes = $"INSERT INTO {Schema}cbligacoes(nometabela, entidadeaid, entidadebid, hash) " +
                                  $"VALUES ('{ligacao.LigacaoModelo.NomeTabelaBanco}', {ligacao.EntidadeA.IdBanco}, {ligacao.EntidadeB.IdBanco}, '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}')" +
                                  $" SELECT @@IDENTITY";
                        ligacao.IdBanco = Convert.ToInt32(Helper.ExecuteScalar(insertCbLigacoes, fecharConexao));
                        break;
                    case BancoDeDados.Teradata:
                    case BancoDeDados.MySQL:
                        // Teradata and MySQL share this branch: the INSERT is followed by SELECT
                        // LAST_INSERT_ID() in the same command text, and its scalar is the new id.
                        insertCbLigacoes = $"INSERT INTO {Schema}cbligacoes(nometabela, entidadeaid, entidadebid, hash) " +
                                     $"VALUES ('{ligacao.LigacaoModelo.NomeTabelaBanco}', {ligacao.EntidadeA.IdBanco}, {ligacao.EntidadeB.IdBanco}, '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}');" +
                                     $" SELECT LAST_INSERT_ID();";
                        ligacao.IdBanco = Convert.ToInt32(Helper.ExecuteScalar(insertCbLigacoes, fecharConexao));
                        break;
                    case BancoDeDados.Postgre:
                        // Postgre appends RETURNING id, so the INSERT itself yields the new id as
                        // a scalar.
                        insertCbLigacoes = $"INSERT INTO {Schema}cbligacoes(nometabela, entidadeaid, entidadebid, hash) " +
                                          $"VALUES ('{ligacao.LigacaoModelo.NomeTabelaBanco}', {ligacao.EntidadeA.IdBanco}, {ligacao.EntidadeB.IdBanco}, '{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}') " +
                                          $"returning id";
                        ligacao.IdBanco = Convert.ToInt32(Helper.ExecuteScalar(insertCbLigacoes, fecharConexao));
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Insere uma nova <see cref="Ligacao">ligacão</see> na tabela específica indicada pelo modelo da <paramref name="ligacao"/>
        /// </summary>
        /// <param name="ligacao">Ligação a ser inserida.</param>
        /// <param name="ferramenta">Ferramenta</param>
        /// <param name="ipMaquina">IP da estação</param>
        /// <param name="usuario">Usuário atualmente logado no sistema</param>
        public void InserirLigacaoNasTabelasEspecificas(Ligacao ligacao, Ferramenta ferramenta, string ipMaquina, Entities.Usuario usuario, bool fecharConexao = false)
        {
            // The audit log goes through the same Helper, so audit rows use this instance's
            // connection.
            LogDAL logDAL = new LogDAL(Helper);
            try
            {
                var insert = string.Empty;
                // A model without a table name inserts nothing and writes no audit entry.
                if (!String.IsNullOrEmpty(ligacao.LigacaoModelo.NomeTabelaBanco))
                {
                    insert = String.Empty;
                    List<DBHelper.Parametro> prms = new List<DBHelper.Parametro>();

                    (insert, prms) = MontaScriptSQLInserirNovaLigacao(ligacao, ConexaoAnalise);
                    // Runs the parameterised INSERT, then records a success audit entry keyed by
                    // ligacao.IdBanco.
                    Helper.ExecuteNonQuery(insert, prms, fecharConexao);
                    logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, ligacao.IdBanco, Lang.Label("Ligacao"), Lang.Label("Inserir"), Lang.Message("Inserir_Ligacao"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", fecharConexao);
                }
            }
            catch (Exception exe)
            {
                // On failure an error audit entry carrying the message is written first. The
                // method then throws a new plain Exception with only that message, so the original
                // exception type and stack trace do not reach the caller.
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, ligacao.IdBanco, Lang.Label("Ligacao"), Lang.Label("Inserir"), Lang.Message("Inserir_Ligacao"), Convert.ToInt32(ferramenta), Lang.Label("Erro"), ipMaquina, exe.Message, fecharConexao);
                throw new Exception(exe.Message);
            }
        }
        /// <summary>
        /// Monta o comando de inserção da ligação na sua tabela específica.
        /// </summary>
        /// <param name="ligacao">Ligação a ser inserida.</param>
        /// <param name="conexao">Conexão em uso.</param>
        /// <returns>Retorna script de comando SQL para ser usado do tipo insert</returns>
        private (string insert, List<DBHelper.Parametro> prms) MontaScriptSQLInserirNovaLigacao(Ligacao ligacao, Conexao conexao)
        {
            // fields and values grow in step, so column n matches placeholder n. Each parameter is
            // named like its column, and placeholders use the ":name" form.
            List<string> fields = new List<string>();
            List<string> values = new List<string>();
            List<DBHelper.Parametro> prms = new List<DBHelper.Parametro>();// params

            // The attribute JSON is expected to hold an "AtributosEspecificos" object whose keys
            // are attribute names.
            var jAtributos = ligacao.GetJAtributos();

            // The id column always comes first and takes ligacao.IdBanco, so this must run after
            // InserirNaCBLigacoes has filled it.
            fields.Add("id");
            values.Add(":id");
            prms.Add(new DBHelper.Parametro("id", ligacao.IdBanco));

            // One options object is reused for every attribute. AtributoModelo and
            // RetornarComoString are changed per iteration rather than rebuilt.
            var getValueParams = new AtributoHelperGetParametros()
            {
                AplicarMascara = false,
                RetornarComoString = false
            };

            // The cast requires "AtributosEspecificos" to be a JSON object. Any other token type
            // throws InvalidCastException.
            foreach (var jAtributoEspecifico in (JObject)jAtributos["AtributosEspecificos"])
            {
                // JSON keys without a model attribute of the same name are skipped, so they never
                // become columns.
                var atributoModelo = ligacao.LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == jAtributoEspecifico.Key);

                if (atributoModelo != null)
                {
                    getValueParams.AtributoModelo = atributoModelo;
                    object conteudo = null;
                    switch (atributoModelo.Tipo)
                    {
                        // Photo, fingerprint and file attributes are read as text and stored as
                        // their UTF-8 bytes. RetornarComoString is turned back off so later
                        // attributes get typed values. If the value comes back null, ToString
                        // throws here.
                        case TipoDeDado.FotoIdentificacao:
                        case TipoDeDado.Digital:
                        case TipoDeDado.Arquivo:
                            getValueParams.RetornarComoString = true;
                            conteudo = System.Text.Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, getValueParams).ToString());
                            getValueParams.RetornarComoString = false;
                            break;
                        default:
                            conteudo = AtributoHelper.GetValorAtributo(jAtributos, getValueParams);
                            break;
                    }

                    // Attributes whose value is null are left out of the column list entirely, so
                    // the INSERT does not name those columns.
                    if (conteudo != null)
                    {
                        prms.Add(new DBHelper.Parametro(atributoModelo.Nome, conteudo));
                        fields.Add(atributoModelo.Nome);
                        values.Add(":" + atributoModelo.Nome);
                    }
                }
            }

            // Appends the standard link attributes from AtributoHelper after the specific ones,
            // under the same rule that null values are skipped.
            foreach (var atributoModelo in AtributoHelper.GetAtributosPadraoLigacao(true, false))
            {
                getValueParams.AtributoModelo = atributoModelo;
                object conteudo = AtributoHelper.GetValorAtributo(jAtributos, getValueParams);

                if (conteudo != null)
                {
                    prms.Add(new DBHelper.Parametro(atributoModelo.Nome, conteudo));
                    fields.Add(atributoModelo.Nome);
                    values.Add(":" + atributoModelo.Nome);
                }
            }

            // direcao is always the last column, taken from ligacao.Direcao.
            fields.Add("direcao");
            values.Add(":direcao");
            prms.Add(new DBHelper.Parametro("direcao", ligacao.Direcao));

            // Example: with id, nome and direcao collected, this yields "INSERT INTO
            // {Schema}tabela (id, nome, direcao) VALUES (:id, :nome, :direcao)", and prms holds
            // the three values in the same order.
            var query = $"INSERT INTO {Schema}{ligacao.LigacaoModelo.NomeTabelaBanco} ({string.Join(", ", fields)}) VALUES ({string.Join(", ", values)})";
            return (query, prms);
        }

        /// <summary>
        /// Altera uma ligação na tabela específica indicada pelo modelo da <paramref name="ligacao"/>
        /// </summary>
        /// <param name="ligacao">Ligação a ser alterada.</param>
        public void Alterar(Ligacao ligacao, Entities.Usuario usuario, Ferramenta ferramenta, string ipMaquina, bool fecharConexao = false)
        {
            // Order matters: the model table is updated first, then cbligacoes, and the audit
            // entry is written only after both statements succeed.
            try
            {
                string sql = string.Empty;
                List<DBHelper.Parametro> prms = new List<DBHelper.Parametro>();

                (sql, prms) = MontaScriptSQLAlterarLigacao(ligacao);
                // Updates the attribute columns in the model table through named parameters.
                Helper.ExecuteNonQuery(sql, prms, fecharConexao);

                //atualiza hash das ligações
                sql = $"UPDATE {Schema}cbligacoes SET hash='{HashHelper.RetornaHashMD5(ligacao.HashDiscriminadores)}', " +
                      $"entidadeaid = {ligacao.EntidadeA.IdBanco}, entidadebid={ligacao.EntidadeB.IdBanco} WHERE id={ligacao.IdBanco}";
                // Recomputes the MD5 of the discriminator text and rewrites both endpoint ids, so
                // RecuperaPelosDiscriminadores finds the link under its new discriminators.
                Helper.ExecuteNonQuery(sql, fecharConexao);

                // No audit entry is written on failure, unlike the insert path.
                LogDAL logDAL = new LogDAL(Helper);
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, ligacao.IdBanco, Lang.Label("Ligacao"), Lang.Label("Alterar"), Lang.Message("Alterar_Ligacao"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", fecharConexao);
            }
            catch (Exception exe)
            {
                // Rethrows as a plain Exception carrying only the message, dropping the original
                // type and stack.
                throw new Exception(exe.Message);
            }
        }

        /// <summary>
        /// Monta o comando de alteração da ligação na sua tabela específica.
        /// </summary>
        /// <param name="ligacao">Ligação a ser alterada.</param>
        /// <returns>Retorna script de comando SQL do tipo update e seus parâmetros</returns>
        private (string alter, List<DBHelper.Parametro> prms) MontaScriptSQLAlterarLigacao(Ligacao ligacao)
        {
            // Each SET item has the form "name=:name", and its parameter has the same name.
            List<DBHelper.Parametro> prms = new List<DBHelper.Parametro>();
            List<string> fields = new List<string>();

            var jAtributos = ligacao.GetJAtributos();

            var getValueParams = new AtributoHelperGetParametros()
            {
                AplicarMascara = false,
                RetornarComoString = false
            };

            foreach (var jAtributoEspecifico in (JObject)jAtributos["AtributosEspecificos"])
            {
                var atributoModelo = ligacao.LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == jAtributoEspecifico.Key);
                // Unlike the insert, attributes whose JSON value renders as empty text are
                // skipped, so clearing a value in the JSON leaves the stored column unchanged.
                if (atributoModelo != null && !string.IsNullOrEmpty(jAtributoEspecifico.Value.ToString()))
                {
                    getValueParams.AtributoModelo = atributoModelo;
                    object conteudo = null;
                    // File-like types go through the same string-then-UTF-8 conversion as the
                    // insert, and RetornarComoString is reset after each.
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.FotoIdentificacao:
                        case TipoDeDado.Digital:
                        case TipoDeDado.Arquivo:
                            getValueParams.RetornarComoString = true;
                            conteudo = System.Text.Encoding.UTF8.GetBytes(AtributoHelper.GetValorAtributo(jAtributos, getValueParams).ToString());
                            getValueParams.RetornarComoString = false;
                            break;
                        default:
                            conteudo = AtributoHelper.GetValorAtributo(jAtributos, getValueParams);
                            break;
                    }

                    // Null values add no SET item, so those columns keep their stored values.
                    if (conteudo != null)
                    {
                        prms.Add(new DBHelper.Parametro(atributoModelo.Nome, conteudo));
                        fields.Add(atributoModelo.Nome + "=:" + atributoModelo.Nome);
                    }
                }
            }

            // Standard attributes from GetAtributosPadraoEntidade are appended the same way,
            // skipping nulls.
            foreach (var atributoModelo in AtributoHelper.GetAtributosPadraoEntidade(true, false))
            {
                getValueParams.AtributoModelo = atributoModelo;
                object conteudo = AtributoHelper.GetValorAtributo(jAtributos, getValueParams);

                if (conteudo != null)
                {
                    prms.Add(new DBHelper.Parametro(atributoModelo.Nome, conteudo));
                    fields.Add(atributoModelo.Nome + "=:" + atributoModelo.Nome);
                }
            }

            //Etiqueta personalizada
            prms.Add(new DBHelper.Parametro("EtiquetaPersonalizada", ligacao.EtiquetaPersonalizada));
            // EtiquetaPersonalizada is always set, even when null, so each update overwrites the
            // custom label. It also keeps the SET list from ever being empty.
            fields.Add("EtiquetaPersonalizada=:EtiquetaPersonalizada");

            //WHERE
            prms.Add(new DBHelper.Parametro("id", ligacao.IdBanco));
            // Example: "UPDATE {Schema}tabela SET nome=:nome,
            // EtiquetaPersonalizada=:EtiquetaPersonalizada WHERE id =:id". The id parameter is
            // added last and serves only the WHERE clause.
            var query = $"UPDATE {Schema}{ligacao.LigacaoModelo.NomeTabelaBanco} SET {string.Join(", ", fields)} WHERE id =:id";
            return (query, prms);
        }

        /// <summary>
        /// Função que exclui uma ou várias ligações.
        /// </summary>
        /// <param name="ligacoesIDS">IDs das ligações a serem excluidas.</param>
        /// <param name="usuario">Usuários que solicitou a exclusão.</param>
        /// <param name="ferramenta">Ferramenta do CaseBoard</param>
        /// <param name="ipMaquina">Ip da máquina do usuário.</param>
        /// <param name="fecharConexao">DB será fechado ao terminar a execução do comando</param>
        public void Excluir(string ligacoesIDS, Entities.Usuario usuario, Ferramenta ferramenta, string ipMaquina, bool fecharConexao = true)
        {
            // The catch only rethrows.
            try
            {
                // A null or empty id string deletes nothing and writes no audit entry.
                if (!string.IsNullOrEmpty(ligacoesIDS))
                {
                    // The raw ids are normalised by ListaDeIds, and hidden links are dropped
                    // without notice. Grouping by nometabela yields one row per model table, with
                    // that table's ids aggregated into a single string.
                    var sql = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "id", 10)} as ids, nometabela " +
                               $"FROM {Schema}cbligacoes WHERE id IN ({ListaDeIds(ligacoesIDS)}) " +
                               $"AND id NOT IN ({ScriptSegmentacaoLigacao}) GROUP BY nometabela";
                    // This read always closes the connection afterwards (true), whatever
                    // fecharConexao says.
                    var dataLigacoes = Helper.DataAdapter(sql, true)
                                             .Tables[0];

                    // For each table group, the order is: model-table rows, then the cbligacoes
                    // rows, then set memberships in cbconjunto_ligacao. A success audit entry per
                    // id follows.
                    foreach (DataRow row in dataLigacoes.Rows)
                    {
                        //Exclui na tabela específica da ligação
                        Helper.ExecuteNonQuery($"DELETE FROM {Schema}{row["nometabela"]} WHERE id IN ({row["ids"]})", fecharConexao);
                        //Exclui da CBLigacoes
                        Helper.ExecuteNonQuery($"DELETE FROM {Schema}cbligacoes WHERE id IN ({row["ids"]})", fecharConexao);
                        //Exclui da tabela cbconjunto_ligacao
                        Helper.ExecuteNonQuery($"DELETE FROM {Schema}cbconjunto_ligacao WHERE ligacaoid IN ({row["ids"]})", fecharConexao);

                        //Log Auditoria
                        LogDAL logDAL = new LogDAL(Helper);
                        // The row holds every ID of its table ("3,5,9"): one audit entry each.
                        foreach (string id in row["ids"].ToString().Split(','))
                            logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, Convert.ToInt32(id), Lang.Label("Ligacao"), Lang.Label("Excluir"), Lang.Message("Excluir_Ligacao"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", fecharConexao);
                    }
                }
            }
            catch
            {
                throw;
            }

        }

        /// <returns> 
        /// Retorna todas as ligações da tabela indicada, com latitude e longitude menores que a longitude <paramref name="topLeft">superior n</paramref>a e maiores que a longitude <paramref name="bottomRight">inferior direita</paramref>. 
        /// </returns>
        /// <summary>
        /// Recupera as ligações de uma tabela específica dentro de uma latitude e longitude máximas e mínimas.
        /// </summary>
        /// <param name="ligacaoModelo">Modelo da ligação cuja tabela será buscada.</param>
        /// <param name="topLeft">Coordenadas mais fracas</param>
        /// <param name="bottomRight">Coordenadas mais fortes</param>
        public DataTable RecuperarLigacoesPeloNomeDaTabelaELatitudeELongitude(LigacaoModelo ligacaoModelo, Point topLeft, Point bottomRight)
        {
            // The catch only rethrows.
            try
            {
                // InvariantCulture keeps the decimal point as "." whatever the machine culture is,
                // so -23.5 is not written as "-23,5" in the SQL. Y carries latitude and X carries
                // longitude.
                string minLat = topLeft.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
                string maxLat = bottomRight.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
                string minLong = topLeft.X.ToString(System.Globalization.CultureInfo.InvariantCulture);
                string maxLong = bottomRight.X.ToString(System.Globalization.CultureInfo.InvariantCulture);

                // A fresh DBHelper is built from Conexoes, so this needs the ConexaoCaseboard
                // constructor. Its connection closes after the read.
                DBHelper conexao = new DBHelper(Conexoes.ConexaoServidorAnalise);
                // Here the schema is Conexao.Schema with a dot appended, not the Schema property.
                var schema = !string.IsNullOrEmpty(Conexoes.ConexaoServidorAnalise.Schema) ? Conexoes.ConexaoServidorAnalise.Schema + "." : "";

                // Joins vwligacoes so each model-table row also carries both entity ids and their
                // table names.
                String query = String.Format("SELECT a.*, b.entidadeaid, b.tabelaentidadea, b.entidadebid, b.tabelaentidadeb FROM {0}{1} a LEFT JOIN {0}vwligacoes b ON a.id = b.id WHERE latitude >= {2} And latitude <= {3} And longitude <= {4} And longitude >= {5} ", schema, ligacaoModelo.NomeTabelaBanco, maxLong, minLong, maxLat, minLat);

                return conexao.DataAdapter(query, true).Tables[0];
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <returns><see cref="DataTable" />Recupera a ligação a partir do ID informado.</returns>
        /// <summary>
        /// Recupera uma ligação pelo ID.
        /// </summary>
        /// <param name="ligacaoModelo">LigacaoModelo a ser recuperada.</param>
        /// <param name="idLigacao">ID da ligação a ser recuperada.</param>
        /// <param name="usuario">Usuário atualmente logado no sistema.</param>
        public DataTable RecuperaPeloID(LigacaoModelo ligacaoModelo, int idLigacao, Entities.Usuario usuario, bool fecharConexao = false)
        {
            try
            {
                // cbligacoes drives the LEFT JOIN, so the result has the shared columns plus the
                // model columns. A hidden link yields an empty table.
                var sql = $"SELECT a.*, b.* FROM {Schema}cbligacoes a LEFT JOIN {Schema}{ligacaoModelo.NomeTabelaBanco} b ON a.id = b.id " +
                          $"WHERE a.id = {idLigacao} and a.id NOT IN ({ScriptSegmentacaoLigacao})";

                return Helper.DataAdapter(sql, fecharConexao).Tables[0];
            }
            catch (Exception exc)
            {
                // The message is written to the console, and the original exception is then
                // rethrown unchanged.
                Console.WriteLine(exc.Message);
                throw;
            }
        }

        /// <returns><see cref="DataRow" />Recupera a ligação a partir do ID informado.</returns>
        /// <summary>
        /// Recupera uma ligação pelo ID e a tabela específica da ligação.
        /// </summary>
        /// <param name="idLigacao">ID da ligação a ser recuperada.</param>
        /// <param name="usuario">Usuário atualmente logado no sistema.</param>
        public DataRow RecuperaPeloID(int idLigacao, Entities.Usuario usuario, bool fecharConexao = true)
        {
            // Two steps: the link's table name is looked up in cbligacoes, then that table is
            // queried. The first lookup applies no visibility filter.
            try
            {
                var sql = $"SELECT nometabela FROM {Schema}cbligacoes WHERE id = {idLigacao}";
                // Rows[0] throws IndexOutOfRangeException when no link has this id.
                DataRow drLigacao = Helper.DataAdapter(sql, fecharConexao).Tables[0].Rows[0];

                sql = $"SELECT a.*, b.entidadeaid, b.tabelaentidadea, b.entidadebid, b.tabelaentidadeb, b.nometabela " +
                      $"FROM {Schema}{drLigacao["nometabela"]} a LEFT JOIN {Schema}vwligacoes b ON a.id = b.id " +
                      $"WHERE a.id = {idLigacao} and a.id NOT IN ({ScriptSegmentacaoLigacao})";

                // A hidden link returns no row here, so Rows[0] throws instead of returning null.
                return Helper.DataAdapter(sql, fecharConexao).Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// The caller passes the table name, which skips the lookup. The endpoint columns are
        /// selected from both the model table and vwligacoes. A missing or hidden link throws on
        /// Rows[0].
        /// </summary>
        public DataRow RecuperaPeloID(int idLigacao, string nomeTabela, Entities.Usuario usuario, bool fecharConexao = true)
        {
            try
            {
                var sql = $"SELECT a.entidadeaid, a.tabelaentidadea, a.entidadebid, a.tabelaentidadeb, b.entidadeaid, b.tabelaentidadea, b.entidadebid, b.tabelaentidadeb " +
                          $"FROM {Schema}{nomeTabela} a LEFT JOIN {Schema}vwligacoes b ON a.id = b.id " +
                          $"WHERE a.id = {idLigacao} and a.id NOT IN ({ScriptSegmentacaoLigacao})";

                return Helper.DataAdapter(sql, fecharConexao).Tables[0].Rows[0];
            }
            catch
            {
                throw;
            }
        }

        /// <returns><see cref="DataTable" />Recupera as ligações cujos IDs sao informados na string <paramref name="idsLigacao"/>.</returns>
        /// <summary>
        /// Recupera ligações pelos IDs.
        /// </summary>
        /// <param name="ligacaoModelo">Modelo das ligações a serem recuperadas.</param>
        /// <param name="idsLigacao">IDs das ligações a serem recuperadas.</param>
        /// <param name="usuario">Usuário atualmente logado no sistema.</param>
        public DataTable RecuperaPelosIDs(LigacaoModelo ligacaoModelo, string idsLigacao, Entities.Usuario usuario, bool fecharConexao = true)
        {
            try
            {
                // Ids pass through ListaDeIds first. The LEFT JOIN keeps the requested ids that
                // belong to other models, with null model columns.
                var sql = $"SELECT a.entidadeaid, a.entidadebid, b.* FROM {Schema}cbligacoes a LEFT JOIN {Schema}{ligacaoModelo.NomeTabelaBanco} b ON a.id = b.id " +
                          $"WHERE a.id in ({ListaDeIds(idsLigacao)}) and a.id NOT IN ({ScriptSegmentacaoLigacao})";

                return Helper.DataAdapter(sql, fecharConexao).Tables[0];
            }
            catch (Exception exc)
            {
                // Logs the message to the console and rethrows the original exception.
                Console.WriteLine(exc.Message);
                throw;
            }
        }
        /// <summary>
        /// Builds Ligacao objects instead of returning raw rows, with one extra query per id to
        /// read its model row.
        /// </summary>
        public List<Ligacao> RecuperaPelosIDs(Modelo modelo, List<Entidade> entidades, string idsLigacao, Entities.Usuario usuario, bool fecharConexao = true)
        {
            List<Ligacao> ligacoes = new List<Ligacao>();
            try
            {
                // This read applies no visibility filter, unlike the DataTable overload.
                var sql = $"SELECT * FROM {Schema}cbligacoes WHERE id in ({ListaDeIds(idsLigacao)})";
                foreach (DataRow drLigacao in Helper.DataAdapter(sql, fecharConexao).Tables[0].Rows)
                {
                    string nomeTabelaLigacao = drLigacao["nometabela"].ToString();
                    sql = $"SELECT * FROM {Schema}{nomeTabelaLigacao} WHERE id = {drLigacao["id"]}";
                    DataTable dtAtributosLigacao = Helper.DataAdapter(sql, fecharConexao).Tables[0];

                    // Links with no row in their model table are skipped silently.
                    if (!dtAtributosLigacao.Rows.Count.Equals(0))
                    {
                        // First throws InvalidOperationException if the model has no link type
                        // stored in this table.
                        var tipoLigacao = modelo.Ligacoes.First(lig => lig.NomeTabelaBanco == nomeTabelaLigacao);
                        if (tipoLigacao != null)
                        {
                            // Both endpoints must be in the entities list. First throws if either
                            // IdBanco is missing.
                            Entidade entidadeA = entidades.First(ent => ent.IdBanco == Convert.ToInt32(drLigacao["entidadeaid"]));
                            Entidade entidadeB = entidades.First(ent => ent.IdBanco == Convert.ToInt32(drLigacao["entidadebid"]));

                            // The first model row supplies the attribute values, and the user id
                            // is passed to CriarLigacao.
                            ligacoes.Add(LigacaoHelper.CriarLigacao(tipoLigacao, entidadeA, entidadeB, usuario.UsuarioID, dtAtributosLigacao.Rows[0]));
                        }
                    }
                }

                return ligacoes;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
                throw;
            }
        }

        /// <summary>
        /// Same flow as the list overload, but the endpoints are found by dictionary key (IdBanco).
        /// </summary>
        public List<Ligacao> RecuperaPelosIDsDicionario(Modelo modelo, Dictionary<int, Entidade> entidades, string idsLigacao, Entities.Usuario usuario, bool fecharConexao = true)
        {
            List<Ligacao> ligacoes = new List<Ligacao>();
            try
            {
                var sql = $"SELECT * FROM {Schema}cbligacoes WHERE id in ({ListaDeIds(idsLigacao)})";
                foreach (DataRow drLigacao in Helper.DataAdapter(sql, fecharConexao).Tables[0].Rows)
                {
                    string nomeTabelaLigacao = drLigacao["nometabela"].ToString();
                    sql = $"SELECT * FROM {Schema}{nomeTabelaLigacao} WHERE id = {drLigacao["id"]}";
                    DataTable dtAtributosLigacao = Helper.DataAdapter(sql, fecharConexao).Tables[0];

                    if (!dtAtributosLigacao.Rows.Count.Equals(0))
                    {
                        var tipoLigacao = modelo.Ligacoes.First(lig => lig.NomeTabelaBanco == nomeTabelaLigacao);
                        if (tipoLigacao != null)
                        {
                            // A missing endpoint id throws KeyNotFoundException instead of the
                            // InvalidOperationException of the list version.
                            var entidadeA = entidades[Convert.ToInt32(drLigacao["entidadeaid"])];
                            var entidadeB = entidades[Convert.ToInt32(drLigacao["entidadebid"])];

                            ligacoes.Add(LigacaoHelper.CriarLigacao(tipoLigacao, entidadeA, entidadeB, usuario.UsuarioID, dtAtributosLigacao.Rows[0]));
                        }
                    }
                }

                return ligacoes;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
                throw;
            }
        }

        /// <summary>
        /// Recupera os IDs das ligações visíveis cadastradas na tabela do modelo informado.
        /// </summary>
        /// <param name="ligacaoModelo">Modelo da ligação cuja tabela será buscada.</param>
        /// <param name="usuario">Usuário atualmente logado no sistema.</param>
        /// <returns> 
        /// Retorna os IDs das ligações agregados em uma string.
        /// </returns>
        public string RecuperarLigacaoPeloNomeDaTabela(LigacaoModelo ligacaoModelo, Entities.Usuario usuario, bool fecharConexao = true)
        {
            try
            {
                // Returns one aggregated string of the ids visible in this model's table. Hidden
                // links and links touching a hidden entity on either side are excluded.
                var sql = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "id", 10)}  as ids " +
                          $"FROM {Schema}vwligacoes WHERE nometabela = '{ligacaoModelo.NomeTabelaBanco}' " +
                          $"AND id NOT IN ({ScriptSegmentacaoLigacao}) AND " +
                          $"entidadeaid NOT IN ({ScriptSegmentacaoEntidade}) AND " +
                          $"entidadebid NOT IN ({ScriptSegmentacaoEntidade})";

                // The scalar is turned into text in the same aggregated form that Excluir later
                // splits on commas.
                return Helper.ExecuteScalar(sql, fecharConexao).ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <returns><see cref="DataTable" />Recupera a ligação a partir do modelo e do ID informado, e demais informações sobre as Entidades.</returns>
        /// <summary>
        /// Recupera uma ligação pelo ID e a tabela específica da ligação, porém traz também as informações das entidades relacionadas a ligação.
        /// </summary>
        /// <param name="ligacaoModelo">Modelo da ligação a ser recuperada.</param>
        /// <param name="idLigacao">ID da ligação a ser recuperada.</param>
        /// <param name="usuario">Usuário atualmente logado no sistema.</param>
        public DataTable RecuperaPeloIDComEntidade(LigacaoModelo ligacaoModelo, int idLigacao, Entities.Usuario usuario)
        {
            // Uses its own DBHelper over ConexaoAnalise, independent of Helper's state. Its
            // connection closes after the read.
            DBHelper conexao = new DBHelper(ConexaoAnalise);
            string schema = !string.IsNullOrEmpty(ConexaoAnalise.Schema) ? ConexaoAnalise.Schema + "." : "";
            string idsLigacoesNaoVisualizar = string.Empty;
            string idsEntidadesNaoVisualizar = string.Empty;

            // The visibility subqueries are written by hand here, with 1 for four providers and
            // true for Postgre. Any other provider leaves both strings empty.
            switch (conexao.Provider)
            {
                case BancoDeDados.Firebird:
                case BancoDeDados.MySQL:
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                    idsLigacoesNaoVisualizar = String.Format("SELECT ligacaoid FROM {0}cbsegmentacaoligacao WHERE grupoid IN({1}) and naovisualizar = 1", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    idsEntidadesNaoVisualizar = String.Format("SELECT entidadeid FROM {0}cbsegmentacaoentidade WHERE grupoid IN({1}) AND naovisualizar = 1", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    break;
                case BancoDeDados.Postgre:
                    idsLigacoesNaoVisualizar = String.Format("SELECT ligacaoid FROM {0}cbsegmentacaoligacao WHERE grupoid IN({1}) and naovisualizar = true", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    idsEntidadesNaoVisualizar = String.Format("SELECT entidadeid FROM {0}cbsegmentacaoentidade WHERE grupoid IN({1}) AND naovisualizar = TRUE", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    break;
            }

            try
            {
                // Placeholder {3} appears twice, so the hidden-entity subquery filters both
                // endpoints.
                String query = String.Format("SELECT a.*, b.entidadeaid, b.entidadebid, c.nometabela as tabelaentidadea, d.nometabela as tabelaentidadeb FROM {0}{1} a LEFT JOIN cbligacoes b ON a.id = b.id LEFT JOIN cbentidades c ON b.entidadeaid = c.id LEFT JOIN cbentidades d ON b.entidadebid = d.id WHERE a.id NOT IN ({2}) and b.entidadeaid NOT IN ({3}) and b.entidadebid NOT IN ({3}) and a.id = {4}", schema, ligacaoModelo.NomeTabelaBanco, idsLigacoesNaoVisualizar, idsEntidadesNaoVisualizar, idLigacao);

                return conexao.DataAdapter(query, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <returns><see cref="DataSet" />Recupera as ligações que contenham os atributos da ligação passada no parâmetro.</returns>
        /// <summary>
        /// Pesquisa as ligações pelos atributos preenchidos na ligação informada, trazendo também as informações das entidades relacionadas.
        /// </summary>
        /// <param name="ligacao">Ligação com os atributos a serem pesquisados.</param>
        /// <param name="usuario">Usuário atualmente logado no sistema.</param>
        /// <param name="ferramenta">Ferramenta</param>
        /// <param name="ipMaquina">IP da estação</param>
        public DataSet RecuperaPelosAtributos(Ligacao ligacao, Entities.Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            // Both the DBHelper and the LogDAL are built from Conexoes, so this needs the
            // ConexaoCaseboard constructor.
            DBHelper conexao = new DBHelper(Conexoes.ConexaoServidorAnalise);
            LogDAL logDAL = new LogDAL(Conexoes.ConexaoServidorAnalise);
            try
            {
                string busca = string.Empty;
                List<DBHelper.Parametro> prms = new List<DBHelper.Parametro>();

                (busca, prms) = MontaScriptSQLBusca(ligacao, usuario, ConexaoAnalise);

                // Runs the parameterised search and closes the connection afterwards. The first
                // table is then renamed to the model's table name.
                var table = conexao.DataAdapter(busca, prms, true);
                table.Tables[0].TableName = ligacao.LigacaoModelo.NomeTabelaBanco;
                // On success the audit detail field stores the generated SQL text. No single link
                // id applies, so null is passed.
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Ligacao"), Lang.Label("Pesquisar"), Lang.Message("Pesquisar_Ligacao"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, busca, Conexoes.ConexaoServidorAnalise);
                return table;
            }
            catch (Exception exc)
            {
                // On failure the audit entry stores the exception message, and the original
                // exception is rethrown.
                logDAL.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null, Lang.Label("Ligacao"), Lang.Label("Pesquisar"), Lang.Message("Pesquisar_Ligacao"), Convert.ToInt32(ferramenta), Lang.Label("Erro"), ipMaquina, exc.Message, Conexoes.ConexaoServidorAnalise);
                throw;
            }

        }
        /// <summary>
        /// Builds a search over the model table: every attribute with a value becomes an AND-ed
        /// condition, and visibility filters are always applied.
        /// </summary>
        private (string, List<DBHelper.Parametro>) MontaScriptSQLBusca(Ligacao ligacao, Entities.Usuario usuario, Conexao conexao)
        {
            List<DBHelper.Parametro> prms = new List<DBHelper.Parametro>();
            string schema = !string.IsNullOrEmpty(conexao.Schema) ? conexao.Schema + "." : "";
            // Conditions accumulate in a CommaDelimitedStringCollection, whose text form joins
            // them with commas. The commas are turned into " and " further down.
            CommaDelimitedStringCollection campos = new CommaDelimitedStringCollection();

            var jAtributos = ligacao.GetJAtributos();
            var getValueParams = new AtributoHelperGetParametros()
            {
                AplicarMascara = false,
                RetornarComoString = false
            };

            // Every model attribute is tried, not just the JSON keys. Those with a null value add
            // no condition.
            foreach (var atributoModelo in ligacao.LigacaoModelo.Atributos)
            {
                getValueParams.AtributoModelo = atributoModelo;
                object conteudo = AtributoHelper.GetValorAtributo(jAtributos, getValueParams);
                if (conteudo != null)
                {
                    switch (atributoModelo.Tipo)
                    {
                        // Text and memo values match as case-insensitive substrings: "ana" is
                        // bound as "%ana%".
                        case TipoDeDado.Memorando:
                        case TipoDeDado.Texto:
                            switch (Conexoes.ConexaoServidorAnalise.Tipo)
                            {
                                case BancoDeDados.Firebird:
                                    campos.Add("TOUPPER a." + atributoModelo.Nome + " LIKE :" + atributoModelo.Nome);
                                    break;
                                case BancoDeDados.MySQL:
                                case BancoDeDados.Postgre:
                                case BancoDeDados.Teradata:
                                case BancoDeDados.SqlServer:
                                    campos.Add("UPPER (a." + atributoModelo.Nome + ") LIKE UPPER (:" + atributoModelo.Nome + ")");
                                    break;
                            }
                            prms.Add(new DBHelper.Parametro(atributoModelo.Nome, "%" + conteudo + "%"));
                            break;
                        // Integer, yes/no and date values require exact equality.
                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.SimNao:
                        case TipoDeDado.Data:
                            campos.Add("a." + atributoModelo.Nome + "=:" + atributoModelo.Nome);
                            prms.Add(new DBHelper.Parametro(atributoModelo.Nome, conteudo));
                            break;
                        // Other listed scalar types also use exact equality. Types not listed in
                        // this switch, such as file types, add no condition even when they have a
                        // value.
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.Valor:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.Hora:
                        case TipoDeDado.Identificador:
                        case TipoDeDado.Lista:
                        case TipoDeDado.NumeroLongo:
                            campos.Add("a." + atributoModelo.Nome + " = :" + atributoModelo.Nome);
                            prms.Add(new DBHelper.Parametro(atributoModelo.Nome, conteudo));
                            break;
                    }
                }
            }

            // Standard attributes from GetAtributosPadraoEntidade are filtered under the same type
            // rules.
            foreach (var atributoPadrao in AtributoHelper.GetAtributosPadraoEntidade(true, true))
            {
                getValueParams.AtributoModelo = atributoPadrao;
                object conteudo = AtributoHelper.GetValorAtributo(jAtributos, getValueParams);
                if (conteudo != null)
                {
                    switch (atributoPadrao.Tipo)
                    {
                        case TipoDeDado.Memorando:
                        case TipoDeDado.Texto:
                            switch (Conexoes.ConexaoServidorAnalise.Tipo)
                            {
                                case BancoDeDados.Firebird:
                                    campos.Add("TOUPPER a." + atributoPadrao.Nome + " LIKE :" + atributoPadrao.Nome);
                                    break;
                                case BancoDeDados.MySQL:
                                case BancoDeDados.Postgre:
                                case BancoDeDados.Teradata:
                                case BancoDeDados.SqlServer:
                                    campos.Add("UPPER (a." + atributoPadrao.Nome + ") LIKE UPPER (:" + atributoPadrao.Nome + ")");
                                    break;
                            }
                            prms.Add(new DBHelper.Parametro(atributoPadrao.Nome, "%" + conteudo + "%"));
                            break;
                        case TipoDeDado.NumeroInteiro:
                        case TipoDeDado.SimNao:
                        case TipoDeDado.Data:
                            campos.Add("a." + atributoPadrao.Nome + "=:" + atributoPadrao.Nome);
                            prms.Add(new DBHelper.Parametro(atributoPadrao.Nome, conteudo));
                            break;
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.Valor:
                        case TipoDeDado.DataHora:
                        case TipoDeDado.Hora:
                        case TipoDeDado.Identificador:
                        case TipoDeDado.Lista:
                        case TipoDeDado.NumeroLongo:
                            campos.Add("a." + atributoPadrao.Nome + " = :" + atributoPadrao.Nome);
                            prms.Add(new DBHelper.Parametro(atributoPadrao.Nome, conteudo));
                            break;
                    }
                }
            }


            // Example: "a.x=:x,UPPER (a.n) LIKE UPPER (:n)" becomes "a.x=:x and UPPER (a.n) LIKE
            // UPPER (:n)". An empty collection gives an empty string.
            string strCampos = String.IsNullOrEmpty(campos.ToString()) ? string.Empty : campos.ToString().Replace(",", " and ");
            string idsLigacoesNaoVisualizar = string.Empty;
            string idsEntidadesNaoVisualizar = string.Empty;
            // The visibility subqueries follow the passed connection's type. Providers outside
            // these five leave them empty.
            switch (conexao.Tipo)
            {
                case BancoDeDados.Firebird:
                case BancoDeDados.MySQL:
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                    idsLigacoesNaoVisualizar = String.Format("SELECT ligacaoid FROM {0}cbsegmentacaoligacao WHERE grupoid IN({1}) and naovisualizar = 1", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    idsEntidadesNaoVisualizar = String.Format("SELECT entidadeid FROM {0}cbsegmentacaoentidade WHERE grupoid IN({1}) AND naovisualizar = 1", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    break;
                case BancoDeDados.Postgre:
                    idsLigacoesNaoVisualizar = String.Format("SELECT ligacaoid FROM {0}cbsegmentacaoligacao WHERE grupoid IN({1}) and naovisualizar = true", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    idsEntidadesNaoVisualizar = String.Format("SELECT entidadeid FROM {0}cbsegmentacaoentidade WHERE grupoid IN({1}) AND naovisualizar = TRUE", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    break;
            }

            // The base query always excludes hidden links and links whose endpoints are hidden.
            // With no attribute filters it returns every visible link of the model.
            string consulta = String.Format("SELECT a.*, b.entidadeaid, b.entidadebid, c.nometabela as tabelaentidadea, d.nometabela as tabelaentidadeb FROM {0}{1} a LEFT JOIN {0}cbligacoes b ON a.id = b.id LEFT JOIN {0}cbentidades c ON b.entidadeaid = c.id LEFT JOIN {0}cbentidades d ON b.entidadebid = d.id WHERE a.id NOT IN ({2}) and b.entidadeaid NOT IN ({3}) and b.entidadebid NOT IN ({3})", schema, ligacao.LigacaoModelo.NomeTabelaBanco, idsLigacoesNaoVisualizar, idsEntidadesNaoVisualizar);
            if (!String.IsNullOrEmpty(strCampos))
                consulta += String.Format(" and {0}", strCampos);

            return (consulta, prms);
        }

        /// <returns><see cref="DataTable"/>Retorna uma tabela com todas as <see cref="Ligacao">ligacões</see> em que uma determinada <paramref name="entidade">entidade</paramref> participa.</returns>
        /// <summary>
        /// Recupera todas as ligações cujas entidades envolvidas são a informada.
        /// </summary>
        /// <param name="entidade">Entidade envolvida na ligação a ser recuperada.</param>
        /// <param name="usuario">Usuário atualmente logado no sistema.</param>
        public DataTable RecuperaPelaEntidade(Entidade entidade, Entities.Usuario usuario)
        {
            // Matches links where the entity is on either side. Only hidden links are excluded,
            // and entity visibility is not checked.
            DBHelper conexao = new DBHelper(ConexaoAnalise);
            string schema = !string.IsNullOrEmpty(ConexaoAnalise.Schema) ? ConexaoAnalise.Schema + "." : "";
            string idsLigacoesNaoVisualizar = string.Empty;

            switch (conexao.Provider)
            {
                case BancoDeDados.Firebird:
                case BancoDeDados.MySQL:
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                    idsLigacoesNaoVisualizar = String.Format("SELECT ligacaoid FROM {0}cbsegmentacaoligacao WHERE grupoid IN({1}) and naovisualizar = 1", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    break;
                case BancoDeDados.Postgre:
                    idsLigacoesNaoVisualizar = String.Format("SELECT ligacaoid FROM {0}cbsegmentacaoligacao WHERE grupoid IN({1}) and naovisualizar = true", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    break;
            }

            try
            {
                // The entity id appears twice through {1}. The connection closes after the read.
                String query = String.Format("SELECT a.* FROM {0}cbligacoes a WHERE(a.entidadeaid = {1} OR a.entidadebid = {1}) AND a.id NOT IN({2})", schema, entidade.IdBanco, idsLigacoesNaoVisualizar);

                return conexao.DataAdapter(query, true).Tables[0];
            }
            catch
            {
                throw;
            }
        }

        /// <returns><see cref="DataTable"/>Retorna todas as <see cref="Ligacao">ligacões</see> cadastradas na tabela do <paramref name="ligacaoModelo">modelo informado</paramref>.</returns>
        /// <summary>
        /// Recupera as ligações pela tabela do banco.
        /// </summary>
        /// <param name="ligacaoModelo">Modelo cuja tabela contém as ligações que serão recuperadas.</param>
        /// <param name="usuario">Usuário atualmente logado no sistema.</param>
        public DataTable GetLigacaoPeloNomeDoBanco(LigacaoModelo ligacaoModelo, Entities.Usuario usuario)
        {
            // Uses a new DBHelper over ConexaoAnalise and closes it after the read.
            DBHelper conexao = new DBHelper(ConexaoAnalise);
            string schema = !string.IsNullOrEmpty(ConexaoAnalise.Schema) ? ConexaoAnalise.Schema + "." : "";
            string idsLigacoesNaoVisualizar = string.Empty;
            switch (conexao.Provider)
            {
                case BancoDeDados.Firebird:
                case BancoDeDados.MySQL:
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                    idsLigacoesNaoVisualizar = String.Format("SELECT ligacaoid FROM {0}cbsegmentacaoligacao WHERE grupoid IN({1}) and naovisualizar = 1", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    break;
                case BancoDeDados.Postgre:
                    idsLigacoesNaoVisualizar = String.Format("SELECT ligacaoid FROM {0}cbsegmentacaoligacao WHERE grupoid IN({1}) and naovisualizar = true", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    break;
            }
            // Filters vwligacoes by the model's table name, and only hidden links are removed.
            string query = String.Format("SELECT * FROM {0}vwligacoes WHERE nometabela = '{1}' AND id not in ({2})", schema, ligacaoModelo.NomeTabelaBanco, idsLigacoesNaoVisualizar);
            return conexao.DataAdapter(query, true).Tables[0];
        }

        /// <returns><see cref="bool"/>Se existe alguma ligação dos <paramref name="ids"/> que não deve ser removida para a rede/grupo que esse usuario pertence, retorna false </returns>
        /// <summary>
        /// Valida se existe alguma ligação que não deve ser removida para a rede/grupo que esse usuario pertence
        /// </summary>
        /// <param name="ids">IDs das ligações a serem validadas</param>
        /// <param name="usuario">Usuário atualmente logado no sistema.</param>
        public bool ValidarSegmentacaoExclusao(string ids, Entities.Usuario usuario)
        {
            // Returns true only when none of the ids is marked naoremover for any of the user's
            // groups. Example: groups 2,7 and ids "10,11" with a row (group 7, link 11, naoremover
            // 1) give count 1, so false.
            DBHelper helper = new DBHelper(ConexaoAnalise);
            try
            {
                // Here schema holds the fully qualified table name, not just a prefix.
                var schema = !string.IsNullOrEmpty(ConexaoAnalise.Schema) ? ConexaoAnalise.Schema + ".cbsegmentacaoligacao" : "cbsegmentacaoligacao";
                var sqlCountRegistroParaVerificarConsulta = string.Empty;
                // Non-numeric parts make ListaDeIds throw ArgumentException before any SQL runs.
                ids = ListaDeIds(ids);

                switch (helper.Provider)
                {
                    case BancoDeDados.Firebird:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.Teradata:
                        sqlCountRegistroParaVerificarConsulta =
                            $"SELECT COUNT(*) AS cnt FROM {schema} WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) AND ligacaoid IN ({ids}) AND naoremover = 1";
                        break;

                    case BancoDeDados.Postgre:
                        sqlCountRegistroParaVerificarConsulta =
                            $"SELECT COUNT(*) AS cnt FROM {schema} WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) AND ligacaoid IN ({ids}) AND naoremover = TRUE";
                        break;
                }

                var cntRegistroParaVerificarConsulta = 0;

                // Firebird returns the count through a RETURNING ... INTO output parameter read
                // from helper.cmd, and the command is then disposed. The other providers read it
                // with ExecuteScalar and close the connection.
                switch (helper.Provider)
                {
                    case BancoDeDados.Firebird:
                        sqlCountRegistroParaVerificarConsulta = sqlCountRegistroParaVerificarConsulta + " RETURNING cnt INTO :pRetorno";
                        var prms = new List<DBHelper.Parametro> { new DBHelper.Parametro("pRetorno", 0, ParameterDirection.Output) };
                        helper.ExecuteNonQuery(sqlCountRegistroParaVerificarConsulta, prms, false, true);
                        cntRegistroParaVerificarConsulta = Convert.ToInt32(helper.cmd.Parameters["pRetorno"].Value);
                        helper.cmd.Dispose();
                        break;
                    case BancoDeDados.MySQL:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.Postgre:
                    case BancoDeDados.Teradata:
                        cntRegistroParaVerificarConsulta = Convert.ToInt32(helper.ExecuteScalar(sqlCountRegistroParaVerificarConsulta, true));
                        break;
                }

                // Any positive count means at least one link is protected from removal for this
                // user.
                if (cntRegistroParaVerificarConsulta > 0)
                    return false;

                return true;
            }
            catch
            {
                throw;
            }

        }

        /// <returns><see cref="DataTable"/>Todas as ligações entre as entidades passadas como parâmetro.</returns>
        /// <summary>
        /// Recupera todas as ligações entre as duas entidades passadas como parametro.
        /// </summary>
        /// <param name="identidadeA">Primeira Entidade a ser comparada.</param>
        /// <param name="idEntidadeB">Segunda Entidade a ser comparada.</param>
        /// <param name="usuario">Usuário atualmente logado no sistema.</param>
        public DataTable BuscarLigacoesEmComum(string identidadeA, string idEntidadeB, Entities.Usuario usuario)
        {
            // Needs Conexoes, so only instances built with the ConexaoCaseboard constructor can
            // call this.
            DBHelper conexao = new DBHelper(Conexoes.ConexaoServidorAnalise);
            string idsLigacoesNaoVisualizar = string.Empty;
            switch (conexao.Provider)
            {
                case BancoDeDados.Firebird:
                case BancoDeDados.MySQL:
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                    idsLigacoesNaoVisualizar = String.Format("SELECT ligacaoid FROM {0}cbsegmentacaoligacao WHERE grupoid IN({1}) and naovisualizar = 1", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    break;
                case BancoDeDados.Postgre:
                    idsLigacoesNaoVisualizar = String.Format("SELECT ligacaoid FROM {0}cbsegmentacaoligacao WHERE grupoid IN({1}) and naovisualizar = true", Schema, String.Join(",", usuario.GruposUsuarioPertence));
                    break;
            }
            try
            {
                // Both ids are parsed as long before the SQL is built. Non-numeric text throws
                // FormatException, which is printed to the console and rethrown.
                long idA = long.Parse(identidadeA, NumberStyles.Integer, CultureInfo.InvariantCulture);
                long idB = long.Parse(idEntidadeB, NumberStyles.Integer, CultureInfo.InvariantCulture);
                // Both orderings (A,B) and (B,A) match, so the order of the arguments does not
                // matter. Hidden links are excluded.
                String busca = String.Format(CultureInfo.InvariantCulture, "SELECT a.* FROM cbligacoes a WHERE ((a.entidadeaid = {0} AND a.entidadebid = {1}) OR (a.entidadeaid = {1} AND a.entidadebid = {0})) AND a.id NOT IN({2})", idA, idB, idsLigacoesNaoVisualizar);
                return conexao.DataAdapter(busca, true).Tables[0];
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
                throw;
            }
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern: release, then skip finalisation.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only clears the Conexoes reference. Helper's connection is not closed here;
        /// FecharConexao does that.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            Conexoes = null;
        }

        /// <summary>
        /// Closes only the shared Helper. The helpers built inside individual methods close
        /// themselves through DataAdapter(..., true).
        /// </summary>
        public void FecharConexao()
        {
            if (Helper != null)
                Helper.ConexaoFechar();
        }

        /// <summary>
        /// Normalises a comma-separated id list into canonical integers for IN (...) clauses.
        /// Example: " 3, 05,,9" gives "3,5,9", and null or "" gives "".
        /// </summary>
        private static string ListaDeIds(string ids)
        {
            // Empty pieces are removed and whitespace is trimmed, so doubled or trailing commas
            // are tolerated.
            var partes = (ids ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var numeros = new List<string>();
            foreach (var parte in partes)
            {
                // Any non-integer piece, or one outside the long range, fails the whole call with
                // ArgumentException. NumberStyles.Integer still accepts a leading sign: "-4" stays
                // "-4".
                if (!long.TryParse(parte, NumberStyles.Integer, CultureInfo.InvariantCulture, out long id))
                    throw new ArgumentException("Lista de IDs inválida.", nameof(ids));
                // Re-printing with InvariantCulture drops leading zeros and a plus sign, so "+007"
                // becomes "7".
                numeros.Add(id.ToString(CultureInfo.InvariantCulture));
            }
            return string.Join(",", numeros);
        }
    }
}
