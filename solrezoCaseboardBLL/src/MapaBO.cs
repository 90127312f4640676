/*
 * Passes map operations on ArquivoCaseboard through to MapaDAL, building a new MapaDAL on the
 * given ConexaoCaseboard for every call, so the class keeps no state. Insert, change and delete
 * forward the acting user, tool and machine IP along with the map, and InserirMapa returns the
 * DAL's integer result. The two public-map readers turn DataTable rows into either a list of
 * creator IDs or fully populated ArquivoCaseboard objects. Every exception is rethrown to the
 * caller.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;

namespace _solrezo.Caseboard.BLL
{
    public class MapaBO
    {
        public static List<ArquivoCaseboard> GetMapasDoUsuario(int usuarioID, ConexaoCaseboard conexao)
        {
            try
            {
                return new MapaDAL(conexao).GetMapasDoUsuario(usuarioID);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static int InserirMapa(ArquivoCaseboard arquivoMapa, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                return new MapaDAL(conexao).InserirMapa(arquivoMapa, usuario,  ferramenta, ipMaquina);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void AlterarMapa(ArquivoCaseboard arquivoMapa, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                new MapaDAL(conexao).AlterarMapa(arquivoMapa, usuario, ferramenta, ipMaquina);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void ExcluirMapa(int mapaID,Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                // MapaDAL.ExcluirMapa takes usuario before mapaID, the reverse of this method's
                // own parameter order, so keep the two in step when changing either signature.
                new MapaDAL(conexao).ExcluirMapa(usuario, mapaID, ferramenta, ipMaquina);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only the user's ID is forwarded here, with no tool or IP, and both publico and editavel
        /// are handed over together in a single DAL call.
        /// </summary>
        public static void AlteraAcessibilidade(int usuarioID, bool publico, bool editavel, int mapaId, ConexaoCaseboard conexao)
        {
            try
            {
                new MapaDAL(conexao).AlteraAcessibilidade(usuarioID, publico, editavel, mapaId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static List<int> GetIDUsuariosMapasPublicos(int usuarioID, ConexaoCaseboard conexao)
        {
            List<int> usuariosID = new List<int>();

            try
            {
               MapaDAL mapaDAL = new MapaDAL(conexao);
                var table = mapaDAL.GetIDUsuariosMapasPublicos(usuarioID);

                // table.Rows enumerates as object, so each row is cast to DataRow. Convert.ToInt32
                // throws if usuarioidcriacao is null. A creator appears once per row the DAL
                // returns, so repeats stay in the list.
                foreach (var row in table.Rows)
                {
                    usuariosID.Add(Convert.ToInt32(((System.Data.DataRow)row)["usuarioidcriacao"]));
                }
                return usuariosID;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static List<ArquivoCaseboard> GetMapasPublicos(int usuarioID, ConexaoCaseboard conexao)
        {
            List<ArquivoCaseboard> arquivosCaseboard = new List<ArquivoCaseboard>();

            try
            {
                MapaDAL mapaDAL = new MapaDAL(conexao);

                var table = mapaDAL.GetMapasPublicos(usuarioID);

                foreach (var row in table.Rows)
                {
                    // Every row is tagged Ferramenta.Mapa. PUBLICO and EDITAVEL are converted by
                    // BancoDeDadosHelper according to conexao.ConexaoServidorAnalise.Tipo rather
                    // than by a direct cast. A null USUARIOIDALTERACAO becomes -1 and a null
                    // DATAALTERACAO becomes a null date, so a never-altered map has
                    // IDUsuarioAlteracao -1 and no DataUltimaAlteracao. MAPA must be present,
                    // because the byte[] cast fails on DBNull.
                    ArquivoCaseboard arquivoCaseboard = new ArquivoCaseboard()
                    {
                        Tipo = Ferramenta.Mapa,
                        ID = Convert.ToInt32(((System.Data.DataRow)row)["ID"]),
                        NomeArquivo = ((System.Data.DataRow)row)["NOME"].ToString(),
                        IDPasta = Convert.ToInt32(((System.Data.DataRow)row)["PASTAID"]),
                        Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, ((System.Data.DataRow)row)["PUBLICO"]),
                        Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, ((System.Data.DataRow)row)["EDITAVEL"]),
                        IDUsuarioCriacao = Convert.ToInt32(((System.Data.DataRow)row)["USUARIOIDCRIACAO"]),
                        DataCriacao = Convert.ToDateTime(((System.Data.DataRow)row)["DATACRIACAO"]),
                        ArquivoBinario = (byte[])((System.Data.DataRow)row)["MAPA"],
                        IDUsuarioAlteracao = ((System.Data.DataRow)row).IsNull("USUARIOIDALTERACAO") ? -1 : Convert.ToInt32(((System.Data.DataRow)row)["USUARIOIDALTERACAO"]),
                        DataUltimaAlteracao = ((System.Data.DataRow)row).IsNull("DATAALTERACAO") ? null : Convert.ToDateTime(((System.Data.DataRow)row)["DATAALTERACAO"])
                    };
                    arquivosCaseboard.Add(arquivoCaseboard);
                }
                return arquivosCaseboard;
            }
            catch (Exception)
            {
                throw;
            }
           
        }
    }
}
