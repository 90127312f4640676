using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// OK = 0 is the default, so an unset status reads as success.
    /// </summary>
    [Serializable]
    public enum CheckinStatus
    {
        OK,
        Falhou, //em todo e qualquer tipo de falha: erro, cancelamento pelo usuário, etc.
        Processando
    };
}
