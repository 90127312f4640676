namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout de árvore
    /// </summary>
    public class ParametrosArvore
    {
        /// <summary>
        /// distanciamento da vertical entre itens
        /// </summary>
        public double DistanciaVerticalItens { get; set; }
        
        /// <summary>
        /// distanciamento da horizontal entre itens
        /// </summary>
        public double DistanciaHorizontalItens { get; set; }

        /// <summary>
        /// distanciamento entre os grupos
        /// </summary>
        public double DistanciaGrupos { get; set; }
    }
}
