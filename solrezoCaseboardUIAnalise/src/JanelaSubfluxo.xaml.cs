/*
 * Lets a user pick a sub-flow workflow model for one sub-flow task of a case and, on confirmation,
 * expands that model into new items of the case. Loading fills a combo box with the models of type
 * Subfluxo and shows the task's details, and selection changes switch the view and confirm buttons
 * on or off. Confirming builds a diagram from the chosen model, renumbers its tasks, asks for user
 * assignments and writes the new items. It then merges the case's existing nodes with refreshed
 * statuses, stores the case's expected end date and creates rows for nodes that lack one. Finally
 * it sets the sub-flow task's own end date and status. The SubFluxoCaso property, set in the
 * constructor, is read by every later step, and success closes the window with DialogResult true.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.UI.Xaml.Diagram;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class JanelaSubfluxo : ChromelessWindow
    {
        #region ======================================================================== Get, Set, New, Const ========================================================================
        /// <summary>
        /// Applies the theme and limits the diagram to a single page whose height and width equal
        /// nodeTarefa's unit size, so the page frames just that node.
        /// </summary>
        public JanelaSubfluxo(TarefaCaso subFluxoCaso)
        {
            InitializeComponent();
            SubFluxoCaso = subFluxoCaso;
            Syncfusion.SfSkinManager.SfSkinManager.SetTheme(diagram, new Syncfusion.SfSkinManager.Theme("MaterialLight"));
            diagram.PageSettings.MultiplePage = false;
            diagram.PageSettings.PageHeight = nodeTarefa.UnitHeight;
            diagram.PageSettings.PageWidth = nodeTarefa.UnitWidth;
        }

        /// <summary>
        /// The case's sub-flow task this window works on, read by the load, selection and confirm
        /// handlers. AlterarDataFimPrevistoDeSubfluxo overwrites its Status and DataFimPrevisto.
        /// </summary>
        private TarefaCaso SubFluxoCaso { get; set; }
        private DateTime DataFimPrevistoSubFluxo { get; set; }
        #endregion

        #region ======================================================================== Funções ========================================================================

        /// <summary>
        /// Calls GetByteArrayModelo on every model, of any type, and only then adds the Subfluxo
        /// ones sorted by Nome. Each item keeps its model object in Tag, so the handlers get back
        /// these same instances. An empty result leaves the combo box empty, and confirming then
        /// stops at the missing selection.
        /// </summary>
        private void CarregarListaDeModelos()
        {
            List<ModeloWorkFlow> ModelosWorkFlow = WorkFlowBO.GetModelosWorkFlow(App.ConfiguracaoCaseboard.Conexao);

            foreach (var modeloWorkFlow in ModelosWorkFlow)
            {
                GestorHelper.GetByteArrayModelo(modeloWorkFlow);
            }

            foreach (var modeloWorkFlow in ModelosWorkFlow.Where(m => m.Tipo == TipoWorkflow.Subfluxo).OrderBy(m => m.Nome))
            {
                ComboBoxItem cbi = new ComboBoxItem() { Content = modeloWorkFlow.Nome, Tag = modeloWorkFlow };
                cbModeloSubfluxo.Items.Add(cbi);
            }
        }

        /// <summary>The sub-flow's name, description, case, status and definition, its node in the style of its status.</summary>
        private void CarregarDetalhesDoSubfluxo()
        {
            txtTitulo.Text = SubFluxoCaso.Nome;
            tbDescricao.Text = SubFluxoCaso.Descricao;
            tbCaso.Text = SubFluxoCaso.GetNomeCaso();
            tbStatus.Text = TarefaHelper.GetStringStatus(SubFluxoCaso.Status);
            tbDefinicaoSubfluxo.Text = SubFluxoCaso.GetTextoDefinicaoDoSubfluxo();
            nodeTarefa.ShapeStyle = TarefaHelper.GetStyle(SubFluxoCaso.Status);
        }
        #endregion

        #region ======================================================================== Eventos ========================================================================
        /// <summary>
        /// Both loads share one try block, so if the model list throws, the task details are not
        /// filled in and only the error message is shown.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                CarregarListaDeModelos();
                CarregarDetalhesDoSubfluxo();
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reloads the model from the database by the IdBanco of the selected Tag instead of
        /// showing the Tag object, and then opens it modally. With nothing selected the click does
        /// nothing.
        /// </summary>
        private void btnVisualizar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbModeloSubfluxo.SelectedItem != null)
                {
                    ModeloWorkFlow modeloSubfluxo = WorkFlowBO.GetModeloWorkFlowPorID(((cbModeloSubfluxo.SelectedItem as ComboBoxItem).Tag as ModeloWorkFlow).IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    new DetalhesModelo(modeloSubfluxo).ShowDialog();
                }
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Clearing the selection turns off both buttons. Any selection turns on the view button,
        /// but the confirm button is turned on only when the task has no model yet and its
        /// definition is DefinicaoSubfluxo.Caso; this handler never turns it on in any other case.
        /// </summary>
        private void cbModeloSubfluxo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (cbModeloSubfluxo.SelectedItem == null)
                {
                    btnConfirmar.IsEnabled = false;
                    btnVisualizar.IsEnabled = false;
                    return;
                }
                else
                {
                    btnVisualizar.IsEnabled = true;
                }
                if(SubFluxoCaso.IdModeloSubfluxo == null && SubFluxoCaso.DefinicaoSubfluxo == DefinicaoSubfluxo.Caso)
                    btnConfirmar.IsEnabled = true;

            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        /// <summary>
        /// Each step in the try block depends on the ones before it. If any step throws, the window
        /// stays open with an error message and the steps already done stay done.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cbModeloSubfluxo.SelectedItem == null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_um_modelo_de_fluxo_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                // When the validation fails, this method returns without showing a message of its
                // own.
                if (!GestorHelper.ValidarInicioDaTarefa(SubFluxoCaso))
                    return;

                ModeloWorkFlow modeloSubfluxo = (cbModeloSubfluxo.SelectedItem as ComboBoxItem).Tag as ModeloWorkFlow;
                // Uses the Tag instance loaded in CarregarListaDeModelos, not a fresh read from
                // the database as the view button does.
                SfDiagram diagram = GestorHelper.MontarEstruturaDoModeloWorkFlow(modeloSubfluxo.Diagrama);
                List<TarefaUsuarios> tarefaUsuarios = new List<TarefaUsuarios>();
                EntidadeModelo entidadeModelo = GestorHelper.GetEntidadeModeloGestorDeCasos();
                // The case's next task ID from GetProximoIDDeTarefaNoCaso is handed to the
                // renumbering of the new diagram's tasks.
                int proximoIDDeTarefaNoCaso = WorkFlowBO.GetProximoIDDeTarefaNoCaso(SubFluxoCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                GestorHelper.ReordenarTarefasDoFluxo(diagram, proximoIDDeTarefaNoCaso);

                // Fills tarefaUsuarios with the assignments. If it returns false, the method stops
                // before the model ID is stored on the sub-flow task.
                if (!GestorHelper.AbrirDefinicaoDeUsuariosPorTarefa(diagram, modeloSubfluxo, entidadeModelo, tarefaUsuarios))
                {
                    CbMessageBox.Show(Lang.Message("Para_iniciar_o_subfluxo_e_necessario_designar_as_novas_tarefas_aos_usuarios"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                WorkFlowBO.AlterarIDDeModeloDoSubfluxo(SubFluxoCaso, modeloSubfluxo.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                GestorHelper.GravarTarefasPorUsuario(tarefaUsuarios, SubFluxoCaso.IdCaso, entidadeModelo);

                // These predecessor and successor IDs of the sub-flow task within the case are
                // passed to the creation of every new node's sequence items.
                List<int> listaIdTarefasAnteriores = WorkFlowBO.GetIdTarefaAnterior(SubFluxoCaso.IdTarefa, SubFluxoCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                List<int> listaIdTarefasPosteriores = WorkFlowBO.GetIdTarefaPosterior(SubFluxoCaso.IdTarefa, SubFluxoCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                List<int> listaIdSubFluxoEmPendencia = new List<int>();

                DateTime ultimaDataFimPrevisto = default(DateTime);
                int idTarefaCasoFimDoluxo = 0, ultimoIdTarefaSubfluxo = 0;

                // Keeps the last nonzero value returned. For example, returns of 0, 0, 17 and 0
                // leave ultimoIdTarefaSubfluxo at 17, and it stays 0 if every return is 0.
                foreach (BpmnNodeViewModel node in diagram.Nodes as NodeCollection)
                {
                    idTarefaCasoFimDoluxo = GestorHelper.CriarItensDeSequenciaDoFluxo((BpmnNodeViewModel)node, SubFluxoCaso.IdCaso, entidadeModelo, tarefaUsuarios, listaIdSubFluxoEmPendencia, listaIdTarefasAnteriores, listaIdTarefasPosteriores);
                    if (idTarefaCasoFimDoluxo != 0)
                        ultimoIdTarefaSubfluxo = idTarefaCasoFimDoluxo;
                }

                // Serialized before the case's existing nodes are added to diagram further down,
                // so the stored binary holds only the new sub-flow's nodes.
                byte[] diagramaBin = GestorHelper.SerializarFluxoDoCaso(diagram);
                // Builds the case's base diagram and adds the nodes of each of its existing
                // sub-flows, giving one set of every node the case already has.
                SfDiagram sfatual = GestorHelper.MontarEstruturaBaseDoCaso(SubFluxoCaso.IdCaso);
                foreach (var sfc in GestorHelper.GetSubFluxosDoCaso(SubFluxoCaso.IdCaso))
                {
                    foreach (var nodeSub in sfc.Nodes as NodeCollection)
                    {
                        (sfatual.Nodes as NodeCollection).Add((NodeViewModel)nodeSub);
                    }
                }



                WorkFlowBO.InserirSubFluxoDoCaso(SubFluxoCaso, diagramaBin, App.ConfiguracaoCaseboard.Conexao);
                // Each node is reloaded from the database and its status is recomputed in memory.
                // For example, an EmDia task whose DataNotificar and DataFimPrevisto are both past
                // becomes Vencendo and then Atrasada. The node is then added to diagram, and nodes
                // with any other Key type are left out.
                foreach (BpmnNodeViewModel node in sfatual.Nodes as NodeCollection)
                {
                    if (node.Key is TarefaWorkFlow)
                    {
                        TarefaWorkFlow tarefa = node.Key as TarefaWorkFlow;
                        tarefa.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(tarefa.Id, tarefa.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);



                        if (tarefa.TarefaCaso.Status == StatusTarefa.EmDia)
                        {
                            if (DateTime.Now > tarefa.TarefaCaso.DataNotificar) tarefa.TarefaCaso.Status = StatusTarefa.Vencendo;
                        }

                        if (DateTime.Now > tarefa.TarefaCaso.DataFimPrevisto)
                            if (tarefa.TarefaCaso.Status == StatusTarefa.EmDia || tarefa.TarefaCaso.Status == StatusTarefa.Vencendo)
                            {
                                tarefa.TarefaCaso.Status = StatusTarefa.Atrasada;

                            }

                        (diagram.Nodes as NodeCollection).Add(node);

                    }
                    else if (node.Key is SubFluxoWorkFlow)
                    {
                        SubFluxoWorkFlow sub = node.Key as SubFluxoWorkFlow;
                        sub.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(sub.Id, sub.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                        if (sub.TarefaCaso.Status == StatusTarefa.EmDia)
                        {
                            if (DateTime.Now > sub.TarefaCaso.DataNotificar) sub.TarefaCaso.Status = StatusTarefa.Vencendo;
                        }

                        if (DateTime.Now > sub.TarefaCaso.DataFimPrevisto)
                            if (sub.TarefaCaso.Status == StatusTarefa.EmDia || sub.TarefaCaso.Status == StatusTarefa.Vencendo)
                            {
                                sub.TarefaCaso.Status = StatusTarefa.Atrasada;

                            }
                        (diagram.Nodes as NodeCollection).Add(node);
                    }
                    else if (node.Key is GatewayWorkFlow)
                    {
                        // Gateways are only reloaded; their status is not recomputed.
                        GatewayWorkFlow gatewayWorkFlow = node.Key as GatewayWorkFlow;
                        gatewayWorkFlow.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(gatewayWorkFlow.ID, gatewayWorkFlow.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                        (diagram.Nodes as NodeCollection).Add(node);
                    }
                }

                // Walks the combined diagram, fills ultimaDataFimPrevisto through the ref
                // parameter and stores that date as the case's expected end.
                GestorHelper.PrepararSequenciaDoFluxo(diagram, SubFluxoCaso.IdCaso, ref ultimaDataFimPrevisto);
                GestorHelper.InserirDataPrevistaDeFimDoCaso(ultimaDataFimPrevisto, SubFluxoCaso.IdCaso, entidadeModelo);

                //criando ids banco no primeiro fluxo
                foreach (var node in diagram.Nodes as NodeCollection)
                {
                    if (node.Key is TarefaWorkFlow)
                    {
                        TarefaWorkFlow tarefaWorkFlow = node.Key as TarefaWorkFlow;
                        // An IdBanco of 0 marks an item that has no database row yet. Nodes that
                        // already have a row are skipped, so they are not created a second time.
                        if (tarefaWorkFlow.TarefaCaso.IdBanco == 0)
                            GestorHelper.CriarTarefaNoBanco(tarefaWorkFlow, SubFluxoCaso.IdCaso);
                    }
                    else if (node.Key is GatewayWorkFlow)
                    {
                        GatewayWorkFlow gatewayWorkFlow = node.Key as GatewayWorkFlow;
                        if (gatewayWorkFlow.TarefaCaso.IdBanco == 0)
                            GestorHelper.CriarGatewayNoBanco(gatewayWorkFlow.TarefaCaso);
                    }
                    else if (node.Key is SubFluxoWorkFlow)
                    {
                        SubFluxoWorkFlow subFluxoWorkFlow = node.Key as SubFluxoWorkFlow;
                        if (subFluxoWorkFlow.TarefaCaso.IdBanco == 0)
                            GestorHelper.CriarSubfluxoNoBanco(subFluxoWorkFlow.TarefaCaso);
                    }

                }

                // Needs the end-task ID gathered in the node loop above.
                AlterarDataFimPrevistoDeSubfluxo(ultimoIdTarefaSubfluxo);
                // The folder path is the case's "Pasta do Caso" attribute, a backslash, then the
                // model name. For example, D:\Casos\42 and the model "Revisao" give
                // D:\Casos\42\Revisao, which is filled from the model's PastasWorkFlow.
                GestorHelper.PopuparPastasDoCaso(GestorHelper.GetAtributoDoCaso(EntidadeBO.RecuperarEntidadePeloID(entidadeModelo, SubFluxoCaso.IdCaso, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao), "Pasta do Caso") + "\\" + modeloSubfluxo.Nome, modeloSubfluxo.PastasWorkFlow);


                // Reached only when every step above has finished without throwing.
                this.DialogResult = true; this.Close();
            }
            catch (Exception err)
            {
                CbMessageBox.Show(err.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Gives the sub-flow task the expected end date of the given task and sets its status to
        /// EmDia. It then saves the dates and the status with two separate calls, in that order.
        /// </summary>
        private void AlterarDataFimPrevistoDeSubfluxo(int ultimoIdTarefaSubfluxo)
        {
            DateTime datafimPrevistoUltimaTarefa = WorkFlowBO.GetDataFimPrevistoDaTarefa(ultimoIdTarefaSubfluxo, SubFluxoCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
            SubFluxoCaso.Status = StatusTarefa.EmDia;
            SubFluxoCaso.DataFimPrevisto = datafimPrevistoUltimaTarefa;
            WorkFlowBO.AlterarDatasDaTarefa(SubFluxoCaso, App.ConfiguracaoCaseboard.Conexao);
            WorkFlowBO.AlterarStatusDaTarefa(SubFluxoCaso, App.ConfiguracaoCaseboard.Conexao);
        }

        #endregion
    }
}
