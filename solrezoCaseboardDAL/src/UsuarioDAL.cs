/*
 * Creates, edits, blocks, enables and reads users in CBUSUARIO, and keeps their group memberships
 * in CBGRUPO_USUARIO. Behaviour varies by provider: Oracle, Teradata, SqlServer or MySQL. Each
 * public method builds its own DBHelper from the stored connection. Inserir and Alterar open a
 * transaction and pass that same helper to the membership helpers, so the user row and its groups
 * are committed together. Scripts are written with ':' parameter prefixes, and most readers and
 * AlterarSenha switch them to '@' for Teradata and MySQL. Passwords go through Senhas.Criptografar
 * before they are stored or compared. PopulaUsuario maps each row to a Usuario.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;

namespace _solrezo.Caseboard.DAL
{
    public class UsuarioDAL
    {
        /// <summary>
        /// Its ConnectionString and Tipo are used to build every DBHelper in this class.
        /// </summary>
        private readonly Conexao _conexao;
        private string Schema { get; set; }

        public UsuarioDAL(Conexao conexao)
        {
            if (conexao == null)
            {
                throw new NullReferenceException("Conexão não pode ser nula");
            }

            _conexao = conexao;
            // Either empty or the schema plus a dot, e.g. "cb" gives "cb.CBUSUARIO".
            Schema = string.IsNullOrEmpty(conexao.Schema) ? "" : conexao.Schema + ".";
        }

        /// <summary>
        /// Inserts the user, gets the new id in a provider-specific way, then inserts each group
        /// link on the same transaction.
        /// </summary>
        public void Inserir(int usuarioLogadoID, string login, string nomeCompleto, string descricao, string email,
            string celularSMS, string senha, bool administrador, List<int> grupos)
        {
            // Stays 0 if the provider matches no case in the switch below, which leads to the
            // exception after it.
            int usuarioId = 0;
            // Takes the id from the sequence's NextVal and hands it back through the output
            // parameter pIDRetorno; Inativo is the literal 0.
            var scriptPostgresql = "INSERT INTO " + Schema + "CBUSUARIO (ID, DataCriacao, UsuarioIDCriacao, Login, NomeCompleto, Descricao, Email, CelularSMS, Senha, Inativo, Administrador) " +
                                   "\r\n                             VALUES (" + Schema + "SEQUENCE_CBUSUARIO.NextVal, :pDataCriacao, :pUsuarioIDCriacao, :pLogin, :pNomeCompleto, :pDescricao, :pEmail, :pCelularSMS, :pSenha, 0, :pAdministrador) RETURNING ID INTO :pIDRetorno";
            // Here and in the next two scripts, the database assigns ID and the trailing SELECT or
            // returning clause yields it as a scalar; Inativo is '0'.
            var scriptMysql = "INSERT INTO " + Schema + "CBUSUARIO (DataCriacao, UsuarioIDCriacao, Login, NomeCompleto, Descricao, Email, CelularSMS, Senha, Inativo, Administrador) " +
                                   "\r\n                             VALUES (@pDataCriacao, @pUsuarioIDCriacao, @pLogin, @pNomeCompleto, @pDescricao, @pEmail, @pCelularSMS, @pSenha, '0', @pAdministrador) SELECT @@IDENTITY";
            var scriptTeradata = "INSERT INTO " + Schema + "CBUSUARIO (DataCriacao, UsuarioIDCriacao, Login, NomeCompleto, Descricao, Email, CelularSMS, Senha, Inativo, Administrador) " +
                                   "\r\n                             VALUES (:pDataCriacao, :pUsuarioIDCriacao, :pLogin, :pNomeCompleto, :pDescricao, :pEmail, :pCelularSMS, :pSenha, '0', :pAdministrador) returning id;";
            var scriptSqlServer = "INSERT INTO " + Schema + "CBUSUARIO (DataCriacao, UsuarioIDCriacao, Login, NomeCompleto, Descricao, Email, CelularSMS, Senha, Inativo, Administrador) " +
                                   "\r\n                             VALUES (@pDataCriacao, @pUsuarioIDCriacao, @pLogin, @pNomeCompleto, @pDescricao, @pEmail, @pCelularSMS, @pSenha, '0', @pAdministrador); SELECT LAST_INSERT_ID();";

            // One helper carries the transaction for the user insert and for all the group
            // inserts.
            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            dbHelper.TransacaoIniciar(IsolationLevel.Unspecified);

            // pDataCriacao is local time; the password is stored only in its encrypted form.
            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pDataCriacao", DateTime.Now),
                new DBHelper.Parametro("pUsuarioIdCriacao", usuarioLogadoID),
                new DBHelper.Parametro("pLogin", login),
                new DBHelper.Parametro("pNomeCompleto", nomeCompleto),
                new DBHelper.Parametro("pDescricao", descricao),
                new DBHelper.Parametro("pEmail", email),
                new DBHelper.Parametro("pCelularSMS", celularSMS),
                new DBHelper.Parametro("pSenha", Senhas.Criptografar(senha))
            };

            // SqlServer gets the char '1' or '0'; the other providers get the integer 1 or 0.
            if (dbHelper.Provider == BancoDeDados.SqlServer)
            {
                pars.Add(new DBHelper.Parametro("pAdministrador", administrador ? '1' : '0'));
            }
            else pars.Add(new DBHelper.Parametro("pAdministrador", administrador ? 1 : 0));

            // Oracle runs scriptPostgresql with an output parameter, Teradata runs scriptMysql,
            // SqlServer runs scriptTeradata and MySQL runs scriptSqlServer.
            switch (dbHelper.Provider)
            {
                case BancoDeDados.Oracle:
                    pars.Add(new DBHelper.Parametro("pIDRETORNO", 0, ParameterDirection.Output));
                    dbHelper.ExecuteNonQuery(scriptPostgresql, pars, false, true);
                    // The id is read from the command's output parameter after execution, then the
                    // command is disposed.
                    usuarioId = Convert.ToInt32(dbHelper.cmd.Parameters["pIDRETORNO"].Value);
                    dbHelper.cmd.Dispose();
                    break;
                case BancoDeDados.Teradata:
                    usuarioId = Convert.ToInt32(dbHelper.ExecuteScalar(scriptMysql, pars, false));
                    break;
                case BancoDeDados.SqlServer:
                    usuarioId = Convert.ToInt32(dbHelper.ExecuteScalar(scriptTeradata, pars, false));
                    break;
                case BancoDeDados.MySQL:
                    usuarioId = Convert.ToInt32(dbHelper.ExecuteScalar(scriptSqlServer, pars, false));
                    break;
            }

            // An id of 0 is treated as a failed insert, and the exception is thrown before the
            // commit.
            if (usuarioId == 0)
            {
                throw new Exception(Lang.Message("UsuarioID_0"));
            }

            // Passing dbHelper keeps each group insert inside the open transaction.
            foreach (var grupo in grupos)
            {
                AdicionarUsuarioAoGrupo(usuarioLogadoID, usuarioId, grupo, dbHelper);
            }

            dbHelper.TransacaoCommit(false);
        }

        /// <summary>
        /// Uses the given helper, or a new one if it is null; the parameters here use the '@'
        /// prefix.
        /// </summary>
        private void AdicionarUsuarioAoGrupo(int usuarioLogadoID, int usuarioID, int grupoID, DBHelper dbHelper)
        {
            var script = string.Format("INSERT INTO {0}CBGRUPO_USUARIO (grupoID, usuarioID, dataCriacao, usuarioIdCriacao) " +
                                       "VALUES (@pGrupoID, @pUsuarioID, @pDataCriacao, @pUsuarioIdCriacao)", Schema);

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pGrupoID", grupoID),
                new DBHelper.Parametro("pUsuarioID", usuarioID),
                new DBHelper.Parametro("pDataCriacao", DateTime.Now),
                new DBHelper.Parametro("pUsuarioIdCriacao", usuarioLogadoID)
            };

            DBHelper dH = dbHelper != null ? dbHelper : new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            dH.ExecuteNonQuery(script, pars, true);
        }

        /// <summary>
        /// Deletes every membership row of the user.
        /// </summary>
        private void RemoverTodosGruposDoUsuario(int usuarioID, DBHelper dbHelper)
        {
            var script = string.Format("DELETE FROM {0}CBGRUPO_USUARIO WHERE usuarioID = @pUsuarioID", Schema);

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pUsuarioID", usuarioID)
            };

            DBHelper dH = dbHelper != null ? dbHelper : new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            dH.ExecuteNonQuery(script, pars, true);
        }

        /// <summary>
        /// Updates name, description, email, phone and admin flag, but not Login or Senha, then
        /// replaces the memberships, all in one transaction.
        /// </summary>
        public void Alterar(int usuarioLogadoID, Usuario usuario)
        {
            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);
            dbHelper.TransacaoIniciar(IsolationLevel.Unspecified);

            var script = string.Format("UPDATE {0}CBUSUARIO SET DataAlteracao = :pDataAlteracao, UsuarioIDAlteracao = :pUsuarioIDAlteracao, \r\n                " +
                                       "NomeCompleto = :pNomeCompleto, Descricao = :pDescricao, Email = :pEmail, CelularSMS = :pCelularSMS, Administrador = :pAdministrador WHERE ID = :pID", Schema);

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pDataAlteracao", DateTime.Now),
                new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioLogadoID),
                new DBHelper.Parametro("pNomeCompleto", usuario.NomeCompleto),
                new DBHelper.Parametro("pDescricao", usuario.Descricao),
                new DBHelper.Parametro("pEmail", usuario.Email),
                new DBHelper.Parametro("pCelularSMS", usuario.Telefone)
            };

            if (dbHelper.Provider == BancoDeDados.SqlServer)
            {
                pars.Add(new DBHelper.Parametro("pAdministrador", usuario.Administrador ? '1' : '0'));
            }
            else pars.Add(new DBHelper.Parametro("pAdministrador", usuario.Administrador ? 1 : 0));

            pars.Add(new DBHelper.Parametro("pID", usuario.UsuarioID));

            dbHelper.ExecuteNonQuery(script, pars, true);

            // The delete must come before the inserts so that the final memberships equal
            // GruposUsuarioPertence; reversed, the new rows would be removed.
            RemoverTodosGruposDoUsuario(usuario.UsuarioID, dbHelper);

            foreach (var grupo in usuario.GruposUsuarioPertence)
            {
                AdicionarUsuarioAoGrupo(usuarioLogadoID, usuario.UsuarioID, grupo, dbHelper);
            }

            dbHelper.TransacaoCommit(false);
        }

        /// <summary>
        /// Sets INATIVO to a literal put into the SQL text: "TRUE" for SqlServer, 1 otherwise. No
        /// transaction is used.
        /// </summary>
        public void Bloquear(int usuarioParaBloquearID, int usuarioLogadoID)
        {
            var script = string.Format("UPDATE {0}CBUSUARIO SET DataAlteracao = :pDataAlteracao, UsuarioIDAlteracao = :pUsuarioIDAlteracao, \r\n                              " +
                                       "INATIVO = {1} WHERE ID = :pID", Schema, _conexao.Tipo == BancoDeDados.SqlServer ? "TRUE" : 1.ToString());

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pDataAlteracao", DateTime.Now),
                new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioLogadoID),
                new DBHelper.Parametro("pID", usuarioParaBloquearID)
            };

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            dbHelper.ExecuteNonQuery(script, pars, true);
        }

        /// <summary>
        /// Writes INATIVO '0' for every provider, the value GetUsuario(login, senha) filters on.
        /// </summary>
        public void Habilitar(int usuarioParaHabilitarID, int usuarioLogadoID)
        {
            var script = string.Format("UPDATE {0}CBUSUARIO SET DataAlteracao = :pDataAlteracao, UsuarioIDAlteracao = :pUsuarioIDAlteracao, \r\n                              " +
                                       "INATIVO = '0' WHERE ID = :pID", Schema);

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pDataAlteracao", DateTime.Now),
                new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioLogadoID),
                new DBHelper.Parametro("pID", usuarioParaHabilitarID)
            };

            var dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            dbHelper.ExecuteNonQuery(script, pars, true);
        }

        /// <summary>
        /// Reads the reader's current row, so the caller must have called Read. Inativo and
        /// Administrador are true only when the value equals 1. DataAlteracao and
        /// UsuarioIDAlteracao are set only when non-empty; DBNull.ToString() gives "", so null
        /// columns leave the defaults.
        /// </summary>
        private static Usuario PopulaUsuario(DbDataReader dr)
        {
            Usuario u = new Usuario();
            u.UsuarioID = Convert.ToInt32(dr["ID"]);
            u.DataCriacao = Convert.ToDateTime(dr["DataCriacao"]);
            u.UsuarioIDCriacao = Convert.ToInt32(dr["UsuarioIDCriacao"]);
            u.Login = dr["Login"].ToString();
            u.NomeCompleto = dr["NomeCompleto"].ToString();
            u.Senha = dr["Senha"].ToString();

            if (Convert.ToInt16(dr["Inativo"]) == 1)
            {
                u.Inativo = true;
            }
            else u.Inativo = false;

            if (Convert.ToInt16(dr["Administrador"]) == 1)
            {
                u.Administrador = true;
            }
            else u.Administrador = false;

            if (dr["DataAlteracao"].ToString() != "")
            {
                u.DataAlteracao = Convert.ToDateTime(dr["DataAlteracao"]);
            }

            if (dr["UsuarioIDAlteracao"].ToString() != "")
            {
                u.UsuarioIDAlteracao = Convert.ToInt32(dr["UsuarioIDAlteracao"]);
            }

            u.Descricao = dr["Descricao"].ToString();
            u.Email = dr["Email"].ToString();
            u.Telefone = dr["CelularSMS"].ToString();

            return u;
        }

        /// <summary>
        /// Rejects empty strings, then matches login, encrypted password and INATIVO '0'. A wrong
        /// password and a blocked user both throw the same labelled exception. Only the first row
        /// is read.
        /// </summary>
        public Usuario GetUsuario(string login, string senha)
        {
            if (login == "" || senha == "")
            {
                throw new Exception(Lang.Message("Login_e_ou_senha_em_brancos"));
            }

            Usuario u = null;
            string script;

            var senhaCriptografada = Senhas.Criptografar(senha);

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pLogin", login),
                new DBHelper.Parametro("pSenha", senhaCriptografada)
            };

            script = string.Format("SELECT * FROM {0}CBUSUARIO WHERE LOGIN = :pLogin AND SENHA = :pSenha AND INATIVO = '0'", Schema);

            var drH = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            // For Teradata and MySQL every ':' in the script becomes '@', e.g. ":pLogin" becomes
            // "@pLogin".
            var dr = drH.ExecuteReader(drH.Provider == BancoDeDados.Teradata || drH.Provider == BancoDeDados.MySQL
                ? script.Replace(':', '@')
                : script, pars);
            if (dr.HasRows)
            {
                dr.Read();
                u = PopulaUsuario(dr);
            }
            else
            {
                // The reader is disposed before throwing.
                dr.Dispose();
                throw new Exception(Lang.Label("3550"));
            }

            dr.Dispose();

            return u;
        }

        /// <summary>
        /// Rejects id 0 and returns null when no row matches; inactive users are returned as well.
        /// </summary>
        public Usuario GetUsuario(int usuarioID)
        {
            if (usuarioID == 0)
            {
                throw new Exception(Lang.Message("ID_do_usuario_nao_pode_ser_0"));
            }

            Usuario u = null;

            var script = string.Format("SELECT * FROM {0}CBUSUARIO WHERE ID = :pID", Schema);

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pID", usuarioID)
            };

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            var dr = dbHelper.ExecuteReader(dbHelper.Provider == BancoDeDados.Teradata || dbHelper.Provider == BancoDeDados.MySQL ? script.Replace(':', '@') : script, pars);
            if (dr.HasRows)
            {
                dr.Read();
                u = PopulaUsuario(dr);
            }

            dr.Dispose();

            return u;
        }

        /// <summary>
        /// Lists every user ordered by name; there are no parameters, so no prefix swap is made.
        /// </summary>
        public ObservableCollection<Usuario> GetUsuarios()
        {
            ObservableCollection<Usuario> listUsuario = new ObservableCollection<Usuario>();

            var script = string.Format("SELECT * FROM {0}CBUSUARIO ORDER BY NOMECOMPLETO", Schema);

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            var dr = dbHelper.ExecuteReader(script);

            while (dr.Read())
            {
                listUsuario.Add(PopulaUsuario(dr));
            }

            dr.Dispose();

            return listUsuario;
        }

        /// <summary>
        /// Lists the users in a group by joining on CBGRUPO_USUARIO.UsuarioID, ordered by name.
        /// </summary>
        public ObservableCollection<Usuario> GetUsuarios(int grupoID)
        {
            ObservableCollection<Usuario> listUsuario = new ObservableCollection<Usuario>();

            var script = string.Format(
                "\r\n                    SELECT * FROM {0}CBUSUARIO " +
                "\r\n                    INNER JOIN {0}CBGRUPO_USUARIO ON CBGRUPO_USUARIO.UsuarioID = CBUSUARIO.ID " +
                "\r\n                    WHERE CBGRUPO_USUARIO.GrupoID = :pGrupoID ORDER BY CBUSUARIO.NOMECOMPLETO", Schema
            );

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pGrupoID", grupoID)
            };

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            var dr = dbHelper.ExecuteReader(dbHelper.Provider == BancoDeDados.Teradata || dbHelper.Provider == BancoDeDados.MySQL ? script.Replace(':', '@') : script, pars);

            while (dr.Read())
            {
                listUsuario.Add(PopulaUsuario(dr));
            }

            dr.Dispose();

            return listUsuario;
        }

        /// <summary>
        /// Stores the encrypted new password and records who changed it and when.
        /// </summary>
        public void AlterarSenha(string novaSenha, int usuarioParaAlterarSenhaID, int usuarioLogadoID)
        {
            var script = string.Format("UPDATE {0}CBUSUARIO SET DataAlteracao = :pDataAlteracao, UsuarioIDAlteracao = :pUsuarioIDAlteracao, \r\n                              " +
                                       "SENHA = :pSenha WHERE ID = :pID", Schema);

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pDataAlteracao", DateTime.Now),
                new DBHelper.Parametro("pUsuarioIDAlteracao", usuarioLogadoID)
            };
            var senhaCriptografada = Senhas.Criptografar(novaSenha);

            pars.Add(new DBHelper.Parametro("pSenha", senhaCriptografada));

            pars.Add(new DBHelper.Parametro("pID", usuarioParaAlterarSenhaID));

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            dbHelper.ExecuteNonQuery(dbHelper.Provider == BancoDeDados.Teradata || dbHelper.Provider == BancoDeDados.MySQL ? script.Replace(':', '@') : script, pars, true);
        }

        /// <summary>
        /// True when any row has this login, including inactive users.
        /// </summary>
        public bool VerificaSeLoginExiste(string login)
        {
            bool loginExiste = false;

            var script = string.Format("SELECT ID FROM {0}CBUSUARIO WHERE LOGIN = :pLogin", Schema);

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pLogin", login)
            };

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            var dr = dbHelper.ExecuteReader(dbHelper.Provider == BancoDeDados.Teradata || dbHelper.Provider == BancoDeDados.MySQL ? script.Replace(':', '@') : script, pars);

            if (dr.HasRows)
            {
                loginExiste = true;
            }

            dr.Dispose();

            return loginExiste;
        }

        /// <summary>
        /// Returns null when no row matches; otherwise it also fills GruposUsuarioPertence via
        /// GrupoDAL.GetGrupos before disposing the reader.
        /// </summary>
        public Usuario GetUsuarioPorLogin(string login)
        {
            var script = string.Format("SELECT * FROM {0}CBUSUARIO WHERE LOGIN = :pLogin", Schema);

            var pars = new List<DBHelper.Parametro>
            {
                new DBHelper.Parametro("pLogin", login)
            };

            DBHelper dbHelper = new DBHelper(_conexao.ConnectionString, _conexao.Tipo);

            var dr = dbHelper.ExecuteReader(dbHelper.Provider == BancoDeDados.Teradata || dbHelper.Provider == BancoDeDados.MySQL ? script.Replace(':', '@') : script, pars);
            if (!dr.HasRows) return null;

            dr.Read();
            var u = PopulaUsuario(dr);

            var grupoDal = new GrupoDAL(_conexao);
            u.GruposUsuarioPertence = grupoDal.GetGrupos(u.UsuarioID);

            dr.Dispose();

            return u;
        }

    }
}
