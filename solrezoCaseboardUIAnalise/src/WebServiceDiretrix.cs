using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Each instance keeps the credentials it was given when it was built. Consultas returns the
    /// service reply as a JObject, or null on a network failure.
    /// </summary>
    public class WebServiceDiretrix
    {
        #region propriedades  


        private string Usuario { get; set; }
        private string Senha { get; set; }
        private string Chave { get; set; }
        public bool TokenValido { get; set; }

        private string UrlBase = "http://diretrixon.com/diretrixws/recupera.asmx?wsdl";

        ItemPadrao itemPadrao;
        #endregion

        #region Lista de atributos padrão
        List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);
        #endregion

        /// <summary>
        /// Metodo construtor da API que marca o token como válido
        /// quando alguma informação de credencial foi informada
        /// </summary>
        /// <param name="credencial">Objeto com as informações de credencial</param>
        public WebServiceDiretrix(CredencialED credencial)
        {
            this.Usuario = credencial.Usuario;
            this.Senha = credencial.Senha;
            this.Chave = credencial.Chave;

            // Any one non-empty field is enough to mark the token valid. Nothing here checks the
            // credentials against the service, so TokenValido only records that something was
            // supplied.
            if (!string.IsNullOrEmpty(this.Usuario) || !string.IsNullOrEmpty(this.Senha) || !string.IsNullOrEmpty(this.Chave))
            {
                this.TokenValido = true;
            }

            // itemPadrao is null when no default item has the Diretrix provider.
            this.itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == ServicosED.Diretrix.ToString());

        }

        #region Consultas API

        public JObject Consultas(string consulta, string valor)
        {
            string url = this.UrlBase;

            // The URL is always UrlBase. The consulta and valor arguments are not used to build
            // the request.
            return ConsultarPessoa(url);

            /// <summary>
            /// Consultando pela API o CPF ou CNPJ de uma pessoa física ou juridica
            /// </summary>
            /// <param name="url">url da API</param>
            /// <returns>JObject com o retorno da consulta</returns>
            JObject ConsultarPessoa(string url)
            {
                try
                {
                    HttpWebRequest request = WebRequest.CreateHttp(url);//Create a Request based on the URL
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1)";

                    if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
                    {
                        WebProxy proxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
                        NetworkCredential cred = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
                        proxy.Credentials = cred;
                        request.Proxy = proxy;
                    }
                    if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
                    {
                        // The system proxy settings are used, with the current Windows
                        // credentials if the proxy asks for them.
                        IWebProxy proxy = WebRequest.GetSystemWebProxy();
                        proxy.Credentials = CredentialCache.DefaultCredentials;
                        request.Proxy = proxy;
                    }

                    // Both proxy checks run in order, so when manual and automatic are both set,
                    // the automatic proxy replaces the manual one. When neither is set, the
                    // request keeps its default proxy.
                    using (WebResponse response = request.GetResponse())
                    {
                        var stream = response.GetResponseStream();
                        string retorno = new StreamReader(stream).ReadToEnd();

                        stream.Close();
                        response.Close();

                        // The service answers in XML, which is turned into a JObject: elements
                        // become keys and attributes "@"-prefixed keys.
                        JObject json = JObject.Parse(JsonConvert.SerializeXNode(XDocument.Parse(retorno)));

                        return (json == null) ? null : json;
                    }
                }
                catch (WebException)
                {
                    // Only network failures give null. A reply that is not valid XML makes
                    // XDocument.Parse throw, and that exception reaches the caller.
                    return null;
                }
            }
        }


    }



    #endregion

}
