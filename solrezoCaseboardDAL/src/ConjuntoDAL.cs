/*
 * Stores and reads "conjuntos" (named sets of entities and links) and their member rows in
 * cbconjunto, cbconjunto_entidade and cbconjunto_ligacao. It works on the analysis connection and
 * supports Oracle, MySQL, SQL Server and PostgreSQL. Each constructor keeps a DBHelper and a
 * schema prefix. It also builds two subqueries that list the entity and link ids hidden from the
 * user's groups, and the read and duplicate methods place these inside NOT IN filters. Inserir
 * writes the header row, gets its generated ID in a provider-specific way, then adds member rows.
 * Most write methods then record an audit entry through LogDAL. Excluir removes member rows before
 * the header row.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// An instance is tied to one user. The segmentation subqueries capture that user's groups when
    /// the object is constructed, so the filters in later reads reflect those groups and not
    /// whichever user is passed to a method.
    /// </summary>
    public class ConjuntoDAL
    {
        private ConexaoCaseboard Conexao { get; set; }
        /// <summary>
        /// Its Tipo chooses the SQL dialect in AlterarNome and the boolean literal in the
        /// segmentation subqueries. It is also passed to LogDAL when audit entries are written.
        /// </summary>
        private Conexao ConexaoAnalise { get; set; }
        /// <summary>
        /// Set by the first and third constructors only. The DBHelper-only constructor leaves it
        /// null.
        /// </summary>
        private Conexao ConexaoHistorico { get; set; }

        /// <summary>
        /// Prepended to table and sequence names with no separator of its own, so whatever
        /// GetSchema returns must already end in any separator the database needs, or be empty.
        /// </summary>
        private string Schema { get; set; }
        private string SchemaHistorico { get; set; }

        /// <summary>
        /// Each holds a complete SELECT that is embedded verbatim as a subquery. It is built once
        /// per instance, so group membership changes after construction are not seen.
        /// </summary>
        private string ScriptSegmentacaoEntidade { get; set; }
        private string ScriptSegmentacaoLigacao { get; set; }

        /// <summary>
        /// Executes on the analysis connection. Inserir reads Helper.cmd right after
        /// ExecuteNonQuery, so that call relies on the helper still holding the last command it
        /// ran.
        /// </summary>
        private DBHelper Helper { get; set; }
        private DBHelper HelperHistorico { get; set; }

        /// <summary>
        /// Takes both servers from the ConexaoCaseboard and builds a separate DBHelper for each
        /// one.
        /// </summary>
        public ConjuntoDAL(ConexaoCaseboard conexao, Usuario usuario)
        {
            this.Conexao = conexao;
            this.ConexaoAnalise = conexao.ConexaoServidorAnalise;
            this.ConexaoHistorico = conexao.ConexaoServidorHistorico;
            this.Schema = conexao.ConexaoServidorAnalise.GetSchema();
            this.SchemaHistorico = conexao.ConexaoServidorHistorico.GetSchema();

            this.Helper = new DBHelper(this.ConexaoAnalise);
            this.HelperHistorico = new DBHelper(this.ConexaoHistorico);

            // The user's group ids are joined into the IN list. For example, groups 3 and 7 give
            // "grupoid IN (3,7)". The subquery is only valid SQL when the user belongs to at least
            // one group. The "true" literal for naovisualizar is formatted for the analysis
            // provider.
            ScriptSegmentacaoEntidade =
                $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, true)}";

            ScriptSegmentacaoLigacao =
                $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao " +
                $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, true)}";

        }
        /// <summary>
        /// Uses a single existing helper for the analysis side only. ConexaoHistorico,
        /// SchemaHistorico and HelperHistorico stay null.
        /// </summary>
        public ConjuntoDAL(DBHelper helper, Usuario usuario)
        {
            this.ConexaoAnalise = helper.Conexao;
            this.Helper = helper;
            this.Schema = helper.Conexao.GetSchema();

            ScriptSegmentacaoEntidade =
                $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, true)}";

            ScriptSegmentacaoLigacao =
                $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao " +
                $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, true)}";

        }
        /// <summary>
        /// Both the Analise and Historico keys must be present. The dictionary indexer throws
        /// KeyNotFoundException if either is missing.
        /// </summary>
        public ConjuntoDAL(Dictionary<TipoConexao, DBHelper> helpers, Usuario usuario)
        {
            this.ConexaoAnalise = helpers[TipoConexao.Analise].Conexao;
            this.ConexaoHistorico = helpers[TipoConexao.Historico].Conexao;
            this.Helper = helpers[TipoConexao.Analise];
            this.HelperHistorico = helpers[TipoConexao.Historico];
            this.Schema = ConexaoAnalise.GetSchema();
            this.SchemaHistorico = ConexaoHistorico.GetSchema();

            ScriptSegmentacaoEntidade =
                $"SELECT entidadeid FROM {Schema}cbsegmentacaoentidade " +
                $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, true)}";

            ScriptSegmentacaoLigacao =
                $"SELECT ligacaoid FROM {Schema}cbsegmentacaoligacao " +
                $"WHERE grupoid IN ({string.Join(",", usuario.GruposUsuarioPertence)}) " +
                $"AND naovisualizar = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, true)}";

        }

        /// <summary>
        /// Returns the new set's ID and also writes it into conjunto.ID, which the member inserts
        /// and the audit entry then use. No transaction is visible here, so a failure partway
        /// leaves the rows already inserted in place before the exception propagates.
        /// </summary>
        public Int32 Inserir(Conjunto conjunto, List<Entidade> entidades, List<Ligacao> ligacoes, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            try
            {
                List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();

                // Columns and markers pair up by position. Each marker (for example :peditael)
                // must match a Parametro name exactly as written below.
                string colunas = $"datacriacao, usuarioidcriacao, pastausuarioid, nome, publico, editavel";
                string marcadores = $":pdatacriacao, :pusuarioidcriacao, :ppastausuarioid, :pnome, :ppublico, :peditael";

                parameters.Add(new DBHelper.Parametro("pdatacriacao", conjunto.DataCriacao));
                // The creator is always taken from the calling user, overwriting any value already
                // on the object.
                conjunto.UsuarioIDCriacao = usuario.UsuarioID;
                parameters.Add(new DBHelper.Parametro("pusuarioidcriacao", conjunto.UsuarioIDCriacao));
                parameters.Add(new DBHelper.Parametro("ppastausuarioid", conjunto.PastaUsuarioID));
                parameters.Add(new DBHelper.Parametro("pnome", conjunto.Nome));
                // Booleans are converted to the provider's representation before binding, the same
                // way the segmentation scripts format their literal.
                parameters.Add(new DBHelper.Parametro("ppublico", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, conjunto.Publico)));
                parameters.Add(new DBHelper.Parametro("peditael", BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, conjunto.Editavel)));

                string script = $"INSERT INTO {Schema}cbconjunto ({colunas}) VALUES ({marcadores})";
                // Each branch both runs the insert and recovers the generated ID. For a provider
                // not listed, no header row is inserted and conjunto.ID keeps its previous value.
                switch (Helper.Provider)
                {
                    case BancoDeDados.Oracle:
                        // On Oracle the ID is drawn from SEQUENCE_CBCONJUNTO. It is returned
                        // through an output parameter rather than a result set.
                        script = $"INSERT INTO {Schema}cbconjunto (ID, {colunas}) VALUES ({Schema}SEQUENCE_CBCONJUNTO.NEXTVAL, {marcadores})";
                        script += " RETURNING ID INTO :pIDRetorno";
                        parameters.Add(new DBHelper.Parametro("pIDRetorno", 0, ParameterDirection.Output));
                        Helper.ExecuteNonQuery(script, parameters, false, false);
                        
                        // The output value is read from the helper's last command, which is
                        // disposed only after the value has been taken.
                        conjunto.ID = Convert.ToInt32(Helper.cmd.Parameters["pIDRETORNO"].Value);
                        Helper.cmd.Dispose();
                        break;
                    case BancoDeDados.MySQL:
                        // The insert and LAST_INSERT_ID are sent as one batch, and ExecuteScalar
                        // returns the ID. Every ':' is changed to '@', so ":pnome" is sent as
                        // "@pnome".
                        script += "; SELECT LAST_INSERT_ID();";
                        conjunto.ID = Convert.ToInt32(Helper.ExecuteScalar(script.Replace(':', '@'), parameters, false));
                        break;
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.SQLServer2012:
                        // @@IDENTITY returns the last identity value generated on the session, and
                        // ExecuteScalar reads it.
                        script += " SELECT @@IDENTITY";
                        conjunto.ID = Convert.ToInt32(Helper.ExecuteScalar(script.Replace(':', '@'), parameters, false));
                        break;
                    case BancoDeDados.Postgre:
                        // PostgreSQL returns the new id directly from the INSERT and keeps the ':'
                        // markers unchanged.
                        script += " returning id";
                        conjunto.ID = Convert.ToInt32(Helper.ExecuteScalar(script, parameters, false));
                        break;
                }



                // One INSERT per entity, reusing the same script. Each row gets a new parameter
                // list and its own DateTime.Now, so rows in one call can differ slightly in
                // datadefinicao. Duplicate entities in the list are inserted as separate rows.
                if (entidades.Count > 0)
                {
                    colunas = $"conjuntoid, entidadeid, datadefinicao, nometabela";
                    marcadores = $":pconjuntoid, :pentidadeid, :pdatadefinicao, :pnometabela";
                    script = $"INSERT INTO {Schema}cbconjunto_entidade ({colunas}) values ({marcadores})";

                    foreach (var entidade in entidades)
                    {
                        try
                        {
                            parameters = new List<DBHelper.Parametro>()
                            {
                                new DBHelper.Parametro("pconjuntoid", conjunto.ID),
                                new DBHelper.Parametro("pentidadeid", entidade.IdBanco),
                                new DBHelper.Parametro("pdatadefinicao", DateTime.Now),
                                new DBHelper.Parametro("pnometabela", entidade.EntidadeModelo.NomeTabelaBanco)
                            };
                            Helper.ExecuteNonQuery(script, parameters, false);
                        }
                        catch (Exception ex)
                        {
                            // Rethrowing with "throw;" keeps the original stack trace. Rows
                            // inserted before the failure are not removed here.
                            Console.WriteLine(ex.Message);
                            throw;
                        }
                    }
                }

                if (ligacoes.Count > 0)
                {
                    colunas = $"conjuntoid, ligacaoid, datadefinicao, nometabela";
                    marcadores = $":pconjuntoid, :pligacaoid, :pdatadefinicao, :pnometabela";
                    script = $"INSERT INTO {Schema}cbconjunto_ligacao ({colunas}) VALUES ({marcadores})";
                    // Tracks links already written in this call so that repeated IdBanco values
                    // produce one row. For example, links with ids 5, 5 and 9 give two rows.
                    List<Ligacao> ligacoesInseridas = new List<Ligacao>();
                    foreach (var ligacao in ligacoes)
                    {
                        try
                        {
                            if (!ligacoesInseridas.Any(x=> x.IdBanco == ligacao.IdBanco))
                            {
                                parameters = new List<DBHelper.Parametro>()
                                {
                                    new DBHelper.Parametro("pconjuntoid", conjunto.ID),
                                    new DBHelper.Parametro("pligacaoid", ligacao.IdBanco),
                                    new DBHelper.Parametro("pdatadefinicao", DateTime.Now),
                                    new DBHelper.Parametro("pnometabela", ligacao.LigacaoModelo.NomeTabelaBanco)
                                };
                                Helper.ExecuteNonQuery(script, parameters, false);

                                ligacoesInseridas.Add(ligacao);
                            }

                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                            throw;
                        }
                    }
                }

                try
                {
                    // The audit entry is written only after all member rows succeed. If logging
                    // fails, the exception propagates even though the set and its members are
                    // already stored.
                    LogDAL log = new LogDAL(this.ConexaoAnalise);
                    log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, conjunto.ID, Lang.Label("Conjunto"), Lang.Label("Inserir"), Lang.Message("Inserir_Conjunto"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", this.ConexaoAnalise);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    throw;
                }


                return conjunto.ID;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }
        /// <summary>
        /// The SQL Server and MySQL script uses '@' markers and no schema prefix. The Oracle and
        /// PostgreSQL script uses ':' markers and prefixes Schema. Any other provider leaves the
        /// script empty.
        /// </summary>
        public void AlterarNome(Conjunto conjunto, string novoNome, Usuario usuario, Ferramenta ferramenta, string ipMaquina)
        {
            try
            {
                string script = string.Empty;
                List<DBHelper.Parametro> parameters;
                switch (this.ConexaoAnalise.Tipo)
                {
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.SQLServer2012:
                    case BancoDeDados.MySQL:
                        script = @"UPDATE CBCONJUNTO SET 
                                      nome = @pNome, 
                                      usuarioidalteracao = @pusuarioidalteracao, 
                                      dataalteracao = @pdataalteracao 
                                      WHERE id = @pID";
                        break;

                    case BancoDeDados.Oracle:
                    case BancoDeDados.Postgre:
                        script = string.Format(@"
                                           UPDATE {0}CBCONJUNTO SET 
                                           nome = :pNome, 
                                           usuarioidalteracao = :pusuarioidalteracao, 
                                           dataalteracao = :pdataalteracao 
                                           WHERE id = :pID",
                                                                              this.Schema);
                        break;

                }
                parameters = new List<DBHelper.Parametro>()
                {
                    new DBHelper.Parametro("pNome", novoNome),
                    new DBHelper.Parametro("pusuarioidalteracao", usuario.UsuarioID), 
                    new DBHelper.Parametro("pdataalteracao", DateTime.Now), 
                    new DBHelper.Parametro("pID", conjunto.ID)
                };
                // The update runs on a new DBHelper over the analysis connection rather than the
                // shared Helper.
                DBHelper _helper = new DBHelper(this.ConexaoAnalise);
                _helper.ExecuteNonQuery(script, parameters, true);

                LogDAL _log = new LogDAL(this.ConexaoAnalise);
                // An audit entry is written only after the update returns without an exception.
                _log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, conjunto.ID, Lang.Label("Conjunto"), Lang.Label("Alterar"), Lang.Message("Alterar_Conjunto"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", this.ConexaoAnalise);

            }
            catch
            {

                throw;
            }
        }
        /// <summary>
        /// Only the name is bound as a parameter. The folder id, user id, timestamp and set id are
        /// written into the SQL text. The timestamp uses DateTime.Now.ToString() in the current
        /// culture, quoted, so the database must accept that format. No audit entry is written.
        /// </summary>
        public void AlterarNomeEPasta(Conjunto conjunto, string novoNome, int idNovaPasta, int usuarioId)
        {
            try
            {
                // Oracle and PostgreSQL bind with ':'. Every other provider gets '@'.
                string prefixo = Helper.Provider == BancoDeDados.Oracle || Helper.Provider == BancoDeDados.Postgre ? ":" : "@";
                string script = $"UPDATE {Schema}CBCONJUNTO SET nome = {prefixo}pnome, " +
                    $"pastausuarioid = '{idNovaPasta}', " +
                    $"usuarioidalteracao = {usuarioId}, dataalteracao = '{DateTime.Now}' WHERE id = {conjunto.ID}";

                List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>()
                {
                    new DBHelper.Parametro("pnome", novoNome ?? string.Empty)
                };
                Helper.ExecuteNonQuery(script, parameters, true);
            }
            catch
            {

                throw;
            }
        }
        /// <summary>
        /// Sets the visibility flags and the change stamp in one UPDATE. All values are placed in
        /// the SQL text, and the booleans use the provider's literal. No audit entry is written.
        /// </summary>
        public void AlterarAcessibilidade(bool publico, bool editavel, int usuarioId, int conjuntoId)
        {
            try
            {
                string script = $"UPDATE {Schema}cbconjunto SET " +
                    $"publico = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, publico)}, " +
                    $"editavel = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, editavel)}, " +
                    $"usuarioidalteracao = {usuarioId}, dataalteracao = '{DateTime.Now}' WHERE id = {conjuntoId}";
                Helper.ExecuteNonQuery(script, true);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the sets the user can see: every public set plus those the user created, ordered
        /// by name. The user id goes directly into the SQL text.
        /// </summary>
        public DataTable GetConjuntos(Usuario usuario)
        {
            try
            {
                string script = $"SELECT * FROM {Schema}cbconjunto " +
                    $"WHERE publico = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(Helper.Provider, true)} OR " +
                    $"usuarioidcriacao = {usuario.UsuarioID} ORDER BY nome";

                DataTable dtbConjuntos = Helper.DataAdapter(script, true).Tables[0];

                return dtbConjuntos;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Works in two steps. First, one row per member table name, holding a comma-separated list
        /// of the member ids that pass the access check (creator or public) and the segmentation
        /// filter. Second, for each such row, the full rows of that table are loaded by id. Each
        /// resulting DataTable is named after its source table.
        /// </summary>
        public DataSet GetEntidadesConjunto(Conjunto conjunto, Usuario usuario)
        {
            try
            {
                DataSet dsEntidades = new DataSet();

                // RetornaAgregadorStrings builds the provider's string-aggregation expression, so
                // that, for example, entity ids 4 and 12 in table X come back as one row with ids
                // "4,12" and nometabela "X".
                string script = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "b.entidadeid",tamanho: 10)} as ids, b.nometabela " +
                    $"FROM {Schema}cbconjunto a " +
                    $"LEFT JOIN {Schema}cbconjunto_entidade b ON a.id = b.conjuntoid " +
                    $"WHERE a.id = {conjunto.ID} AND (usuarioidcriacao = {usuario.UsuarioID} or publico = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, true)})" +
                    $" and b.entidadeid NOT IN({ScriptSegmentacaoEntidade}) " +
                    $"GROUP BY b.nometabela";

                foreach (DataRow dtr in Helper.DataAdapter(script, true).Tables[0].Rows)
                {
                    // A row with an empty id list ends the loop, so rows after it are not read.
                    if (string.IsNullOrEmpty(dtr["ids"].ToString()))
                        break;

                    // The table name comes from stored member rows and the id list from the
                    // aggregation, and both are placed directly into the SQL.
                    DataTable dtbEntidadesConjunto = Helper.DataAdapter($"SELECT * FROM {Schema}{dtr["nometabela"]} WHERE id IN ({dtr["ids"]})", true).Tables[0];
                    dtbEntidadesConjunto.TableName = dtr["nometabela"].ToString();
                    // A copy is added because a DataTable can belong to only one DataSet, and the
                    // original is still owned by the DataSet the adapter returned.
                    dsEntidades.Tables.Add(dtbEntidadesConjunto.Copy());
                }

                return dsEntidades;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);

                throw;
            }
        }
        /// <summary>
        /// Returns every member entity id with no access check and no segmentation filter. For
        /// example, the aggregate "4,12,30" becomes [4, 12, 30], and an empty aggregate becomes an
        /// empty list. int.Parse throws if any piece is not an integer.
        /// </summary>
        public List<int> GetTodosIDSEntidadesDoConjunto(Conjunto conjuntoSelecionado)
        {
            try
            {
                string query = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "entidadeid", tamanho: 10)} " +
                    $"FROM {this.Schema}cbconjunto_entidade " +
                    $"WHERE conjuntoid = {conjuntoSelecionado.ID}";
                string ids = Helper.ExecuteScalar(query, true).ToString();

                if(string.IsNullOrEmpty(ids))
                    return new List<int>();

                return ids.Split(",").Select(int.Parse).ToList();
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Same as the entity version but over cbconjunto_ligacao. All link ids are returned with
        /// no access or segmentation filtering.
        /// </summary>
        public List<int> GetTodosIDsLigacoesDoConjunto(Conjunto conjuntoSelecionado)
        {
            try
            {
                string query = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "ligacaoid", tamanho: 10)} " +
                    $"FROM {this.Schema}cbconjunto_ligacao " +
                    $"WHERE conjuntoid = {conjuntoSelecionado.ID}";
                string ids = Helper.ExecuteScalar(query, true).ToString();

                if (string.IsNullOrEmpty(ids))
                    return new List<int>();

                return ids.Split(",").Select(int.Parse).ToList();
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Follows the same two-step pattern as GetEntidadesConjunto, but rows with an empty id
        /// list are skipped instead of ending the loop. The second query also drops links where
        /// either endpoint entity is hidden from the user's groups.
        /// </summary>
        public DataSet GetLigacoesConjunto(Conjunto conjunto, Usuario usuario)
        {
            DataSet dsLigacoes = new DataSet();
            try
            {
                string script = $"SELECT {BancoDeDadosHelper.RetornaAgregadorStrings(Helper.Provider, "b.ligacaoid", tamanho: 10)} as ids, b.nometabela " +
                    $"FROM {Schema}cbconjunto a " +
                    $"LEFT JOIN {Schema}cbconjunto_ligacao b ON a.id = b.conjuntoid " +
                    $"WHERE a.id = {conjunto.ID} AND (a.usuarioidcriacao = {usuario.UsuarioID} OR a.publico = {BancoDeDadosHelper.RetornaValorBooleanoParaInsert(ConexaoAnalise.Tipo, true)}) " +
                    $"and b.ligacaoid NOT IN ({ScriptSegmentacaoLigacao}) " +
                    $"GROUP BY b.nometabela";

                foreach (DataRow dtr in Helper.DataAdapter(script, true).Tables[0].Rows)
                {
                    if (!string.IsNullOrEmpty(dtr["ids"].ToString()))
                    {
                        // Each link row carries its two endpoint ids from cbligacoes, followed by
                        // every column of the link's own table. The LEFT JOIN keeps a link even
                        // when its table has no matching row, and its columns are then null.
                        string scriptLigacoes = $"SELECT a.entidadeaid, a.entidadebid, b.* " +
                            $"FROM {Schema}cbligacoes a " +
                            $"LEFT JOIN {Schema}{dtr["nometabela"]} b ON a.id = b.id " +
                            $"WHERE a.id IN ({dtr["ids"]}) AND " +
                            $"a.entidadeaid NOT IN ({ScriptSegmentacaoEntidade}) AND  " +
                            $"a.entidadebid NOT IN ({ScriptSegmentacaoEntidade})";

                        DataTable dtbLigacoesConjunto = Helper.DataAdapter(scriptLigacoes, true).Tables[0];
                        dtbLigacoesConjunto.TableName = dtr["nometabela"].ToString();
                        dsLigacoes.Tables.Add(dtbLigacoesConjunto.Copy());
                    }
                }

                return dsLigacoes;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Inserts and audits one entity at a time, so entities before a failure remain in the set.
        /// On Oracle, the member row's ID also comes from SEQUENCE_CBCONJUNTO. Any provider not
        /// listed leaves the script empty.
        /// </summary>
        public void AdicionarEntidadesAoConjunto(Conjunto conjunto, List<Entidade> entidades, Usuario usuario, string ipMaquina)
        {
            LogDAL _log = new LogDAL(this.Helper);

            try
            {
                foreach (var entidade in entidades)
                {
                    string script = string.Empty;
                    switch (Helper.Provider)
                    {
                        case BancoDeDados.Oracle:
                            script = $"INSERT INTO {Schema}cbconjunto_entidade (ID, conjuntoid, entidadeid, datadefinicao, nometabela) " +
                                     $"VALUES ({Schema}SEQUENCE_CBCONJUNTO.NEXTVAL, :conjuntoid, :entidadeid, :datadefinicao, :nometabela)";
                            break;
                        case BancoDeDados.SqlServer:
                        case BancoDeDados.SQLServer2012:
                        case BancoDeDados.MySQL:
                            script = "INSERT INTO " + Schema + "cbconjunto_entidade (conjuntoid, entidadeid, datadefinicao, nometabela) VALUES (@conjuntoid, @entidadeid, @datadefinicao, @nometabela)";
                            break;
                        case BancoDeDados.Postgre:
                            script = "INSERT INTO " + Schema + "cbconjunto_entidade (conjuntoid, entidadeid, datadefinicao, nometabela) VALUES (:conjuntoid, :entidadeid, :datadefinicao, :nometabela)";
                            break;
                    }
                    List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>()
                            {
                                new DBHelper.Parametro("conjuntoid", conjunto.ID),
                                new DBHelper.Parametro("entidadeid", entidade.IdBanco),
                                new DBHelper.Parametro("datadefinicao", DateTime.Now),
                                new DBHelper.Parametro("nometabela", entidade.EntidadeModelo.NomeTabelaBanco)
                            };
                    Helper.ExecuteNonQuery(script, parameters, true);

                    // The success entry records the entity's id as the object, together with the
                    // set's name and ID in the message.
                    _log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, entidade.IdBanco,
                                                                        Lang.Label("Entidade"), Lang.Label("Inserir"),
                                                                        Lang.Label("Inserindo_entidade_ligacao_ao_conjunto_P0_P1", conjunto.Nome,conjunto.ID),
                                                                        Convert.ToInt32(Ferramenta.Conjuntos),
                                                                        Lang.Label("Sucesso"), ipMaquina,
                                                                        string.Empty, true);

                }
            }
            catch (Exception e)
            {
                // The error entry has no object id but does carry the exception message. The
                // exception is then rethrown.
                _log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null,
                                                                         Lang.Label("Entidade"), Lang.Label("Inserir"),
                                                                         Lang.Label("Inserindo_entidade_ligacao_ao_conjunto_P0_P1", conjunto.Nome, conjunto.ID),
                                                                         Convert.ToInt32(Ferramenta.Conjuntos),
                                                                         Lang.Label("Erro"), ipMaquina,
                                                                         e.Message, true);
                throw;
            }
        }
        /// <summary>
        /// Copies the source set's members into the destination set, stamping each copied row with
        /// a new datadefinicao. Entities hidden from the user's groups are not copied, and neither
        /// are links with a hidden endpoint. Each copied item gets its own audit entry.
        /// </summary>
        public void DuplicarItensConjunto(Conjunto conjuntoOrigem, Conjunto conjuntoDestino, Usuario usuario, string ipMaquina)
        {
            LogDAL _log = new LogDAL(this.Helper);
            // Declared outside the try so the catch can report the item being copied when the
            // failure happened. idObjeto is set before each insert, so if the second link fails,
            // the error entry shows tipoObjeto "Ligacao" and that link's id.
            int idObjeto = 0;
            string tipoObjeto = string.Empty;
            try
            {

                string script = $"SELECT * FROM {Schema}cbconjunto_entidade " +
                                $"WHERE conjuntoid = {conjuntoOrigem.ID} and entidadeid not in ({ScriptSegmentacaoEntidade})";
                // The ':' placeholders are rewritten to '@' by DBHelper for SQL Server, PostgreSQL
                // and MySQL. On Oracle the row ID comes from SEQUENCE_CBCONJUNTO, as in
                // AdicionarEntidadesAoConjunto.
                string idOracle = Helper.Provider == BancoDeDados.Oracle ? "ID, " : "";
                // These are empty on every provider except Oracle, so one template serves all
                // providers. On Oracle the statement gains an ID column fed by the sequence.
                string sequenciaOracle = Helper.Provider == BancoDeDados.Oracle ? $"{Schema}SEQUENCE_CBCONJUNTO.NEXTVAL, " : "";
                string insert = $"INSERT INTO {Schema}cbconjunto_entidade" +
                                $"({idOracle}conjuntoid, entidadeid, datadefinicao, nometabela) " +
                                $"VALUES ({sequenciaOracle}:conjuntoid, :entidadeid, :datadefinicao, :nometabela)";
                tipoObjeto = Lang.Label("Entidade");
                // The source rows are read into a DataTable before any insert runs, so the inserts
                // do not affect the rows being iterated.
                foreach (DataRow dtr in Helper.DataAdapter(script, false).Tables[0].Rows)
                {
                    List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                    parameters.Add(new DBHelper.Parametro("conjuntoid", conjuntoDestino.ID));
                    parameters.Add(new DBHelper.Parametro("entidadeid", Convert.ToInt32(dtr["entidadeid"])));
                    parameters.Add(new DBHelper.Parametro("datadefinicao", DateTime.Now));
                    parameters.Add(new DBHelper.Parametro("nometabela", dtr["nometabela"].ToString()));
                    idObjeto = Convert.ToInt32(dtr["entidadeid"]);
                    Helper.ExecuteNonQuery(insert, parameters, false);

                    _log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, idObjeto,
                                                                       tipoObjeto, Lang.Label("Duplicar"),
                                                                       Lang.Label("Duplicando_entidade_ligacao_do_conjunto_P0_P1_para_o_conjunto_P2_P3", conjuntoOrigem.Nome, conjuntoOrigem.ID, conjuntoDestino.Nome, conjuntoDestino.ID),
                                                                       Convert.ToInt32(Ferramenta.Conjuntos),
                                                                       Lang.Label("Sucesso"), ipMaquina,
                                                                       string.Empty, true);
                }

                // Links are copied only when they exist in cbligacoes and neither of their
                // endpoint entities is hidden from the user's groups.
                script = $"SELECT a.* " +
                    $"FROM {Schema}cbconjunto_ligacao a Inner JOIN {Schema}cbligacoes b ON a.ligacaoid = b.id " +
                    $"WHERE a.conjuntoid = {conjuntoOrigem.ID} " +
                    $"and b.entidadeaid NOT IN({ScriptSegmentacaoEntidade}) " +
                    $"and b.entidadebid NOT IN({ScriptSegmentacaoEntidade})";

                insert = $"INSERT INTO {Schema}cbconjunto_ligacao" +
                                $"({idOracle}conjuntoid, ligacaoid, datadefinicao, nometabela) " +
                                $"VALUES ({sequenciaOracle}:conjuntoid, :ligacaoid, :datadefinicao, :nometabela)";
                tipoObjeto = Lang.Label("Ligacao");
                foreach (DataRow dtr in Helper.DataAdapter(script, false).Tables[0].Rows)
                {
                    List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                    parameters.Add(new DBHelper.Parametro("conjuntoid", conjuntoDestino.ID));
                    parameters.Add(new DBHelper.Parametro("ligacaoid", Convert.ToInt32(dtr["ligacaoid"])));
                    parameters.Add(new DBHelper.Parametro("datadefinicao", DateTime.Now));
                    parameters.Add(new DBHelper.Parametro("nometabela", dtr["nometabela"].ToString()));
                    idObjeto = Convert.ToInt32(dtr["ligacaoid"]);
                    Helper.ExecuteNonQuery(insert, parameters, false);

                    _log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, idObjeto,
                                                                       tipoObjeto, Lang.Label("Duplicar"),
                                                                       Lang.Label("Duplicando_entidade_ligacao_do_conjunto_P0_P1_para_o_conjunto_P2_P3", conjuntoOrigem.Nome, conjuntoOrigem.ID, conjuntoDestino.Nome, conjuntoDestino.ID),
                                                                       Convert.ToInt32(Ferramenta.Conjuntos),
                                                                       Lang.Label("Sucesso"), ipMaquina,
                                                                       string.Empty, true);
                }

            }
            catch (Exception e)
            {

                _log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, idObjeto,
                                                                      tipoObjeto, Lang.Label("Duplicar"),
                                                                      Lang.Label("Duplicando_entidade_ligacao_do_conjunto_P0_P1_para_o_conjunto_P2_P3", conjuntoOrigem.Nome, conjuntoOrigem.ID, conjuntoDestino.Nome, conjuntoDestino.ID),
                                                                      Convert.ToInt32(Ferramenta.Conjuntos),
                                                                      Lang.Label("Erro"), ipMaquina,
                                                                      e.Message, true);
                throw;
            }
            finally
            {
                // The connection is closed whether the copy succeeded or failed, but only if it is
                // currently open.
                if (Helper.ConexaoStatus == ConnectionState.Open)
                    Helper.ConexaoFechar();
            }
        }
        /// <summary>
        /// Mirrors AdicionarEntidadesAoConjunto for links, inserting and auditing one link at a
        /// time. Unlike Inserir, repeated link ids are not skipped.
        /// </summary>
        public void AdicionarLigacoesAoConjunto(Conjunto conjunto, List<Ligacao> ligacoes, Usuario usuario, string ipMaquina)
        {
            LogDAL _log = new LogDAL(this.Helper);
            try
            {
                foreach (var ligacao in ligacoes)
                {
                    string script = string.Empty;
                    switch (Helper.Provider)
                    {
                        case BancoDeDados.Oracle:
                            script = $"INSERT INTO {Schema}cbconjunto_ligacao (ID, conjuntoid, ligacaoid, datadefinicao, nometabela) " +
                                $"VALUES ({Schema}SEQUENCE_CBCONJUNTO.NEXTVAL, :conjuntoid, :ligacaoid, :datadefinicao, :nometabela)";
                            break;
                        case BancoDeDados.SqlServer:
                        case BancoDeDados.SQLServer2012:
                        case BancoDeDados.MySQL:
                            script = "INSERT INTO " + Schema + "cbconjunto_ligacao (conjuntoid, ligacaoid, datadefinicao, nometabela) VALUES (@conjuntoid, @ligacaoid, @datadefinicao, @nometabela)";
                            break;
                        case BancoDeDados.Postgre:
                            script = "INSERT INTO " + Schema + "cbconjunto_ligacao (conjuntoid, ligacaoid, datadefinicao, nometabela) VALUES (:conjuntoid, :ligacaoid, :datadefinicao, :nometabela)";
                            break;
                    }
                    List<DBHelper.Parametro> parameters = new List<DBHelper.Parametro>();
                    parameters.Add(new DBHelper.Parametro("conjuntoid", conjunto.ID));
                    parameters.Add(new DBHelper.Parametro("ligacaoid", ligacao.IdBanco));
                    parameters.Add(new DBHelper.Parametro("datadefinicao", DateTime.Now));
                    parameters.Add(new DBHelper.Parametro("nometabela", ligacao.LigacaoModelo.NomeTabelaBanco));

                    Helper.ExecuteNonQuery(script, parameters, true);

                    _log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, ligacao.IdBanco,
                                                                       Lang.Label("Ligacao"), Lang.Label("Inserir"),
                                                                       Lang.Label("Inserindo_entidade_ligacao_ao_conjunto_P0_P1", conjunto.Nome, conjunto.ID),
                                                                       Convert.ToInt32(Ferramenta.Conjuntos),
                                                                       Lang.Label("Sucesso"), ipMaquina,
                                                                       string.Empty, true);
                }
            }
            catch (Exception)
            {

                // The error entry has no object id and an empty detail field, so the exception
                // text is not recorded in the audit. The exception is then rethrown.
                _log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, null,
                                                                       Lang.Label("Ligacao"), Lang.Label("Inserir"),
                                                                       Lang.Label("Inserindo_entidade_ligacao_ao_conjunto_P0_P1", conjunto.Nome, conjunto.ID),
                                                                       Convert.ToInt32(Ferramenta.Conjuntos),
                                                                       Lang.Label("Erro"), ipMaquina,
                                                                       string.Empty, true);
                throw;
            }
        }

        /// <summary>
        /// Member rows are removed first, then the header row. The removal uses one DELETE per
        /// item.
        /// </summary>
        public void Excluir(Conjunto conjunto, List<Entidade> entidades, List<Ligacao> ligacoes, Ferramenta ferramenta, string ipMaquina, Usuario usuario)
        {
            RemoverDados(conjunto, entidades, ligacoes);
            ExcluirConjunto(conjunto.ID, ferramenta, ipMaquina, usuario);
        }
        /// <summary>
        /// Same order as the overload above, but members are removed with one IN-list DELETE per
        /// kind.
        /// </summary>
        public void Excluir(Conjunto conjunto, List<int> idsEntidades, List<int> idLigacoes, Ferramenta ferramenta, string ipMaquina, Usuario usuario)
        {
            RemoverDados(conjunto, idsEntidades, idLigacoes);
            ExcluirConjunto(conjunto.ID, ferramenta, ipMaquina, usuario);
        }
        /// <summary>
        /// Deletes only the header row and then writes an audit entry. It does not touch member
        /// rows, which both Excluir overloads remove beforehand.
        /// </summary>
        public void ExcluirConjunto(int conjuntoId, Ferramenta ferramenta, string ipMaquina, Usuario usuario)
        {
            try
            {
                string script;

                script = $"DELETE FROM {Schema}cbconjunto WHERE id = {conjuntoId}";
                Helper.ExecuteNonQuery(script, true);

                LogDAL log = new LogDAL(this.Helper);
                log.AdicionarLogAuditoria(usuario.UsuarioID, usuario.Login, conjuntoId, Lang.Label("Conjunto"), Lang.Label("Excluir"), Lang.Message("Excluir_Conjunto"), Convert.ToInt32(ferramenta), Lang.Label("Sucesso"), ipMaquina, "", this.ConexaoAnalise);
            }
            catch
            {

                throw;
            }
        }
        /// <summary>
        /// Issues one DELETE per entity and then one per link, each matching both the set and the
        /// item. With two empty lists, nothing is executed.
        /// </summary>
        public void RemoverDados(Conjunto conjunto, List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            try
            {
                if (entidades.Any() || ligacoes.Any())
                {
                    foreach (Entidade entidade in entidades)
                    {
                        string script = $"DELETE FROM {Schema}CBCONJUNTO_ENTIDADE " +
                            $"WHERE conjuntoid = {conjunto.ID} AND entidadeid = {entidade.IdBanco}";

                        Helper.ExecuteNonQuery(script, true);
                    }

                    foreach (Ligacao ligacao in ligacoes)
                    {
                        string script = $"DELETE FROM {Schema}CBCONJUNTO_LIGACAO " +
                            $"WHERE conjuntoid = {conjunto.ID} AND ligacaoid = {ligacao.IdBanco}";

                        Helper.ExecuteNonQuery(script, true);
                    }
                }

            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Sends at most two statements. For example, entity ids [3, 8] become "entidadeid
        /// in(3,8)". An empty list is skipped, which avoids sending an empty IN list. ExecuteScalar
        /// runs the DELETE, and its result is discarded.
        /// </summary>
        public void RemoverDados(Conjunto conjunto, List<int> idsEntidades, List<int> idsLigacoes)
        {
            try
            {
                if (idsEntidades.Any())
                {
                    Helper.ExecuteScalar($"DELETE FROM {Schema}cbconjunto_entidade WHERE conjuntoid = {conjunto.ID} AND entidadeid in({string.Join(",", idsEntidades)})", true);
                }

                if (idsLigacoes.Any())
                {
                    Helper.ExecuteScalar($"DELETE FROM {Schema}cbconjunto_ligacao WHERE conjuntoid = {conjunto.ID} AND ligacaoid in({string.Join(",", idsLigacoes)})", true);
                }

            }
            catch (Exception)
            {

                throw;
            }
        }

    }


}
