/*
 * Logs into Twitter with a stored credential, downloads a user's profile page and scrapes it into
 * a PerfilTwitter, then downloads each listed tweet's own page to fill in its publications.
 * CapturarDados is the entry point. It stores the window in _CapturarDados and the logged-in
 * client in client, and CapturarPerfil and GetPublicacaoTwiiter later read both fields, so those
 * private methods work only after that call has set them. Status text reaches the window through
 * Application.Current.Dispatcher.Invoke, which runs the update on the UI thread and waits for it.
 * HTML is parsed with HtmlAgilityPack using XPath class matches and Fizzler CSS selectors, and any
 * section missing from the page is skipped.
 */
using Fizzler.Systems.HtmlAgilityPack;
using HtmlAgilityPack;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public class CapturarDadosTwitter
    {
        /// <summary>
        /// Logged-in client set by CapturarDados. Its cookie container carries the session into
        /// every later download, including each tweet page.
        /// </summary>
        CookieAwareWebClient client;
        /// <summary>
        /// Window whose status label and progress bar text are updated while scraping. It must be
        /// set before CapturarPerfil runs.
        /// </summary>
        CapturarDados _CapturarDados;
        /// <summary>
        /// Creates a new cookie-keeping client and posts the username and password as form fields
        /// to the sessions endpoint. The response body is discarded, and any cookies the server
        /// sets stay in the client's container for later requests. An HTTP error status makes
        /// UploadValues throw, and the caller's catch turns that into a message box.
        /// </summary>
        public CookieAwareWebClient Logar(string usuario, string senha)
        {
            var cl = new CookieAwareWebClient { BaseAddress = "https://twitter.com/login" };
            var loginData = new NameValueCollection
            {
                { "session[username_or_email]", usuario },
                { "session[password]", senha }
            };

            cl.UploadValues("https://twitter.com/sessions", "POST", loginData);
            return cl;

        }


        /// <summary>
        /// Returns the scraped profile, or null when the page says the account does not exist or
        /// when any step throws. On failure it shows a warning: an error message containing 404
        /// gets the localized user-not-found text with the username in quotes, and any other error
        /// shows its raw message.
        /// </summary>
        public PerfilTwitter CapturarDados(CredencialRedeSocial credTwitter, string username, CapturarDados _cap)
        {

            try
            {

                // Both fields must be set here, before CapturarPerfil and GetPublicacaoTwiiter
                // read them.
                _CapturarDados = _cap;
                client = Logar(credTwitter.Usuario, credTwitter.Senha);
                client.GetRequest(new Uri("https://twitter.com/" + username));
                (client.WebRequest as HttpWebRequest).UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1)";

                string htmlSource = client.DownloadString("https://twitter.com/" + username);
                // Detects a missing account only when the page contains this exact Portuguese
                // text.
                if (htmlSource.Contains("Essa conta não existe"))
                {
                    return null;
                }

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {

                    WebBrowser wb = new WebBrowser();
                    wb.Navigate("https://twitter.com/" + username);


                }));

                PerfilTwitter novoPerfilTwitter = CapturarPerfil(htmlSource, username);


                return novoPerfilTwitter;

            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("404"))
                {
                    CbMessageBox.Show(Lang.Message("Usuario_P0_nao_encontrado", "'" + username + "'"), MessageBoxImagem.Aviso);
                }
                else
                {
                    CbMessageBox.Show(ex.Message, MessageBoxImagem.Aviso);
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a PerfilTwitter marked as Alvo from the downloaded HTML: avatar and cover URLs
        /// with their image bytes, name, handle, biography, location, site, follower and following
        /// counts, and then the timeline publications. Most lookups check for null first, so a
        /// missing section leaves that property at its default. Counts are kept as the page's text
        /// and are not parsed into numbers.
        /// </summary>
        private PerfilTwitter CapturarPerfil(string htmlSource, string username)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                _CapturarDados.lblStatus.Content = "";
                _CapturarDados.lblStatus.Content = Lang.Message("Twitter_P0_Capturando_dados_do_perfil", username);
                _CapturarDados.ucProgressBar.tbLabel.Text = Lang.Message("Twitter_P0_Capturando_dados_do_perfil", username);
            }));

            PerfilTwitter novoPerfilTwitter = new PerfilTwitter();
            novoPerfilTwitter.Alvo = true;

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlSource);
            HtmlNode docNode = doc.DocumentNode;



            var fotoPerfilDiv = docNode.SelectSingleNode("//div[@class='ProfileAvatar']");
            if (fotoPerfilDiv != null)
            {
                // The src of the first img inside the avatar div becomes the URL. The image bytes
                // are null if the download fails.
                novoPerfilTwitter.UrlFotoPerfil = fotoPerfilDiv!.QuerySelector("img").GetAttributeValue("src", "").ToString();
                novoPerfilTwitter.FotoPerfil = DownloadImage(novoPerfilTwitter.UrlFotoPerfil);


            }

            var fotoCapaDiv = docNode.SelectSingleNode("//div[@class='ProfileCanopy-headerBg']");
            if (fotoCapaDiv != null)
            {
                novoPerfilTwitter.UrlFotoCapa = fotoCapaDiv!.QuerySelector("img").GetAttributeValue("src", "").ToString();
                novoPerfilTwitter.FotoCapa = DownloadImage(novoPerfilTwitter.UrlFotoCapa);


            }

            var infoBasicasPerfilDiv = docNode.SelectSingleNode("//div[@class='ProfileHeaderCard']");
            if (infoBasicasPerfilDiv != null)
            {
                var nomeNode = infoBasicasPerfilDiv!.QuerySelector("h1");
                if (nomeNode != null)
                {
                    novoPerfilTwitter.Nome = nomeNode!.QuerySelector("a").InnerText;
                }

                var idTwitterNode = infoBasicasPerfilDiv!.QuerySelector("h2");
                if (idTwitterNode != null)
                {
                    novoPerfilTwitter.IDTwitter = idTwitterNode!.QuerySelector("span").InnerText;
                }

                // Every p in the header card is joined with no separator, so the paragraphs "a"
                // and "b" give the biography "ab".
                var biografiaPerfilNode = infoBasicasPerfilDiv!.QuerySelectorAll("p")!.ToList();
                if (biografiaPerfilNode != null)
                {
                    string biografiaPerfil = "";
                    foreach (HtmlNode biografiaP in biografiaPerfilNode!)
                    {
                        biografiaPerfil = biografiaPerfil + biografiaP.InnerText;
                    }

                    novoPerfilTwitter.Biografia = biografiaPerfil;
                }



                var locationDiv = infoBasicasPerfilDiv.SelectSingleNode("//div[@class='ProfileHeaderCard-location ']");
                if (locationDiv != null)
                {
                    // The last span under the location div holds the place. It is trimmed first
                    // and then has its newlines removed.
                    novoPerfilTwitter.Localizacao = locationDiv!.SelectNodes("span")!.LastOrDefault()!.InnerText.Trim().Replace("\n", "");
                }


                var linkDiv = infoBasicasPerfilDiv.SelectSingleNode("//div[@class='ProfileHeaderCard-url ']");
                if (linkDiv != null)
                {
                    var linkA = linkDiv!.QuerySelector("a");
                    if (linkA != null)
                    {
                        // The anchor's title attribute, not its href, is stored as the site.
                        novoPerfilTwitter.Site = linkA!.GetAttributeValue("title", "");
                    }
                }

                var seguidoresLi = docNode.SelectSingleNode("//li[@class='ProfileNav-item ProfileNav-item--followers']");
                if (seguidoresLi != null)
                {
                    // The last span inside the followers link is taken as the count text.
                    var spanSeguidores = seguidoresLi!.QuerySelectorAll("a span")!.LastOrDefault();
                    if (spanSeguidores != null)
                    {
                        novoPerfilTwitter.NumeroSeguidores = spanSeguidores!.InnerText;
                    }

                }
                var seguindoLi = docNode.SelectSingleNode("//li[@class='ProfileNav-item ProfileNav-item--following']");
                if (seguindoLi != null)
                {
                    var spanSeguindo = seguindoLi!.QuerySelectorAll("a span")!.LastOrDefault();
                    if (spanSeguindo != null)
                    {
                        novoPerfilTwitter.NumeroSeguindo = spanSeguindo!.InnerText;
                    }


                }

                var timeLineDiv = docNode.QuerySelector("#timeline");
                if (timeLineDiv != null)
                {


                    var ol = timeLineDiv!.QuerySelector("ol");

                    if (ol != null)
                    {

                        // Each direct li child of the timeline list is one tweet entry.
                        var liPublicacoes = ol!.SelectNodes("li");
                        if (liPublicacoes != null)
                        {


                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                _CapturarDados.lblStatus.Content = Lang.Message("Twitter_P0_Capturando_publicacoes", username);
                                _CapturarDados.ucProgressBar.tbLabel.Text = Lang.Message("Twitter_P0_Capturando_publicacoes", username);

                            }));
                            GetPublicacaoTwiiter(liPublicacoes, novoPerfilTwitter);

                        }


                    }
                }

            }



            return novoPerfilTwitter;

        }

        /// <summary>
        /// For each timeline li whose first div has a data-permalink-path, downloads that tweet's
        /// own page with the logged-in client. It fills a PublicacaoTwitter with id, text, media,
        /// date, retweet and like counts, mentions and hashtags, then adds it to the profile.
        /// Entries without that attribute are skipped, and each kept entry costs one extra request.
        /// </summary>
        private void GetPublicacaoTwiiter(HtmlNodeCollection liPublicacoes, PerfilTwitter novoPerfilTwitter)
        {
            foreach (HtmlNode li in liPublicacoes)
            {
                string urlPublicacao = li!.QuerySelector("div").GetAttributeValue("data-permalink-path", "");
                if (!String.IsNullOrEmpty(urlPublicacao))
                {

                    PublicacaoTwitter novaPublicacao = new PublicacaoTwitter();


                    string htmlSource = client.DownloadString("https://twitter.com" + urlPublicacao);

                    // Takes everything after status/, so the path /user/status/123 gives 123. If
                    // status/ is absent, IndexOf returns -1 and the cut starts at index 6.
                    novaPublicacao.IDPublicacao = urlPublicacao.Substring(urlPublicacao.IndexOf("status/") + 7);
                    novaPublicacao.IDTwitter = novoPerfilTwitter.IDTwitter;

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(htmlSource);
                    HtmlNode docNode = doc.DocumentNode;

                    var textPublicacaoDiv = docNode.SelectSingleNode("//div[@class='js-tweet-text-container']");
                    if (textPublicacaoDiv != null)
                    {
                        var textPublicacao = textPublicacaoDiv!.QuerySelector("p");
                        if (textPublicacao != null)
                        {
                            novaPublicacao.Descricao = textPublicacao!.InnerText;
                        }
                    }

                    var imagemPublicacaoDiv = docNode.SelectSingleNode("//div[@class='AdaptiveMediaOuterContainer']");
                    var quoteTweetDiv = docNode.SelectSingleNode("//div[@class='QuoteTweet-container']");
                    // Media comes from the adaptive media container when it is present. The first
                    // image of a quoted tweet is used only when that container is absent.
                    if (imagemPublicacaoDiv != null)
                    {
                        var urlImagem = imagemPublicacaoDiv!.QuerySelector("img");
                        if (urlImagem != null)
                        {
                            novaPublicacao.UrlMidia = urlImagem!.GetAttributeValue("src", "");
                            novaPublicacao.Midia = DownloadImage(novaPublicacao.UrlMidia);
                        }
                    }
                    else if (quoteTweetDiv != null)
                    {
                        var urlImagem = quoteTweetDiv!.QuerySelector("img");
                        if (urlImagem != null)
                        {
                            novaPublicacao.UrlMidia = urlImagem!.GetAttributeValue("src", "");
                            novaPublicacao.Midia = DownloadImage(novaPublicacao.UrlMidia);
                        }
                    }

                    var dataPublicacaoDiv = docNode.SelectSingleNode("//div[@class='client-and-actions']");
                    if (dataPublicacaoDiv != null)
                    {
                        // The first span nested in a span under the client-and-actions div holds
                        // the date, which is stored as text.
                        novaPublicacao.DataPublicacao = dataPublicacaoDiv!.QuerySelector("span span").InnerText;
                    }

                    // The hidden count list has one span per action. The span's class decides
                    // whether it holds the retweet count or the like count.
                    var retweetDiv = docNode.SelectSingleNode("//div[@class='ProfileTweet-actionCountList u-hiddenVisually']");
                    if (retweetDiv != null)
                    {
                        var spanRetweet = retweetDiv!.SelectNodes("span");
                        if (spanRetweet != null)
                        {
                            foreach (var span in spanRetweet!)
                            {
                                if (span.GetAttributeValue("class", "").Contains("retweet"))
                                {

                                    // Surrounding spaces are trimmed and newlines removed, then
                                    // the plural or singular word is removed. For example, "5
                                    // retweets" becomes "5 " and keeps its trailing space.
                                    string retweet = span!.InnerText.Trim().Replace("\n", "");

                                    novaPublicacao.Retweet = retweet.Replace("retweet", "");
                                    if (retweet.Contains("retweets"))
                                    {
                                        novaPublicacao.Retweet = retweet.Replace("retweets", "");
                                    }
                                    else
                                    {
                                        novaPublicacao.Retweet = retweet.Replace("retweet", "");
                                    }
                                }
                                else if (span.GetAttributeValue("class", "").Contains("favorite"))
                                {
                                    string curtidas = span!.InnerText.Trim().Replace("\n", "");
                                    // Like text loses the Portuguese plural curtiram or the
                                    // singular curtiu, leaving the number.
                                    if (curtidas.Contains("curtiram"))
                                    {
                                        novaPublicacao.Curtidas = curtidas.Replace("curtiram", "");
                                    }
                                    else
                                    {
                                        novaPublicacao.Curtidas = curtidas.Replace("curtiu", "");
                                    }
                                }
                            }

                        }

                    }

                    // Mentions and hashtags are scanned only when the text contains the marker
                    // character, so posts without one keep those properties at their defaults.
                    if (!String.IsNullOrEmpty(novaPublicacao.Descricao))
                    {
                        if (novaPublicacao.Descricao.Contains("@"))
                        {
                            GetMarcadosPublicacao(novaPublicacao);
                        }
                        if (novaPublicacao.Descricao.Contains("#"))
                        {
                            GetHashtagPublicacao(novaPublicacao);
                        }
                    }

                    novoPerfilTwitter.Publicacoes.Add(novaPublicacao);
                }


            }


        }

        /// <summary>
        /// Collects #-words from the text. A # starts a word, and a space or newline ends it and
        /// appends it with a trailing space. For "oi #a #b" the result is "#a #b". A # met while
        /// reading restarts the word, so "#a#b" gives "#b".
        /// </summary>
        private void GetHashtagPublicacao(PublicacaoTwitter novaPublicacao)
        {
            bool read = false;
            string word = "";
            string hashTags = "";

            foreach (char c in novaPublicacao.Descricao)
            {

                if (read)
                {
                    if (c == ' ' || c == '\n')
                    {
                        read = false;
                        hashTags = hashTags + word.Trim() + " ";
                        word = "";
                    }
                    else
                    {
                        word = word + c;
                    }

                }

                if (c == '#')
                {
                    read = true;
                    word = "#";
                }
            }


            // A word still being read when the text ends has no terminator, so it is added here
            // without a trailing space.
            if (word != "")
            {
                hashTags = hashTags + word.Trim();
            }
            novaPublicacao.HashTags = hashTags;

        }

        private void GetMarcadosPublicacao(PublicacaoTwitter novaPublicacao)
        {
            bool read = false;
            string word = "";
            string marcados = "";

            novaPublicacao.NumeroMarcados = 0;

            foreach (char c in novaPublicacao.Descricao)
            {
                if (read)
                {
                    if (c == ' ' || c == '\n')
                    {
                        read = false;
                        marcados = marcados + word.Trim() + " ";
                        novaPublicacao.NumeroMarcados++;
                        word = "";
                    }
                    else
                    {
                        word = word + c;
                    }

                }

                if (c == '@')
                {
                    read = true;
                    word = "@";
                }
            }
            if (word != "")
            {
                marcados = marcados + word.Trim();
                novaPublicacao.NumeroMarcados++;
            }
            novaPublicacao.Marcados = marcados;
        }

        /// <summary>
        /// Downloads the bytes at url through the configured network proxy. Any failure, such as a
        /// bad URL or a network error, returns null instead of throwing, so a missing image does
        /// not stop the capture.
        /// </summary>
        private byte[] DownloadImage(string url)
        {
            WebClient imageDown = new WebClient();
            try
            {
                imageDown.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();
                return imageDown.DownloadData(url);
            }
            catch (Exception)
            {
                return null;
            }
        }



    }
}
