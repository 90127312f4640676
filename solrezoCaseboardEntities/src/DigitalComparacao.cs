using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Pairs a Digital with its similarity score from a comparison.
    /// </summary>
    public class DigitalComparacao
    {
        /// <summary>
        /// Digital referencia
        /// </summary>
        public Digital Digital { get; set; }
        /// <summary>
        /// Nível de similaridade
        /// </summary>
        public double Similaridade { get; set; }
    }
}
