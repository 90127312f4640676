/*
 * Renders log statistics as a Syncfusion chart and lets the user re-sort the chart or select
 * segments to filter a parent dashboard. A caller first runs GetTipoDeGrafico to place the column,
 * bar or pie series from the grid resources into the chart, and then SetValorGrafico to bind data;
 * the other members work on Series[0] and rely on that order. The bound list is kept in
 * _listaSource, so each sort picked in the combo box starts from the original data. Segment
 * selections go to the enclosing UCDashboardLog as a filter key plus the selected segments, and
 * LimparSelecao resets both the selection and the sort choice.
 */
using _solrezo.Caseboard.UI.Analise;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Charts;
using MaterialDesignThemes.Wpf;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Combo box entry for one sort option. Titulo and Icone are recomputed from Tipo on every
    /// read, and any Tipo outside the four sorts gets a shuffle icon and an empty title.
    /// </summary>
    public class ItemOrdenarGrafico
    {
        public string Titulo => this.GetTitulo();
        public PackIconKind Icone => this.GetIcone();
        public OrdenarGraficoLog Tipo { get; set; }

        private PackIconKind GetIcone()
        {
            switch (this.Tipo)
            {
                case OrdenarGraficoLog.QuantidadeCrescente:
                    return PackIconKind.SortVariantAscending;
                case OrdenarGraficoLog.QuantidadeDecrescente:
                    return PackIconKind.SortVariantDescending;
                case OrdenarGraficoLog.AlfabeticoCrescente:
                    return PackIconKind.SortAlphabeticalVariant;
                case OrdenarGraficoLog.AlfabeticoDecrescente:
                    return PackIconKind.SortAlphabeticalReverseVariant; 
                default:
                    return PackIconKind.Shuffle;
            }
        }

        private string GetTitulo()
        {
            switch (this.Tipo)
            {
                case OrdenarGraficoLog.QuantidadeCrescente:
                    return Lang.Label("Quantidade_crescente");
                case OrdenarGraficoLog.QuantidadeDecrescente:
                    return Lang.Label("Quantidade_decrescente");
                case OrdenarGraficoLog.AlfabeticoCrescente:
                    return Lang.Label("Alfabetico_crescente");
                case OrdenarGraficoLog.AlfabeticoDecrescente:
                    return Lang.Label("Alfabetico_decrescente");
                default:
                    return "";
            }
        }
    }

    public partial class UCGraficoLog : UserControl
    {
        public static readonly DependencyProperty TituloBinding =
            DependencyProperty.Register(nameof(Titulo),
        typeof(string), typeof(UCGraficoLog));

        public string Titulo
        {
            get => (string)GetValue(TituloBinding);
            set => SetValue(TituloBinding, value);
        }

        public static readonly DependencyProperty TipoBinding =
            DependencyProperty.Register(nameof(TipoGrafico),
        typeof(TipoGrafico), typeof(UCGraficoLog));

        public TipoGrafico TipoGrafico
        {
            get => (TipoGrafico)GetValue(TipoBinding);
            set => SetValue(TipoBinding, value);
        }

        /// <summary>
        /// Holds the unsorted list from the last SetValorGrafico call, either a
        /// List&lt;ItemAcaoLog&gt; or a List&lt;ItemFerramenta&gt;; the sort methods cast it back
        /// to the type that matches the chart kind.
        /// </summary>
        private object _listaSource { get; set; }

        public UCGraficoLog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Clearing first leaves a single series, so for the three listed kinds Series[0] is the
        /// one chosen here. A TipoGrafico outside those cases leaves the chart with no series, and
        /// later Series[0] access throws.
        /// </summary>
        internal void GetTipoDeGrafico()
        {
            this.sfChart.Series.Clear();
            switch (this.TipoGrafico)
            {
                    case TipoGrafico.Colunas:
                    this.sfChart.Series.Add(this.grdMaster.Resources["chtColunas"] as ColumnSeries);
                    break;
                    case TipoGrafico.Barras:
                    this.sfChart.Series.Add(this.grdMaster.Resources["chtBarras"] as BarSeries);
                    break;
                    case TipoGrafico.Pizza:
                    this.sfChart.Series.Add(this.grdMaster.Resources["chtPizza"] as PieSeries);
                    break;
            }
        }

        private void cbFiltro_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // LimparSelecao sets the combo index to -1, which raises this event with no
                // selected item; the null check ends the handler there.
                ItemOrdenarGrafico itemOrdenar = (ItemOrdenarGrafico)(sender as ComboBox).SelectedItem;
                if (itemOrdenar is null)
                {
                    return;
                }
                // Column charts hold action data and bar charts hold tool data. Pie charts have no
                // case here, so choosing a sort on them does nothing.
                switch (this.TipoGrafico)
                {
                    case TipoGrafico.Colunas:
                        this.FiltrarGraficoDeAcoes(itemOrdenar.Tipo);
                        break;
                    case TipoGrafico.Barras:
                        this.FiltrarGraficoDeFerramentas(itemOrdenar.Tipo);
                        break;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The ordered query is assigned as ItemsSource without being materialized; any other tipo
        /// rebinds the unsorted source.
        /// </summary>
        private void FiltrarGraficoDeFerramentas(OrdenarGraficoLog tipo)
        {
            IEnumerable<ItemFerramenta> itensFiltrados = this._listaSource as IEnumerable<ItemFerramenta>;
            switch (tipo)
            {
                case OrdenarGraficoLog.QuantidadeCrescente:
                    itensFiltrados = itensFiltrados.OrderBy(x => x.Count);
                    break;
                case OrdenarGraficoLog.QuantidadeDecrescente:
                    itensFiltrados = itensFiltrados.OrderByDescending(x => x.Count);
                    break;
                case OrdenarGraficoLog.AlfabeticoCrescente:
                    itensFiltrados = itensFiltrados.OrderBy(x => x.NomeFerramenta);
                    break;
                case OrdenarGraficoLog.AlfabeticoDecrescente:
                    itensFiltrados = itensFiltrados.OrderByDescending(x => x.NomeFerramenta);
                    break;
            }
            this.sfChart.Series[0].ItemsSource = itensFiltrados;
        }

        /// <summary>
        /// Unlike the tool version, each sort here is copied into a new List before binding.
        /// </summary>
        private void FiltrarGraficoDeAcoes(OrdenarGraficoLog tipo)
        {
            List<ItemAcaoLog> itensFiltrados = this._listaSource as List<ItemAcaoLog>;
            switch (tipo)
            {
                case OrdenarGraficoLog.QuantidadeCrescente:
                    itensFiltrados = new List<ItemAcaoLog>(itensFiltrados.OrderBy(x => x.Count));
                    break;
                case OrdenarGraficoLog.QuantidadeDecrescente:
                    itensFiltrados = new List<ItemAcaoLog>(itensFiltrados.OrderByDescending(x => x.Count));
                    break;
                case OrdenarGraficoLog.AlfabeticoCrescente:
                    // Alphabetic sorts use the same field as the X axis, so the bars appear in
                    // label order whether the chart shows IPs or action names.
                    itensFiltrados = new List<ItemAcaoLog>(this.sfChart.Series[0].XBindingPath == "IP" ? itensFiltrados.OrderBy(x => x.IP) : itensFiltrados.OrderBy(x => x.Nome));
                    break;
                case OrdenarGraficoLog.AlfabeticoDecrescente:
                    itensFiltrados = new List<ItemAcaoLog>(this.sfChart.Series[0].XBindingPath == "IP" ? itensFiltrados.OrderByDescending(x => x.IP) : itensFiltrados.OrderByDescending(x => x.Nome));
                    break;
            }
            this.sfChart.Series[0].ItemsSource = itensFiltrados;
        }

        internal void SetCustomPallete()
        {
            this.sfChart.Series[0].ColorModel = Application.Current.Resources["CustomColorPastelEscuro"] as ChartColorModel;
            this.sfChart.Series[0].SegmentColorPath = null;
        }

        /// <summary>
        /// Expects Series[0] to be a PieSeries or a ColumnSeries; any other series makes the as
        /// cast null, and setting YBindingPath then throws. The ip flag chooses whether the
        /// categories are IPs or action names, which also decides the filter key that GetFiltro
        /// returns later.
        /// </summary>
        internal void SetValorGrafico(List<ItemAcaoLog> listaItens, bool ip = false)
        {
            this.sfChart.Series[0].XBindingPath = ip ? "IP" : "Nome";
            if (this.sfChart.Series[0] is PieSeries pizza)
            {
                pizza.YBindingPath = "Count";
            }
            else
            {
                (this.sfChart.Series[0] as ColumnSeries).YBindingPath = "Count";
            }
            this.sfChart.Series[0].ItemsSource = listaItens;
            this._listaSource = listaItens;
            // With more than five categories the axis zooms so that about five fit in the view: 20
            // items give 5 / 20.0 = 0.25, and the scroll bar is turned on. Converting to double
            // keeps 5 / 20 from becoming the integer 0.
            if(listaItens.Count > 5)
            {
                this.lbEixoX.ZoomFactor = 5 / Convert.ToDouble(listaItens.Count);
                this.lbEixoX.EnableScrollBar = true;
            }
            else
            {
                this.lbEixoX.ZoomFactor = 1;
                this.lbEixoX.EnableScrollBar = false;
            }
        }

        /// <summary>
        /// Tool overload. It needs the bar series placed by GetTipoDeGrafico for Barras; otherwise
        /// the BarSeries cast yields null.
        /// </summary>
        internal void SetValorGrafico(List<ItemFerramenta> listaItens)
        {
            this.sfChart.Series[0].XBindingPath = "NomeFerramenta";
            (this.sfChart.Series[0] as BarSeries).YBindingPath = "Count";
            this.sfChart.Series[0].ItemsSource = listaItens;
            this._listaSource = listaItens;
            if (listaItens.Count > 5)
            {
                this.lbEixoX.ZoomFactor = 5 / Convert.ToDouble(listaItens.Count);
                this.lbEixoX.EnableScrollBar = true;
            }
            else
            {
                this.lbEixoX.ZoomFactor = 1;
                this.lbEixoX.EnableScrollBar = false;
            }
        }

        /// <summary>
        /// Any failure, including having no UCDashboardLog ancestor, is shown as an error message
        /// instead of propagating.
        /// </summary>
        private void sfChart_SelectionChanged(object sender, ChartSelectionChangedEventArgs e)
        {
            try
            {
                UCDashboardLog dashLog = ObjetoVisualHelper.LocalizarParent<UCDashboardLog>(this);
                if (dashLog is null)
                {
                    throw new Exception("Nenhum controle encontrado");
                }
                var objetoAtivo = e.SelectedSegments;
                // The filter key comes from the current X binding, so the dashboard knows whether
                // the selected segments are IPs, actions or tools.
                var filtro = this.GetFiltro(this.sfChart.Series[0].XBindingPath);
                dashLog.AtualizarFiltros(filtro, objetoAtivo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Any path other than IP or Nome, such as the NomeFerramenta path set by the tool
        /// overload, maps to Ferramenta.
        /// </summary>
        private string GetFiltro(string bindingPath)
        {
            if (bindingPath == "IP")
            {
                return "IP";
            }
            if (bindingPath == "Nome")
            {
                return "Acao";
            }
            return "Ferramenta";
        }

        internal void LimparSelecao()
        {
            // Selection is switched to one segment at a time while the index moves to 0 and then
            // to -1, and multiple-segment selection is restored afterwards. Pie charts have no
            // case, so their selection index is not touched here.
            this.selectionBehavior.SelectionStyle = SelectionStyle.SingleSegment;
            switch (this.TipoGrafico)
            {
                case TipoGrafico.Colunas:
                    (this.sfChart.Series[0] as ColumnSeries).SelectedIndex = 0;
                    (this.sfChart.Series[0] as ColumnSeries).SelectedIndex = -1;
                    break;
                case TipoGrafico.Barras:
                    (this.sfChart.Series[0] as BarSeries).SelectedIndex = 0;
                    (this.sfChart.Series[0] as BarSeries).SelectedIndex = -1;
                    break;
            }
            this.selectionBehavior.SelectionStyle = SelectionStyle.MultipleSegment;
            // Clears the sort choice; the SelectionChanged event this raises ends early on the
            // null item, so nothing is re-sorted.
            this.cbFiltro.SelectedIndex = -1;
        }

        private void btnLimparSelecao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.LimparSelecao();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
            }
        }
    }
}
