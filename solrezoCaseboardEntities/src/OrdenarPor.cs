/*
 * Sorts users by task count or by user name, each ascending or descending.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum OrdenarPor : int
    {
        QuantidadeDeTarefasCrescente,
        QuantidadeDeTarefasDecrescente,
        NomeDeUsuarioCrescente,
        NomeDeUsuarioDecrescente
    }
}
