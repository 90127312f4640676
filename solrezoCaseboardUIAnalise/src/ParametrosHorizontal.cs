namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout estilo horizontal
    /// </summary>
    public class ParametrosHorizontal
    {
        /// <summary>
        /// distanciamento dos itens do layout estilo horizontal
        /// </summary>
        public double DistanciaItens { get; set; }
    }

    /// <summary>
    /// Classe de parametros de distanciamento para a formação do layout estilo Linha do tempo por tipo de link
    /// </summary>
    public class ParametrosHorizontalDataHora
    {
        /// <summary>
        /// distanciamento dos itens do layout estilo Linha do tempo por tipo de link
        /// </summary>
        public double DistanciaItens { get; set; }
    }

    /// <summary>
    /// Classe de parametros para agrupamento temporal
    /// </summary>
    public class ParametrosAgrupamentoTemporal
    {
        /// <summary>
        /// distanciamento dos itens no agrupamento temporal
        /// </summary>
        public double DistanciaItens { get; set; }

        /// <summary>
        /// distanciamento dos grupos no agrupamento temporal
        /// </summary>
        public double DistanciaGrupos { get; set; }

        /// <summary>
        /// distanciamento temporal para o agrupamento temporal
        /// </summary>
        public double DistanciaTemporal { get; set; }

        /// <summary>
        /// Unidade de medida do distanciamento temporal
        /// </summary>
        public string DistanciaTemporalMedida { get; set; }

        /// <summary>
        /// Identifica se é para realizar agrupamento temporal por abrangência temporal unitária
        /// </summary>
        public bool AbrangenciaTemporalUnitaria { get; set; }

        /// <summary>
        /// Identifica se é para realizar agrupamento temporal por abrangência temporal total
        /// </summary>
        public bool AbrangenciaTemporalTotal { get; set; }
    }

    /// <summary>
    /// Classe de parametros para o layout estilo Linha do tempo por tipo de link
    /// </summary>
    public class ParametrosDataHora
    {
        /// <summary>
        /// Informa o tipo do link utilizado no agrupamento
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Informa o nome do objeto utilizado no agrupamento
        /// </summary>
        public string NomeObjeto { get; set; }

        /// <summary>
        /// Informa o nome do atributo utilizado no pré-agrupamenato
        /// </summary>
        public string NomeAtributo { get; set; }

        /// <summary>
        /// Informa o nome para exibição do atributo
        /// </summary>
        public string NomeExibicaoAtributo { get; set; }

        /// <summary>
        /// Informa se o Tipo do link está selecionado ou não.
        /// </summary>
        public bool Selecionado { get; set; }
    }
}
