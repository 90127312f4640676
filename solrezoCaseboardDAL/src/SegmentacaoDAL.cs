/*
 * Reads and writes per-group segmentation rows that flag entities and links as naoVisualizar,
 * naoAlterar or naoRemover, in the cbsegmentacaoentidade and cbsegmentacaoligacao tables reached
 * through the analysis connection. Each write runs in a transaction on a DBHelper and sends one
 * parameterized INSERT or UPDATE per list item, adjusting the placeholder marker and the boolean
 * encoding to the provider. Each read builds SQL text with the IDs written inline and returns the
 * first table of the DataSet that DataAdapter produces. The first Inserir overload uses the helper
 * kept by the constructor, while every other method creates its own DBHelper from ConexaoAnalise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.DAL
{
    /// <summary>
    /// Holds the analysis connection, its schema prefix and a shared helper, all of which the
    /// constructors fill before any method runs.
    /// </summary>
    public class SegmentacaoDAL
    {
        /// <summary>
        /// Caseboard connection bundle that supplies both server connections; only the
        /// ConexaoCaseboard constructor sets it.
        /// </summary>
        Entities.ConexaoCaseboard Conexao;
        /// <summary>
        /// Analysis-server connection that every method queries, either through Helper or through a
        /// new DBHelper built from it.
        /// </summary>
        Entities.Conexao ConexaoAnalise { get; set; }
        /// <summary>
        /// Historical-server connection copied from the bundle by the first constructor; the
        /// DBHelper constructor leaves it null.
        /// </summary>
        Entities.Conexao? ConexaoHistorico { get; set; }
        /// <summary>
        /// Prefix from GetSchema() that is concatenated straight onto table names, with nothing in
        /// between, in the INSERT, UPDATE and permission queries.
        /// </summary>
        string Schema { get; set; } = string.Empty;
        /// <summary>
        /// Helper whose transaction the first Inserir overload uses; the other methods ignore it
        /// and create their own.
        /// </summary>
        DBHelper Helper { get; set; }

        public SegmentacaoDAL(Entities.ConexaoCaseboard conexao)
        {
            // A null bundle is rejected with NullReferenceException before any field is read.
            if (conexao == null) 
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }
            Conexao = conexao;
            this.ConexaoAnalise = this.Conexao.ConexaoServidorAnalise;
            this.ConexaoHistorico = this.Conexao.ConexaoServidorHistorico;
            // The shared helper is built from the analysis server, so Helper and ConexaoAnalise
            // point at the same database.
            this.Helper = new DBHelper(conexao.ConexaoServidorAnalise);
            this.Schema = this.ConexaoAnalise.GetSchema();
        }

        /// <summary>
        /// Builds the DAL around an existing helper, taking the analysis connection and schema from
        /// it; Conexao stays unset on this path.
        /// </summary>
        public SegmentacaoDAL(DBHelper helper)
        {
            this.Helper = helper;
            this.ConexaoAnalise = helper.Conexao;
            this.Schema = this.ConexaoAnalise.GetSchema();
        }

        /// <summary>
        /// Inserts one segmentation row per item for a single entity or link, all in one
        /// transaction on the shared Helper; the row kind comes from the runtime type of objeto.
        /// </summary>
        public void Inserir(List<Entities.Segmentacao> segmentacoes, Objeto objeto, Entities.Usuario usuario)
        {
            // The transaction opens before the loop, so every item is committed together or none
            // is.
            this.Helper.TransacaoIniciar();
            try
            {
                foreach(var item in segmentacoes)
                {
                    string camposProjetoEGrupo = string.Empty;
                    string valoresProjetoEGrupo = string.Empty;
                    List<DBHelper.Parametro> parametrosProjetoEGrupo = new List<DBHelper.Parametro>();

                    // An Entidade writes its ID to entidadeid; any other Objeto writes it to
                    // ligacaoid.
                    camposProjetoEGrupo = objeto is Entities.Entidade ? "entidadeid, " : "ligacaoid, ";
                    camposProjetoEGrupo += "grupoid, datacriacao, usuarioidcriacao, naovisualizar, naoalterar, naoremover";
                    // The column list and the placeholder list must stay in the same order,
                    // because values are matched to columns by position.
                    valoresProjetoEGrupo = ":pojetoid, :pgrupoid, :pdatacriacao, :pusuarioidcriacao, :pnaovisualizar, :pnaoalterar, :pnaoremover";
                    if (this.Helper.Provider == BancoDeDados.Firebird || this.Helper.Provider == BancoDeDados.SqlServer)
                    {
                        // Firebird and SQL Server get '@' placeholders, so ":pgrupoid" becomes
                        // "@pgrupoid"; the other providers keep ':'.
                        valoresProjetoEGrupo = valoresProjetoEGrupo.Replace(':', '@');
                    }

                    // Parameter names omit the marker and must equal each placeholder minus its
                    // first character.
                    parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pojetoid", objeto.IdBanco));
                    parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pgrupoid", item.GrupoID));
                    // datacriacao takes the local clock at the moment each item is processed, so
                    // rows in one batch can differ slightly.
                    parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pdatacriacao", DateTime.Now));
                    parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pusuarioidcriacao", item.UsuarioIDCriacao));
                    // Only PostgreSQL receives the bool values directly; every other provider gets
                    // the value that RetornaValorBooleanoSQLEOracle returns for each flag.
                    if (this.Helper.Provider != BancoDeDados.Postgre)
                    {
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaovisualizar", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(item.NaoVisualizar)));
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaoalterar", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(item.NaoAlterar)));
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaoremover", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(item.NaoRemover)));
                    }
                    else 
                    {
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaovisualizar", item.NaoVisualizar));
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaoalterar", item.NaoAlterar));
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaoremover", item.NaoRemover));
                    }
                    
                    // The target table follows the same type test as the ID column, so an entity
                    // row is never written to the link table.
                    string table = objeto is Entidade ? "cbsegmentacaoentidade" : "cbsegmentacaoligacao";
                    string insertEntidadesSGP = $"INSERT INTO {Schema}{table} ({camposProjetoEGrupo}) VALUES ({valoresProjetoEGrupo})";
                    Helper.ExecuteNonQuery(insertEntidadesSGP, parametrosProjetoEGrupo, false);
                }

                // Commit runs only after the loop has finished for every item.
                Helper.TransacaoCommit();
            }
            catch (Exception ex)
            {
                // Any failure rolls back the whole batch and prints the message, and the bare
                // throw rethrows the exception with its original stack trace.
                Helper.TransacaoRollback();
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns every link segmentation row for one group, with the group ID written into the
        /// SQL as a number.
        /// </summary>
        public DataTable GetSegmentacoesLigacoesDoGrupo(int grupoID)
        {
            try
            {
                DBHelper helper = new DBHelper(this.ConexaoAnalise);
                // Unlike Schema, this prefix is built from ConexaoAnalise.Schema, with "." added
                // only when that value is non-empty.
                var schema = string.IsNullOrEmpty(this.ConexaoAnalise.Schema) ? "" : this.ConexaoAnalise.Schema + ".";
                var sql = string.Empty;
                // The five server providers share lower-case table names; SQLite gets the
                // upper-case form.
                switch (helper.Provider)
                {
                    case BancoDeDados.Postgre:
                    case BancoDeDados.Firebird:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Oracle:
                        sql = $"SELECT * FROM {schema}cbsegmentacaoligacao WHERE grupoid = {grupoID}";
                        break;
                    case BancoDeDados.SQLite:
                        sql = $"SELECT * FROM {schema}CBSEGMENTACAOLIGACAO WHERE grupoid = {grupoID}";
                        break;
                }
                // Only the first table of the returned DataSet is used.
                return helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts rows for a mix of entities and links, where each tuple's string picks the kind
        /// and the row carries its own ObjetoID, all in one transaction on a new helper.
        /// </summary>
        public void Inserir(List<(string, Entities.Segmentacao)> segmentacoes, Entities.Usuario usuario)
        {
            var helper = new DBHelper(this.ConexaoAnalise);

            helper.TransacaoIniciar();
            try
            {
                // The schema is read again on each call instead of using the Schema field, though
                // both come from GetSchema() on the same connection.
                var schema = ConexaoAnalise.GetSchema();

                foreach (var item in segmentacoes)
                {
                    string camposProjetoEGrupo = string.Empty;
                    string valoresProjetoEGrupo = string.Empty;
                    List<DBHelper.Parametro> parametrosProjetoEGrupo = new List<DBHelper.Parametro>();

                    // Only the exact string "Entidade" selects entidadeid; any other text,
                    // including a different case, is treated as a link.
                    camposProjetoEGrupo = item.Item1 == "Entidade" ? "entidadeid, " : "ligacaoid, ";
                    camposProjetoEGrupo += "grupoid, datacriacao, usuarioidcriacao, naovisualizar, naoalterar, naoremover";
                    valoresProjetoEGrupo = ":pojetoid, :pgrupoid, :pdatacriacao, :pusuarioidcriacao, :pnaovisualizar, :pnaoalterar, :pnaoremover";

                    if (helper.Provider == BancoDeDados.Firebird || helper.Provider == BancoDeDados.SqlServer)
                    {
                        valoresProjetoEGrupo = valoresProjetoEGrupo.Replace(':', '@');
                    }

                    // The object ID comes from each row's ObjetoID, so a single call can target
                    // many objects.
                    parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pojetoid", item.Item2.ObjetoID));
                    parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pgrupoid", item.Item2.GrupoID));
                    parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pdatacriacao", DateTime.Now));
                    parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pusuarioidcriacao", item.Item2.UsuarioIDCriacao));
                    // Boolean flags follow the same provider rule as the first overload: raw bool
                    // for PostgreSQL, converted values for every other provider.
                    if (helper.Provider != BancoDeDados.Postgre)
                    {
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaovisualizar", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(item.Item2.NaoVisualizar)));
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaoalterar", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(item.Item2.NaoAlterar)));
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaoremover", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(item.Item2.NaoRemover)));
                    }
                    else
                    {
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaovisualizar", item.Item2.NaoVisualizar));
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaoalterar", item.Item2.NaoAlterar));
                        parametrosProjetoEGrupo.Add(new DBHelper.Parametro("pnaoremover", item.Item2.NaoRemover));

                    }

                    // The table choice uses the same string test as the column choice, so the two
                    // always agree.
                    var table = item.Item1 == "Entidade" ? "cbsegmentacaoentidade" : "cbsegmentacaoligacao";
                    var insertEntidadesSGP = $"INSERT INTO {schema}{table} ({camposProjetoEGrupo}) VALUES ({valoresProjetoEGrupo})";
                    // This overload passes true as the third argument, unlike the first, which
                    // passes false.
                    helper.ExecuteNonQuery(insertEntidadesSGP, parametrosProjetoEGrupo, true);
                }

                // All tuples are committed together; an exception in any one of them rolls back
                // every insert.
                helper.TransacaoCommit();
            }
            catch (Exception ex)
            {
                helper.TransacaoRollback();
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns every entity segmentation row for one group, the entity counterpart of
        /// GetSegmentacoesLigacoesDoGrupo.
        /// </summary>
        public DataTable GetSegmentacoesEntidadesDoGrupo(int grupoID)
        {
            try
            {
                DBHelper helper = new DBHelper(this.ConexaoAnalise);
                var schema = string.IsNullOrEmpty(this.ConexaoAnalise.Schema) ? "" : this.ConexaoAnalise.Schema + ".";
                var sql = string.Empty;
                // If the provider matches none of these cases, sql stays empty and reaches
                // DataAdapter unchanged.
                switch (helper.Provider)
                {
                    case BancoDeDados.Postgre:
                    case BancoDeDados.Firebird:
                    case BancoDeDados.SqlServer:
                    case BancoDeDados.MySQL:
                    case BancoDeDados.Oracle:
                        sql = $"SELECT * FROM {schema}cbsegmentacaoentidade WHERE grupoid = {grupoID}";
                        break;
                    case BancoDeDados.SQLite:
                        sql = $"SELECT * FROM {schema}CBSEGMENTACAOENTIDADE WHERE grupoid = {grupoID}";
                        break;
                }
                return helper.DataAdapter(sql).Tables[0];
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Updates the three flags and the audit fields of existing rows for one object, one row
        /// per group in the list, in a single transaction.
        /// </summary>
        public void Alterar(List<Segmentacao> segmentacoes, Objeto objeto, Entities.Usuario usuario)
        {
            // A new helper is created here, so this transaction is separate from any transaction
            // open on Helper.
            var helper = new DBHelper(this.ConexaoAnalise);
            helper.TransacaoIniciar();
            try
            {
                foreach (var item in segmentacoes)
                {
                    string set = string.Empty;
                    List<DBHelper.Parametro> parametros = new List<DBHelper.Parametro>();


                    // Placeholders here have no 'p' prefix and are named the same as their
                    // columns, e.g. naoremover=:naoremover.
                    set = "dataalteracao=:dataalteracao, usuarioidalteracao=:usuarioidalteracao, naovisualizar=:naovisualizar, naoalterar=:naoalterar, naoremover=:naoremover";
                    if (helper.Provider == BancoDeDados.Firebird || helper.Provider == BancoDeDados.SqlServer)
                    {
                        set = set.Replace(':', '@');
                    }

                    parametros.Add(new DBHelper.Parametro("ojetoid", objeto.IdBanco));
                    parametros.Add(new DBHelper.Parametro("dataalteracao", DateTime.Now));
                    // The user who made the change comes from the usuario argument, not from the
                    // segmentation item.
                    parametros.Add(new DBHelper.Parametro("usuarioidalteracao", usuario.UsuarioID));
                    // Flag encoding follows the same provider rule as Inserir.
                    if (helper.Provider != BancoDeDados.Postgre)
                    {
                        parametros.Add(new DBHelper.Parametro("naovisualizar", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(item.NaoVisualizar)));
                        parametros.Add(new DBHelper.Parametro("naoalterar", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(item.NaoAlterar)));
                        parametros.Add(new DBHelper.Parametro("naoremover", BancoDeDadosHelper.RetornaValorBooleanoSQLEOracle(item.NaoRemover)));
                    }
                    else
                    {
                        parametros.Add(new DBHelper.Parametro("naovisualizar", item.NaoVisualizar));
                        parametros.Add(new DBHelper.Parametro("naoalterar", item.NaoAlterar));
                        parametros.Add(new DBHelper.Parametro("naoremover", item.NaoRemover));
                    }

                    var table = objeto is Entities.Entidade ? "cbsegmentacaoentidade" : "cbsegmentacaoligacao";
                    var coluna = objeto is Entities.Entidade ? "entidadeid" : "ligacaoid";
                    // The object ID and group ID are written inline; for entity 42 and group 5 the
                    // clause is "WHERE entidadeid = 42 AND grupoid = 5". A pair with no existing
                    // row updates nothing, and no row is inserted.
                    var updateEntidadesSGP = $"UPDATE {Schema}{table} SET {set} WHERE {coluna} = {objeto.IdBanco} AND grupoid = {item.GrupoID}";
                    helper.ExecuteNonQuery(updateEntidadesSGP, parametros, true);

                }
                // Commit follows the full loop, so all groups change together or none do.
                helper.TransacaoCommit();
            }
            catch (Exception ex)
            {
                helper.TransacaoRollback();
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns one row per requested entity, plus one per matching group row, with
        /// naoVisualizar read only from rows that belong to the user's groups.
        /// </summary>
        public DataTable GetPermissaoVisualizarEntidade(List<long> objetosID, Entities.Usuario usuario)
        {
            DBHelper helper = new DBHelper(this.ConexaoAnalise);

            var sqlEntidades = new System.Text.StringBuilder();
            // These providers get the numeric 0 default; PostgreSQL and MySQL fall to the False
            // branch.
            if (helper.Provider == BancoDeDados.SQLite || helper.Provider == BancoDeDados.Firebird || helper.Provider == BancoDeDados.Oracle || helper.Provider == BancoDeDados.SqlServer)
            {
                // The group filter sits in the ON clause rather than the WHERE, so entities with
                // no row for the user's groups still appear, with naoVisualizar 0.
                sqlEntidades.Append($@"
                SELECT cbEntidades.ID AS ""ID"",  
                    CASE WHEN cbSegmentacaoEntidade.naoVisualizar is null THEN 0 ELSE cbSegmentacaoEntidade.naoVisualizar END AS ""naoVisualizar""
                FROM {Schema}cbEntidades
                LEFT JOIN {Schema}cbSegmentacaoEntidade ON {Schema}cbSegmentacaoEntidade.entidadeid = {Schema}cbEntidades.id
                AND {Schema}cbSegmentacaoEntidade.grupoID IN (");
            }
            else
            {
                // This branch uses the table names without the Schema prefix.
                sqlEntidades.Append(@"
                SELECT cbEntidades.ID AS ""ID"",  
                    CASE WHEN cbSegmentacaoEntidade.naoVisualizar is null THEN False ELSE cbSegmentacaoEntidade.naoVisualizar END AS ""naoVisualizar""
                FROM cbEntidades
                LEFT JOIN cbSegmentacaoEntidade ON cbSegmentacaoEntidade.entidadeid = cbEntidades.id
                AND cbSegmentacaoEntidade.grupoID IN (");
            }

            // Each group ID is written followed by a comma; the trailing comma is removed below.
            foreach (var grupoID in usuario.GruposUsuarioPertence)
            {
                sqlEntidades.Append(grupoID.ToString());
                sqlEntidades.Append(",");
            }

            // Removes the trailing comma only when it is the last character: groups 3 and 7 give
            // "IN (3,7," and then "IN (3,7".
            sqlEntidades.Replace(",", "", sqlEntidades.Length - 1, 1);
            // This closes the join's group list and opens the entity list in the WHERE clause.
            sqlEntidades.Append(") WHERE cbEntidades.ID IN (");


            foreach (var entidadeID in objetosID)
            {
                sqlEntidades.Append(entidadeID.ToString());
                sqlEntidades.Append(",");
            }

            // The trailing comma becomes the closing parenthesis: IDs 10 and 12 give "IN (10,12)".
            sqlEntidades.Replace(",", ")", sqlEntidades.Length - 1, 1);

            // An entity with rows for two of the user's groups comes back twice, once per group.
            return helper.DataAdapter(sqlEntidades.ToString()).Tables[0];
        }

        /// <summary>
        /// Returns every segmentation row for the given entities across all groups, without
        /// filtering by user; an entity with no row still yields one row, with null grupoid and
        /// zero or False flags.
        /// </summary>
        public DataTable GetPermissoesEntidade(List<int> entidadesID)
        {
            DBHelper helper = new DBHelper(this.ConexaoAnalise);

            var sqlEntidades = new System.Text.StringBuilder();
            // Oracle is not in this list, unlike the visualization query, so it takes the False
            // branch here.
            if (helper.Provider == BancoDeDados.SQLite || helper.Provider == BancoDeDados.Firebird || helper.Provider == BancoDeDados.SqlServer)
            {
                sqlEntidades.Append($@"
                SELECT {Schema}cbEntidades.ID AS ""ID"",  
                    {Schema}cbSegmentacaoEntidade.grupoid as ""grupoid"",
                    CASE WHEN {Schema}cbSegmentacaoEntidade.naoVisualizar is null THEN 0 ELSE {Schema}cbSegmentacaoEntidade.naoVisualizar END AS ""naoVisualizar"",
                    CASE WHEN {Schema}cbSegmentacaoEntidade.naoAlterar is null THEN 0 ELSE {Schema}cbSegmentacaoEntidade.naoAlterar END AS ""naoAlterar"",
                    CASE WHEN {Schema}cbSegmentacaoEntidade.naoRemover is null THEN 0 ELSE {Schema}cbSegmentacaoEntidade.naoRemover END AS ""naoRemover""
                FROM {Schema}cbEntidades
                LEFT JOIN {Schema}cbSegmentacaoEntidade ON {Schema}cbSegmentacaoEntidade.entidadeid = {Schema}cbEntidades.id");

            }
            else
            {
                sqlEntidades.Append($@"
                SELECT {Schema}cbEntidades.ID AS ""ID"",  
                    cbSegmentacaoEntidade.grupoid as ""grupoid"",
                    CASE WHEN {Schema}cbSegmentacaoEntidade.naoVisualizar is null THEN False ELSE cbSegmentacaoEntidade.naoVisualizar END AS ""naoVisualizar"",
                    CASE WHEN {Schema}cbSegmentacaoEntidade.naoAlterar is null THEN False ELSE cbSegmentacaoEntidade.naoAlterar END AS ""naoAlterar"",
                    CASE WHEN {Schema}cbSegmentacaoEntidade.naoRemover is null THEN False ELSE cbSegmentacaoEntidade.naoRemover END AS ""naoRemover""
                FROM {Schema}cbEntidades
                LEFT JOIN {Schema}cbSegmentacaoEntidade ON {Schema}cbSegmentacaoEntidade.entidadeid = {Schema}cbEntidades.id");
            }

            // The ID filter is added after the provider branch because both branches end at the
            // LEFT JOIN.
            sqlEntidades.Append($" WHERE {Schema}cbEntidades.ID IN (");


            foreach (var entidadeID in entidadesID)
            {
                sqlEntidades.Append(entidadeID.ToString());
                sqlEntidades.Append(",");
            }

            // The same trailing-comma swap closes the list, so the final character has to be the
            // comma from the last ID.
            sqlEntidades.Replace(",", ")", sqlEntidades.Length - 1, 1);

            return helper.DataAdapter(sqlEntidades.ToString()).Tables[0];
        }

        /// <summary>
        /// The link counterpart of GetPermissoesEntidade: all group rows for each requested link,
        /// with NULL flags turned into 0 or False.
        /// </summary>
        public DataTable GetPermissoesLigacao(List<int> ligacoesID)
        {
            DBHelper helper = new DBHelper(this.ConexaoAnalise);

            var sqlEntidades = new System.Text.StringBuilder();
            // As in the entity query, SQLite, Firebird and SQL Server get 0, and every other
            // provider, Oracle included, gets False.
            if (helper.Provider == BancoDeDados.SQLite || helper.Provider == BancoDeDados.Firebird || helper.Provider == BancoDeDados.SqlServer)
            {
                sqlEntidades.Append($@"
                SELECT {Schema}cbligacoes.ID AS ""ID"",
                       {Schema}cbsegmentacaoligacao.grupoid as ""grupoid"",  
                    CASE WHEN {Schema}cbsegmentacaoligacao.naoVisualizar is null THEN 0 ELSE {Schema}cbsegmentacaoligacao.naoVisualizar END AS ""naoVisualizar"",
                    CASE WHEN {Schema}cbsegmentacaoligacao.naoAlterar is null THEN 0 ELSE {Schema}cbsegmentacaoligacao.naoAlterar END AS ""naoAlterar"",
                    CASE WHEN {Schema}cbsegmentacaoligacao.naoRemover is null THEN 0 ELSE {Schema}cbsegmentacaoligacao.naoRemover END AS ""naoRemover""
                FROM {Schema}cbligacoes
                LEFT JOIN {Schema}cbsegmentacaoligacao ON {Schema}cbsegmentacaoligacao.ligacaoid = cbligacoes.id");
            }
            else
            {
                sqlEntidades.Append($@"
                SELECT {Schema}cbligacoes.ID AS ""ID"",  
                    {Schema}cbsegmentacaoligacao.grupoid as ""grupoid"",
                    CASE WHEN {Schema}cbsegmentacaoligacao.naoVisualizar is null THEN False ELSE {Schema}cbsegmentacaoligacao.naoVisualizar END AS ""naoVisualizar"",
                    CASE WHEN {Schema}cbsegmentacaoligacao.naoAlterar is null THEN False ELSE {Schema}cbsegmentacaoligacao.naoAlterar END AS ""naoAlterar"",
                    CASE WHEN {Schema}cbsegmentacaoligacao.naoRemover is null THEN False ELSE {Schema}cbsegmentacaoligacao.naoRemover END AS ""naoRemover""
                FROM {Schema}cbligacoes
                LEFT JOIN {Schema}cbsegmentacaoligacao ON {Schema}cbsegmentacaoligacao.ligacaoid = cbligacoes.id");
            }

            // The WHERE clause holds only the link IDs; no group restriction applies in this
            // query.
            sqlEntidades.Append($" WHERE {Schema}cbligacoes.ID IN (");


            foreach (var ligacaoID in ligacoesID)
            {
                sqlEntidades.Append(ligacaoID.ToString());
                sqlEntidades.Append(",");
            }

            // Closes the ID list by swapping the final comma for ")".
            sqlEntidades.Replace(",", ")", sqlEntidades.Length - 1, 1);

            return helper.DataAdapter(sqlEntidades.ToString()).Tables[0];
        }

        /// <summary>
        /// The link counterpart of GetPermissaoVisualizarEntidade: one row per link for each
        /// matching row in the user's groups, with naoVisualizar defaulting to 0 or False.
        /// </summary>
        public DataTable GetPermissaoVisualizarLigacao(List<long> ligacoesID, Entities.Usuario usuario)
        {
            DBHelper helper = new DBHelper(this.ConexaoAnalise);

            var sqlEntidades = new System.Text.StringBuilder();
            // Same provider split as the entity version, with Oracle in the numeric branch.
            if (helper.Provider == BancoDeDados.SQLite || helper.Provider == BancoDeDados.Firebird || helper.Provider == BancoDeDados.Oracle || helper.Provider == BancoDeDados.SqlServer)
            {
                // The group list stays in the ON clause so that links without segmentation for the
                // user's groups are still returned.
                sqlEntidades.Append($@"
                SELECT cbLigacoes.ID AS ""ID"",  
                    CASE WHEN cbSegmentacaoLigacao.naoVisualizar is null THEN 0 ELSE cbSegmentacaoLigacao.naoVisualizar END AS ""naoVisualizar""
                FROM {Schema}cbLigacoes
                LEFT JOIN {Schema}cbSegmentacaoLigacao ON {Schema}cbSegmentacaoLigacao.ligacaoID = {Schema}cbLigacoes.id
                AND {Schema}cbSegmentacaoLigacao.grupoID IN (");
            }
            else
            {
                sqlEntidades.Append($@"
                SELECT {Schema}cbLigacoes.ID AS ""ID"",  
                    CASE WHEN {Schema}cbSegmentacaoLigacao.naoVisualizar is null THEN False ELSE {Schema}cbSegmentacaoLigacao.naoVisualizar END AS ""naoVisualizar""
                FROM {Schema}cbLigacoes
                LEFT JOIN {Schema}cbSegmentacaoLigacao ON {Schema}cbSegmentacaoLigacao.ligacaoID = cbLigacoes.id
                AND {Schema}cbSegmentacaoLigacao.grupoID IN (");
            }

            // Group IDs come from the user's GruposUsuarioPertence, each one followed by a comma.
            foreach (var grupoID in usuario.GruposUsuarioPertence)
            {
                sqlEntidades.Append(grupoID.ToString());
                sqlEntidades.Append(",");
            }

            // Removes the comma after the last group ID before the group list is closed.
            sqlEntidades.Replace(",", "", sqlEntidades.Length - 1, 1);
            sqlEntidades.Append(") WHERE cbLigacoes.ID IN (");


            foreach (var ligacaoID in ligacoesID)
            {
                sqlEntidades.Append(ligacaoID.ToString());
                sqlEntidades.Append(",");
            }

            // Closes the link ID list, giving for example "IN (5,8)".
            sqlEntidades.Replace(",", ")", sqlEntidades.Length - 1, 1);

            return helper.DataAdapter(sqlEntidades.ToString()).Tables[0];
        }
    }

}
