using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Column names read through nameof by BancoDeDadosHelper.
    /// </summary>
    [Serializable]
    public enum NomesColunasConhecidas
    {
        publico,
        configuracaopublica
    }
}
