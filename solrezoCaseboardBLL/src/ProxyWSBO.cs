/*
 * Static pass-through layer for proxy web service records. Every method builds a fresh ProxyWSDAL
 * from the caller's Conexao and either returns that DAL call's result or performs it, with no
 * checks of its own and no state kept between calls. The caller owns the Conexao.
 */
using System;
using System.Collections.ObjectModel;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.BLL
{
    public class ProxyWSBO
    {
        public static Byte[] GetConfiguracao(Int32 proxyWSID, Conexao conexao)
        {
            return new ProxyWSDAL(conexao).GetConfiguracao(proxyWSID);
        }

        public static Proxy GetProxyWS(Int32 proxyID, Int32 usuarioID, Conexao conexao)
        {
            return new ProxyWSDAL(conexao).GetProxyWS(proxyID);
        }

        public static ObservableCollection<Proxy> GetProxysWSDoUsuario(Int32 usuarioID, Conexao conexao)
        {
            return new ProxyWSDAL(conexao).GetProxysWSDoUsuario(usuarioID);
        }

        public static ObservableCollection<Proxy> GetConfiguracoesProxysWSPublicas(Int32 usuarioID, Conexao conexao)
        {
            return new ProxyWSDAL(conexao).GetConfiguracoesProxysWSPublicas(usuarioID);
        }

        public static ObservableCollection<Proxy> GetBuscasVisuaisProxysWSPublicas(Int32 usuarioID, Conexao conexao)
        {
            return new ProxyWSDAL(conexao).GetBuscasVisuaisProxysWSPublicas(usuarioID);
        }

        /// <summary>
        /// Returns the int produced by the DAL's Inserir. Both visibility flags are set at creation
        /// and can be changed later through the two AlteraPermissao methods.
        /// </summary>
        public static int Inserir(int usuarioID, byte[] configuracao, String nome, Boolean configuracaoPublica, Boolean buscaVisualPublica, Conexao conexao)
        {
            return new ProxyWSDAL(conexao).Inserir(usuarioID, configuracao, nome, configuracaoPublica, buscaVisualPublica);
        }

        public static void Alterar(Byte[] configuracao, string proxyNome, Int32 usuarioID, Int32 proxyID, Conexao conexao)
        {
            new ProxyWSDAL(conexao).Alterar(configuracao, proxyNome, usuarioID, proxyID);
        }

        /// <summary>
        /// The order differs from this method's own parameters: the DAL receives usuarioID first,
        /// then proxyID. Keep that order when editing either side.
        /// </summary>
        public static void Excluir(Int32 proxyID, Int32 usuarioID, Conexao conexao)
        {
            new ProxyWSDAL(conexao).Excluir(usuarioID, proxyID);
        }

        /// <summary>
        /// Configuration visibility and visual-search visibility are toggled independently, each by
        /// its own DAL method.
        /// </summary>
        public static void AlteraPermissaoConfiguracaoPublica(Int32 usuarioID, Boolean publico, Int32 proxyID, Conexao conexao)
        {
            new ProxyWSDAL(conexao).AlteraPermissaoConfiguracaoPublica(usuarioID, publico, proxyID);
        }

        public static void AlteraPermissaoBuscaVisualPublica(Int32 usuarioID, Boolean publico, Int32 proxyID, Conexao conexao)
        {
            new ProxyWSDAL(conexao).AlteraPermissaoBuscaVisualPublica(usuarioID, publico, proxyID);
        }

        /// <summary>
        /// Forwards the SQL text and a separate connection string alongside the Conexao, and
        /// returns the DataTable the DAL builds from them.
        /// </summary>
        public static System.Data.DataTable Buscar(string sql, String connectionString, Conexao conexao)
        {
            return new ProxyWSDAL(conexao).Buscar(sql, connectionString);
        }
    }
}
