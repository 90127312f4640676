using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// PostgreSQL column types; BancoDeDadosHelper reads the names through nameof, so each name is the SQL text.
    /// </summary>
    [Serializable]
    public enum TipoColunaPostgres
    {
        varchar,
        text,
        timestamp,
        numeric,
        integer,
        bigint,
        boolean,
        bytea,
        bigserial
    }
}
