/*
 * Adds, removes and reloads regression trend lines for the window's charts, and builds label
 * settings for statistic adornments. Each chart's Tag holds a ConfiguracoesGrafico that these
 * methods share. CalculaRegressao builds one trendline from that object's fields and puts it on
 * every series. RemoverRegressao clears the trendlines and turns the regression flag off.
 * CarregaInformacoesDropDowButton copies the same fields back into the regression dropdown, but
 * only while that flag is on. Every series is cast to the single series class that matches
 * TipoGrafico, so all series on a chart must be of that class.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Turns regression off for one chart by clearing the flag and emptying Trendlines on each
        /// series. The Tag must hold a ConfiguracoesGrafico, or the cast below throws. For a chart
        /// type with no case here, only the flag changes.
        /// </summary>
        private void RemoverRegressao(SfChart grafico)
        {
            var config = (ConfiguracoesGrafico)grafico.Tag;

            // CarregaInformacoesDropDowButton reads this flag, so after this line the dropdown is
            // no longer filled from this chart's settings.
            config.OperacaoRegressaoAtiva = false;

            switch (config.TipoGrafico)
            {
                case TiposGraficos.Barras:
                    // The typed foreach variable casts each series, so a series of any other class
                    // throws InvalidCastException partway through the loop.
                    foreach (SerieBarras p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.Colunas:
                    foreach (SerieColunas p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.Dispersao:
                    foreach (SerieDispersao p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.Linhas:
                    foreach (SerieLinhas p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.Curvas:
                    foreach (SerieCurvas p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.Degraus:
                    foreach (SerieDegraus p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.AreaCurva:
                    foreach (SerieAreaCurva p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.AreaLinha:
                    foreach (SerieAreaLinha p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.AreaDegrau:
                    foreach (SerieAreaDegrau p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.ColunasEmpilhadas:
                    foreach (SerieColunasEmpilhadas p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.BarrasEmpilhadas:
                    foreach (SerieBarrasEmpilhadas p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.AreasEmpilhadas:
                    foreach (SerieAreasEmpilhadas p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                // The three 100% stacked types use the chart library's own series classes
                // directly, not the app's Serie classes.
                case TiposGraficos.ColunasEmpilhadas100:
                    foreach (StackingColumn100Series p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.BarrasEmpilhadas100:
                    foreach (StackingBar100Series p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
                case TiposGraficos.AreasEmpilhadas100:
                    foreach (StackingArea100Series p in grafico.Series)
                        p.Trendlines.Clear();
                    break;
            }
        }

        /// <summary>
        /// Builds one trendline from the chart's config and replaces the trendlines on every series
        /// with it. The wait cursor lives in a using block, so it is restored on each early return
        /// and on any exception.
        /// </summary>
        private void CalculaRegressao(SfChart grafico)
        {
            using (new WaitCursor(TipoCursor.Grafico))
            {
                var config = (ConfiguracoesGrafico)grafico.Tag;

                // A chart with a second series on the X axis is refused. RemoverRegressao also
                // runs here, so the flag ends up false and any trendlines left from an earlier
                // call are removed.
                if (config.ObjetoEixoXSegundaSerie != null)
                {
                    CbMessageBox.Show(Lang.Message("Nao_e_possivel_aplicar_regressao_em_um_grafico_com_duas_series_no_eixo_X"), Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    RemoverRegressao(grafico);
                    return;
                }

                // This is set before the regression type is checked, so the flag stays true even
                // when the switch below leaves through its default branch.
                config.OperacaoRegressaoAtiva = true;

                CbTrendiline trendline = new CbTrendiline();
                // Maps the app's regression enum one to one onto the library's TrendlineType. Any
                // other value returns before any series is touched.
                switch (config.TipoRegressao)
                {
                    case GraficoTipoRegressao.Linear:
                        trendline.Type = TrendlineType.Linear;
                        break;
                    case GraficoTipoRegressao.Exponencial:
                        trendline.Type = TrendlineType.Exponential;
                        break;
                    case GraficoTipoRegressao.Polinomial:
                        trendline.Type = TrendlineType.Polynomial;
                        break;
                    case GraficoTipoRegressao.Logaritmica:
                        trendline.Type = TrendlineType.Logarithmic;
                        break;
                    case GraficoTipoRegressao.Potencia:
                        trendline.Type = TrendlineType.Power;
                        break;
                    default:
                        return;
                }

                trendline.Stroke = config.LinhaTendenciaCor;
                trendline.StrokeThickness = config.LinhaTendenciaEspessura;
                // The label is the localized text for the enum name; for example, Exponencial is
                // looked up as Lang.Label("Exponencial").
                trendline.Label = Lang.Label(config.TipoRegressao.ToString());
                DoubleCollection r = new DoubleCollection();
                // LinhaTendenciaTracado is stored as "dash,gap" text, and its first two comma
                // parts become the dash array; for example, "4,2" gives {4, 2}. Text with no comma
                // throws IndexOutOfRangeException on the second index, and a part that is not an
                // integer throws FormatException.
                r.Add(Convert.ToInt32(config.LinhaTendenciaTracado.Split(",")[0]));
                r.Add(Convert.ToInt32(config.LinhaTendenciaTracado.Split(",")[1]));
                trendline.StrokeDashArray = r;
                // The order and both forecast values are copied for every regression type, not
                // only for Polynomial.
                trendline.PolynomialOrder = config.OrdemPolinomial;
                trendline.BackwardForecast = config.LinhaTendenciaExtenderEsquerda;
                trendline.ForwardForecast = config.LinhaTendenciaExtenderDireita;

                // The single trendline object built above is added to each series. Clearing first
                // keeps repeated calls from piling up lines, so each series holds just this one
                // afterwards.
                switch (config.TipoGrafico)
                {
                    case TiposGraficos.Barras:
                        foreach (SerieBarras precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.Colunas:
                        foreach (SerieColunas precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.Dispersao:
                        foreach (SerieDispersao precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.Linhas:
                        foreach (SerieLinhas precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.Curvas:
                        foreach (SerieCurvas precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.Degraus:
                        foreach (SerieDegraus precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.AreaCurva:
                        foreach (SerieAreaCurva precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.AreaLinha:
                        foreach (SerieAreaLinha precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.AreaDegrau:
                        foreach (SerieAreaDegrau precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.ColunasEmpilhadas:
                        foreach (SerieColunasEmpilhadas precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.BarrasEmpilhadas:
                        foreach (SerieBarrasEmpilhadas precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.AreasEmpilhadas:
                        foreach (SerieAreasEmpilhadas precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.ColunasEmpilhadas100:
                        foreach (StackingColumn100Series precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.BarrasEmpilhadas100:
                        foreach (StackingBar100Series precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    case TiposGraficos.AreasEmpilhadas100:
                        foreach (StackingArea100Series precoRealAjustado in grafico.Series)
                        {
                            precoRealAjustado.Trendlines.Clear();
                            precoRealAjustado.Trendlines.Add(trendline);
                        }
                        break;
                    // The chart type's name fills the message's P0 placeholder. No series is
                    // changed in this branch, but the flag set above stays true.
                    default:
                        CbMessageBox.Show(Lang.Message("Para_o_tipo_de_grafico_P0_nao_e_possivel_criar_Linhas_de_Tendencia", new object[] { config.TipoGrafico.ToString() }), Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                        break;
                }
            }
        }
        /// <summary>
        /// Fills the regression dropdown controls from the selected chart's config. It does nothing
        /// when no chart is selected or regression is off. First() takes the first SfChart among
        /// the visual children and throws InvalidOperationException if there is none.
        /// </summary>
        private void CarregaInformacoesDropDowButton()
        {
            if (GraficoSelecionado != null)
            {
                var grafico = ObjetoVisualHelper.FindVisualChildren<SfChart>(GraficoSelecionado).First();
                var config = (ConfiguracoesGrafico)grafico.Tag;
                if (config.OperacaoRegressaoAtiva)
                {
                    // Each item in the type combo carries a GraficoTipoRegressao in its Tag. First
                    // throws if no item matches the stored type, and the cast throws if an item's
                    // Tag holds any other type.
                    btnRegressaoDropDown.cbTipo.SelectedItem = btnRegressaoDropDown.cbTipo.Items.OfType<ComboBoxItem>().First(x => (GraficoTipoRegressao)x.Tag == config.TipoRegressao);
                    // The order is selected by its own value, so it matches only when cbOrdem's
                    // items are those values themselves rather than ComboBoxItem wrappers.
                    btnRegressaoDropDown.cbOrdem.SelectedItem = config.OrdemPolinomial;
                    btnRegressaoDropDown.tbExtenderEsquerda.Text = config.LinhaTendenciaExtenderEsquerda.ToString();
                    btnRegressaoDropDown.tbExtenderDireita.Text = config.LinhaTendenciaExtenderDireita.ToString();
                    btnRegressaoDropDown.cppCorLinha.SelectedBrush = config.LinhaTendenciaCor;
                    btnRegressaoDropDown.tbEspessuraLinha.Text = config.LinhaTendenciaEspessura.ToString();
                    // The dash combo is matched by each item's text against the stored "dash,gap"
                    // string. FirstOrDefault yields null when nothing matches, which leaves no
                    // dash style selected instead of throwing.
                    btnRegressaoDropDown.cbRiscaTraco.SelectedItem = btnRegressaoDropDown.cbRiscaTraco.Items.OfType<ComboBoxItem>().FirstOrDefault(x => x.Content?.ToString() == config.LinhaTendenciaTracado);
                }
            }
        }
        /// <summary>
        /// Returns a new adornment settings object. Sum, mean, maximum and minimum all get the same
        /// label above the point, with a marker and the window's text template. Any other operation
        /// gets the library defaults.
        /// </summary>
        private ChartAdornmentInfo DesenharAdornmentEstatisticas(GraficoOperacoes operacao)
        {
            var ador = new ChartAdornmentInfo();

            switch (operacao)
            {
                case GraficoOperacoes.GraficoAdornmentEstatisticaSoma:
                case GraficoOperacoes.Media:
                case GraficoOperacoes.GraficoAdornmentEstatisticaMaximo:
                case GraficoOperacoes.GraficoAdornmentEstatisticaMinimo:
                    ador.AdornmentsPosition = Syncfusion.UI.Xaml.Charts.AdornmentsPosition.Top;
                    ador.ShowConnectorLine = false;
                    // The connector height is set even though the connector line is hidden on the
                    // line above.
                    ador.ConnectorHeight = 40;
                    ador.HorizontalAlignment = HorizontalAlignment.Left;
                    ador.VerticalAlignment = VerticalAlignment.Top;
                    ador.ShowLabel = true;
                    ador.ShowMarker = true;
                    // The lookup uses only this window's own Resources dictionary, and the as cast
                    // gives null when the key is missing or its value is not a DataTemplate.
                    ador.LabelTemplate = Resources["textTemplate2"] as DataTemplate;
                    break;
            }

            return ador;
        }
    }
}
