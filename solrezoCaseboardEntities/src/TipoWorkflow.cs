using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Kind of workflow model.
    /// </summary>
    [Serializable]
    public enum TipoWorkflow
    {
        Fluxo,
        Subfluxo,
        PorCaso
    }
}
