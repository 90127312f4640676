/*
 * Converts between Newtonsoft JSON objects and the application's objects in two areas: a visual
 * entity received in a request, and the whole Configuracao with its credential lists. For the
 * visual entity, DesserializarEntidadeRequisicao first builds the Entidade and links it to the
 * model entity in App.Modelo whose TipoSemantico matches. The caller then reads the display, line,
 * box, shape and label settings, splits the semicolon-separated coordinate strings, and calls
 * IniciarVisual last. SerializarConfiguracaoCaseboard and DesserializarConfiguracaoCaseboard agree
 * on keys because both use nameof, so renaming a property also renames its JSON key. On reading,
 * some keys fall back to defaults when absent and others are read with no check. The credential
 * helpers turn each list into a JSON array and back, one element at a time.
 */
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class Serializador
    {
        /// <summary>
        /// Any exception from a missing key, a bad number or an unknown semantic type leaves this
        /// method, so no partially built EntidadeVisual is returned.
        /// </summary>
        private static EntidadeVisual DesserializarEntidadeVisualRequisicao(JObject jEntidadeVisual)
        {
            try
            {
                // The Entidade must be built first, because it is passed to the EntidadeVisual
                // constructor below.
                Entidade ent = DesserializarEntidadeRequisicao(jEntidadeVisual["Entidade"]);
                string[] posExibicao = jEntidadeVisual["RectImagemExibicao"]?.ToString().Split(';');
                // Enum.Parse accepts either a name or a number, but the initializer converts the
                // same token with Convert.ToInt32, so in practice the token must hold a number,
                // e.g. "2" satisfies both.
                EntidadeVisual entVisual = new EntidadeVisual(ent, new Point(Convert.ToDouble(posExibicao[0]), Convert.ToDouble(posExibicao[1])), Enum.Parse<TipoEntidade>(jEntidadeVisual["TipoDeEntidade"].ToString()), false)
                {
                    TipoDeEntidade = (TipoEntidade)Convert.ToInt32(jEntidadeVisual["TipoDeEntidade"]),
                    ProporcaoImagemExibicao = Convert.ToDouble(jEntidadeVisual["ProporcaoImagemExibicao"]),
                    EstiloDeIcone = (EstiloIcone)Convert.ToInt32(jEntidadeVisual["EstiloDeIcone"]),
                    CorIcone = jEntidadeVisual["CorIcone"].ToString().GetBrushFromHex(),
                    Destacado = Convert.ToBoolean(jEntidadeVisual["Destacado"]),
                    NomeDestaque = jEntidadeVisual["NomeDestaque"].ToString(),
                    CorDestaque = jEntidadeVisual["CorDestaque"].ToString().GetBrushFromHex(),

                };

                // Rectangles are stored as "x;y;width;height", e.g. "10;20;100;50" is a 100 by 50
                // rectangle at (10, 20); WPF's Rect rejects a negative width or height with an
                // exception.
                string[] posDestaque = jEntidadeVisual["RectDestaque"]?.ToString().Split(';');
                entVisual.RectDestaque = new Rect(Convert.ToDouble(posDestaque![0]), Convert.ToDouble(posDestaque[1]), Convert.ToDouble(posDestaque[2]), Convert.ToDouble(posDestaque[3]));

                // Line settings for the theme line; enum values are stored as integers and cast
                // back without a range check, so an unknown number becomes an unnamed enum value.
                entVisual.EstiloLinhaDeTema = (EstiloLinha)Convert.ToInt32(jEntidadeVisual["EstiloLinhaDeTema"]);
                entVisual.CorLinhaDeTema = jEntidadeVisual["CorLinhaDeTema"].ToString().GetBrushFromHex();
                entVisual.FormaInicioLinhaDeTema = (FormaTerminacaoLinhaDeTema)Convert.ToInt32(jEntidadeVisual["FormaInicioLinhaDeTema"]);
                entVisual.FormaFimLinhaDeTema = (FormaTerminacaoLinhaDeTema)Convert.ToInt32(jEntidadeVisual["FormaFimLinhaDeTema"]);
                entVisual.EspessuraLinhaDeTema = Convert.ToInt32(jEntidadeVisual["EspessuraLinhaDeTema"]);
                entVisual.AbrangenciaDaLinhaDeTema = (AbrangenciaLinhaDeTema)Convert.ToInt32(jEntidadeVisual["AbrangenciaDaLinhaDeTema"]);

                // Settings of the event box: line style, colours, thickness and its rectangle in
                // the same four-part text form.
                entVisual.EstiloLinhaCaixaDeEvento = (EstiloLinha)Convert.ToInt32(jEntidadeVisual["EstiloLinhaCaixaDeEvento"]);
                entVisual.CorLinhaCaixaDeEvento = jEntidadeVisual["CorLinhaCaixaDeEvento"].ToString().GetBrushFromHex();
                entVisual.CorBackgroundCaixaDeEvento = jEntidadeVisual["CorBackgroundCaixaDeEvento"].ToString().GetBrushFromHex();
                entVisual.EspessuraLinhaCaixaDeEvento = Convert.ToInt32(jEntidadeVisual["EspessuraLinhaCaixaDeEvento"]);
                string[] posCaixaPeL = jEntidadeVisual["RectCaixaDeEvento"]?.ToString().Split(';');
                entVisual.RectCaixaDeEvento = new Rect(Convert.ToDouble(posCaixaPeL![0]), Convert.ToDouble(posCaixaPeL[1]), Convert.ToDouble(posCaixaPeL[2]), Convert.ToDouble(posCaixaPeL[3]));

                // The JSON key here is "FormaSimplificada", not the property name FormaGeometrica,
                // so a writer must use that key.
                entVisual.FormaGeometrica = (FormaSimplificada)Convert.ToInt32(jEntidadeVisual["FormaSimplificada"]);
                entVisual.CorContornoFormaGeometrica = jEntidadeVisual["CorContornoFormaGeometrica"].ToString().GetBrushFromHex();
                entVisual.CorCentroFormaGeometrica = jEntidadeVisual["CorCentroFormaGeometrica"].ToString().GetBrushFromHex();
                entVisual.EspessuraLinhaFormaGeometrica = Convert.ToInt32(jEntidadeVisual["EspessuraLinhaFormaGeometrica"]);

                entVisual.ExibirEtiqueta = Convert.ToBoolean(jEntidadeVisual["ExibirEtiqueta"]);
                // Label anchor points for the main, upper and lower label, each stored as "x;y"
                // text; these keys have no null-conditional, so a missing key throws at ToString.
                string[] posEtiqueta1 = jEntidadeVisual["PosicaoTopLeftEtiqueta"].ToString().Split(';');
                entVisual.EtiquetaVisual.PosicaoTopLeft = new Point(Convert.ToDouble(posEtiqueta1![0]), Convert.ToDouble(posEtiqueta1[1]));
                string[] posEtiqueta2 = jEntidadeVisual["PosicaoTopLeftSuperiorEtiqueta"].ToString().Split(';');
                entVisual.EtiquetaVisual.PosicaoTopLeftSuperior = new Point(Convert.ToDouble(posEtiqueta2![0]), Convert.ToDouble(posEtiqueta2[1]));
                string[] posEtiqueta3 = jEntidadeVisual["PosicaoTopLeftInferiorEtiqueta"].ToString().Split(';');
                entVisual.EtiquetaVisual.PosicaoTopLeftInferior = new Point(Convert.ToDouble(posEtiqueta3![0]), Convert.ToDouble(posEtiqueta3[1]));

                entVisual.EtiquetaVisual.PosicaoProporcionalEntrePontos = Convert.ToDouble(jEntidadeVisual["PosicaoProporcionalEntrePontos"]);

                // The font is rebuilt from the family name only, through the Typeface(string)
                // constructor; weight and style come from the separate Negrito and Italico flags
                // below.
                entVisual.EtiquetaVisual.Fonte = new Typeface(jEntidadeVisual["FonteEtiqueta"].ToString());
                entVisual.EtiquetaVisual.TamanhoFonte = Convert.ToInt32(jEntidadeVisual["TamanhoFonteEtiqueta"]);
                entVisual.EtiquetaVisual.Cor = jEntidadeVisual["CorEtiqueta"].ToString().GetBrushFromHex();
                entVisual.EtiquetaVisual.Negrito = Convert.ToBoolean(jEntidadeVisual["Negrito"]);
                entVisual.EtiquetaVisual.Italico = Convert.ToBoolean(jEntidadeVisual["Italico"]);
                entVisual.EtiquetaVisual.Sublinhado = Convert.ToBoolean(jEntidadeVisual["Sublinhado"]);
                entVisual.EtiquetaVisual.Tachado = Convert.ToBoolean(jEntidadeVisual["Tachado"]);
                entVisual.EtiquetaVisual.Alinhamento = (Alinhamento)Convert.ToInt32(jEntidadeVisual["Alinhamento"]);

                // Called only after every property above is assigned, so it works on the final
                // values.
                entVisual.IniciarVisual();
                return entVisual;
            }
            catch
            {
                // Rethrown as is, keeping the original stack trace; the block adds no handling.
                throw;
            }
        }
        /// <summary>
        /// Builds the Entidade from the request token and fails when its semantic type does not
        /// exist in the loaded model.
        /// </summary>
        private static Entidade DesserializarEntidadeRequisicao(JToken jEntidade)
        {
            // The whole token is also passed to the constructor; IdBanco and IDAux go through
            // Convert.ToInt32 on text, so they must be integer strings.
            Entidade ent = new Entidade(jEntidade)
            {
                Guid = jEntidade[nameof(Entidade.Guid)].ToString(),
                IdBanco = Convert.ToInt32(jEntidade[nameof(Entidade.IdBanco)].ToString()),
                IDAux = Convert.ToInt32(jEntidade[nameof(Entidade.IDAux)].ToString()),
                EtiquetaPersonalizada = jEntidade[nameof(Entidade.EtiquetaPersonalizada)].ToString(),
                EtiquetaSuperiorPersonalizada = jEntidade[nameof(Entidade.EtiquetaSuperiorPersonalizada)].ToString(),
                EtiquetaInferiorPersonalizada = jEntidade[nameof(Entidade.EtiquetaInferiorPersonalizada)].ToString(),
                HashDiscriminadores = jEntidade[nameof(Entidade.HashDiscriminadores)].ToString(),
                IdsBancosTemporarios = jEntidade[nameof(Entidade.IdsBancosTemporarios)].ToString(),
                Icone = jEntidade[nameof(Entidade.Icone)].ToString()
            };

            //O objeto EntidadeVisual pode ter atributos ao invés de um objeto
            Arquivo img = new Arquivo();
            // The display image is stored as flat keys joined with an underscore, such as
            // "ImagemExibicao_NomeArquivo", and each part is read only when its key is present.
            if (jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.NomeArquivo)] is not null)
                img.NomeArquivo = jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.NomeArquivo)].ToString();
            if (jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.NomeArquivoCompleto)] is not null)
                img.NomeArquivoCompleto = jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.NomeArquivoCompleto)].ToString();
            // An empty TipoObjeto string is skipped as well as a missing one, because
            // Convert.ToInt32 cannot parse an empty string.
            if (jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.TipoObjeto)] is not null && !string.IsNullOrEmpty(jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.TipoObjeto)].ToString()))
                img.TipoObjeto = (TipoObjeto)Convert.ToInt32(jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.TipoObjeto)]);
            if (jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.Extensao)] is not null)
                img.Extensao = jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.Extensao)].ToString();
            // Binario is Base64 text; invalid Base64 throws FormatException here.
            if (jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.Binario)] is not null)
                img.Binario = Convert.FromBase64String(jEntidade[nameof(Entidade.ImagemExibicao) + "_" + nameof(Arquivo.Binario)].ToString());
            // The image is attached only when it has bytes, e.g. Binario "" decodes to a
            // zero-length array and the entity is left without an image even if a name was read.
            if (img.Binario?.Length > 0)
                ent.ImagemExibicao = img;

            string tipoSemantico = jEntidade[nameof(EntidadeModelo.TipoSemantico)].ToString();

            // The first model entity with the same TipoSemantico is taken; the comparison is
            // ordinal and case-sensitive string equality.
            ent.EntidadeModelo = App.Modelo.Entidades.FirstOrDefault(ent => ent.TipoSemantico == tipoSemantico);
            // An unknown type stops the request with a localized message that includes the type
            // text as its parameter.
            if (ent.EntidadeModelo == null)
                throw new Exception(Languages.Lang.Message("Nao_foi_possivel_executar_a_requisicao_O_tipo_semantico_P0_nao_pode_ser_encontrado_no_modelo_de_dados_atual", tipoSemantico));

            return ent;
        }
        /// <summary>
        /// Builds one JObject with a key per Configuracao property; ChaveAtivacaoMaquina,
        /// ConexaoColab, DataHoraMapa and LicencaOffline are written as JSON null when null, while
        /// the other members go straight to their helpers.
        /// </summary>
        public static JObject SerializarConfiguracaoCaseboard(Configuracao configuracaoCaseboard)
        {
            // The version is written as text produced by
            // LicencaBancoDeLicencas.GetStringVersaoCaseboard, not as the raw VersaoCaseboard
            // value.
            JObject jConfiguracaoCaseboard = new JObject
            {
                [nameof(Configuracao.Idioma)] = configuracaoCaseboard.Idioma,
                [nameof(Configuracao.PrimeiraAbertura)] = configuracaoCaseboard.PrimeiraAbertura,
                [nameof(Configuracao.LembrarUsuario)] = configuracaoCaseboard.LembrarUsuario,
                [nameof(Configuracao.UsuarioLembrado)] = configuracaoCaseboard.UsuarioLembrado,
                [nameof(Configuracao.BancoTemporarioRedesSociais)] = SerializarBancoTemporario(configuracaoCaseboard.BancoTemporarioRedesSociais),
                [nameof(Configuracao.BancosTemporarios)] = SerializarListaDeBancosTemporarios(configuracaoCaseboard.BancosTemporarios),
                [nameof(Configuracao.ChaveAtivacaoMaquina)] = configuracaoCaseboard.ChaveAtivacaoMaquina == null ? null : SerializarChaveAtivacaoMaquina(configuracaoCaseboard.ChaveAtivacaoMaquina),
                [nameof(Configuracao.ConexaoColab)] = configuracaoCaseboard.ConexaoColab == null ? null : SerializarConexao(configuracaoCaseboard.ConexaoColab),
                [nameof(Configuracao.ConexaoServidorLicencas)] = SerializarConexao(configuracaoCaseboard.ConexaoServidorLicencas),
                [nameof(Configuracao.ConexaoSittel)] = SerializarConexao(configuracaoCaseboard.ConexaoSittel),
                [nameof(Configuracao.ConexaoSimba)] = SerializarConexao(configuracaoCaseboard.ConexaoSimba),
                [nameof(Configuracao.CredenciaisED)] = SerializarListaDeCredenciaisED(configuracaoCaseboard.CredenciaisED),
                [nameof(Configuracao.CredenciaisRedesSociais)] = SerializarListaDeCredenciaisRedesSociais(configuracaoCaseboard.CredenciaisRedesSociais),
                [nameof(Configuracao.DataHoraMapa)] = configuracaoCaseboard.DataHoraMapa == null ? null : SerializarListaDeConfiguracaoDataHoraMapa(configuracaoCaseboard.DataHoraMapa),
                [nameof(Configuracao.FacesSdkKey)] = configuracaoCaseboard.FacesSdkKey,
                [nameof(Configuracao.LicencaOffline)] = configuracaoCaseboard.LicencaOffline == null ? null : SerializarLicencaOfflineDaConfiguracao(configuracaoCaseboard.LicencaOffline),                
                [nameof(Configuracao.MinhasConexoesCaseboard)] = SerializarListaDeConfiguracoesConexaoCaseboard(configuracaoCaseboard.MinhasConexoesCaseboard),
                [nameof(Configuracao.MostrarWhatsNew)] = configuracaoCaseboard.MostrarWhatsNew,
                [nameof(Configuracao.PaletasPersonalizadas)] = SerializarListaDePaletasDeCoresDoGrafico(configuracaoCaseboard.PaletasPersonalizadas),
                [nameof(Configuracao.ProxyDeRede)] = SerializarProxyDeRede(configuracaoCaseboard.ProxyDeRede),
                [nameof(Configuracao.TemaCaseboardSelecionado)] = SerializarTemaCaseboard(configuracaoCaseboard.TemaCaseboardSelecionado),
                [nameof(Configuracao.VersaoCaseboard)] = LicencaBancoDeLicencas.GetStringVersaoCaseboard(configuracaoCaseboard.VersaoCaseboard),
                [nameof(Configuracao.VersaoModelo)] = configuracaoCaseboard.VersaoModelo,
                [nameof(Configuracao.MarcadoresPadrao)] = SerializarMarcadoresEA(configuracaoCaseboard.MarcadoresPadrao),
                [nameof(Configuracao.CodigoAplicacao)] = configuracaoCaseboard.CodigoAplicacao
            };

            return jConfiguracaoCaseboard;
        }
        /// <summary>
        /// Reads the JObject written by SerializarConfiguracaoCaseboard; where a check exists a
        /// missing or null key gets a default, otherwise the key is required.
        /// </summary>
        public static Configuracao DesserializarConfiguracaoCaseboard(JObject jConfiguracao)
        {
            // A missing PrimeiraAbertura key counts as a first opening (true).
            Configuracao configuracaoCaseboard = new Configuracao
            {
                PrimeiraAbertura = jConfiguracao[nameof(Configuracao.PrimeiraAbertura)] != null ? (bool)jConfiguracao[nameof(Configuracao.PrimeiraAbertura)] : true
            };

            // LembrarUsuario and UsuarioLembrado keep the Configuracao defaults when their keys
            // are absent.
            if (jConfiguracao[nameof(Configuracao.LembrarUsuario)] != null)
                configuracaoCaseboard.LembrarUsuario = (bool)jConfiguracao[nameof(Configuracao.LembrarUsuario)];
            if (jConfiguracao[nameof(Configuracao.UsuarioLembrado)] != null)
                configuracaoCaseboard.UsuarioLembrado = jConfiguracao[nameof(Configuracao.UsuarioLembrado)].ToString();

            // Idioma defaults to 0 when the key is absent.
            configuracaoCaseboard.Idioma = jConfiguracao[nameof(Configuracao.Idioma)] == null ? 0 : Convert.ToInt32(jConfiguracao[nameof(Configuracao.Idioma)]);
            // These Value<JObject>() checks pick the default branch when they yield null, e.g. a
            // ChaveAtivacaoMaquina written as JSON null by the serializer is read back as null.
            configuracaoCaseboard.ChaveAtivacaoMaquina = jConfiguracao[nameof(Configuracao.ChaveAtivacaoMaquina)].Value<JObject>() == null ? null : DesserializarChaveAtivacaoMaquina((JObject)jConfiguracao[nameof(Configuracao.ChaveAtivacaoMaquina)]);
            // An absent key gives an empty ObservableCollection, so callers can bind to the list
            // without a null check.
            configuracaoCaseboard.BancosTemporarios = jConfiguracao[nameof(Configuracao.BancosTemporarios)] != null ? DesserializarListaDeBancosTemporarios((JArray)jConfiguracao[nameof(Configuracao.BancosTemporarios)]) : new ObservableCollection<BancoTemporario>();
            // BancoTemporarioRedesSociais and MinhasConexoesCaseboard are cast with no presence
            // check; a missing key passes null to the helper.
            configuracaoCaseboard.BancoTemporarioRedesSociais = DesserializarBancoTemporario((JObject)jConfiguracao[nameof(Configuracao.BancoTemporarioRedesSociais)]);
            configuracaoCaseboard.MinhasConexoesCaseboard = DesserializarListaDeConexoesCaseboard((JArray)jConfiguracao[nameof(Configuracao.MinhasConexoesCaseboard)]);


            // A ConexaoColab saved as null is read back as a new empty Conexao, not as null, so a
            // null value does not survive a save and load.
            configuracaoCaseboard.ConexaoColab = jConfiguracao[nameof(Configuracao.ConexaoColab)].Value<JObject>() != null ? DesserializarConexao((JObject)jConfiguracao[nameof(Configuracao.ConexaoColab)]) : new Conexao();
            // ConexaoServidorLicencas uses a presence check, while ConexaoSimba and ConexaoSittel
            // below are read with none.
            configuracaoCaseboard.ConexaoServidorLicencas = jConfiguracao[nameof(Configuracao.ConexaoServidorLicencas)] != null ? DesserializarConexao((JObject)jConfiguracao[nameof(Configuracao.ConexaoServidorLicencas)]) : new Conexao();
            configuracaoCaseboard.ConexaoSimba = DesserializarConexao((JObject)jConfiguracao[nameof(Configuracao.ConexaoSimba)]);
            configuracaoCaseboard.ConexaoSittel = DesserializarConexao((JObject)jConfiguracao[nameof(Configuracao.ConexaoSittel)]);
            // Credential lists, date-time map settings and palettes below fall back to empty
            // lists, so callers get a list even when nothing was saved.
            configuracaoCaseboard.CredenciaisED = jConfiguracao[nameof(Configuracao.CredenciaisED)].Value<JArray>() == null ? new List<CredencialED>() : DesserializarListaDeCredenciaisED((JArray)jConfiguracao[nameof(Configuracao.CredenciaisED)]);
            configuracaoCaseboard.CredenciaisRedesSociais = jConfiguracao[nameof(Configuracao.CredenciaisRedesSociais)].Value<JArray>() == null ? new List<CredencialRedeSocial>() : DesserializarListaDeCredenciaisRedesSociais((JArray)jConfiguracao[nameof(Configuracao.CredenciaisRedesSociais)]);
            configuracaoCaseboard.DataHoraMapa = jConfiguracao[nameof(Configuracao.DataHoraMapa)].Value<JArray>() == null ? new List<ConfiguracaoDataHoraMapa>() : DesserializarListaDeConfiguracaoDataHoraMapa((JArray)jConfiguracao[nameof(Configuracao.DataHoraMapa)]);
            configuracaoCaseboard.FacesSdkKey = jConfiguracao[nameof(Configuracao.FacesSdkKey)] == null ? null : jConfiguracao[nameof(Configuracao.FacesSdkKey)]?.ToString();
            // LicencaOffline, unlike the lists, stays null when absent or null, matching how the
            // serializer writes it.
            configuracaoCaseboard.LicencaOffline = jConfiguracao[nameof(Configuracao.LicencaOffline)].Value<JObject>() == null ? null : DesserializarLicencaOffline((JObject)jConfiguracao[nameof(Configuracao.LicencaOffline)]);
            // No default: the explicit bool conversion needs the key present with a boolean value.
            configuracaoCaseboard.MostrarWhatsNew = (bool)jConfiguracao[nameof(Configuracao.MostrarWhatsNew)];
            configuracaoCaseboard.PaletasPersonalizadas = jConfiguracao[nameof(Configuracao.PaletasPersonalizadas)].Value<JArray>() == null ? new List<GraficoPaletaPersonalizada>() : DesserializarListDePaletasDeCoresDoGrafico((JArray)jConfiguracao[nameof(Configuracao.PaletasPersonalizadas)]);
            configuracaoCaseboard.ProxyDeRede = jConfiguracao[nameof(Configuracao.ProxyDeRede)].Value<JObject>() == null ? (new ProxyDeRede()) : DesserializarProxyDeRede((JObject)jConfiguracao[nameof(Configuracao.ProxyDeRede)]);
            // A missing or null theme selects TemaCaseboard.AllBlue.
            configuracaoCaseboard.TemaCaseboardSelecionado = jConfiguracao[nameof(Configuracao.TemaCaseboardSelecionado)].Value<JObject>() == null ? TemaCaseboard.AllBlue : DesserializarTemaCaseboard((JObject)jConfiguracao[nameof(Configuracao.TemaCaseboardSelecionado)]);
            // Convert.ToInt32 of a null token gives 0, so a missing VersaoModelo reads as version
            // 0.
            configuracaoCaseboard.VersaoModelo = Convert.ToInt32(jConfiguracao[nameof(Configuracao.VersaoModelo)]);
            // Without saved markers the five generated defaults from CriarMarcadoresPadrao are
            // used.
            if (jConfiguracao[nameof(Configuracao.MarcadoresPadrao)] != null)
                configuracaoCaseboard.MarcadoresPadrao = DesserializarMarcadoresEA((JArray)jConfiguracao[nameof(Configuracao.MarcadoresPadrao)]);
            else
                configuracaoCaseboard.MarcadoresPadrao = CriarMarcadoresPadrao();

            // CodigoAplicacao keeps the Configuracao default when the key is absent.
            if (jConfiguracao[nameof(Configuracao.CodigoAplicacao)] != null)
                configuracaoCaseboard.CodigoAplicacao = jConfiguracao[nameof(Configuracao.CodigoAplicacao)].ToString();

            return configuracaoCaseboard;

        }
        /// <summary>
        /// Builds five markers by recolouring the "EA_Tag" icon from the application resources;
        /// needs a running WPF Application with that resource.
        /// </summary>
        public static List<MarcadorEA> CriarMarcadoresPadrao()
        {
            List<MarcadorEA> marcadores = new List<MarcadorEA>();
            // icones and hexads are parallel lists filled in the same order, so index i pairs an
            // icon with its colour text.
            List<ImageSource> icones = new List<ImageSource>();
            List<string> hexads = new List<string>();

            ImageSource padrao = Application.Current.Resources["EA_Tag"] as ImageSource;
            // BrushConverter parses the hex text into a brush, and the helper returns a recoloured
            // copy of the base icon.
            ImageSource iconeVermelho = ImagemHelper.AlterarCorDrawingImage(padrao, new BrushConverter().ConvertFrom("#FF0000") as Brush);
            icones.Add(iconeVermelho);
            hexads.Add("#FF0000");

            ImageSource iconeVerde = ImagemHelper.AlterarCorDrawingImage(padrao, new BrushConverter().ConvertFrom("#00FF00") as Brush);
            icones.Add(iconeVerde);
            hexads.Add("#00FF00");

            ImageSource iconeAzul = ImagemHelper.AlterarCorDrawingImage(padrao, new BrushConverter().ConvertFrom("#0000FF") as Brush);
            icones.Add(iconeAzul);
            hexads.Add("#0000FF");

            ImageSource iconeCiano = ImagemHelper.AlterarCorDrawingImage(padrao, new BrushConverter().ConvertFrom("#00FFFF") as Brush);
            icones.Add(iconeCiano);
            hexads.Add("#00FFFF");

            ImageSource iconeMagenta = ImagemHelper.AlterarCorDrawingImage(padrao, new BrushConverter().ConvertFrom("#FF00FF") as Brush);
            icones.Add(iconeMagenta);
            hexads.Add("#FF00FF");

            // The bound of 5 must equal the number of colours added above, or the index goes out
            // of range.
            for (int i = 0; i < 5; i++)
            {
                // Ids start at zero and display names at one, e.g. i = 0 gives "GN0", "Marcador
                // 1", the red icon and "#FF0000"; each marker is stamped with the current local
                // time.
                MarcadorEA marcador = new MarcadorEA($"GN{i}", $"Marcador {i + 1}", icones[i], DateTime.Now, hexads[i]);
                marcadores.Add(marcador);
            }           

            return marcadores;
        }
        /// <summary>
        /// Maps each credential in order to a JObject; a null list throws in the foreach.
        /// </summary>
        private static JArray SerializarListaDeCredenciaisRedesSociais(List<CredencialRedeSocial> credenciaisRedesSociais)
        {
            JArray jCredenciaisRedesSociais = new JArray();

            foreach (CredencialRedeSocial credencialRedeSocial in credenciaisRedesSociais)
            {
                jCredenciaisRedesSociais.Add(SerializarCredencialRedeSocial(credencialRedeSocial));
            }

            return jCredenciaisRedesSociais;
        }
        private static JObject SerializarCredencialRedeSocial(CredencialRedeSocial credencialRedeSocial)
        {
            // Ferramenta is written as its integer value so the reader can cast it back to
            // TipoRedesSociais.
            return new JObject
            {
                [nameof(credencialRedeSocial.Ferramenta)] = Convert.ToInt32(credencialRedeSocial.Ferramenta),
                [nameof(credencialRedeSocial.Usuario)] = credencialRedeSocial.Usuario,
                [nameof(credencialRedeSocial.Senha)] = credencialRedeSocial.Senha,
            };
        }
        /// <summary>
        /// Rebuilds the list in the stored order; each array element must be a JSON object, since
        /// the foreach casts it to JObject.
        /// </summary>
        private static List<CredencialRedeSocial> DesserializarListaDeCredenciaisRedesSociais(JArray jCredenciais)
        {
            List<CredencialRedeSocial> credenciaisRedesSociais = new List<CredencialRedeSocial>();

            foreach (JObject jCredencial in jCredenciais)
            {
                credenciaisRedesSociais.Add(DesserializarCredencialRedeSocial(jCredencial));
            }
            return credenciaisRedesSociais;
        }
        /// <summary>
        /// All three keys are required; a missing key throws at ToString.
        /// </summary>
        private static CredencialRedeSocial DesserializarCredencialRedeSocial(JObject jCredencial)
        {
            return new CredencialRedeSocial
            {
                Ferramenta = (TipoRedesSociais)Convert.ToInt32(jCredencial[nameof(CredencialRedeSocial.Ferramenta)]),
                Senha = jCredencial[nameof(CredencialRedeSocial.Senha)].ToString(),
                Usuario = jCredencial[nameof(CredencialRedeSocial.Usuario)].ToString(),
            };
        }
        /// <summary>
        /// Maps each CredencialED in order to a JObject through SerializarCredencialED.
        /// </summary>
        private static JArray SerializarListaDeCredenciaisED(List<CredencialED> credenciaisED)
        {
            JArray jCredenciaisED = new JArray();

            foreach (CredencialED credencialED in credenciaisED)
            {
                jCredenciaisED.Add(SerializarCredencialED(credencialED));
            }
            return jCredenciaisED;
        }
        /// <summary>
        /// Same pattern as the social network list: one CredencialED per array element, in order.
        /// </summary>
        private static List<CredencialED> DesserializarListaDeCredenciaisED(JArray jCredenciais)
        {
            List<CredencialED> credenciaisED = new List<CredencialED>();

            foreach (JObject jCredencial in jCredenciais)
            {
                credenciaisED.Add(DesserializarCredencialED(jCredencial));
            }
            return credenciaisED;
        }
        /// <summary>
        /// Every key is required; SelecionadoSessaoCaseboard must be a boolean and Servico an
        /// integer that maps to ServicosED.
        /// </summary>
        private static CredencialED DesserializarCredencialED(JObject jCredencial)
        {
            return new CredencialED
            {
                Chave = jCredencial[nameof(CredencialED.Chave)].ToString(),
                SelecionadoSessaoCaseboard = (bool)jCredencial[nameof(CredencialED.SelecionadoSessaoCaseboard)],
                Senha = jCredencial[nameof(CredencialED.Senha)].ToString(),
                Servico = (ServicosED)Convert.ToInt32(jCredencial[nameof(CredencialED.Servico)]),
                Usuario = jCredencial[nameof(CredencialED.Usuario)].ToString()
            };
        }
        /// <summary>
        /// nameof on the instance gives the bare member name, e.g. "Servico", the same key
        /// DesserializarCredencialED reads through nameof on the type.
        /// </summary>
        private static JObject SerializarCredencialED(CredencialED credencialED)
        {
            return new JObject
            {
                [nameof(credencialED.Servico)] = Convert.ToInt32(credencialED.Servico),
                [nameof(credencialED.Chave)] = credencialED.Chave,
                [nameof(credencialED.Usuario)] = credencialED.Usuario,
                [nameof(credencialED.Senha)] = credencialED.Senha,
                [nameof(credencialED.SelecionadoSessaoCaseboard)] = credencialED.SelecionadoSessaoCaseboard
            };
        }
    }
}
