/*
 * Runs the window's mouse, drag-and-drop, resize and file-command handlers for a canvas of
 * movable, resizable charts. Each chart's settings object sits in its inner SfChart's Tag, and the
 * series-removal handlers change that object before they rebuild the chart. The moving and
 * resizing handlers share fields: mouse-down sets Movendo and PontoInicial, mouse-move reads them
 * to move or resize GraficoSelecionado, and mouse-up clears the resize state and releases the
 * cursor clip. Open and save share ArquivoGraficoPath, so a save after a successful open writes
 * back to the same file without asking. Each handler catches its own exceptions and shows them in
 * a message box rather than letting them propagate.
 */
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using static _solrezo.Caseboard.Entities.Grafico;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using MathNet.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Charts;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using Brushes = System.Windows.Media.Brushes;
using Button = System.Windows.Controls.Button;
using Cursors = System.Windows.Input.Cursors;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using FileDialog = Microsoft.Win32.FileDialog;
using FontFamily = System.Windows.Media.FontFamily;
using Mouse = System.Windows.Input.Mouse;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using Point = System.Windows.Point;
using QueryContinueDragEventArgs = System.Windows.QueryContinueDragEventArgs;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;


namespace _solrezo.Caseboard.UI.Analise;

public partial class GraficoMain : ChromelessWindow
{
    #region Eventos

    #region window geral
    /// <summary>
    /// Starts dragging an attribute tree item while the left button is held, using the item itself
    /// as the drag data.
    /// </summary>
    private void TviAtributo_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
    {
        try
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var tvi = sender as TreeViewItem;
                // The dragged item is also kept in a field, so drop handlers can reach it without
                // reading the drag data.
                tviSelecionado = tvi;
                // DoDragDrop does not return until the drag ends, so this handler stays on the
                // stack for the whole drag.
                DragDrop.DoDragDrop(tvi, tvi, DragDropEffects.Move);
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Removes the drop-target polygons that DragOver drew on a chart once the left button is
    /// released, whether the drag ended over this chart or elsewhere.
    /// </summary>
    private void NovoGrafico_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
        try
        {
            if (sender is UCGrafico grafico)
            {
                // While the button is still down the drag continues and the polygons stay visible.
                if (!e.KeyStates.HasFlag(DragDropKeyStates.LeftMouseButton))
                {
                    RemoverPoligonosXYGrafico(grafico);
                }
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Draws the XY drop-target polygons on the chart under the cursor; sender is the inner
    /// SfChart, so the owning UCGrafico is found by walking up the visual tree.
    /// </summary>
    private void NovoGrafico_DragOver(object sender, DragEventArgs e)
    {
        try
        {
            var ucGrafico = _solrezo.UTILS.ObjetoVisualHelper.LocalizarParent<UCGrafico>((SfChart)sender);
            // Detaching the canvas Drop handler keeps a drop on this chart from also being handled
            // as a drop on the empty canvas area.
            cnvAreaGraficos.Drop -= cnvAreaGraficos_Drop;
            CriarPoligonosXYNoGrafico(ucGrafico);
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Detaches the canvas Drop handler during the tunnelling preview phase as well, before the
    /// bubbling Drop event can reach the canvas.
    /// </summary>
    private void NovoGrafico_PreviewDrop(object sender, DragEventArgs e)
    {
        try
        {
            cnvAreaGraficos.Drop -= cnvAreaGraficos_Drop;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Switches wheel zooming on only while left Ctrl is held; without it, wheel zooming is off and
    /// the wheel is left to other handlers.
    /// </summary>
    private void NovoGrafico_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        try
        {
            SfChart? a = sender as SfChart;
            if (a == null) return;
            if (a.IsMouseOver)
            {
                var zoomPanBehavior = a.Behaviors.OfType<ChartZoomPanBehavior>().FirstOrDefault();
                // The chart must carry a ChartZoomPanBehavior; if none exists the wheel is left
                // alone.
                if (zoomPanBehavior == null) return;
                if (Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    zoomPanBehavior.EnableMouseWheelZooming = true;
                    // With Ctrl held, the enclosing ScrollViewer is returned to its left edge
                    // while its current vertical offset is kept.
                    var sv = _solrezo.UTILS.ObjetoVisualHelper.LocalizarParent<ScrollViewer>((sender as SfChart));
                    if (sv != null)
                    {
                        sv.InvalidateScrollInfo();
                        sv.ScrollToLeftEnd();
                        sv.ScrollToVerticalOffset(sv.ContentVerticalOffset);
                    }
                }
                else
                {
                    zoomPanBehavior.EnableMouseWheelZooming = false;
                }
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Stretches the selected chart over the whole canvas, leaving a 2-pixel margin on every side;
    /// a 1000x600 canvas gives a 996x596 chart at (2,2).
    /// </summary>
    private void BtnResize_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            Canvas.SetTop(GraficoSelecionado, 2D);
            Canvas.SetLeft(GraficoSelecionado, 2D);
            GraficoSelecionado.Height = cnvAreaGraficos.ActualHeight - 4D;
            GraficoSelecionado.Width = cnvAreaGraficos.ActualWidth - 4D;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// When the window is resized, the drop-hint area is placed again before the charts are resized
    /// to the new layout.
    /// </summary>
    private void ChromelessWindow_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        try
        {
            AlocarArrasteAqui();
            RedimensionarGraficos();
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }
        
    /// <summary>
    /// Moves or resizes the selected chart while the mouse moves over the canvas. Resizing takes
    /// priority, and moving runs only when no resize is in progress.
    /// </summary>
    private void cnvAreaGraficos_MouseMove(object sender, MouseEventArgs e)
    {
        try
        {
            if (redimensionando)
            {
                RedimensionarEMover(sender, e);
                     
                // While a resize drag is active, the cursor is confined to the canvas's screen
                // rectangle so the edge being dragged cannot leave it.
                if (GraficoSelecionado != null && Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    Point point = cnvAreaGraficos.PointToScreen(new Point(0, 0));
                    // The third and fourth values are absolute right and bottom screen
                    // coordinates, not a width and height.
                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int)point.X, (int)point.Y, (int)(point.X + cnvAreaGraficos.ActualWidth),
                        (int)(point.Y + cnvAreaGraficos.ActualHeight));
                    ClipCursor(ref rect);
                    // After every resize step the chart is checked against the canvas limits.
                    TesteMaximosDoCanvas(GraficoSelecionado);
                }
            }
            else ClipCursor(IntPtr.Zero);
                
            if (Movendo && Mouse.LeftButton == MouseButtonState.Pressed && !redimensionando)
            {
                Point point = e.GetPosition(cnvAreaGraficos);

                // The move offset is the distance since the previous mouse-move event, because
                // PontoInicial is updated at the end of each step.
                double differenceX = (point.X - PontoInicial.X);
                double differenceY = (point.Y - PontoInicial.Y);

                if (GraficoSelecionado != null)
                {
                    // The chart is kept 5 pixels from the top and left edges: a Top of 3 moved by
                    // -10 gives -7, which is clamped to 5.
                    if (Canvas.GetTop(GraficoSelecionado)+differenceY>5)
                    {
                        Canvas.SetTop(GraficoSelecionado, Canvas.GetTop(GraficoSelecionado)+differenceY);
                    }
                    else
                    {
                        Canvas.SetTop(GraficoSelecionado, 5);
                    }
                    if (Canvas.GetLeft(GraficoSelecionado)+differenceX>5)
                    {
                        Canvas.SetLeft(GraficoSelecionado, Canvas.GetLeft(GraficoSelecionado)+differenceX);
                    }
                    else
                    {
                        Canvas.SetLeft(GraficoSelecionado, 5);
                    }
                    // The bottom keeps a 5-pixel margin: on a 600-high canvas a 200-high chart can
                    // reach Top 395 at most.
                    if (Canvas.GetTop(GraficoSelecionado)+GraficoSelecionado.ActualHeight>cnvAreaGraficos.ActualHeight-5)
                    {
                        Canvas.SetTop(GraficoSelecionado, cnvAreaGraficos.ActualHeight-GraficoSelecionado.ActualHeight-5);
                    }
                    // The right edge keeps a wider 20-pixel margin: on a 1000-wide canvas a
                    // 300-wide chart can reach Left 680 at most.
                    if (Canvas.GetLeft(GraficoSelecionado)+GraficoSelecionado.ActualWidth+20>cnvAreaGraficos.ActualWidth)
                    {
                        Canvas.SetLeft(GraficoSelecionado, cnvAreaGraficos.ActualWidth-GraficoSelecionado.ActualWidth-20);
                    }
                    PontoInicial = point;
                }
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Ends a resize drag by clearing the edge, offsets and border type that RedimensionarEMover
    /// uses, then releases the cursor clip in every case.
    /// </summary>
    private void cnvAreaGraficos_MouseUp(object sender, MouseButtonEventArgs e)
    {
        try
        {
            if (redimensionando == true)
            {
                redimensionando = false;
                tipoBorda = GraficoTipoBorda.Nenhuma;
                sizing_Offset_X = 0D;
                sizing_Offset_Y = 0D;
                sizing_Edge = null;
            }
            ClipCursor(IntPtr.Zero);
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Selects the chart under the click. Every chart is first deselected, so clicking empty canvas
    /// leaves none flagged as selected while GraficoSelecionado keeps its previous value.
    /// </summary>
    private void cnvAreaGraficos_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        try
        {
            DependencyObject d = GetItemVisual(sender as Canvas, e.GetPosition(sender as Canvas));

            foreach (var ucGrafico in cnvAreaGraficos.Children.OfType<UCGrafico>())
            {
                ucGrafico.Selecionado = false;
            }

            // The hit element may be the chart itself or any visual inside it; in the second case
            // the nearest UCGrafico ancestor is used.
            UCGrafico ucGrafico2 = d is UCGrafico ? ((UCGrafico)d) : _solrezo.UTILS.ObjetoVisualHelper.LocalizarParent<UCGrafico>(d);
            if (ucGrafico2 != null)
            {
                ucGrafico2.Selecionado = true;
                // Selection-dependent refreshes run only when the clicked chart differs from the
                // current one, so clicking the selected chart again does nothing more.
                if (ucGrafico2 != GraficoSelecionado)
                {
                    GraficoSelecionado = ucGrafico2;
                    SelecionarGrafico();
                    BotoesOperacaoAtivosInativos();
                    CarregaInformacoesDropDowButton();
                }
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Evento para exibir todos os dados da planilha
    /// </summary>
    private void cbMostrarVazios_Checked(object sender, RoutedEventArgs e)
    {
        try
        {
            // IsChecked is nullable, so an indeterminate checkbox passes null through.
            VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Evento para exibir o dado selecionado
    /// </summary>
    private void dtDados_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
    {
        try
        {
            VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Builds a selection from the grid rows that are groups and redisplays the data. Selected rows
    /// that are not groups add nothing.
    /// </summary>
    private void MenuContextoSelecionar_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var selectionParameters = new SelectionParameters() { SelecionarEntidades = false, SelecionarLigacoes = false, GruposSelecionados = new() };
            var lstTemp = new List<object>();
            //Selecionar linhas onde esta as entidades.
            foreach (var item in dtDados.SelectionController.SelectedRows)
            {
                if (item.NodeEntry.IsGroups)
                {
                    var group = ((VirtualGroup)item.NodeEntry);
                    if (group.Groups != null)
                    {
                        // Nested subgroups are handed to GetLinhasDoGrupo with the same list and
                        // parameters, so their rows and keys collect in the same place.
                        GetLinhasDoGrupo(group.Groups, lstTemp, selectionParameters);
                    }
                    // A group that has its own source rows adds them and records its key as
                    // selected; a group with both subgroups and source contributes both.
                    if (group.Source != null)
                    {
                        lstTemp.AddRange(group.Source.Cast<object>());
                        selectionParameters.GruposSelecionados.Add(group.Key.ToString());
                    }
                }
            }
            // The parameters are stored on the grid's Tag, where later code can read them.
            dtDados.Tag = selectionParameters;
            dtDados.SelectRows(-1000, -1000);
            VisualizarDadoSelecionado(cbMostrarVazios.IsChecked);
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }
    

    /// <summary>
    /// Evento para redimensionar os graficos quando a janela e dimensionada
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cnvAreaGraficos_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        try
        {
            // Scales every chart in proportion to the canvas change. Going from 800 to 1000 wide
            // gives 125, so a chart at Left 40 and 200 wide moves to 50 and becomes 250 wide.
            double ScaleWidth = (e.NewSize.Width * 100) / e.PreviousSize.Width;
            double ScaleHeight = (e.NewSize.Height * 100) / e.PreviousSize.Height;
            var graficos = cnvAreaGraficos.Children.OfType<UCGrafico>().ToList();
            foreach (UCGrafico chart in graficos)
            {
                chart.SetValue(Canvas.TopProperty, Convert.ToDouble(chart.GetValue(Canvas.TopProperty)) * ScaleHeight / 100);
                chart.SetValue(Canvas.LeftProperty, Convert.ToDouble(chart.GetValue(Canvas.LeftProperty)) * ScaleWidth / 100);
                chart.Height= chart.ActualHeight * ScaleHeight / 100;
                chart.Width= chart.ActualWidth * ScaleWidth / 100;
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }
    #endregion

    #region controles grafico seleconado/ucGrafico/configuracao grafico/segunda serie eixox/agrupamento de serie
    /// <summary>
    /// Releasing the button over a chart ends a move drag started in UcGrafico_MouseLeftButtonDown.
    /// </summary>
    private void UcGrafico_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        try
        {
            Movendo = false;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Chooses between panning inside the chart and moving the whole chart on the canvas.
    /// </summary>
    private void UcGrafico_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        try
        {
            // The first behavior of the chart is taken to be its ChartZoomPanBehavior.
            var sfChart = ObjetoVisualHelper.LocalizaChild<SfChart>((sender as UCGrafico).Content as Grid);
            if (sfChart == null) return;
            if (Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                (sfChart.Behaviors[0] as ChartZoomPanBehavior).EnablePanning = true;
                // With left Ctrl held, the drag pans the chart's content and the chart itself
                // stays in place.
                Movendo = false;
            }
            else
            {
                (sfChart.Behaviors[0] as ChartZoomPanBehavior).EnablePanning = false;
                Movendo = true;
                // The start point is in canvas coordinates, the same space that
                // cnvAreaGraficos_MouseMove uses to compute each offset.
                PontoInicial = e.GetPosition(cnvAreaGraficos);
            }
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Removes the Y-axis series. The chart is rebuilt from its Tag settings with two X series if a
    /// second one exists, otherwise with one.
    /// </summary>
    private void BtnExcluirSerieEixoY_Click(object sender, RoutedEventArgs e, UCGrafico ucGrafico)
    {
        try
        {
            var sfChart = _solrezo.UTILS.ObjetoVisualHelper.LocalizaChild<SfChart>(ucGrafico.grdPrincipal);
            var confgraf = (ConfiguracoesGrafico)sfChart.Tag;
            confgraf.ObjetoEixoY = null;
            confgraf.AtributoModeloEixoY = null;
            // Series are cleared before rebuilding so the build methods start from an empty chart.
            sfChart.Series.Clear();
            if (confgraf.ObjetoEixoXSegundaSerie != null)
                MontarGraficoComDuasSeriesEixoX(sfChart);
            else
                MontarGraficoComUmaSerieEixoX(sfChart);
                
            ((UCDropDownAdministrarSeries)ucGrafico.ddwAdministrarSeries.Content).grdSerieEixoY.Visibility =
                Visibility.Collapsed;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Removes the second X-axis series and rebuilds the chart, keeping the Y series if one is set.
    /// </summary>
    private void BtnExcluirSegundaSerieEixoX_Click(object sender, RoutedEventArgs e, UCGrafico ucGrafico)
    {
        try
        {
            var sfChart = _solrezo.UTILS.ObjetoVisualHelper.LocalizaChild<SfChart>(ucGrafico.grdPrincipal);
            var confgraf = (ConfiguracoesGrafico)sfChart.Tag;
            confgraf.ObjetoEixoXSegundaSerie = null;
            confgraf.AtributoModeloEixoXSegundaSerie = null;
            sfChart.Series.Clear();
            if (confgraf.ObjetoEixoY != null)
                MontarGraficoEixoYComUmaSerieNoEixoX(sfChart);
            else
                MontarGraficoComUmaSerieEixoX(sfChart);
            ((UCDropDownAdministrarSeries)ucGrafico.ddwAdministrarSeries.Content).tbSegundaSerieEixoX.Text =
                string.Empty;
            ((UCDropDownAdministrarSeries)ucGrafico.ddwAdministrarSeries.Content).btnInverterSeries.Visibility =
                Visibility.Collapsed;
            ((UCDropDownAdministrarSeries)ucGrafico.ddwAdministrarSeries.Content).grdSegundaSerieEixoX.Visibility =
                Visibility.Collapsed;
            ((UCDropDownAdministrarSeries)ucGrafico.ddwAdministrarSeries.Content).btnExcluirPrimeiraSerieEixoX.Visibility =
                Visibility.Collapsed;
            // StaysOpen is turned off so the dropdown can close, and marking the event handled
            // stops it from routing further.
            ucGrafico.ddwAdministrarSeries.StaysOpen = false;
            e.Handled = true;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Deletes the first X-axis series. When a second series exists it is promoted to first, in
    /// both the settings and the dropdown labels, and the chart is rebuilt. With no second series
    /// the chart would have nothing left, so the whole chart is removed.
    /// </summary>
    private void BtnExcluirPrimeiraSerieEixoX_Click(object sender, RoutedEventArgs e, UCGrafico ucGrafico)
    {
        try
        {
            var sfChart = _solrezo.UTILS.ObjetoVisualHelper.LocalizaChild<SfChart>(ucGrafico.grdPrincipal);
            var confgraf = (ConfiguracoesGrafico)sfChart.Tag;
            if (confgraf.ObjetoEixoXSegundaSerie != null)
            {
                sfChart.Series.Clear();
                var ddwAdmSeries=((UCDropDownAdministrarSeries)ucGrafico.ddwAdministrarSeries.Content);
                ddwAdmSeries.tbPrimeiraSerieEixoX.Text = ddwAdmSeries.tbSegundaSerieEixoX.Text;
                ddwAdmSeries.tbSegundaSerieEixoX.Text = string.Empty;
                ddwAdmSeries.btnInverterSeries.Visibility = Visibility.Collapsed;
                ddwAdmSeries.grdSegundaSerieEixoX.Visibility =Visibility.Collapsed;
                ddwAdmSeries.btnExcluirPrimeiraSerieEixoX.Visibility =Visibility.Collapsed;
                // The second series' object and attribute model are copied into the first-series
                // slots before the second-series slots are cleared, which turns the promotion into
                // a move.
                confgraf.ObjetoEixoXPrimeiraSerie = confgraf.ObjetoEixoXSegundaSerie;
                confgraf.AtributoModeloEixoXPrimeriaSerie = confgraf.AtributoModeloEixoXSegundaSerie;
                confgraf.ObjetoEixoXSegundaSerie = null;
                confgraf.AtributoModeloEixoXSegundaSerie = null;
                if (confgraf.ObjetoEixoY != null)
                    MontarGraficoEixoYComUmaSerieNoEixoX(sfChart);
                else
                    MontarGraficoComUmaSerieEixoX(sfChart);
            }
            else
                ExcluirGraficoSelecionado(ucGrafico);
            e.Handled = true;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Swaps the first and second X-series labels in both the series dropdown and the grouping
    /// dropdown, then swaps the series on the chart so the labels stay in step with it.
    /// </summary>
    private void BtnInverterSeries_Click(object sender, RoutedEventArgs e, UCGrafico ucGrafico)
    {
        try
        {
            var sfChart = _solrezo.UTILS.ObjetoVisualHelper.LocalizaChild<SfChart>(ucGrafico.grdPrincipal);
            var ddwAdmSeries = ucGrafico.ddwAdministrarSeries.Content as UCDropDownAdministrarSeries;
            var ddwOpcoesAgrupamentoSeries = ucGrafico.ddwOpcoesAgrupamento.Content as UCDropDownAgrupamentoSerie;
            var rotuloPrimeiraSerie = ddwAdmSeries.tbPrimeiraSerieEixoX.Text;
            var rotuloSegundaSerie = ddwAdmSeries.tbSegundaSerieEixoX.Text;
            ddwAdmSeries.tbPrimeiraSerieEixoX.Text = rotuloSegundaSerie;
            ddwOpcoesAgrupamentoSeries.tbPrimeiraSerieEixoX.Text = rotuloSegundaSerie;
            ddwAdmSeries.tbSegundaSerieEixoX.Text = rotuloPrimeiraSerie;
            ddwOpcoesAgrupamentoSeries.tbSegundaSerieEixoX.Text = rotuloPrimeiraSerie;
            InverterSerie(sfChart);
            e.Handled = true;
        }
        catch (Exception ex)
        {
            CbMessageBox.Show(ex.Message, Lang.Label("Grafico"), MessageBoxBotao.OK,
                MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Evento usado para nao fechar o combobox caso o usuario clique na caixa de texto (no caso de ser somente leitura)
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void AdormentTxt_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // Marking the mouse-up handled keeps it from reaching the dropdown, which would otherwise
        // close.
        e.Handled = true;
    }
    #endregion

    #region Comandos/salvar/abrir/novo

    /// <summary>
    /// Starts an empty workspace: fresh settings, no charts, and no file path, so the next save
    /// asks for a location.
    /// </summary>
    private void btnNovo_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        try
        {
            Configuracoes = new GraficoConfiguracoesGerais();
            cnvAreaGraficos.Children.Clear();
            ArquivoGraficoPath = string.Empty;
        }
        catch (Exception exception)
        {
            CbMessageBox.Show(exception.Message, Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        }
    }

    /// <summary>
    /// Opens a .cbg file: the text is decrypted with ChaveCriptografia, parsed as JSON, turned into
    /// chart settings using the user's custom palettes, and opened.
    /// </summary>
    private void btnAbrir_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        try
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = Lang.Label("Arquivo_de_Grafico_Caseboard") + "|*.cbg;",
                AddExtension = true,
                DefaultExt = ".cbg"
            };

            if (openFileDialog.ShowDialog() != true)
                return;
            // Shows a wait cursor while loading; the finally block always restores the arrow
            // cursor, whether loading succeeded or failed.
            new WaitCursor(TipoCursor.Grafico);
            ArquivoGraficoPath = openFileDialog.FileName;
            JObject retorno = JObject.Parse(_solrezo.Caseboard.SEC.Crypto4sec.Decifrar(File.ReadAllText(ArquivoGraficoPath), ChaveCriptografia));
            AbrirGraficos(Serializador.DesserializarGrafico(retorno, App.ConfiguracaoCaseboard.PaletasPersonalizadas, false), false);
            return;
        }
        catch (Exception)
        {
            CbMessageBox.Show(Lang.Message("Erro_ao_carregar_os_dados_do_arquivo_p0", ArquivoGraficoPath) + "\n" + Lang.Message("Arquivo_incorreto_ou_corrompido"), Lang.Label("Grafico"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            ArquivoGraficoPath = string.Empty;
        }
        finally
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }
    }

    /// <summary>
    /// Saves the workspace to an encrypted .cbg file, asking for a path only when none is set yet,
    /// so saving after an open overwrites the opened file.
    /// </summary>
    private void btnSalvar_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        try
        {
            // Each chart's current canvas position and size are first copied into the settings in
            // its SfChart Tag, so the saved layout matches the screen. This happens even when the
            // save is then refused.
            foreach (var ucGrafico in cnvAreaGraficos.Children.OfType<UCGrafico>())
            {
                var sfChart = _solrezo.UTILS.ObjetoVisualHelper.FindVisualChildren<SfChart>(ucGrafico).FirstOrDefault();
                var confGraf = (ConfiguracoesGrafico)sfChart.Tag;
                confGraf.PosicaoX = Canvas.GetLeft(ucGrafico);
                confGraf.PosicaoY = Canvas.GetTop(ucGrafico);
                confGraf.Altura = ucGrafico.ActualHeight;
                confGraf.Largura = ucGrafico.ActualWidth;
            }

            // A workspace with no entities and no links is not saved.
            if (!Configuracoes.ListaEntidades.Any() && !Configuracoes.ListaLigacoes.Any())
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_informacao_para_ser_salva"), MessageBoxImagem.Informacao);
                return;
            }

            if (string.IsNullOrEmpty(ArquivoGraficoPath))
            {
                var saveFileDialog = new SaveFileDialog
                {
                    Filter = Lang.Label("Arquivo_de_Grafico_Caseboard") + "|*.cbg;",
                    AddExtension = true,
                    DefaultExt = ".cbg"
                };
                if (saveFileDialog.ShowDialog() != true)
                    return;

                ArquivoGraficoPath = saveFileDialog.FileName;
            }

            // The settings are serialized to JSON text, encrypted with the same key used when
            // opening, and written over the whole file.
            string retorno = _solrezo.Caseboard.SEC.Crypto4sec.Cifrar(Serializador.SerializarGrafico(Configuracoes, false).ToString(), ChaveCriptografia);
            File.WriteAllText(ArquivoGraficoPath, retorno);
            CbMessageBox.Show(Lang.Message("Salvo_com_sucesso"), MessageBoxImagem.Informacao);
        }
        catch (Exception erro)
        {
            CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
        }
    }
    #endregion
    #endregion
}
