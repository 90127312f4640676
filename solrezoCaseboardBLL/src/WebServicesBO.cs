/*
 * Business layer for web service configuration files. Reads get DataTables from WebServicesDAL,
 * built over a DBHelper on the analysis server connection, and turn each row into an
 * ArquivoCaseboard tagged as a web service configuration. Insert, update, delete and accessibility
 * changes go straight to a WebServicesDAL built from the whole ConexaoCaseboard, together with the
 * acting user, tool and machine IP. Each public method wraps its call in a catch that only
 * rethrows, so exceptions reach the caller unchanged with their original stack trace.
 */
using System;
using System.Collections.Generic;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using System.Data.Common;
using System.Data;

namespace _solrezo.Caseboard.BLL
{
    /// <summary>
    /// Classe de negócio referente aos Web Services do caseboards.
    /// </summary>
    public class WebServicesBO
    {
        #region Importar
        public static List<ArquivoCaseboard> GetWebServicesDoUsuario(int usuarioID, ConexaoCaseboard conexao)
        {
            try
            {
                List<ArquivoCaseboard> listaWS = new List<ArquivoCaseboard>();
                DataTable dt = new WebServicesDAL(new DBHelper(conexao.ConexaoServidorAnalise)).GetWebServicesDoUsuario(usuarioID);
                foreach (DataRow dr in dt.Rows)
                {
                    // The analysis server connection is passed along so that PopulaWebServices can
                    // read its Tipo when converting boolean columns.
                    listaWS.Add(PopulaWebServices(dr, conexao.ConexaoServidorAnalise));
                }
                return listaWS;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Same flow as GetWebServicesDoUsuario, but the rows come from the DAL's
        /// public-web-services query for this user.
        /// </summary>
        public static List<ArquivoCaseboard> GetWebServicesPublicas(int usuarioID, ConexaoCaseboard conexao)
        {
            try
            {
                List<ArquivoCaseboard> listaWS = new List<ArquivoCaseboard>();
                DataTable dt = new WebServicesDAL(new DBHelper(conexao.ConexaoServidorAnalise)).GetWebServicesPublicas(usuarioID);
                foreach (DataRow dr in dt.Rows)
                {
                    listaWS.Add(PopulaWebServices(dr, conexao.ConexaoServidorAnalise));
                }
                return listaWS;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Inserir
        /// <summary>
        /// Insere um Arquivo de WebService
        /// </summary>
        /// <param name="arquivo">ArquivoCaseboard</param>
        /// <param name="usuario">Usuario que executou a ação</param>
        /// <param name="ferramenta">Ferramenta que executou a ação</param>
        /// <param name="ipMaquina">Ip da maquina que executou a ação</param>
        /// <param name="conexao">Conexão de banco</param>
        public static int InserirWebServices(ArquivoCaseboard arquivo, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                // Returns whatever integer the DAL's insert produces, unchanged.
                return new WebServicesDAL(conexao).InserirWebServices(arquivo, usuario, ferramenta, ipMaquina);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Alterar
        public static void AlterarWebServices(ArquivoCaseboard arquivo, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                new WebServicesDAL(conexao).AlterarWebServices(arquivo, usuario, ferramenta, ipMaquina);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Excluir
        public static void ExcluirWebServices(int wsID, Usuario usuario, Ferramenta ferramenta, string ipMaquina, ConexaoCaseboard conexao)
        {
            try
            {
                // The DAL takes the user before the web service id, the reverse of this method's
                // parameter order, so keep the two in step when editing.
                new WebServicesDAL(conexao).ExcluirWebServices(usuario, wsID, ferramenta, ipMaquina);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region AlteraAcessibilidade
        /// <summary>
        /// Altera a acessibilidade de um WebService, ou seja, os parâmetros Publico e Editável
        /// </summary>
        /// <param name="usuarioID">Usuario que executou a ação</param>
        /// <param name="publico">Indica se o WebService é público</param>
        /// <param name="editavel">Indica se o WebService é editável</param>
        /// <param name="WsId">Identificador do WebService</param>
        /// <param name="conexao">Conexão de banco</param>
        public static void AlteraAcessibilidade(int usuarioID, bool publico, bool editavel, int WsId, ConexaoCaseboard conexao)
        {
            try
            {
                // Both the Publico and Editavel flags are written in one call. To change only one
                // of them, the caller must pass the other's current value.
                new WebServicesDAL(conexao).AlteraAcessibilidade(usuarioID, publico, editavel, WsId);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion




        #region POPULA

        /// <summary>
        /// Maps one row to an ArquivoCaseboard. ID, NOME, PASTAID, PUBLICO, EDITAVEL,
        /// USUARIOIDCRIACAO, DATACRIACAO and CONFWEBSERVICE must hold values, otherwise the
        /// conversions or the cast throw.
        /// </summary>
        private static ArquivoCaseboard PopulaWebServices(DataRow dr, Conexao conexao)
        {
            ArquivoCaseboard arq = new ArquivoCaseboard();
            // Every file built here is tagged as a web service configuration, whatever the row
            // holds.
            arq.Tipo = Ferramenta.ConfiguracaoWebService;
            arq.ID = Convert.ToInt32(dr["ID"]);
            arq.NomeArquivo = dr["NOME"].ToString();
            arq.IDPasta = Convert.ToInt32(dr["PASTAID"]);
            // The boolean conversion depends on the connection's Tipo, so the same column value
            // can be read differently for each database type.
            arq.Publico = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.Tipo, dr["PUBLICO"]);
            arq.Editavel = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.Tipo, dr["EDITAVEL"]);
            arq.IDUsuarioCriacao = Convert.ToInt32(dr["USUARIOIDCRIACAO"]);
            arq.DataCriacao = Convert.ToDateTime(dr["DATACRIACAO"]);
            // A direct cast: a DBNull or non-binary value throws InvalidCastException instead of
            // giving null.
            arq.ArquivoBinario = (byte[])dr["CONFWEBSERVICE"];
            // DBNull.ToString() gives an empty string, so a row that was never altered leaves
            // DataUltimaAlteracao at its default. For example, a NULL DATAALTERACAO skips the
            // conversion entirely.
            if (dr["DATAALTERACAO"].ToString() != "")
            {
                arq.DataUltimaAlteracao = Convert.ToDateTime(dr["DATAALTERACAO"]);
            }
            // The same empty check applies to the altering user: a NULL USUARIOIDALTERACAO leaves
            // IDUsuarioAlteracao unset.
            if (dr["USUARIOIDALTERACAO"].ToString() != "")
            {
                arq.IDUsuarioAlteracao = Convert.ToInt32(dr["USUARIOIDALTERACAO"]);
            }
            return arq;
        }
        #endregion
    }
}
