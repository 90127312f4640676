/*
 * A WebClient that attaches one CookieContainer to every HTTP request it creates, so cookies set
 * by the login post are sent with later downloads from the same instance.
 */
using System;
using System.Net;

namespace _solrezo.Caseboard.UI.Analise
{
    public class CookieAwareWebClient : WebClient
    {
        public WebRequest WebRequest { get; set; }
        CookieContainer cookie = new CookieContainer();
        

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (request is HttpWebRequest)
            {
                (request as HttpWebRequest).CookieContainer = cookie;
              
            }
            return request;
        }
        public void GetRequest(Uri address)
        {
            // Builds a request for the address carrying the stored cookies and keeps it in
            // WebRequest without sending it.
            WebRequest = GetWebRequest(address);
        }

       
    }
}
