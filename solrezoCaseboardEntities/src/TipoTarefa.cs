using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Kind of workflow task; the WorkFlowDAL stores it as its number and as its name.
    /// </summary>
    [Serializable]
    public enum TipoTarefa
    {
        Generico,
        Servico,
        Manual,
        RegraDeNegocio,
        Usuario,
        Script,
        Subfluxo
    }
}
