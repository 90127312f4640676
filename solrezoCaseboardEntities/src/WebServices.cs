/*
 * Describes a named set of web services, each with a base URL, a type, a method, a target
 * namespace, a header and a list of requests. A WebServices instance carries its services together
 * with the name of a file.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.Entities
{
    [System.Serializable]
    public class WebServices
    {
        public string Nome { get; set; }

        /// <summary>
        /// Starts as an empty list, so services can be added without a null check.
        /// </summary>
        public List<WebService> ListaDeServicos { get; set; } = new List<WebService>();

        public string Arquivo { get; set; }
    }

    [System.Serializable]
    public class WebService
    {
        public int ID { get; set; }

        public string Nome { get; set; }

        public string Tipo { get; set; }

        public string UrlBase { get; set; }

        /// <summary>
        /// Starts empty, whereas Header stays null until it is assigned.
        /// </summary>
        public List<WsRequisicao> Requisicoes { get; set; } = new List<WsRequisicao>();

        public string Metodo { get; set; }

        public string TargetNamespace { get; set; }

        public Header Header { get; set; }
    }
}
