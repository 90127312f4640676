/*
 * Queries a remote legal-process search API over HTTP and turns its JSON answers into caseboard
 * entities (processes, people, companies, lawyers, courts) and the links between them. Consultas
 * builds the request from the search type and returns the parsed JObject, or null on most HTTP
 * errors. DesserializarPesquisaDeProcessosPorPessoa walks items, then fontes, then envolvidos,
 * then advogados, building entities through CriarEntidade and links through CriarLigacao. Each new
 * entity or link passes through the Adicionar… helpers, which deduplicate against the shared lists
 * by discriminator hash. The static CriarAtributo… helpers write one attribute each and return 1
 * or 0, and callers sum these to decide whether an entity is kept.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

    namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// One instance serves one search session: it holds the API token, this provider's name mapping
    /// and the output lists. The entity and link builders depend on state that only the
    /// four-argument constructor sets.
    /// </summary>
    public class WebServiceEscavador
    {
        #region [ Constantes ]

        /// <summary>
        /// Every query URL starts with this base, and Consultas appends a path and query string
        /// chosen by the search type.
        /// </summary>
        private const string URLBase = "https://api.escavador.com/api/v2/";
        /// <summary>
        /// Its ToString() name has three uses: it selects this provider's ItemPadrao, it is the
        /// value written into each Origem attribute, and it is the marker appended to Origem when
        /// entities are merged.
        /// </summary>
        private const ServicosED Servico = ServicosED.Escavador;

        #endregion

        #region [ Propriedades ]

        /// <summary>
        /// Sent as a Bearer token in the Authorization header of every request made by Consultas.
        /// </summary>
        private string Token { get; set; }
        private SelectedItemED ItensSelecionados { get; set; }
        /// <summary>
        /// Maps interface names to caseboard model names for this provider. It stays null under the
        /// one-argument constructor, and every builder that reads ItemPadraoServico.Entidades or
        /// .Ligacoes then fails.
        /// </summary>
        private ItemPadrao ItemPadraoServico { get; set; }

        /// <summary>
        /// Prebuilt parameters that write the service name into the standard Origem attribute.
        /// Entity builders apply the first one, and link builders apply the second.
        /// </summary>
        private AtributoHelperSetParametros ParametrosSetAtributosEntidadesPadrao { get; set; }
        private AtributoHelperSetParametros ParametrosSetAtributosLigacaoPadrao { get; set; }

        /// <summary>
        /// The four-argument constructor replaces these with the caller's list references, so
        /// entities and links added here appear directly in the caller's collections.
        /// </summary>
        private List<Entidade> ListaEntidades { get; set; } = new List<Entidade>();
        private List<Ligacao> ListaLigacoes { get; set; } = new List<Ligacao>();

        /// <summary>
        /// Field initializers run before the constructor body, so both lists already exist when the
        /// constructor searches them for the Origem model.
        /// </summary>
        private List<AtributoModelo> AtributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade();
        private List<AtributoModelo> AtributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao();

        #endregion

        #region [ Construtores ]

        /// <summary>
        /// Sets only the token. This is enough for Consultas and ValidaChave, but not for any
        /// method that builds entities or links.
        /// </summary>
        public WebServiceEscavador(CredencialED credencial)
        {
            Token = credencial.Chave;
        }

        public WebServiceEscavador(CredencialED credencial, SelectedItemED itensSelecionados, List<Entidade> listaEntidades, List<Ligacao> listaLigacoes)
        {
            Token = credencial.Chave;
            // FirstOrDefault yields null when no ItemPadrao has Provedor equal to the service
            // name. Every later lookup through ItemPadraoServico would then throw.
            ItemPadraoServico = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());
            ItensSelecionados = itensSelecionados;
            ListaEntidades = listaEntidades;
            ListaLigacoes = listaLigacoes;

            // Both parameter sets pass the service name with GerarHash false and an empty custom
            // mask, targeting the model attribute named "Origem". A missing "Origem" model leaves
            // AtributoModelo null.
            ParametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = Servico.ToString(),
                GerarHash = false,
                MascaraCustomizada = string.Empty,
                AtributoModelo = AtributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem")
            };

            ParametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = Servico.ToString(),
                GerarHash = false,
                MascaraCustomizada = string.Empty,
                AtributoModelo = AtributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem")
            };
        }

        #endregion

        #region [ Métodos ]

        /// <summary>
        /// Returns true unconditionally. The token is neither sent nor inspected here.
        /// </summary>
        public bool ValidaChave()
        {
            return true;
        }

        /// <summary>
        /// Performs one synchronous HTTP call and returns the response body parsed as a JObject. It
        /// returns null for every WebException except those whose message contains "403", which are
        /// rethrown.
        /// </summary>
        public JObject Consultas(string pesquisa, string valor, string tribunal)
        {
            string url = URLBase;
            string metodo = "GET";
            string postData = string.Empty;

            // CPF/CNPJ searches use the cpf_cnpj parameter and Nome/Razão Social searches use
            // nome. For example, pesquisa "CPF" with valor "123" yields URLBase +
            // "envolvido/processos?cpf_cnpj=123". Any unlisted pesquisa leaves url at URLBase, and
            // the method stays GET.
            switch (pesquisa)
            {
                case "CPF":
                case "CNPJ":
                    url += "envolvido/processos?cpf_cnpj=" + valor;
                    break;
                case "Nome":
                case "Razão Social":
                    url += "envolvido/processos?nome=" + valor;
                    break;
                // This is the only branch that switches the method to POST. The process number
                // goes into the path, ahead of the async segment.
                case "Capa Processo":
                    url += "processo-tribunal/" + valor + "/async";
                    postData = "{send_callback:0, wait:1, autos:0, " +
                               "documentos_publicos:0, usuario:" + string.Empty +
                               ", senha:" + string.Empty +
                               ", origem:" + string.Empty +
                               ", tipo_numero:" + string.Empty + "}";
                    metodo = "POST";
                    break;
            }

            try
            {
                // GetResponse blocks until the reply arrives. It throws WebException for
                // non-success HTTP statuses and for connection failures, and both land in the
                // catch below.
                HttpWebRequest request = WebRequest.CreateHttp(url);
                request.Method = metodo;

                request.Headers.Add("Authorization", "Bearer " + Token);
                request.Headers.Add("X-Requested-With", "XMLHttpRequest");
                request.Headers.Add("Accept", "application/json");
                request.UserAgent = @"Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1)";

                // The using block disposes the response even when reading or JSON parsing throws.
                using (WebResponse myResponse = request.GetResponse())
                {
                    Stream responseStream = myResponse.GetResponseStream();
                    StreamReader sReader = new StreamReader(responseStream);
                    string responseData = sReader.ReadToEnd();

                    responseStream.Close();
                    myResponse.Close();

                    // JObject.Parse throws when the body is not a JSON object, for example a
                    // top-level array. That exception is not a WebException, so it propagates to
                    // the caller.
                    JObject jRetorno = JObject.Parse(responseData);

                    return jRetorno;
                }
            }
            catch (WebException ex)
            {
                // The test is a text search on the exception message, not a status-code check.
                // Only a match is rethrown, as a plain Exception carrying the message. Any other
                // failure returns null, which DesserializarPesquisaDeProcessosPorPessoa treats as
                // "no results".
                if (ex.Message.Contains("403"))
                {
                    throw new Exception(ex.Message);
                }
                else
                {
                    return null;
                }
            }
        }

        #region [ Método - Helper de Criação de Objetos ]

        /// <summary>
        /// Returns the instance the caller should keep using. That is the new entity when no listed
        /// entity shares its discriminator hash, otherwise the existing one enriched with the new
        /// data. Callers link to the returned object, so links always point at list members.
        /// </summary>
        private Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
        {
            // Identity is decided by HashDiscriminadores alone, and the first listed entity with
            // an equal hash wins.
            Entidade entidadeMesmosDiscriminadores = ListaEntidades.FirstOrDefault(ent =>
                ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);

            if (entidadeMesmosDiscriminadores == null)
            {
                ListaEntidades.Add(entidadeNova);
                return entidadeNova;
            }
            else
            {
                // On a match the existing entity keeps its identity and is only enriched. The new
                // entity is discarded after its attributes are read.
                EntidadeModelo eModelo = entidadeMesmosDiscriminadores.EntidadeModelo;
                JObject jAtributosBaseJaExistente = entidadeMesmosDiscriminadores.GetJAtributos();
                JToken jAtributosEspecificosJaExite = jAtributosBaseJaExistente["AtributosEspecificos"];
                JToken jAtributosEspecificosNova = entidadeNova.GetJAtributos()["AtributosEspecificos"];

                // Prepared before merging, but it uses the existing entity's discriminator list.
                // The hash itself is recomputed from the merged JSON further down.
                AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = eModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeMesmosDiscriminadores)
                };

                // Merging only fills gaps: a specific attribute is copied when the existing entity
                // lacks it, and values already present are never overwritten. Example: existing
                // {Nome} plus new {Nome, CPF} ends with the old Nome and the new CPF.
                foreach (JProperty atributoEspecifico in jAtributosEspecificosNova.Children())
                {
                    if (jAtributosEspecificosJaExite[atributoEspecifico.Name] == null)
                    {
                        jAtributosEspecificosJaExite[atributoEspecifico.Name] = atributoEspecifico.Value;
                    }
                }

                jAtributosBaseJaExistente["AtributosEspecificos"] = jAtributosEspecificosJaExite;

                // Origem accumulates every contributing service. An Origem of "A" becomes "A, "
                // followed by the service name, and the Contains check stops the name from being
                // appended twice. An empty Origem is left unchanged.
                if (!string.IsNullOrEmpty(jAtributosBaseJaExistente["AtributosPadrao"]["Origem"].ToString()))
                {
                    string origem = jAtributosBaseJaExistente["AtributosPadrao"]["Origem"].ToString();
                    if (!origem.Contains(Servico.ToString()))
                    {
                        jAtributosBaseJaExistente["AtributosPadrao"]["Origem"] = origem += $", {Servico}";
                    }
                }

                // Recomputed after the merge because the newly copied attributes can include
                // discriminators.
                AtributoHelper.SetHashDiscriminadores(jAtributosBaseJaExistente, parametrosGetHash);

                entidadeMesmosDiscriminadores.SetJAtributos(jAtributosBaseJaExistente);
                return entidadeMesmosDiscriminadores;
            }
        }

        /// <summary>
        /// Adds a link unless the list already holds one between the same two entities, in either
        /// direction, with the same discriminator hash.
        /// </summary>
        private void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
        {
            // && binds tighter than ||, so the inner parentheses match either A→B or B→A. The hash
            // comparison then applies to both directions. Guids are compared, so deduplicated
            // entity instances from AdicionarEntidadeNaListaDeEntidades are needed for matches.
            Ligacao ligacaoMesmosDiscriminadores = ListaLigacoes.FirstOrDefault(lig =>
                (lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid
                || lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid)
                && lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores);

            // A duplicate is dropped silently and its attributes are not merged, unlike entities.
            if (ligacaoMesmosDiscriminadores == null)
                ListaLigacoes.Add(ligacaoNova);
        }

        #endregion
        #endregion

        #region [ Pesquisa por Documentos ]

        /// <summary>
        /// Fills ListaEntidades and ListaLigacoes from an envolvido/processos response. Processes,
        /// people/companies, lawyers and courts are built only when selected in itensSelecionados.
        /// Each link is created only when both of its end entities exist.
        /// </summary>
        public void DesserializarPesquisaDeProcessosPorPessoa(JObject jRetorno, string valorConsultado, string tipoEntidade, string campoConsultado, SelectedItemED itensSelecionados)
        {
            // A null response is what Consultas returns after a non-403 failure, so it is treated
            // like an empty result.
            if (jRetorno == null)
                return;

            // The cast assumes items is a JSON array. An empty array means no processes were
            // found.
            if (!((JArray) jRetorno["items"]).HasValues)
                return;


            foreach (JObject jResultadoPesquisa in (JArray) jRetorno["items"])
            {
                string processoNumero = jResultadoPesquisa["numero_cnj"].ToString();
                string processoAno = jResultadoPesquisa["ano_inicio"].ToString();
                string processoQtd = jResultadoPesquisa["quantidade_movimentacoes"].ToString();

                // Order matters here: PreencherAtributosProcesso reads index 0 as the process
                // number, 1 as the start year and 2 as the movement count.
                string[] argProcesso = { processoNumero, processoAno, processoQtd };

                if (((JArray) jResultadoPesquisa["fontes"]).HasValues)
                {
                    // Each source gets its own process build. Sources whose process attributes
                    // hash alike collapse into one entity inside
                    // AdicionarEntidadeNaListaDeEntidades.
                    foreach (JObject fonte in (JArray) jResultadoPesquisa["fontes"])
                    {
                        // Stays null when processes are not selected or the build yields no
                        // attributes. That suppresses both the Envolvido and the Tribunal X
                        // Processo links for this source.
                        Entidade ePricipal = null;
                        if (itensSelecionados.Processo)
                        {
                            // The source object, not the item, is passed as JSON, so capa,
                            // sistema, url and the other process fields are read from the source.
                            ePricipal = CriarEntidade(fonte, "Processo Jurídico", argProcesso);
                            if (ePricipal != null)
                                ePricipal = AdicionarEntidadeNaListaDeEntidades(ePricipal);
                        }

                        if (((JArray) fonte["envolvidos"]).HasValues)
                        {
                            foreach (JObject jEnvolvido in (JArray) fonte["envolvidos"])
                            {
                                Entidade eEnvolvido = null;

                                // Only the absence of the cpf key selects Pessoa Jurídica. A cpf
                                // key holding JSON null still returns a JValue, not C# null, so it
                                // counts as Pessoa Física.
                                string tipoPessoaEmpresa = jEnvolvido["cpf"] == null
                                    ? "Pessoa Jurídica"
                                    : "Pessoa Física";

                                // Filters by the Pessoa/Empresa checkboxes. eEnvolvido stays null
                                // when the type is filtered out, and that blocks the lawyer links
                                // below.
                                if (ValidarSeEmpresaOuPessoaEstaoSelecionados(itensSelecionados, tipoPessoaEmpresa))
                                {
                                    // The queried value occupies the argsProcesso slot.
                                    // CriarEntidade's default branch forwards element 0 to
                                    // PreencherAtributosEnvolvidos, where a case-insensitive match
                                    // keeps the queried spelling.
                                    eEnvolvido = CriarEntidade(jEnvolvido, tipoPessoaEmpresa,
                                        new[] { valorConsultado });

                                    if (eEnvolvido != null)
                                    {
                                        // Reassigned to the list's instance so the link below
                                        // points at the deduplicated entity.
                                        eEnvolvido = AdicionarEntidadeNaListaDeEntidades(eEnvolvido);
                                        if (ePricipal != null)
                                        {
                                            Ligacao eLigacaoProcessoEnvolvido =
                                                CriarLigacao(ePricipal, eEnvolvido, "Envolvido", jEnvolvido);
                                            AdicionarLigacaoNaListaDeLigacoes(eLigacaoProcessoEnvolvido);
                                        }
                                    }
                                }

                                // Lawyers are processed even when their envolvido was filtered
                                // out. They are then added to the list but left unlinked.
                                if (jEnvolvido["advogados"] != null &&
                                    ((JArray) jEnvolvido["advogados"]).HasValues)
                                {
                                    foreach (JObject jAdvogado in (JArray) jEnvolvido["advogados"])
                                    {
                                        if (itensSelecionados.Advogado)
                                        {
                                            // CriarEntidade's Advogado branch reads only nome and
                                            // cpf from the lawyer object.
                                            Entidade eAdvogado = CriarEntidade(jAdvogado, "Advogado");
                                            if (eAdvogado != null)
                                            {
                                                eAdvogado = AdicionarEntidadeNaListaDeEntidades(eAdvogado);
                                                if (eEnvolvido != null)
                                                {
                                                    Ligacao ligacaoEnvolvidoAdvogado =
                                                        CriarLigacao(eEnvolvido, eAdvogado, "AdvogadoX");
                                                    AdicionarLigacaoNaListaDeLigacoes(ligacaoEnvolvidoAdvogado);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (itensSelecionados.Tribunal)
                        {
                            // The as-cast yields null when tribunal is missing or is not an
                            // object.
                            Entidade eTribunal = CriarEntidade(fonte["tribunal"] as JObject, "Tribunal");
                            if (eTribunal != null)
                            {
                                eTribunal = AdicionarEntidadeNaListaDeEntidades(eTribunal);
                                if (ePricipal != null)
                                {
                                    Ligacao eLigacaoProcessoTribunal =
                                        CriarLigacao(ePricipal, eTribunal, "Tribunal X Processo");
                                    AdicionarLigacaoNaListaDeLigacoes(eLigacaoProcessoTribunal);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an entity holding only the queried value under campoDeConsulta, plus Origem.
        /// Unlike CriarEntidade, it returns the entity even when nothing was written, for example
        /// when valorConsultado is empty.
        /// </summary>
        private Entidade CriarEntidadePesquisada(string valorConsultado, string nomeInterface, string campoDeConsulta)
        {
            EntidadePadrao ePadrao = ItemPadraoServico.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == nomeInterface);

            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);
            Entidade entidade = new Entidade(eModelo, App.UsuarioLogado?.UsuarioID, eModelo.Icones[0]);
            JObject jAtributos = entidade.GetJAtributos();

            // Uses the string overload, which skips empty values and attributes that are already
            // set.
            CriarAtributoEntidade(jAtributos, valorConsultado, ePadrao, eModelo, campoDeConsulta);

            AtributoHelper.SetValorAtributo(jAtributos, ParametrosSetAtributosEntidadesPadrao);

            AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = eModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHash);

            entidade.SetJAtributos(jAtributos);

            return entidade;
        }

        /// <summary>
        /// Applies the Pessoa/Empresa checkboxes. With neither checked, every type is rejected.
        /// With only Pessoa, a Pessoa Jurídica is rejected, and with only Empresa, a Pessoa Física
        /// is rejected. With both checked, any type passes, including values other than these two
        /// names.
        /// </summary>
        private bool ValidarSeEmpresaOuPessoaEstaoSelecionados(SelectedItemED itensSelecionados, string nomeInterface)
        {
            if (!itensSelecionados.Pessoa && !itensSelecionados.Empresa)
                return false;

            if (itensSelecionados.Pessoa && !itensSelecionados.Empresa && nomeInterface == "Pessoa Jurídica")
                return false;

            if (itensSelecionados.Empresa && !itensSelecionados.Pessoa && nomeInterface == "Pessoa Física")
                return false;

            return true;
        }

        #endregion

        #region [ Pesquisa por CNPJ, Nome ou Razão Social ]

        public void DesserializarPesquisaPessoaJuridica(JObject jRetorno, string cnpj)
        {
        }

        /// <summary>
        /// Builds an unlisted entity of the model mapped from nomeNaInterface, fills it through the
        /// branch for that type, and returns it only if at least one specific attribute was
        /// written; otherwise it returns null. Requires ItemPadraoServico and a mapping entry for
        /// nomeNaInterface.
        /// </summary>
        private Entidade CriarEntidade(JObject jItem, string nomeNaInterface, string[] argsProcesso = null)
        {
            EntidadePadrao ePadrao = ItemPadraoServico.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == nomeNaInterface);
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);
            // The entity gets the model's first icon, so the model needs at least one icon. The
            // null-conditional passes a null user id when nobody is logged in.
            Entidade entidade = new Entidade(eModelo, App.UsuarioLogado?.UsuarioID, eModelo.Icones[0]);
            JObject jAtributos = null;

            int possuiAtributos = 0;

            switch (nomeNaInterface)
            {
                case "Processo Jurídico":
                    PreencherAtributosProcesso(jItem, out jAtributos, entidade, ePadrao, out possuiAtributos, argsProcesso);
                    break;
                case "Advogado":
                    PreencherAtributosAdvogado(jItem, out jAtributos, entidade, ePadrao, out possuiAtributos);
                    break;
                case "Tribunal":
                    PreencherAtributosTribunal(jItem, out jAtributos, entidade, ePadrao, out possuiAtributos);
                    break;
                default:
                    // Every unlisted name is treated as Pessoa Física or Pessoa Jurídica. This
                    // branch indexes argsProcesso, so callers must pass at least one element
                    // there.
                    PreencherAtributosEnvolvidos(jItem, out jAtributos, entidade, ePadrao, nomeNaInterface, out possuiAtributos, argsProcesso[0]);
                    break;
            }

            // Origem is written in every case but does not count toward possuiAtributos. An entity
            // carrying nothing but Origem is therefore discarded.
            AtributoHelper.SetValorAtributo(jAtributos, ParametrosSetAtributosEntidadesPadrao);

            // The hash is computed only after the fill, so it reflects the final values.
            // AdicionarEntidadeNaListaDeEntidades deduplicates on this hash.
            if (possuiAtributos > 0)
            {
                AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = eModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHash);

                entidade.SetJAtributos(jAtributos);

                return entidade;
            }
            return null;
        }

        /// <summary>
        /// Fills a person or company from an envolvido object. It writes name and document, plus
        /// OAB data when called for Advogado, and sets possuiAtributos to the number written.
        /// </summary>
        private void PreencherAtributosEnvolvidos(JObject jDados, out JObject jAtributos, Entidade entidade, EntidadePadrao entidadePadrao, string nomeInterface, out int possuiAtributos, string valorConsultado)
        {
            EntidadeModelo entidadeModelo = entidade.EntidadeModelo;
            jAtributos = entidade.GetJAtributos();

            // "Pessoa Jurídica" reads JSON key "cnpj" into attribute CNPJ and stores the name as
            // Razão Social. Any other type reads "cpf" into CPF and stores the name as Nome.
            string campoPrincipal = nomeInterface == "Pessoa Jurídica" ? "CNPJ" : "CPF";
            string campoObrigatorioPrincipal = campoPrincipal.ToLower();

            string campoSecundario = campoPrincipal == "CPF" ? "Nome" : "Razão Social";
            // Prefers nome_normalizado when it holds text and falls back to the raw nome key
            // otherwise.
            string nome = string.IsNullOrEmpty(jDados["nome_normalizado"]?.ToString()) ? "nome" : "nome_normalizado";
            // Only for Advogado: the first entry of oabs supplies UF OAB and OAB. Indexing
            // requires oabs to be a non-empty array.
            JObject jDadosOabDeAdvogado = nomeInterface == "Advogado" ? jDados["oabs"][0] as JObject : null;

            possuiAtributos = 0;
            // Both calls pass valorConsultado. When the JSON value equals the queried text
            // ignoring case, the queried spelling is stored. Example: querying "maria" against
            // JSON "MARIA" stores "maria".
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, nome, campoSecundario, false, valorConsultado);
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, campoObrigatorioPrincipal, campoPrincipal, false, valorConsultado);

            if (jDadosOabDeAdvogado != null)
            {
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosOabDeAdvogado, entidadePadrao, entidadeModelo, "uf", "UF OAB");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosOabDeAdvogado, entidadePadrao, entidadeModelo, "numero", "OAB");
            }
        }

        /// <summary>
        /// Writes the court's nome and sigla. possuiAtributos ranges from 0 to 2, and 0 makes
        /// CriarEntidade discard the court.
        /// </summary>
        private void PreencherAtributosTribunal(JObject jDados, out JObject jAtributos, Entidade entidade, EntidadePadrao entidadePadrao, out int possuiAtributos)
        {
            EntidadeModelo entidadeModelo = entidade.EntidadeModelo;
            jAtributos = entidade.GetJAtributos();

            possuiAtributos = 0;
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "nome", "Nome");
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "sigla", "Sigla");
        }

        /// <summary>
        /// Fills process attributes from an optional nested capa and its optional valor_causa, plus
        /// top-level fields. Unlike PreencherAtributosProcesso, it writes no number, year or
        /// movement count, and assunto is stored unformatted.
        /// </summary>
        private void PreencherAtributosCapaDoProcesso(JObject jDados, out JObject jAtributos, Entidade entidade, EntidadePadrao entidadePadrao, out int possuiAtributos)
        {
            EntidadeModelo entidadeModelo = entidade.EntidadeModelo;
            jAtributos = entidade.GetJAtributos();

            JObject jDadosCapa = null;
            JObject jDadosValorCausa = null;

            // The as-cast gives null when capa holds a non-object, so that whole block is skipped
            // instead of throwing.
            if (jDados["capa"] != null)
                jDadosCapa = jDados["capa"] as JObject;

            if (jDadosCapa != null)
                jDadosValorCausa = jDadosCapa["valor_causa"] as JObject;


            possuiAtributos = 0;

            if (jDadosCapa != null)
            {
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "classe", "Nome");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "assunto", "Assunto");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "area", "Área");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "orgao_julgador", "Órgão Julgador");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "data_distribuicao", "Data de Distribuição");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "data_arquivamento", "Data de Arquivamento");
            }

            if (jDadosValorCausa != null)
            {
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosValorCausa, entidadePadrao, entidadeModelo, "valor", "Valor da Causa");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosValorCausa, entidadePadrao, entidadeModelo, "moeda", "Moeda");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosValorCausa, entidadePadrao, entidadeModelo, "valor_formatado", "Valor Formatado");
            }

            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "sistema", "Sistema");
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "grau_formatado", "Grau");
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "segredo_justica", "Segredo de Justiça");
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "arquivado", "Arquivado");
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "url", "URL");
        }

        /// <summary>
        /// Writes a lawyer's nome and cpf. An object with neither yields 0, and CriarEntidade
        /// discards it.
        /// </summary>
        private void PreencherAtributosAdvogado(JObject jDados, out JObject jAtributos, Entidade entidade, EntidadePadrao entidadePadrao, out int possuiAtributos)
        {
            EntidadeModelo entidadeModelo = entidade.EntidadeModelo;
            jAtributos = entidade.GetJAtributos();

            possuiAtributos = 0;

            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "nome", "Nome");
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "cpf", "CPF");

        }

        /// <summary>
        /// Writes a CPF onto the given entity, or onto a new one when eEntidade is null. The raw
        /// text passes through StringHelper.SomenteNumeros first. A new entity with no attribute
        /// written returns null, and an existing one is returned without SetJAtributos.
        /// </summary>
        private Entidade CriarEntidadePessoaFisica(string cpf, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = ItemPadraoServico.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");

            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);


            // This flag separates "nothing written on a fresh entity" (return null) from "nothing
            // new on an existing entity" (return it unchanged).
            bool novaEntidadeVazia = false;
            if (eEntidade == null)
            {
                novaEntidadeVazia = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }
            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, ParametrosSetAtributosEntidadesPadrao);

            int possuiAtributos = 0;

            string cpfFormatado = StringHelper.SomenteNumeros(cpf);
            possuiAtributos += CriarAtributoEntidade(jAtributos,
                                            cpfFormatado,
                                            ePadrao, eModelo, "CPF");

            // The hash is recomputed only when something was written, since only then can
            // discriminators have changed.
            if (possuiAtributos > 0)
            {
                AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = eModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHash);

                eEntidade.SetJAtributos(jAtributos);

                return eEntidade;
            }
            else if (novaEntidadeVazia)
                return null;
            else
                return eEntidade;
        }

        /// <summary>
        /// Fills a process from a search source plus argsProcesso. Because the process number
        /// always counts, any non-empty number keeps the entity even when the source has no capa.
        /// </summary>
        private void PreencherAtributosProcesso(JObject jDados, out JObject jAtributos, Entidade entidade, EntidadePadrao entidadePadrao, out int possuiAtributos, string[] argsProcesso)
        {
            EntidadeModelo entidadeModelo = entidade.EntidadeModelo;
            jAtributos = entidade.GetJAtributos();

            JObject jDadosCapa = null;
            JObject jDadosValorCausa = null;

            if (jDados["capa"] != null)
                jDadosCapa = jDados["capa"] as JObject;

            if (jDadosCapa != null)
                jDadosValorCausa = jDadosCapa["valor_causa"] as JObject;


            possuiAtributos = 0;


            // Written first, so a number already present on the entity is kept and this call
            // returns 0.
            possuiAtributos += CriarAtributoEntidade(jAtributos, argsProcesso[0], entidadePadrao, entidadeModelo, "Número do Processo");


            if (jDadosCapa != null)
            {
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "classe", "Nome");
                // formatarCampo turns each " < " separator into a line break. Example: "Civil <
                // Contratos" is stored as "Civil" and "Contratos" on two lines.
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "assunto", "Assunto", true);
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "area", "Área");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "orgao_julgador", "Órgão Julgador");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "data_distribuicao", "Data de Distribuição");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosCapa, entidadePadrao, entidadeModelo, "data_arquivamento", "Data de Arquivamento");
            }

            if (jDadosValorCausa != null)
            {
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosValorCausa, entidadePadrao, entidadeModelo, "valor", "Valor da Causa");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosValorCausa, entidadePadrao, entidadeModelo, "moeda", "Moeda");
                possuiAtributos += CriarAtributoEntidade(jAtributos, jDadosValorCausa, entidadePadrao, entidadeModelo, "valor_formatado", "Valor Formatado");
            }




            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "sistema", "Sistema");
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "grau_formatado", "Grau");
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "segredo_justica", "Segredo de Justiça");
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "arquivado", "Arquivado");
            possuiAtributos += CriarAtributoEntidade(jAtributos, jDados, entidadePadrao, entidadeModelo, "url", "URL");







            // The year and movement count come from the item, not the source. They are the same
            // for every source of one process.
            possuiAtributos += CriarAtributoEntidade(jAtributos, argsProcesso[1], entidadePadrao, entidadeModelo, "Ano de Início");
            possuiAtributos += CriarAtributoEntidade(jAtributos, argsProcesso[2], entidadePadrao, entidadeModelo, "Quantidade de Movimentações");
        }

        /// <summary>
        /// Builds or extends a Pessoa Física from a JSON object with nome and documento.numero.
        /// documento must be an object, or the CPF read throws before any attribute check.
        /// </summary>
        private Entidade CriarEntidadePartePessoaFisica(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = ItemPadraoServico.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");

            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidadeVazia = false;
            if (eEntidade == null)
            {
                novaEntidadeVazia = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }
            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, ParametrosSetAtributosEntidadesPadrao);

            int possuiAtributos = 0;

            possuiAtributos += CriarAtributoEntidade(jAtributos,
                                                    jDados, ePadrao, eModelo, "nome", "Nome");

            // The CPF is stored as given, without StringHelper.SomenteNumeros, unlike
            // CriarEntidadePessoaFisica.
            string cpf = jDados["documento"]["numero"].ToString();
            possuiAtributos += CriarAtributoEntidade(jAtributos,
                                                        cpf,
                                                        ePadrao, eModelo, "CPF");

            if (possuiAtributos > 0)
            {
                AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = eModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHash);

                eEntidade.SetJAtributos(jAtributos);

                return eEntidade;
            }
            else if (novaEntidadeVazia)
                return null;
            else
                return eEntidade;
        }

        /// <summary>
        /// Company counterpart of CriarEntidadePartePessoaFisica: nome goes to Razão Social and
        /// documento.numero to CNPJ. The null-versus-existing return rule is the same.
        /// </summary>
        private Entidade CriarEntidadePartePessoaJurídica(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = ItemPadraoServico.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");

            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidadeVazia = false;
            if (eEntidade == null)
            {
                novaEntidadeVazia = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }
            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, ParametrosSetAtributosEntidadesPadrao);

            int possuiAtributos = 0;

            possuiAtributos += CriarAtributoEntidade(jAtributos,
                                                    jDados, ePadrao, eModelo, "nome", "Razão Social");

            string cnpj = jDados["documento"]["numero"].ToString();
            possuiAtributos += CriarAtributoEntidade(jAtributos,
                                                        cnpj,
                                                        ePadrao, eModelo, "CNPJ");

            if (possuiAtributos > 0)
            {
                AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = eModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHash);

                eEntidade.SetJAtributos(jAtributos);

                return eEntidade;
            }
            else if (novaEntidadeVazia)
                return null;
            else
                return eEntidade;
        }

        /// <summary>
        /// Writes the digits-only CNPJ into both the CNPJ and the Razão Social attributes. Either
        /// write is skipped when that attribute is already present.
        /// </summary>
        private Entidade CriarEntidadePessoaJuridica(string cnpj, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = ItemPadraoServico.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            bool novaEntidadeVazia = false;
            if (eEntidade == null)
            {
                novaEntidadeVazia = true;
                eEntidade = new Entidade(eModelo, App.UsuarioLogado.UsuarioID, eModelo.Icones.First());
            }
            JObject jAtributos = eEntidade.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, ParametrosSetAtributosEntidadesPadrao);

            int possuiAtributos = 0;

            string cnpjFormatado = StringHelper.SomenteNumeros(cnpj);
            possuiAtributos += CriarAtributoEntidade(jAtributos, cnpjFormatado,
                                                    ePadrao, eModelo, "CNPJ");
            possuiAtributos += CriarAtributoEntidade(jAtributos, cnpjFormatado,
                                                    ePadrao, eModelo, "Razão Social");

            if (possuiAtributos > 0)
            {
                AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = eModelo.Nome,
                    AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade)
                };
                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHash);

                eEntidade.SetJAtributos(jAtributos);

                return eEntidade;
            }
            else if (novaEntidadeVazia)
                return null;
            else
                return eEntidade;
        }


        /// <summary>
        /// Adds process details to an existing entity. Each write only fills attributes that are
        /// still absent, and their results are ignored. The entity is always rehashed and returned,
        /// even when nothing changed.
        /// </summary>
        private Entidade ComplementarProcesso(JToken jDados, Entidade eEntidade, string origem)
        {
            // Looks up the interface name "Processo", not "Processo Jurídico". The provider
            // mapping must contain that entry, or the model lookup throws.
            EntidadePadrao ePadrao = ItemPadraoServico.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Processo");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, ParametrosSetAtributosEntidadesPadrao);

            CriarAtributoEntidade(jAtributos,
                                jDados, ePadrao, eModelo, "segredo", "Segredo");

            CriarAtributoEntidade(jAtributos,
                                    jDados, ePadrao, eModelo, "classe", "Classe");

            CriarAtributoEntidade(jAtributos,
                                    jDados, ePadrao, eModelo, "area", "Área");

            CriarAtributoEntidade(jAtributos,
                                jDados, ePadrao, eModelo, "data_distribuicao", "Data Distribuição");

            CriarAtributoEntidade(jAtributos,
                                jDados, ePadrao, eModelo, "orgao_julgador", "Órgão Julgador");

            CriarAtributoEntidade(jAtributos,
                                jDados, ePadrao, eModelo, "valor_causa", "Valor da Causa");

            CriarAtributoEntidade(jAtributos,
                                jDados, ePadrao, eModelo, "last_update_time", "Última Atualização");

            // origem is written under Tribunal Origem through the string overload, so an empty
            // origem writes nothing.
            CriarAtributoEntidade(jAtributos,
                                origem, ePadrao, eModelo, "Tribunal Origem");

            AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = eModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade)
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHash);

            eEntidade.SetJAtributos(jAtributos);

            return eEntidade;
        }

        /// <summary>
        /// Adds a Magistrado attribute from one tipo/valor pair. Both keys must exist, because
        /// their ToString calls have no null guard.
        /// </summary>
        private Entidade ComplementarProcessoMagistrado(JToken jDados, Entidade eEntidade)
        {
            EntidadePadrao ePadrao = ItemPadraoServico.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Processo");
            EntidadeModelo eModelo = ModeloHelper.GetEntidade(App.Modelo, ePadrao.NomeNoCaseboard);

            JObject jAtributos = eEntidade.GetJAtributos();
            AtributoHelper.SetValorAtributo(jAtributos, ParametrosSetAtributosEntidadesPadrao);

            string magistrado = string.Empty;
            // Matches "Juiz" or "Magistrado" ignoring case, so "JUIZ" qualifies. Any other tipo
            // leaves magistrado empty.
            if (jDados["tipo"].ToString().Equals("Juiz", StringComparison.CurrentCultureIgnoreCase) ||
                jDados["tipo"].ToString().Equals("Magistrado", StringComparison.CurrentCultureIgnoreCase))
            {
                magistrado = jDados["valor"].ToString();
            }
            // An empty magistrado makes the string overload return 0 without writing. The rehash
            // below still runs.
            CriarAtributoEntidade(jAtributos,
                                    magistrado, ePadrao, eModelo, "Magistrado");

            AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = eModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade)
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHash);

            eEntidade.SetJAtributos(jAtributos);

            return eEntidade;
        }

        /// <summary>
        /// Builds a link of the mapped type named nome between two entities, copying tipo, polo and
        /// principal from jDados. The discriminator hash comes from the model's flagged attributes.
        /// </summary>
        private Ligacao CriarLigacaoParteProcesso(Entidade eEntidadeA, Entidade eEntidadeB, JToken jDados, string nome)
        {
            LigacaoPadrao ligacaoPadrao = ItemPadraoServico.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);

            LigacaoModelo lModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(lModelo, eEntidadeA, eEntidadeB, App.UsuarioLogado.UsuarioID);
            JObject jAtributos = ligacao.GetJAtributos();

            AtributoHelper.SetValorAtributo(jAtributos, ParametrosSetAtributosLigacaoPadrao);

            CriarAtributoLigacao(jAtributos, jDados, ligacaoPadrao, lModelo, "tipo", "Tipo");
            CriarAtributoLigacao(jAtributos, jDados, ligacaoPadrao, lModelo, "polo", "Polo");
            CriarAtributoLigacao(jAtributos, jDados, ligacaoPadrao, lModelo, "principal", "Principal");

            AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = lModelo.Nome,
                AtributosDiscriminadores = lModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHash);

            ligacao.SetJAtributos(jAtributos);

            ligacao.EntidadeA = eEntidadeA;
            ligacao.EntidadeB = eEntidadeB;

            return ligacao;
        }

        /// <summary>
        /// Builds an unlisted link of the type mapped from nome. nome must exist in
        /// ItemPadraoServico.Ligacoes, or ligacaoPadrao is null and the model lookup throws. jDados
        /// is read only for "Envolvido".
        /// </summary>
        public Ligacao CriarLigacao(Entidade entidadeA, Entidade entidadeB, string nome, JObject jDados = null)
        {
            LigacaoPadrao ligacaoPadrao = ItemPadraoServico.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);

            LigacaoModelo lModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
            Ligacao ligacao = new Ligacao(lModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
            JObject jAtributos = ligacao.GetJAtributos();

            // Envolvido links copy tipo and polo from the envolvido JSON. Their interface name
            // "Pólo" must match the mapping, just as "Polo" must in CriarLigacaoParteProcesso.
            if (nome == "Envolvido")
            {
                CriarAtributoLigacao(jAtributos, jDados, ligacaoPadrao, lModelo, "tipo", "Tipo");
                CriarAtributoLigacao(jAtributos, jDados, ligacaoPadrao, lModelo, "polo", "Pólo");
            }
            else if (nome == "AdvogadoX")
            {
                // AdvogadoX links carry no JSON data. Their Relação attribute is the localized
                // "Advogado" label, and every other link name receives only Origem.
                CriarAtributoLigacao(jAtributos, Lang.Label("Advogado"), ligacaoPadrao, lModelo, "Relação");
            }

            // Origem is written after the specific attributes, and the hash is computed after
            // both.
            AtributoHelper.SetValorAtributo(jAtributos, ParametrosSetAtributosLigacaoPadrao);

            AtributoHelperGetParametros parametrosGetHash = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = lModelo.Nome,
                AtributosDiscriminadores = lModelo.Atributos.Where(atr => atr.Discriminador).ToList()
            };
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetHash);

            ligacao.SetJAtributos(jAtributos);

            ligacao.EntidadeA = entidadeA;
            ligacao.EntidadeB = entidadeB;

            return ligacao;
        }

        /// <summary>
        /// Copies jDados[nomeJson] into the attribute mapped from nomeInterface and returns 1, or
        /// returns 0 when nothing is written. Callers sum these results. The first write wins: an
        /// attribute already in AtributosEspecificos is never replaced here.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeJson,
                                                string nomeInterface, bool formatarCampo = false, string valorConsultado = null)
        {
            // Precondition: nomeInterface must exist in the provider mapping and its
            // NomeNoCaseboard in the model. Otherwise a null dereference throws here, outside the
            // try block.
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] != null) return 0;
            // A missing key, JSON null and an empty string all count as empty, because a null
            // JValue converts to an empty string.
            if (string.IsNullOrEmpty(jDados[nomeJson]?.ToString())) return 0;
            string textoResultado = jDados[nomeJson].ToString();

            // Only case differs between the two branches. When valorConsultado equals the JSON
            // text ignoring case, the caller's spelling is kept; otherwise the JSON text is kept.
            if (valorConsultado != null)
            {
                textoResultado = valorConsultado.Equals(jDados[nomeJson].ToString(), StringComparison.OrdinalIgnoreCase)
                    ? valorConsultado
                    : jDados[nomeJson].ToString();
            }

            AtributoHelperSetParametros parametrosAtributo = new AtributoHelperSetParametros
            {
                AtributoModelo = atributoModelo,
                ValorAtributo = formatarCampo ? textoResultado.Replace(" < ", "\n") : textoResultado,
                MascaraCustomizada = string.Empty,
                GerarHash = false
            };
            // Any exception from SetValorAtributo is swallowed and reported as 0 written
            // attributes.
            try
            {
                AtributoHelper.SetValorAtributo(jAtributos, parametrosAtributo);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Same rules as the JToken overload, applied to a ready string value: an attribute already
        /// present or an empty value returns 0, and a failed write returns 0.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, string jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] != null) return 0;
            if (string.IsNullOrEmpty(jDados)) return 0;

            AtributoHelperSetParametros parametrosAtributo = new AtributoHelperSetParametros
            {
                AtributoModelo = atributoModelo,
                ValorAtributo = jDados,
                MascaraCustomizada = string.Empty,
                GerarHash = false
            };
            try
            {
                AtributoHelper.SetValorAtributo(jAtributos, parametrosAtributo);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Writes one standard attribute looked up by display name. The list is refetched on every
        /// call, and nothing checks whether the attribute already holds a value.
        /// </summary>
        public static int CriarAtributoPadraoEntidade(JObject jAtributos, JToken jDados, string nomeJson, string nomeExibicaoAtributo)
        {
            AtributoModelo atributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == nomeExibicaoAtributo);

            if (string.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
                return 0;

            AtributoHelperSetParametros parametrosAtributo = new AtributoHelperSetParametros
            {
                AtributoModelo = atributoModelo,
                ValorAtributo = jDados[nomeJson].ToString(),
                MascaraCustomizada = string.Empty,
                GerarHash = false
            };
            try
            {
                AtributoHelper.SetValorAtributo(jAtributos, parametrosAtributo);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// String form of CriarAtributoPadraoEntidade. An empty value returns 0, and a failed write
        /// returns 0.
        /// </summary>
        public static int CriarAtributoPadraoEntidade(JObject jAtributos, string jDados, string nomeExibicaoAtributo)
        {
            AtributoModelo atributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == nomeExibicaoAtributo);

            if (string.IsNullOrEmpty(jDados)) return 0;

            AtributoHelperSetParametros parametrosAtributo = new AtributoHelperSetParametros
            {
                AtributoModelo = atributoModelo,
                ValorAtributo = jDados,
                MascaraCustomizada = string.Empty,
                GerarHash = false
            };
            try
            {
                AtributoHelper.SetValorAtributo(jAtributos, parametrosAtributo);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Link counterpart of CriarAtributoEntidade without the queried-value or formatting
        /// options. The mapping preconditions and the first-write-wins rule are the same.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, JToken jDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeJson, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] != null) return 0;
            if (string.IsNullOrEmpty(jDados[nomeJson]?.ToString())) return 0;
            AtributoHelperSetParametros parametrosAtributo = new AtributoHelperSetParametros
            {
                AtributoModelo = atributoModelo,
                ValorAtributo = jDados[nomeJson].ToString(),
                MascaraCustomizada = string.Empty,
                GerarHash = false
            };
            try
            {
                AtributoHelper.SetValorAtributo(jAtributos, parametrosAtributo);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Writes a fixed string value onto a link attribute. Empty values and attributes already
        /// present return 0.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, string valor, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] != null) return 0;
            if (string.IsNullOrEmpty(valor)) return 0;
            AtributoHelperSetParametros parametrosAtributo = new AtributoHelperSetParametros
            {
                AtributoModelo = atributoModelo,
                ValorAtributo = valor,
                MascaraCustomizada = string.Empty,
                GerarHash = false
            };
            try
            {
                AtributoHelper.SetValorAtributo(jAtributos, parametrosAtributo);
            }
            catch
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Returns the localized text for items that a company-and-person query already supplies.
        /// </summary>
        internal static string GetDescricaoDeItemRespostaDaConsulta()
        {
            return Lang.Label("Este_item_esta_disponivel_na_resposta_da_consulta_por_Empresa_e_Pessoa");
        }

        #endregion
    }
}
