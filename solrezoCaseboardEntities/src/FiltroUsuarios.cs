/*
 * User filter: everyone, only internal users or only external users.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum FiltroUsuarios
    {
        TodosOsUsuarios,
        SomenteInternos,
        SomenteExternos
    }
}
