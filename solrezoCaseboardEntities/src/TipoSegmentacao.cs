/*
 * Segmentation by user (0) or by group (1).
 */
namespace _solrezo.Caseboard.Entities
{
    public enum TipoSegmentacao
    {
        Usuario,
        Grupo
    };
}
