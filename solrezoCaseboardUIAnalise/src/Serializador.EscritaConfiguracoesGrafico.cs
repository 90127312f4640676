/*
 * Turns chart configuration objects into Newtonsoft JSON. SerializarGraficoConfig builds one
 * JObject per configuration. It writes enums as integers, colors as hex text from
 * ImagemHelper.GetHexadecimal and fonts as their ToString text. Model objects are written by name,
 * alongside a separate key that tags them as EntidadeModelo or LigacaoModelo.
 * SerializarGraficoConfiguracoes walks the list held by a GraficoConfiguracoesGerais, passes each
 * non-null entry to SerializarGraficoConfig and gathers the results into a JArray. Nothing is
 * shared between calls; every call builds fresh JSON tokens.
 */
using System;
using System.Windows.Media.Imaging;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.UTILS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static _solrezo.Caseboard.Entities.Grafico;

namespace _solrezo.Caseboard.UI.Analise
{
	public static partial class Serializador
	{

		//-------------------------------------------------------------------------
		//Serialização dos Componentes de Geração de Gráficos
		//-------------------------------------------------------------------------
		public static JObject SerializarGraficoConfig(ConfiguracoesGrafico config)
		{
			// A null config gives back this empty JObject instead of null, so callers always
			// receive an object.
			JObject config_json = new JObject();

			if (config != null)
			{
				config_json["Guid"] = config.Guid;
				// Enums are stored as their integer values, so renumbering an enum's members
				// changes what already-written numbers mean.
				config_json["TipoGrafico"] = (int)config.TipoGrafico;

				config_json["PosicaoX"] = config.PosicaoX;
				config_json["PosicaoY"] = config.PosicaoY;

				config_json["Altura"] = config.Altura;
				config_json["Largura"] = config.Largura;

				config_json["PosicaoLegenda"] = (int)config.PosicaoLegenda;

				config_json["Ordenacao"] = (int)config.Ordenacao;
				config_json["EixoOrdenacao"] = config.EixoOrdenacao;

				//eixo X primeira série
				config_json["ObjetoEixoXPrimeiraSerieTipo"] = (config.ObjetoEixoXPrimeiraSerie is EntidadeModelo) ? "EntidadeModelo" : "LigacaoModelo";
				// The first series is not null-checked. A null object fails the EntidadeModelo
				// test, so the LigacaoModelo cast is used and reading Nome throws. An object of
				// any other type makes the cast throw.
				config_json["ObjetoEixoXPrimeiraSerie"] = (config.ObjetoEixoXPrimeiraSerie is EntidadeModelo) ? ((EntidadeModelo)config.ObjetoEixoXPrimeiraSerie).Nome : ((LigacaoModelo)config.ObjetoEixoXPrimeiraSerie).Nome;

				// AtributoModeloEixoXPrimeriaSerie must be non-null here. Keys are plain strings,
				// so renaming one has to be matched wherever this JSON is read.
				config_json["AtributoModeloEixoXPrimeriaSerie"] = config.AtributoModeloEixoXPrimeriaSerie.Nome;
				config_json["AgrupamentoEixoXPrimeriaSerie"] = (int)config.AgrupamentoEixoXPrimeriaSerie;

				//eixo X segunda série
				if (config.ObjetoEixoXSegundaSerie != null)
				{
					config_json["ObjetoEixoXSegundaSerieTipo"] = (config.ObjetoEixoXSegundaSerie is EntidadeModelo) ? "EntidadeModelo" : "LigacaoModelo";
					config_json["ObjetoEixoXSegundaSerie"] = (config.ObjetoEixoXSegundaSerie is EntidadeModelo) ? ((EntidadeModelo)config.ObjetoEixoXSegundaSerie).Nome : ((LigacaoModelo)config.ObjetoEixoXSegundaSerie).Nome;

					config_json["AtributoModeloEixoXSegundaSerie"] = config.AtributoModeloEixoXSegundaSerie.Nome;
					// The second-series ordering key takes its value from the general Ordenacao
					// property.
					config_json["OrdenacaoEixoXSegundaSerie"] = (int)config.Ordenacao;
					config_json["AgrupamentoEixoXSegundaSerie"] = (int)config.AgrupamentoEixoXSegundaSerie;
				}
				else
				{
					// Without a second series the same five keys are still written, as JSON nulls
					// and zeros, so the object keeps the same key set either way.
					config_json["ObjetoEixoXSegundaSerieTipo"] = null;
					config_json["ObjetoEixoXSegundaSerie"] = null;
					config_json["AtributoModeloEixoXSegundaSerie"] = null;
					config_json["OrdenacaoEixoXSegundaSerie"] = 0;
					config_json["AgrupamentoEixoXSegundaSerie"] = 0;
				}

				//eixo y
				if (config.ObjetoEixoY != null)
				{
					// The Y axis follows the second-series pattern: a type tag, the object's Nome
					// and the attribute's Nome. The attribute must be non-null whenever
					// ObjetoEixoY is set.
					config_json["ObjetoEixoYTipo"] = (config.ObjetoEixoY is EntidadeModelo) ? "EntidadeModelo" : "LigacaoModelo";
					config_json["ObjetoEixoY"] = (config.ObjetoEixoY is EntidadeModelo) ? ((EntidadeModelo)config.ObjetoEixoY).Nome : ((LigacaoModelo)config.ObjetoEixoY).Nome;

					config_json["AtributoModeloEixoY"] = config.AtributoModeloEixoY.Nome;
					config_json["AgrupamentoEixoY"] = (int)config.AgrupamentoEixoY;
				}
				else
				{
					// An unset Y axis still writes its four keys, as null, null, null and 0.
					config_json["ObjetoEixoYTipo"] = null;
					config_json["ObjetoEixoY"] = null;
					config_json["AtributoModeloEixoY"] = null;
					config_json["AgrupamentoEixoY"] = 0;
				}

				//parametros visuais do gráfico
				config_json["Titulo"] = config.Titulo;
				// Fonts are stored as whatever text their ToString returns, not as structured
				// fields.
				config_json["TituloFonte"] = config.TituloFonte.ToString();
				// Colors become hex text through ImagemHelper.GetHexadecimal rather than numeric
				// channels.
				config_json["TituloCor"] = ImagemHelper.GetHexadecimal(config.TituloCor);
				config_json["TituloTamanho"] = config.TituloTamanho;
				config_json["TituloNegrito"] = config.TituloNegrito;
				config_json["TituloItalico"] = config.TituloItalico;

				// MarcaDaguaImagem must be non-null. If its Source is null the path is written as
				// null. A Source that is not a BitmapImage makes the cast throw, and only the
				// local path of its UriSource is kept.
				config_json["MarcaDaguaImagemPath"] = ((BitmapImage)config.MarcaDaguaImagem.Source) != null ? ((BitmapImage)config.MarcaDaguaImagem.Source).UriSource.LocalPath : null;
				config_json["MarcaDaguaTexto"] = config.MarcaDaguaTexto;
				config_json["MarcaDaguaFonte"] = config.MarcaDaguaFonte.ToString();
				config_json["MarcaDaguaFonteTamanho"] = config.MarcaDaguaFonteTamanho;
				config_json["MarcaDaguaFonteCor"] = ImagemHelper.GetHexadecimal(config.MarcaDaguaFonteCor);
				config_json["MarcaDaguaNegrito"] = config.MarcaDaguaNegrito;
				config_json["MarcaDaguaItalico"] = config.MarcaDaguaItalico;
				config_json["MarcaDaguaOpacidade"] = config.MarcaDaguaOpacidade;
				// Both watermark positions are enums written as integers, like the other enum
				// fields.
				config_json["MarcaDaguaPosicaoVertical"] = (int)config.MarcaDaguaPosicaoVertical;
				config_json["MarcaDaguaPosicaoHorizontal"] = (int)config.MarcaDaguaPosicaoHorizontal;
				config_json["MarcaDaguaImageZoom"] = config.MarcaDaguaImageZoom;
				config_json["MarcaDaguaMargemSuperior"] = config.MarcaDaguaMargemSuperior;
				config_json["MarcaDaguaMargemLateral"] = config.MarcaDaguaMargemLateral;

				//configuração Eixo 1 (eixo das categorias, eixo X em gráficos de barra vertical)
				//propriedades do eixoX
				config_json["EixoXCategoria"] = config.EixoXCategoria;
				// Axis 1 settings, covering visibility, label font, color and style, rotation,
				// scrolling and grid lines, are copied field by field with no checks.
				config_json["EixoXVisivel"] = config.EixoXVisivel;
				config_json["EixoXCategoriaFonte"] = config.EixoXCategoriaFonte.ToString();
				config_json["EixoXCategoriaTamanho"] = config.EixoXCategoriaTamanho;
				config_json["EixoXRotuloExtensao"] = config.EixoXRotuloExtensao;
				config_json["EixoXCategoriaCor"] = ImagemHelper.GetHexadecimal(config.EixoXCategoriaCor);
				config_json["EixoXCategoriaNegrito"] = config.EixoXCategoriaNegrito;
				config_json["EixoXCategoriaItalico"] = config.EixoXCategoriaItalico;
				config_json["EixoXRotuloInvertido"] = config.EixoXRotuloInvertido;
				config_json["EixoXRolagem"] = config.EixoXRolagem;
				config_json["EixoXRotuloPosicao"] = (int)config.EixoXRotuloPosicao;
				config_json["EixoXRotuloRotacao"] = config.EixoXRotuloRotacao;
				config_json["EixoXExibirLinhas"] = config.EixoXExibirLinhas;

				//configuração Eixo 2 (eixo Y em gráficos de barra vertical)
				//propriedades do eixoY
				config_json["EixoYCategoria"] = config.EixoYCategoria;
				config_json["EixoYVisivel"] = config.EixoYVisivel;
				// Axis 2 fonts and colors follow the same text and hex conversions used for the
				// title.
				config_json["EixoYCategoriaFonte"] = config.EixoYCategoriaFonte.ToString();
				config_json["EixoYCategoriaTamanho"] = config.EixoYCategoriaTamanho;
				config_json["EixoYCategoriaCor"] = ImagemHelper.GetHexadecimal(config.EixoYCategoriaCor);
				config_json["EixoYCategoriaNegrito"] = config.EixoYCategoriaNegrito;
				config_json["EixoYCategoriaItalico"] = config.EixoYCategoriaItalico;
				config_json["EixoYRotuloExtensao"] = config.EixoYRotuloExtensao;
				config_json["EixoYRotuloInvertido"] = config.EixoYRotuloInvertido;
				config_json["EixoYRotuloPosicao"] = (int)config.EixoYRotuloPosicao;
				config_json["EixoYRotuloRotacao"] = config.EixoYRotuloRotacao;
				config_json["EixoYRolagem"] = config.EixoYRolagem;
				config_json["EixoYExibirLinhas"] = config.EixoYExibirLinhas;
				// The automatic-scale flags and the manual start and end values are both stored,
				// whatever the flags hold.
				config_json["EixoYInicioEscalaAutomatico"] = config.EixoYInicioEscalaAutomatico;
				config_json["EixoYInicioEscalaValor"] = config.EixoYInicioEscalaValor;
				config_json["EixoYFimEscalaAutomatico"] = config.EixoYFimEscalaAutomatico;
				config_json["EixoYFimEscalaValor"] = config.EixoYFimEscalaValor;
				config_json["EixoYEtiquetaFonte"] = config.EixoYEtiquetaFonte.ToString();
				config_json["EixoYEtiquetaFonteTamanho"] = config.EixoYEtiquetaFonteTamanho;
				config_json["EixoYEtiquetaCor"] = ImagemHelper.GetHexadecimal(config.EixoYEtiquetaCor);
				config_json["EixoYEtiquetaNegrito"] = config.EixoYEtiquetaNegrito;
				config_json["EixoYEtiquetaItalico"] = config.EixoYEtiquetaItalico;
				config_json["EixoYEtiquetaPrefixo"] = config.EixoYEtiquetaPrefixo;
				config_json["EixoYEtiquetaSufixo"] = config.EixoYEtiquetaSufixo;
				config_json["EixoYEtiquetaAngulo"] = config.EixoYEtiquetaAngulo;
				config_json["EixoYEtiquetaDistanciaSuperior"] = config.EixoYEtiquetaDistanciaSuperior;
				config_json["EixoYEtiquetaDistanciaLateral"] = config.EixoYEtiquetaDistanciaLateral;
				config_json["EixoYEtiquetaSeparadorDecimal"] = config.EixoYEtiquetaSeparadorDecimal;
				// The decimal separator and decimal-place count are copied exactly as held on the
				// config, with no formatting applied.
				config_json["EixoYEtiquetaCasasDecimais"] = config.EixoYEtiquetaCasasDecimais;

				//parametros visuais
				config_json["Paleta"] = config.Paleta;

				//operações estatísticas
				config_json["OperacaoMediaAtiva"] = config.OperacaoMediaAtiva;
				config_json["OperacaoMedianaAtiva"] = config.OperacaoMedianaAtiva;
				config_json["OperacaoModaAtiva"] = config.OperacaoModaAtiva;
				// The JSON key is spelled OperacaoDesvioPadraAtiva, unlike the property
				// OperacaoDesvioPadraoAtiva. The key string is what appears in the output.
				config_json["OperacaoDesvioPadraAtiva"] = config.OperacaoDesvioPadraoAtiva;
				config_json["OperacaoRegressaoAtiva"] = config.OperacaoRegressaoAtiva;

				// The regression type is stored as an integer. The polynomial order and the
				// trend-line settings are stored as they are, whether or not regression is active.
				config_json["TipoRegressao"] = (int)config.TipoRegressao;
				config_json["OrdemPolinomial"] = config.OrdemPolinomial;
				config_json["LinhaTendenciaExtenderEsquerda"] = config.LinhaTendenciaExtenderEsquerda;
				config_json["LinhaTendenciaExtenderDireita"] = config.LinhaTendenciaExtenderDireita;
				config_json["LinhaTendenciaCor"] = ImagemHelper.GetHexadecimal(config.LinhaTendenciaCor);
				config_json["LinhaTendenciaEspessura"] = config.LinhaTendenciaEspessura;
				config_json["LinhaTendenciaTracado"] = config.LinhaTendenciaTracado;

				//filtro geral do grafico
				config_json["Filtro"] = (int)config.Filtro;
				// The filter kind is an enum integer, and its value is copied unchanged beside it.
				config_json["ValorFiltro"] = config.ValorFiltro;
			}

			// The same object is returned whether it was filled or left empty.
			return config_json;
		}

		/// <summary>
		/// Produces one JSON object per non-null configuration, in list order. Null entries are
		/// skipped, so the array can be shorter than ListaConfiguracoes. For example, a list of
		/// three with one null gives two objects. Both grafico and its list must be non-null, and
		/// an empty list gives an empty array.
		/// </summary>
		public static JArray SerializarGraficoConfiguracoes(GraficoConfiguracoesGerais grafico)
		{
			var ret = new JArray();
			foreach (var config in grafico.ListaConfiguracoes)
			{
				if (config != null)
				{
					// The null check here means SerializarGraficoConfig never sees null from this
					// loop, so no empty objects enter the array.
					ret.Add(SerializarGraficoConfig(config));
				}
			}
			return ret;
		}
	}
}
