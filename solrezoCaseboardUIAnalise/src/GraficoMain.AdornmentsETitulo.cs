/*
 * Builds the label decorations and the header text for each SfChart in this window, reading every
 * setting from the ConfiguracoesGrafico object held in the chart's Tag. GetAdornmentInfo turns the
 * configured chart type into a new ChartAdornmentInfo. CriarHeaderGrafico puts a styled TextBlock
 * in the chart header. When no title is configured, it builds one from the X-axis series
 * descriptions and stores it back in the configuration. The description helpers format "attribute
 * (object)" pairs and return an empty string if any exception occurs. Callers must put a
 * ConfiguracoesGrafico in Tag before calling either method.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : Syncfusion.Windows.Shared.ChromelessWindow
    {

        #region GetAdornmentInfo - Obtem os dados pertinentes ao label do grafico, por ser enviado no constructor para não causar mais lentidão e chamar muitos bindings
        /// <summary>
        /// Obtem os dados pertinentes ao label do grafico, por ser enviado no constructor para não causar mais lentidão e chamar muitos bindings
        /// </summary>
        private ChartAdornmentInfo GetAdornmentInfo(SfChart graficio)
        {
            // The direct cast throws InvalidCastException if Tag holds another type. A null Tag
            // gives a null config, so reading TipoGrafico then throws NullReferenceException.
            ConfiguracoesGrafico config = (ConfiguracoesGrafico)(graficio).Tag;
            TiposGraficos tipo = config.TipoGrafico;

            // A fresh instance is made on every call, so each chart gets its own adornment object.
            // A chart type with no matching case gets it back with no properties set.
            ChartAdornmentInfo adornmentInfo = new ChartAdornmentInfo();

            switch (tipo)
            {
                // Column charts draw labels at the top of each segment, centred on the label
                // position, and show no marker symbol.
                case TiposGraficos.GraficoColunaSimples:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.Top;
                    adornmentInfo.LabelPosition = AdornmentsLabelPosition.Center;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    // FindResource searches from grdGraficos up through the resource tree and
                    // throws if the "AdornmentInfo" key is missing. The as cast gives null if the
                    // resource is not a DataTemplate.
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;
                    // A number format is set only when a Y-axis object is configured; otherwise
                    // the chart's own formatting applies. With "#,##.00", 1234.5 shows as
                    // "1,234.50" and 0.5 as ".50", because the # placeholders drop a zero integer
                    // part. Separators follow the current culture.
                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }

                    break;
                // Grouped columns use exactly the same label settings as simple columns.
                case TiposGraficos.GraficoColunaAgrupada:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.Top;
                    adornmentInfo.LabelPosition = AdornmentsLabelPosition.Center;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;
                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }

                    break;
                // A simple line marks each point with a 10 by 10 ellipse, with a black outline and
                // dark gray fill, and places labels at top and bottom.
                case TiposGraficos.GraficoLinhaSimples:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.Symbol = ChartSymbol.Ellipse;
                    adornmentInfo.SymbolStroke = new SolidColorBrush(Colors.Black);
                    adornmentInfo.SymbolInterior = new SolidColorBrush(Colors.DarkGray);
                    adornmentInfo.SymbolHeight = 10;
                    adornmentInfo.SymbolWidth = 10;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }


                    break;
                // Multiple lines show no marker. Instead, each label sits on an 80-unit connector
                // line.
                case TiposGraficos.GraficoLinhaMultipla:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ConnectorHeight = 80;
                    adornmentInfo.ShowConnectorLine = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        // "0.00" has no group separator and always keeps the integer digit, so
                        // 1234.5 shows as "1234.50" and 0.5 as "0.50". This differs from the
                        // "#,##.00" used by most other types.
                        adornmentInfo.SegmentLabelFormat = "0.00";
                    }


                    break;
                // Multiple areas use the same connector layout as multiple lines, but with the
                // grouped "#,##.00" format.
                case TiposGraficos.GraficoAreaMultipla:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ConnectorHeight = 80;
                    adornmentInfo.ShowConnectorLine = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }


                    break;
                // ShowMarker is on but Symbol and its size are not set here, so the marker takes
                // ChartAdornmentInfo's own default look.
                case TiposGraficos.GraficoAreaSimples:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }


                    break;
                // Horizontal bars get the same settings as simple areas: top-and-bottom labels and
                // markers with no explicit symbol.
                case TiposGraficos.GraficoBarraHorizontalSimples:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }


                    break;
                // A simple pie uses a smaller 8 by 8 ellipse marker and the "0.00" format, with no
                // group separator.
                case TiposGraficos.GraficoPizzaSimples:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.Symbol = ChartSymbol.Ellipse;
                    adornmentInfo.SymbolStroke = new SolidColorBrush(Colors.Black);
                    adornmentInfo.SymbolInterior = new SolidColorBrush(Colors.DarkGray);
                    adornmentInfo.SymbolHeight = 8;
                    adornmentInfo.SymbolWidth = 8;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "0.00";
                    }


                    break;
                // Multiple pies show markers without an explicit symbol and use "#,##.00".
                case TiposGraficos.GraficoPizzaMultipla:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }


                    break;
                // From here to the last case, every bubble variant gets identical settings. These
                // are top-and-bottom labels, default markers and "#,##.00" when a Y object exists,
                // so any change meant for all of them must be repeated in each case.
                case TiposGraficos.GraficoBolhaPorColuna:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }


                    break;
                case TiposGraficos.GraficoBolhaPorLinha:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }


                    break;
                case TiposGraficos.GraficoBolhaPorArea:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }


                    break;
                case TiposGraficos.GraficoBolhaPorBarraHorizontal:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }

                    break;
                case TiposGraficos.GraficoBolhaPorColunaLinhaDuploEixo:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }

                    break;
                case TiposGraficos.GraficoBolhaPorColunaAreaDuploEixo:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }

                    break;
                case TiposGraficos.GraficoBolhaPorLinhaAreaDuploEixo:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }

                    break;
                case TiposGraficos.GraficoBolhaPorLinhaLinhaDuploEixo:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }

                    break;
                case TiposGraficos.GraficoBolhaPorLinhaColunaDuploEixo:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }

                    break;
                case TiposGraficos.GraficoBolhaPorLinhaAreaDuploEixoCombinado:
                    adornmentInfo.AdornmentsPosition = AdornmentsPosition.TopAndBottom;
                    adornmentInfo.HorizontalAlignment = HorizontalAlignment.Center;
                    adornmentInfo.VerticalAlignment = VerticalAlignment.Top;
                    adornmentInfo.ShowLabel = true;
                    adornmentInfo.ShowMarker = true;
                    adornmentInfo.LabelTemplate = grdGraficos.FindResource("AdornmentInfo") as DataTemplate;

                    if (config.ObjetoEixoY != null)
                    {
                        adornmentInfo.SegmentLabelFormat = "#,##.00";
                    }

                    break;
                // Chart types not listed above fall through and return the unconfigured instance
                // created before the switch.
                default:
                    break;
            }

            return adornmentInfo;
        }
        #endregion
        #region CriarMarcadorGrafico - insre os labels na inincialização do gráfico
        /// <summary>
        /// Sets the chart header from the configuration. A non-empty Titulo is used as is.
        /// Otherwise the title joins the first and second X-series descriptions with " X ", so
        /// "Valor (Pedido)" and "Data (Cliente)" become "Valor (Pedido) X Data (Cliente)".
        /// </summary>
        private void CriarHeaderGrafico(SfChart grafico)
        {
            var config = (ConfiguracoesGrafico)(grafico).Tag;

            string labelStr = string.Empty;

            if (string.IsNullOrEmpty(config.Titulo))
            {

                // Each series description is added only when that series' model object exists. The
                // helpers repeat this check themselves.
                if (config.ObjetoEixoXPrimeiraSerie != null)
                {
                    labelStr = GetDescricaoAtributoObjetoModeloXa(config);
                }
                if (config.ObjetoEixoXSegundaSerie != null)
                {
                    labelStr = labelStr + " X " + GetDescricaoAtributoObjetoModeloXb(config);
                }

                // The derived title is written back into the configuration, so later calls take
                // the else branch and reuse it. If both X objects are null, an empty string is
                // stored, and the next call derives the title again.
                config.Titulo = labelStr;
            }
            else
            {
                labelStr = config.Titulo;
            }



            // Each call replaces Header with a new TextBlock. Size, italic, bold and colour come
            // from the Titulo settings, while the font family comes from the X-axis category font
            // setting.
            grafico.Header = new TextBlock()
            {
                Text = labelStr,
                FontSize = config.TituloTamanho,
                FontFamily = config.EixoXCategoriaFonte,
                FontStyle = (config.TituloItalico ? FontStyles.Italic : FontStyles.Normal),
                FontWeight = (config.TituloNegrito ? FontWeights.Bold : FontWeights.Normal),
                Foreground = config.TituloCor
            };



        }

        /// <summary>
        /// Returns "attribute (object)" for the first X series. The object's display name comes
        /// from EntidadeModelo, or otherwise from LigacaoModelo. A null attribute, or an object of
        /// neither type, throws inside the try block, and the catch turns this into an empty
        /// string.
        /// </summary>
        private string GetDescricaoAtributoObjetoModeloXa(ConfiguracoesGrafico config)
        {
            try
            {
                // This check means a direct call with no first-series object returns an empty
                // string instead of reaching the format.
                if (config.ObjetoEixoXPrimeiraSerie != null)
                {

                    // If ObjetoEixoXPrimeiraSerie is neither model type, the LigacaoModelo cast
                    // gives null and the NomeExibicao read throws, which the catch below handles.
                    return string.Format("{0} ({1})", config.AtributoModeloEixoXPrimeriaSerie.NomeExibicao,
                        (config.ObjetoEixoXPrimeiraSerie is EntidadeModelo ? (config.ObjetoEixoXPrimeiraSerie as EntidadeModelo).NomeExibicao : (config.ObjetoEixoXPrimeiraSerie as LigacaoModelo).NomeExibicao));
                }
                return string.Empty;
            }
            catch (Exception)
            {

                // Any failure gives an empty string, so the header shows no text for this series
                // rather than raising an exception.
                return string.Empty;
            }

        }

        /// <summary>
        /// Does the same for the second X series, using AtributoModeloEixoXSegundaSerie and
        /// ObjetoEixoXSegundaSerie. It returns an empty string when there is no second-series
        /// object or when any lookup fails.
        /// </summary>
        private string GetDescricaoAtributoObjetoModeloXb(ConfiguracoesGrafico config)
        {
            try
            {
                string retorno = string.Empty;

                if (config.ObjetoEixoXSegundaSerie != null)
                {
                    // The object name is resolved before formatting, so a null or unexpected
                    // second-series object fails here and goes to the catch.
                    string nomeObjetoModelo = (config.ObjetoEixoXSegundaSerie is EntidadeModelo ? (config.ObjetoEixoXSegundaSerie as EntidadeModelo).NomeExibicao : (config.ObjetoEixoXSegundaSerie as LigacaoModelo).NomeExibicao);

                    retorno = string.Format("{0} ({1})", config.AtributoModeloEixoXSegundaSerie.NomeExibicao, nomeObjetoModelo);
                }
                return retorno;
            }
            catch (Exception)
            {

                // As with the first series, any exception gives an empty description rather than
                // propagating to CriarHeaderGrafico.
                return string.Empty;
            }

        }

        /// <summary>
        /// Builds the Y-axis description. It starts with the localized grouping label and appends "
        /// - attribute (object)" when a Y attribute is configured. For a grouping label L, this
        /// gives "L - Valor (Pedido)".
        /// </summary>
        private string GetDescricaoAtributoObjetoModeloY(ConfiguracoesGrafico config)
        {
            try
            {
                // ToString gives the enum member's name, which Lang.Label receives as its key for
                // the localized text.
                string retorno = Lang.Label(config.AgrupamentoEixoY.ToString());
                // The condition tests AtributoModeloEixoY, but the next line reads ObjetoEixoY. If
                // that object is null, the cast gives null and the exception discards the grouping
                // label too, so the method returns an empty string.
                if (config.AtributoModeloEixoY != null)
                {
                    string nomeObjetoModelo = (config.ObjetoEixoY is EntidadeModelo ? (config.ObjetoEixoY as EntidadeModelo).NomeExibicao : (config.ObjetoEixoY as LigacaoModelo).NomeExibicao);

                    // The += keeps the grouping label as a prefix, so the attribute text is only
                    // ever added after it.
                    retorno += string.Format(" - {0} ({1})", config.AtributoModeloEixoY.NomeExibicao, nomeObjetoModelo);
                }
                return retorno;
            }
            catch (Exception)
            {

                // Any exception, including one from Lang.Label, gives an empty string instead of a
                // partial description.
                return string.Empty;
            }

        }


        #endregion
    }
}
