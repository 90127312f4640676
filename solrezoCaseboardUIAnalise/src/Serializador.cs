/*
 * Converts a caseboard between its in-memory objects and Json.NET trees. SerializarBoard writes
 * the board header fields and the two corners of the visual area, then every entity visual and
 * every link visual. Each entity visual nests its Entidade, and each link visual nests its
 * Ligacao, multiplicity options and corners. Links refer to their two entities only by Guid, so
 * DesserializarBoard rebuilds all entity visuals first and then resolves each link's ends against
 * that list. It hands both lists to the board in one InserirLote call. Points and rectangles are
 * written as ';'-separated text, and the board reader splits the corner text on ';' to read it
 * back.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class Serializador
    {
        #region BOARD

        /// <summary>
        /// Exporta o board atual
        /// </summary>
        public static JObject SerializarBoard(Board board)
        {
            // Header fields go in as plain JSON values under fixed key names, and
            // DesserializarBoard reads them back by the same names, so renaming a key here needs
            // the same change there.
            JObject jBoard = new JObject();
            jBoard["IdModelo"] = board.IdModelo;
            jBoard["VersaoModelo"] = board.VersaoModelo;
            jBoard["Nome"] = board.Nome;
            jBoard["Path"] = board.Path;
            jBoard["PasswordCriptografia"] = board.PasswordCriptografia;
            // DateTime values are stored as JSON dates. The reader turns them back into text and
            // parses them with Convert.ToDateTime, so both steps follow the current culture's date
            // format.
            jBoard["DataHoraCriacao"] = board.DataHoraCriacao;
            jBoard["UsuarioIdCriacao"] = board.UsuarioIdCriacao;
            jBoard["DataHoraAlteracao"] = board.DataHoraAlteracao;
            jBoard["UsuarioIdAlteracao"] = board.UsuarioIdAlteracao;

            // Specific
            jBoard[$"BoardVisual_PontoLeftTop"] = $"{board.BoardVisual.PontoLeftTop.X};{board.BoardVisual.PontoLeftTop.Y}";
            // Each corner is written as "X;Y" text through interpolation, which uses the current
            // culture. For example, a point (12.5, 40) under a culture with a ',' decimal
            // separator becomes "12,5;40". Using ';' between the fields keeps that comma from
            // splitting the pair when DesserializarBoard splits the text.
            jBoard[$"BoardVisual_PontoRightBottom"] = $"{board.BoardVisual.PontoRightBottom.X};{board.BoardVisual.PontoRightBottom.Y}";
            
            // Entity visuals are written in full here, so this array is the only place the board's
            // entity data lives in the output.
            JArray jEntidadesVisuais = new JArray();
            foreach (EntidadeVisual entidadeVisual in board.BoardVisual.BoardVirtual.EntidadesVisuais.Values)
            {
                jEntidadesVisuais.Add(SerializarEntidadeVisual(entidadeVisual));
            }
            jBoard["EntidadesVisuais"] = jEntidadesVisuais;

            // Links go into a separate array and point at their entities only by Guid, which is
            // why the reader must rebuild the entities before the links.
            JArray jLigacoesVisuais = new JArray();
            foreach (LigacaoVisual ligacaoVisual in board.BoardVisual.BoardVirtual.LigacoesVisuais.Values)
            {
                jLigacoesVisuais.Add(SerializarLigacaoVisual(ligacaoVisual));
            }
            jBoard["LigacoesVisuais"] = jLigacoesVisuais;

            return jBoard;
        }
        #endregion

        #region ENTIDADE VISUAL

        /// <summary>
        /// Wraps the list in an object under the key "EntidadesVisuais", which is the same key
        /// DesserializarEntidadesVisuais reads, so the output of one is valid input to the other.
        /// An empty list gives an object holding an empty array.
        /// </summary>
        public static JObject SerializarEntidadesVisuais(List<EntidadeVisual> entidadesVisuais)
        {
            JObject jEntidadesVisuais = new JObject();
            JArray arrEntidadesVisuais = new JArray();
            foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
            {
                arrEntidadesVisuais.Add(SerializarEntidadeVisual(entidadeVisual));
            }
            jEntidadesVisuais[$"EntidadesVisuais"] = arrEntidadesVisuais;
            return jEntidadesVisuais;
        }

        /// <summary>
        /// Flattens one entity visual in this order: icon, highlight, theme line, event box,
        /// geometric shape and label, then its nested Entidade. Enum values are stored as their int
        /// values, so renumbering or reordering an enum's members changes what saved numbers mean
        /// when they are loaded.
        /// </summary>
        public static JObject SerializarEntidadeVisual(EntidadeVisual entidadeVisual)
        {
            JObject jEntidadeVisual = new JObject();

            jEntidadeVisual[$"TipoDeEntidade"] = (int)entidadeVisual.TipoDeEntidade;
            jEntidadeVisual[$"ImagemExibicao"] = entidadeVisual.ImagemExibicao.ToString();
            jEntidadeVisual[$"ProporcaoImagemExibicao"] = entidadeVisual.ProporcaoImagemExibicao;
            // Rectangles are stored as "X;Y;Width;Height" text. For example, Rect(10, 20, 100, 50)
            // becomes "10;20;100;50". The number format follows the current culture, as with the
            // board corners.
            jEntidadeVisual[$"RectImagemExibicao"] = $"{entidadeVisual.RectImagemExibicao.X};{entidadeVisual.RectImagemExibicao.Y};{entidadeVisual.RectImagemExibicao.Width};{entidadeVisual.RectImagemExibicao.Height}";
            jEntidadeVisual[$"EstiloDeIcone"] = (int)entidadeVisual.EstiloDeIcone;
            // Colors are stored as the text returned by ImagemHelper.GetHexadecimal, not as
            // numeric channels.
            jEntidadeVisual[$"CorIcone"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorIcone);

            jEntidadeVisual[$"Destacado"] = entidadeVisual.Destacado;
            jEntidadeVisual[$"NomeDestaque"] = entidadeVisual.NomeDestaque;
            jEntidadeVisual[$"CorDestaque"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorDestaque);
            jEntidadeVisual[$"RectDestaque"] = $"{entidadeVisual.RectDestaque.X};{entidadeVisual.RectDestaque.Y};{entidadeVisual.RectDestaque.Width};{entidadeVisual.RectDestaque.Height}";

            jEntidadeVisual[$"EstiloLinhaDeTema"] = (int)entidadeVisual.EstiloLinhaDeTema;
            jEntidadeVisual[$"CorLinhaDeTema"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorLinhaDeTema);
            jEntidadeVisual[$"FormaInicioLinhaDeTema"] = (int)entidadeVisual.FormaInicioLinhaDeTema;
            jEntidadeVisual[$"FormaFimLinhaDeTema"] = (int)entidadeVisual.FormaFimLinhaDeTema;
            jEntidadeVisual[$"EspessuraLinhaDeTema"] = entidadeVisual.EspessuraLinhaDeTema;
            jEntidadeVisual[$"AbrangenciaDaLinhaDeTema"] = (int)entidadeVisual.AbrangenciaDaLinhaDeTema;

            jEntidadeVisual[$"EstiloLinhaCaixaDeEvento"] = (int)entidadeVisual.EstiloLinhaCaixaDeEvento;
            jEntidadeVisual[$"CorLinhaCaixaDeEvento"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorLinhaCaixaDeEvento);
            jEntidadeVisual[$"CorBackgroundCaixaDeEvento"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorBackgroundCaixaDeEvento);
            jEntidadeVisual[$"EspessuraLinhaCaixaDeEvento"] = entidadeVisual.EspessuraLinhaCaixaDeEvento;
            jEntidadeVisual[$"RectCaixaDeEvento"] = $"{entidadeVisual.RectCaixaDeEvento.X};{entidadeVisual.RectCaixaDeEvento.Y};{entidadeVisual.RectCaixaDeEvento.Width};{entidadeVisual.RectCaixaDeEvento.Height}";

            // The key name differs from the property it holds (FormaGeometrica), so any reader of
            // this object must look for "FormaSimplificada".
            jEntidadeVisual[$"FormaSimplificada"] = (int)entidadeVisual.FormaGeometrica;
            jEntidadeVisual[$"CorContornoFormaGeometrica"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorContornoFormaGeometrica);
            jEntidadeVisual[$"CorCentroFormaGeometrica"] = ImagemHelper.GetHexadecimal(entidadeVisual.CorCentroFormaGeometrica);
            jEntidadeVisual[$"EspessuraLinhaFormaGeometrica"] = entidadeVisual.EspessuraLinhaFormaGeometrica;

            jEntidadeVisual[$"ExibirEtiqueta"] = entidadeVisual.ExibirEtiqueta;
            // The three label anchor points use the same "X;Y" text form as the board corners.
            jEntidadeVisual[$"PosicaoTopLeftEtiqueta"] = $"{entidadeVisual.EtiquetaVisual.PosicaoTopLeft.X};{entidadeVisual.EtiquetaVisual.PosicaoTopLeft.Y}";
            jEntidadeVisual[$"PosicaoTopLeftSuperiorEtiqueta"] = $"{entidadeVisual.EtiquetaVisual.PosicaoTopLeftSuperior.X};{entidadeVisual.EtiquetaVisual.PosicaoTopLeftSuperior.Y}";
            jEntidadeVisual[$"PosicaoTopLeftInferiorEtiqueta"] = $"{entidadeVisual.EtiquetaVisual.PosicaoTopLeftInferior.X};{entidadeVisual.EtiquetaVisual.PosicaoTopLeftInferior.Y}";
            jEntidadeVisual[$"PosicaoProporcionalEntrePontos"] = entidadeVisual.EtiquetaVisual.PosicaoProporcionalEntrePontos;
            // Only the font family is kept, as text. The size and style flags are written as their
            // own keys below.
            jEntidadeVisual[$"FonteEtiqueta"] = entidadeVisual.EtiquetaVisual.Fonte.FontFamily.ToString();
            jEntidadeVisual[$"TamanhoFonteEtiqueta"] = entidadeVisual.EtiquetaVisual.TamanhoFonte;
            jEntidadeVisual[$"CorEtiqueta"] = ImagemHelper.GetHexadecimal(entidadeVisual.EtiquetaVisual.Cor);
            jEntidadeVisual[$"Negrito"] = entidadeVisual.EtiquetaVisual.Negrito;
            jEntidadeVisual[$"Italico"] = entidadeVisual.EtiquetaVisual.Italico;
            jEntidadeVisual[$"Sublinhado"] = entidadeVisual.EtiquetaVisual.Sublinhado;
            jEntidadeVisual[$"Tachado"] = entidadeVisual.EtiquetaVisual.Tachado;
            jEntidadeVisual[$"Alinhamento"] = (int)entidadeVisual.EtiquetaVisual.Alinhamento;

            // The whole Entidade is nested inside its visual, so links later only need that
            // entity's Guid to find it.
            jEntidadeVisual[$"Entidade"] = SerializarEntidade(entidadeVisual.Entidade);

            return jEntidadeVisual;
        }

        /// <summary>
        /// Copies the identifiers, the custom labels and the display image fields, then adds three
        /// attribute sections taken from the entity's own JSON.
        /// </summary>
        public static JObject SerializarEntidade(Entidade entidade)
        {
            JObject jEntidade = new JObject();
            jEntidade[$"Nome"] = entidade.EntidadeModelo.Nome;
            jEntidade[$"Guid"] = entidade.Guid;
            jEntidade[$"IdBanco"] = entidade.IdBanco;
            jEntidade[$"IdColab"] = entidade.IdColab;
            jEntidade[$"IDAux"] = entidade.IDAux;
            jEntidade[$"EtiquetaPersonalizada"] = entidade.EtiquetaPersonalizada;
            jEntidade[$"EtiquetaSuperiorPersonalizada"] = entidade.EtiquetaSuperiorPersonalizada;
            jEntidade[$"EtiquetaInferiorPersonalizada"] = entidade.EtiquetaInferiorPersonalizada;
            jEntidade[$"HashDiscriminadores"] = entidade.HashDiscriminadores;
            jEntidade[$"IdsBancosTemporarios"] = entidade.IdsBancosTemporarios;
            jEntidade[$"Icone"] = entidade.Icone;
            // When ImagemExibicao is null, all five image keys are written as null. The (int?)
            // cast on the type keeps that case null instead of failing.
            jEntidade[$"ImagemExibicao_NomeArquivo"] = entidade.ImagemExibicao?.NomeArquivo;
            jEntidade[$"ImagemExibicao_NomeArquivoCompleto"] = entidade.ImagemExibicao?.NomeArquivoCompleto;
            jEntidade[$"ImagemExibicao_TipoObjeto"] = (int?)entidade.ImagemExibicao?.TipoObjeto;
            jEntidade[$"ImagemExibicao_Extensao"] = entidade.ImagemExibicao?.Extensao;
            // Image bytes are stored as Base64 text. If ImagemExibicao is non-null but its Binario
            // is null, Convert.ToBase64String throws ArgumentNullException.
            jEntidade[$"ImagemExibicao_Binario"] = entidade.ImagemExibicao != null ? Convert.ToBase64String(entidade.ImagemExibicao.Binario) : null;

            // Only the sections AtributosPadrao, AtributosEspecificos and ChavesBasesIntegradas
            // are copied from GetJAtributos. Any other key in that object is not written.
            JObject jAtributos = entidade.GetJAtributos();
            jEntidade[$"AtributosPadrao"] = jAtributos[$"AtributosPadrao"];
            jEntidade[$"AtributosEspecificos"] = jAtributos[$"AtributosEspecificos"];
            jEntidade[$"ChavesBasesIntegradas"] = jAtributos[$"ChavesBasesIntegradas"];

            return jEntidade;
        }
        #endregion

        #region LIGAÇÃO VISUAL

        /// <summary>
        /// Uses the same wrapping as SerializarEntidadesVisuais, under the key "LigacoesVisuais",
        /// and an empty list likewise gives an empty array.
        /// </summary>
        public static JObject SerializarLigacoesVisuais(List<LigacaoVisual> LigacoesVisuais)
        {
            JObject jLigacoesVisuais = new JObject();
            JArray arrLigacoesVisuais = new JArray();
            foreach (LigacaoVisual ligacaoVisual in LigacoesVisuais)
            {
                arrLigacoesVisuais.Add(SerializarLigacaoVisual(ligacaoVisual));
            }
            jLigacoesVisuais[$"LigacoesVisuais"] = arrLigacoesVisuais;
            return jLigacoesVisuais;
        }

        public static JObject SerializarLigacaoVisual(LigacaoVisual ligacaoVisual)
        {
            JObject jLigacaoVisual = new JObject();

            // The link's ends are stored by Guid only. The chain is dereferenced without ?., so
            // EntidadeVisualA, EntidadeVisualB and their Entidade must all be non-null.
            // DesserializarBoard matches these two keys against the rebuilt entity visuals.
            jLigacaoVisual[$"GuidEntidadeA"] = ligacaoVisual.EntidadeVisualA.Entidade.Guid;
            jLigacaoVisual[$"GuidEntidadeB"] = ligacaoVisual.EntidadeVisualB.Entidade.Guid;
            jLigacaoVisual[$"UnicaLigacaoEntreAeB"] = ligacaoVisual.UnicaLigacaoEntreAeB;
            jLigacaoVisual[$"Posicao"] = ligacaoVisual.Posicao;
            jLigacaoVisual[$"DistanciaDasEntidades"] = ligacaoVisual.DistanciaDasEntidades;
            jLigacaoVisual[$"DistanciaEntreAsLinhas"] = ligacaoVisual.DistanciaEntreAsLinhas;

            jLigacaoVisual[$"ExibirEtiqueta"] = ligacaoVisual.ExibirEtiqueta;
            // The label section uses the same keys and text formats as in
            // SerializarEntidadeVisual, so both kinds of label have the same JSON shape.
            jLigacaoVisual[$"PosicaoTopLeftEtiqueta"] = $"{ligacaoVisual.EtiquetaVisual.PosicaoTopLeft.X};{ligacaoVisual.EtiquetaVisual.PosicaoTopLeft.Y}";
            jLigacaoVisual[$"PosicaoTopLeftSuperiorEtiqueta"] = $"{ligacaoVisual.EtiquetaVisual.PosicaoTopLeftSuperior.X};{ligacaoVisual.EtiquetaVisual.PosicaoTopLeftSuperior.Y}";
            jLigacaoVisual[$"PosicaoTopLeftInferiorEtiqueta"] = $"{ligacaoVisual.EtiquetaVisual.PosicaoTopLeftInferior.X};{ligacaoVisual.EtiquetaVisual.PosicaoTopLeftInferior.Y}";
            jLigacaoVisual[$"PosicaoProporcionalEntrePontos"] = ligacaoVisual.EtiquetaVisual.PosicaoProporcionalEntrePontos;
            jLigacaoVisual[$"FonteEtiqueta"] = ligacaoVisual.EtiquetaVisual.Fonte.FontFamily.ToString();
            jLigacaoVisual[$"TamanhoFonteEtiqueta"] = ligacaoVisual.EtiquetaVisual.TamanhoFonte;
            jLigacaoVisual[$"CorEtiqueta"] = ImagemHelper.GetHexadecimal(ligacaoVisual.EtiquetaVisual.Cor);
            jLigacaoVisual[$"Negrito"] = ligacaoVisual.EtiquetaVisual.Negrito;
            jLigacaoVisual[$"Italico"] = ligacaoVisual.EtiquetaVisual.Italico;
            jLigacaoVisual[$"Sublinhado"] = ligacaoVisual.EtiquetaVisual.Sublinhado;
            jLigacaoVisual[$"Tachado"] = ligacaoVisual.EtiquetaVisual.Tachado;
            jLigacaoVisual[$"Alinhamento"] = (int)ligacaoVisual.EtiquetaVisual.Alinhamento;

            jLigacaoVisual[$"Multiplicidade"] = (int)ligacaoVisual.Multiplicidade;
            // Null parameters produce an empty object rather than JSON null, so this key is always
            // present.
            jLigacaoVisual[$"MultiplicidadeParametros"] = SerializarMultiplicidadeParametros(ligacaoVisual.MultiplicidadeParametros);
            jLigacaoVisual[$"Visivel"] = ligacaoVisual.Visivel;

            // The endpoints are stored as four separate JSON numbers instead of "X;Y" text, so
            // their format does not depend on the culture.
            jLigacaoVisual[$"PontoInicialX"] = ligacaoVisual.PontoInicial.X;
            jLigacaoVisual[$"PontoInicialY"] = ligacaoVisual.PontoInicial.Y;
            jLigacaoVisual[$"PontoFinalX"] = ligacaoVisual.PontoFinal.X;
            jLigacaoVisual[$"PontoFinalY"] = ligacaoVisual.PontoFinal.Y;

            // The nested Ligacao repeats the entity Guids, but there it reads them through ?., so
            // a link without an entity writes null in place of that Guid.
            jLigacaoVisual[$"Ligacao"] = SerializarLigacao(ligacaoVisual.Ligacao);

            JArray arrCantosVisuais = new JArray();
            // Corners are written in the order of CantosVisuais, so the array order is the bend
            // order of the line.
            foreach (CantoVisual CantoVisual in ligacaoVisual.CantosVisuais)
            {
                arrCantosVisuais.Add(SerializarCantoVisual(CantoVisual));
            }
            jLigacaoVisual[$"CantosVisuais"] = arrCantosVisuais;
            
            return jLigacaoVisual;
        }

        /// <summary>
        /// Writes a subset of SerializarLigacao: the model name, the Guid and the colour,
        /// thickness, direction and line-style fields. It leaves out the ids, the labels, the
        /// entity Guids and the attributes.
        /// </summary>
        public static JObject SerializarLigacaoPropriedadesVisuais(LigacaoVisual ligacaoVisual)
        {
            JObject jLigacao = new JObject();
            jLigacao[$"Nome"] = ligacaoVisual.Ligacao.LigacaoModelo.Nome;
            jLigacao[$"Guid"] = ligacaoVisual.Ligacao.Guid;
            jLigacao[$"Cor"] = ImagemHelper.GetHexadecimal(ligacaoVisual.Ligacao.Cor);
            jLigacao[$"CorContornoSetas"] = ImagemHelper.GetHexadecimal(ligacaoVisual.Ligacao.CorContornoSetas);
            jLigacao[$"CorPreenchimentoSetas"] = ImagemHelper.GetHexadecimal(ligacaoVisual.Ligacao.CorPreenchimentoSetas);
            jLigacao[$"Espessura"] = ligacaoVisual.Ligacao.Espessura;
            jLigacao[$"Direcao"] = ligacaoVisual.Ligacao.Direcao;
            jLigacao[$"EstiloDaLinha"] = (int)ligacaoVisual.Ligacao.EstiloDaLinha;

            return jLigacao;
        }

        /// <summary>
        /// A null argument yields {}. A non-null argument yields exactly five keys, copied without
        /// conversion.
        /// </summary>
        public static JObject SerializarMultiplicidadeParametros(MultiplicidadeParametros multiplicidadeParametros)
        {
            JObject jMultiplicidadeParametros = new JObject();
            if (multiplicidadeParametros != null)
            {
                jMultiplicidadeParametros[$"AtributoSoma"] = multiplicidadeParametros.AtributoSoma;
                jMultiplicidadeParametros[$"Prefixo"] = multiplicidadeParametros.Prefixo;
                jMultiplicidadeParametros[$"Sufixo"] = multiplicidadeParametros.Sufixo;
                jMultiplicidadeParametros[$"CasasDecimais"] = multiplicidadeParametros.CasasDecimais;
                jMultiplicidadeParametros[$"PontoDeMilhar"] = multiplicidadeParametros.PontoDeMilhar;
            }

            return jMultiplicidadeParametros;
        }

        /// <summary>
        /// Writes the full Ligacao, including the attribute sections, taken the same way as for
        /// Entidade.
        /// </summary>
        public static JObject SerializarLigacao(Ligacao ligacao)
        {
            JObject jLigacao = new JObject();
            jLigacao[$"Nome"] = ligacao.LigacaoModelo.Nome;
            jLigacao[$"Guid"] = ligacao.Guid;
            jLigacao[$"IdBanco"] = ligacao.IdBanco;
            jLigacao[$"IdColab"] = ligacao.IdColab;
            jLigacao[$"IDAux"] = ligacao.IDAux;
            jLigacao[$"EtiquetaPersonalizada"] = ligacao.EtiquetaPersonalizada;
            jLigacao[$"HashDiscriminadores"] = ligacao.HashDiscriminadores;
            jLigacao[$"IdsBancosTemporarios"] = ligacao.IdsBancosTemporarios;
            jLigacao[$"GuidEntidadeA"] = ligacao.EntidadeA?.Guid;
            jLigacao[$"GuidEntidadeB"] = ligacao.EntidadeB?.Guid;
            jLigacao[$"Cor"] = ImagemHelper.GetHexadecimal(ligacao.Cor);
            jLigacao[$"CorContornoSetas"] = ImagemHelper.GetHexadecimal(ligacao.CorContornoSetas);
            jLigacao[$"CorPreenchimentoSetas"] = ImagemHelper.GetHexadecimal(ligacao.CorPreenchimentoSetas);
            jLigacao[$"Espessura"] = ligacao.Espessura;
            jLigacao[$"Direcao"] = ligacao.Direcao;
            jLigacao[$"EstiloDaLinha"] = (int)ligacao.EstiloDaLinha;

            JObject jAtributos = ligacao.GetJAtributos();
            jLigacao[$"AtributosPadrao"] = jAtributos[$"AtributosPadrao"];
            jLigacao[$"AtributosEspecificos"] = jAtributos[$"AtributosEspecificos"];
            jLigacao[$"ChavesBasesIntegradas"] = jAtributos[$"ChavesBasesIntegradas"];
            
            return jLigacao;
        }

        public static JObject SerializarCantoVisual(CantoVisual cantoVisual)
        {
            JObject jCantoVisual = new JObject();
            // Only the reference point is kept, in the same "X;Y" text form used for the board
            // corners.
            jCantoVisual[$"PontoDeReferencia"] = $"{cantoVisual.PontoDeReferencia.X};{cantoVisual.PontoDeReferencia.Y}";
            return jCantoVisual;
        }
        #endregion

        /// <summary>
        /// Fills an existing board in place rather than creating a new one: header fields first,
        /// then corners, entities and links, and finally the layout calls.
        /// </summary>
        public static void DesserializarBoard(Board board, JObject jBoard)
        {
            // A missing key makes the indexer return null and ?. pass that null on.
            // Convert.ToInt32(null) then gives 0 and Convert.ToDateTime(null) gives
            // DateTime.MinValue, so missing header fields load as defaults instead of throwing.
            board.IdModelo = jBoard[$"IdModelo"]?.ToString();
            board.VersaoModelo = Convert.ToInt32(jBoard[$"VersaoModelo"]?.ToString());
            board.Nome = jBoard[$"Nome"]?.ToString();
            board.Path = jBoard[$"Path"]?.ToString();
            board.PasswordCriptografia = jBoard[$"PasswordCriptografia"]?.ToString();
            board.DataHoraCriacao = Convert.ToDateTime(jBoard[$"DataHoraCriacao"]?.ToString());
            board.UsuarioIdCriacao = Convert.ToInt32(jBoard[$"UsuarioIdCriacao"]?.ToString());
            board.DataHoraAlteracao = Convert.ToDateTime(jBoard[$"DataHoraAlteracao"]?.ToString());
            board.UsuarioIdAlteracao = Convert.ToInt32(jBoard[$"UsuarioIdAlteracao"]?.ToString());

            // Specific
            string[] coordenadasPointLeftTop = jBoard[$"BoardVisual_PontoLeftTop"].ToString().Split($";");
            board.BoardVisual.PontoLeftTop = new Point(Convert.ToDouble(coordenadasPointLeftTop[0]), Convert.ToDouble(coordenadasPointLeftTop[1]));
            string[] coordenadasPointRightBottom = jBoard[$"BoardVisual_PontoRightBottom"].ToString().Split($";");
            board.BoardVisual.PontoRightBottom = new Point(Convert.ToDouble(coordenadasPointRightBottom[0]), Convert.ToDouble(coordenadasPointRightBottom[1]));

            // Entity visuals must be rebuilt before any link, because the links resolve their ends
            // from this list.
            List<EntidadeVisual> entidadesVisuais = new List<EntidadeVisual>();
            // Each array element is cast to JObject, so a non-object element throws
            // InvalidCastException. A missing "EntidadesVisuais" key throws when the loop starts.
            foreach (JObject jEntidadeVisual in jBoard[$"EntidadesVisuais"])
            {
                EntidadeVisual entidadeVisual = DesserializarEntidadeVisual(jEntidadeVisual);
                entidadesVisuais.Add(entidadeVisual);
            }

            List<LigacaoVisual> ligacoesVisuais = new List<LigacaoVisual>();
            foreach (JObject jLigacaoVisual in jBoard[$"LigacoesVisuais"])
            {
                // Each link end is a linear search over the list, and with duplicate Guids the
                // first match wins. If no entity matches, null is passed to
                // DesserializarLigacaoVisual.
                EntidadeVisual entidadeVisualA = entidadesVisuais.FirstOrDefault(ent => ent.Entidade.Guid == jLigacaoVisual[$"GuidEntidadeA"].ToString());
                EntidadeVisual entidadeVisualB = entidadesVisuais.FirstOrDefault(ent => ent.Entidade.Guid == jLigacaoVisual[$"GuidEntidadeB"].ToString());
                LigacaoVisual ligacaoVisual = DesserializarLigacaoVisual(jLigacaoVisual, entidadeVisualA, entidadeVisualB);
                ligacoesVisuais.Add(ligacaoVisual);
            }
            
            // Entities and links are inserted in one batch call, only after every object has been
            // built and every link end resolved.
            board.InserirLote(entidadesVisuais, ligacoesVisuais, false);

            // These three layout calls run once for the whole batch, after InserirLote, rather
            // than once per inserted object.
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos(false);
            board.CalcularQuadradoImaginarioEInvalidaScroll();
        }
        
        #region ENTIDADES VISUAIS

        /// <summary>
        /// Reads the object written by SerializarEntidadesVisuais and returns the rebuilt list
        /// without inserting it into any board, so the caller decides where the entities go.
        /// </summary>
        public static List<EntidadeVisual> DesserializarEntidadesVisuais(JObject jEntidadesVisuais)
        {
            List<EntidadeVisual> entidadesVisuais = new List<EntidadeVisual>();
            foreach (JObject jEntidadeVisual in jEntidadesVisuais[$"EntidadesVisuais"])
            {
                EntidadeVisual entidadeVisual = DesserializarEntidadeVisual(jEntidadeVisual);
                entidadesVisuais.Add(entidadeVisual);
            }
            return entidadesVisuais;
        }
        #endregion
    }
}
