/*
 * Runs Bing searches for web pages, images, videos or news, optionally limited to listed domains,
 * shows the hits as controls in one list view, and turns selected hits into link-analysis
 * entities. A search clears all four per-tab result lists and fetches only the active tab:
 * ConfigurarOffset pages the request through RealizarRequisicaoBing and JsonPrettyPrint, then a
 * CriarObjetoVisual method builds the controls. Other tabs fetch on their first click, reusing the
 * cached query and quantity, and a per-tab counter marks them as fetched. Sending reads the
 * selected controls into WebResult objects, downloads each page's HTML, and builds entities for
 * the calling AnaliseDeVinculos window or a new one.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml.Linq;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using DataObject = System.Windows.DataObject;
using DragDrop = System.Windows.DragDrop;
using Image = System.Windows.Controls.Image;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using TextBox = System.Windows.Controls.TextBox;
using ToolBar = System.Windows.Controls.ToolBar;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for PesquisaWeb.xaml
    /// </summary>
    public partial class PesquisaWeb : ChromelessWindow
    {
        #region PROPRIEDADES
        /// <summary>
        /// Passes straight through to the window's Title, so setting it in the constructor changes
        /// the caption.
        /// </summary>
        public string TituloJanela
        {
            get
            {
                return this.Title;
            }
            set
            {
                this.Title = value;
            }
        }

        /// <summary>
        /// Key into the application resources for the ribbon icon, read when the window loads.
        /// </summary>
        public string IconeJanela { get; set; }

        /// <summary>
        /// Key into the application resources for the ribbon background image, read when the window
        /// loads.
        /// </summary>
        public string Topo { get; set; }

        /// <summary>
        /// Set in the constructor from the CorPesquisaWeb resource and used to paint the window,
        /// the status bar and the ribbon area; it is null if that resource is missing or is not a
        /// SolidColorBrush.
        /// </summary>
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Recomputed on every read by darkening CorJanela, so it follows any later change to that
        /// brush.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(this.CorJanela);
            }
        }

        /// <summary>
        /// Carries one response: the raw body text and the subset of response headers whose names
        /// start with BingAPIs- or X-MSEdge-.
        /// </summary>
        public struct SearchResult
        {
            public string jsonResult;
            public Dictionary<string, string> relevantHeaders;
        }

        /// <summary>
        /// Static command bound to btnEnviarBoard_Executed in CarregarEventosRoteados and attached
        /// to the ribbon send button built in PreencherAbasERibbons.
        /// </summary>
        public static RoutedCommand btnEnviarParaBoard = new RoutedCommand();

        /// <summary>
        /// Reused by CriarEntidadePesquisaWeb to write the Origem attribute; it is replaced for
        /// every entity built.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }

        /// <summary>
        /// Looked up in btnEnviarBoard_Executed before any entity is built;
        /// CriarEntidadePesquisaWeb reads it and fails if it is still unset.
        /// </summary>
        private ItemPadrao itemPadrao;

        /// <summary>
        /// Window that opened this one, or null; when it is an AnaliseDeVinculos the send command
        /// inserts into it instead of opening a new board.
        /// </summary>
        private object JanelaChamadora { get; set; }
        #endregion

        #region VARIÁVEIS GLOBAIS
        
        /// <summary>
        /// Ribbon tabs handed to UCRibbonAreaAbas on load; PreencherAbasERibbons appends to it, so
        /// after one load it holds one tab.
        /// </summary>
        List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Name of the active tab's button: btnTudo, btnImagens, btnVideos or btnNoticias. It
        /// decides which list a search fills and how selected items are cast when sending. Any
        /// other value makes a search fetch nothing and makes sending build an empty list.
        /// </summary>
        private string tipoPesquisaAcionada;
        /// <summary>
        /// Per-tab fetch markers: 0 means the tab has not been fetched for the current query and 1
        /// means it has. The MontarRequisicao methods set them and LimparListasEContador resets
        /// them.
        /// </summary>
        private int contadorImagem;
        private int contadorTudo;
        private int contadorVideo;
        private int contadorNoticia;

        /// <summary>
        /// One result list per tab, bound directly as the list view's ItemsSource. Plain lists
        /// raise no change notices, so callers set ItemsSource to null before binding one again.
        /// </summary>
        List<UCPesquisaWebTudo> resultadosTudo = new List<UCPesquisaWebTudo>();
        List<UCPesquisaWebImagem> resultadosImagens = new List<UCPesquisaWebImagem>();
        List<UCPesquisaWebVideo> resultadosVideos = new List<UCPesquisaWebVideo>();
        List<UCPesquisaWebNoticia> resultadosNoticias = new List<UCPesquisaWebNoticia>();

        /// <summary>
        /// Default entity attributes read once at construction; only the Origem entry is used here.
        /// </summary>
        List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);

        /// <summary>
        /// Domains typed into the filter dropdown; ConfigurarOffset turns them into an OR-joined
        /// site: clause appended to every query.
        /// </summary>
        List<string> listaDeDominios = new List<string>();

        /// <summary>
        /// Query text and quantity of the last search, reused when another tab is opened later;
        /// before any search they are empty and 0.
        /// </summary>
        string cachePesquisa = "";
        int cacheQuantidade;

        /// <summary>
        /// Set when the quantity combo changes while there is text, and cleared by
        /// btnPesquisar_Click.
        /// </summary>
        bool cbSelectionChange;

        #endregion

        #region CONSTRUTOR
        public PesquisaWeb(object janelaChamadora = null)
        {
            // Must run first, since the lines below touch named controls created by the XAML.
            this.InitializeComponent();

            this.CarregarEventosRoteados();

            JanelaChamadora = janelaChamadora;

            // Enter inside the filter dropdown adds the typed domain instead of being handled by
            // the dropdown.
            btnFiltro.PreviewKeyDown += BtnFiltro_PreviewKeyDown;
            this.TituloJanela = Lang.Label("Pesquisa_Web");
            this.IconeJanela = "PesquisaWeb";//PesquisaWeb
            this.Topo = "Topo_Pesquisa_Web";//Topo_Pesquisa_Web
            this.CorJanela = (Application.Current.Resources["CorPesquisaWeb"] as SolidColorBrush);
            this.Background = this.CorJanela;
            sbStatusBar.Background = this.CorJanela;
        }
        #endregion

        #region ROTEAMENTO E COMANDOS
        /// <summary>
        /// Binds the static send command so the ribbon button reaches btnEnviarBoard_Executed
        /// through this window's command bindings.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnEnviarParaBoard, this.btnEnviarBoard_Executed));
        }
        #endregion

        #region MÉTODOS
        /// <summary>
        /// Builds the single ribbon tab that holds the send-to-analysis button wired to
        /// btnEnviarParaBoard. It appends on each call, so it is called once, from the Loaded
        /// handler.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            var abaAnalise = new Aba("", false, true, "");
            BotaoRibbonHelper.CriarBotao(abaAnalise, "Enviar_Analise_Vinculos", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), PesquisaWeb.btnEnviarParaBoard, false);
            BotaoRibbonHelper.CriarSeparador(abaAnalise);

            abas.Add(abaAnalise);
        }

        /// <summary>
        /// Sends one GET and blocks on the result. A failing request surfaces as an exception to
        /// the caller, whose handlers show it in a message box. The body is returned unparsed.
        /// </summary>
        public SearchResult RealizarRequisicaoBing(string uriQuery)
        {
            //Perform the Web request and get the response
            WebRequest request = HttpWebRequest.Create(uriQuery);
            // Bing expects the subscription key in this header on every request.
            request.Headers["Ocp-Apim-Subscription-Key"] = "YOUR_BING_SUBSCRIPTION_KEY";
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponseAsync().Result)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string json = reader.ReadToEnd();

                // Create result object for return
                var searchResult = new SearchResult()
                {
                    jsonResult = json,
                    relevantHeaders = new Dictionary<string, string>()
                };

                // Extract Bing HTTP headers
                foreach (String header in response.Headers)
                {
                    // Only headers with these two prefixes are copied into the result.
                    if (header.StartsWith("BingAPIs-") || header.StartsWith("X-MSEdge-"))
                        searchResult.relevantHeaders[header] = response.Headers[header];
                }

                return searchResult;
            }
        }

        /// <summary>
        /// Formats the given JSON string by adding line breaks and indents.
        /// </summary>
        /// <param name="json">The raw JSON string to format.</param>
        /// <returns>The formatted JSON string.</returns>
        public string JsonPrettyPrint(string json)
        {
            // Scans the text one character at a time and tracks whether it is inside a string
            // literal, so brackets, commas and colons inside values are copied untouched. For
            // {"a":1,"b":[2]} it yields six lines: {, then "a": 1, and "b": [ indented two spaces,
            // 2 indented four, ] indented two, and a closing }. Null or empty input gives an empty
            // string.
            if (string.IsNullOrEmpty(json))
                return string.Empty;

            // Existing line breaks and tabs are removed first so already-formatted input is not
            // indented twice.
            json = json.Replace(Environment.NewLine, "").Replace("\t", "");

            StringBuilder sb = new StringBuilder();
            // quote is true while inside a string literal; ignore is true after an escaping
            // backslash so the next quote does not end the string; offset is the current nesting
            // depth.
            bool quote = false;
            bool ignore = false;
            char last = ' ';
            int offset = 0;
            int indentLength = 2;

            foreach (char ch in json)
            {
                switch (ch)
                {
                    case '"':
                        // An escaped quote leaves the string state unchanged.
                        if (!ignore) quote = !quote;
                        break;
                    case '\\':
                        // A backslash inside a string escapes the next character, unless it itself
                        // follows a backslash.
                        if (quote && last != '\\') ignore = true;
                        break;
                }

                if (quote)
                {
                    sb.Append(ch);
                    // The escape ends once the escaped character has been copied: in a
                    // backslash-quote pair the backslash sets ignore and the quote that follows
                    // clears it.
                    if (last == '\\' && ignore) ignore = false;
                }
                else
                {
                    switch (ch)
                    {
                        case '{':
                        case '[':
                            sb.Append(ch);
                            sb.Append(Environment.NewLine);
                            // Depth rises before indenting, so the contents sit one level deeper
                            // than the bracket.
                            sb.Append(new string(' ', ++offset * indentLength));
                            break;
                        case '}':
                        case ']':
                            sb.Append(Environment.NewLine);
                            // Depth falls before indenting, so the closer lines up with its
                            // opener's line. More closers than openers make the depth negative,
                            // and the string constructor then throws.
                            sb.Append(new string(' ', --offset * indentLength));
                            sb.Append(ch);
                            break;
                        case ',':
                            sb.Append(ch);
                            sb.Append(Environment.NewLine);
                            // After a comma the next member starts on a new line at the current
                            // depth.
                            sb.Append(new string(' ', offset * indentLength));
                            break;
                        case ':':
                            sb.Append(ch);
                            sb.Append(' ');
                            break;
                        default:
                            // quote is false on this branch, so this only drops spaces; the
                            // newlines and indents added above are the only whitespace kept
                            // outside strings.
                            if (quote || ch != ' ') sb.Append(ch);
                            break;
                    }
                }
                last = ch;
            }

            // Trim removes any whitespace left at either end.
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Returns one pretty-printed response body per page requested, and each page asks for 50
        /// hits. A quantity of 100 makes three requests at offsets 0, 50 and 100, a quantity of 50
        /// makes two at 0 and 50, and any other value makes one at 0. The CriarObjetoVisual methods
        /// then stop adding once the list reaches the quantity. A request failure ends the method
        /// with that exception.
        /// </summary>
        public List<string> ConfigurarOffset(string uriBase, int quantidadePesquisa, string textoPesquisa)
        {
            string uriQuery = "";
            SearchResult respostaList = new SearchResult();

            int offset = 0;

            List<string> respostaListJson = new List<string>();

            // The search text is URL-escaped, with null treated as empty.
            textoPesquisa = Uri.EscapeDataString(textoPesquisa ?? "");

            // Builds the domain clause. For domains a.com and b.org it becomes two spaces followed
            // by (site:a.com OR site:b.org), and the leading space separates it from the query
            // text.
            string dominios = " ";
            if (listaDeDominios.Count > 0)
            {
                bool primeiro = true;
                foreach (var item in listaDeDominios)
                {
                    if (primeiro)
                    {
                        dominios += " (site:" + item;
                        primeiro = false;
                    }
                    else
                    {
                        dominios += " OR site:" + item;
                    }
                }

                dominios += ")";
            }

            if (quantidadePesquisa == 100)
            {
                // Three pages at offsets 0, 50 and 100, which is up to 150 hits for a cap of 100.
                for (int i = 0; i <= 2; i++)
                {
                    if (dominios != "")
                    {
                        uriQuery = uriBase + "?q=" + textoPesquisa + dominios + "&count=" + (50).ToString() + "&offset=" + offset.ToString();
                    }
                    else
                    {
                        uriQuery = uriBase + "?q=" + textoPesquisa + "&count=" + (50).ToString() + "&offset=" + offset.ToString();
                    }

                    respostaList = RealizarRequisicaoBing(uriQuery);
                    string resposta_formatada = JsonPrettyPrint(respostaList.jsonResult);
                    respostaListJson.Add(resposta_formatada);
                    offset += 50;
                }
                return respostaListJson;
            }
            else if (quantidadePesquisa == 50)
            {
                // Two pages, at offsets 0 and 50.
                for (int i = 0; i <= 1; i++)
                {
                    if (dominios != "")
                    {
                        uriQuery = uriBase + "?q=" + textoPesquisa + dominios + "&count=" + (50).ToString() + "&offset=" + offset.ToString();
                    }
                    else
                    {
                        uriQuery = uriBase + "?q=" + textoPesquisa + "&count=" + (50).ToString() + "&offset=" + offset.ToString();
                    }

                    respostaList = RealizarRequisicaoBing(uriQuery);
                    string resposta_formatada = JsonPrettyPrint(respostaList.jsonResult);
                    respostaListJson.Add(resposta_formatada);
                    // The offset is set rather than advanced, so the second and last pass asks for
                    // offset 50.
                    offset = 50;
                }
                return respostaListJson;
            }
            else
            {
                // Any other quantity fetches a single page of 50 from offset 0.
                if (dominios != "")
                {
                    uriQuery = uriBase + "?q=" + textoPesquisa + dominios + "&count=" + (50).ToString() + "&offset=" + 0;
                }
                else
                {
                    uriQuery = uriBase + "?q=" + textoPesquisa + "&count=" + (50).ToString() + "&offset=" + 0;
                }

                respostaList = RealizarRequisicaoBing(uriQuery);
                string resposta_formatada = JsonPrettyPrint(respostaList.jsonResult);
                respostaListJson.Add(resposta_formatada);
                return respostaListJson;
            }
        }

        /// <summary>
        /// Reads webPages.value from a search body and adds one UCPesquisaWebTudo per hit until
        /// resultadosTudo holds quantidadePesquisa controls. A body without that array adds
        /// nothing. The cap is checked against the shared list, so it holds across all the pages
        /// returned by ConfigurarOffset.
        /// </summary>
        private void CriarObjetoVisualTudo(string jsonResult, int quantidadePesquisa)
        {
            JArray WebPages = (JArray)JObject.Parse(jsonResult).SelectToken("webPages.value");

            if (WebPages != null)
                foreach (var item in WebPages.Children<JObject>())
                {
                    var NomeFormatacao = item["name"].ToString();
                    var UrlFormatacao = ((JValue)item["url"]).ToString();
                    var DescriptionFormatacao = item["snippet"].ToString();
                    // dateLastCrawled may be absent and then gives null, whereas name, url and
                    // snippet are read as required.
                    var DataFormatacao = item["dateLastCrawled"]?.ToString();

                    // The cap is tested before adding, so with 100 requested the 101st hit, which
                    // comes from the third page, stops the loop.
                    if (resultadosTudo.Count == quantidadePesquisa)
                    {
                        break;
                    }

                    UCPesquisaWebTudo ucResult = new UCPesquisaWebTudo(NomeFormatacao, UrlFormatacao, DescriptionFormatacao, DataFormatacao);

                    resultadosTudo.Add(ucResult);
                }
        }

        /// <summary>
        /// Image search bodies keep their hits in a top-level value array; each hit becomes a
        /// UCPesquisaWebImagem, capped at quantidadePesquisa like the other tabs.
        /// </summary>
        private void CriarObjetoVisualImagens(string jsonResult, int quantidadePesquisa)
        {
            JArray WebPagesImagens = (JArray)JObject.Parse(jsonResult).SelectToken("value");

            if (WebPagesImagens != null)
                foreach (var item in WebPagesImagens.Children<JObject>())
                {
                    var nomeFormatacao = item["name"].ToString();
                    // Every field except name is read with null-conditional access, so a missing
                    // field becomes null.
                    var urlFormatacao = ((JValue)item["hostPageUrl"])?.ToString();
                    var dataFormatacao = ((JValue)item["datePublished"])?.ToString();
                    var formatoFormatacao = ((JValue)item["encodingFormat"])?.ToString();
                    var larguraFormatacao = ((JValue)item["width"])?.ToString();
                    var alturaFormatacao = ((JValue)item["height"])?.ToString();
                    var linkImagemFormatacao = ((JValue)item["thumbnailUrl"])?.ToString();

                    if (resultadosImagens.Count == quantidadePesquisa)
                    {
                        break;
                    }

                    UCPesquisaWebImagem ucResult = new UCPesquisaWebImagem(nomeFormatacao, urlFormatacao, dataFormatacao, formatoFormatacao, larguraFormatacao, alturaFormatacao, linkImagemFormatacao);

                    resultadosImagens.Add(ucResult);
                }
        }

        /// <summary>
        /// Builds UCPesquisaWebVideo controls from the top-level value array, capped at
        /// quantidadePesquisa.
        /// </summary>
        private void CriarObjetoVisualVideos(string jsonResult, int quantidadePesquisa)
        {
            JArray WebPagesVideos = (JArray)JObject.Parse(jsonResult).SelectToken("value");

            if (WebPagesVideos != null)
                foreach (var item in WebPagesVideos.Children<JObject>())
                {
                    var NomeFormatacao = item["name"].ToString();
                    var urlFormatacao = ((JValue)item["contentUrl"])?.ToString();
                    var descricaoFormatacao = ((JValue)item["description"])?.ToString();
                    var dataPublicacaoFormatacao = ((JValue)item["datePublished"])?.ToString();
                    var embedHTMLFormatacao = ((JValue)item["encodingFormat"])?.ToString();
                    var thumbnailUrlFormatacao = ((JValue)item["thumbnailUrl"])?.ToString();
                    var duracaoFormatacao = ((JValue)item["duration"])?.ToString();

                    if (resultadosVideos.Count == quantidadePesquisa)
                    {
                        break;
                    }

                    // A hit whose control throws while being built is left out, and the loop goes
                    // on to the next hit.
                    try
                    {
                        UCPesquisaWebVideo ucResult = new UCPesquisaWebVideo(NomeFormatacao, urlFormatacao, descricaoFormatacao, dataPublicacaoFormatacao, embedHTMLFormatacao, thumbnailUrlFormatacao, duracaoFormatacao);

                        resultadosVideos.Add(ucResult);
                    }
                    catch(Exception ex)
                    {

                    }
                }
        }

        /// <summary>
        /// Builds UCPesquisaWebNoticia controls from the top-level value array, capped at
        /// quantidadePesquisa; category and image are optional for each hit.
        /// </summary>
        private void CriarObjetoVisualNoticias(string jsonResult, int quantidadePesquisa)
        {
            JArray WebPagesNoticias = (JArray)JObject.Parse(jsonResult).SelectToken("value");

            string clusterNotices = "";
            string imagemNews = "";

            if (WebPagesNoticias != null)
                foreach (var item in WebPagesNoticias.Children<JObject>())
                {
                    // Reset for each hit so that a category or image from the previous hit is not
                    // carried over.
                    clusterNotices = "";
                    imagemNews = "";

                    if (item.ContainsKey("category"))
                    {
                        clusterNotices = ((JValue)item["category"])?.ToString();
                    }

                    if (item.ContainsKey("image"))
                    {
                        // The thumbnail URL is read from image.thumbnail.contentUrl.
                        imagemNews = ((JValue)item["image"]["thumbnail"]["contentUrl"])?.ToString();
                    }

                    var NomeFormatacao = item["name"].ToString();
                    var urlFormatacao = ((JValue)item["url"])?.ToString();
                    var dataPublicacaoFormatacao = ((JValue)item["datePublished"])?.ToString();
                    // description is read as required, unlike url and datePublished.
                    var descricaoFormatacao = ((JValue)item["description"]).ToString();

                    if (resultadosNoticias.Count == quantidadePesquisa)
                    {
                        break;
                    }

                    UCPesquisaWebNoticia ucResult = new UCPesquisaWebNoticia(NomeFormatacao, urlFormatacao, dataPublicacaoFormatacao, clusterNotices, descricaoFormatacao, imagemNews);

                    resultadosNoticias.Add(ucResult);
                }
        }

        /// <summary>
        /// Fetches the all-results tab at most once per search. It returns early when the list is
        /// already full or when contadorTudo marks a fetch; otherwise it requests the pages and
        /// builds the controls. Before any search the quantity is 0 and the list is empty, so the
        /// first guard returns without making a request.
        /// </summary>
        private void MontarRequisicaoTudo(int quantidadePesquisa, string textoPesquisa)
        {
            string uriBase = "https://api.bing.microsoft.com/v7.0/search";

            if (resultadosTudo.Count == quantidadePesquisa)
            {
                return;
            }

            if (contadorTudo == 1)
            {
                return;
            }
            List<string> retornoJsonResult = ConfigurarOffset(uriBase, quantidadePesquisa, textoPesquisa);

            // Marked before parsing: if ConfigurarOffset throws, the counter stays 0 and the tab
            // retries on its next click, but a parse failure leaves it at 1 until a new search.
            contadorTudo = 1;
            if (retornoJsonResult.Count() > 0)
            {
                foreach (var item in retornoJsonResult)
                {
                    if (item != null)
                    {
                        CriarObjetoVisualTudo(item, quantidadePesquisa);
                    }
                }
            }
        }
        
        /// <summary>
        /// Same flow as MontarRequisicaoTudo, against the news endpoint and marking
        /// contadorNoticia.
        /// </summary>
        private void MontarRequisicaoNoticias(int quantidadePesquisa, string textoPesquisa)
        {
            string uriBase = "https://api.bing.microsoft.com/v7.0/news/search";

            if (resultadosNoticias.Count == quantidadePesquisa)
            {
                return;
            }

            if (contadorNoticia == 1)
            {
                return;
            }

            List<string> retornoJsonResult = ConfigurarOffset(uriBase, quantidadePesquisa, textoPesquisa);
            contadorNoticia = 1;

            if (retornoJsonResult.Count() > 0)
            {
                foreach (var item in retornoJsonResult)
                {
                    if (item != null)
                    {
                        CriarObjetoVisualNoticias(item, quantidadePesquisa);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow against the video endpoint, marking contadorVideo.
        /// </summary>
        private void MontarRequisicaoVideos(int quantidadePesquisa, string textoPesquisa)
        {
            string uriBase = "https://api.bing.microsoft.com/v7.0/videos/search";

            if (resultadosVideos.Count == quantidadePesquisa)
            {
                return;
            }

            if (contadorVideo == 1)
            {
                return;
            }

            List<string> retornoJsonResult = ConfigurarOffset(uriBase, quantidadePesquisa, textoPesquisa);
            contadorVideo = 1;

            if (retornoJsonResult.Count() > 0)
            {
                foreach (var item in retornoJsonResult)
                {
                    if (item != null)
                    {
                        CriarObjetoVisualVideos(item, quantidadePesquisa);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow against the image endpoint, marking contadorImagem.
        /// </summary>
        private void MontarRequisicaoImagens(int quantidadePesquisa, string textoPesquisa)
        {
            string uriBase = "https://api.bing.microsoft.com/v7.0/images/search";

            if (resultadosImagens.Count == quantidadePesquisa)
            {
                return;
            }

            if (contadorImagem == 1)
            {
                return;
            }

            List<string> retornoJsonResult = ConfigurarOffset(uriBase, quantidadePesquisa, textoPesquisa);
            contadorImagem = 1;

            if (retornoJsonResult.Count() > 0)
            {
                foreach (var item in retornoJsonResult)
                {
                    if (item != null)
                    {
                        CriarObjetoVisualImagens(item, quantidadePesquisa);
                    }
                }
            }
        }

        /// <summary>
        /// Empties all four lists and clears all four fetch markers, so after a new search each tab
        /// fetches again on demand.
        /// </summary>
        private void LimparListasEContador()
        {
            resultadosTudo.Clear();
            resultadosImagens.Clear();
            resultadosVideos.Clear();
            resultadosNoticias.Clear();
            contadorTudo = 0;
            contadorImagem = 0;
            contadorVideo = 0;
            contadorNoticia = 0;
        }

        /// <summary>
        /// Turns one WebResult into an entity of the model type that the Pesquisa Web default item
        /// maps to. It sets Origem, then writes title, summary, URL, HTML, publication date and
        /// image through CriarAtributoEntidade. The entity is returned only if at least one of
        /// those was written; otherwise the method returns null and the caller skips it. The
        /// discriminator hash is set last, after all the values are in place.
        /// </summary>
        private Entidade CriarEntidadePesquisaWeb(WebResult objWebResult)
        {
            // If the default item has no entity named Pesquisa Web, this is null and the next line
            // throws, which the send handler shows as an error.
            var entidadePadraoWeb = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pesquisa Web");
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoWeb.NomeNoCaseboard);

            // The new entity takes the model's first icon; a model with no icons makes First
            // throw.
            var entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());
            var jAtributos = entidade.GetJAtributos();

            this.parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
            {
                ValorAtributo = Lang.Label("Pesquisa_Web"),
                GerarHash = false,
                MascaraCustomizada = string.Empty,
                AtributoModelo = this.atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem")
            };

            // Origem is written before counting, so it never counts as a change.
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            // Each call adds 1 when it wrote a value, so a hit with every field empty sums to 0.
            var houveAlteracao = 0;
            houveAlteracao += CriarAtributoEntidade(jAtributos, objWebResult.Titulo, entidadePadraoWeb, entidadeModelo, "Título");
            houveAlteracao += CriarAtributoEntidade(jAtributos, objWebResult.Resumo, entidadePadraoWeb, entidadeModelo, "Resumo");
            houveAlteracao += CriarAtributoEntidade(jAtributos, objWebResult.Url, entidadePadraoWeb, entidadeModelo, "URL");
            houveAlteracao += CriarAtributoEntidade(jAtributos, objWebResult.Html.ToString(), entidadePadraoWeb, entidadeModelo, "HTML");
            houveAlteracao += CriarAtributoEntidade(jAtributos, objWebResult.DataHoraPublicacao.ToString(), entidadePadraoWeb, entidadeModelo, "Data Publicação");
            houveAlteracao += CriarAtributoEntidade(jAtributos, objWebResult.Imagem.ToString(), entidadePadraoWeb, entidadeModelo, "Imagem");

            if (houveAlteracao > 0)
            {
                var parametrosGetAtributosDiscriminadores = new AtributoHelperGetParametros()
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = entidadeModelo.Atributos.Where(atr => atr.Discriminador == true).ToList()
                };

                // Computed from the model attributes flagged as discriminators, once every value
                // above has been written.
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetAtributosDiscriminadores);
                entidade.SetJAtributos(jAtributos, true);

                return entidade;
            }

            return null;
        }

        /// <summary>
        /// Maps an interface name such as Título to the default attribute, then to the model
        /// attribute with the same NomeNoCaseboard, and writes jDados there. It returns 1 when it
        /// wrote a value and 0 when the data is null or empty or the attribute already holds a
        /// value, so an existing value is kept. A name with no mapping leaves a null, and the
        /// lookup below then throws.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, string jDados,
           EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            var atributomodelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            // Writes only into an empty slot under AtributosEspecificos, and only when the data is
            // non-empty.
            if (jAtributos["AtributosEspecificos"][atributomodelo.Nome] == null && !string.IsNullOrEmpty(jDados))
            {
                AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
                {
                    AtributoModelo = atributomodelo,
                    ValorAtributo = jDados,
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Reads the selected controls of the active tab into WebResult objects. The cast follows
        /// tipoPesquisaAcionada, which matches the list bound to lstView. Image, video and news
        /// items also carry their displayed thumbnail, serialized with Json.NET; all-results items
        /// carry none.
        /// </summary>
        private List<WebResult> CriarListaDeObjetosWebResult()
        {
            IList selectedItems = this.lstView.SelectedItems;
            List<WebResult> webResultList = new List<WebResult>();
            // Localized label that prefixes the date text in the result controls; it is stripped
            // so that only the date value is stored.
            var dt = Lang.Label("Data_Hora_da_Publicacao_DP");
            if (tipoPesquisaAcionada == "btnTudo")
            {
                foreach (var item in selectedItems)
                {
                    var itemUC = item as UCPesquisaWebTudo;
                    WebResult webResult = new WebResult();
                    webResult.Titulo = itemUC.tbTitulo.Text;
                    webResult.Url = itemUC.tbUrl.Text;
                    webResult.Resumo = itemUC.tbDescricao.Text;
                    webResult.DataHoraPublicacao = itemUC.tbDataHora.Text.Replace(dt, "").Trim();
                    // One blocking download per selected item, so sending many items waits on each
                    // page in turn; a failed download gives an empty string after a warning.
                    webResult.Html = RealizaDownloadDaPaginaEmHtml(webResult.Url);
                    webResult.Imagem = "";
                    webResultList.Add(webResult);
                }
            }
            else if (tipoPesquisaAcionada == "btnImagens")
            {
                foreach (var item in selectedItems)
                {
                    var itemUC = item as UCPesquisaWebImagem;
                    WebResult webResult = new WebResult();
                    webResult.Titulo = itemUC.tbTituloImg.Text;
                    webResult.Url = itemUC.tbUrlImg.Text;
                    webResult.Resumo = "";
                    webResult.DataHoraPublicacao = itemUC.tbData.Text.Replace(dt, "").Trim();
                    webResult.Html = RealizaDownloadDaPaginaEmHtml(webResult.Url);

                    if (itemUC.img.Source != null)
                    {
                        // The image is reloaded from the source's URI string and converted to
                        // bytes before it is serialized.
                        var bitMapImage = ImagemHelper.imagemBitmapDeUriString(itemUC.img.Source.ToString());
                        webResult.Imagem = JsonConvert.SerializeObject(ImagemHelper.imagemParaByteArray(bitMapImage));
                    }
                    else
                    {
                        webResult.Imagem = "";
                    }
                    webResultList.Add(webResult);
                }
            }
            else if (tipoPesquisaAcionada == "btnVideos")
            {
                foreach (var item in selectedItems)
                {
                    var itemUC = item as UCPesquisaWebVideo;
                    WebResult webResult = new WebResult();
                    webResult.Titulo = itemUC.tbTituloImg.Text;
                    webResult.Url = itemUC.tbUrlImg.Text;
                    webResult.Resumo = itemUC.tbDescricao.Text;
                    webResult.DataHoraPublicacao = itemUC.tbData.Text.Replace(dt, "").Trim();
                    webResult.Html = RealizaDownloadDaPaginaEmHtml(webResult.Url);
                    if (itemUC.img.Source != null)
                    {
                        var bitMapImage = ImagemHelper.imagemBitmapDeUriString(itemUC.img.Source.ToString());
                        webResult.Imagem = JsonConvert.SerializeObject(ImagemHelper.imagemParaByteArray(bitMapImage));
                    }
                    else
                    {
                        webResult.Imagem = "";
                    }
                    webResultList.Add(webResult);
                }
            }
            else if (tipoPesquisaAcionada == "btnNoticias")
            {
                foreach (var item in selectedItems)
                {
                    var itemUC = item as UCPesquisaWebNoticia;
                    WebResult webResult = new WebResult();
                    webResult.Titulo = itemUC.tbTituloImg.Text;
                    webResult.Url = itemUC.tbUrlImg.Text;
                    webResult.Resumo = itemUC.tbDescricao.Text;
                    webResult.DataHoraPublicacao = itemUC.tbData.Text.Replace(dt, "").Trim();
                    webResult.Html = RealizaDownloadDaPaginaEmHtml(webResult.Url);
                    if (itemUC.img.Source != null)
                    {
                        var bitMapImage = ImagemHelper.imagemBitmapDeUriString(itemUC.img.Source.ToString());
                        webResult.Imagem = JsonConvert.SerializeObject(ImagemHelper.imagemParaByteArray(bitMapImage));
                    }
                    else
                    {
                        webResult.Imagem = "";
                    }
                    webResultList.Add(webResult);
                }
            }
            return webResultList;
        }

        /// <summary>
        /// Scrolls the list back to the top after its ItemsSource has been swapped, by reaching the
        /// ScrollViewer inside the template's first Decorator child. With no visual children yet it
        /// does nothing.
        /// </summary>
        private void ResetarScrollViewer()
        {
            if (VisualTreeHelper.GetChildrenCount(lstView) > 0)
            {
                DependencyObject border = VisualTreeHelper.GetChild(lstView, 0);
                if (border is Decorator)
                {
                    (((Decorator)border).Child as ScrollViewer).ScrollToTop();
                }
            }
        }

        /// <summary>
        /// Returns the page body as text, or an empty string when the request fails in any way,
        /// after a warning that names the URL. HttpClient does not throw on error statuses, so an
        /// error page's body is returned like any other page.
        /// </summary>
        private string RealizaDownloadDaPaginaEmHtml(string url)
        {
            var response = "";
            try
            {
                HttpClient client = new HttpClient();
                using (HttpResponseMessage responseResult = client.GetAsync(url).Result)
                using (HttpContent content = responseResult.Content)
                {
                    // ... Read the string.
                    response = content.ReadAsStringAsync().Result;
                }
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(Lang.Message("Nao_foi_possivel_resgatar_o_html_da_pagina_P0_Tempo_limite_esgotado", url), MessageBoxImagem.Aviso);
            }

            return response;
        }

        /// <summary>
        /// Starts a new search. The quantity comes from the selected combo item's text, the query
        /// and quantity are cached for later tab clicks, all tabs are reset, and only the active
        /// tab is fetched and bound.
        /// </summary>
        private void RealizarPesquisa(string textoPesquisado)
        {
            // The combo item's content must be numeric text; anything else makes Convert throw,
            // which the caller shows.
            int quantidade = Convert.ToInt32((this.cbQuantidade.SelectedItem as ComboBoxItem).Content.ToString());
            cachePesquisa = textoPesquisado;
            cacheQuantidade = quantidade;
            //Sempre zerar os contadores, para que a checagem se a lista é vazia da nova requisicao funcione
            LimparListasEContador();
            // Unbound first, so that binding the same list instance again afterwards refreshes the
            // view.
            lstView.ItemsSource = null;
            switch (tipoPesquisaAcionada)
            {
                case "btnTudo":
                    MontarRequisicaoTudo(quantidade, textoPesquisado);
                    lstView.ItemsSource = resultadosTudo;
                    break;

                case "btnImagens":
                    MontarRequisicaoImagens(quantidade, textoPesquisado);
                    lstView.ItemsSource = resultadosImagens;
                    break;

                case "btnVideos":
                    MontarRequisicaoVideos(quantidade, textoPesquisado);
                    lstView.ItemsSource = resultadosVideos;
                    break;

                case "btnNoticias":
                    MontarRequisicaoNoticias(quantidade, textoPesquisado);
                    lstView.ItemsSource = resultadosNoticias;
                    break;
            }
        }
        #endregion

        #region CONTROLES DA TELA

        /// <summary>
        /// Enter adds the typed domain to the filter; marking the key handled keeps it from
        /// reaching the dropdown.
        /// </summary>
        private void BtnFiltro_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return || e.Key == Key.Enter)
                {
                    btnAdicionarItemLista_Click(null, null);
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sends the selected hits to link analysis. It checks the license, finds the default item
        /// whose Provedor is Pesquisa Web, builds one entity for each hit that yields values, and
        /// inserts them with an empty link list. With no entities nothing happens; with no default
        /// item a message names the missing configuration.
        /// </summary>
        private void btnEnviarBoard_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos))
                {
                    return;
                }

                // Must be set before CriarListaDeObjetosWebResult and CriarEntidadePesquisaWeb
                // run, since the latter reads it.
                this.itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == "Pesquisa Web");

                using (new WaitCursor(TipoCursor.Pesquisa))
                {
                    if (this.itemPadrao != null)
                    {
                        List<Entidade> entidades = new List<Entidade>();
                        List<Ligacao> links = new List<Ligacao>();
                        List<WebResult> listaItensSelecionados = new List<WebResult>();

                        listaItensSelecionados = CriarListaDeObjetosWebResult();

                        foreach(var itemWeb in listaItensSelecionados)
                        {
                            var entidadeWebResult = CriarEntidadePesquisaWeb(itemWeb);

                            if (entidadeWebResult != null)
                            {
                                entidades.Add(entidadeWebResult);
                            }
                        }

                        //chamar aba
                        if (entidades.Count > 0)
                        {
                            // When this window was opened from a link-analysis window, the
                            // entities go into that board and this window closes with DialogResult
                            // true. Setting DialogResult throws unless this window was shown with
                            // ShowDialog, and the catch below reports that.
                            if (this.JanelaChamadora != null && this.JanelaChamadora is AnaliseDeVinculos)
                            {
                                // é este tipo especifico logo posso converter
                                var analiseArtefato = (this.JanelaChamadora as AnaliseDeVinculos);
                                // dados dentro do parametro
                                analiseArtefato.Board.InserirDados(entidades, links, false);
                                analiseArtefato.ColecaoDeItensAlterada();
                                // Já que ele chamou uma op, aguardou quer dizer que clicou no botao ok (e não cancelar) então fecha
                                this.DialogResult = true;
                                this.Close();
                                return;
                            }
                            else
                            {
                                // Otherwise a new link-analysis window opens, owned by the main
                                // window, and this window stays open.
                                var analiseArtefato = new AnaliseDeVinculos(entidades, links);
                                analiseArtefato.Owner = System.Windows.Application.Current.MainWindow;
                                analiseArtefato.Show();
                            }
                        }
                    }
                    else
                    {
                        CbMessageBox.Show(Lang.Message("Nao_foi_encontrada_uma_configuracao_p0_de_Itens_Padrao_no_Designer", Lang.Label("Pesquisa_Web")), Lang.Label("Pesquisa_Web"));
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Ignores empty text. Both branches run the search and clear cbSelectionChange; they
        /// differ only in whether the flag is cleared before or after the search, so a failing
        /// search leaves the flag set only in the second branch.
        /// </summary>
        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String textoPesquisado = txtPesquisarWeb.Text;

                if (string.IsNullOrEmpty(txtPesquisarWeb.Text))
                    return;

                if (cbSelectionChange == true && cachePesquisa == textoPesquisado)
                {
                    cbSelectionChange = false;
                    RealizarPesquisa(textoPesquisado);
                }
                else
                {
                    RealizarPesquisa(textoPesquisado);
                    cbSelectionChange = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Switches to the all-results tab by moving the underline and bold text to it. It then
        /// shows the cached list if contadorTudo marks it as fetched, or fetches it with the cached
        /// query and quantity.
        /// </summary>
        private void btnTudo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btnEscolhido = sender as Button;
                tipoPesquisaAcionada = "btnTudo";

                linhaTudo.Visibility = Visibility.Visible;
                linhaImg.Visibility = Visibility.Collapsed;
                linhaVideo.Visibility = Visibility.Collapsed;
                linhaNoticia.Visibility = Visibility.Collapsed;

                btnEscolhido.FontWeight = FontWeights.SemiBold;
                btnImagem.FontWeight = FontWeights.Normal;
                btnVideos.FontWeight = FontWeights.Normal;
                btnNoticias.FontWeight = FontWeights.Normal;

                lstView.ItemsSource = null;
                if (contadorTudo == 1)
                {
                    lstView.ItemsSource = resultadosTudo;
                }
                else
                {
                    // Before any search the cached quantity is 0 and the list is empty, so this
                    // returns without a request and binds an empty list.
                    MontarRequisicaoTudo(cacheQuantidade, cachePesquisa);
                    lstView.ItemsSource = resultadosTudo;
                }
                ResetarScrollViewer();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same switch for the image tab, which fetches with the cached query the first time it is
        /// opened after a search.
        /// </summary>
        private void btnImagens_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btnEscolhido = sender as Button;
                tipoPesquisaAcionada = "btnImagens";

                linhaTudo.Visibility = Visibility.Collapsed;
                linhaImg.Visibility = Visibility.Visible;
                linhaVideo.Visibility = Visibility.Collapsed;
                linhaNoticia.Visibility = Visibility.Collapsed;
                btnEscolhido.FontWeight = FontWeights.SemiBold;
                btnTudo.FontWeight = FontWeights.Normal;
                btnVideos.FontWeight = FontWeights.Normal;
                btnNoticias.FontWeight = FontWeights.Normal;

                lstView.ItemsSource = null;

                if (contadorImagem == 1)
                {
                    lstView.ItemsSource = resultadosImagens;
                }
                else
                {
                    MontarRequisicaoImagens(cacheQuantidade, cachePesquisa);
                    lstView.ItemsSource = resultadosImagens;
                }

                ResetarScrollViewer();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same switch for the video tab.
        /// </summary>
        private void btnVideos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btnEscolhido = sender as Button;
                tipoPesquisaAcionada = "btnVideos";

                linhaTudo.Visibility = Visibility.Collapsed;
                linhaImg.Visibility = Visibility.Collapsed;
                linhaVideo.Visibility = Visibility.Visible;
                linhaNoticia.Visibility = Visibility.Collapsed;
                btnEscolhido.FontWeight = FontWeights.SemiBold;
                btnTudo.FontWeight = FontWeights.Normal;
                btnImagem.FontWeight = FontWeights.Normal;
                btnNoticias.FontWeight = FontWeights.Normal;

                lstView.ItemsSource = null;
                if (contadorVideo == 1)
                {
                    lstView.ItemsSource = resultadosVideos;
                }
                else
                {
                    MontarRequisicaoVideos(cacheQuantidade, cachePesquisa);
                    lstView.ItemsSource = resultadosVideos;
                }

                ResetarScrollViewer();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same switch for the news tab.
        /// </summary>
        private void btnNoticias_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button btnEscolhido = sender as Button;
                tipoPesquisaAcionada = "btnNoticias";

                linhaTudo.Visibility = Visibility.Collapsed;
                linhaImg.Visibility = Visibility.Collapsed;
                linhaVideo.Visibility = Visibility.Collapsed;
                linhaNoticia.Visibility = Visibility.Visible;
                btnEscolhido.FontWeight = FontWeights.SemiBold;
                btnTudo.FontWeight = FontWeights.Normal;
                btnImagem.FontWeight = FontWeights.Normal;
                btnVideos.FontWeight = FontWeights.Normal;

                lstView.ItemsSource = null;
                if (contadorNoticia == 1)
                {
                    lstView.ItemsSource = resultadosNoticias;
                }
                else
                {
                    MontarRequisicaoNoticias(cacheQuantidade, cachePesquisa);
                    lstView.ItemsSource = resultadosNoticias;
                }
                ResetarScrollViewer();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Removes the domain at the grid's selected index, which matches listaDeDominios because
        /// the grid is bound to that list. Rebinding refreshes the grid, and the dropdown is
        /// reopened both after the edit and after an error.
        /// </summary>
        public void btnExcluirItemLista_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dgDominios.SelectedIndex >= 0)
                {
                    listaDeDominios.RemoveAt(dgDominios.SelectedIndex);
                    dgDominios.ItemsSource = null;
                    dgDominios.ItemsSource = listaDeDominios;
                    btnFiltro.IsDropDownOpen = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                btnFiltro.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// Adds the typed domain unless it is empty or already listed. The check is an exact,
        /// case-sensitive match, so a.com and A.com can both be added. The dropdown is reopened and
        /// focus returns to the field for the next entry.
        /// </summary>
        private void btnAdicionarItemLista_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtCampoDominio.Text != null && txtCampoDominio.Text != "")
                {
                    if (listaDeDominios.Contains(txtCampoDominio.Text))
                    {
                        CbMessageBox.Show(Lang.Message("O_Dominio_ja_existe"), MessageBoxImagem.Aviso);
                        btnFiltro.IsDropDownOpen = true;
                        txtCampoDominio.Focus();
                    }
                    else
                    {
                        listaDeDominios.Add(txtCampoDominio.Text);
                        dgDominios.ItemsSource = null;
                        dgDominios.ItemsSource = listaDeDominios;
                        // The grid is shown once it has an entry; removing the last entry does not
                        // hide it again.
                        dgDominios.Visibility = Visibility.Visible;
                        txtCampoDominio.Clear();
                        btnFiltro.IsDropDownOpen = true;
                        txtCampoDominio.Focus();
                    }
                }
                else
                {
                    btnFiltro.IsDropDownOpen = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                btnFiltro.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// Hides one part of the filter button's template, found by walking the visual tree: the
        /// first child, then the first child twice more, then the second child. Hidden keeps its
        /// layout space. If the first child is not a Grid nothing changes; other template shapes
        /// can make GetChild throw, and that is shown as an error.
        /// </summary>
        private void btnFiltro_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(btnFiltro) > 0)
                {
                    DependencyObject border = VisualTreeHelper.GetChild(btnFiltro, 0);
                    if (border is Grid)
                    {
                        DependencyObject contentPresenter = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(border, 0), 0), 1);
                        ((UIElement)contentPresenter).Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Builds the ribbon area from the tabs, the window colour, and the icon and background
        /// resources named by IconeJanela and Topo. It then focuses the search box and makes the
        /// all-results tab active; only the other three buttons' weights are set here.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.PreencherAbasERibbons();

                var area = new UCRibbonAreaAbas(this.abas);
                area.CorJanela = this.CorJanela;
                area.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
                area.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;

                this.borderTopo.Child = area;
                txtPesquisarWeb.Focus();
                tipoPesquisaAcionada = "btnTudo";
                btnNoticias.FontWeight = FontWeights.Normal;
                btnVideos.FontWeight = FontWeights.Normal;
                btnImagem.FontWeight = FontWeights.Normal;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Changing the quantity reruns the search at once when there is text, and flags the change
        /// for btnPesquisar_Click.
        /// </summary>
        private void cbQuantidade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtPesquisarWeb.Text))
            {
                cbSelectionChange = true;
                btnPesquisar_Click(null, null);
            }
        }
        /// <summary>
        /// Shows the number of selected items in the status bar, for example the localized label
        /// followed by 3, and clears the bar when nothing is selected.
        /// </summary>
        private void lstView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int tamListItens = lstView.SelectedItems.Count;
            this.lblStatus.Content = Lang.Label("Itens_Selecionados") + tamListItens;
            if (tamListItens == 0)
                this.lblStatus.Content = "";
        }
        #endregion
    }
}
