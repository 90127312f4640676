using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Classe que representa filtros individuais do tipo LOG utilizados em pesquisas dentro da ferramenta de gravação de logs do Caseboard
    /// </summary>
    [Serializable]
    public class LogFiltro
    {
        /// <summary>
        /// Nome do filtro
        /// </summary>
        public string NomeFiltro { get; set; }
        /// <summary>
        /// Operação realizada com o filtro da pesquisa
        /// </summary>
        public OperadorPesquisa Operacao { get; set; }
        /// <summary>
        /// Filtro aplicado na pesquisa
        /// </summary>
        public bool FiltroAplicado;
        #region ParametrosParaPesquisa
        /// <summary>
        /// Usuario cujo ação foi registrada
        /// </summary>
        public Usuario Usuario { get; set; }
        /// <summary>
        /// Ferramenta na qual ação foi cometida
        /// </summary>
        public Ferramenta? Ferramenta { get; set; }
        /// <summary>
        /// Tipo do objeto envolvido na ação
        /// </summary>
        public object ObjetoTipo { get; set; }
        /// <summary>
        /// Ação cometida
        /// </summary>
        public object NomeAcao { get; set; }
        /// <summary>
        /// Sucesso ou erro
        /// </summary>
        public object SucessoErro { get; set; }
        /// <summary>
        /// Data de inicio do período a ser buscada
        /// </summary>
        public string DataInicio { get; set; }
        /// <summary>
        /// Data do fim do período a ser buscada
        /// </summary>
        public string DataFinal { get; set; }
        /// <summary>
        /// Hora de inicio do período a ser buscada
        /// </summary>
        public string HoraInicio { get; set; }
        /// <summary>
        /// Hora do fim do período a ser buscada
        /// </summary>
        public string HoraFinal { get; set; }
        /// <summary>
        /// Valor do parâmetro 1 da busca
        /// </summary>
        public string ValorParametro1 { get; set; }
        /// <summary>
        /// Valor do parâmetro 2 da busca (utilizado quando a busca for 'periodo')
        /// </summary>
        public string ValorParametro2 { get; set; }
        #endregion ParametrosParaPesquisa
    }
}
