using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.UI.Xaml.Diagram;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Edits the flow of a running case, or one of its sub-flows, from JanelaCaso. A double click
    /// opens the editor of a task, gateway or sub-flow; on confirm the items that are not yet in the
    /// case get their sequence and their row, and the flow is stored in place of the old one.
    /// </summary>
    public partial class CasosEditar : Syncfusion.Windows.Shared.ChromelessWindow
    {
        public bool Continuar { get; private set; }

        public byte[] FluxoCaso { get; private set; }

        private readonly Entidade _entidadeCaso;
        private readonly List<PastaEstrutura> _pastas;
        private readonly TarefaCaso _subFluxo;
        private readonly List<TipoDeDocumento> _tiposDeDocumento;

        public CasosEditar(Entidade entidadeCaso, SfDiagram fluxo, List<PastaEstrutura> pastas)
            : this(entidadeCaso, GestorHelper.SerializarFluxoDoCaso(fluxo), pastas, null)
        {
        }

        public CasosEditar(Entidade entidadeCaso, byte[] fluxo, List<PastaEstrutura> pastas, TarefaCaso subFluxo)
        {
            InitializeComponent();
            _entidadeCaso = entidadeCaso;
            _pastas = pastas;
            _subFluxo = subFluxo;
            _tiposDeDocumento = WorkFlowBO.GetListaDeTiposDeDocumento(App.ConfiguracaoCaseboard.Conexao);
            Title = subFluxo?.Nome ?? Lang.Label("Gestor_de_Casos");
            GestorHelper.MontarEstruturaDoModeloWorkFlow(fluxo, dgFluxograma);
            (dgFluxograma.Info as IGraphInfo).ItemDoubleTappedEvent += dgFluxograma_ItemDoubleTappedEvent;
        }

        private void dgFluxograma_ItemDoubleTappedEvent(object sender, DiagramEventArgs args)
        {
            try
            {
                if (args.Item is not BpmnNodeViewModel node) return;
                int novoId = GestorHelper.GetMaiorIDUsadoNoFluxo(dgFluxograma.Nodes as NodeCollection) + 1;

                if (node.Key is GatewayWorkFlow || (node.Key == null && node.Type == Syncfusion.UI.Xaml.Diagram.Controls.BpmnShapeType.Gateway))
                {
                    var gateway = node.Key as GatewayWorkFlow;
                    var editarGateway = gateway != null ? new EditarGateway(gateway) : new EditarGateway();
                    editarGateway.Owner = this;
                    editarGateway.ShowDialog();
                    if (!editarGateway.Continuar) return;
                    if (gateway == null) editarGateway.Gateway.ID = novoId;
                    else editarGateway.Gateway.TarefaCaso ??= gateway.TarefaCaso;
                    node.Key = editarGateway.Gateway;
                }
                else if (node.Key is SubFluxoWorkFlow subFluxo)
                {
                    var editarSubtarefa = new EditarSubtarefa(subFluxo) { Owner = this };
                    if (editarSubtarefa.ShowDialog() != true) return;
                    editarSubtarefa.SubFluxoWorkFlow.TarefaCaso ??= subFluxo.TarefaCaso;
                    node.Key = editarSubtarefa.SubFluxoWorkFlow;
                }
                else if (node.Key is TarefaWorkFlow || (node.Key == null && node.Type == Syncfusion.UI.Xaml.Diagram.Controls.BpmnShapeType.Activity))
                {
                    var tarefa = node.Key as TarefaWorkFlow;
                    var editarTarefa = tarefa != null ? new EditarTarefa(tarefa, _tiposDeDocumento, _pastas) : new EditarTarefa(_tiposDeDocumento, _pastas);
                    editarTarefa.Owner = this;
                    editarTarefa.ShowDialog();
                    if (!editarTarefa.Continuar) return;
                    if (tarefa == null) editarTarefa.TarefaWorkFlow.Id = novoId;
                    else editarTarefa.TarefaWorkFlow.TarefaCaso ??= tarefa.TarefaCaso;
                    node.Key = editarTarefa.TarefaWorkFlow;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int idCaso = _entidadeCaso.IdBanco;
                var nodes = dgFluxograma.Nodes as NodeCollection;
                var idsPercorridos = new List<int>();
                foreach (BpmnNodeViewModel node in nodes.OfType<BpmnNodeViewModel>().Where(n => GetTarefaCaso(n.Key) == null && n.Key != null).ToList())
                {
                    GestorHelper.CriarItensDeSequenciaDoFluxo(node, idCaso, _entidadeCaso.EntidadeModelo, new List<TarefaUsuarios>(), idsPercorridos);
                }
                GestorHelper.CriarItensDeFluxoNoBanco(nodes, idCaso);

                FluxoCaso = GestorHelper.SerializarFluxoDoCaso(dgFluxograma);
                if (_subFluxo == null)
                    WorkFlowBO.AlterarFluxoDoCaso(FluxoCaso, idCaso, App.ConfiguracaoCaseboard.Conexao);
                else
                    WorkFlowBO.AlterarSubFluxoDoCaso(_subFluxo, FluxoCaso, App.ConfiguracaoCaseboard.Conexao);

                Continuar = true;
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            Continuar = false;
            Close();
        }

        private static TarefaCaso GetTarefaCaso(object item) => item switch
        {
            TarefaWorkFlow tarefa => tarefa.TarefaCaso,
            GatewayWorkFlow gateway => gateway.TarefaCaso,
            SubFluxoWorkFlow subFluxo => subFluxo.TarefaCaso,
            _ => null
        };
    }
}
