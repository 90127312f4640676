/*
 * Sends search queries to a remote person-search API using a configured key, and turns the JSON
 * reply into case-board entities and links. Consultar first calls ValidarChave, which makes its
 * own request, and then sends the search with the field name mapped by GetStringParametro.
 * DesserializarListaDeEntidadesELigacoes walks the reply's person or possible_persons value. For
 * each person it builds a "Pessoa Física" entity and, depending on the flags in SelectedItemED,
 * linked address, e-mail, company, relative and phone entities. Every new entity and link goes
 * through the Adicionar methods, which skip duplicates by discriminator hash, so ListaEntidades
 * and ListaLigacoes are shared state that this class changes in place. Deserialization needs
 * itemPadrao and the Origem parameters, and only the four-argument constructor sets them.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// One instance holds a credential and, for deserialization, the caller's entity and link
    /// lists. Results are appended to those lists rather than returned.
    /// </summary>
    public class WebServicePipl
    {

        /// <summary>
        /// ValidarChave and Consultar append the query string directly after this, starting with
        /// "?key=".
        /// </summary>
        const string UrlBase = @"https://api.pipl.com/search/";
        /// <summary>
        /// Provider mapping from interface names to model names. CriarEntidade and CriarLigacao
        /// look up their defaults in its Entidades and Ligacoes. It is assigned only in the
        /// four-argument constructor and stays null with the key-only one.
        /// </summary>
        private ItemPadrao itemPadrao;
        /// <summary>
        /// Its ToString result is matched against ItemPadrao.Provedor, and it is also the text
        /// written into the Origem attribute and appended to merged entities.
        /// </summary>
        private const ServicosED Servico = ServicosED.Pipl;

        /// <summary>
        /// Flags that decide which sections of each person are turned into entities.
        /// </summary>
        public SelectedItemED ItensSelecionados { get; set; }
        /// <summary>
        /// Shared with the caller. New entities are added here, and on a hash match the existing
        /// entity is merged and reused instead.
        /// </summary>
        public List<Entidade> ListaEntidades { get; set; }
        /// <summary>
        /// Shared with the caller. Links are added only when no link with the same hash already
        /// joins the same two entities in either direction.
        /// </summary>
        public List<Ligacao> ListaLigacoes { get; set; }
        /// <summary>
        /// Built once in the constructor and applied to every created entity, so each one gets the
        /// service name as its Origem value.
        /// </summary>
        AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
        /// <summary>
        /// Same as the entity parameters, but using the Origem attribute model of links, and
        /// applied to every created link.
        /// </summary>
        AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }

        /// <summary>
        /// Evaluated at construction. Only the entries named "Origem" from these two lists are
        /// used, to build the parameters above.
        /// </summary>
        private List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        private List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);

        private CredencialED Credencial { get; set; }
        /// <summary>
        /// Set to true when the credential has a non-empty key, or after ValidarChave gets a
        /// successful response. Nothing in this class sets it back to false.
        /// </summary>
        public bool TokenValido { get; set; }

        

        /// <summary>
        /// Key-only setup, enough for ValidarChave and Consultar. Deserializing with an instance
        /// built this way has no itemPadrao or Origem parameters to work with.
        /// </summary>
        public WebServicePipl(CredencialED credencial)
        {
            this.Credencial = credencial;
            if (!string.IsNullOrEmpty(credencial.Chave))
            {
                TokenValido = true;
            }
        }

        /// <summary>
        /// Full setup for a search that fills the given lists. TokenValido here reflects only that
        /// a key is present, not that the server accepted it.
        /// </summary>
        public WebServicePipl(CredencialED credencial, SelectedItemED itensSelecionados, List<Entidade> listaEntidades, List<Ligacao> listaLigacoes)
        {
            this.Credencial = credencial;
            this.ItensSelecionados = itensSelecionados;
            this.ListaEntidades = listaEntidades;
            this.ListaLigacoes = listaLigacoes;
            if (!string.IsNullOrEmpty(credencial.Chave))
            {
                TokenValido = true;
            }

            // FirstOrDefault gives null when no default mapping is registered for this provider
            // name.
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros { ValorAtributo = Servico.ToString(), GerarHash = false, MascaraCustomizada = "", AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem") };
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros {ValorAtributo= Servico.ToString(), GerarHash = false, MascaraCustomizada = "", AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem") };
        }

        /// <summary>
        /// Returns false only when Credencial is null. Otherwise it returns true after any
        /// successful response, or throws, so callers get either true or an exception.
        /// </summary>
        public bool ValidarChave()
        {
            if (this.Credencial == null)
            {
                return false;
            }
            // The key is concatenated without escaping, together with a fixed second parameter,
            // and a plain GET is made to the search endpoint.
            var requisicao = (HttpWebRequest)WebRequest.Create(UrlBase + "?key=" + this.Credencial.Chave + "&email=contato@empresa.example");

            requisicao.Method = "GET";

            // When both proxy flags are set, the auto-detect block below runs second and replaces
            // this manual proxy.
            if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
            {
                WebProxy proxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
                proxy.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
                requisicao.Proxy = proxy;
            }

            // Uses the system proxy with the current Windows credentials. Because it is assigned
            // last, it takes precedence over the manual proxy.
            if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
            {
                IWebProxy proxy = WebRequest.GetSystemWebProxy();
                proxy.Credentials = CredentialCache.DefaultCredentials;
                requisicao.Proxy = proxy;
            }

            try
            {
                using (WebResponse response = requisicao.GetResponse())
                {
                    Stream dataStream = response.GetResponseStream();

                    StreamReader reader = new StreamReader(dataStream);

                    // The body is read and discarded. Only the fact that the request succeeded
                    // matters here.
                    string resultado = reader.ReadToEnd();

                    dataStream.Close();
                    response.Close();

                    this.TokenValido = true;

                    return this.TokenValido;
                }
            }
            catch (WebException e)
            {
                // HTTP 403 becomes a localized invalid-key message. Any other WebException is
                // rethrown with `throw;`, which keeps its original stack trace.
                if ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new Exception(Lang.Message("Chave_de_consulta_invalida"));
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the parsed JSON reply for one search field. Network errors other than 403 and
        /// JSON parse errors propagate to the caller.
        /// </summary>
        internal JObject Consultar(string nomeCampo, string valorCampo)
        {
            // ValidarChave returns true or throws, so this null return happens only when
            // Credencial is null. Each search therefore makes two HTTP requests, and a rejected
            // key fails at the first one.
            if (!ValidarChave())
            {
                return null;
            }

            // An unmapped field name gives an empty parameter name, so the query then carries
            // "=value" after the key.
            var campoStr = GetStringParametro(nomeCampo);

            // The value is tagged for the user_id parameter; for example "12345" becomes
            // "12345@CPF". GetCPFPessoaFisica looks for that same suffix in the reply and strips
            // it off again.
            if (nomeCampo == "CPF")
            {
                valorCampo += "@CPF";
            }

            // The key goes into the query string as is; the value is escaped, so characters such
            // as '&', '+' or '#' in the value are sent literally.
            var requisicao = WebRequest.CreateHttp($@"{UrlBase}?key={this.Credencial.Chave}&{campoStr}={Uri.EscapeDataString(valorCampo)}");

            requisicao.Method = "GET";

            if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
            {
                WebProxy proxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
                proxy.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
                requisicao.Proxy = proxy;
            }

            if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
            {
                IWebProxy proxy = WebRequest.GetSystemWebProxy();
                proxy.Credentials = CredentialCache.DefaultCredentials;
                requisicao.Proxy = proxy;
            }

            try
            {
                using (WebResponse response = requisicao.GetResponse())
                {
                    Stream dataStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(dataStream);
                    // JObject.Parse requires the body to be a JSON object; an array or a non-JSON
                    // body throws here.
                    var jRetorno = JObject.Parse(reader.ReadToEnd());

                    dataStream.Close();
                    response.Close();

                    return jRetorno;
                }
            }
            catch (WebException e)
            {
                if ((e.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new Exception(Lang.Message("Chave_de_consulta_invalida"));
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Maps the interface field name to the API query parameter. The comparison is exact and
        /// case-sensitive, so "cpf" falls to the default and gives "".
        /// </summary>
        private string GetStringParametro(string nomeCampo)
        {
            switch (nomeCampo)
            {
                case "CPF":
                    return "user_id";
                case "Nome":
                    return "raw_name";
                case "Número":
                    return "phone";
                case "Email" :
                    return "email";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns the instance that is in the list afterwards, so callers link to it. On a hash
        /// match, the existing entity absorbs any attributes it lacks and is returned in place of
        /// entidadeNova.
        /// </summary>
        private Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
        {
            // Entities are equal when their discriminator hashes match, which is how the same
            // person found through two searches collapses into one entity.
            var entidadeExistente = this.ListaEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);

            if (entidadeExistente == null)
            {
                this.ListaEntidades.Add(entidadeNova);

                return entidadeNova;
            }

            var modelo = entidadeExistente.EntidadeModelo;
            var jAtributosExistente = entidadeExistente.GetJAtributos();
            // Specific attributes of the existing entity. New values are copied into this object
            // only where the name is not present yet.
            var jAtributosEspecificTudo = jAtributosExistente["AtributosEspecificos"];
            var jAtributosEspecificosNovo = entidadeNova.GetJAtributos()["AtributosEspecificos"];

            var atributoHelperGetParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = modelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeExistente)
            };

            foreach (JProperty jAtributoEspecifico in jAtributosEspecificosNovo.Children())
            {
                // Existing values win. For example, if the existing entity already has a Nome and
                // the new one has a different Nome, the existing Nome is kept.
                if (jAtributosEspecificTudo[jAtributoEspecifico.Name] == null)
                {
                    jAtributosEspecificTudo[jAtributoEspecifico.Name] = jAtributoEspecifico.Value;
                }
            }

            jAtributosExistente["AtributosEspecificos"] = jAtributosEspecificTudo;

            // If the existing Origem is non-empty and lacks the service name, the name is
            // appended; for example "Manual" becomes "Manual, Pipl". The check is a substring
            // match, and an empty Origem is left empty.
            if (!string.IsNullOrEmpty(jAtributosExistente["AtributosPadrao"]["Origem"].ToString()))
            {
                var origens = jAtributosExistente["AtributosPadrao"]["Origem"].ToString();



                if (!origens.Contains(ServicosED.Pipl.ToString()))
                {
                    origens = origens + $", {ServicosED.Pipl}";
                    jAtributosExistente["AtributosPadrao"]["Origem"] = origens;
                }
            }



            // Recomputed because the merge may have filled discriminator attributes that were
            // missing, which changes the hash of the entity already in the list.
            AtributoHelper.SetHashDiscriminadores(jAtributosExistente, atributoHelperGetParametros);

            entidadeExistente.SetJAtributos(jAtributosExistente);

            return entidadeExistente;
        }

        /// <summary>
        /// A duplicate link is silently dropped, and the existing link is not updated with the new
        /// link's attributes.
        /// </summary>
        private void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
        {
            // A match needs the same two entity Guids in either order plus the same hash, so A→B
            // and B→A count as one link.
            var ligacaoExistente = this.ListaLigacoes.FirstOrDefault(lig => ((lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid) || (lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid)) && lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores);

            if (ligacaoExistente == null)
            {
                this.ListaLigacoes.Add(ligacaoNova);
                return;
            }
        }

        /// <summary>
        /// Entry point after Consultar. A null reply or an empty search value means nothing is
        /// added. valorCampo is used only for that check.
        /// </summary>
        internal void DesserializarListaDeEntidadesELigacoes(JObject jRetorno, string valorCampo, SelectedItemED itensSelecionados)
        {
            if (jRetorno == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(valorCampo))
            {
                return;
            }

            string strResultado = string.Empty;

            // A single exact match under "person" takes priority over "possible_persons" when both
            // keys exist.
            if (jRetorno["person"] != null)
            {
                strResultado = "person";
            }
            else if (jRetorno["possible_persons"] != null)
            {
                strResultado = "possible_persons";
            }

            if(string.IsNullOrEmpty(strResultado))
            {
                // Neither key present means the search found nothing, which is reported as a
                // localized exception rather than an empty result.
                throw new Exception(Lang.Message("Nenhum_resultado_para_os_parametros_de_pesquisa"));
            }

            var jPerson = jRetorno[strResultado] as JObject;

            // A non-object value is treated as an array of candidate persons, each processed like
            // a single result.
            if (jPerson == null)
            {
                DesserializarListaDeResultados(jRetorno[strResultado] as JArray, itensSelecionados);
                return;
            }

            DesserializarResultado(jPerson, itensSelecionados);
        }

        /// <summary>
        /// Builds the person entity first because every other section links to it. A person with
        /// none of the four attributes filled gives null, and then each section method returns
        /// without adding anything.
        /// </summary>
        void DesserializarResultado(JObject jPerson, SelectedItemED itensSelecionados)
        {
            var entidadePessoaNovo = CriarEntidade(jPerson, strEntidadePadrao: "Pessoa Física");

            if (entidadePessoaNovo != null)
            {
                entidadePessoaNovo = AdicionarEntidadeNaListaDeEntidades(entidadePessoaNovo);
            }

            if (itensSelecionados.Endereco)
            {
                DesserializarEnderecos(entidadePessoaNovo, jPerson);
            }

            if (itensSelecionados.Email)
            {
                DesserializarEmails(entidadePessoaNovo, jPerson);
            }

            if (itensSelecionados.Empresa)
            {
                DesserializarEmpresas(entidadePessoaNovo, jPerson);
            }

            if (itensSelecionados.Pessoa)
            {
                DesserializarRelacoes(entidadePessoaNovo, jPerson);
            }

            if (itensSelecionados.Telefone)
            {
                DesserializarTelefones(entidadePessoaNovo, jPerson);
            }
        }

        /// <summary>
        /// Non-object elements of the array are skipped by OfType.
        /// </summary>
        void DesserializarListaDeResultados(JArray jArray, SelectedItemED itensSelecionados)
        {
            foreach (var jPerson in jArray.OfType<JObject>())
            {
                DesserializarResultado(jPerson, itensSelecionados);
            }
        }

        /// <summary>
        /// Each address becomes an entity, is merged through the entity list, and is linked to the
        /// person with the "Localização" link, which carries only Origem. Addresses with no usable
        /// field are skipped.
        /// </summary>
        void DesserializarEnderecos(Entidade entidadePessoa, JObject jDados)
        {
            if (entidadePessoa == null)
            {
                return;
            }

            var jEnderecos = jDados["addresses"] as JArray;

            if (jEnderecos == null)
            {
                return;
            }

            foreach (var jEndereco in jEnderecos.OfType<JObject>())
            {
                var entidadeEndereco = CriarEntidade(jEndereco, strEntidadePadrao: "Endereço");

                if (entidadeEndereco != null)
                {
                    entidadeEndereco = AdicionarEntidadeNaListaDeEntidades(entidadeEndereco);

                    var ligacaoEndereco = CriarLigacao(entidadePessoa, entidadeEndereco, nomeInterface: "Localização");

                    AdicionarLigacaoNaListaDeLigacoes(ligacaoEndereco);
                }
            }
        }

        void DesserializarEmails(Entidade entidadePessoa, JObject jDados)
        {
            if (entidadePessoa == null)
            {
                return;
            }

            // The e-mail, phone, job and relationship methods follow the same pattern as
            // addresses, differing in the JSON key, the entity default and the link name.
            var jEmails = jDados["emails"] as JArray;

            if (jEmails == null)
            {
                return;
            }

            foreach (var jEmail in jEmails.OfType<JObject>())
            {
                var entidadeEmail = CriarEntidade(jEmail, strEntidadePadrao: "E-mail");

                if (entidadeEmail != null)
                {
                    entidadeEmail = AdicionarEntidadeNaListaDeEntidades(entidadeEmail);

                    var ligacaoEmail = CriarLigacao(entidadePessoa, entidadeEmail, nomeInterface: "Proprietário");

                    AdicionarLigacaoNaListaDeLigacoes(ligacaoEmail);
                }
            }
        }

        void DesserializarEmpresas(Entidade entidadePessoa, JObject jDados)
        {
            if (entidadePessoa == null)
            {
                return;
            }

            var jJobs = jDados["jobs"] as JArray;

            if (jJobs == null)
            {
                return;
            }

            foreach (var jJob in jJobs.OfType<JObject>())
            {
                var entidadeEmpresa = CriarEntidade(jJob, strEntidadePadrao: "Pessoa Jurídica");

                if (entidadeEmpresa != null)
                {
                    entidadeEmpresa = AdicionarEntidadeNaListaDeEntidades(entidadeEmpresa);

                    // The job object is passed on so the "Trabalho" link gets the title and date
                    // range, which belong to the employment rather than to the company.
                    var ligacaoEmpresa = CriarLigacao(entidadePessoa, entidadeEmpresa, nomeInterface: "Trabalho", jJob);

                    AdicionarLigacaoNaListaDeLigacoes(ligacaoEmpresa);
                }
            }
        }

        void DesserializarRelacoes(Entidade entidadePessoa, JObject jDados)
        {
            if (entidadePessoa == null)
            {
                return;
            }

            var jRelationships = jDados["relationships"] as JArray;

            if (jRelationships == null)
            {
                return;
            }

            foreach (var jRelationship in jRelationships.OfType<JObject>())
            {
                // Relatives use the same "Pessoa Física" default as the searched person, so a
                // relative who is already in the list merges with that entity.
                var entidadeRelacao = CriarEntidade(jRelationship, "Pessoa Física");

                if (entidadeRelacao != null)
                {
                    entidadeRelacao = AdicionarEntidadeNaListaDeEntidades(entidadeRelacao);

                    var ligacaoRelacao = CriarLigacao(entidadePessoa, entidadeRelacao, nomeInterface: "Relação", jRelationship);

                    AdicionarLigacaoNaListaDeLigacoes(ligacaoRelacao);
                }
            }

        }

        void DesserializarTelefones(Entidade entidadePessoa, JObject jDados)
        {
            if (entidadePessoa == null)
            {
                return;
            }

            var jPhones = jDados["phones"] as JArray;

            if (jPhones == null)
            {
                return;
            }

            foreach (var jPhone in jPhones.OfType<JObject>())
            {
                var entidadeTelefone = CriarEntidade(jPhone, strEntidadePadrao: "Telefone");

                if (entidadeTelefone != null)
                {
                    entidadeTelefone = AdicionarEntidadeNaListaDeEntidades(entidadeTelefone);

                    var ligacaoTelefone = CriarLigacao(entidadePessoa, entidadeTelefone, nomeInterface: "Proprietário");

                    AdicionarLigacaoNaListaDeLigacoes(ligacaoTelefone);
                }
            }
        }

        /// <summary>
        /// Creates an entity from one JSON object, or returns null when the model entity is missing
        /// or none of its specific attributes could be filled. The default is found by interface
        /// name in itemPadrao, and its NomeNoCaseboard selects the model.
        /// </summary>
        Entidade CriarEntidade(JObject jResultado, string strEntidadePadrao)
        {
            EntidadePadrao entidadePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == strEntidadePadrao);
            var entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            if (entidadeModelo == null)
            {
                return null;
            }

            // The entity takes the model's first icon and the logged-in user's id, which is null
            // when no user is logged in.
            var entidadeNova = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones[0]);
            JObject jAtributos = entidadeNova.GetJAtributos();
            int contAtributosPreenchidos = 0;
            // An unlisted default name leaves the count at 0, so the method returns null for it.
            switch (strEntidadePadrao)
            {
                case "Pessoa Física":
                    contAtributosPreenchidos = PreencherAtributosPessoaFisica(jResultado, jAtributos, entidadePadrao, entidadeModelo);
                    break;
                case "Pessoa Jurídica":
                    contAtributosPreenchidos = PreencherAtributosPessoaJuridica(jResultado, jAtributos, entidadePadrao, entidadeModelo);
                    break;
                case "Endereço":
                    contAtributosPreenchidos = PreencherAtributosEndereco(jResultado, jAtributos, entidadePadrao, entidadeModelo);
                    break;
                case "E-mail":
                    contAtributosPreenchidos = PreencherAtributosEmail(jResultado, jAtributos, entidadePadrao, entidadeModelo);
                    break;
                case "Telefone":
                    contAtributosPreenchidos = PreencherAtributosTelefone(jResultado, jAtributos, entidadePadrao, entidadeModelo);
                    break;
                default:
                    break;
            }

            // Origem is always written but not counted. For example, an address with no street,
            // house, city, state, zip or country scores 0 and is discarded even though Origem was
            // set.
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);
                

            // The hash is computed only for an entity that will be returned, and it is what
            // AdicionarEntidadeNaListaDeEntidades later compares.
            if (contAtributosPreenchidos > 0)
            {
                var atributoHelperGetParametros = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = entidadeModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeNova)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, atributoHelperGetParametros);
                entidadeNova.SetJAtributos(jAtributos);
                return entidadeNova;
            }

            return null;
        }

        /// <summary>
        /// Builds a link from the person to entidadeB. Only "Trabalho" and "Relação" read jDados.
        /// Other link names get just Origem, and the hash is always computed from the model's
        /// discriminator attributes.
        /// </summary>
        Ligacao CriarLigacao(Entidade entidadePessoa, Entidade entidadeB, string nomeInterface, JObject jDados = null)
        {
            LigacaoPadrao ligacaoPadrao = itemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == nomeInterface);
            var ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

            if (ligacaoModelo == null)
            {
                return null;
            }

            var ligacaoNova = new Ligacao(ligacaoModelo, entidadePessoa, entidadeB, App.UsuarioLogado?.UsuarioID);
            JObject jAtributos = ligacaoNova.GetJAtributos();
            switch (nomeInterface)
            {
                case "Trabalho":
                    PreencherAtributosLigacaoTrabalho(jAtributos, jDados, ligacaoPadrao, ligacaoModelo);
                    break;
                case "Relação":
                    PreencherAtributosLigacaoRelacao(jAtributos, jDados, ligacaoPadrao, ligacaoModelo);
                    break;
                default:
                    break;
            }

            AtributoHelper.SetValorAtributo(jAtributos,parametrosSetAtributosLigacaoPadrao);

            var atributoHelperGetParametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = ligacaoModelo.Nome,
                AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, atributoHelperGetParametros);
            ligacaoNova.SetJAtributos(jAtributos);
            // The ends are assigned again after SetJAtributos. The duplicate check compares these
            // Guids.
            ligacaoNova.EntidadeA = entidadePessoa;
            ligacaoNova.EntidadeB = entidadeB;

            return ligacaoNova;
        }

        /// <summary>
        /// Fills Nome, CPF, Data de Nascimento and Sexo and returns how many of them were set, from
        /// 0 to 4.
        /// </summary>
        int PreencherAtributosPessoaFisica(JObject jResultado, JObject jAtributos, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int contAtributosPreenchidos = 0;

            string valorNomePessoa = GetNomePessoaFisica(jResultado);
            string valorCPF = GetCPFPessoaFisica(jResultado);
            string valorDataNasc = GetDataDeNascimentoPessoaFisica(jResultado);
            string valorSexo = GetSexoPessoaFisica(jResultado);

            contAtributosPreenchidos += CriarAtributoEntidade(jAtributos, valorNomePessoa, entidadePadrao, entidadeModelo, "Nome");
            contAtributosPreenchidos += CriarAtributoEntidade(jAtributos, valorCPF, entidadePadrao, entidadeModelo, "CPF");
            contAtributosPreenchidos += CriarAtributoEntidade(jAtributos, valorDataNasc, entidadePadrao, entidadeModelo, "Data de Nascimento");
            contAtributosPreenchidos += CriarAtributoEntidade(jAtributos, valorSexo, entidadePadrao, entidadeModelo, "Sexo");

            return contAtributosPreenchidos;
        }

        int PreencherAtributosLigacaoRelacao(JObject jAtributos, JObject jDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo)
        {
            int contAtributosPreenchidos = 0;
            var valorTipoRelacao = GetValorJson(jDados, "@subtype");
            // The relationship subtype from the reply becomes the "Relação" attribute of the link.
            contAtributosPreenchidos += CriarAtributoLigacao(jAtributos, valorTipoRelacao, ligacaoPadrao, ligacaoModelo, "Relação");
            return contAtributosPreenchidos;
        }

        /// <summary>
        /// Uses only the display text of the first entry in the names array.
        /// </summary>
        string GetNomePessoaFisica(JObject jDados)
        {
            var jNames = jDados["names"] as JArray;
            if (jNames == null)
            {
                return string.Empty;
            }
            var jName = jNames[0] as JObject;
            if (jName == null)
            {
                return string.Empty;
            }
            var nomePessoa = jName["display"].ToString();
            return nomePessoa;
        }

        string GetCPFPessoaFisica(JObject jDados)
        {
            var jUserIds = jDados["user_ids"] as JArray;

            if (jUserIds == null)
            {
                return string.Empty;
            }

            // Only user_ids whose content contains "@CPF" are considered, and the first one is
            // used.
            var jUserIdCPF = jUserIds.OfType<JObject>().FirstOrDefault(x => x["content"].ToString().Contains("@CPF"));

            if (jUserIdCPF == null)
            {
                return string.Empty;
            }

            // The text before the first '@' is returned; for example, "12345@CPF" gives "12345".
            var cpf = jUserIdCPF["content"].ToString().Split('@')[0];
            return cpf;
        }

        /// <summary>
        /// Reads dob.date_range.start as raw text, without parsing it as a date. A missing dob or
        /// date_range gives "".
        /// </summary>
        string GetDataDeNascimentoPessoaFisica(JObject jDados)
        {
            var jDates = jDados["dob"] as JObject;

            if (jDates == null)
            {
                return string.Empty;
            }

            var jStart = jDates["date_range"] as JObject;
            if (jStart == null)
            {
                return string.Empty;
            }
            var dtaStart = jStart["start"].ToString();
            return dtaStart;
        }

        string GetSexoPessoaFisica(JObject jDados)
        {
            var jGender = jDados["gender"] as JObject;

            if (jGender == null)
            {
                return string.Empty;
            }

            // The gender content is passed through exactly as the service returns it.
            return jGender["content"].ToString();
        }

        /// <summary>
        /// A job's organization value becomes the company name. Jobs without it produce no company
        /// entity.
        /// </summary>
        int PreencherAtributosPessoaJuridica(JObject jDados, JObject jAtributos, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int contAtributosPreenchidos = 0;

            var valorOrganizacao = GetValorJson(jDados, "organization");

            contAtributosPreenchidos += CriarAtributoEntidade(jAtributos, valorOrganizacao, entidadePadrao, entidadeModelo, "Nome da Empresa");

            return contAtributosPreenchidos;
        }

        /// <summary>
        /// Title and the job's date_range start and end are filled on the link. Each missing value
        /// simply does not count.
        /// </summary>
        int PreencherAtributosLigacaoTrabalho(JObject jAtributos, JObject jDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo)
        {
            int contAtributosPreenchidos = 0;

            var valorTitulo = GetValorJson(jDados, "title");
            var valorDtaInicio = GetData(jDados, "start");
            var valorDtaFim = GetData(jDados, "end");

            contAtributosPreenchidos += CriarAtributoLigacao(jAtributos, valorTitulo, ligacaoPadrao, ligacaoModelo, "Cargo");
            contAtributosPreenchidos += CriarAtributoLigacao(jAtributos, valorDtaInicio, ligacaoPadrao, ligacaoModelo, "Data de Entrada");
            contAtributosPreenchidos += CriarAtributoLigacao(jAtributos, valorDtaFim, ligacaoPadrao, ligacaoModelo, "Data de Saída");

            return contAtributosPreenchidos;
        }

        /// <summary>
        /// Each non-empty field adds 1, so the result ranges from 0 to 6. The order of these calls
        /// does not affect the result.
        /// </summary>
        int PreencherAtributosEndereco(JObject jDados, JObject jAtributos, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int contAtributosPeenchidos = 0;

            var valorRua = GetValorJson(jDados, "street");
            var valorNumero = GetValorJson(jDados, "house");
            var valorCidade = GetValorJson(jDados, "city");
            var valorEstado = GetValorJson(jDados, "state");
            var valorPais = GetValorJson(jDados, "country");
            var valorCEP = GetValorJson(jDados, "zip");

            contAtributosPeenchidos += CriarAtributoEntidade(jAtributos, valorRua, entidadePadrao, entidadeModelo, "Logradouro");
            contAtributosPeenchidos += CriarAtributoEntidade(jAtributos, valorNumero, entidadePadrao, entidadeModelo, "Número");
            contAtributosPeenchidos += CriarAtributoEntidade(jAtributos, valorCidade, entidadePadrao, entidadeModelo, "Cidade");
            contAtributosPeenchidos += CriarAtributoEntidade(jAtributos, valorEstado, entidadePadrao, entidadeModelo, "Estado");
            contAtributosPeenchidos += CriarAtributoEntidade(jAtributos, valorCEP, entidadePadrao, entidadeModelo, "CEP");
            contAtributosPeenchidos += CriarAtributoEntidade(jAtributos, valorPais, entidadePadrao, entidadeModelo, "País");

            return contAtributosPeenchidos;
        }

        int PreencherAtributosEmail(JObject jDados, JObject jAtributos, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int contAtributosPeenchidos = 0;

            var valorEmail = GetValorJson(jDados, "address");

            contAtributosPeenchidos += CriarAtributoEntidade(jAtributos, valorEmail, entidadePadrao, entidadeModelo, "Endereço de E-mail");

            return contAtributosPeenchidos;
        }

        int PreencherAtributosTelefone(JObject jDados, JObject jAtributos, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int contAtributosPeenchidos = 0;

            var valorCodigoPais = GetValorJson(jDados, "country_code");
            var valorNumero = GetValorJson(jDados, "number");

            contAtributosPeenchidos += CriarAtributoEntidade(jAtributos, valorCodigoPais, entidadePadrao, entidadeModelo, "Código do País");
            contAtributosPeenchidos += CriarAtributoEntidade(jAtributos, valorNumero, entidadePadrao, entidadeModelo, "Número");

            return contAtributosPeenchidos;
        }

        /// <summary>
        /// A missing key gives "". A present value is converted with ToString, so non-string values
        /// are turned into text.
        /// </summary>
        private string GetValorJson(JObject jDados, string chave)
        {
            return jDados[chave] == null ? string.Empty : jDados[chave].ToString();
        }

        /// <summary>
        /// Reads the start or end of the object's date_range. A missing date_range gives "".
        /// </summary>
        private string GetData(JObject jDados, string chave)
        {
            var jdta = jDados["date_range"] as JObject;
            return jDados["date_range"] == null ? string.Empty : jdta[chave].ToString();
        }

        /// <summary>
        /// Reads jDados[nomeJson] and writes it to the attribute mapped to nomeInterface. The write
        /// is skipped when that attribute is already in AtributosEspecificos or when the value is
        /// empty. It returns 1 when a value was set, and 0 otherwise, including when
        /// SetValorAtributo throws.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface, bool formatarCampo = false, string valorConsultado = null)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            var atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if ((jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null) && !string.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
            {
                var valorData = jDados[nomeJson].ToString();

                // On a case-insensitive match the searched value's spelling is kept; for example,
                // a search for "Maria" with reply "MARIA" stores "Maria".
                if(valorConsultado != null)
                {
                    valorData = valorConsultado.Equals(jDados[nomeJson].ToString(), StringComparison.OrdinalIgnoreCase) ? valorConsultado : jDados[nomeJson].ToString();
                }

                // With formatarCampo set, each " < " becomes a line break; for example, "A < B" is
                // stored as "A" and "B" on two lines.
                AtributoHelperSetParametros atributoHelperSetParametros = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = formatarCampo ? valorData.Replace(" < ", "\n") : valorData, MascaraCustomizada = "", GerarHash = false };

                try
                {
                    AtributoHelper.SetValorAtributo(jAtributos, atributoHelperSetParametros);
                }
                catch
                {
                    return 0;
                }

                return 1;
            }

            return 0;

        }

        /// <summary>
        /// Instance variant used by the Preencher methods. Unlike the static one, it does not check
        /// whether the attribute already exists, because it is applied to freshly created entities.
        /// </summary>
        private int CriarAtributoEntidade(JObject jAtributos, string valor, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            var atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (!string.IsNullOrEmpty(valor))
            {

                AtributoHelperSetParametros atributoHelperSetParametros = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo = valor, MascaraCustomizada = "", GerarHash = false };

                try
                {
                    AtributoHelper.SetValorAtributo(jAtributos, atributoHelperSetParametros);
                }
                catch
                {
                    return 0;
                }

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Link counterpart of the static entity method. It writes only when the attribute is
        /// absent and the value is non-empty, returning 1 when set and 0 when skipped or when the
        /// write throws.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, string valor, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);

            var atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if ((jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null) && !string.IsNullOrEmpty(valor))
            {

                AtributoHelperSetParametros atributoHelperSetParametros = new AtributoHelperSetParametros { AtributoModelo = atributoModelo, ValorAtributo= valor, MascaraCustomizada ="", GerarHash = false};

                try
                {

                    AtributoHelper.SetValorAtributo(jAtributos, atributoHelperSetParametros);
                }
                catch
                {
                    return 0;
                }

                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns the localized label text for items that are available in the response of any of
        /// this service's search fields.
        /// </summary>
        internal static string GetDescricaoDeItemRespostaDaConsulta()
        {
            return Lang.Label("A_informacao_deste_item_esta_disponivel_na_estrutura_de_resposta_da_requisicao_por_qualquer_um_dos_itens_de_pesquisa_deste_WebService");
        }
    }
}
