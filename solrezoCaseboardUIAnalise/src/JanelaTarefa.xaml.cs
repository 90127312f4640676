using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using Syncfusion.SfSkinManager;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class JanelaTarefa : ChromelessWindow
    {
        #region Atributos instanciados

        private RoutedCommand btnIniciarTarefa = new RoutedCommand();
        private RoutedCommand btnFinalizarTarefa = new RoutedCommand();
        private RoutedCommand btnAbortarTarefa = new RoutedCommand();
        private RoutedCommand btnSolicitarPausa = new RoutedCommand();
        private RoutedCommand btnSolicitarCancelar = new RoutedCommand();
        private RoutedCommand btnSolicitarPrioridade = new RoutedCommand();
        private RoutedCommand btnSolicitarPrazo = new RoutedCommand();
        private RoutedCommand btnSolicitarTroca = new RoutedCommand();
        private RoutedCommand btnAnotacoesDoCaso = new RoutedCommand();
        private RoutedCommand btnArquivosPublicos = new RoutedCommand();

        /// <summary>
        /// Ribbon tabs built at load time and handed to UCRibbonAreaAbas.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        #endregion

        #region Propriedades publicas

        public string TituloJanela
        {
            get { return this.Title; }
            set { this.Title = value; }
        }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }

        /// <summary>
        /// Darker shade of CorJanela, computed again on every read.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get
            {
                return ImagemHelper.EscurecerCor(CorJanela);
            }
        }

        #endregion

        #region Propriedades privadas

        private TarefaCaso TarefaCaso { get; set; }

        private bool encerramentoDoCasoRealizado;

        #endregion

        #region Construtores

        public JanelaTarefa(TarefaCaso tarefa)
        {
            InitializeComponent();

            CarregarEventosRoteados();

            this.TarefaCaso = tarefa;

            //Atributos da tela
            this.TituloJanela = tarefa.Nome;
            this.IconeJanela = "WorkFlow";
            this.Topo = "Topo_WorkFlow";
            this.CorJanela = (Application.Current.Resources["CorWorkflow"] as SolidColorBrush);
            this.Background = this.CorJanela;

            sbStatusBar.Background = this.CorJanela;
        }

        #endregion

        #region Metodos privados

        #region Abas e selecao de perfil
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(btnIniciarTarefa, btnIniciarTarefa_Executed));
            this.CommandBindings.Add(new CommandBinding(btnFinalizarTarefa, btnFinalizarTarefa_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAbortarTarefa, btnAbortarTarefa_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSolicitarPausa, btnSolicitarPausa_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSolicitarCancelar, btnSolicitarCancelar_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSolicitarPrioridade, btnSolicitarPrioridade_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSolicitarPrazo, btnSolicitarPrazo_Executed));
            this.CommandBindings.Add(new CommandBinding(btnSolicitarTroca, btnSolicitarTroca_Executed));
            this.CommandBindings.Add(new CommandBinding(btnAnotacoesDoCaso, btnAnotacoesDoCaso_Executed));
            this.CommandBindings.Add(new CommandBinding(btnArquivosPublicos, btnArquivosPublicos_Executed));
        }

        private void PreencherAbasERibbons()
        {
            ///INICIALIZACAO///

            #region ABA INICIO

            Aba abaTarefa = new Aba("", false, true);

            BotaoRibbonHelper.CriarBotao(abaTarefa, "Iniciar_WorkFlow", Lang.Label("Tarefa"), Lang.Label("Iniciar"), this.btnIniciarTarefa, false);
            BotaoRibbonHelper.CriarBotao(abaTarefa, "Pausa_WorkFlow", Lang.Label("Tarefa"), Lang.Label("Pausar"), this.btnSolicitarPausa, false);
            BotaoRibbonHelper.CriarBotao(abaTarefa, "Encerrar_WorkFlow", Lang.Label("Tarefa"), Lang.Label("Abortar"), this.btnAbortarTarefa, false);
            BotaoRibbonHelper.CriarBotao(abaTarefa, "Abortar_Workflow", Lang.Label("Tarefa"), Lang.Label("Cancelar"), this.btnSolicitarCancelar, false);
            BotaoRibbonHelper.CriarBotao(abaTarefa, "Concluir_Workflow", Lang.Label("Tarefa"), Lang.Label("Concluir"), this.btnFinalizarTarefa, false);
            BotaoRibbonHelper.CriarSeparador(abaTarefa);
            BotaoRibbonHelper.CriarBotao(abaTarefa, "Trocar_Usuario_WorkFlow", Lang.Label("Solicitar"), Lang.Label("Trocar_de_Usuario_ML"), this.btnSolicitarTroca,false);
            BotaoRibbonHelper.CriarBotao(abaTarefa, "Alterar_Prioridade_WorkFlow", Lang.Label("Solicitar"), Lang.Label("Alterar_Prioridade_ML"), this.btnSolicitarPrioridade, false);
            BotaoRibbonHelper.CriarBotao(abaTarefa, "Alterar_Prazo_WorkFlow", Lang.Label("Solicitar"), Lang.Label("Alterar_Prazo_ML"), this.btnSolicitarPrazo, false);
            BotaoRibbonHelper.CriarSeparador(abaTarefa);

            BotaoRibbonHelper.CriarBotao(abaTarefa, "Editar", Lang.Label("Caso"), Lang.Label("Anotacoes"), this.btnAnotacoesDoCaso, false);
            BotaoRibbonHelper.CriarBotao(abaTarefa, "Ico_ArquivosDeDadosDocumentos", Lang.Label("Caso"), Lang.Label("Arquivos_Publicos_ML"), this.btnArquivosPublicos,false);
            this.abas.Add(abaTarefa);
            #endregion
        }     
        #endregion

        /// <summary>Draws the task's node in the style of its status (the same styles as the case's lanes).</summary>
        private void PreencherNodeTarefa()
        {
            nodeTarefa.ShapeStyle = TarefaHelper.GetStyle(TarefaCaso.Status);
        }

        private void PreencherCamposDaTarefa()
        {
            tbNomeTarefa.Text = TarefaCaso.Nome;
            tbDescricao.Text = TarefaCaso.Descricao;
            tbCaso.Text = TarefaCaso.Caso;
            tbEquipe.Text = TarefaCaso._tipoEquipe;

            if (TarefaCaso.Status != StatusTarefa.Finalizada)
            {
                
                // DataNotificar is read with .Value, so a task that is not finished needs a notify
                // date. Only EmAndamento is moved to Proxima_do_Prazo. This changes the status in
                // memory only, and nothing is saved here.
                if (DateTime.Now >= TarefaCaso.DataNotificar.Value &&
                    TarefaCaso.Status == StatusTarefa.EmDia)
                {
                    TarefaCaso.Status = StatusTarefa.Vencendo;
                }
            }            
            tbStatus.Text = TarefaHelper.GetStringStatus(TarefaCaso.Status);
            tbTipo.Text = TarefaHelper.GetStringTipo(TarefaCaso.TipoTarefa);
            tbPrevisaoFim.Text = TarefaCaso.DataFimPrevisto.HasValue ? TarefaCaso.DataFimPrevisto.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture) : String.Empty;

            
            if (TarefaCaso.Status == StatusTarefa.EmEspera || TarefaCaso.Status == StatusTarefa.EmEsperaGateway)
            {
                labelDataInicio.Text = Lang.Label("Data_Prevista_de_Inicio");
                tbTempoRestante.Text = Lang.Label("Nao_Iniciada");
            }
            else
            {
                labelDataInicio.Text = Lang.Label("Data_de_Inicio_DP");
                tbTempoRestante.Text = TarefaCaso.DataFimPrevisto.HasValue ? PrepararTempoRestanteDaTarefa() : String.Empty;
            }
            // DataInicio is read with .Value, so every task shown in this window needs a start
            // date.
            tbDataInicio.Text = TarefaCaso.DataInicio.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture);

            if (TarefaCaso.Status == StatusTarefa.Finalizada)
            {
                tbPrevisaoFim.Text = !TarefaCaso.DataFimPrevisto.HasValue ? Lang.Label("Concluida") : TarefaCaso.DataFimPrevisto.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture);
                tbDataFim.Text = TarefaCaso.DataFim.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture);

                tbTempoRestante.Text = Lang.Label("Finalizada");
            }
            else if (TarefaCaso.Status == StatusTarefa.Atrasada)
            {
                tbTempoRestante.Text = Lang.Label("Atrasada");
            }
            else
            {
                tbDataFim.Text = Lang.Label("Nao_Concluida");
            }

            PreencherNodeTarefa();
            CarregarComentariosDaTarefa();
            CarregarHistoricoDeAcoesDaTarefa();

            switch (TarefaCaso.Periodo)
            {
                case TipoPeriodo.Horas: tbPrazo.Text = TarefaCaso.Prazo.ToString() + " " + Lang.Label("Horas"); break;
                case TipoPeriodo.Dias: tbPrazo.Text = TarefaCaso.Prazo.ToString() + " " + Lang.Label("Dias"); break;
                case TipoPeriodo.Semanas: tbPrazo.Text = TarefaCaso.Prazo.ToString() + " " + Lang.Label("Semanas"); break;
                case TipoPeriodo.Meses: tbPrazo.Text = TarefaCaso.Prazo.ToString() + " " + Lang.Label("Meses"); break;
               
            }
        }


        /// <summary>
        /// Remaining time is the planned end minus now. Example: 1 day, 3 hours and 20 minutes left
        /// gives days 1, hours 3, minutes 20. Once the date has passed, the parts come out
        /// negative.
        /// </summary>
        private string PrepararTempoRestanteDaTarefa()
        {
            long tempoRestante = TarefaCaso.DataFimPrevisto.Value.Ticks - DateTime.Now.Ticks;

            TimeSpan times = new TimeSpan(tempoRestante);

            // Days below 1, including negative values, use the hours-and-minutes text.
            if (times.Days < 1)
            {
                return Lang.Label("P0_Horas_e_P1_Minutos", times.Hours.ToString(), times.Minutes.ToString());
            }
            else
            {
                return Lang.Label("P0_Dias_P1_Horas_e_P2_Minutos", times.Days.ToString(), times.Hours.ToString(), times.Minutes.ToString());
            }
        }

        /// <summary>
        /// Metodo que preenche o historico de acoes da tarefa no DataGridView;
        /// </summary>
        private void CarregarHistoricoDeAcoesDaTarefa()
        {
            List<LogTarefa> historico = WorkFlowBO.GetHistoricoDeAcoesDaTarefa(TarefaCaso.IdCaso, TarefaCaso.IdTarefa, App.ConfiguracaoCaseboard.Conexao);

            RegistroServidorLicencaHelper helper = new RegistroServidorLicencaHelper();

            foreach (LogTarefa item in historico)
            {
                // Each log user's full name is looked up by id, one lookup per row.
                item.NomeUsuario = helper.GetUsuario(item.UsuarioID).NomeCompleto;
            }

            // ItemsSource is cleared first so the grid rebinds even when a new sequence replaces
            // the old one.
            this.dtHistoricoCaso.ItemsSource = null;
            this.dtHistoricoCaso.ItemsSource = historico.OrderByDescending(x => x.Data);
        }

        private void CarregarComentariosDaTarefa()
        {
            tvComentarios.Items.Clear();

            List<ComentarioTarefa> comentarios = WorkFlowBO.GetComentariosDaTarefa(TarefaCaso.IdCaso, TarefaCaso.IdTarefa, App.ConfiguracaoCaseboard.Conexao);

            if (comentarios.Count == 0)
            {
                return;
            }

            foreach (var comentario in comentarios)
            {
                TreeViewItem tvi = new TreeViewItem()
                {
                    Header = new UCItemNotificacao(comentario.Comentario, 0, "Informacao", comentario.DataCriacao),
                    Tag = comentario
                };
                tvi.MouseDoubleClick += TviComentario_MouseDoubleClick;
                tvComentarios.Items.Add(tvi);
            }
        }

        private void CarregarDocumentosDaTarefa(int idTarefa)
        {
            // The provider and interface names must match the standard model entries exactly. If
            // they do not, FirstOrDefault returns null and the next line throws.
            ItemPadrao itemPadraoWorkFlow = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            EntidadePadrao entidadePadraoCaso = itemPadraoWorkFlow.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            EntidadeModelo entidadeModeloCaso = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoCaso.NomeNoCaseboard);

            AtributoPadrao attPadraoPastaDoCaso = itemPadraoWorkFlow.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Pasta do Caso");
            string atributoPastaDoCasoNoModelo = ModeloHelper.GetAtributoModelo(entidadeModeloCaso, attPadraoPastaDoCaso.NomeNoCaseboard).Nome;
            string tabela = entidadeModeloCaso.NomeTabelaBanco;

            this.TarefaCaso.DocumentosTarefa = WorkFlowBO.GetDocumentosDaTarefa(idTarefa,
                                                        TarefaCaso.IdCaso,
                                                        atributoPastaDoCasoNoModelo,
                                                        tabela,
                                                        App.ConfiguracaoCaseboard.Conexao);

            if (this.TarefaCaso.DocumentosTarefa != null)
            {
                foreach (DocumentoWorkFlow documento in this.TarefaCaso.DocumentosTarefa)
                {
                    TreeViewItem tviDocumento = new TreeViewItem()
                    {
                        Header = new UCTreeViewItemDocumentacao(documento.Nome + " (0 / " + documento.Quantidade.ToString() + ")",
                                                                WorkFlowBO.GetTipoDeDocumento(documento.IdTipoDocumento, App.ConfiguracaoCaseboard.Conexao), documento),
                        IsExpanded = true,
                        Tag = documento
                    };

                    ResgatarArquivosDaTarefa(tviDocumento, documento);

                    ((UCTreeViewItemDocumentacao)tviDocumento.Header).btnAdicionar.Click += BtnAdicionar_Click;

                    tvDocumentosTarefa.Items.Add(tviDocumento);
                }
            }

            TreeViewItem tviArquivosOutros = GestorHelper.GetArquivosOutrosDaTarefa(
                this.TarefaCaso,
                new RoutedEventHandler(BtnRemover_Click),
                new RoutedEventHandler(BtnAdicionar_Click),
                new MouseButtonEventHandler(TviArquivo_MouseDoubleClick));

            if(tviArquivosOutros != null)
            {
                tvDocumentosTarefa.Items.Add(tviArquivosOutros);
            }
        }

        private void ResgatarArquivosDaTarefa(TreeViewItem tviDocumento, DocumentoWorkFlow documento)
        {
            List<ArquivoTarefa> arquivosVinculados = ArquivoCasoHelper.GetArquivos(ArquivoCaso.Tarefa, this.TarefaCaso.IdCaso, this.TarefaCaso.IdTarefa, documento.IdBanco);

            if (arquivosVinculados.Count != 0)
            {
                foreach (ArquivoTarefa arquivo in arquivosVinculados)
                {
                    TreeViewItem tviArquivo = new TreeViewItem()
                    {
                        Header = new UCTreeViewItemArquivo(arquivo),
                        Tag = arquivo
                    };

                    ((UCTreeViewItemArquivo)(tviArquivo.Header)).btnRemover.Click += BtnRemover_Click;
                    tviArquivo.MouseDoubleClick += TviArquivo_MouseDoubleClick;

                    tviDocumento.Items.Add(tviArquivo);
                }

                ((UCTreeViewItemDocumentacao)(tviDocumento.Header)).tbNome.Text = documento.Nome + " (" + tviDocumento.Items.Count.ToString() + "/" + documento.Quantidade.ToString() + ")";
            }
        }

        /// <summary>
        /// Starts the forward walk from each incoming link of this task that has a real
        /// predecessor. Subflow checks run first for the nodes that follow it. The date passed on
        /// is the actual end date when there is one, otherwise the planned end.
        /// </summary>
        private void PrepararSequenciaDoFluxo()
        {
            List<ItemSequencia> sequenciaCompletaDoFluxoDoCaso = WorkFlowBO.GetSequenciaDoCaso(TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            var sequenciaDaTarefa = sequenciaCompletaDoFluxoDoCaso.Where(x => x.IdItem == TarefaCaso.IdTarefa);

            List<int> idsPercorridos = new List<int>();
            encerramentoDoCasoRealizado = false;
            idsPercorridos.Add(TarefaCaso.IdTarefa);

            foreach (ItemSequencia itemAnterior in sequenciaDaTarefa.Where(x => x.IdAnterior != 0))
            {
                ItemSequencia itemProximo = itemAnterior;

                GestorHelper.RealizarValidacoesParaSubFluxo(sequenciaCompletaDoFluxoDoCaso.Where(x => x.IdItem == itemProximo.IdPosterior), TarefaCaso.IdCaso);

                IrParaOProximoNaSequencia(itemProximo, TarefaCaso.DataFim == null ? TarefaCaso.DataFimPrevisto : TarefaCaso.DataFim, sequenciaCompletaDoFluxoDoCaso, idsPercorridos);
            }
        }

        /// <summary>
        /// Walks the flow forward from itemProximo, updating the next node's start date, status and
        /// notifications, then recurses into that node's own outgoing links. idsPercorridos
        /// collects every visited id and is shared across the whole walk, so each node is expanded
        /// at most once even when branches meet again or form a loop.
        /// </summary>
        private void IrParaOProximoNaSequencia(ItemSequencia itemProximo,
                                               DateTime? dataFimPrevisto,
                                               List<ItemSequencia> sequencias,
                                               List<int> idsPercorridos)
        {
            var proximasSequencias = default(IEnumerable<ItemSequencia>);
            var dataFimPrevistoDaTarefa = new DateTime();

            // IdPosterior 0 marks an edge into the end of the flow. Reaching it only closes the
            // case when every exit node is done.
            if (itemProximo.IdPosterior == 0)
            {
                if (VerificaCondicaoParaFinalizarCaso(sequencias))
                {
                    RealizarProcessoDeEncerramentoDeCaso();
                }
                return;
            }

            if (VerificaSeProximoItemEhTarefa(itemProximo.IdPosterior))
            {
                var tarefaCaso = WorkFlowBO.GetTarefaDoCaso(itemProximo.IdPosterior, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                tarefaCaso.DataInicio = dataFimPrevisto;

                proximasSequencias = sequencias.Where(x => x.IdItem == tarefaCaso.IdTarefa);

                // statusTarefa is the boolean status reported for the predecessor
                // (itemProximo.IdItem), not for the successor loaded above. It decides both
                // whether the successor is started and whether the walk keeps going past it.
                bool statusTarefa = WorkFlowBO.GetStatusDaTarefa(itemProximo.IdItem, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                bool tipoNode = WorkFlowBO.GetTipoNodePeloID(itemProximo.IdItem, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao) == TipoNode.Gateway;

                // A successor that is already Finalizada behind a gateway is reopened here: it
                // restarts if automatic and startable, otherwise it goes back to NaoIniciada.
                if (statusTarefa && tipoNode && tarefaCaso.Status == StatusTarefa.Finalizada)
                {
                    if (ValidarInicioDaTarefa(tarefaCaso) &&
                        tarefaCaso.Automatico &&
                        statusTarefa &&
                        tipoNode)
                    {
                        IniciarTarefaAutomatica(tarefaCaso);
                    }
                    else
                    {
                        tarefaCaso.Status = StatusTarefa.EmEspera;
                    }

                    WorkFlowBO.AlterarStatusDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
                }

                idsPercorridos.Add(tarefaCaso.IdTarefa);

                //Gateway Or Paralelo//

                if (VerificaSeItemEhGatewayParalelo(itemProximo.IdItem))
                {
                    if (tarefaCaso.Automatico && VerificaStatusGatewayParalelo(itemProximo.IdItem))
                    {
                        if (ValidarInicioDaTarefa(tarefaCaso))
                        {
                            IniciarTarefaAutomatica(tarefaCaso);
                        }
                    }
                    else
                    {
                        if (ValidarInicioDaTarefa(tarefaCaso))
                        {
                            GerarNotificacao(tarefaCaso, TipoNotificacao.Notificacao, Lang.Message("A_tarefa_P0_esta_pronta_para_ser_iniciada_Clique_para_visualizar_a_tarefa", tarefaCaso.Nome));
                        }
                    }
                }
                else
                {
                    //Se a tarefa atual ja estiver finalizada e a proxima for automatica//

                    if (itemProximo.IdItem == TarefaCaso.IdTarefa && TarefaCaso.Status == StatusTarefa.Finalizada && tarefaCaso.Automatico)
                    {
                        IniciarTarefaAutomatica(tarefaCaso);
                    }
                    else if (ValidarInicioDaTarefa(tarefaCaso) &&
                             statusTarefa &&
                             tarefaCaso.Status != StatusTarefa.EmEsperaGateway)
                    {
                        GerarNotificacao(tarefaCaso, TipoNotificacao.Notificacao, Lang.Message("A_tarefa_P0_esta_pronta_para_ser_iniciada_Clique_para_visualizar_a_tarefa", tarefaCaso.Nome));
                    }
                }

                // When the successor may start but its predecessor is not yet done, the walk stops
                // on this branch and leaves the dates unsaved. Its successors are updated later,
                // once that predecessor finishes.
                if (ValidarInicioDaTarefa(tarefaCaso) && !statusTarefa && tarefaCaso.Status != StatusTarefa.EmEsperaGateway)
                {
                    dataFimPrevistoDaTarefa = dataFimPrevisto.Value;
                    return;
                }
                else
                {
                    // The successor's planned end becomes the start date for the nodes after it,
                    // so dates ripple down the chain. Example: a task planned to end on day 10
                    // makes the next task start on day 10.
                    dataFimPrevistoDaTarefa = tarefaCaso.DataFimPrevisto.Value;
                    WorkFlowBO.AlterarDatasDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            else if (VerificaSeProximoItemEhSubfluxo(itemProximo.IdPosterior))
            {
                var tarefaCaso = WorkFlowBO.GetTarefaDoCaso(itemProximo.IdPosterior, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                tarefaCaso.DataInicio = dataFimPrevisto;

                proximasSequencias = sequencias.Where(x => x.IdItem == tarefaCaso.IdTarefa);
                idsPercorridos.Add(tarefaCaso.IdTarefa);

                // A subflow still A_Definir cannot produce tasks yet, so the code only warns the
                // team and saves the new dates.
                if (tarefaCaso.DefinicaoSubfluxo == DefinicaoSubfluxo.Caso)
                {
                    if (ValidarInicioDaTarefa(tarefaCaso) && tarefaCaso.Status != StatusTarefa.EmEsperaGateway)
                    {
                        GerarNotificacao(tarefaCaso, TipoNotificacao.Notificacao, Lang.Message("O_subfluxo_P0_precisa_ser_definido_para_incluir_novas_tarefas_ao_caso_P1_Verifique_sua_agenda", tarefaCaso.Nome, TarefaCaso.Caso));
                    }

                    dataFimPrevistoDaTarefa = tarefaCaso.DataFimPrevisto.Value;
                    WorkFlowBO.AlterarDatasDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
                }
                else
                {
                    // A subflow that is already defined is itself marked EmAndamento as soon as
                    // its predecessors allow it. The tasks inside it carry the real work.
                    if (ValidarInicioDaTarefa(tarefaCaso) && tarefaCaso.Status != StatusTarefa.EmEsperaGateway)
                    {
                        tarefaCaso.DataInicio = DateTime.Now;
                        tarefaCaso.Status = StatusTarefa.EmDia;
                        WorkFlowBO.AlterarStatusDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
                    }

                    dataFimPrevistoDaTarefa = tarefaCaso.DataFimPrevisto.Value;
                    WorkFlowBO.AlterarDatasDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            else
            {
                var gatewayCaso = WorkFlowBO.GetTarefaDoCaso(itemProximo.IdPosterior, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                gatewayCaso.DataInicio = dataFimPrevisto;

                proximasSequencias = sequencias.Where(x => x.IdItem == gatewayCaso.IdTarefa);
                idsPercorridos.Add(gatewayCaso.IdTarefa);

                // A parallel gateway completes itself as soon as all of its inputs allow, so its
                // branches go on without a user decision.
                if (gatewayCaso.TipoGateway == TipoGateway.Paralelo)
                {
                    if (ValidarInicioDaTarefa(gatewayCaso))
                    {
                        gatewayCaso.Status = StatusTarefa.Finalizada;
                        WorkFlowBO.AlterarStatusDaTarefa(gatewayCaso, App.ConfiguracaoCaseboard.Conexao);
                    }
                }

                // A gateway that is not parallel and follows the just-finished task waits for a
                // user decision. It is set EmAndamento and the team is notified.
                if (itemProximo.IdItem == TarefaCaso.IdTarefa && TarefaCaso.Status == StatusTarefa.Finalizada && gatewayCaso.TipoGateway != TipoGateway.Paralelo)
                {
                    gatewayCaso.Status = StatusTarefa.EmDia;
                    WorkFlowBO.AlterarStatusDaTarefa(gatewayCaso, App.ConfiguracaoCaseboard.Conexao);
                    GerarNotificacao(gatewayCaso, TipoNotificacao.Notificacao, Lang.Message("O_gateway_P0_no_caso_P1_esta_pendente_de_uma_tomada_de_decisao_Clique_duas_vezes_para_visualizar", gatewayCaso.Nome, TarefaCaso.Caso));
                }


                dataFimPrevistoDaTarefa = dataFimPrevisto.Value;
                WorkFlowBO.AlterarDatasDaTarefa(gatewayCaso, App.ConfiguracaoCaseboard.Conexao);
            }
            //Metodo Principal//

            foreach (ItemSequencia proximaSequencia in proximasSequencias.Where(x => x.IdItem != TarefaCaso.IdTarefa))
            {
                // IdPosterior is read with .Value here, so this assumes the value is never null.
                if (!idsPercorridos.Contains(proximaSequencia.IdPosterior.Value))
                {
                    if (proximaSequencia.IdPosterior != 0)
                    {
                        IrParaOProximoNaSequencia(proximaSequencia, dataFimPrevistoDaTarefa, sequencias, idsPercorridos);
                    }
                }

                // Each end-of-flow link found during the walk triggers the case-closing check
                // again; the case itself is closed only once per walk.
                if (proximaSequencia.IdPosterior == 0)
                {
                    if (VerificaCondicaoParaFinalizarCaso(sequencias))
                    {
                        RealizarProcessoDeEncerramentoDeCaso();
                    }
                }
            }
        }

        /// <summary>
        /// The pending-conclusion record and the PendenciasFinalizacao status are written before
        /// the user is asked anything. If the user answers No or cancels the dialog, the case stays
        /// in that pending state.
        /// </summary>
        private void RealizarProcessoDeEncerramentoDeCaso() 
        {
            if (encerramentoDoCasoRealizado)
            {
                return;
            }
            encerramentoDoCasoRealizado = true;

            WorkFlowBO.InserirPendenciaDeConclusaoDoCaso(TarefaCaso.IdCaso, TarefaCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);

            WorkFlowBO.AlterarStatusDoCaso(TarefaCaso.IdCaso, StatusCaso.EmFinalizacao, App.ConfiguracaoCaseboard.Conexao);
            
            if (CbMessageBox.Show(Lang.Message("O_fluxo_de_tarefas_do_caso_P0_esta_sendo_finalizado_Deseja_incluir_informacoes_sobre_a_conclusao_do_caso", TarefaCaso.Caso),
                                  Lang.Label("Gestor_de_Casos"),
                                  MessageBoxBotao.Confirmacao,
                                  MessageBoxImagem.Pergunta) == MessageBoxResult.No)
            {
                return;
            }
            
            bool? resultado = new ConclusoesCaso(TarefaCaso.IdCaso).ShowDialog();

            if (resultado != true)
            {
                return;
            }

            ItemPadrao itemPadraoWorkFlow = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            EntidadePadrao entidadePadraoCaso = itemPadraoWorkFlow.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            EntidadeModelo entidadeModeloCaso = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoCaso.NomeNoCaseboard);


            AtributoPadrao attPadraoDtFimPrevisto = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso")
                                                    .Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso")
                                                    .Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim Previsto");

            AtributoModelo attModeloDtFimPrevisto = ModeloHelper.GetAtributoModelo(entidadeModeloCaso, attPadraoDtFimPrevisto.NomeNoCaseboard);

            // The case counts as late when its planned end date stored in the model table is
            // earlier than now.
            if (WorkFlowBO.GetDataFimPrevistoDoCaso(TarefaCaso.IdCaso, attModeloDtFimPrevisto.Nome, entidadeModeloCaso.NomeTabelaBanco, App.ConfiguracaoCaseboard.Conexao) < DateTime.Now)
            {
                WorkFlowBO.AlterarStatusDoCaso(TarefaCaso.IdCaso, StatusCaso.FinalizadoComAtraso, App.ConfiguracaoCaseboard.Conexao);
            }
            else
            {
                WorkFlowBO.AlterarStatusDoCaso(TarefaCaso.IdCaso, StatusCaso.Finalizado, App.ConfiguracaoCaseboard.Conexao);
            }

            AtributoPadrao attPadraoDtFim = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso")
                                                .Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso")
                                                .Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim");

            AtributoModelo attModeloDtFim = ModeloHelper.GetAtributoModelo(entidadeModeloCaso, attPadraoDtFim.NomeNoCaseboard);

            WorkFlowBO.AlterarDataFimDoCaso(TarefaCaso.IdCaso, entidadeModeloCaso.NomeTabelaBanco, attModeloDtFim.Nome, App.ConfiguracaoCaseboard.Conexao);
            WorkFlowBO.RemoverPendenciaDeConclusaoDoCaso(TarefaCaso.IdCaso, TarefaCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);
        }
        /// <summary>
        /// Closes a subflow that comes before the given sequence once it has begun. NaoIniciada and
        /// Pendente subflows are left alone. A late subflow ends as ConcluidaComAtraso instead of
        /// Finalizada.
        /// </summary>
        private void RealizarValidacoesParaSubFluxo(IEnumerable<ItemSequencia> sequenciaTarefa)
        {
            (bool existeSubfluxo, int idSubfluxo) = VerificaSeExisteSubfluxoAntesDeTarefa(sequenciaTarefa);

            if (!existeSubfluxo)
            {
                return;
            }

            TarefaCaso tarefaCasoSubfluxo = WorkFlowBO.GetTarefaDoCaso(idSubfluxo, this.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            if (tarefaCasoSubfluxo.Status == StatusTarefa.EmEspera ||
                tarefaCasoSubfluxo.Status == StatusTarefa.EmEsperaGateway)
            {
                return;
            }

            tarefaCasoSubfluxo.DataFim = DateTime.Now;
            tarefaCasoSubfluxo.Status = (tarefaCasoSubfluxo.DataFimPrevisto < DateTime.Now ? StatusTarefa.FinalizadaComAtraso : StatusTarefa.Finalizada);

            WorkFlowBO.AlterarStatusDaTarefa(tarefaCasoSubfluxo, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Returns the first predecessor whose node type is Subfluxo, or (false, 0) when there is
        /// none.
        /// </summary>
        private (bool Item1, int Item2) VerificaSeExisteSubfluxoAntesDeTarefa(IEnumerable<ItemSequencia> sequenciaTarefa)
        {
            foreach (int? idItemAnterior in sequenciaTarefa.Where(x => x.IdAnterior != 0).Select(x => x.IdAnterior))
            {
                int idAnterior = idItemAnterior.Value;

                TipoNode TipoNode = WorkFlowBO.GetTipoNodePeloID(idAnterior, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

                if (TipoNode == TipoNode.Subfluxo)
                {
                    return (true, idAnterior);
                }
            }
            return (false, 0);
        }

        private bool VerificaSeProximoItemEhSubfluxo(int? idPosterior)
        {
            TipoNode TipoNode = WorkFlowBO.GetTipoNodePeloID(idPosterior, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            if (TipoNode == TipoNode.Subfluxo)
            {
                return true;
            }

            return false;
        }

        private void IniciarTarefaAutomatica(TarefaCaso tarefaCaso)
        {
            tarefaCaso.Status = StatusTarefa.EmDia;
            WorkFlowBO.AlterarStatusDaTarefa(tarefaCaso, App.ConfiguracaoCaseboard.Conexao);
            GerarNotificacao(tarefaCaso, TipoNotificacao.Notificacao, Lang.Message("A_tarefa_P0_foi_iniciada_automaticamente_Verifique_sua_agenda", tarefaCaso.Nome));
        }

        private bool VerificaStatusGatewayParalelo(int idItem)
        {
            if (WorkFlowBO.GetStatusDaTarefa(idItem, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao))
            {
                return true;
            }
            return false;
        }

        private bool VerificaSeItemEhGatewayParalelo(int idItem)
        {
            if (WorkFlowBO.GetTipoDeGateway(idItem, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao) == TipoGateway.Paralelo)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only users whose dictionary value is true and who are not administrators get a
        /// notification. With excluirUsuario set, the logged-in user is left out as well.
        /// Administrators are notified separately.
        /// </summary>
        private void GerarNotificacao(TarefaCaso tarefaCaso, TipoNotificacao tipo, string notificacao, bool excluirUsuario = false)        
        {
            var helper = new RegistroServidorLicencaHelper();

            IDictionary<int, bool> usuariosDaTarefa = WorkFlowBO.GetUsuariosDaTarefa(tarefaCaso.IdTarefa, tarefaCaso.IdCaso, tarefaCaso.EquipeID, App.ConfiguracaoCaseboard.Conexao);

            if (excluirUsuario)
            {
                foreach (var usuario in usuariosDaTarefa.Where(x => x.Key != App.UsuarioLogado.UsuarioID && x.Value && !helper.GetUsuario(x.Key).Administrador))
                {
                    WorkFlowBO.InserirNotificacaoDoUsuario(new NotificacaoWorkFlow
                    {
                        IdCaso = tarefaCaso.IdCaso,
                        IdTarefa = tarefaCaso.IdTarefa,
                        Notificacao = notificacao,
                        Tipo = tipo,
                        UsuarioIDNotificado = usuario.Key,
                        DataHora = DateTime.Now
                    }, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            else
            {
                foreach (var usuario in usuariosDaTarefa.Where(x =>  x.Value && !helper.GetUsuario(x.Key).Administrador))
                {
                    WorkFlowBO.InserirNotificacaoDoUsuario(new NotificacaoWorkFlow
                    {
                        IdCaso = tarefaCaso.IdCaso,
                        IdTarefa = tarefaCaso.IdTarefa,
                        Notificacao = notificacao,
                        Tipo = tipo,
                        UsuarioIDNotificado = usuario.Key,
                        DataHora = DateTime.Now
                    }, App.ConfiguracaoCaseboard.Conexao);
                }
            }
        }

        private Boolean ValidarInicioDaTarefa(TarefaCaso tarefaCaso)
        {
            List<int> idTarefaAnterior = WorkFlowBO.GetIdTarefaAnterior(tarefaCaso.IdTarefa, tarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            // An id of 0 among the predecessors marks a task placed right after the flow's start,
            // so it may start whatever the other predecessors are.
            if (idTarefaAnterior.Contains(0))
            {
                return true;
            }

            if (idTarefaAnterior.Count == 0)
            {
                return true;
            }

            List<int> statusAnteriores = WorkFlowBO.GetStatusTarefas(idTarefaAnterior, tarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            // This checks the window's own task, not the tarefaCaso argument, so a Pendente task
            // open in this window blocks every successor checked from here.
            if (TarefaCaso.Status == StatusTarefa.EmEsperaGateway)
            {
                return false;
            }
            else if (!ValidarStatusTarefasAnteriores(statusAnteriores))
            {
                return false;
            }

            return true;
        }

        private Boolean ValidarStatusTarefasAnteriores(List<int> statusAnteriores)
        {
            // Any predecessor with status 0, 1, 2, 3, 5 or 6 blocks the start. Other values such
            // as 4 or 8 let it through, as long as not every value is 7.
            if (statusAnteriores.Any(x => x == 0))
            {
                return false;
            }

            if (statusAnteriores.Any(x => x == 1))
            {
                return false;
            }

            if (statusAnteriores.Any(x => x == 2))
            {
                return false;
            }

            if (statusAnteriores.Any(x => x == 3))
            {
                return false;
            }

            if (statusAnteriores.Any(x => x == 5))
            {
                return false;
            }

            if (statusAnteriores.Any(x => x == 6))
            {
                return false;
            }

            // A list made only of status 7 blocks the start, while a mix of 7 and an allowed
            // status passes. An empty list gives 0 == 0 and also returns false, but the caller
            // already returns true before it gets here with an empty list.
            if (statusAnteriores.Count(x => x == 7) == statusAnteriores.Count)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The case may close only when this task is not Pendente, at least one exit node is
        /// Finalizada, a lone exit node is not Pendente, and every exit node reports the boolean
        /// status true.
        /// </summary>
        private bool VerificaCondicaoParaFinalizarCaso(List<ItemSequencia> sequencias)
        {
            if (TarefaCaso.Status == StatusTarefa.EmEsperaGateway)
            {
                return false;
            }

            var tarefasSemSaida = sequencias.Where(x => x.IdPosterior == 0)
                                            .Select(x => x.IdItem).ToList();

            List<bool> statusDasTarefasSemSaida = new List<bool>();
            List<StatusTarefa> status = new List<StatusTarefa>();

            foreach (int idItem in tarefasSemSaida)
            {
                statusDasTarefasSemSaida.Add(WorkFlowBO.GetStatusDaTarefa(idItem, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao));
            }

            foreach (int idItem in tarefasSemSaida)
            {
                StatusTarefa item = WorkFlowBO.GetStatusTarefa(idItem, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

                if (!status.Contains(item))
                {
                    status.Add(item);
                }
            }

            if (!status.Any(s => s == StatusTarefa.Finalizada))
            {
                return false;
            }

            if (tarefasSemSaida.Count.Equals(1) && WorkFlowBO.GetStatusTarefa(tarefasSemSaida[0], TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao) == StatusTarefa.EmEsperaGateway)
            {
                return false;
            }

            if (statusDasTarefasSemSaida.Where(x => x == true).Count() == statusDasTarefasSemSaida.Count)
            {
                return true;
            }

            return false;
        }

        private bool VerificaSeProximoItemEhTarefa(int? idPosterior)
        {
            TipoNode TipoNode = WorkFlowBO.GetTipoNodePeloID(idPosterior, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            if (TipoNode == TipoNode.Tarefa)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The order matters. Status and DataFim must be set before AtualizarStatusDaTarefa, which
        /// saves them and walks the flow using DataFim as the start date for the next tasks. Open
        /// requests are deleted because they no longer apply to a finished task.
        /// </summary>
        private void AtualizarStatusDaTarefaFinalizada()
        {
            // Only a task already marked Atrasada finishes as ConcluidaComAtraso, so the late
            // state has to be set before finishing.
            if (TarefaCaso.Status == StatusTarefa.Atrasada)
            {
                TarefaCaso.Status = StatusTarefa.FinalizadaComAtraso;
                GerarNotificacao(TarefaCaso, TipoNotificacao.Notificacao, Lang.Message("Tarefa_P0_finalizada_com_atraso_no_caso_P1_pelo_usuario_P2",
                        TarefaCaso.Nome, TarefaCaso.Caso, App.UsuarioLogado.NomeCompleto), true);
                GerarRegistroLogDaTarefa(Lang.Message("Tarefa_P0_finalizada_com_atraso", TarefaCaso.Nome), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
            }
            else
            {
                TarefaCaso.Status = StatusTarefa.Finalizada;
                GerarNotificacao(TarefaCaso, TipoNotificacao.Notificacao, Lang.Message("Tarefa_P0_finalizada_no_caso_P1_pelo_usuario_P2",
                        TarefaCaso.Nome, TarefaCaso.Caso, App.UsuarioLogado.NomeCompleto), true);
                GerarRegistroLogDaTarefa(Lang.Message("Tarefa_P0_finalizada_com_sucesso", TarefaCaso.Nome), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
            }

            WorkFlowBO.ExcluirSolicitacoesWorkFlow(TarefaCaso.IdCaso, TarefaCaso.IdTarefa, App.ConfiguracaoCaseboard.Conexao);
            TarefaCaso.DataFim = DateTime.Now;

            AtualizarStatusDaTarefa();
            CbMessageBox.Show(Lang.Message("Tarefa_finalizada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            CarregarHistoricoDeAcoesDaTarefa();
        }

        private void AtualizarStatusDaTarefaIniciada()
        {
            TarefaCaso.Status = StatusTarefa.EmDia;
            TarefaCaso.DataInicio = DateTime.Now;

            AtualizarStatusDaTarefa();

            GerarRegistroLogDaTarefa(Lang.Message("Tarefa_P0_inicializada_com_sucesso", TarefaCaso.Nome), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
            GerarNotificacaoParaOsAdministradores(Lang.Message("Tarefa_P0_inicializada_no_caso_P1_pelo_usuario_P2",
                                                       TarefaCaso.Nome, TarefaCaso.Caso, App.UsuarioLogado.NomeCompleto));

            GerarNotificacao(TarefaCaso, TipoNotificacao.Notificacao, Lang.Message("Tarefa_P0_inicializada_no_caso_P1_pelo_usuario_P2",
                       TarefaCaso.Nome, TarefaCaso.Caso, App.UsuarioLogado.NomeCompleto), true);

            CbMessageBox.Show(Lang.Message("Tarefa_iniciada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
            CarregarHistoricoDeAcoesDaTarefa();
        }

        private void GerarNotificacaoParaOsAdministradores(string notificacao)
        {
            var helper = new RegistroServidorLicencaHelper();

            foreach (var administrador in helper.GetUsuarios().Where(x => x.Administrador))
            {
                WorkFlowBO.InserirNotificacaoDoUsuario(new NotificacaoWorkFlow
                {
                    IdCaso = TarefaCaso.IdCaso,
                    IdTarefa = TarefaCaso.IdTarefa,
                    Notificacao = notificacao,
                    Tipo = TipoNotificacao.Notificacao,
                    UsuarioIDNotificado = administrador.UsuarioID
                }, App.ConfiguracaoCaseboard.Conexao);
            }
        }

        /// <summary>
        /// Refreshes the fields first, because PreencherCamposDaTarefa may move EmAndamento to
        /// Proxima_do_Prazo. It then saves and walks the flow from the status it just saved.
        /// </summary>
        private void AtualizarStatusDaTarefa()
        {
            PreencherCamposDaTarefa();
            WorkFlowBO.AlterarStatusDaTarefa(TarefaCaso, App.ConfiguracaoCaseboard.Conexao);
            PrepararSequenciaDoFluxo();
            CarregarHistoricoDeAcoesDaTarefa();
        }
        /// <summary>
        /// The parameterless overload guards the manual Start button and shows a message on
        /// refusal. The overload that takes a task is the silent check used during the flow walk.
        /// </summary>
        private Boolean ValidarInicioDaTarefa()
        {
            if (TarefaCaso.Status == StatusTarefa.Finalizada)
            {
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_iniciar_uma_tarefa_ja_finalizada"));
                return false;
            }

            if (TarefaCaso.Status == StatusTarefa.EmDia ||
                TarefaCaso.Status == StatusTarefa.Atrasada ||
                TarefaCaso.Status == StatusTarefa.Vencendo)
            {
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_iniciar_uma_tarefa_ja_inicializada"));
                return false;
            }

            List<int> idTarefaAnterior = WorkFlowBO.GetIdTarefaAnterior(TarefaCaso.IdTarefa, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            if (idTarefaAnterior.Contains(0))
            {
                return true;
            }

            List<int> statusAnteriores = WorkFlowBO.GetStatusTarefas(idTarefaAnterior, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);

            // Start is refused when no predecessor status is 4 or 8, when every predecessor is 7,
            // or when this task is Pendente. Example: predecessors [4, 7] pass, [7, 7] fail and
            // [2, 3] fail. A list containing 0 never reaches this test, because that case returns
            // true above.
            if (((statusAnteriores.Where(x => x == 4).Count() + statusAnteriores.Where(x => x == 7).Count() != statusAnteriores.Count ||
                  statusAnteriores.Where(x => x == 4).Count() + statusAnteriores.Where(x => x == 8).Count() != statusAnteriores.Count) &&
                 statusAnteriores.Where(x => x == 7).Count() == statusAnteriores.Count &&
                 statusAnteriores.Where(x => x == 4).Count() != statusAnteriores.Count &&
                 statusAnteriores.Where(x => x == 8).Count() != statusAnteriores.Count) ||
                (!statusAnteriores.Contains(4) && !statusAnteriores.Contains(8)) ||
                TarefaCaso.Status == StatusTarefa.EmEsperaGateway)
            {
                CbMessageBox.Show(Lang.Message("Nao_e_possivel_iniciar_esta_tarefa_Existem_tarefas_anteriores_que_nao_foram_finalizadas"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works out the in-progress status from the dates: past the planned end means Atrasada, at
        /// or past DataNotificar means Proxima_do_Prazo, otherwise EmAndamento. When DataNotificar
        /// is null, both comparisons are false and the status is left as it was.
        /// </summary>
        private void AlterarStatusDaTarefa()
        {
            if (DateTime.Now > TarefaCaso.DataFimPrevisto)
            {
                TarefaCaso.Status = StatusTarefa.Atrasada;
            }
            else
            {
                if (DateTime.Now >= TarefaCaso.DataNotificar)
                {
                    TarefaCaso.Status = StatusTarefa.Vencendo;
                }
                else if (DateTime.Now < TarefaCaso.DataNotificar)
                {
                    TarefaCaso.Status = StatusTarefa.EmDia;
                }
            }

            PreencherNodeTarefa();
            WorkFlowBO.AlterarStatusDaTarefa(TarefaCaso, App.ConfiguracaoCaseboard.Conexao);
        }

        private void GerarRegistroLogDaTarefa(String log, int idCaso, int idTarefa)
        {
            var helper = new RegistroServidorLicencaHelper();
            WorkFlowBO.InserirRegistroLogDaTarefa(new LogTarefa
            {
                IdCaso = idCaso,
                IdTarefa = idTarefa,
                UsuarioID = App.UsuarioLogado.UsuarioID,
                Descricao = log,
                Data = DateTime.Now,
                NomeUsuario = helper.GetUsuario(App.UsuarioLogado.UsuarioID).NomeCompleto
            }, App.ConfiguracaoCaseboard.Conexao);
        }

        private Boolean VerificaSeUsuarioEhAdministrador()
        {
            if (!App.UsuarioLogado.Administrador)
            {
                return false;
            }

            return true;
        }

        private void EnviarSolicitacao(String solicitacao, TipoSolicitacao tipo)
        {
            WorkFlowBO.InserirSolicitacaoWorkFlow(new SolicitacaoWorkFlow
            {
                IdCaso = TarefaCaso.IdCaso,
                IdTarefa = TarefaCaso.IdTarefa,
                Solicitacao = solicitacao,
                TipoSolicitacao = tipo,
                UsuarioIDSolicitacao = App.UsuarioLogado.UsuarioID,
                DataCriacao = DateTime.Now
            }, App.ConfiguracaoCaseboard.Conexao);
        }

        private void EnviarSolicitacaoDePrazo(String solicitacao, TipoSolicitacao tipo, int prazo, TipoPeriodo periodo)
        {
            WorkFlowBO.InserirSolicitacaoWorkFlow(new SolicitacaoWorkFlow
            {
                IdCaso = TarefaCaso.IdCaso,
                IdTarefa = TarefaCaso.IdTarefa,
                Solicitacao = solicitacao,
                Prazo = prazo,
                TipoPeriodo = periodo,
                TipoSolicitacao = tipo,
                UsuarioIDSolicitacao = App.UsuarioLogado.UsuarioID,
                DataCriacao = DateTime.Now
            }, App.ConfiguracaoCaseboard.Conexao);
        }

        private Boolean ValidarAcaoDaTarefa()
        {
            if (TarefaCaso.Status == StatusTarefa.Finalizada || TarefaCaso.Status == StatusTarefa.FinalizadaComAtraso)
            {
                CbMessageBox.Show(Lang.Message("Esta_tarefa_ja_foi_finalizada"),Lang.Label("Gestor_de_Casos"),MessageBoxBotao.OK,MessageBoxImagem.Informacao);
                return false;
            }

            if (TarefaCaso.Status == StatusTarefa.EmEspera)
            {
                CbMessageBox.Show(Lang.Message("Esta_tarefa_ainda_nao_foi_iniciada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                return false;
            }

            if (TarefaCaso.Status == StatusTarefa.Cancelada)
            {
                CbMessageBox.Show(Lang.Message("Esta_tarefa_foi_cancelada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                return false;
            }

            return true;
        }
        #endregion

        #region Metodos publicos

        /// <summary>
        /// Metodo que retorna o Id do caso selecionado
        /// </summary>
        /// <returns>Apenas o Id do caso selecionado</returns>
        internal int GetIdDoCaso()
        {
            // Returns 0 when no task is loaded, so callers never get a null reference from here.
            if (TarefaCaso == null)
            {
                return 0;
            }
            return TarefaCaso.IdCaso;
        }

        /// <summary>
        /// Metodo que retorna o status da tarefa selecionada
        /// </summary>
        /// <returns>Apenas o status da tarefa</returns>
        internal StatusTarefa GetStatus()
        {
            return TarefaCaso.Status;
        }
        #endregion

        #region Eventos

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //Preenche as abas e ribbons abaixo do caption//

                PreencherAbasERibbons();

                UCRibbonAreaAbas ribbonAreaAbas = new UCRibbonAreaAbas(abas);

                ribbonAreaAbas.CorJanela = this.CorJanela;
                ribbonAreaAbas.ImagemIcone = (Application.Current.Resources[this.IconeJanela] as ImageSource);
                ribbonAreaAbas.ImagemBackground = (Application.Current.Resources[this.Topo] as ImageSource);

                borderTopo.Child = ribbonAreaAbas;

                // The diagram page is sized to the single node so that only that node is shown.
                SfSkinManager.SetTheme(diagram, new Theme() { ThemeName = "MaterialLight" });

                diagram.PageSettings.MultiplePage = false;
                diagram.PageSettings.PageHeight = nodeTarefa.UnitHeight;
                diagram.PageSettings.PageWidth = nodeTarefa.UnitWidth;


                PreencherCamposDaTarefa();
                CarregarDocumentosDaTarefa(TarefaCaso.IdTarefa);

                // The configuration is tagged with the task id before the attributes control
                // receives it.
                if (TarefaCaso.ConfiguracaoAtributos != null)
                {
                    TarefaCaso.ConfiguracaoAtributos.IdTarefa = TarefaCaso.IdTarefa;
                }

                ucAtributosTarefa.InicializarControle(TarefaCaso.ConfiguracaoAtributos, TarefaCaso.IdEntidade, this);
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnIniciarTarefa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.ValidarInicioDaTarefa())
                {
                    this.AtualizarStatusDaTarefaIniciada();
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnFinalizarTarefa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (TarefaCaso.Status == StatusTarefa.Finalizada ||
                    TarefaCaso.Status == StatusTarefa.FinalizadaComAtraso)
                {
                    CbMessageBox.Show(Lang.Message("Esta_tarefa_ja_foi_finalizada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                if (TarefaCaso.Status == StatusTarefa.EmEsperaGateway)
                {
                    CbMessageBox.Show(Lang.Message("Esta_tarefa_esta_aguardando_pela_resposta_de_um_gateway_no_caso_P0", TarefaCaso.Caso), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                if (TarefaCaso.Status == StatusTarefa.EmEspera)
                {
                    CbMessageBox.Show(Lang.Message("A_tarefa_nao_pode_ser_finalizada_enquanto_nao_for_inicializada"),
                        Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (TarefaCaso.ConfiguracaoAtributos != null)
                {
                    if (!ucAtributosTarefa.ValidarPreenchimento())
                    {
                        CbMessageBox.Show(Lang.Message("Existe_uma_configuracao_de_atributos_para_esta_tarefa_e_eles_precisam_ser_preenchidos_para_continuar"),
                            Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                        return;
                    }
                }

                // A document whose attached count differs from its required Quantidade makes the
                // user confirm before finishing. Nodes without a DocumentoWorkFlow tag compare
                // with null, so they always count as incomplete.
                if (tvDocumentosTarefa.Items.Count != 0)
                {
                    if (tvDocumentosTarefa.Items.OfType<TreeViewItem>().Where(item => item.Items.Count != (item.Tag as DocumentoWorkFlow)?.Quantidade).Count() != 0)
                    {
                        if (MessageBoxResult.Yes == CbMessageBox.Show(Lang.Message("Existem_documentos_a_serem_anexados_a_tarefa_Deseja_continuar"),
                                        Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
                        {
                            AtualizarStatusDaTarefaFinalizada();
                        }
                    }
                    else
                    {
                        AtualizarStatusDaTarefaFinalizada();
                    }
                }
                else
                {
                    AtualizarStatusDaTarefaFinalizada();
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSolicitarPausa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.ValidarAcaoDaTarefa())
                {
                    if (this.VerificaSeUsuarioEhAdministrador())
                    {
                        if (MessageBoxResult.Yes == CbMessageBox.Show(Lang.Message("Esta_acao_ira_pausar_a_tarefa_e_suas_acoes_ficarao_suspensas_Deseja_continuar"),
                                                                 Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
                        {
                            TarefaCaso.Status = StatusTarefa.Pausada;

                            this.AtualizarStatusDaTarefa();
                            this.GerarRegistroLogDaTarefa(Lang.Message("A_tarefa_P0_foi_pausada_com_sucesso", TarefaCaso.Nome), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                            CbMessageBox.Show(Lang.Message("Tarefa_pausada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                            this.CarregarHistoricoDeAcoesDaTarefa();
                        }
                    }
                    else
                    {
                        this.EnviarSolicitacao(Lang.Message("O_usuario_P0_esta_solicitando_uma_pausa_para_a_tarefa_P1", App.UsuarioLogado.NomeCompleto, TarefaCaso.Nome),
                                          TipoSolicitacao.Pausar);

                        this.GerarRegistroLogDaTarefa(Lang.Message("Solicitacao_de_pausa_enviada"), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                        CbMessageBox.Show(Lang.Message("Solicitacao_de_pausa_enviada_aos_administradores"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                        this.CarregarHistoricoDeAcoesDaTarefa();
                    }

                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbortarTarefa_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.ValidarAcaoDaTarefa())
                {
                    if (this.VerificaSeUsuarioEhAdministrador())
                    {
                        if (MessageBoxResult.Yes == CbMessageBox.Show(Lang.Message("Esta_acao_ira_abortar_a_tarefa_e_restaurar_o_estado_de_espera_Deseja_continuar"),
                                                                    Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
                        {
                            TarefaCaso.Status = StatusTarefa.EmEspera;
                            TarefaCaso.DataInicio = DateTime.Now;

                            this.AtualizarStatusDaTarefa();
                            this.GerarRegistroLogDaTarefa(Lang.Message("A_tarefa_P0_foi_abortada_com_sucesso"), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                            CbMessageBox.Show(Lang.Message("Tarefa_abortada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                            this.CarregarHistoricoDeAcoesDaTarefa();
                        }
                    }
                    else
                    {
                        this.EnviarSolicitacao(Lang.Message("O_usuario_P0_esta_solicitando_abortar_a_tarefa_P1", App.UsuarioLogado.NomeCompleto, TarefaCaso.Nome),
                                          TipoSolicitacao.Abortar);

                        this.GerarRegistroLogDaTarefa(Lang.Message("Solicitacao_para_abortar_tarefa_enviada"), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                        CbMessageBox.Show(Lang.Message("Solicitacao_de_aborto_enviada_aos_administradores"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    }
                        
                }                    
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSolicitarCancelar_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.ValidarAcaoDaTarefa())
                {
                    if (this.VerificaSeUsuarioEhAdministrador())
                    {
                        if (MessageBoxResult.Yes == CbMessageBox.Show(Lang.Message("Esta_acao_ira_cancelar_a_tarefa_Deseja_continuar"),
                                                                         Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
                        {
                            TarefaCaso.Status = StatusTarefa.Cancelada;

                            this.AtualizarStatusDaTarefa();
                            this.GerarRegistroLogDaTarefa(Lang.Message("A_tarefa_P0_foi_cancelada_com_sucesso"), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                            CbMessageBox.Show(Lang.Message("Tarefa_cancelada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                            this.CarregarHistoricoDeAcoesDaTarefa();
                        }
                    }
                    else
                    {
                        this.EnviarSolicitacao(Lang.Message("O_usuario_P0_esta_solicitando_cancelar_a_tarefa_P1", App.UsuarioLogado.NomeCompleto, TarefaCaso.Nome),
                                          TipoSolicitacao.Cancelar);

                        this.GerarRegistroLogDaTarefa(Lang.Message("Solicitacao_de_cancelamento_enviada"), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                        CbMessageBox.Show(Lang.Message("Solicitacao_de_cancelamento_enviada_aos_administradores"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                        this.CarregarHistoricoDeAcoesDaTarefa();
                    }
                       
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSolicitarPrioridade_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if(TarefaCaso.Status == StatusTarefa.Finalizada ||
                    TarefaCaso.Status == StatusTarefa.FinalizadaComAtraso)
                {
                    CbMessageBox.Show(Lang.Message("Esta_tarefa_ja_foi_finalizada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                if (TarefaCaso.Status == StatusTarefa.EmDia ||
                    TarefaCaso.Status == StatusTarefa.Atrasada ||
                    TarefaCaso.Status == StatusTarefa.Vencendo)
                {
                    if (this.VerificaSeUsuarioEhAdministrador() == false)
                    {
                        this.EnviarSolicitacao(Lang.Message("O_usuario_P0_esta_solicitando_prioridade_para_a_tarefa_P1", App.UsuarioLogado.NomeCompleto, TarefaCaso.Nome),
                                            TipoSolicitacao.Priorizar);
                        this.GerarRegistroLogDaTarefa(Lang.Message("Solicitacao_de_prioridade_enviada"), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                        CbMessageBox.Show(Lang.Message("Solicitacao_prioridade_enviada_aos_administradores"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                        this.CarregarHistoricoDeAcoesDaTarefa();
                    }
                    else
                    {
                        // Yes pauses the assignee's other tasks and then raises the priority, No
                        // only raises the priority, and Cancel does neither.
                        var result = CbMessageBox.Show(Lang.Message("A_prioridade_da_tarefa_sera_alterada_Deseja_pausar_as_demais_tarefas_em_andamento_do_usuario"),
                                                       Lang.Label("Gestor_de_Casos"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
                        if (result == MessageBoxResult.Yes)
                        {
                            List<int> tarefasDoUsuario = WorkFlowBO.GetIDTarefasDoUsuario(TarefaCaso.UsuarioID, App.ConfiguracaoCaseboard.Conexao);

                            foreach (int idTarefa in tarefasDoUsuario.Where(x => x != TarefaCaso.IdBanco))
                            {
                                WorkFlowBO.AlterarStatusDaTarefaPausada(idTarefa, StatusTarefa.Pausada, App.ConfiguracaoCaseboard.Conexao);
                            }
                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            return;
                        }

                        this.GerarRegistroLogDaTarefa(Lang.Message("Prioridade_da_tarefa_alterada_com_sucesso"), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                        WorkFlowBO.AlterarPrioridadeDaTarefa(TarefaCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                        CbMessageBox.Show(Lang.Message("Prioridade_alterada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    }

                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Solicitacao_nao_pode_ser_enviada_enquanto_a_tarefa_nao_estiver_em_andamento"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                }


            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSolicitarPrazo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (TarefaCaso.Status == StatusTarefa.Finalizada ||
                    TarefaCaso.Status == StatusTarefa.FinalizadaComAtraso)
                {
                    CbMessageBox.Show(Lang.Message("Esta_tarefa_ja_foi_finalizada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                if (TarefaCaso.Status == StatusTarefa.EmDia ||
                    TarefaCaso.Status == StatusTarefa.Atrasada ||
                    TarefaCaso.Status == StatusTarefa.Vencendo)
                {
                    AlterarPrazo janelaAlterarPrazo = new AlterarPrazo(tbPrazo.Text);
                    janelaAlterarPrazo.ShowDialog();

                    if (janelaAlterarPrazo.Continuar)
                    {
                        if (this.VerificaSeUsuarioEhAdministrador() == false)
                        {
                            this.EnviarSolicitacaoDePrazo(Lang.Message("O_usuario_P0_esta_solicitando_alteracao_de_prazo_para_a_tarefa_P1",
                                                                        App.UsuarioLogado.NomeCompleto, TarefaCaso.Nome),
                                                          TipoSolicitacao.AlterarPrazo,
                                                          janelaAlterarPrazo.Prazo, janelaAlterarPrazo.Periodo);
                            this.GerarRegistroLogDaTarefa(Lang.Message("Solicitacao_de_alteracao_de_prazo_enviada"), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                            CbMessageBox.Show(Lang.Message("Solicitacao_de_alteracao_de_prazo_enviada_aos_administradores"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                            this.CarregarHistoricoDeAcoesDaTarefa();
                        }
                        else
                        {
                            TarefaCaso.Prazo = janelaAlterarPrazo.Prazo;
                            TarefaCaso.Periodo = janelaAlterarPrazo.Periodo;

                            // DataFimPrevisto is worked out from the new Prazo and Periodo, so the new end is
                            // passed along, and AlterarStatusDaTarefa then re-rates lateness from the task's dates.
                            WorkFlowBO.AlterarPrazoDaTarefa(TarefaCaso.IdBanco, TarefaCaso.Prazo, TarefaCaso.Periodo, TarefaCaso.DataFimPrevisto, App.ConfiguracaoCaseboard.Conexao);

                            String periodoDoPrazo = String.Empty;

                            switch (TarefaCaso.Periodo)
                            {
                                case TipoPeriodo.Horas: periodoDoPrazo = Lang.Label("Horas"); break;
                                case TipoPeriodo.Dias: periodoDoPrazo = Lang.Label("Dias"); break;
                                case TipoPeriodo.Semanas: periodoDoPrazo = Lang.Label("Semanas"); break;
                                case TipoPeriodo.Meses: periodoDoPrazo = Lang.Label("Meses"); break;
                            }

                            tbPrazo.Text = TarefaCaso.Prazo.ToString() + " " + periodoDoPrazo;
                            this.AlterarStatusDaTarefa();
                            this.PrepararSequenciaDoFluxo();
                            CbMessageBox.Show(Lang.Message("Prazo_alterado_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                        }
                    }
                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Solicitacao_nao_pode_ser_enviada_enquanto_a_tarefa_nao_estiver_em_andamento"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnSolicitarTroca_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (TarefaCaso.Status == StatusTarefa.Finalizada ||
                    TarefaCaso.Status == StatusTarefa.FinalizadaComAtraso)
                {
                    CbMessageBox.Show(Lang.Message("Esta_tarefa_ja_foi_finalizada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                if (TarefaCaso.Status == StatusTarefa.EmDia ||
                    TarefaCaso.Status == StatusTarefa.Vencendo ||
                    TarefaCaso.Status == StatusTarefa.Atrasada)
                {
                    if (this.VerificaSeUsuarioEhAdministrador() == false)
                    {
                        this.EnviarSolicitacao(Lang.Message("O_usuario_P0_esta_solicitando_uma_troca_de_usuario_para_a_tarefa_P1", App.UsuarioLogado.NomeCompleto, TarefaCaso.Nome),
                                          TipoSolicitacao.AlterarResponsavel);
                        this.GerarRegistroLogDaTarefa(Lang.Message("Solicitacao_de_troca_de_usuario_enviada"), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                        CbMessageBox.Show(Lang.Message("Solicitacao_de_troca_de_usuario_enviada_aos_administradores"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                        this.CarregarHistoricoDeAcoesDaTarefa();
                    }
                    else
                    {
                        TrocarUsuario janelaTrocarUsuario = new TrocarUsuario(TarefaCaso);
                        ((Window)janelaTrocarUsuario).ShowDialog();

                        if (janelaTrocarUsuario.Continuar)
                        {
                            //Atualiza o usuario da tarefa no banco//

                            WorkFlowBO.AlterarUsuariosDaTarefa(janelaTrocarUsuario.UsuariosTarefa, TarefaCaso.EquipeID, TarefaCaso.IdTarefa, TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao);
                            CbMessageBox.Show(Lang.Message("Tarefa_atualizada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                            // The window closes after a reassignment, so no screen keeps showing
                            // the old assignee.
                            Close();
                        }

                    }

                }
                else
                {
                    CbMessageBox.Show(Lang.Message("Solicitacao_nao_pode_ser_enviada_enquanto_a_tarefa_nao_estiver_em_andamento"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                }

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnArquivosPublicos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                List<ArquivoTarefa> arquivos = ArquivoCasoHelper.GetArquivos(ArquivoCaso.Publico, this.TarefaCaso.IdCaso);

                if (arquivos.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Nao_ha_arquivos_publicos_para_exibir"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                new ArquivoEditar(arquivos, this.TarefaCaso.IdCaso).Show();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAnotacoesDoCaso_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                new AnotacoesCaso(TarefaCaso.IdCaso).Show();
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAdicionarComentario_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AdicionarComentario adicionar = new AdicionarComentario();
                adicionar.ShowDialog();

                if (adicionar.Continuar)
                {
                    adicionar.Comentario.IdCaso = TarefaCaso.IdCaso;
                    adicionar.Comentario.IdTarefa = TarefaCaso.IdTarefa;
                    TreeViewItem tvi = new TreeViewItem()
                    {
                        Header = new UCItemNotificacao(adicionar.Comentario.Comentario, 0, "Informacao", adicionar.Comentario.DataCriacao),
                        Tag = adicionar.Comentario
                    };
                    tvi.MouseDoubleClick += TviComentario_MouseDoubleClick;
                    tvComentarios.Items.Add(tvi);

                    WorkFlowBO.InserirComentarioDaTarefa(adicionar.Comentario, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TviComentario_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem tviComentario = tvComentarios.SelectedItem as TreeViewItem;
                AdicionarComentario janela = new AdicionarComentario(tviComentario.Tag as ComentarioTarefa);
                janela.ShowDialog();

                if (janela.Continuar)
                {
                    tviComentario.Header = new UCItemNotificacao(janela.Comentario.Comentario, 0, "Informacao");
                    tviComentario.Tag = janela.Comentario;
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void BtnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Climbs from the Add button through StackPanel, Grid and the user control to the
                // TreeViewItem. This depends on the exact layout of UCTreeViewItemDocumentacao.
                TreeViewItem tviDocumentoTarefa = ((UCTreeViewItemDocumentacao)((((sender as Button).Parent as StackPanel).Parent as Grid).Parent)).Parent as TreeViewItem;
                DocumentoWorkFlow documento = (sender as Button).Tag as DocumentoWorkFlow;


                // Only tasks in progress, near their deadline or late accept files.
                if (this.TarefaCaso.Status != StatusTarefa.EmDia &&
                    this.TarefaCaso.Status != StatusTarefa.Vencendo &&
                    this.TarefaCaso.Status != StatusTarefa.Atrasada)
                {
                    CbMessageBox.Show(Lang.Message("A_tarefa_deve_ser_iniciada_para_adicionar_documentos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                if (this.TarefaCaso.Status == StatusTarefa.Finalizada ||
                    this.TarefaCaso.Status == StatusTarefa.FinalizadaComAtraso)
                {
                    CbMessageBox.Show(Lang.Message("A_tarefa_ja_foi_finalizada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // Adding stops once the number of attached files equals the required quantity.
                if (tviDocumentoTarefa.Items.Count == documento.Quantidade)
                {
                    CbMessageBox.Show(Lang.Message("A_quantidade_de_documentos_requerida_ja_foi_adicionada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                String extensao = WorkFlowBO.GetTipoDeDocumento(documento.IdTipoDocumento, App.ConfiguracaoCaseboard.Conexao);

                OpenFileDialog ofd = new OpenFileDialog()
                {
                    Title = Lang.Label("Escolher_arquivo"),
                    Filter = documento.Nome + " (*" + extensao + ")" + "|*" + extensao,
                    AddExtension = true
                };

                if (ofd.ShowDialog() == true)
                {
                    List<int> idEnvolvidoCaso = WorkFlowBO.GetEnvolvimentoDoCaso(this.TarefaCaso.IdCaso, TipoEnvolvimento.Envolvido, App.ConfiguracaoCaseboard.Conexao);
                    List<int> idAlvoCaso = WorkFlowBO.GetEnvolvimentoDoCaso(this.TarefaCaso.IdCaso, TipoEnvolvimento.Alvo, App.ConfiguracaoCaseboard.Conexao);

                    SelecionarAlvoEnvolvido selecionarAlvo = null;

                    if (idEnvolvidoCaso.Count != 0 || idAlvoCaso.Count != 0)
                    {
                        selecionarAlvo = new SelecionarAlvoEnvolvido(this.TarefaCaso.IdCaso);
                        selecionarAlvo.ShowDialog();
                    }

                    String[] arquivosSelecionados = new String[] { ofd.FileName };
                    List<TarefaCaso> tarefaCaso = new List<TarefaCaso>() { this.TarefaCaso };

                    ArquivoEditar editarArquivo = new ArquivoEditar(arquivosSelecionados, documento.Diretorio, tarefaCaso, this.TarefaCaso.IdCaso, false, false);
                    if (editarArquivo.ShowDialog() != true)
                    {
                        return;
                    }

                    // Only the first edited file is used, because only one path is passed to the
                    // dialog.
                    ArquivoTarefa arquivoEditado = editarArquivo.ArquivosInserir[0];

                    arquivoEditado.IdDocumento = documento.IdBanco;



                    // Creates the document folder so that linking the file has somewhere to write.
                    if (Directory.Exists(documento.Diretorio) == false)
                    {
                        Directory.CreateDirectory(documento.Diretorio);
                    }


                    int idArquivoInserido = ArquivoCasoHelper.VincularArquivoComCaso(arquivoEditado, arquivoEditado.NomeArquivo, ofd.FileName, EntidadeBO.RecuperarEntidadePeloID(TarefaCaso.IdCaso, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao));

                    if (selecionarAlvo != null)
                    {
                        if (selecionarAlvo.EntidadesAlvoSelecionadas.Count != 0 || selecionarAlvo.EntidadesEnvolvidasSelecionadas.Count != 0)
                        {
                            foreach (Entidade alvo in selecionarAlvo.EntidadesAlvoSelecionadas)
                            {

                                WorkFlowBO.InserirRelacaoArquivoComEntidadeDoCaso(idArquivoInserido,
                                alvo.IdBanco,
                                this.TarefaCaso.IdCaso,
                                App.UsuarioLogado.UsuarioID,
                                App.ConfiguracaoCaseboard.Conexao);

                                GerarRegistroLogDaTarefa(Lang.Message("Arquivo_P0_vinculado_ao_alvo_P1_P2",
                                                                       arquivoEditado.NomeArquivo.Split("\\").Last(),
                                                                       alvo.Etiqueta,
                                                                       alvo.EntidadeModelo.NomeExibicao), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                            }

                            foreach (Entidade envolvido in selecionarAlvo.EntidadesEnvolvidasSelecionadas)
                            {
                                WorkFlowBO.InserirRelacaoArquivoComEntidadeDoCaso(idArquivoInserido,
                                envolvido.IdBanco,
                                this.TarefaCaso.IdCaso,
                                App.UsuarioLogado.UsuarioID,
                                App.ConfiguracaoCaseboard.Conexao);

                                GerarRegistroLogDaTarefa(Lang.Message("Arquivo_P0_vinculado_ao_envolvido_P1_P2",
                                                                       arquivoEditado.NomeArquivo.Split("\\").Last(),
                                                                       envolvido.Etiqueta,
                                                                       envolvido.EntidadeModelo.NomeExibicao), TarefaCaso.IdCaso, TarefaCaso.IdTarefa);
                            }
                        }
                    }


                    TreeViewItem tviArquivo = new TreeViewItem()
                    {
                        Header = new UCTreeViewItemArquivo(arquivoEditado),
                        Tag = arquivoEditado
                    };
                    tviArquivo.MouseDoubleClick += TviArquivo_MouseDoubleClick;
                    ((UCTreeViewItemArquivo)(tviArquivo.Header)).btnRemover.Click += BtnRemover_Click;
                    tviDocumentoTarefa.Items.Add(tviArquivo);

                    ((UCTreeViewItemDocumentacao)(tviDocumentoTarefa.Header)).tbNome.Text = documento.Nome + " (" + tviDocumentoTarefa.Items.Count.ToString() + "/" + documento.Quantidade.ToString() + ")";

                    this.CarregarHistoricoDeAcoesDaTarefa();
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void BtnRemover_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBoxResult.Yes == CbMessageBox.Show(Lang.Message("Esta_acao_e_irreversivel_Deseja_continuar"), Lang.Label("Gestor_de_Casos"),
                                                              MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta))
                {
                    ArquivoTarefa arquivo = (sender as Button).Tag as ArquivoTarefa;
                    // Climbs through the remove button's containers to the file's TreeViewItem.
                    // This depends on the layout of UCTreeViewItemArquivo.
                    TreeViewItem tviArquivo = ((UCTreeViewItemArquivo)((Grid)((StackPanel)(sender as Button).Parent).Parent).Parent).Parent as TreeViewItem;
                    TreeViewItem tviDocumento = tviArquivo.Parent as TreeViewItem;
                    DocumentoWorkFlow documento = (DocumentoWorkFlow)tviDocumento.Tag;

                    // The node is removed from the tree before the stored file is deleted. If the
                    // delete throws, the tree and the count no longer match the storage.
                    tviDocumento.Items.Remove(tviArquivo);
                    ((UCTreeViewItemDocumentacao)(tviDocumento.Header)).tbNome.Text = documento.Nome + " (" + tviDocumento.Items.Count.ToString() + "/" + documento.Quantidade.ToString() + ")";

                    ArquivoCasoHelper.RemoverArquivoVinculadoAoCaso(arquivo);

                    CbMessageBox.Show(Lang.Message("Arquivo_removido_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                    this.CarregarHistoricoDeAcoesDaTarefa();
                }

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void TviArquivo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (tvDocumentosTarefa.SelectedItem != null)
                {
                    TreeViewItem tviArquivo = tvDocumentosTarefa.SelectedItem as TreeViewItem;
                    // Opens the file with the program the shell associates with its type.
                    Process.Start(new ProcessStartInfo { FileName = ((ArquivoTarefa)tviArquivo.Tag).NomeArquivo, UseShellExecute = true });
                }

            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnExportarHistorico_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(this.dtHistoricoCaso.SelectedItems.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_1_registro_Log_para_exportar"));
                    return;
                }

                DataTable dtExportar = new DataTable();

                foreach (var column in dtHistoricoCaso.Columns)
                {
                    dtExportar.Columns.Add(new DataColumn(column.HeaderText.ToString(), typeof(string)));
                }

                // Exports only the rows the user selected, newest id first, whatever the order on
                // screen.
                IEnumerable<LogTarefa> logTarefaSelecionada = from registroLog in (this.dtHistoricoCaso.SelectedItems).OfType<LogTarefa>() orderby registroLog.IdBanco descending select registroLog;

                foreach (LogTarefa log in logTarefaSelecionada)
                {
                    dtExportar.Rows.Add(log.IdBanco, log.Data.ToString(), log.NomeUsuario, log.Descricao.ToString());
                }

                SaveFileDialog sfd = new SaveFileDialog()
                {
                    Title = Lang.Label("Exportar"),
                    Filter = Lang.Label("Arquivo_do_MS_Excel") + " (*.xlsx)" + "|*.xlsx" +
                             "|" + Lang.Label("Arquivo_de_Texto") + " (*.txt)" + "|*.txt" +
                             "|" + Lang.Label("Arquivo_CSV") + " (*.csv)" + "|*.csv",
                    AddExtension = true
                };

                if (sfd.ShowDialog() != true) return;

                FileInfo arquivoDestino = new FileInfo(sfd.FileName);

                // An existing target file is deleted first so each export writes a fresh file.
                if (File.Exists(sfd.FileName))
                {
                    File.Delete(sfd.FileName);
                }

                // The extension check is case-sensitive, so a name ending in ".XLSX" matches no
                // branch and nothing is written.
                if (arquivoDestino.Extension == ".xlsx")
                {
                    ExportarXLS(arquivoDestino, dtExportar);
                }
                else if (arquivoDestino.Extension == ".txt")
                {
                    ExportarTXT(arquivoDestino, dtExportar);
                }
                else if (arquivoDestino.Extension == ".csv")
                {
                    ExportarCSV(arquivoDestino, dtExportar);
                }
            }
            catch (Exception exception)
            {
                CbMessageBox.Show(exception.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private static void ExportarXLS(FileInfo arquivo, DataTable dtExportar)
        {
            String sheetName = Lang.Label("Registros_log");

            using (FileStream stream = new FileStream(arquivo.FullName, FileMode.Create, FileAccess.Write))
            {
                IWorkbook workbook = new XSSFWorkbook();
                ISheet sheet = workbook.CreateSheet(sheetName);

                ICreationHelper createHelper = workbook.GetCreationHelper();

                int numColumns = dtExportar.Columns.Count;

                IRow headerRow = sheet.CreateRow(0);

                // Inserir os nomes das colunas na primeira linha
                for (int i = 0; i < numColumns; i++)
                {
                    DataColumn column = dtExportar.Columns[i];
                    ICell headerCell = headerRow.CreateCell(i);
                    String value = column.ColumnName;
                    headerCell.SetCellValue(createHelper.CreateRichTextString(value));
                }

                // Data rows start at sheet row 1 because row 0 holds the headers.
                for (var i = 1; i < dtExportar.Rows.Count + 1; i++)
                {
                    IRow row = sheet.CreateRow(i);

                    for (var j = 0; j < numColumns; j++)
                    {
                        DataColumn column = dtExportar.Columns[j];
                        ICell cell = row.CreateCell(j);

                        Object oValue = dtExportar.Rows[i - 1].ItemArray[j];
                        String value = oValue.ToString();


                        if (value.IsEmpty())
                        {
                            cell.SetCellValue(createHelper.CreateRichTextString(String.Empty));
                        }
                        else
                        {
                            // Every export column is created as string, so this number format
                            // never applies.
                            if (column.DataType == typeof(decimal) || column.DataType == typeof(double))
                            {
                                value = Convert.ToDecimal(oValue).ToString("#0.00");
                            }
                            cell.SetCellValue(createHelper.CreateRichTextString(value));
                            sheet.AutoSizeColumn(j);
                        }
                    }
                }
                workbook.Write(stream);
            }

            CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
        }

        private static void ExportarTXT(FileInfo arquivo, DataTable dtExportar)
        {
            StreamWriter escritor = new StreamWriter(arquivo.FullName, false);

            int i;
            // Columns are separated by " | " with none after the last one. This assumes the table
            // has at least one column.
            for (i = 0; i < dtExportar.Columns.Count - 1; i++)
            {
                escritor.Write(dtExportar.Columns[i].ColumnName + " | ");
            }

            escritor.Write(dtExportar.Columns[i].ColumnName);
            escritor.WriteLine();
            escritor.WriteLine("-------------------------------------------------------");

            foreach (DataRow row in dtExportar.Rows)
            {
                Object[] array = row.ItemArray;
                for (i = 0; i < array.Length - 1; i++)
                {
                    escritor.Write(array[i].ToString() + " | ");
                }

                escritor.Write(array[i].ToString());
                escritor.WriteLine();
            }

            escritor.Close();

            CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
        }

        private static void ExportarCSV(FileInfo arquivo, DataTable dtExportar)
        {
            StreamWriter outputFile = new StreamWriter(arquivo.FullName, false);

            for (int i = 0; i < dtExportar.Columns.Count; i++)
            {
                outputFile.Write(dtExportar.Columns[i]);

                if (i < dtExportar.Columns.Count - 1) outputFile.Write(",");
            }

            // Writes two line breaks after the header, which leaves a blank second line in the
            // file.
            outputFile.Write(outputFile.NewLine);
            outputFile.WriteLine();

            foreach (DataRow row in dtExportar.Rows)
            {
                for (int i = 0; i < dtExportar.Columns.Count; i++)
                {
                    if (!Convert.IsDBNull(row[i]))
                    {
                        String value = row[i].ToString();
                        // Only values that contain a comma are quoted, and quotes already inside a
                        // value are not doubled.
                        if (value.Contains(','))
                        {
                            value = String.Format("\"{0}\"", value);
                            outputFile.Write(value);
                        }
                        else
                        {
                            outputFile.Write(row[i].ToString());
                        }
                    }

                    if (i < dtExportar.Columns.Count - 1)
                    {
                        outputFile.Write(",");
                    }

                }
                outputFile.Write(outputFile.NewLine);
            }

            outputFile.Close();

            CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
        }

        #endregion
    }
}
