/*
 * Tool categories: analysis, search, tool and configuration.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum TipoFerramenta
    {
        Analise,
        Pesquisa,
        Ferramenta,
        Configuracao
    }
}
