namespace _solrezo.Caseboard.Entities
{
    public enum TipoModelo : int
    {
        /// <summary>
        /// Analise = 0 is the default.
        /// </summary>
        Analise,
        Colab, // Colab
        Padrao // Padrão Experimento
    };
}
