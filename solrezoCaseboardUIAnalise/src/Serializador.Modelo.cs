/*
 * Converts the caseboard model's link definitions, attributes, selection lists and default-item
 * mappings to and from Newtonsoft JObject/JArray trees, and writes file-explorer environments,
 * collections and evidences to JSON. Each list method loops over its input and hands every element
 * to a single-item method. Each reader looks up the same keys its writer sets, so a key renamed on
 * one side must be renamed on the other. Some list properties are flattened into delimited
 * strings: commas for a link's entity names and pipes for list items. The encrypt and decrypt pair
 * wraps the whole model and can replace the shared App.Modelo.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Tools.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using _solrezo.Caseboard.SEC;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using System;

namespace _solrezo.Caseboard.UI.Analise
{
	public static partial class Serializador
	{
		#region Modelo

		/// <summary>
		/// Entity name lists are flattened with commas, so ["Pessoa","Veiculo"] is stored as
		/// "Pessoa,Veiculo". Atributos is nested as an array built by SerializarAtributos.
		/// DesserializarLigacao reads back every key written here.
		/// </summary>
		public static JObject SerializarLigacaoModelo(LigacaoModelo Ligacao)
		{
			JObject jLigacao = new()
			{
				["Nome"] = Ligacao.Nome,
				["NomeExibicao"] = Ligacao.NomeExibicao,
				["NomeTabelaBanco"] = Ligacao.NomeTabelaBanco,
				["EtiquetaPadrao"] = Ligacao.EtiquetaPadrao,
				["TipoSemantico"] = Ligacao.TipoSemantico,
				["CorPadrao"] = Ligacao.CorPadrao,
				["VersaoUltimaAtualizacaoDiscriminadores"] = Ligacao.VersaoUltimaAtualizacaoDiscriminadores,
				["EstiloPadrao"] = Ligacao.EstiloPadrao,
				["EspessuraPadrao"] = Ligacao.EspessuraPadrao,
				["DirecaoPadrao"] = Ligacao.DirecaoPadrao,
				["idTabelaIbase"] = Ligacao.idTabelaIbase,
				["HashSomenteDasEntidades"] = Ligacao.HashSomenteDasEntidades,
				["ValidaDiscriminadoresSomentePelasEntidades"] = Ligacao.ValidaDiscriminadoresSomentePelasEntidades,
				["EntidadesDe"] = string.Join(',', Ligacao.EntidadesDe),
				["EntidadesPara"] = string.Join(',', Ligacao.EntidadesPara),
				["Atributos"] = SerializarAtributos(Ligacao.Atributos)
			};
			return jLigacao;
		}

		/// <summary>
		/// The foreach casts each element to JObject, so a non-object element in the array throws
		/// InvalidCastException. The result keeps the array's order.
		/// </summary>
		public static List<LigacaoModelo> DesserializarLigacoes(JArray jLigacoes)
		{
			List<LigacaoModelo> Links = new();
			foreach (JObject jLigacao in jLigacoes)
			{
				Links.Add(DesserializarLigacao(jLigacao));
			}
			return Links;
		}

		/// <summary>
		/// Nome is set through SetNome, not the property. The indexer returns null for an absent
		/// key. A missing string key therefore throws on ToString, while a missing numeric or
		/// boolean key passes null to Convert and yields 0 or false.
		/// </summary>
		public static LigacaoModelo DesserializarLigacao(JObject jLigacao)
		{
			LigacaoModelo Ligacao = new();
			Ligacao.SetNome(jLigacao["Nome"].ToString());
			Ligacao.NomeExibicao = jLigacao["NomeExibicao"].ToString();
			Ligacao.NomeTabelaBanco = jLigacao["NomeTabelaBanco"].ToString();
			Ligacao.EtiquetaPadrao = jLigacao["EtiquetaPadrao"].ToString();
			Ligacao.TipoSemantico = jLigacao["TipoSemantico"].ToString();
			Ligacao.CorPadrao = jLigacao["CorPadrao"].ToString();
			Ligacao.VersaoUltimaAtualizacaoDiscriminadores = Convert.ToInt32(jLigacao["VersaoUltimaAtualizacaoDiscriminadores"]);
			Ligacao.EstiloPadrao = jLigacao["EstiloPadrao"].ToString();
			Ligacao.EspessuraPadrao = Convert.ToInt32(jLigacao["EspessuraPadrao"]);
			Ligacao.DirecaoPadrao = jLigacao["DirecaoPadrao"].ToString();
			Ligacao.idTabelaIbase = Convert.ToInt32(jLigacao["idTabelaIbase"]);
			Ligacao.HashSomenteDasEntidades = Convert.ToBoolean(jLigacao["HashSomenteDasEntidades"]);
			Ligacao.ValidaDiscriminadoresSomentePelasEntidades = Convert.ToBoolean(jLigacao["ValidaDiscriminadoresSomentePelasEntidades"]);
			// Reverses the comma join done on save. An empty list was saved as "" and comes back
			// as an empty list. Entity names containing a
			// comma come back split into separate entries. For example, "Pessoa,Veiculo" becomes
			// ["Pessoa", "Veiculo"].
			Ligacao.EntidadesDe = jLigacao["EntidadesDe"].ToString() is { Length: > 0 } sDe ? sDe.Split(',').ToList() : new List<string>();
			Ligacao.EntidadesPara = jLigacao["EntidadesPara"].ToString() is { Length: > 0 } sPara ? sPara.Split(',').ToList() : new List<string>();
			// Atributos must be present as an array, because DesserializarAtributos iterates it
			// directly.
			Ligacao.Atributos = DesserializarAtributos((JArray)jLigacao["Atributos"]);
			return Ligacao;
		}

		/// <summary>
		/// The output follows list order, and an empty list produces an empty array.
		/// </summary>
		public static JArray SerializarAtributos(List<AtributoModelo> Atributos)
		{
			JArray jAtributos = new();

			foreach (AtributoModelo Atributo in Atributos)
			{
				jAtributos.Add(SerializarAtributo(Atributo));
			}

			return jAtributos;
		}

		/// <summary>
		/// Tipo is stored as the enum's integer value, so saved data depends on TipoDeDado keeping
		/// its numbering. For example, a member whose value is 3 is written as 3 and cast back from
		/// 3 on load.
		/// </summary>
		public static JObject SerializarAtributo(AtributoModelo Atributo)
		{
			JObject jAtributo = new()
			{
				["Nome"] = Atributo.Nome,
				["NomeExibicao"] = Atributo.NomeExibicao,
				["Tipo"] = (int)Atributo.Tipo,
				["Tamanho"] = Atributo.Tamanho,
				["Mascara"] = Atributo.Mascara,
				["Descricao"] = Atributo.Descricao,
				["Visivel"] = Atributo.Visivel,
				["Editavel"] = Atributo.Editavel,
				["Discriminador"] = Atributo.Discriminador,
				["Obrigatorio"] = Atributo.Obrigatorio,
				["Indexado"] = Atributo.Indexado,
				["ListaDeSelecao"] = Atributo.ListaDeSelecao,
				["ValorPadrao"] = Atributo.ValorPadrao,
				["TipoSemantico"] = Atributo.TipoSemantico,
				["Padrao"] = Atributo.Padrao,
				["ImagemExibicao"] = Atributo.ImagemExibicao
			};
			return jAtributo;
		}

		public static List<AtributoModelo> DesserializarAtributos(JArray jAtributos)
		{
			List<AtributoModelo> Atributos = new();
			foreach (JObject jAtributo in jAtributos)
			{
				Atributos.Add(DesserializarAtributo(jAtributo));
			}

			return Atributos;
		}

		/// <summary>
		/// Mirrors SerializarAtributo key for key. Name goes through SetNome, and Tipo is rebuilt
		/// by casting the stored integer back to TipoDeDado.
		/// </summary>
		public static AtributoModelo DesserializarAtributo(JObject jAtributo)
		{
			AtributoModelo Atributo = new();
			Atributo.SetNome(jAtributo["Nome"].ToString());
			Atributo.NomeExibicao = jAtributo["NomeExibicao"].ToString();
			Atributo.Tipo = (TipoDeDado)Convert.ToInt32(jAtributo["Tipo"]);
			Atributo.Tamanho = Convert.ToInt32(jAtributo["Tamanho"]);
			Atributo.Mascara = jAtributo["Mascara"].ToString();
			Atributo.Descricao = jAtributo["Descricao"].ToString();
			Atributo.Visivel = Convert.ToBoolean(jAtributo["Visivel"]);
			Atributo.Editavel = Convert.ToBoolean(jAtributo["Editavel"]);
			Atributo.Discriminador = Convert.ToBoolean(jAtributo["Discriminador"]);
			Atributo.Obrigatorio = Convert.ToBoolean(jAtributo["Obrigatorio"]);
			Atributo.Indexado = Convert.ToBoolean(jAtributo["Indexado"]);
			Atributo.ListaDeSelecao = jAtributo["ListaDeSelecao"].ToString();
			Atributo.ValorPadrao = jAtributo["ValorPadrao"].ToString();
			Atributo.TipoSemantico = jAtributo["TipoSemantico"].ToString();
			Atributo.Padrao = Convert.ToBoolean(jAtributo["Padrao"]);
			// ImagemExibicao is the only optional attribute key. JSON without it still loads, with
			// the flag set to false. When the key is present it is read with an explicit bool cast
			// rather than Convert.
			if (jAtributo["ImagemExibicao"] != null) { Atributo.ImagemExibicao = (bool)jAtributo["ImagemExibicao"]; } else Atributo.ImagemExibicao = false;
			return Atributo;
		}

		/// <summary>
		/// Each list becomes one object from SerializarLista, kept in order.
		/// </summary>
		public static JArray SerializarListas(List<ListaModelo> Listas)
		{
			JArray jListas = new();

			foreach (ListaModelo Lista in Listas)
			{
				jListas.Add(SerializarLista(Lista));
			}
			return jListas;
		}

		/// <summary>
		/// Item texts are joined with '|', so items "Sim" and "Nao" become "Sim|Nao". An item whose
		/// text contains '|' comes back as several items after DesserializarLista splits it.
		/// </summary>
		public static JObject SerializarLista(ListaModelo Lista)
		{
			JObject jLista = new()
			{
				["Nome"] = Lista.Nome,
				["Itens"] = string.Join('|', Lista.Itens.Select(list => list.Item))
			};
			return jLista;
		}

		public static List<ListaModelo> DesserializarListas(JArray jListas)
		{
			List<ListaModelo> Listas = new();
			foreach (JObject jLista in jListas)
			{
				Listas.Add(DesserializarLista(jLista));
			}
			return Listas;
		}

		/// <summary>
		/// Rebuilds the list by splitting Itens on '|' and wrapping each piece in a new
		/// ItemListaModelo. Splitting an empty string yields one empty element, so a list saved
		/// with no items loads with a single item whose text is empty.
		/// </summary>
		public static ListaModelo DesserializarLista(JObject jLista)
		{
			ListaModelo Lista = new();
			Lista.Nome = jLista["Nome"].ToString();
			Lista.Itens = new();
			foreach (string seqItem in jLista["Itens"].ToString().Split('|'))
			{
				ItemListaModelo Item = new ItemListaModelo();
				Item.Item = seqItem;
				Lista.Itens.Add(Item);
			}
			return Lista;
		}

		/// <summary>
		/// Writes the default-item tree in order. Each item holds Sistema and Provedor plus nested
		/// entity and link mappings, each of which carries its own attribute mappings.
		/// </summary>
		public static JArray SerializarItensPadrao(List<ItemPadrao> ItensPadrao)
		{
			JArray jItensPadrao = new();
			foreach (ItemPadrao ItemPadrao in ItensPadrao)
			{
				jItensPadrao.Add(SerializarItemPadrao(ItemPadrao));
			}
			return jItensPadrao;
		}

		public static JObject SerializarItemPadrao(ItemPadrao ItemPadrao)
		{
			JObject jItemPadrao = new()
			{
				["Sistema"] = ItemPadrao.Sistema,
				["Provedor"] = ItemPadrao.Provedor,
				["Entidades"] = SerializarEntidadesPadrao(ItemPadrao.Entidades),
				["Ligacoes"] = SerializarLigacoesPadrao(ItemPadrao.Ligacoes),
			};
			return jItemPadrao;
		}

		public static JArray SerializarEntidadesPadrao(List<EntidadePadrao> EntidadesPadrao)
		{
			JArray jEntidadesPadrao = new();
			foreach (EntidadePadrao EntidadePadrao in EntidadesPadrao)
			{
				jEntidadesPadrao.Add(SerializarEntidadePadrao(EntidadePadrao));
			}
			return jEntidadesPadrao;
		}

		/// <summary>
		/// Pairs the entity's interface name with its caseboard name and nests its attribute
		/// mappings.
		/// </summary>
		public static JObject SerializarEntidadePadrao(EntidadePadrao EntidadePadrao)
		{
			JObject jEntidadePadrao = new()
			{
				["NomeNaInterface"] = EntidadePadrao.NomeNaInterface,
				["NomeNoCaseboard"] = EntidadePadrao.NomeNoCaseboard,
				["Atributos"] = SerializarAtributosPadrao(EntidadePadrao.Atributos),
			};
			return jEntidadePadrao;
		}

		public static JArray SerializarLigacoesPadrao(List<LigacaoPadrao> LigacoesPadrao)
		{
			JArray jLigacoesPadrao = new();
			foreach (LigacaoPadrao LigacaoPadrao in LigacoesPadrao)
			{
				jLigacoesPadrao.Add(SerializarLigacaoPadrao(LigacaoPadrao));
			}
			return jLigacoesPadrao;
		}

		/// <summary>
		/// Same layout as the entity mapping, so both kinds share DesserializarAtributosPadrao on
		/// load.
		/// </summary>
		public static JObject SerializarLigacaoPadrao(LigacaoPadrao LigacaoPadrao)
		{
			JObject jLigacaoPadrao = new()
			{
				["NomeNaInterface"] = LigacaoPadrao.NomeNaInterface,
				["NomeNoCaseboard"] = LigacaoPadrao.NomeNoCaseboard,
				["Atributos"] = SerializarAtributosPadrao(LigacaoPadrao.Atributos)
			};
			return jLigacaoPadrao;
		}

		/// <summary>
		/// Attribute mappings are written inline, and only the two name fields are stored.
		/// </summary>
		public static JArray SerializarAtributosPadrao(List<AtributoPadrao> AtributosPadrao)
		{
			JArray jAtributosPadrao = new();
			foreach (AtributoPadrao AtributoPadrao in AtributosPadrao)
			{
				JObject jAtributoPadrao = new()
				{
					["NomeNaInterface"] = AtributoPadrao.NomeNaInterface,
					["NomeNoCaseboard"] = AtributoPadrao.NomeNoCaseboard,
				};
				jAtributosPadrao.Add(jAtributoPadrao);
			}
			return jAtributosPadrao;
		}

		public static List<ItemPadrao> DesserializarItensPadrao(JArray jItensPadrao)
		{
			List<ItemPadrao> ItensPadrao = new();
			foreach (JObject jItemPadrao in jItensPadrao)
			{
				ItensPadrao.Add(DesserializarItemPadrao(jItemPadrao));
			}
			return ItensPadrao;
		}

		/// <summary>
		/// Both Entidades and Ligacoes must be present as arrays, because the list readers iterate
		/// them directly.
		/// </summary>
		public static ItemPadrao DesserializarItemPadrao(JObject jItemPadrao)
		{
			return new()
			{
				Sistema = jItemPadrao["Sistema"].ToString(),
				Provedor = jItemPadrao["Provedor"].ToString(),
				Entidades = DesserializarEntidadesPadrao((JArray)jItemPadrao["Entidades"]),
				Ligacoes = DesserializarLigacoesPadrao((JArray)jItemPadrao["Ligacoes"])
			};
		}

		public static List<EntidadePadrao> DesserializarEntidadesPadrao(JArray jEntidadesPadrao)
		{
			List<EntidadePadrao> EntidadesPadrao = new();
			foreach (JObject jEntidadePadrao in jEntidadesPadrao)
			{
				EntidadesPadrao.Add(DesserializarEntidadePadrao(jEntidadePadrao));
			}
			return EntidadesPadrao;
		}

		/// <summary>
		/// Reads back the three keys written by SerializarEntidadePadrao.
		/// </summary>
		public static EntidadePadrao DesserializarEntidadePadrao(JObject jEntidadePadrao)
		{
			return new()
			{
				NomeNaInterface = jEntidadePadrao["NomeNaInterface"].ToString(),
				NomeNoCaseboard = jEntidadePadrao["NomeNoCaseboard"].ToString(),
				Atributos = DesserializarAtributosPadrao((JArray)jEntidadePadrao["Atributos"])
			};
		}

		public static List<LigacaoPadrao> DesserializarLigacoesPadrao(JArray jLigacoesPadrao)
		{
			List<LigacaoPadrao> LigacoesPadrao = new();
			foreach (JObject jLigacaoPadrao in jLigacoesPadrao)
			{
				LigacoesPadrao.Add(DesserializarLigacaoPadrao(jLigacaoPadrao));
			}
			return LigacoesPadrao;
		}

		/// <summary>
		/// Reads back the three keys written by SerializarLigacaoPadrao.
		/// </summary>
		public static LigacaoPadrao DesserializarLigacaoPadrao(JObject jLigacaoPadrao)
		{
			return new()
			{
				NomeNaInterface = jLigacaoPadrao["NomeNaInterface"].ToString(),
				NomeNoCaseboard = jLigacaoPadrao["NomeNoCaseboard"].ToString(),
				Atributos = DesserializarAtributosPadrao((JArray)jLigacaoPadrao["Atributos"]),
			};
		}

		/// <summary>
		/// Inline counterpart of SerializarAtributosPadrao. Each object yields one AtributoPadrao,
		/// kept in array order.
		/// </summary>
		public static List<AtributoPadrao> DesserializarAtributosPadrao(JArray jAtributosPadrao)
		{
			List<AtributoPadrao> AtributosPadrao = new();
			foreach (JObject jAtributoPadrao in jAtributosPadrao)
			{
				AtributoPadrao AtributoPadrao = new()
				{
					NomeNaInterface = jAtributoPadrao["NomeNaInterface"].ToString(),
					NomeNoCaseboard = jAtributoPadrao["NomeNoCaseboard"].ToString()
				};
				AtributosPadrao.Add(AtributoPadrao);
			}
			return AtributosPadrao;
		}

		/// <summary>
		/// Serializes the current App.Modelo to JSON text with JObject.ToString and encrypts that
		/// text. The key string must match the one in DescriptografarModelo, or the result cannot
		/// be read back.
		/// </summary>
		public static string CriptografarModelo()
		{
			return Crypto4sec.Cifrar(SerializarModelo(App.Modelo).ToString(), "<CHAVE_MODELO>");
		}

		/// <summary>
		/// Decrypts, parses and deserializes before touching any shared state. If decryption or
		/// JObject.Parse throws, App.Modelo is left as it was. With the default true, the loaded
		/// model replaces App.Modelo. Pass false to inspect an encrypted model without changing the
		/// running app.
		/// </summary>
		public static Modelo DescriptografarModelo(string modeloCriptografado, bool atualizaAppModelo = true)
		{
			Modelo modelo = DesserializarModelo(JObject.Parse(Crypto4sec.Decifrar(modeloCriptografado, "<CHAVE_MODELO>")));
			if (atualizaAppModelo) App.Modelo = modelo;
			return modelo;
		}
		#endregion

		#region Explorador de Arquivos
		/// <summary>
		/// Any exception raised while building the object is shown in an error box titled with the
		/// Explorador_Arquivos label. The method then returns null instead of a partial object, so
		/// callers must handle null. Collections are stored only as their paths under Colecoes, not
		/// as full objects.
		/// </summary>
		public static JObject SerializarAmbiente(_solrezo.Caseboard.UI.Analise.AmbienteExploradorDeArquivos ambiente)
		{
			try
			{
				JObject ambienteJson = new JObject();
				JArray colecoesAmbiente = new JArray();

				ambienteJson["Nome"] = ambiente.NomeDoAmbiente;
				ambienteJson["Caminho"] = ambiente.Caminho;
				ambienteJson["Marcadores"] = SerializarMarcadoresEA(null, ambiente.Marcadores);
				ambienteJson["Regex"] = SerializarRegex(ambiente.Regex);
				ambienteJson["Dicionarios"] = SerializarListaDeDicionario(ambiente.Dicionarios);
				ambienteJson["DisponivelParaLigacoes"] = SerializarArquivosEvidencia(ambiente.DisponivelParaLigacoes);

				foreach (string caminhoColecao in ambiente.CaminhosDasColecoes)
				{
					colecoesAmbiente.Add(caminhoColecao);
				}
				ambienteJson["Colecoes"] = colecoesAmbiente;

				return ambienteJson;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
				return null;
			}
		}

		/// <summary>
		/// Unlike SerializarAmbiente, this method has no try block, so exceptions reach the caller.
		/// The collection's entity and every evidence are nested. Parametros is written only when
		/// it is not null, so a reader must allow that key to be absent.
		/// </summary>
		public static JObject SerializarEntidadeColecao(Colecao colecao)
		{

			JObject jEntidadeColecao = new JObject();
			jEntidadeColecao["EntidadeColecao"] = SerializarEntidade(colecao.EntidadeColecao);
			jEntidadeColecao["Nome"] = colecao.Nome;
			jEntidadeColecao["Descricao"] = colecao.Descricao;
			jEntidadeColecao["Caminho"] = colecao.Caminho;

			JArray jEvidencias = new();
			foreach (Evidencia evidencia in colecao.Evidencias)
			{
				jEvidencias.Add(SerializarEvidencia(evidencia));
			}
			jEntidadeColecao["Evidencias"] = jEvidencias;

			if (colecao.Parametros != null)
			{
				JObject jParametro = new();
				jParametro["OCR"] = colecao.Parametros.OCR;
				jParametro["ReconhecimentoFacial"] = colecao.Parametros.ReconhecimentoFacial;
				// The stored key is IdentificacaoDeObjeto but its value comes from
				// DeteccaoDeObjetos; a reader must look for the stored key name.
				jParametro["IdentificacaoDeObjeto"] = colecao.Parametros.DeteccaoDeObjetos;
				jParametro["HashesArquivos"] = colecao.Parametros.HashesArquivos;
				jParametro["DetectarNudez"] = colecao.Parametros.DetectarNudez;
				jParametro["Pedofilia"] = colecao.Parametros.Pedofilia;

				jEntidadeColecao["Parametros"] = jParametro;
			}

			return jEntidadeColecao;
		}

		/// <summary>
		/// Evidence parameters use the same six keys as collection parameters and are likewise
		/// omitted when null. Keep both blocks identical so one reader can handle either.
		/// </summary>
		private static JObject SerializarEvidencia(Evidencia evidencia)
		{

			JObject jEvidencia = new JObject();
			jEvidencia["EntidadeEvidencia"] = SerializarEntidade(evidencia.EntidadeEvidencia);
			jEvidencia["Nome"] = evidencia.Nome;
			jEvidencia["ArquivosDaEvidencia"] = SerializarArquivosEvidencia(evidencia.ArquivosDaEvidencia);

			if (evidencia.Parametros != null)
			{
				JObject jParametro = new();
				jParametro["OCR"] = evidencia.Parametros.OCR;
				jParametro["ReconhecimentoFacial"] = evidencia.Parametros.ReconhecimentoFacial;
				jParametro["IdentificacaoDeObjeto"] = evidencia.Parametros.DeteccaoDeObjetos;
				jParametro["HashesArquivos"] = evidencia.Parametros.HashesArquivos;
				jParametro["DetectarNudez"] = evidencia.Parametros.DetectarNudez;
				jParametro["Pedofilia"] = evidencia.Parametros.Pedofilia;
				jEvidencia["Parametros"] = jParametro;
			}

			return jEvidencia;
		}

		/// <summary>
		/// Each file is written with the flag false, as in SerializarArquivosInterno; only
		/// SerializarAnotacoes passes true. An empty list gives an empty array.
		/// </summary>
		private static JArray SerializarArquivosEvidencia(List<ArquivoEvidencia> arquivosDaEvidencia)
		{
			JArray jArquivosEvidencia = new JArray();
			foreach (ArquivoEvidencia arquivoEvidencia in arquivosDaEvidencia)
			{
				jArquivosEvidencia.Add(SerializarArquivoEvidencia(arquivoEvidencia, false));
			}

			return jArquivosEvidencia;
		}

		/// <summary>
		/// The dictionary becomes two parallel arrays matched by index. For example, {"a": x, "b":
		/// y} becomes Key ["a","b"] and ArquivoEvidencia [x', y']. Each value is looked up by the
		/// key just added, so both arrays stay aligned.
		/// </summary>
		private static JObject SerializarArquivosInterno(Dictionary<string, ArquivoEvidencia> arquivosInterno)
		{
			JObject jDictionary = new JObject();

			JArray jString = new JArray();
			JArray jArquivoEvidencia = new JArray();

			foreach (string key in arquivosInterno.Keys)
			{
				jString.Add(key);
				jArquivoEvidencia.Add(SerializarArquivoEvidencia(arquivosInterno[key], false));
			}

			jDictionary["Key"] = jString;
			jDictionary["ArquivoEvidencia"] = jArquivoEvidencia;

			return jDictionary;
		}

		/// <summary>
		/// A null Anotacoes yields an empty object, never null, so the caller always gets a
		/// JObject. When annotations exist, the annotation file is written with the flag true and
		/// stored next to the text, author and date fields.
		/// </summary>
		private static JObject SerializarAnotacoes(Anotacoes anotacoes)
		{
			JObject jAnotacao = new JObject();

			if (anotacoes != null)
			{
				jAnotacao["ArquivoDaAnotacao"] = SerializarArquivoEvidencia(anotacoes.ArquivoDaAnotacao, true);
				jAnotacao["Anotacao"] = anotacoes.Anotacao;
				jAnotacao["CriadoPor"] = anotacoes.CriadoPor;
				jAnotacao["UltimaEdicaoPor"] = anotacoes.UltimaEdicaoPor;
				jAnotacao["DataDeCriacao"] = anotacoes.DataDeCriacao;
				jAnotacao["DataDeAlteracao"] = anotacoes.DataDeAlteracao;
			}

			return jAnotacao;
		}
		#endregion

	}
}
