/*
 * Contract types with fixed values: perpetual 0, SaaS 1, temporary 2.
 */
using System;
using _solrezo.UTILS;
using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoContrato : int
    {
        Perpetuo = 0,
        SaaS = 1,
        Temporario = 2,
    }
}
