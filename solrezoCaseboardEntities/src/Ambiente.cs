using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Implicit values follow declaration order, with Producao = 0.
    /// </summary>
    [Serializable]
    public enum Ambiente : int
    {
        Producao,
        Homologacao,
        Desenvolvimento,
        Treinamento
    }
}
