/*
 * Central core categories: core, first periphery, contrast element, second periphery.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum TipoNucleoCentral : int
    {
        NucleoCentral,
        PrimeiraPeriferia,
        ElementoDeContraste,
        SegundaPeriferia
    }
}
