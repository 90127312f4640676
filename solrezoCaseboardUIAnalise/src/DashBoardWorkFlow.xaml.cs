/*
 * Runs the case-management dashboard window. The constructor binds three routed commands to their
 * handlers, picks the default item whose provider is "Gestor de Caso", sets the title, icon and
 * colour, and subscribes a progress-reporting BackgroundWorker. Helper methods build the ribbon
 * tab, the four root tree nodes and their child nodes, and load teams and document types through
 * WorkFlowBO using the configured connection. CarregarDadosUsuarios fetches one DataTable of tasks
 * per user and hands it to each chart, Gantt and grid loader in turn. The scheduling grid matches
 * that table against ListaTarefas, so ListaTarefas and ItemPadrao must be set before the user data
 * loads.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using _solrezo.UTILS;
using System.Windows.Media;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para DashBoardWorkFlow.xaml
    /// </summary>
    public partial class DashBoardWorkFlow : ChromelessWindow
    {
        #region Propriedades CommandBinding 
            /// <summary>
            /// Routed commands for the three ribbon buttons. CarregarEventosRoteados binds each one
            /// to its Executed handler and PreencherAbasERibbons attaches the same instance to a
            /// button, so both places must use these fields.
            /// </summary>
            private RoutedCommand btnNovoCaso = new RoutedCommand();
            private RoutedCommand btnGerenciarModelos = new RoutedCommand();
            private RoutedCommand btnGerenciarCasosDoUsuario = new RoutedCommand();        

            private List<EquipeWorkFlow> listaDeEquipes = new List<EquipeWorkFlow>();

            private List<EquipeWorkFlow> ListaDeEquipes
            {
                get { return listaDeEquipes; }
                set { listaDeEquipes = value; }
            }



            /// <summary>
            /// Readonly, so its events are subscribed once, in the constructor.
            /// WorkerReportsProgress is also set there; without it the worker rejects progress
            /// reports.
            /// </summary>
            private readonly BackgroundWorker Worker = new BackgroundWorker();
        #endregion
            /// <summary>
            /// Ribbon tabs built by PreencherAbasERibbons. Each call appends another tab, so a
            /// second call would add a duplicate.
            /// </summary>
            private List<Aba> abas = new List<Aba>();
            #region Propriedades privadas
            /// <summary>
            /// Each read creates a new helper, fetches the users again and returns a fresh
            /// collection. Reading it inside a loop, as the per-user grouping below does, repeats
            /// that fetch on every pass.
            /// </summary>
            private System.Collections.ObjectModel.ObservableCollection<Usuario> ListaDeUsuarios
            {
                get 
                {
                    RegistroServidorLicencaHelper BO = new RegistroServidorLicencaHelper();
                    return new System.Collections.ObjectModel.ObservableCollection<Usuario>(BO.GetUsuarios());
                }
            }
        #endregion

        #region Propriedades
            public ItemPadrao ItemPadrao { get; set; }
            /// <summary>
            /// Workflow tasks of the cases. CarregarAgendamentosDosUsuarios reads it without a null
            /// check, so it must be assigned before that method runs.
            /// </summary>
            private List<TarefaCaso> ListaTarefas { get; set; }
            private DataTable tabelaTarefaPorUsuario { get; set; }

            public string TituloJanela
            {
                get { return Title; }
                set { Title = value; }
            }
            public string IconeJanela { get; set; }
            public string Topo { get; set; }
            public Brush CorJanela { get; set; }
            /// <summary>
            /// Darker shade of CorJanela, recomputed from the current brush on every read.
            /// </summary>
            public Brush _corJanelaEscura
            {
                get { return ImagemHelper.EscurecerCor(CorJanela); }
            }   
        #endregion

        /// <summary>
        /// InitializeComponent runs first because named controls such as sbStatusBar only exist
        /// after it. ItemPadrao stays null when no default item has the provider "Gestor de Caso".
        /// </summary>
        public DashBoardWorkFlow()
        {
            InitializeComponent();

            CarregarEventosRoteados();

            ItemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            TituloJanela = Lang.Label("Gestao_de_Casos");
            IconeJanela = "WorkFlow";
            Topo = "Topo_WorkFlow";
            // The "as" cast yields null when the resource is not a SolidColorBrush, and that null
            // then becomes the background of both the window and the status bar.
            CorJanela = Application.Current.Resources["CorWorkflow"] as SolidColorBrush;

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            // The handlers are attached here, ahead of any work the worker is asked to run.
            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.WorkerReportsProgress = true;
        }

        private void PreencherAbasERibbons()
        {
            Aba tabHome = new Aba("", false, true);
            // Buttons are added in display order: new case and my tasks in the Casos group, then a
            // separator, then model management in the Modelos group.
            BotaoRibbonHelper.CriarBotao(tabHome, "Pasta_Nova", Lang.Label("Casos"), Lang.Label("Novo_Caso_ML"), btnNovoCaso, false);
            BotaoRibbonHelper.CriarBotao(tabHome, "Minhas_Tarefas_WorkFlow", Lang.Label("Casos"), Lang.Label("Minhas_Tarefas_ML"), btnGerenciarCasosDoUsuario, false);
            BotaoRibbonHelper.CriarSeparador(tabHome);
            BotaoRibbonHelper.CriarBotao(tabHome, "Gerenciar_Modelos_WorkFlow", Lang.Label("Modelos"), Lang.Label("Gerenciar_Modelos_ML"), btnGerenciarModelos, false);

            abas.Add(tabHome);
        }

        /// <summary>
        /// Without these bindings a RoutedCommand finds no handler and reports that it cannot
        /// execute. With them, the buttons are enabled because each binding has only an Executed
        /// handler.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnNovoCaso, btnNovoProcesso_Executed));
            CommandBindings.Add(new CommandBinding(btnGerenciarCasosDoUsuario, btnGerenciarCasosDoUsuario_Executed));
            CommandBindings.Add(new CommandBinding(btnGerenciarModelos, btnGerenciarModelos_Executed));
        }

        /// <summary>
        /// Replaces the team list wholesale with the actors returned for the configured connection.
        /// </summary>
        private void CarregarModelosEEquipes()
        {
            ListaDeEquipes = WorkFlowBO.GetListaDeAtoresWorkFLow(App.ConfiguracaoCaseboard.Conexao);
        }
        private void CarregarTiposDeDocumento()
        {
            ListaDeTiposDeDocumento = WorkFlowBO.GetListaDeTiposDeDocumento(App.ConfiguracaoCaseboard.Conexao);
        }
        private List<TipoDeDocumento> ListaDeTiposDeDocumento;

        #region Carregando TreeView
        private void CarregarTreeViewDeCasosAtivos()
        {
            // Adds the four root nodes in a fixed order, each header pairing a localized label
            // with an icon key. Calling this again appends a second set.
            tvProcessos.Items.Add(new TreeViewItem() { Header =  new UCTreeviewItemHeader(Lang.Label("Dashboard_Geral"), "WorkFlow_Cor"), Name = "tviGeral" });
            tvProcessos.Items.Add(new TreeViewItem() { Header =  new UCTreeviewItemHeader(Lang.Label("Casos"), "WorkFlow_Casos"), Name = "tviProcessos" });
            tvProcessos.Items.Add(new TreeViewItem() { Header =  new UCTreeviewItemHeader(Lang.Label("Tarefas"), "WorkFlow_Tarefas"), Name = "tviTarefas" });
            tvProcessos.Items.Add(new TreeViewItem() { Header =  new UCTreeviewItemHeader(Lang.Label("Usuarios"), "WorkFlow_Usuario"), Name = "tviUsuarios" });
        }

        

        /// <summary>
        /// Adds one child per user from a fresh user fetch and stores the user id in the child's
        /// Tag.
        /// </summary>
        private void AdicionarItensFilhosTreeViewItemUsuarios(TreeViewItem tviDashboardUsuarios)
        {
            foreach (Usuario usuario in ListaDeUsuarios)
            {
                ItemCollection tviDashboardUsuariosCollection = tviDashboardUsuarios.Items;
                TreeViewItem usuarioTreeViewItem = new TreeViewItem() { Header = new UCTreeviewItemHeader(usuario.NomeCompleto), Tag = usuario.UsuarioID };
                tviDashboardUsuariosCollection.Add(usuarioTreeViewItem);
            }
        }
        /// <summary>
        /// Adds five fixed status children. Unlike the case nodes, these get no click handlers.
        /// </summary>
        private void AdicionarItensFilhosTreeViewItemTarefas(TreeViewItem tviDashboardTarefas)
        {
            tviDashboardTarefas.Items.Add(new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Tarefas_em_Andamento")) });
            tviDashboardTarefas.Items.Add(new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Tarefas_Proximos_do_Prazo")) });
            tviDashboardTarefas.Items.Add(new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Tarefas_Atrasadas")) });
            tviDashboardTarefas.Items.Add(new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Tarefas_Pausadas")) });
            tviDashboardTarefas.Items.Add(new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Tarefas_Canceladas")) });
        }
        private void AdicionarItensFilhosTreeViewItemCasos(TreeViewItem tviDashboardCasos)
        {
            // The "all cases" node gets no handler. Each status node after it subscribes to
            // MouseLeftButtonUp before it is added.
            tviDashboardCasos.Items.Add(new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Todos_os_Casos")) });
            var TviProcessosEmAndamento = new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Casos_em_Andamento")) };
            TviProcessosEmAndamento.MouseLeftButtonUp += TviProcessosEmAndamento_MouseLeftButtonUp;
            tviDashboardCasos.Items.Add(TviProcessosEmAndamento);
                
            var TviProcessosProximosDoPrazo = new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Casos_Proximos_do_Prazo")) };
            TviProcessosProximosDoPrazo.MouseLeftButtonUp += TviProcessosProximosDoPrazo_MouseLeftButtonUp;
            tviDashboardCasos.Items.Add(TviProcessosProximosDoPrazo);

            TreeViewItem tviProcessosAtrasados =  new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Casos_Atrasados")), Name = "tviProcessosAtrasados" };
            tviProcessosAtrasados.MouseLeftButtonUp += TviProcessosAtrasados_MouseLeftButtonUp;
            tviDashboardCasos.Items.Add(tviProcessosAtrasados);

            var TviProcessosPausados = new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Casos_Pausados")) };
            TviProcessosPausados.MouseLeftButtonUp += TviProcessosPausados_MouseLeftButtonUp;
            tviDashboardCasos.Items.Add(TviProcessosPausados);

            var TviProcessosCancelados = new TreeViewItem() { Header = new UCTreeviewItemHeader(Lang.Label("Casos_Cancelados")) };
            TviProcessosCancelados.MouseLeftButtonUp += TviProcessosCancelados_MouseLeftButtonUp;
            tviDashboardCasos.Items.Add(TviProcessosCancelados);
        }
        #endregion

        #region Carregando CasosUsuario

        /// <summary>
        /// Fetches the per-user task table once and passes the same instance to every loader, so
        /// all views are built from one snapshot, in the order of these calls.
        /// </summary>
        private void CarregarDadosUsuarios()
        {
            DataTable tarefasUsuarios = WorkFlowBO.GetQuantidadeDeTarefasPorUsuario(App.ConfiguracaoCaseboard.Conexao);
            CarregarResumoDeUsuarios(tarefasUsuarios);
            CarregarGraficoCasosPorEquipe(tarefasUsuarios);
            CarregarGraficoTarefasPorEquipe(tarefasUsuarios);
            CarregarGraficosTarefasPorUsuario(tarefasUsuarios);
            CarregarGanttDeUsuarios(tarefasUsuarios);
            CarregarDadosDosUsuarios(tarefasUsuarios);
            CarregarAgendamentosDosUsuarios(tarefasUsuarios);
        }

        /// <summary>
        /// Builds one grid row per distinct usuarioid in the table and binds the rows to the
        /// future-tasks grid.
        /// </summary>
        private void CarregarAgendamentosDosUsuarios(DataTable tarefasUsuarios)
        {
            // Resolves the model entity shown as "Caso" and its "Nome" attribute, whose model name
            // and table are needed to look up each case's display name. These lookups are not
            // null-checked, so ItemPadrao must contain both.
            EntidadePadrao entidadePadrao = ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            AtributoModelo atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModelo, atributoPadrao.NomeNoCaseboard);

            List<DadosUsuarioDataGrid> listaUsuariosTarefas = new List<DadosUsuarioDataGrid>();
            // Rows are grouped by usuarioid converted to int. For example, rows (user 7, case 1),
            // (user 7, case 2) and (user 9, case 1) give groups 7 and 9.
            foreach (var usuario in tarefasUsuarios.AsEnumerable().GroupBy(dr => Convert.ToInt32(dr["usuarioid"])))
            {
                List<HistoricoTarefasUsuario> TarefasUsuario = new List<HistoricoTarefasUsuario>();
                foreach (var dr in usuario)
                {                    
                    // Only tasks of type Tarefa whose status is EmDia and whose case and task ids
                    // match the row enter the history. Rows with no such task are skipped.
                    TarefaCaso tarefaCaso = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa && x.Status == StatusTarefa.EmDia).Where(t => t.IdCaso == Convert.ToInt32(dr["id_caso"]) && t.IdTarefa == Convert.ToInt32(dr["id_tarefa"])).FirstOrDefault();
                    if (tarefaCaso != null)
                    {
                        // Each entry makes one GetNomeDoCaso call. DataInicio is read with .Value,
                        // so every matched task needs a start date.
                        TarefasUsuario.Add(new HistoricoTarefasUsuario()
                        {
                            Tarefa = tarefaCaso.Nome,
                            Caso = WorkFlowBO.GetNomeDoCaso(tarefaCaso.IdCaso, atributoModelo.Nome, entidadeModelo.NomeTabelaBanco, App.ConfiguracaoCaseboard.Conexao),
                            DataInicio = tarefaCaso.DataInicio.Value,
                            TempoConclusao = CalcularPrazo(tarefaCaso)
                        });
                    }
                }
                var dadosUsuario = new DadosUsuarioDataGrid()
                {
                    Nome = ListaDeUsuarios.FirstOrDefault(x => x.UsuarioID == usuario.Key)?.NomeCompleto,
                    Casos = usuario.GroupBy(x=>x["id_caso"]).Count(),
                    TarefasAgendadas = ListaTarefas.Where(x => x.Tipo == TipoNode.Tarefa && x.Status == StatusTarefa.EmEspera).Select(t => usuario.Any(i => Convert.ToInt32(i["id_caso"]) == t.IdCaso && Convert.ToInt32(i["id_tarefa"]) == t.IdTarefa)).Count(x=>x),
                    TarefasUsuario = TarefasUsuario
                };

               

                listaUsuariosTarefas.Add(dadosUsuario);
            }

           
            // Replaces the grid's ItemsSource wholesale. A plain List does not notify the grid of
            // later changes, so updates require reassigning it.
            grdDashboardUsuarios.dtDadosUsuariosTarefasFuturas.ItemsSource = listaUsuariosTarefas;
        }

        /// <summary>
        /// Builds the deadline text as the number followed by the localized unit. For example,
        /// Prazo 3 with Dias gives "3 " plus the Dias label.
        /// </summary>
        private string CalcularPrazo(TarefaCaso tarefaCaso)
        {
            string prazo = string.Empty;
            switch (tarefaCaso.Periodo)
            {
                case TipoPeriodo.Horas:
                    prazo = tarefaCaso.Prazo.ToString() + " " + Lang.Label("Horas");
                    break;
                case TipoPeriodo.Dias:
                    prazo = tarefaCaso.Prazo.ToString() + " " + Lang.Label("Dias");
                    break;
                case TipoPeriodo.Semanas:
                    prazo = tarefaCaso.Prazo.ToString() + " " + Lang.Label("Semanas");
                    break;
                case TipoPeriodo.Meses:
                    prazo = tarefaCaso.Prazo.ToString() + " " + Lang.Label("Meses");
                    break;
                // Any period other than the four listed returns an empty string.
                default:
                    break;
            }
            return prazo;
        }
        #endregion
    }
}
