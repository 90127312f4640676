/*
 * Transaction direction filters: all, credit, debit and their origin-destination variants.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum FiltroNaturezaTransacao
    {
        Todos,
        Credito,
        Debito,
        CreditoOrigemDestino,
        DebitoOrigemDestino
    }
}
