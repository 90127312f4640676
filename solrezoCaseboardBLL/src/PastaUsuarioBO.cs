/*
 * Business-layer wrapper over PastaUsuarioDAL for a user's folders: listing, inserting, renaming,
 * moving and deleting. Listing and inserting each come in two overloads, one building the DAL from
 * a ConexaoCaseboard and one from a DBHelper. Both listing overloads map rows to PastaUsuario in
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.BLL
{
    public class PastaUsuarioBO
    {
        /// <summary>
        /// Converts each DAL row to a PastaUsuario. The three ID columns go through
        /// Convert.ToInt32, which throws on DBNull, so every row needs values in them.
        /// </summary>
        public static List<PastaUsuario> GetPastasUsuario(Usuario usuario, ConexaoCaseboard conexao)
        {
            var dtPastas = new PastaUsuarioDAL(conexao).GetPastasUsuario(usuario);

            var pastasUsuario = new List<PastaUsuario>();

            foreach (DataRow drPasta in dtPastas.Rows)
            {
                pastasUsuario.Add(new PastaUsuario
                {
                    ID = Convert.ToInt32(drPasta["pastaid"]),
                    PastaPaiID = Convert.ToInt32(drPasta["pastapaiid"]),
                    UsuarioID = Convert.ToInt32(drPasta["usuarioid"]),
                    Nome = drPasta["nome"].ToString()
                });
            }

            return pastasUsuario;
        }

        /// <summary>
        /// Same mapping as the overload above, for callers that already hold a DBHelper.
        /// </summary>
        public static List<PastaUsuario> GetPastasUsuario(Usuario usuario, DBHelper helper)
        {
            var dtPastas = new PastaUsuarioDAL(helper).GetPastasUsuario(usuario);

            var pastasUsuario = new List<PastaUsuario>();

            foreach (DataRow drPasta in dtPastas.Rows)
            {
                pastasUsuario.Add(new PastaUsuario
                {
                    ID = Convert.ToInt32(drPasta["pastaid"]),
                    PastaPaiID = Convert.ToInt32(drPasta["pastapaiid"]),
                    UsuarioID = Convert.ToInt32(drPasta["usuarioid"]),
                    Nome = drPasta["nome"].ToString()
                });
            }

            return pastasUsuario;
        }

        /// <summary>
        /// Returns the integer the DAL's Inserir yields for the new folder. The overload below does
        /// the same through a ConexaoCaseboard.
        /// </summary>
        public static int Inserir(PastaUsuario pasta, DBHelper helper)
        {
            return new PastaUsuarioDAL(helper).Inserir(pasta);
        }

        public static int Inserir(PastaUsuario pasta, ConexaoCaseboard conexao)
        {
            return new PastaUsuarioDAL(conexao).Inserir(pasta);
        }

        public static void AlterarNome(PastaUsuario pasta, ConexaoCaseboard conexao)
        {
           new PastaUsuarioDAL(conexao).AlterarNome(pasta);
        }

        public static void AlterarPastaPai(PastaUsuario pasta, ConexaoCaseboard conexao)
        {
           new PastaUsuarioDAL(conexao).AlterarPastaPai(pasta);
        }

        public static void ExcluirPasta(PastaUsuario pasta, ConexaoCaseboard conexao)
        {
            new PastaUsuarioDAL(conexao).ExcluirPasta(pasta);
        }
    }
}
