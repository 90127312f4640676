/*
 * Queries a remote enrichment web service for a person or a company and turns its JSON reply into
 * Caseboard entities and links. Consultas builds a GET URL from the stored credentials and one
 * search value, applies the configured proxy, checks the reply's "code" and returns one nested
 * object of the reply, or null. DesserializarConsultaPessoaFisica and
 * DesserializarConsultaPessoaJuridica then walk that object section by section. Each private
 * Criar* builder fills one entity from one JSON node, AdicionarEntidadeNaListaDeEntidades merges
 * it into ListaEntidades by discriminator hash, and the CriarLigacao* methods plus
 * AdicionarLigacaoNaListaDeLigacoes add deduplicated links to ListaLigacoes. The deserializers
 * need the four-argument constructor, because only it sets ItensSelecionados, both lists,
 * itemPadrao and the Origem parameters, while ValidaChave works with either constructor.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe que trabalha com o WebService da Credilink
    /// </summary>

    [Serializable]
    public class WebServiceCredilink
    {
        /// <summary>
        /// Its ToString() value is the provider key used to find this service's ItemPadrao in
        /// App.Modelo, the text written into every Origem attribute, and the substring looked for
        /// when an existing entity's Origem is extended.
        /// </summary>
        private const ServicosED Servico = ServicosED.Credilink;
        /// <summary>
        /// Default item for this provider, taken from App.Modelo.ItensPadrao. The person, company
        /// and link builders read it again from the model on every call, but the telephone,
        /// address, e-mail, alert, vehicle, death, cheque and status builders only use the stored
        /// value, so they depend on an earlier assignment by the constructor or by one of those
        /// other methods.
        /// </summary>
        private ItemPadrao itemPadrao;


        // chave de acesso
        private string Usuario { get; set; }
        /// <summary>
        /// With Usuario above, these three credential values come from the CredencialED passed to
        /// the constructor and are sent, escaped, as the usuario, senha and sigla query parameters
        /// of every request.
        /// </summary>
        private string Senha { get; set; }
        private string Chave { get; set; }
        /// <summary>
        /// Set to true by either constructor when at least one of Usuario, Senha or Chave is
        /// non-empty, and left false otherwise; no method of this class reads it, so the decision
        /// based on it belongs to the caller.
        /// </summary>
        public bool TokenValido { get; set; }

        /// <summary>
        /// The base address already ends with '?', so Consultas appends the name=value pairs
        /// directly, with '&amp;' between them and no separator at the start.
        /// </summary>
        private string UrlBase = "https://consulta.confirmeonline.com.br/IntegracaoRest/webresources/integracao/completo?";
        /// <summary>
        /// Flags choosing which sections of the reply the deserializers expand into entities; both
        /// deserializers read it without a null check, so it must be set before they run.
        /// </summary>
        public SelectedItemED ItensSelecionados { get; set; }
        /// <summary>
        /// The caller's list object is stored, not copied, so every entity added or merged by the
        /// deserializers shows up directly in the list the caller passed in.
        /// </summary>
        public List<Entidade> ListaEntidades { get; set; }
        /// <summary>
        /// Same sharing rule as ListaEntidades: links are appended in place to the caller's list,
        /// and the dedupe check in AdicionarLigacaoNaListaDeLigacoes looks at everything already in
        /// it, including links from earlier queries.
        /// </summary>
        public List<Ligacao> ListaLigacoes { get; set; }
        /// <summary>
        /// Default attribute lists are loaded once for each instance; the constructor only uses
        /// them to look up the attribute named "Origem" for entities and for links.
        /// </summary>
        private List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        private List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);

        /// <summary>
        /// Parameters that write Servico's name as the value of the default Origem attribute; every
        /// entity builder applies them before its own attributes, and every link builder applies
        /// the link version below.
        /// </summary>
        private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
        private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }

        /// <summary>
        /// Construtor da classe
        /// </summary>
        public WebServiceCredilink(CredencialED credencial)
        {
            // The credential object is read without a null check, so a null credencial throws
            // NullReferenceException here.
            Usuario = credencial.Usuario;
            Senha = credencial.Senha;
            Chave = credencial.Chave;
            // caso esteja todos os dados certos
            if ((!string.IsNullOrEmpty(Usuario)) || (!string.IsNullOrEmpty(Senha)) || (!string.IsNullOrEmpty(Chave)))
            {
                // The test uses OR, so the flag is true as soon as any single value is present;
                // for example, with only Chave filled in and Usuario and Senha empty, TokenValido
                // still becomes true.
                TokenValido = true;
            };
        }

        /// <summary>
        /// Construtor da classe
        /// </summary>
        public WebServiceCredilink(CredencialED credencial, SelectedItemED itensSelecionados, List<Entidade> listaEntidadesConsulta, List<Ligacao> listaLigacoesConsulta)
        {
            // Same credential copy as the one-argument constructor, followed by the state only the
            // deserializers use.
            Usuario = credencial.Usuario;
            Senha = credencial.Senha;
            Chave = credencial.Chave;
            // Selection flags and both result lists are stored as given; the lists are filled in
            // place by later calls.
            ItensSelecionados = itensSelecionados;
            ListaEntidades = listaEntidadesConsulta;
            ListaLigacoes = listaLigacoesConsulta;

            // caso esteja todos os dados certos
            if ((!string.IsNullOrEmpty(Usuario)) || (!string.IsNullOrEmpty(Senha)) || (!string.IsNullOrEmpty(Chave)))
            {
                // Same OR test as the other constructor: one non-empty value is enough to set the
                // flag.
                TokenValido = true;
            };

            // FirstOrDefault gives null when the model has no default item for this provider;
            // later builders then fail when they read itemPadrao.Entidades, and most of those
            // calls sit inside try blocks that discard the failure.
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());

            // Both parameter objects write Servico's name into the default attribute named
            // "Origem", one for entity defaults and one for link defaults, with no hash and no
            // custom mask.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros() { ValorAtributo = Servico.ToString(), GerarHash = false, MascaraCustomizada = "", AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem") };
            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros() { ValorAtributo = Servico.ToString(), GerarHash = false, MascaraCustomizada = "", AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem") };
        }

        /// <summary>
        /// Faz e retorna a consulta;
        /// </summary>
        public JObject Consultas(string consulta, string valor, bool teste = false)
        {
            // All three search fields start empty so the URL always carries cpfcnpj, nome and
            // telefone, with only the one that matches consulta filled in.
            string nome = String.Empty;
            string cpf = String.Empty;
            string telefone = String.Empty;
            // The URL is built fresh on each call from UrlBase; the credentials are escaped with
            // Uri.EscapeDataString and a null value is sent as an empty parameter.
            string url = UrlBase;
            url += string.Format("usuario={0}&senha={1}&sigla={2}&", Uri.EscapeDataString(Usuario ?? ""), Uri.EscapeDataString(Senha ?? ""), Uri.EscapeDataString(Chave ?? ""));
            // The match is exact and case-sensitive; a consulta that matches none of the three
            // cases leaves every search field empty and the request is still sent.
            switch (consulta)
            {
                case "CPF/CNPJ":
                    cpf = valor;
                    break;
                case "Nome/RazãoSocial":
                    nome = valor;
                    break;
                case "Telefone":
                    telefone = valor;
                    break;
            }

            // Example: consulta "Telefone" with valor "11 2222" gives cpf and nome empty and ends
            // the URL with "cpfcnpj=&nome=&telefone=11%202222", since EscapeDataString turns the
            // space into %20.
            url += string.Format("cpfcnpj={0}&nome={1}&telefone={2}", Uri.EscapeDataString(cpf ?? ""), Uri.EscapeDataString(nome ?? ""), Uri.EscapeDataString(telefone ?? ""));
            try
            {
                // An invalid URL makes CreateHttp throw inside the try, so it is handled like any
                // other failure in the catch at the end.
                HttpWebRequest request = WebRequest.CreateHttp(url);
                request.Method = "GET";

                // The two proxy settings are checked one after the other; when both are on, the
                // automatic block runs second and its proxy replaces the manual one, and when
                // neither is on the request keeps its default proxy.
                if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
                {
                    // The manual proxy uses the configured host and port, and the configured user
                    // name and password as its credentials.
                    var proxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
                    proxy.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
                    request.Proxy = proxy;
                }

                // Automatic detection uses the system proxy with the logged-on user's default
                // credentials.
                if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
                {
                    // The system proxy with default credentials is used for the automatic
                    // detection case.
                    var proxy = WebRequest.GetSystemWebProxy();
                    proxy.Credentials = CredentialCache.DefaultCredentials;
                    request.Proxy = proxy;
                }

                // GetResponse throws WebException for network failures and HTTP error statuses,
                // and the catch at the end turns that into null or rethrows it, depending on
                // teste.
                using (WebResponse response = request.GetResponse())
                {
                    //leitura do retorno
                    var receiveStream = response.GetResponseStream();
                    // The whole body is read into one string before it is parsed, so a reply that
                    // is not valid JSON throws in JObject.Parse and ends up in the catch.
                    var retorno = new StreamReader(receiveStream).ReadToEnd();
                    receiveStream.Close(); response.Close();
                    // aqui eu tranformo o retorno (string) Em Json.
                    JObject jRetorno = JObject.Parse(retorno);
                    //verifica se existe resultado
                    if (jRetorno == null)
                        return null;
                    //verifica se houve retorno positivo

                    if (jRetorno["code"].ToString() != "200")
                    {
                        // Code "003" is the credential error. It throws an exception whose
                        // message is the service's code_message, and the catch below rethrows it
                        // whatever that text is.
                        if (jRetorno["code"].ToString() == "003")
                            throw new UnauthorizedAccessException(jRetorno["code_message"].ToString());
                        else if(jRetorno["code"].ToString() != "003")
                        {
                            // The message box with the service's code_message appears only outside
                            // test mode, so ValidaChave never opens a dialog; in both modes the
                            // caller then gets null.
                            if (!teste)
                                CbMessageBox.Show(jRetorno["code_message"].ToString(), Languages.Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);

                            // After the user has seen the error message, null is returned, and the
                            // deserializers must not be called with it.
                            return null;
                        }
                        else
                            return null;
                    }
                    // Success path for code "200": the nested object is returned, and the "as"
                    // cast gives null when that key is missing or is not a JSON object.
                    return jRetorno["credilink_webservice"] as JObject;
                }
            }
            catch (Exception e)
            {
                // Failures return null, including network errors, JSON parse errors and a
                // missing "code". The credential error raised above always propagates, and in
                // test mode (ValidaChave) every failure does.
                if (teste || e is UnauthorizedAccessException)
                    throw e;
                else
                    return null;
            }
        }

        /// <summary>
        /// Merges a freshly built entity into ListaEntidades by HashDiscriminadores. With no match,
        /// the new entity is added and returned. With a match, the existing entity takes the
        /// specific attributes it lacks, gets Servico added to its Origem, has its hash recomputed
        /// and is returned in place of the new one. Callers must keep the returned reference so
        /// that links point to the entity actually held in the list.
        /// </summary>
        private Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
        {
            // Only the first entity with an equal hash is used; entities with the same
            // discriminator values from earlier queries or other providers count as the same
            // entity.
            var entidadeExistente = ListaEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);

            if (entidadeExistente == null)
            {
                ListaEntidades.Add(entidadeNova);
                return entidadeNova;
            }

            // The model of the existing entity is used for the recomputed hash, since the new
            // entity is discarded after the merge.
            var entidadeModelo = entidadeExistente.EntidadeModelo;
            JObject jAtributosExistentes = entidadeExistente.GetJAtributos();

            // Both attribute sets are read as JSON; only the AtributosEspecificos objects take
            // part in the merge, and the new entity's default attributes are ignored.
            JToken jAtributosEspecificosExistentes = jAtributosExistentes["AtributosEspecificos"];
            JToken jAtributosEspecificosNovos = entidadeNova.GetJAtributos()["AtributosEspecificos"];

            //Atualiza atributos especificos
            var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeExistente) };
            // The existing values win: a property is copied only when the existing entity lacks
            // it. Example: existing {Nome}, new {Nome, Sexo} copies only Sexo and keeps the
            // existing Nome.
            foreach (JProperty atributoNovo in jAtributosEspecificosNovos.Children())
            {
                if (jAtributosEspecificosExistentes[atributoNovo.Name] == null)
                {
                    jAtributosEspecificosExistentes[atributoNovo.Name] = atributoNovo.Value;
                }
            }
            // The merged object is written back under AtributosEspecificos before the hash is
            // recomputed and the attributes are saved.
            jAtributosExistentes["AtributosEspecificos"] = jAtributosEspecificosExistentes;

            //Atualiza Origem
            if (!String.IsNullOrEmpty(jAtributosExistentes["AtributosPadrao"]["Origem"].ToString()))
            {
                // Example: an Origem holding another provider's name becomes that name followed by
                // a comma, a space and Servico's name; an Origem that already contains Servico's
                // name anywhere, even as part of a longer word, stays as it is, and an empty
                // Origem stays empty.
                var origem = jAtributosExistentes["AtributosPadrao"]["Origem"].ToString();
                if (!origem.Contains(Servico.ToString()))
                    jAtributosExistentes["AtributosPadrao"]["Origem"] = origem += $", {Servico}";
            }


            // The hash is recomputed after the merge, using the discriminators of the existing
            // entity, because copied attributes can change it; later lookups compare against this
            // new value.
            AtributoHelper.SetHashDiscriminadores(jAtributosExistentes, parametrosGetHashDiscriminadores);
            // The merged attributes are saved back onto the entity already held in ListaEntidades,
            // so no new entry is added.
            entidadeExistente.SetJAtributos(jAtributosExistentes, true);

            return entidadeExistente;
        }

        /// <summary>
        /// Adds a link unless ListaLigacoes already has one between the same two entities, compared
        /// by Guid in either direction, with an equal HashDiscriminadores. A duplicate is dropped
        /// without any merge, so attribute values on the new link are lost.
        /// </summary>
        private void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
        {
            var ligacaoExistente = ListaLigacoes
                .FirstOrDefault(lig =>
                    ((lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid) ||
                    (lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid)) &&
                    lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores);

            // Only the first match matters; when a match exists the method returns without
            // changes, and callers get no signal of which case happened.
            if (ligacaoExistente == null)
            {
                ListaLigacoes.Add(ligacaoNova);
            }
        }

        /// <summary>
        /// Desserializa o JSON de retorno. POR PESSOA FÍSICA!
        /// </summary>
        public void DesserializarConsultaPessoaFisica(JObject jsonRetorno)
        {

            // Builds the main person from consulta_ccf619, then expands each selected section into
            // entities linked to it. Each item is processed inside its own try block, so one bad
            // record skips only itself and the entities and links already added stay in the lists.
            Entidade eEntidade = null;
            JToken jDados;
           
            // Pessoa Física
           jDados = jsonRetorno["consulta_ccf619"];
           // This builder and the section Count() calls below sit outside any try block, so a
           // reply without consulta_ccf619 or consulta_telefone_proprietario makes an exception
           // propagate to the caller.
           eEntidade = CriarEntidadePessoaFisica(jDados, eEntidade);


            #region Processa Informações de Telefone / Enderco / Empresa / E-mail Tando como principal ou na consulta das Propriedades/Atributos

            // Se não obteve a entidade principal para adicionar os dados abaixo,
            // interrompe a execução deste método
            if (eEntidade == null)
                return;

            // Adiciona a entidade principal na lista de entidades
            eEntidade = AdicionarEntidadeNaListaDeEntidades(eEntidade);

            // Telefones
            jDados = jsonRetorno["consulta_telefone_proprietario"];


            // JToken.Count() counts the node's children; an empty object skips the whole section,
            // while a missing node is null and makes this call throw.
            if (jDados.Count() > 0)
            {
                // Every phone record first supplements the main person with any attributes it
                // lacks; because CriarAtributoEntidade never overwrites a value, the first record
                // that has a given field decides it.
                foreach (JToken retorno in jDados["telefone"])
                {
                    eEntidade = ComplementoPessoaConsultada(retorno, eEntidade);
                }

                if (eEntidade == null)
                    return;


                // Phone entities are created only when the Telefone flag is set, and each is
                // linked to the main person through a link that also carries the record's
                // installation date.
                if (ItensSelecionados.Telefone)
                {
                    foreach (JToken retorno in jDados["telefone"])
                    {
                        try
                        {
                            Entidade eTelefone = null;

                            // The same record object used above to complete the person supplies
                            // the phone fields telefone, operadora and whatsapp.
                            eTelefone = CriarEntidadeTelefone(retorno, eTelefone);

                            if (eTelefone != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eTelefone = AdicionarEntidadeNaListaDeEntidades(eTelefone);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(
                                    CriarLigacaoProprietarioTelefone(
                                        eEntidade,
                                        eTelefone,
                                        "Proprietário Telefone",
                                        retorno));
                            }
                        }
                        catch { }
                    }
                }

                // Addresses come from the same phone records, read through the generic address
                // keys, and are linked to the main person with "Localização".
                if (ItensSelecionados.Endereco)
                {
                    foreach (JToken retorno in jDados["telefone"])
                    {
                        try
                        {
                            Entidade eEndereco = null;

                            eEndereco = CriarEntidadeEndereco(retorno, eEndereco);

                            if (eEndereco != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eEndereco = AdicionarEntidadeNaListaDeEntidades(eEndereco);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eEndereco, "Localização"));
                            }
                        }
                        catch { }
                    }
                }
            }

            // Empresas
            if (ItensSelecionados.Empresa)
            {
                // Company sections run only when the Empresa flag is set; this Count() is outside
                // a try block, so a missing dados_sociedades node throws out of the method.
                jDados = jsonRetorno["dados_sociedades"];

                if (jDados.Count() > 0)
                {
                    foreach (JToken retorno in jDados["sociedades"])
                    {
                        try
                        {
                            Entidade eEmpresaSociedade = null;

                            // Each record from the sociedades list becomes a company entity, and
                            // the next step links the person to it with "Sócio", carrying date of
                            // entry, position and share from the same record.
                            eEmpresaSociedade = CriarEntidadeEmpresaSociedade(retorno, eEmpresaSociedade);

                            if (eEmpresaSociedade != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eEmpresaSociedade = AdicionarEntidadeNaListaDeEntidades(eEmpresaSociedade);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoSociedade(eEntidade, eEmpresaSociedade, "Sócio", retorno));

                                // Endereco Sociedade
                                if (ItensSelecionados.Endereco)
                                {
                                    // The address and phone of the company have their own try
                                    // blocks, so a failure there keeps the company and its "Sócio"
                                    // link, which are already in the lists.
                                    try
                                    {
                                        Entidade eEnderecoSociedade = null;

                                        eEnderecoSociedade = CriarEntidadeEnderecoEmpresa(retorno, eEnderecoSociedade);

                                        if (eEnderecoSociedade != null)
                                        {
                                            // Adiciona a entidade na lista de entidades
                                            eEnderecoSociedade = AdicionarEntidadeNaListaDeEntidades(eEnderecoSociedade);

                                            // Cria e adiciona a ligação na lista de ligações
                                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEmpresaSociedade, eEnderecoSociedade, "Localização"));
                                        }
                                    }
                                    catch { }
                                }
                                // Telefone Sociedade
                                if (ItensSelecionados.Telefone)
                                {
                                    try
                                    {
                                        Entidade eTelefone = null;

                                        // The company's phone comes from the teleempresasocio
                                        // field and is linked to the company, not to the person.
                                        eTelefone = CriarEntidadeTelefoneEmpresa(retorno, eTelefone);

                                        if (eTelefone != null)
                                        {
                                            // Adiciona a entidade na lista de entidades
                                            eTelefone = AdicionarEntidadeNaListaDeEntidades(eTelefone);

                                            // Cria e adiciona a ligação na lista de ligações
                                            AdicionarLigacaoNaListaDeLigacoes(
                                                CriarLigacaoProprietarioTelefone(
                                                    eEmpresaSociedade,
                                                    eTelefone,
                                                    "Proprietário Telefone",
                                                    retorno));
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                        catch { }
                    }
                }

                // Workplaces are read from enderecos_comerciais, still under the Empresa flag, and
                // this Count() also throws when the node is missing.
                jDados = jsonRetorno["enderecos_comerciais"];

                if (jDados.Count() > 0)
                {
                    foreach (JToken retorno in jDados["empresa"])
                    {

                        try
                        {
                            Entidade eEmpresa = null;

                            // Each company from the empresa list becomes a company entity with
                            // CNPJ and corporate name, linked to the person with "Funcionário",
                            // which carries no attributes of its own.
                            eEmpresa = CriarEntidadeEmpresaTrabalhou(retorno, eEmpresa);

                            if (eEmpresa != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eEmpresa = AdicionarEntidadeNaListaDeEntidades(eEmpresa);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eEmpresa, "Funcionário"));

                                // Endereco Empresa
                                if (ItensSelecionados.Endereco)
                                {
                                    try
                                    {
                                        Entidade eEnderecoSociedade = null;

                                        // The workplace address uses the generic address keys of
                                        // the same company record and is linked to the company.
                                        eEnderecoSociedade = CriarEntidadeEnderecoEmpresaTrabalhou(retorno, eEnderecoSociedade);

                                        if (eEnderecoSociedade != null)
                                        {
                                            // Adiciona a entidade na lista de entidades
                                            eEnderecoSociedade = AdicionarEntidadeNaListaDeEntidades(eEnderecoSociedade);

                                            // Cria e adiciona a ligação na lista de ligações
                                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEmpresa, eEnderecoSociedade, "Localização"));
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                        catch { }
                    }
                }
            }

            // Emails
            if (ItensSelecionados.Email)
            {
                // The e-mail node must be a JSON object, since each of its children is cast to
                // JProperty; each property's value is a comma-separated list of addresses.
                jDados = jsonRetorno["consulta_emails_proprietario"];

                if (jDados.Count() > 0)
                {
                    foreach (JProperty arq in jDados)
                    {
                        // Split does no trimming: a value "x, y" yields "x" and " y", the second
                        // one keeping its leading space in the stored e-mail.
                        foreach (string retorno in arq.Value.ToString().Split(','))
                        {
                            try
                            {
                                Entidade eEmail = null;

                                // An empty piece, for example from a value ending in a comma,
                                // gives an empty string, and CriarEntidadeEmail returns null for
                                // it, so no entity or link is made.
                                eEmail = CriarEntidadeEmail(retorno, eEmail);

                                if (eEmail != null)
                                {
                                    // Adiciona a entidade na lista de entidades
                                    eEmail = AdicionarEntidadeNaListaDeEntidades(eEmail);

                                    // Cria e adiciona a ligação na lista de ligações
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eEmail, "Proprietário"));
                                }
                            }
                            catch { }
                        }
                    }
                }
            }

            // Pessoa Parente
            if (ItensSelecionados.Pessoa)
            {
                // Relatives are read from the telefone list inside the parentes node, and each
                // record supplies both the relative and its contact data.
                jDados = jsonRetorno["parentes"];
                if (jDados.Count() > 0)
                {
                    foreach (JToken retorno in jDados["telefone"])
                    {
                        try
                        {
                            Entidade eRetorno = null;

                            // The relative is a Pessoa Física linked to the main person with
                            // "Relação", which carries the record's grau_parentesco value.
                            eRetorno = CriarEntidadePessoaFisicaFamiliar(retorno, eRetorno);

                            if (eRetorno != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eRetorno = AdicionarEntidadeNaListaDeEntidades(eRetorno);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoParente(eEntidade, eRetorno, "Relação", retorno));
                            }

                            // Address, phone and e-mail for the relative are read from the same
                            // record and linked to the relative, not to the main person.
                            if (ItensSelecionados.Endereco)
                            {
                                try
                                {
                                    Entidade eEndereco = null;

                                    eEndereco = CriarEntidadeEndereco(retorno, eEndereco);

                                    if (eEndereco != null)
                                    {
                                        // Adiciona a entidade na lista de entidades
                                        eEndereco = AdicionarEntidadeNaListaDeEntidades(eEndereco);

                                        // Cria e adiciona a ligação na lista de ligações
                                        AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eRetorno, eEndereco, "Localização"));
                                    }
                                }
                                catch { }
                            }

                            if (ItensSelecionados.Telefone)
                            {
                                try
                                {
                                    Entidade eTelefone = null;

                                    eTelefone = CriarEntidadeTelefone(retorno, eTelefone);

                                    if (eTelefone != null)
                                    {
                                        // Adiciona a entidade na lista de entidades
                                        eTelefone = AdicionarEntidadeNaListaDeEntidades(eTelefone);

                                        // Cria e adiciona a ligação na lista de ligações
                                        AdicionarLigacaoNaListaDeLigacoes(
                                            CriarLigacaoProprietarioTelefone(
                                                eRetorno,
                                                eTelefone,
                                                "Proprietário Telefone",
                                                retorno));
                                    }
                                }
                                catch { }
                            }

                            if (ItensSelecionados.Email)
                            {
                                // The null-conditional operator treats a missing emails key as
                                // empty, so the split below runs only on a non-empty value.
                                if (!string.IsNullOrEmpty(retorno["emails"]?.ToString()))
                                {
                                    // The list is split on commas without trimming, as in the main
                                    // e-mail section.
                                    foreach (var item in retorno["emails"]?.ToString().Split(','))
                                    {
                                        try
                                        {
                                            Entidade eEmail = null;

                                            eEmail = CriarEntidadeEmail(item, eEmail);

                                            if (eEmail != null)
                                            {
                                                // Adiciona a entidade na lista de entidades
                                                eEmail = AdicionarEntidadeNaListaDeEntidades(eEmail);

                                                // Cria e adiciona a ligação na lista de ligações
                                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eRetorno, eEmail, "Proprietário"));
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                }
            }

            // Veiculo
            if (ItensSelecionados.Veiculo)
            {
                // Vehicles come from the veiculo list inside veiculos, and each one is linked to
                // the main person with "Proprietário".
                jDados = jsonRetorno["veiculos"];

                if (jDados.Count() > 0)
                {
                    foreach (JToken retorno in jDados["veiculo"])
                    {
                        try
                        {
                            Entidade eVeiculo = null;

                            eVeiculo = CriarEntidadeVeiculo(retorno, eVeiculo);

                            if (eVeiculo != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eVeiculo = AdicionarEntidadeNaListaDeEntidades(eVeiculo);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eVeiculo, "Proprietário"));

                                if (ItensSelecionados.Endereco)
                                {
                                    // Endereco Veiculo
                                    try
                                    {
                                        Entidade eEnderecoVeiculo = null;

                                        // The vehicle record is also read through the generic
                                        // address keys, and an address found there is linked to
                                        // the vehicle with "Endereço Veículo".
                                        eEnderecoVeiculo = CriarEntidadeEndereco(retorno, eEnderecoVeiculo);

                                        if (eEnderecoVeiculo != null)
                                        {
                                            // Adiciona a entidade na lista de entidades
                                            eEnderecoVeiculo = AdicionarEntidadeNaListaDeEntidades(eEnderecoVeiculo);

                                            // Cria e adiciona a ligação na lista de ligações
                                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eVeiculo, eEnderecoVeiculo, "Endereço Veículo"));
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                        catch { }
                    }
                }
            }

            // Situação na Receita
            if (ItensSelecionados.SituacaoReceita)
            {
                // Registration status is one value, statusReceita, inside consulta_ccf619; a
                // missing key makes ToString() throw, and that is discarded by the catch below.
                jDados = jsonRetorno["consulta_ccf619"];
                if (jDados.Count() > 0)
                {
                    try
                    {
                        Entidade eSituacaoCadastral = null;

                        // The raw status text becomes the single attribute of a "Situação na
                        // Receita" entity linked to the main person.
                        eSituacaoCadastral = CriarEntidadeSituacaoCadastral(jDados["statusReceita"].ToString(), eSituacaoCadastral);

                        if (eSituacaoCadastral != null)
                        {
                            // Adiciona a entidade na lista de entidades
                            eSituacaoCadastral = AdicionarEntidadeNaListaDeEntidades(eSituacaoCadastral);

                            // Cria e adiciona a ligação na lista de ligações
                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eSituacaoCadastral, "Situação Na Receita"));
                        }
                    }
                    catch { }
                }
            }

            // Alerta

            if (ItensSelecionados.Alerta)
            {
                // Alerts are read from consulta_ccf619 as well; the alertas node must exist
                // whenever that section is non-empty, because only the inner alerta list is
                // checked for null.
                jDados = jsonRetorno["consulta_ccf619"];
                if (jDados.Count() > 0)
                {
                    JToken jSubDados = jDados["alertas"];
                    if (jSubDados["alerta"] != null && jSubDados["alerta"].Count() > 0)
                    {
                        foreach (JToken retorno in jSubDados["alerta"])
                        {
                            try
                            {
                                Entidade eAlerta = null;
                                // Each alert's mensagem becomes an Alerta entity linked to the
                                // main person with "Alerta CCF".
                                eAlerta = CriarEntidadeAlerta(retorno, eAlerta);

                                if (eAlerta != null)
                                {
                                    // Adiciona a entidade na lista de entidades
                                    eAlerta = AdicionarEntidadeNaListaDeEntidades(eAlerta);
                                    // Cria e adiciona a ligação na lista de ligações
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eAlerta, "Alerta CCF"));
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            // Óbito
            if (ItensSelecionados.Obito)
            {
                // Death records come from the registro list inside obito; this Count() throws when
                // the obito node itself is missing.
                jDados = jsonRetorno["obito"];

                if (jDados.Count() > 0)
                {
                    foreach (JToken retorno in jDados["registro"])
                    {
                        try
                        {
                            Entidade eObito = null;

                            // The link built below carries dt_obito from the same record, in
                            // addition to the date kept on the death entity.
                            eObito = CriarEntidadeObito(retorno, eObito);

                            if (eObito != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eObito = AdicionarEntidadeNaListaDeEntidades(eObito);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoObito(eEntidade, eObito, "Óbito", retorno));
                            }
                        }
                        catch { }
                    }
                }
            }

            // CCF
            if (ItensSelecionados.CCF)
            {
                // Both levels are indexed directly, so consulta_ccf619 and its cheques_pre_datados
                // node must exist whenever the CCF flag is set.
                jDados = jsonRetorno["consulta_ccf619"]["cheques_pre_datados"];

                // Convert.ToInt32 turns a missing quantidade into 0, which skips the loop; a
                // quantidade of "2" gives 2 and then the loop walks the whole cheque list,
                // whatever its length.
                if (Convert.ToInt32(jDados["quantidade"]) > 0)
                {
                    foreach (JToken retorno in jDados["cheque"])
                    {
                        try
                        {
                            Entidade eCheque = null;

                            // Each cheque becomes a CCF entity with bank, number, value and dates,
                            // linked to the main person with "Proprietário".
                            eCheque = CriarEntidadeCheque(retorno, eCheque);

                            if (eCheque != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eCheque = AdicionarEntidadeNaListaDeEntidades(eCheque);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eCheque, "Proprietário"));
                            }
                        }
                        catch { }

                    }
                }
            }

            #endregion

        }

        /// <summary>
        /// Metodo que verifica se a chave existe
        /// </summary>
        public bool ValidaChave()
        {
            try
            {
                // In test mode Consultas lets every failure propagate (network error, unreadable
                // reply, credential error), which gives false. It returns null for a code other
                // than "200" and "003", and that still counts as a valid key.
                Consultas("CPF/CNPJ", "04", true);
                // Any return from Consultas counts as a valid key, including a null result.
                return true;
            }
            catch (Exception)
            {
                // Every exception collapses to false, so the caller cannot tell a credential error
                // from a network or parsing error.
                return false;
            }
        }

        /// <summary>
        /// Builds a relative as a Pessoa Física from one parentes record. Like every builder below,
        /// it fills attributes with CriarAtributoEntidade, counts how many were set, hashes and
        /// saves them when the count is positive, and otherwise returns null for a brand-new
        /// entity. The eEntidade parameter lets a caller fill an existing entity, but every caller
        /// here passes null.
        /// </summary>
        private Entidade CriarEntidadePessoaFisicaFamiliar(JToken jDados, Entidade eEntidade)
        {
            // Reloading itemPadrao here also refreshes the shared field that the telephone,
            // address and e-mail builders use later on.
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());

            // The default entity is found by its interface name; if the model lacks "Pessoa
            // Física", ePadrao is null and the next line throws.
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                // A new entity gets the logged-in user's id and the model's first icon; First()
                // throws when the model has no icons.
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            // Origem is written before the data fields and is not counted in total, so an entity
            // that would hold only its Origem is treated as empty.
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            // Each CriarAtributoEntidade call adds 1 when it writes a value and 0 otherwise;
            // example: a record with only nome and sexo gives total 2.
            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nome", "Nome");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "cpfcnpj", "CPF");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nasc", "Data de Nascimento");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "mae", "Nome da Mãe");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "sexo", "Sexo");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "titulo_eleitor", "Título de Eleitor");

            // The discriminator hash is computed only after all attributes are set, because it
            // depends on them and AdicionarEntidadeNaListaDeEntidades compares entities by it.
            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);

                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                // With total 0, a new entity is dropped by returning null so callers skip it,
                // while an entity passed in is returned unchanged without a new hash.
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Fills gaps in an existing main person from one phone record without counting and without
        /// setting Origem; it always recomputes the hash, saves and returns the same entity, so
        /// eEntidade must not be null.
        /// </summary>
        private Entidade ComplementoPessoaConsultada(JToken jDados, Entidade eEntidade)
        {
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());

            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");

            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            // The entity passed in is normally already in ListaEntidades, so the hash recomputed
            // below changes the key that later merges compare against.
            var jAtributos = eEntidade.GetJAtributos();

            // Values already present are kept, because CriarAtributoEntidade only writes
            // attributes that are missing; this set also includes Estado Civil, which the relative
            // builder does not read.
            CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nome", "Nome");
            CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "cpfcnpj", "CPF");
            CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "mae", "Nome da Mãe");
            CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "sexo", "Sexo");
            CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "titulo_eleitor", "Título de Eleitor");
            CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "estadocivil", "Estado Civil");
            CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nasc", "Data de Nascimento");

            // The hash is rebuilt even when no attribute was added, with the same resulting value
            // in that case.
            var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);

            eEntidade.SetJAtributos(jAtributos, true);

            return eEntidade;
        }

        /// <summary>
        /// Desserializa o JSON de retorno. POR PESSOA JURÍDICA!
        /// </summary>
        public void DesserializarConsultaPessoaJuridica(JObject jsonRetorno)
        {
            // Builds the main company from dados_empresa, then its address, partners, phones,
            // e-mails, alerts, cheques, registration status and vehicles. Unlike the person
            // method, it does not return early when dados_empresa is empty; eEntidade then stays
            // null and the later sections still run.
            Entidade eEntidade = null;
            JToken jDados;

            // Pessoa Jurídica
            jDados = jsonRetorno["dados_empresa"];

            // A missing dados_empresa node is null and makes Count() throw out of the method,
            // while an empty object just skips the company block.
            if (jDados.Count() > 0)
            {
                // CriarEntidadePessoaJuridica runs outside any try block, so an exception from it,
                // such as a missing desc_ramo_atividade, reaches the caller.
                eEntidade = CriarEntidadePessoaJuridica(jDados, eEntidade);

                // The early return happens only when dados_empresa had data but the builder set no
                // attribute.
                if (eEntidade == null)
                    return;

                // Adiciona a entidade na lista de entidades
                eEntidade = AdicionarEntidadeNaListaDeEntidades(eEntidade);

                if (ItensSelecionados.Endereco)
                {
                    // Endereco
                    try
                    {
                        Entidade eEndereco = null;

                        // The company address is read from dados_empresa itself through the
                        // generic address keys.
                        eEndereco = CriarEntidadeEndereco(jDados, eEndereco);

                        if (eEndereco != null)
                        {
                            // Adiciona a entidade na lista de entidades
                            eEndereco = AdicionarEntidadeNaListaDeEntidades(eEndereco);

                            // Cria e adiciona a ligação na lista de ligações
                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eEndereco, "Localização"));
                        }
                    }
                    catch { }
                }

            }

            // The null-conditional Count() lets a missing socios node skip the section, unlike
            // most other sections, which throw on a missing node.
            var jSocios = jsonRetorno["socios"];
            if (jSocios?.Count() > 0)
            {
                // Each partner record yields a Pessoa Física with nomesocio and cpfsocio, linked
                // from the company with "Sócio" carrying entry date, position and share.
                foreach (JToken retorno in jsonRetorno["socios"])
                {
                    try
                    {
                        Entidade eSociedade = null;

                        eSociedade = CriarEntidadePessoaJuridicaSocio(retorno, eSociedade);

                        if (eSociedade != null)
                        {
                            // Adiciona a entidade na lista de entidades
                            eSociedade = AdicionarEntidadeNaListaDeEntidades(eSociedade);

                            // Cria e adiciona a ligação na lista de ligações
                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacaoSociedade(eEntidade, eSociedade, "Sócio", retorno));

                            if (ItensSelecionados.Endereco)
                            {
                                try
                                {
                                    Entidade eEnderecoSocio = null;

                                    // The partner's address uses the socio-suffixed keys and is
                                    // linked to the partner, not to the company.
                                    eEnderecoSocio = CriarEntidadeEnderecoSocio(retorno, eEnderecoSocio);

                                    if (eEnderecoSocio != null)
                                    {
                                        // Adiciona a entidade na lista de entidades
                                        eEnderecoSocio = AdicionarEntidadeNaListaDeEntidades(eEnderecoSocio);

                                        // Cria e adiciona a ligação na lista de ligações
                                        AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eSociedade, eEnderecoSocio, "Localização"));
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    catch { }
                }
            }

            // Telefone
            jDados = jsonRetorno["consulta_telefone_proprietario"];

            // The phone section is not gated by a flag as a whole: the loop runs whenever the node
            // has children, and the Telefone and Endereco flags are checked for each record.
            if (jDados.Count() > 0)
            {
                foreach (JToken retorno in jDados["telefone"])
                {
                    if (ItensSelecionados.Telefone)
                    {
                        try
                        {
                            Entidade eTelefone = null;

                            // Company phones are linked with plain CriarLigacao, so unlike the
                            // person method the link carries no installation date.
                            eTelefone = CriarEntidadeTelefone(retorno, eTelefone);

                            if (eTelefone != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eTelefone = AdicionarEntidadeNaListaDeEntidades(eTelefone);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eTelefone, "Proprietário Telefone"));
                            }
                        }
                        catch { }
                    }

                    if (ItensSelecionados.Endereco)
                    {

                        try
                        {
                            Entidade eEndereco = null;

                            // Each phone record is also read through the generic address keys and,
                            // when it has data, linked to the company with "Localização".
                            eEndereco = CriarEntidadeEndereco(retorno, eEndereco);

                            if (eEndereco != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eEndereco = AdicionarEntidadeNaListaDeEntidades(eEndereco);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eEndereco, "Localização"));
                            }
                        }
                        catch { }
                    }
                }
            }

            // Email
            if (ItensSelecionados.Email)
            {
                // Same e-mail handling as for a person: the node must be an object, and each
                // property value is split on commas without trimming.
                jDados = jsonRetorno["consulta_emails_proprietario"];

                if (jDados.Count() > 0)
                {
                    foreach (JProperty arq in jDados)
                    {
                        foreach (string retorno in arq.Value.ToString().Split(','))
                        {
                            try
                            {
                                Entidade eEmail = null;

                                eEmail = CriarEntidadeEmail(retorno, eEmail);

                                if (eEmail != null)
                                {
                                    // Adiciona a entidade na lista de entidades
                                    eEmail = AdicionarEntidadeNaListaDeEntidades(eEmail);

                                    // Cria e adiciona a ligação na lista de ligações
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eEmail, "Proprietário"));
                                }
                            }
                            catch { }
                        }
                    }
                }
            }

            // Alerta
            if (ItensSelecionados.Alerta)
            {
                // Alerts also come from consulta_ccf619 for a company, with the same rule that
                // alertas must exist when that node is non-empty.
                jDados = jsonRetorno["consulta_ccf619"];

                if (jDados.Count() > 0)
                {
                    JToken jSubDados = jDados["alertas"];
                    if (jSubDados["alerta"] != null && jSubDados["alerta"].Count() > 0)
                    {
                        foreach (JToken retorno in jSubDados["alerta"])
                        {
                            try
                            {
                                Entidade eAlerta = null;

                                eAlerta = CriarEntidadeAlerta(retorno, eAlerta);

                                if (eAlerta != null)
                                {
                                    // Adiciona a entidade na lista de entidades
                                    eAlerta = AdicionarEntidadeNaListaDeEntidades(eAlerta);

                                    // Cria e adiciona a ligação na lista de ligações
                                    AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eAlerta, "Alerta CCF"));
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            // CCF
            if (ItensSelecionados.CCF)
            {
                // Cheques use the same nested path and the same quantidade test as in the person
                // method.
                jDados = jsonRetorno["consulta_ccf619"]["cheques_pre_datados"];

                if (Convert.ToInt32(jDados["quantidade"]) > 0)
                {
                    foreach (JToken retorno in jDados["cheque"])
                    {
                        try
                        {
                            Entidade eCheque = null;

                            eCheque = CriarEntidadeCheque(retorno, eCheque);

                            if (eCheque != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eCheque = AdicionarEntidadeNaListaDeEntidades(eCheque);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eCheque, "Proprietário"));
                            }
                        }
                        catch { }

                    }
                }
            }

            // Situação na Receita
            if (ItensSelecionados.SituacaoReceita)
            {
                // Registration status again comes from statusReceita in consulta_ccf619, not from
                // the situacao field of dados_empresa, which the company builder stores
                // separately.
                jDados = jsonRetorno["consulta_ccf619"];
                if (jDados.Count() > 0)
                {
                    try
                    {
                        Entidade eSituacaoCadastral = null;

                        eSituacaoCadastral = CriarEntidadeSituacaoCadastral(jDados["statusReceita"].ToString(), eSituacaoCadastral);

                        if (eSituacaoCadastral != null)
                        {
                            // Adiciona a entidade na lista de entidades
                            eSituacaoCadastral = AdicionarEntidadeNaListaDeEntidades(eSituacaoCadastral);

                            // Cria e adiciona a ligação na lista de ligações
                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eSituacaoCadastral, "Situação Na Receita"));
                        }
                    }
                    catch { }
                }
            }

            // Veiculo
            if (ItensSelecionados.Veiculo)
            {
                // Vehicles and their addresses are handled as in the person method, but linked to
                // the company.
                jDados = jsonRetorno["veiculos"];

                if (jDados.Count() > 0)
                {
                    foreach (JToken retorno in jDados["veiculo"])
                    {
                        try
                        {
                            Entidade eVeiculo = null;

                            eVeiculo = CriarEntidadeVeiculo(retorno, eVeiculo);

                            if (eVeiculo != null)
                            {
                                // Adiciona a entidade na lista de entidades
                                eVeiculo = AdicionarEntidadeNaListaDeEntidades(eVeiculo);

                                // Cria e adiciona a ligação na lista de ligações
                                AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eEntidade, eVeiculo, "Proprietário"));

                                if (ItensSelecionados.Endereco)
                                {
                                    // Endereco Veiculo
                                    try
                                    {
                                        Entidade eEnderecoVeiculo = null;

                                        eEnderecoVeiculo = CriarEntidadeEndereco(retorno, eEnderecoVeiculo);

                                        if (eEnderecoVeiculo != null)
                                        {
                                            // Adiciona a entidade na lista de entidades
                                            eEnderecoVeiculo = AdicionarEntidadeNaListaDeEntidades(eEnderecoVeiculo);

                                            // Cria e adiciona a ligação na lista de ligações
                                            AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(eVeiculo, eEnderecoVeiculo, "Endereço Veículo"));
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the main person from consulta_ccf619 with up to twelve attributes, following the
        /// same count, hash and return-null rules as the other builders.
        /// </summary>
        private Entidade CriarEntidadePessoaFisica(JToken jDados, Entidade eEntidade)
        {
            // Reloads itemPadrao from the model, which the deserializer relies on before the phone
            // and address builders run.
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());

            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;
            // A missing cpf key gives null; a present one is passed through
            // StringHelper.SomenteNumeros before it is stored, and the string overload below
            // counts null or empty as 0.
            var cpf = jDados["cpf"]?.ToString();
            if (!string.IsNullOrEmpty(cpf))
                cpf = StringHelper.SomenteNumeros(cpf);

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nome_completo", "Nome");
            // The CPF goes through the string overload because it was already extracted and
            // normalized; all the other fields are read straight from jDados by key.
            total += CriarAtributoEntidade(jAtributos, cpf, ePadrao, eModelo, "CPF");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "identidade", "Identidade");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "dt_nascimento", "Data de Nascimento");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "estadocivil", "Estado Civil");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "signo", "Signo");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "cidade_nascimento", "Cidade Nascimento");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "estado_nascimento", "Estado Nascimento");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "pais_nascimento", "País Nascimento");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nome_pai", "Nome do Pai");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nome_mae", "Nome da Mãe");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "sexo", "Sexo");

            // With at least one attribute set, the hash is computed over the entity's
            // discriminator attributes, so a person with no discriminating value filled still gets
            // a hash.
            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Builds the main company from dados_empresa, including a CNAE attribute composed from two
        /// fields, with the same count, hash and return-null rules as the other builders.
        /// </summary>
        private Entidade CriarEntidadePessoaJuridica(JToken jDados, Entidade eEntidade)
        {
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());

            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;
            // The cnpj value, when present, is passed through StringHelper.SomenteNumeros before
            // being stored as CNPJ.
            var cpfCnpj = jDados["cnpj"]?.ToString();
            if (!string.IsNullOrEmpty(cpfCnpj))
                cpfCnpj = StringHelper.SomenteNumeros(cpfCnpj);

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "razao_social", "Razão Social");
            total += CriarAtributoEntidade(jAtributos, cpfCnpj, ePadrao, eModelo, "CNPJ");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nome_fantasia", "Nome Fantasia");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "situacao", "Situação Cadastral");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "data_abertura", "Data de Abertura");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "porte_empresa", "Porte");
            // CNAE is composed as code, hyphen, description: ramo_atividade "1234" with
            // desc_ramo_atividade "Exemplo" gives "1234-Exemplo". When ramo_atividade is
            // non-empty, desc_ramo_atividade must be present, because its ToString() is called
            // without a null check.
            if (!string.IsNullOrEmpty(jDados["ramo_atividade"]?.ToString()))
            {
                var valor = jDados["ramo_atividade"].ToString() + "-" + jDados["desc_ramo_atividade"].ToString();
                total += CriarAtributoEntidade(jAtributos, valor, ePadrao, eModelo, "CNAE");
            }

            // The key for Natureza is read as desc_naturesa, exactly as spelled here, so the reply
            // must use that spelling for the value to be found.
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "matriz_filial", "Matriz/Filial");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "desc_naturesa", "Natureza");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "capital_social", "Capital Social");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Builds a phone entity from the telefone, operadora and whatsapp keys; it is reused for
        /// the person's, the relatives' and the company's phone records and reads the stored
        /// itemPadrao rather than reloading it.
        /// </summary>
        private Entidade CriarEntidadeTelefone(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "telefone", "Número");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "operadora", "Operadora");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "whatsapp", "WhatsApp");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Builds a company phone from the single teleempresasocio key of a sociedade record, so
        /// total is 0 or 1.
        /// </summary>
        private Entidade CriarEntidadeTelefoneEmpresa(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "teleempresasocio", "Número");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Builds an address from the generic keys endereco, numero, complemento, bairro, cidade,
        /// uf and cep; it is applied to phone, relative, vehicle and company records alike, and a
        /// record without any of those keys yields null.
        /// </summary>
        private Entidade CriarEntidadeEndereco(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "endereco", "Logradouro");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "numero", "Número");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "complemento", "Complemento");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "bairro", "Bairro");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "cidade", "Cidade");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "uf", "UF");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "cep", "CEP");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Builds the address of a sociedade company from its empresasocio-suffixed keys.
        /// </summary>
        private Entidade CriarEntidadeEnderecoEmpresa(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "enderempresasocio", "Logradouro");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "endernumempresasocio", "Número");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "endercompempresasocio", "Complemento");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "enderbairroempresasocio", "Bairro");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "endercidadeempresasocio", "Cidade");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "enderufempresasocio", "UF");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "endercepempresasocio", "CEP");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }
        /// <summary>
        /// Builds a partner's address from the socio-suffixed keys of one socios record.
        /// </summary>
        private Entidade CriarEntidadeEnderecoSocio(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "enderecosocio", "Logradouro");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "numerosocio", "Número");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "complementosocio", "Complemento");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "bairrosocio", "Bairro");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "cidadesocio", "Cidade");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "ufsocio", "UF");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "cepsocio", "CEP");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Builds the company of a sociedade record; its CNPJ, passed through
        /// StringHelper.SomenteNumeros, corporate name and datasociedade fill CNPJ, Razão Social
        /// and Data de Abertura.
        /// </summary>
        private Entidade CriarEntidadeEmpresaSociedade(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;
            var cpfCnpj = jDados["cnpjempresasocio"]?.ToString();
            if (!string.IsNullOrEmpty(cpfCnpj))
                cpfCnpj = StringHelper.SomenteNumeros(cpfCnpj);

            total += CriarAtributoEntidade(jAtributos, cpfCnpj, ePadrao, eModelo, "CNPJ");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "empresasocio", "Razão Social");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "datasociedade", "Data de Abertura");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Partners of a company are Pessoa Física entities holding only Nome and a CPF passed
        /// through StringHelper.SomenteNumeros.
        /// </summary>
        private Entidade CriarEntidadePessoaJuridicaSocio(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;
            var cpf = jDados["cpfsocio"]?.ToString();
            if (!string.IsNullOrEmpty(cpf))
                cpf = StringHelper.SomenteNumeros(cpf);

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nomesocio", "Nome");
            total += CriarAtributoEntidade(jAtributos, cpf, ePadrao, eModelo, "CPF");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Builds a workplace company from one enderecos_comerciais record, keeping only CNPJ and
        /// the razaosocial key.
        /// </summary>
        private Entidade CriarEntidadeEmpresaTrabalhou(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;
            var cpfCnpj = jDados["cnpj"]?.ToString();
            if (!string.IsNullOrEmpty(cpfCnpj))
                cpfCnpj = StringHelper.SomenteNumeros(cpfCnpj);

            total += CriarAtributoEntidade(jAtributos, cpfCnpj, ePadrao, eModelo, "CNPJ");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "razaosocial", "Razão Social");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Reads the same generic address keys as CriarEntidadeEndereco, here from a workplace
        /// record.
        /// </summary>
        private Entidade CriarEntidadeEnderecoEmpresaTrabalhou(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "endereco", "Logradouro");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "numero", "Número");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "complemento", "Complemento");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "bairro", "Bairro");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "cidade", "Cidade");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "uf", "UF");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "cep", "CEP");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// The e-mail text is stored as given, including any spaces left by the caller's comma
        /// split; an empty string gives null.
        /// </summary>
        private Entidade CriarEntidadeEmail(string jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Email");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "Email");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// The status text becomes the only attribute, so entities with the same text and equal
        /// hashes merge into one shared entity in ListaEntidades.
        /// </summary>
        private Entidade CriarEntidadeSituacaoCadastral(string jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Situação na Receita");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "Situação na Receita");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// An alert keeps only its mensagem; a record without one gives null and no link.
        /// </summary>
        private Entidade CriarEntidadeAlerta(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Alerta");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "mensagem", "Mensagem");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// The reply's renavan key is stored in the attribute the model calls Renavam.
        /// </summary>
        private Entidade CriarEntidadeVeiculo(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Veículo");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }


            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "placa", "Placa");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "chassi", "Chassi");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "renavan", "Renavam");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "combustivel", "Combustível");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "marcamodelo", "Marca Modelo");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "anomodelo", "Ano Modelo");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// A death record fills up to ten attributes about the record and its registry office.
        /// </summary>
        private Entidade CriarEntidadeObito(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Óbito");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "livro", "Livro");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "folha", "Folha");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "termo", "Termo");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "dt_lavrat", "Data de Lavratura");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "dt_obito", "Data de Óbito");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "id_cartorio", "ID do Cartório");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nm_cartorio", "Nome do Cartório");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "endereco_cartorio", "Endereço do Cartório");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "cidade", "Cidade do Cartório");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "nu_cep", "CEP do Cartório");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// A cheque record is stored as a CCF entity; records without bank, number, value or dates
        /// give null.
        /// </summary>
        private Entidade CriarEntidadeCheque(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "CCF");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidade = false;

            if (eEntidade == null)
            {
                novaEntidade = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }

            //Seta Origem
            var jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);

            int total = 0;

            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "banco", "Banco");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "numerocheque", "Número");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "valor", "Valor");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "vencimento", "Data de Vencimento");
            total += CriarAtributoEntidade(jAtributos, jDados, ePadrao, eModelo, "emissao", "Data de Emissão");

            if (total > 0)
            {
                var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = eModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);
                eEntidade.SetJAtributos(jAtributos, true);

                return eEntidade;
            }
            else
            {
                if (novaEntidade)
                    return null;
                else
                    return eEntidade;
            }
        }

        /// <summary>
        /// Creates a link of the default type named by nome, from entidadeA to entidadeB, with
        /// Origem set and a hash over the link model's discriminator attributes. A nome missing
        /// from the provider's defaults leaves lPadrao null and the next line throws.
        /// </summary>
        public Ligacao CriarLigacao(Entidade entidadeA, Entidade entidadeB, string nome)
        {
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == Servico.ToString());
            LigacaoPadrao lPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo lModelo = ModeloHelper.GetLigacao(App.Modelo, lPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(lModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            var jAtributos = ligacao.GetJAtributos();

            // Origem is the only attribute written here, so every plain link of one type gets the
            // same discriminator hash and links are told apart by their endpoints.
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            // The discriminators come straight from the link model's attributes marked
            // Discriminador, while entities get theirs from
            // EntidadeHelper.GetAtributosDiscriminadores.
            var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = lModelo.Nome, AtributosDiscriminadores = lModelo.Atributos.Where(atr => atr.Discriminador).ToList() };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);

            ligacao.SetJAtributos(jAtributos, true);

            // The endpoints are set again after the attributes are saved;
            // AdicionarLigacaoNaListaDeLigacoes reads their Guid to find duplicates.
            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Builds a "Sócio"-type link carrying entry date, position and share from the sociedade or
        /// partner record. SetJAtributos is called once before and once after the attributes, and
        /// only the second call holds the added values and the hash.
        /// </summary>
        public Ligacao CriarLigacaoSociedade(Entidade entidadeA, Entidade entidadeB, string nome, JToken jDados)
        {
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == Servico.ToString());
            LigacaoPadrao lPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo lModelo = ModeloHelper.GetLigacao(App.Modelo, lPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(lModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            var jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            ligacao.SetJAtributos(jAtributos, true);
            // The counts returned are ignored; a key missing from the record just leaves that
            // attribute unset on the link.
            CriarAtributoLigacao(jAtributos, jDados, lPadrao, lModelo, "entradasociedade", "Data de Entrada");
            CriarAtributoLigacao(jAtributos, jDados, lPadrao, lModelo, "cargosociedade", "Cargo");
            CriarAtributoLigacao(jAtributos, jDados, lPadrao, lModelo, "participacaosociedade", "Percentual de Participação");

            var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = lModelo.Nome, AtributosDiscriminadores = lModelo.Atributos.Where(atr => atr.Discriminador).ToList() };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);

            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Same as CriarLigacao plus the installation date, read from the key dt_istalacao as
        /// spelled here.
        /// </summary>
        public Ligacao CriarLigacaoProprietarioTelefone(Entidade entidadeA, Entidade entidadeB, string nome, JToken jDados)
        {
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == Servico.ToString());
            LigacaoPadrao lPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo lModelo = ModeloHelper.GetLigacao(App.Modelo, lPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(lModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            var jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            CriarAtributoLigacao(jAtributos, jDados, lPadrao, lModelo, "dt_istalacao", "Data de Instalação");

            var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = lModelo.Nome, AtributosDiscriminadores = lModelo.Atributos.Where(atr => atr.Discriminador).ToList() };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);

            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Same as CriarLigacao plus the kinship degree from grau_parentesco, stored in the link
        /// attribute shown as "Relação".
        /// </summary>
        public Ligacao CriarLigacaoParente(Entidade entidadeA, Entidade entidadeB, string nome, JToken jDados)
        {
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == Servico.ToString());
            LigacaoPadrao lPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo lModelo = ModeloHelper.GetLigacao(App.Modelo, lPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(lModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            var jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            CriarAtributoLigacao(jAtributos, jDados, lPadrao, lModelo, "grau_parentesco", "Relação");

            var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = lModelo.Nome, AtributosDiscriminadores = lModelo.Atributos.Where(atr => atr.Discriminador).ToList() };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);

            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Same as CriarLigacao plus dt_obito from the death record, so the date appears on both
        /// the link and the death entity.
        /// </summary>
        public Ligacao CriarLigacaoObito(Entidade entidadeA, Entidade entidadeB, string nome, JToken jDados)
        {
            itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(ite => ite.Provedor == Servico.ToString());
            LigacaoPadrao lPadrao = itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
            LigacaoModelo lModelo = ModeloHelper.GetLigacao(App.Modelo, lPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(lModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

            var jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);

            CriarAtributoLigacao(jAtributos, jDados, lPadrao, lModelo, "dt_obito", "Data Óbito");

            var parametrosGetHashDiscriminadores = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = lModelo.Nome, AtributosDiscriminadores = lModelo.Atributos.Where(atr => atr.Discriminador).ToList() };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHashDiscriminadores);

            ligacao.SetJAtributos(jAtributos, true);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Copies one JSON field into an entity attribute. The interface name leads to the
        /// provider's AtributoPadrao, whose NomeNoCaseboard leads to the model's attribute. It
        /// writes only when that attribute is still absent and the source value is non-empty,
        /// returning 1 if it wrote and 0 otherwise. Example: with {"sexo":"F"} and no Sexo yet the
        /// result is 1; a second call returns 0 and keeps "F".
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface)
        {
            AtributoPadrao aPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            // An interface name missing from the default attributes leaves aPadrao null and this
            // lambda throws; a name missing from the model leaves aModelo null and the next line
            // throws.
            AtributoModelo aModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == aPadrao.NomeNoCaseboard);

            // jAtributos must contain an AtributosEspecificos object; an attribute already
            // present, even one set by an earlier source or an earlier record, is never
            // overwritten.
            if (jAtributos["AtributosEspecificos"][aModelo.Nome] == null)
            {
                // The null-conditional operator makes a missing key count the same as an empty
                // value, so both return 0.
                if (!string.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
                {
                    var parametrosSetValorAtributo = new AtributoHelperSetParametros() { AtributoModelo = aModelo, ValorAtributo = jDados[nomeJson].ToString(), MascaraCustomizada = "", GerarHash = false };
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetValorAtributo);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same rules as the JToken overload, but the value is passed in already extracted, for
        /// values the caller normalizes or composes first, such as CPF, CNPJ, CNAE, e-mail or
        /// status.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, string jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao aPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo aModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == aPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][aModelo.Nome] == null)
            {
                if (!string.IsNullOrEmpty(jDados))
                {
                    var parametrosSetValorAtributo = new AtributoHelperSetParametros() { AtributoModelo = aModelo, ValorAtributo = jDados, MascaraCustomizada = "", GerarHash = false };
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetValorAtributo);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Writes a default attribute, looked up in a fresh copy of the default entity attribute
        /// list on each call; unlike CriarAtributoEntidade it does not check for an existing value,
        /// so any non-empty source value replaces it.
        /// </summary>
        public static int CriarAtributoPadraoEntidade(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface)
        {
            AtributoPadrao aPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo aModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.Nome == aPadrao.NomeNoCaseboard);

            if (!string.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
            {
                var parametrosSetValorAtributo = new AtributoHelperSetParametros() { AtributoModelo = aModelo, ValorAtributo = jDados[nomeJson].ToString(), MascaraCustomizada = "", GerarHash = false };
                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetValorAtributo);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Link counterpart of CriarAtributoEntidade: same lookup chain through the LigacaoPadrao
        /// and LigacaoModelo, same rule of writing only missing attributes from non-empty values,
        /// and the same 1 or 0 result.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, JToken jDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeJson, string nomeInterface)
        {
            AtributoPadrao aPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo aModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == aPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][aModelo.Nome] == null)
            {
                if (!string.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
                {
                    var parametrosSetValorAtributo = new AtributoHelperSetParametros() { AtributoModelo = aModelo, ValorAtributo = jDados[nomeJson].ToString(), MascaraCustomizada = "", GerarHash = false };
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetValorAtributo);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the localized note explaining where an item type appears in this service's
        /// replies: empty text for pessoa, one label for the company and e-mail group, and another,
        /// built with the "Pessoa" label, for telephone and address.
        /// </summary>
        internal static string GetDescricaoDeItemRespostaDaConsulta(TipoEntidadeED? tipoEntidade)
        {
            if (tipoEntidade != null)
            {
                switch (tipoEntidade)
                {
                    case TipoEntidadeED.pessoa:
                        return "";
                    case TipoEntidadeED.empresa:
                    case TipoEntidadeED.NomeDeConsulta:
                    case TipoEntidadeED.RazaoSocial:
                    case TipoEntidadeED.Credencial:
                    case TipoEntidadeED.Servico:
                    case TipoEntidadeED.DetalheEnriquecimento:
                    case TipoEntidadeED.ConsultaEmpresaOuPessoaPorTelefone:
                    case TipoEntidadeED.email:
                        return Languages.Lang.Label("Este_item_esta_disponivel_na_resposta_da_consulta_por_Empresa_e_Pessoa");

                    case TipoEntidadeED.telefone:
                    case TipoEntidadeED.ConsultaPessoaPorTelefone:
                    case TipoEntidadeED.endereco:
                        // The label has a placeholder that is filled with the localized "Pessoa"
                        // label.
                        return Languages.Lang.Label("Este_item_esta_disponivel_como_parte_da_resposta_de_consulta_por_P0", Languages.Lang.Label("Pessoa"));
                }
            }

            // Reached for a null type and for any enum value not listed in the switch, both of
            // which get the not-available label.
            return Languages.Lang.Label("Este_item_de_resposta_nao_esta_disponivel_no_servico");
        }
    }
}
