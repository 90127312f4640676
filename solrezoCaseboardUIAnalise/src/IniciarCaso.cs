/*
 * Prepares a workflow case from BPMN diagrams. It writes the sequence records that link a model's
 * tasks, gateways and subflows into the case, expanding any subflow not defined as Caso into the
 * case in place of its node, and builds each node's TarefaCaso in memory. PrepararSequenciaDoFluxo
 * then walks the stored sequence from its start item through the recursive
 * IrParaOProximoNaSequencia, chaining each node's start date to its predecessor's planned end and
 * yielding a planned end date; InserirDataPrevistaDeFimDoCaso writes such a date into the case's
 * own table. The NoBanco methods store the TarefaCaso objects built earlier by CriarTarefa,
 * CriarGateway and CriarSubfluxo, so those builders must run first. The class also creates the
 * case's folder tree on disk from the model's folder structure, and builds a case name from JSON
 * naming patterns, a stored sequence value and the current date.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Static helpers with no fields; all state passes through parameters, the TarefaCaso objects
    /// held by diagram nodes, and the database through WorkFlowBO.
    /// </summary>
    internal static class IniciarCaso
    {
        /// <summary>
        /// The start node gets dataAnterior as its start, and each node reached after it starts
        /// when its predecessor is planned to end. The out value is the planned end returned by the
        /// last walk from the start node, or the start node's own end if no walk runs.
        /// </summary>
        internal static void PrepararSequenciaDoFluxo(DateTime dataAnterior, int idCaso, SfDiagram diagramaCaso, out DateTime dataFimPrevisto)
        {
            // Each record links an item (IdItem) to a predecessor (IdAnterior) or a successor
            // (IdPosterior); the walk below follows these records, not the diagram's edges.
            var sequencias = WorkFlowBO.GetSequenciaDoCaso(idCaso, App.ConfiguracaoCaseboard.Conexao);
            // Set when the start node is a gateway other than exclusive, so the nodes reached from
            // it are put on hold with EmEsperaGateway.
            var anteriorGatewayRestritivo = false;

            TarefaCaso tarefaCaso = null;


            // The start item is the IdItem of the first record whose IdAnterior is 0, looked up
            // first among task nodes. If no record has IdAnterior 0, the FirstOrDefault result is
            // null and this line throws.
            var tarefa = (diagramaCaso.Nodes as NodeCollection).Where(s => s.Key is TarefaWorkFlow).ToList().FirstOrDefault(x => (x.Key as TarefaWorkFlow).Id == sequencias.FirstOrDefault(y => y.IdAnterior == 0).IdItem);

            if (tarefa != null)
                tarefaCaso = (tarefa.Key as TarefaWorkFlow).TarefaCaso;
            else
            {
                // With no matching task, the start item must be a gateway node; if neither
                // matches, gateway is null and the next line throws.
                var gateway = (diagramaCaso.Nodes as NodeCollection).Where(s => s.Key is GatewayWorkFlow).ToList().FirstOrDefault(x => (x.Key as GatewayWorkFlow).ID == sequencias.FirstOrDefault(y => y.IdAnterior == 0).IdItem);

                tarefaCaso = (gateway.Key as GatewayWorkFlow).TarefaCaso;
            }

            if (tarefaCaso.Tipo == TipoNode.Gateway)
            {
                if (tarefaCaso.TipoGateway != TipoGateway.Exclusivo)
                {
                    anteriorGatewayRestritivo = true;
                }
            }

            var sequenciasDoCaso = sequencias.Where(x => x.IdItem == tarefaCaso.IdTarefa);
            List<int> idsPercorridos = new List<int>();

            // Only a start item that has a record with IdAnterior 0 takes dataAnterior as its
            // start date.
            if (sequenciasDoCaso.Where(x => x.IdAnterior == 0).Count() != 0)
            {
                tarefaCaso.DataInicio = dataAnterior;
            }

            // Marking the start as visited stops the recursive walk from reaching it again through
            // a loop.
            idsPercorridos.Add(tarefaCaso.IdTarefa);

            // A start date that is not later than the current clock means the case starts now.
            if (dataAnterior <= DateTime.Now)
            {
                // Only an automatic task is marked EmDia at once; a gateway start, or a start date
                // in the future, keeps the status it was built with.
                if (tarefa != null && (tarefa.Key as TarefaWorkFlow).TarefaCaso.Automatico)
                {
                    tarefaCaso.Status = StatusTarefa.EmDia;
                }
            }

            // Only the start node's status is stored here; the nodes changed by
            // IrParaOProximoNaSequencia are updated only in memory in this class.
            WorkFlowBO.AlterarStatusDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);

            // An actual end takes precedence over the planned one; the cast throws if the chosen
            // value is null.
            if (tarefaCaso.DataFim == null)
                dataFimPrevisto = (DateTime)tarefaCaso.DataFimPrevisto;
            else
                dataFimPrevisto = (DateTime)tarefaCaso.DataFim;

            // Each walk overwrites dataFimPrevisto, so with two start branches the later one in
            // enumeration order sets the out value. All walks share idsPercorridos, so a node
            // already dated by an earlier branch is not dated again.
            foreach (var item in sequenciasDoCaso.Where(x => x.IdAnterior == 0))
            {
                dataFimPrevisto = IrParaOProximoNaSequencia(item, diagramaCaso, tarefaCaso.DataFim == null ? tarefaCaso.DataFimPrevisto : tarefaCaso.DataFim, sequencias, idsPercorridos, anteriorGatewayRestritivo);
            }
        }

        /// <summary>
        /// Writes a subflow model's sequence records into the case and builds TarefaCaso objects
        /// for its nodes. Start and end events next to a task are replaced by the outer node's
        /// predecessors (idsEntrada) and successors (idsSaida). Next to a gateway or a Caso subflow
        /// they become 0. idsPercorridos is shared with recursive calls and supplies the next free
        /// id.
        /// </summary>
        private static void PrepararSequenciasNoSubfluxo(SubFluxoWorkFlow subFluxo, int idCaso, EntidadeModelo entidadeModelo, List<TarefaUsuarios> listaTarefasUsuario, List<int> idsEntrada, List<int> idsSaida, List<int> idsPercorridos)
        {
            SfDiagram diagramaSubFluxo;
            diagramaSubFluxo = GestorHelper.MontarEstruturaDoModeloWorkFlow(WorkFlowBO.GetModeloWorkFlowPorID(Convert.ToInt32(subFluxo.IdModelo), App.ConfiguracaoCaseboard.Conexao), null);
           
            // New ids continue after the largest id already taken: with 1, 2 and 5 taken, the
            // subflow's nodes are numbered from 6. Max throws on an empty list, so at least one id
            // must already be present.
            int ID = idsPercorridos.Max() + 1;

            // Renumbering has to happen before any record is built, because each record uses its
            // neighbours' ids, and those neighbours may come later in the loop.
            ReordenarTarefasDoFluxo(diagramaSubFluxo, ID);

            foreach (BpmnNodeViewModel node in (diagramaSubFluxo.Nodes as NodeCollection))
            {
                // info gives the node's incoming and outgoing neighbours as drawn in the subflow
                // diagram.
                var info = node.Info as INodeInfo;

                if (node.Key is TarefaWorkFlow)
                {
                    var tarefa = node.Key as TarefaWorkFlow;

                    List<ItemSequencia> listaSequencias = new List<ItemSequencia>();

                    // A neighbour that is neither a task, a gateway nor an event, such as a
                    // subflow node, yields no predecessor record.
                    foreach (BpmnNodeViewModel n in info.InNeighbors)
                    {
                        if (n.Key is TarefaWorkFlow)
                        {
                            listaSequencias.Add(new ItemSequencia { IdItem = tarefa.Id, IdAnterior = (n.Key as TarefaWorkFlow).Id });
                        }
                        else if (n.Key is GatewayWorkFlow)
                        {
                            listaSequencias.Add(new ItemSequencia { IdItem = tarefa.Id, IdAnterior = (n.Key as GatewayWorkFlow).ID });
                        }
                        else
                        {
                            if (n.Type == BpmnShapeType.Event)
                            {
                                // One record is written for each outer predecessor: with
                                // idsEntrada 3 and 4, the task gets predecessors 3 and 4.
                                foreach (var item in idsEntrada)
                                {
                                    listaSequencias.Add(new ItemSequencia { IdItem = tarefa.Id, IdAnterior = item });
                                }
                            }
                        }

                        // The id is recorded only inside the neighbour loops, so a task with no
                        // neighbours is not added to idsPercorridos.
                        if (!idsPercorridos.Contains(tarefa.Id))
                        {
                            idsPercorridos.Add(tarefa.Id);
                        }
                    }

                    foreach (BpmnNodeViewModel n in info.OutNeighbors)
                    {
                        if (n.Key is TarefaWorkFlow)
                        {
                            listaSequencias.Add(new ItemSequencia { IdItem = tarefa.Id, IdPosterior = (n.Key as TarefaWorkFlow).Id });
                        }
                        else if (n.Key is GatewayWorkFlow)
                        {
                            listaSequencias.Add(new ItemSequencia { IdItem = tarefa.Id, IdPosterior = (n.Key as GatewayWorkFlow).ID });
                        }
                        else
                        {
                            if (n.Type == BpmnShapeType.Event)
                            {
                                foreach (var item in idsSaida)
                                {
                                    // Each outer successor of the subflow becomes a successor of
                                    // this task, in place of the subflow's end event.
                                    listaSequencias.Add(new ItemSequencia { IdItem = tarefa.Id, IdPosterior = item });
                                }
                            }
                        }

                        if (!idsPercorridos.Contains(tarefa.Id))
                        {
                            idsPercorridos.Add(tarefa.Id);
                        }
                    }

                    foreach (var item in listaSequencias)
                    {
                        WorkFlowBO.InserirSequenciaDaTarefa(item, idCaso, App.ConfiguracaoCaseboard.Conexao);
                    }

                    // Builds the task's TarefaCaso in memory only; storing it is left to
                    // CriarTarefaNoBanco.
                    CriarTarefa(tarefa, entidadeModelo, idCaso, listaTarefasUsuario);
                }
                else if (node.Key is GatewayWorkFlow)
                {
                    var gateway = node.Key as GatewayWorkFlow;

                    // Unlike a task, the gateway's TarefaCaso is built before its records, and its
                    // start and end events map to 0 rather than to the outer ids.
                    CriarGateway(gateway, idCaso);

                    List <ItemSequencia> listaSequencias = new List<ItemSequencia>();

                    foreach (BpmnNodeViewModel n in info.InNeighbors)
                    {
                        if (n.Key is TarefaWorkFlow)
                        {
                            listaSequencias.Add(new ItemSequencia { IdItem = gateway.ID, IdAnterior = (n.Key as TarefaWorkFlow).Id });
                        }
                        else if (n.Key is GatewayWorkFlow)
                        {
                            listaSequencias.Add(new ItemSequencia { IdItem = gateway.ID, IdAnterior = (n.Key as GatewayWorkFlow).ID });
                        }
                        else
                        {
                            if (n.Type == BpmnShapeType.Event)
                            {
                                listaSequencias.Add(new ItemSequencia { IdItem = gateway.ID, IdAnterior = 0 });
                            }
                        }

                        if (!idsPercorridos.Contains(gateway.ID))
                        {
                            idsPercorridos.Add(gateway.ID);
                        }
                    }

                    foreach (BpmnNodeViewModel n in info.OutNeighbors)
                    {
                        if (n.Key is TarefaWorkFlow)
                        {
                            listaSequencias.Add(new ItemSequencia { IdItem = gateway.ID, IdPosterior = (n.Key as TarefaWorkFlow).Id });
                        }
                        else if (n.Key is GatewayWorkFlow)
                        {
                            listaSequencias.Add(new ItemSequencia { IdItem = gateway.ID, IdPosterior = (n.Key as GatewayWorkFlow).ID });
                        }
                        else
                        {
                            if (n.Type == BpmnShapeType.Event)
                            {
                                listaSequencias.Add(new ItemSequencia { IdItem = gateway.ID, IdPosterior = 0 });
                            }
                        }

                        if (!idsPercorridos.Contains(gateway.ID))
                        {
                            idsPercorridos.Add(gateway.ID);
                        }
                    }

                    foreach (var item in listaSequencias)
                    {
                        WorkFlowBO.InserirSequenciaDaTarefa(item, idCaso, App.ConfiguracaoCaseboard.Conexao);
                    }
                }
                else if (node.Key is SubFluxoWorkFlow)
                {
                    var subFluxoWorkFlow = node.Key as SubFluxoWorkFlow;

                    CriarSubfluxo(subFluxoWorkFlow, entidadeModelo, idCaso);

                    List<ItemSequencia> listaSequencias = new List<ItemSequencia>();

                    // A Caso subflow stays as a single node with its own records; any other kind
                    // is expanded into the case in place of the node, with no records for the node
                    // itself.
                    if (subFluxoWorkFlow.DefinicaoSubfluxo == DefinicaoSubfluxo.Caso)
                    {
                        foreach (BpmnNodeViewModel n in info.InNeighbors)
                        {
                            if (n.Key is TarefaWorkFlow)
                            {
                                listaSequencias.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdAnterior = (n.Key as TarefaWorkFlow).Id });
                            }
                            else if (n.Key is GatewayWorkFlow)
                            {
                                listaSequencias.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdAnterior = (n.Key as GatewayWorkFlow).ID });
                            }
                            else
                            {
                                if (n.Type == BpmnShapeType.Event)
                                {
                                    listaSequencias.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdAnterior = 0 });
                                }
                            }
                        }

                        foreach (BpmnNodeViewModel n in info.OutNeighbors)
                        {
                            if (n.Key is TarefaWorkFlow)
                            {
                                listaSequencias.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdPosterior = (n.Key as TarefaWorkFlow).Id });
                            }
                            else if (n.Key is GatewayWorkFlow)
                            {
                                listaSequencias.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdPosterior = (n.Key as GatewayWorkFlow).ID });
                            }
                            else
                            {
                                if (n.Type == BpmnShapeType.Event)
                                {
                                    listaSequencias.Add(new ItemSequencia { IdItem = subFluxoWorkFlow.Id, IdPosterior = 0 });
                                }
                            }
                        }

                        foreach (var item in listaSequencias)
                        {
                            WorkFlowBO.InserirSequenciaDaTarefa(item, idCaso, App.ConfiguracaoCaseboard.Conexao);
                        }
                    }
                    else
                    {
                        var IdEntradaSubFluxo = new List<int>();
                        var IdSaidaSubFluxo = new List<int>();

                        // Entry and exit ids are read from this diagram after renumbering, so they
                        // match the ids in the records written for its neighbours.
                        ResgatarIdsDeEntradaESaidaDoSubfluxo(node, IdEntradaSubFluxo, IdSaidaSubFluxo);

                        // The recursion shares idsPercorridos, so the nested nodes' ids start
                        // after the largest id added so far.
                        PrepararSequenciasNoSubfluxo(subFluxoWorkFlow, idCaso, entidadeModelo, listaTarefasUsuario, IdEntradaSubFluxo, IdSaidaSubFluxo, idsPercorridos);
                    }
                }
            }
        }

        /// <summary>
        /// Gives tasks and gateways consecutive ids in collection order, starting at iD; subflow
        /// nodes and events keep their own. Example: starting at 6, a task, a gateway and a task
        /// get 6, 7 and 8.
        /// </summary>
        private static void ReordenarTarefasDoFluxo(SfDiagram diagramaSubFluxo, int iD)
        {
            foreach (BpmnNodeViewModel node in (diagramaSubFluxo.Nodes as NodeCollection))
            {
                if (node.Key is TarefaWorkFlow)
                {
                    (node.Key as TarefaWorkFlow).Id = iD;
                    iD++;
                }

                if (node.Key is GatewayWorkFlow)
                {
                    (node.Key as GatewayWorkFlow).ID = iD;
                    iD++;
                }
            }
        }

        /// <summary>
        /// Fills idsEntrada with the ids of the task and gateway nodes before the subflow node, and
        /// idsSaida with those after it; event and subflow neighbours are skipped.
        /// </summary>
        private static void ResgatarIdsDeEntradaESaidaDoSubfluxo(BpmnNodeViewModel node, List<int> idsEntrada, List<int>idsSaida)
        {
            var info = node.Info as INodeInfo;

            foreach (BpmnNodeViewModel n in info.InNeighbors)
            {
                if (n.Key is TarefaWorkFlow)
                {
                    idsEntrada.Add((n.Key as TarefaWorkFlow).Id);
                }
                else if (n.Key is GatewayWorkFlow)
                {
                    idsEntrada.Add((n.Key as GatewayWorkFlow).ID);
                }
            }

            foreach (BpmnNodeViewModel n in info.OutNeighbors)
            {
                if (n.Key is TarefaWorkFlow)
                {
                    idsSaida.Add((n.Key as TarefaWorkFlow).Id);
                }
                else if (n.Key is GatewayWorkFlow)
                {
                    idsSaida.Add((n.Key as GatewayWorkFlow).ID);
                }
            }
        }

        /// <summary>
        /// Depth-first walk along IdPosterior. The next node starts at dataFimPrevisto. Each
        /// unvisited successor then starts at this node's planned end if it is a task or subflow,
        /// or at this node's own start if it is a gateway, which takes no time. The flag marks
        /// nodes after a parallel or inclusive gateway as EmEsperaGateway and passes unchanged
        /// through tasks and subflows.
        /// </summary>
        private static DateTime IrParaOProximoNaSequencia(ItemSequencia itemProximo, SfDiagram diagramaCaso, DateTime? dataFimPrevisto, List<ItemSequencia> sequencias, List<int> idsPercorridos, bool anteriorGatewayRestritivo = false)
        {
            IEnumerable<ItemSequencia> sequenciasDeSaida = null;

            DateTime resultado;
            // IdPosterior 0 marks an end record: the chain stops here and the incoming date is the
            // end.
            if (itemProximo.IdPosterior == 0) return (DateTime)dataFimPrevisto;

            // An id is tested as a task first, then as a subflow; anything else is taken to be a
            // gateway, and an id that matches no node makes the gateway lookup throw.
            if (VerificaSeProximoItemEhTarefa(itemProximo.IdPosterior, diagramaCaso))
            {
                var tarefaWorkFlow = (diagramaCaso.Nodes as NodeCollection).Where(x => x.Key is TarefaWorkFlow).Where(t => (t.Key as TarefaWorkFlow).Id == itemProximo.IdPosterior).FirstOrDefault().Key as TarefaWorkFlow;

                tarefaWorkFlow.TarefaCaso.DataInicio = dataFimPrevisto;

                sequenciasDeSaida = sequencias.Where(x => x.IdItem == tarefaWorkFlow.Id);


                if (anteriorGatewayRestritivo)
                {
                    tarefaWorkFlow.TarefaCaso.Status = StatusTarefa.EmEsperaGateway;
                }

                // Marked before recursing, so a path that loops back to this task stops at the
                // visited check.
                idsPercorridos.Add(tarefaWorkFlow.Id);

                // The planned end is read after the start was set above; it becomes the start of
                // every successor, and it is the return value if no successor is walked.
                resultado = (DateTime)tarefaWorkFlow.TarefaCaso.DataFimPrevisto;
                dataFimPrevisto = tarefaWorkFlow.TarefaCaso.DataFimPrevisto;
            }
            else if (VerificaSeProximoItemEhSubFluxo(itemProximo.IdPosterior, diagramaCaso))
            {
                var subFluxoWorkFlow = (diagramaCaso.Nodes as NodeCollection).Where(x => x.Key is SubFluxoWorkFlow).Where(t => (t.Key as SubFluxoWorkFlow).Id == itemProximo.IdPosterior).FirstOrDefault().Key as SubFluxoWorkFlow;

                // A subflow node is dated like a task: it starts at the incoming date, and its
                // successors start at its planned end.
                subFluxoWorkFlow.TarefaCaso.DataInicio = dataFimPrevisto;

                sequenciasDeSaida = sequencias.Where(x => x.IdItem == subFluxoWorkFlow.Id);


                if (anteriorGatewayRestritivo)
                {
                    subFluxoWorkFlow.TarefaCaso.Status = StatusTarefa.EmEsperaGateway;
                }

                idsPercorridos.Add(subFluxoWorkFlow.Id);

                resultado = (DateTime)subFluxoWorkFlow.TarefaCaso.DataFimPrevisto;
                dataFimPrevisto = subFluxoWorkFlow.TarefaCaso.DataFimPrevisto;
            }
            else
            {
                var gatewayWorkFlow = (diagramaCaso.Nodes as NodeCollection).Where(x => x.Key is GatewayWorkFlow).Where(t => (t.Key as GatewayWorkFlow).ID == itemProximo.IdPosterior).FirstOrDefault().Key as GatewayWorkFlow;

                gatewayWorkFlow.TarefaCaso.DataInicio = dataFimPrevisto;

                sequenciasDeSaida = sequencias.Where(x => x.IdItem == gatewayWorkFlow.ID);

                if (anteriorGatewayRestritivo)
                {
                    gatewayWorkFlow.TarefaCaso.Status = StatusTarefa.EmEsperaGateway;
                }

                // Parallel and inclusive gateways put their successors on hold; any other type
                // clears the flag for the branches that follow.
                if (gatewayWorkFlow.Tipo == TipoGateway.Paralelo || gatewayWorkFlow.Tipo == TipoGateway.Inclusivo)//Gateway restritivo
                {
                    anteriorGatewayRestritivo = true;
                }
                else
                {
                    anteriorGatewayRestritivo = false;
                }

                idsPercorridos.Add(gatewayWorkFlow.ID);

                // A gateway passes its start date straight to its successors.
                resultado = (DateTime)dataFimPrevisto;
            }

            // Each branch starts from the same resultado, and each call overwrites
            // dataFimPrevisto. If branch B ends at 12:00 and a later branch C ends at 11:00, the
            // walk returns 11:00. A node already visited through another branch keeps its first
            // date.
            foreach (var item in sequenciasDeSaida.Where(x => x.IdPosterior != 0))
            {
                if (!idsPercorridos.Contains((int)item.IdPosterior))
                {
                    if (item.IdPosterior != 0)
                    {
                        if (!anteriorGatewayRestritivo)
                        {
                            dataFimPrevisto = IrParaOProximoNaSequencia(item, diagramaCaso, resultado, sequencias, idsPercorridos, false);
                        }
                        else
                        {
                            dataFimPrevisto = IrParaOProximoNaSequencia(item, diagramaCaso, resultado, sequencias, idsPercorridos, true);
                        }
                        
                    }
                }
            }

            return (DateTime)dataFimPrevisto;
        }

        /// <summary>
        /// True when any subflow node's Id equals idPosterior; a null id matches none.
        /// </summary>
        private static bool VerificaSeProximoItemEhSubFluxo(int? idPosterior, SfDiagram diagramaCaso)
        {
            var node = (diagramaCaso.Nodes as NodeCollection).Where(x => x.Key is SubFluxoWorkFlow).Select(x => (SubFluxoWorkFlow)x.Key).Where(y => y.Id == idPosterior).FirstOrDefault();

            if (node != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the standard Caso entity's Data Hora Fim Previsto attribute and maps it to this
        /// model's column through NomeNoCaseboard. It then writes the date into that column of the
        /// model's table for the case. A missing entity or attribute throws on dereference.
        /// </summary>
        internal static void InserirDataPrevistaDeFimDoCaso(DateTime dataFimPrevisto, EntidadeModelo entidadeModelo, int idCaso)
        {
            var atributoPadrao = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos
                                .FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim Previsto");

            var atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard);

            WorkFlowBO.AlterarDataFimPrevistoDoCaso(dataFimPrevisto, idCaso, entidadeModelo.NomeTabelaBanco, atributoModelo.Nome, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Same lookup as VerificaSeProximoItemEhSubFluxo, applied to task nodes.
        /// </summary>
        private static bool VerificaSeProximoItemEhTarefa(int? idPosterior, SfDiagram diagramaCaso)
        {
            var node = (diagramaCaso.Nodes as NodeCollection).Where(x => x.Key is TarefaWorkFlow).Select(x => (TarefaWorkFlow)x.Key).Where(y => y.Id == idPosterior).FirstOrDefault();

            if (node != null)
            {
                return true;
            }            

            return false;
        }

        /// <summary>
        /// Saves the diagram into memory and returns its bytes; MemoryStream.ToArray copies the
        /// whole stream regardless of its position.
        /// </summary>
        internal static byte[] SerializarFluxoDoCaso(SfDiagram diagramaCaso)
        {
            MemoryStream stream = new MemoryStream();

            diagramaCaso.Save(stream);

            return stream.ToArray();
        }

        /// <summary>
        /// Builds the task's TarefaCaso in memory with status EmEspera and stores nothing. The case
        /// name is read from the model's table through the column mapped to its Nome attribute.
        /// </summary>
        private static void CriarTarefa(TarefaWorkFlow tarefa, EntidadeModelo entidadeModelo, int idCaso,  List<TarefaUsuarios> listaTarefasPorUsuario)
        {
            var atributoPadrao = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos
                                .FirstOrDefault(atr => atr.NomeNaInterface == "Nome");

            string nomeCaso = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard).Nome;
            string nomeTabela = entidadeModelo.NomeTabelaBanco;

            // Automatico comes from the first matching entry in listaTarefasPorUsuario, and is
            // false when there is none.
            tarefa.TarefaCaso = new TarefaCaso
            {
                Nome = tarefa.Nome,
                Descricao = tarefa.Descricao,
                IdTarefa = tarefa.Id,
                IdCaso = idCaso,
                Caso = WorkFlowBO.GetNomeDoCaso(idCaso, nomeCaso, nomeTabela, App.ConfiguracaoCaseboard.Conexao),
                Automatico = listaTarefasPorUsuario.Where(x => x.TarefaID == tarefa.Id).Select(x => x.Automatico).FirstOrDefault(),
                Prazo = (double)tarefa.PrazoTarefa,
                Periodo = tarefa.TipoPeriodo,
                PrazoNotificar = (double)tarefa.PrazoNotificacao,
                PeriodoNotificar = tarefa.PeriodoNotificacao,
                DocumentosTarefa = tarefa.DocumentosProduzidos,
                Tipo = TipoNode.Tarefa,
                TipoTarefa = tarefa.TipoTarefa,
                TipoEquipe = tarefa.TipoAtor,
                Status = StatusTarefa.EmEspera,
            };
        }

        /// <summary>
        /// Stores the TarefaCaso built by CriarTarefa, so that method must run first; then logs the
        /// creation and stores each document the task produces.
        /// </summary>
        internal static void CriarTarefaNoBanco(TarefaWorkFlow tarefa, int idCaso)
        {
            WorkFlowBO.InserirTarefaDoCaso(tarefa.TarefaCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);

            LogTarefa log = new LogTarefa();

            log.IdCaso = idCaso;
            log.IdTarefa = tarefa.Id;
            // The localized message takes the task name and the case name as its two parameters.
            log.Descricao = Lang.Label("A_tarefa_P0_foi_criada_em_P1", new object[] { tarefa.TarefaCaso.Nome, tarefa.TarefaCaso.Caso });
            log.Data = DateTime.Now;
            log.UsuarioID = App.UsuarioLogado.UsuarioID;

            WorkFlowBO.InserirRegistroLogDaTarefa(log, App.ConfiguracaoCaseboard.Conexao);

            if (tarefa.DocumentosProduzidos != null)
            {
                foreach (var documento in tarefa.DocumentosProduzidos)
                {
                    documento.IdTarefa = tarefa.Id;

                    // A folder equal to the localized root label stands for the root, which is
                    // stored as an empty folder.
                    if (documento.Diretorio == Lang.Label("Raiz"))
                    {
                        documento.Diretorio = "";
                    }

                    // Documents of a subflow task go under a folder named after the subflow model:
                    // Contratos becomes Compra\Contratos, and the root becomes just Compra.
                    if (tarefa.TarefaCaso.IdModeloSubfluxo != null)
                    {
                        string nomeSubfluxo = WorkFlowBO.GetModeloWorkFlowPorID((int)tarefa.TarefaCaso.IdModeloSubfluxo, App.ConfiguracaoCaseboard.Conexao).Nome;

                        documento.Diretorio = !String.IsNullOrEmpty(documento.Diretorio) ?  nomeSubfluxo + @"\" + documento.Diretorio : nomeSubfluxo;                        
                    }

                    WorkFlowBO.InserirDocumentoTarefaDoCaso(documento, idCaso, App.ConfiguracaoCaseboard.Conexao);
                }
            }            
        }

        /// <summary>
        /// Creates the root folder, then the model's folders beneath it. Top-level folders are
        /// those whose PastaPaiID is 0, the ID given to the root.
        /// </summary>
        private static void PopuparPastasDoCaso(string pastaRaiz, List<PastaEstrutura> pastas)
        {
            PastaEstrutura pastaPai = CarregarPastaRaiz(pastaRaiz);

            CriarPastasFilhas(pastaPai, pastas, pastaRaiz);
        }

        private static void CriarPastasFilhas(PastaEstrutura pastaPai, List<PastaEstrutura> pastasWorkflow, string path)
        {
            // Children are created in name order, and each is followed at once by its own subtree,
            // with the new folder's path passed down.
            foreach (PastaEstrutura pastaFilha in pastasWorkflow.Where(item => item.PastaPaiID == pastaPai.ID).OrderBy(item => item.Nome))
            {
                string newpath = CriarPastasFilhasNoWindows(pastaFilha, pastasWorkflow, path);

                CriarPastasFilhas(pastaFilha, pastasWorkflow, newpath);
            }
        }

        private static string CriarPastasFilhasNoWindows(PastaEstrutura pasta, List<PastaEstrutura> pastasWorkflow, string path)
        {
            path += @"\" + pasta.Nome;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Caminho is set on the model's own folder object, so once the tree is built the list
            // holds the full path of each folder.
            pasta.Caminho = path;
            return path;

        }

        private static PastaEstrutura CarregarPastaRaiz(string pastaRaiz)
        {
            // The root's name is the last path segment: Casos\Caso 12 gives Caso 12.
            string nomePastaRaiz = pastaRaiz.Split('\\').Last();
            var pastaPai = new PastaEstrutura();
            pastaPai.Nome = nomePastaRaiz;
            pastaPai.ID = 0;

            CriarPastaRaizNoWindows(pastaRaiz);
            
            return pastaPai;
        }
        
        private static void CriarPastaRaizNoWindows(string caminho)
        {
            if (!Directory.Exists(caminho))
            {
                Directory.CreateDirectory(caminho);
            }
        }

        /// <summary>
        /// Builds the gateway's TarefaCaso in memory with status EmEspera and UsuarioID 0; it gets
        /// no deadline fields.
        /// </summary>
        private static void CriarGateway(GatewayWorkFlow gatewayWorkFlow, int idCaso)
        {
            gatewayWorkFlow.TarefaCaso = new TarefaCaso
            {
                Nome = gatewayWorkFlow.Nome,
                Descricao = gatewayWorkFlow.Descricao,
                IdCaso = idCaso,
                IdTarefa = gatewayWorkFlow.ID,
                Tipo = TipoNode.Gateway,
                TipoGateway = gatewayWorkFlow.Tipo,
                Status = StatusTarefa.EmEspera,
                UsuarioID = 0
            };
        }

        internal static void CriarGatewayNoBanco(TarefaCaso tarefaCaso)
        {
            WorkFlowBO.InserirTarefaDoCaso(tarefaCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Builds the subflow node's TarefaCaso in memory. It is never automatic and always gets a
        /// deadline of 2 hours and a notice at 1 hour; no timing values are read from the model.
        /// </summary>
        private static void CriarSubfluxo(SubFluxoWorkFlow subFluxoWorkFlow, EntidadeModelo entidadeModelo, int idCaso)
        {
            var atributoPadrao = GestorHelper.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos
                                .FirstOrDefault(atr => atr.NomeNaInterface == "Nome");

            string nomeCaso = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard).Nome;
            string nomeTabela = entidadeModelo.NomeTabelaBanco;

            subFluxoWorkFlow.TarefaCaso = new TarefaCaso
            {
                Nome = subFluxoWorkFlow.Nome,
                Descricao = subFluxoWorkFlow.Descricao,
                Automatico = false,
                IdCaso = idCaso,
                Caso = WorkFlowBO.GetNomeDoCaso(idCaso, nomeCaso, nomeTabela, App.ConfiguracaoCaseboard.Conexao),
                IdTarefa = subFluxoWorkFlow.Id,
                Tipo = TipoNode.Subfluxo,
                DefinicaoSubfluxo = subFluxoWorkFlow.DefinicaoSubfluxo,
                Prazo = 2,
                Periodo = TipoPeriodo.Horas,
                PrazoNotificar = 1,
                PeriodoNotificar = TipoPeriodo.Horas,
                Status = StatusTarefa.EmEspera,
                TipoEquipe = subFluxoWorkFlow.TipoAtor
            };
        }

        internal static void CriarSubfluxoNoBanco(TarefaCaso tarefaCaso)
        {
            WorkFlowBO.InserirTarefaDoCaso(tarefaCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// With alterarNome, nomePasta is added as a folder under pastaRaiz, and everything is
        /// created below it. Each key of listaSubfluxos is used as a subflow model id; the values
        /// are not read here.
        /// </summary>
        internal static void CriarPastasDoCaso(ModeloWorkFlow modeloWorkFlow, string pastaRaiz, Dictionary<int, (int, SfDiagram)> listaSubfluxos, string nomePasta = null, bool alterarNome = false)
        {
            if (alterarNome)
            {
                pastaRaiz = pastaRaiz + @"\" + nomePasta; 
            }

            PopuparPastasDoCaso(pastaRaiz, modeloWorkFlow.PastasWorkFlow);

            foreach (var subfluxo in listaSubfluxos)
            {
                ModeloWorkFlow modeloWorkflowSubfluxo = WorkFlowBO.GetModeloWorkFlowPorID(subfluxo.Key, App.ConfiguracaoCaseboard.Conexao);
                modeloWorkflowSubfluxo = GestorHelper.GetByteArrayModelo(modeloWorkflowSubfluxo);

                // Each subflow folder is placed directly under the case root folder, as a sibling
                // of the other subflow folders.
                string pastaSubfluxo = pastaRaiz + @"\" + modeloWorkflowSubfluxo.Nome;

                PopuparPastasDoCaso(pastaSubfluxo, modeloWorkflowSubfluxo.PastasWorkFlow);
            }
        }

        /// <summary>
        /// Extension method that builds the next case name. The last {0...0} token in the model's
        /// PadroesCaso pattern is replaced by the stored sequence value plus one, formatted with
        /// the token's zeros, and then the date tokens are filled. The incremented value is not
        /// written back here.
        /// </summary>
        public static string GetNomePadronizado(this ModeloWorkFlow modeloWorkFlow)
        {
            string valorFormatado = string.Empty;
            var valorSequencia = 0;
            string chaveSequencia = modeloWorkFlow.Nome;

            JObject formatosDePadraoDeNomes = GestorHelper.GetParametrosPadraoDeNomesGestorDeCasos();
            JObject parametrosDaSequenciaNaoUtilizados = GestorHelper.GetParametrosSequenciaDoPadraoDeNomesGestorDeCasos();

            if (formatosDePadraoDeNomes["PadroesCaso"][modeloWorkFlow.Nome] != null)
            {
                valorFormatado += formatosDePadraoDeNomes["PadroesCaso"][chaveSequencia];
            }

            // A model with no stored sequence starts from 0, so its first name gets 1.
            if (parametrosDaSequenciaNaoUtilizados["SequenciasPadroes"][modeloWorkFlow.Padrao] != null)
            {
                valorSequencia = Convert.ToInt32(parametrosDaSequenciaNaoUtilizados["SequenciasPadroes"][modeloWorkFlow.Padrao]);
            }

            string chaveValorSequencia;

            int chaveValorSequenciaInicial;
            int chaveValorSequenciaFinal;

            // The pattern must contain a {0...0} token. Otherwise the start index is -1 and
            // Substring throws; the same happens when no pattern exists and valorFormatado is
            // empty.
            chaveValorSequenciaInicial = valorFormatado.LastIndexOf("{0");
            chaveValorSequenciaFinal = (valorFormatado.LastIndexOf("0}") + 2);

            chaveValorSequencia = valorFormatado.Substring(chaveValorSequenciaInicial, chaveValorSequenciaFinal - chaveValorSequenciaInicial);

            string chaveValorSequenciaTrim;

            chaveValorSequenciaTrim = chaveValorSequencia.Substring(1, chaveValorSequencia.Length - 1 - 1);

            // Example: pattern CASO-{000}/{yyyy} with stored value 41. The token is {000} and the
            // format is 000, so 42 formats as 042, giving CASO-042/{yyyy} before the year is
            // filled.
            return GetFormatoData(valorFormatado.Replace(chaveValorSequencia, Convert.ToDouble((valorSequencia + 1)).ToString(chaveValorSequenciaTrim)));
        }

        /// <summary>
        /// Fills the day, month and year tokens with today's numbers, without padding, so {dd}/{mm}
        /// on day 5 of month 3 gives 5/3. Each token spans from the last opening brace with its
        /// letter to the last matching closing pair, and every copy of that text is replaced.
        /// </summary>
        private static string GetFormatoData(string valorFormatado)
        {
            DateTime dataAtual = DateTime.Now;

            int chaveInicialDia;
            int chaveFinalDia;

            int chaveInicialMes;
            int chaveFinalMes;

            int chaveInicialAno;
            int chaveFinalAno;

            // Parsing Formato dia.

            chaveInicialDia = valorFormatado.LastIndexOf("{d");
            chaveFinalDia = (valorFormatado.LastIndexOf("d}") + 2);

            // The start index must be zero or more, so a date token at the very start of the
            // pattern is replaced too. The end check is always true, because LastIndexOf
            // returns at least -1 and adding 2 gives at least 1.
            if (chaveInicialDia >= 0 && chaveFinalDia > 0)
            {
                string chaveProcuraDia;

                chaveProcuraDia = valorFormatado.Substring(chaveInicialDia, chaveFinalDia - chaveInicialDia);

                valorFormatado = valorFormatado.Replace(chaveProcuraDia, dataAtual.Day.ToString());
            }

            // Parsing Formato mês.

            chaveInicialMes = valorFormatado.LastIndexOf("{m");
            // The month search runs on the string after the day has already been filled.
            chaveFinalMes = (valorFormatado.LastIndexOf("m}") + 2);

            if (chaveInicialMes >= 0 && chaveFinalMes > 0)
            {
                string chaveProcuraMes;

                chaveProcuraMes = valorFormatado.Substring(chaveInicialMes, chaveFinalMes - chaveInicialMes);

                valorFormatado = valorFormatado.Replace(chaveProcuraMes, dataAtual.Month.ToString());
            }

            // Parsing Formato ano.

            chaveInicialAno = valorFormatado.LastIndexOf("{y");
            chaveFinalAno = (valorFormatado.LastIndexOf("y}") + 2);

            if (chaveInicialAno >= 0 && chaveFinalAno > 0)
            {
                string chaveProcuraAno;

                chaveProcuraAno = valorFormatado.Substring(chaveInicialAno, chaveFinalAno - chaveInicialAno);

                // The full year is written whatever the token's width, so {yy} also gives the
                // whole year.
                valorFormatado = valorFormatado.Replace(chaveProcuraAno, dataAtual.Year.ToString());
            }

            return valorFormatado;
        }
    }
}
