/*
 * User-group operations that check their input and then forward to a GrupoDAL created per call.
 * Validation errors are ArgumentExceptions with localized messages looked up by code. Insert,
 * update and delete receive the logged-in user's id along with the group data. The lookups return
 * a group by name, an int by group id, all groups, the group ids of a user, or yes/no checks for
 * name existence and membership.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;
using System.Collections.ObjectModel;

namespace _solrezo.Caseboard.BLL
{
    public class GrupoBO
    {
        /// <summary>
        /// A null, empty or whitespace-only name is rejected before any database work.
        /// </summary>
        public static void Inserir(string nome, int usuarioLogadoID, Conexao conexao)
        {
            if (string.IsNullOrWhiteSpace(nome))
            {
                throw new ArgumentException(Lang.Label("2769"));
            }

            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            grupoDAL.Inserir(nome, usuarioLogadoID);
            // After inserting, the group is looked up again by name and the result is discarded.
            _ = GetGrupo(nome, conexao);
        }

        /// <summary>
        /// The id check runs before the name check, so a group with id 0 and a blank name reports
        /// message 2768.
        /// </summary>
        public static void Alterar(Grupo grupo, int usuarioLogadoID, Conexao conexao)
        {
            if (grupo.GrupoID == 0)
            {
                throw new ArgumentException(Lang.Label("2768"));
            }
            if (string.IsNullOrWhiteSpace(grupo.Nome))
            {
                throw new ArgumentException(Lang.Label("2769"));
            }

            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            grupoDAL.Alterar(grupo, usuarioLogadoID);
        }

        /// <summary>
        /// Only 0 is rejected, so negative ids reach the DAL.
        /// </summary>
        public static void Excluir(int grupoID, int usuarioLogadoID, Conexao conexao)
        {
            if (grupoID == 0)
            {
                throw new ArgumentException(Lang.Label("2777"));
            }

            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            grupoDAL.Excluir(grupoID, usuarioLogadoID);
        }

        /// <summary>
        /// Returns an int from the DAL, not a Grupo object.
        /// </summary>
        public static int GetGrupo(int grupoID, Conexao conexao)
        {
            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            return grupoDAL.GetGrupo(grupoID);
        }

        public static Grupo GetGrupo(string nomeGrupo, Conexao conexao)
        {
            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            return grupoDAL.GetGrupoPorNome(nomeGrupo);
        }

        public static ObservableCollection<Grupo> GetGrupos(Conexao conexao)
        {
            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            return grupoDAL.GetGrupos();
        }

        public static ObservableCollection<int> GetGrupos(int usuarioID, Conexao conexao)
        {
            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            return grupoDAL.GetGrupos(usuarioID);
        }

        public static bool VerificaSeNomeDoGrupoExiste(string nome, Conexao conexao)
        {
            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            return grupoDAL.VerificaSeNomeDoGrupoExiste(nome);
        }

        public static bool VerificaSeUsuarioPertenceAoGrupo(string login, string nomeGrupo, Conexao conexao)
        {
            GrupoDAL grupoDAL = new GrupoDAL(conexao);
            return grupoDAL.VerificaSeUsuarioPertenceAoGrupo(login, nomeGrupo);
        }
    }
}
