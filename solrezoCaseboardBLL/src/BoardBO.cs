/*
 * Static facade over the board data layer. Each method builds a new BoardDAL on the caller's
 * ConexaoCaseboard, forwards its arguments and returns the data layer's result unchanged. No state
 * is kept between calls, so the caller owns the connection and decides the order of insert, alter
 * and delete calls.
 */
using System.Collections.Generic;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;

namespace _solrezo.Caseboard.BLL
{
    public class BoardBO
    {
        /// <summary>
        /// Returns whatever int BoardDAL.InserirBoard produces. The user, tool and machine IP go
        /// through alongside the board file.
        /// </summary>
        public static int InserirBoard(ArquivoCaseboard arquivoBoard, Usuario usuario, Ferramenta ferramenta,
            string ipMaquina, ConexaoCaseboard conexao)
        {
            return new BoardDAL(conexao).InserirBoard(arquivoBoard, usuario, ferramenta, ipMaquina);
        }
        public static void AlterarBoard(ArquivoCaseboard arquivoBoard, Usuario usuario, Ferramenta ferramenta,
            string ipMaquina, ConexaoCaseboard conexao)
        {
            new BoardDAL(conexao).AlterarBoard(arquivoBoard, usuario, ferramenta, ipMaquina);
        }

        /// <summary>
        /// Forwards both visibility flags together for the item identified by buscaVisualID. There
        /// is no separate boardID parameter here.
        /// </summary>
        public static void AlteraAcessibilidade(int usuarioID, bool publico, bool editavel, int buscaVisualID, ConexaoCaseboard conexao)
        {
            new BoardDAL(conexao).AlteraAcessibilidade(usuarioID, publico, editavel, buscaVisualID);
        }

        /// <summary>
        /// boardID comes first in this signature but is passed after usuario, matching the order
        /// BoardDAL.ExcluirBoard expects.
        /// </summary>
        public static void ExcluirBoard(int boardID, Usuario usuario, Ferramenta ferramenta,
            string ipMaquina, ConexaoCaseboard conexao)
        {
            new BoardDAL(conexao).ExcluirBoard(usuario, boardID, ferramenta, ipMaquina);
        }

        public static byte[] GetCanvas(int usuarioID, int boardID, ConexaoCaseboard conexao)
        {
            return new BoardDAL(conexao).GetCanvas(boardID);
        }

        public static ArquivoCaseboard GetBoard(int boardID, ConexaoCaseboard conexao)
        {
            return new BoardDAL(conexao).GetBoard(boardID);
        }

        public static List<ArquivoCaseboard> GetBoardsDoUsuario(int usuarioID, ConexaoCaseboard conexao)
        {
            return new BoardDAL(conexao).GetBoardsDoUsuario(usuarioID);
        }

        public static List<ArquivoCaseboard> GetBoardsPublicos(int usuarioID, ConexaoCaseboard conexao)
        {
            return new BoardDAL(conexao).GetBoardsPublicos(usuarioID);
        }

        /// <summary>
        /// Calls the data layer method spelled GetIDUsuariosBoardsPublicos and returns its list of
        /// user ids as is.
        /// </summary>
        public static List<int> GetIDUsuariosBoardPublicos(int usuarioID, ConexaoCaseboard conexao)
        {
            return new BoardDAL(conexao).GetIDUsuariosBoardsPublicos(usuarioID);
        }

    }
}
