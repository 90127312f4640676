/*
 * Object kinds: entity, link, corner, entity and link combined, or document.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoObjeto : int
    {
        Entidade,
        Ligacao,
        Canto,
        Entidade_Ligacao,
        Documento
    }
}
