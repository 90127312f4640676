/*
 * Queries a remote person and company lookup service over HTTP and turns its JSON answers into
 * graph entities and links, which are merged into shared result lists. NattConsultas posts a
 * form-encoded query and returns the raw response text. One of the four NattDesserializarPesquisa
 * methods then parses that text; the name and phone variants issue further CPF or CNPJ queries for
 * each number they find. The Criar methods each build one entity or link from a JSON fragment,
 * stamp the service name as its origin and hash its discriminator attributes. Every result then
 * passes through the two Adicionar methods, which drop or merge duplicates. Parsing depends on
 * state that only the four-argument constructor sets: the selection flags, the target lists and
 * the origin parameters.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.IO;
using Newtonsoft.Json;
using _solrezo.UTILS;
using _solrezo.Languages;
using System.Windows.Documents;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Holds one service credential plus the caller's result lists. Each parse call appends to
    /// ListaEntidades and ListaLigacoes in place, so one instance gathers results across several
    /// queries. The caller sees them through its own references to those lists.
    /// </summary>
    [Serializable()]
    public class WebServiceNatt
    {
        /// <summary>
        /// The ToString() text of this enum value has three uses below: the key that selects the
        /// default item set, the origin value written on every created item, and the substring
        /// searched for when origins are merged.
        /// </summary>
        private const ServicosED Servico = ServicosED.Natt;
        public const string urlBase = "https://www.natt.com.br/sistema/consultas/dbase-api/";

        public string Token { get; set; }
        public SelectedItemED ItensSelecionados { get; set; }
        public List<Entidade> ListaEntidades { get; set; }
        public List<Ligacao> ListaLigacoes { get; set; }

        public bool _tokenValido = true;

        /// <summary>
        /// Field initializers run before either constructor body, so these lists are already filled
        /// when the four-argument constructor searches them for the Origem attribute.
        /// </summary>
        private List<AtributoModelo> AtributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        private List<AtributoModelo> AtributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);

        /// <summary>
        /// Default item set whose Provedor equals the service name. Every Criar method maps
        /// interface names such as Pessoa Física or Telefone to model names through it.
        /// </summary>
        private ItemPadrao itemPadrao;
        /// <summary>
        /// Origin parameter sets applied to each new entity and each new link. They are assigned
        /// only in the four-argument constructor and stay null otherwise.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
        private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }

        /// <summary>
        /// Light constructor that reads only the credential key and the default item set.
        /// ItensSelecionados, both result lists and both origin parameter sets stay null;
        /// NattConsultas and ValidaChave use none of them.
        /// </summary>
        public WebServiceNatt(CredencialED credencial)
        {
            Token = credencial.Chave;
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());
        }
        /// <summary>
        /// Full constructor for parsing. The two lists are kept by reference, so entities and links
        /// found by the parse methods land directly in the caller's collections.
        /// </summary>
        public WebServiceNatt(CredencialED credencial, SelectedItemED itensSelecionados,
            List<Entidade> entidadesResultadoConsulta, List<Ligacao> ligacoesResultadoConsulta)
        {
            Token = credencial.Chave;
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());

            // Both parameter sets write the service name into the Origem standard attribute, with
            // no hashing and no mask. The same objects are reused for every item this instance
            // creates.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = Servico.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = AtributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem"),
            };

            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = Servico.ToString(),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = AtributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem"),
            };

            ItensSelecionados = itensSelecionados;
            ListaEntidades = entidadesResultadoConsulta;
            ListaLigacoes = ligacoesResultadoConsulta;
        }

        /// <summary>
        /// Sends one form POST and returns the raw response body. When teste is false, any failure
        /// is shown to the user and null is returned. When teste is true, every exception reaches
        /// the caller, including the login error raised below.
        /// </summary>
        public string NattConsultas(string consulta, string valor, bool teste = false)
        {
            // Worked example: consulta cpf with valor V gives the body token=T&consulta=cpf&cpf=V.
            // The value is appended exactly as the caller passes it.
            string postData = "token=" + Token + "&consulta=";

            switch (consulta)
            {
                case "cpf":
                    postData += "cpf&cpf=" + valor;
                    break;
                case "cnpj":
                    postData += "cnpj&cnpj=" + valor;
                    break;
                case "nome":
                    postData += "nome&nome=" + valor;
                    break;
                case "telefone":
                    postData += "telefone&telefone=" + valor;
                    break;
                // An unrecognized consulta leaves the body ending in consulta= with no value
                // field, and the request is still sent.
                default:
                    break;
            }

            try
            {
                HttpWebRequest request;

                // Encoding first gives the exact byte count for ContentLength. That count can
                // exceed the character count for non-ASCII text, and it must be set before the
                // request stream is opened.
                byte[] encodedDataAsBytes = System.Text.Encoding.UTF8.GetBytes(postData);
                request = System.Net.WebRequest.CreateHttp(urlBase);

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = encodedDataAsBytes.Length;
                // The proxy comes from application configuration. A manual proxy uses the
                // configured host, port and login. When automatic detection is also on, the next
                // block runs afterward and its system proxy replaces the manual one.
                if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
                {
                    var _proxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
                    _proxy.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
                    request.Proxy = _proxy;
                }
                // Uses the system proxy with the current user's default credentials. Because it is
                // assigned last, it wins if both flags are set.
                if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
                {
                    var _proxy = WebRequest.GetSystemWebProxy();
                    _proxy.Credentials = CredentialCache.DefaultCredentials;
                    request.Proxy = _proxy;
                }
                // Writing the body completes the POST. GetResponse below throws WebException for
                // error status codes or network failures, and that exception lands in the catch.
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(encodedDataAsBytes, 0, encodedDataAsBytes.Length);
                    stream.Close();
                }
                // The whole response is read as text; JSON parsing is left to the callers.
                using (var response = request.GetResponse())
                {
                    var responseStream = response.GetResponseStream();
                    string result = new StreamReader(responseStream).ReadToEnd();
                    responseStream.Close();

                    // The service can report a bad key inside an otherwise normal response body,
                    // so the raw text is searched before any parsing. The doubled backslash makes
                    // the pattern match the escape sequence as literal characters in that text.
                    // The exception thrown here is handled like any transport failure.
                    if (result.Contains("Dados incorretos ou sess\\u00e3o invalida"))
                    {
                        throw new Exception("Dados de login incorretos");
                    }

                    return result;
                }
            }
            catch (Exception ex)
            {
                // Test mode rethrows, so ValidaChave can turn the failure into false.
                if (teste)
                    throw;

                // Dispatcher.Invoke runs the message box on the UI thread and waits for it to
                // return, so this method can be called from a worker thread.
                Application.Current.Dispatcher.Invoke(
                    new Action(() => CbMessageBox.Show(ex.Message)));
                return null;
            }
        }

        /// <summary>
        /// Merges a new entity into ListaEntidades by discriminator hash and returns the instance
        /// that is actually in the list. Callers must build their links from the returned entity.
        /// Otherwise the links would point at an object that never entered the list, and the Guid
        /// match in AdicionarLigacaoNaListaDeLigacoes would miss. Example: a phone found twice
        /// yields one list entry, and both links reference it.
        /// </summary>
        Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
        {
            // Duplicates are found by HashDiscriminadores alone, so two entities with equal hashes
            // merge even if their other attributes differ.
            var entidadeExistente = ListaEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);
            if (entidadeExistente == null)
            {
                ListaEntidades.Add(entidadeNova);
                return entidadeNova;
            }

            // On a match the existing entity keeps every attribute it already has. Only keys
            // absent from its AtributosEspecificos are copied from the new entity, so the first
            // value seen for a field wins.
            var _entidadeModelo = entidadeExistente.EntidadeModelo;
            var jAtributosExistente = entidadeExistente.GetJAtributos();
            var jAtributosEspecificosExistente = jAtributosExistente["AtributosEspecificos"];
            var jAtributosEspecificosNovo = entidadeNova.GetJAtributos()["AtributosEspecificos"];

            // The discriminator list is taken from the existing entity and used after the merge to
            // recompute its hash.
            var parametrosParaDiscriminadores = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = _entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeExistente)
            };

            // The new entity's specific attributes are walked as JProperty children. A key is
            // copied only when the existing object has no entry under that name.
            foreach (var atributo in jAtributosEspecificosNovo.Children().Cast<JProperty>())
            {
                if (jAtributosEspecificosExistente[atributo.Name] == null)
                {
                    jAtributosEspecificosExistente[atributo.Name] = atributo.Value;
                }
            }

            jAtributosExistente["AtributosEspecificos"] = jAtributosEspecificosExistente;

            // The origin text is extended with a comma, a space and the service name, unless that
            // name already appears in it. Example: an entity first created with Origem A becomes A
            // followed by the service name. Merging it again leaves it unchanged. An empty Origem
            // is left as it is.
            if (!string.IsNullOrEmpty(jAtributosExistente["AtributosPadrao"]["Origem"].ToString()))
            {
                var origemExistente = jAtributosExistente["AtributosPadrao"]["Origem"].ToString();

                if (!origemExistente.Contains(Servico.ToString()))
                    jAtributosExistente["AtributosPadrao"]["Origem"] = origemExistente += $", {Servico}";
            }

            // Recomputing the hash keeps HashDiscriminadores in step with the merged attributes.
            // SetJAtributos then writes the JSON back into the entity that stays in the list.
            AtributoHelper.SetHashDiscriminadores(jAtributosExistente, parametrosParaDiscriminadores);
            entidadeExistente.SetJAtributos(jAtributosExistente, true);

            return entidadeExistente;
        }
        /// <summary>
        /// Adds a link unless one already joins the same two entities, in either direction, with
        /// the same discriminator hash. A duplicate is dropped without merging any of its
        /// attributes.
        /// </summary>
        void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
        {
            // Example: an existing link A to B and a new link B to A with equal hashes count as
            // the same link. Comparing by Guid works because both ends came from
            // AdicionarEntidadeNaListaDeEntidades.
            var ligacaoExistente = ListaLigacoes.FirstOrDefault(lig =>
            ((lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid) ||
            (lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid)) &&
            lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores);
            if (ligacaoExistente == null)
            {
                ListaLigacoes.Add(ligacaoNova);
            }
        }

        /// <summary>
        /// Parses a CPF query answer. It builds the person from dados, merges it into the list,
        /// then adds email, addresses, phones, companies and relatives according to the
        /// ItensSelecionados flags. Each item is linked to the person, or to the phone or relative
        /// it belongs to. Returns the merged person, or null after a message when the answer holds
        /// no person. Most optional entries sit inside an empty catch, so one malformed entry is
        /// skipped without stopping the rest.
        /// </summary>
        public Entidade NattDesserializarPesquisaPessoaFisica(string jsonStr)
        {
            var jNatt = JObject.Parse(jsonStr);

            if (jNatt == null)
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"), Languages.Lang.Label("Enriquecimento_de_Dados")));
                return null;
            }

            // status false means the service rejected the query. Its msg, when present, is shown
            // instead of the generic no-records text.
            if (jNatt["status"].ToString() == "false")
            {
                if (!string.IsNullOrEmpty(jNatt["msg"].ToString()))
                {
                    Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(jNatt["msg"].ToString(), Languages.Lang.Label("Enriquecimento_de_Dados")));
                }
                return null;
            }

            // A missing or empty dados element means no match.
            if (String.IsNullOrEmpty(jNatt["dados"]?.ToString()))
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"), Languages.Lang.Label("Enriquecimento_de_Dados")));
                return null;
            }

            // A cpf field whose text is false is also treated as no match.
            if (jNatt["dados"]["cpf"].ToString() == "false")
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"), Languages.Lang.Label("Enriquecimento_de_Dados")));
                return null;
            }

            Entidade entPessoa = null;
            // CriarEntidadePessoa returns null when dados yields none of name, CPF, mother's name
            // or sex.
            entPessoa = CriarEntidadePessoa(jNatt["dados"] as JObject);

            if (entPessoa == null)
                return null;

            // From here on entPessoa is the list member, possibly an earlier entity with the same
            // hash, so every link below attaches to that instance.
            entPessoa = AdicionarEntidadeNaListaDeEntidades(entPessoa);

            // The email is read from dados itself, the same object the person came from, so at
            // most one email is added.
            if (ItensSelecionados.Email)
            {
                Entidade entEmail = CriarEntidadeEmail(jNatt["dados"]);

                if (entEmail != null)
                {
                    try
                    {
                        entEmail = AdicionarEntidadeNaListaDeEntidades(entEmail);
                        AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entPessoa, entEmail, "Proprietário Email"));
                    }
                    catch
                    {
                    }
                }
            }
            // enderecos_relacionados is read as an object whose property values are address
            // objects; endereco.First is that value.
            if (ItensSelecionados.Endereco)
            {
                if (jNatt["enderecos_relacionados"] != null)
                {
                    foreach (var endereco in ((JObject)jNatt["enderecos_relacionados"]).Children().Cast<JProperty>())
                    {
                        try
                        {
                            Entidade entEndereco = CriarEntidadeEndereco(endereco.First);

                            if (entEndereco != null)
                            {
                                entEndereco = AdicionarEntidadeNaListaDeEntidades(entEndereco);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entPessoa, entEndereco, "Endereço X"));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // The phone sections use different link names. fixo gives Telefone Fixo, and the three
            // related-phone objects give family, partner and same-address links. Every one of
            // these links runs from the person to the phone.
            if (ItensSelecionados.Telefone)
            {
                // fixo is iterated as a sequence. Each element is passed whole, first to the phone
                // builder and then to the full address builder.
                if (jNatt["fixo"] != null)
                {
                    foreach (JToken telefone in jNatt["fixo"])
                    {
                        try
                        {
                            Entidade entTelefone = CriarEntidadeTelefone(telefone);
                            if (entTelefone != null)
                            {
                                entTelefone = AdicionarEntidadeNaListaDeEntidades(entTelefone);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entPessoa, entTelefone, "Telefone Fixo"));
                                // The address is nested inside the phone's branch, so it is
                                // attempted only after its phone was created, and it is linked to
                                // the phone rather than to the person. Its own catch keeps an
                                // address failure from discarding the phone already added.
                                try
                                {
                                    Entidade entEndereco = CriarEntidadeEndereco(telefone);
                                    if (entEndereco != null)
                                    {
                                        entEndereco = AdicionarEntidadeNaListaDeEntidades(entEndereco);
                                        AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entTelefone, entEndereco, "Endereço X"));
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // In each of these related-phone objects, every property value is a phone entry,
                // and telefone.First reaches that value.
                if (jNatt["telefones_relacionados_familiares"] != null)
                {
                    foreach (var telefone in ((JObject)jNatt["telefones_relacionados_familiares"]).Children().Cast<JProperty>())
                    {
                        try
                        {
                            Entidade entTelefone = CriarEntidadeTelefone(telefone.First);
                            if (entTelefone != null)
                            {
                                entTelefone = AdicionarEntidadeNaListaDeEntidades(entTelefone);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entPessoa, entTelefone, "Telefone X Familiar"));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                if (jNatt["telefones_relacionados_socios"] != null)
                {
                    foreach (var telefone in ((JObject)jNatt["telefones_relacionados_socios"]).Children().Cast<JProperty>())
                    {
                        try
                        {
                            Entidade entTelefone = CriarEntidadeTelefone(telefone.First);
                            if (entTelefone != null)
                            {
                                entTelefone = AdicionarEntidadeNaListaDeEntidades(entTelefone);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entPessoa, entTelefone, "Telefone X Sócios"));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                if (jNatt["telefones_relacionados_mesmo_endereco"] != null)
                {
                    foreach (var telefone in ((JObject)jNatt["telefones_relacionados_mesmo_endereco"]).Children().Cast<JProperty>())
                    {
                        try
                        {
                            Entidade entTelefone = CriarEntidadeTelefone(telefone.First);
                            if (entTelefone != null)
                            {
                                entTelefone = AdicionarEntidadeNaListaDeEntidades(entTelefone);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entPessoa, entTelefone, "Telefone X Endereço"));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // This loop has no try. An exception from any company entry therefore leaves the
            // method and skips the relatives section that follows.
            if (ItensSelecionados.Empresa && jNatt["participacao_societaria"] != null)
            {
                foreach (var empresa in ((JObject)jNatt["participacao_societaria"]).Children().Cast<JProperty>())
                {
                    Entidade entEmpresa = CriarEntidadePessoaJuridica(empresa.First);
                    if (entEmpresa != null)
                    {
                        entEmpresa = AdicionarEntidadeNaListaDeEntidades(entEmpresa);
                        AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoParticipacaoSocietaria(entPessoa, entEmpresa, "Sócio", empresa.First));
                    }
                }
            }
            // Relatives come from a sequence. Each becomes a person with name and CPF, linked by
            // Relação with the degree from grau. The relative's city and state become an address
            // linked to the relative.
            if (ItensSelecionados.Pessoa && jNatt["possiveis_familiares"] != null)
            {
                foreach (JToken familiar in jNatt["possiveis_familiares"])
                {
                    try
                    {
                        Entidade entFamiliar = CriarEntidadeFamiliar(familiar);
                        if (entFamiliar != null)
                        {
                            entFamiliar = AdicionarEntidadeNaListaDeEntidades(entFamiliar);
                            var ligacaoPessoaFamiliar = CriarLigacaoPessoaFamiliar(entPessoa, entFamiliar, "Relação", familiar);
                            // The link is added only when both of its ends are set.
                            if(ligacaoPessoaFamiliar.EntidadeA != null && ligacaoPessoaFamiliar.EntidadeB != null)
                                AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaFamiliar);
                            try
                            {
                                Entidade entEndereco = CriarEntidadeEnderecoFamiliar(familiar);
                                if (entEndereco != null)
                                {
                                    entEndereco = AdicionarEntidadeNaListaDeEntidades(entEndereco);
                                    Ligacao ligacao = CriarLigacao(entFamiliar, entEndereco, "Endereço X");
                                    if(ligacao.EntidadeA != null && ligacao.EntidadeB != null)
                                        AdicionarLigacaoNaListaDeLigacoes(ligacao);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Related items are already in the shared lists; only the main person is returned.
            return entPessoa;
        }
        /// <summary>
        /// Same flow for a CNPJ answer. The company comes from dados, partners from
        /// composicao_societaria, and addresses and phones from the related sections. Phones in
        /// fixo and celular use the single telefone field and a separate address builder that reads
        /// only endereco.
        /// </summary>
        public Entidade NattDesserializarPesquisaPessoaJuridica(string jsonStr)
        {
            var jNatt = JObject.Parse(jsonStr);

            if (jNatt == null)
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"), Languages.Lang.Label("Enriquecimento_de_Dados")));
                return null;
            }

            if (jNatt["status"]?.ToString() == "false")
            {
                if (!string.IsNullOrEmpty(jNatt["msg"].ToString()))
                {
                    Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(jNatt["msg"].ToString(), Languages.Lang.Label("Enriquecimento_de_Dados")));
                }
                return null;
            }

            if (String.IsNullOrEmpty(jNatt["dados"]?.ToString()))
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"), Languages.Lang.Label("Enriquecimento_de_Dados")));
                return null;
            }

            // A company is absent when cnpj is missing, empty or has the text false.
            if (string.IsNullOrEmpty(jNatt["dados"]["cnpj"]?.ToString()) || jNatt["dados"]["cnpj"]?.ToString() == "false")
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"), Languages.Lang.Label("Enriquecimento_de_Dados")));
                return null;
            }

            Entidade entPessoa = null;
            entPessoa = CriarEntidadePessoaJuridica(jNatt["dados"]);

            if (entPessoa == null)
                return null;

            entPessoa = AdicionarEntidadeNaListaDeEntidades(entPessoa);
            // Partner data is keyed by property. The property value builds the partner person, and
            // the whole property goes to CriarLigacaoSociedade, which reads qualification and
            // share from its value.
            if (ItensSelecionados.Pessoa && jNatt["composicao_societaria"] != null)
            {
                foreach (var socio in ((JObject)jNatt["composicao_societaria"]).Children().Cast<JProperty>())
                {
                    try
                    {
                        Entidade entSocio = CriarEntidadeSocio(socio.Value);
                        if (entSocio != null)
                        {
                            entSocio = AdicionarEntidadeNaListaDeEntidades(entSocio);
                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoSociedade(entPessoa, entSocio, "Sócio", socio));
                        }
                    }
                    catch
                    {

                    }
                }
            }
            if (ItensSelecionados.Endereco)
            {
                if (jNatt["enderecos_relacionados"] != null)
                {
                    foreach (var endereco in ((JObject)jNatt["enderecos_relacionados"]).Children().Cast<JProperty>())
                    {
                        try
                        {
                            Entidade entEndereco = CriarEntidadeEndereco(endereco.First);
                            if (entEndereco != null)
                            {
                                entEndereco = AdicionarEntidadeNaListaDeEntidades(entEndereco);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entPessoa, entEndereco, "Endereço X"));
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            // Unlike the CPF flow, telefones_relacionados links phones to the company as
            // Proprietário Telefone.
            if (ItensSelecionados.Telefone)
            {
                if (jNatt["telefones_relacionados"] != null)
                {
                    foreach (var telefone in ((JObject)jNatt["telefones_relacionados"]).Children().Cast<JProperty>())
                    {

                        try
                        {
                            Entidade entTelefone = CriarEntidadeTelefone(telefone.First);

                            if (entTelefone != null)
                            {
                                entTelefone = AdicionarEntidadeNaListaDeEntidades(entTelefone);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entPessoa, entTelefone, "Proprietário Telefone"));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // The address built here carries only Logradouro, taken from the phone entry's
                // endereco field, and it is linked to the phone.
                if (jNatt["fixo"] != null)
                {
                    foreach (JToken telefone in jNatt["fixo"])
                    {
                        try
                        {
                            Entidade entTelefone = CriarEntidadeTelefoneFixo(telefone);
                            if (entTelefone != null)
                            {
                                entTelefone = AdicionarEntidadeNaListaDeEntidades(entTelefone);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entPessoa, entTelefone, "Telefone Fixo"));
                                try
                                {
                                    Entidade entEndereco = CriarEntidadeEnderecoTelefone(telefone);
                                    if (entEndereco != null)
                                    {
                                        entEndereco = AdicionarEntidadeNaListaDeEntidades(entEndereco);
                                        AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entTelefone, entEndereco, "Endereço X"));
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // Mobile numbers go through the same builders as fixed ones. Only the link name
                // from the company to the phone differs.
                if (jNatt["celular"] != null)
                {
                    foreach (JToken telefone in jNatt["celular"])
                    {
                        try
                        {
                            Entidade entTelefone = CriarEntidadeTelefoneFixo(telefone);
                            if (entTelefone != null)
                            {
                                entTelefone = AdicionarEntidadeNaListaDeEntidades(entTelefone);
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entPessoa, entTelefone, "Proprietário Telefone"));
                                try
                                {
                                    Entidade entEndereco = CriarEntidadeEnderecoTelefone(telefone);
                                    if (entEndereco != null)
                                    {
                                        entEndereco = AdicionarEntidadeNaListaDeEntidades(entEndereco);
                                        AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entTelefone, entEndereco, "Endereço X"));
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return entPessoa;
        }

        /// <summary>
        /// Probes the credential with a CPF query in test mode, so errors are thrown instead of
        /// shown by NattConsultas. Any exception, including the wrong-login one, becomes a message
        /// and false. The response content itself is not inspected.
        /// </summary>
        public bool ValidaChave()
        {
            try
            {
                // The query value is fixed; only whether the call throws matters here.
                NattConsultas("cpf", "04", true);
                return true;
            }
            catch (Exception ex)
            {
                Application.Current.Dispatcher.Invoke(
                    new Action(() => CbMessageBox.Show(ex.Message)));
                return false;
            }
        }

        /// <summary>
        /// Handles a name search. The answer lists document numbers, and each one triggers a fresh
        /// CPF or CNPJ query whose answer is parsed into the shared lists. Every path returns null,
        /// so callers read the results from ListaEntidades and ListaLigacoes.
        /// </summary>
        public Entidade NattDesserializarPesquisaNome(string jsonStr)
        {
            var jNatt = JObject.Parse(jsonStr);

            if (jNatt == null)
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"), Languages.Lang.Label("Enriquecimento_de_Dados")));
                return null;
            }

            if (jNatt["status"]?.ToString() == "false")
            {
                if (!string.IsNullOrEmpty(jNatt["msg"].ToString()))
                {
                    Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(jNatt["msg"].ToString(), Languages.Lang.Label("Enriquecimento_de_Dados")));
                }
                return null;
            }

            // An empty or missing cpf_cnpj means nothing matched the name.
            if (String.IsNullOrEmpty(jNatt["cpf_cnpj"]?.ToString()))
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"), Languages.Lang.Label("Enriquecimento_de_Dados")));
                return null;
            }
            // For each child, its first inner token is used; for a property child, that token is
            // the property's value.
            foreach (var cpf_cnpj in jNatt["cpf_cnpj"])
            {
                if (!string.IsNullOrEmpty(cpf_cnpj.First?.ToString()))
                {
                    // Length alone chooses the query: up to 11 characters goes to CPF, anything
                    // longer to CNPJ. Example: an 11-digit number becomes a CPF query and a
                    // 14-digit one a CNPJ query. The count includes any punctuation present in the
                    // text.
                    if (cpf_cnpj.First?.ToString().Length <= 11)
                    {
                        // An exception from a nested query or its parsing is swallowed, so the
                        // remaining numbers are still queried.
                        try
                        {
                            string resposta = NattConsultas("cpf", cpf_cnpj.First.ToString());
                            NattDesserializarPesquisaPessoaFisica(resposta);
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        try
                        {
                            string resposta = NattConsultas("cnpj", cpf_cnpj.First.ToString());
                            NattDesserializarPesquisaPessoaJuridica(resposta);
                        }
                        catch
                        {

                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Handles a phone search. The answer carries a single cpf_cnpj value, which is queried
        /// again as CPF or CNPJ by the same length rule and parsed into the shared lists. Every
        /// path returns null.
        /// </summary>
        public Entidade NattDesserializarPesquisaTelefone(string jsonStr)
        {
            var jNatt = JObject.Parse(jsonStr);

            if (jNatt == null)
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"), Languages.Lang.Label("Enriquecimento_de_Dados")));
                return null;
            }

            if (jNatt["status"]?.ToString() == "false")
            {
                if (!string.IsNullOrEmpty(jNatt["msg"].ToString()))
                {
                    Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(jNatt["msg"].ToString(), Languages.Lang.Label("Enriquecimento_de_Dados")));
                }
                return null;
            }

            if (String.IsNullOrEmpty(jNatt["cpf_cnpj"]?.ToString()))
            {
                Application.Current.Dispatcher.Invoke(() => CbMessageBox.Show(Languages.Lang.Message("Nao_foram_encontrados_registros_para_a_consulta_solicitada"), Languages.Lang.Label("Enriquecimento_de_Dados")));
                return null;
            }
            if (!string.IsNullOrEmpty(jNatt["cpf_cnpj"]?.ToString()))
            {
                // Same split as the name search: up to 11 characters is treated as a CPF.
                if (jNatt["cpf_cnpj"]?.ToString().Length <= 11)
                {
                    try
                    {
                        string resposta = NattConsultas("cpf", jNatt["cpf_cnpj"].ToString());
                        NattDesserializarPesquisaPessoaFisica(resposta);
                    }
                    catch
                    {

                    }
                }
                else
                {
                    try
                    {
                        string resposta = NattConsultas("cnpj", jNatt["cpf_cnpj"].ToString());
                        NattDesserializarPesquisaPessoaJuridica(resposta);
                    }
                    catch
                    {
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a relative as a Pessoa Física entity from nome and CPF only. Like every Criar
        /// entity method, it creates an empty entity of the mapped model, writes the origin, and
        /// adds fields through CriarAtributoEntidade. It returns null when none of those fields was
        /// set, so an entity holding only its origin is never produced.
        /// </summary>
        public Entidade CriarEntidadeFamiliar(JToken jDados)
        {
            var entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            var entModelo = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
            Entidade entPessoa = new Entidade(entModelo, App.UsuarioLogado.UsuarioID, entModelo.Icones.First());
            var jAtributos = entPessoa.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            // qtdCriados counts only fields taken from the JSON; the origin written above is not
            // counted.
            var qtdCriados = 0;
            // The CPF is reduced to digits before storing, the same way the other person builders
            // store it.
            var cpf = jDados["cpf"]?.ToString();
            if (!String.IsNullOrEmpty(cpf))
            {
                cpf = StringHelper.SomenteNumeros(cpf);
            }
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "nome", "Nome");
            qtdCriados += CriarAtributoEntidade(jAtributos, cpf, entPadrao, entModelo, "CPF");

            if (qtdCriados > 0)
            {
                var parametrosParaDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entPessoa)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
                entPessoa.SetJAtributos(jAtributos, true);
                return entPessoa;
            }
            return null;
        }
        /// <summary>
        /// Partner builder: the same as the relative builder, except that the name comes from
        /// nome_socio.
        /// </summary>
        public Entidade CriarEntidadeSocio(JToken jDados)
        {
            var entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            var entModelo = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
            Entidade entPessoa = new Entidade(entModelo, App.UsuarioLogado.UsuarioID, entModelo.Icones.First());
            var jAtributos = entPessoa.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var qtdCriados = 0;
            var cpf = jDados["cpf"]?.ToString();
            if (!String.IsNullOrEmpty(cpf))
            {
                cpf = StringHelper.SomenteNumeros(cpf);
            }
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "nome_socio", "Nome");
            qtdCriados += CriarAtributoEntidade(jAtributos, cpf, entPadrao, entModelo, "CPF");

            if (qtdCriados > 0)
            {
                var parametrosParaDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entPessoa)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
                entPessoa.SetJAtributos(jAtributos, true);
                return entPessoa;
            }
            return null;
        }
        /// <summary>
        /// Main person builder for a CPF answer. nome_do_consultado, cpf, mae and sexo are the only
        /// fields read, and any one of them is enough to return the entity.
        /// </summary>
        public Entidade CriarEntidadePessoa(JObject jDados)
        {
            var entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            var entModelo = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
            Entidade entPessoa = new Entidade(entModelo, App.UsuarioLogado.UsuarioID, entModelo.Icones.First());
            var jAtributos = entPessoa.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var qtdCriados = 0;
            var cpf = jDados["cpf"]?.ToString();
            if (!String.IsNullOrEmpty(cpf))
            {
                cpf = StringHelper.SomenteNumeros(cpf);
            }
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "nome_do_consultado", "Nome");
            qtdCriados += CriarAtributoEntidade(jAtributos, cpf, entPadrao, entModelo, "CPF");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "mae", "Nome da Mãe");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "sexo", "Sexo");
            
            if (qtdCriados > 0)
            {
                var parametrosParaDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entPessoa)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
                entPessoa.SetJAtributos(jAtributos, true);
                return entPessoa;
            }
            return null;
        }
        /// <summary>
        /// Relative address: only cidade and uf are read. Returns null if both are missing.
        /// </summary>
        public Entidade CriarEntidadeEnderecoFamiliar(JToken jDados)
        {
            var entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
            var entModelo = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
            Entidade entEndereco = new Entidade(entModelo, App.UsuarioLogado.UsuarioID, entModelo.Icones.First());
            var jAtributos = entEndereco.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);
            var qtdCriados = 0;
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "cidade", "Cidade");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "uf", "UF");

            if (qtdCriados > 0)
            {
                var parametrosParaDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEndereco)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
                entEndereco.SetJAtributos(jAtributos, true);
                return entEndereco;
            }
            return null;
        }
        /// <summary>
        /// Generic address builder, used for related addresses and for the CPF flow's phone
        /// entries. Field order matters because a model field is written only while still empty.
        /// estado is tried before uf for UF, and rua before endereco for Logradouro. Example: rua A
        /// and endereco B store Logradouro A, counting 1 for rua and 0 for endereco.
        /// </summary>
        public Entidade CriarEntidadeEndereco(JToken jDados)
        {
            var entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
            var entModelo = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
            Entidade entEndereco = new Entidade(entModelo, App.UsuarioLogado.UsuarioID, entModelo.Icones.First());
            var jAtributos = entEndereco.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);
            var qtdCriados = 0;
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "rua", "Logradouro");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "numero", "Número");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "bairro", "Bairro");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "cidade", "Cidade");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "estado", "UF");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "uf", "UF");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "cep", "CEP");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "endereco", "Logradouro");

            if (qtdCriados > 0)
            {
                var parametrosParaDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEndereco)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
                entEndereco.SetJAtributos(jAtributos, true);
                return entEndereco;
            }
            return null;
        }
        /// <summary>
        /// Address builder for phone entries in the CNPJ flow; it reads only endereco into
        /// Logradouro.
        /// </summary>
        public Entidade CriarEntidadeEnderecoTelefone(JToken jDados)
        {
            var entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
            var entModelo = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
            Entidade entEndereco = new Entidade(entModelo, App.UsuarioLogado.UsuarioID, entModelo.Icones.First());
            var jAtributos = entEndereco.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var qtdCriados = 0;
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "endereco", "Logradouro");

            if (qtdCriados > 0)
            {
                var parametrosParaDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEndereco)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
                entEndereco.SetJAtributos(jAtributos, true);
                return entEndereco;
            }
            return null;
        }
        /// <summary>
        /// Phone builder that reads only the telefone field into the model's Número attribute; any
        /// other keys in the entry are ignored.
        /// </summary>
        public Entidade CriarEntidadeTelefone(JToken jDados)
        {
            var entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
            var entModelo = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
            Entidade entTelefone = new Entidade(entModelo, App.UsuarioLogado.UsuarioID, entModelo.Icones.First());
            var jAtributos = entTelefone.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);
            var qtdCriados = 0;
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "telefone", "Número");

            if (qtdCriados > 0)
            {
                var parametrosParaDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entTelefone)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
                entTelefone.SetJAtributos(jAtributos, true);
                return entTelefone;
            }
            return null;
        }
        /// <summary>
        /// Reads the same single telefone field as CriarEntidadeTelefone. The CNPJ flow uses this
        /// builder for both fixo and celular entries.
        /// </summary>
        public Entidade CriarEntidadeTelefoneFixo(JToken jDados)
        {
            var entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
            var entModelo = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
            Entidade entTelefone = new Entidade(entModelo, App.UsuarioLogado.UsuarioID, entModelo.Icones.First());
            var jAtributos = entTelefone.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);
            var qtdCriados = 0;
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "telefone", "Número");

            if (qtdCriados > 0)
            {
                var parametrosParaDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entTelefone)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
                entTelefone.SetJAtributos(jAtributos, true);
                return entTelefone;
            }
            return null;
        }
        /// <summary>
        /// Email builder that reads a single email field from the given token.
        /// </summary>
        public Entidade CriarEntidadeEmail(JToken jDados)
        {
            var entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Email");
            var entModelo = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
            Entidade entEmail = new Entidade(entModelo, App.UsuarioLogado.UsuarioID, entModelo.Icones.First());
            var jAtributos = entEmail.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);
            var qtdCriados = 0;
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "email", "Email");

            if (qtdCriados > 0)
            {
                var parametrosParaDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEmail)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
                entEmail.SetJAtributos(jAtributos, true);
                return entEmail;
            }
            return null;
        }

        /// <summary>
        /// Company builder, used both for the CNPJ answer's dados and for each
        /// participacao_societaria entry in the CPF flow. The CNPJ is reduced to digits; the other
        /// five fields are copied as text.
        /// </summary>
        public Entidade CriarEntidadePessoaJuridica(JToken jDados)
        {
            var entPadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
            var entModelo = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);
            Entidade entEmpresa = new Entidade(entModelo, App.UsuarioLogado.UsuarioID, entModelo.Icones.First());
            var jAtributos = entEmpresa.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            var qtdCriados = 0;

            var cnpj = jDados["cnpj"]?.ToString();
            if (!String.IsNullOrEmpty(cnpj))
            {
                cnpj = StringHelper.SomenteNumeros(cnpj);
            }
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "razao_social", "Razão Social");
            qtdCriados += CriarAtributoEntidade(jAtributos, cnpj, entPadrao, entModelo, "CNPJ");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "fantasia", "Nome Fantasia");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "data_abertura", "Data Abertura");
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "natureza", "Natureza");
            // Any one of the six fields is enough for the company to be returned.
            qtdCriados += CriarAtributoEntidade(jAtributos, jDados, entPadrao, entModelo, "atividade_principal", "Atividade Principal");

            if (qtdCriados > 0)
            {
                var parametrosParaDiscriminadores = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entEmpresa)
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
                entEmpresa.SetJAtributos(jAtributos, true);
                return entEmpresa;
            }
            return null;
        }
        /// <summary>
        /// Builds a link of the model mapped from the interface name, stamps the origin and hashes
        /// the model's discriminator attributes; it adds no data fields. The name must exist among
        /// the default item set's links, because ligPadrao is dereferenced directly.
        /// </summary>
        public Ligacao CriarLigacao(Entidade entidadeA, Entidade entidadeB, string nome)
        {
            var ligPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            var ligModelo = ModeloHelper.GetLigacao(App.Modelo, ligPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
            var jAtributos = ligacao.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            // Unlike entities, links take their discriminator list straight from the model
            // attributes flagged Discriminador.
            var parametrosParaDiscriminadores = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligModelo.Nome,
                AtributosDiscriminadores = ligModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
            ligacao.SetJAtributos(jAtributos, true);
            // Both ends are set explicitly after the JSON write-back.
            // AdicionarLigacaoNaListaDeLigacoes compares their Guids.
            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }
        /// <summary>
        /// The partner data is a JProperty here, and its fields are read from its value.
        /// </summary>
        public Ligacao CriarLigacaoSociedade(Entidade entidadeA, Entidade entidadeB, string nome, JProperty jDados)
        {
            var ligPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            var ligModelo = ModeloHelper.GetLigacao(App.Modelo, ligPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
            var jAtributos = ligacao.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            // qualificacao and participacao are written before the hash is computed, so the hash
            // can include them whenever the model flags them as discriminators.
            CriarAtributoLigacao(jAtributos, jDados.Value, ligPadrao, ligModelo, "qualificacao", "Qualificação");
            CriarAtributoLigacao(jAtributos, jDados.Value, ligPadrao, ligModelo, "participacao", "Participação");

            var parametrosParaDiscriminadores = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligModelo.Nome,
                AtributosDiscriminadores = ligModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
            ligacao.SetJAtributos(jAtributos, true);
            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Link from a person to a company they hold a share in. Its only data field is
        /// data_entrada, read from the company entry.
        /// </summary>
        public Ligacao CriarLigacaoParticipacaoSocietaria(Entidade entidadeA, Entidade entidadeB, string nome, JToken jDados)
        {
            var ligPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            var ligModelo = ModeloHelper.GetLigacao(App.Modelo, ligPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
            var jAtributos = ligacao.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            // Written before hashing, for the same reason as in CriarLigacaoSociedade.
            CriarAtributoLigacao(jAtributos, jDados, ligPadrao, ligModelo, "data_entrada", "Data Entrada");

            var parametrosParaDiscriminadores = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligModelo.Nome,
                AtributosDiscriminadores = ligModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
            ligacao.SetJAtributos(jAtributos, true);
            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }
        /// <summary>
        /// Family link whose only data field is grau, read from the relative entry.
        /// </summary>
        public Ligacao CriarLigacaoPessoaFamiliar(Entidade entidadeA, Entidade entidadeB, string nome, JToken jDados)
        {
            var ligPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            var ligModelo = ModeloHelper.GetLigacao(App.Modelo, ligPadrao.NomeNoCaseboard);

            Ligacao ligacao = new Ligacao(ligModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
            var jAtributos = ligacao.GetJAtributos();

            //Configurando os atributos deste item com valores genéricos da pesquisa
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            CriarAtributoLigacao(jAtributos, jDados, ligPadrao, ligModelo, "grau", "Grau");

            var parametrosParaDiscriminadores = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligModelo.Nome,
                AtributosDiscriminadores = ligModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosParaDiscriminadores);
            ligacao.SetJAtributos(jAtributos, true);
            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Writes one JSON field into the matching model attribute and returns 1, or returns 0 when
        /// nothing was written. The interface name leads through the default entity to the model
        /// attribute name. Nothing is written if that attribute already exists in
        /// AtributosEspecificos, or if the value is missing, empty or a single dash. Example: sexo
        /// given as a dash returns 0 and leaves Sexo unset.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface)
        {
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            var atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            // Se o attr ainda não tiver sido preenchido
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!String.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
                {
                    if (jDados[nomeJson]?.ToString() != "-")
                    {
                        AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                        {
                            AtributoModelo = atributoModelo,
                            ValorAtributo = jDados[nomeJson].ToString(),
                            MascaraCustomizada = "",
                            GerarHash = false,
                        };
                        AtributoHelper.SetValorAtributo(jAtributos, parametros);
                        return 1;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Overload for a value that is already extracted, such as a digits-only CPF or CNPJ. It
        /// applies the same already-filled rule, but has no dash check. A null or empty string
        /// returns 0.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, string jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            var atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            // Se o attr ainda não tiver sido preenchido
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !String.IsNullOrEmpty(jDados))
            {
                AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = jDados,
                    MascaraCustomizada = "",
                    GerarHash = false,
                };
                AtributoHelper.SetValorAtributo(jAtributos, parametros);
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Writes into one of the standard attributes rather than a model-specific one. It has no
        /// already-filled check and no dash check, so it writes and returns 1 whenever the field is
        /// non-empty.
        /// </summary>
        public static int CriarAtributoPadraoEntidade(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface)
        {
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            var atributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (!String.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
            {
                AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = jDados[nomeJson].ToString(),
                    MascaraCustomizada = "",
                    GerarHash = false,
                };
                AtributoHelper.SetValorAtributo(jAtributos, parametros);
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Link counterpart of CriarAtributoEntidade, with the same lookup and the same
        /// already-filled rule. A dash is written like any other value.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, JToken jDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeJson, string nomeInterface)
        {
            var atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);

            var atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            // Se o attr ainda não tiver sido preenchido
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                if (!String.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
                {
                    AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                    {
                        AtributoModelo = atributoModelo,
                        ValorAtributo = jDados[nomeJson].ToString(),
                        MascaraCustomizada = "",
                        GerarHash = false,
                    };
                    AtributoHelper.SetValorAtributo(jAtributos, parametros);
                    return 1;
                }
            }
            return 0;
        }

        #region Helpers
        /// <summary>
        /// Returns localized help text that tells the user whether, and in which answers, the
        /// service provides each item type.
        /// </summary>
        internal static string GetDescricaoDeItemRespostaDaConsulta(TipoEntidadeED? tipoEntidade)
        {
            if (tipoEntidade != null)
            {
                switch (tipoEntidade)
                {
                    case TipoEntidadeED.pessoa:
                        return Lang.Label("A_consulta_por_Pessoa_e_Empresa_no_WebService_do_Natt_ja_traz_em_sua_resposta_a_informacao_de_pessoas_relacionadas");
                    case TipoEntidadeED.email:
                        return Lang.Label("O_item_esta_disponivel_em_todos_os_itens_de_pesquisa_do_WebService");
                    case TipoEntidadeED.telefone:
                        return Lang.Label("Este_item_esta_disponivel_na_resposta_da_consulta_por_Empresa_e_Pessoa");
                    case TipoEntidadeED.endereco:
                        // The address label is a template whose placeholder is filled with the
                        // localized Pessoa label.
                        return Lang.Label("Este_item_esta_disponivel_como_parte_da_resposta_de_consulta_por_P0", Lang.Label("Pessoa"));
                    case TipoEntidadeED.RelacaoDePessoas:
                        return Lang.Label("Este_item_esta_disponivel_na_resposta_da_consulta_por_Telefone_e_Pessoa");
                }
            }
            // A null type, or a type not listed above, gets the not-available label.
            return Lang.Label("Este_item_de_resposta_nao_esta_disponivel_no_servico");
        }
        #endregion
    }
}
