/*
 * Identifies the selection: entity A, entity B or the link between them.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum ItemSelecionado
    {
        EntidadeA,
        EntidadeB,
        Ligacao
    }
}
