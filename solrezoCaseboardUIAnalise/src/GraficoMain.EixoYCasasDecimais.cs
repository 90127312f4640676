/*
 * Handlers for buttons on the chart settings panel; each receives the Syncfusion SfChart and the
 * UCGraficoConfiguracoes panel as extra arguments. Each reads the ConfiguracoesGrafico model from
 * the chart's Tag, changes the model first, then copies the change to the chart and to the panel's
 * text boxes so all three agree. The two decimal-place handlers step the label precision up or
 * down and build a custom format string for every series' adornment labels. They then rewrite the
 * value TextBlocks already in the visual tree so the new precision shows at once, with the
 * separator chosen in cbSeparadorDecimal. Any exception is shown with CbMessageBox instead of
 * being rethrown.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.UTILS;
using Npgsql;
using Syncfusion.Windows.Shared;
using System.Globalization;
using Syncfusion.UI.Xaml.Charts;
using System.Drawing.Imaging;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class GraficoMain : ChromelessWindow
    {
        // *********************************************************************************************
        // GRAFICO - CONFIGURACOES - PARTE WYSIWYG
        // *********************************************************************************************
        private void BtnRemoverMarcaDagua_Click(object sender, RoutedEventArgs e, Syncfusion.UI.Xaml.Charts.SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            // Clears both the image and the text watermark, in the model and on screen, so a later
            // read of the model cannot bring either back.
            try
            {
                // The cast requires Tag to hold a ConfiguracoesGrafico: another type throws
                // InvalidCastException, and a null Tag gives null, so the next assignment throws
                // NullReferenceException; both land in the catch below.
                ConfiguracoesGrafico configuracoes = (ConfiguracoesGrafico)grafico.Tag;

                // Atualiza modelo
                configuracoes.MarcaDaguaImagem = null;
                // The text is reset to an empty string rather than null, matching what the text
                // box below is set to.
                configuracoes.MarcaDaguaTexto = string.Empty;

                // Atualiza UI
                grafico.Watermark = null;
                // The panel's text boxes are cleared too, otherwise they would still show the
                // removed watermark's source and text.
                ucConfiguracoes.tbMarcaDaguaImagem.Text = string.Empty;
                ucConfiguracoes.tbMarcaDaguaTexto.Text = string.Empty;
            }
            catch (Exception exc)
            {
                // Unlike the decimal handlers below, this one has no finally block, so e.Handled
                // is left as the caller set it.
                CbMessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Adds one decimal place to the value labels. There is no upper limit here, only the zero
        /// floor in the Menos handler.
        /// </summary>
        private void BtnEixoYEtiquetaCasasDecimaisMais_Click(object sender, RoutedEventArgs e, Syncfusion.UI.Xaml.Charts.SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            try
            {
                // Same Tag precondition as above: a wrong type or a null Tag ends in the catch
                // before anything changes.
                ConfiguracoesGrafico configuracoes = (ConfiguracoesGrafico)grafico.Tag;
                // The model is incremented before the format is built, so the format string, the
                // text box and the rewritten labels all use the new count.
                configuracoes.EixoYEtiquetaCasasDecimais += 1;

                // Bind
                string EixoYEtiquetaCasasDecimaisString = "0";
                // Builds a custom numeric format with one "0" per decimal place. For example, a
                // count of 0 stays "0" (integers only), and a count of 3 gives "0" + "." + "000" =
                // "0.000".
                if (configuracoes.EixoYEtiquetaCasasDecimais > 0)
                {
                    EixoYEtiquetaCasasDecimaisString += ".";
                    for (int i = 0; i < configuracoes.EixoYEtiquetaCasasDecimais; i++)
                    {
                        EixoYEtiquetaCasasDecimaisString += "0";
                    }
                }

                // Each case casts every entry of grafico.Series to the series class of the model's
                // chart type. If any entry has a different class, foreach throws
                // InvalidCastException. The series before it keep the new format, and the text box
                // and label updates after the switch are skipped because control jumps to the
                // catch.
                switch (configuracoes.TipoGrafico)
                {
                    case TiposGraficos.Barras:
                        foreach (SerieBarras serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Colunas:
                        foreach (SerieColunas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Dispersao:
                        foreach (SerieDispersao serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Pizza:
                        foreach (SeriePizza serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Rosca:
                        foreach (SerieRosca serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Piramide:
                        foreach (SeriePiramide serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Funil:
                        foreach (SerieFunil serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Linhas:
                        foreach (SerieLinhas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Curvas:
                        foreach (SerieCurvas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Degraus:
                        foreach (SerieDegraus serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.AreaCurva:
                        foreach (SerieAreaCurva serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.AreaLinha:
                        foreach (SerieAreaLinha serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.AreaDegrau:
                        foreach (SerieAreaDegrau serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.ColunasEmpilhadas:
                        foreach (SerieColunasEmpilhadas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.BarrasEmpilhadas:
                        foreach (SerieBarrasEmpilhadas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.AreasEmpilhadas:
                        foreach (SerieAreasEmpilhadas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.ColunasEmpilhadas100:
                        // The 100% stacked types iterate the Syncfusion classes
                        // StackingColumn100Series, StackingBar100Series and StackingArea100Series
                        // directly rather than Serie* classes.
                        foreach (StackingColumn100Series series in grafico.Series)
                        {
                            series.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.BarrasEmpilhadas100:
                        foreach (StackingBar100Series series in grafico.Series)
                        {
                            series.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.AreasEmpilhadas100:
                        foreach (StackingArea100Series series in grafico.Series)
                        {
                            series.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    // Any other chart type gets no new series format, but the text box and the
                    // visible labels below are still updated.
                    default:
                        break;
                }

                // Atualiza UI
                ucConfiguracoes.tbEixoYEtiquetaCasasDecimais.Text = configuracoes.EixoYEtiquetaCasasDecimais.ToString();

                // Caso queira forçar novo fomato nos dados, precisa iterar entre os data points, pois os labels e os dados tem separadores separados. 
                foreach (TextBlock labelPeloNome in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    if (labelPeloNome.Name.ToString() == "AdornmentValue" && !string.IsNullOrEmpty(labelPeloNome.Text))
                    {
                        // Index 0 formats with the thread's current culture; any other index
                        // forces en-US. For example, 1234.5 with 2 places gives "1,234.50" in
                        // en-US and "1.234,50" under a culture such as pt-BR. The N format also
                        // adds group separators, which the "0.00" series format does not.
                        if (ucConfiguracoes.cbSeparadorDecimal.SelectedIndex == 0)
                        {
                            // The doubled braces escape to literal braces, so with 2 places the
                            // interpolation yields the format item "{0:N2}".
                            labelPeloNome.Text = string.Format($"{{0:N{configuracoes.EixoYEtiquetaCasasDecimais}}}", Convert.ToDouble(labelPeloNome.DataContext));
                        }
                        else
                        {
                            labelPeloNome.Text = string.Format(CultureInfo.GetCultureInfo("en-US"), $"{{0:N{configuracoes.EixoYEtiquetaCasasDecimais}}}", Convert.ToDouble(labelPeloNome.DataContext));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // A failure part way through leaves the model already incremented, even if the
                // series or labels were not all updated.
                CbMessageBox.Show(exc.Message);
            }
            finally
            {
                // Runs on success and on error, so the routed event is always marked handled once
                // this handler starts.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Removes one decimal place from the value labels, never going below zero.
        /// </summary>
        private void BtnEixoYEtiquetaCasasDecimaisMenos_Click(object sender, RoutedEventArgs e, Syncfusion.UI.Xaml.Charts.SfChart grafico, UCGraficoConfiguracoes ucConfiguracoes)
        {
            // The steps match the increment handler; only the bound check and the direction of the
            // change differ.
            try
            {
                // Não pode ter valores negativos, atualiza modelo, bind e atualiza UI
                ConfiguracoesGrafico configuracoes = (ConfiguracoesGrafico)grafico.Tag;
                // At zero the handler returns before changing the model, the series or the panel.
                // The finally block still runs, so e.Handled is set.
                if (configuracoes.EixoYEtiquetaCasasDecimais - 1 < 0)
                {
                    return;
                }
                // The decrement happens after the check, so the stored count stays zero or above.
                configuracoes.EixoYEtiquetaCasasDecimais -= 1;

                // Bind
                string EixoYEtiquetaCasasDecimaisString = "0";
                // For example, going from 1 to 0 skips this block and leaves the format as "0", so
                // labels round to whole numbers.
                if (configuracoes.EixoYEtiquetaCasasDecimais > 0)
                {
                    EixoYEtiquetaCasasDecimaisString += ".";
                    for (int i = 0; i < configuracoes.EixoYEtiquetaCasasDecimais; i++)
                    {
                        EixoYEtiquetaCasasDecimaisString += "0";
                    }
                }

                // The same type-by-type cast applies as in the increment handler: a series whose
                // class does not match TipoGrafico throws, and the remaining steps are skipped.
                switch (configuracoes.TipoGrafico)
                {
                    case TiposGraficos.Barras:
                        foreach (SerieBarras serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Colunas:
                        foreach (SerieColunas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Dispersao:
                        foreach (SerieDispersao serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Pizza:
                        foreach (SeriePizza serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Rosca:
                        foreach (SerieRosca serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Piramide:
                        foreach (SeriePiramide serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Funil:
                        foreach (SerieFunil serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Linhas:
                        foreach (SerieLinhas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Curvas:
                        foreach (SerieCurvas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.Degraus:
                        foreach (SerieDegraus serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.AreaCurva:
                        foreach (SerieAreaCurva serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.AreaLinha:
                        foreach (SerieAreaLinha serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.AreaDegrau:
                        foreach (SerieAreaDegrau serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.ColunasEmpilhadas:
                        foreach (SerieColunasEmpilhadas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.BarrasEmpilhadas:
                        foreach (SerieBarrasEmpilhadas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.AreasEmpilhadas:
                        foreach (SerieAreasEmpilhadas serie in grafico.Series)
                        {
                            serie.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    // The 100% stacked types again use the Syncfusion series classes instead of
                    // the Serie* classes.
                    case TiposGraficos.ColunasEmpilhadas100:
                        foreach (StackingColumn100Series series in grafico.Series)
                        {
                            series.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.BarrasEmpilhadas100:
                        foreach (StackingBar100Series series in grafico.Series)
                        {
                            series.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    case TiposGraficos.AreasEmpilhadas100:
                        foreach (StackingArea100Series series in grafico.Series)
                        {
                            series.AdornmentsInfo.SegmentLabelFormat = EixoYEtiquetaCasasDecimaisString;
                        }
                        break;
                    // Other chart types keep their series format unchanged; only the text box and
                    // the existing labels change.
                    default:
                        break;
                }

                // Atualiza UI
                ucConfiguracoes.tbEixoYEtiquetaCasasDecimais.Text = configuracoes.EixoYEtiquetaCasasDecimais.ToString();

                // Caso queira forçar novo fomato nos dados, precisa iterar entre os data points, pois os labels e os dados tem separadores separados. 
                foreach (TextBlock labelPeloNome in ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
                {
                    // Existing labels must be rewritten by hand because changing
                    // SegmentLabelFormat alone does not apply this handler's choice of decimal
                    // separator to text already on screen.
                    if (labelPeloNome.Name.ToString() == "AdornmentValue" && !string.IsNullOrEmpty(labelPeloNome.Text))
                    {
                        // The separator choice is read from the panel each time rather than from
                        // the model, so the combo box's current index decides the culture.
                        if (ucConfiguracoes.cbSeparadorDecimal.SelectedIndex == 0)
                        {
                            // With 0 places the format item becomes "{0:N0}", so 1234.5 shows as a
                            // rounded integer with group separators, for example "1,234" or
                            // "1.234" depending on the culture.
                            labelPeloNome.Text = string.Format($"{{0:N{configuracoes.EixoYEtiquetaCasasDecimais}}}", Convert.ToDouble(labelPeloNome.DataContext));
                        }
                        else
                        {
                            // en-US uses a dot for decimals and a comma for thousands, whatever
                            // the machine's culture is.
                            labelPeloNome.Text = string.Format(CultureInfo.GetCultureInfo("en-US"), $"{{0:N{configuracoes.EixoYEtiquetaCasasDecimais}}}", Convert.ToDouble(labelPeloNome.DataContext));
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Only the exception message is shown. Changes made before the failure, such as
                // the decremented model value, are not rolled back.
                CbMessageBox.Show(exc.Message);
            }
            finally
            {
                // Also runs after the early return above, so the event is handled even when
                // nothing changed.
                e.Handled = true;
            }
        }
    }
}
