/*
 * Reads and writes group records in the CBGRUPO table and the tables linked to it, adapting the
 * SQL text to the configured database type. Each public method builds its statement, picks a
 * variant by switching on _conexao.Tipo or dbHelper.Provider, creates a fresh DBHelper from the
 * connection string and type, passes named parameters, and disposes any reader before returning.
 * The schema prefix is computed once in the constructor and placed before table names in the
 * statements that use it. PopulaGrupo turns the current reader row into a Grupo for both the
 * lookup by name and the full listing. Excluir removes the rows that point at a group before the
 * group row itself, all inside one transaction.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;

namespace _solrezo.Caseboard.DAL
{
    public class GrupoDAL
    {
        /// <summary>
        /// Connection settings shared by every method; only ConnectionString, Tipo and Schema are
        /// read from it.
        /// </summary>
        private Conexao _conexao;
        /// <summary>
        /// Either empty or the schema name followed by a dot, so it can go straight before a table
        /// name in a format string: schema "CB" gives "CB.", and "{0}CBGRUPO" becomes "CB.CBGRUPO";
        /// an empty schema leaves plain "CBGRUPO".
        /// </summary>
        private string Schema { get; set; }
        
        public GrupoDAL(Conexao conexao)
        {
            // Rejecting null here lets every other method use _conexao without checking it.
            if (conexao == null)
                throw new NullReferenceException("Conexão não pode ser nula");

            _conexao = conexao;
            Schema = string.IsNullOrEmpty(conexao.Schema) ? "" : conexao.Schema + ".";
        }

        /// <summary>
        /// Creation date comes from this process's local clock, not from the database, and the user
        /// passed in is recorded as the creator.
        /// </summary>
        public void Inserir(string nome, int usuarioLogadoID)
        {
            // Oracle variant: the ID comes from the schema's SEQUENCE_CBGRUPO sequence inside the
            // INSERT itself.
            var command =
                string.Format(@"INSERT INTO {0}CBGRUPO (ID, DataCriacao, UsuarioIDCriacao, Nome) 
                             VALUES ({0}SEQUENCE_CBGRUPO.NextVal, :pDataCriacao, :pUsuarioIDCriacao, :pNome)",
                              Schema);

            // The other variant omits ID entirely, so the database must generate it; it carries no
            // schema prefix and uses '@' markers.
            var commandSqlServer =
                    @"INSERT INTO CBGRUPO (DataCriacao, UsuarioIDCriacao, Nome) 
                             VALUES (@pDataCriacao, @pUsuarioIDCriacao, @pNome)";

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pDataCriacao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIdCriacao", usuarioLogadoID));
            parametros.Add(new DBHelper.Parametro("pNome", nome));

            // Only the four listed providers run a statement; for any other provider the method
            // returns without inserting anything and without an error.
            switch (dbHelper.Provider)
            {
                case BancoDeDados.Oracle:
                    dbHelper.ExecuteNonQuery(command, parametros);
                    break;
                case BancoDeDados.SqlServer:
                case BancoDeDados.Teradata:
                case BancoDeDados.MariaDB:
                    dbHelper.ExecuteNonQuery(commandSqlServer, parametros);
                    break;
            }
        }

        /// <summary>
        /// Overwrites the name and stamps the alteration date and user on the row whose ID equals
        /// grupo.GrupoID; grupo must not be null because its fields are read directly.
        /// </summary>
        public void Alterar(Grupo grupo, int usuarioLogadoID)
        {
            string command = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                    command = @"UPDATE CBGRUPO SET DataAlteracao = :pDataAlteracao, UsuarioIDAlteracao = :pUsuarioIDAlteracao, Nome = :pNome WHERE ID = :pID";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Teradata:
                case BancoDeDados.MariaDB:
                    command = string.Format(@"UPDATE {0}CBGRUPO SET DataAlteracao = :pDataAlteracao, UsuarioIDAlteracao = :pUsuarioIDAlteracao, Nome = :pNome WHERE ID = :pID", Schema);
                    break;
            }
                 
            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pDataAlteracao", DateTime.Now));
            parametros.Add(new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioLogadoID));
            parametros.Add(new DBHelper.Parametro("pNome", grupo.Nome));
            parametros.Add(new DBHelper.Parametro("pID", grupo.GrupoID));

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            dbHelper.ExecuteNonQuery(command, parametros, true);
        }

        /// <summary>
        /// Deletion order is segmentation objects, segmentation links, user memberships and finally
        /// the group row, so rows that refer to the group by GRUPOID are gone before the CBGRUPO
        /// row is removed.
        /// </summary>
        public void Excluir(int grupoID, int usuarioID)
        {
            string command = string.Format(@"DELETE FROM {0}CBSEGMENTACAOOBJETO WHERE GRUPOID = :pGrupoID", Schema);
            string comandoExcluirLigacoesGrupo = string.Format(@"DELETE FROM {0}CBSEGMENTACAOLIGACAO WHERE GRUPOID = :pGrupoID", Schema);
            string comandoExcluirUsuariosGrupo = string.Format(@"DELETE FROM {0}CBGRUPO_USUARIO WHERE GRUPOID = :pGrupoID", Schema);
            string comandoExcluirGrupo = string.Format(@"DELETE FROM {0}CBGRUPO WHERE ID = :pGrupoID", Schema);

            // One parameter list serves all four statements because each of them filters on the
            // same pGrupoID marker.
            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pGrupoID", grupoID));

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            // The four deletes share the transaction begun here, and it is committed only after
            // the last one has run.
            dbHelper.TransacaoIniciar(IsolationLevel.Unspecified);

            // SQL Server needs '@' markers, so each statement has ':' replaced with '@'; Replace
            // changes every colon in the text, and these statements contain colons only in their
            // markers.
            if (dbHelper.Provider == BancoDeDados.SqlServer)
            {
                dbHelper.ExecuteNonQuery(command.Replace(':', '@'), parametros, true);
                dbHelper.ExecuteNonQuery(comandoExcluirLigacoesGrupo.Replace(':', '@'), parametros, true);
                dbHelper.ExecuteNonQuery(comandoExcluirUsuariosGrupo.Replace(':', '@'), parametros, true);
                dbHelper.ExecuteNonQuery(comandoExcluirGrupo.Replace(':', '@'), parametros, true);
            }
            else
            {
                dbHelper.ExecuteNonQuery(command, parametros, true);
                dbHelper.ExecuteNonQuery(comandoExcluirLigacoesGrupo, parametros, true);
                dbHelper.ExecuteNonQuery(comandoExcluirUsuariosGrupo, parametros, true);
                dbHelper.ExecuteNonQuery(comandoExcluirGrupo, parametros, true);
            }

            dbHelper.TransacaoCommit(false);
        }

        /// <summary>
        /// Maps the row the reader is positioned on; ID, DataCriacao, UsuarioIDCriacao and Nome are
        /// converted unconditionally and must be present.
        /// </summary>
        private static Grupo PopulaGrupo(DbDataReader dr)
        {
            var grupo = new Grupo();
            grupo.GrupoID = Convert.ToInt32(dr["ID"]);
            grupo.DataCriacao = Convert.ToDateTime(dr["DataCriacao"]);
            grupo.UsuarioIDCriacao = Convert.ToInt32(dr["UsuarioIDCriacao"]);
            grupo.Nome = dr["Nome"].ToString();

            // A database NULL turns into an empty string through ToString, so a never-altered
            // group keeps the property's default value instead of making Convert throw.
            if (dr["DataAlteracao"].ToString() != "")
                grupo.DataAlteracao = Convert.ToDateTime(dr["DataAlteracao"]);

            if (dr["UsuarioIDAlteracao"].ToString() != "")
                grupo.UsuarioIDAlteracao = Convert.ToInt32(dr["UsuarioIDAlteracao"]);                       

            return grupo;
        }

        /// <summary>
        /// Returns the ID read back from the matching row, or 0 when no row matches; because 0 is
        /// rejected as input, a 0 result always means not found. Example: GetGrupo(5) returns 5 if
        /// group 5 exists, otherwise 0.
        /// </summary>
        public int GetGrupo(int grupoID)
        {
            if (grupoID == 0)
                throw new Exception(Lang.Message("ID_do_grupo_nao_pode_ser_0"));

            int grupo = 0;
            string command = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                    command = @"SELECT * FROM CBGRUPO WHERE ID = @pID";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Teradata:
                case BancoDeDados.MariaDB:
                    command = string.Format(@"SELECT * FROM {0}CBGRUPO WHERE ID = :pID", Schema);
                    break;
            }
                
            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pID", grupoID));

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            // The SQL Server text already has '@' markers, so Replace finds no colon there; only
            // the first row is read.
            var dr = dbHelper.ExecuteReader((dbHelper.Provider == BancoDeDados.SqlServer ? command.Replace(':','@') : command), parametros);

            if (dr.HasRows)
            {
                dr.Read();
                grupo = Convert.ToInt32(dr["id"]);
            }

            dr.Dispose();
            return grupo;
        }

        public Grupo GetGrupoPorNome(string nome)
        {
            Grupo grupo = null;
            string command = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MariaDB:
                    // SQL Server and MariaDB share this text, which has no schema prefix.
                    command = @"
                    SELECT 
                      * 
                    FROM 
                      CBGRUPO 
                    WHERE 
                      nome = @nome";
                    break;

                case BancoDeDados.Oracle:
                case BancoDeDados.Teradata:
                    command = string.Format(@"
                    SELECT 
                      * 
                    FROM 
                      {0}CBGRUPO 
                    WHERE 
                      nome = :nome", Schema);
                    break;
            }

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("nome", nome));

            var dr = dbHelper.ExecuteReader(command, parametros);
            if (dr.HasRows)
            {
                dr.Read();
                grupo = PopulaGrupo(dr);
            }

            dr.Dispose();
            return grupo;
        }

        /// <summary>
        /// Lists every group ordered by NOME; an empty table yields an empty collection rather than
        /// null.
        /// </summary>
        public ObservableCollection<Grupo> GetGrupos()
        {
            var grupos = new ObservableCollection<Grupo>();

            string command = string.Empty;
            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MariaDB:
                    command = @"SELECT * FROM CBGRUPO ORDER BY NOME";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Teradata:
                    command = string.Format(@"SELECT * FROM {0}CBGRUPO ORDER BY NOME", Schema);
                    break;
            }

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            // This query takes no parameters, so the overload without a parameter list is used.
            var dr = dbHelper.ExecuteReader(command);

            while (dr.Read())
            {
                grupos.Add(PopulaGrupo(dr));
            }

            dr.Dispose();
            return grupos;
        }

        /// <summary>
        /// Returns only the IDs of groups the user belongs to through CBGRUPO_USUARIO, ordered by
        /// group name; a user with no memberships gets an empty collection.
        /// </summary>
        public ObservableCollection<int> GetGrupos(int usuarioID)
        {
            var grupos = new ObservableCollection<int>();
            string command = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MariaDB:
                    command = @"SELECT * FROM CBGRUPO INNER JOIN CBGRUPO_USUARIO ON CBGRUPO_USUARIO.GrupoID = CBGRUPO.ID  WHERE CBGRUPO_USUARIO.UsuarioID = @pUsuarioID ORDER BY CBGRUPO.NOME";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Teradata:
                    command = string.Format(@"SELECT * FROM {0}CBGRUPO INNER JOIN {0}CBGRUPO_USUARIO ON {0}CBGRUPO_USUARIO.GrupoID = CBGRUPO.ID  WHERE {0}CBGRUPO_USUARIO.UsuarioID = :pUsuarioID ORDER BY {0}CBGRUPO.NOME", Schema);
                    break;
            }

            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pUsuarioID", usuarioID));

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            var dr = dbHelper.ExecuteReader((dbHelper.Provider == BancoDeDados.SqlServer ? command.Replace(':', '@') : command), parametros);

            while (dr.Read())
            {
                grupos.Add(Convert.ToInt32(dr["id"]));
            }

            dr.Dispose();
            return grupos;
        }

        /// <summary>
        /// True as soon as at least one row has exactly this name; the comparison is the database's
        /// own equality, so case sensitivity follows its collation.
        /// </summary>
        public bool VerificaSeNomeDoGrupoExiste(string nome)
        {
            bool nomeDoGrupoExiste = false;
            string command = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MariaDB:
                    command=  @"SELECT ID FROM CBGRUPO WHERE NOME = @pNome";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Teradata:
                    command = string.Format(@"SELECT ID FROM {0}CBGRUPO WHERE NOME = :pNome", Schema);
                    break;
            }

            var parametros = new List<DBHelper.Parametro>();
            parametros.Add(new DBHelper.Parametro("pNome", nome));

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            var dr = dbHelper.ExecuteReader(command, parametros);

            if (dr.HasRows)
            {
                nomeDoGrupoExiste = true;
            }

            dr.Dispose();
            return nomeDoGrupoExiste;
        }

        /// <summary>
        /// Joins memberships to both the group and the user tables and reports true when any
        /// membership matches the login and the group name together.
        /// </summary>
        public bool VerificaSeUsuarioPertenceAoGrupo(string login, string nomeGrupo)
        {
            var usuarioPertenceAoGrupo = false;
            string command = string.Empty;

            switch (_conexao.Tipo)
            {
                case BancoDeDados.SqlServer:
                case BancoDeDados.MariaDB:
                    command = @"
                        SELECT 
                          u.id
                        FROM
                          cbgrupo_usuario gu 
                          JOIN cbgrupo g ON gu.grupoid = g.id
                          JOIN cbusuario u ON gu.usuarioid = u.id
                        WHERE
                          u.login = @login AND
                          g.nome = @nomeGrupo
                    ";
                    break;
                case BancoDeDados.Oracle:
                case BancoDeDados.Teradata:
                    command = string.Format(@"
                        SELECT 
                          u.id
                        FROM
                          {0}CBGRUPO_USUARIO gu 
                          JOIN {0}CBGRUPO g ON gu.grupoid = g.id
                          JOIN {0}CBUSUARIO u ON gu.usuarioid = u.id
                        WHERE
                          u.login = :login AND
                          g.nome = :nomeGrupo
                    ", Schema);
                    break;
            }

            // The parameter names carry no prefix so that they bind to both the '@' and ':'
            // markers of the two variants.
            var parametros = new List<DBHelper.Parametro>() {
                new DBHelper.Parametro("login", login),
                new DBHelper.Parametro("nomeGrupo", nomeGrupo)
            };

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            var dr = dbHelper.ExecuteReader(command, parametros);

            if (dr.HasRows) {
                usuarioPertenceAoGrupo = true;
            }

            dr.Dispose();
            return usuarioPertenceAoGrupo;
        }
    }
}
