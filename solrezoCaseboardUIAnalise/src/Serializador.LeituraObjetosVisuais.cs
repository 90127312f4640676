/*
 * Reads board objects back from Json.NET tokens, and writes an importer configuration out as JSON.
 * Reading is nested: a visual entity reads its inner "Entidade" token, and a visual link reads its
 * inner "Ligacao" token plus its corner list. Each entity and link is matched by name against
 * App.Modelo, and a missing model entry aborts the load with a localized exception. Links find
 * their two endpoints by Guid in an already built list of visual entities, so entities must be
 * read before links. Writing starts from SerializarBoard's output and adds keys for the binds and
 * the configuration.
 */
using System;
using _solrezo.Caseboard.Entities;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Windows;
using _solrezo.Languages;
using _solrezo.UTILS;
using System.Collections.Generic;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class Serializador
    {
        #region EntidadeVisual

        /// <summary>
        /// Desserializa uma EntidadeVisual
        /// </summary>
        /// <param name="jEntidadeVisual"></param>
        /// <returns></returns>
        public static EntidadeVisual DesserializarEntidadeVisual(JObject jEntidadeVisual)
        {
            // The inner entity is built first because the EntidadeVisual constructor needs it.
            // That call throws if the current model has no entity with the stored name, so nothing
            // below runs for an unknown entity.
            var entidade = DesserializarEntidade(jEntidadeVisual["Entidade"]);
            var xyImagemExibicao = jEntidadeVisual["RectImagemExibicao"]?.ToString().Split(';');
            // Enum.Parse accepts either a member name or a numeric string, so the type token can
            // hold either form for the constructor.
            var entidadeVisual = new EntidadeVisual(entidade,
                new Point(Convert.ToDouble(xyImagemExibicao[0]), Convert.ToDouble(xyImagemExibicao[1])), Enum.Parse<TipoEntidade>(jEntidadeVisual["TipoDeEntidade"].ToString()), false);

            #region Propriedades

            // The type is assigned again, this time through Convert.ToInt32, which accepts only a
            // numeric token; a member name here throws FormatException. In this block Convert on a
            // missing key returns 0 or false, while calling .ToString() on a missing key throws.
            // Enum casts do not check range, so an unknown number is kept as is.
            entidadeVisual.TipoDeEntidade = (TipoEntidade)Convert.ToInt32(jEntidadeVisual["TipoDeEntidade"]);
            entidadeVisual.ProporcaoImagemExibicao = Convert.ToDouble(jEntidadeVisual["ProporcaoImagemExibicao"]);
            entidadeVisual.EstiloDeIcone = (EstiloIcone)Convert.ToInt32(jEntidadeVisual["EstiloDeIcone"]);
            // Colours are stored as hex text and turned into brushes by ImagemHelper; each colour
            // key must be present because .ToString() is called directly.
            entidadeVisual.CorIcone = ImagemHelper.GetBrushFromHex(jEntidadeVisual["CorIcone"].ToString());
            entidadeVisual.Destacado = Convert.ToBoolean(jEntidadeVisual["Destacado"]);
            entidadeVisual.NomeDestaque = jEntidadeVisual["NomeDestaque"].ToString();
            entidadeVisual.CorDestaque = ImagemHelper.GetBrushFromHex(jEntidadeVisual["CorDestaque"].ToString());
            // The highlight rectangle is stored as "x;y;width;height". WPF's Rect constructor
            // throws ArgumentException for a negative width or height.
            var rectDestaqueDatas = jEntidadeVisual["RectDestaque"]?.ToString().Split(';');
            entidadeVisual.RectDestaque = new Rect(Convert.ToDouble(rectDestaqueDatas[0]), Convert.ToDouble(rectDestaqueDatas[1]),
                Convert.ToDouble(rectDestaqueDatas[2]), Convert.ToDouble(rectDestaqueDatas[3]));
            entidadeVisual.EstiloLinhaDeTema = (EstiloLinha)Convert.ToInt32(jEntidadeVisual["EstiloLinhaDeTema"]);
            entidadeVisual.CorLinhaDeTema = ImagemHelper.GetBrushFromHex(jEntidadeVisual["CorLinhaDeTema"].ToString());
            entidadeVisual.FormaInicioLinhaDeTema = (FormaTerminacaoLinhaDeTema)Convert.ToInt32(jEntidadeVisual["FormaInicioLinhaDeTema"]);
            entidadeVisual.FormaFimLinhaDeTema = (FormaTerminacaoLinhaDeTema)Convert.ToInt32(jEntidadeVisual["FormaFimLinhaDeTema"]);
            entidadeVisual.EspessuraLinhaDeTema = Convert.ToInt32(jEntidadeVisual["EspessuraLinhaDeTema"]);
            entidadeVisual.AbrangenciaDaLinhaDeTema = (AbrangenciaLinhaDeTema)Convert.ToInt32(jEntidadeVisual["AbrangenciaDaLinhaDeTema"]);
            entidadeVisual.EstiloLinhaCaixaDeEvento = (EstiloLinha)Convert.ToInt32(jEntidadeVisual["EstiloLinhaCaixaDeEvento"]);
            entidadeVisual.CorLinhaCaixaDeEvento = ImagemHelper.GetBrushFromHex(jEntidadeVisual["CorLinhaCaixaDeEvento"].ToString());
            entidadeVisual.CorBackgroundCaixaDeEvento = ImagemHelper.GetBrushFromHex(jEntidadeVisual["CorBackgroundCaixaDeEvento"].ToString());
            entidadeVisual.EspessuraLinhaCaixaDeEvento = Convert.ToInt32(jEntidadeVisual["EspessuraLinhaCaixaDeEvento"]);
            // The event box rectangle uses the same four-part "x;y;width;height" text as the
            // highlight rectangle.
            var rectCaixaDeEventoDatas = jEntidadeVisual["RectCaixaDeEvento"]?.ToString().Split(';');
            entidadeVisual.RectCaixaDeEvento = new Rect(Convert.ToDouble(rectCaixaDeEventoDatas[0]), Convert.ToDouble(rectCaixaDeEventoDatas[1]),
                Convert.ToDouble(rectCaixaDeEventoDatas[2]), Convert.ToDouble(rectCaixaDeEventoDatas[3]));
            // The value is read from the "FormaSimplificada" key, but it is assigned to
            // FormaGeometrica.
            entidadeVisual.FormaGeometrica = (FormaSimplificada)Convert.ToInt32(jEntidadeVisual["FormaSimplificada"]);
            entidadeVisual.CorContornoFormaGeometrica = ImagemHelper.GetBrushFromHex(jEntidadeVisual["CorContornoFormaGeometrica"].ToString());
            entidadeVisual.CorCentroFormaGeometrica = ImagemHelper.GetBrushFromHex(jEntidadeVisual["CorCentroFormaGeometrica"].ToString());
            entidadeVisual.EspessuraLinhaFormaGeometrica = Convert.ToInt32(jEntidadeVisual["EspessuraLinhaFormaGeometrica"]);
            entidadeVisual.ExibirEtiqueta = Convert.ToBoolean(jEntidadeVisual["ExibirEtiqueta"]);
            // Each of the three label anchors is stored as "x;y" text. Unlike the image position,
            // these have no ?., so a missing key throws NullReferenceException.
            var etiquetaPosicaoTopLeft = jEntidadeVisual["PosicaoTopLeftEtiqueta"].ToString().Split(';');
            entidadeVisual.EtiquetaVisual.PosicaoTopLeft = new Point(Convert.ToDouble(etiquetaPosicaoTopLeft[0]), Convert.ToDouble(etiquetaPosicaoTopLeft[1]));
            var etiquetaPosicaoTopLeftSuperior = jEntidadeVisual["PosicaoTopLeftSuperiorEtiqueta"].ToString().Split(';');
            entidadeVisual.EtiquetaVisual.PosicaoTopLeftSuperior = new Point(Convert.ToDouble(etiquetaPosicaoTopLeftSuperior[0]), Convert.ToDouble(etiquetaPosicaoTopLeftSuperior[1]));
            var etiquetaPosicaoTopLeftInferior = jEntidadeVisual["PosicaoTopLeftInferiorEtiqueta"].ToString().Split(';');
            entidadeVisual.EtiquetaVisual.PosicaoTopLeftInferior = new Point(Convert.ToDouble(etiquetaPosicaoTopLeftInferior[0]), Convert.ToDouble(etiquetaPosicaoTopLeftInferior[1]));
            entidadeVisual.EtiquetaVisual.PosicaoProporcionalEntrePontos = Convert.ToDouble(jEntidadeVisual["PosicaoProporcionalEntrePontos"]);
            // The Typeface is built from the family name alone. Bold, italic, underline and
            // strikethrough are kept as separate booleans on the label.
            entidadeVisual.EtiquetaVisual.Fonte = new Typeface(jEntidadeVisual["FonteEtiqueta"].ToString());
            entidadeVisual.EtiquetaVisual.TamanhoFonte = Convert.ToInt32(jEntidadeVisual["TamanhoFonteEtiqueta"]);
            entidadeVisual.EtiquetaVisual.Cor = ImagemHelper.GetBrushFromHex(jEntidadeVisual["CorEtiqueta"].ToString());
            entidadeVisual.EtiquetaVisual.Negrito = Convert.ToBoolean(jEntidadeVisual["Negrito"]);
            entidadeVisual.EtiquetaVisual.Italico = Convert.ToBoolean(jEntidadeVisual["Italico"]);
            entidadeVisual.EtiquetaVisual.Sublinhado = Convert.ToBoolean(jEntidadeVisual["Sublinhado"]);
            entidadeVisual.EtiquetaVisual.Tachado = Convert.ToBoolean(jEntidadeVisual["Tachado"]);
            entidadeVisual.EtiquetaVisual.Alinhamento = (Alinhamento)Convert.ToInt32(jEntidadeVisual["Alinhamento"]);
            // IniciarVisual is called only after every property above is assigned, so whatever it
            // reads from them already holds the loaded values.
            entidadeVisual.IniciarVisual();
            #endregion

            return entidadeVisual;
        }

        #endregion

        #region Entidade

        /// <summary>
        /// Desserializa uma Entidade
        /// </summary>
        /// <param name="jEntidade"></param>
        /// <returns></returns>
        public static Entidade DesserializarEntidade(JToken jEntidade)
        {
            // The constructor also receives the raw token; the fields below are then assigned
            // explicitly from the same token.
            var entidade = new Entidade(jEntidade);

            #region Propriedades

            entidade.Guid = jEntidade["Guid"].ToString();
            // The value goes through ToString then Convert.ToInt32(string). A missing key throws
            // NullReferenceException and an empty string throws FormatException.
            entidade.IdBanco = Convert.ToInt32(jEntidade["IdBanco"].ToString());
            // IdColab is optional; when the key is absent, the property keeps whatever the
            // constructor gave it.
            if (jEntidade["IdColab"] != null)
            {
                entidade.IdColab = Convert.ToInt32(jEntidade["IdColab"].ToString());
            }

            // IDAux, the three custom labels, the discriminator hash and the temporary ids are all
            // required keys; any of them missing throws.
            entidade.IDAux = Convert.ToInt32(jEntidade["IDAux"].ToString());
            entidade.EtiquetaPersonalizada = jEntidade["EtiquetaPersonalizada"].ToString();
            entidade.EtiquetaSuperiorPersonalizada = jEntidade["EtiquetaSuperiorPersonalizada"].ToString();
            entidade.EtiquetaInferiorPersonalizada = jEntidade["EtiquetaInferiorPersonalizada"].ToString();
            entidade.HashDiscriminadores = jEntidade["HashDiscriminadores"].ToString();
            entidade.IdsBancosTemporarios = jEntidade["IdsBancosTemporarios"].ToString();

            // Carregar a ImagemExibicao

            Arquivo arquivo = new Arquivo();

            // The display image is assembled field by field, and each field is optional.
            if (jEntidade["ImagemExibicao_NomeArquivo"] != null)
            {
                arquivo.NomeArquivo = jEntidade["ImagemExibicao_NomeArquivo"].ToString();
            }

            if (jEntidade["ImagemExibicao_NomeArquivoCompleto"] != null)
            {
                arquivo.NomeArquivoCompleto = jEntidade["ImagemExibicao_NomeArquivoCompleto"].ToString();
            }

            // The key is also checked for empty text, because Convert.ToInt32 throws
            // FormatException on an empty string.
            if (jEntidade["ImagemExibicao_TipoObjeto"] != null && !string.IsNullOrEmpty(jEntidade["ImagemExibicao_TipoObjeto"].ToString()))
            {
                arquivo.TipoObjeto = (TipoObjeto)Convert.ToInt32(jEntidade["ImagemExibicao_TipoObjeto"]);
            }

            if (jEntidade["ImagemExibicao_Extensao"] != null)
            {
                arquivo.Extensao = jEntidade["ImagemExibicao_Extensao"].ToString();
            }

            if (jEntidade["ImagemExibicao_Binario"] != null)
            {
                // Invalid Base64 text throws FormatException and aborts the whole entity.
                arquivo.Binario = Convert.FromBase64String(jEntidade["ImagemExibicao_Binario"].ToString());
            }

            // The file is attached only when the decoded bytes are non-empty. With no binary, or
            // with an empty Base64 string, ImagemExibicao is left untouched, even when name and
            // extension keys were read.
            if (arquivo.Binario is { Length: > 0 })
            {
                entidade.ImagemExibicao = arquivo;
            }

            #endregion

            #region Modelo

            // Atribui as informações de modelo a entidade.
            entidade.EntidadeModelo = App.Modelo.Entidades.FirstOrDefault(ent => ent.Nome == jEntidade["Nome"].ToString() || ent.NomeExibicao == jEntidade["Nome"].ToString());

            // A stored non-empty icon wins; otherwise the model's first icon is used, and First
            // throws if that model has no icons. This runs before the null check, so for an
            // unknown model the ?. gives a null icon and the exception below is what surfaces.
            entidade.Icone = !string.IsNullOrEmpty(jEntidade["Icone"].ToString()) ? jEntidade["Icone"].ToString() : entidade.EntidadeModelo?.Icones.First();
            // An entity name with no matching model entry, by Nome or NomeExibicao, stops the
            // load. The localized message receives the entity label and the stored name.
            if (entidade.EntidadeModelo == null)
            {
                throw new Exception(Lang.Message("O_diagrama_nao_pode_ser_aberto_porque_o_modelo_atual_nao_possue_a_p0_p1", Lang.Label("entidade_MIN"), jEntidade["Nome"].ToString()));
            }

            #endregion

            return entidade;
        }

        #endregion

        #region LigacaoVisual

        /// <summary>
        /// Desserializa uma LigacaoVisual
        /// </summary>
        /// <param name="jLigacaoVisual"></param>
        /// <param name="entidadeVisualA"></param>
        /// <param name="entidadeVisualB"></param>
        /// <returns></returns>
        public static LigacaoVisual DesserializarLigacaoVisual(JObject jLigacaoVisual, EntidadeVisual entidadeVisualA, EntidadeVisual entidadeVisualB)
        {
            // Both endpoints must be non-null; a failed Guid lookup in
            // DesserializarLigacoesVisuais surfaces here as a NullReferenceException on .Entidade.
            // The inner Ligacao is resolved against the model first and throws for an unknown link
            // name.
            var ligacaoVisual = new LigacaoVisual(DesserializarLigacao(jLigacaoVisual["Ligacao"], entidadeVisualA.Entidade, entidadeVisualB.Entidade), entidadeVisualA, entidadeVisualB, true);

            // The link is registered on both endpoints. If A and B are the same entity, that
            // entity's list receives it twice.
            entidadeVisualA.LigacoesVisuais.Add(ligacaoVisual);
            entidadeVisualB.LigacoesVisuais.Add(ligacaoVisual);

            // Missing boolean or numeric keys in this group become false or 0 through Convert,
            // instead of failing.
            ligacaoVisual.UnicaLigacaoEntreAeB = Convert.ToBoolean(jLigacaoVisual["UnicaLigacaoEntreAeB"]);
            ligacaoVisual.Posicao = Convert.ToInt32(jLigacaoVisual["Posicao"]);
            ligacaoVisual.DistanciaDasEntidades = Convert.ToInt32(jLigacaoVisual["DistanciaDasEntidades"]);
            ligacaoVisual.DistanciaEntreAsLinhas = Convert.ToInt32(jLigacaoVisual["DistanciaEntreAsLinhas"]);
            ligacaoVisual.ExibirEtiqueta = Convert.ToBoolean(jLigacaoVisual["ExibirEtiqueta"]);
            // Label anchors use the same "x;y" format as entity labels, and each key is required.
            var etiquetaPosicaoTopLeft = jLigacaoVisual["PosicaoTopLeftEtiqueta"].ToString().Split(';');
            ligacaoVisual.EtiquetaVisual.PosicaoTopLeft = new Point(Convert.ToDouble(etiquetaPosicaoTopLeft[0]), Convert.ToDouble(etiquetaPosicaoTopLeft[1]));
            var etiquetaPosicaoTopLeftSuperior = jLigacaoVisual["PosicaoTopLeftSuperiorEtiqueta"].ToString().Split(';');
            ligacaoVisual.EtiquetaVisual.PosicaoTopLeftSuperior = new Point(Convert.ToDouble(etiquetaPosicaoTopLeftSuperior[0]), Convert.ToDouble(etiquetaPosicaoTopLeftSuperior[1]));
            var etiquetaPosicaoTopLeftInferior = jLigacaoVisual["PosicaoTopLeftInferiorEtiqueta"].ToString().Split(';');
            ligacaoVisual.EtiquetaVisual.PosicaoTopLeftInferior = new Point(Convert.ToDouble(etiquetaPosicaoTopLeftInferior[0]), Convert.ToDouble(etiquetaPosicaoTopLeftInferior[1]));
            ligacaoVisual.EtiquetaVisual.PosicaoProporcionalEntrePontos = Convert.ToDouble(jLigacaoVisual["PosicaoProporcionalEntrePontos"]);
            ligacaoVisual.EtiquetaVisual.Fonte = new Typeface(jLigacaoVisual["FonteEtiqueta"].ToString());
            ligacaoVisual.EtiquetaVisual.TamanhoFonte = Convert.ToInt32(jLigacaoVisual["TamanhoFonteEtiqueta"]);
            ligacaoVisual.EtiquetaVisual.Cor = ImagemHelper.GetBrushFromHex(jLigacaoVisual["CorEtiqueta"].ToString());
            ligacaoVisual.EtiquetaVisual.Negrito = Convert.ToBoolean(jLigacaoVisual["Negrito"]);
            ligacaoVisual.EtiquetaVisual.Italico = Convert.ToBoolean(jLigacaoVisual["Italico"]);
            ligacaoVisual.EtiquetaVisual.Sublinhado = Convert.ToBoolean(jLigacaoVisual["Sublinhado"]);
            ligacaoVisual.EtiquetaVisual.Tachado = Convert.ToBoolean(jLigacaoVisual["Tachado"]);
            ligacaoVisual.EtiquetaVisual.Alinhamento = (Alinhamento)Convert.ToInt32(jLigacaoVisual["Alinhamento"]);

            // The endpoints are read only when PontoInicialX exists; the other three coordinates
            // are then assumed present, and any missing one becomes 0.
            if (jLigacaoVisual["PontoInicialX"] != null)
            {
                ligacaoVisual.PontoInicial = new Point(Convert.ToDouble(jLigacaoVisual["PontoInicialX"]), Convert.ToDouble(jLigacaoVisual["PontoInicialY"]));
                ligacaoVisual.PontoFinal = new Point(Convert.ToDouble(jLigacaoVisual["PontoFinalX"]), Convert.ToDouble(jLigacaoVisual["PontoFinalY"]));
            }

            // An unknown multiplicity number is kept as is, because the enum cast does not check
            // range.
            ligacaoVisual.Multiplicidade = (Multiplicidade)Convert.ToInt32(jLigacaoVisual["Multiplicidade"]);
            // When the parameters key is absent or its object is empty the link has no parameters.
            ligacaoVisual.MultiplicidadeParametros = jLigacaoVisual["MultiplicidadeParametros"]?.HasValues == true ? DesserializarMultiplicidadeParametros((JObject)jLigacaoVisual["MultiplicidadeParametros"]) : null;
            // Visibility defaults to true when the key is absent, unlike the other booleans, which
            // default to false through Convert.
            ligacaoVisual.Visivel = jLigacaoVisual["Visivel"] != null ? Convert.ToBoolean(jLigacaoVisual["Visivel"]) : true;

            // CantosVisuais is required, and each element must be an object. Corners are appended
            // in stored order, so the order of the route points follows the JSON.
            foreach (JObject jCantoVisual in jLigacaoVisual["CantosVisuais"])
            {
                ligacaoVisual.CantosVisuais.Add(DesserializarCantoVisual(ligacaoVisual, jCantoVisual));
            }

            return ligacaoVisual;
        }

        /// <summary>
        /// Every key is required and goes through ToString first. For example, CasasDecimais "2"
        /// gives 2, and PontoDeMilhar must be text that bool parsing accepts, such as "True".
        /// </summary>
        public static MultiplicidadeParametros DesserializarMultiplicidadeParametros(JObject jParametros)
        {
            return new MultiplicidadeParametros
            {
                AtributoSoma = jParametros["AtributoSoma"].ToString(),
                Prefixo = jParametros["Prefixo"].ToString(),
                Sufixo = jParametros["Sufixo"].ToString(),
                CasasDecimais = Convert.ToInt32(jParametros["CasasDecimais"].ToString()),
                PontoDeMilhar = Convert.ToBoolean(jParametros["PontoDeMilhar"].ToString()),
            };
        }

        /// <summary>
        /// Desserializa um conjunto de Ligações Visuais dados os Jsons e as EntidadesVisuais.
        /// </summary>
        /// <param name="jLigacoesVisuais"></param>
        /// <param name="entidadesVisuais"></param>
        /// <returns></returns>
        public static List<LigacaoVisual> DesserializarLigacoesVisuais(JObject jLigacoesVisuais, List<EntidadeVisual> entidadesVisuais)
        {
            // The result keeps the order of the "LigacoesVisuais" array.
            List<LigacaoVisual> ligacoesVisuais = new List<LigacaoVisual>();

            foreach (JObject jLigacaoVisual in jLigacoesVisuais["LigacoesVisuais"])
            {
                // Each endpoint is the first visual entity whose inner Guid equals the stored
                // Guid, so duplicate Guids resolve to the earliest entity. No match leaves null,
                // which fails inside DesserializarLigacaoVisual.
                EntidadeVisual entidadeVisualA = entidadesVisuais.FirstOrDefault(ent => ent.Entidade.Guid == jLigacaoVisual["GuidEntidadeA"].ToString());
                EntidadeVisual entidadeVisualB = entidadesVisuais.FirstOrDefault(ent => ent.Entidade.Guid == jLigacaoVisual["GuidEntidadeB"].ToString());
                LigacaoVisual ligacaoVisual = DesserializarLigacaoVisual(jLigacaoVisual, entidadeVisualA, entidadeVisualB);
                ligacoesVisuais.Add(ligacaoVisual);
            }

            return ligacoesVisuais;
        }

        #endregion

        #region Ligacao

        /// <summary>
        /// Desserializa uma Ligacao
        /// </summary>
        /// <param name="jLigacao"></param>
        /// <param name="entidadeA"></param>
        /// <param name="entidadeB"></param>
        /// <returns></returns>
        public static Ligacao DesserializarLigacao(JToken jLigacao, Entidade entidadeA, Entidade entidadeB)
        {
            // Like the entity, the link is constructed from the raw token and its endpoints, and
            // its fields are then assigned explicitly.
            var ligacao = new Ligacao(jLigacao, entidadeA, entidadeB);

            #region Propriedades

            ligacao.Guid = jLigacao["Guid"].ToString();
            ligacao.IdBanco = Convert.ToInt32(jLigacao["IdBanco"].ToString());

            if (jLigacao["IdColab"] != null)
            {
                ligacao.IdColab = Convert.ToInt32(jLigacao["IdColab"].ToString());
            }

            // IDAux, the custom label, the hash, the temporary ids, the colours, thickness and
            // direction are all required keys; a missing one throws.
            ligacao.IDAux = Convert.ToInt32(jLigacao["IDAux"].ToString());
            ligacao.EtiquetaPersonalizada = jLigacao["EtiquetaPersonalizada"].ToString();
            ligacao.HashDiscriminadores = jLigacao["HashDiscriminadores"].ToString();
            ligacao.IdsBancosTemporarios = jLigacao["IdsBancosTemporarios"].ToString();
            ligacao.Cor = ImagemHelper.GetBrushFromHex(jLigacao["Cor"].ToString());
            ligacao.CorContornoSetas = ImagemHelper.GetBrushFromHex(jLigacao["CorContornoSetas"].ToString());
            ligacao.CorPreenchimentoSetas = ImagemHelper.GetBrushFromHex(jLigacao["CorPreenchimentoSetas"].ToString());
            ligacao.Espessura = Convert.ToInt32(jLigacao["Espessura"].ToString());
            // The direction is kept as raw text, not parsed into an enum.
            ligacao.Direcao = jLigacao["Direcao"].ToString();
            ligacao.EstiloDaLinha = (EstiloLinha)Convert.ToInt32(jLigacao["EstiloDaLinha"].ToString());

            // "lGenerica" is a reserved name that maps to the model's generic link instead of
            // being looked up in the Ligacoes list. Any other name matches the first link whose
            // Nome or NomeExibicao equals it.
            if (jLigacao["Nome"].ToString() == "lGenerica")
            {
                ligacao.LigacaoModelo = App.Modelo.LigacaoGenerica;
            }
            else
            {
                // Atribui as informações de modelo a ligação.
                ligacao.LigacaoModelo = App.Modelo.Ligacoes.FirstOrDefault(lig => lig.Nome == jLigacao["Nome"].ToString() || lig.NomeExibicao == jLigacao["Nome"].ToString());
            }

            // An unmatched link name aborts the load with the same localized message, this time
            // using the link label.
            if (ligacao.LigacaoModelo == null)
            {
                throw new Exception(Lang.Message("O_diagrama_nao_pode_ser_aberto_porque_o_modelo_atual_nao_possue_a_p0_p1", Lang.Label("ligacao_MIN"), jLigacao["Nome"].ToString()));
            }

            #endregion

            return ligacao;
        }

        #endregion

        #region CantoVisual

        /// <summary>
        /// The token passed here is one element of a link's CantosVisuais array; its
        /// "PontoDeReferencia" is "x;y" text parsed with the current culture.
        /// </summary>
        public static CantoVisual DesserializarCantoVisual(LigacaoVisual ligacaoVisual, JToken jLigacaoVisual)
        {
            var pontoDeReferenciaDatas = jLigacaoVisual["PontoDeReferencia"].ToString().Split(';');

            return new CantoVisual(ligacaoVisual, new Point(Convert.ToDouble(pontoDeReferenciaDatas[0]), Convert.ToDouble(pontoDeReferenciaDatas[1])));
        }

        #endregion

        /// <summary>
        /// The board JSON is built first; the binds and the configuration then add keys to that
        /// same object, so any same-named key written later replaces the earlier one.
        /// </summary>
        public static JObject SerializarImportador(Board board, ConfiguracaoImportador configuracaoImportador)
        {
            JObject jImportador = SerializarBoard(board);
            SerializarBindsImportador(jImportador, configuracaoImportador);
            SerializarConfiguracaoImportador(jImportador, configuracaoImportador);
            return jImportador;
        }

        /// <summary>
        /// Binds are written in two passes, filtered by the runtime type of ObjetoBoard. A bind
        /// whose object is neither a visual entity nor a visual link is not written. Both arrays
        /// are always set, and are empty when nothing matches.
        /// </summary>
        public static void SerializarBindsImportador(JObject jImportador, ConfiguracaoImportador configuracaoImportador)
        {
            #region Entidades

            JArray jBindsEntidadesVisuais = new JArray();

            foreach (BindObjetoImporter bind in configuracaoImportador.Binds.Where(bin => bin.ObjetoBoard is EntidadeVisual))
            {
                jBindsEntidadesVisuais.Add(SerializarBindImportador(bind));
            }

            jImportador["BindsEntidadesVisuais"] = jBindsEntidadesVisuais;
            #endregion

            #region Ligações

            JArray jBindsLigacoesVisuais = new JArray();

            foreach (BindObjetoImporter bind in configuracaoImportador.Binds.Where(bin => bin.ObjetoBoard is LigacaoVisual))
            {
                jBindsLigacoesVisuais.Add(SerializarBindImportador(bind));
            }

            jImportador["BindsLigacoesVisuais"] = jBindsLigacoesVisuais;
            #endregion
        }

        /// <summary>
        /// IdObjetoVisual holds the Guid of the inner Entidade or Ligacao, the same Guid that links
        /// use to find their endpoints. For any other object type the key is left out.
        /// </summary>
        public static JObject SerializarBindImportador(BindObjetoImporter bind)
        {
            JObject jBind = new JObject();

            if (bind.ObjetoBoard is EntidadeVisual)
            {
                jBind["IdObjetoVisual"] = ((EntidadeVisual)bind.ObjetoBoard).Entidade.Guid;
            }
            else if (bind.ObjetoBoard is LigacaoVisual)
            {
                jBind["IdObjetoVisual"] = ((LigacaoVisual)bind.ObjetoBoard).Ligacao.Guid;
            }

            jBind["EtiquetaPersonalizada"] = bind.EtiquetaPersonalizada;
            jBind["Icone"] = bind.Icone;
            JArray jAtributos = new JArray();

            // Each attribute bind becomes an object with a fixed set of keys, written in this
            // order, whatever its values.
            foreach (BindAtributoImporter atributo in bind.BindAtributos)
            {
                JObject jAtributo = new JObject();
                jAtributo["NomeAtributo"] = atributo.NomeAtributo;
                jAtributo["NomeColunaFonteDeDados"] = atributo.NomeColunaFonteDeDados;
                jAtributo["FormatoDataHora"] = atributo.FormatoDataHora;
                jAtributo["FormatoData"] = atributo.FormatoData;
                jAtributo["FormatoHora"] = atributo.FormatoHora;
                jAtributo["SeparadorData"] = atributo.SeparadorData;
                jAtributo["SeparadorHora"] = atributo.SeparadorHora;
                jAtributo["PossuiData"] = atributo.PossuiData;
                jAtributo["PossuiHora"] = atributo.PossuiHora;
                jAtributo["Padrao"] = atributo.Padrao;
                jAtributo["TextoFixo"] = atributo.TextoFixo;
                jAtributo["DataHoraConfiguradaPeloUsuario"] = atributo.DataHoraConfiguradaPeloUsuario;

                jAtributo["FormatoDataSelecionada"] = atributo.FormatoDataSelecionada;
                jAtributo["Ano4Digitos"] = atributo.Ano4Digitos;
                jAtributo["DiaComZero"] = atributo.DiaComZero;
                jAtributo["MesComZero"] = atributo.MesComZero;
                jAtributo["FormatoHoraSelecionada"] = atributo.FormatoHoraSelecionada;

                jAtributo["AMPM"] = atributo.AMPM;
                jAtributo["Hora24"] = atributo.Hora24;
                jAtributo["HoraComZero"] = atributo.HoraComZero;
                jAtributo["SeparadorDataHora"] = atributo.SeparadorDataHora;
                jAtributo["OrdemDataHora"] = atributo.OrdemDataHora;
                jAtributos.Add(jAtributo);
            }

            jBind["BindAtributos"] = jAtributos;

            // The file-based direction bind is optional, and the key is left out when it is null.
            // DirecaoPadrao is written as its integer value.
            if (bind.BindDirecaoAPartirDeArquivo != null)
            {
                JObject jBindDirecao = new JObject();
                jBindDirecao["NomeColuna"] = bind.BindDirecaoAPartirDeArquivo.NomeColuna;
                jBindDirecao["ValorSemDirecao"] = bind.BindDirecaoAPartirDeArquivo.ValorSemDirecao;
                jBindDirecao["ValorOrigemParaDestino"] = bind.BindDirecaoAPartirDeArquivo.ValorOrigemParaDestino;
                jBindDirecao["ValorDestinoParaOrigem"] = bind.BindDirecaoAPartirDeArquivo.ValorDestinoParaOrigem;
                jBindDirecao["ValorBidirecional"] = bind.BindDirecaoAPartirDeArquivo.ValorBidirecional;
                jBindDirecao["DirecaoPadrao"] = (int)bind.BindDirecaoAPartirDeArquivo.DirecaoPadrao;
                jBind["BindDirecaoAPartirDeArquivo"] = jBindDirecao;
            }

            return jBind;
        }
    }
}
