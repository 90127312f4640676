/*
 * Computes statistical reference lines for a Syncfusion SfChart and builds axis headers and colors
 * from the chart's ConfiguracoesGrafico. Each operation reads the chart's Tag as its
 * ConfiguracoesGrafico and each series' Tag as a List<ValoresGrafico>. It pools the chosen Y field
 * across every series and adds HorizontalLineAnnotation lines whose integer Tag marks the
 * operation: 0 mean, 1 median, 2 mode, 3 standard deviation. It removes lines with its own tag
 * before drawing, so rerunning it does not stack lines. RecalcularOperacoes reruns every active
 * operation, and RemoveOperacoes clears all annotations. AgrupamentoValor turns a raw attribute
 * value into a category and a numeric key, and GetCustomPalette builds the series brushes.
 */
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Microsoft.WindowsAPICodePack.Shell;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.TreeGrid;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para GraficoMain.xam
    /// </summary>
    public partial class GraficoMain : ChromelessWindow
    {
        #region [Configurações gerais Gráfico]
        /// <summary>
        /// Builds the header text for the X axis from the category settings in config. The italic
        /// and bold flags each switch between the styled and the Normal variant, and the size,
        /// font, color and text are copied as they are.
        /// </summary>
        private TextBlock MontarHeaderPrimeiraSerieEixoX(ConfiguracoesGrafico config)
        {
            return new TextBlock
            {
                FontSize = config.EixoXCategoriaTamanho,
                FontFamily = config.EixoXCategoriaFonte,
                FontStyle = config.EixoXCategoriaItalico ? FontStyles.Italic : FontStyles.Normal,
                FontWeight = config.EixoXCategoriaNegrito ? FontWeights.Bold : FontWeights.Normal,
                Foreground = config.EixoXCategoriaCor,
                Text = config.EixoXCategoria
            };
        }
        /// <summary>
        /// Maps one raw value to a pair: the category shown for the chosen grouping and a numeric
        /// key derived from it. Only date, time, coordinate and Valor attributes go through the
        /// grouping switch. Every other type returns the value unchanged with key 0. When
        /// retornaNull is true, a null value stays null instead of taking a type-specific default.
        /// </summary>
        private (object value, double valorLabel) AgrupamentoValor(object valor, GraficoAgrupamentoEixos agrupamento, AtributoModelo atributoModelo, bool retornaNull = false)
        {
            if (valor is null)
            {
                if (retornaNull == false)
                {
                    // Null defaults by type: date and time types get a fixed early date, numeric
                    // types get 0, SimNao gets false, and anything else gets the localized "not
                    // informed" label. A missing value therefore still lands in a category.
                    switch (atributoModelo.Tipo)
                    {
                        case TipoDeDado.Data:
                        case TipoDeDado.Hora:
                        case TipoDeDado.DataHora:
                            valor = new DateTime(1901, 1, 1);
                            break;
                        case TipoDeDado.Latitude:
                        case TipoDeDado.Longitude:
                        case TipoDeDado.Valor:
                            valor = 0;
                            break;
                        case TipoDeDado.SimNao:
                            valor = false;
                            break;
                        case TipoDeDado.NumeroDecimal:
                        case TipoDeDado.Texto:
                        default:
                            valor = Lang.Label("Nao_informado");
                            break;
                    }

                }
                else
                    valor = null;
            }
            // Only these six types reach the grouping switch. For example, a Texto value returns
            // as (value, 0), whatever grouping is passed.
            if (atributoModelo.Tipo is not (TipoDeDado.Data or TipoDeDado.Hora or TipoDeDado.DataHora or TipoDeDado.Latitude or TipoDeDado.Longitude or TipoDeDado.Valor))
                return (valor, 0);
            switch (agrupamento)
            {
                // The five non-date groupings keep the value itself as the category and use its
                // double conversion as the key.
                case GraficoAgrupamentoEixos.Nenhum:
                    return (valor, Convert.ToDouble(valor));
                case GraficoAgrupamentoEixos.ValorExato:
                    return (valor, Convert.ToDouble(valor));
                case GraficoAgrupamentoEixos.Valor:
                    return (valor, Convert.ToDouble(valor));
                case GraficoAgrupamentoEixos.Intervalos:
                    return (valor, Convert.ToDouble(valor));
                case GraficoAgrupamentoEixos.CategoriaDerivada:
                    return (valor, Convert.ToDouble(valor));
                case GraficoAgrupamentoEixos.Data:
                    // Data drops the time of day for the category. The key is the tick count, so
                    // keys follow chronological order.
                    return (Convert.ToDateTime(valor).Date, Convert.ToDouble(Convert.ToDateTime(valor).Ticks));
                case GraficoAgrupamentoEixos.Hora:
                    return (Convert.ToDateTime(valor).Hour, Convert.ToDouble(Convert.ToDateTime(valor).Hour));
                case GraficoAgrupamentoEixos.Dia:
                    var dia = Convert.ToDateTime(valor);
                    // Day is shown as two digits ("07" for day 7), and the key is the plain day
                    // number, 7.
                    return (dia.Day.ToString("00"), Convert.ToDouble(dia.Day));
                case GraficoAgrupamentoEixos.DiaSemana:
                    return (StringHelper.RetornaDiaDaSemana((int)Convert.ToDateTime(valor).DayOfWeek), Convert.ToDouble((int)Convert.ToDateTime(valor).DayOfWeek));
                case GraficoAgrupamentoEixos.Mes:
                    return (StringHelper.RetornaMesAbreviado(Convert.ToDateTime(valor).Month), Convert.ToDouble(Convert.ToDateTime(valor).Month));
                case GraficoAgrupamentoEixos.Ano:
                    return (Convert.ToDateTime(valor).Year, Convert.ToDouble(Convert.ToDateTime(valor).Year));
                case GraficoAgrupamentoEixos.DataExata:
                    return (Convert.ToDateTime(valor), Convert.ToDouble(Convert.ToDateTime(valor).Ticks));
                case GraficoAgrupamentoEixos.DiaMes:
                    var diames = Convert.ToDateTime(valor);
                    // The key is the month digits followed by the two-digit day, so month 3, day 7
                    // gives 307 and month 12, day 25 gives 1225. Keys sort by month and then by
                    // day, even though the label shows the day first.
                    return ((diames.Day.ToString("00") + "/" + StringHelper.RetornaMesAbreviado(diames.Month)), Convert.ToInt32(diames.Month.ToString() + diames.Day.ToString("00")));
                case GraficoAgrupamentoEixos.MesAno:
                    var mesano = Convert.ToDateTime(valor);
                    // The key is the year followed by the two-digit month, so month 3 gives the
                    // year's digits followed by 03. Keys sort by year and then by month.
                    return ((StringHelper.RetornaMesAbreviado(mesano.Month) + "/" + mesano.Year.ToString()), Convert.ToInt32(mesano.Year.ToString() + mesano.Month.ToString("00")));
                case GraficoAgrupamentoEixos.Bimestre:
                    // (Month + 1) / 2 uses integer division to map months 1–12 to bimesters 1–6.
                    // For example, month 3 gives 4 / 2 = 2, shown as "02".
                    return (((Convert.ToDateTime(valor).Month + 1) / 2).ToString("00"), Convert.ToDouble((Convert.ToDateTime(valor).Month + 1) / 2));
                case GraficoAgrupamentoEixos.BimestreAno:
                    var biano = Convert.ToDateTime(valor);
                    // Same bimester number as above, with the key built as the year followed by
                    // the two-digit bimester, so it sorts by year first.
                    return ((((biano.Month + 1) / 2).ToString("00") + "/" + biano.Year.ToString()), Convert.ToInt32(biano.Year.ToString() + ((biano.Month + 1) / 2).ToString("00")));
                case GraficoAgrupamentoEixos.Trimestre:
                    // (Month + 2) / 3 maps months to quarters 1–4. For example, month 5 gives 7 /
                    // 3 = 2.
                    return (((Convert.ToDateTime(valor).Month + 2) / 3).ToString("00"), Convert.ToDouble((Convert.ToDateTime(valor).Month + 2) / 3));
                case GraficoAgrupamentoEixos.TrimestreAno:
                    var triano = Convert.ToDateTime(valor);
                    return ((((triano.Month + 2) / 3).ToString("00") + "/" + triano.Year.ToString()), Convert.ToInt32(triano.Year.ToString() + ((triano.Month + 2) / 3).ToString("00")));
                case GraficoAgrupamentoEixos.Semestre:
                    // (Month + 5) / 6 maps months to halves 1–2. For example, month 7 gives 12 / 6
                    // = 2, and month 6 gives 11 / 6 = 1.
                    return (((Convert.ToDateTime(valor).Month + 5) / 6).ToString("00"), Convert.ToDouble((Convert.ToDateTime(valor).Month + 5) / 6));
                case GraficoAgrupamentoEixos.SemestreAno:
                    var semano = Convert.ToDateTime(valor);
                    return ((((semano.Month + 5) / 6).ToString("00") + "/" + semano.Year.ToString()), Convert.ToInt32(semano.Year.ToString() + ((semano.Month + 5) / 6).ToString("00")));
                default:
                    // Any grouping not listed above yields category 0 and key 0.
                    return (0, 0);
            }
        }
        #region [Paleta personalizada]
        /// <summary>
        /// Creates a color model whose custom brushes follow the hex strings of the palette named
        /// in config, in the same order. If no palette has that name, the palette flagged Default
        /// is used. First throws if no palette carries that flag.
        /// </summary>
        private ChartColorModel GetCustomPalette(ConfiguracoesGrafico config)
        {
            ChartColorModel cCM = new ChartColorModel();

            List<string> cores = App.ConfiguracaoCaseboard.PaletasPersonalizadas.FirstOrDefault(x => { return x.Nome == config.Paleta; })?.Cores;
            if (cores is null)
                cores = App.ConfiguracaoCaseboard.PaletasPersonalizadas.First(x => { return x.Default; }).Cores;


            foreach (string cor in cores)
            {
                cCM.CustomBrushes.Add(ImagemHelper.GetColorFromHex(cor));
            }

            return cCM;
        }
        #endregion
        #endregion [Configurações gerais Gráfico]
        #region [Operações de Gráfico]

        #region [Média Aritmética]

        /// <summary>
        /// Draws the arithmetic mean of every point across all series as one dark gray line tagged
        /// 0. For example, Y values 2, 4 and 9 give 15 / 3 = 5, and the line spans X from -0.5 to
        /// 3. With no points, 0 / 0 yields NaN.
        /// </summary>
        private void CalculaMedia(SfChart grafico)
        {
            using (new WaitCursor(TipoCursor.Grafico))
            {
                ConfiguracoesGrafico config = ((ConfiguracoesGrafico)grafico.Tag);

                #region Remove Gráfico de Média existente
                // ToList copies the matches first, because removing items from the collection
                // while the query still enumerates it would throw. The cast to int requires every
                // annotation on the chart to carry an integer Tag.
                foreach (Annotation anotacao in grafico.Annotations.Where(x => (int)x.Tag == 0).ToList())
                {
                    grafico.Annotations.Remove(anotacao);
                }
                #endregion

                if (config.OperacaoMediaAtiva)
                {
                    // The returned name selects which Y field is aggregated: count, sum, or the
                    // calculated value for any other name. The same selection is used by the
                    // median, mode and standard deviation below.
                    string stringValor = this.RetornaStringTipoAgrupamentoEixoY(config);

                    double somatorio = 0;
                    int quantidade = 0;
                    foreach (ChartSeries serie in grafico.Series)
                    {
                        foreach (ValoresGrafico valor in (List<ValoresGrafico>)serie.Tag)
                        {
                            if (stringValor == "ValorYContagem")
                            {
                                somatorio += valor.ValorYContagem;
                            }
                            else if (stringValor == "ValorYSoma")
                            {
                                somatorio += valor.ValorYSoma;
                            }
                            else
                            {
                                somatorio += valor.ValorYCalculado;
                            }

                            quantidade += 1;
                        }
                    }

                    var media = somatorio / quantidade;

                    var grafMedia = new HorizontalLineAnnotation();
                    grafMedia.Tag = 0;
                    grafMedia.X1 = -0.5;
                    grafMedia.X2 = quantidade;
                    grafMedia.Y1 = media;
                    grafMedia.Stroke = Brushes.DarkGray;
                    grafMedia.StrokeThickness = 2;
                    grafMedia.ShowAxisLabel = true;
                    grafMedia.CoordinateUnit = CoordinateUnit.Data;

                    grafico.Annotations.Add(grafMedia);
                }

                // Runs whether or not the mean is active, so the operation buttons are refreshed
                // after a toggle off as well.
                this.BotoesOperacaoAtivosInativos();
            }
        }
        #endregion [Média Aritmética]

        #region [Mediana aritmética]
        /// <summary>
        /// Draws the median of all pooled Y values as a lime green line tagged 1. Old median lines
        /// are removed first, even when the operation has been switched off.
        /// </summary>
        private void CalculaMediana(SfChart grafico)
        {
            using (new WaitCursor(TipoCursor.Grafico))
            {
                ConfiguracoesGrafico config = ((ConfiguracoesGrafico)grafico.Tag);

                #region Remove Gráfico de Mediana existente
                foreach (Annotation anotacao in grafico.Annotations.Where(x => (int)x.Tag == 1).ToList())
                {
                    grafico.Annotations.Remove(anotacao);
                }
                #endregion

                var stringValor = this.RetornaStringTipoAgrupamentoEixoY(config);

                if (config.OperacaoMedianaAtiva)
                {
                    int quantidade = 0;
                    List<double> valores = new List<double>();
                    foreach (ChartSeries serie in grafico.Series)
                    {
                        foreach (ValoresGrafico valor in (List<ValoresGrafico>)serie.Tag)
                        {
                            if (stringValor == "ValorYContagem")
                            {
                                valores.Add(valor.ValorYContagem);
                            }
                            else if (stringValor == "ValorYSoma")
                            {
                                valores.Add(valor.ValorYSoma);
                            }
                            else
                            {
                                valores.Add(valor.ValorYCalculado);
                            }
                            // quantidade always equals valores.Count here, so it can index the
                            // sorted list directly.
                            quantidade += 1;
                        }
                    }

                    var mediana = (double)0;
                    // The values must be sorted before the middle index is taken. For example, 4
                    // values {1,3,5,9} give (3+5)/2 = 4, and 3 values {1,3,5} give 3. With no
                    // values the median is NaN, as the mean is.
                    valores = valores.OrderBy(x => x).ToList();
                    if (quantidade == 0)
                    {
                        mediana = double.NaN;
                    }
                    else if (quantidade % 2 == 0)
                    {
                        mediana = (valores[quantidade / 2 - 1] + valores[quantidade / 2]) / 2;
                    }
                    else
                    {
                        mediana = valores[quantidade / 2];
                    }

                    var grafMediana = new HorizontalLineAnnotation();
                    grafMediana.Tag = 1;
                    grafMediana.X1 = -0.5;
                    grafMediana.X2 = quantidade;
                    grafMediana.Y1 = mediana;
                    grafMediana.Stroke = Brushes.LimeGreen;
                    grafMediana.StrokeThickness = 2;
                    grafMediana.ShowAxisLabel = true;
                    grafMediana.CoordinateUnit = CoordinateUnit.Data;

                    grafico.Annotations.Add(grafMediana);
                }

                this.BotoesOperacaoAtivosInativos();
            }
        }
        #endregion [Mediana aritmética]

        #region [Moda aritmética]
        /// <summary>
        /// Draws a red line tagged 2 at each most frequent Y value, skipping zeros. Ties produce
        /// one line per value. For example, 3, 3, 5, 5, 7 gives counts 3:2, 5:2 and 7:1, so lines
        /// are drawn at 3 and 5. Values are compared as exact doubles, so 2.0 and 2.0000001 count
        /// separately.
        /// </summary>
        private void CalculaModa(SfChart grafico)
        {
            using (new WaitCursor(TipoCursor.Grafico))
            {
                ConfiguracoesGrafico config = ((ConfiguracoesGrafico)grafico.Tag);

                #region Remove Gráfico de Moda existente
                foreach (Annotation anotacao in grafico.Annotations.Where(x => (int)x.Tag == 2).ToList())
                {
                    grafico.Annotations.Remove(anotacao);
                }
                #endregion

                var stringValor = this.RetornaStringTipoAgrupamentoEixoY(config);

                if (config.OperacaoModaAtiva)
                {
                    int quantidade = 0;
                    Dictionary<double, int> valores = new Dictionary<double, int>();
                    foreach (ChartSeries serie in grafico.Series)
                    {
                        foreach (ValoresGrafico valor in (List<ValoresGrafico>)serie.Tag)
                        {
                            double valorEscolhido = (double)0;
                            switch (stringValor)
                            {
                                case "ValorYContagem":
                                    valorEscolhido = valor.ValorYContagem;
                                    break;
                                case "ValorYSoma":
                                    valorEscolhido = valor.ValorYSoma;
                                    break;
                                default:
                                    valorEscolhido = valor.ValorYCalculado;
                                    break;
                            }
                            // Zero values are left out of both the frequency table and quantidade,
                            // so they can neither be a mode nor widen the line.
                            if (valorEscolhido != 0)
                            {
                                if (!valores.ContainsKey(valorEscolhido))
                                {
                                    valores[valorEscolhido] = 1;
                                }
                                else
                                {
                                    valores[valorEscolhido]++;
                                }
                                quantidade += 1;
                            }
                        }
                    }

                    // If no value repeats, which includes an empty table, the sample has no mode.
                    // The user is told, the flag is switched off, and the method returns before
                    // the button refresh. This check also keeps Max below from running on an empty
                    // table.
                    if (valores.Count(x => x.Value > 1) == 0)
                    {
                        CbMessageBox.Show(Lang.Message("Nao_e_possivel_tracar_uma_moda_pois_a_amostragem_e_Amodal"), Lang.Label("Grafico"));
                        config.OperacaoModaAtiva = false;
                        return;
                    }

                    int maiorQuantidade = valores.Max(x => x.Value);
                    foreach (var elemento in valores.Where(x => x.Value == maiorQuantidade))
                    {
                        var moda = elemento.Key;

                        var grafModa = new HorizontalLineAnnotation();
                        grafModa.Tag = 2;
                        grafModa.X1 = -0.5;
                        grafModa.X2 = quantidade;
                        grafModa.Y1 = moda;
                        grafModa.Stroke = Brushes.IndianRed;
                        grafModa.StrokeThickness = 2;
                        grafModa.ShowAxisLabel = true;
                        grafModa.CoordinateUnit = CoordinateUnit.Data;
                        grafico.Annotations.Add(grafModa);
                    }
                }

                this.BotoesOperacaoAtivosInativos();
            }
        }
        #endregion [Moda aritmética]

        #region [Desvio Padrão aritmético]
        /// <summary>
        /// Draws two yellow lines tagged 3 at mean ± population standard deviation, dividing by N
        /// rather than N − 1. For example, 2, 4, 4, 4, 5, 5, 7, 9 have mean 5 and squared
        /// deviations summing to 32. 32 / 8 = 4, whose square root is 2, so the lines sit at 7 and
        /// 3.
        /// </summary>
        private void CalculaDesvioPadrao(SfChart grafico)
        {
            using (new WaitCursor(TipoCursor.Grafico))
            {
                ConfiguracoesGrafico config = ((ConfiguracoesGrafico)grafico.Tag);
                // Unlike the other operations, the button refresh runs here, before the old lines
                // are removed and the new ones computed.
                this.BotoesOperacaoAtivosInativos();

                string stringValor = this.RetornaStringTipoAgrupamentoEixoY(config);

                #region Remove os pontos do Desvio Padrão anterior
                // Both bounds share tag 3, so this single removal clears the upper and lower line
                // together.
                foreach (Annotation anotacao in grafico.Annotations.Where(x => (int)x.Tag == 3).ToList())
                {
                    grafico.Annotations.Remove(anotacao);
                }
                #endregion Remove os pontos do Desvio Padrão anterior

                if (config.OperacaoDesvioPadraoAtiva)
                {
                    double somatorio = 0;
                    int quantidade = 0;
                    List<double> valores = new List<double>();
                    foreach (ChartSeries serie in grafico.Series)
                    {
                        var valoresGrafico = (List<ValoresGrafico>)serie.Tag;
                        // Declared per series but assigned on every point, so it always holds the
                        // current point's chosen Y value.
                        double valorEscolhido = 0;
                        foreach (ValoresGrafico valor in valoresGrafico)
                        {
                            if (stringValor == "ValorYContagem")
                            {
                                valorEscolhido = valor.ValorYContagem;
                            }
                            else if (stringValor == "ValorYSoma")
                            {
                                valorEscolhido = valor.ValorYSoma;
                            }
                            else
                            {
                                valorEscolhido = valor.ValorYCalculado;
                            }

                            somatorio += valorEscolhido;
                            valores.Add(valorEscolhido);
                            quantidade += 1;
                        }
                    }

                    // With no points, the mean, variance and deviation all become NaN.
                    var media = somatorio / quantidade;
                    double somatorioMedias = 0;
                    foreach (var valor in valores)
                    {
                        somatorioMedias += Math.Pow(valor - media, 2);
                    }
                    somatorioMedias /= quantidade;
                    var desvioPadrao = Math.Sqrt(somatorioMedias);

                    var sup = media + desvioPadrao;
                    var inf = media - desvioPadrao;

                    var grafDesvioPadraoSup = new HorizontalLineAnnotation();
                    grafDesvioPadraoSup.Tag = 3;
                    grafDesvioPadraoSup.X1 = -0.5;
                    grafDesvioPadraoSup.X2 = quantidade;
                    grafDesvioPadraoSup.Y1 = sup;
                    grafDesvioPadraoSup.Stroke = Brushes.Yellow;
                    grafDesvioPadraoSup.StrokeThickness = 2;
                    grafDesvioPadraoSup.ShowAxisLabel = true;
                    grafDesvioPadraoSup.CoordinateUnit = CoordinateUnit.Data;

                    grafico.Annotations.Add(grafDesvioPadraoSup);

                    var grafDesvioPadraoInf = new HorizontalLineAnnotation();
                    grafDesvioPadraoInf.Tag = 3;
                    grafDesvioPadraoInf.X1 = -0.5;
                    grafDesvioPadraoInf.X2 = quantidade;
                    grafDesvioPadraoInf.Y1 = inf;
                    grafDesvioPadraoInf.Stroke = Brushes.Yellow;
                    grafDesvioPadraoInf.StrokeThickness = 2;
                    grafDesvioPadraoInf.ShowAxisLabel = true;
                    grafDesvioPadraoInf.CoordinateUnit = CoordinateUnit.Data;

                    grafico.Annotations.Add(grafDesvioPadraoInf);
                }
            }
        }
        #endregion [Desvio Padrão aritmético]

        /// <summary>
        /// Clear removes every annotation on the chart, not only the tagged operation lines, and
        /// then the regression is removed. The Ativa flags in the config are not reset, so a later
        /// RecalcularOperacoes redraws the active operations.
        /// </summary>
        private void RemoveOperacoes(SfChart grafico)
        {
            using (new WaitCursor(TipoCursor.Grafico))
            {
                grafico.Annotations.Clear();
                this.RemoverRegressao(grafico);
            }
        }

        /// <summary>
        /// Reruns each operation whose flag is set, for example after the chart data changes. Each
        /// one removes its own tagged lines before drawing, so repeated calls do not duplicate
        /// lines. CalculaModa may switch its own flag off when the data has no mode. No wait cursor
        /// is set here, because each called method sets its own.
        /// </summary>
        private void RecalcularOperacoes(SfChart grafico)
        {
            var config = ((ConfiguracoesGrafico)grafico.Tag);
            if (config.OperacaoMediaAtiva)
            {
                this.CalculaMedia(grafico);
            }
            if (config.OperacaoMedianaAtiva)
            {
                this.CalculaMediana(grafico);
            }
            if (config.OperacaoModaAtiva)
            {
                this.CalculaModa(grafico);
            }
            if (config.OperacaoDesvioPadraoAtiva)
            {
                this.CalculaDesvioPadrao(grafico);
            }
            if (config.OperacaoRegressaoAtiva)
            {
                // Regression runs last, after the four annotation-based operations.
                this.CalculaRegressao(grafico);
            }
        }
        #endregion [Operações de Gráfico]
    }
}
