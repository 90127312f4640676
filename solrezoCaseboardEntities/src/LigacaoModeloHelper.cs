using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
	/// <summary>
	/// Esta classe possui métodos estáticos para auxiliar na manipulação de ligações modelos.
	/// </summary>
	public class LigacaoModeloHelper
	{
        #region Atributos
        /// <summary>
        /// Retorna a lista de atributos de uma ligação modelo.
        /// </summary>
        /// <param name="modelo"></param>
        /// <param name="nomeLigacao"></param>
        /// <returns></returns>
        public static List<AtributoModelo> GetAtributos(Modelo modelo, string nomeLigacao)
        {
            // "lGenerica" selects the model's generic link; any other name is looked up with
            // ModeloHelper.GetLigacao.
            return nomeLigacao == "lGenerica" ? modelo.LigacaoGenerica.Atributos : ModeloHelper.GetLigacao(modelo, nomeLigacao).Atributos;
        }

        /// <summary>
		/// Retorna o tipo semântico da ligação modelo.
		/// </summary>
		/// <param name="modelo"></param>
		/// <param name="nomeLigacao"></param>
		/// <returns></returns>
		public static string GetTipoSemanticoLigacaoModelo(Modelo modelo, string nomeLigacao)
        {
            return ModeloHelper.GetLigacao(modelo, nomeLigacao).TipoSemantico;
        }
        #endregion

        /// <summary>
        /// Always returns a pair of nulls.
        /// </summary>
        public static (List<EntidadeModelo> EntidadesDe, List<EntidadeModelo> EntidadesPara) GetEntidadesLigadas(Modelo modelo, string nomeLigacao)
		{
			return (null, null);
		}

        /// <summary>
        /// Always returns null, whatever entity names are given.
        /// </summary>
        public static List<LigacaoModelo> GetLigacoesPossiveis(string nomeEntidadeA, string nomeEntidadeB)
        {
			return null;
        }
		#region Generico - Estilo

		/// <summary>
		/// Retorna a cor padrão do modelo.
		/// </summary>
		/// <param name="modelo"></param>
		/// <param name="nomeLigacao"></param>
		/// <returns></returns>
		public static string GetCorPadraoLigacaoModelo(Modelo modelo, string nomeLigacao)
        {
            return ModeloHelper.GetLigacao(modelo, nomeLigacao).CorPadrao;
        }

        /// <summary>
        /// Retorna o estilo padrão do modelo.
        /// </summary>
        /// <param name="modelo"></param>
        /// <param name="nomeLigacao"></param>
        /// <returns></returns>
        public static string GetEstiloPadraoLigacaoModelo(Modelo modelo, string nomeLigacao)
        {
            return ModeloHelper.GetLigacao(modelo, nomeLigacao).EstiloPadrao;
        }

        /// <summary>
        /// Retorna a espessura padrão do modelo.
        /// </summary>
        /// <param name="modelo"></param>
        /// <param name="nomeLigacao"></param>
        /// <returns></returns>
        public static double GetEspessuraPadraoLigacaoModelo(Modelo modelo, string nomeLigacao)
        {
			return ModeloHelper.GetLigacao(modelo, nomeLigacao).EspessuraPadrao;
        }
        #endregion

        /// <summary>
        /// Always returns null, so callers must handle a null direction.
        /// </summary>
        public static string GetDirecaoPadraoLigacaoModelo(Modelo modelo, string nomeLigacao)
		{
			return null;
		}
    }
}
