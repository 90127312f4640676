using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Oracle column types; BancoDeDadosHelper reads the names through nameof, so each name is the SQL text.
    /// </summary>
    [Serializable]
    public enum TipoColunaOracle
    {
        varchar,
        varchar2,
        timestamp,
        number,
        NUMBER,
        @float
    }
}
