/*
 * Handles parts of the telephone-operations analysis window. It declares static routed commands
 * that serve as identities for command bindings, and a helper that counts calls in a grid by phone
 * ids and the opposite entity's model name. It also has a mouse-wheel handler on the map that
 * allows zooming only while the pointer is over the map and Left Ctrl is held.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsPresentation;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using TableDependency.SqlClient.Base.EventArgs;
using Rectangle = System.Windows.Shapes.Rectangle;
using Syncfusion.UI.Xaml.Grid;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnaliseOperacoesTelefonicas : ChromelessWindow
    {
        /// <summary>
        /// Each command only gives a binding something to refer to, since no handler is attached in
        /// this class.
        /// </summary>
        public static RoutedCommand btnEnviarParaAnalise = new RoutedCommand();
        public static RoutedCommand btnEnviarParaGrafico = new RoutedCommand();
        public static RoutedCommand btnEnviarParaMapa = new RoutedCommand();
        public static RoutedCommand btnEnviarParaPadroesTemporais = new RoutedCommand();
        public static RoutedCommand btnEnviarParaConjuntos = new RoutedCommand();

        /// <summary>
        /// Reads the grid's ItemsSource, not ligacoesChamada. If ItemsSource is not an
        /// IEnumerable&lt;Ligacao&gt;, the cast gives null and Where throws. Example: with
        /// idsTelefone {5} and nomeEntidadeOposta "Pessoa", a call between phone 5 and an entity of
        /// model "Pessoa" counts once.
        /// </summary>
        private int RetornaEstatisticasDasChamadasSelecionadas(IEnumerable<Ligacao> ligacoesChamada, List<int> idsTelefone, SfDataGrid dataGridFiltroB, string nomeEntidadeOposta)
        {
            return (dataGridFiltroB.ItemsSource as IEnumerable<Ligacao>).Where(lig => idsTelefone.Contains(lig.EntidadeA.IdBanco) || idsTelefone.Contains(lig.EntidadeB.IdBanco))
                .Count(lig => lig.EntidadeA.EntidadeModelo.Nome == nomeEntidadeOposta || lig.EntidadeB.EntidadeModelo.Nome == nomeEntidadeOposta);
        }

        private void mapView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // The flag is set on every wheel event, so zooming follows the current key state
                // rather than an earlier one.
                if (this.mapView.IsMouseOver)
                {
                    if (Keyboard.IsKeyDown(Key.LeftCtrl))
                    {
                        mapView.MouseWheelZoomEnabled = true;
                        // Finds the ScrollViewer that encloses the map, if any, because the map
                        // can sit inside a scrolling layout.
                        ScrollViewer scrollViewer = ObjetoVisualHelper.LocalizarParent<ScrollViewer>((sender as GMapControl));
                        if (scrollViewer != null)
                        {
                            // Moves the horizontal scroll to the left edge and sets the vertical
                            // offset again to its current value while the map zooms.
                            scrollViewer.InvalidateScrollInfo();
                            scrollViewer.ScrollToLeftEnd();
                            scrollViewer.ScrollToVerticalOffset(scrollViewer.ContentVerticalOffset);
                        }
                    }
                    else
                    {
                        mapView.MouseWheelZoomEnabled = false;
                    }
                }
                else
                {
                    mapView.MouseWheelZoomEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console, so the wheel event never throws out of
                // this handler.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
