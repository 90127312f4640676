/*
 * Applies a chart configuration object to a Syncfusion SfChart and handles two sort-related combo
 * boxes. AplicarConfiguracoesVisuaisNoGrafico first works out a fixed Y-axis maximum from the data
 * list kept in each series' Tag and writes it back into the configuration. It then copies the
 * title, legend, axis, data-label, number-format and palette settings onto the chart. The two
 * selection handlers read the same configuration from the chart's Tag, store the chosen ordering,
 * and rebuild the chart through RemontarGrafico. The configuration is shared state: this code both
 * reads it and changes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using Color = System.Drawing.Color;
using FontFamily = System.Drawing.FontFamily;
using FontStyle = System.Drawing.FontStyle;
using Image = System.Drawing.Image;
using Application = System.Windows.Application;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for GraficoMain.xaml
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Copies every visual setting in config onto grafico. It also overwrites
        /// config.EixoYFimEscalaAutomatico and config.EixoYFimEscalaValor, so the configuration
        /// leaves this method changed as well as applied.
        /// </summary>
        private void AplicarConfiguracoesVisuaisNoGrafico(SfChart grafico, ConfiguracoesGrafico config)
        {
            // Starts at zero, so a chart with no series, or whose series maxima are all zero or
            // below, ends up with an automatic Y-axis end.
            double maximoGrafico = 0;
            // Only bar and column charts compute a maximum. For every other chart type
            // maximoGrafico stays 0, and the else branch below switches the Y-axis end back to
            // automatic.
            if(config.TipoGrafico == TiposGraficos.Barras)
            {
                foreach(var item in grafico.Series)
                {
                    // Every series in a bar chart is cast to SerieBarras, and its Tag must hold a
                    // List<ValoresGrafico>. An invalid cast here reaches the caller as an
                    // exception.
                    var serie = (SerieBarras)item;
                    // The value measured is the one the series is bound to. For example, a series
                    // bound to ValorYContagem with counts 3, 7 and 5 contributes 7, whatever its
                    // sums are.
                    if(serie.YBindingPath == "ValorYSoma") // Se não tem valor calculado, mede pela soma
                    {
                        var serieMax = ((List<ValoresGrafico>)serie.Tag).Max(x => x.ValorYSoma);
                        maximoGrafico = serieMax > maximoGrafico ? serieMax : maximoGrafico;
                    }
                    else if(serie.YBindingPath == "ValorYContagem") // Se não tem valor calculado, mede pela CONTAGEM
                    {
                        var serieMax = ((List<ValoresGrafico>)serie.Tag).Max(x => x.ValorYContagem);
                        maximoGrafico = serieMax > maximoGrafico ? serieMax : maximoGrafico;
                    }
                    else
                    {
                        // Any binding path other than the sum or the count is measured by
                        // ValorYCalculado.
                        var serieMax = ((List<ValoresGrafico>)serie.Tag).Max(x => x.ValorYCalculado);
                        maximoGrafico = serieMax > maximoGrafico ? serieMax : maximoGrafico;
                    }
                }
            }
            else if(config.TipoGrafico == TiposGraficos.Colunas)
            {
                // Same measurement as the bar branch, with each series cast to SerieColunas
                // instead.
                foreach(var item in grafico.Series)
                {
                    var serie = (SerieColunas)item;
                    if(serie.YBindingPath == "ValorYSoma") // Se não tem valor calculado, mede pela soma
                    {
                        var serieMax = ((List<ValoresGrafico>)serie.Tag).Max(x => x.ValorYSoma);
                        maximoGrafico = serieMax > maximoGrafico ? serieMax : maximoGrafico;
                    }
                    else if(serie.YBindingPath == "ValorYContagem") // Se não tem valor calculado, mede pela CONTAGEM
                    {
                        var serieMax = ((List<ValoresGrafico>)serie.Tag).Max(x => x.ValorYContagem);
                        maximoGrafico = serieMax > maximoGrafico ? serieMax : maximoGrafico;
                    }
                    else
                    {
                        var serieMax = ((List<ValoresGrafico>)serie.Tag).Max(x => x.ValorYCalculado);
                        maximoGrafico = serieMax > maximoGrafico ? serieMax : maximoGrafico;
                    }
                }
            }
            // 15% folga na escala
            if(maximoGrafico > 0)
            {
                // Adds 15% headroom and rounds to a whole number. For example, a largest value of
                // 87 gives 100.05, which is stored as 100, and 200 gives 230.
                maximoGrafico = maximoGrafico * 1.15;
                // Turning the automatic flag off makes the Maximum assignment further down use the
                // stored value instead of null.
                config.EixoYFimEscalaAutomatico = false;
                config.EixoYFimEscalaValor = Math.Round(maximoGrafico, 0);
            }
            else
            {
                // With no positive maximum, the end value is cleared and the chart picks its own
                // upper bound.
                config.EixoYFimEscalaAutomatico = true;
                config.EixoYFimEscalaValor = null;
            }

            // -- Título do Gráfico --
            var titulo = (TextBlock)grafico.Header;
            // The chart Header must already be a TextBlock. This method only restyles it and never
            // creates it.
            titulo.Text = config.Titulo;
            titulo.Foreground = config.TituloCor;
            titulo.FontSize = config.TituloTamanho;
            titulo.FontWeight = config.TituloNegrito ? FontWeights.Bold : FontWeights.Normal;
            titulo.FontStyle = config.TituloItalico ? FontStyles.Italic : FontStyles.Normal;
            titulo.FontFamily = config.TituloFonte;

            // -- Legenda do Gráfico --
            ChartLegend? legenda = (ChartLegend)grafico.Legend;
            if(legenda is not null)
            {
                switch(config.PosicaoLegenda)
                {
                    case GraficoPosicaoLegenda.Direita:
                        legenda.DockPosition = ChartDock.Right;
                        break;
                    case GraficoPosicaoLegenda.Esquerda:
                        legenda.DockPosition = ChartDock.Left;
                        break;
                    case GraficoPosicaoLegenda.Acima:
                        legenda.DockPosition = ChartDock.Top;
                        break;
                    case GraficoPosicaoLegenda.Abaixo:
                        legenda.DockPosition = ChartDock.Bottom;
                        break;
                    case GraficoPosicaoLegenda.Flutuante:
                        legenda.DockPosition = ChartDock.Floating;
                        break;
                }
            }


            // The X-axis header is cast to an existing TextBlock and reused. The Y-axis header, by
            // contrast, is rebuilt further down on every call.
            var eixoX = (TextBlock)grafico.PrimaryAxis.Header;
            eixoX.Text = config.EixoXCategoria;
            eixoX.Foreground = config.EixoXCategoriaCor;
            eixoX.FontStyle = config.EixoXCategoriaItalico ? FontStyles.Italic : FontStyles.Normal;
            eixoX.FontWeight = config.EixoXCategoriaNegrito ? FontWeights.Bold : FontWeights.Normal;
            eixoX.FontSize = config.EixoXCategoriaTamanho;
            eixoX.FontFamily = config.EixoXCategoriaFonte;
            // Collapsed removes the axis from layout rather than just hiding it.
            grafico.PrimaryAxis.Visibility = config.EixoXVisivel ? Visibility.Visible : Visibility.Collapsed;
            grafico.PrimaryAxis.ShowGridLines = config.EixoXExibirLinhas;
            grafico.PrimaryAxis.LabelExtent = config.EixoXRotuloExtensao;
            grafico.PrimaryAxis.LabelRotationAngle = config.EixoXRotuloRotacao;
            // The choice of side and the choice of placement are independent. Acima… sets
            // OpposedPosition, which moves the axis to the side opposite its default, and
            // Interno/Externo put the labels inside or outside the plot area. A value not listed
            // leaves both unchanged.
            switch(config.EixoXRotuloPosicao)
            {
                case GraficoPosicaoVertical.AcimaInterno:
                    grafico.PrimaryAxis.OpposedPosition = true;
                    grafico.PrimaryAxis.LabelsPosition = AxisElementPosition.Inside;
                    break;
                case GraficoPosicaoVertical.AcimaExterno:
                    grafico.PrimaryAxis.OpposedPosition = true;
                    grafico.PrimaryAxis.LabelsPosition = AxisElementPosition.Outside;
                    break;
                case GraficoPosicaoVertical.AbaixoInterno:
                    grafico.PrimaryAxis.OpposedPosition = false;
                    grafico.PrimaryAxis.LabelsPosition = AxisElementPosition.Inside;
                    break;
                case GraficoPosicaoVertical.AbaixoExterno:
                    grafico.PrimaryAxis.OpposedPosition = false;
                    grafico.PrimaryAxis.LabelsPosition = AxisElementPosition.Outside;
                    break;
            }
            // One flag drives both the scroll bar and touch mode, so they are always on or off
            // together.
            grafico.PrimaryAxis.EnableScrollBar = config.EixoXRolagem;
            grafico.PrimaryAxis.EnableTouchMode = config.EixoXRolagem;
            grafico.PrimaryAxis.IsInversed = config.EixoXRotuloInvertido;

            var eixoY = grafico.SecondaryAxis;
            eixoY.ShowGridLines = config.EixoYExibirLinhas;
            eixoY.LabelExtent = config.EixoYRotuloExtensao;
            eixoY.LabelRotationAngle = config.EixoYRotuloRotacao;
            eixoY.EnableScrollBar = config.EixoYRolagem;
            eixoY.EnableScrollBar = config.EixoYRolagem;
            // Any position other than Esquerda puts the Y axis on the opposite side.
            eixoY.OpposedPosition = config.EixoYRotuloPosicao != GraficoPosicaoHorizontal.Esquerda;
            eixoY.IsInversed = config.EixoYRotuloInvertido;

            // A new TextBlock is created and assigned as the Y-axis header each time the settings
            // are applied.
            var eixoYCategoria = new TextBlock();
            eixoYCategoria.Text = config.EixoYCategoria;
            eixoYCategoria.Foreground = config.EixoYCategoriaCor;
            eixoYCategoria.FontStyle = config.EixoYCategoriaItalico ? FontStyles.Italic : FontStyles.Normal;
            eixoYCategoria.FontWeight = config.EixoYCategoriaNegrito ? FontWeights.Bold : FontWeights.Normal;
            eixoYCategoria.FontSize = config.EixoYCategoriaTamanho;
            eixoYCategoria.FontFamily = config.EixoXCategoriaFonte;
            eixoYCategoria.FontFamily = config.EixoYCategoriaFonte;
            eixoY.Header = eixoYCategoria;

            // On the next two lines, an automatic start fixes the minimum at 0 rather than leaving
            // it to the chart. An automatic end sets the maximum to null, so the chart computes
            // it.
            eixoY.Visibility = config.EixoYVisivel ? Visibility.Visible : Visibility.Collapsed;
            ((NumericalAxis)grafico.SecondaryAxis).Minimum = config.EixoYInicioEscalaAutomatico ? 0 : config.EixoYInicioEscalaValor;
            ((NumericalAxis)grafico.SecondaryAxis).Maximum = config.EixoYFimEscalaAutomatico ? null : config.EixoYFimEscalaValor;


            // EXIBIÇÃO DOS VALORES - não está nem um pouco bonito mas é o que funciona
            foreach(var child in UTILS.ObjetoVisualHelper.FindVisualChildren<TextBlock>(grafico))
            {
                // Walks the chart's visual tree and restyles the data-label parts by element name.
                // Only label elements present in the visual tree at the moment of the call are
                // affected.
                if(child.Name.ToString() == "AdormentTxt")
                {
                    child.FontStyle = config.EixoYEtiquetaItalico ? FontStyles.Italic : FontStyles.Normal;
                    child.FontWeight = config.EixoYEtiquetaNegrito ? FontWeights.Bold : FontWeights.Normal;
                    child.FontSize = config.EixoYEtiquetaFonteTamanho;
                    child.FontFamily = config.EixoYEtiquetaFonte;
                    // Centring the origin makes the configured angle rotate the label around its
                    // own middle.
                    child.RenderTransformOrigin = new Point(0.5, 0.5);
                    child.RenderTransform = new RotateTransform(config.EixoYEtiquetaAngulo);
                    // The lateral and top distances are added to the label's current margin
                    // instead of replacing it. Each time this runs, the label moves by the
                    // configured amount again.
                    child.Margin = new Thickness(child.Margin.Left + config.EixoYEtiquetaDistanciaLateral, child.Margin.Top, child.Margin.Right, child.Margin.Bottom);
                    child.Margin = new Thickness(child.Margin.Left, child.Margin.Top + config.EixoYEtiquetaDistanciaSuperior, child.Margin.Right, child.Margin.Bottom);
                }
                // Prefix and suffix text come straight from the configuration, and both share the
                // label colour with the value itself.
                if(child.Name.ToString() == "AdornmentSufix")
                {
                    child.Text = config.EixoYEtiquetaSufixo;
                    child.Foreground = config.EixoYEtiquetaCor;
                }
                if(child.Name.ToString() == "AdornmentPrefix")
                {
                    child.Text = config.EixoYEtiquetaPrefixo;
                    child.Foreground = config.EixoYEtiquetaCor;
                }
                if(child.Name.ToString() == "AdornmentValue")
                {
                    child.Foreground = config.EixoYEtiquetaCor;
                }
            }


            // FORMATO NUMERIC
            string stringNumerica = "0";
            // Builds a .NET custom format with one "0" per decimal place. For example, 2 decimal
            // places gives "0.00", while 0 or a negative count keeps "0", which shows whole
            // numbers.
            if(config.EixoYEtiquetaCasasDecimais > 0)
            {
                stringNumerica += ".";
                for(int indiceCasa = 0; indiceCasa < config.EixoYEtiquetaCasasDecimais; indiceCasa++)
                {
                    stringNumerica += "0";
                }
            }

            // Each chart type casts its series to its own class before setting the label format.
            // The three 100% stacked types use the Syncfusion series classes directly, and a chart
            // type not listed keeps its existing format.
            switch(config.TipoGrafico)
            {
                case TiposGraficos.Barras:
                    foreach(var serie in grafico.Series)
                        ((SerieBarras)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.Colunas:
                    foreach(var serie in grafico.Series)
                        ((SerieColunas)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.Dispersao:
                    foreach(var serie in grafico.Series)
                        ((SerieDispersao)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.Pizza:
                    foreach(var serie in grafico.Series)
                        ((SeriePizza)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.Rosca:
                    foreach(var serie in grafico.Series)
                        ((SerieRosca)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.Piramide:
                    foreach(var serie in grafico.Series)
                        ((SeriePiramide)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.Funil:
                    foreach(var serie in grafico.Series)
                        ((SerieFunil)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.Linhas:
                    foreach(var serie in grafico.Series)
                        ((SerieLinhas)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.Curvas:
                    foreach(var serie in grafico.Series)
                        ((SerieCurvas)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.Degraus:
                    foreach(var serie in grafico.Series)
                        ((SerieDegraus)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.AreaCurva:
                    foreach(var serie in grafico.Series)
                        ((SerieAreaCurva)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.AreaLinha:
                    foreach(var serie in grafico.Series)
                        ((SerieAreaLinha)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.AreaDegrau:
                    foreach(var serie in grafico.Series)
                        ((SerieAreaDegrau)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.ColunasEmpilhadas:
                    foreach(var serie in grafico.Series)
                        ((SerieColunasEmpilhadas)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.BarrasEmpilhadas:
                    foreach(var serie in grafico.Series)
                        ((SerieBarrasEmpilhadas)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.AreasEmpilhadas:
                    foreach(var serie in grafico.Series)
                        ((SerieAreasEmpilhadas)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.ColunasEmpilhadas100:
                    foreach(var serie in grafico.Series)
                        ((StackingColumn100Series)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.BarrasEmpilhadas100:
                    foreach(var serie in grafico.Series)
                        ((StackingBar100Series)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
                case TiposGraficos.AreasEmpilhadas100:
                    foreach(var serie in grafico.Series)
                        ((StackingArea100Series)serie).AdornmentsInfo.SegmentLabelFormat = stringNumerica;
                    break;
            }


            // A new colour model is built on each call, so the palette fully replaces whatever
            // brushes the chart had before.
            ChartColorModel? colorModel = new ChartColorModel();

            // Looks up the palette named in the configuration. If no palette has that name, it
            // falls back to the one marked Default, and First throws if no palette is marked
            // Default.
            var cores = App.ConfiguracaoCaseboard.PaletasPersonalizadas.FirstOrDefault(x => x.Nome == config.Paleta)?.Cores ?? App.ConfiguracaoCaseboard.PaletasPersonalizadas.First(x => x.Default).Cores;
            foreach(var cor in cores)
            {
                // Each hex string becomes a custom brush. The palette's order sets the order in
                // which the chart hands colours to series or segments.
                colorModel.CustomBrushes.Add(ImagemHelper.GetColorFromHex(cor));
            }
            grafico.ColorModel = colorModel;
        }


        /// <summary>
        /// Stores the ordering chosen in the combo box and rebuilds the chart. The chart is passed
        /// in by the caller as an extra argument, and its Tag must hold the ConfiguracoesGrafico.
        /// </summary>
        private void CbOrdenacao_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                // While AbrindoPropriedades is set, selection changes neither alter the
                // configuration nor rebuild the chart. The finally block still marks the event
                // handled.
                if (AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;
                // A cleared selection is ignored, and the previous ordering stays in the
                // configuration.
                if (((ComboBox)sender).SelectedItem != null)
                {
                    // The selected item is expected to be a GraficoOrdenacao. Only its Ordenacao
                    // value is copied.
                    config.Ordenacao = ((GraficoOrdenacao)((ComboBox)sender).SelectedItem).Ordenacao;
                    RemontarGrafico(grafico, config.TipoGrafico, false);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a cast or a rebuild error, is shown to the user instead
                // of propagating.
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                // Runs even after the early return, so the event never bubbles past this combo
                // box.
                e.Handled = true; // absorve a propagação do evento
            }
        }

        /// <summary>
        /// Stores which axis the ordering applies to, as "X" or "Y", and rebuilds the chart. It has
        /// the same guard, error handling and event absorption as the ordering handler.
        /// </summary>
        private void CbEixoOrdenacao_SelectionChanged(object sender, SelectionChangedEventArgs e, SfChart grafico)
        {
            try
            {
                if (AbrindoPropriedades)
                    return;

                ConfiguracoesGrafico config = (ConfiguracoesGrafico)grafico.Tag;
                if (((ComboBox)sender).SelectedItem != null)
                {
                    // Compares the item's displayed text with the localized label for Eixo_X. A
                    // match stores "X" and any other item stores "Y", so the comparison depends on
                    // the combo box items using the same localized text.
                    config.EixoOrdenacao = ((ComboBoxItem)((ComboBox)sender).SelectedItem).Content.ToString() == Languages.Lang.Label("Eixo_X") ? "X" : "Y";
                    RemontarGrafico(grafico, config.TipoGrafico, false);
                }
            }
            catch (Exception ex)
            {
                // Errors from reading the selection or rebuilding the chart are shown in a message
                // box.
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                // Marked handled in finally, so it holds for the early return and for failures
                // alike.
                e.Handled = true; // absorve a propagação do evento
            }
        }
    }
}
