namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe de parametros para a formação de layout em leque
    /// </summary>
    public class ParametrosLeque
    {
        /// <summary>
        /// Distanciamento entre os itens no formato de leque
        /// </summary>
        public double DistanciaItens  { get; set; }
    }
	
    /// <summary>
    /// Classe de parametros para a formação de layout em leque delimitado
    /// </summary>
    public class ParametrosLequeDelimitado
    {
        /// <summary>
        /// Distanciamento entre os itens
        /// </summary>
        public double DistanciaItens { get; set; }

        /// <summary>
        /// Largura do formato elíptico do leque
        /// </summary>
        public double LarguraIdeal { get; set; }

        /// <summary>
        /// Altura do formato elíptico do leque
        /// </summary>
        public double AlturaIdeal { get; set; }
    }
	
    /// <summary>
    /// Classe de parametros para a formação compacta de layout em leque
    /// </summary>
    public class ParametrosLequeCompacto
    {
        /// <summary>
        /// Distanciamento entre os itens
        /// </summary>
        public double DistanciaItens { get; set; }

        /// <summary>
        /// Largura do formato em leque
        /// </summary>
        public double LarguraIdeal { get; set; }

        /// <summary>
        /// Altura do formato em leque
        /// </summary>
        public double AlturaIdeal { get; set; }

        /// <summary>
        /// Fator multiplicador do distanciamento entre os itens
        /// </summary>
        public double FatorMultiplicador { get; set; }
    }
}
