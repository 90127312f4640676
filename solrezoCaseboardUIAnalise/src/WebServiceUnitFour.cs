/*
 * Queries a remote people-and-company lookup service over HTTP GET and turns its XML replies into
 * graph entities (Entidade) and links (Ligacao), which are added to lists the caller supplies.
 * GerarToken fetches a token during construction, and Consultas appends that token to every query
 * it builds. Consultas returns the unwrapped reply text, which a Desserializar* method then
 * parses. Those methods build entities through the Criar* helpers, which copy XML child elements
 * into attributes and compute a discriminator hash. They then merge each result through
 * AdicionarEntidadeNaListaDeEntidades and AdicionarLigacaoNaListaDeLigacoes, so repeated records
 * collapse into one entity or link. Several deserializers call Consultas again themselves,
 * chaining profile, linked-person, death and CCF lookups from one document number.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using System.Data;
using System.Xml.Linq;
using System.Data.SQLite;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise;

/// <summary>
/// Holds the login and token for one session plus the shared output lists. Every deserializer
/// writes into ListaEntidades and ListaLigacoes, and the caller reads those lists afterwards.
/// </summary>
public  class WebServiceUnitFour
{
    #region Declarations
    /// <summary>
    /// Every request URL is this base, then "/" and an action name, then a query string.
    /// </summary>
    private const string UrlBase = "https://wsi3.unitfour.com.br/intouchws.asmx";
    private const ServicosED Servico = ServicosED.UnitFour;
    private string Usuario { get; set; }
    private string Senha { get; set; }
    private string Empresa { get; set; }
    /// <summary>
    /// Set only by GerarToken, from the text of its reply. Consultas sends it with every query.
    /// </summary>
    private string Token { get; set; }
    /// <summary>
    /// True after a token reply that does not carry the invalid-login message. GerarToken sets it
    /// to false whenever it fails.
    /// </summary>
    public bool TokenValido { get; set; }
    /// <summary>
    /// Its flags decide which categories (phones, addresses, emails, partners, tax status, linked
    /// persons, death, CCF) the deserializers add.
    /// </summary>
    public SelectedItemED ItensSelecionados { get; set; }
    public List<Entidade> ListaEntidades { get; set; }
    public List<Ligacao> ListaLigacoes { get; set; }
    /// <summary>
    /// Provider mapping taken from App.Modelo.ItensPadrao. It translates interface names such as
    /// "Telefone" into model names. Only the four-argument constructor sets it, and every Criar*
    /// and Complemento* method reads it.
    /// </summary>
    private ItemPadrao ItemPadrao;
    /// <summary>
    /// Preset that writes the service's ServicosED name into the "Origem" attribute. It is applied
    /// to each new entity before that entity's own fields are copied.
    /// </summary>
    private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
    /// <summary>
    /// Same "Origem" preset, applied to every new link.
    /// </summary>
    private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }
    /// <summary>
    /// Field initializers run before either constructor body, so these lists are already filled
    /// when the four-argument constructor searches them for "Origem".
    /// </summary>
    private List<AtributoModelo> AtributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade();
    private List<AtributoModelo> AtributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao();
    #endregion

    /// <summary>
    /// Only authenticates. ItemPadrao, both Origem presets, ItensSelecionados and the output lists
    /// stay unset, so an instance built this way can call Consultas but not the deserializers.
    /// GerarToken throws on a failed login, so construction fails with it.
    /// </summary>
    public WebServiceUnitFour(CredencialED credencial)
    {
        this.Usuario = credencial.Usuario;
        this.Senha = credencial.Senha;
        this.Empresa = credencial.Chave;
        this.GerarToken();
    }

    /// <summary>
    /// The token request runs first, so a bad login throws before any mapping is read. The two
    /// lists are kept by reference, and every entity or link found later is added to them directly.
    /// </summary>
    public WebServiceUnitFour(CredencialED credencial, SelectedItemED itensSelecionados, List<Entidade> listaEntidadesConsulta, List<Ligacao> listaLigacoesConsulta)
    {
        this.Usuario = credencial.Usuario;
        this.Senha = credencial.Senha;
        this.Empresa = credencial.Chave;
        this.GerarToken();

        // FirstOrDefault gives null when no mapping carries this provider name. The Criar* methods
        // read ItemPadrao.Entidades without a check, so they need this lookup to succeed.
        this.ItemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == ServicosED.UnitFour.ToString());
        // ValorAtributo is the service's enum name. AdicionarEntidadeNaListaDeEntidades later
        // looks for that same text in Origem when it merges records.
        this.parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros
        {
            ValorAtributo = ServicosED.UnitFour.ToString(),
            GerarHash = false,
            MascaraCustomizada = "",
            AtributoModelo = AtributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem")
        };

        this.parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros
        {
            ValorAtributo = ServicosED.UnitFour.ToString(),
            GerarHash = false,
            MascaraCustomizada = "",
            AtributoModelo = AtributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem")
        };

        this.ItensSelecionados = itensSelecionados;
        this.ListaEntidades = listaEntidadesConsulta;
        this.ListaLigacoes = listaLigacoesConsulta;
    }

    /// <summary>
    /// Sends the three credentials to the GerarToken action and keeps the whole text of the XML
    /// reply as the token. On success it returns true. On any failure it sets TokenValido to false
    /// and rethrows, so callers see an exception rather than a false result.
    /// </summary>
    public bool GerarToken()
    {
        // The login values are URL-encoded before being inserted into the query string.
        string parameters = "usuario=" + Uri.EscapeDataString(this.Usuario ?? "") + "&senha=" + Uri.EscapeDataString(this.Senha ?? "") + "&cliente=" + Uri.EscapeDataString(this.Empresa ?? "");

        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(UrlBase + "/GerarToken?" + parameters);
            request.Method = "GET";

            // Manual proxy settings come from the app configuration, together with their own
            // credentials.
            if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
            {
                WebProxy myProxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
                myProxy.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
                request.Proxy = myProxy;
            }

            // This check runs after the manual branch. When both flags are set, the system proxy
            // with default credentials replaces the manual one.
            if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
            {
                IWebProxy myProxy = WebRequest.GetSystemWebProxy();
                myProxy.Credentials = CredentialCache.DefaultCredentials;
                request.Proxy = myProxy;
            }

            using (WebResponse response = request.GetResponse())
            {
                Stream answer = response.GetResponseStream();
                // The body is read to the end before the stream is closed, because LoadXml below
                // needs the complete text.
                string _Resultado = new StreamReader(answer).ReadToEnd();
                answer.Close();
                response.Close();

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(_Resultado);

                // The service reports a bad login inside an ordinary reply, not as an HTTP error.
                // The text is therefore searched for that message and turned into an exception.
                if (xmlDoc.InnerText.Contains("Login, Senha ou Cliente Invalidos"))
                {
                    throw new Exception("Login, Senha ou Cliente Invalidos");
                }

                this.TokenValido = true;
                // InnerText joins every text node in the reply. A reply holding a single string
                // element therefore yields just that string as the token.
                this.Token = xmlDoc.InnerText;

                return this.TokenValido;
            }
        }
        catch (Exception ex)
        {
            this.TokenValido = false;
            throw ex;
        }
    }

    /// <summary>
    /// Maps a query key to an action name and query string, sends it with the current token, and
    /// returns the reply text for a Desserializar* method to parse. valores needs as many entries
    /// as the key reads: one for document and name keys, two (area code, number) for phone keys,
    /// and four (street, number, city, state) for address keys.
    /// </summary>
    public string Consultas(string consulta, string[] valores)
    {
        string parameters = string.Empty;
        string urlAction = string.Empty;

        // Keys ending in PJ, plus "cnpj" and "razaoSocial", send the company flag; all others send
        // the person flag. For example, "cpf" and "cnpj" call the same LocalizaPessoasTk action
        // and differ only in tipoPessoa.
        switch (consulta)
        {
            case "cpf":
                urlAction = "LocalizaPessoasTk";
                parameters += "documento=" + valores[0] + "&token=" + this.Token + "&tipoPessoa=PF";
                break;
            case "complemento":
                urlAction = "LocalizaPerfilTk";
                parameters += "documento=" + valores[0] + "&tipoPessoa=PF&token=" + this.Token;
                break;
            case "complementoPJ":
                urlAction = "LocalizaPerfilTk";
                parameters += "documento=" + valores[0] + "&tipoPessoa=PJ&token=" + this.Token;
                break;
            case "pessoasLigadas":
                urlAction = "LocalizaPessoasLigadasTk";
                parameters += "documento=" + valores[0] + "&tipoPessoa=PF&token=" + this.Token;
                break;
            case "obito":
                urlAction = "LocalizaObitoCompletaTk";
                parameters += "documento=" + valores[0] + "&token=" + this.Token;
                break;
            case "ccf":
                urlAction = "LocalizaCCFTk";
                parameters += "documento=" + valores[0] + "&token=" + this.Token;
                break;
            case "cnpj":
                urlAction = "LocalizaPessoasTk";
                parameters += "documento=" + valores[0] + "&token=" + this.Token + "&tipoPessoa=PJ";
                break;
            case "nome":
                urlAction = "LocalizacaoAvancadaTk";
                // The advanced search always sends every field. Unused fields go out as two
                // double-quote characters, and only nome carries data. The name passes through
                // StringHelper.RemoverAcentos and is then upper-cased.
                parameters += string.Format("tipo=PF&parametro=por_nome&nome={0}&ddd=\"\"&telefone=\"\"&endereco=\"\"&numero=\"\"&bairro=\"\"&cep=\"\"&cidade=\"\"&uf=\"\"&token={1}", StringHelper.RemoverAcentos(valores[0]).ToUpper(), this.Token);
                break;
            case "telefonePF":
                urlAction = "LocalizacaoAvancadaTk";
                // valores[0] is the area code and valores[1] the number, both trimmed. Trim throws
                // if either entry is null.
                parameters += string.Format("tipo=PF&parametro=por_telefone&nome=\"\"&ddd={0}&telefone={1}&endereco=\"\"&numero=\"\"&bairro=\"\"&cep=\"\"&cidade=\"\"&uf=\"\"&token={2}", valores[0].Trim(), valores[1].Trim(), this.Token);
                break;
            case "telefonePJ":
                urlAction = "LocalizacaoAvancadaTk";
                parameters += string.Format("tipo=PJ&parametro=por_telefone&nome=\"\"&ddd={0}&telefone={1}&endereco=\"\"&numero=\"\"&bairro=\"\"&cep=\"\"&cidade=\"\"&uf=\"\"&token={2}", valores[0].Trim(), valores[1].Trim(), this.Token);
                break;
            case "razaoSocial":
                urlAction = "LocalizacaoAvancadaTk";
                parameters += string.Format("tipo=PJ&parametro=por_nome&nome={0}&ddd=\"\"&telefone=\"\"&endereco=\"\"&numero=\"\"&bairro=\"\"&cep=\"\"&cidade=\"\"&uf=\"\"&token={1}", StringHelper.RemoverAcentos(valores[0]).ToUpper(), this.Token);
                break;
            case "enderecoPF":
                urlAction = "LocalizacaoAvancadaTk";
                // Street, number, city and state come from valores[0] to valores[3], while bairro
                // and cep stay empty. CriarEntidadeEndereco(string[]) reads the same four
                // positions for the searched address.
                parameters += string.Format("tipo=PF&parametro=por_endereco&nome=\"\"&ddd=\"\"&telefone=\"\"&endereco={0}&numero={1}&bairro=\"\"&cep=\"\"&cidade={2}&uf={3}&token={4}", valores[0].Trim(), valores[1].Trim(), valores[2].Trim(), valores[3].Trim(), this.Token);
                break;
            case "enderecoPJ":
                urlAction = "LocalizacaoAvancadaTk";
                parameters += string.Format("tipo=PJ&parametro=por_endereco&nome=\"\"&ddd=\"\"&telefone=\"\"&endereco={0}&numero={1}&bairro=\"\"&cep=\"\"&cidade={2}&uf={3}&token={4}", valores[0].Trim(), valores[1].Trim(), valores[2].Trim(), valores[3].Trim(), this.Token);
                break;
            default:
                break;
        }        
        
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(UrlBase + "/" + urlAction + "?" + parameters);
            request.Method = "GET";

            // Unlike GerarToken, this method takes the proxy from the configuration's GetWebProxy
            // helper whenever either proxy flag is set.
            if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual || App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
                request.Proxy = App.ConfiguracaoCaseboard.ProxyDeRede.GetWebProxy();

            using (WebResponse response = request.GetResponse())
            {
                Stream answer = response.GetResponseStream();
                // The service wraps its payload as an escaped string inside a SOAP-style string
                // element. These replaces strip the XML declaration and that wrapper, turn the
                // escaped angle brackets back into markup and drop the line breaks, so the inner
                // payload (for example CONSULTA_PF or ERRO) becomes the root element when parsed.
                // Only &lt; and &gt; are unescaped; every other entity stays as it came.
                string _Resultado = new StreamReader(answer).ReadToEnd().Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "").Replace("<string xmlns=\"http://tempuri.org/\">", "").Replace("</string>", "").Replace("&lt;", "<").Replace("&gt;", ">").Replace("\r\n", "");
                answer.Close();
                response.Close();

                XDocument doc;
                // This parse only checks for the daily-limit error. The parsed document is then
                // discarded and the text returned, so each deserializer parses the text again.
                doc = XDocument.Load(XmlReader.Create(new StringReader(_Resultado)));

                // Only this exact error text stops the call here. Any other ERRO reply is returned
                // as normal text, and each deserializer decides whether it throws, returns null or
                // returns quietly.
                if (doc.Element("ERRO") != null && doc.Element("ERRO").Value == "Limite de IPs diários excedidos!")
                {
                    CbMessageBox.Show(doc.Element("ERRO").Value);
                    // This exception passes through the handler below, so after the message box the
                    // caller receives it too.
                    throw new Exception(doc.Element("ERRO").Value);
                }

                return _Resultado;
            }
        }
        catch (Exception)
        {
            // Any failure while sending or parsing reaches the caller as its exception, never as
            // a null reply. That includes an unknown consulta key, which leaves urlAction empty.
            throw;
        }          
    }

    /// <summary>
    /// Keeps ListaEntidades free of duplicates by discriminator hash. A new entity is appended and
    /// returned. Otherwise the existing entity absorbs the new one's missing specific attributes
    /// and is returned instead. Callers must build links with the returned entity, because the
    /// argument is dropped on a match.
    /// </summary>
    private Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
    {
        Entidade entidADD = this.ListaEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);
        if (entidADD == null)
        {
            this.ListaEntidades.Add(entidadeNova);
            return entidadeNova;
        }
        else
        {
            EntidadeModelo entidadeModelo = entidADD.EntidadeModelo;
            JObject jAtributosEntidADD = entidADD.GetJAtributos();
            JToken jAtributosEspecificos = jAtributosEntidADD["AtributosEspecificos"];
            JToken jAtributosEspecificosNovos = entidadeNova.GetJAtributos()["AtributosEspecificos"];

            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidADD)
            };

            // Only names absent from the existing entity are copied, so values already there win.
            // Example: existing {Nome: A} merged with new {Nome: B, Sexo: F} ends as {Nome: A,
            // Sexo: F}.
            foreach (JProperty prop in jAtributosEspecificosNovos.Children())
            {
                if (jAtributosEspecificos[prop.Name] == null)
                {
                    jAtributosEspecificos[prop.Name] = prop.Value;
                }
            }

            jAtributosEntidADD["AtributosEspecificos"] = jAtributosEspecificos;

            // Origem lists every source of a merged entity, separated by commas, and the service
            // name is appended at most once. Example: "X" becomes "X, " followed by the service
            // name, and a second merge leaves it unchanged. Contains is a substring test.
            if (!string.IsNullOrEmpty(jAtributosEntidADD["AtributosPadrao"]["Origem"].ToString()))
            {
                string origem = jAtributosEntidADD["AtributosPadrao"]["Origem"].ToString();

                if(!origem.Contains(ServicosED.UnitFour.ToString()))
                {
                    jAtributosEntidADD["AtributosPadrao"]["Origem"] = origem = origem + $", {ServicosED.UnitFour}";
                }
            }
            
            // The hash is recomputed after the merge because copied attributes may be
            // discriminators. SetJAtributos then stores the merged JSON back on the existing
            // entity.
            AtributoHelper.SetHashDiscriminadores(jAtributosEntidADD, getParametros);

            entidADD.SetJAtributos(jAtributosEntidADD, true);

            return entidADD;
        }   
    }

    /// <summary>
    /// A link counts as already present when it joins the same two entities in either direction and
    /// has the same discriminator hash; only then is the new link dropped. Example: an existing
    /// A-to-B link with hash H blocks a new B-to-A link with hash H, but not one with a different
    /// hash. Nothing is returned because links are never merged.
    /// </summary>
    private void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
    {
        Ligacao ligacADD = this.ListaLigacoes.FirstOrDefault(lig => (lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid ||
                                                                        lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid) 
                                                                        && lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores);
        if (ligacADD == null)
        {
            this.ListaLigacoes.Add(ligacaoNova);
        }
    }

    /// <summary>
    /// Builds the company from the first DADOS_CADASTRAIS of a CONSULTA_PJ reply. It then fetches
    /// and applies the company profile with a second Consultas call, merges the company into the
    /// list, and adds each selected category linked to it. With retorno true an ERRO reply throws
    /// its message. With retorno false it returns null, which lets the batch callers carry on.
    /// </summary>
    public Entidade DesserializaPessoaJuridicaPorCNPJ(string xmlRetorno, string valorCampo, bool retorno = true)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            if(retorno)
                throw new Exception(doc.Element("ERRO").Value);
            
            return null;
        }

        XElement candidatos = doc.Element("CONSULTA_PJ");
        // Elements returns an empty sequence for a missing section, so an absent category adds
        // nothing. First below throws when DADOS_CADASTRAIS itself is missing.
        IEnumerable<XElement> dadosCadastrais = candidatos.Elements("DADOS_CADASTRAIS");
        IEnumerable<XElement> telefones = candidatos.Elements("TELEFONES");
        IEnumerable<XElement> enderecos = candidatos.Elements("ENDERECOS");
        IEnumerable<XElement> emails = candidatos.Elements("EMAILS");
        IEnumerable<XElement> socios = candidatos.Elements("SOCIOS");

        // Null means none of the registration fields had a value. In that case there is no
        // company, no profile request and no categories.
        Entidade entidadeEPessoa = CriarEntidadePessoaJuridica(dadosCadastrais.First());
        if (entidadeEPessoa == null)
            return null;

        // The profile is applied before the merge, so the hash used for matching already reflects
        // the completed attributes.
        xmlRetorno = Consultas("complementoPJ", new string[] { valorCampo });
        this.DesserializarPessoaJuridicaComplemento(xmlRetorno, entidadeEPessoa);

        // From here on the returned list entity is used, so links attach to an existing company
        // whenever one matched.
        entidadeEPessoa = AdicionarEntidadeNaListaDeEntidades(entidadeEPessoa);

        // Each phone record gets its own try. A failing record is skipped without losing the rest
        // or the company already added.
        if (ItensSelecionados.Telefone)
        {
            foreach (XElement tel in telefones)
            {
                try
                {
                    Entidade entidadeTel = CriarEntidadeTelefone(tel);
                    if (entidadeTel != null)
                    {
                        entidadeTel = AdicionarEntidadeNaListaDeEntidades(entidadeTel);

                        Ligacao ligacaoEPessoaETel = CriarLigacaoSimples(entidadeEPessoa, entidadeTel, "Pessoa X Telefone");
                        AdicionarLigacaoNaListaDeLigacoes(ligacaoEPessoaETel);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }
        if (ItensSelecionados.Endereco)
        {
            foreach (XElement ende in enderecos)
            {
                try
                {
                    Entidade entidadeEnde = CriarEntidadeEndereco(ende);
                    if (entidadeEnde != null)
                    {
                        entidadeEnde = AdicionarEntidadeNaListaDeEntidades(entidadeEnde);

                        Ligacao ligacaoEPessoaEEnde = CriarLigacaoSimples(entidadeEPessoa, entidadeEnde, "Pessoa X Endereço");
                        AdicionarLigacaoNaListaDeLigacoes(ligacaoEPessoaEEnde);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }
        if (ItensSelecionados.Email)
        {
            foreach (XElement email in emails)
            {
                try
                {
                    Entidade entidadeEmail = CriarEntidadeEmail(email);
                    if (entidadeEmail != null)
                    {
                        entidadeEmail = AdicionarEntidadeNaListaDeEntidades(entidadeEmail);

                        Ligacao ligacaoEPessoaEEmail = CriarLigacaoSimples(entidadeEPessoa, entidadeEmail, "Pessoa X Email");
                        AdicionarLigacaoNaListaDeLigacoes(ligacaoEPessoaEEmail);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }
        // Partners are added under the Pessoa flag. CriarEntidadeParticipacao picks person or
        // company from the partner's document, and the "Sócio" link carries share, entry date and
        // role.
        if (ItensSelecionados.Pessoa)
        {
            foreach (XElement socio in socios)
            {
                try
                {
                    Entidade entidadeEParticipacao = CriarEntidadeParticipacao(socio);
                    if (entidadeEParticipacao != null)
                    {
                        entidadeEParticipacao = AdicionarEntidadeNaListaDeEntidades(entidadeEParticipacao);

                        Ligacao ligacaoEEParticipacaoEEPessoa = CriarLigacaoParticipacaoSocietaria(entidadeEPessoa, entidadeEParticipacao, "Sócio", socio);
                        AdicionarLigacaoNaListaDeLigacoes(ligacaoEEParticipacaoEEPessoa);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }

        return entidadeEPessoa;
    }

    /// <summary>
    /// Follows the same flow as the company version, for a CONSULTA_PF reply, with more follow-ups.
    /// The profile, linked persons, death record and CCF are each fetched by a further Consultas
    /// call when selected, so this method alone can send up to four requests.
    /// </summary>
    public Entidade DesserializarPessoaFisicaPorCpf(string xmlRetorno, string valorCampo, bool retorno = true)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            if(retorno)
                throw new Exception(doc.Element("ERRO").Value);
            
            return null;
        }

        XElement candidatos = doc.Element("CONSULTA_PF");
        IEnumerable<XElement> dadosCadastrais = candidatos.Elements("DADOS_CADASTRAIS");
        IEnumerable<XElement> telefones = candidatos.Elements("TELEFONES");
        IEnumerable<XElement> enderecos = candidatos.Elements("ENDERECOS");
        IEnumerable<XElement> emails = candidatos.Elements("EMAILS");
        IEnumerable<XElement> participacoesEmpresa = candidatos.Elements("PARTICIPACAO_EMPRESA");

        Entidade entidadeEPessoa = null;
        // Any failure while building the person is swallowed and treated like an empty record, so
        // the method returns null.
        try
        {
            entidadeEPessoa = CriarEntidadePessoaFisica(dadosCadastrais.First());
        }
        catch
        {

        }

        if (entidadeEPessoa == null)
            return null;

        xmlRetorno = Consultas("complemento", new string[] { valorCampo });
        this.DesserializarPessoaFisicaComplemento(xmlRetorno, entidadeEPessoa);

        entidadeEPessoa = AdicionarEntidadeNaListaDeEntidades(entidadeEPessoa);

        if (ItensSelecionados.Telefone)
        {
            foreach (XElement tel in telefones)
            {
                try
                {
                    Entidade entidadeTel = null;                   
                    entidadeTel = CriarEntidadeTelefone(tel);
                    if (entidadeTel != null)
                    {
                        entidadeTel = AdicionarEntidadeNaListaDeEntidades(entidadeTel);

                        Ligacao ligacaoEPessoaETel = CriarLigacaoSimples(entidadeEPessoa, entidadeTel, "Pessoa X Telefone");
                        AdicionarLigacaoNaListaDeLigacoes(ligacaoEPessoaETel);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }
        if (ItensSelecionados.Endereco)
        {
            foreach (XElement ende in enderecos)
            {                
                try
                {
                    Entidade entidadeEnde = null;                
                    entidadeEnde = CriarEntidadeEndereco(ende);
                    if (entidadeEnde != null)
                    {
                        entidadeEnde = AdicionarEntidadeNaListaDeEntidades(entidadeEnde);

                        Ligacao ligacaoEPessoaEEnde = CriarLigacaoSimples(entidadeEPessoa, entidadeEnde, "Pessoa X Endereço");
                        AdicionarLigacaoNaListaDeLigacoes(ligacaoEPessoaEEnde);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }
        if (ItensSelecionados.Email)
        {
            foreach (XElement email in emails)
            {
                try
                {
                    Entidade entidadeEmail = null;              
                    entidadeEmail = CriarEntidadeEmail(email);
                    if (entidadeEmail != null)
                    {
                        entidadeEmail = AdicionarEntidadeNaListaDeEntidades(entidadeEmail);

                        Ligacao ligacaoEPessoaEEmail = CriarLigacaoSimples(entidadeEPessoa, entidadeEmail, "Pessoa X Email");
                        AdicionarLigacaoNaListaDeLigacoes(ligacaoEPessoaEEmail);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }
        // Company holdings come from PARTICIPACAO_EMPRESA. Unlike the loops above there is no try
        // here, so a failing record ends the method with an exception after the earlier categories
        // were already added.
        if (ItensSelecionados.Empresa)
        {
            foreach (XElement participacao in participacoesEmpresa)
            {                
                Entidade entidadeEParticipacao = null;              
                entidadeEParticipacao = CriarEntidadeParticipacao(participacao);
                if (entidadeEParticipacao != null)
                {
                    entidadeEParticipacao = AdicionarEntidadeNaListaDeEntidades(entidadeEParticipacao);

                    Ligacao ligacaoEEParticipacaoEEPessoa = CriarLigacaoParticipacaoSocietaria(entidadeEPessoa, entidadeEParticipacao, "Sócio", participacao);
                    AdicionarLigacaoNaListaDeLigacoes(ligacaoEEParticipacaoEEPessoa);
                }                
            }
        }
        // The tax status is read from the same DADOS_CADASTRAIS element as the person. It becomes
        // its own entity, linked through "Situação na Receita".
        if (ItensSelecionados.SituacaoReceita)
        {
            if (entidadeEPessoa != null)
            {
                Entidade entidadeSReceita = null;
                entidadeSReceita = CriarEntidadeSituacaoReceita(dadosCadastrais.First());
                if (entidadeSReceita != null)
                {
                    entidadeSReceita = AdicionarEntidadeNaListaDeEntidades(entidadeSReceita);

                    Ligacao ligacaoEPessoaEEntidadeSReceita = CriarLigacaoSimples(entidadeEPessoa, entidadeSReceita, "Situação na Receita");
                    AdicionarLigacaoNaListaDeLigacoes(ligacaoEPessoaEEntidadeSReceita);
                }
            }
        }
        // These follow-ups run after the merge, so their links attach to the list entity, not to a
        // discarded duplicate.
        if (ItensSelecionados.Pessoa)
        {
            string doc2 = Consultas("pessoasLigadas", new string[] { valorCampo });

            this.DesserializarPessoasLigadas(doc2, entidadeEPessoa);
        }
        if (ItensSelecionados.Obito)
        {
            string obito = Consultas("obito", new string[] { valorCampo });

            this.DesserializarPessoaObito(obito, entidadeEPessoa);
        }
        if (ItensSelecionados.CCF)
        {
            string ccf = Consultas("ccf", new string[] { valorCampo });

            this.DesserializarCCF(ccf, entidadeEPessoa);
        }

        return entidadeEPessoa;
    }
    
    /// <summary>
    /// Collects every DOCUMENTO from a name search, then runs a full CPF query and deserialization
    /// for each one. retorno false and the empty catch keep the candidates independent, so one
    /// failing CPF does not stop the rest. Results appear only in the shared lists.
    /// </summary>
    public void DesserializarPessoaFisicaPorNome(string xmlRetorno)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            throw new Exception(doc.Element("ERRO").Value);            
        }

        XElement candidatos = doc.Element("CONSULTA");
        List<string> documentos = new List<string>();
        // Reading Value on a missing DOCUMENTO throws here, outside any try, and ends the whole
        // batch before any CPF is queried.
        foreach (XElement item in candidatos.Elements("BUSCA_AVANCADA"))
        {                           
            documentos.Add(item.Element("DOCUMENTO").Value);
        }

        foreach(var documento in documentos)
        {
            try
            {
                xmlRetorno = Consultas("cpf", new string[] { documento });
                this.DesserializarPessoaFisicaPorCpf(xmlRetorno, documento, false);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Company counterpart of the name search. Each DOCUMENTO found is queried as a CNPJ and
    /// deserialized in full, and failing candidates are skipped.
    /// </summary>
    public void DesserializaPessoaJuridicaPorRazaoSocial(string xmlRetorno)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            throw new Exception(doc.Element("ERRO").Value);
        }

        XElement candidatos = doc.Element("CONSULTA");
        List<string> documentos = new List<string>();
        foreach (XElement item in candidatos.Elements("BUSCA_AVANCADA"))
        {
            documentos.Add(item.Element("DOCUMENTO").Value);
        }

        foreach (var documento in documentos)
        {
            try
            {
                xmlRetorno = Consultas("cnpj", new string[] { documento });
                this.DesserializaPessoaJuridicaPorCNPJ(xmlRetorno, documento, false);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Applies the first BUSCA_PERFIL of a profile reply to ePessoa. An ERRO reply, a missing
    /// profile or any failure inside returns quietly without throwing, so the caller goes on with
    /// the registration data alone.
    /// </summary>
    public void DesserializarPessoaFisicaComplemento(string xmlRetorno, Entidade ePessoa)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if(doc.Element("ERRO") != null)
        {
            return;
        }

        // A missing CONSULTA root makes the next line throw inside the try, and that is caught the
        // same way as an empty profile.
        XElement candidatos = doc.Element("CONSULTA");
        try
        {
            XElement xDados = candidatos.Elements("BUSCA_PERFIL").First();

            if (ePessoa != null)
            {
                this.ComplementoPessoaFisica(ePessoa, xDados);
            }
        }
        catch 
        {
            return;
        }
    }

    /// <summary>
    /// Company version of the profile step. It applies capital, revenue, state registration, IBGE
    /// code and vehicle fields to ePessoa.
    /// </summary>
    public void DesserializarPessoaJuridicaComplemento(string xmlRetorno, Entidade ePessoa)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            return;
        }

        XElement candidatos = doc.Element("CONSULTA");
        try
        {
            XElement xDados = candidatos.Elements("BUSCA_PERFIL").First();

            if (ePessoa != null)
            {
                this.ComplementoPessoaJuridica(ePessoa, xDados);
            }
        }
        catch
        {
            return;
        }
    }

    /// <summary>
    /// Links ePessoa to each related person or company listed under PESSOAS_LIGADAS, copying
    /// PARENTESCO onto the link. Records without DOCUMENTO text are skipped, and each remaining
    /// record has its own try.
    /// </summary>
    private void DesserializarPessoasLigadas(string xmlRetorno, Entidade ePessoa)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            return;
        }

        XElement candidatos = doc.Element("CONSULTA");
        foreach (XElement pessoa in candidatos.Elements("PESSOAS_LIGADAS"))
        {
            if (!string.IsNullOrEmpty(pessoa.Element("DOCUMENTO")?.Value))
            {
                try
                {
                    Entidade entidadeELigada = null;
                    // The length of the raw DOCUMENTO text picks the type: up to 11 characters
                    // gives a person, anything longer gives a company. Example: an 11-character
                    // value builds a "Pessoa Física" and a 14-character value a "Pessoa Jurídica".
                    // Punctuation counts toward the length.
                    if (pessoa.Element("DOCUMENTO")?.Value.Length <= 11)
                    {
                        entidadeELigada = CriarEntidadePessoaFisicaLigada(pessoa);
                    }
                    else
                    {
                        entidadeELigada = CriarEntidadePessoaJuridicaLigada(pessoa);
                    }

                    if (entidadeELigada != null)
                    {
                        entidadeELigada = AdicionarEntidadeNaListaDeEntidades(entidadeELigada);

                        Ligacao ligacaoPessoaRelacionamento = CriarLigacaoPessoaRelacionamento(ePessoa, entidadeELigada, "Relacionamento", pessoa);
                        AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaRelacionamento);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Adds a death-record entity linked to ePessoa unless the first OBITO_COMPLETA has
    /// SUSPEITA_OBITO exactly "NÃO". A missing flag gives null, which is not "NÃO", so the record
    /// is still built.
    /// </summary>
    private void DesserializarPessoaObito(string xmlRetorno, Entidade ePessoa)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            return;
        }
        
        XElement candidatos = doc.Element("CONSULTA");
        // First throws when OBITO_COMPLETA is absent. This happens before the try, so the
        // exception reaches the caller.
        var xDados = candidatos.Elements("OBITO_COMPLETA").First();
        if (xDados.Element("SUSPEITA_OBITO")?.Value != "NÃO")
        {
            try
            {
                Entidade entidadeEPessoaObito = CriarEntidadePessoaObito(xDados);
                if (entidadeEPessoaObito != null)
                {
                    entidadeEPessoaObito = AdicionarEntidadeNaListaDeEntidades(entidadeEPessoaObito);

                    Ligacao ligacaoPessoaObito = CriarLigacaoSimples(ePessoa, entidadeEPessoaObito, "Óbito");
                    AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaObito);
                }
            }
            catch
            {
            }            
        }
    }

    /// <summary>
    /// Builds one CCF entity from the first BUSCA_CCF element and links it to ePessoa with the
    /// "Relação" link.
    /// </summary>
    private void DesserializarCCF(string xmlRetorno, Entidade ePessoa)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            return;
        }

        XElement candidatos = doc.Element("CONSULTA");
        // First throws when BUSCA_CCF is absent. It sits before the try, so that exception leaves
        // the method.
        var xDados = candidatos.Elements("BUSCA_CCF").First();

        try
        {
            Entidade entidadeECCF = CriarEntidadeCCF(xDados);
            if (entidadeECCF != null)
            {
                entidadeECCF = AdicionarEntidadeNaListaDeEntidades(entidadeECCF);

                Ligacao ligacaoPessoaCCF = CriarLigacaoSimples(ePessoa, entidadeECCF, "Relação");
                AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaCCF);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Runs a full CPF query for each document found by a person phone search. Here an ERRO reply
    /// returns quietly instead of throwing, unlike the name search.
    /// </summary>
    public void DesserializarPessoaFisicaTelefone(string xmlRetorno)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            return;
        }

        XElement candidatos = doc.Element("CONSULTA");
        List<string> documentos = new List<string>();
        foreach (XElement item in candidatos.Elements("BUSCA_AVANCADA"))
        {
            documentos.Add(item.Element("DOCUMENTO").Value);
        }

        foreach (var documento in documentos)
        {
            try
            {
                xmlRetorno = Consultas("cpf", new string[] { documento });
                this.DesserializarPessoaFisicaPorCpf(xmlRetorno, documento, false);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Creates and merges only the person from a CONSULTA_PF reply, with no profile request and no
    /// categories. Any error, empty record or failure gives null. The address search uses it
    /// because it needs only the person to link.
    /// </summary>
    public Entidade DesserializarPessoaFisicaPorCPFSomenteDadosCadastrais(string xmlRetorno)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            return null;
        }

        XElement candidatos = doc.Element("CONSULTA_PF");
        try
        {
            IEnumerable<XElement> dadosCadastrais = candidatos.Elements("DADOS_CADASTRAIS");
            Entidade entidadeEPessoa = CriarEntidadePessoaFisica(dadosCadastrais.First());

            if (entidadeEPessoa != null)
            {
                return AdicionarEntidadeNaListaDeEntidades(entidadeEPessoa);
            }
            else
                return null;

        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Company version. Unlike the person version, it also fetches and applies the profile for CNPJ
    /// before merging, so each company found sends a second request.
    /// </summary>
    public Entidade DesserializarPessoaJuridicaPorCNPJSomenteDadosCadastrais(string xmlRetorno, string CNPJ)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            return null;
        }

        XElement candidatos = doc.Element("CONSULTA_PJ");
        try
        {
            IEnumerable<XElement> dadosCadastrais = candidatos.Elements("DADOS_CADASTRAIS");
            var entidadeEPessoa = CriarEntidadePessoaJuridica(dadosCadastrais.First());
            if (entidadeEPessoa != null)
            {
                xmlRetorno = Consultas("complementoPJ", new string[] { CNPJ });
                this.DesserializarPessoaJuridicaComplemento(xmlRetorno, entidadeEPessoa);

                return AdicionarEntidadeNaListaDeEntidades(entidadeEPessoa);
            }
            else
                return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Company phone search. It passes retorno true, but the empty catch around each call still
    /// skips candidates whose reply is an ERRO.
    /// </summary>
    public void DesserializarPessoaJuridicaTelefone(string xmlRetorno)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            return;
        }

        XElement candidatos = doc.Element("CONSULTA");
        List<string> documentos = new List<string>();
        foreach (XElement item in candidatos.Elements("BUSCA_AVANCADA"))
        {
            documentos.Add(item.Element("DOCUMENTO").Value);
        }

        foreach (var documento in documentos)
        {
            try
            {
                xmlRetorno = Consultas("cnpj", new string[] { documento });
                this.DesserializaPessoaJuridicaPorCNPJ(xmlRetorno, documento, true);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Creates one address entity from the searched fields and links every person found there to
    /// it, with the address as the first end. Each person comes from its own CPF query, keeping
    /// registration data only.
    /// </summary>
    public void DesserializarPesquisaEnderecoPessoaFisica(string xmlRetorno, string[] valores)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            return;
        }

        XElement candidatos = doc.Element("CONSULTA");

        Entidade enderecoPesquisado = null;

        // The address is built from the search terms in valores (street, number, city, state), not
        // from the reply, and it is merged before any person is queried.
        enderecoPesquisado = CriarEntidadeEndereco(valores);

        if (enderecoPesquisado != null)
        {
            enderecoPesquisado = AdicionarEntidadeNaListaDeEntidades(enderecoPesquisado);
        }

        List<string> documentos = new List<string>();
        foreach (XElement item in candidatos.Elements("BUSCA_AVANCADA"))
        {
            try
            {
                string docResult = Consultas("cpf", new string[] { item.Element("DOCUMENTO").Value });

                Entidade entidade = DesserializarPessoaFisicaPorCPFSomenteDadosCadastrais(docResult);

                if (entidade != null)
                {
                    Ligacao ligacao = CriarLigacaoSimples(enderecoPesquisado, entidade, "Pessoa X Endereço");
                    if (ligacao != null)
                    {
                        AdicionarLigacaoNaListaDeLigacoes(ligacao);
                    }                   
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Company version of the address search. It links each company found to the searched address,
    /// querying each CNPJ with its profile.
    /// </summary>
    public void DesserializarPesquisaEnderecoPessoaJuridica(string xmlRetorno, string[] valores)
    {
        XDocument doc;
        doc = XDocument.Load(XmlReader.Create(new StringReader(xmlRetorno)));

        if (doc.Element("ERRO") != null)
        {
            return;
        }

        Entidade enderecoPesquisado = null;

        enderecoPesquisado = CriarEntidadeEndereco(valores);

        if (enderecoPesquisado != null)
        {
            enderecoPesquisado = AdicionarEntidadeNaListaDeEntidades(enderecoPesquisado);
        }

        XElement candidatos = doc.Element("CONSULTA");

        foreach (XElement item in candidatos.Elements("BUSCA_AVANCADA"))
        {
            try
            {
                string docResult = Consultas("cnpj", new string[] {item.Element("DOCUMENTO").Value});

                Entidade entidade = DesserializarPessoaJuridicaPorCNPJSomenteDadosCadastrais(docResult, item.Element("DOCUMENTO").Value);

                if (entidade != null)
                {
                    Ligacao ligacao = CriarLigacaoSimples(enderecoPesquisado, entidade, "Pessoa X Endereço");
                    if (ligacao != null)
                    {
                        AdicionarLigacaoNaListaDeLigacoes(ligacao);
                    }                    
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Every entity builder below follows this pattern. The interface name selects this provider's
    /// mapping, the mapping's model name selects the entity model, and a new entity gets the
    /// model's first icon and Origem. Each mapped XML field is then copied. The discriminator hash
    /// is computed only after all fields are set, and null is returned when no field had a value.
    /// </summary>
    private Entidade CriarEntidadePessoaFisica(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        // ToString on an XElement returns its markup, tags included, and that markup is passed to
        // StringHelper.SomenteNumeros. A missing CPF element leaves null, which the attribute
        // helper ignores.
        string cpf = xDados.Element("CPF")?.ToString();
        if (!string.IsNullOrEmpty(cpf))
        {
            cpf = StringHelper.SomenteNumeros(cpf);
        }

        // CPF uses the string overload because its value is already derived. The other fields read
        // their named child element directly.
        totalAtributos += CriarAtributoEntidade(jAtributos, cpf, entidadePadrao, entidadeModelo, "CPF");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOME", "Nome");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "SEXO", "Sexo");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOME_MAE", "Nome da Mãe");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "DATANASC", "Data de Nascimento");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "IDADE", "Idade Estimada");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "SIGNO", "Signo");

        // Origem does not count toward the total, so a record with no provider fields gives null.
        // Example: only NOME filled gives a total of 1 and an entity; all seven empty gives 0 and
        // null.
        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
       }
        else
            return null;      
    }

    /// <summary>
    /// Builds a single-field entity from SITUACAO_RECEITA of the registration data. It is null when
    /// that field is empty.
    /// </summary>
    private Entidade CriarEntidadeSituacaoReceita(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Situação na Receita");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);


        int totalAtributos = 0;

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "SITUACAO_RECEITA", "Situação na Receita");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
        }
        else
            return null;
    }

    /// <summary>
    /// Builds a phone entity from TELEFONE and OPERADORA. Either field alone is enough to create
    /// it.
    /// </summary>
    private Entidade CriarEntidadeTelefone(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "TELEFONE", "Número");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "OPERADORA", "Operadora");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
       }
        else
            return null;      
    }

    /// <summary>
    /// Builds an address entity from the seven address fields of one ENDERECOS element.
    /// </summary>
    private Entidade CriarEntidadeEndereco(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "LOGRADOURO", "Logradouro");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NUMERO", "Número");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "COMPLEMENTO", "Complemento");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "BAIRRO", "Bairro");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "CEP", "CEP");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "CIDADE", "Cidade");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "UF", "UF");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
        }
        else
            return null;       
    }

    /// <summary>
    /// Builds an email entity from EMAIL and the PARTICULAR field of one EMAILS element.
    /// </summary>
    private Entidade CriarEntidadeEmail(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Email");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "EMAIL", "Email");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "PARTICULAR", "Particular");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
        }
        else
            return null;
    }

    /// <summary>
    /// CIDADE and CEP here belong to the notary's office and go to the notary-specific attribute
    /// names, not the person's address.
    /// </summary>
    private Entidade CriarEntidadePessoaObito(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Óbito");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);


        int totalAtributos = 0;

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "SUSPEITA_OBITO", "Suspeita de Óbito");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NU_LIVRO", "Livro");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NU_FOLHA", "Folha");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NU_TERMO", "Termo");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "DT_LAVRAT", "Data de Lavratura");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "DT_OBITO", "Data do Óbito");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NM_CARTORIO", "Nome do Cartório");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "END_CARTORIO", "Endereço do Cartório");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "CIDADE", "Cidade do Cartório");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "CEP", "CEP do Cartório");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
        }
        else
            return null;
    }
    
    /// <summary>
    /// Builds a person from a partner record, with Nome and a digits-processed DOCUMENTO stored as
    /// CPF.
    /// </summary>
    private Entidade CriarEntidadeSocio(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        string documento = xDados.Element("DOCUMENTO")?.ToString();
        if (!string.IsNullOrEmpty(documento))
        {
            documento = StringHelper.SomenteNumeros(documento);
        }

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOME", "Nome");
        totalAtributos += CriarAtributoEntidade(jAtributos, documento, entidadePadrao, entidadeModelo, "CPF");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
        }
        else
            return null;     
    }

    /// <summary>
    /// Chooses person or company from the processed DOCUMENTO. Exactly 11 characters gives a person
    /// with Nome and CPF; any other length gives a company with Razão Social and CNPJ. Example: 11
    /// digits builds "Pessoa Física" and 14 digits builds "Pessoa Jurídica".
    /// </summary>
    private Entidade CriarEntidadeParticipacao(XElement xDados)
    {
        string documento = xDados.Element("DOCUMENTO")?.ToString();
        if (!string.IsNullOrEmpty(documento))
        {
            documento = StringHelper.SomenteNumeros(documento);
        }

        EntidadePadrao entidadePadrao = null;
        if (documento.Length == 11)
        {
            entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
        }
        else
        {
            entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
        }

        EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entParticipacao = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entParticipacao.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        // The same length test chooses the fields, so they always match the entity type chosen
        // above.
        if (documento.Length == 11)
        {
            totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOME", "Nome");
            totalAtributos += CriarAtributoEntidade(jAtributos, documento, entidadePadrao, entidadeModelo, "CPF");
        }
        else
        {
            totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOME", "Razão Social");
            totalAtributos += CriarAtributoEntidade(jAtributos, documento, entidadePadrao, entidadeModelo, "CNPJ");
        }

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entParticipacao)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entParticipacao.SetJAtributos(jAtributos, true);

            return entParticipacao;
        }
        else
            return null;
    }

    /// <summary>
    /// Builds a linked person from NOME and DOCUMENTO. DesserializarPessoasLigadas calls it only
    /// when the raw document has at most 11 characters.
    /// </summary>
    private Entidade CriarEntidadePessoaFisicaLigada(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoaLigada = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoaLigada.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        string documento = xDados.Element("DOCUMENTO")?.ToString();
        if (!string.IsNullOrEmpty(documento))
        {
            documento = StringHelper.SomenteNumeros(documento);
        }

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOME", "Nome");
        totalAtributos += CriarAtributoEntidade(jAtributos, documento, entidadePadrao, entidadeModelo, "CPF");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoaLigada)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoaLigada.SetJAtributos(jAtributos, true);

            return entEPessoaLigada;
        }
        else
            return null;
    }

    /// <summary>
    /// Same as the linked-person builder, plus the estimated age from IDADE.
    /// </summary>
    private Entidade CriarEntidadePessoaFisicaPorEndereco(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        string documento = xDados.Element("DOCUMENTO")?.ToString();
        if (!string.IsNullOrEmpty(documento))
        {
            documento = StringHelper.SomenteNumeros(documento);
        }

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOME", "Nome");
        totalAtributos += CriarAtributoEntidade(jAtributos, documento, entidadePadrao, entidadeModelo, "CPF");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "IDADE", "Idade Estimada");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
        }
        else
            return null;
    }

    /// <summary>
    /// Builds a linked company, storing NOME as Razão Social and the processed DOCUMENTO as CNPJ.
    /// </summary>
    private Entidade CriarEntidadePessoaJuridicaLigada(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoaLigada = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoaLigada.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        string documento = xDados.Element("DOCUMENTO")?.ToString();
        if (!string.IsNullOrEmpty(documento))
        {
            documento = StringHelper.SomenteNumeros(documento);
        }

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOME", "Razão Social");
        totalAtributos += CriarAtributoEntidade(jAtributos, documento, entidadePadrao, entidadeModelo, "CNPJ");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoaLigada)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoaLigada.SetJAtributos(jAtributos, true);

            return entEPessoaLigada;
        }
        else
            return null;
    }

    /// <summary>
    /// Company counterpart of the per-address person builder, with Razão Social and CNPJ only.
    /// </summary>
    private Entidade CriarEntidadePessoaJuridicaPorEndereco(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        string documento = xDados.Element("DOCUMENTO")?.ToString();
        if (!string.IsNullOrEmpty(documento))
        {
            documento = StringHelper.SomenteNumeros(documento);
        }

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOME", "Razão Social");
        totalAtributos += CriarAtributoEntidade(jAtributos, documento, entidadePadrao, entidadeModelo, "CNPJ");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
        }
        else
            return null;
    }

    /// <summary>
    /// The company's registration fields. RAZAO and the derived CNPJ come first, followed by
    /// descriptive fields such as CNAE, size and legal nature.
    /// </summary>
    private Entidade CriarEntidadePessoaJuridica(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        string cnpj = xDados.Element("CNPJ")?.ToString();
        if (!string.IsNullOrEmpty(cnpj))
        {
            cnpj = StringHelper.SomenteNumeros(cnpj);
        }

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "RAZAO", "Razão Social");
        totalAtributos += CriarAtributoEntidade(jAtributos, cnpj, entidadePadrao, entidadeModelo, "CNPJ");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOME_FANTASIA", "Nome Fantasia");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "DT_ABERTURA", "Data de Abertura");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "COD_CNAE", "CNAE");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "QTD_FUNCIONARIOS", "Quantidade de Funcionários");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "DESCR_SITUACAO_CAD", "Situação Cadastral");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "PORTE", "Porte");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NATUREZA", "Natureza");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "QTD_PROP", "Quantidade de Proprietários");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
        }
        else
            return null;
    }

    /// <summary>
    /// Overload for the address search. dados holds street, number, city and state in the order
    /// Consultas sends them, each trimmed, so at least four entries are needed.
    /// </summary>
    private Entidade CriarEntidadeEndereco(string[] dados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entEPessoa = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entEPessoa.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

        int totalAtributos = 0;

        totalAtributos += CriarAtributoEntidade(jAtributos, dados[0].Trim(), entidadePadrao, entidadeModelo, "Logradouro");
        totalAtributos += CriarAtributoEntidade(jAtributos, dados[1].Trim(), entidadePadrao, entidadeModelo, "Número");
        totalAtributos += CriarAtributoEntidade(jAtributos, dados[2].Trim(), entidadePadrao, entidadeModelo, "Cidade");
        totalAtributos += CriarAtributoEntidade(jAtributos, dados[3].Trim(), entidadePadrao, entidadeModelo, "UF");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEPessoa)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entEPessoa.SetJAtributos(jAtributos, true);

            return entEPessoa;
        }
        else
            return null;
    }

    /// <summary>
    /// Adds profile fields to a person that already exists, so there is no count check. Fields it
    /// already holds are kept, because CriarAtributoEntidade skips them. The hash is recomputed
    /// afterwards because new fields may be discriminators.
    /// </summary>
    private void ComplementoPessoaFisica(Entidade eEntidade, XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

        JObject jAtributos = eEntidade.GetJAtributos();

        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "CLUSTER_UNITFOUR", "Cluster");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "CLASSE_SOCIAL", "Classe Social");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "RENDA_PRESUMIDA", "Renda Presumida");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "ESTADO_CIVIL", "Estado Civil");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "ESCOLARIDADE", "Escolaridade");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "OCUPACAO", "Ocupação");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "SUSPEITA_OBITO", "Suspeita de Óbito");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "POSSUI_VEICULOS", "Possui Veículos");

        AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
        {
            RetornarComoString = true,
            NomeObjeto = entidadeModelo.Nome,
            AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade)
        };

        AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

        eEntidade.SetJAtributos(jAtributos, true);
    }

    /// <summary>
    /// Company version of the profile step. It likewise keeps existing values and rehashes
    /// afterwards.
    /// </summary>
    private void ComplementoPessoaJuridica(Entidade eEntidade, XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

        JObject jAtributos = eEntidade.GetJAtributos();

        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "CAPITAL_SOCIAL", "Capital Social");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "FATURAMENTO_PRESUMIDO", "Faturamento Presumido");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "INSCRICAO_ESTADUAL", "Inscrição Estadual");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "CODIGO_IBGE", "Código IBGE");
        CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "POSSUI_VEICULOS", "Possui Veículos");

        AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
        {
            RetornarComoString = true,
            NomeObjeto = entidadeModelo.Nome,
            AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade)
        };

        AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

        eEntidade.SetJAtributos(jAtributos, true);
    }

    /// <summary>
    /// Builds a CCF entity from bank, branch, description, count and last date. It is null when all
    /// five are empty.
    /// </summary>
    private Entidade CriarEntidadeCCF(XElement xDados)
    {
        var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "CCF");
        var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        Entidade entCCF = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());

        JObject jAtributos = entCCF.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);


        int totalAtributos = 0;

        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "BANCO", "Banco");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "AGENCIA", "Agência");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "DESCRICAO", "Descrição");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "QUANTIDADE", "Quantidade");
        totalAtributos += CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "ULTIMA_DATA", "Última Data");

        if (totalAtributos > 0)
        {
            AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entCCF)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

            entCCF.SetJAtributos(jAtributos, true);

            return entCCF;
       }
        else
            return null;
    }

    /// <summary>
    /// Finds the link mapping by interface name (for example "Pessoa X Telefone") and creates a
    /// link from entidadeA to entidadeB with Origem set. It hashes the link with the model
    /// attributes flagged Discriminador. Unlike the entity builders, it never returns null for lack
    /// of fields.
    /// </summary>
    public Ligacao CriarLigacaoSimples(Entidade entidadeA, Entidade entidadeB, string nome)
    {
        var ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
        var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
        Ligacao lig = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

        JObject jAtributos = lig.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);


        lig.EntidadeA = entidadeA;
        lig.EntidadeB = entidadeB;

        AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
        {
            RetornarComoString = true,
            NomeObjeto = ligacaoModelo.Nome,
            AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
        };

        AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

        lig.SetJAtributos(jAtributos, true);

        return lig;
    }


    /// <summary>
    /// Copies share, entry date and role from the XML record onto the link before hashing. When
    /// these are discriminators, two holdings that differ in them stay distinct in
    /// AdicionarLigacaoNaListaDeLigacoes.
    /// </summary>
    public Ligacao CriarLigacaoParticipacaoSocietaria(Entidade entidadeA, Entidade entidadeB, string nome, XElement xDados)
    {
        var ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
        var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
        Ligacao lig = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

        JObject jAtributos = lig.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);


        CriarAtributoLigacao(jAtributos, xDados, ligacaoPadrao, ligacaoModelo, "PCT_PARTICIPACAO", "Percentual de Participação");
        CriarAtributoLigacao(jAtributos, xDados, ligacaoPadrao, ligacaoModelo, "DATA_ENTRADA", "Data de Entrada");
        CriarAtributoLigacao(jAtributos, xDados, ligacaoPadrao, ligacaoModelo, "CARGO_SOCIO", "Cargo");

        lig.EntidadeA = entidadeA;
        lig.EntidadeB = entidadeB;

        AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
        {
            RetornarComoString = true,
            NomeObjeto = ligacaoModelo.Nome,
            AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
        };

        AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

        lig.SetJAtributos(jAtributos, true);

        return lig;
    }

    /// <summary>
    /// Copies PARENTESCO from the linked-person record into the link's "Relação" attribute before
    /// hashing.
    /// </summary>
    public Ligacao CriarLigacaoPessoaRelacionamento(Entidade entidadeA, Entidade entidadeB, string nome, XElement xDados)
    {
        var ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
        var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
        Ligacao lig = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

        JObject jAtributos = lig.GetJAtributos();

        AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

        CriarAtributoLigacao(jAtributos, xDados, ligacaoPadrao, ligacaoModelo, "PARENTESCO", "Relação");

        lig.EntidadeA = entidadeA;
        lig.EntidadeB = entidadeB;

        AtributoHelperGetParametros getParametros = new AtributoHelperGetParametros
        {
            RetornarComoString = true,
            NomeObjeto = ligacaoModelo.Nome,
            AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
        };

        AtributoHelper.SetHashDiscriminadores(jAtributos, getParametros);

        lig.SetJAtributos(jAtributos, true);

        return lig;
    }


    /// <summary>
    /// Maps an interface name to the model attribute through the provider mapping, then copies the
    /// child element nomeJson when the attribute is unset and the element has text. It returns 1
    /// when it wrote a value and 0 otherwise, so callers can add the results. Example: NOME "Ana"
    /// on a fresh entity returns 1, and a second call returns 0 because the attribute now exists.
    /// </summary>
    public static int CriarAtributoEntidade(JObject jAtributos, XElement xDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface)
    {
        AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
        AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

        if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
        {
            if (!string.IsNullOrEmpty(xDados.Element(nomeJson)?.Value.ToString()))
            {
                AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = xDados.Element(nomeJson).Value.ToString(),
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributos, setParametros);

                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same rules for a value that is already derived: it writes only when the attribute is unset
    /// and xDados is not null or empty.
    /// </summary>
    public static int CriarAtributoEntidade(JObject jAtributos, string xDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
    {
        AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
        AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

        if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !string.IsNullOrEmpty(xDados))
        {
            AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros
            {
                AtributoModelo = atributoModelo,
                ValorAtributo = xDados,
                MascaraCustomizada = "",
                GerarHash = false
            };

            AtributoHelper.SetValorAtributo(jAtributos, setParametros);

            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Link counterpart. It returns true when a value was written, and the link builders ignore the
    /// result.
    /// </summary>
    public static bool CriarAtributoLigacao(JObject jAtributo, XElement xDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeXML, string nomeInterface)
    {
        AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
        AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

        if (jAtributo["AtributosEspecificos"][atributoModelo.Nome] == null)
        {
            if (!string.IsNullOrEmpty(xDados.Element(nomeXML)?.Value.ToString()))
            {
                AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = xDados.Element(nomeXML).Value.ToString(),
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributo, setParametros);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Link overload that takes a ready string value, with the same unset and non-empty checks.
    /// </summary>
    public static bool CriarAtributoLigacao(JObject jAtributo, string xDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
    {
        AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
        AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

        if (jAtributo["AtributosEspecificos"][atributoModelo.Nome] == null && !string.IsNullOrEmpty(xDados))
        {
            AtributoHelperSetParametros setParametros = new AtributoHelperSetParametros
            {
                AtributoModelo = atributoModelo,
                ValorAtributo = xDados,
                MascaraCustomizada = "",
                GerarHash = false
            };

            AtributoHelper.SetValorAtributo(jAtributo, setParametros);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns a localized note explaining how this service provides each result type. Null,
    /// DetalheEnriquecimento and unlisted types fall through to the "not available" label.
    /// </summary>
    internal static string GetDescricaoDeItemRespostaDaConsulta(TipoEntidadeED? tipoEntidade)
    {
        if (tipoEntidade != null)
        {
            switch (tipoEntidade)
            {
                case TipoEntidadeED.DetalheEnriquecimento:
                    break;
                case TipoEntidadeED.pessoa:
                    return Lang.Label("Ao_trazer_a_relacao_de_pessoas_com_o_item_de_pesquisa_Pessoa_uma_consulta_encadeada_e_disparada");
                case TipoEntidadeED.empresa:
                case TipoEntidadeED.Empresa_Identificador:
                case TipoEntidadeED.imovel:
                    return Lang.Label("Este_item_esta_disponivel_na_resposta_da_consulta_por_Empresa_e_Pessoa");
                case TipoEntidadeED.Endereco_Telefone:
                case TipoEntidadeED.Endereco_Email:
                    return Lang.Label("Este_item_esta_disponivel_como_parte_da_resposta_de_consulta_por_P0", Lang.Label("Pessoa"));
                case TipoEntidadeED.Telefone_Pessoa:
                case TipoEntidadeED.Telefone_Empresa:
                    return Lang.Label("As_informacoes_deste_item_sao_resgatadas_por_meio_de_consulta_encadeada_consumindo_1_credito_adicional_por_consulta_de_Pessoa");
                default:
                    break;
            }
        }

        return Lang.Label("Este_item_de_resposta_nao_esta_disponivel_no_servico");
    }
}
