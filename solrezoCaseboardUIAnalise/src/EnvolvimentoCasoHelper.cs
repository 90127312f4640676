/*
 * Resolves a case's target, involved and related-case link models from the default item and reads
 * and writes involvement rows through WorkFlowBO. GetEntidadesAlvoEnvolvidos fills a case's Alvos
 * and Envolvidos lists by getting each involved entity id and loading every entity separately.
 */
using System.Collections.Generic;
using _solrezo.Caseboard.BLL;
using Entities = _solrezo.Caseboard.Entities;
using System.Linq;
namespace _solrezo.Caseboard.UI.Analise
{
    internal static class EnvolvimentoCasoHelper
    {
        #region Public Properties

        public static Entities.LigacaoModelo LigacaoAlvo { get => GetLigacaoModelo("Alvo"); }
        public static Entities.LigacaoModelo LigacaoEnvolvido { get => GetLigacaoModelo("Envolvido X Caso"); }
        public static Entities.LigacaoModelo LigacaoCaso { get => GetLigacaoModelo("Caso Relacionado"); }
        #endregion Public Properties

        #region Methods
        /// <summary>
        /// Throws NullReferenceException when no default link has that interface name, and each
        /// property access repeats the lookup.
        /// </summary>
        private static Entities.LigacaoModelo GetLigacaoModelo(string nomeInterface)
        {
            Entities.LigacaoPadrao ligacaorelacaoPadrao = GestorHelper.ItemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == nomeInterface);
            return Entities.ModeloHelper.GetLigacao(App.Modelo, ligacaorelacaoPadrao.NomeNoCaseboard);
        }

        /// <summary>
        /// First WorkFlowBO maps the case and entity pair to a link id, then LigacaoBO loads the
        /// full link for that id.
        /// </summary>
        internal static Entities.Ligacao GetLigacaoDoEnvolvimento(int idCaso, int idEntidade)
        {
            int idLigacao = WorkFlowBO.GetIDLigacaoEnvolvimento(idCaso, idEntidade, App.ConfiguracaoCaseboard.Conexao);
            Entities.Ligacao ligacao = LigacaoBO.RecuperaLigacaoPeloID(idLigacao, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            return ligacao; 
        }

        internal static void GravarEnvolvimento(int entidadeId, int ligacaoId, int idCaso, Entities.TipoEnvolvimento tipo)
        {
            WorkFlowBO.InserirEnvolvimentoDoCaso(idCaso, entidadeId, ligacaoId, tipo, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Runs one entity load for each id, keeping WorkFlowBO's order; the result is empty when
        /// no ids come back.
        /// </summary>
        internal static List<Entities.Entidade> GetEntidadesLigadasNoCaso(int idCaso, Entities.TipoEnvolvimento tipo)
        {
            List<Entities.Entidade> lista = new List<Entities.Entidade>();
            List<int> entidadesId = WorkFlowBO.GetEntidadesEnvolvimentoDoCaso(idCaso, tipo, App.ConfiguracaoCaseboard.Conexao);
            foreach (int entidadeId in entidadesId)
                lista.Add(EntidadeBO.RecuperarEntidadePeloID(entidadeId, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao));
            return lista;
        }

        /// <summary>
        /// Uses caso.IdBanco and replaces both lists.
        /// </summary>
        internal static void GetEntidadesAlvoEnvolvidos(this Entities.CasoGestor caso)
        {
            caso.Alvos = GetEntidadesLigadasNoCaso(caso.IdBanco, Entities.TipoEnvolvimento.Alvo);
            caso.Envolvidos = GetEntidadesLigadasNoCaso(caso.IdBanco, Entities.TipoEnvolvimento.Envolvido);
        }
        #endregion Methods
    }
}
