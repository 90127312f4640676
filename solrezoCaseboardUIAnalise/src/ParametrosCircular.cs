namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe de parametros para a formação circular cheia
    /// </summary>
    public class ParametrosCircularCheio
    {
        /// <summary>
        /// Distanciamento entre os itens no formato circular
        /// </summary>
        public double DistanciaItens { get; set; }
    }

    /// <summary>
    /// Classe de parametros para a formação circular cheia por grupos
    /// </summary>
    public class ParametrosCircularCheioPorGrupos
    {
        /// <summary>
        /// Distanciamento dos itens no formato circular por grupos
        /// </summary>
        public double DistanciaItens { get; set; }

        /// <summary>
        /// Distanciamento entre os grupos no formato circular por grupos
        /// </summary>
        public double DistanciaGrupos { get; set; }
    }

    /// <summary>
    /// Classe de parametros para a formação circular tradicional
    /// </summary>
    public class ParametrosCircular
    {
        /// <summary>
        /// Distanciamento entre os itens no formato circular tradicioanl
        /// </summary>
        public double DistanciaItens { get; set; }
    }

    /// <summary>
    /// Classe de parametros para a formação circular por grupos
    /// </summary>
    public class ParametrosCircularPorGrupos
    {
        /// <summary>
        /// Distanciamento dos itens no formato circular por grupos
        /// </summary>
        public double DistanciaItens { get; set; }

        /// <summary>
        /// Distanciamento entre os grupos no formato circular 
        /// </summary>
        public double DistanciaGrupos { get; set; }
    }

    /// <summary>
    /// Classe de parametros para a formação circular hierarquica
    /// </summary>
    public class ParametrosCircularHierarquico
    {
        /// <summary>
        /// Distanciamento dos itens no formato circular hierarquico
        /// </summary>
        public double DistanciaItens { get; set; }

        /// <summary>
        /// Distanciamento dos grupos no formato circular hierarquico
        /// </summary>
        public double DistanciaGrupos { get; set; }

        /// <summary>
        /// Fator de distanciamento das camadas(niveis) no formato circular hierarquico
        /// </summary>
        public double FatorDistanciamentoAvancoNiveis { get; set; }
    }
}
