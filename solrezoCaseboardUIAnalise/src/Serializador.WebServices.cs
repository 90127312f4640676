/*
 * Converts the caseboard's web-service configuration, database connection settings and map state
 * to and from Newtonsoft JSON objects. Each serializer copies entity properties into
 * JObject/JArray trees under fixed key names, and its matching deserializer reads the same keys
 * back, so a renamed key must change on both sides. Loading web services runs top-down:
 * DesserializarServicos builds each request, each request decrypts its embedded board and hands it
 * to DesserializarBoard with the shared Board, and only then are its binds re-attached to visual
 * entities or links found there by Guid. Connection lists come in two shapes, wrapped under
 * "lista" or as a bare array.
 */
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using static System.Net.Mime.MediaTypeNames;
using System.Text.Json;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;
using Newtonsoft.Json.Serialization;
using _solrezo.Caseboard.SEC;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class Serializador
    {
        /// <summary>
        /// Writes the eight ChaveValor fields under their own property names. A null argument
        /// yields an empty object, which DesserializarChaveValor reads back as a ChaveValor with
        /// default fields because an empty object has no values.
        /// </summary>
        public static JObject SerializarChaveValor(ChaveValor keyValue)
        {
            JObject parametros = new JObject();
            if (keyValue != null)
            {
                parametros["Chave"] = keyValue.Chave;
                parametros["Valor"] = keyValue.Valor;
                parametros["ItemDePesquisa"] = keyValue.ItemDePesquisa;
                parametros["IsEnable"] = keyValue.IsEnable;
                parametros["IsAtributoEncadeado"] = keyValue.IsAtributoEncadeado;
                parametros["TagPaiAtributoEncadeado"] = keyValue.TagPaiAtributoEncadeado;
                parametros["RequisicaoID"] = keyValue.RequisicaoID;
                parametros["RequisicaoAtrEncadeado"] = keyValue.RequisicaoAtrEncadeado;
            }
            return parametros;
        }

        /// <summary>
        /// Writes every entity bind before every link bind, keeping each group's original order. A
        /// bind whose ObjetoBoard is neither an EntidadeVisual nor a LigacaoVisual is not written.
        /// Example: binds [link A, entity B, link C] are written as [B, A, C].
        /// </summary>
        public static void SerializarBindsWebServices(JObject jWebService, WsRequisicao requisicao)
        {
            JArray bindsWebService = new JArray();
            foreach (BindsWebService bind in requisicao.BindsWs.Where(bin => bin.ObjetoBoard is EntidadeVisual))
            {
                bindsWebService.Add(SerializarBindWebService(bind));
            }
            foreach (BindsWebService bind in requisicao.BindsWs.Where(bin => bin.ObjetoBoard is LigacaoVisual))
            {
                bindsWebService.Add(SerializarBindWebService(bind));
            }
            jWebService["BindsWs"] = bindsWebService;
        }
        
        /// <summary>
        /// Stores the Guid of the bound entity or link as IdObjetoVisual instead of the visual
        /// object itself; DesserializarBindsWebService uses that Guid to find the object again on
        /// the board.
        /// </summary>
        public static JObject SerializarBindWebService(BindsWebService bind)
        {
            JObject jBind = new JObject();
            if(bind.ObjetoBoard is EntidadeVisual) {
                jBind["IdObjetoVisual"] = ((EntidadeVisual)bind.ObjetoBoard).Entidade.Guid;
            }
            else if(bind.ObjetoBoard is LigacaoVisual)
            {
				jBind["IdObjetoVisual"] = ((LigacaoVisual)bind.ObjetoBoard).Ligacao.Guid;
			}
            // TipoObjeto and the bind's own Guid are stored separately from IdObjetoVisual, which
            // identifies the bound board object.
            jBind["TipoObjeto"] = bind.TipoObjeto;
            jBind["Guid"] = bind.Guid;
            jBind["TagSelecionada"] = bind.TagSelecionada;
			jBind["TagPai"] = bind.TagPai; 
			jBind["EtiquetaPersonalizada"] = bind.EtiquetaPersonalizada;
            jBind["Icone"] = bind.Icone;
            jBind["Campos"] = SerializarCamposWS(bind.Campos);

            // Attribute order is kept, and DesserializarBindWebService adds them back in the same
            // order. The boolean attributes are written as JSON booleans, whose text "True" or
            // "False" is what bool.Parse reads on the way back.
            JArray bindAtributos = new JArray();
            foreach (BindAtributoWebService bindAtributo in bind.BindAtributos)
            {
                JObject jBindAtributo = new JObject();
                jBindAtributo["TextoFixo"] = bindAtributo.TextoFixo;
                jBindAtributo["NomeAtributo"] = bindAtributo.NomeAtributo;
                jBindAtributo["NomeColunaFonteDeDados"] = bindAtributo.NomeColunaFonteDeDados;
                jBindAtributo["FormatoDataHora"] = bindAtributo.FormatoDataHora;
                jBindAtributo["FormatoData"] = bindAtributo.FormatoData;
                jBindAtributo["FormatoHora"] = bindAtributo.FormatoHora;
                jBindAtributo["SeparadorData"] = bindAtributo.SeparadorData;
                jBindAtributo["SeparadorHora"] = bindAtributo.SeparadorHora;
                jBindAtributo["PossuiData"] = bindAtributo.PossuiData;
                jBindAtributo["PossuiHora"] = bindAtributo.PossuiHora;
                jBindAtributo["Padrao"] = bindAtributo.Padrao;
                bindAtributos.Add(jBindAtributo);
            }
            jBind["BindAtributos"] = bindAtributos;
            return jBind;
        }
        
        /// <summary>
        /// Copies the strings in order; campos must not be null, and an empty list gives an empty
        /// array.
        /// </summary>
        public static JArray SerializarCamposWS(List<string> campos)
        {
            JArray jCampos = new JArray();
            foreach (string campo in campos)
            {
                jCampos.Add(campo);
            }
            return jCampos;
        }

        /// <summary>
        /// Reads a service and all its requests. ID, Nome, Tipo, UrlBase, Metodo, TargetNamespace,
        /// Header and Requisicoes must all be present, since each is dereferenced directly. The
        /// same board object is passed to every request, so each request's embedded board is handed
        /// to DesserializarBoard with it in turn.
        /// </summary>
        public static WebService DesserializarServicos(JObject jServico, Board board)
        {
            WebService servico = new WebService();
            // ID goes through its text form, so a numeric token and a numeric string both parse: 7
            // or "7" gives 7.
            servico.ID = Convert.ToInt32(jServico["ID"].ToString());
            servico.Nome = jServico["Nome"].ToString();
            servico.Tipo = jServico["Tipo"].ToString();
            servico.UrlBase = jServico["UrlBase"].ToString();
            servico.Metodo = jServico["Metodo"].ToString();
			servico.TargetNamespace = jServico["TargetNamespace"].ToString();

			// Header is assigned only when the token has child values; an empty object or a plain
			// value leaves the WebService's Header as constructed.
			if (jServico["Header"].HasValues)
            {

                servico.Header = DesserializarHeader(jServico["Header"]);
            }

            foreach (JObject jRequisicoes in jServico["Requisicoes"])
            {
                servico.Requisicoes.Add(DesserializarRequisicoes(jRequisicoes, board));
            }
            return servico;
        }
        
        /// <summary>
        /// Fields read with Convert.ToBoolean or Convert.ToInt32 on the token give false or 0 when
        /// the key is missing, fields read with ?.ToString() become null, and fields read with a
        /// bare .ToString() require the key. The binds are resolved last, after BoardSerializado is
        /// set, because DesserializarBindsWebService decrypts that value.
        /// </summary>
        public static WsRequisicao DesserializarRequisicoes(JObject jRequisicao, Board board)
        {
            WsRequisicao novaRequisicao = new WsRequisicao();
            novaRequisicao.Nome = jRequisicao["Nome"].ToString();
            // IdRequisicao is converted from the token directly, so a missing key gives 0.
            novaRequisicao.IdRequisicao = Convert.ToInt32(jRequisicao["IdRequisicao"]);
            novaRequisicao.Url = jRequisicao["Url"].ToString();
            novaRequisicao.Tipo = jRequisicao["Tipo"].ToString();
            novaRequisicao.Verbo = jRequisicao["Verbo"].ToString();
            novaRequisicao.Body = Convert.ToBoolean(jRequisicao["Body"]);
            novaRequisicao.FormData = Convert.ToBoolean(jRequisicao["FormData"]);
            // Autorization is parsed from its text, unlike IdRequisicao, so this key must be
            // present.
            novaRequisicao.Autorization = Convert.ToInt32(jRequisicao["Autorization"].ToString());
            novaRequisicao.BodyRaw = jRequisicao["BodyRaw"].ToString();
            // A missing BodyRawType becomes an empty string rather than null.
            novaRequisicao.BodyRawType = jRequisicao["BodyRawType"] == null ? string.Empty : jRequisicao["BodyRawType"]?.ToString();
            novaRequisicao.BodyRawItemDePesquisa = Convert.ToBoolean(jRequisicao["BodyRawItemDePesquisa"]);
            novaRequisicao.Token = jRequisicao["Token"].ToString();
            novaRequisicao.TokenItemDePesquisa = Convert.ToBoolean(jRequisicao["TokenItemDePesquisa"]);
            // BoardSerializado, JsonResposta and XmlResposta are optional and become null when
            // absent.
            novaRequisicao.BoardSerializado = jRequisicao["BoardSerializado"]?.ToString();
            novaRequisicao.JsonResposta = jRequisicao["JsonResposta"]?.ToString();
            novaRequisicao.XmlResposta = jRequisicao["XmlResposta"]?.ToString();
            // ApiKey and BasicAuth are single pairs; an empty object gives a ChaveValor with
            // default fields.
            novaRequisicao.ApiKey = DesserializarChaveValor(jRequisicao["ApiKey"]);
            novaRequisicao.BasicAuth = DesserializarChaveValor(jRequisicao["BasicAuth"]);
            novaRequisicao.Params = DesserializarChavesValores(jRequisicao["Params"]);
            novaRequisicao.UrlParams = DesserializarChavesValores(jRequisicao["UrlParams"]);
            novaRequisicao.Headers = DesserializarChavesValores(jRequisicao["Headers"]);
            novaRequisicao.FormDatas = DesserializarChavesValores(jRequisicao["FormDatas"]);
            novaRequisicao.Chaves = DesserializarChavesValores(jRequisicao["Chaves"]);
            
            DesserializarBindsWebService(board, novaRequisicao, jRequisicao);

            return novaRequisicao;
        }
        
        /// <summary>
        /// Both Nome and ChavesValor must be present; ChavesValor is read as a list of pairs.
        /// </summary>
        public static Header DesserializarHeader(JToken jHeader)
        {
            Header header = new Header();
            header.Nome = jHeader["Nome"].ToString();
            header.ChavesValor = DesserializarChavesValores(jHeader["ChavesValor"]);
            return header;
        }

        /// <summary>
        /// Each element must be an object containing Chave, Valor, TagPaiAtributoEncadeado and
        /// RequisicaoAtrEncadeado; the boolean keys and RequisicaoID may be missing and then read
        /// as false and 0. An empty array gives an empty collection, and element order is kept.
        /// </summary>
        public static ObservableCollection<ChaveValor> DesserializarChavesValores(JToken jChavesValores)
        {
            ObservableCollection<ChaveValor> chavesValores = new ObservableCollection<ChaveValor>();

            foreach (JObject jChaveValor in jChavesValores)
            {
                ChaveValor chaveValor = new ChaveValor();
                chaveValor.Chave = jChaveValor["Chave"].ToString();
                chaveValor.Valor = jChaveValor["Valor"].ToString();
                chaveValor.ItemDePesquisa = Convert.ToBoolean(jChaveValor["ItemDePesquisa"]);
                chaveValor.IsEnable = Convert.ToBoolean(jChaveValor["IsEnable"]);
                chaveValor.IsAtributoEncadeado = Convert.ToBoolean(jChaveValor["IsAtributoEncadeado"]);
                chaveValor.TagPaiAtributoEncadeado = jChaveValor["TagPaiAtributoEncadeado"].ToString();
                chaveValor.RequisicaoID = Convert.ToInt32(jChaveValor["RequisicaoID"]);
                chaveValor.RequisicaoAtrEncadeado = jChaveValor["RequisicaoAtrEncadeado"].ToString();
                chavesValores.Add(chaveValor);
            }

            return chavesValores;
        }
        
        /// <summary>
        /// Unlike the list version, accepts an empty token: when it has no values the new
        /// ChaveValor is returned untouched, matching what SerializarChaveValor writes for null.
        /// </summary>
        public static ChaveValor DesserializarChaveValor(JToken jChaveValor)
        {
            ChaveValor chaveValor = new ChaveValor();
            if (jChaveValor.HasValues)
            {
                chaveValor.Chave = jChaveValor["Chave"].ToString();
                chaveValor.Valor = jChaveValor["Valor"].ToString();
                chaveValor.ItemDePesquisa = Convert.ToBoolean(jChaveValor["ItemDePesquisa"]);
                chaveValor.IsEnable = Convert.ToBoolean(jChaveValor["IsEnable"]);
                chaveValor.IsAtributoEncadeado = Convert.ToBoolean(jChaveValor["IsAtributoEncadeado"]);
                chaveValor.TagPaiAtributoEncadeado = jChaveValor["TagPaiAtributoEncadeado"].ToString();
                chaveValor.RequisicaoID = Convert.ToInt32(jChaveValor["RequisicaoID"]);
                chaveValor.RequisicaoAtrEncadeado = jChaveValor["RequisicaoAtrEncadeado"].ToString();
            }

            return chaveValor;
        }
        
        /// <summary>
        /// Rebuilds the request's binds in two steps. First the encrypted BoardSerializado is
        /// decrypted and, when the result is not blank, parsed and handed to DesserializarBoard
        /// with the shared board. Then each stored bind is matched by IdObjetoVisual against the
        /// Guids of the board's visual entities and visual links.
        /// </summary>
        public static void DesserializarBindsWebService(Board board, WsRequisicao novaRequisicao, JObject jWebService)
        {
            // The decrypted text must be valid JSON for JObject.Parse; a blank result skips
            // loading a board, and the lookups then run against the board as it already is.
            string BoardDeBinds = Crypto4sec.Decifrar(novaRequisicao.BoardSerializado, "<CHAVE_DECIFRAR_BOARD>");
            if(!string.IsNullOrWhiteSpace(BoardDeBinds)) {
				JObject jBoard = JObject.Parse(BoardDeBinds);
				DesserializarBoard(board, jBoard);
			}
            // Replacing the list here discards any binds the new WsRequisicao started with.
            novaRequisicao.BindsWs = new List<BindsWebService>();

            foreach (JObject jBind in jWebService["BindsWs"])
            {

                // Both collections are searched for every bind. A Guid found in neither gives no
                // bind, so a stored bind whose object is absent from the board is not restored; a
                // Guid found in both yields two binds built from the same JSON.
                EntidadeVisual objetoBind = board.BoardVisual.BoardVirtual.EntidadesVisuais.Values.OfType<EntidadeVisual>().FirstOrDefault(ent => ent.Entidade.Guid == jBind["IdObjetoVisual"].ToString());
                LigacaoVisual ligacaoBind = board.BoardVisual.BoardVirtual.LigacoesVisuais.Values.OfType<LigacaoVisual>().FirstOrDefault(lig => lig.Ligacao.Guid == jBind["IdObjetoVisual"].ToString());
                if (objetoBind != null)
                {
                    BindsWebService bindWebService = DesserializarBindWebService(jBind, objetoBind);
                    novaRequisicao.BindsWs.Add(bindWebService);
                }

                if (ligacaoBind != null)
                {
					BindsWebService bindWebService = DesserializarBindWebService(jBind, ligacaoBind);
					novaRequisicao.BindsWs.Add(bindWebService);
				}
            }
        }

        /// <summary>
        /// Text fields use ?.ToString(), so a missing key gives null, but Campos, BindAtributos and
        /// the four boolean attribute keys are required, since bool.Parse has nothing to parse when
        /// the key is absent. ObjetoBoard receives the resolved visual object passed in, not
        /// anything from the JSON.
        /// </summary>
        public static BindsWebService DesserializarBindWebService(JObject jBind, object objetoVisual)
        {
            BindsWebService BindWS = new BindsWebService();
            BindWS.TipoObjeto = jBind["TipoObjeto"]?.ToString();
            BindWS.Guid = jBind["Guid"]?.ToString();
            BindWS.ObjetoBoard = objetoVisual;
            BindWS.EtiquetaPersonalizada = jBind["EtiquetaPersonalizada"]?.ToString();
            BindWS.Icone = jBind["Icone"]?.ToString();
            BindWS.TagSelecionada = jBind["TagSelecionada"]?.ToString();
            BindWS.TagPai = jBind["TagPai"]?.ToString();

            BindWS.Campos = DesserializarCamposWs(jBind["Campos"]);
            foreach (JObject jBindAtributo in jBind["BindAtributos"])
            {
                BindAtributoWebService bindAtributo = new BindAtributoWebService();
                bindAtributo.NomeAtributo = jBindAtributo["NomeAtributo"]?.ToString();
                bindAtributo.NomeColunaFonteDeDados = jBindAtributo["NomeColunaFonteDeDados"]?.ToString();
                bindAtributo.FormatoDataHora = jBindAtributo["FormatoDataHora"]?.ToString();
                bindAtributo.FormatoData = jBindAtributo["FormatoData"]?.ToString();
                bindAtributo.FormatoHora = jBindAtributo["FormatoHora"]?.ToString();
                bindAtributo.SeparadorData = jBindAtributo["SeparadorData"]?.ToString();
                bindAtributo.SeparadorHora = jBindAtributo["SeparadorHora"]?.ToString();
                // PossuiData, PossuiHora, Padrao and TextoFixo are parsed from the "True" or
                // "False" text of the stored JSON booleans.
                bindAtributo.PossuiData = bool.Parse(jBindAtributo["PossuiData"]?.ToString());
                bindAtributo.PossuiHora = bool.Parse(jBindAtributo["PossuiHora"]?.ToString());
                bindAtributo.Padrao = bool.Parse(jBindAtributo["Padrao"]?.ToString());
                bindAtributo.TextoFixo = bool.Parse(jBindAtributo["TextoFixo"]?.ToString());
                BindWS.BindAtributos.Add(bindAtributo);
            }

            return BindWS;
        }
        
        /// <summary>
        /// Each token is converted with ToString, so string entries come back as their plain text,
        /// in their stored order.
        /// </summary>
        public static List<string> DesserializarCamposWs(JToken jCampos)
        {
            List<string> campos = new List<string>();
            foreach (JToken jCampo in jCampos)
            {
                campos.Add(jCampo.ToString());
            }
            return campos;
        }
        
        /// <summary>
        /// Tipo is written as its underlying int so DesserializarConexao can cast it back to
        /// BancoDeDados.
        /// </summary>
        public static JObject SerializarConexao(Conexao conexao)
        {
            return new JObject()
            {
                ["Tipo"] = (int)conexao.Tipo,
                ["Servidor"] = conexao.Servidor,
                ["Usuario"] = conexao.Usuario,
                ["Senha"] = conexao.Senha,
                ["UsarSegurancaIntegrada"] = conexao.UsarSegurancaIntegrada,
                ["Schema"] = conexao.Schema,
                ["Porta"] = conexao.Porta,
                ["BancoDeDados"] = conexao.BancoDeDados
            };
        }

        /// <summary>
        /// Every key must be present: the strings use a bare .ToString() and the explicit int and
        /// bool casts need a value. Example: a stored Tipo of 2 becomes (BancoDeDados)2.
        /// </summary>
        public static Conexao DesserializarConexao(JObject jConexao)
        {
            return new Conexao()
            {
                Tipo = (BancoDeDados)(int)jConexao["Tipo"],
                Servidor = jConexao["Servidor"].ToString(),
                Porta = jConexao["Porta"].ToString(),
                BancoDeDados = jConexao["BancoDeDados"].ToString(),
                Usuario = jConexao["Usuario"].ToString(),
                Senha = jConexao["Senha"].ToString(),
                Schema = jConexao["Schema"].ToString(),
                UsarSegurancaIntegrada = (bool)jConexao["UsarSegurancaIntegrada"]
            };
        }

        /// <summary>
        /// Default is stored as text ("True" or "False"), while the two nested connections repeat
        /// the SerializarConexao layout under ConexaoServidorAnalise and ConexaoServidorHistorico.
        /// </summary>
        public static JObject SerializarConexaoCaseboard(ConexaoCaseboard conexao)
        {
            JObject jConexaoCaseboard = new JObject()
            {
                ["Default"] = conexao.Default.ToString(),
                ["NomeConexao"] = conexao.NomeConexao,
                ["ConexaoServidorAnalise"] = new JObject()
                {
                    ["Tipo"] = (int)conexao.ConexaoServidorAnalise.Tipo,
                    ["Servidor"] = conexao.ConexaoServidorAnalise.Servidor,
                    ["Usuario"] = conexao.ConexaoServidorAnalise.Usuario,
                    ["Senha"] = conexao.ConexaoServidorAnalise.Senha,
                    ["UsarSegurancaIntegrada"] = conexao.ConexaoServidorAnalise.UsarSegurancaIntegrada,
                    ["Schema"] = conexao.ConexaoServidorAnalise.Schema,
                    ["Porta"] = conexao.ConexaoServidorAnalise.Porta,
                    ["BancoDeDados"] = conexao.ConexaoServidorAnalise.BancoDeDados
                },
                ["ConexaoServidorHistorico"] = new JObject()
                {
                    ["Tipo"] = (int)conexao.ConexaoServidorHistorico.Tipo,
                    ["Servidor"] = conexao.ConexaoServidorHistorico.Servidor,
                    ["Usuario"] = conexao.ConexaoServidorHistorico.Usuario,
                    ["Senha"] = conexao.ConexaoServidorHistorico.Senha,
                    ["UsarSegurancaIntegrada"] = conexao.ConexaoServidorHistorico.UsarSegurancaIntegrada,
                    ["Schema"] = conexao.ConexaoServidorHistorico.Schema,
                    ["Porta"] = conexao.ConexaoServidorHistorico.Porta,
                    ["BancoDeDados"] = conexao.ConexaoServidorHistorico.BancoDeDados
                }
            };
            return jConexaoCaseboard;
        }

        /// <summary>
        /// Convert.ToBoolean parses the "True" or "False" text written for Default. The nested
        /// connection objects are read with the same keys and casts as DesserializarConexao, and
        /// both must be present.
        /// </summary>
        public static ConexaoCaseboard DesserializarConexaoCaseboard(JObject jConexao)
        {
            ConexaoCaseboard conexaoCaseboard = new ConexaoCaseboard()
            {
                Default = Convert.ToBoolean(jConexao["Default"]),
                NomeConexao = jConexao["NomeConexao"].ToString()
            };

            Conexao conexaoServidorDeAnalise = new Conexao()
            {
                Tipo = (BancoDeDados)(int)jConexao["ConexaoServidorAnalise"]["Tipo"],
                Servidor = jConexao["ConexaoServidorAnalise"]["Servidor"].ToString(),
                Porta = jConexao["ConexaoServidorAnalise"]["Porta"].ToString(),
                BancoDeDados = jConexao["ConexaoServidorAnalise"]["BancoDeDados"].ToString(),
                Usuario = jConexao["ConexaoServidorAnalise"]["Usuario"].ToString(),
                Senha = jConexao["ConexaoServidorAnalise"]["Senha"].ToString(),
                Schema = jConexao["ConexaoServidorAnalise"]["Schema"].ToString(),
                UsarSegurancaIntegrada = (bool)jConexao["ConexaoServidorAnalise"]["UsarSegurancaIntegrada"]
            };
            conexaoCaseboard.ConexaoServidorAnalise = conexaoServidorDeAnalise; 

            Conexao conexaoServidorHistorico = new Conexao()
            {
                Tipo = (BancoDeDados)(int)jConexao["ConexaoServidorHistorico"]["Tipo"],
                Servidor = jConexao["ConexaoServidorHistorico"]["Servidor"].ToString(),
                Porta = jConexao["ConexaoServidorHistorico"]["Porta"].ToString(),
                BancoDeDados = jConexao["ConexaoServidorHistorico"]["BancoDeDados"].ToString(),
                Usuario = jConexao["ConexaoServidorHistorico"]["Usuario"].ToString(),
                Senha = jConexao["ConexaoServidorHistorico"]["Senha"].ToString(),
                Schema = jConexao["ConexaoServidorHistorico"]["Schema"].ToString(),
                UsarSegurancaIntegrada = (bool)jConexao["ConexaoServidorHistorico"]["UsarSegurancaIntegrada"]
            };
            conexaoCaseboard.ConexaoServidorHistorico = conexaoServidorHistorico;
            return conexaoCaseboard;
        }
        
        /// <summary>
        /// Wraps the array in an object under "lista", the shape
        /// DesserializarListaConexoesCaseboard expects.
        /// </summary>
        public static JObject SerializarListaConexoesCaseboard(ObservableCollection<ConexaoCaseboard> conexoesCaseboard)
        {
            JArray jArray = new JArray();
            foreach (ConexaoCaseboard conexaoCaseboard in conexoesCaseboard)
            {
                jArray.Add(SerializarConexaoCaseboard(conexaoCaseboard));
            }
            return new JObject()
            {
                ["lista"] = jArray
            };
        }
        
        public static ObservableCollection<ConexaoCaseboard> DesserializarListaConexoesCaseboard(JObject jConexoes)
        {
            ObservableCollection<ConexaoCaseboard> conexoesCaseboard = new ObservableCollection<ConexaoCaseboard>();
            // Each element is cast with as JObject, so elements must be connection objects.
            foreach (JToken jConexao in jConexoes["lista"])
            {
                ConexaoCaseboard conexaoCaseboard = new ConexaoCaseboard();
                conexaoCaseboard = DesserializarConexaoCaseboard(jConexao as JObject);
                conexoesCaseboard.Add(conexaoCaseboard);
            }
            return conexoesCaseboard;
        }
        
        /// <summary>
        /// Returns the bare array without the "lista" wrapper;
        /// DesserializarListaDeConexoesCaseboard reads that same shape.
        /// </summary>
        private static JToken SerializarListaDeConfiguracoesConexaoCaseboard(ObservableCollection<ConexaoCaseboard> minhasConexoesCaseboard)
        {
            JArray jArray = new JArray();
            foreach (ConexaoCaseboard conexaoCaseboard in minhasConexoesCaseboard)
            {
                jArray.Add(SerializarConexaoCaseboard(conexaoCaseboard));
            }
            return jArray;
        }
        
        /// <summary>
        /// Each element must be a JObject laid out as SerializarConexaoCaseboard writes it.
        /// </summary>
        private static ObservableCollection<ConexaoCaseboard> DesserializarListaDeConexoesCaseboard(JArray jConexoes)
        {
            ObservableCollection<ConexaoCaseboard> conexoesCaseboard = new ObservableCollection<ConexaoCaseboard>();
            foreach (JObject Jconexao in jConexoes)
            {
                conexoesCaseboard.Add(DesserializarConexaoCaseboard(Jconexao));
            }
            return conexoesCaseboard;
        }
        
        /// <summary>
        /// Copies the map's Camadas and ERBS into plain lists before handing them to
        /// SerializarCamadas and SerializarERBS. Latitude and Longitude are stored under
        /// MapLatitude and MapLongitude, the names DesserializarMapa reads back.
        /// </summary>
        public static JObject SerializarMapa(Mapa mapa)
        {
            try
            {
                JObject jMapa = new JObject();
                List<Camada> camadas = new List<Camada>();
                List<ERB> eRBs = new List<ERB>();

                foreach (Camada camada in mapa.Camadas)
                    camadas.Add(camada);
                foreach (ERB eRB in mapa.ERBS)
                    eRBs.Add(eRB);

                jMapa["MapLatitude"] = mapa.Latitude;
                jMapa["MapLongitude"] = mapa.Longitude;
                jMapa["Zoom"] = mapa.Zoom;
                jMapa["Camadas"] = SerializarCamadas(camadas);
                jMapa["ERBS"] = SerializarERBS(eRBs);
                
                return jMapa;
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Appends to the existing Camadas and ERBS collections instead of clearing them, so
        /// loading the same JSON twice into one mapa doubles its layers. mainWindow is passed on to
        /// each DesserializarCamada call.
        /// </summary>
        internal static void DesserializarMapa(Mapa mapa, JObject jMapa, MapaMain mainWindow)
        {
            try
            {
                // Zoom and the coordinates read as 0 when their keys are missing, while Camadas
                // must be present.
                mapa.Zoom = Convert.ToDouble(jMapa["Zoom"]);
                mapa.Latitude = Convert.ToDouble(jMapa["MapLatitude"]);
                mapa.Longitude = Convert.ToDouble(jMapa["MapLongitude"]);
                foreach (JObject jCamada in jMapa["Camadas"])
                {
                    Camada camada = DesserializarCamada(jCamada, mainWindow);
                    mapa.Camadas.Add(camada);

                }
                // Lets map JSON without an ERBS key load with only its layers.
                if (jMapa["ERBS"] != null)
                {
                    foreach (JObject jERB in jMapa["ERBS"])
                    {
                        ERB eRB = DesserializarERB(jERB);
                        mapa.ERBS.Add(eRB);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


    }
}
