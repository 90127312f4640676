/*
 * Converts a ConfiguracaoBaseIntegrada (its Conexao and its BindProxyItem list) and WebServices
 * data to and from Newtonsoft JObject/JArray trees. The Serializar methods build nested objects
 * and arrays; SerializarBindCampo and SerializarChavesValores handle the shapes that repeat. The
 * Desserializar methods read the same keys back, so the property names, taken mostly through
 * nameof, act as the JSON schema. Reading a configuration can start from UTF-8 bytes that are
 * decrypted and parsed first. The Board must be filled before binds are read, because each bind
 * looks up its board object by Guid in the board's visual entities and links.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class Serializador
    {
        /// <summary>
        /// Builds the "Conexao" object from the connection's properties and stores it in the given
        /// configuration object, replacing any "Conexao" value already there; a null
        /// conexaoBaseIntegrada throws at the first property read.
        /// </summary>
        public static void SerializarConexaoBaseIntegrada(JObject jConfiguracaoBaseIntegrada, Conexao conexaoBaseIntegrada)
        {
            JObject jConexaoBaseIntegrada = new JObject();

            // The enum is stored as its name text, which DesserializarConexaoBaseIntegrada turns
            // back into the enum through EnumsTransform.GetEnumBancoDeDados, so the enum member
            // names are part of the stored format.
            jConexaoBaseIntegrada["Tipo"] = (conexaoBaseIntegrada.Tipo).ToString();
            jConexaoBaseIntegrada["Servidor"] = conexaoBaseIntegrada.Servidor;
            jConexaoBaseIntegrada["Usuario"] = conexaoBaseIntegrada.Usuario;
            jConexaoBaseIntegrada["Senha"] = conexaoBaseIntegrada.Senha;
            jConexaoBaseIntegrada["UsarSegurancaIntegrada"] = conexaoBaseIntegrada.UsarSegurancaIntegrada;
            jConexaoBaseIntegrada["Schema"] = conexaoBaseIntegrada.Schema;
            jConexaoBaseIntegrada["Porta"] = conexaoBaseIntegrada.Porta;
            jConexaoBaseIntegrada["BancoDeDados"] = conexaoBaseIntegrada.BancoDeDados;

            jConfiguracaoBaseIntegrada["Conexao"] = jConexaoBaseIntegrada;
        }//fim SerializarConexaoBaseIntegrada

        /// <summary>
        /// Writes one object per bind into a new "Binds" array, in list order. Each object holds
        /// the bind's scalar properties and then five nested arrays: BindCampos, BindChavePrimaria,
        /// BindConnectionKeys, BindConnectionKeysDirect and BindTabelasAuxiliares. An empty list
        /// gives an empty array, and a null list or null inner collection throws in its foreach.
        /// Most keys come from nameof, so renaming a property changes the key it writes.
        /// </summary>
        public static void SerializarBindItensBaseIntegrada(JObject jConfiguracaoBaseIntegrada, List<BindProxyItem> bindsBaseIntegrada)
        {
            JArray jarrayBindItemBaseIntegrada = new JArray();

            foreach (BindProxyItem bindBaseIntegrada in bindsBaseIntegrada)
            {
                JObject jObjetoBind = new JObject();
                // DesserializarBindsBaseIntegrada reads back only ID, TabelaProxy, DirecaoLigacao
                // and ObjetoID from these scalars; ObjetoID is used there to find the board object
                // by Guid.
                jObjetoBind[nameof(BindProxyItem.ID)] = bindBaseIntegrada.ID;
                jObjetoBind[nameof(BindProxyItem.TabelaProxy)] = bindBaseIntegrada.TabelaProxy;
                jObjetoBind[nameof(BindProxyItem.ObjetoID)] = bindBaseIntegrada.ObjetoID;
                jObjetoBind[nameof(BindProxyItem.NomeObjeto)] = bindBaseIntegrada.NomeObjeto;
                jObjetoBind[nameof(BindProxyItem.NomeEntidadeA)] = bindBaseIntegrada.NomeEntidadeA;
                jObjetoBind[nameof(BindProxyItem.NomeEntidadeB)] = bindBaseIntegrada.NomeEntidadeB;
                jObjetoBind[nameof(BindProxyItem.DirecaoLigacao)] = bindBaseIntegrada.DirecaoLigacao;

                // Field bindings go under the literal key "BindCampos", not a nameof key, and the
                // reader uses the same literal, so both places must change together.
                JArray jarrayBindCampoBaseIntegrada = new JArray();

                foreach (BindProxyFields bindCampo in bindBaseIntegrada.BindAtributos)
                {
                    JObject jObjetoBindCampo = new JObject();
                    // The key is the literal "CampoCaseboard", not the property name
                    // NomeAtributoCaseboard; the reader maps it back to NomeAtributoCaseboard.
                    jObjetoBindCampo["CampoCaseboard"] = bindCampo.NomeAtributoCaseboard;
                    jObjetoBindCampo[nameof(BindProxyFields.FormatoDataHora)] = bindCampo.FormatoDataHora;
                    // Each field binding's proxy column is nested as the five-key object from
                    // SerializarBindCampo, which DesserializarBindCampo reads back.
                    jObjetoBindCampo[nameof(BindProxyFields.CampoProxy)] = SerializarBindCampo(bindCampo.CampoProxy);

                    jarrayBindCampoBaseIntegrada.Add(jObjetoBindCampo);
                }
                jObjetoBind["BindCampos"] = jarrayBindCampoBaseIntegrada;

                // Primary key columns are written as a plain array of SerializarBindCampo objects,
                // with no wrapper per entry.
                JArray jarrayBindChavePrimariaBaseIntegrada = new JArray();

                foreach (CampoProxy campoProxy in bindBaseIntegrada.BindChavePrimaria)
                {
                    jarrayBindChavePrimariaBaseIntegrada.Add(SerializarBindCampo(campoProxy));
                }

                jObjetoBind[nameof(BindProxyItem.BindChavePrimaria)] = jarrayBindChavePrimariaBaseIntegrada;

                // Each BindProxyConnection becomes an object with its three ID/table strings and a
                // nested "ConnectionKeys" array of pairs (CampoEntidadeLigada, CampoLigacao), each
                // side written through SerializarBindCampo.
                JArray jarrayBindConnectionKeysBaseIntegrada = new JArray();

                foreach (BindProxyConnection bindProxyConnection in bindBaseIntegrada.BindConnectionKeys)
                {
                    JObject jBindProxyConnection = new JObject();
                    // nameof on an instance member gives only the member name, so this key is
                    // "entidadeLigadaID" with its lower-case first letter, exactly as the reader
                    // expects.
                    jBindProxyConnection[nameof(bindProxyConnection.entidadeLigadaID)] = bindProxyConnection.entidadeLigadaID;
                    jBindProxyConnection[nameof(bindProxyConnection.IdBindEntidadeLigada)] = bindProxyConnection.IdBindEntidadeLigada;
                    jBindProxyConnection[nameof(bindProxyConnection.TabelaEntidadeLigada)] = bindProxyConnection.TabelaEntidadeLigada;

                    JArray jarrayBindConnectionKeysDirect = new JArray();

                    foreach (BindProxyConnectionKeys connectionKeysDirect in bindProxyConnection.ConnectionKeys)
                    {
                        JObject jConnectionKeysDirect = new JObject();
                        jConnectionKeysDirect[nameof(connectionKeysDirect.CampoEntidadeLigada)] = SerializarBindCampo(connectionKeysDirect.CampoEntidadeLigada);
                        jConnectionKeysDirect[nameof(connectionKeysDirect.CampoLigacao)] = SerializarBindCampo(connectionKeysDirect.CampoLigacao);

                        jarrayBindConnectionKeysDirect.Add(jConnectionKeysDirect);
                    }

                    jBindProxyConnection[nameof(bindProxyConnection.ConnectionKeys)] = jarrayBindConnectionKeysDirect;

                    jarrayBindConnectionKeysBaseIntegrada.Add(jBindProxyConnection);
                }

                jObjetoBind[nameof(BindProxyItem.BindConnectionKeys)] = jarrayBindConnectionKeysBaseIntegrada;

                // The direct connections follow the same pattern with an A side and a B side, each
                // with an entity ID, a bind ID and a table, plus a nested "ConnectionKeysDirect"
                // array of A/B column pairs.
                JArray jarrayBindConnectionKeysDirectBaseIntegrada = new JArray();

                foreach (BindProxyConnectionDirect bindProxyConnectionDirect in bindBaseIntegrada.BindConnectionKeysDirect)
                {
                    JObject jBindProxyConnectionDirect = new JObject();
                    jBindProxyConnectionDirect[nameof(bindProxyConnectionDirect.entidadeAID)] = bindProxyConnectionDirect.entidadeAID;
                    jBindProxyConnectionDirect[nameof(bindProxyConnectionDirect.IdBindEntidadeA)] = bindProxyConnectionDirect.IdBindEntidadeA;
                    jBindProxyConnectionDirect[nameof(bindProxyConnectionDirect.TabelaEntidadeA)] = bindProxyConnectionDirect.TabelaEntidadeA;

                    jBindProxyConnectionDirect[nameof(bindProxyConnectionDirect.entidadeBID)] = bindProxyConnectionDirect.entidadeBID;
                    jBindProxyConnectionDirect[nameof(bindProxyConnectionDirect.IdBindEntidadeB)] = bindProxyConnectionDirect.IdBindEntidadeB;
                    jBindProxyConnectionDirect[nameof(bindProxyConnectionDirect.TabelaEntidadeB)] = bindProxyConnectionDirect.TabelaEntidadeB;

                    JArray jarrayBindConnectionKeysDirect = new JArray();

                    foreach (BindProxyConnectionKeyDirect connectionKeysDirect in bindProxyConnectionDirect.ConnectionKeysDirect)
                    {
                        JObject jConnectionKeysDirect = new JObject();
                        jConnectionKeysDirect[nameof(connectionKeysDirect.CampoEntidadeA)] = SerializarBindCampo(connectionKeysDirect.CampoEntidadeA);
                        jConnectionKeysDirect[nameof(connectionKeysDirect.CampoEntidadeB)] = SerializarBindCampo(connectionKeysDirect.CampoEntidadeB);

                        jarrayBindConnectionKeysDirect.Add(jConnectionKeysDirect);
                    }

                    jBindProxyConnectionDirect[nameof(bindProxyConnectionDirect.ConnectionKeysDirect)] = jarrayBindConnectionKeysDirect;

                    jarrayBindConnectionKeysDirectBaseIntegrada.Add(jBindProxyConnectionDirect);
                }

                jObjetoBind[nameof(BindProxyItem.BindConnectionKeysDirect)] = jarrayBindConnectionKeysDirectBaseIntegrada;

                // Each auxiliary table is written with IdTabelaParaSQL, NomeTabela and TipoJoin,
                // plus a "ChavesConexao" array that pairs a field of the main table with a field
                // of the linked table.
                JArray jarrayBindTabelaAuxiliarDirectBaseIntegrada = new JArray();

                foreach (BindProxyTabelaAuxiliar bindProxyTabelaAuxliar in bindBaseIntegrada.BindTabelasAuxiliares)
                {
                    JObject jBindProxyTabelaAuxiliar = new JObject();
                    jBindProxyTabelaAuxiliar[nameof(bindProxyTabelaAuxliar.IdTabelaParaSQL)] = bindProxyTabelaAuxliar.IdTabelaParaSQL;
                    jBindProxyTabelaAuxiliar[nameof(bindProxyTabelaAuxliar.NomeTabela)] = bindProxyTabelaAuxliar.NomeTabela;
                    jBindProxyTabelaAuxiliar[nameof(bindProxyTabelaAuxliar.TipoJoin)] = bindProxyTabelaAuxliar.TipoJoin;

                    JArray jarrayBindRelacaoTabelaAuxiliarDirect = new JArray();

                    foreach (BindProxyRelacaoTabelaAuxiliar relacaoTabelaAuxliar in bindProxyTabelaAuxliar.ChavesConexao)
                    {
                        JObject jConnectionTabelaAuxiliar = new JObject();
                        jConnectionTabelaAuxiliar[nameof(relacaoTabelaAuxliar.IdTabelaPrincipal)] = relacaoTabelaAuxliar.IdTabelaPrincipal;
                        jConnectionTabelaAuxiliar[nameof(relacaoTabelaAuxliar.NomeTabelaPrincipal)] = relacaoTabelaAuxliar.NomeTabelaPrincipal;
                        jConnectionTabelaAuxiliar[nameof(relacaoTabelaAuxliar.NomeCampoTabelaPrincipal)] = relacaoTabelaAuxliar.NomeCampoTabelaPrincipal;
                        jConnectionTabelaAuxiliar[nameof(relacaoTabelaAuxliar.NomeTabelaLigada)] = relacaoTabelaAuxliar.NomeTabelaLigada;
                        jConnectionTabelaAuxiliar[nameof(relacaoTabelaAuxliar.NomeCampoTabelaLigada)] = relacaoTabelaAuxliar.NomeCampoTabelaLigada;

                        jarrayBindRelacaoTabelaAuxiliarDirect.Add(jConnectionTabelaAuxiliar);
                    }

                    jBindProxyTabelaAuxiliar[nameof(bindProxyTabelaAuxliar.ChavesConexao)] = jarrayBindRelacaoTabelaAuxiliarDirect;

                    jarrayBindTabelaAuxiliarDirectBaseIntegrada.Add(jBindProxyTabelaAuxiliar);
                }

                jObjetoBind[nameof(BindProxyItem.BindTabelasAuxiliares)] = jarrayBindTabelaAuxiliarDirectBaseIntegrada;

                // The bind object is added only after all five arrays are attached, so each entry
                // in "Binds" is complete.
                jarrayBindItemBaseIntegrada.Add(jObjetoBind);
            }

            // The finished array replaces any "Binds" value already in the configuration object.
            jConfiguracaoBaseIntegrada["Binds"] = jarrayBindItemBaseIntegrada;
        }//fim SerializarBindItensBaseIntegrada

        /// <summary>
        /// Writes a CampoProxy as five keys named after its properties; DesserializarBindCampo
        /// reads the same five keys and needs all of them present.
        /// </summary>
        public static JObject SerializarBindCampo(CampoProxy campoBaseIntegrada)
        {
            return new JObject
            {
                [nameof(campoBaseIntegrada.IdTabelaAuxiliar)] = campoBaseIntegrada.IdTabelaAuxiliar,
                [nameof(campoBaseIntegrada.NomeCampoProxy)] = campoBaseIntegrada.NomeCampoProxy,
                [nameof(campoBaseIntegrada.NomeTabelaProxy)] = campoBaseIntegrada.NomeTabelaProxy,
                [nameof(campoBaseIntegrada.TipoCampoProxy)] = campoBaseIntegrada.TipoCampoProxy,
                [nameof(campoBaseIntegrada.TipoRelacao)] = campoBaseIntegrada.TipoRelacao
            };
        }//fim SerializarBindCampo

        /// <summary>
        /// Decodes the bytes as UTF-8, decrypts the text with Crypto4sec.Decifrar and a fixed key,
        /// and parses the result as a JSON object, which must hold "Board" and
        /// "ConfiguracaoBaseIntegrada" keys for the JObject overload below. Invalid JSON after
        /// decryption makes JObject.Parse throw, and nothing here catches it.
        /// </summary>
        public static ConfiguracaoBaseIntegrada DesserializarConfiguracaoBaseIntegrada(Board board, byte[] byteConfiguracaoBaseIntegrada)
        {
            JObject jConfiguracaoBaseIntegrada = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(byteConfiguracaoBaseIntegrada), "CHAVE_CRIPTOGRAFIA_PLACEHOLDER"));

            return DesserializarConfiguracaoBaseIntegrada(board, jConfiguracaoBaseIntegrada);
        }//fim DesserializarConfiguracaoBaseIntegrada

        /// <summary>
        /// Fills the board first and then the configuration. The order matters, because reading
        /// binds looks up entities and links in board.BoardVisual.BoardVirtual.
        /// </summary>
        public static ConfiguracaoBaseIntegrada DesserializarConfiguracaoBaseIntegrada(Board board, JObject jConfiguracaoBaseIntegrada)
        {
            ConfiguracaoBaseIntegrada configuracaoBaseIntegrada = new ConfiguracaoBaseIntegrada();

            // With no board passed in, a fresh Board is created and filled from the JSON, so the
            // caller still gets a usable Board on the result.
            if (board == null)
                board = new Board();

            // A missing "Board" key yields a null JObject here; how DesserializarBoard treats that
            // is up to that method.
            DesserializarBoard(board, (JObject)jConfiguracaoBaseIntegrada["Board"]);

            // Board must be assigned before the next call, since that call passes
            // configuracaoBaseIntegrada.Board to the bind reader; without it the lookups would
            // dereference a null board.
            configuracaoBaseIntegrada.Board = board;

            DesserializarConfiguracaoBaseIntegrada(configuracaoBaseIntegrada, (JObject)jConfiguracaoBaseIntegrada["ConfiguracaoBaseIntegrada"]);

            return configuracaoBaseIntegrada;
        }//fim DesserializarConfiguracaoBaseIntegrada

        /// <summary>
        /// Fills an existing configuration in place from the inner "ConfiguracaoBaseIntegrada"
        /// object. configuracaoBaseIntegrada.Board must already be set, because the binds are
        /// resolved against it.
        /// </summary>
        public static void DesserializarConfiguracaoBaseIntegrada(ConfiguracaoBaseIntegrada configuracaoBaseIntegrada, JObject jConfiguracaoBaseIntegrada)
        {
            // Convert.ToInt32 on a missing key receives null and returns 0, so a missing ID reads
            // as 0 instead of throwing; the Convert.ToBoolean calls below likewise give false.
            configuracaoBaseIntegrada.ID = Convert.ToInt32(jConfiguracaoBaseIntegrada[nameof(ConfiguracaoBaseIntegrada.ID)]);
            // Nome and UsuarioTabelas use ToString without a null check, so if either key is
            // absent this throws NullReferenceException.
            configuracaoBaseIntegrada.Nome = jConfiguracaoBaseIntegrada[nameof(ConfiguracaoBaseIntegrada.Nome)].ToString();
            configuracaoBaseIntegrada.UsuarioTabelas = jConfiguracaoBaseIntegrada[nameof(ConfiguracaoBaseIntegrada.UsuarioTabelas)].ToString();
            configuracaoBaseIntegrada.SomenteLeitura = Convert.ToBoolean(jConfiguracaoBaseIntegrada[nameof(ConfiguracaoBaseIntegrada.SomenteLeitura)]);
            configuracaoBaseIntegrada.UsarNaBuscaVisual = Convert.ToBoolean(jConfiguracaoBaseIntegrada[nameof(ConfiguracaoBaseIntegrada.UsarNaBuscaVisual)]);
            // Reads the object written by SerializarConexaoBaseIntegrada under the same "Conexao"
            // key.
            configuracaoBaseIntegrada.Conexao = DesserializarConexaoBaseIntegrada((JObject)jConfiguracaoBaseIntegrada["Conexao"]);
            // Reads the "Binds" array written by SerializarBindItensBaseIntegrada; a missing key
            // passes null, and the foreach in the bind reader then throws.
            configuracaoBaseIntegrada.binds = DesserializarBindsBaseIntegrada((JArray)jConfiguracaoBaseIntegrada["Binds"], configuracaoBaseIntegrada.Board);

        }//fim DesserializarConfiguracaoBaseIntegrada

        /// <summary>
        /// Rebuilds a Conexao from the "Conexao" object. Every key is required except
        /// UsarSegurancaIntegrada, which reads as false when absent. Porta is read back as a string
        /// whatever JSON type it was written as.
        /// </summary>
        public static Conexao DesserializarConexaoBaseIntegrada(JObject jConexao)
        {
            return new Conexao
            {
                Tipo = EnumsTransform.GetEnumBancoDeDados(jConexao[nameof(Conexao.Tipo)].ToString()),
                Servidor = jConexao[nameof(Conexao.Servidor)].ToString(),
                Usuario = jConexao[nameof(Conexao.Usuario)].ToString(),
                Senha = jConexao[nameof(Conexao.Senha)].ToString(),
                UsarSegurancaIntegrada = Convert.ToBoolean(jConexao[nameof(Conexao.UsarSegurancaIntegrada)]),
                Schema = jConexao[nameof(Conexao.Schema)].ToString(),
                Porta = jConexao[nameof(Conexao.Porta)].ToString(),
                BancoDeDados = jConexao[nameof(Conexao.BancoDeDados)].ToString(),
            };
        }//fim DesserializarConexaoBaseIntegrada

        /// <summary>
        /// Turns each element of "Binds" into a BindProxyItem and returns them in array order. Each
        /// element must be a JSON object, or the cast in the foreach throws. Each nested array it
        /// reads must also be present, even if empty, because a missing key makes its foreach
        /// throw. Board objects are resolved by Guid, and a Guid matching nothing leaves
        /// ObjetoBoard null instead of failing.
        /// </summary>
        public static List<BindProxyItem> DesserializarBindsBaseIntegrada(JArray jBinds, Board board)
        {
            List<BindProxyItem> bindsBaseIntegrada = new List<BindProxyItem>();

            foreach (JObject jBind in jBinds)
            {
                // ObjetoBoard is first looked up among the visual entities: the first
                // EntidadeVisual whose Entidade.Guid equals the stored ObjetoID. The ?. keeps a
                // failed match as null.
                BindProxyItem bindBaseIntegrada = new BindProxyItem
                {
                    ID = jBind[nameof(BindProxyItem.ID)].ToString(),
                    TabelaProxy = jBind[nameof(BindProxyItem.TabelaProxy)].ToString(),
                    DirecaoLigacao = jBind[nameof(BindProxyItem.DirecaoLigacao)].ToString(),
                    ObjetoBoard = board.BoardVisual.BoardVirtual.EntidadesVisuais.Values.OfType<EntidadeVisual>()
                                .FirstOrDefault(ent => ent.Entidade.Guid == jBind[nameof(BindProxyItem.ObjetoID)].ToString())?.Entidade,
                };

                // When no entity matches, the same ObjetoID is looked up among the visual links,
                // so a bind can point to either an entity or a link. If both fail, ObjetoBoard
                // stays null.
                if (bindBaseIntegrada.ObjetoBoard == null)
                    bindBaseIntegrada.ObjetoBoard = board.BoardVisual.BoardVirtual.LigacoesVisuais.Values.OfType<LigacaoVisual>()
                                .FirstOrDefault(ent => ent.Ligacao.Guid == jBind[nameof(BindProxyItem.ObjetoID)].ToString())?.Ligacao;



                // Each collection is replaced with a new list before filling, so the result holds
                // only what the JSON lists.
                bindBaseIntegrada.BindAtributos = new List<BindProxyFields>();
                // The literal "BindCampos" and "CampoCaseboard" keys match those written by
                // SerializarBindItensBaseIntegrada.
                foreach (JObject jBindCampoProxy in jBind["BindCampos"])
                {
                    BindProxyFields bindCampoProxy = new BindProxyFields
                    {
                        NomeAtributoCaseboard = jBindCampoProxy["CampoCaseboard"].ToString(),
                        FormatoDataHora = jBindCampoProxy[nameof(BindProxyFields.FormatoDataHora)].ToString(),
                        CampoProxy = DesserializarBindCampo((JObject)jBindCampoProxy[nameof(BindProxyFields.CampoProxy)]),
                    };

                    bindBaseIntegrada.BindAtributos.Add(bindCampoProxy);
                }

                bindBaseIntegrada.BindChavePrimaria = new List<CampoProxy>();
                // Each primary key entry is a bare CampoProxy object, read directly with
                // DesserializarBindCampo.
                foreach (JObject jCampoProxy in jBind["BindChavePrimaria"])
                {
                    bindBaseIntegrada.BindChavePrimaria.Add(DesserializarBindCampo(jCampoProxy));
                }

                bindBaseIntegrada.BindConnectionKeys = new List<BindProxyConnection>();
                // The literal "ConnectionKeys" equals the nameof key used when writing, so it
                // reads the same array back.
                foreach (JObject jBindProxyConnection in jBind[nameof(BindProxyItem.BindConnectionKeys)])
                {
                    BindProxyConnection bindProxyConnection = new BindProxyConnection
                    {
                        entidadeLigadaID = jBindProxyConnection[nameof(bindProxyConnection.entidadeLigadaID)].ToString(),
                        IdBindEntidadeLigada = jBindProxyConnection[nameof(bindProxyConnection.IdBindEntidadeLigada)].ToString(),
                        TabelaEntidadeLigada = jBindProxyConnection[nameof(bindProxyConnection.TabelaEntidadeLigada)].ToString(),
                    };

                    bindProxyConnection.ConnectionKeys = new List<BindProxyConnectionKeys>();
                    foreach (JObject jconnectionKeys in jBindProxyConnection["ConnectionKeys"])
                    {
                        BindProxyConnectionKeys bindProxyConnectionKeys = new BindProxyConnectionKeys
                        {
                            CampoEntidadeLigada = DesserializarBindCampo((JObject)jconnectionKeys[nameof(bindProxyConnectionKeys.CampoEntidadeLigada)]),
                            CampoLigacao = DesserializarBindCampo((JObject)jconnectionKeys[nameof(bindProxyConnectionKeys.CampoLigacao)]),
                        };


                        bindProxyConnection.ConnectionKeys.Add(bindProxyConnectionKeys);
                    }
                    bindBaseIntegrada.BindConnectionKeys.Add(bindProxyConnection);
                }

                bindBaseIntegrada.BindConnectionKeysDirect = new List<BindProxyConnectionDirect>();
                // Rebuilds the direct A/B connections and their column pairs, mirroring the writer
                // key for key.
                foreach (JObject jBindProxyConnection in jBind[nameof(BindProxyItem.BindConnectionKeysDirect)])
                {
                    BindProxyConnectionDirect bindProxyConnection = new BindProxyConnectionDirect
                    {
                        entidadeAID = jBindProxyConnection[nameof(bindProxyConnection.entidadeAID)].ToString(),
                        IdBindEntidadeA = jBindProxyConnection[nameof(bindProxyConnection.IdBindEntidadeA)].ToString(),
                        TabelaEntidadeA = jBindProxyConnection[nameof(bindProxyConnection.TabelaEntidadeA)].ToString(),
                        entidadeBID = jBindProxyConnection[nameof(bindProxyConnection.entidadeBID)].ToString(),
                        IdBindEntidadeB = jBindProxyConnection[nameof(bindProxyConnection.IdBindEntidadeB)].ToString(),
                        TabelaEntidadeB = jBindProxyConnection[nameof(bindProxyConnection.TabelaEntidadeB)].ToString(),
                    };

                    bindProxyConnection.ConnectionKeysDirect = new List<BindProxyConnectionKeyDirect>();
                    foreach (JObject jconnectionKeys in jBindProxyConnection[nameof(bindProxyConnection.ConnectionKeysDirect)])
                    {
                        BindProxyConnectionKeyDirect bindProxyConnectionKeys = new BindProxyConnectionKeyDirect
                        {
                            CampoEntidadeA = DesserializarBindCampo((JObject)jconnectionKeys[nameof(bindProxyConnectionKeys.CampoEntidadeA)]),
                            CampoEntidadeB = DesserializarBindCampo((JObject)jconnectionKeys[nameof(bindProxyConnectionKeys.CampoEntidadeB)]),
                        };


                        bindProxyConnection.ConnectionKeysDirect.Add(bindProxyConnectionKeys);
                    }
                    bindBaseIntegrada.BindConnectionKeysDirect.Add(bindProxyConnection);
                }

                bindBaseIntegrada.BindTabelasAuxiliares = new List<BindProxyTabelaAuxiliar>();
                // Rebuilds each auxiliary table and its "ChavesConexao" relations.
                foreach (JObject jTabelaAuxiliar in jBind[nameof(BindProxyItem.BindTabelasAuxiliares)])
                {
                    BindProxyTabelaAuxiliar tabelaAuxiliarBaseIntegrada = new BindProxyTabelaAuxiliar
                    {
                        IdTabelaParaSQL = jTabelaAuxiliar[nameof(tabelaAuxiliarBaseIntegrada.IdTabelaParaSQL)].ToString(),
                        NomeTabela = jTabelaAuxiliar[nameof(tabelaAuxiliarBaseIntegrada.NomeTabela)].ToString(),
                        TipoJoin = jTabelaAuxiliar[nameof(tabelaAuxiliarBaseIntegrada.TipoJoin)].ToString(),
                    };

                    tabelaAuxiliarBaseIntegrada.ChavesConexao = new List<BindProxyRelacaoTabelaAuxiliar>();
                    foreach (JObject jConnectionKeys in jTabelaAuxiliar["ChavesConexao"])
                    {
                        // Of the relation fields, only IdTabelaPrincipal uses ?.ToString(), so an
                        // entry without it reads as null; the other four keys are required and
                        // throw if absent.
                        BindProxyRelacaoTabelaAuxiliar bindProxyRelacaoTabelaAuxiliar = new BindProxyRelacaoTabelaAuxiliar
                        {
                            IdTabelaPrincipal = jConnectionKeys[nameof(bindProxyRelacaoTabelaAuxiliar.IdTabelaPrincipal)]?.ToString(),
                            NomeTabelaPrincipal = jConnectionKeys[nameof(bindProxyRelacaoTabelaAuxiliar.NomeTabelaPrincipal)].ToString(),
                            NomeCampoTabelaPrincipal = jConnectionKeys[nameof(bindProxyRelacaoTabelaAuxiliar.NomeCampoTabelaPrincipal)].ToString(),
                            NomeTabelaLigada = jConnectionKeys[nameof(bindProxyRelacaoTabelaAuxiliar.NomeTabelaLigada)].ToString(),
                            NomeCampoTabelaLigada = jConnectionKeys[nameof(bindProxyRelacaoTabelaAuxiliar.NomeCampoTabelaLigada)].ToString(),
                        };


                        tabelaAuxiliarBaseIntegrada.ChavesConexao.Add(bindProxyRelacaoTabelaAuxiliar);
                    }
                    bindBaseIntegrada.BindTabelasAuxiliares.Add(tabelaAuxiliarBaseIntegrada);
                }


                bindsBaseIntegrada.Add(bindBaseIntegrada);
            }


            return bindsBaseIntegrada;
        }//fim DesserializarBindsBaseIntegrada

        /// <summary>
        /// Reads the five keys written by SerializarBindCampo as strings. Any missing key throws
        /// NullReferenceException, and a null jCampoProxy throws at the first read.
        /// </summary>
        public static CampoProxy DesserializarBindCampo(JObject jCampoProxy)
        {
            return new CampoProxy
            {
                IdTabelaAuxiliar = jCampoProxy[nameof(CampoProxy.IdTabelaAuxiliar)].ToString(),
                NomeCampoProxy = jCampoProxy[nameof(CampoProxy.NomeCampoProxy)].ToString(),
                NomeTabelaProxy = jCampoProxy[nameof(CampoProxy.NomeTabelaProxy)].ToString(),
                TipoCampoProxy = jCampoProxy[nameof(CampoProxy.TipoCampoProxy)].ToString(),
                TipoRelacao = jCampoProxy[nameof(CampoProxy.TipoRelacao)].ToString(),
            };
        }//fim DesserializarBindCampo



        /// <summary>
        /// Writes the service set's Nome and, under "Servicos", the array from SerializarServicos;
        /// a null ListaDeServicos throws in that method's foreach.
        /// </summary>
        public static JObject SerializarWebServices(WebServices webServices)
        {
            return new JObject
            {
                [nameof(webServices.Nome)] = webServices.Nome,
                ["Servicos"] = SerializarServicos(webServices.ListaDeServicos)
            };
        }//fim SerializarWebServices

        /// <summary>
        /// Appends each entry of "Servicos" to webServices.ListaDeServicos without clearing it, so
        /// calling twice on the same object adds every service twice. Any exception, including a
        /// missing "Servicos" key, is caught and shown in a CbMessageBox. Services added before the
        /// failing one remain in the list.
        /// </summary>
        public static void DesserializarWebServices(WebServices webServices, JObject jWs, Board board)
        {
            try
            {
                // The key is "Nome", the same as SerializarWebServices writes; the ?. leaves Nome
                // null when the key is absent instead of throwing.
                webServices.Nome = jWs[nameof(WebService.Nome)]?.ToString();
                foreach (JObject jServico in jWs["Servicos"])
                {
                    webServices.ListaDeServicos.Add(DesserializarServicos(jServico, board));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }//fim DesserializarWebservices

        /// <summary>
        /// Same reading loop as the overload above, but it appends to a bare list and sets no Nome.
        /// Errors are shown in a message box, and a partly filled list is kept.
        /// </summary>
        public static void DesserializarWebServices(List<WebService> webServices, JObject jWs, Board board)
        {
            try
            {
                foreach (JObject jServico in jWs["Servicos"])
                {
                    webServices.Add(DesserializarServicos(jServico, board));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }

        }//fim DesserializarWebservices

        /// <summary>
        /// Writes one object per WebService in list order, with its scalar properties, a
        /// "Requisicoes" array and a "Header" object.
        /// </summary>
        public static JArray SerializarServicos(List<WebService> servicos)
        {
            JArray jServicos = new JArray();

            foreach (WebService serv in servicos)
            {
                JObject jServ = new JObject();
                jServ[nameof(serv.ID)] = serv.ID;
                jServ[nameof(serv.Nome)] = serv.Nome;
                jServ[nameof(serv.Tipo)] = serv.Tipo;
                jServ[nameof(serv.UrlBase)] = serv.UrlBase;
                jServ[nameof(serv.Metodo)] = serv.Metodo;
                jServ[nameof(serv.TargetNamespace)] = serv.TargetNamespace;

                // Each service's requests are nested as the array built by SerializarRequisicoes.
                jServ[nameof(serv.Requisicoes)] = SerializarRequisicoes(serv.Requisicoes);
                // SerializarHeader returns an empty object for a null header, so the "Header" key
                // is always an object, never JSON null.
                jServ[nameof(serv.Header)] = SerializarHeader(serv.Header);

                jServicos.Add(jServ);
            }

            return jServicos;
        }//fim SerializarServicos

        /// <summary>
        /// Writes each WsRequisicao as one object. Its key/value collections go through
        /// SerializarChavesValores, while ApiKey and BasicAuth go through SerializarChaveValor. A
        /// null collection among Params, UrlParams, Headers, FormDatas or Chaves throws inside
        /// SerializarChavesValores.
        /// </summary>
        public static JArray SerializarRequisicoes(List<WsRequisicao> requisicoes)
        {
            JArray jRequisicoes = new JArray();

            foreach (WsRequisicao req in requisicoes)
            {
                JObject jReq = new JObject
                {
                    [nameof(req.Nome)] = req.Nome,
                    [nameof(req.IdRequisicao)] = req.IdRequisicao,
                    [nameof(req.Url)] = req.Url,
                    [nameof(req.Tipo)] = req.Tipo,
                    [nameof(req.Verbo)] = req.Verbo,
                    [nameof(req.FormData)] = req.FormData,
                    [nameof(req.Autorization)] = req.Autorization,
                    [nameof(req.BoardSerializado)] = req.BoardSerializado,
                    [nameof(req.JsonResposta)] = req.JsonResposta,
                    [nameof(req.XmlResposta)] = req.XmlResposta,
                    [nameof(req.Params)] = SerializarChavesValores(req.Params),
                    [nameof(req.UrlParams)] = SerializarChavesValores(req.UrlParams),
                    [nameof(req.ApiKey)] = SerializarChaveValor(req?.ApiKey),
                    [nameof(req.Token)] = req.Token,
                    [nameof(req.TokenItemDePesquisa)] = req.TokenItemDePesquisa,
                    [nameof(req.BasicAuth)] = SerializarChaveValor(req?.BasicAuth),
                    [nameof(req.Headers)] = SerializarChavesValores(req.Headers),
                    [nameof(req.Body)] = req.Body,
                    [nameof(req.BodyRaw)] = req.BodyRaw,
                    [nameof(req.BodyRawType)] = req.BodyRawType,
                    [nameof(req.BodyRawItemDePesquisa)] = req.BodyRawItemDePesquisa,
                    [nameof(req.FormDatas)] = SerializarChavesValores(req.FormDatas),
                    [nameof(req.Chaves)] = SerializarChavesValores(req.Chaves),
                };

                // Called after all property keys are set, passing both the finished JObject and
                // the request, and before the object is added to the array.
                SerializarBindsWebServices(jReq, req);

                jRequisicoes.Add(jReq);
            }

            return jRequisicoes;
        }//fim SerializarRequisicoes

        /// <summary>
        /// Keeps the "Header" key present even when the service has no header: a null header gives
        /// {}, and otherwise Nome and its ChavesValor array are written.
        /// </summary>
        public static JObject SerializarHeader(Header header)
        {
            JObject jHeader = new JObject();
            if (header != null)
            {
                jHeader[nameof(header.Nome)] = header.Nome;
                jHeader[nameof(header.ChavesValor)] = SerializarChavesValores(header.ChavesValor);
            }

            return jHeader;
        }//fim SerializarHeader

        /// <summary>
        /// Writes each ChaveValor as an object with eight keys named after its properties, in
        /// collection order. An empty collection gives [], and a null one throws in the foreach.
        /// </summary>
        public static JArray SerializarChavesValores(ObservableCollection<ChaveValor> chavesValor)
        {
            JArray jChavesValor = new JArray();

            foreach (ChaveValor chave in chavesValor)
            {
                JObject jChave = new JObject
                {
                    [nameof(chave.Chave)] = chave.Chave,
                    [nameof(chave.Valor)] = chave.Valor,
                    [nameof(chave.ItemDePesquisa)] = chave.ItemDePesquisa,
                    [nameof(chave.IsEnable)] = chave.IsEnable,
                    [nameof(chave.IsAtributoEncadeado)] = chave.IsAtributoEncadeado,
                    [nameof(chave.TagPaiAtributoEncadeado)] = chave.TagPaiAtributoEncadeado,
                    [nameof(chave.RequisicaoID)] = chave.RequisicaoID,
                    [nameof(chave.RequisicaoAtrEncadeado)] = chave.RequisicaoAtrEncadeado,
                };
                jChavesValor.Add(jChave);
            }

            return jChavesValor;
        }//fim SerializarChavesValores

    }
}
