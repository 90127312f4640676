using System.Net;
using System.Windows.Media.Animation;

namespace _solrezo.Caseboard.Entities
{
    [System.Serializable]
    public class ProxyDeRede
    {
        public bool NaoUsarProxy { get; set; }

        public bool DetectarAutomaticamente { get; set; }

        public bool ProxyManual { get; set; }

        public string Endereco { get; set; }

        public int Porta { get; set; }

        public string Usuario { get; set; }

        public string Senha { get; set; }

        /// <summary>
        /// Manual takes precedence over auto-detect. Auto-detect gives the system proxy with the
        /// default credentials; NaoUsarProxy gives a proxy with no address.
        /// </summary>
        public IWebProxy GetWebProxy()
        {
            if (ProxyManual)
            {
                // The WebProxy constructor throws if Endereco is null or empty, or Porta is
                // outside 0-65535.
                return new WebProxy(Endereco, Porta) { Credentials = new NetworkCredential(this.Usuario, this.Senha) };
            }
            else if (DetectarAutomaticamente)
            {
                IWebProxy proxy = WebRequest.GetSystemWebProxy();
                proxy.Credentials = CredentialCache.DefaultCredentials;
                return proxy;
            }

            return new WebProxy();
        }
    }
}
