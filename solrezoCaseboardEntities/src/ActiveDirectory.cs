/*
 * Distinguishes no directory kind, a user, a virtual user and a group.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum ActiveDirectory : int
    {
        Nenhum,
        Usuario,
        UsuarioVirtual,
        Grupo
    }
}
