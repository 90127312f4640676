using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Tables of the tools' saved files; BancoDeDadosHelper reads the names through nameof, so each name is the table name.
    /// </summary>
    [Serializable]
    public enum NomeTabelasFerramentasConhecidas
    {
        cbbasesintegradas,
        cbwebservice,
        cbpesquisavisual,
        cbpesquisavisualpontuada,
        cbconjunto,
        cbmapa,
        cbgrafico,
        cbworkflow
    }
}
