/*
 * Axis sort order; Crescente, value 0, is the default.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GraficoOrdenacaoEixos
    {
        Crescente,
        Decrescente
    }
}
