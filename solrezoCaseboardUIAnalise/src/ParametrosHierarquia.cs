namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout em hierarquia
    /// </summary>
    public class ParametrosHierarquia
    {
        /// <summary>
        /// distanciamento da vertical da hierarquia
        /// </summary>
        public double DistanciaVerticalItens { get; set; }

        /// <summary>
        /// distanciamentoda horizontal da hierarquia
        /// </summary>
        public double DistanciaHorizontalItens { get; set; }

        /// <summary>
        /// distanciamento entre os grupos da hierarquia
        /// </summary>
        public double DistanciaGrupos { get; set; }
    }
}
