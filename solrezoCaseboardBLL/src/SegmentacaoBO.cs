/*
 * Sits between callers and SegmentacaoDAL for segmentation records that tie a group to entities or
 * links. The insert and update paths first drop every segmentation whose GrupoID is one of the
 * user's groups, then pass the rest to the DAL. The read paths fetch DataTables from the DAL and
 * turn each row into a Segmentacao, converting flag columns through BancoDeDadosHelper according
 * to the analysis server's database type. All methods are static and keep no fields, and each
 * public method that reaches the database builds its own DAL object, so calls share no state and
 * need no set order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.BLL
{
    public class SegmentacaoBO
    {
        #region Inserir

        /// <summary>
        /// Wraps the analysis server connection in a DBHelper and delegates to the next overload,
        /// so both entry points apply the same group filter.
        /// </summary>
        public static void Inserir(List<Segmentacao> segmentacoes, Objeto ojeto, Usuario usuario,
            ConexaoCaseboard conexao)
        {
            var helper = new DBHelper(conexao.ConexaoServidorAnalise);

            Inserir(segmentacoes, ojeto, usuario, helper);
        }

        public static void Inserir(List<Segmentacao> segmentacoes, Objeto ojeto, Usuario usuario, DBHelper helper)
        {
            // Segmentations for groups the user belongs to are excluded. For example, with user
            // groups {3, 5} and segmentations in groups 3 and 7, only the group 7 one is sent. An
            // empty filtered list is still passed to the DAL.
            var segmentacoesParaInserir = segmentacoes.Where(x => !usuario.GruposUsuarioPertence.Contains(x.GrupoID)).ToList();

            var dao = new SegmentacaoDAL(helper);

            dao.Inserir(segmentacoesParaInserir, ojeto, usuario);
        }

        /// <summary>
        /// Applies the same filter to tuples, where the string tags each item for the DAL.
        /// </summary>
        public static void Inserir(List<(string tipo, Segmentacao segmentacao)> segmentacoes, Usuario usuario,
            ConexaoCaseboard conexao)
        {
            var segmentacoesParaInserir = segmentacoes.Where(x => !usuario.GruposUsuarioPertence.Contains(x.segmentacao.GrupoID)).ToList();

            var dao = new SegmentacaoDAL(conexao);

            dao.Inserir(segmentacoesParaInserir, usuario);
        }
        #endregion

        #region Alterar
        
        public static void Alterar(List<Segmentacao> segmentacoes, Objeto objeto, Usuario usuario, ConexaoCaseboard conexao)
        {
            // Despite the variable name, this list feeds the update and is filtered exactly like
            // the inserts.
            var segmentacoesParaInserir = segmentacoes.Where(x => !usuario.GruposUsuarioPertence.Contains(x.GrupoID)).ToList();

            var dao = new SegmentacaoDAL(conexao);

            dao.Alterar(segmentacoesParaInserir, objeto, usuario);
        }
        #endregion

        #region Get

        /// <summary>
        /// The result holds entity segmentations first, then link ones, and every item gets nomePai
        /// as GrupoNome. Exceptions from the DAL reach the caller unchanged.
        /// </summary>
        public static List<(string tipo, Segmentacao segmentacao)> GetSegmentacoesDoGrupo(int grupoID, string nomePai,
            ConexaoCaseboard conexao)
        {
            var segmentacoes = new List<(string tipo, Segmentacao segmentacao)>();

            try
            {
                var dao = new SegmentacaoDAL(conexao);

                var dtEntidades = dao.GetSegmentacoesEntidadesDoGrupo(grupoID);
                var dtLigacoes = dao.GetSegmentacoesLigacoesDoGrupo(grupoID);

                #region Criar objetos de segmentação

                CriarObjetosDeSegmentacao("Entidade", dtEntidades, nomePai, segmentacoes, conexao);

                CriarObjetosDeSegmentacao("Ligacao", dtLigacoes, nomePai, segmentacoes, conexao);

                return segmentacoes;
                #endregion
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static void CriarObjetosDeSegmentacao(string tipo, System.Data.DataTable dtEntidades, string nomePai,
            List<(string tipo, Segmentacao segmentacao)> segmentacoes, ConexaoCaseboard conexao)
        {
            #region Declarações

            // The tipo string picks which id column becomes ObjetoID. Any value other than
            // "Entidade" reads "ligacaoid", and each item is tagged with tipo as passed.
            string strID = tipo == "Entidade" ? "entidadeid" : "ligacaoid";

            #endregion

            foreach (System.Data.DataRow dr in dtEntidades.Rows)
            {
                // Only usuarioidalteracao and dataalteracao are null-checked and may become null.
                // The other columns go straight through Convert.ToInt32 or a DateTime cast, and
                // both throw on DBNull.
                var segmentacao = new Segmentacao
                {
                    GrupoID = Convert.ToInt32(dr["grupoid"]),
                    ObjetoID = Convert.ToInt32(dr[strID]),
                    GrupoNome = nomePai,
                    UsuarioIDCriacao = Convert.ToInt32(dr["usuarioidcriacao"]),
                    DataCriacao = (DateTime)dr["datacriacao"],
                    UsuarioIDAlteracao = dr.IsNull("usuarioidalteracao") ? null : Convert.ToInt32(dr["usuarioidalteracao"]),
                    DataAlteracao = dr.IsNull("dataalteracao") ? null : (DateTime)dr["dataalteracao"],
                    NaoVisualizar = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["naovisualizar"]),
                    NaoAlterar = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["naoalterar"]),
                    NaoRemover = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["naoremover"]),
                };

                segmentacoes.Add((tipo, segmentacao));
            }
        }

        /// <summary>
        /// Forwards the ids and user to the DAL and returns its table untouched, so the columns are
        /// whatever that query yields.
        /// </summary>
        public static System.Data.DataTable GetPermissaoVisualizarLigacao(List<long> ligacoesID, Usuario usuario, ConexaoCaseboard conexao)
        {
            var dao = new SegmentacaoDAL(conexao);

            return dao.GetPermissaoVisualizarLigacao(ligacoesID, usuario);
        }

        public static List<Segmentacao> GetPermissoesEntidade(List<int> entidadesId, ConexaoCaseboard conexao)
        {
            var segmentacoes = new List<Segmentacao>();

            // An empty id list returns an empty list without creating a DAL or querying.
            if (!entidadesId.Any())
            {
                return segmentacoes;
            }

            var dao = new SegmentacaoDAL(conexao);

            var dtSegmentacoes = dao.GetPermissoesEntidade(entidadesId);
            foreach (System.Data.DataRow dr in dtSegmentacoes.Rows)
            {
                // A row with a null grupoid carries no segmentation and is skipped, so the result
                // can hold fewer items than ids. Only ObjetoID, GrupoID and the three flags are
                // filled, and these column names differ in case from the ones used in
                // CriarObjetosDeSegmentacao.
                if (dr.IsNull("grupoid"))
                    continue;

                var segmentacao = new Segmentacao
                {
                    ObjetoID = Convert.ToInt32(dr["id"]),
                    GrupoID = Convert.ToInt32(dr["grupoid"]),
                    NaoAlterar = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["naoAlterar"]),
                    NaoRemover = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["naoRemover"]),
                    NaoVisualizar = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["naoVisualizar"]),
                };

                segmentacoes.Add(segmentacao);
            }

            return segmentacoes;
        }

        public static List<Segmentacao> GetPermissoesLigacao(List<int> ligacoesId, ConexaoCaseboard conexao)
        {
            var segmentacoes = new List<Segmentacao>();

            // Like GetPermissoesEntidade, an empty list short-circuits before any query.
            if (!ligacoesId.Any())
            {
                return segmentacoes;
            }

            var dao = new SegmentacaoDAL(conexao);

            var dtSegmentacoes = dao.GetPermissoesLigacao(ligacoesId);
            foreach (System.Data.DataRow dr in dtSegmentacoes.Rows)
            {
                // Rows without a group are skipped here too, with the same partial set of fields
                // filled below.
                if (dr.IsNull("grupoid"))
                    continue;

                var segmentacao = new Segmentacao
                {
                    ObjetoID = Convert.ToInt32(dr["id"]),
                    GrupoID = Convert.ToInt32(dr["grupoid"]),
                    NaoAlterar = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["naoAlterar"]),
                    NaoRemover = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["naoRemover"]),
                    NaoVisualizar = BancoDeDadosHelper.ConverterValorBooleanoDoBanco(conexao.ConexaoServidorAnalise.Tipo, dr["naoVisualizar"]),
                };

                segmentacoes.Add(segmentacao);
            }

            return segmentacoes;
        }

        /// <summary>
        /// Passes the long ids to the DAL's entity permission query and returns its table as is.
        /// </summary>
        public static System.Data.DataTable GetPermissaoVisualizarObjeto(List<long> objetosID, Usuario usuario, ConexaoCaseboard conexao)
        {
            var dao = new SegmentacaoDAL(conexao);

            return dao.GetPermissaoVisualizarEntidade(objetosID, usuario);
        }

        #endregion
    }
}
