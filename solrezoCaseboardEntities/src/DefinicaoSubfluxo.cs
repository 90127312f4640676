/*
 * Subflow definition sources: Caso is 0, Modelo is 1, implicitly.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum DefinicaoSubfluxo : int
    {
        Caso,
        Modelo
    };
}
