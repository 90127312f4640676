using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Kind of Caseboard user. Comum is the default, which Usuario.CorririrTipoDeUsuario then refines.
    /// </summary>
    [Serializable]
    public enum UsuarioCaseboard
    {
        Comum,
        Administrador,
        UserAdmin
    }
}
