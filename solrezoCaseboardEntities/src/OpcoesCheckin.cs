/*
 * Check-in choices: merge, update or replace, each for the check-in or the database.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum OpcoesCheckin
    {
        checkinMesclar,
        checkinAtualizar,
        checkinSubstituir,
        bancoMesclar,
        bancoAtualizar,
        bancoSubstituir
    }
}
