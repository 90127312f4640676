/*
 * Five target database engines, numbered implicitly from zero in declaration order.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum BancoDadosAlvo
    {
        Oracle,
        SqlServer,
        PostgreSql,
        MySql,
        Db2
    }
}
