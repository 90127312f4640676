/*
 * Flow node kinds: task, gateway or subflow, numbered from zero.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public enum TipoNode : int
    {
        Tarefa,
        Gateway,
        Subfluxo
    }
}
