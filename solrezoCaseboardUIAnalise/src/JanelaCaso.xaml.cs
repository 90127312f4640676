/*
 * Shows a single workflow case in one window and lets the user act on it: attribute details, the
 * flow diagram colored by each task's status, sub-flow diagrams, the case folders and linked
 * files, targets, involved entities, related cases, history and notes. Either constructor resolves
 * the case entity and its root folder path. The Loaded handler then builds the ribbon and runs the
 * loaders in a fixed order. Ribbon commands pause, resume, close, cancel or archive the case
 * through WorkFlowBO. File handlers link, edit, open or remove files and then reload the views
 * they affect.
 */
using Newtonsoft.Json.Linq;
using Syncfusion.SfSkinManager;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Syncfusion.UI.Xaml.Grid;
using System.Data;
using System.Security;
using System.Net.NetworkInformation;
using Card = MaterialDesignThemes.Wpf.Card;
using Border = System.Windows.Controls.Border;
using System.Security.Cryptography;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for JanelaCaso.xaml
    /// </summary>
    public partial class JanelaCaso : ChromelessWindow
    {
        /// <summary>
        /// Forwards to Title, so setting it changes the window caption, and reading it returns
        /// whatever the caption currently holds.
        /// </summary>
        public string TituloJanela { get => this.Title; set => this.Title = value; }
        /// <summary>
        /// IconeJanela and Topo are resource keys, not images. The Loaded handler looks them up in
        /// the application resources when it builds the ribbon area, so a key missing there gives a
        /// null image.
        /// </summary>
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows any later change to that brush
        /// instead of holding an earlier result.
        /// </summary>
        public Brush _corJanelaEscura { get { return _solrezo.UTILS.ImagemHelper.EscurecerCor(this.CorJanela); } }
        /// <summary>
        /// The case record shown by the window. Its IdBanco is the case id passed to the
        /// WorkFlowBO, ArquivoCasoHelper and GestorHelper calls throughout, and its attributes feed
        /// both the details panel and the edit form.
        /// </summary>
        private Entidade EntidadeCaso { get; set; }
        /// <summary>
        /// Root node of the folder tree, set by CarregarPastaRaiz. PopuparPastasDoCaso hands it to
        /// CriarPastasFilhas, so it must be set before that call.
        /// </summary>
        public TreeViewItem TviPastaRaiz { get; private set; }
        /// <summary>
        /// File-system path of the case folder, read from the case attribute mapped to Pasta do
        /// Caso. The root tree node uses it as its Tag and takes its last segment as the header.
        /// </summary>
        private string CaminhoRaiz { get; set; }
        /// <summary>
        /// Serialized workflow of the case. CarregarDadosDoCaso loads it from the database,
        /// Hyperlink_Click replaces it with the edited flow, and every redraw of dgFluxograma
        /// starts from it.
        /// </summary>
        public byte[] Fluxo { get; set; }
        /// <summary>
        /// The label of this button doubles as the pause state. btnPausarCaso_Executed resumes when
        /// it reads Continuar and pauses otherwise, and both that handler and
        /// PrepararElementosDoFluxograma switch the label and the icon together.
        /// </summary>
        private UCRibbonButton BotaoPausar { get; set; }
        /// <summary>
        /// Starts disabled in PreencherAbasERibbons. VerificaSeExisteConclusaoDoCaso enables it
        /// once the case reaches a finishing, finished or cancelled status.
        /// </summary>
        private UCRibbonButton BotaoArquivar { get; set; }
        /// <summary>
        /// Standard item of the Gestor de Caso provider. Its Caso entity maps interface names such
        /// as Pasta do Caso, Modelo and Data Hora Fim to attribute names of the case model, and the
        /// lookups in this window rely on that mapping.
        /// </summary>
        public ItemPadrao ItemPadrao;
        /// <summary>
        /// Commands handed to the ribbon buttons. CarregarEventosRoteados binds the pause, close,
        /// cancel and archive commands to their handlers on this window.
        /// </summary>
        private RoutedCommand btnGerenciarEquipes = new RoutedCommand();
        private RoutedCommand btnPausarCaso = new RoutedCommand();
        private RoutedCommand btnEncerrarCaso = new RoutedCommand();       
        private RoutedCommand btnCancelarCaso = new RoutedCommand();
        private RoutedCommand btnArquivarCaso = new RoutedCommand();      
        private ParametrosSegmentacaoWorkflow ParametrosWorkflow;
        private bool Cancelado = false;
        /// <summary>
        /// Set to true by PrepararElementosDoFluxograma when it finds a paused task.
        /// </summary>
        private bool Pausado = false;
        private bool Encerrado = false;
        /// <summary>
        /// Running counter for the IDs given to PastaEstrutura entries. It is a field, so a later
        /// call of CriarEstruturaDePastas continues from where the previous call stopped.
        /// </summary>
        private int IdPasta = 0;
        private ParametrosCheckin Parametros { get; set; } = new ParametrosCheckin();
        /// <summary>
        /// Tasks gathered by CarregarListaDeTarefasDoCaso at every level of the task tree. The file
        /// dialogs pass only the entries of type Tarefa to ArquivoEditar.
        /// </summary>
        List<TarefaCaso> _listaTarefasCaso { get; set; } = new List<TarefaCaso>();
        /// <summary>
        /// Ribbon tabs filled by PreencherAbasERibbons and handed to UCRibbonAreaAbas in the Loaded
        /// handler.
        /// </summary>
        List<Aba> abas = new List<Aba>();

        #region construtor
        /// <summary>
        /// Opens a case from a workflow entry. It finds the Gestor de Caso standard item and its
        /// Caso entity, then fetches the case entity by IdBanco for the logged user. Both
        /// FirstOrDefault results are dereferenced directly, so the model must contain them.
        /// </summary>
        public JanelaCaso(CasoWorkFlow casoWorkFlow, string nomeCaso)
        {
            // InitializeComponent creates the named controls, so it has to run before
            // tbNomeDoCaso, sbStatusBar or the command bindings are touched.
            InitializeComponent();
            CarregarEventosRoteados();
            tbNomeDoCaso.Text = nomeCaso;

            ItemPadrao = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Gestor de Caso");
            var entidadePadraoGC = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");
            var entidadeModeloGC = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoGC.NomeNoCaseboard);
            // The model entity resolved from the standard name tells EntidadeBO which entity type
            // to read for that database id.
            EntidadeCaso = EntidadeBO.RecuperarEntidadePeloID(entidadeModeloGC, casoWorkFlow.IdBanco, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
            

            // GetCaminhoPastaRaiz reads from EntidadeCaso, so it must follow the fetch above. An
            // exception here leaves the constructor before the window is colored.
            GetCaminhoPastaRaiz(entidadePadraoGC);
            this.TituloJanela = nomeCaso;
            this.IconeJanela = "WorkFlow";
            this.Topo = "Topo_WorkFlow";
            // The workflow color comes from the CorWorkflow resource. The window background, the
            // status bar and the ribbon area built on load all share it.
            this.CorJanela = System.Windows.Application.Current.Resources["CorWorkflow"] as SolidColorBrush;
            this.Background = this.CorJanela;
            this.sbStatusBar.Background = this.CorJanela;
        }
        /// <summary>
        /// Opens a case whose entity and standard item the caller already holds, so nothing is
        /// fetched from the database here. The remaining steps match the other constructor.
        /// </summary>
        public JanelaCaso(Entidade entidadeCaso, ItemPadrao itemPadrao, string nomeCaso)
        {
            InitializeComponent();
            CarregarEventosRoteados();
            tbNomeDoCaso.Text = nomeCaso;
            // Both fields are set before GetCaminhoPastaRaiz runs. That method reads the entity
            // attributes and the standard entity taken from ItemPadrao.
            EntidadeCaso = entidadeCaso;
            ItemPadrao = itemPadrao;

            var entidadePadraoGC = ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");
            GetCaminhoPastaRaiz(entidadePadraoGC);
            this.TituloJanela = nomeCaso;
            this.IconeJanela = "WorkFlow";
            this.Topo = "Topo_WorkFlow";
            this.CorJanela = System.Windows.Application.Current.Resources["CorWorkflow"] as SolidColorBrush;
            this.Background = this.CorJanela;
            this.sbStatusBar.Background = this.CorJanela;
        }
        #endregion

        #region Inicializaçoes
        /// <summary>
        /// Builds the single ribbon tab with four buttons in the Acoes group. The pause and archive
        /// buttons are kept in fields because later code changes their label, icon or enabled
        /// state. This must run before PrepararElementosDoFluxograma, which writes to BotaoPausar
        /// when it meets a paused task.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba aba = new Aba("", false, true, "");
            this.BotaoPausar = (UCRibbonButton)BotaoRibbonHelper.CriarBotao(aba, "Pausa_WorkFlow", Lang.Label("Acoes"), Lang.Label("Pausar"), this.btnPausarCaso, false, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "Encerrar_WorkFlow", Lang.Label("Acoes"), Lang.Label("Encerrar"), this.btnEncerrarCaso, false, 0, null);
            BotaoRibbonHelper.CriarBotao(aba, "Cancelar_WorkFlow", Lang.Label("Acoes"), Lang.Label("Cancelar"), this.btnCancelarCaso, false, 0, null);
            this.BotaoArquivar = (UCRibbonButton)BotaoRibbonHelper.CriarBotao(aba, "Abrir", Lang.Label("Acoes"), Lang.Label("Arquivar"), this.btnArquivarCaso, false, 0, null);
            // Archiving is offered only after VerificaSeExisteConclusaoDoCaso finds a concluding
            // status.
            this.BotaoArquivar.IsEnabled = false;
            this.abas.Add(aba);
        }
        /// <summary>
        /// A ribbon button that carries one of these commands only runs code once the command is
        /// bound to a handler on this window.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            this.CommandBindings.Add(new CommandBinding(this.btnPausarCaso, this.btnPausarCaso_Executed));
            this.CommandBindings.Add(new CommandBinding(this.btnEncerrarCaso, this.btnEncerrarCaso_Executed));
            this.CommandBindings.Add(new CommandBinding(this.btnCancelarCaso, this.btnCancelarCaso_Executed));
            this.CommandBindings.Add(new CommandBinding(this.btnArquivarCaso, this.btnArquivarCaso_Executed));
        }
        /// <summary>
        /// Resolves the standard attribute named Pasta do Caso to its model attribute, then reads
        /// that attribute's value from the entity's JSON attributes as a string. Example: a stored
        /// value of Casos\Caso10 becomes CaminhoRaiz and later the root tree node's Tag.
        /// </summary>
        private void GetCaminhoPastaRaiz(EntidadePadrao entidadePadrao)
        {
            JObject jatributos = this.EntidadeCaso.GetJAtributos();
            var pastaCasoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Pasta do Caso");
            var pastaCasoModelo = ModeloHelper.GetAtributoModelo(this.EntidadeCaso.EntidadeModelo, pastaCasoPadrao.NomeNoCaseboard);
            var parametros = new AtributoHelperGetParametros() { AtributoModelo = pastaCasoModelo, RetornarComoString = true };
            this.CaminhoRaiz = AtributoHelper.GetValorAtributo(jatributos, parametros).ToString();
        }
        /// <summary>
        /// Fills the details panel and draws the case flow. Each visible attribute of the case
        /// model, then each visible standard attribute, becomes a bold label followed by its masked
        /// value, and attributes with an empty value are left out. The flow is then fetched and
        /// drawn into dgFluxograma, and the task preview diagram is sized to its node.
        /// </summary>
        private void CarregarDadosDoCaso()
        {
            List<AtributoModelo> listaAtributosFixosGC = new List<AtributoModelo>();
            List<AtributoModelo> listaAtributosNovosGC = new List<AtributoModelo>();
            List<AtributoModelo> listaTodosSentinelaCaso = EntidadeModeloHelper.GetAtributos(App.Modelo, this.EntidadeCaso.EntidadeModelo.Nome);
            // Standard attributes shared by entities, already filtered to the visible ones.
            listaAtributosFixosGC = AtributoHelper.GetAtributosPadraoEntidade().Where(atr => atr.Visivel).ToList();

            var entidadePadraoGC = this.ItemPadrao.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Caso");
            // Identifies the attribute that stores the workflow model id, so its numeric value can
            // be swapped for the model name below.
            var atributoPadraoModeloWorkFlow = entidadePadraoGC.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");

            // Cleared first because btnConfirmar_Click calls this method again after saving, which
            // would otherwise add every paragraph a second time.
            RichTextBoxHelper.LimparTexto(tchDetalhesCaso);

            // One parameter object is reused for every attribute, and only AtributoModelo changes
            // per iteration. Masks are applied before the value is turned into text.
            AtributoHelperGetParametros parametros = new AtributoHelperGetParametros() { AplicarMascara = true, RetornarComoString = true};

            foreach (var atrModelo in listaTodosSentinelaCaso.Where(atr => atr.Visivel))
            {
                string valorAtributo = string.Empty;
                parametros.AtributoModelo = atrModelo;
                valorAtributo = EntidadeHelper.GetValorAtributo(this.EntidadeCaso, parametros)?.ToString();

                // Example: when the model attribute holds 12, the panel shows the name of workflow
                // model 12 instead of the number.
                if (atrModelo.Nome == atributoPadraoModeloWorkFlow.NomeNoCaseboard)
                {
                    valorAtributo = WorkFlowBO.GetModeloWorkFlowPorID(Convert.ToInt32(valorAtributo), App.ConfiguracaoCaseboard.Conexao).Nome;
                }

                Paragraph paragraph = new Paragraph();
                // A LineHeight of 7 keeps the label and value rows compact in the details panel.
                paragraph.LineHeight = 7;
                paragraph.Inlines.Add(new Bold(new Run(atrModelo.NomeExibicao + ": ")));

                // The paragraph is added only when there is a value, so an attribute without one
                // leaves no line at all rather than a bare label.
                if (!string.IsNullOrEmpty(valorAtributo))
                {
                    paragraph.Inlines.Add(new Run(valorAtributo));
                    tchDetalhesCaso.Document.Blocks.Add(paragraph);
                }
            }

            foreach (var atrModelo in listaAtributosFixosGC.Where(atr => atr.Visivel))
            {
                string valorAtributo = string.Empty;
                parametros.AtributoModelo = atrModelo;
                valorAtributo = EntidadeHelper.GetValorAtributo(this.EntidadeCaso, parametros)?.ToString();
                
                Paragraph paragraph = new Paragraph();
                paragraph.LineHeight = 7;
                paragraph.Inlines.Add(new Bold(new Run(atrModelo.NomeExibicao + ": ")));

                if (!string.IsNullOrEmpty(valorAtributo))
                {
                    paragraph.Inlines.Add(new Run(valorAtributo));
                    tchDetalhesCaso.Document.Blocks.Add(paragraph);
                }
            }

            // The flow is fetched by the case id and drawn. Drawing also fetches the current state
            // of each task, so at this point the diagram reflects the database.
            this.Fluxo = WorkFlowBO.GetFluxoDoCaso(this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);
            this.CarregarFluxogramaDoCaso(this.Fluxo, dgFluxograma);

            // Both diagrams get the MaterialLight theme after the flow has been drawn.
            SfSkinManager.SetTheme(this.dgFluxograma, new Theme() { ThemeName = "MaterialLight" });
            SfSkinManager.SetTheme(this.diagram, new Theme() { ThemeName = "MaterialLight" });

            // The page of the preview diagram is sized to nodeTarefa, so that node fits on a
            // single page.
            this.diagram.PageSettings.MultiplePage = false;
            this.diagram.PageSettings.PageHeight = this.nodeTarefa.UnitHeight;
            this.diagram.PageSettings.PageWidth = this.nodeTarefa.UnitWidth;
        }
        /// <summary>
        /// GestorHelper builds the nodes and connectors from the serialized flow into the given
        /// diagram and returns it, and styling is then applied to the returned diagram. Reassigning
        /// the parameter does not change the caller's reference.
        /// </summary>
        private void CarregarFluxogramaDoCaso(byte[] fluxo, SfDiagram diagrama)
        {
            diagrama = GestorHelper.MontarEstruturaDoModeloWorkFlow(fluxo, diagrama);
            this.PrepararElementosDoFluxograma(diagrama);
        }
        /// <summary>
        /// Colors the drawn flow by the states of the case's tasks and rebuilds the sub-flow cards.
        /// Each task, sub-flow and gateway node gets its TarefaCaso from the database. For tasks
        /// and sub-flows an on-time status is raised from the dates, and a style is then picked per
        /// status. Connectors are styled afterwards from the status of their source node, so the
        /// node loop must run first. The derived statuses stay in memory, and this method writes
        /// nothing back.
        /// </summary>
        private void PrepararElementosDoFluxograma(SfDiagram diagrama)
        {
            // tarefasCaso collects the sub-flow tasks whose cards are built at the end.
            // ResgatarTarefasDoSubfluxo also receives this list together with the team list.
            var equipes = new List<EquipeWorkFlow>();
            var tarefasCaso = new List<TarefaCaso>();

            foreach (BpmnNodeViewModel node in diagrama.Nodes as NodeCollection)
            {
                if (node.Key is TarefaWorkFlow)
                {
                    var tarefa = node.Key as TarefaWorkFlow;
                    tarefa.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(tarefa.Id, this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    // An EmDia task that is past DataNotificar becomes Vencendo, and an EmDia or
                    // Vencendo task that is past DataFimPrevisto becomes Atrasada. Example: with
                    // notify at 10:00, due at 12:00 and now at 13:00, the task becomes Vencendo
                    // and then Atrasada. At 11:00 it would stop at Vencendo.
                    if (tarefa.TarefaCaso.Status == StatusTarefa.EmDia)
                    {
                        if (DateTime.Now > tarefa.TarefaCaso.DataNotificar)
                        {
                            tarefa.TarefaCaso.Status = StatusTarefa.Vencendo;
                        }
                    }
                    if (DateTime.Now > tarefa.TarefaCaso.DataFimPrevisto)
                    {
                        if (tarefa.TarefaCaso.Status == StatusTarefa.EmDia || tarefa.TarefaCaso.Status == StatusTarefa.Vencendo)
                        {
                            tarefa.TarefaCaso.Status = StatusTarefa.Atrasada;
                        }
                    }

                    // The style is cleared first. A status with no case below, such as
                    // FinalizadaComAtraso, then leaves the task node unstyled instead of keeping
                    // an older style.
                    node.ShapeStyle = null;
                    switch (tarefa.TarefaCaso.Status)
                    {
                        case StatusTarefa.EmEspera: { node.ShapeStyle = this.grdMaster.FindResource("styleNodes2") as Style; break; }
                        case StatusTarefa.EmDia: { node.ShapeStyle = this.grdMaster.FindResource("styleNodes") as Style; break; }
                        case StatusTarefa.Atrasada: { node.ShapeStyle = this.grdMaster.FindResource("styleNodes3") as Style; break; }
                        case StatusTarefa.Cancelada: { node.ShapeStyle = this.grdMaster.FindResource("styleNodesCancelado") as Style; break; }
                        case StatusTarefa.Finalizada: { node.ShapeStyle = this.grdMaster.FindResource("styleNodes1") as Style; break; }
                        // A paused task also turns the ribbon button into Continuar and marks the
                        // window as paused, and a single paused task is enough for this.
                        case StatusTarefa.Pausada: 
                        {
                            node.ShapeStyle = this.grdMaster.FindResource("styleNodesPausado") as Style;
                            this.BotaoPausar.ImagemIcone = System.Windows.Application.Current.Resources["Iniciar_WorkFlow"] as ImageSource;
                            this.BotaoPausar.NomeButton = Lang.Label("Continuar");
                            this.Pausado = true;
                            break; 
                        }
                        case StatusTarefa.Vencendo: { node.ShapeStyle = this.grdMaster.FindResource("styleNodesVencendo") as Style; break; }
                        case StatusTarefa.EmEsperaGateway: { node.ShapeStyle = this.grdMaster.FindResource("styleNodesHachura") as Style; break; }
                    }

                    // Skips the sub-flow and gateway checks for this node.
                    continue;
                }
                // Sub-flows follow the same date rule but take their styles from the application
                // resources instead of grdMaster. Finished and FinalizadaComAtraso sub-flows share
                // one style. The style is not cleared first, so a status that is not listed keeps
                // the current style.
                if (node.Key is SubFluxoWorkFlow)
                {
                    var subfluxo = node.Key as SubFluxoWorkFlow;

                    subfluxo.TarefaCaso = WorkFlowBO.GetTarefaDoCaso(subfluxo.Id, this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);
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

                    // Only a sub-flow bound to a model has inner tasks to collect.
                    if (subfluxo.IdModelo.HasValue)
                    {
                        GestorHelper.ResgatarTarefasDoSubfluxo(subfluxo, tarefasCaso, equipes);
                    }

                    switch (subfluxo.TarefaCaso.Status)
                    {
                        case StatusTarefa.EmEspera: { node.ShapeStyle = System.Windows.Application.Current.Resources["styleNodes2"] as Style; break; }
                        case StatusTarefa.EmDia: { node.ShapeStyle = System.Windows.Application.Current.Resources["styleNodes"] as Style; break; }
                        case StatusTarefa.Atrasada: { node.ShapeStyle = System.Windows.Application.Current.Resources["styleNodes3"] as Style; break; }
                        case StatusTarefa.Finalizada:
                        case StatusTarefa.FinalizadaComAtraso: { node.ShapeStyle = System.Windows.Application.Current.Resources["styleNodes1"] as Style; break; }
                        case StatusTarefa.Pausada: { node.ShapeStyle = System.Windows.Application.Current.Resources["styleNodesPausado"] as Style; break; }
                        case StatusTarefa.Vencendo: { node.ShapeStyle = System.Windows.Application.Current.Resources["styleNodesVencendo"] as Style; break; }
                        case StatusTarefa.EmEsperaGateway: { node.ShapeStyle = System.Windows.Application.Current.Resources["styleNodesHachura"] as Style; break; }
                    }

                    // The TarefaCaso of every sub-flow is added to tarefasCaso, which drives the
                    // cards built at the end of this method.
                    tarefasCaso.Add(subfluxo.TarefaCaso);

                    continue;
                }
                // Gateways get no date rule, so their stored status is used as it is.
                if (node.Key is GatewayWorkFlow)
                {
                    var gateway = node.Key as GatewayWorkFlow;
                    gateway.TarefaCaso = Caseboard.BLL.WorkFlowBO.GetTarefaDoCaso(gateway.ID, this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);
                    switch (gateway.TarefaCaso.Status)
                    {
                        // Inside a switch that sits in a foreach, continue moves on to the next
                        // node, so a paused gateway keeps its current style.
                        case StatusTarefa.Pausada: { continue; }
                        case StatusTarefa.EmEspera: { node.ShapeStyle = this.grdMaster.FindResource("styleNodes2") as Style; break; }
                        case StatusTarefa.EmDia: { node.ShapeStyle = this.grdMaster.FindResource("styleNodes") as Style; break; }
                        case StatusTarefa.Atrasada: { node.ShapeStyle = this.grdMaster.FindResource("styleNodes3") as Style; break; }
                        case StatusTarefa.Cancelada: { node.ShapeStyle = this.grdMaster.FindResource("styleNodesCancelado") as Style; break; }
                        case StatusTarefa.Finalizada: { node.ShapeStyle = this.grdMaster.FindResource("styleNodes1") as Style; break; }
                    }
                }
            }
            // The line and arrow head of each connector follow the status that its source node
            // received in the loop above. Atrasada changes only the line and leaves the arrow head
            // style as it was.
            foreach (ConnectorViewModel connector in diagrama.Connectors as ConnectorCollection)
            {
                // The Key of the source node tells which kind of workflow element it is, and it
                // holds the TarefaCaso filled in above.
                var nodeOrigem = connector.SourceNode as BpmnNodeViewModel;
                if (nodeOrigem.Key is TarefaWorkFlow)
                {
                    var key = (nodeOrigem.Key as TarefaWorkFlow);
                    switch (key.TarefaCaso.Status)
                    {
                        case StatusTarefa.EmEspera:
                            {
                                connector.ConnectorGeometryStyle = this.grdMaster.FindResource("connector2") as Style;
                                connector.TargetDecoratorStyle = this.grdMaster.FindResource("styleDecoratorEmEspera") as Style;
                                break;
                            }
                        case StatusTarefa.EmDia:
                            {
                                connector.ConnectorGeometryStyle = this.grdMaster.FindResource("connector3") as Style;
                                connector.TargetDecoratorStyle = this.grdMaster.FindResource("styleDecoratorEmAndamento") as Style;
                                break;
                            }
                        case StatusTarefa.Atrasada:
                            {
                                connector.ConnectorGeometryStyle = this.grdMaster.FindResource("connector4") as Style;
                                break;
                            }
                        case StatusTarefa.Cancelada:
                            {
                                connector.ConnectorGeometryStyle = this.grdMaster.FindResource("connectorCancelado") as Style;
                                connector.TargetDecoratorStyle = this.grdMaster.FindResource("styleDecoratorCancelado") as Style;
                                break;
                            }
                        case StatusTarefa.Pausada:
                            {
                                connector.ConnectorGeometryStyle = this.grdMaster.FindResource("connectorPausado") as Style;
                                connector.TargetDecoratorStyle = this.grdMaster.FindResource("styleDecoratorPausado") as Style;
                                break;
                            }
                        case StatusTarefa.Vencendo:
                            {
                                connector.ConnectorGeometryStyle = this.grdMaster.FindResource("connectorVencendo") as Style;
                                connector.TargetDecoratorStyle = this.grdMaster.FindResource("styleDecoratorVencendo") as Style;
                                break;
                            }
                        case StatusTarefa.EmEsperaGateway:
                            {
                                connector.ConnectorGeometryStyle = this.grdMaster.FindResource("connector2") as Style;
                                connector.TargetDecoratorStyle = this.grdMaster.FindResource("styleDecoratorEmEspera") as Style;
                                break;
                            }
                    }
                }
                else if (nodeOrigem.Key is SubFluxoWorkFlow)
                {
                    // Sub-flow connectors use application resources, matching how the sub-flow
                    // nodes were styled.
                    var key = (nodeOrigem.Key as SubFluxoWorkFlow);
                    switch (key.TarefaCaso.Status)
                    {
                        case StatusTarefa.EmEspera:
                            {
                                connector.ConnectorGeometryStyle = System.Windows.Application.Current.Resources["connector2"] as Style;
                                connector.TargetDecoratorStyle = System.Windows.Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                                break;
                            }
                        case StatusTarefa.EmDia:
                            {
                                connector.ConnectorGeometryStyle = System.Windows.Application.Current.Resources["connector3"] as Style;
                                connector.TargetDecoratorStyle = System.Windows.Application.Current.Resources["styleDecoratorEmAndamento"] as Style;
                                break;
                            }
                        case StatusTarefa.Atrasada:
                            {
                                connector.ConnectorGeometryStyle = System.Windows.Application.Current.Resources["connector4"] as Style;
                                break;
                            }
                        case StatusTarefa.Pausada:
                            {
                                connector.ConnectorGeometryStyle = System.Windows.Application.Current.Resources["connectorPausado"] as Style;
                                connector.TargetDecoratorStyle = System.Windows.Application.Current.Resources["styleDecoratorPausado"] as Style;
                                break;
                            }
                        case StatusTarefa.Vencendo:
                            {
                                connector.ConnectorGeometryStyle = System.Windows.Application.Current.Resources["connectorVencendo"] as Style;
                                connector.TargetDecoratorStyle = System.Windows.Application.Current.Resources["styleDecoratorVencendo"] as Style;
                                break;
                            }
                        case StatusTarefa.EmEsperaGateway:
                            {
                                connector.ConnectorGeometryStyle = System.Windows.Application.Current.Resources["connector2"] as Style;
                                connector.TargetDecoratorStyle = System.Windows.Application.Current.Resources["styleDecoratorEmEspera"] as Style;
                                break;
                            }
                    }
                }
                else if (nodeOrigem.Key is GatewayWorkFlow)
                {
                    var key = (nodeOrigem.Key as GatewayWorkFlow);
                    switch (key.TarefaCaso.Status)
                    {
                        // A paused gateway leaves its outgoing connectors untouched, just as it
                        // leaves its node.
                        case StatusTarefa.Pausada: { break; }
                        case StatusTarefa.EmEspera:
                            {
                                connector.ConnectorGeometryStyle = this.grdMaster.FindResource("connector2") as Style;
                                connector.TargetDecoratorStyle = this.grdMaster.FindResource("styleDecoratorEmEspera") as Style;
                                break;
                            }
                        case StatusTarefa.EmDia:
                            {
                                connector.ConnectorGeometryStyle = this.grdMaster.FindResource("connector3") as Style;
                                connector.TargetDecoratorStyle = this.grdMaster.FindResource("styleDecoratorEmAndamento") as Style;
                                break;
                            }
                        case StatusTarefa.Atrasada:
                            {
                                connector.ConnectorGeometryStyle = this.grdMaster.FindResource("connector4") as Style;
                                break;
                            }
                    }
                }

                // Start and end events have no case task. Any event that is the source of a
                // connector is drawn in the finished style.
                if (nodeOrigem.Type == BpmnShapeType.Event) { nodeOrigem.ShapeStyle = this.grdMaster.FindResource("styleNodes1") as Style; }
            }

            // Resizing runs after styling, so it works on the final set of nodes.
            GestorHelper.RedimensionarDiagrama(diagrama);

            // Cleared first because this method runs again after pausing, resuming and editing,
            // and those calls would otherwise stack duplicate cards.
            this.stkSubFluxos.Children.Clear();
            if (tarefasCaso.Any(t => t.Tipo == TipoNode.Subfluxo))
            {
                // One card is built per sub-flow, ordered by start time, and a null DataInicio
                // sorts first.
                foreach (var tarefa in tarefasCaso.Where(t => t.Tipo == TipoNode.Subfluxo).OrderBy(t => t.DataInicio))
                {
                    // Each sub-flow gets its own diagram, loaded from its TarefaCaso and resized
                    // before it goes into the expander.
                    SfDiagram diagramaSubFluxo = GestorHelper.CarregarEstruturaDeSubfluxo(tarefa);                    
                    GestorHelper.RedimensionarDiagrama(diagramaSubFluxo);

                    // The expander starts collapsed, so a sub-flow diagram takes space only when
                    // it is opened.
                    Expander expander = new Expander()
                    {
                        Style = System.Windows.Application.Current.Resources["MaterialDesignExpander"] as Style,
                        IsExpanded = false,
                        Margin = new Thickness(10, 5, 0 , 5),
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                        FontSize = 13,
                        FontFamily = new System.Windows.Media.FontFamily("Roboto"),
                        Background = System.Windows.Media.Brushes.White,
                    };

                    // The header's edit action leads to EditarSubfluxo_Click, which reads the
                    // TarefaCaso from the Tag of the clicked button.
                    expander.Header = new UCTituloSubFluxo(tarefa, true, EditarSubfluxo_Click);
                    expander.Content = diagramaSubFluxo;

                    Card card = new Card()
                    {
                        UniformCornerRadius = 3,
                        Margin = new Thickness(0, 5, 10, 5),
                        Background = System.Windows.Media.Brushes.White,
                        Content = expander,
                    };

                    this.stkSubFluxos.Children.Add(card);
                }
            }
        }
        /// <summary>
        /// The root node has to exist before the recursive pass can add folders beneath it.
        /// </summary>
        private void PopuparPastasDoCaso()
        {
            this.CarregarPastaRaiz();
            this.CriarPastasFilhas(TviPastaRaiz);
        }
        /// <summary>
        /// Adds one node per subfolder of the path in the parent's Tag and then recurses into it,
        /// so the tree mirrors the whole folder depth-first. The header shows the last path
        /// segment, so Casos\Caso10\Laudos shows Laudos. A missing or unreadable folder makes
        /// Directory.GetDirectories throw, and the Loaded handler reports that exception.
        /// </summary>
        private void CriarPastasFilhas(TreeViewItem tviPastaPai)
        {
            string[] folders = System.IO.Directory.GetDirectories((string)tviPastaPai.Tag);

            // An empty folder ends the recursion on this branch.
            if (folders.Length > 0)
            {
                foreach (string folder in folders)
                {
                    // The full path goes in Tag because the file list, the add-file handler and
                    // CriarEstruturaDePastas all read it from there.
                    TreeViewItem treeViewItem = new TreeViewItem()
                    {
                        Header = new UCTreeViewItem(folder.Split('\\').Last(), "Pasta"),
                        Padding = new Thickness(7), 
                        IsExpanded = true,
                        Tag = folder
                    };

                    tviPastaPai.Items.Add(treeViewItem);

                    this.CriarPastasFilhas(treeViewItem);
                }
            }
        }
        /// <summary>
        /// Creates the expanded root node for CaminhoRaiz, with the full path as Tag and the last
        /// segment as header. Example: Casos\Caso10 shows Caso10, while a path that ends in a
        /// backslash shows an empty header.
        /// </summary>
        private void CarregarPastaRaiz()
        {
            string caminho = CaminhoRaiz;

            var tviRoot = new TreeViewItem() 
            {   
                Header = new UCTreeviewItemHeader(caminho.Split("\\").Last(), "Pasta"),
                Padding = new Thickness(7), 
                IsExpanded = true,
                Tag = caminho  
            };

            // The root is both added to the tree and kept in TviPastaRaiz for the recursive pass.
            this.tvPastasDoCaso.Items.Add(tviRoot);
            this.TviPastaRaiz = tviRoot;
        }
        /// <summary>
        /// InicializarControle gives the control its role, the case and this window before it
        /// loads, so the load call has to come second.
        /// </summary>
        private void CarregarEntidadesAlvo()
        {
            this.ucAlvos.InicializarControle(TipoEnvolvimento.Alvo, this.EntidadeCaso, this);
            this.ucAlvos.CarregarEntidadesAlvo();
        }
        /// <summary>
        /// Uses the same control type as the targets, here in the Envolvido role, and both load
        /// through CarregarEntidadesAlvo.
        /// </summary>
        private void CarregarEnvolvidosNoCaso()
        {
            this.ucEnvolvidos.InicializarControle(TipoEnvolvimento.Envolvido, this.EntidadeCaso, this);
            this.ucEnvolvidos.CarregarEntidadesAlvo();
        }
        /// <summary>
        /// Rebuilds the task tree from the drawn flow. The tree is cleared first, so a reload after
        /// editing does not repeat entries.
        /// </summary>
        private void CarregarTreeViewDeTarefasDoCaso()
        {
            if (this.dgFluxograma.Nodes is not null)
            {
                this.tvTarefasDoCaso.Items.Clear();
                this.CarregarListaDeTarefasDoCaso(this.dgFluxograma, this.tvTarefasDoCaso);
            }
        }
        /// <summary>
        /// Tasks and subflows are fetched again from the database. Subflows recurse into their own
        /// model, so the tree mirrors nested subflows. The first OrderBy reads
        /// TarefaCaso.DataInicio where an earlier pass has set it; nodes without it sort first.
        /// </summary>
        private void CarregarListaDeTarefasDoCaso(SfDiagram diagrama, ItemsControl itemPai)
        {
            var nodes = diagrama.Nodes as NodeCollection;

            var tarefasCaso = new List<TarefaCaso>();
            // Task nodes are taken first, then sub-flow nodes, and each one has its TarefaCaso
            // fetched again by task id and case id.
            foreach (var node in nodes.Where(x => x.Key is TarefaWorkFlow).OrderBy(x => ((TarefaWorkFlow)((BpmnNodeViewModel)x).Key).TarefaCaso?.DataInicio))
            {
                var tarefa = ((BpmnNodeViewModel)node).Key as TarefaWorkFlow;
                tarefa.TarefaCaso = _solrezo.Caseboard.BLL.WorkFlowBO.GetTarefaDoCaso(tarefa.Id, this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                tarefasCaso.Add(tarefa.TarefaCaso);
            }

            foreach (var node in nodes.Where(x => x.Key is SubFluxoWorkFlow).OrderBy(x => ((SubFluxoWorkFlow)((BpmnNodeViewModel)x).Key).TarefaCaso?.DataInicio))
            {
                var tarefa = ((BpmnNodeViewModel)node).Key as SubFluxoWorkFlow;
                tarefa.TarefaCaso = _solrezo.Caseboard.BLL.WorkFlowBO.GetTarefaDoCaso(tarefa.Id, this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);

                tarefasCaso.Add(tarefa.TarefaCaso);
            }

            // The merged list is sorted again by start time, so tasks and sub-flows interleave.
            // Example: a sub-flow that started at 08:00 is listed before a task that started at
            // 09:00.
            foreach (var tarefaCaso in tarefasCaso.OrderBy(t => t.DataInicio))
            {
                TreeViewItem tviTarefa = new TreeViewItem()
                {
                    Header = new UCTreeViewItem(tarefaCaso.Nome, "WorkFlow_Tarefas"),
                    IsExpanded = true,
                    Tag = tarefaCaso
                };

                // A sub-flow with a model is expanded into its own diagram, built from the case's
                // stored sub-flow. This method then calls itself with the sub-flow's node as the
                // parent, so nested levels become child nodes.
                if (tarefaCaso.Tipo == TipoNode.Subfluxo)
                {
                    if (tarefaCaso.IdModeloSubfluxo.HasValue)
                    {
                        SfDiagram diagrama2 = GestorHelper.MontarEstruturaDoModeloWorkFlow(_solrezo.Caseboard.BLL.WorkFlowBO.GetSubfluxoDoCaso(tarefaCaso.IdCaso, tarefaCaso.IdTarefa, App.ConfiguracaoCaseboard.Conexao), null);

                        this.CarregarListaDeTarefasDoCaso(diagrama2, tviTarefa);
                    }
                }

                itemPai.Items.Add(tviTarefa);
            }

            // Each level adds its own tasks here, so the list also holds nested tasks.
            this._listaTarefasCaso.AddRange(tarefasCaso);
        }
        /// <summary>
        /// Adds a bold label and its value to the given rich text box. The whole line is left out
        /// when the value is empty or null.
        /// </summary>
        private void InserirParagrafo(string campo, string valor, RichTextBox control)
        {
            Paragraph paragraph = new Paragraph();
            paragraph.LineHeight = 10;
            paragraph.Inlines.Add(new Bold(new Run(campo + ": ")));

            if (!string.IsNullOrEmpty(valor))
            {
                paragraph.Inlines.Add(new Run(valor));
                control.Document.Blocks.Add(paragraph);
            }
        }
        /// <summary>
        /// Draws the selected sub-flow into diagramaSubfluxo as a read-only, styled diagram whose
        /// swimlane carries the task name. It then centers the first swimlane and sizes the page,
        /// the diagram and the group box to it. Offsets are centers, so half the size puts the
        /// swimlane's corner at the origin. Example: an 800 by 300 lane gets offsets of 400 and
        /// 150, an 800 by 300 page, and a height of 330 including the 30-unit margin.
        /// </summary>
        private void CarregarEstruturaDoSubfluxo(TarefaCaso tarefa)
        {
            // A sub-flow without a model has no stored structure to draw.
            if (!tarefa.IdModeloSubfluxo.HasValue) { return; }

            var fluxo = _solrezo.Caseboard.BLL.WorkFlowBO.GetSubfluxoDoCaso(tarefa.IdCaso, tarefa.IdTarefa, App.ConfiguracaoCaseboard.Conexao);
            this.diagramaSubfluxo = GestorHelper.MontarEstruturaDoModeloWorkFlow(fluxo, this.diagramaSubfluxo);

            // The read-only setup and the styling come after the structure is loaded, because they
            // work on the loaded nodes.
            GestorHelper.InicializarDiagramaSomenteLeitura(this.diagramaSubfluxo);
            GestorHelper.AplicarEstilosNaEstruturaDeDiagrama(this.diagramaSubfluxo);
            GestorHelper.AlterarNomeDaSwimlane(tarefa.Nome, this.diagramaSubfluxo);


            (this.diagramaSubfluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().OffsetX = (this.diagramaSubfluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitWidth / 2;
            (this.diagramaSubfluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().OffsetY = (this.diagramaSubfluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitHeight / 2;


            this.diagramaSubfluxo.PageSettings.MultiplePage = false;
            // These sizes read the first swimlane, so the loaded sub-flow must contain one.
            this.diagramaSubfluxo.PageSettings.PageHeight = (this.diagramaSubfluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitHeight;
            this.diagramaSubfluxo.PageSettings.PageWidth = (this.diagramaSubfluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitWidth;

            this.diagramaSubfluxo.Height = (this.diagramaSubfluxo.Swimlanes as SwimlaneCollection).FirstOrDefault().UnitHeight + 30;
            // The group box takes the diagram's height so the sub-flow shows without extra space.
            this.grbSubfluxo.Height = this.diagramaSubfluxo.Height;
        }
        /// <summary>
        /// Shows the task selected in the tree: its data, its node drawn in its status, its
        /// documents and, for a sub-flow with a model, the sub-flow's diagram.
        /// </summary>
        private void PreencherDadosDaTarefaSelecionada(TreeViewItem selecionado)
        {
            // The Tag is the TarefaCaso that CarregarListaDeTarefasDoCaso set when it built the
            // node.
            TarefaCaso tarefaCaso = selecionado.Tag as TarefaCaso;

            this.tbNomeTarefa.Text = tarefaCaso.Nome;
            RichTextBoxHelper.LimparTexto(this.rtbDadosTarefa);
            this.InserirParagrafo(Lang.Label("Descricao"), tarefaCaso.Descricao, this.rtbDadosTarefa);
            this.InserirParagrafo(Lang.Label("Status"), TarefaHelper.GetStringStatus(tarefaCaso.Status), this.rtbDadosTarefa);
            // Dates use the general G format of the current culture. A null date leaves its line
            // out through InserirParagrafo.
            this.InserirParagrafo(Lang.Label("Data_de_Inicio"), tarefaCaso.DataInicio?.ToString("G", System.Globalization.CultureInfo.CurrentCulture), this.rtbDadosTarefa);
            this.InserirParagrafo(Lang.Label("Data_de_Fim_Previsto"), tarefaCaso.DataFimPrevisto?.ToString("G", System.Globalization.CultureInfo.CurrentCulture), this.rtbDadosTarefa);
            // The preview node shows the task's status through the style that TarefaHelper picks
            // for it.
            this.nodeTarefa.ShapeStyle = TarefaHelper.GetStyle(tarefaCaso.Status);

            // Cleared before loading, so switching tasks replaces the document list instead of
            // appending to it.
            this.tvDocumentosTarefa.Items.Clear();
            this.CarregarDocumentosDaTarefa(tarefaCaso);

            // The sub-flow box is hidden for plain tasks and for sub-flows without a model, so the
            // diagram of a previous task does not stay visible.
            bool subfluxoComModelo = tarefaCaso.Tipo == TipoNode.Subfluxo && tarefaCaso.IdModeloSubfluxo.HasValue;
            this.grbSubfluxo.Visibility = subfluxoComModelo ? Visibility.Visible : Visibility.Collapsed;
            if (subfluxoComModelo) { this.CarregarEstruturaDoSubfluxo(tarefaCaso); }
        }
        /// <summary>
        /// Loads the documents the task requires and the files already linked to each one. The
        /// column of the case folder attribute and the case table name go to WorkFlowBO together
        /// with the task and case ids. Each document shows a counter that starts as (0 / N), plus
        /// an add button wired to BtnAdicionar_Click.
        /// </summary>
        private void CarregarDocumentosDaTarefa(TarefaCaso tarefaCaso)
        {
            var entidadePadraoGC = this.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var entidadeModeloGC = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoGC.NomeNoCaseboard);
            var atributoPadrao = this.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Pasta do Caso");

            string nameAtributoPastaCaso = ModeloHelper.GetAtributoModelo(entidadeModeloGC, atributoPadrao.NomeNoCaseboard).Nome;
            string nomeTabelaEntidade = entidadeModeloGC.NomeTabelaBanco;

            // The result is stored on the TarefaCaso, and a null result skips the document nodes.
            tarefaCaso.DocumentosTarefa = WorkFlowBO.GetDocumentosDaTarefa(tarefaCaso.IdTarefa, this.EntidadeCaso.IdBanco, nameAtributoPastaCaso, nomeTabelaEntidade, App.ConfiguracaoCaseboard.Conexao);

            if (tarefaCaso.DocumentosTarefa is not null)
            {
                foreach (var doc in tarefaCaso.DocumentosTarefa)
                {
                    TreeViewItem tviDoc = new TreeViewItem()
                    {
                        Header = new UCTreeViewItemDocumentacao(doc.Nome + " (0 / " + doc.Quantidade.ToString() + ")", _solrezo.Caseboard.BLL.WorkFlowBO.GetTipoDeDocumento(doc.IdTipoDocumento, App.ConfiguracaoCaseboard.Conexao), doc),
                        IsExpanded = true,
                    };

                    // Files are loaded before the node is added. When there are none, the header
                    // keeps its (0 / N) text.
                    this.ResgatarArquivosDaTarefa(tviDoc, doc);

                    ((UCTreeViewItemDocumentacao)tviDoc.Header).btnAdicionar.Click += BtnAdicionar_Click;

                    this.tvDocumentosTarefa.Items.Add(tviDoc);
                }
            }

            // Files outside the required documents go into an extra node built by GestorHelper.
            // That helper can return null, in which case nothing is added.
            TreeViewItem tviOutros = GestorHelper.GetArquivosOutrosDaTarefa(tarefaCaso, this.btnRemoverArquivo_Click, this.BtnAdicionar_Click, this.TviArquivo_MouseDoubleClick);
            if (tviOutros != null) { this.tvDocumentosTarefa.Items.Add(tviOutros); }
        }
        /// <summary>
        /// Lists the case notes oldest first. Each note is headed by the author's full name and the
        /// creation time in the G format of the current culture.
        /// </summary>
        private void CarregarAnotacoesDoCaso()
        {
            RichTextBoxHelper.LimparTexto(this.rtbAnotacoes);
            // The helper resolves user ids to names. It is created once and used for every note.
            var _registroHelper = new RegistroServidorLicencaHelper();

            foreach (var anotacao in _solrezo.Caseboard.BLL.WorkFlowBO.GetAnotacoesDoCaso(this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao).OrderBy(x => x.DataCriacao))
            {
                string campo = _registroHelper.GetUsuario(anotacao.UsuarioIdCriacao).NomeCompleto + " (" + anotacao.DataCriacao.ToString("G", System.Globalization.CultureInfo.CurrentCulture) + ")";

                RichTextBoxHelper.InserirParagrafo(this.rtbAnotacoes, campo, anotacao.Anotacao, 7);
            }
        }
        /// <summary>
        /// Adds one node per file linked to this document of this task; each node can be removed or
        /// opened by double-click. It then rewrites the counter. Example: 2 files for a document
        /// that requires 3 give (2/3).
        /// </summary>
        private void ResgatarArquivosDaTarefa(TreeViewItem tviDocumento, DocumentoWorkFlow documento)
        {
            List<ArquivoTarefa> listaArquivos = ArquivoCasoHelper.GetArquivos(ArquivoCaso.Tarefa, this.EntidadeCaso.IdBanco, documento.IdTarefa, documento.IdBanco);
            // With no files the method returns before touching the header.
            if (listaArquivos.Count == 0) { return; }

            foreach (var arquivo in listaArquivos)
            {
                TreeViewItem tviArquivos = new TreeViewItem()
                {
                    Header = new UCTreeViewItemArquivo(arquivo),
                    Tag = arquivo
                };

                ((UCTreeViewItemArquivo)tviArquivos.Header).btnRemover.Click += BtnRemover_Click;
                tviArquivos.MouseDoubleClick += TviArquivo_MouseDoubleClick;

                tviDocumento.Items.Add(tviArquivos);
            }

            ((UCTreeViewItemDocumentacao)tviDocumento.Header).tbNome.Text = documento.Nome + " (" + tviDocumento.Items.Count.ToString() + "/" + documento.Quantidade.ToString() + ")";
        }
        /// <summary>
        /// Fills the history grid with the case's log entries, newest first. Each entry gets its
        /// user's full name before the grid is bound, so the grid shows names instead of ids.
        /// </summary>
        public void CarregarHistoricoDeAcoesDoCaso()
        {
           var lista = WorkFlowBO.GetRegistrosDoCaso(this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);
            var _registroHelper = new RegistroServidorLicencaHelper();

            foreach (var log in lista)
            {
                log.NomeUsuario = _registroHelper.GetUsuario(log.UsuarioID).NomeCompleto;
            }

            this.dtHistoricoCaso.ItemsSource = lista.OrderByDescending(x => x.Data);
        }
        /// <summary>
        /// The related-cases control receives the case and the name shown in tbNomeDoCaso, and it
        /// must be initialized before it loads.
        /// </summary>
        private void CarregarCasosRelacionados()
        {
            this.ucCasoRelacionado.InicializarControle(this.EntidadeCaso, this.tbNomeDoCaso.Text);
            this.ucCasoRelacionado.CarregarCasosRelacionados();
        }
        private void GravarEnvolvimento(int entidadeId, TipoEnvolvimento tipo)
        {
        }

        /// <summary>
        /// Returns true for a task that is waiting or running: EmDia, EmEspera, EmEsperaGateway,
        /// Atrasada or Vencendo. Paused, finished and cancelled tasks return false, so cancelling
        /// the case leaves them as they are.
        /// </summary>
        private bool ValidarStatusParaCancelar(TarefaWorkFlow tarefaWorkFlow)
        {
            if
            (
                tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.EmDia ||
                tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.EmEspera ||
                tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.EmEsperaGateway ||
                tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.Atrasada ||
                tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.Vencendo

            ) { return true; }

            return false;
        }

        /// <summary>
        /// Accepts the same five statuses as ValidarStatusParaCancelar, so paused and already
        /// finished tasks are not finalized when the case is closed.
        /// </summary>
        private bool ValidarStatusParaEncerrar(TarefaWorkFlow tarefaWorkFlow)
        {
            if
            (
                tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.EmDia ||
                tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.EmEspera ||
                tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.EmEsperaGateway ||
                tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.Atrasada ||
                tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.Vencendo

            ) { return true; }

            return false;
        }

        /// <summary>
        /// Flattens the folder tree below the root into a list for the case editor. Top-level
        /// folders get a PastaPaiID of 0 and each child points to its parent's ID, so the list
        /// keeps the hierarchy. It reads the first tree item as the root, so PopuparPastasDoCaso
        /// must have run first.
        /// </summary>
        private List<PastaEstrutura> CriarEstruturaDePastas()
        {
            List<PastaEstrutura> pastas = new List<PastaEstrutura>();

            if ((this.tvPastasDoCaso.Items[0] as TreeViewItem).Items.Count > 0)
            {
                foreach (TreeViewItem tvi in (this.tvPastasDoCaso.Items[0] as TreeViewItem).Items)
                {
                    // The name is the last segment of the path in Tag, and the ID comes from the
                    // shared IdPasta counter.
                    var pasta = new PastaEstrutura()
                    {
                        Nome = ((string)tvi.Tag).Split('\\').Last(),
                        PastaPaiID = 0,
                        ID = this.IdPasta + 1
                    };
                    IdPasta += 1;
                    pastas.Add(pasta);

                    if (tvi.Items.Count > 0)
                    {
                        // Children are added right after their parent, so each parent comes before
                        // its descendants in the list.
                        this.CriarPastasEstruturaFilhas(pasta, tvi, pastas);
                    }
                }
            }

            return pastas;
        }
        /// <summary>
        /// Walks one level of the tree under tviPastaPai. Each folder is added with its parent's
        /// ID, and the method recurses into folders that have children.
        /// </summary>
        private void CriarPastasEstruturaFilhas(PastaEstrutura pastaPai, TreeViewItem tviPastaPai, List<PastaEstrutura> pastas)
        {
            foreach (TreeViewItem tvi in tviPastaPai.Items)
            {
                var pasta = new PastaEstrutura()
                {
                    Nome = ((string)tvi.Tag).Split('\\').Last(),
                    PastaPaiID = pastaPai.ID,
                    ID = this.IdPasta + 1
                };
                this.IdPasta = pasta.ID + 1;
                pastas.Add(pasta);

                if (tvi.Items.Count > 0)
                {
                    this.CriarPastasEstruturaFilhas(pasta, tvi, pastas);
                }
            }
        }
        /// <summary>
        /// Reloads the file list for the folder selected in the tree: files first, then subfolders,
        /// each with name, date and icon. It does the same work as the folder selection handler and
        /// runs after a file is linked, edited or removed. Nothing happens while no folder is
        /// selected.
        /// </summary>
        private void AtualizarEstruturaDePastasNaTela()
        {
            if (this.tvPastasDoCaso.SelectedItem is not null)
            {
                string path = (this.tvPastasDoCaso.SelectedItem as TreeViewItem).Tag as string;
                string[] arquivos = System.IO.Directory.GetFiles(path);
                string[] pastas = System.IO.Directory.GetDirectories(path);

                List<ItemArquivo> origemListView = new List<ItemArquivo>();

                foreach (string arquivo in arquivos)
                {
                    FileInfo fileInfo = new FileInfo(arquivo);
                    ItemArquivo itemArquivo = new ItemArquivo()
                    {
                        Nome = fileInfo.Name,
                        DataModificacao = fileInfo.LastWriteTime,
                        Caminho = arquivo,
                        Extensao = fileInfo.Extension,
                        Tamanho = fileInfo.Length,
                        Icone = ImagemHelper.FindIconForFilename(fileInfo.FullName, true)
                    };

                    origemListView.Add(itemArquivo);
                }

                // Folders get no size and use the Pasta icon.
                foreach (string pasta in pastas)
                {
                    DirectoryInfo fileInfo = new DirectoryInfo(pasta);
                    ItemArquivo itemPasta = new ItemArquivo()
                    {
                        Nome = fileInfo.Name,
                        Caminho = pasta,
                        DataModificacao = fileInfo.LastWriteTime,
                        Extensao = fileInfo.Extension,
                        Icone = System.Windows.Application.Current.Resources["Pasta"] as ImageSource
                    };

                    origemListView.Add(itemPasta);
                }

                this.lvArquivos.ItemsSource = origemListView;
            }
        }
        /// <summary>
        /// Row 0 holds the headers, and data row i of the table goes to sheet row i + 1. Example: 3
        /// data rows fill sheet rows 1 to 3. Decimal
        /// and double columns are written with two decimals, so 3.5 becomes "3.50".
        /// </summary>
        private static void ExportarXLS(FileInfo arquivo, DataTable dtExportar)
        {
            string strLabelExport = Lang.Label("Registros_log");
            // FileMode.Create overwrites any existing file with the same name.
            using (FileStream stream = new FileStream(arquivo.FullName, FileMode.Create, FileAccess.Write))
            {
                IWorkbook xlWB = new XSSFWorkbook();
                ISheet Sheet = xlWB.CreateSheet(strLabelExport);
                // Every cell is written as rich text, so numbers end up in the sheet as text.
                ICreationHelper cH = xlWB.GetCreationHelper();

                int NumberOfColumns = dtExportar.Columns.Count;

                IRow rowHeader = Sheet.CreateRow(0);

                for (int j = 0; j < NumberOfColumns; j++)
                {
                    DataColumn column = dtExportar.Columns[j];
                    ICell cell = rowHeader.CreateCell(j);

                    string headerText = column.ColumnName;
                    cell.SetCellValue(cH.CreateRichTextString(headerText));
                }

                for (int i = 1; i < dtExportar.Rows.Count + 1; i++) //Linhas de dados
                {
                    IRow row = Sheet.CreateRow(i);

                    for (int j2 = 0; j2 < NumberOfColumns; j2++ )
                    {
                    
                        DataColumn column = dtExportar.Columns[j2];
                        ICell cell = row.CreateCell(j2);

                        Object objValor = dtExportar.Rows[i-1].ItemArray[j2];
                        string value = objValor.ToString();

                        // An empty value gives an empty text cell, and AutoSizeColumn runs only
                        // for cells that have content.
                        if (StringHelper.IsEmpty(value))
                            cell.SetCellValue(cH.CreateRichTextString(string.Empty));
                        else
                        {
                            // The history export builds only string columns, so this formatting
                            // does not apply to data coming from there.
                            if (column.DataType.Equals(typeof(decimal)) || column.DataType.Equals(typeof(double)))
                                value = Convert.ToDecimal(objValor).ToString("#0.00");

                            cell.SetCellValue(cH.CreateRichTextString(value));
                            Sheet.AutoSizeColumn(j2);
                        }
                    }
                }

                // The workbook is written into the stream before the using block closes it.
                xlWB.Write(stream);
            }
            CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
        }
        /// <summary>
        /// Writes a plain-text table: the column names joined by a pipe with spaces, a line of
        /// dashes, then one line per row in the same layout. Example: columns Id and Data with one
        /// row holding 5 and 10:00 give Id | Data and then 5 | 10:00.
        /// </summary>
        private static void ExportarTXT(FileInfo arquivo, DataTable dtExportar)
        {
            StreamWriter sw = new StreamWriter(arquivo.FullName, false);

            int i;
            // The loop stops one column short, so the last name is written without a trailing
            // separator. The variable i is declared outside the loop so the line after it can
            // reuse it.
            for (i = 0; i < dtExportar.Columns.Count - 1; i++)
            {
                sw.Write(dtExportar.Columns[i].ColumnName + " | ");
            }
            sw.Write(dtExportar.Columns[i].ColumnName);
            sw.WriteLine();

            sw.WriteLine("-------------------------------------------------------");

            foreach (DataRow row in dtExportar.Rows)
            {
                object[] array = row.ItemArray;

                for (i = 0; i < array.Length - 1; i++)
                {
                    sw.Write(array[i].ToString() + " | ");
                }
                sw.Write(array[i].ToString());
                sw.WriteLine();
            }

            // Closing the writer flushes it before the success message is shown.
            sw.Close();
            CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
        }
        /// <summary>
        /// Writes comma-separated text: the column names, then one line per row. A value that
        /// contains a comma is wrapped in double quotes, so a,b becomes "a,b". A DBNull value
        /// leaves its field empty but still gets its comma.
        /// </summary>
        private static void ExportarCSV(FileInfo arquivo, DataTable dtExportar)
        {
            StreamWriter sw = new StreamWriter(arquivo.FullName, false);
            //headers  
            for (int i = 0; i < dtExportar.Columns.Count; i++)
            {
                // Writing the DataColumn object puts its column name in the file.
                sw.Write(dtExportar.Columns[i]);
                if (i < dtExportar.Columns.Count - 1)
                {
                    sw.Write(",");
                }
            }
            sw.Write(sw.NewLine);

            sw.WriteLine();
            foreach (DataRow dr in dtExportar.Rows)
            {
                for (int i = 0; i < dtExportar.Columns.Count; i++)
                {
                    if (!Convert.IsDBNull(dr[i]))
                    {
                        string value = dr[i].ToString();
                        if (value.Contains(','))
                        {
                            value = String.Format("\"{0}\"", value);
                            sw.Write(value);
                        }
                        else
                        {
                            sw.Write(dr[i].ToString());
                        }
                    }
                    // Commas go between fields only, so a row of three values has two commas.
                    if (i < dtExportar.Columns.Count - 1)
                    {
                        sw.Write(",");
                    }
                }
                sw.Write(sw.NewLine);
            }

            sw.Close();
            CbMessageBox.Show(Lang.Message("Dados_exportados_com_sucesso"), MessageBoxImagem.Informacao);
        }
        /// <summary>
        /// Reads the case status from the database. For EmFinalizacao, Finalizado,
        /// FinalizadoComAtraso or Cancelado, it shows the conclusions tab and enables archiving.
        /// Any other status changes nothing here, so this method never hides the tab again.
        /// </summary>
        private void VerificaSeExisteConclusaoDoCaso()
        {
            StatusCaso status = _solrezo.Caseboard.BLL.WorkFlowBO.GetStatusDoCaso(this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao);

            if (status == StatusCaso.EmFinalizacao || status == StatusCaso.Finalizado || status == StatusCaso.FinalizadoComAtraso || status == StatusCaso.Cancelado)
            {
                this.tbiConclusoes.Content = new UCConclusoesCaso(this.EntidadeCaso);
                this.tbiConclusoes.Visibility = Visibility.Visible;
                // BotaoArquivar comes from PreencherAbasERibbons, so this must run after the
                // ribbon is built.
                this.BotaoArquivar.IsEnabled = true;
            }
        }
        #endregion

        #region Eventos Formulario
        /// <summary>
        /// Builds the ribbon area and loads every part of the case in order. Any exception stops
        /// the remaining loaders and is shown in a message box, so a later section can stay empty
        /// when an earlier one fails.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Runs first because the pause and archive buttons must exist before the diagram
                // and the conclusion check touch them.
                this.PreencherAbasERibbons();

                var areaMainRibbon = new UCRibbonAreaAbas(this.abas)
                {
                    CorJanela = this.CorJanela,
                    ImagemIcone = System.Windows.Application.Current.Resources[this.IconeJanela] as ImageSource,
                    ImagemBackground = System.Windows.Application.Current.Resources[this.Topo] as ImageSource
                };
                this.borderTopo.Child = areaMainRibbon;

                (this.grdCaso.Parent as ScrollViewer).ScrollToTop();

                // Draws dgFluxograma, which the task tree below reads, so it must come before
                // CarregarTreeViewDeTarefasDoCaso.
                this.CarregarDadosDoCaso();
                this.CarregarCasosRelacionados();
                // Builds the folder tree that the file list and CriarEstruturaDePastas start from.
                this.PopuparPastasDoCaso();
                this.CarregarListaDeArquivosDoCaso();
                this.CarregarEntidadesAlvo();
                this.CarregarEnvolvidosNoCaso();
                // Fills _listaTarefasCaso, which the add-file and edit-file dialogs use.
                this.CarregarTreeViewDeTarefasDoCaso();
                this.CarregarHistoricoDeAcoesDoCaso();
                this.CarregarAnotacoesDoCaso();
                // Runs last, after the ribbon exists, because it may enable BotaoArquivar.
                this.VerificaSeExisteConclusaoDoCaso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region Eventos Aba Tarefas do Caso

        private void CarregarListaDeArquivosDoCaso()
        {
            this.MontarColunasDataGridArquivos();

            var listaArquivos = ArquivoCasoHelper.GetArquivos(ArquivoCaso.Todos, this.EntidadeCaso.IdBanco, 0, 0);
            // The files are turned into rows keyed by attribute display names, which match the
            // mapping names set by MontarColunasDataGridArquivos.
            var lista = ArquivoCasoHelper.MontarListaComAtributos(listaArquivos);

            // Resetting the source to null first drops the previous rows before the new list is
            // bound.
            this.dtTodosOsArquivos.ItemsSource = null;
            this.dtTodosOsArquivos.ItemsSource = lista;
        }

        /// <summary>
        /// Creates one text column per attribute of the file entity model, one per standard
        /// attribute, and a hidden ArquivoTarefa column. Each column maps and binds by display
        /// name, so each row must carry keys equal to NomeExibicao. The context-menu handlers read
        /// the same keys.
        /// </summary>
        private void MontarColunasDataGridArquivos()
        {
            dtTodosOsArquivos.Columns.Clear();
            foreach (AtributoModelo atributo in ArquivoCasoHelper.EntidadeModelo.Atributos)
            {
                var grdTextColumnNome = new GridTextColumn
                {
                    HeaderText = atributo.NomeExibicao,
                    MappingName = atributo.NomeExibicao,

                    ValueBinding = new System.Windows.Data.Binding()
                    {
                        Path = new PropertyPath(atributo.NomeExibicao)
                    },
                    UseBindingValue = true,
                    ColumnSizer = GridLengthUnitType.SizeToHeader
                };
                dtTodosOsArquivos.Columns.Add(grdTextColumnNome);
            }

            foreach (var atr in AtributoHelper.GetAtributosPadraoEntidade(true))
            {
                var grdTextColumnNome = new GridTextColumn
                {
                    HeaderText = atr.NomeExibicao,
                    MappingName = atr.NomeExibicao,

                    ValueBinding = new System.Windows.Data.Binding()
                    {
                        Path = new PropertyPath(atr.NomeExibicao)
                    },
                    UseBindingValue = true,
                    ColumnSizer = GridLengthUnitType.SizeToHeader
                };
                dtTodosOsArquivos.Columns.Add(grdTextColumnNome);
            }

            // This hidden column keeps the ArquivoTarefa object in each row, and the edit and
            // remove menu handlers fetch it by this key.
            var gridColumn = new GridTextColumn
            {
                MappingName = "ArquivoTarefa",

                ValueBinding = new System.Windows.Data.Binding()
                {
                    Path = new PropertyPath("ArquivoTarefa")
                },

                UseBindingValue = true,
                ColumnSizer = GridLengthUnitType.SizeToHeader,
                IsHidden = true
            };
            dtTodosOsArquivos.Columns.Add(gridColumn);
        }

        /// <summary>
        /// Cancels the case after the user confirms. Every task node in a waiting or running state
        /// is set to Cancelada, saved and logged, and then the case itself is saved as Cancelado.
        /// Sub-flow and gateway nodes are not changed here. An archived case is refused before any
        /// of this.
        /// </summary>
        private void btnCancelarCaso_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // The check uses the status stored in the database for this case rather than any
                // state held by the window.
                if (StatusCaso.Arquivado == _solrezo.Caseboard.BLL.WorkFlowBO.GetStatusDoCaso(this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao))
                {
                    CbMessageBox.Show(Lang.Message("Este_caso_esta_arquivado_e_nenhuma_acao_pode_ser_executada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                if
                (
                    CbMessageBox.Show(Lang.Message("Esta_acao_ira_cancelar_todas_as_tarefas_em_andamento_e_ira_fechar_o_caso_Deseja_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes
                )
                {
                    foreach (BpmnNodeViewModel node in this.dgFluxograma.Nodes as NodeCollection)
                    {
                        if (node.Key is TarefaWorkFlow)
                        {
                            var tarefaWorkFlow = node.Key as TarefaWorkFlow;
                            if (this.ValidarStatusParaCancelar(tarefaWorkFlow))
                            {
                                tarefaWorkFlow.TarefaCaso.Status = StatusTarefa.Cancelada;
                                // The task row is updated through AlterarStatusDaTarefaPausada,
                                // using the new Cancelada status and the task's IdBanco.
                                _solrezo.Caseboard.BLL.WorkFlowBO.AlterarStatusDaTarefaPausada(tarefaWorkFlow.TarefaCaso.IdBanco, tarefaWorkFlow.TarefaCaso.Status, App.ConfiguracaoCaseboard.Conexao);

                                GestorHelper.GerarRegistroLogDaTarefa(Lang.Message("A_tarefa_P0_foi_cancelada_automaticamente", tarefaWorkFlow.TarefaCaso.Nome), tarefaWorkFlow.TarefaCaso.IdCaso, tarefaWorkFlow.TarefaCaso.IdTarefa);
                            }
                        }
                    }

                    // The case status is written only after the loop, so an exception inside the
                    // loop skips this write and goes to the catch.
                    _solrezo.Caseboard.BLL.WorkFlowBO.AlterarStatusDoCaso(this.EntidadeCaso.IdBanco, StatusCaso.Cancelado, App.ConfiguracaoCaseboard.Conexao);
                    CbMessageBox.Show(Lang.Message("Caso_cancelado_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Pauses or resumes the case, choosing by the label of the pause button. Resuming sets
        /// each Pausada task back to EmDia and the case to EmDia. Pausing asks for confirmation,
        /// then sets each EmDia, Vencendo or Atrasada task to Pausada and the case to Pausado. Both
        /// paths notify, log, redraw the flow and flip the button.
        /// </summary>
        private void btnPausarCaso_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                if (StatusCaso.Arquivado == _solrezo.Caseboard.BLL.WorkFlowBO.GetStatusDoCaso(this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao))
                {
                    CbMessageBox.Show(Lang.Message("Este_caso_esta_arquivado_e_nenhuma_acao_pode_ser_executada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                // The label is compared with the translated Continuar text, so the label and the
                // state must always be changed together.
                if (this.BotaoPausar.NomeButton == Lang.Label("Continuar"))
                {
                    foreach (BpmnNodeViewModel node in this.dgFluxograma.Nodes as NodeCollection)
                    {
                        if (node.Key is TarefaWorkFlow)
                        {
                            var tarefaWorkFlow = node.Key as TarefaWorkFlow;
                            if (tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.Pausada)
                            {
                                // Resumed tasks go back to EmDia. The redraw below applies the
                                // date rule again, so an overdue task shows as Vencendo or
                                // Atrasada.
                                tarefaWorkFlow.TarefaCaso.Status = StatusTarefa.EmDia;
                                _solrezo.Caseboard.BLL.WorkFlowBO.AlterarStatusDaTarefaPausada(tarefaWorkFlow.TarefaCaso.IdBanco, tarefaWorkFlow.TarefaCaso.Status, App.ConfiguracaoCaseboard.Conexao);
                            }
                        }
                    }

                    _solrezo.Caseboard.BLL.WorkFlowBO.AlterarStatusDoCaso(this.EntidadeCaso.IdBanco, StatusCaso.EmDia, App.ConfiguracaoCaseboard.Conexao);

                    GestorHelper.GerarNotificacaoDoCaso(Lang.Message("O_caso_P0_foi_resumido", this.tbNomeDoCaso.Text), this.EntidadeCaso.IdBanco);
                    GestorHelper.GerarRegistroLogCaso(Lang.Message("O_caso_P0_foi_resumido", this.tbNomeDoCaso.Text), this.EntidadeCaso.IdBanco);

                    // The redraw fetches each task again from the database and rebuilds the
                    // sub-flow cards, so the colors match the saved statuses.
                    this.PrepararElementosDoFluxograma(this.dgFluxograma);
                    this.BotaoPausar.ImagemIcone = System.Windows.Application.Current.Resources["Pausa_WorkFlow"] as ImageSource;
                    this.BotaoPausar.NomeButton = Lang.Label("Pausar");

                    CbMessageBox.Show(Lang.Message("Caso_resumido_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                }
                else
                {
                    if (CbMessageBox.Show(Lang.Message("Esta_acao_ira_pausar_todas_as_tarefas_em_andamento_Deseja_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes)
                    {
                        foreach (BpmnNodeViewModel node in this.dgFluxograma.Nodes as NodeCollection)
                        {
                            if (node.Key is TarefaWorkFlow)
                            {
                                var tarefaWorkFlow = node.Key as TarefaWorkFlow;
                                // Only running tasks are paused, so waiting, finished and
                                // cancelled tasks keep their status.
                                if (tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.EmDia || 
                                    tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.Vencendo ||
                                    tarefaWorkFlow.TarefaCaso.Status == StatusTarefa.Atrasada)
                                {
                                    tarefaWorkFlow.TarefaCaso.Status = StatusTarefa.Pausada;
                                    _solrezo.Caseboard.BLL.WorkFlowBO.AlterarStatusDaTarefaPausada(tarefaWorkFlow.TarefaCaso.IdBanco, tarefaWorkFlow.TarefaCaso.Status, App.ConfiguracaoCaseboard.Conexao);

                                    GestorHelper.GerarRegistroLogDaTarefa(Lang.Message("A_tarefa_P0_foi_pausada", tarefaWorkFlow.TarefaCaso.Nome), tarefaWorkFlow.TarefaCaso.IdCaso, tarefaWorkFlow.TarefaCaso.IdTarefa);
                                }
                            }
                        }

                        _solrezo.Caseboard.BLL.WorkFlowBO.AlterarStatusDoCaso(this.EntidadeCaso.IdBanco, StatusCaso.Pausado, App.ConfiguracaoCaseboard.Conexao);

                        GestorHelper.GerarNotificacaoDoCaso(Lang.Message("O_caso_P0_foi_pausado", this.tbNomeDoCaso.Text), this.EntidadeCaso.IdBanco);
                        GestorHelper.GerarRegistroLogCaso(Lang.Message("O_caso_P0_foi_pausado", this.tbNomeDoCaso.Text), this.EntidadeCaso.IdBanco);

                        // When a task ended up paused, the redraw has already switched the button.
                        // The next lines set the same label and icon either way.
                        this.PrepararElementosDoFluxograma(this.dgFluxograma);
                        this.BotaoPausar.ImagemIcone = System.Windows.Application.Current.Resources["Iniciar_WorkFlow"] as ImageSource;
                        this.BotaoPausar.NomeButton = Lang.Label("Continuar");

                        CbMessageBox.Show(Lang.Message("Caso_pausado_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Closes the case. After the user confirms, it records a pending conclusion, sets
        /// EmFinalizacao and opens the conclusions dialog. Only when that dialog returns true does
        /// it finalize each waiting or running task with the current time. It then stores the case
        /// end date, sets Finalizado, removes the pending entry, notifies and logs.
        /// </summary>
        private void btnEncerrarCaso_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                if (StatusCaso.Arquivado == _solrezo.Caseboard.BLL.WorkFlowBO.GetStatusDoCaso(this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao))
                {
                    CbMessageBox.Show(Lang.Message("Este_caso_esta_arquivado_e_nenhuma_acao_pode_ser_executada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                if
                (
                    CbMessageBox.Show(Lang.Message("Esta_acao_ira_encerrar_todas_as_tarefas_em_andamento_e_ira_fechar_o_caso_Deseja_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes
                )
                {
                    // These two writes happen before the dialog opens. Cancelling the dialog
                    // therefore returns with the case left in EmFinalizacao and its pending
                    // conclusion still recorded.
                    WorkFlowBO.InserirPendenciaDeConclusaoDoCaso(this.EntidadeCaso.IdBanco, -1, App.ConfiguracaoCaseboard.Conexao);
                    WorkFlowBO.AlterarStatusDoCaso(this.EntidadeCaso.IdBanco, StatusCaso.EmFinalizacao, App.ConfiguracaoCaseboard.Conexao);

                    ConclusoesCaso conclusoes = new ConclusoesCaso(this.EntidadeCaso.IdBanco);
                    if (conclusoes.ShowDialog() != true) { return; }

                    foreach (BpmnNodeViewModel node in this.dgFluxograma.Nodes as NodeCollection)
                    {
                        if (node.Key is TarefaWorkFlow)
                        {
                            var tarefaWorkFlow = node.Key as TarefaWorkFlow;
                            if (this.ValidarStatusParaEncerrar(tarefaWorkFlow))
                            {
                                // Status and DataFim are set on the in-memory task and logged, and
                                // then the whole TarefaCaso is saved.
                                tarefaWorkFlow.TarefaCaso.Status = StatusTarefa.Finalizada;
                                tarefaWorkFlow.TarefaCaso.DataFim = DateTime.Now;

                                GestorHelper.GerarRegistroLogDaTarefa(Lang.Message("A_tarefa_P0_foi_encerrada_automaticamente", tarefaWorkFlow.TarefaCaso.Nome), tarefaWorkFlow.TarefaCaso.IdCaso, tarefaWorkFlow.TarefaCaso.IdTarefa);

                                _solrezo.Caseboard.BLL.WorkFlowBO.AlterarStatusDaTarefa(tarefaWorkFlow.TarefaCaso, App.ConfiguracaoCaseboard.Conexao);
                            }
                        }
                    }

                    // Resolves the table and the column that hold the case's Data Hora Fim
                    // attribute, which AlterarDataFimDoCaso needs in order to write the end date.
                    var entidadePadraoGC = this.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
                    var entidadeModeloGC = ModeloHelper.GetEntidade(App.Modelo, entidadePadraoGC.NomeNoCaseboard);
                    var atributoPadrao = this.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso").Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Data Hora Fim");
                    var atributoModelo = ModeloHelper.GetAtributoModelo(entidadeModeloGC, atributoPadrao.NomeNoCaseboard);

                    _solrezo.Caseboard.BLL.WorkFlowBO.AlterarDataFimDoCaso(this.EntidadeCaso.IdBanco, entidadeModeloGC.NomeTabelaBanco, atributoModelo.Nome, App.ConfiguracaoCaseboard.Conexao);

                    _solrezo.Caseboard.BLL.WorkFlowBO.AlterarStatusDoCaso(this.EntidadeCaso.IdBanco, StatusCaso.Finalizado, App.ConfiguracaoCaseboard.Conexao);

                    // The pending entry recorded at the start, with the same -1 argument, is
                    // removed once the case is Finalizado.
                    _solrezo.Caseboard.BLL.WorkFlowBO.RemoverPendenciaDeConclusaoDoCaso(this.EntidadeCaso.IdBanco, -1, App.ConfiguracaoCaseboard.Conexao);

                    GestorHelper.GerarNotificacaoDoCaso(Lang.Message("O_caso_P0_foi_encerrado_Todas_as_tarefas_deste_caso_foram_finalizadas_automaticamente", this.tbNomeDoCaso.Text), this.EntidadeCaso.IdBanco);
                    GestorHelper.GerarRegistroLogCaso(Lang.Message("O_caso_P0_foi_encerrado", this.tbNomeDoCaso.Text), this.EntidadeCaso.IdBanco);

                    CbMessageBox.Show(Lang.Message("Caso_encerrado_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    // The status is now Finalizado, so this call shows the conclusions tab and
                    // enables archiving.
                    this.VerificaSeExisteConclusaoDoCaso();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Archives the case and refuses when it is already archived. The stored status is the only
        /// guard here, and the button's enabled state limits when it can be clicked.
        /// </summary>
        private void btnArquivarCaso_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                if (StatusCaso.Arquivado == _solrezo.Caseboard.BLL.WorkFlowBO.GetStatusDoCaso(this.EntidadeCaso.IdBanco, App.ConfiguracaoCaseboard.Conexao))
                {
                    CbMessageBox.Show(Lang.Message("O_caso_ja_esta_arquivado"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                _solrezo.Caseboard.BLL.WorkFlowBO.AlterarStatusDoCaso(this.EntidadeCaso.IdBanco, StatusCaso.Arquivado, App.ConfiguracaoCaseboard.Conexao);
                CbMessageBox.Show(Lang.Message("Caso_arquivado_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion
        #region Eventos Arquivos
        /// <summary>
        /// Opens the file of the selected document node with its default program. The selected node
        /// must be a file node whose Tag is an ArquivoTarefa. UseShellExecute lets the shell choose
        /// the program from the file type.
        /// </summary>
        private void TviArquivo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.tvDocumentosTarefa.SelectedItem is not null)
                {
                    var selecionado = this.tvDocumentosTarefa.SelectedItem as TreeViewItem;
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = ((ArquivoTarefa)selecionado.Tag).NomeArquivo,
                        UseShellExecute = true
                    });
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Removes a file from a task document after the user confirms. The node is removed from
        /// the tree first, then the link through ArquivoCasoHelper.
        /// </summary>
        private void BtnRemover_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if ((CbMessageBox.Show(Lang.Message("Esta_acao_e_irreversivel_Deseja_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.Yes))
                {
                    // The file comes from the Tag of the clicked remove button.
                    var arquivo = ((sender as Button).Tag as ArquivoTarefa);
                    // Walks up the parents Button, StackPanel, Grid and UCTreeViewItemArquivo to
                    // the file's TreeViewItem, so it depends on that control's layout. If the
                    // nesting changes, a cast yields null and the resulting exception ends in the
                    // catch.
                    var arquivoMaisExterno = (((((sender as Button).Parent as StackPanel).Parent as Grid).Parent as UCTreeViewItemArquivo).Parent as TreeViewItem);
                    (arquivoMaisExterno.Parent as TreeViewItem).Items.Remove(arquivoMaisExterno);

                    ArquivoCasoHelper.RemoverArquivoVinculadoAoCaso(arquivo);

                    CbMessageBox.Show(Lang.Message("Arquivo_removido_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Lists the selected folder's files, then its subfolders, in lvArquivos. Directory errors,
        /// such as a folder removed from disk, are shown in a message box.
        /// </summary>
        private void tvPastasDoCaso_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (this.tvPastasDoCaso.SelectedItem is not null)
                {
                    string path = (this.tvPastasDoCaso.SelectedItem as TreeViewItem).Tag as string;
                    string[] arquivos = System.IO.Directory.GetFiles(path);
                    string[] pastas = System.IO.Directory.GetDirectories(path);

                    List<ItemArquivo> origemListView = new List<ItemArquivo>();

                    foreach (string arquivo in arquivos)
                    {
                        FileInfo fileInfo = new FileInfo(arquivo);
                        ItemArquivo itemArquivo = new ItemArquivo()
                        {
                            Nome = fileInfo.Name,
                            DataModificacao = fileInfo.LastWriteTime,
                            Caminho = arquivo,
                            Extensao = fileInfo.Extension,
                            Tamanho = fileInfo.Length,
                            Icone = ImagemHelper.FindIconForFilename(fileInfo.FullName, true)
                        };

                        origemListView.Add(itemArquivo);
                    }

                    foreach (string pasta in pastas)
                    {
                        DirectoryInfo fileInfo = new DirectoryInfo(pasta);
                        ItemArquivo itemPasta = new ItemArquivo()
                        {
                            Nome = fileInfo.Name,
                            Caminho = pasta,
                            DataModificacao = fileInfo.LastWriteTime,
                            Extensao = fileInfo.Extension,
                            Icone = System.Windows.Application.Current.Resources["Pasta"] as ImageSource
                        };

                        origemListView.Add(itemPasta);
                    }

                    this.lvArquivos.ItemsSource = origemListView;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Opens the selected entry with the shell, whether it is a file or a folder.
        /// </summary>
        private void lvArquivos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.lvArquivos.SelectedItem is not null)
                {
                    var selecionado = this.lvArquivos.SelectedItem as ItemArquivo;
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = selecionado.Caminho,
                        UseShellExecute = true
                    });
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Links new files to the case. The target is the folder selected in the tree, or the path
        /// of the selected list entry when there is one. When several files are picked, the user is
        /// asked whether to enter attributes once for all: Yes shares them, No edits them one by
        /// one and Cancel stops. After the edit dialog confirms, the files are linked and the
        /// folder list, file grid and history are reloaded.
        /// </summary>
        private void btnAdicionarArquivo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (this.tvPastasDoCaso.SelectedItem is null)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_uma_pasta_da_estrutura_do_caso_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                // A selection in the list takes priority over the tree selection.
                var pastaSelecionada = true;
                if (this.lvArquivos.SelectedItem is not null) { pastaSelecionada = false; }

                string destino = pastaSelecionada
                                     ? (this.tvPastasDoCaso.SelectedItem as TreeViewItem).Tag.ToString()
                                     : (this.lvArquivos.SelectedItem as ItemArquivo).Caminho;

                var openFileDialog = new Microsoft.Win32.OpenFileDialog
                {
                    Title = Lang.Label("Selecionar_Arquivos"),
                    Filter = Lang.Label("Todos_os_Arquivos"),
                    Multiselect = true
                };
                if (openFileDialog.ShowDialog() == true)
                {
                    var listaDeTarefasAPopular = this._listaTarefasCaso.Where(tar => tar.Tipo == TipoNode.Tarefa);

                    var propagarDados = false;
                    // True when more than one file is selected, since a confirmed dialog returns
                    // at least one.
                    if (openFileDialog.FileNames.Count().Equals(1) == false)
                    {
                        switch (CbMessageBox.Show($"{Lang.Message("Voce_selecionou_varios_arquivos_para_adicao_Deseja_adicionar_os_atributos_em_lote")}", $"{Lang.Label("Gestor_de_Casos")}", MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta))
                        {
                            case MessageBoxResult.Yes:
                                propagarDados = true;
                                break;
                            case MessageBoxResult.Cancel:
                                return;
                        }
                    }

                    // Only entries of type Tarefa are offered as tasks for the new files.
                    var arquivoEditar = new ArquivoEditar(openFileDialog.FileNames, destino, listaDeTarefasAPopular, this.EntidadeCaso.IdBanco, true, propagarDados);
                    if (arquivoEditar.ShowDialog() != true) { return; };

                    // The edited list and the original file names both go to the helper, together
                    // with the target path and the case.
                    ArquivoCasoHelper.VincularArquivosNoCaso(arquivoEditar.ArquivosInserir, destino, this.EntidadeCaso, openFileDialog.FileNames);

                    CbMessageBox.Show((arquivoEditar.ArquivosInserir.Count.Equals(1) ? Lang.Message("Arquivo_vinculado_com_sucesso") : Lang.Message("Arquivos_vinculados_com_sucesso")), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                    // These three reloads keep the folder list, the file grid and the history in
                    // step with the change.
                    this.AtualizarEstruturaDePastasNaTela();
                    this.CarregarListaDeArquivosDoCaso();
                    this.CarregarHistoricoDeAcoesDoCaso();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Removes the file link of the selected list entry after the user confirms, and answering
        /// No stops. The entry is looked up by its path and the case id before removal, and the
        /// views are then reloaded.
        /// </summary>
        private void btnRemoverArquivo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (CbMessageBox.Show(Lang.Message("Deseja_remover_este_arquivo_da_conclusao_do_caso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No)
                {
                    return;
                }

                var item = this.lvArquivos.SelectedItem as ItemArquivo;
                var arquivo = ArquivoCasoHelper.GetArquivo(item.Caminho, this.EntidadeCaso.IdBanco);

                ArquivoCasoHelper.RemoverArquivoVinculadoAoCaso(arquivo);
        
                this.AtualizarEstruturaDePastasNaTela();
                this.CarregarListaDeArquivosDoCaso();
                this.CarregarHistoricoDeAcoesDoCaso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Builds a context menu for the selected list entry. Entries without an extension are
        /// treated as folders, so only Abrir stays enabled for them.
        /// </summary>
        private void lvArquivos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.lvArquivos.SelectedItem is null) return;
                var ibjSelecionado = this.lvArquivos.SelectedItem as ItemArquivo;

                var temExtensao = !string.IsNullOrEmpty(ibjSelecionado.Extensao);

                ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();

                ContextMenuHelper.CriarItem(Lang.Label("Abrir"), contextMenu, "Abrir", this.menuItemAbrirArquivo);
                ContextMenuHelper.CriarItem(Lang.Label("Abrir_na_pasta"), contextMenu, "Abrir", this.menuItemAbrirLocalDoArquivo).IsEnabled = temExtensao;

                ContextMenuHelper.CriarSeparador(contextMenu);

                ContextMenuHelper.CriarItem(Lang.Label("Editar"), contextMenu, "Editar", this.menuItemEditarArquivo).IsEnabled = temExtensao;
                ContextMenuHelper.CriarItem(Lang.Label("Remover"), contextMenu, "Excluir", this.menuItemRemoverArquivo).IsEnabled = temExtensao;

                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void menuItemAbrirArquivo(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lvArquivos.SelectedItem is null) return;
                var item = this.lvArquivos.SelectedItem as ItemArquivo;

                // An empty extension marks a folder, which is opened as a folder.
                var isFolder = string.IsNullOrEmpty(item.Extensao) ? true : false;

                ArquivoHelper.AbrirArquivosExternamente(item.Caminho, isFolder);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void menuItemAbrirLocalDoArquivo(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lvArquivos.SelectedItem is null) return;
                var item = this.lvArquivos.SelectedItem as ItemArquivo;

                var isFolder = string.IsNullOrEmpty(item.Extensao) ? true : false;
                // A file's location is its parent directory, while a folder opens itself. Example:
                // Casos\Caso10\laudo.pdf opens Casos\Caso10.
                var itemArquivo = isFolder ? item.Caminho : Path.GetDirectoryName(item.Caminho);

                ArquivoHelper.AbrirArquivosExternamente(itemArquivo, isFolder);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Edits the attributes of the selected file. The link record is found by path and case id,
        /// edited in ArquivoEditar and saved, and the views are then reloaded.
        /// </summary>
        private void menuItemEditarArquivo(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lvArquivos.SelectedItem is null) return;
                var item = this.lvArquivos.SelectedItem as ItemArquivo;
                var arquivoSelecionado = ArquivoCasoHelper.GetArquivo(item.Caminho, this.EntidadeCaso.IdBanco);

                var listaDeTarefasAPopular = this._listaTarefasCaso.Where(tar => tar.Tipo == TipoNode.Tarefa);
                var arquivoEditar = new ArquivoEditar(arquivoSelecionado, listaDeTarefasAPopular, this.EntidadeCaso.IdBanco, true);

                if (arquivoEditar.ShowDialog() != true) { return; };

                ArquivoCasoHelper.AlterarArquivoVinculadoAoCaso(arquivoEditar.ArquivosInserir);

                CbMessageBox.Show(Lang.Message("Arquivo_alterado_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                this.AtualizarEstruturaDePastasNaTela();
                this.CarregarListaDeArquivosDoCaso();
                this.CarregarHistoricoDeAcoesDoCaso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Removes the selected list entry after the user confirms, then reloads the folder list,
        /// the grid and the history.
        /// </summary>
        private void menuItemRemoverArquivo(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lvArquivos.SelectedItem is null) return;
                if (CbMessageBox.Show(Lang.Message("Voce_esta_prestes_a_remover_o_arquivo_da_estrutura_de_pastas_do_caso_Deseja_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No) { return; };

                var item = this.lvArquivos.SelectedItem as ItemArquivo;
                var arquivo = ArquivoCasoHelper.GetArquivo(item.Caminho, this.EntidadeCaso.IdBanco);
                ArquivoCasoHelper.RemoverArquivoVinculadoAoCaso(arquivo);

                CbMessageBox.Show(Lang.Message("Arquivo_removido_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                this.AtualizarEstruturaDePastasNaTela();
                this.CarregarListaDeArquivosDoCaso();
                this.CarregarHistoricoDeAcoesDoCaso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Context menu for the all-files grid. Unlike the folder list, every item here is enabled.
        /// </summary>
        private void dtTodosOsArquivos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.dtTodosOsArquivos.SelectedItem is null) return;

                ContextMenu contextMenu = ContextMenuHelper.CriarMenuDeContexto();
                ContextMenuHelper.CriarItem(Lang.Label("Abrir"), contextMenu, "Abrir", this.menuItemAbrirArquivoDataGrid);
                ContextMenuHelper.CriarItem(Lang.Label("Abrir_na_pasta"), contextMenu, "Abrir", this.menuItemAbrirLocalDoArquivoDataGrid);

                ContextMenuHelper.CriarSeparador(contextMenu);

                ContextMenuHelper.CriarItem(Lang.Label("Editar"), contextMenu, "Editar", this.menuItemEditarArquivoDataGrid);
                ContextMenuHelper.CriarItem(Lang.Label("Remover"), contextMenu, "Excluir", this.menuItemRemoverArquivoDataGrid);

                contextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Grid rows are ExpandoObject values and are read as dictionaries. The path sits under the
        /// display name of the model attribute mapped to Caminho, which is also that column's
        /// mapping name.
        /// </summary>
        private void menuItemAbrirArquivoDataGrid(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.dtTodosOsArquivos.SelectedItem is null) return;
                ExpandoObject linha = this.dtTodosOsArquivos.SelectedItem as ExpandoObject;

                var atributoPadrao = ArquivoCasoHelper.EntidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Caminho");
                var atributoModelo = ModeloHelper.GetAtributoModelo(ArquivoCasoHelper.EntidadeModelo, atributoPadrao.NomeNoCaseboard);
                
                ArquivoHelper.AbrirArquivosExternamente(((System.Collections.Generic.IDictionary<string, object>)linha)[atributoModelo.NomeExibicao].ToString(), false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void menuItemAbrirLocalDoArquivoDataGrid(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.dtTodosOsArquivos.SelectedItem is null) return;
                ExpandoObject linha = this.dtTodosOsArquivos.SelectedItem as ExpandoObject;

                var atributoPadrao = ArquivoCasoHelper.EntidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Caminho");
                var atributoModelo = ModeloHelper.GetAtributoModelo(ArquivoCasoHelper.EntidadeModelo, atributoPadrao.NomeNoCaseboard);
                
                // The parent directory of the stored path is opened as a folder.
                ArquivoHelper.AbrirArquivosExternamente(Path.GetDirectoryName(((System.Collections.Generic.IDictionary<string, object>)linha)[atributoModelo.NomeExibicao].ToString()), true);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Edits the file of the selected grid row, read from the hidden ArquivoTarefa key, then
        /// saves it and reloads the views.
        /// </summary>
        private void menuItemEditarArquivoDataGrid(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.dtTodosOsArquivos.SelectedItem is null) return;
                ExpandoObject linha = this.dtTodosOsArquivos.SelectedItem as ExpandoObject;
                var listaDeTarefasAPopular = this._listaTarefasCaso.Where(tar => tar.Tipo == TipoNode.Tarefa);

                var arqTarefa = ((System.Collections.Generic.IDictionary<string, object>)linha)["ArquivoTarefa"] as ArquivoTarefa;
                var arquivoEditar = new ArquivoEditar(arqTarefa, listaDeTarefasAPopular, this.EntidadeCaso.IdBanco, true);

                if (arquivoEditar.ShowDialog() != true) { return; };

                ArquivoCasoHelper.AlterarArquivoVinculadoAoCaso(arquivoEditar.ArquivosInserir);

                CbMessageBox.Show(Lang.Message("Arquivo_alterado_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                this.AtualizarEstruturaDePastasNaTela();
                this.CarregarListaDeArquivosDoCaso();
                this.CarregarHistoricoDeAcoesDoCaso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void menuItemRemoverArquivoDataGrid(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.dtTodosOsArquivos.SelectedItem is null) return;                
                if (CbMessageBox.Show(Lang.Message("Voce_esta_prestes_a_remover_o_arquivo_da_estrutura_de_pastas_do_caso_Deseja_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.Confirmacao, MessageBoxImagem.Pergunta) == MessageBoxResult.No) { return; };

                // The null-conditional index yields null when the selection cannot be read as a
                // dictionary.
                var linha = this.dtTodosOsArquivos.SelectedItem as System.Collections.Generic.IDictionary<string, object>;
                ArquivoCasoHelper.RemoverArquivoVinculadoAoCaso(linha?["ArquivoTarefa"] as ArquivoTarefa);

                CbMessageBox.Show(Lang.Message("Arquivo_removido_com_sucesso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Happy);
                this.AtualizarEstruturaDePastasNaTela();
                this.CarregarListaDeArquivosDoCaso();
                this.CarregarHistoricoDeAcoesDoCaso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Does the same as lvArquivos_MouseDoubleClick, but reads the selection from the sender.
        /// </summary>
        private void LvArquivos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if ((sender as ListView).SelectedItem is not null)
                {
                    var selecionado = (sender as ListView).SelectedItem as ItemArquivo;
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = selecionado.Caminho,
                        UseShellExecute = true
                    });
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The remove button is enabled only for entries with an extension, so folders cannot be
        /// removed from here.
        /// </summary>
        private void lvArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if ((sender as ListView).SelectedItem is null) return;
                if (string.IsNullOrEmpty((this.lvArquivos.SelectedItem as ItemArquivo).Extensao))
                {
                    this.btnRemoverArquivo.IsEnabled = false;
                }
                else
                {
                    this.btnRemoverArquivo.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region Eventos Aba Tarefas do Caso
        /// <summary>
        /// Swaps the splash panel for the task panel and fills it with the selected task. Handled
        /// is set so the change is not handled again further up the tree.
        /// </summary>
        private void tvTarefasDoCaso_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (this.tvTarefasDoCaso.SelectedItem is not null)
                {
                    this.grdSplashTarefas.Visibility = Visibility.Collapsed;
                    this.grdTarefasDoCaso.Visibility = Visibility.Visible;

                    TreeViewItem selecionado = this.tvTarefasDoCaso.SelectedItem as TreeViewItem;

                    this.PreencherDadosDaTarefaSelecionada(selecionado);
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Attaches a file to a required document of the selected task. The task must be EmDia,
        /// Vencendo or Atrasada, and the document must have fewer files than it requires. The
        /// picked file is placed under the document's directory, edited, linked to the case and
        /// logged. When the user picked targets or involved entities, the file is also related to
        /// them. The tree node and its counter are then updated.
        /// </summary>
        private void BtnAdicionar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Walks up Button, StackPanel, Grid and UCTreeViewItemDocumentacao to the
                // document's TreeViewItem, whose children are its files.
                TreeViewItem tvi = (((((sender as Button).Parent as StackPanel).Parent as Grid).Parent as UCTreeViewItemDocumentacao).Parent as TreeViewItem);
                DocumentoWorkFlow documentoPermitido = (sender as Button).Tag as DocumentoWorkFlow;

                // The task comes from the task tree's selection, which is what filled this
                // document list.
                TarefaCaso tarefaCaso = ((this.tvTarefasDoCaso.SelectedItem as TreeViewItem).Tag as TarefaCaso);

                if (tarefaCaso.Status != StatusTarefa.EmDia && tarefaCaso.Status != StatusTarefa.Vencendo && tarefaCaso.Status != StatusTarefa.Atrasada)
                {
                    CbMessageBox.Show(Lang.Message("A_tarefa_deve_ser_iniciada_para_adicionar_documentos"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                if (tarefaCaso.Status == StatusTarefa.Finalizada || tarefaCaso.Status == StatusTarefa.FinalizadaComAtraso)
                {
                    CbMessageBox.Show(Lang.Message("A_tarefa_ja_foi_finalizada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }
                // The linked count is the number of child nodes. Example: a document that requires
                // 2 and already has 2 files refuses a third.
                if (tvi.Items.Count == documentoPermitido.Quantidade)
                {
                    CbMessageBox.Show(Lang.Message("A_quantidade_de_documentos_requerida_ja_foi_adicionada"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Informacao);
                    return;
                }

                // The document type gives the extension used in the filter. Example: a document
                // named Laudo of type .pdf gives Laudo (*.pdf)|*.pdf.
                var extensaoDocumento = _solrezo.Caseboard.BLL.WorkFlowBO.GetTipoDeDocumento(documentoPermitido.IdTipoDocumento, App.ConfiguracaoCaseboard.Conexao);

                Microsoft.Win32.OpenFileDialog openFileDialog = new()
                {
                    Title = Lang.Label("Escolher_arquivo"),
                    Filter = documentoPermitido.Nome + " (*" + extensaoDocumento + ")|*" + extensaoDocumento,
                    AddExtension = true
                };

                if (openFileDialog.ShowDialog() == true)
                {
                    SelecionarAlvoEnvolvido selectAlvoEnvolvido = null;

                    // The picker is shown only when targets or involved entities exist; otherwise
                    // no relation is recorded.
                    if (this.ucAlvos.PossuiEntidades() || this.ucEnvolvidos.PossuiEntidades())
                    {
                        selectAlvoEnvolvido = new SelecionarAlvoEnvolvido(this.EntidadeCaso.IdBanco);
                        selectAlvoEnvolvido.ShowDialog();
                    }

                    FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
                    // The destination is the document's directory plus the picked file's name.
                    // Example: Origem\laudo.pdf placed into Casos\Caso10\Laudos becomes
                    // Casos\Caso10\Laudos\laudo.pdf.
                    string nomeArquivo = Path.Combine(documentoPermitido.Diretorio, openFileDialog.FileName.Split('\\').Last());

                    ArquivoTarefa arquivo = new ArquivoTarefa()
                    {
                        IdCaso = this.EntidadeCaso.IdBanco,
                        IdTarefa = documentoPermitido.IdTarefa,
                        IdDocumento = documentoPermitido.IdBanco,
                        NomeArquivo = nomeArquivo
                    };

                    var arquivoEditar = new ArquivoEditar(new List<ArquivoTarefa>() { arquivo }, this.EntidadeCaso.IdBanco);

                    if (arquivoEditar.ShowDialog() != true) { return; };
                    // The directory is created only after the edit dialog confirms.
                    if (!Directory.Exists(documentoPermitido.Diretorio))
                    {
                        Directory.CreateDirectory(documentoPermitido.Diretorio);
                    }

                    // Receives both the destination name and the picked source path, and returns
                    // the file id used for the entity relation below.
                    int idArquivo = ArquivoCasoHelper.VincularArquivoComCaso(arquivo, arquivo.NomeArquivo, openFileDialog.FileName, this.EntidadeCaso);

                    var nomeTarefa = tarefaCaso.Nome;

                    GestorHelper.GerarRegistroLogDaTarefa(Lang.Message("Documento_P0_anexado_a_tarefa_P1", arquivo.NomeArquivo.Split("\\").Last(), nomeTarefa), this.EntidadeCaso.IdBanco, documentoPermitido.IdTarefa);

                    if (selectAlvoEnvolvido is not null)
                    {
                        ArquivoCasoHelper.InserirRelacaoArquivoComEntidadeDoCaso(selectAlvoEnvolvido, arquivo.NomeArquivo.Split("\\").Last(), idArquivo, this.EntidadeCaso.IdBanco, tarefaCaso.IdTarefa);
                    }

                    // The new node gets the same handlers as the nodes built by
                    // ResgatarArquivosDaTarefa, so it can be removed or opened right away.
                    TreeViewItem item = new TreeViewItem()
                    {
                        Header = new UCTreeViewItemArquivo(arquivo),
                        Tag = arquivo
                    };

                    ((UCTreeViewItemArquivo)item.Header).btnRemover.Click += BtnRemover_Click;
                    item.MouseDoubleClick += TviArquivo_MouseDoubleClick;

                    tvi.Items.Add(item);
                    ((UCTreeViewItemDocumentacao)tvi.Header).tbNome.Text = documentoPermitido.Nome + " (" + tvi.Items.Count.ToString() + "/" + documentoPermitido.Quantidade.ToString() + ")";
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Opens the case editor with the current diagram and the folder list. When the editor
        /// reports Continuar, the edited flow replaces Fluxo, and both the diagram and the task
        /// tree are rebuilt from it.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var pastas = CriarEstruturaDePastas();
                CasosEditar casosEditar = new CasosEditar(this.EntidadeCaso, this.dgFluxograma, pastas);
                casosEditar.ShowDialog();
                if (casosEditar.Continuar)
                {
                    this.Fluxo = casosEditar.FluxoCaso;
                    this.CarregarFluxogramaDoCaso(this.Fluxo, this.dgFluxograma);

                    this.CarregarTreeViewDeTarefasDoCaso();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Edits one sub-flow of the case and refuses finished ones. After the editor confirms, the
        /// main flow is redrawn from Fluxo, which also rebuilds the sub-flow cards from the
        /// database, and the task tree is reloaded.
        /// </summary>
        private void EditarSubfluxo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TarefaCaso tarefa = (sender as Button).Tag as TarefaCaso;
                if (tarefa.Status == StatusTarefa.Finalizada || tarefa.Status == StatusTarefa.FinalizadaComAtraso)
                {
                    CbMessageBox.Show(Lang.Message("Nao_e_possivel_editar_um_subfluxo_ja_finalizado"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return;
                }

                byte[] fluxo = _solrezo.Caseboard.BLL.WorkFlowBO.GetSubfluxoDoCaso(this.EntidadeCaso.IdBanco, tarefa.IdTarefa, App.ConfiguracaoCaseboard.Conexao);
                CasosEditar casosEditar = new CasosEditar(this.EntidadeCaso, fluxo, this.CriarEstruturaDePastas(), tarefa);
                casosEditar.ShowDialog();
                if (casosEditar.Continuar)
                {
                    this.CarregarFluxogramaDoCaso(this.Fluxo, this.dgFluxograma);
                    this.CarregarTreeViewDeTarefasDoCaso();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region Eventos Aba Notificações
        /// <summary>
        /// Adds a note. The dialog supplies it, WorkFlowBO stores it, and a paragraph is appended
        /// under the logged user's name, so the list updates without reloading every note.
        /// </summary>
        private void btnAdicionarAnotacao_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var janela = new AdicionarAnotacao(this.EntidadeCaso.IdBanco, null);
                if (janela.ShowDialog() != true) { return; };

                _solrezo.Caseboard.BLL.WorkFlowBO.InserirAnotacaoDoCaso(janela.AnotacaoCaso, App.ConfiguracaoCaseboard.Conexao);

                var campo = App.UsuarioLogado.NomeCompleto + " (" + janela.AnotacaoCaso.DataCriacao.ToString("G", System.Globalization.CultureInfo.CurrentCulture) + ")";

                RichTextBoxHelper.InserirParagrafo(this.rtbAnotacoes, campo, janela.AnotacaoCaso.Anotacao, 7);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Exports the selected history rows to xlsx, txt or csv. It builds a table with one text
        /// column per grid column header and adds the rows with the newest id first. The chosen
        /// extension picks the writer, and any other extension writes nothing. An existing file at
        /// the chosen path is deleted first.
        /// </summary>
        private void btnExportarHistorico_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // At least one selected row is required.
                if (this.dtHistoricoCaso.SelectedItems.Count == 0)
                {
                    CbMessageBox.Show(Lang.Message("Selecione_pelo_menos_1_registro_Log_para_exportar"));
                    return;
                }

                DataTable dtExportar = new DataTable();
                foreach (GridColumn coluna in this.dtHistoricoCaso.Columns)
                {
                    dtExportar.Columns.Add(new DataColumn(coluna.HeaderText.ToString(), typeof(string)));
                }

                // The four values are placed by position into the columns built from the grid
                // headers.
                foreach(LogCaso item in this.dtHistoricoCaso.SelectedItems.OfType<LogCaso>().OrderByDescending(x => x.IdBanco))
                {
                    dtExportar.Rows.Add(item.IdBanco, item.Data.ToString(), item.NomeUsuario , item.Descricao.ToString());
                }

                Microsoft.Win32.SaveFileDialog openFileDialog = new()
                {
                    Title = Lang.Label("Exportar"),
                    Filter = Lang.Label("Arquivo_do_MS_Excel") + " (*.xlsx)|*.xlsx|" + Lang.Label("Arquivo_de_Texto") + " (*.txt)|*.txt|" + Lang.Label("Arquivo_CSV") +  " (*.csv)|*.csv",
                    AddExtension = true
                };
                if (openFileDialog.ShowDialog() != true) { return; };
                FileInfo fileInfo = new FileInfo(openFileDialog.FileName);

                if (File.Exists(openFileDialog.FileName))
                {
                    File.Delete(openFileDialog.FileName);
                }

                if (fileInfo.Extension == ".xlsx")
                {
                    ExportarXLS(fileInfo, dtExportar);

                }
                else if (fileInfo.Extension == ".txt")
                {
                    ExportarTXT(fileInfo, dtExportar);
                }
                else if (fileInfo.Extension == ".csv")
                {
                    ExportarCSV(fileInfo, dtExportar);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion
        #region Eventos Aba Dados do Caso
        #region MetodosParaEdicaoDosCamposDoCaso
        /// <summary>
        /// Returns the data tab to its read-only view. It removes the edit fields, shows the
        /// details again and re-enables the edit button.
        /// </summary>
        private void LimparCamposEdicaoDoCaso()
        {
            this.stkCamposCaso.Children.Clear();
            this.tchDetalhesCaso.Visibility = Visibility.Visible;
            this.scrCamposCaso.Visibility = Visibility.Collapsed;
            this.splitterCampos.Visibility = Visibility.Collapsed;
            this.grdEdicaoCaso.Visibility = Visibility.Collapsed;
            this.stkBotoesEditarCaso.Visibility = Visibility.Collapsed;
            this.btnEditarCaso.IsEnabled = true;
        }
        #endregion
        /// <summary>
        /// Switches the data tab to edit mode. Fields are built for the case entity and filled, and
        /// the workflow model list is loaded with the case's base model selected. GestorHelper then
        /// disables the fields that may not change.
        /// </summary>
        private void btnEditarCaso_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.tchDetalhesCaso.Visibility = Visibility.Collapsed;
                this.scrCamposCaso.Visibility = Visibility.Visible;
                this.splitterCampos.Visibility = Visibility.Visible;
                this.grdEdicaoCaso.Visibility = Visibility.Visible;
                this.stkBotoesEditarCaso.Visibility = Visibility.Visible;
                this.btnEditarCaso.IsEnabled = false;

                this.imgIconeCaso.Source = IconeHelper.GetIcone(this.EntidadeCaso.Icone);

                AtributoUIHelper.PreencherTelaComCamposDaEntidadeLigacao(this.EntidadeCaso, this.stkCamposCaso);
                AtributoUIHelper.PreencherCamposDeEntidadeLigacaoNaUI(this.EntidadeCaso, this.stkCamposCaso);

                GestorHelper.CarregarListaDeModelosWorkFlow(this.EntidadeCaso.EntidadeModelo, this.stkCamposCaso, GestorHelper.GetModeloBaseDoCaso(this.EntidadeCaso.IdBanco, this.EntidadeCaso.EntidadeModelo).IdBanco);
                GestorHelper.DesabilitarCamposEdicaoDoCaso(this.EntidadeCaso, this.stkCamposCaso);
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
                this.LimparCamposEdicaoDoCaso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Saves the edited case. It first checks that the user may change this case, then copies
        /// the fields into the entity, and a false result stops without saving. The selected
        /// workflow model id is written into the entity, and the change is saved for the Workflow
        /// tool with the machine IP. The view then returns to read-only, with the details and the
        /// flow reloaded.
        /// </summary>
        private void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var resultado = Caseboard.BLL.EntidadeBO.ValidarSegmentacaoAlteracao(new List<Entidade>() { this.EntidadeCaso }, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                if (!resultado)
                {
                    CbMessageBox.Show(Lang.Message("Voce_nao_possui_permissao_para_alterar_este_caso"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                    return;
                }

                if (!AtributoUIHelper.InserirAtributosNoObjeto(this.EntidadeCaso, this.stkCamposCaso, true))
                {
                    return;
                }
                this.PreencherEntidadeComIDModeloSelecionado();
                _solrezo.Caseboard.BLL.EntidadeBO.Alterar(this.EntidadeCaso, App.UsuarioLogado, Ferramenta.Workflow, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);

                this.LimparCamposEdicaoDoCaso();
                this.CarregarDadosDoCaso();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        /// <summary>
        /// Writes the workflow model chosen in the edit form into the case's JSON attributes. The
        /// combo box is found by the model attribute's name, and the Tag of its selected item is
        /// the model id. Example: a Tag of 7 stores 7. Nothing is written when no item is selected,
        /// and no hash is generated.
        /// </summary>
        private void PreencherEntidadeComIDModeloSelecionado()
        {
            var entidadePadraoGC = this.ItemPadrao.Entidades.FirstOrDefault(x => x.NomeNaInterface == "Caso");
            var atr = entidadePadraoGC.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == "Modelo");
            var atributoModelo = ModeloHelper.GetAtributoModelo(this.EntidadeCaso.EntidadeModelo, atr.NomeNoCaseboard);
            var comboBox = ObjetoVisualHelper.FindChild(this.stkCamposCaso, atributoModelo.Nome, typeof(ComboBox)) as ComboBox;

            if (comboBox.SelectedItem is not null)
            {
                var jAtributos = this.EntidadeCaso.GetJAtributos();
                var idModelo = Convert.ToInt32((comboBox.SelectedItem as ComboBoxItem).Tag);

                var atributoHelperSetParametros = new AtributoHelperSetParametros()
                {
                    AtributosDiscriminadores = this.EntidadeCaso.EntidadeModelo.AtributosDiscriminadores,
                    GerarHash = false,
                    AtributoModelo = atributoModelo,
                    ValorAtributo = idModelo.ToString(),
                };

                AtributoHelper.SetValorAtributo(jAtributos, atributoHelperSetParametros);
                // The updated attributes are set back on the entity, so the save that follows
                // includes the model id.
                this.EntidadeCaso.SetJAtributos(jAtributos, true);
            }
        }
        #endregion
    }
}
