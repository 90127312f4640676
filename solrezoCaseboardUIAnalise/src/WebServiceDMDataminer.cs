/*
 * Queries a remote lookup service over HTTP for a person or company by CPF or CNPJ, and turns the
 * XML answer into case-board entities and the links between them. Consultas builds the GET request
 * from the stored credentials and the document number, then returns the parsed XDocument, or null
 * on failure. DesserializaPessoaFisica and DesserializaPessoaJuridica walk that document. For each
 * section enabled in ItensSelecionados, they call a CriarEntidade builder and then a CriarLigacao
 * builder. Each entity passes through AdicionarEntidadeNaListaDeEntidades and each link through
 * AdicionarLigacaoNaListaDeLigacoes, so the caller's two lists are the shared output. The
 * deserializers need the four-argument constructor, because only it loads the provider's default
 * items and the Origem parameters that every builder uses.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public class WebServiceDMDataminer
    {
        /// <summary>
        /// Its enum name is the text written into every Origem attribute and is also the key used
        /// to find this provider's default items; for example, ToString() here yields
        /// "DMDataminer".
        /// </summary>
        const ServicosED Servico = ServicosED.DMDataminer;

        /// <summary>
        /// Becomes true only when the constructor sees both a non-empty user and a non-empty
        /// password. Nothing in this class sets it back to false, and it does not mean the
        /// credentials were checked with the service; ValidaChave does that.
        /// </summary>
        public bool TokenValido { get; set; }
        /// <summary>
        /// These flags decide which sections the deserializers read. They are set only by the
        /// four-argument constructor or by a caller, and the deserializers dereference them, so
        /// they must be assigned before deserializing.
        /// </summary>
        public SelectedItemED ItensSelecionados { get; set; }

        /// <summary>
        /// Owned by the caller and changed in place. New entities are appended, and entities that
        /// match an existing hash are merged into the existing instance instead.
        /// </summary>
        public List<Entidade> ListaEntidades { get; set; }

        /// <summary>
        /// Owned by the caller and only appended to. A link that duplicates an existing one is
        /// dropped, not merged.
        /// </summary>
        public List<Ligacao> ListaLigacoes { get; set; }
        /// <summary>
        /// Every request appends its query parameters to this base. The base already ends in "?",
        /// so the first parameter is added without a separator.
        /// </summary>
        private String URLBase = "https://wwws.sistemasdataminerdbm.com.br/WSLocaliza2/services/webserviceLocaliza/localizarPessoa?";

        /// <summary>
        /// Both lists are loaded once per instance and are read only by the second constructor, to
        /// find the model of the standard "Origem" attribute for entities and for links.
        /// </summary>
        private List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        private List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);

        private string Usuario
        {
            get;
            set;
        }

        private string Senha
        {
            get;
            set;
        }

        /// <summary>
        /// The provider's configured default item. It maps interface names such as "Pessoa Física"
        /// or "Localização" to case-board models; the builders and link creators look up every
        /// entity type, link type and attribute through it.
        /// </summary>
        ItemPadrao itemPadrao;

        /// <summary>
        /// One shared parameter object used for every entity built by this instance. It writes the
        /// service name into the Origem attribute, without a hash or mask.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }

        /// <summary>
        /// The link counterpart of the entity Origem parameters; it is applied to each new link
        /// before its hash is computed.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }

        /// <summary>
        /// Lightweight constructor that only stores the credentials. It is enough for Consultas and
        /// ValidaChave, but it leaves itemPadrao, the Origem parameters, the flags and the lists
        /// null, so the deserializers would fail on an instance built this way.
        /// </summary>
        public WebServiceDMDataminer(CredencialED credencial)
        {
            this.Usuario = credencial.Usuario;
            this.Senha = credencial.Senha;
            // A null or empty user or password leaves TokenValido at its default false.
            if (!String.IsNullOrEmpty(this.Usuario) && !String.IsNullOrEmpty(this.Senha))
            {
                this.TokenValido = true;
            }
        }

        /// <summary>
        /// Full constructor for a lookup that builds graph data. It stores the credentials,
        /// resolves the provider's defaults, prepares the Origem parameters, and keeps references
        /// to the caller's flags and output lists.
        /// </summary>
        public WebServiceDMDataminer(CredencialED credencial, SelectedItemED itensSelecionados, List<Entidade> listaEntidadesConsulta, List<Ligacao> listaLigacoesConsulta)
        {
            this.Usuario = credencial.Usuario;
            this.Senha = credencial.Senha;
            if (!String.IsNullOrEmpty(this.Usuario) && !String.IsNullOrEmpty(this.Senha))
            {
                this.TokenValido = true;
            }

            // Matches on the enum name, so the configured provider name must equal "DMDataminer"
            // exactly. If none matches, itemPadrao is null, and every builder throws when it reads
            // itemPadrao.Entidades or itemPadrao.Ligacoes.
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == WebServiceDMDataminer.Servico.ToString());

            // FirstOrDefault leaves AtributoModelo null when the standard entity attributes have
            // no "Origem" entry; these parameters are then passed as-is to SetValorAtributo for
            // every entity.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = WebServiceDMDataminer.Servico.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem")
            };

            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = WebServiceDMDataminer.Servico.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem")
            };

            this.ItensSelecionados = itensSelecionados;
            this.ListaEntidades = listaEntidadesConsulta;
            this.ListaLigacoes = listaLigacoesConsulta;
        }

        /// <summary>
        /// Sends one lookup and returns the response as XML. Any failure, including the credential
        /// message below, yields null unless teste is true, in which case the exception reaches the
        /// caller. The deserializers accept the null and do nothing.
        /// </summary>
        public XDocument Consultas(string consulta, string valor, bool teste = false)
        {
            // Parameters are appended in a fixed order, user, password and then document number,
            // with each value inserted by AppendFormat exactly as the caller passed it.
            StringBuilder sbUrlConsulta = new StringBuilder(URLBase);
            sbUrlConsulta.AppendFormat("pUsuario={0}", this.Usuario);
            sbUrlConsulta.AppendFormat("&pSenha={0}", this.Senha);
            sbUrlConsulta.AppendFormat("&pNumeroDocumento={0}", valor);
            // Only "cpf" adds pTipoDocumento=1 and only "cnpj" adds pTipoDocumento=2. Any other
            // consulta string sends the request with no document type at all.
            switch (consulta)
            {
                case "cpf":
                    sbUrlConsulta.AppendFormat("&pTipoDocumento={0}", "1");
                    break;
                case "cnpj":
                    sbUrlConsulta.AppendFormat("&pTipoDocumento={0}", "2");
                    break;
            }

            try
            {
                HttpWebRequest requestConsulta = WebRequest.CreateHttp(sbUrlConsulta.ToString());
                requestConsulta.Method = "GET";

                // The two proxy settings are checked independently. If both are on, the
                // auto-detected proxy assigned below replaces this manual one; if neither is on,
                // the request keeps WebRequest's default proxy behaviour.
                if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
                {
                    WebProxy myProxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
                    myProxy.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
                    requestConsulta.Proxy = myProxy;
                }

                // Uses the system proxy with the current Windows user's default credentials.
                if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
                {
                    IWebProxy myProxy = WebRequest.GetSystemWebProxy();
                    myProxy.Credentials = CredentialCache.DefaultCredentials;
                    requestConsulta.Proxy = myProxy;
                }

                // GetResponse throws on network errors and on non-success HTTP status codes; both
                // end in the catch below.
                using (WebResponse responseConsulta = requestConsulta.GetResponse())
                {
                    System.IO.Stream streamResponseConsulta = responseConsulta.GetResponseStream();
                    string jsonRetornoComplementarRequisicaoCpf = new System.IO.StreamReader(streamResponseConsulta).ReadToEnd();
                    streamResponseConsulta.Close();
                    responseConsulta.Close();

                    // Despite the variable name, the body is parsed as XML. A body that is not
                    // well-formed XML throws in XDocument.Load and so also ends in the catch.
                    System.IO.StringReader reader = new System.IO.StringReader(jsonRetornoComplementarRequisicaoCpf);
                    XmlReader xReader = XmlReader.Create(reader);
                    XDocument xDocument = XDocument.Load(xReader);

                    // The check runs on the serialized text of the whole document, so the message
                    // anywhere in any element triggers it. The exception is caught just below, so
                    // ordinary callers see null, and only test mode passes it on.
                    if (xDocument.ToString().Contains("Usuário ou senha inválidos"))
                    {
                        throw new Exception("Usuário ou senha inválidos");
                    }

                    return xDocument;
                }
            }
            catch (Exception)
            {
                // Rethrowing only in test mode is what lets ValidaChave tell a failed call from a
                // successful one; in normal mode a failure just looks like an empty answer.
                if (teste)
                {
                    throw;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the instance that callers should link to. If an entity with the same
        /// discriminator hash already exists, the new one is folded into it and the existing
        /// instance is returned; otherwise the new entity is appended and returned itself.
        /// </summary>
        private Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
        {
            // Identity is decided only by HashDiscriminadores, which the builders compute from the
            // discriminator attributes. Two records with the same CPF therefore merge, provided
            // CPF is a discriminator in the model.
            var entidade = ListaEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);

            if (entidade == null)
            {
                ListaEntidades.Add(entidadeNova);
                return entidadeNova;
            }

            else
            {
                // Merge path. The existing entity's attributes are read as JSON, extended with
                // whatever the new one adds, and written back.
                EntidadeModelo entidadeModelo = entidade.EntidadeModelo;

                JObject jAtributos = entidade.GetJAtributos();
                JToken jMetadados_AtributosEspecificos = jAtributos["AtributosEspecificos"];
                JToken jMetadados_AtributosEspecificos_Nova = entidadeNova.GetJAtributos()["AtributosEspecificos"];

                // The discriminator list comes from the existing entity and is taken before the
                // merge; it is then used to recompute the hash once the new attributes are in.
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade),
                };

                // Only attributes missing on the existing entity are copied, and existing values
                // are never overwritten. For example, if the existing entity has Nome and the new
                // one has Nome and CPF, only CPF is added and the first Nome stays.
                foreach (JProperty campoAdicional_atributoEspecifico in jMetadados_AtributosEspecificos_Nova.Children())
                {
                    if (jMetadados_AtributosEspecificos[campoAdicional_atributoEspecifico.Name] == null)
                    {
                        jMetadados_AtributosEspecificos[campoAdicional_atributoEspecifico.Name] = campoAdicional_atributoEspecifico.Value;
                    }
                }

                jAtributos["AtributosEspecificos"] = jMetadados_AtributosEspecificos;

                // Appends this service to a non-empty Origem that does not yet mention it. For
                // example, "Manual" becomes "Manual, DMDataminer". An empty Origem is left
                // unchanged, and the Contains test keeps repeated merges from appending the name
                // twice.
                if (!string.IsNullOrEmpty(jAtributos["AtributosPadrao"]["Origem"].ToString()))
                {
                    string helper_valeAtributo = jAtributos["AtributosPadrao"]["Origem"].ToString();
                    if (!helper_valeAtributo.Contains(WebServiceDMDataminer.Servico.ToString()))
                    {
                        jAtributos["AtributosPadrao"]["Origem"] = helper_valeAtributo += $", {WebServiceDMDataminer.Servico}";
                    }
                }
                    
                // The hash is recomputed because the merge may have added discriminator
                // attributes. SetJAtributos with atualizarHash then writes the JSON and the new
                // hash back to the same instance that stays in the list.
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                entidade.SetJAtributos(jAtributos, atualizarHash: true);

                return entidade;
            }
        }

        /// <summary>
        /// Adds a link unless an equivalent link is already listed. Unlike entities, a duplicate is
        /// simply dropped, and its attributes are not merged into the existing link.
        /// </summary>
        private void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
        {
            // A link counts as a duplicate when it joins the same two entity Guids in either
            // direction and has the same discriminator hash. So A-to-B and B-to-A with equal
            // attributes are one link, while two links between the same pair with different
            // relation values are kept.
            var ligacao = ListaLigacoes.FirstOrDefault(lig => (lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid ||
                                                               lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid)
                                                               && lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores);

            if (ligacao == null)
            {
                ListaLigacoes.Add(ligacaoNova);
            }
        }

        /// <summary>
        /// Builds the graph for a CPF lookup. Each person record in the answer becomes the central
        /// entity, and each section enabled in ItensSelecionados adds entities linked to it. A null
        /// document, such as one returned by a failed Consultas, is ignored.
        /// </summary>
        public void DesserializaPessoaFisica(XDocument xmlRetorno)
        {
            if (xmlRetorno == null)
            {
                return;
            }

            // Descendants().Elements finds person-list elements at any depth below the root. When
            // there are none, the method ends with nothing added.
            if (xmlRetorno.Descendants().Elements("LISTAPESSOASFISICAS") ?.Count() <= 0)
            {
                return;
            }

            // One pass per person record; each pass builds its own central entity entidadeA.
            foreach (XElement porteRetorno in xmlRetorno.Descendants().Elements("LISTAPESSOASFISICAS"))
            {
                Entidade entidadeA = null;

                // Passing null makes the builder create a new entity; it returns null when the
                // record has none of the mapped fields.
                entidadeA = CriarEntidadePessoaFisica(porteRetorno, entidadeA);
                // A record that yields no fields ends the whole method, so its sections and any
                // later person records are not processed.
                if (entidadeA == null)
                {
                    return;
                }

                // Reassigned to the instance returned by the merge, so every link below points at
                // the entity that is actually in ListaEntidades, even when an earlier lookup
                // already had it.
                entidadeA = AdicionarEntidadeNaListaDeEntidades(entidadeA);

                // Sections such as this one search the whole document, not the current record.
                // When the answer holds several person records, each record is linked to every
                // address, e-mail, phone or other list item found in the document.
                if (ItensSelecionados.Endereco)
                {
                    if (xmlRetorno.Descendants().Elements("LISTAENDERECOS") ?.Count() >= 0)
                    {
                        foreach (XElement listaEnderecos in xmlRetorno.Descendants().Elements("LISTAENDERECOS"))
                        {
                            // Each item has its own try. An item whose builder or link creation
                            // throws, for example because a configured name or a required element
                            // is missing, is skipped, and the remaining items are still processed.
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaFisicaEndereco(listaEnderecos, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    // The last argument is a link type's interface name and must
                                    // match a LigacaoPadrao in itemPadrao; otherwise CriarLigacao
                                    // throws, and the catch below skips the item.
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeA, entidadeB, "Localização"));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }

                // E-mails are linked with the "Proprietário" link type, using the same per-item
                // build, merge and link steps as addresses.
                if (ItensSelecionados.Email)
                {
                    if (xmlRetorno.Descendants().Elements("LISTAEMAILS") ?.Count() >= 0)
                    {
                        foreach (XElement listaEmails in xmlRetorno.Descendants().Elements("LISTAEMAILS"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaFisicaEmail(listaEmails, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeA, entidadeB, "Proprietário"));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }

                // Phones are linked with "Proprietário Telefone". The phone builder also needs an
                // area-code element whenever a number is present.
                if (ItensSelecionados.Telefone)
                {
                    if (xmlRetorno.Descendants().Elements("LISTATELEFONES") ?.Count() >= 0)
                    {
                        foreach (XElement listaPhones in xmlRetorno.Descendants().Elements("LISTATELEFONES"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaFisicaTelefone(listaPhones, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeA, entidadeB, "Proprietário Telefone"));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }

                // Each shareholding element produces a company entity, built with the "Pessoa
                // Jurídica" configuration, and a "Sócio" link. That link's role, entry date and
                // share percentage are read from the same element.
                if (ItensSelecionados.Empresa)
                {
                    if (xmlRetorno.Descendants().Elements("LISTAPARTICIPACOESSOCIETARIAS") ?.Count() >= 0)
                    {
                        foreach (XElement listaPhones in xmlRetorno.Descendants().Elements("LISTAPARTICIPACOESSOCIETARIAS"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaFisicaSocio(listaPhones, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoSocio(entidadeA, entidadeB, "Sócio", listaPhones));
                                }
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                    }
                }

                // Each receita-status element becomes a status entity linked with "Situação Na
                // Receita", built from that element's status text and processing date.
                if (ItensSelecionados.SituacaoReceita)
                {
                    if (xmlRetorno.Descendants().Elements("COMPROVANTERECEITA") ?.Count() >= 0)
                    {
                        foreach (XElement comproRecei in xmlRetorno.Descendants().Elements("COMPROVANTERECEITA"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaFisicaSituacaoReceita(comproRecei, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeA, entidadeB, "Situação Na Receita"));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }

                // The death entry is read from the current record itself, not from a document-wide
                // list.
                if (ItensSelecionados.Obito)
                {
                    // Only the exact text "true" counts. A missing element gives null, and any
                    // other value, such as "True" or "1", skips the death entity.
                    if (porteRetorno.Element("boObito")?.Value.ToString() == "true")
                    {
                        try
                        {
                            Entidade entidadeB = null;
                            entidadeB = CriarEntidadePessoaFisicaObito(porteRetorno, entidadeB);
                            if (entidadeB != null)
                            {
                                entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeA, entidadeB, "Óbito"));
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                // Father and mother come from the current record's own fields, while children and
                // siblings come from lists anywhere in the document. Every family link uses the
                // "Relação" link type and differs only in the relation value passed.
                if (ItensSelecionados.Pessoa)
                {
                    try
                    {
                        Entidade entidadeB = null;
                        entidadeB = CriarEntidadePessoaPai(porteRetorno, entidadeB);
                        if (entidadeB != null)
                        {
                            entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoParente(entidadeA, entidadeB, "Relação", "Pai"));
                        }
                    }
                    catch
                    {
                    }

                    // The mother has a separate try, so a failure while building the father does
                    // not prevent her entity.
                    try
                    {
                        Entidade entidadeB = null;
                        entidadeB = CriarEntidadePessoaMae(porteRetorno, entidadeB);
                        if (entidadeB != null)
                        {
                            entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoParente(entidadeA, entidadeB, "Relação", "Mãe"));
                        }
                    }
                    catch
                    {
                    }

                    // Child elements are read through the same builder shape as siblings, using
                    // name and CPF, and are linked with the relation value "Filho".
                    if (xmlRetorno.Descendants().Elements("LISTAFILHOS") ?.Count() >= 0)
                    {
                        foreach (XElement listaIrmaos in xmlRetorno.Descendants().Elements("LISTAFILHOS"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaFilho(listaIrmaos, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoParente(entidadeA, entidadeB, "Relação", "Filho"));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }

                    // Siblings are linked with the relation value "Irmão". If a sibling's hash
                    // matches an entity already listed, the link attaches to that existing entity.
                    if (xmlRetorno.Descendants().Elements("LISTAIRMAOS") ?.Count() >= 0)
                    {
                        foreach (XElement listaIrmaos in xmlRetorno.Descendants().Elements("LISTAIRMAOS"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaIrmao(listaIrmaos, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoParente(entidadeA, entidadeB, "Relação", "Irmão"));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the graph for a CNPJ lookup. Each receita element in the answer is taken as a
        /// company record, and the enabled sections add addresses, e-mails, phones, partners and
        /// status entities linked to it. A null document is ignored.
        /// </summary>
        public void DesserializaPessoaJuridica(XDocument xmlRetorno)
        {
            if (xmlRetorno == null)
            {
                return;
            }

            // Company answers are keyed by receita elements rather than a person list; with none,
            // nothing is built.
            if (xmlRetorno.Descendants().Elements("COMPROVANTERECEITA") ?.Count() <= 0)
            {
                return;
            }

            foreach (XElement porteRetorno in xmlRetorno.Descendants().Elements("COMPROVANTERECEITA"))
            {
                Entidade entidadeA = null;

                // When the record yields no fields, entidadeA stays null, and unlike the person
                // path the sections below still run with it.
                entidadeA = CriarEntidadePessoaJuridica(porteRetorno, entidadeA);

                if (entidadeA != null)
                {
                    entidadeA = AdicionarEntidadeNaListaDeEntidades(entidadeA);
                }

                // The address section first builds the company's own address from the record's
                // fields with the company address builder, then adds every address-list element in
                // the document with the person address builder.
                if (ItensSelecionados.Endereco)
                {
                    try
                    {
                        Entidade entidadeB = null;
                        // The company address builder reads the municipality element into "Cidade"
                        // and has no post-box field, unlike the person address builder used in the
                        // loop below.
                        entidadeB = CriarEntidadePessoaJuridicaEndereco(porteRetorno, entidadeB);
                        if (entidadeB != null)
                        {
                            entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeA, entidadeB, "Localização"));
                        }
                    }
                    catch
                    {
                    }

                    if (xmlRetorno.Descendants().Elements("LISTAENDERECOS") ?.Count() >= 0)
                    {
                        foreach (XElement listaEnderecos in xmlRetorno.Descendants().Elements("LISTAENDERECOS"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaFisicaEndereco(listaEnderecos, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeA, entidadeB, "Localização"));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }

                if (ItensSelecionados.Email)
                {
                    if (xmlRetorno.Descendants().Elements("LISTAEMAILS") ?.Count() >= 0)
                    {
                        foreach (XElement listaEmails in xmlRetorno.Descendants().Elements("LISTAEMAILS"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaFisicaEmail(listaEmails, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeA, entidadeB, "Proprietário"));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }

                if (ItensSelecionados.Telefone)
                {
                    if (xmlRetorno.Descendants().Elements("LISTATELEFONES") ?.Count() >= 0)
                    {
                        foreach (XElement listaPhones in xmlRetorno.Descendants().Elements("LISTATELEFONES"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaFisicaTelefone(listaPhones, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeA, entidadeB, "Proprietário Telefone"));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }

                // For companies the Pessoa flag controls the partner list. Each partner becomes a
                // "Pessoa Física" entity joined by a "Sócio" link, whose role, entry date and
                // share come from the partner element.
                if (ItensSelecionados.Pessoa)
                {
                    if (xmlRetorno.Descendants().Elements("LISTASOCIOS") ?.Count() >= 0)
                    {
                        foreach (XElement listaQSA in xmlRetorno.Descendants().Elements("LISTASOCIOS"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaJuridicaSocio(listaQSA, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoSocio(entidadeA, entidadeB, "Sócio", listaQSA));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }

                // The same receita elements that serve as company records are read again here.
                // Each company record is therefore linked to a status entity for every receita
                // element in the document.
                if (ItensSelecionados.SituacaoReceita)
                {
                    if (xmlRetorno.Descendants().Elements("COMPROVANTERECEITA") ?.Count() >= 0)
                    {
                        foreach (XElement comproRecei in xmlRetorno.Descendants().Elements("COMPROVANTERECEITA"))
                        {
                            try
                            {
                                Entidade entidadeB = null;
                                entidadeB = CriarEntidadePessoaFisicaSituacaoReceita(comproRecei, entidadeB);
                                if (entidadeB != null)
                                {
                                    entidadeB = AdicionarEntidadeNaListaDeEntidades(entidadeB);
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeA, entidadeB, "Situação Na Receita"));
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the stored credentials by sending one test-mode lookup. It returns true when the
        /// request completes, the body parses as XML and the invalid-credential message is absent;
        /// any exception, whether network, HTTP, parse or credential, gives false.
        /// </summary>
        public bool ValidaChave()
        {
            try
            {
                // The fixed CPF query with document number "00" is sent only to exercise the
                // credentials; its result is discarded.
                this.Consultas("cpf", "00", true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a person entity from one person record. It maps each known XML element to the
        /// configured attribute and returns the entity with its hash set, or null when no mapped
        /// field had a value. When eEntidade is given, attributes it already has are kept, because
        /// the helpers never overwrite.
        /// </summary>
        private Entidade CriarEntidadePessoaFisica(XElement xDados, Entidade eEntidade)
        {
            // Configuration lookup by interface name. Both this entry and the model it names must
            // exist, or the following dereferences throw, which the per-item try in the callers
            // turns into a skipped item.
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                // A new entity takes the model's first icon; LINQ First throws if the model has no
                // icons.
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            // Origem is written before any field and does not count toward numeroCampos, so an
            // entity carrying only Origem still makes the builder return null.
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            // Each CriarAtributoEntidade call adds 1 when it sets an attribute and 0 when the
            // element is missing or empty, or when the attribute is already present.
            var numeroCampos = 0;
            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOPessoa", "Nome");

            string valorXml = xDados.Element("NRCpf")?.Value;

            if (!String.IsNullOrEmpty(valorXml))
            {
                // CPF values keep only their digits and are left-padded to 11. For example,
                // "12.345" gives "12345" and then "00000012345". PadLeft does not shorten longer
                // values.
                valorXml = StringHelper.SomenteNumeros(valorXml).PadLeft(11, '0');
            }

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, valorXml, entidadePadrao, entidadeModelo, "CPF");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOMae", "Nome da Mãe");

            valorXml = xDados.Element("NRCpfMae")?.Value;

            if (!String.IsNullOrEmpty(valorXml))
            {
                valorXml = StringHelper.SomenteNumeros(valorXml).PadLeft(11, '0');
            }

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, valorXml, entidadePadrao, entidadeModelo, "CPF da Mãe");

            valorXml = xDados.Element("NRCpfPai")?.Value;

            if (!String.IsNullOrEmpty(valorXml))
            {
                valorXml = StringHelper.SomenteNumeros(valorXml).PadLeft(11, '0');
            }

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, valorXml, entidadePadrao, entidadeModelo, "CPF do Pai");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NRRg", "Identidade");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "DTNascimento", "Data de Nascimento");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOSigno", "Signo");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "nrIdade", "Idade Estimada");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOSexo", "Sexo");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NONacionalidade", "Nacionalidade");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOEscolaridade", "Escolaridade");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NORacaCor", "Cor/Raça");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NRCnh", "CNH");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NRPis", "PIS");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NRCrt", "Carteira de Trabalho");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "nmCBO", "Profissão");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "nrRenda", "Renda");

            // Only an entity with at least one real field gets its discriminator hash computed and
            // written back; that hash is what the merge and link checks compare.
            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Builds a company entity from one receita record, with CNPJ, company name, registration
        /// status, opening date, activity and legal nature, or returns null when none is present.
        /// </summary>
        private Entidade CriarEntidadePessoaJuridica(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;

            string valorXml = xDados.Element("NRCnpj")?.Value;

            if (!String.IsNullOrEmpty(valorXml))
            {
                // CNPJ values keep only their digits and are left-padded to 14. For example,
                // "1234567/0001-90" gives "1234567000190" (13 digits) and then "01234567000190".
                valorXml = StringHelper.SomenteNumeros(valorXml).PadLeft(14, '0');
            }

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, valorXml, entidadePadrao, entidadeModelo, "CNPJ");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NORazaoSocial", "Razão Social");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOSituacao", "Situação Cadastral");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "DTAbertura", "Data de Abertura");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NORamoAtividade", "CNAE");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NONaturezaJuridica", "Natureza");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Builds an "Endereço" entity from one address-list element, taking street, number,
        /// complement, district, city, state, postal code and post box. It returns null if all of
        /// them are empty.
        /// </summary>
        private Entidade CriarEntidadePessoaFisicaEndereco(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;
            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOLogradouro", "Logradouro");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NRLogradouro", "Número");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOComplemento", "Complemento");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOBairro", "Bairro");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOCidade", "Cidade");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "SGUf", "UF");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NRCep", "CEP");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NRCaixaPostal", "Caixa Postal");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Company address variant. It reads the city from the municipality element and omits the
        /// post box, so the same "Cidade" attribute can come from different XML elements depending
        /// on the builder.
        /// </summary>
        private Entidade CriarEntidadePessoaJuridicaEndereco(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;
            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOLogradouro", "Logradouro");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NRLogradouro", "Número");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOComplemento", "Complemento");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOBairro", "Bairro");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOMunicipio", "Cidade");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "SGUf", "UF");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NRCep", "CEP");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Builds an "Email" entity from the e-mail element of one list item, or returns null when
        /// that element is missing or empty.
        /// </summary>
        private Entidade CriarEntidadePessoaFisicaEmail(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Email");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;
            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "email", "Email");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Builds a "Telefone" entity from one phone-list element: the full number, the phone type
        /// and the Procon restriction flag.
        /// </summary>
        private Entidade CriarEntidadePessoaFisicaTelefone(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;

            // The number is set only when the phone element has text. The area code is then read
            // without a null check, so a phone element without an area-code element throws, and
            // the caller skips that item.
            if (!String.IsNullOrEmpty(xDados.Element("NRTelefone")?.Value.ToString()))
            {
                // Area code and number are joined without a separator. For example, "11" and
                // "912345678" give "11912345678".
                string dddComNumero = xDados.Element("NRDdd").Value.ToString() + xDados.Element("NRTelefone").Value.ToString();
                numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, dddComNumero, entidadePadrao, entidadeModelo, "Número");
            }

            // Type and restriction are read even when there is no number, so an item with only a
            // type still yields an entity.
            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "TPFone", "Tipo");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "procon", "Restrição Procon");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Builds the company side of a shareholding, using the "Pessoa Jurídica" configuration but
        /// reading only the CNPJ and the company name from the participation element.
        /// </summary>
        private Entidade CriarEntidadePessoaFisicaSocio(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;

            string valorXml = xDados.Element("NRCnpj")?.Value;

            if (!String.IsNullOrEmpty(valorXml))
            {
                valorXml = StringHelper.SomenteNumeros(valorXml).PadLeft(14, '0');
            }

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, valorXml, entidadePadrao, entidadeModelo, "CNPJ");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NORazaoSocial", "Razão Social");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Builds the partner side of a company's partner list, using the "Pessoa Física"
        /// configuration and filling only CPF and name.
        /// </summary>
        private Entidade CriarEntidadePessoaJuridicaSocio(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;

            // The partner document is normalised like a CPF. Because PadLeft never truncates, a
            // 14-digit company document passes through unchanged and is still stored in the "CPF"
            // attribute.
            string valorXml = xDados.Element("NRDocumentoSocio")?.Value;

            if (!String.IsNullOrEmpty(valorXml))
            {
                valorXml = StringHelper.SomenteNumeros(valorXml).PadLeft(11, '0');
            }

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, valorXml, entidadePadrao, entidadeModelo, "CPF");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOSocio", "Nome");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Builds a "Situação na Receita" entity from one receita element's status text and
        /// processing date.
        /// </summary>
        private Entidade CriarEntidadePessoaFisicaSituacaoReceita(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Situação na Receita");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;
            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOSituacao", "Situação na Receita");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "DHProcessamento", "Data da Consulta");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Builds an "Óbito" entity for a person whose record flags a death. The XML element is not
        /// read here; the caller has already checked the flag.
        /// </summary>
        private Entidade CriarEntidadePessoaFisicaObito(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Óbito");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;
            // The fixed value "SIM" is written, so the builder returns an entity unless that
            // attribute is already present on the entity passed in.
            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, "SIM", entidadePadrao, entidadeModelo, "Suspeita de Óbito");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Builds the father as a "Pessoa Física" entity from the child's record, with the father's
        /// name as "Nome" and his CPF, padded to 11, as "CPF". If the same CPF already exists, the
        /// merge joins the two.
        /// </summary>
        private Entidade CriarEntidadePessoaPai(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;
            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOPai", "Nome");

            string valorXml = xDados.Element("NRCpfPai")?.Value;

            if (!String.IsNullOrEmpty(valorXml))
            {
                valorXml = StringHelper.SomenteNumeros(valorXml).PadLeft(11, '0');
            }

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, valorXml, entidadePadrao, entidadeModelo, "CPF");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Mother counterpart of the father builder, reading the mother's name and CPF fields from
        /// the person's own record.
        /// </summary>
        private Entidade CriarEntidadePessoaMae(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;
            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOMae","Nome");

            string valorXml = xDados.Element("NRCpfMae")?.Value;
            if (!String.IsNullOrEmpty(valorXml))
            {
                valorXml = StringHelper.SomenteNumeros(valorXml).PadLeft(11, '0');
            }

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, valorXml, entidadePadrao, entidadeModelo, "CPF");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Builds a child entity from one child-list element, taking name and CPF. Computing the
        /// CPF before the name does not matter, since each attribute is set independently.
        /// </summary>
        private Entidade CriarEntidadePessoaFilho(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;

            string valorXml = xDados.Element("NRCpf")?.Value;

            if (!String.IsNullOrEmpty(valorXml))
            {
                valorXml = StringHelper.SomenteNumeros(valorXml).PadLeft(11, '0');
            }

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOPessoa", "Nome");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, valorXml, entidadePadrao, entidadeModelo, "CPF");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Sibling counterpart of the child builder, with the same elements and normalisation; only
        /// the relation value the caller passes differs.
        /// </summary>
        private Entidade CriarEntidadePessoaIrmao(XElement xDados, Entidade eEntidade)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (eEntidade == null)
            {
                eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            }

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var numeroCampos = 0;

            string valorXml = xDados.Element("NRCpf")?.Value;

            if (!String.IsNullOrEmpty(valorXml))
            {
                valorXml = StringHelper.SomenteNumeros(valorXml).PadLeft(11, '0');
            }

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, xDados, entidadePadrao, entidadeModelo, "NOPessoa", "Nome");

            numeroCampos = numeroCampos + CriarAtributoEntidade(jAtributos, valorXml, entidadePadrao, entidadeModelo, "CPF");

            if (numeroCampos > 0)
            {
                AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade),
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosHash);
                eEntidade.SetJAtributos(jAtributos, atualizarHash: true);

                return eEntidade;
            }
            return null;
        }

        /// <summary>
        /// Creates a link of the named type between two entities, sets its Origem, and computes its
        /// hash from the link model's discriminator attributes. The link is only returned; the
        /// caller decides whether to add it.
        /// </summary>
        public Ligacao CriarLigacao(Entidade entidadeA, Entidade entidadeB, string nome)
        {
            // The name must match a configured link type, or ligacaoPadrao is null and the next
            // line throws.
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
            JObject jAtributos = ligacao.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            // The discriminators come from the link model itself, not from an entity helper. A
            // link with no extra attributes hashes only its Origem and model name, assuming those
            // are discriminators.
            var parametrosDeHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList(),
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosDeHash);

            ligacao.SetJAtributos(jAtributos, atualizarHash: true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Shareholding link. Role, entry date and capital share come from the same XML element
        /// that produced the linked entity, so each shareholding carries its own details.
        /// </summary>
        public Ligacao CriarLigacaoSocio(Entidade entidadeA, Entidade entidadeB, string nome, XElement xDados)
        {
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
            JObject jAtributos = ligacao.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            // The return counts are ignored, so a link with none of these elements is still
            // created. The values are set before the hash, so they affect it whenever they are
            // discriminators.
            CriarAtributoLigacao(jAtributos, xDados, ligacaoPadrao, ligacaoModelo, "NOQualificacaoSocio", "Cargo");

            CriarAtributoLigacao(jAtributos, xDados, ligacaoPadrao, ligacaoModelo, "DTEntradaSociedade", "Data de Entrada");

            CriarAtributoLigacao(jAtributos, xDados, ligacaoPadrao, ligacaoModelo, "QTPercentualCapitalSocial", "Percentual de Participação");

            var parametrosDeHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList(),
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosDeHash);

            ligacao.SetJAtributos(jAtributos, atualizarHash: true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Family link. The Relação attribute receives the kinship text, so father, mother, child
        /// and sibling links share one link type but differ in that value.
        /// </summary>
        public Ligacao CriarLigacaoParente(Entidade entidadeA, Entidade entidadeB, string nome, string Parentesco)
        {
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
            JObject jAtributos = ligacao.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            // Parentesco is the literal passed by the caller, such as "Mãe", and is written only
            // if the attribute is not already set.
            CriarAtributoLigacao(jAtributos, Parentesco, ligacaoPadrao, ligacaoModelo, "Relação");

            var parametrosDeHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList(),
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosDeHash);

            ligacao.SetJAtributos(jAtributos, atualizarHash: true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Copies one XML child element into one entity attribute. It maps the interface name to
        /// the configured attribute and then to the model attribute, returning 1 only when a value
        /// was written. The interface name must exist in the configuration, or the lookup throws.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, XElement xDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
            // The first value wins. An attribute already present in AtributosEspecificos is never
            // replaced, which is what lets a merge or a second call keep earlier data.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!String.IsNullOrEmpty(xDados.Element(nomeJson)?.Value.ToString()))
                {
                    var parametrosSetAtributos = new AtributoHelperSetParametros
                    {
                        AtributoModelo = atributoModelo,
                        ValorAtributo = xDados.Element(nomeJson).Value.ToString(),
                        MascaraCustomizada = "",
                        GerarHash = false
                    };

                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);

                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// String overload, used when the value was prepared first, such as a padded CPF or a
        /// joined phone number. Null or empty values are not written.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, string xDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !String.IsNullOrEmpty(xDados))
            {
                var parametrosSetAtributos = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = xDados,
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);

                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Standard-attribute variant. It maps into the standard entity attributes rather than the
        /// model's specific ones, does not check whether a value already exists, and reads the
        /// element without a null check, so a missing element throws.
        /// </summary>
        public static int CriarAtributoPadraoEntidade(JObject jAtributos, XElement xDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (!String.IsNullOrEmpty(xDados.Element(nomeJson).Value.ToString()))
            {
                var parametrosSetAtributos = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = xDados.Element(nomeJson).Value.ToString(),
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);

                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Link counterpart of the XML overload. It copies one child element into one link
        /// attribute under the same first-value-wins and non-empty rules.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, XElement xDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeXML, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!String.IsNullOrEmpty(xDados.Element(nomeXML)?.Value.ToString()))
                {
                    var parametrosSetAtributos = new AtributoHelperSetParametros
                    {
                        AtributoModelo = atributoModelo,
                        ValorAtributo = xDados.Element(nomeXML).Value.ToString(),
                        MascaraCustomizada = "",
                        GerarHash = false
                    };

                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);

                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Link counterpart of the string overload, used for fixed values such as the kinship text.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, string xDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !String.IsNullOrEmpty(xDados))
            {
                var parametrosSetAtributos = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = xDados,
                    MascaraCustomizada = "",
                    GerarHash = false
                };

                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributos);

                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns the localised text telling the user in which lookup answer an item of the given
        /// type appears.
        /// </summary>
        public static string GetDescricaoDeItemRespostaDaConsulta(TipoEntidadeED? tipoEntidade)
        {
            if (tipoEntidade.HasValue)
            {
                switch (tipoEntidade.Value)
                {
                    // Company, address, created entity, e-mail and service invoice share the
                    // message that the item comes with both company and person lookups.
                    case TipoEntidadeED.empresa:
                    case TipoEntidadeED.endereco:
                    case TipoEntidadeED.EntidadeCriada:
                    case TipoEntidadeED.email:
                    case TipoEntidadeED.NotaFiscalEletronicaDeServico:
                        return Lang.Label("Este_item_esta_disponivel_na_resposta_da_consulta_por_Empresa_e_Pessoa");

                    case TipoEntidadeED.pessoa:
                    case TipoEntidadeED.telefone:
                        return Lang.Label("Este_item_esta_disponivel_como_parte_da_resposta_de_consulta_por_P0", Lang.Label("Pessoa"));
                }
            }
            // A null type, or any type not listed above, falls through to the label saying that
            // this service does not provide the item.
            return Lang.Label("Este_item_de_resposta_nao_esta_disponivel_no_servico");
        }
    }
}
