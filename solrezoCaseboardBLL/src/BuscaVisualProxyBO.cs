/*
 * Static pass-through layer for visual searches, which are stored and returned as byte arrays.
 * Each method creates a new BuscaVisualProxyDAL on the supplied Conexao from UTILS, not on
 * ConexaoCaseboard, and forwards the call. No state survives between calls.
 */
using System.Collections.Generic;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;


namespace _solrezo.Caseboard.BLL
{
    public class BuscaVisualProxyBO
    {
        public static byte[] GetBusca(int buscaVisualID, Conexao conexao)
        {
            return new BuscaVisualProxyDAL(conexao).GetBusca(buscaVisualID);
        }

        public static ArquivoCaseboard GetBuscaVisual(int buscaVisualID, int usuarioID, Conexao conexao)
        {
            return new BuscaVisualProxyDAL(conexao).GetBuscaVisual(buscaVisualID);
        }

        public static List<ArquivoCaseboard> GetBuscasVisuaisDoUsuario(int usuarioID, Conexao conexao)
        {
            return new BuscaVisualProxyDAL(conexao).GetBuscasVisuaisDoUsuario(usuarioID);
        }
        public static List<ArquivoCaseboard> GetBuscasVisuaisPublicas(int usuarioID, Conexao conexao)
        {
            return new BuscaVisualProxyDAL(conexao).GetBuscasVisuaisPublicas(usuarioID);
        }

        /// <summary>
        /// Returns the int produced by InserirBuscaVisual. The raw bytes, name and public flag are
        /// passed in the same order they arrive.
        /// </summary>
        public static int Inserir(int usuarioID, byte[] buscaVisual, string nome, bool publico, Conexao conexao)
        {
            return new BuscaVisualProxyDAL(conexao).InserirBuscaVisual(usuarioID, buscaVisual, nome, publico);
        }

        public static void Alterar(byte[] buscaVisual, string buscaVisualNome, int usuarioID, int buscaVisualID, Conexao conexao)
        {
            new BuscaVisualProxyDAL(conexao).AlterarBuscaVisual(buscaVisual, buscaVisualNome, usuarioID, buscaVisualID);
        }

        /// <summary>
        /// Receives buscaVisualID first but passes usuarioID first, following the data layer's
        /// Excluir signature.
        /// </summary>
        public static void Excluir(int buscaVisualID, int usuarioID, Conexao conexao)
        {
            new BuscaVisualProxyDAL(conexao).Excluir(usuarioID, buscaVisualID);
        }

        /// <summary>
        /// Only the public flag can be changed here. Unlike BoardBO.AlteraAcessibilidade, there is
        /// no editable flag.
        /// </summary>
        public static void AlteraPermissaoPublica(int usuarioID, bool publico, int buscaVisualID, Conexao conexao)
        {
            new BuscaVisualProxyDAL(conexao).AlteraPermissaoPublica(usuarioID, publico, buscaVisualID);
        }
    }
}
