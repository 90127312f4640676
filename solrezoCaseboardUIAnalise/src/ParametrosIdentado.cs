namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout identado
    /// </summary>
    public class ParametrosIdentado
    {

        /// <summary>
        /// distanciamento da vertical do identado
        /// </summary>
        public double DistanciaVerticalItens { get; set; }
        /// <summary>
        /// distanciamento da horizontal do identado
        /// </summary>
        public double DistanciaHorizontalItens { get; set; }
        /// <summary>
        /// distanciamentodos grupos do identado
        /// </summary>
        public double DistanciaGrupos { get; set; }

        /// <summary>
        /// direcionamento do layout do identado
        /// </summary>
        public Entities.Direcionamento Direcao { get; set; } = Entities.Direcionamento.EsquerdaParaDireita;
    }
}
