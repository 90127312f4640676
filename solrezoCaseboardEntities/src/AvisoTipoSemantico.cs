/*
 * Semantic type warning kinds; Nenhum, value 0, means no warning.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum AvisoTipoSemantico : int
    {
        Nenhum,
        Inexistente,
        Incompativel,
        AtributosIncompativeis,
        AtributosTruncados,
        AtributosTipos
    }
}
