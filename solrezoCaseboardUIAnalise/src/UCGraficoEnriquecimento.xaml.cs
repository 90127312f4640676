/*
 * A chart control draws query counts from enrichment log rows as a single series whose kind
 * depends on Tipo: columns for the general view and bars for the per-service view.
 * MontarGraficoDeConsultas must run after Tipo is set, because the filtering, sorting, selection
 * and clearing code all work on Series[0]. Filtered rows are regrouped into points by a helper and
 * assigned as that series' ItemsSource, while sorting only reorders the points already shown.
 * Segment selections are passed up to the enclosing log control so the rest of the dashboard can
 * react to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Charts;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCGraficoEnriquecimento : UserControl
    {
        public static readonly DependencyProperty TituloProperty = DependencyProperty.Register("Titulo",
                                                                                             typeof(string),
                                                                                             typeof(UCGraficoEnriquecimento));

        public string Titulo
        {
            get { return (string)GetValue(TituloProperty); }
            set { SetValue(TituloProperty, value); }
        }

        /// <summary>
        /// Registered with no default, so Tipo starts at the enum's default value and decides both
        /// the series kind and how points are grouped.
        /// </summary>
        public static readonly DependencyProperty TipoProperty = DependencyProperty.Register("Tipo",
                                                                                             typeof(GraficoConsulta),
                                                                                             typeof(UCGraficoEnriquecimento));

        public GraficoConsulta Tipo
        {
            get { return (GraficoConsulta)GetValue(TipoProperty); }
            set { SetValue(TipoProperty, value); }
        }

        public UCGraficoEnriquecimento()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A Tipo matching neither case adds no series, and a second call adds another series while
        /// the other methods keep using only the first.
        /// </summary>
        internal void MontarGraficoDeConsultas(List<LogEnriquecimento> registros)
        {
            switch (Tipo)
            {
                case GraficoConsulta.Geral:
                    PrepararGraficoDeColunas(registros);
                    break;
                case GraficoConsulta.Servico:
                    PrepararGraficoDeBarras(registros);
                    break;
            }
        }

        /// <summary>
        /// Bars take each segment's color from the point's Cor brush through SegmentColorPath.
        /// </summary>
        private void PrepararGraficoDeBarras(List<LogEnriquecimento> registros)
        {
            var series = new BarSeries()
            {
                EnableAnimation = true,
                SegmentSpacing = 0,
                XBindingPath = "Item",
                YBindingPath = "Count",
                SegmentColorPath = "Cor",
                SegmentSelectionBrush = System.Windows.Application.Current.Resources[$"Vermelho4Sec"] as SolidColorBrush,
                AdornmentsInfo = new ChartAdornmentInfo()
                {
                    ShowLabel = true,
                    LabelPosition = AdornmentsLabelPosition.Inner,
                    Background = Brushes.Transparent,
                    SegmentLabelContent = LabelContent.YValue
                },
                ItemsSource = EnriquecimentoHelper.GetSourceGrafico(registros, Tipo)
            };

            this.sfChart.Series.Add(series);
        }

        /// <summary>
        /// Columns are colored from the custom palette resource instead of a per-point brush, so
        /// the points' Cor values are not used here.
        /// </summary>
        private void PrepararGraficoDeColunas(List<LogEnriquecimento> registros)
        {
            var series = new ColumnSeries()
            {
                EnableAnimation = true,
                SegmentSpacing = 0,
                XBindingPath = "Item",
                YBindingPath = "Count",
                Palette = ChartColorPalette.Custom,
                SegmentSelectionBrush = System.Windows.Application.Current.Resources[$"Vermelho4Sec"] as SolidColorBrush,
                ColorModel = System.Windows.Application.Current.Resources[$"CustomColorPastelEscuro"] as ChartColorModel,
                AdornmentsInfo = new ChartAdornmentInfo()
                {
                    ShowLabel = true,
                    LabelPosition = AdornmentsLabelPosition.Inner,
                    Background = Brushes.Transparent,
                    SegmentLabelContent = LabelContent.YValue
                },
                ItemsSource = EnriquecimentoHelper.GetSourceGrafico(registros, Tipo)
            };

            this.sfChart.Series.Add(series);
        }

        /// <summary>
        /// Replaces the points of the first series, so a series must already have been added by
        /// MontarGraficoDeConsultas.
        /// </summary>
        internal void AtualizarSource(IEnumerable<LogEnriquecimento> registrosFiltrados, string filtroEixoX = "")
        {
            this.sfChart.Series[0].ItemsSource = EnriquecimentoHelper.GetSourceGrafico(registrosFiltrados, Tipo, filtroEixoX);
        }

        internal void AlterarEixoX(string filtro, IEnumerable<LogEnriquecimento> registrosFiltrados)
        {
            if (Tipo == GraficoConsulta.Servico) //O tipo serviço não tem filtro
                return;

            AtualizarSource(registrosFiltrados.ToList(), filtro);
        }

        /// <summary>
        /// Sorts the points already shown rather than regrouping the rows; for example, counts 5, 2
        /// and 9 in ascending order become 2, 5 and 9.
        /// </summary>
        private void cbFiltro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.cbFiltro.SelectedItem == null)
                    return;

                switch ((this.cbFiltro.SelectedItem as ItemOrdenarGrafico).Tipo)
                {
                    case OrdenarGraficoLog.QuantidadeCrescente:
                        // Each case assigns a new list, so the series receives a changed
                        // ItemsSource and redraws.
                        this.sfChart.Series[0].ItemsSource = (this.sfChart.Series[0].ItemsSource as List<ItemGraficoConsulta>).OrderBy(x => x.Count).ToList();
                        break;
                    case OrdenarGraficoLog.QuantidadeDecrescente:
                        this.sfChart.Series[0].ItemsSource = (this.sfChart.Series[0].ItemsSource as List<ItemGraficoConsulta>).OrderByDescending(x => x.Count).ToList();
                        break;
                    case OrdenarGraficoLog.AlfabeticoCrescente:
                        // Alphabetical order uses the default string comparer, which follows the
                        // current culture.
                        this.sfChart.Series[0].ItemsSource = (this.sfChart.Series[0].ItemsSource as List<ItemGraficoConsulta>).OrderBy(x => x.Item).ToList();
                        break;
                    case OrdenarGraficoLog.AlfabeticoDecrescente:
                        this.sfChart.Series[0].ItemsSource = (this.sfChart.Series[0].ItemsSource as List<ItemGraficoConsulta>).OrderByDescending(x => x.Item).ToList();
                        break;
                }

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void sfChart_SelectionChanged(object sender, ChartSelectionChangedEventArgs e)
        {
            try
            {
                // All currently selected segments are passed on, not only the one just clicked,
                // because selection is multiple outside the clearing handler.
                IEnumerable<ItemGraficoConsulta> itensSelecionados = e.SelectedSegments.Select(x => x.Item).Cast<ItemGraficoConsulta>();
                // If no enclosing log control is found, the selection is ignored.
                UCLogEnriquecimento parent = ObjetoVisualHelper.LocalizarParent<UCLogEnriquecimento>(this);

                if (parent == null)
                    return;

                parent.AplicarSelecaoDeSegmentoNoDashboard(itensSelecionados, Tipo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Single style lets selecting the first segment replace the whole multiple selection, and
        /// setting -1 afterwards leaves nothing selected. Multiple selection is then restored for
        /// later clicks.
        /// </summary>
        private void btnLimparSelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.selectionBehavior.SelectionStyle = SelectionStyle.Single;

                switch (Tipo)
                {
                    case GraficoConsulta.Geral:
                        (this.sfChart.Series[0] as ColumnSeries).SelectedIndex = 0;
                        (this.sfChart.Series[0] as ColumnSeries).SelectedIndex = -1;
                        break;
                    case GraficoConsulta.Servico:
                        (this.sfChart.Series[0] as BarSeries).SelectedIndex = 0;
                        (this.sfChart.Series[0] as BarSeries).SelectedIndex = -1;
                        break;
                }

                this.selectionBehavior.SelectionStyle = SelectionStyle.Multiple;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Enriquecimento_de_Dados"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
