/*
 * Remove only selected data (0) or all of it (1) from a set.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum TipoRemocaoDadosConjunto:int
    {
        Selecionados,
        Todos
    }
}
