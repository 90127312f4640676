/*
 * Drives a personal workflow window: a calendar and a grid of the logged-in user's tasks, case
 * filters coloured per case, a notification tree (requests, alerts, notifications, messages) and a
 * list of cases waiting to be concluded. CarregarDadosDoCalendario loads the full task list from
 * WorkFlowBO into schCalendarioUsuario.Tag, and almost every other method reads that Tag. It must
 * therefore run before the summary, grid, filter, alert and message builders. Filtering narrows
 * the scheduler's ItemsSource and the grid while Tag stays unfiltered. Opening a task or handling
 * a request writes through WorkFlowBO and then rebuilds the affected views.
 */
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.Scheduler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for UsuarioWorkFlow.xaml
    /// </summary>
    public partial class UsuarioWorkFlow
    {
        #region Propriedade da Janela pelo Aplicativo

        /// <summary>
        /// Passes straight through to the window's Title, so setting it in the constructor changes
        /// the caption at once.
        /// </summary>
        public string TituloJanela { get { return Title; } set { Title = value; } }
        /// <summary>
        /// Resource key that ChromelessWindow_Loaded looks up in Application.Current.Resources for
        /// the ribbon icon.
        /// </summary>
        public string IconeJanela { get; set; }
        /// <summary>
        /// Resource key that ChromelessWindow_Loaded looks up for the ribbon background image.
        /// </summary>
        public string Topo { get; set; }
        /// <summary>
        /// Set from the "CorWorkflow" resource in the constructor; it becomes null if that resource
        /// is missing or is not a SolidColorBrush.
        /// </summary>
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Computed on every read from CorJanela through ImagemHelper.EscurecerCor; nothing is
        /// cached.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }


        #endregion

        #region Propiedades da Janela do Workflow

        /// <summary>
        /// Copied once from App.UsuarioLogado in the constructor and used by the queries that load
        /// tasks, totals and notifications.
        /// </summary>
        private int UsuarioID { get; set; }
        /// <summary>
        /// Handed to UCRibbonAreaAbas in Loaded; nothing in this class adds to it, and the ribbon's
        /// tab area is then hidden.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Refilled by CarregarDadosDoCalendario with one overdue alert per task and read by
        /// AdicionarAlertasENotificacoes when the Alertas node is built.
        /// </summary>
        private List<NotificacaoWorkFlow> AlertasAtrasoWorkFlow { get; set; } = new List<NotificacaoWorkFlow>();
        /// <summary>
        /// Same life cycle as AlertasAtrasoWorkFlow, but for tasks whose status is Vencendo.
        /// </summary>
        private List<NotificacaoWorkFlow> AlertasVencendoWorkFlow { get; set; } = new List<NotificacaoWorkFlow>();

        #endregion

        /// <summary>
        /// Sets only identity and colour here; data loading waits for ChromelessWindow_Loaded.
        /// </summary>
        public UsuarioWorkFlow()
        {
            // Must come first, because the next lines touch sbStatusBar, which InitializeComponent
            // creates.
            InitializeComponent();

            UsuarioID = App.UsuarioLogado.UsuarioID;

            TituloJanela = Lang.Label("Minhas_Tarefas");
            IconeJanela = "WorkFlow";
            Topo = "Topo_WorkFlow";
            // The same brush paints the window background and the status bar, and Loaded hands it
            // to the ribbon.
            CorJanela = Application.Current.Resources["CorWorkflow"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

        }

        #region Métodos

        /// <summary>
        /// Fills the summary boxes. The two totals come from the database, while the three status
        /// counts are taken from the unfiltered list in schCalendarioUsuario.Tag, so
        /// CarregarDadosDoCalendario must have run first.
        /// </summary>
        private void CarregarResumoDeTarefas()
        {
            // The BO returns the totals already as text, so they are assigned without conversion.
            txtTotalDeCasos.Text = WorkFlowBO.GetTotalDeCasosDoUsuario(UsuarioID, App.ConfiguracaoCaseboard.Conexao);
            txtTotalDeTarefas.Text = WorkFlowBO.GetTotalDeTarefasDoUsuario(UsuarioID, App.ConfiguracaoCaseboard.Conexao);

            // Each count walks the full Tag list again and ignores the active case filters. For
            // example, 5 tasks with 2 Vencendo, 1 Atrasada and 0 Pausada show "2", "1" and "0".
            txtTarefasVencendo.Text = (((schCalendarioUsuario.Tag) as List<TarefaCalendario>).Select(x => x.TarefaCaso).Where(tar => tar.Status == StatusTarefa.Vencendo)).Count().ToString();
            txtTarefasAtrasadas.Text = ((schCalendarioUsuario.Tag) as List<TarefaCalendario>).Select(x => x.TarefaCaso).Where(tar => tar.Status == StatusTarefa.Atrasada).Count().ToString();
            txtTarefasPausadas.Text = ((schCalendarioUsuario.Tag) as List<TarefaCalendario>).Select(x => x.TarefaCaso).Where(tar => tar.Status == StatusTarefa.Pausada).Count().ToString();
        }

        /// <summary>
        /// Reloads the user's tasks and rebuilds everything that depends on them: both alert lists,
        /// the case names and the scheduler binding. Tag keeps the complete list for later
        /// filtering.
        /// </summary>
        private void CarregarDadosDoCalendario()
        {
            List<TarefaCalendario> tarefasUsuario = WorkFlowBO.GetTarefasDoUsuario(UsuarioID, App.ConfiguracaoCaseboard.Conexao);

            // Clearing before refilling keeps repeated reloads, such as those after a task dialog
            // closes, from piling up duplicate alerts.
            AlertasAtrasoWorkFlow.Clear();
            CarregarAlertasDeTarefas(tarefasUsuario, StatusTarefa.Atrasada, AlertasAtrasoWorkFlow);

            AlertasVencendoWorkFlow.Clear();
            CarregarAlertasDeTarefas(tarefasUsuario, StatusTarefa.Vencendo, AlertasVencendoWorkFlow);

            // Case names must be filled before the list is stored, because the filter tree groups
            // tasks by Caso and the filter matches on it.
            CarregarNomeDosCasos(tarefasUsuario);

            // Tag holds the complete, unfiltered list; AplicarFiltroDeCasosSelecionados always
            // starts from it.
            schCalendarioUsuario.Tag = tarefasUsuario;

            // Dropping the binding before assigning the new list forces the scheduler to rebuild
            // its appointments.
            schCalendarioUsuario.ItemsSource = null;
            schCalendarioUsuario.ItemsSource = tarefasUsuario;
        }

        /// <summary>
        /// Appends one NotificacaoWorkFlow to lista for each task in source with the given status.
        /// The message text is chosen by status: Atrasada gets the overdue text, and any other
        /// status gets the near-due text.
        /// </summary>
        private void CarregarAlertasDeTarefas(List<TarefaCalendario> source, StatusTarefa status, List<NotificacaoWorkFlow> lista)
        {
            // Projects each TarefaCalendario to its TarefaCaso, so the alert refers to the case
            // task and its IdCaso and IdTarefa.
            var tarefasAtrasadas = source.Select(x => x.TarefaCaso).Where(x => x.Status == status);
            foreach (var tar in tarefasAtrasadas)
            {
                // Built in memory with DateTime.Now and never saved here. DataHora later fixes its
                // place in the alert list, which is sorted newest first.
                var notificacao = new NotificacaoWorkFlow()
                {
                    IdCaso = tar.IdCaso,
                    IdTarefa = tar.IdTarefa,
                    Notificacao = status == StatusTarefa.Atrasada ? Lang.Message("A_tarefa_P0_esta_atrasada_Clique_para_visualizar_a_tarefa", tar.Nome) : Lang.Message("A_tarefa_P0_esta_proxima_de_vencer_seu_prazo_de_execucao_Clique_para_visualizar_a_tarefa", tar.Nome),
                    Tipo = TipoNotificacao.Alerta,
                    DataHora = DateTime.Now,
                    UsuarioIDNotificado = UsuarioID
                };

                lista.Add(notificacao);
            }
        }

        /// <summary>
        /// Writes each task's case title into TarefaCaso.Caso. It first resolves, through the
        /// application model, the column that holds the case name and the table that holds cases,
        /// then runs one lookup per task.
        /// </summary>
        private void CarregarNomeDosCasos(List<TarefaCalendario> tarefasUsuario)
        {
            // The model must contain the "Gestor de Caso" provider with a "Caso" entity and a
            // "Nome" attribute. If any lookup returns null, the next dereference throws and the
            // caller's catch shows the message.
            ItemPadrao itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            EntidadePadrao entPadrao = itemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            // Maps the standard entity to its concrete model entity, which supplies the table name
            // used in the query.
            EntidadeModelo entCaso = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);

            // Repeats the entity search to reach the "Nome" attribute, whose model name is the
            // column read for the case title.
            AtributoPadrao atrTitulo = itemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            string nomeCaso = ModeloHelper.GetAtributoModelo(entCaso, atrTitulo.NomeNoCaseboard).Nome;
            string nomeTabelaCaso = entCaso.NomeTabelaBanco;

            // One database call per task, so a case with several tasks is looked up once for each
            // of them.
            foreach (var tarefaCalendario in tarefasUsuario)
            {
                tarefaCalendario.TarefaCaso.Caso = WorkFlowBO.GetNomeDoCaso(tarefaCalendario.TarefaCaso.IdCaso, nomeCaso, nomeTabelaCaso, App.ConfiguracaoCaseboard.Conexao);
            }
        }

        /// <summary>
        /// Rebuilds the case filter tree from source. There is one checkbox item per distinct case
        /// name, each with a colour from a fixed palette, and every task of that case gets the same
        /// colour in CorFiltro.
        /// </summary>
        private void CarregarFiltrosDoCalendario(List<TarefaCalendario> source)
        {
            // Clearing first means earlier checkbox states are lost; RecarregarFiltrosDoCalendario
            // is the variant that keeps them.
            tvFiltroPorCaso.Items.Clear();

            // Distinct case names in first-seen order, which also sets the colour each case
            // receives.
            var listaDeFiltros = source.GroupBy(x => x.Caso).Select(x => x.Key).ToList();

            // Palette of twenty brushes. Colours are handed out by position, so changing the order
            // changes which case gets which colour.
            var listaCores = new List<SolidColorBrush>()
            {
                (SolidColorBrush) new BrushConverter().ConvertFrom("#068AED"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#00CC6A"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#ED1C24"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#FFB900"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#551760"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#DD45AB"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#278551"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#FBD475"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#7A222E"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#0752A3"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#FA9901"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#B9C92B"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#A81373"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#CB9C70"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#6DCFC2"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#001A4D"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#F05E8F"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#FE5D40"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#558BB9"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#973CAA")
            };

            // The index wraps to 0 when it reaches the palette size. The 21st case reuses the
            // first colour, the 22nd the second, and so on.
            int index = 0;
            foreach (var item in listaDeFiltros)
            {
                if (index == listaCores.Count)
                {
                    index = 0;
                }
                var tvi = new TreeViewItem()
                {
                    Header = new UCTreeViewItemCheckBoxCor(item, listaCores[index], true)
                };

                ((tvi.Header) as UCTreeViewItemCheckBoxCor).ckSelecionar.Checked += CkSelecionar_Checked;
                ((tvi.Header) as UCTreeViewItemCheckBoxCor).ckSelecionar.Unchecked += CkSelecionar_Unchecked;

                tvFiltroPorCaso.Items.Add(tvi);

                // ForEach runs right away, so the lambda reads the current index before the
                // increment below.
                source.Where(x => x.Caso == item).ToList().ForEach(x => x.CorFiltro = listaCores[index]);

                index++;
            }

        }

        /// <summary>
        /// Recolours the existing filter tree without rebuilding it, so the user's checkbox choices
        /// survive a reload. Cases are matched to tree items by the checkbox Content text.
        /// </summary>
        private void RecarregarFiltrosDoCalendario(List<TarefaCalendario> source)
        {
            var listaDeFiltros = source.GroupBy(x => x.Caso).Select(x => x.Key).ToList();

            var listaCores = new List<SolidColorBrush>()
            {
                (SolidColorBrush) new BrushConverter().ConvertFrom("#068AED"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#00CC6A"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#ED1C24"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#FFB900"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#551760"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#DD45AB"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#278551"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#FBD475"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#7A222E"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#0752A3"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#FA9901"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#B9C92B"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#A81373"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#CB9C70"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#6DCFC2"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#001A4D"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#F05E8F"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#FE5D40"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#558BB9"),
                (SolidColorBrush) new BrushConverter().ConvertFrom("#973CAA")
            };

            // Advances only when a matching tree item is found. Cases with no item get no new
            // colour and do not use up a palette slot.
            int index = 0;
            foreach (var item in listaDeFiltros)
            {
                if (index == listaCores.Count)
                {
                    index = 0;
                }
                // Finds the tree item whose checkbox text equals the case name; a case missing
                // from the tree yields null and is skipped.
                var tvi = tvFiltroPorCaso.Items.OfType<TreeViewItem>().FirstOrDefault(x => (((x.Header) as UCTreeViewItemCheckBoxCor).ckSelecionar.Content).ToString() == item);
                if (tvi != null)
                {
                    ((tvi.Header) as UCTreeViewItemCheckBoxCor).brdCor.Background = listaCores[index];
                    // The tree item's colour swatch and the tasks' CorFiltro get the same palette
                    // entry, which keeps the legend and the calendar in step.
                    source.Where(x => x.Caso == item).ToList().ForEach(x => x.CorFiltro = listaCores[index]);
                    index++;
                }
            }
        }

        /// <summary>
        /// Fills the grid with every task from Tag, ordered by DataInicio, regardless of the active
        /// filters.
        /// </summary>
        private void CarregarDadosTarefasDataGrid()
        {
            // The grid binds TarefaCaso objects, not TarefaCalendario;
            // dtTarefas_CurrentCellRequestNavigate relies on this when it casts RowData.
            var tarefasUsuario = ((schCalendarioUsuario.Tag) as List<TarefaCalendario>).Select(x => x.TarefaCaso).OrderBy(x => x.DataInicio).ToList();
            dtTarefas.ItemsSource = null;
            dtTarefas.ItemsSource = tarefasUsuario;
        }

        /// <summary>
        /// Filters scheduler and grid by the checked cases in tvFiltroPorCaso. When idsCasos is
        /// given, the tasks are first narrowed to those case IDs and the filter tree is rebuilt
        /// from what is left.
        /// </summary>
        private void AplicarFiltroDeCasosSelecionados(IEnumerable<int> idsCasos = null)
        {
            // Always starts from the full list in Tag, so filters are never stacked on an already
            // filtered list.
            var source = schCalendarioUsuario.Tag as List<TarefaCalendario>;
            if (idsCasos != null)
            {
                // Contains on the IEnumerable re-enumerates idsCasos once for each task.
                source = source.Where(x => idsCasos.Contains(x.TarefaCaso.IdCaso)).ToList();
                // Rebuilds the tree before the selection is read below, so only cases that passed
                // the ID filter can be selected.
                CarregarFiltrosDoCalendario(source);
            }

            // Collects the checkbox texts (case names) whose IsChecked is true; an indeterminate
            // or unchecked box is excluded.
            var filtrosSelecionados = tvFiltroPorCaso.Items.OfType<TreeViewItem>().Where(x => (x.Header as UCTreeViewItemCheckBoxCor).ckSelecionar.IsChecked == true).Select(x => (x.Header as UCTreeViewItemCheckBoxCor).ckSelecionar.Content.ToString()).ToList();
            // Matches by case name, not ID: with no box checked the result is empty, and both
            // scheduler and grid show nothing.
            var source2 = source.Where(x => filtrosSelecionados.Contains(x.Caso)).ToList();

            // AplicarFiltroDeCasosPorStatus reads this ItemsSource back as a
            // List<TarefaCalendario>, so it must stay a List.
            schCalendarioUsuario.ItemsSource = source2;

            var tarefasUsuario = source2.Select(x => x.TarefaCaso).OrderBy(x => x.DataInicio).ToList();
            dtTarefas.ItemsSource = tarefasUsuario;
        }

        /// <summary>
        /// Recreates the notification tree from scratch. Each root node's Tag holds the
        /// ObservableCollection of rows shown in tvItens when it is selected, and its Name is the
        /// key used by tvNotificacoes_SelectedItemChanged and FindChild.
        /// </summary>
        private void CarregarArvoreDeNotificacoes()
        {
            tvNotificacoes.Items.Clear();

            // Only administrators get the requests node; for others "tviSolicitacoes" never
            // exists, and its switch case in SelectedItemChanged is never reached.
            if (App.UsuarioLogado.Administrador)
            {
                var tviSolicitacoes = new TreeViewItem
                {
                    Name = "tviSolicitacoes",
                    IsExpanded = true
                };
                AdicionarSolicitacoes(tviSolicitacoes);
                tvNotificacoes.Items.Add(tviSolicitacoes);
            }

            // Created with a count of 0 because AdicionarAlertasENotificacoes fills Tag first; the
            // header is replaced once the real count is known.
            var tviAlertas = new TreeViewItem
            {
                Header = new UCTreeViewItemNotificacao(Lang.Label("Alertas"), "Exclamacao", 0),
                Name = "tviAlertas",
                IsExpanded = true
            };
            AdicionarAlertasENotificacoes(tviAlertas, TipoNotificacao.Alerta, null);
            // The badge shows the total number of alert rows, not an unread count; for instance 2
            // near-due plus 1 overdue plus 1 about-to-start shows 4.
            tviAlertas.Header = new UCTreeViewItemNotificacao(Lang.Label("Alertas"), "Exclamacao", (tviAlertas.Tag as ObservableCollection<TreeViewItem>).Count);
            tvNotificacoes.Items.Add(tviAlertas);

            // No header here; AdicionarAlertasENotificacoes sets it together with the unread
            // count.
            var tviNotificacoes = new TreeViewItem
            {
                Name = "tviNotificacoes",
                IsExpanded = true
            };
            AdicionarAlertasENotificacoes(tviNotificacoes, TipoNotificacao.Notificacao, "Notificacoes_WorkFlow");
            tvNotificacoes.Items.Add(tviNotificacoes);

            // The unread message total goes in the Mensagens header;
            // CarregarMensagensNaoLidasDoUsuario recomputes it after a chat closes.
            var numMsg = WorkFlowBO.GetMensagensNaoLidasDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
            // This header is a UCTreeViewItemBotao, unlike the other roots. Its button opens the
            // new-conversation dialog, and code that updates its badge casts it to that type.
            var tviMensagens = new TreeViewItem
            {
                Header = new UCTreeViewItemBotao(Lang.Label("Mensagens"), "Calendario", numMsg),
                Name = "tviMensagens",
                IsExpanded = true
            };

            ((tviMensagens.Header) as UCTreeViewItemBotao).btnBotao.Click += BtnBotaoNovaConversa_Click;

            AdicionarMensagens(tviMensagens);
            tvNotificacoes.Items.Add(tviMensagens);
        }

        /// <summary>
        /// Fills the requests node with every workflow request from the database, newest first, and
        /// puts the unread count in its header.
        /// </summary>
        private void AdicionarSolicitacoes(TreeViewItem tviSolicitacoes)
        {
            // The query takes only the connection, so the list is not limited to the logged-in
            // user.
            var solicitacoes = WorkFlowBO.GetSolicitacoesWorkFlow(App.ConfiguracaoCaseboard.Conexao);
            var items = new ObservableCollection<TreeViewItem>();

            int leituraFalse = 0;

            // Each row's Tag is the SolicitacaoWorkFlow itself; TviNotificacao_MouseDoubleClick
            // checks for that type to open the request dialog.
            foreach (var not in solicitacoes.OrderByDescending(x => x.DataCriacao))
            {
                var tvi = new TreeViewItem()
                {
                    Header = new UCItemNotificacao(not, 0, "Pergunta", not.DataCriacao),
                    Tag = not
                };

                tvi.MouseDoubleClick += new MouseButtonEventHandler(TviNotificacao_MouseDoubleClick);
                tvi.MouseLeftButtonUp += TviNotificacao_MouseLeftButtonUp;
                tvi.MouseLeave += TviNotificacao_MouseLeave;
                (tvi.Header as UCItemNotificacao).btnLeitura.Click += BtnLeitura_Click;

                items.Add(tvi);
                // Counts unread requests for the header badge; read ones are still listed.
                if (!not.Leitura)
                {
                    leituraFalse++;
                }
            }

            // Tag is assigned before the header so the node carries its rows by the time it is
            // shown.
            tviSolicitacoes.Tag = items;
            tviSolicitacoes.Header = new UCTreeViewItemNotificacao(Lang.Label("Solicitacoes"), "Pergunta", leituraFalse);
        }

        /// <summary>
        /// Fills a node's Tag with notification items. For TipoNotificacao.Alerta it builds
        /// alerts in memory from the calendar tasks and the near-due and overdue lists. For any
        /// other type it shows the Administrativo notifications from the database, with an unread
        /// count in the header. When icone is null the type-specific default icons are used.
        /// </summary>
        private void AdicionarAlertasENotificacoes(TreeViewItem tviNotificacoes, TipoNotificacao tipo, string icone)
        {
            // Fetched for both branches but only read in the else branch; the alert branch builds
            // its rows from task data alone.
            var notificacoes = WorkFlowBO.GetNotificacoesDoUsuario(UsuarioID, tipo, App.ConfiguracaoCaseboard.Conexao);

            if (tipo == TipoNotificacao.Alerta)
            {
                // Needs CarregarDadosDoCalendario to have run; alerts cover all tasks, not just
                // the filtered ones.
                var tarefasUsuario = schCalendarioUsuario.Tag as List<TarefaCalendario>;

                var items = new ObservableCollection<TreeViewItem>();

                foreach (var tarefa in tarefasUsuario)
                {
                    // One database query per task. A task with at least one earlier task (Count
                    // not 0) gets an "about to start" alert; one with none gets no alert here.
                    if (WorkFlowBO.GetTarefasAnteriores(tarefa.TarefaCaso.IdTarefa, tarefa.TarefaCaso.IdCaso, App.ConfiguracaoCaseboard.Conexao).Count != 0)
                    {
                        var notificacao = new NotificacaoWorkFlow()
                        {
                            IdCaso = tarefa.TarefaCaso.IdCaso,
                            IdTarefa = tarefa.TarefaCaso.IdTarefa,
                            Notificacao = Lang.Message("A_tarefa_P0_esta_proxima_de_iniciar_Verifique_sua_agenda", tarefa.Nome),
                            Tipo = TipoNotificacao.Alerta,
                            DataHora = DateTime.Now,
                            UsuarioIDNotificado = UsuarioID
                        };

                        // These alert rows get only double-click and read-button handlers, so they
                        // keep normal selection on click; request and notification rows are
                        // deselected on click and mouse leave.
                        var tvi = new TreeViewItem()
                        {
                            Header = new UCItemNotificacao(notificacao, 0, icone == null ? "Tarefa_Vencendo" : icone, notificacao.DataHora),
                            Tag = notificacao
                        };

                        tvi.MouseDoubleClick += new MouseButtonEventHandler(TviNotificacao_MouseDoubleClick);
                        (tvi.Header as UCItemNotificacao).btnLeitura.Click += BtnLeitura_Click;

                        items.Add(tvi);
                    }
                }

                // Near-due alerts were built earlier by CarregarDadosDoCalendario and are reused
                // here as they are.
                foreach (var alerta in AlertasVencendoWorkFlow)
                {
                    var tvi = new TreeViewItem()
                    {
                        Header = new UCItemNotificacao(alerta, 0, icone == null ? "Tarefa_Vencendo" : icone, alerta.DataHora),
                        Tag = alerta
                    };

                    tvi.MouseDoubleClick += new MouseButtonEventHandler(TviNotificacao_MouseDoubleClick);
                    (tvi.Header as UCItemNotificacao).btnLeitura.Click += BtnLeitura_Click;

                    items.Add(tvi);
                }

                // Overdue alerts use their own default icon when icone is null, which is what
                // tells them apart from near-due rows.
                foreach (var alerta in AlertasAtrasoWorkFlow)
                {
                    var tvi = new TreeViewItem()
                    {
                        Header = new UCItemNotificacao(alerta, 0, icone == null ? "Tarefa_Atraso_WorkFlow" : icone, alerta.DataHora),
                        Tag = alerta
                    };

                    tvi.MouseDoubleClick += new MouseButtonEventHandler(TviNotificacao_MouseDoubleClick);
                    (tvi.Header as UCItemNotificacao).btnLeitura.Click += BtnLeitura_Click;

                    items.Add(tvi);
                }

                // Sorts by the moment each alert object was created. About-to-start alerts, made
                // here, come before near-due and overdue alerts made during the earlier calendar
                // load, and near-due come before overdue because they were built after them.
                var itemsInOrder = new ObservableCollection<TreeViewItem>(items.OrderByDescending(x => (x.Tag as NotificacaoWorkFlow).DataHora).ToList());

                tviNotificacoes.Tag = itemsInOrder;
            }
            else
            {
                // Database notifications: rows are ordered newest first and unread ones counted
                // for the header badge.
                var items = new ObservableCollection<TreeViewItem>();

                int leituraFalse = 0;

                // Keeps only entries of type Notificacao, even though the query already received
                // tipo.
                foreach (var not in notificacoes.Where(x => x.Tipo == TipoNotificacao.Notificacao).OrderByDescending(x => x.DataHora))
                {
                    var tvi = new TreeViewItem()
                    {
                        Header = new UCItemNotificacao(not, 0, icone, not.DataHora),
                        Tag = not
                    };

                    (tvi.Header as UCItemNotificacao).btnLeitura.Click += BtnLeitura_Click;
                    tvi.MouseLeftButtonUp += TviNotificacao_MouseLeftButtonUp;
                    tvi.MouseLeave += TviNotificacao_MouseLeave;

                    tvi.MouseDoubleClick += TviNotificacao_MouseDoubleClick;

                    items.Add(tvi);

                    if (!not.Leitura)
                    {
                        leituraFalse++;
                    }
                }

                tviNotificacoes.Tag = items;
                tviNotificacoes.Header = new UCTreeViewItemNotificacao(Lang.Label("Notificacoes"), "Notificacao_WorkFlow", leituraFalse);
            }
        }

        /// <summary>
        /// Builds the Mensagens rows: one per user with an active direct conversation, followed by
        /// one per case with an active group conversation. The Tag tells them apart, a Usuario for
        /// a direct conversation and the case ID for a group.
        /// </summary>
        private void AdicionarMensagens(TreeViewItem tviMensagens)
        {
            // Distinct case IDs among the user's tasks, used to find group conversations for those
            // cases.
            var idsDosCasos = ((schCalendarioUsuario.Tag) as List<TarefaCalendario>).Select(x => x.TarefaCaso).GroupBy(c => c.IdCaso).Select(x => x.Key).ToList();

            var conversas = WorkFlowBO.GetConversasAtivasDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
            var conversasComGrupo = WorkFlowBO.GetConversasAtivasDosGrupos(idsDosCasos, App.ConfiguracaoCaseboard.Conexao);

            ObservableCollection<TreeViewItem> items = new ObservableCollection<TreeViewItem>();

            // Users come from the license server helper and are kept only if their ID is among the
            // active conversations; conversations with IDs unknown to the helper produce no row.
            var usuarios = new RegistroServidorLicencaHelper().GetUsuarios().Where(x => conversas.Contains(x.UsuarioID));

            foreach (var user in usuarios)
            {
                // One unread-count query per user, shown on that user's row.
                var mensagens = WorkFlowBO.GetMensagensNaoLidasDaConversa(user.UsuarioID, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                var tvi = new TreeViewItem()
                {
                    Header = new UCItemMensagemUsuario(user, mensagens),
                    Tag = user
                };

                tvi.MouseDoubleClick += TviUsuario_MouseDoubleClick;

                items.Add(tvi);
            }

            // Same model lookup as in CarregarNomeDosCasos, to find the column and table for case
            // names; the same precondition on the model applies.
            ItemPadrao itemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            EntidadePadrao entPadrao = itemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            EntidadeModelo entCaso = ModeloHelper.GetEntidade(App.Modelo, entPadrao.NomeNoCaseboard);

            AtributoPadrao atrTitulo = itemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Nome");
            string nomeCaso = ModeloHelper.GetAtributoModelo(entCaso, atrTitulo.NomeNoCaseboard).Nome;
            string nomeTabelaCaso = entCaso.NomeTabelaBanco;

            // Group rows keep the raw case ID in Tag; TviUsuario_MouseDoubleClick converts it with
            // Convert.ToInt32 to open the case chat.
            foreach (var id in conversasComGrupo)
            {
                var tvi = new TreeViewItem()
                {
                    Header = new UCItemMensagemUsuario(WorkFlowBO.GetNomeDoCaso(id, nomeCaso, nomeTabelaCaso, App.ConfiguracaoCaseboard.Conexao)),
                    Tag = id
                };

                tvi.MouseDoubleClick += TviUsuario_MouseDoubleClick;

                items.Add(tvi);
            }

            // Rows appear in tvItens only once the Mensagens node is selected, through
            // tvNotificacoes_SelectedItemChanged.
            tviMensagens.Tag = items;
        }

        /// <summary>
        /// Saves one log entry for a task, stamped with the current time and the logged-in user's
        /// ID and full name.
        /// </summary>
        private void GerarRegistroLogDaTarefa(string log, int idCaso, int idTarefa)
        {
            WorkFlowBO.InserirRegistroLogDaTarefa(new LogTarefa()
            {
                IdCaso = idCaso,
                IdTarefa = idTarefa,
                UsuarioID = App.UsuarioLogado.UsuarioID,
                Descricao = log,
                Data = DateTime.Now,
                NomeUsuario = new RegistroServidorLicencaHelper().GetUsuario(App.UsuarioLogado.UsuarioID).NomeCompleto
            }, App.ConfiguracaoCaseboard.Conexao);
        }

        /// <summary>
        /// Refreshes the unread badges after a direct chat closes: first on the conversation row,
        /// then on the Mensagens total. The row's Tag must be a Usuario.
        /// </summary>
        private void CarregarMensagensNaoLidasDoUsuario(TreeViewItem treeViewItem)
        {
            // A count of 0 hides the badge background and resets the text to "0"; any other count
            // shows it with that number.
            var numMsg = WorkFlowBO.GetMensagensNaoLidasDaConversa((treeViewItem.Tag as Usuario).UsuarioID, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
            if (numMsg == 0)
            {
                (treeViewItem.Header as UCItemMensagemUsuario).brdFundo.Visibility = Visibility.Collapsed;
                (treeViewItem.Header as UCItemMensagemUsuario).tbQuantidade.Text = "0";
            }
            else
            {
                (treeViewItem.Header as UCItemMensagemUsuario).brdFundo.Visibility = Visibility.Visible;
                (treeViewItem.Header as UCItemMensagemUsuario).tbQuantidade.Text = numMsg.ToString();

            }
            // Looks the node up by its Name; it must exist, because the branches below dereference
            // it.
            var tviMensagens = ObjetoVisualHelper.FindChild(tvNotificacoes, "tviMensagens", typeof(TreeViewItem)) as TreeViewItem;
            var num = WorkFlowBO.GetMensagensNaoLidasDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
            // While Mensagens is selected its header control sits in grbItens (moved by
            // SelectedItemChanged) and the node's own Header is null, so the badge must be updated
            // on grbItens instead.
            if (num == 0)
            {
                if (tviMensagens.IsSelected)
                {
                    (grbItens.Header as UCTreeViewItemBotao).tbQuantidade.Text = "0";
                    (grbItens.Header as UCTreeViewItemBotao).brdFundo.Visibility = Visibility.Collapsed;
                }
                else
                {
                    (tviMensagens.Header as UCTreeViewItemBotao).tbQuantidade.Text = "0";
                    (tviMensagens.Header as UCTreeViewItemBotao).brdFundo.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (tviMensagens.IsSelected)
                {
                    (grbItens.Header as UCTreeViewItemBotao).tbQuantidade.Text = num.ToString();
                    (grbItens.Header as UCTreeViewItemBotao).brdFundo.Visibility = Visibility.Visible;
                }
                else
                {
                    (tviMensagens.Header as UCTreeViewItemBotao).tbQuantidade.Text = num.ToString();
                    (tviMensagens.Header as UCTreeViewItemBotao).brdFundo.Visibility = Visibility.Visible;
                }
            }

        }

        /// <summary>
        /// Opens the modal dialog that matches the node type: Tarefa, Subfluxo, or the gateway
        /// dialog for any other type. After it closes, every view is reloaded, since the dialog may
        /// have changed the task.
        /// </summary>
        private void AbrirDetalhesDaTarefaSelecionada(TarefaCaso tarefaSelecionada)
        {
            // Any TipoNode other than Tarefa or Subfluxo falls to the gateway window.
            if (tarefaSelecionada.Tipo == TipoNode.Tarefa)
            {
                var janelaTarefa = new JanelaTarefa(tarefaSelecionada);
                janelaTarefa.ShowDialog();
            }
            else if (tarefaSelecionada.Tipo == TipoNode.Subfluxo)
            {
                var janelaSubFluxo = new JanelaSubfluxo(tarefaSelecionada);
                janelaSubFluxo.ShowDialog();
            }
            else
            {
                var janelaGateway = new JanelaGateway(tarefaSelecionada);
                janelaGateway.ShowDialog();
            }

            // Order matters. The calendar reload refreshes Tag and the alerts, then the summary
            // and grid read Tag, the filters are recoloured without losing the checkboxes, the
            // checkbox filter is reapplied, and the tree reads the new alerts. The cbFiltroCasos
            // status filter is not reapplied in this sequence.
            CarregarDadosDoCalendario();
            CarregarResumoDeTarefas();
            CarregarDadosTarefasDataGrid();
            RecarregarFiltrosDoCalendario(schCalendarioUsuario.Tag as List<TarefaCalendario>);
            AplicarFiltroDeCasosSelecionados();
            CarregarArvoreDeNotificacoes();
        }

        /// <summary>
        /// Applies the status filter chosen in cbFiltroCasos. It does nothing when no item is
        /// selected, which includes the time before the combo is filled.
        /// </summary>
        private void CarregarListaPelosFiltros()
        {
            if (cbFiltroCasos.SelectedItem == null)
            {
                return;
            }
            var filtro = (FiltroCaso)cbFiltroCasos.SelectedItem;

            AplicarFiltroDeCasosPorStatus(filtro);
        }

        #endregion

        #region Eventos do Janela UsuarioWorkFlow
        /// <summary>
        /// Carrega os dados da janela.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception during setup or the first data load is shown in a message box, and the
            // window stays open with whatever was loaded.
            try
            {
                var ribbonTopo = new UCRibbonAreaAbas(abas)
                {
                    CorJanela = CorJanela,
                    ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                    ImagemBackground = Application.Current.Resources[Topo] as ImageSource
                };

                // The ribbon is shown only as a header strip: the ribbon and tab grids are hidden
                // and the icon and background sizes fixed.
                borderTopo.Child = ribbonTopo;
                ribbonTopo.gridRibbon.Visibility = Visibility.Collapsed;
                ribbonTopo.gridAbas.Visibility = Visibility.Collapsed;
                ribbonTopo.gridIcone.Height = 40;
                ribbonTopo.ImgBackground.Width = 400;

                // Must run first, because every following loader reads schCalendarioUsuario.Tag or
                // the alert lists it fills.
                CarregarDadosDoCalendario();
                CarregarResumoDeTarefas();
                CarregarDadosTarefasDataGrid();
                // The filter tree must exist before the status filter, because applying a filter
                // reads the checked cases.
                CarregarFiltrosDoCalendario(schCalendarioUsuario.Tag as List<TarefaCalendario>);
                // Fills the status combo and selects its first entry.
                CarregarComboBoxFiltroDeCasos();
                // Applies the selected status filter, which narrows scheduler and grid and
                // rebuilds the case filter tree.
                CarregarListaPelosFiltros();
                // Built after the calendar so the alert branch finds both Tag and the near-due and
                // overdue lists filled.
                CarregarArvoreDeNotificacoes();
                CarregarConclusoesPendentes();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Adds every FiltroCaso value in declaration order; index 0 makes the first declared value
        /// the starting filter.
        /// </summary>
        private void CarregarComboBoxFiltroDeCasos()
        {
            foreach (FiltroCaso item in Enum.GetValues(typeof(FiltroCaso)))
            {
                cbFiltroCasos.Items.Add(item);
            }

            cbFiltroCasos.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the pending-conclusion list: for each team of the user, the cases awaiting
        /// conclusion are loaded and added with that team's ID.
        /// </summary>
        private void CarregarConclusoesPendentes()
        {
            lbConclusoesCaso.Items.Clear();
            // A case pending for several of the user's teams appears once per team, each row with
            // its own EquipeID.
            List<EquipeWorkFlow> listaEquipesWorkflow = WorkFlowBO.GetEquipesDoUsuario(App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);

            foreach (EquipeWorkFlow equipeWF in listaEquipesWorkflow)
            {
                List<Int64> iDsCasosPendentes = WorkFlowBO.GetIDsCasosPendentesConclusao(equipeWF.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                // Skips the entity query when a team has no pending cases.
                if (!iDsCasosPendentes.Count.Equals(0))
                {
                    List<Entidade> casos = EntidadeBO.RecuperaEntidadesPelosIDs(GestorHelper.GetEntidadeModeloGestorDeCasos(), iDsCasosPendentes, App.ConfiguracaoCaseboard.Conexao, App.UsuarioLogado);

                    foreach (Entidade item in casos)
                    {
                        ItemCasoPendente novoItem = new ItemCasoPendente(item, equipeWF.IdBanco);
                        lbConclusoesCaso.Items.Add(novoItem);
                    }
                }
            }
            VerificarVisibilidadeDeListaDePendencias();
        }

        /// <summary>
        /// Shows grdDrop when the list is empty and grdConclusoes otherwise; exactly one of the two
        /// is visible.
        /// </summary>
        private void VerificarVisibilidadeDeListaDePendencias()
        {
            if (lbConclusoesCaso.Items.Count.Equals(0))
            {
                grdDrop.Visibility = Visibility.Visible;
                grdConclusoes.Visibility = Visibility.Collapsed;
            }
            else
            {
                grdDrop.Visibility = Visibility.Collapsed;
                grdConclusoes.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Eventos do Calendário
        /// <summary>
        /// Any checkbox change reapplies the filter from the full Tag list using the current
        /// checked case names.
        /// </summary>
        private void CkSelecionar_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                AplicarFiltroDeCasosSelecionados();
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same behaviour as the Checked handler, so checking and unchecking both recompute from
        /// scratch.
        /// </summary>
        private void CkSelecionar_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                AplicarFiltroDeCasosSelecionados();
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Hands wheel scrolling from the scheduler to its parent, so an enclosing scroll area
        /// scrolls instead of the calendar taking the wheel.
        /// </summary>
        private void schCalendarioUsuario_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                if (!e.Handled)
                {
                    // Marking the preview handled stops the scheduler's own wheel handling; the
                    // copied event is raised as a plain MouseWheel on the parent.
                    e.Handled = true;
                    var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                    {
                        RoutedEvent = UIElement.MouseWheelEvent,
                        Source = sender
                    };
                    // The parent must be a UIElement; otherwise RaiseEvent throws and the catch
                    // shows the message.
                    var parent = (sender as Control).Parent as UIElement;
                    parent.RaiseEvent(eventArg);
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Fills the view selector with Day, Week and Month options, each tagged with its
        /// SchedulerViewType.
        /// </summary>
        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex 2 below picks the third entry, Month, as the starting view.
                List<ComboBoxItem> Itens = new List<ComboBoxItem>
                {
                    new ComboBoxItem { Content = Lang.Label("Dias"), Tag = SchedulerViewType.Day },
                    new ComboBoxItem { Content = Lang.Label("Semanas"), Tag = SchedulerViewType.Week },
                    new ComboBoxItem { Content = Lang.Label("Meses"), Tag = SchedulerViewType.Month }
                };

                (sender as ComboBox).ItemsSource = Itens;
                (sender as ComboBox).SelectedIndex = 2;
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets the scheduler view from the selected option's Tag; a Tag outside Day, Week and
        /// Month leaves the view unchanged.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if ((sender as ComboBox).SelectedItem != null)
                {
                    // The Tag must be a SchedulerViewType, because the unboxing cast throws on
                    // anything else.
                    switch ((SchedulerViewType)(((sender as ComboBox).SelectedItem as ComboBoxItem).Tag))
                    {
                        case SchedulerViewType.Day:
                            schCalendarioUsuario.ViewType = SchedulerViewType.Day;
                            break;

                        case SchedulerViewType.Week:
                            schCalendarioUsuario.ViewType = SchedulerViewType.Week;
                            break;

                        case SchedulerViewType.Month:
                            schCalendarioUsuario.ViewType = SchedulerViewType.Month;
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Replaces the scheduler's built-in appointment editor with this application's task
        /// dialog.
        /// </summary>
        private void schCalendarioUsuario_AppointmentEditorOpening(object sender, AppointmentEditorOpeningEventArgs e)
        {
            try
            {
                // Cancelled before anything else, so the built-in editor stays closed even if
                // opening the task dialog then throws.
                e.Cancel = true;

                // The appointment's Data is the TarefaCalendario bound through ItemsSource; its
                // TarefaCaso picks the dialog.
                var tarefaSelecionada = (e.Appointment.Data as TarefaCalendario).TarefaCaso;

                AbrirDetalhesDaTarefaSelecionada(tarefaSelecionada);
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Eventos da Lista de Tarefas
        /// <summary>
        /// Opening a task from the grid goes through the same dialog and reload path as the
        /// calendar.
        /// </summary>
        private void dtTarefas_CurrentCellRequestNavigate(object sender, CurrentCellRequestNavigateEventArgs e)
        {
            try
            {
                // RowData is a TarefaCaso because the grid is bound to TarefaCaso lists.
                var tarefaSelecionada = e.RowData as TarefaCaso;

                AbrirDetalhesDaTarefaSelecionada(tarefaSelecionada);
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Arvore de Notificações
        /// <summary>
        /// Handles a double-click on a notification row. Only rows whose Tag is a
        /// SolicitacaoWorkFlow act: a request dialog opens and, if the user accepts or rejects, the
        /// change is saved, logged and announced. Rows tagged with NotificacaoWorkFlow do nothing
        /// here.
        /// </summary>
        public void TviNotificacao_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var tvi = sender as TreeViewItem;

                // Alert and notification rows share this handler but fail this check and are
                // ignored.
                if (tvi.Tag is SolicitacaoWorkFlow)
                {
                    var notificacao = tvi.Tag as SolicitacaoWorkFlow;

                    switch (notificacao.TipoSolicitacao)
                    {
                        case TipoSolicitacao.Pausar:

                            var janela = new JanelaSolicitacao(notificacao, TipoSolicitacao.Pausar);
                            janela.ShowDialog();

                            // Accept and reject are read from the dialog after it closes; if
                            // neither is set, nothing is saved.
                            if (janela.Aceitar)
                            {
                                var tarefa = janela.TarefaCaso;
                                tarefa.Status = StatusTarefa.Pausada;

                                // Marking the request as handled records the approving user's ID;
                                // the task status is saved next.
                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                                WorkFlowBO.AlterarStatusDaTarefa(tarefa, App.ConfiguracaoCaseboard.Conexao);
                                GerarRegistroLogDaTarefa(Lang.Message("A_tarefa_P0_foi_pausada_com_sucesso", tarefa.Nome), tarefa.IdCaso, tarefa.IdTarefa);

                                GestorHelper.GerarNotificacao(tarefa, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_de_pausa_da_tarefa_P0_aceita", tarefa.Nome), false);

                                CbMessageBox.Show(Lang.Message("Tarefa_pausada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                                CarregarArvoreDeNotificacoes();
                            }
                            else if (janela.Rejeitar)
                            {
                                var tarefa = janela.TarefaCaso;
                                GerarRegistroLogDaTarefa(Lang.Message("Solicitacao_para_pausar_a_tarefa_rejeitada"), tarefa.IdCaso, tarefa.IdTarefa);
                                GestorHelper.GerarNotificacao(tarefa, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_para_pausar_a_tarefa_P0_rejeitada", tarefa.Nome), false);

                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                            }
                            break;

                        case TipoSolicitacao.Cancelar:

                            var janela2 = new JanelaSolicitacao(notificacao, TipoSolicitacao.Cancelar);
                            janela2.ShowDialog();

                            if (janela2.Aceitar)
                            {
                                var tarefa = janela2.TarefaCaso;
                                tarefa.Status = StatusTarefa.Cancelada;

                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                                WorkFlowBO.AlterarStatusDaTarefa(tarefa, App.ConfiguracaoCaseboard.Conexao);
                                GerarRegistroLogDaTarefa(Lang.Message("A_tarefa_P0_foi_cancelada_com_sucesso", tarefa.Nome), tarefa.IdCaso, tarefa.IdTarefa);

                                GestorHelper.GerarNotificacao(tarefa, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_de_cancelamento_da_tarefa_P0_aceita", tarefa.Nome), false);

                                CbMessageBox.Show(Lang.Message("Tarefa_cancelada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                                CarregarArvoreDeNotificacoes();
                            }
                            else if (janela2.Rejeitar)
                            {
                                var tarefa = janela2.TarefaCaso;
                                GerarRegistroLogDaTarefa(Lang.Message("Solicitacao_para_cancelar_a_tarefa_rejeitada"), tarefa.IdCaso, tarefa.IdTarefa);
                                GestorHelper.GerarNotificacao(tarefa, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_para_cancelar_a_tarefa_P0_rejeitada", tarefa.Nome), false);

                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                            }
                            break;

                        case TipoSolicitacao.Abortar:

                            var janela3 = new JanelaSolicitacao(notificacao, TipoSolicitacao.Abortar);
                            janela3.ShowDialog();

                            if (janela3.Aceitar)
                            {
                                // Accepting an abort puts the task back to EmDia and resets
                                // DataInicio to now, so its timing starts over.
                                var tarefa = janela3.TarefaCaso;
                                tarefa.Status = StatusTarefa.EmDia;
                                tarefa.DataInicio = DateTime.Now;

                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                                WorkFlowBO.AlterarStatusDaTarefa(tarefa, App.ConfiguracaoCaseboard.Conexao);
                                GerarRegistroLogDaTarefa(Lang.Message("A_tarefa_P0_foi_abortada_com_sucesso", tarefa.Nome), tarefa.IdCaso, tarefa.IdTarefa);

                                GestorHelper.GerarNotificacao(tarefa, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_para_abortar_a_tarefa_P0_aceita", tarefa.Nome), false);

                                CbMessageBox.Show(Lang.Message("Tarefa_abortada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                                CarregarArvoreDeNotificacoes();
                            }
                            else if (janela3.Rejeitar)
                            {
                                var tarefa = janela3.TarefaCaso;
                                GerarRegistroLogDaTarefa(Lang.Message("Solicitacao_para_abortar_a_tarefa_rejeitada"), tarefa.IdCaso, tarefa.IdTarefa);
                                GestorHelper.GerarNotificacao(tarefa, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_para_abortar_a_tarefa_P0_rejeitada", tarefa.Nome), false);

                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                            }
                            break;

                        case TipoSolicitacao.AlterarResponsavel:

                            var janela4 = new JanelaSolicitacao(notificacao, TipoSolicitacao.AlterarResponsavel);
                            janela4.ShowDialog();

                            // For a change of owner the dialog returns the chosen users; each
                            // entry's Key is used as the user ID for the log lines.
                            if (janela4.Aceitar)
                            {
                                RegistroServidorLicencaHelper registroServidorLicencaHelper = new RegistroServidorLicencaHelper();
                                var tarefa = janela4.TarefaCaso;
                                var usuarios = janela4.UsuariosSelecionados;

                                // Saves the new users for the task's team before logging, so one
                                // log line is written per selected user after the change.
                                WorkFlowBO.AlterarUsuariosDaTarefa(usuarios, tarefa.EquipeID, tarefa.IdTarefa, tarefa.IdCaso, App.ConfiguracaoCaseboard.Conexao);

                                foreach (var us in usuarios)
                                {
                                    GerarRegistroLogDaTarefa(Lang.Message("Tarefa_designada_ao_usuario_P0", registroServidorLicencaHelper.GetUsuario(us.Key).NomeCompleto), tarefa.IdCaso, tarefa.IdTarefa);
                                }

                                GestorHelper.GerarNotificacao(tarefa, TipoNotificacao.Notificacao, Lang.Message("A_tarefa_P0_foi_atribuida_Verifique_sua_agenda", tarefa.Nome), false);

                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);

                                CbMessageBox.Show(Lang.Message("Alteracoes_realizadas_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                                CarregarArvoreDeNotificacoes();
                            }
                            else if (janela4.Rejeitar)
                            {
                                var tarefa = janela4.TarefaCaso;
                                GerarRegistroLogDaTarefa(Lang.Message("Alteracao_de_usuario_da_tarefa_rejeitada"), tarefa.IdCaso, tarefa.IdTarefa);
                                GestorHelper.GerarNotificacao(tarefa, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_para_alterar_usuario_da_tarefa_P0_rejeitada", tarefa.Nome), false);

                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                            }
                            break;

                        case TipoSolicitacao.AlterarPrazo:

                            var janela5 = new JanelaSolicitacao(notificacao, TipoSolicitacao.AlterarPrazo);
                            janela5.ShowDialog();

                            if (janela5.Aceitar)
                            {
                                // Prazo and TipoPeriodo must have values; a null Value throws and
                                // the catch shows the message.
                                var tarefa = janela5.TarefaCaso;
                                tarefa.Prazo = (double)notificacao.Prazo.Value;
                                tarefa.Periodo = notificacao.TipoPeriodo.Value;

                                GerarRegistroLogDaTarefa(Lang.Message("Prazo_de_execucao_da_tarefa_alterado"), tarefa.IdCaso, tarefa.IdTarefa);
                                GestorHelper.GerarNotificacao(tarefa, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_para_alterar_prazo_da_tarefa_P0_aceita", tarefa.Nome), false);

                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                                // DataFimPrevisto is sent as the task holds it after Prazo and
                                // Periodo are set.
                                WorkFlowBO.AlterarPrazoDaTarefa(tarefa.IdBanco, tarefa.Prazo, tarefa.Periodo, tarefa.DataFimPrevisto, App.ConfiguracaoCaseboard.Conexao);

                                CbMessageBox.Show(Lang.Message("Alteracoes_realizadas_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);

                                CarregarArvoreDeNotificacoes();
                            }
                            else if (janela5.Rejeitar)
                            {
                                var tarefa = janela5.TarefaCaso;
                                GerarRegistroLogDaTarefa(Lang.Message("Alteracao_de_prazo_de_execucao_rejeitado"), tarefa.IdCaso, tarefa.IdTarefa);
                                GestorHelper.GerarNotificacao(tarefa, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_para_alterar_prazo_da_tarefa_P0_rejeitada", tarefa.Nome), false);

                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                            }
                            break;

                        case TipoSolicitacao.Priorizar:

                            var janela6 = new JanelaSolicitacao(notificacao, TipoSolicitacao.Priorizar);
                            janela6.ShowDialog();

                            // Priority is changed only by task IdBanco; no value is passed for it.
                            if (janela6.Aceitar)
                            {
                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                                WorkFlowBO.AlterarPrioridadeDaTarefa(janela6.TarefaCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                                GerarRegistroLogDaTarefa(Lang.Message("A_tarefa_P0_foi_priorizada_com_sucesso", janela6.TarefaCaso.Nome), janela6.TarefaCaso.IdCaso, janela6.TarefaCaso.IdTarefa);
                                GestorHelper.GerarNotificacao(janela6.TarefaCaso, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_para_priorizar_a_tarefa_P0_aceita", janela6.TarefaCaso.Nome), false);

                                CbMessageBox.Show(Lang.Message("Tarefa_priorizada_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                                CarregarArvoreDeNotificacoes();
                            }
                            else if (janela6.Rejeitar)
                            {
                                GerarRegistroLogDaTarefa(Lang.Message("Alteracao_de_prioridade_da_tarefa_rejeitada"), janela6.TarefaCaso.IdCaso, janela6.TarefaCaso.IdTarefa);
                                GestorHelper.GerarNotificacao(janela6.TarefaCaso, TipoNotificacao.Notificacao, Lang.Message("Solicitacao_para_alterar_prioridade_da_tarefa_P0_rejeitada", janela6.TarefaCaso.Nome), false);

                                WorkFlowBO.AlterarSolicitacaoWorkFlow(notificacao.IdBanco, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                            }
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Clears selection when a request or notification row is clicked and marks the event
        /// handled so it does not bubble further.
        /// </summary>
        public void TviNotificacao_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                e.Handled = true;
                (sender as TreeViewItem).IsSelected = false;
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Also clears the row's selection when the mouse leaves it, so no row stays highlighted.
        /// </summary>
        public void TviNotificacao_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                e.Handled = true;
                (sender as TreeViewItem).IsSelected = false;
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens a chat from a Mensagens row: a Usuario tag opens a direct chat, and any other tag
        /// is taken as a case ID for a group chat.
        /// </summary>
        public void TviUsuario_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((sender as TreeViewItem).Tag is Usuario)
                {
                    var chat = new JanelaChat((sender as TreeViewItem).Tag as Usuario);
                    chat.ShowDialog();
                    // Only direct chats refresh badges afterwards; the group branch below does
                    // not.
                    CarregarMensagensNaoLidasDoUsuario(sender as TreeViewItem);
                }
                else
                {
                    // Convert.ToInt32 throws if the Tag is not a number, and the catch shows the
                    // message.
                    var chat = new JanelaChat(Convert.ToInt32((sender as TreeViewItem).Tag));
                    chat.ShowDialog();
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Starts a conversation from the Mensagens header button. The dialog is given the user's
        /// case IDs, and if a first message is sent a row for the new conversation is added at the
        /// top.
        /// </summary>
        private void BtnBotaoNovaConversa_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Distinct case IDs among all loaded tasks, which limit the group conversations
                // the dialog offers.
                var idsDosCasos = ((schCalendarioUsuario.Tag) as List<TarefaCalendario>).Select(x => x.TarefaCaso).GroupBy(c => c.IdCaso).Select(x => x.Key).ToList();


                var janela = new JanelaNovaConversa(App.UsuarioLogado, idsDosCasos);
                janela.ShowDialog();

                // Continuar false means the dialog was dismissed, so nothing else runs.
                if (janela.Continuar)
                {
                    // A chosen user takes precedence; the case branch runs only when no user is
                    // set.
                    if (janela.Usuario != null)
                    {
                        var chat = new JanelaChat(janela.Usuario);
                        chat.ShowDialog();

                        if (chat.Enviado)
                        {
                            // New direct rows start with 0 unread, since the user has just written
                            // in that conversation.
                            var treeViewItem = new TreeViewItem()
                            {
                                Header = new UCItemMensagemUsuario(janela.Usuario, 0),
                                Tag = janela.Usuario
                            };

                            treeViewItem.MouseDoubleClick += TviUsuario_MouseDoubleClick;

                            // The node is looked up by Name, so "tviMensagens" must exist in the
                            // tree.
                            var tviMensagens = ObjetoVisualHelper.FindChild(tvNotificacoes, "tviMensagens", typeof(TreeViewItem)) as TreeViewItem;
                            // Selecting the node runs SelectedItemChanged, which moves its header
                            // to grbItens and binds its rows to tvItens.
                            tviMensagens.IsSelected = true;

                            (tviMensagens.Tag as ObservableCollection<TreeViewItem>).Insert(0, treeViewItem);
                            // Rebinding after the insert makes the new row appear at once at the
                            // top of tvItens.
                            tvItens.ItemsSource = null;
                            tvItens.ItemsSource = tviMensagens.Tag as ObservableCollection<TreeViewItem>;
                        }

                    }
                    else if (janela.IdCaso != null)
                    {
                        // Group chat for the chosen case; the row title is taken from the chat
                        // window's name box after it closes.
                        var chat = new JanelaChat(janela.IdCaso.Value);
                        chat.ShowDialog();

                        if (chat.Enviado)
                        {
                            var treeViewItem = new TreeViewItem()
                            {
                                Header = new UCItemMensagemUsuario(chat.txtNomeUsuario.Text),
                                Tag = janela.IdCaso
                            };

                            treeViewItem.MouseDoubleClick += TviUsuario_MouseDoubleClick;

                            var tviMensagens = ObjetoVisualHelper.FindChild(tvNotificacoes, "tviMensagens", typeof(TreeViewItem)) as TreeViewItem;
                            // Inserts at position 0 of the node's Items collection.
                            tviMensagens.Items.Insert(0, treeViewItem);
                        }

                    }
                }
            }
            catch (System.Exception ex)
            {

                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shows the selected root's rows in tvItens and moves its header control into grbItens. A
        /// WPF element can have only one parent, so the header is detached from the node before
        /// being placed in the group box, and the previous node gets its header back.
        /// </summary>
        private void tvNotificacoes_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // The header currently shown belongs to the previously selected node; it is
                // cleared from grbItens before being handed back.
                var tituloAntigo = grbItens.Header;
                grbItens.Header = null;
                // With no earlier selection there is no header to return.
                if (e.OldValue != null)
                {
                    (e.OldValue as TreeViewItem).Header = tituloAntigo;
                }

                var node = (TreeViewItem)tvNotificacoes.SelectedItem;
                // All roots are made visible again, then the selected one is collapsed below, so
                // the chosen category shows only in the panel.
                tvNotificacoes.Items.OfType<TreeViewItem>().ToList().ForEach(x => x.Visibility = Visibility.Visible);

                if (node != null)
                {
                    node.Visibility = Visibility.Collapsed;

                    tvItens.ItemsSource = null;
                    grbItens.Visibility = Visibility.Visible;
                    // Dispatch is by Name, so the Names set in CarregarArvoreDeNotificacoes must
                    // match these cases.
                    switch (node.Name)
                    {
                        case "tviSolicitacoes":
                            var tituloSolicitacoes = node.Header as UCTreeViewItemNotificacao;
                            // Cleared before the assignment to grbItens, as the same control
                            // cannot sit in both places.
                            node.Header = null;
                            grbItens.Header = tituloSolicitacoes;

                            var itemsSolicitacoes = node.Tag as ObservableCollection<TreeViewItem>;
                            tvItens.ItemsSource = itemsSolicitacoes;
                            break;
                        case "tviAlertas":
                            var itemsAlertas = node.Tag as ObservableCollection<TreeViewItem>;
                            var tituloAlertas = node.Header as UCTreeViewItemNotificacao;
                            node.Header = null;
                            grbItens.Header = tituloAlertas;

                            tvItens.ItemsSource = itemsAlertas;
                            break;

                        case "tviNotificacoes":
                            var itemsNot = node.Tag as ObservableCollection<TreeViewItem>;
                            var tituloNot = node.Header as UCTreeViewItemNotificacao;
                            node.Header = null;
                            grbItens.Header = tituloNot;

                            tvItens.ItemsSource = itemsNot;
                            break;

                        case "tviMensagens":
                            var itemsMsg = node.Tag as ObservableCollection<TreeViewItem>;
                            var tituloMsg = node.Header as UCTreeViewItemBotao;
                            node.Header = null;
                            grbItens.Header = tituloMsg;

                            tvItens.ItemsSource = itemsMsg;
                            break;
                    }
                }
                else
                {
                    // With nothing selected, the list is cleared and the panel hidden.
                    tvItens.ItemsSource = null;
                    grbItens.Visibility = Visibility.Collapsed;
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Recomputes the unread badge of the panel after a read button is clicked, counting rows
        /// in tvItens whose Leitura is still false.
        /// </summary>
        private void BtnLeitura_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int notificacoesLidas = 0;
                // The row type is taken from the first row; requests and notifications are never
                // mixed in one list.
                if ((tvItens.Items.OfType<TreeViewItem>().FirstOrDefault().Tag) is SolicitacaoWorkFlow)
                {
                    notificacoesLidas = tvItens.Items.OfType<TreeViewItem>().Select(x => x.Tag as SolicitacaoWorkFlow).Where(x => x.Leitura == false).Count();

                }
                else
                {
                    notificacoesLidas = tvItens.Items.OfType<TreeViewItem>().Select(x => x.Tag as NotificacaoWorkFlow).Where(x => x.Leitura == false).Count();
                }

                // A count of 0 hides the badge background; any other number shows it.
                if (notificacoesLidas == 0)
                {
                    (grbItens.Header as UCTreeViewItemNotificacao).brdFundo.Visibility = Visibility.Collapsed;
                }
                else
                {
                    (grbItens.Header as UCTreeViewItemNotificacao).brdFundo.Visibility = Visibility.Visible;
                }

                (grbItens.Header as UCTreeViewItemNotificacao).tbQuantidade.Text = notificacoesLidas.ToString();

            }
            catch (System.Exception ex)
            {

                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

        #region Eventos de Lista de Conclusões de Caso
        /// <summary>
        /// Concludes a pending case. If the conclusion dialog returns true, the case status is set
        /// by deadline, its end date is written, its pending entry for this team is removed and the
        /// list is reloaded.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A button without a DataContext is not tied to a pending item and is ignored.
                if ((sender as Button).DataContext == null)
                {
                    return;
                }
                ItemCasoPendente item = (sender as Button).DataContext as ItemCasoPendente;
                var janela = new ConclusoesCaso(item.EntidadeCaso.IdBanco);
                bool? resultado = janela.ShowDialog();
                // A dialog result of false or null leaves the case untouched.
                if (resultado == true)
                {
                    ItemPadrao itemPadraoGestorCaso = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
                    EntidadePadrao entPadraoCaso = itemPadraoGestorCaso.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
                    EntidadeModelo entCaso = ModeloHelper.GetEntidade(App.Modelo, entPadraoCaso.NomeNoCaseboard);

                    AtributoPadrao atrDataFimPrevistoCaso = itemPadraoGestorCaso.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim Previsto");
                    AtributoModelo atrDataFimPrevistoCasoModelo = ModeloHelper.GetAtributoModelo(entCaso, atrDataFimPrevistoCaso.NomeNoCaseboard);
                    DateTime dataFimPrevisto = WorkFlowBO.GetDataFimPrevistoDoCaso(item.EntidadeCaso.IdBanco, atrDataFimPrevistoCasoModelo.Nome, entCaso.NomeTabelaBanco, App.ConfiguracaoCaseboard.Conexao);
                    // The status depends on the predicted end date: a date before now gives
                    // FinalizadoComAtraso. For example, a case due yesterday closed today ends
                    // delayed, while one due tomorrow ends Finalizado.
                    if (dataFimPrevisto < DateTime.Now)
                    {
                        WorkFlowBO.AlterarStatusDoCaso(item.EntidadeCaso.IdBanco, StatusCaso.FinalizadoComAtraso, App.ConfiguracaoCaseboard.Conexao);
                    }
                    else
                    {
                        WorkFlowBO.AlterarStatusDoCaso(item.EntidadeCaso.IdBanco, StatusCaso.Finalizado, App.ConfiguracaoCaseboard.Conexao);
                    }

                    AtributoPadrao atrDataHoraFimCaso = itemPadraoGestorCaso.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim");
                    AtributoModelo atrDataHoraFimCasoModelo = ModeloHelper.GetAtributoModelo(entCaso, atrDataHoraFimCaso.NomeNoCaseboard);
                    // The column for the end date is resolved from the model attribute "Data Hora
                    // Fim"; the value written is left to the BO call.
                    WorkFlowBO.AlterarDataFimDoCaso(item.EntidadeCaso.IdBanco, entCaso.NomeTabelaBanco, atrDataHoraFimCasoModelo.Nome, App.ConfiguracaoCaseboard.Conexao);

                    // Only the entry for this item's team is removed; the same case pending for
                    // another team stays listed.
                    WorkFlowBO.RemoverPendenciaDeConclusaoDoCaso(item.EntidadeCaso.IdBanco, item.EquipeID, App.ConfiguracaoCaseboard.Conexao);
                    CarregarConclusoesPendentes();
                }
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Any change of status filter reapplies it through the same path as the first load.
        /// </summary>
        private void cbFiltroCasos_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                CarregarListaPelosFiltros();
            }
            catch (System.Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Applies a status filter. The BO returns the IDs of cases in that status, scheduler and
        /// grid are narrowed to them plus the checked cases, and the filter tree is rebuilt from
        /// the result.
        /// </summary>
        private void AplicarFiltroDeCasosPorStatus(FiltroCaso filtro)
        {
            var casosPorStatus = WorkFlowBO.GetCasosPorStatus(filtro, App.ConfiguracaoCaseboard.Conexao);
            // This call already rebuilds the tree from the ID-filtered tasks before reading the
            // checked names.
            AplicarFiltroDeCasosSelecionados(casosPorStatus);
            // Rebuilds the tree again from the list just bound to the scheduler, so the tree ends
            // up showing only cases that are currently displayed.
            CarregarFiltrosDoCalendario(schCalendarioUsuario.ItemsSource as List<TarefaCalendario>);
        }

        /// <summary>
        /// Refreshes the unread count on the row of one user, searching only the rows currently
        /// shown in tvItens.
        /// </summary>
        internal void AtualizarNotificacoesDeMensagens(int usuarioDestinatario)
        {
            // Rows of other categories are skipped by the Usuario check below, and if Mensagens is
            // not shown, no row matches.
            var items = tvItens.Items.OfType<TreeViewItem>();
            foreach (var item in items)
            {
                var user = item.Tag as Usuario;
                if (user != null)
                {
                    // The header is replaced with a new control carrying the fresh count, instead
                    // of editing the existing badge.
                    if (user.UsuarioID == usuarioDestinatario)
                    {
                        var numMsg = WorkFlowBO.GetMensagensNaoLidasDaConversa(user.UsuarioID, App.UsuarioLogado.UsuarioID, App.ConfiguracaoCaseboard.Conexao);
                        item.Header = new UCItemMensagemUsuario(user, numMsg);
                    }

                }
            }

        }
        #endregion
    }
}
