/*
 * Alert kinds: none, by type or by size, numbered from zero.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum TipoAlerta : int
    {
        Nenhum,
        Tipo,
        Tamanho
    }
}
