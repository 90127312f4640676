/*
 * A member is a Caseboard user (0) or external (1).
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoIntegrante:int
    {
        UsuarioCaseboard,
        Externo
    }
}
