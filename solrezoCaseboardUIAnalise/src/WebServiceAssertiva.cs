/*
 * Fetches person, company, phone, email and vehicle records from a remote REST lookup service and
 * turns each JSON answer into model entities and links added to caller-owned lists. Consultas
 * first obtains a bearer token through GetTokenConsulta, then sends a GET and parses the body. A
 * Desserializar method then maps that answer through the Criar builders and the CriarLigacao
 * variants. Entities are merged into ListaEntidades by discriminator hash and links are
 * deduplicated into ListaLigacoes. The flags in ItensSelecionados decide which parts are mapped
 * and whether chained second queries run. Only the four-argument constructor loads the mapping and
 * origin parameters the builders need.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
	public class WebServiceAssertiva
	{
		#region Atributos da Classe

		/// <summary>
		/// Its ToString value is used in three ways: to pick this provider's entry in
		/// App.Modelo.ItensPadrao, as the value written into the Origem default attribute of every
		/// entity and link built here, and as the text appended to an existing entity's Origem list
		/// during a merge.
		/// </summary>
		const ServicosED Servico = ServicosED.Assertiva;

		/// <summary>
		/// Prefix to which Consultas appends each endpoint path and query string; GetTokenConsulta
		/// does not use it and builds its token address from its own literal.
		/// </summary>
		private const string UrlBase = "https://api.assertivasolucoes.com.br/";

		/// <summary>
		/// Mapping of interface names to model names for this provider, read by every Criar builder
		/// and CriarLigacao variant. Only the four-argument constructor assigns it, so an instance
		/// built from the credential alone is limited to Consultas and ValidaChave.
		/// </summary>
		private ItemPadrao itemPadrao;

		/// <summary>
		/// Flags chosen by the user; each Desserializar method reads them to decide which parts of
		/// an answer become entities and whether a chained second query is sent.
		/// </summary>
		public SelectedItemED ItensSelecionados { get; set; }

		/// <summary>
		/// Caller-owned list that AdicionarEntidadeNaListaDeEntidades either appends to or merges
		/// into; it is changed in place and never replaced here.
		/// </summary>
		public List<Entidade> ListaEntidades { get; set; }

		/// <summary>
		/// Caller-owned list of links; AdicionarLigacaoNaListaDeLigacoes appends to it only when no
		/// equivalent link is already present.
		/// </summary>
		public List<Ligacao> ListaLigacoes { get; set; }

		/// <summary>
		/// Default entity attribute models; the constructor reads only the one named Origem from
		/// this list.
		/// </summary>
		private List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade();

		/// <summary>
		/// Default link attribute models, likewise searched only for Origem.
		/// </summary>
		private List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao();

		/// <summary>
		/// Preset write of Servico into the Origem attribute. It is applied to each entity a
		/// builder creates or extends, before the builder's own fields are counted.
		/// </summary>
		private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }

		/// <summary>
		/// Same preset for links, applied by each CriarLigacao variant.
		/// </summary>
		private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }

		/// <summary>
		/// Starts as credencial.Chave, but every Consultas call overwrites it with a newly
		/// requested access token before building the Authorization header.
		/// </summary>
		private string Token { get; set; }

		/// <summary>
		/// Client identifier sent in the Basic authorization header of the token request, joined to
		/// Senha by a colon.
		/// </summary>
		private string Usuario { get; set; }

		/// <summary>
		/// Secret paired with Usuario in the token request; it is not sent on the lookup calls
		/// themselves.
		/// </summary>
		private string Senha { get; set; }

		/// <summary>
		/// Set only by the credential-only constructor, from whether Chave is non-empty. No network
		/// check backs it, and ValidaChave does not update it.
		/// </summary>
		public bool TokenValido { get; set; }

		#endregion
		#region Construtores

		/// <summary>
		/// Lightweight form for checking credentials. It copies the three credential values and
		/// derives TokenValido, leaving itemPadrao, the lists and the origin parameters unset.
		/// </summary>
		public WebServiceAssertiva(CredencialED credencial)
		{
			this.Token = credencial.Chave;
			this.Usuario = credencial.Usuario;
			this.Senha = credencial.Senha;
			// An empty or null Chave gives false and any other text gives true; the value is never
			// tested against the server here.
			if (!String.IsNullOrEmpty(this.Token))
			{
				this.TokenValido = true;
			}
			else
			{
				this.TokenValido = false;
			}
		}

		/// <summary>
		/// Full form used before deserializing. Besides the credentials, it loads this provider's
		/// mapping and stores the selection flags and the two lists the Desserializar methods write
		/// into.
		/// </summary>
		public WebServiceAssertiva(CredencialED credencial, SelectedItemED itensSelecionados, List<Entidade> listaEntidades, List<Ligacao> listaLigacoes)
		{
			this.Token = credencial.Chave;
			this.Usuario = credencial.Usuario;
			this.Senha = credencial.Senha;
			// Picks the first ItensPadrao entry whose Provedor equals Servico's name. If none
			// matches, itemPadrao stays null and the builders and link methods cannot complete
			// their first lookup.
			this.itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == Servico.ToString());
			this.ItensSelecionados = itensSelecionados;
			this.ListaEntidades = listaEntidades;
			this.ListaLigacoes = listaLigacoes;
			// Origin parameters write Servico's name into the default Origem attribute with no
			// hash and no custom mask, so every entity carries the provider as its source.
			this.parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros() { ValorAtributo = Servico.ToString(), GerarHash = false, MascaraCustomizada = "", AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem") };
			// The link counterpart, resolved from the default link attributes.
			this.parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros() { ValorAtributo = Servico.ToString(), GerarHash = false, MascaraCustomizada = "", AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem") };
		}

		#endregion
		#region Métodos de WebService Usados no Caseboard

		/// <summary>
		/// Sends one lookup and returns the parsed JSON object, or null for most HTTP failures.
		/// consulta picks the endpoint and valor is concatenated verbatim into the query string.
		/// protocolo is used only by PessoasRelacionadas and the three vehicle sub-queries, which
		/// take it from an earlier answer's cabecalho. A WebException whose message contains 403 is
		/// rethrown as a plain Exception carrying the same message.
		/// </summary>
		public JObject Consultas(string consulta, string valor, string protocolo = "")
		{
			// A new token is requested on every call, so each lookup costs two HTTP round trips.
			// This call sits outside the try, so a failing token request throws to the caller
			// instead of yielding null.
			this.Token = GetTokenConsulta();
			string url = UrlBase;
			string json = string.Empty;

			// Labels are compared case-sensitively and mix styles: cpf and cnpj are lowercase, the
			// rest are capitalized. An unmatched label adds nothing, so the request then goes to
			// UrlBase itself.
			switch (consulta)
			{
				case "cpf":
					// Example: consulta "cpf" with valor "12345678901" yields UrlBase +
					// "localize/v3/cpf?cpf=12345678901&idFinalidade=1".
					url += "localize/v3/cpf?cpf=" + valor + "&idFinalidade=1";
					break;
				case "cnpj":
                    url += "localize/v3/cnpj?idFinalidade=1&cnpj=" + valor;
                    break;
				case "Telefone":
					url += "localize/v3/telefone?idFinalidade=1&telefone=" + valor;
					break;
				case "Email":
					url += "localize/v3/email?idFinalidade=1&email=" + valor;
					break;
				case "PessoasRelacionadas":
					// Chained query used by the person flows. It reuses the first answer's
					// protocolo and also asks for the mother's record through retornarMae=true.
					url += $"localize/v3/pessoas-de-referencia?idFinalidade=1&cpf={valor}&protocolo={protocolo}&retornarMae=true";
					break;
				case "Placa":
					// Placa and Chassi share the same vehicle endpoint and differ only in the tipo
					// parameter.
					url += "veiculos/v3/consulta-base?idFinalidade=2&tipo=placa&documento=" + valor;
					break;
				case "Chassi":
					url += "veiculos/v3/consulta-base?idFinalidade=2&tipo=chassi&documento=" + valor;
					break;
				case "Sinistro":
					// Sinistro, Leilao and VeiculoComplementar all send tipo=placa, so valor must
					// be a plate. Each adds a consulta module name plus the protocolo from the
					// base vehicle answer.
					url += "veiculos/v3/consulta-base?idFinalidade=2&tipo=placa&documento=" + valor + "&consulta=indiciosinistro"+"&protocolo=" + protocolo;
					break;
				case "Leilao":
					url += "veiculos/v3/consulta-base?idFinalidade=2&tipo=placa&documento=" + valor + "&consulta=historicoleilao"+"&protocolo=" + protocolo;
					break;
				case "VeiculoComplementar":
					url += "veiculos/v3/consulta-base?idFinalidade=2&tipo=placa&documento=" + valor + "&consulta=binestadual" + "&protocolo=" + protocolo;
					break;
			}


			try
			{
				HttpWebRequest request = WebRequest.CreateHttp(url);

				request.Method = "GET";
                // Bearer header built from the token fetched at the top of the method.
                request.Headers.Add("Authorization", "Bearer " + Token);
				request.ContentType = "application/json";
				request.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1)";

				// A manual proxy uses the configured address, port and credentials. If automatic
				// detection is also switched on, the block below runs afterwards and its system
				// proxy replaces this one.
				if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
				{
					var proxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
					proxy.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
					request.Proxy = proxy;
				}

				if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
				{
					// The system proxy settings are used, supplying the current Windows
					// credentials if a proxy asks for them.
					var proxy = WebRequest.GetSystemWebProxy();
					proxy.Credentials = CredentialCache.DefaultCredentials;
					request.Proxy = proxy;
				}



				if (!String.IsNullOrEmpty(json))
				{

					request.ContentType = "application/json";

					byte[] requestBytes = Encoding.UTF8.GetBytes(json);
					request.ContentLength = requestBytes.Length;
					using (Stream requestStream = request.GetRequestStream())
					{
						requestStream.Write(requestBytes, 0, requestBytes.Length);

						requestStream.Close();
					}


				}

				// GetResponse throws WebException for non-success status codes, which is why error
				// handling lives in the catch below rather than in a status check.
				using (var response = request.GetResponse())
				{

					var dataStream = response.GetResponseStream();

					var reader = new StreamReader(dataStream);

					string RetornoJson = reader.ReadToEnd();

					dataStream.Close();
					response.Close();

					// Parse errors are not WebExceptions, so a body that is not a JSON object
					// leaves this method as a JsonReaderException.
					JObject retornoJObject = JObject.Parse(RetornoJson);

					if (retornoJObject == null)
					{
						return null;
					}
					return retornoJObject;
				}

			}
			catch (WebException e)
			{
				// The status is detected from the message text, which for HttpWebRequest includes
				// the code, as in "(403) Forbidden". Only that case reaches the caller as an
				// exception. Any other web error returns null, which each Desserializar method
				// treats as nothing to add.
				if (e.Message.Contains("403"))
				{
					throw new Exception(e.Message);
				}
				return null;
			}
		}

		/// <summary>
		/// Runs an OAuth2 client-credentials exchange. It POSTs the form body
		/// grant_type=client_credentials with Basic authentication from Usuario and Senha, then
		/// returns the access_token field of the JSON reply. Nothing is caught here, so network,
		/// HTTP and parse errors propagate; ValidaChave relies on that to report bad credentials.
		/// </summary>
		private string GetTokenConsulta()
		{
			HttpWebRequest httpWebRequest = WebRequest.CreateHttp("https://api.assertivasolucoes.com.br/oauth2/v3/token");
			httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/x-www-form-urlencoded";
			httpWebRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1)";
			// Same proxy selection as in Consultas, with automatic detection winning when both
			// flags are on.
			if (App.ConfiguracaoCaseboard.ProxyDeRede.ProxyManual)
			{
				var proxy = new WebProxy(App.ConfiguracaoCaseboard.ProxyDeRede.Endereco, App.ConfiguracaoCaseboard.ProxyDeRede.Porta);
				proxy.Credentials = new NetworkCredential(App.ConfiguracaoCaseboard.ProxyDeRede.Usuario, App.ConfiguracaoCaseboard.ProxyDeRede.Senha);
				httpWebRequest.Proxy = proxy;
			}
			if (App.ConfiguracaoCaseboard.ProxyDeRede.DetectarAutomaticamente)
			{
				var proxy = WebRequest.GetSystemWebProxy();
				proxy.Credentials = CredentialCache.DefaultCredentials;
				httpWebRequest.Proxy = proxy;
			}
			// The Basic value is the Base64 of "Usuario:Senha" encoded as ISO-8859-1 bytes. For
			// example, user "u" and secret "p" give the bytes of "u:p" and the header "Basic
			// dTpw".
			httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1")
								.GetBytes(this.Usuario + ":" + this.Senha)));

			var postData = "grant_type=client_credentials";

			// The form body is 29 ASCII bytes, so ContentLength is 29; it must be set before
			// GetRequestStream opens the body.
			var data = Encoding.UTF8.GetBytes(postData);

			httpWebRequest.ContentLength = data.Length;

			// The body is fully written and the stream closed before GetResponse, which completes
			// the request and waits for the reply.
			using (var stream = httpWebRequest.GetRequestStream())
			{
				stream.Write(data, 0, data.Length);
                stream.Flush();
                stream.Close();
			}

			// A rejected credential pair surfaces here as a WebException thrown by GetResponse.
			var responseTest = (HttpWebResponse)httpWebRequest.GetResponse();
			string JSON;
			using (var streamReader = new StreamReader(responseTest.GetResponseStream()))
			{
				JSON = streamReader.ReadToEnd();
			}

			// If the reply lacks access_token, the indexer yields null and ToString throws, which
			// ValidaChave turns into false.
			return (JObject.Parse(JSON))["access_token"].ToString();
		}

		/// <summary>
		/// Reports whether the stored Usuario and Senha can obtain a token by attempting one
		/// exchange; any exception means false. The token obtained is discarded, and neither Token
		/// nor TokenValido changes.
		/// </summary>
		public bool ValidaChave()
		{
			try
			{
				string TokenTest = GetTokenConsulta();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion
		#region Adicionar Uma Entidade e Ligação Na Lista

		/// <summary>
		/// Keeps one list member per discriminator hash and returns that member. Callers reassign
		/// their variable to the result, so later links point at the instance actually in the list.
		/// With no match, the new entity is appended. With a match, the new entity's specific
		/// attributes fill only the names the existing one lacks, Servico is added to the Origem
		/// text, the hash is recomputed, and the existing entity is returned while the new object
		/// is dropped.
		/// </summary>
		private Entidade AdicionarEntidadeNaListaDeEntidades(Entidade entidadeNova)
		{
			// Equality of HashDiscriminadores alone decides identity; the entity type is not
			// compared separately.
			Entidade entidadeExistentePorHash = this.ListaEntidades.FirstOrDefault(ent => ent.HashDiscriminadores == entidadeNova.HashDiscriminadores);

			if (entidadeExistentePorHash == null)
			{
				this.ListaEntidades.Add(entidadeNova);
				return entidadeNova;
			}
			else
			{
				EntidadeModelo tipoEntidade = entidadeExistentePorHash.EntidadeModelo;
				var entidadeAtributos = entidadeExistentePorHash.GetJAtributos();
				JToken entidadeAtributosEspecificos = entidadeAtributos["AtributosEspecificos"];
				var novaEntidade = entidadeNova.GetJAtributos();
				JToken novaEntidadeAtributosEspecificos = novaEntidade["AtributosEspecificos"];
				// The hash parameters use the existing entity's own type and discriminator
				// attributes, since the merged attributes are written back onto it.
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = tipoEntidade.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeExistentePorHash) };

				// Existing values win. Example: the stored entity has Nome and CPF, and the
				// incoming one has Nome, CPF and RG. Only RG is copied, and the stored Nome stays
				// even if the texts differ.
				foreach (var atributo in novaEntidadeAtributosEspecificos.Children<JProperty>())
				{
					if (entidadeAtributosEspecificos[atributo.Name] == null)
					{
						entidadeAtributosEspecificos[atributo.Name] = atributo.Value;

					}
				}
				entidadeAtributos["AtributosEspecificos"] = entidadeAtributosEspecificos;


				// Origin bookkeeping runs only when Origem already holds text. An Origem of "A"
				// becomes "A, " followed by Servico's name. Because the test is a substring check,
				// merging the same provider again leaves it unchanged.
				if (!String.IsNullOrEmpty(entidadeAtributos["AtributosPadrao"]["Origem"].ToString()))
				{
					string novaOrigem = entidadeAtributos["AtributosPadrao"]["Origem"].ToString();

					if (!novaOrigem.Contains(Servico.ToString()))
					{
						novaOrigem = $"{novaOrigem}, {Servico}";
						entidadeAtributos["AtributosPadrao"]["Origem"] = novaOrigem;
					}
				}

				// Recomputed because the copied attributes may include discriminators, which
				// changes the hash that later merges compare against.
				AtributoHelper.SetHashDiscriminadores(entidadeAtributos, parametrosGet);
				entidadeExistentePorHash.SetJAtributos(entidadeAtributos, true);

				return entidadeExistentePorHash;
			}
		}

		/// <summary>
		/// Adds a link unless one already joins the same two entities, in either direction, with
		/// the same discriminator hash. Example: a stored A-to-B link and a new B-to-A link with
		/// equal hashes count as duplicates, and the new one is dropped. Unlike the entity
		/// counterpart, nothing is merged and nothing is returned.
		/// </summary>
		private void AdicionarLigacaoNaListaDeLigacoes(Ligacao ligacaoNova)
		{
			// Endpoints are compared by Guid. Duplicates are recognised only when callers use the
			// entities returned by AdicionarEntidadeNaListaDeEntidades as endpoints.
			Ligacao ligacaoExistente = this.ListaLigacoes.FirstOrDefault(lig => (((lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid) && (lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid)) || (lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid) && (lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid)) && lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores);

			if (ligacaoExistente == null)
			{
				this.ListaLigacoes.Add(ligacaoNova);
			}
		}

		#endregion
		#region Métodos de Desserialização

		/// <summary>
		/// Maps a CPF lookup answer onto the lists. The person comes from resposta.dadosCadastrais;
		/// if it maps no field, the method stops. Each enabled flag then adds related entities
		/// linked from the person. Each item has its own try, so one malformed item is skipped
		/// without stopping the rest. The Pessoa flag sends a second query with the cpf argument
		/// and the first answer's protocolo.
		/// </summary>
		public void DesserializarPesquisaPessoaFisica(JObject jsonRetorno, string cpf)
		{
			if (jsonRetorno == null)
			{
				return;
			}
			// An answer without resposta makes the next line throw to the caller, since this part
			// is outside any try.
			JObject jResposta = jsonRetorno["resposta"] as JObject;

			var jPesquisa = jResposta.SelectToken("dadosCadastrais");

			Entidade entidadePessoaFisica = null;

			// The builder receives null, so it creates a new entity and returns null when no
			// mapped field is present.
			entidadePessoaFisica = CriarEntidadePessoaFisica(jPesquisa, entidadePessoaFisica);

			if (entidadePessoaFisica == null)
			{
				return;
			}

			// From here on the person variable is the list member, which may be an earlier entity
			// with the same hash, now enriched by this answer.
			entidadePessoaFisica = AdicionarEntidadeNaListaDeEntidades(entidadePessoaFisica);

			// Tax status and death data are read from the same dadosCadastrais object as the
			// person, not from a separate section.
			if (ItensSelecionados.SituacaoReceita)
			{
				try
				{
					Entidade entidadeSituacaoReceita = null;
					entidadeSituacaoReceita = CriarEntidadePessoaFisicaSituacaoReceita(jPesquisa, entidadeSituacaoReceita);

					if (entidadeSituacaoReceita != null)
					{
						entidadeSituacaoReceita = AdicionarEntidadeNaListaDeEntidades(entidadeSituacaoReceita);

						Ligacao ligacaoPessoaFisicaReceita = CriarLigacao(entidadePessoaFisica, entidadeSituacaoReceita, "Situação Na Receita");

						AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaFisicaReceita);
					}
				}
				catch
				{

				}
			}
			// Death data is tried only when Obito is selected; an answer without obitoProvavel
			// simply adds nothing.
			if (ItensSelecionados.Obito)
			{
				try
				{
					Entidade entidadeObito = null;

					entidadeObito = CriarEntidadeObito(jPesquisa, entidadeObito);

					if (entidadeObito != null)
					{
						entidadeObito = AdicionarEntidadeNaListaDeEntidades(entidadeObito);

						Ligacao ligacaoPessoaFisicaObito = CriarLigacao(entidadePessoaFisica, entidadeObito, "Óbito");

						AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaFisicaObito);
					}
				}
				catch
				{

				}
			}

			if (ItensSelecionados.Telefone)
			{
				// telefones is an object holding the moveis and fixos arrays. Count on it counts
				// its properties, and both arrays are then walked with the same builder and link
				// name.
				var jSegundaPesquisa = jResposta.SelectToken("telefones");

				if (jSegundaPesquisa.Count() > 0)
				{
					// Mobile numbers come first. Each phone is merged by hash, so a number already
					// in ListaEntidades from another query is linked rather than duplicated.
					foreach (JToken j in jSegundaPesquisa["moveis"])
					{
						try
						{
							Entidade entidadeTelefone = null;

							entidadeTelefone = CriarEntidadeTelefone(j, entidadeTelefone);

							if (entidadeTelefone != null)
							{
								entidadeTelefone = AdicionarEntidadeNaListaDeEntidades(entidadeTelefone);

								Ligacao ligacaoPessoaFisicaTelefone = CriarLigacao(entidadePessoaFisica, entidadeTelefone, "Proprietário Telefone");

								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaFisicaTelefone);
							}
						}
						catch
						{

						}
					}

					// Landlines follow the same steps as the mobile loop.
					foreach (JToken j in jSegundaPesquisa["fixos"])
					{
						try
						{
							Entidade entidadeTelefone = null;

							entidadeTelefone = CriarEntidadeTelefone(j, entidadeTelefone);

							if (entidadeTelefone != null)
							{
								entidadeTelefone = AdicionarEntidadeNaListaDeEntidades(entidadeTelefone);

								Ligacao ligacaoPessoaFisicaTelefone = CriarLigacao(entidadePessoaFisica, entidadeTelefone, "Proprietário Telefone");


								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaFisicaTelefone);

							}
						}
						catch
						{

						}
					}
				}
			}

			if (ItensSelecionados.Empresa)
			{
				// Employment history items become company entities. The link is built from the
				// same item so it can carry role and income attributes.
				if (jResposta.SelectToken("possivelHistoricoProfissional").Count() > 0)
				{
					foreach (JToken j in jResposta.SelectToken("possivelHistoricoProfissional"))
					{
						try
						{
							Entidade entidadeEmpresa = null;

							entidadeEmpresa = CriarEntidadeEmpregador(j, entidadeEmpresa);

							if (entidadeEmpresa != null)
							{
								entidadeEmpresa = AdicionarEntidadeNaListaDeEntidades(entidadeEmpresa);

								// The person is side A and the employer side B of the Funcionário
								// link.
								Ligacao ligacaoPessoaFisicaEmpresa = CriarLigacaoEmpregado(entidadePessoaFisica, entidadeEmpresa, "Funcionário", j);

								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaFisicaEmpresa);
							}
						}
						catch
						{

						}
					}
				}
				// Shareholdings produce company entities through
				// CriarEntidadePessoaFisicaSociedade. Each is joined by a Sócio link carrying
				// role, dates and stake read from the same item.
				if (jResposta.SelectToken("participacoesEmpresas").Count() > 0)
				{
					foreach (JToken j in jResposta.SelectToken("participacoesEmpresas"))
					{
						try
						{
							Entidade entidadeEmpresa = null;

							entidadeEmpresa = CriarEntidadePessoaFisicaSociedade(j, entidadeEmpresa);

							if (entidadeEmpresa != null)
							{
								entidadeEmpresa = AdicionarEntidadeNaListaDeEntidades(entidadeEmpresa);

								Ligacao ligacaoPessoaJuridicaSocioPessoaFisica = CriarLigacaoSociedade(entidadePessoaFisica, entidadeEmpresa, "Sócio", j);

								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaJuridicaSocioPessoaFisica);
							}
						}
						catch
						{

						}
					}
				}
			}

			if (ItensSelecionados.Endereco)
			{

				// Each address item becomes one entity joined to the person by a Localização link.
				// The builder needs latitude and longitude, so an item without them fails inside
				// the try and is skipped.
				if (jResposta.SelectToken("enderecos").Count() > 0)
				{
					foreach (JToken j in jResposta.SelectToken("enderecos"))
					{
						try
						{
							Entidade entidadeEndereco = null;

							entidadeEndereco = CriarEntidadePessoaFisicaEndereco(j, entidadeEndereco);

							if (entidadeEndereco != null)
							{
								entidadeEndereco = AdicionarEntidadeNaListaDeEntidades(entidadeEndereco);

								Ligacao ligacaoPessoaFisicaEndereco = CriarLigacao(entidadePessoaFisica, entidadeEndereco, "Localização");

								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaFisicaEndereco);
							}
						}
						catch
						{

						}
					}
				}
			}

			// Emails of the person, each linked as Proprietário from the person to the email.
			if (ItensSelecionados.Email)
			{
				if (jResposta.SelectToken("emails").Count() > 0)
				{
					// Each entry of emails is passed whole to CriarEntidadeEmail, which reads its
					// email field.
					foreach (JToken j in jResposta.SelectToken("emails"))
					{
						try
						{
							Entidade entidadeEmail = null;

							entidadeEmail = CriarEntidadeEmail(j, entidadeEmail);

							if (entidadeEmail != null)
							{
								entidadeEmail = AdicionarEntidadeNaListaDeEntidades(entidadeEmail);

								Ligacao ligacaoPessoaFisicaEmail = CriarLigacao(entidadePessoaFisica, entidadeEmail, "Proprietário");

								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaFisicaEmail);


							}
						}
						catch
						{

						}
					}
				}
			}

			// Related people cost a second query. Its protocolo comes from cabecalho.protocolo of
			// the first answer, and cpf is sent exactly as the caller passed it.
			if (ItensSelecionados.Pessoa)
			{
				var reprotocolo = (jsonRetorno["cabecalho"] as JObject)["protocolo"];
				var protocolo = reprotocolo.ToString();

				// jsonRetorno is reused for the second answer. A null result, such as after a web
				// error, simply adds no related people.
				jsonRetorno = Consultas("PessoasRelacionadas", cpf, protocolo);
				if (jsonRetorno != null)
				{
					JObject jResposta2 = jsonRetorno["resposta"] as JObject;

					var jPessoasRelacionadas = jResposta2.SelectToken("pessoasDeReferencia");
					if (jPessoasRelacionadas != null && jPessoasRelacionadas.Count() > 0)
					{
						// Each related record may be a person or a company, chosen by its document
						// length in CriarEntidadePessoaFisicaRelacao. The Relação link copies the
						// record's relacao text.
						foreach (var j in jResposta2.SelectToken("pessoasDeReferencia"))
						{
							try
							{
								Entidade entidadePessoaFisicaRelacionada = null;

								entidadePessoaFisicaRelacionada = CriarEntidadePessoaFisicaRelacao(j, entidadePessoaFisicaRelacionada);

								if (entidadePessoaFisicaRelacionada != null)
								{
									entidadePessoaFisicaRelacionada = AdicionarEntidadeNaListaDeEntidades(entidadePessoaFisicaRelacionada);

									Ligacao ligacaoPessoaFisicaPessoaFisicaRelacionada = CriarLigacaoRelacao(entidadePessoaFisica, entidadePessoaFisicaRelacionada, "Relação", j);

									AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaFisicaPessoaFisicaRelacionada);
								}
							}
							catch
							{

							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps a CNPJ lookup answer. The company comes from resposta.dadosCadastrais, followed by
		/// tax status, partners, phones, addresses and emails as the flags allow. All related data
		/// comes from this single answer, and no chained query is sent. Each related item has its
		/// own try, as in the person flow.
		/// </summary>
		public void DesserializarPesquisaPessoaJuridica(JObject jsonRetorno)
		{
			if (jsonRetorno == null)
			{
				return;
			}
			JObject jResposta = jsonRetorno["resposta"] as JObject;


			var jPesquisa = jResposta.SelectToken("dadosCadastrais");

			Entidade entidadePessoaJuridica = null;

			// If the company maps no field, the method returns before any flag is checked.
			entidadePessoaJuridica = CriarEntidadePessoaJuridica(jPesquisa, entidadePessoaJuridica);

			if (entidadePessoaJuridica == null)
			{
				return;
			}

			entidadePessoaJuridica = AdicionarEntidadeNaListaDeEntidades(entidadePessoaJuridica);

			if (ItensSelecionados.SituacaoReceita)
			{
				try
				{
					Entidade entidadeSituacaoReceita = null;
					entidadeSituacaoReceita = CriarEntidadePessoaJuridicaSituacaoReceita(jPesquisa, entidadeSituacaoReceita);

					if (entidadeSituacaoReceita != null)
					{
						entidadeSituacaoReceita = AdicionarEntidadeNaListaDeEntidades(entidadeSituacaoReceita);

						Ligacao ligacaoPessoaJuridicaReceita = CriarLigacao(entidadePessoaJuridica, entidadeSituacaoReceita, "Situação Na Receita");

						AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaJuridicaReceita);
					}
				}
				catch
				{

				}
			}

			// Here the Pessoa flag means the partners listed in socios, not a second
			// related-people query.
			if (ItensSelecionados.Pessoa)
			{


				var jSocios = jResposta.SelectToken("socios");
				if (jSocios != null && jSocios.Count() > 0)
				{
					foreach (var j in jResposta.SelectToken("socios"))
					{
						try
						{
							Entidade entidadePessoaJuridicaSocio = null;

							// Each partner becomes a Pessoa Física entity. The Sócio link has the
							// company as side A and the partner as side B, the reverse of the
							// person flow.
							entidadePessoaJuridicaSocio = CriarEntidadePessoaJuridicaSocio(j, entidadePessoaJuridicaSocio);

							if (entidadePessoaJuridicaSocio != null)
							{
								entidadePessoaJuridicaSocio = AdicionarEntidadeNaListaDeEntidades(entidadePessoaJuridicaSocio);

								Ligacao ligacaoPessoaJuridicaSocio = CriarLigacaoSociedade(entidadePessoaJuridica, entidadePessoaJuridicaSocio, "Sócio", j);

								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaJuridicaSocio);

							}
						}
						catch
						{

						}
					}

				}
			}

			// Company phones follow the same two-array walk as the person flow, with the company
			// as side A.
			if (ItensSelecionados.Telefone)
			{
				var jTelefones = jResposta.SelectToken("telefones");

				if (jTelefones.Count() > 0)
				{
					foreach (JToken j in jTelefones["moveis"])
					{
						try
						{
							Entidade entidadeTelefone = null;

							entidadeTelefone = CriarEntidadeTelefone(j, entidadeTelefone);

							if (entidadeTelefone != null)
							{
								entidadeTelefone = AdicionarEntidadeNaListaDeEntidades(entidadeTelefone);

								Ligacao ligacaoPessoaJuridicaTelefone = CriarLigacao(entidadePessoaJuridica, entidadeTelefone, "Proprietário Telefone");

								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaJuridicaTelefone);
							}
						}
						catch
						{

						}
					}

					foreach (JToken j in jTelefones["fixos"])
					{
						try
						{
							Entidade entidadeTelefone = null;

							entidadeTelefone = CriarEntidadeTelefone(j, entidadeTelefone);

							if (entidadeTelefone != null)
							{

								entidadeTelefone = AdicionarEntidadeNaListaDeEntidades(entidadeTelefone);

								Ligacao ligacaoPessoaJuridicaTelefone = CriarLigacao(entidadePessoaJuridica, entidadeTelefone, "Proprietário Telefone");


								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaJuridicaTelefone);
							}
						}
						catch
						{

						}
					}
				}
			}
			if (ItensSelecionados.Endereco)
			{

				if (jResposta.SelectToken("enderecos").Count() > 0)
				{
					foreach (JToken j in jResposta.SelectToken("enderecos"))
					{
						try
						{
							Entidade entidadeEndereco = null;

							// Company addresses use the same builder as person addresses, so the
							// same field names and coordinate requirements apply.
							entidadeEndereco = CriarEntidadePessoaFisicaEndereco(j, entidadeEndereco);

							if (entidadeEndereco != null)
							{
								entidadeEndereco = AdicionarEntidadeNaListaDeEntidades(entidadeEndereco);

								Ligacao ligacaoPessoaJuridicaEndereco = CriarLigacao(entidadePessoaJuridica, entidadeEndereco, "Localização");

								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaJuridicaEndereco);
							}
						}
						catch
						{

						}
					}

				}
			}
			if (ItensSelecionados.Email)
			{
				if (jResposta.SelectToken("emails").Count() > 0)
				{
					foreach (JToken j in jResposta.SelectToken("emails"))
					{
						try
						{
							Entidade entidadeEmail = null;

							entidadeEmail = CriarEntidadeEmail(j, entidadeEmail);

							if (entidadeEmail != null)
							{
								entidadeEmail = AdicionarEntidadeNaListaDeEntidades(entidadeEmail);

								Ligacao ligacaoPessoaJuridicaEmail = CriarLigacao(entidadePessoaJuridica, entidadeEmail, "Proprietário");

								AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaJuridicaEmail);
							}
						}
						catch
						{

						}
					}
				}
			}
		}

		/// <summary>
		/// Maps an email lookup. The answer may list owners under pessoaFisica, pessoaJuridica or
		/// both, and each non-empty list is handed to the helper with its key, which selects the
		/// kind of owner entity. The email argument, not the answer, supplies the central Email
		/// entity.
		/// </summary>
		public void DesserializarPesquisaEmail(JObject jsonRetorno, string email)
		{
			if (jsonRetorno == null)
			{
				return;
			}
			JObject jResposta = jsonRetorno["resposta"] as JObject;

			var jPessoaFisica = jResposta.SelectToken("pessoaFisica");
			// The null and Count checks skip an absent or empty list; when both lists have items,
			// pessoaFisica is processed first.
			if (jPessoaFisica != null && jPessoaFisica.Count() > 0)
			{
				MontarObjetosAPartirDoJsonRespostaEmail(jResposta, email, "pessoaFisica");
			}
			var jPessoaJuridica = jResposta.SelectToken("pessoaJuridica");
			if (jPessoaJuridica != null && jPessoaJuridica.Count() > 0)
			{
				MontarObjetosAPartirDoJsonRespostaEmail(jResposta, email, "pessoaJuridica");
			}
		}

		/// <summary>
		/// For each owner in the list under chave, this rebuilds the Email entity from the searched
		/// address and merges it. With Pessoa, it then merges the owner and links email to owner as
		/// Proprietário. With Endereco as well, it adds a city and state address linked to the
		/// owner. Because the same address is rebuilt each time, merging by hash keeps a single
		/// Email entity in the list.
		/// </summary>
		private void MontarObjetosAPartirDoJsonRespostaEmail(JObject jResposta, string email, string chave)
		{
			foreach (var j in jResposta.SelectToken(chave))
			{
				Entidade entidadeEmail = null;

				entidadeEmail = CriarEntidadeEmailStr(email, entidadeEmail);

				// The builder returns null only when nothing could be written, which does not vary
				// between iterations, so return ends the whole loop.
				if (entidadeEmail == null)
				{
					return;
				}

				entidadeEmail = AdicionarEntidadeNaListaDeEntidades(entidadeEmail);

				// Without the Pessoa flag, only the Email entity itself is added.
				if (ItensSelecionados.Pessoa)
				{
					try
					{
						Entidade entidadeTelefoneOuPessoaFisica = null;
						entidadeTelefoneOuPessoaFisica = CriarEntidadeEmailTelefonePessoaRelacionada(j, entidadeTelefoneOuPessoaFisica, chave);

						if (entidadeTelefoneOuPessoaFisica != null)
						{
							entidadeTelefoneOuPessoaFisica = AdicionarEntidadeNaListaDeEntidades(entidadeTelefoneOuPessoaFisica);
							Ligacao Proprietario = CriarLigacao(entidadeEmail, entidadeTelefoneOuPessoaFisica, "Proprietário");

							AdicionarLigacaoNaListaDeLigacoes(Proprietario);

							// The address hangs off the owner, so it is tried only after an owner
							// entity exists.
							if (ItensSelecionados.Endereco)
							{
								try
								{
									Entidade entidadeEndereco = null;
									entidadeEndereco = CriarEntidadeEmailEndereco(j, entidadeEndereco);

									if (entidadeEndereco != null)
									{
										entidadeEndereco = AdicionarEntidadeNaListaDeEntidades(entidadeEndereco);

										Ligacao ligacaoEnderecoLocalizacao = CriarLigacao(entidadeTelefoneOuPessoaFisica, entidadeEndereco, "Localização");

										AdicionarLigacaoNaListaDeLigacoes(ligacaoEnderecoLocalizacao);
									}
								}
								catch
								{

								}
							}
						}
					}
					catch
					{

					}
				}
			}
		}

		/// <summary>
		/// Maps a phone lookup the same way as the email flow. Here the loop over each owner list
		/// sits in this method, and the helper handles one owner item at a time. The searched
		/// telefone supplies the central phone entity.
		/// </summary>
		public void DesserializarPesquisaTelefone(JObject jsonRetorno, string telefone)
		{
			if (jsonRetorno == null)
			{
				return;
			}
			JObject jResposta = jsonRetorno["resposta"] as JObject;

			var jPessoaFisica = jResposta.SelectToken("pessoaFisica");
			if (jPessoaFisica != null && jPessoaFisica.Count() > 0)
			{
				foreach (JToken j in jResposta.SelectToken("pessoaFisica"))
				{
					MontarObjetosAPartirDoJsonRespostaTelefone(j, telefone, "pessoaFisica");
				}
			}
			var jPessoaJuridica = jResposta.SelectToken("pessoaJuridica");
			if (jPessoaJuridica != null && jPessoaJuridica.Count() > 0)
			{
				foreach (JToken j in jResposta.SelectToken("pessoaJuridica"))
				{
					MontarObjetosAPartirDoJsonRespostaTelefone(j, telefone, "pessoaJuridica");
				}
			}
		}

		/// <summary>
		/// entidadeEmail here holds the phone entity built from the searched number. It is rebuilt
		/// and merged for every owner item, and merging by hash keeps one list member. Owner and
		/// address handling mirror the email helper.
		/// </summary>
		private void MontarObjetosAPartirDoJsonRespostaTelefone(JToken jDados, string telefone, string chave)
		{
			Entidade entidadeEmail = null;
			entidadeEmail = CriarEntidadeTelefoneStr(telefone, entidadeEmail);

			if (entidadeEmail == null)
			{
				return;
			}

			entidadeEmail = AdicionarEntidadeNaListaDeEntidades(entidadeEmail);

			if (ItensSelecionados.Pessoa)
			{
				try
				{
					Entidade entidadeTelefoneOuPessoaFisica = null;
					entidadeTelefoneOuPessoaFisica = CriarEntidadeEmailTelefonePessoaRelacionada(jDados, entidadeTelefoneOuPessoaFisica, chave);

					if (entidadeTelefoneOuPessoaFisica != null)
					{
						entidadeTelefoneOuPessoaFisica = AdicionarEntidadeNaListaDeEntidades(entidadeTelefoneOuPessoaFisica);
						// The link runs from phone to owner, as in the email flow.
						AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeEmail, entidadeTelefoneOuPessoaFisica, "Proprietário"));

						if (ItensSelecionados.Endereco)
						{
							try
							{
								Entidade entidadeEndereco = null;
								entidadeEndereco = CriarEntidadeEmailEndereco(jDados, entidadeEndereco);

								if (entidadeEndereco != null)
								{
									entidadeEndereco = AdicionarEntidadeNaListaDeEntidades(entidadeEndereco);

									AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeTelefoneOuPessoaFisica, entidadeEndereco, "Localização"));
								}
							}
							catch
							{

							}
						}
					}
				}
				catch
				{

				}
			}
		}

		/// <summary>
		/// Maps a search by name or address whose results sit in a top-level
		/// localizePorNomeOuEndereco array rather than under resposta. Each result becomes a
		/// person, optionally with an address. With the Pessoa flag, each person triggers its own
		/// related-people query, so n results cost n further lookups.
		/// </summary>
		public void DesserializarPessoaFisicaPorNome(JObject jsonRetorno, string telefone)
		{
			if (jsonRetorno == null)
			{
				return;
			}
			var jPesquisa = jsonRetorno.SelectToken("localizePorNomeOuEndereco");
			if (jPesquisa != null && jPesquisa.Count() > 0)
			{
				foreach (var j in jsonRetorno.SelectToken("localizePorNomeOuEndereco"))
				{
					Entidade entidadePessoaFisica = null;

					entidadePessoaFisica = CriarEntidadePessoaFisicaPorNome(j, entidadePessoaFisica);

					// A result that maps no field ends the whole loop with return, so later
					// results in the array are not processed.
					if (entidadePessoaFisica == null)
					{
						return;
					}

					entidadePessoaFisica = AdicionarEntidadeNaListaDeEntidades(entidadePessoaFisica);

					if (ItensSelecionados.Endereco)
					{
						try
						{
							Entidade entidadeEndereco = null;
							// This address builder reads the coordinates through the token
							// overload, which skips them when absent and keeps their text
							// unchanged.
							entidadeEndereco = CriarEntidadePessoaFisicaEnderecoPorNome(j, entidadeEndereco);

							if (entidadeEndereco != null)
							{
								entidadeEndereco = AdicionarEntidadeNaListaDeEntidades(entidadeEndereco);

								AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadePessoaFisica, entidadeEndereco, "Localização"));
							}
						}
						catch
						{

						}
					}

					if (ItensSelecionados.Pessoa)
					{
						// The document is sent as found in the result, without the
						// StringHelper.SomenteNumeros pass the builders apply, and with an empty
						// protocolo.
						string cpf = j["documento"].ToString();
						// Overwriting jsonRetorno does not disturb the outer loop, because foreach
						// evaluated its token sequence once before the first iteration.
						jsonRetorno = Consultas("PessoasRelacionadas", cpf, "");
						if (jsonRetorno != null)
						{
							// The second answer is read through a dotted path that descends into
							// resposta.
							var jPessoasRelacionadas = jsonRetorno.SelectToken("resposta.pessoasDeReferencia");
							if (jPessoasRelacionadas != null && jPessoasRelacionadas.Count() > 0)
							{
								foreach (var subJson in jsonRetorno.SelectToken("resposta.pessoasDeReferencia"))
								{
									try
									{
										Entidade entidadePessoaFisicaRelacionada = null;

										entidadePessoaFisicaRelacionada = CriarEntidadePessoaFisicaRelacao(subJson, entidadePessoaFisicaRelacionada);

										if (entidadePessoaFisicaRelacionada != null)
										{
											entidadePessoaFisicaRelacionada = AdicionarEntidadeNaListaDeEntidades(entidadePessoaFisicaRelacionada);

											Ligacao ligacaoPessoaFisicaPessoaFisicaRelacionada = CriarLigacaoRelacao(entidadePessoaFisica, entidadePessoaFisicaRelacionada, "Relação", subJson);

											AdicionarLigacaoNaListaDeLigacoes(ligacaoPessoaFisicaPessoaFisicaRelacionada);
										}
									}
									catch
									{

									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds one vehicle entity in stages from the base answer. descricao with identificadores
		/// creates it, and movimentacao, fichaTecnica and decodificacaoChassi add fields to that
		/// same instance. Only afterwards is it merged and linked to auction data. If any of the
		/// four vehicle flags is set, a VeiculoComplementar query supplies debts and liens. Sale
		/// communication is read from the first answer, but only once that second answer has
		/// arrived.
		/// </summary>
		public void DesserializarPesquisaVeiculo(JObject jsonRetorno, string valor)
		{
			if (jsonRetorno == null)
			{
				return;
			}
			JObject jResposta = jsonRetorno["resposta"] as JObject;
			if (jResposta == null)
			{
				return;
			}
			var jIdentificadores = jResposta.SelectToken("identificadores");
			var jDescricao = jResposta.SelectToken("descricao");
			Entidade entidadeVeiculo = null;
			// Each stage receives the current entidadeVeiculo, so a later stage extends the
			// earlier result; a stage that throws leaves the variable as it was.
			if (jDescricao.HasValues)
			{
				try
				{
					entidadeVeiculo = CriarEntidadeVeiculoDescricao(jDescricao, jIdentificadores, entidadeVeiculo);
				}
				catch
				{

				}
			}

			var jMovimentacao = jResposta.SelectToken("movimentacao");
			if (jMovimentacao.HasValues)
			{
				try
				{
					// Returns null only when this stage wrote nothing and the entity has no
					// specific attributes yet, so a vehicle filled by the description stage is
					// kept. If the description stage failed, this stage creates the vehicle.
					entidadeVeiculo = CriarEntidadeVeiculoMovimentacao(jMovimentacao, entidadeVeiculo);
					if (entidadeVeiculo != null)
					{

						Entidade entidadeVeiculoLocalizacao = null;
						// The location built from municipio and uf is merged and linked at once,
						// using the vehicle instance as it stands before its own merge below.
						entidadeVeiculoLocalizacao = CriarEntidadeVeiculoLocalizacao(jMovimentacao, entidadeVeiculoLocalizacao);
						if (entidadeVeiculoLocalizacao != null)
						{
							entidadeVeiculoLocalizacao = AdicionarEntidadeNaListaDeEntidades(entidadeVeiculoLocalizacao);

							AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeVeiculo, entidadeVeiculoLocalizacao, "Localização"));
						}
					}
				}
				catch
				{

				}
			}
			// Count on an object counts its properties, so an empty fichaTecnica object is
			// skipped.
			var jTokenFichaTecnica = jResposta.SelectToken("fichaTecnica");
			if (jTokenFichaTecnica != null && jTokenFichaTecnica.Count() > 0)
			{
				try
				{
					var jFichaTecnica = jResposta.SelectToken("fichaTecnica");
					// Technical-sheet fields are added to the same instance; attribute names
					// already present are not overwritten.
					entidadeVeiculo = CriarEntidadeVeiculoFichaTecnica(jFichaTecnica, entidadeVeiculo);
				}
				catch
				{

				}
			}

			var jTokenDecodificacaoChassi = jResposta.SelectToken("decodificacaoChassi");
			if (jTokenDecodificacaoChassi != null && jTokenDecodificacaoChassi.Count() > 0)
			{
				try
				{
					var jDecodificacaoChassi = jResposta.SelectToken("decodificacaoChassi");
					entidadeVeiculo = CriarEntidadeVeiculoDecodificacaoChassi(jDecodificacaoChassi, entidadeVeiculo);
				}
				catch
				{

				}
			}

			// The vehicle is merged once, after all stages, so its hash reflects every field
			// gathered.
			if (entidadeVeiculo != null)
			{
				entidadeVeiculo = AdicionarEntidadeNaListaDeEntidades(entidadeVeiculo);

				// Auction items are mapped only with the VeiculoLeilao flag, although the data
				// itself is part of the base answer.
				if (ItensSelecionados.VeiculoLeilao)
				{
					var jLeilao = jResposta.SelectToken("historicoLeiloes");
					if (jLeilao != null && jLeilao.Count() > 0)
					{
						// Auctions are listed under historicoLeiloes.leilao, and each gets a
						// Leilão do Veículo link. A nested try builds a detail entity from its
						// detalhes object, so a bad detail does not remove the auction.
						foreach (var j in jResposta.SelectToken("historicoLeiloes")["leilao"])
						{
							try
							{
								Entidade entidadeVeiculoLeilao = null;
								entidadeVeiculoLeilao = CriarEntidadeVeiculoLeilao(j, entidadeVeiculoLeilao);
								if (entidadeVeiculoLeilao != null)
								{
									entidadeVeiculoLeilao = AdicionarEntidadeNaListaDeEntidades(entidadeVeiculoLeilao);

									AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeVeiculo, entidadeVeiculoLeilao, "Leilão do Veículo"));

									try
									{
										Entidade entidadeVeiculoLeilaoDetalhe = null;
										// detalhes is a sub-object of the auction item and becomes
										// a separate entity joined by a Detalhe do Leilão link.
										entidadeVeiculoLeilaoDetalhe = CriarEntidadeVeiculoLeilaoDetalhe(j["detalhes"], entidadeVeiculoLeilaoDetalhe);

										if (entidadeVeiculoLeilaoDetalhe != null)
										{
											entidadeVeiculoLeilaoDetalhe = AdicionarEntidadeNaListaDeEntidades(entidadeVeiculoLeilaoDetalhe);
											AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeVeiculoLeilao, entidadeVeiculoLeilaoDetalhe, "Detalhe do Leilão"));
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

				JObject jInfoComplementares = null;

				// The extra query is sent when any of the four vehicle flags is set, VeiculoLeilao
				// included, even though auction data was read from the first answer.
				if (VerificarSeConsultaInformacoesComplementares())
				{
					// The protocolo from the base answer's cabecalho ties the complementary query
					// to it.
					var reprotocolo = (jsonRetorno["cabecalho"] as JObject)["protocolo"];
					var protocolo = reprotocolo.ToString();

					jInfoComplementares = Consultas("VeiculoComplementar", valor, protocolo);
				}


				// With no second answer, whether no flag asked for it or the query failed, the
				// method ends here, so debts, liens and sale communication are all skipped.
				if (jInfoComplementares == null)
				{
					return;
				}


				if (ItensSelecionados.VeiculoDebito)
				{
					// Debts are read at the top level of the second answer, not under resposta.
					// The whole debitosPendentes object becomes one Débito entity.
					var jDebitos = jInfoComplementares.SelectToken("debitosPendentes");
					if (jDebitos != null && jDebitos.Count() > 0)
					{
						try
						{
							var jSubDebito = jInfoComplementares["debitosPendentes"];
							Entidade entidadeVeiculoDebito = null;
							entidadeVeiculoDebito = CriarEntidadeVeiculoDebito(jSubDebito, entidadeVeiculoDebito);
							if (entidadeVeiculoDebito != null)
							{
								entidadeVeiculoDebito = AdicionarEntidadeNaListaDeEntidades(entidadeVeiculoDebito);

								AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeVeiculo, entidadeVeiculoDebito, "Débito do Veículo"));
							}
						}
						catch
						{

						}
					}

				}
				
				if (ItensSelecionados.VeiculoGravame)
				{
					// Lien data also comes from the second answer's top level.
					var jGravame = jInfoComplementares.SelectToken("gravame");
					if (jGravame != null && jGravame.Count() > 0)
					{
						try
						{
							Entidade entidadeVeiculoGravame = null;
							var jSubGravame = jInfoComplementares["gravame"];
							if (jSubGravame != null)
							{
								entidadeVeiculoGravame = CriarEntidadeVeiculoGravame(jSubGravame, entidadeVeiculoGravame);
							}
							if (entidadeVeiculoGravame != null)
							{
								entidadeVeiculoGravame = AdicionarEntidadeNaListaDeEntidades(entidadeVeiculoGravame);

								AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeVeiculo, entidadeVeiculoGravame, "Gravame do Veículo"));
							}
						}
						catch
						{

						}
					}
				}
				if (ItensSelecionados.VeiculoComunicacaoDeVenda)
				{
					// Sale communication is read from the first answer's resposta.
					var jComunicacaoDeVenda = jResposta.SelectToken("comunicacaoVenda");
					if (jComunicacaoDeVenda != null && jComunicacaoDeVenda.Count() > 0)
					{
						var jSubComunicacaoVenda = jResposta.SelectToken("comunicacaoVenda");
						if (jSubComunicacaoVenda != null)
						{
							try
							{
								Entidade entidadeVeiculoComunicacaoDeVenda = null;
								entidadeVeiculoComunicacaoDeVenda = CriarEntidadeComunicacaodeVenda(jSubComunicacaoVenda, entidadeVeiculoComunicacaoDeVenda);
								if (entidadeVeiculoComunicacaoDeVenda != null)
								{
									{
										entidadeVeiculoComunicacaoDeVenda = AdicionarEntidadeNaListaDeEntidades(entidadeVeiculoComunicacaoDeVenda);

										AdicionarLigacaoNaListaDeLigacoes(CriarLigacao(entidadeVeiculo, entidadeVeiculoComunicacaoDeVenda, "Comunicação de Venda do Veículo"));
									}
								}
							}
							catch
							{

							}
						}
					}
				}

			}
		}

		/// <summary>
		/// True when any flag served by the VeiculoComplementar query is on: lien, auction, sale
		/// communication or debt.
		/// </summary>
		private bool VerificarSeConsultaInformacoesComplementares()
		{
			if (ItensSelecionados.VeiculoGravame || ItensSelecionados.VeiculoLeilao || ItensSelecionados.VeiculoComunicacaoDeVenda || ItensSelecionados.VeiculoDebito)
			{
				return true;
			}
			return false;

		}

		#endregion
		#region Métodos de Criação de Entidade

		/// <summary>
		/// Builds a Pessoa Física entity from dadosCadastrais using the pattern the builders share.
		/// It finds the provider's EntidadePadrao by interface name and resolves its model. When
		/// eEntidade is null it creates an entity for the logged-in user with the model's first
		/// icon. It then stamps Origem, writes each mapped field that is non-empty and not yet set,
		/// and counts the writes. With at least one write, the hash is computed and the attributes
		/// stored. With none, a new entity yields null and a passed-in one is returned unchanged.
		/// </summary>
		private Entidade CriarEntidadePessoaFisica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			// Origem is written before counting starts and is never counted, so an entity carrying
			// only its origin is treated as empty.
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			// CPF values go through StringHelper.SomenteNumeros only when non-empty, so a missing
			// cpf stays null and CriarAtributoEntidade skips it.
			string cpf = jDados["cpf"]?.ToString();
			if (!string.IsNullOrEmpty(cpf))
			{
				cpf = StringHelper.SomenteNumeros(cpf);
			}

			// Each call adds 1 when it writes its attribute. Example: an answer with only nome and
			// sexo gives a count of 2, so the entity is kept; one with none of these fields gives
			// 0 and null.
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nome", "Nome");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cpf, entidadePadrao, entidadeModelo, "CPF");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "maeNome", "Nome da Mãe");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "sexo", "Sexo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "estadoCivil", "Estado Civil");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataNascimento", "Data de Nascimento");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "tituloEleitoral", "Título de Eleitor");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "rg", "RG");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "ufRg", "UF RG");

			string cpfMae = jDados["maeCpf"]?.ToString();
			if (!string.IsNullOrEmpty(cpfMae))
			{
				cpfMae = StringHelper.SomenteNumeros(cpfMae);
			}

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cpfMae, entidadePadrao, entidadeModelo, "CPF da Mãe");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "signo", "Signo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "idade", "Idade");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "faixaIdade", "Idade Estimada");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "grauInstrucao", "Grau de Instrução");

			if (qtdDadosPreenchidos > 0)
			{
				// The hash is computed after every field is written, since it depends on the
				// discriminator attribute values and is what the merge compares.
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				// Distinguishes an entity created here, which is discarded, from one the caller
				// supplied, which is kept as it was.
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Person builder for name-search results. documento supplies the CPF, and the
		/// pessoaRelacionada field is stored as Nome da Mãe.
		/// </summary>
		private Entidade CriarEntidadePessoaFisicaPorNome(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			string cpf = jDados["documento"]?.ToString();
			if (!string.IsNullOrEmpty(cpf))
			{
				cpf = StringHelper.SomenteNumeros(cpf);
			}

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nome", "Nome");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cpf, entidadePadrao, entidadeModelo, "CPF");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "pessoaRelacionada", "Nome da Mãe");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataNascimento", "Data de Nascimento");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Builds a Pessoa Jurídica from company registration data, with the same pattern and null
		/// rule as the person builder.
		/// </summary>
		private Entidade CriarEntidadePessoaJuridica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtd = 0;

			string cnpj = jDados["cnpj"]?.ToString();
			if (!string.IsNullOrEmpty(cnpj))
			{
				cnpj = StringHelper.SomenteNumeros(cnpj);
			}

			qtd += CriarAtributoEntidade(jEntidadeAtributos, cnpj, entidadePadrao, entidadeModelo, "CNPJ");
			qtd += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "razaoSocial", "Razão Social");
			qtd += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nomeFantasia", "Nome Fantasia");
			qtd += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "situacaoCadastral", "Situação Cadastral");
			qtd += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataAbertura", "Data de Abertura");
			qtd += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "porteEmpresa", "Porte");

			// CNAE is stored as code and description joined by a hyphen: cnae "A1" with
			// cnaeDescricao "B" gives "A1-B". Only the presence of cnae is checked.
			if (!string.IsNullOrEmpty(jDados["cnae"]?.ToString()))
			{
				string cnaeMaisDescricao = jDados["cnae"].ToString() + "-" + jDados["cnaeDescricao"].ToString();
				qtd += CriarAtributoEntidade(jEntidadeAtributos, cnaeMaisDescricao, entidadePadrao, entidadeModelo, "CNAE");
			}

			qtd += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "tipoEmpresa", "Matriz/Filial");
			qtd += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "naturezaJuridica", "Natureza");
			qtd += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "regimeTributario", "Regime Tributário");
			qtd += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "idadeEmpresa", "Idade da Empresa");
			qtd += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "quantidadeFuncionarios", "Quantidade de Funcionários");

			if (qtd > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Tax-status entity built from the company's dadosCadastrais, holding situacaoCadastral
		/// and its date. Its mapping is identical to the person version below.
		/// </summary>
		private Entidade CriarEntidadePessoaJuridicaSituacaoReceita(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Situação na Receita");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "situacaoCadastral", "Situação na Receita");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataSituacaoCadastral", "Data da Consulta");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Tax-status entity for a person, with the same two fields as the company version, read
		/// from the person's dadosCadastrais.
		/// </summary>
		private Entidade CriarEntidadePessoaFisicaSituacaoReceita(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Situação na Receita");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "situacaoCadastral", "Situação na Receita");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataSituacaoCadastral", "Data da Consulta");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Death entity with a single field, so an answer without obitoProvavel produces no entity
		/// at all.
		/// </summary>
		private Entidade CriarEntidadeObito(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Óbito");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "obitoProvavel", "Provavel Óbito");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Phone entity from one item of a moveis or fixos array, with number, carrier, relation
		/// and do-not-disturb fields.
		/// </summary>
		private Entidade CriarEntidadeTelefone(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numero", "Número");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "operadora", "Operadora");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "relacao", "Relação");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "naoPerturbe", "Não Perturbe");


			// The first child of an aplicativos object is its first property, whose text includes
			// its name and so is non-empty. The test therefore passes whenever aplicativos has any
			// property, and whatsApp is then read from it.
			if (!string.IsNullOrEmpty(jDados.SelectToken("aplicativos").FirstOrDefault()?.ToString()))
			{
				var jAplicativos = jDados["aplicativos"] as JObject;
				qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jAplicativos, entidadePadrao, entidadeModelo, "whatsApp", "WhatsApp");
			}

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Employer entity from an employment-history item, with CNPJ and company name only.
		/// </summary>
		private Entidade CriarEntidadeEmpregador(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			string cnpj = jDados["cnpj"]?.ToString();
			if (!string.IsNullOrEmpty(cnpj))
			{
				cnpj = StringHelper.SomenteNumeros(cnpj);
			}

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cnpj, entidadePadrao, entidadeModelo, "CNPJ");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "razaoSocial", "Razão Social");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Address entity from a person or company address item. Street parts, city, state and CEP
		/// are counted; coordinates are not.
		/// </summary>
		private Entidade CriarEntidadePessoaFisicaEndereco(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "tipoLogradouro", "Tipo do Logradouro");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "logradouro", "Logradouro");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numero", "Número");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "complemento", "Complemento");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "bairro", "Bairro");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "cidade", "Cidade");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "uf", "UF");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "cep", "CEP");

			// Coordinates go into default attributes with the decimal point turned into a comma,
			// so "-23.55" becomes "-23,55". The indexer result is used directly, so an item
			// lacking latitude or longitude throws, and the caller's try drops the whole address.
			CriarAtributoPadraoEntidade(jEntidadeAtributos, jDados["latitude"].ToString().Replace(".", ","), "Latitude");
			CriarAtributoPadraoEntidade(jEntidadeAtributos, jDados["longitude"].ToString().Replace(".", ","), "Longitude");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Address entity for name-search results, with no street type or CEP, and coordinates kept
		/// as received.
		/// </summary>
		private Entidade CriarEntidadePessoaFisicaEnderecoPorNome(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "logradouro", "Logradouro");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numero", "Número");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "complemento", "Complemento");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "bairro", "Bairro");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "cidade", "Cidade");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "uf", "UF");

			CriarAtributoPadraoEntidade(jEntidadeAtributos, jDados, "latitude", "Latitude");
			CriarAtributoPadraoEntidade(jEntidadeAtributos, jDados, "longitude", "Longitude");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Email entity from the email field of one emails item.
		/// </summary>
		private Entidade CriarEntidadeEmail(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Email");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "email", "Email");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Email entity from a plain string, used for the searched address in the email flow; an
		/// empty string gives null.
		/// </summary>
		private Entidade CriarEntidadeEmailStr(String email, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Email");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, email, entidadePadrao, entidadeModelo, "Email");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Phone entity holding only the number passed in, used for the searched number in the
		/// phone flow.
		/// </summary>
		private Entidade CriarEntidadeTelefoneStr(String telefone, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Telefone");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, telefone, entidadePadrao, entidadeModelo, "Número");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Builds the company side of a person's shareholding item: a Pessoa Jurídica from cnpj and
		/// razaoSocial.
		/// </summary>
		private Entidade CriarEntidadePessoaFisicaSociedade(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			string cnpj = jDados["cnpj"]?.ToString();
			if (!string.IsNullOrEmpty(cnpj))
			{
				cnpj = StringHelper.SomenteNumeros(cnpj);
			}

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cnpj, entidadePadrao, entidadeModelo, "CNPJ");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "razaoSocial", "Razão Social");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Builds the partner side of a company's socios item: a Pessoa Física whose CPF comes from
		/// documento and whose name comes from nomeOuRazaoSocial.
		/// </summary>
		private Entidade CriarEntidadePessoaJuridicaSocio(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			string cpf = jDados["documento"]?.ToString();
			if (!string.IsNullOrEmpty(cpf))
			{
				cpf = StringHelper.SomenteNumeros(cpf);
			}

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cpf, entidadePadrao, entidadeModelo, "CPF");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nomeOuRazaoSocial", "Nome");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Chooses the owner builder by list key: "pessoaFisica" gives a person, and any other key
		/// gives a company.
		/// </summary>
		private Entidade CriarEntidadeEmailTelefonePessoaRelacionada(JToken jDados, Entidade eEntidade, string chave)
		{
			if (chave == "pessoaFisica")
			{
				return CriarEntidadeEmailPessoaFisica(jDados, eEntidade);
			}
			else
			{
				return CriarEntidadeEmailsPessoaJuridica(jDados, eEntidade);
			}
		}

		/// <summary>
		/// Company owner from an email or phone answer item, with CNPJ and company name.
		/// </summary>
		private Entidade CriarEntidadeEmailsPessoaJuridica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			string cnpj = jDados["cnpj"]?.ToString();
			if (!string.IsNullOrEmpty(cnpj))
			{
				cnpj = StringHelper.SomenteNumeros(cnpj);
			}

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cnpj, entidadePadrao, entidadeModelo, "CNPJ");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "razaoSocial", "Razão Social");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Person owner from an email or phone answer item. The mother's name is read from nomeMae
		/// here, not from maeNome as in dadosCadastrais.
		/// </summary>
		private Entidade CriarEntidadeEmailPessoaFisica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}

			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			string cpf = jDados["cpf"]?.ToString();
			if (!string.IsNullOrEmpty(cpf))
			{
				cpf = StringHelper.SomenteNumeros(cpf);
			}

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cpf, entidadePadrao, entidadeModelo, "CPF");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nome", "Nome");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataNascimento", "Data de Nascimento");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nomeMae", "Nome da Mãe");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Address from an email or phone owner item, limited to city and state.
		/// </summary>
		private Entidade CriarEntidadeEmailEndereco(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "cidade", "Cidade");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "uf", "UF");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Builds a related party that may be a person or a company, decided by the raw documento.
		/// Longer than 14 characters means Pessoa Jurídica; otherwise, including when absent, it is
		/// Pessoa Física. Example: an 18-character document selects the company mapping, and an
		/// 11-digit one the person mapping.
		/// </summary>
		private Entidade CriarEntidadePessoaFisicaRelacao(JToken jDados, Entidade eEntidade)
		{
			string tipoEntidade = "Pessoa Física";

			if (!string.IsNullOrEmpty(jDados["documento"]?.ToString()))
			{
				// Length is measured before StringHelper.SomenteNumeros runs, so every character
				// of the raw text counts toward the 14.
				if (jDados["documento"]?.ToString().Length > 14)
				{
					tipoEntidade = "Pessoa Jurídica";
				}
			}

			int qtdDadosPreenchidos = 0;

			// The lookup uses whichever type was chosen above, so the model and the attribute
			// names below follow that choice.
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == tipoEntidade);
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			// nomeOuRazaoSocial and dataNascimentoOuAbertura land in person or company attributes
			// depending on the branch.
			if (tipoEntidade == "Pessoa Física")
			{
				string cpf = jDados["documento"]?.ToString();
				if (!string.IsNullOrEmpty(cpf))
				{
					cpf = StringHelper.SomenteNumeros(cpf);
				}

				qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nomeOuRazaoSocial", "Nome");
				qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cpf, entidadePadrao, entidadeModelo, "CPF");
				qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataNascimentoOuAbertura", "Data de Nascimento");
			}
			else
			{
				string cnpj = jDados["documento"]?.ToString();
				if (!string.IsNullOrEmpty(cnpj))
				{
					cnpj = StringHelper.SomenteNumeros(cnpj);
				}

				qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cnpj, entidadePadrao, entidadeModelo, "CNPJ");
				qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nomeOuRazaoSocial", "Razão Social");
				qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataNascimentoOuAbertura", "Data de Abertura");
			}

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Sale-communication entity from the comunicacaoVenda section of the base vehicle answer.
		/// </summary>
		private Entidade CriarEntidadeComunicacaodeVenda(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Comunicação de Venda");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "indicadorComunicacaoVenda", "Indicador de Comunicação de Venda");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "anoExercicioLicenciamento", "Ano de Exercicio do Licenciamento");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataVenda", "Data da Venda");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataInclusaoVenda", "Data de Inclusão da Venda");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "documentoFinanciado", "Documento Financiado");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// First vehicle stage. Identifiers (plate, chassis, engine number) and description fields
		/// come from two separate tokens but are written to one entity.
		/// </summary>
		private Entidade CriarEntidadeVeiculoDescricao(JToken jDescricao, JToken jIdentificadores, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Veículo");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			bool criada = false;

			if (eEntidade == null)
			{
				criada = true;
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			// Each stage counts only its own writes; fields already present from an earlier stage
			// add nothing.
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jIdentificadores, entidadePadrao, entidadeModelo, "placa", "Placa");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jIdentificadores, entidadePadrao, entidadeModelo, "chassi", "Chassi");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jIdentificadores, entidadePadrao, entidadeModelo, "numeroMotor", "Número do Motor Atual");

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDescricao, entidadePadrao, entidadeModelo, "marcaModelo", "Modelo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDescricao, entidadePadrao, entidadeModelo, "anoModelo", "Ano Modelo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDescricao, entidadePadrao, entidadeModelo, "anoFabricacao", "Ano Fabricação");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDescricao, entidadePadrao, entidadeModelo, "cor", "Cor");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDescricao, entidadePadrao, entidadeModelo, "combustivel", "Combustível");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDescricao, entidadePadrao, entidadeModelo, "cilindradas", "Cilindradas");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDescricao, entidadePadrao, entidadeModelo, "especie", "Espécie");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDescricao, entidadePadrao, entidadeModelo, "capacidadePassageiros", "Capacidade de Passageiros");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			else
			{
				if (criada)
				{
					return null;
				}
				return eEntidade;
			}
		}

		/// <summary>
		/// Vehicle stage that adds registration movement fields. Unlike the earlier builders, it
		/// has no created flag. It returns null only when it wrote nothing and the entity has no
		/// specific attributes at all. Otherwise it always rehashes and stores, even with nothing
		/// new.
		/// </summary>
		private Entidade CriarEntidadeVeiculoMovimentacao(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Veículo");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "documentoFaturado", "Número Documento Faturado");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "procedencia", "Procedência");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "situacao", "Situação do Veículo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "ultimaAtualizacao", "Data Última Atualização");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "situacaoChassi", "Situação do Chassi");

			// Example: a vehicle already holding Placa from the description stage, plus an empty
			// movimentacao, gives a count of 0 but a non-empty AtributosEspecificos, so the entity
			// is returned.
			if (qtdDadosPreenchidos == 0 && jEntidadeAtributos["AtributosEspecificos"].Count() == 0)
			{
				return null;
			}

			var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
			AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

			eEntidade.SetJAtributos(jEntidadeAtributos, true);

			return eEntidade;
		}

		/// <summary>
		/// Technical-sheet stage, with the same null rule as the movement stage.
		/// </summary>
		private Entidade CriarEntidadeVeiculoFichaTecnica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Veículo");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "pesoBrutoTotal", "Peso Bruto Total");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "potencia", "Potência");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "capacidadeCarga", "Capacidade de Carga");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numeroEixos", "Número de Eixos");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "tipoCarroceria", "Tipo de Carroceria");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "tipo", "Tipo de Veículo");


			if (qtdDadosPreenchidos == 0 && jEntidadeAtributos["AtributosEspecificos"].Count() == 0)
			{
				return null;
			}

			var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
			AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

			eEntidade.SetJAtributos(jEntidadeAtributos, true);

			return eEntidade;
		}

		/// <summary>
		/// Vehicle location as an Endereço entity from municipio and uf. The null rule is the same,
		/// which for a new entity means null when both are empty.
		/// </summary>
		private Entidade CriarEntidadeVeiculoLocalizacao(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Endereço");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "municipio", "Cidade");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "uf", "UF");

			if (qtdDadosPreenchidos == 0 && jEntidadeAtributos["AtributosEspecificos"].Count() == 0)
			{
				return null;
			}

			var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
			AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

			eEntidade.SetJAtributos(jEntidadeAtributos, true);

			return eEntidade;
		}

		private Entidade CriarEntidadeVeiculoIdentificadores(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Veículo");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numeroMotorAtual", "Número do Motor Atual");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numeroMotorOriginal", "Número do Motor Original");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "chassi", "Chassi");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "renavam", "Renavam");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "placa", "Placa");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numeroCarroceria", "Número da Carroceria");

			if (qtdDadosPreenchidos == 0 && jEntidadeAtributos["AtributosEspecificos"].Count() == 0)
			{
				return null;
			}

			var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
			AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

			eEntidade.SetJAtributos(jEntidadeAtributos, true);

			return eEntidade;
		}

		/// <summary>
		/// Chassis-decoding stage that adds decoded fields to the vehicle, with the same null rule.
		/// </summary>
		private Entidade CriarEntidadeVeiculoDecodificacaoChassi(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Veículo");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;

			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "regiaoGeografica", "Região Geográfica");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "localizacaoFabrica", "Localização da Fábrica");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "verificadorSerial", "Verificador Serial");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "paisOrigem", "País Origem");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "motor", "Motor");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "portas", "Portas");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numeroIrregularidades", "Número de Irregularidades");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "versao", "Versão");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "fabricante", "Fabricante");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "tracao", "Tração");

			if (qtdDadosPreenchidos == 0 && jEntidadeAtributos["AtributosEspecificos"].Count() == 0)
			{
				return null;
			}

			var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
			AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

			eEntidade.SetJAtributos(jEntidadeAtributos, true);

			return eEntidade;
		}

		private Entidade CriarEntidadeCondutorPessoaFisica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			string cpf = jDados["documento"]?.ToString();
			if (!string.IsNullOrEmpty(cpf))
			{
				cpf = StringHelper.SomenteNumeros(cpf);
			}
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nome", "Nome");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cpf, entidadePadrao, entidadeModelo, "CPF");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "rg", "RG");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "naturalidade", "Naturalidade");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nomeMae", "Nome da Mãe");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataNascimento", "Data de Nascimento");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numeroCnh", "CNH");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "modeloCnh", "Modelo CNH");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "categoria", "Categoria da CNH");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataPrimeiraHabilitacao", "Data da Primeira Habilitação");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataVencimentoCnh", "Data de Vencimento da CNH");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "situacao", "Situação CNH");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			return null;
		}

		private Entidade CriarEntidadeCondutorPessoaJuridica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			string cnpj = jDados["documento"]?.ToString();
			if (!string.IsNullOrEmpty(cnpj))
			{
				cnpj = StringHelper.SomenteNumeros(cnpj);
			}
            qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nome", "Razão Social");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cnpj, entidadePadrao, entidadeModelo, "CNPJ");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataAbertura", "Data de Abertura");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			return null;
		}

		private Entidade CriarEntidadeVeiculoProprietarioPessoaFisica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			string cpf = jDados["documento"]?.ToString();
			if (!string.IsNullOrEmpty(cpf))
			{
				cpf = StringHelper.SomenteNumeros(cpf);
			}
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nome", "Nome");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cpf, entidadePadrao, entidadeModelo, "CPF");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			return null;
		}

		private Entidade CriarEntidadeVeiculoProprietarioPessoaJuridica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			string cnpj = jDados["documento"]?.ToString();
			if (!string.IsNullOrEmpty(cnpj))
			{
				cnpj = StringHelper.SomenteNumeros(cnpj);
			}
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nome", "Razão Social");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cnpj, entidadePadrao, entidadeModelo, "CNPJ");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataAbertura", "Data de Abertura");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			return null;
		}

		private Entidade CriarEntidadeVeiculoProprietarioAtualPessoaFisica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Física");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			string cpf = jDados["documentoComprador"]?.ToString();
			if (!string.IsNullOrEmpty(cpf))
			{
				cpf = StringHelper.SomenteNumeros(cpf);
			}
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cpf, entidadePadrao, entidadeModelo, "CPF");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			return null;
		}

		private Entidade CriarEntidadeVeiculoProprietarioAtualPessoaJuridica(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Pessoa Jurídica");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			string cnpj = jDados["documentoComprador"]?.ToString();
			if (!string.IsNullOrEmpty(cnpj))
			{
				cnpj = StringHelper.SomenteNumeros(cnpj);
			}
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, cnpj, entidadePadrao, entidadeModelo, "CNPJ");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			return null;
		}

		/// <summary>
		/// Debt entity from the whole debitosPendentes object. These later builders return null
		/// whenever nothing was written, whether or not an entity was passed in.
		/// </summary>
		private Entidade CriarEntidadeVeiculoDebito(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Débito");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "ipva", "IPVA");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dpvat", "DPVAT");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "multas", "Multas");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "licenciamento", "Licenciamento");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			return null;
		}

		private Entidade CriarEntidadeVeiculoRestricao(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Restrição");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "tipoRegistro", "Tipo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "tribunal", "Tribunal");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "mensagem", "Mensagem");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "orgaoJudicial", "Orgão Judicial");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numeroProcesso", "Número do Processo");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			return null;
		}

		/// <summary>
		/// Auction entity from one historicoLeiloes.leilao item.
		/// </summary>
		private Entidade CriarEntidadeVeiculoLeilao(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Leilão");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "leiloeiro", "Leiloeiro");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "condicaoGeral", "Condição Geral");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "lote", "Lote");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "comitente", "Comitente");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "data", "Data");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "patio", "Patio");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			return null;
		}

		/// <summary>
		/// Auction detail entity from an item's detalhes object; every listed key that is absent or
		/// empty simply adds 0.
		/// </summary>
		private Entidade CriarEntidadeVeiculoLeilaoDetalhe(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Detalhes do Leilão");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheInterior", "Detalhe do Interior");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheRodas", "Detalhe das Rodas");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheFrente", "Detalhe da Frente");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheArCondicionado", "Detalhe do Ar Condicionado");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheLateralEsquerda", "Detalhe da Lateral Esquerda");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheLateralDireita", "Detalhe da Lateral Direita");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheTraseira", "Detalhe da Traseira");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheTeto", "Detalhe do Teto");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheCambio", "Detalhe do Câmbio");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheCarroceria", "Detalhe da Carroceria");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheChassi", "Detalhe do Chassi");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheMecanica", "Detalhe da Mecânica");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheMotor", "Detalhe do Motor");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "detalheDirecaoHidraulica", "Detalhe da Direção Hidráulica");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "importado", "Importado");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "kilometragem", "Kilometragem");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "condicaoGeralDoVeiculo", "Condição Geral do Veículo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "queimado", "Queimado");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "anoFabricacao", "Ano de Fabricação");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "percentualSobreRef", "Percentual Sobre Referência");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "observacoes", "Observações");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "categoria", "Categoria");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "quantidadeDeEixos", "Quantidade de Eixo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "cor", "Cor");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "anoModelo", "Ano de Modelo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "combustivel", "Combustível");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "chassi", "Chassi");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "aceitacaoVeiculo", "Aceitação do Veículo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "score", "Score");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "marca", "Marca");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "modelo", "Modelo");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "airbag", "Airbag");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "placa", "Placa");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "renavam", "Renavam");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "uf", "UF");

			if (qtdDadosPreenchidos > 0)
			{
				var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
				AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

				eEntidade.SetJAtributos(jEntidadeAtributos, true);

				return eEntidade;
			}
			return null;
		}

		/// <summary>
		/// Lien entity from the gravame object of the second vehicle answer, following the vehicle
		/// stages' null rule.
		/// </summary>
		private Entidade CriarEntidadeVeiculoGravame(JToken jDados, Entidade eEntidade)
		{
			EntidadePadrao entidadePadrao = this.itemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Gravame");
			EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);

			if (eEntidade == null)
			{
				eEntidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
			}
			var jEntidadeAtributos = eEntidade.GetJAtributos();
			AtributoHelper.SetValorAtributo(jEntidadeAtributos, this.parametrosSetAtributosEntidadesPadrao);

			int qtdDadosPreenchidos = 0;
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "ufGravame", "UF do Gravame");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nomeAgente", "Nome do Agente");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "status", "Status");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "ufPlaca", "UF da Placa");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "documentoAgente", "Documento do Agente");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "numero", "Número do Gravame");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "agenteFinanceiro", "Agente Financeiro");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "dataInclusao", "Data de Inclusão");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "documentoFinanciado", "Documento Financiado");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "nomeFinanciado", "Nome Financiado");
			qtdDadosPreenchidos += CriarAtributoEntidade(jEntidadeAtributos, jDados, entidadePadrao, entidadeModelo, "restricaoFinanceira", "Restrição Financeira");

			if (qtdDadosPreenchidos == 0 && jEntidadeAtributos["AtributosEspecificos"].Count() == 0)
			{
				return null;
			}

			var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = entidadeModelo.Nome, AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(eEntidade) };
			AtributoHelper.SetHashDiscriminadores(jEntidadeAtributos, parametrosGet);

			eEntidade.SetJAtributos(jEntidadeAtributos, true);

			return eEntidade;
		}

		#endregion
		#region Métodos de Criação de Ligação

		/// <summary>
		/// Builds a link of the provider type named nome between two entities. It resolves the
		/// model, creates the link for the logged-in user, stamps Origem, and computes the hash
		/// from the model's attributes flagged Discriminador. AdicionarLigacaoNaListaDeLigacoes
		/// compares that hash, together with the endpoints, to spot duplicates.
		/// </summary>
		public Ligacao CriarLigacao(Entidade entidadeA, Entidade entidadeB, string nome)
		{
			// nome must match an interface name in the provider's link list; each Desserializar
			// call passes the link kind it wants here.
			LigacaoPadrao ligPadrao = this.itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
			LigacaoModelo ligModelo = ModeloHelper.GetLigacao(App.Modelo, ligPadrao.NomeNoCaseboard);

			Ligacao lig = new Ligacao(ligModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

			var jLigacaoAtributos = lig.GetJAtributos();
			AtributoHelper.SetValorAtributo(jLigacaoAtributos, this.parametrosSetAtributosLigacaoPadrao);

			// Discriminators come from the link model here, while the entity builders take them
			// from EntidadeHelper.
			var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = ligModelo.Nome, AtributosDiscriminadores = ligModelo.Atributos.Where(atr => atr.Discriminador == true).ToList() };
			AtributoHelper.SetHashDiscriminadores(jLigacaoAtributos, parametrosGet);
			lig.SetJAtributos(jLigacaoAtributos, true);
			// After these two assignments, the link's endpoints are exactly the instances passed
			// in.
			lig.EntidadeA = entidadeA;
			lig.EntidadeB = entidadeB;

			return lig;
		}

		/// <summary>
		/// Employment link that adds role description, estimated income and its reference date from
		/// the history item. Write counts are ignored, so missing fields just leave the attributes
		/// unset.
		/// </summary>
		public Ligacao CriarLigacaoEmpregado(Entidade entidadeA, Entidade entidadeB, string nome, JToken jDados)
		{
			LigacaoPadrao ligPadrao = this.itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
			LigacaoModelo ligModelo = ModeloHelper.GetLigacao(App.Modelo, ligPadrao.NomeNoCaseboard);

			Ligacao lig = new Ligacao(ligModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

			var jLigacaoAtributos = lig.GetJAtributos();
			AtributoHelper.SetValorAtributo(jLigacaoAtributos, this.parametrosSetAtributosLigacaoPadrao);

			CriarAtributoLigacao(jLigacaoAtributos, jDados, ligPadrao, ligModelo, "cboDescricao", "Função");
			CriarAtributoLigacao(jLigacaoAtributos, jDados, ligPadrao, ligModelo, "rendaEstimada", "Renda Estimada");
			CriarAtributoLigacao(jLigacaoAtributos, jDados, ligPadrao, ligModelo, "rendaDataRef", "Data de Referência da Renda");

			var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = ligModelo.Nome, AtributosDiscriminadores = ligModelo.Atributos.Where(atr => atr.Discriminador == true).ToList() };
			AtributoHelper.SetHashDiscriminadores(jLigacaoAtributos, parametrosGet);
			lig.SetJAtributos(jLigacaoAtributos, true);
			lig.EntidadeA = entidadeA;
			lig.EntidadeB = entidadeB;

			return lig;
		}

		/// <summary>
		/// Related-party link carrying the reference record's relacao text as its Relação
		/// attribute.
		/// </summary>
		public Ligacao CriarLigacaoRelacao(Entidade entidadeA, Entidade entidadeB, string nome, JToken jDados)
		{
			LigacaoPadrao ligPadrao = this.itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
			LigacaoModelo ligModelo = ModeloHelper.GetLigacao(App.Modelo, ligPadrao.NomeNoCaseboard);

			Ligacao lig = new Ligacao(ligModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

			var jLigacaoAtributos = lig.GetJAtributos();
			AtributoHelper.SetValorAtributo(jLigacaoAtributos, this.parametrosSetAtributosLigacaoPadrao);

			CriarAtributoLigacao(jLigacaoAtributos, jDados, ligPadrao, ligModelo, "relacao", "Relação");

			var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = ligModelo.Nome, AtributosDiscriminadores = ligModelo.Atributos.Where(atr => atr.Discriminador == true).ToList() };
			AtributoHelper.SetHashDiscriminadores(jLigacaoAtributos, parametrosGet);
			lig.SetJAtributos(jLigacaoAtributos, true);
			lig.EntidadeA = entidadeA;
			lig.EntidadeB = entidadeB;

			return lig;
		}

		/// <summary>
		/// Partnership link with role, entry and exit dates, stake percentage and stake value, all
		/// read from the same socios or shareholding item.
		/// </summary>
		public Ligacao CriarLigacaoSociedade(Entidade entidadeA, Entidade entidadeB, string nome, JToken jDados)
		{
			LigacaoPadrao ligPadrao = this.itemPadrao.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == nome);
			LigacaoModelo ligModelo = ModeloHelper.GetLigacao(App.Modelo, ligPadrao.NomeNoCaseboard);


			Ligacao lig = new Ligacao(ligModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

			var jLigacaoAtributos = lig.GetJAtributos();
			AtributoHelper.SetValorAtributo(jLigacaoAtributos, this.parametrosSetAtributosLigacaoPadrao);

			CriarAtributoLigacao(jLigacaoAtributos, jDados, ligPadrao, ligModelo, "cargo", "Cargo");
			CriarAtributoLigacao(jLigacaoAtributos, jDados, ligPadrao, ligModelo, "dataEntrada", "Data de Entrada");
			CriarAtributoLigacao(jLigacaoAtributos, jDados, ligPadrao, ligModelo, "dataSaida", "Data de Saída");
			CriarAtributoLigacao(jLigacaoAtributos, jDados, ligPadrao, ligModelo, "participacao", "Percentual de Participação");
			CriarAtributoLigacao(jLigacaoAtributos, jDados, ligPadrao, ligModelo, "valorParticipacao", "Valor da Participação");

			var parametrosGet = new AtributoHelperGetParametros() { RetornarComoString = true, NomeObjeto = ligModelo.Nome, AtributosDiscriminadores = ligModelo.Atributos.Where(atr => atr.Discriminador == true).ToList() };
			AtributoHelper.SetHashDiscriminadores(jLigacaoAtributos, parametrosGet);
			lig.SetJAtributos(jLigacaoAtributos, true);
			lig.EntidadeA = entidadeA;
			lig.EntidadeB = entidadeB;

			return lig;
		}

		#endregion
		#region Métodos de ajuda para Atribuição de Atributos na Entidade e Ligação

		/// <summary>
		/// Writes one JSON field into an entity's specific attributes and returns 1 when written, 0
		/// otherwise. The interface name maps to the provider's AtributoPadrao, whose
		/// NomeNoCaseboard names the model attribute. The first write wins: an attribute already
		/// present is left alone, which lets vehicle stages and merges add data without
		/// overwriting.
		/// </summary>
		public static int CriarAtributoEntidade(JObject jAtributos, JToken jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeJson, string nomeInterface)
		{
			AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
			AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

			// Example: if Nome is already set, a later call for nome returns 0 and changes
			// nothing, whatever value the JSON holds.
			if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
			{
				// Missing keys, empty strings and JSON nulls, whose text is empty, are all treated
				// as absent.
				if (!String.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
				{
					AtributoHelperSetParametros atributoParametros = new AtributoHelperSetParametros();
					{
						atributoParametros.AtributoModelo = atributoModelo;
						atributoParametros.ValorAtributo = jDados[nomeJson].ToString();
						atributoParametros.MascaraCustomizada = "";
						atributoParametros.GerarHash = false;
					}
					// A value that SetValorAtributo rejects by throwing is dropped and counts 0,
					// so one bad field never stops the rest of a builder.
					try
					{
						AtributoHelper.SetValorAtributo(jAtributos, atributoParametros);
					}
					catch
					{
						return 0;
					}
					return 1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Same rule for a value already extracted as a string, such as a filtered CPF or a joined
		/// CNAE; null or empty gives 0.
		/// </summary>
		public static int CriarAtributoEntidade(JObject jAtributos, string jDados, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
		{
			AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
			AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

			if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
			{
				if (!String.IsNullOrEmpty(jDados))
				{
					AtributoHelperSetParametros atributoParametros = new AtributoHelperSetParametros();
					{
						atributoParametros.AtributoModelo = atributoModelo;
						atributoParametros.ValorAtributo = jDados;
						atributoParametros.MascaraCustomizada = "";
						atributoParametros.GerarHash = false;
					}
					try
					{
						AtributoHelper.SetValorAtributo(jAtributos, atributoParametros);
					}
					catch
					{
						return 0;
					}
					return 1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Writes into a default attribute found by display name in the default entity list. There
		/// is no already-present check, so it overwrites. Being static, it reads the list anew
		/// instead of using the instance field.
		/// </summary>
		public static int CriarAtributoPadraoEntidade(JObject jAtributos, JToken jDados, string nomeJson, string nomeExibicaoAtributo)
		{
			AtributoModelo atributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == nomeExibicaoAtributo);

			if (!String.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
			{
				AtributoHelperSetParametros atributoParametros = new AtributoHelperSetParametros();
				{
					atributoParametros.AtributoModelo = atributoModelo;
					atributoParametros.ValorAtributo = jDados[nomeJson].ToString();
					atributoParametros.MascaraCustomizada = "";
					atributoParametros.GerarHash = false;
				}
				try
				{
					AtributoHelper.SetValorAtributo(jAtributos, atributoParametros);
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
		/// String overload, used for the address coordinates after decimal conversion.
		/// </summary>
		public static int CriarAtributoPadraoEntidade(JObject jAtributos, string jDados, string nomeExibicaoAtributo)
		{
			AtributoModelo atributoModelo = AtributoHelper.GetAtributosPadraoEntidade().FirstOrDefault(atr => atr.Nome == nomeExibicaoAtributo);

			if (!String.IsNullOrEmpty(jDados))
			{
				AtributoHelperSetParametros atributoParametros = new AtributoHelperSetParametros();
				{
					atributoParametros.AtributoModelo = atributoModelo;
					atributoParametros.ValorAtributo = jDados;
					atributoParametros.MascaraCustomizada = "";
					atributoParametros.GerarHash = false;
				}
				try
				{
					AtributoHelper.SetValorAtributo(jAtributos, atributoParametros);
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
		/// Link counterpart of CriarAtributoEntidade, with the same first-write-wins and
		/// empty-value rules, using the provider's LigacaoPadrao.
		/// </summary>
		public static int CriarAtributoLigacao(JObject jAtributos, JToken jDados, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeJson, string nomeInterface)
		{
			AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
			AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);

			if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
			{
				if (!String.IsNullOrEmpty(jDados[nomeJson]?.ToString()))
				{
					AtributoHelperSetParametros atributoParametros = new AtributoHelperSetParametros();
					{
						atributoParametros.AtributoModelo = atributoModelo;
						atributoParametros.ValorAtributo = jDados[nomeJson].ToString();
						atributoParametros.MascaraCustomizada = "";
						atributoParametros.GerarHash = false;
					}
					try
					{
						AtributoHelper.SetValorAtributo(jAtributos, atributoParametros);
					}
					catch
					{
						return 0;
					}
					return 1;
				}
			}
			return 0;
		}

		#endregion

		#region Métodos de ajuda de modais de boas vindas do Assertiva
		/// <summary>
		/// Returns localized help text telling the user how each kind of response item is obtained
		/// from this service. Null, or any type not listed, falls to the not-available label. The
		/// six vehicle-related types from Condutor onward share one label.
		/// </summary>
		internal static string GetDescricaoDeItemRespostaDaConsulta(TipoEntidadeED? tipoEntidade)
		{
			if (tipoEntidade != null)
			{
				switch (tipoEntidade)
				{
					case TipoEntidadeED.SociedadeEmpresarioEntidadeEmpresarial:
						return Lang.Label("Para_consultar_pessoas_relacionadas_com_o_item_de_pesquisa_e_realizada_uma_consulta_encadeada_no_Webservice_consumindo_no_total_2_creditos_de_consulta");
					case TipoEntidadeED.RelacaoDePessoas:
						// The label has two placeholders, filled with the localized words for
						// Empresa and Pessoa, in that order.
						return Lang.Label("Para_consultar_P0_relacionadas_com_o_item_de_pesquisa_P1_e_consumido_apenas_1_credito_de_consulta", Lang.Label("Empresa"), Lang.Label("Pessoa"));
					case TipoEntidadeED.endereco:
						return Lang.Label("Na_consulta_pelos_itens_de_pesquisa_Pessoa_Empresa_Telefone_e_Email_o_endereco_relacionado_esta_contido_na_estrutura_de_resposta_da_consulta_consumindo_apenas_1_credito");
					case TipoEntidadeED.telefone:
						return Lang.Label("Na_consulta_pelos_itens_de_pesquisa_Pessoa_e_Empresa_o_telefone_relacionado_esta_contido_na_estrutura_de_resposta_da_consulta_consumindo_apenas_1_credito");
					case TipoEntidadeED.email:
						return Lang.Label("Na_consulta_pelos_itens_de_pesquisa_Pessoa_e_Empresa_o_email_relacionado_esta_contido_na_estrutura_de_resposta_da_consulta_consumindo_apenas_1_credito");
					case TipoEntidadeED.obito:
						return Lang.Label("A_informacao_de_obito_vinculada_ao_item_de_pesquisa_Pessoa_consome_apenas_1_credito_de_consulta");
					case TipoEntidadeED.situacaoreceita:
						return Lang.Label("Na_consulta_pelos_itens_de_pesquisa_Pessoa_e_Empresa_a_situacao_na_receita_esta_contida_na_estrutura_de_resposta_da_consulta_consumindo_apenas_1_credito");
					case TipoEntidadeED.veiculo:
						return Lang.Label("O_item_P0_esta_disponivel_apenas_como_item_de_pesquisa", Lang.Label("Veiculo"));
					case TipoEntidadeED.Condutor:
					case TipoEntidadeED.VeiculoProprietarioAtual:
					case TipoEntidadeED.VeiculoProprietario:
					case TipoEntidadeED.veiculodebito:
					case TipoEntidadeED.veiculogravame:
					case TipoEntidadeED.veiculorestricao:
						return Lang.Label("Este_item_esta_disponivel_como_parte_da_resposta_de_consulta_por_P0", Lang.Label("Veiculo"));
				}
			}
			return Lang.Label("Este_item_de_resposta_nao_esta_disponivel_no_servico");
		}
		#endregion

		/// <summary>
		/// Plain data class for vehicle request options. Property names are lowercase, so with
		/// default Newtonsoft settings they serialize to keys of the same spelling. Only placa,
		/// binEstadual and modulosSelecionados start with non-default values.
		/// </summary>
		public class JsonVeiculo
		{
			public string placa { get; set; } = string.Empty;
			public string chassi { get; set; }
			public string cpf { get; set; }
			public string cnpj { get; set; }
			public string numeroCrlv { get; set; }
			public string uf { get; set; }
			public string numeroMotor { get; set; }
			public bool histVeic { get; set; }
			public bool gravame { get; set; }
			public bool leilao { get; set; }
			public bool indicioSinistro { get; set; }
			public bool precificador { get; set; }
			public bool agregados { get; set; }
			public bool crlv { get; set; }
			public bool pt { get; set; }
			public bool binRenajud { get; set; }
			public bool binRF { get; set; }
			public bool binFederal { get; set; }
			public bool binEstadual { get; set; } = true;
			public bool decodificadorChassi { get; set; }
			public List<string> modulosSelecionados { get; set; } = new List<string>();

		}
	}
}
