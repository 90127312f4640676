namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout mapa mental
    /// </summary>
    public class ParametrosMapaMental
    {
        /// <summary>
        /// distanciamento da vertical do mapa mental
        /// </summary>
        public double DistanciaVerticalItens { get; set; }

        /// <summary>
        /// distanciamento da horizontal do mapa mental
        /// </summary>
        public double DistanciaHorizontalItens { get; set; }

        /// <summary>
        /// distanciamento dos grupos do mapa mental
        /// </summary>
        public double DistanciaGrupos { get; set; }
    }
}
