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
        FormaGeometrica,
        // A label with an upper and a lower line besides the main one (EtiquetaVisual.FormatarTexto).
        EtiquetaEntreEntidades,
        // An XOR aggregate node; the map leaves its label as it is (MapaMain.RibbonFonteEPesquisa).
        AgregacaoXor
    }
}
