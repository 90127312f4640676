using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Implicit values follow declaration order, with Analise = 0.
    /// </summary>
    [Serializable]
    public enum Ambiente : int
    {
        Analise,
        GestorDeCasos,
        AdministracaoDeUsuarios,
        AdministradorDeLicencas,
        Producao,
        Homologacao,
        Desenvolvimento,
        Treinamento
    }
}
