/*
 * Licence types with fixed values: Online 0, Offline 1.
 */
using System;
using _solrezo.UTILS;
using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoLicenca : int
    {
        Online = 0,
        Offline = 1
    }
}
