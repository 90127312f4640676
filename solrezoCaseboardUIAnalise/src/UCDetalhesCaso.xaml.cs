/*
 * Shows the details of one case from a grid row: on load it reads the case from the row's record,
 * builds a read-only flow diagram, lists the case's tasks and binds a Gantt chart with a choice of
 * time scale. The diagram pass walks every node, fetches that item's task state for this case,
 * attaches it to the node, colours the node by status and collects the tasks that then feed the
 * task grid. Right-clicking a task row opens a context menu whose item carries the task, and
 * choosing it opens a sub-flow window for sub-flow tasks. Unloading drops the diagram and the grid
 * sources, and Loaded rebuilds all of them. Errors in the handlers are caught and shown in a
 * message box.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json;
using Syncfusion.Windows.Controls.Gantt;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace _solrezo.Caseboard.UI.Analise
{
	public partial class UCDetalhesCaso : UserControl, IComponentConnector
	{
		/// <summary>
		/// Backs the Caso property; it is registered under the name "Caso", not under this field's
		/// name.
		/// </summary>
		public static readonly DependencyProperty CasoDataGrid = DependencyProperty.Register("Caso", typeof(CasosDataGrid), typeof(UCDetalhesCaso));

		public CasosDataGrid Caso
		{
			get => (CasosDataGrid)GetValue(CasoDataGrid);
			set => SetValue(CasoDataGrid, value);
		}

		/// <summary>
		/// Rebuilt on each CarregarFluxoDeCaso call: cleared first, then filled from the diagram
		/// nodes and from the tasks inside sub-flows.
		/// </summary>
		private List<TarefaCaso> _tarefas { get; set; } = new List<TarefaCaso>();

		/// <summary>
		/// Cleared together with _tarefas and filled by GestorHelper.ResgatarTarefasDoSubfluxo for
		/// each sub-flow that has a model.
		/// </summary>
		private List<EquipeWorkFlow> _equipesDoCaso { get; set; } = new List<EquipeWorkFlow>();

		public UCDetalhesCaso()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The menu is built anew on each right-click, and only when a row is selected; the task is
		/// handed to the menu item, and the click handler reads it back from the item's Tag.
		/// </summary>
		private void SfDataGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				Syncfusion.UI.Xaml.Grid.SfDataGrid dataGrid = sender as Syncfusion.UI.Xaml.Grid.SfDataGrid;

				if (dataGrid.SelectedItem == null) return;

				// An 'as' cast, so a selected item that is not a TarefaCaso gives null here.
				TarefaCaso tarefa = dataGrid.SelectedItem as TarefaCaso;

				ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();

				MenuItem itemDetalhes = ContextMenuHelper.CriarItem(Lang.Label("Ver_Detalhes"), contextMenu, "WorkFlow_Cor", AbrirDetalhesItemSelecionado_Click, tarefa);

				contextMenu.IsOpen = true;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		/// <summary>
		/// Only sub-flow tasks open a window (DetalhesSubfluxo, non-modal via Show); tasks and
		/// gateways fall through with no action.
		/// </summary>
		private void AbrirDetalhesItemSelecionado_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				TarefaCaso tarefa = (sender as MenuItem).Tag as TarefaCaso;
				
				switch (tarefa.Tipo)
				{
					case TipoNode.Subfluxo:

						Window window = new DetalhesSubfluxo(tarefa);

						window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

						window.Show();

						break;
					case TipoNode.Tarefa:

						break;
					case TipoNode.Gateway:

						break;
					default:
						break;
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			}
		}

		private void cbScheduleGantt_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// The Gantt chart is found as a sibling of the combo box inside the same parent
				// Grid, not by name.
				GanttControl gantt = ((sender as ComboBox)
					.Parent as Grid).Children.OfType<GanttControl>().FirstOrDefault();

				if ((sender as ComboBox).SelectedItem != null)
				{
					// The item's Tag holds the ScheduleType set in
					// CarregarComboBoxVisualizacaoGantt.
					switch ((ScheduleType)((System.Windows.Controls.ComboBoxItem)(sender as ComboBox).SelectedItem).Tag)
					{
						case ScheduleType.MonthWithWeeks:
							break;
						case ScheduleType.YearWithMonths:
							gantt.ScheduleType = ScheduleType.YearWithMonths;
							break;
						case ScheduleType.MonthWithDays:
							gantt.ScheduleType = ScheduleType.MonthWithDays;
							break;
						case ScheduleType.WeekWithDays:
							gantt.ScheduleType = ScheduleType.WeekWithDays;
							break;
						case ScheduleType.CustomDateTime:
							gantt.ScheduleType = ScheduleType.CustomDateTime;
							break;
						default:
							break;
					}
				}
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// The DataContext is expected to be a Syncfusion RecordEntry whose Data is the
				// case row; Caso is set first because all three loaders below read it.
				Caso = ((sender as UCDetalhesCaso).DataContext as Syncfusion.Data.RecordEntry).Data as CasosDataGrid;

				CarregarFluxoDeCaso();

				CarregarGanttCaso();

				CarregarComboBoxVisualizacaoGantt();
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Shows the case's flow read-only, coloured by the status of each item, and lists its
		/// tasks, those of its sub-flows included.
		/// </summary>
		private void CarregarFluxoDeCaso()
		{
			// The diagram is built from the case's database id; the lists are cleared so a second
			// load does not duplicate rows.
			int idCaso = Caso.CasoWorkFlow.IdBanco;
			var diagrama = GestorHelper.MontarEstruturaBaseDoCaso(idCaso);
			GestorHelper.InicializarDiagramaSomenteLeitura(diagrama);
			_tarefas.Clear();
			_equipesDoCaso.Clear();

			foreach (Syncfusion.UI.Xaml.Diagram.BpmnNodeViewModel node in diagrama.Nodes as Syncfusion.UI.Xaml.Diagram.NodeCollection)
			{
				// The item id depends on the key type (Id for tasks and sub-flows, ID for
				// gateways); a node with any other key is skipped and gets no status style and no
				// grid row.
				int? idItem = node.Key is TarefaWorkFlow t ? t.Id : node.Key is GatewayWorkFlow g ? g.ID : node.Key is SubFluxoWorkFlow s ? s.Id : null;
				if (idItem == null) continue;
				TarefaCaso tarefaCaso = WorkFlowBO.GetTarefaDoCaso(idItem, idCaso, App.ConfiguracaoCaseboard.Conexao);
				if (node.Key is TarefaWorkFlow tarefa) tarefa.TarefaCaso = tarefaCaso;
				else if (node.Key is GatewayWorkFlow gateway) gateway.TarefaCaso = tarefaCaso;
				else if (node.Key is SubFluxoWorkFlow subFluxo)
				{
					subFluxo.TarefaCaso = tarefaCaso;
					// Only sub-flows with a model id add their inner tasks; the sub-flow's own
					// task is still added below like any other node.
					if (subFluxo.IdModelo.HasValue)
						GestorHelper.ResgatarTarefasDoSubfluxo(subFluxo, _tarefas, _equipesDoCaso);
				}
				GestorHelper.SetStyleDoStatusDoItem(node, tarefaCaso.Status);
				_tarefas.Add(tarefaCaso);
			}

			RedimensionarDiagrama(diagrama);
			stkFluxos.Children.Clear();
			stkFluxos.Children.Add(diagrama);
			// Sorted by start date; ToList gives the grid its own list, so clearing _tarefas on a
			// later load does not empty the grid's source.
			dtTarefasCaso.ItemsSource = _tarefas.OrderBy(x => x.DataInicio).ToList();
		}

		#region Gantt

		private void CarregarGanttCaso()
		{
			// Items in Caso.ItemsGantt must expose properties named Nome, SubItems, DataInicio and
			// DataFim for the chart to read names, children and dates.
			gcOrganogramaTarefas.TaskAttributeMapping = new TaskAttributeMapping()
			{
				TaskNameMapping = "Nome",
				ChildMapping = "SubItems",
				StartDateMapping = "DataInicio",
				FinishDateMapping = "DataFim",
			};
			gcOrganogramaTarefas.DataContext = Caso.GanttCaso;
			gcOrganogramaTarefas.ItemsSource = Caso.ItemsGantt;
		}

		private void CarregarComboBoxVisualizacaoGantt()
		{
			// Four scales are offered; each Tag carries the ScheduleType that the SelectionChanged
			// handler reads back.
			var comboSourceScheduleOption = new List<System.Windows.Controls.ComboBoxItem>
			{
			  new System.Windows.Controls.ComboBoxItem { Content = Lang.Label("Dia_com_Horas"),  Tag = ScheduleType.CustomDateTime },
			  new System.Windows.Controls.ComboBoxItem { Content = Lang.Label("Mes_com_Dias"),   Tag = ScheduleType.MonthWithDays },
			  new System.Windows.Controls.ComboBoxItem { Content = Lang.Label("Semana_com_Dias"), Tag = ScheduleType.WeekWithDays },
			  new System.Windows.Controls.ComboBoxItem { Content = Lang.Label("Ano_com_Meses"),  Tag = ScheduleType.YearWithMonths},
			};

			cbVisualizacao.ItemsSource = comboSourceScheduleOption;
			// Index 2 selects the week-with-days scale as the default.
			cbVisualizacao.SelectedIndex = 2;
		}

		#endregion

		/// <summary>
		/// Fits the diagram to its first swimlane. For a lane with UnitWidth 800 and UnitHeight
		/// 400: OffsetX 400, OffsetY 200, a single page of 800 × 400, and a control height of 430.
		/// </summary>
		private void RedimensionarDiagrama(Syncfusion.UI.Xaml.Diagram.SfDiagram diagrama)
		{
			(diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault().OffsetX
					 = (diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault().UnitWidth / 2;

			(diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault().OffsetY
				= (diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault().UnitHeight / 2;

			diagrama.PageSettings.MultiplePage = false;

			diagrama.PageSettings.PageHeight = (diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault().UnitHeight;

			diagrama.PageSettings.PageWidth = (diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault().UnitWidth;

			diagrama.Height = (diagrama.Swimlanes as Syncfusion.UI.Xaml.Diagram.SwimlaneCollection).FirstOrDefault().UnitHeight + 30;
		}

		/// <summary>
		/// Dropping these references leaves nothing bound while unloaded; Loaded reassigns all
		/// three if the control is shown again.
		/// </summary>
		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			try
			{
				stkFluxos.Children.Clear();

				gcOrganogramaTarefas.ItemsSource = null;

				dtTarefasCaso.ItemsSource = null;
			}
			catch (Exception ex)
			{
				CbMessageBox.Show(ex.Message);
			}
		}
	}
}
