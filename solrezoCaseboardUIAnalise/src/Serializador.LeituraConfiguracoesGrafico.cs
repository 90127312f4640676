/*
 * Rebuilds a chart's saved settings from a Newtonsoft JObject into a ConfiguracoesGrafico, and
 * writes and reads watermark settings and a few other JSON structures. Axis objects and attributes
 * are stored by name and matched against the entities and links of App.Modelo, so that data model
 * has to be loaded before any chart settings are read. Enumerations are stored as integers and
 * colors as hex strings. Apart from the few fields with explicit empty-string fallbacks, every key
 * is read directly, so a settings object missing a key fails partway through instead of producing
 * a partial result. Alongside the chart reader sit SerializarMarcaDagua and
 * DesserializarMarcaDagua, which use the same key names, plus helpers that turn lists of entities,
 * links and workflow models into JSON.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using static _solrezo.Caseboard.Entities.Grafico;

namespace _solrezo.Caseboard.UI.Analise
{
    public static partial class Serializador
    {
        /// <summary>
        /// Reads each setting in turn and returns a new ConfiguracoesGrafico. The mesmaVersaoModelo
        /// flag controls the lookup checks: when it is false, any axis entity, link or attribute
        /// whose stored name no longer exists in App.Modelo raises an exception carrying a
        /// localized message with that name. When it is true, those checks are skipped.
        /// </summary>
        public static ConfiguracoesGrafico DesserializarGraficoConfiguracoes(JObject jconfig, bool mesmaVersaoModelo, List<GraficoPaletaPersonalizada> listaPaleta)
        {
            var config = new ConfiguracoesGrafico();
            // The Guid is kept as the stored string, with no parsing or format check.
            config.Guid = jconfig["Guid"].ToString();
            // Enumerations are stored as integers and cast back. A C# enum cast does not check the
            // value, so an integer with no matching member still gets through here.
            config.TipoGrafico = (TiposGraficos)(int)jconfig["TipoGrafico"];

            config.PosicaoX = (double)Convert.ToDouble(jconfig["PosicaoX"]);
            config.PosicaoY = (double)Convert.ToDouble(jconfig["PosicaoY"]);
            config.Altura = (double)Convert.ToDouble(jconfig["Altura"]);
            config.Largura = (double)Convert.ToDouble(jconfig["Largura"]);
            config.PosicaoLegenda = (GraficoPosicaoLegenda)(int)jconfig["PosicaoLegenda"];
            config.Ordenacao = (GraficoOrdenacaoEixos)(int)jconfig["Ordenacao"];
            config.EixoOrdenacao = jconfig["EixoOrdenacao"].ToString();
            // Only the exact string "EntidadeModelo" selects an entity lookup. Any other value,
            // including an empty one, is treated as a link. Unlike the second series and the Y
            // axis, the first series is never skipped when this value is empty.
            if (jconfig["ObjetoEixoXPrimeiraSerieTipo"].ToString() == "EntidadeModelo")
            {

                // Entities are matched by exact Nome. If two share a name, FirstOrDefault takes
                // the first one in App.Modelo.Entidades.
                EntidadeModelo entidade = App.Modelo.Entidades.FirstOrDefault(x => x.Nome == jconfig["ObjetoEixoXPrimeiraSerie"].ToString());
                if(!mesmaVersaoModelo && entidade == null)
                {
                    // Lang.Message fills its first placeholder with the stored name, so the user
                    // sees which entity is missing.
                    throw new Exception(Lang.Message("A_Entidade_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["ObjetoEixoXPrimeiraSerie"].ToString()));
                }
                config.ObjetoEixoXPrimeiraSerie = entidade;

                // The attribute is searched only inside the entity resolved just above. The key
                // keeps the spelling "AtributoModeloEixoXPrimeriaSerie", and because keys are
                // matched as exact strings, that spelling is part of the stored format.
                AtributoModelo atributoModelo = entidade.Atributos.FirstOrDefault(x => x.Nome == jconfig["AtributoModeloEixoXPrimeriaSerie"].ToString());
                if (!mesmaVersaoModelo && atributoModelo == null)
                {
                    throw new Exception(Lang.Message("O_Atributo_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["AtributoModeloEixoXPrimeriaSerie"].ToString()));
                }
                config.AtributoModeloEixoXPrimeriaSerie = atributoModelo;
            }
            else
            {
                // Link branch: same name lookup as for entities, but against App.Modelo.Ligacoes.
                LigacaoModelo ligacao = App.Modelo.Ligacoes.FirstOrDefault(x => x.Nome == jconfig["ObjetoEixoXPrimeiraSerie"].ToString());
                if (!mesmaVersaoModelo && ligacao == null)
                {
                    throw new Exception(Lang.Message("A_Ligacao_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["ObjetoEixoXPrimeiraSerie"].ToString()));
                }
                config.ObjetoEixoXPrimeiraSerie = ligacao;

                // The attribute is looked up among the resolved link's own attributes, not among
                // entity attributes.
                AtributoModelo atributoModelo = ligacao.Atributos.FirstOrDefault(x => x.Nome == jconfig["AtributoModeloEixoXPrimeriaSerie"].ToString());
                if (!mesmaVersaoModelo && atributoModelo == null)
                {
                    throw new Exception(Lang.Message("O_Atributo_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["AtributoModeloEixoXPrimeriaSerie"].ToString()));
                }
                config.AtributoModeloEixoXPrimeriaSerie = atributoModelo;
            }
            // The first series grouping is required: unlike the second series and the Y axis, it
            // has no empty-string fallback.
            config.AgrupamentoEixoXPrimeriaSerie = (GraficoAgrupamentoEixos)(int)jconfig["AgrupamentoEixoXPrimeriaSerie"];

            // The second X series is optional. An empty type string means none was saved, so the
            // lookups are skipped and both the object and its attribute are set to null.
            if (!string.IsNullOrEmpty(jconfig["ObjetoEixoXSegundaSerieTipo"].ToString()))
            {
                if (jconfig["ObjetoEixoXSegundaSerieTipo"].ToString() == "EntidadeModelo")
                {
                    EntidadeModelo entidade = App.Modelo.Entidades.FirstOrDefault(x => x.Nome == jconfig["ObjetoEixoXSegundaSerie"].ToString());
                    if (!mesmaVersaoModelo && entidade == null)
                    {
                        throw new Exception(Lang.Message("A_Entidade_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["ObjetoEixoXSegundaSerie"].ToString()));
                    }
                    config.ObjetoEixoXSegundaSerie = entidade;

                    AtributoModelo atributoModelo = entidade.Atributos.FirstOrDefault(x => x.Nome == jconfig["AtributoModeloEixoXSegundaSerie"].ToString());
                    if (!mesmaVersaoModelo && atributoModelo == null)
                    {
                        throw new Exception(Lang.Message("O_Atributo_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["AtributoModeloEixoXSegundaSerie"].ToString()));
                    }
                    config.AtributoModeloEixoXSegundaSerie = atributoModelo;
                }
                else
                {
                    LigacaoModelo ligacao = App.Modelo.Ligacoes.FirstOrDefault(x => x.Nome == jconfig["ObjetoEixoXSegundaSerie"].ToString());
                    if (!mesmaVersaoModelo && ligacao == null)
                    {
                        throw new Exception(Lang.Message("A_Ligacao_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["ObjetoEixoXSegundaSerie"].ToString()));
                    }
                    config.ObjetoEixoXSegundaSerie = ligacao;

                    AtributoModelo atributoModelo = ligacao.Atributos.FirstOrDefault(x => x.Nome == jconfig["AtributoModeloEixoXSegundaSerie"].ToString());
                    if (!mesmaVersaoModelo && atributoModelo == null)
                    {
                        throw new Exception(Lang.Message("O_Atributo_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["AtributoModeloEixoXSegundaSerie"].ToString()));
                    }
                    config.AtributoModeloEixoXSegundaSerie = atributoModelo;
                }
            }
            else
            {
                config.ObjetoEixoXSegundaSerie = null;
                config.AtributoModeloEixoXSegundaSerie = null;
            }
            // An empty grouping value falls back to 0. For example, "" becomes
            // (GraficoAgrupamentoEixos)0, while a stored 2 becomes (GraficoAgrupamentoEixos)2.
            config.AgrupamentoEixoXSegundaSerie = (GraficoAgrupamentoEixos)(!string.IsNullOrEmpty(jconfig["AgrupamentoEixoXSegundaSerie"].ToString()) ? (int)jconfig["AgrupamentoEixoXSegundaSerie"] : 0);

            // The Y axis object follows the same optional pattern as the second series: an empty
            // type string leaves both the object and its attribute null.
            if (!string.IsNullOrEmpty(jconfig["ObjetoEixoYTipo"].ToString()))
            {
                if (jconfig["ObjetoEixoYTipo"].ToString() == "EntidadeModelo")
                {

                    EntidadeModelo entidade = App.Modelo.Entidades.FirstOrDefault(x => x.Nome == jconfig["ObjetoEixoY"].ToString());
                    if (!mesmaVersaoModelo && entidade == null)
                    {
                        throw new Exception(Lang.Message("A_Entidade_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["ObjetoEixoY"].ToString()));
                    }
                    config.ObjetoEixoY = entidade;

                    AtributoModelo atributoModelo = entidade.Atributos.FirstOrDefault(x => x.Nome == jconfig["AtributoModeloEixoY"].ToString());
                    if (!mesmaVersaoModelo && atributoModelo == null)
                    {
                        throw new Exception(Lang.Message("O_Atributo_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["AtributoModeloEixoY"].ToString()));
                    }
                    config.AtributoModeloEixoY = atributoModelo;
                }
                else
                {
                    LigacaoModelo ligacao = App.Modelo.Ligacoes.FirstOrDefault(x => x.Nome == jconfig["ObjetoEixoY"].ToString());
                    if (!mesmaVersaoModelo && ligacao == null)
                    {
                        throw new Exception(Lang.Message("A_Ligacao_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["ObjetoEixoY"].ToString()));
                    }
                    config.ObjetoEixoY = ligacao;

                    AtributoModelo atributoModelo = ligacao.Atributos.FirstOrDefault(x => x.Nome == jconfig["AtributoModeloEixoY"].ToString());
                    if (!mesmaVersaoModelo && atributoModelo == null)
                    {
                        throw new Exception(Lang.Message("O_Atributo_p0_nao_esta_mais_presente_no_Modelo_de_Dados_informado", jconfig["AtributoModeloEixoY"].ToString()));
                    }
                    config.AtributoModeloEixoY = atributoModelo;
                }
            }
            else
            {
                config.ObjetoEixoY = null;
                config.AtributoModeloEixoY = null;
            }
            // The Y axis grouping falls back to 4 when empty, not 0 as for the second series. A
            // change to either default changes how older files with blank values load.
            config.AgrupamentoEixoY = (GraficoAgrupamentoEixos)(!string.IsNullOrEmpty(jconfig["AgrupamentoEixoY"].ToString()) ? (int)jconfig["AgrupamentoEixoY"] : 4);
            config.Titulo = jconfig["Titulo"].ToString();
            // Fonts are stored as family name strings and rebuilt with new FontFamily objects.
            config.TituloFonte = new System.Windows.Media.FontFamily(jconfig["TituloFonte"].ToString());
            // Colors are stored as hex strings and turned back into brushes by
            // ImagemHelper.GetBrushFromHex. The same conversion is used for every color field
            // below.
            config.TituloCor = ImagemHelper.GetBrushFromHex(jconfig["TituloCor"].ToString());
            config.TituloTamanho = (int)jconfig["TituloTamanho"];
            config.TituloNegrito = (bool)jconfig["TituloNegrito"];
            config.TituloItalico = (bool)jconfig["TituloItalico"];

            // The watermark image is loaded from a file path only when a path was saved. Otherwise
            // MarcaDaguaImagem keeps whatever value the new ConfiguracoesGrafico starts with.
            if (!string.IsNullOrEmpty(jconfig["MarcaDaguaImagemPath"].ToString()))
            {
                config.MarcaDaguaImagem = ImagemHelper.imagemDePah(jconfig["MarcaDaguaImagemPath"].ToString());
            }
            config.MarcaDaguaTexto = jconfig["MarcaDaguaTexto"].ToString();
            config.MarcaDaguaFonte = new System.Windows.Media.FontFamily(jconfig["MarcaDaguaFonte"].ToString());
            config.MarcaDaguaFonteTamanho = (int)jconfig["MarcaDaguaFonteTamanho"];
            config.MarcaDaguaFonteCor = ImagemHelper.GetBrushFromHex(jconfig["MarcaDaguaFonteCor"].ToString());
            config.MarcaDaguaNegrito = (bool)jconfig["MarcaDaguaNegrito"];
            config.MarcaDaguaItalico = (bool)jconfig["MarcaDaguaItalico"];
            // Opacity, zoom and margins are read as doubles directly from their tokens.
            config.MarcaDaguaOpacidade = (double)jconfig["MarcaDaguaOpacidade"];
            config.MarcaDaguaPosicaoVertical = (GraficoPosicaoMarcaDaguaVertical)(int)jconfig["MarcaDaguaPosicaoVertical"];
            config.MarcaDaguaPosicaoHorizontal = (GraficoPosicaoMarcaDaguaHorizontal)(int)jconfig["MarcaDaguaPosicaoHorizontal"];
            config.MarcaDaguaImageZoom = (double)jconfig["MarcaDaguaImageZoom"];
            config.MarcaDaguaMargemSuperior = (double)jconfig["MarcaDaguaMargemSuperior"];
            config.MarcaDaguaMargemLateral = (double)jconfig["MarcaDaguaMargemLateral"];
            config.EixoXCategoria = jconfig["EixoXCategoria"].ToString();
            config.EixoXVisivel = (bool)jconfig["EixoXVisivel"];
            config.EixoXCategoriaFonte = new System.Windows.Media.FontFamily(jconfig["EixoXCategoriaFonte"].ToString());
            config.EixoXCategoriaTamanho = (int)jconfig["EixoXCategoriaTamanho"];
            config.EixoXRotuloExtensao = (int)jconfig["EixoXRotuloExtensao"];
            config.EixoXCategoriaCor = ImagemHelper.GetBrushFromHex(jconfig["EixoXCategoriaCor"].ToString());
            config.EixoXCategoriaNegrito = (bool)jconfig["EixoXCategoriaNegrito"];
            config.EixoXCategoriaItalico = (bool)jconfig["EixoXCategoriaItalico"];
            config.EixoXRotuloInvertido = (bool)jconfig["EixoXRotuloInvertido"];
            config.EixoXRolagem = (bool)jconfig["EixoXRolagem"];
            // The X label position uses the vertical position enum, while the Y label position on
            // the Y axis uses the horizontal one.
            config.EixoXRotuloPosicao = (GraficoPosicaoVertical)(int)jconfig["EixoXRotuloPosicao"];
            config.EixoXRotuloRotacao = (int)jconfig["EixoXRotuloRotacao"];
            config.EixoXExibirLinhas = (bool)jconfig["EixoXExibirLinhas"];

            config.EixoYCategoria = jconfig["EixoYCategoria"].ToString();
            config.EixoYVisivel = (bool)jconfig["EixoYVisivel"];
            config.EixoYCategoriaFonte = new System.Windows.Media.FontFamily(jconfig["EixoYCategoriaFonte"].ToString());
            config.EixoYCategoriaTamanho = (int)jconfig["EixoYCategoriaTamanho"];
            config.EixoYCategoriaCor = ImagemHelper.GetBrushFromHex(jconfig["EixoYCategoriaCor"].ToString());
            config.EixoYCategoriaNegrito = (bool)jconfig["EixoYCategoriaNegrito"];
            config.EixoYCategoriaItalico = (bool)jconfig["EixoYCategoriaItalico"];
            config.EixoYRotuloExtensao = (int)jconfig["EixoYRotuloExtensao"];
            config.EixoYRotuloInvertido = (bool)jconfig["EixoYRotuloInvertido"];
            config.EixoYRotuloPosicao = (GraficoPosicaoHorizontal)(int)jconfig["EixoYRotuloPosicao"];
            config.EixoYRotuloRotacao = (int)jconfig["EixoYRotuloRotacao"];
            config.EixoYRolagem = (bool)jconfig["EixoYRolagem"];
            config.EixoYExibirLinhas = (bool)jconfig["EixoYExibirLinhas"];
            // The Y axis scale has an automatic flag plus a value for each end. The start value is
            // always required.
            config.EixoYInicioEscalaAutomatico = (bool)jconfig["EixoYInicioEscalaAutomatico"];
            config.EixoYInicioEscalaValor = (double)jconfig["EixoYInicioEscalaValor"];
            config.EixoYFimEscalaAutomatico = (bool)jconfig["EixoYFimEscalaAutomatico"];
            // The end value is nullable: an empty string gives null, and anything else is cast to
            // double?. For example, "" gives null and 100 gives 100.0.
            config.EixoYFimEscalaValor = !string.IsNullOrEmpty(jconfig["EixoYFimEscalaValor"].ToString()) ? (double?)jconfig["EixoYFimEscalaValor"] : null;
            config.EixoYEtiquetaFonte = new System.Windows.Media.FontFamily(jconfig["EixoYEtiquetaFonte"].ToString());
            config.EixoYEtiquetaFonteTamanho = (int)jconfig["EixoYEtiquetaFonteTamanho"];
            config.EixoYEtiquetaCor = ImagemHelper.GetBrushFromHex(jconfig["EixoYEtiquetaCor"].ToString());
            config.EixoYEtiquetaNegrito = (bool)jconfig["EixoYEtiquetaNegrito"];
            config.EixoYEtiquetaItalico = (bool)jconfig["EixoYEtiquetaItalico"];
            config.EixoYEtiquetaPrefixo = jconfig["EixoYEtiquetaPrefixo"].ToString();
            config.EixoYEtiquetaSufixo = jconfig["EixoYEtiquetaSufixo"].ToString();
            config.EixoYEtiquetaAngulo = (int)jconfig["EixoYEtiquetaAngulo"];
            config.EixoYEtiquetaDistanciaSuperior = (int)jconfig["EixoYEtiquetaDistanciaSuperior"];
            config.EixoYEtiquetaDistanciaLateral = (int)jconfig["EixoYEtiquetaDistanciaLateral"];
            // The decimal separator and prefix/suffix are kept as raw strings, so an empty string
            // stays empty, not null.
            config.EixoYEtiquetaSeparadorDecimal = jconfig["EixoYEtiquetaSeparadorDecimal"].ToString();
            config.EixoYEtiquetaCasasDecimais = (int)jconfig["EixoYEtiquetaCasasDecimais"];

            // The palette is restored as its stored string only.
            config.Paleta = jconfig["Paleta"].ToString();

            config.OperacaoMediaAtiva = (bool)jconfig["OperacaoMediaAtiva"];
            config.OperacaoMedianaAtiva = (bool)jconfig["OperacaoMedianaAtiva"];
            config.OperacaoModaAtiva = (bool)jconfig["OperacaoModaAtiva"];
            // The JSON key is "OperacaoDesvioPadraAtiva", which differs from the property name.
            // Whatever writes this object must use the same spelling.
            config.OperacaoDesvioPadraoAtiva = (bool)jconfig["OperacaoDesvioPadraAtiva"];

            // Regression settings: the type is an enum stored as an integer, and the polynomial
            // order and left/right trend line extensions are read as plain integers.
            config.OperacaoRegressaoAtiva = (bool)jconfig["OperacaoRegressaoAtiva"];
            config.TipoRegressao = (GraficoTipoRegressao)(int)jconfig["TipoRegressao"];
            config.OrdemPolinomial = (int)jconfig["OrdemPolinomial"];
            config.LinhaTendenciaExtenderEsquerda = (int)jconfig["LinhaTendenciaExtenderEsquerda"];
            config.LinhaTendenciaExtenderDireita = (int)jconfig["LinhaTendenciaExtenderDireita"];
            config.LinhaTendenciaCor = ImagemHelper.GetBrushFromHex(jconfig["LinhaTendenciaCor"].ToString());
            config.LinhaTendenciaEspessura = (int)jconfig["LinhaTendenciaEspessura"];
            // The trend line dash style is stored and restored as a plain string.
            config.LinhaTendenciaTracado = jconfig["LinhaTendenciaTracado"].ToString();

            // The filter kind and its numeric threshold are read as a pair; ValorFiltro must be
            // present even if no filter is chosen.
            config.Filtro = (GraficoFiltro)(int)jconfig["Filtro"];
            config.ValorFiltro = (double)jconfig["ValorFiltro"];

            return config;

        }

        #region Marca D'água
        /// <summary>
        /// Writes a watermark into a JObject with the keys that DesserializarMarcaDagua reads.
        /// Colors become hex strings via ImagemHelper.GetHexadecimal and positions become integers.
        /// </summary>
        public static JObject SerializarMarcaDagua(MarcaDaguaCanvas marcaDagua)
        {
            var jMarca = new JObject();
            jMarca["Texto"] = marcaDagua.Texto;
            jMarca["TextoFonte"] = marcaDagua.TextoFonte.ToString();
            jMarca["TextoTamanhoFonte"] = marcaDagua.TextoTamanhoFonte;
            jMarca["TextoNegrito"] = marcaDagua.TextoNegrito;
            jMarca["TextoItalico"] = marcaDagua.TextoItalico;
            jMarca["TextoCor"] = ImagemHelper.GetHexadecimal(marcaDagua.TextoCor);
            if (marcaDagua.Imagem != null)
            {
                // The image source is cast to BitmapImage before its bytes are taken, so any other
                // ImageSource type throws InvalidCastException. A missing source is written as an
                // empty string. Newtonsoft writes byte arrays as base64 text, and the (byte[])
                // cast on the read side converts it back.
                jMarca["Imagem"] = marcaDagua.Imagem.Source != null ? (JToken)ImagemHelper.imagemParaByteArray((BitmapImage)marcaDagua.Imagem.Source) : "";
            }
            else
            {
                // With no Image control at all, the same empty-string marker is written, so the
                // reader only needs to handle one "no image" case.
                jMarca["Imagem"] = "";
            }
            // Image width and height are written even when there is no image, because the reader
            // casts both keys unconditionally.
            jMarca["ImagemLargura"] = marcaDagua.ImagemLargura;
            jMarca["ImagemAltura"] = marcaDagua.ImagemAltura;
            jMarca["PosicaoHorizontal"] = (int)marcaDagua.PosicaoHorizontal;
            jMarca["PosicaoVertical"] = (int)marcaDagua.PosicaoVertical;
            jMarca["Opacidade"] = marcaDagua.Opacidade;
            jMarca["MargemSuperior"] = marcaDagua.MargemSuperior;
            jMarca["MargemLateral"] = marcaDagua.MargemLateral;
            return jMarca;
        }


        /// <summary>
        /// Rebuilds a watermark from the JObject written by SerializarMarcaDagua. An empty "Imagem"
        /// value gives a null Imagem. Otherwise the bytes are rebuilt into a WPF image by
        /// ImagemHelper.byteArrayParaWPFImage.
        /// </summary>
        public static MarcaDaguaCanvas DesserializarMarcaDagua(JObject jMarca)
        {
            return new MarcaDaguaCanvas
            {
                Texto = jMarca["Texto"].ToString(),
                TextoFonte = new System.Windows.Media.FontFamily(jMarca["TextoFonte"].ToString()),
                TextoTamanhoFonte = (int)jMarca["TextoTamanhoFonte"],
                TextoNegrito = (bool)jMarca["TextoNegrito"],
                TextoItalico = (bool)jMarca["TextoItalico"],
                TextoCor = ImagemHelper.GetBrushFromHex(jMarca["TextoCor"].ToString()),
                Imagem = !string.IsNullOrEmpty(jMarca["Imagem"].ToString()) ? ImagemHelper.byteArrayParaWPFImage((byte[])jMarca["Imagem"]) : null,
                ImagemLargura = (double)jMarca["ImagemLargura"],
                ImagemAltura = (double)jMarca["ImagemAltura"],
                PosicaoHorizontal = (GraficoPosicaoMarcaDaguaHorizontal)(int)jMarca["PosicaoHorizontal"],
                PosicaoVertical = (GraficoPosicaoMarcaDaguaVertical)(int)jMarca["PosicaoVertical"],
                Opacidade = (int)jMarca["Opacidade"],
                MargemSuperior = (double)jMarca["MargemSuperior"],
                MargemLateral = (double)jMarca["MargemLateral"]
            };
        }
        #endregion


        /// <summary>
        /// Serializes each entity with SerializarEntidade, in list order. An empty list gives an
        /// empty JArray.
        /// </summary>
        public static JArray SerializarGraficoEntidades(List<Entidade> listaEntidades)
        {
            var ListJmlEnt = new JArray();
            foreach (var ent in listaEntidades)
            {
                ListJmlEnt.Add(SerializarEntidade(ent));
            }
            return ListJmlEnt;
        }
        /// <summary>
        /// Same as the entity version but for links, using SerializarLigacao for each item in
        /// order.
        /// </summary>
        public static JArray SerializarGraficoLigacoes(List<Ligacao> listaLigacoes)
        {
            var ListJmlEnt = new JArray();
            foreach (var lig in listaLigacoes)
            {
                ListJmlEnt.Add(SerializarLigacao(lig));
            }
            return ListJmlEnt;
        }

        /// <summary>
        /// Builds the JSON for a workflow model. The folder structure is written into the same
        /// object first, and then the named fields are set on it.
        /// </summary>
        public static JObject SerializarWorkFlow(ModeloWorkFlow modelo)
        {
            var json = new JObject();

            //Estrutura de Pastas do Modelo
            SerializarEstruturaDePastasDoModelo(modelo, json);

            json["Nome"] = modelo.Nome;
            json["Descricao"] = modelo.Descricao;
            json["Diagrama"] = modelo.Diagrama;
            // The initial and final fields are turned into JSON string arrays by SerializarCampos,
            // keeping their order.
            json["CamposIniciais"] = SerializarCampos(modelo.CamposIniciais);
            json["CamposFinais"] = SerializarCampos(modelo.CamposFinais);
            // The workflow type is stored as an integer through Convert.ToInt32, matching how
            // enumerations are stored elsewhere in this class.
            json["Tipo"] = Convert.ToInt32(modelo.Tipo);
            json["Padrao"] = modelo.Padrao;
            json["AplicarPadrao"] = modelo.AplicarPadrao;
            json["Sequencial"] = modelo.Sequencial;

            return json;
        }
        /// <summary>
        /// Copies each string into a new JArray in list order. A null list throws when the foreach
        /// starts, and an empty list gives an empty array.
        /// </summary>
        private static JArray SerializarCampos(List<string> campos)
        {
            var json = new JArray();

            foreach (var campo in campos)
            {
                json.Add(campo);
            }

            return json;
        }
    }
}
