/*
 * Enrichment values: total queries, most used service and most queried item.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum TipoValorEnriquecimento
    {
        TotalConsultas,
        ServicoMaisUsado,
        ItemMaisConsultado
    }
}
