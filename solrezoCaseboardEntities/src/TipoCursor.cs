/*
 * Cursor kinds named after screens and search tools; thirteen values, implicitly numbered from
 * zero.
 */
namespace _solrezo.Caseboard.Entities
{
    public enum TipoCursor : int
    {
        AnaliseDeVinculos,
        BancoDeDados,
        Caseboard,
        Checkin,
        Designer,
        Grafico,
        Mapa,
        Pesquisa,
        PesquisaFace,
        PesquisaDigital,
        PesquisaEnriquecimento,
        PesquisaExploradorCelular,
        PesquisaWebService
    }
}
