using System;
using System.Collections.Generic;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Caseboard.DAL;
using System.Collections.ObjectModel;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Classe de negócio referente ao Usuario do caseboard.
    /// </summary>
    public class UsuarioBO
    {
        #region Inserir
        /// <summary>
        /// Método para inserir um novo usuario de acordo com o codigo do usuario logado
        /// </summary>
        /// <param name="usuarioLogadoID">Codigo do usuario logado que realiza a inserção</param>
        /// <param name="login">Campo Login de um Usuario</param>
        /// <param name="nome">Campo Nome de um Usuario</param>
        /// <param name="descricao">Campo que descreve o Usuário</param>
        /// <param name="email">Campo Email de um Usuario</param>
        /// <param name="celularSMS">Campo CelularSMS</param>
        /// <param name="senha">Campo senha do Usuario</param>
        /// <param name="administrador">Campo que informa se o usuario e administrador</param>
        /// <param name="grupos">Grupos de usuarios</param>
        /// <param name="conexao">Conexão de banco</param>
        public static void Inserir(int usuarioLogadoID, string login, string nome, string descricao, string email, string celularSMS, string senha, bool administrador, System.Collections.Generic.List<int> grupos, Conexao conexao)
        {
            // Login, name and password are required. Email is checked only when it is filled in.
            if (string.IsNullOrWhiteSpace(nome) || string.IsNullOrWhiteSpace(login) || string.IsNullOrWhiteSpace(senha)) { throw new ArgumentException(_solrezo.Languages.Lang.Label("2764"));} // Login, Nome e Senha não podem estar em branco
            if (!string.IsNullOrWhiteSpace(email) && !_solrezo.UTILS.Validar.Email(email)) { throw new ArgumentException(_solrezo.Languages.Lang.Label("2765"));} // E-mail inválido
            // The login must be unique. This check runs before the insert, on the same connection.
            if (VerificaSeLoginExiste(login, conexao)) { throw new ArgumentException(_solrezo.Languages.Lang.Label("2766"));} // Login de usuário já existente, não é possível criar o mesmo
            // A user must belong to at least one group, the same rule Alterar applies on edit.
            if (grupos.Count == 0) { throw new ArgumentException(_solrezo.Languages.Lang.Label("2767"));} // Usuário não pode ficar sem grupos, selecione ao menos um

            UsuarioDAL usuarioDAL = new UsuarioDAL(conexao);
            // The logged-in user's ID is passed with the insert so the DAL can record who did it.
            usuarioDAL.Inserir(usuarioLogadoID, login, nome, descricao, email, celularSMS, senha, administrador, grupos);

            //Busca o usuario para receber o ID gerado
            GetUsuario(login, senha, conexao);
        }
        #endregion

        #region Bloquear
        /// <summary>
        /// Método para bloquear um usuario a partir do codigo dele com a atribuição do usuario logado
        /// </summary>
        /// <param name="usuarioParaBloquearID">Usuario a ser bloqueado</param>
        /// <param name="usuarioLogadoID">usuario responsável por bloquear o mesmo</param>
        public static void Bloquear(int usuarioParaBloquearID, int usuarioLogadoID, Conexao conexao)
        {
            UsuarioDAL usuarioDAL = new UsuarioDAL(conexao);
            usuarioDAL.Bloquear(usuarioParaBloquearID, usuarioLogadoID);
        }
        #endregion

        #region Habilitar
        /// <summary>
        /// Método para habilitar um usuario a partir do codigo dele com a atribuição do usuario logado
        /// </summary>
        /// <param name="usuarioParaHabilitarID">Usuario a ser habilitado</param>
        /// <param name="usuarioLogadoID">usuario responsável por habilitar o mesmo</param>
        public static void Habilitar(int usuarioParaHabilitarID, int usuarioLogadoID, Conexao conexao)
        {
            UsuarioDAL usuarioDAL = new UsuarioDAL(conexao);
            usuarioDAL.Habilitar(usuarioParaHabilitarID, usuarioLogadoID);
        }
        #endregion

        #region Alterar
        /// <summary>
        /// Altera um usuário
        /// </summary>
        /// <param name="usuarioLogadoID">assinatura do usuario que esta realizando a ação</param>
        /// <param name="usuarioParaAlterar">Usuario que sera alterado</param>
        /// <param name="conexao">Conexão de banco</param>
        public static void Alterar(int usuarioLogadoID, Usuario usuarioParaAlterar, Conexao conexao)
        {
            // The checks run in order and only the first failure is reported. An ID of 0 means the
            // user has no valid internal identifier.
            if (usuarioParaAlterar.UsuarioID == 0) { throw new ArgumentException(_solrezo.Languages.Lang.Label("2768"));} // O usuário que deseja alterar não tem um identificador interno válido
            else if (string.IsNullOrWhiteSpace(usuarioParaAlterar.NomeCompleto)) { throw new ArgumentException(_solrezo.Languages.Lang.Label("2769"));} // O campo nome do usuário não pode estar em branco

            else if (!string.IsNullOrWhiteSpace(usuarioParaAlterar.Email) && !_solrezo.UTILS.Validar.Email(usuarioParaAlterar.Email)) { throw new ArgumentException(_solrezo.Languages.Lang.Label("2765"));} // E-mail inválido
            else if (usuarioParaAlterar.GruposUsuarioPertence.Count == 0) { throw new ArgumentException(_solrezo.Languages.Lang.Label("2767"));} // Usuário não pode ficar sem grupos, selecione ao menos um

            UsuarioDAL usuarioDAL = new UsuarioDAL(conexao);
            usuarioDAL.Alterar(usuarioLogadoID, usuarioParaAlterar);
        }
        #endregion

        #region GetUsuario
        /// <summary>
        /// Método que retorna um usuario a partir do seu login e senha
        /// </summary>
        /// <param name="login">Campo login do usuario</param>
        /// <param name="senha">senha do usuario</param>
        /// <returns>retorna o objeto usuario</returns>
        public static Usuario GetUsuario(string login, string senha, Conexao conexao)
        {
            // This stays null when the login and password do not match, and null is returned
            // without loading groups.
            Usuario usuario = null;
            //Busca o usuario na base de dados SEC
            usuario = new UsuarioDAL(conexao).GetUsuario(login, senha);

            if (usuario != null)
            {
                // Groups are loaded only for a user that was found.
                usuario.GruposUsuarioPertence = GrupoBO.GetGrupos(usuario.UsuarioID, conexao);
            }

            // A user who is found but has no groups is rejected with an exception instead of being
            // returned, so a caller cannot tell it apart from a database failure without checking
            // the message.
            if (usuario != null && usuario.GruposUsuarioPertence.Count == 0)
            {
                throw new Exception(_solrezo.Languages.Lang.Label("2770"));// Usuario não pertence a nenhum grupo do Caseboard
            }

            return usuario;
        }

        /// <summary>
        /// Método que retorna um usuario a partir do seu login 
        /// </summary>
        /// <param name="login">Campo login do usuario</param>
        /// <returns>retorna o objeto usuario</returns>
        public static Usuario GetUsuarioPorLogin(string login, Conexao conexao)
        {
            // Unlike GetUsuario, this does not load GruposUsuarioPertence.
            Usuario usuario = null;
            //Busca o usuario na base de dados SEC
            usuario = new UsuarioDAL(conexao).GetUsuarioPorLogin(login);
            return usuario;
        }

        /// <summary>
        /// Método que retorna um usuario a partir do seu codigo único
        /// </summary>
        /// <param name="usuarioID">Campo codigo do usuario</param>
        /// <returns>retorna o objeto usuario</returns>
        public static Usuario GetUsuario(int usuarioID, Conexao conexao)
        {
            Usuario usuario = null;
            usuario = new UsuarioDAL(conexao).GetUsuario(usuarioID);

            if (usuario != null)
            {
                // Loads groups but, unlike the login lookup, accepts a user with no groups.
                usuario.GruposUsuarioPertence = GrupoBO.GetGrupos(usuario.UsuarioID, conexao);
            }

            return usuario;
        }


        /// <summary>
        /// Método para buscar todos os usuarios da base SEC
        /// </summary>
        /// <returns>Lista de usuarios da base</returns>
        public static ObservableCollection<Usuario> GetUsuarios(Conexao conexao)
        {
            ObservableCollection<Usuario> usuarios = new UsuarioDAL(conexao).GetUsuarios();
            // A single GrupoDAL is reused for every user, and each user still costs one group
            // query.
            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            foreach (Usuario usr in usuarios)
            {
                usr.GruposUsuarioPertence = grupoDAL.GetGrupos(usr.UsuarioID);
            }
            return usuarios;
        }


        /// <summary>
        /// Método para buscar os usuarios de um grupo da base SEC
        /// </summary>
        /// <returns>Lista de usuarios do grupo</returns>
        public static ObservableCollection<Usuario> GetUsuarios(int grupoID, Conexao conexao)
        {
            // Only the users of the given group are returned, but each one gets all of its groups,
            // not just that one.
            ObservableCollection<Usuario> usuarios = new UsuarioDAL(conexao).GetUsuarios(grupoID);
            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            foreach (Usuario usr in usuarios)
            {
                usr.GruposUsuarioPertence = grupoDAL.GetGrupos(usr.UsuarioID);
            }
            return usuarios;
        }
        #endregion

        #region Alterar Senha
        /// <summary>
        /// Método para alterar a senha do usuario
        /// </summary>
        /// <param name="novaSenha">nova senha</param>
        /// <param name="usuarioParaAlterarSenhaID">Usuario que sera alterado</param>
        /// <param name="usuarioLogadoID">assinatura do usuarios que esta realizando a ação</param>
        public static void RedefinirSenhaDoUsuario(string novaSenha, int usuarioParaAlterarSenhaID, int usuarioLogadoID, Conexao conexao)
        {
            // The logged-in user's ID goes with the change as the signature of who reset the
            // password.
            new UsuarioDAL(conexao).AlterarSenha(novaSenha, usuarioParaAlterarSenhaID, usuarioLogadoID);
        }
        #endregion

        #region VerificaSeLoginExiste
        /// <summary>
        /// Método para verificar se o login do usuario existe na base de dados SEC
        /// </summary>
        /// <param name="login">Campo login do usuario</param>
        /// <returns>True se existe, false se não existe</returns>
        public static bool VerificaSeLoginExiste(string login, Conexao conexao)
        {
            return new UsuarioDAL(conexao).VerificaSeLoginExiste(login);
        }
        #endregion
    }
}
