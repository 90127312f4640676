/*
 * Edits a workflow model made of two parts: a Syncfusion diagram of BPMN nodes, connectors and
 * swimlanes, and a ModeloWorkFlow that holds folders, fields and the diagram's saved bytes. The
 * constructors first bind the ribbon commands and the diagram events. They then either prepare an
 * empty diagram behind the splash screen or open a stored ArquivoCaseboard through Abrir. Saving,
 * exporting and importing share one path: dgFluxograma.Save fills ModeloWorkFlow.Diagrama,
 * Serializador turns the model into JSON, and Crypto4sec.Cifrar turns that into text; opening
 * reverses these steps, and PrepararDiagramaDoProcesso reloads the diagram when AbrirArquivo is
 * set. Diagram events keep the Salvo flag current, push dragged nodes back when they move too far
 * from the first swimlane, and open editors that fill each node's Key with a task, sub-flow or
 * gateway whose id comes from the shared IdTarefa counter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.SEC;
using _solrezo.Languages;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using Syncfusion.UI.Xaml.Diagram.Stencil;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise;

public partial class Workflow : ChromelessWindow
{
	/// <summary>
	/// Teams offered to the lane editor; replaced by whatever list the AdministrarAtores dialog
	/// returns.
	/// </summary>
	private List<EquipeWorkFlow> ListaDeEquipesDisponiveis;

	/// <summary>
	/// Document types handed to the task editor; replaced by the list the TiposDeDocumento dialog
	/// returns.
	/// </summary>
	private List<TipoDeDocumento> TiposDeDocumento;

	/// <summary>
	/// PrepararDiagramaDoProcesso replaces these four backing collections with new instances and
	/// assigns them to dgFluxograma, so queries over _nodes and _connectors always see the current
	/// diagram.
	/// </summary>
	private NodeCollection _nodes;

	private ConnectorCollection _connectors;

	private SwimlaneCollection _swimlanes;

	private GroupCollection _groups;

	/// <summary>
	/// Set by Workflow_DragEnter when a node from outside the diagram is dragged in, and cleared by
	/// Workflow_ItemDropEvent; while it is true, Workflow_ItemSelectedEvent shows no details.
	/// </summary>
	private bool adicionandoItem;

	/// <summary>
	/// Last id given to a new task, sub-flow or gateway; each new item pre-increments it. After a
	/// load it holds the largest TarefaWorkFlow id, so loaded ids 3 and 7 make the next new item 8.
	/// </summary>
	private int IdTarefa;

	/// <summary>
	/// Set by Abrir and ImportarModelo so that PrepararDiagramaDoProcesso loads
	/// ModeloWorkFlow.Diagrama; cleared after that load, and also cleared by the next selection
	/// event, which it skips.
	/// </summary>
	private bool AbrirArquivo;

	private bool Executed;

	/// <summary>
	/// True after a save completes and set to false by every edit handler; btnAbrir_Executed asks
	/// about saving only while it is false.
	/// </summary>
	public bool Salvo;

	/// <summary>
	/// Each command is bound to its handler in CarregarEventosRoteados and attached to a ribbon
	/// button in PreencherAbasERibbons.
	/// </summary>
	private RoutedCommand btnNovoModelo = new RoutedCommand();

	private RoutedCommand btnAbrirModelo = new RoutedCommand();

	private RoutedCommand btnSalvarModelo = new RoutedCommand();

	private RoutedCommand btnSalvarComoModelo = new RoutedCommand();

	private RoutedCommand btnAdministrarEquipes = new RoutedCommand();

	private RoutedCommand btnTiposDeDocumento = new RoutedCommand();

	private RoutedCommand btnExportarModelo = new RoutedCommand();

	private RoutedCommand btnImportarModelo = new RoutedCommand();

	private RoutedCommand btnEstruturaDePastas = new RoutedCommand();

	private RoutedCommand btnDefinirCampos = new RoutedCommand();

	private RoutedCommand btnDetalhesModelo = new RoutedCommand();

	/// <summary>
	/// Tabs built when the window loads and handed to UCRibbonAreaAbas.
	/// </summary>
	private List<Aba> abas = new List<Aba>();

	/// <summary>
	/// Shows the file name, the model name or the translated "Workflow" label, depending on how the
	/// model was reached.
	/// </summary>
	public string TituloJanela
	{
		get
		{
			return base.Title;
		}
		set
		{
			base.Title = value;
		}
	}

	/// <summary>
	/// Resource key looked up in Application.Current.Resources when the ribbon is built, as is Topo
	/// below.
	/// </summary>
	public string IconeJanela { get; set; }

	public string Topo { get; set; }

	/// <summary>
	/// Colours the window background, the status bar and the ribbon.
	/// </summary>
	public Brush CorJanela { get; set; }

	/// <summary>
	/// Recomputed from CorJanela by ImagemHelper.EscurecerCor on every read, so it follows any
	/// later change to CorJanela.
	/// </summary>
	public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);

	/// <summary>
	/// Stored file record of the model. While null, Salvar asks for a name and inserts a new
	/// record; once set, Salvar updates that record in place.
	/// </summary>
	private ArquivoCaseboard ArquivoCaseboardModeloWorkFlow { get; set; }

	/// <summary>
	/// Model being edited. It is null until a model is created, opened or imported, and most
	/// commands refuse to act while it is null.
	/// </summary>
	private ModeloWorkFlow ModeloWorkFlow { get; set; }

	/// <summary>
	/// Setting this, or any of the other three collection properties, changes only the field;
	/// dgFluxograma keeps the collection assigned in PrepararDiagramaDoProcesso.
	/// </summary>
	public NodeCollection Nodes
	{
		get
		{
			return _nodes;
		}
		set
		{
			_nodes = value;
		}
	}

	private List<TarefaWorkFlow> TarefasWorkFlow { get; set; }

	public ConnectorCollection Connectors
	{
		get
		{
			return _connectors;
		}
		set
		{
			_connectors = value;
		}
	}

	public SwimlaneCollection Swimlanes
	{
		get
		{
			return _swimlanes;
		}
		set
		{
			_swimlanes = value;
		}
	}

	public GroupCollection Groups
	{
		get
		{
			return _groups;
		}
		set
		{
			_groups = value;
		}
	}

	/// <summary>
	/// Last item reported by Workflow_ItemAdded; Workflow_ItemDropEvent reads it to find the node
	/// that was just dropped.
	/// </summary>
	private object itemAdicionado { get; set; }

	/// <summary>
	/// Starts without a model. The diagram is prepared with abertura true, so the splash screen
	/// stays visible until a model is created or imported.
	/// </summary>
	public Workflow(List<EquipeWorkFlow> listaDeAtores, List<TipoDeDocumento> tiposDeDocumento)
	{
		InitializeComponent();
		// Commands and diagram handlers are attached before the diagram is prepared, so they are
		// in place for the first content.
		CarregarEventosRoteados();
		CarregarEventosDiagramaDeFluxo();
		TituloJanela = Lang.Label("Workflow");
		IconeJanela = "WorkFlow";
		Topo = "Topo_WorkFlow";
		CorJanela = Application.Current.Resources["CorWorkflow"] as SolidColorBrush;
		base.Background = CorJanela;
		sbStatusBar.Background = CorJanela;
		ModeloWorkFlow = null;
		ListaDeEquipesDisponiveis = listaDeAtores;
		TiposDeDocumento = tiposDeDocumento;
		PrepararDiagramaDoProcesso(true);
	}

	/// <summary>
	/// Opens an existing file. Abrir reads NomeArquivo and the binary without a null check, so
	/// arquivoCaseboard must be set, and any parsing error reaches the code that creates the
	/// window.
	/// </summary>
	public Workflow(ArquivoCaseboard arquivoCaseboard, List<EquipeWorkFlow> listaDeAtores, List<TipoDeDocumento> tiposDeDocumento)
	{
		InitializeComponent();
		CarregarEventosRoteados();
		CarregarEventosDiagramaDeFluxo();
		TituloJanela = arquivoCaseboard.NomeArquivo;
		IconeJanela = "WorkFlow";
		Topo = "Topo_WorkFlow";
		CorJanela = Application.Current.Resources["CorWorkflow"] as SolidColorBrush;
		base.Background = CorJanela;
		sbStatusBar.Background = CorJanela;
		ListaDeEquipesDisponiveis = listaDeAtores;
		TiposDeDocumento = tiposDeDocumento;
		// Abrir calls PrepararDiagramaDoProcesso without abertura, which hides the splash screen
		// and shows the loaded diagram.
		Abrir(arquivoCaseboard);
	}

	/// <summary>
	/// Gives each RoutedCommand one CommandBinding on the window; for example,
	/// btnAdministrarEquipes routes to btnAdministrarAtores_Executed.
	/// </summary>
	private void CarregarEventosRoteados()
	{
		base.CommandBindings.Add(new CommandBinding(btnNovoModelo, btnNovoModelo_Executed));
		base.CommandBindings.Add(new CommandBinding(btnSalvarModelo, btnSalvar_Executed));
		base.CommandBindings.Add(new CommandBinding(btnSalvarComoModelo, btnSalvarComoModelo_Executed));
		base.CommandBindings.Add(new CommandBinding(btnAbrirModelo, btnAbrir_Executed));
		base.CommandBindings.Add(new CommandBinding(btnAdministrarEquipes, btnAdministrarAtores_Executed));
		base.CommandBindings.Add(new CommandBinding(btnTiposDeDocumento, btnTiposDeDocumento_Executed));
		base.CommandBindings.Add(new CommandBinding(btnExportarModelo, btnExportarModelo_Executed));
		base.CommandBindings.Add(new CommandBinding(btnImportarModelo, btnImportarModelo_Executed));
		base.CommandBindings.Add(new CommandBinding(btnEstruturaDePastas, btnEstruturaDePastas_Executed));
		base.CommandBindings.Add(new CommandBinding(btnDefinirCampos, btnDefinirCampos_Executed));
		base.CommandBindings.Add(new CommandBinding(btnDetalhesModelo, btnDetalhesModelo_Executed));
	}

	/// <summary>
	/// Builds one tab with three button groups, file, model and settings, split by separators. Each
	/// button takes an icon resource key, a group label, a button label and its command; only
	/// Exportar and Importar pass true as the fifth argument.
	/// </summary>
	private void PreencherAbasERibbons()
	{
		Aba aba = new Aba(Lang.Label("Pagina_Inicial"), true, true);
		BotaoRibbonHelper.CriarBotao(aba, "Novo2", Lang.Label("Arquivo"), Lang.Label("Novo"), btnNovoModelo, false, 0.0, null);
		BotaoRibbonHelper.CriarBotao(aba, "Abrir_WorkFlow", Lang.Label("Arquivo"), Lang.Label("Abrir"), btnAbrirModelo, false, 0.0, null);
		BotaoRibbonHelper.CriarBotao(aba, "Salvar_WorkFlow", Lang.Label("Arquivo"), Lang.Label("Salvar"), btnSalvarModelo, false, 0.0, null);
		BotaoRibbonHelper.CriarBotao(aba, "Salvar_Como_WorkFlow", Lang.Label("Arquivo"), Lang.Label("Salvar_como"), btnSalvarComoModelo, false, 0.0, null);
		BotaoRibbonHelper.CriarBotao(aba, "Exportar_Conexao", Lang.Label("Arquivo"), Lang.Label("Exportar"), btnExportarModelo, true, 0.0, null);
		BotaoRibbonHelper.CriarBotao(aba, "Importar_Conexao", Lang.Label("Arquivo"), Lang.Label("Importar"), btnImportarModelo, true, 0.0, null);
		BotaoRibbonHelper.CriarSeparador(aba);
		BotaoRibbonHelper.CriarBotao(aba, "Pasta", Lang.Label("Modelo"), Lang.Label("Estrutura_de_Pastas_ML"), btnEstruturaDePastas);
		BotaoRibbonHelper.CriarBotao(aba, "AtributoEspecifico", Lang.Label("Modelo"), Lang.Label("Configurar_Atributos_ML"), btnDefinirCampos);
		BotaoRibbonHelper.CriarBotao(aba, "Gerenciar_Modelos_WorkFlow", Lang.Label("Modelo"), Lang.Label("Detalhes"), btnDetalhesModelo);
		BotaoRibbonHelper.CriarSeparador(aba);
		BotaoRibbonHelper.CriarBotao(aba, "Gerenciar_Equipes_WorkFlow", Lang.Label("Configuracoes"), Lang.Label("Administrar_Equipes_ML"), btnAdministrarEquipes);
		BotaoRibbonHelper.CriarBotao(aba, "Editar", Lang.Label("Configuracoes"), Lang.Label("Tipos_de_Documento_ML"), btnTiposDeDocumento);
		abas.Add(aba);
	}

	/// <summary>
	/// Subscribes every diagram handler on dgFluxograma.Info viewed as IGraphInfo; the handlers
	/// below keep Salvo, the selection box and the node definitions in step with the diagram.
	/// </summary>
	private void CarregarEventosDiagramaDeFluxo()
	{
		(dgFluxograma.Info as IGraphInfo).ConnectorEditing += Workflow_ConnectorEditing;
		(dgFluxograma.Info as IGraphInfo).DragEnter += Workflow_DragEnter;
		(dgFluxograma.Info as IGraphInfo).NodeChangedEvent += Workflow_NodeChangedEvent;
		(dgFluxograma.Info as IGraphInfo).ItemAdded += Workflow_ItemAdded;
		(dgFluxograma.Info as IGraphInfo).ItemDropEvent += Workflow_ItemDropEvent;
		(dgFluxograma.Info as IGraphInfo).ItemSelectedEvent += Workflow_ItemSelectedEvent;
		(dgFluxograma.Info as IGraphInfo).ItemUnSelectedEvent += Workflow_ItemUnSelectedEvent;
		(dgFluxograma.Info as IGraphInfo).ItemDoubleTappedEvent += Workflow_ItemDoubleTappedEvent;
		(dgFluxograma.Info as IGraphInfo).MenuOpening += Workflow_MenuOpening;
	}

	/// <summary>
	/// Resets the diagram to new, empty collections at zoom factor 1.0. It loads the model's saved
	/// diagram when AbrirArquivo is set, styles everything, and shows the editor unless abertura is
	/// true.
	/// </summary>
	private void PrepararDiagramaDoProcesso(bool abertura = false)
	{
		// New collections on every call drop the previous model's nodes, connectors, lanes and
		// groups.
		_nodes = new NodeCollection();
		_connectors = new ConnectorCollection();
		_swimlanes = new SwimlaneCollection();
		_groups = new GroupCollection();
		dgFluxograma.Nodes = _nodes;
		dgFluxograma.Connectors = _connectors;
		dgFluxograma.Swimlanes = _swimlanes;
		dgFluxograma.Groups = _groups;
		(dgFluxograma.Info as IGraphInfo).Commands.Zoom.Execute(new ZoomPositionParameter
		{
			ZoomCommand = ZoomCommand.ZoomToFactor,
			ZoomTo = 1.0
		});
		_swimlanes.CollectionChanged += _swimlanes_CollectionChanged;
		// The Key objects of nodes and lanes have these types; dgFluxograma.Save and Load use the
		// list to write and rebuild them.
		dgFluxograma.KnownTypes = GetTypes;
		// True only after Abrir or ImportarModelo; at that point ModeloWorkFlow.Diagrama must hold
		// bytes from an earlier dgFluxograma.Save.
		if (AbrirArquivo)
		{
			MemoryStream stream = new MemoryStream(ModeloWorkFlow.Diagrama);
			dgFluxograma.Load(stream);
			// Resumes id numbering after the largest loaded TarefaWorkFlow id, for example 5 when
			// tasks 2 and 5 exist. With no tasks, DefaultIfEmpty(0) gives 0 instead of Max
			// throwing. Gateway and sub-flow ids are not part of this maximum.
			IdTarefa = (dgFluxograma.Nodes as NodeCollection).Where((NodeViewModel x) => x.Key is TarefaWorkFlow).Select((NodeViewModel x) => (x.Key as TarefaWorkFlow).Id).DefaultIfEmpty(0).Max();
			// Cleared so that a later call starts with an empty diagram unless a file or import
			// sets the flag again.
			AbrirArquivo = false;
		}
		// Runs after the load so that loaded nodes get the same styleNodes style that
		// Workflow_ItemAdded gives to new ones.
		AplicarEstilos();
		// With abertura true, the splash screen stays up and the diagram and stencil stay hidden.
		if (!abertura)
		{
			AlterarVisualizacaoDaJanela();
		}
		// Local function assigned as the KnownTypes delegate above.
		List<Type> GetTypes()
		{
			return new List<Type>
			{
				typeof(EquipeWorkFlow),
				typeof(TarefaWorkFlow),
				typeof(GatewayWorkFlow),
				typeof(SubFluxoWorkFlow),
				typeof(BpmnNodeViewModel)
			};
		}
	}

	/// <summary>
	/// Replaces the splash grid with the diagram and its stencil of available items.
	/// </summary>
	private void AlterarVisualizacaoDaJanela()
	{
		grdSplash.Visibility = Visibility.Collapsed;
		dgFluxograma.Visibility = Visibility.Visible;
		stlItensDisponiveis.Visibility = Visibility.Visible;
	}

	/// <summary>
	/// Appends a paragraph reading "name: value", with the name in bold and line height 7, to the
	/// details box; callers clear the box before the first call.
	/// </summary>
	private void InserirParagrafo(string nomeAtributo, string valorAtributo)
	{
		Paragraph paragraph = new Paragraph();
		paragraph.LineHeight = 7.0;
		paragraph.Inlines.Add(new Bold(new Run(nomeAtributo + ": ")));
		paragraph.Inlines.Add(valorAtributo);
		rchDetalhesDosObjetos.Document.Blocks.Add(paragraph);
	}

	/// <summary>
	/// Same as above without a label; used for the list entries under a heading.
	/// </summary>
	private void InserirParagrafo(string documento)
	{
		Paragraph paragraph = new Paragraph();
		paragraph.LineHeight = 7.0;
		paragraph.Inlines.Add(documento);
		rchDetalhesDosObjetos.Document.Blocks.Add(paragraph);
	}

	/// <summary>
	/// Runs the checks in order and stops at the first failure with an error box: a folder
	/// structure exists, at least one end event, at least one start event, no loose connector ends,
	/// and every activity and gateway is linked both ways. ModeloWorkFlow must already be set.
	/// </summary>
	private bool ValidarEstruturaDeFluxo()
	{
		if (ModeloWorkFlow.PastasWorkFlow == null)
		{
			CbMessageBox.Show(Lang.Message("Uma_estrutura_de_pastas_para_o_modelo_ainda_nao_foi_definida_Defina_a_estrutura_de_pastas_para_continuar_ML"), Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			return false;
		}
		// Events are found by casting each node to BpmnNodeViewModel, so every node on the diagram
		// is expected to be of that type.
		if (_nodes.Where((NodeViewModel x) => (x as BpmnNodeViewModel).Type == BpmnShapeType.Event && (x as BpmnNodeViewModel).EventType == EventType.End).Count() == 0)
		{
			CbMessageBox.Show(Lang.Message("O_diagrama_do_modelo_deve_conter_pelo_menos_um_evento_final_Adicione_um_evento_final_ao_fluxo_para_continuar_ML"), Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			return false;
		}
		if (_nodes.Where((NodeViewModel x) => (x as BpmnNodeViewModel).Type == BpmnShapeType.Event && (x as BpmnNodeViewModel).EventType == EventType.Start).Count() == 0)
		{
			CbMessageBox.Show(Lang.Message("O_diagrama_do_modelo_deve_conter_pelo_menos_um_evento_inicial_Adicione_um_evento_inicial_ao_fluxo_para_continuar_ML"), Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			return false;
		}
		// A connector with a missing end fails the check when its target is missing, or when its
		// source is missing and its target is not a TextAnnotation. A loose line pointing at an
		// annotation passes; a line from a task to nothing fails.
		if (_connectors.Where((ConnectorViewModel x) => x.TargetNode == null || x.SourceNode == null).Count() != 0)
		{
			if (_connectors.Where((ConnectorViewModel x) => x.SourceNode == null).Select((ConnectorViewModel x) => x.TargetNode as BpmnNodeViewModel).Where((BpmnNodeViewModel x) => x.Type != BpmnShapeType.TextAnnotation).Count() != 0 || _connectors.Any((ConnectorViewModel x) => x.TargetNode == null))
			{
				CbMessageBox.Show(Lang.Message("Existem_partes_do_fluxo_que_estao_desconexas_Conecte_todas_as_tarefas_no_fluxo_para_continuar"), Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
				return false;
			}
		}
		// Only activities and gateways need at least one incoming and one outgoing neighbour; a
		// null neighbour list counts as none. Events and annotations are exempt, so a start event
		// with only outgoing flow passes.
		if (_nodes.Where((NodeViewModel x) => x is BpmnNodeViewModel { Type: BpmnShapeType.Activity or BpmnShapeType.Gateway }).Any((NodeViewModel x) => (x.Info as INodeInfo).InNeighbors == null || (x.Info as INodeInfo).OutNeighbors == null || (x.Info as INodeInfo).InNeighbors.Count() == 0 || (x.Info as INodeInfo).OutNeighbors.Count() == 0))
		{
			CbMessageBox.Show(Lang.Message("Existem_tarefas_que_nao_estao_ligadas_ao_fluxo_de_processo_Conecte_todas_as_tarefas_para_continuar"), Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Validates first. On the first save it asks for a name and inserts a new record; on later
	/// saves it updates the existing record. In both cases it then syncs the model's database id
	/// and its default parameters.
	/// </summary>
	private void Salvar()
	{
		if (ModeloWorkFlow == null)
		{
			CbMessageBox.Show(Lang.Message("Nenhum_modelo_de_fluxo_ativo"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
			return;
		}
		if (!ValidarEstruturaDeFluxo())
		{
			return;
		}
		// First save: the explorer dialog picks the name, folder, visibility and segmentation. If
		// it is cancelled or the name is empty, nothing is stored and the null check further down
		// ends the method.
		if (ArquivoCaseboardModeloWorkFlow == null)
		{
			ExploradorCaseboard exploradorCaseboard = new ExploradorCaseboard(Ferramenta.Workflow, ativarLixeira: true, mostrarArquivosBasicos: false)
			{
				TituloJanela = Lang.Label("Salvar"),
				Owner = this
			};
			// Pre-fills the dialog with the model's current name.
			exploradorCaseboard.NomeArquivo = ((ModeloWorkFlow == null) ? "" : ModeloWorkFlow.Nome);
			if (exploradorCaseboard.ShowDialog() == true && !string.IsNullOrEmpty(exploradorCaseboard.NomeArquivo))
			{
				ModeloWorkFlow.Nome = exploradorCaseboard.NomeArquivo;
				ArquivoCaseboardModeloWorkFlow = new ArquivoCaseboard();
				ArquivoCaseboardModeloWorkFlow.NomeArquivo = exploradorCaseboard.NomeArquivo;
				ArquivoCaseboardModeloWorkFlow.NomeUsuarioCriacao = App.UsuarioLogado.Login;
				ArquivoCaseboardModeloWorkFlow.IDUsuarioCriacao = App.UsuarioLogado.UsuarioID;
				ArquivoCaseboardModeloWorkFlow.DataCriacao = DateTime.Now;
				ArquivoCaseboardModeloWorkFlow.IDPasta = exploradorCaseboard.IDPastaSelecionada;
				ArquivoCaseboardModeloWorkFlow.Publico = exploradorCaseboard.Publico;
				ArquivoCaseboardModeloWorkFlow.Editavel = exploradorCaseboard.Editavel;
				ArquivoCaseboardModeloWorkFlow.PesquisaPublica = exploradorCaseboard.PesquisaPublica;
				ArquivoCaseboardModeloWorkFlow.SegementacoesArquivo = exploradorCaseboard.SegmentacoesArquivo;
				// ArquivoOriginal keeps the diagram control itself, while ArquivoBinario below
				// receives the serialized model.
				ArquivoCaseboardModeloWorkFlow.ArquivoOriginal = dgFluxograma;
				// The diagram is written into ModeloWorkFlow.Diagrama before serialization, so the
				// JSON carries the current drawing.
				MemoryStream memoryStream = new MemoryStream();
				dgFluxograma.Save(memoryStream);
				ModeloWorkFlow.Diagrama = null;
				ModeloWorkFlow.Diagrama = memoryStream.ToArray();
				string modeloJson = Serializador.SerializarWorkFlow(ModeloWorkFlow).ToString();
				// The JSON passes through Crypto4sec.Cifrar and the result is stored as UTF-8
				// bytes; Abrir undoes these two steps in reverse order.
				ArquivoCaseboardModeloWorkFlow.ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(modeloJson, "CHAVE_DE_CIFRAGEM"));
				// The database assigns the new record's ID, and the segmentation rows are inserted
				// afterwards against the analysis server connection using that record.
				ArquivoCaseboardModeloWorkFlow.ID = WorkFlowBO.InserirModeloWorkFlow(ArquivoCaseboardModeloWorkFlow, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
				ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoCaseboardModeloWorkFlow, Ferramenta.Workflow, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
				TituloJanela = ArquivoCaseboardModeloWorkFlow.NomeArquivo;
				Salvo = true;
			}
		}
		else
		{
			// Later saves only refresh the change audit fields and replace ArquivoBinario in place
			// through AlterarModeloWorkFlow, with no dialog.
			ArquivoCaseboardModeloWorkFlow.DataUltimaAlteracao = DateTime.Now;
			ArquivoCaseboardModeloWorkFlow.IDUsuarioAlteracao = App.UsuarioLogado.UsuarioID;
			ArquivoCaseboardModeloWorkFlow.NomeUsuarioAlteracao = App.UsuarioLogado.Login;
			MemoryStream memoryStream = new MemoryStream();
			dgFluxograma.Save(memoryStream);
			ModeloWorkFlow.Diagrama = null;
			ModeloWorkFlow.Diagrama = memoryStream.ToArray();
			string modeloJson = Serializador.SerializarWorkFlow(ModeloWorkFlow).ToString();
			ArquivoCaseboardModeloWorkFlow.ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(modeloJson, "CHAVE_DE_CIFRAGEM"));
			WorkFlowBO.AlterarModeloWorkFlow(ArquivoCaseboardModeloWorkFlow, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
			Salvo = true;
		}
		// Null here only when the first-save dialog was cancelled.
		if (ArquivoCaseboardModeloWorkFlow == null)
		{
			return;
		}
		// Keeps the model's IdBanco equal to the stored record's ID after either an insert or an
		// update.
		ModeloWorkFlow.IdBanco = ArquivoCaseboardModeloWorkFlow.ID;
		// Default naming parameters for cases are pushed only when the model's AplicarPadrao flag
		// is set.
		if (ModeloWorkFlow.AplicarPadrao)
		{
			GestorHelper.AtualizarParametrosPadraoDeNomesParaCaso(ModeloWorkFlow);
		}
		// Collects the Atributos of every task node (sub-flows and gateways excluded) and hands
		// them to TarefaHelper together with the model.
		TarefaHelper.AtualizarParametrosPadroesEmAtributos(ModeloWorkFlow, (from t in _nodes.OfType<BpmnNodeViewModel>().Where((BpmnNodeViewModel x) => x.Key is TarefaWorkFlow)
			select (t.Key as TarefaWorkFlow).Atributos).ToList());
	}

	/// <summary>
	/// Always inserts a new record after validation, with ativarLixeira false in the explorer. The
	/// new record replaces ArquivoCaseboardModeloWorkFlow, so later Salvar calls update the copy
	/// rather than the original.
	/// </summary>
	private void SalvarComo()
	{
		if (ModeloWorkFlow == null)
		{
			CbMessageBox.Show(Lang.Message("Nenhum_modelo_de_fluxo_ativo"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
			return;
		}
		if (!ValidarEstruturaDeFluxo())
		{
			return;
		}
		ExploradorCaseboard exploradorCaseboard = new ExploradorCaseboard(Ferramenta.Workflow, ativarLixeira: false, mostrarArquivosBasicos: false)
		{
			TituloJanela = Lang.Label("Salvar_como"),
			Owner = this
		};
		if (exploradorCaseboard.ShowDialog() == true && !string.IsNullOrEmpty(exploradorCaseboard.NomeArquivo))
		{
			ModeloWorkFlow.Nome = exploradorCaseboard.NomeArquivo;
			ArquivoCaseboardModeloWorkFlow = new ArquivoCaseboard();
			ArquivoCaseboardModeloWorkFlow.NomeArquivo = exploradorCaseboard.NomeArquivo;
			ArquivoCaseboardModeloWorkFlow.NomeUsuarioCriacao = App.UsuarioLogado.Login;
			ArquivoCaseboardModeloWorkFlow.IDUsuarioCriacao = App.UsuarioLogado.UsuarioID;
			ArquivoCaseboardModeloWorkFlow.DataCriacao = DateTime.Now;
			ArquivoCaseboardModeloWorkFlow.IDPasta = exploradorCaseboard.IDPastaSelecionada;
			ArquivoCaseboardModeloWorkFlow.Publico = exploradorCaseboard.Publico;
			ArquivoCaseboardModeloWorkFlow.Editavel = exploradorCaseboard.Editavel;
			ArquivoCaseboardModeloWorkFlow.PesquisaPublica = exploradorCaseboard.PesquisaPublica;
			ArquivoCaseboardModeloWorkFlow.SegementacoesArquivo = exploradorCaseboard.SegmentacoesArquivo;
			ArquivoCaseboardModeloWorkFlow.ArquivoOriginal = dgFluxograma;
			MemoryStream memoryStream = new MemoryStream();
			dgFluxograma.Save(memoryStream);
			ModeloWorkFlow.Diagrama = null;
			ModeloWorkFlow.Diagrama = memoryStream.ToArray();
			string modeloJson = Serializador.SerializarWorkFlow(ModeloWorkFlow).ToString();
			ArquivoCaseboardModeloWorkFlow.ArquivoBinario = Encoding.UTF8.GetBytes(Crypto4sec.Cifrar(modeloJson, "CHAVE_DE_CIFRAGEM"));
			ArquivoCaseboardModeloWorkFlow.ID = WorkFlowBO.InserirModeloWorkFlow(ArquivoCaseboardModeloWorkFlow, App.UsuarioLogado, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
			ArquivoBO.InserirSegmantacaoDoArquivo(ArquivoCaseboardModeloWorkFlow, Ferramenta.Workflow, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
			Salvo = true;
		}
	}

	/// <summary>
	/// Takes the model object from ArquivoOriginal, so it must hold a ModeloWorkFlow. It then fills
	/// that model from the stored binary and rebuilds the diagram from it.
	/// </summary>
	private void Abrir(ArquivoCaseboard arquivoCaseboard)
	{
		ModeloWorkFlow = arquivoCaseboard.ArquivoOriginal as ModeloWorkFlow;
		ArquivoCaseboardModeloWorkFlow = arquivoCaseboard;
		TituloJanela = ArquivoCaseboardModeloWorkFlow.NomeArquivo;
		// Must be set before PrepararDiagramaDoProcesso so that ModeloWorkFlow.Diagrama is loaded
		// into the diagram.
		AbrirArquivo = true;
		// Reverses Salvar: the bytes are read as UTF-8, passed to Crypto4sec.Decifrar and parsed
		// as JSON. A binary that does not decode to valid JSON throws here.
		JObject json = JObject.Parse(Crypto4sec.Decifrar(Encoding.UTF8.GetString(ArquivoCaseboardModeloWorkFlow.ArquivoBinario), "CHAVE_DE_CIFRAGEM"));
		Serializador.DesserializarWorkFlow(ModeloWorkFlow, json);
		PrepararDiagramaDoProcesso();
	}

	/// <summary>
	/// Clears the box, then lists an activity's task details or a gateway's details; any other
	/// shape leaves the box empty.
	/// </summary>
	private void MostrarDetalhesTarefa(BpmnNodeViewModel itemSelecionado)
	{
		RichTextBoxHelper.LimparTexto(rchDetalhesDosObjetos);
		switch (itemSelecionado.Type)
		{
		case BpmnShapeType.Activity:
		{
			if (!(itemSelecionado.Key is TarefaWorkFlow tarefaWorkFlow))
			{
				break;
			}
			InserirParagrafo(Lang.Label("Nome"), tarefaWorkFlow.Nome);
			InserirParagrafo(Lang.Label("Descricao"), tarefaWorkFlow.Descricao);
			string nomePazoTarefa = string.Empty;
			string nomePrazoNotificao = string.Empty;
			// Picks the unit label from TipoPeriodo, singular only when the value equals 1:
			// PrazoTarefa 1 with Dias reads "1 Dia", and 3 reads "3 Dias". Any other period value
			// leaves the unit empty.
			switch (tarefaWorkFlow.TipoPeriodo)
			{
			case TipoPeriodo.Horas:
				nomePazoTarefa = ((tarefaWorkFlow.PrazoTarefa == 1) ? Lang.Label("Hora") : Lang.Label("Horas"));
				break;
			case TipoPeriodo.Dias:
				nomePazoTarefa = ((tarefaWorkFlow.PrazoTarefa == 1) ? Lang.Label("Dia") : Lang.Label("Dias"));
				break;
			case TipoPeriodo.Semanas:
				nomePazoTarefa = ((tarefaWorkFlow.PrazoTarefa == 1) ? Lang.Label("Semana") : Lang.Label("Semanas"));
				break;
			case TipoPeriodo.Meses:
				nomePazoTarefa = ((tarefaWorkFlow.PrazoTarefa == 1) ? Lang.Label("Mes") : Lang.Label("Meses"));
				break;
			}
			switch (tarefaWorkFlow.PeriodoNotificacao)
			{
			case TipoPeriodo.Horas:
				nomePrazoNotificao = ((tarefaWorkFlow.PrazoNotificacao == 1) ? Lang.Label("Hora") : Lang.Label("Horas"));
				break;
			case TipoPeriodo.Dias:
				nomePrazoNotificao = ((tarefaWorkFlow.PrazoNotificacao == 1) ? Lang.Label("Dia") : Lang.Label("Dias"));
				break;
			case TipoPeriodo.Semanas:
				nomePrazoNotificao = ((tarefaWorkFlow.PrazoNotificacao == 1) ? Lang.Label("Semana") : Lang.Label("Semanas"));
				break;
			case TipoPeriodo.Meses:
				nomePrazoNotificao = ((tarefaWorkFlow.PrazoNotificacao == 1) ? Lang.Label("Mes") : Lang.Label("Meses"));
				break;
			}
			InserirParagrafo(Lang.Label("Prazo_de_Execucao"), tarefaWorkFlow.PrazoTarefa + " " + nomePazoTarefa);
			InserirParagrafo(Lang.Label("Prazo_de_Notificacao"), tarefaWorkFlow.PrazoNotificacao + " " + nomePrazoNotificao);
			// The heading and the "Nome (Quantidade)" lines appear only when at least one produced
			// document exists.
			if (tarefaWorkFlow.DocumentosProduzidos != null && tarefaWorkFlow.DocumentosProduzidos.Count != 0)
			{
				InserirParagrafo(Lang.Label("Documentacao_a_ser_produzida"), "");
				foreach (DocumentoWorkFlow documentosProduzido in tarefaWorkFlow.DocumentosProduzidos)
				{
					InserirParagrafo($"{documentosProduzido.Nome} ({documentosProduzido.Quantidade})");
				}
			}
			break;
		}
		case BpmnShapeType.Gateway:
		{
			// Expects the gateway's Key to be a GatewayWorkFlow whose Responsavel is set.
			GatewayWorkFlow gatewayWorkFlow = itemSelecionado.Key as GatewayWorkFlow;
			InserirParagrafo(Lang.Label("Nome"), gatewayWorkFlow.Nome);
			InserirParagrafo(Lang.Label("Descricao"), gatewayWorkFlow.Descricao);
			InserirParagrafo(Lang.Label("Tipo"), gatewayWorkFlow.Tipo.ToString());
			InserirParagrafo(Lang.Label("Responsavel"), gatewayWorkFlow.Responsavel.Nome);
			break;
		}
		}
	}

	/// <summary>
	/// Appends through RichTextBoxHelper without clearing the box first;
	/// Workflow_ItemUnSelectedEvent empties it between selections. The description line is left out
	/// when it is empty.
	/// </summary>
	private void MostrarDetalhesSubfluxo(BpmnNodeViewModel itemSelecionado)
	{
		SubFluxoWorkFlow subFluxoWorkFlow = itemSelecionado.Key as SubFluxoWorkFlow;
		RichTextBoxHelper.InserirParagrafo(rchDetalhesDosObjetos, Lang.Label("Nome"), subFluxoWorkFlow.Nome, 7);
		if (!string.IsNullOrEmpty(subFluxoWorkFlow.Descricao))
		{
			RichTextBoxHelper.InserirParagrafo(rchDetalhesDosObjetos, Lang.Label("Descricao"), subFluxoWorkFlow.Descricao, 7);
		}
		RichTextBoxHelper.InserirParagrafo(rchDetalhesDosObjetos, Lang.Label("Definicao_de_Subfluxo"), subFluxoWorkFlow.GetTextoDefinicaoDoSubfluxo(), 7);
	}

	private void MostrarDetalhesLane(LaneViewModel itemSelecionado)
	{
		// Empties the box by selecting all its text and replacing it with an empty string.
		rchDetalhesDosObjetos.SelectAll();
		rchDetalhesDosObjetos.Selection.Text = "";
		if (itemSelecionado.Key is EquipeWorkFlow equipeWorkFlow)
		{
			InserirParagrafo(Lang.Label("Nome_da_Equipe"), equipeWorkFlow.Nome);
			InserirParagrafo(Lang.Label("Descricao"), equipeWorkFlow.Descricao);
			InserirParagrafo(Lang.Label("Tipo"), equipeWorkFlow.Tipo.ToString());
			InserirParagrafo(Lang.Label("Integrantes"), "");
			// Members are listed alphabetically by name, each tagged as a Caseboard user or an
			// external member; members of any other type are skipped.
			foreach (Integrante integrante in equipeWorkFlow.Integrantes.OrderBy((Integrante x) => x.Nome))
			{
				switch (integrante.Tipo)
				{
				case TipoIntegrante.UsuarioCaseboard:
					InserirParagrafo(integrante.Nome + " (" + Lang.Label("Usuario_Caseboard") + ")");
					break;
				case TipoIntegrante.Externo:
					InserirParagrafo(integrante.Nome + " (" + Lang.Label("Externo") + ")");
					break;
				}
			}
		}
	}

	/// <summary>
	/// Writes the current diagram into the given model before showing the save dialog, so the
	/// model's Diagrama is updated even when the dialog is cancelled.
	/// </summary>
	private void ExportarModeloParaArquivo(ModeloWorkFlow modeloWorkFlow)
	{
		MemoryStream memoryStream = new MemoryStream();
		dgFluxograma.Save(memoryStream);
		modeloWorkFlow.Diagrama = null;
		modeloWorkFlow.Diagrama = memoryStream.ToArray();
		string modeloJson = Serializador.SerializarWorkFlow(modeloWorkFlow).ToString();
		SaveFileDialog saveFileDialog = new SaveFileDialog
		{
			Filter = Lang.Label("Arquivo_de_WorkFlow_Caseboard"),
			AddExtension = true,
			DefaultExt =  ".cbw" 
		};
		if (saveFileDialog.ShowDialog() != true)
		{
			return;
		}
		string contents = Crypto4sec.Cifrar(modeloJson, "CHAVE_DE_CIFRAGEM");
		// The Cifrar output is written as plain text with the default .cbw extension;
		// ImportarModelo reads it back with File.ReadAllText.
		File.WriteAllText(saveFileDialog.FileName, contents);
		CbMessageBox.Show(Lang.Message("Modelo_exportado_com_sucesso"));
	}

	/// <summary>
	/// Reads a .cbw file, deserializes it into the current model (creating one only when none
	/// exists) and reloads the diagram with the splash screen hidden.
	/// </summary>
	private void ImportarModelo()
	{
		OpenFileDialog openFileDialog = new OpenFileDialog
		{
			Filter = Lang.Label("Arquivo_de_WorkFlow_Caseboard"),
			AddExtension = true,
			DefaultExt =  ".cbw" 
		};
		if (openFileDialog.ShowDialog() != true)
		{
			return;
		}
		JObject json = JObject.Parse(Crypto4sec.Decifrar(File.ReadAllText(openFileDialog.FileName), "CHAVE_DE_CIFRAGEM"));
		// An import over an open model reuses the same object and keeps
		// ArquivoCaseboardModeloWorkFlow, so a later Salvar updates that record instead of
		// inserting a new one.
		if (ModeloWorkFlow == null)
		{
			ModeloWorkFlow = new ModeloWorkFlow();
		}
		Serializador.DesserializarWorkFlow(ModeloWorkFlow, json);
		AbrirArquivo = true;
		PrepararDiagramaDoProcesso();
	}

	/// <summary>
	/// Builds the ribbon once the window has loaded; icon and background images come from the
	/// resource keys in IconeJanela and Topo.
	/// </summary>
	private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
	{
		try
		{
			PreencherAbasERibbons();
			UCRibbonAreaAbas child = new UCRibbonAreaAbas(abas)
			{
				CorJanela = CorJanela,
				ImagemIcone = (Application.Current.Resources[IconeJanela] as ImageSource),
				ImagemBackground = (Application.Current.Resources[Topo] as ImageSource)
			};
			borderTopo.Child = child;
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// With a stored file open, asks whether to save first: Cancel aborts, Yes runs Salvar, and
	/// then a new model is registered. The second block covers the case where no model is loaded
	/// yet.
	/// </summary>
	private void btnNovoModelo_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			if (ArquivoCaseboardModeloWorkFlow != null)
			{
				MessageBoxResult messageBoxResult = CbMessageBox.Show(Lang.Message("Deseja_salvar_o_modelo_de_processo_atual_antes_de_continuar"), Lang.Label("Caseboard"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
				if (messageBoxResult == MessageBoxResult.Cancel)
				{
					return;
				}
				if (messageBoxResult == MessageBoxResult.Yes)
				{
					// A Salvar that fails validation or whose dialog is cancelled does not stop
					// the new model from being created.
					Salvar();
				}
				CadastroDeModelo cadastroDeModelo = new CadastroDeModelo(null);
				if (cadastroDeModelo.ShowDialog() != true)
				{
					return;
				}
				// Clearing the record makes the next Salvar ask for a name and insert a new file.
				ArquivoCaseboardModeloWorkFlow = null;
				ModeloWorkFlow = cadastroDeModelo.ModeloWorkFlow;
				TituloJanela = cadastroDeModelo.ModeloWorkFlow.Nome;
				PrepararDiagramaDoProcesso();
			}
			if (ModeloWorkFlow == null)
			{
				CadastroDeModelo cadastroDeModelo = new CadastroDeModelo(null);
				if (cadastroDeModelo.ShowDialog() != true)
				{
					return;
				}
				ArquivoCaseboardModeloWorkFlow = null;
				ModeloWorkFlow = cadastroDeModelo.ModeloWorkFlow;
				TituloJanela = cadastroDeModelo.ModeloWorkFlow.Nome;
				PrepararDiagramaDoProcesso();
			}
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	private void btnSalvar_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			Salvar();
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Without a stored record, Salvar already asks for a name, so Save As behaves like a first
	/// save.
	/// </summary>
	private void btnSalvarComoModelo_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			if (ArquivoCaseboardModeloWorkFlow == null)
			{
				Salvar();
			}
			else
			{
				SalvarComo();
			}
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	private void btnAbrir_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			// Asks about saving only when a stored file has unsaved edits; a model that was never
			// stored is replaced without asking.
			if (ArquivoCaseboardModeloWorkFlow != null && !Salvo)
			{
				MessageBoxResult messageBoxResult = CbMessageBox.Show(Lang.Message("Deseja_salvar_o_diagrama"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.ConfirmacaoCancelar, MessageBoxImagem.Pergunta);
				if (messageBoxResult == MessageBoxResult.Yes)
				{
					Salvar();
				}
				else if (messageBoxResult == MessageBoxResult.Cancel)
				{
					return;
				}
			}
			ExploradorCaseboard exploradorCaseboard = new ExploradorCaseboard(Ferramenta.Workflow, ativarLixeira: true, mostrarArquivosBasicos: true)
			{
				TituloJanela = Lang.Label("Abrir"),
				Owner = this
			};
			if (exploradorCaseboard.ShowDialog() == true)
			{
				Abrir(exploradorCaseboard.ArquivoSelecionado);
			}
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	private void btnAdministrarAtores_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			// The team list is replaced after the dialog however it closes; lanes already on the
			// diagram keep their own EquipeWorkFlow keys.
			AdministrarAtores administrarAtores = new AdministrarAtores(ListaDeEquipesDisponiveis);
			administrarAtores.ShowDialog();
			ListaDeEquipesDisponiveis = administrarAtores.ListaDeEquipes;
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	private void btnTiposDeDocumento_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			TiposDeDocumento tiposDeDocumento = new TiposDeDocumento(TiposDeDocumento)
			{
				Owner = this
			};
			tiposDeDocumento.ShowDialog();
			// Replaced after the dialog however it closes; task editors opened later receive the
			// new list.
			TiposDeDocumento = tiposDeDocumento.ListaDeTiposDeDocumento;
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Export needs a model, a folder structure and at least one node, but not the full
	/// ValidarEstruturaDeFluxo checks.
	/// </summary>
	private void btnExportarModelo_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			if (ModeloWorkFlow == null)
			{
				CbMessageBox.Show(Lang.Message("Nenhum_modelo_de_fluxo_ativo"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return;
			}
			if (ModeloWorkFlow.PastasWorkFlow == null)
			{
				CbMessageBox.Show(Lang.Message("Uma_estrutura_de_pastas_para_o_modelo_ainda_nao_foi_definida_Defina_a_estrutura_de_pastas_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return;
			}
			if (_nodes.Count == 0)
			{
				CbMessageBox.Show(Lang.Message("Seu_modelo_workflow_esta_vazio_Monte_um_fluxo_de_processo_para_continuar"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return;
			}
			if (ModeloWorkFlow == null)
			{
				CadastroDeModelo cadastroDeModelo = new CadastroDeModelo(null);
				cadastroDeModelo.ShowDialog();
				if (cadastroDeModelo.Continuar)
				{
					ModeloWorkFlow = cadastroDeModelo.ModeloWorkFlow;
					ExportarModeloParaArquivo(ModeloWorkFlow);
				}
			}
			else
			{
				ExportarModeloParaArquivo(ModeloWorkFlow);
			}
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
		}
	}

	private void btnImportarModelo_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			ImportarModelo();
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	private void btnEstruturaDePastas_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			if (ModeloWorkFlow == null)
			{
				CbMessageBox.Show(Lang.Message("Nenhum_modelo_de_fluxo_ativo"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return;
			}
			// The folder-selection button is hidden so the dialog only edits the structure; its
			// result is stored whatever way the dialog closes.
			EstruturaDePastas estruturaDePastas = new EstruturaDePastas(ModeloWorkFlow.PastasWorkFlow);
			estruturaDePastas.btnSelecionarPasta.Visibility = Visibility.Collapsed;
			estruturaDePastas.ShowDialog();
			ModeloWorkFlow.PastasWorkFlow = estruturaDePastas.PastasEstrutura;
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
		}
	}

	private void btnDefinirCampos_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			if (ModeloWorkFlow == null)
			{
				CbMessageBox.Show(Lang.Message("Nenhum_modelo_de_fluxo_ativo"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return;
			}
			ConfigurarCampos configurarCampos = new ConfigurarCampos(ModeloWorkFlow.CamposIniciais, ModeloWorkFlow.CamposFinais)
			{
				Owner = this
			};
			// The initial and final fields are replaced only when the dialog returns true.
			if (configurarCampos.ShowDialog() == true)
			{
				ModeloWorkFlow.CamposIniciais = configurarCampos.CamposIniciais;
				ModeloWorkFlow.CamposFinais = configurarCampos.CamposFinais;
			}
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
		}
	}

	private void btnDetalhesModelo_Executed(object sender, ExecutedRoutedEventArgs e)
	{
		try
		{
			if (ModeloWorkFlow == null)
			{
				CbMessageBox.Show(Lang.Message("Nenhum_modelo_de_fluxo_ativo"), Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
				return;
			}
			// Opens the model's details with the current model, and replaces it with the returned
			// model on OK.
			CadastroDeModelo cadastroDeModelo = new CadastroDeModelo(ModeloWorkFlow);
			if (cadastroDeModelo.ShowDialog() == true)
			{
				ModeloWorkFlow = cadastroDeModelo.ModeloWorkFlow;
			}
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
		}
	}

	private void Workflow_DragEnter(object sender, ItemDropEventArgs args)
	{
		try
		{
			// A node that is not yet in _nodes is coming from the stencil, which marks a drop in
			// progress for Workflow_ItemDropEvent.
			if ((args.Source is NodeViewModel || args.Source is BpmnNodeViewModel) && !_nodes.Contains(args.Source))
			{
				adicionandoItem = true;
			}
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// While a BPMN node is being dragged, it is compared with the first swimlane's offset. If it
	/// lies more than half a unit height or width away in any direction, it goes back to where the
	/// drag started. Only the "below" case also cancels the change.
	/// </summary>
	private void Workflow_NodeChangedEvent(object sender, ChangeEventArgs<object, NodeChangedEventArgs> args)
	{
		try
		{
			if (args.NewValue.InteractionState == NodeChangedInteractionState.Dragging && (args as DiagramEventArgs).Item is BpmnNodeViewModel)
			{
				BpmnNodeViewModel node = (args as DiagramEventArgs).Item as BpmnNodeViewModel;
				SwimlaneViewModel swimlaneViewModel = (dgFluxograma.Swimlanes as SwimlaneCollection).FirstOrDefault();
				// Example: lane OffsetY 300 and UnitHeight 400 give a limit of 200, so a node at
				// OffsetY 520 (220 away) is put back, while one at 480 stays. With no swimlane,
				// FirstOrDefault returns null and the exception is shown in a message.
				if (node.OffsetY - swimlaneViewModel.OffsetY > swimlaneViewModel.UnitHeight / 2.0)
				{
					args.Cancel = true;
					node.OffsetY = args.InitialValue.OffsetY;
					node.OffsetX = args.InitialValue.OffsetX;
					Salvo = false;
				}
				else if (swimlaneViewModel.OffsetY - node.OffsetY > swimlaneViewModel.UnitHeight / 2.0)
				{
					node.OffsetY = args.InitialValue.OffsetY;
					node.OffsetX = args.InitialValue.OffsetX;
					Salvo = false;
				}
				else if (node.OffsetX - swimlaneViewModel.OffsetX > swimlaneViewModel.UnitWidth / 2.0)
				{
					node.OffsetY = args.InitialValue.OffsetY;
					node.OffsetX = args.InitialValue.OffsetX;
					Salvo = false;
				}
				else if (swimlaneViewModel.OffsetX - node.OffsetX > swimlaneViewModel.UnitWidth / 2.0)
				{
					node.OffsetY = args.InitialValue.OffsetY;
					node.OffsetX = args.InitialValue.OffsetX;
					Salvo = false;
				}
			}
			// Every node change marks the model as unsaved, whether or not it was reverted.
			Salvo = false;
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	private void _swimlanes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
	}

	/// <summary>
	/// Cancels every context menu the diagram would open.
	/// </summary>
	private void Workflow_MenuOpening(object sender, MenuOpeningEventArgs args)
	{
		try
		{
			args.Cancel = true;
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message, Lang.Label("Gestor_de_Casos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
		}
	}

	private void Workflow_ItemSelectedEvent(object sender, DiagramEventArgs args)
	{
		try
		{
			// The first selection after a file is opened is skipped without showing details.
			if (AbrirArquivo)
			{
				AbrirArquivo = false;
				return;
			}
			// No details are shown while a stencil drop is in progress; Workflow_ItemDropEvent
			// shows the task once it is defined.
			if (!adicionandoItem)
			{
				if (args.Item is BpmnNodeViewModel)
				{
					BpmnNodeViewModel itemSelecionado = args.Item as BpmnNodeViewModel;
					if (itemSelecionado.Key is TarefaWorkFlow)
					{
						MostrarDetalhesTarefa(itemSelecionado);
					}
					else if (itemSelecionado.Key is SubFluxoWorkFlow)
					{
						MostrarDetalhesSubfluxo(itemSelecionado);
					}
				}
				else if (args.Item is LaneViewModel)
				{
					LaneViewModel laneSelecionada = args.Item as LaneViewModel;
					MostrarDetalhesLane(laneSelecionada);
				}
			}
			// Selecting several nodes removes the end thumb from the selector. A single selection
			// allows everything, except that the end thumb is also removed when the selected node
			// is a TextAnnotation.
			SelectorViewModel selectorViewModel = dgFluxograma.SelectedItems as SelectorViewModel;
			if ((selectorViewModel.Nodes as ObservableCollection<object>).Count > 1)
			{
				selectorViewModel.SelectorConstraints = (dgFluxograma.SelectedItems as SelectorViewModel).SelectorConstraints & ~SelectorConstraints.EndThumb;
			}
			else
			{
				selectorViewModel.SelectorConstraints = SelectorConstraints.All;
				if ((selectorViewModel.Nodes as ObservableCollection<object>).Any((object x) => (x as BpmnNodeViewModel).Type == BpmnShapeType.TextAnnotation))
				{
					selectorViewModel.SelectorConstraints = (dgFluxograma.SelectedItems as SelectorViewModel).SelectorConstraints & ~SelectorConstraints.EndThumb;
				}
				else
				{
					selectorViewModel.SelectorConstraints = SelectorConstraints.All;
				}
			}
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// Empties the details box whenever an item is unselected.
	/// </summary>
	private void Workflow_ItemUnSelectedEvent(object sender, DiagramEventArgs args)
	{
		try
		{
			RichTextBoxHelper.LimparTexto(rchDetalhesDosObjetos);
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	private void Workflow_ItemDoubleTappedEvent(object sender, DiagramEventArgs args)
	{
		try
		{
			// The original source and the item are both checked, and each BPMN node found opens
			// the editor that matches its shape.
			if (args.OriginalSource != null && args.OriginalSource is BpmnNodeViewModel)
			{
				BpmnNodeViewModel bpmnNodeViewModel = args.OriginalSource as BpmnNodeViewModel;
				switch (bpmnNodeViewModel.Type)
				{
				// An activity whose Key is not a TarefaWorkFlow, such as a sub-flow or a new
				// shape, opens the sub-flow editor.
				case BpmnShapeType.Activity:
					if (bpmnNodeViewModel.Key is TarefaWorkFlow)
					{
						AbrirDefinicoesTarefaSelecionada(bpmnNodeViewModel);
					}
					else
					{
						AbrirDefinicoesSubtarefaSelecionada(bpmnNodeViewModel);
					}
					break;
				case BpmnShapeType.Gateway:
					AbrirDefinicoesGatewaySelecionado(bpmnNodeViewModel);
					break;
				}
			}
			if (args.Item is BpmnNodeViewModel)
			{
				BpmnNodeViewModel bpmnNodeViewModel = args.Item as BpmnNodeViewModel;
				switch (bpmnNodeViewModel.Type)
				{
				case BpmnShapeType.Activity:
					if (bpmnNodeViewModel.Key is TarefaWorkFlow)
					{
						AbrirDefinicoesTarefaSelecionada(bpmnNodeViewModel);
					}
					else
					{
						AbrirDefinicoesSubtarefaSelecionada(bpmnNodeViewModel);
					}
					break;
				case BpmnShapeType.Gateway:
					AbrirDefinicoesGatewaySelecionado(bpmnNodeViewModel);
					break;
				}
			}
			else if (args.Item is SwimlaneHeaderViewModel)
			{
				// Double-tapping a swimlane header edits the first selected lane's team. On
				// Continuar, the header text becomes the team name, rotated 270 degrees and not
				// editable, and the lane's Key becomes the chosen team.
				if (((dgFluxograma.SelectedItems as SelectorViewModel).Lanes as ObservableCollection<object>).Where((object x) => ((x as LaneViewModel).IsSelected)).Count() != 0)
				{
					LaneViewModel laneViewModel = ((dgFluxograma.SelectedItems as SelectorViewModel).Lanes as ObservableCollection<object>).Where((object x) => ((x as LaneViewModel).IsSelected)).FirstOrDefault() as LaneViewModel;
					EquipeWorkFlow equipeWorkFlow = laneViewModel.Key as EquipeWorkFlow;
					LinhaEditar linhaEditar = new LinhaEditar(ListaDeEquipesDisponiveis, equipeWorkFlow)
					{
						Owner = this
					};
					linhaEditar.ShowDialog();
					if (linhaEditar.Continuar)
					{
						(laneViewModel.Header as SwimlaneHeaderViewModel).Annotation = new AnnotationEditorViewModel
						{
							Content = linhaEditar.Equipe.Nome,
							RotateAngle = 270.0,
							Constraints = AnnotationConstraints.None
						};
						laneViewModel.Key = linhaEditar.Equipe;
					}
					return;
				}
			}
			Executed = true;
			// Reached after node double taps and after header taps with no selected lane, marking
			// the model as unsaved.
			Salvo = false;
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	/// <summary>Styles every node and swimlane of the diagram (after a model is opened or a new one prepared).</summary>
	private void AplicarEstilos()
	{
		foreach (NodeViewModel no in (dgFluxograma.Nodes as NodeCollection).ToList())
		{
			AplicarEstiloNo(no);
		}
		foreach (SwimlaneViewModel swimlane in (dgFluxograma.Swimlanes as SwimlaneCollection).ToList())
		{
			AplicarEstiloSwimlane(swimlane);
		}
	}

	private void Workflow_ConnectorEditing(object sender, ChangeEventArgs<object, ConnectorChangedEventArgs> args)
	{
		// Any connector change marks the model as unsaved, as node changes do.
		Salvo = false;
	}

	/// <summary>A node or swimlane put on the diagram gets the diagram's style; Workflow_ItemDropEvent then defines it.</summary>
	private void Workflow_ItemAdded(object sender, ItemAddedEventArgs args)
	{
		try
		{
			itemAdicionado = args.Item;
			if (args.Item is SwimlaneViewModel)
			{
				AplicarEstiloSwimlane(args.Item as SwimlaneViewModel);
			}
			else if (args.Item is NodeViewModel)
			{
				AplicarEstiloNo(args.Item as NodeViewModel);
			}
			Salvo = false;
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	/// <summary>
	/// A task or gateway dropped from the stencil (Workflow_DragEnter set adicionandoItem) is defined at once in its
	/// editor; a drop whose editor is cancelled is taken off the diagram again.
	/// </summary>
	private void Workflow_ItemDropEvent(object sender, ItemDropEventArgs args)
	{
		try
		{
			if (!adicionandoItem)
			{
				return;
			}
			adicionandoItem = false;
			// The node is taken from itemAdicionado, which Workflow_ItemAdded stored just before
			// the drop.
			if (!(itemAdicionado is BpmnNodeViewModel node))
			{
				return;
			}
			bool definido = true;
			if (node.Type == BpmnShapeType.Activity)
			{
				// An activity whose Key is a SubFluxoWorkFlow opens the sub-flow editor and any
				// other activity opens the task editor. Events and annotations need no editor, so
				// definido stays true for them.
				definido = node.Key is SubFluxoWorkFlow ? AbrirDefinicoesSubtarefaSelecionada(node) : AbrirDefinicoesTarefaSelecionada(node);
			}
			else if (node.Type == BpmnShapeType.Gateway)
			{
				definido = AbrirDefinicoesGatewaySelecionado(node);
			}
			if (!definido)
			{
				// _nodes is the diagram's own node collection, so removing the node here takes it
				// off the canvas.
				_nodes.Remove(node);
			}
		}
		catch (Exception ex)
		{
			CbMessageBox.Show(ex.Message);
		}
	}

	/// <summary>Opens the task's editor; a new task takes the next id of the model. False when cancelled.</summary>
	private bool AbrirDefinicoesTarefaSelecionada(BpmnNodeViewModel node)
	{
		// An existing task is edited in place; any other key opens a blank editor. Both receive
		// the current document types and folder structure, so ModeloWorkFlow must be set.
		EditarTarefa editarTarefa = node.Key is TarefaWorkFlow tarefa ? new EditarTarefa(tarefa, TiposDeDocumento, ModeloWorkFlow.PastasWorkFlow) : new EditarTarefa(TiposDeDocumento, ModeloWorkFlow.PastasWorkFlow);
		editarTarefa.Owner = this;
		editarTarefa.ShowDialog();
		if (!editarTarefa.Continuar)
		{
			return false;
		}
		if (!(node.Key is TarefaWorkFlow))
		{
			// Only new tasks take a fresh id; an edited task keeps its id.
			editarTarefa.TarefaWorkFlow.Id = ++IdTarefa;
		}
		node.Key = editarTarefa.TarefaWorkFlow;
		// The model takes the folder structure returned by the task editor.
		ModeloWorkFlow.PastasWorkFlow = editarTarefa.PastasEstrutura;
		MostrarDetalhesTarefa(node);
		Salvo = false;
		return true;
	}

	/// <summary>Opens the sub-flow's editor; a new sub-flow takes the next id of the model. False when cancelled.</summary>
	private bool AbrirDefinicoesSubtarefaSelecionada(BpmnNodeViewModel node)
	{
		EditarSubtarefa editarSubtarefa = new EditarSubtarefa(node.Key as SubFluxoWorkFlow)
		{
			Owner = this
		};
		// The result of ShowDialog decides here, whereas the task and gateway editors are checked
		// through Continuar.
		if (editarSubtarefa.ShowDialog() != true)
		{
			return false;
		}
		if (!(node.Key is SubFluxoWorkFlow))
		{
			editarSubtarefa.SubFluxoWorkFlow.Id = ++IdTarefa;
		}
		node.Key = editarSubtarefa.SubFluxoWorkFlow;
		Salvo = false;
		return true;
	}

	/// <summary>Opens the gateway's editor; a new gateway takes the next id of the model. False when cancelled.</summary>
	private bool AbrirDefinicoesGatewaySelecionado(BpmnNodeViewModel node)
	{
		// An existing gateway is edited; otherwise a blank editor opens. A new gateway then takes
		// the next IdTarefa value as its ID.
		EditarGateway editarGateway = node.Key is GatewayWorkFlow gateway ? new EditarGateway(gateway) : new EditarGateway();
		editarGateway.Owner = this;
		editarGateway.ShowDialog();
		if (!editarGateway.Continuar)
		{
			return false;
		}
		if (!(node.Key is GatewayWorkFlow))
		{
			editarGateway.Gateway.ID = ++IdTarefa;
		}
		node.Key = editarGateway.Gateway;
		Salvo = false;
		return true;
	}

	private void AplicarEstiloNo(NodeViewModel no)
	{
		// Looks up the styleNodes resource from grdMaster; loaded and newly added nodes share this
		// style.
		no.ShapeStyle = grdMaster.FindResource("styleNodes") as Style;
	}

	/// <summary>
	/// The swimlane is treated as a NodeViewModel to receive the same styleNodes shape style as the
	/// nodes.
	/// </summary>
	private void AplicarEstiloSwimlane(SwimlaneViewModel swimlane)
	{
		(swimlane as NodeViewModel).ShapeStyle = grdMaster.FindResource("styleNodes") as Style;
	}
}
