/*
 * Keeps entities and Ligacao objects in the temporary bank in step with their FotoFace and Digital
 * rows, and reconciles a duplicate entity with its existing counterpart during checkin. The
 * attributes of an entity or Ligacao are read as one JObject. Each FotoIdentificacao or Digital
 * attribute is parsed into its own object and tied to its owner through the temporary-bank ID from
 * ObjetoHelper. When that object's ID is 0 it is stored through BancoTemporarioDAL and serialized
 * back into the attribute, and the JObject is written back with SetJAtributos only if something
 * was inserted. AlteraEntidadeComAcoesParaRegistrosDuplicados builds merged attributes, then hands
 * the origin entity, now carrying the destination's ID, to AlterarEntidade for storage.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _solrezo.Caseboard.BLL
{
    public static partial class BancoTemporarioBO
    {

		/// <summary>
		/// Stores each FotoIdentificacao attribute of an entity whose photo has not been stored
		/// yet, and rewrites that attribute with the serialized photo.
		/// </summary>
		private static void InserirFotoface(Entidade entidade, DBHelper dbHelper, BancoTemporario banco)
		{
			try
			{
				JObject atributos = entidade.GetJAtributos();
				int alterou = 0;
				foreach (AtributoModelo atrfoto in entidade.EntidadeModelo.Atributos.Where(X => X.Tipo == TipoDeDado.FotoIdentificacao))
				{
					if (atrfoto != null)
					{
						AtributoHelperGetParametros paramGetAtributo = new AtributoHelperGetParametros()
						{
							RetornarComoString = true,
							AtributoModelo = atrfoto
						};

						FotoFace foto = new FotoFace();
						// The value is requested as a string holding the photo's JSON. An empty
						// string means no photo, so the attribute is skipped. Text that is not a
						// JSON object makes JObject.Parse throw, and the catch below turns that
						// into a plain Exception with the same message.
						string input = AtributoHelper.GetValorAtributo(atributos, paramGetAtributo).ToString();

						if (!string.IsNullOrEmpty(input))
						{
							foto.FromJObject(Newtonsoft.Json.Linq.JObject.Parse(input));
							foto.TipoObjeto = TipoObjeto.Entidade;
							// The photo is tied to its owner by the entity's temporary-bank ID for
							// banco.GuidBanco plus the attribute name, so these are set before the
							// insert.
							foto.ObjetoID = ObjetoHelper.GetIdBancoTemporario(entidade, banco.GuidBanco);
							foto.NomeAtributo = atrfoto.Nome;

							// A nonzero ID is left as is and does not count as a change. For
							// example, with two photo attributes, one with ID 0 and one with ID 7,
							// only the first is inserted and alterou ends at 1.
							if (foto.ID == 0) // se ainda não foi criada 
							{
								alterou++;
								BancoTemporarioBO.InserirFotoface(foto, dbHelper);

								AtributoHelperSetParametros setAtrParam = new AtributoHelperSetParametros()
								{
									AtributoModelo = atrfoto,
									ValorAtributo = (foto.ToJObject(true)).ToString()
								};
								// The attribute now holds the photo as it stands after the
								// FotoFace overload of InserirFotoface, serialized with
								// ToJObject(true).
								AtributoHelper.SetValorAtributo(atributos, setAtrParam);
							}
						}
					}
				}

				// Writing back only on change leaves the entity untouched when every photo was
				// already stored or empty.
				if (alterou > 0)
					entidade.SetJAtributos(atributos, true);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		/// <summary>
		/// Same steps as the Entidade overload, but the attribute list comes from LigacaoModelo and
		/// the photo is tagged TipoObjeto.Ligacao with the Ligacao's temporary-bank ID.
		/// </summary>
		private static void InserirFotoface(Ligacao ligacao, DBHelper dbHelper, BancoTemporario banco)
		{
			try
			{
				JObject atributos = ligacao.GetJAtributos();
				int alterou = 0;
				foreach (AtributoModelo atrfoto in ligacao.LigacaoModelo.Atributos.Where(X => X.Tipo == TipoDeDado.FotoIdentificacao))
				{
					if (atrfoto != null)
					{
						AtributoHelperGetParametros paramGetAtributo = new AtributoHelperGetParametros()
						{
							RetornarComoString = true,
							AtributoModelo = atrfoto
						};

						FotoFace foto = new FotoFace();
						string input = AtributoHelper.GetValorAtributo(atributos, paramGetAtributo).ToString();

						if (!string.IsNullOrEmpty(input))
						{
							foto.FromJObject(Newtonsoft.Json.Linq.JObject.Parse(input));
							foto.TipoObjeto = TipoObjeto.Ligacao;
							foto.ObjetoID = ObjetoHelper.GetIdBancoTemporario(ligacao, banco.GuidBanco);
							foto.NomeAtributo = atrfoto.Nome;

							if (foto.ID == 0) // se ainda não foi criada 
							{
								alterou++;
								BancoTemporarioBO.InserirFotoface(foto, dbHelper);

								AtributoHelperSetParametros setAtrParam = new AtributoHelperSetParametros()
								{
									AtributoModelo = atrfoto,
									ValorAtributo = (foto.ToJObject(true)).ToString()
								};
								AtributoHelper.SetValorAtributo(atributos, setAtrParam);
							}
						}
					}
				}

				if (alterou > 0)
					ligacao.SetJAtributos(atributos, true);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		/// <summary>
		/// Passes the Digital straight to BancoTemporarioDAL.InserirDigital on the caller's
		/// DBHelper.
		/// </summary>
		private static void InserirDigital(Digital digital, DBHelper dbHelper, BancoTemporario banco)
		{
			BancoTemporarioDAL bancoTemporarioDAL = new BancoTemporarioDAL(dbHelper);

			bancoTemporarioDAL.InserirDigital(digital);
		}
		/// <summary>
		/// Counterpart of the entity photo insert for Digital attributes. Each non-empty value is
		/// parsed into a Digital and tied to the entity. When its ID is 0, it is inserted through
		/// one DAL instance shared by the loop and written back with ToJObject().
		/// </summary>
		private static void InserirDigital(Entidade entidade, DBHelper dbHelper, BancoTemporario banco)
		{
			try
			{
				BancoTemporarioDAL bancoTemporarioDAL = new BancoTemporarioDAL(dbHelper);

				JObject atributos = entidade.GetJAtributos();
				int alterado = 0;
				foreach (AtributoModelo atrdigital in entidade.EntidadeModelo.Atributos.Where(X => X.Tipo == TipoDeDado.Digital))
				{
					if (atrdigital != null)
					{
						AtributoHelperGetParametros paramGetAtributo = new AtributoHelperGetParametros();
						paramGetAtributo.RetornarComoString = true;
						paramGetAtributo.AtributoModelo = atrdigital;

						// Reads through the BancoTemporario variant of the getter. The
						// null-conditional ToString turns a missing value into null, which
						// IsNullOrEmpty then skips.
						string input = AtributoHelper.GetValorAtributoBancoTemporario(atributos, paramGetAtributo)?.ToString();

						if (!string.IsNullOrEmpty(input))
						{
							Digital digital = new Digital();
							digital.FromJObject(Newtonsoft.Json.Linq.JObject.Parse(input));
							digital.ObjetoID = ObjetoHelper.GetIdBancoTemporario(entidade, banco.GuidBanco);
							digital.TipoObjeto = TipoObjeto.Entidade;
							digital.NomeAtributo = atrdigital.Nome;

							if (digital.ID == 0) // se ainda não foi criada 
							{
								alterado++;
								bancoTemporarioDAL.InserirDigital(digital);
								AtributoHelperSetParametros setAtrParam = new AtributoHelperSetParametros()
								{
									AtributoModelo = atrdigital,
									ValorAtributo = (digital.ToJObject()).ToString()
								};
								// Written back with the matching BancoTemporario setter, mirroring
								// how the value was read.
								AtributoHelper.SetValorAtributoBancoTemporario(atributos, setAtrParam);
							}
						}
					}
				}

				if (alterado > 0)
				{
					entidade.SetJAtributos(atributos, true);
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		/// <summary>
		/// Ligacao counterpart of the entity Digital insert, with attributes taken from
		/// LigacaoModelo and the Digital tagged TipoObjeto.Ligacao.
		/// </summary>
		private static void InserirDigital(Ligacao ligacao, DBHelper dbHelper, BancoTemporario banco)
		{
			try
			{
				BancoTemporarioDAL bancoTemporarioDAL = new BancoTemporarioDAL(dbHelper);

				JObject atributos = ligacao.GetJAtributos();
				int alterado = 0;
				foreach (AtributoModelo atrdigital in ligacao.LigacaoModelo.Atributos.Where(X => X.Tipo == TipoDeDado.Digital))
				{
					if (atrdigital != null)
					{
						AtributoHelperGetParametros paramGetAtributo = new AtributoHelperGetParametros();
						paramGetAtributo.RetornarComoString = true;
						paramGetAtributo.AtributoModelo = atrdigital;

						string input = AtributoHelper.GetValorAtributoBancoTemporario(atributos, paramGetAtributo)?.ToString();

						if (!string.IsNullOrEmpty(input))
						{
							Digital digital = new Digital();
							digital.FromJObject(Newtonsoft.Json.Linq.JObject.Parse(input));
							digital.TipoObjeto = TipoObjeto.Ligacao;
							digital.ObjetoID = ObjetoHelper.GetIdBancoTemporario(ligacao, banco.GuidBanco);
							digital.NomeAtributo = atrdigital.Nome;

							if (digital.ID == 0) // se ainda não foi criada 
							{
								alterado++;
								bancoTemporarioDAL.InserirDigital(digital);
								AtributoHelperSetParametros setAtrParam = new AtributoHelperSetParametros()
								{
									AtributoModelo = atrdigital,
									ValorAtributo = (digital.ToJObject()).ToString()
								};
								AtributoHelper.SetValorAtributoBancoTemporario(atributos, setAtrParam);
							}
						}
					}
				}

				if (alterado > 0)
				{
					ligacao.SetJAtributos(atributos, true);
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		/// <summary>
		/// Altera uma entidade e seus atributos quando ela é a origem de uma checagem de duplicidade
		/// </summary>
		/// <param name="OpcaoCheckin">Parâmetro de ação para o checkin</param>
		/// <param name="entidadeOrigem">Entidade alterada</param>
		/// <param name="entidadeDestino">Entidade destino</param>
		/// <param name="usuario">Usuário atual</param>
		/// <param name="banco">Banco atual</param>
		/// <param name="helper">Helper de acesso ao banco de dados</param>
		public static bool AlteraEntidadeComAcoesParaRegistrosDuplicados(OpcoesCheckin OpcaoCheckin, Entidade entidadeOrigem, Entidade entidadeDestino, Usuario usuario, BancoTemporario banco, DBHelper helper)
		{
			// Both attribute sets are split into AtributosEspecificos and AtributosPadrao
			// sections. All edits below go into the destination's JObject, which at the end
			// becomes the origin entity's attributes.
			JObject atributoEntidadeOrigem = entidadeOrigem.GetJAtributos();
			JObject atributoEntidadeDestino = entidadeDestino.GetJAtributos();

			JToken atributosEspecificosOrigem = atributoEntidadeOrigem["AtributosEspecificos"];
			JToken atributosEspecificosDestino = atributoEntidadeDestino["AtributosEspecificos"];
			JToken atributosPadraoDestino = atributoEntidadeDestino["AtributosPadrao"];
			JToken atributosPadraoOrigem = atributoEntidadeOrigem["AtributosPadrao"];

			AtributoHelperSetParametros setAtrParam = new AtributoHelperSetParametros(entidadeOrigem);
			AtributoHelperGetParametros paramGetAtributo = new AtributoHelperGetParametros(entidadeOrigem);
			paramGetAtributo.RetornarComoString = true;

			// Decides at the end whether the origin is saved or only remapped to the destination's
			// ID.
			bool alterou = false;

			switch (OpcaoCheckin)
			{
				//preencher campos de atributos específicos e padrões somente quando uma das entidades estiverem vazio
				case OpcoesCheckin.checkinMesclar:
				case OpcoesCheckin.bancoMesclar:
					{
						// para atributos específicos (não comuns as entidades)
						foreach (var atributoEspecificoOrigem in atributosEspecificosOrigem.Children())
						{
							// JObject's indexer returns null only for a missing key. A key present
							// in the destination with a JSON null value therefore counts as filled
							// and is not overwritten.
							if (atributosEspecificosDestino[((Newtonsoft.Json.Linq.JProperty)atributoEspecificoOrigem).Name] == null)
							{
								atributosEspecificosDestino[((Newtonsoft.Json.Linq.JProperty)atributoEspecificoOrigem).Name] = ((Newtonsoft.Json.Linq.JProperty)atributoEspecificoOrigem).Value;
								alterou = true;
							}
						}

						// para atributos padroes (em comum com as entidades)
						foreach (AtributoModelo atr in AtributoHelper.GetAtributosPadraoEntidade(true, true))
						{
							// A standard attribute is copied only when the destination lacks the
							// key and the origin has it. For example, a destination without Nome
							// takes the origin's Nome, while if both have Nome the destination's
							// value stays.
							if (atributosPadraoDestino[atr.Nome] == null && atributosPadraoOrigem[atr.Nome] != null)
							{
								atributosPadraoDestino[atr.Nome] = atributosPadraoOrigem[atr.Nome];
								alterou = true;
							}
						}

						//etiqueta personalizada e icone
						if (!string.IsNullOrEmpty(entidadeDestino.EtiquetaPersonalizada))
						{
							// These two go the other way: non-empty destination values overwrite
							// the origin's label and icon properties, and also mark the entity as
							// changed.
							entidadeOrigem.EtiquetaPersonalizada = entidadeDestino.EtiquetaPersonalizada;
							alterou = true;
						}
						if (!string.IsNullOrEmpty(entidadeDestino.Icone))
						{
							entidadeOrigem.Icone = entidadeDestino.Icone;
							alterou = true;
						}

						if (alterou)
						{
							atributoEntidadeDestino["AtributosEspecificos"] = atributosEspecificosDestino;
							atributoEntidadeDestino["AtributosPadrao"] = atributosPadraoDestino;
							// NomeObjeto travels in paramGetAtributo into SetHashDiscriminadores
							// below, and only the merge branch sets it.
							paramGetAtributo.NomeObjeto = entidadeDestino.EntidadeModelo.Nome;
						}
						break;
					}
				//atualiza com os campos preenchidos da entidade origem
				case OpcoesCheckin.checkinAtualizar:
				case OpcoesCheckin.bancoAtualizar:
					{
						foreach (var atributoEspecificoOrigem in atributosEspecificosOrigem.Children())
						{
							// Only origin values whose text is non-empty overwrite the
							// destination, so blank origin fields keep the destination's data.
							if (!string.IsNullOrEmpty(((Newtonsoft.Json.Linq.JProperty)atributoEspecificoOrigem).Value?.ToString()))
							{
								atributosEspecificosDestino[((Newtonsoft.Json.Linq.JProperty)atributoEspecificoOrigem).Name] = ((Newtonsoft.Json.Linq.JProperty)atributoEspecificoOrigem).Value;
								alterou = true;
							}
						}

						foreach (AtributoModelo atr in AtributoHelper.GetAtributosPadraoEntidade(true, true))
						{
							// Unlike the specific attributes, any standard attribute present in
							// the origin is copied, even when its value is empty.
							if (atributosPadraoOrigem[atr.Nome] != null)
							{
								atributosPadraoDestino[atr.Nome] = atributosPadraoOrigem[atr.Nome];
								alterou = true;
							}
						}
						break;
					}
				//sobrepor campos
				case OpcoesCheckin.checkinSubstituir:
				case OpcoesCheckin.bancoSubstituir:
					{
						// Every attribute of the origin model is written into the destination: the
						// origin's value where the origin has the key, and null where it does not.
						foreach (AtributoModelo atr in entidadeOrigem.EntidadeModelo.Atributos)
						{
							setAtrParam.AtributoModelo = atr;
							paramGetAtributo.AtributoModelo = atr;
							var ValorAtributo = AtributoHelper.GetValorAtributoBancoTemporario(atributoEntidadeOrigem, paramGetAtributo);

							if (atributosEspecificosOrigem[atr.Nome] == null)
								setAtrParam.ValorAtributo = null;
							else
							{
								paramGetAtributo.AtributoModelo = atr;
								setAtrParam.ValorAtributo = ValorAtributo.ToString();
							}

							AtributoHelper.SetValorAtributo(atributoEntidadeDestino, setAtrParam);
						}

						// The same overwrite for the standard attributes, with presence checked in
						// the AtributosPadrao section.
						foreach (AtributoModelo atr in AtributoHelper.GetAtributosPadraoEntidade(true, true))
						{
							setAtrParam.AtributoModelo = atr;
							paramGetAtributo.AtributoModelo = atr;
							var ValorAtributo = AtributoHelper.GetValorAtributoBancoTemporario(atributoEntidadeOrigem, paramGetAtributo);

							if (atributosPadraoOrigem[atr.Nome] == null)
								setAtrParam.ValorAtributo = null;
							else
							{
								paramGetAtributo.AtributoModelo = atr;
								setAtrParam.ValorAtributo = ValorAtributo.ToString();
							}
							AtributoHelper.SetValorAtributo(atributoEntidadeDestino, setAtrParam);
						}

						// Replacement always counts as a change, even if every value was already
						// equal.
						alterou = true;
						break;
					}
				default:
					// An option outside the three pairs changes nothing and does not map the
					// origin to the destination's ID.
					return false;
			}

			if (alterou == true) // atualizar a entidade origem
			{
				//propriedades para a manutenção
				setAtrParam.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "UsuarioIdAlteracao");
				setAtrParam.ValorAtributo = usuario?.UsuarioID.ToString();
				AtributoHelper.SetValorAtributo(atributoEntidadeDestino, setAtrParam);

				setAtrParam.AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).First(atr => atr.Nome == "DataAlteracao");
				// The timestamp is local time, formatted by the current culture's ToString.
				setAtrParam.ValorAtributo = DateTime.Now.ToString();
				AtributoHelper.SetValorAtributo(atributoEntidadeDestino, setAtrParam);

				//hash dos discriminadores
				paramGetAtributo.AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidadeDestino);
				// The discriminator hash is recomputed from the merged attributes, using the
				// discriminator attributes of the destination entity.
				AtributoHelper.SetHashDiscriminadores(atributoEntidadeDestino, paramGetAtributo);

				// The origin takes the merged JObject and the destination's temporary-bank ID. The
				// ID must be set before AlterarEntidade, which ties photo rows to the entity
				// through that ID.
				entidadeOrigem.SetJAtributos(atributoEntidadeDestino, true);
				ObjetoHelper.SetIdBancoTemporario(entidadeOrigem, banco, ObjetoHelper.GetIdBancoTemporario(entidadeDestino, banco.GuidBanco));

				AlterarEntidade(entidadeOrigem, usuario, banco, helper);
				return true;
			}
			else
			{
				// Even with nothing to change, the origin is mapped to the destination's ID so it
				// refers to the existing record.
				ObjetoHelper.SetIdBancoTemporario(entidadeOrigem, banco, ObjetoHelper.GetIdBancoTemporario(entidadeDestino, banco.GuidBanco));
				return false;
			}
		}
		/// <summary>
		/// Opens a DAL from the BancoTemporario itself rather than a DBHelper and disposes it after
		/// the call. Errors are written to the console and rethrown unchanged.
		/// </summary>
		public static void EntidadeInserirIDBancoCaseboard(Entidade entidade, BancoTemporario banco)
		{
			try
			{
				using (BancoTemporarioDAL DAL = new BancoTemporarioDAL(banco))
				{
					DAL.EntidadeInserirIDBancoCaseboard(entidade,banco);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				throw;
			}
		}
		/// <summary>
		/// Stores any new photos of the entity, then saves the entity through
		/// BancoTemporarioDAL.AlterarEntidade whether or not photos changed.
		/// </summary>
		public static void AlterarEntidade(Entidade entidade, Usuario usuario, BancoTemporario banco, DBHelper helper)
		{
			try
			{
				BancoTemporarioDAL bancoTemporarioDAL = new BancoTemporarioDAL(helper);

				int alterado = 0;
				JObject atributos = entidade.GetJAtributos();

				//fotofaces
				foreach (AtributoModelo atrfoto in entidade.EntidadeModelo.Atributos.Where(X => X.Tipo == TipoDeDado.FotoIdentificacao))
				{
					if (atrfoto != null)
					{
						AtributoHelperGetParametros paramGetAtributo = new AtributoHelperGetParametros()
						{
							AtributoModelo = atrfoto
						};
						// Read without RetornarComoString and cast to FotoFace; any other result
						// becomes null and the attribute is skipped.
						FotoFace foto = AtributoHelper.GetValorAtributo(atributos, paramGetAtributo) as FotoFace;
						if (foto != null)
						{
							foto.NomeAtributo = atrfoto.Nome;
							foto.ObjetoID = ObjetoHelper.GetIdBancoTemporario(entidade, banco.GuidBanco);
							foto.TipoObjeto = TipoObjeto.Entidade;

							if (foto.ID == 0) // se ainda não foi criada 
							{
								// The old photo row for this entity and attribute is deleted
								// before the insert, so each attribute keeps one stored photo.
								ExcluirFotofaceEntidade(entidade, atrfoto.Nome, helper, banco);
								InserirFotoface(foto, helper);

								AtributoHelperSetParametros setAtrParam = new AtributoHelperSetParametros()
								{
									AtributoModelo = atrfoto,
									ValorAtributo = (foto.ToJObject(true)).ToString()
								};
								AtributoHelper.SetValorAtributo(atributos, setAtrParam);

								alterado++;
							}
						}
					}
				}


				if (alterado > 0)
					entidade.SetJAtributos(atributos, true);

				// The entity row is saved last, after its attributes carry the inserted photos.
				bancoTemporarioDAL.AlterarEntidade(entidade, banco.GuidBanco);

			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}

		/// <summary>
		/// Deletes the photo rows stored under this entity's temporary-bank ID and attribute name,
		/// through a new DAL on the caller's helper.
		/// </summary>
		private static void ExcluirFotofaceEntidade(Entidade entidade, string nomeAtrubuto, DBHelper dbHelper, BancoTemporario banco)
		{
			try
			{
				BancoTemporarioDAL bancoTemporarioDAL = new BancoTemporarioDAL(dbHelper);
				bancoTemporarioDAL.ExcluirFotofaceEntidade(ObjetoHelper.GetIdBancoTemporario(entidade, banco.GuidBanco), nomeAtrubuto);

			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		/// <summary>
		/// Ligacao counterpart, with the DAL disposed when done.
		/// </summary>
		private static void ExcluirFotofaceLigacao(Ligacao ligacao, string nomeAtrubuto, DBHelper dbHelper, BancoTemporario banco)
		{
			try
			{
				using (BancoTemporarioDAL bancoTemporarioDAL = new BancoTemporarioDAL(dbHelper))
				{
					bancoTemporarioDAL.ExcluirFotofaceLigacao(ObjetoHelper.GetIdBancoTemporario(ligacao, banco.GuidBanco), nomeAtrubuto);
				}
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		/// <summary>
		/// Opens its own SQLite connection on banco.Path. For each entity it deletes the photo rows
		/// of every FotoIdentificacao attribute before deleting the entity row. The entity row is
		/// deleted with guidBanco, while photo rows are located with banco.GuidBanco. An empty list
		/// only builds the connection.
		/// </summary>
		public static void ExcluirEntidade(List<Entidade> entidades, string guidBanco, Usuario usuario, BancoTemporario banco)
		{
			Conexao conexao = new Conexao
			{
				Tipo = BancoDeDados.SQLite,
				Servidor = banco.Path
			};
			DBHelper dbHelper = new DBHelper(conexao);
			
			try
			{
				using (BancoTemporarioDAL bancoTemporarioDAL = new BancoTemporarioDAL(dbHelper))
				{
					foreach (Entidade entidade in entidades)
					{
						foreach (AtributoModelo atr in entidade.EntidadeModelo.Atributos.Where(x => x.Tipo == TipoDeDado.FotoIdentificacao))
						{
							if (atr != null)
							{
								ExcluirFotofaceEntidade(entidade, atr.Nome, dbHelper, banco);
							}
						}
						
						bancoTemporarioDAL.ExcluirEntidade(entidade, guidBanco);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged to the console and rethrown unchanged.
				Console.WriteLine(ex.Message);
				throw;
			}
		}
	}
}
