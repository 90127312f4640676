/*
 * Exposes visual-search persistence as static methods. Each method builds a fresh
 * PesquisaVisualDAL from the caller's ConexaoCaseboard and forwards its arguments to the matching
 * DAL method, so nothing is kept between calls and each call uses only the connection it is given.
 * Inserts, edits, deletes and query execution also pass the user, tool and machine IP. The lookups
 * take only IDs and the connection. DAL results are returned unchanged.
 */
using System;
using System.Collections.Generic;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System.Data;

namespace _solrezo.Caseboard.BLL
{
    public class PesquisaVisualBO
    {
        public static Int32 InserirPesquisaVisual(ArquivoCaseboard pesquisaVisual, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            return new PesquisaVisualDAL(conexao).InserirPesquisaVisual(pesquisaVisual, usuario, ferramenta, ipMaquina);
        }

        public static void AlterarPesquisaVisual(ArquivoCaseboard pesquisaVisual, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            new PesquisaVisualDAL(conexao).AlterarPesquisaVisual(pesquisaVisual, usuario, ferramenta, ipMaquina);
        }

        /// <summary>
        /// publico and editavel are both bool and are forwarded in this order. If a caller swaps
        /// them, the code still compiles but sets the wrong flag.
        /// </summary>
        public static void AlteraAcessibilidade(Int32 usuarioID, bool publico, bool editavel, Int32 buscaVisualID, ConexaoCaseboard conexao)
        {
            new PesquisaVisualDAL(conexao).AlteraAcessibilidade(usuarioID, publico, editavel, buscaVisualID);
        }

        /// <summary>
        /// The DAL takes the user before the search ID, so the two arguments are reordered when
        /// forwarded.
        /// </summary>
        public static void ExcluirPesquisaVisual(Int32 buscaVisualID, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            new PesquisaVisualDAL(conexao).ExcluirPesquisaVisual(usuario, buscaVisualID, ferramenta, ipMaquina);
        }

        public static byte[] GetPesquisa(Int32 buscaVisualID, ConexaoCaseboard conexao)
        {
            return new PesquisaVisualDAL(conexao).GetPesquisa(buscaVisualID);
        }

        /// <summary>
        /// usuarioID is accepted but not forwarded, so the record is fetched by buscaVisualID
        /// alone.
        /// </summary>
        public static ArquivoCaseboard GetPesquisaVisual(Int32 buscaVisualID, Int32 usuarioID, ConexaoCaseboard conexao)
        {
            return new PesquisaVisualDAL(conexao).GetPesquisaVisual(buscaVisualID);
        }

        public static List<ArquivoCaseboard> GetPesquisasVisuaisDoUsuario(Int32 usuarioID, ConexaoCaseboard conexao)
        {
            return new PesquisaVisualDAL(conexao).GetPesquisasVisuaisDoUsuario(usuarioID);
        }

        public static List<ArquivoCaseboard> GetPesquisasVisuaisPublicas(Int32 usuarioID, ConexaoCaseboard conexao)
        {
            return new PesquisaVisualDAL(conexao).GetPesquisasVisuaisPublicas(usuarioID);
        }

        public static List<Int32> GetIDUsuariosPesquisasPublicas(Int32 usuarioID, ConexaoCaseboard conexao)
        {
            return new PesquisaVisualDAL(conexao).GetIDUsuariosPesquisasPublicas(usuarioID);
        }

        /// <summary>
        /// The database type string comes straight from the DAL's retornaTipoBanco, using the same
        /// connection.
        /// </summary>
        public static String RetornaTipoBanco(ConexaoCaseboard conexao)
        {
            return new PesquisaVisualDAL(conexao).retornaTipoBanco();
        }

        /// <summary>
        /// The SQL text goes to the DAL unchanged, with the user, tool and IP. This method also
        /// reads the Token from conexao and forwards it.
        /// </summary>
        public static DataTable ExecutarPesquisaVisual(string instrucaoSQL, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            return new PesquisaVisualDAL(conexao).ExecutarPesquisaVisual(instrucaoSQL, usuario, ferramenta, ipMaquina, conexao.Token);
        }
    }
}
