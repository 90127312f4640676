using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Request a user makes on a case task.
    /// </summary>
    [Serializable]
    public enum TipoSolicitacao
    {
        Pausar,
        Cancelar,
        Abortar,
        AlterarResponsavel,
        AlterarPrazo,
        Priorizar
    }
}
