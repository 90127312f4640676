/*
 * Shows one sub-flow of a case in a window, with a small diagram holding a single node and a
 * larger diagram with the sub-flow's whole workflow. The constructor stores the given TarefaCaso
 * and sizes the small diagram's page to its one node. When the window loads, the header, the rich
 * text box and that node are filled from the stored task. When the flow diagram loads, the
 * workflow is fetched by case and task id and built into dgFluxo. Its nodes are then re-read from
 * the database and styled by status, connectors take their look from their source node, and the
 * page is fitted to the first swimlane. Either handler shows errors in a message box instead of
 * throwing.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Syncfusion.SfSkinManager;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for DetalhesSubfluxo.xaml
    /// </summary>
    public partial class DetalhesSubfluxo : ChromelessWindow
    {
        /// <summary>
        /// The case task this window describes. Both Loaded handlers read it, so it must be set in
        /// the constructor before either event fires.
        /// </summary>
        TarefaCaso SubFluxo { get; set; }
        public DetalhesSubfluxo(TarefaCaso subFluxo)
        {
            // InitializeComponent must run first, because diagram and nodeTarefa are created by
            // the XAML and are null until then.
            InitializeComponent();
            SubFluxo = subFluxo;
            // Applies the theme to the small diagram, which holds only nodeTarefa.
            SfSkinManager.SetTheme(diagram, new Theme("MaterialLight"));
            // Uses a single page exactly the size of nodeTarefa, so the page shows that one node
            // and no extra blank pages.
            diagram.PageSettings.MultiplePage = false;
            diagram.PageSettings.PageHeight = nodeTarefa.UnitHeight;
            diagram.PageSettings.PageWidth = nodeTarefa.UnitWidth;
        }
        private void SfDiagram_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Loads the sub-flow's workflow model for this case, keyed by the case id and task
                // id of the stored TarefaCaso, over the connection from the application's
                // configuration.
                var fluxo = WorkFlowBO.GetSubfluxoDoCaso(SubFluxo.IdCaso, SubFluxo.IdTarefa, App.ConfiguracaoCaseboard.Conexao);
                // The builder returns a diagram that is assigned back to dgFluxo. Every step below
                // works on the instance it returns.
                dgFluxo = GestorHelper.MontarEstruturaDoModeloWorkFlow(fluxo, dgFluxo);
                // If sender is not an SfDiagram, the as cast gives null and the theme call gets
                // null.
                SfSkinManager.SetTheme(sender as SfDiagram, new Theme("MaterialLight"));

                // The foreach casts each item to BpmnNodeViewModel. A node of another type throws
                // InvalidCastException, which the catch below turns into a message and stops all
                // remaining styling.
                foreach (BpmnNodeViewModel node in dgFluxo.Nodes as NodeCollection)
                {
                    
                    // A task node is re-read by its own Id and by the case id already on its
                    // TarefaCaso. The builder must therefore have set a non-null TarefaCaso on it.
                    if (node.Key is TarefaWorkFlow)
                    {
                        var tarefa = node.Key as TarefaWorkFlow;
                        tarefa.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(tarefa.Id, tarefa.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                        // The displayed status is derived in memory and nothing here saves it. The
                        // order of the two checks matters, because the overdue check also sees a
                        // Vencendo set just before it. Example: EmDia, notify at 10:00, due at
                        // 12:00. At 11:00 it becomes Vencendo. At 13:00 it becomes Vencendo and
                        // then Atrasada.
                        if (tarefa.TarefaCaso.Status == StatusTarefa.EmDia)
                        {
                            if (DateTime.Now > tarefa.TarefaCaso.DataNotificar)
                            {
                                tarefa.TarefaCaso.Status = StatusTarefa.Vencendo;
                            }
                        }

                        // Only EmDia and Vencendo can turn into Atrasada. Paused, waiting,
                        // finished or cancelled tasks keep their status even past the due date.
                        if (DateTime.Now > tarefa.TarefaCaso.DataFimPrevisto)
                        {
                            if (tarefa.TarefaCaso.Status == StatusTarefa.EmDia || tarefa.TarefaCaso.Status == StatusTarefa.Vencendo)
                            {
                                tarefa.TarefaCaso.Status = StatusTarefa.Atrasada;
                            }
                        }

                        // Maps each status to a node style from the application resources.
                        // Finalizada and FinalizadaComAtraso share one style. A status not listed
                        // keeps whatever style the builder gave the node. A missing resource key
                        // gives a null style.
                        switch (tarefa.TarefaCaso.Status)
                        {
                            case StatusTarefa.EmEspera:
                                node.ShapeStyle = Application.Current.Resources["styleNodes2"] as Style;
                                break;
                            case StatusTarefa.EmDia:
                                node.ShapeStyle = Application.Current.Resources["styleNodes"] as Style;
                                break;
                            case StatusTarefa.Atrasada:
                                node.ShapeStyle = Application.Current.Resources["styleNodes3"] as Style;
                                break;
                            case StatusTarefa.Finalizada:
                            case StatusTarefa.FinalizadaComAtraso:
                                node.ShapeStyle = Application.Current.Resources["styleNodes1"] as Style;
                                break;
                            case StatusTarefa.Pausada:
                                node.ShapeStyle = Application.Current.Resources["styleNodesPausado"] as Style;
                                break;
                            case StatusTarefa.Vencendo:
                                node.ShapeStyle = Application.Current.Resources["styleNodesVencendo"] as Style;
                                break;
                            case StatusTarefa.Cancelada:
                                node.ShapeStyle = Application.Current.Resources["styleNodesHachura"] as Style;
                                break;
                            default:
                                break;
                        }

                    }
                    // Sub-flow nodes follow exactly the same refresh, derived-status and style
                    // rules as task nodes, re-read by the sub-flow's Id.
                    if (node.Key is SubFluxoWorkFlow)
                    {
                        var subfluxo = node.Key as SubFluxoWorkFlow;
                        subfluxo.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(subfluxo.Id, subfluxo.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                        if (subfluxo.TarefaCaso.Status == StatusTarefa.EmDia)
                        {
                            if (DateTime.Now > subfluxo.TarefaCaso.DataNotificar)
                            {
                                subfluxo.TarefaCaso.Status = StatusTarefa.Vencendo;
                            }
                        }

                        if (DateTime.Now > subfluxo.TarefaCaso.DataFimPrevisto)
                        {
                            if (subfluxo.TarefaCaso.Status == StatusTarefa.EmDia || subfluxo.TarefaCaso.Status == StatusTarefa.Vencendo)
                            {
                                subfluxo.TarefaCaso.Status = StatusTarefa.Atrasada;
                            }
                        }

                        switch (subfluxo.TarefaCaso.Status)
                        {
                            case StatusTarefa.EmEspera:
                                node.ShapeStyle = Application.Current.Resources["styleNodes2"] as Style;
                                break;
                            case StatusTarefa.EmDia:
                                node.ShapeStyle = Application.Current.Resources["styleNodes"] as Style;
                                break;
                            case StatusTarefa.Atrasada:
                                node.ShapeStyle = Application.Current.Resources["styleNodes3"] as Style;
                                break;
                            case StatusTarefa.Finalizada:
                            case StatusTarefa.FinalizadaComAtraso:
                                node.ShapeStyle = Application.Current.Resources["styleNodes1"] as Style;
                                break;
                            case StatusTarefa.Pausada:
                                node.ShapeStyle = Application.Current.Resources["styleNodesPausado"] as Style;
                                break;
                            case StatusTarefa.Vencendo:
                                node.ShapeStyle = Application.Current.Resources["styleNodesVencendo"] as Style;
                                break;
                            case StatusTarefa.Cancelada:
                                node.ShapeStyle = Application.Current.Resources["styleNodesHachura"] as Style;
                                break;
                            default:
                                break;
                        }
                    }

                    // Gateways are re-read by ID, but no dates are checked, so their status is
                    // used as stored. Only four statuses change their style; Pausada, Vencendo and
                    // Cancelada gateways keep the builder's style.
                    if (node.Key is GatewayWorkFlow)
                    {
                        var gateway = node.Key as GatewayWorkFlow;

                        gateway.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(gateway.ID, gateway.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

                        switch (gateway.TarefaCaso.Status)
                        {
                            case StatusTarefa.EmEspera:
                                node.ShapeStyle = Application.Current.Resources["styleNodes2"] as Style;
                                break;
                            case StatusTarefa.EmDia:
                                node.ShapeStyle = Application.Current.Resources["styleNodes"] as Style;
                                break;
                            case StatusTarefa.Atrasada:
                                node.ShapeStyle = Application.Current.Resources["styleNodes3"] as Style;
                                break;
                            case StatusTarefa.Finalizada:
                            case StatusTarefa.FinalizadaComAtraso:
                                node.ShapeStyle = Application.Current.Resources["styleNodes1"] as Style;
                                break;
                            default:
                                break;
                        }
                    }
                }

                // This pass must run after the node pass, because it reads the TarefaCaso statuses
                // that pass refreshed and derived. Each connector is styled by the status of its
                // source node, not its target node.
                foreach (ConnectorViewModel connector in dgFluxo.Connectors as ConnectorCollection)
                {
                    // If SourceNode is missing or is not a BpmnNodeViewModel, nodeOrigem is null.
                    // The next line then throws, and the catch shows it and stops the remaining
                    // connectors and the page sizing.
                    BpmnNodeViewModel nodeOrigem = connector.SourceNode as BpmnNodeViewModel;
                    if (nodeOrigem.Key is TarefaWorkFlow)
                    {
                        var tarefa = nodeOrigem.Key as TarefaWorkFlow;
                        switch (tarefa.TarefaCaso.Status)
                        {
                            case StatusTarefa.EmEspera:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                                break;
                            case StatusTarefa.EmDia:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector3"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmAndamento"] as Style;
                                break;
                            // An Atrasada source changes only the line's geometry, so the target
                            // decorator keeps its earlier style.
                            case StatusTarefa.Atrasada:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector4"] as Style;
                                break;
                            case StatusTarefa.Pausada:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connectorPausado"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorPausado"] as Style;
                                break;
                            case StatusTarefa.Vencendo:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connectorVencendo"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorVencendo"] as Style;
                                break;
                            // A cancelled source is drawn with the same line and decorator styles
                            // as a waiting one. A finished source is not listed and keeps the
                            // connector's existing look.
                            case StatusTarefa.Cancelada:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                                break;
                            default:
                                break;
                        }
                    }
                    if (nodeOrigem.Key is SubFluxoWorkFlow)
                    {
                        var subfluxo = nodeOrigem.Key as SubFluxoWorkFlow;

                        // Sub-flow sources map to connector styles exactly as task sources do.
                        switch (subfluxo.TarefaCaso.Status)
                        {
                            case StatusTarefa.EmEspera:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                                break;
                            case StatusTarefa.EmDia:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector3"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmAndamento"] as Style;
                                break;
                            case StatusTarefa.Atrasada:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector4"] as Style;
                                break;
                            case StatusTarefa.Pausada:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connectorPausado"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorPausado"] as Style;
                                break;
                            case StatusTarefa.Vencendo:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connectorVencendo"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorVencendo"] as Style;
                                break;
                            case StatusTarefa.Cancelada:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                                break;
                            default:
                                break;
                        }
                    }

                    if (nodeOrigem.Key is GatewayWorkFlow)
                    {
                        var gateway = nodeOrigem.Key as GatewayWorkFlow;

                        // For gateway sources, the finished, paused and cancelled cases are listed
                        // only to leave the connector unchanged, the same as the default.
                        switch (gateway.TarefaCaso.Status)
                        {
                            case StatusTarefa.EmEspera:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                                break;
                            case StatusTarefa.EmDia:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector3"] as Style;
                                connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmAndamento"] as Style;
                                break;
                            case StatusTarefa.Atrasada:
                                connector.ConnectorGeometryStyle = Application.Current.Resources["connector4"] as Style;
                                break;
                            case StatusTarefa.Finalizada:
                            case StatusTarefa.FinalizadaComAtraso:
                            case StatusTarefa.Pausada:
                            case StatusTarefa.Cancelada:
                                break;
                            default:
                                break;
                        }
                    }

                    // An event node gets the finished style whatever its status. This happens only
                    // when the event is the source of some connector, so an event with no outgoing
                    // connector keeps its original style.
                    if (nodeOrigem.Type == BpmnShapeType.Event)
                    {
                        nodeOrigem.ShapeStyle = Application.Current.Resources["styleNodes1"] as Style;
                    }
                }

                (dgFluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().OffsetX = (dgFluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitWidth / 2;
                (dgFluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().OffsetY = (dgFluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitHeight / 2;

                // The first swimlane was just positioned at half its width and half its height.
                // One page the size of that lane then covers the whole lane. If there are no
                // swimlanes, FirstOrDefault gives null and the catch reports the resulting
                // exception.
                dgFluxo.PageSettings.MultiplePage = false;

                dgFluxo.PageSettings.PageHeight = (dgFluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitHeight;
                dgFluxo.PageSettings.PageWidth = (dgFluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitWidth;
                // Makes the control 30 units taller than the lane, so the view has room beyond the
                // lane's own height.
                dgFluxo.Height = (dgFluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitHeight + 30;
            }
            catch (Exception ex)
            {
                // Shows the message with the localized label as caption and leaves the window
                // open. Any styling done before the failure stays in place.
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The sub-flow's name in the header, its status and definition beside its node (as UCTituloSubFluxo shows
        /// them), the node in the style of its status.
        /// </summary>
        private void PreencherDetalhesDoSubfluxo()
        {
            tbNomeEntidade.Text = SubFluxo.Nome;
            // Clears the rich text box before inserting, so calling this again replaces the
            // paragraphs instead of adding to them.
            RichTextBoxHelper.LimparTexto(rtbDetalhes);
            // Inserts the localized label followed by the status text from
            // SubFluxo.GetStringStatus, passing 3 as the helper's last argument.
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Status"), SubFluxo.GetStringStatus(), 3);
            RichTextBoxHelper.InserirParagrafo(rtbDetalhes, Lang.Label("Definicao_de_Subfluxo"), SubFluxo.GetTextoDefinicaoDoSubfluxo(), 3);
            // Unlike the nodes in the flow diagram, this uses the stored Status without any date
            // check. A task that is past due but still stored as EmDia is styled as EmDia here.
            nodeTarefa.ShapeStyle = TarefaHelper.GetStyle(SubFluxo.Status);
        }

        /// <summary>
        /// Fills the header, the details and the node once the window has loaded. Any exception is
        /// shown in a message box and does not close the window.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherDetalhesDoSubfluxo();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

    }
}
