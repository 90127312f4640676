using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using _solrezo.Caseboard.Entities;
using Fizzler.Systems.HtmlAgilityPack;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Caseboard.Tests
{
    /// <summary>
    /// The social-network capture, the file search and the web-service search. Their parsing and searching
    /// live in UI classes the tests cannot load (UserProfileFacebookCapture, FileSearch, WebServiceHelper and
    /// AmbientePesquisaWebService), so each test drives the pieces those classes hand on to, in the order and with the
    /// arguments they pass: HtmlAgilityPack with the Fizzler stand-in's selection and the selectors the capture passes;
    /// the folder walk and content match FileSearch runs for PesquisaEmArquivos; the request WsRequisicao describes,
    /// answered by a server on 127.0.0.1, and the answer's items turned into entities through AtributoHelper.
    /// </summary>
    public class CaptureAndSearchTests
    {
        const string PaginaPerfil =
            "<html><body><div id=\"root\"><div><div><span><strong>João da Silva</strong></span>" +
            "<a href=\"/profile.php?v=info\">Sobre</a><a href=\"/messages/thread/100200300/?refid=17\">Mensagem</a></div></div>" +
            "<div id=\"basic-info\"><div><div>Informações básicas</div><div><div><table>" +
            "<tr><td>Gênero</td><td>Masculino</td></tr><tr><td>Idiomas</td><td>Português</td></tr></table></div></div></div></div>" +
            "<div id=\"contact-info\"><div><header>Contato</header><div>" +
            "<div><table><tr><td><span>E-mail</span></td><td>joao&#064;exemplo.org</td></tr></table></div>" +
            "<div><table><tr><td><span>Site</span></td><td><a href=\"#\">joao.example</a></td></tr></table></div>" +
            "<div><table><tr><td><span>Celular</span></td><td>+55 61 99999-0000</td></tr></table></div>" +
            "</div></div></div></div></body></html>";

        [Fact]
        public void CapturarDados_ParsesACapturedFacebookProfilePageIntoTheProfile()
        {
            string arquivo = Path.Combine(Path.GetTempPath(), "cbfb_" + Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(arquivo, PaginaPerfil, Encoding.UTF8);
            try
            {
                var pagina = new HtmlDocument();
                pagina.Load(arquivo, Encoding.UTF8);
                HtmlNode documento = pagina.DocumentNode;
                var perfil = new PerfilFacebook();

                // FacebookId: the first link under "#root div div a" of a known shape gives the id.
                perfil.IDFacebook = documento.QuerySelectorAll("#root div div a")
                    .Select(a => a.GetAttributeValue("href", ""))
                    .Where(href => href.StartsWith("/messages/"))
                    .Select(href => Regex.Match(href, @"/thread/(\d+)").Groups[1].Value).FirstOrDefault();
                // GetNome.
                perfil.Nome = HttpUtility.HtmlDecode(documento.QuerySelector("#root>div>div span strong").InnerText);

                // GetInformacoesBasicas: the last block's rows, matched by their label.
                foreach (HtmlNode linha in documento.QuerySelectorAll("#basic-info>div>div").Last().QuerySelectorAll("div>table>tr"))
                {
                    string rotulo = HttpUtility.HtmlDecode(linha.InnerText).ToLower();
                    if (rotulo.Contains("gênero")) perfil.Genero = linha.QuerySelectorAll("td").Last().InnerText;
                    else if (rotulo.Contains("idiomas")) perfil.Idiomas = linha.QuerySelectorAll("td").Last().InnerText;
                }

                // GetInformacoesDeContato: label in the row's last span, value in its last link or else its last cell.
                perfil.Sites = "";
                foreach (HtmlNode linha in documento.QuerySelector("#contact-info>div").LastChild.ChildNodes)
                {
                    var links = linha.QuerySelectorAll("a").ToList();
                    string rotulo = linha.QuerySelectorAll("tr td span").Last().InnerText.ToLower();
                    string valor = links.Count == 0 ? linha.QuerySelectorAll("tr td").Last().InnerText : links.Last().InnerText;
                    if (rotulo == "e-mail") perfil.Email = valor.Replace(";", "").Replace("&#064", "@");
                    else if (rotulo == "site") perfil.Sites += ", " + valor;
                    else if (rotulo.Contains("cell") || rotulo == "celular") perfil.Telefone = valor;
                }
                perfil.Sites = perfil.Sites.Substring(1);

                Assert.Equal("100200300", perfil.IDFacebook);
                Assert.Equal("João da Silva", perfil.Nome);
                Assert.Equal("Masculino", perfil.Genero);
                Assert.Equal("Português", perfil.Idiomas);
                Assert.Equal("joao@exemplo.org", perfil.Email);
                Assert.Equal(" joao.example", perfil.Sites);
                Assert.Equal("+55 61 99999-0000", perfil.Telefone);
            }
            finally
            {
                File.Delete(arquivo);
            }
        }

        /// <summary>FileSearch.SearchDir as PesquisaEmArquivos starts it: the name pattern in each folder, then the subfolders.</summary>
        static List<string> Procurar(string pasta, string padrao, string texto)
        {
            var achados = Directory.GetFiles(pasta, padrao)
                .Where(f => texto == "" || File.ReadAllText(f).IndexOf(texto, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            foreach (string sub in Directory.GetDirectories(pasta))
                achados.AddRange(Procurar(sub, padrao, texto));
            return achados.Select(Path.GetFileName).OrderBy(n => n).ToList();
        }

        [Fact]
        public void PesquisaEmArquivos_FindsTheTermInTheContentAndInTheNames()
        {
            string pasta = Path.Combine(Path.GetTempPath(), "cbpa_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(pasta, "sub"));
            try
            {
                File.WriteAllText(Path.Combine(pasta, "relatorio.txt"), "pagamento de PROPINA ao fiscal");
                File.WriteAllText(Path.Combine(pasta, "notas.txt"), "nada a declarar");
                File.WriteAllText(Path.Combine(pasta, "sub", "conversa.log"), "a propina sai amanha");

                // Content search (CriarThreadConteudoArquivo): every file, the typed text, not case-sensitive, subfolders.
                Assert.Equal(new[] { "conversa.log", "relatorio.txt" }, Procurar(pasta, "*", "propina"));
                // Name search (CriarThreadNomeArquivo) with extension "txt": "*" + text + "*" + extension, no text.
                Assert.Equal(new[] { "relatorio.txt" }, Procurar(pasta, "*" + "rel" + "*" + "txt", ""));
            }
            finally
            {
                Directory.Delete(pasta, true);
            }
        }

        static int PortaLivre()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return porta;
        }

        [Fact]
        public async Task PesquisaWebServicesMain_TurnsTheServiceAnswerIntoEntities()
        {
            int porta = PortaLivre();
            using var servidor = new HttpListener();
            servidor.Prefixes.Add($"http://127.0.0.1:{porta}/");
            servidor.Start();
            string pedido = null;
            Task resposta = Task.Run(async () =>
            {
                HttpListenerContext ctx = await servidor.GetContextAsync();
                pedido = ctx.Request.Url.PathAndQuery + " " + ctx.Request.Headers["Authorization"];
                byte[] corpo = Encoding.UTF8.GetBytes("[{\"nome\":\"Ana\",\"cpf\":\"111\"},{\"nome\":\"Bia\",\"cpf\":\"\"}]");
                ctx.Response.ContentType = "application/json";
                await ctx.Response.OutputStream.WriteAsync(corpo);
                ctx.Response.Close();
            });
            try
            {
                var requisicao = new WsRequisicao { Url = $"http://127.0.0.1:{porta}/pessoas/{{uf}}", Verbo = "GET", Autorization = 2, Token = "t0k" };
                requisicao.UrlParams.Add(new ChaveValor { Chave = "uf", Valor = "DF" });
                requisicao.Params.Add(new ChaveValor { Chave = "nome", Valor = "a" });
                requisicao.ValidarConstrucaoDaRequisicao();

                // WebServiceHelper.RealizarRequestRestSoap: placeholders, query string, bearer token.
                string url = requisicao.UrlParams.Aggregate(requisicao.Url, (u, p) => u.Replace("{" + p.Chave + "}", p.Valor))
                    + "?" + string.Join("&", requisicao.Params.Select(p => p.Chave + "=" + p.Valor));
                var mensagem = new HttpRequestMessage(HttpMethod.Get, url);
                mensagem.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", requisicao.Token);
                using var cliente = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                string texto = (await (await cliente.SendAsync(mensagem)).Content.ReadAsStringAsync()).Trim();
                await resposta.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Equal("/pessoas/DF?nome=a Bearer t0k", pedido);

                // MostrarResultadoDePesquisaRest: a bare array is wrapped under "Root".
                JObject json = JObject.Parse(texto.StartsWith("[") ? "{'Root':" + texto + "}" : texto);

                // The bind of the board's Pessoa to the "Root" array: one entity per item, each bound column read from it.
                var pessoa = new EntidadeModelo { NomeTabelaBanco = "pessoa", Icones = { "pessoa" } };
                foreach (string nome in new[] { "nome", "cpf" })
                {
                    var atributo = new AtributoModelo { Tipo = TipoDeDado.Texto, Tamanho = 100, Visivel = true, Discriminador = nome == "cpf" };
                    atributo.SetNome(nome);
                    pessoa.Atributos.Add(atributo);
                }
                pessoa.SetNome("Pessoa");
                var bind = new BindsWebService { TagSelecionada = "Root", TagPai = "Root" };
                bind.BindAtributos.Add(new BindAtributoWebService { NomeAtributo = "nome", NomeColunaFonteDeDados = "nome", FormatoData = "" });
                bind.BindAtributos.Add(new BindAtributoWebService { NomeAtributo = "cpf", NomeColunaFonteDeDados = "cpf", FormatoData = "" });

                var entidades = new List<Entidade>();
                foreach (JObject item in json[bind.TagSelecionada])
                {
                    var entidade = new Entidade(pessoa, 1, "pessoa");
                    JObject j = entidade.GetJAtributos();
                    var parametros = new AtributoHelperSetParametros { GerarHash = false, MascaraCustomizada = "" };
                    int achados = 0;
                    foreach (BindAtributoWebService b in bind.BindAtributos)
                    {
                        string valor = item[b.NomeColunaFonteDeDados]?.ToString();
                        if (string.IsNullOrWhiteSpace(valor)) continue;
                        parametros.AtributoModelo = pessoa.Atributos.Single(a => a.Nome == b.NomeAtributo);
                        parametros.ValorAtributo = valor;
                        AtributoHelper.SetValorAtributo(j, parametros);
                        achados++;
                    }
                    AtributoHelper.SetHashDiscriminadores(j, new AtributoHelperGetParametros { RetornarComoString = true, NomeObjeto = pessoa.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade) });
                    entidade.SetJAtributos(j, true);
                    if (achados > 0) entidades.Add(entidade);
                }

                string Valor(Entidade e, string nome) => AtributoHelper.GetValorAtributo(e.GetJAtributos(), new AtributoHelperGetParametros { AtributoModelo = pessoa.Atributos.Single(a => a.Nome == nome), RetornarComoString = true })?.ToString();
                Assert.Equal(new[] { "Ana", "Bia" }, entidades.Select(e => Valor(e, "nome")));
                Assert.Equal(new[] { "111", "" }, entidades.Select(e => Valor(e, "cpf")));
                Assert.NotEqual(entidades[0].HashDiscriminadores, entidades[1].HashDiscriminadores);
            }
            finally
            {
                servidor.Stop();
            }
        }

        [Fact]
        public void PesquisaWebServicesMain_RefusesARequestWhoseUrlNamesAnUnmappedParameter()
        {
            var requisicao = new WsRequisicao { Url = "http://127.0.0.1:1/pessoas/{uf}" };
            Assert.ThrowsAny<Exception>(() => requisicao.ValidarConstrucaoDaRequisicao());
        }
    }
}
