/*
 * Turns a workflow model or a case's stored flow into a Syncfusion diagram and builds a case's
 * running copy from it. Encrypted model bytes are decrypted, parsed as JSON and loaded into an
 * SfDiagram. CriarItensDeSequenciaDoFluxo then visits each node: it stores the node's predecessor
 * and successor rows and prepares its TarefaCaso in memory, recursing into sub-flows whose ids are
 * shifted above those already used. CriarItensDeFluxoNoBanco inserts the prepared rows that are
 * still unsaved, and PrepararSequenciaDoFluxo walks the stored rows to push planned dates forward.
 * Every member reads the shared App.Modelo, App.UsuarioLogado and
 * App.ConfiguracaoCaseboard.Conexao, and the class holds no other state than its two fields.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.UTILS;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.SfSkinManager;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using static _solrezo.Caseboard.Entities.ModeloHelper;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Apart from the key constant and the list of locked field names, every value comes from App
    /// at call time. The application must have loaded its model, logged-in user and connection
    /// before any member runs.
    /// </summary>
    public static class GestorHelper
    {
        /// <summary>
        /// Key handed to Crypto4sec in every Cifrar and Decifrar call in this class. It covers
        /// model diagrams and both name-pattern parameter objects, so whatever one method here
        /// writes, another reads back with the same key.
        /// </summary>
        private const string ChaveCriptografiaWorkflow = "CHAVE_DE_CIFRAGEM";

        /// <summary>
        /// Looked up again in App.Modelo on every access and null when no default item has Provedor
        /// "Gestor de Caso". Most members below dereference it, or its "Caso" entity, without a
        /// null check, so they need the case manager item to be configured.
        /// </summary>
        public static ItemPadrao ItemPadrao
        {
            get
            {
                return App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            }
        }

        #region Métodos para diagramas

        /// <summary>
        /// Monta a estrutura do diagrama a partir das informações do modelo do caso recebido.
        /// </summary>
        /// <param name="modeloWorkFlow"></param>
        /// <param name="diagrama"></param>
        /// <returns></returns>
        public static SfDiagram MontarEstruturaDoModeloWorkFlow(ModeloWorkFlow modeloWorkFlow, SfDiagram diagrama = null)
        {
            // Diagrama holds an encrypted UTF-8 string. Decrypting it gives the JSON that is
            // handed, together with the model itself, to Serializador.DesserializarWorkFlow.
            JObject jsonModeloWordFlow = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(modeloWorkFlow.Diagrama), ChaveCriptografiaWorkflow));
            Serializador.DesserializarWorkFlow(modeloWorkFlow, jsonModeloWordFlow);

            // A diagram passed in by the caller is reused, otherwise a new one is created. In both
            // cases the collections are replaced below, so nothing from an earlier load survives.
            diagrama ??= new SfDiagram();
            // Declares the custom Key types so the diagram's loader can rebuild the task, gateway,
            // sub-flow and team objects attached to nodes and lanes.
            diagrama.KnownTypes = () => new List<Type>
            { typeof(EquipeWorkFlow),
              typeof(TarefaWorkFlow),
              typeof(GatewayWorkFlow),
              typeof(SubFluxoWorkFlow)};

            // New empty collections for Load to fill. Assigning them also drops the nodes, lanes,
            // connectors and groups of a reused diagram.
            diagrama.Nodes = new NodeCollection();
            diagrama.Swimlanes = new SwimlaneCollection();
            diagrama.Connectors = new ConnectorCollection();
            diagrama.Groups = new Syncfusion.UI.Xaml.Diagram.GroupCollection();

            using MemoryStream ms = new MemoryStream(modeloWorkFlow.Diagrama);
            // The stream is built from modeloWorkFlow.Diagrama only after DesserializarWorkFlow
            // has run. Load therefore sees whatever bytes that property holds at this point.
            diagrama.Load(ms);

            return diagrama;
        }

        /// <summary>
        /// Loads bytes that are already in the diagram's own saved format, with no decryption.
        /// Examples are the output of SerializarFluxoDoCaso and the stored sub-flow structures read
        /// by GetSubFluxosDoCaso.
        /// </summary>
        public static SfDiagram MontarEstruturaDoModeloWorkFlow(byte[] byteDiagrama, SfDiagram diagrama = null)
        {
            // Only a diagram created here gets a zero border. A diagram passed in keeps its own
            // border.
            diagrama ??= new SfDiagram()
            {
                BorderThickness = new Thickness(0)
            };

            diagrama.KnownTypes = () => new List<Type>
            { typeof(EquipeWorkFlow),
              typeof(TarefaWorkFlow),
              typeof(GatewayWorkFlow),
              typeof(SubFluxoWorkFlow)};

            diagrama.Nodes = new NodeCollection();
            diagrama.Swimlanes = new SwimlaneCollection();
            diagrama.Connectors = new ConnectorCollection();
            diagrama.Groups = new Syncfusion.UI.Xaml.Diagram.GroupCollection();

            using MemoryStream ms = new MemoryStream(byteDiagrama);
            diagrama.Load(ms);

            return diagrama;
        }

        public static SfDiagram MontarEstruturaBaseDoCaso(int idCaso)
        {
            // The record WorkFlowBO returns for the case goes through the decrypting overload, so
            // its Diagrama must be encrypted the same way as a model's.
            var modelo = WorkFlowBO.GetFluxoDoCaso(idCaso, App.ConfiguracaoCaseboard.Conexao);

            return MontarEstruturaDoModeloWorkFlow(modelo);
        }

        public static SfDiagram CarregarEstruturaDeSubfluxo(TarefaCaso subFluxo)
        {
            // Steps run in this order: load the case's copy, lock editing, reload and style each
            // node by status, then write the sub-flow's name on the first swimlane. Styling reads
            // TarefaCaso.IdCaso from every task, gateway and sub-flow node, so the stored diagram
            // must already carry a TarefaCaso on each of them.
            var modelo = WorkFlowBO.GetSubfluxoDoCaso(subFluxo.IdCaso, subFluxo.IdTarefa, App.ConfiguracaoCaseboard.Conexao);
            SfDiagram diagramaSubFluxo = MontarEstruturaDoModeloWorkFlow(modelo);

            InicializarDiagramaSomenteLeitura(diagramaSubFluxo);

            AplicarEstilosNaEstruturaDeDiagrama(diagramaSubFluxo);

            AlterarNomeDaSwimlane(subFluxo.Nome, diagramaSubFluxo);

            return diagramaSubFluxo;
        }

        /// <summary>
        /// Adds the tasks of the case's copy of a sub-flow, read with their status from the database,
        /// and the teams of its lanes to the given lists.
        /// </summary>
        public static void ResgatarTarefasDoSubfluxo(SubFluxoWorkFlow subFluxo, List<TarefaCaso> tarefas, List<EquipeWorkFlow> equipes)
        {
            // The case id comes from the sub-flow's own TarefaCaso, so that must be set before the
            // call.
            int idCaso = subFluxo.TarefaCaso.IdCaso;
            var estrutura = WorkFlowBO.GetSubfluxoDoCaso(idCaso, subFluxo.TarefaCaso.IdTarefa, App.ConfiguracaoCaseboard.Conexao);
            // A case with no stored copy of this sub-flow adds nothing to either list.
            if (estrutura == null) return;
            SfDiagram diagramaSubFluxo = MontarEstruturaDoModeloWorkFlow(estrutura);

            foreach (BpmnNodeViewModel node in diagramaSubFluxo.Nodes as NodeCollection)
            {
                // Each task is read again from the database by its diagram id and the case id, so
                // the list gets the stored status and dates. Tasks are not de-duplicated, so
                // calling this twice for the same sub-flow adds them twice.
                if (node.Key is TarefaWorkFlow tarefa)
                    tarefas.Add(WorkFlowBO.GetTarefaDoCaso(tarefa.Id, idCaso, App.ConfiguracaoCaseboard.Conexao));
            }
            foreach (SwimlaneViewModel swimlane in diagramaSubFluxo.Swimlanes as SwimlaneCollection)
            {
                foreach (LaneViewModel lane in swimlane.Lanes as System.Collections.IEnumerable)
                {
                    // Teams are de-duplicated by IdBanco against the whole list. Passing the same
                    // list for several sub-flows keeps one entry per team.
                    if (lane.Key is EquipeWorkFlow equipe && !equipes.Any(e => e.IdBanco == equipe.IdBanco))
                        equipes.Add(equipe);
                }
            }
        }

        #endregion

        #region Métodos para serviços

        public static ObservableCollection<CasoGestor> GetListaDeCasosAtivos()
        {
            // Returns null when the default item has no "Caso" entity, before any query runs.
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");

            if (entidadePadrao == null)
                return null;

            // Maps the interface names Nome, Data Hora Início, Data Hora Fim Previsto and Pasta do
            // Caso to the case table's column names for GetCasosAtivos. A default attribute listed
            // twice under one of these names would make Dictionary.Add throw.
            var dicionarioAtributos = new Dictionary<string, string>();

            foreach (var atributoPadrao in entidadePadrao.Atributos)
            {
                if (atributoPadrao.NomeNaInterface == "Nome"
         || atributoPadrao.NomeNaInterface == "Data Hora Início"
         || atributoPadrao.NomeNaInterface == "Data Hora Fim Previsto"
         || atributoPadrao.NomeNaInterface == "Pasta do Caso")
                {
                    dicionarioAtributos.Add(atributoPadrao.NomeNaInterface, atributoPadrao.NomeNoCaseboard);
                }
            }

            // Active cases are asked for the logged-in user only, using the case entity model that
            // GetEntidadeModeloGestorDeCasos resolves.
            var listaCasos = WorkFlowBO.GetCasosAtivos(GetEntidadeModeloGestorDeCasos(), dicionarioAtributos, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);

            foreach (var infoCaso in listaCasos)
            {
                // EnvolvimentoCasoHelper works on each case object before the list is wrapped, so
                // the returned items already carry whatever it sets. This costs one lookup per
                // case.
                EnvolvimentoCasoHelper.GetEntidadesAlvoEnvolvidos(infoCaso);
            }

            return new ObservableCollection<CasoGestor>(listaCasos);
        }

        /// <summary>
        /// Keeps only cases that are still open: Atrasado, EmDia, Vencendo or Pausado.
        /// </summary>
        public static ObservableCollection<CasosDataGrid> FiltrarCasosAtivos(ObservableCollection<CasosDataGrid> source)
        {
            // A new collection is returned and source is not changed; later changes to source are
            // not reflected here. Any StatusCaso value other than the four listed is dropped.
            return new ObservableCollection<CasosDataGrid>(source.Where(c => c.ConclusaoDoCaso == StatusCaso.Atrasado ||
                                                                             c.ConclusaoDoCaso == StatusCaso.EmDia ||
                                                                             c.ConclusaoDoCaso == StatusCaso.Vencendo ||
                                                                             c.ConclusaoDoCaso == StatusCaso.Pausado));
        }

        internal static ParametrosCheckin GetSegmentacaoDoCaso(int idCaso)
        {

            // Only Segmentacoes is set on the returned parameters. The single case id is wrapped
            // in a list because SegmentacaoBO takes a batch of entity ids.
            ParametrosCheckin parametros = new ParametrosCheckin();

            List<int> listaIdsEntidades = new List<int>()
            {
                idCaso
            };

            parametros.Segmentacoes = SegmentacaoBO.GetPermissoesEntidade(listaIdsEntidades, App.ConfiguracaoCaseboard.Conexao);

            return parametros;
        }

        #endregion

        #region Métodos para manipulação do caso

        public static void GerarNotificacao(TarefaCaso tarefaCaso, TipoNotificacao tipo, string notificacao, bool excluirUsuario = false)
        {
            // Users are the keys of the dictionary WorkFlowBO returns for the task, its case and
            // its team. Each key gets one notification row.
            var usuariosTarefas = WorkFlowBO.GetUsuariosDaTarefa(tarefaCaso.IdTarefa, tarefaCaso.IdCaso, tarefaCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);
            if (excluirUsuario)
            {
                // With excluirUsuario the logged-in user is left out, and every other user still
                // gets a row.
                var idsUsuariosNotificar = usuariosTarefas.Keys.Where(x => x != App.UsuarioLogado.UsuarioID);
                foreach (var idUsuario in idsUsuariosNotificar)
                {
                    // All rows of one call share text, type, case and task, but each reads
                    // DateTime.Now on its own, so their timestamps can differ slightly.
                    NotificacaoWorkFlow notificacaoWorkFlow = new NotificacaoWorkFlow()
                    {
                        IdCaso = tarefaCaso.IdCaso,
                        IdTarefa = tarefaCaso.IdTarefa,
                        Notificacao = notificacao,
                        Tipo = tipo,
                        UsuarioIDNotificado = idUsuario,
                        DataHora = DateTime.Now
                    };

                    WorkFlowBO.InserirNotificacaoDoUsuario(notificacaoWorkFlow, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            else
            {
                foreach (var idUsuario in usuariosTarefas.Keys)
                {
                    NotificacaoWorkFlow notificacaoWorkFlow = new NotificacaoWorkFlow()
                    {
                        IdCaso = tarefaCaso.IdCaso,
                        IdTarefa = tarefaCaso.IdTarefa,
                        Notificacao = notificacao,
                        Tipo = tipo,
                        UsuarioIDNotificado = idUsuario,
                        DataHora = DateTime.Now
                    };

                    WorkFlowBO.InserirNotificacaoDoUsuario(notificacaoWorkFlow, App.ConfiguracaoCaseboard.Conexao);
                }
            }
        }

        public static void GerarNotificacaoDoCaso(string notificacao, int idCaso)
        {
            // Every user WorkFlowBO links to the case gets one row. IdTarefa is set to 0 because
            // no task is involved.
            var idsUsuarios = WorkFlowBO.GetUsuariosDoCaso(idCaso, App.ConfiguracaoCaseboard.Conexao);
            foreach (var idUsuario in idsUsuarios)
            {
                NotificacaoWorkFlow notificacaoWorkFlow = new NotificacaoWorkFlow()
                {
                    IdCaso = idCaso,
                    IdTarefa = 0,
                    UsuarioIDNotificado = idUsuario,
                    Tipo = TipoNotificacao.Notificacao,
                    Notificacao = notificacao,
                    DataHora = DateTime.Now
                };

                WorkFlowBO.InserirNotificacaoDoUsuario(notificacaoWorkFlow, App.ConfiguracaoCaseboard.Conexao);
            }
        }

        internal static Dictionary<int, string> GetModelosDeFluxo(Dictionary<int, string> listaModelos)
        {
            // Filters the given id-to-name map in place and returns that same dictionary. A model
            // whose decrypted JSON has Tipo equal to 1 is removed. Models for which WorkFlowBO
            // returns no bytes stay in the map.
            var byteModelos = WorkFlowBO.GetByteArrayDosModelos(listaModelos.Keys.ToArray(), App.ConfiguracaoCaseboard.Conexao);
            foreach (var modelo in byteModelos)
            {
                JObject jsonModeloWordFlow = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(modelo.Value), ChaveCriptografiaWorkflow));
                // A missing Tipo token reaches Convert.ToInt32 as null and yields 0, so such a
                // model is kept.
                int tipo = Convert.ToInt32(jsonModeloWordFlow["Tipo"]);
                if (tipo == 1)
                    listaModelos.Remove(modelo.Key);
            }

            return listaModelos;
        }

        public static List<string> GetCamposDeConclusaoDoModelo(int idModelo)
        {
            // The model is decrypted before CamposFinais is read. DesabilitarCamposEdicaoDoCaso
            // compares these names with attribute column names to lock fields.
            var modeloSelecionado = WorkFlowBO.GetModeloWorkFlowPorID(idModelo, App.ConfiguracaoCaseboard.Conexao);
            modeloSelecionado = GetByteArrayModelo(modeloSelecionado);

            return modeloSelecionado.CamposFinais;
        }

        public static void GerarRegistroLogDaTarefa(string log, int idCaso, int idTarefa)
        {
            // Task log rows carry the full name looked up through RegistroServidorLicencaHelper.
            // Case log rows take NomeCompleto straight from App.UsuarioLogado.
            LogTarefa logTarefa = new LogTarefa()
            {
                IdCaso = idCaso,
                IdTarefa = idTarefa,
                UsuarioID = App.UsuarioLogado.UsuarioID,
                Descricao = log,
                Data = DateTime.Now,
                NomeUsuario = new RegistroServidorLicencaHelper().GetUsuario(App.UsuarioLogado.UsuarioID).NomeCompleto,
            };
            WorkFlowBO.InserirRegistroLogDaTarefa(logTarefa, App.ConfiguracaoCaseboard.Conexao);
        }

        public static void GerarRegistroLogCaso(string registroLog, int idCaso)
        {
            LogCaso logCaso = new LogCaso()
            {
                IdCaso = idCaso,
                Descricao = registroLog,
                NomeUsuario = App.UsuarioLogado.NomeCompleto,
                UsuarioID = App.UsuarioLogado.UsuarioID,
                Data = DateTime.Now,
            };

            WorkFlowBO.InserirRegistroLogDoCaso(logCaso, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Realiza o preenchimento das informações de seleção de usuários por tarefa
        /// </summary>
        /// <param name="node"></param>
        /// <param name="source"></param>
        /// <param name="listaTarefasPorUsuario"></param>
        /// <param name="nomeSubfluxo"></param>
        public static void CriarItensDeSelecaoDasTarefasParaUsuario(BpmnNodeViewModel node, List<TarefaUsuarios> source, List<TarefaUsuarios> listaTarefasPorUsuario, string nomeSubfluxo = "")
        {
            // Tasks go to source, which feeds the user selection dialog. Gateways and sub-flows go
            // straight to listaTarefasPorUsuario with their team leaders already chosen, so they
            // never appear in the dialog.
            if (node.Key is TarefaWorkFlow)
            {
                var tarefa = node.Key as TarefaWorkFlow;
                List<Integrante> listaIntegrantes = WorkFlowBO.GetListaDeIntegrantesDoAtor(tarefa.IdAtor, App.ConfiguracaoCaseboard.Conexao);
                List<TarefaUsuarios> tarefaPorUsuario = new List<TarefaUsuarios>();

                // Members with UsuarioId -1 are not offered. GravarTarefasPorUsuario treats that
                // id as a team entry and expands it into the team's leaders.
                foreach (var integrante in listaIntegrantes.Where(i => i.UsuarioId != -1))
                {
                    // Leaders get the blue users icon and other members the yellow one. EquipeID
                    // is the task's actor id, so the team is known when the choice is saved.
                    tarefaPorUsuario.Add(new TarefaUsuarios()
                    {
                        NomeTarefa = integrante.Nome,
                        UsuarioID = integrante.UsuarioId,
                        TarefaID = tarefa.Id,
                        EquipeID = tarefa.IdAtor,
                        Icone = integrante.Lider ? App.Current.Resources["Usuarios_Azul"] as ImageSource : App.Current.Resources["Usuarios_Amarelo"] as ImageSource
                    });
                }

                // The task row holds its members in Integrantes. With a sub-flow name the label
                // becomes, for example, "Revisar (Triagem)", so tasks from several sub-flows can
                // be told apart in the dialog.
                source.Add(new TarefaUsuarios()
                {
                    TarefaID = tarefa.Id,
                    NomeTarefa = string.IsNullOrEmpty(nomeSubfluxo) ? tarefa.Nome : $"{tarefa.Nome} ({nomeSubfluxo})",
                    Icone = Application.Current.Resources["Minhas_Tarefas_WorkFlow"] as ImageSource,
                    Integrantes = tarefaPorUsuario,
                });
            }
            else if (node.Key is GatewayWorkFlow)
            {
                var gateway = node.Key as GatewayWorkFlow;
                // Parallel gateways get no entry at all. Any other gateway is assigned to the
                // leaders of its responsible team, each marked Automatico and Selecionado.
                if (gateway.Tipo != TipoGateway.Paralelo)
                {
                    var gestoresDaEquipe = WorkFlowBO.GetLideresDaEquipe(gateway.Responsavel.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    List<TarefaUsuarios> tarefaPorUsuario = new List<TarefaUsuarios>();
                    foreach (var gestorDaEquipe in gestoresDaEquipe)
                    {
                        tarefaPorUsuario.Add(new TarefaUsuarios()
                        {
                            NomeTarefa = gestorDaEquipe.Nome,
                            Automatico = true,
                            Selecionado = true,
                            UsuarioID = gestorDaEquipe.UsuarioId,
                            TarefaID = gateway.ID,
                            EquipeID = gateway.Responsavel.IdBanco
                        });
                    }

                    listaTarefasPorUsuario.Add(new TarefaUsuarios()
                    {
                        TarefaID = gateway.ID,
                        NomeTarefa = string.IsNullOrEmpty(nomeSubfluxo) ? gateway.Nome : $"{gateway.Nome} ({nomeSubfluxo})",
                        Integrantes = tarefaPorUsuario,
                    });
                }
            }

            if (node.Key is SubFluxoWorkFlow)
            {
                var subfluxo = node.Key as SubFluxoWorkFlow;
                // Sub-flows are assigned the same way, to the leaders of the team in IdAtor,
                // preselected and automatic.
                var gestoresDaEquipe = WorkFlowBO.GetLideresDaEquipe(subfluxo.IdAtor, App.ConfiguracaoCaseboard.Conexao);
                List<TarefaUsuarios> tarefaPorUsuario = new List<TarefaUsuarios>();
                foreach (var gestorDaEquipe in gestoresDaEquipe)
                {
                    tarefaPorUsuario.Add(new TarefaUsuarios()
                    {
                        NomeTarefa = gestorDaEquipe.Nome,
                        Automatico = true,
                        Selecionado = true,
                        UsuarioID = gestorDaEquipe.UsuarioId,
                        TarefaID = subfluxo.Id,
                        EquipeID = subfluxo.IdAtor
                    });
                }

                listaTarefasPorUsuario.Add(new TarefaUsuarios()
                {
                    TarefaID = subfluxo.Id,
                    NomeTarefa = string.IsNullOrEmpty(nomeSubfluxo) ? subfluxo.Nome : $"{subfluxo.Nome} ({nomeSubfluxo})",
                    Integrantes = tarefaPorUsuario,
                });
            }
        }

        internal static bool VerificaSeExistemModelosNoBanco()
        {
            // Returns true only when at least one model exists and, once each model has been
            // decrypted, at least one has Tipo PorCaso. An empty table returns false without
            // decrypting anything.
            var modelos = WorkFlowBO.GetModelosWorkFlow(App.ConfiguracaoCaseboard.Conexao);
            if (modelos.Count.Equals(0))
            {
                return false;
            }
            else
            {
                foreach (var modelo in modelos)
                {
                    // The result is discarded. Only changes that DesserializarWorkFlow makes to
                    // the model object passed in reach the Tipo check below.
                    GetByteArrayModelo(modelo);
                }

                if (!modelos.Any(m => m.Tipo == TipoWorkflow.PorCaso))
                {
                    return false;
                }
            }

            return true;
        }

        public static ModeloWorkFlow GetModeloBaseDoCaso(int idCaso, EntidadeModelo entidadeModelo)
        {
            // Reads the case's value in the column mapped to the "Modelo" default attribute and
            // loads the workflow model with that id. The value comes back through GetNomeDoCaso as
            // text, so it must convert to an int, or Convert.ToInt32 throws.
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            var modeloCaso = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard);

            return WorkFlowBO.GetModeloWorkFlowPorID(
            Convert.ToInt32(WorkFlowBO.GetNomeDoCaso(idCaso,
                            modeloCaso.Nome,
                            entidadeModelo.NomeTabelaBanco,
                            App.ConfiguracaoCaseboard.Conexao))
            , App.ConfiguracaoCaseboard.Conexao);
        }

        internal static ModeloWorkFlow GetByteArrayModelo(ModeloWorkFlow modeloSelecionado)
        {
            // Passes the decrypted JSON and the model to Serializador.DesserializarWorkFlow. It
            // returns the same instance it was given, not a copy.
            JObject jsonWorkflow = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(modeloSelecionado.Diagrama), ChaveCriptografiaWorkflow));
            Serializador.DesserializarWorkFlow(modeloSelecionado, jsonWorkflow);
            return modeloSelecionado;
        }

        internal static void AtualizarSequenciaDeModelo(ModeloWorkFlow modeloSelecionado)
        {
            // Example: Sequencial 7 becomes 8 and is saved inside the model binary. If the model's
            // Padrao already has an entry under SequenciasPadroes, that entry becomes 8 too.
            modeloSelecionado.Sequencial += 1;
            // The model is serialized to JSON, encrypted with the workflow key and stored as UTF-8
            // bytes, the form the decrypting overload of MontarEstruturaDoModeloWorkFlow reads
            // back.
            var binarioFluxograma = Crypto4sec.Cifrar(Serializador.SerializarWorkFlow(modeloSelecionado).ToString(), ChaveCriptografiaWorkflow);
            WorkFlowBO.AlterarBinarioDoModelo(Encoding.UTF8.GetBytes(binarioFluxograma), modeloSelecionado.IdBanco, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
            var parametros = GetParametrosSequenciaDoPadraoDeNomesGestorDeCasos();

            // A pattern with no entry is not added here; only
            // AtualizarParametrosPadraoDeNomesParaCaso creates entries. The section itself always
            // exists, because the getter supplies an empty one.
            if (parametros["SequenciasPadroes"][modeloSelecionado.Padrao] != null)
            {
                parametros["SequenciasPadroes"][modeloSelecionado.Padrao] = modeloSelecionado.Sequencial;
            }

            GravarParametrosSequenciaNomesParaCaso(parametros);
        }

        #endregion

        #region Métodos para acesso do diagrama

        /// <summary>
        /// Fits the page to the first swimlane: its offsets become half its unit size and the page
        /// equals that size, with 30 added to the control's height. Example: a 1200 by 600 lane
        /// gets OffsetX 600, OffsetY 300, a single 1200 by 600 page and Height 630. A diagram with
        /// no swimlane makes FirstOrDefault return null, and the first line throws.
        /// </summary>
        public static void RedimensionarDiagrama(SfDiagram diagrama)
        {
            (diagrama.Swimlanes as SwimlaneCollection).FirstOrDefault().OffsetX = (diagrama.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitWidth / 2;
            (diagrama.Swimlanes as SwimlaneCollection).FirstOrDefault().OffsetY = (diagrama.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitHeight / 2;

            diagrama.PageSettings.MultiplePage = false;
            diagrama.PageSettings.PageHeight = (diagrama.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitHeight;
            diagrama.PageSettings.PageWidth = (diagrama.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitWidth;
            diagrama.Height = (diagrama.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitHeight + 30;
        }

        /// <summary>
        /// Turns one node into case data. It stores the node's predecessor and successor rows and
        /// prepares its TarefaCaso in memory; a sub-flow with a model is expanded recursively.
        /// idsEntrada and idsSaida are non-null only while a sub-flow is being expanded, and they
        /// hold the outer nodes around it. Start and end events inside the sub-flow link to those
        /// outer nodes instead of 0. Returns the id of the node that links to the outer exit, or 0.
        /// </summary>
        public static int CriarItensDeSequenciaDoFluxo(BpmnNodeViewModel node, int casoID, EntidadeModelo entidadeModelo, List<TarefaUsuarios> listaTarefasPorUsuario, List<int> idsPercorridos, List<int> idsEntrada = null, List<int> idsSaida = null, Dictionary<int, (int, SfDiagram)> listaSubFluxos = null, int idModeloSubFluxo = 0)
        {
            int idTarefaSubfluxo = 0;
            // Passed to CriarTarefa, which marks a new task EmDia only when it is also automatic.
            bool iniciarTarefa = false;
            if (node.Key is TarefaWorkFlow)
            {
                var tarefa = node.Key as TarefaWorkFlow;
                
                var sequenciaTarefa = new List<ItemSequencia>();

                // Each in-neighbour gives one row with IdAnterior set to that neighbour's diagram
                // id.
                foreach (var antecessor in (node.Info as INodeInfo).InNeighbors)
                {
                    var noAnterior = (BpmnNodeViewModel)antecessor;
                    if (noAnterior.Key is TarefaWorkFlow)
                    {
                        sequenciaTarefa.Add(new ItemSequencia()
                        {
                            IdItem = tarefa.Id,
                            IdAnterior = (noAnterior.Key as TarefaWorkFlow).Id
                        });
                    }
                    else if (noAnterior.Key is GatewayWorkFlow)
                    {
                        sequenciaTarefa.Add(new ItemSequencia()
                        {
                            IdItem = tarefa.Id,
                            IdAnterior = (noAnterior.Key as GatewayWorkFlow).ID
                        });
                    }
                    else if (noAnterior.Key is SubFluxoWorkFlow)
                    {
                        sequenciaTarefa.Add(new ItemSequencia()
                        {
                            IdItem = tarefa.Id,
                            IdAnterior = (noAnterior.Key as SubFluxoWorkFlow).Id
                        });
                    }
                    else if (noAnterior.Type == BpmnShapeType.Event)
                    {
                        // In the top flow a start event becomes IdAnterior 0. Inside a sub-flow it
                        // becomes the first outer predecessor. Example: a sub-flow entered from
                        // task 4 links its first node, renumbered to 12, back to 4 instead of 0.
                        var idAnteriorTarefa = idsEntrada == null ? 0 : idsEntrada.Count > 0 ? idsEntrada.First() : 0;

                        sequenciaTarefa.Add(new ItemSequencia()
                        {
                            IdItem = tarefa.Id,
                            IdAnterior = idAnteriorTarefa
                        });

                        // Inside a sub-flow the outer predecessor also gets a forward row to this
                        // node, so following IdPosterior from it leads into the sub-flow. With an
                        // empty idsEntrada this row has IdItem 0.
                        if (idsEntrada != null)
                        {
                            sequenciaTarefa.Add(new ItemSequencia()
                            {
                                IdItem = idAnteriorTarefa,
                                IdPosterior = tarefa.Id,
                            });
                            // A task starts on creation only when its outer predecessor already
                            // exists in the database for this case.
                            if (WorkFlowBO.VerificaSeTarefaExisteNoBanco(idAnteriorTarefa, casoID, App.ConfiguracaoCaseboard.Conexao))
                            {
                                iniciarTarefa = true;
                            }
                        }
                    }

                    // The node's own id is recorded once, however many neighbours it has.
                    // PrepararSequenciasNoSubfluxo takes the largest recorded id when it numbers
                    // the next sub-flow.
                    if (!idsPercorridos.Contains(tarefa.Id))
                        idsPercorridos.Add(tarefa.Id);
                }

                foreach (var sucessor in (node.Info as INodeInfo).OutNeighbors)
                {
                    var noPosterior = (BpmnNodeViewModel)sucessor;
                    if (noPosterior.Key is TarefaWorkFlow)
                    {
                        sequenciaTarefa.Add(new ItemSequencia()
                        {
                            IdItem = tarefa.Id,
                            IdPosterior = (noPosterior.Key as TarefaWorkFlow).Id
                        });
                    }
                    else if (noPosterior.Key is GatewayWorkFlow)
                    {
                        sequenciaTarefa.Add(new ItemSequencia()
                        {
                            IdItem = tarefa.Id,
                            IdPosterior = (noPosterior.Key as GatewayWorkFlow).ID
                        });
                    }
                    else if (noPosterior.Key is SubFluxoWorkFlow)
                    {
                        sequenciaTarefa.Add(new ItemSequencia()
                        {
                            IdItem = tarefa.Id,
                            IdPosterior = (noPosterior.Key as SubFluxoWorkFlow).Id
                        });
                    }
                    else if (noPosterior.Type == BpmnShapeType.Event)
                    {
                        // An end event becomes IdPosterior 0 at top level, or the first outer
                        // successor inside a sub-flow.
                        var idPosteriorTarefa = idsSaida == null ? 0 : idsSaida.Count > 0 ? idsSaida.First() : 0;

                        sequenciaTarefa.Add(new ItemSequencia()
                        {
                            IdItem = tarefa.Id,
                            IdPosterior = idPosteriorTarefa
                        });

                        // Only when there is at least one outer successor does the task get the
                        // back row from that successor and become the returned id.
                        if (idsSaida != null && idsSaida.Count > 0)
                        {
                            idTarefaSubfluxo = tarefa.Id;
                            sequenciaTarefa.Add(new ItemSequencia()
                            {
                                IdItem = idPosteriorTarefa,
                                IdAnterior = tarefa.Id,
                            });
                        }
                    }

                    if (!idsPercorridos.Contains(tarefa.Id))
                        idsPercorridos.Add(tarefa.Id);
                }

                // Rows are stored before the node itself is inserted. They refer to diagram ids,
                // not to IdBanco.
                foreach (var item in sequenciaTarefa)
                {
                    WorkFlowBO.InserirSequenciaDaTarefa(item, casoID, App.ConfiguracaoCaseboard.Conexao);
                }

                // Prepares the TarefaCaso only in memory. CriarItensDeFluxoNoBanco later inserts
                // every node still at IdBanco 0.
                CriarTarefa(tarefa, casoID, entidadeModelo, listaTarefasPorUsuario, iniciarTarefa, idModeloSubFluxo);
            }
            else if (node.Key is GatewayWorkFlow)
            {
                var gateway = node.Key as GatewayWorkFlow;
                CriarGateway(gateway, casoID);

                // The gateway's TarefaCaso is prepared before its rows are collected. Its rows
                // follow the same pattern as a task's.
                var sequenciaGateway = new List<ItemSequencia>();

                foreach (var antecessor in (node.Info as INodeInfo).InNeighbors)
                {
                    var noAnterior = (BpmnNodeViewModel)antecessor;
                    if (noAnterior.Key is TarefaWorkFlow)
                    {
                        sequenciaGateway.Add(new ItemSequencia()
                        {
                            IdItem = gateway.ID,
                            IdAnterior = (noAnterior.Key as TarefaWorkFlow).Id
                        });
                    }
                    else if (noAnterior.Key is GatewayWorkFlow)
                    {
                        sequenciaGateway.Add(new ItemSequencia()
                        {
                            IdItem = gateway.ID,
                            IdAnterior = (noAnterior.Key as GatewayWorkFlow).ID
                        });
                    }
                    else if (noAnterior.Key is SubFluxoWorkFlow)
                    {
                        sequenciaGateway.Add(new ItemSequencia()
                        {
                            IdItem = gateway.ID,
                            IdAnterior = (noAnterior.Key as SubFluxoWorkFlow).Id
                        });
                    }
                    else if (noAnterior.Type == BpmnShapeType.Event)
                    {
                        // As in the task branch, an empty idsEntrada (a sub-flow right after the
                        // case's start event) falls back to 0, the case's entry marker.
                        int idAnteriorTarefa = idsEntrada == null ? 0 : idsEntrada.Count > 0 ? idsEntrada.First() : 0;
                        sequenciaGateway.Add(new ItemSequencia()
                        {
                            IdItem = gateway.ID,
                            IdAnterior = idAnteriorTarefa
                        });

                        if (idsEntrada != null)
                        {
                            sequenciaGateway.Add(new ItemSequencia()
                            {
                                IdItem = idAnteriorTarefa,
                                IdPosterior = gateway.ID,
                            });
                            if (WorkFlowBO.VerificaSeTarefaExisteNoBanco(idAnteriorTarefa, casoID, App.ConfiguracaoCaseboard.Conexao))
                            {
                                iniciarTarefa = true;
                            }
                        }
                    }
                    if (!idsPercorridos.Contains(gateway.ID))
                        idsPercorridos.Add(gateway.ID);


                }

                foreach (var sucessor in (node.Info as INodeInfo).OutNeighbors)
                {
                    var noPosterior = (BpmnNodeViewModel)sucessor;
                    if (noPosterior.Key is TarefaWorkFlow)
                    {
                        sequenciaGateway.Add(new ItemSequencia()
                        {
                            IdItem = gateway.ID,
                            IdPosterior = (noPosterior.Key as TarefaWorkFlow).Id
                        });
                    }
                    else if (noPosterior.Key is GatewayWorkFlow)
                    {
                        sequenciaGateway.Add(new ItemSequencia()
                        {
                            IdItem = gateway.ID,
                            IdPosterior = (noPosterior.Key as GatewayWorkFlow).ID
                        });
                    }
                    else if (noPosterior.Key is SubFluxoWorkFlow)
                    {
                        sequenciaGateway.Add(new ItemSequencia()
                        {
                            IdItem = gateway.ID,
                            IdPosterior = (noPosterior.Key as SubFluxoWorkFlow).Id
                        });
                    }
                    else if (noPosterior.Type == BpmnShapeType.Event)
                    {
                        // An empty idsSaida (a sub-flow right before the end event) falls back to
                        // 0, the end-of-case marker.
                        int idPosteriorTarefa = idsSaida == null ? 0 : idsSaida.Count > 0 ? idsSaida.First() : 0;
                        sequenciaGateway.Add(new ItemSequencia()
                        {
                            IdItem = gateway.ID,
                            IdPosterior = idPosteriorTarefa
                        });

                        // This runs whenever idsSaida is non-null. With an empty list the gateway
                        // still becomes the returned id, and a back row with IdItem 0 is stored.
                        if (idsSaida != null)
                        {
                            idTarefaSubfluxo = gateway.ID;
                            sequenciaGateway.Add(new ItemSequencia()
                            {
                                IdItem = idPosteriorTarefa,
                                IdAnterior = gateway.ID,
                            });
                        }

                    }

                    if (!idsPercorridos.Contains(gateway.ID))
                        idsPercorridos.Add(gateway.ID);
                }

                foreach (var item in sequenciaGateway)
                {
                    WorkFlowBO.InserirSequenciaDaTarefa(item, casoID, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            else if (node.Key is SubFluxoWorkFlow)
            {
                var subfluxo = node.Key as SubFluxoWorkFlow;
                // The sub-flow's TarefaCaso is prepared first because the next line reads its
                // IdModeloSubfluxo.
                CriarSubfluxo(subfluxo, casoID, entidadeModelo);

                var sequenciaSubfluxo = new List<ItemSequencia>();

                // A model id stored on the case task overwrites the one from the diagram, so the
                // expansion below follows the case's choice.
                if (subfluxo.TarefaCaso.IdModeloSubfluxo.HasValue)
                    subfluxo.IdModelo = subfluxo.TarefaCaso.IdModeloSubfluxo;

                foreach (var antecessor in (node.Info as INodeInfo).InNeighbors)
                {
                    var noAnterior = (BpmnNodeViewModel)antecessor;
                    if (noAnterior.Key is TarefaWorkFlow)
                    {
                        sequenciaSubfluxo.Add(new ItemSequencia()
                        {
                            IdItem = subfluxo.Id,
                            IdAnterior = (noAnterior.Key as TarefaWorkFlow).Id
                        });
                    }
                    else if (noAnterior.Key is GatewayWorkFlow)
                    {
                        sequenciaSubfluxo.Add(new ItemSequencia()
                        {
                            IdItem = subfluxo.Id,
                            IdAnterior = (noAnterior.Key as GatewayWorkFlow).ID
                        });
                    }
                    else if (noAnterior.Type == BpmnShapeType.Event)
                    {
                        int idAnteriorTarefa = idsEntrada == null ? 0 : idsEntrada.Count > 0 ? idsEntrada.First() : 0;
                        sequenciaSubfluxo.Add(new ItemSequencia()
                        {
                            IdItem = subfluxo.Id,
                            IdAnterior = idAnteriorTarefa
                        });

                        if (idsEntrada != null)
                        {
                            sequenciaSubfluxo.Add(new ItemSequencia()
                            {
                                IdItem = idAnteriorTarefa,
                                IdPosterior = subfluxo.Id,
                            });
                            if (WorkFlowBO.VerificaSeTarefaExisteNoBanco(idAnteriorTarefa, casoID, App.ConfiguracaoCaseboard.Conexao))
                            {
                                iniciarTarefa = true;
                            }
                        }
                    }
                    if (!idsPercorridos.Contains(subfluxo.Id))
                        idsPercorridos.Add(subfluxo.Id);
                }

                foreach (var sucessor in (node.Info as INodeInfo).OutNeighbors)
                {
                    var noPosterior = (BpmnNodeViewModel)sucessor;
                    if (noPosterior.Key is TarefaWorkFlow)
                    {
                        sequenciaSubfluxo.Add(new ItemSequencia()
                        {
                            IdItem = subfluxo.Id,
                            IdPosterior = (noPosterior.Key as TarefaWorkFlow).Id
                        });
                    }
                    else if (noPosterior.Key is GatewayWorkFlow)
                    {
                        sequenciaSubfluxo.Add(new ItemSequencia()
                        {
                            IdItem = subfluxo.Id,
                            IdPosterior = (noPosterior.Key as GatewayWorkFlow).ID
                        });
                    }
                    else if (noPosterior.Type == BpmnShapeType.Event)
                    {
                        int idPosteriorTarefa = idsSaida == null ? 0 : idsSaida.Count > 0 ? idsSaida.First() : 0;
                        sequenciaSubfluxo.Add(new ItemSequencia()
                        {
                            IdItem = subfluxo.Id,
                            IdPosterior = idPosteriorTarefa
                        });

                        // As with gateways, any non-null idsSaida makes this sub-flow the returned
                        // id, even when the list is empty.
                        if (idsSaida != null)
                        {
                            idTarefaSubfluxo = subfluxo.Id;
                            sequenciaSubfluxo.Add(new ItemSequencia()
                            {
                                IdItem = idPosteriorTarefa,
                                IdAnterior = subfluxo.Id,
                            });
                        }
                    }

                    if (!idsPercorridos.Contains(subfluxo.Id))
                        idsPercorridos.Add(subfluxo.Id);
                }

                foreach (var item in sequenciaSubfluxo)
                {
                    WorkFlowBO.InserirSequenciaDaTarefa(item, casoID, App.ConfiguracaoCaseboard.Conexao);
                }

                // Only a sub-flow with a model is expanded. Its neighbours become the entry and
                // exit ids, replacing the lists this call received, and its nodes are then
                // processed recursively.
                if (subfluxo.IdModelo.HasValue)
                {
                    idsEntrada = new List<int>();
                    idsSaida = new List<int>();
                    ResgatarIdsDeEntradaESaidaDoSubfluxo(node, idsEntrada, idsSaida);

                    SfDiagram diagramaSubFluxo = null;

                    // listaSubFluxos caches diagrams by model id. On a miss, the case's copy of
                    // the sub-flow is loaded, which also applies the read-only settings and status
                    // styles to it.
                    if (listaSubFluxos == null || !listaSubFluxos.ContainsKey(subfluxo.IdModelo.Value))
                    {
                        diagramaSubFluxo = CarregarEstruturaDeSubfluxo(subfluxo.TarefaCaso);
                    }
                    else
                    {
                        diagramaSubFluxo = listaSubFluxos[subfluxo.IdModelo.Value].Item2;
                    }
                    // Nested calls go through an overload that passes listaSubFluxos as null, so
                    // sub-flows further down are always loaded from the database.
                    PrepararSequenciasNoSubfluxo(diagramaSubFluxo, idsEntrada, idsSaida, idsPercorridos, casoID, entidadeModelo, listaTarefasPorUsuario, subfluxo.IdModelo);
                }
            }

            return idTarefaSubfluxo;
        }

        public static void PrepararSequenciaDoFluxo(SfDiagram diagrama, int casoID, ref DateTime dataFimPrevistoCaso)
        {
            // Recomputes planned start and end dates along the stored rows, starting from the task
            // named in the first row with IdAnterior 0, and writes the resulting case end into
            // dataFimPrevistoCaso. Only task nodes are searched for that first item, so the flow
            // must begin with a task and at least one row with IdAnterior 0 must exist; otherwise
            // tarefaWorkFlow is null and the next line throws.
            var sequencias = WorkFlowBO.GetSequenciaDoCaso(casoID, App.ConfiguracaoCaseboard.Conexao);

            var tarefaWorkFlow = (diagrama.Nodes as NodeCollection).Where(x => x.Key is TarefaWorkFlow).ToList().FirstOrDefault(x => (x.Key as TarefaWorkFlow).Id == sequencias.Where(y => y.IdAnterior == 0).FirstOrDefault().IdItem)?.Key as TarefaWorkFlow;

            // The first task keeps its own dates. Its DataFimPrevisto becomes the start of
            // whatever follows it.
            var sequenciasIniciais = sequencias.Where(x => x.IdItem == tarefaWorkFlow.Id);
            // The first task is marked visited so that a loop back to it stops there.
            List<int> idsPercorridos = new List<int>
            {
                tarefaWorkFlow.Id
            };
            foreach (var sequencia in sequenciasIniciais.Where(x => x.IdPosterior.HasValue))
            {
                // Every forward row of the first task starts a branch. All branches share
                // idsPercorridos, so a node reached from two branches takes its dates from
                // whichever branch reaches it first.
                IrParaOProximoNaSequencia(diagrama, sequencia, tarefaWorkFlow.TarefaCaso.DataFimPrevisto, ref dataFimPrevistoCaso, sequencias, idsPercorridos);
            }
        }

        private static void IrParaOProximoNaSequencia(SfDiagram diagrama, ItemSequencia itemProximo, DateTime? dataFimPrevisto, ref DateTime dataFimPrevistoCaso, List<ItemSequencia> sequencias, List<int> idsPercorridos, bool anteriorGatewayRestritivo = false, bool alterarDataFinalCaso = true)
        {
            // Depth-first walk over IdPosterior links. Each node reached starts at
            // dataFimPrevisto, the end of the node before it, and passes its own end on.
            // dataFimPrevistoCaso is overwritten at every node, so it ends holding the value of
            // the last node the walk reaches.
            IEnumerable<ItemSequencia> proximosItens = null;
            DateTime dataFimTarefaAnterior = new DateTime();

            // IdPosterior 0 is the end event, and the incoming date becomes the case end. The loop
            // below skips such rows, so this branch only runs for a row passed in directly, such
            // as a first task linked straight to the end.
            if (itemProximo.IdPosterior == 0)
            {
                dataFimPrevistoCaso = dataFimPrevisto.Value;
                alterarDataFinalCaso = false;
                return;
            }
            if (VerificaSeProximoItemEhTarefa(diagrama, itemProximo.IdPosterior))
            {
                var tarefaWorkflow = (diagrama.Nodes as NodeCollection).Where(x => x.Key is TarefaWorkFlow).ToList().FirstOrDefault(t => (t.Key as TarefaWorkFlow).Id == itemProximo.IdPosterior).Key as TarefaWorkFlow;

                // A task already running (EmDia) gets now as its start instead of the propagated
                // date.
                tarefaWorkflow.TarefaCaso.DataInicio = dataFimPrevisto;

                if (tarefaWorkflow.TarefaCaso.Status == StatusTarefa.EmDia)
                {
                    tarefaWorkflow.TarefaCaso.DataInicio = DateTime.Now;
                }

                proximosItens = sequencias.Where(x => x.IdItem == tarefaWorkflow.TarefaCaso.IdTarefa);
                idsPercorridos.Add(tarefaWorkflow.TarefaCaso.IdTarefa);
                // The next node starts when this task is planned to end. .Value throws if the task
                // has no DataFimPrevisto.
                dataFimTarefaAnterior = tarefaWorkflow.TarefaCaso.DataFimPrevisto.Value;
                dataFimPrevistoCaso = dataFimTarefaAnterior;

                // Only nodes already stored (IdBanco not 0) get their new dates written. The
                // others keep them only in memory.
                if (tarefaWorkflow.TarefaCaso.IdBanco != 0)
                    WorkFlowBO.AlterarDatasDaTarefa(tarefaWorkflow.TarefaCaso, App.ConfiguracaoCaseboard.Conexao);
            }
            else if (VerificaSeProximoItemEhSubfluxo(diagrama, itemProximo.IdPosterior))
            {
                var subFluxoWorkflow = (diagrama.Nodes as NodeCollection).Where(x => x.Key is SubFluxoWorkFlow).ToList().FirstOrDefault(t => (t.Key as SubFluxoWorkFlow).Id == itemProximo.IdPosterior).Key as SubFluxoWorkFlow;

                subFluxoWorkflow.TarefaCaso.DataInicio = dataFimPrevisto;

                // Successor rows are found by TarefaCaso.IdTarefa, which CriarSubfluxo sets to the
                // diagram id.
                proximosItens = sequencias.Where(x => x.IdItem == subFluxoWorkflow.TarefaCaso.IdTarefa);

                dataFimTarefaAnterior = subFluxoWorkflow.TarefaCaso.DataFimPrevisto.Value;
                dataFimPrevistoCaso = dataFimTarefaAnterior;

                if (subFluxoWorkflow.TarefaCaso.IdBanco != 0)
                    WorkFlowBO.AlterarDatasDaTarefa(subFluxoWorkflow.TarefaCaso, App.ConfiguracaoCaseboard.Conexao);
            }
            else
            {
                // Anything that is neither a task nor a sub-flow is looked up as a gateway. An id
                // that matches no node leaves FirstOrDefault null, and .Key throws, so every
                // IdPosterior must name a node of this diagram.
                var gatewayWorkFlow = (diagrama.Nodes as NodeCollection).Where(x => x.Key is GatewayWorkFlow).ToList().FirstOrDefault(t => (t.Key as GatewayWorkFlow).ID == itemProximo.IdPosterior).Key as GatewayWorkFlow;

                gatewayWorkFlow.TarefaCaso.DataInicio = dataFimPrevisto;

                proximosItens = sequencias.Where(x => x.IdItem == gatewayWorkFlow.ID);

                // Parallel and inclusive gateways set the flag and other types clear it. The value
                // is passed down to every node reached from this one.
                if (gatewayWorkFlow.Tipo == TipoGateway.Paralelo || gatewayWorkFlow.Tipo == TipoGateway.Inclusivo)
                {
                    anteriorGatewayRestritivo = true;
                }
                else
                {
                    anteriorGatewayRestritivo = false;
                }

                idsPercorridos.Add(gatewayWorkFlow.ID);
                // A gateway adds no duration. Example: a task ending at 10:00 followed by a
                // gateway makes the gateway's successors start at 10:00 as well.
                dataFimTarefaAnterior = dataFimPrevisto.Value;
                dataFimPrevistoCaso = dataFimTarefaAnterior;

                if (gatewayWorkFlow.TarefaCaso.IdBanco != 0)
                    WorkFlowBO.AlterarDatasDaTarefa(gatewayWorkFlow.TarefaCaso, App.ConfiguracaoCaseboard.Conexao);
            }

            foreach (var subItem in proximosItens.Where(x => x.IdPosterior.HasValue))
            {
                // Nodes already visited are not entered again. Rows pointing at 0 are skipped too,
                // so from inside the loop the end event never ends the walk.
                if (idsPercorridos.Contains(subItem.IdPosterior.Value))
                    continue;
                else if (subItem.IdPosterior == 0)
                    continue;

                IrParaOProximoNaSequencia(diagrama, subItem, (DateTime?)dataFimTarefaAnterior, ref dataFimPrevistoCaso, sequencias, idsPercorridos, anteriorGatewayRestritivo, alterarDataFinalCaso);
            }
        }

        public static void PrepararSequenciasNoSubfluxo(SubFluxoWorkFlow subFluxo,
                                                        List<int> idsEntrada,
                                                        List<int> idsSaida,
                                                        List<int> idsPercorridos,
                                                        int casoID,
                                                        EntidadeModelo entidadeModelo,
                                                        List<TarefaUsuarios> listaTarefasPorUsuario)
        {
            // Expands a sub-flow from its model rather than from the case's copy. The model is
            // loaded by IdModelo, its node ids are shifted above every id used so far, and each
            // node goes through CriarItensDeSequenciaDoFluxo with the model's IdBanco recorded on
            // the tasks created.
            var modelo = WorkFlowBO.GetModeloWorkFlowPorID(Convert.ToInt32(subFluxo.IdModelo), App.ConfiguracaoCaseboard.Conexao);
            var diagramaSubFluxo = MontarEstruturaDoModeloWorkFlow(modelo);

            // Ids start two above the largest visited id, because maxId is the maximum plus 1 and
            // ReordenarTarefasDoFluxo starts at its argument plus 1. Example: a largest visited id
            // of 10 gives 11 here and 12, 13 and so on for the sub-flow's nodes. Max throws on an
            // empty list, so at least one id must already have been visited.
            var maxId = idsPercorridos.Max() + 1;
            ReordenarTarefasDoFluxo(diagramaSubFluxo, maxId);

            foreach (BpmnNodeViewModel node in diagramaSubFluxo.Nodes as NodeCollection)
            {
                CriarItensDeSequenciaDoFluxo(node, casoID, entidadeModelo, listaTarefasPorUsuario, idsPercorridos, idsEntrada, idsSaida, null, modelo.IdBanco);
            }
        }

        public static void PrepararSequenciasNoSubfluxo(SfDiagram diagramaSubFluxo,
                                                        List<int> idsEntrada,
                                                        List<int> idsSaida,
                                                        List<int> idsPercorridos,
                                                        int casoID,
                                                        EntidadeModelo entidadeModelo,
                                                        List<TarefaUsuarios> listaTarefasPorUsuario,
                                                        int? idModelo)
        {
            // Same expansion for a diagram that is already loaded, with no renumbering. idModelo
            // must have a value, since .Value is read for every node.
            foreach (BpmnNodeViewModel node in diagramaSubFluxo.Nodes as NodeCollection)
            {
                CriarItensDeSequenciaDoFluxo(node, casoID, entidadeModelo, listaTarefasPorUsuario, idsPercorridos, idsEntrada, idsSaida, null, idModelo.Value);
            }
        }

        private static bool VerificaSeProximoItemEhTarefa(SfDiagram diagrama, int? idPosterior)
        {
            // True when any task node has this id. A null id matches no node.
            if ((diagrama.Nodes as NodeCollection).Where(x => x.Key is TarefaWorkFlow).Select(x => (x.Key as TarefaWorkFlow).Id == idPosterior).Count(y => y == true) > 0)
            {
                return true;
            }
            return false;
        }

        private static bool VerificaSeProximoItemEhSubfluxo(SfDiagram diagrama, int? idPosterior)
        {
            // Same test for sub-flow nodes. Gateways are neither, so IrParaOProximoNaSequencia
            // treats them as its fallback case.
            if ((diagrama.Nodes as NodeCollection).Where(x => x.Key is SubFluxoWorkFlow).Select(x => (x.Key as SubFluxoWorkFlow).Id == idPosterior).Count(y => y == true) > 0)
            {
                return true;
            }
            return false;
        }

        public static void RealizarValidacoesParaSubFluxo(IEnumerable<ItemSequencia> sequenciaTarefa, int idCaso)
        {
            // Given a task's sequence rows, closes the first predecessor that the database reports
            // as a sub-flow, once every other predecessor reports done. Without such a predecessor
            // nothing happens.
            var (temSubFluxo, idTarefa) = VerificaSeExisteSubfluxoAntesDeTarefa(sequenciaTarefa, idCaso);
            if (!temSubFluxo)
                return;

            var tarefaDoCaso = WorkFlowBO.GetTarefaDoCaso(idTarefa, idCaso, App.ConfiguracaoCaseboard.Conexao);

            // A sub-flow still waiting (EmEspera or EmEsperaGateway) is left untouched.
            if (tarefaDoCaso.Status == StatusTarefa.EmEspera || tarefaDoCaso.Status == StatusTarefa.EmEsperaGateway)
                return;

            List<bool> statusTarefa = new List<bool>();
            // The sub-flow itself is excluded. When it has no other predecessors the list stays
            // empty and the sub-flow is closed.
            foreach (var item in sequenciaTarefa.Where(x => x.IdAnterior.HasValue && x.IdAnterior.Value != idTarefa))
            {
                statusTarefa.Add(WorkFlowBO.GetStatusDaTarefa(item.IdAnterior.Value, idCaso, App.ConfiguracaoCaseboard.Conexao));
            }

            if (statusTarefa.Any(x => x == false))
            {
                return;
            }

            tarefaDoCaso.DataFim = DateTime.Now;

            // Example: a planned end of yesterday gives FinalizadaComAtraso. A planned end later
            // than now gives Finalizada.
            tarefaDoCaso.Status = tarefaDoCaso.DataFimPrevisto < DateTime.Now ? StatusTarefa.FinalizadaComAtraso : StatusTarefa.Finalizada;

            WorkFlowBO.AlterarStatusDaTarefa(tarefaDoCaso, App.ConfiguracaoCaseboard.Conexao);
        }

        private static (bool, int) VerificaSeExisteSubfluxoAntesDeTarefa(IEnumerable<ItemSequencia> sequenciaTarefa, int idCaso)
        {
            // Asks the database for each predecessor's node type, in row order, and returns the
            // first sub-flow found. Returns (false, 0) when there is none.
            foreach (int id in sequenciaTarefa.Where(x => x.IdAnterior.HasValue).Select(x => x.IdAnterior.Value))
            {
                if (WorkFlowBO.GetTipoNodePeloID(id, idCaso, App.ConfiguracaoCaseboard.Conexao) == TipoNode.Subfluxo)
                {
                    return (true, id);
                }
            }
            return (false, 0);
        }

        private static void ResgatarIdsDeEntradaESaidaDoSubfluxo(BpmnNodeViewModel node, List<int> idsEntrada, List<int> idsSaida)
        {
            // Collects the ids of the sub-flow node's outer neighbours. Event neighbours are
            // skipped, so a sub-flow right after the start or right before the end gets an empty
            // list on that side, which CriarItensDeSequenciaDoFluxo turns into 0.
            foreach (var antecessor in (node.Info as INodeInfo).InNeighbors)
            {
                var noAnterior = (BpmnNodeViewModel)antecessor;
                if (noAnterior.Key is TarefaWorkFlow)
                {
                    idsEntrada.Add((noAnterior.Key as TarefaWorkFlow).Id);
                }
                else if (noAnterior.Key is GatewayWorkFlow)
                {
                    idsEntrada.Add((noAnterior.Key as GatewayWorkFlow).ID);
                }
                else if (noAnterior.Key is SubFluxoWorkFlow)
                {
                    idsEntrada.Add((noAnterior.Key as SubFluxoWorkFlow).Id);
                }
            }

            foreach (var sucessor in (node.Info as INodeInfo).OutNeighbors)
            {
                var noPosterior = (BpmnNodeViewModel)sucessor;
                if (noPosterior.Key is TarefaWorkFlow)
                {
                    idsSaida.Add((noPosterior.Key as TarefaWorkFlow).Id);
                }
                else if (noPosterior.Key is GatewayWorkFlow)
                {
                    idsSaida.Add((noPosterior.Key as GatewayWorkFlow).ID);
                }
                else if (noPosterior.Key is SubFluxoWorkFlow)
                {
                    idsSaida.Add((noPosterior.Key as SubFluxoWorkFlow).Id);
                }
            }
        }

        public static void ReordenarTarefasDoFluxo(SfDiagram diagramaSubFluxo, int ID)
        {
            // Renumbers the Key of every task, gateway and sub-flow node in collection order, from
            // ID plus 1 upwards, changing the loaded objects in place. Example: ID 11 gives 12, 13
            // and 14 for three such nodes. It must run before sequence rows are built from the
            // diagram, since the rows copy these ids.
            var id = ID + 1;
            foreach (var node in diagramaSubFluxo.Nodes as NodeCollection)
            {
                if (node.Key is TarefaWorkFlow)
                {
                    (node.Key as TarefaWorkFlow).Id = id;
                    id += 1;
                }
                else if (node.Key is GatewayWorkFlow)
                {
                    (node.Key as GatewayWorkFlow).ID = id;
                    id += 1;
                }
                else if (node.Key is SubFluxoWorkFlow)
                {
                    (node.Key as SubFluxoWorkFlow).Id = id;
                    id += 1;
                }
            }
        }

        private static void CriarTarefa(TarefaWorkFlow tarefa,
                                        int casoID,
                                        EntidadeModelo entidadeModelo,
                                        List<TarefaUsuarios> listaTarefasPorUsuario,
                                        bool iniciarTarefa = false,
                                        int idModeloSubFluxo = 0)
        {
            // A node that already has a TarefaCaso gets it reloaded from the database by diagram
            // id and its existing IdCaso. Otherwise a new one with IdBanco 0 is filled from the
            // diagram's settings, and CriarItensDeFluxoNoBanco inserts it later.
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");

            var nomeDoCaso = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard).Nome;
            var nomeTabela = entidadeModelo.NomeTabelaBanco;
            // Automatico comes from the first selection entry with this task id. With no such
            // entry it is false.
            var automatico = listaTarefasPorUsuario.Where(x => x.TarefaID == tarefa.Id).Select(x => x.Automatico).FirstOrDefault();

            if (tarefa.TarefaCaso != null)
            {
                // The reload uses the IdCaso already on the node, not the casoID parameter.
                tarefa.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(tarefa.Id, tarefa.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
            }
            else
            {
                int idTarefa = 0;
                // Status is EmDia only when iniciarTarefa and automatico are both true, and
                // EmEspera otherwise. IdModeloSubfluxo stays null for tasks of the top flow, where
                // idModeloSubFluxo is 0.
                tarefa.TarefaCaso = new TarefaCaso()
                {
                    IdBanco = idTarefa,
                    Nome = tarefa.Nome,
                    Descricao = tarefa.Descricao,
                    IdTarefa = tarefa.Id,
                    IdCaso = casoID,
                    Caso = WorkFlowBO.GetNomeDoCaso(casoID, nomeDoCaso, nomeTabela, App.ConfiguracaoCaseboard.Conexao),
                    Automatico = automatico,
                    Prazo = tarefa.PrazoTarefa,
                    Periodo = tarefa.TipoPeriodo,
                    PrazoNotificar = tarefa.PrazoNotificacao,
                    PeriodoNotificar = tarefa.PeriodoNotificacao,
                    DocumentosTarefa = tarefa.DocumentosProduzidos,
                    Tipo = TipoNode.Tarefa,
                    TipoTarefa = tarefa.TipoTarefa,
                    TipoEquipe = tarefa.TipoAtor,
                    Status = iniciarTarefa && automatico ? StatusTarefa.EmDia : StatusTarefa.EmEspera,
                    IdModeloSubfluxo = idModeloSubFluxo == 0 ? null : idModeloSubFluxo,
                    ConfiguracaoAtributos = tarefa.Atributos,
                };
            }
        }


        private static void CriarGateway(GatewayWorkFlow gatewayWorkFlow, int casoID)
        {
            // An existing TarefaCaso is reloaded. Otherwise a new automatic one is created with
            // IdBanco 0, a fixed deadline of 2 days, a notice of 1 day and UsuarioID 0.
            int idTarefa = 0;
            if (gatewayWorkFlow.TarefaCaso != null)
            {
                gatewayWorkFlow.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(gatewayWorkFlow.ID, gatewayWorkFlow.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
            }
            else
            {
                gatewayWorkFlow.TarefaCaso = new TarefaCaso()
                {
                    IdBanco = idTarefa,
                    Nome = gatewayWorkFlow.Nome,
                    Automatico = true,
                    Descricao = gatewayWorkFlow.Descricao,
                    IdCaso = casoID,
                    Prazo = 2,
                    Periodo = TipoPeriodo.Dias,
                    PrazoNotificar = 1,
                    PeriodoNotificar = TipoPeriodo.Dias,
                    IdTarefa = gatewayWorkFlow.ID,
                    Tipo = TipoNode.Gateway,
                    TipoGateway = gatewayWorkFlow.Tipo,
                    Status = StatusTarefa.EmEspera,
                    UsuarioID = 0,
                };
            }
        }

        private static void CriarSubfluxo(SubFluxoWorkFlow subFluxoWorkFlow, int casoID, EntidadeModelo entidadeModelo)
        {
            // A new TarefaCaso records IdModeloSubfluxo only when DefinicaoSubfluxo is Modelo. It
            // is never automatic and gets the same 2-day deadline and 1-day notice as a gateway.
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");

            var nomeDoCaso = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard).Nome;
            var nomeTabela = entidadeModelo.NomeTabelaBanco;
            int idTarefa = 0;

            if (subFluxoWorkFlow.TarefaCaso != null)
            {
                // An existing one is reloaded using the casoID parameter and the sub-flow's
                // diagram id.
                subFluxoWorkFlow.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(subFluxoWorkFlow.Id, casoID, App.ConfiguracaoCaseboard.Conexao);
            }
            else
            {
                subFluxoWorkFlow.TarefaCaso = new TarefaCaso()
                {
                    IdBanco = idTarefa,
                    Nome = subFluxoWorkFlow.Nome,
                    Descricao = subFluxoWorkFlow.Descricao,
                    Automatico = false,
                    IdCaso = casoID,
                    Caso = WorkFlowBO.GetNomeDoCaso(casoID, nomeDoCaso, nomeTabela, App.ConfiguracaoCaseboard.Conexao),
                    IdTarefa = subFluxoWorkFlow.Id,
                    Tipo = TipoNode.Subfluxo,
                    DefinicaoSubfluxo = subFluxoWorkFlow.DefinicaoSubfluxo,
                    IdModeloSubfluxo = subFluxoWorkFlow.DefinicaoSubfluxo == DefinicaoSubfluxo.Modelo ? subFluxoWorkFlow.IdModelo : null,
                    Prazo = 2,
                    Periodo = TipoPeriodo.Dias,
                    PrazoNotificar = 1,
                    PeriodoNotificar = TipoPeriodo.Dias,
                    Status = StatusTarefa.EmEspera,
                    TipoEquipe = subFluxoWorkFlow.TipoAtor,
                };
            }
        }

        public static void CriarTarefaNoBanco(TarefaWorkFlow tarefa, int casoID)
        {
            // Inserts a prepared task and logs its creation with the task and case names. Each
            // produced document is then stored under the task's diagram id.
            WorkFlowBO.InserirTarefaDoCaso(tarefa.TarefaCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);

            LogTarefa logTarefa = new LogTarefa
            {
                IdCaso = casoID,
                IdTarefa = tarefa.Id,

                Descricao = Languages.Lang.Label("A_tarefa_P0_foi_criada_em_P1", new object[2]
                {
                    tarefa.TarefaCaso.Nome,
                    tarefa.TarefaCaso.Caso
                }),
                Data = DateTime.Now,
                UsuarioID = App.UsuarioLogado.UsuarioID
            };
            WorkFlowBO.InserirRegistroLogDaTarefa(logTarefa, App.ConfiguracaoCaseboard.Conexao);

            if (tarefa.DocumentosProduzidos != null)
            {
                foreach (var documento in tarefa.DocumentosProduzidos)
                {
                    documento.IdTarefa = tarefa.Id;
                    // A document whose folder equals the localized "Raiz" label is stored with an
                    // empty directory.
                    if (documento.Diretorio == Languages.Lang.Label("Raiz"))
                        documento.Diretorio = "";
                    WorkFlowBO.InserirDocumentoTarefaDoCaso(documento, casoID, App.ConfiguracaoCaseboard.Conexao);
                }
            }
        }

        public static void CriarGatewayNoBanco(TarefaCaso tarefaCaso)
        {
            // Inserts the prepared TarefaCaso only; unlike tasks, gateways and sub-flows get no
            // log row and no documents here.
            WorkFlowBO.InserirTarefaDoCaso(tarefaCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
        }

        public static void CriarSubfluxoNoBanco(TarefaCaso tarefaCaso)
        {
            WorkFlowBO.InserirTarefaDoCaso(tarefaCaso, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
        }

        public static void CriarItensDeFluxoNoBanco(NodeCollection listaItens, int idCaso)
        {
            // Every node's TarefaCaso must already be set, which CriarItensDeSequenciaDoFluxo does
            // through CriarTarefa, CriarGateway and CriarSubfluxo. Only rows still at IdBanco 0
            // are inserted.
            foreach (BpmnNodeViewModel node in listaItens)
            {
                if (node.Key is TarefaWorkFlow)
                {
                    var tarefa = node.Key as TarefaWorkFlow;
                    if (tarefa.TarefaCaso.IdBanco == 0)
                        CriarTarefaNoBanco(tarefa, idCaso);
                }
                else if (node.Key is GatewayWorkFlow)
                {
                    var gateway = node.Key as GatewayWorkFlow;
                    if (gateway.TarefaCaso.IdBanco == 0)
                        CriarGatewayNoBanco(gateway.TarefaCaso);
                }
                else if (node.Key is SubFluxoWorkFlow)
                {
                    var subFluxo = node.Key as SubFluxoWorkFlow;
                    if (subFluxo.TarefaCaso.IdBanco == 0)
                        CriarSubfluxoNoBanco(subFluxo.TarefaCaso);
                }
            }
        }

        public static bool AbrirDefinicaoDeUsuariosPorTarefa(SfDiagram diagrama, ModeloWorkFlow modeloWorkFlow, EntidadeModelo entidadeModelo, List<TarefaUsuarios> listaTarefasPorUsuario)
        {
            // Builds the task rows, adds gateway and sub-flow leaders to listaTarefasPorUsuario
            // directly, then shows the modal SelecionarUsuarios dialog. With a null modeloWorkFlow
            // the dialog opens with no tasks.
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            var atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard);
            List<TarefaUsuarios> source = new List<TarefaUsuarios>();

            if (modeloWorkFlow != null)
            {
                foreach (BpmnNodeViewModel node in diagrama.Nodes as NodeCollection)
                {
                    CriarItensDeSelecaoDasTarefasParaUsuario(node, source, listaTarefasPorUsuario);
                }
            }

            var usuarios = new SelecionarUsuarios(source);
            // ShowDialog blocks until the dialog closes. On Continuar the choices are appended and
            // true is returned. The leader entries added before the dialog stay in the list even
            // when false is returned.
            usuarios.ShowDialog();
            if (usuarios.Continuar)
            {
                listaTarefasPorUsuario.AddRange(usuarios.ListaTarefas);
                return true;
            }
            else
            {
                return false;
            }
        }

        public static EntidadeModelo GetEntidadeModeloGestorDeCasos()
        {
            // Resolves the case entity model by the column name of the "Caso" default entity, or
            // returns null when that entity is missing.
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");

            if (entidadePadrao == null)
                return null;

            return ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
        }

        internal static EntidadePadrao GetEntidadePadrao()
        {
            return ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");
        }

        public static void GravarTarefasPorUsuario(List<TarefaUsuarios> listaTarefasPorUsuario, int casoID, EntidadeModelo entidadeModelo)
        {
            // Stores each selected assignment with a log row, then sends one case-opened
            // notification to each distinct user involved. Example: users 5 and 8 chosen on one
            // task and user 5 on another notify users 5 and 8 once each.
            RegistroServidorLicencaHelper licencaHelper = new RegistroServidorLicencaHelper();

            List<int> idsUsuariosNotificar = new List<int>();

            foreach (var tarefa in listaTarefasPorUsuario)
            {
                foreach (var tarefaPorUsuario in tarefa.Integrantes.Where(x => x.Selecionado))
                {
                    if (tarefaPorUsuario.UsuarioID == -1)
                    {
                        // An entry with UsuarioID -1 stands for its team. Each leader of its
                        // EquipeID gets a log row naming them, and the insert of that entry runs
                        // once per leader.
                        foreach (var lider in WorkFlowBO.GetLideresDaEquipe(tarefaPorUsuario.EquipeID, App.ConfiguracaoCaseboard.Conexao))
                        {
                            if (!idsUsuariosNotificar.Contains(lider.UsuarioId))
                                idsUsuariosNotificar.Add(lider.UsuarioId);

                            var logData = new LogTarefa
                            {
                                IdCaso = casoID,
                                IdTarefa = tarefa.TarefaID,
                                Descricao = Languages.Lang.Label("Tarefa_designada_ao_usuario_P0", new object[1]
                                {
                            licencaHelper.GetUsuario(lider.UsuarioId).NomeCompleto
                                }),
                                Data = DateTime.Now,
                                UsuarioID = App.UsuarioLogado.UsuarioID
                            };
                            WorkFlowBO.InserirUsuarioPorTarefa(tarefaPorUsuario, casoID, App.ConfiguracaoCaseboard.Conexao);
                            WorkFlowBO.InserirRegistroLogDaTarefa(logData, App.ConfiguracaoCaseboard.Conexao);
                        }
                    }
                    else
                    {
                        if (!idsUsuariosNotificar.Contains(tarefaPorUsuario.UsuarioID))
                            idsUsuariosNotificar.Add(tarefaPorUsuario.UsuarioID);
                        var logData = new LogTarefa
                        {
                            IdCaso = casoID,
                            IdTarefa = tarefa.TarefaID,
                            Descricao = Languages.Lang.Label("Tarefa_designada_ao_usuario_P0", new object[1]
                            {
                        licencaHelper.GetUsuario(tarefaPorUsuario.UsuarioID).NomeCompleto
                            }),
                            Data = DateTime.Now,
                            UsuarioID = App.UsuarioLogado.UsuarioID
                        };
                        WorkFlowBO.InserirUsuarioPorTarefa(tarefaPorUsuario, casoID, App.ConfiguracaoCaseboard.Conexao);
                        WorkFlowBO.InserirRegistroLogDaTarefa(logData, App.ConfiguracaoCaseboard.Conexao);
                    }

                }
            }

            // The case name for the notification text is read once, from the column mapped to the
            // "Nome" default attribute.
            var atributoPadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            var atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard);
            string nomeDoCaso = WorkFlowBO.GetNomeDoCaso(casoID, atributoModelo.Nome, entidadeModelo.NomeTabelaBanco, App.ConfiguracaoCaseboard.Conexao);
            foreach (var idUsuario in idsUsuariosNotificar)
            {
                NotificacaoWorkFlow notificacaoWorkFlow = new NotificacaoWorkFlow
                {
                    IdCaso = casoID,
                    IdTarefa = 0,
                    UsuarioIDNotificado = idUsuario,
                    Tipo = TipoNotificacao.Notificacao,
                    Notificacao = Languages.Lang.Message("O_caso_P0_foi_aberto_Verifique_suas_tarefas_na_agenda", new object[]
                    {
                        nomeDoCaso
                    }),
                    DataHora = DateTime.Now,
                };

                WorkFlowBO.InserirNotificacaoDoUsuario(notificacaoWorkFlow, App.ConfiguracaoCaseboard.Conexao);
            }
        }

        internal static TreeViewItem GetArquivosOutrosDaTarefa(TarefaCaso tarefaCaso, RoutedEventHandler eventoRemover, RoutedEventHandler eventoAdicionar, MouseButtonEventHandler eventoDuploClique)
        {
            // Builds a tree node listing the task's files of kind Outros. Each file item gets the
            // remove and double-click handlers, and the root's add button gets the add handler.
            var arquivos = ArquivoCasoHelper.GetArquivos(ArquivoCaso.Outros, tarefaCaso.IdCaso, tarefaCaso.IdTarefa, 0);

            // With no files there is no tree node at all, and the caller receives null.
            if (arquivos.Count.Equals(0))
            {
                return null;
            }

            DocumentoWorkFlow documento = new DocumentoWorkFlow()
            {
                Nome = Languages.Lang.Label("Outros"),
                Descricao = Languages.Lang.Label("Outros_arquivos_anexados_a_tarefa"),
                Quantidade = arquivos.Count,
                IdTarefa = tarefaCaso.IdTarefa,
                Diretorio = Path.GetDirectoryName(arquivos[0].NomeArquivo)
            };

            TreeViewItem root = new TreeViewItem
            {
                Header = new UCTreeViewItemDocumentacao($"{Languages.Lang.Label("Outros")} ({arquivos.Count})", Languages.Lang.Label("Todos_os_Arquivos"), documento),
                IsExpanded = true,
            };


            foreach (var arquivo in arquivos)
            {
                var item = new TreeViewItem
                {
                    Header = new UCTreeViewItemArquivo(arquivo),
                    Tag = arquivo,
                };
                ((UCTreeViewItemArquivo)item.Header).btnRemover.Click += new RoutedEventHandler(eventoRemover);
                item.MouseDoubleClick += new MouseButtonEventHandler(eventoDuploClique);
                root.Items.Add(item);
            }

            ((UCTreeViewItemDocumentacao)root.Header).btnAdicionar.Click += new RoutedEventHandler(eventoAdicionar);

            return root;
        }

        public static void SetStyleDoStatusDoItem(BpmnNodeViewModel nodeViewModel, StatusTarefa status)
        {
            // The style is cleared first, so a status with no case below leaves the node with no
            // shape style.
            nodeViewModel.ShapeStyle = null;

            switch (status)
            {
                case StatusTarefa.EmEspera:
                    nodeViewModel.ShapeStyle = Application.Current.Resources["styleNodes2"] as Style;
                    break;
                case StatusTarefa.EmDia:
                    nodeViewModel.ShapeStyle = Application.Current.Resources["styleNodes"] as Style;
                    break;
                case StatusTarefa.Atrasada:
                    nodeViewModel.ShapeStyle = Application.Current.Resources["styleNodes3"] as Style;
                    break;
                case StatusTarefa.Cancelada:
                    nodeViewModel.ShapeStyle = Application.Current.Resources["styleNodesCancelado"] as Style;
                    break;
                case StatusTarefa.Finalizada:
                case StatusTarefa.FinalizadaComAtraso:
                    nodeViewModel.ShapeStyle = Application.Current.Resources["styleNodes1"] as Style;
                    break;
                case StatusTarefa.Pausada:
                    nodeViewModel.ShapeStyle = Application.Current.Resources["styleNodesPausado"] as Style;
                    break;
                case StatusTarefa.Vencendo:
                    nodeViewModel.ShapeStyle = Application.Current.Resources["styleNodesVencendo"] as Style;
                    break;
                case StatusTarefa.EmEsperaGateway:
                    nodeViewModel.ShapeStyle = Application.Current.Resources["styleNodesHachura"] as Style;
                    break;
            }
        }

        public static byte[] SerializarFluxoDoCaso(SfDiagram diagramaCaso)
        {
            using MemoryStream ms = new MemoryStream();
            diagramaCaso.Save(ms);
            return ms.ToArray();
        }

        public static void InserirDataPrevistaDeFimDoCaso(DateTime dataFimPrevisto, int casoID, EntidadeModelo entidadeModelo)
        {
            // Writes the planned end into the case column mapped to "Data Hora Fim Previsto".
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim Previsto");
            var atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard);
            WorkFlowBO.AlterarDataFimPrevistoDoCaso(dataFimPrevisto, casoID, entidadeModelo.NomeTabelaBanco, atributoModelo.Nome, App.ConfiguracaoCaseboard.Conexao);
        }

        public static List<int> GetListaDeIDsDeItensDoFluxo(SfDiagram dgFluxograma)
        {
            // Diagram ids of all task, gateway and sub-flow nodes, in collection order. Other
            // nodes are skipped.
            List<int> listaIDs = new List<int>();
            foreach (var node in (dgFluxograma.Nodes as NodeCollection))
            {
                if (node.Key is TarefaWorkFlow)
                {
                    listaIDs.Add((node.Key as TarefaWorkFlow).Id);
                }
                else if (node.Key is GatewayWorkFlow)
                {
                    listaIDs.Add((node.Key as GatewayWorkFlow).ID);
                }
                else if (node.Key is SubFluxoWorkFlow)
                    listaIDs.Add((node.Key as SubFluxoWorkFlow).Id);
            }

            return listaIDs;
        }

        /// <summary>
        /// Realiza validações antes de iniciar uma tarefa
        /// </summary>
        /// <param name="tarefaCaso"></param>
        /// <returns></returns>
        public static bool ValidarInicioDaTarefa(TarefaCaso tarefaCaso)
        {
            // A finished task, or one already running on time, late or nearly due, is refused with
            // a message before its predecessors are looked at.
            if (tarefaCaso.Status == StatusTarefa.Finalizada)
            {
                CbMessageBox.Show(Languages.Lang.Message("Nao_e_possivel_iniciar_uma_tarefa_ja_finalizada"));
                return false;
            }

            if (tarefaCaso.Status == StatusTarefa.EmDia || tarefaCaso.Status == StatusTarefa.Atrasada || tarefaCaso.Status == StatusTarefa.Vencendo)
            {
                CbMessageBox.Show(Languages.Lang.Message("Nao_e_possivel_iniciar_uma_tarefa_ja_inicializada"));
                return false;
            }

            // A 0 among the predecessor ids means the task follows the start event, so it may
            // start straight away.
            List<int> idAnteriores = WorkFlowBO.GetIdTarefaAnterior(tarefaCaso.IdTarefa, tarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            if (idAnteriores.Contains(0))
                return true;

            var statusAnteriores = WorkFlowBO.GetStatusTarefas(idAnteriores, tarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            var finalizadas = statusAnteriores.Where(x => x == (int)StatusTarefa.Finalizada).Count();
            var aguardando = statusAnteriores.Where(x => x == (int)StatusTarefa.EmEsperaGateway).Count();
            var finalizadasAtraso = statusAnteriores.Where(x => x == (int)StatusTarefa.FinalizadaComAtraso).Count();

            // In effect, the start is refused when no predecessor is Finalizada or
            // FinalizadaComAtraso, or when the task itself is EmEsperaGateway. Example:
            // predecessors Finalizada and EmDia pass, since one finished predecessor is enough.
            // Two EmEsperaGateway predecessors are refused, and so is an empty list.
            if ((finalizadas + aguardando != statusAnteriores.Count || finalizadas + finalizadasAtraso != statusAnteriores.Count)
                    && (aguardando == statusAnteriores.Count && (finalizadas != statusAnteriores.Count && finalizadasAtraso != statusAnteriores.Count))
                     || ((!statusAnteriores.Contains((int)StatusTarefa.Finalizada) && !statusAnteriores.Contains((int)StatusTarefa.FinalizadaComAtraso)) || tarefaCaso.Status == StatusTarefa.EmEsperaGateway))
            {
                CbMessageBox.Show(Languages.Lang.Message("Nao_e_possivel_iniciar_esta_tarefa_Existem_tarefas_anteriores_que_nao_foram_finalizadas"));
                return false;
            }
            return true;
        }

        public static void AlterarNomeDaSwimlane(string nomeSubfluxo, SfDiagram diagramaSubFluxo)
        {
            ((diagramaSubFluxo.Swimlanes as SwimlaneCollection).First().Header as SwimlaneHeaderViewModel).Annotation = new AnnotationEditorViewModel()
            {
                Content = nomeSubfluxo
            }; //Altera o nome da swimlane
        }

        public static void AplicarEstilosNaEstruturaDeDiagrama(SfDiagram diagramaSubFluxo)
        {
            // Reloads the TarefaCaso of every node, derives a display status and styles nodes and
            // connectors from it. The derived status is set only in memory and is not saved here.
            // Example: a running task with DataNotificar 10:00 and DataFimPrevisto 12:00 shows as
            // Vencendo at 11:00 and as Atrasada at 13:00.
            SfSkinManager.SetTheme(diagramaSubFluxo, new Theme("MaterialLight")); // Aplica tema ao diagrama

            foreach (BpmnNodeViewModel node in diagramaSubFluxo.Nodes as NodeCollection)  // Percorre as tarefas do subfluxo
            {
                if (node.Key is TarefaWorkFlow)
                {
                    var tarefa = node.Key as TarefaWorkFlow;
                    // The reload uses the IdCaso of the TarefaCaso already on the node, so every
                    // node must have one.
                    tarefa.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(tarefa.Id, tarefa.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

                    if (tarefa.TarefaCaso.Status == StatusTarefa.EmDia)
                    {
                        if (DateTime.Now > tarefa.TarefaCaso.DataNotificar)
                            tarefa.TarefaCaso.Status = StatusTarefa.Vencendo;
                    }
                    // This check runs after the Vencendo one, so a task past both dates ends up
                    // Atrasada.
                    if (DateTime.Now > tarefa.TarefaCaso.DataFimPrevisto)
                    {
                        if (tarefa.TarefaCaso.Status == StatusTarefa.EmDia || tarefa.TarefaCaso.Status == StatusTarefa.Vencendo)
                            tarefa.TarefaCaso.Status = StatusTarefa.Atrasada;
                    }

                    // Cancelada has no case here, so a cancelled node keeps whatever style it
                    // already had.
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
                        case StatusTarefa.EmEsperaGateway:
                            node.ShapeStyle = Application.Current.Resources["styleNodesHachura"] as Style;
                            break;
                        default:
                            break;
                    }
                }
                else if (node.Key is SubFluxoWorkFlow)
                {
                    var subfluxo = node.Key as SubFluxoWorkFlow;
                    subfluxo.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(subfluxo.Id, subfluxo.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

                    if (subfluxo.TarefaCaso.Status == StatusTarefa.EmDia)
                    {
                        if (DateTime.Now > subfluxo.TarefaCaso.DataNotificar)
                            subfluxo.TarefaCaso.Status = StatusTarefa.Vencendo;
                    }
                    if (DateTime.Now > subfluxo.TarefaCaso.DataFimPrevisto)
                    {
                        if (subfluxo.TarefaCaso.Status == StatusTarefa.EmDia || subfluxo.TarefaCaso.Status == StatusTarefa.Vencendo)
                            subfluxo.TarefaCaso.Status = StatusTarefa.Atrasada;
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
                        case StatusTarefa.EmEsperaGateway:
                            node.ShapeStyle = Application.Current.Resources["styleNodesHachura"] as Style;
                            break;
                        default:
                            break;
                    }
                }
                else if (node.Key is GatewayWorkFlow)
                {
                    var gateway = node.Key as GatewayWorkFlow;
                    // Gateways keep their stored status with no Vencendo or Atrasada derived.
                    // Pausada, Vencendo and Cancelada fall to default and keep the previous style.
                    gateway.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(gateway.ID, gateway.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

                    switch (gateway.TarefaCaso.Status)
                    {
                        case StatusTarefa.EmEspera:
                            node.ShapeStyle = Application.Current.Resources["styleNodes2"] as Style;
                            break;
                        case StatusTarefa.EmEsperaGateway:
                            node.ShapeStyle = Application.Current.Resources["styleNodesHachura"] as Style;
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
            // Each connector takes the colour of its source node's status. Atrasada changes only
            // the line, not the arrow head, and a finished source leaves the connector unchanged.
            foreach (var connector in diagramaSubFluxo.Connectors as ConnectorCollection)
            {
                var source = connector.SourceNode as BpmnNodeViewModel;

                if (source.Key is TarefaWorkFlow)
                {
                    switch ((source.Key as TarefaWorkFlow).TarefaCaso.Status)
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
                        case StatusTarefa.EmEsperaGateway:
                            connector.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                            connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                            break;
                        default:
                            break;
                    }
                }
                else if (source.Key is SubFluxoWorkFlow)
                {
                    switch ((source.Key as SubFluxoWorkFlow).TarefaCaso.Status)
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
                        case StatusTarefa.EmEsperaGateway:
                            connector.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                            connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                            break;
                        default:
                            break;
                    }
                }
                else if (source.Key is GatewayWorkFlow)
                {
                    switch ((source.Key as GatewayWorkFlow).TarefaCaso.Status)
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
                        case StatusTarefa.EmEsperaGateway:
                            connector.ConnectorGeometryStyle = Application.Current.Resources["connector2"] as Style;
                            connector.TargetDecoratorStyle = Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                            break;
                        default:
                            break;
                    }
                }
                // An event that is a connector's source gets the finished node style.
                if (source.Type == BpmnShapeType.Event)
                {
                    source.ShapeStyle = Application.Current.Resources["styleNodes1"] as Style;
                }
            }
        }

        public static void InicializarDiagramaSomenteLeitura(SfDiagram diagrama)
        {
            // Assigning only DragOut clears every other GraphConstraints flag, including the
            // editing ones. Resize handles appear only on demand.
            diagrama.VerticalAlignment = VerticalAlignment.Center;
            diagrama.HorizontalAlignment = HorizontalAlignment.Left;
            diagrama.BorderThickness = new Thickness(0);
            diagrama.ResizerConstraints = ResizerConstraints.ShowOnDemand;
            diagrama.Constraints = GraphConstraints.DragOut;
        }

        internal static int GetMaiorIDUsadoNoFluxo(NodeCollection nodeCollection)
        {
            // Largest diagram id among task, gateway and sub-flow nodes. Returns 0 for a
            // collection with none of them.
            var maxID = 0;

            foreach (BpmnNodeViewModel node in nodeCollection)
            {
                if (node.Key is TarefaWorkFlow)
                {
                    var tarefa = (TarefaWorkFlow)node.Key;
                    if (tarefa.Id > maxID)
                        maxID = tarefa.Id;
                }
                if (node.Key is GatewayWorkFlow)
                {
                    var gateway = (GatewayWorkFlow)node.Key;
                    if (gateway.ID > maxID)
                        maxID = gateway.ID;
                }
                if (node.Key is SubFluxoWorkFlow)
                {
                    var sub = (SubFluxoWorkFlow)node.Key;
                    if (sub.Id > maxID)
                        maxID = sub.Id;
                }
            }
            return maxID;
        }

        public static string GetAtributoDoCaso(Entidade entidadeCaso, string nomeAtributoPadrao)
        {
            // Reads the case attribute mapped to the given default interface name and returns it
            // as an unmasked string.
            JObject info = entidadeCaso.GetJAtributos();
            AtributoHelperGetParametros getParams = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                AplicarMascara = false,
            };
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeAtributoPadrao);
            var atributoModelo = ModeloHelper.GetAtributoModelo(entidadeCaso.EntidadeModelo, atributoPadrao.NomeNoCaseboard);
            getParams.AtributoModelo = atributoModelo;

            return AtributoHelper.GetValorAtributo(info, getParams).ToString();
        }

        /// <summary>
        /// Pega a estrutura dos subfluxos do caso
        /// </summary>
        /// <param name="idCaso"></param>
        /// <param name="idsSubFluxosParaIgnorar"></param>
        /// <returns></returns>
        public static List<SfDiagram> GetSubFluxosDoCaso(int idCaso, List<int> idsSubFluxosParaIgnorar = null)
        {
            // idsSubFluxosParaIgnorar is passed through to WorkFlowBO unchanged. Each structure
            // returned is rebuilt from raw bytes, without decryption.
            var subFluxosEmByte = WorkFlowBO.GetEstruturasSubfluxosDoCaso(idCaso, idsSubFluxosParaIgnorar, App.ConfiguracaoCaseboard.Conexao);
            List<SfDiagram> source = new List<SfDiagram>();
            foreach (var diagramaEmByte in subFluxosEmByte)
            {
                source.Add(MontarEstruturaDoModeloWorkFlow(diagramaEmByte));
            }

            return source;
        }

        /// <summary>
        /// Pega os ids das tarefas que apontam para o início do fluxo
        /// </summary>
        /// <param name="diagramaSubfluxo"></param>
        /// <returns></returns>
        public static List<int> GetTarefasInicioDoFluxo(SfDiagram diagramaSubfluxo)
        {
            List<int> idInicio = new List<int>();

            // Events are taken once for each connector they are the source of. A start event with
            // two outgoing connectors to ids 3 and 5 therefore gives 3, 5, 3, 5.
            var tarefasDoInicioDoFluxo = (from connector in (diagramaSubfluxo.Connectors as ConnectorCollection)
                                          let source = connector.SourceNode as BpmnNodeViewModel
                                          where source.Type == BpmnShapeType.Event
                                          select source).ToList();


            foreach (var inicio in tarefasDoInicioDoFluxo)
            {
                foreach (var sucessor in (inicio.Info as INodeInfo).OutNeighbors)
                {
                    var noPosterior = (BpmnNodeViewModel)sucessor;
                    if (noPosterior.Key is TarefaWorkFlow)
                    {
                        idInicio.Add((noPosterior.Key as TarefaWorkFlow).Id);
                    }
                    else if (noPosterior.Key is GatewayWorkFlow)
                    {
                        idInicio.Add((noPosterior.Key as GatewayWorkFlow).ID);
                    }
                    else if (noPosterior.Key is SubFluxoWorkFlow)
                    {
                        idInicio.Add((noPosterior.Key as SubFluxoWorkFlow).Id);
                    }
                }
            }

            return idInicio;
        }

        /// <summary>
        /// Pega os ids das tarefas que apontam para o final do fluxo
        /// </summary>
        /// <param name="diagramaSubfluxo"></param>
        /// <returns></returns>
        public static List<int> GetTarefasFinalDoFluxo(SfDiagram diagramaSubfluxo)
        {
            List<int> idFinal = new List<int>();

            // The same applies to end events. One entry is taken per incoming connector, so ids of
            // nodes before the end can repeat.
            var tarefasDoFinalDoFluxo = (from connector in (diagramaSubfluxo.Connectors as ConnectorCollection)
                                         let target = connector.TargetNode as BpmnNodeViewModel
                                         where target.Type == BpmnShapeType.Event
                                         select target).ToList();


            foreach (var final in tarefasDoFinalDoFluxo)
            {
                foreach (var antecessor in (final.Info as INodeInfo).InNeighbors)
                {
                    var noAnterior = (BpmnNodeViewModel)antecessor;
                    if (noAnterior.Key is TarefaWorkFlow)
                    {
                        idFinal.Add((noAnterior.Key as TarefaWorkFlow).Id);
                    }
                    else if (noAnterior.Key is GatewayWorkFlow)
                    {
                        idFinal.Add((noAnterior.Key as GatewayWorkFlow).ID);
                    }
                    else if (noAnterior.Key is SubFluxoWorkFlow)
                    {
                        idFinal.Add((noAnterior.Key as SubFluxoWorkFlow).Id);
                    }
                }
            }

            return idFinal;
        }

        /// <summary>
        /// Pega o status da tarefa que está em um diagrama
        /// </summary>
        /// <param name="bpmnNodeViewModel"></param>
        /// <returns></returns>
        public static StatusTarefa GetStatusDaTarefaNoDiagrama(BpmnNodeViewModel bpmnNodeViewModel)
        {
            // EmEspera is the default for nodes without a TarefaCaso and for events and any other
            // node type.
            StatusTarefa status = StatusTarefa.EmEspera;
            if (bpmnNodeViewModel.Key is TarefaWorkFlow)
            {
                if ((bpmnNodeViewModel.Key as TarefaWorkFlow).TarefaCaso != null)
                    status = (bpmnNodeViewModel.Key as TarefaWorkFlow).TarefaCaso.Status;
            }
            else if (bpmnNodeViewModel.Key is GatewayWorkFlow)
            {
                if ((bpmnNodeViewModel.Key as GatewayWorkFlow).TarefaCaso != null)
                    status = (bpmnNodeViewModel.Key as GatewayWorkFlow).TarefaCaso.Status;
            }
            else if (bpmnNodeViewModel.Key is SubFluxoWorkFlow)
            {
                if ((bpmnNodeViewModel.Key as SubFluxoWorkFlow).TarefaCaso != null)
                    status = (bpmnNodeViewModel.Key as SubFluxoWorkFlow).TarefaCaso.Status;
            }

            return status;
        }

        /// <summary>
        /// Realiza o popular das pastas no windows
        /// </summary>
        /// <param name="pastaRaiz"></param>
        /// <param name="pastas"></param>
        public static void PopuparPastasDoCaso(string pastaRaiz, List<PastaEstrutura> pastas)
        {
            // Creates the root folder, then its whole subtree on disk, and stores each folder's
            // full path in Caminho. Top-level entries are those with PastaPaiID 0, the ID given to
            // the root.
            var pastaPai = CarregarPastaRaiz(pastaRaiz);
            CriarPastasFilhas(pastaPai, pastas, pastaRaiz);
        }

        /// <summary>
        /// Cria recursivamente pastas a partir da pasta pai
        /// </summary>
        /// <param name="pastaPai"></param>
        /// <param name="pastasWorkflow"></param>
        /// <param name="path"></param>
        private static void CriarPastasFilhas(PastaEstrutura pastaPai, List<PastaEstrutura> pastasWorkflow, string path)
        {
            // Children are created in name order, and each one is built in full before its next
            // sibling, depth first.
            foreach (PastaEstrutura pastaFilha in pastasWorkflow.Where(item => item.PastaPaiID == pastaPai.ID).OrderBy(item => item.Nome))
            {
                string pathPasta = CriarPastasFilhasNoWindows(pastaFilha, pastasWorkflow, path);
                CriarPastasFilhas(pastaFilha, pastasWorkflow, pathPasta);
            }
        }

        /// <summary>
        /// Cria pastas de um determinado caminho usando C#
        /// </summary>
        /// <param name="pasta"></param>
        /// <param name="pastasWorkflow"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string CriarPastasFilhasNoWindows(PastaEstrutura pasta, List<PastaEstrutura> pastasWorkflow, string path)
        {
            // Each level appends a backslash and the folder name. With root R, a child Docs and a
            // grandchild Drafts, the paths are R\Docs and R\Docs\Drafts.
            string pasta2 = $@"\{pasta.Nome}";
            path += pasta2;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            pasta.Caminho = path;

            return path;
        }

        /// <summary>
        /// Carrega a pasta raiz recebida
        /// </summary>
        /// <param name="pastaRaiz"></param>
        /// <returns></returns>
        private static PastaEstrutura CarregarPastaRaiz(string pastaRaiz)
        {
            // Only the last backslash-separated part becomes the name. A root ending in a
            // backslash gives an empty name.
            var nomePastaRaiz = pastaRaiz.Split('\\').Last();
            PastaEstrutura pastaEstrutura = new PastaEstrutura();
            pastaEstrutura.Nome = nomePastaRaiz;
            pastaEstrutura.ID = 0;
            CriarPastaRaizNoWindows(pastaRaiz);
            return pastaEstrutura;
        }

        /// <summary>
        /// Cria a pasta raiz utilizando o C#
        /// </summary>
        /// <param name="caminho"></param>
        private static void CriarPastaRaizNoWindows(string caminho)
        {
            if (!Directory.Exists(caminho))
            {
                Directory.CreateDirectory(caminho);
            }
        }

        /// <summary>
        /// Pega a estrutura dos arquivos do modelo
        /// </summary>
        /// <param name="modeloWorkFlow"></param>
        public static void CarregarEstruturaDePastasDoModelo(ModeloWorkFlow modeloWorkFlow)
        {
            // The same decrypt-and-deserialize step as GetByteArrayModelo, applied to the model
            // passed in.
            JObject jsonModeloWordFlow = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(modeloWorkFlow.Diagrama), ChaveCriptografiaWorkflow));
            Serializador.DesserializarWorkFlow(modeloWorkFlow, jsonModeloWordFlow);
        }

        /// <summary>
        /// Atualiza os parâmetros json de padrão de nome e sequencial do modelo no gestor de casos (caso.json)
        /// </summary>
        /// <param name="modeloWorkFlow"></param>
        internal static void AtualizarParametrosPadraoDeNomesParaCaso(ModeloWorkFlow modeloWorkFlow)
        {
            // Records the model's naming pattern under its name, replacing any earlier value. A
            // sequence entry for the pattern is started only when none exists, so a counter
            // already present keeps its value. Example: Padrao P with Sequencial 1 adds P with 1
            // only if P has no counter yet. Both objects are then encrypted and stored.
            var jParametros = GetParametrosPadraoDeNomesGestorDeCasos();
            if (jParametros["PadroesCaso"][modeloWorkFlow.Nome] == null)
            {
                jParametros["PadroesCaso"][modeloWorkFlow.Nome] = modeloWorkFlow.Padrao;
            }
            else
            {
                jParametros["PadroesCaso"][modeloWorkFlow.Nome] = modeloWorkFlow.Padrao;
            }

            var jSequencia = GetParametrosSequenciaDoPadraoDeNomesGestorDeCasos();
            if (jSequencia["SequenciasPadroes"][modeloWorkFlow.Padrao] == null)
            {
                jSequencia["SequenciasPadroes"][modeloWorkFlow.Padrao] = modeloWorkFlow.Sequencial;
            }

            GravarParametrosPadraoNomesParaCaso(jParametros);
            GravarParametrosSequenciaNomesParaCaso(jSequencia);
        }

        /// <summary>
        /// Grava os parâmetros json de sequência do padrão de nome do modelo no gestor de casos
        /// </summary>
        /// <param name="jSequencia"></param>
        internal static void GravarParametrosSequenciaNomesParaCaso(JObject jSequencia)
        {
            // Encrypts and stores the whole sequence object, replacing what was stored before.
            WorkFlowBO.GravarParametrosSequenciaNomesParaCaso(SerializarParametro(jSequencia), App.ConfiguracaoCaseboard.Conexao);
        }

        private static string SerializarParametro(JObject jSequencia)
        {
            // Encrypts the JSON text with the workflow key. The two getters below reverse this
            // with Decifrar.
            return Crypto4sec.Cifrar(jSequencia.ToString(), ChaveCriptografiaWorkflow);
        }

        private static void GravarParametrosPadraoNomesParaCaso(JObject jParametros)
        {
            WorkFlowBO.GravarParametrosPadraoNomesParaCaso(SerializarParametro(jParametros), App.ConfiguracaoCaseboard.Conexao);
        }


        /// <summary>
        /// Pega os parâmetros json do gestor de casos do modelo
        /// </summary>
        /// <returns></returns>
        internal static JObject GetParametrosSequenciaDoPadraoDeNomesGestorDeCasos()
        {
            // Returns the decrypted object, or a new one with an empty SequenciasPadroes section
            // when nothing is stored. Callers can index that section directly only in the second
            // case, or when the stored JSON contains it.
            JObject jParametros = new JObject();
            var parametrosSequencia = WorkFlowBO.GetParametrosSequenciaDoPadraoDeNomosGestorDeCasos(App.ConfiguracaoCaseboard.Conexao);

            if (!string.IsNullOrEmpty(parametrosSequencia))
            {
                jParametros = JObject.Parse(Crypto4sec.Decifrar(parametrosSequencia, ChaveCriptografiaWorkflow));
                return jParametros;
            }
            else
            {
                jParametros["SequenciasPadroes"] = new JObject();
                return jParametros;
            }
        }

        /// <summary>
        /// Pega os parâmetros json de padrão de nome do modelo no gestor de casos (caso.json)
        /// </summary>
        /// <returns></returns>
        internal static JObject GetParametrosPadraoDeNomesGestorDeCasos()
        {
            // Returns the decrypted object, or a new one with an empty PadroesCaso section when
            // nothing is stored yet.
            JObject jParametros = new JObject();
            var parametros = WorkFlowBO.GetParametrosPadraoDeNomesGestorDeCasos(App.ConfiguracaoCaseboard.Conexao);

            if (!string.IsNullOrEmpty(parametros))
            {
                jParametros = JObject.Parse(Crypto4sec.Decifrar(parametros, ChaveCriptografiaWorkflow));
                return jParametros;
            }
            else
            {
                jParametros["PadroesCaso"] = new JObject();
                return jParametros;
            }
        }

        internal static void DesabilitarCamposEdicaoDoCaso(Entidade entidadeCaso, StackPanel stackPanel)
        {
            // Disables two kinds of edit control. One kind is a field whose default attribute is
            // listed in _camposDesabilitarEdicao. The other is a completion field of the model
            // chosen in the combo box. Only controls mapped to a default attribute are checked, so
            // a completion field with no default attribute stays enabled.
            var entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");
            var atributoPadraoModelo = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            var atributoModelo = ModeloHelper.GetAtributoModelo(entidadeCaso.EntidadeModelo, atributoPadraoModelo.NomeNoCaseboard);
            // The model combo is found by its attribute's column name and must have a selection.
            // Its Tag holds the model id.
            var comboBoxModeloDoFluxo = ((ComboBox)ObjetoVisualHelper.FindChild(stackPanel, atributoModelo.Nome, typeof(ComboBox))).SelectedItem as ComboBoxItem;
            var conclusaoDoModelo = GetCamposDeConclusaoDoModelo(Convert.ToInt32(comboBoxModeloDoFluxo.Tag));

            foreach (FrameworkElement item in stackPanel.Children.OfType<FrameworkElement>())
            {
                AtributoModelo atributo = null;

                // Simple controls carry their AtributoModelo in Tag. A Grid holds it on its first
                // Button or, when that Tag is null, on its first TextBox. Any other child leaves
                // atributo null and atributo.Nome below throws, so the panel may contain only
                // these kinds.
                if (item is TextBox || item is ComboBox || item is CheckBox)
                    atributo = item.Tag as AtributoModelo;

                if (item is Grid)
                {
                    var grid = item as Grid;
                    var btn = grid.Children.OfType<Button>().FirstOrDefault();
                    var txt = grid.Children.OfType<TextBox>().FirstOrDefault();
                    if (btn.Tag != null)
                        atributo = btn.Tag as AtributoModelo;
                    else
                        atributo = txt.Tag as AtributoModelo;
                }

                var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNoCaseboard == atributo.Nome);

                if (atributoPadrao != null)
                {
                    if (_camposDesabilitarEdicao.Contains(atributoPadrao.NomeNaInterface))
                    {
                        item.IsEnabled = false;
                    }
                    if (conclusaoDoModelo.Contains(atributo.Nome))
                    {
                        item.IsEnabled = false;
                    }
                }
            }
        }

        #region Métodos para UC Usuários Logados
        internal static void CarregarListaDeModelosWorkFlow(EntidadeModelo entidadeModelo, StackPanel stkCampos, int modeloSelecionado = -1)
        {
            // The combo lists only the models that GetModelosDeFluxo keeps, with the name as
            // content and the id as Tag.
            var atributoPadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            var atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard);
            List<ComboBoxItem> modelosSource = new List<ComboBoxItem>();

            foreach (var modelo in GetModelosDeFluxo(WorkFlowBO.GetNomeComIDModelosWorkflow(App.ConfiguracaoCaseboard.Conexao)))
            {
                modelosSource.Add(new ComboBoxItem()
                {
                    Content = modelo.Value,
                    Tag = modelo.Key
                });
            }

            var comboModelo = ObjetoVisualHelper.FindChild(stkCampos, atributoModelo.Nome, typeof(ComboBox)) as ComboBox;
            comboModelo.ItemsSource = modelosSource;

            // A modeloSelecionado of 0 or more selects the item with that id. The default of -1
            // selects nothing.
            if (modeloSelecionado >= 0)
            {
                comboModelo.SelectedItem = comboModelo.Items.OfType<ComboBoxItem>().FirstOrDefault(x => Convert.ToInt32(x.Tag) == modeloSelecionado);
            }
        }

        internal static string[] GetCamposNaoEditaveisDoCaso()
        {
            // Empty when the case manager item is not configured, so no field is locked. Otherwise
            // the folder and model fields are returned.
            if (ItemPadrao == null)
                return Array.Empty<string>();
            else return new string[] { "Pasta do Caso", "Modelo" };
        }

        internal static void SetDataDeInicioDoCaso(Entidade entidadeCaso, EntidadePadrao entidadePadrao, DateTime dataInicio, string nomeAtributoDataInicio)
        {
            // Writes dataInicio, using the hashing setter, into the case attribute mapped to the
            // given interface name, then stores the JSON back on the entity.
            var atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeAtributoDataInicio);
            var atributoModeloDataInicio = ModeloHelper.GetAtributoModelo(entidadeCaso.EntidadeModelo, atributoPadrao.NomeNoCaseboard);

            // A case model without that attribute is left unchanged.
            if (atributoModeloDataInicio == null)
                return;

            JObject info = entidadeCaso.GetJAtributos();

            // The date is written with DateTime.ToString(), so its text follows the current
            // culture.
            AtributoHelperSetParametros setParams = new AtributoHelperSetParametros
            {
                GerarHash = true,
                AtributoModelo = atributoModeloDataInicio,
                ValorAtributo = dataInicio.ToString(),
                AtributosDiscriminadores = entidadeCaso.EntidadeModelo.AtributosDiscriminadores
            };

            AtributoHelper.SetValorAtributo(info, setParams);

            entidadeCaso.SetJAtributos(info, true);
        }
        #endregion


        #endregion

        /// <summary>
        /// Interface names of the default attributes whose controls DesabilitarCamposEdicaoDoCaso
        /// disables whenever they are present in the panel.
        /// </summary>
        private static string[] _camposDesabilitarEdicao = new string[] { "Nome", "Data Hora Início", "Data Hora Fim", "Data Hora Fim Previsto", "Modelo", "Pasta do Caso" };
    }
}
