/*
 * Builds Ligacao objects from data rows, expando objects and temporary-database rows, and reads,
 * searches and deduplicates their attributes through AtributoHelper. Every full builder follows
 * the same order: construct the link from its model, take its attribute JObject, write the model
 * attributes and then the standard link attributes with GerarHash off, compute the discriminator
 * hash once, and store the JObject back with SetJAtributos. The hash step must follow all the
 * writes, because it reads the discriminator values that were just written. GetIdBancoTemporario
 * reads the pipe-separated IdsBancosTemporarios string that the expando builder copies in.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Text;
using _solrezo.UTILS;
using _solrezo.Languages;

namespace _solrezo.Caseboard.Entities
{
	/// <summary>
	/// Esta classe possui métodos estáticos para auxiliar na manipulação de ligações.
	/// </summary>
    public static class LigacaoHelper
    {
        /// <summary>
        /// Método que retorna o valor de um determinado atributo na ligação.
		/// </summary>
		/// <param name="ligacao"></param>
		/// <param name="parametros"></param>
		/// <returns></returns>
		public static object GetValorAtributo(Ligacao ligacao, AtributoHelperGetParametros parametros)
        {
            // Reads the link's own attribute JObject and hands it to the JObject overload's logic
            // in AtributoHelper.
            return AtributoHelper.GetValorAtributo(ligacao.GetJAtributos(), parametros);
        }

        /// <summary>
        /// Método que retorna o valor de um determinado atributo na ligação.
		/// </summary>
		/// <param name="jAtributos"></param>
		/// <param name="parametros"></param>
		/// <returns></returns>
		public static object GetValorAtributo(JObject jAtributos, AtributoHelperGetParametros parametros)
        {
            return AtributoHelper.GetValorAtributo(jAtributos, parametros);
        }

		/// <summary>
		/// Método que altera o valor de um atributo e recalcula o hash de discriminadores.
		/// </summary>
		/// <param name="ligacao"></param>
		/// <param name="parametros"></param>
		public static void SetValorAtributo(Ligacao ligacao, AtributoHelperSetParametros parametros)
		{
			// atribui o novo valor ao atributo recebido por parâmetro.
			AtributoHelper.SetValorAtributo(ligacao, parametros);
		}

		/// <summary>
		/// Returns only the model attributes flagged as Discriminador, in model order, as a new
		/// list. The builders pass this list so that the hash is computed from these attributes.
		/// </summary>
		public static List<AtributoModelo> GetAtributosDiscriminadores(Ligacao ligacao)
		{
			return ligacao.LigacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList();
		}

		public static List<AtributoModelo> GetAtributosDiscriminadores(LigacaoModelo ligacaoModelo)
		{
			return ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList();
		}

		/// <summary>
		/// A model matches in either orientation. For origin model "Pessoa" and destination model
		/// "Veiculo", a model with EntidadesDe ["Veiculo"] and EntidadesPara ["Pessoa"] is returned
		/// as well as one listed the other way round.
		/// </summary>
		public static List<LigacaoModelo> GetLigacoesPossiveisEntreDuasEntidades(List<LigacaoModelo> ligacoes, Entidade entidadeOrigem, Entidade entidadeDestino)
		{
			return ligacoes.Where(lig => lig.EntidadesDe.Any(ent => ent == entidadeOrigem.EntidadeModelo.Nome) && lig.EntidadesPara.Any(ent => ent == entidadeDestino.EntidadeModelo.Nome) ||
						   lig.EntidadesDe.Any(ent => ent == entidadeDestino.EntidadeModelo.Nome) && lig.EntidadesPara.Any(ent => ent == entidadeOrigem.EntidadeModelo.Nome)).ToList();
		}

		#region Criar Ligação

		public static Ligacao CriarLigacaoGenerica(LigacaoModelo ligacaoGenerica, Entidade entidadeA, Entidade entidadeB, Usuario usuario)
		{
			var jAtributosPadrao = new JObject
			{
				["DataCriacao"] = DateTime.Now.ToString(CultureInfo.InvariantCulture),
				["UsuarioIdCriacao"] = usuario != null ? usuario.UsuarioID : -1 
			};

			//OBS: LIGAÇÃO ESTA COM ATRIBUTOS ESPEÇIFICOS VAZIO
			var jAtributos = new JObject { ["AtributosPadrao"] = jAtributosPadrao, ["AtributosEspecificos"] = new JObject() };

			// When usuario is null, the null-conditional passes a null user id to the constructor.
			Ligacao ligacao = new Ligacao(ligacaoGenerica, entidadeA, entidadeB, usuario?.UsuarioID);

			return ligacao;
		}

		public static Ligacao CriarLigacaoGenerica(LigacaoModelo ligacaoGenerica, Entidade entidadeA, Entidade entidadeB, DataRow row, Usuario usuario)
		{
			JObject jAtributosPadrao = new JObject();

			#region Atributos Padrão

			DateTime dataCriacao = DateTime.Now;

			// When the text does not parse, such as an empty string from DBNull, TryParse sets
			// dataCriacao to DateTime.MinValue rather than keeping DateTime.Now.
			DateTime.TryParse(row["datacriacao"].ToString(), out dataCriacao);

			jAtributosPadrao["DataCriacao"] = dataCriacao.ToString(CultureInfo.InvariantCulture);
			// The creator id is stored as the row's string form, not as a number.
			jAtributosPadrao["UsuarioIdCriacao"] = row["usuarioidcriacao"].ToString();

            DateTime dataAlteracao = dataCriacao;


            // The alteration date and user are written only when dataalteracao parses. A row with
            // a null alteration date therefore has no DataAlteracao or UsuarioIdAlteracao keys.
            if (DateTime.TryParse(row["dataalteracao"].ToString(), out dataAlteracao))
			{
				jAtributosPadrao["DataAlteracao"] = dataAlteracao.ToString(CultureInfo.InvariantCulture);
				jAtributosPadrao["UsuarioIdAlteracao"] = row["usuarioidalteracao"].ToString();
			}

			#endregion

			//OBS: LIGAÇÃO ESTA COM ATRIBUTOS ESPEÇIFICOS VAZIO
			var jAtributos = new JObject { ["AtributosPadrao"] = jAtributosPadrao, ["AtributosEspecificos"] = new JObject() };

			// Cria uma nova ligação.
			Ligacao ligacao = new Ligacao(jAtributos, entidadeA, entidadeB);

			// Adiciona o model da nova ligação.
			ligacao.LigacaoModelo = ligacaoGenerica;

			return ligacao;
		}

		/// <summary>
		/// Produces one link per row, in row order. Every link shares the same model and the same
		/// two entities, and an empty table gives an empty list.
		/// </summary>
		public static List<Ligacao> CriarLigacoesGenericas(LigacaoModelo ligacaoGenerica, Entidade entidadeA, Entidade entidadeB, DataTable table, Usuario usuario)
		{
			List<Ligacao> ligacoes = new List<Ligacao>();

			foreach (DataRow row in table.Rows)
			{
				ligacoes.Add(CriarLigacaoGenerica(ligacaoGenerica, entidadeA, entidadeB, row, usuario));
			}

			return ligacoes;
		}

		public static Ligacao CriarLigacao(LigacaoModelo ligacaoModelo, Entidade entidadeA, Entidade entidadeB, int? usuario, DataRow drLigacao)
		{
			// The entities are passed as null here and are assigned further down, before the hash
			// is computed.
			Ligacao ligacao = new Ligacao(ligacaoModelo, null, null, usuario);
			JObject jAtributos = ligacao.GetJAtributos();

			// GerarHash is false so that the hash is not computed after each single write. It is
			// computed once, after every attribute is set.
			AtributoHelperSetParametros setParameters = new AtributoHelperSetParametros
			{
				MascaraCustomizada = "",
				GerarHash = false
			};


			foreach (AtributoModelo atributo in ligacaoModelo.Atributos)
			{
				setParameters.AtributoModelo = atributo;

				// FotoIdentificacao columns hold bytes that are decoded as UTF-8 text. When the
				// column is null the attribute is skipped and keeps whatever value the constructor
				// gave it, whereas other types receive the empty string that DBNull.ToString
				// returns.
				if (atributo.Tipo == TipoDeDado.FotoIdentificacao)
				{
					if (drLigacao.IsNull(atributo.Nome))
					{
						continue;
					}

					setParameters.ValorAtributo = System.Text.Encoding.UTF8.GetString((byte[])drLigacao[atributo.Nome]);
				}
				else
				{
					setParameters.ValorAtributo = drLigacao[atributo.Nome].ToString();
				}
			    AtributoHelper.SetValorAtributo(jAtributos, setParameters);
			}

			// The row must contain a column for each standard link attribute. The DataRow indexer
			// throws ArgumentException when a column name is missing.
			foreach (AtributoModelo atributo in AtributoHelper.GetAtributosPadraoLigacao(false,false))
			{
				setParameters.AtributoModelo = atributo;
				setParameters.ValorAtributo = drLigacao[atributo.Nome].ToString();
                AtributoHelper.SetValorAtributo(jAtributos, setParameters);
			}

			// Discriminator values are read unmasked and as strings, so the hash depends on raw
			// values rather than on their display format.
			var getParameters = new AtributoHelperGetParametros
			{
				AtributoModelo = null,
				AplicarMascara = false,
				RetornarComoString = true,
				NomeObjeto = ligacao.LigacaoModelo.Nome,
				AtributosDiscriminadores = GetAtributosDiscriminadores(ligacao)
			};

            // Convert.ToInt32 throws InvalidCastException on DBNull, so the row's id column must
            // be filled.
            ligacao.IdBanco = Convert.ToInt32(drLigacao["id"]);
			ligacao.EtiquetaPersonalizada = drLigacao["etiquetapersonalizada"].ToString();
			ligacao.Direcao = drLigacao["direcao"].ToString();

			// An empty or null direction is normalised to "-".
			if (string.IsNullOrEmpty(ligacao.Direcao))
			{
				ligacao.Direcao = "-";
			}



			ligacao.EntidadeA = entidadeA;
			ligacao.EntidadeB = entidadeB;
			
			// Recalcula o hash de discriminadores.
			AtributoHelper.SetHashDiscriminadores(jAtributos, getParameters);

			// Atualiza o jAtributos com as alterações.
			ligacao.SetJAtributos(jAtributos, true);

			return ligacao;
		}

		/// <summary>
		/// The expando must carry "EntA" and "EntB" keys holding Entidade values. First throws
		/// InvalidOperationException when either key is missing, and the cast fails for any other
		/// type.
		/// </summary>
		public static Ligacao CriarLigacaoDeExpando(ExpandoObject expando, LigacaoModelo ligacaoModelo, int? usuario)
		{
			Ligacao ligacao = new Ligacao(ligacaoModelo, null, null, usuario);
			ligacao.EntidadeA = (Entidade)expando.First(x => x.Key == "EntA").Value;
			ligacao.EntidadeB = (Entidade)expando.First(x => x.Key == "EntB").Value;
			JObject jAtributos = ligacao.GetJAtributos();

			var setParameters = new AtributoHelperSetParametros
			{
				MascaraCustomizada = "",
				GerarHash = false
            };

			foreach (AtributoModelo atributo in ligacaoModelo.Atributos)
			{
				setParameters.AtributoModelo = atributo;
				// Expando keys write "|" where display names have "/", so each key is converted
				// before it is compared. A missing key yields a null value, and that attribute is
				// left untouched.
				setParameters.ValorAtributo = expando.FirstOrDefault(x => x.Key.Replace("|", "/") == atributo.NomeExibicao).Value?.ToString();

				if (setParameters.ValorAtributo != null)
				{
					AtributoHelper.SetValorAtributo(jAtributos, setParameters);
				}
			}

			// Unlike the model attributes, every standard attribute returned for (true,false) must
			// be present with a non-null value. First throws on a missing key, and ToString throws
			// on a null value.
			foreach (AtributoModelo atributo in AtributoHelper.GetAtributosPadraoLigacao(true,false))
			{
				setParameters.AtributoModelo = atributo;
				setParameters.ValorAtributo = expando.First(x => x.Key.Replace("|", "/") == atributo.NomeExibicao).Value.ToString();
				AtributoHelper.SetValorAtributo(jAtributos, setParameters);
			}

			// Parâmetros para recalcular o hash de discriminadores.
			var getParameters = new AtributoHelperGetParametros
			{
				AtributoModelo = null,
				AplicarMascara = false,
				RetornarComoString = true,
				NomeObjeto = ligacao.LigacaoModelo.Nome,
				AtributosDiscriminadores = GetAtributosDiscriminadores(ligacao)
			};

			// Recalcula o hash de discriminadores.
			AtributoHelper.SetHashDiscriminadores(jAtributos, getParameters);

			// Atualiza o jAtributos com as alterações.
			ligacao.SetJAtributos(jAtributos, true);
			// A key named "IDs Bancos Temporários" is required; its value may be null. This is the
			// string GetIdBancoTemporario parses.
			ligacao.IdsBancosTemporarios = expando.First(x => x.Key == "IDs Bancos Temporários").Value?.ToString();
			if (string.IsNullOrEmpty(ligacao.Direcao))
			{
				ligacao.Direcao = "-";
			}

			return ligacao;
		}

		/// <summary>
		/// Rows with a null id are skipped. Entities are matched by IdColab when colab is true and
		/// by IdBanco otherwise, and an entity with no match stays null.
		/// </summary>
		public static List<Ligacao> CriarLigacoes(LigacaoModelo ligacaoModelo, List<Entidade> entidades,int? usuario, DataTable dtLigacoes, bool colab = false)
		{
			List<Ligacao> listaLigacoes = new List<Ligacao>();



			foreach (DataRow drLigacao in dtLigacoes.Rows)
			{
				if (!drLigacao.IsNull("id"))
				{
					Entidade entidadeA = colab ? entidades.FirstOrDefault(ent => ent.IdColab == Convert.ToInt32(drLigacao["entidadeaid"])) : entidades.FirstOrDefault(ent => ent.IdBanco == Convert.ToInt32(drLigacao["entidadeaid"]));
					Entidade entidadeB = colab ? entidades.FirstOrDefault(ent => ent.IdColab == Convert.ToInt32(drLigacao["entidadebid"])) : entidades.FirstOrDefault(ent => ent.IdBanco == Convert.ToInt32(drLigacao["entidadebid"]));

					Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, usuario);
					JObject jAtributos = ligacao.GetJAtributos();

					AtributoHelperSetParametros setParameters = new AtributoHelperSetParametros
					{
						MascaraCustomizada = "",
						GerarHash = false
					};


					foreach (AtributoModelo atributo in ligacaoModelo.Atributos)
					{
						setParameters.AtributoModelo = atributo;
						// Arquivo, FotoIdentificacao and Digital columns are decoded from bytes as
						// UTF-8. A DBNull value in any column becomes an empty string instead of
						// being skipped.
						if (atributo.Tipo == TipoDeDado.Arquivo || atributo.Tipo == TipoDeDado.FotoIdentificacao || atributo.Tipo == TipoDeDado.Digital)
						{
							if (drLigacao[atributo.Nome] != DBNull.Value)
							{
								setParameters.ValorAtributo = System.Text.Encoding.UTF8.GetString((byte[])drLigacao[atributo.Nome]);
							}
							else
							{
								setParameters.ValorAtributo = "";
							}

						}
						else
						{
							if (drLigacao[atributo.Nome] != DBNull.Value)
							{
								setParameters.ValorAtributo = drLigacao[atributo.Nome]?.ToString();
							}
							else
							{
								setParameters.ValorAtributo = "";
							}
							
						}
						AtributoHelper.SetValorAtributo(jAtributos, setParameters);
					}

					foreach (AtributoModelo atributo in AtributoHelper.GetAtributosPadraoLigacao(false,false))
					{
						setParameters.AtributoModelo = atributo;
						setParameters.ValorAtributo = drLigacao[atributo.Nome].ToString();
						AtributoHelper.SetValorAtributo(jAtributos, setParameters);
					}

					var getParameters = new AtributoHelperGetParametros
					{
						AtributoModelo = null,
						AplicarMascara = false,
						RetornarComoString = true,
						NomeObjeto = ligacao.LigacaoModelo.Nome,
						AtributosDiscriminadores = GetAtributosDiscriminadores(ligacao)
					};

					// Recalcula o hash de discriminadores.
					AtributoHelper.SetHashDiscriminadores(jAtributos, getParameters);

					// Atualiza o jAtributos com as alterações.
					ligacao.SetJAtributos(jAtributos, true);
					// The row id goes to exactly one of the two ids. With colab true and id 42,
					// IdColab is 42 and IdBanco is 0; with colab false, IdBanco is 42 and IdColab
					// is 0.
					ligacao.IdBanco = colab ? 0 : Convert.ToInt32(drLigacao["id"]);
					ligacao.IdColab = colab ? Convert.ToInt32(drLigacao["id"]) : 0;
					ligacao.Direcao = drLigacao["direcao"].ToString();
						
					if (string.IsNullOrEmpty(ligacao.Direcao))
					{
						ligacao.Direcao = "-";
					}
					ligacao.EtiquetaPersonalizada = drLigacao["etiquetapersonalizada"].ToString();
					listaLigacoes.Add(ligacao);
				}
			}
			return listaLigacoes;
		}

		/// <summary>
		/// Uses the same steps as CriarLigacao, but writes the attributes through
		/// SetValorAtributoBancoTemporario. Here the row describes a copy of the link held in a
		/// temporary database.
		/// </summary>
		public static Ligacao CriarLigacaoBancoTemporario(LigacaoModelo ligacaoModelo, Entidade entidadeA, Entidade entidadeB, int? usuario, BancoTemporario banco, DataRow drLigacao)
		{
			Ligacao ligacao = new Ligacao(ligacaoModelo, null, null, usuario);

			ligacao.EntidadeA = entidadeA;
			ligacao.EntidadeB = entidadeB;
			
			JObject jAtributos = ligacao.GetJAtributos();

			AtributoHelperSetParametros setParameters = new AtributoHelperSetParametros
			{
				MascaraCustomizada = "",
				GerarHash = false
			};


			foreach (AtributoModelo atributo in ligacaoModelo.Atributos)
			{
				setParameters.AtributoModelo = atributo;
				
				if (atributo.Tipo == TipoDeDado.Arquivo || atributo.Tipo == TipoDeDado.FotoIdentificacao || atributo.Tipo == TipoDeDado.Digital)
				{
					if (drLigacao[atributo.Nome] != DBNull.Value)
					{
						setParameters.ValorAtributo = System.Text.Encoding.UTF8.GetString((byte[])drLigacao[atributo.Nome]);
					}
					else
					{
						setParameters.ValorAtributo = "";
					}
				}
				else
				{
					// Non-binary values are written without a DBNull check, so a null column
					// becomes an empty string.
					setParameters.ValorAtributo = drLigacao[atributo.Nome].ToString();
				}
				AtributoHelper.SetValorAtributoBancoTemporario(jAtributos, setParameters);
			}

			foreach (AtributoModelo atributo in AtributoHelper.GetAtributosPadraoLigacao(false, false))
			{
				setParameters.AtributoModelo = atributo;
				setParameters.ValorAtributo = drLigacao[atributo.Nome].ToString();
				AtributoHelper.SetValorAtributoBancoTemporario(jAtributos, setParameters);
			}

			var getParameters = new AtributoHelperGetParametros
			{
				AtributoModelo = null,
				AplicarMascara = false,
				RetornarComoString = true,
				NomeObjeto = ligacao.LigacaoModelo.Nome,
				AtributosDiscriminadores = GetAtributosDiscriminadores(ligacao)
			};

			// Recalcula o hash de discriminadores.
			AtributoHelper.SetHashDiscriminadores(jAtributos, getParameters);

			// Atualiza o jAtributos com as alterações.
			ligacao.SetJAtributos(jAtributos, true);
			// idbancoorigem holds the link's id in its source database, while the row's own id is
			// recorded as its id in the given temporary database.
			ligacao.IdBanco = Convert.ToInt32(drLigacao["idbancoorigem"]);
			
			ObjetoHelper.SetIdBancoTemporario(ligacao, banco, Convert.ToInt32(drLigacao["id"]));
			ligacao.EtiquetaPersonalizada = drLigacao["etiquetapersonalizada"].ToString();
			return ligacao;
		}
		#endregion

		#region Funções

		/// <summary>
		/// Returns 0 when the string is empty or does not contain guidBanco. Otherwise it splits on
		/// "|", takes the first entry that contains the guid, and parses the text after ":". For
		/// "g1:5|g2:9" and "g2", the result is 9.
		/// </summary>
		public static int GetIdBancoTemporario(Ligacao ligacao, string guidBanco)
		{
			if (string.IsNullOrEmpty(ligacao.IdsBancosTemporarios))
			{
				return 0;
			}

			if (!ligacao.IdsBancosTemporarios.Contains(guidBanco.ToString()))
			{
				return 0;
			}

			return Convert.ToInt32(ligacao.IdsBancosTemporarios.Split('|').FirstOrDefault(x => x.Contains(guidBanco.ToString()))?.Split(':')[1]);
		}
		#endregion

		/// <summary>
		/// The match is a case-insensitive substring test on masked values, so it searches the text
		/// as displayed. An empty search string matches every attribute, and a null one throws on
		/// ToLower.
		/// </summary>
		public static List<(string nomeAtributo, string valorAtributo)> PesquisaRapida(Ligacao ligacao, string valorPesquisa)
		{
			valorPesquisa = valorPesquisa.ToLower();

			var atributosResultado = new List<(string nomeAtributo, string valorAtributo)>();

			AtributoHelperGetParametros parametros = new AtributoHelperGetParametros
			{
				AplicarMascara = true,
				AtributosDiscriminadores = ligacao.LigacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList(),
				NomeObjeto = ligacao.LigacaoModelo.Nome,
				RetornarComoString = true,
			};

			JObject jAtributosLigacao = ligacao.GetJAtributos();

			foreach (AtributoModelo modelo in ligacao.LigacaoModelo.Atributos)
			{
				parametros.AtributoModelo = modelo;

				string valorAtributo = AtributoHelper.GetValorAtributo(jAtributosLigacao, parametros).ToString();

				if (valorAtributo.ToLower().Contains(valorPesquisa))
				{
					atributosResultado.Add((modelo.NomeExibicao, valorAtributo));
				}

			}

			// Also checks the visible standard attributes, reading their values from the same
			// attribute JObject.
			foreach (AtributoModelo modelo in AtributoHelper.GetAtributosPadraoEntidade(false,false).Where(atr => atr.Visivel))
			{
				parametros.AtributoModelo = modelo;

				string valorAtributo = AtributoHelper.GetValorAtributo(jAtributosLigacao, parametros).ToString();

				if (valorAtributo.ToLower().Contains(valorPesquisa))
				{
					atributosResultado.Add((modelo.NomeExibicao, valorAtributo));
				}
			}

			return atributosResultado;
		}

		/// <summary>
		/// Adds the link unless the list already holds one that joins the same two entities, in
		/// either orientation, with an equal HashDiscriminadores. For example, an existing A–B link
		/// blocks a new B–A link that has the same hash, but a new link with a different hash is
		/// added.
		/// </summary>
		public static void AdicionarLigacaoNaListaDeLigacoes(this List<Ligacao> listaLigacoes, Ligacao ligacaoNova)
		{
			if (!listaLigacoes.Any(lig =>
					((lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid)
					|| (lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid))
				&& lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores))
			{
				listaLigacoes.Add(ligacaoNova);
			}
		}
	}
}
