/*
 * Face sources: the complete base, sets or a visual search.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum FonteFacesCaseboard
    {
        BaseCompleta,
        Conjuntos,
        PesquisaVisual,
    }
}
