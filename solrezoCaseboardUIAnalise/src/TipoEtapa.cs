/*
 * Step kinds: actions, origin, data source and result.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum TipoEtapa
    {
        Acoes,
        Origem,
        FonteDeDados,
        Resultado
    }
}
