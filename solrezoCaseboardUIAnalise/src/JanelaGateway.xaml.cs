/*
 * Shows one gateway of a case in a dialog, offers the items that follow it as radio buttons for an
 * exclusive gateway or check boxes for the other types, and on confirmation records the chosen
 * items, marks the gateway Finalizada and walks the case's sequence forward from each chosen item.
 * The constructor fills the labels and builds the option list from WorkFlowBO. btnConfirmar_Click
 * then either closes the whole case, when the checked exclusive option is named like the localized
 * Finalizar label, or calls PrepararSequenciaDoFluxo, which hands off to the recursive
 * IrParaOProximoNaSequencia. That walk gives each reached task, subflow or gateway a waiting,
 * running or finished status, persists it, notifies users and, at the end of the flow, may start
 * closing the case. The walk reads GatewayCaso.Status and the radio button checked in this window,
 * so when the confirm handler sets the gateway status, before or after the walk, changes what the
 * walk does.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para JanelaGateway.xaml
    /// </summary>
    public partial class JanelaGateway : ChromelessWindow
    {
        /// <summary>
        /// Gateway do caso exibido na janela.
        /// </summary>
        public TarefaCaso GatewayCaso { get; set; }

        /// <summary>
        /// Construtor da janela de gateway.
        /// </summary>
        public JanelaGateway(TarefaCaso gatewayCaso)
        {
            // InitializeComponent must run first, because the methods below write into named
            // controls such as txtTitulo, stkProximasTarefas and nodeTarefa, which exist only
            // after it.
            InitializeComponent();
            GatewayCaso = gatewayCaso;
            PreencherCamposDoGateway();
            // GatewayCaso must already be set here, because its TipoGateway decides whether radio
            // buttons or check boxes are built.
            CarregarProximasTarefas();
            Syncfusion.SfSkinManager.SfSkinManager.SetTheme(diagram, new Syncfusion.SfSkinManager.Theme("MaterialLight"));
            // The diagram is a single page sized exactly to nodeTarefa, so only that one gateway
            // symbol is shown.
            diagram.PageSettings.MultiplePage = false;
            diagram.PageSettings.PageHeight = nodeTarefa.UnitHeight;
            diagram.PageSettings.PageWidth = nodeTarefa.UnitWidth;
        }

        /// <summary>
        /// Método para carregar as próximas tarefas.
        /// </summary>
        private void CarregarProximasTarefas()
        {
            // Clearing first means a second call rebuilds the panel instead of appending duplicate
            // options.
            stkProximasTarefas.Children.Clear();
            // Holds the ids of items to leave out of the option list.
            List<int> list = new List<int>();
            // These are the successors of this gateway in this case. Each one becomes one option,
            // and its TarefaCaso is later read back from the control's Tag.
            var proximasTarefas = WorkFlowBO.GetProximasTarefasDoCaso(GatewayCaso.IdTarefa, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
            // Collects the start tasks of defined subflows so they are not offered as separate
            // options beside the subflow itself. The start tasks of every defined subflow are
            // gathered into list.
            foreach (var tarefa in proximasTarefas.Where(x => x.Tipo == TipoNode.Subfluxo && x.DefinicaoSubfluxo == DefinicaoSubfluxo.Modelo)) 
            {
                if (tarefa.Tipo == TipoNode.Subfluxo && tarefa.DefinicaoSubfluxo == DefinicaoSubfluxo.Modelo)
                {
                    list.AddRange(GestorHelper.GetTarefasInicioDoFluxo(GestorHelper.CarregarEstruturaDeSubfluxo(tarefa)));
                } 
            }
            // Example: the successors are task T and a model-defined subflow S whose start task is
            // T. T is in list and is skipped, so only S is offered.
            foreach (var tarefa in proximasTarefas)
            {
                if (!list.Contains(tarefa.IdTarefa))
                {
                    // An exclusive gateway allows one choice through radio buttons. Parallel and
                    // inclusive gateways get check boxes, so any number of items can be chosen.
                    if (GatewayCaso.TipoGateway == TipoGateway.Exclusivo)
                    {
                        // Tag carries the TarefaCaso that btnConfirmar_Click and the walk read
                        // back. IsChecked restores a choice already stored for this gateway and
                        // case.
                        RadioButton radioButton = new RadioButton
                        {
                            Content = tarefa.Nome,
                            Style = grdMaster.FindResource("MDRadioButton") as Style,
                            Margin = new Thickness(0, 5, 0, 5),
                            Tag = tarefa,
                            IsChecked = WorkFlowBO.GetTarefaSelecionada(tarefa.IdTarefa, GatewayCaso.IdTarefa, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao)
                        };
                        // The handler is attached after the initializer has set IsChecked. A
                        // restored checked state therefore raises no Checked event and does not
                        // enable btnConfirmar by itself.
                        radioButton.Checked += RbTarefa_Checked;
                        stkProximasTarefas.Children.Add(radioButton);
                    }
                    else
                    {
                        CheckBox checkBox = new CheckBox
                        {
                            Content = tarefa.Nome,
                            Style = grdMaster.FindResource("MDCheckBox") as Style,
                            Margin = new Thickness(0, 5, 0, 5),
                            Tag = tarefa,
                            IsChecked = WorkFlowBO.GetTarefaSelecionada(tarefa.IdTarefa, GatewayCaso.IdTarefa, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao)
                        };
                        // Unchecked is wired only for check boxes, where clearing the last checked
                        // box must disable confirmation again.
                        checkBox.Checked += CkTarefa_Checked;
                        checkBox.Unchecked += CkTarefa_Unchecked;
                        stkProximasTarefas.Children.Add(checkBox);
                    }
                }
            }
        }

        /// <summary>
        /// Método para preencher a janela com os dados do gateway.
        /// </summary>
        private void PreencherCamposDoGateway()
        {
            txtTitulo.Text = GatewayCaso.Nome;
            tbDescricao.Text = GatewayCaso.Descricao;
            tbCaso.Text = GatewayCaso.Caso;
            // A status not listed in this switch leaves tbStatus unchanged.
            switch (GatewayCaso.Status)
            {
                case StatusTarefa.EmEspera:
                    tbStatus.Text = Lang.Label("Em_Espera");
                    break;
                case StatusTarefa.EmDia:
                    tbStatus.Text = Lang.Label("Em_Dia");
                    break;
                case StatusTarefa.Atrasada:
                    tbStatus.Text = Lang.Label("Atrasada");
                    break;
                case StatusTarefa.Cancelada:
                    tbStatus.Text = Lang.Label("Cancelada");
                    break;
                case StatusTarefa.Finalizada:
                    tbStatus.Text = Lang.Label("Finalizada");
                    break;
                case StatusTarefa.Pausada:
                    tbStatus.Text = Lang.Label("Pausada");
                    break;
                case StatusTarefa.Vencendo:
                    tbStatus.Text = Lang.Label("Vencendo");
                    break;
                case StatusTarefa.EmEsperaGateway:
                    tbStatus.Text = Lang.Label("Em_Espera_Por_Gateway");
                    break;
            }
            // Sets both the diagram symbol and its label. An unlisted type changes neither.
            switch (GatewayCaso.TipoGateway)
            {
                case TipoGateway.Paralelo:
                    nodeTarefa.GatewayType = Syncfusion.UI.Xaml.Diagram.Controls.GatewayType.Parallel;
                    tbTipo.Text = Lang.Label("Paralelo");
                    break;
                case TipoGateway.Exclusivo:
                    nodeTarefa.GatewayType = Syncfusion.UI.Xaml.Diagram.Controls.GatewayType.Exclusive;
                    tbTipo.Text = Lang.Label("Exclusivo");
                    break;
                case TipoGateway.Inclusivo:
                    nodeTarefa.GatewayType = Syncfusion.UI.Xaml.Diagram.Controls.GatewayType.Inclusive;
                    tbTipo.Text = Lang.Label("Inclusivo");
                    break;
            }
        }

        /// <summary>
        /// Método para preparar a sequência do fluxo.
        /// </summary>
        private void PrepararSequenciaDoFluxo(TarefaCaso tarefaCaso)
        {
            // The whole sequence of the case is loaded once. The same list is passed down the
            // recursion, so each step filters it in memory instead of querying again.
            var sequencias = WorkFlowBO.GetSequenciaDoCaso(GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
            // These are the outgoing links of the starting item. An item with two successors has
            // two entries with the same IdItem.
            var item = sequencias.Where(x => x.IdItem == tarefaCaso.IdTarefa);
            // Seeding the visited ids with the start item keeps the walk from coming back to it
            // through a loop.
            var idsPercorridos = new List<int> { tarefaCaso.IdTarefa };
            foreach (var itemProximo in item.Where(x => x.IdPosterior != null))
            {
                GestorHelper.RealizarValidacoesParaSubFluxo(sequencias.Where(x => x.IdItem == itemProximo.IdPosterior), GatewayCaso.IdCaso);
                // The next items are dated from the real end when the start item has one,
                // otherwise from its planned end.
                IrParaOProximoNaSequencia(itemProximo, !tarefaCaso.DataFim.HasValue ? tarefaCaso.DataFimPrevisto : tarefaCaso.DataFim, sequencias, idsPercorridos);
            }
        }

        /// <summary>
        /// Função para realizar a recursão que percorrerá a sequência do fluxo de tarefas.
        /// </summary>
        private void IrParaOProximoNaSequencia(ItemSequencia itemProximo, DateTime? dataFimPrevisto, List<ItemSequencia> sequencias, List<int> idsPercorridos, bool anteriorGatewayRestritivo = false)
        {
            // Each of the three branches below sets proximos to the links that leave the reached
            // item.
            IEnumerable<ItemSequencia> proximos = null;
            var dataFim = new DateTime();
            // A successor id of 0 marks the end of the flow. At that point the case may be closed,
            // and nothing further is walked.
            if (itemProximo.IdPosterior == 0)
            {
                if (VerificaCondicaoParaFinalizarCaso(sequencias))
                {
                    IniciarProcessoDeEncerramentoDoCaso();
                }
                return;
            }
            // Three node kinds are handled: a task, a subflow, and anything else, which is treated
            // as a gateway.
            if (VerificaSeProximoItemEhTarefa(itemProximo.IdPosterior))
            {
                var tarefaCaso = WorkFlowBO.GetTarefaDoCaso(itemProximo.IdPosterior, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                // The reached item starts at the end date handed down from its predecessor.
                tarefaCaso.DataInicio = dataFimPrevisto;
                proximos = sequencias.Where(x => x.IdItem == tarefaCaso.IdTarefa);
                // A task that is already Finalizada and is reached again is started at once if it
                // is automatic and its predecessors allow it. Otherwise it is set back to EmEspera
                // and persisted.
                if (tarefaCaso.Status == StatusTarefa.Finalizada)
                {
                    if (ValidarInicioDaTarefa(tarefaCaso) && tarefaCaso.Automatico)
                    {
                        IniciarTarefaAutomatica(tarefaCaso);
                    }
                    else
                    {
                        tarefaCaso.Status = StatusTarefa.EmEspera;
                    }
                    WorkFlowBO.AlterarStatusDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
                }
                else if(anteriorGatewayRestritivo)
                {
                    tarefaCaso.Status = StatusTarefa.EmEsperaGateway;
                }
                else
                {
                    tarefaCaso.Status = StatusTarefa.EmEspera;
                }
                idsPercorridos.Add(tarefaCaso.IdTarefa);
                // itemProximo.IdItem is the predecessor of the reached task. After a parallel
                // gateway, an automatic task starts only when WorkFlowBO reports that gateway's
                // status as true. Otherwise users are alerted that the task can start, if its
                // predecessors allow it.
                if (VerificaSeItemEhGatewayParalelo(itemProximo.IdItem))
                {
                    if (tarefaCaso.Automatico && VerificaStatusGatewayParalelo(itemProximo.IdItem))
                    {
                        IniciarTarefaAutomatica(tarefaCaso);
                    }
                    else if (ValidarInicioDaTarefa(tarefaCaso))
                    {
                        GestorHelper.GerarNotificacao(tarefaCaso, TipoNotificacao.Alerta, Lang.Message("A_tarefa_P0_esta_pronta_para_ser_iniciada_Clique_para_visualizar_a_tarefa", tarefaCaso.Nome), false);
                    }
                }
                else
                {
                    // When the predecessor is this window's gateway and it is already Finalizada,
                    // an automatic task starts only if it is the option checked in this window.
                    // Any other such task only gets an alert.
                    if (itemProximo.IdItem == GatewayCaso.IdTarefa && GatewayCaso.Status == StatusTarefa.Finalizada && tarefaCaso.Automatico)
                    {
                        var radioButton = stkProximasTarefas.Children.OfType<RadioButton>().FirstOrDefault(x => x.IsChecked == true);
                        var idProximaTarefa = (radioButton.Tag as TarefaCaso).IdTarefa;
                        if (idProximaTarefa == tarefaCaso.IdTarefa)
                        {
                            IniciarTarefaAutomatica(tarefaCaso);
                        }
                        else if (ValidarInicioDaTarefa(tarefaCaso))
                        {
                            GestorHelper.GerarNotificacao(tarefaCaso, TipoNotificacao.Alerta, Lang.Message("A_tarefa_P0_esta_pronta_para_ser_iniciada_Clique_para_visualizar_a_tarefa", tarefaCaso.Nome), false);
                        }
                    }
                    else if (ValidarInicioDaTarefa(tarefaCaso))
                    {
                        GestorHelper.GerarNotificacao(tarefaCaso, TipoNotificacao.Alerta, Lang.Message("A_tarefa_P0_esta_pronta_para_ser_iniciada_Clique_para_visualizar_a_tarefa", tarefaCaso.Nome), false);
                    }
                }
                idsPercorridos.Add(tarefaCaso.IdTarefa);
                // The planned end becomes the start date for the items after this one. .Value
                // throws when it is null, and the exception reaches the catch in
                // btnConfirmar_Click.
                dataFim = tarefaCaso.DataFimPrevisto.Value;
                // Persists the status chosen above. For a task that was Finalizada, this is a
                // second write after the one inside that branch.
                WorkFlowBO.AlterarStatusDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
            }
            else if (VerificaSeProximoItemEhSubfluxo(itemProximo.IdPosterior))
            {
                var tarefaCaso = WorkFlowBO.GetTarefaDoCaso(itemProximo.IdPosterior, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                tarefaCaso.DataInicio = dataFimPrevisto;
                proximos = sequencias.Where(x => x.IdItem == tarefaCaso.IdTarefa);
                idsPercorridos.Add(tarefaCaso.IdTarefa);
                if (anteriorGatewayRestritivo)
                {
                    tarefaCaso.Status = StatusTarefa.EmEsperaGateway;
                }
                else
                {
                    tarefaCaso.Status = StatusTarefa.EmEspera;
                }
                // For a subflow defined as Caso, whose content is still to be chosen in the case,
                // users only get an alert that it must be defined. A subflow of the other
                // definition is started directly when its predecessors allow it.
                if (tarefaCaso.DefinicaoSubfluxo == DefinicaoSubfluxo.Caso)
                {
                    if (ValidarInicioDaTarefa(tarefaCaso) && tarefaCaso.Status != StatusTarefa.EmEsperaGateway)
                    {
                        // Uses this class's GerarNotificacao, which writes one record per user of
                        // the subflow, not GestorHelper.GerarNotificacao.
                        GerarNotificacao(tarefaCaso, TipoNotificacao.Alerta, Lang.Message("O_subfluxo_P0_precisa_ser_definido_para_incluir_novas_tarefas_ao_caso_P1_Verifique_sua_agenda", tarefaCaso.Nome, GatewayCaso.Caso), false);
                    }
                    dataFim = tarefaCaso.DataFimPrevisto.Value;
                    WorkFlowBO.AlterarDatasDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
                }
                else
                {
                    if (ValidarInicioDaTarefa(tarefaCaso) && tarefaCaso.Status != StatusTarefa.EmEsperaGateway)
                    {
                        // A startable subflow begins now with status EmDia, but one held by a
                        // restrictive gateway keeps EmEsperaGateway and is not started.
                        tarefaCaso.DataInicio = DateTime.Now;
                        tarefaCaso.Status = StatusTarefa.EmDia;
                        WorkFlowBO.AlterarStatusDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
                    }
                    dataFim = tarefaCaso.DataFimPrevisto.Value;
                    WorkFlowBO.AlterarDatasDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            else
            {
                // Any node that is neither a task nor a subflow is handled as a gateway.
                var gatewayCaso = WorkFlowBO.GetTarefaDoCaso(itemProximo.IdPosterior, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                gatewayCaso.DataInicio = dataFimPrevisto;
                proximos = sequencias.Where(x => x.IdItem == gatewayCaso.IdTarefa);
                idsPercorridos.Add(gatewayCaso.IdTarefa);
                // A parallel gateway whose predecessors allow it is stored as Finalizada at once,
                // and no user decision is asked for it.
                if (gatewayCaso.TipoGateway == TipoGateway.Paralelo && ValidarInicioDaTarefa(gatewayCaso))
                {
                    gatewayCaso.Status = StatusTarefa.Finalizada;
                    WorkFlowBO.AlterarStatusDaTarefa(gatewayCaso, App.ConfiguracaoCaseboard.Conexao);
                }
                // A non-parallel gateway reached right after this window's finished gateway
                // becomes EmDia, and its users are alerted that a decision is pending.
                if (itemProximo.IdItem == GatewayCaso.IdTarefa && GatewayCaso.Status == StatusTarefa.Finalizada && gatewayCaso.TipoGateway != TipoGateway.Paralelo)
                {
                    gatewayCaso.Status = StatusTarefa.EmDia;
                    WorkFlowBO.AlterarStatusDaTarefa(gatewayCaso, App.ConfiguracaoCaseboard.Conexao);
                    GerarNotificacao(gatewayCaso, TipoNotificacao.Alerta, Lang.Message("O_gateway_P0_no_caso_P1_esta_pendente_de_uma_tomada_de_decisao_Clique_duas_vezes_para_visualizar", gatewayCaso.Nome, GatewayCaso.Caso));
                }
                else if (anteriorGatewayRestritivo)
                {
                    gatewayCaso.Status = StatusTarefa.EmEsperaGateway;
                }
                else
                {
                    gatewayCaso.Status = StatusTarefa.EmEspera;
                }
                // A gateway adds no time: its successors get the same date it received, and .Value
                // throws when that date is null.
                dataFim = dataFimPrevisto.Value;
                WorkFlowBO.AlterarDatasDaTarefa(gatewayCaso, App.ConfiguracaoCaseboard.Conexao);
                // mudar para true quando for um gateway restritivo (exclusivo ou inclusivo)
                if (gatewayCaso.TipoGateway == TipoGateway.Exclusivo || gatewayCaso.TipoGateway == TipoGateway.Inclusivo)
                {
                    // The flag set here is passed to every later call from this item. The task and
                    // subflow branches pass it on unchanged, so it stays set further down the
                    // chain until a parallel gateway clears it.
                    anteriorGatewayRestritivo = true;
                }
                else
                {
                    anteriorGatewayRestritivo = false;
                }
            }
            // Follows each outgoing link of the reached item depth first. The shared
            // idsPercorridos stops a second visit: with A→B→D and A→C→D, D is processed via B and
            // skipped via C.
            foreach (var proximoItem in proximos.Where(x => x.IdItem == itemProximo.IdPosterior))
            {
                // IdPosterior.Value throws on a null successor. PrepararSequenciaDoFluxo filters
                // nulls out, but this loop does not.
                if (!idsPercorridos.Contains(proximoItem.IdPosterior.Value))
                {
                    // Links to 0 are not followed here. The end-of-flow check at the top of this
                    // method therefore runs only for a step taken directly from
                    // PrepararSequenciaDoFluxo.
                    if (proximoItem.IdPosterior != 0)
                    {
                        if (anteriorGatewayRestritivo == false)
                        {
                            IrParaOProximoNaSequencia(proximoItem, dataFim, sequencias, idsPercorridos);
                        }
                        else
                        {
                            IrParaOProximoNaSequencia(proximoItem, dataFim, sequencias, idsPercorridos, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when this gateway is not waiting, at least one last item (an item
        /// whose successor is 0) is Finalizada, and GetStatusDaTarefa returns true for every last
        /// item. Example: last items X (Finalizada, true) and Y (EmEspera, false) give false. A
        /// case with no last items gives false, because no Finalizada status is found.
        /// </summary>
        private bool VerificaCondicaoParaFinalizarCaso(List<ItemSequencia> sequencias)
        {
            // caso a tarefa atual esteja com o status de esperando gateway, significa que o fluxo seguirá em outro caminho
            if (GatewayCaso.Status == StatusTarefa.EmEsperaGateway)
                return false;

            var ultimosIds = sequencias.Where(x => x.IdPosterior == 0).Select(x => x.IdItem).ToList();
            var status = new List<bool>();
            var statusTarefas = new List<StatusTarefa>();
            foreach (var id in ultimosIds)
            {
                // Two different reads per last item: a boolean here, and in the next loop the
                // StatusTarefa value, which is kept once for each distinct value.
                status.Add(WorkFlowBO.GetStatusDaTarefa(id, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao));
            }
            foreach (var id in ultimosIds)
            {
                var statusTarefa = WorkFlowBO.GetStatusTarefa(id, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                if (!statusTarefas.Contains(statusTarefa))
                {
                    statusTarefas.Add(statusTarefa);
                }
            }
            if (!statusTarefas.Any(s => s == StatusTarefa.Finalizada))
            {
                return false;
            }
            if (ultimosIds.Count.Equals(1) && WorkFlowBO.GetStatusTarefa(ultimosIds[0], GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao) == StatusTarefa.EmEsperaGateway)
            {
                return false;
            }
            // Passes only when every boolean is true. For example, 2 true out of 2 returns true,
            // and 1 out of 2 returns false.
            if (status.Where(x => x == true).Count() == status.Count)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Puts the case in EmFinalizacao with a pending-conclusion record and asks whether to add
        /// conclusion details. Only after the ConclusoesCaso dialog is confirmed does it set the
        /// final status and end date and remove the pending record. Answering No or cancelling the
        /// dialog leaves the case in EmFinalizacao with the record in place.
        /// </summary>
        private void IniciarProcessoDeEncerramentoDoCaso()
        {
            WorkFlowBO.InserirPendenciaDeConclusaoDoCaso(GatewayCaso.IdCaso, GatewayCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);
            WorkFlowBO.AlterarStatusDoCaso(GatewayCaso.IdCaso, StatusCaso.EmFinalizacao, App.ConfiguracaoCaseboard.Conexao);
            if (CbMessageBox.Show(Lang.Message("O_fluxo_de_tarefas_do_caso_P0_esta_sendo_finalizado_Deseja_incluir_informacoes_sobre_a_conclusao_do_caso", GatewayCaso.Caso), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
            {
                return;
            }
            var conclusoesCaso = new ConclusoesCaso(GatewayCaso.IdCaso);
            if (conclusoesCaso.ShowDialog() != true) return;
            // The case's planned-end and end columns are found by mapping the standard "Gestor de
            // Caso" item's "Caso" entity and its attributes onto the loaded model. A missing name
            // makes FirstOrDefault return null, and the next dereference throws.
            var casoPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            var casoEntidadePadrao = casoPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var casoEntidade = ModeloHelper.GetEntidade(App.Modelo, casoEntidadePadrao.NomeNoCaseboard);
            var padrao = casoPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim Previsto");
            var atributo = ModeloHelper.GetAtributoModelo(casoEntidade, padrao.NomeNoCaseboard);
            // A planned end earlier than now gives FinalizadoComAtraso; otherwise the status is
            // Finalizado.
            if (WorkFlowBO.GetDataFimPrevistoDoCaso(GatewayCaso.IdCaso, atributo.Nome, casoEntidade.NomeTabelaBanco, App.ConfiguracaoCaseboard.Conexao) < DateTime.Now)
            {
                WorkFlowBO.AlterarStatusDoCaso(GatewayCaso.IdCaso, StatusCaso.FinalizadoComAtraso, App.ConfiguracaoCaseboard.Conexao);
            }
            else
            {
                WorkFlowBO.AlterarStatusDoCaso(GatewayCaso.IdCaso, StatusCaso.Finalizado, App.ConfiguracaoCaseboard.Conexao);
            }
            padrao = casoPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim");
            atributo = ModeloHelper.GetAtributoModelo(casoEntidade, padrao.NomeNoCaseboard);
            // Updates the column mapped from the "Data Hora Fim" attribute, and only then removes
            // the pending-conclusion record.
            WorkFlowBO.AlterarDataFimDoCaso(GatewayCaso.IdCaso, casoEntidade.NomeTabelaBanco, atributo.Nome, App.ConfiguracaoCaseboard.Conexao);
            WorkFlowBO.RemoverPendenciaDeConclusaoDoCaso(GatewayCaso.IdCaso, GatewayCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// True only when WorkFlowBO reports idPosterior as a Subfluxo node in this case.
        /// </summary>
        private bool VerificaSeProximoItemEhSubfluxo(int? idPosterior)
        {
            if (WorkFlowBO.GetTipoNodePeloID(idPosterior, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao) == TipoNode.Subfluxo)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns WorkFlowBO's status flag for the parallel gateway idItem.
        /// IrParaOProximoNaSequencia starts an automatic task after that gateway only when this
        /// flag is true.
        /// </summary>
        private bool VerificaStatusGatewayParalelo(int idItem)
        {
            if (WorkFlowBO.GetStatusDoGatewayParalelo(idItem, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when WorkFlowBO reports idItem as a parallel gateway in this case.
        /// </summary>
        private bool VerificaSeItemEhGatewayParalelo(int idItem)
        {
            if (WorkFlowBO.GetTipoDeGateway(idItem, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao) == TipoGateway.Paralelo)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A task may start when any predecessor id is 0. Otherwise every returned status must be
        /// Finalizada or EmEsperaGateway, with at least one Finalizada. Examples: [Finalizada,
        /// EmEsperaGateway] gives true; [EmEsperaGateway, EmEsperaGateway] gives false;
        /// [Finalizada, EmDia] gives false; an empty status list gives false.
        /// </summary>
        private bool ValidarInicioDaTarefa(TarefaCaso tarefaCaso)
        {
            List<int> ids = WorkFlowBO.GetIdTarefaAnterior(tarefaCaso.IdTarefa, tarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
            // A predecessor id of 0 makes the task startable, whatever the other predecessors'
            // statuses are.
            if (ids.Contains(0))
            {
                return true;
            }
            List<int> status = WorkFlowBO.GetStatusTarefas(ids, tarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
            // && binds tighter than ||, so this reads A || (B && C) || D. B && C can hold only
            // when D already holds, so the test refuses when some status is neither Finalizada nor
            // EmEsperaGateway, or when none is Finalizada.
            if (status.Where(x => x == (int)StatusTarefa.Finalizada).Count() + status.Where(x => x == (int)StatusTarefa.EmEsperaGateway).Count() != status.Count || (status.Where(x => x == (int)StatusTarefa.EmEsperaGateway).Count() == status.Count && status.Where(x => x == (int)StatusTarefa.Finalizada).Count() != status.Count || !status.Contains((int)StatusTarefa.Finalizada)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts a task with no user action: sets EmDia, persists it, then sends a
        /// Notificacao-type message through GestorHelper.
        /// </summary>
        private void IniciarTarefaAutomatica(TarefaCaso tarefaCaso)
        {
            tarefaCaso.Status = StatusTarefa.EmDia;
            WorkFlowBO.AlterarStatusDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
            GestorHelper.GerarNotificacao(tarefaCaso, TipoNotificacao.Notificacao, Lang.Message("A_tarefa_P0_foi_iniciada_automaticamente_Verifique_sua_agenda", tarefaCaso.Nome), false);
        }

        /// <summary>
        /// Writes one NotificacaoWorkFlow for each user that WorkFlowBO links to the task, case and
        /// team, using only the dictionary keys. With excluirUsuario true the logged-in user is
        /// left out. Every caller in this class leaves it false.
        /// </summary>
        private void GerarNotificacao(TarefaCaso tarefaCaso, TipoNotificacao tipo, string notificacao, bool excluirUsuario = false)
        {
            IDictionary<int, bool> idsUsuarios = WorkFlowBO.GetUsuariosDaTarefa(tarefaCaso.IdTarefa, tarefaCaso.IdCaso, tarefaCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);
            if (excluirUsuario)
            {
                foreach (var id in idsUsuarios.Keys.Where(x => x != App.UsuarioLogado.UsuarioID))
                {
                    WorkFlowBO.InserirNotificacaoDoUsuario(new NotificacaoWorkFlow
                    {
                        IdCaso = tarefaCaso.IdCaso,
                        IdTarefa = tarefaCaso.IdTarefa,
                        Notificacao = notificacao,
                        Tipo = tipo,
                        UsuarioIDNotificado = id,
                        DataHora = DateTime.Now
                    }, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            else
            {
                foreach (var id in idsUsuarios.Keys)
                {
                    WorkFlowBO.InserirNotificacaoDoUsuario(new NotificacaoWorkFlow
                    {
                        IdCaso = tarefaCaso.IdCaso,
                        IdTarefa = tarefaCaso.IdTarefa,
                        Notificacao = notificacao,
                        Tipo = tipo,
                        UsuarioIDNotificado = id,
                        DataHora = DateTime.Now
                    }, App.ConfiguracaoCaseboard.Conexao);
                }
            }
        }

        /// <summary>
        /// True only when WorkFlowBO reports idPosterior as a Tarefa node in this case.
        /// </summary>
        private bool VerificaSeProximoItemEhTarefa(int? idPosterior)
        {
            if (WorkFlowBO.GetTipoNodePeloID(idPosterior, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao) == TipoNode.Tarefa)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the predecessors of this window's gateway before confirming, and shows a message
        /// itself when it refuses. The nested tests refuse only when some predecessor is neither
        /// Finalizada nor EmEsperaGateway and none is Finalizada. Examples: [EmDia, EmEspera] gives
        /// a message and false; [Finalizada, EmDia] gives true; [EmEsperaGateway] gives true; an
        /// empty list gives true.
        /// </summary>
        private bool ValidarInicioDaProximaTarefa()
        {
            List<int> ids = WorkFlowBO.GetIdTarefaAnterior(GatewayCaso.IdTarefa, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            if (ids.Contains(0))
            {
                return true;
            }
            List<int> status = WorkFlowBO.GetStatusTarefas(ids, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            if (status.Where(x => x == (int)StatusTarefa.Finalizada).Count() + status.Where(x => x == (int)StatusTarefa.EmEsperaGateway).Count() != status.Count)
            {
                // Once the outer test holds, not every status is Finalizada, so this test holds
                // too and the decision falls to the check below.
                if (status.Where(x => x == (int)StatusTarefa.Finalizada).Count() + status.Where(x => x == (int)StatusTarefa.Finalizada).Count() != status.Count || (status.Where(x => x == (int)StatusTarefa.EmEsperaGateway).Count() == status.Count || (status.Where(x => x == (int)StatusTarefa.Finalizada).Count() != status.Count || status.Where(x => x == (int)StatusTarefa.Finalizada).Count() != status.Count)))
                {
                    if (!status.Contains((int)StatusTarefa.Finalizada) && !status.Contains((int)StatusTarefa.Finalizada))
                    {
                        CbMessageBox.Show(Lang.Message("Nao_e_possivel_iniciar_esta_tarefa_Existem_tarefas_anteriores_que_nao_foram_finalizadas_ML"));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Confirmation is disabled only when no check box in the panel remains checked.
        /// </summary>
        private void CkTarefa_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (stkProximasTarefas.Children.OfType<CheckBox>().Count(x => x.IsChecked == true) == 0)
                {
                    btnConfirmar.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void CkTarefa_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                btnConfirmar.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Radio buttons only ever enable confirmation. Radio buttons sharing a parent panel are
        /// mutually exclusive, so one stays checked until another is chosen.
        /// </summary>
        private void RbTarefa_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                btnConfirmar.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes without writing anything to WorkFlowBO.
                Close();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// A gateway already Finalizada is refused with a warning. Any exception thrown while
        /// confirming, including ones from deep in the walk, is caught and shown in a message box.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GatewayCaso.Status == StatusTarefa.Finalizada)
                {
                    CbMessageBox.Show(Lang.Message("Este_gateway_ja_foi_executado_no_caso_P0", GatewayCaso.Caso), MessageBoxImagem.Aviso);
                    return;
                }
                if (GatewayCaso.TipoGateway == TipoGateway.Exclusivo)
                {
                    // The option is matched by its display name against Lang.Label("Finalizar"),
                    // so the match depends on the current language's text. If no radio button is
                    // checked, FirstOrDefault gives null and the exception lands in the catch
                    // below.
                    if ((stkProximasTarefas.Children.OfType<RadioButton>().FirstOrDefault(x => x.IsChecked == true).Tag as TarefaCaso).Nome == Lang.Label("Finalizar"))
                    {
                        // Runs the same closing sequence as IniciarProcessoDeEncerramentoDoCaso.
                        // Answering No or cancelling the conclusions dialog returns with the
                        // window still open and the case left in EmFinalizacao.
                        WorkFlowBO.InserirPendenciaDeConclusaoDoCaso(GatewayCaso.IdCaso, GatewayCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);
                        WorkFlowBO.AlterarStatusDoCaso(GatewayCaso.IdCaso, StatusCaso.EmFinalizacao, App.ConfiguracaoCaseboard.Conexao);
                        if (CbMessageBox.Show(Lang.Message("O_fluxo_de_tarefas_do_caso_P0_esta_sendo_finalizado_Deseja_incluir_informacoes_sobre_a_conclusao_do_caso", GatewayCaso.Caso), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                        {
                            return;
                        }
                        var conclusoesCaso = new ConclusoesCaso(GatewayCaso.IdCaso);
                        if (conclusoesCaso.ShowDialog() != true) return;
                        var casoPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
                        var casoEntidadePadrao = casoPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
                        var casoEntidade = ModeloHelper.GetEntidade(App.Modelo, casoEntidadePadrao.NomeNoCaseboard);
                        var padrao = casoPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim Previsto");
                        var atributo = ModeloHelper.GetAtributoModelo(casoEntidade, padrao.NomeNoCaseboard);
                        if (WorkFlowBO.GetDataFimPrevistoDoCaso(GatewayCaso.IdCaso, atributo.Nome, casoEntidade.NomeTabelaBanco, App.ConfiguracaoCaseboard.Conexao) < DateTime.Now)
                        {
                            WorkFlowBO.AlterarStatusDoCaso(GatewayCaso.IdCaso, StatusCaso.FinalizadoComAtraso, App.ConfiguracaoCaseboard.Conexao);
                        }
                        else
                        {
                            WorkFlowBO.AlterarStatusDoCaso(GatewayCaso.IdCaso, StatusCaso.Finalizado, App.ConfiguracaoCaseboard.Conexao);
                        }
                        padrao = casoPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim");
                        atributo = ModeloHelper.GetAtributoModelo(casoEntidade, padrao.NomeNoCaseboard);
                        WorkFlowBO.AlterarDataFimDoCaso(GatewayCaso.IdCaso, casoEntidade.NomeTabelaBanco, atributo.Nome, App.ConfiguracaoCaseboard.Conexao);
                        WorkFlowBO.RemoverPendenciaDeConclusaoDoCaso(GatewayCaso.IdCaso, GatewayCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);

                        CbMessageBox.Show(Lang.Message("Caso_encerrado_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                        Close();
                        return;
                    }
                }
                // When this returns false it has already shown its message, and the window stays
                // open.
                if (ValidarInicioDaProximaTarefa())
                {
                    if (GatewayCaso.TipoGateway == TipoGateway.Exclusivo)
                    {
                        TarefaCaso tarefaCasoFluxoSelecionado = stkProximasTarefas.Children.OfType<RadioButton>().FirstOrDefault(x => x.IsChecked == true).Tag as TarefaCaso;
                        // For a model-defined subflow, the subflow is set EmDia and recorded as
                        // the choice. Each of its start tasks is then set EmDia if automatic or
                        // EmEspera if not, persisted, and used as a starting point for the walk.
                        if (tarefaCasoFluxoSelecionado.Tipo == TipoNode.Subfluxo && tarefaCasoFluxoSelecionado.DefinicaoSubfluxo == DefinicaoSubfluxo.Modelo)
                        {
                            tarefaCasoFluxoSelecionado.Status = StatusTarefa.EmDia;
                            tarefaCasoFluxoSelecionado.DataInicio = DateTime.Now;
                            WorkFlowBO.AlterarStatusDaTarefa(tarefaCasoFluxoSelecionado, App.ConfiguracaoCaseboard.Conexao);
                            WorkFlowBO.InserirTarefaSelecionada(tarefaCasoFluxoSelecionado, GatewayCaso.IdTarefa, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                            foreach (var tarefa in GestorHelper.GetTarefasInicioDoFluxo(GestorHelper.CarregarEstruturaDeSubfluxo(tarefaCasoFluxoSelecionado)))
                            {
                                var tarefaSucessora = WorkFlowBO.GetTarefaDoCaso(tarefa, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                                tarefaSucessora.Status = tarefaSucessora.Automatico ? StatusTarefa.EmDia : StatusTarefa.EmEspera;
                                // Automatic start tasks begin now, while the others keep their
                                // stored DataInicio.
                                tarefaSucessora.DataInicio = tarefaSucessora.Automatico ? DateTime.Now : tarefaSucessora.DataInicio;
                                WorkFlowBO.AlterarStatusDaTarefa(tarefaSucessora, App.ConfiguracaoCaseboard.Conexao);
                                PrepararSequenciaDoFluxo(tarefaSucessora);
                            }
                            // Here the gateway is marked Finalizada only after the walks. During
                            // them GatewayCaso.Status still holds its earlier value, so the walk's
                            // checks for a finished gateway do not fire.
                            GatewayCaso.Status = StatusTarefa.Finalizada;
                            WorkFlowBO.AlterarStatusDaTarefa(GatewayCaso, App.ConfiguracaoCaseboard.Conexao);
                        }
                        else
                        {
                            // The chosen item always gets DataInicio now, and its status is EmDia
                            // if automatic or EmEspera if not.
                            tarefaCasoFluxoSelecionado.DataInicio = DateTime.Now;
                            tarefaCasoFluxoSelecionado.Status = tarefaCasoFluxoSelecionado.Automatico ? StatusTarefa.EmDia : StatusTarefa.EmEspera;
                            // Set before PrepararSequenciaDoFluxo, because the walk's checks for
                            // GatewayCaso.Status == Finalizada depend on it. Those checks drive
                            // the automatic start of the checked option and the pending-decision
                            // alert for the next gateway.
                            GatewayCaso.Status = StatusTarefa.Finalizada;
                            WorkFlowBO.AlterarStatusDaTarefa(tarefaCasoFluxoSelecionado, App.ConfiguracaoCaseboard.Conexao);
                            WorkFlowBO.InserirTarefaSelecionada(tarefaCasoFluxoSelecionado, GatewayCaso.IdTarefa, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                            WorkFlowBO.AlterarStatusDaTarefa(GatewayCaso, App.ConfiguracaoCaseboard.Conexao);
                            PrepararSequenciaDoFluxo(tarefaCasoFluxoSelecionado);
                        }
                        Close();
                    }
                    else if (GatewayCaso.TipoGateway == TipoGateway.Inclusivo)
                    {
                        // Every checked box is processed, in panel order.
                        List<TarefaCaso> tarefasSelecionadas = stkProximasTarefas.Children.OfType<CheckBox>().Where(x => x.IsChecked == true).Select(x => x.Tag as TarefaCaso).ToList();
                        foreach (var tarefa in tarefasSelecionadas)
                        {
                            if (tarefa.Tipo == TipoNode.Subfluxo && tarefa.DefinicaoSubfluxo == DefinicaoSubfluxo.Modelo)
                            {
                                tarefa.Status = StatusTarefa.EmDia;
                                tarefa.DataInicio = DateTime.Now;
                                WorkFlowBO.AlterarStatusDaTarefa(tarefa, App.ConfiguracaoCaseboard.Conexao);
                                WorkFlowBO.InserirTarefaSelecionada(tarefa, GatewayCaso.IdTarefa, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                                foreach (var tarefaSeguinte in GestorHelper.GetTarefasInicioDoFluxo(GestorHelper.CarregarEstruturaDeSubfluxo(tarefa)))
                                {
                                    var tarefaSucessora = WorkFlowBO.GetTarefaDoCaso(tarefaSeguinte, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                                    tarefaSucessora.Status = tarefaSucessora.Automatico ? StatusTarefa.EmDia : StatusTarefa.EmEspera;
                                    // A non-automatic start task takes the subflow's DataInicio,
                                    // which was just set to now, not its own stored date as in the
                                    // exclusive path.
                                    tarefaSucessora.DataInicio = tarefaSucessora.Automatico ? DateTime.Now : tarefa.DataInicio;
                                    WorkFlowBO.AlterarStatusDaTarefa(tarefaSucessora, App.ConfiguracaoCaseboard.Conexao);
                                    PrepararSequenciaDoFluxo(tarefaSucessora);
                                }
                                // The gateway is marked Finalizada at the first model-defined
                                // subflow, so items later in the list are walked with that status
                                // already set.
                                GatewayCaso.Status = StatusTarefa.Finalizada;
                                WorkFlowBO.AlterarStatusDaTarefa(GatewayCaso, App.ConfiguracaoCaseboard.Conexao);
                                continue;
                            }
                            // This runs for every chosen item other than defined subflows, which
                            // are fully handled above.
                            tarefa.Status = tarefa.Automatico ? StatusTarefa.EmDia : StatusTarefa.EmEspera;
                            WorkFlowBO.AlterarStatusDaTarefa(tarefa, App.ConfiguracaoCaseboard.Conexao);
                            WorkFlowBO.InserirTarefaSelecionada(tarefa, GatewayCaso.IdTarefa, GatewayCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                            // This item's DataInicio is not changed on this path. The walk sees
                            // GatewayCaso as Finalizada only if a model-defined subflow earlier in
                            // the list has already set it.
                            PrepararSequenciaDoFluxo(tarefa);
                        }
                        // This final write marks the gateway Finalizada even when the selection
                        // holds no model-defined subflow.
                        GatewayCaso.Status = StatusTarefa.Finalizada;
                        WorkFlowBO.AlterarStatusDaTarefa(GatewayCaso, App.ConfiguracaoCaseboard.Conexao);
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Writes made before the failure are not undone here, and the window stays open.
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
