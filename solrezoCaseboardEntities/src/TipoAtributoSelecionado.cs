/*
 * Which part of a date attribute is selected: date-time, date or time.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoAtributoSelecionado : int
    {
        DataHora,
        Data,
        Hora
    };
}
