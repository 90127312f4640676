using System;

namespace _solrezo.Caseboard.Entities
{
    /// <summary>
    /// Icone = 0 is the default.
    /// </summary>
    [Serializable]
    public enum TipoEntidade : int
    {
        Icone,
        LinhaDeTema,
        CaixaDeEvento,
        FormaGeometrica
    }
}
