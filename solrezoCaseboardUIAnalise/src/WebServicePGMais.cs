/*
 * Queries the PGMais location web service over HTTP GET and turns its XML answers into Caseboard
 * entities and links. Consultas builds the method path and query string from the stored credential
 * and the search value, applies the configured proxy and returns the parsed XDocument; ValidaChave
 * runs the Teste query through it to check a credential. The Desserializar methods walk the DADOS
 * elements of an answer, build each entity or link through the Criar helpers and merge them into
 * the caller's ListaEntidades and ListaLigacoes, deduplicating by discriminator hash. The
 * four-argument constructor must be used before any Desserializar call, because it loads the
 * provider mapping and the lists those methods read.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml;
using System.Xml.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Holds one credential and, for result processing, the selected item flags and the shared
    /// entity and link lists. Every Criar helper translates provider XML names to Caseboard
    /// attributes through itemPadrao, the mapping whose Provedor equals the service name.
    /// </summary>
    public class WebServicePGMais
    {
        /// <summary>
        /// Base address of the service; Consultas appends a method name and its query string
        /// directly to it, so the trailing slash is part of every request address, e.g. UrlBase +
        /// "ConsultaEmail?Cliente=...".
        /// </summary>
        private const string UrlBase = "http://ws-online.pgmais.io/localizacao.asmx/";
        /// <summary>
        /// Provider mapping taken from App.Modelo.ItensPadrao and set only by the four-argument
        /// constructor; every Criar method reads its Entidades or Ligacoes, so it must not be null
        /// when those run.
        /// </summary>
        private ItemPadrao itemPadrao;
        /// <summary>
        /// Service identity; its ToString() yields the enum member name, which serves as the
        /// mapping key, as the Origem attribute value and as the text searched for and appended
        /// when an existing entity is merged.
        /// </summary>
        private const ServicosED Servico = ServicosED.PGMais;

        /// <summary>
        /// Flags chosen by the user; each Desserializar method reads them to decide which sections
        /// (addresses, phones, emails, companies, parents, partners, tax status) become entities.
        /// </summary>
        public SelectedItemED ItensSelecionados { get; set; }
        /// <summary>
        /// Output list owned by the caller and changed in place: new entities are appended, and
        /// entities with a matching hash are merged into the one already present instead of being
        /// added again.
        /// </summary>
        public List<Entidade> ListaEntidades { get; set; }
        /// <summary>
        /// Output list of links, appended to only when no link with the same two endpoints, in
        /// either order, and the same hash is present.
        /// </summary>
        public List<Ligacao> ListaLigacoes { get; set; }

        /// <summary>
        /// Preset that writes the service name into the standard Origem attribute of each entity a
        /// Criar method builds, before its specific attributes are filled.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
        /// <summary>
        /// Same preset for links: each Criar link method writes the service name into the standard
        /// Origem attribute first.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }

        /// <summary>
        /// Field initializers run before either constructor body, so these lists are already filled
        /// when the four-argument constructor searches them for the Origem attribute.
        /// </summary>
        List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);

        /// <summary>
        /// Its Chave, Usuario and Senha are sent as the Cliente, Usuario and Senha query parameters
        /// of every request Consultas makes.
        /// </summary>
        private CredencialED Credencial { get; set; }
        /// <summary>
        /// True only when all three credential parts are non-blank; it reflects that the fields are
        /// filled, not an answer from the server, which ValidaChave obtains separately.
        /// </summary>
        public bool TokenValido { get; set; }
        /// <summary>
        /// Construtor utilizado pelo "Configuração de Credenciais".
        /// </summary>
        public WebServicePGMais(CredencialED credencial)
        {
            // Only the credential and TokenValido are set here; itemPadrao, the lists and the
            // Origem presets stay null, so an object built this way serves Consultas and
            // ValidaChave but not the Desserializar methods.
            this.Credencial = credencial;

            // Each part must be non-null and contain a non-whitespace character; a single blank
            // part makes TokenValido false.
            if (!string.IsNullOrWhiteSpace(credencial.Chave) && !string.IsNullOrWhiteSpace(credencial.Usuario) && !string.IsNullOrWhiteSpace(credencial.Senha))
            {
                TokenValido = true;
            }
            else
            {
                TokenValido = false;
            }
        }
        /// <summary>
        /// Constructor for result processing: besides the same credential check it loads the
        /// provider mapping and keeps references to the caller's selection and output lists, which
        /// later calls change in place.
        /// </summary>
        public WebServicePGMais(CredencialED credencial, SelectedItemED itensSelecionados, List<Entidade> listaEntidades, List<Ligacao> listaLigacoes)
        {
            this.Credencial = credencial;

            if (!string.IsNullOrWhiteSpace(credencial.Chave) && !string.IsNullOrWhiteSpace(credencial.Usuario) && !string.IsNullOrWhiteSpace(credencial.Senha))
                TokenValido = true;
            else
                TokenValido = false;

            // FirstOrDefault yields null when no mapping has Provedor equal to the service name;
            // every Criar method dereferences itemPadrao, so such a mapping must exist in
            // App.Modelo before results are processed.
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());

            // Parâmetros das Entidades padrões
            ItensSelecionados = itensSelecionados;
            // The lists are kept by reference, so entities and links added by this object appear
            // directly in the caller's collections.
            ListaEntidades = listaEntidades;
            ListaLigacoes = listaLigacoes;
            // If the standard entity attributes have no entry named Origem, AtributoModelo is null
            // in this preset; the preset is applied to every entity the Criar methods build.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros { ValorAtributo = Servico.ToString(), GerarHash = false, MascaraCustomizada = "", AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem") };
            // Same preset for links, taken from the standard link attribute list.
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros { ValorAtributo = Servico.ToString(), GerarHash = false, MascaraCustomizada = "", AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem") };
        }

        /// <summary>
        /// Executa, gera e retorna o XML resultado da passagem da Url ao servidor PGMais
        /// </summary>
        /// <param name="consulta">String param que contém o LINK da forma da consulta</param>
        /// <param name="valor">String param que contém o valor da Pesquisa Principal</param>
        public XDocument Consultas(string consulta, string valor)
        {
            // Holds the method path plus query string appended to UrlBase; if consulta matches no
            // case it stays empty and the request goes to UrlBase alone.
            String JsonConvertido = string.Empty;

            // Authentication part shared by every query string, built from the credential values
            // exactly as stored.
            string Autenticacao = $"Cliente={Credencial.Chave}&Usuario={Credencial.Usuario}&Senha={Credencial.Senha}";
            // Used only by the Endereco case, which needs at least four comma-separated parts
            // (street, number, city, state), or ArrayEndereco[3] throws IndexOutOfRangeException.
            // Parts are not trimmed here, so "Rua X, 10" sends Numero with its leading space.
            string[] ArrayEndereco = valor.Split(",");

            switch (consulta)
            {
                // Aqui, escolhe qual consulta a API deve realizar.
                case ("cpf"):

                    // The cpf value is appended unchanged as the CPF parameter of the full CPF
                    // query.
                    JsonConvertido += "ConsultaCPFCompleta?" + Autenticacao + "&CPF=" + valor;

                    break;
                case "Parentes":

                    // Parents of a CPF come from a separate method; its answer is the xParentes
                    // argument of DesserializarPesquisaPessoaFisica.
                    JsonConvertido += "ConsultaCPFParentes?" + Autenticacao + "&CPF=" + valor;

                    break;
                case "cnpj":

                    JsonConvertido += "ConsultaCNPJ?" + Autenticacao + "&CNPJ=" + valor;

                    break;
                case "sócios":

                    // Partners of a CNPJ come from a separate method; its answer is the xSocios
                    // argument of DesserializarPesquisaPessoaJuridica.
                    JsonConvertido += "ConsultaCNPJSociosCompleta?" + Autenticacao + "&CNPJ=" + valor;

                    break;

                case "Nome":

                    // Only the name is sent; birth date, mother's name, city and state parameters
                    // are present but empty.
                    JsonConvertido += $"ConsultaNome?{Autenticacao}&Nome={valor}&DataNasc=&NomeMae=&Cidade=&UF=";

                    break;
                case "Telefone":
                    // Leading zeros are removed, then the first two characters become DDD and the
                    // rest the number: 011987654321 becomes 11987654321, so DDD=11 and
                    // Telefone=987654321. Fewer than two characters after trimming make
                    // Substring(0, 2) throw ArgumentOutOfRangeException.
                    JsonConvertido += $"ConsultaTelefone?{Autenticacao}&DDD={valor.TrimStart('0').Substring(0, 2)}&Telefone={valor.TrimStart('0').Substring(2)}";
                    break;
                case "Email":
                    JsonConvertido += "ConsultaEmail?" + Autenticacao + "&Email=" + valor;
                    break;
                case "Endereco":
                    // Complement, district and CEP are sent empty; street, number, city and state
                    // come from parts 0 to 3 of the split value.
                    JsonConvertido += $"ConsultaEndereco?{Autenticacao}&Logradouro={ArrayEndereco[0]}&Numero={ArrayEndereco[1]}&Complemento={string.Empty}&Bairro={string.Empty}&Cidade={ArrayEndereco[2]}&UF={ArrayEndereco[3]}&CEP={string.Empty}";
                    break;
                case "Teste":
                    // Test query used by ValidaChave; it reaches the same CPF endpoint as cpf, but
                    // its body is never parsed.
                    JsonConvertido += "ConsultaCPFCompleta?" + Autenticacao + "&CPF=" + valor;
                    break;
            }

            try
            {
                // WebRequest.Create returns an HttpWebRequest for an http address, which the cast
                // relies on.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(UrlBase + JsonConvertido);
                request.Method = "GET";

                // Manual proxy built from the configured address, port, user and password.
                if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
                {
                    WebProxy proxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
                    proxy.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
                    request.Proxy = proxy;
                }

                // Checked after the manual block, so when both options are on, the system proxy
                // with the process's default credentials replaces the manual one.
                if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
                {
                    IWebProxy proxy = WebRequest.GetSystemWebProxy();
                    proxy.Credentials = CredentialCache.DefaultCredentials;
                    request.Proxy = proxy;
                }

                // GetResponse throws WebException for protocol errors such as 404 or 500 and for
                // connection failures, which the catch below handles; any other 2xx status reaches
                // the explicit check instead.
                using (WebResponse response = request.GetResponse())
                {
                    if (((HttpWebResponse)response).StatusCode != HttpStatusCode.OK)
                    {
                        // This is not a WebException, so the catch below does not wrap it and it
                        // reaches the caller as thrown.
                        throw new Exception(Lang.Message("Erro"));
                    }
                    else if (consulta.Equals("Teste"))
                    {
                        // For Teste only the 200 status matters; ValidaChave treats the absence of
                        // an exception as success and ignores this null.
                        return null;
                    }

                    // The whole body is read into one string before parsing; the stream and
                    // response are closed here as well as by the using block.
                    Stream dataStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(dataStream);
                    String RetornoConvertido = reader.ReadToEnd();
                    dataStream.Close();
                    response.Close();

                    // Parses the body as XML; a body that is not well-formed XML throws
                    // XmlException, which is not caught in this method.
                    return XDocument.Load(XmlReader.Create(new StringReader(RetornoConvertido)));
                }
            }
            catch (WebException ex)
            {
                // Rewraps the WebException as a plain Exception carrying only its message, so
                // callers see neither the status code nor the response.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Um método para fazer um teste rápido para comprovar a existência de Credenciais em regra.
        /// </summary>
        public bool ValidaChave()
        {
            // Any exception from Consultas, whether network, status or parsing, yields false; "04"
            // is sent as the CPF value of the test query.
            try
            {
                Consultas("Teste", "04");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region Métodos

        #region Adicionando Entidades e Ligações formais da Pesquisa

        /// <summary>
        /// Returns the instance callers must link to: the new entity when no entity in
        /// ListaEntidades has the same HashDiscriminadores, otherwise the existing one after the
        /// new data is merged into it. Callers reassign their variable to the result so their links
        /// point at entities that are in the list.
        /// </summary>
        private Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
        {
            // Identity is the discriminator hash alone, so entities built from different answers
            // with equal discriminator values count as one entity.
            Entidade entidade = ListaEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);
            if (entidade == null)
            {
                ListaEntidades.Add(entidadeNova);

                return entidadeNova;
            }
            else
            {
                EntidadeModelo entidadeModelo = entidade.EntidadeModelo;
                JObject jAtributosEntidadeEncontrada = entidade.GetJAtributos();
                JToken jEspecificosEntidadeEncontrada = jAtributosEntidadeEncontrada["AtributosEspecificos"];
                JToken jAtributosEspecificosEntidadeNova = entidadeNova.GetJAtributos()["AtributosEspecificos"];

                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade),
                };

                // Merge rule: only attributes absent on the existing entity are copied; an
                // attribute already present keeps its old value even when the new answer carries a
                // different one.
                foreach (JProperty atributo in jAtributosEspecificosEntidadeNova.Children())
                {
                    if (jEspecificosEntidadeEncontrada[atributo.Name] == null)
                    {
                        jEspecificosEntidadeEncontrada[atributo.Name] = atributo.Value;
                    }
                }

                jAtributosEntidadeEncontrada["AtributosEspecificos"] = jEspecificosEntidadeEncontrada;

                // Origem is extended only when it already has text and lacks the service name, by
                // a case-sensitive substring test: an existing Origem of X becomes "X, PGMais"; an
                // empty Origem is left empty.
                if (!string.IsNullOrEmpty(jAtributosEntidadeEncontrada["AtributosPadrao"]["Origem"].ToString()))
                {
                    String Origem = jAtributosEntidadeEncontrada["AtributosPadrao"]["Origem"].ToString();
                    if (!Origem.Contains(Servico.ToString()))
                    {
                        jAtributosEntidadeEncontrada["AtributosPadrao"]["Origem"] = Origem += $", {Servico}";
                    }
                }

                // The hash is recomputed after the merge because copied attributes may include
                // discriminators; SetJAtributos then stores the merged JSON on the existing
                // instance.
                AtributoHelper.SetHashDiscriminadores(jAtributosEntidadeEncontrada, parametrosHash);
                entidade.SetJAtributos(jAtributosEntidadeEncontrada, true);

                return entidade;
            }
        }
        /// <summary>
        /// A link is a duplicate when it joins the same two entity Guids in either direction and
        /// has the same hash, e.g. an existing A→B blocks a new B→A with equal hash. Duplicates are
        /// dropped without merging their attributes.
        /// </summary>
        private void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
        {
            Ligacao ligacao = (ListaLigacoes.FirstOrDefault(lig => ((lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid) || (lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid)) && (lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores)));
            if (ligacao == null)
            {
                ListaLigacoes.Add(ligacaoNova);
            }
        }

        #endregion

        #region Gerando Entidades e Ligações padrão do CB
        /// <summary>
        /// Builds the person from the CPF answer and links each selected section to it; xParentes
        /// is the separate parents answer and is read only when ItensSelecionados.Parente is set. A
        /// null answer, an answer without DADOS, or a person with no attribute filled ends
        /// processing with nothing added.
        /// </summary>
        public void DesserializarPesquisaPessoaFisica(XDocument xRetorno, XDocument xParentes)
        {
            if (xRetorno == null)
                return;

            // Descendants().Elements("DADOS") finds DADOS elements that are children of some
            // element, so a DADOS root element is not matched; only the first match is used below.
            if (!xRetorno.Descendants().Elements("DADOS").Any())
                return;

            XElement xDados = xRetorno.Descendants().Elements("DADOS").FirstOrDefault();

            // PESSOA
            Entidade ePessoa = null;
            // The second argument is null, so the helper creates a new entity; each Criar entity
            // call in this class passes a variable that is still null.
            ePessoa = CriarEntidadePessoaFisica(xDados, ePessoa);
            if (ePessoa == null)
                return;

            // From here ePessoa is the instance held in ListaEntidades, so every link below points
            // at it even when it merged into an earlier entity.
            ePessoa = AdicionarEntidadeNaListaDeEntidades(ePessoa);

            // ENDERECOS
            if (ItensSelecionados.Endereco)
            {
                // Descendants("ENDERECOS") finds the container at any depth; each ENDERECO child
                // becomes one address entity linked to the person as Localização.
                var xEnderecos = xDados.Descendants("ENDERECOS").Elements("ENDERECO"); //RETORNAR TODOS OS ENDEREÇOS
                foreach (var xEndereco in xEnderecos)
                {
                    Entidade eEndereco = null;
                    eEndereco = CriarEntidadeEndereco(xEndereco, eEndereco);
                    if (eEndereco != null)
                    {
                        eEndereco = AdicionarEntidadeNaListaDeEntidades(eEndereco);
                        Ligacao lEndereco = CriarLigacao(ePessoa, eEndereco, "Localização");
                        if (lEndereco != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lEndereco);
                        }
                    }
                }
            }

            // TELEFONES FIXOS
            if (ItensSelecionados.Telefone)
            {
                // Fixed, mobile and commercial lists are handled alike and all linked as Pessoa X
                // Telefone; the list a number came from is stored neither on the entity nor on the
                // link.
                var xTelefonesFixos = xDados.Descendants("TELEFONES_FIXOS").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES FIXOS
                foreach (var xTelefoneFixo in xTelefonesFixos)
                {

                    Entidade eTelefoneFixo = null;
                    eTelefoneFixo = CriarEntidadeTelefone(xTelefoneFixo, eTelefoneFixo);
                    if (eTelefoneFixo != null)
                    {
                        eTelefoneFixo = AdicionarEntidadeNaListaDeEntidades(eTelefoneFixo);
                        Ligacao lTelefoneFixo = CriarLigacao(ePessoa, eTelefoneFixo, "Pessoa X Telefone");
                        if (lTelefoneFixo != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lTelefoneFixo);
                        }
                    }
                }

                // TELEFONES MOVEIS
                var xTelefonesMoveis = xDados.Descendants("TELEFONES_MOVEIS").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES MOVEIS
                foreach (var xTelefoneMovel in xTelefonesMoveis)
                {

                    Entidade eTelefoneMovel = null;
                    eTelefoneMovel = CriarEntidadeTelefone(xTelefoneMovel, eTelefoneMovel);
                    if (eTelefoneMovel != null)
                    {
                        eTelefoneMovel = AdicionarEntidadeNaListaDeEntidades(eTelefoneMovel);
                        Ligacao lTelefoneMovel = CriarLigacao(ePessoa, eTelefoneMovel, "Pessoa X Telefone");
                        if (lTelefoneMovel != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lTelefoneMovel);
                        }
                    }
                }

                // TELEFONES COMERCIAIS
                var xTelefonesComerciais = xDados.Descendants("TELEFONES_COMERCIAIS").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES COMERCIAIS
                foreach (var xTelefoneComercial in xTelefonesComerciais)
                {

                    Entidade eTelefoneComercial = null;
                    eTelefoneComercial = CriarEntidadeTelefone(xTelefoneComercial, eTelefoneComercial);
                    if (eTelefoneComercial != null)
                    {
                        eTelefoneComercial = AdicionarEntidadeNaListaDeEntidades(eTelefoneComercial);
                        Ligacao lTelefoneComercial = CriarLigacao(ePessoa, eTelefoneComercial, "Pessoa X Telefone");
                        if (lTelefoneComercial != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lTelefoneComercial);
                        }
                    }
                }
            }

            // EMAILS
            if (ItensSelecionados.Email)
            {
                // Each EMAIL element carries the address as its own text, which CriarEntidadeEmail
                // reads through its element-name fallback.
                var xEmails = xDados.Descendants("EMAILS").Elements("EMAIL"); //RETORNAR TODOS OS EMAILS
                foreach (var xEmail in xEmails)
                {
                    Entidade eEmail = null;
                    eEmail = CriarEntidadeEmail(xEmail, eEmail);
                    if (eEmail != null)
                    {
                        eEmail = AdicionarEntidadeNaListaDeEntidades(eEmail);
                        Ligacao lEmail = CriarLigacao(ePessoa, eEmail, "Pessoa X Email");
                        if (lEmail != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lEmail);
                        }
                    }
                }
            }

            // Company section: each PARTICIPACAO element is read as a company with the same helper
            // as a CNPJ answer and linked from the person as Sócio, with cargo, entry date and
            // share read from that element.
            if (ItensSelecionados.Empresa)
            {
                // PARTICIPACOES
                var xParticipacoes = xDados.Descendants("PARTICIPACOES").Elements("PARTICIPACAO"); //RETORNAR TODAS AS PARTICIPAÇÕES
                foreach (var xParticipacao in xParticipacoes)
                {
                    Entidade eParticipacao = null;
                    eParticipacao = CriarEntidadePessoaJuridica(xParticipacao, eParticipacao);
                    if (eParticipacao != null)
                    {
                        eParticipacao = AdicionarEntidadeNaListaDeEntidades(eParticipacao);
                        // Person is EntidadeA and company EntidadeB here; the partner reader in
                        // DesserializarPesquisaPessoaJuridica uses the reverse order for the same
                        // link type.
                        Ligacao lParticipacao = CriarLigacaoSociedade(ePessoa, eParticipacao, "Sócio", xParticipacao);
                        if (lParticipacao != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lParticipacao);
                        }
                    }
                }

                // OCUPACAO
                var xOcupacao = xDados.Element("OCUPACAO");
                if (xOcupacao != null)
                {
                    Entidade eOcupacao = null;
                    eOcupacao = CriarEntidadePessoaJuridica(xOcupacao, eOcupacao);
                    if (eOcupacao != null)
                    {
                        eOcupacao = AdicionarEntidadeNaListaDeEntidades(eOcupacao);
                        Ligacao lEmpregado = CriarLigacaoEmpregado(ePessoa, eOcupacao, "Funcionário", xOcupacao);
                        if (lEmpregado != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lEmpregado);
                        }
                    }
                }
            }

            //SITUACAO_RF
            if (ItensSelecionados.SituacaoReceita && (xDados.Element("SITUACAO_RF") != null))
            {
                Entidade eSituacaoRF = null;
                eSituacaoRF = CriarEntidadeSituacaoReceita(xDados, eSituacaoRF);
                if (eSituacaoRF != null)
                {
                    eSituacaoRF = AdicionarEntidadeNaListaDeEntidades(eSituacaoRF);
                    Ligacao lSituacaoRF = CriarLigacao(ePessoa, eSituacaoRF, "Situação na Receita");
                    // CriarLigacao returns a new link on every path that does not throw, so this
                    // call needs no null check.
                    AdicionarLigacaoNaListaDeLigacoes(lSituacaoRF);
                }
            }

            // PARENTES
            if (ItensSelecionados.Parente)
            {
                // Parents are the last section, so returning here only skips them.
                if (xParentes == null)
                    return;

                if (!xParentes.Descendants().Elements("DADOS").Any())
                    return;

                // xDados now points into the parents answer; the main answer is not read after
                // this.
                xDados = xParentes.Descendants().Elements("DADOS").FirstOrDefault();

                // PARENTES
                var xParentesPessoas = xDados.Descendants("PARENTES").Elements("PARENTE"); //RETORNAR TODOS os PARENTES
                foreach (var xParente in xParentesPessoas)
                {
                    Entidade eParenteNovo = null;
                    eParenteNovo = CriarEntidadePessoaParente(xParente, eParenteNovo);
                    if (eParenteNovo != null)
                    {
                        eParenteNovo = AdicionarEntidadeNaListaDeEntidades(eParenteNovo);
                        // The link from person to relative carries the PARENTESCO text as Relação.
                        Ligacao lGrauParentesco = CriarLigacaoParentesco(ePessoa, eParenteNovo, xParente);
                        AdicionarLigacaoNaListaDeLigacoes(lGrauParentesco);

                        if (ItensSelecionados.Telefone)
                        {
                            // Phones inside each PARENTE element are linked to that relative, not
                            // to the searched person.
                            var xTelefones = xParente.Descendants("TELEFONES").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES
                            foreach (var xTelefone in xTelefones)
                            {
                                Entidade eTelefone = null;
                                eTelefone = CriarEntidadeTelefone(xTelefone, eTelefone);
                                if (eTelefone != null)
                                {
                                    eTelefone = AdicionarEntidadeNaListaDeEntidades(eTelefone);
                                    Ligacao lTelefone = CriarLigacao(eParenteNovo, eTelefone, "Pessoa X Telefone");
                                    if (lTelefone != null)
                                    {
                                        AdicionarLigacaoNaListaDeLigacoes(lTelefone);
                                    }
                                }
                            }
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Same flow as the CPF reader for a CNPJ answer: company first, then addresses, four phone
        /// lists and emails, and finally partners from the separate xSocios answer when
        /// ItensSelecionados.Pessoa is set.
        /// </summary>
        public void DesserializarPesquisaPessoaJuridica(XDocument xRetorno, XDocument xSocios)
        {
            if (xRetorno == null)
                return;

            if (!xRetorno.Descendants().Elements("DADOS").Any())
                return;

            XElement xDados = xRetorno.Descendants().Elements("DADOS").FirstOrDefault();

            // PESSOA
            Entidade ePessoa = null;
            // The DADOS element of the CNPJ answer is itself the company, so CNPJ, Razão Social
            // and the other fields are its direct children.
            ePessoa = CriarEntidadePessoaJuridica(xDados, ePessoa);
            if (ePessoa == null)
                return;

            ePessoa = AdicionarEntidadeNaListaDeEntidades(ePessoa);

            // ENDERECOS
            if (ItensSelecionados.Endereco)
            {
                var xEnderecos = xDados.Descendants("ENDERECOS").Elements("ENDERECO"); //RETORNAR TODOS OS ENDEREÇOS
                foreach (var xEndereco in xEnderecos)
                {
                    Entidade eEndereco = null;
                    eEndereco = CriarEntidadeEndereco(xEndereco, eEndereco);
                    if (eEndereco != null)
                    {
                        eEndereco = AdicionarEntidadeNaListaDeEntidades(eEndereco);
                        Ligacao lEndereco = CriarLigacao(ePessoa, eEndereco, "Localização");
                        if (lEndereco != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lEndereco);
                        }
                    }
                }
            }

            // TELEFONES FIXOS
            if (ItensSelecionados.Telefone)
            {
                var xTelefonesFixos = xDados.Descendants("TELEFONES_FIXOS").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES
                foreach (var xTelefoneFixo in xTelefonesFixos)
                {

                    Entidade eTelefoneFixo = null;
                    eTelefoneFixo = CriarEntidadeTelefone(xTelefoneFixo, eTelefoneFixo);
                    if (eTelefoneFixo != null)
                    {
                        eTelefoneFixo = AdicionarEntidadeNaListaDeEntidades(eTelefoneFixo);
                        Ligacao lTelefoneFixo = CriarLigacao(ePessoa, eTelefoneFixo, "Pessoa X Telefone");
                        if (lTelefoneFixo != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lTelefoneFixo);
                        }
                    }
                }

                // TELEFONES MOVEIS
                var xTelefonesMoveis = xDados.Descendants("TELEFONES_MOVEIS").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES MOVEIS
                foreach (var xTelefoneMovel in xTelefonesMoveis)
                {

                    Entidade eTelefoneMovel = null;
                    eTelefoneMovel = CriarEntidadeTelefone(xTelefoneMovel, eTelefoneMovel);
                    if (eTelefoneMovel != null)
                    {
                        eTelefoneMovel = AdicionarEntidadeNaListaDeEntidades(eTelefoneMovel);
                        Ligacao lTelefoneMovel = CriarLigacao(ePessoa, eTelefoneMovel, "Pessoa X Telefone");
                        if (lTelefoneMovel != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lTelefoneMovel);
                        }
                    }
                }

                // TELEFONES COMERCIAIS
                var xTelefonesComerciais = xDados.Descendants("TELEFONES_COMERCIAIS").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES COMERCIAIS
                foreach (var xTelefoneComercial in xTelefonesComerciais)
                {

                    Entidade eTelefoneComercial = null;
                    eTelefoneComercial = CriarEntidadeTelefone(xTelefoneComercial, eTelefoneComercial);
                    if (eTelefoneComercial != null)
                    {
                        eTelefoneComercial = AdicionarEntidadeNaListaDeEntidades(eTelefoneComercial);
                        Ligacao lTelefoneComercial = CriarLigacao(ePessoa, eTelefoneComercial, "Pessoa X Telefone");
                        if (lTelefoneComercial != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lTelefoneComercial);
                        }
                    }
                }

                // TELEFONES
                var xTelefones = xDados.Descendants("TELEFONES").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES
                // Besides the three typed lists, a plain TELEFONES list is read here and in each
                // partner, unlike the CPF reader.
                foreach (var xTelefone in xTelefones)
                {

                    Entidade eTelefone = null;
                    eTelefone = CriarEntidadeTelefone(xTelefone, eTelefone);
                    if (eTelefone != null)
                    {
                        eTelefone = AdicionarEntidadeNaListaDeEntidades(eTelefone);
                        Ligacao lTelefone = CriarLigacao(ePessoa, eTelefone, "Pessoa X Telefone");
                        if (lTelefone != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lTelefone);
                        }
                    }
                }
            }

            // EMAILS
            if (ItensSelecionados.Email)
            {
                var xEmails = xDados.Descendants("EMAILS").Elements("EMAIL"); //RETORNAR TODOS OS EMAILS
                foreach (var xEmail in xEmails)
                {
                    Entidade eEmail = null;
                    eEmail = CriarEntidadeEmail(xEmail, eEmail);
                    if (eEmail != null)
                    {
                        eEmail = AdicionarEntidadeNaListaDeEntidades(eEmail);
                        Ligacao lEmail = CriarLigacao(ePessoa, eEmail, "Pessoa X Email");
                        if (lEmail != null)
                        {
                            AdicionarLigacaoNaListaDeLigacoes(lEmail);
                        }
                    }
                }
            }
            //QSA = RETORNAR TODOS OS Socios
            if (ItensSelecionados.Pessoa)
            {
                // Partners are the last section, so returning here only skips them.
                if (xSocios == null)
                    return;

                if (!xSocios.Descendants().Elements("DADOS").Any())
                    return;

                xDados = xSocios.Descendants().Elements("DADOS").FirstOrDefault();

                // Descendants("SOCIO") finds partner elements at any depth under DADOS; each is
                // read as a person or a company from the length of its DOCUMENTO.
                var xSocio = xDados.Descendants("SOCIO"); //RETORNAR TODOS OS Socios
                foreach (var item in xSocio)
                {
                    Entidade eSocio = null;
                    // DOCUMENTO must be present on every SOCIO, because CriarEntidadePessoaPorNome
                    // reads its value without a null check.
                    eSocio = CriarEntidadePessoaPorNome(item, eSocio);
                    if (eSocio != null)
                    {
                        eSocio = AdicionarEntidadeNaListaDeEntidades(eSocio);
                        // Partner is EntidadeA and company EntidadeB here; the duplicate check in
                        // AdicionarLigacaoNaListaDeLigacoes still matches a Sócio link stored in
                        // the other direction with the same hash.
                        Ligacao lSocio = CriarLigacaoSociedade(eSocio, ePessoa, "Sócio", item);
                        AdicionarLigacaoNaListaDeLigacoes(lSocio);

                        // ENDERECOS
                        if (ItensSelecionados.Endereco)
                        {
                            // Addresses, phones and emails inside each SOCIO element are linked to
                            // the partner, not to the company.
                            var xEnderecos = item.Descendants("ENDERECOS").Elements("ENDERECO"); //RETORNAR TODOS OS ENDEREÇOS
                            foreach (var xEndereco in xEnderecos)
                            {
                                Entidade eEndereco = null;
                                eEndereco = CriarEntidadeEndereco(xEndereco, eEndereco);
                                if (eEndereco != null)
                                {
                                    eEndereco = AdicionarEntidadeNaListaDeEntidades(eEndereco);
                                    Ligacao lEndereco = CriarLigacao(eSocio, eEndereco, "Localização");
                                    if (lEndereco != null)
                                    {
                                        AdicionarLigacaoNaListaDeLigacoes(lEndereco);
                                    }
                                }
                            }
                        }

                        // TELEFONES FIXOS
                        if (ItensSelecionados.Telefone)
                        {
                            var xTelefonesFixos = item.Descendants("TELEFONES_FIXOS").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES
                            foreach (var xTelefoneFixo in xTelefonesFixos)
                            {

                                Entidade eTelefoneFixo = null;
                                eTelefoneFixo = CriarEntidadeTelefone(xTelefoneFixo, eTelefoneFixo);
                                if (eTelefoneFixo != null)
                                {
                                    eTelefoneFixo = AdicionarEntidadeNaListaDeEntidades(eTelefoneFixo);
                                    Ligacao lTelefoneFixo = CriarLigacao(eSocio, eTelefoneFixo, "Pessoa X Telefone");
                                    if (lTelefoneFixo != null)
                                    {
                                        AdicionarLigacaoNaListaDeLigacoes(lTelefoneFixo);
                                    }
                                }
                            }

                            // TELEFONES MOVEIS
                            var xTelefonesMoveis = item.Descendants("TELEFONES_MOVEIS").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES MOVEIS
                            foreach (var xTelefoneMovel in xTelefonesMoveis)
                            {
                                Entidade eTelefoneMovel = null;
                                eTelefoneMovel = CriarEntidadeTelefone(xTelefoneMovel, eTelefoneMovel);
                                if (eTelefoneMovel != null)
                                {
                                    eTelefoneMovel = AdicionarEntidadeNaListaDeEntidades(eTelefoneMovel);
                                    Ligacao lTelefoneMovel = CriarLigacao(eSocio, eTelefoneMovel, "Pessoa X Telefone");
                                    if (lTelefoneMovel != null)
                                    {
                                        AdicionarLigacaoNaListaDeLigacoes(lTelefoneMovel);
                                    }
                                }
                            }

                            // TELEFONES COMERCIAIS
                            var xTelefonesComerciais = item.Descendants("TELEFONES_COMERCIAIS").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES COMERCIAIS
                            foreach (var xTelefoneComercial in xTelefonesComerciais)
                            {
                                Entidade eTelefoneComercial = null;
                                eTelefoneComercial = CriarEntidadeTelefone(xTelefoneComercial, eTelefoneComercial);
                                if (eTelefoneComercial != null)
                                {
                                    eTelefoneComercial = AdicionarEntidadeNaListaDeEntidades(eTelefoneComercial);
                                    Ligacao lTelefoneComercial = CriarLigacao(eSocio, eTelefoneComercial, "Pessoa X Telefone");
                                    if (lTelefoneComercial != null)
                                    {
                                        AdicionarLigacaoNaListaDeLigacoes(lTelefoneComercial);
                                    }
                                }
                            }

                            // TELEFONES
                            var xTelefones = item.Descendants("TELEFONES").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES
                            foreach (var xTelefone in xTelefones)
                            {
                                Entidade eTelefone = null;
                                eTelefone = CriarEntidadeTelefone(xTelefone, eTelefone);
                                if (eTelefone != null)
                                {
                                    eTelefone = AdicionarEntidadeNaListaDeEntidades(eTelefone);
                                    Ligacao lTelefone = CriarLigacao(eSocio, eTelefone, "Pessoa X Telefone");
                                    if (lTelefone != null)
                                    {
                                        AdicionarLigacaoNaListaDeLigacoes(lTelefone);
                                    }
                                }
                            }
                        }

                        // EMAILS
                        if (ItensSelecionados.Email)
                        {
                            var xEmails = item.Descendants("EMAILS").Elements("EMAIL"); //RETORNAR TODOS OS EMAILS
                            foreach (var xEmail in xEmails)
                            {
                                Entidade eEmail = null;
                                eEmail = CriarEntidadeEmail(xEmail, eEmail);
                                if (eEmail != null)
                                {
                                    eEmail = AdicionarEntidadeNaListaDeEntidades(eEmail);
                                    Ligacao lEmail = CriarLigacao(eSocio, eEmail, "Pessoa X Email");
                                    if (lEmail != null)
                                    {
                                        AdicionarLigacaoNaListaDeLigacoes(lEmail);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Name search: only the first PESSOA under DADOS is used, and its own address fields, not
        /// an ENDERECOS list, form the one address entity.
        /// </summary>
        public void DesserializarPesquisaPessoaPorNome(XDocument xRetorno)
        {
            if (xRetorno == null)
                return;

            if (!xRetorno.Descendants().Elements("DADOS").Any())
                return;

            // First() throws InvalidOperationException when DADOS holds no PESSOA; the guard above
            // checks only for DADOS.
            var xProc = xRetorno.Descendants("DADOS").Elements("PESSOA").First();

            // PESSOA
            Entidade ePessoa = null;
            ePessoa = CriarEntidadePessoaPorNome(xProc, ePessoa);
            if (ePessoa != null)
            {
                ePessoa = AdicionarEntidadeNaListaDeEntidades(ePessoa);
            }

            // ENDERECOS
            if (ItensSelecionados.Endereco)
            {
                Entidade eEndereco = null;
                // CriarEntidadeEndereco reads LOGRADOURO, NUMERO and the other fields straight
                // from the PESSOA element.
                eEndereco = CriarEntidadeEndereco(xProc, eEndereco);
                if (eEndereco != null)
                {
                    eEndereco = AdicionarEntidadeNaListaDeEntidades(eEndereco);
                    Ligacao lEndereco = CriarLigacao(ePessoa, eEndereco, "Localização");
                    if (lEndereco != null)
                    {
                        AdicionarLigacaoNaListaDeLigacoes(lEndereco);
                    }
                }
            }
        }

        /// <summary>
        /// Phone search: the first PESSOA becomes the owner, and the searched number itself, not a
        /// number from the answer, becomes the phone entity.
        /// </summary>
        public void DesserializarPesquisaPessoaPorTelefone(XDocument xRetorno, string valor)
        {
            if (xRetorno == null)
                return;

            if (!xRetorno.Descendants().Elements("DADOS").Any())
                return;

            var xPro = xRetorno.Descendants("DADOS").Elements("PESSOA").First();

            Entidade ePessoa = null;
            ePessoa = CriarEntidadePessoaPorNome(xPro, ePessoa);
            if (ePessoa != null)
            {
                ePessoa = AdicionarEntidadeNaListaDeEntidades(ePessoa);
            }

            // Wraps the searched value as <TELEFONE>value</TELEFONE>; it has no TELEFONE child, so
            // CriarAtributoEntidade falls back to the element's own name and text. Example: valor
            // 011987654321 is stored whole, zeros included, while Consultas split it into DDD and
            // number.
            XElement xTelefone = new XElement("TELEFONE", valor);
            Entidade eTelefone = null;
            eTelefone = CriarEntidadeTelefone(xTelefone, eTelefone);
            if (eTelefone != null)
            {
                eTelefone = AdicionarEntidadeNaListaDeEntidades(eTelefone);
                // The owner link takes the CATEGORIA text of the PESSOA element as its Tipo
                // attribute.
                Ligacao lTelefone = CriarLigacaoProprietario(ePessoa, eTelefone, "Pessoa X Telefone", xPro);
                if (lTelefone != null)
                {
                    AdicionarLigacaoNaListaDeLigacoes(lTelefone);
                }
            }
        }

        /// <summary>
        /// Address search: the searched address becomes one entity and every PESSOA in the answer
        /// is linked to it, together with the phones found in each person.
        /// </summary>
        public void DesserializarPesquisaPessoaPorEndereco(XDocument xRetorno, string valor)
        {
            if (xRetorno == null)
                return;

            if (!xRetorno.Descendants().Elements("DADOS").Any())
                return;

            // Rebuilds the address from the search value with each part trimmed: "Rua X , 10,
            // Cidade, UF" gives LOGRADOURO Rua X, NUMERO 10, CIDADE Cidade and UF UF. Fewer than
            // four parts throw IndexOutOfRangeException; parts after the fourth are ignored.
            XElement xEndereco = new XElement("ENDERECO");
            xEndereco.Add(new XElement("LOGRADOURO", valor.Split(",")[0].Trim()));
            xEndereco.Add(new XElement("NUMERO", valor.Split(",")[1].Trim()));
            xEndereco.Add(new XElement("CIDADE", valor.Split(",")[2].Trim()));
            xEndereco.Add(new XElement("UF", valor.Split(",")[3].Trim()));

            Entidade eEndereco = null;
            eEndereco = CriarEntidadeEndereco(xEndereco, eEndereco);
            // Without an address entity nothing else is built, so the whole answer is dropped.
            if (eEndereco == null)
                return;

            eEndereco = AdicionarEntidadeNaListaDeEntidades(eEndereco);

            var xPessoas = xRetorno.Descendants("DADOS").Elements("PESSOA");

            foreach (var xPessoa in xPessoas)
            {
                Entidade ePessoa = null;
                ePessoa = CriarEntidadePessoaPorNome(xPessoa, ePessoa);
                if (ePessoa != null)
                {
                    ePessoa = AdicionarEntidadeNaListaDeEntidades(ePessoa);
                    // Address is EntidadeA and person EntidadeB, the reverse of the Localização
                    // links built from person answers; the duplicate check accepts either order.
                    Ligacao lll = CriarLigacao(eEndereco, ePessoa, "Localização");
                    AdicionarLigacaoNaListaDeLigacoes(lll);

                    var xTelefones = xPessoa.Descendants("TELEFONES").Elements("TELEFONE"); //RETORNAR TODOS OS TELEFONES
                    foreach (var xTelefone in xTelefones)
                    {
                        Entidade eTelefone = null;
                        eTelefone = CriarEntidadeTelefone(xTelefone, eTelefone);
                        if (eTelefone != null)
                        {
                            eTelefone = AdicionarEntidadeNaListaDeEntidades(eTelefone);
                            Ligacao lTelefone = CriarLigacao(ePessoa, eTelefone, "Pessoa X Telefone");
                            AdicionarLigacaoNaListaDeLigacoes(lTelefone);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// E-mail search: the first PESSOA becomes the person, and the e-mail is read from an EMAIL
        /// child of that same element.
        /// </summary>
        public void DesserializarPesquisaPessoaPorEmail(XDocument xRetorno)
        {
            if (xRetorno == null)
                return;

            if (!xRetorno.Descendants().Elements("DADOS").Any())
                return;

            // First() throws InvalidOperationException when DADOS contains no PESSOA element.
            var xProcessos = xRetorno.Descendants("DADOS").Elements("PESSOA").First();
            Entidade eProcesso = null;
            eProcesso = CriarEntidadePessoaPorNome(xProcessos, eProcesso);
            if (eProcesso != null)
            {
                eProcesso = AdicionarEntidadeNaListaDeEntidades(eProcesso);
            }

            Entidade eEmail = null;
            eEmail = CriarEntidadeEmail(xProcessos, eEmail);
            if (eEmail != null)
            {
                eEmail = AdicionarEntidadeNaListaDeEntidades(eEmail);

                Ligacao lEmail = CriarLigacao(eProcesso, eEmail, "Pessoa X Email");
                if (lEmail != null)
                {
                    AdicionarLigacaoNaListaDeLigacoes(lEmail);
                }
            }
        }


        /// <summary>
        /// Fills a Pessoa Física entity (new when eEntidade is null) and returns it only if at
        /// least one specific attribute was set; otherwise it returns null, which callers treat as
        /// nothing to add. Writing the Origem preset does not count toward that total.
        /// </summary>
        private Entidade CriarEntidadePessoaFisica(XElement xDados, Entidade eEntidade)
        {
            // The interface name selects the provider entity mapping, whose NomeNoCaseboard
            // selects the model; a missing mapping makes the next line throw
            // NullReferenceException.
            EntidadePadrao EntidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo, EntidadePadrao.NomeNoCaseboard);
            if (eEntidade == null)
            {
                // New entities get the model's first icon; Icones must hold at least one entry, as
                // First() throws on an empty sequence.
                eEntidade = new Entidade(EntidadeModelo, App.UsuarioLogado.UsuarioID, EntidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int rAtributos = 0;
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "NOME", "Nome");
            // XElement.ToString() returns the element markup, tags included, not only its text;
            // that string goes through SomenteNumeros and is then left-padded with zeros to 11
            // characters, e.g. 123456789 becomes 00123456789.
            String Documento = xDados.Element("CPF")?.ToString();
            if (!string.IsNullOrEmpty(Documento))
            {
                Documento = StringHelper.SomenteNumeros(Documento).PadLeft(11, '0');
            }
            // A null or empty document adds nothing, since the string overload skips empty values.
            rAtributos += CriarAtributoEntidade(jAtributos, Documento, EntidadePadrao, EntidadeModelo, "CPF");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "SEXO", "Sexo");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "DATA_NASC", "Data de Nascimento");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "NOME_MAE", "Nome da Mãe");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "ESCOLARIDADE", "Escolaridade");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "RG", "RG");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "UF_RG", "UF-RG");

            // The hash is computed only after all attributes are in, using the entity's
            // discriminator attributes; it is the value AdicionarEntidadeNaListaDeEntidades
            // compares.
            if (rAtributos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                // Stores the filled JSON back on the entity; the changes above were made on the
                // JObject returned by GetJAtributos.
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }

            return null;
        }
        /// <summary>
        /// Same pattern for Pessoa Jurídica; used for CNPJ answers and for PARTICIPACAO and
        /// OCUPACAO elements, so every field is optional and any subset may fill the entity.
        /// </summary>
        private Entidade CriarEntidadePessoaJuridica(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao EntidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
            EntidadeModelo EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo, EntidadePadrao.NomeNoCaseboard);
            if (eEntidade == null)
            {
                eEntidade = new Entidade(EntidadeModelo, App.UsuarioLogado.UsuarioID, EntidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int rAtributos = 0;
            // Same markup-to-digits handling as the CPF, padded to 14 characters.
            String Documento = xDados.Element("CNPJ")?.ToString();
            if (!string.IsNullOrEmpty(Documento))
            {
                Documento = StringHelper.SomenteNumeros(Documento).PadLeft(14, '0');
            }
            rAtributos += CriarAtributoEntidade(jAtributos, Documento, EntidadePadrao, EntidadeModelo, "CNPJ");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "RAZAO_SOCIAL", "Razão Social");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "FANTASIA", "Nome Fantasia");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "DATA_ABERTURA", "Data de Abertura");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "SITUACAO_CADASTRAL", "Situação Cadastral");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "DATA_SITUACAO_CADASTRAL", "Data Situação Cadastral");

            double capitalSocial;
            // A missing or unparsable CAPITAL_SOCIAL leaves capitalSocial at 0 and is skipped, as
            // is 0 or a negative value. The number is divided by 100 before it is stored: 1500000
            // becomes 15000.
            double.TryParse(xDados.Element("CAPITAL_SOCIAL")?.Value.ToString(), out capitalSocial);
            if (capitalSocial > 0)
            {
                rAtributos += CriarAtributoEntidade(jAtributos, (capitalSocial / 100).ToString(), EntidadePadrao, EntidadeModelo, "Capital Social");
            }

            // Code and description are joined with a hyphen: CNAE A and CNAEDescricao B give A-B;
            // a missing description gives A-, because a null operand concatenates as empty.
            if (!string.IsNullOrEmpty(xDados.Element("CNAE")?.Value.ToString()))
            {
                var cnae = xDados.Element("CNAE")?.Value + "-" + xDados.Element("CNAEDescricao")?.Value;
                rAtributos += CriarAtributoEntidade(jAtributos, cnae, EntidadePadrao, EntidadeModelo, "CNAE");
            }

            // Same joining for the secondary activity and its description.
            if (!string.IsNullOrEmpty(xDados.Element("CNAE_SECUNDARIO")?.Value.ToString()))
            {
                var cnae = xDados.Element("CNAE_SECUNDARIO")?.Value + "-" + xDados.Element("CNAE_SECUNDARIO_DESCRICAO")?.Value;
                rAtributos += CriarAtributoEntidade(jAtributos, cnae, EntidadePadrao, EntidadeModelo, "CNAE Secundário");
            }

            // Same joining for legal nature code and description; the local is named cnae in all
            // three blocks.
            if (!string.IsNullOrEmpty(xDados.Element("NATUREZA_JURIDICA")?.Value.ToString()))
            {
                var cnae = xDados.Element("NATUREZA_JURIDICA")?.Value + "-" + xDados.Element("DESCRICAO_NATUREZA_JURIDICA")?.Value;
                rAtributos += CriarAtributoEntidade(jAtributos, cnae, EntidadePadrao, EntidadeModelo, "Natureza Jurídica");
            }

            if (rAtributos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }

            return null;
        }
        /// <summary>
        /// Chooses person or company from the raw DOCUMENTO length: exactly 11 characters selects
        /// Pessoa Física, any other length Pessoa Jurídica. The document is not padded here, so a
        /// 10-character value is treated as a company.
        /// </summary>
        private Entidade CriarEntidadePessoaPorNome(XElement xDados, Entidade eEntidade)
        {
            // DOCUMENTO is required: without it Element returns null and .Value throws
            // NullReferenceException.
            String Documento = xDados.Element("DOCUMENTO").Value;
            EntidadePadrao EntidadePadrao = null;
            if (Documento.Length == 11)
            {
                EntidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            }
            else
            {
                EntidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
            }

            EntidadeModelo EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo, EntidadePadrao.NomeNoCaseboard);
            if (eEntidade == null)
            {
                eEntidade = new Entidade(EntidadeModelo, App.UsuarioLogado.UsuarioID, EntidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int rAtributos = 0;
            // Same length test as above; for a person NOME is the name and birth date and mother's
            // name are read, for a company NOME becomes Razão Social.
            if (Documento.Length == 11)
            {
                rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "NOME", "Nome");
                rAtributos += CriarAtributoEntidade(jAtributos, Documento, EntidadePadrao, EntidadeModelo, "CPF");
                rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "DATA_NASC", "Data de Nascimento");
                rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "NOME_MAE", "Nome da Mãe");
            }
            else
            {
                rAtributos += CriarAtributoEntidade(jAtributos, Documento, EntidadePadrao, EntidadeModelo, "CNPJ");
                rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "NOME", "Razão Social");
            }

            if (rAtributos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }

            return null;
        }
        /// <summary>
        /// Builds a relative from a PARENTE element with only name and CPF as specific attributes.
        /// </summary>
        private Entidade CriarEntidadePessoaParente(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao EntidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo, EntidadePadrao.NomeNoCaseboard);
            if (eEntidade == null)
            {
                eEntidade = new Entidade(EntidadeModelo, App.UsuarioLogado.UsuarioID, EntidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int rAtributos = 0;
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "NOME", "Nome");
            // Uses .Value, the element text, unlike CriarEntidadePessoaFisica, which passes the
            // markup; the result is padded to 11 characters.
            String Documento = xDados.Element("CPF")?.Value;
            Documento = StringHelper.SomenteNumeros(Documento).PadLeft(11, '0');
            rAtributos += CriarAtributoEntidade(jAtributos, Documento, EntidadePadrao, EntidadeModelo, "CPF");

            if (rAtributos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }

            return null;
        }
        /// <summary>
        /// Reads up to eight address fields; elements rebuilt from a search value carry only
        /// street, number, city and state, and the other fields are skipped as missing.
        /// </summary>
        private Entidade CriarEntidadeEndereco(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao EntidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
            EntidadeModelo EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo, EntidadePadrao.NomeNoCaseboard);
            if (eEntidade == null)
            {
                eEntidade = new Entidade(EntidadeModelo, App.UsuarioLogado.UsuarioID, EntidadeModelo.Icones.First());
            }


            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int rAtributos = 0;
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "TIPO_LOGRADOURO", "Tipo");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "LOGRADOURO", "Logradouro");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "NUMERO", "Número");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "COMPLEMENTO", "Complemento");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "BAIRRO", "Bairro");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "CIDADE", "Cidade");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "UF", "UF");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "CEP", "CEP");

            if (rAtributos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }

            return null;
        }
        /// <summary>
        /// Single attribute Número, taken from a TELEFONE child or, for the TELEFONE elements of
        /// the phone lists, from the element's own text.
        /// </summary>
        private Entidade CriarEntidadeTelefone(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao EntidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
            EntidadeModelo EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo, EntidadePadrao.NomeNoCaseboard);
            if (eEntidade == null)
            {
                eEntidade = new Entidade(EntidadeModelo, App.UsuarioLogado.UsuarioID, EntidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int rAtributos = 0;
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "TELEFONE", "Número");

            if (rAtributos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }

            return null;
        }
        /// <summary>
        /// Single attribute Email, taken from an EMAIL child of a PESSOA element or, for the EMAIL
        /// elements of an EMAILS list, from the element's own text.
        /// </summary>
        private Entidade CriarEntidadeEmail(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao EntidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Email");
            EntidadeModelo EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo, EntidadePadrao.NomeNoCaseboard);
            if (eEntidade == null)
            {
                eEntidade = new Entidade(EntidadeModelo, App.UsuarioLogado.UsuarioID, EntidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int rAtributos = 0;
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "EMAIL", "Email");

            if (rAtributos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }

            return null;
        }
        /// <summary>
        /// Tax-status entity built from SITUACAO_RF and DATA_CONSULTA_RF, both read as children of
        /// the DADOS element passed in.
        /// </summary>
        private Entidade CriarEntidadeSituacaoReceita(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao EntidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Situação na Receita");
            EntidadeModelo EntidadeModelo = ModeloHelper.GetEntidade(App.Modelo, EntidadePadrao.NomeNoCaseboard);
            if (eEntidade == null)
            {
                eEntidade = new Entidade(EntidadeModelo, App.UsuarioLogado.UsuarioID, EntidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int rAtributos = 0;
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "SITUACAO_RF", "Situação na Receita");
            rAtributos += CriarAtributoEntidade(jAtributos, xDados, EntidadePadrao, EntidadeModelo, "DATA_CONSULTA_RF", "Data da Consulta");

            if (rAtributos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = EntidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }

            return null;
        }

        /// <summary>
        /// Builds a link whose only attribute value is the Origem preset; nome is the provider's
        /// interface name of the link type. Its hash comes from the model attributes marked
        /// Discriminador, which is what AdicionarLigacaoNaListaDeLigacoes compares.
        /// </summary>
        public Ligacao CriarLigacao(Entidade entidadeA, Entidade entidadeB, String nome)
        {
            LigacaoPadrao LigacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            // A nome absent from itemPadrao.Ligacoes leaves LigacaoPadrao null and makes this line
            // throw NullReferenceException.
            LigacaoModelo LigacaoModelo = ModeloHelper.GetLigacao(App.Modelo, LigacaoPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(LigacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = LigacaoModelo.Nome,
                AtributosDiscriminadores = LigacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Employee link carrying Cargo and Faixa Salarial read from the OCUPACAO element.
        /// </summary>
        public Ligacao CriarLigacaoEmpregado(Entidade entidadeA, Entidade entidadeB, String nome, XElement xDados)
        {
            LigacaoPadrao LigacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo LigacaoModelo = ModeloHelper.GetLigacao(App.Modelo, LigacaoPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(LigacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            // Cargo joins CBO and DESCRICAO_CBO with a hyphen; when CBO exists DESCRICAO_CBO must
            // too, or .Value on null throws. Without CBO cargo is empty and the string overload
            // stores nothing.
            string cargo = xDados.Element("CBO") == null ? string.Empty : xDados.Element("CBO").Value + "-" + xDados.Element("DESCRICAO_CBO").Value;
            CriarAtributoLigacao(jAtributos, cargo, LigacaoPadrao, LigacaoModelo, "Cargo");
            CriarAtributoLigacao(jAtributos, xDados, LigacaoPadrao, LigacaoModelo, "FAIXA_SALARIO", "Faixa Salarial");

            AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = LigacaoModelo.Nome,
                AtributosDiscriminadores = LigacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Generic link whose Relação attribute is read from a child element named relacao.
        /// </summary>
        public Ligacao CriarLigacaoRelacao(Entidade entidadeA, Entidade entidadeB, String nome, XElement jDados)
        {
            LigacaoPadrao LigacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo LigacaoModelo = ModeloHelper.GetLigacao(App.Modelo, LigacaoPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(LigacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            CriarAtributoLigacao(jAtributos, jDados, LigacaoPadrao, LigacaoModelo, "relacao", "Relação");

            AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = LigacaoModelo.Nome,
                AtributosDiscriminadores = LigacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// The link type is fixed to the Parentesco mapping, and the PARENTESCO text becomes
        /// Relação.
        /// </summary>
        public Ligacao CriarLigacaoParentesco(Entidade entidadeA, Entidade entidadeB, XElement xDados)
        {
            LigacaoPadrao LigacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "Parentesco");
            LigacaoModelo LigacaoModelo = ModeloHelper.GetLigacao(App.Modelo, LigacaoPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(LigacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            CriarAtributoLigacao(jAtributos, xDados, LigacaoPadrao, LigacaoModelo, "PARENTESCO", "Relação");

            AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = LigacaoModelo.Nome,
                AtributosDiscriminadores = LigacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Owner link whose Tipo attribute comes from the CATEGORIA child of the given element.
        /// </summary>
        public Ligacao CriarLigacaoProprietario(Entidade entidadeA, Entidade entidadeB, String nome, XElement jDados)
        {
            LigacaoPadrao LigacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo LigacaoModelo = ModeloHelper.GetLigacao(App.Modelo, LigacaoPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(LigacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            CriarAtributoLigacao(jAtributos, jDados, LigacaoPadrao, LigacaoModelo, "CATEGORIA", "Tipo");

            AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = LigacaoModelo.Nome,
                AtributosDiscriminadores = LigacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Partner link with cargo, entry date and share; the same element also supplies the
        /// partner or company data to the entity helpers.
        /// </summary>
        public Ligacao CriarLigacaoSociedade(Entidade entidadeA, Entidade entidadeB, String nome, XElement jDados)
        {
            LigacaoPadrao LigacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo LigacaoModelo = ModeloHelper.GetLigacao(App.Modelo, LigacaoPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(LigacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            JObject jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            CriarAtributoLigacao(jAtributos, jDados, LigacaoPadrao, LigacaoModelo, "CARGO", "Cargo");
            CriarAtributoLigacao(jAtributos, jDados, LigacaoPadrao, LigacaoModelo, "DATA_ENTRADA", "Data de Entrada");
            CriarAtributoLigacao(jAtributos, jDados, LigacaoPadrao, LigacaoModelo, "PARTICIPACAO", "Participação");

            AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = LigacaoModelo.Nome,
                AtributosDiscriminadores = LigacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Returns 1 when it stores a value and 0 otherwise, so callers sum the results to know
        /// whether anything was filled. An attribute already present is never overwritten, so the
        /// first value wins.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, XElement xDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, String nomeJson, String nomeInterface)
        {

            // nomeInterface must exist in the provider mapping and its NomeNoCaseboard in the
            // model; otherwise a null here throws on the next dereference.
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);

            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                // First choice: a child element named nomeJson with non-empty text.
                if (!string.IsNullOrEmpty(xDados.Element(nomeJson)?.Value.ToString()))
                {
                    AtributoHelperSetParametros parametrosSetAtributos = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = xDados.Element(nomeJson).Value.ToString(), MascaraCustomizada = "", GerarHash = false };
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);
                    return 1;
                }
                else if(xDados.Name == nomeJson)
                {
                    // Fallback when xDados itself is the value element, e.g.
                    // <TELEFONE>...</TELEFONE> with nomeJson TELEFONE; the element's own text is
                    // stored as it is.
                    AtributoHelperSetParametros parametrosSetAtributos = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = xDados.Value.ToString(), MascaraCustomizada = "", GerarHash = false };
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Same rule for values computed by the caller, such as padded documents or joined codes;
        /// null or empty gives 0.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, String xDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, String nomeInterface)
        {

            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);

            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!string.IsNullOrEmpty(xDados))
                {
                    AtributoHelperSetParametros parametrosSetAtributos = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = xDados, MascaraCustomizada = "", GerarHash = false };
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Writes into a standard attribute, found in the standard entity list rather than the
        /// entity model, and overwrites any existing value. The child nomeJson must exist, since
        /// its .Value is read without a null check.
        /// </summary>
        public static int CriarAtributoPadraoEntidade(JObject jAtributos, XElement xDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, String nomeJson, String nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);

            AtributoModelo atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atributo => atributo.Nome == atributoPadrao.NomeNoCaseboard);

            if (!String.IsNullOrEmpty(xDados.Element(nomeJson).Value.ToString()))
            {
                AtributoHelperSetParametros parametrosSetAtributos = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = xDados.Element(nomeJson).Value.ToString(), MascaraCustomizada = "", GerarHash = false };
                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Link counterpart of CriarAtributoEntidade: a child element only, no fallback to the
        /// element's own name, and existing values are kept.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, XElement xDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, String nomeXML, String nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);

            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!string.IsNullOrEmpty(xDados.Element(nomeXML)?.Value.ToString()))
                {
                    AtributoHelperSetParametros parametrosSetAtributos = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = xDados.Element(nomeXML).Value.ToString(), MascaraCustomizada = "", GerarHash = false };
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// String overload for caller-built values such as the joined cargo; null or empty values
        /// are skipped.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, string xDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, String nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);

            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!string.IsNullOrEmpty(xDados))
                {
                    AtributoHelperSetParametros parametrosSetAtributos = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = xDados, MascaraCustomizada = "", GerarHash = false };
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Maps an entity type to the localized text that says where that item appears in this
        /// service's answers; null or unlisted types get the not-available text.
        /// </summary>
        internal static string GetDescricaoDeItemRespostaDaConsulta(TipoEntidadeED? tipoEntidade)
        {
            if (tipoEntidade.HasValue)
            {
                switch (tipoEntidade.Value)
                {
                    case TipoEntidadeED.pessoa:
                        return Lang.Label("Todos_os_itens_de_pesquisa_do_WebService_retornam_a_informacao_de_pessoa_vinculada_ao_item_pesquisado");
                    case TipoEntidadeED.empresa:
                    case TipoEntidadeED.PESSOA_E_EMPRESA:
                    case TipoEntidadeED.PESSOA_EMPRESA:
                        return Lang.Label("Este_item_esta_disponivel_na_resposta_da_consulta_por_Empresa_e_Pessoa");
                    case TipoEntidadeED.IOC:
                    case TipoEntidadeED.foto:
                    case TipoEntidadeED.THREAT_INTELLIGENCE:
                        // The P0 placeholder is filled with the localized Pessoa label.
                        return Lang.Label("Este_item_esta_disponivel_como_parte_da_resposta_de_consulta_por_P0", Lang.Label("Pessoa"));
                    default:
                        break;
                }
            }

            return Lang.Label("Este_item_de_resposta_nao_esta_disponivel_no_servico");
        }

        #endregion
        #endregion
    }
}
