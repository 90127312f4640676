/*
 * Log chart sort orders: by count or alphabetically, each ascending or descending.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum OrdenarGraficoLog
    {
        QuantidadeCrescente,
        QuantidadeDecrescente,
        AlfabeticoCrescente,
        AlfabeticoDecrescente
    }
}
