/*
 * Connects the Colab screens to ColabBO and to the Colab data they show or change. Users are found
 * by reading every stored key, decrypting it with Crypto4sec and Serializador.CHAVE_ENCRIPTACAO,
 * and parsing the JSON into a ChaveColab. Keys, requests, responses and attachments are written
 * through ColabBO, with App.UsuarioLogado and App.IPMaquina passed on each write. Where a method
 * takes no connection, it uses App.ConfiguracaoCaseboard.ConexaoColab. Entities and links are
 * rebuilt on a Colab or current model by copying attributes whose semantic type matches, then
 * setting "Origem" and the discriminator hash. The active user, a user by ID and a request's users
 * are all found by calling GetUsuariosColab, which decrypts every stored key again on each call.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using DocumentFormat.OpenXml.Bibliography;
using DocumentFormat.OpenXml.VariantTypes;
using DocumentFormat.OpenXml.Wordprocessing;
using MetadataExtractor.Formats.FileSystem;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
	public static class ColabHelper
	{
			/// <summary>
			/// Each dictionary entry maps a row ID to an encrypted key, and the row ID is passed to
			/// the deserializer with the parsed JSON. Keys that yield no UsuarioColab are dropped.
			/// Any decrypt, parse or database error is written to the console and rethrown, so one
			/// unreadable key makes the whole list fail.
			/// </summary>
			public static ObservableCollection<UsuarioColab> GetUsuariosColab(Conexao conexaoColab)
			{
				try
				{
					ObservableCollection<UsuarioColab> usuariosColab = new ObservableCollection<UsuarioColab>();

					Dictionary<int, string> dicChavesColabNoBanco = ColabBO.GetUsuariosColab(conexaoColab);

					foreach (var chaveNoBanco in dicChavesColabNoBanco)
					{
						string chaveColab = Crypto4sec.Decifrar(chaveNoBanco.Value, Serializador.CHAVE_ENCRIPTACAO);

						ChaveColab serializacaoColab = Serializador.DesserializarChaveColab(JObject.Parse(chaveColab), chaveNoBanco.Key);

                        if (serializacaoColab.UsuarioColab != null)
                        {
                            usuariosColab.Add(serializacaoColab.UsuarioColab);
                        }
					}

					// OrderBy returns a sequence, so a new collection is built from it; users come
					// back sorted by Login.
					return new ObservableCollection<UsuarioColab>(usuariosColab.OrderBy(x => x.Login));
				}
				catch (Exception ex)
				{
                System.Console.WriteLine(ex.Message);
                throw;
				}
			}

			/// <summary>
			/// Filters the full decrypted user list down to the IDs ColabBO links to the request.
			/// An ID with no decodable key simply does not appear, and the result keeps the Login
			/// order of GetUsuariosColab.
			/// </summary>
			public static ObservableCollection<UsuarioColab> GetUsuariosColabDaRequisicao(int idRequisicao, Conexao conexaoColab)
			{
				List<int> idsUsuarios = ColabBO.GetUsuariosColabDaRequisicao(idRequisicao, conexaoColab);

				return new ObservableCollection<UsuarioColab>(GetUsuariosColab(conexaoColab).Where(user => idsUsuarios.Contains(user.ID)));
			}

			/// <summary>
			/// The count query runs only when the request has at least one response. A count of 1
			/// gives P0_nova_resposta and 3 gives P0_novas_respostas with "3"; zero, a negative
			/// count or no responses all return "".
			/// </summary>
			public static string GetNotificacaoRespostasColab(int usuarioRequisicaoID, int requisicaoID)
			{
				List<int> idsResposta = ColabBO.GetIDSRespostasColabDaRequisicao(requisicaoID, App.ConfiguracaoCaseboard.ConexaoColab);

				if (idsResposta.Count != 0)
				{
					int quantidade = ColabBO.GetNotificacaoRespostasDaRequisicaoColab(idsResposta, usuarioRequisicaoID, App.ConfiguracaoCaseboard.ConexaoColab);

					if (quantidade == 1)
					{
						return Lang.Label("P0_nova_resposta", quantidade.ToString());
					}

					if (quantidade > 1)
					{
						return Lang.Label("P0_novas_respostas", quantidade.ToString());
					}
			}

				return "";
			}

			internal static List<Arquivo> GetAnexosRequisicao(int requisicaoID, Conexao conexaoColab)
			{
				return ColabBO.GetAnexosRequisicaoColab(requisicaoID, conexaoColab);
			}

		/// <summary>
		/// Reads one user's key row; Item1 is the row ID passed to the deserializer and Item2 the
		/// encrypted JSON. There is no catch, so database, decrypt or parse errors reach the
		/// caller.
		/// </summary>
		public static ChaveColab GetChaveColab(UsuarioColab usuarioColab, Conexao conexaoColab)
		{
			var dadosBanco = ColabBO.GetChaveCobabDoUsuario(usuarioColab.ID, conexaoColab);
			int id = dadosBanco.Item1;
			string chaveCifrada = dadosBanco.Item2;

			string chaveColab = Crypto4sec.Decifrar(chaveCifrada, Serializador.CHAVE_ENCRIPTACAO);

			return Serializador.DesserializarChaveColab(JObject.Parse(chaveColab), id);
		}

		/// <summary>
		/// Matches on both the logged-in Login and the license ID, so the same login under another
		/// license is not found. Returns null when nothing matches, and also when GetUsuariosColab
		/// throws, since the error is logged here and not rethrown.
		/// </summary>
		public static UsuarioColab GetUsuarioColabAtivo(string idLicenca, Usuario usuarioLogado, Conexao conexaoColab)
		{
			try
			{
				UsuarioColab usuarioAtivo = new UsuarioColab();

				return GetUsuariosColab(conexaoColab).FirstOrDefault(user => user.Login == usuarioLogado.Login && user.LicencaID == idLicenca);
			}
			catch (Exception ex)
			{
                System.Console.WriteLine(ex.Message);
				return null;
			}

		}

		/// <summary>
		/// The whole file is read as text, decrypted with the same key used for user keys, and
		/// parsed as JSON before deserializing.
		/// </summary>
		public static SolicitacaoColab GetSolicitacaoColab(string fileName)
		{
			string solicitacaoColab = File.ReadAllText(fileName);

			return Serializador.DesserializarSolicitacaoColab(JObject.Parse(Crypto4sec.Decifrar(solicitacaoColab, Serializador.CHAVE_ENCRIPTACAO)));
		}

		/// <summary>
		/// The response row is deleted first, then the files stored for that response ID.
		/// </summary>
		internal static void ExcluirRespostaColab(int respostaID, List<Arquivo> arquivosAnexos, Conexao conexaoColab)
		{
			ColabBO.ExcluirRespostaColab(respostaID, App.UsuarioLogado, App.IPMaquina, conexaoColab);

			ColabBO.ExcluirArquivosDaResposta(respostaID, App.UsuarioLogado, App.IPMaquina, conexaoColab);
		}

		/// <summary>
		/// Building the authenticator queries and decrypts the user's key, so it fails the same way
		/// GetChaveColab does.
		/// </summary>
		public static AutenticacaoColab CriarAutenticadorDeAcessoColab(UsuarioColab usuario, Conexao conexaoColab)
		{
			AutenticacaoColab autenticacao = new AutenticacaoColab
			{
				ChaveColab = GetChaveColab(usuario, conexaoColab),

				ConexaoColab = conexaoColab
			};

			return autenticacao;
		}

		/// <summary>
		/// Serializes a ChaveColab built from the license, the user and an empty string, encrypts
		/// it and stores it. The ID that InserirChaveColab returns overwrites usuario.ID, so the
		/// caller's object carries the stored ID afterwards.
		/// </summary>
		public static void CriarChaveDoUsuarioColab(LicencaBancoDeLicencas licencaBancoDeLicencas, UsuarioColab usuario, Conexao conexaoColab)
		{
			int id = usuario.ID ;
			string chaveCifrada = Crypto4sec.Cifrar(Serializador.SerializarChaveColab(new ChaveColab(licencaBancoDeLicencas, usuario, "")).ToString(), Serializador.CHAVE_ENCRIPTACAO);

			usuario.ID = ColabBO.InserirChaveColab(id, chaveCifrada, App.UsuarioLogado, App.IPMaquina, conexaoColab);
		}

		/// <summary>
		/// Returns null when ColabBO finds no model. Only the first row's "arquivo" column is read.
		/// </summary>
		public static Modelo GetModeloColab()
		{
			var modelo = ColabBO.GetModeloColab(App.ConfiguracaoCaseboard.ConexaoColab);

			if (modelo == null)
			{
				return null;
			}

			string ary = string.Empty;

			// SqlServer and SQLite store the column as bytes decoded as UTF-8, while Oracle yields
			// it through ToString. Any other database type leaves ary empty before it is
			// decrypted.
			switch (App.ConfiguracaoCaseboard.ConexaoColab.Tipo)
			{
				case BancoDeDados.SqlServer:
				case BancoDeDados.SQLite:
					ary = Encoding.UTF8.GetString(modelo.Rows[0]["arquivo"] as byte[]);

					break;

				case BancoDeDados.Oracle:
					ary = modelo.Rows[0]["arquivo"].ToString();

					break;
			}

			var modeloColab = Serializador.DescriptografarModelo(ary, false);

			return modeloColab;
		}

		/// <summary>
		/// The request is inserted first because its returned ID is needed for the user links and
		/// the attachments. Attachments get 0 as the last argument here, where InserirResposta
		/// passes the new response ID.
		/// </summary>
		public static void InserirRequisicaoColab(RequisicaoColab requisicao, List<UsuarioColab> usuariosSelecionados, List<FileInfo> listaAnexos, Conexao conexaoColab)
		{
			int idRequisicao = ColabBO.InserirRequisicaoColab(requisicao, App.UsuarioLogado, App.IPMaquina, conexaoColab);

			ColabBO.InserirRelacaoRequisicaoUsuario(usuariosSelecionados.Select(user => user.ID).ToList(), idRequisicao, requisicao.UsuarioColabID, conexaoColab);

			ColabBO.InserirAnexosDaRequisicao(listaAnexos, idRequisicao, App.UsuarioLogado, App.IPMaquina, conexaoColab, 0);
		}

		/// <summary>
		/// Same as the licensed overload, but the ChaveColab is built from the user alone;
		/// usuario.ID is again replaced by the stored ID.
		/// </summary>
		public static void CriarChaveDoUsuarioColab(UsuarioColab usuario, Conexao conexaoColab)
		{
			int id = usuario.ID;
			string chaveCifrada = Crypto4sec.Cifrar(Serializador.SerializarChaveColab(new ChaveColab(usuario)).ToString(), Serializador.CHAVE_ENCRIPTACAO);

			usuario.ID = ColabBO.InserirChaveColab(id, chaveCifrada, App.UsuarioLogado, App.IPMaquina, conexaoColab);
		}

		/// <summary>
		/// Attachments are stored under the response's RequisicaoID together with the new response
		/// ID. The call is skipped when the list is empty.
		/// </summary>
		internal static void InserirResposta(RespostaColab respostaColab, List<FileInfo> listaAnexos, int usuarioColabID, Conexao conexaoColab)
		{
			int respostaID = ColabBO.InserirRespostaColab(respostaColab, usuarioColabID, App.UsuarioLogado, App.IPMaquina, conexaoColab);

			if (listaAnexos.Count != 0)
			{
				ColabBO.InserirAnexosDaRequisicao(listaAnexos, respostaColab.RequisicaoID, App.UsuarioLogado, App.IPMaquina, conexaoColab, respostaID);
			}
		}

		/// <summary>
		/// The file name is Login, an underscore and Sigla with the .cbac extension, joined to
		/// pastaDestino with a backslash. For example, "ana" and "AB" give "ana_AB.cbac".
		/// File.WriteAllText replaces any existing file of that name.
		/// </summary>
		public static void GravarArquivoAutenticadorColab(AutenticacaoColab autenticacaoColab, UsuarioColab usuarioColab, string pastaDestino)
		{
			string stringAutenticacao = Crypto4sec.Cifrar(Serializador.SerializarAutenticacaoColab(autenticacaoColab).ToString(), Serializador.CHAVE_ENCRIPTACAO);

			File.WriteAllText(pastaDestino + "\\" + usuarioColab.Login + "_" + usuarioColab.Sigla + ".cbac", stringAutenticacao);
		}

		/// <summary>
		/// Builds one UCRespostaColab per response, running a separate attachment query for each
		/// response.
		/// </summary>
		public static ObservableCollection<UCRespostaColab> GetRespostasDaRequisicao(int requisicaoID, RequisicaoVisualizar requisicaoVisualizar, int usuarioAtivoID, Conexao conexaoColab)
		{
			ObservableCollection<UCRespostaColab> respostas = new ObservableCollection<UCRespostaColab>();

			List<RespostaColab> listaRespostas = ColabBO.GetRespostasRequisicaoColab(requisicaoID, usuarioAtivoID, conexaoColab);

			foreach (var respostaBanco in listaRespostas)
			{
				List<Arquivo> listaAnexos = ColabBO.GetAnexosRespostaColab(respostaBanco.ID, conexaoColab);

				UCRespostaColab respostaColab = new UCRespostaColab(respostaBanco, listaAnexos, requisicaoVisualizar, usuarioAtivoID);

				respostas.Add(respostaColab);
			}
			
			return respostas;
		}

		public static void RemoverChavesColab(List<int> idsRemover, Conexao conexaoColab)
		{
			ColabBO.ExcluirChavesColab(idsRemover, App.UsuarioLogado, App.IPMaquina, conexaoColab);
		}

		/// <summary>
		/// Any error is swallowed and an empty list is returned, so the caller cannot tell a
		/// failure from having no partners.
		/// </summary>
		public static List<string> GetListaParceiros(Conexao conexaoColab)
		{
			try
			{
				var parceiros = ColabBO.GetListaParceirosColab(conexaoColab);

				return parceiros;
			}
			catch
			{
				return new List<string>();
			}
		}

		/// <summary>
		/// ColabBO returns requests keyed by their binary content. Each one is given a preview file
		/// built from those bytes, and the controls are then added newest first by DataCriacao.
		/// </summary>
		public static ObservableCollection<UCRequisicaoColab> GetListaDeRequisicoesDoUsuario(int usuarioColabID, Conexao conexaoColab)
		{
			ObservableCollection<UCRequisicaoColab> ucRequisicoes = new ObservableCollection<UCRequisicaoColab>();
			Dictionary<byte[], RequisicaoColab> requisicao = ColabBO.GetRequisicoesDoUsuarioColab(usuarioColabID, conexaoColab);

			//CARREGAR PRÉ VISUALIZAÇÃO

			foreach (var req in CarregarPesquisaVisualDasRequisicoes(requisicao).OrderByDescending(x => x.DataCriacao)) // inverte a ordem de inserção
			{
				ucRequisicoes.Add(new UCRequisicaoColab(usuarioColabID, req));
			}

			return ucRequisicoes;
		}

		/// <summary>
		/// Mutates each request in place by setting PesquisaVisual, then returns the same request
		/// objects as a list.
		/// </summary>
		private static List<RequisicaoColab> CarregarPesquisaVisualDasRequisicoes(Dictionary<byte[], RequisicaoColab> listaByteARequisicoes)
		{
			foreach (var item in listaByteARequisicoes)
			{
				item.Value.PesquisaVisual = CarregarArquivoCaseboard(item.Value.Nome, item.Value.DataCriacao, item.Key);
			}

			return listaByteARequisicoes.Values.ToList();
		}

		private static ArquivoCaseboard CarregarArquivoCaseboard(string nomePesquisa, DateTime dataPesquisa, byte[] bytePesquisa)
		{
			return new ArquivoCaseboard
			{
				NomeArquivo = nomePesquisa,
				DataCriacao = dataPesquisa,
				ArquivoBinario = bytePesquisa
			};
		}

		/// <summary>
		/// First throws InvalidOperationException when no decodable user has that ID, so a missing
		/// or unreadable sender fails the call.
		/// </summary>
		public static UsuarioColab GetUsuarioColab(int usuarioRemetenteID)
		{
			return GetUsuariosColab(App.ConfiguracaoCaseboard.ConexaoColab).First(user => user.ID == usuarioRemetenteID);
		}

		public static void ExcluirRequisicaoColab(int requisicaoColabID, Conexao conexaoColab)
		{
			ColabBO.ExcluirRequisicaoColab(requisicaoColabID, App.UsuarioLogado, App.IPMaquina, conexaoColab);
		}

		/// <summary>
		/// The negative left margin of 15 moves the header text left.
		/// </summary>
		public static TextBlock CriarHeaderMenuDeContexto(string texto)
		{
			return new TextBlock()
			{
				Text = texto,
				Margin = new System.Windows.Thickness(-15, 0, 0, 0)
			};
		}

		public static void AlterarVisualizacaoDaRequisicao(int usuarioColabID, int requisicaoID, bool visualizar)
		{
			ColabBO.AlterarVisualizacaoDaRequisicao(usuarioColabID, requisicaoID, visualizar, App.ConfiguracaoCaseboard.ConexaoColab);
		}

		public static void AlterarStatusDaRequisicao(int requisicaoID, StatusRequisicaoColab status)
		{
			ColabBO.AlterarStatusRequisicaoColab(requisicaoID, status, App.ConfiguracaoCaseboard.ConexaoColab);
		}

		public static int GetQuantidadeRespostasDaRequisicao(int requisicaoID)
		{
			return ColabBO.GetQuantidadeRespostasDaRequisicao(requisicaoID, App.ConfiguracaoCaseboard.ConexaoColab);
		}

		/// <summary>
		/// With 0 responses the result is Aguardando_Resposta, with 1 it is P0_resposta, and with
		/// any other count it is P0_respostas. The count is passed as an int here, not as a string
		/// as in GetNotificacaoRespostasColab.
		/// </summary>
		public static string FormatarStatusRequisicaoAberta(int requisicaoID)
		{
			int quantidadeRespostas = GetQuantidadeRespostasDaRequisicao(requisicaoID);

			if (quantidadeRespostas == 0)
			{
				return Lang.Label("Aguardando_Resposta");
			}

			if (quantidadeRespostas == 1)
			{
				return Lang.Label("P0_resposta", quantidadeRespostas);
			}

			return Lang.Label("P0_respostas", quantidadeRespostas);
		}

		/// <summary>
		/// Only an open request queries the response count. Finalizada has a fixed label and any
		/// other status returns "".
		/// </summary>
		public static string FormatarStatusRequisicaoAberta(int requisicaoID, StatusRequisicaoColab status)
		{
			switch (status)
			{
				case StatusRequisicaoColab.Aberta:
					return FormatarStatusRequisicaoAberta(requisicaoID);

				case StatusRequisicaoColab.Finalizada:
					return Lang.Label("Finalizada");
        
				default:
					return "";
			}
		}

        /// <summary>
        /// Only attributes whose semantic type also appears, non-empty, in the new entity's model
        /// are copied. Each value is read unmasked as a string from the source and written to the
        /// first target attribute with the same semantic type. "Origem" and the discriminator hash
        /// are set after all values are written, so the hash covers the copied values.
        /// </summary>
        public static void PreencherAtributosSemanticosNaEntidade(Entidade entidade, Entidade novaEntidade, string instituicao)
        {
			var listaSemanticos = novaEntidade.EntidadeModelo.Atributos.Select(atr => atr.TipoSemantico).Where(x => !string.IsNullOrEmpty(x)).ToList();

			var banco = entidade.GetJAtributos();
			var mem = novaEntidade.GetJAtributos();
			var tiposNoBanco = novaEntidade.EntidadeModelo;


            foreach (var atributoModelo in entidade.EntidadeModelo.Atributos.Where(atr => listaSemanticos.Contains(atr.TipoSemantico)))
			{
				AtributoHelperSetParametros parametrosSet = new AtributoHelperSetParametros
				{
					MascaraCustomizada = string.Empty,
					GerarHash = false

				};

				AtributoHelperGetParametros parametrosGet = new AtributoHelperGetParametros
				{
					AplicarMascara = false,
					RetornarComoString = true

				};

				parametrosGet.AtributoModelo = atributoModelo;

				// First cannot fail here, because the semantic type was taken from this same
				// model's attribute list.
				parametrosSet.AtributoModelo = tiposNoBanco.Atributos.First(atr => atr.TipoSemantico == atributoModelo.TipoSemantico);

				parametrosSet.ValorAtributo = AtributoHelper.GetValorAtributo(banco, parametrosGet).ToString();

				// When the data types differ, the attribute is skipped without any message.
				if (atributoModelo.Tipo == parametrosSet.AtributoModelo.Tipo)
				{
					parametrosSet.ValorAtributo = CompararTamanhoDoAtributo(parametrosSet.AtributoModelo, parametrosSet.ValorAtributo);
					AtributoHelper.SetValorAtributo(mem, parametrosSet);
				}
			}

			AtributoHelperSetParametros param = new AtributoHelperSetParametros
			{
				ValorAtributo = instituicao,

				GerarHash = false,

				MascaraCustomizada = "",

				AtributoModelo = AtributoHelper.GetAtributosPadraoEntidade(false, false).FirstOrDefault(atr => atr.Nome == "Origem")
			};

			// The institution is written as "Origem" into the new entity's attribute set.
			// FirstOrDefault yields a null attribute model if no default attribute has
			// that name.
			AtributoHelper.SetValorAtributo(mem, param);

			// NomeObjeto and the discriminator attributes come from the new entity, so the hash is
			// computed for the target model.
			AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
			{
				RetornarComoString = true,

				NomeObjeto = novaEntidade.EntidadeModelo.Nome,

				AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(novaEntidade)
			};

			AtributoHelper.SetHashDiscriminadores(mem, parametrosHash);

			novaEntidade.SetJAtributos(mem, true);
        }

		// Only Texto's size is enforced (Memorando and Pasta carry -1, Lista 255), so only a
		// text value is cut to the target's maximum size.
		private static string CompararTamanhoDoAtributo(AtributoModelo atributoModelo, string valorAtributo)
		{
			// Example: a Texto target of size 10 keeps the first 10 characters of a 12-character
			// value, while a size of 20 keeps the value unchanged.
			int tamanho = valorAtributo.Length;

			if(atributoModelo.Tipo != TipoDeDado.Texto || atributoModelo.Tamanho >= tamanho)
			{
				return valorAtributo;
			}

			return valorAtributo.Substring(0, atributoModelo.Tamanho);
		}

		/// <summary>
		/// Works like the entity version, with link models and link discriminators in place of
		/// entity ones.
		/// </summary>
		public static void PreencherAtributosSemanticosNaLigacao(Ligacao ligacao, Ligacao novaLigacao, string instituicao)
		{
			var listaSemanticos = novaLigacao.LigacaoModelo.Atributos.Select(atr => atr.TipoSemantico).Where(x => !string.IsNullOrEmpty(x)).ToList();

			var banco = ligacao.GetJAtributos();

			var mem = novaLigacao.GetJAtributos();

			var tiposNoBanco = novaLigacao.LigacaoModelo;

			foreach (var atributoModelo in ligacao.LigacaoModelo.Atributos.Where(atr => listaSemanticos.Contains(atr.TipoSemantico)))
			{
				AtributoHelperSetParametros parametrosSet = new AtributoHelperSetParametros
				{
					MascaraCustomizada = string.Empty,

					GerarHash = false
				};

				AtributoHelperGetParametros parametrosGet = new AtributoHelperGetParametros
				{
					AplicarMascara = false,

					RetornarComoString = true
				};

				parametrosGet.AtributoModelo = atributoModelo;

				// First cannot fail, because listaSemanticos was built from this same link model.
				parametrosSet.AtributoModelo = tiposNoBanco.Atributos.First(atr => atr.TipoSemantico == atributoModelo.TipoSemantico);

				parametrosSet.ValorAtributo = AtributoHelper.GetValorAtributo(banco, parametrosGet).ToString();

				// When the data types differ, the attribute is not copied.
				if (atributoModelo.Tipo == parametrosSet.AtributoModelo.Tipo)
				{
					parametrosSet.ValorAtributo = CompararTamanhoDoAtributo(parametrosSet.AtributoModelo, parametrosSet.ValorAtributo);

					AtributoHelper.SetValorAtributo(mem, parametrosSet);
				}
			}

			
			AtributoHelperSetParametros param = new AtributoHelperSetParametros
			{
				ValorAtributo = instituicao,

				GerarHash = false,

				MascaraCustomizada = "",

				AtributoModelo = AtributoHelper.GetAtributosPadraoLigacao(false, false).FirstOrDefault(atr => atr.Nome == "Origem")
			};

			// The "Origem" value goes into the new link's attribute set, mirroring the entity
			// version.
			AtributoHelper.SetValorAtributo(mem, param);

			// The hash is computed after "Origem" and all copied values are written, using the
			// discriminators of the new link.
			AtributoHelperGetParametros parametrosHash = new AtributoHelperGetParametros
			{
				RetornarComoString = true,

				NomeObjeto = novaLigacao.LigacaoModelo.Nome,

				AtributosDiscriminadores = LigacaoHelper.GetAtributosDiscriminadores(novaLigacao)
			};

			AtributoHelper.SetHashDiscriminadores(mem, parametrosHash);

			novaLigacao.SetJAtributos(mem, true);

		}

		/// <summary>
		/// Returns null when the Colab model has no entity of the source's semantic type. Otherwise
		/// the new entity uses the first icon of the Colab model entity, is owned by the active
		/// Colab user's ID, and gets that user's Instituicao as its origin.
		/// </summary>
		public static Entidade GerarEntidadeModeloColabParaPesquisa(Entidade entidade, Modelo modeloColab)
		{
			UsuarioColab usuarioAtivo = GetUsuarioColabAtivo(new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas().ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);

			EntidadeModelo entidadeModelo = modeloColab.Entidades.FirstOrDefault(ent => ent.TipoSemantico == entidade.EntidadeModelo.TipoSemantico);

			if (entidadeModelo == null)
			{
				return null;
			}

			var entidadeNova = new Entidade(entidadeModelo, usuarioAtivo.ID, entidadeModelo.Icones.First());

			PreencherAtributosSemanticosNaEntidade(entidade, entidadeNova, usuarioAtivo.Instituicao);

			return entidadeNova;
		}

		/// <summary>
		/// The connection is tested first, so a failed test shows one warning and returns false
		/// without looking up the user. A passed user skips the lookup; otherwise the active user
		/// is found by license and login, and a null result shows the access warning.
		/// </summary>
		public static bool ValidarConexaoEUsuarioColab(UsuarioColab usuarioColab = null)
		{
			if (!ConexaoBO.TestarConexao(App.ConfiguracaoCaseboard.ConexaoColab))
			{
				CbMessageBox.Show(Lang.Message("Nao_foi_possivel_estabelecer_conexao_com_o_servidor_Colab"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

				return false;
			}

			if ((usuarioColab ?? GetUsuarioColabAtivo(new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas().ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab)) == null)
			{
				CbMessageBox.Show(Lang.Message("Nao_foi_possivel_autenticar_o_acesso_ao_servidor_Colab_Solicite_acesso_a_um_administrador_da_rede_Colab"), Lang.Label("Colab"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns null when the Colab model has no link of the source's semantic type. The new
		/// link keeps the source's EntidadeA and EntidadeB and is owned by the active Colab user's
		/// ID.
		/// </summary>
		public static Ligacao GerarLigacaoModeloColabParaPesquisa(Ligacao ligacao, Modelo modeloColab)
		{
			UsuarioColab usuarioAtivo = GetUsuarioColabAtivo(new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas().ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);

			LigacaoModelo ligacaoModelo = modeloColab.Ligacoes.FirstOrDefault(lig => lig.TipoSemantico == ligacao.LigacaoModelo.TipoSemantico);

			if (ligacaoModelo == null)
			{
				return null;
			}

			var ligacaoNova = new Ligacao(ligacaoModelo, ligacao.EntidadeA, ligacao.EntidadeB, usuarioAtivo.ID);

			PreencherAtributosSemanticosNaLigacao(ligacao, ligacaoNova, usuarioAtivo.Instituicao);

			return ligacaoNova;
		}

		/// <summary>
		/// Unlike the search version, the owner is the logged-in local user's UsuarioID, or null
		/// when no one is logged in, and IdColab is carried over from the stored entity. The active
		/// Colab user supplies only the institution used as "Origem".
		/// </summary>
		public static Entidade GerarEntidadeResultadoModeloAtual(Entidade entidadeBanco, EntidadeModelo entidadeModelo)
		{
			UsuarioColab usuarioAtivo = GetUsuarioColabAtivo(new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas().ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);

			var entidadeNova = new Entidade(entidadeModelo, App.UsuarioLogado?.UsuarioID, entidadeModelo.Icones.First());

			entidadeNova.IdColab = entidadeBanco.IdColab;

			PreencherAtributosSemanticosNaEntidade(entidadeBanco, entidadeNova, usuarioAtivo.Instituicao);
			
			return entidadeNova;
		}

		/// <summary>
		/// Mirrors GerarEntidadeResultadoModeloAtual for links: the endpoints and IdColab come from
		/// the stored link, the owner is the local user, and the institution comes from the active
		/// Colab user.
		/// </summary>
		internal static Ligacao GerarLigacaoResultadoModeloAtual(Ligacao ligacaoBanco, LigacaoModelo ligacaoModelo)
		{
			UsuarioColab usuarioAtivo = GetUsuarioColabAtivo(new RegistroServidorLicencaHelper().GetLicencaBancoDeLicencas().ID, App.UsuarioLogado, App.ConfiguracaoCaseboard.ConexaoColab);

			var ligacaoNova = new Ligacao(ligacaoModelo, ligacaoBanco.EntidadeA, ligacaoBanco.EntidadeB, (App.UsuarioLogado?.UsuarioID));

			ligacaoNova.IdColab = ligacaoBanco.IdColab;

			PreencherAtributosSemanticosNaLigacao(ligacaoBanco, ligacaoNova, usuarioAtivo.Instituicao);

			return ligacaoNova;
		}
	}
}
