/*
 * Base for Facebook capture classes. It holds a FacebookBrowserSession and fetches pages through
 * it, but only for absolute HTTPS URLs. It downloads image bytes either through the application's
 * configured proxy or through an explicit authenticated proxy. It also offers static helpers for
 * reading streams, checking digit strings and waiting on task lists. Download failures come back
 * as null rather than as exceptions, so callers must check the result, and CaptureCanceled is one
 * static flag shared by all instances.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;
using IoAbstract = System.IO;

namespace _solrezo.Caseboard.UI.Analise
{
    public abstract class AbstractFacebookCapture
    {
        protected FacebookBrowserSession Session;

        /// <summary>
        /// Static, so one value is seen by every capture instance at once.
        /// </summary>
        public static bool CaptureCanceled;

        protected AbstractFacebookCapture(FacebookBrowserSession session)
        {
            this.Session = session;
        }

        public void SetSession(FacebookBrowserSession session)
        {
            this.Session = session;
        }

        public virtual HtmlNode Get(string url)
        {
            Uri uri;
            if (!(Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Scheme == Uri.UriSchemeHttps))
            {
                throw new InvalidFacebookUrlException();
            }

            return Session.Get(url).DocumentNode;
        }

        /// <summary>
        /// Goes through the application's configured network proxy; any exception, network or
        /// proxy, is swallowed and null is returned.
        /// </summary>
        protected virtual byte[] DownloadImage(string url)
        {
            try
            {
                WebClient c = new WebClient();
                c.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
                return c.DownloadData(url);
            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        /// Builds a proxy with the given host, port and credentials for this single download; any
        /// failure gives null.
        /// </summary>
        protected virtual byte[] DownloadImage(string url, string host, int port, string user, string pass)
        {
            try
            {
                NetworkCredential proxyCred = new NetworkCredential(user, pass);
                WebProxy proxyObject = new WebProxy(host, port);
                proxyObject.Credentials = proxyCred;

                WebClient c = new WebClient();
                c.Proxy = proxyObject;

                return c.DownloadData(url);
            }
            catch (Exception)
            {

                return null;

            }
        }

        /// <summary>
        /// Copies the stream to its end in 16 KB chunks; a Read that returns 0 ends the loop.
        /// </summary>
        protected static byte[] ReadFully(IoAbstract.Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (IoAbstract.MemoryStream ms = new IoAbstract.MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// A null id counts as numeric and returns true; otherwise the whole string must be one or
        /// more digits, so "" and "12a" give false.
        /// </summary>
        public static bool IsNumeric(string userId)
        {
            if (userId == null)
            {
                return true;
            }

            Regex regex = new Regex(@"^\d+$");
            return regex.Match(userId).Success;
        }

        /// <summary>
        /// Blocks until every task finishes and swallows any exception WaitAll raises, so callers
        /// see no failure; an empty list returns at once without waiting.
        /// </summary>
        public static void SyncronizeTasks(List<Task> tasks)
        {
            if (tasks.Any())
            {
                try
                {
                    Task.WaitAll(tasks.ToArray());
                }
                catch (Exception e)
                {
                    if (e is OperationCanceledException)
                    {
                        //Aborted threads
                    }
                }
            }
        }
    }
}
