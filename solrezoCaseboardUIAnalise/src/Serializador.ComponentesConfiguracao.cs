/*
 * Converts the configuration and model objects of the analysis UI to and from Newtonsoft JSON
 * trees, one private pair of routines per type, each pair using the same key names. Each list
 * method walks its collection and hands every element to the single-item method for that type, so
 * a list's JSON is an array of objects that the reader reverses element by element. Enums are
 * written as integers and read back by casting, and dates are read back by parsing each token's
 * text. The model routines are public and nest: a model contains entities, links, lists and
 * default items, each serialized by its own call. Readers need the keys the writers produce; only
 * a few keys are checked for presence or null before use.
 */
using Newtonsoft.Json.Linq;
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class Serializador
    {


        #region BancoTemporario

        /// <summary>
        /// Keeps the collection's order, so the array index of each bank matches its position in
        /// the ObservableCollection; an empty collection gives an empty array.
        /// </summary>
        private static JArray SerializarListaDeBancosTemporarios(ObservableCollection<BancoTemporario> bancosTemporarios)
        {
            JArray jBancosTemp = new JArray();
            foreach (BancoTemporario banco in bancosTemporarios)
            {
                jBancosTemp.Add(SerializarBancoTemporario(banco));
            }
            return jBancosTemp;
        }

        /// <summary>
        /// Key names here must match the ones DesserializarBancoTemporario reads; renaming one side
        /// without the other breaks loading of saved configurations.
        /// </summary>
        private static JObject SerializarBancoTemporario(BancoTemporario bancoTemporario)
        {
            return new JObject
            {
                { "ID", bancoTemporario.ID },
                { "Nome", bancoTemporario.Nome },
                { "GuidBanco", bancoTemporario.GuidBanco },
                { "GuidBancoOrigem", bancoTemporario.GuidBancoOrigem },
                { "Valido", bancoTemporario.Valido },
                { "Path", bancoTemporario.Path },
                { "VersaoModelo", bancoTemporario.VersaoModelo },
                { "DataCriacao", bancoTemporario.DataCriacao },
                { "DataUltimaSincronizacao", bancoTemporario.DataUltimaSincronizacao },
                { "DataUltimoCheckin", bancoTemporario.DataUltimoCheckin},
                { "Senha", bancoTemporario.Senha },
                {"SelecionadoSessaoCaseboard", bancoTemporario.SelecionadoSessaoCaseboard }
            };
        }

        /// <summary>
        /// The foreach casts every array element to JObject, so an array holding anything other
        /// than objects throws InvalidCastException rather than being skipped.
        /// </summary>
        private static ObservableCollection<BancoTemporario> DesserializarListaDeBancosTemporarios(JArray jBancos)
        {
            ObservableCollection<BancoTemporario> bancosTemporarios = new ObservableCollection<BancoTemporario>();
            foreach (JObject jbancoTemporario in jBancos)
            {
                bancosTemporarios.Add(DesserializarBancoTemporario(jbancoTemporario));
            }
            return bancosTemporarios;
        }

        private static BancoTemporario DesserializarBancoTemporario(JObject jBancoTemporario)
        {

            // Every key is read without a presence check, so a missing key throws. The two
            // optional dates are instead tested by their text: a JSON null token prints as an
            // empty string, which maps back to a null date, while any other text goes through
            // DateTime.Parse.
            BancoTemporario bancoTemporario = new BancoTemporario()
            {
                DataCriacao = DateTime.Parse(jBancoTemporario["DataCriacao"].ToString()),
                DataUltimaSincronizacao = string.IsNullOrEmpty(jBancoTemporario["DataUltimaSincronizacao"].ToString()) ? null : DateTime.Parse(jBancoTemporario["DataUltimaSincronizacao"].ToString()),
                DataUltimoCheckin = string.IsNullOrEmpty(jBancoTemporario["DataUltimoCheckin"].ToString()) ? null : DateTime.Parse(jBancoTemporario["DataUltimoCheckin"].ToString()),
                GuidBanco = jBancoTemporario["GuidBanco"].ToString(),
                GuidBancoOrigem = jBancoTemporario["GuidBancoOrigem"].ToString(),
                ID = Convert.ToInt32(jBancoTemporario["ID"]),
                Nome = jBancoTemporario["Nome"].ToString(),
                Path = jBancoTemporario["Path"].ToString(),
                SelecionadoSessaoCaseboard = (bool)jBancoTemporario["SelecionadoSessaoCaseboard"],
                Senha = jBancoTemporario["Senha"].ToString(),
                Valido = (bool)jBancoTemporario["Valido"],
                VersaoModelo = jBancoTemporario["VersaoModelo"].ToString()
            };
            return bancoTemporario;
        }

        #endregion

        #region Chaves de Ativação
        /// <summary>
        /// Both dates and VersaoCaseboard are written even when unset; the reader below handles
        /// null DataValidade and an absent VersaoCaseboard.
        /// </summary>
        private static JObject SerializarChaveAtivacaoMaquina(ChaveAtivacaoMaquina chaveAtivacaoMaquina)
        {
            return new JObject
            {
                { "ChaveID", chaveAtivacaoMaquina.ChaveID },
                { "CodigoAtivacao", chaveAtivacaoMaquina.CodigoAtivacao },
                { "DataCriacao", chaveAtivacaoMaquina.DataCriacao },
                { "DataValidade", chaveAtivacaoMaquina.DataValidade },
                { "VersaoCaseboard", chaveAtivacaoMaquina.VersaoCaseboard }
            };
        }

        private static ChaveAtivacaoMaquina DesserializarChaveAtivacaoMaquina(JObject jChave)
        {
            // ChaveID, CodigoAtivacao and DataCriacao are required; the remaining two properties
            // are filled only when the checks below pass, otherwise they keep the constructor's
            // defaults.
            ChaveAtivacaoMaquina chaveAtivacaoMaquina = new ChaveAtivacaoMaquina()
            {
                ChaveID = jChave["ChaveID"].ToString(),
                CodigoAtivacao = jChave["CodigoAtivacao"].ToString(),
                DataCriacao = DateTime.Parse(jChave["DataCriacao"].ToString())
            };
            // Both tests are needed: the first covers a missing key, the second a key present with
            // JSON null, since Value<string>() on a null token yields null, so neither case
            // reaches DateTime.Parse.
            if (jChave["DataValidade"] != null && jChave["DataValidade"].Value<string>() != null)
            {
                chaveAtivacaoMaquina.DataValidade = DateTime.Parse(jChave["DataValidade"].ToString());
            }
            // Only presence is tested here, so a key holding JSON null is still assigned through
            // ToString().
            if (jChave["VersaoCaseboard"] != null)
            {
                chaveAtivacaoMaquina.VersaoCaseboard = jChave["VersaoCaseboard"].ToString(); ;
            }
            return chaveAtivacaoMaquina;
        }

        #endregion

        #region ConfiguracaoDataHoraMapa

        /// <summary>
        /// Serializes each map entry in order; the reader rebuilds a List in the same order.
        /// </summary>
        private static JArray SerializarListaDeConfiguracaoDataHoraMapa(List<ConfiguracaoDataHoraMapa> dataHoraMapa)
        {
            JArray jDataHoraMapa = new JArray();
            foreach (ConfiguracaoDataHoraMapa dataHora in dataHoraMapa)
            {
                jDataHoraMapa.Add(SerializarConfiguracaoDataHoraMapa(dataHora));
            }
            return jDataHoraMapa;
        }

        /// <summary>
        /// TipoObjeto is stored as its integer value, for example an enum member with value 3 is
        /// written as 3, so reordering or renumbering the enum changes what old files load as.
        /// </summary>
        private static JObject SerializarConfiguracaoDataHoraMapa(ConfiguracaoDataHoraMapa dataHora)
        {
            return new JObject
            {
                { "AtributoDataHora", dataHora.AtributoDataHora },
                { "AtributoData", dataHora.AtributoData },
                { "AtributoHora", dataHora.AtributoHora },
                { "Nome", dataHora.Nome },
                { "TipoObjeto",Convert.ToInt32(dataHora.TipoObjeto)},
            };
        }

        /// <summary>
        /// Mirrors SerializarListaDeConfiguracaoDataHoraMapa; each element must be a JSON object.
        /// </summary>
        private static List<ConfiguracaoDataHoraMapa> DesserializarListaDeConfiguracaoDataHoraMapa(JArray jDataHora)
        {
            List<ConfiguracaoDataHoraMapa> dataHorasMapa = new List<ConfiguracaoDataHoraMapa>();
            foreach (JObject jDataHorasMapa in jDataHora)
            {
                dataHorasMapa.Add(DesserializarConfiguracaoDataHoraMapa(jDataHorasMapa));
            }
            return dataHorasMapa;
        }

        private static ConfiguracaoDataHoraMapa DesserializarConfiguracaoDataHoraMapa(JObject jConfiguracaoMapa)
        {
            // Casts the stored integer straight back to TipoObjeto; an integer with no matching
            // member is still accepted and becomes an unnamed enum value.
            ConfiguracaoDataHoraMapa c = new ConfiguracaoDataHoraMapa()
            {
                AtributoData = jConfiguracaoMapa["AtributoData"].ToString(),
                AtributoDataHora = jConfiguracaoMapa["AtributoDataHora"].ToString(),
                AtributoHora = jConfiguracaoMapa["AtributoHora"].ToString(),
                Nome = jConfiguracaoMapa["Nome"].ToString(),
                TipoObjeto = (TipoObjeto)Convert.ToInt32(jConfiguracaoMapa["TipoObjeto"])
            };
            return c;
        }
        #endregion



        #region ConfiguracaoProxy

        /// <summary>
        /// Writes both the manual address and port and the automatic or no-proxy flags, so the full
        /// choice is restored whatever mode is active.
        /// </summary>
        private static JObject SerializarProxyDeRede(ProxyDeRede proxyDeRede)
        {
            return new JObject
            {
                { "Porta", proxyDeRede.Porta },
                { "ProxyManual", proxyDeRede.ProxyManual },
                { "Endereco", proxyDeRede.Endereco },
                { "DetectarAutomaticamente", proxyDeRede.DetectarAutomaticamente },
                { "NaoUsarProxy", proxyDeRede.NaoUsarProxy },
                { "Usuario", proxyDeRede.Usuario },
                { "Senha", proxyDeRede.Senha }
            };
        }

        private static ProxyDeRede DesserializarProxyDeRede(JObject jProxy)
        {
            // All seven keys are required; Porta goes through Convert.ToInt32, so a numeric string
            // such as "8080" is accepted as well as a number.
            ProxyDeRede proxyDeRede = new ProxyDeRede
            {
                DetectarAutomaticamente = (bool)jProxy["DetectarAutomaticamente"],
                Endereco = jProxy["Endereco"].ToString(),
                NaoUsarProxy = (bool)jProxy["NaoUsarProxy"],
                Porta = Convert.ToInt32(jProxy["Porta"]),
                ProxyManual = (bool)jProxy["ProxyManual"],
                Senha = jProxy["Senha"].ToString(),
                Usuario = jProxy["Usuario"].ToString()
            };
            return proxyDeRede;
        }

        #endregion

        #region LicencaOffline

        /// <summary>
        /// VersaoCaseboard is written as an integer under this exact key, which the reader looks
        /// for first.
        /// </summary>
        private static JObject SerializarLicencaOfflineDaConfiguracao(LicencaOffline licencaOffline)
        {
            return new JObject
            {
                { "LicencaID", licencaOffline.LicencaID },
                { "ServidorID", licencaOffline.ServidorID },
                { "IP", licencaOffline.IP },
                { "PKBanco", licencaOffline.PKBanco },
                { "GrupoDeLicencaID", licencaOffline.GrupoDeLicencaID },
                { "UltimaVerificacao", licencaOffline.UltimaVerificacao },
                { "CodigoAtivacao", licencaOffline.CodigoAtivacao },
                { "CodigoMaquina", licencaOffline.CodigoMaquina },
                { "DataCriacao", licencaOffline.DataCriacao },
                { "DataExpiracao", licencaOffline.DataExpiracao },
                { "FerramentasDisponiveis", licencaOffline.FerramentasDisponiveis },
                { "Gerada4Sec", licencaOffline.Gerada4Sec },
                { "RegistroAnterior", licencaOffline.RegistroAnterior },
                { "Usuario", licencaOffline.Usuario },
                { "UsuarioID", licencaOffline.UsuarioID },
                { "revogada", licencaOffline.revogada },
                { "VersaoCaseboard", Convert.ToInt32(licencaOffline.VersaoCaseboard) }
            };
        }

        private static LicencaOffline DesserializarLicencaOffline(JObject jLicenca)
        {
            // VersaoCaseboard accepts the key in either capitalization; if both are missing,
            // Convert.ToInt32 receives null and returns 0, which is then cast to the enum. Every
            // other key is read without a presence check.
            LicencaOffline licencaOffline = new LicencaOffline()
            {
                CodigoAtivacao = jLicenca["CodigoAtivacao"].ToString(),
                CodigoMaquina = jLicenca["CodigoMaquina"].ToString(),
                FerramentasDisponiveis = jLicenca["FerramentasDisponiveis"].ToString(),
                Gerada4Sec = (bool)jLicenca["Gerada4Sec"],
                GrupoDeLicencaID = Convert.ToInt32(jLicenca["GrupoDeLicencaID"]),
                IP = jLicenca["IP"].ToString(),
                LicencaID = jLicenca["LicencaID"].ToString(),
                PKBanco = jLicenca["PKBanco"].ToString(),
                RegistroAnterior = jLicenca["RegistroAnterior"].ToString(),
                revogada = (bool)jLicenca["revogada"],
                Usuario = jLicenca["Usuario"].ToString(),
                UsuarioID = Convert.ToInt32(jLicenca["UsuarioID"]),
                VersaoCaseboard = (VersaoCaseboard)Convert.ToInt32(jLicenca["VersaoCaseboard"] ?? jLicenca["versaoCaseboard"]),
                DataCriacao = DateTime.Parse(jLicenca["DataCriacao"].ToString()),
                DataExpiracao = DateTime.Parse(jLicenca["DataExpiracao"].ToString()),
                UltimaVerificacao = DateTime.Parse(jLicenca["UltimaVerificacao"].ToString())
            };
            // ServidorID is the only optional field; when the key is absent it keeps the default
            // set by the LicencaOffline constructor.
            if (jLicenca["ServidorID"] != null)
            {
                licencaOffline.ServidorID = jLicenca["ServidorID"].ToString();
            }

            return licencaOffline;
        }

        #endregion

        #region Temas Caseboard
        /// <summary>
        /// Only the theme's Value text is stored; DesserializarTemaCaseboard maps that text back to
        /// a TemaCaseboard.
        /// </summary>
        private static JObject SerializarTemaCaseboard(TemaCaseboard temaCaseboard)
        {
            return new JObject
            {
                { "Value", temaCaseboard.Value}
            };
        }

        private static TemaCaseboard DesserializarTemaCaseboard(JObject jTema)
        {
         
            // The match is on exact, case-sensitive text, so "color blue" does not match "Color
            // Blue" and falls through to the default branch.
            switch (jTema["Value"].ToString())
            {
                case "Color Blue":
                    return TemaCaseboard.ColorBlue;

                case "All Blue":
                    return TemaCaseboard.AllBlue;

                case "Light Color":
                    return TemaCaseboard.LightColor;

                case "Light Blue":
                    return TemaCaseboard.LightBlue;

                case "Light Gray":
                    return TemaCaseboard.ColorBlue;

                case "Window Colors":
                    return TemaCaseboard.WindowColors;

                // Any text not listed above, including an empty Value, loads as AllBlue.
                default:
                    return TemaCaseboard.AllBlue;
            }
        }

        #endregion

        #region PaletasDeCoresDoGrafico

        /// <summary>
        /// Each palette becomes one object in the array, kept in list order.
        /// </summary>
        private static JArray SerializarListaDePaletasDeCoresDoGrafico(List<GraficoPaletaPersonalizada> paletasPersonalizadas)
        {
            JArray jPaletasPersonalizadas = new JArray();
            foreach (GraficoPaletaPersonalizada paletaPersonalizada in paletasPersonalizadas)
            {
                jPaletasPersonalizadas.Add(SerializarPaletaDeCoresGrafico(paletaPersonalizada));
            }
            return jPaletasPersonalizadas;
        }

        /// <summary>
        /// Nome and Default are set through the indexer; setting the same key again would overwrite
        /// it rather than throw, unlike the collection-initializer style used elsewhere here.
        /// </summary>
        private static JObject SerializarPaletaDeCoresGrafico(GraficoPaletaPersonalizada paletaPersonalizada)
        {
            JObject jPaletaPersonalizada = new JObject();
            jPaletaPersonalizada["Nome"] = paletaPersonalizada.Nome;
            jPaletaPersonalizada["Default"] = paletaPersonalizada.Default;

            // Colors are copied one by one into a JSON array of strings, keeping their order, so
            // the first color stays first after loading.
            JArray jCores = new JArray();
            foreach (string cor in paletaPersonalizada.Cores)
            {
                jCores.Add(cor);
            }
            jPaletaPersonalizada["Cores"] = jCores;

            return jPaletaPersonalizada;
        }

        private static List<GraficoPaletaPersonalizada> DesserializarListDePaletasDeCoresDoGrafico(JArray jPaletas)
        {
            List<GraficoPaletaPersonalizada> paletasPersonalizadas = new List<GraficoPaletaPersonalizada>();
            foreach (JObject jPaletaPersonalizada in jPaletas)
            {
                paletasPersonalizadas.Add(DesserializarPaletaDeCoresGrafico(jPaletaPersonalizada));
            }
            return paletasPersonalizadas;
        }

        /// <summary>
        /// Nome, Default and Cores are all required; Cores is rebuilt as a new List, so an empty
        /// JSON array gives an empty list instead of null.
        /// </summary>
        private static GraficoPaletaPersonalizada DesserializarPaletaDeCoresGrafico(JObject jPaletaCor)
        {
            GraficoPaletaPersonalizada paletaPersonalizada = new GraficoPaletaPersonalizada();
            paletaPersonalizada.Nome = jPaletaCor["Nome"].ToString();
            paletaPersonalizada.Default = (bool)jPaletaCor["Default"];
            paletaPersonalizada.Cores = new List<string>();

            // The Cores token is cast to JArray; a non-array value throws InvalidCastException,
            // and each item is converted with a string cast, so a JSON null item becomes a null
            // entry.
            foreach (var item in (JArray)jPaletaCor["Cores"])
            {
                string cor = (string)item;
                paletaPersonalizada.Cores.Add(cor);
            }

            return paletaPersonalizada;
        }

        #endregion

        #region ObjetoModelo

        /// <summary>
        /// Reads the scalar fields, then hands each nested section to its own reader. GuID must be
        /// valid text for Guid.Parse or loading throws FormatException.
        /// </summary>
        public static Modelo DesserializarModelo(JObject jModelo)
        {
            Modelo modelo = new Modelo();
            modelo.Nome = jModelo["Nome"].ToString();
            modelo.Descricao = jModelo["Descricao"].ToString();
            modelo.Arquivo = jModelo["Arquivo"].ToString();
            modelo.Versao = Convert.ToInt32(jModelo["Versao"]);

            modelo.GuID = Guid.Parse(jModelo["GuID"].ToString());
            // Restores the model's next-ID counter from the stored value so that IDs handed out
            // after loading continue from where the saved model stopped.
            modelo.SetProximoIDAtual(Convert.ToInt32(jModelo["_proximoID"]));
            // Files that have no "TipoModelo" key are loaded as Analise. Newer files store
            // the enum as an int, so the enum values must not be renumbered.
            if (jModelo["TipoModelo"] == null)
                modelo.Tipo = TipoModelo.Analise;
            else
                modelo.Tipo = (TipoModelo)Convert.ToInt32(jModelo["TipoModelo"]);
            // The nested sections are cast to JObject or JArray before their readers run, so each
            // must have the same JSON shape that SerializarModelo writes.
            modelo.ConexaoCaseboard = DesserializarConexaoCaseboard((JObject)jModelo["ConexaoCaseboard"]);
            modelo.Entidades = DesserializarEntidades((JArray)jModelo["Entidades"]);
            modelo.Ligacoes = DesserializarLigacoes((JArray)jModelo["Ligacoes"]);
            modelo.Listas = DesserializarListas((JArray)jModelo["Listas"]);
            modelo.ItensPadrao = DesserializarItensPadrao((JArray)jModelo["ItensPadrao"]);


            jModelo = null;
            return modelo;
        }

        /// <summary>
        /// The counterpart of DesserializarModelo: every key written here is read there, with
        /// TipoModelo stored as its integer value and GuID as the Guid's text.
        /// </summary>
        public static JObject SerializarModelo(Modelo modelo)
        {
            return new JObject
            {
                { "Nome", modelo.Nome},
                { "Descricao",modelo.Descricao},
                { "Arquivo",modelo.Arquivo},
                { "Versao",modelo.Versao},
                { "GuID",modelo.GuID.ToString()},
                { "_proximoID",modelo.GetProximoIDAtual()},
                { "TipoModelo",Convert.ToInt32(modelo.Tipo)},
                { "ConexaoCaseboard",SerializarConexaoCaseboard(modelo.ConexaoCaseboard)},
                { "Entidades",SerializarEntidades(modelo.Entidades)},
                { "Ligacoes",SerializarLigacoesModelo(modelo.Ligacoes)},
                { "Listas",SerializarListas(modelo.Listas)},
                { "ItensPadrao",SerializarItensPadrao(modelo.ItensPadrao)}
            };
        }

        /// <summary>
        /// Serializes entities in list order through SerializarEntidade.
        /// </summary>
        public static JArray SerializarEntidades(List<EntidadeModelo> Entidades)
        {
            JArray jEntidades = new JArray();
            foreach (EntidadeModelo Entidade in Entidades)
            {
                jEntidades.Add(SerializarEntidade(Entidade));
            }

            return jEntidades;
        }

        /// <summary>
        /// Icones and IconesExternos are flattened into single comma-joined strings, for example
        /// ["A","B"] becomes "A,B", so an icon name containing a comma would be split into two
        /// names on loading. Atributos is nested as its own serialized value.
        /// </summary>
        public static JObject SerializarEntidade(EntidadeModelo Entidade)
        {
            return new JObject
            {
                { "Nome", Entidade.Nome},
                { "NomeExibicao",Entidade.NomeExibicao},
                { "NomeTabelaBanco",Entidade.NomeTabelaBanco},
                { "EtiquetaPadrao",Entidade.EtiquetaPadrao},
                { "TipoSemantico",Entidade.TipoSemantico},
                { "CorPadrao",Entidade.CorPadrao},
                { "VersaoUltimaAtualizacaoDiscriminadores",Entidade.VersaoUltimaAtualizacaoDiscriminadores},
                { "EtiquetaCentralCaixaDeEvento",Entidade.EtiquetaCentralCaixaDeEvento},
                { "EtiquetaInferiorCaixaDeEvento",Entidade.EtiquetaInferiorCaixaDeEvento},
                { "FormaDestaque",Entidade.FormaDestaque},
                { "FormaSimplificada",Entidade.FormaSimplificada},
                { "Icones",string.Join(',',Entidade.Icones)},
                { "IconesExternos",string.Join(',',Entidade.IconesExternos)},
                { "Atributos", SerializarAtributos(Entidade.Atributos)}

            };
        }

        /// <summary>
        /// Rebuilds the entity list in array order; each element must be a JSON object.
        /// </summary>
        public static List<EntidadeModelo> DesserializarEntidades(JArray jEntidades)
        {
            List<EntidadeModelo> Entidades = new List<EntidadeModelo>();
            foreach (JObject jEntidade in jEntidades)
            {
                Entidades.Add(DesserializarEntidadeModelo(jEntidade));
            }

            return Entidades;
        }

        /// <summary>
        /// Nome goes through SetNome instead of a plain property assignment; every other scalar key
        /// is required and read through ToString or Convert.ToInt32.
        /// </summary>
        public static EntidadeModelo DesserializarEntidadeModelo(JObject jEntidade)
        {
            EntidadeModelo e = new EntidadeModelo();
            e.SetNome(jEntidade["Nome"].ToString());
            e.NomeExibicao = jEntidade["NomeExibicao"].ToString();
            e.NomeTabelaBanco = jEntidade["NomeTabelaBanco"].ToString();
            e.EtiquetaPadrao = jEntidade["EtiquetaPadrao"].ToString();
            e.TipoSemantico = jEntidade["TipoSemantico"].ToString();
            e.CorPadrao = jEntidade["CorPadrao"].ToString();
            e.VersaoUltimaAtualizacaoDiscriminadores = Convert.ToInt32(jEntidade["VersaoUltimaAtualizacaoDiscriminadores"]);
            e.EtiquetaCentralCaixaDeEvento = jEntidade["EtiquetaCentralCaixaDeEvento"].ToString();
            e.EtiquetaInferiorCaixaDeEvento = jEntidade["EtiquetaInferiorCaixaDeEvento"].ToString();
            e.FormaDestaque = jEntidade["FormaDestaque"].ToString();
            e.FormaSimplificada = jEntidade["FormaSimplificada"].ToString();

            // A non-empty icon string is split on commas back into a list, reversing the join in
            // SerializarEntidade.
            if (!string.IsNullOrEmpty(jEntidade["Icones"].ToString()))
            {
                e.Icones = jEntidade["Icones"].ToString().Split(',').ToList();
            }
            else
            {
                // An empty icon string loads as a single default icon, so an entity saved with no
                // icons comes back with "Agenda_Mono" rather than an empty list.
                e.Icones = new List<string>();
                e.Icones.Add("Agenda_Mono");
            }
            // Drops a leading empty entry left by a string that starts with a comma, for example
            // ",X" splits to ["", "X"] and becomes ["X"]; only the first entry is checked.
            if (string.IsNullOrEmpty(e.Icones[0]))
            {
                e.Icones.RemoveAt(0);
            }
            // No default is applied here: an empty string splits to [""], and the check below
            // removes that single entry, leaving an empty list.
            e.IconesExternos = jEntidade["IconesExternos"].ToString().Split(',').ToList();
            if (string.IsNullOrEmpty(e.IconesExternos[0]))
            {
                e.IconesExternos.RemoveAt(0);
            }
            // Attributes must be stored as a JSON array; the cast throws otherwise.
            e.Atributos = DesserializarAtributos((JArray)jEntidade["Atributos"]);

            return e;
        }

        /// <summary>
        /// Serializes each link in order through SerializarLigacaoModelo; the reader is
        /// DesserializarLigacoes, called from DesserializarModelo.
        /// </summary>
        public static JArray SerializarLigacoesModelo(List<LigacaoModelo> Ligacoes)
        {
            JArray jLigacoes = new JArray();
            foreach (LigacaoModelo Ligacao in Ligacoes)
            {
                jLigacoes.Add(SerializarLigacaoModelo(Ligacao));
            }

            return jLigacoes;
        }
        #endregion
    }
}
