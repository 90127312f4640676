using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Sends a configured web-service request (REST or SOAP) and returns the answer's text.
    /// </summary>
    public static class WebServiceHelper
    {
        /// <summary>
        /// The URL's {placeholders} take the UrlParams values, Params go in the query string, then headers,
        /// authorization (AutorizationType) and the raw body or form data. A non-empty usuario/senha takes the
        /// place of the request's basic-auth pair.
        /// </summary>
        public static async Task<string> RealizarRequestRestSoap(WsRequisicao requisicao, string usuario, string senha)
        {
            string url = requisicao.Url;
            foreach (ChaveValor parametro in requisicao.UrlParams)
                url = url.Replace("{" + parametro.Chave + "}", Uri.EscapeDataString(parametro.Valor ?? ""));
            if (requisicao.Params.Any())
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", requisicao.Params.Select(p => Uri.EscapeDataString(p.Chave) + "=" + Uri.EscapeDataString(p.Valor ?? "")));

            var mensagem = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(requisicao.Verbo) ? "GET" : requisicao.Verbo.ToUpper()), url);
            foreach (ChaveValor header in requisicao.Headers)
                mensagem.Headers.TryAddWithoutValidation(header.Chave, header.Valor);

            switch (requisicao.Autorization)
            {
                case AutorizationType.ApiKey:
                    if (requisicao.ApiKey != null)
                        mensagem.Headers.TryAddWithoutValidation(requisicao.ApiKey.Chave, requisicao.ApiKey.Valor);
                    break;
                case AutorizationType.Bearer:
                    mensagem.Headers.Authorization = new AuthenticationHeaderValue("Bearer", requisicao.Token);
                    break;
                case AutorizationType.BasicAuth:
                    string u = string.IsNullOrEmpty(usuario) ? requisicao.BasicAuth?.Chave : usuario;
                    string s = string.IsNullOrEmpty(senha) ? requisicao.BasicAuth?.Valor : senha;
                    mensagem.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(u + ":" + s)));
                    break;
            }

            if (requisicao.Body && requisicao.BodyRaw != null)
                mensagem.Content = new StringContent(requisicao.BodyRaw, Encoding.UTF8, TipoDoCorpo(requisicao.BodyRawType));
            else if (requisicao.FormData)
                mensagem.Content = new FormUrlEncodedContent(requisicao.FormDatas.Select(f => new KeyValuePair<string, string>(f.Chave, f.Valor ?? "")));

            using var cliente = new HttpClient();
            using HttpResponseMessage resposta = await cliente.SendAsync(mensagem);
            return (await resposta.Content.ReadAsStringAsync()).Trim();
        }

        /// <summary>The body's media type: as written when it is one ("text/xml"), else by its name (XML, Text), else JSON.</summary>
        private static string TipoDoCorpo(string tipo) =>
            tipo != null && tipo.Contains('/') ? tipo
            : string.Equals(tipo, "XML", StringComparison.OrdinalIgnoreCase) ? "text/xml"
            : string.Equals(tipo, "Text", StringComparison.OrdinalIgnoreCase) ? "text/plain"
            : "application/json";
    }
}
