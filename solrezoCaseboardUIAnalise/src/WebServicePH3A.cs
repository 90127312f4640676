/*
 * Queries a remote enrichment web service by CPF or CNPJ and turns its JSON reply into Caseboard
 * entities and links. Consultar posts a JSON body to the service and sends a token header, which
 * GetToken supplies by keeping the current token if a probe query succeeds and logging in
 * otherwise. DesserializarPesquisaPessoaFisicaEJuridica walks the reply's Data object and builds
 * entities with CriarEntidade and links with CriarLigacao. Those two methods hand off to per-type
 * Preencher methods that copy JSON fields into attribute objects. Each result is merged into
 * ListaEntidades and ListaLigacoes, and ItensSelecionados decides which sections of the reply are
 * read.
 */
#region Diretivas

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

#endregion

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Service adapter on top of WebServiceEnriquecimento; Token, Chave, ItemPadrao,
    /// ListaEntidades, ListaLigacoes and ItensSelecionados come from the base class.
    /// </summary>
    internal class WebServicePH3A : WebServiceEnriquecimento
    {
        #region Propriedades

        internal override ServicosED Servico => ServicosED.PH3A;
        internal override string UrlBase => "https://api.ph3a.com.br/";
        
        /// <summary>
        /// Set only by the single-argument constructor; the four-argument constructor leaves it at
        /// its default of false.
        /// </summary>
        public bool TokenValido { get; set; }
        
        #endregion

        #region Construtor

        /// <summary>
        /// Marks the token valid only by its presence (non-null, non-empty) after the base
        /// constructor runs; no request is made here.
        /// </summary>
        public WebServicePH3A(CredencialED credencial) : base(credencial) 
        {
            if (!string.IsNullOrEmpty(Token))
                TokenValido = true;
            else
                TokenValido = false;      
        }
        
        /// <summary>
        /// Used for deserialization runs, where the entity and link lists passed in are the ones
        /// that DesserializarPesquisaPessoaFisicaEJuridica adds to.
        /// </summary>
        public WebServicePH3A(CredencialED credencial, SelectedItemED itensSelecionados, List<Entidade> listaEntidades, List<Ligacao> listaLigacoes) : base(credencial, itensSelecionados, listaEntidades, listaLigacoes) { }
       
        #endregion

        #region Metodos Internos

        /// <summary>
        /// Probes the service with a real CPF query that reuses the current Token; any failure in
        /// Consultar (HTTP error, bad JSON, exception) comes back as null and so as false.
        /// </summary>
        internal bool ValidarToken()
        {
            // Passing true for validarToken stops Consultar from calling GetToken, which avoids
            // the loop GetToken → ValidarToken → Consultar → GetToken.
            var jResposta = Consultar("CPF", "04", true);
            if (jResposta == null)
                return false;
            
            return true;
        }
        
        /// <summary>
        /// Builds the endpoint and JSON body from consulta, posts it and returns the parsed reply,
        /// or null on any exception. Any consulta other than CPF, CNPJ or Token posts an empty
        /// object to the base URL with the token header.
        /// </summary>
        internal override JObject Consultar(string consulta, string valor, bool validarToken = false)
        {
            var urlBase = UrlBase;
            var json = new JObject();
            switch (consulta)
            {
                case "CPF":
                case "CNPJ":
                    // For normal lookups the token is refreshed first, so Token is set before the
                    // header is added further down.
                    if (!validarToken) Token = GetToken();
                    urlBase += "/DataBusca/data";
                    json["Document"] = valor;
                    // The service tells the document kind by number: CPF is sent as Type 2, CNPJ
                    // as Type 3.
                    json["Type"] = consulta == "CPF" ? 2 : 3;
                    break;

                // Login posts only the UserName field, filled from Chave, and is the one request
                // sent without a token header.
                case "Token":
                    urlBase += "/DataBusca/api/Account/Login";
                    json["UserName"] = Chave;
                    break;
            }
            
            // Serialized once here so the byte count and the written body below come from the same
            // text.
            string jsonContent = json.ToString();           
            try
            {
                // Configura WebRequest
                HttpWebRequest httpWebRequest = WebRequest.CreateHttp(urlBase);
                // Every query is a POST with a JSON body; the token header is added next for every
                // consulta except Token.
                httpWebRequest.Method = "POST";
                if (consulta != "Token")
                    httpWebRequest.Headers.Add("token", Token);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1)";
                
                // Configurações de proxy
                if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
                {
                    // Manual proxy built from the configured address, port and credentials.
                    WebProxy wb = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
                    wb.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);;
                    httpWebRequest.Proxy = wb;
                }
                // Checked after the manual block, so if both settings are on, the system proxy
                // replaces the manual one.
                if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
                {
                    IWebProxy wb = WebRequest.GetSystemWebProxy();
                    wb.Credentials = CredentialCache.DefaultCredentials;
                    httpWebRequest.Proxy = wb;
                }
                
                // ContentLength must be the UTF-8 byte count rather than the string length,
                // because accented names take more than one byte each.
                byte[] byteArray = Encoding.UTF8.GetBytes(jsonContent);
                httpWebRequest.ContentLength = byteArray.Length;
                // The request body must be written and its stream closed before GetResponse,
                // otherwise the request is not sent.
                using (var newStream = httpWebRequest.GetRequestStream()) 
                {
                    newStream.Write(byteArray, 0, byteArray.Length);
                    newStream.Close();
                }
                
                // A non-success HTTP status makes GetResponse throw, which the catch below turns
                // into null.
                using(var httpResponse = httpWebRequest.GetResponse())
                {                              
                    Stream dataStream = httpResponse.GetResponseStream();
                    string response = new StreamReader(dataStream).ReadToEnd();
                    dataStream.Close();
                    httpResponse.Close();
                    // JObject.Parse throws on a reply that is not a JSON object (for example an
                    // array or plain text), and that also ends in null.
                    JObject jResposta = JObject.Parse(response);
                    if (jResposta == null) return null;
                    
                    return jResposta;
                }
            }  
            catch (Exception ex)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Returns the current Token if a probe query with it succeeds; otherwise logs in and
        /// returns the token from the login reply.
        /// </summary>
        private string GetToken()
        {
            if(ValidarToken())
                return Token;

            // The login result is used only as a return value; GetToken's caller (Consultar)
            // stores it in Token.
            var jResposta = Consultar("Token", null);
            
            // A failed login (null reply) or a reply without "data" raises a localized exception,
            // which Consultar's catch then turns into a null result.
            if (jResposta?["data"] == null)
                throw new Exception(Lang.Message("Erro_ao_resgatar_token_de_consulta"));

            // Reads data.Token from the login reply, e.g. {"data":{"Token":"…"}} yields that inner
            // string.
            return ((jResposta["data"] as JObject)["Token"]).ToString();
        }
        // Pessoa ou Empresa
        internal void DesserializarPesquisaPessoaFisicaEJuridica(JObject jResposta, string pessoaConsulta)
        {
            // Nothing is added when the query failed or the reply has no Data object.
            if (jResposta == null) return;
            
            var jResultadosPorEntidade = jResposta["Data"] as JObject;
            
            if (jResultadosPorEntidade == null) return;

            // The queried person or company is the hub every link below starts from or points to;
            // pessoaConsulta tells whether to build it as a person or a company.
            Entidade entidade = CriarEntidade(jResultadosPorEntidade, pessoaConsulta);

            // AdicionarEntidadeNaLista returns the entity to use from here on, which may be one
            // already in the list, so links attach to that instance.
            entidade = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, entidade, Servico.ToString());

            // Partners, employers and correlated companies are read only when companies were
            // requested.
            if (ItensSelecionados.Empresa)
            {
                // Lista de sócios
                if (jResultadosPorEntidade["PartnerShips"] != null)
                {
                    foreach (JObject jSocio in jResultadosPorEntidade["PartnerShips"])
                    {
                        // For a CPF query this becomes a new company entity; for a CNPJ query it
                        // is the queried company itself.
                        Entidade empresaDaRelacao;

                        // Pesquisa por CPF
                        if (pessoaConsulta == "Pessoa Física")
                        {
                            // Cria entidade empresa
                            empresaDaRelacao = CriarEntidade(jSocio, "Pessoa Jurídica");
                            // CriarEntidade returns null when no attribute could be filled, so
                            // empty partnership records are skipped.
                            if (empresaDaRelacao == null) continue;
                            
                            empresaDaRelacao = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, empresaDaRelacao, Servico.ToString());
                            Ligacao ligacaoSocio = CriarLigacao(jSocio, entidade, empresaDaRelacao, "Sócio");
                            
                            // Skips a link whose two ends share a discriminator hash, so an entity
                            // is not linked to itself.
                            if (ligacaoSocio.EntidadeA.HashDiscriminadores == ligacaoSocio.EntidadeB.HashDiscriminadores) continue;
                            
                            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacaoSocio);
                        }
                        // Pesquisa por CNPJ
                        else
                        {
                            // With a CNPJ query the partners below are linked straight to the
                            // queried company.
                            empresaDaRelacao = entidade;
                        }

                        // Sócios da empresa
                        if (jSocio["Partners"] != null && ItensSelecionados.Pessoa)
                        {
                            // Each partner becomes a person linked to the company as "Sócio", and
                            // only when people were also requested.
                            foreach (JObject jSocioDaEmpresa in jSocio["Partners"])
                            {
                                // Cria entidade pessoa
                                Entidade pessoaDaRelacao = CriarEntidade(jSocioDaEmpresa, "Pessoa Física");
                                if (pessoaDaRelacao == null) continue;
                                
                                pessoaDaRelacao = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, pessoaDaRelacao, Servico.ToString());
                                Ligacao ligacaoSocio = CriarLigacao(jSocioDaEmpresa, pessoaDaRelacao, empresaDaRelacao, "Sócio");

                                LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacaoSocio);
                            }
                        }
                    }
                }
                
                // Funcionários vinculados
                // Pesquisa por CPF
                if (jResultadosPorEntidade["ProfessionalData"] != null)
                {
                    // Each employment record becomes a company linked from the queried entity with
                    // the "Funcionário" link; this runs for either query kind whenever
                    // ProfessionalData is present.
                    foreach (JObject jFuncionario in jResultadosPorEntidade["ProfessionalData"])
                    {
                        // Cria entidade empresa
                        Entidade empresaDaRelacao = CriarEntidade(jFuncionario, "Pessoa Jurídica");
                        if (empresaDaRelacao == null) continue;
                        
                        empresaDaRelacao = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, empresaDaRelacao, Servico.ToString());
                        Ligacao ligacaoFuncionario = CriarLigacao(jFuncionario, entidade, empresaDaRelacao, "Funcionário");
                        
                        LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacaoFuncionario);
                    }
                }
                
                // Empresas correlatas vinculadas e seus sócios
                if (jResultadosPorEntidade["CorrelatedCompanies"] != null)
                {
                    foreach (JObject jEmpresa in jResultadosPorEntidade["CorrelatedCompanies"])
                    {
                        // Same pattern as PartnerShips: a new company for a CPF query, the queried
                        // company for a CNPJ query.
                        Entidade empresaDaRelacao;

                        // Pesquisa por CPF
                        if (pessoaConsulta == "Pessoa Física")
                        {
                            // Cria entidade empresa
                            empresaDaRelacao = CriarEntidade(jEmpresa, "Pessoa Jurídica");
                            if (empresaDaRelacao == null) continue;

                            empresaDaRelacao = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, empresaDaRelacao, Servico.ToString());
                            Ligacao ligacaoEmpresa = CriarLigacao(jEmpresa, entidade, empresaDaRelacao, "Sócio");

                            // Same self-link guard as for PartnerShips.
                            if (ligacaoEmpresa.EntidadeA.HashDiscriminadores == ligacaoEmpresa.EntidadeB.HashDiscriminadores) continue;
                            
                            LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacaoEmpresa);
                        }
                        // Pesquisa por CNPJ
                        else
                        {
                            empresaDaRelacao = entidade;
                        }

                        // Lista de sócios na empresa correlata
                        if (jEmpresa["Partners"] != null && ItensSelecionados.Pessoa)
                        {
                            // Partners of the correlated company are linked to it (not to the
                            // queried entity) as "Sócio".
                            foreach (JObject jSocio in jEmpresa["Partners"])
                            {
                                Entidade socioDaRelacao = CriarEntidade(jSocio, "Pessoa Física");
                                if (socioDaRelacao == null) continue;
                                
                                socioDaRelacao = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, socioDaRelacao, Servico.ToString());
                                Ligacao ligacaoSocio = CriarLigacao(jSocio, socioDaRelacao, empresaDaRelacao, "Sócio");

                                LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacaoSocio);
                            }
                        }
                    }
                }
            }
            
            // Lista de relacionados
            if (ItensSelecionados.Pessoa && jResultadosPorEntidade["Relateds"] != null)
            {
                // Related people hang off the queried entity; the link kind depends on the query
                // type, chosen below.
                foreach (JObject jRelacionados in jResultadosPorEntidade["Relateds"])
                {
                    // Cria entidade pessoa    
                    Entidade pessoaDaRelacao = CriarEntidade(jRelacionados, "Pessoa Física");
                    if (pessoaDaRelacao == null) continue;
                    
                    pessoaDaRelacao = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, pessoaDaRelacao, Servico.ToString());
                    // A company query links its related people as "Funcionário"; a person query
                    // uses "Relacionamento", which also fills the "Relação" attribute from the
                    // record's Type.
                    string interfaceLigacao = pessoaConsulta == "Pessoa Jurídica" ? "Funcionário" : "Relacionamento";
                    Ligacao ligacaoRelacionado = CriarLigacao(jRelacionados, entidade, pessoaDaRelacao, interfaceLigacao);
                    LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacaoRelacionado);
                }
            }

            // Lista de telefones 
            if (ItensSelecionados.Telefone && jResultadosPorEntidade["Phones"] != null)
            {
                // Each phone is linked from the queried entity as "Usuário/Proprietário".
                foreach (JObject jTelefone in jResultadosPorEntidade["Phones"])
                {
                    Entidade telefone = CriarEntidade(jTelefone, "Telefone");
                    if (telefone == null) continue;
                    
                    telefone = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, telefone, Servico.ToString());
                    Ligacao ligacao = CriarLigacao(jTelefone, entidade, telefone, "Usuário/Proprietário");
                    LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacao);
                }
            }

            // Lista de e-mails 
            if (ItensSelecionados.Email && jResultadosPorEntidade["Emails"] != null)
            {
                // Each e-mail is linked from the queried entity as "Usuário/Proprietário".
                foreach (JObject jEmail in jResultadosPorEntidade["Emails"])
                {
                    Entidade email = CriarEntidade(jEmail, "E-mail");
                    if (email == null) continue;
                    
                    email = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, email, Servico.ToString());
                    Ligacao ligacao = CriarLigacao(jEmail, entidade, email, "Usuário/Proprietário");
                    LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacao);
                }
            }

            // Lista de endereços
            if (ItensSelecionados.Endereco && jResultadosPorEntidade["Addresses"] != null)
            {
                // Each address is linked from the queried entity with the "EnderecoX" link.
                foreach (JObject jEndereco in jResultadosPorEntidade["Addresses"])
                {
                    Entidade endereco = CriarEntidade(jEndereco, "Endereço");
                    if (endereco == null) continue;
                    
                    endereco = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, endereco, Servico.ToString());
                    Ligacao ligacao = CriarLigacao(jEndereco, entidade, endereco, "EnderecoX");
                    LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacao);
                }
            }
            
            // Situação na receita
            if (ItensSelecionados.SituacaoReceita)
            {
                // FiscalSituation is a single object rather than an array, so at most one status
                // entity is created.
                var jSituacaoReceita = jResultadosPorEntidade["FiscalSituation"] as JObject;
                if (jSituacaoReceita != null)
                {
                    Entidade situacao = CriarEntidade(jSituacaoReceita, "Situação na Receita");
                    if (situacao != null)
                    {
                        situacao = EntidadeHelper.AdicionarEntidadeNaLista(ListaEntidades, situacao, Servico.ToString());
                        Ligacao ligacao = CriarLigacao(jSituacaoReceita, entidade, situacao, "Situação na Receita");
                        LigacaoHelper.AdicionarLigacaoNaListaDeLigacoes(ListaLigacoes, ligacao);
                    }
                }
            }
        }
        
        #endregion
        
        #region Metodos Privados - Cria as entidades/ligações        
        
        /// <summary>
        /// Builds a link of the kind whose interface name is nomeInterface, fills its specific
        /// attributes from jDados, then stores the discriminator hash.
        /// </summary>
        private Ligacao CriarLigacao(JObject jDados, Entidade entidadeA, Entidade entidadeB, string nomeInterface)
        {
            // The interface name is matched against ItemPadrao's link list and then resolved to
            // the model link through NomeNoCaseboard.
            LigacaoPadrao ligacaoPadrao = ItemPadrao.Ligacoes.FirstOrDefault(lig => lig.NomeNaInterface == nomeInterface);
            LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);
            
            Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado?.UsuarioIDCriacao);
            
            var jAtributos = ligacao.GetJAtributos();
            
            // Attributes are filled before the hash is set, so the hash is computed from the
            // filled attributes.
            PreencherAtributosDaLigacao(jAtributos, jDados, ligacaoPadrao, ligacaoModelo);

            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true, NomeObjeto = ligacaoModelo.Nome, AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(ligacao)
            };

            // The hash is written into jAtributos and only then committed to the link with
            // SetJAtributos.
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);

            ligacao.SetJAtributos(jAtributos);
            
            return ligacao;
        }

        /// <summary>
        /// Returns null when the model has no such entity or when no attribute was filled; callers
        /// rely on this to skip empty records.
        /// </summary>
        private Entidade CriarEntidade(JObject jResposta, string nomeInterface)
        {
            EntidadePadrao entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == nomeInterface);
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

            // If the current App.Modelo lacks the entity type, the record is dropped rather than
            // raising an error.
            if (entidadeModelo == null)
                return null;
            
            // The first icon of the model is used as the entity's icon.
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones[0]);
            
            var jAtributos = entidade.GetJAtributos();

            // The count covers only the attributes the Preencher methods report, not latitude or
            // longitude, so an address with only coordinates is still discarded.
            if (PreencherAtributosDaEntidade(jAtributos, jResposta, entidadePadrao, entidadeModelo) < 1)
                return null;

            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros
            {
                RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };

            AtributoHelper.SetHashDiscriminadores(jAtributos, parametros);
            
            // Origem is written after the hash is computed and then committed together with the
            // other attributes.
            PreencherOrigem(jAtributos, Servico.ToString());
            
            entidade.SetJAtributos(jAtributos);
            
            return entidade;
        }

        /// <summary>
        /// Appends the service to an existing Origem or sets it when empty. Example: "Manual"
        /// becomes "Manual, " followed by the service name, and a value that already contains it is
        /// left unchanged.
        /// </summary>
        private void PreencherOrigem(JObject jAtributos, string origemDados)
        {
            if (!string.IsNullOrEmpty(jAtributos["AtributosPadrao"]["Origem"]?.ToString()))
            {
                string valorDaOrigem = jAtributos["AtributosPadrao"]["Origem"].ToString();
                // The check is a substring match against the service name, not an exact comparison
                // with each listed origin.
                if (!valorDaOrigem.Contains(Servico.ToString()))
                    jAtributos["AtributosPadrao"]["Origem"] = valorDaOrigem += $", {Servico}";
            }
            else
            {
                jAtributos["AtributosPadrao"]["Origem"] = origemDados;
            }
        }

        /// <summary>
        /// Returns how many attributes were created, which CriarEntidade uses to decide whether to
        /// keep the entity.
        /// </summary>
        private int PreencherAtributosPessoaFisica(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int criados = 0;

            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Name", "Nome");
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "BirthDate", "Data de Nascimento");
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Age", "Idade");
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Document", "CPF");
            
            // Convert.ToInt32 on a missing field (null token) yields 0, so absent Gender or Zodiac
            // values are mapped as code 0.
            criados += CriarAtributoEntidade(jAtributos, MapaDeRespostaPH3A.GetGenero(Convert.ToInt32(jDados["Gender"])), entidadePadrao, entidadeModelo, "Sexo");
            criados += CriarAtributoEntidade(jAtributos, MapaDeRespostaPH3A.GetSigno(Convert.ToInt32(jDados["Zodiac"])), entidadePadrao, entidadeModelo, "Signo");
            
            // Nationality, marital status, education and parents' names live in the nested Person
            // object; without it only the top-level fields count.
            var jOutrosDados = jDados["Person"] as JObject;
            if (jOutrosDados == null) return criados;
            
            criados += CriarAtributoEntidade(jAtributos, MapaDeRespostaPH3A.GetNacionalidade(Convert.ToInt32(jOutrosDados["Nationality"])), entidadePadrao, entidadeModelo, "Nacionalidade");
            criados += CriarAtributoEntidade(jAtributos, MapaDeRespostaPH3A.GetEstadoCivil(Convert.ToInt32(jOutrosDados["MaritalStatus"])), entidadePadrao, entidadeModelo, "Estado Civil");
            criados += CriarAtributoEntidade(jAtributos, MapaDeRespostaPH3A.GetEscolaridade(Convert.ToInt32(jOutrosDados["EducationLevel"])), entidadePadrao, entidadeModelo, "Escolaridade");
            criados += CriarAtributoEntidade(jOutrosDados, jAtributos, entidadePadrao, entidadeModelo, "MotherName", "Nome da Mãe");
            criados += CriarAtributoEntidade(jOutrosDados, jAtributos, entidadePadrao, entidadeModelo, "FatherName", "Nome do Pai");            
            
            return criados;
        }

        /// <summary>
        /// Partner, employer and correlated-company records share this method, so the legal name
        /// may come from several fields.
        /// </summary>
        private int PreencherAtributosPessoaJuridica(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int criados = 0;

            // When NameBrasil is absent, Name is taken as the legal name; when present, NameBrasil
            // is the legal name and Name the trade name.
            if (jDados["NameBrasil"] == null)
            {
                criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Name", "Razão Social");
            }
            else
            {
                criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "NameBrasil", "Razão Social");
                criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Name", "Nome Fantasia");
            }
            
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "BirthDate", "Data de Entrada");
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Document", "CNPJ");
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Size", "Porte");
            
            // The Gender code is mapped through GetGenero and stored as "Natureza".
            criados += CriarAtributoEntidade(jAtributos, MapaDeRespostaPH3A.GetGenero(Convert.ToInt32(jDados["Gender"])), entidadePadrao, entidadeModelo, "Natureza");
            
            // The nested Company object adds business size and legal nature; without it only the
            // top-level fields count.
            var jOutrosDados = jDados["Company"] as JObject;
            if (jOutrosDados == null) return criados;

            // The Company name is offered as "Razão Social" only when present; whether it replaces
            // an earlier value depends on CriarAtributoEntidade.
            if (jOutrosDados["Name"] != null)
                criados += CriarAtributoEntidade(jOutrosDados, jAtributos, entidadePadrao, entidadeModelo, "Name", "Razão Social");

            criados += CriarAtributoEntidade(jAtributos, MapaDeRespostaPH3A.GetPorteEmpresa(Convert.ToInt32(jOutrosDados["BusinessSize"])), entidadePadrao, entidadeModelo, "Porte");
            criados += CriarAtributoEntidade(jOutrosDados, jAtributos, entidadePadrao, entidadeModelo, "LegalNature", "Natureza");

            return criados;
        }

        /// <summary>
        /// Phones are keyed by area code and number joined into one string, plus carrier and
        /// mobile/WhatsApp flags.
        /// </summary>
        private int PreencherAtributosTelefone(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int criados = 0;
            // No separator is added: AreaCode 11 and Number 912345678 give "11912345678"; a
            // missing part adds nothing.
            string numero = $"{jDados["AreaCode"]}{jDados["Number"]}";
            
            criados += CriarAtributoEntidade(jAtributos, numero, entidadePadrao, entidadeModelo, "Número");
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Operator", "Operadora");
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "IsMobile", "Celular");
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "IsWhatsapp", "WhatsApp");
            
            return criados;
        }

        private int PreencherAtributosEmail(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int criados = 0;
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Email", "Email");
            return criados;
        }
        
        /// <summary>
        /// Copies seven address fields by name; coordinates are set separately and are not counted.
        /// </summary>
        private int PreencherAtributosEndereco(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int criados = 0;
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Street", "Logradouro");            
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Number", "Número");            
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "District", "Bairro");
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "ZipCode", "CEP");
            
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "City", "Cidade");            
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Type", "Tipo");
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "State", "UF");
            
            // Preenche a latitude e longitude
            PreencherLatitudeLongitude(jAtributos, jDados, entidadeModelo.Nome);
            
            return criados;
        }

        /// <summary>
        /// Writes Latitude and Longitude as standard entity attributes with no hash, taken from
        /// Geolocation.Lat and Geolocation.Long.
        /// </summary>
        private void PreencherLatitudeLongitude(JObject jAtributos, JToken jDados, string nomeObjeto)
        {
            // Records without a Geolocation object keep no coordinates.
            var jGeolocation = jDados["Geolocation"] as JObject;
            if (jGeolocation == null) return;
            
            // The Latitude model is found by display name among the standard entity attributes
            // rather than in the entity's model.
            AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
            {
                AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.NomeExibicao == "Latitude"),
                GerarHash = false, NomeObjeto = nomeObjeto, MascaraCustomizada = "", ValorAtributo = jGeolocation["Lat"].ToString()
            };

            AtributoHelper.SetValorAtributo(jAtributos, parametros);
            
            parametros = new AtributoHelperSetParametros
            {
                AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.NomeExibicao == "Longitude"),
                GerarHash = false, NomeObjeto = nomeObjeto, MascaraCustomizada = "", ValorAtributo = jGeolocation["Long"].ToString()
            };
            
            AtributoHelper.SetValorAtributo(jAtributos, parametros);
        }
        
        /// <summary>
        /// Only the Description counts; coordinates, if any, are added but do not keep an otherwise
        /// empty status entity.
        /// </summary>
        private int PreencherAtributosSituacaoNaReceita(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int criados = 0;
            criados += CriarAtributoEntidade(jDados, jAtributos, entidadePadrao, entidadeModelo, "Description", "Descrição");
            
            // Preenche a latitude e longitude
            PreencherLatitudeLongitude(jAtributos, jDados, entidadeModelo.Nome);
            
            // Returns 0 when Description is empty, which makes CriarEntidade discard the status
            // entity.
            return criados;
        }

        #endregion
        
        #region Metodos Privados - Preenche atributos da entidade/ligação        
        
        /// <summary>
        /// Dispatches on the interface name that CriarEntidade looked up; an unknown name returns
        /// 0, so CriarEntidade returns null.
        /// </summary>
        private int PreencherAtributosDaEntidade(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo)
        {
            int criados = 0;
            
            switch (entidadePadrao.NomeNaInterface)
            {
                case "Pessoa Física":                                                       
                    criados += PreencherAtributosPessoaFisica(jAtributos, jDados, entidadePadrao, entidadeModelo);
                    break;

                case "Pessoa Jurídica":                                                                               
                    criados += PreencherAtributosPessoaJuridica(jAtributos, jDados, entidadePadrao, entidadeModelo);
                    break;
                
                case "Telefone":                                                                               
                    criados += PreencherAtributosTelefone(jAtributos, jDados, entidadePadrao, entidadeModelo);
                    break;
                
                case "E-mail":                                                      
                    criados = PreencherAtributosEmail(jAtributos, jDados, entidadePadrao, entidadeModelo);
                    break;
                
                case "Endereço":
                    criados = PreencherAtributosEndereco(jAtributos, jDados, entidadePadrao, entidadeModelo);
                    break;
                
                case "Situação na Receita":
                    criados = PreencherAtributosSituacaoNaReceita(jAtributos, jDados, entidadePadrao, entidadeModelo);
                    break;
            }
            
            return criados;
        }
        
        /// <summary>
        /// Only "Sócio", "Situação na Receita" and "Relacionamento" links get specific attributes;
        /// other kinds such as "Funcionário" keep none, and the count is not used by CriarLigacao.
        /// </summary>
        private int PreencherAtributosDaLigacao(JObject jAtributos, JObject jDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo)
        {
            int criados = 0;
            
            switch (ligacaoPadrao.NomeNaInterface)
            {          
                case "Sócio":                                                       
                    criados += PreencherAtributosSocio(jAtributos, jDados, ligacaoPadrao, ligacaoModelo);
                    break;  
                
                case "Situação na Receita":                                                       
                    criados += PreencherAtributosLigacaoSituacaoNaReceita(jAtributos, jDados, ligacaoPadrao, ligacaoModelo);
                    break;
                
                case "Relacionamento":
                    criados += PreencherAtributosLigacaoRelacionamento(jAtributos, jDados, ligacaoPadrao, ligacaoModelo);
                    break;
            }
            
            return criados;
        }

        private int PreencherAtributosLigacaoRelacionamento(JObject jAtributos, JObject jDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo)
        {
            int criados = 0;
            // Missing Type converts to 0 before being mapped to a relation name.
            criados += ObjetoHelper.CriarAtributoLigacao(jAtributos, MapaDeRespostaPH3A.GetRelacao(Convert.ToInt32(jDados["Type"])), ligacaoPadrao, ligacaoModelo, "Relação") ? 1 : 0;
            return criados;
        }

        /// <summary>
        /// Copies the check code and check date from the FiscalSituation object onto the link.
        /// </summary>
        private int PreencherAtributosLigacaoSituacaoNaReceita(JObject jAtributos, JObject jDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo)
        {
            int criados = 0;
            criados += CriarAtributoLigacao(jDados, jAtributos, ligacaoPadrao, ligacaoModelo, "CheckCode", "Código de Verificação");
            criados += CriarAtributoLigacao(jDados, jAtributos, ligacaoPadrao, ligacaoModelo, "CheckDate", "Data de Verificação");
            return criados;
        }

        private int PreencherAtributosSocio(JObject jAtributos, JObject jDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo)
        {
            int criados = 0;
            // An absent RelationType is treated as 0, matching what Convert.ToInt32 would give for
            // a null token.
            int tipoSocio = jDados["RelationType"] == null ? 0 : Convert.ToInt32(jDados["RelationType"]);
            criados += ObjetoHelper.CriarAtributoLigacao(jAtributos, MapaDeRespostaPH3A.GetRelacaoSocios(tipoSocio), ligacaoPadrao, ligacaoModelo, "Relação") ? 1 : 0;
            return criados;
        }
        
        /// <summary>
        /// Copies jDados[nomeJson] into the link attribute whose interface name is nomeInterface;
        /// returns 1 if a value was written, else 0.
        /// </summary>
        public static int CriarAtributoLigacao(JToken jDados, JObject jAtributos, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeJson, string nomeInterface)
        {
            // Two-step lookup: the interface name gives the standard attribute, whose
            // NomeNoCaseboard then selects the model attribute.
            var atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            var atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

            // An attribute already present in AtributosEspecificos is left alone, so the first
            // value written wins and later calls return 0.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                // Missing or empty JSON values write nothing. Example: CheckCode "ABC" is stored
                // and returns 1, while an empty CheckCode returns 0.
                if (!string.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
                {
                    AtributoHelperSetParametros parametros = new AtributoHelperSetParametros
                    {
                        AtributoModelo = atributoModelo, ValorAtributo = jDados[nomeJson].ToString(), MascaraCustomizada = "", GerarHash = false
                    };

                    AtributoHelper.SetValorAtributo(jAtributos, parametros);

                    return 1;
                }
            }

            return 0;
        }
        
        #endregion
    }
}
