/*
 * A WPF user control that draws two column series side by side over one category axis, fed from
 * one of four entity lists. Each constructor binds both series to the same list and chooses the
 * category and value property paths. When values are monetary, it re-sorts by credit, scales the
 * Y-axis labels to thousands, millions or billions, adds the matching localized suffix to the
 * title, and builds tooltips with FormatarToolTipDoGrafico. An empty list ends setup early,
 * leaving Y paths, legends and label formats as declared in XAML. The mouse-wheel handler turns
 * chart zooming on only while left Ctrl is held.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCItemGraficoBarraCategoriaDashboard.xaml
    /// </summary>
    public partial class UCItemGraficoBarraCategoriaDashboard : UserControl
    {
        /// <summary>
        /// Builds the chart from SimbaCasoSelecionado records. eixoX is the category property for
        /// both series, valor_1 and valor_2 are the value properties of the first and second
        /// series, and formato becomes the data-label format on both.
        /// </summary>
        public UCItemGraficoBarraCategoriaDashboard(string titulo, List<SimbaCasoSelecionado> listaDados_1
            , string eixoX, string valor_1, string valor_2, string legenda_1, string legenda_2, string labelEixoX, string labelEixoY
            , string formato, bool valorMonetario, bool mostrarInvestigadoToolTip)

        {
            // Must run first: the named elements (tbTituloGrafico, chtBarra_1, lbEixoY and others)
            // are created by InitializeComponent and are null before it.
            this.InitializeComponent();

            tbTituloGrafico.Text = titulo;

            ((ColumnSeries)chtBarra_1).ItemsSource = listaDados_1;

            ((ColumnSeries)chtBarra_2).ItemsSource = listaDados_1;

            ((ColumnSeries)chtBarra_1).XBindingPath = eixoX;
            ((ColumnSeries)chtBarra_1).ShowTooltip = true;

            ((ColumnSeries)chtBarra_2).ShowTooltip = true;

            // Returning here keeps the Max call below from running on an empty sequence, which
            // would throw InvalidOperationException. Both series are still bound, with tooltips on
            // and the first series' X path set.
            if (listaDados_1.Count == 0)
            {
                return;
            }

            // Both series get the same descending-credit order, so the two columns for one
            // category stay paired under the same X position.
            if (valorMonetario)
            {
                ((ColumnSeries)chtBarra_1).ItemsSource = listaDados_1.OrderByDescending(item => item.Credito);

                ((ColumnSeries)chtBarra_2).ItemsSource = listaDados_1.OrderByDescending(item => item.Credito);

                // The axis scale comes from the largest Debito value, even though the columns are
                // ordered by Credito.
                double max = listaDados_1.Max(x => x.Debito);


                // Only the first record's Nome decides the tooltip label for every column. If it
                // is null or empty, every tooltip shows Conta instead.
                if (!string.IsNullOrEmpty(listaDados_1.FirstOrDefault().Nome))
                {
                    ((ColumnSeries)chtBarra_1).TooltipTemplate = FormatarToolTipDoGrafico("Nome", "debito");
                    ((ColumnSeries)chtBarra_2).TooltipTemplate = FormatarToolTipDoGrafico("Nome", "credito");
                }
                else
                {
                    ((ColumnSeries)chtBarra_1).TooltipTemplate = FormatarToolTipDoGrafico("Conta", "debito");
                    ((ColumnSeries)chtBarra_2).TooltipTemplate = FormatarToolTipDoGrafico("Conta", "credito");
                }

                // Division is strict greater-than. For example, max 4,200,000,000 gives 4.2 > 1,
                // so labels use "0,,," (each trailing comma divides by 1000) and show 4. Exactly
                // 1,000,000,000 gives 1, which is not > 1, so it falls to the millions branch and
                // shows 1000.
                if (max / 1000000000 > 1)
                {
                    lbEixoY.LabelFormat = "0,,,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Bilhoes");
                }
                else if (max / 1000000 > 1)
                {
                    lbEixoY.LabelFormat = "0,,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Milhoes");
                }
                else if (max / 1000 > 1)
                {
                    lbEixoY.LabelFormat = "0,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Mil");
                }
                else
                {
                    lbEixoY.LabelFormat = "0";
                    // Only this constructor's under-thousand branch sets the Y header, to the
                    // localized "Volume". In every other branch the header keeps its XAML value.
                    lbEixoY.Header = Lang.Label("Volume");
                }
            }
            else
            {
                // In the non-monetary case, tooltips are replaced only when the first record has a
                // Nome. Otherwise both series keep the chart's default tooltip.
                if (!string.IsNullOrEmpty(listaDados_1.FirstOrDefault().Nome))
                {
                    ((ColumnSeries)chtBarra_1).TooltipTemplate = FormatarToolTipDoGrafico("Nome", "Origem");
                    ((ColumnSeries)chtBarra_2).TooltipTemplate = FormatarToolTipDoGrafico("Nome", "Destino");

                }
                // An empty label format leaves the axis numbers unformatted, which suits plain
                // counts.
                lbEixoY.LabelFormat = "";

            }

            ((ColumnSeries)chtBarra_1).YBindingPath = valor_1;

            ((ColumnSeries)chtBarra_2).XBindingPath = eixoX;

            ((ColumnSeries)chtBarra_2).YBindingPath = valor_2;

            ((ColumnSeries)chtBarra_1).Label = legenda_1;

            ((ColumnSeries)chtBarra_2).Label = legenda_2;

            // The same formato string formats the data labels of both series, so their labels
            // always match.
            adtLabel_1.SegmentLabelFormat = formato;

            adtLabel_2.SegmentLabelFormat = formato;

            // Forces a synchronous measure and arrange so the new paths, sort and formats show
            // before the control is first displayed.
            chtBarra_1.UpdateLayout();
            chtBarra_2.UpdateLayout();


        }

        /// <summary>
        /// Same flow as the constructor above, for SimbaCasos records. Here the monetary tooltips
        /// always show NomeBanco, with no check of the first record.
        /// </summary>
        public UCItemGraficoBarraCategoriaDashboard(string titulo, List<SimbaCasos> listaDados_1, string eixoX, string valor_1, string valor_2, string legenda_1
            , string legenda_2, string labelEixoX, string labelEixoY, string formato, bool valorMonetario)

        {
            this.InitializeComponent();

            tbTituloGrafico.Text = titulo;

            ((ColumnSeries)chtBarra_1).ItemsSource = listaDados_1;

            ((ColumnSeries)chtBarra_2).ItemsSource = listaDados_1;

            ((ColumnSeries)chtBarra_1).XBindingPath = eixoX;

            ((ColumnSeries)chtBarra_1).ShowTooltip = true;

            ((ColumnSeries)chtBarra_2).ShowTooltip = true;

            // As above, this guards the Max call from an empty list.
            if (listaDados_1.Count == 0)
            {
                return;
            }

            if (valorMonetario)
            {
                ((ColumnSeries)chtBarra_1).ItemsSource = listaDados_1.OrderByDescending(item => item.Credito);

                ((ColumnSeries)chtBarra_2).ItemsSource = listaDados_1.OrderByDescending(item => item.Credito);

                // The scale is again taken from Debito while the order follows Credito.
                double max = listaDados_1.Max(x => x.Debito);

                ((ColumnSeries)chtBarra_1).TooltipTemplate = FormatarToolTipDoGrafico("NomeBanco", "debito");
                ((ColumnSeries)chtBarra_2).TooltipTemplate = FormatarToolTipDoGrafico("NomeBanco", "credito");

                if (max / 1000000000 > 1)
                {
                    lbEixoY.LabelFormat = "0,,,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Bilhoes");
                }
                else if (max / 1000000 > 1)
                {
                    lbEixoY.LabelFormat = "0,,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Milhoes");
                }
                else if (max / 1000 > 1)
                {
                    lbEixoY.LabelFormat = "0,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Mil");
                }
                else
                {
                    // Below a thousand the labels stay whole numbers, and no suffix is added to
                    // the title.
                    lbEixoY.LabelFormat = "0";
                }
            }
            else
            {
                lbEixoY.LabelFormat = "";
                // Non-monetary charts use the caller's Y-axis header. The monetary path keeps the
                // XAML header.
                lbEixoY.Header = labelEixoY;
            }

            ((ColumnSeries)chtBarra_1).YBindingPath = valor_1;

            ((ColumnSeries)chtBarra_2).XBindingPath = eixoX;

            ((ColumnSeries)chtBarra_2).YBindingPath = valor_2;

            ((ColumnSeries)chtBarra_1).Label = legenda_1;

            ((ColumnSeries)chtBarra_2).Label = legenda_2;

            adtLabel_1.SegmentLabelFormat = formato;

            adtLabel_2.SegmentLabelFormat = formato;


            chtBarra_1.UpdateLayout();
            chtBarra_2.UpdateLayout();
        }

        /// <summary>
        /// Builds the chart from PessoaSimba records. bindingLabelX serves as the X path only until
        /// the final setup, where the category becomes DocumentoFormatado and bindingLabelX turns
        /// into the first series' Y path.
        /// </summary>
        public UCItemGraficoBarraCategoriaDashboard(string titulo, List<PessoaSimba> listaPessoas, string bindingLabelX, string bindingLabelY
            , string labelX, string labelY, string legenda_1
            , string legenda_2, bool valorMonetario)

        {
            this.InitializeComponent();

            tbTituloGrafico.Text = titulo;


            ((ColumnSeries)chtBarra_1).ItemsSource = listaPessoas;

            ((ColumnSeries)chtBarra_2).ItemsSource = listaPessoas;

            ((ColumnSeries)chtBarra_1).XBindingPath = bindingLabelX;

            ((ColumnSeries)chtBarra_1).ShowTooltip = true;

            ((ColumnSeries)chtBarra_2).ShowTooltip = true;

            // On an empty list the first series keeps bindingLabelX as its X path, because the
            // reassignment to DocumentoFormatado comes after this return.
            if (listaPessoas.Count == 0)
            {
                return;
            }

            if (valorMonetario)
            {
                ((ColumnSeries)chtBarra_1).ItemsSource = listaPessoas.OrderByDescending(item => item.ResumoTransacoes.MontanteTotalTransacoesCredito);

                ((ColumnSeries)chtBarra_2).ItemsSource = listaPessoas.OrderByDescending(item => item.ResumoTransacoes.MontanteTotalTransacoesCredito);

                // Here the sort and the scale read the same value, the total credited amount, so
                // the tallest sorted column sets the scale.
                double max = listaPessoas.Max(x => x.ResumoTransacoes.MontanteTotalTransacoesCredito);

                ((ColumnSeries)chtBarra_1).TooltipTemplate = FormatarToolTipDoGrafico("Nome", "ResumoTransacoes._montanteTotalTransacoesCredito");
                ((ColumnSeries)chtBarra_2).TooltipTemplate = FormatarToolTipDoGrafico("Nome", "ResumoTransacoes._montanteTotalTransacoesDebito");



                // Same threshold ladder as the other constructors. For example, max 750 fails all
                // three tests and keeps the "0" format with no title suffix.
                if (max / 1000000000 > 1)
                {
                    lbEixoY.LabelFormat = "0,,,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Bilhoes");
                }
                else if (max / 1000000 > 1)
                {
                    lbEixoY.LabelFormat = "0,,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Milhoes");
                }
                else if (max / 1000 > 1)
                {
                    lbEixoY.LabelFormat = "0,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Mil");
                }
                else
                {
                    lbEixoY.LabelFormat = "0";
                }
            }
            else
            {
                ((ColumnSeries)chtBarra_1).TooltipTemplate = FormatarToolTipDoGrafico("Nome", "ResumoTransacoes.ContagemTotalCreditoIdentificado");
                ((ColumnSeries)chtBarra_2).TooltipTemplate = FormatarToolTipDoGrafico("Nome", "ResumoTransacoes.ContagemTotalDebitoIdentificado");

                // In the non-monetary case, tooltips show the identified credit and debit counts,
                // and the header comes from labelY.
                lbEixoY.LabelFormat = "";
                lbEixoY.Header = labelY;
            }

            ((ColumnSeries)chtBarra_1).XBindingPath = "DocumentoFormatado";

            ((ColumnSeries)chtBarra_1).YBindingPath = bindingLabelX;
            
            ((ColumnSeries)chtBarra_2).XBindingPath = "DocumentoFormatado";

            ((ColumnSeries)chtBarra_2).YBindingPath = bindingLabelY;

            ((ColumnSeries)chtBarra_1).Label = legenda_1;

            ((ColumnSeries)chtBarra_2).Label = legenda_2;


            chtBarra_1.UpdateLayout();
            chtBarra_2.UpdateLayout();


        }

        /// <summary>
        /// Same layout as the PessoaSimba constructor, for ContaSimba records. Categories are keyed
        /// by Numero, which also heads each tooltip.
        /// </summary>
        public UCItemGraficoBarraCategoriaDashboard(string titulo, List<ContaSimba> listaContas, string bindingLabelX, string bindingLabelY
            , string labelX, string labelY, string legenda_1
            , string legenda_2, bool valorMonetario)

        {
            this.InitializeComponent();

            tbTituloGrafico.Text = titulo;

            ((ColumnSeries)chtBarra_1).ItemsSource = listaContas;

            ((ColumnSeries)chtBarra_2).ItemsSource = listaContas;

            ((ColumnSeries)chtBarra_1).XBindingPath = bindingLabelX;

            ((ColumnSeries)chtBarra_1).ShowTooltip = true;

            ((ColumnSeries)chtBarra_2).ShowTooltip = true;

            // An empty list stops setup before the Max call, with bindingLabelX left as the first
            // series' X path.
            if (listaContas.Count == 0)
            {
                return;
            }

            if (valorMonetario)
            {
                ((ColumnSeries)chtBarra_1).ItemsSource = listaContas.OrderByDescending(item => item.ResumoTransacoes.MontanteTotalTransacoesCredito);

                ((ColumnSeries)chtBarra_2).ItemsSource = listaContas.OrderByDescending(item => item.ResumoTransacoes.MontanteTotalTransacoesCredito);

                // The scale is taken from the largest credited total, the same value used to order
                // the columns.
                double max = listaContas.Max(x => x.ResumoTransacoes.MontanteTotalTransacoesCredito);

                ((ColumnSeries)chtBarra_1).TooltipTemplate = FormatarToolTipDoGrafico("Numero", "ResumoTransacoes._montanteTotalTransacoesCredito");
                ((ColumnSeries)chtBarra_2).TooltipTemplate = FormatarToolTipDoGrafico("Numero", "ResumoTransacoes._montanteTotalTransacoesDebito");



                if (max / 1000000000 > 1)
                {
                    lbEixoY.LabelFormat = "0,,,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Bilhoes");
                }
                else if (max / 1000000 > 1)
                {
                    lbEixoY.LabelFormat = "0,,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Milhoes");
                }
                else if (max / 1000 > 1)
                {
                    lbEixoY.LabelFormat = "0,";
                    tbTituloGrafico.Text += " " + Lang.Label("Em_Mil");
                }
                else
                {
                    lbEixoY.LabelFormat = "0";
                }
            }
            else
            {
                // Counts are shown without the thousands scaling used for amounts.
                lbEixoY.LabelFormat = "";
                lbEixoY.Header = labelY;
            }

            ((ColumnSeries)chtBarra_1).XBindingPath = "Numero";

            ((ColumnSeries)chtBarra_1).YBindingPath = bindingLabelX;

            ((ColumnSeries)chtBarra_2).XBindingPath = "Numero";

            ((ColumnSeries)chtBarra_2).YBindingPath = bindingLabelY;

            ((ColumnSeries)chtBarra_1).Label = legenda_1;

            ((ColumnSeries)chtBarra_2).Label = legenda_2;


        }


        /// <summary>
        /// Builds in code a tooltip template with two centered, bold, white lines: the record's
        /// label property over its value property. Paths are prefixed with "Item." so they read
        /// through the tooltip's data context to the record behind the column. For example,
        /// ("Nome", "debito") binds "Item.Nome" and "Item.debito".
        /// </summary>
        private DataTemplate FormatarToolTipDoGrafico(string label, string valor)
        {
            DataTemplate template = new DataTemplate();
            // A vertical StackPanel stacks the label line above the value line.
            FrameworkElementFactory stackPanel = new FrameworkElementFactory(typeof(StackPanel));
            stackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Vertical);


            FrameworkElementFactory textBlockNome = new FrameworkElementFactory(typeof(TextBlock));
            // The first line shows the identifying property passed as label.
            textBlockNome.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Item." + label));
            textBlockNome.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            textBlockNome.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            textBlockNome.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
            textBlockNome.SetValue(TextBlock.ForegroundProperty, Brushes.White);
            stackPanel.AppendChild(textBlockNome);

            FrameworkElementFactory textBlockDebito = new FrameworkElementFactory(typeof(TextBlock));
            // The second line shows the value property passed as valor.
            textBlockDebito.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Item." + valor));
            textBlockDebito.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            textBlockDebito.SetValue(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            textBlockDebito.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
            textBlockDebito.SetValue(TextBlock.ForegroundProperty, Brushes.White);
            stackPanel.AppendChild(textBlockDebito);

            // Each tooltip shown creates its own StackPanel from this factory tree.
            template.VisualTree = stackPanel;
            return template;
        }

        /// <summary>
        /// Handles mouse-wheel events. While left Ctrl is held over chtGrafico, wheel zooming is
        /// enabled and the enclosing ScrollViewer is reset. Otherwise zooming is turned off.
        /// </summary>
        private void chtGrafico_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (chtGrafico.IsMouseOver)
                {
                    if (Keyboard.IsKeyDown(Key.LeftCtrl))
                    {
                        crtBehavior.EnableMouseWheelZooming = true;

                        // Looks for an enclosing ScrollViewer, starting from the sender taken as
                        // an SfChart.
                        var scroll = ObjetoVisualHelper.LocalizarParent<ScrollViewer>(sender as SfChart);

                        if (scroll != null)
                        {
                            // Recomputes the scroll extents, moves fully left, and scrolls to the
                            // current vertical offset so the vertical position stays where it was.
                            scroll.InvalidateScrollInfo();
                            scroll.ScrollToLeftEnd();
                            scroll.ScrollToVerticalOffset(scroll.ContentVerticalOffset);
                        }
                    }
                    else
                    {
                        // Without Ctrl the wheel no longer zooms the chart.
                        crtBehavior.EnableMouseWheelZooming = false;

                    }

                }

            }
            catch (Exception ex)
            {
                // Errors are only written to the console and not rethrown, so a failure here does
                // not escape the wheel event.
                Console.WriteLine(ex.Message);
            }

        }
    }
}
