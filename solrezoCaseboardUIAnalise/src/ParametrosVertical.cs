namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout estilo vertical
    /// </summary>
    public class ParametrosVertical
    {
        /// <summary>
        /// distanciamentos dos itens no layout estilo vertical
        /// </summary>
        public double DistanciaItens { get; set; }

        /// <summary>
        /// variável para verificar se distanciamento em layouds verticais será entre linhas de vínculo
        /// </summary>
        public bool DistanciarPelasLinhas { get; set; }

        /// <summary>
        /// variável para verificar se distanciamento em layouds verticais será por entidades 
        /// </summary>
        public bool DistanciarPelasEntidades { get; set; }
    }

    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout de formação vertical por grupos
    /// </summary>
    public class ParametrosVerticalPorGrupos
    {
        /// <summary>
        /// distanciamentos dos itens no layout estilo vertical por grupos
        /// </summary>
        public double DistanciaItens { get; set; }

        /// <summary>
        /// distanciamentos dos grupos no layout estilo vertical por grupos
        /// </summary>
        public double DistanciaGrupos { get; set; }

        /// <summary>
        /// variável para verificar se distanciamento em layouds verticais será entre linhas de vínculo
        /// </summary>
        public bool DistanciarPelasLinhas { get; set; }

        /// <summary>
        /// variável para verificar se distanciamento em layouds verticais será por entidades 
        /// </summary>
        public bool DistanciarPelasEntidades { get; set; }
    }
}
