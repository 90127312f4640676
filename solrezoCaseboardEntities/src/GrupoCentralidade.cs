/*
 * Families that group centrality measures, with Outros as the catch-all last value.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum GrupoCentralidade
    {
        Acessibilidade,
        CaminhoMaisCurto,
        Feedback,
        FluxoAtual,
        ProcessoAleatorio,
        Vitalidade,
        Outros
    }
}
