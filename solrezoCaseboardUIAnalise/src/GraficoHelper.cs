/*
 * Controls how Syncfusion SfChart controls in a WPF screen respond to the mouse, and scales the
 * numeric Y axis by the size of the data. GraficoHelper turns mouse-wheel zoom on only while the
 * pointer is over a chart and LeftCtrl is held, and turns selection zoom on only while the pointer
 * is over it and LeftShift is held. It also picks a label format and a localized header for the Y
 * axis from a maximum value. The other classes subclass each Syncfusion series type and add the
 * same set of model, list and flag properties. In most of them TipoGrafico defaults to the member
 * matching the series kind; a few also swallow mouse events or change cloning.
 */
using _solrezo.UTILS;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Charts;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Stateless helpers; every method works only on the objects passed in and the current keyboard
    /// and mouse state.
    /// </summary>
    internal static class GraficoHelper
    {
        /// <summary>
        /// Takes an untyped object, so anything other than an SfChart makes the call return with no
        /// effect.
        /// </summary>
        internal static void AplicarZoomNoGrafico(object objeto)
        {
            if (objeto is not SfChart _SfChart)
            {
                return;
            }

            // The zoom flag is changed only while the pointer is over the chart; when it is not,
            // EnableMouseWheelZooming keeps whatever value it last had.
            if (_SfChart.IsMouseOver)
            {
                // Only the first ChartZoomPanBehavior in Behaviors is adjusted; a chart without
                // one is left alone.
                var zoom = _SfChart.Behaviors.OfType<ChartZoomPanBehavior>().FirstOrDefault();

                if (zoom is null) 
                { 
                    return;
                }

                // Only the left Ctrl key is tested, so holding right Ctrl leaves wheel zoom off.
                if (Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    zoom.EnableMouseWheelZooming = true;

                    // Looks for an enclosing ScrollViewer through the LocalizarParent helper; a
                    // null result skips the scroll adjustment but keeps wheel zoom on.
                    var _grid = ObjetoVisualHelper.LocalizarParent<ScrollViewer>(_SfChart);

                    if (_grid is not null)
                    {
                        // Refreshes the viewer's scroll data and moves the horizontal offset to
                        // the left edge. The vertical request reuses the current
                        // ContentVerticalOffset, so only the horizontal position is reset.
                        _grid.InvalidateScrollInfo();
                        _grid.ScrollToLeftEnd();
                        _grid.ScrollToVerticalOffset(_grid.ContentVerticalOffset);
                    }
                }
                else
                {
                    // Without LeftCtrl the wheel is left to the chart's other behaviors instead of
                    // zooming.
                    zoom.EnableMouseWheelZooming = false;
                }
            }
        }


        /// <summary>
        /// Unlike the wheel version, the behavior is looked up before the mouse check, and
        /// selection zoom is switched off whenever the pointer is outside the chart.
        /// </summary>
        internal static void AplicarZoomPorSelecaoNoGrafico(object objeto)
        {

            if (objeto is not SfChart _SfChart)
            {
                return;
            }

            var zoom = _SfChart.Behaviors.OfType<ChartZoomPanBehavior>().FirstOrDefault();

            if (zoom is null)
            {
                return;
            }

            if (_SfChart.IsMouseOver)
            {
                // Only the left Shift key counts; this state is read again on every call, so the
                // flag follows the key as often as the method is invoked.
                if (Keyboard.IsKeyDown(Key.LeftShift))
                {
                    zoom.EnableSelectionZooming = true;
                }
                else
                {
                    zoom.EnableSelectionZooming = false;
                }
            }
            else
            {
                zoom.EnableSelectionZooming = false;
            }
        }

        /// <summary>
        /// Picks one of four scales from valorMaximo alone, so every label on the axis uses the
        /// same unit. Each test uses a strict greater-than, so a value exactly on a boundary falls
        /// to the smaller unit. For example, 1,000,000 gives 1 at the millions test and is shown in
        /// thousands as "1000".
        /// </summary>
        internal static void AjustarEscalaDoEixoYDeGrafico(double valorMaximo, NumericalAxis lbEixoY)
        {
            // Example: 2,500,000,000 / 1e9 = 2.5 > 1, so billions are used; 2,500,000 gives 0.0025
            // here and moves on to the millions test.
            if ((valorMaximo / 1000000000) > 1)
            {
                // As .NET custom numeric formats, each comma just before the end or the decimal
                // point divides the value by 1000; three commas divide by one billion.
                lbEixoY.LabelFormat = "0,,,";
                lbEixoY.Header = $"{Lang.Label("Volume")} {Lang.Label("Em_Bilhoes")}";
            }
            else if ((valorMaximo / 1000000) > 1)
            {
                // Two commas divide by one million and keep two decimals. For example, 3,400,000
                // shows as 3.40, with the decimal separator taken from the current culture.
                lbEixoY.LabelFormat = "0,,.00";
                lbEixoY.Header = $"{Lang.Label("Volume")} {Lang.Label("Em_Milhoes")}";
            }
            else if ((valorMaximo / 1000) > 1)
            {
                // One comma divides by 1000 and rounds to a whole number, so 12,600 shows as 13.
                lbEixoY.LabelFormat = "0,";
                lbEixoY.Header = $"{Lang.Label("Volume")} {Lang.Label("Em_Mil")}";
            }
            else
            {
                // Zero, negative values and values up to 1000 are drawn unscaled, and the header
                // carries no unit suffix.
                lbEixoY.LabelFormat = "0";
                lbEixoY.Header = $"{Lang.Label("Volume")}";
            }
        }
    }

    /// <summary>
    /// Overrides the mouse hooks without calling the base, so the base Trendline handling for these
    /// events does not run.
    /// </summary>
    public class CbTrendiline : Syncfusion.UI.Xaml.Charts.Trendline
    {
       
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Marking MouseMove as handled stops later routed handlers from seeing it unless they
        /// register for handled events.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            e.Handled = true;
        } 
    }

    /// <summary>
    /// Bar series that carries the model attributes, model objects and object list used to build
    /// it. Its segments are exposed through a public property.
    /// </summary>
    public class SerieBarras : Syncfusion.UI.Xaml.Charts.BarSeries
    {
        /// <summary>
        /// The same five properties, plus Operacao and TipoGrafico, repeat on every series class
        /// below, so code that reads one series kind can read the others by property name.
        /// </summary>
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; }
        public object ObjetoModeloValorX { get; set; }
        public object ListaObjetos { get; set; }

        /// <summary>
        /// Starts false on every series class; nothing in this file sets it.
        /// </summary>
        public bool Operacao { get; set; } = false;

        /// <summary>
        /// Has no initializer here, unlike the other series, so it stays at the TiposGraficos
        /// member with value zero until assigned.
        /// </summary>
        public TiposGraficos TipoGrafico { get; set; }

        /// <summary>
        /// Returns the series' own Segments collection, not a copy, so changes to it reach the
        /// rendered segments.
        /// </summary>
        public ObservableCollection<ChartSegment> ChartSegmentsCollection
        {
            get { return Segments; }
        }
    }


    /// <summary>
    /// Column counterpart of SerieBarras; it also exposes its segments and defaults TipoGrafico to
    /// Colunas.
    /// </summary>
    public class SerieColunas : Syncfusion.UI.Xaml.Charts.ColumnSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; }
        public object ObjetoModeloValorX { get; set; }
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.Colunas;

        public ObservableCollection<ChartSegment> ChartSegmentsCollection
        {
            get { return Segments; }
        }
    }

    /// <summary>
    /// From here on the series classes do not expose segments; they differ only in base type and
    /// TipoGrafico default, apart from SerieDegraus and SerieAreasEmpilhadas100.
    /// </summary>
    public class SerieDispersao : Syncfusion.UI.Xaml.Charts.ScatterSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        /// <summary>
        /// Assigning default to an object property is the same as leaving it null.
        /// </summary>
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.Dispersao;
    }

    public class SeriePizza : Syncfusion.UI.Xaml.Charts.PieSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.Pizza;
    }

    public class SerieRosca : Syncfusion.UI.Xaml.Charts.DoughnutSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.Rosca;
    }

    public class SeriePiramide : Syncfusion.UI.Xaml.Charts.PyramidSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.Piramide;
    }

    public class SerieFunil : Syncfusion.UI.Xaml.Charts.FunnelSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }

        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.Funil;
    }

    public class SerieLinhas : Syncfusion.UI.Xaml.Charts.LineSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.Linhas;
    }

    public class SerieCurvas : Syncfusion.UI.Xaml.Charts.SplineSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.Curvas;
    }

    /// <summary>
    /// Step line series that also swallows MouseMove, like CbTrendiline.
    /// </summary>
    public class SerieDegraus : Syncfusion.UI.Xaml.Charts.StepLineSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }

        public bool Operacao { get; set; } = false;

        /// <summary>
        /// Handling the move here keeps the base series and any later routed handlers from reacting
        /// to the pointer over this series.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            e.Handled = true;
        }

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.Degraus;
    }

    public class SerieAreaLinha : Syncfusion.UI.Xaml.Charts.AreaSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.AreaLinha;
    }
    
    public class SerieAreaCurva : Syncfusion.UI.Xaml.Charts.SplineAreaSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.AreaCurva;
    }

    public class SerieAreaDegrau : Syncfusion.UI.Xaml.Charts.StepAreaSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.AreaDegrau;
    }

    /// <summary>
    /// The stacked and 100% stacked variants below follow the same pattern, each tagged with its
    /// own TiposGraficos member.
    /// </summary>
    public class SerieColunasEmpilhadas : Syncfusion.UI.Xaml.Charts.StackingColumnSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.ColunasEmpilhadas;
    }

    public class SerieColunasEmpilhadas100 : Syncfusion.UI.Xaml.Charts.StackingColumn100Series
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.ColunasEmpilhadas100;
    }

    public class SerieBarrasEmpilhadas : Syncfusion.UI.Xaml.Charts.StackingBarSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.BarrasEmpilhadas;
    }

    public class SerieBarrasEmpilhadas100 : Syncfusion.UI.Xaml.Charts.StackingBar100Series
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.BarrasEmpilhadas100;
    }

    public class SerieAreasEmpilhadas : Syncfusion.UI.Xaml.Charts.StackingAreaSeries
    {
        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.AreasEmpilhadas;
    }

    public class SerieAreasEmpilhadas100 : Syncfusion.UI.Xaml.Charts.StackingArea100Series
    {
        /// <summary>
        /// Builds the clone from a plain StackingArea100Series instead of this subclass, so the
        /// copy has none of the custom properties declared below, and its type is not
        /// SerieAreasEmpilhadas100.
        /// </summary>
        protected override DependencyObject CloneSeries(DependencyObject obj)
        {
            // IsClosed is copied explicitly before the base implementation runs.
            var serie = new Syncfusion.UI.Xaml.Charts.StackingArea100Series()
            {
                IsClosed = this.IsClosed,
            };

            // The new instance is handed to the base CloneSeries as its target, and whatever the
            // base returns is returned unchanged.
            return base.CloneSeries(serie);
        }

        public AtributoModelo AtributoModeloLabel { get; set; }
        public AtributoModelo AtributoModeloValoX { get; set; }
        public object ObjetoModeloLabel { get; set; } = default;
        public object ObjetoModeloValorX { get; set; } = default;
        public object ListaObjetos { get; set; }
        public bool Operacao { get; set; } = false;

        public TiposGraficos TipoGrafico { get; set; } = TiposGraficos.AreasEmpilhadas100;
    }
}
