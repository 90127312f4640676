/*
 * Sync choices: merge, update or replace, each paired with either the Caseboard or the temporary
 * database side.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum OpcaoSincronizacaoBancoTemporario : int
    {
        BancoCaseboardMesclar,
        BancoCaseboardAtualizar,
        BancoCaseboardSubstituir,
        BancoTemporarioMesclar,
        BancoTemporarioAtualizar,
        BancoTemporarioSubstiturio
    }
}
