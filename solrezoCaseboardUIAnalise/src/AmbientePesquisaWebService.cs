/*
 * Runs searches against configured REST and SOAP web services and turns their responses into board
 * entities and links. CarregarServicos loads and decrypts the user's service files and the public
 * ones into WebServices. The UI then selects requests, PrepararParametros copies the typed values
 * into each marked request, and ExecutarPesquisa sends them. Each response becomes a JObject, and
 * when the request has binds, a recursive walk matches JSON tag names and parent tags against
 * those binds, building entities with MontarEntidade and links with MontarLigacao. The walk shares
 * state through fields (bindsDaRequisicao, jResposta, entidadeTemp, ligacaoTemp and the two
 * attribute parameter objects), so only one response can be processed at a time.
 */
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Acts as a bindable view model: the list and the two selection properties raise
    /// PropertyChanged so WPF bindings refresh when they are replaced.
    /// </summary>
    public class AmbientePesquisaWebService : INotifyPropertyChanged
    {
        /// <summary>
        /// Entities built from every response of the current search. ExecutarPesquisa clears this
        /// list at its start, and the builders fill it through
        /// EntidadeHelper.AdicionarEntidadeNaLista, whose returned entity replaces the local one at
        /// every call site.
        /// </summary>
        List<Entidade> entidades = new List<Entidade>();
        /// <summary>
        /// Links built during the current search. ExecutarPesquisa clears the list, and links are
        /// added only through LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes at the end of
        /// CriarRelacaoDaEntidadeComBindDeLigacaoWebService.
        /// </summary>
        List<Ligacao> ligacoes = new List<Ligacao>();
        Dictionary<Entidade, List<BindsWebService>> dictionaryA = new Dictionary<Entidade, List<BindsWebService>>();
        Dictionary<Entidade, List<BindsWebService>> dictionaryB = new Dictionary<Entidade, List<BindsWebService>>();
        /// <summary>
        /// Reused parameter objects. Each MontarEntidade or MontarLigacao call overwrites their
        /// properties before every helper call, so their contents are meaningful only during that
        /// call and must not be read elsewhere.
        /// </summary>
        private AtributoHelperSetParametros parametrosSet { get; set; } = new AtributoHelperSetParametros();
        private AtributoHelperGetParametros parametrosGet { get; set; } = new AtributoHelperGetParametros();
        /// <summary>
        /// The parsed response currently being bound.
        /// CriarRelacaoDaEntidadeComBindDeLigacaoWebService searches this whole tree, not just the
        /// current node, when the other end of a link or the link's own values lie elsewhere.
        /// </summary>
        private JObject jResposta;
        /// <summary>
        /// Binds of the request being walked. RetornarJtokenEncontrado sets this field, and every
        /// matching and building step below reads it, so the field must be set before any of them
        /// runs.
        /// </summary>
        List<BindsWebService> bindsDaRequisicao;
        List<Entidade> entidadesTemp = new List<Entidade>();

        /// <summary>
        /// Handoff slots between builders and searches. MontarEntidade leaves its last kept entity
        /// in entidadeTemp, and CriarRelacaoDaEntidadeComBindDeLigacaoWebService creates
        /// ligacaoTemp before the searches fill its attributes. Both slots are reset after each
        /// link and at the start of each response.
        /// </summary>
        private Ligacao ligacaoTemp { get; set; }
        private Entidade entidadeTemp { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Lista de WebServices

        ObservableCollection<ItemWebService> _webservices;
        /// <summary>
        /// CarregarListaDeRequisicoes replaces this collection as a whole. It stays null until
        /// CarregarServicos has run, and RequisicoesMarcadas, GetNomeDoServico and
        /// PrepararParametros all need it set.
        /// </summary>
        public ObservableCollection<ItemWebService> WebServices
        {
            get => _webservices;
            set
            {
                _webservices = value;
                NotifyPropertyChanged("WebServices");
            }
        }
        #endregion

        #region Serviço Selecionado

        WebService _servicoSelecionado;
        public WebService ServicoSelecionado
        {
            get => _servicoSelecionado;
            set
            {
                _servicoSelecionado = value;
                NotifyPropertyChanged("ServicoSelecionado");
            }
        }
        #endregion

        #region Requisição Selecionada

        ItemRequisicao _requisicaoSelecionada;
        public ItemRequisicao RequisicaoSelecionada
        {
            get => _requisicaoSelecionada;
            set
            {
                _requisicaoSelecionada = value;
                NotifyPropertyChanged("RequisicaoSelecionada");
            }
        }
        #endregion

        #region Lista de requisições Marcadas

        public IEnumerable<WsRequisicao> RequisicoesMarcadas
        {
            get
            {
                // The query is deferred, so each enumeration reads the Selecionado flags as they
                // are at that moment. Flags changed between PrepararParametros and
                // ExecutarPesquisa therefore change which requests are sent.
                var requisicoesMarcadas = WebServices.SelectMany(x => x.ListaRequisicoes).Where(x => x.Selecionado).Select(x => x.Requisicao);
                return requisicoesMarcadas;
            }
        }
        #endregion

        #region Método Serialização

        /// <summary>
        /// Returns the field lists themselves, not copies, so the next ExecutarPesquisa clears the
        /// lists a caller is holding.
        /// </summary>
        public (List<Entidade>, List<Ligacao>) GetListaDeObjetosCaseboard()
        {
            return (entidades, ligacoes);
        }
        #endregion

        #region Métodos


        /// <summary>
        /// Gathers the user's own service files and the public ones into a single list and hands it
        /// to CarregarListaDeRequisicoes. A service returned by both queries appears twice in that
        /// list.
        /// </summary>
        public void CarregarServicos()
        {
            List<ArquivoCaseboard> listaArquivosWebServices = new List<ArquivoCaseboard>();
            var listaServicos = WebServicesBO.GetWebServicesDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
            foreach (var servico in listaServicos)
            {
                // Wraps each service record as an ArquivoCaseboard with the web-service
                // configuration type and the shared icon resource. ArquivoOriginal keeps the
                // record itself, and ArquivoBinario carries the encrypted content read later.
                ArquivoCaseboard arquivo = new ArquivoCaseboard
                {
                    ID = servico.ID,
                    IDPasta = servico.IDPasta,
                    IDUsuarioCriacao = servico.IDUsuarioCriacao,
                    NomeUsuarioCriacao = servico.NomeUsuarioCriacao,
                    NomeArquivo = servico.NomeArquivo,
                    Tipo = Ferramenta.ConfiguracaoWebService,
                    Publico = servico.Publico,
                    Editavel = servico.Editavel,
                    ArquivoBinario = servico.ArquivoBinario,
                    DataCriacao = servico.DataCriacao,
                    DataUltimaAlteracao = servico.DataUltimaAlteracao,
                    ArquivoOriginal = servico,
                    Icone = Application.Current.Resources["Config_IntegracaoWebServices_Cor"] as ImageSource
                };

                listaArquivosWebServices.Add(arquivo);
            }

            var webServicesPublicos = WebServicesBO.GetWebServicesPublicas(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
            foreach (var servico in webServicesPublicos)
            {
                // Built like the user's own files, except that NomeUsuarioCriacao is not copied
                // for public services.
                ArquivoCaseboard arquivo = new ArquivoCaseboard
                {
                    ID = servico.ID,
                    IDPasta = servico.IDPasta,
                    IDUsuarioCriacao = servico.IDUsuarioCriacao,
                    NomeArquivo = servico.NomeArquivo,
                    Tipo = Ferramenta.ConfiguracaoWebService,
                    Publico = servico.Publico,
                    Editavel = servico.Editavel,
                    ArquivoBinario = servico.ArquivoBinario,
                    DataCriacao = servico.DataCriacao,
                    DataUltimaAlteracao = servico.DataUltimaAlteracao,
                    ArquivoOriginal = servico,
                    Icone = Application.Current.Resources["Config_IntegracaoWebServices_Cor"] as ImageSource
                };

                listaArquivosWebServices.Add(arquivo);
            }

            // An empty combined list throws an exception with a localized message, and WebServices
            // is left as it was.
            if (!listaArquivosWebServices.Any())
                throw new Exception(Languages.Lang.Message("Nenhum_arquivo_de_Configuracao_Web_Services_encontrado"));

            CarregarListaDeRequisicoes(listaArquivosWebServices);
        }

        /// <summary>
        /// Bind os arquivos de Web Services com as listas da interface.
        /// </summary>
        /// <param name="arquivosRequisicao"></param>
        private void CarregarListaDeRequisicoes(List<ArquivoCaseboard> arquivosRequisicao)
        {
            //crio uma coleção de webservices a ser apresentada na tela
            WebServices = new ObservableCollection<ItemWebService>();
            // All services from all files are collected here before sorting, so the alphabetical
            // order spans every file.
            List<WebService> servicosWeb = new List<WebService>();

            //crio um board temporário para salvar os atributos das entidades
            Board board = new Board();

            //percorro a lista de requisições e desserializo uma a uma
            foreach (var req in arquivosRequisicao)
            {
                // Each stored file is encrypted text read as UTF-8. After Crypto4sec.Decifrar with
                // the fixed key, the text must be JSON; otherwise JObject.Parse throws and loading
                // stops at that file.
                JObject jServicosWebs = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(req.ArquivoBinario), "<SENHA_ARQUIVOS_WEB_SERVICES>"));
                // DesserializarWebServices appends this file's services to servicosWeb, and the
                // temporary board only receives the entity attributes read along the way.
                Serializador.DesserializarWebServices(servicosWeb, jServicosWebs, board);
            }

            //ordeno o nome dos serviços por ordem alfabética e adiciono a lista a ser exibida na tela
            foreach (var webService in servicosWeb.OrderBy(obj => obj.Nome))
            {
                //Coloco apenas serviços que possuam requisições
                if (webService.Requisicoes.Any())
                    WebServices.Add(new ItemWebService(webService));
            }
        }

        /// <summary>
        /// Fecha o painel de requisições e abre o painel de parâmetros da requisição.
        /// </summary>
        /// <param name="itemSelecionado">O item do ListView selecionado.</param>
        internal void CarregarCamposDaRequisicao(object itemSelecionado)
        {
            // A null selection or a service header clears the request panel. Any other item is
            // cast with as, so an object of an unexpected type also ends with a null selection.
            if (itemSelecionado == null)
            {
                LimparSelecaoDeRequisicao();
            }
            else if (itemSelecionado is ItemWebService)
            {
                LimparSelecaoDeRequisicao();
            }
            else
            {
                RequisicaoSelecionada = itemSelecionado as ItemRequisicao;
            }
        }

        private void LimparSelecaoDeRequisicao()
        {
            RequisicaoSelecionada = null;
        }

        /// <summary>
        /// Sends every marked request in turn, awaiting each one before the next, and builds board
        /// objects from each response. PrepararParametros must run first so the requests carry the
        /// values the user entered. Entities and links from all requests accumulate in the same two
        /// lists.
        /// </summary>
        internal async Task ExecutarPesquisa()        {
            // Starts from an empty object, so nothing from the previous search stays in jResposta.
            jResposta = new JObject();
            // Clearing the lists here makes each search replace the previous results rather than
            // add to them.
            this.entidades.Clear();
            this.ligacoes.Clear();

            foreach (var requisicao in RequisicoesMarcadas)
            {
                var v = await WebServiceHelper.RealizarRequestRestSoap(requisicao, "", "");
                // The response format is chosen from its first character. Any other response
                // clears jResposta.
                if (v.StartsWith("{") || v.StartsWith("["))
                    jResposta = this.MostrarResultadoDePesquisaRest(v);
                else if (v.StartsWith("<"))
                    jResposta = this.MostrarResultadoDePesquisaSoap(v);
                else
                    jResposta = null;

                if (jResposta != null)
                {
                    // The normalized response is copied to the clipboard as indented JSON, once
                    // for every request that produced one.
                    Clipboard.SetText(jResposta.ToString());
                    this.entidadesTemp.Clear();

                    if (requisicao.BindsWs.Count > 0)
                        this.MontarEntidadesLigacoes(requisicao, this.jResposta, GetNomeDoServico(requisicao));
                }
            }
        }

        /// <summary>
        /// Retorna o nome do serviço que a requisição pertence.
        /// </summary>
        /// <param name="requisicao"></param>
        /// <returns></returns>
        private string GetNomeDoServico(WsRequisicao requisicao)
        {
            // Finds the first listed service that owns a request with the same IdRequisicao and
            // returns its name. That name becomes the Origem attribute of every object built from
            // the response.
            return WebServices.FirstOrDefault(x => x.ListaRequisicoes.Any(a => a.Requisicao.IdRequisicao == requisicao.IdRequisicao)).Nome;
        }

        /// <summary>
        /// Copies the values typed by the user into every marked request. For each section entry
        /// flagged ItemDePesquisa, the value comes from the item's Chaves entry with the same
        /// section type and key. A blank value throws a localized exception naming the key and the
        /// request, so processing stops at the first missing value.
        /// </summary>
        internal void PrepararParametros()
        {
            foreach (var webServices in WebServices)
            {
                foreach (var itemRequisicao in webServices.ListaRequisicoes.Where(x => x.Selecionado))
                {
                    var request = itemRequisicao.Requisicao;
                    var listaDeChaves = Enumerable.Empty<ItemChaveValor>();

                    if (request.UrlParams.Any())
                    {
                        // listaDeChaves is lazy and is reassigned for each section, so the lookups
                        // below see only keys of that section's type.
                        listaDeChaves = itemRequisicao.Chaves.Where(x => x.Tipo == TipoDeChave.UrlParams);

                        foreach (var chaveValor in request.UrlParams.Where(x => x.ItemDePesquisa))
                        {
                            // Example: a UrlParams entry with key cpf takes the Valor of the
                            // item's UrlParams key named cpf. Entries not flagged as search items
                            // keep their stored values.
                            chaveValor.Valor = listaDeChaves.FirstOrDefault(x => x.ChaveValor.Chave == chaveValor.Chave).ChaveValor.Valor;
                            if (string.IsNullOrWhiteSpace(chaveValor.Valor))
                                throw new Exception(Languages.Lang.Message("O_parametro_p0_da_requisicao_p1_deve_ser_preenchido_para_realizar_a_consulta", chaveValor.Chave, request.Nome));
                        }
                    }

                    if (request.Params.Any())
                    {
                        listaDeChaves = itemRequisicao.Chaves.Where(x => x.Tipo == TipoDeChave.Params);

                        foreach (var chaveValor in itemRequisicao.Requisicao.Params.Where(x => x.ItemDePesquisa))
                        {
                            chaveValor.Valor = listaDeChaves.FirstOrDefault(x => x.ChaveValor.Chave == chaveValor.Chave).ChaveValor.Valor;
                            if (string.IsNullOrWhiteSpace(chaveValor.Valor))
                                throw new Exception(Languages.Lang.Message("O_parametro_p0_da_requisicao_p1_deve_ser_preenchido_para_realizar_a_consulta", chaveValor.Chave, request.Nome));
                        }
                    }

                    //prenche tipo de autenticação
                    switch (request.Autorization)
                    {
                        case AutorizationType.ApiKey:
                            // ApiKey values are copied only when the request flags its key as a
                            // search item. Both the key name and its value come from the
                            // ChaveApiKey and ValorApiKey entries.
                            if (request.ApiKey != null && request.ApiKey.ItemDePesquisa)
                            {
                                var chave = itemRequisicao.Chaves.FirstOrDefault(x => x.Tipo == TipoDeChave.ChaveApiKey).ChaveValor;
                                var valor = itemRequisicao.Chaves.FirstOrDefault(x => x.Tipo == TipoDeChave.ValorApiKey).ChaveValor;
                                request.ApiKey.Chave = chave.Valor;
                                request.ApiKey.Valor = valor.Valor;
                            }
                            break;
                        case AutorizationType.Bearer:
                            // The token is replaced only when the request already holds a
                            // non-empty token flagged as a search item.
                            if (!string.IsNullOrEmpty(request.Token) && request.TokenItemDePesquisa)
                            {
                                var token = itemRequisicao.Chaves.FirstOrDefault(x => x.Tipo == TipoDeChave.Token).ChaveValor;
                                request.Token = token.Valor;
                            }
                            break;
                        case AutorizationType.BasicAuth:
                            // Basic authentication reuses the ChaveApiKey and ValorApiKey entries
                            // for user and password. Unlike the other cases, there is no
                            // search-item flag to check here.
                            if (request.BasicAuth != null)
                            {
                                var chave = itemRequisicao.Chaves.FirstOrDefault(x => x.Tipo == TipoDeChave.ChaveApiKey).ChaveValor;
                                var senha = itemRequisicao.Chaves.FirstOrDefault(x => x.Tipo == TipoDeChave.ValorApiKey).ChaveValor;
                                request.BasicAuth.Chave = chave.Valor;
                                request.BasicAuth.Valor = senha.Valor;
                            }
                            break;
                    }

                    if (request.Headers.Any())
                    {
                        listaDeChaves = itemRequisicao.Chaves.Where(x => x.Tipo == TipoDeChave.Header);

                        foreach (var chaveValor in itemRequisicao.Requisicao.Headers.Where(x => x.ItemDePesquisa))
                        {
                            chaveValor.Valor = listaDeChaves.FirstOrDefault(x => x.ChaveValor.Chave == chaveValor.Chave).ChaveValor.Valor;
                            if (string.IsNullOrWhiteSpace(chaveValor.Valor))
                                throw new Exception(Languages.Lang.Message("O_parametro_p0_da_requisicao_p1_deve_ser_preenchido_para_realizar_a_consulta", chaveValor.Chave, request.Nome));
                        }
                    }

                    // FormData and Body are flags on the request; their entries are filled only
                    // when the flag is set.
                    if (request.FormData)
                    {
                        listaDeChaves = itemRequisicao.Chaves.Where(x => x.Tipo == TipoDeChave.FormData);

                        foreach (var chaveValor in itemRequisicao.Requisicao.FormDatas.Where(x => x.ItemDePesquisa))
                        {
                            chaveValor.Valor = listaDeChaves.FirstOrDefault(x => x.ChaveValor.Chave == chaveValor.Chave).ChaveValor.Valor;
                            if (string.IsNullOrWhiteSpace(chaveValor.Valor))
                                throw new Exception(Languages.Lang.Message("O_parametro_p0_da_requisicao_p1_deve_ser_preenchido_para_realizar_a_consulta", chaveValor.Chave, request.Nome));
                        }
                    }

                    if (request.Body)
                    {
                        listaDeChaves = itemRequisicao.Chaves.Where(x => x.Tipo == TipoDeChave.Body);
                        if (request.BodyRawItemDePesquisa)
                        {
                            // A raw body takes the first Body entry. A missing entry throws with
                            // the request name, and a blank value throws the same localized
                            // message as the other sections.
                            var chaveValor = listaDeChaves.FirstOrDefault()?.ChaveValor;
                            if (chaveValor == null)
                                throw new Exception(@$"Parâmetro body está nulo.
Chave:{chaveValor?.Chave}
Nome da requisição:{request.Nome}");

                            request.BodyRaw = chaveValor.Valor;
                            if (string.IsNullOrWhiteSpace(request.BodyRaw))
                                throw new Exception(Languages.Lang.Message("O_parametro_p0_da_requisicao_p1_deve_ser_preenchido_para_realizar_a_consulta", chaveValor.Chave, request.Nome));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the REST response as a JObject. A top-level array is wrapped in an object under
        /// the key Root, because JObject.Parse accepts only objects, and Json.NET accepts the
        /// single quotes. Example: [1,2] becomes {'Root':[1,2]}, so the walk sees one root property
        /// named Root. Wrapping happens only when the text both starts with [ and ends with ].
        /// </summary>
        private JObject MostrarResultadoDePesquisaRest(string jsResultado)
        {
            //Verifica se a resposta vem sem o objeto, contendo apenas um array de JSON.
            if (jsResultado.StartsWith('[') && jsResultado.EndsWith(']'))
            {
                jsResultado = "{'Root':" + jsResultado;
                jsResultado += "}";
            }

            JObject jResposta = JObject.Parse(jsResultado);
            if (jResposta == null)
            {
                return null;
            }

            return jResposta;
        }

        /// <summary>
        /// Turns a SOAP response into a JObject. The text is cleaned into one XML document and
        /// converted with JsonConvert.SerializeXmlNode, so bind tags are later matched against
        /// element names.
        /// </summary>
        private JObject MostrarResultadoDePesquisaSoap(string soapResult)
        {
            if (soapResult.Contains("&lt;"))
            {
                // Some SOAP services return the payload as escaped XML inside the envelope. This
                // keeps only the text from the first "&lt;" to the end of the last "&gt;". The +4
                // is the length of "&gt;", so that closing entity is kept.
                soapResult = soapResult?.Substring(soapResult.IndexOf("&lt;"));
                soapResult = soapResult.Substring(0, soapResult.LastIndexOf("&gt;") + 4);
            }

            // Unescapes the entities, removes CRLF line breaks and removes two exact spellings of
            // the XML declaration, so an escaped payload loads as ordinary elements.
            soapResult = soapResult.Replace("&lt;", "<").Replace("&gt;", ">").Replace("\r\n", "").Replace("<?xml version='1.0' encoding='UTF-8'?>", "");
            soapResult = soapResult.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
            // Collapses gaps of exactly two or four spaces between tags. Other whitespace-only
            // text between elements is dropped on load because PreserveWhitespace is false.
            soapResult = soapResult.Replace(">  <", "><");
            soapResult = soapResult.Replace(">    <", "><");

            if (soapResult.Contains("<?xml"))
            {
                // A declaration with any other spelling is removed by cutting everything up to the
                // first ?>. The second Substring skips those two characters.
                soapResult = soapResult.Substring(soapResult.IndexOf("?>")).Substring(2);
            }
            // A null XmlResolver keeps the document from resolving external resources while it
            // loads.
            XmlDocument doc = new XmlDocument() { PreserveWhitespace = false, XmlResolver = null };
            doc.LoadXml(soapResult);
            // SerializeXmlNode maps elements to properties, keeps namespace prefixes in the names,
            // prefixes attributes with @ and turns repeated sibling elements into arrays. Binds
            // therefore match these JSON names.
            JObject jResposta = JObject.Parse(JsonConvert.SerializeXmlNode(doc));

            if (jResposta == null)
            {
                return null;
            }

            return jResposta;
        }

        /// <summary>
        /// Entry point for building board objects from one parsed response. An empty object yields
        /// nothing. The temps are reset so nothing from the previous response leaks into this one.
        /// An exception from the walk stops it: the stack trace goes to the clipboard and the
        /// localized message to a box, while objects already built stay in the lists.
        /// </summary>
        private void MontarEntidadesLigacoes(WsRequisicao requisicaoRecebida, JObject jsResultado, string nomeServico)
        {
            try
            {
                if (jsResultado.Children().Count() == 0) return;

                this.dictionaryA.Clear();
                this.dictionaryB.Clear();

                this.ligacaoTemp = null;
                this.entidadeTemp = null;

                //Caso seja um JSON, inicia a verificação da existência dos binds
                this.RetornarJtokenEncontrado(jsResultado, requisicaoRecebida.BindsWs, nomeServico);
            }
            catch (Exception ex)
            {
                Clipboard.SetText(ex.StackTrace);
                CbMessageBox.Show(Languages.Lang.Message("Erro_ao_montar_Entidades/Ligacoes_da_requisicao") + "\n" + ex.Message, MessageBoxImagem.Erro);
            }
        }

        #region Core de busca por tags

        /// <summary>
        /// Responsável por varrer o objeto JSON, buscando as tags selecionadas pelo usuário.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="binds"></param>
        private void RetornarJtokenEncontrado(JObject json, List<BindsWebService> binds, string nomeServico)
        {
            // Stores the binds in a field so the recursive methods can read them without passing
            // them along.
            this.bindsDaRequisicao = null;
            this.bindsDaRequisicao = binds;

            // Each root property starts a walk in search mode, that is, with no bind yet chosen.
            foreach (JProperty rootProperty in json.Properties())
            {
                TokenNodesProperty(rootProperty, rootProperty.Value, rootProperty.Name, nomeServico);
            }
        }

        /// <summary>
        /// Search-mode walk of an object: every property is checked against the binds. When index
        /// is given, it is the position of the enclosing array item, and it is passed on to the
        /// builders.
        /// </summary>
        private void ObjectNodes(JObject jObjeto, string name, string nomeServico, int? index = null)
        {
            foreach (JProperty property in jObjeto.Properties())
            {
                TokenNodesProperty(property, property.Value, property.Name, nomeServico, index);
            }
        }

        /// <summary>
        /// Bind-mode walk: the bind chosen higher up is carried down to every nested object and
        /// array.
        /// </summary>
        private void ObjectNodes(JObject jObjeto, string name, BindsWebService bindObjeto, string nomeServico)
        {
            foreach (JProperty property in jObjeto.Properties())
            {
                TokenNodesProperty(property, property.Value, property.Name, bindObjeto, nomeServico);
            }
        }

        /// <summary>
        /// Passes each item together with its position; later link searches use that position to
        /// stay on the same item.
        /// </summary>
        private void ArrayNodes(JArray array, string name, string nomeServico)
        {
            for (int i = 0; i < array.Count; i++)
            {
                TokenNodesJtoken(array[i], i, name, nomeServico);
            }
        }

        /// <summary>
        /// In bind mode, items are named by their position, such as [0], instead of by the array's
        /// name.
        /// </summary>
        private void ArrayNodes(JArray array, string name, BindsWebService bindObjeto, string nomeServico)
        {
            for (int i = 0; i < array.Count; i++)
            {
                TokenNodesJtoken(array[i], $"[{i}]", bindObjeto, nomeServico);
            }
        }

        private void TokenNodesProperty(JProperty property, JToken token, string name, string nomeServico, int? index = null)
        {
            if (token is JArray array)
            {
                // nomePai is the name of the property that holds the object containing this array.
                // Ancestors lists the nearest first, so item 0 is the containing object and item 1
                // is its property. A property directly on the root has only the root as ancestor
                // and gets Root. Example: in {"dados":{"pessoas":[...]}} the array pessoas gets
                // dados. When item 1 is an array, the as cast yields null.
                string nomePai = property.Ancestors().Count() == 1 ? "Root" : (property.Ancestors().ToList()[1] as JProperty)?.Name;

                List<BindsWebService> list = null;
                // With no parent name, binds match on the tag alone; otherwise both the tag and
                // the parent tag must match. Only entity binds start a build here, and link binds
                // are reached through their entities.
                if (string.IsNullOrEmpty(nomePai))
                    list = bindsDaRequisicao.Where(x => x.TagSelecionada == name && x.ObjetoBoard is EntidadeVisual).ToList();
                else
                    list = bindsDaRequisicao.Where(x => x.TagSelecionada == name && x.TagPai == nomePai && x.ObjetoBoard is EntidadeVisual).ToList();

                if (list != null && list.Any())
                {
                    this.MontarObjetoComArray(array, list, nomeServico, index);
                }

                // The array is walked whether or not a bind matched, so binds nested deeper inside
                // it are still found.
                this.ArrayNodes(array, name, nomeServico);
            }
            else if (token is JObject jObjeto)
            {
                // Objects match on the tag name alone, without the parent check used for arrays.
                List<BindsWebService> binds = bindsDaRequisicao.Where(x => x.TagSelecionada == name && x.ObjetoBoard is EntidadeVisual).ToList();
                if (binds != null && binds.Any())
                {
                    this.MontarObjetoComObject(jObjeto, binds, nomeServico, index);
                }

                this.ObjectNodes(jObjeto, name, nomeServico);
            }
        }

        /// <summary>
        /// In bind mode this method only descends. Builds happen for array items, in the bind-mode
        /// TokenNodesJtoken.
        /// </summary>
        private void TokenNodesProperty(JProperty property, JToken token, string name, BindsWebService bindObjeto, string nomeServico)
        {
            if (token is JArray array)
            {
                this.ArrayNodes(array, name, bindObjeto, nomeServico);
            }
            else if (token is JObject jObjeto)
            {
                this.ObjectNodes(jObjeto, name, bindObjeto, nomeServico);
            }
        }

        /// <summary>
        /// Search mode for one array item. The loop acts only when i reaches the ancestor count. So
        /// nomePai is Root for a single ancestor; otherwise it is the name of the ancestor just
        /// below the root object, which is the top-level property the item sits under. Example: an
        /// item of {"a":{"b":[{}]}} has the ancestors array, b, inner object, a and root; a count
        /// of 5 reads ancestors[3], which is a.
        /// </summary>
        private void TokenNodesJtoken(JToken token, int index, string name, string nomeServico)
        {
            string nomePai = string.Empty;
            for (int i = 1; i <= token.Ancestors().Count(); i++)
            {
                if (token.Ancestors().Count() == i)
                {
                    if (i == 1)
                    {
                        nomePai = "Root";
                        break;
                    }
                    else
                    {
                        nomePai = (token.Ancestors().ToList()[i - 2] as JProperty)?.Name;
                        break;
                    }
                }
            }

            if (token is JArray array)
            {
                // Items are matched using the array's name as the tag and the top-level property
                // as the parent tag.
                List<BindsWebService> list = bindsDaRequisicao.Where(x => x.TagSelecionada == name && x.TagPai == nomePai && x.ObjetoBoard is EntidadeVisual).ToList();
                if (list != null && list.Any())
                {
                    this.MontarObjetoComArray(array, list, nomeServico);
                }

                this.ArrayNodes(array, name, nomeServico);
            }
            else if (token is JObject jObjeto)
            {
                List<BindsWebService> listB = bindsDaRequisicao.Where(x => x.TagSelecionada == name && x.TagPai == nomePai && x.ObjetoBoard is EntidadeVisual).ToList();
                if (listB != null && listB.Any())
                {
                    this.MontarObjetoComObject(jObjeto, listB, nomeServico);
                }

                // index is passed on to the child properties, so arrays inside this item build
                // with the item's position.
                this.ObjectNodes(jObjeto, name, nomeServico, index);
            }
        }

        /// <summary>
        /// Searches a subtree for the node named by bindObjetoBusca.TagSelecionada and builds from
        /// each match it reaches. Results come back through entidadeTemp, or are written into
        /// ligacaoTemp, rather than returned. CriarRelacaoDaEntidadeComBindDeLigacaoWebService uses
        /// it to find the far end of a link, or the link's own values, anywhere in the response.
        /// </summary>
        private void BuscarObjetosLigacao(Entidade entidade, JObject jResposta, BindsWebService bindObjetoBusca, string nomeServico, bool encerrarBuscaNoPrimeiroItem = false, int? index = null)
        {
            foreach (var j in jResposta.Properties())
            {
                string nodeName = j.Name;
                var token = j.Value;

                if (token is JArray)
                {
                    string nomeBindPai = bindObjetoBusca.TagPai;
                    // With the parent tag REST only the tag name is compared, and
                    // encerrarBuscaNoPrimeiroItem and index reach the array build.
                    if (bindObjetoBusca.TagPai == "REST")
                    {
                        if (bindObjetoBusca.TagSelecionada == nodeName)
                        {
                            this.MontarObjetoComArray(token as JArray, bindObjetoBusca, nomeServico, encerrarBuscaNoPrimeiroItem, index);
                        }
                    }
                    else if (bindObjetoBusca.TagSelecionada == nodeName && bindObjetoBusca.TagPai == nomeBindPai)
                    {
                        // nomeBindPai is a copy of bindObjetoBusca.TagPai, so this branch is taken
                        // on a tag match alone. It builds from every item of the array, without
                        // the stop and index limits.
                        this.MontarObjetoComArray(token as JArray, bindObjetoBusca, nomeServico);
                    }
                    else
                    {
                        // A non-matching array is searched item by item through the array
                        // overload, keeping the stop and index limits.
                        this.BuscarObjetosLigacao(entidade, token as JArray, bindObjetoBusca, nomeServico, encerrarBuscaNoPrimeiroItem, index);
                    }
                }
                else if (token is JObject jsonObj)
                {
                    if (bindObjetoBusca.TagSelecionada == nodeName)
                    {
                        // A matching object builds directly. A non-matching object is searched
                        // with the default stop and index, so those limits apply only to arrays
                        // met at this level.
                        this.MontarObjetoComObject(jsonObj, bindObjetoBusca, nomeServico);
                    }
                    else
                    {
                        this.BuscarObjetosLigacao(entidade, jsonObj, bindObjetoBusca, nomeServico);
                    }
                }
            }
        }

        /// <summary>
        /// Array overload. When index is given, only the item at that position is searched, so the
        /// far end is taken from the item at the same position as the one being built. Items that
        /// are not objects are skipped.
        /// </summary>
        private void BuscarObjetosLigacao(Entidade entidade, JArray jResposta, BindsWebService bindObjetoBusca, string nomeServico, bool encerrarBuscaNoPrimeiroItem, int? index)
        {
            string nomeBindPai = bindObjetoBusca.TagPai;

            foreach (var item in jResposta)
            {
                // IndexOf scans the array for the item's position, which is then compared with
                // index.
                if (index.HasValue && jResposta.IndexOf(item) != index) continue;

                if (item is JObject jsonObj)
                {
                    foreach (var p in jsonObj.Properties())
                    {
                        string nodeName = p.Name;
                        var token = p.Value;

                        if (bindObjetoBusca.TagPai == "REST")
                        {
                            if (bindObjetoBusca.TagSelecionada == nodeName)
                            {
                                if (token is JObject)
                                {
                                    this.MontarObjetoComObject(token as JObject, bindObjetoBusca, nomeServico);
                                }
                            }
                        }
                        else if (bindObjetoBusca.TagSelecionada == nodeName && bindObjetoBusca.TagPai == nomeBindPai)
                        {
                            if (token is JObject)
                            {
                                this.MontarObjetoComObject(token as JObject, bindObjetoBusca, nomeServico);
                            }
                        }
                        else
                        {
                            // A non-matching property sends the whole item to the object overload.
                            // That overload scans all the item's properties again with the default
                            // limits.
                            this.BuscarObjetosLigacao(entidade, jsonObj, bindObjetoBusca, nomeServico);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bind-mode array item: builds with the carried bind when there is one, then keeps
        /// descending with it.
        /// </summary>
        private void TokenNodesJtoken(JToken token, string name, BindsWebService bindObjeto, string nomeServico)
        {
            if (token is JArray array)
            {
                if (bindObjeto != null)
                {
                    this.MontarObjetoComArray(array, bindObjeto, nomeServico);
                }
                this.ArrayNodes(array, name, bindObjeto, nomeServico);
            }
            else if (token is JObject jObjeto)
            {
                if (bindObjeto != null)
                {
                    this.MontarObjetoComObject(jObjeto, bindObjeto, nomeServico);
                }
                this.ObjectNodes(jObjeto, name, bindObjeto, nomeServico);
            }
        }
        #endregion

        /// <summary>
        /// Cria entidades/ligações a partir de dentro de um array do JSON.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="bindsEncontrados"></param>
        /// <param name="nomeServico"></param>
        /// <param name="index"></param>
        private void MontarObjetoComArray(JArray array, List<BindsWebService> bindsEncontrados, string nomeServico, int? index = null)
        {
            // Only entity binds build here. For each one, the link binds whose A end or B end is
            // this entity are collected once, by Guid, before the items are processed.
            foreach (BindsWebService bind in bindsEncontrados)
            {
                if (bind.TipoObjeto == "Entidade")
                {
                    Entidade entidade = ((bind.ObjetoBoard) as EntidadeVisual).Entidade;

                    var bindsLigacoesDaObjetoA = bindsDaRequisicao.Where(x => x.TipoObjeto == "Ligação").Where(y => ((y.ObjetoBoard) as LigacaoVisual).EntidadeVisualA.Entidade.Guid == entidade.Guid).ToList();
                    var bindsLigacoesDaObjetoB = bindsDaRequisicao.Where(x => x.TipoObjeto == "Ligação").Where(y => ((y.ObjetoBoard) as LigacaoVisual).EntidadeVisualB.Entidade.Guid == entidade.Guid).ToList();

                    foreach (var p in array)
                    {
                        // Each item becomes one entity. MontarEntidade returns null when none of
                        // the item's bound columns has a value.
                        Entidade e = this.MontarEntidade(p, bind, nomeServico);
                        e = EntidadeHelper.AdicionarEntidadeNaLista(this.entidades, e, nomeServico);

                        if (bindsLigacoesDaObjetoA.Any())
                        {
                            foreach (var bindLigacao in bindsLigacoesDaObjetoA)
                            {
                                // When this entity is end A of a link, the other end is the link's
                                // B entity, and the reverse holds below. In both cases the new
                                // entity is passed first.
                                var entidadeQueSeraOutraBind = ((LigacaoVisual)bindLigacao.ObjetoBoard).Ligacao.EntidadeB;

                                this.CriarRelacaoDaEntidadeComBindDeLigacaoWebService(bind, bindLigacao, e, entidadeQueSeraOutraBind, p, nomeServico, index);
                            }
                        }

                        if (bindsLigacoesDaObjetoB.Any())
                        {
                            foreach (var bindLigacao in bindsLigacoesDaObjetoB)
                            {
                                var entidadeQueSeraOutraBind = ((LigacaoVisual)bindLigacao.ObjetoBoard).Ligacao.EntidadeA;

                                this.CriarRelacaoDaEntidadeComBindDeLigacaoWebService(bind, bindLigacao, e, entidadeQueSeraOutraBind, p, nomeServico, index);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds from a search match. For an entity bind, each allowed item builds an entity; with
        /// encerrarBuscaNoPrimeiroItem set, the loop stops at the first item that produced one,
        /// leaving it in entidadeTemp. For any other bind type, every item's values are written
        /// into the same ligacaoTemp, in order.
        /// </summary>
        private void MontarObjetoComArray(JArray array, BindsWebService bindEncontrado, string nomeServico, bool encerrarBuscaNoPrimeiroItem = false, int? index = null)
        {
            if (bindEncontrado.TipoObjeto == "Entidade")
            {
                foreach (var item in array)
                {
                    var currentIndex = array.IndexOf(item);
                    // An entity is built only from the item whose position equals index. When
                    // index is null, every item is built.
                    if (index == null || index == currentIndex)
                    {
                        var entidade = this.MontarEntidade(item, bindEncontrado, nomeServico);

                        if (entidade != null && encerrarBuscaNoPrimeiroItem)
                            break;
                    }
                }
            }
            else
            {
                foreach (var item in array)
                {
                    this.MontarLigacao(this.ligacaoTemp, item, bindEncontrado, nomeServico);
                }
            }
        }

        /// <summary>
        /// Cria entidades/ligações a partir de dentro de um objeto do JSON.
        /// </summary>
        /// <param name="jObjeto"></param>
        /// <param name="bindsEncontrados"></param>
        /// <param name="nomeServico"></param>
        /// <param name="index"></param>
        private void MontarObjetoComObject(JObject jObjeto, List<BindsWebService> bindsEncontrados, string nomeServico, int? index = null)
        {
            // Works like the array overload, except that the one object is the only item. Its link
            // searches get the position of the enclosing array item.
            foreach (BindsWebService bind in bindsEncontrados)
            {
                if (bind.TipoObjeto == "Entidade")
                {
                    Entidade entidadeBindA = ((bind.ObjetoBoard) as EntidadeVisual).Entidade;

                    var bindsLigacoesDaObjetoA = this.bindsDaRequisicao.Where(x => x.TipoObjeto == "Ligação").Where(y => ((y.ObjetoBoard) as LigacaoVisual).EntidadeVisualA.Entidade.Guid == entidadeBindA.Guid).ToList();
                    var bindsLigacoesDaObjetoB = this.bindsDaRequisicao.Where(x => x.TipoObjeto == "Ligação").Where(y => ((y.ObjetoBoard) as LigacaoVisual).EntidadeVisualB.Entidade.Guid == entidadeBindA.Guid).ToList();

                    Entidade e = this.MontarEntidade(jObjeto, bind, nomeServico);
                    e = EntidadeHelper.AdicionarEntidadeNaLista(this.entidades, e, nomeServico);

                    if (bindsLigacoesDaObjetoA.Any())
                    {
                        foreach (var bindLigacao in bindsLigacoesDaObjetoA)
                        {
                            var entidadeQueSeraOutraBind = ((LigacaoVisual)bindLigacao.ObjetoBoard).Ligacao.EntidadeB;

                            this.CriarRelacaoDaEntidadeComBindDeLigacaoWebService(bind, bindLigacao, e, entidadeQueSeraOutraBind, jObjeto, nomeServico, index);
                        }
                    }

                    if (bindsLigacoesDaObjetoB.Any())
                    {
                        foreach (var bindLigacao in bindsLigacoesDaObjetoB)
                        {
                            var entidadeQueSeraOutraBind = ((LigacaoVisual)bindLigacao.ObjetoBoard).Ligacao.EntidadeA;

                            this.CriarRelacaoDaEntidadeComBindDeLigacaoWebService(bind, bindLigacao, e, entidadeQueSeraOutraBind, jObjeto, nomeServico, index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one link between entidade and the entity at the other end of bindLigacao, filling
        /// both from the response. Returns false when no link is made.
        /// </summary>
        private bool CriarRelacaoDaEntidadeComBindDeLigacaoWebService(BindsWebService bindEncontrado, BindsWebService bindLigacao, Entidade entidade, Entidade eEntidadeLigada, JToken jObjeto, string nomeServico, int? index = null)
        {
            //procura bind da entidade que será ligada
            var bindEntidadeEncontrada = this.bindsDaRequisicao.FirstOrDefault(x => x.ObjetoBoard is EntidadeVisual ev && ev.Entidade.Guid == eEntidadeLigada.Guid);
            // A far-end entity with no bind in this request cannot be built, so no link is made.
            if (bindEntidadeEncontrada == null) return false;

            Entidade entidadeL = null;

            //Verifica se existe a tag do bind correto na mesma árvore
            if (bindEntidadeEncontrada.TagSelecionada == bindEncontrado.TagSelecionada)
                entidadeL = MontarEntidade(jObjeto, bindEntidadeEncontrada, nomeServico);
            else
            {
                // Otherwise the whole response is searched. The search leaves its first built
                // entity in entidadeTemp, which is read right after.
                this.BuscarObjetosLigacao(entidade, jResposta, bindEntidadeEncontrada, nomeServico, true, index);
                entidadeL = this.entidadeTemp;
            }

            if (entidadeL == null) return false;

            //teste de entidade para verificar se os atributos não estão nulos
            bool todosAtributosForamNulos = (entidade.HashDiscriminadores == entidadeL.HashDiscriminadores);
            if (todosAtributosForamNulos) return false;

            entidadeL = EntidadeHelper.AdicionarEntidadeNaLista(this.entidades, entidadeL, nomeServico);

            var ligacaoModelo = ((LigacaoVisual)bindLigacao.ObjetoBoard).Ligacao.LigacaoModelo;

            // The link is created from the board link's model with entidade first and the far end
            // second, whichever end the bind held.
            this.ligacaoTemp = new Ligacao(ligacaoModelo, entidade, entidadeL, App.UsuarioLogado?.UsuarioID);

            // Link attributes are read from the same node when the link bind shares the entity's
            // tag.
            if (bindLigacao.TagSelecionada == bindEncontrado.TagSelecionada)
            {
                this.MontarLigacao(ligacaoTemp, jObjeto, bindLigacao, nomeServico);
            }
            else if (bindLigacao.TagPai == "REST")
            {
                // Parent.Parent climbs two levels. For an array item that is the array and then
                // the property holding it; for an object value it is the property and then the
                // enclosing object. The sibling-parent case below climbs the same way.
                var t = jObjeto.Parent.Parent;
                this.MontarLigacao(ligacaoTemp, t, bindLigacao, nomeServico);
            }
            else if (bindLigacao.TagPai == bindEncontrado.TagPai)
            {
                var t = jObjeto.Parent.Parent;
                this.MontarLigacao(ligacaoTemp, t, bindLigacao, nomeServico);
            }
            else
            {
                // Otherwise the link's tag is searched in the whole response, and the values found
                // go into ligacaoTemp.
                this.BuscarObjetosLigacao(entidade, jResposta, bindLigacao, nomeServico, true, index);
            }

            // The link is added even when no link attributes were found.
            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(this.ligacoes, this.ligacaoTemp);

            // Clearing the temps keeps this link and its far end from being reused by the next
            // bind.
            this.ligacaoTemp = null;
            this.entidadeTemp = null;

            return true;
        }

        /// <summary>
        /// Single-bind object build. An entity bind leaves its result in entidadeTemp, which
        /// CriarRelacaoDaEntidadeComBindDeLigacaoWebService reads; any other bind fills
        /// ligacaoTemp.
        /// </summary>
        private void MontarObjetoComObject(JObject jObjeto, BindsWebService bindsEncontrado, string nomeServico)
        {
            if (bindsEncontrado.TipoObjeto == "Entidade")
            {
                this.entidadeTemp = this.MontarEntidade(jObjeto, bindsEncontrado, nomeServico);
            }
            else
            {
                this.MontarLigacao(this.ligacaoTemp, jObjeto, bindsEncontrado, nomeServico);
            }
        }

        /// <summary>
        /// Tells whether valor deserializes as T without errors. The error handler marks each
        /// failure as handled so parsing goes on, MissingMemberHandling.Error makes unknown members
        /// count as errors, and an exception thrown anyway also returns false. Example with JArray:
        /// ["a","b"] gives true, while plain text gives false.
        /// </summary>
        private bool ValidarSeCampoEArrayDeValores<T>(string valor)
        {
            try
            {
                bool success = true;
                var settings = new JsonSerializerSettings
                {
                    Error = delegate (object sender, Newtonsoft.Json.Serialization.ErrorEventArgs args)
                    {
                        success = false;
                        args.ErrorContext.Handled = true;
                    },
                    MissingMemberHandling = MissingMemberHandling.Error
                };
                JsonConvert.DeserializeObject<T>(valor, settings);

                return success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a new entity of the bind's model and fills its attributes from one JSON object,
        /// matching child property names to bind columns. The entity is kept only when at least one
        /// bound column had a non-blank value: it is then added to entidades, left in entidadeTemp
        /// and returned. Otherwise, or after an error shown in a message box, the result is null.
        /// </summary>
        private Entidade MontarEntidade(JToken jItemToken, BindsWebService bind, string nomeServico)
        {
            // Counts bound attributes that received a non-blank value.
            int validador = 0;

            Entidade entidadeBind = ((EntidadeVisual)bind.ObjetoBoard).Entidade;
            Entidade entidade = new Entidade(entidadeBind.EntidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeBind.Icone);

            try
            {
                JObject jAtributos = entidade.GetJAtributos();

                this.parametrosSet.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade);
                // Hashing is off while single values are set; the hash is computed once below,
                // after all values are in.
                this.parametrosSet.GerarHash = false;
                this.parametrosSet.NomeObjeto = entidade.EntidadeModelo.Nome;

                // ToDictionary throws on two model attributes with the same name, and the lookup
                // below throws for a bind attribute missing from the model. Both cases end in the
                // catch.
                var atributosModelo = entidade.EntidadeModelo.Atributos.ToDictionary(atr => atr.Nome, atr => atr);

                foreach (BindAtributoWebService bindAtributo in bind.BindAtributos)
                {
                    // Reset for each attribute so a value from the previous attribute is never
                    // written to this one.
                    this.parametrosSet.ValorAtributo = "";

                    AtributoModelo atributoModelo = null;
                    //Verifica o nome do atributo do bindAtributo, caso seja de Latitude/Longitude
                    //procura o padrão para não gerar o null
                    if (bindAtributo.NomeAtributo == "Latitude")
                    {
                        // Latitude and Longitude come from the standard entity attributes, looked
                        // up by display name, rather than from the model.
                        atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.NomeExibicao == "Latitude");
                    }
                    else if (bindAtributo.NomeAtributo == "Longitude")
                    {
                        atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.NomeExibicao == "Longitude");
                    }
                    else
                    {
                        atributoModelo = atributosModelo[bindAtributo.NomeAtributo];
                    }


                    if (atributoModelo != null)
                    {
                        #region Verifica se possui formatação específica
                        //Verifica se possui formatação específica, caso possua ela prevala à máscara do atributo modelo. Utiliza apenas para exibição.
                        if (bindAtributo.FormatoData != "")
                        {
                            this.parametrosSet.MascaraCustomizada = bindAtributo.FormatoData;
                        }
                        else
                        {
                            this.parametrosSet.MascaraCustomizada = "";
                        }
                        #endregion

                        this.parametrosSet.AtributoModelo = atributoModelo;
                        // The scan stops at the first property with the bound column name whose
                        // value is not empty.
                        foreach (JProperty p in jItemToken)
                        {
                            if (p.Name != null && p.Name == bindAtributo.NomeColunaFonteDeDados)
                            {
                                if (p.Value != null)
                                {
                                    if (!string.IsNullOrEmpty(p.Value.ToString()))
                                    {
                                        if (atributoModelo.NomeExibicao == "Latitude" || atributoModelo.NomeExibicao == "Longitude")
                                        {
                                            // Coordinates switch the decimal point to a comma, so
                                            // -23.55 becomes -23,55.
                                            this.parametrosSet.ValorAtributo = p.Value.ToString().Replace(".", ",");
                                        }
                                        else if (ValidarSeCampoEArrayDeValores<JArray>(p.Value.ToString()))
                                        {
                                            // An array value keeps only its first element as text.
                                            // An empty array gives null, which the blank check
                                            // below treats as no value.
                                            this.parametrosSet.ValorAtributo = JArray.Parse(p.Value.ToString()).First?.Value<string>();
                                        }
                                        else
                                        {
                                            this.parametrosSet.ValorAtributo = p.Value.ToString();
                                        }

                                        // A blank result stops the scan without counting the
                                        // attribute.
                                        if (string.IsNullOrWhiteSpace(this.parametrosSet.ValorAtributo)) break;

                                        validador++;
                                        break;
                                    }
                                    else
                                    {
                                        this.parametrosSet.ValorAtributo = "";
                                    }
                                }
                                else
                                {
                                    this.parametrosSet.ValorAtributo = "";
                                }
                            }
                        }
                    }
                    // Runs for every bind attribute, so a bound attribute with no matching column
                    // is written as empty.
                    AtributoHelper.SetValorAtributo(jAtributos, this.parametrosSet);
                }

                // Origem records the service name. The attributes are stored once before the hash
                // is computed and again with the hash.
                jAtributos["AtributosPadrao"]["Origem"] = nomeServico;
                entidade.SetJAtributos(jAtributos, true);

                this.parametrosGet.RetornarComoString = true;
                this.parametrosGet.NomeObjeto = entidade.EntidadeModelo.Nome;
                // The hash covers the model's discriminator attributes and is what
                // CriarRelacaoDaEntidadeComBindDeLigacaoWebService compares to tell the two ends
                // apart.
                this.parametrosGet.AtributosDiscriminadores = entidade.EntidadeModelo.Atributos.Where(atr => atr.Discriminador).ToList();
                AtributoHelper.SetHashDiscriminadores(jAtributos, this.parametrosGet);
                entidade.SetJAtributos(jAtributos, true);

                //Se o objeto tiver valores, inclui na lista
                if (validador > 0)
                {
                    entidade = EntidadeHelper.AdicionarEntidadeNaLista(this.entidades, entidade, nomeServico);
                    this.entidadeTemp = entidade;
                    return entidade;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
            return null;
        }

        /// <summary>
        /// Fills the given link's attributes from the properties of one JSON node, in the same way
        /// as MontarEntidade. It does not create or add the link, sets no temp and returns nothing.
        /// Errors, including a missing model attribute, are shown in a message box.
        /// </summary>
        private void MontarLigacao(Ligacao ligacao, JToken jItemToken, BindsWebService bind, string nomeServico)
        {
            int validador = 0;
            // Counts bound columns present in the node, with or without a value.
            int totalDeAtributosNoArquivo = 0;

            try
            {
                JObject jAtributos = ligacao.GetJAtributos();

                this.parametrosSet.AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacao);
                this.parametrosSet.GerarHash = false;
                this.parametrosSet.NomeObjeto = ligacao.LigacaoModelo.Nome;

                var atributosModelo = ligacao.LigacaoModelo.Atributos.ToDictionary(atr => atr.Nome, atr => atr);

                foreach (BindAtributoWebService bindAtributo in bind.BindAtributos)
                {
                    this.parametrosSet.ValorAtributo = "";

                    AtributoModelo atributoModelo = null;

                    //Verifica o nome do atributo do bindAtributo, caso seja de Latitude/Longitude
                    //procura o padrão para não gerar o null
                    if (bindAtributo.NomeAtributo == "Latitude")
                    {
                        // Coordinates come from the standard link attributes, looked up by display
                        // name.
                        atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).FirstOrDefault(atr => atr.NomeExibicao == "Latitude");
                    }
                    else if (bindAtributo.NomeAtributo == "Longitude")
                    {
                        atributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).FirstOrDefault(atr => atr.NomeExibicao == "Longitude");
                    }
                    else
                    {
                        atributoModelo = atributosModelo[bindAtributo.NomeAtributo];
                    }

                    if (atributoModelo != null)
                    {
                        //Verifica se possui formatação específica, caso possua ela prevala à máscara do atributo modelo. Utiliza apenas para exibição.
                        if (bindAtributo.FormatoData != "")
                        {
                            this.parametrosSet.MascaraCustomizada = bindAtributo.FormatoData;
                        }
                        else
                        {
                            this.parametrosSet.MascaraCustomizada = "";
                        }

                        this.parametrosSet.AtributoModelo = atributoModelo;
                        foreach (JProperty p in jItemToken)
                        {
                            if (p.Name != null && p.Name == bindAtributo.NomeColunaFonteDeDados)
                            {
                                totalDeAtributosNoArquivo++;
                                if (p.Value != null)
                                {
                                    // Unlike MontarEntidade, an empty string value is not skipped
                                    // first; it reaches the blank check below, which ends the scan
                                    // without counting.
                                    if (atributoModelo.NomeExibicao == "Latitude" || atributoModelo.NomeExibicao == "Longitude")
                                    {
                                        this.parametrosSet.ValorAtributo = p.Value.ToString().Replace(".", ",");
                                    }
                                    else if (ValidarSeCampoEArrayDeValores<JArray>(p.Value.ToString()))
                                    {
                                        // An empty array leaves the value blank.
                                        if (p.Value.HasValues)
                                            this.parametrosSet.ValorAtributo = JArray.Parse(p.Value.ToString()).First?.Value<string>();
                                    }
                                    else
                                    {
                                        this.parametrosSet.ValorAtributo = p.Value.ToString();
                                    }

                                    if (string.IsNullOrWhiteSpace(this.parametrosSet.ValorAtributo)) break;

                                    validador++;
                                    break;
                                }
                                else
                                {
                                    this.parametrosSet.ValorAtributo = "";
                                }
                            }
                        }
                    }

                    AtributoHelper.SetValorAtributo(jAtributos, this.parametrosSet);
                }

                //se existem binds, mas nenhum dos atributos do bind foi encontrado no arquivo de leitura, encerra o método.
                if (bind.BindAtributos.Count > 0 && validador == 0 && totalDeAtributosNoArquivo == 0) return;

                // Reached when some bound column was present or the bind has no attributes. Only
                // then are Origem and the discriminator hash written and the attributes stored on
                // the link.
                this.parametrosGet.RetornarComoString = true;
                this.parametrosGet.NomeObjeto = ligacao.LigacaoModelo.Nome;
                this.parametrosGet.AtributosDiscriminadores = ligacao.LigacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList();

                jAtributos["AtributosPadrao"]["Origem"] = nomeServico;
                AtributoHelper.SetHashDiscriminadores(jAtributos, this.parametrosGet);
                ligacao.SetJAtributos(jAtributos, true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        #endregion
    }
}
