/*
 * Ten kinds of request key value, from URL parameters and API keys to tokens, basic-auth
 * credentials, headers, body and form data.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    public enum TipoDeChave
    {
        UrlParams,
        Params,
        ChaveApiKey,
        ValorApiKey,
        Token,
        UsuarioBasicAuth,
        SenhaBasicAuth,
        Header,
        Body,
        FormData
    }
}
