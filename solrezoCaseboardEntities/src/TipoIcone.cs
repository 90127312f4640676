/*
 * An icon comes from a file (0) or a resource (1).
 */
namespace _solrezo.Caseboard.Entities
{
    public enum TipoIcone : int
    {
        Arquivo,
        Recurso
    }
}
