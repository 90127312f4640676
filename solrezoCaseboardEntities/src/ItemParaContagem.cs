/*
 * What to count: nothing, children, target, bank, branch, account or account type.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum ItemParaContagem
    {
        NaoContar,
        Filhos,
        Alvo,
        Banco,
        Agencia,
        Conta,
        TipoDeConta
    }
}
