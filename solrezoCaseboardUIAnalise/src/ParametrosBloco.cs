namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout estilo bloco
    /// </summary>
    public class ParametrosBloco
    {
        /// <summary>
        /// distanciamento da horizontal do estilo bloco
        /// </summary>
        public double DistanciaHorizontalItens { get; set; }
       
        /// <summary>
        /// distanciamento da vertical do estilo bloco
        /// </summary>
        public double DistanciaVerticalItens { get; set; }
    }
    
    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout bloco horizontal
    /// </summary>
    public class ParametrosBlocoHorizontal
    {
        /// <summary>
        /// distanciamento da horizontal do estilo bloco horizontal
        /// </summary>
        public double DistanciaHorizontalItens { get; set; }

        /// <summary>
        /// distanciamento da vertical do estilo bloco horizontal
        /// </summary>
        public double DistanciaVerticalItens { get; set; }

        /// <summary>
        /// número máximo de linhas do estilo bloco horizontal
        /// </summary>
        public int NumeroMaximoLinhas { get; set; }
    }
    
    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout bloco vertical
    /// </summary>
    public class ParametrosBlocoVertical
    {
        /// <summary>
        /// distanciamento da horizontal do estilo bloco vertical
        /// </summary>
        public double DistanciaHorizontalItens { get; set; }

        /// <summary>
        /// distanciamento da vertical do estilo bloco vertical
        /// </summary>
        public double DistanciaVerticalItens { get; set; }

        /// <summary>
        /// número máximo de colunas do estilo bloco vertical
        /// </summary>
        public int NumeroMaximoColunas { get; set; }
    }
}
