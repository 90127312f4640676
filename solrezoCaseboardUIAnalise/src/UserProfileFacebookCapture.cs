/*
 * Scrapes a Facebook profile through its mobile pages and fills a PerfilFacebook with identity,
 * about-section details, friends, followers and posts with their likes and comments.
 * GetDadosPerfilFacebookAsync drives the whole run: it fetches the profile's info page once
 * through GetDocumentXML, resolves the numeric id with FacebookId, and stops with a warning when
 * no id is found. The about-section readers all parse that one page, while friends, followers and
 * posts are fetched separately by the stored IDFacebook, so the id must be set before those stages
 * run. Paged lists are walked by following each page's "see more" or "older" link until none is
 * left, and images are fetched through the inherited DownloadImage.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Fizzler.Systems.HtmlAgilityPack;
using HtmlAgilityPack;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Declares no fields, so no state carries between calls. Each method works either on a parsed
    /// page or on the PerfilFacebook passed in, and pages are fetched through the inherited Get.
    /// </summary>
    public class UserProfileFacebookCapture : AbstractFacebookCapture    
    {
        public UserProfileFacebookCapture(FacebookBrowserSession session) : base(session)
        {
        }

        public string ConvertToMobileUrl(string url)
        {
            // Removing the desktop prefix leaves only the path, so the user-name pattern below
            // matches its first segment and not the host.
            url = url.Replace("https://www.facebook.com/", "");

            if (url.Contains("profile.php"))
            {
                // The lookbehind returns only the digits that follow "profile.php?id=", so any
                // later query parameters are dropped.
                Regex regex = new Regex(@"(?<=profile.php\?id=)\d+");
                Match match = regex.Match(url);

                if (match.Success)
                {
                    string id = match.Value;
                    return $"https://m.facebook.com/profile.php?v=info&id={id}";
                }
            }
            else
            {
                // Takes the first run of word characters, dots or pipes, so everything from the
                // first '/' or '?' onward is cut off: "some.user?ref=x" gives "some.user".
                Regex regex = new Regex(@"[\w|\.]+");
                Match match = regex.Match(url);

                if (match.Success)
                {
                    string usuario = match.Value;
                    return $"https://m.facebook.com/{usuario}?v=info";
                }
            }

            // When no pattern matches, for example a profile.php link without a numeric id, the
            // path with the desktop prefix removed is returned unchanged.
            return url;
        }

        /// <summary>
        /// Scans the links in the page header for one of four link shapes that embed the numeric
        /// account id, and returns the first id found in document order. Returns null when no link
        /// yields one, and GetDadosPerfilFacebookAsync treats that as "profile not found". Each
        /// link is checked against every shape in turn, so one link can match a later shape when an
        /// earlier one fails.
        /// </summary>
        public string FacebookId(HtmlNode documentNode)
        {
            foreach (var no in documentNode.QuerySelectorAll("#root div div a").ToList())
            {
                string href = no.GetAttributeValue("href", "");

                // Add-friend link: "/a/mobile/friends/profile_add_friend.php?subjectid=42&..."
                // yields "42" through the lookbehind on "subjectid=".
                if (href.StartsWith("/a/mobile/friends/profile_add_friend.php"))
                {
                    Regex regex = new Regex(@"(?<=subjectid=)\d+");
                    Match match = regex.Match(href);

                    if (match.Success)
                    {
                        string id = match.Value;
                        return id;
                    }
                }

                // Message link: "/messages/thread/42/..." yields group 1, "42".
                if (href.StartsWith("/messages/"))
                {
                    Regex regex = new Regex(@"/thread/(\d+)");
                    Match match = regex.Match(href);

                    if (match.Success)
                    {
                        string id = match.Groups[1].Value;
                        return id;
                    }
                }

                // Activity-log link: the id is the first slash followed by digits, so
                // "/42/allactivity" yields "42".
                if (href.Contains("/allactivity"))
                {
                    Regex regex = new Regex(@"/(\d+)");
                    Match match = regex.Match(href);

                    if (match.Success)
                    {
                        string id = match.Groups[1].Value;
                        return id;
                    }
                }

                // Block link: the digits after "bid=" are the id, as in
                // "/privacy/touch/block/confirm/?bid=42" giving "42".
                if (href.Contains("/privacy/touch/block"))
                {
                    Regex regex = new Regex(@"(?<=bid=)\d+");
                    Match match = regex.Match(href);

                    if (match.Success)
                    {
                        string id = match.Value;
                        return id;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the profile picture on the mobile page, downloads it, and writes both its address
        /// and its bytes into perfil before returning the bytes. Returns null when no suitable link
        /// exists, when the download is empty, or when any step throws.
        /// </summary>
        public byte[] FotoPerfil(HtmlNode documentNode, PerfilFacebook perfil)
        {
            byte[] imagem = null;

            try
            {
                // The child combinators restrict the search to links under the top-level blocks of
                // #root, the page header.
                var fotoPrincipal = documentNode.QuerySelectorAll("#root>div>div a").ToList();

                //foto principal
                foreach (var foto in fotoPrincipal)
                {
                    string href = foto.GetAttributeValue("href", "");

                    // Links that carry a title are skipped. This is the opposite of the title test
                    // in GetFotoCapa, which reads the same kind of photo link.
                    if (!foto.Attributes.Contains("title"))
                    {
                        if (href.StartsWith("/photo.php?") || href.StartsWith("/profile/picture"))
                        {

                            // The image is the link's first child, and its src is HTML-decoded
                            // because attribute values keep entities such as "&amp;" in query
                            // strings.
                            string src = foto.FirstChild.GetAttributeValue("src", "");
                            src = HttpUtility.HtmlDecode(src);

                            imagem = DownloadImage(src);
                            perfil.UrlFotoPerfil = src;
                            perfil.FotoPerfil = imagem;
                            // Only the first matching link is used.
                            break;
                        }
                    }
                }

                // A missing or zero-length image is turned into an exception so that it falls into
                // the catch below, which turns it into a null return.
                if (imagem == null || imagem.Length == 0)
                {
                    throw new Exception(Lang.Message("Perfil_nao_pode_ser_nulo"));
                }

                return imagem;
               
            }
            catch(Exception)
            {
                return null;

            }
        }

        /// <summary>
        /// Fills novoPerfilFace in place and returns that same object, or returns null, with only a
        /// warning shown, when the profile's id cannot be found. The stages run in this order:
        /// identity and about-section details from the info page, then friends, then followers,
        /// then posts. Each progress label change goes through Dispatcher.Invoke, which runs it on
        /// the UI thread and waits for it to finish. Each label change is followed by a 300 ms
        /// await before the next synchronous stage.
        /// </summary>
        public async Task<PerfilFacebook> GetDadosPerfilFacebookAsync(string url, PerfilFacebook novoPerfilFace, CapturarDados _CapturarDados, UCProgressBar  ucProgressBar)
        {

            // This is the only request made for the about section, and every reader below parses
            // this same node.
            var documentNode = GetDocumentXML(url);

            string idFacebook = FacebookId(documentNode);
            // usuario is the address with the desktop prefix removed, for example "some.user" or
            // "profile.php?id=42". It is shown in the messages and stored on the profile.
            string usuario = url.Replace("https://www.facebook.com/", "");

            // Without an id, none of the later requests can be built, so nothing is written to
            // novoPerfilFace and null is returned.
            if (idFacebook == null)
            {
                Application.Current.Dispatcher.Invoke(delegate
                {
                    CbMessageBox.Show(Lang.Message("Usuario_P0_nao_encontrado", "'" + usuario + "'"), MessageBoxImagem.Aviso);
                });

                return null;
            }

            // Alvo marks this profile as the investigated one, while friends, followers and other
            // people found along the way are stored with Alvo set to false.
            novoPerfilFace.Alvo = true;
            novoPerfilFace.IDFacebook = idFacebook;
            novoPerfilFace.Usuario = usuario;
            novoPerfilFace.Nome = GetNome(documentNode, url);
            // FotoPerfil already sets UrlFotoPerfil and FotoPerfil itself. This assignment stores
            // the same bytes, or null when the picture could not be read.
            novoPerfilFace.FotoPerfil = FotoPerfil(documentNode, novoPerfilFace);

            //atualiza a barra de progresso
            Application.Current.Dispatcher.Invoke(delegate {

                ucProgressBar.tbLabel.Text = Lang.Message("Facebook_P0_Capturando_dados_do_perfil", usuario);

            });
            await Task.Delay(300);

            // These readers only parse the already-loaded info page; GetFotoCapa is the only one
            // that also downloads data.
            GetFotoCapa(documentNode, novoPerfilFace);
            GetInformacoesBasicas(documentNode, novoPerfilFace);
            GetInformacoesDeContato(documentNode, novoPerfilFace);
            GetOndeEstudou(documentNode, novoPerfilFace);
            GetOndeTrabalhou(documentNode, novoPerfilFace);
            GetOndeMorou(documentNode, novoPerfilFace);
            GetMembrosDaFamilia(documentNode, novoPerfilFace);
            GetOutrosDados(documentNode, novoPerfilFace);

            //atualiza a barra de progresso
            Application.Current.Dispatcher.Invoke(delegate {

                ucProgressBar.tbLabel.Text = Lang.Message("Facebook_P0_Capturando_amigos", usuario);

            });
            await Task.Delay(300);

            // From here on each stage fetches its own pages by IDFacebook. An exception rethrown
            // by GetAmigos or the readers above ends this method with a faulted task.
            GetAmigos(novoPerfilFace);

            //atualiza a barra de progresso
            Application.Current.Dispatcher.Invoke(() => {
                ucProgressBar.tbLabel.Text = Lang.Message("Facebook_P0_Capturando_seguidores", usuario);
            });
            await Task.Delay(300);

            GetSeguidores(novoPerfilFace);

            //atualiza a barra de progresso
            Application.Current.Dispatcher.Invoke(() => {
                ucProgressBar.tbLabel.Text = Lang.Message("Facebook_P0_Capturando_publicacoes", usuario);
            });
            await Task.Delay(300);
            
            // GetPublicacao reports its own errors in a message box and returns normally, so the
            // profile is still returned when post capture fails.
            GetPublicacao(novoPerfilFace);

            return novoPerfilFace;
        }

        /// <summary>
        /// Reads the cover photo from the direct link child of the cover container. The link is
        /// used only when it carries a title and its href points to a photo or profile picture. Any
        /// missing piece leaves UrlFotoCapa and FotoCapa unchanged.
        /// </summary>
        private void GetFotoCapa(HtmlNode document, PerfilFacebook novoPerfilFace)
        {
            HtmlNode fotoCapa = document.QuerySelector("#profile_cover_photo_container");

            if (fotoCapa == null)
                return;

            // SelectSingleNode("a") is XPath relative to the container, so only a direct child
            // link counts.
            fotoCapa = fotoCapa.SelectSingleNode("a");

            if (fotoCapa == null)
                return;

            string href = fotoCapa.GetAttributeValue("href", "");

            if (fotoCapa.Attributes.Contains("title"))
            {
                if (href.StartsWith("/photo.php?") || href.StartsWith("/profile/picture"))
                {
                    string src = fotoCapa.FirstChild.GetAttributeValue("src", "");
                    novoPerfilFace.UrlFotoCapa = HttpUtility.HtmlDecode(src);
                    novoPerfilFace.FotoCapa = DownloadImage(novoPerfilFace.UrlFotoCapa);
                }
            }
        }

        private void GetSeguidores2(PerfilFacebook novoPerfilFace)
        {
            string siguiente = null;

            string href = $"https://m.facebook.com/timeline/app_collection/?collection_token={ novoPerfilFace.IDFacebook}%3A184985071538002%3A32";
            var page = Get(href);

            if (page.InnerHtml.Contains("Sorry"))
                return;

            if (page != null)
            {
                var div1 = page.QuerySelector("#timelineBody>div>div>div");
                var div2 = div1.SelectNodes("div").FirstOrDefault();
                var seguidoresNumber = div2.QuerySelector("span");
                novoPerfilFace.NumeroSeguidores = seguidoresNumber.InnerText;

                var fotoPerfil = div1.SelectNodes("div").LastOrDefault();
                var fotosNoPerfil = fotoPerfil.QuerySelectorAll("div > a");

                if (fotosNoPerfil == null)
                    return;

                foreach (var no in fotosNoPerfil)
                {
                    if (no.GetAttributeValue("href", "").StartsWith("/timeline/app_collection/more"))
                    {
                        siguiente = no.GetAttributeValue("href", "");
                        break;
                    }
                        
                    var name = no.InnerText;
                    var foto = no.GetAttributeValue("href", "").Substring(1);
                }

                if(siguiente!=null)
                {
                    do
                    {
                        href = HttpUtility.HtmlDecode(siguiente);
                        page = Get($"https://m.facebook.com{href}");
                        var retornoArr = page.InnerText.Split("\"html\":\"", StringSplitOptions.None);
                        if (retornoArr.Length > 1)
                        {
                            string texto = retornoArr[1].Replace(@"u003C", @"<").Replace(@"\", "");
                            HtmlDocument htmlDoc = new HtmlDocument();
                            htmlDoc.LoadHtml(texto);

                            var nos2 = htmlDoc.DocumentNode.ChildNodes.FirstOrDefault().QuerySelectorAll("a");

                            siguiente = null;

                            foreach (var no in nos2)
                            {
                                if (no.GetAttributeValue("href", "").StartsWith("/timeline/app_collection/more"))
                                {
                                    siguiente = no.GetAttributeValue("href", "");
                                    break;
                                }
                                var name = no.InnerText;
                                var foto = "";
                                if(no.GetAttributeValue("href", "").StartsWith("/profile.php"))
                                {
                                    foto = no.GetAttributeValue("href", "").Replace("/profile.php?id=", "");
                                }
                                else
                                {
                                    foto = no.GetAttributeValue("href", "").Substring(1);
                                }
                            
                            }
                        }

                    } while (siguiente != null);
                }
            }
        }

        /// <summary>
        /// Pages through the target's follower list and adds one PerfilFacebook per follower entry,
        /// with name, picture and an id. The id is either the numeric profile.php id or the
        /// user-name path. The loop follows the "#m_more_item" link after each page and stops when
        /// it is absent or when the page lacks the expected layout. Followers already added are
        /// kept when it stops early.
        /// </summary>
        private void GetSeguidores(PerfilFacebook novoPerfilFace)
        {
            HtmlNode seeMore = null;
            // The "&amp;" entities are decoded into a plain query string before the request is
            // made.
            string href = HttpUtility.HtmlDecode($"/subscribe/lists/?id={novoPerfilFace.IDFacebook}&amp;f=0&amp;t=in&amp;refid=61");
            HtmlNode page = Get($"https://m.facebook.com{href}");

            do
            {
                if (page == null)
                    return;

                // The follower list is the second direct div under #root; with fewer than two,
                // there is no list to read.
                var div1 = page.QuerySelectorAll("#root > div").ToList();

                if (div1 == null || div1.Count < 2)
                    return;

                var pessoas = div1[1];
                // The first child node is removed before the entries are scanned, so it never
                // becomes a follower.
                pessoas.ChildNodes.RemoveAt(0);
                
                // The link to the next page is captured before the entries are read. The do-while
                // condition depends on it.
                seeMore = pessoas.QuerySelector("#m_more_item");

                // HtmlAgilityPack's SelectNodes returns null, not an empty collection, when
                // nothing matches, hence the explicit null test.
                if (pessoas.SelectNodes("div") == null)
                    return;

                foreach (var no in pessoas.SelectNodes("div"))
                {
                    var seg = new PerfilFacebook();
                    var foto = no.QuerySelector("img");

                    if (foto!=null)
                    {
                        seg.UrlFotoPerfil = HttpUtility.HtmlDecode(foto.GetAttributeValue("src", ""));
                        seg.FotoPerfil = DownloadImage(seg.UrlFotoPerfil);
                    }

                    var span = no.QuerySelector("span");
                    seg.Nome = span.InnerText;

                    var link = no.QuerySelector("a")
                        .GetAttributeValue("href", "");

                    // A numeric link such as "/profile.php?id=42&fref=fr_tab" yields "42" through
                    // the lookbehind on "id=".
                    if (link.Contains("/profile.php?id="))
                    {
                        Regex regex = new Regex(@"(?<=id=)\d+");
                        Match match = regex.Match(link);

                        if (match.Success)
                        {
                            string id = match.Value;
                            seg.IDFacebook = id;
                        }
                    }
                    else
                    {
                        // Other links keep the path between the leading '/' and the first '?':
                        // "/some.user?fref=fr_tab" gives "some.user", and "/some.user" gives
                        // "some.user".
                        seg.IDFacebook = link.IndexOf("?") >= 0 ? link.Substring(1, link.IndexOf("?") - 1) : link.Substring(1);
                    }

                    seg.Alvo = false; //como são seguidores, o campo não precisar estar marcado
                    novoPerfilFace.Seguidores.Add(seg);
                }

                if(seeMore != null)
                {
                    // The next page address is the decoded href of the more item's first child,
                    // made absolute on the mobile host.
                    page = Get($"https://m.facebook.com{HttpUtility.HtmlDecode(seeMore.FirstChild.GetAttributeValue("href", ""))}");
                }

            } while (seeMore != null);
        }

        /// <summary>
        /// Converts the address to the mobile info page with ConvertToMobileUrl and returns the
        /// parsed page from Get. GetDadosPerfilFacebookAsync uses the result as the single source
        /// for the about section.
        /// </summary>
        public HtmlNode GetDocumentXML(string url)
        {
            var newUrl = ConvertToMobileUrl(url);

            var documentNode = Get(newUrl);
            return documentNode;
        }

        /// <summary>
        /// Returns the decoded text of the first strong element inside a span in the page header.
        /// Returns "" when that element is missing and null when the lookup throws.
        /// </summary>
        public string GetNome(HtmlNode documentNode, string url = null)
        {
            try
            {
                var nameNode = documentNode.QuerySelector("#root>div>div span strong");

                if (nameNode == null)
                    return "";

                return HttpUtility.HtmlDecode(nameNode.InnerText);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the rows of the last block under #basic-info. Each row's kind is chosen by
        /// keywords in its whole lowercased text, and its value is taken from the row's last cell.
        /// For example, a row reading "Gender Male" sets Genero to "Male". The branches are tried
        /// in order, so a row that matches the gender keywords is never tested for birth or
        /// languages.
        /// </summary>
        private void GetInformacoesBasicas(HtmlNode documentNode, PerfilFacebook perfilFacebook)
        {
            try
            {
                var baseInfo = documentNode.QuerySelectorAll("#basic-info>div>div").LastOrDefault();

                if (baseInfo != null)
                {
                    var informacoesBasicas = baseInfo.QuerySelectorAll("div>table>tr").ToList();

                    foreach (var no in informacoesBasicas)
                    {
                        var tipoInformacao = no.InnerText;
                        tipoInformacao = HttpUtility.HtmlDecode(tipoInformacao);

                        // The keyword test runs on the full row text, label and value together,
                        // after HTML decoding. The keywords cover more than one language.
                        if (tipoInformacao.ToLower().Contains("genre") ||
                            tipoInformacao.ToLower().Contains("gender") ||
                            tipoInformacao.ToLower().Contains("gênero"))
                        {
                            var infoNode = no.QuerySelectorAll("td").LastOrDefault();

                            if (infoNode != null)
                            {
                                perfilFacebook.Genero = infoNode.InnerText;
                            }
                        }
                        else if (tipoInformacao.ToLower().Contains("birth") ||
                            tipoInformacao.ToLower().Contains("nascimento"))
                        {

                            // The date text is parsed with the current culture's rules. Text it
                            // cannot parse is skipped.
                            var infoNode = no.QuerySelectorAll("td").LastOrDefault();

                            // A parsed date is stored as the current culture's short date string,
                            // not as the original text.
                            if (infoNode != null && !string.IsNullOrEmpty(infoNode.InnerText) && DateTime.TryParse(infoNode.InnerText, out DateTime dataNascimento))
                                perfilFacebook.DataNascimento = dataNascimento.ToShortDateString();
                        }
                        else if (tipoInformacao.ToLower().Contains("languages") ||
                            tipoInformacao.ToLower().Contains("idiomas"))
                        {
                            var infoNode = no.QuerySelectorAll("td").LastOrDefault();

                            if (infoNode != null)
                            {
                                perfilFacebook.Idiomas = infoNode.InnerText;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace, so this catch does not
                // change what the caller sees.
                throw;
            }
        }

        /// <summary>
        /// Reads the contact rows under #contact-info. A row's label is the last span in its cells.
        /// Its value is the text of its last link, or the text of its last cell when the row has no
        /// link. Sites, Twitter, Facebook and Instagram values are all collected into Sites as one
        /// comma-separated string.
        /// </summary>
        private void GetInformacoesDeContato(HtmlNode documentNode, PerfilFacebook perfilFacebook)
        {
            try
            {
                var contactInfo = documentNode.QuerySelector("#contact-info>div");

                if (contactInfo != null && contactInfo.LastChild != null)
                {
                    // Sites is reset before the rows are read, so the appends below start from
                    // empty and do not accumulate across calls.
                    perfilFacebook.Sites = "";

                    foreach (var no in contactInfo.LastChild.ChildNodes)
                    {
                        var info = "";
                        var tipoInformacao = "";

                        var link = no.QuerySelectorAll("a").ToList();

                        tipoInformacao = no.QuerySelectorAll("tr td span").LastOrDefault()?.InnerText;

                        // Rows with no labelled span, such as spacers, are skipped without
                        // touching any field.
                        if (tipoInformacao == null)
                            continue;

                        if (link.Count == 0)
                        {
                            info = no.QuerySelectorAll("tr td").LastOrDefault().InnerText;
                        }
                        else
                        {
                            info = link.LastOrDefault().InnerText;
                        }

                        // Labels are compared whole after lowercasing. The cell-phone branch is
                        // the exception: it also accepts any label containing "cell".
                        if (tipoInformacao.ToLower() == "endereço" || tipoInformacao.ToLower() == "address")
                        {
                            perfilFacebook.Endereco = info;
                        }
                        else if (tipoInformacao.ToLower() == "bairro" || tipoInformacao.ToLower() == "neighborhood")
                        {
                            perfilFacebook.Bairro = info;
                        }
                        else if (tipoInformacao.ToLower() == "site" || tipoInformacao.ToLower() == "sites")
                        {
                            perfilFacebook.Sites += ", " +  info;
                        }
                        else if (tipoInformacao.ToLower() == "email" || tipoInformacao.ToLower() == "e-mail")
                        {
                            // The email arrives with its '@' entity-encoded, so "&#064" becomes
                            // '@' and leftover ';' characters are removed.
                            perfilFacebook.Email = info.Replace(";", "").Replace("&#064", "@");
                        }
                        else if (tipoInformacao.ToLower() == "celular" || tipoInformacao.ToLower().Contains("cell"))
                        {
                            perfilFacebook.Telefone = info;
                        }
                        else if (tipoInformacao.ToLower() == "twitter")
                        {
                            perfilFacebook.Sites += ", " + info;
                        }
                        else if (tipoInformacao.ToLower() == "facebook")
                        {
                            perfilFacebook.Sites += ", " + info;
                        }
                        else if (tipoInformacao.ToLower() == "instagram")
                        {
                            perfilFacebook.Sites += ", " + info;
                        }
                    }

                    // Each value was added as ", value", so removing the first character drops the
                    // leading comma. Two sites "a" and "b" give ", a, b", which becomes " a, b".
                    if (!string.IsNullOrEmpty(perfilFacebook.Sites))
                        perfilFacebook.Sites = perfilFacebook.Sites.Substring(1);
                    
                }
                    
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds one Educacao per entry under #education from the nested div blocks inside that
        /// entry, after dropping the first block. By position, what remains gives institution,
        /// course and period. Entries with no nested blocks are skipped.
        /// </summary>
        private void GetOndeEstudou(HtmlNode documentNode, PerfilFacebook perfilFacebook)
        {
            try
            {
                var onde_estudou = documentNode.QuerySelector("#education>div");

                if (onde_estudou != null && onde_estudou.LastChild != null)
                {
                    foreach (var no in onde_estudou.LastChild.ChildNodes)
                    {
                        var divDados = no.QuerySelectorAll("div div div").ToList();
                        var link = no.QuerySelectorAll("a").ToList();

                        //Não sei o porque do primeiro que retorna, porém ele não tem dados.
                        if (divDados.Any())
                        {
                            // After the first block is removed the list can be empty, and an
                            // Educacao carrying only IDFacebook is still added.
                            divDados.RemoveAt(0);

                            Educacao educacao = new Educacao();
                            educacao.IDFacebook = perfilFacebook.IDFacebook;

                            if (divDados.Count() >= 1)
                            {
                                educacao.Intituicao = divDados[0].InnerText;
                            }

                            if (divDados.Count() >= 2)
                            {
                                educacao.Curso = divDados[1].InnerText;
                            }

                            // The period is read only when exactly three blocks remain, so with
                            // four or more, Periodo stays unset.
                            if (divDados.Count() == 3)
                            {
                                educacao.Periodo = divDados[2].InnerText;
                            }

                            perfilFacebook.OndeEstudou.Add(educacao);
                        }
                    }
                }
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds one Trabalho per entry under #work from its nested div blocks by position:
        /// company, role, period, and place. Unlike the education reader, it keeps the first block.
        /// </summary>
        private void GetOndeTrabalhou(HtmlNode documentNode, PerfilFacebook perfilFacebook)
        {
            try
            {
                var onde_trabalhou = documentNode.QuerySelector("#work>div");

                if (onde_trabalhou != null && onde_trabalhou.LastChild != null)
                {
                    foreach (var no in onde_trabalhou.LastChild.ChildNodes)
                    {
                        var divDados = no.QuerySelectorAll("div div div").ToList();
                        var link = no.QuerySelectorAll("a").FirstOrDefault();

                        if (divDados.Any())
                        {
                            Trabalho trabalho = new Trabalho();
                            trabalho.IDFacebook = perfilFacebook.IDFacebook;

                            if (divDados.Count() >= 1)
                            {
                                trabalho.Empresa = divDados[0].InnerText;
                            }

                            if (divDados.Count() >= 2)
                            {
                                trabalho.Cargo = divDados[1].InnerText;
                            }

                            if (divDados.Count() >= 3)
                            {
                                trabalho.Periodo = divDados[2].InnerText;
                            }

                            // The place is read only when there are exactly four blocks; with five
                            // or more, Local stays unset.
                            if (divDados.Count() == 4)
                            {
                                trabalho.Local = divDados[3].InnerText;
                            }

                            perfilFacebook.OndeTrabalhou.Add(trabalho);
                        }

                    }
                }
                
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds one LocalOndeMorou per child of the last node under #living. The name comes from
        /// the entry's last link and the type from the last span in its cells. Every child must
        /// contain a link and a span. Otherwise LastOrDefault yields null, the property access
        /// throws, and the rethrow ends the whole profile capture.
        /// </summary>
        private void GetOndeMorou(HtmlNode documentNode, PerfilFacebook perfilFacebook)
        {

            try
            {
                var resultados = documentNode.QuerySelector("#living>div");

                if (resultados != null && resultados.LastChild != null)
                {
                    foreach (var no in resultados.LastChild.ChildNodes)
                    {
                        LocalOndeMorou localOndeMorou = new LocalOndeMorou();
                        localOndeMorou.IDFacebook = perfilFacebook.IDFacebook;

                        var link = no.QuerySelectorAll("a").ToList();

                        localOndeMorou.Nome = link.LastOrDefault().InnerText;

                        localOndeMorou.Tipo = no.QuerySelectorAll("tr td span").LastOrDefault().InnerText;

                        perfilFacebook.LocaisOndeMorou.Add(localOndeMorou);
                       
                    }
                }
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds one MembroFamilia per child of the last node under #family. In each entry, the
        /// last h3 holds the relationship and the first h3 holds the name; with a single h3, both
        /// read the same text. The member id comes from the link inside the h3, when that link is
        /// present.
        /// </summary>
        private void GetMembrosDaFamilia(HtmlNode documentNode, PerfilFacebook perfilFacebook)
        {
            try
            {
                var onde_morou = documentNode.QuerySelector("#family>div");

                List<string> links = new List<string>();

                if (onde_morou != null && onde_morou.LastChild != null)
                {
                    foreach (var no in onde_morou.LastChild.ChildNodes)
                    {
                        MembroFamilia membroFamilia = new MembroFamilia();
                        membroFamilia.IDFacebook = perfilFacebook.IDFacebook;
                        membroFamilia.Parentesco = no.QuerySelectorAll("div h3").LastOrDefault().InnerText;
                        membroFamilia.Nome = no.QuerySelectorAll("div h3").FirstOrDefault().InnerText;

                        var link = no.QuerySelectorAll("div h3 a").FirstOrDefault();

                        if (link != null)
                        {
                            var href = link.GetAttributeValue("href", "");

                            if (href.Contains("id="))
                            {
                                // The id is the run of digits right after "id=". For example,
                                // "id=12345" yields "12345".
                                Regex regex = new Regex(@"(?<=id=)\d+");
                                Match match = regex.Match(href);

                                if (match.Success)
                                {
                                    membroFamilia.IDMembro = match.Value;

                                }
                            }
                            else if (!string.IsNullOrEmpty(href))
                            {
                                // Without an "id=" parameter, the link is a user-name path, and
                                // dropping the leading '/' keeps the rest: "/some.user" gives
                                // "some.user".
                                membroFamilia.IDMembro = href.Substring(1);
                            }
                        }

                        perfilFacebook.MembrosFamilia.Add(membroFamilia);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies single-value sections by their element ids: relationship, religion, politics, bio
        /// and interested-in. Each stores the inner text of the last child of the section's div.
        /// Sections that are absent leave their fields untouched. Nicknames are collected from the
        /// last cell of each row into one string.
        /// </summary>
        private void GetOutrosDados(HtmlNode documentNode, PerfilFacebook perfilFacebook)
        {
            try
            {
                //relacionamento

                //Também é possível ter opções de enumeração fixa
                var relacionamento = documentNode.QuerySelector("#relationship>div");

                if (relacionamento != null && relacionamento.LastChild != null)
                {
                    perfilFacebook.Relacionamento = relacionamento.LastChild.InnerText;
                }

                //religião
                var religiao = documentNode.QuerySelector("#religion>div");

                if (religiao != null && religiao.LastChild != null)
                {
                    perfilFacebook.Religiao = religiao.LastChild.InnerText;
                }

                //filiação política
                var filiacao_politica = documentNode.QuerySelector("#politics>div");

                if (filiacao_politica != null && filiacao_politica.LastChild != null)
                {
                    perfilFacebook.PreferenciaPolitica = filiacao_politica.LastChild.InnerText;
                }

                //biografia
                var biografia = documentNode.QuerySelector("#bio>div");

                if (biografia != null && biografia.LastChild != null)
                {
                    perfilFacebook.Biografia = biografia.LastChild.InnerText;
                }

                //Interesses
                var interesse = documentNode.QuerySelector("#interested-in>div");

                if (interesse != null && interesse.LastChild != null)
                {
                    perfilFacebook.Interesses = interesse.LastChild.InnerText;
                }

                //Apelidos
                var apelido = documentNode.QuerySelector("#nicknames>div");

                if (apelido != null && apelido.LastChild != null)
                {
                    var childs = apelido.LastChild.ChildNodes;
                    if (childs != null)
                    {
                        perfilFacebook.Apelidos = "";
                        foreach (HtmlNode no in childs)
                        {
                            perfilFacebook.Apelidos += (", ");
                            // The null-conditional lets a row without cells add an empty value
                            // instead of throwing.
                            perfilFacebook.Apelidos += no.QuerySelectorAll("tr td").LastOrDefault()?.InnerText + ", ";
                        }
                        // Dropping the first character removes the leading comma added before the
                        // first nickname.
                        if (perfilFacebook.Apelidos.Length > 1)
                            perfilFacebook.Apelidos = perfilFacebook.Apelidos.Substring(1);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Walks the target's friend list on the mobile friends page, which is addressed by numeric
        /// id. On each page the friends are the children of the node right after the first h3 under
        /// #root. Each friend gets a picture, a name and an id, and a friend whose link yields no
        /// id is skipped. Paging follows "#m_more_friends a" until there is no link, its href is
        /// empty, or Get returns null.
        /// </summary>
        private void GetAmigos(PerfilFacebook perfilFacebook)
        {
            try
            {
                var href = $"https://m.facebook.com/profile.php?v=friends&id={perfilFacebook.IDFacebook}";
                var page = Get(href);

                while (page != null)
                {
                    var nodeAmigos = page.QuerySelector("#root div h3");

                    // With no heading, the page has no list to read. Friends from earlier pages
                    // stay in Amigos.
                    if (nodeAmigos == null)
                        return;

                    foreach (var no in nodeAmigos.NextSibling.ChildNodes)
                    {
                        var friend = new PerfilFacebook();

                        var fotoNode = no.QuerySelector("img");

                        if (fotoNode != null)
                        {
                            var src = HttpUtility.HtmlDecode(fotoNode.GetAttributeValue("src", ""));
                            friend.UrlFotoPerfil = src;
                            friend.FotoPerfil = DownloadImage(src);
                        }

                        HtmlNode linkNode = no.QuerySelector("a");
                        string link = linkNode.GetAttributeValue("href", "");

                        // profile.php links yield the digits after "id=". Other links yield
                        // everything after the first '/' up to any '?', so
                        // "/some.user?fref=fr_tab" gives "some.user".
                        Regex regex = link.Contains("profile.php") ? new Regex(@"(?<=id=)\d+") : new Regex(@"(?<=\/)[^\?]*");
                        var match = regex.Match(link);
                        
                        if (match.Success)
                        {
                            var friendId = match.Value;

                            // A bare "/" link matches an empty string, and the test skips it so
                            // that no friend is stored without an id.
                            if (!string.IsNullOrEmpty(friendId))
                            {
                                friend.IDFacebook = friendId;
                                friend.Nome = linkNode.InnerText;
                                friend.Alvo = false;
                                perfilFacebook.Amigos.Add(friend);
                            }
                        }
                    }

                    var seeMore = page.QuerySelector("#m_more_friends a");
                    if (seeMore == null)
                        break;

                    var nextPageUrl = HttpUtility.HtmlDecode(seeMore.GetAttributeValue("href", ""));
                    if (string.IsNullOrEmpty(nextPageUrl))
                        break;

                    // The href is site-relative, so the mobile host is prefixed before the next
                    // request.
                    var href2 = $"https://m.facebook.com{nextPageUrl}";
                    page = Get(href2);
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Opens the target's mobile profile by id, finds the link to its story or timeline feed,
        /// and pages through the posts in "#structured_composer_async_container". For each post, it
        /// records the post id, any repost author, media, description, tagged person, date, likes
        /// and comments. Any exception is shown in a message box and ends the capture. Posts added
        /// before that point stay in Publicacoes.
        /// </summary>
        private void GetPublicacao(PerfilFacebook novoPerfilFace)
        {
            try
            {                
                var document = Get($"https://m.facebook.com/{novoPerfilFace.IDFacebook}");

                var links = document.QuerySelectorAll("#root div div a").ToList();

                if (links != null)
                {

                    // Both searches accept "timeline", so a timeline link also satisfies
                    // refLinkStorie. Because of that, the story branch below is the one taken
                    // whenever either kind of link exists.
                    HtmlNode refLinkTimeline = links.Where(x => x.InnerText.Contains("Linha do Tempo") || x.InnerText.Contains("timeline")).FirstOrDefault();

                    HtmlNode refLinkStorie = links.Where(x => x.InnerText.Contains("storie") || x.InnerText.Contains("timeline")).FirstOrDefault();
                    HtmlNode seeMoreStories = null;

                    if (refLinkStorie != null || refLinkTimeline != null)
                    {
                        string href = string.Empty;
                        
                        if (refLinkStorie != null)
                        {
                            href = HttpUtility.HtmlDecode(refLinkStorie.GetAttributeValue("href", ""));
                        }
                        else if (refLinkTimeline != null)
                        {
                            href = HttpUtility.HtmlDecode(refLinkTimeline.GetAttributeValue("href", ""));
                        }

                        do
                        {
                            //não pode usar a classe _9xk7 pois é usado tanto nesta página quanto na que retorna os comentários
                            var mainBoard = Get($"https://m.facebook.com{href}").QuerySelector("#structured_composer_async_container");

                            if (mainBoard == null)
                                break;

                            // Each child node of the board's first div is treated as one post,
                            // including nodes that are not elements.
                            foreach (var no in mainBoard.SelectSingleNode("div").ChildNodes)
                            {
                                //pega cada postagem
                                if (!no.InnerText.Contains(Lang.Message("Este_conteudo_nao_esta_disponivel_no_momento")))
                                {
                                    PublicacaoFacebook publicacao = new PublicacaoFacebook();
                                    MidiaFacebook midias = new MidiaFacebook();
                                    
                                    publicacao.IDFacebook = novoPerfilFace.IDFacebook;
                                
                                 
                                    // The first table is the post header with the author link. A
                                    // second table marks shared or attached content.
                                    var postTable = no.QuerySelectorAll("div tbody").ToList();

                                    // A node without any table is not a post and is not added.
                                    if (postTable.Count == 0)
                                        continue;

                                    if (postTable.Count > 0)
                                    {
                                        var link = postTable.FirstOrDefault().QuerySelector("strong > a");
                                        if (link != null)
                                        {
                                            // The lookbehind takes the digits after "mf_story_key"
                                            // plus any one character, so "mf_story_key.123&..."
                                            // gives "123". That value also becomes the id of this
                                            // post's media.
                                            Regex regex = new Regex(@"(?<=mf_story_key.)\d+");
                                            Match match = regex.Match(link.GetAttributeValue("href", ""));

                                            if (match.Success)
                                            {
                                                publicacao.IDPublicacao = match.Value;
                                                midias.IDPublicacao = publicacao.IDPublicacao;
                                            }
                                        }
                                    }

                                    // With more than one table, an author link in the last table
                                    // means the post shares someone else's post. Without that
                                    // link, the last table holds an attachment image and its
                                    // title.
                                    if (postTable.Count() > 1)
                                    {
                                        //verifica se é post de algum amigo
                                        //pegar o ID do Amigo
                                        var link = postTable.LastOrDefault().QuerySelector("strong > a");
                                        
                                        if(link != null)
                                        {
                                            var href2 = link.GetAttributeValue("href", "");
                                            publicacao.Repost = true;
                                            href2 = href2.Replace("https://www.facebook.com", "");
                                            // The author id is the path between the first '/' and
                                            // '?' once any absolute host is removed. A link
                                            // without '?' gives the whole path after the '/'.
                                            publicacao.IDRepost = href2.IndexOf("?") >= 0 ? href2.Substring(1, href2.IndexOf("?") - 1) : href2.Substring(1);
                                        }
                                        else
                                        {
                                            var selectImage = postTable.LastOrDefault().QuerySelector("td > img");
                                            var title = postTable.LastOrDefault().QuerySelector("td > h3");
                                            
                                            if(selectImage != null)
                                            {
                                                
                                                midias.UrlMidia = HttpUtility.HtmlDecode(selectImage.GetAttributeValue("src", ""));
                                                midias.Midia = DownloadImage(midias.UrlMidia);
                                            }

                                            if(title != null)
                                            {
                                                midias.DescricaoMidia = title.InnerText;
                                            }                                          
                                        }                                      

                                        var selectDescription = no.QuerySelector("p");
                                        
                                        if (selectDescription != null)
                                        {
                                            publicacao.Descricao = selectDescription.InnerText;
                                        }

                                        // A linked image in the post body overrides any media
                                        // taken from the last table. Either branch decodes the src
                                        // and downloads it.
                                        var selectImallagem = no.QuerySelector("div > a > img");
                                        
                                        if (selectImallagem != null)
                                        {
                                            midias.UrlMidia = selectImallagem.GetAttributeValue("src", "").ToString();

                                            if (midias.UrlMidia.StartsWith("/photo.php?") || href.StartsWith("/profile/picture"))
                                            {
                                                midias.UrlMidia = HttpUtility.HtmlDecode(midias.UrlMidia);
                                                midias.Midia = DownloadImage(midias.UrlMidia);
                                            }
                                            else
                                            {
                                                midias.UrlMidia = HttpUtility.HtmlDecode(midias.UrlMidia);
                                                midias.Midia = DownloadImage(midias.UrlMidia);
                                            }
                                        }                                       
                                    }
                                    else
                                    {
                                        // With a single table, the description is read only when
                                        // the header has an author link.
                                        var selectLink = postTable.FirstOrDefault().QuerySelector("strong > a");
                                        if (selectLink != null)
                                        {                                          
                                            var selectDescription = no.QuerySelector("p");
                                            
                                            if (selectDescription != null)
                                            {
                                                publicacao.Descricao = selectDescription.InnerText;
                                            }
                                        }
                                        
                                        // The media link is looked up under the post's first
                                        // child. The image comes from that link's first child src,
                                        // decoded and downloaded in either branch.
                                        var selectImallagem = no.FirstChild.QuerySelector("div>a");

                                        if (selectImallagem != null)
                                        {
                                            midias.UrlMidia = selectImallagem.GetAttributeValue("href", "").ToString();

                                            if (midias.UrlMidia.StartsWith("/photo.php?") || href.StartsWith("/profile/picture"))
                                            {
                                                var src = selectImallagem.FirstChild.GetAttributeValue("src", "");
                                                src = HttpUtility.HtmlDecode(src);
                                                midias.UrlMidia = src;
                                                midias.Midia = DownloadImage(src);
                                            }
                                            else
                                            {
                                                var src = selectImallagem.FirstChild.GetAttributeValue("src", "");
                                                src = HttpUtility.HtmlDecode(src);
                                                midias.UrlMidia = src;
                                                midias.Midia = DownloadImage(src);
                                            }
                                        }
                                    }

                                    // Exactly one MidiaFacebook is added per post, even when no
                                    // media was found.
                                    publicacao.Midias.Add(midias);

                                    // A post counts as having a tagged person when its header has
                                    // more than one strong element and the first one's parent text
                                    // contains the localized "is with" label. Only the last strong
                                    // element's link is recorded, so at most one tagged person is
                                    // stored per post.
                                    var marcados = postTable.FirstOrDefault()
                                            .QuerySelectorAll("strong");

                                    if (marcados != null && marcados.Count() > 1 && marcados.FirstOrDefault().ParentNode.InnerText.Contains(Lang.Label("esta_com")))
                                    {
                                        var link = marcados.LastOrDefault().QuerySelector("a")
                                            .GetAttributeValue("href", "");


                                        MarcadoFacebook marcado = new MarcadoFacebook();
                                        marcado.IDPublicacao = publicacao.IDPublicacao;

                                        if (!string.IsNullOrEmpty(link))
                                        {
                                            // The user name is the path between the first '/' and
                                            // '?', or the whole path when there is no '?'.
                                            marcado.Usuario = link.IndexOf("?") >= 0 ? link.Substring(1, link.IndexOf("?") - 1) : link.Substring(1);
                                        }
                                        publicacao.Marcados.Add(marcado);
                                    }

                                    //pegando itens do rodapé da publicação
                                    var postFooter1 = no.SelectNodes("div")?.LastOrDefault();

                                    if (postFooter1 != null)
                                    {
                                        //obtem a data da publicacao
                                        publicacao.DataPublicacao = postFooter1.QuerySelector("div abbr")?.InnerText;

                                        var postFooter2 = postFooter1.SelectNodes("div")?.LastOrDefault();
                                        if (postFooter2 != null)
                                        {
                                            var linkCurtidas = postFooter2.QuerySelector("span a");

                                            //pegando links para curtidas
                                            if (linkCurtidas != null)
                                            {
                                                // GetLikePublicacao replaces IDPublicacao with the
                                                // bid taken from the likes link. It runs before the
                                                // comment reader, which looks for "#actions_"
                                                // followed by that id.
                                                GetLikePublicacao(linkCurtidas, publicacao);

                                            }

                                            //pegando links para comentários
                                            var linkComentarios = postFooter2.QuerySelectorAll("a")
                                                .Where(x => x.InnerText.Contains(Lang.Label("Comentario").ToLower())).ToList();

                                            if (linkComentarios != null && linkComentarios.Count > 0)
                                            {
                                                GetComentariosPublicacao(linkComentarios, publicacao);
                                            }
                                        }
                                    }

                                    novoPerfilFace.Publicacoes.Add(publicacao);
                                }
                            }
                            
                            // The next page comes from the board child whose text contains the
                            // localized "see more stories" label. Its direct link's decoded href
                            // becomes the address for the next loop pass.
                            seeMoreStories = mainBoard.ChildNodes
                                .Where(x => x.InnerText.Contains(Lang.Label("Ver_mais_stories")))
                                .FirstOrDefault();

                            if(seeMoreStories != null)
                            {
                                href = HttpUtility.HtmlDecode(seeMoreStories.SelectSingleNode("a").GetAttributeValue("href", ""));
                            }
                        }
                        while (seeMoreStories != null);
                    }         
                }

            }
            catch (Exception ex)
            {
                // Errors are shown to the user, not rethrown, so GetDadosPerfilFacebookAsync still
                // returns the profile.
                CbMessageBox.Show(ex.Message, Lang.Label("Publicacao_p0", "Facebook"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Reads the comments of one post from the first comment link only, and only when that
        /// link's decoded href carries a "bid=" number. The comment headers are the h3 elements
        /// next to "#actions_" plus the post id. On a page whose title mentions a cover or profile
        /// picture, they are the h3 elements inside divs with class "_55wr" instead. For each
        /// header, the following siblings give, in order, the text, the media and the date. The
        /// loop then follows the "anteriores" link to load earlier comments until none remains.
        /// </summary>
        private void GetComentariosPublicacao(List<HtmlNode> linkComentarios, PublicacaoFacebook novaPublicacao)
        {
            try
            {
                Regex regex = new Regex(@"(?<=bid=)\d+");

                Match match = regex.Match(HttpUtility
                    .HtmlDecode(linkComentarios.First().GetAttributeValue("href", "")));

                string href = HttpUtility.HtmlDecode(linkComentarios.First()
                    .GetAttributeValue("href", ""));

                if (match.Success)
                {
                    var page = Get($"https://m.facebook.com{href}");
                    HtmlNode historico = null;
                    IEnumerable<HtmlNode> comentarios = null;

                    do
                    {
                        var node = page.QuerySelector("#actions_" + novaPublicacao.IDPublicacao);

                        if (node == null)
                        {
                            var nodeTitulo = page.QuerySelector("title");
                            if (nodeTitulo != null)
                            {
                                if (nodeTitulo.InnerText.Contains("capa") || nodeTitulo.InnerText.Contains("perfil"))
                                {
                                    comentarios = page.SelectNodes("//div[@class='_55wr']").SelectMany(x => x.QuerySelectorAll("h3"));
                                }
                            }
                        }
                        else
                        {
                            comentarios = node.ParentNode.QuerySelectorAll("h3");
                        }

                        if (comentarios != null)
                        {
                            foreach (var comentario in comentarios)
                            {
                                // Only headers sitting directly in a div are taken as comments.
                                if (comentario.ParentNode.Name != "div")
                                    continue;

                                ComentarioFacebook novoComentario = new ComentarioFacebook();

                                novoComentario.IDPublicacao = novaPublicacao.IDPublicacao;
                                novoComentario.Nome = comentario.InnerText;


                                // The author link is the header's first child. Its path, with the
                                // leading '/' and any query removed, becomes the comment's
                                // IDFacebook.
                                var linkPerfilComentario = comentario.FirstChild.GetAttributeValue("href", "");
                                if (!string.IsNullOrEmpty(linkPerfilComentario))
                                {
                                    // The author id is the path between the first '/' and '?', or the
                                    // whole path when there is no '?'.
                                    novoComentario.IDFacebook = linkPerfilComentario.IndexOf("?") >= 0 ? linkPerfilComentario.Substring(1, linkPerfilComentario.IndexOf("?") - 1) : linkPerfilComentario.Substring(1);
                                }

                                // The comment text is the first node after the header, which can
                                // be a text node as well as an element.
                                var texto = comentario.NodesAfterSelf()
                                    .FirstOrDefault();

                                if (texto != null)
                                {
                                    if (!string.IsNullOrEmpty(texto.InnerText))
                                    {
                                        novoComentario.Descricao = texto.InnerText;
                                    }
                                }

                                // The media block is the node after the text. It is read only when
                                // it has visible text.
                                var midia = texto.NodesAfterSelf()?.FirstOrDefault();
                                if (midia != null)
                                {
                                    if (!string.IsNullOrEmpty(midia.InnerText))
                                    {
                                        var video = midia.QuerySelector("a");
                                        var imagemVideo = midia.QuerySelector("img");

                                        if (video != null)
                                        {
                                            novoComentario.UrlVideo = HttpUtility.HtmlDecode(video.GetAttributeValue("href", ""));

                                            if (!novoComentario.UrlVideo.Contains("https"))
                                            {
                                                novoComentario.UrlVideo = "https://m.facebook.com" + novoComentario.UrlVideo;
                                            }
                                        }

                                        if (imagemVideo != null)
                                        {
                                            novoComentario.UrlImagem = HttpUtility.HtmlDecode(imagemVideo.GetAttributeValue("src", ""));

                                            novoComentario.Imagem = DownloadImage(novoComentario.UrlImagem);
                                        }
                                    }
                                }

                                if (midia != null)
                                {
                                    // The date is the abbr inside the node after the media block,
                                    // stored as displayed.
                                    var data = midia.NodesAfterSelf()?.FirstOrDefault();

                                    if (data != null)
                                    {
                                        data = data.QuerySelector("abbr");
                                        if (data != null)
                                        {
                                            novoComentario.DataComentario = data.InnerText;
                                        }
                                    }
                                }

                                novaPublicacao.Comentarios.Add(novoComentario);
                            }
                        }

                        // The earlier-comments link is found by the Portuguese word in its text,
                        // so paging depends on the page's language.
                        historico = page.QuerySelectorAll("a").Where(x => x.InnerText.Contains("anteriores")).FirstOrDefault();

                        if (historico != null)
                        {
                            page = Get($"https://m.facebook.com{HttpUtility.HtmlDecode(historico.GetAttributeValue("href", ""))}");
                        }

                    } while (historico != null);
                }


            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reads the likes of one post. The "bid=" number from the likes link becomes the post's
        /// IDPublicacao. The reaction browser page for that id is loaded, and the tab link with
        /// "reaction_type=1" is taken; its text becomes NumeroCurtidas. That tab is then followed
        /// to list the people who liked the post. CriarCurtida adds each person and returns the
        /// next page, so the loop runs until it returns null.
        /// </summary>
        private void GetLikePublicacao(HtmlNode linkParaCurtidas, PublicacaoFacebook novaPublicacao)
        {
            try
            {
                Regex regex = new Regex(@"(?<=bid=)\d+");
                Match match = regex.Match(HttpUtility.HtmlDecode(linkParaCurtidas.GetAttributeValue("href", "")));

                HtmlNode mostCurtidas = null;
                if (match.Success)
                {
                    novaPublicacao.IDPublicacao = match.Value;

                    var page = Get($"https://m.facebook.com/ufi/reaction/profile/browser/?ft_ent_identifier={novaPublicacao.IDPublicacao}");

                    if (page == null)
                        return;

                    var quadro_curtidas = page.QuerySelector("#root td div");

                    if (quadro_curtidas != null)
                    {
                        mostCurtidas = quadro_curtidas.QuerySelectorAll("div > a")
                            .Where(x => x.GetAttributeValue("href", "").Contains("reaction_type=1")).FirstOrDefault();
                    }

                    // Without that tab, no like count or list is recorded.
                    if (mostCurtidas == null)
                        return;
                    novaPublicacao.NumeroCurtidas = mostCurtidas.InnerText;

                    string href = HttpUtility.HtmlDecode(mostCurtidas.GetAttributeValue("href", ""));
                    var divCurtidas = Get($"https://m.facebook.com{href}").QuerySelector("#root td div");

                    if (divCurtidas != null)
                    {
                        var lstCurtidas = divCurtidas.QuerySelectorAll("ul li");

                        // page is cleared here, so the paging loop below runs only when
                        // CriarCurtida returned a next page, and never on the reaction browser
                        // page itself.
                        page = null;
                        if (lstCurtidas != null)
                        {
                            page = CriarCurtida(lstCurtidas, novaPublicacao);
                        }
                    }
                    //Agora vamos navegar nas outras páginas
                    if (page != null)
                    {
                        // Each pass parses the page CriarCurtida returned. The loop ends when a
                        // page lacks the "#root td div" list or has no see-more item.
                        do
                        {
                            //procurando as curtidas do usuario
                            var nodoCurtidas = page.QuerySelector("#root td div");

                            if (nodoCurtidas != null)
                            {
                                var trCurtidas = nodoCurtidas.QuerySelectorAll("ul li");

                                //criar o perfil nesta página para as próximas componentes da curtida
                                page = CriarCurtida(trCurtidas, novaPublicacao);
                            }
                            else
                            {
                                page = null;
                            }

                        } while (page != null);
                    }
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Adds one CurtidaFacebook per list item, with picture, name and id, until it reaches a
        /// "Ver mais" or "See more" item. It then fetches the page that item links to and returns
        /// it as the next page. It returns null when the list ends without such an item, or after
        /// showing an error. A null return stops the caller's paging, and likes already added stay
        /// on the post.
        /// </summary>
        private HtmlNode CriarCurtida(IEnumerable<HtmlNode> lstCurtidas, PublicacaoFacebook novaPublicacao)
        {
            HtmlNode seeMore = null;

            try
            {
                foreach (HtmlNode no in lstCurtidas)
                {
                    // Items are read in order and the loop breaks at the see-more item, so nothing
                    // after it on the same page is read.
                    if (no.InnerText.Contains("Ver mais") | no.InnerText.Contains("See more"))
                    {
                        string href = HttpUtility.HtmlDecode(no.QuerySelector("a").GetAttributeValue("href", ""));
                        seeMore = Get($"https://m.facebook.com{href}");
                        break;
                    }

                    CurtidaFacebook novaCurtida = new CurtidaFacebook();
                    novaCurtida.IDPublicacao = novaPublicacao.IDPublicacao;
                    // Each entry must contain a cell image and an h3 link. Otherwise the lookup
                    // throws, and the catch below reports the error and stops paging.
                    novaCurtida.UrlFoto = HttpUtility.HtmlDecode(no.QuerySelector("td img").GetAttributeValue("src", ""));
                    novaCurtida.Foto = DownloadImage(novaCurtida.UrlFoto);
                    novaCurtida.Nome = no.QuerySelector("td h3 a").InnerText;

                    // Numeric ids come from "id=" links, for example "/profile.php?id=42" gives
                    // "42". Other links keep everything after the first character: "/some.user"
                    // gives "some.user".
                    if (no.QuerySelector("td h3 a").GetAttributeValue("href", "").Contains("id="))
                    {
                        Regex regex = new Regex(@"(?<=id=)\d+");
                        Match match = regex.Match(no.QuerySelector("td h3 a").GetAttributeValue("href", ""));

                        if (match.Success)
                        {
                            novaCurtida.IDFacebook = match.Value;
                        }
                    }
                    else
                    {
                        novaCurtida.IDFacebook = no.QuerySelector("td h3 a").GetAttributeValue("href", "").Substring(1);
                    }

                    novaPublicacao.Curtidas.Add(novaCurtida);
                }

                return seeMore;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                seeMore = null;
                return seeMore;
            }
        }
    }    
}
