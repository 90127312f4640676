using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// SQLite column types; BancoDeDadosHelper reads the names through nameof, so each name is the SQL text.
    /// </summary>
    [Serializable]
    public enum TipoColunaSQLite
    {
        INTEGER,
        TEXT,
        REAL
    }
}
