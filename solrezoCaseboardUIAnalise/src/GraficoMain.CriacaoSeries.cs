/*
 * Builds one chart series from a list of Grafico.ValoresGrafico rows and appends it to an SfChart,
 * picking the series class from a TiposGraficos value. Ordering comes from the
 * Grafico.ConfiguracoesGrafico kept in the chart's Tag. For axis "X" the rows are reordered here
 * before binding, for axis "Y" the series sorts its own points by Y, and for any other value the
 * rows keep the caller's order. Every case takes model metadata from the first row, binds X to
 * ValorLabelExibicao and Y to the property named by bindY, and draws adornments, tooltips and
 * palettes from GetAdornmentInfo, GetTooltip and GetCustomPalette of this same partial class.
 */
using _solrezo.Caseboard.Entities;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Estilos de Nomenclatura", Justification = "<Pendente>")]
    public partial class GraficoMain : ChromelessWindow
    {
        /// <summary>
        /// Preconditions: grafico.Tag must hold a Grafico.ConfiguracoesGrafico. itemSource needs at
        /// least one row whenever tipo matches a case, because every case reads itemSource.First(),
        /// and on an empty list that throws InvalidOperationException. bindY is used verbatim as
        /// the Y binding path on each row. listaObjetos is handed unchanged to the ListaObjetos
        /// property of the custom series. A tipo that no case lists adds nothing and returns
        /// without error. Sorting never reorders the caller's list object: the "X" path replaces
        /// the local reference with a new sorted list.
        /// </summary>
        private void CriarSerieParaGrafico(SfChart grafico, TiposGraficos tipo, List<Grafico.ValoresGrafico> itemSource, object listaObjetos, string label, string bindY)
        {
            try
            {
                // This is a direct cast, not an as-cast. A Tag of another type throws
                // InvalidCastException. A null Tag gives a null configuracao, so the EixoOrdenacao
                // read on the next line throws NullReferenceException. Both failures leave the
                // method through the rethrow at the end, before any series is created.
                var configuracao = (Grafico.ConfiguracoesGrafico)grafico.Tag;

                // The axis name is compared with ordinary case-sensitive string equality. Only the
                // exact text "X" runs this pre-sort, and only the exact text "Y" enables the
                // per-series SortBy in the cases below. A value such as "x", "y", an empty string
                // or null does neither, so the chart draws the rows in the order the caller
                // supplied, with IsSortData left false.
                if (configuracao.EixoOrdenacao == "X")
                {
                    // The total of the original label values picks the sort key: a positive total
                    // sorts on ValorLabelOriginal, anything else sorts on ValorLabelExibicao.
                    // Example: originals 3, 1, 2 sum to 6, so Crescente gives the order 1, 2, 3.
                    // Originals that are all 0 sum to 0, so the rows are ordered by display label
                    // instead. A mix such as 5 and -5 also sums to 0 and takes the display-label
                    // path. An empty list sums to 0 as well and reaches the display-label branch
                    // harmlessly, but then fails at First() in the switch.
                    if (itemSource.Sum(x => x.ValorLabelOriginal) > 0)
                    {
                        // Any Ordenacao other than Crescente falls to the descending branch, not
                        // only an explicit descending value. Every SortDirection ternary in the
                        // cases below applies the same two-way rule.
                        if (configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente)
                        {
                            // OrderBy is a stable sort, so rows with equal keys keep their
                            // incoming relative order. ToList materialises a fresh list, so from
                            // here on itemSource points to the sorted copy. That copy is what
                            // ItemsSource and Tag receive below.
                            itemSource = itemSource.OrderBy(x => x.ValorLabelOriginal).ToList();
                        }
                        else
                        {
                            // This is the descending variant on the same numeric key.
                            // OrderByDescending is stable too, so ties still keep the order in
                            // which the caller listed them.
                            itemSource = itemSource.OrderByDescending(x => x.ValorLabelOriginal).ToList();
                        }
                    }
                    else
                    {
                        if (configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente)
                        {
                            // This is the fallback key, used when the original values carry no
                            // positive total. The comparison uses the default comparer of
                            // ValorLabelExibicao's type, the same property the X axis binds to.
                            // The resulting order therefore matches the order of the category
                            // labels the user sees.
                            itemSource = itemSource.OrderBy(x => x.ValorLabelExibicao).ToList();
                        }
                        else
                        {
                            itemSource = itemSource.OrderByDescending(x => x.ValorLabelExibicao).ToList();
                        }
                    }
                }

                // Each case builds a series object, fills it in, sets its sort flags and only then
                // adds it to grafico.Series. A failure in any setter before that Add leaves the
                // chart without a partly configured series from this call. The Piramide case is
                // the one exception, because its loop changes existing series before the Add.
                switch (tipo)
                {
                    case TiposGraficos.Colunas:
                        // Columns get the dark-blue resource brush for selection and a
                        // SegmentSpacing of 0.1 between adjacent columns. Unlike the other cases,
                        // no TooltipTemplate is assigned here. ShowTooltip therefore shows
                        // whatever tooltip template the series has by default.
                        var seriesColunas = new SerieColunas();
                        // The first row, taken after any sort above, supplies these four model
                        // values for the whole series. Rows further down the list are never
                        // consulted for them, so reordering the list can change which row's values
                        // the series carries.
                        seriesColunas.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        seriesColunas.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        seriesColunas.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        seriesColunas.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        // ItemsSource and Tag point to the same list instance. Code that reads the
                        // series' Tag later therefore sees exactly the rows being drawn, in
                        // drawing order, including the "X" sort done above.
                        seriesColunas.ItemsSource = itemSource;
                        seriesColunas.ListaObjetos = listaObjetos;
                        seriesColunas.Tag = itemSource;
                        seriesColunas.Label = label;                        
                        // X binds through nameof, so a rename of ValorLabelExibicao updates this
                        // path with it. The Y path is the caller's plain string, and a property
                        // rename would not update it.
                        seriesColunas.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        seriesColunas.YBindingPath = bindY;
                        seriesColunas.LegendIcon = ChartLegendIcon.Circle;
                        seriesColunas.ShowTooltip = true;
                        seriesColunas.SegmentSpacing = 0.1;
                        seriesColunas.AdornmentsInfo = GetAdornmentInfo(grafico);
                        // The as-cast yields null instead of throwing when the AzulEscuroCaseboard
                        // resource is absent or is not a SolidColorBrush. In that case the
                        // selection brush is simply left null.
                        seriesColunas.SegmentSelectionBrush = Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush;
                        // With ListenPropertyChange on, the series reacts when a row raises a
                        // property change notification. A row whose bound values change later is
                        // redrawn without the series being rebuilt.
                        seriesColunas.ListenPropertyChange = true;
                        // IsSortData starts false, so the chart draws points in list order: either
                        // the order fixed by the "X" block or the caller's own order. Only the "Y"
                        // block right after switches sorting on.
                        seriesColunas.IsSortData = false;
                        seriesColunas.VisibilityOnLegend = Visibility.Visible;

                        // Under axis "Y" the list was left untouched above. The series sorts its
                        // points by Y value itself, ascending only when Ordenacao is Crescente.
                        // Example: Y values 7, 2, 5 draw as 2, 5, 7 for Crescente and as 7, 5, 2
                        // otherwise.
                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            seriesColunas.IsSortData = true;
                            seriesColunas.SortBy = SortingAxis.Y;
                            seriesColunas.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        // The series is appended, not inserted. Its position among the chart's
                        // series therefore follows whatever earlier calls already added.
                        grafico.Series.Add(seriesColunas);

                        break;

                    case TiposGraficos.Dispersao:
                        // Scatter points take GetTooltip's template and a plain gray selection
                        // brush instead of the dark-blue resource. No palette is set, so the color
                        // handling matches the line and area cases.
                        var seriesDispersao = new SerieDispersao();
                        seriesDispersao.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        seriesDispersao.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        seriesDispersao.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        seriesDispersao.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        seriesDispersao.ItemsSource = itemSource;
                        seriesDispersao.ListaObjetos = listaObjetos;
                        seriesDispersao.Label = label;
                        seriesDispersao.Tag = itemSource;
                        seriesDispersao.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        seriesDispersao.YBindingPath = bindY;
                        seriesDispersao.LegendIcon = ChartLegendIcon.Circle;
                        seriesDispersao.ShowTooltip = true;
                        seriesDispersao.TooltipTemplate = GetTooltip();
                        seriesDispersao.AdornmentsInfo = GetAdornmentInfo(grafico);
                        seriesDispersao.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        seriesDispersao.ListenPropertyChange = true;
                        seriesDispersao.IsSortData = false;

                        // This is the same "Y" rule as the column case. It runs after IsSortData
                        // was cleared, so the last write decides whether the series sorts.
                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            seriesDispersao.IsSortData = true;
                            seriesDispersao.SortBy = SortingAxis.Y;
                            seriesDispersao.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }


                        grafico.Series.Add(seriesDispersao);

                        break;

                    case TiposGraficos.Pizza:
                        // Pie slices are colored per point from GetCustomPalette(configuracao),
                        // with labels placed OutsideExtended around the pie. Selection uses a gray
                        // brush here, whereas the ring case uses the dark-blue resource.
                        var seriePizza = new SeriePizza();
                        seriePizza.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        seriePizza.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        seriePizza.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        seriePizza.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        seriePizza.ItemsSource = itemSource;
                        seriePizza.Tag = itemSource;
                        seriePizza.Label = label;
                        seriePizza.ListaObjetos = listaObjetos;
                        seriePizza.LabelPosition = CircularSeriesLabelPosition.OutsideExtended;
                        seriePizza.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        seriePizza.YBindingPath = bindY;
                        seriePizza.LegendIcon = ChartLegendIcon.Circle;
                        seriePizza.ShowTooltip = true;
                        seriePizza.TooltipTemplate = GetTooltip();
                        seriePizza.AdornmentsInfo = GetAdornmentInfo(grafico);
                        seriePizza.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        seriePizza.ListenPropertyChange = true;
                        seriePizza.IsSortData = false;
                        // Selecting the Custom palette is what makes the series draw with the
                        // ColorModel assigned on the next line. Without it, that ColorModel would
                        // not be the one in use.
                        seriePizza.Palette = ChartColorPalette.Custom;
                        seriePizza.ColorModel = GetCustomPalette(configuracao);

                        // Sorting a circular series by Y also changes the sequence in which slices
                        // are laid out around the circle. Slices and their palette colors
                        // therefore follow value order, not list order.
                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            seriePizza.IsSortData = true;
                            seriePizza.SortBy = SortingAxis.Y;
                            seriePizza.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(seriePizza);

                        break;

                    case TiposGraficos.Barras:
                        // The bar case reuses the column settings: the dark-blue resource
                        // selection brush and 0.1 segment spacing. Unlike columns, it also sets
                        // GetTooltip's template and an explicitly visible legend entry.
                        var serieBarras = new SerieBarras();
                        serieBarras.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieBarras.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieBarras.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieBarras.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieBarras.ItemsSource = itemSource;
                        serieBarras.Tag = itemSource;
                        serieBarras.Label = label;
                        serieBarras.ListaObjetos = listaObjetos;
                        serieBarras.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieBarras.YBindingPath = bindY;
                        serieBarras.LegendIcon = ChartLegendIcon.Circle;
                        serieBarras.ShowTooltip = true;
                        serieBarras.TooltipTemplate = GetTooltip();
                        serieBarras.SegmentSpacing = 0.1;
                        serieBarras.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieBarras.SegmentSelectionBrush = Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush;
                        serieBarras.ListenPropertyChange = true;
                        serieBarras.IsSortData = false;
                        serieBarras.VisibilityOnLegend = Visibility.Visible;

                        // The sort setup matches every other case. Under "X" the bars already
                        // arrive in sorted list order, and IsSortData stays false so that order is
                        // kept.
                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieBarras.IsSortData = true;
                            serieBarras.SortBy = SortingAxis.Y;
                            serieBarras.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieBarras);

                        break;

                    case TiposGraficos.Rosca:
                        // The ring case mirrors the pie case. It uses the same OutsideExtended
                        // labels and custom palette, but selection uses the dark-blue resource
                        // brush instead of gray.
                        var serieRosca = new SerieRosca();
                        serieRosca.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieRosca.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieRosca.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieRosca.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieRosca.ItemsSource = itemSource;
                        serieRosca.ListaObjetos = listaObjetos;
                        serieRosca.Tag = itemSource;
                        serieRosca.Label = label;
                        serieRosca.LabelPosition = CircularSeriesLabelPosition.OutsideExtended;
                        serieRosca.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieRosca.YBindingPath = bindY;
                        serieRosca.LegendIcon = ChartLegendIcon.Circle;
                        serieRosca.ShowTooltip = true;
                        serieRosca.TooltipTemplate = GetTooltip();
                        serieRosca.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieRosca.SegmentSelectionBrush = Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush;
                        serieRosca.ListenPropertyChange = true;
                        serieRosca.IsSortData = false;
                        serieRosca.Palette = ChartColorPalette.Custom;
                        serieRosca.ColorModel = GetCustomPalette(configuracao);

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieRosca.IsSortData = true;
                            serieRosca.SortBy = SortingAxis.Y;
                            serieRosca.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieRosca);

                        break;

                    case TiposGraficos.Piramide:
                        // The pyramid case sets its own custom palette like the other funnel-style
                        // cases. It also recolors the series already on the chart, as the loop
                        // below shows.
                        var seriePiramide = new SeriePiramide();
                        seriePiramide.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        seriePiramide.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        seriePiramide.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        seriePiramide.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        seriePiramide.ItemsSource = itemSource;
                        seriePiramide.ListaObjetos = listaObjetos;
                        seriePiramide.Tag = itemSource;
                        seriePiramide.Label = label;
                        seriePiramide.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        seriePiramide.YBindingPath = bindY;
                        seriePiramide.LegendIcon = ChartLegendIcon.Circle;
                        seriePiramide.ShowTooltip = true;
                        seriePiramide.TooltipTemplate = GetTooltip();
                        seriePiramide.AdornmentsInfo = GetAdornmentInfo(grafico);
                        seriePiramide.SegmentSelectionBrush = Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush;
                        seriePiramide.ListenPropertyChange = true;
                        seriePiramide.Palette = ChartColorPalette.Custom;
                        seriePiramide.ColorModel = GetCustomPalette(configuracao);

                        // This loop runs before the Add further down, so it touches only series
                        // added by earlier calls. The new pyramid already carries the same palette
                        // settings. Example: with a column series and a line series already
                        // present, both switch to the Custom palette and receive a ColorModel from
                        // a separate GetCustomPalette(configuracao) call, replacing any palette
                        // they had. On an empty chart the loop body never runs.
                        for (int i = 0; i < grafico.Series.Count; i++)
                        {
                            grafico.Series[i].Palette = ChartColorPalette.Custom;
                            grafico.Series[i].ColorModel = GetCustomPalette(configuracao);
                        }

                        // Sorting is configured only after the recoloring loop. The loop never
                        // touches seriePiramide, so the order of these two steps does not affect
                        // the result.
                        seriePiramide.IsSortData = false;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            seriePiramide.IsSortData = true;
                            seriePiramide.SortBy = SortingAxis.Y;
                            seriePiramide.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(seriePiramide);

                        break;

                    case TiposGraficos.Funil:
                        // The funnel case matches the pyramid case, with the same dark-blue
                        // selection, tooltip and custom palette, but it does not recolor the
                        // chart's other series.
                        var serieFunil = new SerieFunil();
                        serieFunil.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieFunil.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieFunil.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieFunil.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieFunil.ItemsSource = itemSource;
                        serieFunil.ListaObjetos = listaObjetos;
                        serieFunil.Tag = itemSource;
                        serieFunil.Label = label;
                        serieFunil.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieFunil.YBindingPath = bindY;
                        serieFunil.LegendIcon = ChartLegendIcon.Circle;
                        serieFunil.ShowTooltip = true;
                        serieFunil.TooltipTemplate = GetTooltip();
                        serieFunil.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieFunil.SegmentSelectionBrush = Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush;
                        serieFunil.ListenPropertyChange = true;
                        serieFunil.IsSortData = false;
                        serieFunil.Palette = ChartColorPalette.Custom;
                        serieFunil.ColorModel = GetCustomPalette(configuracao);

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieFunil.IsSortData = true;
                            serieFunil.SortBy = SortingAxis.Y;
                            serieFunil.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieFunil);

                        break;

                    case TiposGraficos.Linhas:
                        // The line case uses GetTooltip's template and the dark-blue selection
                        // brush. No Palette or ColorModel is set here, so a later pyramid call may
                        // still recolor this series.
                        var serieLinhas = new SerieLinhas();
                        serieLinhas.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieLinhas.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieLinhas.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieLinhas.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieLinhas.ItemsSource = itemSource;
                        serieLinhas.ListaObjetos = listaObjetos;
                        serieLinhas.Tag = itemSource;
                        serieLinhas.Label = label;
                        serieLinhas.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieLinhas.YBindingPath = bindY;
                        serieLinhas.LegendIcon = ChartLegendIcon.Circle;
                        serieLinhas.ShowTooltip = true;
                        serieLinhas.TooltipTemplate = GetTooltip();
                        serieLinhas.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieLinhas.SegmentSelectionBrush = Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush;
                        serieLinhas.ListenPropertyChange = true;
                        serieLinhas.IsSortData = false;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieLinhas.IsSortData = true;
                            serieLinhas.SortBy = SortingAxis.Y;
                            serieLinhas.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieLinhas);

                        break;

                    case TiposGraficos.Curvas:
                        // The curve case is configured exactly like the line case; only the series
                        // class differs.
                        var serieCurvas = new SerieCurvas();
                        serieCurvas.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieCurvas.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieCurvas.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieCurvas.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieCurvas.ItemsSource = itemSource;
                        serieCurvas.ListaObjetos = listaObjetos;
                        serieCurvas.Tag = itemSource;
                        serieCurvas.Label = label;
                        serieCurvas.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieCurvas.YBindingPath = bindY;
                        serieCurvas.LegendIcon = ChartLegendIcon.Circle;
                        serieCurvas.ShowTooltip = true;
                        serieCurvas.TooltipTemplate = GetTooltip();
                        serieCurvas.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieCurvas.SegmentSelectionBrush = Application.Current.Resources["AzulEscuroCaseboard"] as SolidColorBrush;
                        serieCurvas.ListenPropertyChange = true;
                        serieCurvas.IsSortData = false;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieCurvas.IsSortData = true;
                            serieCurvas.SortBy = SortingAxis.Y;
                            serieCurvas.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieCurvas);

                        break;

                    case TiposGraficos.Degraus:
                        // The step case switches to the gray selection brush. Otherwise it mirrors
                        // the line case, with the tooltip template and no palette.
                        var serieDegraus = new SerieDegraus();
                        serieDegraus.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieDegraus.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieDegraus.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieDegraus.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieDegraus.ItemsSource = itemSource;
                        serieDegraus.ListaObjetos = listaObjetos;
                        serieDegraus.Tag = itemSource;
                        serieDegraus.Label = label;
                        serieDegraus.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieDegraus.YBindingPath = bindY;
                        serieDegraus.LegendIcon = ChartLegendIcon.Circle;
                        serieDegraus.ShowTooltip = true;
                        serieDegraus.TooltipTemplate = GetTooltip();
                        serieDegraus.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieDegraus.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        serieDegraus.ListenPropertyChange = true;
                        serieDegraus.IsSortData = false;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieDegraus.IsSortData = true;
                            serieDegraus.SortBy = SortingAxis.Y;
                            serieDegraus.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieDegraus);

                        break;

                    case TiposGraficos.AreaCurva:
                        // The three area cases here (curve, line, step) share one setup:
                        // GetTooltip's template, a gray selection brush and no palette of their
                        // own.
                        var serieAreaCurva = new SerieAreaCurva();
                        serieAreaCurva.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieAreaCurva.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieAreaCurva.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieAreaCurva.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieAreaCurva.ItemsSource = itemSource;
                        serieAreaCurva.ListaObjetos = listaObjetos;
                        serieAreaCurva.Tag = itemSource;
                        serieAreaCurva.Label = label;
                        serieAreaCurva.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieAreaCurva.YBindingPath = bindY;
                        serieAreaCurva.LegendIcon = ChartLegendIcon.Circle;
                        serieAreaCurva.ShowTooltip = true;
                        serieAreaCurva.TooltipTemplate = GetTooltip();
                        serieAreaCurva.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieAreaCurva.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        serieAreaCurva.ListenPropertyChange = true;
                        serieAreaCurva.IsSortData = false;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieAreaCurva.IsSortData = true;
                            serieAreaCurva.SortBy = SortingAxis.Y;
                            serieAreaCurva.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieAreaCurva);

                        break;

                    case TiposGraficos.AreaLinha:
                        // This case has the same settings as the curved area above. Only the
                        // series class that shapes the filled outline changes.
                        var serieAreaLinha = new SerieAreaLinha();
                        serieAreaLinha.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieAreaLinha.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieAreaLinha.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieAreaLinha.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieAreaLinha.ItemsSource = itemSource;
                        serieAreaLinha.ListaObjetos = listaObjetos;
                        serieAreaLinha.Tag = itemSource;
                        serieAreaLinha.Label = label;
                        serieAreaLinha.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieAreaLinha.YBindingPath = bindY;
                        serieAreaLinha.LegendIcon = ChartLegendIcon.Circle;
                        serieAreaLinha.ShowTooltip = true;
                        serieAreaLinha.TooltipTemplate = GetTooltip();
                        serieAreaLinha.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieAreaLinha.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        serieAreaLinha.ListenPropertyChange = true;
                        serieAreaLinha.IsSortData = false;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieAreaLinha.IsSortData = true;
                            serieAreaLinha.SortBy = SortingAxis.Y;
                            serieAreaLinha.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieAreaLinha);

                        break;

                    case TiposGraficos.AreaDegrau:
                        // This case has the same settings as the other area cases, using the
                        // step-shaped area series class.
                        var serieAreaDegrau = new SerieAreaDegrau();
                        serieAreaDegrau.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieAreaDegrau.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieAreaDegrau.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieAreaDegrau.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieAreaDegrau.ItemsSource = itemSource;
                        serieAreaDegrau.ListaObjetos = listaObjetos;
                        serieAreaDegrau.Tag = itemSource;
                        serieAreaDegrau.Label = label;
                        serieAreaDegrau.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieAreaDegrau.YBindingPath = bindY;
                        serieAreaDegrau.LegendIcon = ChartLegendIcon.Circle;
                        serieAreaDegrau.ShowTooltip = true;
                        serieAreaDegrau.TooltipTemplate = GetTooltip();
                        serieAreaDegrau.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieAreaDegrau.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        serieAreaDegrau.ListenPropertyChange = true;
                        serieAreaDegrau.IsSortData = false;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieAreaDegrau.IsSortData = true;
                            serieAreaDegrau.SortBy = SortingAxis.Y;
                            serieAreaDegrau.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieAreaDegrau);

                        break;

                    case TiposGraficos.ColunasEmpilhadas:
                        // Stacked columns add this call's values on top of other stacked series
                        // that share the same X label. Example: two calls with values 30 and 10 at
                        // label "A" produce one column 40 tall. A single call draws plain columns.
                        var serieColunasEmpilhadas = new SerieColunasEmpilhadas();
                        serieColunasEmpilhadas.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieColunasEmpilhadas.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieColunasEmpilhadas.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieColunasEmpilhadas.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieColunasEmpilhadas.ItemsSource = itemSource;
                        serieColunasEmpilhadas.ListaObjetos = listaObjetos;
                        serieColunasEmpilhadas.Tag = itemSource;
                        serieColunasEmpilhadas.Label = label;
                        serieColunasEmpilhadas.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieColunasEmpilhadas.YBindingPath = bindY;
                        serieColunasEmpilhadas.LegendIcon = ChartLegendIcon.Circle;
                        serieColunasEmpilhadas.ShowTooltip = true;
                        serieColunasEmpilhadas.TooltipTemplate = GetTooltip();
                        serieColunasEmpilhadas.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieColunasEmpilhadas.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        serieColunasEmpilhadas.ListenPropertyChange = true;
                        serieColunasEmpilhadas.IsSortData = false;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieColunasEmpilhadas.IsSortData = true;
                            serieColunasEmpilhadas.SortBy = SortingAxis.Y;
                            serieColunasEmpilhadas.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieColunasEmpilhadas);

                        break;

                    case TiposGraficos.BarrasEmpilhadas:
                        // The stacked bar case uses the gray brush and stacking behavior of the
                        // stacked column case, applied through the stacked bar class.
                        var serieBarrasEmpilhadas = new SerieBarrasEmpilhadas();
                        serieBarrasEmpilhadas.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieBarrasEmpilhadas.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieBarrasEmpilhadas.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieBarrasEmpilhadas.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieBarrasEmpilhadas.ItemsSource = itemSource;
                        serieBarrasEmpilhadas.ListaObjetos = listaObjetos;
                        serieBarrasEmpilhadas.Tag = itemSource;
                        serieBarrasEmpilhadas.Label = label;
                        serieBarrasEmpilhadas.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieBarrasEmpilhadas.YBindingPath = bindY;
                        serieBarrasEmpilhadas.LegendIcon = ChartLegendIcon.Circle;
                        serieBarrasEmpilhadas.ShowTooltip = true;
                        serieBarrasEmpilhadas.TooltipTemplate = GetTooltip();
                        serieBarrasEmpilhadas.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieBarrasEmpilhadas.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        serieBarrasEmpilhadas.ListenPropertyChange = true;
                        serieBarrasEmpilhadas.IsSortData = false;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieBarrasEmpilhadas.IsSortData = true;
                            serieBarrasEmpilhadas.SortBy = SortingAxis.Y;
                            serieBarrasEmpilhadas.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieBarrasEmpilhadas);

                        break;

                    case TiposGraficos.AreasEmpilhadas:
                        // Stacked areas pile this call's values onto earlier stacked area series
                        // at matching X labels. The settings are otherwise identical to the plain
                        // area cases.
                        var serieAreasEmpilhadas = new SerieAreasEmpilhadas();
                        serieAreasEmpilhadas.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieAreasEmpilhadas.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieAreasEmpilhadas.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieAreasEmpilhadas.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieAreasEmpilhadas.ItemsSource = itemSource;
                        serieAreasEmpilhadas.ListaObjetos = listaObjetos;
                        serieAreasEmpilhadas.Tag = itemSource;
                        serieAreasEmpilhadas.Label = label;
                        serieAreasEmpilhadas.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieAreasEmpilhadas.YBindingPath = bindY;
                        serieAreasEmpilhadas.LegendIcon = ChartLegendIcon.Circle;
                        serieAreasEmpilhadas.ShowTooltip = true;
                        serieAreasEmpilhadas.TooltipTemplate = GetTooltip();
                        serieAreasEmpilhadas.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieAreasEmpilhadas.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        serieAreasEmpilhadas.ListenPropertyChange = true;
                        serieAreasEmpilhadas.IsSortData = false;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieAreasEmpilhadas.IsSortData = true;
                            serieAreasEmpilhadas.SortBy = SortingAxis.Y;
                            serieAreasEmpilhadas.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieAreasEmpilhadas);

                        break;

                    case TiposGraficos.ColunasEmpilhadas100:
                        // The 100% stacked cases build two objects. A custom series receives the
                        // model metadata and listaObjetos, while a built-in Syncfusion 100% series
                        // receives the rows, bindings, tooltip and sort settings. Only the
                        // built-in series is added to grafico.Series.
                        var serieColunasEmpilhadas100 = new SerieColunasEmpilhadas100();
                        serieColunasEmpilhadas100.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieColunasEmpilhadas100.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieColunasEmpilhadas100.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieColunasEmpilhadas100.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieColunasEmpilhadas100.ListaObjetos = listaObjetos;
                        serieColunasEmpilhadas100.Tag = itemSource;

                        // In a 100% stack each X label is scaled so its stacked values fill the
                        // full height. Example: calls with values 30 and 10 at label "A" show as
                        // 75% and 25%. With a single series every column reaches 100%.
                        var seriePortugueseColunasEmpilhadas100 = new StackingColumn100Series();
                        seriePortugueseColunasEmpilhadas100.Tag = serieColunasEmpilhadas100;
                        seriePortugueseColunasEmpilhadas100.ItemsSource = itemSource;
                        seriePortugueseColunasEmpilhadas100.Label = label;
                        seriePortugueseColunasEmpilhadas100.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        seriePortugueseColunasEmpilhadas100.YBindingPath = bindY;
                        seriePortugueseColunasEmpilhadas100.LegendIcon = ChartLegendIcon.Circle;
                        seriePortugueseColunasEmpilhadas100.ShowTooltip = true;
                        seriePortugueseColunasEmpilhadas100.TooltipTemplate = GetTooltip();
                        seriePortugueseColunasEmpilhadas100.AdornmentsInfo = GetAdornmentInfo(grafico);
                        seriePortugueseColunasEmpilhadas100.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        seriePortugueseColunasEmpilhadas100.ListenPropertyChange = true;
                        seriePortugueseColunasEmpilhadas100.IsSortData = false;
                        seriePortugueseColunasEmpilhadas100.Tag = itemSource;

                        // The "Y" sort is set on the built-in series, because that is the object
                        // the chart actually draws and sorts.
                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            seriePortugueseColunasEmpilhadas100.IsSortData = true;
                            seriePortugueseColunasEmpilhadas100.SortBy = SortingAxis.Y;
                            seriePortugueseColunasEmpilhadas100.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(seriePortugueseColunasEmpilhadas100);

                        break;

                    case TiposGraficos.BarrasEmpilhadas100:
                        // This case follows the same two-object pattern as the 100% column case,
                        // using the built-in StackingBar100Series for drawing.
                        var serieBarrasEmpilhadas100 = new SerieBarrasEmpilhadas100();
                        serieBarrasEmpilhadas100.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieBarrasEmpilhadas100.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieBarrasEmpilhadas100.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieBarrasEmpilhadas100.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieBarrasEmpilhadas100.ListaObjetos = listaObjetos;
                        serieBarrasEmpilhadas100.Tag = itemSource;

                        var serieBarrasEmpilhadas100Aux = new StackingBar100Series();
                        serieBarrasEmpilhadas100Aux.Tag = serieBarrasEmpilhadas100;
                        serieBarrasEmpilhadas100Aux.ItemsSource = itemSource;
                        serieBarrasEmpilhadas100Aux.Label = label;
                        serieBarrasEmpilhadas100Aux.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieBarrasEmpilhadas100Aux.YBindingPath = bindY;
                        serieBarrasEmpilhadas100Aux.LegendIcon = ChartLegendIcon.Circle;
                        serieBarrasEmpilhadas100Aux.ShowTooltip = true;
                        serieBarrasEmpilhadas100Aux.TooltipTemplate = GetTooltip();
                        serieBarrasEmpilhadas100Aux.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieBarrasEmpilhadas100Aux.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        serieBarrasEmpilhadas100Aux.ListenPropertyChange = true;
                        serieBarrasEmpilhadas100Aux.IsSortData = false;
                        // This series makes its legend entry explicitly visible, as the bar and
                        // column cases also do.
                        serieBarrasEmpilhadas100Aux.VisibilityOnLegend = Visibility.Visible;
                        serieBarrasEmpilhadas100Aux.Tag = itemSource;

                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieBarrasEmpilhadas100Aux.IsSortData = true;
                            serieBarrasEmpilhadas100Aux.SortBy = SortingAxis.Y;
                            serieBarrasEmpilhadas100Aux.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieBarrasEmpilhadas100Aux);

                        break;

                    case TiposGraficos.AreasEmpilhadas100:
                        // This case follows the same two-object pattern for areas, using the
                        // built-in StackingArea100Series for drawing. Example: values 3 and 1 at
                        // one label fill 75% and 25% of the height.
                        var serieAreasEmpilhadas100 = new SerieAreasEmpilhadas100();
                        serieAreasEmpilhadas100.ObjetoModeloLabel = itemSource.First().ObjetoModeloLabel;
                        serieAreasEmpilhadas100.AtributoModeloLabel = itemSource.First().AtributoModeloLabel;
                        serieAreasEmpilhadas100.ObjetoModeloValorX = itemSource.First().ObjetoModeloX;
                        serieAreasEmpilhadas100.AtributoModeloValoX = itemSource.First().AtributoModeloX;
                        serieAreasEmpilhadas100.ListaObjetos = listaObjetos;
                        serieAreasEmpilhadas100.Tag = itemSource;

                        var serieAreasEmpilhadas100Aux = new StackingArea100Series();
                        serieAreasEmpilhadas100Aux.Tag = serieAreasEmpilhadas100;
                        serieAreasEmpilhadas100Aux.ItemsSource = itemSource;
                        serieAreasEmpilhadas100Aux.Label = label;
                        serieAreasEmpilhadas100Aux.XBindingPath = nameof(Grafico.ValoresGrafico.ValorLabelExibicao);
                        serieAreasEmpilhadas100Aux.YBindingPath = bindY;
                        serieAreasEmpilhadas100Aux.LegendIcon = ChartLegendIcon.Circle;
                        serieAreasEmpilhadas100Aux.ShowTooltip = true;
                        serieAreasEmpilhadas100Aux.TooltipTemplate = GetTooltip();
                        serieAreasEmpilhadas100Aux.AdornmentsInfo = GetAdornmentInfo(grafico);
                        serieAreasEmpilhadas100Aux.SegmentSelectionBrush = new SolidColorBrush(Colors.Gray);
                        serieAreasEmpilhadas100Aux.ListenPropertyChange = true;
                        serieAreasEmpilhadas100Aux.Tag = itemSource;

                        // Under "Y" this series sorts its points by value. Otherwise IsSortData
                        // keeps whatever value the new StackingArea100Series starts with, since
                        // this case never assigns it.
                        if (configuracao.EixoOrdenacao == "Y")
                        {
                            serieAreasEmpilhadas100Aux.IsSortData = true;
                            serieAreasEmpilhadas100Aux.SortBy = SortingAxis.Y;
                            serieAreasEmpilhadas100Aux.SortDirection = configuracao.Ordenacao == GraficoOrdenacaoEixos.Crescente ? Direction.Ascending : Direction.Descending;
                        }

                        grafico.Series.Add(serieAreasEmpilhadas100Aux);

                        break;
                }
            }
            catch
            {
                // The bare rethrow keeps the original stack trace. A bad Tag cast, a First() call
                // on an empty list or a failing setter reaches the caller unchanged.
                throw;
            }
        }
    }
}
