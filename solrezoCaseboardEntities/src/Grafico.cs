/*
 * Groups the data shapes used by the chart feature as nested classes of Grafico. They cover the
 * computed values of one chart point, the full per-chart configuration with its display defaults,
 * a canvas-wide watermark, a container for all configurations and the entities and links they draw
 * on, the chosen axis objects, and an aggregated result row. The classes carry no behaviour. Every
 * default comes from a property initializer, so a newly built ConfiguracoesGrafico already
 * describes a 400 by 300 column chart at (4, 4) using the Caseboard palette.
 */
using System.Windows.Markup;
using System.Xml.Linq;

namespace _solrezo.Caseboard.Entities
{
    [Serializable]
    public class Grafico
    {
        /// <summary>
        /// Describes one computed chart point. It holds the X label both as shown and as a double,
        /// the Y label, and four Y aggregates side by side: count, count of non-null values,
        /// calculated value and sum.
        /// </summary>
        public class ValoresGrafico
        {
            // Valores e Atributos do eixo X/Label
            public object ObjetoModeloLabel { get; set; }
            public AtributoModelo AtributoModeloLabel { get; set; }
            public object ValorLabelExibicao { get; set; }
            public double ValorLabelOriginal { get; set; }

            // Valores e Atributos do eixo Y
            public object ObjetoModeloX { get; set; }
            public AtributoModelo AtributoModeloX { get; set; }
            public object ValorYLabel { get; set; }
            
            public double ValorYContagem { get; set; }

            public double ValorYContadorNaoNulos { get; set; }

            public double ValorYCalculado { get; set; }

            public double ValorYSoma { get; set; }

            // Lista de objetos
            public object ListaObjetos { get; set; } // Objetos correspondentes aos filtros
        }



        /// <summary>
        /// Everything needed to rebuild one chart. Up to two X series and one Y axis are each given
        /// by an object model, an attribute and a grouping. Title, watermark, axis, layout, filter,
        /// statistics and sort settings follow. Guid has no initializer, so it stays null until
        /// assigned.
        /// </summary>
        public class ConfiguracoesGrafico
        {
            public string Guid { get; set; }

            /// <summary>
            /// The model slots are typed object, so any model instance fits and readers must cast.
            /// </summary>
            public object ObjetoEixoXPrimeiraSerie { get; set; }
            public AtributoModelo AtributoModeloEixoXPrimeriaSerie { get; set; }
            public GraficoAgrupamentoEixos AgrupamentoEixoXPrimeriaSerie { get; set; }

            /// <summary>
            /// No initializer assigns the second series, so all three of its fields start null or
            /// at the enum's zero value.
            /// </summary>
            public object ObjetoEixoXSegundaSerie { get; set; }
            public AtributoModelo AtributoModeloEixoXSegundaSerie { get; set; }
            public GraficoAgrupamentoEixos AgrupamentoEixoXSegundaSerie { get; set; }

            public object ObjetoEixoY { get; set; }
            public AtributoModelo AtributoModeloEixoY { get; set; }
            public GraficoAgrupamentoEixos AgrupamentoEixoY { get; set; }

            public GraficoOrdenacaoEixos Ordenacao { get; set; }

            public string Titulo { get; set; }
            /// <summary>
            /// Fonts and brushes are WPF objects created for each instance. The title defaults to
            /// Roboto, black, size 14, neither bold nor italic.
            /// </summary>
            public System.Windows.Media.FontFamily TituloFonte { get; set; } = new System.Windows.Media.FontFamily("Roboto");
            public System.Windows.Media.Brush TituloCor { get; set; } = System.Windows.Media.Brushes.Black;
            public int TituloTamanho { get; set; } = 14;
            public bool TituloNegrito { get; set; } = false;
            public bool TituloItalico { get; set; } = false;

            /// <summary>
            /// A new empty Image control is created for each configuration, even when no watermark
            /// image is used.
            /// </summary>
            public System.Windows.Controls.Image MarcaDaguaImagem { get; set; } = new System.Windows.Controls.Image();
            public string MarcaDaguaTexto { get; set; }
            public System.Windows.Media.FontFamily MarcaDaguaFonte { get; set; } = new System.Windows.Media.FontFamily("Roboto");
            public int MarcaDaguaFonteTamanho { get; set; } = 100;
            public System.Windows.Media.Brush MarcaDaguaFonteCor { get; set; } = System.Windows.Media.Brushes.Black;
            public bool MarcaDaguaNegrito { get; set; } = false;
            public bool MarcaDaguaItalico { get; set; } = false;
            public double MarcaDaguaMargemSuperior { get; set; } = 0;
            public double MarcaDaguaMargemLateral { get; set; } = 0;
            /// <summary>
            /// Opacity defaults to 50 and image zoom to 100, both as doubles.
            /// MarcaDaguaCanvas.Opacidade uses the same default of 50 but as an int.
            /// </summary>
            public double MarcaDaguaOpacidade { get; set; } = 50;
            public GraficoPosicaoMarcaDaguaVertical MarcaDaguaPosicaoVertical { get; set; } = GraficoPosicaoMarcaDaguaVertical.Centro;
            public GraficoPosicaoMarcaDaguaHorizontal MarcaDaguaPosicaoHorizontal { get; set; } = GraficoPosicaoMarcaDaguaHorizontal.Centro;
            public double MarcaDaguaImageZoom { get; set; } = 100;


            public bool EixoXVisivel { get; set; } = true;
            public string EixoXCategoria { get; set; }
            public System.Windows.Media.FontFamily EixoXCategoriaFonte { get; set; } = new System.Windows.Media.FontFamily("Roboto");
            public int EixoXCategoriaTamanho { get; set; } = 12;
            public System.Windows.Media.Brush EixoXCategoriaCor { get; set; } = System.Windows.Media.Brushes.Black;
            public bool EixoXCategoriaNegrito { get; set; } = false;
            public bool EixoXCategoriaItalico { get; set; } = false;
            public int EixoXRotuloExtensao { get; set; } = 0;
            public bool EixoXRotuloInvertido { get; set; } = false;
            public GraficoPosicaoVertical EixoXRotuloPosicao { get; set; } = GraficoPosicaoVertical.AbaixoExterno; // Interno ou Externo
            public bool EixoXRolagem { get; set; } = false;
            public bool EixoXExibirLinhas { get; set; } = true;
            public int EixoXRotuloRotacao { get; set; } = 0;

            public bool EixoYVisivel { get; set; } = true;
            public string EixoYCategoria { get; set; }
            public System.Windows.Media.FontFamily EixoYCategoriaFonte { get; set; } = new System.Windows.Media.FontFamily("Roboto");
            public int EixoYCategoriaTamanho { get; set; } = 12;
            public System.Windows.Media.Brush EixoYCategoriaCor { get; set; } = System.Windows.Media.Brushes.Black;
            public bool EixoYCategoriaNegrito { get; set; } = false;
            public bool EixoYCategoriaItalico { get; set; } = false;
            public int EixoYRotuloExtensao { get; set; } = 0;
            public bool EixoYRotuloInvertido { get; set; } = false;
            /// <summary>
            /// Unlike EixoXRotuloPosicao, this has no initializer, so the Y label position starts
            /// at the enum's zero value.
            /// </summary>
            public GraficoPosicaoHorizontal EixoYRotuloPosicao { get; set; }
            public int EixoYRotuloRotacao { get; set; } = 0;

            public bool EixoYRolagem { get; set; } = false;

            public bool EixoYExibirLinhas { get; set; } = true;
            public bool EixoYInicioEscalaAutomatico { get; set; } = true;
            /// <summary>
            /// The start of the scale is a plain double that defaults to 0, while the end is
            /// nullable, so an unset end is null rather than 0.
            /// </summary>
            public double EixoYInicioEscalaValor { get; set; }
            public bool EixoYFimEscalaAutomatico { get; set; } = true;
            public double? EixoYFimEscalaValor { get; set; }
            public System.Windows.Media.FontFamily EixoYEtiquetaFonte { get; set; } = new System.Windows.Media.FontFamily("Roboto");
            public int EixoYEtiquetaFonteTamanho { get; set; } = 12;
            public System.Windows.Media.Brush EixoYEtiquetaCor { get; set; } = System.Windows.Media.Brushes.Black;
            public bool EixoYEtiquetaNegrito { get; set; } = false;
            public bool EixoYEtiquetaItalico { get; set; } = false;
            public string EixoYEtiquetaPrefixo { get; set; }
            public string EixoYEtiquetaSufixo { get; set; }
            public int EixoYEtiquetaAngulo { get; set; } = 0;
            public int EixoYEtiquetaDistanciaSuperior { get; set; }
            public int EixoYEtiquetaDistanciaLateral { get; set; } = 0;

            /// <summary>
            /// Despite the name, this holds a whole pattern text rather than a single separator
            /// character.
            /// </summary>
            public string EixoYEtiquetaSeparadorDecimal { get; set; } = "##.###,##";


            /// <summary>
            /// Starts as an empty list, so entries can be added without a null check.
            /// </summary>
            public List<string> FiltrosRemocao { get; set; } = new List<string>();

            public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.Colunas;
            public double PosicaoX { get; set; } = 4;
            public double PosicaoY { get; set; } = 4;
            public double Altura { get; set; } = 300;
            public double Largura { get; set; } = 400;
            public string Paleta { get; set; } = "Caseboard";
            public int EixoYEtiquetaCasasDecimais { get; set; } = 0;

            /// <summary>
            /// Has no initializer, so the legend position starts at the enum's zero value.
            /// </summary>
            public GraficoPosicaoLegenda PosicaoLegenda { get; set; }

            /// <summary>
            /// SemFiltro means no filter is applied; ValorFiltro only has meaning with another filter.
            /// </summary>
            public GraficoFiltro Filtro { get; set; } = GraficoFiltro.SemFiltro;
            public double ValorFiltro { get; set; } = 0;

            /// <summary>
            /// Each statistical overlay has its own flag, all off by default, so several can be on
            /// at once.
            /// </summary>
            public bool OperacaoMediaAtiva { get; set; } = false;
            public bool OperacaoMedianaAtiva { get; set; } = false;
            public bool OperacaoModaAtiva { get; set; } = false;
            public bool OperacaoDesvioPadraoAtiva { get; set; } = false;
            public bool OperacaoRegressaoAtiva { get; set; } = false;
            /// <summary>
            /// TipoRegressao has no default, while OrdemPolinomial defaults to 2.
            /// </summary>
            public GraficoTipoRegressao TipoRegressao { get; set; }
            public int OrdemPolinomial { get; set; } = 2;
            public System.Windows.Media.Brush LinhaTendenciaCor { get; set; } = System.Windows.Media.Brushes.Orange;
            public int LinhaTendenciaEspessura { get; set; } = 2;
            /// <summary>
            /// The trend-line dash pattern is kept as text, not as a WPF DashStyle.
            /// </summary>
            public string LinhaTendenciaTracado { get; set; } = "1,0";
            public int LinhaTendenciaExtenderEsquerda { get; set; } = 0;
            public int LinhaTendenciaExtenderDireita { get; set; } = 0;


            // ORDENAÇÃO
            public string EixoOrdenacao { get; set; } = "X"; // X ou Y
        }

        /// <summary>
        /// One instance lives in GraficoConfiguracoesGerais next to every chart configuration,
        /// separate from each chart's own MarcaDagua fields. Texto starts as an empty string rather
        /// than null, and image width and height start at 0.
        /// </summary>
        public class MarcaDaguaCanvas
        {
            public string Texto { get; set; } = String.Empty;
            public System.Windows.Media.FontFamily TextoFonte { get; set; } = new System.Windows.Media.FontFamily("Roboto");
            public int TextoTamanhoFonte { get; set; } = 100;
            public System.Windows.Media.Brush TextoCor { get; set; } = System.Windows.Media.Brushes.Black;
            public bool TextoNegrito { get; set; } = false;
            public bool TextoItalico { get; set; } = false;

            public System.Windows.Controls.Image Imagem { get; set; } = new System.Windows.Controls.Image();
            public double ImagemLargura { get; set; }
            public double ImagemAltura { get; set; }
            public double MargemSuperior { get; set; }
            public double MargemLateral { get; set; }

            public GraficoPosicaoMarcaDaguaHorizontal PosicaoHorizontal { get; set; } = GraficoPosicaoMarcaDaguaHorizontal.Centro;
            public GraficoPosicaoMarcaDaguaVertical PosicaoVertical { get; set; } = GraficoPosicaoMarcaDaguaVertical.Centro;
            public int Opacidade { get; set; } = 50;
        }

        /// <summary>
        /// Top-level container for the chart feature. Its watermark and its lists of
        /// configurations, entities and links all start non-null, so they can be filled without
        /// checks.
        /// </summary>
        public class GraficoConfiguracoesGerais
        {
            public Grafico.MarcaDaguaCanvas MarcaDagua { get; set; } = new Grafico.MarcaDaguaCanvas();
            public List<Grafico.ConfiguracoesGrafico> ListaConfiguracoes { get; set; } = new List<Grafico.ConfiguracoesGrafico>();
            public List<Entidade> ListaEntidades { get; set; } = new List<Entidade>();
            public List<Ligacao> ListaLigacoes { get; set; } = new List<Ligacao>();

        }
        /// <summary>
        /// Records the three axis choices and the chart type. It mirrors the six axis fields of
        /// ConfiguracoesGrafico but leaves out the grouping fields.
        /// </summary>
        public class GraficoObjetos
        {
            public object ObjetoModeloEixoXPrimeiraSerie { get; set; }
            public AtributoModelo AtributoModeloEixoXPrimeiraSerie { get; set; }

            public object ObjetoModeloEixoXSegundaSerie { get; set; }
            public AtributoModelo AtributoModeloEixoXSegundaSerie { get; set; }

            public object ObjetoModeloEixoY { get; set; }
            public AtributoModelo AtributoModeloEixoY { get; set; }

            public TiposGraficos TipoGrafico { get; set; }
        }
        /// <summary>
        /// One aggregated result. AgrupamentoTipo is a TipoDeDado, whereas SelecaoTipo is typed
        /// object. Cotagem is a decimal.
        /// </summary>
        public class GraficoResultados
        {
            public object Agrupamento { get; set; }
            public TipoDeDado AgrupamentoTipo { get; set; }

            public object Selecao { get; set; }
            public object SelecaoTipo { get; set; }

            public decimal Cotagem { get; set; }
        }
    }
}
