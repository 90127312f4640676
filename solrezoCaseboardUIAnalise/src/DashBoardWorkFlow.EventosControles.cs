/*
 * Event handlers for the workflow dashboard window. A tree selection decides which of the four
 * dashboard panels is shown. The paused and cancelled filters rebuild the case grid from the full
 * case collection kept in dtCasos.Tag. The user checkboxes hand their filtering to
 * AtualizarListaComItensFiltrados. Load handlers bind each case row's Gantt, schedule combo and
 * task grid to the case in their DataContext. Most handlers catch any exception and show its
 * message in CbMessageBox, so a failed cast or null only produces an error box. Closing a case
 * dialog reloads the data through CarregarDadosCasos.
 */
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for DashBoardWorkFlow.xaml
    /// </summary>
    public partial class DashBoardWorkFlow : ChromelessWindow
    {
        /// <summary>
        /// Shows only paused cases. The filter always reads the full collection from dtCasos.Tag
        /// rather than the grid's current items, so switching between paused and cancelled never
        /// narrows an already filtered list. If Tag is not an
        /// ObservableCollection&lt;CasosDataGrid&gt;, the cast throws and the error box is shown.
        /// </summary>
        private void TviProcessosPausados_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                var source = (ObservableCollection<Caseboard.Entities.CasosDataGrid>)grdDashboardCasos.dtCasos.Tag;
                // ToList below takes a snapshot, so cases added to the source collection later do
                // not appear until a filter is applied again.
                this.grdDashboardCasos.dtDados.ItemsSource = null;
                this.grdDashboardCasos.dtDados.ItemsSource = source.Where(c => c.ConclusaoDoCaso == Caseboard.Entities.StatusCaso.Pausado).ToList();
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same as the paused filter, but keeps cases whose ConclusaoDoCaso is Cancelado.
        /// </summary>
        private void TviProcessosCancelados_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                var source = (ObservableCollection<Caseboard.Entities.CasosDataGrid>)grdDashboardCasos.dtCasos.Tag;
                this.grdDashboardCasos.dtDados.ItemsSource = null;
                this.grdDashboardCasos.dtDados.ItemsSource = source.Where(c => c.ConclusaoDoCaso == Caseboard.Entities.StatusCaso.Cancelado).ToList();
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Switches the visible panel by the selected TreeViewItem's Name. The four names are
        /// distinct, so at most one block runs and exactly one panel ends up visible. A name
        /// matching none leaves the current panel and header as they were. A selected item that is
        /// not a TreeViewItem makes the cast throw, which is caught below.
        /// </summary>
        private void tvProcessos_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (tvProcessos.SelectedItem == null)
                    return;
                // The wait cursor object stays alive across the whole panel switch and is disposed
                // when the using block ends.
                using (new WaitCursor(Caseboard.Entities.TipoCursor.Caseboard))
                {
                    if (((TreeViewItem)this.tvProcessos.SelectedItem).Name == "tviGeral")
                    {
                        grbDashboardProcesso.Header = Languages.Lang.Label("Dashboard_Geral");
                        this.grdDashboard.Visibility = Visibility.Visible;
                        this.grdDashboardTarefas.Visibility = Visibility.Collapsed;
                        this.grdDashboardCasos.Visibility = Visibility.Collapsed;
                        this.grdDashboardUsuarios.Visibility = Visibility.Collapsed;
                        // Makes the chart render again now that its panel is visible.
                        this.grdDashboard.grfProcessosPorEncarregado.InvalidateVisual();
                    }

                    if (((TreeViewItem)this.tvProcessos.SelectedItem).Name == "tviTarefas")
                    {
                        grbDashboardProcesso.Header = Languages.Lang.Label("Tarefas");
                        this.grdDashboard.Visibility = Visibility.Collapsed;
                        this.grdDashboardTarefas.Visibility = Visibility.Visible;
                        this.grdDashboardCasos.Visibility = Visibility.Collapsed;
                        this.grdDashboardUsuarios.Visibility = Visibility.Collapsed;
                    }

                    if (((TreeViewItem)this.tvProcessos.SelectedItem).Name == "tviProcessos")
                    {
                        grbDashboardProcesso.Header = Languages.Lang.Label("Casos");
                        this.grdDashboard.Visibility = Visibility.Collapsed;
                        this.grdDashboardTarefas.Visibility = Visibility.Collapsed;
                        this.grdDashboardCasos.Visibility = Visibility.Visible;
                        this.grdDashboardUsuarios.Visibility = Visibility.Collapsed;
                    }

                    if (((TreeViewItem)this.tvProcessos.SelectedItem).Name == "tviUsuarios")
                    {
                        grbDashboardProcesso.Header = Languages.Lang.Label("Usuarios");
                        this.grdDashboard.Visibility = Visibility.Collapsed;
                        this.grdDashboardTarefas.Visibility = Visibility.Collapsed;
                        this.grdDashboardCasos.Visibility = Visibility.Collapsed;
                        this.grdDashboardUsuarios.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one shows the message without a title, button or
                // image arguments.
                var retorno = CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Any filter checkbox being checked reapplies the user filter over the current checkbox
        /// states.
        /// </summary>
        private void CbCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                AtualizarListaComItensFiltrados();
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void CbCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The match is on the literal displayed text, not on a localized label. Unchecking
                // the item labelled this way unchecks every UCCheckBoxItem in cbFiltroUsuario and
                // then returns without refiltering here. If those checkboxes also use this
                // handler, each uncheck raises Unchecked and refilters through the call below. A
                // sender that is not a CheckBox gives a null reference, which is caught.
                if ((sender as System.Windows.Controls.CheckBox).Content.ToString() == "Selecionar Todos")
                {
                    grdDashboardUsuarios.cbFiltroUsuario.Items.OfType<UCCheckBoxItem>().ToList()
                        .ForEach(x => x.cbCheckbox.IsChecked = false);
                    return;
                }
                AtualizarListaComItensFiltrados();
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Hooks cell styling on the Gantt's inner grid once it exists. InvalidateCells then makes
        /// cells that are already drawn query their style again, so they pick up the handler. If
        /// GanttGrid is still null, nothing is attached.
        /// </summary>
        private void GantControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (grdDashboardUsuarios.gantControl.GanttGrid != null)
                {
                    grdDashboardUsuarios.gantControl.GanttGrid.Model.QueryCellInfo += Model_QueryCellInfo;
                    grdDashboardUsuarios.gantControl.GanttGrid.InternalGrid.InvalidateCells();
                }
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// For each queried cell, sets the right, left and top borders to a white pen of width 0.
        /// The bottom border is left as the grid styles it. A new pen is created on every query.
        /// </summary>
        private void Model_QueryCellInfo(object sender, Syncfusion.Windows.Controls.Grid.GridQueryCellInfoEventArgs e)
        {
            var pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.White, 0);
            e.Style.Borders.Right = pen;
            e.Style.Borders.Left = pen;
            e.Style.Borders.Top = pen;
        }

        /// <summary>
        /// Runs for each Gantt in a case detail row and binds it to the case of the row that holds
        /// it, its inherited DataContext. A later load finds GanttCaso there and keeps that binding.
        /// </summary>
        private void GanttControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                (sender as Syncfusion.Windows.Controls.Gantt.GanttControl).TaskAttributeMapping = new Syncfusion.Windows.Controls.Gantt.TaskAttributeMapping()
                {
                    TaskNameMapping = "Nome",
                    ChildMapping = "SubItems",
                    StartDateMapping = "DataInicio",
                    FinishDateMapping = "DataFim"
                };
                // The mapping is set before this check, so it is applied on every load. casoLinha
                // must be read before DataContext is overwritten with GanttCaso. After that, a
                // reload fails the type test and returns here. ItemsSource gets the case's
                // ItemsGantt, whose items expose Nome, SubItems, DataInicio and DataFim.
                if (!((sender as FrameworkElement).DataContext is Caseboard.Entities.CasosDataGrid casoLinha)) return;
                (sender as Syncfusion.Windows.Controls.Gantt.GanttControl).DataContext = casoLinha.GanttCaso;
                (sender as Syncfusion.Windows.Controls.Gantt.GanttControl).ItemsSource = casoLinha.ItemsGantt;
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Empty handler; expanding a details view needs no extra work here.
        /// </summary>
        private void dtCasos_DetailsViewExpanded(object sender, Syncfusion.UI.Xaml.Grid.GridDetailsViewExpandedEventArgs e)
        {
        }

        /// <summary>
        /// Fills the combo with four schedule types, each a localized label with its ScheduleType
        /// stored in Tag. Setting SelectedIndex to 2 picks WeekWithDays and raises
        /// SelectionChanged, which applies that schedule to the neighbouring Gantt.
        /// </summary>
        private void cbScheduleGantt_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Collections.Generic.List<ComboBoxItem> items = new System.Collections.Generic.List<ComboBoxItem>();
                items.Add(new ComboBoxItem { Content = Languages.Lang.Label("Dia_com_Horas"), Tag = Syncfusion.Windows.Controls.Gantt.ScheduleType.DayWithHours });
                items.Add(new ComboBoxItem { Content = Languages.Lang.Label("Mes_com_Dias"), Tag = Syncfusion.Windows.Controls.Gantt.ScheduleType.MonthWithDays });
                items.Add(new ComboBoxItem { Content = Languages.Lang.Label("Semana_com_Dias"), Tag = Syncfusion.Windows.Controls.Gantt.ScheduleType.WeekWithDays });
                items.Add(new ComboBoxItem { Content = Languages.Lang.Label("Ano_com_Meses"), Tag = Syncfusion.Windows.Controls.Gantt.ScheduleType.YearWithMonths });
                (sender as System.Windows.Controls.ComboBox).ItemsSource = items;
                (sender as System.Windows.Controls.ComboBox).SelectedIndex = 2;
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message);
            }
        }

        private void cbScheduleGantt_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The Gantt is found as the first GanttControl among the combo's siblings, so the
                // combo's Parent must be a Grid that contains it. Otherwise gantt is null and the
                // assignment below throws, which is caught. A Tag value outside the four cases
                // leaves the schedule unchanged.
                var gantt = ((sender as ComboBox).Parent as Grid).Children.OfType<Syncfusion.Windows.Controls.Gantt.GanttControl>().FirstOrDefault();
                if ((sender as ComboBox).SelectedItem != null)
                {
                    switch ((Syncfusion.Windows.Controls.Gantt.ScheduleType)((ComboBoxItem)(sender as ComboBox).SelectedItem).Tag)
                    {
                        case Syncfusion.Windows.Controls.Gantt.ScheduleType.YearWithMonths:
                            gantt.ScheduleType = Syncfusion.Windows.Controls.Gantt.ScheduleType.YearWithMonths;
                            break;

                        case Syncfusion.Windows.Controls.Gantt.ScheduleType.MonthWithDays:
                            gantt.ScheduleType = Syncfusion.Windows.Controls.Gantt.ScheduleType.MonthWithDays;
                            break;

                        case Syncfusion.Windows.Controls.Gantt.ScheduleType.WeekWithDays:
                            gantt.ScheduleType = Syncfusion.Windows.Controls.Gantt.ScheduleType.WeekWithDays;
                            break;

                        case Syncfusion.Windows.Controls.Gantt.ScheduleType.DayWithHours:
                            gantt.ScheduleType = Syncfusion.Windows.Controls.Gantt.ScheduleType.DayWithHours;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The button sits in a case row, and its DataContext is that row's CasosDataGrid.
        /// ShowDialog blocks until the case window closes, and only then are all cases reloaded, so
        /// edits made in the dialog show in the grid.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var caso = ((sender as System.Windows.Controls.Button).DataContext as Caseboard.Entities.CasosDataGrid);
                JanelaCaso janelaCaso = new JanelaCaso(caso.CasoWorkFlow, caso.Nome);
                janelaCaso.ShowDialog();
                CarregarDadosCasos();
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Binds a row's task grid to that case's TarefasCaso, sorted by DataInicio from earliest
        /// to latest. OrderBy is lazy, so the grid enumerates the tasks when it reads them. A
        /// DataContext that is not a CasosDataGrid throws and is caught.
        /// </summary>
        private void SfDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                (sender as Syncfusion.UI.Xaml.Grid.SfDataGrid).ItemsSource = ((Caseboard.Entities.CasosDataGrid)(sender as FrameworkElement).DataContext).TarefasCaso.OrderBy(x => x.DataInicio);
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The inner grid would otherwise consume wheel scrolling. The original event is marked
        /// handled and an equivalent MouseWheel event is raised on the grid's parent, so the outer
        /// container scrolls instead. The Delta is passed on unchanged; for example, one notch of
        /// 120 scrolls the parent by one notch. The guard skips events already handled. A parent
        /// that is not a UIElement throws, which is caught.
        /// </summary>
        private void dtCasos_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                if (!e.Handled)
                {
                    e.Handled = true;
                    System.Windows.Input.MouseWheelEventArgs eargs = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                    eargs.RoutedEvent = UIElement.MouseWheelEvent;
                    eargs.Source = sender;
                    var parent = ((Syncfusion.UI.Xaml.Grid.SfDataGrid)sender).Parent as UIElement;
                    parent.RaiseEvent(eargs);
                }
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Caso"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// ContentRendered follows the first render of the window, so the progress bar is visible
        /// before the background load starts. The bar is set to indeterminate with Progress at 70,
        /// and its visibility mirrors the window's.
        /// </summary>
        private void ChromelessWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                ucProgressBar.progressBar.IsIndeterminate = true;
                ucProgressBar.progressBar.Progress = 70;
                ucProgressBar.Visibility = this.Visibility;

                Worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                var retorno = CbMessageBox.Show(ex.Message, Languages.Lang.Label("Gestor_de_Caso"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Empty handler; loading the general dashboard panel needs nothing here.
        /// </summary>
        private void grdDashboard_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
